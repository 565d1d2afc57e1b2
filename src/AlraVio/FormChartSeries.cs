/*
 * A modal dialog edits the legend of a ChartBox: where the legend docks, its back colour, and for
 * each series a name, a colour and, for the first rows, a marker style. The constructor builds one
 * row per entry of seriesName inside a scrolling panel and fills every control from the chart box.
 * A colour button holds the colour picked for it in its own BackColor until OK copies everything
 * back, and Cancel discards the changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace AlraVio
{
    // Dialog "Legend settings" of a chart box: legend place and colour, name, colour and marker of each series
    public class FormChartSeries : Form
    {
        ChartBox chartBox = null;

        ComboBox comboDocking = new ComboBox();
        Button buttonLegendColor = new Button();
        TextBox[] textName;
        Button[] buttonColor;
        ComboBox[] comboMarker;
        Button buttonOk = new Button();
        Button buttonCancel = new Button();

        public FormChartSeries(ChartBox cb)
        {
            chartBox = cb;

            Text = "Legend settings";
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(400, 420);

            Label label = new Label();
            label.Text = "Legend position";
            label.Location = new Point(12, 15);
            label.AutoSize = true;
            Controls.Add(label);

            comboDocking.DropDownStyle = ComboBoxStyle.DropDownList;
            comboDocking.Items.AddRange(new object[] { Docking.Top, Docking.Right, Docking.Bottom, Docking.Left });
            // The Docking values themselves are the combo items, so OK can cast SelectedItem
            // straight back to Docking.
            comboDocking.SelectedItem = cb.legendDocking;
            comboDocking.Location = new Point(120, 12);
            comboDocking.Width = 100;
            Controls.Add(comboDocking);

            buttonLegendColor.Text = "Legend colour";
            buttonLegendColor.Location = new Point(240, 11);
            buttonLegendColor.Size = new Size(148, 23);
            buttonLegendColor.BackColor = cb.legendBackColor;
            // The legend button shares the handler of the series colour buttons, because each
            // colour button keeps its pick in its own BackColor.
            buttonLegendColor.Click += new EventHandler(buttonColor_Click);
            Controls.Add(buttonLegendColor);

            Panel panel = new Panel();
            panel.Location = new Point(12, 48);
            // The panel fills the space between the legend row and the buttons, 324 pixels high,
            // and scrolls when there are more rows than fit, which happens beyond about 11 rows at
            // 28 pixels each.
            panel.Size = new Size(ClientSize.Width - 24, ClientSize.Height - 96);
            panel.AutoScroll = true;
            panel.BorderStyle = BorderStyle.FixedSingle;
            Controls.Add(panel);

            // The row count follows seriesName, and seriesColor is read with the same index, so it
            // must hold at least as many entries.
            int n = cb.seriesName.Length;
            textName = new TextBox[n];
            buttonColor = new Button[n];
            // Marker combos are created only for as many rows as markerStyle has entries; e.g. 5
            // series with 3 styles give combos on rows 1 to 3 only.
            comboMarker = new ComboBox[Math.Min(n, cb.markerStyle.Length)];

            for (int i = 0; i < n; i++)
            {
                // Rows start 6 pixels down inside the panel; e.g. the third series (i = 2) sits at
                // y = 62.
                int y = 6 + i * 28;

                Label number = new Label();
                // Rows are numbered from 1 for display, while the arrays are indexed from 0.
                number.Text = (i + 1).ToString();
                number.Location = new Point(4, y + 3);
                number.Width = 24;
                panel.Controls.Add(number);

                textName[i] = new TextBox();
                textName[i].Text = cb.seriesName[i];
                textName[i].Location = new Point(30, y);
                textName[i].Width = 140;
                panel.Controls.Add(textName[i]);

                buttonColor[i] = new Button();
                buttonColor[i].Location = new Point(176, y - 1);
                buttonColor[i].Size = new Size(50, 23);
                buttonColor[i].BackColor = cb.seriesColor[i];
                buttonColor[i].Click += new EventHandler(buttonColor_Click);
                panel.Controls.Add(buttonColor[i]);

                // the markers repeat after markerStyle.Length series
                if (i < comboMarker.Length)
                {
                    comboMarker[i] = new ComboBox();
                    comboMarker[i].DropDownStyle = ComboBoxStyle.DropDownList;
                    // Every MarkerStyle value is listed, so a stored style that is a defined value
                    // is found and selected.
                    foreach (MarkerStyle ms in Enum.GetValues(typeof(MarkerStyle)))
                    {
                        comboMarker[i].Items.Add(ms);
                    }
                    comboMarker[i].SelectedItem = cb.markerStyle[i];
                    comboMarker[i].Location = new Point(232, y);
                    comboMarker[i].Width = 110;
                    panel.Controls.Add(comboMarker[i]);
                }
            }

            buttonOk.Text = "OK";
            buttonOk.Location = new Point(ClientSize.Width - 174, ClientSize.Height - 36);
            buttonOk.Size = new Size(75, 25);
            buttonOk.Click += new EventHandler(buttonOk_Click);
            Controls.Add(buttonOk);

            buttonCancel.Text = "Cancel";
            buttonCancel.Location = new Point(ClientSize.Width - 87, ClientSize.Height - 36);
            buttonCancel.Size = new Size(75, 25);
            buttonCancel.DialogResult = DialogResult.Cancel;
            Controls.Add(buttonCancel);

            AcceptButton = buttonOk;
            CancelButton = buttonCancel;
        }

        void buttonColor_Click(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            // The picker opens at the button's current colour, and the button changes only when
            // the picker closes with OK.
            ColorDialog dlg = new ColorDialog();
            dlg.Color = b.BackColor;
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                b.BackColor = dlg.Color;
            }
            dlg.Dispose();
        }

        void buttonOk_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < textName.Length; i++)
            {
                // A blank name keeps the series' previous name instead of clearing it, and names
                // are stored trimmed.
                if (textName[i].Text.Trim().Length > 0)
                {
                    chartBox.seriesName[i] = textName[i].Text.Trim();
                }
                // Every series colour is written back, whether or not its button was changed.
                chartBox.seriesColor[i] = buttonColor[i].BackColor;
            }
            // Only rows that have a marker combo write a style; markerStyle entries beyond them
            // are left as they were.
            for (int i = 0; i < comboMarker.Length; i++)
            {
                chartBox.markerStyle[i] = (MarkerStyle)comboMarker[i].SelectedItem;
            }
            chartBox.legendDocking = (Docking)comboDocking.SelectedItem;
            chartBox.legendBackColor = buttonLegendColor.BackColor;

            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
