/*
 * Derives h for a Circle from r and s by Pythagoras, or else from Ad and s by inverting Ad =
 * s·h/2.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_h : NamedNumber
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
                Number r = (parent as Circle).r.Value;
                Number Ad = (parent as Circle).Ad.Value;
                // Example r=5, s=8: half of s is 4, so h = √(25 − 16) = 3.
                if (r != null && s != null)
                {
                    Number s2 = new Number();
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    s2.Slash(s, two);
                    s2.Sqr(s2);
                    epsilon.Sqr(r);
                    epsilon.Sub(epsilon, s2);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (Ad != null && s != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Mul(Ad, two);
                    epsilon.Slash(epsilon, s);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
