/*
 * Builds a vertical WPF toolbar, hosted in a Windows Forms element, that belongs to one slider box
 * and forwards each button click to that box. Show and Hide widen or narrow the box so it has room
 * for the toolbar and record whether the toolbar is visible. The autocalc toggle keeps the box,
 * this radio button and the ribbon button in step when the box is the current one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Forms = System.Windows.Forms;

namespace AlraVio
{
    /// <summary>
    /// Wraps the WPF tray in an ElementHost so it can sit beside the slider box in a Forms-based
    /// layout.
    /// </summary>
    public class SliderToolBar: Forms.Integration.ElementHost
    {
        SliderBox sliderBox = null;
        ToolBarTray tray = new ToolBarTray();
        WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
        Button buttonClose = new Button();
        Button buttonSendToBack = new Button();
        public Separator seperator1 = new Separator();
        Button buttonHide = new Button();
        Button buttonReference = new Button();
        Button buttonSetRange = new Button();
        public RadioButton buttonAutocalc = new RadioButton();

        public SliderToolBar(SliderBox sb)
        {
            sliderBox = sb;
            // The box places this host before the WPF content is built, so placement does not
            // depend on the toolbar's contents.
            sliderBox.SetToolBoxLocation(this);

            
            tray.Orientation = Orientation.Vertical;
            tray.VerticalAlignment = VerticalAlignment.Stretch;
            // A gradient angle of 0 runs the colors from left to right across the tray.
            tray.Background = new LinearGradientBrush(MainWindow.toolBarStartColor, MainWindow.toolBarEndColor, 0);
            toolBar.Background = new SolidColorBrush(Colors.Transparent);

            toolBar.MouseEnter += ToolBar_MouseEnter;

            this.Child = tray;
            tray.ToolBars.Add(toolBar);
            // A locked tray stops the user from dragging the toolbar to a new position inside the
            // tray.
            tray.IsLocked = true;
            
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

            toolBar.Items.Add(seperator1);
    
            buttonReference.Content = Tools.CloneImage(
                Global.window.ImageReference);
            buttonReference.ToolTip = ToolTips.SliderReferenceToolTip;
            buttonReference.Click += buttonReference_Click;
            toolBar.Items.Add(buttonReference);

            buttonSetRange.Content = Tools.CloneImage(
                Global.window.ImageGroup32);
            buttonSetRange.ToolTip = ToolTips.SliderSelectionToolTip;
            buttonSetRange.Click += buttonSetRange_Click;
            toolBar.Items.Add(buttonSetRange);

            buttonAutocalc.Content = Tools.CloneImage(Global.window.ImageEqual16);
            buttonAutocalc.ToolTip = ToolTips.SliderAutocalcToolTip;
            buttonAutocalc.Click += buttonAutocalc_Click;
            toolBar.Items.Add(buttonAutocalc);
        }

        /// <summary>
        /// Toggles the box's state and then copies it into the radio button, so the button shows
        /// the box's real state and not just a click. The ribbon button changes only for the
        /// current slider box, so that other boxes do not overwrite it.
        /// </summary>
        void buttonAutocalc_Click(object sender, RoutedEventArgs e)
        {
            sliderBox.IsAutoCalc = !sliderBox.IsAutoCalc;
            buttonAutocalc.IsChecked = sliderBox.IsAutoCalc;
            if (Global.actualSliderBox == sliderBox)
            {
                Global.window.RibbonButtonSliderAutocalc.IsChecked =
                    sliderBox.IsAutoCalc;
            }
        }

        void buttonSetRange_Click(object sender, RoutedEventArgs e)
        {
            sliderBox.SetSelection();
        }

        void buttonReference_Click(object sender, RoutedEventArgs e)
        {
            sliderBox.SetReferenceOnClick();
        }


        void buttonHide_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        void buttonClose_Click(object sender, RoutedEventArgs e)
        {
            sliderBox.Free();
        }

        void buttonSendToBack_Click(object sender, RoutedEventArgs e)
        {
            sliderBox.SendToBack();
        }

        /// <summary>
        /// Resets the Forms cursor on entry, so a resize or move cursor set by the box does not
        /// stay over the buttons.
        /// </summary>
        void ToolBar_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Forms.Cursors.Default;
        }

        /// <summary>
        /// Locks the box to a fixed width of 75 plus the toolbar width, with min, max and current
        /// width all equal. For example, a toolbar width of 30 fixes the box at 105.
        /// </summary>
        public void Show()
        {
            sliderBox.minWidth = 75 + Global.toolBoxWidth;
            sliderBox.maxWidth = sliderBox.minWidth;
            sliderBox.width = sliderBox.minWidth;

            sliderBox.IsToolBoxVisible = true;

            base.Show();
        }

        /// <summary>
        /// Sets the box back to its fixed width of 75 so no empty space is left where the toolbar
        /// was.
        /// </summary>
        public void Hide()
        {
            sliderBox.minWidth = 75;
            sliderBox.maxWidth = sliderBox.minWidth;
            sliderBox.width = sliderBox.minWidth;

            sliderBox.IsToolBoxVisible = false;

            base.Hide();
        }
    }
}
