/*
 * Holds static helpers shared across the worksheet. A table of Functions records is built once
 * when the type is initialized and read by the function pad, which makes one button per entry in
 * table order. The scrolling methods collect box extents from the Global.boxList linked list into
 * Global.maxXPosition and Global.maxYPosition. They then size either the WinForms MainPanel or, in
 * calculator mode, the main window's scroll bars, so MainPanel must be assigned before any of them
 * run. The RTF helpers work on raw RTF text: FindRtfFormater locates a control word, and
 * RemoveRtfSubString and RemoveRtfFontTable rewrite the string through ref.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace AlraVio
{
    /// <summary>
    /// Helpers of the worksheet: scrolling of the main panel, boxes on a position, names, RTF
    /// formats, dialogs and the list of the built-in functions.
    /// </summary>
    public static class Tools
    {
        /// <summary>
        /// Panel whose children are the worksheet boxes; it must be set before RefreshMaxPosition,
        /// RefreshScrollBars, MainPanelResized or ScrollToCursor run, since each of them
        /// dereferences it.
        /// </summary>
        public static Panel MainPanel;

        #region Functions
        // The built-in functions and word operators that Scanner and Parser look up by their lower case name
        public static List<Functions> functions = InitFunctions();

        /// <summary>
        /// The order of the calls below is the order in which the function pad shows its buttons,
        /// and each flag set here decides how the pad types the name and whether it shows it at
        /// all.
        /// </summary>
        private static List<Functions> InitFunctions()
        {
            List<Functions> list = new List<Functions>();

            // Operators
            AddFunction(list, "mod", SymbolIdent.siMod, true, false, true);
            AddFunction(list, "div", SymbolIdent.Div, true, false, true);
            AddFunction(list, "and", SymbolIdent.AndBit, true, false, true);
            AddFunction(list, "or", SymbolIdent.OrBit, true, false, true);
            AddFunction(list, "xor", SymbolIdent.XorBit, true, false, true);
            // mulx is an operator but not freeware, so the pad hides it unless the Share version
            // bit is set.
            AddFunction(list, "mulx", SymbolIdent.MatrixMul, true, false, false);

            // Functions of one argument
            AddFunction(list, "abs", SymbolIdent.Abs, false, false, true);
            AddFunction(list, "arccos", SymbolIdent.ArcCos, false, false, true);
            AddFunction(list, "arcsin", SymbolIdent.ArcSin, false, false, true);
            AddFunction(list, "arctan", SymbolIdent.ArcTan, false, false, true);
            AddFunction(list, "aver", SymbolIdent.Average, false, false, false);
            AddFunction(list, "ceil", SymbolIdent.Ceil, false, false, true);
            AddFunction(list, "cols", SymbolIdent.Cols, false, false, false);
            AddFunction(list, "cos", SymbolIdent.Cos, false, false, true);
            AddFunction(list, "cosh", SymbolIdent.Cosh, false, false, true);
            AddFunction(list, "cot", SymbolIdent.Cot, false, false, true);
            AddFunction(list, "count", SymbolIdent.Count, false, false, false);
            AddFunction(list, "cusum", SymbolIdent.Cusum, false, false, false);
            AddFunction(list, "deg", SymbolIdent.Deg, false, false, true);
            AddFunction(list, "det", SymbolIdent.Det, false, false, false);
            AddFunction(list, "diff", SymbolIdent.Diff, false, false, false);
            AddFunction(list, "dim", SymbolIdent.Dim, false, false, false);
            AddFunction(list, "dsort", SymbolIdent.DSort, false, false, false);
            AddFunction(list, "dtime", SymbolIdent.DTime, false, false, false);
            AddFunction(list, "dtimef", SymbolIdent.DTimeF, false, false, false);
            AddFunction(list, "exp", SymbolIdent.Exp, false, false, true);
            AddFunction(list, "floor", SymbolIdent.Floor, false, false, true);
            AddFunction(list, "frac", SymbolIdent.Frac, false, false, true);
            AddFunction(list, "index", SymbolIdent.siIndex, false, false, false);
            AddFunction(list, "int", SymbolIdent.Int, false, false, true);
            AddFunction(list, "invx", SymbolIdent.Invx, false, false, false);
            AddFunction(list, "ld", SymbolIdent.Ld, false, false, true);
            AddFunction(list, "lg", SymbolIdent.Lg, false, false, true);
            AddFunction(list, "ln", SymbolIdent.Ln, false, false, true);
            AddFunction(list, "log", SymbolIdent.Log, false, false, true);
            AddFunction(list, "log2", SymbolIdent.Log2, false, false, true);
            AddFunction(list, "log8", SymbolIdent.Log8, false, false, true);
            AddFunction(list, "log10", SymbolIdent.Log10, false, false, true);
            AddFunction(list, "log16", SymbolIdent.Log16, false, false, true);
            AddFunction(list, "lquart", SymbolIdent.Quart1, false, false, false);
            AddFunction(list, "max", SymbolIdent.SMax, false, false, false);
            AddFunction(list, "mean", SymbolIdent.Mean, false, false, false);
            AddFunction(list, "median", SymbolIdent.Median, false, false, false);
            AddFunction(list, "min", SymbolIdent.SMin, false, false, false);
            AddFunction(list, "not", SymbolIdent.Not, false, false, true);
            AddFunction(list, "prod", SymbolIdent.Prod, false, false, false);
            AddFunction(list, "qran", SymbolIdent.QRange, false, false, false);
            AddFunction(list, "rad", SymbolIdent.Rad, false, false, true);
            AddFunction(list, "rnd", SymbolIdent.Rnd, false, false, true);
            AddFunction(list, "round", SymbolIdent.Round, false, false, true);
            AddFunction(list, "rows", SymbolIdent.Rows, false, false, false);
            AddFunction(list, "sign", SymbolIdent.Sign, false, false, true);
            AddFunction(list, "sin", SymbolIdent.siSin, false, false, true);
            AddFunction(list, "sinh", SymbolIdent.siSinh, false, false, true);
            AddFunction(list, "sort", SymbolIdent.Sort, false, false, false);
            AddFunction(list, "sqr", SymbolIdent.Sqr, false, false, true);
            AddFunction(list, "sqrt", SymbolIdent.Sqrt, false, false, true);
            AddFunction(list, "sstdev", SymbolIdent.SStdDev, false, false, false);
            AddFunction(list, "stdev", SymbolIdent.StdDev, false, false, false);
            AddFunction(list, "sum", SymbolIdent.Sum, false, false, false);
            AddFunction(list, "svari", SymbolIdent.SVariance, false, false, false);
            AddFunction(list, "tan", SymbolIdent.Tan, false, false, true);
            AddFunction(list, "tanh", SymbolIdent.Tanh, false, false, true);
            AddFunction(list, "trans", SymbolIdent.Transpose, false, false, false);
            AddFunction(list, "trunc", SymbolIdent.Trunc, false, false, true);
            AddFunction(list, "uquart", SymbolIdent.Quart3, false, false, false);
            AddFunction(list, "urnd", SymbolIdent.URnd, false, false, true);
            AddFunction(list, "vari", SymbolIdent.Variance, false, false, false);

            // Functions with an argument list
            AddFunction(list, "excl", SymbolIdent.siExcl, false, true, false);
            AddFunction(list, "fill", SymbolIdent.siFill, false, true, false);
            AddFunction(list, "incl", SymbolIdent.siIncl, false, true, false);
            AddFunction(list, "join", SymbolIdent.siJoin, false, true, false);
            AddFunction(list, "patt", SymbolIdent.siPatt, false, true, false);
            AddFunction(list, "shl", SymbolIdent.siShl, false, true, false);
            AddFunction(list, "shr", SymbolIdent.siShr, false, true, false);

            // Financial
            AddFunction(list, "fddb", SymbolIdent.DDB, false, true, false);
            AddFunction(list, "ffv", SymbolIdent.FV, false, true, false);
            AddFunction(list, "fipmt", SymbolIdent.IPmt, false, true, false);
            AddFunction(list, "firr", SymbolIdent.IRR, false, true, false);
            AddFunction(list, "fmirr", SymbolIdent.MIRR, false, true, false);
            AddFunction(list, "fnper", SymbolIdent.NPer, false, true, false);
            AddFunction(list, "fnpv", SymbolIdent.NPV, false, true, false);
            AddFunction(list, "fpmt", SymbolIdent.Pmt, false, true, false);
            AddFunction(list, "fppmt", SymbolIdent.PPmt, false, true, false);
            AddFunction(list, "fpv", SymbolIdent.PV, false, true, false);
            AddFunction(list, "frate", SymbolIdent.Rate, false, true, false);
            AddFunction(list, "fsln", SymbolIdent.SLN, false, true, false);
            AddFunction(list, "fsyd", SymbolIdent.SYD, false, true, false);

            // Smart functions
            AddFunction(list, "triangle", SymbolIdent.Triangle, false, true, false);
            AddFunction(list, "rectangle", SymbolIdent.Rectangle, false, true, false);
            AddFunction(list, "rhombus", SymbolIdent.Rhombus, false, true, false);
            AddFunction(list, "rhomboid", SymbolIdent.Rhomboid, false, true, false);
            AddFunction(list, "trapezoid", SymbolIdent.Trapezoid, false, true, false);
            AddFunction(list, "circle", SymbolIdent.Circle, false, true, false);
            AddFunction(list, "trigonometry", SymbolIdent.Trigonometry, false, true, false);
            AddFunction(list, "cube", SymbolIdent.Cube, false, true, false);
            AddFunction(list, "electric", SymbolIdent.Electric, false, true, false);

            return list;
        }

        /// <summary>
        /// Fills a fresh Functions record per call and appends it; a name added twice yields two
        /// entries and two pad buttons.
        /// </summary>
        private static void AddFunction(List<Functions> list, string name, SymbolIdent si, bool isOperator, bool isMultiArg, bool isFreeware)
        {
            Functions f = new Functions();
            f.name = name;
            f.si = si;
            f.IsOperator = isOperator;
            f.IsMultiArg = isMultiArg;
            f.IsFreeware = isFreeware;
            list.Add(f);
        }
        #endregion

        #region Scrolling
        // Scroll positions of the calculator's scroll bars
        public static double HScrollPosition
        {
            get { return Global.HScrollPosition; }
            // The int cast drops the fraction: 12.7 is stored as 12, so reading back can differ
            // from the value set.
            set { Global.HScrollPosition = (int)value; }
        }
        public static double VScrollPosition
        {
            get { return Global.VScrollPosition; }
            set { Global.VScrollPosition = (int)value; }
        }

        public static void MainPanel_Scroll(object sender, ScrollEventArgs e)
        {
            // NewValue is the position after the scroll, so storing it keeps Global in step with
            // the panel; any orientation other than horizontal is taken as vertical.
            if (e.ScrollOrientation == ScrollOrientation.HorizontalScroll)
                HScrollPosition = e.NewValue;
            else
                VScrollPosition = e.NewValue;
        }

        /// <summary>
        /// Right and bottom edge of the boxes on the worksheet, independent of the scroll position.
        /// </summary>
        public static void RefreshMaxPosition()
        {
            // Both start at 0, so a worksheet without visible boxes gives an extent of 0 by 0.
            int maxX = 0, maxY = 0;
            for (Box b = Global.boxList; b != null; b = b.next)
            {
                // Only visible boxes placed directly on MainPanel count; boxes nested inside other
                // controls are skipped.
                if (b.Parent == MainPanel && b.Visible)
                {
                    // absolutX and absolutY are used instead of Location; a box at absolutX 100
                    // with Width 50 pushes maxX to 150.
                    maxX = Math.Max(maxX, b.absolutX + b.Width);
                    maxY = Math.Max(maxY, b.absolutY + b.Height);
                }
            }
            Global.maxXPosition = maxX;
            Global.maxYPosition = maxY;
        }

        public static void RefreshScrollBars()
        {
            // Must run first, because both branches read the extents it stores in Global.
            RefreshMaxPosition();
            if (Properties.Settings.Default.IsCalculator)
            {
                // In calculator mode the main window's scroll bars take the ranges instead of the
                // panel.
                Global.window.SetMaxScrollValues();
            }
            else
            {
                // The worksheet scrolls a margin beyond its last box
                MainPanel.AutoScrollMinSize = new Size(Global.maxXPosition + Global.margin, Global.maxYPosition + Global.margin);
                // With extents of 800 by 600 and a margin of 20 the minimum size is 820 by 620;
                // PerformLayout lays the panel out again with the new size.
                MainPanel.PerformLayout();
            }
        }

        public static void MainPanelResized()
        {
            RefreshScrollBars();
            // Repaints the panel after its scroll range may have changed.
            MainPanel.Invalidate();
        }

        /// <summary>
        /// Scrolls the worksheet, or the calculator box, until the cursor cell of the math box is visible.
        /// </summary>
        public static void ScrollToCursor(MathBox mb)
        {
            // Contains checks all descendants, so a math box nested inside another control on the
            // panel also passes; any other box is left unscrolled.
            if (!MainPanel.Contains(mb)) return;

            Rectangle r = mb.CellRect(mb.textGrid.actCol, mb.textGrid.actRow);
            // The cell corner goes from math box coordinates through screen coordinates into
            // MainPanel client coordinates, so p is measured from the visible area's top left.
            Point p = MainPanel.PointToClient(mb.PointToScreen(r.Location));
            Size view = MainPanel.ClientSize;
            int dx = 0, dy = 0;

            // dx and dy are the smallest shift that brings the cell into view: negative when it
            // lies left or above, and positive by the overhang when it lies right or below. With a
            // view 500 wide, p.X 480 and a cell 40 wide, dx is 20.
            if (p.X < 0) dx = p.X;
            else if (p.X + r.Width > view.Width) dx = p.X + r.Width - view.Width;
            if (p.Y < 0) dy = p.Y;
            else if (p.Y + r.Height > view.Height) dy = p.Y + r.Height - view.Height;
            // Nothing moves when the cell is already fully visible.
            if (dx == 0 && dy == 0) return;

            if (mb.IsCalculatorBox)
            {
                System.Windows.Controls.Primitives.ScrollBar h = Global.window.HScrollBar;
                System.Windows.Controls.Primitives.ScrollBar v = Global.window.VScrollBar;
                // Each WPF scroll bar is clamped to its own Minimum and Maximum, so a shift past
                // either end stops there.
                h.Value = Math.Max(h.Minimum, Math.Min(h.Maximum, h.Value + dx));
                v.Value = Math.Max(v.Minimum, Math.Min(v.Maximum, v.Value + dy));
            }
            else
            {
                Point pos = MainPanel.AutoScrollPosition;
                // AutoScrollPosition reads back negative offsets but is set with positive ones,
                // hence the negation: with pos (-100, -30) and dx 20 the new position is (120,
                // 30).
                MainPanel.AutoScrollPosition = new Point(-pos.X + dx, -pos.Y + dy);
            }
        }
        #endregion

        #region Positions
        /// <summary>
        /// Tests the label control's visibility and bounds rather than the box's own, so the point
        /// is in the label's parent coordinates; the first match in list order wins, and null means
        /// none.
        /// </summary>
        public static LabelBox GetLabelBoxOnPosition(int x, int y)
        {
            for (Box b = Global.boxList; b != null; b = b.next)
            {
                if (b is LabelBox && (b as LabelBox).label.Visible && (b as LabelBox).label.Bounds.Contains(x, y))
                    return b as LabelBox;
            }
            return null;
        }

        /// <summary>
        /// Same scan over Global.boxList using the box's own Bounds, which are relative to its
        /// parent; the first visible chart box containing the point wins.
        /// </summary>
        public static ChartBox GetChartBoxOnPosition(int x, int y)
        {
            for (Box b = Global.boxList; b != null; b = b.next)
            {
                if (b is ChartBox && b.Visible && b.Bounds.Contains(x, y))
                    return b as ChartBox;
            }
            return null;
        }

        /// <summary>
        /// Same scan for slider boxes; null when no visible slider box contains the point.
        /// </summary>
        public static SliderBox GetSliderBoxOnPosition(int x, int y)
        {
            for (Box b = Global.boxList; b != null; b = b.next)
            {
                if (b is SliderBox && b.Visible && b.Bounds.Contains(x, y))
                    return b as SliderBox;
            }
            return null;
        }

        // The smallest cell rectangle holding both
        public static Rect RectMax(Rect r1, Rect r2)
        {
            // Union of two cell ranges given as (left, top) to (right, bottom): (1,2)-(3,4) and
            // (2,0)-(5,3) give (1,0)-(5,4).
            Rect r = new Rect();
            r.left = Math.Min(r1.left, r2.left);
            r.top = Math.Min(r1.top, r2.top);
            r.right = Math.Max(r1.right, r2.right);
            r.bottom = Math.Max(r1.bottom, r2.bottom);
            return r;
        }

        // Pixels in the math box covered by the cells from left/top to right/bottom
        public static Rectangle CellToPixelRectangle(MathBox mb, Rect cells)
        {
            // Expects left <= right and top <= bottom; the result spans from the top-left corner
            // of the first cell to the bottom-right corner of the last, in math box pixels.
            Rectangle r1 = mb.CellRect(cells.left, cells.top);
            Rectangle r2 = mb.CellRect(cells.right, cells.bottom);
            return Rectangle.FromLTRB(r1.Left, r1.Top, r2.Right, r2.Bottom);
        }
        #endregion

        #region Names
        // Copies a name up to its closing zero character
        public static void CopyTXString(TChar[] src, out TChar[] dst)
        {
            // n counts the characters before the first zero baseChar, or the whole array when
            // there is none; a null source counts as empty.
            int n = 0;
            if (src != null)
            {
                while (n < src.Length && src[n].baseChar != 0) n++;
            }
            // One element more than is copied, left at its default, so a null or empty source
            // still yields an array of length 1.
            dst = new TChar[n + 1];
            if (n > 0) Array.Copy(src, dst, n);
        }

        // A name of the grid as Unicode text: symbol, sub- and superscript characters become their Unicode letters
        public static string TxToUnicode(TChar[] s)
        {
            StringBuilder sb = new StringBuilder();
            // Stops at the first zero baseChar or at the end of the array, whichever comes first,
            // and appends what CX.TCharToUniChar returns for each character.
            for (int i = 0; i < s.Length && s[i].baseChar != 0; i++)
            {
                sb.Append(CX.TCharToUniChar(s[i]));
            }
            return sb.ToString();
        }

        // A name whose symbol characters are marked by a leading escape (27) as Unicode text
        public static string AsciiToUnicode(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\u001B' && i + 1 < s.Length)
                {
                    i++;
                    sb.Append(CX.SymbolToUnicode(s[i]));
                }
                else sb.Append(s[i]);
            }
            return sb.ToString();
        }
        #endregion

        #region RTF
        /// <summary>
        /// Finds the control word formater (like "\fs") from start on; pos is its place and len its length
        /// with the numeric parameter ("\fs24" has 5), pos is -1 when there is none.
        /// </summary>
        public static void FindRtfFormater(string rtf, string formater, int start, ref int pos, ref int len)
        {
            // Reset first so that falling off the end of the loop reports no match.
            pos = -1;
            len = 0;
            // A negative start is read as 0.
            int i = Math.Max(start, 0);
            while (i < rtf.Length)
            {
                if (rtf[i] == '\\')
                {
                    // Escaped backslashes and braces are skipped as pairs, so in the text \\fs the
                    // second backslash is not taken as the start of a control word.
                    if (i + 1 < rtf.Length && (rtf[i + 1] == '\\' || rtf[i + 1] == '{' || rtf[i + 1] == '}'))
                    {
                        i += 2;
                        continue;
                    }
                    // RtfWordLength rejects longer words that share the prefix, so searching for
                    // \f does not stop at \fs24.
                    int l = RtfWordLength(rtf, i, formater);
                    if (l > 0)
                    {
                        pos = i;
                        len = l;
                        return;
                    }
                }
                i++;
            }
        }

        /// <summary>
        /// Removes every control word formater with its parameter from start on; true when one was found.
        /// </summary>
        public static bool RemoveRtfSubString(ref string rtf, string formater, int start)
        {
            bool found = false;
            int pos = 0, len = 0;

            FindRtfFormater(rtf, formater, start, ref pos, ref len);
            while (pos >= 0)
            {
                found = true;
                // The blank that delimits a control word belongs to that word, so the text after
                // the removal point is fixed up next.
                rtf = rtf.Remove(pos, len);
                bool afterWord = EndsWithRtfWord(rtf, pos);
                // For "\b\fs24 Hi", removing \fs24 leaves "\b Hi" and the blank stays to close \b;
                // for "{\fs24 Hi}" the blank would become text, so the result is "{Hi}".
                if (pos < rtf.Length && rtf[pos] == ' ')
                {
                    // the blank closed the removed word; it stays only where it now closes the word before
                    if (!afterWord) rtf = rtf.Remove(pos, 1);
                }
                else if (afterWord && pos < rtf.Length && (char.IsLetterOrDigit(rtf[pos]) || rtf[pos] == '-'))
                {
                    // Without a blank, a following letter, digit or '-' would be read as part of
                    // the control word before it, so one is inserted.
                    rtf = rtf.Insert(pos, " ");
                }
                // start is passed by value, so it receives pos before the call resets pos; the
                // search resumes at the removal point, because the text after the removed word has
                // moved there.
                FindRtfFormater(rtf, formater, pos, ref pos, ref len);
            }
            return found;
        }

        /// <summary>
        /// Empties the font table down to an open entry "{\fonttbl{" + "}"; pos is where the new entry goes.
        /// </summary>
        public static void RemoveRtfFontTable(ref string rtf, ref int pos)
        {
            // {\fonttbl is 9 characters, so pos = start + 10 falls between the braces of the
            // inserted empty entry, and the table group itself is left open after it.
            const string table = "{\\fonttbl";
            int start = rtf.IndexOf(table, StringComparison.Ordinal);
            if (start < 0)
            {
                // no table: a new one follows the header word "\rtf1"
                start = rtf.IndexOf("\\rtf", StringComparison.Ordinal) + 4;
                while (start < rtf.Length && char.IsDigit(rtf[start])) start++;
                // Digits after \rtf are skipped, so for "{\rtf1\ansi" the table goes right after
                // \rtf1.
                rtf = rtf.Insert(start, table + "{}");
                pos = start + table.Length + 1;
                return;
            }

            // Counts brace depth from the table's own opening brace; the character after a
            // backslash is stepped over, so \{ and \} do not change the depth.
            int depth = 0;
            int end = start;
            for (; end < rtf.Length; end++)
            {
                if (rtf[end] == '\\') { end++; continue; }
                if (rtf[end] == '{') depth++;
                else if (rtf[end] == '}')
                {
                    depth--;
                    // Depth back at 0 marks the table's closing brace, and end stays on it.
                    if (depth == 0) break;
                }
            }
            // Removes the whole group including that closing brace; if the braces never balance,
            // end reaches the string's end and Math.Min keeps the length in range.
            rtf = rtf.Remove(start, Math.Min(end + 1, rtf.Length) - start);
            rtf = rtf.Insert(start, table + "{}");
            pos = start + table.Length + 1;
        }

        // Length of the control word formater with its parameter at i, 0 if another word stands there
        private static int RtfWordLength(string rtf, int i, string formater)
        {
            // The formater must match exactly at i; a remaining text too short to hold it does not
            // match.
            if (string.CompareOrdinal(rtf, i, formater, 0, formater.Length) != 0) return 0;
            int e = i + formater.Length;
            // A formater ending in a letter takes an optional signed parameter: for \fs the length
            // is 5 at "\fs24 " and also 5 at "\fs-2". A letter right after it means another word
            // such as \fsmilli, which gives 0. A formater that already carries its number, like
            // \fs24, fails when more digits follow, so it does not match \fs240.
            if (char.IsLetter(formater[formater.Length - 1]))
            {
                if (e < rtf.Length && char.IsLetter(rtf[e])) return 0;
                if (e + 1 < rtf.Length && rtf[e] == '-' && char.IsDigit(rtf[e + 1])) e++;
                while (e < rtf.Length && char.IsDigit(rtf[e])) e++;
            }
            else if (e < rtf.Length && char.IsDigit(rtf[e])) return 0;
            // The length covers the word and its parameter but not a delimiting blank.
            return e - i;
        }

        // Whether a control word (backslash, letters, parameter) ends right before pos
        private static bool EndsWithRtfWord(string rtf, int pos)
        {
            // Walks backwards over a parameter, an optional minus and then the letters: "\b" or
            // "\fs-2" before pos gives true, while "{" or a lone backslash gives false, because at
            // least one letter must follow the backslash.
            int i = pos - 1;
            while (i >= 0 && char.IsDigit(rtf[i])) i--;
            if (i >= 0 && rtf[i] == '-') i--;
            int letters = 0;
            while (i >= 0 && char.IsLetter(rtf[i])) { i--; letters++; }
            return letters > 0 && i >= 0 && rtf[i] == '\\';
        }
        #endregion

        #region Dialogs and images
        public static void ShowMessage(string title, string text)
        {
            // Every message gets the error icon and a single OK button.
            MessageBox.Show(text, title, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        // Lets the user choose a text colour; the old colour stays on Cancel
        public static Color ColorDialog(Color color)
        {
            System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
            dlg.AllowFullOpen = true;
            dlg.AnyColor = true;
            dlg.Color = color;
            // Custom colours from an earlier confirmed dialog are offered again; they are written
            // back to Global only when the user presses OK.
            if (Global.textFontCustomColors != null)
            {
                dlg.CustomColors = Global.textFontCustomColors;
            }
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                Global.textFontCustomColors = dlg.CustomColors;
                return dlg.Color;
            }
            return color;
        }

        // A new image element showing the same picture: an element can stand in one place only
        public static System.Windows.Controls.Image CloneImage(System.Windows.Controls.Image image)
        {
            System.Windows.Controls.Image clone = new System.Windows.Controls.Image();
            // Only Source, Width, Height and Stretch are carried over, and the clone shares the
            // same source object as the original.
            clone.Source = image.Source;
            clone.Width = image.Width;
            clone.Height = image.Height;
            clone.Stretch = image.Stretch;
            return clone;
        }

        public static System.Windows.Media.ImageSource CloneSmallImage(System.Windows.Controls.Image image)
        {
            return image.Source;
        }
        #endregion
    }
}
