/*
 * Supplies a tool strip renderer whose border step only computes a copy of the affected bounds,
 * shifted one pixel right and down and shrunk, without drawing or calling the base renderer.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Resources;

namespace AlraVio
{
    public class TSRenderer : System.Windows.Forms.ToolStripSystemRenderer
    {
        protected override void OnRenderToolStripBorder(System.Windows.Forms.ToolStripRenderEventArgs e)
        {
            var rect = e.AffectedBounds;
            rect.Height -= 2;
            rect.Width -= 3;
            rect.X += 1;
            rect.Y += 1;
        }
    }
}
