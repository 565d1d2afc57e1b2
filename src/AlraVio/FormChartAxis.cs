/*
 * A modal dialog edits the axis settings of a ChartBox. The caller sets chartBox before showing
 * it; the Load handler copies the box's flags and numbers into the controls, and OK writes them
 * back. A NaN value means automatic and appears as an empty field, so ValueToText and TextToValue
 * convert in opposite directions. OK writes nothing unless all five text fields parse, and Cancel
 * closes without touching the chart box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AlraVio
{
    // Dialog "Axis settings" of a chart box
    public class FormChartAxis : Form
    {
        /// <summary>
        /// Must be set before the dialog is shown: the Load handler reads from it and the OK
        /// handler writes to it, with no null check.
        /// </summary>
        public ChartBox chartBox = null;

        CheckBox checkShowAxis = new CheckBox();
        CheckBox checkX2Axis = new CheckBox();
        CheckBox checkY2Axis = new CheckBox();
        CheckBox checkXReversed = new CheckBox();
        CheckBox checkYReversed = new CheckBox();
        CheckBox checkXLogarithmic = new CheckBox();
        CheckBox checkYLogarithmic = new CheckBox();
        TextBox textCrossingX = new TextBox();
        TextBox textCrossingY = new TextBox();
        TextBox textXSteps = new TextBox();
        TextBox textYSteps = new TextBox();
        TextBox textMinXValue = new TextBox();
        Button buttonOk = new Button();
        Button buttonCancel = new Button();

        public FormChartAxis()
        {
            Text = "Axis settings";
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(330, 330);

            // Rows are placed from the top by a running y, 28 pixels apart with a 36-pixel gap
            // before the text fields; e.g. the first text field lands at 12 + 3 * 28 + 36 = 132,
            // and the hint below the last one at 270.
            int y = 12;
            AddCheckBox(checkShowAxis, "Show axes", 12, y);
            y += 28;
            AddCheckBox(checkX2Axis, "Secondary X axis", 12, y);
            AddCheckBox(checkY2Axis, "Secondary Y axis", 170, y);
            y += 28;
            AddCheckBox(checkXReversed, "X axis reversed", 12, y);
            AddCheckBox(checkYReversed, "Y axis reversed", 170, y);
            y += 28;
            AddCheckBox(checkXLogarithmic, "X axis logarithmic", 12, y);
            AddCheckBox(checkYLogarithmic, "Y axis logarithmic", 170, y);
            y += 36;
            AddTextBox(textCrossingX, "X axis crosses at", y);
            y += 28;
            AddTextBox(textCrossingY, "Y axis crosses at", y);
            y += 28;
            AddTextBox(textXSteps, "X axis interval", y);
            y += 28;
            AddTextBox(textYSteps, "Y axis interval", y);
            y += 28;
            AddTextBox(textMinXValue, "X axis minimum", y);
            y += 26;

            Label hint = new Label();
            hint.Text = "An empty field means automatic.";
            hint.Location = new Point(12, y);
            hint.AutoSize = true;
            Controls.Add(hint);

            buttonOk.Text = "OK";
            // Both buttons sit 36 pixels above the bottom edge, and OK is placed 87 pixels left of
            // Cancel; with a width of 75 this leaves a 12-pixel gap between them.
            buttonOk.Location = new Point(ClientSize.Width - 174, ClientSize.Height - 36);
            buttonOk.Size = new Size(75, 25);
            // No DialogResult is set on OK, so Enter or a click runs buttonOk_Click, which can
            // keep the dialog open when a field does not parse.
            buttonOk.Click += new EventHandler(buttonOk_Click);
            Controls.Add(buttonOk);

            buttonCancel.Text = "Cancel";
            buttonCancel.Location = new Point(ClientSize.Width - 87, ClientSize.Height - 36);
            buttonCancel.Size = new Size(75, 25);
            // Through its DialogResult, Cancel closes the dialog without any handler, so nothing
            // reaches the chart box.
            buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(buttonCancel);

            AcceptButton = buttonOk;
            CancelButton = buttonCancel;

            // The fields are filled on Load rather than in the constructor, because chartBox is
            // still null while the constructor runs.
            Load += new EventHandler(FormChartAxis_Load);
        }

        void AddCheckBox(CheckBox cb, string text, int x, int y)
        {
            cb.Text = text;
            cb.Location = new Point(x, y);
            cb.AutoSize = true;
            Controls.Add(cb);
        }

        void AddTextBox(TextBox tb, string text, int y)
        {
            Label label = new Label();
            label.Text = text;
            // The label sits 3 pixels lower than its text box so the two texts line up.
            label.Location = new Point(12, y + 3);
            label.AutoSize = true;
            Controls.Add(label);

            tb.Location = new Point(170, y);
            tb.Width = 148;
            Controls.Add(tb);
        }

        // the values of the chart box into the fields
        void FormChartAxis_Load(object sender, EventArgs e)
        {
            checkShowAxis.Checked = chartBox.showAxis;
            checkX2Axis.Checked = chartBox.X2Axis;
            checkY2Axis.Checked = chartBox.Y2Axis;
            checkXReversed.Checked = chartBox.XReversed;
            checkYReversed.Checked = chartBox.YReversed;
            checkXLogarithmic.Checked = chartBox.XLogarithmic;
            checkYLogarithmic.Checked = chartBox.YLogarithmic;
            textCrossingX.Text = ValueToText(chartBox.crossingX);
            textCrossingY.Text = ValueToText(chartBox.crossingY);
            textXSteps.Text = ValueToText(chartBox.XSteps);
            textYSteps.Text = ValueToText(chartBox.YSteps);
            textMinXValue.Text = ValueToText(chartBox.minXValue);
        }

        // the fields back into the chart box
        void buttonOk_Click(object sender, EventArgs e)
        {
            double crossingX, crossingY, xSteps, ySteps, minX;

            // All five fields are parsed before anything is written, so one bad entry leaves the
            // chart box wholly unchanged; the || chain stops at the first failing field, which
            // TextToValue has already focused.
            if (!TextToValue(textCrossingX, out crossingX) || !TextToValue(textCrossingY, out crossingY) ||
                !TextToValue(textXSteps, out xSteps) || !TextToValue(textYSteps, out ySteps) ||
                !TextToValue(textMinXValue, out minX))
            {
                Console.Beep();
                return;
            }

            chartBox.showAxis = checkShowAxis.Checked;
            chartBox.X2Axis = checkX2Axis.Checked;
            chartBox.Y2Axis = checkY2Axis.Checked;
            chartBox.XReversed = checkXReversed.Checked;
            chartBox.YReversed = checkYReversed.Checked;
            chartBox.crossingX = crossingX;
            chartBox.crossingY = crossingY;
            chartBox.XSteps = xSteps;
            chartBox.YSteps = ySteps;
            chartBox.minXValue = minX;
            chartBox.XLogarithmic = checkXLogarithmic.Checked;
            chartBox.YLogarithmic = checkYLogarithmic.Checked;

            // Setting DialogResult to OK tells the code that called ShowDialog that the chart box
            // was updated.
            DialogResult = DialogResult.OK;
            Close();
        }

        static string ValueToText(double d)
        {
            // NaN, meaning automatic, becomes an empty field; other values are formatted in the
            // current culture, the same culture TextToValue parses with.
            return Double.IsNaN(d) ? "" : d.ToString();
        }

        // an empty field gives NaN (automatic); false when the text is no number
        static bool TextToValue(TextBox tb, out double d)
        {
            // d starts as NaN so that an empty or whitespace-only field gives automatic.
            d = Double.NaN;
            if (tb.Text.Trim().Length == 0)
            {
                return true;
            }
            if (Double.TryParse(tb.Text.Trim(), out d))
            {
                return true;
            }
            // On failure the field is focused and its text selected so that it can be retyped; the
            // caller then beeps and keeps the dialog open.
            tb.Focus();
            tb.SelectAll();
            return false;
        }
    }
}
