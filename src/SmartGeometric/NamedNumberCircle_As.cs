/*
 * Derives As for a Circle as A − Ad once both are known, mirroring how Ad falls back to A − As.
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_As : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number Ad = (parent as Circle).Ad.Value;
                Number A = (parent as Circle).A.Value;
                // If either value is missing, Value is left as it was before base.GetNumber is
                // returned.
                if (A != null && Ad != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sub(A, Ad);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
