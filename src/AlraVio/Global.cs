/*
 * Holds the application-wide static state shared by the main window, the drawing panel and every
 * box type: which box of each kind is selected, font and grid metrics for math boxes, colours, key
 * and character codes, license flags and many mode switches. Selection uses paired private fields
 * and public properties. The setters for chart, edit, program, image, slider, result and math
 * boxes clear the other selections first, removing the previous box's border and pushing it to the
 * back. Many setters write straight to the ribbon through window, to mainForm, or into
 * Properties.Settings.Default, so window and mainForm must be assigned before those setters or
 * ClearActualBox run. Boxes form a singly linked list that starts at boxList and is followed
 * through next.
 */
using System;
using System.Linq;
using System.Windows;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Numerics;
using System.Windows.Controls;
using Ribbon = System.Windows.Controls.Ribbon;
using System.Windows.Forms.DataVisualization.Charting;
using Microsoft.Win32;
using System.Security.Cryptography;

namespace AlraVio
{
    public static class Global
    {
        public static System.Random random = new Random();
        public static Form1 mainForm;
        public static System.Windows.Forms.Panel mainPanel;
        public static MainWindow window;
        public static Box boxList;
        public static Messages msg = new Messages();
        public static ProCalc mathEngine = null;        // the engine of the running calculation
        public static bool canRepaint = true;
        public static Color panelBackColor;

        /// <summary>
        /// True as soon as the box list has a head, whether or not any box is selected.
        /// </summary>
        public static bool IsContent { get { return boxList != null; } }

        private static int _idCounter = 0;
        /// <summary>
        /// Pre-increments on every read, so the first read returns 1 and no two reads return the
        /// same value; any read, even one only for logging, uses up an id.
        /// </summary>
        public static int idCounter { get { return ++_idCounter; } }

        // Box Positionen
        private static System.Drawing.Point _newPoint = new System.Drawing.Point(10, 10);
        /// <summary>
        /// Each read moves the point by 10 right and 6 down before returning it: (20,16), (30,22),
        /// … (70,46); the seventh read would reach X = 80, which is over 70, so it resets and
        /// returns (10,10), giving a cycle of seven cascaded positions.
        /// </summary>
        public static System.Drawing.Point newPoint { get { _newPoint.X += 10; _newPoint.Y += 6; if (_newPoint.X > 70) _newPoint = new System.Drawing.Point(10, 10); return _newPoint; } }

        // Scrollbar
        public static int HScrollPosition = 0;
        public static int VScrollPosition = 0;
        public static int maxXPosition = 0; // Maximale Spaltenausdehnung
        public static int maxYPosition = 0; // Maximale Zeilenausdehnung
        public static bool CloseBoxAnimation = false;


        /// <summary>
        /// Queries the live WPF keyboard state at the moment of the call instead of tracking key
        /// events, so the result reflects the physical key even outside a key handler.
        /// </summary>
        public static bool LeftControlPressed { get { return System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl); } }
        public static bool RightControlPressed { get { return System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl); } }
        public static bool ControlPressed { get { return LeftControlPressed || RightControlPressed; } }

        public static bool LeftShiftPressed { get { return System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift); } }
        public static bool RightShiftPressed { get { return System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift); } }
        public static bool ShiftPressed { get { return LeftShiftPressed || RightShiftPressed; } }
        /*
         * Regionsspezifische Tastatur
         */

        private static KeyboardMode _keyboardMode = (KeyboardMode)Properties.Settings.Default.KeyboardRegion;
        /// <summary>
        /// Starts from the integer kept in the KeyboardRegion setting, cast to KeyboardMode; the
        /// setter needs window assigned because it updates the ribbon check mark first.
        /// </summary>
        public static KeyboardMode keyboardMode
        { get { return _keyboardMode; }
            set
            { _keyboardMode = value;
              window.SetKeyboardRegionCheckark(value);
              // Rebuilds the on-screen keyboard for the new region before the choice is written
              // back to the settings object as an integer.
              Keyboard.InitKeyboard(value);
              Properties.Settings.Default.KeyboardRegion = (int)value;
            }
        }
        /*
         * ChartBox
         */
        public static Color halColor = Color.FromArgb(255, 56, 135, 214);
        public static Color remColor = Color.FromArgb(255, 96, 140, 78);
        public static Color errorColor = Color.Red;
        public static Color stringColor = Color.Gray;
        public static Color escColor = Color.FromArgb(0x80c01);
        public static Color mainPanelColor = Color.White;
        public static Color editPanelColor = Color.White;

        public static Color uniBackColor2 = Color.FromArgb(255, 220, 230, 245);
        public static Color uniBackColor = Color.FromArgb(255, 235, 245, 255);

        /// <summary>
        /// Copies uniBackColor2, so it relies on static initializers running in textual order;
        /// moved above that field, it would pick up an empty Color.
        /// </summary>
        public static Color chartBackColor2 = uniBackColor2;
        public static Color chartBackColor = Color.FromArgb(255, 245, 248, 255);

        /// <summary>
        /// Color is a value type, so these take a copy of Mode's values when the class is
        /// initialised; later changes in Mode are not reflected here.
        /// </summary>
        public static Color actualFontColor = Mode.UserColor;
        public static Color resultBackColor = Mode.BoxBackColor;

        public static byte disabledRed = 160;
        public static byte disabledGreen = 160;
        public static byte disabledBlue = 160;

        public static Color BackgroundOverColor = Color.FromArgb(255, 173, 212, 241);
        public static Color BackgroundDownColor = Color.FromArgb(255, 151, 201, 245);

        public static bool lockChartBoxItems = false;
        private static ChartBox _actualChartBox;

        public static bool Is3D = false;
        public static bool IsShowMarks = false;

        public static int[] textFontCustomColors = null;

        /// <summary>
        /// Reading this property has a side effect: when the page is locked it also puts a message
        /// in the status bar, so callers can test it and bail out without reporting the lock
        /// themselves.
        /// </summary>
        public static bool ReportPageLock
        {
            get
            {
                if (IsPageLocked) MainWindow.statusText = "Page locked! Remove page lock and repeat.";
                return IsPageLocked;
            }
        }

        public static bool IsChartBoxSelected
        {
            get
            {
                return _actualChartBox != null;
            }
        }

        /// <summary>
        /// Null whenever no chart box is selected, so callers must check before using the chart.
        /// </summary>
        public static Chart actualChart
        {
            get
            {
                if (_actualChartBox != null)
                    return _actualChartBox.chart;
                else
                    return null;
            }
        }

        public static ChartBox actualChartBox
        {
            get
            {
                return _actualChartBox;
            }
            set
            {
                // Deselects every kind of box first, including the previous chart box, before the
                // new one is stored.
                ClearActualBox();
                // lockChartBoxItems is true only during the assignment and false again before the
                // rest of the setter runs.
                lockChartBoxItems = true;
                _actualChartBox = value;
                lockChartBoxItems = false;
                if (value != null) value.BringToFront();

                // The legend and axis check marks on the ribbon follow the newly selected chart;
                // with null they keep their last state.
                if (value != null)
                {
                    window.SetChartShowLegendCheckMark(value.showLegende);
                    window.SetChartShowAxisCheckMark(value.showAxis);
                }

                // The series settings window may not be open; when it is, assigning null here
                // disables it and assigning a box enables it.
                if (MainWindow.windowChartSeriesSetting != null) MainWindow.windowChartSeriesSetting.IsEnabled = IsChartBoxSelected;
            }
        }

        /// <summary>
        /// Removes the border, sends the box behind the others and repaints it before dropping the
        /// reference; it is a no-op when no chart box is selected.
        /// </summary>
        public static void ClearActualChartBox()
        {
            if (_actualChartBox != null)
            {
                _actualChartBox.IsBorderLine = false;
                _actualChartBox.SendToBack();
                _actualChartBox.Refresh();
                _actualChartBox = null;
            }
        }

        public static SeriesChartType lastChartType { get { return _lastChartType; }
            set { _lastChartType = value; }
        }

        private static SeriesChartType _lastChartType = SeriesChartType.Column;

        /// <summary>
        /// Public field that is also exposed through actualImageBox; writing it directly skips the
        /// deselection of other boxes and the BringToFront the property setter does.
        /// </summary>
        public static ImageBox _actualImageBox = null;

        public static ImageBox actualImageBox
        {
            get
            {
                return _actualImageBox;
            }
            // ImageBox sets this from its focus handlers, so gaining focus makes that box current
            // and losing focus clears every selection through ClearActualBox.
            set
            {
                ClearActualBox();
                _actualImageBox = value;
                if (value != null) value.BringToFront();
            }
        }

        /// <summary>
        /// Only drops the reference; the image box's border and z-order are left as they are.
        /// </summary>
        private static void ClearActualImageBox()
        {
            _actualImageBox = null;
        }

        /// <summary>
        /// Null whenever no image box is selected.
        /// </summary>
        public static PictureBox actualPictureBox
        {
            get
            {
                if (_actualImageBox != null)
                    return _actualImageBox.picture;
                else
                    return null;
            }
        }

        public static bool IsImageBoxSelected
        {
            get
            {
                return _actualImageBox != null;
            }
        }

        private static bool _imageMaintainRatio = true;
        /// <summary>
        /// Mirrors the value to the ribbon check box; ImageBox copies its own flags here whenever
        /// it gains focus, so the ribbon shows the state of the focused image.
        /// </summary>
        public static bool imageMaintainRatio
        {
            get { return _imageMaintainRatio; }
            set { _imageMaintainRatio = value;
              window.SetRibbonCheckboxImageMaintainRatio(value);
            }
        }

        private static bool _imageOriginalSize = true;
        public static bool imageOriginalSize
        {
            get { return _imageOriginalSize; }
            set { _imageOriginalSize = value;
              window.SetRibbonCheckboxImageOriginalSize(value);
            }
        }

        /*
         * Edit Box
         */
        public static bool lockTextBoxItems = false;
        public static int textFontSize = 10;
        public static string textFontFamily = "Arial";
        public static float subTextOffset = 0.15f;
        public static float superTextOffset = 0.2f;
        public static float scriptTextSize = 0.75f;
        public static System.Drawing.FontStyle actualFontStyle;

        private static EditBox _actualEditBox;
        /// <summary>
        /// The setter enables the ribbon text buttons only when a box is assigned; assigning null
        /// deselects everything and leaves them disabled.
        /// </summary>
        public static EditBox actualEditBox
        {
            get
            {
                return _actualEditBox;
            }
            set
            {
                ClearActualBox();
                lockTextBoxItems = true;
                _actualEditBox = value;
                lockTextBoxItems = false;
                if (value != null)
                {
                    value.BringToFront();
                }
                window.IsTextButtonEnabled = value != null;
            }
        }

        /// <summary>
        /// Disables the text buttons even when no edit box was selected, so every ClearActualBox
        /// call needs window to be assigned.
        /// </summary>
        private static void ClearActualEditBox()
        {
            if (_actualEditBox != null)
            {
                _actualEditBox.IsBorderLine = false;
                _actualEditBox.SendToBack();
                _actualEditBox.Refresh();
            }
            _actualEditBox = null;
            window.IsTextButtonEnabled = false;
        }

        /// <summary>
        /// The RichTextBoxPrintCtrl of the selected edit box, or null when none is selected.
        /// </summary>
        public static RichTextBoxPrintCtrl actualTextBox
        {
            get
            {
                if (_actualEditBox != null)
                    return _actualEditBox.edit;
                else
                    return null;
            }

        }

        public static bool IsTextBoxSelected
        {
            get
            {
                return _actualEditBox != null;
            }
        }
        /*
         * ProgramBox
         */
        // Ungesichert !!
        public static bool lockProgramBoxItems = false;
        public static int programFontSize = 10;
        private static ProgramBox _actualProgramBox;
        public const string programFontFamily = "Courier New";
        public static int programXStringLen = 32768;
        /// <summary>
        /// The editor control of the selected program box, or null when none is selected.
        /// </summary>
        public static ProEdit3.ProgramTextBox actualProgramTextBox
        {
            get
            {
                if (_actualProgramBox != null)
                    return _actualProgramBox.ed;
                else
                    return null;
            }

        }

        public static ProgramBox actualProgramBox
        {
            get
            {
                return _actualProgramBox;
            }
            // Same pattern as the other selection setters: clear all selections, store the box
            // with lockProgramBoxItems raised, then bring it to the front.
            set
            {
                ClearActualBox();
                lockProgramBoxItems = true;
                _actualProgramBox = value;
                lockProgramBoxItems = false;
                if (value != null)
                {
                    value.BringToFront();
                }
            }
        }

        public static bool IsProgramBoxSelected
        {
            get
            {
                return _actualProgramBox != null;
            }
        }

        /// <summary>
        /// Removes the border, sends the box to the back and repaints it; the field is set to null
        /// in every case.
        /// </summary>
        private static void ClearActualProgramBox()
        {
            if (_actualProgramBox != null)
            {
                _actualProgramBox.IsBorderLine = false;
                _actualProgramBox.SendToBack();
                _actualProgramBox.Refresh();
            }
            _actualProgramBox = null;
        }
        /*
         * MathBox
         */
        public static MathBox calculatorBox;    // Die auf dem Programmstart erzeugt wird
        /// <summary>
        /// Read once at type initialisation, while actualMathBox reads the setting afresh on every
        /// call, so the two can differ if the setting changes at run time.
        /// </summary>
        public static bool IsCalculator = Properties.Settings.Default.IsCalculator;

        // Mathematische Formatierung
        public const int calculatorCols = 256;
        public const int CalculatorRows = 256;
        /// <summary>
        /// These two fields must stay above ansiFont and mathSymbolFont, because static
        /// initializers run top to bottom and those fonts read them through mathAnsiFontName and
        /// mathFontSize.
        /// </summary>
        private static float _MathFontSize = Properties.Settings.Default.MathFontSize;
        private static string _ansiFontName = Properties.Settings.Default.AnsiFontName;
        public static Font ansiFont = new Font(mathAnsiFontName, mathFontSize);
        public static String mathSymbolFontName = "Symbol";
        public static Font mathSymbolFont = new Font(mathSymbolFontName, mathFontSize);
        private static MathBox _actualMathBox;
        public static bool fixRowCnt = false;
        public static bool fixMainGrid = false;
        /// <summary>
        /// Derived from the font's line height: with ansiFont.Height 18, rows are 18 pixels high
        /// and columns 18 / 1.8 = 10 pixels wide.
        /// </summary>
        private static int actualRowHeight = (int)(ansiFont.Height / rowHeightFactor);  // Zeichenhöhe als Vorlage für Abstände
        /// <summary>
        /// The literal 1.8 has the same value as colWidthFactor below, and the setters of
        /// mathFontSize and mathAnsiFontName repeat this formula.
        /// </summary>
        private static int actualColWidth = (int)(ansiFont.Height / 1.8f);   // Mit Symbolfont gemessene Zeichenbreite
        public static int actualPenWidth = 1;
        public const double colWidthFactor = 1.8;
        public const double rowHeightFactor = 1.0;

        // Tastencodes
        public const byte valAssign = 58;
        /// <summary>
        /// These values match the Windows virtual-key codes for the keys they name.
        /// </summary>
        public const byte cKeyUp = 38;
        public const byte cKeyDown = 40;
        public const byte cKeyLeft = 37;
        public const byte cKeyRight = 39;
        public const byte cPageDown = 34;
        public const byte cPageUp = 33;
        public const byte cPos1 = 36;
        public const byte cPosend = 35;
        public const byte cInsert = 45;
        public const byte cDelete = 46;

        // Zeichencodes
        public const int ccSmalIntegral = 242;
        public const int ccFunctionDef = 422;
        public const int ccIntegral = 500;
        public const int ccSlash = 958;
        public const int ccSemicolon = 1068;
        public const char chLineFeed = '\n';
        public const char chReturn = '\r';
        public const char chSlash = '¾';

        // Registry
        private const string registryUserRoot = "HKEY_CURRENT_USER";
        private const string registrySubkey = "Software\\Alvadex";
        /// <summary>
        /// Joins the hive name and subkey into one full key path, the form taken by
        /// Registry.GetValue and Registry.SetValue.
        /// </summary>
        public const string registryKeyName = registryUserRoot + "\\" + registrySubkey;
        public const string mathTrialModeKey = "mathTrialMode";
        public const string mathTrialKey = "mathTrialKey";
        public const VersionsControl versionConst = VersionsControl.Free;

        //Abmessungen 1cm = 75pixels hoch, 57pixels breit
        public static int margin = 8;
        public static int marginLeft = 8;        // left + right: 2x16
        public static int marginRight = 8;
        public static int marginTop = 8;        // top + bottom: 12
        public static int marginBottom = 8;
        public static int toolBoxHeight = 25;
        public static int toolBoxWidth = 25;
        public static bool bracketAutoSize = false;
        public static bool longTermBak = false;

        public static int hexLimit = 12;
        public static int octLimit = 20;
        public static int binLimit = 62;

        public static double dblEpsilon = 9.999e-15;    // Unter dieser Schwelle eines format Aufrufs verrundet (0.0xxxxx998550492 --> 0.0xxxxx
        public static decimal decEpsilon = 9.999e-25m;
        public static double integralPre = 360.0;
        public static double posMinOne = 0.9999999999999994;
        public static double negMinOne = -0.9999999999999994;
        public static bool stopProgress = false;
        public static bool rectSelected = false;    // Zeigt die Anwesenheit der Selektionsbox.
        public static WorkState actualWorkState = WorkState.wsEdit;
        public static CharSet actualCharset = CharSet.Ansi;
        public static string editMessage = "";
        public static int superSubFontSize = 80;
        public static int subOffset = 40;
        public static int superOffset = -3;
        public static int preColCount = 3;
        public static int preRowCount = 1;
        public static int maxColCount = 65535;
        public static int maxRowCount = 65535;
        public static int minColCount = 3;
        public static int minRowCount = 1;
        public static int noval = 0;     //Quick und Dirty so handgestrickter Fehlschlagzähler
        private static bool _IsPageLocked = false;
        public static bool fileChanged = false;         // Das Headerfenster wird signalisieren, daß hier ein poll stattfinden soll.
        public static bool escMode = false;
        public static bool ctrlVPaste = false;
        public static bool ctrlReturnCrutch = false;    // "Escape" mit crtl + return
        public static bool userBreak = false;
        public static bool screenRefreshLock = false;
        public static bool drawToPrinter = false;
        public static bool impliedMulMode = true;          // mul beim Eingeben von "xyz" setzen.
        public static bool linkLetters = true;
        public static int refreshLock = 0;              // Paint abschalten
        public static bool calculatorBussy = false;
        public static bool tempResultBoxes = false;        // temporäre Resultboxen werden nicht in mathtList geschrieben wird/wurde ausgeführt
        /// <summary>
        /// Both start as the inverse of the IsCalculator setting, read once at type initialisation.
        /// </summary>
        public static bool watchLabelEnabled = !Properties.Settings.Default.IsCalculator;
        public static bool MathBoxMoveEnabled = !Properties.Settings.Default.IsCalculator;

        // Getrennt verwalten
        private static ResultBox _actualResultBox = null;
        private static LabelBox _actualLabelBox = null;
        private static SliderBox _actualSliderBox = null;
        private static bool _IsSliderAutocal = true;
        private static DBTableBox _dbBox = null;

        /// <summary>
        /// Toolbars start visible only if both the ToolbarsVisible and ToolbarsEnabled settings are
        /// true.
        /// </summary>
        private static bool _ToolbarsVisible = Properties.Settings.Default.ToolbarsVisible && Properties.Settings.Default.ToolbarsEnabled;

        public static ResultBox actualResultBox
        {
            get
            {
                return _actualResultBox;
            }
            // Clears the other kinds one by one rather than through ClearActualBox, so that the
            // current result box can be kept when the same box is assigned again.
            set
            {
                ClearActualChartBox();
                ClearActualEditBox();
                ClearActualProgramBox();
                ClearActualLabelBox();
                ClearActualImageBox();
                ClearActualMathBox();
                // Reassigning the box that is already selected leaves its border and z-order
                // untouched; only a different box causes the old one to lose its border.
                if (_actualResultBox != value)
                {
                    ClearActualResultBox();
                    _actualResultBox = value;
                    if (value != null)
                    {
                        value.IsBorderLine = true;
                        value.BringToFront();
                    }
                }
            }
        }

        private static void ClearActualResultBox()
        {
            if (_actualResultBox != null)
            {
                _actualResultBox.IsBorderLine = false;
                _actualResultBox.Refresh();
            }
            _actualResultBox = null;
        }

        /// <summary>
        /// Goes through the property, which returns the private field unchanged.
        /// </summary>
        public static bool IsResultBoxSelected
        {
            get
            {
                return actualResultBox != null;
            }
        }

        //Die selektierte LabelBox
        public static bool IsLabelSelected { get { return _actualLabelBox != null; } }

        public static LabelBox actualLabelBox
        {
            get { return _actualLabelBox; }
            // Assigning a label box does not deselect boxes of other kinds, so a label can be
            // selected at the same time as, for example, a chart box.
            set
            {
                if (_actualLabelBox != value)
                {
                    ClearActualLabelBox();
                    _actualLabelBox = value;
                }
            }
        }

        /// <summary>
        /// Removes the label's border and drops the reference; it is a no-op for the border when
        /// nothing is selected.
        /// </summary>
        private static void ClearActualLabelBox()
        {
            if (_actualLabelBox != null)
            {
                _actualLabelBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            }
            _actualLabelBox = null;
        }

        //Die selektierte Slider
        public static SliderBox actualSliderBox
        {
            get { return _actualSliderBox; }
            // Deselects every kind of box before storing the slider.
            set
            {
                ClearActualBox();
                _actualSliderBox = value;
            }
        }

        public static bool IsSliderAutocal
        {
            get { return _IsSliderAutocal; }
            // Also sets the ribbon's auto-calculate button, so window must be assigned before this
            // is written.
            set { _IsSliderAutocal = value; window.RibbonButtonSliderAutocalc.IsChecked = value; }
        }

        private static void ClearActualSliderBox()
        {
        }

        public static bool IsSliderBoxSelected { get { return _actualSliderBox != null; } }

        // Sondertests prepare
        public static bool sysTestPrepare
        {
            get;
            set;
        }

        public static bool rootTest
        {
            get;
            set;
        }

        public static bool textCellTest
        {
            get;
            set;
        }

        public static bool cellInfoTest
        {
            get;
            set;
        }
        //Die selektierte DBTableBox
        public static DBTableBox actualDbBox
        {
            get { return _dbBox; }
            // Stores the table box without touching any other selection.
            set
            {
                _dbBox = value;
            }
        }

        public static bool IsDbBoxSelected { get { return _dbBox != null; } }

        /// <summary>
        /// Result, label and table boxes are not counted here, so this can be false while actualBox
        /// still returns a result or label box.
        /// </summary>
        public static bool IsBoxSelected
        {
            get
            {
                return IsChartBoxSelected || IsMathBoxSelected || IsImageBoxSelected || IsTextBoxSelected || IsProgramBoxSelected || IsSliderBoxSelected;
            }
        }

        /// <summary>
        /// Returns the first selected box in a fixed priority, math box first; in calculator mode
        /// actualMathBox returns calculatorBox, so that box wins whenever it exists.
        /// </summary>
        public static Box actualBox
        {
            get
            {
                if (actualMathBox != null) return actualMathBox;
                else if (actualChartBox != null) return actualChartBox;
                else if (actualEditBox != null) return actualEditBox;
                else if (actualImageBox != null) return actualImageBox;
                else if (actualProgramBox != null) return actualProgramBox;
                else if (actualSliderBox != null) return actualSliderBox;
                else if (actualResultBox != null) return actualResultBox;
                else if (actualLabelBox != null) return actualLabelBox;
                return null;
            }
        }

        /// <summary>
        /// Runs every per-kind clear routine; because ClearActualEditBox touches window, this must
        /// not be called before the main window exists.
        /// </summary>
        public static void ClearActualBox()
        {
            ClearActualChartBox();
            ClearActualEditBox();
            ClearActualProgramBox();
            ClearActualLabelBox();
            ClearActualImageBox();
            ClearActualResultBox();
            ClearActualMathBox();
            ClearActualSliderBox();
        }

        /// <summary>
        /// In calculator mode the getter always returns calculatorBox and ignores the stored
        /// selection.
        /// </summary>
        public static MathBox actualMathBox
        {
            get
            {
                if (AlraVio.Properties.Settings.Default.IsCalculator)
                    return calculatorBox;
                else
                    return _actualMathBox;
            }
            set
            {
                ClearActualBox();
                if (value != null)
                {
                    // mainForm.mathTabLock is raised only when a box is assigned and is lowered
                    // again in every case right after the assignment.
                    mainForm.mathTabLock = true;
                }
                _actualMathBox = value;
                mainForm.mathTabLock = false;
                if (value != null)
                {
                    value.BringToFront();
                }
            }
        }

        /// <summary>
        /// Only drops the reference; the math box's border and z-order are left as they are.
        /// </summary>
        private static void ClearActualMathBox()
        {
            if (_actualMathBox != null)
            {
                if (!_actualMathBox.IsValid)
                {
                }
            }
            _actualMathBox = null;
        }

        /// <summary>
        /// Reads the private field, so in calculator mode this can be false even though
        /// actualMathBox returns calculatorBox.
        /// </summary>
        public static bool IsMathBoxSelected
        {
            get
            {
                return _actualMathBox != null;
            }
        }

        /// <summary>
        /// The setter rebuilds both math fonts and the row and column metrics that depend on them,
        /// then stores the size in the settings object.
        /// </summary>
        public static float mathFontSize
        {
            get { return _MathFontSize; }
            set
            {
                _MathFontSize = value;
                ansiFont = new Font(mathAnsiFontName, _MathFontSize);
                mathSymbolFont = new Font(mathSymbolFontName, _MathFontSize);
                actualRowHeight = (int)(ansiFont.Height / rowHeightFactor);
                actualColWidth = (int)(ansiFont.Height / 1.8f);
                // The setting holds an integer, so a fractional size is truncated when stored,
                // e.g. 10.5 becomes 10.
                Properties.Settings.Default.MathFontSize = (int)value;
            }
        }

        /// <summary>
        /// Unlike mathFontSize, a new name rebuilds only ansiFont; mathSymbolFont keeps its own
        /// name and size.
        /// </summary>
        public static String mathAnsiFontName
        {
            get
            {
                return _ansiFontName;
            }
            set
            {
                _ansiFontName = value;
                Properties.Settings.Default.AnsiFontName = value;
                ansiFont = new Font(_ansiFontName, mathFontSize);
                actualRowHeight = (int)(ansiFont.Height / rowHeightFactor);
                actualColWidth = (int)(ansiFont.Height / 1.8f);
            }
        }

        /// <summary>
        /// Reads and writes the ShowGrid setting directly, with no cached copy.
        /// </summary>
        public static bool showGrid { get { return Properties.Settings.Default.ShowGrid; } set { Properties.Settings.Default.ShowGrid = value; } }

        // Auf dem Home Tab zu schreibende Spaltenzahl der freien Darstellung
        public static string freeColButton_Caption;
        private static int _freeCols = 4;
        public static int freeCols { get { return _freeCols; } }
        /// <summary>
        /// Stores the column count; the caption string changes only when display is true.
        /// </summary>
        public static void SetFreeCols(int n, bool display) { _freeCols = n; if (display) freeColButton_Caption = n.ToString(); }

        public static int aRowHeight { get { return actualRowHeight; } }
        public static int aColWidth { get { return actualColWidth; } }
        /// <summary>
        /// Capped grid cell sizes: a row height of 18 gives min(23, 30) = 23, and a column width of
        /// 10 gives min(10, 18) = 10.
        /// </summary>
        public static int rasterHeight { get { return Math.Min((int)(actualRowHeight * 1.3), 30); } }
        public static int rasterWidth { get { return Math.Min(actualColWidth , 18); } }

        public static Box FindNamedBox(string name)
        {
            return FindNamedBox(name, boxList);
        }

        /// <summary>
        /// Walks the linked list from start and returns the first box whose spaceName equals name
        /// with ordinal, case-sensitive comparison; it returns null when nothing matches or start
        /// is null.
        /// </summary>
        public static Box FindNamedBox(string name, Box start)
        {
            for (Box b = start; b != null; b = b.next)
            {
                if (b.spaceName == name)
                {
                    return b;
                }
            }
            return null;
        }

        /// <summary>
        /// The setter updates the ribbon lock button and then walks every box, making edit boxes
        /// read-only while locked.
        /// </summary>
        public static bool IsPageLocked { get { return _IsPageLocked; } 
        set { 
            _IsPageLocked = value;
            window.ButtonLock.IsChecked = value;
                for (Box b = boxList; b != null; b = b.next)
                {
                    if (b.boxType == BoxType.Edit) (b as EditBox).edit.ReadOnly = value;
                    // Program boxes stay read-only after unlocking too when the license lacks the
                    // ProgramBox flag.
                    if (b.boxType == BoxType.Program) (b as ProgramBox).ed.ReadOnly = value || ((versionCtrl & VersionsControl.ProgramBox) == 0);
                }
            }
        }

        /// <summary>
        /// Called on every assignment to versionCtrl: without the Accuracy flag the accuracy menu
        /// is hidden and the math mode is forced to Double, and without ResultFormat the quantities
        /// table button is hidden.
        /// </summary>
        private static void SetVersionPropertiers() {
            if ((versionCtrl & VersionsControl.Accuracy) != 0) window.MenuItemAccuracy.Visibility = Visibility.Visible;
            else { window.MenuItemAccuracy.Visibility = Visibility.Collapsed; Mode.mathMode = MathAccuracyMode.Double; }
            if ((versionCtrl & VersionsControl.ResultFormat) != 0) window.ButtonQuantitiesTable.Visibility = Visibility.Visible;
            else {
                window.ButtonQuantitiesTable.Visibility = Visibility.Collapsed; 
                }
            // Every call replaces the grid list with a new, empty MathList.
            ListTools.gridList = new MathList(null);
        }

        private static VersionsControl _versionCtrl = VersionsControl.Free;

        /// <summary>
        /// versionCtrl is a bit set; each feature is tested with a bitwise AND against its flag,
        /// and the setter needs window because it reapplies the visibility rules at once.
        /// </summary>
        public static VersionsControl versionCtrl
        {
            get { return _versionCtrl; }
            set { _versionCtrl = value; SetVersionPropertiers(); }
        }

        private static bool BoxToolbarsVersion { get { return (versionCtrl & VersionsControl.ShowToolBars) != 0; } }
        private static bool _IsDemoFile = false;
        public static VersionsControl originalLizenz = VersionsControl.Nil;  // Zum sichern des Originals, wenn Datei Demo ist.

        /// <summary>
        /// Opening a demo file saves the current license in originalLizenz and switches to Plus;
        /// clearing the flag restores the saved license only if one was saved, then resets
        /// originalLizenz to Nil.
        /// </summary>
        public static bool IsDemoFile
        {
            get { return _IsDemoFile; }
            set
            {
                _IsDemoFile = value;
                if (value)
                {
                    originalLizenz = versionCtrl;
                    versionCtrl = VersionsControl.Plus;
                }
                else if (originalLizenz != VersionsControl.Nil)
                {
                    versionCtrl = originalLizenz;
                    originalLizenz = VersionsControl.Nil;
                }
            }
        }

        /// <summary>
        /// Collapsed when the license lacks ChartAllTypes, otherwise Visible, so it can be bound
        /// directly to a control's Visibility.
        /// </summary>
        public static Visibility hideIfFreeware
        {
            get 
            { 
             if ((versionCtrl & VersionsControl.ChartAllTypes) == 0)
                return Visibility.Collapsed; else return Visibility.Visible;
            }
        }

        /// <summary>
        /// True only when the license has ShowToolBars and the ToolbarsEnabled setting is on.
        /// </summary>
        public static bool BoxToolbarsEnabled { get { return BoxToolbarsVersion && Properties.Settings.Default.ToolbarsEnabled; } }

        /// <summary>
        /// The getter requires both the stored flag and the ShowToolBars license bit; the setter
        /// keeps the value only while toolbars are enabled but always writes the requested value to
        /// the setting.
        /// </summary>
        public static bool ToolbarsVisible { get { return _ToolbarsVisible && ((versionCtrl & VersionsControl.ShowToolBars) != 0); }
            set {
                _ToolbarsVisible = value && BoxToolbarsEnabled;
                Properties.Settings.Default.ToolbarsVisible = value;
            }
        }

        // *** ACHTUNG *** Lizenz
        public static System.DateTime expire = new DateTime(2016, 4, 15);

        private static OperatingSystem osInfo = Environment.OSVersion;
        /// <summary>
        /// Built once at type initialisation from the operating system's version string.
        /// </summary>
        public static string userAgent = " 5.3.0 (Rev. 68; " + osInfo.VersionString + "; )";
        public static Version version = new Version(5, 3, 0);

        public static System.Drawing.Rectangle keyBoardRect = new System.Drawing.Rectangle();
        public static System.Drawing.Rectangle numPadRect = new System.Drawing.Rectangle();
        public static System.Drawing.Rectangle functionRect = new System.Drawing.Rectangle();
        public static System.Drawing.Rectangle symbolPadRect = new System.Drawing.Rectangle();
    }

    /// <summary>
    /// WPF brushes shared by the WPF parts of the interface, alongside the System.Drawing colours
    /// in Global.
    /// </summary>
    public static class GlobalWpf
    {
        public static System.Windows.Media.Brush activFrameColor = System.Windows.Media.Brushes.DarkGray;
        public static System.Windows.Media.Brush panelBackground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(248,248,248));
        public static System.Windows.Media.Brush funcButtonColor = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(222, 222, 222));
    }
}
