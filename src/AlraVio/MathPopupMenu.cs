/*
 * Provides the right-click menu for a single MathBox, with clipboard, resize, send-to-back,
 * delete-results and close actions. The constructor wires each item's Click handler and adds the
 * items to one ContextMenu. Most handlers pass the box's textGrid to CrabClipboard or call the box
 * directly. Show must be called to display the menu, because it sets which items are enabled each
 * time. Dispose releases the menu and every item, so an owner that creates a MathPopupMenu should
 * dispose it when the box goes away.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AlraVio
{
    // MathPopupMenu
    sealed public class MathPopupMenu : IDisposable
    {
        /// <summary>
        /// The box whose textGrid every handler reads and edits; only the constructor sets it.
        /// </summary>
        MathBox mathBox = null;
        ContextMenu menu = null;    //ContextMenu
        MenuItem menuItemCut = new MenuItem("Cut");
        MenuItem menuItemCopy = new MenuItem("Copy");
        MenuItem menuItemPaste = new MenuItem("Paste");
        /// <summary>
        /// WinForms draws a MenuItem whose text is a single hyphen as a separator line, so this one
        /// and the second separator split the menu into three groups.
        /// </summary>
        MenuItem menuItemSeperator1 = new MenuItem("-");
        MenuItem menuItemDelete = new MenuItem("Delete selection");
        MenuItem menuItemResize = new MenuItem("Resize");
        MenuItem menuItemDeleteResults = new MenuItem("Delete results");
        MenuItem menuItemSendToBack = new MenuItem("Send to back");
        MenuItem menuItemSeperator2 = new MenuItem("-");
        MenuItem menuItemClose = new MenuItem("Close math box");

        public MathPopupMenu(MathBox mb)
        {
            mathBox = mb;
            menu = new ContextMenu();

            menuItemCut.Click += menuItemCut_Click;
            menuItemCopy.Click += menuItemCopy_Click;
            menuItemPaste.Click += menuItemPaste_Click;
            menuItemDelete.Click += menuItemDelete_Click;
            menuItemResize.Click += menuItemResize_Click;
            menuItemDeleteResults.Click += menuItemDeleteResults_Click;
            menuItemSendToBack.Click += menuItemSendToBack_Click;
            menuItemClose.Click += menuItemClose_Click;

            // The menu shows the items in the order they are added here.
            menu.MenuItems.Add(menuItemCut);
            menu.MenuItems.Add(menuItemCopy);
            menu.MenuItems.Add(menuItemPaste);
            menu.MenuItems.Add(menuItemSeperator1);
            menu.MenuItems.Add(menuItemDelete);
            menu.MenuItems.Add(menuItemResize);
            menu.MenuItems.Add(menuItemDeleteResults);
            menu.MenuItems.Add(menuItemSendToBack);
            menu.MenuItems.Add(menuItemSeperator2);
            menu.MenuItems.Add(menuItemClose);
        }

        private void menuItemDeleteResults_Click(object sender, EventArgs e)
        {
            // Goes through the main window's own command handler and passes null for both the
            // sender and the arguments.
            Global.window.CommandDeleteResults_Execute(null, null);
        }

        private void menuItemResize_Click(object sender, EventArgs e)
        {
            // The grid is shrunk first and the box repainted afterwards, so the new size is what
            // gets drawn.
            mathBox.textGrid.ReduceSize(true);
            mathBox.Refresh();

        }

        private void menuItemClose_Click(object sender, EventArgs e)
        {
            mathBox.Free();
        }

        private void menuItemSendToBack_Click(object sender, EventArgs e)
        {
            mathBox.SendToBack();
        }

        private void menuItemDelete_Click(object sender, EventArgs e)
        {
            // Clears the selection after the delete, as cut and copy also do, so the grid is left
            // with no selection.
            CrabClipboard.MathDeleteSelection(mathBox.textGrid);
            mathBox.textGrid.ResetSelection();
        }

        private void menuItemPaste_Click(object sender, EventArgs e)
        {
            // Pastes at the grid's active column and row rather than at the selection rectangle.
            CrabClipboard.MathPaste(mathBox.textGrid, mathBox.textGrid.actCol, mathBox.textGrid.actRow);
        }

        private void menuItemCut_Click(object sender, EventArgs e)
        {
            CrabClipboard.MathCut(mathBox.textGrid, mathBox.textGrid.selectRect);
            mathBox.textGrid.ResetSelection();
        }

        private void menuItemCopy_Click(object sender, EventArgs e)
        {
            CrabClipboard.MathCopy(mathBox.textGrid, mathBox.textGrid.selectRect);
            // Copy leaves the grid contents unchanged but still clears the selection.
            mathBox.textGrid.ResetSelection();
        }

        public void Show(Control control, Point location)
        {
            // Enabled states are recomputed on every Show. Cut, Copy and Delete need a selection,
            // and Paste needs text on the clipboard. Resize, Delete results, Send to back and
            // Close are never changed here.
            menuItemCut.Enabled = mathBox.textGrid.selected;
            menuItemCopy.Enabled = mathBox.textGrid.selected;
            menuItemPaste.Enabled = Clipboard.ContainsText();
            menuItemDelete.Enabled = mathBox.textGrid.selected;

            menu.Show(control, location);
        }
        #region IDisposable Members

        public void Dispose()
        {
            // Disposes the menu first and then each item, the separators included.
            menu.Dispose();
            menuItemCut.Dispose();
            menuItemCopy.Dispose();
            menuItemPaste.Dispose();
            menuItemSeperator1.Dispose();
            menuItemDelete.Dispose();
            menuItemResize.Dispose();
            menuItemDeleteResults.Dispose();
            menuItemSendToBack.Dispose();
            menuItemSeperator2.Dispose();
            menuItemClose.Dispose();
        }

        #endregion
    }
}
