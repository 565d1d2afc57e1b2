/*
 * Derives alpha of a Trigonometry parent when it holds no valid value. It tries four formulas in
 * order and keeps the first whose inputs all have a Value; with none, Value stays unchanged and
 * the base result is returned.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_alpha : NamedNumber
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
                Number hb = (parent as Trigonometry).hb.Value;
                Number hc = (parent as Trigonometry).hc.Value;
                Number beta = (parent as Trigonometry).beta.Value;
                Number gamma = (parent as Trigonometry).gamma.Value;
                // alpha = 180 − beta − gamma; this case wins over every side-based case when both
                // other angles are given.
                if (beta != null && gamma != null)
                {
                    Number epsilon = new Number(180.0);
                    epsilon.Sub(epsilon, beta);
                    epsilon.Sub(epsilon, gamma);
                    Value = new Number(epsilon);
                }
                else if (a != null && b != null && c != null)
                {
                    // Law of cosines: e1 and e2 hold b² and c², epsilon becomes b² − a² + c², and
                    // e1 is then reused for 2bc. For a = 3, b = 4 and c = 5 the quotient is 32/40
                    // = 0.8 before ArcCos.
                    Number e1 = new Number();
                    Number e2 = new Number();
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    e1.Sqr(b);
                    e2.Sqr(c);
                    epsilon.Sqr(a);
                    epsilon.Sub(e1, epsilon);
                    epsilon.Add(epsilon, e2);
                    e1.Mul(b, c);
                    e1.Mul(e1, two);
                    epsilon.Slash(epsilon, e1);
                    epsilon.ArcCos(epsilon);
                    Value = new Number(epsilon);
                }
                else if (hb != null && c != null)
                {
                    // This takes the ArcSin of hb divided by c, and the next case uses hc divided
                    // by b the same way.
                    Number epsilon = new Number();
                    epsilon.Slash(hb, c);
                    epsilon.ArcSin(epsilon);
                    Value = new Number(epsilon);
                }
                else if (hc != null && b != null)
                {
                    Number epsilon = new Number();
                    epsilon.Slash(hc, b);
                    epsilon.ArcSin(epsilon);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
