/*
 * Declares the enumerations the calculator shares: worksheet box kinds, error numbers, number
 * kinds and options, operators, rounding modes, parser symbols, and token and character flags.
 * Every type is a plain int enum with no logic. Three pairs link an ordinal enum to a bit set
 * whose member for ordinal n equals 1 << n: NumTypeFlag with NumTypeFlagSet, NumberOptions with
 * NumberOptionsFlagSet, and TokenFlags with TokenFlagSet. A kind or option can therefore be stored
 * either as one number or as a bit in a mask. None of the enums carries the Flags attribute, so
 * combinations are built and tested with bitwise operators on the values.
 */
namespace AlraVio {
    using System;
    
    
    /// <summary>
    /// Kinds of worksheet box. Values 0 through 18 run without gaps, and then DemoFile and
    /// CustomLabelColors jump to 255 and 256. A table indexed by this enum needs 257 slots to reach
    /// them, and a loop from Math up to Microphone never visits them.
    /// </summary>
    public enum BoxType {
        
        Math = 0,
        
        Edit = 1,
        
        Image = 2,
        
        btResult = 3,
        
        Slider = 4,
        
        Chart = 5,
        
        Plot = 6,
        
        Program = 7,
        
        Label = 8,
        
        DBTable = 9,
        
        Php = 10,
        
        Text = 11,
        
        ImageData = 12,
        
        PageLock = 13,
        
        TXDisplay = 14,
        
        Scope = 15,
        
        Unit = 16,
        
        Format = 17,
        
        Microphone = 18,
        
        DemoFile = 255,
        
        /// <summary>
        /// CustomLabelColors is 256, one past the byte range. Cast unchecked to a byte, it becomes
        /// 0, the same value as Math, while DemoFile at 255 still fits.
        /// </summary>
        CustomLabelColors = 256,
    }
    
    /// <summary>
    /// Character formatting bits. Every member is a distinct power of two, from 1 (bit 0) to
    /// 8388608 (bit 23), so any mix fits in an int and is tested with a bitwise AND. For example,
    /// Bold | Sub = 1024 + 512 = 1536, and 1536 &amp; Sub is nonzero. No member is zero, so a
    /// character with no flag holds 0, which has no name here.
    /// </summary>
    public enum CharFlagSet {
        
        Symbol = 1,
        
        Slash = 2,
        
        Semicolon = 4,
        
        /// <summary>
        /// cf3 through cf6 hold bits 3 to 6, matching the digit in each name, and MathFunction
        /// follows at bit 7.
        /// </summary>
        cf3 = 8,
        
        cf4 = 16,
        
        cf5 = 32,
        
        cf6 = 64,
        
        MathFunction = 128,
        
        Super = 256,
        
        Sub = 512,
        
        Bold = 1024,
        
        Numerator = 2048,
        
        Denominator = 4096,
        
        cfSuperBracket = 8192,
        
        cfLock = 16384,
        
        cfEsc = 32768,
        
        cfSlashEnd = 65536,
        
        cfExpoEnd = 131072,
        
        cfVirtual = 262144,
        
        cfNewExpression = 524288,
        
        cfModul = 1048576,
        
        cfRem = 2097152,
        
        Hal = 4194304,
        
        /// <summary>
        /// cfFunctionCall is the top bit in use, 2^23. A further flag would continue at 16777216
        /// (bit 24), and bits up to 30 remain free below the int sign bit.
        /// </summary>
        cfFunctionCall = 8388608,
        
        /// <summary>
        /// Bits 24 to 30 mark cells that end an expression (cfLim) and the parts of a root drawn
        /// from characters, which the router reads when it bounds an expression.
        /// </summary>
        cfLim = 16777216,
        
        cfSqrt = 33554432,
        
        cfSqrtLberg = 67108864,
        
        cfSqrtLberd = 134217728,
        
        cfSqrtRight = 268435456,
        
        cfAlpha = 536870912,
        
        cfRoot = 1073741824,
        
        /// <summary>
        /// InPrg, the sign bit, marks the characters that TextTools takes from a program box.
        /// </summary>
        InPrg = -2147483648,
    }
    
    /// <summary>
    /// Error numbers. Each member's value is its position, not the number in its name: e100 is 1
    /// and e229 is 130, so within that run value = name number − 99. The names then jump (e229 to
    /// e400, e506 to e510, e519 to e600, e609 to e900) while the values keep counting by one, so
    /// e400 is 131 and e900 is 258. Converting a value to the number in its name therefore takes a
    /// lookup, not a fixed offset.
    /// </summary>
    public enum EN {
        
        /// <summary>
        /// e0 is 0, so it is the value an EN field holds until something assigns it.
        /// </summary>
        e0 = 0,
        
        e100 = 1,
        
        e101 = 2,
        
        e102 = 3,
        
        e103 = 4,
        
        e104 = 5,
        
        e105 = 6,
        
        e106 = 7,
        
        e107 = 8,
        
        e108 = 9,
        
        e109 = 10,
        
        e110 = 11,
        
        e111 = 12,
        
        e112 = 13,
        
        e113 = 14,
        
        e114 = 15,
        
        e115 = 16,
        
        e116 = 17,
        
        e117 = 18,
        
        e118 = 19,
        
        e119 = 20,
        
        e120 = 21,
        
        e121 = 22,
        
        e122 = 23,
        
        e123 = 24,
        
        e124 = 25,
        
        e125 = 26,
        
        e126 = 27,
        
        e127 = 28,
        
        e128 = 29,
        
        e129 = 30,
        
        e130 = 31,
        
        e131 = 32,
        
        e132 = 33,
        
        e133 = 34,
        
        e134 = 35,
        
        e135 = 36,
        
        e136 = 37,
        
        e137 = 38,
        
        e138 = 39,
        
        e139 = 40,
        
        e140 = 41,
        
        e141 = 42,
        
        e142 = 43,
        
        e143 = 44,
        
        e144 = 45,
        
        e145 = 46,
        
        e146 = 47,
        
        e147 = 48,
        
        e148 = 49,
        
        e149 = 50,
        
        e150 = 51,
        
        e151 = 52,
        
        e152 = 53,
        
        /// <summary>
        /// x153 stands at 54, between e152 and e154, and keeps the count unbroken despite its
        /// different prefix.
        /// </summary>
        x153 = 54,
        
        e154 = 55,
        
        e155 = 56,
        
        e156 = 57,
        
        e157 = 58,
        
        e158 = 59,
        
        e159 = 60,
        
        e160 = 61,
        
        e161 = 62,
        
        e162 = 63,
        
        e163 = 64,
        
        e164 = 65,
        
        e165 = 66,
        
        e166 = 67,
        
        e167 = 68,
        
        e168 = 69,
        
        e169 = 70,
        
        e170 = 71,
        
        e171 = 72,
        
        e172 = 73,
        
        e173 = 74,
        
        e174 = 75,
        
        e175 = 76,
        
        e176 = 77,
        
        e177 = 78,
        
        e178 = 79,
        
        e179 = 80,
        
        e180 = 81,
        
        e181 = 82,
        
        e182 = 83,
        
        e183 = 84,
        
        e184 = 85,
        
        e185 = 86,
        
        e186 = 87,
        
        e187 = 88,
        
        e188 = 89,
        
        e189 = 90,
        
        e190 = 91,
        
        e191 = 92,
        
        e192 = 93,
        
        e193 = 94,
        
        e194 = 95,
        
        e195 = 96,
        
        e196 = 97,
        
        e197 = 98,
        
        e198 = 99,
        
        e199 = 100,
        
        e200 = 101,
        
        e201 = 102,
        
        e202 = 103,
        
        e203 = 104,
        
        e204 = 105,
        
        e205 = 106,
        
        e206 = 107,
        
        e207 = 108,
        
        e208 = 109,
        
        e209 = 110,
        
        e210 = 111,
        
        e211 = 112,
        
        e212 = 113,
        
        e213 = 114,
        
        e214 = 115,
        
        e215 = 116,
        
        e216 = 117,
        
        e217 = 118,
        
        e218 = 119,
        
        e219 = 120,
        
        e220 = 121,
        
        e221 = 122,
        
        e222 = 123,
        
        e223 = 124,
        
        e224 = 125,
        
        e225 = 126,
        
        e226 = 127,
        
        e227 = 128,
        
        e228 = 129,
        
        e229 = 130,
        
        /// <summary>
        /// e400 follows e229 directly: 130, then 131.
        /// </summary>
        e400 = 131,
        
        e401 = 132,
        
        e402 = 133,
        
        e403 = 134,
        
        e404 = 135,
        
        e405 = 136,
        
        e406 = 137,
        
        e407 = 138,
        
        e408 = 139,
        
        e409 = 140,
        
        e410 = 141,
        
        e411 = 142,
        
        e412 = 143,
        
        e413 = 144,
        
        e414 = 145,
        
        e415 = 146,
        
        e416 = 147,
        
        e417 = 148,
        
        e418 = 149,
        
        e419 = 150,
        
        e420 = 151,
        
        e421 = 152,
        
        e422 = 153,
        
        e423 = 154,
        
        e424 = 155,
        
        e425 = 156,
        
        e426 = 157,
        
        e427 = 158,
        
        e428 = 159,
        
        e429 = 160,
        
        e430 = 161,
        
        e431 = 162,
        
        e432 = 163,
        
        e433 = 164,
        
        e434 = 165,
        
        e435 = 166,
        
        e436 = 167,
        
        e437 = 168,
        
        e438 = 169,
        
        e439 = 170,
        
        e440 = 171,
        
        e441 = 172,
        
        e442 = 173,
        
        e443 = 174,
        
        e444 = 175,
        
        e445 = 176,
        
        e446 = 177,
        
        e447 = 178,
        
        e448 = 179,
        
        e449 = 180,
        
        e450 = 181,
        
        e451 = 182,
        
        e452 = 183,
        
        e453 = 184,
        
        e454 = 185,
        
        e455 = 186,
        
        e456 = 187,
        
        e457 = 188,
        
        e458 = 189,
        
        e459 = 190,
        
        e460 = 191,
        
        e461 = 192,
        
        e462 = 193,
        
        e463 = 194,
        
        e464 = 195,
        
        e465 = 196,
        
        e466 = 197,
        
        e467 = 198,
        
        e468 = 199,
        
        e469 = 200,
        
        e470 = 201,
        
        e471 = 202,
        
        e472 = 203,
        
        e473 = 204,
        
        e474 = 205,
        
        e475 = 206,
        
        e476 = 207,
        
        e477 = 208,
        
        e478 = 209,
        
        e479 = 210,
        
        e480 = 211,
        
        e481 = 212,
        
        e482 = 213,
        
        e483 = 214,
        
        e484 = 215,
        
        e485 = 216,
        
        e486 = 217,
        
        e487 = 218,
        
        e488 = 219,
        
        e489 = 220,
        
        e490 = 221,
        
        e491 = 222,
        
        e492 = 223,
        
        e493 = 224,
        
        e494 = 225,
        
        e495 = 226,
        
        e496 = 227,
        
        e497 = 228,
        
        e498 = 229,
        
        e499 = 230,
        
        e500 = 231,
        
        e501 = 232,
        
        e502 = 233,
        
        e503 = 234,
        
        e504 = 235,
        
        e505 = 236,
        
        e506 = 237,
        
        /// <summary>
        /// e510 is 238, one above e506 at 237, although the names skip ahead.
        /// </summary>
        e510 = 238,
        
        e511 = 239,
        
        e512 = 240,
        
        e513 = 241,
        
        e514 = 242,
        
        e515 = 243,
        
        e516 = 244,
        
        e517 = 245,
        
        e518 = 246,
        
        e519 = 247,
        
        e600 = 248,
        
        e601 = 249,
        
        e602 = 250,
        
        e603 = 251,
        
        e604 = 252,
        
        e605 = 253,
        
        e606 = 254,
        
        e607 = 255,
        
        e608 = 256,
        
        e609 = 257,
        
        e900 = 258,
        
        e901 = 259,
        
        e902 = 260,
        
        e903 = 261,
        
        e904 = 262,
        
        e905 = 263,
        
        e906 = 264,
        
        e907 = 265,
        
        e908 = 266,
        
        e909 = 267,
        
        e910 = 268,
        
        /// <summary>
        /// eMax equals the number of members before it: e0 through e910 are 269 values, 0 to 268.
        /// It can therefore size an array with one slot per error, or bound a range check of value
        /// &lt; eMax.
        /// </summary>
        eMax = 269,
    }
    
    /// <summary>
    /// Outcome of a group check, with NoError as zero and therefore the default. The member
    /// GroupError shares the type's name, so outside the enum it is written GroupError.GroupError.
    /// </summary>
    public enum GroupError {
        
        NoError = 0,
        
        DimensionError = 1,
        
        GroupError = 2,
    }
    
    /// <summary>
    /// Kind of a number as an ordinal. Each value n pairs with the NumTypeFlagSet member equal to 1
    /// &lt;&lt; n; for example, Complex = 6 pairs with tfComplex = 64, and Fraction = 12 pairs with
    /// Fraction = 4096. A kind thus becomes its mask bit by shifting one left by the value. Decimal
    /// is 0 and therefore the default kind.
    /// </summary>
    public enum NumTypeFlag {
        
        Decimal = 0,

        Real = 1,

        Long = 2,

        List = 3,

        Discrete = 4,

        Infinity = 5,

        Complex = 6,

        Boolean = 7,

        String = 8,

        Endless = 9,

        Connection = 10,

        Index = 11,

        Fraction = 12,

        /// <summary>
        /// tfNil is the highest kind at 13; its mask bit is NumTypeFlagSet.Nil = 1 &lt;&lt; 13 =
        /// 8192.
        /// </summary>
        tfNil = 13,
    }
    
    /// <summary>
    /// Mask of number kinds, where a set of kinds is an OR of these bits: Real | Long | Fraction =
    /// 2 + 4 + 4096 = 4102. Some names differ from NumTypeFlag only by a tf prefix (tfDiscrete
    /// against Discrete), but the bit positions follow the ordinals exactly. Zero means an empty
    /// set and is named Nothing.
    /// </summary>
    public enum NumTypeFlagSet {
        
        Nothing = 0,
        
        Decimal = 1,

        Real = 2,

        Long = 4,

        List = 8,

        tfDiscrete = 16,

        Infinity = 32,

        tfComplex = 64,

        Boolean = 128,

        tfString = 256,

        Endless = 512,

        tfConnection = 1024,

        Index = 2048,

        Fraction = 4096,

        Nil = 8192,

        /// <summary>
        /// Matrix has no NumTypeFlag ordinal; no number carries it yet. Value is the set of the
        /// plain numeric kinds, the ones a result box writes as a number.
        /// </summary>
        Matrix = 16384,

        Value = Decimal | Real | Long | Infinity | Index,
    }
    
    /// <summary>
    /// Per-number option as an ordinal from 0 to 6. Value n pairs with the NumberOptionsFlagSet
    /// member equal to 1 &lt;&lt; n; for example, nfListItem = 4 pairs with 16.
    /// </summary>
    public enum NumberOptions {
        
        nfWatch = 0,
        
        nfTrace = 1,
        
        nfIgnoreBreak = 2,
        
        nfListHead = 3,
        
        nfListItem = 4,
        
        nfFree = 5,
        
        nfNewDimension = 6,
    }

    /// <summary>
    /// Options as bits from 1 to 64. A number marked with both nfListHead and nfNewDimension holds
    /// 8 | 64 = 72, and a number with no option holds 0 (Nothing).
    /// </summary>
    public enum NumberOptionsFlagSet {

        Nothing = 0,

        nfWatch = 1,

        nfTrace = 2,

        nfIgnoreBreak = 4,

        nfListHead = 8,

        nfListItem = 16,

        nfFree = 32,

        nfNewDimension = 64,
    }
    
    /// <summary>
    /// Arithmetic and function operators, numbered 0 to 62 without gaps. The values do not line up
    /// with SymbolIdent: oiSin is 26 while SymbolIdent.siSin is 132, and OpId.ArcSin is 28 while
    /// SymbolIdent.ArcSin is 69. Moving between the two enums therefore needs an explicit mapping
    /// rather than a cast.
    /// </summary>
    public enum OpId {
        
        oiAdd = 0,
        
        oiSub = 1,
        
        oiMul = 2,
        
        oiSlash = 3,
        
        oiDiv = 4,
        
        oiMod = 5,
        
        oiPower = 6,
        
        oiShiftLeft = 7,
        
        oiShiftRight = 8,
        
        oiAndBit = 9,
        
        oiOrBit = 10,
        
        oiXorBit = 11,
        
        oiInclude = 12,
        
        oiExclude = 13,
        
        oiSqr = 14,
        
        oiRoot = 15,
        
        oiTrunc = 16,
        
        oiAbs = 17,
        
        oiNot = 18,
        
        oiInt = 19,
        
        oiRound = 20,
        
        oiFrac = 21,
        
        oiJoin = 22,
        
        oiFlip = 23,
        
        oiMatrixMul = 24,
        
        oiMatrixDiv = 25,
        
        oiSin = 26,
        
        oiCos = 27,
        
        /// <summary>
        /// ArcSin lacks the oi prefix its neighbours carry but sits in sequence at 28.
        /// </summary>
        ArcSin = 28,
        
        oiSign = 29,
        
        oiArcCos = 30,
        
        oiTan = 31,
        
        oiCot = 32,
        
        oiArcTan = 33,
        
        oiRad = 34,
        
        oiDeg = 35,
        
        oiGon = 36,
        
        oiAverage = 37,
        
        oiFill = 38,
        
        oiLog = 39,
        
        oiTanh = 40,
        
        oiSinh = 41,
        
        oiCosh = 42,
        
        oiCeil = 43,
        
        oiFloor = 44,
        
        oiLog2 = 45,
        
        oiLog8 = 46,
        
        oiLog10 = 47,
        
        /// <summary>
        /// oiLog, oiLog10 and oiLg are three distinct values (39, 47 and 48), so a switch that
        /// handles one of them does not cover the others.
        /// </summary>
        oiLg = 48,
        
        oiLog16 = 49,
        
        oiLn = 50,
        
        oiExp = 51,
        
        oiRnd = 52,
        
        oiSqrt = 53,
        
        oiPatt = 54,
        
        oiInBool = 55,
        
        oiEqual = 56,
        
        oiNotEqual = 57,
        
        oiGreater = 58,
        
        oiLess = 59,
        
        oiGreaterEqual = 60,
        
        oiLessEqual = 61,

        /// <summary>
        /// oiStringConnect is the last value, 62; an operator appended after it would take 63.
        /// </summary>
        oiStringConnect = 62,
    }
    
    /// <summary>
    /// Rounding direction. rmRound is 0, so a RoundMode field that is never set rounds by rmRound.
    /// </summary>
    public enum RoundMode {
        
        rmRound = 0,
        
        rmCeil = 1,
        
        rmFloor = 2,
    }
    
    /// <summary>
    /// Parser symbol ids, numbered 0 to 183 without gaps. siNull is 0, so an id field that is never
    /// filled reads as siNull. siHighest equals the number of symbols before it (183 values, 0 to
    /// 182), so it can size a table indexed by symbol or bound a check of id &lt; siHighest. A new
    /// symbol placed before it pushes siHighest up by one.
    /// </summary>
    public enum SymbolIdent {
        
        siNull = 0,
        
        AndBit = 1,
        
        AndBool = 2,
        
        Apostrophe = 3,
        
        BracketR = 4,
        
        BraceR = 5,
        
        BracketL = 6,
        
        BraceL = 7,
        
        Comma = 8,
        
        Colon = 9,
        
        Call = 10,
        
        Cols = 11,
        
        Define = 12,
        
        Div = 13,
        
        Do = 14,
        
        DotPair = 15,
        
        Det = 16,
        
        Display = 17,
        
        siElse = 18,
        
        siElseIf = 19,
        
        siEnd = 20,
        
        siEqual = 21,
        
        siExcl = 22,
        
        siFunction = 23,
        
        siFuncDef = 24,
        
        siGreater = 25,
        
        siGreaterEqual = 26,
        
        siIf = 27,
        
        siIn = 28,
        
        siIncl = 29,
        
        Invx = 30,
        
        siInput = 31,
        
        siIntegral = 32,
        
        siLess = 33,
        
        siLessEqual = 34,
        
        siLet = 35,
        
        siMinus = 36,
        
        siMod = 37,
        
        siMenu = 38,
        
        siNotBit = 39,
        
        siNotBool = 40,
        
        siNotEqual = 41,
        
        siName = 42,
        
        siNext = 43,
        
        OrBit = 44,
        
        siOrBool = 45,
        
        siPlus = 46,
        
        siPower = 47,
        
        siRem = 48,
        
        siQualifier = 49,
        
        siResult = 50,
        
        Root = 51,
        
        Rows = 52,
        
        siSemicolon = 53,
        
        siSlash = 54,
        
        siString = 55,
        
        siThen = 56,
        
        siTimes = 57,
        
        siTo = 58,
        
        siTrace = 59,
        
        siUses = 60,
        
        XorBit = 61,
        
        siWhile = 62,
        
        siWatch = 63,
        
        /// <summary>
        /// The values continue without a break from siWatch at 63 to Abs at 64. The run from Abs to
        /// Variance keeps mostly to name order.
        /// </summary>
        Abs = 64,
        
        AddIn = 65,
        
        AddTo = 66,
        
        AddOn = 67,
        
        ArcCos = 68,
        
        ArcSin = 69,
        
        ArcTan = 70,
        
        Assign = 71,
        
        Average = 72,
        
        Adjugste = 73,
        
        Append = 74,
        
        Break = 75,
        
        siCiSum = 76,
        
        siCiVal = 77,
        
        siCiInt = 78,
        
        siCiPer = 79,
        
        Cos = 80,
        
        Cosh = 81,
        
        Cot = 82,
        
        Count = 83,
        
        Cusum = 84,
        
        Ceil = 85,
        
        Deg = 86,
        
        Diff = 87,
        
        Dim = 88,
        
        DSort = 89,
        
        DTime = 90,
        
        DTimeF = 91,
        
        siE = 92,
        
        siError = 93,
        
        Exp = 94,
        
        siF2Time = 95,
        
        siFill = 96,
        
        siForward = 97,
        
        Frac = 98,
        
        Floor = 99,
        
        Int = 100,
        
        siIndex = 101,
        
        siJoin = 102,
        
        Ld = 103,
        
        Lg = 104,
        
        Ln = 105,
        
        Log = 106,
        
        Log2 = 107,
        
        Log8 = 108,
        
        Log10 = 109,
        
        Log16 = 110,
        
        MatrixMul = 111,
        
        Mean = 112,
        
        Median = 113,
        
        siMulIn = 114,
        
        siMulTo = 115,
        
        siMulAd = 116,
        
        Not = 117,
        
        siParenthesisR = 118,
        
        siParenthesisL = 119,
        
        siPatt = 120,
        
        siPi = 121,
        
        Prod = 122,
        
        siProgram = 123,
        
        Quart1 = 124,
        
        Quart3 = 125,
        
        QRange = 126,
        
        Rad = 127,
        
        Rnd = 128,
        
        Round = 129,
        
        siShl = 130,
        
        siShr = 131,
        
        siSin = 132,
        
        siSinh = 133,
        
        SiSum = 134,
        
        SiVal = 135,
        
        siSiInt = 136,
        
        siSiPer = 137,
        
        SMin = 138,
        
        SMax = 139,
        
        Sort = 140,
        
        Sqr = 141,
        
        SStdDev = 142,
        
        StdDev = 143,
        
        Sum = 144,
        
        Str = 145,
        
        Sqrt = 146,
        
        Sign = 147,
        
        SVariance = 148,
        
        SysFunction = 149,
        
        Tan = 150,
        
        Tanh = 151,
        
        Transpose = 152,
        
        Trunc = 153,
        
        URnd = 154,
        
        Value = 155,
        
        VariableReferenz = 156,
        
        Variable = 157,
        
        Variance = 158,
        
        /// <summary>
        /// DDB through SYD (159 to 171) and DuoTest through Cuboid (172 to 182) follow Variance at
        /// 158 as later consecutive runs.
        /// </summary>
        DDB = 159,
        
        FV = 160,
        
        IPmt = 161,
        
        IRR = 162,
        
        MIRR = 163,
        
        NPer = 164,
        
        NPV = 165,
        
        Pmt = 166,
        
        PPmt = 167,
        
        PV = 168,
        
        Rate = 169,
        
        SLN = 170,
        
        SYD = 171,
        
        DuoTest = 172,
        
        Triangle = 173,
        
        Rectangle = 174,
        
        Rhombus = 175,
        
        Rhomboid = 176,
        
        Trapezoid = 177,
        
        Electric = 178,
        
        Circle = 179,
        
        Trigonometry = 180,
        
        Cube = 181,
        
        Cuboid = 182,
        
        siHighest = 183,
    }
    
    /// <summary>
    /// Token state as bits. Each member equals 1 &lt;&lt; n, where n is the TokenFlags member of
    /// the matching name; for example, Qualifier is 13 there and 8192 here, and tfParameter (32)
    /// matches TokenFlags.Parameter (5). TokenFlags values 14, 16 and 18 have no member here, so
    /// their bits 16384, 65536 and 262144 appear in a mask only as plain numbers.
    /// </summary>
    public enum TokenFlagSet {
        
        Global = 1,
        
        Interface = 2,
        
        Implementation = 4,
        
        Function = 8,
        
        Integral = 16,
        
        tfParameter = 32,
        
        tfDeclaration = 64,
        
        tfBitSet = 128,
        
        tfXString = 256,
        
        Display = 512,
        
        Bussy = 1024,
        
        tfShowResultBox = 2048,
        
        AddDimension = 4096,
        
        Qualifier = 8192,
        
        /// <summary>
        /// BlockDone is 32768 = 1 &lt;&lt; 15, which skips 16384; RectSelected is 131072 = 1
        /// &lt;&lt; 17, which skips 65536.
        /// </summary>
        BlockDone = 32768,
        
        RectSelected = 131072,
    }
    
    /// <summary>
    /// Token flags as ordinals from 0 to 18; the explicit int base is the same as the default. A
    /// mask test for one flag is (mask &amp; (1 &lt;&lt; (int)flag)) != 0; for example, Display = 9
    /// tests the bit 512.
    /// </summary>
    public enum TokenFlags : int {
        
        /// <summary>
        /// Global is 0, the default value, and corresponds to TokenFlagSet.Global = 1, not to an
        /// empty mask.
        /// </summary>
        Global = 0,

        Interface = 1,

        Implementation = 2,
        
        Function = 3,

        Integral = 4,

        Parameter = 5,

        tfDeclaration = 6,

        tfBitSet = 7,

        tfXString = 8,

        Display = 9,

        Bussy = 10,

        tfShowResultBox = 11,

        AddDimension = 12,

        Qualifier = 13,

        tfBoolean = 14,

        BlockDone = 15,

        tfGlobalObject = 16,

        RectSelected = 17,

        /// <summary>
        /// Temp is the highest ordinal at 18; shifted as above, its bit would be 262144.
        /// </summary>
        Temp = 18,
    }
}
