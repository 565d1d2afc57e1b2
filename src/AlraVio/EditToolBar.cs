/*
 * Hosts a WPF formatting toolbar inside a Windows Forms ElementHost, placed above one EditBox's
 * rich text control. The constructor builds a locked ToolBarTray holding a single ToolBar and adds
 * buttons and check boxes in display order, each with its own image copy, tooltip and Click
 * handler. Handlers work on the EditBox's edit control in one of three ways: directly, through
 * static MainWindow helpers, or, for the font-size steps, by rewriting the selection's RTF and
 * assigning it back. The alignment and word-wrap clicks go to the EditBox's own handlers, which
 * its popup menu also uses.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms.Integration;
using System.Windows;
using System.Windows.Controls;


namespace AlraVio
{
    public class EditToolBar : ElementHost
    {
        /// <summary>
        /// The box this toolbar formats. Only the EditBox constructor sets it; with the
        /// parameterless constructor it stays null.
        /// </summary>
        private EditBox _editBox;

        /// <summary>
        /// Read from Global.window when the instance is created, so it holds whatever window was
        /// set at that moment.
        /// </summary>
        MainWindow mw = Global.window;

        /// <summary>
        /// Root of the hosted WPF tree; it is assigned to Child in the constructor.
        /// </summary>
        System.Windows.Controls.ToolBarTray tray = new ToolBarTray();

        WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();

        Button buttonClose = new Button();
        Button buttonSendToBack = new Button();
        Button buttonHide = new Button();

        Button buttonFont = new Button();
        Button buttonFontInc = new Button();
        Button buttonFontDec = new Button();
        public System.Windows.Controls.Ribbon.RibbonMenuButton menuButtonFont = new System.Windows.Controls.Ribbon.RibbonMenuButton();

        public ComboBox fontCombo = new ComboBox();

        public CheckBox buttonWordWrap = new CheckBox();
        public CheckBox buttonBold = new CheckBox();
        public CheckBox buttonItalic = new CheckBox();
        public CheckBox buttonUnderline = new CheckBox();
        public CheckBox buttonStrikeThrough = new CheckBox();
        Button buttonFontColor = new Button();
        Button buttonFontBackColor = new Button();
        public CheckBox buttonSuperScript = new CheckBox();
        public CheckBox buttonSubScript = new CheckBox();
        public CheckBox buttonAlignLeft = new CheckBox();
        public CheckBox buttonAlignRight = new CheckBox();
        public CheckBox buttonAlignCenter = new CheckBox();
        Button buttonSelectAll = new Button();

        /// <summary>
        /// Public separators placed between the button groups, in numeric order from left to right.
        /// </summary>
        public Separator seperator1 = new Separator(),
                         seperator2 = new Separator(),
                         seperator3 = new Separator(),
                         seperator4 = new Separator(),
                         seperator5 = new Separator();

        TextBlock tb1 = new TextBlock();

        /// <summary>
        /// Creates an empty host: no tray is attached and _editBox stays null.
        /// </summary>
        public EditToolBar() : base() { }
        public EditToolBar(EditBox eb)
        {
            this._editBox = eb;

            // Dimensions of the element host
            this.Location = new System.Drawing.Point(eb.edit.Left, Global.margin);
            // Sits at the edit control's left edge and Global.margin from the top, with the edit
            // control's width and a fixed Global.toolBoxHeight height.
            this.Size = new System.Drawing.Size(eb.edit.Width, Global.toolBoxHeight);

            this.tray.HorizontalAlignment = HorizontalAlignment.Stretch;
            // Cloned so that this toolbar gets its own brush instance instead of sharing the
            // static one.
            this.tray.Background = MainWindow.BlueGradientColorBrush.Clone();
            this.Child = this.tray;

            this.tray.ToolBars.Add(this.toolBar);
            // Locking stops the user from dragging the toolbar around inside the tray.
            ToolBarTray.SetIsLocked(this.toolBar, true);
            this.toolBar.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            // Items that do not fit in the host's width move into the overflow drop-down instead
            // of being clipped.
            this.toolBar.IsOverflowButtonVisible = Visibility.Visible;
            this.toolBar.MouseEnter += new System.Windows.Input.MouseEventHandler(toolBar_MouseEnter);

            // Each button gets its own image from CloneImage, because a WPF element can have only
            // one parent.
            this.buttonClose.Content = Global.window.ImageClose.CloneImage();
            this.buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
            this.buttonClose.Click += new RoutedEventHandler(buttonClose_Click);
            this.toolBar.Items.Add(this.buttonClose);

            this.buttonHide.Content = Global.window.ImageHide16.CloneImage();
            this.buttonHide.ToolTip = ToolTips.BoxHideToolbarToolTip;
            this.buttonHide.Click += new RoutedEventHandler(buttonHide_Click);
            this.toolBar.Items.Add(this.buttonHide);

            this.buttonSendToBack.Content = Global.window.ImageSendToBack.CloneImage();
            this.buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
            this.buttonSendToBack.Click += new RoutedEventHandler(buttonSendToBack_Click);
            this.toolBar.Items.Add(this.buttonSendToBack);

            // WordWrap
            this.buttonWordWrap.Content = Global.window.ImageWordWrap32.CloneImage();
            this.buttonWordWrap.ToolTip = ToolTips.TextWordWrapToolTip;
            // Uses the EditBox handler shared with the popup menu, so word wrap behaves the same
            // from either place.
            this.buttonWordWrap.Click += new RoutedEventHandler(_editBox.ButtonWordWrap_Click);
            this.toolBar.Items.Add(this.buttonWordWrap);

            this.toolBar.Items.Add(this.seperator1);

            // Font and font dialog
            this.buttonFont.Content = mw.ImageFontSettings.CloneImage();
            this.buttonFont.ToolTip = ToolTips.TextFontDialogToolTip;
            this.buttonFont.Click += new RoutedEventHandler(buttonFont_Click);
            this.toolBar.Items.Add(this.buttonFont);

            // Font size inc & dec
            this.buttonFontInc.Content = mw.ImageFontInc.CloneImage();
            this.buttonFontInc.ToolTip = ToolTips.TextFontSizeIncToolTip;
            this.buttonFontInc.Click += new RoutedEventHandler(buttonFontInc_Click);
            this.toolBar.Items.Add(this.buttonFontInc);

            this.buttonFontDec.Content = mw.ImageFontDec.CloneImage();
            this.buttonFontDec.ToolTip = ToolTips.TextFontSizeDecToolTip;
            this.buttonFontDec.Click += new RoutedEventHandler(buttonFontDec_Click);
            this.toolBar.Items.Add(this.buttonFontDec);

            this.toolBar.Items.Add(this.seperator2);

            // Bold, Italic, Underline and Strickthrough
            this.buttonBold.Content = mw.ImageBold.CloneImage();
            this.buttonBold.ToolTip = ToolTips.TextBoldToolTip;
            this.buttonBold.Click += new RoutedEventHandler(buttonBold_Click);
            this.toolBar.Items.Add(this.buttonBold);

            this.buttonItalic.Content = mw.ImageItalic.CloneImage();
            this.buttonItalic.ToolTip = ToolTips.TextItalicToolTip;
            this.buttonItalic.Click += new RoutedEventHandler(buttonItalic_Click);
            this.toolBar.Items.Add(this.buttonItalic);

            this.buttonUnderline.Content = mw.ImageUnderline.CloneImage();
            this.buttonUnderline.ToolTip = ToolTips.TextUnderlineToolTip;
            this.buttonUnderline.Click += new RoutedEventHandler(buttonUnderline_Click);
            this.toolBar.Items.Add(this.buttonUnderline);

            this.buttonStrikeThrough.Content = mw.ImageStrikeThrough.CloneImage();
            this.buttonStrikeThrough.ToolTip = ToolTips.TextStrikeThroughToolTip;
            this.buttonStrikeThrough.Click += new RoutedEventHandler(buttonStrikeThrough_Click);
            this.toolBar.Items.Add(this.buttonStrikeThrough);

            this.toolBar.Items.Add(this.seperator3);

            // Font color and font back color
            this.buttonFontColor.Content = Global.window.ImageTextForeground.CloneImage();
            this.buttonFontColor.ToolTip = ToolTips.TextForeColorToolTip;
            this.buttonFontColor.Click += new RoutedEventHandler(buttonFontColor_Click);
            this.toolBar.Items.Add(this.buttonFontColor);

            this.buttonFontBackColor.Content = Global.window.ImageTextBackground.CloneImage();
            this.buttonFontBackColor.ToolTip = ToolTips.TextBackColorToolTip;
            this.buttonFontBackColor.Click += new RoutedEventHandler(buttonFontBackColor_Click);
            this.toolBar.Items.Add(this.buttonFontBackColor);

            this.toolBar.Items.Add(this.seperator4);

            // SubScript and SuperScript
            this.buttonSuperScript.Content = Global.window.ImageSuperScript.CloneImage();
            this.buttonSuperScript.ToolTip = ToolTips.TextSuperScriptToolTip;
            this.buttonSuperScript.Click += new RoutedEventHandler(buttonSuperScript_Click);
            this.toolBar.Items.Add(this.buttonSuperScript);

            this.buttonSubScript.Content = Global.window.ImageSubScript.CloneImage();
            this.buttonSubScript.ToolTip = ToolTips.TextSubScriptToolTip;
            this.buttonSubScript.Click += new RoutedEventHandler(buttonSubScript_Click);
            this.toolBar.Items.Add(this.buttonSubScript);

            this.toolBar.Items.Add(this.seperator5);

            // AlignLeft/Right etc
            this.buttonAlignLeft.Content = Global.window.ImageAlignLeft.CloneImage();
            this.buttonAlignLeft.ToolTip = ToolTips.TextAlignLeftToolTip;
            this.buttonAlignLeft.Click += new RoutedEventHandler(_editBox.AlignLeft_Click);
            this.toolBar.Items.Add(this.buttonAlignLeft);

            this.buttonAlignCenter.Content = Global.window.ImageAlignCenter.CloneImage();
            this.buttonAlignCenter.ToolTip = ToolTips.TextAlignCenterToolTip;
            this.buttonAlignCenter.Click += new RoutedEventHandler(_editBox.AlignCenter_Click);
            this.toolBar.Items.Add(this.buttonAlignCenter);

            this.buttonAlignRight.Content = Global.window.ImageAlignRight.CloneImage();
            this.buttonAlignRight.ToolTip = ToolTips.TextAlignRightToolTip;
            this.buttonAlignRight.Click += new RoutedEventHandler(_editBox.AlignRight_Click);
            this.toolBar.Items.Add(this.buttonAlignRight);

            this.buttonSelectAll.Content = Global.window.ImageSelectAll.CloneImage();
            this.buttonSelectAll.ToolTip = ToolTips.TextSelectAllToolTip;
            this.buttonSelectAll.Click += new RoutedEventHandler(buttonSelectAll_Click);
            this.toolBar.Items.Add(this.buttonSelectAll);

        }
        /// <summary>
        /// Resets the host's Windows Forms cursor to the arrow whenever the pointer enters the
        /// toolbar, whatever cursor the host had before.
        /// </summary>
        void toolBar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// Hiding goes through a static MainWindow helper that receives the box, not through this
        /// host.
        /// </summary>
        void buttonHide_Click(object sender, RoutedEventArgs e) { MainWindow.HideBoxToolBar(this._editBox); }
        void buttonClose_Click(object sender, RoutedEventArgs e) { this._editBox.Free(); }
        void buttonSendToBack_Click(object sender, RoutedEventArgs e) { this._editBox.SendToBack(); }
        /// <summary>
        /// Opens the Windows Forms font dialog and applies only the attributes that changed,
        /// through MainWindow helpers, so unchanged ones keep their per-character values. Any
        /// exception is caught and ignored.
        /// </summary>
        void buttonFont_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string oldFontName = "";
                float oldSize = 0;

                System.Windows.Forms.FontDialog fd = new System.Windows.Forms.FontDialog();
                fd.ShowColor = true;
                fd.ShowEffects = false;
                fd.ShowHelp = false;
                fd.ScriptsOnly = false;

                // SelectionFont is null for a mixed-font selection, and the dialog then keeps its
                // default font.
                if (this._editBox.edit.SelectionFont != null)
                {
                    fd.Font = (System.Drawing.Font)this._editBox.edit.SelectionFont.Clone();
                }

                // The baseline is taken after any preselection, so the comparisons below measure
                // against what the dialog opened with.
                oldFontName = fd.Font.Name;
                oldSize = fd.Font.Size;

                fd.ShowDialog();

                // A new family name replaces only the family, and the existing sizes stay as they
                // were.
                if (oldFontName != fd.Font.Name)
                {
                    MainWindow.SetFontFamily(fd.Font.Name, _editBox.edit);
                }
                // Differences under one point are ignored. For example, 10 to 10.5 changes
                // nothing, while 10 to 13.7 sends "14".
                if (Math.Abs(oldSize - fd.Font.Size) >= 1)
                {
                    MainWindow.SetFontSize(Math.Round(fd.Font.Size).ToString(), _editBox.edit);
                }
                fd.Dispose();
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Increases every font size in the selection by rewriting each RTF \fs control word, whose
        /// value is in half-points, and writing the result back as the selection.
        /// </summary>
        void buttonFontInc_Click(object sender, RoutedEventArgs e)
        {
            // Changes font size - increase

            RichTextBoxPrintCtrl tempBox = _editBox.edit;
            int startPos = tempBox.SelectionStart;
            int length = tempBox.SelectionLength;
            string selectedText = tempBox.SelectedRtf;

            // formatStart is where the next search begins. formatPos starts at 1 and is then set
            // by the search; the loop runs while it is positive.
            int formatStart = 0;
            int formatPos = 1;
            int formatLength = 0;

            try
            {
                Tools.FindRtfFormater(selectedText, @"\fs", formatStart, ref formatPos, ref formatLength);
                while (formatPos > 0)
                {
                    // The next search starts just past the current control word, measured in the
                    // text as it was before this rewrite.
                    formatStart = formatPos + formatLength;
                    // Skips the three characters of "\fs", so the substring is the digits alone. A
                    // non-numeric value throws, and the catch then leaves the box unchanged.
                    int pos = formatPos + 3;
                    int length2 = formatLength - 3;

                    // Extract font height           
                    int fSize = System.Convert.ToInt16(selectedText.Substring(pos, length2));

                    // Larger sizes take larger steps. For example, \fs20 (10 pt) becomes 22, \fs40
                    // becomes 44, \fs70 becomes 78 and \fs100 becomes 116. Above 160 (80 pt) the
                    // loop stops, and later \fs words are left as they are.
                    if (fSize <= 24) fSize += 2;
                    else if (fSize <= 56) fSize += 4;
                    else if (fSize <= 80) fSize += 8;
                    else if (fSize <= 160) fSize += 16;
                    else break;

                    // Swaps the old digits for the new value in place; the new value may have a
                    // different number of digits.
                    selectedText = selectedText.Remove(pos, length2);
                    selectedText = selectedText.Insert(pos, fSize.ToString());
                    Tools.FindRtfFormater(selectedText, @"\fs", formatStart, ref formatPos, ref formatLength);
                }
                // Assigning SelectedRtf replaces the selection, so the saved start and length are
                // used to select the same range again.
                tempBox.SelectedRtf = selectedText;
                tempBox.SelectionStart = startPos;
                tempBox.SelectionLength = length;
            }
            catch (System.Exception) { }
        }
        /// <summary>
        /// Mirror of the increase handler: it steps every \fs value in the selection down and
        /// writes the RTF back.
        /// </summary>
        void buttonFontDec_Click(object sender, RoutedEventArgs e)
        {
            // Changes font size - decrease

            RichTextBoxPrintCtrl tempBox = _editBox.edit;
            int startPos = tempBox.SelectionStart;
            int length = tempBox.SelectionLength;
            string selectedText = tempBox.SelectedRtf;

            int formatStart = 0;
            int formatPos = 1;
            int formatLength = 0;

            try
            {
                Tools.FindRtfFormater(selectedText, @"\fs", formatStart, ref formatPos, ref formatLength);
                while (formatPos > 0)
                {
                    formatStart = formatPos + formatLength;
                    int pos = formatPos + 3;
                    int length2 = formatLength - 3;
                    int fSize = System.Convert.ToInt16(selectedText.Substring(pos, length2));
                    // Sizes under 12 half-points (6 pt) end the loop, which sets the lower limit:
                    // \fs12 becomes 10, and nothing goes further.
                    if (fSize < 12) { break; }

                    // For example, \fs24 becomes 22, \fs40 becomes 36, \fs70 becomes 62 and \fs90
                    // becomes 74.
                    if (fSize <= 24) fSize -= 2;
                    else if (fSize <= 56) fSize -= 4;
                    else if (fSize <= 80) fSize -= 8;
                    else fSize -= 16;

                    selectedText = selectedText.Remove(pos, length2);
                    selectedText = selectedText.Insert(pos, fSize.ToString());
                    Tools.FindRtfFormater(selectedText, @"\fs", formatStart, ref formatPos, ref formatLength);
                }
                tempBox.SelectedRtf = selectedText;
                tempBox.SelectionStart = startPos;
                tempBox.SelectionLength = length;
            }
            catch (System.Exception) { }
        }

        /// <summary>
        /// The style toggles are static MainWindow helpers that receive the edit control directly.
        /// </summary>
        void buttonBold_Click(object sender, RoutedEventArgs e) { MainWindow.EditBoxBold(this._editBox.edit); }
        void buttonItalic_Click(object sender, RoutedEventArgs e) { MainWindow.EditBoxItalic(this._editBox.edit); }
        void buttonUnderline_Click(object sender, RoutedEventArgs e) { MainWindow.EditBoxUnderline(this._editBox.edit); }
        void buttonStrikeThrough_Click(object sender, RoutedEventArgs e) { MainWindow.EditBoxStrickeThrough(this._editBox.edit); }
        /// <summary>
        /// The current color is passed as the dialog's starting value, and whatever
        /// Tools.ColorDialog returns is assigned.
        /// </summary>
        void buttonFontColor_Click(object sender, RoutedEventArgs e) { this._editBox.edit.SelectionColor = Tools.ColorDialog(this._editBox.edit.SelectionColor); }
        void buttonFontBackColor_Click(object sender, RoutedEventArgs e) { this._editBox.edit.SelectionBackColor = Tools.ColorDialog(this._editBox.edit.SelectionBackColor); }
        void buttonSuperScript_Click(object sender, RoutedEventArgs e) { ChangeSubSuperScript(true); }
        void buttonSubScript_Click(object sender, RoutedEventArgs e) { ChangeSubSuperScript(false); }
        /// <summary>
        /// Toggles a vertical character offset on the selection: true raises it, false lowers it.
        /// </summary>
        public void ChangeSubSuperScript(bool super)
        {
            int pos = 0;
            // The offset is half the point size, truncated. An 11 pt selection gives 5, and
            // subscript gives -5. A mixed-font selection falls back to the control's Font.
            pos = (int)((this._editBox.edit.SelectionFont ?? this._editBox.edit.Font).Size / 2);

            if (!super)
            {
                // Negative value i.e. subscript
                pos = 0 - pos;
            }

            // Any non-zero offset is cleared, whichever direction it has, so pressing subscript on
            // superscripted text returns it to normal instead of flipping it.
            if (this._editBox.edit.SelectionCharOffset != 0)
            {
                this._editBox.edit.SelectionCharOffset = 0;
            }
            else
            {
                this._editBox.edit.SelectionCharOffset = pos;
            }
        }
        void buttonSelectAll_Click(object sender, RoutedEventArgs e)
        {
            // Keeps the selection highlighted while focus is on the toolbar rather than on the
            // text.
            this._editBox.edit.HideSelection = false;
            this._editBox.edit.SelectAll();
        }
    }
}
