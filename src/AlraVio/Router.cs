/*
 * Turns the text grids of the valid math boxes in Global.boxList into reading-order routes, which
 * are linked lists kept in a Route array where each visited cell names the grid position of the
 * next one. MakeRoute prepares each grid with SyntaxCheck and Clear. It then keeps asking
 * NextFormula for a cell still marked in bussyMatrix, measures the expression around it with
 * GetRect (built on GetColRange, FindLeft, FindRight and CheckExtention), and picks its base row.
 * ScannDown then walks the expression column by column, recursing into fractions and other stacked
 * parts, and appends each cell through Connect. All of these share the static fields, so a grid
 * must be routed in one pass, and GetExpressionRect replaces the same bussyMatrix. The class also
 * keeps the list of selected expression rectangles, a saved copy of them for a later restore, and
 * a debug drawer for a finished route.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

namespace AlraVio
{
    public static class Router
    {
        /// <summary>
        /// One byte per grid cell: 1 means the cell holds expression content not yet claimed by a
        /// routed formula, and 0 means empty, a comment, or already consumed. NextFormula looks for
        /// 1s and the range scans reset them to 0.
        /// </summary>
        static byte[,] bussyMatrix;
        /// <summary>
        /// Route links under construction for the current grid; entry [c, r] names the cell that
        /// follows (c, r). Cell (0, 0) is the head of the list, and an entry whose next is (0, 0)
        /// ends the walk in DrawRoute.
        /// </summary>
        static Route[,] routeList;
        /// <summary>
        /// Last cell appended to the route; Connect writes the next link into this entry. It is not
        /// reset between formulas of one grid, so all formulas of a grid form one chain.
        /// </summary>
        static GridPos baseGrid;
        /// <summary>
        /// Scan cursor of NextFormula, kept between calls so each search resumes where the previous
        /// one found a formula.
        /// </summary>
        static int matrixCol;
        static int matrixRow;
        /// <summary>
        /// Reset to false by Clear; ScannDown reads it to decide whether an empty character ends a
        /// range.
        /// </summary>
        static bool integralParm;
        /// <summary>
        /// Currently selected expression rectangles; srLen counts the entries in use.
        /// </summary>
        static SelectRect[] selectRect;
        /// <summary>
        /// Copy of the selection saved by FreeSelectRect so that RestoreSelectRect can bring it
        /// back.
        /// </summary>
        static SelectRect[] sliderRect;
        /// <summary>
        /// True while sliderRect holds a saved selection.
        /// </summary>
        public static bool slideRectSaved = false;
        //========================================================================

        static void Clear(TextGrid tg) {
            // Restarts the route at the head cell (0, 0) and the formula search at the top-left
            // corner.
            baseGrid.col = 0;
            baseGrid.row = 0;
            matrixCol = 0;
            matrixRow = 0;
            integralParm = false;
            // Both arrays are reallocated for every grid, so the Route array handed to an earlier
            // grid's tg.route is not written again.
            bussyMatrix = new byte[tg.colCount, tg.rowCount];
            routeList = new Route[tg.colCount, tg.rowCount];

            for (int row = 0; row <= tg.highRow; row++)
                for (int col = 0; col <= tg.highCol; col++) {
                    // Drops per-cell routing data from an earlier run; Connect fills col, row and
                    // textGrid again for each cell that joins a route.
                    tg.textCell[col, row].flags &= ~CharFlagSet.cfNewExpression;
                    tg.textCell[col, row].col = 0;
                    tg.textCell[col, row].row = 0;
                    tg.textCell[col, row].textGrid = null;
                    tg.textCell[col, row].options = CharOptionSet.coNil;

                    // Only cells with content that are not marked cfRem wait to be routed.
                    if (tg.textCell[col, row].long64 != 0 && (tg.textCell[col, row].flags & CharFlagSet.cfRem) == 0) {
                        bussyMatrix[col, row] = 1;
                    }
                    else
                        bussyMatrix[col, row] = 0;

                    // A cell without a character cannot keep the cfAlpha flag.
                    if (tg.textCell[col, row].dblChar == 0)
                        tg.textCell[col, row].flags &= ~CharFlagSet.cfAlpha;                 

                }

        }

        //=============================================================

        static void SyntaxCheck(TextGrid tg) {

            // Removes layout flags that no longer match their neighbours: a Numerator must sit
            // directly above a Slash cell, a Denominator directly below one, and a cfRoot cell
            // must hold a character.
            for (int col = 0; col <= tg.highCol; col++)
                for (int row = 0; row <= tg.highRow; row++) {

                    if ((tg.textCell[col, row].flags & CharFlagSet.Numerator) != 0
                        && (tg.textCell[col, row + 1].flags & CharFlagSet.Slash) == 0)
                            tg.textCell[col, row].flags &= ~CharFlagSet.Numerator;

                    if ((tg.textCell[col, row].flags & CharFlagSet.Denominator) != 0
                        && (tg.textCell[col, row - 1].flags & CharFlagSet.Slash) == 0)
                            tg.textCell[col, row].flags &= ~CharFlagSet.Denominator;

                    if ((tg.textCell[col, row].flags & CharFlagSet.cfRoot) != 0
                        && tg.textCell[col, row].dblChar == 0)
                            tg.textCell[col, row].flags &= ~CharFlagSet.cfRoot;
            
            }
        }

        //============================================================================

        static bool TestSpace(TextGrid tg, int lCol, int rCol, int tRow, int bRow) {

                // True when every cell in the inclusive rectangle is empty. An empty range such as
                // tRow > bRow is true, which ScannDown relies on when a fraction bar sits on the
                // first or last row of its range.
                bool result = true;
                for (int col = lCol; col <= rCol; col++)
                for (int row = tRow; row <= bRow; row++)
                    if (tg.textCell[col, row].dblChar != 0) result = false;

                return result;
        }

        //******************************************************

        static bool NextFormula(TextGrid tg, ref int aCol, ref int aRow) {
            // Row-major search from the saved cursor for the next cell still marked 1. The cursor
            // stays on the found cell, so the caller must clear that formula's cells in
            // bussyMatrix before calling again, or the same cell comes back.
            bool result = false;
            while (matrixRow <= tg.highRow) {
                // The column wraps to 0 only after a row is finished, so a resumed search
                // continues from the middle of its row.
                if (matrixCol > tg.highCol) matrixCol = 0;
                while (matrixCol <= tg.highCol) {
                    if (bussyMatrix[matrixCol, matrixRow] == 1) {
                        result = true;
                        aCol = matrixCol;
                        aRow = matrixRow;
                        return result;
                    }
                    matrixCol++;
                }
                matrixRow++;
            }
            return result;
        }

        //******************************************************

        static bool CheckOpenBracket(TextGrid tg, int col, int row) {
            // Walks left from col, counting '[' as +1 and ']' as -1, and answers true as soon as
            // an unmatched '[' is seen. For "[a:b" scanned from the cell before ':', the '[' lifts
            // the level to 1 and gives true. For "[a]:b" the ']' comes first at -1 and the '['
            // only brings the level back to 0, so the answer is false.
            int level = 0;
            bool result = false;
            while (col >= 0) {
                if (tg.textCell[col, row].baseChar == '[') level++;
                if (tg.textCell[col, row].baseChar == ']') level--;
                if (level > 0) {
                    result = true;
                    break;
                }
                col--;
            }
            return result;
        }

        //*********************************************************

        static bool GetDownChar(TextGrid tg, int col, int row, int lastRow,
              ref TChar ch, ref int aRow) {
            // Walks down column col from row to lastRow, clearing the busy mark of every cell with
            // content or root data on the way. It stops at the first character that is not a
            // comment or root bracket, or whose code is 505 or 507. On success ch and aRow
            // describe that cell; on failure aRow is untouched and ch is the last cell looked at.
            bool result = false;
            while (row <= lastRow) {
                ch = tg.textCell[col, row];
                if (ch.long64 != 0 || tg.rootInfo[col, row].long64 != 0) {
                    bussyMatrix[col, row] = 0;
                }
                if (ch.dblChar != 0) {
                    if (((ch.flags & (CharFlagSet.cfRem | CharFlagSet.cfSqrtLberg
                       | CharFlagSet.cfSqrtLberd)) == 0
                       || ch.dblChar == 505) || ch.dblChar == 507)
                    {
                        aRow = row;
                        result = true;
                        break;
                    }
                }
                row++;
            }
            return result;
        }

        //=====================================================================

        public static bool MakeRoute() {
            Rect r = new Rect();
            int col = 0, row = 0;
            long i,j;
            bool result = false;
            TextGrid tg;

            // Boxes are processed in list order, and the first failing formula returns false at
            // once, leaving later boxes unrouted and the current grid's tg.route unchanged.
            Box box = Global.boxList;
            while (box != null) {
                if (box is MathBox && (box as MathBox).IsValid) {
                    tg = (box as MathBox).textGrid;
                    SyntaxCheck(tg);
                    // Clear resets the scan cursor, busy map and route head, so it must run before
                    // the first NextFormula call on this grid.
                    Clear(tg);
                    Error.SetErrorMathBox(box as MathBox);
                    while (NextFormula(tg, ref col, ref row)) {
                        // r becomes the bounding rectangle of the whole expression around the
                        // found cell, including stacked rows such as numerators and denominators.
                        if (GetRect(tg, col, row, tg.highCol, tg.highRow, ref r)) {
                            // row is reused as the base row: the row in the rectangle's left
                            // column that holds a character. Several such rows report e144 inside
                            // GetBaseRow; none reports e144 here.
                            result = GetBaseRow(tg, r.left, r.top, r.bottom, ref  row);
                            if (result) {
                                // An expression whose rectangle equals a selected one gets
                                // coSelect on the cell in the found column and base row.
                                if (CheckRange(tg, r))
                                    tg.textCell[col, row].options |= CharOptionSet.coSelect;
                                // cfNewExpression marks where each formula begins within the
                                // grid's single chain.
                                tg.textCell[r.left, row].flags |= CharFlagSet.cfNewExpression;
                                result = ScannDown(tg, r.left, r.right, r.top, r.bottom);
                            }
                            else {
                                Error.SetErrorMsg(EN.e144, r.left, r.top, box as MathBox);
                            }
                            if (!result) return result;
                        }

                        // Clears the whole rectangle so that NextFormula moves on to the next
                        // formula.
                        for (i = r.left; i <= r.right; i++)
                            for (j = r.top; j <= r.bottom; j++)
                                bussyMatrix[i, j] = 0;
                    }

                    if (result) {
                        // The grid takes over the finished links; Clear allocates a new array for
                        // the next grid.
                        tg.route = routeList;
                        routeList = null;
                    }

                }             
                box = box.next;
            }

            // result reflects the last formula routed; a grid with no busy cells leaves it as it
            // was.
            return result;
        }
       
        //===========================================================================

        static GridPos FindSlashEnd(TextGrid tg, int col, int row) {
            // For a cell flagged Slash, walks right across the contiguous Slash cells of the
            // fraction bar, clearing their busy marks, flags the last one cfSlashEnd and returns
            // its position. For any other cell it returns the input position. A bar over columns 3
            // to 6 on row 2, started at (3, 2), returns (6, 2).
            GridPos result = new GridPos();
            result.col = col;
            result.row = row;
            if ((tg.textCell[col, row].flags & CharFlagSet.Slash) != 0) {
                while (col <= tg.highCol && (tg.textCell[col, row].flags & CharFlagSet.Slash) != 0) {
                    bussyMatrix[col, row] = 0;
                    col++;
                }
                result.col = col - 1;
                tg.textCell[col - 1, row].flags |= CharFlagSet.cfSlashEnd;
            }
            return result;
        }

        //------------------------------------------------

        static void Connect(TextGrid tg, int aCol, int aRow) {

            // Links the previous route cell to (aCol, aRow) and makes it the new tail, storing
            // positions as ushort. The cell also records its own position and grid.
            routeList[baseGrid.col, baseGrid.row].nextCol = (ushort)aCol;
            routeList[baseGrid.col, baseGrid.row].nextRow = (ushort)aRow;
            baseGrid.col = aCol;
            baseGrid.row = aRow;
            tg.textCell[aCol, aRow].col = aCol;
            tg.textCell[aCol, aRow].row = aRow;
            tg.textCell[aCol, aRow].textGrid = tg;

        }

        //------------------------------------------------

        static bool ScannDown(TextGrid tg, int fromCol, int toCol, int fromRow, int toRow) {
            TChar ch = new TChar();
            int col, row, curRow;
            GridPos r = new GridPos();
            int i, j;
            bool result = true;
            bool isString = false;

            // Walks the columns fromCol..toCol and, in each, appends the first routable character
            // between fromRow and toRow. Stacked constructs are routed in reading order by
            // recursing into sub-rectangles, after which i jumps past the columns they covered.
            curRow = fromRow;
            for (i = fromCol; i <= toCol; i++) {
                // Inside a string every column joins the route, even an empty one, at the row of
                // the last character found. Outside a string an empty column is skipped, unless
                // the cell at curRow is a limit (cfLim), which is connected anyway.
                if (GetDownChar(tg, i, fromRow, toRow, ref ch, ref curRow) || isString) {
                    // With integralParm set, an empty ch ends the scan of this range; that can
                    // only arise in string mode, because a character found by GetDownChar is never
                    // empty.
                    if (!(integralParm && ch.dblChar == 0)) {
                        if (isString || (ch.dblChar != 0 && ((ch.flags & (CharFlagSet.cfRem
                                       | CharFlagSet.cfSqrtLberg | CharFlagSet.cfSqrtLberd)) == 0
                                       || ch.dblChar == 505 || ch.dblChar == 507))
                            ) {
                            Connect(tg, i, curRow);
                            // Quotes toggle string mode; the opening quote itself is connected
                            // before the toggle.
                            if (ch.baseChar == '\"') isString = !isString;

                            // Start of a fraction bar: the bar's first and last columns must have
                            // nothing above or below within the range (else e111), and then the
                            // numerator and denominator are routed over the bar's width. For a bar
                            // over columns 3 to 5 on row 2 the order is (3, 2), numerator,
                            // denominator, (5, 2).
                            if ((ch.flags & CharFlagSet.Slash) != 0
                               && (ch.flags & CharFlagSet.cfSlashEnd) == 0) {
                                if (!TestSpace(tg, i, i, fromRow, curRow - 1)
                                    || !TestSpace(tg, i, i, curRow + 1, toRow)) {
                                    Error.SetErrorMsg(EN.e111, i, curRow, tg.mathBox);
                                    return false;
                                }

                                // Also clears the busy marks of the whole bar.
                                r = FindSlashEnd(tg, i, curRow);
                                if (!TestSpace(tg, r.col, r.col, fromRow, curRow - 1)
                                    || !TestSpace(tg, r.col, r.col, curRow + 1, toRow)) {
                                    Error.SetErrorMsg(EN.e111, r.col, r.row, tg.mathBox);
                                    return false;
                                }
                                result = ScannDown(tg, i, r.col, fromRow, curRow - 1);
                                if (result) result = ScannDown(tg, i, r.col, curRow + 1, toRow);
                                // Resumes after the bar; the loop's i++ moves to the column right
                                // of its end.
                                i = r.col;
                                curRow = r.row;
                                Connect(tg, i, curRow);
                            }

                            // A character with code 244 needs content diagonally right of it both
                            // below (else e126) and above (else e127).
                            if (ch.baseChar == 244) {
                                bussyMatrix[i, curRow - 1] = 0;
                                bussyMatrix[i, curRow + 1] = 0;
                                if (tg.textCell[i + 1, curRow + 1].dblChar == 0) {
                                    Error.SetErrorMsg(EN.e126, i, curRow, tg.mathBox);
                                    return false;
                                }
                                if (tg.textCell[i + 1, curRow - 1].dblChar == 0) {
                                    Error.SetErrorMsg(EN.e127, i, curRow, tg.mathBox);
                                    return false;
                                }
                                // Finds the first empty column after i on the row above, or
                                // highCol + 1.
                                for (col = i + 1; (col <= tg.highCol)
                                    && (tg.textCell[col, curRow - 1].dblChar != 0); col++) ;

                                j = col;
                                for (col = i + 1; (col <= tg.highCol)
                                    && (tg.textCell[col, curRow + 1].dblChar != 0); col++) ;

                                // The sub-ranges run to the larger of the two stops, inclusive.
                                // With i = 4, content above in columns 5 and 6 and below only in
                                // 5, the stops are 7 and 6, so j = 7.
                                j = Math.Max(j, col);
                                // Order: the rows above, the rows below, the base row between i +
                                // 1 and j, then all remaining columns of the range at full height.
                                if (result) result = ScannDown(tg, i + 1, j, fromRow, curRow - 1);
                                if (result) result = ScannDown(tg, i + 1, j, curRow + 1, toRow);
                                if (result) result = ScannDown(tg, i + 1, j, curRow, curRow);
                                if (result) result = ScannDown(tg, j + 1, toCol, fromRow, toRow);

                                // The last recursion handled the remaining columns, so the loop
                                // ends.
                                i = toCol + 1;
                            }

                            // A code 490 cell pairs with the next cell on its row with code 506
                            // (none gives e185). The row above, the row itself and the row below
                            // between them are routed one row at a time, and the scan resumes
                            // after the closing cell.
                            if (ch.dblChar == 490) {
                                for (col = i + 1; (col <= tg.highCol) && (tg.textCell[col, curRow].dblChar != 506)
                                    ; col++) ;
                                if (col > tg.highCol) {
                                    Error.SetErrorMsg(EN.e185, ch.col, ch.row, ch.textGrid.mathBox);
                                    return false;
                                }
                                if (result) result = ScannDown(tg, i + 1, col, curRow - 1, curRow - 1);
                                if (result) result = ScannDown(tg, i + 1, col, curRow, curRow);
                                if (result) result = ScannDown(tg, i + 1, col, curRow + 1, curRow + 1);
                                i = col;
                            }
                        }
                        // Any failed recursion stops the scan; the failing call has already set
                        // the error message.
                        if (!result) return false;
                    }
                    else break;
                }else if ((tg.textCell[i,curRow].flags & CharFlagSet.cfLim) != 0)
                    Connect(tg, i, curRow);
            }
            return result;
        }

        //===============================================================================

        public static bool SeekExpressionRect(TextGrid tg, int aCol, 
            int aRow, ref Rect r) {
            // Grows the expression rectangle by probing again from its left edge on the same row.
            // Then, while the combined height is 2, it probes from the original column on the top
            // row and then on the bottom row, merging each answer with Tools.RectMax. The return
            // value is that of the last probe made, and every probe replaces bussyMatrix.
            if (GetExpressionRect(tg, aCol, aRow, ref r)) {
               
                int col = aCol;
                aCol = r.left;
                Rect r01 = new Rect();
                bool result = GetExpressionRect(tg, aCol, aRow, ref r01);
                r = Tools.RectMax(r, r01);
                if (r.height == 2) {
                    result = GetExpressionRect(tg, col, r.top, ref r);
                    r = Tools.RectMax(r, r01);
                    if (r.height == 2) {
                        result = GetExpressionRect(tg, col, r.bottom, ref r);
                        r = Tools.RectMax(r, r01);
                    }
                }
                return result;
            } else
                return false;
        }

        //-----------------------------------------------------------------

        static bool GetExpressionRect(TextGrid tg, int aCol,
            int aRow, ref Rect r) {

            // Gives GetRect a fresh busy map because the range scans write into it; calling this
            // during MakeRoute would discard the marks of formulas not yet routed.
            bussyMatrix = new byte[tg.colCount, tg.rowCount];
            return GetRect(tg, aCol, aRow, tg.highCol, tg.highRow, ref r);

        }
  
        //-----------------------------------------------------------------

        static bool GetRect(TextGrid tg, int aCol, int aRow, int maxCol,
            int maxRow, ref Rect r) {
            int left = 0, right = 0;
            bool topExtention = false, botExtention = false;
            bool botExtentionBU = false;
            bool Result = false;

            // Start positions outside the grid return false without touching r.
            if (aCol < 0 || aRow < 0 || aCol > maxCol || aRow > maxRow) return false;

            // The start row gives the first column span and tells whether stacked rows continue
            // above or below it.
            Result = GetColRange(tg, aCol, aRow, ref left, ref right, ref topExtention,
                ref botExtention);
            botExtentionBU = botExtention;
            r.left = left;
            r.right = right;
            int radius = 0;
            // Climbs one row at a time while the last scanned row asks for a row above, widening
            // the span. Each GetColRange call resets both flags, so the climb stops at the first
            // row with no upward reason. The probe column stays aCol for every row.
            while (topExtention) {
                radius++;
                if (GetColRange(tg, aCol, aRow - radius, ref left, ref right,
                    ref topExtention, ref botExtention))
                    Result = true;
                r.left = Math.Min(r.left, left);
                r.right = Math.Max(r.right, right);
            }
            r.top = aRow - radius;
            // The upward loop overwrote botExtention, so the start row's own value is restored
            // before descending.
            botExtention = botExtentionBU;
            radius = 0;
            // Example: starting on a numerator row sets botExtention, the Slash row below sets
            // both flags, and the Denominator row sets only topExtention, so the descent stops
            // there and r.bottom = aRow + 2.
            while (botExtention) {
                radius++;
                if (GetColRange(tg, aCol, aRow + radius, ref left, ref right,
                    ref topExtention, ref botExtention))
                    Result = true;
                r.left = Math.Min(r.left, left);
                r.right = Math.Max(r.right, right);
            }
            r.bottom = aRow + radius;

            return Result;
        }

        //-----------------------------------------------

        static bool GetColRange(TextGrid tg, int aCol, int aRow, ref int left,
            ref int right, ref bool topExtention, ref bool botExtention) {
            int BU, i;

            // The left scan resets and then collects the extension flags; the right scan adds to
            // them.
            bool Result = FindLeft(tg, aCol, aRow, ref left, ref topExtention, ref botExtention);

            // When the start cell is ':', the allowed run of empty cells is widened to highCol for
            // the right scan only, and the saved value is then put back.
            BU = Global.freeCols;
            if(tg.textCell[aCol, aRow].baseChar == ':')
                Global.SetFreeCols(tg.highCol, false);
            FindRight(tg, aCol, aRow, ref right, ref topExtention, ref botExtention, ref Result);
            Global.SetFreeCols(BU, true);

            // Every cell of the found span on this row is consumed, empty or not.
            for (i = left; i <= right; i++)
                bussyMatrix[i, aRow] = 0;

            return Result;
        }

        //========================================================================

        static void CheckExtention(TextGrid tg, int aCol, int aRow, int x,
            ref bool topExtention, ref bool botExtention) {

            // Only ever sets the two flags, never clears them, and ignores cells marked cfRem. A
            // root or Slash cell reaches both ways, a root bracket reaches up or down only where
            // that neighbour is cfSqrtRight, a Denominator reaches up and a Numerator down.
            if ((tg.textCell[x, aRow].flags & CharFlagSet.cfSqrt) != 0
                && (tg.textCell[x, aRow].flags & CharFlagSet.cfRem) == 0) {
                topExtention = true;
                botExtention = true;
            }
            else if ((tg.textCell[x, aRow].flags & (CharFlagSet.cfSqrtLberg | CharFlagSet.cfSqrtLberd )) != 0
                && (tg.textCell[x, aRow].flags & CharFlagSet.cfRem) == 0) {
                if (aRow > 0 && ((tg.textCell[x, aRow - 1].flags & CharFlagSet.cfSqrtRight) != 0)
                    && (tg.textCell[x, aRow - 1].flags & CharFlagSet.cfRem) == 0)
                    topExtention = true;
                if ((aRow < tg.highRow) && ((tg.textCell[x, aRow + 1].flags & CharFlagSet.cfSqrtRight) != 0)
                && (tg.textCell[x, aRow + 1].flags & CharFlagSet.cfRem) == 0)
                    botExtention = true;
            }

            if ((tg.textCell[x, aRow].flags & CharFlagSet.Slash) != 0
                && (tg.textCell[x, aRow].flags & CharFlagSet.cfRem) == 0) {
                topExtention = true;
                botExtention = true;
            }
            else {
                if ((tg.textCell[x, aRow].flags & CharFlagSet.Denominator) != 0
                    && (tg.textCell[x, aRow].flags & CharFlagSet.cfRem) == 0)
                    topExtention = true;

                if ((tg.textCell[x, aRow].flags & CharFlagSet.Numerator) != 0
                    && (tg.textCell[x, aRow].flags & CharFlagSet.cfRem) == 0)
                    botExtention = true;
            }

            // For root data, a flag in the calcFlags of both this cell and its neighbour but
            // missing from the relevant drawFlags (the lower cell's going down, this cell's going
            // up) means the root continues across that row boundary.
            if ((tg.rootInfo[x, aRow].long64 != 0)) {
                CalcRootFlagSet fs;

                if (aRow < tg.highRow) {
                    fs = tg.rootInfo[x, aRow].calcFlags & tg.rootInfo[x, aRow + 1].calcFlags;
                    if (((int)fs & (int)tg.rootInfo[x, aRow + 1].drawFlags)
                            != (int)fs) botExtention = true;
                }

                if (aRow > 0) {
                    fs = tg.rootInfo[x, aRow].calcFlags & tg.rootInfo[x, aRow - 1].calcFlags;
                    if (((int)fs & (int)tg.rootInfo[x, aRow].drawFlags)
                            != (int)fs) topExtention = true;
                }
            }
        }

        //----------------------------------------

        static bool FindLeft(TextGrid tg, int aCol, int aRow, ref int left,
            ref bool topExtention, ref bool botExtention) {
            int endeCount = 0;
            int aleft = aCol;
            bool Result = false;

            // Scans left from aCol, keeping the leftmost content cell in aleft. A limit or ':'
            // outside brackets is included and ends the scan; otherwise the scan ends after
            // Global.freeCols empty cells in a row. With freeCols = 2 and content in columns 0, 1
            // and 4, a start at 4 counts columns 3 and 2 and stops, so left = 4. With freeCols at
            // 0 or below the count never matches, so the scan runs to column 0.
            topExtention = false;
            botExtention = false;

            left = aCol;
            while (left >= 0) {
                if (tg.textCell[left, aRow].long64 != 0
                    && (tg.textCell[left, aRow].flags & CharFlagSet.cfRem) == 0) {
                    Result = true;
                    aleft = left;
                    if ((tg.textCell[left, aRow].flags & CharFlagSet.cfLim) != 0
                        && !CheckOpenBracket(tg, left - 1, aRow))
                            break;
                    if (tg.textCell[left, aRow].baseChar == ':' && !CheckOpenBracket(tg, left - 1, aRow))
                        break;
                    endeCount = 0;
                }
                else {
                    endeCount++;
                    if (endeCount == Global.freeCols) {
                        break;
                    }
                }
                // Extension flags come from every visited cell, gap cells included, but not from
                // the cell that ended the scan.
                CheckExtention(tg, aCol, aRow, left, ref topExtention, ref botExtention);
                left--;
            }

            left = Math.Max(aleft, 0);

            return Result;
        }

        //----------------------------------------

        static bool FindRight(TextGrid tg, int aCol, int aRow, ref int right,
            ref bool topExtention, ref bool botExtention, ref bool Result) {
            int endeCount = 0;
            int aright = aCol;
            // Scans right from the column after aCol like FindLeft, but also counts cells with
            // xfReplaceExtent in their root data as content, and treats everything between quotes
            // as content so that spaces in strings do not end the span.
            right = aCol + 1;
            bool isString = false;
            while (right <= tg.highCol) {
                if (((tg.textCell[right, aRow].long64 != 0
                         && (tg.textCell[right, aRow].flags & CharFlagSet.cfRem) == 0)
                    || (tg.rootInfo[right, aRow].extendFlags & ExtendFlagSet.xfReplaceExtent) != 0) 
                      || isString) {
                    Result = true;
                    aright = right;
                    if ((tg.textCell[right, aRow].flags & CharFlagSet.cfLim) != 0
                        && !CheckOpenBracket(tg, right - 1, aRow))
                            break;
                    if (tg.textCell[right, aRow].baseChar == ':') {
                        if (!CheckOpenBracket(tg, right - 1, aRow))
                            break;
                    }
                    else if (tg.textCell[right, aRow].baseChar == '\"') isString = !isString;
                    endeCount = 0;
                }
                else {
                    endeCount++;
                    if (endeCount == Global.freeCols) {
                        break;
                    }
                }
                CheckExtention(tg, aCol, aRow, right, ref topExtention, ref botExtention);
                right++;
            }

            right = Math.Min(aright, tg.highCol);

            // If the span did not end on a limit or ':', the first content cell after a gap of
            // freeCols columns is examined. When it is '=', the scan continues from it
            // recursively, so an equation split by a wide gap still forms one expression; any
            // other cell leaves the span as found.
            if ((tg.textCell[aright,aRow].flags & CharFlagSet.cfLim) == 0 &&
                tg.textCell[aright, aRow].baseChar != ':'){
                    aright = right + Global.freeCols;
                    while (aright <= tg.highCol) {
                        if (tg.textCell[aright, aRow].long64 != 0) {
                            if (tg.textCell[aright, aRow].baseChar == '=') {
                                right = aright;
                                aCol = aright;
                                Result = FindRight(tg, aCol, aRow, ref right, ref topExtention, 
                                    ref botExtention, ref Result);
                            }
                            break;
                        }
                        aright++;
                    }
                }          
            return Result;
        }

        //----------------------------------------

        static bool GetBaseRow(TextGrid tg, int aCol, int fromRow, int toRow, ref int baseRow) {
            int i;
            bool result = false;
            // Looks down column aCol for characters other than root brackets, and the first one
            // gives baseRow. A second one reports e144 and stops the search, but the method still
            // returns true with the first row. No character returns false with baseRow = -1.
            baseRow = -1;
            for (i = fromRow; i <= toRow; i++)
                if (tg.textCell[aCol, i].dblChar != 0
                   && (tg.textCell[aCol, i].flags & (CharFlagSet.cfSqrtLberg | CharFlagSet.cfSqrtLberd)) == 0) {
                    if (baseRow >= 0) {
                        //Error
                        Error.SetErrorMsg(EN.e144, aCol, i, tg.mathBox);
                        break;
                    }
                    baseRow = i;
                    result = true;
                }
            return result;
        }

        //*************************************************************

        static bool CheckRange(TextGrid tg, Rect r) {
            // True only when a selection is active and one stored rectangle matches r exactly on
            // all four edges.
            bool result = false;
            if (Global.rectSelected) {
                int i;

                int rl = selectRect.Length;
                for (i = 0; i < rl; i++) {
                    result = selectRect[i].rect.top == r.top && selectRect[i].rect.bottom == r.bottom
                    && selectRect[i].rect.left == r.left
                    && selectRect[i].rect.right == r.right;
                    if (result) break;
                }
            }
            return result;
        }

        //----------------------------------------

        public static void FreeSelectRect() {

            // Before clearing, a non-empty selection is copied into sliderRect so that
            // RestoreSelectRect can bring it back. The draw sign of every entry is reset and the
            // boxes are repainted. srLen drops to 0 even when there was no selection array.
            if (selectRect != null) {
                if (srLen > 0) {
                    sliderRect = new SelectRect[srLen];
                    selectRect.CopyTo(sliderRect, 0);
                    slideRectSaved = true;
                }
                for (int i = 0; i < selectRect.Length; i++)
                    selectRect[i].index.drawSign = DrawSign.dsNil;

                selectRect = new SelectRect[0];
                Global.rectSelected = false;
                Global.mainForm.RefreshBoxList();
            }
            srLen = 0;
        }

        //================================================

        public static void FreeSliderRect() {
            sliderRect = new SelectRect[0];
            slideRectSaved = false;
        }

        //-----------------------------------------

        static int srLen = 0;
        /// <summary>
        /// Grows selectRect by one slot, copying the first srLen entries; srLen must match the
        /// entries in use, which the selection methods here keep in step.
        /// </summary>
        private static void AppendSelectRectLen() {

            SelectRect[] selectRectBU = new SelectRect[srLen + 1];
            for (int i = 0; i < srLen; i++)
                selectRectBU[i] = selectRect[i];
            srLen++;
            selectRect = selectRectBU;
        }

        //-----------------------------------------

        public static void AddSelectRect(TextGrid tg, Rect r, DrawList idx) {

            // The new entry fills the last slot. Adding a selection discards any saved copy, so an
            // older selection can no longer be restored.
            AppendSelectRectLen();
            selectRect[srLen - 1].rect = r;
            selectRect[srLen - 1].grid = tg;
            selectRect[srLen - 1].index = idx;

            Global.rectSelected = true;
            if(slideRectSaved) FreeSliderRect();
        }

        //------------------------------------------

        public static void AddSelectRect(TextGrid tg, int aCol, int aRow,
           DrawList idx) {
            Rect r = new Rect();
            // Computes the rectangle of the expression at the cell; this replaces bussyMatrix, and
            // its return value is not checked.
            GetExpressionRect(tg, aCol, aRow, ref r);
            AddSelectRect(tg, r, idx);
        }

        //==========================================

        public static void RestoreSelectRect() {
            
            // Needs sliderRect already assigned by FreeSelectRect or FreeSliderRect; the saved
            // copy becomes the selection and the save is discarded.
            selectRect = new SelectRect[sliderRect.Length];
            sliderRect.CopyTo(selectRect, 0);
            srLen = selectRect.Length;
            sliderRect = new SelectRect[0];
            slideRectSaved = false;
            Global.rectSelected = true;
        }

        //=========================================

        public static void DrawRoute(TextGrid tg) {
            int aCol, aRow, bCol, bRow, cCol, cRow;
            Rectangle r1;

            // Draws the route of tg in red on the main panel: a line through the centre of each
            // visited cell and a small square at each, following the links from the head cell (0,
            // 0) until a link points back to (0, 0).
            System.Drawing.Graphics g = Global.mainPanel.CreateGraphics();
            System.Drawing.Pen pen = new System.Drawing.Pen(System.Drawing.Color.Red, 2);

            aCol = 0;
            aRow = 0;
            r1 = tg.mathBox.CellRect(aCol, aRow);
            // Half the size of cell (0, 0) serves as the centre offset for every cell.
            bCol = (r1.Right - r1.Left) / 2;
            bRow = (r1.Bottom - r1.Top) / 2;

            tg.mathBox.Refresh();

            Point p0 = new Point(bCol, bRow);
            Point p1;

            while (tg.route[aCol, aRow].nextCol != 0 || tg.route[aCol, aRow].nextRow != 0) {
                r1 = tg.mathBox.CellRect(aCol, aRow);
                p1 = new Point(r1.Left + bCol, r1.Top + bRow);
                g.DrawLine(pen, p0, p1);
                p0 = p1;

                r1.X = r1.Left + bCol - 2;
                r1.Width = 4;
                r1.Y = r1.Top + bRow;
                r1.Height = 4;

                g.DrawRectangle(pen, r1);
                // aCol is overwritten before nextRow is read, so the current column is kept in
                // cCol.
                cCol = aCol;
                aCol = tg.route[cCol, aRow].nextCol;
                aRow = tg.route[cCol, aRow].nextRow;
            }

            // The loop exits before drawing the last cell, so that cell is drawn here.
            r1 = tg.mathBox.CellRect(aCol, aRow);
            p1 = new Point(r1.Left + bCol, r1.Top + bRow);
            g.DrawLine(pen, p0, p1);

            r1.X = r1.Left + bCol;
            r1.Width = 4;
            r1.Y = r1.Top + bRow;
            r1.Height = 4;

            g.DrawRectangle(pen, r1);
            pen.Dispose();
            g.Dispose();
            tg.mathBox.Refresh();
        }
        

    }
}
