/*
 * Keeps one static copy of a rectangular block of grid cells and moves text between a TextGrid and
 * the system clipboard. MathCopy stores the selected cells through Store and puts a plain-text
 * rendering on the clipboard, remembering it in clipString. MathPaste compares the clipboard text
 * with clipString. On a match with a block stored, PasteInternText writes the stored cells back
 * with their flags; otherwise the text is typed in character by character. MathCut copies, then
 * clears the selection.
 */
using System;
using System.Windows;
using System.Windows.Forms;

namespace AlraVio
{
    public static class CrabClipboard
    {
        /// <summary>
        /// Indexed [column offset, row offset]; its size lives in arrayWidth and arrayHeight, which
        /// Init zeroes without releasing the array.
        /// </summary>
        static TChar[,] cbText;
        static bool _IsValid;
        static int arrayWidth;
        static int arrayHeight;
        static string clipString;

        public static bool IsValid { get { return _IsValid; } }

        /// <summary>
        /// Resets each stored cell to a default TChar, then Init zeroes the size; with nothing
        /// stored the size is zero and the loops do nothing.
        /// </summary>
        public static void Clear()
        {
            for (int col = 0; col < arrayWidth; col++)
                for (int row = 0; row < arrayHeight; row++)
                    cbText[col, row] = new TChar();
            Init();
        }

        public static void Init()
        {
            arrayWidth = 0;
            arrayHeight = 0;
            _IsValid = false;
        }

        /// <summary>
        /// Works in two passes from the top-left (aCol, aRow). The first appends rows or columns
        /// where the block passes the grid's edge, and aborts with a status message and a beep,
        /// writing nothing, if any target cell holds a character or a root base. The second writes
        /// each non-virtual cell with the InsertMode setting switched off.
        /// </summary>
        public static void PasteInternText(TextGrid tg, int aCol, int aRow)
        {
            int charOut = 0;
            int row = 0;
            int col = 0;
            bool changed = false;

            for (int j = 0; j < arrayHeight; j++)
            {
                row = aRow + j;
                for (int i = 0; i < arrayWidth; i++)
                {
                    col = aCol + i;
                    if (row > tg.highRow)
                        tg.AppendRow();
                    if (col > tg.highCol)
                        tg.AppendCol();
                    if ((tg.textCell[col, row].dblChar != 0) || (tg.rootInfo[col, row].rootBase != 0))
                    {
                        MainWindow.statusText = "Not enough space for paste operation";
                        Console.Beep();
                        return;
                    }
                }
            }

            ResetCharModes(tg);       

            bool oldInsert = AlraVio.Properties.Settings.Default.InsertMode;
            AlraVio.Properties.Settings.Default.InsertMode = false;

            for (int j = 0; j < arrayHeight; j++)
            {
                row = aRow + j;
                for (int i = 0; i < arrayWidth; i++)
                {
                    col = aCol + i;
                    if ((cbText[i, j].flags & CharFlagSet.cfVirtual) == 0)
                    {
                        if ((cbText[i, j].flags & CharFlagSet.cfSuperBracket) != 0)
                        {
                            // Bracket pieces need the stored cells directly above and below, so
                            // they are written only for j from 1 to arrayHeight - 2; with
                            // arrayHeight 3 only j = 1 qualifies.
                            if (j >= 1 && j <= (arrayHeight - 2))
                            {
                                if (tg.InitBracket(cbText[i, j - 1].baseChar, cbText[i, j].baseChar, cbText[i, j + 1].baseChar, col, row))
                                    changed = true;
                            }
                        }
                        else if ((cbText[i, j].flags & CharFlagSet.Slash) != 0)
                        {
                            if (tg.WriteSlash(col, row, ref charOut, true) == true)
                                changed = true;
                        }
                        else if ((cbText[i, j].baseChar == '\u00F4'))
                        {
                            if (j >= 1 && j <= (arrayHeight - 2))
                            {
                                if (tg.InitBracket(cbText[i, j - 1].baseChar, cbText[i, j].baseChar, cbText[i, j + 1].baseChar, col, row))
                                    changed = true;
                            }
                        }
                        else
                        {
                            // This assignment changes the stored element in place, so a later
                            // paste of the same block sees '\0' as well.
                            if (cbText[i, j].baseChar == ' ')
                                cbText[i, j].baseChar = '\0';
                            if (tg.InitChar(cbText[i, j].baseChar, col, row, out charOut, true))
                                changed = true;
                        }
                        // After a reported change, the stored flags except cfNewExpression are
                        // ORed into the target cell's own flags.
                        if (changed)
                            tg.textCell[col, row].flags = (cbText[i, j].flags & ~CharFlagSet.cfNewExpression) | tg.textCell[col, row].flags;
                    }
                }
            }

            AlraVio.Properties.Settings.Default.InsertMode = oldInsert;
        }

        /// <summary>
        /// Undo recording is off while pasting at the cursor. One page snapshot is stored
        /// afterwards and the grid is repainted, even when the clipboard held no text.
        /// </summary>
        public static void MathPaste(TextGrid tg, int aCol, int aRow)
        {
            string clipString2 = "";
            int aColSav, aRowSav;
            int charOut;

            Undo.disabled = true;
            if (System.Windows.Clipboard.ContainsText())
            {
                clipString2 = System.Windows.Clipboard.GetText();
                if (clipString2 != clipString)
                {
                    aColSav = tg.actCol;
                    aRowSav = tg.actRow;
                    for (int i = 0; i < clipString2.Length; i++)
                    {
                        // A newline returns to the starting column one row down and appends a row
                        // past highRow, while '\r' is skipped. So "ab\r\ncd" pasted at column 5,
                        // row 2 puts "cd" at column 5, row 3.
                        if (clipString2[i] == '\n')
                        {
                            tg.actCol = aColSav;
                            aRowSav++;
                            tg.actRow = aRowSav;
                            if (tg.actRow > tg.highRow)
                                tg.AppendRow();
                        }
                        else if (clipString2[i] == '\r')
                        {
                            continue;
                        }
                        else if (clipString2[i] == ' ')
                        {
                            // Spaces become '\0', mirroring MathCopy, which renders '\0' as a
                            // space.
                            tg.InitChar('\0', tg.actCol, tg.actRow, out charOut, true);
                            tg.IncCursor();
                        }
                        else
                        {
                            tg.InitChar(clipString2[i], tg.actCol, tg.actRow, out charOut, true);
                            tg.IncCursor();
                        }
                    }
                }
                else
                {
                    // The clipboard text equals the last copy made here, so the stored cells, with
                    // their flags, are pasted instead.
                    if (IsValid)
                    {
                        PasteInternText(tg, tg.actCol, tg.actRow);
                        tg.mathBox.Refresh();
                    }
                }
            }
            Undo.disabled = false;
            Undo.StorePage();

            tg.ExecRepaint();
        }

        /// <summary>
        /// Calls the MainWindow subscript and superscript handlers, with null arguments, for
        /// whichever of those modes is on before cells are written.
        /// </summary>
        static void ResetCharModes(TextGrid tg)
        {
            //subscripts and superscripts are special
            if (tg.mathBox.subMode == true)
                MainWindow.SetSubScript(null, null);
            if (tg.mathBox.superMode == true)
                MainWindow.SetSuperScrip(null, null);
        }

        /// <summary>
        /// Copies the selection's width × height cells from its top-left into a new cbText. TChar
        /// is a struct, so cell values are copied and later writes to the grid's cells leave the
        /// block unchanged.
        /// </summary>
        public static void Store(TextGrid tg, Rect selection)
        {
            arrayWidth = selection.width;
            arrayHeight = selection.height;
            cbText = new TChar[arrayWidth, arrayHeight];
            int col = selection.left;
            int row;
            for (int i = 0; i < arrayWidth; i++)
            {
                row = selection.top;
                for (int j = 0; j < arrayHeight; j++)
                {
                    cbText[i, j] = tg.textCell[col, row];
                    row++;
                }
                col++;
            }
            _IsValid = true;
        }

        /// <summary>
        /// Does nothing without a selection. Each cell gives one character: a baseChar below ' ' or
        /// above (char)128 becomes a space. Rows are joined by "\r\n" with none trailing, so a 3×2
        /// selection holding 'a', 'b', '\0' over "cde" yields "ab \r\ncde".
        /// </summary>
        public static void MathCopy(TextGrid tg, Rect selection)
        {
            if (!tg.selected)
                return;

            Store(tg, selection);

            String clipString2 = "";

            for (int row = selection.top; row <= selection.bottom; row++)
            {
                for (int col = selection.left; col <= selection.right; col++)
                {
                    if ((tg.textCell[col, row].baseChar < ' ') || (tg.textCell[col, row].baseChar > (char)128))
                    {
                        clipString2 += " ";
                    }
                    else
                    {
                        clipString2 += tg.textCell[col, row].baseChar.ToString();
                    }
                }
                if (row < selection.bottom)
                {
                    clipString2 += "\r\n";
                }
            }
            System.Windows.Clipboard.SetText(clipString2);
            clipString = clipString2;
        }

        public static void MathCut(TextGrid tg, Rect selection)
        {
            if (!tg.selected)
                return;
            MathCopy(tg, selection);
            MathDeleteSelection(tg, selection);
        }

        public static void MathDeleteSelection(TextGrid tg)
        {
            if (!tg.selected)
                return;

            MathDeleteSelection(tg, tg.selectRect);
        }

        /// <summary>
        /// Deletes by backspacing. For each row the cursor starts just right of the selection and
        /// FastBackSpace runs once per column, skipping cells past highCol or highRow. Afterwards
        /// the cursor is clamped back into the grid.
        /// </summary>
        public static void XXMathDeleteSelection(TextGrid tg, Rect selection)
        {
            if (!tg.selected)
                return;

            bool saveInsert = Mode.InsertMode;
            bool highColExtended = false;

            Undo.StorePage();
            Mode.InsertMode = false;

            if (selection.right == tg.highCol)
            {
                tg.AppendCol();
                highColExtended = true;
            }

            for (int j = selection.top; j <= selection.bottom; j++)
            {
                tg.actRow = j;
                tg.actCol = selection.right + 1;
                for (int i = selection.right; i >= selection.left; i--)
                {
                    if ((i <= tg.highCol) && (j <= tg.highRow))
                        tg.FastBackSpace();
                }
            }
            tg.actCol = selection.right;
            if (highColExtended)
            {
                tg.actCol = Math.Min(tg.actCol, tg.highCol - 1);
                tg.CutLastCol();
            }

            tg.actCol = Math.Min(tg.actCol, tg.highCol);
            tg.actRow = Math.Min(tg.actRow, tg.highRow);
            Mode.InsertMode = saveInsert;
               
            tg.mathBox.Refresh();
        }

        /// <summary>
        /// Clears the rectangle by writing '\0' into each cell via InitChar with InsertMode off;
        /// the page is stored for undo before any change.
        /// </summary>
        public static void MathDeleteSelection(TextGrid tg, Rect selection)
        {
            if (!tg.selected)
                return;

            bool saveInsert = Mode.InsertMode;
            bool highColExtended = false;
            int charOut;
            int row;
            int col;

            Undo.StorePage();
            Mode.InsertMode = false;

            // A selection ending at highCol gets a spare column appended, which is cut again after
            // clearing once actCol is moved left of it.
            if (selection.right == tg.highCol)
            {
                tg.AppendCol();
                highColExtended = true;
            }

            for (row = selection.top; row <= selection.bottom; row++)
            {             
                for (col = selection.left; col <= selection.right; col++)
                {
                    tg.InitChar('\0', col, row, out charOut, false);
                }
            }

            if (highColExtended == true)
            {
                tg.actCol = Math.Min(tg.actCol, tg.highCol - 1);
                tg.CutLastCol();
            }
            
            Mode.InsertMode = saveInsert;
            tg.mathBox.Refresh();
        }
    }
}
