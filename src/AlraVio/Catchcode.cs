/*
 * Holds fifty integer constants, 3001 through 3050, each named after its own value.
 */
namespace AlraVio {
    public static class Catchcode {
        /// <summary>
        /// Because these are const, their values are compiled into every caller, so changing one
        /// requires rebuilding all code that uses it.
        /// </summary>
        public const int c3001 = 3001, c3002 = 3002, c3003 = 3003, c3004 = 3004, c3005 = 3005;
        public const int c3006 = 3006, c3007 = 3007, c3008 = 3008, c3009 = 3009, c3010 = 3010;
        public const int c3011 = 3011, c3012 = 3012, c3013 = 3013, c3014 = 3014, c3015 = 3015;
        public const int c3016 = 3016, c3017 = 3017, c3018 = 3018, c3019 = 3019, c3020 = 3020;
        public const int c3021 = 3021, c3022 = 3022, c3023 = 3023, c3024 = 3024, c3025 = 3025;
        public const int c3026 = 3026, c3027 = 3027, c3028 = 3028, c3029 = 3029, c3030 = 3030;
        public const int c3031 = 3031, c3032 = 3032, c3033 = 3033, c3034 = 3034, c3035 = 3035;
        public const int c3036 = 3036, c3037 = 3037, c3038 = 3038, c3039 = 3039, c3040 = 3040;
        public const int c3041 = 3041, c3042 = 3042, c3043 = 3043, c3044 = 3044, c3045 = 3045;
        public const int c3046 = 3046, c3047 = 3047, c3048 = 3048, c3049 = 3049, c3050 = 3050;
    }
}
