/*
 * Right-click menu for one SliderBox in which each item forwards to that box. The items take a
 * reference name from the active MathBox, run the two-step range selection, toggle autocalc, send
 * the box to the back, or free it.
 */
using System;
using System.Windows.Forms;

namespace AlraVio {
	// SliderBox popup menu
	public class SliderPopupMenu : IDisposable {
		private SliderBox sliderBox = null;
		private ContextMenu menu = null;
		private MenuItem menuItemReference = new MenuItem("Reference vaiable");
		private MenuItem menuItemSetRange = new MenuItem("Set range");
		public MenuItem menuItemAutoCalc = new MenuItem("Autocalc");
		/// <summary>
		/// A MenuItem whose text is "-" is drawn as a separator line.
		/// </summary>
		private MenuItem menuItemSeperator1 = new MenuItem("-");
		private MenuItem menuItemSendToBack = new MenuItem("Send to back");
		private MenuItem menuItemClose = new MenuItem("Close slider box");

		public SliderPopupMenu(SliderBox sb) {
			sliderBox = sb;
			menu = new ContextMenu();
			menuItemAutoCalc.Click += new EventHandler(this.menuItemAutoCalc_Click);
			menuItemSendToBack.Click += new EventHandler(this.menuItemSendToBack_Click);
			menuItemClose.Click += new EventHandler(this.menuItemClose_Click);
			menuItemReference.Click += new EventHandler(MenuItemReference_Click);
			menuItemSetRange.Click += new EventHandler(MenuItemSetRange_Click);
			menu.MenuItems.Add(menuItemReference);
			menu.MenuItems.Add(menuItemSetRange);
			menu.MenuItems.Add(menuItemAutoCalc);
			menu.MenuItems.Add(menuItemSeperator1);
			menu.MenuItems.Add(menuItemSendToBack);
			menu.MenuItems.Add(menuItemClose);
		}

		public void Dispose() {
			menuItemClose.Dispose();
			menuItemSendToBack.Dispose();
			menuItemAutoCalc.Dispose();
			menuItemSeperator1.Dispose();
			menu.Dispose();
		}

		private void MenuItemSetRange_Click(object sender, EventArgs e) {
			sliderBox.SetSelection();
		}

		private void MenuItemReference_Click(object sender, EventArgs e) {
			// Same steps as SliderBox.SetReferenceOnClick. The slider is updated only when the
			// active MathBox reports a selected name.
			TChar[] tc = new TChar[64];
			if(Global.actualMathBox.textGrid.GetSelectedName(ref tc))
				sliderBox.SetReferenceName(tc, Global.actualMathBox);
		}

		private void menuItemAutoCalc_Click(object sender, EventArgs e) {
			sliderBox.IsAutoCalc = !sliderBox.IsAutoCalc;
			menuItemAutoCalc.Checked = sliderBox.IsAutoCalc;
			// The ribbon button reflects only the focused slider, so it is updated only when this
			// menu's slider is Global.actualSliderBox.
			if(Global.actualSliderBox == sliderBox) {
				Global.window.RibbonButtonSliderAutocalc.IsChecked = sliderBox.IsAutoCalc;
			}
		}

		private void menuItemSendToBack_Click(object sender, EventArgs e) {
			sliderBox.SendToBack();
		}

		private void menuItemClose_Click(object sender, EventArgs e) {
			sliderBox.Free();
		}

		public void Show(Control control, System.Drawing.Point location) {
			// Refreshes the check mark from the box before each display.
			menuItemAutoCalc.Checked = sliderBox.IsAutoCalc;
			menu.Show(control, location);
		}
	}
}
