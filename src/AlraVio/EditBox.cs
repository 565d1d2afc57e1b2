/*
 * EditTools builds tab stops. EditBox is a Box that hosts a printable rich text control together
 * with a toolbar and a right-click popup menu. Its left, top, width and height overrides map onto
 * the control's own geometry and resize the inner editor to fit the margins. Focus events record
 * the box in Global.actualEditBox, and mouse and key events copy the selection's font and
 * alignment to the main window and to the toolbar's alignment buttons.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Printing;
using System.Drawing.Printing;
using System;

namespace AlraVio
{
    public static class EditTools
    {
        /// <summary>
        /// Returns 32 stops at (i + 1) &lt;&lt; 1, which is 2, 4, 6 up to 64.
        /// </summary>
        public static int[] CreateTabs()
        {
            int[] tabs = new int[32];
            for (int i = 0; i < tabs.Length; ++i)
            {
                tabs[i] = (i + 1) << 1;
            }
            return tabs;
        }
    }

    public class EditBox : Box
    {
        public RichTextBoxPrintCtrl edit;

        /// <summary>
        /// Casts the base toolBar field. It is null before the constructor creates the toolbar.
        /// </summary>
        public EditToolBar ToolBar
        {
            set
            {
                toolBar = value;
            }
            get
            {
                return (EditToolBar)toolBar;
            }
        }

        /// <summary>
        /// Boxes created without a parent go on Global.mainPanel.
        /// </summary>
        public EditBox(int x, int y):this(x,y,Global.mainPanel)
        { 
        }

        public Form1 form = Global.mainForm;
        public EditPopupMenu popupMenu = null;
        
        public EditBox(int x, int y,System.Windows.Forms.Panel parent):base(parent)
        {
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            edit = new RichTextBoxPrintCtrl();
            // The box stays hidden while its parts are built.
            this.Hide();
            Controls.Add(edit);

            // These assignments run the overriding setters below. The width setter sizes the
            // editor here, while toolBar is still null.
            boxType = BoxType.Edit;
            left = x;
            top = y;
            width = 200;
            height = 160;

            this.BackColor = Global.editPanelColor;
            this.ForeColor = Global.editPanelColor;

            // Rich text box
            edit.Left = Global.marginLeft + 2;
            edit.BorderStyle = BorderStyle.None;
            edit.Font = new Font(edit.Font.FontFamily, Global.textFontSize);
            edit.Tag = this;
            edit.TabStop = true;
            edit.AcceptsTab = true;
            // RichTextBox tab positions are in pixels.
            edit.SelectionTabs = EditTools.CreateTabs();
            edit.GotFocus += new System.EventHandler(this.edit_GotFocus);
            edit.LostFocus += new System.EventHandler(this.edit_LostFocus);
            edit.MouseUp += new System.Windows.Forms.MouseEventHandler(this.edit_MouseUp);
            edit.MouseDown += new System.Windows.Forms.MouseEventHandler(this.edit_MouseDown);
            // Selection changes are handled by the main window, not by this box.
            edit.SelectionChanged += new System.EventHandler(Global.window.textBoxSelectionChanged);
            edit.TextChanged += new System.EventHandler(this.edit_TextChanged);
            edit.KeyUp += new KeyEventHandler(Edit_KeyUp);
            this.Disposed += new EventHandler(this.EditBox_Disposed);

            MainWindow.SetEditPanelState(Font.Name, Font.Size, Font.Style,
                                        System.Windows.Forms.HorizontalAlignment.Left,
                                        false);

            edit.HideSelection = false;

            edit.BackColor = Mode.BoxBackColor;
            // Selecting everything before setting SelectionColor gives the whole content, and text
            // typed after it, the Mode.UserColor colour.
            edit.SelectAll();
            edit.SelectionColor = Mode.UserColor;

            popupMenu = new EditPopupMenu(this);




            IsToolBoxVisible = Global.ToolbarsVisible;
            // The toolbar is created after the width setter has run, so its width follows the
            // editor only from the next width assignment.
            toolBar = new EditToolBar(this);
            Controls.Add(toolBar);
            if (Global.ToolbarsVisible)
            {
                toolBar.Show();
            }
            else
            {
                toolBar.Hide();
            }

            // This needs toolBar to exist, so it must come after the toolbar is created.
            ToolBar.buttonWordWrap.IsChecked = edit.WordWrap;
            

            // Showing the controls
            edit.Top = TopMargin+1;
            edit.Show();
            edit.Refresh();
            // Focus runs only when the control can take it. Focusing fires edit_GotFocus, which
            // makes this the active box.
            if (edit.CanFocus)
            {
                edit.Focus();
                edit.Select(0,1);
            }

            ResetToolBarAlignButtons(HorizontalAlignment.Left);
            
           
        }

        /// <summary>
        /// Handles disposal from any path, including Free. It drops the global reference to the box
        /// and disposes the popup menu.
        /// </summary>
        void EditBox_Disposed(object sender, EventArgs e)
        {
            if (Global.actualEditBox == this)
            {
                Global.actualEditBox = null;
            }
            if (popupMenu != null)
            {
                popupMenu.Dispose();
            }
        }
        
        /// <summary>
        /// Removes the box through the main window's SoftFreeBox, then disposes it. Disposing also
        /// triggers EditBox_Disposed.
        /// </summary>
        public void Free()
        {
            if (Global.actualEditBox == this)
            {
                Global.actualEditBox = null;
            }
            Global.window.SoftFreeBox(this,1.2);
            base.Dispose();
        }

        public override int left
        {
            get
            {
                return Left;
            }
            set
            {
                Left = value;
            }
        }

        public override int top
        {
            get
            {
                return Top;
            }
            set
            {
                Top = value;
            }
        }

        /// <summary>
        /// The editor's width is the box width less both margins and 2 pixels. With a width of 200
        /// and margins of 10 and 10, edit.Width is 178. The toolbar gets the same width once it
        /// exists.
        /// </summary>
        public override int width
        {
            get
            {
                return Width;
            }
            set
            {

                Width = value;
                edit.Width = Width - Global.marginLeft - Global.marginRight - 2;
                if (toolBar != null)
                    toolBar.Width = edit.Width;
                    
            }
        }


        public override int height
        {
            get
            {
                return Height;
            }
            set
            {
                Height = value;

                // The editor's height is the box height less TopMargin, the bottom margin and 2
                // pixels. The editor starts at TopMargin + 1.
                edit.Height = Height - TopMargin - Global.marginBottom-2;

            }
        }

        /// <summary>
        /// True once any character is above a space. Empty text, or text made only of spaces and
        /// control characters such as line breaks, counts as not valid.
        /// </summary>
        public bool valid
        {
            get
            {
                int i;
                for (i = 0; i < edit.Text.Length; ++i )
                {
                    if (edit.Text[i] > ' ')
                        return true;
                }
                return false;
            }
        }


        void  edit_TextChanged(object sender, System.EventArgs e)
        {
        
            edit.Undo();
            edit.Redo();
        }

        void  edit_GotFocus(object sender, EventArgs e)
        {
            HasFocus = true;
            // Tag was set to this box in the constructor, so this records the focused box.
            Global.actualEditBox = edit.Tag as EditBox;
            IsBorderLine = true;
            this.Refresh();
            // Asks WPF to re-evaluate its command CanExecute states now that the focused box has
            // changed.
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }
 
        void edit_LostFocus(object sender, System.EventArgs e)
        {
            HasFocus = false;
            IsBorderLine = false;
            Global.window.IsTextButtonEnabled = false;
        }
       
        public void edit_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // SelectionFont is null when the selection spans more than one font. In that case the
            // panel state and the alignment buttons keep their previous values.
            if (edit.SelectionFont != null)
            {
                string fontName = edit.SelectionFont.Name;
                float fontSize = edit.SelectionFont.Size;
                System.Drawing.FontStyle fontStyle = edit.SelectionFont.Style;
                System.Windows.Forms.HorizontalAlignment align = edit.SelectionAlignment;
                MainWindow.SetEditPanelState(fontName, fontSize, fontStyle, align, true);
                ResetToolBarAlignButtons(align);
            }
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }


        private void edit_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The menu opens at the click position, relative to this box.
                popupMenu.Show(this, e.Location);
            }
        }

        private void Edit_KeyUp(object sender, KeyEventArgs e)
        {
            // Keyboard moves can put the caret into a paragraph with different alignment, so the
            // buttons are resynchronised after every key.
            ResetToolBarAlignButtons(edit.SelectionAlignment);
        }

        //--------------------------------------------------------------

        public void AlignLeft_Click(object sender, EventArgs e)
        {
            edit.SelectionAlignment = HorizontalAlignment.Left;
            ResetToolBarAlignButtons(HorizontalAlignment.Left);
        }

        public void AlignCenter_Click(object sender, EventArgs e)
        {
            edit.SelectionAlignment = HorizontalAlignment.Center;
            ResetToolBarAlignButtons(HorizontalAlignment.Center);
        }

        public void AlignRight_Click(object sender, EventArgs e)
        {
            edit.SelectionAlignment = HorizontalAlignment.Right;
            ResetToolBarAlignButtons(HorizontalAlignment.Right);
        }

        /// <summary>
        /// Clears all three buttons, then checks the one that matches align. Nothing happens before
        /// the toolbar exists.
        /// </summary>
        public void ResetToolBarAlignButtons(HorizontalAlignment align)
        {
            if (ToolBar != null)
            {
                ToolBar.buttonAlignLeft.IsChecked = false;
                ToolBar.buttonAlignRight.IsChecked = false;
                ToolBar.buttonAlignCenter.IsChecked = false;

                switch (align)
                {
                    case HorizontalAlignment.Center:
                        ToolBar.buttonAlignCenter.IsChecked = true;
                        break;
                    case HorizontalAlignment.Left:
                        ToolBar.buttonAlignLeft.IsChecked = true;
                        break;
                    case HorizontalAlignment.Right:
                        ToolBar.buttonAlignRight.IsChecked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Toggles wrapping and copies the new state to both the toolbar button and the popup menu
        /// item.
        /// </summary>
        public void ButtonWordWrap_Click(object sender, EventArgs e)
        {

            edit.WordWrap = !edit.WordWrap;
            ToolBar.buttonWordWrap.IsChecked = edit.WordWrap;
            popupMenu.menuItemWordWrap.Checked = edit.WordWrap;
        }
    }
}
