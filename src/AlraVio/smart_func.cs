/*
 * Holds named values that compute themselves on first read, and a function whose result is the
 * value of one chosen entry. NamedNumber.Value caches what GetNumber returns, and a subclass
 * overrides GetNumber to supply the computation.
 */
using System.Collections.Generic;


namespace AlraVio
{
    public class NamedNumber
    {
        public bool bussy { get; set; } = false;
        public SmartFunction parent { get; set; } = null;
        public string name { get; set; } = null;
        public NamedNumber alias { get; set; } = null;
        public bool askThis { get; set; } = false;
        public int argNum { get; set; }
        public bool IsValid { get; set; } = false;

        protected Number _number = null;

        public Number Value
        {
            get
            {
                // Computes only while nothing is cached and no computation is running. The bussy
                // flag makes a nested read during GetNumber return the current null instead of
                // recursing. A null result is not cached, so the next read tries again, and only
                // the setter marks IsValid.
                if (this._number == null && !bussy)
                {
                    bussy = true;
                    this._number = GetNumber();
                    bussy = false;
                } 
                    return this._number;
            }

            set
            {
                this.IsValid = true;
                this._number = value;
            }
        }
        public virtual Number GetNumber()
        {
            return this._number;
        }
    }
    public class SmartFunction
    {
        public NamedNumber ask = null;
        public List<NamedNumber> names;

        /// <summary>
        /// ask must be assigned first, and reading its Value may run its lazy GetNumber.
        /// </summary>
        public Number Result()
        {
            return this.ask.Value;
        }


    }





}
