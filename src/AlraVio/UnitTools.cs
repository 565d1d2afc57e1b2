/*
 * Models a unit as a chain of Unit nodes linked by next, each with a group, an exponent and a
 * bitmask of allowed exponents, and combines the units of two Number operands for an arithmetic
 * operator. CreateUnit first compares the two chains with CompareGroup. It then copies one
 * operand's unit, sets a new exponent after checking it against expoRange, appends one chain to
 * the other, or reports an error through Error.SetErrorMsg and returns null. Operand chains are
 * never changed: every result is built from Clone copies. UnitToText and the symbol table turn
 * unit symbols into spelled-out names.
 */
namespace AlraVio
{
    public class Unit
    {
        public string name = "",
                          symbol = "";
        public Unit next;
        public UnitType type;
        public UnitGroup group;
        /// <summary>
        /// expoRange is a bitmask: bit e-1 set means exponent e is allowed, so 7 allows 1 to 3.
        /// </summary>
        public int exponent,
                       expoRange;
        /// <summary>
        /// Operator joining this node to the node before it; CreateUnit sets it on the first node
        /// of an appended chain.
        /// </summary>
        public OpId operatorId;
        public double baseValue;                   // unit value to base unit

        public Unit(UnitType t, UnitGroup g)
        {
            type = t;
            group = g;
            // Sets expoRange from group and type; a group with no case leaves it 0, so every
            // exponent check fails.
            InitRange();
        }

        /// <summary>
        /// In the Length group acres and hectares get 2 (exponent 2 only), the four volume types 4
        /// (exponent 3 only) and other types 7 (1 to 3). Time gets 3 (1 or 2); weight, temperature,
        /// pressure and Energie get 1 (exponent 1 only).
        /// </summary>
        private void InitRange()
        {
            switch (group)
            {
                case UnitGroup.Length:
                    switch (type)
                    {
                        case UnitType.Acres:
                        case UnitType.Hectares:
                            expoRange = 2;
                            break;
                        case UnitType.Litre:
                        case UnitType.ImperialGallon:
                        case UnitType.USLiquidGallon:
                        case UnitType.USDryGallon:
                            expoRange = 4;
                            break;
                        default:
                            expoRange = 7;
                            break;
                    }
                    break;
                case UnitGroup.Time:
                    expoRange = 3;
                    break;
                case UnitGroup.Weight:
                case UnitGroup.Temperature:
                case UnitGroup.Pressure:
                case UnitGroup.Energie:
                    expoRange = 1;
                    break;
            }
        }

        /// <summary>
        /// Deep copy: the rest of the chain is cloned recursively, so changing the copy never
        /// touches the original. The constructor computes expoRange, which is then overwritten with
        /// the source's value.
        /// </summary>
        public Unit Clone()
        {
            Unit u = new Unit(type, group);
            u.exponent = exponent;
            u.name = name;
            u.symbol = symbol;
            u.expoRange = expoRange;
            u.operatorId = operatorId;
            u.baseValue = baseValue;
            if (next != null)
            {
                u.next = next.Clone();
            }
            return u;
        }
    }

    public static class UnitTools
    {
        /// <summary>
        /// Walks both chains node by node. It returns GroupError at the first group mismatch or
        /// when one chain ends before the other, and DimensionError at the first pair in one group
        /// with different exponents. It returns NoError when every pair matches and both end
        /// together. Type and operatorId are not compared, so m² against cm gives DimensionError.
        /// </summary>
        public static GroupError CompareGroup(Unit a, Unit b)
        {
            if (a.group == b.group)
            {
                if (a.exponent == b.exponent)
                {
                    if ((a.next != null) && (b.next != null))
                    {
                        return CompareGroup(a.next, b.next);
                    }
                    else if ((a.next == null) && (b.next == null))
                    {
                        return GroupError.NoError;
                    }
                    else return GroupError.GroupError;
                }
                else return GroupError.DimensionError;
            }
            else return GroupError.GroupError;
        }


        /// <summary>
        /// Builds the result unit for a op b, or returns null. Errors are placed at a's position
        /// when only b has a unit, otherwise at b's.
        /// </summary>
        public static Unit CreateUnit(Number a, Number b, OpId operatorId)
        {
            Unit u = null, vtail;
            GroupError i;

            if (a.unit == null)
            {
                if (b.unit != null)
                {
                    // Only multiplication carries b's unit over to a plain number; the other
                    // listed operators set e510, and any other operator returns null with no
                    // error.
                    switch (operatorId)
                    {
                        case OpId.oiAdd:
                        case OpId.oiSub:
                            Error.SetErrorMsg(EN.e510, (int)a.col, (int)a.row, a.box);// Convert units without proper group
                            break;
                        case OpId.oiMul:
                            u = b.unit.Clone();   // simple number to dimension u convesion: dim = 5meter
                            break;
                        case OpId.oiSlash:
                        case OpId.oiDiv:
                        case OpId.oiMod:
                            Error.SetErrorMsg(EN.e510, (int)a.col, (int)a.row, a.box);// Convert units without proper group
                            break;
                    }

                }
                else
                {   // do not crab two simple numbers into a stillborn screaming fur ball      
                    return null;
                }
            } //--------------------------------------------------------------------------------------------
            else if (b.unit == null)
            {
                // b is a plain number: add and subtract set e510, multiply and the divisions keep
                // a's unit, and power scales its exponent.
                switch (operatorId)
                {
                    case OpId.oiAdd:
                    case OpId.oiSub:
                        Error.SetErrorMsg(EN.e510, (int)b.col, (int)b.row, b.box);// Convert units without proper group
                        break;
                    case OpId.oiMul:
                    case OpId.oiSlash:
                    case OpId.oiDiv:
                    case OpId.oiMod:
                        u = a.unit.Clone();   // inverse toko: dim = 5meter
                        break;
                    case OpId.oiPower:
                        {
                            // Only a single-node unit can be raised; a chain sets e513.
                            if (a.unit.next == null)
                            {
                                // The new exponent is a's exponent times b's nat cast to int, and
                                // k is its bit in expoRange. E.g. meter (exponent 1, range 7) to
                                // the power 2: j = 2, k = 2, 2 & 7 != 0, so the result is meter
                                // with exponent 2. Power 4 gives k = 8 and e514.
                                int j = a.unit.exponent * (int)b.nat;
                                // For j = 0 the shift count is -1, which C# masks to 31, so k =
                                // int.MinValue; it shares no bit with any range set here, and e514
                                // follows.
                                int k = 1 << (j - 1);
                                if ((k & a.unit.expoRange) != 0)
                                {
                                    u = a.unit.Clone();
                                    u.exponent = j;
                                }
                                else
                                {
                                    Error.SetErrorMsg(EN.e514, (int)b.col, (int)b.row, b.box);
                                }
                            }
                            else
                            {
                                Error.SetErrorMsg(EN.e513, (int)b.col, (int)b.row, b.box);
                            }
                        }
                        break;
                }
            }
            else
            {    // all units are created here !

                // Both have units. i picks the route: same groups node by node (NoError or
                // DimensionError) or different groups or lengths (GroupError).
                i = UnitTools.CompareGroup(a.unit, b.unit);

                switch (operatorId)
                {
                    case OpId.oiAdd:
                    case OpId.oiSub:
                        // Add and subtract need matching chains, and the result copies b's unit;
                        // since type is not compared, m + cm passes and yields cm.
                        if (i == GroupError.DimensionError)
                        {
                            Error.SetErrorMsg(EN.e516, (int)b.col, (int)b.row, b.box);
                        }
                        else if (i == GroupError.NoError)
                        {
                            u = b.unit.Clone();
                        }
                        else
                        {
                            u = null;
                            Error.SetErrorMsg(EN.e511, (int)b.col, (int)b.row, b.box);  // Group error unit Add or Subtract
                        }
                        break;
                    case OpId.oiSlash:
                    case OpId.oiDiv:
                    case OpId.oiMod:
                        {
                            // For same-group single nodes the exponent is a's minus b's. It must
                            // be positive and allowed by b's range, or else by a's, and the copy
                            // comes from that operand. E.g. m² / m gives j = 1, k = 1, 1 & 7 != 0,
                            // so b's meter with exponent 1; m / m gives j = 0 and e514.
                            if ((i != GroupError.GroupError))
                            {
                                if ((a.unit.next == null) && (b.unit.next == null))
                                {
                                    int j = a.unit.exponent - b.unit.exponent;
                                    int k = 1 << (j - 1);
                                    if (((k & b.unit.expoRange) != 0) && (j > 0))
                                    {
                                        u = b.unit.Clone();
                                        u.exponent = j;
                                    }
                                    else if (((k & a.unit.expoRange) != 0) && (j > 0))
                                    {
                                        u = a.unit.Clone();
                                        u.exponent = j;
                                    }
                                    else
                                    {
                                        Error.SetErrorMsg(EN.e514, (int)b.col, (int)b.row, b.box);
                                    }
                                }
                                else
                                {
                                    // If either side is a chain of more than one node, e516 is
                                    // set.
                                    Error.SetErrorMsg(EN.e516, (int)b.col, (int)b.row, b.box);
                                }
                            }
                            else                                          // x/y/z division
                            {
                                // Different groups: a copy of b's chain is hung after the last
                                // node of a copy of a's chain, and only its first node takes the
                                // dividing operator; e.g. m / s becomes m followed by s marked
                                // with that operator.
                                u = a.unit.Clone();
                                for (vtail = u; vtail.next != null; vtail = vtail.next)
                                    ;
                                vtail.next = b.unit.Clone();
                                vtail.next.operatorId = operatorId;
                            }
                        }
                        break;
                    case OpId.oiMul:
                        {
                            if ((i != GroupError.GroupError))
                            {
                                if ((a.unit.next == null) && (b.unit.next == null))
                                {
                                    // As in division, but exponents add, there is no positive
                                    // check and b's range is tried first. E.g. m * m gives j = 2,
                                    // k = 2, so meter with exponent 2; m³ * m gives j = 4, k = 8,
                                    // 8 & 7 = 0, so e514.
                                    int j = a.unit.exponent + b.unit.exponent;
                                    int k = 1 << (j - 1);
                                    if ((k & b.unit.expoRange) != 0)
                                    {
                                        u = b.unit.Clone();
                                        u.exponent = j;
                                    }
                                    else if ((k & a.unit.expoRange) != 0)
                                    {
                                        u = a.unit.Clone();
                                        u.exponent = j;
                                    }
                                    else
                                    {
                                        // Unit Mul / exponent range error
                                        Error.SetErrorMsg(EN.e514, (int)b.col, (int)b.row, b.box);
                                    }
                                }
                                else
                                {
                                    Error.SetErrorMsg(EN.e516, (int)b.col, (int)b.row, b.box);
                                }
                            }
                            else                                          // x*y*z multiplication 
                            {
                                // Different groups chain as in division, with the appended node
                                // marked oiMul, e.g. N * m.
                                u = a.unit.Clone();
                                for (vtail = u; vtail.next != null; vtail = vtail.next)
                                    ;
                                vtail.next = b.unit.Clone();
                                vtail.next.operatorId = OpId.oiMul;
                            }
                        }
                        break;
                }
            }
            // u is still null when an error was set or no case matched, as for oiPower with units
            // on both sides.
            return u;
        }


        #region Unit to text/symbol conversion

        /// <summary>
        /// Builds the symbol table indexed by the int value of each UnitType, covering all groups;
        /// every index must be below 58, and slots with no assignment stay null.
        /// </summary>
        private static string[] InitLengthSymbols()
        {
            string[] s = new string[58];

            s[(int)UnitType.Micron] = "µm";
            s[(int)UnitType.MilliMeter] = "mm";
            s[(int)UnitType.CentiMeter] = "cm";
            s[(int)UnitType.Meter] = "m";
            s[(int)UnitType.KiloMeter] = "km";
            s[(int)UnitType.Thou] = "mil";
            s[(int)UnitType.Inches] = "in";
            s[(int)UnitType.Feet] = "ft";
            s[(int)UnitType.Yards] = "yd";
            s[(int)UnitType.Miles] = "mi";
            s[(int)UnitType.Fathoms] = "ftm";
            s[(int)UnitType.NauticalMiles] = "nm";
            s[(int)UnitType.AstronomicUnits] = "au";
            s[(int)UnitType.Acres] = "ac";
            s[(int)UnitType.Hectares] = "ha";
            s[(int)UnitType.Litre] = "L";
            s[(int)UnitType.ImperialGallon] = "Impgal";
            s[(int)UnitType.USLiquidGallon] = "USliqgal";
            s[(int)UnitType.USDryGallon] = "USdrygal";
            s[(int)UnitType.Grams] = "g";
            s[(int)UnitType.MilliGrams] = "mg";
            s[(int)UnitType.KiloGrams] = "kg";
            s[(int)UnitType.Tonnes] = "t";
            s[(int)UnitType.KiloTonnes] = "kt";
            s[(int)UnitType.MegaTonnes] = "Mt";
            s[(int)UnitType.GigaTonnes] = "Gt";
            s[(int)UnitType.Ounces] = "oz";
            s[(int)UnitType.Pounds] = "lb";
            s[(int)UnitType.ShortTonnes] = "tnsh";
            s[(int)UnitType.LongTonnes] = "tnlts";
            s[(int)UnitType.Kelvin] = "K";
            s[(int)UnitType.Bar] = "bar";
            s[(int)UnitType.Pascal] = "Pa";
            s[(int)UnitType.KiloPascal] = "kPa";
            s[(int)UnitType.MillimeterOfMercury] = "mmHg";
            s[(int)UnitType.Atmospheres] = "atm";
            s[(int)UnitType.PoundPerSquareInch] = "psi";
            s[(int)UnitType.Joules] = "J";
            s[(int)UnitType.KiloJoules] = "kJ";
            s[(int)UnitType.Calories] = "cal";
            s[(int)UnitType.KiloCalories] = "kcal";
            s[(int)UnitType.BritishThermalUnit] = "BTU";
            s[(int)UnitType.ElectronVolts] = "ev";
            s[(int)UnitType.Watts] = "W";
            s[(int)UnitType.KiloWatts] = "kW";
            s[(int)UnitType.HorsePower] = "hp";
            s[(int)UnitType.PferdeStaerke] = "PS";
            s[(int)UnitType.PicoSecond] = "ps";
            s[(int)UnitType.NanoSecond] = "ns";
            s[(int)UnitType.MicroSecond] = "µs";
            s[(int)UnitType.MilliSecond] = "ms";
            s[(int)UnitType.Second] = "s";
            s[(int)UnitType.Minute] = "min";
            s[(int)UnitType.Hour] = "h";
            s[(int)UnitType.Day] = "d";
            s[(int)UnitType.Newton] = "N";
            s[(int)UnitType.PoundForce] = "lbf";

            return s;
        }


        /// <summary>
        /// Spells out a symbol. Any last character above code 176 is cut off; ² (178) and ³ (179)
        /// also set a " Square " or " Cubic " prefix, leading space included. E.g. "m²" gives "
        /// Square Meter". Unknown symbols return "" even when a prefix was set. u must not be null,
        /// as u.Length is read first.
        /// </summary>
        public static string UnitToText(string u)
        {
            string s = "";
            if (u.Length > 0)
            {
                string end = u.Substring(u.Length - 1, 1);
                char ch = end[0];
                if (ch > 176)
                {
                    u = u.Substring(0, u.Length - 1);
                    if (ch == 178 /*'²'*/)
                    {
                        s = " Square ";
                    }
                    if (ch == 179 /*'³'*/)
                    {
                        s = " Cubic ";
                    }
                }
            }

            // Matching is case-sensitive: "ps" is a picosecond while "PS" is a power unit, and
            // "mm" differs from "Mt".
            switch (u)
            {
                case "µm": return s + "Micro Meter";
// Length units
                case "mm": return s + "Milli Meter";
                case "cm": return s + "Centi Meter";
                case "m": return s + "Meter";
                case "km": return s + "Kilo Meter";
                case "mil": return s + "Thou";
                case "in": return s + "Inch";
                case "ft": return s + "Feet";
                case "yd": return s + "Yards";
                case "mi": return s + "Miles";
                case "ftm": return s + "Fathoms";
                case "nm": return s + "Nautical Miles";
                case "au": return s + "Astronomic Units";
                case "ac": return s + "Acres";
                case "ha": return s + "Hectares";
                case "L": return s + "Litre";
                case "Impgal": return s + "Imperial Gallon";
                case "USliqgal": return s + "US Liquid Gallon";
                case "USdrygal": return s + "US Dry Gallon";
// Weight units
                case "g": return s + "Grams";
                case "mg": return s + "Milli Grams";
                case "kg": return s + "Kilo Grams";
                case "t": return s + "Tonnes";
                case "kt": return s + "Kilo Tonnes";
                case "Mt": return s + "Mega Tonnes";
                case "Gt": return s + "Giga Tonnes";
                case "oz": return s + "Ounces";
                case "lb": return s + "Pounds";
                case "tnsh": return s + "Short Tonnes";
                case "tnlts": return s + "Long Tonnes";
// Temperature units
                case "K": return s + "Kelvin";
// Pressure units
                case "bar": return s + "Bar";
                case "Pa": return s + "Pascal";
                case "kPa": return s + "Kilo Pascal";
                case "mmHg": return s + "Millimeter Of Mercury";
                case "atm": return s + "Atmospheres";
                case "psi": return s + "Pound Per Square Inch";
// Energie units
                case "J": return s + "Joules";
                case "kJ": return s + "Kilo Joules";
                case "cal": return s + "Calories";
                case "kcal": return s + "Kilo Calories";
                case "BTU": return s + "British Thermal Unit";
                case "ev": return s + "Electron Volts";
// Power units
                case "W": return s + "Watts";
                case "kW": return s + "Kilo Watts";
                case "hp": return s + "Horse Power";
                case "PS": return s + "Pferde Staerke";
// Time units
                case "ps": return s + "Pico Second";
                case "ns": return s + "NanoSecond";
                case "µs": return s + "Micro Second";
                case "ms": return s + "Milli Second";
                case "s": return s + "Second";
                case "min": return s + "Minute";
                case "h": return s + "Hour";
                case "d": return s + "Day";
// Force units
                case "N": return s + "Newton";
                case "lbf": return s + "Pound Force";
                default: return "";
            }
        }

        /// <summary>
        /// Filled once, when the class is first used.
        /// </summary>
        public static string[] LengthSymbol = InitLengthSymbols();
        #endregion
    }

}
