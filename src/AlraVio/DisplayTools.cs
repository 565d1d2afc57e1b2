using System.Drawing;

namespace AlraVio
{
    /// <summary>
    /// Output settings that new math boxes take over, and plain texts for labels.
    /// </summary>
    public static class DisplayTools
    {
        public static DisplayMode displayMode = DisplayMode.Float;
        public static DisplaySubMode displaySubMode = DisplaySubMode.ShortDate;
        public static int fixPlaces = Properties.Settings.Default.MathFixPlace;
        public static int floatPlaces = Properties.Settings.Default.MathFloatPlace;

        /// <summary>
        /// Shows a text on a label; a name of symbol characters is shown in the symbol font.
        /// </summary>
        public static void WriteTextToLabel(LabelBox lb, string text, bool symbol)
        {
            if (symbol)
                lb.Font = new Font(Global.mathSymbolFontName, lb.defaultFont.Size, lb.defaultFont.Style);
            else
                lb.Font = (Font)lb.defaultFont.Clone();
            lb.Text = text;
            lb.Refresh();
        }
    }
}
