/*
 * Turns the text of every program box into its TChar stream. ScannTextFiles walks Global.boxList
 * and hands each program box to ScannText, which reads the text one character at a time and picks
 * a branch by the current character. Every branch emits its items through Put, PutKeyWord or
 * PutChar, which all write into the static xs, xLen and xBox that ScannText sets for the box at
 * hand. Because of that shared state, boxes are scanned one after another and those three must be
 * set before any item is put. The first failure sets an error through Error.SetErrorMsg and stops
 * the whole run.
 */
using System;
using System.Collections.Generic;

namespace AlraVio
{
    /// <summary>
    /// Reads the text of the program boxes into the TChar streams that the parser reads
    /// (ProgramBox.xString). Every word, number or sign is followed by a cut (';'). A keyword is
    /// one TChar 0xFF that carries its SymbolIdent; a comparison is a keyword too, and so is the
    /// '=' of a condition, while the '=' of an assignment stays a sign. Every TChar is marked
    /// InPrg and holds its position in the text in col, which the parser takes for error
    /// positions in the program box.
    /// </summary>
    public static class TextTools
    {
        /// <summary>
        /// Lookups use the lower-cased word, so keywords match in any case; "define" and "declare"
        /// give the same symbol, and Dictionary.Add throws on a word added twice, which would fail
        /// the class's static initialisation.
        /// </summary>
        private static Dictionary<string, SymbolIdent> keyWords = InitKeyWords();

        /// <summary>
        /// Target array, next free index and owning box of the scan in progress; ScannText sets
        /// them, and NewChar and PutChar read them.
        /// </summary>
        private static TChar[] xs;
        private static int xLen;
        private static ProgramBox xBox;

        private static Dictionary<string, SymbolIdent> InitKeyWords()
        {
            Dictionary<string, SymbolIdent> kw = new Dictionary<string, SymbolIdent>();

            kw.Add("program", SymbolIdent.siProgram);
            kw.Add("uses", SymbolIdent.siUses);
            kw.Add("define", SymbolIdent.Define);
            kw.Add("declare", SymbolIdent.Define);
            kw.Add("forward", SymbolIdent.siForward);
            kw.Add("function", SymbolIdent.siFunction);
            kw.Add("result", SymbolIdent.siResult);
            kw.Add("end", SymbolIdent.siEnd);
            kw.Add("let", SymbolIdent.siLet);
            kw.Add("next", SymbolIdent.siNext);
            kw.Add("if", SymbolIdent.siIf);
            kw.Add("then", SymbolIdent.siThen);
            kw.Add("else", SymbolIdent.siElse);
            kw.Add("elseif", SymbolIdent.siElseIf);
            kw.Add("while", SymbolIdent.siWhile);
            kw.Add("do", SymbolIdent.Do);
            kw.Add("call", SymbolIdent.Call);
            kw.Add("input", SymbolIdent.siInput);
            kw.Add("menu", SymbolIdent.siMenu);
            kw.Add("display", SymbolIdent.Display);
            kw.Add("watch", SymbolIdent.siWatch);
            kw.Add("trace", SymbolIdent.siTrace);
            kw.Add("break", SymbolIdent.Break);
            return kw;
        }

        /// <summary>
        /// Returns false at the first program box that fails: the boxes before it already hold
        /// their new streams, and the boxes after it keep their old ones.
        /// </summary>
        public static bool ScannTextFiles()
        {
            for (Box bx = Global.boxList; bx != null; bx = bx.next)
            {
                if (bx.boxType == BoxType.Program)
                {
                    if (!ScannText((ProgramBox)bx))
                        return false;
                }
            }
            return true;
        }

        private static bool ScannText(ProgramBox pb)
        {
            string s = pb.ed.Text;
            // statement is the last statement-opening keyword on the current line, and assigned
            // tells whether that statement has had its assignment '='; together they decide how an
            // '=' is read.
            SymbolIdent si, statement = SymbolIdent.siNull;
            bool assigned = false;
            int i = 0, j;

            xs = pb.xString;
            xLen = 0;
            xBox = pb;
            // Clearing leaves every slot past the new end null, so nothing from an earlier, longer
            // scan remains behind the stream.
            Array.Clear(xs, 0, xs.Length);

            while (i < s.Length)
            {
                char c = s[i];

                if (c == '\n')
                {
                    // A line break is an item of its own and ends the statement, so an '=' on the
                    // next line is judged afresh.
                    if (!Put("\n", i)) return false;
                    statement = SymbolIdent.siNull;
                    i++;
                }
                else if (c <= ' ')
                {
                    // Space, tab, '\r' and every other character up to ' ' only separate items, so
                    // "\r\n" yields a single line item.
                    i++;
                }
                else if (c == '/' && i + 1 < s.Length && s[i + 1] == '/')
                {
                    // A line comment leaves one siRem keyword and skips its text up to, but not
                    // including, the '\n', which the next pass emits as usual.
                    if (!PutKeyWord(SymbolIdent.siRem, i)) return false;
                    while (i < s.Length && s[i] != '\n') i++;
                }
                else if (c == '/' && i + 1 < s.Length && s[i + 1] == '*')
                {
                    j = s.IndexOf("*/", i + 2);
                    if (j < 0) j = s.Length;
                    for (; i < j; i++)
                    {
                        if (s[i] == '\n' && !Put("\n", i)) return false;
                    }
                    i = Math.Min(j + 2, s.Length);
                }
                else if (IsLetter(c))
                {
                    // A name starts with an ASCII letter or '_' and goes on with letters, digits
                    // and '_'; other letters reach the error branch.
                    for (j = i + 1; j < s.Length && (IsLetter(s[j]) || (s[j] >= '0' && s[j] <= '9')); j++) ;
                    string w = s.Substring(i, j - i);
                    // The word is looked up in lower case, but a non-keyword is put with its own
                    // case.
                    if (keyWords.TryGetValue(w.ToLower(), out si))
                    {
                        if (!PutKeyWord(si, i)) return false;
                        // then, do, else and end keep the current statement; in "if a = b then c =
                        // d" both '=' become siEqual keywords because statement is still siIf.
                        if (si != SymbolIdent.siThen && si != SymbolIdent.Do && si != SymbolIdent.siElse && si != SymbolIdent.siEnd)
                        {
                            statement = si;
                            assigned = false;
                        }
                    }
                    else
                    {
                        // "program name": a term reaches the box's functions as name.function(...)
                        if (statement == SymbolIdent.siProgram) pb.spaceName = w;
                        if (!Put(w, i)) return false;
                    }
                    i = j;
                }
                else if ((c >= '0' && c <= '9') || (c == '.' && i + 1 < s.Length && s[i + 1] >= '0' && s[i + 1] <= '9'))
                {
                    // A number is digits and dots and stops before a dot that another dot follows,
                    // so "1..5" gives "1", the range item and "5"; ".5" starts a number too.
                    for (j = i + 1; j < s.Length && ((s[j] >= '0' && s[j] <= '9') || (s[j] == '.' && !(j + 1 < s.Length && s[j + 1] == '.'))); j++) ;
                    if (!Put(s.Substring(i, j - i), i)) return false;
                    i = j;
                }
                else if (c == '"')
                {
                    // the text of a string runs up to the next cut, the closing quote is dropped
                    j = s.IndexOf('"', i + 1);
                    // Without a closing quote the text runs to the end; a line break inside quotes
                    // becomes part of the text item and does not end the statement.
                    if (j < 0) j = s.Length;
                    // The quote item sits at i and the text at i + 1; for "" Put gets an empty
                    // word and emits only a cut.
                    if (!Put("\"", i) || !Put(s.Substring(i + 1, j - i - 1), i + 1)) return false;
                    i = Math.Min(j + 1, s.Length);
                }
                else if (c == '<' || c == '>' || c == '!')
                {
                    char d = i + 1 < s.Length ? s[i + 1] : ' ';
                    if (c == '<' && d == '=') si = SymbolIdent.siLessEqual;
                    else if (c == '>' && d == '=') si = SymbolIdent.siGreaterEqual;
                    else if ((c == '<' && d == '>') || (c == '!' && d == '=')) si = SymbolIdent.siNotEqual;
                    else if (c == '<') si = SymbolIdent.siLess;
                    else if (c == '>') si = SymbolIdent.siGreater;
                    else si = SymbolIdent.siNull;

                    // A '!' that no '=' follows is put as a sign, not a keyword.
                    if (si == SymbolIdent.siNull)
                    {
                        if (!Put("!", i)) return false;
                        i++;
                    }
                    else
                    {
                        if (!PutKeyWord(si, i)) return false;
                        // "<=", ">=", "!=" and "<>" take two characters; '<' or '>' alone takes
                        // one.
                        i += (d == '=' || (c == '<' && d == '>')) ? 2 : 1;
                    }
                }
                else if (c == '=')
                {
                    // Only the first '=' of a let, next, result or define statement is an
                    // assignment sign; in "let a = b = c" the second '=' becomes the siEqual
                    // keyword.
                    if (!assigned && (statement == SymbolIdent.siLet || statement == SymbolIdent.siNext ||
                        statement == SymbolIdent.siResult || statement == SymbolIdent.Define))
                    {
                        assigned = true;
                        if (!Put("=", i)) return false;
                    }
                    else if (!PutKeyWord(SymbolIdent.siEqual, i)) return false;
                    i++;
                }
                else if (c == '.' && i + 1 < s.Length && s[i + 1] == '.')
                {
                    if (!Put("\u00bc", i)) return false;      // range: 0xBC is the parser's DotPair
                    i += 2;
                }
                else if (c == ';')
                {
                    // ';' becomes a ',' flagged Semicolon, so the parser reads it where a comma
                    // goes yet can tell it apart; its cut takes the same position.
                    TChar t = NewChar(',', i);
                    t.flags |= CharFlagSet.Semicolon;       // 0x42C, the semicolon of a field
                    if (!PutChar(t) || !PutChar(NewChar(Scanner.cut, i))) return false;
                    i++;
                }
                else if ("+-*/^&|()[]{},':.".IndexOf(c) >= 0)
                {
                    if (!Put(c.ToString(), i)) return false;
                    i++;
                }
                else
                {
                    // Any other character, such as '#', '%' or a non-ASCII letter, sets error e102
                    // at its position and ends the scan.
                    Error.SetErrorMsg(EN.e102, i, 0, pb);
                    return false;
                }
            }
            // The closing line item is put at s.Length even when the text already ends with a
            // newline; an empty text yields just this item.
            return Put("\n", s.Length);
        }

        private static bool IsLetter(char c)
        {
            return (c >= 'A' && c <= 'Z') || (c >= 'a' && c <= 'z') || c == '_';
        }

        /// <summary>
        /// row stays 0; the position in the text lives in col alone.
        /// </summary>
        private static TChar NewChar(char c, int pos)
        {
            TChar t = new TChar();

            t.baseChar = c;
            t.flags = CharFlagSet.InPrg;
            t.col = pos;
            t.row = 0;
            t.programBox = xBox;
            return t;
        }

        /// <summary>
        /// Once the array is full, reports e503 at the item's column and returns false; an array of
        /// length 10 takes at most 9 items, so its last slot stays null.
        /// </summary>
        private static bool PutChar(TChar t)
        {
            // the last place stays empty: it ends the stream
            if (xLen >= xs.Length - 1)
            {
                Error.SetErrorMsg(EN.e503, t.col, 0, xBox);
                return false;
            }
            xs[xLen] = t;
            xLen++;
            return true;
        }

        /// <summary>
        /// Each character takes position pos + k and the cut pos + w.Length, so Put("abc", 5) puts
        /// a, b, c at 5, 6, 7 and the cut at 8. On overflow, the items already put stay in xs.
        /// </summary>
        private static bool Put(string w, int pos)
        {
            for (int k = 0; k < w.Length; k++)
            {
                if (!PutChar(NewChar(w[k], pos + k))) return false;
            }
            return PutChar(NewChar(Scanner.cut, pos + w.Length));
        }

        /// <summary>
        /// The cut of a keyword takes the keyword's own position, not the next one.
        /// </summary>
        private static bool PutKeyWord(SymbolIdent si, int pos)
        {
            TChar t = NewChar((char)0xFF, pos);

            t.symbol = si;
            return PutChar(t) && PutChar(NewChar(Scanner.cut, pos));
        }
    }
}
