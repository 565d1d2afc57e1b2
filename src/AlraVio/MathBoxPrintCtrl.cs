/*
 * Prints a box on one page: the page handler hides the cursor and sets the global printer flag,
 * draws through DoRepaint at the margin origin, then restores both.
 */
using System.Drawing;
using System.Drawing.Printing;

namespace AlraVio
{
    public class MathBoxPrintCtrl : Box
    {
        // Prints the box on one page, at the top left of the margins
        public PrintDocument Document = new PrintDocument();

        public MathBoxPrintCtrl()
        {
            Document.PrintPage += new PrintPageEventHandler(Document_PrintPage);
        }

        void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Both values are saved first so the on-screen state returns after printing.
            bool cursorVisible = IsCursorVisible;
            bool toPrinter = Global.drawToPrinter;

            IsCursorVisible = false;
            Global.drawToPrinter = true;
            DoRepaint(e.Graphics, e.MarginBounds.Location, true);
            Global.drawToPrinter = toPrinter;
            IsCursorVisible = cursorVisible;
            e.HasMorePages = false;
        }

        /// <summary>
        /// Does nothing in this class, so the page is blank unless a derived class overrides it.
        /// </summary>
        public virtual void DoRepaint(Graphics gfx, Point offset, bool hideSelection)
        {
        }
    }
}
