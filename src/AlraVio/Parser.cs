/*
 * Builds token lists from scanned character streams. Each program box's character array goes into
 * a new MathList of its own, and the main form's scanner stream goes into ListTools.gridList after
 * slider, microphone and database-table names have been added there as terms. ExecParser drives
 * the run and RunLoop does the work, reading one ';'-separated chunk at a time through ReadStream
 * and dispatching on the chunk's first character code and the current ParseState. Statement-level
 * tokens become terms (AddNewTerm, AddKeyWord), and what follows them becomes a chain of items
 * under the current term (AddItem and its wrappers). All handlers share the read position
 * strIndex, the current term and item, and a set of mode flags; operatorMode alternates between
 * operand and operator positions under TestOperator, block keywords are balanced through the end
 * counter in KWTools, and function definitions move the current list into a child list until they
 * are closed.
 */
namespace AlraVio
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Printing;
    using System.Timers;
    using System.Windows.Controls;

    /// <summary>
    /// Keeps all parse state in fields rather than locals, so a nested RunLoop started by a keyword
    /// handler continues with the term, item and flags its caller left, and ExecParser has to reset
    /// them before each new stream.
    /// </summary>
    internal class Parser
    {
        /// <summary>
        /// Read position in the character array being parsed. ReadStream, GetTokenName, RemHandler,
        /// UsesHandler and AddString move it forward, Preview only reads from it, and ExecParser
        /// sets it to 0 before each stream.
        /// </summary>
        private int strIndex;
        /// <summary>
        /// Term that new items are attached to. AddKeyWord, AddNewTerm and ReadFunctionHead replace
        /// it, and the define, forward and function handlers rename and retype it in place.
        /// </summary>
        private Token aTerm;
        /// <summary>
        /// Last item added under aTerm, or null when the term has no items yet. A null value makes
        /// AddItem start a new chain, and it makes TestOperator let a leading '+' or '-' be added
        /// as an operator instead of turning it into a sign.
        /// </summary>
        private Token aItem;
        /// <summary>
        /// Sentinel term set after a function head or after a closing end, so that BracketHandle
        /// can tell that no real term is open.
        /// </summary>
        private Token tkDummy = new Token();

        /// <summary>
        /// Where the current statement stands: psNewTerm waits for a new term, psFirstItem follows
        /// a term name or keyword, psNextItem follows the first '=', and psResult follows a second
        /// '=' that marks the term for display, after which any further chunk is an error.
        /// </summary>
        private ParseState state;

        /// <summary>
        /// True when the next chunk must be an operator and false when it must be an operand.
        /// TestOperator checks it against each added token and flips it, and several handlers set
        /// it directly where a keyword or bracket changes what may follow.
        /// </summary>
        private bool operatorMode;
        /// <summary>
        /// Set by TestOperator when a '-' arrives where an operand is expected and an item already
        /// exists. AddValue and AddIdentifier read it to negate the next operand before
        /// TestOperator clears it again.
        /// </summary>
        private bool sign;
        /// <summary>
        /// True while ExecParser parses program boxes. Error positions then use the character's
        /// longHigh offset and its program box instead of its col, row and text grid.
        /// </summary>
        private bool textMode;
        /// <summary>
        /// Set by the program keyword and cleared by ResetPreferences. In program mode a statement
        /// can't start with a plain name (AddNewTerm reports e204), AddIdentifier looks names up,
        /// and '=' can become an assignment.
        /// </summary>
        private bool progMode;
        /// <summary>
        /// Set by MathFunctionDefinition so that the '=' after the added result term counts as an
        /// assignment even though progMode is off; the first assignment clears it.
        /// </summary>
        private bool funcMode;
        /// <summary>
        /// Tells RunLoop to return at the next line-feed chunk. Keyword handlers set it before
        /// starting a nested RunLoop, so that call parses only the rest of the keyword's line and
        /// then gives control back.
        /// </summary>
        private bool exitLoop;
        /// <summary>
        /// True between an if or elseif and its then; a then without it is error e455.
        /// </summary>
        private bool thenExpect;
        /// <summary>
        /// True between a while and its do; a do without it is error e457.
        /// </summary>
        private bool whileExpect;
        /// <summary>
        /// Set when '.' follows an item that names a box. The next identifier then skips the
        /// keyword table and the name lookup, becomes a function item in program mode, and clears
        /// the flag.
        /// </summary>
        private bool nameCheckDisabled;
        /// <summary>
        /// True after a '[' that qualifies a name, until the next ']'. An apostrophe is accepted
        /// only while it is set.
        /// </summary>
        private bool arrayQualifier;
        /// <summary>
        /// Set by the DotPair operator and cleared by ',', ']' and the semicolon operator. While it
        /// is set, RunLoop adds ':' as a Colon operator instead of ending the term.
        /// </summary>
        private bool rangeDefActiv;
        /// <summary>
        /// Set by MathFunctionDefinition. The next term-ending ':' moves the list back from the
        /// function's child list to its parent and clears this flag.
        /// </summary>
        private bool funcDefActiv;

        /// <summary>
        /// Copies the next chunk of xStr, starting at strIndex, into tt. Leading ';' separators are
        /// skipped, then characters are copied up to the next ';' or a character whose dblChar is
        /// 0, and tt is terminated with a default TChar. Returns the chunk length, which is 0 at
        /// the end of the stream. strIndex is left on the stopping character, so the next call
        /// skips it. xStr must contain such a stop character before its end, because xStr is
        /// indexed without a length check.
        /// </summary>
        private int ReadStream(TChar[] xStr, ref TChar[] tt)
        {
            int count = 0;

            while (xStr[strIndex].baseChar == ';')
                strIndex++;

            while (xStr[strIndex].baseChar != ';' &&
                xStr[strIndex].dblChar != 0)
            {
                // Grows tt one slot early so the terminator written after the loop still fits. tt
                // is passed by reference, so callers keep the larger array.
                if (count + 1 >= tt.Length)
                { 
                    // The new size adds the old length capped at 4096, so 128 becomes 256 and 8192
                    // becomes 12288.
                    TChar[] tx = new TChar[tt.Length + 
                        Math.Min(tt.Length, 0x1000)];

                    for (int n = 0; n < tt.Length; n++)
                        tx[n] = tt[n];

                    tt = tx;

                    if (count >= tt.Length)
                        return -1;
                }

                tt[count] = xStr[strIndex];
                strIndex++;
                count++;
            }

            // Terminates the chunk after its last copied character; the returned count doesn't
            // include it.
            tt[count] = new TChar();
            return count;
        }

        /// <summary>
        /// Accepts only ASCII letters and '_', so names read by GetTokenName can't start with a
        /// digit or a non-ASCII letter.
        /// </summary>
        public bool IsNameStartLetter(char ch)
        {
            return ((ch >= 'A' && ch <= 'Z') ||
                (ch >= 'a' && ch <= 'z') || ch == '_');
        }

        /// <summary>
        /// Adds the ASCII digits for every position after the first, so 'x1_b' is read whole.
        /// </summary>
        public bool IsNameLetter(char ch)
        {
            return (IsNameStartLetter(ch) || ch >= '0' && 
                ch <= '9');
        }

        /// <summary>
        /// Reads an identifier directly from xStr, one character at a time rather than by chunk.
        /// After skipping ';' separators, a first letter or '_' followed by letters, digits and '_'
        /// is joined into name. If no name starts there, it returns false with name empty and
        /// strIndex on the first non-separator. On success strIndex is left just after the name,
        /// which callers use to locate it; for example 'abc' starting at 10 leaves strIndex at 13.
        /// </summary>
        public bool GetTokenName(TChar[] xStr, ref string name)
        { 
            while (strIndex < xStr.Length)
            {
                if (xStr[strIndex].baseChar == ';')
                    strIndex++;
                else
                   break;
            }
                    
            name = "";

            if (IsNameStartLetter(xStr[strIndex].baseChar))
            {
                name = xStr[strIndex].baseChar.ToString();
                strIndex++;

                while (IsNameLetter(xStr[strIndex].baseChar))
                {
                    name += xStr[strIndex].baseChar.ToString();
                    strIndex++;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the parameter list after a function name into the function's child list. The next
        /// chunk must be '('; after it, each chunk that starts with a name letter becomes a
        /// parameter term, ',' chunks are skipped, and ')' ends the list. Any other chunk is error
        /// e208, and a missing '(' is error e119 at the position where reading began. The loop also
        /// stops on an error or at the end of the stream. The return value is false when an error
        /// was reported here.
        /// </summary>
        private bool ReadFunctionHead(ref TChar[] src, MathList list,
            bool prog)
        {
            TChar[] dx = new TChar[128];
            int apos = strIndex;
            Token tk;
            bool bresult = true;

            bresult = ReadStream(src, ref dx) > 0;

            if (dx[0].baseChar == '(')
            {
                while (!Error.IsError() && ReadStream(src, ref dx) > 0)
                {
                    if (dx[0].baseChar == ')')
                        break;
                    else if (IsNameStartLetter(dx[0].baseChar))
                    {
                        // Each parameter becomes the current term with state psFirstItem, so after
                        // the head the last parameter is aTerm until the caller replaces it.
                        tk = list.AddTerm(list.box);
                        ListTools.SetTokenName(dx, tk);

                        tk.id = SymbolIdent.Variable;

                        aTerm = tk;
                        aItem = null;
                        state = ParseState.psFirstItem;
                        SetTextPosition(ref aTerm, dx[0]);

                        tk.typ = SymbolType.stParameter;
                    }
                    else if (dx[0].baseChar == ',')
                    {
                        continue;
                    }
                    else
                    {
                        // Program text reports the single offset in longHigh; grid text reports
                        // column and row in the text grid's math box.
                        if (prog)
                        {
                            Error.SetErrorMsg(EN.e208, dx[0].longHigh, 0,
                                 (Box)dx[0].programBox);

                            bresult = false;
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e208, dx[0].col,
                                 dx[0].row, dx[0].textGrid.mathBox);

                            bresult = false;
                        }
                    }
                }
            }
            else
            {
                Error.SetErrorMsg(EN.e119, src[apos].longHigh, 0,
                     (Box)src[apos].programBox);

                bresult = false;
            }

            return bresult;
        }

        /// <summary>
        /// Turns the current keyword or term into a function that owns a new child list, and
        /// switches list to that child so that later terms go into the function body. In program
        /// mode, the function is first registered with KWTools at the term's column and its name is
        /// read from src; in grid mode the term's existing name is kept. Returns false only when
        /// that registration fails or no name can be read; problems in the parameter list reach
        /// callers through Error.
        /// </summary>
        public bool FunctionHandler(ref TChar[] src, ref MathList list,
            bool prog)
        {
            string name = "";
            Token tk;
            bool Result = true;

            if (prog)
            {
                if (!KWTools.IncFirstEnd(aTerm.col,
                    (ProgramBox)aTerm.box))
                    return false;

                Result = GetTokenName(src, ref name);
            }

            if (Result)
            {
                if (prog)
                    tk = list.SearchToken(name);
                else
                    tk = null;

                // A matching forward declaration doesn't count as a duplicate. It is linked to
                // this definition through its reference, and the definition goes ahead.
                if (tk != null && tk.id == SymbolIdent.siForward)
                {
                    tk.reference = aTerm;
                    tk = null;
                }

                if (tk == null)
                {
                    if (prog)
                        aTerm.name = name;

                    aTerm.id = SymbolIdent.siFunction;
                    aTerm.typ = SymbolType.stFunction;
                    // The child list points back to its parent, which EndHandler and RunLoop's ':'
                    // handling use to return to the outer list.
                    aTerm.child = new MathList(list.box);
                    aTerm.child.parent = list;
                    list = aTerm.child;
                    // With tkDummy as the current term, nothing is attached to the function term
                    // itself; ReadFunctionHead adds the parameters to the new list.
                    aTerm = tkDummy;
                    aItem = null;
                    operatorMode = false;

                    ReadFunctionHead(ref src, list, prog);
                }
                else
                {
                    // GetTokenName left strIndex just after the name, so subtracting the name's
                    // length points at its first character. For example, a name 'f' read at 5
                    // leaves strIndex at 6, and the error is reported at 5.
                    Error.SetErrorMsg(EN.e470, src[strIndex - name.Length].longHigh,
                        0, (Box)src[strIndex - name.Length].programBox);
                }
            }
            else
            {
                // name is still empty here, so both indexes point at the character where no name
                // could start.
                Error.SetErrorMsg(EN.e207, src[strIndex].longHigh,
                    0, (Box)src[strIndex - name.Length].programBox);
            }

            return Result;
        }

        /// <summary>
        /// Handles the define keyword. It reads the following name and, if that name is unknown in
        /// the list or names a list constant, turns the keyword term just added into a stDefine
        /// variable of that name. operatorMode is set to true, so the next token must be an
        /// operator, which lets RunLoop's '=' case take it as an assignment. Any other existing
        /// name is error e456, and a missing name is error e207.
        /// </summary>
        public bool DefineHandler(ref TChar[] src, MathList list)
        {
            string name = "";
            Token tk = null;
            int apos;
            bool bresult = false;

            apos = strIndex;

            if (GetTokenName(src, ref name))
            {
                tk = list.SearchToken(name);

                if (tk == null || tk.IsListConstant)
                {
                    aTerm.name = name;
                    aTerm.id = SymbolIdent.Variable;
                    aTerm.typ = SymbolType.stDefine;
                    state = ParseState.psFirstItem;
                    operatorMode = true;
                    bresult = true;
                }
                else
                {
                    Error.SetErrorMsg(EN.e456, src[apos].longHigh,
                        0, (Box)src[apos].programBox);
                }
            }
            else
            {
                Error.SetErrorMsg(EN.e207, src[strIndex].longHigh,
                    0, (Box)src[strIndex].programBox);
            }

            return bresult;
        }

        /// <summary>
        /// Handles forward. It reads a name and, when the list has no token of that name, makes the
        /// keyword term a siForward function of that name. FunctionHandler later accepts a
        /// definition with the same name and links the two. An existing token with that name is
        /// error e456.
        /// </summary>
        private bool ForwardHandler(ref TChar[] src, MathList list)
        {
            string name = "";
            Token tk;
            int apos;
            bool bresult = false;

            apos = strIndex;
            bresult = GetTokenName(src, ref name);

            if (bresult)
            {
                tk = list.SearchToken(name);

                if (tk == null)
                {
                    aTerm.name = name;
                    aTerm.id = SymbolIdent.siForward;
                    aTerm.typ = SymbolType.stFunction;
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                }
                else
                {
                    Error.SetErrorMsg(EN.e456, src[apos].longHigh,
                        0, (Box)src[apos].programBox);
                }
            }
            else
            {
                Error.SetErrorMsg(EN.e207, src[strIndex].longHigh,
                    0, (Box)src[strIndex].programBox);
            }

            return bresult;
        }

        /// <summary>
        /// Closes one block level with the end token. When KWTools reports the counter back at
        /// zero, list returns to the parent list and aTerm returns to tkDummy. Returns false when
        /// DecEnd refuses the end.
        /// </summary>
        private bool EndHandler(ref TChar[] src, ref MathList list, Token tk)
        {
            if (KWTools.DecEnd(tk, src[strIndex].longHigh))
            {
                if (KWTools.GetEndCounter() == 0)
                {
                    list = list.parent;
                    aTerm = tkDummy;
                    aItem = null;
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// Skips the rest of a remark line: strIndex moves to the next line feed or to the last
        /// element of src, and nothing is added to the list.
        /// </summary>
        private bool RemHandler(ref TChar[] src)
        {
            while ((strIndex < src.Length - 1) &&
                (src[strIndex].baseChar != '\n'))
                strIndex++;

            if (src[strIndex].baseChar == '\r')
                strIndex++;

            return true;
        }

        /// <summary>
        /// Skips the rest of the line the same way RemHandler does, so a uses line adds no tokens.
        /// </summary>
        private bool UsesHandler(ref TChar[] src)
        {
            while ((strIndex < src.Length - 1) &&
                (src[strIndex].baseChar != '\n'))
                strIndex++;

            if (src[strIndex].baseChar == '\r')
                strIndex++;

            return true;
        }

        /// <summary>
        /// Characters flagged InPrg carry their position as a single offset in longHigh, which is
        /// stored in col with row left unchanged. Grid characters carry both col and row.
        /// </summary>
        private void SetTextPosition(ref Token tk, TChar ch)
        {
            if ((ch.flags & CharFlagSet.InPrg) != 0)
            {
                tk.col = (short)ch.longHigh;
            }
            else
            {
                tk.col = (short)ch.col;
                tk.row = (short)ch.row;
            }
        }

        /// <summary>
        /// Appends a keyword term named by the chunk and makes it current, with no items, state
        /// psFirstItem and operatorMode false; tk and Result are returned through ref. Callers in
        /// HandleProgKeyword often override state and operatorMode right after.
        /// </summary>
        private void AddKeyWord (SymbolIdent id, MathList list, ref Token tk, 
            TChar[] dx, ref bool Result)
        {
            tk = list.AddTerm(list.box);
            ListTools.SetTokenName(dx, tk);
            tk.id = id;
            tk.typ = SymbolType.stKeyWord;
            aTerm = tk;
            aItem = null;
            state = ParseState.psFirstItem;
            SetTextPosition(ref aTerm, dx[0]);
            operatorMode = false;
            Result = true;
        }

        /// <summary>
        /// Handles a chunk whose first character code is 0xff, dispatching on the symbol carried by
        /// that character. Block keywords adjust the KWTools end counter; line statements such as
        /// let, if or while parse the rest of their line with a nested RunLoop; and comparison
        /// operators become operator items. list is passed by reference because function and end
        /// handling switch into and out of child lists.
        /// </summary>
        private bool HandleProgKeyword(ref MathList list, TChar[] dx, 
            ref TChar[] src)
        {
            string name = "";
            Token tk = new Token();
            Token ctk;
            bool bresult = false;

            // A keyword that comes before the program keyword is reported as e463 one position
            // earlier, but the keyword is still processed below.
            if (!progMode && !(dx[0].symbol == SymbolIdent.siProgram))
                Error.SetErrorMsg(EN.e463, Math.Max(0,
                dx[0].longHigh - 1), 0, (Box)dx[0].programBox);

            switch (dx[0].symbol)
            {
                case SymbolIdent.siProgram:
                    // program is accepted only while the last term of the list has no predecessor.
                    // The name after it is read and discarded.
                    if (list.GetLastTerm().prev == null)
                    {
                        progMode = true;
                        bresult = true;
                        operatorMode = false;
                        GetTokenName(src, ref name);
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e205, dx[0].longHigh, 0, 
                            (Box)dx[0].programBox);
                    }
                    break;

                // result expects '=' next, so operatorMode is true and RunLoop's '=' case adds an
                // assignment.
                case SymbolIdent.siResult:
                    AddKeyWord(SymbolIdent.siResult, list, ref tk, dx,
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = true;
                    break;

                // AddKeyWord supplies the term that FunctionHandler turns into the function, and
                // FunctionHandler's result replaces AddKeyWord's.
                case SymbolIdent.siFunction:
                    AddKeyWord(SymbolIdent.siFunction, list, ref tk, dx, 
                        ref bresult);
                    bresult = FunctionHandler(ref src, ref list, true);
                    break;

                // The end keyword is added as a term in the current list before EndHandler may
                // switch to the parent list.
                case SymbolIdent.siEnd:
                    AddKeyWord(SymbolIdent.siEnd, list, ref tk, dx, 
                        ref bresult);
                    bresult = EndHandler(ref src, ref list, tk);
                    break;

                case SymbolIdent.Define:
                    AddKeyWord(SymbolIdent.Define, list, ref tk, dx,
                        ref bresult);
                    bresult = DefineHandler(ref src, list);
                    break;

                // let, next, input, menu and display each parse the rest of their line through a
                // nested RunLoop, which returns at the line feed because exitLoop is set. RunLoop
                // takes list by value, so the caller's list isn't changed by that call.
                case SymbolIdent.siLet:
                    AddKeyWord(SymbolIdent.siLet, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    exitLoop = true;
                    bresult = RunLoop(list, src);
                    break;

                case SymbolIdent.siNext:
                    AddKeyWord(SymbolIdent.siNext, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    exitLoop = true;
                    bresult = RunLoop(list, src);
                    break;

                case SymbolIdent.siInput:
                    AddKeyWord(SymbolIdent.siInput, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    exitLoop = true;
                    bresult = RunLoop(list, src);
                    break;

                case SymbolIdent.siMenu:
                    AddKeyWord(SymbolIdent.siMenu, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    exitLoop = true;
                    bresult = RunLoop(list, src);
                    break;

                case SymbolIdent.Display:
                    AddKeyWord(SymbolIdent.Display, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    exitLoop = true;
                    bresult = RunLoop(list, src);
                    break;

                // if starts in psNextItem with thenExpect set. The nested RunLoop reads the
                // condition, whose comparison operators arrive as keyword chunks, and a then
                // accepted later switches back to psNewTerm.
                case SymbolIdent.siIf:
                    AddKeyWord(SymbolIdent.siIf, list, ref tk, dx, ref bresult);
                    state = ParseState.psNextItem;
                    operatorMode = false;
                    thenExpect = true;
                    exitLoop = true;
                    bresult = RunLoop(list, src);
                    break;

                // then raises the end counter, so that a later end, else or elseif has a level to
                // release, and the next chunk starts a new statement.
                case SymbolIdent.siThen:
                    if (thenExpect)
                    {
                        AddKeyWord(SymbolIdent.siThen, list, ref tk, dx, 
                            ref bresult);
                        state = ParseState.psNewTerm;
                        KWTools.IncEnd(tk);
                        thenExpect = false;
                        bresult = true;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e455, dx[0].longHigh, 0,
                            (Box)dx[0].programBox);
                    }
                    break;

                // else is accepted only when the innermost open block token is a then. It records
                // that then in backRef, passes DecEnd, and then calls IncEnd with the else token,
                // so one level is released and taken again.
                case SymbolIdent.siElse:
                    ctk = KWTools.GetEndToken();

                    if (ctk != null && KWTools.GetEndToken().id == 
                        SymbolIdent.siThen)
                    {
                        AddKeyWord(SymbolIdent.siElse, list, ref tk, dx,
                            ref bresult);
                        aTerm.backRef = ctk;
                        state = ParseState.psNewTerm;

                        if (KWTools.DecEnd(tk, dx[0].longHigh))
                        {
                            KWTools.IncEnd(tk);
                            bresult = true;
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e442, dx[0].longHigh, 0,
                                (Box)dx[0].programBox);
                        }
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e442, dx[0].longHigh, 0,
                            (Box)dx[0].programBox);
                    }
                    break;

                // elseif releases the then's level with DecEnd without taking a new one. Its own
                // then, which thenExpect now allows, raises the counter again, so the chain if,
                // then, elseif, then, end stays at one open level.
                case SymbolIdent.siElseIf:
                    ctk = KWTools.GetEndToken();

                    if (ctk != null && KWTools.GetEndToken().id == 
                        SymbolIdent.siThen)
                    {
                        AddKeyWord(SymbolIdent.siElseIf, list, ref tk, dx, 
                            ref bresult);
                        aTerm.backRef = ctk;
                        state = ParseState.psNextItem;
                        operatorMode = false;
                        thenExpect = true;

                        if (KWTools.DecEnd(tk, dx[0].longHigh))
                        {
                            exitLoop = true;
                            bresult = RunLoop(list, src);
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e471, dx[0].longHigh, 0,
                                (Box)dx[0].programBox);
                        }
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e471, dx[0].longHigh, 0,
                            (Box)dx[0].programBox);
                    }
                    break;

                // while raises the end counter itself, unlike if, where the then does it, and
                // whileExpect allows one following do.
                case SymbolIdent.siWhile:
                    AddKeyWord(SymbolIdent.siWhile, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    whileExpect = true;
                    KWTools.IncEnd(tk);
                    exitLoop = true;
                    bresult = RunLoop(list, src);
                    break;

                // do only starts a new statement; the level was already taken by while.
                case SymbolIdent.Do:
                    if (whileExpect)
                    {
                        AddKeyWord(SymbolIdent.Do, list, ref tk, dx, ref bresult);
                        state = ParseState.psNewTerm;
                        whileExpect = false;
                        bresult = true;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e457, dx[0].longHigh, 0,
                            (Box)dx[0].programBox);
                    }
                    break;

                case SymbolIdent.siForward:
                    AddKeyWord(SymbolIdent.siForward, list, ref tk, dx,
                        ref bresult);
                    bresult = ForwardHandler(ref src, list);
                    break;

                // call, watch, trace and break only add their term. The current RunLoop then reads
                // the rest of the line with the term in psFirstItem.
                case SymbolIdent.Call:
                    AddKeyWord(SymbolIdent.Call, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    break;

                case SymbolIdent.siWatch:
                    AddKeyWord(SymbolIdent.siWatch, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    break;

                case SymbolIdent.siTrace:
                    AddKeyWord(SymbolIdent.siTrace, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    break;

                case SymbolIdent.Break:
                    AddKeyWord(SymbolIdent.Break, list, ref tk, dx, 
                        ref bresult);
                    state = ParseState.psFirstItem;
                    operatorMode = false;
                    break;

                // Comparison operators arrive as keyword chunks and go through the AddOperator
                // overload that checks TestOperator first. operatorMode is then forced to false so
                // that an operand follows.
                case SymbolIdent.siEqual:
                    AddOperator(list, dx, SymbolIdent.siEqual);
                    operatorMode = false;
                    bresult = true;
                    break;

                case SymbolIdent.siNotEqual:
                    AddOperator(list, dx, SymbolIdent.siNotEqual);
                    operatorMode = false;
                    bresult = true;
                    break;

                case SymbolIdent.siLessEqual:
                    AddOperator(list, dx, SymbolIdent.siLessEqual);
                    operatorMode = false;
                    bresult = true;
                    break;

                case SymbolIdent.siLess:
                    AddOperator(list, dx, SymbolIdent.siLess);
                    operatorMode = false;
                    bresult = true;
                    break;

                case SymbolIdent.siGreaterEqual:
                    AddOperator(list, dx, SymbolIdent.siGreaterEqual);
                    operatorMode = false;
                    bresult = true;
                    break;

                case SymbolIdent.siGreater:
                    AddOperator(list, dx, SymbolIdent.siGreater);
                    operatorMode = false;
                    bresult = true;
                    break;

                // rem and uses discard the rest of their line.
                case SymbolIdent.siRem:
                    bresult = RemHandler(ref src);
                    break;

                case SymbolIdent.siUses:
                    bresult = UsesHandler(ref src);
                    break;
            }
            // A symbol not handled above adds nothing and returns false without setting an error.
            return bresult;
        }

        /// <summary>
        /// Starts a function definition written in the grid. FunctionHandler keeps aTerm's name,
        /// moves list into the new child list and reads the parameters. A result keyword term is
        /// then added there, so the expression after '=' becomes the function's result. funcMode
        /// lets that '=' be an assignment outside program mode, and funcDefActiv makes the next ':'
        /// return list to the parent.
        /// </summary>
        public bool MathFunctionDefinition(ref TChar[] xStr, 
            ref MathList list, ref TChar[] dx)
        {
            if (FunctionHandler(ref xStr, ref list, false))
            {
                aTerm = list.AddTerm(list.box);
                aTerm.id = SymbolIdent.siResult;
                aTerm.typ = SymbolType.stKeyWord;
                aTerm.col = (short)dx[0].col;
                aTerm.row = (short)dx[0].row;
                aItem = null;
                state = ParseState.psFirstItem;
                operatorMode = true;
                funcMode = true;
                funcDefActiv = true;

                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the next chunk as the called function's name, adds it through AddIdentifier, and
        /// flags the new item as a function call. Returns false when AddIdentifier reported an
        /// error, and true otherwise, even when the read found no chunk.
        /// </summary>
        private bool MathFunctionCall(ref TChar[] xStr, 
            ref MathList list, ref TChar[] dx)
        {
            bool bresult = ReadStream(xStr, ref dx) >= 0;

            AddIdentifier(list, dx, xStr);
            if (Error.IsError())
                return false;
            aItem.flags |= TokenFlagSet.Function;

            return bresult;
        }

        /// <summary>
        /// Called from RunLoop's case 0x1a6. strIndex sits on the character that ended that chunk,
        /// so the character one past it decides: '(' starts a definition with a parameter list, and
        /// anything else is read as a call.
        /// </summary>
        private bool MathFunctionHandle(ref TChar[] xStr, 
            ref MathList list, ref TChar[] dx)
        {
            if (xStr[strIndex + 1].baseChar == '(')
            {
                return MathFunctionDefinition(ref xStr, ref list, 
                    ref dx);
            }
            else
            {
                return MathFunctionCall(ref xStr, ref list, ref dx);
            }
        }

        /// <summary>
        /// Reads an integral the same way as a function call, then adds the Integral flag to the
        /// new item.
        /// </summary>
        private bool IntegralHandler(ref TChar[] xStr, 
            ref MathList list, ref TChar[] dx)
        { 
            bool Result = MathFunctionCall(ref xStr, ref list, ref dx);
            
            if (Result)
                aItem.flags |= TokenFlagSet.Integral;

            return Result;
        }

        /// <summary>
        /// Starts a new term from a name chunk in grid mode. AddMathKeyWord is tried first, and
        /// when the chunk is a known function or operator it is added as an item instead. In that
        /// case, and in program mode, where AddMathKeyWord isn't called at all, no term starts
        /// here, and state psNewTerm gives error e204. A new term has no items, is in psFirstItem,
        /// and expects an operand.
        /// </summary>
        private void AddNewTerm(ref MathList list, TChar[] dx)
        {
            Token tk;


            if (!(progMode || AddMathKeyWord(list, dx)))
            {
                tk = list.AddTerm(list.box);
                ListTools.SetTokenName(dx, tk);
                // The box comes from the character's text grid, so callers outside grid text must
                // set textGrid on the first character, as AddSliders and AddMicrophone do.
                tk.box = dx[0].textGrid.mathBox;
                tk.id = SymbolIdent.Variable;
                tk.typ = SymbolType.stName;

                aTerm = tk;
                aItem = null;
                state = ParseState.psFirstItem;
                SetTextPosition(ref aTerm, dx[0]);
                operatorMode = false;

                if ((dx[0].options & CharOptionSet.coSelect) != 0)
                    tk.flags |= TokenFlagSet.RectSelected;
            }
            else
            {
                // Only in psNewTerm does the missing term count as an error.
                if (state == ParseState.psNewTerm)
                {
                    if (textMode)
                    {
                        Error.SetErrorMsg(EN.e204, dx[0].longHigh, 0,
                            (Box)dx[0].programBox);
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e204, dx[0].col,
                            dx[0].row, dx[0].textGrid.mathBox);
                    }
                }
            }
        }

        /// <summary>
        /// Appends an item after aItem, or as the first item of aTerm when aItem is null, and makes
        /// it the new aItem with the chunk's name and position. Its box is the grid's math box for
        /// grid text and the program box otherwise.
        /// </summary>
        public void AddItem(MathList list, TChar[] dx)
        {
            if (aItem == null)
                aItem = list.AddFirstItem(aTerm, list.box);
            else
                aItem = list.AddItem(aItem, list.box);

            ListTools.SetTokenName(dx, aItem);
            SetTextPosition(ref aItem, dx[0]);

            if (dx[0].textGrid != null)
                aItem.box = dx[0].textGrid.mathBox;
            else
                aItem.box = dx[0].programBox;
        }

        /// <summary>
        /// Appends an item and sets its symbol; the caller sets its type.
        /// </summary>
        private void AddNode(SymbolIdent id, MathList list, TChar[] dx)
        {
            AddItem(list, dx);
            aItem.id = id;
        }

        /// <summary>
        /// Used for operators from the function table. The item is added first and TestOperator
        /// runs afterwards, so a misplaced operator is reported but stays in the list. This differs
        /// from the overload further down, which adds the item only when TestOperator passes.
        /// </summary>
        private void AddOperator(SymbolIdent id, MathList list, TChar[] dx)
        {
            AddNode(id, list, dx);
            aItem.typ = SymbolType.stOperator;
            TestOperator(dx[0], true);
        }

        /// <summary>
        /// A system function takes an operand position, and operatorMode is left false afterwards
        /// because its argument, not an operator, comes next.
        /// </summary>
        private void AddFunction(SymbolIdent id, MathList list, TChar[] dx)
        {
            AddNode(id, list, dx);
            aItem.typ = SymbolType.stSysFunction;
            TestOperator(dx[0], false);
            operatorMode = false;
        }

        /// <summary>
        /// Looks up the chunk's lower-cased text in Tools.functions. When an entry is found and is
        /// either marked freeware or allowed by the Share bit of Global.versionCtrl, the chunk is
        /// added as an operator or system-function item. The character codes 0x1d6 and 0x153 map to
        /// Root and Sum. Returns true only when an item was added; false lets the caller treat the
        /// chunk as a name.
        /// </summary>
        private bool AddMathKeyWord(MathList list, TChar[] dx)
        {
            string sname = "";

            // Right after a '.' on a named box, the next name is never treated as a keyword.
            if (nameCheckDisabled)
                return false;

            // Lower-casing makes the lookup ignore the chunk's case, because string.Equals on the
            // table name compares case-sensitively.
            sname = ListTools.XToStr(dx).ToLower();

            Functions fx = Tools.functions.Find(x => x.name.Equals(sname));

            if (fx != null)
            {
                if (fx.IsFreeware ||
                    (Global.versionCtrl & VersionsControl.Share) != 0)
                {
                    if (fx.IsOperator)
                        AddOperator(fx.si, list, dx);
                    else
                        AddFunction(fx.si, list, dx);

                    return true;
                }
            }

            if (dx[0].dblChar == 0x1d6)
            {
                AddFunction(SymbolIdent.Root, list, dx);
                return true;
            }

            if (dx[0].dblChar == 0x153)
            {
                AddFunction(SymbolIdent.Sum, list, dx);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks a token against operatorMode, where om says whether the token is an operator, and
        /// then flips operatorMode for the next token. A match passes. An operand where an operator
        /// is expected is e105. An operator where an operand is expected is e181 for ',' and e103
        /// otherwise, except for '+' and '-', which flip operatorMode early so the final flip
        /// leaves it expecting an operand. Returns false only when such a '+' or '-' follows an
        /// existing item; sign then records whether it was '-', and the caller drops the operator.
        /// </summary>
        private bool TestOperator(TChar cx, bool om)
        {
            bool Result = true;

            // sign is cleared on every call, so AddValue and AddIdentifier read it before calling
            // here.
            sign = false;

            if (!(operatorMode == om))
            {
                if (om)
                {
                    if (cx.baseChar != '-' && cx.baseChar != '+')
                    {
                        if (cx.baseChar == ',')
                        {
                            if (textMode)
                            {
                                Error.SetErrorMsg(EN.e181, cx.longHigh, 0,
                                     (Box)cx.programBox);
                            }
                            else
                            {
                                Error.SetErrorMsg(EN.e181, cx.col, cx.row,
                                     cx.textGrid.mathBox);
                            }
                        }
                        else
                        {
                            if (textMode)
                            {
                                Error.SetErrorMsg(EN.e103,
                                    cx.longHigh, 0, (Box)cx.programBox);
                            }
                            else
                            {
                                Error.SetErrorMsg(EN.e103, cx.col, cx.row,
                                    cx.textGrid.mathBox);
                            }
                        }
                    }
                    else
                    {
                        // Example: in 'x = -3' the Assign item exists, so '-' returns false with
                        // sign set to true, and AddValue then reads '-3'.
                        operatorMode = !operatorMode;

                        // With no item yet, the '+' or '-' leads the term and is added as an
                        // ordinary operator.
                        if (aItem != null)
                        {
                            sign = (cx.baseChar == '-');
                            Result = false;
                        }
                        else
                        {
                            Result = true;
                        }
                    }
                }
                else
                {
                    if (textMode)
                    {
                        Error.SetErrorMsg(EN.e105, cx.longHigh, 0,
                            (Box)cx.programBox);
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e105, cx.col, cx.row,
                            cx.textGrid.mathBox);
                    }
                }
            }

            // This flip also runs after a reported mismatch, so operatorMode keeps alternating.
            operatorMode = !operatorMode;

            return Result;
        }

        /// <summary>
        /// Reads the next chunk as a binary number and adds it as an integer value. Each digit
        /// shifts the value left, so '101' gives 1, then 2, then 5. Any character other than '0' or
        /// '1' is error e466, and nothing is added.
        /// </summary>
        private bool ReadBin(MathList list, TChar[] xStr, TChar[] dx)
        {
            int pos = 0;
            int value = 0;

            ReadStream(xStr, ref dx);

            while (dx[pos].long64 != 0)
            {
                value <<= 1;

                switch (dx[pos].baseChar)
                {
                    case '0':
                        break;

                    case '1':
                        value++;
                        break;

                    default:
                        Error.SetErrorMsg(EN.e466, dx[pos].col, dx[pos].row,
                            dx[pos].textGrid.mathBox);
                            return false;
                }

                pos++;
            }

            AddValue(list, dx, value);
            return true;
        }

        /// <summary>
        /// Adds a name item; known function or operator names go through AddMathKeyWord instead. In
        /// program mode, unless checks are off, the name must exist as a term of this list or its
        /// direct parent, as a named box, or as a list constant; otherwise it is e434 and nothing
        /// is added. A pending sign inserts a minus operator item before the name. The item is
        /// typed as a function, module or plain name, and TestOperator treats it as an operand.
        /// </summary>
        private void AddIdentifier(MathList list, TChar[] dx, TChar[] src)
        {
            Token tx = null;
            Box mx = null;
            TChar[] tt = new TChar[0];


            if (!AddMathKeyWord(list, dx))
            {
                if (progMode && !nameCheckDisabled)
                {
                    tx = ListTools.FindToken(list.firstTerm, dx);

                    // Lookup reaches one level up only, so a function body sees its own terms and
                    // those of the list that contains it.
                    if (tx == null && list.parent != null)
                        tx = ListTools.FindToken(list.parent.firstTerm, dx);

                    // A forward-declared name resets operatorMode, so TestOperator below accepts
                    // it regardless of what preceded it.
                    if (tx != null && tx.id == SymbolIdent.siForward)
                        operatorMode = false;

                    // Named boxes and list constants are searched only when no term matched.
                    if (tx == null)
                        mx = Global.FindNamedBox(ListTools.XToStr(dx));

                    if (tx == null)
                        tx = ListTools.FindToken(list.firstConst, dx);
                    
                    if (tx == null && mx == null)
                    {
                        Error.SetErrorMsg(EN.e434, dx[0].longHigh, 0,
                            (Box)dx[0].programBox);
                            return;
                    }
                }

                // The minus item takes the first character of the name chunk with baseChar set to
                // '-', so it gets the name's position.
                if (sign)
                {
                    tt = new TChar[2];
                    tt[0] = dx[0];
                    tt[0].baseChar = '-';
                    AddItem(list, tt);

                    aItem.typ = SymbolType.stOperator;             
                    aItem.id = SymbolIdent.siMinus;
                }

                AddItem(list, dx);

                // In program mode, a name that resolved to a function term, or any name after a
                // box qualifier, becomes a function item whose child is the current list.
                if (progMode && ((tx != null && 
                    tx.typ == SymbolType.stFunction) || nameCheckDisabled))
                {
                    aItem.id = SymbolIdent.siFunction;
                    aItem.typ = SymbolType.stFunction;
                    aItem.flags |= TokenFlagSet.Function;
                    aItem.child = list;
                }
                else if (mx != null)
                {
                    // A named box found by Global.FindNamedBox makes the item a module name.
                    aItem.id = SymbolIdent.siName;
                    aItem.typ = SymbolType.stModule;
                }
                else
                {
                    aItem.id = SymbolIdent.siName;
                    aItem.typ = SymbolType.stName;
                }

                // Only the one name after the qualifier skips the checks.
                nameCheckDisabled = false;
                TestOperator(dx[0], false);

                // The cfFunctionCall flag on the character also marks the name as a call, in any
                // mode.
                if ((dx[0].flags & CharFlagSet.cfFunctionCall) != 0)
                {
                    aItem.flags |= TokenFlagSet.Function;
                    aItem.child = list;
                }
            }
        }

        /// <summary>
        /// Adds a string value from the chunk after the opening '"' chunk. Characters from one past
        /// strIndex up to the next ';' are converted with CX.TCharToUniChar and read into the item.
        /// At most 1000 characters are taken; reaching that limit is error e495, and the text is
        /// cut there. strIndex is left on the ';', and operatorMode is set directly to true without
        /// TestOperator.
        /// </summary>
        private void AddString(MathList list, TChar[] dx, ref TChar[] src)
        {
            int n, i;
            TChar[] tt;
            char[] xx = new char[1000];
            string xs;

            AddItem(list, dx);
            aItem.typ = SymbolType.stValue;             
            aItem.id = SymbolIdent.siString;
            tt = src;
            n = strIndex + 1;
            i = 0;

            while (tt[n].baseChar != ';')
            {
                xx[i] = CX.TCharToUniChar(tt[n]);
                i++;
                n++;

                if (i >= 1000)
                {
                    Error.SetErrorMsg(EN.e495, dx[0].longHigh, 0,
                        (Box)dx[0].programBox);
                    break;
                }
            }
            xs = new string(xx, 0, i);
            aItem.Read(xs);
            strIndex = n;
            operatorMode = true;
        }

        /// <summary>
        /// Adds the chunk text as a value read from a string, with '-' in front when a sign is
        /// pending.
        /// </summary>
        private void V4xAddValue(MathList list, TChar[] dx)
        {
            AddItem(list, dx);

            if (sign)
                aItem.Read("-" + ListTools.XToStr(dx));
            else
                aItem.Read(ListTools.XToStr(dx));

            aItem.id = SymbolIdent.Value;
            aItem.typ = SymbolType.stValue;
            TestOperator(dx[0], false);
        }

        /// <summary>
        /// Adds a numeric literal. The chunk text, prefixed with '-' for a pending sign, is
        /// converted according to Mode.mathMode: to double or decimal through Convert with
        /// ListTools.culture, or to a big number from the text. A conversion exception such as a
        /// format or overflow error is passed to Error.UseErrorTextPos. The item has already been
        /// added at that point, but setting its symbol and type and the TestOperator check are
        /// skipped.
        /// </summary>
        private void AddValue(MathList list, TChar[] dx)
        {
            try
            {
                string xs = ListTools.XToStr(dx);
                // sign has to be read here, before TestOperator clears it; for example, sign true
                // and '2.5' give '-2.5'.
                if (sign) xs = "-" + xs;
                AddItem(list, dx);

                if (Mode.mathMode == MathAccuracyMode.Double)
                {
                    aItem.Read(Convert.ToDouble(xs, ListTools.culture));
                }
                else if (Mode.mathMode == MathAccuracyMode.Decimal)
                {
                    aItem.Read(Convert.ToDecimal(xs, ListTools.culture));
                }
                else if (Mode.mathMode == MathAccuracyMode.BigNum)
                {

                    aItem.ReadBigNum(xs);                    
                }

                aItem.id = SymbolIdent.Value;
                aItem.typ = SymbolType.stValue;
                TestOperator(dx[0], false);
            }
            catch (Exception ex)
            {
                Error.UseErrorTextPos(ex.Message);
            }
        }

        /// <summary>
        /// Adds an integer value stored as long, as ReadBin produces. A pending sign isn't applied
        /// here.
        /// </summary>
        private void AddValue(MathList list, TChar[] dx, int v)
        {
            AddItem(list, dx);

            aItem.Read((long)v);
            
                
            aItem.id = SymbolIdent.Value;
            aItem.typ = SymbolType.stValue;
            TestOperator(dx[0], false);
        }

        /// <summary>
        /// Used for operators found in the character stream. TestOperator runs first, and the item
        /// is added only when it returns true, so a '+' or '-' that TestOperator turned into a sign
        /// isn't added.
        /// </summary>
        private void AddOperator(MathList list, TChar[] dx, SymbolIdent id)
        {
            if (TestOperator(dx[0], true))
            {
                AddItem(list, dx);
                aItem.typ = SymbolType.stOperator;
                aItem.id = id;
            }
        }

        /// <summary>
        /// Brackets and braces don't go through TestOperator, so operatorMode is left to the
        /// caller.
        /// </summary>
        private void AddSymbol(MathList list, TChar[] dx, SymbolIdent id)
        {
            AddItem(list, dx);
            aItem.typ = SymbolType.stSymbol;             
            aItem.id = id;
        }

        /// <summary>
        /// Adds a term through AddNewTerm, then marks the current term as a module name.
        /// </summary>
        private void AddModule(MathList list, TChar[] dx, ref TChar[] src)
        {
            AddNewTerm(ref list, dx);
            aTerm.typ = SymbolType.stModule;
            aTerm.id = SymbolIdent.siName;
        }

        /// <summary>
        /// Returns the first character of the next chunk without moving strIndex; xStr needs a
        /// non-';' character before its end.
        /// </summary>
        private TChar Preview(TChar[] xStr)
        {
            int nx = strIndex;

            while (xStr[nx].baseChar == ';')
                nx++;

            return xStr[nx];
        }

        /// <summary>
        /// Handles '[' according to the state. Right after a term name, '[]' marks the term with
        /// AddDimension and consumes the ']'. Otherwise, in program text the '[' qualifies the last
        /// item, and with no item it is e499; in grid text it is e176 one column to the right. When
        /// tkDummy is the current term, the '[' is dropped. Later in a term, a '[' after a name
        /// item qualifies it, and any other '[' is a plain bracket symbol.
        /// </summary>
        private void BracketHandle(MathList list, TChar[] xStr, TChar[] dx)
        {
            Token tk;

            if (state == ParseState.psFirstItem)
            {
                if (aTerm != tkDummy)
                {
                    if (Preview(xStr).baseChar == ']')
                    {
                        tk = aTerm;
                        tk.flags |= TokenFlagSet.AddDimension;
                        // Reads the ']' chunk so that RunLoop doesn't add it as a closing bracket.
                        ReadStream(xStr, ref dx);
                    }
                    else
                    {
                        if (textMode)
                        {
                            if (aItem != null)
                            {
                                tk = aItem;
                                tk.flags |= TokenFlagSet.Qualifier;
                                AddSymbol(list, dx, SymbolIdent.BracketL);
                                operatorMode = false;
                                arrayQualifier = true;
                                state = ParseState.psFirstItem;
                            }
                            else
                            {
                                Error.SetErrorMsg(EN.e499, dx[0].longHigh, 0,
                                    (Box)dx[0].programBox);
                            }
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e176, dx[0].col + 1,
                                dx[0].row, dx[0].textGrid.mathBox);
                        }
                    }
                }
            }
            else
            {
                if (aItem != null && aItem.id == SymbolIdent.siName)
                {
                    tk = aItem;
                    tk.flags |= TokenFlagSet.Qualifier;
                    AddSymbol(list, dx, SymbolIdent.BracketL);
                    operatorMode = false;
                    arrayQualifier = true;
                }
                else
                {
                    AddSymbol(list, dx, SymbolIdent.BracketL);
                }
            }
        }

        /// <summary>
        /// Reports e141 just after the last term's name when the state is psNextItem and that term
        /// has no sub-list. A list whose last term is also its first isn't checked.
        /// </summary>
        private void SyntaxTest(MathList list)
        {
            Token tk = list.GetLastTerm();

            if (tk == null || tk.prev == null)
                return;

            if ((state == ParseState.psNextItem) && (tk.subList == null))
                Error.SetErrorMsg(EN.e141, tk.col + tk.name.Length,
                    tk.row, tk.box);
        }

        /// <summary>
        /// Parses chunks from xStr into list until the stream ends, an error is set, or, with
        /// exitLoop set, a line feed arrives. ':' ends the current term. In psNewTerm a name starts
        /// a term and 0xff starts a keyword; in the item states each character code maps to an
        /// operator, symbol, value, identifier or handler. At the end, an error gives false, and so
        /// does a non-zero KWTools end counter (error e443); a nested call that returns at a line
        /// feed skips that check.
        /// </summary>
        public bool RunLoop(MathList list, TChar[] xStr)
        {
            TChar[] dx;
            bool Result = true;

            // A nested call starts a fresh item chain under the term its caller just added.
            aItem = null;
            dx = new TChar[128];

            while (!Error.IsError() && ReadStream(xStr, ref dx) > 0)
            {
                if (dx[0].baseChar == ':')
                {
                    // During a range definition, ':' is part of the expression, not the end of a
                    // term.
                    if (!rangeDefActiv)
                    {
                        // The first ':' after a grid function definition closes it, so later terms
                        // go back into the outer list.
                        if (funcDefActiv)
                        {
                            list = list.parent;
                            funcDefActiv = false;
                        }

                        state = ParseState.psNewTerm;
                        SyntaxTest(list);
                    }
                    else
                    {
                        AddOperator(list, dx, SymbolIdent.Colon);
                    }

                }
                else if (state == ParseState.psNewTerm)
                {
                    // A term starts in operand position.
                    operatorMode = false;

                    // The characters '@' to 'Z', 'a' to 'z' and '!', and the code ranges 0x141 to
                    // 0x15a and 0x161 to 0x17a, start a term. The default case below accepts the
                    // same set plus 0x1d6.
                    if ((dx[0].dblChar >= '@' && dx[0].dblChar <= 'Z') ||
                        (dx[0].dblChar >= 'a' && dx[0].dblChar <= 'z') ||
                        (dx[0].dblChar >= 0x141 && dx[0].dblChar <= 0x15a) ||
                        (dx[0].dblChar >= 0x161 && dx[0].dblChar <= 0x17a) ||
                        (dx[0].dblChar == '!'))
                    {
                        AddNewTerm(ref list, dx);
                    }
                    else if (dx[0].dblChar == 0xff)
                    {
                        // The keyword's result isn't used here; errors stop the loop through
                        // Error.IsError.
                        HandleProgKeyword(ref list, dx, ref xStr);
                    }
                    else if (dx[0].dblChar == 10)
                    {
                        // Without exitLoop, a line feed between statements is skipped.
                        if (exitLoop)
                        {
                            exitLoop = false;
                            return Result;
                        }
                    }
                    else
                    {
                        // Any other character can't start a statement: it reports e110 and returns
                        // false at once.
                        if (textMode)
                        {
                            Error.SetErrorMsg(EN.e110, dx[0].longHigh, 0,
                                (Box)dx[0].programBox);
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e110, dx[0].col, dx[0].row,
                                dx[0].textGrid.mathBox);
                        }

                        return false;
                    }
                }
                else if (state != ParseState.psResult)
                {
                    // A selected character marks the whole term with RectSelected.
                    if ((dx[0].options & CharOptionSet.coSelect) != 0)
                        aTerm.flags |= TokenFlagSet.RectSelected;

                    // Example in grid text, 'a = 2 + 3 =': a starts a term, the first '=' moves to
                    // psNextItem without adding an item, 2, + and 3 take operatorMode from false
                    // to true, false and true, and the second '=' passes TestOperator as an
                    // operator and flags the term for display.
                    switch (dx[0].dblChar)
                    {
                        case '=':
                            switch (state)
                            {
                                // The first '=' of a term. In program or function mode it is an
                                // assignment, allowed only on let, next, result and variable
                                // terms, and otherwise e459. In grid mode it only moves to
                                // psNextItem and adds nothing.
                                case ParseState.psFirstItem:
                                    state = ParseState.psNextItem;

                                    if (progMode || funcMode)
                                    {
                                        switch (aTerm.id)
                                        {
                                            case SymbolIdent.siLet:
                                            case SymbolIdent.siNext:
                                            case SymbolIdent.siResult:
                                            case SymbolIdent.Variable:
                                                AddOperator(list, dx, 
                                                    SymbolIdent.Assign);
                                                // The value after an assignment is an operand, and
                                                // funcMode ends with the first assignment.
                                                operatorMode = false;
                                                funcMode = false;
                                                break;

                                            default:
                                                if (textMode)
                                                {
                                                    Error.SetErrorMsg(EN.e459,
                                                        dx[0].longHigh, 0,
                                                        (Box)dx[0].programBox);
                                                }
                                                else
                                                {
                                                    Error.SetErrorMsg(EN.e459, 
                                                        dx[0].col, dx[0].row,
                                                        dx[0].textGrid.mathBox);
                                                }
                                                break;
                                        }
                                    }
                                    break;

                                // The second '=' requests display of the term. The term's position
                                // moves to this character, psResult makes any further chunk error
                                // e158, and TestOperator checks that an operand came before it.
                                case ParseState.psNextItem:
                                    aTerm.col = (short)dx[0].col;
                                    aTerm.row = (short)dx[0].row;

                                    aTerm.flags |= TokenFlagSet.Display;
                                    state = ParseState.psResult;
                                    TestOperator(dx[0], true);
                                    break;
                            }
                            break;

                        // Line feeds inside a statement are skipped unless a nested call is
                        // waiting for one.
                        case 10:
                            if (exitLoop)
                            {
                                exitLoop = false;
                                return Result;
                            }
                            break;

                        // Function definition or call, chosen by MathFunctionHandle; its result
                        // becomes RunLoop's result.
                        case 0x1a6:
                            Result = MathFunctionHandle(ref xStr, ref list, 
                                ref dx);
                            break;

                        // Integral, read as a function call with the Integral flag.
                        case 0x1f4:
                            Result = IntegralHandler(ref xStr, ref list, 
                                ref dx);
                            break;

                        // A '+' or '-' here may become a sign for the next operand instead of an
                        // item; see TestOperator.
                        case '+':
                            AddOperator(list, dx, SymbolIdent.siPlus);
                            break;

                        case '-':
                            AddOperator(list, dx, SymbolIdent.siMinus);
                            break;

                        case '*':
                            AddOperator(list, dx, SymbolIdent.siTimes);
                            break;

                        // Both codes map to siSlash; each bracket below likewise has a second code
                        // with the same meaning.
                        case '/':
                        case 0x3be:
                            AddOperator(list, dx, SymbolIdent.siSlash);
                            break;

                        case '^':
                            AddOperator(list, dx, SymbolIdent.siPower);
                            break;

                        case '&':
                            AddOperator(list, dx, SymbolIdent.AndBool);
                            break;

                        case '|':
                            AddOperator(list, dx, SymbolIdent.siOrBool);
                            break;

                        // After a function name, TestOperator left operatorMode true; resetting it
                        // lets the argument after '(' be an operand.
                        case '(':
                        case 0x1e7:
                            if (aItem != null &&
                                (aItem.flags & TokenFlagSet.Function) != 0)
                                operatorMode = false;

                            AddSymbol(list, dx, SymbolIdent.siParenthesisL);
                            break;

                        // A closed group counts as an operand, so an operator follows it.
                        case ')':
                        case 0x1f7:
                            AddSymbol(list, dx, SymbolIdent.siParenthesisR);
                            operatorMode = true;
                            break;

                        case '{':
                        case 0x1ed:
                            AddSymbol(list, dx, SymbolIdent.BraceL);
                            break;

                        case '}':
                        case 0x1fd:
                            AddSymbol(list, dx, SymbolIdent.BraceR);
                            break;

                        case '[':
                        case 0x1ea:
                            BracketHandle(list, xStr, dx);
                            break;

                        // ']' ends both an array qualifier and a range definition.
                        case ']':
                        case 0x1fa:
                            AddSymbol(list, dx, SymbolIdent.BracketR);
                            arrayQualifier = false;
                            rangeDefActiv = false;
                            break;

                        // AddString takes the following chunk as the string's text and moves
                        // strIndex past it.
                        case '\"':
                            AddString(list, dx, ref xStr);
                            break;

                        case ',':
                            AddOperator(list, dx, SymbolIdent.Comma);
                            rangeDefActiv = false;
                            break;

                        // The DotPair operator starts a range definition, so a following ':' stays
                        // an operator until ',', ']' or the 0x42c operator.
                        case 0xbc:
                            AddOperator(list, dx, SymbolIdent.DotPair);
                            rangeDefActiv = true;
                            break;

                        case 0x42c:
                             AddOperator(list, dx, SymbolIdent.siSemicolon);
                             rangeDefActiv = false;
                             break;

                        // An apostrophe is valid only inside a '[' qualifier; elsewhere it is
                        // e162.
                        case '\'':
                            if (arrayQualifier)
                            {
                                AddOperator(list, dx, SymbolIdent.Apostrophe);
                            }
                            else
                            {
                                if (textMode)
                                    Error.SetErrorMsg(EN.e162, dx[0].longHigh,
                                        0, (Box)dx[0].programBox);
                                else
                                    Error.SetErrorMsg(EN.e162, dx[0].col, 
                                        dx[0].row, dx[0].textGrid.mathBox);
                            }
                            break;

                        // '.' qualifies the previous item. When that item names a box, checks are
                        // switched off for the name that follows. With no previous item it is
                        // e112, one position to the right.
                        case '.':
                            if (aItem != null)
                            {
                                if (Global.FindNamedBox(aItem.name) != null)
                                    nameCheckDisabled = true;

                                AddOperator(list, dx, SymbolIdent.siQualifier);
                            }
                            else
                            {
                                if (textMode)
                                    Error.SetErrorMsg(EN.e112, dx[0].longHigh + 1,
                                        0, (Box)dx[0].programBox);
                                else
                                    Error.SetErrorMsg(EN.e112, dx[0].col + 1, 
                                        dx[0].row, dx[0].textGrid.mathBox);
                            }
                            break;

                        // Keywords can also appear inside a statement, as comparison operators or
                        // as then, do, else and similar keywords.
                        case 0xff:
                            HandleProgKeyword(ref list, dx, ref xStr);
                            break;

                        // Chunks starting with a digit are converted whole by AddValue, and
                        // name-like chunks go to AddIdentifier; a chunk starting with any other
                        // character is skipped without an error.
                        default:

                            if (dx[0].dblChar >= '0' && dx[0].dblChar <= '9')
                                AddValue(list, dx);
                            else if ((dx[0].dblChar >= '@' && dx[0].dblChar <= 'Z') ||
                                (dx[0].dblChar >= 'a' && dx[0].dblChar <= 'z') ||
                                (dx[0].dblChar >= 0x141 && dx[0].dblChar <= 0x15a) ||
                                (dx[0].dblChar >= 0x161 && dx[0].dblChar <= 0x17a) ||
                                (dx[0].dblChar == 0x1d6) || (dx[0].dblChar == '!'))
                                AddIdentifier(list, dx, xStr);

                            break;
                    }
                }
                else
                {
                    // Anything after the display '=' is error e158.
                    if (textMode)
                    {
                        Error.SetErrorMsg(EN.e158, dx[0].longHigh, 0,
                            (Box)dx[0].programBox);
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e158, dx[0].col, dx[0].row,
                            dx[0].textGrid.mathBox);
                    }
                }
            }

            if (Error.IsError())
                return false;

            // Blocks still open at the end of the stream are error e443, placed at index
            // xStr.Length - 2.
            if (KWTools.GetEndCounter() != 0)
            {
                Error.SetErrorMsg(EN.e443, xStr.Length - 2, 0,
                    (Box)xStr[0].programBox);
                return false;
            }
            return Result;
        }

        /// <summary>
        /// Resets the flags that describe one stream before it is parsed. textMode, operatorMode,
        /// arrayQualifier and the current term and item keep their values, and eb isn't used.
        /// </summary>
        private void ResetPreferences(ProgramBox eb)
        {
            state = ParseState.psNewTerm;
            progMode = false;
            funcMode = false;
            exitLoop = false;
            thenExpect = false;
            whileExpect = false;
            sign = false;
            funcDefActiv = false;
            rangeDefActiv = false;
            nameCheckDisabled = false;
        }

        /// <summary>
        /// Adds each slider box that has a reference box as a grid term named after the slider. The
        /// text grid comes from the reference box because AddNewTerm reads the math box from it.
        /// The new term is stored in the slider's token.
        /// </summary>
        public void AddSliders()
        {
            Box sx;
            TChar[] tt = new TChar[32];

            for (sx = Global.boxList; sx != null; sx = sx.next)
            { 
                if (sx.boxType == BoxType.Slider)
                {
                    if ((sx as SliderBox).referenceBox != null)
                    {
                        ListTools.StrToX(((SliderBox)sx).sliderName, ref tt);
                        tt[0].textGrid = (sx as SliderBox).referenceBox.textGrid;
                        AddNewTerm(ref ListTools.gridList, tt);
                        ((SliderBox)sx).token = aTerm;
                    }
                }
            }
        }

        /// <summary>
        /// Adds each microphone box as a grid term named after the microphone and stores the term
        /// in the box's token; the calculator box's text grid supplies the math box.
        /// </summary>
        public void AddMicrophone()
        {
            Box sx;
            TChar[] tt = new TChar[32];

            for (sx = Global.boxList; sx != null; sx = sx.next)
            {
                if (sx.boxType == BoxType.Microphone)
                {
                    
                    ListTools.StrToX(((MicrophoneBox)sx).MicrophoneName, ref tt);
                    tt[0].textGrid = Global.calculatorBox.textGrid;
                    AddNewTerm(ref ListTools.gridList, tt);
                    ((MicrophoneBox)sx).token = aTerm;
                }
            }
        }

        /// <summary>
        /// Adds a grid variable for each database-table box that has a token name, and fills it
        /// with the table's data as nested lists, one entry per row. With IsUseSelection and a
        /// non-empty selection only the selected cells are used; otherwise the whole table is used.
        /// Returns true in every case; a failing selection only sets the status text.
        /// </summary>
        public bool AddDbTables()
        {
            Box sx = Global.boxList;
            TChar[] tt = new TChar[64];
            
            for (; sx != null; sx = sx.next)
            {
                if (sx.boxType == BoxType.DBTable)
                {
                    DBTableBox tx = (DBTableBox)sx;

                    if (tx.tokenName != null)
                    {
                        int usc = tx.table.Columns.Count;
                        int usr = tx.table.Rows.Count;
                        int cnr = 0;
                        IList<DataGridCellInfo> cil;

                        cil = tx.view.SelectedCells;

                        // For a selection, the columns run between the display indexes of the
                        // first and last selected cells, and the row count is the cell count
                        // divided by the column count. For example, 9 cells in columns 2 to 4 give
                        // cnr 2, usc 3 and usr 3.
                        if (tx.IsUseSelection && cil.Count > 0)
                        {
                            cnr = cil[0].Column.DisplayIndex;
                            usc = cil[cil.Count - 1].Column.DisplayIndex - cnr + 1;
                            usr = cil.Count / usc;
                        }

                        tx.token = ListTools.gridList.AddTerm(
                            ListTools.gridList.box);
                        ListTools.SetTokenName(tx.tokenName, tx.token);
                        tx.token.id = SymbolIdent.Variable;
                        tx.token.typ = SymbolType.stName;
                        tx.token.Read(4711L);

                        System.Data.DataTableReader dr = new System.Data.DataTableReader
                            (tx.table);

                        // The token gets one entry per row, and each row later gets a list of usc
                        // values when there is more than one column or a selection is used.
                        tx.token.CreateList(usr);

                        if (tx.IsUseSelection && cil.Count > 0)
                        {
                            int c = 0;
                            int pr = 0;

                            try
                            {
                                tx.token.list[pr].CreateList(usc);
                                // Cells are taken in selection order, each read from its row's
                                // ItemArray at c + cnr and cast to string; c counts columns and pr
                                // counts rows.
                                foreach (DataGridCellInfo dgi in cil)
                                {
                                    object o = dgi.Item;
                                    System.Data.DataRow dx = ((DataRowView)o).Row;
                                    object[] oo = dx.ItemArray;
                                    string ss = (string)oo[c + cnr];

                                    tx.token.list[pr].list[c].Read(ss);
                                    c++;

                                    if (c >= usc)
                                    {
                                        c = 0;
                                        pr++;

                                        // A new row list is created only while cells remain. With
                                        // 9 cells and usc 3, rows 1 and 2 are created, and after
                                        // the ninth cell the test 3 * 3 < 9 fails.
                                        if (pr * usc < cil.Count)
                                            tx.token.list[pr].CreateList(usc);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // A cell that can't be cast to string or indexed ends the fill,
                                // and the rows read so far stay in the token.
                                MainWindow.statusText = "Invalid selection - " +
                                    ex.Message;
                            }
                        }
                        else
                        {
                            // Without a selection, every row is read through the DataTableReader,
                            // and each value is stored as its string form.
                            if (usc > 1)
                            {
                                for (int row = 0; row < usr; row++)
                                {
                                    tx.token.list[row].CreateList(usc);
                                    dr.Read();

                                    for (int col = 0; col < usc; col++)
                                        tx.token.list[row].list[col].Read
                                            (dr.GetValue(col).ToString());
                                }
                            }
                            else
                            {
                                // A single-column table stores one value directly in each row
                                // entry, taken from column cnr, which is 0 here.
                                for (int row = 0; row < usr; row++)
                                {
                                    dr.Read();
                                    tx.token.list[row].Read(dr.GetValue
                                        (cnr).ToString());
                                }
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Parses everything. TextTools.ScannTextFiles must succeed first. Then grid names for
        /// sliders, microphones and database tables are added, and each program box is parsed into
        /// a new list of its own. If that succeeds, the main scanner stream is parsed into
        /// ListTools.gridList. Any failure calls CalcTools.OnTermReset and returns false.
        /// </summary>
        public bool ExecParser()
        {
            TChar[] dx = new TChar[255];
            bool Result = true;

            state = ParseState.psNewTerm;

            if (TextTools.ScannTextFiles())
            {
                AddSliders();
                AddMicrophone();
                AddDbTables();
                // Program boxes are parsed with textMode set, so their errors are reported with
                // program offsets.
                textMode = true;

                for (Box bx = Global.boxList; bx != null; bx = bx.next)
                {
                    if (bx.boxType == BoxType.Program)
                    {
                        Error.SetErrorPage((ProgramBox)bx);
                        // Each program box starts with a cleared end counter, fresh flags, an
                        // empty list and strIndex 0.
                        KWTools.ResetEndCounter();
                        ResetPreferences((ProgramBox)bx);
                        bx.mathList = new MathList(bx);
                        strIndex = 0;

                        // Result is reassigned for each box, so the checks below see the last
                        // program box's outcome.
                        Result = RunLoop(bx.mathList,
                            ((ProgramBox)bx).xString);
                    }
                }

                textMode = false;

                if (Result)
                    Error.ResetAEditor();

                // The grid stream also starts with a cleared end counter and position 0.
                KWTools.ResetEndCounter();
                strIndex = 0;

                if (Result)
                {
                    ResetPreferences(null);
                    Result = RunLoop(ListTools.gridList,
                        Global.mainForm.scanner.stream);
                }

                if (!Result)
                    CalcTools.OnTermReset();
            }
            else
            {
                CalcTools.OnTermReset();
                Result = false;
            }

            return Result;
        }
    }
}
