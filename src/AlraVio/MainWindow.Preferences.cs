/*
 * Restores saved preferences into the main window and handles the menu and toolbar actions that
 * change them: screen-mode sizing, toolbar colors, hex mode, tool windows, printing and
 * text-format checkmarks. InitPreferences reads Settings.Default and pushes each value into shared
 * static state in Mode, DisplayTools and Global, and then into controls. Later click handlers
 * change that same state, update checkmarks and often write the value back to Settings.Default.
 * Tool windows use open and closed pairs: a click opens the window and disables its menu item and
 * button, and the matching Closed method re-enables them. InitCommands wires the debugger routed
 * commands.
 */
using AlraVio.Properties;
using System;
using System.Collections.ObjectModel;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using FontStyle = System.Drawing.FontStyle;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace AlraVio
{
    public sealed partial class MainWindow
    {
        #region "Startup"
        /// <summary>
        /// Copies the persisted settings into window geometry, the shared static state and the
        /// matching controls. Enum settings are stored as ints and cast back here, so the stored
        /// numbers must stay in step with the enum values. Several steps go through the same
        /// handlers a user click would run (the color clicks, the toolTipRegion setter,
        /// CheckScreenMode), so startup applies the same UI changes as those clicks.
        /// </summary>
        private void InitPreferences()
        {
            //StandardProperties
            Left = Settings.Default.WindowLeft;
            Top = Settings.Default.WindowTop;
            Width = Settings.Default.WindowWidth;
            Height = Settings.Default.WindowHeight;

            // A stored value outside the three handled trig modes matches no case, so no trig
            // button is switched on.
            Mode.triMode = (TriMode)Settings.Default.MathTriMode;
            switch (Mode.triMode)
            {
                case TriMode.degrees:
                    SetDegreeBtnOnCheck();
                    break;
                case TriMode.radian:
                    SetRadianBtnOnCheck();
                    break;
                case TriMode.gradian:
                    SetGradianBtnOnCheck();
                    break;
            }

            // The mode is set before the accuracy menu is refreshed, because
            // SetMathPrecisionRadioButton reads Mode.mathMode to pick the checked item.
            Mode.mathMode = (MathAccuracyMode)Settings.Default.MathAccuracy;
            Global.window.SetMathPrecisionRadioButton();

            // The restored display mode is also passed straight to SetDisplayModeButtonText. The
            // places values are assigned before the places combo is built and its text is set.
            DisplayTools.displayMode = (DisplayMode)Settings.Default.MathDisplayMode;
            DisplayTools.displaySubMode = (DisplaySubMode)Settings.Default.MathDisplaySubMode;
            SetDisplayModeButtonText(DisplayTools.displayMode);
            DisplayTools.fixPlaces = Settings.Default.MathFixPlace;
            DisplayTools.floatPlaces = Settings.Default.MathFloatPlace;
            InitMathPlacesCombo();
            Global.window.SetMathBoxPlacesComboText();

            RibbonMenuItemPrefixMicro.Header = "µ  (Micro)";

            Mode.autoCalcEnabled = Mode.autoCalcEnabled;
            // HexInteger drives both Mode.HexInt and the menu check, which
            // MenuItemHexAsInteger_Click later toggles together.
            Mode.HexInt = Settings.Default.HexInteger;
            MenuItemHexAsInteger.IsChecked = Mode.HexInt;

            Global.showGrid = Settings.Default.ShowGrid;
            MenuItemBoxesToolbars.IsChecked = Settings.Default.ToolbarsEnabled;

            // CheckScreenMode checks the matching screen-mode menu item and resizes toolbar icons,
            // combos and menu buttons for the restored mode.
            Mode.ScreenMode = (ScreenMode)Settings.Default.ScreenMode;
            CheckScreenMode();

            MenuItemBoxesToolbars.IsChecked = Settings.Default.ToolbarsVisible;
            Mode.ToolTrayView = (ToolTrayView)Settings.Default.ToolTrayView;

            // Each floating pad rectangle is rebuilt from a stored location and size and kept in
            // Global.
            Global.functionRect.Location = Settings.Default.FunctionPadLosition;
            Global.functionRect.Size = Settings.Default.FunctionPadSize;

            Global.numPadRect.Location = Settings.Default.NumberPadLocation;
            Global.numPadRect.Size = Settings.Default.NumberPadSize;

            Global.keyBoardRect.Location = Settings.Default.KeyboardLocation;
            Global.keyBoardRect.Size = Settings.Default.KeyboardSize;

            Global.symbolPadRect.Location = Settings.Default.SymbolPadLocation;
            Global.symbolPadRect.Size = Settings.Default.SymbolPadSize;

            // Assigning the property rather than the field runs SetToolTipRegion. That loads the
            // tooltip texts and falls back to English if an external file cannot be read.
            toolTipRegion = Settings.Default.ToolTipRegion;

            Global.keyboardMode = (KeyboardMode)Settings.Default.KeyboardRegion;

            // The math view and its font-size combo are both set from the same stored size.
            SetMathFontSize(Settings.Default.MathFontSize);
            SetMathBoxComboFontSize(Settings.Default.MathFontSize);

            Global.mathAnsiFontName = Settings.Default.AnsiFontName;
            // A System.Drawing font is built from the stored name at Global.mathFontSize.
            Global.ansiFont = new System.Drawing.Font(Settings.Default.AnsiFontName, Global.mathFontSize);

            // An already active math box gets its own clone of the font, so it does not share the
            // Font object held in Global.ansiFont. It is then redrawn.
            if (Global.actualMathBox != null)
            {
                Global.actualMathBox._fontName = Settings.Default.AnsiFontName;
                Global.actualMathBox.mbFont = (System.Drawing.Font)Global.ansiFont.Clone();
                Global.actualMathBox.Refresh();
            }

            SetMathBoxComboFontName(Global.mathAnsiFontName);

            // The stored color name is replayed through the click handlers with null arguments, so
            // those handlers must not use sender or e. An unrecognized name runs none of them.
            switch (Settings.Default.ToolbarColor)
            {
                case "White":
                    MenuItemColorWhite_Click(null, null);
                    break;

                case "Light":
                    MenuItemColorLight_Click(null, null);
                    break;

                case "Blue":
                    MenuItemColorBlue_Click(null, null);
                    break;
            }

            // Speech setup is best effort: any exception, such as one from an unavailable voice
            // name, is swallowed. Any assignment after the failing one is skipped.
            try
            {
                Speaker.speaker.Rate = Settings.Default.NarratorSpeed;
                Speaker.speaker.SelectVoice(Settings.Default.VoiceName);
                Speaker.VoiceFormat = (VoiceFormat)Settings.Default.CultureFormat;
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Shared font list for binding. LoadSystemFonts refills this same collection in place, so
        /// bound controls see the change through collection notifications.
        /// </summary>
        public ObservableCollection<FontFamily> SystemFonts
        {
            get
            {
                return _systemFonts;
            }
        }

        public void LoadSystemFonts()
        {
            _systemFonts.Clear();

            // Families are sorted by their ToString text before being added one by one.
            IOrderedEnumerable<FontFamily> fonts = Fonts.SystemFontFamilies.OrderBy(f => f.ToString());

            foreach (FontFamily font in fonts)
                _systemFonts.Add(font);
        }

        /// <summary>
        /// Returns keyboard focus to the current box. A text box takes priority over a math box,
        /// and a math box over a selected chart. Only the first candidate present is tried, so if
        /// it cannot take focus, nothing else gets it.
        /// </summary>
        public void ResetFocus()
        {
            if (Global.actualTextBox != null)
            {
                if (Global.actualTextBox.CanFocus)
                {
                    Global.actualTextBox.Focus();
                }
            }
            else if (Global.actualMathBox != null)
            {
                if (Global.actualMathBox.CanFocus)
                {
                    Global.actualMathBox.Focus();
                    // The math box caret is switched on together with the focus, so the user sees
                    // where typing goes.
                    Global.actualMathBox.IsCursorVisible = true;
                }
            }
            else if (Global.IsChartBoxSelected)
            {
                if (Global.actualChart.CanFocus)
                {
                    Global.actualChart.Focus();
                }
            }
        }

        /// <summary>
        /// Writes the current page to reopenFileName, but only when there is content.
        /// FileMode.Create creates the file or truncates an existing one, so its previous contents
        /// are replaced. Any save or I/O error is shown to the user and not rethrown.
        /// </summary>
        public void SaveOnClear()
        {
            if (Global.IsContent)
            {
                string FileName = reopenFileName;

                try
                {
                    using (FileStream fs = new FileStream(FileName, FileMode.Create))
                    {
                        Store.SaveFile(fs);
                        fs.Close();
                    }
                }
                catch (Exception ex)
                {
                    Tools.ShowMessage("Save file error", ex.Message);
                }
            }
        }

        public void ClearActualBlock()
        {
            CommandDeleteSelection_Execute(null, null);
        }

        /// <summary>
        /// Toggles grid drawing and redraws the calculator box so the change shows at once.
        /// </summary>
        private void ShowMathGrid_Click(object sender, RoutedEventArgs e)
        {
            Global.showGrid = !Global.showGrid;

            Global.calculatorBox.Refresh();
        }

        /// <summary>
        /// The border flag lives only in Settings.Default; RefreshBoxList redraws the boxes after
        /// the flip.
        /// </summary>
        private void ShowBorders_Click(object sender, RoutedEventArgs e)
        {
            Settings.Default.ShowBorders = !Settings.Default.ShowBorders;
            RefreshBoxList();
        }

        /// <summary>
        /// Disabling both the menu item and the toolbar button keeps a second function window from
        /// being opened until ClosedFunctionWindow re-enables them.
        /// </summary>
        private void FunctionWindow_Click(object sender, RoutedEventArgs e)
        {
            OpenFunctionWindow();

            ButtonFunctionPanel.IsEnabled = false;
            MenuItemFunctionPanel.IsEnabled = false;
        }

        /// <summary>
        /// Called when the function window closes: drops the window reference and re-enables both
        /// entry points.
        /// </summary>
        public void ClosedFunctionWindow()
        {
            functionWindow = null;

            ButtonFunctionPanel.IsEnabled = true;
            MenuItemFunctionPanel.IsEnabled = true;
        }

        /// <summary>
        /// Same open-and-disable pattern as the function window, paired with ClosedVirtualKeyboard.
        /// </summary>
        private void VirtualKeyboard_Click(object sender, RoutedEventArgs e)
        {
            OpenVirtualKeyboard();

            MenuItemVirtualKeyboard.IsEnabled = false;
            ButtonVirtualKeyboard.IsEnabled = false;
        }

        public void ClosedVirtualKeyboard()
        {
            virtualKeyboard = null;

            MenuItemVirtualKeyboard.IsEnabled = true;
            ButtonVirtualKeyboard.IsEnabled = true;
        }

        /// <summary>
        /// Paired with ClosedQuantitiesTable, which clears quantitiesTable and re-enables these
        /// controls.
        /// </summary>
        private void QuantitiesTable_Click(object sender, RoutedEventArgs e)
        {
            OpenQuantitiesTable();

            MenuItemQuantitiesTable.IsEnabled = false;
            ButtonQuantitiesTable.IsEnabled = false;
        }

        public void ClosedQuantitiesTable()
        {
            quantitiesTable = null;

            MenuItemQuantitiesTable.IsEnabled = true;
            ButtonQuantitiesTable.IsEnabled = true;
        }

        private void SymbolWindow_Click(object sender, RoutedEventArgs e)
        {
            OpenSymbolPad();

            MenuItemSymbolPad.IsEnabled = false;
            ButtonSymbolPad.IsEnabled = false;
        }

        /// <summary>
        /// Only re-enables the symbol pad entry points; no field is cleared here.
        /// </summary>
        public void ClosedSymbolPad()
        {
            MenuItemSymbolPad.IsEnabled = true;
            ButtonSymbolPad.IsEnabled = true;
        }

        private void NumberKeypad_Click(object sender, RoutedEventArgs e)
        {
            OpenNumberPad();

            MenuItemNumberPad.IsEnabled = false;
            ButtonNumberPad.IsEnabled = false;
        }

        /// <summary>
        /// Only re-enables the number pad entry points; no field is cleared here.
        /// </summary>
        public void ClosedNumberPad()
        {
            MenuItemNumberPad.IsEnabled = true;
            ButtonNumberPad.IsEnabled = true;
        }

        private void ScreenModeMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // The clicked item carries its own ScreenMode, so this one handler serves every
            // screen-mode entry.
            Mode.ScreenMode = (sender as ScreenModeMenuItem).ScreenMode;
            CheckScreenMode();
        }

        /// <summary>
        /// Brings the screen-mode menu and every toolbar in MainToolBarTray in line with
        /// Mode.ScreenMode. The matching mode item is checked and the others unchecked. Button and
        /// radio-button images take IconWidth by IconHeight, combo boxes and menu buttons take
        /// ComboBoxHeight, and each toolbar takes ToolBarFontSize.
        /// </summary>
        public void CheckScreenMode()
        {
            foreach (object item in MenuItemScreenModes.Items)
            {
                if (item is ScreenModeMenuItem)
                {
                    (item as ScreenModeMenuItem).IsChecked = (item as ScreenModeMenuItem).ScreenMode == Mode.ScreenMode;
                }
            }

            foreach (var item in MainToolBarTray.ToolBars)
            {
                foreach (var tbitem in (item as ToolBar).Items)
                {
                    if (tbitem is Button)
                    {
                        // A button holds either a single image or a StackPanel. In a panel, only
                        // the Image children are resized, so other children keep their size.
                        if ((tbitem as Button).Content is Image)
                        {
                            ((tbitem as Button).Content as Image).Width = IconWidth;
                            ((tbitem as Button).Content as Image).Height = IconHeight;
                        }
                        else if ((tbitem as Button).Content is StackPanel)
                        {
                            foreach (var img in ((tbitem as Button).Content as StackPanel).Children)
                            {
                                if (img is Image)
                                {
                                    (img as Image).Width = IconWidth;
                                    (img as Image).Height = IconHeight;
                                }
                            }
                        }
                    }
                    else if (tbitem is RadioButton)
                    {
                        if ((tbitem as RadioButton).Content is Image)
                        {
                            ((tbitem as RadioButton).Content as Image).Width = IconWidth;
                            ((tbitem as RadioButton).Content as Image).Height = IconHeight;
                        }
                    }
                    else if (tbitem is ComboBox)
                    {
                        (tbitem as ComboBox).Height = ComboBoxHeight;
                    }
                    else if (tbitem is RibbonMenuButton)
                    {
                        (tbitem as RibbonMenuButton).Height = ComboBoxHeight;
                        // Each mode widens only the display-mode menu button: 60 for the default,
                        // 68 for Medium and 76 for Large. All menu buttons are nudged down by a
                        // top margin with an equal negative bottom margin; Large uses top 2 and
                        // bottom -2, so the buttons shift without taking more layout height.
                        switch (Mode.ScreenMode)
                        {
                            case ScreenMode.Medium:
                                if ((tbitem as RibbonMenuButton).Name == "RibbonMenuDisplayMode")
                                {
                                    (tbitem as RibbonMenuButton).Width = 68;
                                }
                                (tbitem as RibbonMenuButton).Margin = new Thickness(0, 1, 0, -1);
                                break;

                            case ScreenMode.Large:
                                if ((tbitem as RibbonMenuButton).Name == "RibbonMenuDisplayMode")
                                {
                                    (tbitem as RibbonMenuButton).Width = 76;
                                }
                                (tbitem as RibbonMenuButton).Margin = new Thickness(0, 2, 0, -2);
                                break;

                            // Any screen mode other than Medium or Large lands here.
                            default:
                                if ((tbitem as RibbonMenuButton).Name == "RibbonMenuDisplayMode")
                                {
                                    (tbitem as RibbonMenuButton).Width = 60;
                                }
                                (tbitem as RibbonMenuButton).Margin = new Thickness(0, 0, 0, 0);
                                break;
                        }
                    }
                }
                (item as ToolBar).FontSize = ToolBarFontSize;
            }
        }

        /// <summary>
        /// Flips toolbar visibility, persists it, and keeps the menu item and toolbar button checks
        /// identical.
        /// </summary>
        private void ShowBoxesToolbars_Click(object sender, RoutedEventArgs e)
        {
            Global.ToolbarsVisible = !Global.ToolbarsVisible;
            Settings.Default.ToolbarsVisible = Global.ToolbarsVisible;
            MenuItemBoxesToolbars.IsChecked = Global.ToolbarsVisible;
            ButtonShowToolsbars.IsChecked = Global.ToolbarsVisible;
        }

        private void NewMicrophoneBox_Click(object sender, RoutedEventArgs e)
        {
            WindowTools.NewMicrophoneBox();
        }

        /// <summary>
        /// White theme: one solid color for the top panel, menu and tray, also kept in
        /// UniBackgroundColor. The name saved in ToolbarColor is the one InitPreferences replays at
        /// startup.
        /// </summary>
        private void MenuItemColorWhite_Click(object sender, RoutedEventArgs e)
        {
            ToolBarPanelTop.Background = new SolidColorBrush(toolBarSolidWhite);
            MainMenu.Background = new SolidColorBrush(toolBarSolidWhite);
            MainToolBarTray.Background = new SolidColorBrush(toolBarSolidWhite);
            UniBackgroundColor = new SolidColorBrush(toolBarSolidWhite);

            Settings.Default.ToolbarColor = "White";
            SetColorCheckmark("White");
            // Each theme sets its own gray for toolbar borders: 220 per channel here, 212 for
            // Light and 192 for Blue.
            ToolBarBordercolor(Color.FromRgb(220, 220, 220));
        }

        private void MenuItemColorLight_Click(object sender, RoutedEventArgs e)
        {
            ToolBarPanelTop.Background = new SolidColorBrush(OldWhiteSolidColor);
            MainMenu.Background = new SolidColorBrush(OldWhiteSolidColor);
            MainToolBarTray.Background = new SolidColorBrush(OldWhiteSolidColor);
            UniBackgroundColor = new SolidColorBrush(OldWhiteSolidColor);

            Settings.Default.ToolbarColor = "Light";
            SetColorCheckmark("Light");
            ToolBarBordercolor(Color.FromRgb(212, 212, 212));
        }

        /// <summary>
        /// The Blue theme differs from the others: the top panel and the menu take two separate
        /// solid colors, while the tray uses the shared gradient brush.
        /// </summary>
        private void MenuItemColorBlue_Click(object sender, RoutedEventArgs e)
        {
            ToolBarPanelTop.Background = new SolidColorBrush(toolBarEndColor);
            MainMenu.Background = new SolidColorBrush(toolBarStartColor);
            MainToolBarTray.Background = BlueGradientColorBrush;
            UniBackgroundColor = BlueGradientColorBrush;

            Settings.Default.ToolbarColor = "Blue";
            SetColorCheckmark("Blue");
            ToolBarBordercolor(Color.FromRgb(192, 192, 192));
        }

        /// <summary>
        /// Exactly one color item ends up checked when s is White, Light or Blue; any other string
        /// unchecks all three.
        /// </summary>
        private void SetColorCheckmark(string s)
        {
            MenuItemColorWhite.IsChecked = (s == "White");
            MenuItemColorLight.IsChecked = (s == "Light");
            MenuItemColorBlue.IsChecked = (s == "Blue");
        }

        /// <summary>
        /// Each toolbar gets its own new brush of the given color.
        /// </summary>
        private void ToolBarBordercolor(Color col)
        {
            foreach (var item in MainToolBarTray.ToolBars)
            {
                if (item is ToolBar)
                {
                    (item as ToolBar).BorderBrush = new SolidColorBrush(col);
                }
            }
        }

        public void SuperScript_Click(object sender, RoutedEventArgs e)
        {
            SetSuperScrip(sender, e);
        }

        /// <summary>
        /// Static, reaching the window through Global.window. The toolbar button is unchecked at
        /// once, so it acts as a push button, and focus is handed back before MathSuperSubClick
        /// acts. With no math box, only the button and the focus change.
        /// </summary>
        public static void SetSuperScrip(object sender, RoutedEventArgs e)
        {
            MathBox mb = GetMathBox();
            Global.window.ButtonSuperScript.IsChecked = false;
            Global.window.ResetFocus();

            if (mb != null)
            {
                MathSuperSubClick(CharFlagSet.Super);
                mb.Refresh();
            }
        }

        public void SubScript_Click(object sender, RoutedEventArgs e)
        {
            SetSubScript(sender, e);
        }

        /// <summary>
        /// Mirror of SetSuperScrip, applying CharFlagSet.Sub.
        /// </summary>
        public static void SetSubScript(object sender, RoutedEventArgs e)
        {
            MathBox mb = GetMathBox();
            Global.window.ResetFocus();
            Global.window.ButtonSubScript.IsChecked = false;

            if (mb != null)
            {
                MathSuperSubClick(CharFlagSet.Sub);
                mb.Refresh();
            }
        }

        /// <summary>
        /// Syncs the text-box toolbar toggles from a font style mask. For example, Bold | Underline
        /// checks bold and underline and clears italic and strike-through. Runs only when a text
        /// box is selected and its toolBar field is set.
        /// </summary>
        public static void SetEditPanelState(string name, float size, FontStyle style, HorizontalAlignment align, bool av)
        {
            if (Global.IsTextBoxSelected && Global.actualEditBox.toolBar != null)
            {
                Global.actualEditBox.ToolBar.buttonBold.IsChecked = (style & System.Drawing.FontStyle.Bold) != 0;
                Global.actualEditBox.ToolBar.buttonItalic.IsChecked = (style & System.Drawing.FontStyle.Italic) != 0;
                Global.actualEditBox.ToolBar.buttonUnderline.IsChecked = (style & System.Drawing.FontStyle.Underline) != 0;
                Global.actualEditBox.ToolBar.buttonStrikeThrough.IsChecked = (style & System.Drawing.FontStyle.Strikeout) != 0;
            }
        }

        /// <summary>
        /// These checkmark setters test only IsTextBoxSelected before touching the edit box
        /// toolbar.
        /// </summary>
        public static void SetBoldCheckmark(bool b)
        {
            if (Global.IsTextBoxSelected)
            {
                Global.actualEditBox.ToolBar.buttonBold.IsChecked = b;
            }
        }

        private static void SetItalicCheckmark(bool b)
        {
            if (Global.IsTextBoxSelected)
            {
                Global.actualEditBox.ToolBar.buttonItalic.IsChecked = b;
            }
        }

        private static void SetUnderlineCheckmark(bool b)
        {
            if (Global.IsTextBoxSelected)
            {
                Global.actualEditBox.ToolBar.buttonUnderline.IsChecked = b;
            }
        }

        public static void SetStrikeThroughCheckmark(bool b)
        {
            if (Global.IsTextBoxSelected)
            {
                Global.actualEditBox.ToolBar.buttonStrikeThrough.IsChecked = b;
            }
        }

        /// <summary>
        /// A positive character offset means superscript and a negative one subscript; zero clears
        /// both buttons.
        /// </summary>
        public static void SetScriptCheckmark(RichTextBoxPrintCtrl tb)
        {
            if (Global.IsTextBoxSelected)
            {
                Global.actualEditBox.ToolBar.buttonSuperScript.IsChecked = tb.SelectionCharOffset > 0;
                Global.actualEditBox.ToolBar.buttonSubScript.IsChecked = tb.SelectionCharOffset < 0;
            }
        }

        /// <summary>
        /// Toggles the page lock and swaps the lock icon. Two Image objects are built because a WPF
        /// element can have only one parent, and the button and the menu icon each need one. Only
        /// the button image is sized to the icon size.
        /// </summary>
        private void PageLock_Click(object sender, RoutedEventArgs e)
        {
            Image lockImage = new Image();
            Image lockImage2 = new Image();
            if (Global.IsPageLocked)
            {
                Global.IsPageLocked = false;
                lockImage.Source = new BitmapImage(new Uri("Resources/lock_open.png", UriKind.Relative));
                lockImage2.Source = new BitmapImage(new Uri("Resources/lock_open.png", UriKind.Relative));
            }
            else
            {
                Global.IsPageLocked = true;
                lockImage.Source = new BitmapImage(new Uri("Resources/lock.png", UriKind.Relative));
                lockImage2.Source = new BitmapImage(new Uri("Resources/lock.png", UriKind.Relative));
            }

            lockImage.Width = IconWidth;
            lockImage.Height = IconHeight;
            ButtonLock.Content = lockImage;
            MenuItemLockPage.Icon = lockImage2;
        }

        /// <summary>
        /// Only None and OnEqual change the checks; any other value leaves both as they are.
        /// </summary>
        public void SetAutoCalcCheckmark(AutoCalc ac)
        {
            switch (ac)
            {
                case AutoCalc.None:
                    MenuItemAutocalc.IsChecked = false;
                    ButtonAutocalc.IsChecked = false;
                    break;

                case AutoCalc.OnEqual:
                    MenuItemAutocalc.IsChecked = true;
                    ButtonAutocalc.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// All four keyboard checks are cleared first, so at most one stays checked; an unlisted
        /// mode leaves none checked.
        /// </summary>
        public void SetKeyboardRegionCheckark(KeyboardMode km)
        {
            MenuKeyboardEnglish.IsChecked = false;
            MenuKeyboardGerman.IsChecked = false;
            MenuKeyboardItalian.IsChecked = false;
            MenuKeyboardPortoguese.IsChecked = false;

            switch (km)
            {
                case KeyboardMode.kmUS:
                    MenuKeyboardEnglish.IsChecked = true;
                    break;

                case KeyboardMode.kmDE:
                    MenuKeyboardGerman.IsChecked = true;
                    break;

                case KeyboardMode.kmIT:
                    MenuKeyboardItalian.IsChecked = true;
                    break;

                case KeyboardMode.kmBRA:
                    MenuKeyboardPortoguese.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Shows the print dialog seeded with a clone of the remembered printer settings. Whatever
        /// the dialog result, its settings become the remembered ones, and page settings are taken
        /// from them only while none are stored. Printing happens only on OK, after
        /// InitWorkSheetDocument prepares the document.
        /// </summary>
        private void PrintWorksheet_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.PrintDialog pd = new System.Windows.Forms.PrintDialog();
            PrintDocument pDoc = new PrintDocument();

            if (defaultPrinterSettings != null)
            {
                pd.PrinterSettings = (PrinterSettings)defaultPrinterSettings.Clone();
            }

            System.Windows.Forms.DialogResult dr = pd.ShowDialog();
            defaultPrinterSettings = pd.PrinterSettings;
            if (defaultPageSettings == null) defaultPageSettings = pd.PrinterSettings.DefaultPageSettings;

            if (dr == System.Windows.Forms.DialogResult.OK)
            {
                pDoc.PrinterSettings = pd.PrinterSettings;
                PrintTools.InitWorkSheetDocument(ref pDoc);
                pDoc.Print();
            }
        }

        /// <summary>
        /// Builds the worksheet document with the remembered printer settings and shows it in a
        /// modal preview whose tool strip ChangeToolBar replaces.
        /// </summary>
        private void PreviewWorksheet_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.PrintPreviewDialog previewDialog = new System.Windows.Forms.PrintPreviewDialog();
            PrintDocument pDoc = new PrintDocument();

            if (defaultPrinterSettings != null)
                pDoc.PrinterSettings = defaultPrinterSettings;

            PrintTools.InitWorkSheetDocument(ref pDoc);

            previewDialog.TopLevel = true;
            ChangeToolBar(previewDialog);
            previewDialog.Document = pDoc;
            previewDialog.ShowDialog();
        }

        /// <summary>
        /// Finds the preview's built-in tool strip by the name toolStrip1, searching nested
        /// controls, and removes it. A toolbar with one flat Print button takes its place, and that
        /// button routes to PrintWorksheet_Click, so printing from the preview goes through the
        /// normal print dialog.
        /// </summary>
        private void ChangeToolBar(System.Windows.Forms.PrintPreviewDialog previewDialog)
        {
            System.Windows.Forms.Control[] c = previewDialog.Controls.Find("toolStrip1", true);
            previewDialog.Controls.Remove(c[0]);

            System.Windows.Forms.ToolBar tb = new System.Windows.Forms.ToolBar();
            previewDialog.Controls.Add(tb);

            System.Windows.Forms.Button pb = new System.Windows.Forms.Button();
            tb.Controls.Add(pb);
            pb.Text = "Print";
            pb.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            pb.Left = 4;
            pb.Top = 4;
            pb.Height = 30;
            pb.Width = 80;
            pb.ForeColor = System.Drawing.Color.Gray;
            pb.Click += new EventHandler(PreviewPrint_Click);
        }

        /// <summary>
        /// Passes a null RoutedEventArgs; PrintWorksheet_Click reads neither of its arguments.
        /// </summary>
        private void PreviewPrint_Click(object sender, EventArgs e)
        {
            PrintWorksheet_Click(sender, null);
        }

        /// <summary>
        /// Runs page setup on a freshly initialized worksheet document. The chosen printer and page
        /// settings are remembered whatever the dialog result, and print and preview reuse them.
        /// </summary>
        private void PageSetup_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.PageSetupDialog pd = new System.Windows.Forms.PageSetupDialog();
            PrintDocument pDoc = new PrintDocument();
            PrintTools.InitWorkSheetDocument(ref pDoc);

            if (defaultPrinterSettings != null) pDoc.PrinterSettings = defaultPrinterSettings;
            pd.Document = pDoc;
            pd.ShowDialog();
            defaultPrinterSettings = pd.PrinterSettings;
            defaultPageSettings = pd.Document.DefaultPageSettings;
        }

        private void MenuItemMainToolbarVision_Click(object sender, RoutedEventArgs e)
        {
            Mode.ToolTrayView = (sender as ToolBoxVisionMenuItem).ToolTrayView;
        }

        private void MenuItemAbout_Click(object sender, RoutedEventArgs e)
        {
            ShowStartPage();
        }
                
        private void MenuItemActivation_Click(object sender, RoutedEventArgs e)
        {
            shareRegisterDlgWindow = new WindowHelp();
            shareRegisterDlgWindow.Show();
        }

        private void MenuItemWriteToolTip_Click(object sender, RoutedEventArgs e)
        {
            XmlToolTips.WriteDefaultFile();
        }

        /// <summary>
        /// Each version menu handler sets Global.versionCtrl, reapplies it through InitVersionCtrl,
        /// then updates the checks.
        /// </summary>
        private void MenuItemDesign_Click_1(object sender, RoutedEventArgs e)
        {
            Global.versionCtrl = VersionsControl.Design;
            InitVersionCtrl();
            SetVersionCheckMarks();
        }

        private void MenuItemPublic_Click_1(object sender, RoutedEventArgs e)
        {
            Global.versionCtrl = VersionsControl.Plus;
            InitVersionCtrl();
            SetVersionCheckMarks();
        }

        private void MenuItemFreeWare_Click_1(object sender, RoutedEventArgs e)
        {
            Global.versionCtrl = VersionsControl.Free;
            InitVersionCtrl();
            SetVersionCheckMarks();
        }

        private void MenuItemFreeRegisted_Click_1(object sender, RoutedEventArgs e)
        {
            Global.versionCtrl = VersionsControl.Registered;
            InitVersionCtrl();
            SetVersionCheckMarks();
        }

        /// <summary>
        /// Clears all four version checks, then checks the one for the current value; an unlisted
        /// value leaves none checked.
        /// </summary>
        private void SetVersionCheckMarks()
        {
            MenuItemDesign.IsChecked = false;
            MenuItemPublic.IsChecked = false;
            MenuItemFreeWare.IsChecked = false;
            MenuItemFreeRegisted.IsChecked = false;

            switch (Global.versionCtrl)
            {
                case VersionsControl.Free:
                    MenuItemFreeWare.IsChecked = true;
                    break;

                case VersionsControl.Registered:
                    MenuItemFreeRegisted.IsChecked = true;
                    break;

                case VersionsControl.Plus:
                    MenuItemPublic.IsChecked = true;
                    break;

                case VersionsControl.Design:
                    MenuItemDesign.IsChecked = true;
                    break;
            }
        }

        /// <summary>
        /// Toggles hex-as-integer mode, keeps the menu check in step, and persists the new value.
        /// </summary>
        private void MenuItemHexAsInteger_Click(object sender, RoutedEventArgs e)
        {
            if (Mode.HexInt)
            {
                Mode.HexInt = false;
                MenuItemHexAsInteger.IsChecked = false;
            }
            else
            {
                Mode.HexInt = true;
                MenuItemHexAsInteger.IsChecked = true;
            }
            Settings.Default.HexInteger = Mode.HexInt;
        }

        public void SetLabelTransparentCheckMark(bool v)
        {
        }

        public void LabelReferenceToTextBox(LabelBox lb)
        {
        }

        public void SetChartShowLegendCheckMark(bool b)
        {
        }

        public void SetChartShow3DCheckMark(bool b)
        {
        }

        public void SetChartShowAxisCheckMark(bool b)
        {
        }

        public void SetChartShowLabelCheckMark(bool b)
        {
        }

        public void MenuItemChartSetCheckMark(ChartBackgroundStyle bs)
        {
        }

        public void EnableButtonChartBackground(bool b)
        {
        }

        public static void SetEditPanelAlignCheck(HorizontalAlignment align)
        {
        }

        public void SetRibbonCheckboxImageMaintainRatio(bool b)
        {
        }

        public void SetRibbonCheckboxImageOriginalSize(bool b)
        {
        }

        public void SetUnitEditorText(string s)
        {
        }

        public bool IsTextButtonEnabled
        {
            set
            {
            }
        }

        #region "Debugger Commands"
        /// <summary>
        /// Registers each debugger routed command with its CanExecute and Executed handlers on the
        /// window's CommandBindings, so commands raised from elements inside the window reach these
        /// handlers. Each binding is also kept in a field.
        /// </summary>
        private void InitCommands()
        {
            // debugger open binding
            bindingDebuggerOpen = new CommandBinding(RoutingCommandDebuggerOpen);
            bindingDebuggerOpen.CanExecute += CommandDebuggerOpen_CanExecute;
            bindingDebuggerOpen.Executed += CommandDebuggerOpen_Execute;
            CommandBindings.Add(bindingDebuggerOpen);

            // debugger close binding
            bindingDebuggerClose = new CommandBinding(RoutingCommandDebuggerClose);
            bindingDebuggerClose.CanExecute += CommandDebuggerClose_CanExecute;
            bindingDebuggerClose.Executed += CommandDebuggerClose_Execute;
            CommandBindings.Add(bindingDebuggerClose);

            // debugger step over binding
            bindingDebuggerStepOver = new CommandBinding(RoutingCommandDebuggerStepOver);
            bindingDebuggerStepOver.CanExecute += CommandDebuggerStepOver_CanExecute;
            bindingDebuggerStepOver.Executed += CommandDebuggerStepOver_Execute;
            CommandBindings.Add(bindingDebuggerStepOver);

            // debugger step into binding
            bindingDebuggerStepInto = new CommandBinding(RoutingCommandDebuggerStepInto);
            bindingDebuggerStepInto.CanExecute += CommandDebuggerStepInto_CanExecute;
            bindingDebuggerStepInto.Executed += CommandDebuggerStepInto_Execute;
            CommandBindings.Add(bindingDebuggerStepInto);

            // debugger ignore breakpoint binding
            bindingDebuggerIgnoreBreak = new CommandBinding(RoutingCommandDebuggerIgnoreBreak);
            bindingDebuggerIgnoreBreak.CanExecute += CommandDebuggerIgnoreBreak_CanExecute;
            bindingDebuggerIgnoreBreak.Executed += CommandDebuggerIgnoreBreak_Execute;
            CommandBindings.Add(bindingDebuggerIgnoreBreak);

            // debugger run binding
            bindingDebuggerRun = new CommandBinding(RoutingCommandDebuggerRun);
            bindingDebuggerRun.CanExecute += CommandDebuggerRun_CanExecute;
            bindingDebuggerRun.Executed += CommandDebuggerRun_Execute;
            CommandBindings.Add(bindingDebuggerRun);
        }
        #endregion
    }
}
