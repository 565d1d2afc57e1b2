/*
 * Derives side b of a Trigonometry triangle in the same priority order as side a, with a and b
 * swapped. It tries the law of sines with α and β, then with β and γ over c, then b = ha / sin γ
 * and b = hc / sin α, then P − c − a. Only the first branch whose inputs are all non-null runs,
 * and if none does, Value is left as it was.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_b : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Trigonometry).a.Value;
                Number c = (parent as Trigonometry).c.Value;
                Number ha = (parent as Trigonometry).ha.Value;
                Number hc = (parent as Trigonometry).hc.Value;
                Number alpha = (parent as Trigonometry).alpha.Value;
                Number beta = (parent as Trigonometry).beta.Value;
                Number gamma = (parent as Trigonometry).gamma.Value;
                Number P = (parent as Trigonometry).P.Value;

                // Example a=4, α=90, β=30: 4·0.5/1 = 2, the inverse of the first example for side
                // a.
                if (a != null && alpha != null && beta != null)
                {
                    Number e1 = new Number();
                    Number e2 = new Number();
                    Number epsilon = new Number();
                    e1.Sin(alpha);
                    e2.Sin(beta);
                    epsilon.Mul(a, e2);
                    epsilon.Slash(epsilon, e1);
                    Value = new Number(epsilon);
                }

                else if (c != null && beta != null && gamma != null)
                {
                    Number e1 = new Number();
                    Number e2 = new Number();
                    Number epsilon = new Number();
                    e1.Sin(beta);
                    e2.Sin(gamma);
                    epsilon.Mul(c, e1);
                    epsilon.Slash(epsilon, e2);
                    Value = new Number(epsilon);
                }
                else if (ha != null && gamma != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(gamma);
                    epsilon.Slash(ha, epsilon);
                    Value = new Number(epsilon);
                }
                else if (hc != null && alpha != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(alpha);
                    epsilon.Slash(hc, epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && a != null && P != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sub(P, c);
                    epsilon.Sub(epsilon, a);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
