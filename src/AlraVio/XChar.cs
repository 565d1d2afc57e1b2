/*
 * Groups integer constants named for symbols in a static class, which cannot be instantiated.
 */
namespace AlraVio
{
    public static class XChar
    {
        /// <summary>
        /// Being const, these values are compiled into the code that uses them.
        /// </summary>
        public const int SmallIntegral = 242;
        public const int FunctionDef = 422;
        public const int Root = 470;
        public const int Integral = 500;
        public const int Slash = 958;
        public const int Semicolon = 1068;
	}
}
