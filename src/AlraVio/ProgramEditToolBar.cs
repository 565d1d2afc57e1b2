/*
 * Hosts a WPF toolbar for a ProgramBox inside a Windows Forms ElementHost, so WPF buttons can sit
 * in the Windows Forms layout next to the box's editor. The constructor sets the host's position
 * and width from the editor. It nests a locked ToolBar in a ToolBarTray and adds Close, Hide and
 * Send-to-back buttons, a separator, then Save, Save as and Print. Each Click handler passes
 * straight through to the ProgramBox, or to MainWindow.HideBoxToolBar for Hide. The only state the
 * toolbar keeps is the box it serves.
 */
using System.Windows;

using System.Windows.Controls;


using System.Drawing;

using System.Windows.Input;

using System.Windows.Media;

using System.Windows.Forms.Integration;



namespace AlraVio

    {
    public class ProgramEditToolBar : ElementHost
        {

        /// <summary>
        /// The box every button acts on. It is set only by the constructor that takes a box.
        /// </summary>
        ProgramBox progBox;

        MainWindow mw = Global.window;

        ToolBarTray tray = new ToolBarTray();
        WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
        Button buttonClose = new Button();
        Button buttonSendToBack = new Button();
        public Separator seperator1 = new Separator();
        Button buttonHide = new Button();
        public Separator seperator2 = new Separator();
        Button buttonSave = new Button();
        Button buttonSaveAs = new Button();
        Button buttonPrint = new Button();
        TextBlock tb1 = new TextBlock();


        public ProgramEditToolBar()

            {

            }



        public ProgramEditToolBar(ProgramBox eb)

            {

            progBox = eb;
            // The host starts at the editor's left edge at height Global.margin and is exactly as
            // wide as the editor. If the editor is 400 pixels wide, so is the toolbar.
            Location = new System.Drawing.Point(eb.ed.Left, Global.margin);
            Size = new System.Drawing.Size(eb.ed.Width, Global.toolBoxHeight);
            tray.HorizontalAlignment = HorizontalAlignment.Stretch;
            // The tray gets its own clone of the shared gradient brush, so changes to this tray's
            // background do not reach the MainWindow instance.
            tray.Background = MainWindow.BlueGradientColorBrush.Clone();
            Child = tray;
            tray.ToolBars.Add(toolBar);
            // Locking stops the user from dragging the toolbar to another place in the tray.
            ToolBarTray.SetIsLocked(toolBar, true);
            toolBar.Background = new SolidColorBrush(Colors.Transparent);
            // The overflow button is always shown, so buttons that do not fit in the host's width
            // stay reachable from its drop-down.
            toolBar.IsOverflowButtonVisible = Visibility.Visible;
            toolBar.MouseEnter += toolBar_MouseEnter;


            buttonClose.Content = Tools.CloneImage(Global.window.ImageClose);
            buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
            buttonClose.Click += buttonClose_Click;
            toolBar.Items.Add(buttonClose);

            buttonHide.Content = Tools.CloneImage(Global.window.ImageHide16);
            buttonHide.ToolTip = ToolTips.BoxHideToolbarToolTip;
            buttonHide.Click += buttonHide_Click;
            toolBar.Items.Add(buttonHide);

            buttonSendToBack.Content = Tools.CloneImage(Global.window.ImageSendToBack);
            buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
            buttonSendToBack.Click += buttonSendToBack_Click;
            toolBar.Items.Add(buttonSendToBack);

            toolBar.Items.Add(seperator2);

            buttonSave.Content = Tools.CloneImage(Global.window.ImageSave);
            buttonSave.ToolTip = ToolTips.ProgramSaveToolTip;
            buttonSave.Click += buttonSave_Click;
            toolBar.Items.Add(buttonSave);

            buttonSaveAs.Content = Tools.CloneImage(Global.window.ImageSaveAs);
            buttonSaveAs.ToolTip = ToolTips.ProgramSaveAsToolTip;
            buttonSaveAs.Click += buttonSaveAs_Click;
            toolBar.Items.Add(buttonSaveAs);

            buttonPrint.Content = Tools.CloneImage(Global.window.ImagePrinter16);
            buttonPrint.ToolTip = ToolTips.ProgramPrintToolTip;
            buttonPrint.Click += buttonPrint_Click;
            toolBar.Items.Add(buttonPrint);



            }
        /// <summary>
        /// Resets the host's Windows Forms cursor to the default arrow whenever the pointer enters
        /// the toolbar, so any other cursor set on the host does not stay over the buttons.
        /// </summary>
        private void toolBar_MouseEnter(object sender, MouseEventArgs e)
            {
            Cursor = System.Windows.Forms.Cursors.Default;
            }
        private void buttonClose_Click(object sender, RoutedEventArgs e)

            {

            progBox.Free();

            }

        private void buttonHide_Click(object sender, RoutedEventArgs e)
            {

            // Hiding is done by MainWindow, which is given the box whose toolbar should go.
            MainWindow.HideBoxToolBar(progBox);

            }

        private void buttonSendToBack_Click(object sender, RoutedEventArgs e)

            {

            progBox.SendToBack();

            }



        private void buttonPrint_Click(object sender, RoutedEventArgs e)

            {

            progBox.Print();

            }



        private void buttonSaveAs_Click(object sender, RoutedEventArgs e)

            {

            progBox.SaveAs();

            }



        private void buttonSave_Click(object sender, RoutedEventArgs e)

            {

            progBox.Save();

            }












        /// <summary>
        /// Grows the editor font by a step that depends on the current size. The size is first cut
        /// to a whole number, so 10.5 is read as 10.
        /// </summary>
        private void buttonFontInc_Click(object sender, RoutedEventArgs e)

            {

            int newFontSize = (int)progBox.ed.Font.Size;



            // Steps are +1 below 12, +2 from 12 to 27, +4 from 28 to 39, and +8 from 40 to 80.
            // Above 80 the font stays as it is. Examples: 11 becomes 12, 27 becomes 29, 36 becomes
            // 40, 80 becomes 88.
            if (newFontSize < 12)
                {
                newFontSize++;
                }
            else if (newFontSize < (12 + 16))
                {
                newFontSize += 2;
                }
            else if (newFontSize < 40)
                {
                newFontSize += 4;
                }
            else if (newFontSize > (40 + 40))
                {
                return;
                }
            else
                {
                newFontSize += 8;
                }

            //Change font
            progBox.ed.Font = new Font(progBox.ed.Font.FontFamily, newFontSize);

            }



        /// <summary>
        /// Shrinks the editor font by a step that depends on the current whole-number size.
        /// </summary>
        private void buttonFontDec_Click(object sender, RoutedEventArgs e)

            {

            int newFontSize = (int)progBox.ed.Font.Size;


            // Below 6 nothing changes. Otherwise the steps are -1 up to 12, -2 up to 28, -4 up to
            // 40, and -8 above that. Examples: 6 becomes 5, 28 becomes 26, 40 becomes 36, 88
            // becomes 80.
            if (newFontSize < 6)
                {
                return;
                }
            else if (newFontSize <= 12)
                {
                newFontSize--;
                }
            else if (newFontSize <= (12 + 16))
                {
                newFontSize -= 2;
                }
            else if (newFontSize <= 40)
                {
                newFontSize -= 4;
                }
            else
                {
                newFontSize -= 8;
                }

            //Change font
            progBox.ed.Font = new Font(progBox.ed.Font.FontFamily, newFontSize);

            }

        }

    }
