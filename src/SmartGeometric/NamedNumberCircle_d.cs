/*
 * Derives d for a Circle from r as 2r, or else from P as P/π. A known s and θ then override either
 * result with s / sin(θ/2).
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_d : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number P = (parent as Circle).P.Value;
                Number r = (parent as Circle).r.Value;
                Number s = (parent as Circle).s.Value;
                Number theta = (parent as Circle).theta.Value;
                // r takes priority over P; for example r=3 gives 6, and P=6π gives 6 only when r
                // is missing.
                if (r != null)
                {
                    Number two = new Number(2.0);
                    two.Mul(r, two);
                    Value = new Number(two);
                }
                else if (P != null)
                {
                    Number pi = new Number(BigNumber.PI);
                    Number epsilon = new Number();
                    epsilon.Slash(P, pi);
                    Value = new Number(epsilon);
                }
                // This check is separate from the chain above, so its value replaces any earlier
                // one; for example s=1, θ=60 gives 1 / sin 30 = 2.
                if (s != null && theta != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Slash(theta, two);
                    epsilon.Sin(epsilon);
                    epsilon.Slash(s, epsilon);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
