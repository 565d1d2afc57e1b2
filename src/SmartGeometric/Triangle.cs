/*
 * Solves a right triangle from whichever named quantities a call supplies. Execute builds twelve
 * name entries, each a NamedNumber subclass holding this Triangle as parent, and stores them in
 * the fields below. It then passes the list to GetMfParms and reads Result() into the caller's
 * number. When an entry is not valid, its GetNumber reads the other entries' Value through those
 * parent fields and tries fixed formulas in a set order, assigning Value from the first case whose
 * inputs are all non-null. The fields must be filled by Execute before any GetNumber runs, because
 * the formulas read them with no null check.
 */
using System;
using System.Collections.Generic;
using AlraVio;

namespace SmartGeometric
{
    // right triangle: legs a, b, hypotenuse c, right angle between a and b,
    // h height on c, p and q the parts of c under a and b
    public class Triangle : SmartFunction
    {
        /// <summary>
        /// Each field points at the list entry with the matching name once Execute has run. Before
        /// that they are null, and every GetNumber override in this file would throw on reading one
        /// of them.
        /// </summary>
        public NamedNumber a = null;
        public NamedNumber b = null;
        public NamedNumber c = null;
        public NamedNumber h = null;
        public NamedNumber p = null;
        public NamedNumber q = null;
        public NamedNumber A = null;
        public NamedNumber P = null;
        public NamedNumber alpha = null;
        /// <summary>
        /// alpha_ and beta_ hold the entries named "alpha" and "beta". No formula in this file
        /// reads them; the formulas read only the α and β entries through alpha and beta.
        /// </summary>
        public NamedNumber alpha_ = null;
        public NamedNumber beta = null;
        public NamedNumber beta_ = null;
        /// <summary>
        /// Returns true and copies the result into self only when GetMfParms accepts args and
        /// Result() is non-null. Every other path leaves self nil and returns false.
        /// </summary>
        internal bool Execute(Number self, Token[] args)
        {
            // self starts nil, so each false return leaves it nil whatever it held before the
            // call.
            self.SetNil();

            // Every entry is a new instance in a new list, so nothing computed in an earlier call
            // stays in this one.
            names = new List<NamedNumber>();
            names.Add(new NamedNumberTriangle_a() { name = "a", parent = this });
            names.Add(new NamedNumberTriangle_b() { name = "b", parent = this });
            names.Add(new NamedNumberTriangle_c() { name = "c", parent = this });
            names.Add(new NamedNumberTriangle_h() { name = "h", parent = this });
            names.Add(new NamedNumberTriangle_p() { name = "p", parent = this });
            names.Add(new NamedNumberTriangle_q() { name = "q", parent = this });
            names.Add(new NamedNumberTriangle_A() { name = "A", parent = this });
            names.Add(new NamedNumberTriangle_P() { name = "P", parent = this });
            // α and alpha get two separate instances of the same class, and likewise β and beta.
            // The block below links each spelled-out entry to its Greek one through alias.
            names.Add(new NamedNumberTriangle_alpha() { name = "α", parent = this });
            names.Add(new NamedNumberTriangle_alpha() { name = "alpha", parent = this });
            names.Add(new NamedNumberTriangle_beta() { name = "β", parent = this });
            names.Add(new NamedNumberTriangle_beta() { name = "beta", parent = this });

            // Find runs only after all Adds and returns the first match. Because the twelve names
            // are distinct, each field gets its own entry. A name spelled differently here than in
            // the Add calls leaves that field null.
            a = names.Find(x => x.name.Equals("a"));
            b = names.Find(x => x.name.Equals("b"));
            c = names.Find(x => x.name.Equals("c"));
            h = names.Find(x => x.name.Equals("h"));
            p = names.Find(x => x.name.Equals("p"));
            q = names.Find(x => x.name.Equals("q"));
            A = names.Find(x => x.name.Equals("A"));
            P = names.Find(x => x.name.Equals("P"));
            alpha = names.Find(x => x.name.Equals("α"));
            alpha_ = names.Find(x => x.name.Equals("alpha"));
            // Must follow both Finds. If "alpha" were not in the list this line would throw, and
            // if "α" were not, alias would be set to null.
            alpha_.alias = alpha;
            beta = names.Find(x => x.name.Equals("β"));
            beta_ = names.Find(x => x.name.Equals("beta"));
            beta_.alias = beta;

            // Only a warning is set and the call still runs. The complement formulas in the alpha
            // and beta classes subtract from 90.0, which fits degrees only.
            if (Mode.triMode != TriMode.degrees)
            {
                AlraVio.Warning.message = Warnings.DegMode;
            }

            // names and ask are passed by ref, so after this call the list may not be the one
            // built above. The fields still point at the entries found earlier.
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

    /// <summary>
    /// Works out a, when it is not valid, from ten cases tried in order. With the triangle a 3, b
    /// 4, c 5, h 2.4, p 1.8, A 6, P 12, every case gives 3.
    /// </summary>
    public class NamedNumberTriangle_a : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                // All inputs are read up front, before any branch. The parent must be a Triangle
                // whose fields Execute has filled.
                Number b = (parent as Triangle).b.Value;
                Number c = (parent as Triangle).c.Value;
                Number h = (parent as Triangle).h.Value;
                Number p = (parent as Triangle).p.Value;
                Number A = (parent as Triangle).A.Value;
                Number P = (parent as Triangle).P.Value;
                Number alpha = (parent as Triangle).alpha.Value;
                Number beta = (parent as Triangle).beta.Value;
                // b and c come first: when both are known, the later cases are skipped even if
                // angles are given too. Sqrt receives c² − b² with no sign check, so c is expected
                // to exceed b: 25 − 16 = 9, root 3.
                if (b != null && c != null)
                {
                    Number e1 = new Number();
                    Number epsilon = new Number();
                    e1.Sqr(b);
                    epsilon.Sqr(c);
                    epsilon.Sub(epsilon, e1);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && alpha != null)
                {
                    // c times Sin(alpha): 5 · 0.6 = 3.
                    Number epsilon = new Number();
                    epsilon.Sin(alpha);
                    epsilon.Mul(c, epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && beta != null)
                {
                    // c times Cos(beta): 5 · 0.6 = 3.
                    Number epsilon = new Number();
                    epsilon.Cos(beta);
                    epsilon.Mul(c, epsilon);
                    Value = new Number(epsilon);
                }
                else if (b != null && alpha != null)
                {
                    // b times Tan(alpha): 4 · 0.75 = 3.
                    Number epsilon = new Number();
                    epsilon.Tan(alpha);
                    epsilon.Mul(b, epsilon);
                    Value = new Number(epsilon);
                }
                else if (b != null && beta != null)
                {
                    // b divided by Tan(beta): 4 / (4/3) = 3. A beta of zero gives Tan zero, which
                    // reaches Slash as the divisor unchecked.
                    Number epsilon = new Number();
                    epsilon.Tan(beta);
                    epsilon.Slash(b, epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && p != null)
                {
                    // Uses a² = c·p: 5 · 1.8 = 9, root 3.
                    Number epsilon = new Number();
                    epsilon.Mul(c, p);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (h != null && beta != null)
                {
                    // h divided by Sin(beta): 2.4 / 0.8 = 3.
                    Number epsilon = new Number();
                    epsilon.Sin(beta);
                    epsilon.Slash(h, epsilon);
                    Value = new Number(epsilon);
                }
                else if (h != null && p != null)
                {
                    // h² + p² under the root: 5.76 + 3.24 = 9, root 3.
                    Number e1 = new Number();
                    Number epsilon = new Number();
                    e1.Sqr(p);
                    epsilon.Sqr(h);
                    epsilon.Add(epsilon, e1);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (A != null && b != null)
                {
                    // Area rearranged to 2A / b: 2 · 6 = 12, then 12 / 4 = 3.
                    Number epsilon = new Number(2.0);
                    epsilon.Mul(epsilon, A);
                    epsilon.Slash(epsilon, b);
                    Value = new Number(epsilon);
                }
                else if (P != null && b != null && c != null)
                {
                    // Needs P, b and c together; a perimeter given with only one other side does
                    // not match this case. 12 − 4 − 5 = 3.
                    Number epsilon = new Number();
                    epsilon.Sub(P, b);
                    epsilon.Sub(epsilon, c);
                    Value = new Number(epsilon);
                }
                // If no case matched, Value is untouched and the base result comes back as it was.
                return base.GetNumber();
            }
        }
    }

    /// <summary>
    /// Mirrors the a class, with a and b, alpha and beta, and p and q swapped, in the same order of
    /// ten cases. With the 3, 4, 5 triangle each case gives 4.
    /// </summary>
    public class NamedNumberTriangle_b : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Triangle).a.Value;
                Number c = (parent as Triangle).c.Value;
                Number h = (parent as Triangle).h.Value;
                Number q = (parent as Triangle).q.Value;
                Number A = (parent as Triangle).A.Value;
                Number P = (parent as Triangle).P.Value;
                Number alpha = (parent as Triangle).alpha.Value;
                Number beta = (parent as Triangle).beta.Value;
                // Sqrt gets c² − a² unchecked, so c must exceed a: 25 − 9 = 16, root 4.
                if (a != null && c != null)
                {
                    Number e1 = new Number();
                    Number epsilon = new Number();
                    e1.Sqr(a);
                    epsilon.Sqr(c);
                    epsilon.Sub(epsilon, e1);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && beta != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(beta);
                    epsilon.Mul(c, epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && alpha != null)
                {
                    Number epsilon = new Number();
                    epsilon.Cos(alpha);
                    epsilon.Mul(c, epsilon);
                    Value = new Number(epsilon);
                }
                else if (a != null && beta != null)
                {
                    // a times Tan(beta): 3 · (4/3) = 4.
                    Number epsilon = new Number();
                    epsilon.Tan(beta);
                    epsilon.Mul(a, epsilon);
                    Value = new Number(epsilon);
                }
                else if (a != null && alpha != null)
                {
                    // a divided by Tan(alpha): 3 / 0.75 = 4.
                    Number epsilon = new Number();
                    epsilon.Tan(alpha);
                    epsilon.Slash(a, epsilon);
                    Value = new Number(epsilon);
                }
                else if (c != null && q != null)
                {
                    // Uses b² = c·q: 5 · 3.2 = 16, root 4.
                    Number epsilon = new Number();
                    epsilon.Mul(c, q);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (h != null && alpha != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(alpha);
                    epsilon.Slash(h, epsilon);
                    Value = new Number(epsilon);
                }
                else if (h != null && q != null)
                {
                    // h² + q²: 5.76 + 10.24 = 16, root 4.
                    Number e1 = new Number();
                    Number epsilon = new Number();
                    e1.Sqr(q);
                    epsilon.Sqr(h);
                    epsilon.Add(epsilon, e1);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (A != null && a != null)
                {
                    Number epsilon = new Number(2.0);
                    epsilon.Mul(epsilon, A);
                    epsilon.Slash(epsilon, a);
                    Value = new Number(epsilon);
                }
                else if (P != null && a != null && c != null)
                {
                    // Subtracts a and c from P: 12 − 3 − 5 = 4.
                    Number epsilon = new Number();
                    epsilon.Sub(P, a);
                    epsilon.Sub(epsilon, c);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    /// <summary>
    /// Works out c from ten cases in order, starting with a² + b². With a 3 and b 4: 9 + 16 = 25,
    /// root 5.
    /// </summary>
    public class NamedNumberTriangle_c : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Triangle).a.Value;
                Number b = (parent as Triangle).b.Value;
                Number p = (parent as Triangle).p.Value;
                Number q = (parent as Triangle).q.Value;
                Number h = (parent as Triangle).h.Value;
                Number A = (parent as Triangle).A.Value;
                Number P = (parent as Triangle).P.Value;
                Number alpha = (parent as Triangle).alpha.Value;
                Number beta = (parent as Triangle).beta.Value;
                if (a != null && b != null)
                {
                    Number e1 = new Number();
                    Number epsilon = new Number();
                    e1.Sqr(b);
                    epsilon.Sqr(a);
                    epsilon.Add(epsilon, e1);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (p != null && q != null)
                {
                    // p + q = 1.8 + 3.2 = 5. This comes before every angle case, so given p and q
                    // win over a with alpha.
                    Number epsilon = new Number();
                    epsilon.Add(p, q);
                    Value = new Number(epsilon);
                }
                else if (a != null && alpha != null)
                {
                    // a divided by Sin(alpha): 3 / 0.6 = 5.
                    Number epsilon = new Number();
                    epsilon.Sin(alpha);
                    epsilon.Slash(a, epsilon);
                    Value = new Number(epsilon);
                }
                else if (b != null && beta != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(beta);
                    epsilon.Slash(b, epsilon);
                    Value = new Number(epsilon);
                }
                else if (a != null && beta != null)
                {
                    // a divided by Cos(beta): 3 / 0.6 = 5. The pairing is a with beta here, unlike
                    // the Sin case above, which pairs a with alpha.
                    Number epsilon = new Number();
                    epsilon.Cos(beta);
                    epsilon.Slash(a, epsilon);
                    Value = new Number(epsilon);
                }
                else if (b != null && alpha != null)
                {
                    Number epsilon = new Number();
                    epsilon.Cos(alpha);
                    epsilon.Slash(b, epsilon);
                    Value = new Number(epsilon);
                }
                else if (a != null && p != null)
                {
                    // a² / p: 9 / 1.8 = 5. A zero p reaches Slash unchecked.
                    Number epsilon = new Number();
                    epsilon.Sqr(a);
                    epsilon.Slash(epsilon, p);
                    Value = new Number(epsilon);
                }
                else if (b != null && q != null)
                {
                    // b² / q: 16 / 3.2 = 5.
                    Number epsilon = new Number();
                    epsilon.Sqr(b);
                    epsilon.Slash(epsilon, q);
                    Value = new Number(epsilon);
                }
                else if (A != null && h != null)
                {
                    // 2A / h: 12 / 2.4 = 5.
                    Number epsilon = new Number(2.0);
                    epsilon.Mul(epsilon, A);
                    epsilon.Slash(epsilon, h);
                    Value = new Number(epsilon);
                }
                else if (P != null && a != null && b != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sub(P, a);
                    epsilon.Sub(epsilon, b);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    /// <summary>
    /// Works out h from five cases in order; with a 3, b 4, c 5 each gives 2.4.
    /// </summary>
    public class NamedNumberTriangle_h : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Triangle).a.Value;
                Number b = (parent as Triangle).b.Value;
                Number c = (parent as Triangle).c.Value;
                Number p = (parent as Triangle).p.Value;
                Number q = (parent as Triangle).q.Value;
                Number A = (parent as Triangle).A.Value;
                Number alpha = (parent as Triangle).alpha.Value;
                Number beta = (parent as Triangle).beta.Value;
                // Needs all three of a, b and c: 3 · 4 / 5 = 2.4. With only a and b known, this
                // case does not match.
                if (a != null && b != null && c != null)
                {
                    Number epsilon = new Number();
                    epsilon.Mul(a, b);
                    epsilon.Slash(epsilon, c);
                    Value = new Number(epsilon);
                }
                else if (p != null && q != null)
                {
                    // Root of p·q: 1.8 · 3.2 = 5.76, root 2.4.
                    Number epsilon = new Number();
                    epsilon.Mul(p, q);
                    epsilon.Sqrt(epsilon);
                    Value = new Number(epsilon);
                }
                else if (a != null && beta != null)
                {
                    // a times Sin(beta): 3 · 0.8 = 2.4.
                    Number epsilon = new Number();
                    epsilon.Sin(beta);
                    epsilon.Mul(a, epsilon);
                    Value = new Number(epsilon);
                }
                else if (b != null && alpha != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sin(alpha);
                    epsilon.Mul(b, epsilon);
                    Value = new Number(epsilon);
                }
                else if (A != null && c != null)
                {
                    // 2A / c: 12 / 5 = 2.4.
                    Number epsilon = new Number(2.0);
                    epsilon.Mul(epsilon, A);
                    epsilon.Slash(epsilon, c);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    /// <summary>
    /// Works out p from three cases, each needing c, h or q together with one other value.
    /// </summary>
    public class NamedNumberTriangle_p : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Triangle).a.Value;
                Number c = (parent as Triangle).c.Value;
                Number h = (parent as Triangle).h.Value;
                Number q = (parent as Triangle).q.Value;
                // a² / c: 9 / 5 = 1.8.
                if (a != null && c != null)
                {
                    Number epsilon = new Number();
                    epsilon.Sqr(a);
                    epsilon.Slash(epsilon, c);
                    Value = new Number(epsilon);
                }
                else if (c != null && q != null)
                {
                    // c − q: 5 − 3.2 = 1.8. Nothing checks that q is smaller than c.
                    Number epsilon = new Number();
                    epsilon.Sub(c, q);
                    Value = new Number(epsilon);
                }
                else if (h != null && q != null)
                {
                    // h² / q: 5.76 / 3.2 = 1.8.
                    Number epsilon = new Number();
                    epsilon.Sqr(h);
                    epsilon.Slash(epsilon, q);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    /// <summary>
    /// Mirrors the p class with b in place of a and p in place of q.
    /// </summary>
    public class NamedNumberTriangle_q : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number b = (parent as Triangle).b.Value;
                Number c = (parent as Triangle).c.Value;
                Number h = (parent as Triangle).h.Value;
                Number p = (parent as Triangle).p.Value;
                if (b != null && c != null)
                {
                    // b² / c: 16 / 5 = 3.2.
                    Number epsilon = new Number();
                    epsilon.Sqr(b);
                    epsilon.Slash(epsilon, c);
                    Value = new Number(epsilon);
                }
                else if (c != null && p != null)
                {
                    // c − p: 5 − 1.8 = 3.2.
                    Number epsilon = new Number();
                    epsilon.Sub(c, p);
                    Value = new Number(epsilon);
                }
                else if (h != null && p != null)
                {
                    // h² / p: 5.76 / 1.8 = 3.2.
                    Number epsilon = new Number();
                    epsilon.Sqr(h);
                    epsilon.Slash(epsilon, p);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    /// <summary>
    /// Area as half a product, from either a and b or c and h. The divisor is a separate Number
    /// built from 2.0.
    /// </summary>
    public class NamedNumberTriangle_A : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Triangle).a.Value;
                Number b = (parent as Triangle).b.Value;
                Number c = (parent as Triangle).c.Value;
                Number h = (parent as Triangle).h.Value;
                if (a != null && b != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    // a · b / 2: 12 / 2 = 6. This case wins when c and h are also given.
                    epsilon.Mul(a, b);
                    epsilon.Slash(epsilon, two);
                    Value = new Number(epsilon);
                }
                else if (c != null && h != null)
                {
                    Number epsilon = new Number();
                    Number two = new Number(2.0);
                    // c · h / 2: 5 · 2.4 = 12, then 12 / 2 = 6.
                    epsilon.Mul(c, h);
                    epsilon.Slash(epsilon, two);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    /// <summary>
    /// P has a single case, and it needs all three of a, b and c: 3 + 4 + 5 = 12. No route through
    /// angles or area is tried.
    /// </summary>
    public class NamedNumberTriangle_P : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Triangle).a.Value;
                Number b = (parent as Triangle).b.Value;
                Number c = (parent as Triangle).c.Value;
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

    /// <summary>
    /// Works out alpha from four cases in order. The complement case needs only beta and comes
    /// first, so a known beta overrides any side ratios.
    /// </summary>
    public class NamedNumberTriangle_alpha : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Triangle).a.Value;
                Number b = (parent as Triangle).b.Value;
                Number c = (parent as Triangle).c.Value;
                Number beta = (parent as Triangle).beta.Value;
                if (beta != null)
                {
                    // 90.0 minus beta, a degree value: with beta ≈ 53.13, alpha ≈ 36.87.
                    Number epsilon = new Number(90.0);
                    epsilon.Sub(epsilon, beta);
                    Value = new Number(epsilon);
                }
                else if (a != null && b != null)
                {
                    Number epsilon = new Number();
                    // ArcTan of a / b: ArcTan(0.75) ≈ 36.87 in degrees mode. A zero b reaches
                    // Slash unchecked.
                    epsilon.Slash(a, b);
                    epsilon.ArcTan(epsilon);
                    Value = new Number(epsilon);
                }
                else if (a != null && c != null)
                {
                    Number epsilon = new Number();
                    // a / c = 0.6 goes to ArcSin, whose input must stay within −1 to 1. An a
                    // longer than c would leave that range.
                    epsilon.Slash(a, c);
                    epsilon.ArcSin(epsilon);
                    Value = new Number(epsilon);
                }
                else if (b != null && c != null)
                {
                    Number epsilon = new Number();
                    // b / c = 0.8 goes to ArcCos, which gives the same ≈ 36.87.
                    epsilon.Slash(b, c);
                    epsilon.ArcCos(epsilon);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }

    /// <summary>
    /// Mirrors the alpha class. A known alpha comes first through the complement, then the side
    /// ratios with a and b swapped.
    /// </summary>
    public class NamedNumberTriangle_beta : NamedNumber
    {
        public override Number GetNumber()
        {
            if (IsValid)
            {
                return base.GetNumber();
            }
            else
            {
                Number a = (parent as Triangle).a.Value;
                Number b = (parent as Triangle).b.Value;
                Number c = (parent as Triangle).c.Value;
                Number alpha = (parent as Triangle).alpha.Value;
                if (alpha != null)
                {
                    // 90.0 minus alpha: 90 − 36.87 ≈ 53.13.
                    Number epsilon = new Number(90.0);
                    epsilon.Sub(epsilon, alpha);
                    Value = new Number(epsilon);
                }
                else if (a != null && b != null)
                {
                    Number epsilon = new Number();
                    // The ratio is b / a, the reverse of the alpha case: ArcTan(4/3) ≈ 53.13.
                    epsilon.Slash(b, a);
                    epsilon.ArcTan(epsilon);
                    Value = new Number(epsilon);
                }
                else if (b != null && c != null)
                {
                    Number epsilon = new Number();
                    // b / c = 0.8 goes to ArcSin; c must not be shorter than b, or the ratio
                    // leaves −1 to 1.
                    epsilon.Slash(b, c);
                    epsilon.ArcSin(epsilon);
                    Value = new Number(epsilon);
                }
                else if (a != null && c != null)
                {
                    Number epsilon = new Number();
                    // a / c = 0.6 goes to ArcCos, again ≈ 53.13.
                    epsilon.Slash(a, c);
                    epsilon.ArcCos(epsilon);
                    Value = new Number(epsilon);
                }
                return base.GetNumber();
            }
        }
    }
}
