/*
 * Handles the main window's commands and ribbon controls for calculating and for math box
 * settings. Calculate first deletes old results, then runs route, grid scan, parse and calculation
 * in that order, each only after the one before succeeded. Clear all frees every box and resets
 * the shared current-box references. The font, size, angle mode, display mode, digit places and
 * prefix handlers write the choice to the current math box (the calculator box in calculator mode
 * for fonts), to the global default, and in most cases to the saved settings. Prefix selection
 * keeps checked ribbon items and two box fields in step.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Interop;
using System.Drawing;
using System.Windows.Forms;
using System.Speech.Synthesis;

namespace AlraVio
{
    // this part of mainwindow contains all Execute, Click & CanExecute events
    public sealed partial class MainWindow : Window, IDisposable
    {

        #region Commands & Executes

        public void CommandCalculator_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            // Calculation is offered only while a box list exists.
            e.CanExecute = (Global.boxList != null);
        }
        public void CommandCalculator_Execute(object sender, ExecutedRoutedEventArgs e) {
            if (CalcTools.bgWorker != null) return;     // a calculation is still running
            MathBox calcBox = Global.actualMathBox;
            EditBox editBox = Global.actualEditBox;
            Parser parser = new Parser();

            Error.ClearError();
            statusText = "";
            // A call without sender counts as automatic calculation, which also keeps the error
            // beep and error position below silent.
            Mode.autoCalcActiv = (sender == null);
            // Old results go first, so a failed run leaves no stale answers on the sheet.
            CommandDeleteResults_Execute(sender, e);

            // Each step runs only if the one before succeeded: route, then grid scan, then parse,
            // then calculation.
            if (Router.MakeRoute()) {
                if (form.scanner.ScannGrid()) {
                    if (parser.ExecParser()) {
                        // The alternate term mode is switched off before every calculation.
                        CalcTools.alternateTermMode = false;
                        CalcTools.Calculate();
                    }
                } else {
                    // manual calcBox only
                    if (sender != null) {
                        statusText = Error.GetErrorMsg() + "\r";
                        System.Console.Beep();
                        Error.ShowErrorPosition();
                    }
                } // end of each scannGrid
            } else {
                if (sender != null) {
                    statusText = Error.GetErrorMsg() + "\r";
                    System.Console.Beep();
                    Error.ShowErrorPosition();
                }
            }   // end of each mathroute

            // Without an error, focus returns to the sheet and a pending warning replaces the
            // cleared status text.
            if (!Error.IsError()) {
                ResetFocus();
                if (Warning.IsMessage)
                    statusText = Warning.text;
            }

            // The box list is refreshed whatever the outcome.
            form.RefreshBoxList();

        }   // end of CommandCalculator_Execute


        #endregion

        #region ClearAll

        /// <summary>
        /// Binds F6 to Clear all and adds the binding to the window.
        /// </summary>
        private void InitCommandClearAll() {
            // startpage on / off
            CommandClearAll.InputGestures.Add(KeyGestureF6);
            bindingClearAll = new CommandBinding(CommandClearAll);
            bindingClearAll.CanExecute +=
                new CanExecuteRoutedEventHandler(CommandClearAll_CanExecute);
            bindingClearAll.Executed +=
                new ExecutedRoutedEventHandler(CommandClearAll_Execute);
            this.CommandBindings.Add(bindingClearAll);
        }

        private void CommandClearAll_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        private void RibbonClearAll_Click(object sender, RoutedEventArgs e) {
            CommandClearAll_Execute(sender, null);
        }

        public void CommandClearAll_Execute(object sender, ExecutedRoutedEventArgs e) {
            // While the start page is shown, Clear all only hides it and keeps the work sheet.
            if (this.IsStartPageVisible)
                HideStartPage();
            else {
                ExecuteClearAll(true);
                // In calculator mode a new calculator box is opened on the emptied sheet.
                if (AlraVio.Properties.Settings.Default.IsCalculator)
                    OpenCalculatorBox();
                Undo.Reset();
            }
        }

        public void ExecuteClearAll(bool save) {
            Box tmpPre;
            Box tmpNxt = Global.boxList;
            if (save) {
                // SaveOnClear runs before any box is freed.
                SaveOnClear();
            }
            while (tmpNxt != null) {
                tmpPre = tmpNxt;
                // The next box is read before FreeBox, since the current one is freed in that
                // step.
                tmpNxt = tmpNxt.next;
                tmpPre.FreeBox();
                tmpPre = null;
            }

            Title = form.appName;
            fileName = "";
            // Every reference to a current box is cleared, so none of them points at a freed box.
            Global.actualEditBox = null;
            Global.actualMathBox = null;
            Global.actualChartBox = null;
            Global.actualImageBox = null;
            Global.actualLabelBox = null;
            Global.actualProgramBox = null;
            Global.actualResultBox = null;
            Global.mainPanel.AutoScrollPosition = new System.Drawing.Point(-6, -6);
            Global.boxList = null;
            Tools.RefreshScrollBars();
            Global.calculatorBox = null;
            Global.IsDemoFile = false;
            // Local formats and the undo history go with the boxes.
            FormatList.ClearFormatList("Local");
            Undo.Reset();
            
        }

        #endregion

        #region ResetAll

        private void InitCommandReset() {
            // Binds F7 to Delete results; Calculate also calls the same handler first.
            CommandDeleteResults.InputGestures.Add(KeyGestureF7);
            bindingDeleteResults = new CommandBinding(CommandDeleteResults);
            bindingDeleteResults.CanExecute +=
                new CanExecuteRoutedEventHandler(CommandDeleteResults_CanExecute);
            bindingDeleteResults.Executed +=
                new ExecutedRoutedEventHandler(CommandDeleteResults_Execute);
            this.CommandBindings.Add(bindingDeleteResults);
        }

        public void CommandDeleteResults_CanExecute(object sender, CanExecuteRoutedEventArgs e) {
            e.CanExecute = true;
        }

        public void CommandDeleteResults_Execute(object sender, ExecutedRoutedEventArgs e) {
            
            // The term list of the grid is freed before the boxes are walked.
            ListTools.gridList.FreeTermList();

            Box box = Global.boxList;
            while (box != null) {
                Box nextBox = box;
                // The next box is taken before a result box may be freed.
                box = box.next;
                if (nextBox.boxType == BoxType.btResult) {
                    ResultBox resBox = nextBox as ResultBox;
                    // A result box is freed unless it is undocked and its IsPreserve is set.
                    if (resBox.formUndock == null || !resBox.formUndock.IsPreserve) {
                        nextBox.FreeBox();
                        nextBox = null;
                    }
                } else if (nextBox.boxType == BoxType.Math) {

                    // delete math "Hal" - TChars ( Hal = Math Answer Location )
                    TextGrid tg = (nextBox as MathBox).textGrid;
                    // Every cell carrying Hal is replaced by a new empty TChar, then the grid size
                    // is worked out again.
                    for (int i = 0; i < tg.colCount; i++)
                        for (int j = 0; j < tg.rowCount; j++)
                            if ((tg.textCell[i, j].flags & CharFlagSet.Hal) != 0) {
                                tg.textCell[i, j] = new TChar();
                            }
                    tg.ResetSize();
                    Tools.RefreshScrollBars();
                }

            }

            // The debugger window, when open, is reset along with the results.
            if (DebugTools.debug != null)
                DebugTools.debug.Reset();

            Global.mainPanel.Refresh();

        }   // end of CommandDeleteResults_Execute

        public static void ResetWorkSheet() {
            // Entry point for code without an instance: Delete results with no sender and no
            // arguments.
            Global.window.CommandDeleteResults_Execute(null, null);
        }
        #endregion

        #region StopCalculation

        private void InitCommandStopCalculation() {
            bindingStopCalculation = new CommandBinding(CommandStopCalculation);
            bindingStopCalculation.CanExecute +=
                new CanExecuteRoutedEventHandler(CommandStopCalculation_CanExecute);
            bindingStopCalculation.Executed +=
                new ExecutedRoutedEventHandler(CommandStopCalculation_Execute);
            this.CommandBindings.Add(bindingStopCalculation);
        }

        public void CommandStopCalculation_CanExecute(object sender,
            CanExecuteRoutedEventArgs e) {
            // Stop is offered only while StopButtonEnabled is true.
            e.CanExecute = StopButtonEnabled;
        }

        public void CommandStopCalculation_Execute(object sender, ExecutedRoutedEventArgs e) {
            // CancelAsync only asks the BackgroundWorker to stop, and the calculation ends once it
            // notices the request, hence the waiting message; without a running worker the command
            // does nothing.
            if (CalcTools.bgWorker != null) {
                statusText = "User break requested - please wait....";
                CalcTools.bgWorker.CancelAsync();
            }
        }

        #endregion

        #region MathBox - Ribbon Toolbar events

        /// <summary>
        /// Fills the math font combo with fonts that have a regular style and equal glyph widths.
        /// </summary>
        public void InitializeMathFonts() {
            foreach (System.Drawing.FontFamily fn in System.Drawing.FontFamily.Families) {
                if (fn.IsStyleAvailable(System.Drawing.FontStyle.Regular)) {

                    float diff;
                    using (System.Drawing.Font bfont = new System.Drawing.Font(fn, 12)) {
                        // Compares the width of "WWW" with that of "..." at 12 points.
                        // TextRenderer.MeasureText returns whole pixels, so the test below holds
                        // only when both widths are equal, which keeps fixed-pitch fonts.
                        diff = TextRenderer.MeasureText("WWW", bfont).Width
                            - TextRenderer.MeasureText("...", bfont).Width;
                    }
                    if (Math.Abs(diff) < 3e-45f) {
                        // Three symbol fonts are left out by name, and so is a font with an empty
                        // name.
                        switch (fn.Name) {
                            case "SWGamekeys MT":   // Mj Gamekeys Real
                            case "Wingdings 2":     // symbol font: cr, keyboard, shift...
                            case "MT Extra":
                                break;
                            default:
                                if (fn.Name != "") {
                                    TextBlock cb = new TextBlock();
                                    cb.Text = fn.Name;
                                    ComboMathFontName.Items.Add(cb);
                                }
                                break;
                        }
                    }
                }
            }
        }

        private void ComboMathFontName_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            String fName = "";
            // A change that adds no item, such as clearing the selection, does nothing.
            if (e.AddedItems.Count > 0) {
                fName = ((TextBlock) e.AddedItems[0]).Text;
            } else return;

            MathBox mb;
            // In calculator mode the calculator box is changed, else the current math box; with
            // neither, only the global font changes.
            if(AlraVio.Properties.Settings.Default.IsCalculator)
                mb = Global.calculatorBox;
            else
                mb = Global.actualMathBox;

            ResetFocus();
            Global.mathAnsiFontName = fName;
            // The old global font is disposed only after the new one is in place.
            System.Drawing.Font oldAnsiFont = Global.ansiFont;
            Global.ansiFont = new System.Drawing.Font(fName, Global.mathFontSize);
            if (oldAnsiFont != null)
                oldAnsiFont.Dispose();
            if (mb != null) {
                mb._fontName = fName;
                mb.mbFont = new System.Drawing.Font(fName, mb.fontSize);
                mb.Refresh();
            }
        }

        public void SetMathBoxComboFontName(string s) {
            ComboMathFontName.Text = s;
        }

        private void ComboMathFontSize_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            String fSize = "";
            if (e.AddedItems.Count > 0) {
                fSize = ((TextBlock)e.AddedItems[0]).Text;
            } else return;
            // The item text must be an integer in ListTools.culture; Convert.ToInt16 throws on
            // anything else.
            SetMathFontSize(Convert.ToInt16(fSize, ListTools.culture));
        }

        public void SetMathFontSize(double fs) {
            // The size is truncated to whole points: 10.7 gives 10.
            Global.mathFontSize = (int)fs;

            MathBox mb;
            if (AlraVio.Properties.Settings.Default.IsCalculator)
                mb = Global.calculatorBox;
            else
                mb = Global.actualMathBox;

            ResetFocus();
            if (mb != null) {
                mb.fontSize = Global.mathFontSize;
                // The box gets a clone of the global font, so disposing one leaves the other
                // usable.
                mb.mbFont = Global.ansiFont.Clone() as System.Drawing.Font;
                // Cell size comes from the global values, and the child boxes and scroll ranges
                // are then adjusted to it.
                mb.ColWidth = Global.aColWidth;
                mb.RowHeight = Global.aRowHeight;
                mb.SetSize();
                ReLocateChilds(mb);
                SetMaxScrollValues();
            }
        }

        /// <summary>
        /// Boxes whose parent is mb are placed by their grid cell: left = ColWidth × column and top
        /// = RowHeight × row, truncated. Example: gridLocation (4, 2) with cells of 9 × 18 gives
        /// left 36 and top 36.
        /// </summary>
        public void ReLocateChilds(MathBox mb) {
            Box box = Global.boxList;
            PointF lok = new System.Drawing.PointF();
            while (box != null) {
                if( box.Parent != null && box.Parent.Equals(mb) ) {
                    lok = box.gridLocation;
                    box.left = (int)(mb.ColWidth * lok.X);
                    box.top = (int)(mb.RowHeight * lok.Y);
                }
                box = box.next;
            }
        }

        public void SetMathBoxComboFontSize(float n) {
            ComboMathFontSize.Text = n.ToString();
        }

        #region SpinDigits - Event Callback

        public bool CheckSelection(TextGrid grid, CharFlagSet contraFlag) {
            bool retVal = true;

            return (retVal);
        }

        /// <summary>
        /// A cell refuses a sub or super flag when it carries the excluding flag or belongs to an
        /// answer (Hal). Example: setting Sub on a cell that is already Super returns false.
        /// </summary>
        public static bool CheckCsrChar(TextGrid grid, int col, int row, CharFlagSet contraFlag) {
            if ((grid.textCell[col, row].flags &
                (contraFlag | CharFlagSet.Hal))
                != 0) {
                return false;
            } else return true;
        }

        public static bool MathSuperSubClick(CharFlagSet flag) {
            // sub & super exclude themselves
            CharFlagSet exCharFlag = 0;
            bool retVal = true;
            MathBox mb = Global.actualMathBox;
            TextGrid tg = mb.textGrid;
            int startCol = tg.selectRect.left;
            int stopCol = tg.selectRect.right;
            int startRow = tg.selectRect.top;
            int stopRow = tg.selectRect.bottom;

            int actCol = tg.actCol;
            int actRow = tg.actRow;

            // Sub and Super exclude each other, and any other flag excludes nothing.
            if (flag == CharFlagSet.Sub)
                exCharFlag = CharFlagSet.Super;
            else if (flag == CharFlagSet.Super)
                exCharFlag = CharFlagSet.Sub;

            // A pending sub or super typing mode is switched off by the same button.
            if (mb.subMode && flag == CharFlagSet.Sub) {
                mb.subMode = false;
                retVal = true;
            } else if (mb.superMode && flag == CharFlagSet.Super) {
                mb.superMode = false;
                retVal = true;
            } else if (!tg.TestLock(actCol, actRow)) {

                // selected
                if (tg.Selected) {

                    // check grid region for exclusion
                    if (Global.window.CheckSelection(tg, exCharFlag)) {
                        // If any cell of the selection already has the flag, the click clears it
                        // everywhere; otherwise it sets it on every non-empty cell that allows it.
                        // The rectangle bounds are inclusive.
                        bool regionFound = false;
                        for (int i = startCol; i <= stopCol; i++) {
                            for (int j = startRow; j <= stopRow; j++) {
                                if ((tg.textCell[i, j].flags & flag) != 0) {
                                    regionFound = true;
                                }
                            }
                        }
                        for (int i = startCol; i <= stopCol; i++) {
                            for (int j = startRow; j <= stopRow; j++) {
                                if (tg.textCell[i, j].long64 != 0) {
                                    if (CheckCsrChar(tg, i, j, exCharFlag)) {
                                        if (!regionFound)
                                            tg.textCell[i, j].flags |= flag;
                                        else
                                            tg.textCell[i, j].flags &= ~flag;
                                    }
                                }
                            }
                        }
                        retVal = true;
                    }
                    // over all grid check for csr-chars end

                }
                // actual char is not a NIL char
                // check grid region for exclusion
                else if (tg.textCell[actCol, actRow].baseChar != 0
                    && CheckCsrChar(tg, actCol, actRow, exCharFlag)) {
                    // Without a selection, the flag of the cursor cell is toggled.
                    if ((tg.textCell[actCol, actRow].flags & flag) == 0) {
                        tg.textCell[actCol, actRow].flags |= flag;
                    } else {
                        tg.textCell[actCol, actRow].flags &= ~flag;
                    }
                    tg.ExecRepaint();
                    retVal = true;
                } else if (flag == CharFlagSet.Sub) {
                    // On an empty cell the flag is kept as a mode for the characters typed next;
                    // false is returned only in this case and in the super case below.
                    mb.subMode = true;
                    retVal = false;
                } else if (flag == CharFlagSet.Super) {
                    mb.superMode = true;
                    retVal = false;
                }
            } else System.Console.Beep();

            // In every branch, the beep included, cursor and selection are put back as they were
            // before the click and the grid is repainted.
            tg.actCol = actCol;
            tg.actRow = actRow;
            tg.InitSelectionRect(startCol, startRow, stopCol, stopRow);
            tg.ExecRepaint();
            return retVal;
        }

        #endregion    // SpinDigits - Event Callback

        #region Function TriMode - Event CallBacks

        /// <summary>
        /// Only one of the three angle buttons is checked at a time.
        /// </summary>
        public void SetDegreeBtnOnCheck() {
            ButtonDegree.IsChecked = true;
            ButtonRadian.IsChecked = false;
            ButtonGradian.IsChecked = false;
        }

        private void ButtonDegree_Click(object sender, RoutedEventArgs e) {
            ResetFocus();
            MathBox mb = Global.actualMathBox;
            if (mb != null) {
                mb.triMode = TriMode.degrees;
                mb.Refresh();
            }
            // The choice goes to the current box, to the global Mode default and to the saved
            // settings as its int value.
            Mode.triMode = TriMode.degrees;
            SetDegreeBtnOnCheck();
            AlraVio.Properties.Settings.Default.MathTriMode = (int)TriMode.degrees;
        }

        public void SetRadianBtnOnCheck() {
            ButtonDegree.IsChecked = false;
            ButtonRadian.IsChecked = true;
            ButtonGradian.IsChecked = false;
        }

        /// <summary>
        /// Any mode other than radian or degrees shows the gradian button.
        /// </summary>
        public void SetBtnRadianCheck(MathBox mb) {
            if (mb.triMode == TriMode.radian) {
                SetRadianBtnOnCheck();
            } else if (mb.triMode == TriMode.degrees) {
                SetDegreeBtnOnCheck();
            } else {
                SetGradianBtnOnCheck();
            }
        }

        private void ButtonRadian_Click(object sender, RoutedEventArgs e) {
            ResetFocus();
            MathBox mb = Global.actualMathBox;
            if (mb != null) {
                mb.triMode = TriMode.radian;
                mb.Refresh();
            }
            Mode.triMode = TriMode.radian;
            SetRadianBtnOnCheck();
            AlraVio.Properties.Settings.Default.MathTriMode = (int)TriMode.radian;
        }

        public void SetGradianBtnOnCheck() {
            ButtonDegree.IsChecked = false;
            ButtonRadian.IsChecked = false;
            ButtonGradian.IsChecked = true;
        }

        private void ButtonGradian_Click(object sender, RoutedEventArgs e) {
            ResetFocus();
            MathBox mb = Global.actualMathBox;
            if(mb != null) {
                mb.triMode = TriMode.gradian;
                mb.Refresh();
            }
            Mode.triMode = TriMode.gradian;
            SetGradianBtnOnCheck();
            AlraVio.Properties.Settings.Default.MathTriMode = (int)TriMode.gradian;
        }
        #endregion // Function TriMode - Event CallBacks

        #region RibbonMenuButtonDecText - Event CallBacks 
        // set correct text in menu button
        public static void SetDisplayModeButtonText(DisplayMode mode) {
            Global.window.ButtonDisplayMode.Label = GetResultButtonText(mode);
        }

        /// <summary>
        /// Short label for the ribbon button; a mode not listed gives an empty label.
        /// </summary>
        public static string GetResultButtonText(DisplayMode mode) {
            switch (mode) {
                case DisplayMode.ExponentScien: return "Scienfic Exp";
                case DisplayMode.ExponentTech: return "Technic Exp";
                case DisplayMode.Float: return "Floating Pt";
                case DisplayMode.Fix: return "Fixed Pt";
                case DisplayMode.Hex: return "Hex";
                case DisplayMode.Bin: return "Binary";
                case DisplayMode.Octal: return "Octal";
                case DisplayMode.Prefix: return "Prefix";
                case DisplayMode.DateTime: return "Date Time";
                default: return "";
            }
        }

        /// <summary>
        /// Long forms of the same names, with the same empty default.
        /// </summary>
        public static string GetResultButtonFullText(DisplayMode mode) {
            switch (mode) {
                case DisplayMode.ExponentScien: return "Scienfic Exponent";
                case DisplayMode.ExponentTech: return "Technical Exponent";
                case DisplayMode.Float: return "Floating Point";
                case DisplayMode.Fix: return "Fixed Point";
                case DisplayMode.Hex: return "Hexadecimal";
                case DisplayMode.Bin: return "Binary";
                case DisplayMode.Octal: return "Octal";
                case DisplayMode.Prefix: return "Prefix";
                case DisplayMode.DateTime: return "Date Time";
                default: return "";
            }
        }

        private void RibbonMenuItemResultMode_Click(object sender, RoutedEventArgs e) {
            // ResultMode of ResultBox ( DisplayTools e.g. )
            DisplayTools.displayMode = ((DisplayModeMenuItem)sender).DisplayMode;
            AlraVio.Properties.Settings.Default.MathDisplayMode = (int)DisplayTools.displayMode;
            if (Global.actualMathBox != null) {
                Global.actualMathBox.displayMode = DisplayTools.displayMode;
                ResetFocus();
            }
        }

        public static void SetDisplaySubModeCheckMark(DisplaySubMode sm) {
            // foreach casts every item to DateTimeMenuItem, so the menu may hold no other item
            // type; exactly the items matching sm end up checked.
            foreach (DateTimeMenuItem mi in Global.window.RibbonMenuItemMathDateTime.Items) {
                mi.IsChecked = (mi.DisplaySubMode == sm);
            }
        }

        private void RibbonMenuItemDisplayMode_Click(object sender, RoutedEventArgs e) {
            // Picking a date-time format also switches the display mode to DateTime.
            DisplayTools.displayMode = DisplayMode.DateTime;
            DisplayTools.displaySubMode = ((DateTimeMenuItem)sender).DisplaySubMode;
            AlraVio.Properties.Settings.Default.MathDisplayMode = (int)DisplayTools.displayMode;
            AlraVio.Properties.Settings.Default.MathDisplaySubMode = (int)DisplayTools.displaySubMode;
            if (Global.actualMathBox != null) {
                Global.actualMathBox.displayMode = DisplayTools.displayMode;
                Global.actualMathBox.displaySubMode = DisplayTools.displaySubMode;
                ResetFocus();
            }
        }
        #endregion // DisplayModeMenuButton - Event CallBacks

        #region TextBoxMathDigitPlaces - Event Callbacks
        public void SetMathBoxPlacesComboText(MathBox mb) {
            // A box in Fix mode shows its fixed digits, any other mode its float digits.
            if (mb.displayMode == DisplayMode.Fix) {
                SetMathBoxPlacesComboText(mb.fixDigits);
            } else {
                SetMathBoxPlacesComboText(mb.floatDigits);
            }
        }

        public void SetMathBoxPlacesComboText() {
            if (DisplayTools.displayMode == DisplayMode.Fix) {
                SetMathBoxPlacesComboText(DisplayTools.fixPlaces);
            } else {
                SetMathBoxPlacesComboText(DisplayTools.floatPlaces);
            }
        }

        public void SetMathBoxPlacesComboText(int n) {
            ComboMathDigitPlaces.Text = n.ToString();
        }

        private void InitMathPlacesCombo() {
            if (DisplayTools.displayMode == DisplayMode.Fix) {
                ComboMathDigitPlaces.Text = DisplayTools.fixPlaces.ToString();
            } else
                ComboMathDigitPlaces.Text = DisplayTools.floatPlaces.ToString();
        }

        
        private void ComboMathDigitPlaces_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            String placesText = null;
            if (e.AddedItems.Count > 0) {
                placesText = ((TextBlock)e.AddedItems[0]).Text;
            } else return;
            // The value applies to the current box's mode: fix digits in Fix mode, float digits
            // otherwise. With no current box, the choice is stored nowhere.
            int d = Convert.ToInt16(placesText, ListTools.culture);
            ResetFocus();
            MathBox mb = Global.actualMathBox;
            if (mb != null) {
                if (mb.displayMode == DisplayMode.Fix) {
                    mb.SetFixFromCombo(d);
                    DisplayTools.fixPlaces = d;
                    AlraVio.Properties.Settings.Default.MathFixPlace = d;
                } else {
                    mb.SetFloatFromCombo(d);
                    DisplayTools.floatPlaces = d;
                    AlraVio.Properties.Settings.Default.MathFloatPlace = d;
                }
            }
        }
        #endregion

        #region RibbonMenuButtonPrefix - Event Callbacks
        /// <summary>
        /// Reports indices into Items, separators included in the count: c1 is the first checked
        /// item and c2 the last further one, with -1 where there is none.
        /// </summary>
        public void GetPrefixCheck(out int c1, out int c2) {
            c1 = -1; c2 = -1;
            int i = 0;
            RibbonMenuItem m = null;
            while (i < RibbonMenuButtonPrefix.Items.Count) {
                if (!(RibbonMenuButtonPrefix.Items[i] is RibbonSeparator)) {
                    m = (RibbonMenuItem)RibbonMenuButtonPrefix.Items[i];
                    if (m.IsChecked == true) {
                        if (c1 < 0) c1 = i;
                        else c2 = i;
                    }
                }
                i++;
            }
        }

        public void SetPrefixCheck(int i, bool b) {
            // Separators cannot be checked and are passed over.
            if (!(RibbonMenuButtonPrefix.Items[i] is RibbonSeparator)) {
                ((RibbonMenuItem)RibbonMenuButtonPrefix.Items[i]).IsChecked = b;
            }
        }

        public void ResetPrefixCheck(RibbonMenuItem mi) {
            ClearPrefixCheck();
            mi.IsChecked = true;
        }

        public void SetPrefixCheck(object sender, bool b) {
            (sender as RibbonMenuItem).IsChecked = b;
        }

        public void ClearPrefixCheck() {
            for (int i = 0; i < RibbonMenuButtonPrefix.Items.Count; i++) {
                SetPrefixCheck(i, false);
            }
        }

        private void RibbonMenuItemPrefix_Click(object sender, RoutedEventArgs e) {
            int i1, i2;
            Prefix p = Prefix.Nil;

            MathBox mb = Global.actualMathBox;
            if (mb == null) return;

            // The clicked item picks the prefix; an unknown sender leaves Prefix.Nil.
            if (sender == RibbonMenuItemPrefixNull) p = Prefix.Null;
            else if (sender == RibbonMenuItemPrefixAuto) p = Prefix.AutoPrefix;
            else if (sender == RibbonMenuItemPrefixKilo) p = Prefix.Kilo;
            else if (sender == RibbonMenuItemPrefixMega) p = Prefix.Mega;
            else if (sender == RibbonMenuItemPrefixGiga) p = Prefix.Giga;
            else if (sender == RibbonMenuItemPrefixTera) p = Prefix.Tera;
            else if (sender == RibbonMenuItemPrefixPeta) p = Prefix.Peta;
            else if (sender == RibbonMenuItemPrefixExa) p = Prefix.Exa;
            else if (sender == RibbonMenuItemPrefixZetta) p = Prefix.Zetta;
            else if (sender == RibbonMenuItemPrefixYotta) p = Prefix.Yotta;
            else if (sender == RibbonMenuItemPrefixMilli) p = Prefix.Milli;
            else if (sender == RibbonMenuItemPrefixMicro) p = Prefix.Micro;
            else if (sender == RibbonMenuItemPrefixNano) p = Prefix.Nano;
            else if (sender == RibbonMenuItemPrefixPico) p = Prefix.Pico;
            else if (sender == RibbonMenuItemPrefixFemto) p = Prefix.Femto;
            else if (sender == RibbonMenuItemPrefixAtto) p = Prefix.Atto;
            else if (sender == RibbonMenuItemPrefixYocto) p = Prefix.Yocto;
            else if (sender == RibbonMenuItemPrefixZepto) p = Prefix.Zepto;
            GetPrefixCheck(out i1, out i2);

            // Without left Ctrl, or when the first checked item is the first menu item, the click
            // makes a single choice: only this item is checked, aPrefix is set and the range end
            // is cleared.
            if (!System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl) || i1 == 0) {
                ClearPrefixCheck();
                SetPrefixCheck(sender, true);
                mb.aPrefix = p;
                mb.ePrefix = Prefix.Nil;
            } else if (System.Windows.Input.Keyboard.IsKeyDown(Key.LeftCtrl)) {
                // With Ctrl and one item checked, the click adds the end of a range.
                if (i2 == -1) {
                    SetPrefixCheck(sender, true);
                    mb.ePrefix = p;
                } else {
                    // With a range set, a prefix above the end moves the end, one below the start
                    // moves the start, and one in between replaces the end.
                    if (mb.ePrefix < p) {
                        SetPrefixCheck(i2, false);
                        mb.ePrefix = p;
                        SetPrefixCheck(sender, true);
                    } else if (mb.aPrefix > p) {
                        SetPrefixCheck(i1, false);
                        mb.aPrefix = p;
                        SetPrefixCheck(sender, true);
                    } else {
                        SetPrefixCheck(i2, false);
                        mb.ePrefix = p;
                        SetPrefixCheck(sender, true);
                    }
                }
                // If the end compares below the start, the two are swapped so that aPrefix never
                // exceeds ePrefix.
                if (mb.ePrefix < mb.aPrefix) {
                    p = mb.aPrefix;
                    mb.aPrefix = mb.ePrefix;
                    mb.ePrefix = p;
                }
            }
        }

        private void RibbonMenuButtonPrefix_DropDownClosed(object sender, EventArgs e) {
            ResetFocus();
        }

        /// <summary>
        /// Builds the ribbon label from the box's range and brings the check marks in line with it.
        /// Example: aPrefix Kilo and ePrefix Mega give "Prefix k .. M" with both items checked.
        /// Without a box the label is "Prefix auto" and the checks stay as they are.
        /// </summary>
        public void SetPrefixButtomText(MathBox mb) {
            string s = "Prefix auto";
            if (mb != null) {
                if (mb.aPrefix == Prefix.Atto) {
                    s = "Prefix a";
                    ResetPrefixCheck(RibbonMenuItemPrefixAtto); }
                else if (mb.aPrefix == Prefix.AutoPrefix) {
                    s = "Prefix auto";
                    ResetPrefixCheck(RibbonMenuItemPrefixAuto); }
                else if (mb.aPrefix == Prefix.Exa) {
                    s = "Prefix E";
                    ResetPrefixCheck(RibbonMenuItemPrefixExa);
                } else if (mb.aPrefix == Prefix.Femto) {
                    s = "Prefix f";
                    ResetPrefixCheck(RibbonMenuItemPrefixFemto);
                } else if (mb.aPrefix == Prefix.Giga) {
                    s = "Prefix G";
                    ResetPrefixCheck(RibbonMenuItemPrefixGiga);
                } else if (mb.aPrefix == Prefix.Kilo) {
                    s = "Prefix k";
                    ResetPrefixCheck(RibbonMenuItemPrefixKilo);
                } else if (mb.aPrefix == Prefix.Mega) {
                    s = "Prefix M";
                    ResetPrefixCheck(RibbonMenuItemPrefixMega);
                } else if (mb.aPrefix == Prefix.Micro) {
                    s = "Prefix µ";
                    ResetPrefixCheck(RibbonMenuItemPrefixMicro);
                } else if (mb.aPrefix == Prefix.Milli) {
                    s = "Prefix m";
                    ResetPrefixCheck(RibbonMenuItemPrefixMilli);
                } else if (mb.aPrefix == Prefix.Nano) {
                    s = "Prefix n";
                    ResetPrefixCheck(RibbonMenuItemPrefixNano);
                } else if (mb.aPrefix == Prefix.Null) {
                    s = "Prefix 0";
                    ResetPrefixCheck(RibbonMenuItemPrefixNull);
                } else if (mb.aPrefix == Prefix.Peta) {
                    s = "Prefix P";
                    ResetPrefixCheck(RibbonMenuItemPrefixPeta);
                } else if (mb.aPrefix == Prefix.Pico) {
                    s = "Prefix p";
                    ResetPrefixCheck(RibbonMenuItemPrefixPico);
                } else if (mb.aPrefix == Prefix.Tera) {
                    s = "Prefix T";
                    ResetPrefixCheck(RibbonMenuItemPrefixTera);
                } else if (mb.aPrefix == Prefix.Yocto) {
                    s = "Prefix y";
                    ResetPrefixCheck(RibbonMenuItemPrefixYocto);
                } else if (mb.aPrefix == Prefix.Yotta) {
                    s = "Prefix Y";
                    ResetPrefixCheck(RibbonMenuItemPrefixYotta);
                } else if (mb.aPrefix == Prefix.Zepto) {
                    s = "Prefix z";
                    ResetPrefixCheck(RibbonMenuItemPrefixZepto);
                } else if (mb.aPrefix == Prefix.Zetta) {
                    s = "Prefix Z";
                    ResetPrefixCheck(RibbonMenuItemPrefixZetta);
                }
                // Nil means there is no range end; otherwise the start item keeps its check and
                // the end item is checked as well.
                if (mb.ePrefix != Prefix.Nil) {
                    if (mb.ePrefix == Prefix.Atto) {
                        s += " .. a";
                        SetPrefixCheck(RibbonMenuItemPrefixAtto, true);
                    } else if (mb.ePrefix == Prefix.Exa ) {
                        s += " .. E";
                        SetPrefixCheck(RibbonMenuItemPrefixExa, true);
                    } else if (mb.ePrefix == Prefix.Femto) {
                        s += " .. f";
                        SetPrefixCheck(RibbonMenuItemPrefixFemto, true);
                    } else if (mb.ePrefix == Prefix.Giga) {
                        s += " .. G";
                        SetPrefixCheck(RibbonMenuItemPrefixGiga, true);
                    } else if (mb.ePrefix == Prefix.Kilo) {
                        s += " .. k";
                        SetPrefixCheck(RibbonMenuItemPrefixKilo, true);
                    } else if (mb.ePrefix == Prefix.Mega) {
                        s += " .. M";
                        SetPrefixCheck(RibbonMenuItemPrefixMega, true);
                    } else if (mb.ePrefix == Prefix.Micro) {
                        s += " .. µ";
                        SetPrefixCheck(RibbonMenuItemPrefixMicro, true);
                    } else if (mb.ePrefix == Prefix.Milli) {
                        s += " .. m";
                        SetPrefixCheck(RibbonMenuItemPrefixMilli, true);
                    } else if (mb.ePrefix == Prefix.Nano) {
                        s += " ..n ";
                        SetPrefixCheck(RibbonMenuItemPrefixNano, true);
                    } else if (mb.ePrefix == Prefix.Null) {
                        s += " .. 0";
                        SetPrefixCheck(RibbonMenuItemPrefixNull, true);
                    } else if (mb.ePrefix == Prefix.Peta) {
                        s += " .. P";
                        SetPrefixCheck(RibbonMenuItemPrefixPeta, true);
                    } else if (mb.ePrefix == Prefix.Pico) {
                        s += " .. p";
                        SetPrefixCheck(RibbonMenuItemPrefixPico, true);
                    } else if (mb.ePrefix == Prefix.Tera) {
                        s += " .. T";
                        SetPrefixCheck(RibbonMenuItemPrefixTera, true);
                    } else if (mb.ePrefix == Prefix.Yocto) {
                        s += " .. y";
                        SetPrefixCheck(RibbonMenuItemPrefixYocto, true);
                    } else if (mb.ePrefix == Prefix.Yotta) {
                        s += " .. Y";
                        SetPrefixCheck(RibbonMenuItemPrefixYotta, true);
                    } else if (mb.ePrefix == Prefix.Zepto) {
                        s += " .. z";
                        SetPrefixCheck(RibbonMenuItemPrefixZepto, true);
                    } else if (mb.ePrefix == Prefix.Zetta) {
                        s += " .. Z";
                        SetPrefixCheck(RibbonMenuItemPrefixZetta, true);
                    }
                }
            }
            RibbonMenuButtonPrefix.Label = s;
        }
        #endregion // RibbonMenuButtonPrefix - Event Callbacks


        #region TextBoxPrefUnit PROPERTY
        public static Unit PreferedUnit {
            get {
                return _PreferedUnit;
            }
            set {
                // The setter mirrors the unit symbol into the ribbon text box, or an empty text
                // for null, before storing the value.
                if (value == null)
                    Global.window.TextBoxPreferUnit.Text = "";
                else
                    Global.window.TextBoxPreferUnit.Text = value.symbol;
                _PreferedUnit = value;
            }
        }

        public static void InitPreferedUnit() {
            if (Global.calculatorBox == null) return;     // a worksheet after Clear all has no calculator box
            // The calculator box's preferred unit becomes a clone of the unit of the grid token
            // named by the text box, so the box owns its own copy; when no such token exists, it
            // is cleared.
            Token to = ListTools.gridList.SearchToken(Global.window.TextBoxPreferUnit.Text);
            if (to != null)
                Global.calculatorBox.PreferUnit = to.unit.Clone();
            else
                Global.calculatorBox.PreferUnit = null;
        }
        #endregion // TextBoxPrefUnit Property

        #region TextBoxResultFormat PROPERTY
        public static string FormatString {
            get {
                return _FormatString;
            }
            set {
                // The setter also writes the value into the ribbon text box.
                _FormatString = value;
                Global.window.TextBoxResultFormat.Text = value;
            }
        }

        public static void InitResultFormat() {
            // Reads the text box through the setter, which writes the same text back, then hands
            // it to the calculator box if there is one.
            FormatString = Global.window.TextBoxResultFormat.Text;
            if (Global.calculatorBox == null) return;
            Global.calculatorBox.FormatText = FormatString;
        }
        #endregion // TextBoxResultFormat Property

        #endregion // MathBox - ToolBar Events
    }
}
