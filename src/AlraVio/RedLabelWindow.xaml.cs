/*
 * Ribbon window for editing one LabelBox. The constructor stores the box, copies its transparency
 * into the checkbox and fills each ribbon tooltip from ToolTips. Each handler then passes the same
 * labelBox to a LabelTools routine or writes its fields directly. Text and rotation edits are
 * applied both on Enter and on focus loss, so leaving a field without pressing Enter still commits
 * the value. Every close clears MainWindow.LabelSettingWindow.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Ribbon;

namespace AlraVio {
	public partial class RedLabelWindow : Window
	{
		public LabelBox labelBox;

		public RedLabelWindow(LabelBox lb) {
			InitializeComponent();

			Closing += RedLabelWindow_Closing;

			labelBox = lb;

			// The reference button holds its own reference to the box, and its click handler reads
			// the box from the sender rather than from labelBox.
			ButtonLabelReference.labelBox = lb;

			RibbonCheckboxLabelTransparent.IsChecked = lb.IsTransparent;
			RibbonCheckboxLabelTransparent.ToolTipTitle		   = ToolTips.LabelTransparentTitle;
			RibbonCheckboxLabelTransparent.ToolTipDescription  = ToolTips.TransparentDescription;
			ToolTips.SetBorder(RibbonCheckboxLabelTransparent.ToolTip as RibbonToolTip);

			RibbonButtonLabelFrontSettings.ToolTipTitle		  = ToolTips.LabelFrontSettingsTitle;
			RibbonButtonLabelFrontSettings.ToolTipDescription = ToolTips.LabelFrontSettingsDescription;
			ToolTips.SetBorder(RibbonButtonLabelFrontSettings.ToolTip as RibbonToolTip);

			RibbonButtonLabelBackColor.ToolTipTitle		   = ToolTips.LabelBackColorTitle;
			RibbonButtonLabelBackColor.ToolTipDescription  = ToolTips.LabelBackColorDescription;
			ToolTips.SetBorder(RibbonButtonLabelBackColor.ToolTip as RibbonToolTip);

			RibbonButtonLabelFrontColor.ToolTipTitle	   = ToolTips.LabelFrontColorTitle;
			RibbonButtonLabelFrontColor.ToolTipDescription = ToolTips.LabelFrontColorDescription;
			ToolTips.SetBorder(RibbonButtonLabelFrontColor.ToolTip as RibbonToolTip);

			TextBlockLabelTextToolTip.Title		=ToolTips.LabelTextTitle;
			TextBlockLabelTextToolTip.Description =ToolTips.LabelTextDescription;
			ToolTips.SetBorder(TextBlockLabelTextToolTip);

			TextBlockLabelRotateAngleToolTip.Title		=ToolTips.RotationAngleTitle;
			TextBlockLabelRotateAngleToolTip.Description =ToolTips.RotationAngleDescription;
			ToolTips.SetBorder(TextBlockLabelRotateAngleToolTip);
		
			ButtonLabelReference.ToolTipTitle			=ToolTips.LabelReferenceTitle;
			ButtonLabelReference.ToolTipDescription      =ToolTips.LabelReferenceDescription;
			ToolTips.SetBorder(ButtonLabelReference.ToolTip as RibbonToolTip);
		}

		/// <summary>
		/// The trailing space separates the fixed text from the reference text added after it. For
		/// example, referenceText "x" gives the title "Label Settings x".
		/// </summary>
		public const string WindowTitle = "Label Settings ";

		/// <summary>
		/// Runs on every close path, including the delete button, because that handler ends by
		/// calling Close.
		/// </summary>
		private void RedLabelWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			MainWindow.LabelSettingWindow = null;
		}

		private void RibbonButton_Click(object sender, RoutedEventArgs e) {
			Close();
		}

		private void RibbonButtonDeleteLabel_Click(object sender, RoutedEventArgs e) {
			// Frees the label box first and then closes, which in turn fires the Closing handler.
			labelBox.Free();
			Close();
		}

		private void RibbonButtonLabelReference_Click(object sender, RoutedEventArgs e) {
			LabelTools.LabelReference((sender as SetLabelButton).labelBox);
			// The title is rebuilt from the reference text only after LabelReference has run on
			// the sender's box.
			Title = WindowTitle + (sender as SetLabelButton).labelBox.referenceText;
		}

		private void RibbonCheckboxLabelTransparent_Click(object sender, RoutedEventArgs e) {
			// IsChecked is nullable, so comparing with true maps both false and an indeterminate
			// null to non-transparent.
			labelBox.IsTransparent = RibbonCheckboxLabelTransparent.IsChecked == true;
		}

		private void RibbonButtonLabelFrontSettings_Click(object sender, RoutedEventArgs e) {
			LabelTools.FontSetting(labelBox);
		}

		private void RibbonButtonLabelBackColor_Click(object sender, RoutedEventArgs e) {
			LabelTools.SetBackground(labelBox);
		}

		private void RibbonButtonLabelFrontColor_Click(object sender, RoutedEventArgs e) {
			LabelTools.SetFontColor(labelBox);
		}

		private void RibbonTextBoxLabelRotateAngle_LostFocus(object sender, RoutedEventArgs e) {
			// Both focus loss and the Enter handler below apply the angle, so either one commits
			// the typed value.
			LabelTools.SetRotationAngle(labelBox, sender as TextBox);
		}

		private void RibbonTextBoxLabelRotateAngle_PreviewKeyDown(object sender, KeyEventArgs e) {
			if(e.Key == Key.Return) {
				LabelTools.SetRotationAngle(labelBox, sender as TextBox);
			}
		}

		private void RibbonTextBoxLabelReference_PreviewKeyDown(object sender, KeyEventArgs e) {
			if(e.Key == Key.Return) {
				// infoText and both text fields are set before Refresh so that the repaint shows
				// the new text. The LostFocus handler below repeats the same steps.
				labelBox.infoText = true;
				labelBox.Text = TextBoxLabelText.Text; // labelBox.referenceText is ok, too
				labelBox.referenceText = TextBoxLabelText.Text;
				labelBox.label.Refresh();
			}
		}

		private void RibbonTextBoxLabelReference_LostFocus(object sender, RoutedEventArgs e) {
			labelBox.infoText = true;
			labelBox.Text = TextBoxLabelText.Text; // labelBox.referenceText is ok, too
			labelBox.referenceText = TextBoxLabelText.Text;
			labelBox.label.Refresh();
		}

		private void RibbonTextBoxLabelReference_TextChanged(object sender, TextChangedEventArgs e) {
		}
	}
}
