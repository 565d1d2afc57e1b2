/*
 * Derives k for a Circle by solving π·(r+k)² − π·r² = A, the ring rule NamedNumberCircle_A uses
 * for positive k.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_k : NamedNumber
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
                Number A = (parent as Circle).A.Value;
                // Example r=1, A=3π: (π + 3π)/π = 4, √4 = 2, and subtracting r gives k = 1,
                // matching the ring example in NamedNumberCircle_A.
                if (A != null && r!=null)
                {
                    Number epsilon = new Number();
                    Number pi = new Number(BigNumber.PI);
                    Number e1 = new Number();
                    e1.Mul(r, r);
                    e1.Mul(e1, pi);
                    epsilon.Add(e1, A);
                    epsilon.Slash(epsilon,pi);
                    epsilon.Sqrt(epsilon);
                    epsilon.Sub(epsilon, r);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
