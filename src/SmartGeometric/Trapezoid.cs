/*
 * Sets up a trapezoid calculation. Execute creates one named quantity per part, binds the class's
 * fields and angle aliases to them, hands the list and arguments to GetMfParms, and writes
 * Result() into self when that succeeds. Each NamedNumberTrapezoid_* class derives one part on
 * demand: unless IsValid already holds, it reads sibling Values through the parent Trapezoid,
 * applies the first formula whose inputs are all non-null, and stores the result in Value. Several
 * classes copy fields into locals named after a textbook formula, so a local called a or c often
 * holds a different field. Angle formulas work against 180, so a warning is raised outside degree
 * mode.
 */
using System;
using AlraVio;
using System.Collections.Generic;

namespace SmartGeometric
{
    public class Trapezoid : SmartFunction
    {
        internal bool Execute(Number self, Token[] args)
        {
            // self is cleared first so that every path that does not read a result leaves it nil.
            self.SetNil();

            // args must hold at least three entries, or args[2] throws.
            IsSquare = args[2] == null;

            names = new List<NamedNumber>();
            names.Add(new NamedNumberTrapezoid_a { name = "a", parent = this });
            names.Add(new NamedNumberTrapezoid_b { name = "b", parent = this});
            names.Add(new NamedNumberTrapezoid_c { name = "c", parent = this});
            names.Add(new NamedNumberTrapezoid_d { name = "d", parent = this});
            names.Add(new NamedNumberTrapezoid_e { name = "e", parent = this});
            names.Add(new NamedNumberTrapezoid_f { name = "f", parent = this });
            names.Add(new NamedNumberTrapezoid_h { name = "h", parent = this });
            names.Add(new NamedNumberTrapezoid_m { name = "m", parent = this });
            names.Add(new NamedNumberTrapezoid_A { name = "A", parent = this});
            names.Add(new NamedNumberTrapezoid_P { name = "P", parent = this});
            // Each angle gets two separate entries of the same formula class, one with a
            // Greek-letter name and one spelled out. Names must stay unique because the lookups
            // below take the first match by name.
            names.Add(new NamedNumberTrapezoid_alpha { name = "α", parent = this });
            names.Add(new NamedNumberTrapezoid_beta { name = "β", parent = this});
            names.Add(new NamedNumberTrapezoid_gamma { name = "γ", parent = this});
            names.Add(new NamedNumberTrapezoid_delta { name = "δ", parent = this});

            names.Add(new NamedNumberTrapezoid_alpha { name = "alpha", parent = this });
            names.Add(new NamedNumberTrapezoid_beta { name = "beta", parent = this });
            names.Add(new NamedNumberTrapezoid_gamma { name = "gamma", parent = this });
            names.Add(new NamedNumberTrapezoid_delta { name = "delta", parent = this });

            // Fields are bound to the list's instances before GetMfParms runs, and the formula
            // classes reach their inputs only through these fields.
            a = names.Find(x => x.name.Equals("a"));
            b = names.Find(x => x.name.Equals("b"));
            c = names.Find(x => x.name.Equals("c"));
            d = names.Find(x => x.name.Equals("d"));
            e = names.Find(x => x.name.Equals("e"));
            f = names.Find(x => x.name.Equals("f"));
            h = names.Find(x => x.name.Equals("h"));
            A = names.Find(x => x.name.Equals("A"));
            P = names.Find(x => x.name.Equals("P"));
            m = names.Find(x => x.name.Equals("m"));

            alpha = names.Find(x => x.name.Equals("α"));
            // The spelled-out entry's alias points at the Greek entry. The angle fields, and so
            // every formula, read the Greek entry.
            alpha_ = names.Find(x => x.name.Equals("alpha"));
            alpha_.alias = alpha;

            beta = names.Find(x => x.name.Equals("β"));
            beta_ = names.Find(x => x.name.Equals("beta"));
            beta_.alias = beta;

            gamma = names.Find(x => x.name.Equals("γ"));
            gamma_ = names.Find(x => x.name.Equals("gamma"));
            gamma_.alias = gamma;

            delta = names.Find(x => x.name.Equals("δ"));
            delta_ = names.Find(x => x.name.Equals("delta"));
            delta_.alias = delta;

            // Execute returns true only when GetMfParms succeeds and Result() is non-null. On
            // every other path self ends up nil.
            if (self.GetMfParms(args, ref names, ref ask))
            {
                if (Result() != null)
                {
                    self.Read(Result());
                    return true;
                }
                else self.SetNil();                          
            }

            // Reached on every failure path; because the angle formulas subtract from 180, the
            // warning is set when not in degree mode.
            if (Mode.triMode != TriMode.degrees)
                Warning.message = Warnings.DegMode;

            return false;
        }

        /// <summary>
        /// These are null until Execute runs. A formula class asked for its number before then
        /// throws at the field access.
        /// </summary>
        public NamedNumber a = null, b = null, c = null;
        public NamedNumber d = null, e = null, f = null, h = null;
        public NamedNumber alpha = null, beta = null, gamma = null, delta = null;

        public NamedNumber alpha_ = null, beta_ = null, gamma_ = null, delta_ = null;
        public NamedNumber A = null, P = null, m = null;
        
        public bool IsSquare = false;
    }

    public class NamedNumberTrapezoid_a : NamedNumber
    {
        public override Number GetNumber()
        {            
            // Once IsValid is true nothing is recomputed, and base.GetNumber() is returned
            // directly.
            if (IsValid)
                return base.GetNumber();

            var h = (parent as Trapezoid).h.Value;
            var a = (parent as Trapezoid).a.Value;
            var c = (parent as Trapezoid).c.Value;
            var m = (parent as Trapezoid).m.Value;
            var A = (parent as Trapezoid).A.Value;

            if (c != null && m != null)
            {
                // The midline is the mean of the parallel sides, so a = 2m − c; m = 5, c = 4 gives
                // 6.
                Number x1 = new Number(2);
                x1.Mul(m, x1);
                x1.Sub(x1, c);
                Value = x1;
            }
            else if (h != null && A != null && c != null)
            {
                // From A = (a + c)·h / 2: a = 2A / h − c; A = 20, h = 4, c = 4 gives 6.
                Number x1 = new Number(2);
                x1.Mul(x1, A);
                x1.Slash(x1, h);
                x1.Sub(x1, c);
                Value = x1;
            }
        
            return base.GetNumber();
        }        
    }
    public class NamedNumberTrapezoid_b : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            var h = (parent as Trapezoid).h.Value;
            var beta = (parent as Trapezoid).beta.Value;

            // Leg b = h / sin(beta); h = 2, beta = 30 gives 4.
            if (h != null && beta != null)
            {
                Number x1 = new Number();
                x1.Sin(beta);
                x1.Slash(h, x1);
                Value = x1;
            }

            return base.GetNumber();
        }
    }
    public class NamedNumberTrapezoid_c : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();
            
            // Locals are renamed: a holds the area A and b holds side a. So c = 2A / h − a, or 2m
            // − a when the area or height is missing.
            var a = (parent as Trapezoid).A.Value;
            var h = (parent as Trapezoid).h.Value;
            var b = (parent as Trapezoid).a.Value;
            var m = (parent as Trapezoid).m.Value;

            if (a != null && h != null && b != null)
            {
                Number x1 = new Number(2);
                x1.Mul(x1, a);
                x1.Slash(x1, h);
                x1.Sub(x1, b);
                Value = x1;
            }
            else if (b != null && m != null)
            {
                Number x1 = new Number(2);
                x1.Mul(m, x1);
                x1.Sub(x1, b);
                Value = x1;
            }

            return base.GetNumber();
        }
    }
    public class NamedNumberTrapezoid_d : NamedNumber 
    {
        public override Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            var h = (parent as Trapezoid).h.Value;
            var alpha = (parent as Trapezoid).alpha.Value;
            
            // Leg d = h / sin(alpha); h = 2, alpha = 30 gives 4.
            if (h != null && alpha != null)
            {
                Number x1 = new Number();
                x1.Sin(alpha);
                x1.Slash(h, x1);
                Value = x1;
            }
            
            return base.GetNumber();
        }
    }
    public class NamedNumberTrapezoid_e : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            // The first group reads fields c, d and delta into a, b and delta. The second reads
            // fields a, b and beta into c, d and alpha. Both branches are the same law of cosines
            // over different fields.
            var a = (parent as Trapezoid).c.Value;
            var b = (parent as Trapezoid).d.Value;
            var delta = (parent as Trapezoid).delta.Value;
                        
            var c = (parent as Trapezoid).a.Value;
            var d = (parent as Trapezoid).b.Value;
            var alpha = (parent as Trapezoid).beta.Value;
            if (a != null && b != null && delta != null)
            {
                // e = √(c² + d² − 2cd·cos delta). x2 holds the 2, x3 and x4 hold the squares, and
                // the doubled product is subtracted before the other square is added.
                Number x1 = new Number();
                Number x2 = new Number(2);
                Number x3 = new Number();
                Number x4 = new Number();

                x3.Mul(b, b);
                x4.Mul(a, a);
                x1.Cos(delta);
                x1.Mul(x1, a);
                x1.Mul(x1, b);
                x1.Mul(x1, x2);
                x1.Sub(x3, x1);
                x1.Add(x4, x1);
                x1.Sqrt(x1);
                  
                Value = x1;
            }
            else if (c != null && d != null && alpha != null)
            {                
                // Fallback over sides a and b with angle beta: e = √(a² + b² − 2ab·cos beta); a =
                // 3, b = 4, beta = 90 gives 5.
                Number x1 = new Number();
                Number x2 = new Number(2);
                Number x3 = new Number();
                Number x4 = new Number();

                x3.Mul(c, c);
                x4.Mul(d, d);
                x1.Cos(alpha);
                x1.Mul(x1, d);
                x1.Mul(x1, c);
                x1.Mul(x1, x2);
                x1.Sub(x4, x1);
                x1.Add(x3, x1);
                x1.Sqrt(x1);
                Value = x1;
            }

            return base.GetNumber();
        }
    }
    public class NamedNumberTrapezoid_f : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();  
          
            // Again renamed: the first group reads fields b, c and gamma, and the second reads
            // fields a, d and alpha.
            var a = (parent as Trapezoid).b.Value;
            var b = (parent as Trapezoid).c.Value;
            var gamma = (parent as Trapezoid).gamma.Value;
                        
            var c = (parent as Trapezoid).a.Value;
            var d = (parent as Trapezoid).d.Value;
            var alpha = (parent as Trapezoid).alpha.Value;
           
            if (a != null && b != null && gamma != null)
            {
                // f = √(b² + c² − 2bc·cos gamma); b = 3, c = 4, gamma = 90 gives 5.
                Number x1 = new Number();
                Number x2 = new Number(2);
                Number x3 = new Number();
                Number x4 = new Number();

                x3.Mul(b, b);
                x4.Mul(a, a);
                x1.Cos(gamma);
                x1.Mul(x1, a);
                x1.Mul(x1, b);
                x1.Mul(x1, x2);
                x1.Sub(x4, x1);
                x1.Add(x3, x1);
                x1.Sqrt(x1);
                Value = x1;
            }
           
            else if (c != null && d != null && alpha != null)
            {               
                // Fallback f = √(a² + d² − 2ad·cos alpha), used only when b, c or gamma is
                // missing.
                Number x1 = new Number();
                Number x2 = new Number(2);
                Number x3 = new Number();
                Number x4 = new Number();

                x3.Mul(c, c);
                x4.Mul(d, d);
                x1.Cos(alpha);
                x1.Mul(x1, c);
                x1.Mul(x1, d);
                x1.Mul(x1, x2);
                x1.Sub(x4, x1);
                x1.Add(x3, x1);
                x1.Sqrt(x1);
                Value = x1;
            }

            return base.GetNumber();
        }
    }
    public class NamedNumberTrapezoid_h : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();          
            
            // Here local c is field d and local d is field c. The branches run as A / m,
            // d·sin(delta), b·sin(gamma), then 2A / (a + c).
            var A = (parent as Trapezoid).A.Value;
            var m = (parent as Trapezoid).m.Value;
            var c = (parent as Trapezoid).d.Value;
            var delta = (parent as Trapezoid).delta.Value;
            var b = (parent as Trapezoid).b.Value;
            var gamma = (parent as Trapezoid).gamma.Value;
            var beta = (parent as Trapezoid).beta.Value;

            var a = (parent as Trapezoid).a.Value;
            var d = (parent as Trapezoid).c.Value;
           
            if (A != null && m != null)
            {
                Number x1 = new Number();
                x1.Slash(A, m);
                Value = x1;
            }
            else if (c != null && delta != null)
            {
                Number x1 = new Number();
                x1.Sin(delta);
                x1.Mul(c, x1);
                Value = x1;
            }
            else if (b != null && gamma != null)
            {
                Number x1 = new Number();
                x1.Sin(gamma);
                x1.Mul(b, x1);
                Value = x1;
            }
            else if (a != null && d != null && A != null) 
            { 
                // From A = (a + c)·h / 2: h = 2A / (a + c); A = 20, a = 6, c = 4 gives 4. This
                // branch needs A, so it is reached only when m is null.
                Number x1 = new Number();
                Number x2 = new Number(2);
                x1.Add(a, d);
                x2.Mul(A, x2);
                x1.Slash(x2, x1);
                Value = x1;
            }
            return base.GetNumber();
        }
    }
    public class NamedNumberTrapezoid_m : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            var A = (parent as Trapezoid).A.Value;
            var h = (parent as Trapezoid).h.Value;
            var a = (parent as Trapezoid).a.Value;
            var c = (parent as Trapezoid).c.Value;
           
            // m = A / h first, else the mean (a + c) / 2; a = 6, c = 4 gives 5.
            if (A != null && h != null)
            {
                Number x1 = new Number();
                x1.Slash(A, h);
                Value = x1;
            }
            else if (c != null && a != null)
            {
                Number x1 = new Number();
                Number x2 = new Number(2);
                x1.Add(c, a);
                x1.Slash(x1, x2);
                Value = x1;
            }

            return base.GetNumber();
        }
    }

    public class NamedNumberTrapezoid_alpha : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();
            
            var delta = (parent as Trapezoid).delta.Value;
            var d = (parent as Trapezoid).d.Value;
            var h = (parent as Trapezoid).h.Value;

            // delta wins over the height route: alpha = 180 − delta, so delta = 120 gives 60.
            if (delta != null)
            {
                Number x1 = new Number(180);
                x1.Sub(x1, delta);
                Value = x1;
            }
            else if (h != null && d != null)
            {
                // sin(alpha) = h / d; h = 2, d = 4 gives arcsin(0.5) = 30.
                Number x1 = new Number();
                x1.Slash(h, d);
                x1.ArcSin(x1);
                Value = x1;
            }

            return base.GetNumber();
        }       
    }
    public class NamedNumberTrapezoid_beta : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
                return base.GetNumber();

            var gamma = (parent as Trapezoid).gamma.Value;
            var b = (parent as Trapezoid).b.Value;
            var h = (parent as Trapezoid).h.Value;

            // Mirrors alpha on the other leg: 180 − gamma first, else arcsin(h / b).
            if (gamma != null)
            {
                Number x1 = new Number(180);
                x1.Sub(x1, gamma);
                Value = x1;
            }
            else if (h != null &&b != null )
            {
                Number x1 = new Number();
                x1.Slash(h, b);
                x1.ArcSin(x1);
                Value = x1;
            }

            return base.GetNumber();
        }
    }
}
