/*
 * A dialog that edits how one quantity's result is shown. The constructor fills the mode list from
 * the modes array. It then loads the stored format for the name or, if there is none, the box's
 * current display settings. OK checks the places field and saves the entry, then marks the file as
 * changed. The sub-mode and prefix range pass through unchanged from what was loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace AlraVio
{
    /// <summary>
    /// The result format of one quantity of a math box (double click on its name in front of '?').
    /// It is kept in the "Local" group of the quantities table.
    /// </summary>
    public partial class MathResult : Window
    {
        /// <summary>
        /// Combo indices map to this array's order both when loading and on OK, so reordering it
        /// changes which mode each entry means.
        /// </summary>
        private static DisplayMode[] modes = { DisplayMode.Fix, DisplayMode.Float, DisplayMode.ExponentScien, DisplayMode.ExponentTech,
                                               DisplayMode.Prefix, DisplayMode.Hex, DisplayMode.Octal, DisplayMode.Bin, DisplayMode.DateTime };

        private string name;
        private DisplaySubMode subMode;
        private Prefix prefixStart = Prefix.Nil;
        private Prefix prefixEnd = Prefix.Nil;

        public MathResult(MathBox mb, string escName)
        {
            InitializeComponent();
            name = escName;
            Title = Tools.AsciiToUnicode(escName);

            foreach (DisplayMode m in modes)
            {
                ComboDisplayMode.Items.Add(MainWindow.GetResultButtonFullText(m));
            }

            FormatNode fn = FormatList.FindSymbol(escName);
            if (fn != null)
            {
                TextBoxDescription.Text = fn.text;
                TextBoxFormat.Text = fn.format;
                // A stored mode missing from the array gives index -1, so nothing is selected, and
                // OK then falls back to Float.
                ComboDisplayMode.SelectedIndex = Array.IndexOf(modes, fn.mode);
                TextBoxPlaces.Text = fn.places.ToString();
                TextBoxUnit.Text = fn.unitName;
                subMode = fn.subMode;
                prefixStart = fn.prefixStart;
                prefixEnd = fn.prefixEnd;
            }
            else
            {
                ComboDisplayMode.SelectedIndex = Array.IndexOf(modes, mb.displayMode);
                // Places shows fixDigits only for Fix mode; every other mode shows floatDigits.
                TextBoxPlaces.Text = (mb.displayMode == DisplayMode.Fix ? mb.fixDigits : mb.floatDigits).ToString();
                subMode = mb.displaySubMode;
            }
        }

        public void Locate(int x, int y)
        {
            WindowStartupLocation = WindowStartupLocation.Manual;
            Left = x;
            Top = y;
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            int places;
            DisplayMode mode = DisplayMode.Float;

            // Text that is not an integer keeps the dialog open and puts focus back on the field.
            if (!int.TryParse(TextBoxPlaces.Text, out places))
            {
                TextBoxPlaces.Focus();
                return;
            }
            if (ComboDisplayMode.SelectedIndex >= 0) mode = modes[ComboDisplayMode.SelectedIndex];

            FormatList.AddFormat("Local", name, TextBoxDescription.Text, true, mode, subMode, places,
                TextBoxUnit.Text, TextBoxFormat.Text, prefixStart, prefixEnd);
            Global.fileChanged = true;
            DialogResult = true;
        }
    }
}
