using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AlraVio
{
    public class RichTextBoxPrintCtrl : RichTextBox
    {
        // Prints the whole content, page after page
        public PrintDocument Document = new PrintDocument();

        private int printFrom = 0;

        public RichTextBoxPrintCtrl()
        {
            Document.BeginPrint += new PrintEventHandler(Document_BeginPrint);
            Document.PrintPage += new PrintPageEventHandler(Document_PrintPage);
            Document.EndPrint += new PrintEventHandler(Document_EndPrint);
        }

        void Document_BeginPrint(object sender, PrintEventArgs e)
        {
            printFrom = 0;
        }

        void Document_PrintPage(object sender, PrintPageEventArgs e)
        {
            printFrom = Print(printFrom, TextLength, e);
            e.HasMorePages = printFrom < TextLength;
        }

        void Document_EndPrint(object sender, PrintEventArgs e)
        {
            // Frees the control's cached format information
            NativeMethods.SendMessage(Handle, NativeMethods.EM_FORMATRANGE, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>
        /// Renders the characters from charFrom to charTo into the margin bounds of the page and
        /// returns the index of the first character that did not fit on it.
        /// </summary>
        public int Print(int charFrom, int charTo, PrintPageEventArgs e)
        {
            NativeMethods.FORMATRANGE fr;
            fr.rc = ToTwips(e.MarginBounds);
            fr.rcPage = ToTwips(e.PageBounds);
            fr.chrg.cpMin = charFrom;
            fr.chrg.cpMax = charTo;

            IntPtr hdc = e.Graphics.GetHdc();
            fr.hdc = hdc;
            fr.hdcTarget = hdc;

            IntPtr lParam = Marshal.AllocCoTaskMem(Marshal.SizeOf(fr));
            Marshal.StructureToPtr(fr, lParam, false);

            IntPtr res = NativeMethods.SendMessage(Handle, NativeMethods.EM_FORMATRANGE, new IntPtr(1), lParam);

            Marshal.FreeCoTaskMem(lParam);
            e.Graphics.ReleaseHdc(hdc);

            return res.ToInt32();
        }

        // Page bounds come in hundredths of an inch, the control measures in twips (1/1440 inch)
        private static NativeMethods.RECT ToTwips(Rectangle r)
        {
            NativeMethods.RECT rc;
            rc.Left = (int)(r.Left * 14.4);
            rc.Top = (int)(r.Top * 14.4);
            rc.Right = (int)(r.Right * 14.4);
            rc.Bottom = (int)(r.Bottom * 14.4);
            return rc;
        }
    }
}
