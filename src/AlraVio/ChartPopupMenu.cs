/*
 * Builds and drives the right-click menu of one chart box. The constructor creates the item tree,
 * adding the X-axis reference, legend settings, axis settings and print items only when matching
 * bits are set in Global.versionCtrl. Clicks go to handlers here, to ChartBoxHander, or straight
 * to ChartBox methods. Show refreshes check marks and enabled state from the chart box before each
 * display. Toggle handlers flip a chart box flag and, when the box is Global.actualChartBox,
 * mirror it to the main window's check marks.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AlraVio {
    public sealed class ChartPopupMenu : IDisposable {
        /// <summary>
        /// The chart box every handler reads and changes; set once by the constructor.
        /// </summary>
        ChartBox chartBox = null;
        ContextMenu menu = null;
        MenuItem menuItemChartReference = new MenuItem("Paste reference variable");
        MenuItem menuItemChartXReference = new MenuItem("Paste X-axis reference");
        MenuItem menuItemChartType = new MenuItem("Chart type");
        MenuItem menuItemLegendSettings = new MenuItem("Legend settings");
        MenuItem menuItemAxisSettings = new MenuItem("Axis settings");
        MenuItem menuItem3DArea = new MenuItem("3 D chart area");
        MenuItem menuItemShowLegend = new MenuItem("Show Legend");
        MenuItem menuItemShowAxis = new MenuItem("Show axis");
        MenuItem menuItemShowLabels = new MenuItem("Show labels");
        MenuItem menuItemBackground = new MenuItem("Background");
        /// <summary>
        /// Background submenu items; their check marks are kept mutually exclusive by
        /// ClearBGCheckMark.
        /// </summary>
        public MenuItem menuItemBackgroundFlat = new MenuItem("Flat");
        public MenuItem menuItemBackgroundSingleBorder = new MenuItem("Single border");
        public MenuItem menuItemBackgroundColor = new MenuItem("Single color");
        public MenuItem menuItemBackgroundDefault = new MenuItem("Default");
        public MenuItem menuItemCopy = new MenuItem("Copy");
        public MenuItem menuItemPrint = new MenuItem("Print");
        public MenuItem menuItemUndocked = new MenuItem("Undocked");
        MenuItem menuItemSendToBack = new MenuItem("Send to back");
        MenuItem menuItemClose = new MenuItem("Close chart box");
        /// <summary>
        /// Separator items; WinForms draws an item whose text is a single hyphen as a separator
        /// line.
        /// </summary>
        MenuItem menuItemSeperator1 = new MenuItem("-");
        MenuItem menuItemSeperator2 = new MenuItem("-");
        MenuItem menuItemSeperator3 = new MenuItem("-");
        MenuItem menuItemSeperator4 = new MenuItem("-");

        /// <summary>
        /// Items are added in display order. An item left out by a version check is still
        /// constructed, but it is only hidden and not placed in the menu.
        /// </summary>
        public ChartPopupMenu(ChartBox cb) {
            chartBox = cb;
            menu = new ContextMenu();

            menuItemChartReference.Click += menuItemChartReference_Click;
            menu.MenuItems.Add(menuItemChartReference);
            // The X-axis reference item and the first separator appear only with the ChartXAxis
            // bit; without it, 'Chart type' follows 'Paste reference variable' directly.
            if ((Global.versionCtrl & VersionsControl.ChartXAxis) != 0) {
                menuItemChartXReference.Click += menuItemChartXReference_Click;
                menu.MenuItems.Add(menuItemChartXReference);
                menu.MenuItems.Add(menuItemSeperator1);
                menuItemChartXReference.Visible = true;
            }
            else 
                menuItemChartXReference.Visible = false;
            menu.MenuItems.Add(menuItemChartType);
            // Chart type, legend, axis and undock clicks go directly to ChartBox methods instead
            // of to handlers in this class.
            menuItemChartType.Click += new EventHandler(chartBox.ChartType_Click);
            if ((Global.versionCtrl & VersionsControl.ChartLegendSettings) != 0) {
                menu.MenuItems.Add(menuItemLegendSettings);
                menuItemLegendSettings.Click += new EventHandler(chartBox.LegendSettings_Click);
                menuItemLegendSettings.Visible = true;
            }
            else
                menuItemLegendSettings.Visible = false;
            if ((Global.versionCtrl & VersionsControl.ChartLegendSettings) != 0) {
                menu.MenuItems.Add(menuItemAxisSettings);
                menuItemAxisSettings.Click += new EventHandler(chartBox.ChartAxisSettings_Click);
                menuItemAxisSettings.Visible = true; ;
            }
            else
                menuItemAxisSettings.Visible = false;
            menu.MenuItems.Add(menuItemSeperator2);
            menu.MenuItems.Add(menuItemBackground);

            // The background submenu is filled in the order flat, single border, single color,
            // default; none is checked until the user picks one.
            menuItemBackgroundFlat.Click += menuItemBackgroundFlat_Click;
            menuItemBackground.MenuItems.Add(menuItemBackgroundFlat);
            menuItemBackgroundSingleBorder.Click += menuItemBackgroundSingleBorder_Click;
            menuItemBackground.MenuItems.Add(menuItemBackgroundSingleBorder);
            menuItemBackgroundColor.Click += menuItemBackgroundColor_Click;
            menuItemBackground.MenuItems.Add(menuItemBackgroundColor);
            menuItemBackgroundDefault.Click += menuItemBackgroundDefault_Click;
            menuItemBackground.MenuItems.Add(menuItemBackgroundDefault);

            menu.MenuItems.Add(menuItemShowLegend);
            menuItemShowLegend.Click += menuItemShowLegend_Click;
            menu.MenuItems.Add(menuItemShowAxis);
            menuItemShowAxis.Click += menuItemShowAxis_Click;
            menu.MenuItems.Add(menuItemShowLabels);
            menuItemShowLabels.Click += menuItemShowLabels_Click;
            menu.MenuItems.Add(menuItem3DArea);
            menuItem3DArea.Click += menuItem3DArea_Click;
            menu.MenuItems.Add(menuItemSeperator3);
            menu.MenuItems.Add(menuItemUndocked);
            menuItemUndocked.Click += new EventHandler(chartBox.Undock_Click);
            menu.MenuItems.Add(menuItemCopy);
            menuItemCopy.Click += menuItemCopy_Click;
            // Print is added only with the ChartPrint bit; otherwise it is never shown, yet
            // Dispose still releases it.
            if ((Global.versionCtrl & VersionsControl.ChartPrint) != 0) {
                menu.MenuItems.Add(menuItemPrint);
                menuItemPrint.Click += menuItemPrint_Click;
            }
            menu.MenuItems.Add(menuItemSeperator4);
            menu.MenuItems.Add(menuItemSendToBack);
            menuItemSendToBack.Click += menuItemSendToBack_Click;
            menu.MenuItems.Add(menuItemClose);
            menuItemClose.Click += menuItemClose_Click;
        }

        /// <summary>
        /// Releases each item separately and then the menu; items that were never added to the menu
        /// are still constructed, so they are released here too.
        /// </summary>
        public void Dispose() {
            menuItemChartReference.Dispose();
            menuItemChartXReference.Dispose();
            menuItemChartType.Dispose();
            menuItemLegendSettings.Dispose();
            menuItemAxisSettings.Dispose();
            menuItemBackgroundSingleBorder.Dispose();
            menuItemBackgroundFlat.Dispose();
            menuItemBackgroundDefault.Dispose();
            menuItemBackgroundColor.Dispose();
            menuItemBackground.Dispose();
            menuItemShowAxis.Dispose();
            menuItemShowLabels.Dispose();
            menuItemShowLegend.Dispose();
            menuItem3DArea.Dispose();
            menuItemUndocked.Dispose();
            menuItemCopy.Dispose();
            menuItemPrint.Dispose();
            menuItemSendToBack.Dispose();
            menuItemClose.Dispose();
            menuItemSeperator1.Dispose();
            menuItemSeperator2.Dispose();
            menuItemSeperator3.Dispose();
            menuItemSeperator4.Dispose();
            menu.Dispose();
        }

        /// <summary>
        /// Legend, label, axis and 3D check marks are copied from the chart box on every show, so
        /// changes made elsewhere appear the next time; the background check marks are not
        /// refreshed here.
        /// </summary>
        public void Show(Control control, Point location) {
            menuItemShowLegend.Checked = chartBox.showLegende;
            menuItemShowLabels.Checked = chartBox.showLabel;
            menuItemShowAxis.Checked = chartBox.showAxis;
            menuItem3DArea.Checked = chartBox.enable3d;
            // Chart type is greyed out while MainWindow.windowChartSeriesSetting is non-null.
            menuItemChartType.Enabled = (MainWindow.windowChartSeriesSetting == null);
            menu.Show(control, location);
        }

        /// <summary>
        /// Hands closing over to ChartBox.Free; this menu does not dispose itself here.
        /// </summary>
        private void menuItemClose_Click(object sender, EventArgs e) {
            chartBox.Free();
        }

        private void menuItemSendToBack_Click(object sender, EventArgs e) {
            chartBox.SendToBack();
        }

        private void menuItemCopy_Click(object sender, EventArgs e) {
            chartBox.CopyChart();
        }

        /// <summary>
        /// Prints through the chart control's own Printing object.
        /// </summary>
        private void menuItemPrint_Click(object sender, EventArgs e) {
            chartBox.chart.Printing.Print(true);
        }

        private void menuItemChartReference_Click(object sender, EventArgs e) {
            ChartBoxHander.ChartReference(chartBox);
        }

        private void menuItemChartXReference_Click(object sender, EventArgs e) {
            ChartBoxHander.ChartXReference(chartBox);
        }

        /// <summary>
        /// Only flips the flag; unlike axis, legend and 3D, no main window check mark is updated.
        /// </summary>
        private void menuItemShowLabels_Click(object sender, EventArgs e) {
            chartBox.showLabel = !chartBox.showLabel;
        }

        private void menuItemShowAxis_Click(object sender, EventArgs e) {
            chartBox.showAxis = !chartBox.showAxis;
            // The main window's check mark follows only the actual chart box, so it is updated
            // only when this box is that one; otherwise only this popup shows the change, on its
            // next Show.
            if (Global.actualChartBox == chartBox)
                Global.window.SetChartShowAxisCheckMark(chartBox.showAxis);
        }

        private void menuItemShowLegend_Click(object sender, EventArgs e) {
            chartBox.showLegende = !chartBox.showLegende;
            if (Global.actualChartBox == chartBox)
                Global.window.SetChartShowLegendCheckMark(chartBox.showLegende);
        }


        private void menuItem3DArea_Click(object sender, EventArgs e) {
            chartBox.enable3d = !chartBox.enable3d;
            if (Global.actualChartBox == chartBox)
                Global.window.SetChartShow3DCheckMark(chartBox.enable3d);
        }

        /// <summary>
        /// Clears all four background check marks before checking the clicked one, so exactly one
        /// shows as checked; the sender is the clicked MenuItem.
        /// </summary>
        private void menuItemBackgroundDefault_Click(object sender, EventArgs e) {
            ClearBGCheckMark();
            ((MenuItem) sender).Checked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Default;
        }

        private void menuItemBackgroundColor_Click(object sender, EventArgs e) {
            ClearBGCheckMark();
            ((MenuItem) sender).Checked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Color;
        }

        private void menuItemBackgroundSingleBorder_Click(object sender, EventArgs e) {
            ClearBGCheckMark();
            ((MenuItem) sender).Checked = true;
            chartBox.bgStyle = ChartBackgroundStyle.SingleBorder;
        }

        private void menuItemBackgroundFlat_Click(object sender, EventArgs e) {
            ClearBGCheckMark();
            ((MenuItem) sender).Checked = true;
            chartBox.bgStyle = ChartBackgroundStyle.Flat;
        }

        /// <summary>
        /// Unchecks all four background items; each background handler calls this before checking
        /// its own sender.
        /// </summary>
        private void ClearBGCheckMark() {
            menuItemBackgroundFlat.Checked = false;
            menuItemBackgroundDefault.Checked = false;
            menuItemBackgroundColor.Checked = false;
            menuItemBackgroundSingleBorder.Checked = false;
        }


    }
}
