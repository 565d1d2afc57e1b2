/*
 * Fills in an invalid value from the parent Trigonometry using a times Sin(beta), else b times
 * Sin(alpha), else twice A divided by c. The parent cast is repeated for each read, so the parent
 * must be a Trigonometry with all six members set. When no branch applies, the base result is
 * returned with Value unassigned.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_hc : NamedNumber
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
                Number b = (parent as Trigonometry).b.Value;
                Number A = (parent as Trigonometry).A.Value;
                Number c = (parent as Trigonometry).c.Value;
                Number alpha = (parent as Trigonometry).alpha.Value;
                Number beta = (parent as Trigonometry).beta.Value;
                // The order decides the answer: with a, beta, b and alpha all present, only a
                // times Sin(beta) is used.
                if (a != null && beta != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(beta);
                    epsilon.Mul(a, epsilon);
                    Value = new Number(epsilon);
                }
                else if (b != null && alpha != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(alpha);
                    epsilon.Mul(b, epsilon);
                    Value = new Number(epsilon);
                }
                else if (A != null && c != null)
                {
                    Number epsilon = new Number(2.0);
                    epsilon.Mul(epsilon, A);
                    epsilon.Slash(epsilon, c);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
