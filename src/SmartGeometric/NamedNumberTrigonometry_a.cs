/*
 * Derives side a of the triangle held by Trigonometry. It tries the law of sines, then the
 * relations hb = a·sin γ and hc = a·sin β, then the perimeter. The branches form an else-if chain,
 * so the first one whose inputs are all non-null decides Value and the rest are skipped. If none
 * applies, Value is left as it was.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_a : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number b = (parent as Trigonometry).b.Value;
                Number c = (parent as Trigonometry).c.Value;
                Number hb = (parent as Trigonometry).hb.Value;
                Number hc = (parent as Trigonometry).hc.Value;
                Number alpha = (parent as Trigonometry).alpha.Value;
                Number beta = (parent as Trigonometry).beta.Value;
                Number gamma = (parent as Trigonometry).gamma.Value;
                Number P = (parent as Trigonometry).P.Value;
                // Example b=2, α=90, β=30: 2·1/0.5 = 4.
                if (b != null && alpha != null && beta != null)
                {
                    Number e1 = new Number();
                    Number e2 = new Number();
                    Number epsilon = new Number();
                    e1.Sin(alpha);
                    e2.Sin(beta);
                    epsilon.Mul(b, e1);
                    epsilon.Slash(epsilon, e2);
                    Value = new Number(epsilon);
                }
                else if (c != null && alpha != null && gamma != null)
                {
                    Number e1 = new Number();
                    Number e2 = new Number();
                    Number epsilon = new Number();
                    e1.Sin(alpha);
                    e2.Sin(gamma);
                    epsilon.Mul(c, e1);
                    epsilon.Slash(epsilon, e2);
                    Value = new Number(epsilon);
                }
                else if (hb != null && gamma != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(gamma);
                    epsilon.Slash(hb, epsilon);
                    Value = new Number(epsilon);
                }
                else if (hc != null && beta != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(beta);
                    epsilon.Slash(hc, epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && b != null && P != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sub(P, c);
                    epsilon.Sub(epsilon, b);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
