/*
 * Creates a microphone box placed where the user last marked an area. The area comes from a
 * pending print selection, or from a cell selection in the active math box or calculator box, or
 * from a fixed default. The selection that is used is cleared, so a second call finds it gone and
 * falls back to the next source.
 */
using System.Windows.Forms;
using System.Xml.Linq;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms.Integration;
using System.Windows.Automation.Peers;
using Microsoft.Win32;

namespace AlraVio
{
    public static class WindowTools
    {        
        /// <summary>
        /// The sources are checked in a fixed order, and the first active one wins. When none is
        /// active, the method returns false with an empty rect. Parent is then the main panel, or
        /// the calculator box if calculator mode is on.
        /// </summary>
        public static bool GetSelection(out Rectangle rect, out Panel parent)
        {            
            parent = Global.mainPanel;
            
            if (PrintTools.IsSelection)
            {
                rect = PrintTools.SelectionRect;
                PrintTools.IsSelection = false;
                return true;
            }

            if (Global.IsMathBoxSelected == true && Global.actualMathBox.textGrid.selected == true)
            {
                // Turns the grid's selected cell range into pixel coordinates within the math box.
                rect = Tools.CellToPixelRectangle(Global.actualMathBox, Global.actualMathBox.textGrid.selectRect);
                parent = Global.actualMathBox;
                Global.actualMathBox.textGrid.ResetSelection();
                return true;
            }

            if (AlraVio.Properties.Settings.Default.IsCalculator == true && Global.calculatorBox.textGrid.selected == true)
            {
                rect = Tools.CellToPixelRectangle(Global.calculatorBox, Global.calculatorBox.textGrid.selectRect);
                parent = Global.calculatorBox;
                Global.calculatorBox.textGrid.ResetSelection();
                return true;
            }

            rect = new Rectangle();
            if (AlraVio.Properties.Settings.Default.IsCalculator == true)
            {
                parent = Global.calculatorBox;
            }
            return false;

        }

        public static MicrophoneBox NewMicrophoneBox()
        {
            // While the report page is locked, no box is made and null is returned, so callers
            // must check for null.
            if (Global.ReportPageLock) { System.Console.Beep(); return null; }

            MicrophoneBox box = null;
            Rectangle rect;
            Panel parent;

            if (GetSelection(out rect, out parent) == false)
            {
                // The default is 320 by 120 pixels at (40, 40) inside whichever parent
                // GetSelection chose.
                rect = new Rectangle();
                rect.X = 40;
                rect.Y = 40;
                rect.Width = 320;
                rect.Height = 120;
            }

            box = new MicrophoneBox(rect.X, rect.Y, parent);
            box.width = rect.Width;
            box.height = rect.Height;
            box.AddBox();
            box.Show();
            Global.mainPanel.Refresh();
            return box;
        }
    }
}
