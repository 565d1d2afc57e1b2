/*
 * Moves a chart box out of the main panel into its own top-level form and puts it back when that
 * form closes. The constructor saves the box's left, top, width and height. The size handler keeps
 * the box sized to the form. The closing handler restores the saved values and returns the box to
 * its home parent.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

 
namespace AlraVio
{
    public class UndockChartForm : Form
    {
        int left = 0;
        int top = 0;
        int width = 0;
        int height = 0;
        ChartBox chartBox = null;
        public UndockChartForm(ChartBox cb)
        {
            chartBox = cb;
            Point point = new Point(cb.Left, cb.Top);
            point = Global.mainPanel.PointToScreen(point);
            Show();
            Location = point;
            ClientSize = new Size(cb.chart.Width, cb.chart.Height);
            Global.mainPanel.Controls.Remove(cb);
            Controls.Add(cb);
            cb.movingEnabled = false;
            left = cb.left;
            top = cb.top;
            width = cb.width;
            height = cb.height;
            // Offsets the box by the chart's position inside it; a chart at (5, 5) gives left and
            // top of -5.
            cb.left = -cb.chart.Left;
            cb.top = -cb.chart.Top;
            FormClosing += new FormClosingEventHandler(ChartForm_FormClosing);
            this.SizeChanged += new EventHandler(ChartForm_SizeChanged);
        }

        private void ChartForm_SizeChanged(object sender, EventArgs e)
        {
            if (chartBox != null)
            {
                // Adds Global.margin on each side; a 400 by 300 client area with a margin of 4
                // gives 408 by 308.
                chartBox.width = ClientSize.Width + 2 * Global.margin;
                chartBox.height = ClientSize.Height + 2 * Global.margin;
            }
        }

        private void ChartForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            chartBox.Hide();

            chartBox.left = left;
            chartBox.top = top;
            chartBox.width = width;
            chartBox.height = height;

            Controls.Remove(chartBox);
            chartBox.homeParent.Controls.Add(chartBox);
            chartBox.movingEnabled = true;
            chartBox.form = null;
            chartBox.Show();
        }
    }
}
