/*
 * Sets up a triangle calculation whose quantities (a, b, c, ha, hb, hc, α, β, γ, A and P) are
 * NamedNumber subclasses that derive their values from one another. Execute builds a new list of
 * them and registers each angle under both its Greek letter and its spelled name. It caches the
 * objects in public fields that the subclasses reach through parent, and passes the list with the
 * arguments to GetMfParms. A non-null Result is then read into self.
 */
using System;
using System.Collections.Generic;
using AlraVio;

namespace SmartGeometric
{
    public class Trigonometry : SmartFunction
    {
        /// <summary>
        /// Execute fills these fields, and the subclasses dereference them through parent, so they
        /// must be set before any GetNumber call.
        /// </summary>
        public NamedNumber a = null;
        public NamedNumber b = null;
        public NamedNumber c = null;
        public NamedNumber ha = null;
        public NamedNumber hb = null;
        public NamedNumber hc = null;
        public NamedNumber alpha = null;
        public NamedNumber beta = null;
        public NamedNumber gamma = null;
        /// <summary>
        /// Spelled-name instances; Execute points each one's alias at the Greek-letter instance,
        /// and the side formulas read only the Greek ones.
        /// </summary>
        public NamedNumber alpha_ = null;
        public NamedNumber beta_ = null;
        public NamedNumber gamma_ = null;
        public NamedNumber A = null; //area of triangle ABC
        public NamedNumber P = null; //perimeter of triangle ABC

        /// <summary>
        /// Returns true only when GetMfParms accepts the arguments and Result is non-null;
        /// otherwise self ends nil and false is returned.
        /// </summary>
        internal bool Execute(Number self, Token[] args)
        {
            self.SetNil();

            names = new List<NamedNumber>();
            names.Add(new NamedNumberTrigonometry_a() { name = "a", parent = this });
            names.Add(new NamedNumberTrigonometry_b() { name = "b", parent = this });
            names.Add(new NamedNumberTrigonometry_c() { name = "c", parent = this });
            names.Add(new NamedNumberTrigonometry_ha() { name = "ha", parent = this });
            names.Add(new NamedNumberTrigonometry_hb() { name = "hb", parent = this });
            names.Add(new NamedNumberTrigonometry_hc() { name = "hc", parent = this });
            // Both spellings of each angle use the same class as separate objects, so only the
            // alias ties the pair together.
            names.Add(new NamedNumberTrigonometry_alpha() { name = "α", parent = this });
            names.Add(new NamedNumberTrigonometry_alpha() { name = "alpha", parent = this });
            names.Add(new NamedNumberTrigonometry_beta() { name = "β", parent = this });
            names.Add(new NamedNumberTrigonometry_beta() { name = "beta", parent = this });
            names.Add(new NamedNumberTrigonometry_gamma() { name = "γ", parent = this });
            names.Add(new NamedNumberTrigonometry_gamma() { name = "gamma", parent = this });
            names.Add(new NamedNumberTrigonometry_A() { name = "A", parent = this });
            names.Add(new NamedNumberTrigonometry_P() { name = "P", parent = this });

            a = names.Find(x => x.name.Equals("a"));
            b = names.Find(x => x.name.Equals("b"));
            c = names.Find(x => x.name.Equals("c"));
            ha = names.Find(x => x.name.Equals("ha"));
            hb = names.Find(x => x.name.Equals("hb"));
            hc = names.Find(x => x.name.Equals("hc"));
            P = names.Find(x => x.name.Equals("P"));
            A = names.Find(x => x.name.Equals("A"));
            alpha = names.Find(x => x.name.Equals("α"));
            alpha_ = names.Find(x => x.name.Equals("alpha"));
            // Each alias is set only after both members of its pair have been found, because it
            // links the spelled instance to its Greek counterpart.
            alpha_.alias = alpha;
            beta = names.Find(x => x.name.Equals("β"));
            beta_ = names.Find(x => x.name.Equals("beta"));
            beta_.alias = beta;
            gamma = names.Find(x => x.name.Equals("γ"));
            gamma_ = names.Find(x => x.name.Equals("gamma"));
            gamma_.alias = gamma;

            // A warning is set when the trig mode is not degrees, but the call carries on.
            if (Mode.triMode != TriMode.degrees)
            {
                AlraVio.Warning.message = Warnings.DegMode;
            }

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

}
