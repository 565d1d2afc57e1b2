/*
 * Derives P of a Trigonometry parent as a + b + c when it holds no valid value and all three sides
 * have a Value, for example 3 + 4 + 5 = 12; otherwise Value is left unchanged.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberTrigonometry_P : NamedNumber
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
                if (a != null && b != null && c != null)
                {
                    Number epsilon = new Number();
                    epsilon.Add(a, b);
                    epsilon.Add(epsilon, c);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
