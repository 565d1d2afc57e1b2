/*
 * Evaluates a formula held as a doubly linked list of Token nodes by reducing the list in place.
 * Calc makes eight passes over the list, and each pass handles one tier: functions, names,
 * parentheses and brackets first, then power, unit products, multiplicative, additive and
 * comparison operators, and finally the collection of the result. Each operator writes its result
 * into its own token, marks its operands csUsed and itself csWorked, so PrevNode and NextNode let
 * later operators find reduced values by skipping used tokens. Groups, array literals and function
 * arguments are evaluated by cutting the list temporarily, calling Calc or CalcInitArray, and
 * restoring the links. Errors are recorded through Error and checked after every token.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows;

namespace AlraVio
{
    /// <summary>
    /// Its only state is the termination flag. All other data travels in the token lists passed to
    /// each method, which is why the same instance can call itself for nested groups and variable
    /// definitions.
    /// </summary>
    public class	ProCalc
    {
        /// <summary>
        /// Stop flag that Calc polls after every token. Once it is true, Calc sets its result to 0
        /// and returns false. Nothing in this class resets it.
        /// </summary>
        public bool	terminated=false;

        /// <summary>
        /// Only sets the flag, so the token being processed finishes before Calc notices the
        /// request.
        /// </summary>
        public void	Terminate()
        { 
            terminated = true; 
        }

        /// <summary>
        /// Finds the left operand by walking prev links past csUsed tokens, so a csWorked token
        /// that already holds a sub-result counts as a value. Example: in (1+2)*3 the parentheses,
        /// 1 and 2 are used, so the * reaches back to the + token holding 3. Returns null at the
        /// list head.
        /// </summary>
        public Token PrevNode(Token tk)
        {
            Token	tp;
            
            tp = tk.prev;
            while ( tp != null && tp.done==CalcState.csUsed ) 
            {
                tp = tp.prev;
            }
            return tp;
        }

        /// <summary>
        /// Mirror of PrevNode to the right. In 2 + 3 * 4, once * has taken 3 and 4, the + skips the
        /// used 3 and finds the * token holding 12.
        /// </summary>
        public Token NextNode(Token tk)
        {
            Token	tn;
            
            tn = tk.next;
            while ( tn != null && tn.done==CalcState.csUsed )
            {
                tn = tn.next;
            }
            return tn;
        }

        /// <summary>
        /// Both refs are assigned even when the result is false. This lets CalcPlus and CalcMinus
        /// see a right operand when no left one exists and treat the operator as unary.
        /// </summary>
        public bool	GetTokenPtrs(Token tk,ref Token tp,ref Token tn)
        {
            tp = PrevNode(tk);
            tn = NextNode(tk);
            return tp!=null && tn!=null;
        }

        /// <summary>
        /// Shared body of the plain binary operators. For a still-raw operator it finds both
        /// neighbours and lets the Token method chosen by id store the result in tk. It then marks
        /// the operands used and tk worked. An operator that is no longer raw returns true
        /// unchanged. A missing neighbour returns false without an error message of its own.
        /// Success finally requires the computed value to carry a type flag.
        /// </summary>
        public bool Calculate2(Token tk,OpId id)
        {
            Token	t1=null, t2=null;
            bool	rc=true;
            
            // Acting only on raw tokens keeps a revisited operator from consuming operands a
            // second time.
            if ( tk.done==CalcState.csRaw )
            {
                rc = GetTokenPtrs(tk,ref t1,ref t2);
                if ( rc )
                {
                    switch( id )
                    {
                        case OpId.oiMul:              tk.Mul(t1,t2); break;
                        case OpId.oiSlash:            tk.Slash(t1,t2); break;
                        case OpId.oiDiv:              tk.Div(t1,t2); break;
                        case OpId.oiMod:              tk.Mod(t1,t2); break;
                        case OpId.oiMatrixMul:        tk.MatrixMul(t1,t2);break;
                        case OpId.oiPower:            tk.Power(t1,t2);break;
                        case OpId.oiStringConnect:      tk.ConnectString(t1,t2);break;
                        case OpId.oiAndBit:             tk.AndBit(t1,t2);break;
                        case OpId.oiOrBit:               tk.OrBit(t1,t2);break;
                        case OpId.oiXorBit:             tk.XorBit(t1,t2);break;
                        case OpId.oiEqual:              tk.Equal(t1,t2); break;
                        case OpId.oiNotEqual:          tk.NotEqual(t1,t2); break;
                        case OpId.oiGreater:          tk.GreaterThan(t1,t2); break;
                        case OpId.oiGreaterEqual:    tk.GreaterEqual(t1,t2); break;
                        case OpId.oiLess:               tk.LessThan(t1,t2); break;
                        case OpId.oiLessEqual:          tk.LessEqual(t1,t2); break;
                        case OpId.oiShiftLeft:							   	break;
                        case OpId.oiShiftRight:								break;
                     }
                    // Hiding the operands from later neighbour searches means the next operator
                    // out sees tk, which now holds the combined value.
                    t1.done=CalcState.csUsed;
                    t2.done=CalcState.csUsed;
                    tk.done=CalcState.csWorked;
                    rc=tk.typeFlag!=0;
                }
            }
            return rc;
        }

        /// <summary>
        /// This wrapper and those like it map one operator symbol onto its OpId for Calculate2.
        /// Calc chooses which wrapper to call by pass number, and that choice is what sets
        /// precedence.
        /// </summary>
        public bool	CalcLessEqual(Token tk)
        {
            return Calculate2(tk,OpId.oiLessEqual);
        }

        public bool	CalcLess(Token tk)
        {
            return Calculate2(tk,OpId.oiLess);
        }

        public bool	CalcGreaterEqual(Token tk)
        {
            return Calculate2(tk,OpId.oiGreaterEqual);
        }

        public bool	CalcGreater(Token tk)
        {
            return Calculate2(tk,OpId.oiGreater);
        }

        public bool	CalcNotEqual(Token tk)
        {
            return Calculate2(tk,OpId.oiNotEqual);
        }

        public bool	CalcEqual(Token tk)
        {
            return Calculate2(tk,OpId.oiEqual);
        }

        /// <summary>
        /// Binary plus adds both neighbours. When there is no left operand but there is a right
        /// one, plus is unary and tk takes the right value unchanged. With no right operand, e103
        /// is reported at tk and false returned.
        /// </summary>
        public bool	CalcPlus(Token tk)
        {
            Token	tp = null, tn = null;
            bool	rc = true;
            
            if ( tk.done==CalcState.csRaw)
            {
                rc = GetTokenPtrs(tk,ref tp,ref tn);
                if ( rc )
                {
                    tk.Add((Number)tp,(Number)tn);
                    tp.done=CalcState.csUsed; 
                    tn.done=CalcState.csUsed;
                } 
                else if ( tn!=null )
                {
                    // Unary case: tk copies the right operand and hides it, so it stands in for
                    // that value from now on.
                    tk.Read((Number)tn);
                    tn.done=CalcState.csUsed;
                } 
                else
                {
                    Error.SetErrorMsg(EN.e103,tk.col,tk.row,tk.box);
                    return false;
                }

                tk.done=CalcState.csWorked;
                rc=tk.typeFlag!=0;

            }
            return rc;
        }

        /// <summary>
        /// Binary minus subtracts the right neighbour from the left. Without a left operand it
        /// becomes negation, and without a right operand it reports e103 like CalcPlus.
        /// </summary>
        public bool	CalcMinus(Token tk)
        {
            Token	tp=null, tn=null;
            bool	rc=true;
            
            if (tk.done==CalcState.csRaw)
            {
                rc=GetTokenPtrs(tk,ref tp,ref tn);
                if ( rc )
                {
                    tk.Sub((Number)tp,(Number)tn);
                    tp.done=CalcState.csUsed;
                    tn.done=CalcState.csUsed;
                }
                else if ( tn != null )
                {
                    // Negation loads 0 into tk and then subtracts the operand from it. For - 5, tk
                    // becomes 0 and then 0 - 5 = -5.
                    tk.Read(0L);
                    tk.Sub((Number)tn);
                    tn.done=CalcState.csUsed;
                }
                else
                {
                    Error.SetErrorMsg(EN.e103,tk.col,tk.row,tk.box);
                    return false;
                }
                tk.done=CalcState.csWorked;
                rc=tk.typeFlag!=0;
            }
            return rc;
        }

        public bool	CalcTimes(Token tk)
        {
            return Calculate2(tk,OpId.oiMul);
        }

        public bool	CalcSlash(Token tk)
        {
            return Calculate2(tk,OpId.oiSlash);
        }

        public bool	CalcDiv(Token tk)
        {
            return Calculate2(tk,OpId.oiDiv);
        }

        public bool	CalcMod(Token tk)
        {
            return Calculate2(tk,OpId.oiMod);
        }

        public bool	CalcMatrixMul(Token tk)
        {
            return Calculate2(tk,OpId.oiMatrixMul);
        }

        public bool	CalcPower(Token tk)
        {
            return Calculate2(tk,OpId.oiPower);
        }

        public bool	CalcStringConnector(Token tk)
        {
            return Calculate2(tk,OpId.oiStringConnect);
        }

        public bool	CalcAndBit(Token tk)
        {
            return Calculate2(tk,OpId.oiAndBit);
        }

        public bool	CalcOrBit(Token tk)
        {
            return Calculate2(tk,OpId.oiOrBit);
        }

        public bool	CalcXorBit(Token tk)
        {
            return Calculate2(tk,OpId.oiXorBit);
        }

        /// <summary>
        /// Logical AND of the two neighbours. Both must carry the Boolean type flag, otherwise e461
        /// is reported at the operator and false returned. Missing neighbours return false as in
        /// Calculate2.
        /// </summary>
        public bool	CalcAndBool(Token tk)
        {
            Token	tp=null, tn=null;
            bool	rc = true;
            
            // The error position is set before any check, so errors reported afterwards through
            // the current position refer to this operator.
            Error.SetErrorPos(tk.col,tk.row,tk.box);
            if (tk.done==CalcState.csRaw)
            {
                rc=GetTokenPtrs(tk,ref tp,ref tn);
                if ( rc ) 
                {
                    if ((NumTypeFlagSet.Boolean & tp.typeFlag)!=0 && (NumTypeFlagSet.Boolean & tn.typeFlag)!=0 )
                    {
                        tk.AndBool(tp,tn);
                        tp.done=CalcState.csUsed;
                        tn.done=CalcState.csUsed;
                        tk.done=CalcState.csWorked;
                        rc=tk.typeFlag!=0;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e461,tk.col,tk.row,tk.box);
                        rc=false;
                    }
                  }
            }
            return rc;
        }

        /// <summary>
        /// Same structure as CalcAndBool, for logical OR. A non-Boolean operand gives e462.
        /// </summary>
        public bool	CalcOrBool(Token tk)
        {
            Token	tp=null, tn=null;
            bool	rc = true;

            Error.SetErrorPos(tk.col,tk.row,tk.box);
            if (tk.done==CalcState.csRaw)
            {
                rc=GetTokenPtrs(tk,ref tp,ref tn);
                if ( rc ) 
                {
                    if ((NumTypeFlagSet.Boolean & tp.typeFlag)!=0 && (NumTypeFlagSet.Boolean & tn.typeFlag)!=0 )
                    {
                        tk.OrBool(tp,tn);
                        tp.done=CalcState.csUsed;
                        tn.done=CalcState.csUsed;
                        tk.done=CalcState.csWorked;
                        rc=tk.typeFlag!=0;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e462,tk.col,tk.row,tk.box);
                        rc=false;
                    }
                  }
            }
            return rc;
        }

        /// <summary>
        /// Prepares a range token a..b or a..b:s for CalcInitArray. Names on either side are
        /// resolved in place. A list value gives e163, and a parenthesised operand gives e201. An
        /// optional step after a Colon is resolved and consumed; without one the step is 1. tk ends
        /// up holding |b - a| / s, the number of steps after a. For example, 1..10:3 gives 9 / 3 =
        /// 3, and CalcInitArray reads that count back from the token's nat value.
        /// </summary>
        public bool	CalcDotPair(MathList	list,Token tk,bool pro)
        {
            Token	tp=null, tn=null, tm=null;
            bool	rc;
            
            rc=GetTokenPtrs(tk,ref tp,ref tn);
            if ( rc && tp.id==SymbolIdent.siName )
            {
                // FindIdentifier replaces the bound's name token with the variable's value, so the
                // arithmetic below can cast it to Number.
                rc=FindIdentifier(null,list,ref tp,pro);
                if ( rc && (NumTypeFlagSet.List&tp.typeFlag)!=0 ) 
                {
                    Error.SetErrorMsg(EN.e163,tp.col,tp.row,tp.box);
                    rc=false;
                }
            }
            else if ( rc && tp.id==SymbolIdent.siParenthesisL ) 
            {
                Error.SetErrorMsg(EN.e201,tp.col,tp.row,tp.box);
                rc=false;
            }
            if ( rc && tn.id==SymbolIdent.siName )
            {
                rc=FindIdentifier(null,list,ref tn,pro);
                if ( rc && (NumTypeFlagSet.List&tn.typeFlag)!=0 )
                {
                    Error.SetErrorMsg(EN.e163,tn.col,tn.row,tn.box);
                    rc=false;
                }
            }
            else if ( rc && tn.id==SymbolIdent.siParenthesisL )
            {
                Error.SetErrorMsg(EN.e201,tn.col,tn.row,tn.box);
                rc=false;
            }
            // The step is written as Colon followed by a value after the right bound. A Colon with
            // nothing after it is e478. The Colon and the step are marked used so no later pass
            // evaluates them.
            if ( rc && tn!=null && tn.next!=null && tn.next.id==SymbolIdent.Colon ) 
            {
                tm=tn.next.next;
                if ( tm!=null )
                {
                    if ( tm.id==SymbolIdent.siName )
                    {
                        rc=FindIdentifier(null,list,ref tm,pro);
                    }
                    if ( tm!=null ) tm.done=CalcState.csUsed;
                }
                else
                {
                    Error.SetErrorMsg(EN.e478,tn.next.col,tn.next.row,tn.box);
                    rc=false;
                }
                tn.next.done=CalcState.csUsed;
            }
            
            // Without an explicit step a temporary token holding 1 is used, so a..b counts single
            // increments.
            if ( rc && tm==null ) 
            {
                tm= new Token();
                tm.Read(1L);
            }
            
            if ( rc ) 
            {
                // The absolute difference makes descending ranges work: 5..1 gives |1 - 5| / 1 = 4
                // steps. The bounds become csWorked rather than used, so CalcInitArray can still
                // read them and write the start value as an element.
                tk.Sub((Number)tn,(Number)tp);
                tk.Abs(tk);
                tk.Slash(tk,tm);
                tp.done=CalcState.csWorked;
                tn.done=CalcState.csWorked;
            }
            return rc;
        }

        /// <summary>
        /// Builds the value of an array literal from the tokens after tk up to the closing ]. A
        /// first pass only measures: col counts elements in the current row, row counts semicolons,
        /// and lmax keeps the widest row, while names, ranges and groups are checked. The result is
        /// then allocated as a flat list when there is no semicolon, or as row + 1 rows of lmax
        /// entries otherwise. A second pass fills it and pads short rows with 0, and the finished
        /// list is copied into tk.
        /// </summary>
        public bool	CalcInitArray(MathList list,Token	tk,ref Token	res,bool pro)
        {
            Token	p,pn,t;
            int	len=0,lmax=0,row=0,col=0,c;
            bool	rc=true;
            
            p=tk.next;
            while( p!=null && p.name!="]" && rc )
            {
                // A range adds its step count to the row width. Its start value is counted
                // separately as an ordinary element, and the end bound and optional step are
                // skipped here. For [1..5] the width is 1 + 4 = 5.
                if ( p.id==SymbolIdent.DotPair ) 
                {
                    rc=CalcDotPair(list,p,pro);
                    if ( rc ) 
                    {
                        col=(int)(p.nat)+col;
                        p=p.next;
                        if ( p.next!=null && p.next.id==SymbolIdent.Colon ) p=p.next.next;
                    }
                }
                else if ( p.id==SymbolIdent.Comma )
                {
                    p.done=CalcState.csUsed;
                }
                else if ( p.id==SymbolIdent.siSemicolon )
                {
                    // A semicolon closes a row. Its width is folded into lmax before col restarts
                    // for the next row.
                    lmax=Math.Max(col,lmax);
                    row++;
                    col=0;
                    p.done=CalcState.csUsed;
                }
                else if ( p.id==SymbolIdent.siParenthesisL )
                {
                    // A parenthesised element counts as one entry, and its extent is found by
                    // depth counting. Brackets inside it are rejected with e194. After the group
                    // only a comma, a semicolon or the closing bracket may follow: a range start
                    // gives e201 and anything else e176.
                    c=1;
                    t=p;
                    p=p.next;
                    while( p!=null && c>0 )
                    {
                        if ( p.id==SymbolIdent.siParenthesisR ) c--;
                        else if ( p.id==SymbolIdent.siParenthesisL ) c++;
                        if ( p.id==SymbolIdent.BracketL || p.id==SymbolIdent.BracketR ) 
                        {
                            Error.SetErrorMsg(EN.e194,p.col,p.row,p.box);
                            rc=false;
                            break;
                        }
                        p=p.next;
                    }
                    col++;
                    if ( p.id==SymbolIdent.DotPair ) 
                    {
                        Error.SetErrorMsg(EN.e201,t.col,t.row,t.box);
                        rc=false;
                    }
                    if (p.id != SymbolIdent.Comma && p.id != SymbolIdent.siSemicolon && p.id != SymbolIdent.BracketR)
                    {
                        Error.SetErrorMsg(EN.e176, p.col, p.row, p.box);
                        rc = false;
                    }
                }
                else if ( p.id==SymbolIdent.Value || p.id==SymbolIdent.Variable )
                {
                    // Literal and variable elements must be scalars here. A list value gives e163
                    // but still counts as a column.
                    if ((NumTypeFlagSet.List&p.typeFlag)!=0 )
                    {
                        Error.SetErrorMsg(EN.e163,p.col,p.row,p.box);
                        rc=false;
                    }
                    p.done=CalcState.csWorked;
					col++;
                }
                else if ( p.id==SymbolIdent.siName )
                {
                    if ( FindIdentifier(null,list,ref p,pro) )
                    { 
                        p.done=CalcState.csWorked;
                        // A list variable is spread element by element, so it widens the row by
                        // its length. A nested list, or a list token with no element array, gives
                        // e167.
                        if ((NumTypeFlagSet.List&p.typeFlag)!=0 ) 
                        {
                            if ( p.list!=null && (NumTypeFlagSet.List&p.list[0].typeFlag)==0 )
                            {
                                col=col+p.list.Length;
                            }
                            else
                            {
                                Error.SetErrorMsg(EN.e167,p.col,p.row,p.box);
                                rc=false;
                            }
                        } 
                        else
                        {
                            col++;
                        }
                    }
                    else
                    {
                        // An unresolvable name is reported at the opening bracket of the literal,
                        // not at the name itself.
                        Error.SetErrorMsg(EN.e157,tk.col,tk.row, tk.box);
                        rc=false;
                    }
                }
                else if ( p.id ==SymbolIdent.siQualifier )
                {
                    // A qualifier and the token after it are consumed without adding a column.
                    p.done=CalcState.csUsed;
                    p=p.next;
                    p.done=CalcState.csUsed;
                }
                else 
                {
                    // An apostrophe ends the literal the same way ] does. Any other symbol is e162
                    // and stops the scan.
                    if ( p.id==SymbolIdent.Apostrophe ) break;
                    rc = false;
                    Error.SetErrorMsg(EN.e162,p.col,p.row,p.box);
                    break;
                }
                p=p.next;
            }
            lmax=Math.Max(col,lmax);
            
            // Errors recorded while measuring stop the build before anything is allocated. A
            // literal with no elements gives e180.
            if ( Error.IsError() ) return false;
            else if ( col==0 ) 
            {
                Error.SetErrorMsg(EN.e180,p.col,p.row,p.box);
                return false;
            }
            
            // Example: [1,2;3] measures row = 1 and lmax = 2. A 2 x 2 matrix is allocated, and the
            // second pass fills it as [[1,2],[3,0]].
            if ( row>0) 
            {
                res.list = new Number[row+1];
                res.typeFlag = NumTypeFlagSet.List;
                for ( int i=0; i<=row; i++ ) 
                {
                    res.list[i]=new Number();
                    if ( lmax>0 ) 
                    {
                        res.list[i].list = new Number[lmax];
                        res.list[i].typeFlag = NumTypeFlagSet.List;
                        for ( int j=0; j<lmax; j++ )
                        {
                            res.list[i].list[j]=new Number();
                            // Polling the user break per cell lets a large allocation be
                            // abandoned. false is then returned with res only partly built.
                            if ( CalcTools.UserBreak()) return false;
                        }
                    }
                    else
                    {
                        res.list[i].list=null;
                    }
                }
            }
            else 
            {
                // Without semicolons the result is a single row whose length equals the measured
                // width.
                if ( col>0 )
                {
                    res.list = new Number[col];
                    res.typeFlag = NumTypeFlagSet.List;
                    for ( int i=0; i<col; i++ )
                    {
                        res.list[i]=new Token();
                    }
                }
                else
                {
                    res.list=null;
                }
            }
            // Second pass. col is the write index within the current row and len is the current
            // row index; both start again from the first token.
            col=0;
            len=0;
            p=tk.next;
            while( p!=null && p.name!="]" && rc ) 
            {
                // A range's values are produced by stepping from its start value, which the
                // preceding element already wrote. t starts at a, and each of the nat iterations
                // adds the step (or subtracts it when b < a) before storing. For 1..10:3 this
                // writes 4, 7 and 10 after the 1.
                if( p.id==SymbolIdent.DotPair ) 
                {
                    t=new Token();
                    t.Read((Number)p.prev);
                    pn=new Token();
                    // pn holds the step: the value after the Colon when there is one, otherwise 1.
                    // A zero step reports e110 just after the range.
                    if ( p.next.next.id==SymbolIdent.Colon )
                    {
                        pn.Read((Number)p.next.next.next);
                        if ( pn.val==0 ) Error.SetErrorMsg(EN.e110,p.next.col+1,p.next.row,tk.box);
                    }
                    else
                    {
                        pn.Read(1L);
                    }
                    if ( Number.ALessB(p.prev,p.next) ) {
                        if ( row>0)
                        {
                            for ( int i=1; i<=p.nat; i++ ) {
                                t.Add((Number)t,(Number)pn);
                                res.list[len].list[col].Read((Number)t);
                                col++;
                            }
                        }
                        else 
                        {
                            for ( int i=1; i<=p.nat; i++ ) {
                                t.Add((Number)t,(Number)pn);
                                res.list[col].Read((Number)t);
                                col++;
                            }
                        }
                    }
                    else 
                    {
                        if ( row>0) 
                        {
                            for ( int i=1; i<=p.nat; i++ ) {
                                t.Sub((Number)t,(Number)pn);
                                res.list[len].list[col].Read((Number)t);
                                col++;
                            }
                        }
                        else 
                        {
                            for ( int i=1; i<=p.nat; i++ ) {
                                t.Sub((Number)t,(Number)pn);
                                res.list[col].Read((Number)t);
                                col++;
                            }
                        }
                    }
                    p.done=CalcState.csUsed;
                    p=p.next;
                    t=null;
                }
                else if ( p.id==SymbolIdent.Value || p.id==SymbolIdent.siName )
                {
                    // List values are spread one element per column, matching the width counted in
                    // the first pass.
                    if ((NumTypeFlagSet.List&p.typeFlag)!=0 ) 
                    {
                        for ( int i=0; i<p.list.Length; i++ )
                        {
                            if ( row>0 ) 
                            {
                                res.list[len].list[col].Read(p.list[i]);
                            }
                            else
                            {
                                res.list[col].Read(p.list[i]);
                            }
                            col++;
                        }
                    }
                    else {
                        if (row > 0) {
                            res.list[len].list[col].Read((Number)p);
                        } else {
                            res.list[col].Read((Number)p);
                        }
                        col++;
                    }
                }
                else if ( p.id==SymbolIdent.siParenthesisL ) 
                {
                    // A parenthesised element is evaluated by CalcParenthesis into t and stored as
                    // one entry. In a flat list, a list-valued result gives e191, and a group
                    // token already flagged as a list gives e190. The group's tokens are then
                    // skipped by depth counting and marked used.
                    t=new Token();
                    if ((NumTypeFlagSet.List&p.typeFlag)!=0 )
                    {
                        Error.SetErrorMsg(EN.e190,p.col,p.row,p.box);
                    }
                    else
                    {
                        bool comma = false;
                        if ( row>0) {
                            CalcParenthesis(list,p,ref t,false,ref comma);
                            res.list[len].list[col].Read((Number)t);
                        }
                        else
                        {
                            CalcParenthesis(list,p,ref t,false,ref comma);
                            res.list[col].Read((Number)t);
                            if ((NumTypeFlagSet.List&t.typeFlag)!=0 )
                            {
                                Error.SetErrorMsg(EN.e191,p.col,p.row,p.box);
                            }
                        }
                        col++;
                    }
                    c=1;
                    p=p.next;
                    while( p!=null && c>0 )
                    {
                        if ( p.id==SymbolIdent.siParenthesisR ) c--;
                        else if ( p.id==SymbolIdent.siParenthesisL ) c++;
                        p.done=CalcState.csUsed;
                        p=p.next;
                    }
                    t=null;
                }
                else if ( p.id==SymbolIdent.siSemicolon )
                {
                    // Pads the finished row with zeros up to lmax before moving on to the next
                    // row.
                    while ( col<lmax )
                    {
                        res.list[len].list[col].Read(0L);
                        col++;
                    }
                    col=0;
                    len++;
                }
                else
                {
                    // Inside a range the Colon and step value were already used when the range was
                    // written, so the scan jumps ahead past them.
                    if ( p.id==SymbolIdent.Apostrophe ) break;
                    else if ( p.id==SymbolIdent.siQualifier )
                    {
                        p.done=CalcState.csUsed;
                        p=p.next;
                    }
                    else if ( p.id==SymbolIdent.Colon )
                    {
                        if ( p.next!=null)
                        {
                            p=p.next.next;
                        }
                    }
                }
                if ( p==null) Error.UseErrorPos(EN.e110);
                p.done=CalcState.csUsed;
                p=p.next;
            }
            // The closing token is marked used so outer passes ignore it. The last row is zero
            // padded like the others.
            if ( p!=null ) p.done=CalcState.csUsed;
            while ( col < lmax )
            {
                res.list[len].list[col].Read(0L);
                col++;
            }

            // Success depends only on the error state, so errors set by nested CalcParenthesis
            // calls or by the step check also fail the whole literal.
            rc=!Error.IsError();
            if( rc )
            {
                res.typeFlag = NumTypeFlagSet.List;
                tk.Read((Number)res);
                tk.done=CalcState.csWorked;
            }
            return rc;
        }

        /// <summary>
        /// Approximates the integral of function v as a rectangle sum. After KWTools.Interpreter
        /// has run for v, the sample values are taken from n.list. The bounds are the tokens named
        /// after n with the suffixes a and b, and the divisor is the token IPRE in list. n becomes
        /// (b - a) / IPRE times the sum of the samples. For bounds 0 and 1, IPRE 4 and samples
        /// summing to 2, the result is 0.25 * 2 = 0.5.
        /// </summary>
        public bool CalcIntegral(MathList list, ref Token n, Token v)
        {
            int		i;
            Token	v1 = new Token(), v2 = new Token(), t1, t2;
            string	str="";
            bool	rc;

            rc = KWTools.Interpreter(list, ref n, (v));
            if (rc)
            {
                str = n.name;
                t1 = ListTools.FindToken(n, str + "a");
                t2 = ListTools.FindToken(n, str + "b");

                // v2 is the width of one slice, (b - a) divided by the IPRE value.
                v2.Sub((Number)(t2), (Number)(t1)); //b-a
                v2.Slash(v2, list.SearchToken("IPRE"));

                v1.Read(0L);
                for (i = 0; i < n.list.Length; i++)
                {
                    v1.Add(new Number((Number)(v1)), (n.list[i]));   //y+p[x]
                }
                n.Mul(v1, v2);      //(b-a)/n*(y+p[x])
            }
            return rc;
        }

        /// <summary>
        /// Evaluates a bracket literal that starts at tk. tk.prev is cleared for the duration so
        /// backward scans inside cannot leave the bracket. The list is cut after the closing ] or
        /// apostrophe so CalcInitArray stops there, and both links are restored afterwards. Without
        /// a closing symbol, e202 is reported at the last token scanned, or at tk when nothing
        /// follows it.
        /// </summary>
        public bool	CalcBracket(MathList list,Token tk,ref Token res,bool pro)
        {
            Token	p,tp,xtp;
            bool	rc=true;
            
            tp=tk.prev;
            tk.prev=null;
            xtp=null;
            p=tk.next;
            while (p!=null )
            {
                if ( p.id==SymbolIdent.BracketR || p.id==SymbolIdent.Apostrophe )
                    break;
                xtp=p;
                p=p.next;
            }
            if(p!=null&&( p.id==SymbolIdent.BracketR || p.id==SymbolIdent.Apostrophe ))
            {
                tk.done=CalcState.csUsed;

                Token	xtn=p.next;
                p.next = null;
                p.done = CalcState.csUsed;

                rc=CalcInitArray(list,tk,ref res,pro);

                // The tail is relinked after CalcInitArray whether or not it succeeded. Otherwise
                // the rest of the expression would be invisible to later passes.
                p.next=xtn;
            }
            else
            {
                if ( xtp==null )
                {
                    xtp=tk;
                }
                Error.SetErrorMsg(EN.e202, xtp.col, xtp.row, xtp.box);
            }
            tk.prev=tp;
            return rc;
        }

        /// <summary>
        /// Evaluates the group opened by tk into res. Depth counting finds the matching ). The list
        /// is cut after it and tk.prev is cleared, so the nested Calc sees only the group's tokens;
        /// both links are restored afterwards. Both delimiters are marked used, so the inner worked
        /// token holding the group's value becomes the neighbour seen by outer operators. An
        /// unmatched group is left untouched.
        /// </summary>
        public bool	CalcParenthesis(MathList list,Token tk,ref Token res,bool pro,ref bool comma)
        {
            int c;
            Token	p,tp,t;
            bool	rc=true;
            
            tp=tk.prev;
            tk.prev=null;
            c=1;
            p=tk.next;
            while (p!=null && c>0)
            {
                if ( p.id==SymbolIdent.siParenthesisR ) c--;
                else if ( p.id==SymbolIdent.siParenthesisL) c++;
                if ( c>0 ) p=p.next;
            }
            if ( p!=null && p.id==SymbolIdent.siParenthesisR)
            {
                tk.done=CalcState.csUsed;
                t=p.next;
                p.next=null;
                p.done=CalcState.csUsed;
                // An opening token named [ is tried as an array literal first. If that fails, the
                // group is evaluated as an ordinary expression.
                if ( tk.name!="[" || !CalcInitArray(list,tk,ref res,pro))
                {
                    Calc(list,tk.next,ref res,pro);
                }
                p.next=t;
            }
            tk.prev=tp;
            // rc is not changed by the evaluation. Errors reach callers through Error, which Calc
            // checks after every token.
            return rc;
        }

        /// <summary>
        /// Variant of CalcParenthesis in which, while comma is true, the first comma also closes
        /// the group: the depth drops, comma is cleared and the group ends at that comma. If that
        /// comma sat inside further parentheses, e161 is reported. The single &amp; evaluates both
        /// operands.
        /// </summary>
        public bool	xxxCalcParenthesis(MathList list,Token tk,ref Token res,bool pro,ref	bool comma)
        {
            int	c;
            Token	p,tp, t;
            bool	rc=true;
            
            bool	xxxComma=false;

            tp=tk.prev;
            tk.prev=null;
            c=1;
            p=tk.next;
            while (p!=null && c>0)
            {
                if ( p.id==SymbolIdent.siParenthesisR) c--;
                else if ( p.id==SymbolIdent.siParenthesisL) c++;
                else if ( p.id==SymbolIdent.Comma & comma ) 
                {
                    c--;comma=false;xxxComma=true;
                    if ( c!=0) 
                    {
                        Error.SetErrorMsg(EN.e161,p.col,p.row,p.box);
                    }
                }
                if ( c>0) p=p.next;
            }
            if ( p!=null && (p.id==SymbolIdent.siParenthesisR || xxxComma))
            {
                tk.done=CalcState.csUsed;
                t=p.next;
                p.next=null;
                p.done=CalcState.csUsed;
                if ( tk.name!="[" || !CalcInitArray(list,tk,ref res,pro))
                {
                    Calc(list,tk.next,ref res,pro);
                }
                p.next=t;
            }
            tk.prev=tp;
            return rc;
        }

        /// <summary>
        /// Indexes the list value v with the bracket that follows n and writes the selection into
        /// n. Indices are 1-based: with v = [10,20,30], n[2] yields 20 and n[1,3] yields [10,30].
        /// An index outside 1 to length gives e179. A non-list v gives e216. When n has no
        /// following token, false is returned without a message.
        /// </summary>
        public bool ReadQualifier(MathList list,ref Token n,Token	v)
        {
            Token	p,t,n1,n2;
            Number	num;
            int		i;
            long	j;
            bool	rc=false;
            
            if ( (NumTypeFlagSet.List&v.typeFlag)!=0 )
            {
                if ( n.next!=null )
                {
                    p=new Token();
                    if ( CalcBracket(list,n.next,ref p,false))
                    {
                        n.next.done=CalcState.csUsed;
                        n.typeFlag = NumTypeFlagSet.List;
                        n.list=new Number[p.list.Length];
                        for ( i=0; i<p.list.Length;i++ )
                        {
                            // nat - 1 converts the 1-based index. The range test rejects both 0
                            // and values past the end.
                            j=p.list[i].nat-1;
                            if ( j<v.list.Length && j>=0 )
                            {
                                n.list[i]=new Number();
                                n.list[i].Read(v.list[p.list[i].nat-1]);
                            }
                            else
                            {
                                Error.SetErrorMsg(EN.e179,n.col,n.row,n.box);
                                return false;
                            }
                         }
                        rc=true;
                        // A single selected element is collapsed from a one-item list to a plain
                        // scalar in n.
                        if ( n.list.Length==1) 
                        {
                            num=new Number();
                            num.Read(n.list[0]);
                            n.Read(num);
                            num=null;
                        }
                        // The scan looks for an apostrophe that introduces a second selection. It
                        // stops at the closing ] or at the first still-unused token that follows
                        // an apostrophe.
                        t=n.next;
                        while ( t!=null && t.id!=SymbolIdent.BracketR ) 
                        {
                            t=t.next;
                            if ( t.done!=CalcState.csUsed && t.prev.id==SymbolIdent.Apostrophe ) 
                            {
                                t=t.prev;
                                break;
                            }
                        }
                        // For the second selection, n is linked directly to the apostrophe so the
                        // recursive call treats it as n's bracket. The original links are restored
                        // at the end.
                        if ( t!=null && t.id==SymbolIdent.Apostrophe) 
                        {
                            bool transp=false;

                            n1=n.next;
                            n.next=t;
                            n2=t.prev;
                            t.prev=n;
                            p=new Token();
                            if ( n.list!=null && n.list[0].list!=null ) 
                            {
                                Token	Rv=new Token();

                                Rv.Read((Number)n);
                                p.Transpose(n);
                                transp=true;
                                Rv=null;
                            }
                            else 
                            {
                                p.Read((Number)n);
                            }
                            rc=ReadQualifier(list,ref n,p);
                            // A matrix selection is transposed before the recursive call, so the
                            // second index picks columns. It is transposed back only if the result
                            // is still a matrix.
                            if ( transp && n.list!=null && n.list[0].list!=null )
                            {
                                Token	Rv=new Token();

                                Rv.Read((Number)n);
                                n.Transpose(Rv);
                                Rv=null;
                            }
                            p=null;
                            n.next=n1;
                            t.prev=n2;
                        }
                    }
                }
            }
            else
            {
                Error.SetErrorMsg(EN.e216,n.col,n.row,n.box);
            }
            return rc;
        }

        //Funktion ueberladenpruefung

        public bool	CheckOverload(ref Token v, Token n)
        {
            // Converts n's name into a 64-slot TChar buffer with ListTools.StrToX and runs the
            // overload check with it. A null n returns false.
            TChar[]	u = new TChar[64];
            bool	rc=false;
            
            if ( n!=null ) {
                ListTools.StrToX(n.name,ref u);
                rc=CheckOverload(ref v,u,n);
            }
            return rc;
        }

        /// <summary>
        /// Decides which of several same-named definitions v stands for. v and every later token
        /// whose name matches xs are visited, and at most one of them may carry RectSelected. Two
        /// selected definitions return false, as do duplicates with none selected. A name defined
        /// once returns true with v unchanged. Example: three definitions with only the second
        /// selected switch v to the second.
        /// </summary>
        public bool	CheckOverload(ref Token v, TChar[]	xs, Token	errPos )
        {
            Token	w,app,first;
            bool	rc=true;
            
            if ( (TokenFlagSet.RectSelected&v.flags)!=0 ) w=v;
            else w=null;
            app=ListTools.FindToken(v.next,xs);
            first=app;
            while ( app!=null )
            {
                if ( (TokenFlagSet.RectSelected&app.flags)!=0 )
                {
                    // A second selected definition makes the choice ambiguous, so the check fails
                    // at once.
                    if ( w!=null ) return false;
                    w=app;
                }
                app=ListTools.FindToken(app.next,xs);
            }
            // A flagged definition wins. With no flag, the mere existence of another definition
            // fails the check.
            if ( w!=null ) v=w;
            else if ( first!=null ) return false;
            return rc;
        }

        /// <summary>
        /// Returns true without changing n, so a text box name counts as resolved and n keeps its
        /// current value.
        /// </summary>
        public bool		ReadTextExtention(Box pp,ref Token n)
        {
            bool	rc=true;
            
            return rc;
        }
        /// <summary>
        /// Returns false, and FindIdentifier passes that straight on as its own result.
        /// </summary>
        public bool		ReadPhpScript(Box pp,MathList list,ref Token n)
        {
            return false;
        }

        /// <summary>
        /// Resolves the name in n and writes its value into n. Lookup tries list first, then the
        /// upper-cased name among system functions in the constant list, then the parent list.
        /// Names found nowhere are tried as named boxes, which can expose a program box's variables
        /// through a qualifier. Variables are evaluated on first use and functions are called.
        /// Duplicate definitions are checked unless pro is set. pPage, when given, becomes the
        /// error page while a variable's definition is evaluated.
        /// </summary>
        public bool	FindIdentifier(Box pPage, MathList list, ref	Token	n, bool	pro)
        {
            Token	t,xv;
            string	str="",str2="";
            Box		xPage=null,pg;
            bool	rc=false;

            t = list.SearchToken(n.name);

            if ( t==null )
            {
                str = n.name.ToUpper();
                t = ListTools.FindToken(list.GetFirstConst(), str);
                // The case-insensitive match is accepted only for system functions. Any other
                // constant found this way is discarded.
                if (t!=null && t.id != SymbolIdent.SysFunction)t = null;
            }
            if ( t==null && list.parent!=null ) 
            {
                t=list.parent.SearchToken(n.name);
            }
            if ( t!=null ) 
            {
                // Bussy is set on a variable while its definition is being evaluated. Meeting it
                // here means the definition refers to itself, directly or through other variables,
                // so e118 stops the recursion.
                if ( (TokenFlagSet.Bussy & t.flags)!=0 )
                {
                    Error.SetErrorMsg(EN.e118,n.col,n.row,n.box);
                    return false;
                }
                else if ( t.id==SymbolIdent.siForward )
                {
                    // A forward declaration stands in for the real definition through its
                    // reference. Without one, e472 is reported.
                    if ( t.reference==null ) 
                    {
                        Error.SetErrorMsg(EN.e472,n.col,0,n.box);
                        return false;
                    }
                    else
                    {
                        t=t.reference;
                    }
                } 

                // In the grid list a user function must be referenced with the Function flag on n.
                // Otherwise e493 is recorded, but resolution continues.
                if ( (Object)list == (Object)ListTools.gridList && t.id == SymbolIdent.siFunction ) 
                {
                    if ( (TokenFlagSet.Function & n.flags)==0 ) 
                    {
                        Error.SetErrorMsg(EN.e493,n.col,n.row,n.box);
                    }
                }
                // Duplicate check. With the CalcSelect version flag, CheckOverload picks the
                // selected definition; without it, any second definition of the name after t is
                // e165. The editor error state is reset before reporting.
                if ( !pro ) 
                {
                    if ( (Global.versionCtrl&VersionsControl.CalcSelect)!=0 )
                    {
                        if ( !CheckOverload(ref t, n ) ) 
                        {
                            Error.ResetAEditor();
                            Error.SetErrorMsg(EN.e165,n.col,n.row,n.box);
                            return false;
                        }
                    }
                    else
                    {
                        xv = ListTools.FindToken(t.next, n.name);
                        if ( xv!=null)
                        {
                            Error.ResetAEditor();
                            Error.SetErrorMsg(EN.e165,n.col,n.row,n.box);
                            return false;
                        }
                    }
                }
                if ( t.id==SymbolIdent.Variable) 
                {
                    // typeFlag 0 means the variable has no value yet, so its definition subList is
                    // evaluated into t now, with Bussy set during the call. The newDimension
                    // setting, and the error page when pPage is given, are saved and restored
                    // around the call, so the caller's state is intact afterwards.
                    if ( t.typeFlag==0 ) 
                    {
                        bool	xxdim;
                        xxdim=NumberTools.newDimension;
                        NumberTools.newDimension=(TokenFlagSet.AddDimension&t.flags)!=0;
                        t.flags=t.flags|TokenFlagSet.Bussy;
                        if (pPage != null) {
                            Error.GetErrorPage(ref xPage,ref str2);
                            Error.SetErrorPage(pPage, pPage.spaceName);
                        }
                        rc=Calc(list,t.subList,ref t,false);
                        if (pPage != null) {
                            Error.SetErrorPage(xPage,str2);
                        }
                        t.flags=t.flags&(~TokenFlagSet.Bussy);
                        NumberTools.newDimension=xxdim;
                    }
                    if ( t.typeFlag!=0 ) 
                    {
                        // A name followed by a qualifier selects elements of the list value;
                        // otherwise n simply copies the value.
                        if ( (TokenFlagSet.Qualifier&n.flags)!=0 ) //  Qualifier
                        {
                            rc=ReadQualifier(list,ref n,t);
                        }
                        else
                        {
                            n.Read((Number)t);
                            rc=true;
                        }
                    }
                    else if ( t.typ==SymbolType.stDefine)
                    {
                        // A defined symbol without a value evaluates to 0.
                        n.Read(0L);
                        rc=true;
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e157,n.col,n.row,n.box);
                    }
                }
                else if ( t.id==SymbolIdent.SysFunction) 
                {
                    rc=CallSysFunction(list,ref n);
                }
                else if ( t.id==SymbolIdent.siFunction) 
                {
                    if ( (TokenFlagSet.Integral&n.flags)!=0 )     //integral
                    {
                        rc=CalcIntegral(list,ref n,t);
                    }
                    else 
                    {
                        rc=KWTools.Interpreter(list,ref n,t);
                    }
                    if ( !rc )
                    {
                        // A failed function call or integral reports e110 at the position
                        // currently held by Error.
                        Error.UseErrorPos(EN.e110);
                    }
                }
            }
            else
            {
                // The name is not a symbol, so it may name a box. For a program box written as box
                // name, qualifier, member name, the member is resolved in the box's own list with
                // that box as error page. Its value is then copied into n, and the qualifier and
                // member tokens are marked used.
                pg=Global.FindNamedBox(n.name);
                if ( pg!=null ) 
                {
                    if ( n.next!=null && n.next.id==SymbolIdent.siQualifier )   
                    {
                        if ( pg.boxType==BoxType.Program )
                        {
                            if ( n.next.next!=null ) {
                                n.next.next.reference=n;
                                rc=FindIdentifier(pg,pg.mathList,ref n.next.next,pro);
                                if ( rc ) 
                                {
                                    n.Read((Number)n.next.next);
                                    n.next.next.done=CalcState.csUsed;
                                    n.next.done=CalcState.csUsed;
                                    n.done=CalcState.csWorked;
                                }
                                else 
                                {
                                    Error.SetErrorMsg(EN.e102,n.next.next.col,n.next.next.row,n.next.next.box);
                                }
                            }
                        }
                        else if ( pg.boxType==BoxType.Php )
                        {
                            rc=ReadPhpScript(pg,list,ref n);
                        }
                    }
                    else if ( pg.boxType==BoxType.DBTable )
                    {
                        // rc is set to true regardless of what ReadDBTable returns.
                        ReadDBTable(pg,ref n);
                        rc=true;
                    }
                    else if ( pg.boxType==BoxType.Text ) 
                    {
                        rc=ReadTextExtention(pg,ref n);
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e199,n.col,n.row,n.box);
                    }
                }
                else
                {
                    // Unknown name gives e102. At top level, when the name is not on the first
                    // row, the error page is cleared before reporting.
                    if ( list!=null && list.parent!=null ) 
                    {
                        Error.SetErrorMsg(EN.e102,n.col,n.row,n.box);
                    }
                    else
                    {
                        if ( n.row!=0 )  Error.SetErrorPage(null,"");
                        Error.SetErrorMsg(EN.e102,n.col,n.row,n.box);
                    }
                }
            }
            return rc;
        }

        /// <summary>
        /// Finds the end of the current function argument: the first comma outside any parentheses
        /// or brackets, or the ) that closes the argument list. brc and pac track bracket and
        /// parenthesis depth. In f(a,(b,c),[d,e]) this returns the comma after a, then the comma
        /// after the group, then the final ). Returns null when the list ends first.
        /// </summary>
        private Token FindParameterSeperator(Token tk)
        {
            int	brc = 0, pac = 0;
            
            while (tk != null)
            {
                if (tk.id == SymbolIdent.BracketL) brc++;
                else if (tk.id == SymbolIdent.BracketR) brc--;
                else if (tk.id == SymbolIdent.siParenthesisL) pac++;
                else if (tk.id == SymbolIdent.siParenthesisR) 
                {
                    if (pac == 0) 
                    {
                        return tk;
                    }
                    pac--;
                }
                else if (tk.id == SymbolIdent.Comma && pac == 0 && brc == 0) 
                {
                    return tk;
                }
                tk = tk.next;
            }
            return null;
        }

        /// <summary>
        /// Evaluates up to ten comma-separated arguments of tk into prm and calls the matching
        /// Token method with the array. Each argument is isolated by turning its closing comma into
        /// ) for CalcParenthesis, then into ( so it opens the next argument. The previous separator
        /// is turned back into a comma once the following argument is done. prm slots beyond the
        /// last argument stay null.
        /// </summary>
        public bool CallMultiParameterMathFunction(MathList list,ref Token tk)
        {
            Token[]	prm = new Token[10];
            Token	prD=null,prE=null;
            Token	pr,prX;
            bool	rc=false,comma=true;

            if ( tk.next!=null)
            {
                if ( tk.next.id == SymbolIdent.siParenthesisL )
                {
                    if ( tk.next.done!=CalcState.csUsed)
                    {
                        pr=tk.next;
                        for ( int i=0; i<10; i++ ) 
                        {
                            prX=pr;
                            pr=FindParameterSeperator(prX.next);
                            if ( pr!=null )
                            {
                                if ( pr.id==SymbolIdent.Comma )
                                {
                                    // For f(2,3): the comma becomes ), so ( 2 ) gives prm[0]. The
                                    // comma then becomes ( and opens ( 3 ) for prm[1]. After that
                                    // it is restored to a comma.
                                    pr.id=SymbolIdent.siParenthesisR;
                                    pr.name=")";
                                    prm[i]= new Token();
                                    rc=CalcParenthesis(list,prX,ref prm[i],false,ref comma);
                                    pr.id=SymbolIdent.siParenthesisL;
                                    pr.name="(";
                                    if ( prD!=null )
                                    {
                                        prD.name=",";
                                        prD.id=SymbolIdent.Comma;
                                    }
                                    prD=pr;
                                    // Each parameter gets the source position of its argument's
                                    // opening token.
                                    prm[i].col=prX.col; prm[i].row=prX.row; prm[i].box=prX.box;
                                }
                                else 
                                {
                                    prm[i]= new Token();
                                    rc=CalcParenthesis(list,prX,ref prm[i],false,ref comma);
                                    prm[i].col=prX.col; prm[i].row=prX.row; prm[i].box=prX.box;
                                    if ( prD!=null )
                                    {
                                        prD.name=",";
                                        prD.id = SymbolIdent.Comma;
                                        prD=null;
                                    }
                                    // prE marks the first token after the argument list, where the
                                    // used-marking below stops.
                                    prE=pr.next;
                                    break;
                                }
                            }
                            else
                            {
                                Error.SetErrorMsg(EN.e436, tk.col+tk.name.Length, tk.row, tk.box);
                            }
                        }
                    }
                    else 
                    {
                        // An argument list that is already used counts as evaluated. prE stays
                        // null.
                        rc=true;
                        prE=null;
                    }
                }
                else
                {
                    Error.SetErrorMsg(EN.e119, tk.col+tk.name.Length, tk.row, tk.box);
                }
                // Errors reported by the function bodies default to the position just inside the
                // parenthesis.
                Error.SetErrorPos(tk.next.col+1, tk.next.row, tk.next.box);
            }
            else
            {
                Error.SetErrorMsg(EN.e119, tk.col, tk.row, tk.box);
            }

            switch (tk.id) 
            {
                case SymbolIdent.DuoTest: 	    	    rc=tk.DuoTest(prm);	    break;
                case SymbolIdent.DDB:                   rc=tk.FinanceDDB(prm);break;
                case SymbolIdent.FV:             	    rc=tk.FinanceFV(prm);	break;
                case SymbolIdent.IPmt:          	    rc=tk.FinanceIPmt(prm);	break;          
                case SymbolIdent.IRR:                    rc=tk.FinanceIRR(prm);	break;
                case SymbolIdent.MIRR:         	        rc=tk.FinanceMIRR(prm);	break;
                case SymbolIdent.NPer:           	    rc=tk.FinanceNPer(prm);	break;
                case SymbolIdent.NPV:          	        rc=tk.FinanceNPV(prm);	break;
                case SymbolIdent.Pmt:        	        rc=tk.FinancePmt(prm);	break;
                case SymbolIdent.PPmt:                    rc=tk.FinancePPmt(prm);	break;
                case SymbolIdent.PV:                     rc=tk.FinancePV(prm);	break;
                case SymbolIdent.Rate:          	    rc=tk.FinanceRate(prm);	break;
                case SymbolIdent.SLN:          	        rc=tk.FinanceSLN(prm);	break;
                case SymbolIdent.SYD:          			rc=tk.FinanceSYD(prm);	break;
                
                case SymbolIdent.siJoin:       			rc=tk.Join(prm);		break;
                case SymbolIdent.siFill:				rc=tk.Fill(prm);		break;
                case SymbolIdent.siPatt:				rc=tk.Patt(prm);		break;
                case SymbolIdent.siIncl:				rc=tk.Incl(prm);		break;
                case SymbolIdent.siExcl:				rc=tk.Excl(prm);		break;
                case SymbolIdent.siShl:				    rc=tk.Shl(prm);			break;
                case SymbolIdent.siShr:				    rc=tk.Shr(prm);			break;
                
                case SymbolIdent.Triangle:				rc=tk.Tridim(prm);		break;
                case SymbolIdent.Rectangle:            rc=tk.Rectan(prm);	break;
                case SymbolIdent.Rhombus:        		rc=tk.Rhombus(prm);		break;
                case SymbolIdent.Rhomboid:           rc=tk.Rhomboid(prm);	break;
                case SymbolIdent.Trapezoid:          rc=tk.Trapezoid(prm);	break;
                case SymbolIdent.Circle:         		rc=tk.Circle(prm);		break;
                case SymbolIdent.Trigonometry:       rc=tk.Trigonometry(prm);break;
                case SymbolIdent.Cube:           		rc=tk.Cube(prm);		break;
                case SymbolIdent.Electric:           rc=tk.Electric(prm);	break;
                default: break;
            }
            // Tokens from the ( up to prE are marked used. When prE is null, the loop marks
            // everything after tk to the end of the list.
            tk.done=CalcState.csWorked;
            pr= tk.next;
            while (pr!=prE ) 
            {
                pr.done=CalcState.csUsed;
                pr=pr.next;
            }
            return rc;
        }

        /// <summary>
        /// Applies a one-argument system function. The parenthesised argument is evaluated with tk
        /// itself as the result target. The first token after tk that is not used then holds the
        /// argument's value and is consumed as the operand. In sin(1+2) that is the + token holding
        /// 3, so tk becomes sin(3). A missing or malformed argument list gives e119.
        /// </summary>
        public bool CallSysFunction(MathList	list,ref Token	tk)
        {
            Token	tp;
            bool	rc=false,comma=false;
            
            if ( tk.next!=null)
            {
                if ( tk.next.id == SymbolIdent.siParenthesisL )
                {
                    if ( tk.next.done!=CalcState.csUsed) 
                    {
                        rc=CalcParenthesis(list,tk.next,ref tk,false,ref comma);
                    }
                    else {rc=true;}
                }
                else
                {
                    Error.SetErrorMsg(EN.e119, tk.col+tk.name.Length, tk.row, tk.box);
                }
                Error.SetErrorPos(tk.next.col+1, tk.next.row, tk.next.box);
            }
            else
            {
                Error.SetErrorMsg(EN.e119, tk.col, tk.row, tk.box);
            }
            if ( rc ) 
            {
                // Used tokens are skipped, so the operand is whichever inner token survived the
                // argument's reduction.
                tp=tk.next;
                while ( tp!=null && tp.done==CalcState.csUsed ) 
                {
                    tp=tp.next;
                }
                if ( tp!=null )
                {
                    tp.done=CalcState.csUsed;
                    switch (tk.id) 
                    {
                        case SymbolIdent.ArcCos:			tk.ArcCos(tp); break;	
                        case SymbolIdent.ArcSin:			tk.ArcSin(tp); break;
                        case SymbolIdent.ArcTan:			tk.ArcTan(tp); break;	
                        case SymbolIdent.Cos:				tk.Cos(tp); break;
                        case SymbolIdent.Cosh:				tk.Cosh(tp); break;
                        case SymbolIdent.Cot:				tk.Cot(tp); break;
                        case SymbolIdent.Deg:				tk.Deg(tp); break;
                        case SymbolIdent.Rad:				tk.Rad(tp); break;
                        case SymbolIdent.siSin:				tk.Sin(tp); break;
                        case SymbolIdent.siSinh:				tk.Sinh(tp); break;
                        case SymbolIdent.Tan:				tk.Tan(tp); break;
                        case SymbolIdent.Tanh:				tk.Tanh(tp); break;
                        case SymbolIdent.Trunc:				tk.Trunc(tp); break;
                        
                        case SymbolIdent.Log:				tk.Log(tp);	break;
                        case SymbolIdent.Log2:				tk.Log2(tp); break;
                        // Ld is an alias that also computes Log2.
                        case SymbolIdent.Ld:				tk.Log2(tp); break;
                        case SymbolIdent.Log8:				tk.Log8(tp); break;
                        case SymbolIdent.Log10:				tk.Log10(tp);break;
                        case SymbolIdent.Lg:				tk.Lg(tp);	break;
                        case SymbolIdent.Log16:				tk.Log16(tp);break;
                        case SymbolIdent.Ln:				tk.Ln(tp);	break;
                        case SymbolIdent.Exp:				tk.Exp(tp); break;
                        case SymbolIdent.Not:				tk.Not(tp);	break;
                        
                        case SymbolIdent.Abs:				tk.Abs(tp);	break;
                        case SymbolIdent.Sqr:				tk.Sqr(tp); break;
                        case SymbolIdent.Sqrt:				tk.Sqrt(tp); break;
                        case SymbolIdent.Root:				tk.Root(tp); break;
                        
                        case SymbolIdent.Int:				tk.Int(tp); break;
                        case SymbolIdent.Round:				tk.Round(tp); break;
                        case SymbolIdent.Frac:				tk.Frac(tp); break;
                        case SymbolIdent.Sum:				tk.Sum(tp); break;
                        case SymbolIdent.Sort:				tk.Sort(tp); break;
                        case SymbolIdent.DSort:				tk.DSort(tp); break;
                        case SymbolIdent.Mean:				tk.Mean(tp); break;
                        case SymbolIdent.Median:			tk.Median(tp); break;
                        case SymbolIdent.SMin:				tk.Min(tp);	break;	
                        case SymbolIdent.SMax:				tk.Max(tp);	break;
                        case SymbolIdent.Count:				tk.Count(tp); break;
                        
                        case SymbolIdent.Variance:			tk.Variance(tp); break;
                        case SymbolIdent.StdDev:			tk.StdDev(tp); break;
                        case SymbolIdent.SVariance:			tk.SVariance(tp); break;
                        case SymbolIdent.SStdDev:			tk.SStdDev(tp); break;
                        
                        case SymbolIdent.Prod:				tk.Prod(tp); break;
                        case SymbolIdent.Cusum:				tk.Cusum(tp); break;
                        case SymbolIdent.Diff:				tk.Diff(tp); break;
                        
                        case SymbolIdent.Quart1:			tk.Quart1(tp); break;
                        case SymbolIdent.Quart3:				tk.Quart3(tp); break;
                        case SymbolIdent.QRange:				tk.QRange(tp); break;
                        
                        case SymbolIdent.Transpose:			tk.Transpose(tp); break;
						case SymbolIdent.Average:			tk.Aver(tp);	break;
                        
                        case SymbolIdent.Rnd:				tk.Rnd(tp);	break;
                        case SymbolIdent.URnd:				tk.URnd(tp); break;
                        
                        case SymbolIdent.Dim:				tk.Dim(tp); break;
                        case SymbolIdent.Cols:				tk.Cols(tp); break;
                        case SymbolIdent.Rows:				tk.Rows(tp); break;
                        case SymbolIdent.DTime:				tk.DTime(tp); break;
                        case SymbolIdent.DTimeF:				tk.DTimeF(tp); break;
                        
                        case SymbolIdent.Det:				tk.Det(tp); break;
                        case SymbolIdent.Invx:				tk.Invx(tp); break;
                        case SymbolIdent.siIndex:			tk.Index(tp); break;
                        case SymbolIdent.Sign:				tk.Sign(tp); break;	

                        case SymbolIdent.Ceil:				tk.Ceil(tp); break;
                        case SymbolIdent.Floor:				tk.Floor(tp); break;
                        default: break;
                     }
                    tk.done=CalcState.csWorked;
                 }
              }
            return rc;
        }

        /// <summary>
        /// Reduces the token list starting at tok and leaves the value in res. Passes 0 to 7 each
        /// walk the whole list and reduce only raw tokens of their tier, so precedence follows from
        /// pass order: in 2 + 3 * 4, * is reduced in pass 4 and + in pass 5. A user break before
        /// starting, any recorded error, a false step result or the terminated flag ends evaluation
        /// with res set to 0 and false returned.
        /// </summary>
        public bool	Calc(MathList list,Token tok,ref Token res,bool pro)
        {
            byte		i;
            Token	tk;
            bool	rc=true;
			
            // A null start or a pending user break fails before any pass runs, without touching
            // res.
            if ( tok==null ||  CalcTools.UserBreak() ) return false;
            
            for ( i=0; i<=7; i++ ) 
            {
            	tk=tok;
            	while (tk!=null)
                {
                	// Tokens consumed or computed earlier, by a previous pass or by a nested call,
                	// are left alone.
                	if (tk.done == CalcState.csRaw)
                	{
						// Each raw token becomes the default error position, so a failure without
						// an explicit position points at it.
						Error.SetErrorPos(tk.col, tk.row, tk.box); 
                   	 	switch(i)
                   	 	{
                			// Pass 0 resolves everything that yields a value: one-argument
                			// functions, multi-argument functions, names, groups and bracket
                			// literals. Operators in later passes can then treat these as ready
                			// operands.
                			case 0:
                				switch (tk.id)
                				{
	                				case SymbolIdent.Cols:  
    	            				case SymbolIdent.Det: 
    	            				case SymbolIdent.Invx: 
    	            				case SymbolIdent.Root: 
            		        		case SymbolIdent.Rows: 
                    				case SymbolIdent.Abs: 
                    				case SymbolIdent.AddOn: 
                    				case SymbolIdent.ArcCos: 
                    				case SymbolIdent.ArcSin: 
                    				case SymbolIdent.ArcTan: 
	            					case SymbolIdent.Average:  
	            					case SymbolIdent.Cos: 
	            					case SymbolIdent.Cosh: 
	            					case SymbolIdent.Cot: 
              						case SymbolIdent.Count: 
               						case SymbolIdent.Cusum: 
             						case SymbolIdent.Ceil: 
		                			case SymbolIdent.Deg: 
               						case SymbolIdent.Diff: 
		                			case SymbolIdent.Dim: 
                					case SymbolIdent.DSort: 
									case SymbolIdent.DTime: 
									case SymbolIdent.DTimeF: 
									case SymbolIdent.Exp: 
									case SymbolIdent.Frac: 
									case SymbolIdent.Floor: 
									case SymbolIdent.Int: 
                					case SymbolIdent.siIndex: 
                					case SymbolIdent.Ld: 
                					case SymbolIdent.Lg: 
                					case SymbolIdent.Ln: 
                					case SymbolIdent.Log: 
                					case SymbolIdent.Log2: 
                					case SymbolIdent.Log8: 
                					case SymbolIdent.Log10: 
                					case SymbolIdent.Log16:
                					case SymbolIdent.Mean: 
									case SymbolIdent.Median:
                					case SymbolIdent.Not:   
	            					case SymbolIdent.Prod: 
                					case SymbolIdent.Quart1: 
                					case SymbolIdent.Quart3: 
									case SymbolIdent.QRange: 
                					case SymbolIdent.Rad: 
                					case SymbolIdent.Rnd: 
									case SymbolIdent.Round: 
                					case SymbolIdent.siSin: 
                					case SymbolIdent.siSinh: 
				                	case SymbolIdent.SMin: 
                					case SymbolIdent.SMax: 
                 					case SymbolIdent.Sort: 
                					case SymbolIdent.Sqr: 
                					case SymbolIdent.SStdDev: 
                					case SymbolIdent.StdDev: 
                					case SymbolIdent.Sum: 		  
                   					case SymbolIdent.Sqrt: 
                					case SymbolIdent.Sign:
                					case SymbolIdent.SVariance: 
                					case SymbolIdent.Tan: 
                					case SymbolIdent.Tanh: 
                					case SymbolIdent.Transpose: 
                					case SymbolIdent.Trunc: 
                					case SymbolIdent.URnd: 
                					case SymbolIdent.Variance: 
										rc=CallSysFunction(list,ref tk); break;

                               
                					case SymbolIdent.siExcl:
                					case SymbolIdent.siIncl:
                					case SymbolIdent.siFill:                                                 
                					case SymbolIdent.siJoin:   
                					case SymbolIdent.siPatt:   
                					case SymbolIdent.siShl:
                					case SymbolIdent.siShr: 
                                        
                                    
                                        // The set-style functions above share this call with the
                                        // finance and geometry functions. Their outcome reaches
                                        // Calc only through Error, because rc is not assigned
                                        // here.
                                        case SymbolIdent.DDB: 
                                        case SymbolIdent.FV: 
                                        case SymbolIdent.IPmt:  
                                        case SymbolIdent.IRR: 
                                        case SymbolIdent.MIRR: 
                                        case SymbolIdent.NPer: 
	                					case SymbolIdent.NPV: 
    	            					case SymbolIdent.Pmt: 				
        	        					case SymbolIdent.PPmt: 
		                				case SymbolIdent.PV: 
                						case SymbolIdent.Rate: 
                						case SymbolIdent.SLN: 
			                			case SymbolIdent.SYD: 
			                			case SymbolIdent.Triangle: 
                						case SymbolIdent.Rectangle:
                						case SymbolIdent.Rhombus: 
                						case SymbolIdent.Rhomboid: 
                						case SymbolIdent.Trapezoid: 
                						case SymbolIdent.Electric: 
                						case SymbolIdent.Circle: 
                						case SymbolIdent.Trigonometry: 
                						case SymbolIdent.Cube: 
                							CallMultiParameterMathFunction(list,ref tk); break;
                            
                    						case SymbolIdent.siFunction:
                					case SymbolIdent.siName:
                        						rc = FindIdentifier(null, list, ref tk,pro);  break;
                    						// Groups are reduced in the same pass as names, so an
                    						// inner result token exists before any outer operator
                    						// looks for neighbours.
                    						case SymbolIdent.siParenthesisL:
                								if ( tk.done!=CalcState.csUsed )
                							    {
                                    						bool	xxComma=false;
                        							rc = CalcParenthesis(list,tk,ref res,pro,ref xxComma); 
                                               }
                							   break;
                    						case SymbolIdent.BracketL:
                								if ( tk.done!=CalcState.csUsed )
                							    {
                        							rc = CalcBracket(list,tk,ref res,pro);
                								}
                							   break;
                						default: break;
								}
								break;
                			// Power binds tightest among operators. A range or comma still raw at
                			// this point was not consumed by an array literal or argument list, so
                			// it is an error. A raw qualifier joins its neighbours as a string.
                			case 1:
                				switch (tk.id)
                				{
                    					case SymbolIdent.siPower:		rc=CalcPower(tk); break;
                					case SymbolIdent.DotPair:		Error.SetErrorMsg(EN.e160,tk.col,tk.row,tk.box); 
							                              break;
                					case SymbolIdent.Comma:			Error.SetErrorMsg(EN.e161,tk.col,tk.row,tk.box); 
                              							break;
                					case SymbolIdent.siQualifier:    	    rc=CalcStringConnector(tk); break;
                    					default: break;
                               }
                               break;
                			// The not operators are recognised in pass 2 but not computed.
                			case 2:
                				switch (tk.id)
                				{
                					case SymbolIdent.siNotBool:  						   break; 
                					case SymbolIdent.siNotBit:						   break;
                					default: break;
                				}
                				break;
                			// Products whose right neighbour carries a unit are reduced in pass 3,
                			// one pass ahead of the other multiplicative operators. The unit test
                			// reads tk.next directly rather than NextNode.
                			case 3:
                				switch (tk.id)
                				{
                					case SymbolIdent.siTimes:							
                                		if ( tk.next!=null && tk.next.unit!=null ) 
                                		{
                                    			rc = CalcTimes(tk);
                                		}
                                		break;
                						default: break;
                				}
                				break;
                			// Multiplicative tier: products, divisions, modulo, bitwise and
                			// logical AND, and matrix product, reduced left to right.
                			case 4:
                				switch(tk.id)
                				{
                					case SymbolIdent.siTimes:				rc = CalcTimes(tk); break;
                					case SymbolIdent.siSlash:				rc = CalcSlash(tk); break;
                					case SymbolIdent.Div:					rc = CalcDiv(tk); break;
                					case SymbolIdent.AndBit:					rc = CalcAndBit(tk);  break;
										
                					case SymbolIdent.siMod:					rc = CalcMod(tk); break;
                					case SymbolIdent.AndBool:				rc = CalcAndBool(tk); break;
									case SymbolIdent.MatrixMul:				rc = CalcMatrixMul(tk);break;
										
                					default:  break;
								}
								break;
                			// Additive tier, including the OR and XOR operators, so these bind
                			// more loosely than the multiplicative ones.
                			case 5:
                				switch(tk.id)
                				{
                					case SymbolIdent.siPlus:					rc=CalcPlus(tk); break;
                					case SymbolIdent.siMinus:				rc=CalcMinus(tk); break;
                					case SymbolIdent.OrBit:					rc= CalcOrBit(tk); break;
                					case SymbolIdent.XorBit:					rc=CalcXorBit(tk); break;
                					case SymbolIdent.siOrBool:				rc = CalcOrBool(tk); break;
                					default: break;
								}
								break;
                			// Comparisons bind loosest. The membership symbol is recognised but
                			// not computed.
                			case 6:
                				switch(tk.id)
                				{
                					case SymbolIdent.siIn:					break;
                					case SymbolIdent.siEqual:				rc=CalcEqual(tk); break;
                					case SymbolIdent.siNotEqual:				rc=CalcNotEqual(tk); break;
                					case SymbolIdent.siLess:					rc=CalcLess(tk); break;
                					case SymbolIdent.siLessEqual:			rc=CalcLessEqual(tk); break;
                					case SymbolIdent.siGreater:				rc=CalcGreater(tk); break;
                					case SymbolIdent.siGreaterEqual:			rc=CalcGreaterEqual(tk); break;
                					default: break;
                				}
                				break;
                			default: break;
                		}
                	}
                	// Last pass: every token not marked used is read into res in list order. After
                	// a full reduction only the outermost result token remains, such as the + in 2
                	// + 3 * 4.
                	if (i == 7 && tk.done != CalcState.csUsed) 
                	{
                    		res.Read((Number)tk);
                	}
                	tk = tk.next;
                	// Checked after every token, so an error stops the current pass immediately.
                	if (Error.IsError()) { rc = false; }
                	if (!rc || terminated) { break; }
                }
                // On failure the partial result is replaced by 0 before returning.
                if (!rc || terminated) 
                {
                	res.Read(0L);
                    	return false;
                }
            }
            return rc;
        }

        /// <summary>
        /// Returns false without reading anything and leaves n as it was.
        /// </summary>
        public bool ReadDBTable(Box pp,ref Token n)
        {
            return false;
        }
    }
}
