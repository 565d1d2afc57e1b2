/*
 * Solves a rectangle, or a square, from whichever of its quantities are given. Execute builds one
 * NamedNumber subclass for each quantity: side a, side b, diagonal d, area A and perimeter P. Each
 * subclass points back at this object through parent, and Execute then hands the list to
 * GetMfParms. A subclass whose value is not yet valid reads its siblings' Value through the
 * parent's typed fields. It then derives itself from the first formula whose inputs are present.
 * The IsSquare flag, set on each call, enables the square-only branches.
 */
using System.Collections.Generic;
using AlraVio;

namespace SmartGeometric
{
    /// <summary>
    /// Holds the per-call state that the five quantity objects share. The typed fields let each
    /// formula reach a sibling directly instead of searching names.
    /// </summary>
    public class Rectangles : SmartFunction
    {
        public NamedNumber a = null;
        public NamedNumber b = null;
        public NamedNumber d = null;
        public NamedNumber A = null;
        public NamedNumber P = null;
        public bool IsSquare = false;
        /// <summary>
        /// Returns true only when GetMfParms succeeds and Result() is non-null, after reading that
        /// result into self; every other path leaves self nil and returns false. args must hold at
        /// least three entries because index 2 is inspected.
        /// </summary>
        internal bool Execute(Number self, Token[] args)
        {
            self.SetNil();
            // A null third argument marks the figure as a square, which lets the formulas treat a
            // and b as equal.
            IsSquare = args[2] == null;
            // The list and its NamedNumber objects are created anew on every call, so no quantity
            // object from an earlier call is reused.
            this.names = new List<NamedNumber> { };
            names.Add(new NamedNumberRectangle_a() { name = "a", parent = this });
            names.Add(new NamedNumberRectangle_b() { name = "b", parent = this });
            names.Add(new NamedNumberRectangle_d() { name = "d", parent = this });
            names.Add(new NamedNumberRectangle_A() { name = "A", parent = this });
            names.Add(new NamedNumberRectangle_P() { name = "P", parent = this });

            // The typed fields must be resolved before GetMfParms runs, because the quantity
            // classes dereference parent.b, parent.d and the other fields and would throw on a
            // null one.
            a = names.Find(x => x.name.Equals("a"));
            b = names.Find(x => x.name.Equals("b"));
            d = names.Find(x => x.name.Equals("d"));
            A = names.Find(x => x.name.Equals("A"));
            P = names.Find(x => x.name.Equals("P"));

            if (self.GetMfParms(args, ref names, ref ask))
            {
                if (Result() != null)
                {
                    self.Read(Result());
                    return true;
                }
                else
                    self.SetNil();
            }

            return false;
        }
    }

    public class NamedNumberRectangle_a : NamedNumber
    {
        public override Number GetNumber()
        {
            // Formulas run only while IsValid is false. The locals are shifted: aa holds side b,
            // bb the diagonal, c the area and d the perimeter.
            if (!IsValid)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rectangles).b.Value;
                Number bb = (parent as Rectangles).d.Value;
                Number c = (parent as Rectangles).A.Value;
                Number d = (parent as Rectangles).P.Value;
                // Branches are tried top to bottom and the first whose inputs are present wins; in
                // a square, a known b is copied as a.
                if ((parent as Rectangles).IsSquare && aa != null)//это квадрат
                    Value = new Number(aa);
                else if ((parent as Rectangles).IsSquare && bb != null)//это квадрат
                {
                    // A square's diagonal satisfies d² = 2a², so a = √(d²/2); with d² = 50 this
                    // halves to 25 and gives 5.
                    Number side = new Number();
                    side.Mul(bb, bb);
                    side.Slash(side, new Number(2d));
                    side.Sqrt(side);
                    Value = new Number(side);
                }
                else if (bb != null && aa != null)
                {
                    // Pythagoras solved for the side, a = √(d² − b²): side takes d², other takes
                    // b², so d = 5 and b = 4 give √(25 − 16) = 3.
                    Number side = new Number();
                    Number other = new Number();
                    side.Sqr(bb);
                    other.Sqr(aa);
                    side.Sub(side, other);
                    side.Sqrt(side);
                    Value = new Number(side);
                }
                else if (c != null && aa != null)
                {
                    // a = A / b; A = 12 and b = 4 give 3.
                    Number side = new Number();
                    side.Slash(c, aa);
                    Value = new Number(side);
                }
                else if ((parent as Rectangles).IsSquare && d != null)//это квадрат
                {
                    // Four equal sides, so a = P / 4; P = 20 gives 5.
                    Number side = new Number();
                    side.Slash(d, new Number(4d));
                    Value = new Number(side);
                }
                else if (d != null && aa != null)
                {
                    // P = 2(a + b) rearranged to a = P/2 − b; P = 14 and b = 4 give 3.
                    Number side = new Number();
                    side.Slash(d, new Number(2d));
                    side.Sub(side, aa);
                    Value = new Number(side);
                }
            }
            return base.GetNumber();
        }
       
    }

    public class NamedNumberRectangle_b : NamedNumber
    {
        public override Number GetNumber()
        {
            // Here aa holds side a, bb the diagonal, c the area and d the perimeter.
            if (!IsValid)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rectangles).a.Value;
                Number bb = (parent as Rectangles).d.Value;
                Number c = (parent as Rectangles).A.Value;
                Number d = (parent as Rectangles).P.Value;
                if ((parent as Rectangles).IsSquare && aa != null)//это квадрат
                    Value = new Number(aa);
                else if (bb != null && aa != null)
                {
                    // b = √(d² − a²), the same Pythagorean step as for side a.
                    Number side = new Number();
                    Number other = new Number();
                    side.Sqr(bb);
                    other.Sqr(aa);
                    side.Sub(side, other);
                    side.Sqrt(side);
                    Value = new Number(side);
                }
                else if ((parent as Rectangles).IsSquare && c != null)//это квадрат
                {
                    // A square's area is b², so b = √A; A = 16 gives 4.
                    Number side = new Number();
                    side.Sqrt(c);
                    Value = new Number(side);
                }
                else if (c != null && aa != null)
                {
                    Number side = new Number();
                    side.Slash(c, aa);
                    Value = new Number(side);
                }
                else if (d != null && (parent as Rectangles).a.IsValid && !(parent as Rectangles).b.IsValid)
                {
                    Number side = new Number();
                    side.Slash(d, new Number(2d));
                    side.Sub(side, aa);
                    Value = new Number(side);
                }
            }
            return base.GetNumber();
        }
     
    }

    public class NamedNumberRectangle_d : NamedNumber
    {
        public override Number GetNumber()
        {
            if (!IsValid)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rectangles).a.Value;
                Number bb = (parent as Rectangles).b.Value;
                if (aa != null && bb != null)
                {
                    // The diagonal is derived only when both sides are present: √(a² + b²), so 3
                    // and 4 give 5.
                    Number diagonal = new Number();
                    Number other = new Number();
                    diagonal.Sqr(aa);
                    other.Sqr(bb);
                    diagonal.Add(diagonal, other);
                    diagonal.Sqrt(diagonal);
                    Value = diagonal;
                }
            }
            return base.GetNumber();
        }
     
    }

    public class NamedNumberRectangle_A : NamedNumber
    {
        public override Number GetNumber()
        {
            if (!IsValid)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rectangles).a.Value;
                Number bb = (parent as Rectangles).b.Value;
                if (aa != null && bb != null)
                {
                    // Area is a·b; 3 and 4 give 12.
                    Number area = new Number();
                    area.Mul(aa, bb);
                    Value = area;
                }

            }
            return base.GetNumber();
        }
     
    }

    public class NamedNumberRectangle_P : NamedNumber
    {
        public override Number GetNumber()
        {
            if (!IsValid)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rectangles).a.Value;
                Number bb = (parent as Rectangles).b.Value;
                if (aa != null && bb != null)
                {
                    // P = (a + b)·2; a = 3 and b = 4 give 14.
                    Number perimeter = new Number();
                    perimeter.Add(aa, bb);
                    perimeter.Mul(perimeter, new Number(2d));
                    Value = perimeter;
                }
            }
            return base.GetNumber();
        }
     
    }
}
