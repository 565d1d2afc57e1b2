/*
 * Computes a value for its parent Trigonometry when it is not yet valid. It takes the first
 * complete pair among the parent's values: b times Sin(gamma), then c times Sin(beta), then twice
 * A divided by a. All six parent values are read before any test, so the parent must be a
 * Trigonometry. If no pair is complete, Value is not assigned and the base result is returned.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_ha : NamedNumber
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
                Number A = (parent as Trigonometry).A.Value;
                Number a = (parent as Trigonometry).a.Value;
                Number beta = (parent as Trigonometry).beta.Value;
                Number gamma = (parent as Trigonometry).gamma.Value;
                if (b != null && gamma != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(gamma);
                    epsilon.Mul(b, epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && beta != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(beta);
                    epsilon.Mul(c, epsilon);
                    Value = new Number(epsilon);
                }
                else if (A != null && a != null)
                {
                    // One Number starts at 2.0 and is reused for each step: A = 12 and a = 4 give
                    // 2 · 12 = 24, then 24 / 4 = 6.
                    Number epsilon = new Number(2.0);
                    epsilon.Mul(epsilon, A);
                    epsilon.Slash(epsilon, a);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
