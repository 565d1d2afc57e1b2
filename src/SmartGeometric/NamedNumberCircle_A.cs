/*
 * Computes A for a Circle when it is not already valid. It starts from π·r², turns that into a
 * ring area when k is also known, and scales the result by θ/360 when an angle is given.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_A : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number r = (parent as Circle).r.Value;
                Number k = (parent as Circle).k.Value;
                Number theta = (parent as Circle).theta.Value;
                // Without r nothing is derived here, even if k is known.
                if (r != null)
                {
                    Number pi = new Number(BigNumber.PI);
                    Number epsilon = new Number();
                    epsilon.Mul(r, r);
                    epsilon.Mul(epsilon, pi);
                    Value = new Number(epsilon);
                }
                if (k != null && r != null)
                {
                    Number epsilon = new Number();
                    Number pi = new Number(BigNumber.PI);
                    Number e1 = new Number();
                    e1.Add(r, k);
                    epsilon.Mul(e1,e1);
                    epsilon.Mul(epsilon, pi);
                    // The first block must run first because Value still holds π·r². For r=1, k=1
                    // this gives 4π − π = 3π. For k ≤ 0 the order flips: r=2, k=−1 gives 4π − π =
                    // 3π.
                    if (k.val > 0)
                        epsilon.Sub(epsilon, Value);
                    else epsilon.Sub(Value, epsilon);
                    Value = new Number(epsilon);
                }
                // Scales whichever area was found by θ/360; for example θ=90 keeps a quarter.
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
