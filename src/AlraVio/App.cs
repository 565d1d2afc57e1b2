/*
 * Starts the WPF application on an STA thread, showing MainWindow and ending when that window
 * closes.
 */
using System;
using System.Windows;

namespace AlraVio
{
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            App app = new App();
            app.ShutdownMode = ShutdownMode.OnMainWindowClose;
            app.Run(new MainWindow());
        }
    }
}
