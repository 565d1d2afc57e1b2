/*
 * Hosts a WPF toolbar inside a Windows Forms control that sits at the top of an ImageBox. It
 * offers the same actions as the right-click menu, plus a button that hides the bar. The
 * constructor places and sizes the host from Global.margin, the picture width and
 * Global.toolBoxHeight, builds a locked tray holding one toolbar, and adds the buttons in display
 * order. Each click handler calls straight into the ImageBox or MainWindow, and Resize keeps the
 * bar as wide as the picture whenever it is called.
 */
using System.Drawing;
using System.Windows.Media;

using System.Windows.Input;

using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using WPF.Controls;
using System.Windows.Controls;

namespace AlraVio
{
    public class ImageToolBar : ElementHost
    {
        private ImageBox imageBox;
        private WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
        private ToolBarTray tray = new ToolBarTray();
        public System.Windows.Controls.CheckBox buttonSize = new System.Windows.Controls.CheckBox();
        public System.Windows.Controls.CheckBox buttonRatio = new System.Windows.Controls.CheckBox();
        private System.Windows.Controls.Button buttonClose = new System.Windows.Controls.Button();
        private System.Windows.Controls.Button buttonSendToBack = new System.Windows.Controls.Button();
        private System.Windows.Controls.Button buttonCopy = new System.Windows.Controls.Button();
        private System.Windows.Controls.Button buttonHide = new System.Windows.Controls.Button();
        private TextBlock tb1 = new TextBlock();


        /// <summary>
        /// Leaves imageBox null and gives the host no child, so a toolbar built this way shows
        /// nothing.
        /// </summary>
        public ImageToolBar() : base() {

        }

        public ImageToolBar(ImageBox ib)
         : base()
        {
            this.imageBox = ib;
            // Offset two pixels past Global.margin on both axes; with a margin of 5 the bar sits
            // at (7, 7) in its parent.
            this.Location = new System.Drawing.Point(Global.margin + 2, Global.margin + 2);
            this.Size = new System.Drawing.Size(ib.picture.Width, Global.toolBoxHeight);

            tray.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // Each bar clones the shared brushes, so a later change to one bar's brush does not
            // reach the static MainWindow brushes or any other bar.
            tray.Background = MainWindow.BlueGradientColorBrush.Clone();

            toolBar.Background = new SolidColorBrush(Colors.Transparent);
            toolBar.MouseEnter += new System.Windows.Input.MouseEventHandler(toolBar_MouseEnter);
            
            this.Child = tray;
            tray.ToolBars.Add(toolBar);
            // Locking the tray keeps the user from dragging the toolbar out of place inside it.
            tray.IsLocked = true;

            // Button images come through Tools.CloneImage rather than using the window's own image
            // objects, because a WPF element can be the content of only one parent at a time.
            buttonClose.Content = Tools.CloneImage(Global.window.ImageClose);
            buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
            buttonClose.Click += new RoutedEventHandler(buttonClose_Click);

            buttonSendToBack.Content = Tools.CloneImage(Global.window.ImageSendToBack);
            buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
            buttonSendToBack.Click += new RoutedEventHandler(buttonSendToBack_Click);

            buttonHide.Content = Tools.CloneImage(Global.window.ImageHide16);
            buttonHide.ToolTip = ToolTips.BoxHideToolbarToolTip;
            buttonHide.Click += new RoutedEventHandler(buttonHide_Click);

            buttonCopy.Content = Tools.CloneImage(Global.window.ImageCopy);
            buttonCopy.ToolTip = ToolTips.ImageCopyToolTip;
            buttonCopy.Click += new RoutedEventHandler(buttonCopy_Click);

            buttonSize.Content = Tools.CloneImage(Global.window.ImageSize);
            buttonSize.BorderBrush = MainWindow.toolBoxActivFrameColor.Clone();
            buttonSize.ToolTip = ToolTips.ImageOriginalSizeToolTip; 
            buttonSize.Click += new RoutedEventHandler(buttonSize_Click);

            // A one-space text block makes a gap between the size and ratio check boxes.
            tb1.Text = " ";
            
            buttonRatio.Content = Tools.CloneImage(Global.window.ImageRatio);
            buttonRatio.BorderBrush = MainWindow.toolBoxActivFrameColor.Clone();

            buttonRatio.ToolTip = ToolTips.ImageMaintainRatioToolTip;
            buttonRatio.Click += new RoutedEventHandler(buttonRatio_Click);

            // Items appear left to right in the order they are added here.
            toolBar.Items.Add(buttonClose);
            toolBar.Items.Add(buttonHide);
            toolBar.Items.Add(buttonSendToBack);
            toolBar.Items.Add(buttonCopy);
            toolBar.Items.Add(buttonSize);
            toolBar.Items.Add(tb1);
            toolBar.Items.Add(buttonRatio);
        }

        private void buttonHide_Click(object sender, RoutedEventArgs e) {
            MainWindow.HideBoxToolBar(imageBox);
        }

        /// <summary>
        /// Sets the hosting control's cursor to the arrow whenever the pointer enters the toolbar,
        /// replacing whatever cursor the host had before.
        /// </summary>
        private void toolBar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e) {
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        private void buttonSendToBack_Click(object sender, RoutedEventArgs e) {
            imageBox.SendToBack();
        }

        private void buttonCopy_Click(object sender, RoutedEventArgs e) {
            System.Windows.Forms.Clipboard.SetImage(imageBox.image);
        }

        /// <summary>
        /// Only the width follows the picture; the height stays at the Global.toolBoxHeight set in
        /// the constructor.
        /// </summary>
        public void Resize() {
            this.Width = imageBox.picture.Width;
        }

        /// <summary>
        /// Clicking either check box sets its ImageBox flag to the check box's new checked state.
        /// </summary>
        private void buttonSize_Click(object sender, System.Windows.RoutedEventArgs e) {
            imageBox.IsOriginalSize = buttonSize.IsChecked == true;
        }
        private void buttonRatio_Click(object sender, System.Windows.RoutedEventArgs e) {
            imageBox.IsMaintainRatio  = buttonRatio.IsChecked == true;
        }
        private void buttonClose_Click(object sender, RoutedEventArgs e) {
            imageBox.Free();
        }
    }
}
