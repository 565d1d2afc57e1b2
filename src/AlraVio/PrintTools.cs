/*
 * Prints the worksheet by placing each visible box on the page where it sits on the screen.
 * InitWorkSheetDocument hooks two handlers to a PrintDocument. BeginPrint resets the page counter.
 * Each PrintPage call walks all boxes, works out the page from each box's top edge, draws the
 * boxes of the current page through PrintBox, and asks for another page while a higher page number
 * was seen. SelectionRect and IsSelection are kept here but not read by the printing code.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace AlraVio
{
    public static class PrintTools
    {
        // Rectangle drawn with the mouse on the worksheet; the new boxes take its place and size
        public static Rectangle SelectionRect = new Rectangle();
        public static bool IsSelection = false;

        /// <summary>
        /// Zero-based page that the next PrintPage call draws; because it is static, it is shared
        /// by every document wired through InitWorkSheetDocument.
        /// </summary>
        private static int printPage = 0;

        /// <summary>
        /// Prints the worksheet as it is on the screen, on the page settings chosen in Page setup;
        /// a box goes on the page where its top edge lies.
        /// </summary>
        public static void InitWorkSheetDocument(ref PrintDocument pDoc)
        {
            pDoc.DocumentName = Global.window.Title;
            // Without saved page settings the document keeps its own defaults.
            if (Global.window.defaultPageSettings != null) pDoc.DefaultPageSettings = Global.window.defaultPageSettings;
            // Call once per document: each call adds both handlers again.
            pDoc.BeginPrint += new PrintEventHandler(WorkSheet_BeginPrint);
            pDoc.PrintPage += new PrintPageEventHandler(WorkSheet_PrintPage);
        }

        private static void WorkSheet_BeginPrint(object sender, PrintEventArgs e)
        {
            printPage = 0;
        }

        private static void WorkSheet_PrintPage(object sender, PrintPageEventArgs e)
        {
            // Pages are cut by the margin height, so each page shows one margin-height slice of
            // the sheet.
            int pageHeight = e.MarginBounds.Height;
            int lastPage = 0;

            // boxList holds the newest box first; printing starts with the oldest so that docked boxes lie on top
            List<Box> boxes = new List<Box>();
            for (Box b = Global.boxList; b != null; b = b.next)
            {
                boxes.Insert(0, b);
            }

            foreach (Box box in boxes)
            {
                // For these four box types the inner control gives visibility and position; any
                // other box is measured by itself.
                Control c = box;
                if (box is LabelBox) c = (box as LabelBox).label;
                else if (box is ImageBox) c = (box as ImageBox).picture;
                else if (box is EditBox) c = (box as EditBox).edit;
                else if (box is ProgramBox) c = (box as ProgramBox).ed;
                if (!c.Visible) continue;

                Rectangle r = SheetRect(c);
                // Example: with a page height of 1000, a box whose top is at 2350 goes on page 2
                // and is drawn 350 below the top margin. A box is drawn only on the page of its
                // top edge and is never split across pages.
                int page = r.Top / pageHeight;
                // lastPage is worked out again on every page call from the visible boxes only.
                lastPage = System.Math.Max(lastPage, page);
                if (page != printPage) continue;

                r.X += e.MarginBounds.Left;
                r.Y += e.MarginBounds.Top - page * pageHeight;
                PrintBox(box, r, e);
            }

            printPage++;
            // Example: boxes on pages 0 and 2 give lastPage 2, so pages 0, 1 and 2 are printed and
            // page 1 comes out empty; after page 2 printPage is 3 and printing stops.
            e.HasMorePages = printPage <= lastPage;
        }

        private static void PrintBox(Box box, Rectangle r, PrintPageEventArgs e)
        {
            // For the repaint only, the cursor is hidden and drawToPrinter is set; afterwards both
            // are restored to their earlier values, not to fixed ones.
            if (box is MathBoxPrintCtrl)
            {
                bool cursorVisible = box.IsCursorVisible;
                bool toPrinter = Global.drawToPrinter;
                box.IsCursorVisible = false;
                Global.drawToPrinter = true;
                (box as MathBoxPrintCtrl).DoRepaint(e.Graphics, r.Location, true);
                Global.drawToPrinter = toPrinter;
                box.IsCursorVisible = cursorVisible;
            }
            else if (box is LabelBox)
            {
                (box as LabelBox).PrintLabel(e.Graphics, r);
            }
            else if (box is EditBox || box is ProgramBox)
            {
                RichTextBoxPrintCtrl rtb = box is EditBox ? (box as EditBox).edit : (box as ProgramBox).ed;
                // The new PrintPageEventArgs passes the box rectangle as margin bounds, so the
                // text is laid into the box's area. The index returned by Print is not used, so no
                // further page is made for this box.
                rtb.Print(0, rtb.TextLength, new PrintPageEventArgs(e.Graphics, r, e.PageBounds, e.PageSettings));
            }
            else if (box is ChartBox)
            {
                (box as ChartBox).chart.Printing.PrintPaint(e.Graphics, r);
            }
            else if (box is ImageBox)
            {
                // An image box without an image prints nothing.
                if ((box as ImageBox).picture.Image != null)
                    e.Graphics.DrawImage((box as ImageBox).picture.Image, r);
            }
            else if (r.Width > 0 && r.Height > 0)
            {
                // Any other box type is rendered into a bitmap of its own size and drawn; an empty
                // rectangle is skipped, because a Bitmap cannot be created with zero width or
                // height.
                using (Bitmap bmp = new Bitmap(r.Width, r.Height))
                {
                    box.DrawToBitmap(bmp, new Rectangle(0, 0, r.Width, r.Height));
                    e.Graphics.DrawImage(bmp, r);
                }
            }
        }

        // Place of a control on the worksheet, independent of the scroll position
        private static Rectangle SheetRect(Control c)
        {
            // The control's corner goes to screen coordinates and back into the main panel's
            // client area. AutoScrollPosition is zero or negative, so subtracting it adds back the
            // scrolled distance. Example: a box shown at y=100 while the panel is scrolled 400
            // down gives 100-(-400)=500.
            Point p = Global.mainPanel.PointToClient(c.PointToScreen(Point.Empty));
            p.X -= Global.mainPanel.AutoScrollPosition.X;
            p.Y -= Global.mainPanel.AutoScrollPosition.Y;
            return new Rectangle(p, c.Size);
        }
    }
}
