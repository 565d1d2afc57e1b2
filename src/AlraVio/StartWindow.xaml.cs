using System;
using System.Windows;
using System.Windows.Input;

namespace AlraVio
{
    /// <summary>
    /// StartWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class StartWindow : Window
    {
        /// <summary>
        /// ctor
        /// </summary>
        public StartWindow()
        {
            InitializeComponent();
            TextBlockVersionString.Text = "Version: " + Global.version.ToString();
            TextBlockCopyright.Text = "Copyright: 2015 - AlvaDex Software";
        }

        /// <summary>
        /// Any mouse button, not only the left one, closes the window.
        /// </summary>
        private void Window_MouseDown(object sender, MouseButtonEventArgs e)
        {
            Close();
        }
    }
}
