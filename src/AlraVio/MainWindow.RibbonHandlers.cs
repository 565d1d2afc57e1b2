/*
 * Handles ribbon and menu commands for the worksheet's boxes: locking cells and marking remarks in
 * a math box grid, choosing accuracy and tooltip language, keyboard region and autocalc toggles,
 * rich-text formatting of the active text box, slider and label commands, and hiding a box's
 * toolbar. The InitCommand methods add a CommandBinding that pairs a CanExecute test on the shared
 * Global selection state with an Executed handler. Rich-text formatting edits the selection's RTF
 * through Tools helpers and writes it back, then restores the selection and syncs the toolbar
 * checkmarks.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Numerics;
using System.Speech.Recognition;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using AlraVio.Properties;

using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;
using System.Printing;
using WinForms = System.Windows.Forms;
using FontStyle = System.Drawing.FontStyle;
using System.Drawing.Printing;
using System.IO;
using System.Media;

namespace AlraVio
{
    public sealed partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Sets or clears efUserUnlock on every cell of the selected rectangle, bounds inclusive.
        /// usedCol and usedRow then grow to cover the selection; for example, usedCol 3 with a
        /// selection ending at column 7 becomes 7. Nothing happens without an active math box and a
        /// selection. After the change the page is redrawn and an undo snapshot is stored.
        /// </summary>
        void SetUnlockCells(bool unlock)
        {
            if (Global.actualMathBox != null)
            {

                if (Global.actualMathBox.textGrid.selected == true)
                {
                    for (int x = Global.actualMathBox.textGrid.selectRect.left; x <= Global.actualMathBox.textGrid.selectRect.right; x++)
                    {
                        for (int y = Global.actualMathBox.textGrid.selectRect.top; y <= Global.actualMathBox.textGrid.selectRect.bottom; y++)
                        {
                            if (!unlock)
                            { // lock
                                // Clearing the bit with AND NOT leaves every other reserve flag
                                // untouched.
                                Global.actualMathBox.textGrid.rootInfo[x, y].reserveFlags &= ~ExtendFlagSet.efUserUnlock;
                            }
                            else
                            { // unlock
                                Global.actualMathBox.textGrid.rootInfo[x, y].reserveFlags |= ExtendFlagSet.efUserUnlock;
                            }
                        }
                    }
                    Global.actualMathBox.textGrid.usedCol = Math.Max(Global.actualMathBox.textGrid.selectRect.right, Global.actualMathBox.textGrid.usedCol);
                    Global.actualMathBox.textGrid.usedRow = Math.Max(Global.actualMathBox.textGrid.selectRect.bottom, Global.actualMathBox.textGrid.usedRow);

                    Global.actualMathBox.Refresh();
                    Undo.StorePage();
                }
            }
        }

        private void UnlockCells_Click(object sender, RoutedEventArgs e)
        {
            SetUnlockCells(true);
        }

        private void ResetUnlockCells_Click(object sender, RoutedEventArgs e)
        {
            SetUnlockCells(false);
        }

        /// <summary>
        /// The remark commands are enabled only while a math box is selected and has a grid
        /// selection.
        /// </summary>
        private void InitCommandSetRemark()
        {
            bindingSetRemark = new CommandBinding(CommandSetRemark);
            bindingSetRemark.CanExecute += SetRemark_CanExecute;
            bindingSetRemark.Executed += SetRemark_Execute;
            this.CommandBindings.Add(bindingSetRemark);
        }

        public void SetRemark_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (Global.IsMathBoxSelected && Global.actualMathBox.textGrid.selected == true);
        }

        /// <summary>
        /// ORs cfRem into the flags of every selected cell, rows and columns inclusive. The box is
        /// redrawn even when there was no selection.
        /// </summary>
        public void SetRemark_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (Global.actualMathBox != null)
            {
                if (Global.actualMathBox.textGrid.selected == true)
                {
                    for (int x = Global.actualMathBox.textGrid.selectRect.left; x <= Global.actualMathBox.textGrid.selectRect.right; x++)
                    {
                        for (int y = Global.actualMathBox.textGrid.selectRect.top; y <= Global.actualMathBox.textGrid.selectRect.bottom; y++)
                        {
                            Global.actualMathBox.textGrid.textCell[x, y].flags |= CharFlagSet.cfRem;
                        }
                    }
                }
                Global.actualMathBox.Refresh();
            }
        }

        private void InitCommandClearRemark()
        {
            bindingClearRemark = new CommandBinding(CommandClearRemark);
            bindingClearRemark.CanExecute += ClearRemark_CanExecute;
            bindingClearRemark.Executed += ClearRemark_Execute;
            this.CommandBindings.Add(bindingClearRemark);
        }

        public void ClearRemark_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = (Global.IsMathBoxSelected && Global.actualMathBox.textGrid.selected == true);
        }

        /// <summary>
        /// Removes only the cfRem bit from each selected cell and leaves its other flags.
        /// </summary>
        public void ClearRemark_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (Global.actualMathBox != null)
            {
                if (Global.actualMathBox.textGrid.selected == true)
                {
                    for (int x = Global.actualMathBox.textGrid.selectRect.left; x <= Global.actualMathBox.textGrid.selectRect.right; x++)
                    {
                        for (int y = Global.actualMathBox.textGrid.selectRect.top; y <= Global.actualMathBox.textGrid.selectRect.bottom; y++)
                        {
                            Global.actualMathBox.textGrid.textCell[x, y].flags &= ~CharFlagSet.cfRem;
                        }
                    }
                }
                Global.actualMathBox.Refresh();
            }
        }


        /// <summary>
        /// Unchecks every MenuItem in the accuracy menu, then checks the one for Mode.mathMode:
        /// Double maps to MenuItemMathAccuracy14, Decimal to 24 and BigNum to 128.
        /// </summary>
        public void SetMathPrecisionRadioButton()
        {
            foreach (object item in this.MenuItemAccuracy.Items)
            {
                if (item is MenuItem)
                {
                    (item as MenuItem).IsChecked = false;
                }
            }
            switch (Mode.mathMode)
            {
                case MathAccuracyMode.Double:
                    this.MenuItemMathAccuracy14.IsChecked = true;
                    break;
                case MathAccuracyMode.Decimal:
                    this.MenuItemMathAccuracy24.IsChecked = true;
                    break;
                case MathAccuracyMode.BigNum:
                    this.MenuItemMathAccuracy128.IsChecked = true;
                    break;
            }
        }


        /// <summary>
        /// Each accuracy handler sets the mode, refreshes the checks and saves the enum as an int,
        /// which InitPreferences casts back at startup.
        /// </summary>
        private void RibbonButtonMathAccuracy15_Click(object sender, RoutedEventArgs e)
        {
            Mode.mathMode = MathAccuracyMode.Double;
            SetMathPrecisionRadioButton();
            Settings.Default.MathAccuracy = (int)Mode.mathMode;
        }

        private void RibbonButtonMathAccuracy24_Click(object sender, RoutedEventArgs e)
        {
            Mode.mathMode = MathAccuracyMode.Decimal;
            SetMathPrecisionRadioButton();
            Settings.Default.MathAccuracy = (int)Mode.mathMode;
        }


        private void MenuItemMathAccuracy128_Click(object sender, RoutedEventArgs e)
        {
            Mode.mathMode = MathAccuracyMode.BigNum;
            SetMathPrecisionRadioButton();
            Settings.Default.MathAccuracy = (int)Mode.mathMode;
        }


        /// <summary>
        /// Setting the region stores it and at once loads the matching tooltip texts through
        /// SetToolTipRegion.
        /// </summary>
        public String toolTipRegion
        {
            get
            {
                return _toolTipRegion;
            }
            set
            {
                _toolTipRegion = value;
                SetToolTipRegion(value);
            }
        }

        /// <summary>
        /// English and German come from built-in tables; any other value is read as an external XML
        /// tooltip file. If that read throws, the method calls itself with English and returns, so
        /// English is saved to settings instead of the failed name. The value is persisted only
        /// after a successful load.
        /// </summary>
        private void SetToolTipRegion(String value)
        {
            if (value == "English")
            {
                ToolTips.InitToolTipsEng();
                RefreshTooltipBinding();
                SetToolTipCheckMark(value);
            }
            else if (value == "German")
            {
                ToolTips.InitToolTipsGer();
                RefreshTooltipBinding();
                SetToolTipCheckMark(value);
            }
            else
            {
                try
                {
                    // getting an external xml tooltip file
                    XmlToolTips.ReadToolTips(value);
                    RefreshTooltipBinding();
                    SetToolTipCheckMark(value);
                }
                catch (Exception)
                {
                    SetToolTipRegion("English");
                    return;
                }
            }


            Settings.Default.ToolTipRegion = value;
        }

        /// <summary>
        /// Checks the item whose header text equals name and unchecks the rest. RibbonMenuItem
        /// derives from MenuItem, so this covers both kinds of item that SearchExternTooltips adds.
        /// </summary>
        private void SetToolTipCheckMark(String name)
        {
            foreach (object item in this.MenuButtonTooltips.Items)
            {
                if (item is System.Windows.Controls.MenuItem)
                {
                    if ((string)(((MenuItem)item).Header) == name)
                    {
                        ((MenuItem)item).IsChecked = true;
                    }
                    else
                    {
                        ((MenuItem)item).IsChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a tooltip menu item for each entry in the tooltip folder except default.xml. The
        /// item name is the path without its extension and without the folder prefix: ToolTipPath
        /// followed by French.xml gives French. Calculator mode gets a plain MenuItem and other
        /// modes a RibbonMenuItem; both use RibbonMenuTooltipUniversal_Click.
        /// </summary>
        private void SearchExternTooltips()
        {
            try
            {
                int i;
                String s;
                String[] files = Directory.GetFileSystemEntries(XmlToolTips.ToolTipPath);
                for (i = 0; i < files.Length; i++)
                {
                    if (Path.GetFileName(files[i]) != "default.xml")
                    {
                        try
                        {
                            // For an entry with no dot this gives -1 and Substring throws. The
                            // inner catch skips just that entry, while the outer catch covers a
                            // missing or unreadable folder.
                            int l = files[i].LastIndexOf('.');
                            s = files[i].Substring(0, l);
                            s = s.Substring(XmlToolTips.ToolTipPath.Length);

                            if (Settings.Default.IsCalculator)
                            {
                                var item = new System.Windows.Controls.MenuItem();
                                item.Name = "RibbonMenuTooltip" + "_" + s;
                                item.Header = s;
                                item.Click += RibbonMenuTooltipUniversal_Click;
                                this.MenuButtonTooltips.Items.Add(item);
                            }
                            else
                            {
                                var item = new System.Windows.Controls.Ribbon.RibbonMenuItem();
                                item.Name = "RibbonMenuTooltip" + "_" + s;
                                item.Header = s;
                                item.Click += RibbonMenuTooltipUniversal_Click;
                                this.MenuButtonTooltips.Items.Add(item);
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Reads the XML file named by the clicked item's header before storing anything, so a
        /// failed read leaves the region and settings unchanged. The field is set directly rather
        /// than through toolTipRegion, which would load the file a second time. On failure the
        /// status text shows the message prefixed with 3024: and a beep sounds.
        /// </summary>
        void RibbonMenuTooltipUniversal_Click(object sender, RoutedEventArgs e)
        {
            String s = "";
            try
            {
                if (Settings.Default.IsCalculator)
                {
                    s = ((System.Windows.Controls.MenuItem)sender).Header.ToString();                    
                }
                else
                {
                    s = ((System.Windows.Controls.Ribbon.RibbonMenuItem)sender).Header.ToString(); 
                }

                XmlToolTips.ReadToolTips(s);
                _toolTipRegion = s;
                Settings.Default.ToolTipRegion = s;
                RefreshTooltipBinding();
                SetToolTipCheckMark(s);
            }
            catch (Exception excpt)
            {
                statusText = 3024.ToString("#:") + excpt.Message;
                Console.Beep();
            }
        }

        private void RibbonMenuTooltipEnglish_Click(object sender, RoutedEventArgs e)
        {
            toolTipRegion = "English";
        }

        private void RibbonMenuTooltipGerman_Click(object sender, RoutedEventArgs e)
        {
            toolTipRegion = "German";
        }

        /// <summary>
        /// The keyboard region handlers only assign Global.keyboardMode, the same field
        /// InitPreferences restores from settings.
        /// </summary>
        private void RibbonButtonKeyboardEnglish_Click(object sender, RoutedEventArgs e)
        {
            Global.keyboardMode = KeyboardMode.kmUS;
        }

        private void RibbonButtonKeyboardGerman_Click(object sender, RoutedEventArgs e)
        {
            Global.keyboardMode = KeyboardMode.kmDE;
        }

        private void RibbonButtonKeyboardItalian_Click(object sender, RoutedEventArgs e)
        {
            Global.keyboardMode = KeyboardMode.kmIT;
        }

        private void RibbonButtonKeyboardPortoguese_Click(object sender, RoutedEventArgs e)
        {
            Global.keyboardMode = KeyboardMode.kmBRA;
        }

        /// <summary>
        /// Toggles between None and OnEqual; any current value other than None switches to None.
        /// </summary>
        private void RadioButtonToolsAutocalc_Click(object sender, RoutedEventArgs e)
        {
            if (Mode.autoCalcEnabled == AutoCalc.None)
            {
                Mode.autoCalcEnabled = AutoCalc.OnEqual;
            }
            else
            {
                Mode.autoCalcEnabled = AutoCalc.None;
            }
        }

        /// <summary>
        /// Refreshes the text toolbar from the rich text box whose selection changed.
        /// FontChangeEnabled is false while the toggles are updated and true again afterwards, so
        /// any handler that checks it during these updates sees false. Style toggles are synced
        /// only for a caret or a one-character selection with a known SelectionFont; the script
        /// toggles are always synced.
        /// </summary>
        public void textBoxSelectionChanged(Object sender, EventArgs e)
        {
            if (sender is RichTextBoxPrintCtrl)
            {
                FontChangeEnabled = false;
                RichTextBoxPrintCtrl actualBox = sender as RichTextBoxPrintCtrl;
                if ((actualBox.SelectionLength <= 1) && (actualBox.SelectionFont != null))
                    SetEditPanelState(actualBox.SelectionFont.Name, actualBox.SelectionFont.Size, 
                        actualBox.SelectionFont.Style, actualBox.SelectionAlignment, true); 

                SetScriptCheckmark(actualBox);
                FontChangeEnabled = true;
            }
        }

        /// <summary>
        /// Toggles bold. With a selection, the selected RTF is edited: if the selection font is
        /// bold, \b codes are removed from position 1. Otherwise existing \b codes are removed from
        /// the found position, a {\b group is opened at insertPosFound plus insertPosSeach, and a
        /// closing brace is appended. With no selection the style bit is flipped for the text typed
        /// next. Exceptions are swallowed.
        /// </summary>
        public static void EditBoxBold(RichTextBoxPrintCtrl tb)
        {
            try
            {
                if (tb.SelectionLength > 0)
                {
                    int selStart = tb.SelectionStart;
                    int selLength = tb.SelectionLength;

                    string rtfText = tb.SelectedRtf;
                    // If \f0 is absent, IndexOf gives -1, so the search starts at 2.
                    int rtfPosition = rtfText.IndexOf("\\f0") + 3;
                    int insertPosFound, insertPosSeach;
                    insertPosFound = insertPosSeach = 0;

                    Tools.FindRtfFormater(rtfText, "\\f0", rtfPosition, ref insertPosFound, ref insertPosSeach);
                    if ((tb.SelectionFont != null) && (tb.SelectionFont.Bold))
                    {
                        Tools.RemoveRtfSubString(ref rtfText, "\\b", 1);
                        tb.SelectedRtf = rtfText;
                    }
                    else
                    {
                        Tools.RemoveRtfSubString(ref rtfText, "\\b", insertPosFound);
                        rtfText = rtfText.Insert(insertPosFound + insertPosSeach, "{\\b");
                        tb.SelectedRtf = rtfText + "}";
                    }


                    // Writing SelectedRtf replaces the selected text, so the earlier start and
                    // length are set again to keep the same text selected for further toggles.
                    tb.SelectionStart = selStart;
                    tb.SelectionLength = selLength;
                }
                else
                // no selection
                {
                    if (tb.SelectionFont != null)
                    {
                        // XOR flips only the bold bit: Bold | Italic becomes Italic, and Italic
                        // becomes Bold | Italic.
                        FontStyle fontStyle = tb.SelectionFont.Style ^ System.Drawing.FontStyle.Bold;
                        tb.SelectionFont = new Font(tb.SelectionFont.FontFamily, tb.SelectionFont.Size, fontStyle);
                    }

                }

                // The checkmark follows the font after the change, not the action that was asked
                // for.
                if ((tb.SelectionFont != null) && (tb.SelectionFont.Bold))
                    SetBoldCheckmark(true);
                else
                    SetBoldCheckmark(false);
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Same RTF approach as EditBoxBold, using the \i control word.
        /// </summary>
        public static void EditBoxItalic(RichTextBoxPrintCtrl tb)
        {
            try
            {
                if (tb.SelectionLength > 0)
                {
                    int selStart = tb.SelectionStart;
                    int selLength = tb.SelectionLength;

                    string rtfText = tb.SelectedRtf;
                    int rtfPosition = rtfText.IndexOf("\\f0") + 3;
                    int insertPosFound, insertPosSeach;
                    insertPosFound = insertPosSeach = 0;

                    Tools.FindRtfFormater(rtfText, "\\f0", rtfPosition, ref insertPosFound, ref insertPosSeach);
                    if ((tb.SelectionFont != null) && (tb.SelectionFont.Italic))
                    {
                        Tools.RemoveRtfSubString(ref rtfText, "\\i", 1);
                        tb.SelectedRtf = rtfText;
                    }
                    else
                    {
                        Tools.RemoveRtfSubString(ref rtfText, "\\i", insertPosFound);
                        rtfText = rtfText.Insert(insertPosFound + insertPosSeach, "{\\i");
                        tb.SelectedRtf = rtfText + "}";
                    }


                    tb.SelectionStart = selStart;
                    tb.SelectionLength = selLength;

                }
                else
                {
                    if (tb.SelectionFont != null)
                    {
                        FontStyle fontStyle = tb.SelectionFont.Style ^ System.Drawing.FontStyle.Italic;
                        tb.SelectionFont = new Font(tb.SelectionFont.FontFamily, tb.SelectionFont.Size, fontStyle);

                    }
                }

                if ((tb.SelectionFont != null) && (tb.SelectionFont.Italic))
                    SetItalicCheckmark(true);
                else
                    SetItalicCheckmark(false);
            }
            catch (Exception)
            {
            }
        }

        public static void EditBoxUnderline(RichTextBoxPrintCtrl tb)
        {
            try
            {
                if (tb.SelectionLength > 0)
                {
                    int selStart = tb.SelectionStart;
                    int selLength = tb.SelectionLength;

                    string rtfText = tb.SelectedRtf;
                    int rtfPosition = rtfText.IndexOf("\\f0") + 3;
                    int insertPosFound, insertPosSeach;
                    insertPosFound = insertPosSeach = 0;

                    Tools.FindRtfFormater(rtfText, "\\f0", rtfPosition, ref insertPosFound, ref insertPosSeach);
                    if ((tb.SelectionFont != null) && (tb.SelectionFont.Underline))
                    {
                        Tools.RemoveRtfSubString(ref rtfText, "\\ul", 1);
                        tb.SelectedRtf = rtfText;
                    }
                    else
                    {
                        Tools.RemoveRtfSubString(ref rtfText, "\\ul", insertPosFound);
                        rtfText = rtfText.Insert(insertPosFound + insertPosSeach, "{\\ul");
                        tb.SelectedRtf = rtfText + "}";
                    }

                    tb.SelectionStart = selStart;
                    tb.SelectionLength = selLength;
                }
                else
                {
                    if (tb.SelectionFont != null)
                    {
                        FontStyle fontStyle = tb.SelectionFont.Style ^ System.Drawing.FontStyle.Underline;
                        tb.SelectionFont = new Font(tb.SelectionFont.FontFamily, tb.SelectionFont.Size, fontStyle);
                    }
                }

                if ((tb.SelectionFont != null) && (tb.SelectionFont.Underline))
                    SetUnderlineCheckmark(true);
                else
                    SetUnderlineCheckmark(false);
            }


            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Same approach as EditBoxBold, using \strike.
        /// </summary>
        public static void EditBoxStrickeThrough(RichTextBoxPrintCtrl tb)
        {
            try
            {
                if (tb.SelectionLength > 0)
                {
                    int selStart = tb.SelectionStart;
                    int selLength = tb.SelectionLength;

                    string rtfText = tb.SelectedRtf;
                    int rtfPosition = rtfText.IndexOf("\\f0") + 3;
                    int insertPosFound, insertPosSeach;
                    insertPosFound = insertPosSeach = 0;

                    Tools.FindRtfFormater(rtfText, "\\f0", rtfPosition, ref insertPosFound, ref insertPosSeach);
                    if ((tb.SelectionFont != null) && (tb.SelectionFont.Strikeout))
                    {
                        Tools.RemoveRtfSubString(ref rtfText, "\\strike", 1);
                        tb.SelectedRtf = rtfText;
                    }
                    else
                    {
                        Tools.RemoveRtfSubString(ref rtfText, "\\strike", insertPosFound);
                        rtfText = rtfText.Insert(insertPosFound + insertPosSeach, "{\\strike");
                        tb.SelectedRtf = rtfText + "}";
                    }

                    tb.SelectionStart = selStart;
                    tb.SelectionLength = selLength;
                }
                else
                {
                    if (tb.SelectionFont != null)
                    {
                        FontStyle fontStyle = tb.SelectionFont.Style ^ System.Drawing.FontStyle.Strikeout;
                        tb.SelectionFont = new Font(tb.SelectionFont.FontFamily, tb.SelectionFont.Size, fontStyle);
                    }
                }

                if ((tb.SelectionFont != null) && (tb.SelectionFont.Strikeout))
                    SetStrikeThroughCheckmark(true);
                else
                    SetStrikeThroughCheckmark(false);
            }

           
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies a font to the text box and records its name in Global.textFontFamily. With a
        /// selection, the RTF font table is removed and a single entry for fontName is put at the
        /// position RemoveRtfFontTable reports; other font-number references are then stripped, so
        /// the selection uses only that entry. Without a selection the name applies to the next
        /// typed text, keeping size, style and unit when SelectionFont is known.
        /// </summary>
        public static void SetFontFamily(String fontName, RichTextBoxPrintCtrl tb)
        {
            Global.textFontFamily = fontName;

            int rtfStart = tb.SelectionStart;
            int rtfLength = tb.SelectionLength;

            string charSet;

            if (rtfLength > 0)
            {
                // Symbol fonts get RTF character set 2, the symbol set, and every other font gets
                // set 1. The text is joined after \f in the entry, forming \fcharset2 or
                // \fcharset1.
                switch (fontName)
                {
                    case "Webdings" :
                    case "Wingdings" :
                    case "Wingdings 2" :
                    case "Wingdings 3" :

                
                    case "SWGamekeys MT" : 
                        charSet = "charset2 "; // Symbol-Zeichensatz
                        break;
                    default : 
                        charSet = "charset1 ";
                        break;
                }

                string rtfString = tb.SelectedRtf;

                int rtfSearchPos = 0;

                Tools.RemoveRtfFontTable(ref rtfString, ref rtfSearchPos);

                // Font 0 becomes fontName with family \fnil and the chosen charset, and ;} closes
                // the entry.
                var fd = "\\f0" + "\\fnil" + "\\f" + charSet + fontName + ";}";
                rtfString = rtfString.Insert(rtfSearchPos, fd);

                // Removes \f1, then \f2, \f3 and so on, stopping at the first number whose removal
                // finds nothing. Afterwards \f2 and \f1 are removed once more.
                int counter = 2;
                string temp = "\\f1";
                while (Tools.RemoveRtfSubString(ref rtfString, temp, rtfSearchPos))
                {
                    temp = "\\f" + counter.ToString();
                    counter++;
                }
                Tools.RemoveRtfSubString(ref rtfString, "\\f2", rtfSearchPos);
                Tools.RemoveRtfSubString(ref rtfString, "\\f1", rtfSearchPos);

                tb.SelectedRtf = rtfString;

                tb.SelectionStart = rtfStart;
                tb.SelectionLength = rtfLength;
            }
            else
            // there is no selection
            {
                if (tb.SelectionFont != null)
                {
                    tb.SelectionFont = new Font(fontName, tb.SelectionFont.Size, tb.SelectionFont.Style, tb.SelectionFont.Unit);
                }
                else
                {
                    tb.SelectionFont = new Font(fontName, tb.Font.Size);
                }
            }
         


        }

        /// <summary>
        /// Sets the font size from a whole-number string. RTF \fs counts half-points, so with a
        /// selection the value is doubled: 12 becomes \fs24 and replaces the first \fs code found.
        /// Without a selection the value is used in points directly. A value like 10.5 fails
        /// conversion and the exception is swallowed, so nothing changes.
        /// </summary>
        public static void SetFontSize(String fontSize, RichTextBoxPrintCtrl tb)
        {
            try
            {
                if (tb.SelectionLength > 0)
                {
                    int size = Convert.ToInt16(fontSize, ListTools.culture) * 2;

                    int rtfStart = tb.SelectionStart;
                    int rtfLength = tb.SelectionLength;

                    string rtfString = tb.SelectedRtf;
                    int prefix, index;
                    prefix = index = 0;

                    // Searches from position 1 for the first \fs code; prefix is where the new \fs
                    // value goes once the old one is removed.
                    Tools.FindRtfFormater(rtfString, "\\fs", 1, ref prefix, ref index);
                    Tools.RemoveRtfSubString(ref rtfString, "\\fs", prefix);


                    rtfString = rtfString.Insert(prefix, "\\fs" + size.ToString());
                    tb.SelectedRtf = rtfString;
                    tb.SelectionStart = rtfStart;
                    tb.SelectionLength = rtfLength;
                }
                else
                {
                    int size = Convert.ToInt16(fontSize, ListTools.culture);

                    if (tb.SelectionFont != null)
                    {
                        tb.SelectionFont = new Font(tb.Font.FontFamily, size, tb.SelectionFont.Style, tb.SelectionFont.Unit);
                    }
                    else
                    {
                        // Without a SelectionFont, the string is parsed with the current culture
                        // rather than ListTools.culture.
                        tb.SelectionFont = new Font(tb.Font.FontFamily, Convert.ToInt16(fontSize));
                    }
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Toggles a character offset on the active text box, after first returning focus to it.
        /// Any nonzero offset is cleared. Otherwise the selection moves up for super or down for
        /// sub by half its font size, truncated: an 11 pt font gives 5 or -5.
        /// </summary>
        public static void EditBoxSuperScript(bool super)
        {
            Global.window.ResetFocus();

            if (Global.actualTextBox != null)
            {

                RichTextBoxPrintCtrl actualBox = Global.actualTextBox;
                if (actualBox.SelectionFont != null)
                {
                    int offset = 0;
                    offset = (int)(actualBox.SelectionFont.Size / 2.0f);
                    if (!super)
                    {
                        offset = 0 - offset;
                    }

                    if (actualBox.SelectionCharOffset != 0)
                    {
                        actualBox.SelectionCharOffset = 0;
                    }
                    else
                    {
                        actualBox.SelectionCharOffset = offset;
                    }
                    

                }
            }
        }

        /// <summary>
        /// The slider commands are enabled only on an unlocked page with an active slider box.
        /// </summary>
        private void InitCommandSliderDelete()
        {
            bindingSliderDelete = new CommandBinding(RoutingCommandSliderDelete);
            bindingSliderDelete.CanExecute += RibbonButtonSliderDelete_CanExecute;
            bindingSliderDelete.Executed += RibbonButtonSliderDelete_Execute;
            this.CommandBindings.Add(bindingSliderDelete);
        }

        private void RibbonButtonSliderDelete_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((!Global.IsPageLocked) && (Global.actualSliderBox != null));
        }

        /// <summary>
        /// Releases the slider box through FreeBox and clears the global reference, so later
        /// commands see no active slider.
        /// </summary>
        private void RibbonButtonSliderDelete_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if  (Global.actualSliderBox != null)
            {
                Global.actualSliderBox.FreeBox();
                Global.actualSliderBox = null;
            }
        }

        private void InitCommandSliderAutoCalc()
        {
            bindingSliderAutocalc = new CommandBinding(RoutingCommandSliderAutocalc);
            bindingSliderAutocalc.CanExecute += RibbonButtonSliderAutocalc_CanExecute;
            bindingSliderAutocalc.Executed += RibbonButtonSliderAutocalc_Execute;
            this.CommandBindings.Add(bindingSliderAutocalc);
        }

        /// <summary>
        /// Besides reporting CanExecute, this enables or disables the slider selection radio button
        /// and colors it black or the disabled gray from Global, so the button follows every
        /// command requery.
        /// </summary>
        private void RibbonButtonSliderAutocalc_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = ((!Global.IsPageLocked) && (Global.actualSliderBox != null));

            Global.window.RadioButtonSliderSelection.IsEnabled = e.CanExecute;

            if (e.CanExecute == true)
            {
                Global.window.RadioButtonSliderSelection.Foreground = new SolidColorBrush(System.Windows.Media.Colors.Black);
            }
            else
            {
                System.Windows.Media.Color color = System.Windows.Media.Color.FromRgb(Global.disabledRed, Global.disabledGreen, Global.disabledBlue);
                Global.window.RadioButtonSliderSelection.Foreground = new SolidColorBrush(color);
            }
            
        }

        /// <summary>
        /// Flips the global slider autocalc flag; the active box and the ribbon toggle are updated
        /// only when a slider box exists.
        /// </summary>
        private void RibbonButtonSliderAutocalc_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (Global.IsSliderAutocal == true)
            {
                Global.IsSliderAutocal = false;
                if (Global.actualSliderBox != null)
                {
                    Global.actualSliderBox.IsAutoCalc = false;
                    RibbonButtonSliderAutocalc.IsChecked = false;
                }
            }
            else
            {
                Global.IsSliderAutocal = true;
                if (Global.actualSliderBox != null)
                {
                    Global.actualSliderBox.IsAutoCalc = true;
                    RibbonButtonSliderAutocalc.IsChecked = true;
                }
            }
        }

        /// <summary>
        /// Hands range selection to the active slider box, if there is one.
        /// </summary>
        private void SliderRangeSelection_Click(object sender, RoutedEventArgs e)
        {
            SliderBox actual = Global.actualSliderBox;
            if (actual != null)
            {
                actual.SetSelection();
            }
        }

        private void InitCommandNewLabel()
        {
            bindingNewLabel = new CommandBinding(CommandNewLabel);
            bindingNewLabel.CanExecute += CommandNewLabel_CanExecute;
            bindingNewLabel.Executed += CommandNewLabel_Executed;
            this.CommandBindings.Add(bindingNewLabel);
        }

        /// <summary>
        /// A new label needs a chart or image box to attach to.
        /// </summary>
        private void CommandNewLabel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Global.IsChartBoxSelected || Global.IsImageBoxSelected;
        }

        /// <summary>
        /// Refuses with a beep while the report page is locked. Otherwise creates a label at 20,20
        /// with the LabelTools colors, font and rotation, and resets the shared transparency
        /// default to false. The font is cloned so each label holds its own Font objects. The label
        /// is parented to the chart control or the image's picture, parentBox is set to the owning
        /// box, and the label becomes the active one.
        /// </summary>
        private void CommandNewLabel_Executed(object sender, RoutedEventArgs e)
        {
            if (Global.ReportPageLock)
            {
                Console.Beep();
                return;
            }
            else
            {
                LabelBox l = new LabelBox();

                l.AddBox();
                l.Text = "Label";

                l.LabelLeft = 20;
                l.LabelTop = 20;

                l.ForeColor = LabelTools.ForeColor;
                l.BackColor = LabelTools.BackGround;

                l.IsTransparent = false;
                LabelTools.Transparent = false;
                SetLabelTransparentCheckMark(false);


                l.defaultFont = (Font)LabelTools.DefaultFont.Clone();
                l.Font = (Font)LabelTools.DefaultFont.Clone();


                l.RotateAngle  = LabelTools.RotationAngle;

                if (Global.IsChartBoxSelected)
                {
                    l.Parent = Global.actualChart;
                    l.parentBox = Global.actualChartBox;

                }
                else if (Global.IsImageBoxSelected)
                {
                    l.Parent = Global.actualImageBox.picture;
                    l.parentBox = Global.actualImageBox;
                }

                l.SetActualLabel(l.label);
            }
        }

        private void InitCommandLabelText()
        {
            bindingLabelText = new CommandBinding(CommandLabelText);
            bindingLabelText.CanExecute += CommandLabelInfoText_CanExecute;
            bindingLabelText.Executed += CommandLabelInfoText_Executed;
            this.CommandBindings.Add(bindingLabelText);
        }

        /// <summary>
        /// Moves keyboard focus away from sender to the nearest focusable ancestor, starting at its
        /// logical Parent and then walking the visual tree. If no ancestor can take focus, focus
        /// stays where it is.
        /// </summary>
        public void ClearFocus(Control sender)
        {
            for (DependencyObject parent = sender.Parent; parent != null; parent = VisualTreeHelper.GetParent(parent))
            {
                var element = parent as UIElement;
                if (element != null && element.Focusable)
                {
                    element.Focus();
                    break;
                }
            }
        }

        /// <summary>
        /// Enabled only when a label is selected and the reference text is not empty.
        /// </summary>
        private void CommandLabelInfoText_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Global.IsLabelSelected && RibbonTextBoxLabelReference.Text != "";
        }

        /// <summary>
        /// Copies the ribbon reference text into the active label, resets its first reference
        /// element to default and marks it as info text. The text is then written into the label
        /// and focus leaves the ribbon text box.
        /// </summary>
        private void CommandLabelInfoText_Executed(object sender, RoutedEventArgs e)
        {
            LabelBox la = Global.actualLabelBox;
            la.referenceText = RibbonTextBoxLabelReference.Text;
            la.reference[0] = default(TChar);
            la.infoText = true;

            DisplayTools.WriteTextToLabel(la, la.referenceText, false);

            ClearFocus(RibbonTextBoxLabelReference);
        }

        private void InitCommandLabelRotationAngle()
        {
            bindingLabelRotationAngle = new CommandBinding(CommandLabelRotationAngle);
            bindingLabelRotationAngle.CanExecute += CommandLabelRotationAngle_CanExecute;
            bindingLabelRotationAngle.Executed += CommandLabelRotationAngle_Executed;
            this.CommandBindings.Add(bindingLabelRotationAngle);
        }

        /// <summary>
        /// Always enabled, because the angle is stored for new labels even when no label is
        /// selected.
        /// </summary>
        private void CommandLabelRotationAngle_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        /// <summary>
        /// Parses the angle with ListTools.culture and truncates it: 45.7 shows as 45 in the box
        /// and is applied to a selected label as 45, while LabelTools.RotationAngle keeps 45.7. A
        /// bad entry shows a message and changes nothing. Focus leaves the text box in both cases.
        /// </summary>
        public void CommandLabelRotationAngle_Executed(object sender, RoutedEventArgs e)
        {
            try
            {
                double decimalAngle = Convert.ToDouble(RibbonTextBoxLabelRotateAngle.Text, ListTools.culture);
                RibbonTextBoxLabelRotateAngle.Text = ((int)decimalAngle).ToString();
                if (Global.IsLabelSelected == true)
                {
                    Global.actualLabelBox.RotateAngle = (int)decimalAngle;
                }
                LabelTools.RotationAngle = decimalAngle;
            }
            catch (Exception excpt)
            {
                MessageBox.Show(excpt.Message, "Invalid rotate angle");
            }

            ClearFocus(RibbonTextBoxLabelRotateAngle);
        }

        private void InitCommandDeleteLabel()
        {
            bindingDeleteLabel = new CommandBinding(CommandDeleteLabel);
            bindingDeleteLabel.CanExecute += CommandDeleteLabel_CanExecute;
            bindingDeleteLabel.Executed += CommandDeleteLabel_Executed;
            this.CommandBindings.Add(bindingDeleteLabel);
        }

        private void CommandDeleteLabel_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = Global.IsLabelSelected;
        }

        /// <summary>
        /// Frees the active label and clears the global reference.
        /// </summary>
        private void CommandDeleteLabel_Executed(object sender, RoutedEventArgs e)
        {
            LabelBox  la = Global.actualLabelBox;
            if (la != null)
            {
                la.FreeBox();
                Global.actualLabelBox = null;
            }
        }

        /// <summary>
        /// Hides a box's tool strip and reclaims its space. The box moves down by toolBoxHeight and
        /// its height shrinks by the same amount: Top 100 and height 400 with toolBoxHeight 30
        /// become 130 and 370. The inner control is then placed at TopMargin, plus 2 for images.
        /// The box stays hidden during the change and is refreshed before it is shown again.
        /// </summary>
        public static void HideBoxToolBar(Box b)
        {
            b.Hide();
            b.IsToolBoxVisible = false;

            if (b is ChartBox)
            {
                ChartBox chart = (ChartBox)b;
                chart.ToolBar.Hide();
                b.Top += Global.toolBoxHeight;
                chart.height -= Global.toolBoxHeight;
                chart.chart.Top = chart.TopMargin;
            }
            else if (b is EditBox)
            {
                (b as EditBox).toolBar.Hide();
                b.Top += Global.toolBoxHeight;
                (b as EditBox).height -= Global.toolBoxHeight;
                (b as EditBox).edit.Top = b.TopMargin;
            }
            else if (b is ProgramBox)
            {
                (b as ProgramBox).toolBar.Hide();
                b.Top += Global.toolBoxHeight;
                (b as ProgramBox).height -= Global.toolBoxHeight;
                (b as ProgramBox).ed.Top = b.TopMargin;
            }
            else if (b is ImageBox)
            {
                (b as ImageBox).toolBar.Hide();
                b.Top += Global.toolBoxHeight;
                (b as ImageBox).height -= Global.toolBoxHeight;
                (b as ImageBox).picture.Top = b.TopMargin + 2;
            }
            b.Refresh();
            b.Show();
        }
    }
}
