using System;
using System.Windows;
using System.Windows.Controls;

namespace AlraVio
{
    /// <summary>
    /// WindowInfo.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowInfo : Window
    {
        /// <summary>
        /// ctor
        /// </summary>
        public WindowInfo()
        {
            InitializeComponent();
            this.Closed += new EventHandler(WindowInfo_Closed);
            this.WindowStyle = System.Windows.WindowStyle.ToolWindow;
        }

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="cancelBtn">cancel button check</param>
        public WindowInfo(bool cancelBtn)
        {
            InitializeComponent();
            // Unlike the default constructor, this one shows the cancel button and leaves the
            // window style unchanged.
            ButtonCancel.Visibility = System.Windows.Visibility.Visible;            
            this.Closed += new EventHandler(WindowInfo_Closed);
        }

        private void WindowInfo_Closed(object sender, EventArgs e)
        {
            if (Global.window != null)
                Global.window.wi = null;
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender == ButtonCancel)
            {

            }
            else if (sender == ButtonOk)
            {

            }

            // Reached for both buttons, so OK and Cancel both just close the window.
            Close();
        }

        public void InitTitle()
        {
            // Assigning rather than appending replaces any earlier text, so calling InitTitle
            // again restarts the content.
            TextBlockInfo.Text = "AlvaDex Math\n";
            TextBlockInfo.Text += "Version: " + Global.version.ToString() + "\n\n";
            TextBlockInfo.Text += "Copyright: 2015 - AlvaDex Software\n\n";
        }

        public void InitTitle(string msgText)
        {
            InitTitle();
            TextBlockInfo.Text += msgText;
        }

    }
}
