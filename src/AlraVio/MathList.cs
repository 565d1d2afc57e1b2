/*
 * Holds the symbols of a calculation as three doubly linked lists of Token objects: terms,
 * constants and program entries. Each list starts at an empty sentinel token and keeps a separate
 * tail pointer for appending. A term can own a sublist built with AddFirstItem and AddItem.
 * SearchToken looks up a name first among terms and then among constants. The constructor fills
 * the constant list through InitConst with numeric constants, truth values, NIL, IPRE and, when
 * the Units version flag is set, a table of measurement units scaled to a base unit per group.
 */
using System;

namespace AlraVio
{
  public class MathList
    {
        /// <summary>
        /// Tail of the term list; it points at the firstTerm sentinel when no terms exist.
        /// </summary>
        private Token lastTerm;
        public Token firstConst;
        private Token lastConst;
        /// <summary>
        /// Sentinel and top of the program list, which AddProg and PopProg use as a stack.
        /// </summary>
        private Token firstProg;
        private Token lastProg;
        public MathList parent;  
        public Token firstTerm;
        public Box box;

        /// <summary>
        /// All three sentinels must exist before InitConst runs, since AddConst appends after
        /// lastConst.
        /// </summary>
        public MathList(Box b)
        {
            firstTerm = new Token();
            lastTerm = firstTerm;
            firstConst = new Token();
            lastConst = firstConst;
            firstProg = new Token();
            lastProg = firstProg;
            box = b;
            InitConst();
        }

        /// <summary>
        /// Only drops the reference; the sublist's tokens are left to the garbage collector.
        /// </summary>
        public void FreeSubList(Token term)
        {
            term.subList = null;
        }

        /// <summary>
        /// Returns the sentinel itself, not the first real term, so callers start from its next.
        /// GetFirstConst instead skips the sentinel and returns null when no constants exist.
        /// </summary>
        public Token GetFirstTerm()
        {
            return firstTerm;
        }

        public Token GetLastTerm()
        {
            return lastTerm;
        }

        public Token GetFirstConst()
        {
            return firstConst.next;
        }

        /// <summary>
        /// Cuts the sentinel's link and resets the tail first, so the list is empty even while the
        /// detached chain is walked. Each detached token has its sublist cleared. Constants and
        /// program entries are untouched.
        /// </summary>
        public void FreeTermList()
        {
            Token next;
            Token tmp = firstTerm.next;
            firstTerm.next = null;
            lastTerm = firstTerm;
            while (tmp != null)
            {
                next = tmp.next;
                FreeSubList(tmp);
                tmp = next;
            }
        }

        /// <summary>
        /// Unlinks every term whose flags lack Display and keeps the rest in order. next is saved
        /// before unlinking so the walk continues past a removed token. tmp.prev is never null for
        /// a real term, because the sentinel precedes the first one.
        /// </summary>
        public void FreeNeedless()
        {
            Token next;
            Token tmp = firstTerm.next;
            while (tmp != null)
            {
                next = tmp.next;
                if ((tmp.flags & TokenFlagSet.Display) == 0)
                {
                    tmp.prev.next = next;
                    if (next != null)
                    {
                        next.prev = tmp.prev;
                    }
                    else
                    {
                        // Removing the last term moves the tail back, so a later AddTerm links
                        // after a term that is still in the list.
                        lastTerm = tmp.prev;
                    }
                    FreeSubList(tmp);
                }
                tmp = next;
            }
            // Forces a full collection after unlinking, so the dropped tokens and sublists can be
            // reclaimed at once.
            GC.Collect();
        }

        /// <summary>
        /// Appends a term holding b after the current tail and returns it for the caller to fill
        /// in.
        /// </summary>
        public Token AddTerm(Box b)
        {
            Token tmp = new Token();
            tmp.box = b;
            lastTerm.next = tmp;
            tmp.prev = lastTerm;
            lastTerm = tmp;
            return tmp;
        }

        /// <summary>
        /// Marks the token as a list constant; InitConst and AddFunction create all their entries
        /// through this method.
        /// </summary>
        public Token AddConst()
        {
            Token tmp = new Token();
            lastConst.next = tmp;
            tmp.prev = lastConst;
            lastConst = tmp;
            tmp.IsListConstant = true;
            return tmp;
        }

        public Token AddProg()
        {
            Token tmp = new Token();
            lastProg.next = tmp;
            tmp.prev = lastProg;
            lastProg = tmp;
            return tmp;
        }

        /// <summary>
        /// Moves the tail back one entry without clearing the old forward link, so the next AddProg
        /// overwrites it. The tail never goes past the sentinel, so popping an empty stack does
        /// nothing.
        /// </summary>
        public void PopProg()
        {
            if (lastProg != firstProg)
            {
                lastProg = lastProg.prev;
            }
        }

        /// <summary>
        /// Starts or replaces a term's sublist with a new head whose prev is null. Sublists have no
        /// sentinel and no stored tail, so the caller keeps the returned token to append after it.
        /// </summary>
        public Token AddFirstItem(Token term, Box b)
        {
            Token tmp = new Token();
            tmp.box = b;
            term.subList = tmp;
            tmp.prev = null;
            return tmp;
        }

        /// <summary>
        /// Links a new token after item and overwrites item.next, so item should be the current
        /// sublist tail. Returns the new tail for the next call.
        /// </summary>
        public Token AddItem(Token item, Box b)
        {
            Token tmp = new Token();
            tmp.box = b;
            item.next = tmp;
            tmp.prev = item;
            return tmp;
        }

        /// <summary>
        /// Linear scan that returns the first token whose name equals s, or null. A null starting
        /// token also yields null.
        /// </summary>
        private Token SearchToken(Token list, string s)
        {
            for (Token tmp = list; tmp != null; tmp = tmp.next)
            {
                if (s == tmp.name)
                    return tmp;
            }
            return null;
        }

        public Token SearchToken(Token list, TChar[] s)
        {
            return SearchToken(list, ListTools.XToStr(s));
        }

        public Token SearchToken(TChar[] s)
        {
            return SearchToken(ListTools.XToStr(s));
        }

        /// <summary>
        /// Terms are searched before constants, so when names repeat the term wins: a term named e
        /// hides the constant e.
        /// </summary>
        public Token SearchToken(string s)
        {
            Token tmp = SearchToken(firstTerm.next, s);
            if (tmp == null)
            {
                tmp = SearchToken(firstConst.next, s);
            }
            return tmp;
        }

        /// <summary>
        /// Registers a system function name in the constant list, tagged SysFunction rather than
        /// Variable, so SearchToken finds it like any constant.
        /// </summary>
        public void AddFunction(string s)
        {
            Token prgFct;
            prgFct = AddConst();
            ListTools.SetTokenName(s, prgFct);
            prgFct.id = SymbolIdent.SysFunction;
            prgFct.typ = SymbolType.stName;
        }

        /// <summary>
        /// Every entry gets id Variable. Plain constants use stName and units use stUnit. Entries
        /// are appended in order, and SearchToken returns the first match, so order matters only if
        /// a name repeats.
        /// </summary>
        public void InitConst()
        {
            Token t;
            t = AddConst();
            // The name is built from a control character and a letter, so it holds the same value
            // as PI under a second name.
            t.name = "";
            t.name += "\u001B";
            t.name += "p";
            t.Read(BigNumber.PI);
            t.id = SymbolIdent.Variable;
            t.typ = SymbolType.stName;
            t = AddConst();
            t.name = "PI";
            t.Read(BigNumber.PI);
            t.id = SymbolIdent.Variable;
            t.typ = SymbolType.stName;
            t = AddConst();
            t.name = "e";
            t.Read(BigNumber.e);
            t.id = SymbolIdent.Variable;
            t.typ = SymbolType.stName;

            t = AddConst();
            t.name = "NIL";
            t.SetNil();
            t.id = SymbolIdent.Variable;
            t.typ = SymbolType.stName;
          
            t = AddConst();
            t.name = "TRUE";
            // TRUE and FALSE are stored as the numbers 1 and 0.
            t.Read(1);
            t.id = SymbolIdent.Variable;
            t.typ = SymbolType.stName;

            t = AddConst();
            t.name = "FALSE";
            t.Read(0);
            t.id = SymbolIdent.Variable;
            t.typ = SymbolType.stName;

            t = AddConst();
            t.name = "IPRE";
            // IPRE takes Global.integralPre at the moment the list is constructed.
            t.Read(Global.integralPre);
            t.id = SymbolIdent.Variable;
            t.typ = SymbolType.stName;
            // Each unit group has a base entry with value 1 (m, g, Pa, W, s, N). Every unit's val
            // and baseValue hold its size in that base; for example, km reads 1000, a thousand
            // times m.
            if ((Global.versionCtrl & VersionsControl.Units) != 0)
            {
                t = AddConst();
                t.name = "µm";
                t.Read(0.000001);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                // Of the unit entries, only µm, mm, cm and m assign unit.name; the later entries
                // set only symbol and baseValue.
                t.unit = new Unit(UnitType.Micron, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.name = "Micron";
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "mm";
                t.Read(0.001);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.MilliMeter, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.name = "Millimeter";
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "cm";
                t.Read(0.01);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.CentiMeter, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.name = "Centimeter";
                t.unit.baseValue = t.val;
               
                t = AddConst();
                t.name = "m";
                t.Read(1);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Meter, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.name = "Meter";
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "km";
                t.Read(1000);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.KiloMeter, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // Imperial lengths in metres: mil 0.0000254 is a thousandth of in 0.0254, ft
                // 0.3048 = 12 × 0.0254, yd 0.9144 = 3 × 0.3048, ftm 1.8288 = 2 × 0.9144.
                t = AddConst();
                t.name = "mil";
                t.Read(0.0000254);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Thou, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "in";
                t.Read(0.0254);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Inches, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "ft";
                t.Read(0.3048);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Feet, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "yd";
                t.Read(0.9144);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Yards, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "ftm";
                t.Read(1.8288);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Fathoms, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // mi 1609.344 = 1760 × 0.9144 m; nmi and au below are also given directly in
                // metres.
                t = AddConst();
                t.name = "mi";
                t.Read(1609.344);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Miles, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "nmi";
                t.Read(1852);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.NauticalMiles, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "au";
                t.Read(149598550000);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.AstronomicUnits, UnitGroup.Length);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // Areas stay in the Length group with exponent 2, so their values are square
                // metres; ha reads 10000 m², a square 100 m on each side.
                t = AddConst();
                t.name = "ac";
                t.Read(4046.8564224);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Acres, UnitGroup.Length);
                t.unit.exponent = 2;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "ha";
                t.Read(10000);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Hectares, UnitGroup.Length);
                t.unit.exponent = 2;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // Volumes use exponent 3 in the Length group, so values are cubic metres. L reads
                // 0.001 m³, a cube 0.1 m on each side. Impgal 0.00454609 m³ equals 4.54609 L.
                t = AddConst();
                t.name = "L";
                t.Read(0.001);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Litre, UnitGroup.Length);
                t.unit.exponent = 3;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "Impgal";
                t.Read(0.00454609);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.ImperialGallon, UnitGroup.Length);
                t.unit.exponent = 3;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "USliqgal"; 
                t.Read(0.003785411784);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.USLiquidGallon, UnitGroup.Length);
                t.unit.exponent = 3;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "USdrygal";
                t.Read(0.00440488377086);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.USDryGallon, UnitGroup.Length);
                t.unit.exponent = 3;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // The weight base is the gram, not the kilogram: g reads 1, kg 1000 and t 1000000.
                t = AddConst();
                t.name = "g";
                t.Read(1);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Grams, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "kg";
                t.Read(1000);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.KiloGrams, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "mg";
                t.Read(0.001);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.MilliGrams, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "t";
                t.Read(1000000);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Tonnes, UnitGroup.Weight); 
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "kt";
                t.Read(1000000000);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.KiloTonnes, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // 1e12 is a double literal, so the cast passes an integer argument like the
                // smaller weights do. Both 1e12 and 1e15 are exact in double and in long.
                t = AddConst();
                t.name = "Mt";
                t.Read((long)1e12);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.MegaTonnes, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "Gt";
                t.Read((long)1e15);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.GigaTonnes, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // Ounce and pound in grams: 16 × 28.349523 = 453.592368, close to lb's 453.59237.
                t = AddConst();
                t.name = "oz";
                t.Read(28.349523);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Ounces, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "lb";
                t.Read(453.59237);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Pounds, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "tnsh";
                t.Read(907184.74);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.ShortTonnes, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "tnlts";
                t.Read(1016046.909);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.LongTonnes, UnitGroup.Weight);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // K reads -273.15, the only negative value in the table and the only Temperature
                // entry.
                t = AddConst();
                t.name = "K";
                t.Read(-273.15);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Kelvin, UnitGroup.Temperature);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // Pressures in pascals: kPa 1000, bar 100000, atm 101325, mmHg 133.322387415, psi
                // 6894.757.
                t = AddConst();
                t.name = "bar";
                t.Read(100000);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Bar, UnitGroup.Pressure);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "Pa";
                t.Read(1);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Pascal, UnitGroup.Pressure);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "kPa";
                t.Read(1000);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.KiloPascal, UnitGroup.Pressure);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "mmHg";
                t.Read(133.322387415);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.MillimeterOfMercury, UnitGroup.Pressure);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "atm";
                t.Read(101325);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Atmospheres, UnitGroup.Pressure);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "psi";
                t.Read(6894.757);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.PoundPerSquareInch, UnitGroup.Pressure);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // Power in watts: kW 1000, hp 745.699872, PS 735.49875.
                t = AddConst();
                t.name = "W";
                t.Read(1);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Watts, UnitGroup.Power);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "kW";
                t.Read(1000);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.KiloWatts, UnitGroup.Power);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "hp";
                t.Read(745.699872);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.HorsePower, UnitGroup.Power);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "PS";
                t.Read(735.49875);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.PferdeStaerke, UnitGroup.Power);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // ps is picoseconds (1e-12 s) in the Time group. It stays distinct from PS above
                // because names are compared with case-sensitive string equality.
                t = AddConst();
                t.name = "ps";
                t.Read(0.000000000001);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.PicoSecond, UnitGroup.Time);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "ns";
                t.Read(0.000000001);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.NanoSecond, UnitGroup.Time);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "µs";
                t.Read(0.000001);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.MicroSecond, UnitGroup.Time);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "ms";
                t.Read(0.001);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.MilliSecond, UnitGroup.Time);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "s";
                t.Read(1);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Second, UnitGroup.Time);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // Longer times in seconds: min 60, h 3600 = 60 × 60, d 86400 = 24 × 3600.
                t = AddConst();
                t.name = "min";
                t.Read(60);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Minute, UnitGroup.Time);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "h";
                t.Read(3600);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Hour, UnitGroup.Time);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;  

                t = AddConst();
                t.name = "d";
                t.Read(86400);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Day, UnitGroup.Time);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                // Force in newtons. lbf 4.4482216152606 is 0.45359237 kg × 9.80665 m/s², the pound
                // mass under standard gravity.
                t = AddConst();
                t.name = "N";
                t.Read(1);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.Newton, UnitGroup.Force);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;

                t = AddConst();
                t.name = "lbf";
                t.Read(4.4482216152606);
                t.id = SymbolIdent.Variable;
                t.typ = SymbolType.stUnit;
                t.unit = new Unit(UnitType.PoundForce, UnitGroup.Force);
                t.unit.exponent = 1;
                t.unit.symbol = t.name;
                t.unit.baseValue = t.val;
            }
        }
    }
}
