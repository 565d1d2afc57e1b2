/*
 * Builds a right-click menu for a ProgramBox and sends each item to that box or to its ed editor.
 * The constructor connects every Click handler, then adds the items in display order. Callers open
 * the menu through Show. Show first turns Cut, Copy and Delete on only when ed has a selection,
 * and Paste only when the clipboard holds text. These states are worked out again on each opening
 * rather than kept between openings. Dispose releases the menu once it is no longer needed.
 */
using System;





using System.Windows.Forms;

using System.Drawing;



namespace AlraVio

    {
    public class ProgramPopupMenu : IDisposable

        {

        /// <summary>
        /// The box whose editor ed and whose file commands every handler acts on. It is set once by
        /// the constructor and is used on every click and every Show.
        /// </summary>
        ProgramBox progBox = null;

        ContextMenu menu = null;

        System.Windows.Forms.MenuItem menuItemSave = new MenuItem("Save");
        System.Windows.Forms.MenuItem menuItemSaveAs = new MenuItem("Save as");
        System.Windows.Forms.MenuItem menuItemPrint = new MenuItem("Print");
        /// <summary>
        /// Windows Forms draws a MenuItem whose text is "-" as a separator line, and the same holds
        /// for the other two "-" items.
        /// </summary>
        System.Windows.Forms.MenuItem menuItemSeperator0 = new MenuItem("-");
        System.Windows.Forms.MenuItem menuItemCut = new MenuItem("Cut");
        System.Windows.Forms.MenuItem menuItemCopy = new MenuItem("Copy");
        System.Windows.Forms.MenuItem menuItemPaste = new MenuItem("Paste");
        System.Windows.Forms.MenuItem menuItemSeperator1 = new MenuItem("-");
        System.Windows.Forms.MenuItem menuItemDelete = new MenuItem("Delete selection");
        System.Windows.Forms.MenuItem menuItemSendToBack = new MenuItem("Send to back");
        System.Windows.Forms.MenuItem menuItemSeperator2 = new MenuItem("-");
        System.Windows.Forms.MenuItem menuItemClose = new MenuItem("Close program editor");


        public ProgramPopupMenu(ProgramBox prog)

            {

            progBox = prog;
            menu = new ContextMenu();
            
            menuItemCut.Click += menuItemCut_Click;
            menuItemCopy.Click += menuItemCopy_Click;
            menuItemPaste.Click += menuItemPaste_Click;
            menuItemDelete.Click += menuItemDelete_Click;
            menuItemSendToBack.Click += menuItemSendToBack_Click;
            menuItemClose.Click += menuItemClose_Click;
            menuItemSave.Click += menuItemSave_Click;
            menuItemSaveAs.Click += menuItemSaveAs_Click;
            menuItemPrint.Click += menuItemPrint_Click;
            // Items appear in the order they are added: file commands, a separator, clipboard
            // commands, a separator, Delete and Send to back, a separator, then Close.
            menu.MenuItems.Add(menuItemSave);
            menu.MenuItems.Add(menuItemSaveAs);
            menu.MenuItems.Add(menuItemPrint);
            menu.MenuItems.Add(menuItemSeperator0);
            menu.MenuItems.Add(menuItemCut);
            menu.MenuItems.Add(menuItemCopy);
            menu.MenuItems.Add(menuItemPaste);
            menu.MenuItems.Add(menuItemSeperator1);
            menu.MenuItems.Add(menuItemDelete);
            menu.MenuItems.Add(menuItemSendToBack);
            menu.MenuItems.Add(menuItemSeperator2);
            menu.MenuItems.Add(menuItemClose);



            }

        public void Dispose()

            {

            menuItemCut.Dispose();
            menuItemCopy.Dispose();
            menuItemPaste.Dispose();
            menuItemSeperator1.Dispose();
            menuItemDelete.Dispose();
            menuItemSendToBack.Dispose();
            menuItemSeperator2.Dispose();
            menuItemClose.Dispose();
            menu.Dispose();

            }

        private void menuItemPrint_Click(object sender, System.EventArgs e)
            {
            progBox.Print();
            }

        private void menuItemSaveAs_Click(object sender, System.EventArgs e)
            {
            progBox.SaveAs();
            }

        private void menuItemSave_Click(object sender, System.EventArgs e)
            {
            progBox.Save();
            }

        private void menuItemSendToBack_Click(object sender, System.EventArgs e)
        {
            progBox.SendToBack();
        }

        private void menuItemClose_Click(object sender, System.EventArgs e)
            {
            progBox.Free();
            }

        private void menuItemDelete_Click(object sender, System.EventArgs e)
            {
            // Setting the selected text to an empty string removes the selection without putting
            // it on the clipboard, which is how Delete differs from Cut.
            progBox.ed.SelectedText = "";
            }

        private void menuItemPaste_Click(object sender, EventArgs e)
            {
            progBox.ed.Paste();
            }

        private void menuItemCut_Click(object sender, EventArgs e)
            {
            progBox.ed.Cut();
            }

        private void menuItemCopy_Click(object sender, EventArgs e)
            {
            progBox.ed.Copy();
            }

        /// <summary>
        /// control and location go straight to ContextMenu.Show, so location is measured from the
        /// top-left corner of control's client area.
        /// </summary>
        public void Show(Control control, Point location)
            {
            // Cut, Copy and Delete need at least one selected character. With a caret and no
            // selection, SelectionLength is 0 and all three are greyed out.
            menuItemCut.Enabled = progBox.ed.SelectionLength > 0;
            menuItemCopy.Enabled = progBox.ed.SelectionLength > 0;
            // Only text on the clipboard turns Paste on. A clipboard that holds just an image or
            // files leaves Paste disabled.
            menuItemPaste.Enabled = Clipboard.ContainsText();
            menuItemDelete.Enabled = progBox.ed.SelectionLength > 0;

            //Show the context menu
            menu.Show(control, location);
            }

        }



    }
