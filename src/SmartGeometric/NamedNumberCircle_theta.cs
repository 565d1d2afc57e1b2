/*
 * Derives θ for a Circle as 2·arcsin(s/d), inverting s = d·sin(θ/2).
 */
using AlraVio;

namespace SmartGeometric
{
    public class NamedNumberCircle_theta : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number d = (parent as Circle).d.Value;
                Number s = (parent as Circle).s.Value;
                // Both values are needed; for example s=1, d=2 gives 2·arcsin 0.5 = 60 when angles
                // are in degrees.
                if(d != null && s != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    epsilon.Slash(s, d);
                    epsilon.ArcSin(epsilon);
                    epsilon.Mul(epsilon, two);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
