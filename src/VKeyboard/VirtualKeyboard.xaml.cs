/*
 * Implements a draggable, resizable on-screen keyboard window that types into the math box held in
 * Global.actualMathBox. A click on a key goes to Key_Click, which uses GetKeyCodes to turn the
 * button's name and the latched Ctrl and Shift state into a numeric key code and a character.
 * Key_Click then passes these to the math box as a key-down followed by a key-press. The Ctrl and
 * Shift buttons only toggle their latched flag, recolour their buttons and relabel the keys
 * through InitButtons. Each resize or move is copied into Global.keyBoardRect and the application
 * settings, and resizing also recomputes column widths and font sizes. Activation and deactivation
 * set and clear HoldPreudoFocus on the selected math box.
 */
using AlraVio;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace VKeyboard
{
    public partial class VirtualKeyboard : Window
    {
        /// <summary>
        /// Math box captured during the last activation that happened while a math box was
        /// selected. Deactivated clears HoldPreudoFocus through this reference. It stays null until
        /// such an activation occurs.
        /// </summary>
        MathBox mathBox;

        /// <summary>
        /// Owner window. VirtualKeyboard_Closing calls Focus and ClosedVirtualKeyboard on it, so
        /// the creator must assign it before the keyboard can be closed.
        /// </summary>
        public MainWindow mainWindow = null;
        /// <summary>
        /// Font size for character keys. It starts at 16 for the constructor's InitFontSize call
        /// and is recomputed as Height / 14 on every resize.
        /// </summary>
        public float largeFontSize = 16;
        /// <summary>
        /// Font size for named keys such as Backspace, Shift, Ctrl and Space. It starts at 12 and
        /// is recomputed from Width / 48 on every resize.
        /// </summary>
        public float smallFontSize = 12;

        /// <summary>
        /// Latched Ctrl state, flipped only by KeyControl_Click. It stays set across any number of
        /// key clicks until Ctrl is clicked again, and Key_Click copies it to the math box for each
        /// press.
        /// </summary>
        private bool controlDown = false;
        /// <summary>
        /// Latched Shift state with the same lifetime as controlDown. Together the two flags choose
        /// one of the four label sets in InitButtons and the character chosen in GetKeyCodes.
        /// </summary>
        private bool shiftDown = false;

        /// <summary>
        /// Background painted on both Ctrl buttons, or both Shift buttons, while their modifier is
        /// latched.
        /// </summary>
        Color downColor = Color.FromRgb(192, 192, 221);
        /// <summary>
        /// Background restored to a pair of modifier buttons when their latch is released.
        /// </summary>
        Color defaultColor = Color.FromRgb(221, 221, 221);

        /// <summary>
        /// ctor
        /// </summary>
        public VirtualKeyboard()
        {
            // Must run first so the named grid columns and key buttons exist before InitSize and
            // InitFontSize set their properties.
            InitializeComponent();

            // 大きさを合わせる
            InitSize();

            // fontサイズの変更
            InitFontSize();

            // events
            Closing += this.VirtualKeyboard_Closing;
            // Resizing keeps column widths, font sizes and the stored size in step with the new
            // window dimensions.
            SizeChanged += VirtualKeyboard_SizeChanged;
            // Activated and Deactivated together grant the selected math box pseudo-focus while
            // this window is active and withdraw it afterwards.
            Activated += VirtualKeyboard_Activated;
            Deactivated += VirtualKeyboard_Deactivated;
            // The window-level left-button handler lets the keyboard be dragged by its surface.
            MouseLeftButtonDown += VirtualKeyboard_MouseLeftButtonDown;
            // Physical keystrokes that reach this window are forwarded to the static KeyConverter
            // handlers.
            TextInput += VKeyboard.KeyConverter.Handle_TextInput;
            // PreviewKeyDown is the tunnelling event, so KeyConverter sees key presses before any
            // child button does.
            PreviewKeyDown += VKeyboard.KeyConverter.Handle_KeyDown;
            // Every move is recorded so that SetLocation can reuse the last position.
            LocationChanged += VirtualKeyboard_LocationChanged;

            // 本体（mainWindow）からフォーカスを視線らせないようにする
            this.IsTabStop = false;

            // Paints the grid behind the keys with the shared function-button brush from
            // GlobalWpf.
            MainGrid.Background = GlobalWpf.funcButtonColor;

            // A zero width in Global.keyBoardRect means no size was saved, so the size from
            // InitializeComponent is kept. InitSize ran earlier with the previous width, so the
            // columns match a restored width only once SizeChanged recalculates them.
            if (Global.keyBoardRect.Width != 0) this.Width = Global.keyBoardRect.Width;
            // Height is restored independently of width, so either dimension can come from the
            // saved rectangle without the other.
            if (Global.keyBoardRect.Height != 0) this.Height = Global.keyBoardRect.Height;

        }

        // WPFが非アクティブになったときに起こるイベント
        private void VirtualKeyboard_Deactivated(object sender, System.EventArgs e)
        {
            // The field is only assigned in VirtualKeyboard_Activated when a math box was
            // selected. It is therefore null if the window has never been activated that way.
            if (mathBox != null)
            {
                // Withdraws the pseudo-focus granted on activation. The field keeps pointing at
                // the same math box afterwards.
                mathBox.HoldPreudoFocus = false;
            }
        }

        // WPFがアクティブになったときに起こるイベント
        private void VirtualKeyboard_Activated(object sender, System.EventArgs e)
        {
            // if math boxs is selected...
            if (Global.IsMathBoxSelected)
            {
                // Re-read on every activation so the keyboard follows whichever math box Global
                // currently reports, replacing the one kept from an earlier activation.
                mathBox = Global.actualMathBox;
                // Set before Refresh so the redraw already sees the flag.
                mathBox.HoldPreudoFocus = true;
                // Redraws the math box with the new HoldPreudoFocus value.
                mathBox.Refresh();
            }
        }

        /// <summary>
        /// Mirrors each move into Global.keyBoardRect, which SetLocation falls back to when it is
        /// given zero coordinates.
        /// </summary>
        void VirtualKeyboard_LocationChanged(object sender, System.EventArgs e)
        {
            // Left and Top are doubles, and the cast truncates them; for example, a Left of 123.8
            // is stored as 123.
            Global.keyBoardRect.X = (int)this.Left;
            Global.keyBoardRect.Y = (int)this.Top;
            // Copies the updated location into the application settings object, alongside the size
            // written by the resize handler.
            AlraVio.Properties.Settings.Default.KeyboardLocation = Global.keyBoardRect.Location;
        }

        // ウィンドウのサイズが変更されたときに起こるイベント
        private void VirtualKeyboard_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // 比率を維持したままサイズ変更
            InitSize();

            // For example, a Height of 280 gives 280 / 14 = 20. The cast drops any fraction, so a
            // Height of 300 gives 21 rather than 21.43.
            largeFontSize = (int)(this.Height / 14);        // 通常文字数値
            // The cast binds to Width before the division, so this is integer division. A Width of
            // 700 gives 700 / 48 = 14, not 14.58.
            smallFontSize = (int)this.Width / 48;           // Back space, Tab, Enter etc...
            // Applies both sizes just computed, so it has to follow both assignments.
            InitFontSize();

            // リサイズ終了時にサイズ変更を設定に反映
            Global.keyBoardRect.Height = (int)this.Height;
            // Stored truncated, like the location, so the constructor's restore and SetLocation's
            // clamping work in whole pixels.
            Global.keyBoardRect.Width = (int)this.Width;
            // The settings receive the same truncated size that the constructor restores through
            // Global.keyBoardRect.
            AlraVio.Properties.Settings.Default.KeyboardSize = Global.keyBoardRect.Size;
        }

        // Window.Closing event実装.
        private void VirtualKeyboard_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Hands focus back to the main window before telling it the keyboard has closed. The
            // call is skipped when that window cannot take focus.
            if (mainWindow.Focusable) mainWindow.Focus();
            // Reached from every close that raises Closing, including the × button, so the main
            // window is told whenever the keyboard goes away.
            mainWindow.ClosedVirtualKeyboard();
        }

        // × button
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Closing, so the main window is notified through VirtualKeyboard_Closing
            // rather than here.
            this.Close();
        }

        // Wpf's mouse left single click event
        private void VirtualKeyboard_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Pressing the left button on the window surface starts a move. Each resulting
            // position change raises LocationChanged, which records the new position.
            DragMove();
        }

        // Width情報に基づきVirtual Keyboard内の各コンポーネントの大きさを再計算
        private void InitSize()
        {
            // Column widths are fixed fractions of the window width. For a Width of 760, Backspace
            // and Tab get 80, CapsLock and Enter get 95, the Shift columns get about 108.6 and the
            // Ctrl columns get 76.
            GridBackspace.Width = new GridLength(this.Width / 9.5);
            GridTab.Width = new GridLength(this.Width / 9.5);
            // CapsLock and Enter share one divisor so the ends of the home row stay the same
            // width.
            GridCapsLock.Width = new GridLength(this.Width / 8);
            GridEnter.Width = new GridLength(this.Width / 8);
            // Both Shift columns use Width / 7 so the pair stays equal on every resize.
            GridShiftLeft.Width = new GridLength(this.Width / 7);
            GridShiftRight.Width = new GridLength(this.Width / 7);
            // The Ctrl pair shares Width / 10, which makes it the narrowest of the resized
            // columns.
            GridControlLeft.Width = new GridLength(this.Width / 10.0);
            GridControlRight.Width = new GridLength(this.Width / 10.0);
        }

        /// <summary>
        /// 引数が0だった場合は前回起動時の位置情報、あるいはmitaTixの左上付近に
        /// xとyの値が画面のサイズを超えていた場合は画面内に収まるように
        /// 負値ならば0に補正する
        /// </summary>
        ///
        public void SetLocation(int x, int y)
        {
            // A zero x means "choose a default" instead of being clamped. The default is the saved
            // keyboard X if there is one, otherwise Global.window's left edge.
            if (x == 0)
            {
                // A saved X of 0 counts as no saved value, so that case also falls back to
                // Global.window.Left.
                if (Global.keyBoardRect.X != 0) x = Global.keyBoardRect.X;
                else                            x = (int)Global.window.Left;
            }
            else
            {
                // A non-zero x is capped so the right edge stays inside the primary screen's
                // working area. With a working width of 1920 and a Width of 700, x = 1500 becomes
                // 1220. Saved values are ignored on this path.
                x = (int)Math.Min(x, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Width - this.Width);
            }

            // Applies the same defaulting rule to y as to x.
            if (y == 0)
            {
                // Without a saved Y, the keyboard's top is placed half its height above
                // Global.window's bottom edge, capped so the keyboard's bottom stays on screen. A
                // working height of 1040, a Height of 300, and a window at Top 100 with Height 800
                // give min(740, 750) = 740.
                if (Global.keyBoardRect.Y != 0) y = Global.keyBoardRect.Y;
                else                            y = (int)Math.Min(System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height, Global.window.Top + Global.window.Height - this.Height / 2);
            }
            else
            {
                // A non-zero y is capped so the bottom edge stays in the working area. A working
                // height of 1040 and a Height of 300 cap y at 740.
                y = (int)Math.Min(y, System.Windows.Forms.Screen.PrimaryScreen.WorkingArea.Height - this.Height);
            }


            // 左端は0までにしか移動できない
            // (画面外に移動しないように)
            this.Left = Math.Max(0, x);

            // Top receives y with only the upper cap applied above.
            this.Top = y;
        }

        // Control button
        private void KeyControl_Click(object sender, RoutedEventArgs e)
        {
            // Both Ctrl buttons share one flag and are always painted together, so clicking either
            // one releases a latched Ctrl.
            if (controlDown)
            {
                // A new brush is built on each toggle from the stored colour.
                KeyControlLeft.Background = new SolidColorBrush(defaultColor);
                KeyControlRight.Background = new SolidColorBrush(defaultColor);
                controlDown = false;
            }
            else
            {
                KeyControlLeft.Background = new SolidColorBrush(downColor);
                KeyControlRight.Background = new SolidColorBrush(downColor);
                controlDown = true;
            }

            // Relabels the keys after the flag flip. Calling it before the flip would show the
            // labels of the previous state.
            InitButtons();
        }

        // Shift button
        private void KeyShift_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle as Ctrl: either Shift button flips the shared flag and repaints both
            // buttons.
            if (shiftDown)
            {
                KeyShiftLeft.Background = new SolidColorBrush(defaultColor);
                KeyShiftRight.Background = new SolidColorBrush(defaultColor);
                shiftDown = false;
            }
            else
            {
                KeyShiftLeft.Background = new SolidColorBrush(downColor);
                KeyShiftRight.Background = new SolidColorBrush(downColor);
                shiftDown = true;
            }

            // Called after the flip, as in KeyControl_Click, so the labels match the new Shift
            // state.
            InitButtons();
        }

        // Virtual  keyboard's key event
        private void Key_Click(object sender, RoutedEventArgs e)
        {
            // Clicks while no math box is selected are ignored, because this handler sends input
            // nowhere else.
            if (Global.IsMathBoxSelected)
            {

                // 1. クリックしたキーの記号を取得
                // 2. その記号に応じてコードを振る

                char ch = '\0';
                System.Windows.Forms.Keys key = System.Windows.Forms.Keys.None;
                key = System.Windows.Forms.Keys.NoName;
                // If the button's name matches no case in GetKeyCodes, keyValue stays 0 and ch
                // stays '\0'. Those values are still passed to the math box.
                int keyValue = 0;

                // The button's Name, not its current label, selects the key. Relabelling in
                // InitButtons therefore never changes what a key sends.
                GetKeyCodes((Button)sender, key, ref ch, ref keyValue);

                // The modifier flags are set on the math box only around the two calls, so it sees
                // them for this one press.
                Global.actualMathBox.IsControlKey = controlDown;
                Global.actualMathBox.IsShiftKey = shiftDown;

                // Sends the key-down with the numeric key code before the key-press with the
                // character, matching the usual keyboard event order. Null takes the place of
                // event arguments.
                Global.actualMathBox.ExecEditKeyDown(null, keyValue);
                // For example, with Shift latched, clicking KeyA sends keyValue 65 followed by ch
                // 'A'. With Ctrl latched, it sends 65 followed by '\x1'.
                Global.actualMathBox.ExecEditKeyPress(ch);

                // Reset afterwards so later input to the math box is not treated as modified, even
                // though this window's latched flags stay set.
                Global.actualMathBox.IsControlKey = false;
                Global.actualMathBox.IsShiftKey = false;
            }
        }

        // キー値を取得 And fill
        private void GetKeyCodes(Button btn, System.Windows.Forms.Keys key, ref char ch, ref int keyValue)
        {
            // Dispatch is on the button's Name. Names not listed leave ch and keyValue as the
            // caller initialised them.
            switch (btn.Name)
            {
                #region Non mark key
                // Backspace and Enter send '\0' as their character. Space sends both its key code
                // and ' '. None of the three look at the modifier flags.
                case "KeyBackspace":
                    keyValue = (int)System.Windows.Forms.Keys.Back;
                    key = System.Windows.Forms.Keys.Back;
                    ch = '\0';
                    break;
                case "KeyEnter":
                    // keyValue comes from the Keys enum, so Enter sends that enum's numeric value.
                    keyValue = (int)System.Windows.Forms.Keys.Enter;
                    key = System.Windows.Forms.Keys.Return;
                    ch = '\0';
                    break;
                case "KeySpace":
                    keyValue = (int)System.Windows.Forms.Keys.Space;
                    key = System.Windows.Forms.Keys.Space;
                    ch = ' ';
                    break;
                #endregion

                #region Number key
                // For each digit, Ctrl gives '\0', otherwise Shift gives the US-layout symbol on
                // that digit, otherwise the digit itself. Ctrl wins when both modifiers are
                // latched.
                case "Key0":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = ')';
                    else                        ch = '0';
                    // keyValue is the numeric value of the matching Keys member. Keys.D0 is 48, so
                    // digits 0 to 9 send 48 to 57.
                    key = System.Windows.Forms.Keys.D0; keyValue = 48; break;
                case "Key1":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '!';
                    else                        ch = '1';
                    key = System.Windows.Forms.Keys.D1; keyValue = 49; break;
                case "Key2":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '@';
                    else                        ch = '2';
                    key = System.Windows.Forms.Keys.D2; keyValue = 50; break;
                case "Key3":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '#';
                    else                        ch = '3';
                    key = System.Windows.Forms.Keys.D3; keyValue = 51; break;
                case "Key4":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '$';
                    else                        ch = '4';
                    key = System.Windows.Forms.Keys.D4; keyValue = 52; break;
                case "Key5":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '%';
                    else                        ch = '5';
                    key = System.Windows.Forms.Keys.D5; keyValue = 53; break;
                case "Key6":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '^';
                    else                        ch = '6';
                    key = System.Windows.Forms.Keys.D6; keyValue = 54; break;
                case "Key7":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '&';
                    else                        ch = '7';
                    key = System.Windows.Forms.Keys.D7; keyValue = 55; break;
                case "Key8":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '*';
                    else                        ch = '8';
                    key = System.Windows.Forms.Keys.D8; keyValue = 56; break;
                case "Key9":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '(';
                    else                        ch = '9';
                    key = System.Windows.Forms.Keys.D9; keyValue = 57; break;
                #endregion

                #region Alphabet key
                // Ctrl gives the control character whose code is the letter's position in the
                // alphabet: A gives 1, C gives 3 and Z gives 26. Otherwise Shift gives the
                // capital, and with neither modifier the letter is lower case.
                case "KeyA":
                    if (controlDown)            ch = '\x1';
                    else if (shiftDown)         ch = 'A';
                    else                        ch = 'a';
                    // Letter codes are the Keys values 65 to 90, the same numbers as the character
                    // codes of 'A' to 'Z'.
                    key = System.Windows.Forms.Keys.A; keyValue = 65; break;
                case "KeyB":
                    if (controlDown)            ch = '\x2';
                    else if (shiftDown)         ch = 'B';
                    else                        ch = 'b';
                    key = System.Windows.Forms.Keys.B; keyValue = 66; break;
                case "KeyC":
                    if (controlDown)            ch = '\x3';
                    else if (shiftDown)         ch = 'C';
                    else                        ch = 'c';
                    key = System.Windows.Forms.Keys.C; keyValue = 67; break;
                case "KeyD":
                    if (controlDown)            ch = '\x4';
                    else if (shiftDown)         ch = 'D';
                    else                        ch = 'd';
                    key = System.Windows.Forms.Keys.D; keyValue = 68; break;
                case "KeyE":
                    if (controlDown)            ch = '\x5';
                    else if (shiftDown)         ch = 'E';
                    else                        ch = 'e';
                    key = System.Windows.Forms.Keys.E; keyValue = 69; break;
                case "KeyF":
                    if (controlDown)            ch = '\x6';
                    else if (shiftDown)         ch = 'F';
                    else                        ch = 'f';
                    key = System.Windows.Forms.Keys.F; keyValue = 70; break;
                case "KeyG":
                    if (controlDown)            ch = '\x7';
                    else if (shiftDown)         ch = 'G';
                    else                        ch = 'g';
                    key = System.Windows.Forms.Keys.G; keyValue = 71; break;
                case "KeyH":
                    if (controlDown)            ch = '\x8';
                    else if (shiftDown)         ch = 'H';
                    else                        ch = 'h';
                    key = System.Windows.Forms.Keys.H; keyValue = 72; break;
                case "KeyI":
                    if (controlDown)            ch = '\x9';
                    else if (shiftDown)         ch = 'I';
                    else                        ch = 'i';
                    key = System.Windows.Forms.Keys.I; keyValue = 73; break;
                case "KeyJ":
                    // Under Ctrl, J sends '\xA', the line-feed code. It goes to ExecEditKeyPress
                    // like any other Ctrl letter.
                    if (controlDown)            ch = '\xA';
                    else if (shiftDown)         ch = 'J';
                    else                        ch = 'j';
                    key = System.Windows.Forms.Keys.J; keyValue = 74; break;
                case "KeyK":
                    if (controlDown)            ch = '\xB';
                    else if (shiftDown)         ch = 'K';
                    else                        ch = 'k';
                    key = System.Windows.Forms.Keys.K; keyValue = 75; break;
                case "KeyL":
                    if (controlDown)            ch = '\xC';
                    else if (shiftDown)         ch = 'L';
                    else                        ch = 'l';
                    key = System.Windows.Forms.Keys.L; keyValue = 76; break;
                case "KeyM":
                    if (controlDown)            ch = '\xD';
                    else if (shiftDown)         ch = 'M';
                    else                        ch = 'm';
                    key = System.Windows.Forms.Keys.M; keyValue = 77; break;
                case "KeyN":
                    if (controlDown)            ch = '\xE';
                    else if (shiftDown)         ch = 'N';
                    else                        ch = 'n';
                    key = System.Windows.Forms.Keys.N; keyValue = 78; break;
                case "KeyO":
                    if (controlDown)            ch = '\xF';
                    else if (shiftDown)         ch = 'O';
                    else                        ch = 'o';
                    key = System.Windows.Forms.Keys.O; keyValue = 79; break;
                case "KeyP":
                    if (controlDown)            ch = '\x10';
                    else if (shiftDown)         ch = 'P';
                    else                        ch = 'p';
                    key = System.Windows.Forms.Keys.P; keyValue = 80; break;
                case "KeyQ":
                    if (controlDown)            ch = '\x11';
                    else if (shiftDown)         ch = 'Q';
                    else                        ch = 'q';
                    key = System.Windows.Forms.Keys.Q; keyValue = 81; break;
                case "KeyR":
                    if (controlDown)            ch = '\x12';
                    else if (shiftDown)         ch = 'R';
                    else                        ch = 'r';
                    key = System.Windows.Forms.Keys.R; keyValue = 82; break;
                case "KeyS":
                    if (controlDown)            ch = '\x13';
                    else if (shiftDown)         ch = 'S';
                    else                        ch = 's';
                    key = System.Windows.Forms.Keys.S; keyValue = 83; break;
                case "KeyT":
                    if (controlDown)            ch = '\x14';
                    else if (shiftDown)         ch = 'T';
                    else                        ch = 't';
                    key = System.Windows.Forms.Keys.T; keyValue = 84; break;
                case "KeyU":
                    if (controlDown)            ch = '\x15';
                    else if (shiftDown)         ch = 'U';
                    else                        ch = 'u';
                    key = System.Windows.Forms.Keys.U; keyValue = 85; break;
                case "KeyV":
                    if (controlDown)            ch = '\x16';
                    else if (shiftDown)         ch = 'V';
                    else                        ch = 'v';
                    key = System.Windows.Forms.Keys.V; keyValue = 86; break;
                case "KeyW":
                    if (controlDown)            ch = '\x17';
                    else if (shiftDown)         ch = 'W';
                    else                        ch = 'w';
                    key = System.Windows.Forms.Keys.W; keyValue = 87; break;
                case "KeyX":
                    if (controlDown)            ch = '\x18';
                    else if (shiftDown)         ch = 'X';
                    else                        ch = 'x';
                    key = System.Windows.Forms.Keys.X; keyValue = 88; break;
                case "KeyY":
                    if (controlDown)            ch = '\x19';
                    else if (shiftDown)         ch = 'Y';
                    else                        ch = 'y';
                    key = System.Windows.Forms.Keys.Y; keyValue = 89; break;
                case "KeyZ":
                    if (controlDown)            ch = '\x1A';
                    else if (shiftDown)         ch = 'Z';
                    else                        ch = 'z';
                    // Z is the last letter case, ending the range at keyValue 90 and Ctrl code
                    // '\x1A'.
                    key = System.Windows.Forms.Keys.Z; keyValue = 90; break;
                #endregion

                #region Mark key
                // Punctuation keys follow the digit pattern: Ctrl gives '\0', Shift gives the
                // shifted US-layout symbol, otherwise the unshifted one.
                case "KeySemicolon":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = ':';
                    else                        ch = ';';
                    // OEM keys send their Keys values, 186 to 192 and 219 to 222, which differ
                    // from their character codes. For example, ';' has character code 59 but sends
                    // keyValue 186.
                    key = System.Windows.Forms.Keys.OemSemicolon; keyValue = 186; break;
                case "KeyEqual":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '+';
                    else                        ch = '=';
                    // The equals key maps to Oemplus, the key that carries '=' and '+'.
                    key = System.Windows.Forms.Keys.Oemplus; keyValue = 187; break;
                case "KeyComma":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '<';
                    else                        ch = ',';
                    key = System.Windows.Forms.Keys.Oemcomma; keyValue = 188; break;
                case "KeyMinus":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '_';
                    else                        ch = '-';
                    key = System.Windows.Forms.Keys.OemMinus; keyValue = 189; break;
                case "KeyPoint":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '>';
                    else                        ch = '.';
                    // The point key sends OemPeriod, 190, whichever character the modifiers
                    // choose.
                    key = System.Windows.Forms.Keys.OemPeriod; keyValue = 190; break;
                case "KeySlash":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '?';
                    else                        ch = '/';
                    key = System.Windows.Forms.Keys.OemQuestion; keyValue = 191; break;
                case "KeyTilde":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '~';
                    else                        ch = '`';
                    // The tilde key's unshifted character is the backtick, and its shifted
                    // character is '~'.
                    key = System.Windows.Forms.Keys.Oemtilde; keyValue = 192; break;
                case "KeyBracketL":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '{';
                    else                        ch = '[';
                    key = System.Windows.Forms.Keys.OemOpenBrackets; keyValue = 219; break;
                case "KeyBackslash":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '|';
                    else                        ch = '\\';
                    // The backslash key maps to OemPipe, value 220.
                    key = System.Windows.Forms.Keys.OemPipe; keyValue = 220; break;
                case "KeyBracketR":
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '}';
                    else                        ch = ']';
                    key = System.Windows.Forms.Keys.OemCloseBrackets; keyValue = 221; break;
                case "KeyQuotes":
                    // With Shift the character is a double quote, otherwise a single quote; both
                    // are escaped in the literals.
                    if (controlDown)            ch = '\0';
                    else if (shiftDown)         ch = '\"';
                    else                        ch = '\'';
                    key = System.Windows.Forms.Keys.OemQuotes; keyValue = 222; break;
                #endregion
            }
        }

        // Set font size
        public void InitFontSize()
        {
            // Character keys take largeFontSize and named keys take smallFontSize, assigned row by
            // row in keyboard order. This runs from the constructor with the defaults and again
            // after every resize.
            KeyTilde.FontSize = largeFontSize;
            Key1.FontSize = largeFontSize;
            Key2.FontSize = largeFontSize;
            Key3.FontSize = largeFontSize;
            Key4.FontSize = largeFontSize;
            Key5.FontSize = largeFontSize;
            Key6.FontSize = largeFontSize;
            Key7.FontSize = largeFontSize;
            Key8.FontSize = largeFontSize;
            Key9.FontSize = largeFontSize;
            Key0.FontSize = largeFontSize;
            KeyMinus.FontSize = largeFontSize;
            KeyEqual.FontSize = largeFontSize;
            // Backspace ends the digit row with the small size because its label is a word.
            KeyBackspace.FontSize = smallFontSize;

            // Tab opens the top letter row with the small size, like the other named keys.
            KeyTab.FontSize = smallFontSize;
            KeyQ.FontSize = largeFontSize;
            KeyW.FontSize = largeFontSize;
            KeyE.FontSize = largeFontSize;
            KeyR.FontSize = largeFontSize;
            KeyT.FontSize = largeFontSize;
            KeyY.FontSize = largeFontSize;
            KeyU.FontSize = largeFontSize;
            KeyI.FontSize = largeFontSize;
            KeyO.FontSize = largeFontSize;
            KeyP.FontSize = largeFontSize;
            KeyBracketL.FontSize = largeFontSize;
            KeyBracketR.FontSize = largeFontSize;
            KeyBackslash.FontSize = largeFontSize;

            // CapsLock gets the small size here even though GetKeyCodes has no case for its name.
            KeyCapsLock.FontSize = smallFontSize;
            KeyA.FontSize = largeFontSize;
            KeyS.FontSize = largeFontSize;
            KeyD.FontSize = largeFontSize;
            KeyF.FontSize = largeFontSize;
            KeyG.FontSize = largeFontSize;
            KeyH.FontSize = largeFontSize;
            KeyJ.FontSize = largeFontSize;
            KeyK.FontSize = largeFontSize;
            KeyL.FontSize = largeFontSize;
            KeySemicolon.FontSize = largeFontSize;
            KeyQuotes.FontSize = largeFontSize;
            KeyEnter.FontSize = smallFontSize;

            // The two Shift keys bracket the bottom letter row, both at the small size.
            KeyShiftLeft.FontSize = smallFontSize;
            KeyZ.FontSize = largeFontSize;
            KeyX.FontSize = largeFontSize;
            KeyC.FontSize = largeFontSize;
            KeyV.FontSize = largeFontSize;
            KeyB.FontSize = largeFontSize;
            KeyN.FontSize = largeFontSize;
            KeyM.FontSize = largeFontSize;
            KeyComma.FontSize = largeFontSize;
            KeyPoint.FontSize = largeFontSize;
            KeySlash.FontSize = largeFontSize;
            KeyShiftRight.FontSize = smallFontSize;

            KeyControlLeft.FontSize = smallFontSize;
            // Space sits between the two Ctrl keys and is sized as a named key.
            KeySpace.FontSize = smallFontSize;
            KeyControlRight.FontSize = smallFontSize;
        }

        // mark key change
        private void InitButtons()
        {
            // One of four label sets is chosen from the latched flags. The combined case must be
            // tested before the Ctrl-only and Shift-only branches, because either of those would
            // otherwise catch it.
            if (!shiftDown && !controlDown)
            {
                #region 通常時
                // Unmodified labels show the unshifted US layout. This branch sets Arial on nearly
                // every key, undoing the Symbol font the Ctrl states apply.
                KeyTilde.Content = "`";
                Key1.Content = "1";
                // A new FontFamily object is created for each assignment.
                Key1.FontFamily = new FontFamily("Arial");
                Key2.Content = "2";
                Key2.FontFamily = new FontFamily("Arial");
                Key3.Content = "3";
                Key3.FontFamily = new FontFamily("Arial");
                Key4.Content = "4";
                Key4.FontFamily = new FontFamily("Arial");
                Key5.Content = "5";
                Key5.FontFamily = new FontFamily("Arial");
                Key6.Content = "6";
                Key6.FontFamily = new FontFamily("Arial");
                Key7.Content = "7";
                Key7.FontFamily = new FontFamily("Arial");
                Key8.Content = "8";
                Key8.FontFamily = new FontFamily("Arial");
                Key9.Content = "9";
                Key9.FontFamily = new FontFamily("Arial");
                Key0.Content = "0";
                Key0.FontFamily = new FontFamily("Arial");
                KeyMinus.Content = "-";
                KeyMinus.FontFamily = new FontFamily("Arial");
                KeyEqual.Content = "=";
                KeyEqual.FontFamily = new FontFamily("Arial");
                // Named keys such as Backspace, Enter, Shift, Ctrl and Space show the same text in
                // every state.
                KeyBackspace.Content = "Backspace";
                KeyBackspace.FontFamily = new FontFamily("Arial");

                KeyQ.Content = "q";
                KeyQ.FontFamily = new FontFamily("Arial");
                KeyW.Content = "w";
                KeyW.FontFamily = new FontFamily("Arial");
                KeyE.Content = "e";
                KeyE.FontFamily = new FontFamily("Arial");
                KeyR.Content = "r";
                KeyR.FontFamily = new FontFamily("Arial");
                KeyT.Content = "t";
                KeyT.FontFamily = new FontFamily("Arial");
                KeyY.Content = "y";
                KeyY.FontFamily = new FontFamily("Arial");
                KeyU.Content = "u";
                KeyU.FontFamily = new FontFamily("Arial");
                KeyI.Content = "i";
                KeyI.FontFamily = new FontFamily("Arial");
                KeyO.Content = "o";
                KeyO.FontFamily = new FontFamily("Arial");
                KeyP.Content = "p";
                KeyP.FontFamily = new FontFamily("Arial");
                KeyBracketL.Content = "[";
                KeyBracketL.FontFamily = new FontFamily("Arial");
                KeyBracketR.Content = "]";
                KeyBracketR.FontFamily = new FontFamily("Arial");
                KeyBackslash.Content = "\\";
                KeyBackslash.FontFamily = new FontFamily("Arial");

                KeyA.Content = "a";
                KeyA.FontFamily = new FontFamily("Arial");
                KeyS.Content = "s";
                KeyS.FontFamily = new FontFamily("Arial");
                KeyD.Content = "d";
                KeyD.FontFamily = new FontFamily("Arial");
                KeyF.Content = "f";
                KeyF.FontFamily = new FontFamily("Arial");
                KeyG.Content = "g";
                KeyG.FontFamily = new FontFamily("Arial");
                KeyH.Content = "h";
                KeyH.FontFamily = new FontFamily("Arial");
                KeyJ.Content = "j";
                KeyJ.FontFamily = new FontFamily("Arial");
                KeyK.Content = "k";
                KeyK.FontFamily = new FontFamily("Arial");
                KeyL.Content = "l";
                KeyL.FontFamily = new FontFamily("Arial");
                KeySemicolon.Content = ";";
                KeySemicolon.FontFamily = new FontFamily("Arial");
                KeyQuotes.Content = "'";
                KeyQuotes.FontFamily = new FontFamily("Arial");
                KeyEnter.Content = "Enter";
                KeyEnter.FontFamily = new FontFamily("Arial");

                KeyShiftLeft.Content = "Shift";
                KeyShiftLeft.FontFamily = new FontFamily("Arial");
                KeyZ.Content = "z";
                KeyZ.FontFamily = new FontFamily("Arial");
                KeyX.Content = "x";
                KeyX.FontFamily = new FontFamily("Arial");
                KeyC.Content = "c";
                KeyC.FontFamily = new FontFamily("Arial");
                KeyV.Content = "v";
                KeyV.FontFamily = new FontFamily("Arial");
                KeyB.Content = "b";
                KeyB.FontFamily = new FontFamily("Arial");
                KeyN.Content = "n";
                KeyN.FontFamily = new FontFamily("Arial");
                KeyM.Content = "m";
                KeyM.FontFamily = new FontFamily("Arial");
                KeyComma.Content = ",";
                KeyComma.FontFamily = new FontFamily("Arial");
                KeyPoint.Content = ".";
                KeyPoint.FontFamily = new FontFamily("Arial");
                KeySlash.Content = "/";
                KeySlash.FontFamily = new FontFamily("Arial");
                KeyShiftRight.Content = "Shift";
                KeyShiftRight.FontFamily = new FontFamily("Arial");

                KeyControlLeft.Content = "Ctrl";
                KeyControlLeft.FontFamily = new FontFamily("Arial");
                KeySpace.Content = "Space";
                KeySpace.FontFamily = new FontFamily("Arial");
                KeyControlRight.Content = "Ctrl";
                KeyControlRight.FontFamily = new FontFamily("Arial");
                #endregion
            }
            else if (shiftDown && controlDown)
            {
                #region Shift + Ctrl
                // In the Shift+Ctrl state, letter keys show capitals in the Symbol font, so what
                // appears is that font's glyph for each capital. Key4 also gets a Symbol-font
                // label.
                KeyTilde.Content = "~";
                Key1.Content = "1";
                Key1.FontFamily = new FontFamily("Arial");
                Key2.Content = "2";
                Key2.FontFamily = new FontFamily("Arial");
                Key3.Content = "3";
                Key3.FontFamily = new FontFamily("Arial");
                Key4.Content = "ò";
                Key4.FontFamily = new FontFamily("Symbol");
                Key5.Content = "5";
                Key5.FontFamily = new FontFamily("Arial");
                // From Key6 onwards, several keys here get only Content. Their FontFamily stays as
                // the previous state left it, which is Arial after the unmodified state.
                Key6.Content = "6";
                Key7.Content = "7";
                Key8.Content = "8";
                Key9.Content = "9";
                Key0.Content = "0";
                KeyMinus.Content = "-";
                KeyEqual.Content = "=";
                KeyBackspace.Content = "Backspace";

                // Q sets FontFamily before Content, the reverse of the other keys. The two
                // properties are independent, so the result is the same.
                KeyQ.FontFamily = new FontFamily("Symbol");
                KeyQ.Content = "Q";
                KeyW.Content = "W";
                KeyW.FontFamily = new FontFamily("Symbol");
                KeyE.Content = "E";
                KeyE.FontFamily = new FontFamily("Symbol");
                KeyR.Content = "R";
                KeyR.FontFamily = new FontFamily("Symbol");
                KeyT.Content = "T";
                KeyT.FontFamily = new FontFamily("Symbol");
                KeyY.Content = "Y";
                KeyY.FontFamily = new FontFamily("Symbol");
                KeyU.Content = "U";
                KeyU.FontFamily = new FontFamily("Symbol");
                KeyI.Content = "I";
                KeyI.FontFamily = new FontFamily("Symbol");
                KeyO.Content = "O";
                KeyO.FontFamily = new FontFamily("Symbol");
                KeyP.Content = "P";
                KeyP.FontFamily = new FontFamily("Symbol");
                KeyBracketL.Content = "{";
                KeyBracketL.FontFamily = new FontFamily("Symbol");
                KeyBracketR.Content = "}";
                KeyBracketR.FontFamily = new FontFamily("Symbol");
                // KeyShiftRight, KeyControlLeft, KeySpace and KeyControlRight are not assigned in
                // this branch and keep their earlier labels and fonts.
                KeyBackslash.Content = "|";

                KeyA.Content = "A";
                KeyA.FontFamily = new FontFamily("Symbol");
                KeyS.Content = "S";
                KeyS.FontFamily = new FontFamily("Symbol");
                KeyD.Content = "D";
                KeyD.FontFamily = new FontFamily("Symbol");
                KeyF.Content = "F";
                KeyF.FontFamily = new FontFamily("Symbol");
                KeyG.Content = "G";
                KeyG.FontFamily = new FontFamily("Symbol");
                KeyH.Content = "H";
                KeyH.FontFamily = new FontFamily("Symbol");
                KeyJ.Content = "J";
                KeyJ.FontFamily = new FontFamily("Symbol");
                KeyK.Content = "K";
                KeyK.FontFamily = new FontFamily("Symbol");
                KeyL.Content = "L";
                KeyL.FontFamily = new FontFamily("Symbol");
                KeySemicolon.Content = ":";
                KeyQuotes.Content = "\"";
                KeyEnter.Content = "Enter";

                KeyShiftLeft.Content = "Shift";
                KeyZ.Content = "Z";
                KeyZ.FontFamily = new FontFamily("Symbol");
                KeyX.Content = "X";
                KeyX.FontFamily = new FontFamily("Symbol");
                KeyC.Content = "C";
                KeyC.FontFamily = new FontFamily("Symbol");
                KeyV.Content = "V";
                KeyV.FontFamily = new FontFamily("Symbol");
                KeyB.Content = "B";
                KeyB.FontFamily = new FontFamily("Symbol");
                KeyN.Content = "N";
                KeyN.FontFamily = new FontFamily("Symbol");
                KeyM.Content = "M";
                KeyM.FontFamily = new FontFamily("Symbol");
                KeyComma.Content = "<";
                KeyPoint.Content = ">";
                KeySlash.Content = "?";
                // The slash key goes back to Arial here, undoing the Symbol font that the
                // Ctrl-only state sets on it.
                KeySlash.FontFamily = new FontFamily("Arial");
                #endregion
            }
            else if (controlDown)
            {
                #region Ctrl
                // In the Ctrl state, keys 1 to 5 and the slash key show Symbol-font or power
                // labels, and 9 and 0 show parentheses. These are labels only: GetKeyCodes still
                // sends '\0' with each key's own code for them.
                KeyTilde.Content = "`";
                Key1.Content = "Ö";
                Key1.FontFamily = new FontFamily("Symbol");
                // "^2" and "^3" stay in Arial so the caret shows as a plain character.
                Key2.Content = "^2";
                Key2.FontFamily = new FontFamily("Arial");
                Key3.Content = "^3";
                Key3.FontFamily = new FontFamily("Arial");
                Key4.Content = "ò¦()";
                Key4.FontFamily = new FontFamily("Symbol");
                Key5.Content = "¦";
                Key5.FontFamily = new FontFamily("Symbol");
                // Keys 6 to 8 keep digit labels under Ctrl and set only Content.
                Key6.Content = "6";
                Key7.Content = "7";
                Key8.Content = "8";
                Key9.Content = "(";
                Key0.Content = ")";
                KeyMinus.Content = "-";
                KeyEqual.Content = "=";
                KeyBackspace.Content = "Backspace";

                // Letters keep lower-case text but use the Symbol font, so each shows that font's
                // glyph for the letter while still sending the Ctrl control code.
                KeyQ.FontFamily = new FontFamily("Symbol");
                KeyQ.Content = "q";
                KeyW.Content = "w";
                KeyW.FontFamily = new FontFamily("Symbol");
                KeyE.Content = "e";
                KeyE.FontFamily = new FontFamily("Symbol");
                KeyR.Content = "r";
                KeyR.FontFamily = new FontFamily("Symbol");
                KeyT.Content = "t";
                KeyT.FontFamily = new FontFamily("Symbol");
                KeyY.Content = "y";
                KeyY.FontFamily = new FontFamily("Symbol");
                KeyU.Content = "u";
                KeyU.FontFamily = new FontFamily("Symbol");
                KeyI.Content = "i";
                KeyI.FontFamily = new FontFamily("Symbol");
                KeyO.Content = "o";
                KeyO.FontFamily = new FontFamily("Symbol");
                KeyP.Content = "p";
                KeyP.FontFamily = new FontFamily("Symbol");
                // Brackets, backslash, semicolon and quote change only Content in this state.
                KeyBracketL.Content = "[";
                KeyBracketR.Content = "]";
                KeyBackslash.Content = "\\";

                KeyA.Content = "a";
                KeyA.FontFamily = new FontFamily("Symbol");
                KeyS.Content = "s";
                KeyS.FontFamily = new FontFamily("Symbol");
                KeyD.Content = "d";
                KeyD.FontFamily = new FontFamily("Symbol");
                KeyF.Content = "f";
                KeyF.FontFamily = new FontFamily("Symbol");
                KeyG.Content = "g";
                KeyG.FontFamily = new FontFamily("Symbol");
                KeyH.Content = "h";
                KeyH.FontFamily = new FontFamily("Symbol");
                KeyJ.Content = "j";
                KeyJ.FontFamily = new FontFamily("Symbol");
                KeyK.Content = "k";
                KeyK.FontFamily = new FontFamily("Symbol");
                KeyL.Content = "l";
                KeyL.FontFamily = new FontFamily("Symbol");
                KeySemicolon.Content = ";";
                KeyQuotes.Content = "'";
                KeyEnter.Content = "Enter";

                KeyShiftLeft.Content = "Shift";
                KeyZ.Content = "z";
                KeyZ.FontFamily = new FontFamily("Symbol");
                KeyX.Content = "x";
                KeyX.FontFamily = new FontFamily("Symbol");
                KeyC.Content = "c";
                KeyC.FontFamily = new FontFamily("Symbol");
                KeyV.Content = "v";
                KeyV.FontFamily = new FontFamily("Symbol");
                KeyB.Content = "b";
                KeyB.FontFamily = new FontFamily("Symbol");
                KeyN.Content = "n";
                KeyN.FontFamily = new FontFamily("Symbol");
                KeyM.Content = "m";
                KeyM.FontFamily = new FontFamily("Symbol");
                KeyComma.Content = ",";
                KeyPoint.Content = ".";
                // Gives the slash key a Symbol-font label. The Shift and Shift+Ctrl states reset
                // it to Arial.
                KeySlash.Content = "¾";
                KeySlash.FontFamily = new FontFamily("Symbol");
                #endregion
            }
            else if (shiftDown)
            {
                #region Shift
                // In the Shift state, digits and punctuation show the US-layout shifted symbols,
                // and letters show capitals in Arial, matching the characters GetKeyCodes sends.
                KeyTilde.Content = "~";
                Key1.Content = "!";
                Key1.FontFamily = new FontFamily("Arial");
                Key2.Content = "@";
                Key2.FontFamily = new FontFamily("Arial");
                Key3.Content = "#";
                Key3.FontFamily = new FontFamily("Arial");
                Key4.Content = "$";
                Key4.FontFamily = new FontFamily("Arial");
                Key5.Content = "%";
                Key5.FontFamily = new FontFamily("Arial");
                // Keys 6 to 0, Minus and Equal set only Content, relying on fonts left by earlier
                // states.
                Key6.Content = "^";
                Key7.Content = "&";
                Key8.Content = "*";
                Key9.Content = "(";
                Key0.Content = ")";
                KeyMinus.Content = "_";
                KeyEqual.Content = "+";
                KeyBackspace.Content = "Backspace";

                KeyQ.Content = "Q";
                // Letters are switched back to Arial so capitals appear as ordinary text after a
                // Ctrl state.
                KeyQ.FontFamily = new FontFamily("Arial");
                KeyW.Content = "W";
                KeyW.FontFamily = new FontFamily("Arial");
                KeyE.Content = "E";
                KeyE.FontFamily = new FontFamily("Arial");
                KeyR.Content = "R";
                KeyR.FontFamily = new FontFamily("Arial");
                KeyT.Content = "T";
                KeyT.FontFamily = new FontFamily("Arial");
                KeyY.Content = "Y";
                KeyY.FontFamily = new FontFamily("Arial");
                KeyU.Content = "U";
                KeyU.FontFamily = new FontFamily("Arial");
                KeyI.Content = "I";
                KeyI.FontFamily = new FontFamily("Arial");
                KeyO.Content = "O";
                KeyO.FontFamily = new FontFamily("Arial");
                KeyP.Content = "P";
                KeyP.FontFamily = new FontFamily("Arial");
                KeyBracketL.Content = "{";
                KeyBracketR.Content = "}";
                KeyBackslash.Content = "|";

                KeyA.Content = "A";
                KeyA.FontFamily = new FontFamily("Arial");
                KeyS.Content = "S";
                KeyS.FontFamily = new FontFamily("Arial");
                KeyD.Content = "D";
                KeyD.FontFamily = new FontFamily("Arial");
                KeyF.Content = "F";
                KeyF.FontFamily = new FontFamily("Arial");
                KeyG.Content = "G";
                KeyG.FontFamily = new FontFamily("Arial");
                KeyH.Content = "H";
                KeyH.FontFamily = new FontFamily("Arial");
                KeyJ.Content = "J";
                KeyJ.FontFamily = new FontFamily("Arial");
                KeyK.Content = "K";
                KeyK.FontFamily = new FontFamily("Arial");
                KeyL.Content = "L";
                KeyL.FontFamily = new FontFamily("Arial");
                KeySemicolon.Content = ":";
                KeyQuotes.Content = "\"";
                KeyEnter.Content = "Enter";

                KeyShiftLeft.Content = "Shift";
                KeyZ.Content = "Z";
                KeyZ.FontFamily = new FontFamily("Arial");
                KeyX.Content = "X";
                KeyX.FontFamily = new FontFamily("Arial");
                KeyC.Content = "C";
                KeyC.FontFamily = new FontFamily("Arial");
                KeyV.Content = "V";
                KeyV.FontFamily = new FontFamily("Arial");
                KeyB.Content = "B";
                KeyB.FontFamily = new FontFamily("Arial");
                KeyN.Content = "N";
                KeyN.FontFamily = new FontFamily("Arial");
                KeyM.Content = "M";
                KeyM.FontFamily = new FontFamily("Arial");
                KeyComma.Content = "<";
                KeyPoint.Content = ">";
                KeySlash.Content = "?";
                // The slash key is reset to Arial, as in the combined state, because the Ctrl-only
                // state may have left it in Symbol.
                KeySlash.FontFamily = new FontFamily("Arial");
                // Only this branch and the unmodified one assign the right Shift, the Ctrl pair
                // and Space.
                KeyShiftRight.Content = "Shift";

                KeyControlLeft.Content = "Ctrl";
                KeySpace.Content = "Space";
                KeyControlRight.Content = "Ctrl";
                #endregion
            }
        }
    }
}
