/*
 * Sets up a circle calculation whose named quantities (d, r, A, P, s, k, h, As, Ad and the angle
 * θ) are NamedNumber subclasses that each derive their value from siblings. Execute builds a new
 * list of these objects and caches each one in a public field, so the subclasses can reach their
 * siblings through parent. It then passes the list and the call arguments to GetMfParms, and reads
 * Result into self when that succeeds.
 */
using System;
using System.Collections.Generic;
using AlraVio;

namespace SmartGeometric
{
    public class Circle : SmartFunction
    {    
        /// <summary>
        /// Execute fills each field from names, and the NamedNumberCircle_* classes dereference
        /// them through parent, so they must be set before any GetNumber runs.
        /// </summary>
        public NamedNumber d = null;
        public NamedNumber r = null;
        public NamedNumber A = null;
        public NamedNumber P = null;
        public NamedNumber s = null;
        public NamedNumber theta = null;
        public NamedNumber theta_ = null; 
        public NamedNumber Q = null;
        public NamedNumber k = null;
        public NamedNumber h = null;
        public NamedNumber As = null;
        public NamedNumber Ad = null;
        /// <summary>
        /// Returns true only when GetMfParms accepts the arguments and Result is non-null; on every
        /// other path self is left nil and false is returned.
        /// </summary>
        internal bool Execute(Number self, Token[] args)
        {
            self.SetNil();

            // The list and its objects are rebuilt on each call, and the fields below are
            // reassigned to the new objects.
            names = new List<NamedNumber>();
            names.Add(new NamedNumberCircle_d() { name = "d", parent = this });
            names.Add(new NamedNumberCircle_r() { name = "r", parent = this });
            names.Add(new NamedNumberCircle_A() { name = "A", parent = this });
            names.Add(new NamedNumberCircle_P() { name = "P", parent = this });
            names.Add(new NamedNumberCircle_s() { name = "s", parent = this });
            names.Add(new NamedNumberCircle_As() { name = "As", parent = this });
            names.Add(new NamedNumberCircle_Ad() { name = "Ad", parent = this });
            names.Add(new NamedNumberCircle_k() { name = "k", parent = this });
            names.Add(new NamedNumberCircle_h() { name = "h", parent = this });
            names.Add(new NamedNumberCircle_theta() { name = "θ", parent = this });
            // Two theta instances are registered, one per spelling; the alias set below links the
            // spelled one to θ.
            names.Add(new NamedNumberCircle_theta() { name = "theta", parent = this });

            d = names.Find(x => x.name.Equals("d"));
            r = names.Find(x => x.name.Equals("r"));
            A = names.Find(x => x.name.Equals("A"));
            P = names.Find(x => x.name.Equals("P"));
            s = names.Find(x => x.name.Equals("s"));
            k = names.Find(x => x.name.Equals("k"));
            h = names.Find(x => x.name.Equals("h"));
            As = names.Find(x => x.name.Equals("As"));
            Ad = names.Find(x => x.name.Equals("Ad"));
            theta = names.Find(x => x.name.Equals("θ"));
            theta_ = names.Find(x => x.name.Equals("theta"));
            // This must follow both Find calls, and the sibling formulas read only theta, never
            // theta_.
            theta_.alias = theta;


            // The angle formulas divide by 360 and take sines of θ/2, so a warning is set whenever
            // the trig mode is not degrees; execution still continues.
            if(Mode.triMode != TriMode.degrees)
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
