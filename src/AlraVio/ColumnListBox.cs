/*
 * Owner-draws each row as two columns: the item's text at the left edge and its value at the x
 * position in vTab, which the owning panel sets through tabPosition. Rows that are not Number
 * objects get only their background painted.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace AlraVio
{
    public class ColumnListBox : ListBox
    {

        int vTab;

        public ColumnListBox()
        {
            base.DrawItem += new DrawItemEventHandler(DrawItem);
        }

        void DrawItem(object sender, DrawItemEventArgs e)
        {

            Number n;
            string s;
            int i;


            Brush b = new SolidBrush(Color.Black);
            
            e.DrawBackground();

            s = "";
            n = Items[e.Index] as Number;
            if (n != null)
            {
                // List elements are indented two spaces per nesting level, taken from watch; a
                // watch of 2 gives four leading spaces.
                if ((n.options & NumberOptionsFlagSet.nfListItem) != 0)
                {
                    i = n.watch;
                    while (i > 0)
                    {
                        s += "  ";
                        --i;
                    }
                }

                s += Items[e.Index].ToString();
                e.Graphics.DrawString(s, this.Font, b, e.Bounds.Left + 2, e.Bounds.Top);
                // The value column always starts at vTab, whatever the length of the name text, so
                // long names can run under the value.
                e.Graphics.DrawString(DebugTools.NumToString(n), this.Font, b, vTab, e.Bounds.Top);
            }
            b.Dispose();
        }


        /// <summary>
        /// Write-only; ListPanel.valueTab sets it whenever the header splitter moves.
        /// </summary>
        public int tabPosition
        {
            set
            {
                vTab = value;
            }
        }
    }
}
