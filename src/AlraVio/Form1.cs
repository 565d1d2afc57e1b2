/*
 * Hosts the worksheet's drawing panel and turns mouse input on it into new formula boxes and a
 * selection rectangle. The constructor creates MainPanel, publishes it through Global and Tools,
 * wires its events and applies calculator-mode settings. A left drag runs MouseDown, MouseMove and
 * MouseUp in that order: MouseDown anchors PrintTools.SelectionRect, MouseMove stretches it and
 * sets IsDrawRectMode so Paint outlines it in red, and MouseUp normalizes it and sets
 * PrintTools.IsSelection, which the popup menu reads to enable its items. A Ctrl-click that stays
 * near its MouseDown point, or a double-click, adds a MathBox unless the report page is locked.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
namespace AlraVio
{
    public class Form1 : Form
    {
        /// <summary>
        /// Pointer position at the last MouseDown; MouseClick compares the release point with it to
        /// tell a click from a drag.
        /// </summary>
        public int mouseX;
        public int mouseY;

        /// <summary>
        /// True from a left MouseDown on the panel until MouseUp; only while it is set does
        /// MouseMove resize the selection.
        /// </summary>
        public bool IsMainPanelCklicked = false;
        private bool IsMouseMoveInUse = false;
        /// <summary>
        /// Skips a Resize raised again while Tools.MainPanelResized is still handling an earlier
        /// one.
        /// </summary>
        private bool ResizeBusy = false;

        /// <summary>
        /// Set by the first MouseMove of a drag and cleared on MouseUp; Paint draws the rectangle
        /// and MouseUp commits the selection only while it is true.
        /// </summary>
        public bool IsDrawRectMode = false;
        public bool IsDrawLineMode = false;

        public ScrollableControl vScroller;
        public ScrollableControl hScroller;

        public Scanner scanner = new Scanner();
        private System.ComponentModel.IContainer components = null;

        private Panel MainPanel;

        public WorkSpacePopupMenu popupMenu = null;

        public string fileName = "";
        public string appName = "AlvaDex";

        public bool mathTabLock = false;

        public PrintDialog printDialog;
        public PageSetupDialog pageSetupDialog;
        private System.Windows.Forms.Integration.ElementHost elementHost1;

        public Label watchLabel;

        public Form1()
        {
            // Runs first because watchLabel, created there, is hidden further down in calculator
            // mode.
            InitializeComponent();
            try
            {

                MainPanel = new Panel();

                Global.mainPanel = MainPanel;

                Global.mainForm = this;

                Error.text = "ready";
                Error.InitE();

                // The style lets the form accept Color.Transparent; the colour is then replaced by
                // Global.panelBackColor further down.
                this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
                this.BackColor = Color.Transparent;

                Keyboard.InitKeyboardUS();
                Error.ClearError();

                popupMenu = new WorkSpacePopupMenu(MainPanel);

                Global.panelBackColor = Color.FromArgb(192, 224, 240);
                this.BackColor = Global.panelBackColor;

                MainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                MainPanel.Left = 0;
                MainPanel.Top = 0;
                MainPanel.BackColor = Global.mainPanelColor;

                MainPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseClick);
                MainPanel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDoubleClick);
                MainPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseDown);
                MainPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseMove);
                MainPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MainPanel_MouseUp);
                MainPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.MainPanel_Paint);
                MainPanel.Scroll += new ScrollEventHandler(Tools.MainPanel_Scroll);
                MainPanel.Resize += new EventHandler(this.MainPanel_Resize);

                MainPanel.Show();
                // Calculator mode hides the form's scroll bars and turns off panel scrolling;
                // otherwise the panel scrolls to show boxes beyond its visible area.
                if (Properties.Settings.Default.IsCalculator == true)
                {
                    this.VerticalScroll.Visible = false;
                    this.HorizontalScroll.Visible = false;
                    MainPanel.AutoScroll = false;
                }
                else
                {
                    MainPanel.AutoScroll = true;
                }
                this.Text = appName;

                if (Properties.Settings.Default.IsCalculator == true)
                {
                    watchLabel.Visible = false;
                }

                Tools.MainPanel = MainPanel;

                // Exceptions on the UI thread go to Application_ThreadException, which reports
                // them on the status text; exceptions from other threads only beep.
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
                this.Refresh();
            }
            catch (Exception except)
            {
                // Any failure during setup is shown on the status text; the "#:" format turns 3017
                // into "3017:" ahead of the message.
                MainWindow.statusText = (3017).ToString("#:") + except.Message;

            }
        }

        private void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            Console.Beep();

        }

        private void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            MainWindow.statusText = (3032).ToString("#:")+e.Exception.Message+" ! RESTART of AlvaDex is strongly recommended !";
            Console.Beep();
        }

        public void ShowMessage(string s)
        {
            MainWindow.statusText = s;
            Console.Beep();

        }

        /// <summary>
        /// Walks the box list through next and refreshes the whole form once per box, so an empty
        /// list causes no refresh.
        /// </summary>
        public void RefreshBoxList()
        {
            Box p = Global.boxList;
            while (p != null)
            {
                if (p != null)
                    this.Refresh();
                p = p.next;
            }
        }

        /// <summary>
        /// The click only counts when the release lies within 8 pixels of the MouseDown point on
        /// both axes: down at (100,100) and up at (106,95) qualifies, up at (110,100) is treated as
        /// a drag. A right click does nothing here because MouseDown already opened the menu.
        /// </summary>
        private void MainPanel_MouseClick(object sender, MouseEventArgs e)
        {
            Global.ClearActualBox();
            if ((Math.Abs(mouseX - e.X) <= 8) && (Math.Abs(mouseY - e.Y) <= 8))
            {
                if (e.Button == MouseButtons.Right)
                {

                }
                else if (e.Button == MouseButtons.Left)
                {
                    // A plain left click adds nothing; Ctrl must be held, and with the report page
                    // locked the click only beeps.
                    if (Global.ControlPressed == true)
                    {
                        if (Global.ReportPageLock == true)
                        {
                            Console.Beep();
                            return;
                        }
                        MathBox mb = new MathBox(e.X, e.Y);
                        mb.AddBox();
                    }
                }
            }
        }

        private void MainPanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (Global.ReportPageLock == true)
            {
                Console.Beep();
                return;
            }
            MathBox mb = new MathBox(e.X, e.Y);
            mb.AddBox();

        }

        private void MainPanel_MouseDown(object sender, MouseEventArgs e)
        {
            mouseX = e.X;
            mouseY = e.Y;

            if (sender == MainPanel)
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (MainPanel.CanFocus)
                        MainPanel.Focus();

                    IsMainPanelCklicked = true;

                    // Starts a zero-size rectangle anchored at the pointer and drops any earlier
                    // selection; the Refresh repaints while IsDrawRectMode is still false, so no
                    // old outline is drawn.
                    PrintTools.SelectionRect = new Rectangle(mouseX, mouseY, 0, 0);
                    this.MainPanel.Refresh();
                    PrintTools.IsSelection = false;
                }
                else if (e.Button == MouseButtons.Right)
                {
                    // The menu is shown before IsSelection changes, so its items reflect the last
                    // completed drag.
                    popupMenu.Show(MainPanel, e.Location);

                }


            }
        }

        private void MainPanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsMouseMoveInUse) return;

            if (IsMainPanelCklicked)
            {
                IsMouseMoveInUse = true;
                // Width and height are pointer minus anchor and go negative when dragging left or
                // up: anchor (200,150) and pointer (120,180) give width -80 and height 30.
                PrintTools.SelectionRect.Width = e.X - PrintTools.SelectionRect.X;
                PrintTools.SelectionRect.Height = e.Y - PrintTools.SelectionRect.Y;
                IsDrawRectMode = true;
                this.MainPanel.Refresh();
            }
            IsMouseMoveInUse = false;
        }

        private void MainPanel_MouseUp(object sender, MouseEventArgs e)
        {
            // Only a drag that moved commits a selection; a plain click leaves IsSelection false
            // as MouseDown set it.
            if(IsDrawRectMode)
            {
                PrintTools.IsSelection = true;

                // Normalizes to a positive size with the top-left corner at the smaller
                // coordinate: X 200 with width -80 becomes X 120 with width 80.
                if (PrintTools.SelectionRect.Width < 0)
                {
                    PrintTools.SelectionRect.Width = Math.Abs(PrintTools.SelectionRect.Width);
                    PrintTools.SelectionRect.X -= PrintTools.SelectionRect.Width;
                }
                if (PrintTools.SelectionRect.Height < 0)
                {
                    PrintTools.SelectionRect.Height = Math.Abs(PrintTools.SelectionRect.Height);
                    PrintTools.SelectionRect.Y -= PrintTools.SelectionRect.Height;
                }
            }
            IsMainPanelCklicked = false;
            IsDrawRectMode = false;
            IsDrawLineMode = false;
            // Asks WPF to re-evaluate its commands' CanExecute, since the selection may have
            // changed.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }

        public void MainPanel_Resize(object sender, EventArgs e)
        {
            if (ResizeBusy == false)
            {
                ResizeBusy = true;
                Tools.MainPanelResized();
                ResizeBusy = false;
            }

        }

        /// <summary>
        /// Draws a normalized copy of the selection without changing the stored rectangle; with a
        /// negative width Right equals X plus width, so X 200 and width -80 draw from 120 with
        /// width 80.
        /// </summary>
        private void MainPanel_Paint(object sender, PaintEventArgs e)
        {
            if(IsDrawRectMode)
            {
                Rectangle dr;
                dr = new Rectangle();

                if (PrintTools.SelectionRect.Width >= 0)
                {
                    dr.X = PrintTools.SelectionRect.Left;
                    dr.Width = PrintTools.SelectionRect.Width;
                }
                else
                {
                    dr.X = PrintTools.SelectionRect.Right;
                    dr.Width = -PrintTools.SelectionRect.Width;
                }
                if (PrintTools.SelectionRect.Height >= 0)
                {
                    dr.Y = PrintTools.SelectionRect.Top;
                    dr.Height = PrintTools.SelectionRect.Height;
                }
                else
                {
                    dr.Y = PrintTools.SelectionRect.Bottom;
                    dr.Height = -PrintTools.SelectionRect.Height;
                }

                using (Pen pen = new Pen(Color.Red, 2.0f))
                    e.Graphics.DrawRectangle(pen, dr);
            }
            else if (IsDrawLineMode)
            {
                // Uses the raw signs of width and height, so the line runs from the anchor to the
                // dragged corner.
                Rectangle dl=PrintTools.SelectionRect;
                Pen pen = new Pen(Color.Red, 2.0f);
                e.Graphics.DrawLine(pen, dl.Left, dl.Top, dl.Right, dl.Bottom);
            }
        }


        public void TB1ButtonESCClick(int key)
        {
           
        }

        /// <summary>
        /// Undo and Redo act only on the active text box and only when it reports something to undo
        /// or redo.
        /// </summary>
        private void btnEditBoxUndo_Click(System.Object sender, System.EventArgs e)
        {
            if (Global.actualTextBox != null)
            {
                if (Global.actualTextBox.CanUndo)
                {
                    Global.actualTextBox.Undo();
                }
            }
        }

        private void btnEditBoxRedo_Click(System.Object sender, System.EventArgs e)
        {
            if (Global.actualTextBox != null)
            {
                if (Global.actualTextBox.CanRedo)
                {
                    Global.actualTextBox.Redo();
                }
            }
        }

        private void TSMenuViewMathFrameWhenActivated_Click(System.Object sender, System.EventArgs e)
        {
            Mode.mathBoxFrame = MathBoxFrame.mfActivated;
        }

        private void TSMenuViewMathFrameOneType_Click(System.Object sender, System.EventArgs e)
        {
            Mode.mathBoxFrame = MathBoxFrame.mfOneType;
        }

        private void TSMenuViewMathFrameNever_Click(System.Object sender, System.EventArgs e)
        {
            Mode.mathBoxFrame = MathBoxFrame.mfNever;
        }

        /// <summary>
        /// The popup menu, when it exists, and designer components are released only when
        /// disposing is true.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing && popupMenu != null)
                popupMenu.Dispose();
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the dialogs, an element host with no child and the watch label, and adds the
        /// host and label to the form.
        /// </summary>
        private void InitializeComponent()
        {
            this.printDialog = new System.Windows.Forms.PrintDialog();
            this.pageSetupDialog = new System.Windows.Forms.PageSetupDialog();
            this.elementHost1 = new System.Windows.Forms.Integration.ElementHost();
            this.watchLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // printDialog
            // 
            this.printDialog.UseEXDialog = true;
            // 
            // elementHost1
            // 
            this.elementHost1.Location = new System.Drawing.Point(56, 100);
            this.elementHost1.Name = "elementHost1";
            this.elementHost1.Size = new System.Drawing.Size(200, 100);
            this.elementHost1.TabIndex = 5;
            this.elementHost1.Text = "elementHost1";
            this.elementHost1.Child = null;
            // 
            // watchLabel
            // 
            this.watchLabel.AutoSize = true;
            this.watchLabel.Location = new System.Drawing.Point(80, 248);
            this.watchLabel.Name = "watchLabel";
            this.watchLabel.Size = new System.Drawing.Size(0, 13);
            this.watchLabel.TabIndex = 6;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(790, 385);
            this.Controls.Add(this.watchLabel);
            this.Controls.Add(this.elementHost1);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }

}
