/*
 * Ribbon button with gray borders and blue hover and pressed backgrounds. It also holds a
 * LabelBox, so a click handler can take its target box from the sender.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Ribbon;

namespace AlraVio {
	// Saját osztály a RibbonButton-ból + LabelBox referencia
	public class SetLabelButton : RibbonButton {
		public LabelBox labelBox = null;

		public SetLabelButton() : base() {
			BorderBrush = System.Windows.Media.Brushes.LightGray;
			BorderThickness = new System.Windows.Thickness(1);
			PressedBorderBrush = System.Windows.Media.Brushes.Silver;
			MouseOverBorderBrush = System.Windows.Media.Brushes.Gray;
			MouseOverBackground = System.Windows.Media.Brushes.LightBlue;
			PressedBackground = System.Windows.Media.Brushes.SkyBlue;
		}
	}
}
