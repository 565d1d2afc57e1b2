/*
 * Derives the unknown parts of a rhomboid (sides a and b, heights ha and hb, diagonals e and f,
 * area A, perimeter P and angles alpha and beta) from whichever other parts are known. Each class
 * overrides GetNumber for one named quantity. If that quantity already has a Value, it returns at
 * once. Otherwise it reads its siblings' Values through the parent Rhomboid, takes the first
 * formula whose inputs are all non-null, stores the result in Value and returns base.GetNumber().
 * A sibling whose Value is still null counts as unknown, so what can be found depends on which
 * parts were set or derived earlier.
 */
using System.Windows.Controls;
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberRhomboid_ha : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();          

            // The parent must be a Rhomboid: with any other parent the as-cast yields null and the
            // member access throws.
            var a = (parent as Rhomboid).a.Value;
            var _A = (parent as Rhomboid).A.Value;
            var _P = (parent as Rhomboid).P.Value;
            var b = (parent as Rhomboid).b.Value;
            var alpha = (parent as Rhomboid).alpha.Value;
            var beta = (parent as Rhomboid).beta.Value;

            // Branches are tried in order, so when a and A are both known, A / a wins even if b
            // and alpha are also set. If no branch matches, Value stays null.
            if (a != null && _A != null)
            {
                Number x1 = new Number();
                x1.Slash(_A, a);
                Value = new Number(x1);
            }
            else if (b != null && alpha != null)
            {
                // ha = b · sin(alpha); for example, b = 4 and alpha = 30 gives 2.
                Number x1 = new Number();
                x1.Sin(alpha);
                x1.Mul(x1, b);
                Value = new Number(x1);
            }
            else if (alpha != null && _P != null && a != null)
            {
                // Reached only when b is null, because alpha is non-null here and the previous
                // branch would otherwise have matched. b is rebuilt from the perimeter: ha = (P −
                // 2a) · sin(alpha) / 2, with x2 holding the 2 both to double a and to halve the
                // product. P = 14, a = 3, alpha = 30 gives (14 − 6) · 0.5 / 2 = 2.
                Number x1 = new Number();
                Number x2 = new Number(2);
                Number x3 = new Number();
                x1.Mul(x2, a);
                x1.Sub(_P, x1);
                x3.Sin(alpha);
                x1.Mul(x3, x1);
                x1.Slash(x1, x2);
                Value = new Number(x1);
            }
            return base.GetNumber();
        }
    }
    public class NamedNumberRhomboid_hb : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();
      
            var _a = (parent as Rhomboid).a.Value;
            var _alpha = (parent as Rhomboid).alpha.Value;
            var _b = (parent as Rhomboid).b.Value;
            var _A = (parent as Rhomboid).A.Value;

            // hb = a · sin(alpha), falling back to A / b when a or alpha is missing.
            if (_a != null && _alpha != null)
            {
                Number x1 = new Number();
                x1.Sin(_alpha);
                x1.Mul(x1, _a);
                Value = new Number(x1);
            }
            else if (_b != null && _A != null)
            {
                Number x1 = new Number();
                x1.Slash(_A, _b);
                Value = new Number(x1);
            }

            return base.GetNumber();
        }
    }
    public class NamedNumberRhomboid_e : NamedNumber 
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();
          
            var a = (parent as Rhomboid).a.Value;
            var b = (parent as Rhomboid).b.Value;
            var beta = (parent as Rhomboid).beta.Value;

            // Law of cosines over sides a and b with angle beta between them: e = √(a² + b² −
            // 2ab·cos beta). x3 and x4 start at 2, but Sqr overwrites them with a² and b². x2
            // keeps its 2 and becomes 2ab·cos beta. For a = 3, b = 4, beta = 90 the result is √(9
            // + 16 − 0) = 5.
            if (a != null && b != null && beta != null) 
            {
                Number x1 = new Number();
                Number x2 = new Number(2);
                Number x3 = new Number(2);
                Number x4 = new Number(2);
                
                x1.Cos(beta);
                x1.Mul(x1, b);
                x1.Mul(x1, a);
                x2.Mul(x2, x1);
                x3.Sqr(a);
                x4.Sqr(b);

                x1.Add(x3, x4);
                x1.Sub(x1, x2);
                x1.Sqrt(x1);
                Value = new Number(x1);  
            }
            return base.GetNumber();
        }
    }
    public class NamedNumberRhomboid_f : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();
            
            var a = (parent as Rhomboid).a.Value;
            var b = (parent as Rhomboid).b.Value;
            var alpha = (parent as Rhomboid).alpha.Value;

            if (a != null && b != null && alpha != null)
            {
                // Same law-of-cosines sequence as for e, but with alpha as the enclosed angle.
                Number x1 = new Number();
                Number x2 = new Number(2);
                Number x3 = new Number(2);
                Number x4 = new Number(2);

                x1.Cos(alpha);
                x1.Mul(x1, b);
                x1.Mul(x1, a);
                x2.Mul(x2, x1);
                x3.Sqr(a);
                x4.Sqr(b);

                x1.Add(x3, x4);
                x1.Sub(x1, x2);
                x1.Sqrt(x1);
                Value = new Number(x1);
            }         
            return base.GetNumber();
        }
    }
    public class NamedNumberRhomboid_A : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();

            var a = (parent as Rhomboid).a.Value;
            var ha = (parent as Rhomboid).ha.Value;
            var b = (parent as Rhomboid).b.Value;
            var hb = (parent as Rhomboid).hb.Value;
            var alpha = (parent as Rhomboid).alpha.Value;

            // Area is a side times its own height, or a·b·sin(alpha) when no height is known; a =
            // 3, b = 4, alpha = 30 gives 6.
            if (a != null && ha != null)
            {
                Number x1 = new Number();
                x1.Mul(a, ha);
                Value = new Number(x1);
            }
            else if (b != null && hb != null)
            {
                Number x1 = new Number();
                x1.Mul(b, hb);
                Value = new Number(x1);
            }
            else if (alpha != null && a != null && b != null)
            {
                Number x1 = new Number();
                x1.Sin(alpha);
                x1.Mul(x1, a);
                x1.Mul(x1, b);
                Value = new Number(x1);
            }
            return base.GetNumber();
        }
    }
    public class NamedNumberRhomboid_P : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();

            var a = (parent as Rhomboid).a.Value;
            var b = (parent as Rhomboid).b.Value;
            var ha = (parent as Rhomboid).ha.Value;
            var alpha = (parent as Rhomboid).alpha.Value;

            if (a != null && b != null)
            {
                // P = 2(a + b); a = 3, b = 4 gives 14.
                Number x1 = new Number();
                Number x2 = new Number(2);
                x1.Add(a, b);
                x1.Mul(x1, x2);
                Value = new Number(x1);
            }
            else if (alpha != null && a != null && ha != null) 
            { 
                // Reached only when b is null. b is recovered as ha / sin(alpha), so P = 2a + 2·ha
                // / sin(alpha); a = 3, ha = 2, alpha = 30 gives 6 + 8 = 14.
                Number x1 = new Number();
                Number x2 = new Number(2);
                Number x3 = new Number();
                x3.Mul(a, x2);
                x1.Sin(alpha);
                x1.Slash(ha, x1);
                x1.Mul(x1, x2);
                x1.Add(x1, x3);
                Value = new Number(x1);
            }
            return base.GetNumber();
        }
    }
    public class NamedNumberRhomboid_alpha : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();

            var a = (parent as Rhomboid).a.Value;
            var b = (parent as Rhomboid).b.Value;
            var f = (parent as Rhomboid).f.Value;
            var A = (parent as Rhomboid).A.Value;
            var P = (parent as Rhomboid).P.Value;
            var ha = (parent as Rhomboid).ha.Value;
            var beta = (parent as Rhomboid).beta.Value;

            if (beta != null)
            {
                // beta takes priority over every other route. The two angles are supplementary and
                // the result is written against 180, which assumes angles in degrees.
                Number x1 = new Number(180);
                x1.Sub(x1, beta);
                Value = new Number(x1);
            }
            else if (a != null && b != null && A != null)
            {
                // sin(alpha) = A / (a·b); A = 6, a = 3, b = 4 gives arcsin(0.5) = 30.
                Number x1 = new Number();
                x1.Mul(a, b);
                x1.Slash(A, x1);
                x1.ArcSin(x1);
                Value = new Number(x1);
            }
            else if ( ha != null && b != null)
            {
                Number x1 = new Number();
                x1.Slash(ha, b);
                x1.ArcSin(x1);
                Value = new Number(x1);
            }
            else if (ha != null && P != null && a != null)
            {
                // Reached only when b is null. b is rebuilt as (P − 2a) / 2, so alpha =
                // arcsin(2·ha / (P − 2a)); P = 14, a = 3, ha = 2 gives 30.
                Number x1 = new Number();
                Number x2 = new Number(2);
                Number x3 = new Number();
                x1.Mul(x2, a);
                x1.Sub(P, x1);
                x3.Mul(ha, x2);
                x1.Slash(x3, x1);
                x1.ArcSin(x1);
                Value = new Number(x1);
            }
            else if (a != null && b != null && f != null)                                                                                         
            {
                // Law of cosines solved for the angle: alpha = arccos((a² + b² − f²) / (2ab)). The
                // division by 2, a and b is done as three Slash calls, and x4 holds the 2.
                Number x1 = new Number();
                Number x2 = new Number();
                Number x3 = new Number();
                Number x4 = new Number(2);
                x2.Mul(a, a);
                x3.Mul(b, b);
                x1.Mul(f, f);

                x1.Sub(x3, x1);
                x1.Add(x1, x2);
                x1.Slash(x1, x4);
                x1.Slash(x1, a);
                x1.Slash(x1, b);
                x1.ArcCos(x1);
                Value = new Number(x1);
        
            }
            return base.GetNumber();
        }
    }
    public class NamedNumberRhomboid_beta : NamedNumber
    {
        public override Number GetNumber()
        {
            if (Value != null) return base.GetNumber();
            var alpha = (parent as Rhomboid).alpha.Value;
            var a = (parent as Rhomboid).a.Value;
            var b = (parent as Rhomboid).b.Value;
            var e = (parent as Rhomboid).e.Value;

            if (alpha != null)
            {
                // Mirrors alpha: the supplement 180 − alpha is used whenever alpha is known.
                Number x1 = new Number(180);
                x1.Sub(x1, alpha);
                Value = new Number(x1);
            }
            else if (a != null && b != null && e != null) 
            {
                // beta = arccos((a² + b² − e²) / (2ab)), built in one accumulator named radian; a
                // = 3, b = 4, e = 5 gives arccos(0) = 90.
                Number radian = new Number();
                Number aa = new Number();
                Number bb = new Number();
                Number _2 = new Number(2);

                aa.Mul(a, a);
                bb.Mul(b, b);
                radian.Mul(e, e);
                radian.Sub(bb, radian);
                radian.Add(radian, aa);
                radian.Slash(radian, _2);
                radian.Slash(radian, a);
                radian.Slash(radian, b);
                radian.ArcCos(radian);

                Value = new Number(radian);
            }
            return base.GetNumber();
        }
    }
}
