/*
 * Fills in a value from the parent Trigonometry when it is not valid, trying a times Sin(gamma),
 * then c times Sin(alpha), then twice A divided by b. Only the first pair whose two values are
 * both non-null is used, even if later pairs are also complete. With no complete pair, Value keeps
 * whatever it had.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_hb : NamedNumber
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
                Number A = (parent as Trigonometry).A.Value;
                Number b = (parent as Trigonometry).b.Value;
                Number alpha = (parent as Trigonometry).alpha.Value;
                Number gamma = (parent as Trigonometry).gamma.Value;
                if (a != null && gamma != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(gamma);
                    epsilon.Mul(a, epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && alpha != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(alpha);
                    epsilon.Mul(c, epsilon);
                    Value = new Number(epsilon);
                }
                else if (A != null && b != null)
                {
                    // Example: A = 10 and b = 5 give 2 · 10 = 20, then 20 / 5 = 4.
                    Number epsilon = new Number(2.0);
                    epsilon.Mul(epsilon, A);
                    epsilon.Slash(epsilon, b);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
