
namespace AlraVio
{
    /// <summary>Everything which has been behind an error</summary>
    public struct TError
    {
        public EN errorNumber,
                  secondError;

        /// <summary>Error row (left in math boxes, column + 0.5 right)</summary>
        public int errorRow,
                   errorCol;

        /// <summary>Program box to which this error belongs</summary>
        ProgramBox _programBox;
        public ProgramBox programBox { get { return _programBox; } set { this._programBox = value; _mathBox = null; } }

        /// <summary>Page number to which this error belongs</summary>
        public string pageName;

        public bool sliderError;
        public string errorSlider;

        MathBox _mathBox;
        public MathBox mathBox { get { return _mathBox; } set { this._mathBox = value; this._programBox = null; } }

        public Box actualBox
        {
            get
            {
                Box box;
                if (this._mathBox == null)
                    box = this.programBox; else box = this._mathBox;

                return box;
            }
        }

        public TextGrid textGrid { get { if (this.mathBox != null) return this.mathBox.textGrid; else return null; } }

        public DrawList errorFrame, errorCell;
    }
}
