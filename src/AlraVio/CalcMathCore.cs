/*
 * Declares the enumerations that select number display, date or unit sub-format, prefix, accuracy
 * and precision. It also holds two small structs: KeyCode pairs a character byte with a key code
 * and modifier flags, and FileHeader carries a block's type, length and version key.
 */
using System;
using System.Windows;
using System.IO;     //BinaryReader

namespace AlraVio {
    public enum DisplayMode {
        Fix = 0, Float = 1, ExponentScien = 2, ExponentTech = 3, Prefix = 4, Hex = 5, Octal = 6, Bin = 7,
        /// <summary>
        /// Nil is -1, below the real modes 0 to 9, so a simple range check can exclude it.
        /// </summary>
        DateTime = 8, Dimension = 9, Nil = -1
    }
    public enum DisplaySubMode {
        ShortDate = 0, LongDate = 1, ShortDateTime = 2, LongDateTime = 3,
        GeneralShortDateTime = 4, GeneralLongDateTime = 5, MonthDay = 6, RCF1123 = 7, SortDateTime = 8,
        ShortTime = 9, LongTime = 10, YearMonth = 11, UniversalFullDateTime = 12, UniversalSortDateTime = 13,
        Microns = 14, MilliMeter = 15, CentiMeter = 16, Meter = 17, KiloMeter = 18,
        Inches = 19, Feet = 20, Yards = 21, Miles = 22, Fathoms = 23, NauticalMiles = 24,
        /// <summary>
        /// Nil is -1 here as well, outside the 0 to 28 range of the real sub-modes.
        /// </summary>
        AstronomicUnits = 25, Acres = 26, Hectares = 27, Litre = 28, Nil = -1
    };
    public enum Prefix {
        Nil = 0, AutoPrefix = 1,
        /// <summary>
        /// Values rise by one from Yocto to Yotta, and Null sits at 10 between Milli and Kilo.
        /// </summary>
        Yocto = 2, Zepto = 3, Atto = 4, Femto = 5, Pico = 6, Nano = 7, Micro = 8, Milli = 9, Null = 10,
        Kilo = 11, Mega = 12, Giga = 13, Tera = 14, Peta = 15, Exa = 16, Zetta = 17, Yotta = 18
    };
    public enum SuperSubMode { ssNone = 0, ssSub = 1, ssSuper = 2 }
    public enum MathAccuracyMode { Double = 0, Decimal = 1, BigNum = 2 }
    public enum PrecMode { pmFix = 0, pmSmart = 1, pmDynamic = 2 }
    public struct KeyCode {
        public byte ch;
        public int keyCode;
        public bool control, shift;
    }
    public struct FileHeader {
        public BoxType bt;
        /// <summary>
        /// blockLength is a 64-bit long, so a block's length is not capped at the int range.
        /// </summary>
        public long blockLength;
        public int versionKey;
    }
}
