using AlraVio;
using System.Windows.Input;

namespace VKeyboard
{
    /// <summary>
    /// Keys typed on the real keyboard while a pad window is active go to the active math box,
    /// as a key code (KeyDown) and as characters (KeyPress), the way the math box gets them itself.
    /// </summary>
    public static class KeyConverter
    {
        // WPF key -> Windows Forms key code, as the math box's key handling reads it
        public static int GetKeyValue(Key key)
        {
            return KeyInterop.VirtualKeyFromKey(key);
        }

        public static void Handle_KeyDown(object sender, KeyEventArgs e)
        {
            if (Global.IsDemoFile && Global.originalLizenz != VersionsControl.Plus) return;

            if (Global.IsMathBoxSelected)
            {
                MathBox mb = Global.actualMathBox;
                Key key = (e.Key == Key.System) ? e.SystemKey : e.Key;

                mb.IsControlKey = (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Control) != 0;
                mb.IsShiftKey = (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Shift) != 0;
                mb.IsAltKey = (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Alt) != 0;

                mb.ExecEditKeyDown(null, GetKeyValue(key));
                mb.IsAltKey = false;
                mb.Refresh();
            }
        }

        public static void Handle_TextInput(object sender, TextCompositionEventArgs e)
        {
            if (Global.IsDemoFile && Global.originalLizenz != VersionsControl.Plus)
            {
                MainWindow.statusText = "This is a demo file - keyboard is locked";
                System.Console.Beep();
                return;
            }

            if (Global.IsMathBoxSelected)
            {
                MathBox mb = Global.actualMathBox;
                string text = e.Text;

                // Ctrl + letter comes as control text (Ctrl+C -> '\x3'), as in a key press
                if (string.IsNullOrEmpty(text)) text = e.ControlText;

                mb.IsControlKey = (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Control) != 0;
                mb.IsShiftKey = (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Shift) != 0;

                foreach (char ch in text)
                {
                    mb.ExecEditKeyPress(ch);
                }

                mb.IsControlKey = false;
                mb.IsShiftKey = false;
                mb.Refresh();
                e.Handled = true;
            }
        }
    }
}
