/*
 * Derives P for a Circle as π·d, reduced to its θ/360 share when an angle is known.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_P : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number d = (parent as Circle).d.Value;
                Number theta = (parent as Circle).theta.Value;
                // d is the only length read here; for example d=2 gives 2π.
                if (d != null)
                {
                    Number pi = new Number(BigNumber.PI);
                    Number epsilon = new Number();
                    epsilon.Mul(d, pi);
                    Value = new Number(epsilon);
                }

                // Runs after the full-circle value, so θ=180 halves it; if no value was found,
                // nothing is scaled.
                if (theta != null && Value != null)
                {
                    Number Full = new Number(360.0);
                    Number epsilon = new Number();
                    epsilon.Slash(Value, Full);
                    epsilon.Mul(epsilon, theta);
                    Value = new Number(epsilon);
                }

                return base.GetNumber();
            }
        }
    }
}
