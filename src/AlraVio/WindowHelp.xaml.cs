/*
 * Handles the license activation dialog: it checks the entered email, passes email and key to
 * Register for activation and shows the returned message.
 */
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;

namespace AlraVio
{
    /// <summary>
    /// WindowHelp.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowHelp : Window
    {
        public WindowHelp()
        {
            InitializeComponent();

            this.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;

            this.Closing += new CancelEventHandler(WindowHelp_Closing);
        }

        private void WindowHelp_Closing(object sender, CancelEventArgs e)
        {
            // The shared static reference is cleared as the dialog closes.
            MainWindow.shareRegisterDlgWindow = null;
        }

        private void ButtonActiavteLicense_Click(object sender, RoutedEventArgs e)
        {
            string email = TextBoxRegistedEmail.Text;
            string regKey = TextBoxRegisterKey.Text;
            string retMsg = "";

            // ActivateLicense runs only for a valid email; either way retMsg, filled by the check
            // and possibly updated by activation, is shown below.
            if (Register.CheckValidEmail(email, out retMsg))
            {
                Register.ActivateLicense(email, regKey, ref retMsg);
            }

            TextBlockReturnMessage.Text = retMsg;
        }

        private void ButtonActiavteLicenseCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
