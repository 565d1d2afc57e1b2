/*
 * Provides an on-screen number pad window that types into the currently selected math box. Each
 * button click is mapped by its name to a character, a key value from VKeyboard.KeyConverter and
 * modifier flags, which are then fed to the math box as a key-down followed by a key-press. While
 * the pad window is active, the selected math box has HoldPreudoFocus set and is repainted, and
 * deactivation clears that flag on the same box. Moving or resizing the window writes its position
 * and size into Global.numPadRect and the application settings, and those saved values are reused
 * when the window is created or positioned. Closing it hands focus back to the main window and
 * clears the main window's reference to the pad.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace AlraVio
{
    /// <summary>
    /// WindowNumberKeys.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowNumberKeys : Window
    {
        private MainWindow mainWindow = null;
        /// <summary>
        /// The math box marked in Activated, kept so Deactivated resets the flag on that same box
        /// even if the global selection has changed meanwhile.
        /// </summary>
        private MathBox mathBox = null;
        /// <summary>
        /// Font size of all keys; starts at 16 and is later derived from the window height in
        /// WindowNumberKeys_SizeChanged.
        /// </summary>
        private double fontSize = 16.0d;

        public WindowNumberKeys(MainWindow mw)
        {
            InitializeComponent();

            mainWindow = mw;
            this.Closed += new EventHandler(WindowNumberKeys_Closed);
            this.MouseLeftButtonDown += new MouseButtonEventHandler(WindowNumberKeys_MouseLeftButtonDown);
            this.SizeChanged += new SizeChangedEventHandler(WindowNumberKeys_SizeChanged);
            // Physical keyboard input while the pad has focus is routed through the shared
            // VKeyboard.KeyConverter handlers.
            this.TextInput += new TextCompositionEventHandler(VKeyboard.KeyConverter.Handle_TextInput);
            this.PreviewKeyDown += new KeyEventHandler(VKeyboard.KeyConverter.Handle_KeyDown);
            this.Activated += new EventHandler(WindowNumberKeys_Activated);
            this.Deactivated += new EventHandler(WindowNumberKeys_Deactivated);
            this.LocationChanged += new EventHandler(WindowNumberKeys_LocationChanged);
            this.IsTabStop = false;
            KeyNewLine.Content = (char)0x00bf;
            KeySpace.Content = (char)0x00ae;
            KeyBack.Content = (char)0x00ac;
            InitFontSize();

            MainGrid.Background = GlobalWpf.funcButtonColor;
            RectangleTitle.Fill = GlobalWpf.activFrameColor;
            // The saved width is applied only when the saved X coordinate is non-zero, and the
            // saved height only when the saved Y is non-zero; otherwise the XAML size stays.
            if (Global.numPadRect.X != 0)
                this.Width = Global.numPadRect.Width;
            if (Global.numPadRect.Y != 0)
                this.Height = Global.numPadRect.Height;
        }

        private void WindowNumberKeys_Deactivated(object sender, EventArgs e)
        {
            if (mathBox != null)
            {
                mathBox.HoldPreudoFocus = false;
            }
        }

        private void WindowNumberKeys_Activated(object sender, EventArgs e)
        {
            // Without a selected math box the field keeps whatever box it held before.
            if (Global.IsMathBoxSelected)
            {
                mathBox = Global.actualMathBox;
                mathBox.HoldPreudoFocus = true;
                mathBox.Refresh();
            }
        }

        void WindowNumberKeys_LocationChanged(object sender, EventArgs e)
        {
            // Left and Top are truncated to whole pixels before being stored.
            Global.numPadRect.X = (int)Left;
            Global.numPadRect.Y = (int)Top;
            AlraVio.Properties.Settings.Default.NumberPadLocation = Global.numPadRect.Location;
        }

        private void WindowNumberKeys_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The key font scales with the window: for example a height of 280 gives 280 / 14 =
            // 20.
            fontSize = Height / 14.0d;
            InitFontSize();
            Global.numPadRect.Width = (int)Width;
            Global.numPadRect.Height = (int)Height;
            AlraVio.Properties.Settings.Default.NumberPadSize = Global.numPadRect.Size;
        }

        void WindowNumberKeys_Closed(object sender, EventArgs e)
        {
            // Focus goes back to the main window before its numberKeypad reference is cleared and
            // ClosedNumberPad is called.
            if (mainWindow.Focusable) mainWindow.Focus();
            mainWindow.numberKeypad = null;
            mainWindow.ClosedNumberPad();
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void WindowNumberKeys_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove lets the pad be moved by dragging any area whose left press reaches this
            // handler.
            this.DragMove();
        }

        private void InitFontSize()
        {
            Key1.FontSize = fontSize;
            Key2.FontSize = fontSize;
            Key3.FontSize = fontSize;
            Key4.FontSize = fontSize;
            Key5.FontSize = fontSize;
            Key6.FontSize = fontSize;
            Key7.FontSize = fontSize;
            Key8.FontSize = fontSize;
            Key9.FontSize = fontSize;
            Key0.FontSize = fontSize;
            KeySub.FontSize = fontSize;
            KeyAdd.FontSize = fontSize;
            KeyMul.FontSize = fontSize;
            KeyDiv.FontSize = fontSize;
            KeyBack.FontSize = fontSize;
            KeyNewLine.FontSize = fontSize;
            KeySpace.FontSize = fontSize;
            KeyEnter.FontSize = fontSize;
            KeyEqual.FontSize = fontSize;
            KeyDecimal.FontSize = fontSize;
        }

        /// <summary>
        /// Places the pad at x, y in screen units; a non-positive coordinate means choose
        /// automatically, first from the saved Global.numPadRect, else next to the main window.
        /// </summary>
        public void SetPosition(double x, double y)
        {
            if (x <= 0)
            {
                if (Global.numPadRect.X != 0)
                    x = Global.numPadRect.X;
                else
                    x = mainWindow.Left + mainWindow.Width - 200;
            }
            // Keeps the right edge on the primary screen: with a working area 1920 wide and Width
            // 250, x is capped at 1670, so a default of Left 100 + Width 800 - 200 = 700 stays
            // 700.
            x = System.Math.Min((System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - Width), x);
            // The default y puts the pad's vertical center on the main window's bottom edge, again
            // capped so the pad's bottom stays in the working area.
            if (y <= 0)
            {
                if (Global.numPadRect.Y != 0)
                    y = Global.numPadRect.Y;
                else
                    y = (int)System.Math.Min(AlraVio.Global.window.Top + AlraVio.Global.window.Height - Height / 2, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - Height);
            }
            y = (int)System.Math.Min(y, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - Height);
            // x is floored at 0 for Left only, while Global.numPadRect receives the x and y
            // computed above.
            Left = (int)System.Math.Max(0.0d, x);
            Top = y;
            Global.numPadRect.X = (int)x;
            Global.numPadRect.Y = (int)y;
        }

        private void ButtonKey_Click(object sender, RoutedEventArgs e)
        {
            // Key clicks do nothing unless a math box is selected.
            if (Global.IsMathBoxSelected)
            {
                char ch = '\0';
                int keyValue = 0;
                // This local shadows the mathBox field and always targets the current selection.
                var mathBox = Global.actualMathBox;
                // Modifier flags are reset first so a previous Enter or new-line click cannot
                // leave Control or Shift set.
                mathBox.IsControlKey = false;
                mathBox.IsShiftKey = false;
                ModifierKeys sc = ModifierKeys.None;
                GetKeyCodes((Button)sender, ref ch, ref keyValue, ref sc);
                mathBox.IsControlKey = (sc & ModifierKeys.Control) != 0;
                mathBox.IsShiftKey = (sc & ModifierKeys.Shift) != 0;
                // The key-down goes before the key-press, as with a real keystroke; both are sent
                // for every button.
                mathBox.ExecEditKeyDown(null, keyValue);
                mathBox.ExecEditKeyPress(ch);
            }
        }
        /// <summary>
        /// Maps a button by its XAML name; an unknown name leaves ch, keyValue and the modifiers at
        /// the caller's values, which are '\0', 0 and None in ButtonKey_Click.
        /// </summary>
        private void GetKeyCodes(Button btn, ref char ch, ref int keyValue, ref ModifierKeys shiftCtrl)
        {
            switch (btn.Name)
            {
                case "Key1":
                    ch ='1';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad1);
                    break;
                case "Key2":
                    ch ='2';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad2);
                    break;
                case "Key3":
                    ch ='3';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad3);
                    break;
                case "Key4":
                    ch ='4';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad4);
                    break;
                case "Key5":
                    ch ='5';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad5);
                    break;
                case "Key6":
                    ch ='6';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad6);
                    break;
                case "Key7":
                    ch ='7';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad7);
                    break;
                case "Key8":
                    ch ='8';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad8);
                    break;
                case "Key9":
                    ch ='9';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad9);
                    break;
                case "Key0":
                    ch ='0';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.NumPad0);
                    break;
                case "KeyDiv":
                    ch ='/';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.Divide);
                    break;
                case "KeyMul":
                    ch ='*';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.Multiply);
                    break;
                case "KeySub":
                    ch ='-';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.Subtract);
                    break;
                case "KeyAdd":
                    ch ='+';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.Add);
                    break;
                // Enter and new line both send a carriage return with the Return key value and
                // differ only in modifier: Control here, Shift for KeyNewLine.
                case "KeyEnter":
                    ch ='\r';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.Return);
                    shiftCtrl  = System.Windows.Input.ModifierKeys.Control;
                    break;
                case "KeySpace":
                    ch =' ';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.Space);
                    break;
                case "KeyDecimal":
                    ch ='.';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.Decimal);
                    break;
                case "KeyNewLine":
                    ch ='\r';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.Return);
                    shiftCtrl  = System.Windows.Input.ModifierKeys.Shift;
                    break;
                case "KeyBack":
                    ch ='\b';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.Back);
                    break;
                case "KeyEqual":
                    ch ='=';
                    keyValue = VKeyboard.KeyConverter.GetKeyValue(System.Windows.Input.Key.OemPlus);
                    break;
            }
        }
    }
}
