/*
 * Solves a rhombus with four equal sides a from whichever quantities are given. Execute registers
 * one NamedNumber per quantity: side a, height h, e, f, area A, perimeter P, and the angles α and
 * β under both Greek and ASCII names. Each entry points back to this object through parent, and
 * Execute passes the list to GetMfParms. Each quantity whose Value is still null derives itself
 * from the first formula whose sibling inputs, read through the parent's typed fields, are
 * present. The angle formulas treat α and β as supplementary in degrees (α + β = 180). A warning
 * is set when no result is produced outside degree mode.
 */
using System;
using System.Collections.Generic;
using AlraVio;
using Point = System.Drawing.Point;

namespace SmartGeometric
{
    public class Rhombus : SmartFunction
    {
        public NamedNumber h = null;
        public NamedNumber a = null;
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
        /// Returns true only when GetMfParms succeeds and Result() is non-null, after reading that
        /// result into self; otherwise self is left nil. args needs at least three entries because
        /// index 2 sets IsSquare.
        /// </summary>
        internal bool Execute(Number self, Token[] args)
        {
            self.SetNil();
            IsSquare = args[2] == null;
            // A fresh list is built on each call. The typed fields below must be resolved before
            // GetMfParms, since every formula class dereferences them through parent.
            this.names = new List<NamedNumber> { };
            names.Add(new NamedNumberRhombus_a() { name = "a", parent = this });

            names.Add(new NamedNumberRhombus_h() { name = "h", parent = this });
            names.Add(new NamedNumberRhombus_e() { name = "e", parent = this });
            names.Add(new NamedNumberRhombus_f() { name = "f", parent = this });
            names.Add(new NamedNumberRhombus_A() { name = "A", parent = this });
            names.Add(new NamedNumberRhombus_P() { name = "P", parent = this });
            // α and alpha, like β and beta further down, are separate entries of the same class.
            names.Add(new NamedNumberRhombus_alpha() { name = "α", parent = this });
            names.Add(new NamedNumberRhombus_alpha() { name = "alpha", parent = this });
            names.Add(new NamedNumberRhombus_beta() { name = "β", parent = this });
            names.Add(new NamedNumberRhombus_beta() { name = "beta", parent = this });
            //getItWork
            a = names.Find(x => x.name.Equals("a"));
            h = names.Find(x => x.name.Equals("h"));
            A = names.Find(x => x.name.Equals("A"));
            P = names.Find(x => x.name.Equals("P"));
            e = names.Find(x => x.name.Equals("e"));
            f = names.Find(x => x.name.Equals("f"));
            // The alpha and beta fields hold the Greek-named entries, which all formulas read; the
            // ASCII entries point at them through alias.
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
            // Reached only when no result was produced. The angle formulas subtract from 180,
            // which holds only in degrees, so any other trigonometric mode gets the DegMode
            // warning.
            if (Mode.triMode != TriMode.degrees)
            {
                Warning.message = Warnings.DegMode;
            }

            return false;
        }
    }

    public class NamedNumberRhombus_a : NamedNumber
    {
        public override Number GetNumber()
        {
            // a is derived only while its Value is null, and branches are tried top to bottom. A
            // given P therefore decides a ahead of every other route.
            if (Value == null)
            {
                //NB:читаем а если не задано то зануляем
                Number A = (parent as Rhombus).A.Value;
                Number P = (parent as Rhombus).P.Value;
                Number f = (parent as Rhombus).f.Value;
                Number e = (parent as Rhombus).e.Value;
                Number h = (parent as Rhombus).h.Value;
                Number beta = (parent as Rhombus).beta.Value;
                Number alpha = (parent as Rhombus).alpha.Value;

                //DEF FnRhombusAside(P) = P / 4
                if (P != null)
                {
                    // Four equal sides give a = P / 4; P = 20 gives 5.
                    Number side = new Number();
                    side.Slash(P, new Number(4d));
                    Value = new Number(side);
                }

                //DEF FnRhombusAside(f, beta) = f / (2 * COS(beta / 2))
                else if (f != null && beta != null)
                {
                    // a = f / (2·cos(β/2)). The steps halve β, take its cosine, double that, and
                    // divide f by the result.
                    Number side = new Number();
                    Number two = new Number(2d);
                    side.Slash(beta, two);
                    side.Cos(side);
                    side.Mul(side, two);
                    side.Slash(f, side);
                    Value = new Number(side);
                }

                //DEF FnRhombusAside(h, alpha) = h / SIN (alpha)
                else if (h != null && alpha != null)
                {
                    // h = a·sin α, so a = h / sin α.
                    Number side = new Number();
                    side.Sin(alpha);
                    side.Slash(h, side);
                    Value = new Number(side);
                }

                //DEF FnRhombusAside(e, f) = ((e / 2) ^ 2 + (f / 2) ^ 2) ^ 0.5
                else if (e != null && f != null)
                {
                    // The diagonals bisect each other at right angles, so the side is the
                    // hypotenuse of their halves. With e = 6 and f = 8 the halves are 3 and 4,
                    // their squares 9 and 16, and the sum 25 goes into Root.
                    Number side = new Number();
                    Number two = new Number(2d);
                    Number halfE = new Number();
                    Number halfF = new Number();
                    halfE.Slash(e, two);
                    halfE.Mul(halfE, halfE);
                    halfF.Slash(f, two);
                    halfF.Mul(halfF, halfF);
                    side.Add(halfE, halfF);
                    side.Root(side);
                    Value = new Number(side);
                }

                //DEF FnRhombusAside(e, alpha) = e / (2 * COS(alpha / 2))
                else if (e != null && alpha != null)
                {
                    // Same shape as the f and β branch, but with e and α: a = e / (2·cos(α/2)).
                    Number side = new Number();
                    Number two = new Number(2d);
                    side.Slash(alpha, two);
                    side.Cos(side);
                    side.Mul(two, side);
                    side.Slash(e, side);
                    Value = new Number(side);
                }

                //DEF FnRhombusAside(A, h) = A / h
                else if (A != null && h != null)
                {
                    // A = a·h, so a = A / h; A = 24 and h = 4.8 give 5.
                    Number side = new Number();
                    side.Slash(A, h);
                    Value = new Number(side);
                }

                //DEF FnRhombusAside(A, alpha) = (A / SIN (alpha)) ^ 0.5
                else if (A != null && alpha != null)
                {
                    // A = a²·sin α, so a = √(A / sin α); A = 12.5 and α = 30° give √25 = 5.
                    Number side = new Number();
                    side.Sin(alpha);
                    side.Slash(A, side);
                    side.Sqrt(side);
                    Value = new Number(side);
                }
            }
            return base.GetNumber();
        }
        
    }

    public class NamedNumberRhombus_h : NamedNumber
    {
        public override Number GetNumber()
        {
            // h is derived only while null. phi is the β entry, and sin β equals sin α because the
            // angles are supplementary.
            if (Value == null)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rhombus).a.Value;
                Number A = (parent as Rhombus).A.Value;
                Number phi = (parent as Rhombus).beta.Value;

                //DEF FnRhombusAside(phi, aa) = SIN(phi) * aa
                if (phi != null && aa != null)
                {
                    // h = a·sin β; a = 5 and β = 30° give 2.5.
                    Number height = new Number();
                    height.Sin(phi);
                    height.Mul(height, aa);
                    Value = new Number(height);
                }

                //DEF FnRhombusAside(A, aa) = A / aa
                else if (A != null && aa != null)
                {
                    // h = A / a; A = 12.5 and a = 5 give 2.5.
                    Number height = new Number();
                    height.Slash(A, aa);
                    Value = new Number(height);
                }
            }
            return base.GetNumber();
        }
        
    }
    public class NamedNumberRhombus_e : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value == null)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rhombus).a.Value;
                Number h = (parent as Rhombus).h.Value;
                Number alpha = (parent as Rhombus).alpha.Value;

                //DEF FnRhombusAside(a,alpha) =2 * COS(alpha/2) * a
                if (aa != null && alpha != null)
                {
                    // e = 2·a·cos(α/2): halve α, take the cosine, multiply by a, then by 2. With a
                    // = 5 and α = 120° this gives 2·5·0.5 = 5.
                    Number diagonal = new Number();
                    Number two = new Number(2d);
                    diagonal.Slash(alpha, two);
                    diagonal.Cos(diagonal);
                    diagonal.Mul(aa, diagonal);
                    diagonal.Mul(diagonal, two);
                    Value = new Number(diagonal);
                }

                //DEF FnRhombusAside(h, alpha) = h / SIN (alpha / 2)
                else if (h != null && alpha != null)
                {
                    // Second route for e: halves α, takes its sine and divides h by it, giving h /
                    // sin(α/2).
                    Number diagonal = new Number();
                    diagonal.Slash(alpha, new Number(2d));
                    diagonal.Sin(diagonal);
                    diagonal.Slash(h, diagonal);
                    Value = new Number(diagonal);
                }
            }
            return base.GetNumber();
        }
        
    }

    public class NamedNumberRhombus_f : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value == null)
            {
                // f has a single route, from h and β while its Value is null: halve β, take the
                // sine, and divide h by it.
                Number h = (parent as Rhombus).h.Value;
                Number beta = (parent as Rhombus).beta.Value;

                //DEF FnRhombusAside(h, beta) = h / SIN(beta / 2)
                if (h != null && beta != null)
                {
                    Number diagonal = new Number();
                    diagonal.Slash(beta, new Number(2d));
                    diagonal.Sin(diagonal);
                    diagonal.Slash(h, diagonal);
                    Value = new Number(diagonal);
                }
            }
            return base.GetNumber();
        }
        
    }
    public class NamedNumberRhombus_A : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value == null)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rhombus).a.Value;
                Number h = (parent as Rhombus).h.Value;
                Number e = (parent as Rhombus).e.Value;
                Number f = (parent as Rhombus).f.Value;
                Number alpha = (parent as Rhombus).alpha.Value;

                //DEF FnRhombusAside(a, h) = a * h
                if (aa != null && h != null)
                {
                    // Three routes to the area, tried in order: a·h, then a²·sin α, then e·f / 2;
                    // a = 5 and h = 2.5 give 12.5.
                    Number area = new Number();
                    area.Mul(aa, h);
                    Value = new Number(area);
                }

                //DEF FnRhombusAside(a, alpha) = a * a * SIN(alpha)
                else if (aa != null && alpha != null)
                {
                    Number area = new Number();
                    Number sine = new Number();
                    sine.Sin(alpha);
                    area.Mul(aa, aa);
                    area.Mul(area, sine);
                    Value = new Number(area);
                }

                //DEF FnRhombusAside(e, f) = e * f / 2
                else if (e != null && f != null)
                {
                    // Half the product of the two values; e = 6 and f = 8 give 48 / 2 = 24.
                    Number area = new Number();
                    area.Mul(e, f);
                    area.Slash(area, new Number(2d));
                    Value = new Number(area);
                }
            }
            return base.GetNumber();
        }
        
    }
    public class NamedNumberRhombus_P : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value == null)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rhombus).a.Value;
                Number h = (parent as Rhombus).h.Value;
                Number phi = (parent as Rhombus).beta.Value;

                //DEF FnRhombusAside(h, phi) = 4 * h / SIN (phi)
                if (phi != null && h != null)
                {
                    // perimeter first holds sin β and is then overwritten with 4h / sin β. With h
                    // = 2.5 and β = 30°: 10 / 0.5 = 20.
                    Number perimeter = new Number();
                    Number fourH = new Number();
                    perimeter.Sin(phi);
                    fourH.Mul(new Number(4d), h);
                    perimeter.Slash(fourH, perimeter);
                    Value = new Number(perimeter);
                }

                //DEF FnRhombusAside(a) = 4 * a
                else if (aa != null)
                {
                    // Used only when β or h is missing: P = 4a, so a = 5 gives 20.
                    Number perimeter = new Number();
                    perimeter.Mul(aa, new Number(4d));
                    Value = new Number(perimeter);
                }

            }
            return base.GetNumber();
        }

    }

    public class NamedNumberRhombus_alpha : NamedNumber
    {
        public override Number GetNumber()
        {
            // α comes from β first, then from a and h, then from a and e. The ratios fed to
            // arcsine and arccosine must lie within [−1, 1] for a real angle.
            if (Value == null)
            {
                //NB:читаем а если не задано то зануляем
                Number phi = (parent as Rhombus).beta.Value;
                Number aa = (parent as Rhombus).a.Value;
                Number h = (parent as Rhombus).h.Value;
                Number e = (parent as Rhombus).e.Value;

                //DEF FnRhombusAside(ph, phi) = 180 - ph
                if (phi != null)
                {
                    // Supplementary angles: β = 60 gives α = 120.
                    Number angle = new Number(180d);
                    angle.Sub(angle, phi);
                    Value = new Number(angle);
                }

                //DEF FnRhombusAside(a, h) = ARCSIN( h / a )
                else if (aa != null && h != null)
                {
                    // sin α = h / a, so α = arcsin(h / a); a = 5 and h = 2.5 give 30.
                    Number angle = new Number();
                    angle.Slash(h, aa);
                    angle.ArcSin(angle);
                    Value = new Number(angle);
                }

                //DEF FnRhombusAside(a, e) = 2 * ARCCOS( e / 2a )
                else if (e != null && aa != null)
                {
                    // Builds 2a, divides e by it, takes the arccosine and doubles it. With e = 5
                    // and a = 5: 2·arccos(0.5) = 120.
                    Number angle = new Number();
                    Number two = new Number(2d);
                    angle.Mul(two, aa);
                    angle.Slash(e, angle);
                    angle.ArcCos(angle);
                    angle.Mul(two, angle);
                    Value = new Number(angle);
                }
            }
            return base.GetNumber();
        }

    }

    public class NamedNumberRhombus_beta : NamedNumber
    {
        public override Number GetNumber()
        {
            // β mirrors α: 180 − α is tried first, then three routes from a, e, f and h.
            if (Value == null)
            {
                //NB:читаем а если не задано то зануляем
                Number aa = (parent as Rhombus).a.Value;
                Number e = (parent as Rhombus).e.Value;
                Number f = (parent as Rhombus).f.Value;
                Number h = (parent as Rhombus).h.Value;
                Number alpha = (parent as Rhombus).alpha.Value;

                //DEF FnRhombusAside(ph, phi) = 180 - ph
                if (alpha != null)
                {
                    // α = 120 gives β = 60.
                    Number angle = new Number(180d);
                    angle.Sub(angle, alpha);
                    Value = new Number(angle);
                }

                //DEF FnRhombusAside(a, f) = 2 * ARCCOS(f / 2a)
                else if (aa != null && f != null)
                {
                    // β = 2·arccos(f / (2a)): 2a is built first, and f is divided by it.
                    Number angle = new Number();
                    Number two = new Number(2d);
                    angle.Mul(aa, two);
                    angle.Slash(f, angle);
                    angle.ArcCos(angle);
                    angle.Mul(two, angle);
                    Value = new Number(angle);
                }

                //DEF FnRhombusAside(h, f) = 2 * ARCSIN( h / f ) 
                else if (h != null && f != null)
                {
                    // β = 2·arcsin(h / f), doubled after the arcsine.
                    Number angle = new Number();
                    angle.Slash(h, f);
                    angle.ArcSin(angle);
                    angle.Mul(angle, new Number(2d));
                    Value = new Number(angle);
                }

                //DEF FnRhombusAside(e, a) = 2 *ARCSIN( e / 2a )
                else if (e != null && aa != null)
                {
                    // β = 2·arcsin(e / (2a)); e = 5 and a = 5 give 2·30 = 60, consistent with α =
                    // 120 above.
                    Number angle = new Number();
                    Number two = new Number(2d);
                    angle.Mul(two, aa);
                    angle.Slash(e, angle);
                    angle.ArcSin(angle);
                    angle.Mul(two, angle);
                    Value = new Number(angle);
                }
            }
            return base.GetNumber();
        }

    }
}
