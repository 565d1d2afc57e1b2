/*
 * A panel that paints a one-pixel gray line along its bottom edge, used under the header titles in
 * ListPanel.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace AlraVio
{
    public class TitlePanel : Panel
    {

        protected override void OnPaint(PaintEventArgs pe)
        {
            using (Pen pen = new Pen(Color.Gray))
            {
                pe.Graphics.DrawLine(pen, 0, this.Height-1, this.Width, this.Height - 1);
            }
        }
    }
}
