/*
 * Derives gamma of a Trigonometry parent when it holds no valid value. It tries four formulas in
 * order and keeps the first whose inputs all have a Value; with none, Value stays unchanged and
 * the base result is returned.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_gamma : NamedNumber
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
                Number alpha = (parent as Trigonometry).alpha.Value;
                Number beta = (parent as Trigonometry).beta.Value;
                // gamma = 180 − alpha − beta; this case wins over every side-based case when both
                // other angles are given.
                if (alpha != null && beta != null)
                {
                    Number epsilon = new Number(180.0);
                    epsilon.Sub(epsilon, alpha);
                    epsilon.Sub(epsilon, beta);
                    Value = new Number(epsilon);
                }
                else if (a != null && b != null && c != null)
                {
                    // Law of cosines: e1 and e2 hold a² and b², epsilon becomes a² − c² + b², and
                    // e1 is then reused for 2ab. For a = 3, b = 4 and c = 5 the quotient is 0/24 =
                    // 0 before ArcCos.
                    Number e1 = new Number();
                    Number e2 = new Number();
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    e1.Sqr(a);
                    e2.Sqr(b);
                    epsilon.Sqr(c);
                    epsilon.Sub(e1, epsilon);
                    epsilon.Add(epsilon, e2);
                    e1.Mul(a, b);
                    e1.Mul(e1, two);
                    epsilon.Slash(epsilon, e1);
                    epsilon.ArcCos(epsilon);
                    Value = new Number(epsilon);
                }
                else if (ha != null && b != null)
                {
                    // This takes the ArcSin of ha divided by b, and the next case uses hb divided
                    // by a the same way.
                    Number epsilon = new Number();
                    epsilon.Slash(ha, b);
                    epsilon.ArcSin(epsilon);
                    Value = new Number(epsilon);
                }
                else if (hb != null && a != null)
                {
                    Number epsilon = new Number();
                    epsilon.Slash(hb, a);
                    epsilon.ArcSin(epsilon);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
