/*
 * Defines a math box that displays a result, plus a right-click menu for it. The constructor sets
 * the box to result type, sizes it from GetBoxRect, makes its background transparent and wires
 * mouse and focus handlers. Clicking or focusing the box records it in Global.actualResultBox, and
 * losing focus clears that field, so other code can find which result box the user is working on.
 * A right button press opens a ResultPopupMenu owned by the box, which can undock the box through
 * the main window or dispose it. The menu is disposed together with the box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Speech.Synthesis;
using System.Windows.Input;

namespace AlraVio
{
    public class ResultBox : MathBox
    {
        /// <summary>
        /// True while the box is hosted in an undock form, that is while formUndock is set.
        /// </summary>
        public bool IsUndocked
        {
            get { return formUndock != null; }
        }

        public MathBox referenceBox = null;
        public TChar[] referenceText = null;
        public string referenceString = "";
        public int referenceLen = 0;

        public Token tok = null;

        public FormUndock formUndock = null;

        public bool IsStatic = false;
        public int xOffset = 0;
        public int yOffset = 0;

        public int fixDigits
        {
            get { return _fixDigits; }
            set { _fixDigits = value; }
        }

        public int floatDigits
        {
            get { return _floatDigits; }
            set { _floatDigits = value; }
        }

        public DisplayMode displayMode
        {
            get { return _displayMode; }
            set { _displayMode = value; }
        }

        private bool _talkResult = false;
        /// <summary>
        /// Reads as true only when both the stored flag and talkEnabled are true; for example
        /// _talkResult true with talkEnabled false gives false, so clearing talkEnabled turns this
        /// off without losing the stored setting.
        /// </summary>
        public bool talkResult
        {
            get { return _talkResult && talkEnabled; }
            set { _talkResult = value; }
        }

        private bool _talkName = false;
        public bool talkName
        {
            get { return _talkName && talkEnabled; }
            set { _talkName = value; }
        }

        public bool talkEnabled = true;
        public string talkString = "";

        public ResultPopupMenu menu;
        public MathBox mathBox;

        public ResultBox(int rows)
        {
            boxType = BoxType.btResult;
            textGrid = new TextGrid(this);
            boxRect = GetBoxRect(boxType);
            this.width = boxRect.Width;
            this.height = boxRect.Height;
            resizeEnabled = true;
            this.AutoScroll = true;
            // WinForms accepts a transparent BackColor only after SupportsTransparentBackColor is
            // enabled, so this style must be set before the next line.
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            this.BackColor = Color.Transparent;
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(ResultBox_MouseClick);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(ResultBox_MouseDown);
            this.LostFocus += new EventHandler(ResultBox_LostFocus);
            this.GotFocus += new EventHandler(ResultBox_GotFocus);
            pen = new Pen(Color.Black, 1);
            Refresh();
            this.BringToFront();

            menu = new ResultPopupMenu(this);
        }

        private void ResultBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                menu.Show(this, e.Location);
            }
        }

        public void Dispose()
        {
            base.Dispose();
        }

        /// <summary>
        /// Also reached from the parameterless Dispose, since the base Dispose() calls
        /// Dispose(true); the popup menu is released only on that managed path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                menu.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ResultBox_GotFocus(object sender, EventArgs e)
        {
            Global.actualResultBox = this;
            // Makes WPF re-evaluate the CanExecute state of commands, so commands that depend on
            // the current result box update.
            CommandManager.InvalidateRequerySuggested();
        }

        private void ResultBox_LostFocus(object sender, EventArgs e)
        {
            IsBorderLine = false;
            Global.actualResultBox = null;
            this.Refresh();
        }

        private void ResultBox_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Global.actualResultBox = this;
            if (this.CanFocus) this.Focus();
            Refresh();
        }
    }

    public sealed class ResultPopupMenu
    {
        private System.Windows.Forms.ContextMenu menu = new System.Windows.Forms.ContextMenu();
        public ResultBox resultBox;

        private void OnClickDeleteResult(Object sender, EventArgs e) { resultBox.Dispose(); }

        private void OnClickClose(Object sender, EventArgs e)
        {
        }

        private void OnClickUndock(Object sender, EventArgs e)
        {
            // Set first so that the undock command run next finds this menu's box as the current
            // result box.
            AlraVio.Global.actualResultBox = resultBox;
            AlraVio.Global.window.CommandMathResultUndock_Execute(null, null);
        }

        public ResultPopupMenu(ResultBox rb)
        {
            resultBox = rb;
            menu.MenuItems.Add(new MenuItem("Undock", new EventHandler(OnClickUndock)));
            menu.MenuItems.Add(new MenuItem("-"));
            menu.MenuItems.Add(new MenuItem("Delete result", new EventHandler(OnClickDeleteResult)));
        }

        public void Show(Control control, Point location)
        {
            menu.Show(control, location);
        }

        public void Dispose()
        {
            menu.Dispose();
        }
    }
}
