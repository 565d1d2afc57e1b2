using System.Drawing;

namespace AlraVio
{
    public class MathBoxPrintCtrl : Box
    {
        public virtual void DoRepaint(Graphics gfx, Point offset, bool hideSelection)
        {
        }
    }
}
