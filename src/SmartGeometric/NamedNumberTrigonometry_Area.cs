/*
 * Derives the area of a Trigonometry parent when no valid value is held. It tries seven formulas
 * in a fixed order and uses the first whose inputs all have a Value. The inputs are read through
 * the parent's fields, so the parent must be a Trigonometry whose fields are set, or the
 * dereference throws. When no case applies, Value is left as it was and the base result is
 * returned.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_A : NamedNumber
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
                Number c = (parent as Trigonometry).c.Value;
                Number ha = (parent as Trigonometry).ha.Value;
                Number hb = (parent as Trigonometry).hb.Value;
                Number hc = (parent as Trigonometry).hc.Value;
                Number alpha = (parent as Trigonometry).alpha.Value;
                Number beta = (parent as Trigonometry).beta.Value;
                Number gamma = (parent as Trigonometry).gamma.Value;
                // This is half of a side times its paired height: a = 3 and ha = 4 give 3·4/2 = 6.
                // The b, hb and c, hc cases below work the same way.
                if (a != null && ha != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Mul(a, ha);
                    epsilon.Slash(epsilon, two);
                    Value = new Number(epsilon);
                }
                else if (b != null && hb != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Mul(b, hb);
                    epsilon.Slash(epsilon, two);
                    Value = new Number(epsilon);
                }
                else if (c != null && hc != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Mul(c, hc);
                    epsilon.Slash(epsilon, two);
                    Value = new Number(epsilon);
                }
                else if (a != null && b != null && gamma != null)
                {
                    // This is half the product of two sides and the sine of the angle named with
                    // them. Because of the case order, a side-and-height pair wins over this
                    // whenever both are given.
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Sin(gamma);
                    epsilon.Mul(epsilon, a);
                    epsilon.Mul(epsilon, b);
                    epsilon.Slash(epsilon, two);
                    Value = new Number(epsilon);
                }
                else if (b != null && c != null && alpha != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Sin(alpha);
                    epsilon.Mul(epsilon, b);
                    epsilon.Mul(epsilon, c);
                    epsilon.Slash(epsilon, two);
                    Value = new Number(epsilon);
                }
                else if (a != null && c != null && beta != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Sin(beta);
                    epsilon.Mul(epsilon, a);
                    epsilon.Mul(epsilon, c);
                    epsilon.Slash(epsilon, two);
                    Value = new Number(epsilon);
                }
                else if (a != null && b != null && c != null)
                {
                    // Heron's formula: s = (a+b+c)/2, then √(s(s−a)(s−b)(s−c)), with e1 reused for
                    // each factor after the first. For sides 3, 4 and 5: s = 6, the product is
                    // 6·3·2·1 = 36, and the area is 6.
                    Number s = new Number();
                    Number e1 = new Number();
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    s.Add(a, b);
                    s.Add(s, c);
                    s.Slash(s, two);
                    epsilon.Sub(s, a);
                    epsilon.Mul(epsilon, s);
                    e1.Sub(s, b);
                    epsilon.Mul(epsilon, e1);
                    e1.Sub(s, c);
                    epsilon.Mul(epsilon, e1);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
