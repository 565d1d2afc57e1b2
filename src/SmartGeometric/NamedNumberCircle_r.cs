/*
 * Derives r for a Circle as d/2, or when d is unknown as √(A/π).
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_r : NamedNumber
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
                Number A = (parent as Circle).A.Value;
                Number k = (parent as Circle).k.Value;
                // d takes priority over A; for example d=6 gives 3.
                if (d != null)
                {
                    Number two = new Number(2.0);
                    two.Slash(d,two);
                    Value = new Number(two);
                }
                else if (A != null)
                {
                    Number pi = new Number(BigNumber.PI);
                    Number epsilon = new Number();
                    epsilon.Slash(A,pi);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
