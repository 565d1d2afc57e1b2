/*
 * Keeps a mathematical text as a grid of character cells (textCell) and a parallel grid of
 * root-line data (rootInfo), both indexed [col,row], and turns key input into edits of that grid
 * for the owning MathBox. All size changes go through Reallocate, which swaps in new arrays and
 * updates colCount/rowCount together, so both grids always match the counts. Cursor
 * (actCol/actRow) and selection state are shared by the navigation, writing and key-handling
 * methods. Writes go through InitChar, which checks locks, shifts the row in insert mode and then
 * lets AdjustSlash re-fit any fraction line above or below. Changes to the grid's shape are
 * followed by FitBox or ExecRepaint so the box size matches the grid.
 */
using System;

namespace AlraVio
{
    public class TextGrid
    {
        /// <summary>
        /// Owning box: FitBox reads its box type and size, and sub/superscript mode and the
        /// Shift/Ctrl state are read from it.
        /// </summary>
        public MathBox mathBox;

        /// <summary>
        /// A cell whose long64 is 0 counts as empty in every emptiness test here; the array's
        /// dimensions are kept equal to colCount x rowCount by Reallocate.
        /// </summary>
        public TChar[,] textCell;
        /// <summary>
        /// Moved together with textCell in every shift, insert and delete, so a root line stays on
        /// its characters.
        /// </summary>
        public RootInfo[,] rootInfo;
        public Route[,] route = null;

        public int colCount;
        public int rowCount;
        /// <summary>
        /// Size the user gave the grid: set by the constructor and by ReduceSize, and the target
        /// ResetSize shrinks back toward.
        /// </summary>
        public int originalCols;
        public int originalRows;

        public int actCol = 0;
        public int actRow = 0;
        /// <summary>
        /// Cursor before the current key; KeyDownHandler uses it as the anchor when Shift starts a
        /// new selection.
        /// </summary>
        public int oldCol = 0;
        public int oldRow = 0;
        /// <summary>
        /// Highest column and row written with a nonzero character; writing only raises them, and
        /// ResizeGrid clamps them to the grid.
        /// </summary>
        public int usedCol = 0;
        public int usedRow = 0;

        public bool selected = false;
        /// <summary>
        /// Inclusive cell bounds, normalised and clamped to the grid by InitSelectionRect.
        /// </summary>
        public Rect selectRect;
        /// <summary>
        /// Corner where the current Shift selection started; it stays fixed while the other corner
        /// follows the cursor.
        /// </summary>
        private int anchorCol = 0;
        private int anchorRow = 0;

        public int highCol
        {
            get { return colCount - 1; }
        }
        public int highRow
        {
            get { return rowCount - 1; }
        }
        public bool Selected
        {
            get { return selected; }
        }

        /// <summary>
        /// Starts at the preset size from Global and records it as the original size.
        /// </summary>
        public TextGrid(MathBox mathBox)
        {
            this.mathBox = mathBox;
            colCount = Global.preColCount;
            rowCount = Global.preRowCount;
            textCell = new TChar[colCount, rowCount];
            rootInfo = new RootInfo[colCount, rowCount];
            originalCols = colCount;
            originalRows = rowCount;
        }

        #region grid size //_______________________________________________________________
        // the cells from fromCol/fromRow on are kept in a grid of cols x rows
        private void Reallocate(int cols, int rows, int fromCol, int fromRow)
        {
            // Copies the window that starts at fromCol/fromRow to the origin of new arrays; cells
            // outside it are dropped and new cells stay default. Example: a 10x5 grid with
            // Reallocate(4, 3, 2, 1) keeps old columns 2-5 and rows 1-3 as new columns 0-3 and
            // rows 0-2.
            TChar[,] cells = new TChar[cols, rows];
            RootInfo[,] roots = new RootInfo[cols, rows];
            int oldCols = textCell.GetLength(0);
            int oldRows = textCell.GetLength(1);

            // Both loops stop at the new size and at the old size, so growing leaves the added
            // cells empty and shrinking drops the tail.
            for (int col = 0; col < cols && col + fromCol < oldCols; col++)
            {
                for (int row = 0; row < rows && row + fromRow < oldRows; row++)
                {
                    cells[col, row] = textCell[col + fromCol, row + fromRow];
                    roots[col, row] = rootInfo[col + fromCol, row + fromRow];
                }
            }
            // Arrays and counts are replaced together, which keeps highCol/highRow valid for every
            // later index.
            textCell = cells;
            rootInfo = roots;
            colCount = cols;
            rowCount = rows;

            // no fraction line below the last row or above the first one
            for (int col = 0; col < cols; col++)
            {
                textCell[col, rows - 1].flags &= ~CharFlagSet.Numerator;
                textCell[col, 0].flags &= ~CharFlagSet.Denominator;
            }
        }

        public void ResizeGrid()
        {
            // The rectangle passes highest indices, so this rebuilds the grid at its current size
            // and only resets the edge-row fraction flags and clamps the cursor.
            ResizeGrid(new System.Drawing.Rectangle(0, 0, colCount - 1, rowCount - 1));
        }

        // r.Width and r.Height are the new highest column and row, r.X and r.Y the first cell kept
        public void ResizeGrid(System.Drawing.Rectangle r)
        {
            Reallocate(r.Width + 1, r.Height + 1, r.X, r.Y);
            // Cursor and used extents are clamped so they stay valid after a shrink; they are not
            // shifted by r.X or r.Y.
            actCol = Math.Min(actCol, highCol);
            actRow = Math.Min(actRow, highRow);
            usedCol = Math.Min(usedCol, highCol);
            usedRow = Math.Min(usedRow, highRow);
        }

        /// <summary>
        /// Checks no maximum itself; InsertCol, IncCursor, AddToCursor and InitChar test
        /// Global.maxColCount before growing.
        /// </summary>
        public void AppendCol()
        {
            Reallocate(colCount + 1, rowCount, 0, 0);
        }

        public void AppendRow()
        {
            Reallocate(colCount, rowCount + 1, 0, 0);
        }

        public void CutLastCol()
        {
            // Keeps at least one column and drops the last one whatever it holds; ResetSize tests
            // ColEmpty before cutting.
            if (colCount > 1) Reallocate(colCount - 1, rowCount, 0, 0);
        }

        public void CutLastRow()
        {
            if (rowCount > 1) Reallocate(colCount, rowCount - 1, 0, 0);
        }

        public bool ColEmpty(int col)
        {
            // A column counts as used if any cell has text or root data, so a root line alone
            // keeps it in use.
            for (int row = 0; row < rowCount; row++)
            {
                if (textCell[col, row].long64 != 0 || rootInfo[col, row].long64 != 0) return false;
            }
            return true;
        }

        public bool RowEmpty(int row)
        {
            for (int col = 0; col < colCount; col++)
            {
                if (textCell[col, row].long64 != 0 || rootInfo[col, row].long64 != 0) return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the highest used column and row indices, not counts, into size; the maxima are
        /// taken independently, and an empty grid gives 0,0 just like a grid with only cell 0,0
        /// used.
        /// </summary>
        public void GetHighestUsedCells(ref System.Windows.Size size)
        {
            size.Width = 0;
            size.Height = 0;
            for (int col = 0; col < colCount; col++)
            {
                for (int row = 0; row < rowCount; row++)
                {
                    if (textCell[col, row].long64 != 0 || rootInfo[col, row].long64 != 0)
                    {
                        size.Width = Math.Max(size.Width, col);
                        size.Height = Math.Max(size.Height, row);
                    }
                }
            }
        }

        public void InsertCol()
        {
            // Inserts an empty column at the cursor in every row; roTop/roBottom hold rows, so a
            // column shift leaves them as they are.
            if (colCount >= Global.maxColCount)
            {
                Global.msg.toString(Msg.mbLineToLong);
                return;
            }
            AppendCol();
            for (int row = 0; row < rowCount; row++)
            {
                // Runs from the right so each cell is copied before it is overwritten. Example:
                // after the append highCol is 5 and actCol is 2, so cells 4, 3, 2 move to 5, 4, 3
                // and column 2 is cleared.
                for (int col = highCol; col > actCol; col--)
                {
                    textCell[col, row] = textCell[col - 1, row];
                    rootInfo[col, row] = rootInfo[col - 1, row];
                }
                textCell[actCol, row] = new TChar();
                rootInfo[actCol, row] = new RootInfo();
            }
            ExecRepaint();
        }

        public void InsertRow()
        {
            if (rowCount >= Global.maxRowCount)
            {
                Global.msg.toString(Msg.mbInvalidPos);
                return;
            }
            // Inserts an empty row at the cursor row in every column, after the append has made
            // room at the bottom.
            AppendRow();
            for (int col = 0; col < colCount; col++)
            {
                for (int row = highRow; row > actRow; row--)
                {
                    textCell[col, row] = textCell[col, row - 1];
                    rootInfo[col, row] = rootInfo[col, row - 1];
                    // A root origin cell keeps the top and bottom rows of its root; those at or
                    // below actRow moved down, so they are raised by one. Example: roTop 3,
                    // roBottom 5, actRow 4 gives top 3, bottom 6.
                    if (rootInfo[col, row].level != DrawRootBits.dwRootBase)
                    {
                        if (rootInfo[col, row].roTop >= actRow) rootInfo[col, row].roTop++;
                        if (rootInfo[col, row].roBottom >= actRow) rootInfo[col, row].roBottom++;
                    }
                }
                textCell[col, actRow] = new TChar();
                rootInfo[col, actRow] = new RootInfo();
            }
            ExecRepaint();
        }

        // brings the grid back to the size the user gave it, as far as the cells beyond are empty
        // and the cursor stays where it was
        public void ResetSize()
        {
            // Target is never below the global minimum size.
            int cols = Math.Max(originalCols, Global.minColCount);
            int rows = Math.Max(originalRows, Global.minRowCount);

            while (colCount > cols && highCol > actCol && ColEmpty(highCol)) CutLastCol();
            while (rowCount > rows && highRow > actRow && RowEmpty(highRow)) CutLastRow();
            actCol = Math.Min(actCol, highCol);
            actRow = Math.Min(actRow, highRow);
            ExecRepaint();
        }

        // shrinks the grid to its content and one free column
        public void ReduceSize(bool resizeBox)
        {
            // Example: content up to column 7 and row 3 gives 9 columns and 4 rows (if above the
            // minimums): one free column after the content and no free row.
            System.Windows.Size size = new System.Windows.Size();
            GetHighestUsedCells(ref size);

            int cols = Math.Max((int)size.Width + 2, Global.minColCount);
            int rows = Math.Max((int)size.Height + 1, Global.minRowCount);

            // Cuts from the origin, so everything right of and below the new size is dropped and
            // the cursor is clamped.
            ResizeGrid(new System.Drawing.Rectangle(0, 0, cols - 1, rows - 1));
            // The reduced size becomes the original size, so a later ResetSize keeps it.
            originalCols = colCount;
            originalRows = rowCount;
            if (resizeBox) FitBox();
        }

        // room for a block of cols x rows cells from the cursor on
        public bool AddToCursor(int cols, int rows)
        {
            // Fails without growing if the cursor is negative or the block would pass the grid
            // maximum. Example: actCol 10, cols 3, colCount 12 appends one column, so columns
            // 10-12 exist.
            if (actCol < 0 || actRow < 0) return false;
            if (actCol + cols > Global.maxColCount || actRow + rows > Global.maxRowCount) return false;

            while (actCol + cols > colCount) AppendCol();
            while (actRow + rows > rowCount) AppendRow();
            FitBox();
            return true;
        }

        /// <summary>
        /// TXDisplay boxes keep their size; other boxes call SetSize only when the rectangle
        /// mathBox computes for its type differs from its current width and height.
        /// </summary>
        private void FitBox()
        {
            if (mathBox.boxType == BoxType.TXDisplay) return;

            System.Drawing.Rectangle r = mathBox.GetBoxRect(mathBox.boxType);
            if (r.Width != mathBox.width || r.Height != mathBox.height)
            {
                mathBox.SetSize();
            }
        }

        public void ExecRepaint()
        {
            FitBox();
            mathBox.Refresh();
        }
        #endregion

        #region cursor //___________________________________________________________________
        /// <summary>
        /// At the right edge it grows by one column while under the maximum; at the maximum the
        /// Math.Min keeps the cursor on the last column.
        /// </summary>
        public void IncCursor()
        {
            actCol++;
            if (actCol > highCol && colCount < Global.maxColCount)
            {
                AppendCol();
                FitBox();
            }
            actCol = Math.Min(actCol, highCol);
        }

        // append: a new line, below the denominators and bracket bottoms of the row left
        public void CursorDownKey(bool append)
        {
            // Without append the loop runs once: one row down, or none on the last row. With
            // append it also grows the grid at the bottom, and keeps going down while the entered
            // row has content that only belongs to the row above (its denominators and bracket
            // bottoms), stopping at an empty or ordinary row or at the row limit.
            do
            {
                if (actRow < highRow)
                {
                    actRow++;
                }
                else if (append && rowCount < Global.maxRowCount)
                {
                    AppendRow();
                    actRow++;
                    FitBox();
                }
                else break;
            } while (append && !RowEmpty(actRow) && PartOfRow(actRow, actRow - 1));
        }

        // back to the first column of the expression left of the cursor
        public void Return()
        {
            // Walks left in the cursor row: each character becomes the new target and resets the
            // free count, and Global.freeCols blanks in a row end the search. Example with
            // freeCols 2 and row "ab__cd_", cursor on column 6: 'd' then 'c' are found, columns 3
            // and 2 are blank, so the cursor goes to column 4. With no character to the left it
            // stays.
            int col = actCol;
            int free = 0;
            for (int c = actCol - 1; c >= 0; c--)
            {
                if (textCell[c, actRow].baseChar != 0)
                {
                    col = c;
                    free = 0;
                }
                else if (++free >= Global.freeCols)
                {
                    break;
                }
            }
            actCol = col;
        }

        /// <summary>
        /// The point carries the column in X and the row in Y.
        /// </summary>
        public void GetCursorPosition(ref System.Windows.Point p)
        {
            p.X = actCol;
            p.Y = actRow;
        }

        public void SetCursorPosition(System.Windows.Point p)
        {
            // Coordinates are truncated to int and clamped into the grid.
            actCol = Math.Max(0, Math.Min((int)p.X, highCol));
            actRow = Math.Max(0, Math.Min((int)p.Y, highRow));
        }

        public void SelectHandler()
        {
            // Only with Global.cellInfoTest: shows the raw fields of the cursor cell and its root
            // data, flags in hex, in the status text.
            if (Global.cellInfoTest)
            {
                TChar t = textCell[actCol, actRow];
                RootInfo ri = rootInfo[actCol, actRow];
                MainWindow.statusText = String.Format("cell {0},{1}: char {2} flags {3:X} options {4:X} - root level {5} top {6} bottom {7} calc {8:X} draw {9:X} reserve {10:X}",
                    actCol, actRow, t.dblChar, (int)t.flags, (int)t.options, (int)ri.level, ri.roTop, ri.roBottom,
                    (int)ri.calcFlags, (int)ri.drawFlags, (int)ri.reserveFlags);
            }
        }
        #endregion

        #region selection //________________________________________________________________
        public void InitSelectionRect(int startCol, int startRow, int stopCol, int stopRow)
        {
            // Corners may come in any order. Example: start (5,2), stop (1,4) on a grid with
            // highCol 3 gives left 1, right 3, top 2, bottom 4 clamped to highRow.
            selectRect.left = Math.Max(Math.Min(startCol, stopCol), 0);
            selectRect.right = Math.Min(Math.Max(startCol, stopCol), highCol);
            selectRect.top = Math.Max(Math.Min(startRow, stopRow), 0);
            selectRect.bottom = Math.Min(Math.Max(startRow, stopRow), highRow);
        }

        public void SetSelection(Rect r)
        {
            InitSelectionRect(r.left, r.top, r.right, r.bottom);
            selected = true;
            mathBox.Refresh();
        }

        public void ResetSelection()
        {
            selected = false;
            selectRect = new Rect();
            mathBox.Invalidate();
        }

        private bool IsNameChar(int col, int row)
        {
            // A zero cell is never a name character.
            char c = textCell[col, row].baseChar;
            return c != 0 && (Char.IsLetterOrDigit(c) || c == '_');
        }

        // the selected cells of the top row, or the name under the cursor
        private int GetNameCells(TChar[] name)
        {
            // Fills name with the cells found, ends it with an empty TChar and returns the count;
            // at most name.Length - 1 cells are taken, so the array needs at least one slot.
            int col, last, row, n = 0;

            if (selected)
            {
                row = selectRect.top;
                col = selectRect.left;
                last = selectRect.right;
            }
            else
            {
                row = actRow;
                col = actCol;
                // The cursor may stand just after a name, so the cell to its left is tried.
                if (!IsNameChar(col, row) && col > 0) col--;
                if (!IsNameChar(col, row)) return 0;

                // a name starts with the first character that is no digit
                while (col > 0 && IsNameChar(col - 1, row)) col--;
                // Leading digits are skipped unless they are subscript. Example: row "2x1" with
                // the cursor on x starts at '2', skips it and gives "x1".
                while (col < highCol && Char.IsDigit(textCell[col, row].baseChar)
                    && (textCell[col, row].flags & CharFlagSet.Sub) == 0) col++;
                // No name if the first remaining cell is still a digit (a subscript digit, or a
                // digit run reaching the last column) or not a name character.
                if (!IsNameChar(col, row) || Char.IsDigit(textCell[col, row].baseChar)) return 0;

                last = col;
                while (last < highCol && IsNameChar(last + 1, row)) last++;
            }

            for (; col <= last && n < name.Length - 1; col++)
            {
                // Blank cells can occur only in the selection branch; they are left out of the
                // name.
                if (textCell[col, row].baseChar != 0)
                {
                    name[n++] = textCell[col, row];
                }
            }
            name[n] = new TChar();
            return n;
        }

        public bool GetSelectedName(ref TChar[] name)
        {
            return GetNameCells(name) > 0;
        }

        /// <summary>
        /// Builds the text from the cells' base characters, up to 63; symbol is true if any of them
        /// has the Symbol flag.
        /// </summary>
        public bool GetSelectedName(ref string text, out bool symbol)
        {
            TChar[] name = new TChar[64];
            int n = GetNameCells(name);

            text = "";
            symbol = false;
            for (int i = 0; i < n; i++)
            {
                text += name[i].baseChar;
                if ((name[i].flags & CharFlagSet.Symbol) != 0) symbol = true;
            }
            return n > 0;
        }

        public bool SelectedEscName(ref string escName)
        {
            TChar[] name = new TChar[64];
            if (GetNameCells(name) == 0) return false;

            escName = ListTools.XToStr(name);
            return true;
        }
        #endregion

        #region writing //__________________________________________________________________
        public bool TestLock(int col, int row)
        {
            // A cell is locked by its own lock flag, or by a page lock unless the user unlocked
            // this cell in its reserve flags.
            if ((textCell[col, row].flags & CharFlagSet.cfLock) != 0) return true;
            return Global.IsPageLocked && (rootInfo[col, row].reserveFlags & ExtendFlagSet.efUserUnlock) == 0;
        }

        // writes c at col/row; charOut is the character it replaces. useMode applies sub- and superscript mode
        public bool InitChar(char c, int col, int row, out int charOut, bool useMode)
        {
            // charOut stays 0 in insert mode, and also when the cell is locked or the row is full,
            // where false is returned.
            charOut = 0;
            if (TestLock(col, row)) return false;

            if (Mode.InsertMode)
            {
                // The row grows only when its last cell is in use, so the shift below never drops
                // content.
                if (textCell[highCol, row].long64 != 0 || rootInfo[highCol, row].long64 != 0)
                {
                    if (colCount >= Global.maxColCount)
                    {
                        Global.msg.toString(Msg.mbLineToLong);
                        return false;
                    }
                    AppendCol();
                }
                // MoveRoot keeps each position's reserve flags while text and root parts move one
                // column right.
                for (int i = highCol; i > col; i--)
                {
                    textCell[i, row] = textCell[i - 1, row];
                    rootInfo[i, row] = MoveRoot(rootInfo[i - 1, row], rootInfo[i, row]);
                }
                // a root line that runs over both neighbours runs over the new cell too
                RootInfo ri = new RootInfo();
                if (col > 0 && col < highCol)
                {
                    // A flag is kept only if both neighbours have it; the root base flag is
                    // removed so the new cell never starts a root.
                    ri.calcFlags = rootInfo[col - 1, row].calcFlags & rootInfo[col + 1, row].calcFlags;
                    ri.drawFlags = rootInfo[col - 1, row].drawFlags & rootInfo[col + 1, row].drawFlags & ~DrawRootFlagSet.dsRootBase;
                }
                rootInfo[col, row] = MoveRoot(ri, rootInfo[col, row]);
            }
            else
            {
                charOut = textCell[col, row].dblChar;
            }

            // The new cell replaces all flags of the old one; with useMode, Sub/Super come from
            // the box's current modes, but never for a blank.
            TChar t = new TChar();
            t.baseChar = c;
            if (useMode && c != 0)
            {
                if (mathBox.subMode) t.flags |= CharFlagSet.Sub;
                if (mathBox.superMode) t.flags |= CharFlagSet.Super;
            }
            textCell[col, row] = t;

            // Writing a blank does not extend the used area.
            if (c != 0)
            {
                usedCol = Math.Max(usedCol, col);
                usedRow = Math.Max(usedRow, row);
            }
            // Fraction lines in the rows above and below are re-fitted to the changed content.
            AdjustSlash(col, row);
            return true;
        }

        public void WriteString(string s, CharFlagSet flags)
        {
            // Sets each cell directly with the given flags, without InitChar, so there is no lock
            // test, no insert shift and no fraction re-fit.
            for (int i = 0; i < s.Length; i++)
            {
                while (actCol > highCol) AppendCol();
                while (actRow > highRow) AppendRow();

                TChar t = new TChar();
                t.baseChar = s[i];
                t.flags = flags;
                textCell[actCol, actRow] = t;
                usedCol = Math.Max(usedCol, actCol);
                usedRow = Math.Max(usedRow, actRow);
                IncCursor();
            }
            FitBox();
        }

        // a large bracket (or the integral) over three rows, mid in col/row
        public bool InitBracket(char top, char mid, char bottom, int col, int row)
        {
            int charOut;

            // Needs a row above and below the middle cell, those cells empty or already holding
            // the matching top and bottom pieces, and both unlocked; the message is shown
            // otherwise.
            if (row < 1 || row >= highRow
                || (textCell[col, row - 1].long64 != 0 && textCell[col, row - 1].baseChar != top)
                || (textCell[col, row + 1].long64 != 0 && textCell[col, row + 1].baseChar != bottom)
                || TestLock(col, row - 1) || TestLock(col, row + 1))
            {
                Global.msg.toString(Msg.mbInvalidPos);
                return false;
            }
            // Only the middle goes through InitChar, so only the middle row shifts in insert mode.
            if (!InitChar(mid, col, row, out charOut, false)) return false;

            // cfSuperBracket marks the middle so DeleteCell and PartOfRow recognise the three-row
            // bracket.
            textCell[col, row].flags = CharFlagSet.Symbol | CharFlagSet.cfSuperBracket;
            textCell[col, row - 1].baseChar = top;
            textCell[col, row - 1].flags = CharFlagSet.Symbol;
            textCell[col, row + 1].baseChar = bottom;
            textCell[col, row + 1].flags = CharFlagSet.Symbol;
            usedRow = Math.Max(usedRow, row + 1);
            return true;
        }

        public bool WriteSlash(int col, int row, ref int charOut, bool adjust)
        {
            // On a locked cell nothing is written and false is returned.
            if (!InitChar(Global.chSlash, col, row, out charOut, false)) return false;

            textCell[col, row].flags = CharFlagSet.Symbol | CharFlagSet.Slash;
            if (adjust)
            {
                while (col > 0 && IsSlash(col - 1, row)) col--;
                TestForSlash(col, row, true);
            }
            return true;
        }

        private bool IsSlash(int col, int row)
        {
            return (textCell[col, row].flags & CharFlagSet.Slash) != 0;
        }

        // the fraction line from col on in row covers the parts above and below it;
        // markGroups flags the part above as numerator, which the router follows down to the line
        public void TestForSlash(int col, int row, bool markGroups)
        {
            int c = col, last = col;

            // Runs only when col holds a slash or is blank.
            if (!IsSlash(col, row) && textCell[col, row].baseChar != 0) return;
            // Walks right while there is content above or below or a slash in the row, stopping at
            // a non-slash character in the row; last becomes the last column with content above or
            // below.
            while (c <= highCol)
            {
                bool content = (row > 0 && textCell[c, row - 1].baseChar != 0)
                    || (row < highRow && textCell[c, row + 1].baseChar != 0);
                bool slash = IsSlash(c, row);

                if (!content && !slash) break;
                if (!slash && textCell[c, row].baseChar != 0) break;
                if (content) last = c;
                c++;
            }

            // the line runs on over one free column: the router wants both end columns free above
            // and below, and the scanner ends the denominator at this virtual cell
            int end = last;
            // Example: slash at column 2, "ab" above in columns 2-3, "c" below in column 2, rest
            // blank: the scan stops at c 4, which is blank, so end is 4 and c becomes 5. No
            // extension happens when a character sits right after the last content column.
            if (c > last + 1 || c > highCol || textCell[c, row].baseChar == 0)
            {
                end = last + 1;
                if (end > highCol) AppendCol();
                c = Math.Max(c, end + 1);
            }

            // Covers col up to the larger of c-1 and last: cells up to end become slash cells;
            // cells past end (left from a longer line) are cleared.
            for (int i = col; i < c || i <= last; i++)
            {
                if (i <= end)
                {
                    CharFlagSet around = 0;
                    if (row > 0) around |= textCell[i, row - 1].flags;
                    if (row < highRow) around |= textCell[i, row + 1].flags;

                    textCell[i, row] = new TChar();
                    textCell[i, row].baseChar = Global.chSlash;
                    // Keeps only the Hal and cfRem flags of the cells above and below.
                    textCell[i, row].flags = CharFlagSet.Symbol | CharFlagSet.Slash | (around & (CharFlagSet.Hal | CharFlagSet.cfRem));
                    // The end column is virtual only when the line is longer than one cell; in the
                    // example, column 4.
                    if (i == end && end > col) textCell[i, row].flags |= CharFlagSet.cfVirtual;

                    // Only occupied cells above are marked; denominator flags are not set here.
                    if (markGroups && row > 0 && textCell[i, row - 1].baseChar != 0)
                    {
                        textCell[i, row - 1].flags |= CharFlagSet.Numerator;
                    }
                }
                else
                {
                    textCell[i, row] = new TChar();
                    // Cells above and below a removed part of the line lose their numerator or
                    // denominator flag.
                    if (row > 0) textCell[i, row - 1].flags &= ~CharFlagSet.Numerator;
                    if (row < highRow) textCell[i, row + 1].flags &= ~CharFlagSet.Denominator;
                }
            }
        }

        // a fraction line above or below a changed cell follows its numerator and denominator
        private void AdjustSlash(int col, int row)
        {
            // Checks the row above and the row below the changed cell.
            for (int r = row - 1; r <= row + 1; r += 2)
            {
                if (r < 0 || r > highRow) continue;

                int c = col;
                // A line may end just left of the changed cell, so column col-1 is tried too.
                if (!IsSlash(c, r) && c > 0 && IsSlash(c - 1, r)) c--;
                if (!IsSlash(c, r)) continue;
                while (c > 0 && IsSlash(c - 1, r)) c--;
                TestForSlash(c, r, true);
            }
        }

        public void DeleteRootLevel(DrawRootBits level, int col, int row)
        {
            // level is a bit index, so e.g. level 2 gives the mask 4.
            CalcRootFlagSet cf = (CalcRootFlagSet)(1 << (int)level);
            DrawRootFlagSet df = (DrawRootFlagSet)(1 << (int)level);
            int top = rootInfo[col, row].roTop;
            int bottom = rootInfo[col, row].roBottom;

            // Without a valid top/bottom range on the origin cell, only its own row is handled.
            if (bottom < top || (bottom == 0 && row != 0))
            {
                top = row;
                bottom = row;
            }
            for (int r = top; r <= Math.Min(bottom, highRow); r++)
            {
                // In each row of the range the bit is removed from the cells right of col, up to
                // the first cell without it.
                for (int c = col + 1; c <= highCol && (rootInfo[c, r].calcFlags & cf) != 0; c++)
                {
                    rootInfo[c, r].calcFlags &= ~cf;
                    rootInfo[c, r].drawFlags &= ~df;
                }
            }
            // The origin cell stops being a root start and loses its row range.
            rootInfo[col, row].level = DrawRootBits.dwRootBase;
            rootInfo[col, row].drawFlags &= ~DrawRootFlagSet.dsRootBase;
            rootInfo[col, row].roTop = 0;
            rootInfo[col, row].roBottom = 0;
            mathBox.Refresh();
        }

        // the root parts move with the characters, the user's unlock stays with the cell
        private static RootInfo MoveRoot(RootInfo from, RootInfo to)
        {
            from.reserveFlags = to.reserveFlags;
            return from;
        }

        // removes the cell; in insert mode the rest of the row moves left
        private void DeleteCell(int col, int row)
        {
            // the middle of a large bracket takes its top and bottom with it
            if ((textCell[col, row].flags & CharFlagSet.cfSuperBracket) != 0)
            {
                if (row > 0 && (textCell[col, row - 1].flags & CharFlagSet.Symbol) != 0) textCell[col, row - 1] = new TChar();
                if (row < highRow && (textCell[col, row + 1].flags & CharFlagSet.Symbol) != 0) textCell[col, row + 1] = new TChar();
                textCell[col, row] = new TChar();
                return;
            }
            // Deleting a root's origin removes the whole root before the cell goes.
            if (rootInfo[col, row].level != DrawRootBits.dwRootBase)
            {
                DeleteRootLevel(rootInfo[col, row].level, col, row);
            }

            if (Mode.InsertMode)
            {
                for (int i = col; i < highCol; i++)
                {
                    textCell[i, row] = textCell[i + 1, row];
                    rootInfo[i, row] = MoveRoot(rootInfo[i + 1, row], rootInfo[i, row]);
                }
                textCell[highCol, row] = new TChar();
                // The freed last cell is empty but keeps its own reserve flags.
                rootInfo[highCol, row] = MoveRoot(new RootInfo(), rootInfo[highCol, row]);
            }
            else
            {
                textCell[col, row] = new TChar();
            }
            AdjustSlash(col, row);
        }

        public void FastBackSpace()
        {
            // The cursor moves left even when that cell is locked; only the delete is skipped. At
            // column 0 nothing happens.
            if (actCol > 0)
            {
                actCol--;
                if (!TestLock(actCol, actRow)) DeleteCell(actCol, actRow);
            }
        }
        #endregion

        #region keys //_____________________________________________________________________
        private bool IsKey(KeyCode k, int key)
        {
            // Needs the key code and the exact Shift and Ctrl state; an extra modifier gives no
            // match.
            return k.keyCode == key && k.shift == mathBox.IsShiftKey && k.control == mathBox.IsControlKey;
        }

        // a row above and below the cursor, as fractions, large brackets and integrals take three rows
        private bool MakeRoomAround()
        {
            // After InsertRow at actRow, the cursor row has moved down, so actRow follows it.
            if (actRow == 0 || !PartOfRow(actRow - 1, actRow))
            {
                // Returns false at the row limit, possibly after one row has already been
                // inserted.
                if (rowCount >= Global.maxRowCount) return false;
                InsertRow();
                actRow++;
            }
            // The row below is made by inserting at the next row and stepping back.
            if (actRow == highRow || !PartOfRow(actRow + 1, actRow))
            {
                if (rowCount >= Global.maxRowCount) return false;
                actRow++;
                InsertRow();
                actRow--;
            }
            return true;
        }

        // row holds only what belongs to the next row lineRow: the parts above and below its fraction lines
        // and large brackets
        private bool PartOfRow(int row, int lineRow)
        {
            for (int col = 0; col < colCount; col++)
            {
                // A row with no characters counts as part of lineRow; each occupied cell must sit
                // above or below a slash or a bracket middle of lineRow.
                if (textCell[col, row].baseChar != 0 && !IsSlash(col, lineRow)
                    && (textCell[col, lineRow].flags & CharFlagSet.cfSuperBracket) == 0) return false;
            }
            return true;
        }

        private bool WriteSymbol(char c, CharFlagSet flags)
        {
            int charOut;
            // Written without sub/superscript mode; the given flags are added to those InitChar
            // set.
            if (!InitChar(c, actCol, actRow, out charOut, false)) return false;

            textCell[actCol, actRow].flags |= flags;
            IncCursor();
            return true;
        }

        private bool WriteLarge(char top, char mid, char bottom)
        {
            // Rows above and below are made first, since the bracket takes three rows.
            if (!MakeRoomAround()) return false;
            if (!InitBracket(top, mid, bottom, actCol, actRow)) return false;

            IncCursor();
            return true;
        }

        // Ctrl hot keys: fraction, large brackets, root, squares and cubes, integral, function
        private bool HotKey(int key)
        {
            int charOut = 0;

            if (IsKey(Keyboard.slash, key))
            {
                // After the slash, the cursor moves to the row above and one column right.
                if (MakeRoomAround() && WriteSlash(actCol, actRow, ref charOut, true)) { actRow--; actCol++; }
            }
            else if (IsKey(Keyboard.br1LargeOpen, key)) WriteLarge('\u00E6', '\u00E7', '\u00E8');
            else if (IsKey(Keyboard.br1LargeClose, key)) WriteLarge('\u00F6', '\u00F7', '\u00F8');
            else if (IsKey(Keyboard.br2LargeOpen, key)) WriteLarge('\u00E9', '\u00EA', '\u00EB');
            else if (IsKey(Keyboard.br2LargeClose, key)) WriteLarge('\u00F9', '\u00FA', '\u00FB');
            else if (IsKey(Keyboard.br3LargeOpen, key)) WriteLarge('\u00EC', '\u00ED', '\u00EE');
            else if (IsKey(Keyboard.br3LargeClose, key)) WriteLarge('\u00FC', '\u00FD', '\u00FE');
            else if (key == '1') WriteSymbol('\u00D6', CharFlagSet.Symbol);
            else if (key == '2') WriteSymbol('2', CharFlagSet.Super);
            else if (key == '3') WriteSymbol('3', CharFlagSet.Super);
            else if (key == '4') WriteLarge('\u00F3', '\u00F4', '\u00F5');
            else if (key == '5') WriteSymbol('\u00A6', CharFlagSet.Symbol);
            else return false;

            // Unknown keys return false earlier, so KeyDownHandler goes on; a matched key stores
            // the page for undo and returns true.
            Undo.StorePage();
            return true;
        }

        public void KeyDownHandler(int key)
        {
            // The cursor before the key becomes the selection anchor if Shift starts a selection.
            oldCol = actCol;
            oldRow = actRow;

            // Hot keys are tried first; a matched one ends the selection and returns.
            if (mathBox.IsControlKey && HotKey(key))
            {
                ResetSelection();
                FitBox();
                mathBox.mustPaint = true;
                return;
            }

            switch (key)
            {
                case Global.cKeyLeft:
                    if (actCol > 0) actCol--;
                    break;
                case Global.cKeyRight:
                    IncCursor();
                    break;
                case Global.cKeyUp:
                    if (actRow > 0) actRow--;
                    break;
                case Global.cKeyDown:
                    CursorDownKey(false);
                    break;
                case Global.cPos1:
                    if (mathBox.IsControlKey) actRow = 0;
                    actCol = 0;
                    break;
                case Global.cPosend:
                    if (mathBox.IsControlKey) actRow = highRow;
                    actCol = 0;
                    // The cursor goes just after the row's last character, capped at highCol; an
                    // empty row gives column 0.
                    for (int col = highCol; col >= 0; col--)
                    {
                        if (textCell[col, actRow].baseChar != 0)
                        {
                            actCol = Math.Min(col + 1, highCol);
                            break;
                        }
                    }
                    break;
                case Global.cPageUp:
                    actRow = 0;
                    break;
                case Global.cPageDown:
                    actRow = highRow;
                    break;
                case 13:    // Enter: the next row; at a fraction MathBox moves the cursor within it
                    // Enter goes to the start of the expression, then down past rows that belong
                    // to the current one, appending a row when needed.
                    if (mathBox.IsControlKey || mathBox.IsShiftKey || Global.escMode || AtFraction()) return;
                    Return();
                    CursorDownKey(true);
                    break;
                case 8:     // backspace
                    if (!mathBox.IsControlKey) BackSpaceKey();
                    mathBox.mustPaint = true;
                    return;
                case Global.cDelete:
                    // A selection is deleted as a whole; otherwise a locked cell beeps and any
                    // other cell is deleted and stored for undo.
                    if (selected)
                    {
                        CrabClipboard.MathDeleteSelection(this);
                        ResetSelection();
                    }
                    else if (TestLock(actCol, actRow))
                    {
                        Console.Beep();
                    }
                    else
                    {
                        DeleteCell(actCol, actRow);
                        Undo.StorePage();
                    }
                    mathBox.mustPaint = true;
                    return;
                default:
                    return;
            }

            // Only navigation keys reach this point: Shift extends the selection from the anchor
            // and other moves clear it.
            if (mathBox.IsShiftKey)
            {
                if (!selected)
                {
                    anchorCol = oldCol;
                    anchorRow = oldRow;
                }
                InitSelectionRect(anchorCol, anchorRow, actCol, actRow);
                selected = true;
            }
            else if (selected)
            {
                ResetSelection();
            }
            mathBox.mustPaint = true;
        }

        private bool AtFraction()
        {
            // True when the cell left of the cursor is a numerator, or the cursor cell is a
            // denominator or a fraction line.
            return (actCol > 0 && (textCell[actCol - 1, actRow].flags & CharFlagSet.Numerator) != 0)
                || (textCell[actCol, actRow].flags & (CharFlagSet.Denominator | CharFlagSet.Slash)) != 0;
        }

        // Backspace comes as its key code (the virtual keyboard sends no character with it)
        private void BackSpaceKey()
        {
            // Undo is stored only after a deletion; column 0 or a locked cell gives a beep.
            if (selected)
            {
                CrabClipboard.MathDeleteSelection(this);
                ResetSelection();
            }
            else if (actCol > 0 && !TestLock(actCol - 1, actRow))
            {
                FastBackSpace();
                Undo.StorePage();
            }
            else Console.Beep();
        }

        public void KeyPressHandle(char c)
        {
            int charOut;
            bool symbol = false;

            // Ctrl with a letter gives the greek letter, with Shift the capital one; not the '\r' of
            // a return key (ctrlReturnCrutch), which the number pad sends with Ctrl to calculate
            if (mathBox.IsControlKey && c >= '\u0001' && c <= '\u001A' && c != '\n' && !Global.ctrlReturnCrutch)
            {
                c = (char)((mathBox.IsShiftKey ? 'A' : 'a') + c - 1);
                symbol = true;
            }
            else if (c < ' ' || c == '\u007F')
            {
                return;
            }

            if (TestLock(actCol, actRow))
            {
                Global.msg.toString(Msg.mbCellLock);
                Console.Beep();
                return;
            }
            // Typing drops the selection instead of replacing it.
            if (selected) ResetSelection();

            // A space is written as a zero cell, so it stays blank and does not count as used.
            if (InitChar(c == ' ' ? '\0' : c, actCol, actRow, out charOut, true))
            {
                if (symbol) textCell[actCol, actRow].flags |= CharFlagSet.Symbol;
                IncCursor();
                Undo.StorePage();
            }
        }
        #endregion
    }
}
