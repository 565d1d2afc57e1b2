/*
 * Derives Ad for a Circle as s·h/2, or failing that as A − As, which is the inverse of the As
 * rule.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_Ad : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number s = (parent as Circle).s.Value;
                Number h = (parent as Circle).h.Value;
                Number A = (parent as Circle).A.Value;
                Number As = (parent as Circle).As.Value;
                // The s and h pair wins over A and As; for example s=8, h=3 gives 12.
                if (s != null && h != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Slash(s, two);
                    epsilon.Mul(epsilon, h);
                    Value = new Number(epsilon);
                }
                else if (A != null && As != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sub(A, As);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }

            
        }
    }
}
