/*
 * Four NamedNumber subclasses derive quantities of a Trapezoid from their siblings. gamma and
 * delta are 180 minus beta and alpha, A is m·h or (a+c)/2·h, and P is the sum of the four sides.
 * Each follows the same pattern: when IsValid holds it returns base.GetNumber directly. Otherwise
 * it reads sibling values through parent cast to Trapezoid, sets Value only when the needed inputs
 * are non-null, and then returns base.GetNumber.
 */
using AlraVio;

namespace SmartGeometric
{
    /// <summary>
    /// gamma is taken as 180 minus beta in degrees; for example beta=70 gives 110.
    /// </summary>
    public class NamedNumberTrapezoid_gamma : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number beta = (parent as Trapezoid).beta.Value;
                if (beta != null)
                {
                    Number epsilon = new Number(180.0);
                    epsilon.Sub(epsilon, beta);
                    Value = epsilon;
                }
                return base.GetNumber();
            }
        }
    }
    /// <summary>
    /// Same rule, pairing delta with alpha: alpha=60 gives delta=120.
    /// </summary>
    public class NamedNumberTrapezoid_delta : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number alpha = (parent as Trapezoid).alpha.Value;
                if (alpha != null)
                {
                    Number epsilon = new Number(180.0);
                    epsilon.Sub(epsilon, alpha);
                    Value = epsilon;
                }
                return base.GetNumber();
            }
        }
    }
    public class NamedNumberTrapezoid_A : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number h = (parent as Trapezoid).h.Value;
                Number m = (parent as Trapezoid).m.Value;
                Number a = (parent as Trapezoid).a.Value;
                Number c = (parent as Trapezoid).c.Value;
                // m·h is preferred whenever both are known; for example m=5, h=2 gives 10.
                if (h != null && m != null)
                {
                    Number epsilon = new Number();
                    epsilon.Mul(m, h);
                    Value = epsilon;
                }
                else if (h != null && a != null && c != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Add(a, c);
                    epsilon.Slash(epsilon, two);
                    epsilon.Mul(epsilon, h);
                    Value = epsilon;
                }
                return base.GetNumber();
            }

        }
    }
    public class NamedNumberTrapezoid_P : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Trapezoid).a.Value;
                Number b = (parent as Trapezoid).b.Value;
                Number c = (parent as Trapezoid).c.Value;
                Number d = (parent as Trapezoid).d.Value;
                Number h = (parent as Trapezoid).h.Value;
                Number alpha = (parent as Trapezoid).alpha.Value;
                Number beta = (parent as Trapezoid).beta.Value;
                // P is set only when all four sides are known, for example 3+4+5+6 = 18; if any
                // side is missing, Value is left as it was.
                if (d != null && a != null && b != null && c != null)
                {
                    Number epsilon = new Number(d);
                    epsilon.Add(epsilon, a);
                    epsilon.Add(epsilon, b);
                    epsilon.Add(epsilon, c);
                    Value = epsilon;
                }
                return base.GetNumber();
            }
        }
    }
}
