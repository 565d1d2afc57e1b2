/*
 * Builds and shows the right-click menu for a data box, with Undocked, Send to back and Close
 * items, and releases the menu when the box is disposed.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AlraVio
{
  public sealed class DBTablePopupMenu : IDisposable
  {
    private DBTableBox dataBox;
    private ContextMenu menu = null;

    private MenuItem menuItemChartReference = new MenuItem("Paste reference variable");
    private MenuItem menuItemChartXReference = new MenuItem("Paste X-axis reference");
    private MenuItem menuItemUndocked = new MenuItem("Undocked");
    private MenuItem menuItemSendToBack = new MenuItem("Send to back");
    private MenuItem menuItemClose = new MenuItem("Close Data box");

    private MenuItem menuItemSeperator1 = new MenuItem("-");

    /// <summary>
    /// Only three items are added to the menu, and each click handler acts on the box passed in.
    /// </summary>
    public DBTablePopupMenu(DBTableBox dbTableBox)
    {
      dataBox = dbTableBox;
      menu = new ContextMenu();
      menu.MenuItems.Add(menuItemUndocked);
      menuItemUndocked.Click += new EventHandler(menuItemUndocked_Click);
      menu.MenuItems.Add(menuItemSendToBack);
      menuItemSendToBack.Click += new EventHandler(menuItemSendToBack_Click);
      menu.MenuItems.Add(menuItemClose);
      menuItemClose.Click += new EventHandler(menuItemClose_Click);
    }

    private void menuItemUndocked_Click(object sender, System.EventArgs e)
    {
    }

    public void Dispose()
    {
      menu.Dispose();
      menuItemChartReference.Dispose();
      menuItemChartXReference.Dispose();
      menuItemSeperator1.Dispose();
    }

    /// <summary>
    /// Converts a point in main window coordinates to one relative to the box by subtracting the
    /// box position and the window's tool bar panel height: a click at (500, 300) on a box at (100,
    /// 80) under a 30-pixel panel opens the menu at (400, 190).
    /// </summary>
    public void Show(Control control, System.Drawing.Point location)
    {
      location.X -= control.Left;
      location.Y -= control.Top + (int)Global.window.ToolBarPanelTop.Height;
      menu.Show(control, location);
    }

    private void menuItemClose_Click(object sender, System.EventArgs e)
    {
      dataBox.FreeBox();
    }

    private void menuItemSendToBack_Click(object sender, System.EventArgs e)
    {
      dataBox.SendToBack();
    }
  }
}
