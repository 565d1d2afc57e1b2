/*
 * Static colors, brushes, sizes and command objects shared by the main window and other code. The
 * brushes are built once from fixed RGB values, and since they sit in static fields every reader
 * gets the same instance. Each RoutedUICommand field gives a menu, ribbon or key action its own
 * identity that command bindings attach handlers to. A few fields start as null and hold a window
 * once one is assigned.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Printing;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Speech.Synthesis;



namespace AlraVio
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public sealed partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Frame brushes of a tool box, plain and active.
        /// </summary>
        public static Brush toolBoxFrameColor = Brushes.Silver;
        public static Brush toolBoxActivFrameColor = Brushes.Gray;
        /// <summary>
        /// Button highlights while the mouse is over or pressed; an alpha of 255 makes them fully
        /// opaque.
        /// </summary>
        public static Brush toolBoxButtonMouseOverColor = new SolidColorBrush(Color.FromArgb(255, 173, 212, 241));
        public static Brush toolBoxButtonMouseDownColor = new SolidColorBrush(Color.FromArgb(255, 146, 199, 242));

        public static Color toolBarStartColor = Color.FromRgb(232, 244, 255);
        public static Color toolBarEndColor = Color.FromRgb(190, 220, 235);
        /// <summary>
        /// Static initializers run in textual order, so the two colors above must stay declared
        /// before this brush; if it were placed before them, it would read default(Color), which is
        /// fully transparent. The points (0.5, 0) and (0.5, 1) make the gradient run from top to
        /// bottom in relative coordinates.
        /// </summary>
        public static Brush BlueGradientColorBrush = new LinearGradientBrush(
        toolBarStartColor, toolBarEndColor,
        new System.Windows.Point(0.5, 0), new System.Windows.Point(0.5, 1));

        public static Color LightGraySolidColor = Color.FromRgb(224, 224, 224);
        public static Brush LightGraySolidBrush = new SolidColorBrush(LightGraySolidColor);

        public static Color OldWhiteSolidColor = Color.FromRgb(244, 245, 246);
        public static Brush OldWhiteSolidBrush = new SolidColorBrush(OldWhiteSolidColor);

        public static Color toolBarSolidWhite = Color.FromRgb(255, 255, 255);
        public static Brush toolBarWhiteBrush = new SolidColorBrush(toolBarSolidWhite);
        /// <summary>
        /// Takes the value of LightGraySolidColor, which is declared earlier, and gets a brush
        /// instance of its own.
        /// </summary>
        public static Color StartToolColor = LightGraySolidColor;
        public static Brush StartToolBrush = new SolidColorBrush(StartToolColor);

        public static bool FontChangeEnabled = true;

        //
        //Delegates
        //------------------------------------------
        //
        private delegate void ButtonHandler(object sender, RoutedEventArgs e);
        /// <summary>
        /// Same signature as a routed click handler, so such handlers can be passed as this
        /// delegate.
        /// </summary>
        public delegate void StartButtonHandler(object sender, RoutedEventArgs e);
        //------------------------------------------

        public static RoutedUICommand CommandOpen = new RoutedUICommand("Open file", "Open file", typeof(MainWindow));
        /// <summary>
        /// Every command is owned by MainWindow, and the text and name given here are only labels.
        /// </summary>
        public static RoutedUICommand CommandReopen = new RoutedUICommand("Reopen", "Reopen", typeof(MainWindow));
        public static RoutedUICommand CommandSave = new RoutedUICommand("Save", "Save", typeof(MainWindow));
        public static RoutedUICommand CommandSendToBack = new RoutedUICommand("SendToBack", "SendToBack", typeof(MainWindow));
        public static RoutedUICommand CommandUndo = new RoutedUICommand("Undo", "Undo", typeof(MainWindow));
        public static RoutedUICommand CommandRedo = new RoutedUICommand("Redo", "Redo", typeof(MainWindow));
        public static RoutedUICommand CommandCut = new RoutedUICommand("Cut", "Cut", typeof(MainWindow));
        public static RoutedUICommand CommandCopy = new RoutedUICommand("Copy", "Copy", typeof(MainWindow));
        public static RoutedUICommand CommandPaste = new RoutedUICommand("Paste", "Paste", typeof(MainWindow));
        public static RoutedUICommand CommandDeleteSelection = new RoutedUICommand("Delete selection", "Delete selection", typeof(MainWindow));
        public static RoutedUICommand CommandPasteImage = new RoutedUICommand("Paste Image", "Paste Image", typeof(MainWindow));
        public static RoutedUICommand CommandNewChartBox = new RoutedUICommand("New chart", "ChartNewChart", typeof(MainWindow));
        public static RoutedUICommand CommandNewSlider = new RoutedUICommand("NewSlider", "NewSlider", typeof(MainWindow));
        public static RoutedUICommand CommandDeleteBox = new RoutedUICommand("Delete box", "DeleteBox", typeof(MainWindow));
        /// <summary>
        /// CommandImageOriginalSize and CommandImageMaintainRatio share text and name but are
        /// separate instances; command bindings match the instance, so each still reaches its own
        /// handler.
        /// </summary>
        public static RoutedUICommand CommandImageOriginalSize = new RoutedUICommand("Image Ratio", "ImageRatio", typeof(MainWindow));
        public static RoutedUICommand CommandImageMaintainRatio = new RoutedUICommand("Image Ratio", "ImageRatio", typeof(MainWindow));
        public static RoutedUICommand CommandCalculate = new RoutedUICommand("Calculate", "Calculate", typeof(MainWindow));
        public static RoutedUICommand CommandClearAll = new RoutedUICommand("Clear all", "ClearAll", typeof(MainWindow));
        public static RoutedUICommand CommandDeleteResults = new RoutedUICommand("Delete results", "DeleteResults", typeof(MainWindow));
        /// <summary>
        /// Its CanExecute handler ties it to StopButtonEnabled.
        /// </summary>
        public static RoutedUICommand CommandStopCalculation = new RoutedUICommand("MathStopCalculation", "MathStopCalculation", typeof(MainWindow));   
     
        /// <summary>
        /// Backing field of the PreferedUnit property; null means no preferred unit.
        /// </summary>
        private static Unit _PreferedUnit = null;
      

        public static RoutedUICommand CommandSetRemark = new RoutedUICommand("MathSetRemark", "MathSetRemark", typeof(MainWindow));
        public static RoutedUICommand CommandClearRemark = new RoutedUICommand("MathClearRemark", "MathClearRemark", typeof(MainWindow));

        /// <summary>
        /// Read once from the application settings when the class is first used, so later changes
        /// to the setting do not reach this field.
        /// </summary>
        private static string _toolTipRegion = AlraVio.Properties.Settings.Default.ToolTipRegion;
        //
        //Class variables
        //------------------------------------------   
        //
        //  Slider
        //
        public static RoutedUICommand RoutingCommandSliderDelete = new RoutedUICommand("DeleteSlider", "DeleteSlider", typeof(MainWindow));
        public static RoutedUICommand RoutingCommandSliderAutocalc = new RoutedUICommand("SliderAutocalc", "SliderAutocalc", typeof(MainWindow));

        //  Label
        public static RoutedUICommand CommandNewLabel = new RoutedUICommand("New Label", "New Label", typeof(MainWindow));
        public static RoutedUICommand CommandLabelText = new RoutedUICommand("LabelText", "LabelText", typeof(MainWindow));
        public static RoutedUICommand CommandLabelRotationAngle = new RoutedUICommand("Label Rotation", "Label Rotation", typeof(MainWindow));
        public static RoutedUICommand CommandDeleteLabel = new RoutedUICommand("Delete Label", "Delete Label", typeof(MainWindow));

        /// <summary>
        /// Stays null until a label setting window is assigned.
        /// </summary>
        public static RedLabelWindow LabelSettingWindow = null;


        public static WindowChartSeries windowChartSeriesSetting = null;

        /// <summary>
        /// Sixteen integer slots, all zero at start.
        /// </summary>
        public static int[] customLabelColors = new int[16];


        public static double IconWidth = 16;
        public static double IconHeight = 16;

        public static double ToolBarFontSize = 12;

        public static double ComboBoxHeight = 22;

        /// <summary>
        /// Both are separate LightGray brush instances, so changing one leaves the other as it is.
        /// </summary>
        public static Brush UniBackgroundColor = new SolidColorBrush(System.Windows.Media.Colors.LightGray);

        public static Brush UniBackBarColor = new SolidColorBrush(System.Windows.Media.Colors.LightGray);

        public static WindowHelp shareRegisterDlgWindow = null;

        /// <summary>
        /// Commands of the debugger, each owned by MainWindow like the others.
        /// </summary>
        public static RoutedUICommand RoutingCommandDebuggerOpen = new RoutedUICommand("Open debugger", "OpenDebugger", typeof(MainWindow));


        public static RoutedUICommand RoutingCommandDebuggerStepOver = new RoutedUICommand("Step over", "StepOver", typeof(MainWindow));


        public static RoutedUICommand RoutingCommandDebuggerStepInto = new RoutedUICommand("Step into", "StepInto", typeof(MainWindow));


        public static RoutedUICommand RoutingCommandDebuggerIgnoreBreak = new RoutedUICommand("Ignore break", "IgnoreBreak", typeof(MainWindow));


        public static RoutedUICommand RoutingCommandDebuggerRun = new RoutedUICommand("Continue", "RunDebugger", typeof(MainWindow));


        public static RoutedUICommand RoutingCommandDebuggerClose = new RoutedUICommand("Close debugger", "CloseDebugger", typeof(MainWindow));        
    }
}
