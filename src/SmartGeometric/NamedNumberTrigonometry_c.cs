/*
 * Derives side c of a Trigonometry parent when it holds no valid value. It tries six formulas in
 * order and takes the first whose inputs all have a Value. The law-of-sines cases come first, then
 * the height cases, then the law of cosines, and last P minus the other two sides.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_c : NamedNumber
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
                Number ha = (parent as Trigonometry).ha.Value;
                Number hb = (parent as Trigonometry).hb.Value;
                Number alpha = (parent as Trigonometry).alpha.Value;
                Number beta = (parent as Trigonometry).beta.Value;
                Number gamma = (parent as Trigonometry).gamma.Value;
                Number P = (parent as Trigonometry).P.Value;
                // Law of sines: c = a·sin(gamma)/sin(alpha), with e1 and e2 holding the two sines;
                // the next case does the same with b and beta.
                if (a != null && alpha != null && gamma != null)
                {
                    Number e1 = new Number();
                    Number e2 = new Number();
                    Number epsilon = new Number();
                    e1.Sin(gamma);
                    e2.Sin(alpha);
                    epsilon.Mul(a, e1);
                    epsilon.Slash(epsilon, e2);
                    Value = new Number(epsilon);
                }
                else if (b != null && beta != null && gamma != null)
                {
                    Number e1 = new Number();
                    Number e2 = new Number();
                    Number epsilon = new Number();
                    e1.Sin(gamma);
                    e2.Sin(beta);
                    epsilon.Mul(b, e1);
                    epsilon.Slash(epsilon, e2);
                    Value = new Number(epsilon);
                }
                else if (ha != null && beta != null)
                {
                    // c = ha/sin(beta); the next case uses hb/sin(alpha).
                    Number epsilon = new Number();
                    epsilon.Sin(beta);
                    epsilon.Slash(ha, epsilon);
                    Value = new Number(epsilon);
                }
                else if (hb != null && alpha != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(alpha);
                    epsilon.Slash(hb, epsilon);
                    Value = new Number(epsilon);
                }
                else if (a != null && b != null && gamma != null)
                {
                    // Law of cosines: epsilon builds 2ab·cos(gamma), then b² minus that, then a²
                    // plus the result, and the square root is taken. For a = 3, b = 4 and
                    // Cos(gamma) yielding 0 this is √25 = 5.
                    Number e1 = new Number();
                    Number e2 = new Number();
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    e1.Sqr(a);
                    e2.Sqr(b);
                    epsilon.Cos(gamma);
                    epsilon.Mul(epsilon, a);
                    epsilon.Mul(epsilon, b);
                    epsilon.Mul(epsilon, two);
                    epsilon.Sub(e2, epsilon);
                    epsilon.Add(e1, epsilon);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (a != null && b != null && P != null)
                {
                    // c = P − a − b, reached only when none of the cases above applies; P = 12, a
                    // = 3 and b = 4 give 5.
                    Number epsilon = new Number();
                    epsilon.Sub(P, a);
                    epsilon.Sub(epsilon, b);
                    Value = new Number(epsilon);
                }
                // When no case matched, Value is left unchanged before the base result is
                // returned.
                return base.GetNumber();
            }
        }
    }
}
