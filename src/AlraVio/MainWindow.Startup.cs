/*
 * Holds the window's shared fields, the constructor's startup sequence, the license, trial and
 * version checks, the settings-file transfer, embedded-assembly loading and the window event
 * handlers. The constructor shows a splash frame and hooks assembly resolution before the XAML
 * loads. It then sets up fonts, tooltips and commands, moves the saved settings into place and
 * reloads them. Next it builds the start page, which settles Global.versionCtrl, and only then
 * hides the features that the edition lacks. The Loaded event creates the calculator box and
 * displays the start page. Closed saves the settings and copies user.config back next to the
 * program, so SettingsToAppData can restore it on the next start.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Data;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Speech.Synthesis;
using System.Speech.Recognition;
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms.Integration;
using Ribbon = System.Windows.Controls.Ribbon;
using Microsoft.Win32;


namespace AlraVio
{
    public sealed partial class MainWindow : Window, IDisposable
    {
        bool CanOpenFile = true;

        /// <summary>
        /// Ctrl+Alt gestures for open, reload and save, plus the undo and redo gestures, which are
        /// public.
        /// </summary>
        KeyGesture KeyGestureAltControlO = new KeyGesture(Key.O, ModifierKeys.Alt | ModifierKeys.Control);
        KeyGesture KeyGestureAltControlR = new KeyGesture(Key.R, ModifierKeys.Alt | ModifierKeys.Control);
        KeyGesture KeyGestureAltControlS = new KeyGesture(Key.S, ModifierKeys.Alt | ModifierKeys.Control);
        public KeyGesture KeyGestureAltCtrlZ = new KeyGesture(Key.Z, ModifierKeys.Alt | ModifierKeys.Control);
        public KeyGesture KeyGestureAltCtrlY = new KeyGesture(Key.Y, ModifierKeys.Alt | ModifierKeys.Control);
        KeyGesture KeyGestureF8 = new KeyGesture(Key.F8, ModifierKeys.None);
        KeyGesture KeyGestureControlEnter = new KeyGesture(Key.Enter, ModifierKeys.Control);
        KeyGesture KeyGestureF6 = new KeyGesture(Key.F6, ModifierKeys.None);
        KeyGesture KeyGestureF7 = new KeyGesture(Key.F7, ModifierKeys.None);
        /// <summary>
        /// Tooltips created in code, then attached to their ribbon controls and filled in
        /// RefreshTooltipBinding.
        /// </summary>
        Ribbon.RibbonToolTip RibbonMenuDisplayModeToolTip = new Ribbon.RibbonToolTip();
        Ribbon.RibbonToolTip RibbonMenuButtonPrefixToolTip = new Ribbon.RibbonToolTip();
        Ribbon.RibbonToolTip RibbonMenuItemPrefixAutoToolTip = new Ribbon.RibbonToolTip();

        /// <summary>
        /// Set by ShowStartPage and cleared by HideStartPage, which relies on it to avoid removing
        /// a host that was never added.
        /// </summary>
        public bool IsStartPageVisible = false;
        /// <summary>
        /// Read by InitMathStartPage to suppress the trial offer.
        /// </summary>
        private bool trialExpired = false;
        /// <summary>
        /// Windows Forms host that places the WPF start panel inside the calculator box.
        /// </summary>
        ElementHost StartElementHost = new ElementHost();
        /// <summary>
        /// The registration input and message controls stay null until the start page sections
        /// create them.
        /// </summary>
        TextBox InputFreeRegisterMail = null;
        TextBlock FreeReturnMsg = null;
        TextBox InputDemoRegisterMail = null;
        TextBlock DemoReturnMsg = null;
        /// <summary>
        /// The last address entered in either registration form.
        /// </summary>
        string email = "";

        public string appName = "AlvaDex Calculator";
        public string utilityPath = "./Utilities/";
        public WindowInfo wi = null;
        public System.Drawing.Printing.PageSettings defaultPageSettings = null;
        public int modulCnt = 1;

        private bool StopButtonEnabled = true;

        /// <summary>
        /// A vertical gradient between two light grays (the 90-degree angle makes it vertical).
        /// </summary>
        public System.Windows.Media.Brush bgBrush = new LinearGradientBrush(Color.FromArgb(255, 238, 238, 238), Color.FromArgb(255, 230, 230, 230), 90.0);
        public System.Windows.Media.Brush ActivBorderBrush = System.Windows.Media.Brushes.Gray;

        Dictionary<string, Assembly> loaded = new Dictionary<string, Assembly>();

        /// <summary>
        /// userPath is the per-user config file path set in SetConfigPath. appDataDir is derived
        /// from it in SettingsToAppData. startPath is the program's startup folder.
        /// </summary>
        public string userPath = "";
        private string appDataDir = "";
        public string startPath = "";

        private ObservableCollection<FontFamily> _systemFonts = new ObservableCollection<FontFamily>();

        public TextBox MathResultTextBoxFormat = new TextBox();
        public TextBox RibbonTextBoxLabelRotateAngle = new TextBox();
        public TextBox RibbonTextBoxLabelReference = new TextBox();

        public Ribbon.RibbonRadioButton RibbonButtonSliderAutocalc = new Ribbon.RibbonRadioButton();
        public Ribbon.RibbonRadioButton RadioButtonSliderSelection = new Ribbon.RibbonRadioButton();
        public System.IO.Stream backup = null;

        public VKeyboard.VirtualKeyboard virtualKeyboard = null;
        public QuantitiesTable quantitiesTable = null;
        public WindowFunctions functionWindow = null;
        public WindowSymbols symbolWindow = null;
        public WindowNumberKeys numberKeypad = null;

        #region trials and register

        /// <summary>
        /// The input box is prefilled with any saved registration mail. This method and
        /// ShowTrialMathRegistration set the same two fields, so RegisterTrialClick works with
        /// whichever of them ran last.
        /// </summary>
        private void ShowTrialPlusRegistration() {

            TextBlock freeMessage = AddText(StartColumn2, "                     ... or try AlvaDex full version free for 30 days", 14);
            freeMessage.Margin = new Thickness(0, 4, 0, 0);

            AddText(StartColumn2, "\nEmail for trial registration:", System.Windows.Media.Brushes.Gray);

            this.InputDemoRegisterMail = AddInputBox(StartColumn2);
            if(Properties.Settings.Default.RegistedMail != "") {
                this.InputDemoRegisterMail.Text = Properties.Settings.Default.RegistedMail;
            }

            // The method group converts to the button handler delegate that AddStartButton
            // expects.
            AddStartButton(StartColumn2, "Start trial mode now...", this.RegisterTrialClick, false);
            this.DemoReturnMsg = AddText(StartColumn2, "", System.Windows.Media.Brushes.Red);
        }

        /// <summary>
        /// Uses the same email check as free registration, then calls Register.TrialRegistration
        /// and shows its returned text. This handler does not change the edition flags.
        /// </summary>
        void RegisterTrialClick(object sender, RoutedEventArgs e) {
            this.email = this.InputDemoRegisterMail.Text;
            string registerResult = "";
            if(!Register.CheckValidEmail(email, out registerResult)) {
                this.DemoReturnMsg.Text = registerResult;
            } else {
                Register.TrialRegistration(email, ref registerResult);
                this.DemoReturnMsg.Text = registerResult;
            }
        }


        /// <summary>
        /// The same layout as ShowTrialPlusRegistration, with a different heading.
        /// </summary>
        private void ShowTrialMathRegistration() {
            TextBlock freeMessage = AddText(StartColumn2, "Try AlvaDex Math free for 30 days", 14);
            freeMessage.Margin = new Thickness(0, 4, 0, 0);

            AddText(StartColumn2, "\nEmail for trial registration:", System.Windows.Media.Brushes.Gray);

            this.InputDemoRegisterMail = AddInputBox(StartColumn2);
            if(Properties.Settings.Default.RegistedMail != "") {
                this.InputDemoRegisterMail.Text = Properties.Settings.Default.RegistedMail;
            }

            AddStartButton(StartColumn2, "Start trial mode now...", this.RegisterTrialClick, false);
            this.DemoReturnMsg = AddText(StartColumn2, "", System.Windows.Media.Brushes.Red);
        }

        /// <summary>
        /// Skipped when the flags cast to int equal int.MaxValue. Otherwise it downloads the
        /// server's version string synchronously, so building the start page waits for the reply. A
        /// newer version adds the update notice. A network, parse or format error is caught and
        /// ignored, and no notice is shown.
        /// </summary>
        private void CheckVersion() {
            if((int)Global.versionCtrl < int.MaxValue) {
                try {
                    string versionUrl = "http://www.vendor.example/download/version.calc";
                    using(System.Net.WebClient client = new System.Net.WebClient()) {
                    client.Headers.Add("User-Agent", Global.userAgent);
                    string serverVersion = client.DownloadString(versionUrl);
                    if(Global.version.CompareTo(Version.Parse(serverVersion)) < 0) {
                        ShowUpdateMessage(serverVersion);
                    }
                    }
                } catch(Exception) { }
            }
        }

        /// <summary>
        /// LK.Check returns a state code. Any nonzero state keeps a running Trial edition, reports
        /// Ok and returns true; for any other edition it sets Free and reports free. After that,
        /// states 1 to 3 end as Free and return false, while every other state, zero included, ends
        /// as Plus and returns true. Example: state 2 with a Demo edition sends free, becomes Free
        /// and returns false.
        /// </summary>
        private bool CheckValidation() {
            string licenseMessage = "";
            int licenseState = LK.Check(out licenseMessage);
            if(licenseState != 0) {
                if(Global.versionCtrl == VersionsControl.Trial) {
                    ServerLicenseMsg("Ok");
                    return true;
                }
                Global.versionCtrl = VersionsControl.Free;
                ServerLicenseMsg("free");
            }
            switch(licenseState) {
                case 1:
                case 2:
                case 3:
                    Global.versionCtrl = VersionsControl.Free;
                    break;
                default:
                    ServerLicenseMsg("Ok");
                    Global.versionCtrl = VersionsControl.Plus;
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Sends a request with serverMsg as the query string and does not wait for or read the
        /// reply. The same int.MaxValue test as in CheckVersion applies. Errors thrown while
        /// setting up the request are caught and ignored.
        /// </summary>
        private void ServerLicenseMsg(string serverMsg) {
            if((int)Global.versionCtrl < int.MaxValue) {
                try {
                    string licenseUrl = "http://www.vendor.example/download/license.htm?" + serverMsg;
                    Uri licenseUri = new Uri(licenseUrl);
                    System.Net.WebClient client = new System.Net.WebClient();
                    client.Headers.Add("User-Agent", Global.userAgent);
                    client.DownloadStringAsync(licenseUri);
                } catch(Exception) { }
            }
        }

        #endregion

        public MainWindow()
        {
            // The splash frame appears before the slow initialisation and is closed further down.
            ShowStartFrame();
            // Hooked before InitializeComponent, so any assembly that cannot be found on disk
            // while the XAML loads is looked for among the embedded resources.
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            InitializeComponent();
            DataContext = this;

            Thread.CurrentThread.Name = "MainThread";
            // Global.window is set early because statusText and other helpers reach the window
            // through it.
            Global.window = this;
            evh = new EVH(this);
            form = new Form1();
            hostMainPanel.Controls.Add(Global.mainPanel);

            Closed += new EventHandler(MainWindow_Closed);
            this.Activated += new EventHandler(MainWindow_Activated);
            this.Deactivated += new EventHandler(this.MainWindow_Deactivated);
            this.StateChanged += new EventHandler(this.MainWindow_StateChanged);
            this.GotFocus += new RoutedEventHandler(MainWindow_GotFocus);
            this.Loaded += MainWindow_Loaded;
            this.SizeChanged += MainWindow_SizeChanged;
            LoadSystemFonts();
            InitializeMathFonts();
            ComboMathFontName.Text = Global.mathAnsiFontName;
            InitMathPlacesCombo();
            ComboMathFontSize.Text = Global.mathFontSize.ToString();

            // The English texts must be loaded before RefreshTooltipBinding copies them onto the
            // controls.
            ToolTips.InitToolTipsEng();
            RefreshTooltipBinding();
            InitCommands();
            InitRoutedCommands();
            IsTextButtonEnabled = false;
            SetEditPanelState(Global.textFontFamily, Global.textFontSize, System.Drawing.FontStyle.Regular, System.Windows.Forms.HorizontalAlignment.Left, true);

            SearchExternTooltips();

            // The settings file is copied into place and reloaded before preferences are
            // initialised.
            SetConfigPath();

            InitPreferences();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            // The start page settles Global.versionCtrl, and InitVersionCtrl then reads those
            // flags to hide features.
            InitStartPage();
            InitVersionCtrl();
            Global.ToolbarsVisible = Properties.Settings.Default.ToolbarsVisible;   // the saved choice, now that the edition is known
            // Set to null so that MainWindow_Closed does not close the splash a second time.
            startFrame.Close();
            startFrame = null;

            if(Global.versionCtrl != VersionsControl.Design) {
                this.MenuItemVersion.Visibility = Visibility.Hidden;
            }

            // Runs after InitVersionCtrl, so the unit and format controls it hides stay hidden
            // even when the ResultFormat flag made them visible.
            PlayGroung();
        }

        /// <summary>
        /// In the Design edition, the managed size of a Number is measured as the difference
        /// between two forced-collection memory readings. GC.KeepAlive keeps the object alive
        /// through the second reading. Example: readings of 1000000 and 1000040 report 40. The
        /// other editions hide the Excel insert entries.
        /// </summary>
        private void PlayGroung() {
            CutToolTip = new Ribbon.RibbonToolTip();

            Mode.IsFractionEnabled = false;

            if(Global.versionCtrl == VersionsControl.Design) {
                long gcm1 = 0;
                long gcm2 = GC.GetTotalMemory(true);
                Number num = new Number();
                gcm1 = GC.GetTotalMemory(true);
                GC.KeepAlive(num);
                statusText = "Number size is " + (gcm1 - gcm2) + "    of " + gcm2 + " memory size";
                MenuItemInsertMicrophone.Visibility = Visibility.Visible;
            } else {
                ButtonInsertExcelFile.Visibility = Visibility.Hidden;
                MenuItemInsertExelFile.Visibility = Visibility.Hidden;
            }

            SeparatorUnit.Visibility = Visibility.Hidden;
            TextBlockPreferUnit.Visibility = Visibility.Hidden;
            TextBoxPreferUnit.Visibility = Visibility.Hidden;
            SeparatorResultFormat.Visibility = Visibility.Hidden;
            TextBlockResultFormat.Visibility = Visibility.Hidden;
            TextBoxResultFormat.Visibility = Visibility.Hidden;
        }

        public int maxHScroll { get; set; }

        public int maxVScroll { get; set; }

        /// <summary>
        /// Static, working through Global.window. Text from the first carriage return onward is
        /// dropped, but only when that return is not the first character. The text is padded with
        /// spaces and shown white on blue. Example: "Done\r\nx" shows " Done ".
        /// </summary>
        public static String statusText
        {
            get { return Global.window.StatusTextBlock.Text; }
            set
            {
                int n = value.IndexOf('\r');

                if(n > 0) value = value.Substring(0, n);
                Global.window.StatusTextBlock.Text = " " + value + " ";
               
                Global.window.StatusTextBlock.Background = System.Windows.Media.Brushes.Blue;
                Global.window.StatusTextBlock.Foreground = System.Windows.Media.Brushes.White;
               
            }
        }

        /// <summary>
        /// Uses the same truncation as statusText, but shows black text on light blue for
        /// informational messages.
        /// </summary>
        public string infoText
        {
            set
            {
                int n = value.IndexOf('\r');
                if(n > 0) value = value.Substring(0, n);
                Global.window.StatusTextBlock.Background = System.Windows.Media.Brushes.LightBlue;
                Global.window.StatusTextBlock.Foreground = System.Windows.Media.Brushes.Black;
                Global.window.StatusTextBlock.Text = " " + value + " ";
            }
        }

        /// <summary>
        /// Each assignment replaces the status bar brush with a new solid brush.
        /// </summary>
        public System.Windows.Media.Color StatusBackColor
        {
            set
            {
                Global.window.StatusTextBlock.Background = new SolidColorBrush(value);
            }
        }

        public System.Windows.Media.Color StatusForeColor
        {
            set
            {
                Global.window.StatusTextBlock.Foreground = new SolidColorBrush(value);
            }
        }

        public bool StatusVisible
        {
            set
            {
            }
        }

        public void Dispose() {
            form.Dispose();
            readFile.Dispose();
        }

        /// <summary>
        /// startPath comes from the Windows Forms startup path, and userPath is the
        /// roaming-and-local user.config path. The saved copy is moved into place first, and Reload
        /// then makes the settings read that file.
        /// </summary>
        private void SetConfigPath() {
            startPath = System.Windows.Forms.Application.StartupPath;
            System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);
            userPath = config.FilePath;
            SettingsToAppData();
            Properties.Settings.Default.Reload();
       }

        // Backup user.config und suche dazu user.config im AppData-Roaming
        private void SettingsToAppData() {
            try {
                // AppData-Roaming suchen
                int n = userPath.IndexOf("AlraVio");
                appDataDir = userPath.Substring(0, n - 1);
                if(!Directory.Exists(appDataDir + "\\AlraVio")) {
                    Directory.CreateDirectory(appDataDir + "\\AlraVio");
                }
                int a = userPath.IndexOf("\\", n + 8);
                string v = userPath.Substring(n + 8, a-n-8);
                if(!Directory.Exists(appDataDir + "\\AlraVio\\" + v )) {
                    Directory.CreateDirectory(appDataDir + "\\AlraVio\\" + v);
                }
                int m = userPath.IndexOf("\\", a + 1);
                string w = userPath.Substring(a+1, m-a-1);
                if(!Directory.Exists(appDataDir + "\\AlraVio\\" + v + "\\" + w)) {
                    Directory.CreateDirectory(appDataDir + "\\AlraVio\\" + v + "\\" + w);
                }

                // Settings kopieren
                using(FileStream dataFile = new FileStream(startPath + "\\Tools\\Settings\\user.config", FileMode.Open))
                using(FileStream settingsFile = new FileStream(userPath, FileMode.Create)) {
                dataFile.CopyTo(settingsFile);
                dataFile.Close();
                settingsFile.Close();
                }
            } catch(Exception) {
            }
        }

        // Backup user.config und lösche user.config im AppData-Roaming
        private void SettingsToToolData() {
            // The reverse of SettingsToAppData: it copies the per-user file into Tools\Settings
            // under the program folder, creating the folders it needs. It then deletes the
            // per-user file and the whole AlraVio folder tree. A failure at any step silently
            // skips all the steps after it.
            try {
                // Settings kopieren
                using(FileStream settingsFile = new FileStream(userPath, FileMode.Open)) {
                if(!Directory.Exists(startPath + "\\Tools")) {
                    Directory.CreateDirectory(startPath + "\\Tools");
                }
                if(!Directory.Exists(startPath + "\\Tools" + "\\Settings")) {
                    Directory.CreateDirectory(startPath + "\\Tools" + "\\Settings");
                }
                using(FileStream dataFile = new FileStream(startPath + "\\Tools\\Settings\\user.config", FileMode.Create)) {
                settingsFile.CopyTo(dataFile);
                dataFile.Close();
                }
                settingsFile.Close();
                }

                // Lösche die Ordner im AppData-Roaming
                File.Delete(userPath);
                // The recursive delete removes every folder that SettingsToAppData created, not
                // only the current one.
                Directory.Delete(appDataDir + "\\AlraVio", true);
            } catch(Exception) {
            }
        }

        // Search for Assembly in embedded resources
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            // The requested simple name plus ".dll" is matched against the end of each embedded
            // resource name. Example: a request for "Foo.Bar, Version=..." looks for a resource
            // ending in "Foo.Bar.dll". The matched resource is read into a byte array and loaded.
            // Returning null lets the runtime's normal load failure happen.
            var assembly = Assembly.GetExecutingAssembly();

            //Get the name of the embedded resource containing the required assembly.
            var resources = new List<string>(assembly.GetManifestResourceNames());
            string assemblyName = new AssemblyName(args.Name).Name;
            string assemblyFileName = string.Format("{0}.dll", assemblyName);
            string RequiredAssembly = resources.Where(ern => ern.EndsWith(assemblyFileName)).FirstOrDefault();
            if (!string.IsNullOrWhiteSpace(RequiredAssembly)) //the required assembly is indeed an embedded resource
            {
                using (Stream stream = assembly.GetManifestResourceStream(RequiredAssembly))
                {
                    byte[] bytes = new byte[stream.Length];
                    stream.Read(bytes, 0, bytes.Length);
                    Assembly dll = Assembly.Load(bytes);

                    //Get the namespace of the type named like the assembly.
                    var nameSpace = dll.GetTypes().Where(t => t.Name == assemblyName).Select(t => t.Namespace).FirstOrDefault();

                    return Assembly.Load(bytes);
                }
            }
            else return null;
        }

        #region window event

        void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Layout is updated first, so the ActualHeight values that SetMaxScrollValues reads
            // are valid.
            ToolBarPanelTop.UpdateLayout();
            UpdateLayout();
            // The calculator box is created here rather than in the constructor. ShowStartPage
            // below needs it to exist.
            OpenCalculatorBox();
            Global.calculatorBox.Show();
            // The undo history is cleared after the calculator box is created.
            Undo.Reset();
            SetMaxScrollValues();
            ShowStartPage();
        }
        
        /// <summary>
        /// The chart series settings window hides while the main window is minimized and reappears
        /// when it is restored.
        /// </summary>
        private void MainWindow_StateChanged(Object sender, EventArgs e) {
            if(windowChartSeriesSetting != null) {
                if(WindowState == System.Windows.WindowState.Minimized) {
                    windowChartSeriesSetting.Visibility = Visibility.Hidden;
                } else {
                    windowChartSeriesSetting.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// The settings window stays topmost only while the main window is active.
        /// </summary>
        private void MainWindow_Deactivated(Object sender, EventArgs e) {
                        if(windowChartSeriesSetting != null) {
                windowChartSeriesSetting.Topmost = false;
            }
        }

        private void MainWindow_Activated(Object sender, EventArgs e) {
            if(windowChartSeriesSetting != null) {
                windowChartSeriesSetting.Topmost = true;
            }
        }

        void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e) {
            SetMaxScrollValues();
        }

        /// <summary>
        /// The settings are saved before SettingsToToolData, so the copied file carries the final
        /// window bounds. Each exception in that step is swallowed.
        /// </summary>
        void MainWindow_Closed(object sender, System.EventArgs e) {

            #region xmlWrite
            FormatList.WriteXml();
            #endregion

            Properties.Settings.Default.WindowLeft = (int)Left;
            Properties.Settings.Default.WindowTop = (int)Top;
            Properties.Settings.Default.WindowWidth = (int)this.Width;
            Properties.Settings.Default.WindowHeight = (int)Height;
            try {
                Properties.Settings.Default.Save();
                SettingsToToolData();
            } catch(Exception) { }

            // Global.boxList is the head of a linked list walked through next. Chart forms and
            // undocked result forms are closed here.
            for(Box box = Global.boxList; box != null; box = box.next) {
                if(box.boxType == BoxType.Chart) {
                    if(((ChartBox)box).form != null) {
                        ((ChartBox)box).form.Close();
                    }
                } else if(box.boxType == BoxType.btResult) {
                    if(((ResultBox)box).formUndock != null) {
                        ((ResultBox)box).formUndock.Close();
                    }
                }
            }
            if(startFrame != null) {
                startFrame.Close();
            }
            if(LabelSettingWindow != null) {
                LabelSettingWindow.Close();
            }
            if(windowChartSeriesSetting != null) {
                windowChartSeriesSetting.Close();
            }
            if(shareRegisterDlgWindow != null) {
                shareRegisterDlgWindow.Close();
            }
            // Unsaved changes go through SaveOnClear, and any error it raises is ignored.
            if(Global.fileChanged) {
                try {
                    SaveOnClear();
                } catch(Exception) { }
            }
        }
        #endregion

        void MainToolBarTray_SizeChanged(object sender, SizeChangedEventArgs e) {
            // The tray row and the top panel are kept 20 pixels taller than the tray's actual
            // height.
            if(!double.IsNaN(MainToolBarTray.ActualHeight)) {
                this.RowTooltray.Height = new GridLength(MainToolBarTray.ActualHeight + 20);
                this.ToolBarPanelTop.Height = MainToolBarTray.ActualHeight + 20;
            }
        }

        private void HScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            Tools.HScrollPosition = HScrollBar.Value;

            // Scrolling moves the calculator box left by a negative offset. The extra -6 matches
            // its starting position, so Value 100 gives left -106.
            Global.calculatorBox.left = (int)(-HScrollBar.Value - 6);
        }

        private void VScrollBar_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e) {
            Tools.VScrollPosition = VScrollBar.Value;

            Global.calculatorBox.top = (int)(-VScrollBar.Value - 6);
        }

        public void SetMaxScrollValues() {
            if(Global.calculatorBox != null) {
                // The vertical range is the box height minus the visible panel height minus 6; for
                // example 5000 and 600 give 4394. The horizontal range uses the window width plus
                // 20. Each Value is clamped before its Maximum is lowered.
                double nMax = Global.calculatorBox.height - HostMainPanel.ActualHeight - 6;
                VScrollBar.Value = Math.Min(nMax, VScrollBar.Value);
                VScrollBar.Maximum = nMax;

                nMax = Global.calculatorBox.width - this.Width + 20;
                HScrollBar.Value = Math.Min(nMax, HScrollBar.Value);
                HScrollBar.Maximum = nMax;
            }
        }

        // Dubbleclic at '?'

        public void DoubleClickHandler(MathBox mb, int mouseX, int mouseY) {
            Rect rect = new Rect();
            // Router fills rect with the bounds of the expression at the cursor.
            Router.SeekExpressionRect(mb.textGrid, mb.textGrid.actCol, mb.textGrid.actRow, ref rect);
            // The result window opens only for a non-empty expression whose left column is the
            // cursor column.
            if(rect.right > rect.left || rect.bottom > rect.top) {
                if(mb.textGrid.actCol == rect.left) {
                    OpenResultWindow(mb, rect, mouseX, mouseY);
                }
            }
        }

        // Dubbleclic at '?'
        private void OpenResultWindow(MathBox mb, Rect rect, int mouseX, int mouseY) {
            // A frame is drawn around the expression first. The modal dialog opens only when a
            // name is selected, placed below and to the right of the click: window origin plus
            // mouse position, with the toolbar height, one row and fixed gaps added.
            DrawList drawList = Error.DrawExpresionRect(mb.textGrid, mb.textGrid.actCol, mb.textGrid.actRow, "quantityFrame");
            mb.Refresh();

            string escName = "";
            if(mb.textGrid.SelectedEscName(ref escName)) {
                MathResult mr = new MathResult(mb, escName);
                mr.Locate(((int)Left + mouseX + 16), ((int)Top + (int)RowTooltray.Height.Value + mouseY + mb.RowHeight + 20));
                mr.ShowDialog();
            }
        }

        public void OpenCalculatorBox() {
            MathBox mathBox = new MathBox(0, 0);
            // The -6 offset matches the scroll handlers' formula at scroll position zero.
            mathBox.left = -6;
            mathBox.top = -6;
            mathBox.AddBox();
            mathBox.IsCalculatorBox = true;
            Global.calculatorBox = mathBox;
            // The grid is fixed at 250 by 250 cells, resized and measured before the main panel
            // limits are recalculated.
            mathBox.textGrid.originalCols = 250;
            mathBox.textGrid.originalRows = 250;
            mathBox.textGrid.colCount = 250;
            mathBox.textGrid.rowCount = 250;
            mathBox.textGrid.ResizeGrid();
            mathBox.SetSize();
            Tools.RefreshMaxPosition();
            Tools.MainPanelResized();
            mathBox.Refresh();
        }

        #region Initialize

        /// <summary>
        /// Shows a warning when fewer than 14 days remain, and shows a second message and closes
        /// the window once the expiry time has passed. When already expired, Days is negative, so
        /// both messages appear before Close.
        /// </summary>
        private void CheckExpire() {
            System.TimeSpan ts = Global.expire - DateTime.Now;
            if(ts.Days < 14) {
                MessageBox.Show("This sofware expire in " + ts.Days + " days\nDownload an update from www.vendor.example", "License alert");
            }
            if(Global.expire < DateTime.Now) {
                MessageBox.Show("This sofware is expired\nDownload an update from www.vendor.example", "License alert");
                this.Close();
            }
        }

        private void InitVersionCtrl() {
            // Plus requires every bit of its mask, while the feature checks below accept any
            // nonzero bit.
            bool isPlus = (Global.versionCtrl & VersionsControl.Plus) == VersionsControl.Plus;
            if(!isPlus) {
                this.MenuItemSaveAsDemo.Visibility = Visibility.Hidden;
                this.RibbonMenuItemMathPrefix.Visibility = Visibility.Hidden;
                this.RibbonMenuButtonPrefix.Visibility = Visibility.Hidden;
            }

            // Each feature flag shows or hides its menu item and ribbon button together.
            if((Global.versionCtrl & VersionsControl.ProgramBox) == 0) {
                MenuItemInsertProgramBox.Visibility = Visibility.Hidden;
                ButtonInsertProgramBox.Visibility = Visibility.Hidden;
            } else {
                MenuItemInsertProgramBox.Visibility = Visibility.Visible;
                ButtonInsertProgramBox.Visibility = Visibility.Visible;
            }

            if((Global.versionCtrl & VersionsControl.Slider) == 0) {
                MenuItemInsertSliderBox.Visibility = Visibility.Hidden;
                ButtonInsertSlider.Visibility = Visibility.Hidden;
            } else {
                MenuItemInsertSliderBox.Visibility = Visibility.Visible;
                ButtonInsertSlider.Visibility = Visibility.Visible;
            }

            if((Global.versionCtrl & VersionsControl.Labels) == 0) {
                ButtonInsertLabel.Visibility = Visibility.Hidden;
                MenuItemInsertLabel.Visibility = Visibility.Hidden;
            } else {
                ButtonInsertLabel.Visibility = Visibility.Visible;
                MenuItemInsertLabel.Visibility = Visibility.Visible;
            }

            // The result-format flag also controls the unit and format controls on the ribbon.
            if((Global.versionCtrl & VersionsControl.ResultFormat) != 0) {
                MenuItemQuantitiesTable.Visibility = Visibility.Visible;
                ButtonQuantitiesTable.Visibility = Visibility.Visible;
                MenuButtonResultLanguarge.Visibility = Visibility.Visible;
                TextBoxPreferUnit.Visibility = Visibility.Visible;
                TextBlockPreferUnit.Visibility = Visibility.Visible;
                TextBoxResultFormat.Visibility = Visibility.Visible;
                TextBlockResultFormat.Visibility = Visibility.Visible;
                SeparatorUnit.Visibility = Visibility.Visible;
                SeparatorResultFormat.Visibility = Visibility.Visible;
            } else {
                MenuItemQuantitiesTable.Visibility = Visibility.Hidden;
                ButtonQuantitiesTable.Visibility = Visibility.Hidden;
                MenuButtonResultLanguarge.Visibility = Visibility.Hidden;
                TextBoxPreferUnit.Visibility = Visibility.Hidden;
                TextBlockPreferUnit.Visibility = Visibility.Hidden;
                TextBoxResultFormat.Visibility = Visibility.Hidden;
                TextBlockResultFormat.Visibility = Visibility.Hidden;
                SeparatorUnit.Visibility = Visibility.Hidden;
                SeparatorResultFormat.Visibility = Visibility.Hidden;
            }

            if((Global.versionCtrl & VersionsControl.ShowToolBars) != 0) {
                MenuItemBoxesToolbars.Visibility = Visibility.Visible;
                ButtonShowToolsbars.Visibility = Visibility.Visible;
            } else {
                MenuItemBoxesToolbars.Visibility = Visibility.Hidden;
                ButtonShowToolsbars.Visibility = Visibility.Hidden;
            }

            if((Global.versionCtrl & VersionsControl.BigNumber) != 0) {
                MenuItemMathAccuracy128.Visibility = Visibility.Visible;
            } else {
                MenuItemMathAccuracy128.Visibility = Visibility.Hidden;
            }

            // UserAgent
            MenuItemMathAccuracy128.Visibility = Visibility.Hidden;
            Global.userAgent = "AlvaDex Calculator" + Global.userAgent;

            // Titeln
            this.MenuItemVersion.Visibility = Visibility.Hidden;
        }
        #endregion
   }
}
