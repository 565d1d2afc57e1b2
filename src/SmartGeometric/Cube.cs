/*
 * Solves a cube from whichever of its measures are given. Execute builds five named numbers whose
 * parent is the Cube, passes them with the arguments to GetMfParms, and copies Result() into self
 * when both succeed. Each named number's GetNumber returns its own value when IsValid holds.
 * Otherwise it derives the value from the Value of its siblings, read through the parent's fields.
 * The edge a can come from any one of d, D, A or V, while d, D, A and V come only from a.
 */
using System;
using System.Collections.Generic;
using AlraVio;

namespace SmartGeometric
{
    // a edge, d face diagonal, D space diagonal, A surface, V volume
    public class Cube : SmartFunction
    {
        public NamedNumber a = null;
        public NamedNumber d = null;
        public NamedNumber D = null;
        public NamedNumber A = null;
        public NamedNumber V = null;
        /// <summary>
        /// Self is left nil and false is returned when GetMfParms fails or Result() is null; only a
        /// non-null result is read into self with true returned. Each call builds a fresh list and
        /// replaces the five fields with its entries.
        /// </summary>
        internal bool Execute(Number self, Token[] args)
        {
            self.SetNil();

            names = new List<NamedNumber>();
            names.Add(new NamedNumberCube_a() { name = "a", parent = this });
            names.Add(new NamedNumberCube_d() { name = "d", parent = this });
            names.Add(new NamedNumberCube_D() { name = "D", parent = this });
            names.Add(new NamedNumberCube_A() { name = "A", parent = this });
            names.Add(new NamedNumberCube_V() { name = "V", parent = this });

            // The fields must be set before GetMfParms runs, because each named number reaches its
            // siblings through (parent as Cube).a and the like, and a null field there throws a
            // NullReferenceException.
            a = names.Find(x => x.name.Equals("a"));
            d = names.Find(x => x.name.Equals("d"));
            D = names.Find(x => x.name.Equals("D"));
            A = names.Find(x => x.name.Equals("A"));
            V = names.Find(x => x.name.Equals("V"));

            // The names and ask are passed by reference, so GetMfParms may replace them.
            if (self.GetMfParms(args, ref names, ref ask))
            {
                if (Result() != null)
                {
                    self.Read(Result());
                    return true;
                }
                else
                {
                    self.SetNil();
                }
            }

            return false;
        }
    }

    public class NamedNumberCube_a : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                // Only the first given measure is used, in the order d, D, A, V; with none of them
                // Value stays as it was. For an edge of 2: d ≈ 2.828 gives 2.828/√2 = 2, A = 24
                // gives √(24/6) = 2, and V = 8 gives 8^(1/3) = 2.
                Number d = (parent as Cube).d.Value;
                Number D = (parent as Cube).D.Value;
                Number A = (parent as Cube).A.Value;
                Number V = (parent as Cube).V.Value;
                if (d != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sqrt(new Number(2.0));
                    epsilon.Slash(d, epsilon);
                    Value = new Number(epsilon);
                }
                else if (D != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sqrt(new Number(3.0));
                    epsilon.Slash(D, epsilon);
                    Value = new Number(epsilon);
                }
                else if (A != null)
                {
                    Number epsilon = new Number();
                    epsilon.Slash(A, new Number(6.0));
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (V != null)
                {
                    Number epsilon = new Number();
                    Number third = new Number();
                    // The exponent 1/3 is built by dividing 1 by 3, so Power takes the cube root
                    // of V.
                    third.Slash(new Number(1.0), new Number(3.0));
                    epsilon.Power(V, third);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    public class NamedNumberCube_d : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Cube).a.Value;
                if (a != null)
                {
                    // d = √2·a; for a = 2 this is about 2.828.
                    Number epsilon = new Number();
                    epsilon.Sqrt(new Number(2.0));
                    epsilon.Mul(a, epsilon);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    public class NamedNumberCube_D : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Cube).a.Value;
                if (a != null)
                {
                    // D = √3·a; for a = 2 this is about 3.464.
                    Number epsilon = new Number();
                    epsilon.Sqrt(new Number(3.0));
                    epsilon.Mul(a, epsilon);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    public class NamedNumberCube_A : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Cube).a.Value;
                if (a != null)
                {
                    // A = 6·a²: Sqr gives a², which is then multiplied by 6, so a = 2 gives 24.
                    Number epsilon = new Number();
                    epsilon.Sqr(a);
                    epsilon.Mul(epsilon, new Number(6.0));
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    public class NamedNumberCube_V : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Cube).a.Value;
                if (a != null)
                {
                    // V = a³, computed as a² times a, so a = 2 gives 8.
                    Number epsilon = new Number();
                    epsilon.Sqr(a);
                    epsilon.Mul(epsilon, a);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
