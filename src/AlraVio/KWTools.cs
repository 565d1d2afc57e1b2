/*
 * Keeps a stack of open blocks while a program box is parsed, and later runs the parsed function
 * tokens as a small interpreter. The parser pairs each opening keyword with its end through
 * IncFirstEnd, IncEnd and DecEnd, which link block and end tokens in both directions. Run then
 * walks the token chain and follows those links to jump. Interpreter binds the arguments read by
 * ReadArguments to the parameters, saves and restores the function's variables around Run, and
 * writes the result into the calling token. The static debug fields carry step and break state
 * across nested calls, and ResetDebug clears them.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace AlraVio
{
    /// <summary>
    /// Keyword tools of the program boxes: the stack of open blocks that the parser counts
    /// (function ... end, then ... else ... end, while ... end), and the interpreter that runs a
    /// user function, from a program box or defined in the grid, when a term calls it.
    /// </summary>
    public static class KWTools
    {
        // Open blocks; the function level holds null, a block holds its then, else or while token.
        private static List<Token> endStack = new List<Token>();

        /// <summary>
        /// Set once breaks are to be ignored; while true, DebugBreak returns at once for the rest
        /// of the run, until ResetDebug clears it.
        /// </summary>
        private static bool ignoreBreak = false;
        /// <summary>
        /// True after a step; Run then stops at every statement whose callLevel is at most
        /// stepLevel, not only at break statements.
        /// </summary>
        private static bool stepMode = false;
        /// <summary>
        /// Deepest call level at which stepping still stops: the level of the stop for step over,
        /// int.MaxValue otherwise. Example: a step over at level 1 sets 1, so the statements of a
        /// function called from there, at level 2, run without a stop.
        /// </summary>
        private static int stepLevel = 0;
        /// <summary>
        /// Nesting depth of running user functions; Interpreter raises it around Run and lowers it
        /// in a finally block, so an exception cannot leave it raised.
        /// </summary>
        private static int callLevel = 0;

        //------------------------------------------------------------
        // The end counter of the parser
        //------------------------------------------------------------

        public static bool IncFirstEnd(int col, ProgramBox box)
        {
            // A function may only begin when nothing is open; a leftover entry means an earlier
            // function or block was not closed (e410).
            if (endStack.Count != 0)
            {
                Error.SetErrorMsg(EN.e410, col, 0, box);
                return false;
            }
            // The null entry marks the function level; DecEnd does not link the end that pops it,
            // so that end keeps a null backRef, which Run takes as the end of the function.
            endStack.Add(null);
            return true;
        }

        public static void IncEnd(Token tk)
        {
            // a block is only allowed inside a function: the end of the function leaves its list
            if (endStack.Count == 0)
            {
                // Outside a function a while gets its own message (e438); every other block token
                // gets e441.
                if (tk.id == SymbolIdent.siWhile)
                    Error.SetErrorMsg(EN.e438, tk.col, 0, tk.box);
                else
                    Error.SetErrorMsg(EN.e441, tk.col, 0, tk.box);
            }
            // The token is pushed even after the error, so its matching end still finds an entry
            // to pop.
            endStack.Add(tk);
        }

        /// <summary>
        /// Closes the innermost open entry with the end token tk; pos is only used as the error
        /// column when nothing is open (e408).
        /// </summary>
        public static bool DecEnd(Token tk, int pos)
        {
            Token top;

            if (endStack.Count == 0)
            {
                Error.SetErrorMsg(EN.e408, pos, 0, tk.box);
                return false;
            }
            top = endStack[endStack.Count - 1];
            endStack.RemoveAt(endStack.Count - 1);
            // Only a block entry is linked: top.reference points at the end and tk.backRef at the
            // block, which lets a while's end jump back and a false while condition jump past its
            // end.
            if (top != null)
            {
                top.reference = tk;
                tk.backRef = top;
            }
            return true;
        }

        /// <summary>
        /// Number of entries still open, the function level included; zero after a complete
        /// function.
        /// </summary>
        public static int GetEndCounter()
        {
            return endStack.Count;
        }

        /// <summary>
        /// The innermost entry, which is null at the function level as well as when nothing is
        /// open.
        /// </summary>
        public static Token GetEndToken()
        {
            if (endStack.Count == 0) return null;
            return endStack[endStack.Count - 1];
        }

        public static void ResetEndCounter()
        {
            // Clears the stack, so a parse that stopped at an error leaves nothing open for the
            // next one.
            endStack.Clear();
        }

        /// <summary>
        /// Clears the debug state for a new run; stepLevel keeps its value, but it only counts
        /// while stepMode is true.
        /// </summary>
        public static void ResetDebug()
        {
            ignoreBreak = false;
            stepMode = false;
            callLevel = 0;
        }

        //------------------------------------------------------------
        // The interpreter
        //------------------------------------------------------------

        /// <summary>
        /// Runs the function t for the call n: the arguments that follow n in parentheses are
        /// calculated in the list the call stands in, given to the parameters of t, then the
        /// statements of t run until its end. The value of "result" is read into n, and the tokens
        /// of the arguments are marked used.
        /// </summary>
        public static bool Interpreter(MathList list, ref Token n, Token t)
        {
            MathList fl = t.child;
            // Arguments are calculated in the call's own child list when it has one, else in the
            // list the call stands in.
            MathList cl = n.child != null ? n.child : list;
            List<Token> args = new List<Token>();
            List<Number> saved = new List<Number>();
            Token res = new Token();
            Token tk;
            int i;
            bool rc;

            // A function token without a parsed list cannot run (e428).
            if (fl == null)
            {
                Error.SetErrorMsg(EN.e428, n.col, n.row, n.box);
                return false;
            }
            // All arguments are calculated first, so a failure there stops before any variable of
            // the function is touched.
            rc = ReadArguments(cl, n, args);
            if (!rc) return false;

            // the values of the function's own variables are kept, so that a call from inside the
            // function finds its own values again when the inner call returns
            for (tk = fl.GetFirstTerm().next; tk != null; tk = tk.next)
            {
                // One entry per variable in list order, null when the variable holds no value; the
                // restore loop below walks the same order and relies on it.
                if (tk.id == SymbolIdent.Variable)
                    saved.Add(tk.typeFlag != 0 ? new Number(tk) : null);
            }

            i = 0;
            // Parameters come first, right behind the first term, and each takes the argument of
            // its position. Example: f(2, 5) with parameters a, b gives a = 2, b = 5.
            for (tk = fl.GetFirstTerm().next; tk != null && tk.typ == SymbolType.stParameter; tk = tk.next)
            {
                // More parameters than arguments gives e155.
                if (i >= args.Count)
                {
                    Error.SetErrorMsg(EN.e155, n.col, n.row, n.box);
                    rc = false;
                    break;
                }
                tk.Read((Number)args[i]);
                i++;
            }
            // Arguments left over after the last parameter give e154.
            if (rc && i < args.Count)
            {
                Error.SetErrorMsg(EN.e154, n.col, n.row, n.box);
                rc = false;
            }
            // From where the parameter loop stopped, defined variables are cleared, so a call
            // never starts with values from an earlier call.
            for (; tk != null; tk = tk.next)
            {
                if (tk.id == SymbolIdent.Variable && tk.typ == SymbolType.stDefine)
                    tk.Clear();
            }

            // The body runs only when binding succeeded; the restore below happens either way.
            if (rc)
            {
                callLevel++;
                try
                {
                    rc = Run(fl, fl.GetFirstTerm().next, ref res);
                }
                finally
                {
                    callLevel--;
                }
            }

            i = 0;
            // Restores every variable, so the outer call sees its own values again after a
            // recursive call; a variable that had none is cleared.
            for (tk = fl.GetFirstTerm().next; tk != null; tk = tk.next)
            {
                if (tk.id == SymbolIdent.Variable)
                {
                    if (saved[i] != null) tk.Read(saved[i]);
                    else tk.Clear();
                    i++;
                }
            }

            if (rc)
            {
                // res holds the value of the last result statement that ran, or stays an empty
                // token when none ran.
                n.Read((Number)res);
            }
            // An error set during the run counts as failure even when Run returned true.
            return rc && !Error.IsError();
        }

        // Runs the statements from tk on until the end of the function.
        private static bool Run(MathList fl, Token tk, ref Token res)
        {
            Token v;
            bool rc = true, b = false;

            // tk moves to the next statement, or jumps along the reference links set by DecEnd.
            while (tk != null && rc)
            {
                // Polled before every statement, so a stop request also ends an endless while loop
                // (e115).
                if (CalcTools.UserBreak())
                {
                    Error.UseErrorPos(EN.e115);
                    return false;
                }
                // Stops at a break statement, and in step mode at every statement of a call level
                // up to stepLevel.
                if (tk.id == SymbolIdent.Break || (stepMode && callLevel <= stepLevel))
                {
                    DebugBreak(fl, tk);
                }

                switch (tk.id)
                {
                    case SymbolIdent.siLet:
                    case SymbolIdent.siNext:
                        rc = Assign(fl, tk);
                        tk = tk.next;
                        break;

                    // The value behind the "=" becomes the result, or the whole list when there is
                    // no "="; a later result statement overwrites it.
                    case SymbolIdent.siResult:
                        rc = Evaluate(fl, AfterAssign(tk.subList), ref res);
                        tk = tk.next;
                        break;

                    case SymbolIdent.Variable:
                        // "define x" or "define x = ...": parameters are set by the call
                        if (tk.typ == SymbolType.stDefine)
                        {
                            v = new Token();
                            if (tk.subList != null)
                                rc = Evaluate(fl, AfterAssign(tk.subList), ref v);
                            // Without an initializer the variable reads a fresh, empty token.
                            if (rc) tk.Read((Number)v);
                        }
                        tk = tk.next;
                        break;

                    case SymbolIdent.siIf:
                        tk = Branch(fl, tk, ref rc);
                        break;

                    case SymbolIdent.siElse:
                    case SymbolIdent.siElseIf:
                        // reached after the statements of a branch that ran
                        tk = BlockEnd(tk);
                        // Continues behind the end of the if block; a missing end ends the run.
                        if (tk != null) tk = tk.next;
                        break;

                    case SymbolIdent.siWhile:
                        // True enters the body; false jumps past the end that DecEnd linked to the
                        // while.
                        rc = Condition(fl, tk, ref b);
                        if (b) tk = tk.next;
                        else
                        {
                            tk = tk.reference;
                            if (tk != null) tk = tk.next;
                        }
                        break;

                    case SymbolIdent.siEnd:
                        // The end of a while jumps back to the while token, which tests its
                        // condition again; other block ends just go on.
                        if (tk.backRef == null) tk = null;      // end of the function
                        else if (tk.backRef.id == SymbolIdent.siWhile) tk = tk.backRef;
                        else tk = tk.next;
                        break;

                    // A call is calculated only for what it does; its value is dropped.
                    case SymbolIdent.Call:
                        v = new Token();
                        rc = Evaluate(fl, tk.subList, ref v);
                        tk = tk.next;
                        break;

                    case SymbolIdent.Display:
                        v = new Token();
                        rc = Evaluate(fl, tk.subList, ref v);
                        if (rc) ShowValue(tk, v);
                        tk = tk.next;
                        break;

                    case SymbolIdent.siInput:
                        rc = Input(fl, tk);
                        tk = tk.next;
                        break;

                    case SymbolIdent.siWatch:
                    case SymbolIdent.siTrace:
                        Watch(fl, tk);
                        tk = tk.next;
                        break;

                    case SymbolIdent.siMenu:
                        // A menu statement cannot run inside a function (e403); tk is not moved,
                        // and the false rc ends the loop.
                        Error.SetErrorMsg(EN.e403, tk.col, tk.row, tk.box);
                        rc = false;
                        break;

                    default:
                        // Any other token, such as then, is passed over.
                        tk = tk.next;
                        break;
                }
                // An error set by any called code ends the loop even when the step itself returned
                // true.
                if (Error.IsError()) rc = false;
            }
            return rc;
        }

        // if / elseif: the first branch whose condition holds runs, else the else branch.
        private static Token Branch(MathList fl, Token tk, ref bool rc)
        {
            Token th;
            bool b = false;

            // tk is the if or an elseif, and its then must follow directly; th.reference leads to
            // the next part of the block, where an elseif is tested in turn and an else or end
            // continues right behind it.
            while (tk != null)
            {
                rc = Condition(fl, tk, ref b);
                th = tk.next;
                // Without a then behind the condition, or after a failed condition, the run stops
                // with a null token.
                if (!rc || th == null || th.id != SymbolIdent.siThen) return null;
                // The first statement of the branch whose condition holds.
                if (b) return th.next;

                tk = th.reference;
                if (tk == null) return null;
                if (tk.id != SymbolIdent.siElseIf) return tk.next;
            }
            return null;
        }

        // The end of the if block that tk (else or elseif) belongs to.
        private static Token BlockEnd(Token tk)
        {
            // The reference of an elseif sits on its then, so the walk steps to the then first.
            // Example: from the elseif of "if a then … elseif b then … else … end" it goes elseif,
            // then, else, end.
            while (tk != null && tk.id != SymbolIdent.siEnd)
            {
                if (tk.id == SymbolIdent.siElseIf)
                    tk = tk.next;
                tk = tk.reference;
            }
            return tk;
        }

        private static bool Condition(MathList fl, Token tk, ref bool b)
        {
            Token v = new Token();
            bool rc = Evaluate(fl, tk.subList, ref v);

            // True only if the calculation succeeded and Number.IsNull does not report the value;
            // a failed calculation counts as false, and rc carries the failure.
            b = rc && !Number.IsNull(v);
            return rc;
        }

        // let x = ..., let x[i] = ...
        private static bool Assign(MathList fl, Token tk)
        {
            Token p = tk.subList, q, target, v = new Token(), ix;
            Token res = new Token();
            long i;

            // A let without items does nothing.
            if (p == null) return true;
            target = FindVariable(fl, p.name);
            // The name is looked up in the function's list first, then outward; an unknown name
            // gives e434.
            if (target == null)
            {
                Error.SetErrorMsg(EN.e434, p.col, p.row, p.box);
                return false;
            }
            // The right side is calculated before the index, both on copies of the items.
            if (!Evaluate(fl, AfterAssign(p), ref res)) return false;

            if ((p.flags & TokenFlagSet.Qualifier) != 0)
            {
                // the index stands between the brackets behind the name and counts from 1
                q = p.next.next;
                // The scan stops at the first closing bracket; when none follows, the assignment
                // fails.
                ix = new Token();
                while (q != null && q.id != SymbolIdent.BracketR) q = q.next;
                if (q == null || !EvaluatePart(fl, p.next.next, q, ref ix)) return false;
                // Example: x[3] gives i = 2. Both x[0], which gives -1, and any index past the
                // list length fail the range check (e179), as does a variable without a list.
                i = ix.nat - 1;
                if (target.list == null || i < 0 || i >= target.list.Length)
                {
                    Error.SetErrorMsg(EN.e179, p.col, p.row, p.box);
                    return false;
                }
                target.list[i].Read((Number)res);
            }
            else
            {
                target.Read((Number)res);
            }
            return true;
        }

        // input x: asks for the value of x
        private static bool Input(MathList fl, Token tk)
        {
            Token p = tk.subList, target;
            string s = "";
            double d;

            if (p == null) return true;
            target = FindVariable(fl, p.name);
            if (target == null)
            {
                Error.SetErrorMsg(EN.e434, p.col, p.row, p.box);
                return false;
            }
            // The input box runs on the main window's dispatcher, and Invoke waits for it, so s
            // holds the answer when the call returns; the current value is offered as default when
            // the variable has one.
            Global.window.Dispatcher.Invoke(new Action(() =>
            {
                s = Microsoft.VisualBasic.Interaction.InputBox(p.name + " =", "Input", target.typeFlag != 0 ? target.text : "");
            }));
            // Text that parses as a floating number in ListTools.culture is stored as a number;
            // any other text, including an empty answer, is stored as text.
            if (double.TryParse(s, System.Globalization.NumberStyles.Float, ListTools.culture, out d))
                target.Read(d);
            else
                target.Read(s);
            return true;
        }

        // display ...: the value goes to the status line
        private static void ShowValue(Token tk, Token v)
        {
            // Lists are formatted by DebugTools.NumToString; other values use their text.
            string s = (v.typeFlag & NumTypeFlagSet.List) != 0 ? DebugTools.NumToString(v) : v.text;

            // A statement made of one plain name is labelled: "display x" with x = 5 shows "x =
            // 5".
            if (tk.subList != null && tk.subList.next == null && tk.subList.id == SymbolIdent.siName)
                s = tk.subList.name + " = " + s;
            // The status text is set on the main window's dispatcher.
            Global.window.Dispatcher.Invoke(new Action(() => { MainWindow.statusText = s; }));
        }

        // watch x, trace x: the variable goes to the debugger window
        private static void Watch(MathList fl, Token tk)
        {
            Token target;

            // Does nothing while no debugger window is open.
            if (DebugTools.debug == null) return;
            for (Token p = tk.subList; p != null; p = p.next)
            {
                // Items that are not names, and names without a variable, are skipped.
                if (p.id != SymbolIdent.siName) continue;
                target = FindVariable(fl, p.name);
                if (target == null) continue;
                if (tk.id == SymbolIdent.siWatch)
                    DebugTools.debug.Invoke(new Action(() => DebugTools.debug.AddWatch(target)));
                else
                    DebugTools.debug.Invoke(new Action(() => DebugTools.debug.AddTrace(target)));
            }
        }

        // A break stops the program while the debugger window is open, until the user steps or
        // runs on; after a step the next statement stops again.
        private static void DebugBreak(MathList fl, Token tk)
        {
            Debug dbg = DebugTools.debug;

            // There is nothing to stop in without a debugger window, or once breaks are ignored.
            if (dbg == null || ignoreBreak) return;
            // A break statement outside step mode, while the window's ignore option is set,
            // latches ignoreBreak instead of stopping.
            if (tk.id == SymbolIdent.Break && !stepMode && dbg.ignoreBreak)
            {
                ignoreBreak = true;
                return;
            }
            // The stop is shown on the UI thread: the debug menus are enabled, the function's
            // variables go in as locals and those of the list around it as globals, the watches
            // are shown, and the status line gets the statement's line (character index to a
            // 0-based line, plus one).
            Global.window.Dispatcher.Invoke(new Action(() =>
            {
                DebugTools.EnableDebugMenues();
                for (Token v = fl.GetFirstTerm().next; v != null; v = v.next)
                    if (v.id == SymbolIdent.Variable) dbg.SetLocalValue(v);
                if (fl.parent != null)
                    for (Token v = fl.parent.GetFirstTerm().next; v != null; v = v.next)
                        if (v.id == SymbolIdent.Variable) dbg.SetGlobalValue(v);
                dbg.ShowWatchValues();
                if (tk.box is ProgramBox)
                    MainWindow.statusText = "Break in line " + (((ProgramBox)tk.box).ed.GetLineFromCharIndex(tk.col) + 1).ToString();
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }));
            // Polls every 50 ms until the window lets the run continue; a user break or a closed
            // window also ends the wait.
            while (!dbg.continues)
            {
                if (CalcTools.UserBreak() || DebugTools.debug == null) break;
                Thread.Sleep(50);
            }
            if (dbg.ignoreBreak) ignoreBreak = true;
            // The window's choices decide the next stop: nextStep keeps stepping, and stepOver
            // limits it to the current call level or shallower.
            stepMode = dbg.nextStep;
            stepLevel = dbg.stepOver ? callLevel : int.MaxValue;
            Global.window.Dispatcher.Invoke(new Action(() =>
            {
                // The debug menus go off again while the program runs.
                DebugTools.DisableDebugMenues();
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            }));
        }

        //------------------------------------------------------------
        // Calculating parts of a term
        //------------------------------------------------------------

        // The variable of that name, in the function's list or in the list around it.
        private static Token FindVariable(MathList fl, string name)
        {
            Token t = null;

            for (MathList l = fl; l != null && t == null; l = l.parent)
            {
                // Each list is searched from the item behind its first term. A match that is not a
                // variable is dropped and the search goes on in the enclosing list, so a local
                // variable hides a global one of the same name.
                t = ListTools.FindToken(l.GetFirstTerm().next, name);
                if (t != null && t.id != SymbolIdent.Variable) t = null;
            }
            return t;
        }

        // The first item behind the "=" of an assignment.
        private static Token AfterAssign(Token p)
        {
            for (Token q = p; q != null; q = q.next)
            {
                if (q.id == SymbolIdent.Assign) return q.next;
            }
            // Without an "=" the items from p itself are calculated.
            return p;
        }

        // Calculates a copy of the items from p on, so that the statement can run again, also
        // from a call inside itself.
        private static bool Evaluate(MathList fl, Token p, ref Token res)
        {
            return EvaluatePart(fl, p, null, ref res);
        }

        private static bool EvaluatePart(MathList fl, Token p, Token end, ref Token res)
        {
            Token first = null, last = null, c;

            // Copies the range up to end, without end itself; a null end copies to the end of the
            // chain.
            for (; p != null && p != end; p = p.next)
            {
                c = new Token();
                // A value is copied only when the item holds one; child lists are shared, not
                // copied.
                if (p.typeFlag != 0) c.Read((Number)p);
                c.name = p.name;
                c.id = p.id;
                c.typ = p.typ;
                c.flags = p.flags;
                c.child = p.child;
                c.col = p.col;
                c.row = p.row;
                c.box = p.box;
                if (last == null) first = c;
                else
                {
                    last.next = c;
                    c.prev = last;
                }
                last = c;
            }
            // An empty range succeeds and leaves res as it was.
            if (first == null) return true;
            return Global.mathEngine.Calc(fl, first, ref res, true);
        }

        // Calculates the arguments of a call, one for each part between the commas, as
        // ProCalc.CallMultiParameterMathFunction does it.
        private static bool ReadArguments(MathList list, Token n, List<Token> args)
        {
            Token open = n.next, sep, prD = null, prE = null, arg;
            bool last = false, comma = false;

            // No parenthesis behind the name, or one already marked used, means a call without
            // arguments.
            if (open == null || open.id != SymbolIdent.siParenthesisL || open.done == CalcState.csUsed)
                return true;

            // For "()" there are no arguments, and the used marks run up to the token after ")".
            if (open.next != null && open.next.id == SymbolIdent.siParenthesisR)
            {
                prE = open.next.next;
            }
            else
            {
                while (!last)
                {
                    // The separator is the next comma or closing parenthesis at the top level of
                    // this call.
                    sep = FindSeparator(open.next);
                    if (sep == null)
                    {
                        // An argument list without its closing parenthesis gives e432, placed just
                        // behind the name.
                        Error.SetErrorMsg(EN.e432, n.col + n.name.Length, n.row, n.box);
                        return false;
                    }
                    arg = new Token();
                    // To calculate one argument alone, the comma becomes ")" for CalcParenthesis
                    // and then "(" to open the next argument; the previous separator, prD, only
                    // turns back into a comma once its part is done. Example f(a, b): the comma
                    // closes (a), then opens (b), and after b it is a comma again.
                    if (sep.id == SymbolIdent.Comma)
                    {
                        sep.id = SymbolIdent.siParenthesisR;
                        sep.name = ")";
                        Global.mathEngine.CalcParenthesis(list, open, ref arg, false, ref comma);
                        sep.id = SymbolIdent.siParenthesisL;
                        sep.name = "(";
                        if (prD != null)
                        {
                            prD.id = SymbolIdent.Comma;
                            prD.name = ",";
                        }
                        prD = sep;
                        open = sep;
                    }
                    else
                    {
                        // The last argument ends at the real ")", and prE is the first token
                        // behind the call.
                        Global.mathEngine.CalcParenthesis(list, open, ref arg, false, ref comma);
                        if (prD != null)
                        {
                            prD.id = SymbolIdent.Comma;
                            prD.name = ",";
                        }
                        prE = sep.next;
                        last = true;
                    }
                    args.Add(arg);
                }
            }
            // Marks "(" through ")" used so the caller's calculation skips the argument tokens; n
            // itself is not marked here.
            for (Token p = n.next; p != prE; p = p.next)
            {
                p.done = CalcState.csUsed;
            }
            return !Error.IsError();
        }

        private static Token FindSeparator(Token tk)
        {
            // brc counts open brackets and pac open parentheses. A ")" at pac 0 closes the call
            // even inside brackets, and a comma counts only at depth 0 of both. Example: for "g(1,
            // 2), 3" the first comma is at pac 1 and skipped, and the second is returned; the
            // result is null when the chain ends first.
            int brc = 0, pac = 0;

            while (tk != null)
            {
                if (tk.id == SymbolIdent.BracketL) brc++;
                else if (tk.id == SymbolIdent.BracketR) brc--;
                else if (tk.id == SymbolIdent.siParenthesisL) pac++;
                else if (tk.id == SymbolIdent.siParenthesisR)
                {
                    if (pac == 0) return tk;
                    pac--;
                }
                else if (tk.id == SymbolIdent.Comma && pac == 0 && brc == 0) return tk;
                tk = tk.next;
            }
            return null;
        }
    }
}
