/*
 * Builds the start page shown over the calculator box, and also fills the ribbon tooltip texts,
 * shows box toolbars and inserts scope boxes. InitCalulatorStartPage first settles the edition
 * flags in Global.versionCtrl from the stored license key and settings. It then calls the Show*
 * builders, which read those flags to decide which sections to append. Every builder appends WPF
 * controls to the StartColumn1 or StartColumn2 stack panels through the small Add* helpers, so the
 * order of calls is the order on screen. ShowStartPage hosts StartPanel in StartElementHost inside
 * the calculator box, and HideStartPage removes it. The registration sections keep their input and
 * message controls in fields that their click handlers later read and write.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml.Serialization;

namespace AlraVio
{
    /// <summary>
    /// Interaktionslogik für MainWindow.xaml
    /// </summary>
    ///
    public sealed partial class MainWindow : Window, IDisposable
    {
        /// <summary>
        /// Five box kinds are handled inline: chart, edit, program, image and DB table. For each,
        /// the box grows by Global.toolBoxHeight, its inner content moves down to TopMargin, and
        /// Top moves up by the same amount. The content therefore stays where it was on the page
        /// while the toolbar takes the new space above it. Slider and microphone boxes use their
        /// own ShowToolbar instead. Any other box only gets the flag, a Refresh and a Show.
        /// </summary>
        public void ShowBoxToolBar(Box b)
        {
            // The box is hidden while its size and position change and is shown again at the end,
            // so the half-changed layout is not drawn.
            b.Hide();
            b.IsToolBoxVisible = true;
            if (b is ChartBox)
            {
                ((ChartBox)b).ToolBar.Show();
                ((ChartBox)b).height += Global.toolBoxHeight;
                ((ChartBox)b).chart.Top = b.TopMargin;
                // Example: with Top 200, height 100 and toolBoxHeight 30, the box ends with Top
                // 170 and height 130, so the content still starts at page position 200.
                b.Top -= Global.toolBoxHeight;
            }
            else if (b is EditBox)
            {
                ((EditBox)b).ToolBar.Show();
                ((EditBox)b).height += Global.toolBoxHeight;
                ((EditBox)b).edit.Top = b.TopMargin;
                b.Top -= Global.toolBoxHeight;
            }
            else if (b is ProgramBox)
            {
                ((ProgramBox)b).ToolBar.Show();
                ((ProgramBox)b).height += Global.toolBoxHeight;
                ((ProgramBox)b).ed.Top = b.TopMargin;
                b.Top -= Global.toolBoxHeight;
            }
            else if (b is ImageBox)
            {
                ((ImageBox)b).ToolBar.Show();
                ((ImageBox)b).height += Global.toolBoxHeight;
                ((ImageBox)b).picture.Top = b.TopMargin;
                b.Top -= Global.toolBoxHeight;
            }
            else if (b is DBTableBox)
            {
                ((DBTableBox)b).toolBar.Show();
                ((DBTableBox)b).height += Global.toolBoxHeight;
                ((DBTableBox)b).host.Top = b.TopMargin;
                b.Top -= Global.toolBoxHeight;

            }
            else if (b is SliderBox)
            {
                ((SliderBox)b).ShowToolbar();
            }
            else if (b is MicrophoneBox)
            {
                (((MicrophoneBox)b).toolBar as MicrophoneToolBar).ShowToolbar();
            }
            // The box is repainted with the new layout before it becomes visible again.
            b.Refresh();
            b.Show();
        }

        /// <summary>
        /// Copies the texts held in ToolTips statics onto the ribbon tooltips and applies
        /// ToolTips.SetBorder to each one. It must run after ToolTips.InitToolTipsEng has loaded
        /// the strings, which the constructor ensures.
        /// </summary>
        private void RefreshTooltipBinding()
        {
            // Ribbon
            ToolTips.SetBorder(TooltipMathFontName);
            ToolTips.SetBorder(RibbonTooltipMathFontSize);
            ToolTips.SetBorder(ButtonSuperScriptToolTip);
            ToolTips.SetBorder(ButtonSubScriptToolTip);

            ToolTips.SetBorder(ButtonDegreeToolTip);
            ToolTips.SetBorder(ButtonRadianToolTip);
            ToolTips.SetBorder(ButtonGradianToolTip);
            ToolTips.SetBorder(RibbonTooltipMathDigitPlaces);
            ToolTips.SetBorder(TooltipMathFontName);
            ToolTips.SetBorder(TooltipMathFontName);
            ToolTips.SetBorder(TooltipMathFontName);
            ToolTips.SetBorder(TooltipMathFontName);
            ToolTips.SetBorder(TooltipMathFontName);
            ToolTips.SetBorder(TooltipMathFontName);
            ToolTips.SetBorder(TooltipMathFontName);
            ToolTips.SetBorder(TooltipMathFontName);

            // Each block that follows sets Title, Description and, where there is one,
            // FooterTitle, and then applies the border.
            ButtonReloadToolTip.Title = ToolTips.ReloadTitle;
            ButtonReloadToolTip.Description = ToolTips.ReloadDescription;
            ButtonReloadToolTip.FooterTitle = ToolTips.ReloadFooterTitle;
            ToolTips.SetBorder(ButtonReloadToolTip);

            ButtonOpenToolTip.Title = ToolTips.OpenTitle;
            ButtonOpenToolTip.Description = ToolTips.OpenDescription;
            ButtonOpenToolTip.FooterTitle = ToolTips.OpenFooterTitle;
            ToolTips.SetBorder(ButtonOpenToolTip);

            ButtonSaveToolTip.Title = ToolTips.SaveTitle;
            ButtonSaveToolTip.Description = ToolTips.SaveDescription;
            ButtonSaveToolTip.FooterTitle = ToolTips.SaveFooterTitle;
            ToolTips.SetBorder(ButtonSaveToolTip);

            ButtonPrintToolTip.Title = ToolTips.PrintWorksheetTitle;
            ButtonPrintToolTip.Description = ToolTips.PrintWorksheetDescription;
            ButtonPrintToolTip.FooterTitle = ToolTips.PrintWorksheetFooterTitle;
            ToolTips.SetBorder(ButtonPrintToolTip);

            ButtonPreviewToolTip.Title = ToolTips.PreviewWorksheetTitle;
            ButtonPreviewToolTip.Description = ToolTips.PreviewWorksheetDescription;
            ToolTips.SetBorder(ButtonPreviewToolTip);

            ButtonPageSetupToolTip.Title = ToolTips.PageSetupTitle;
            ButtonPageSetupToolTip.Description = ToolTips.PageSetupDescription;
            ToolTips.SetBorder(ButtonPageSetupToolTip);

            ButtonUndoToolTip.Title = ToolTips.UndoTitle;
            ButtonUndoToolTip.Description = ToolTips.UndoDescription;
            ButtonUndoToolTip.FooterTitle = ToolTips.UndoFooterTitle;
            ToolTips.SetBorder(ButtonUndoToolTip);

            ButtonRedoToolTip.Title = ToolTips.RedoTitle;
            ButtonRedoToolTip.Description = ToolTips.RedoDescription;
            ButtonRedoToolTip.FooterTitle = ToolTips.RedoFooterTitle;
            ToolTips.SetBorder(ButtonRedoToolTip);

            ButtonCutToolTip.Title = ToolTips.CutTitle;
            ButtonCutToolTip.Description = ToolTips.CutDescription;
            ButtonCutToolTip.FooterTitle = ToolTips.CutFooterTitle;
            ToolTips.SetBorder(ButtonCutToolTip);

            ButtonCopyToolTip.Title = ToolTips.CopyTitle;
            ButtonCopyToolTip.Description = ToolTips.CopyDescription;
            ButtonCopyToolTip.FooterTitle = ToolTips.CopyFooterTitle;
            ToolTips.SetBorder(ButtonCopyToolTip);

            ButtonPasteToolTip.Title = ToolTips.PasteTitle;
            ButtonPasteToolTip.Description = ToolTips.PasteDescription;
            ButtonPasteToolTip.FooterTitle = ToolTips.PasteFooterTitle;
            ToolTips.SetBorder(ButtonPasteToolTip);

            ButtonDeleteToolTip.Title = ToolTips.DeleteSelectionTitle;
            ButtonDeleteToolTip.Description = ToolTips.DeleteSelectionDescription;
            ToolTips.SetBorder(ButtonDeleteToolTip);

            ButtonShowGridToolTip.Title = ToolTips.ShowMathGridTitle;
            ButtonShowGridToolTip.Description = ToolTips.ShowMathGridDescription;
            ToolTips.SetBorder(ButtonShowGridToolTip);

            ButtonShowFramesToolTip.Title = ToolTips.ShowBordersTitle;
            ButtonShowFramesToolTip.Description = ToolTips.ShowBordersDescription;
            ToolTips.SetBorder(ButtonShowFramesToolTip);

            ButtonShowToolbarsToolTip.Title = ToolTips.ShowBoxToolbarTitle;
            ButtonShowToolbarsToolTip.Description = ToolTips.ShowBoxToolbarDescription;
            ToolTips.SetBorder(ButtonShowToolbarsToolTip);

            ButtonFunctionPanelToolTip.Title = ToolTips.FunctionWindowTitle;
            ButtonFunctionPanelToolTip.Description = ToolTips.FunctionWindowDescription;
            ToolTips.SetBorder(ButtonFunctionPanelToolTip);

            ButtonSymbolPadToolTip.Title = ToolTips.SymbolWindowTitle;
            ButtonSymbolPadToolTip.Description = ToolTips.SymbolWindowDescription;
            ToolTips.SetBorder(ButtonSymbolPadToolTip);

            ButtonNumberPadToolTip.Title = ToolTips.NumberKeypadTitle;
            ButtonNumberPadToolTip.Description = ToolTips.NumberKeypadDescription;
            ToolTips.SetBorder(ButtonNumberPadToolTip);

            ButtonVirtualKeyboardToolTip.Title = ToolTips.VirtualKeyboardTitle;
            ButtonVirtualKeyboardToolTip.Description = ToolTips.VirtualKeyboardDescription;
            ToolTips.SetBorder(ButtonVirtualKeyboardToolTip);

            ButtonQuatitiesTableToolTip.Title = ToolTips.QuantityTableTitle;
            ButtonQuatitiesTableToolTip.Description = ToolTips.QuantityTableDescription;
            ToolTips.SetBorder(ButtonQuatitiesTableToolTip);

            ButtonInsertTextFileToolTip.Title = ToolTips.NewTextFileTitle;
            ButtonInsertTextFileToolTip.Description = ToolTips.NewTextFileDescription;
            ToolTips.SetBorder(ButtonInsertTextFileToolTip);

            ButtonInsertImageFileToolTip.Title = ToolTips.NewImageFileTitle;
            ButtonInsertImageFileToolTip.Description = ToolTips.NewImageFileDescription;
            ToolTips.SetBorder(ButtonInsertImageFileToolTip);

            ButtonInsertTextBoxToolTip.Title = ToolTips.NewTextBoxTitle;
            ButtonInsertTextBoxToolTip.Description = ToolTips.NewTextBoxDescription;
            ToolTips.SetBorder(ButtonInsertTextBoxToolTip);

            ButtonInsertChartBoxToolTip.Title = ToolTips.NewChartBoxTitle;
            ButtonInsertChartBoxToolTip.Description = ToolTips.NewChartBoxDescription;
            ToolTips.SetBorder(ButtonInsertChartBoxToolTip);

            ButtonInsertSliderToolTip.Title = ToolTips.NewSliderTitle;
            ButtonInsertSliderToolTip.Description = ToolTips.NewSliderDescription;
            ToolTips.SetBorder(ButtonInsertSliderToolTip);

            ButtonInsertProgramBoxToolTip.Title = ToolTips.NewProgramBoxTitle;
            ButtonInsertProgramBoxToolTip.Description = ToolTips.NewProgramBoxDescription;
            ToolTips.SetBorder(ButtonInsertProgramBoxToolTip);

            ButtonPasteImageToolTip.Title = ToolTips.PasteImageTitle;
            ButtonPasteImageToolTip.Description = ToolTips.PasteImageDescription;
            ToolTips.SetBorder(ButtonPasteImageToolTip);

            ButtonLockPageToolTip.Title = ToolTips.LockWorkSpaceTitle;
            ButtonLockPageToolTip.Description = ToolTips.LockWorkSpaceDescription;
            ToolTips.SetBorder(ButtonLockPageToolTip);

            ButtonUnlockCellsToolTip.Title = ToolTips.UnlockCellsTitle;
            ButtonUnlockCellsToolTip.Description = ToolTips.UnlockCellsDescription;
            ToolTips.SetBorder(ButtonUnlockCellsToolTip);

            ButtonResetUnlockedCellsToolTip.Title = ToolTips.ResetUnlockCellsTitle;
            ButtonResetUnlockedCellsToolTip.Description = ToolTips.ResetUnlockCellsDescription;
            ToolTips.SetBorder(ButtonResetUnlockedCellsToolTip);

            ButtonRemarkToolTip.Title = ToolTips.SetRemarkTitle;
            ButtonRemarkToolTip.Description = ToolTips.SetRemarkDescription;
            ToolTips.SetBorder(ButtonRemarkToolTip);

            ButtonRemoveRemarkToolTip.Title = ToolTips.ClearRemarkTitle;
            ButtonRemoveRemarkToolTip.Description = ToolTips.ClearRemarkDescription;
            ToolTips.SetBorder(ButtonRemoveRemarkToolTip);

            ButtonAutocalcToolTip.Title = ToolTips.AutocalcTitle;
            ButtonAutocalcToolTip.Description = ToolTips.AutocalcDescription;
            ToolTips.SetBorder(ButtonAutocalcToolTip);

            ButtonClearAllToolTip.Title = ToolTips.ClearAllTitle;
            ButtonClearAllToolTip.Description = ToolTips.ClearAllDescription;
            ButtonClearAllToolTip.FooterTitle = ToolTips.ClearAllFooterTitle;
            ToolTips.SetBorder(ButtonClearAllToolTip);

            ButtonResetToolTip.Title = ToolTips.ResetTitle;
            ButtonResetToolTip.Description = ToolTips.DeleteResultsDescription;
            ButtonResetToolTip.FooterTitle = ToolTips.DeleteResultsFooterTitle;
            ToolTips.SetBorder(ButtonResetToolTip);

            ButtonHaltToolTip.Title = ToolTips.StopCalculationTitle;
            ButtonHaltToolTip.Description = ToolTips.StopCalculationDescription;
            ToolTips.SetBorder(ButtonHaltToolTip);

            ButtonEnterToolTip.Title = ToolTips.EnterTitle;
            ButtonEnterToolTip.Description = ToolTips.ReturnDescription;
            ButtonEnterToolTip.FooterTitle = ToolTips.ReturnFooterTitle;
            ToolTips.SetBorder(ButtonEnterToolTip);

            // This tooltip is a field created in code rather than in XAML, so it is attached to
            // its menu button here before its texts are set.
            RibbonMenuButtonPrefix.ToolTip = RibbonMenuButtonPrefixToolTip;
            RibbonMenuButtonPrefixToolTip.Title = ToolTips.mathPrefixButtonTitle;
            RibbonMenuButtonPrefixToolTip.Description = ToolTips.mathPrefixButtonDescription;
            RibbonMenuButtonPrefixToolTip.FooterDescription = ToolTips.mathPrefixButtonFooterDescription;
            ToolTips.SetBorder(RibbonMenuButtonPrefixToolTip);

            RibbonMenuItemPrefixAuto.ToolTip = RibbonMenuItemPrefixAutoToolTip;
            RibbonMenuItemPrefixAuto.ToolTipTitle = ToolTips.mathPrefixMenuItemAutoTitle;
            RibbonMenuItemPrefixAuto.ToolTipDescription = ToolTips.mathPrefixMenuItemAutoDescription;
            ToolTips.SetBorder(RibbonMenuItemPrefixAutoToolTip);

            ButtonDisplayMode.ToolTip = RibbonMenuDisplayModeToolTip;
            RibbonMenuDisplayModeToolTip.Title = ToolTips.MenuDisplayModeTitle;
            RibbonMenuDisplayModeToolTip.Description = ToolTips.MenuDisplayModeDescription;
            ToolTips.SetBorder(RibbonMenuDisplayModeToolTip);

            // ToolTips sets up the tooltips of the box kinds itself, between the ribbon tooltips
            // and the label tooltips.
            ToolTips.InitBoxToolTips();

            ButtonNewLabelToolTip.Title = ToolTips.NewLabelTitle;
            ButtonNewLabelToolTip.Description = ToolTips.NewLabelDescription;
            ToolTips.SetBorder(ButtonNewLabelToolTip);

            MenuItemNewLabelToolTip.Title = ToolTips.NewLabelTitle;
            MenuItemNewLabelToolTip.Description = ToolTips.NewLabelDescription;
            ToolTips.SetBorder(MenuItemNewLabelToolTip);

            // These are the texts for the angle-unit, font and decimal-place tooltips, whose
            // borders were already applied at the top.
            ButtonGradianToolTip.Title = ToolTips.mathGradiansTitle;
            ButtonGradianToolTip.Description = ToolTips.mathGradiansDescription;

            ButtonRadianToolTip.Title = ToolTips.mathRadiansTitle;
            ButtonRadianToolTip.Description = ToolTips.mathRadiansDescription;

            ButtonDegreeToolTip.Title = ToolTips.mathDegreesTitle;
            ButtonDegreeToolTip.Description = ToolTips.mathDegreesDescription;

            TooltipMathFontName.Title = ToolTips.mathFontFamilyTitle;
            TooltipMathFontName.Description = ToolTips.mathFontFamilyDescription;

            RibbonTooltipMathFontSize.Title = ToolTips.mathFontSizeTitle;
            RibbonTooltipMathFontSize.Description = ToolTips.mathFontSizeDescription;

            ButtonSuperScriptToolTip.Title = ToolTips.mathSuperscriptTitle;
            ButtonSuperScriptToolTip.Description = ToolTips.mathSuperscriptDescription;

            ButtonSubScriptToolTip.Title = ToolTips.mathSubscriptTitle;
            ButtonSubScriptToolTip.Description = ToolTips.mathSubscriptDescription;

            RibbonTooltipMathDigitPlaces.Title = ToolTips.mathDecimalPlacesTitle;
            RibbonTooltipMathDigitPlaces.Description = ToolTips.mathDecimalPlacesDescription;
        }

        /// <summary>
        /// If PrintTools holds a selection rectangle, the new scope box takes that rectangle's
        /// corner and size. Otherwise it is placed at Global.newPoint with its default size. In
        /// both cases AddBox registers it.
        /// </summary>
        private void RibbonButtonNewScope_Click(object sender, RoutedEventArgs e)
        {
            ScopeBox newBox = null;

            if (PrintTools.IsSelection)
            {
                newBox = new ScopeBox(new System.Drawing.Point(PrintTools.SelectionRect.X, PrintTools.SelectionRect.Y));
                newBox.width = PrintTools.SelectionRect.Width;
                newBox.height = PrintTools.SelectionRect.Height;
                // The selection is used up here and the main panel repaints, so the selection
                // outline disappears and the next insertion does not reuse it.
                PrintTools.IsSelection = false;
                Global.mainPanel.Refresh();
            }
            else
                newBox = new ScopeBox(Global.newPoint);
            newBox.AddBox();
        }

        public void InitStartPage()
        {
            // The start page always uses the calculator layout.
            InitCalulatorStartPage();
        }

        /// <summary>
        /// When CheckValidation reports no full license, the stored key is checked with
        /// Register.CalcValitation. On success the returned mode becomes the flag set. On failure
        /// the Free bit is added, plus the Registered bit if a registration mail is saved. Sections
        /// are then appended in a fixed order: version and license in column 1, a possible update
        /// notice, registration when not registered, the calculator button in column 2, the upgrade
        /// offer when not Plus, and the trial offer unless the trial is disabled.
        /// </summary>
        public void InitCalulatorStartPage()
        {
            if (!CheckValidation())
            {
                int mode = 0;
                if (Register.CalcValitation(Properties.Settings.Default.LicenseKey, ref mode))
                    Global.versionCtrl = (VersionsControl)mode;
                else
                {
                    // The bits are added with |=, so bits that were already set stay set.
                    Global.versionCtrl |= VersionsControl.Free;
                    if (Properties.Settings.Default.RegistedMail != "")
                        Global.versionCtrl |= VersionsControl.Registered;
                }
            }
            ShowAlvaDexVersion();
            ShowLicenseMessage();
            CheckVersion();
            // Each section test ANDs with a mask and compares to zero, so any single bit of the
            // mask counts as set.
            if ((Global.versionCtrl & VersionsControl.IsRegisted) == 0)
                ShowFreewareRegister();
            GotToCalculatorButton();
            if ((Global.versionCtrl & VersionsControl.IsPlus) == 0)
                ShowUpgradeInfos();
            if ((Global.versionCtrl & VersionsControl.IsTrialDisabled) == 0)
                ShowTrialPlusRegistration();
        }

        /// <summary>
        /// The calculator box is hidden while the host is added and sized, and shown again
        /// afterwards. StartPanel is first taken out of StartPageViewer, because a WPF element can
        /// have only one parent and can then become the ElementHost child. Host and panel both take
        /// the calculator box's size.
        /// </summary>
        public void ShowStartPage()
        {
            Global.calculatorBox.Visible = false;

            Global.calculatorBox.Controls.Add(StartElementHost);
            StartPageViewer.Content = null;
            StartElementHost.Child = StartPanel;
            StartElementHost.Width = Global.calculatorBox.Width;
            StartElementHost.Height = Global.calculatorBox.Height;
            StartPanel.Width = Global.calculatorBox.Width;
            StartPanel.Height = Global.calculatorBox.Height;
            // HideStartPage checks this flag, so it only removes the host after this method has
            // added it.
            IsStartPageVisible = true;

            Global.calculatorBox.Visible = true;
        }

        /// <summary>
        /// The flag makes repeated calls harmless. After the host is removed, the calculator box is
        /// shown and gets keyboard focus.
        /// </summary>
        public void HideStartPage()
        {
            if (IsStartPageVisible)
            {
                Global.calculatorBox.Visible = false;

                Global.calculatorBox.Controls.Remove(StartElementHost);

                IsStartPageVisible = false;
                Global.calculatorBox.Visible = true;
                Global.calculatorBox.Focus();
            }
        }

        /// <summary>
        /// Does nothing when no math box is active. Otherwise it shows that box, recomputes the
        /// scroll ranges and brings the calculator box to the front. Focus is requested only if the
        /// box can accept it.
        /// </summary>
        public void SetMathFocus()
        {
            if (Global.actualMathBox != null)
            {
                Global.actualMathBox.Visible = true;
                SetMaxScrollValues();
                Global.calculatorBox.BringToFront();
                if (Global.calculatorBox.CanFocus)
                    Global.calculatorBox.Focus();
            }
        }

        /// <summary>
        /// The string must hold RTF. It is turned into UTF-8 bytes and loaded over the whole
        /// selection, which replaces the box's initial empty content. The result is a read-only,
        /// borderless yellow RichTextBox appended to sp.
        /// </summary>
        private System.Windows.Controls.RichTextBox AddRichText(StackPanel sp, string s)
        {
            System.Windows.Controls.RichTextBox text = new System.Windows.Controls.RichTextBox();
            text.BorderThickness = new Thickness(0);
            text.IsReadOnly = true;
            text.IsReadOnlyCaretVisible = false;
            sp.Children.Add(text);
            text.Background = System.Windows.Media.Brushes.Yellow;
            byte[] S = Encoding.UTF8.GetBytes(s);
            using (MemoryStream ms = new MemoryStream(S))
            {
                ms.Position = 0;
                text.SelectAll();
                text.Selection.Load(ms, DataFormats.Rtf);
            }
            return text;
        }

        /// <summary>
        /// Black text by default.
        /// </summary>
        private System.Windows.Controls.TextBox AddTextBox(StackPanel sp, string s, double fontSize)
        {
            return AddTextBox(sp, s, fontSize, System.Windows.Media.Brushes.Black);
        }

        /// <summary>
        /// A read-only, borderless, transparent TextBox that wraps, used as a label whose text can
        /// still be selected and copied. It is appended to the end of sp.
        /// </summary>
        private System.Windows.Controls.TextBox AddTextBox(StackPanel sp, string s, double fontSize, System.Windows.Media.Brush textColor)
        {
            System.Windows.Controls.TextBox text = new System.Windows.Controls.TextBox();
            text.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            text.BorderThickness = new Thickness(0);
            text.IsReadOnly = true;
            text.IsReadOnlyCaretVisible = false;
            text.TextWrapping = TextWrapping.Wrap;
            text.FontSize = fontSize;
            text.Foreground = textColor;
            text.Text = s;
            sp.Children.Add(text);
            return text;
        }

        /// <summary>
        /// The editable field used for registration emails. Callers keep the returned box so they
        /// can read its Text when the button is clicked.
        /// </summary>
        private System.Windows.Controls.TextBox AddInputBox(StackPanel sp)
        {
            System.Windows.Controls.TextBox text = new System.Windows.Controls.TextBox();
            text.TextWrapping = TextWrapping.Wrap;
            text.FontSize = 14;
            sp.Children.Add(text);
            return text;
        }

        /// <summary>
        /// A plain TextBlock label that cannot be selected. The overloads below default to size 14
        /// and black.
        /// </summary>
        private TextBlock AddText(StackPanel sp, string s, double fontSize, System.Windows.Media.Brush textColor)
        {
            TextBlock text = new TextBlock();
            text.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);
            text.FontSize = fontSize;
            text.Foreground = textColor;
            text.Text = s;
            sp.Children.Add(text);
            return text;
        }

        private TextBlock AddText(StackPanel sp, string s)
        {
            return AddText(sp, s, 14, System.Windows.Media.Brushes.Black);
        }

        private TextBlock AddText(StackPanel sp, string s, int fontSize)
        {
            return AddText(sp, s, fontSize, System.Windows.Media.Brushes.Black);
        }

        private TextBlock AddText(StackPanel sp, string s, System.Windows.Media.Brush textColor)
        {
            return AddText(sp, s, 14, textColor);
        }

        public void StartButtonClick(object sender, RoutedEventArgs e)
        {
            // The routed click is passed on unchanged to StartButtonHnd.
            StartButtonHnd(sender, e);
        }

        /// <summary>
        /// Makes a button that looks like a link: blue text, transparent background, no border,
        /// content aligned left and the button stretched across the column with a fixed height of
        /// 23. The handler f is attached through its Invoke method, and the button is appended to
        /// sp.
        /// </summary>
        private Button AddStartButton(StackPanel sp, string s, ButtonHandler f, bool border)
        {
            Button button = new Button();
            button.Content = s;
            button.Height = 23;
            button.FontSize = 14;
            button.Foreground = System.Windows.Media.Brushes.Blue;
            button.Background = System.Windows.Media.Brushes.Transparent;
            button.HorizontalContentAlignment = HorizontalAlignment.Left;
            button.BorderThickness = new Thickness(0);
            button.Margin = new Thickness(0, 0, 0, 0);
            button.HorizontalAlignment = HorizontalAlignment.Stretch;
            button.Click += f.Invoke;
            sp.Children.Add(button);
            return button;
        }

        private void GotToCalculatorButton()
        {
            // This button gets a larger font than the other start-page buttons, and an empty-line
            // TextBlock after it adds space before the next section.
            Button b = AddStartButton(StartColumn2, "Go to calculator...", new ButtonHandler(GotoCalculatorButtonClick), false);
            b.FontSize = 16;
            AddText(StartColumn2, "\n");
        }

        private void GotoCalculatorButtonClick(object sender, RoutedEventArgs e)
        {
            // The start page is hidden first, so the math box gets focus only once the calculator
            // box is visible again.
            HideStartPage();
            SetMathFocus();
        }

        /// <summary>
        /// Unlike the calculator variant, this always checks the stored key first and calls
        /// CheckValidation afterwards. The Free or Plus value that CheckValidation assigns
        /// therefore replaces whatever the key check set. It ends by displaying the start page
        /// itself.
        /// </summary>
        public void InitMathStartPage()
        {
            int mode = 0;
            if (Register.CalcValitation(Properties.Settings.Default.LicenseKey, ref mode))
                Global.versionCtrl = (VersionsControl)mode;
            else
            {
                Global.versionCtrl |= VersionsControl.Free;
                if (Properties.Settings.Default.RegistedMail != "")
                    Global.versionCtrl |= VersionsControl.Registered;
            }
            CheckValidation();
            ShowAlvaDexVersion();
            ShowLicenseMessage();
            CheckVersion();
            GotToCalculatorButton();
            // This is an exact comparison, so any flag set beside Demo hides the trial offer.
            if (Global.versionCtrl == VersionsControl.Demo && !trialExpired)
                ShowTrialPlusRegistration();
            ShowStartPage();
        }

        private void ShowAlvaDexVersion()
        {
            AddText(StartColumn1, "AlvaDex Calculator", 18);
            // The version comes from Global.version, and both lines are drawn in gray under the
            // heading.
            AddText(StartColumn1, "Version: " + Global.version.ToString(), System.Windows.Media.Brushes.Gray);
            AddText(StartColumn1, "Copyright: 2015 - AlvaDex Software\n", System.Windows.Media.Brushes.Gray);
        }

        /// <summary>
        /// The status line is chosen from the flags. Without the Share bit it is demo. With Share
        /// and IsPlus it is the full version. With Share and IsTrial only it is trial mode. With
        /// Share and neither, it stays empty. The registration lines then show the licensed name,
        /// or else a saved mail, or else an unregistered note.
        /// </summary>
        private void ShowLicenseMessage()
        {
            string s = "";
            AddText(StartColumn1, "License", 18);
            if ((Global.versionCtrl & VersionsControl.Share) == 0)
                s = "AlvaDex is running in demo mode\n";
            else
            {
                if ((Global.versionCtrl & VersionsControl.IsPlus) != 0)
                    s = "AlvaDex is running as full version\n";
                else
                {
                    if ((Global.versionCtrl & VersionsControl.IsTrial) != 0)
                        s = "AlvaDex is running in trial mode with all features\n";
                }
            }

            // Stored keys longer than five characters are checked for their mode. On success the
            // remaining days are appended. On failure the text becomes demo plus the returned
            // message, and the edition drops to Demo.
            if (Properties.Settings.Default.LicenseKey.Length > 5)
            {
                string msg = "";
                int mode = 0;
                if (Register.GetLicenseMode(out msg, ref mode))
                {
                    s += "Remaining days: " + msg + "\n";
                }
                else
                {
                    s = "AlvaDex is running in demo mode\n" + msg + "\n";
                    // This downgrade changes the flags that the sections built after this one
                    // test, such as registration, upgrade and trial.
                    Global.versionCtrl = VersionsControl.Demo;
                }
            }

            AddTextBox(StartColumn1, s, 14, System.Windows.Media.Brushes.Gray);

            // A licensed name from LK takes priority over the registration mail.
            if (LK.name != "")
            {
                AddTextBox(StartColumn1, "Registed for:", 14, System.Windows.Media.Brushes.Gray);
                AddTextBox(StartColumn1, LK.name, 14, System.Windows.Media.Brushes.Gray);
            }
            else
            {
                if ((Global.versionCtrl & VersionsControl.IsRegisted) != 0 && Properties.Settings.Default.RegistedMail != "")
                {
                    AddTextBox(StartColumn1, "Registed email:", 14, System.Windows.Media.Brushes.Gray);
                    AddTextBox(StartColumn1, Properties.Settings.Default.RegistedMail, 14, System.Windows.Media.Brushes.Gray);
                }
                else
                    AddTextBox(StartColumn1, "Unregisted ", 14, System.Windows.Media.Brushes.Gray);
            }
        }

        /// <summary>
        /// s is the newer version string from the server, placed into the notice text under a red
        /// heading. The button after it opens the download page.
        /// </summary>
        private void ShowUpdateMessage(string s)
        {
            AddText(StartColumn1, "\nNews!", 18).Foreground = System.Windows.Media.Brushes.Red;
            string tmp = "An upgrade to version " + s + " is available on www.mathvendor.example\n\nDownload free update now?";
            AddTextBox(StartColumn1, tmp, 14);
            AddStartButton(StartColumn1, "Go to download page...", new ButtonHandler(DownloadUpdateButtonClick), false);
        }

        public void DownloadUpdateButtonClick(object sender, RoutedEventArgs e)
        {
            // Starts an external browser process with the download page.
            System.Diagnostics.Process.Start("IExplore.exe", "http://www.mathvendor.example/en/calculator/index.html");
        }

        /// <summary>
        /// The input box and the message line are stored in fields, because
        /// FreewareRegistrationClick reads the first and writes the second. This method must
        /// therefore run before that button can be clicked.
        /// </summary>
        private void ShowFreewareRegister()
        {
            AddText(StartColumn1, "\nSoftware Registration", 18);
            string s = "The software registration is optional.\n With this email we inform you about importend updates and bug fixes only.\n\nYour registration email:";
            AddTextBox(StartColumn1, s, 14, System.Windows.Media.Brushes.Gray);
            InputFreeRegisterMail = AddInputBox(StartColumn1);
            AddStartButton(StartColumn1, "Continue registration...", new ButtonHandler(FreewareRegistrationClick), false);
            FreeReturnMsg = AddText(StartColumn1, "", System.Windows.Media.Brushes.Red);
        }

        /// <summary>
        /// The email is first checked by Register.CheckValidEmail, and a rejection shows its
        /// message. A valid address is sent through Register.EmailRegistration; the reply is shown,
        /// the IsRegisted bit is added and the mail is stored in settings. The settings are saved
        /// to disk by Properties.Settings.Default.Save when the window closes.
        /// </summary>
        private void FreewareRegistrationClick(object sender, RoutedEventArgs e)
        {
            email = InputFreeRegisterMail.Text;
            string info = "";
            if (!Register.CheckValidEmail(email, out info))
                FreeReturnMsg.Text = info;
            else
            {
                Register.EmailRegistration(email, out info);
                FreeReturnMsg.Text = info;
                Global.versionCtrl |= VersionsControl.IsRegisted;
                Properties.Settings.Default.RegistedMail = email;
            }
        }

        private void ShowDonate()
        {
            string s = "Do you like AlvaDex? Show your appreciation and support future development by donating!\n";
            AddTextBox(StartColumn1, s, 14, System.Windows.Media.Brushes.Black);
            Image image = new Image();
            // The image source is cloned from ImageDonate, so this Image gets its own copy rather
            // than sharing that image's source object.
            image.Source = Global.window.ImageDonate.Source.Clone();
            image.Width = 92;
            image.Height = 26;
            // The image acts as a link through its MouseUp handler.
            image.MouseUp += Image_MouseUp;
            StartColumn1.Children.Add(image);
        }

        private void Image_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            System.Diagnostics.Process.Start("IExplore.exe", "http://www.mathvendor.example/en/calculator/");
        }

        /// <summary>
        /// Adds a heading, the feature list and a purchase button to column 2, in that order.
        /// </summary>
        private void ShowUpgradeInfos()
        {
            AddTextBox(StartColumn2, "Complete program with all features by purchase of AlvaDex full version", 15);
            AddTextBox(StartColumn2, UpgradeText(), 12);
            AddStartButton(StartColumn2, "Buy AlvaDex now...", new ButtonHandler(UpgradeToPlus), false);
        }

        private string UpgradeText()
        {
            // The leading newline separates the list from the heading added just before it.
            string s = "\n • Define your own mathematical functions\n • Integrated functions for financial calculation \n • Separated calculation of selected functions\n • Calculation with unit of measure\n • Individual formatting of results per formula\n • Result formatting with units of quantity according to formula symbols\n • Calulation accuracy(28 places)\n • More then 30 chart types\n • Chart axes, legend - colours and texte settings \n • Charts, text, image and slider boxes has individual toolbars\n • Print tool for charts\n • Image boxes resizeable\n • Insert result labels in drawings\n • Sliders for variable data input\n • Programming of your own functions in AlvaDex integrated programming language\n";
            return s;
        }

        private void UpgradeToPlus(object sender, RoutedEventArgs e)
        {
            // Opens the purchase page in an external browser process.
            System.Diagnostics.Process.Start("IExplore.exe", "http://www.mathvendor.example/en/calculator/plus.html");
        }
    }
}
