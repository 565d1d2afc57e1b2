/*
 * Derives s for a Circle from d and θ as d·sin(θ/2), or else from r and h as 2·√(r² − h²), which
 * is the inverse of the rule NamedNumberCircle_h uses.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_s : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number theta = (parent as Circle).theta.Value;
                Number d = (parent as Circle).d.Value;
                Number r = (parent as Circle).r.Value;
                Number h = (parent as Circle).h.Value;
                // Example d=2, θ=60: sin 30 = 0.5, so s = 1, which NamedNumberCircle_theta turns
                // back into 60.
                if (theta != null && d != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Slash(theta, two);
                    epsilon.Sin(epsilon);
                    epsilon.Mul(d, epsilon);
                    Value = new Number(epsilon);
                }

                else if (r != null && h != null)
                {
                    Number epsilon = new Number();
                    Number hh = new Number();
                    Number two = new Number(2.0);
                    hh.Sqr(h);
                    epsilon.Sqr(r);
                    epsilon.Sub(epsilon, hh);
                    epsilon.Sqrt(epsilon);
                    epsilon.Mul(epsilon, two);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
