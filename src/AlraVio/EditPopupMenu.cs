/*
 * Builds a right-click context menu for one EditBox and sends each choice either to that box's
 * rich text control or to the box itself. The constructor attaches every item's Click handler and
 * then adds the items in display order. Show first updates which editing items are enabled, based
 * on the current selection and the clipboard, and then opens the menu at the given point. The
 * alignment and word-wrap items reuse the EditBox's own handlers, the same ones its toolbar uses,
 * so both surfaces change the text in the same way.
 */
using System;
using System.Windows.Forms;


namespace AlraVio
{
    public sealed class EditPopupMenu : System.IDisposable
    {
        /// <summary>
        /// The box whose rich text control, edit, every handler here reads or changes; it is set
        /// once in the constructor.
        /// </summary>
        EditBox editBox = null;
        ContextMenu menu = null;

        /// <summary>
        /// The field order here is not the menu order; the Add calls in the constructor decide what
        /// the user sees. A caption of "-" makes a separator line.
        /// </summary>
        MenuItem menuItemFont = new MenuItem("Font"),
                 menuItemSeperator0 = new MenuItem("-"),
                 menuItemCut = new MenuItem("Cut"),
                 menuItemCopy = new MenuItem("Copy"),
                 menuItemPaste = new MenuItem("Paste"),
                 menuItemSeperator1 = new MenuItem("-"),
                 menuItemAlignLeft = new MenuItem("Align left"),
                 menuItemCenter = new MenuItem("Center"),
                 menuItemAlignRight = new MenuItem("Align right"),
                 menuItemSeperator3 = new MenuItem("-"),
                 menuItemDelete = new MenuItem("Delete selection"),
                 menuItemSendToBack = new MenuItem("Send to back"),
                 menuItemSeperator2 = new MenuItem("-"),
                 menuItemClose = new MenuItem("Close text box");

        /// <summary>
        /// Public, unlike the other items; in the menu it sits between the alignment group and the
        /// delete item.
        /// </summary>
        public MenuItem menuItemWordWrap = new MenuItem("Word wrap");


        public EditPopupMenu(EditBox eb)
        {
            this.editBox = eb;
            this.menu = new ContextMenu();

            this.menuItemFont.Click += new EventHandler(menuItemFont_Click);
            this.menuItemCut.Click += new EventHandler(menuItemCut_Click);
            this.menuItemCopy.Click += new EventHandler(menuItemCopy_Click);
            this.menuItemPaste.Click += new EventHandler(menuItemPaste_Click);
            // These handlers belong to EditBox and are also attached to WPF toolbar buttons as
            // RoutedEventHandler, which works only while their second parameter stays EventArgs.
            this.menuItemAlignLeft.Click += new EventHandler(eb.AlignLeft_Click);
            this.menuItemCenter.Click += new EventHandler(eb.AlignCenter_Click);
            this.menuItemAlignRight.Click += new EventHandler(eb.AlignRight_Click);
            this.menuItemWordWrap.Click += new EventHandler(eb.ButtonWordWrap_Click);
            this.menuItemDelete.Click += new EventHandler(menuItemDelete_Click);
            this.menuItemSendToBack.Click += new EventHandler(menuItemSendToBack_Click);
            this.menuItemClose.Click += new EventHandler(menuItemClose_Click);

            this.menu.MenuItems.Add(this.menuItemFont);
            this.menu.MenuItems.Add(this.menuItemSeperator0);
            this.menu.MenuItems.Add(this.menuItemCut);
            this.menu.MenuItems.Add(this.menuItemCopy);
            this.menu.MenuItems.Add(this.menuItemPaste);
            this.menu.MenuItems.Add(this.menuItemSeperator1);
            this.menu.MenuItems.Add(this.menuItemAlignLeft);
            this.menu.MenuItems.Add(this.menuItemCenter);
            this.menu.MenuItems.Add(this.menuItemAlignRight);
            this.menu.MenuItems.Add(this.menuItemSeperator3);
            this.menu.MenuItems.Add(this.menuItemWordWrap);
            this.menu.MenuItems.Add(this.menuItemDelete);
            this.menu.MenuItems.Add(this.menuItemSendToBack);
            this.menu.MenuItems.Add(this.menuItemSeperator2);
            this.menu.MenuItems.Add(this.menuItemClose);
        }
        void menuItemFont_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.FontDialog fd = new System.Windows.Forms.FontDialog();

            fd.ShowColor = true;
            fd.ShowEffects = true;
            fd.ShowHelp = false;
            fd.ScriptsOnly = true;

            // SelectionFont is null when the selection mixes fonts, and the dialog then opens on
            // its default font. A clone is passed so the dialog never holds the box's own Font
            // object.
            if (this.editBox.edit.SelectionFont != null)
            {
                fd.Font = (System.Drawing.Font)this.editBox.edit.SelectionFont.Clone();
            }
            fd.Color = this.editBox.edit.SelectionColor;

            // Only OK applies the chosen font and color, both together, to the whole selection;
            // Cancel leaves the text as it was.
            if (fd.ShowDialog() == DialogResult.OK)
            {
                this.editBox.edit.SelectionFont = (System.Drawing.Font)fd.Font.Clone();
                this.editBox.edit.SelectionColor = fd.Color;
            }

            // Returns keyboard focus to the text after the modal dialog closes, so typing
            // continues where it left off.
            if (this.editBox.edit.CanFocus)
                this.editBox.edit.Focus();

            fd.Dispose();
        }
        void menuItemSendToBack_Click(object sender, EventArgs e) { this.editBox.SendToBack(); }
        void menuItemClose_Click(object sender, EventArgs e) { this.editBox.Free(); }
        /// <summary>
        /// Assigning an empty string removes the selected text without using the clipboard, unlike
        /// Cut.
        /// </summary>
        void menuItemDelete_Click(object sender, EventArgs e) { this.editBox.edit.SelectedText = ""; }
        void menuItemCut_Click(object sender, EventArgs e) { this.editBox.edit.Cut(); }
        void menuItemCopy_Click(object sender, EventArgs e) { this.editBox.edit.Copy(); }
        void menuItemPaste_Click(object sender, EventArgs e) { this.editBox.edit.Paste(); }

        /// <summary>
        /// Refreshes item states just before opening, because the selection and the clipboard may
        /// have changed since the last time the menu was shown.
        /// </summary>
        public void Show(System.Windows.Forms.Control control, System.Drawing.Point location)
        {
            this.menuItemCut.Enabled = (this.editBox.edit.SelectionLength > 0);
            this.menuItemCopy.Enabled = (this.editBox.edit.SelectionLength > 0);
            // Only text on the clipboard enables Paste; other clipboard formats leave it disabled.
            this.menuItemPaste.Enabled = (System.Windows.Forms.Clipboard.ContainsText());
            this.menuItemDelete.Enabled = (this.editBox.edit.SelectionLength > 0);

            this.menu.Show(control, location);
        }

        #region IDisposable Members

        /// <summary>
        /// Disposes the ContextMenu first and then the item objects held in fields.
        /// </summary>
        public void Dispose()
        {
            this.menu.Dispose();
            this.menuItemCut.Dispose();
            this.menuItemCopy.Dispose();
            this.menuItemPaste.Dispose();
            this.menuItemSeperator1.Dispose();
            this.menuItemDelete.Dispose();
            this.menuItemSendToBack.Dispose();
            this.menuItemSeperator2.Dispose();
            this.menuItemClose.Dispose();
        }

        #endregion
    }
}
