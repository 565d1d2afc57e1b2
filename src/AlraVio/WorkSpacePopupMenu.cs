/*
 * Builds the workspace's right-click menu of five commands and forwards each to a method on
 * Global.window. Show enables every item only while PrintTools.IsSelection is true, which a
 * completed drag on the panel sets, and paste also needs an image on the clipboard. Dispose
 * releases the items and the menu and ignores any exception raised while doing so.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace AlraVio
{
    public sealed class WorkSpacePopupMenu : IDisposable
    {
        private Panel mainPanel = null;
        
        private ContextMenu menu = null;
        private MenuItem menuItemNewTextBox = new MenuItem("New text box");
        private MenuItem menuItemNewChartBox = new MenuItem("New chart box");
        private MenuItem menuItemNewProgramBox = new MenuItem("New program box");
        private MenuItem menuItemNewSliderBox = new MenuItem("New slider");
        private MenuItem menuItemPasteImage = new MenuItem("Past image from clipboard");

        /// <summary>
        /// Each item's Click is wired before it is added, in the order the menu shows them.
        /// </summary>
        public WorkSpacePopupMenu(Panel mp)
        {
            mainPanel = mp;
            menu = new ContextMenu();
            menuItemNewTextBox.Click += new EventHandler(menuItemNewTextBox_Click);
            menuItemNewChartBox.Click += new EventHandler(menuItemNewChartBox_Click);
            menuItemNewProgramBox.Click += new EventHandler(menuItemNewProgramBox_Click);
            menuItemNewSliderBox.Click += new EventHandler(menuItemNewSliderBox_Click);
            menuItemPasteImage.Click += new EventHandler(menuItemPasteImage_Click);

            menu.MenuItems.Add(menuItemNewTextBox);
            menu.MenuItems.Add(menuItemNewChartBox);
            menu.MenuItems.Add(menuItemNewProgramBox);
            menu.MenuItems.Add(menuItemNewSliderBox);
            menu.MenuItems.Add(menuItemPasteImage);
        }

        /// <summary>
        /// Each handler passes null for sender and arguments, so the window's method receives no
        /// event data.
        /// </summary>
        private void menuItemPasteImage_Click(object sender, EventArgs e)
        {
            Global.window.CommandPasteImage_Execute(null, null);
        }

        private void menuItemNewSliderBox_Click(object sender, EventArgs e)
        {
            Global.window.NewSlider_Execute(null, null);
        }
        
        private void menuItemNewProgramBox_Click(object sender, EventArgs e)
        {
            Global.window.NewProEditbox_Click(null, null);
        }

        private void menuItemNewChartBox_Click(object sender, EventArgs e)
        {
            Global.window.CommandChartsNewChart_Execute(null, null);
        }

        private void menuItemNewTextBox_Click(object sender, EventArgs e)
        {
            Global.window.NewTextbox_Click(null, null);
        }

        /// <summary>
        /// Enabled states are recomputed on every show, so they follow the current selection and
        /// clipboard; with a selection but no clipboard image, every item but paste is enabled.
        /// </summary>
        public void Show(System.Windows.Forms.Control control, System.Drawing.Point location)
        {
            menuItemNewTextBox.Enabled = PrintTools.IsSelection;
            menuItemNewProgramBox.Enabled = PrintTools.IsSelection;
            menuItemPasteImage.Enabled = PrintTools.IsSelection && Clipboard.ContainsImage();
            menuItemNewChartBox.Enabled = PrintTools.IsSelection;
            menuItemNewSliderBox.Enabled = PrintTools.IsSelection;
            menu.Show(control, location);
        }

        /// <summary>
        /// Items are disposed before the menu that holds them; any exception is swallowed, so the
        /// form's own Dispose, which calls this first, goes on.
        /// </summary>
        public void Dispose()
        {
            try
            {
                menuItemNewTextBox.Dispose();
                menuItemNewChartBox.Dispose();
                menuItemNewProgramBox.Dispose();
                menuItemNewSliderBox.Dispose();
                menuItemPasteImage.Dispose();
                menu.Dispose();
          
            }
            catch (Exception )
            {

            }

        }

    }

}
