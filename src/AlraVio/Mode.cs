/*
 * Holds the worksheet's working modes as static fields that other code reads and writes directly.
 * Some setters do more than store the value. autoCalcEnabled updates the menu checkmark, and
 * InsertMode has no field of its own but reads and writes the user settings. ScreenMode saves
 * itself and sets the toolbar sizes kept on MainWindow. ToolTrayView saves itself, checks the
 * matching menu item and shares the toolbars out over rows. The setters that go through
 * Global.window need the main window to exist before they run.
 */
using System.Drawing;
using System.Windows.Controls;

namespace AlraVio
{
    /// <summary>
    /// The working modes of the worksheet: calculation, input, colours and the look of the main window.
    /// </summary>
    public static class Mode
    {
        // Calculation
        public static MathAccuracyMode mathMode = MathAccuracyMode.Double;
        public static TriMode triMode = TriMode.degrees;
        public static bool IsFractionEnabled = false;
        public static bool HexInt = false;                  // Hex values are read as integers
        private static AutoCalc _autoCalcEnabled = AutoCalc.None;
        public static AutoCalc autoCalcEnabled
        {
            get { return _autoCalcEnabled; }
            set
            {
                _autoCalcEnabled = value;
                // Every assignment, including one that repeats the current value, refreshes the
                // checkmark.
                Global.window.SetAutoCalcCheckmark(value);
            }
        }
        /// <summary>
        /// Set apart from autoCalcEnabled, so the chosen auto-calc mode and whether a running
        /// calculation came from it are two separate facts.
        /// </summary>
        public static bool autoCalcActiv = false;           // The calculation was started by autocalc

        // Input
        public static bool InsertMode
        {
            // The value lives only in the user settings, so the worksheet's insert mode and the
            // stored setting can never differ.
            get { return Properties.Settings.Default.InsertMode; }
            set { Properties.Settings.Default.InsertMode = value; }
        }
        public static MathBoxFrame mathBoxFrame = MathBoxFrame.mfActivated;

        // Colours
        public static Color UserColor = Color.Black;
        public static Color BoxBackColor = Color.White;
        public static Color FocusFrameColor = Color.DarkGray;
        public static Color SystemFrameColor = Color.LightGray;
        public static Color GridColor = Color.Gainsboro;

        // Main window
        private static ScreenMode _screenMode = ScreenMode.Classic;
        public static ScreenMode ScreenMode
        {
            get { return _screenMode; }
            set
            {
                _screenMode = value;
                // Stored as the enum's int value, so reading it back depends on the enum keeping
                // its numbering.
                Properties.Settings.Default.ScreenMode = (int)value;
                // Sizes that MainWindow.CheckScreenMode gives the toolbar items
                switch (value)
                {
                    // Small, Medium and Large have their own sizes; any other value, Classic
                    // included, falls to default: 16 by 16 icons, 22-pixel combo boxes and
                    // 12-point toolbar text.
                    case ScreenMode.Small:
                        MainWindow.IconWidth = 12;
                        MainWindow.IconHeight = 12;
                        MainWindow.ComboBoxHeight = 18;
                        MainWindow.ToolBarFontSize = 10;
                        break;
                    case ScreenMode.Medium:
                        MainWindow.IconWidth = 24;
                        MainWindow.IconHeight = 24;
                        MainWindow.ComboBoxHeight = 26;
                        MainWindow.ToolBarFontSize = 13;
                        break;
                    case ScreenMode.Large:
                        MainWindow.IconWidth = 32;
                        MainWindow.IconHeight = 32;
                        MainWindow.ComboBoxHeight = 32;
                        MainWindow.ToolBarFontSize = 15;
                        break;
                    default:
                        MainWindow.IconWidth = 16;
                        MainWindow.IconHeight = 16;
                        MainWindow.ComboBoxHeight = 22;
                        MainWindow.ToolBarFontSize = 12;
                        break;
                }
            }
        }

        private static ToolTrayView _toolTrayView = ToolTrayView.TwoRows;
        public static ToolTrayView ToolTrayView
        {
            get { return _toolTrayView; }
            set
            {
                _toolTrayView = value;
                // Saved as the enum's int value before the menu and toolbars are updated.
                Properties.Settings.Default.ToolTrayView = (int)value;

                MainWindow w = Global.window;
                // When value is one of these four, exactly one item ends up checked; any other
                // value clears all four.
                w.MenuItemMainToolbar2Bands.IsChecked = value == ToolTrayView.TwoRows;
                w.MenuItemMainToolbar3Bands.IsChecked = value == ToolTrayView.ThreeRows;
                w.MenuItemMainToolbarCustom.IsChecked = value == ToolTrayView.Custom;
                w.MenuItemMainToolbarRibbon.IsChecked = value == ToolTrayView.Ribbon;

                // Two or three rows share the toolbars out in their order; Custom keeps the user's arrangement
                int rows = 0;
                if (value == ToolTrayView.TwoRows) rows = 2;
                else if (value == ToolTrayView.ThreeRows) rows = 3;
                // Ribbon, like Custom, leaves rows at 0, so the toolbars keep their current bands.
                if (rows > 0)
                {
                    // count is read once; with no toolbars the loop body never runs, so the
                    // division by count is never reached.
                    int count = w.MainToolBarTray.ToolBars.Count;
                    for (int i = 0; i < count; i++)
                    {
                        ToolBar tb = w.MainToolBarTray.ToolBars[i];
                        // Integer division spreads the bars evenly. With 5 toolbars and 2 rows,
                        // i*2/5 gives bands 0,0,0,1,1; with 3 rows, i*3/5 gives 0,0,1,1,2.
                        // BandIndex takes the overall position, which keeps the bars in their list
                        // order within each band.
                        tb.Band = i * rows / count;
                        tb.BandIndex = i;
                    }
                }
            }
        }
    }
}
