/*
 * Solves a four-sided figure with sides a and b, from whichever quantities are given. Execute
 * registers one NamedNumber per quantity: a, b, ha, hb, e, f, area A, perimeter P, and the angles
 * under both ASCII and Greek names. Each entry holds this object as parent, and Execute passes the
 * list to GetMfParms. Sides a and b, when their Value is still null, fill themselves from the
 * first formula whose sibling inputs are present, using A = a·ha = b·hb = a·b·sin α and P = 2(a +
 * b). When no result comes back and the angle mode is not degrees, a warning is set before
 * returning false.
 */
using System;
using System.Collections.Generic;
using AlraVio;
using Point = System.Drawing.Point;

namespace SmartGeometric
{
    public class Rhomboid : SmartFunction
    {
        public NamedNumber a = null;
        public NamedNumber b = null;
        public NamedNumber ha = null;
        public NamedNumber hb = null;
        public NamedNumber A = null;
        public NamedNumber P = null;
        public NamedNumber e = null;
        public NamedNumber f = null;
        public NamedNumber alpha = null;
        public NamedNumber alpha_ = null;
        public NamedNumber beta = null;
        public NamedNumber beta_ = null;
        public bool IsSquare = false;
        /// <summary>
        /// Returns true only when GetMfParms succeeds and Result() is non-null; otherwise self
        /// stays nil. args needs at least three entries because index 2 is tested to set IsSquare.
        /// </summary>
        internal bool Execute(Number self, Token[] args)
        {
            self.SetNil();
            IsSquare = args[2] == null;
            this.names = new List<NamedNumber> { };

            names.Add(new NamedNumberRhomboid_a() { name = "a", parent = this });
            names.Add(new NamedNumberRhomboid_b() { name = "b", parent = this });
            names.Add(new NamedNumberRhomboid_ha() { name = "ha", parent = this });
            names.Add(new NamedNumberRhomboid_hb() { name = "hb", parent = this });
            names.Add(new NamedNumberRhomboid_e() { name = "e", parent = this });
            names.Add(new NamedNumberRhomboid_f() { name = "f", parent = this });
            names.Add(new NamedNumberRhomboid_A() { name = "A", parent = this });
            names.Add(new NamedNumberRhomboid_P() { name = "P", parent = this });
            names.Add(new NamedNumberRhomboid_alpha() { name = "alpha", parent = this });
            // Each angle class is registered twice, as two separate entries with one per spelling.
            names.Add(new NamedNumberRhomboid_alpha() { name = "α", parent = this });
            names.Add(new NamedNumberRhomboid_beta() { name = "beta", parent = this });
            names.Add(new NamedNumberRhomboid_beta() { name = "β", parent = this });
            //getItWork
            a = names.Find(x => x.name.Equals("a"));
            b = names.Find(x => x.name.Equals("b"));
            ha = names.Find(x => x.name.Equals("ha"));
            hb = names.Find(x => x.name.Equals("hb"));
            A = names.Find(x => x.name.Equals("A"));
            P = names.Find(x => x.name.Equals("P"));
            e = names.Find(x => x.name.Equals("e"));
            f = names.Find(x => x.name.Equals("f"));
            // The alpha and beta fields point at the Greek-named entries, which the side formulas
            // read; the ASCII-named entries are linked to them through alias.
            alpha = names.Find(x => x.name.Equals("α"));
            alpha_ = names.Find(x => x.name.Equals("alpha"));
            alpha_.alias = alpha;
            beta = names.Find(x => x.name.Equals("β"));
            beta_ = names.Find(x => x.name.Equals("beta"));
            beta_.alias = beta;

            if (self.GetMfParms(args, ref names, ref ask))
            {
                if (Result() != null)//тут тоже все обрабатывается
                {
                    self.Read(Result());
                    return true;
                }
                else
                    self.SetNil();
            }
            // Reached only when no result was produced; the side formulas pass the given angle
            // straight to Sin, so a mode other than degrees raises the DegMode warning.
            if (Mode.triMode != TriMode.degrees)
            {
                Warning.message = Warnings.DegMode;
            }

            return false;
        }
    }

    public class NamedNumberRhomboid_a : NamedNumber
    {
        public override Number GetNumber()
        {
            // This method derives a only while Value is null, so it never overwrites a value
            // already set; the first branch with all inputs present wins.
            if (Value == null)
            {
                //NB:читаем а если не заданю то зануляем
                Number ha = (parent as Rhomboid).ha.Value;
                Number A = (parent as Rhomboid).A.Value;
                Number b = (parent as Rhomboid).b.Value;
                Number alpha = (parent as Rhomboid).alpha.Value;
                Number P = (parent as Rhomboid).P.Value;

                //DEF FnRhomboidAside(A, ha=hb) = A / ha=hb
                if (A != null && ha != null)
                {
                    // A = a·ha, so a = A / ha; A = 12 and ha = 3 give 4.
                    Number side = new Number();
                    side.Slash(A, ha);
                    Value = new Number(side);
                }
                //DEF FnRhomboidAside(A, alpha, b) = A / (SIN(alpha) * b)
                else if (A != null && alpha != null && b != null)
                {
                    // A = a·b·sin α solved for a: sin α is multiplied by b, and A is divided by
                    // that product.
                    Number side = new Number();
                    side.Sin(alpha);
                    side.Mul(side, b);
                    side.Slash(A, side);
                    Value = new Number(side);
                }
                //DEF FnRhomboidAside(P, b) = P / 2 - b
                else if (P != null && b != null)
                {
                    // P = 2(a + b) rearranged; P = 20 and b = 6 give 4.
                    Number side = new Number();
                    side.Slash(P, new Number(2d));
                    side.Sub(side, b);
                    Value = new Number(side);
                }
                //DEF FnRhomboidAside(P, alpha, ha=hb) = (P - 2 * ha=hb / SIN (alpha)) / 2
                else if (alpha != null && P != null && ha != null)
                {
                    // ha / sin α equals side b, so this is (P − 2b) / 2. With α = 30°, P = 20 and
                    // ha = 2: 2 / 0.5 = 4, doubled to 8, and 20 − 8 = 12, halved to 6.
                    Number side = new Number();
                    Number two = new Number(2d);
                    side.Sin(alpha);
                    side.Slash(ha, side);
                    side.Mul(side, two);
                    side.Sub(P, side);
                    side.Slash(side, two);
                    Value = new Number(side);
                }
            }
            return base.GetNumber();
        }
    }

    public class NamedNumberRhomboid_b : NamedNumber
    {
        public override Number GetNumber()
        {
            // Same pattern as side a: only a null Value is derived and the first matching branch
            // wins; theta holds the Greek alpha entry.
            if (Value == null)
            {
                //NB:читаем а если не заданю то зануляем
                Number ha = (parent as Rhomboid).ha.Value;
                Number theta = (parent as Rhomboid).alpha.Value;
                Number hb = (parent as Rhomboid).hb.Value;
                Number A = (parent as Rhomboid).A.Value;
                Number P = (parent as Rhomboid).P.Value;
                Number a = (parent as Rhomboid).a.Value;

                //DEF FnRhomboidAside(ha, theta) = ha / SIN(theta)
                if (ha != null && theta != null)
                {
                    // b = ha / sin α; ha = 3 and α = 30° give 6.
                    Number side = new Number();
                    side.Sin(theta);
                    side.Slash(ha, side);
                    Value = new Number(side);
                }
                //DEF FnRhomboidAside(A, hb) =  A / hb
                else if (A != null && hb != null)
                {
                    // A = b·hb, so b = A / hb.
                    Number side = new Number();
                    side.Slash(A, hb);
                    Value = new Number(side);
                }
                //DEF FnRhomboidAside(A, theta, a) =  A / (SIN(theta) * a) 
                else if (A != null && theta != null && a != null)
                {
                    // A = a·b·sin α solved for b: sin α times a, then A divided by it.
                    Number side = new Number();
                    side.Sin(theta);
                    side.Mul(side, a);
                    side.Slash(A, side);
                    Value = new Number(side);
                }
                //DEF FnRhomboidAside(P, a) = P / 2 - a
                else if (P != null && a != null)
                {
                    // b = P/2 − a; P = 20 and a = 4 give 6.
                    Number side = new Number();
                    side.Slash(P, new Number(2d));
                    side.Sub(side, a);
                    Value = new Number(side);
                }
            }
            return base.GetNumber();
        }
    }
}
