/*
 * Provides a worksheet box whose text field is filled by voice. The constructor sizes the box,
 * adds a WPF toolbar hosted in an ElementHost and a large-font Windows Forms TextBox, then hands
 * that TextBox to the static Microphone class. Microphone runs two speech engines that take turns
 * listening and edit the text as phrases arrive. Saying Get or New clears the field and arms
 * input, digits and Point append characters, clear removes the last character, and Repeat reads
 * the text aloud. Enter parses the text into the box's number and runs the calculator command, and
 * disposing the box shuts the engines down.
 */
using System.Windows.Controls;
using WPF.Controls;

namespace AlraVio
{
    //--------------------------------------------------------------------------
    // MicrophoneBox class
    //--------------------------------------------------------------------------
    public class MicrophoneBox : Box
    {
        public string MicrophoneName = "Mic";

        // BOX DEFINITION
        public MicrophonePopupMenu popupMenu = null;

        /// <summary>
        /// Lower bounds copied into minHeight and minWidth by the constructor; ShowToolbar raises
        /// the height bound by Global.toolBoxHeight while the strip is visible.
        /// </summary>
        public const int minBoxHeight = 48;
        public const int minBoxWidth = 240;

        /// <summary>
        /// Created only when Global.ReportPageLock is false, so it stays null otherwise;
        /// MicrophoneBox_SizeChanged checks for that null before laying it out.
        /// </summary>
        public System.Windows.Forms.TextBox textBox = null;

        public MicrophoneBox(int x, int y)
            : this(x, y, Global.mainPanel)
        {
        }

        public MathBox referenceBox = null;
        public Token token = null;
        /// <summary>
        /// Replaced with a new Number by Microphone on every spoken Enter, before the text is
        /// parsed, so it is a fresh Number even when parsing then fails.
        /// </summary>
        public Number number = null;

        /// <summary>
        /// Order matters here: handlers, size bounds and the toolbar come first, then the text
        /// field, then one manual layout pass, and last the speech engines, which need the finished
        /// TextBox.
        /// </summary>
        public MicrophoneBox(int x, int y, System.Windows.Forms.Panel parent)
            : base(parent)
        {
            // When Global.ReportPageLock is set, nothing after the base call runs: no handlers,
            // toolbar, text field or speech engines, and textBox stays null.
            if (!Global.ReportPageLock)
            {
                boxType = BoxType.Microphone;

                GotFocus += MicrophoneBox_GotFocus;
                LostFocus += MicrophoneBox_LostFocus;
                MouseClick += MicrophoneBox_MouseClick;
                SizeChanged += MicrophoneBox_SizeChanged;
                Disposed += MicrophoneBox_Disposed;

                left = x;
                top = y;

                minHeight = minBoxHeight;
                minWidth = minBoxWidth;

                popupMenu = new MicrophonePopupMenu(this);

                // Toolbar
                toolBar = new MicrophoneToolBar(this);
                // ShowToolbar and HideToolbar below change height and top by Global.toolBoxHeight,
                // so the Global.ToolbarsVisible choice also sets the box's starting size and
                // position.
                Controls.Add(toolBar);

                // hide or show toolbar based on Global.ToolbarsVisible
                if (Global.ToolbarsVisible)
                {
                    (toolBar as MicrophoneToolBar).ShowToolbar();
                }
                else
                {
                    (toolBar as MicrophoneToolBar).HideToolbar();
                }

                // ### Editable part ### //
                textBox = new System.Windows.Forms.TextBox();
                Controls.Add(textBox);
                textBox.Left = Global.marginLeft;
                // Keeps the TextBox's font family but sets a 22-point size.
                textBox.Font = new System.Drawing.Font(textBox.Font.FontFamily, 22);

                // Runs the layout once by hand so the new TextBox gets its Top, Height and Width
                // from the current size; the handler ignores both arguments, so passing nulls is
                // fine.
                MicrophoneBox_SizeChanged(null, null);

                // InitMicrophone stores this box and textBox in static fields and starts listening
                // at once, with recognized phrases written straight into textBox. A later
                // MicrophoneBox replaces those static references and both engines.
                Microphone.InitMicrophone(this, textBox);
            }
        }

        /// <summary>
        /// Cancels and disposes the two static engines, which are shared by every box.
        /// </summary>
        void MicrophoneBox_Disposed(object sender, System.EventArgs e)
        {
            Microphone.Close();
        }

        /// <summary>
        /// Updates the toolbar's width first, then fits the text field inside the margins. Its
        /// height is the box height minus the top and bottom margins, and also minus
        /// Global.toolBoxHeight when the toolbar shows, in which case the field starts below the
        /// strip. Its width is the box width minus the left and right margins.
        /// </summary>
        void MicrophoneBox_SizeChanged(object sender, System.EventArgs e)
        {
            (toolBar as MicrophoneToolBar).Resize();

            // --- Editable part ---
            if (textBox != null)
            {
                if (IsToolBoxVisible)
                {
                    textBox.Top = Global.marginTop + Global.toolBoxHeight;
                    textBox.Height = height - Global.marginTop - Global.marginBottom - Global.toolBoxHeight;
                }
                else
                {
                    textBox.Top = Global.marginTop;
                    textBox.Height = height - Global.marginTop - Global.marginBottom;
                }

                textBox.Width = width - Global.marginLeft - Global.marginRight;
            }
        }

        /// <summary>
        /// Clicking the box's own surface moves focus to it when it can take focus, which then runs
        /// MicrophoneBox_GotFocus; a right click also opens its menu.
        /// </summary>
        void MicrophoneBox_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (CanFocus)
                Focus();
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
                popupMenu.Show(this, e.Location);
        }

        /// <summary>
        /// Clears the focus flag and the border line, then repaints so the highlight disappears;
        /// GotFocus does the reverse.
        /// </summary>
        void MicrophoneBox_LostFocus(object sender, System.EventArgs e)
        {
            HasFocus = false;
            IsBorderLine = false;
            Refresh();
        }

        void MicrophoneBox_GotFocus(object sender, System.EventArgs e)
        {
            HasFocus = true;
            IsBorderLine = true;
            Refresh();

            // Asks WPF's CommandManager to re-query CanExecute, so bound commands re-evaluate
            // whether they can run now that this box has focus.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
    }

    //--------------------------------------------------------------------------
    // MicrophonePopupMenu class
    //--------------------------------------------------------------------------
    public sealed class MicrophonePopupMenu : System.IDisposable
    {
        private MicrophoneBox microBox = null;
        private System.Windows.Forms.ContextMenu menu = null;

        private System.Windows.Forms.MenuItem menuItemSendToBack = new System.Windows.Forms.MenuItem("Send to back");
        private System.Windows.Forms.MenuItem menuItemClose = new System.Windows.Forms.MenuItem("Close image box");

        /// <summary>
        /// Builds a ContextMenu with two items acting on the owning box: Send to back calls
        /// SendToBack, and the close item disposes the box, which through its Disposed handler also
        /// stops the speech engines.
        /// </summary>
        public MicrophonePopupMenu(MicrophoneBox mb)
        {
            microBox = mb;
            menu = new System.Windows.Forms.ContextMenu();

            menuItemSendToBack.Click += menuItemSendToBack_Click;
            menuItemClose.Click += menuItemClose_Click;

            menu.MenuItems.Add(menuItemSendToBack);
            menu.MenuItems.Add(menuItemClose);
        }

        private void menuItemSendToBack_Click(object sender, System.EventArgs e)
        {
            microBox.SendToBack();
        }

        private void menuItemClose_Click(object sender, System.EventArgs e)
        {
            microBox.FreeBox();
        }

        /// <summary>
        /// Shows the menu at location, given in the client coordinates of control.
        /// </summary>
        public void Show(System.Windows.Forms.Control control, System.Drawing.Point location)
        {
            menu.Show(control, location);
        }

        /// <summary>
        /// Disposes the menu and then each item explicitly.
        /// </summary>
        public void Dispose()
        {
            menu.Dispose();

            menuItemSendToBack.Dispose();
            menuItemClose.Dispose();
        }
    }

    /// <summary>
    /// Hosts a WPF ToolBarTray inside the Windows Forms box so WPF buttons can sit on it.
    /// </summary>
    public class MicrophoneToolBar : System.Windows.Forms.Integration.ElementHost
    {
        private MicrophoneBox microBox = null;

        private WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
        private System.Windows.Controls.ToolBarTray tray = new System.Windows.Controls.ToolBarTray();

        private System.Windows.Controls.Button buttonClose = new System.Windows.Controls.Button();
        private System.Windows.Controls.Button buttonSendToBack = new System.Windows.Controls.Button();
        private System.Windows.Controls.Button buttonHide = new System.Windows.Controls.Button();

        private System.Windows.Controls.Separator sep1 = new System.Windows.Controls.Separator();

        public System.Windows.Controls.TextBox textBoxName = new System.Windows.Controls.TextBox();


        public MicrophoneToolBar(MicrophoneBox mb)
        {
            microBox = mb;
            // Placed just inside the box's margin. The width spans the box minus both side
            // margins, and the height is fixed at Global.toolBoxHeight.
            Location = new System.Drawing.Point(Global.margin + 2, Global.margin + 2);
            Size = new System.Drawing.Size(mb.Width - Global.marginRight - Global.marginLeft, Global.toolBoxHeight);
            tray.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
            // Clones the shared gradient brush so this tray has its own copy.
            tray.Background = MainWindow.BlueGradientColorBrush.Clone();
            // Transparent so the tray's gradient shows through behind the buttons.
            toolBar.Background = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Transparent);

            toolBar.MouseEnter += toolBar_MouseEnter;

            Child = tray;
            tray.ToolBars.Add(toolBar);

            // A locked tray keeps the user from dragging the toolbar around within it.
            tray.IsLocked = true;

            buttonClose.Content = Tools.CloneImage(Global.window.ImageClose);
            buttonClose.ToolTip = ToolTips.BoxCloseToolTip;
            buttonClose.Click += buttonClose_Click;

            buttonSendToBack.Content = Tools.CloneImage(Global.window.ImageSendToBack);
            buttonSendToBack.ToolTip = ToolTips.BoxSendToBackToolTip;
            buttonSendToBack.Click += buttonSendToBack_Click;

            buttonHide.Content = Tools.CloneImage(Global.window.ImageHide16);
            buttonHide.ToolTip = ToolTips.BoxHideToolbarToolTip;
            buttonHide.Click += buttonHide_Click;

            toolBar.Items.Add(buttonClose);
            toolBar.Items.Add(buttonHide);
            toolBar.Items.Add(buttonSendToBack);
            toolBar.Items.Add(sep1);
            toolBar.Items.Add(textBoxName);
            // the name under which the parser adds the spoken number as a variable
            textBoxName.Text = mb.MicrophoneName;
            textBoxName.TextChanged += textBoxName_TextChanged;
        }

        void textBoxName_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            microBox.MicrophoneName = textBoxName.Text;
        }

        void buttonHide_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            HideToolbar();
        }

        void toolBar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Cursor = System.Windows.Forms.Cursors.Default;
        }

        void buttonSendToBack_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            microBox.SendToBack();
        }

        /// <summary>
        /// Only the width follows the box; the height stays at the Global.toolBoxHeight set in the
        /// constructor.
        /// </summary>
        public void Resize()
        {
            Width = microBox.Width - Global.marginLeft - Global.marginRight;
        }

        void buttonClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Freeing the box disposes it, which also closes the speech engines through MicrophoneBox_Disposed.
            microBox.FreeBox();
        }

        /// <summary>
        /// Grows the box by Global.toolBoxHeight and moves its top up by the same amount, so the
        /// bottom edge stays where it was while the strip appears above. It does not check
        /// IsToolBoxVisible, so calls must alternate with HideToolbar or the box grows twice.
        /// Example: a box at top 100 and height 48 with a toolBoxHeight of 30 becomes top 70,
        /// height 78.
        /// </summary>
        public void ShowToolbar()
        {
            microBox.height += Global.toolBoxHeight;
            microBox.top -= Global.toolBoxHeight;
            microBox.IsToolBoxVisible = true;
            microBox.minHeight = MicrophoneBox.minBoxHeight + Global.toolBoxHeight;
            Show();
        }

        /// <summary>
        /// The exact inverse of ShowToolbar: shrinks the box and moves its top down by
        /// Global.toolBoxHeight, restores the plain minimum height, hides the host and repaints the
        /// box so the emptied strip is redrawn.
        /// </summary>
        public void HideToolbar()
        {
            microBox.height -= Global.toolBoxHeight;
            microBox.top += Global.toolBoxHeight;
            microBox.IsToolBoxVisible = false;
            microBox.minHeight = MicrophoneBox.minBoxHeight;
            Hide();
            microBox.Refresh();
        }
    }

    //--------------------------------------------------------------------------
    // Microphone management
    //--------------------------------------------------------------------------
    public static class Microphone
    {
        /// <summary>
        /// Both engines get the same grammar and handlers; only one listens at a time, and
        /// Rec_SpeechDetected swaps them.
        /// </summary>
        private static System.Speech.Recognition.SpeechRecognitionEngine rec1;
        private static System.Speech.Recognition.SpeechRecognitionEngine rec2;
        /// <summary>
        /// Static, so only the box passed to the most recent InitMicrophone call receives
        /// recognized text.
        /// </summary>
        private static System.Windows.Forms.TextBox textBox;
        private static MicrophoneBox micBox;

        /// <summary>
        /// Stores the target box and field, creates both engines with the same handlers and
        /// grammar, binds both to the default audio device and starts only rec1. rec2 is configured
        /// but stays idle until rec1 detects speech. A failure while binding the device or starting
        /// recognition is shown in a message box, and the engines remain as far as setup got.
        /// </summary>
        public static void InitMicrophone(MicrophoneBox mb, System.Windows.Forms.TextBox tb)
        {
            textBox = tb;
            micBox = mb;

            System.Speech.Recognition.RecognizerInfo ri = null;

            foreach (System.Speech.Recognition.RecognizerInfo r in System.Speech.Recognition.SpeechRecognitionEngine.InstalledRecognizers())
            {
                if (r.Culture.TwoLetterISOLanguageName.Equals("en"))
                {
                    ri = r;
                    break;
                }
            }

            Close();

            // Uses the English recognizer found above, or the system's default recognizer when none is installed.
            rec1 = ri != null ? new System.Speech.Recognition.SpeechRecognitionEngine(ri) : new System.Speech.Recognition.SpeechRecognitionEngine();
            rec2 = ri != null ? new System.Speech.Recognition.SpeechRecognitionEngine(ri) : new System.Speech.Recognition.SpeechRecognitionEngine();

            rec1.SpeechRecognized += Rec_SpeechRecognized;
            rec1.SpeechDetected += Rec_SpeechDetected;
            rec1.SpeechRecognitionRejected += Rec_SpeechRecognitionRejected;

            rec2.SpeechRecognized += Rec_SpeechRecognized;
            rec2.SpeechDetected += Rec_SpeechDetected;
            rec2.SpeechRecognitionRejected += Rec_SpeechRecognitionRejected;

            LoadGrammar(rec1);
            LoadGrammar(rec2);

            try
            {
                rec1.SetInputToDefaultAudioDevice();
                // The TimeSpan(long) constructor takes ticks, so this timeout is 20 ticks.
                rec1.BabbleTimeout = new System.TimeSpan(20);
                rec1.RecognizeAsync(System.Speech.Recognition.RecognizeMode.Multiple);
                
                rec2.SetInputToDefaultAudioDevice();
                rec2.BabbleTimeout = new System.TimeSpan(20);
            }
            catch (System.Exception e) 
            {
                System.Windows.Forms.MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Each utterance the engine rejects produces a console beep as feedback.
        /// </summary>
        private static void Rec_SpeechRecognitionRejected(object sender, System.Speech.Recognition.SpeechRecognitionRejectedEventArgs e)
        {
            System.Console.Beep();
        }

        /// <summary>
        /// Hands listening over to the other engine each time speech starts: the engine that
        /// detected speech is told to stop, and the idle one starts continuous recognition.
        /// RecognizeAsyncStop lets the current recognition finish, so the stopping engine still
        /// raises SpeechRecognized for the phrase in progress while the other one is already
        /// listening for the next phrase.
        /// </summary>
        private static void Rec_SpeechDetected(object sender, System.Speech.Recognition.SpeechDetectedEventArgs e)
        {
            if (sender == rec1)
            {
                try
                {
                    rec2.RecognizeAsync(System.Speech.Recognition.RecognizeMode.Multiple);
                    rec1.RecognizeAsyncStop();
                }
                catch (System.InvalidOperationException)
                {
                }
            }
            else 
                if (sender == rec2) 
            {
                try
                {
                    rec1.RecognizeAsync(System.Speech.Recognition.RecognizeMode.Multiple);
                    rec2.RecognizeAsyncStop();
                }
                catch (System.InvalidOperationException)
                {
                }
            }
        }

        /// <summary>
        /// Called from MicrophoneBox_Disposed. It cancels any recognition in progress without
        /// waiting for a result, then disposes both engines. An engine that is not there is
        /// skipped.
        /// </summary>
        public static void Close()
        {
            if (rec1 != null)
            {
                rec1.RecognizeAsyncCancel();
                rec1.Dispose();
                rec1 = null;
            }
            if (rec2 != null)
            {
                rec2.RecognizeAsyncCancel();
                rec2.Dispose();
                rec2 = null;
            }
        }

        /// <summary>
        /// Loads each phrase as its own single-phrase grammar. Rec_SpeechRecognized matches the
        /// recognized text with exact, case-sensitive string comparison, so a phrase added here
        /// needs a case there with the same spelling, including the lower-case clear.
        /// </summary>
        private static void LoadGrammar(System.Speech.Recognition.SpeechRecognitionEngine rec)
        {
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("0")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("Zero")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("1")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("2")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("3")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("4")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("5")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("6")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("7")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("8")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("9")));
            // 10, 11 and 12 each append two characters, so saying 1 and then 12 yields 112.
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("10")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("11")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("12")));

            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("Point")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("Enter")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("Repeat")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("Get")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("New")));
            rec.LoadGrammar(new System.Speech.Recognition.Grammar(new System.Speech.Recognition.GrammarBuilder("clear")));
        }

        /// <summary>
        /// Input gate: false until Get or New, and false again after Enter. Digits, Point and clear
        /// are ignored while it is false; Repeat, Get and New always work.
        /// </summary>
        private static bool micEnabled = false;

        private static void Rec_SpeechRecognized(object sender, System.Speech.Recognition.SpeechRecognizedEventArgs e)
        {
            // This first pass handles commands that work in any state. Get and New also arm input,
            // so the second switch then runs as well, but it has no case for them.
            switch (e.Result.Text)
            {
                case "Get":
                case "New":
                    textBox.Text = "";
                    textBox.BackColor = System.Drawing.Color.LightBlue;
                    micEnabled = true;
                    break;
                case "Repeat":
                    Speaker.SyncSay(textBox.Text);
                    break;
            }

            // Worked example: New, 3, Point, 1, 4, clear, 5 leaves 3.15 in the field, and Enter
            // then parses 3.15.
            if (micEnabled)
            {
                switch (e.Result.Text)
                {
                    case "0":
                    case "Zero":
                        textBox.AppendText("0");
                        break;
                    case "1":
                        textBox.AppendText("1");
                        break;
                    case "2":
                        textBox.AppendText("2");
                        break;
                    case "3":
                        textBox.AppendText("3");
                        break;
                    case "4":
                        textBox.AppendText("4");
                        break;
                    case "5":
                        textBox.AppendText("5");
                        break;
                    case "6":
                        textBox.AppendText("6");
                        break;
                    case "7":
                        textBox.AppendText("7");
                        break;
                    case "8":
                        textBox.AppendText("8");
                        break;
                    case "9":
                        textBox.AppendText("9");
                        break;
                    case "10":
                        textBox.AppendText("10");
                        break;
                    case "11":
                        textBox.AppendText("11");
                        break;
                    case "12":
                        textBox.AppendText("12");
                        break;
                    case "Point":
                        textBox.AppendText(".");
                        break;
                    case "Enter":
                        textBox.BackColor = System.Drawing.Color.White;
                        micEnabled = false;
                        // Enter disarms input and turns the field white before parsing, so the
                        // field leaves input mode even if parsing fails; the text is kept for
                        // Repeat.
                        try
                        {
                            micBox.number = new Number();
                            micBox.number.Read(System.Convert.ToDouble(textBox.Text, System.Globalization.CultureInfo.InvariantCulture));
                            Global.window.CommandCalculator_Execute(null, null);
                        }
                        catch (System.Exception)
                        {
                            System.Console.Beep();
                        }
                        break;
                    case "clear" :
                        // Removes one character, not one spoken word, so undoing a spoken 12 takes
                        // two clears; on an empty field it does nothing.
                        if (textBox.TextLength > 0)
                        {
                            textBox.Text = textBox.Text.Substring(0, (textBox.TextLength - 1));
                        }
                        break;
                }
            }
        }
    }
}
