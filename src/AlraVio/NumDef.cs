/*
 * Process-wide number settings kept as public static fields, read by other code when numbers are
 * allocated, calculated and converted to and from text.
 */
namespace AlraVio
{
    /// <summary>
    /// Every field can be rewritten at run time without locking or validation; infinityCut has no
    /// initializer, so it starts at 0.
    /// </summary>
    public static class NumDef
    {
        /// <summary>
        /// defines what is output as "Infinity" instead of inf.
        /// if number[1...10-13] zero, number will be converted to inf.
        /// </summary>
        /// <returns>bool</returns>
        public static bool decMode = true;

        /// <summary>
        /// STRING FORMAT SETTINGS.
        /// 
        /// variables are used in number_output.cs.
        /// these are mainly used for math editor.
        /// </summary>
        /// <returns>types long, bool</returns>
        public static long strRadix = 10;

        /// <summary>
        /// STRING FORMAT SETTINGS.
        /// 
        /// variables are used in number_output.cs.
        /// these are mainly used for math editor.
        /// </summary>
        /// <returns></returns>
        public static long strLimit = 8;

        /// <summary>
        ///  ALLOCATION SETTINGS.
        /// 
        /// variables are used in number_init.cs.
        /// these variables basically sets bounds of the number.
        /// these settings affects calculation speed and accuracy.
        /// </summary>
        /// <returns></returns>
        public static long realAlloc = 24;

        /// <summary>
        /// GENERAL NUMBER SETTINGS.
        /// 
        /// variables are used in number_init.cs.
        /// these variables basically sets some constant parameters.
        /// </summary>
        /// <returns>bool, types long</returns>
        public static bool infinityMode = false;

        /// <summary>
        ///  PRECISION SETTINGS.
        /// 
        /// variables are used in number_bits.cs.
        /// set how many bits of the number should be calculated
        /// in addition to realAlloc
        /// </summary>
        /// <returns>long</returns>
        public static long numberPrec = 0;

        /// <summary>
        /// PRECISION SETTINGS.
        /// 
        /// variables are used in number_output.cs and number_input.cs.
        /// defines what happen when a lot of floating point is inputted
        /// </summary>
        /// <returns>long</returns>
        public static long infinityCut;
    }
}
