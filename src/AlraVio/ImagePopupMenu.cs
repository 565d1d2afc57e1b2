/*
 * Builds a Windows Forms right-click menu for one ImageBox and turns each item's click into a call
 * on that box: copy its image to the clipboard, set its original-size or maintain-ratio flag, send
 * it to the back, or free it. The constructor wires and adds the items once. Show refreshes the
 * check marks from the box before every popup, and Dispose releases the menu and every item.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
namespace AlraVio {
    public sealed class ImagePopupMenu : IDisposable {
        private ImageBox imageBox = null;

        private ContextMenu menu = null;
        private MenuItem menuItemCopy = new MenuItem("Copy image");
        private MenuItem menuItemOriginalSize = new MenuItem("Original size");
        private MenuItem menuItemMaintainRatio = new MenuItem("Maintain ratio");
        private MenuItem menuItemSeperator1 = new MenuItem("-");
        private MenuItem menuItemSendToBack = new MenuItem("Send to back");
        private MenuItem menuItemSeperator2 = new MenuItem("-");
        private MenuItem menuItemClose     = new MenuItem("Close image box");


        public ImagePopupMenu(ImageBox ib) {
            this.imageBox = ib;
            menu = new ContextMenu();

            menuItemCopy.Click += new EventHandler(menuItemCopy_Click);
            menuItemOriginalSize.Click += new EventHandler(menuItemOriginalSize_Click);
            menuItemMaintainRatio.Click += new EventHandler(menuItemMaintainRatio_Click);

            menuItemSendToBack.Click += new EventHandler(menuItemSendToBack_Click);

            menuItemClose.Click += new EventHandler(menuItemClose_Click);

            menu.MenuItems.Add(menuItemCopy);
            // The two resize items and the first separator appear only when Global.versionCtrl has
            // the ImageResize bit; otherwise the menu reads Copy, separator, Send to back, Close.
            if ((Global.versionCtrl & VersionsControl.ImageResize) != 0) {
                menu.MenuItems.Add(menuItemOriginalSize);
                menu.MenuItems.Add(menuItemMaintainRatio);
                menu.MenuItems.Add(menuItemSeperator1);
            }
            menu.MenuItems.Add(menuItemSeperator2);
            menu.MenuItems.Add(menuItemSendToBack);
            menu.MenuItems.Add(menuItemClose);
        }
        /// <summary>
        /// The flag handlers toggle their flag each time the item is clicked.
        /// </summary>
        private void menuItemMaintainRatio_Click(object sender, EventArgs e) {
            imageBox.IsMaintainRatio = !imageBox.IsMaintainRatio;
        }

        private void menuItemOriginalSize_Click(object sender, EventArgs e) {
            imageBox.IsOriginalSize = !imageBox.IsOriginalSize;
        }

        private void menuItemSendToBack_Click(object sender, EventArgs e) {
            imageBox.SendToBack();
        }

        private void menuItemClose_Click(object sender, EventArgs e) {
            imageBox.Free();
        }

        private void menuItemCopy_Click(object sender, EventArgs e) {
            Clipboard.SetImage(imageBox.image);
        }

        /// <summary>
        /// Check marks are copied from the box on every call, so a change made through the toolbar
        /// or elsewhere shows up the next time the menu opens.
        /// </summary>
        public void Show(Control control, Point location) {
            this.menuItemMaintainRatio.Checked = imageBox.IsMaintainRatio ;
            this.menuItemOriginalSize.Checked = imageBox.IsOriginalSize;
            menu.Show(control, location);
        }

        /// <summary>
        /// Disposes every item, including the ones left out of the menu when ImageResize is off.
        /// </summary>
        public void Dispose() {
            menu.Dispose();
            menuItemCopy.Dispose();
            menuItemOriginalSize.Dispose();
            menuItemMaintainRatio.Dispose();
            menuItemSeperator1.Dispose();
            menuItemSendToBack.Dispose();
            menuItemSeperator2.Dispose();
            menuItemClose.Dispose();
        }
    }
}
