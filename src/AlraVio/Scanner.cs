using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Shapes;
using System.Windows.Controls;
using System.Windows.Forms;

///
/// Interpreter of Expression engine.
///
namespace AlraVio
{
    public class Scanner
    {
        private enum RootErr
        {
            noRootError = 0,
            rootBrackOrLineError,
            missingRootLineError
        }

        /// <summary>
        /// End character for line, separate lines.
        /// </summary>
        public const char cut = ';';

        /// <summary>
        /// Line buffer, reread 8 KB to 64 KB
        /// </summary>
        private const int streamLen = 8000;

        /// <summary>
        /// Sigma is read as a sum.
        /// </summary>
        private const bool sigmaIsSum = true;

        /// <summary>
        /// Highest root bit that is terminated.
        /// </summary>
        private const int lastRootBit = 7;

        /// <summary>
        /// Input stream pointer
        /// </summary>
        private int streamIndex;

        /// <summary>
        /// Next position of the stream.
        /// </summary>
        public TChar[] stream;

        /// <summary>
        /// Next position of the cursor col column.
        /// </summary>
        private int nextCol;

        /// <summary>
        /// Next position of the cursor row strings.
        /// </summary>
        private int nextRow;

        /// <summary>
        /// TextGrid cell with one character which can be a virtual character.
        /// </summary>
        private TChar readChar;

        /// <summary>
        /// Previous TextGrid cell.
        /// </summary>
        private TChar prevChar;

        /// <summary>
        /// TextGrid is a matrix of alphanumeric characters where individual characters can be bound to each other so that the mathematical expression is transcribed.
        /// TextGrid is part of MathBox.
        /// </summary>
        private TextGrid tg;

        /// <summary>
        /// Current position of the cursor col column.
        /// </summary>
        private int actCol;

        /// <summary>
        /// Current position of the cursor row line.
        /// </summary>
        private int actRow;

        /// <summary>
        /// Last chance, end of line.
        /// </summary>
        private bool endOfRoute;

        /// <summary>
        /// A variable for the implict operation in the mathematical expression. The function is used only during the calculation phase.
        /// </summary>
        private long operatorIndex;

        /// <summary>
        /// User variable definition marked with ':'.
        /// </summary>
        private bool expressStarted;

        /// <summary>
        /// Disarm the line.
        /// </summary>
        private bool cont;

        /// <summary>
        /// Another operator is not allowed unless an operator is inserted.
        /// </summary>
        private bool awaitOperator;

        /// <summary>
        /// Numerator in fractions is true or partitions in brackets to form together with the partitioning.
        /// </summary>
        private bool numeratorMode;

        /// <summary>
        ///  In fractions, the denominator line.
        /// </summary>
        private int slashRow;

        /// <summary>
        /// The exponential expression is in.
        /// </summary>
        private bool expoMode;

        /// <summary>
        /// Under the integral limit line.
        /// </summary>
        private int integralRow;

        /// <summary>
        /// Upper and lower limit that involves the clip area.
        /// </summary>
        private bool integralLimiter;

        /// <summary>
        /// If the integral area, continue after the integral.
        /// </summary>
        private bool integralMode;

        /// <summary>
        /// Column storage for definition in the cursor block and the final comparison.
        /// </summary>
        private int outCol;

        /// <summary>
        /// String storage for definition in the cursor blocks and the final comparison.
        /// </summary>
        private int outRow;

        /// <summary>
        /// For functions p (x ;;; n) which has a variable number of argument.
        /// </summary>
        private bool multiArgFunc;

        /// <summary>
        /// Defining a variable is not a letter or a number only symbol. When the deletion of the variable is replaced with virtual symbol number.
        /// </summary> 
        private int virtualVarCnt;

        /// <summary>
        /// A variable for the integral, when using the function p (integral (x; (1, 3);; x ^ 2).
        /// </summary>
        private string integralName;

        /// <summary>
        /// Position of the end integral.
        /// </summary>
        private int integralEndPos;

        /// <summary>
        /// Counters of the open bracket fields.
        /// </summary>
        private int openParCnt;

        /// <summary>
        /// If the scanner ends up in an endless loop, abort and give an error message. 
        /// </summary>
        private int loopCnt;

        private bool colonImplied;

        private bool dotPair;

        private bool askParaList;
        
        /// <summary>
        /// Whether there is an open parameter list.
        /// </summary>
        private bool openParaList;

        private bool commaAllowed;

        private bool semicolonAllowed;

        /// <summary>
        /// Coed definition of variables prefixed with ':'.
        /// </summary>
        private bool colonIsFieldStep;

        /// <summary>
        /// Kind of root saved on level. Square root, 3rd root, 4th root, etc.
        /// </summary>
        private CalcRootFlagSet savRootSet;

        /// <summary>
        /// Check if an equal sign must be inserted at input.
        /// </summary>
        private bool insertEqualSign;

        /// <summary>
        /// Check that an equal sign must be added in a virtual reality when no equals are defined as input.
        /// </summary>
        private bool  insertEqualLock;

        /// <summary>
        /// Check if you process a block already if you're going to avoid double processing
        /// </summary>
        private int insertEqualCol;

        /// <summary>
        /// Line number.
        /// </summary>
        private int insertEqualRow;

        /// <summary>
        /// Read mode, whether, in the current block where the cursor is, there is a definition in the same block, second block or block with variable only.
        /// </summary>
        private bool arrayQualifier;

        /// <summary>
        /// Read mode, if the current block where the cursor is, is empty or undefined.
        /// </summary>
        private bool fieldDefinition;

        /// <summary>
        /// Display mode for this expression, whether equality is needed in the expression or not.
        /// </summary>
        private WSMode displayMode;

        /// <summary>
        /// Read mode, whether, in the current block where the cursor is, there is a definition in the same block, second block or block with variable only.
        /// </summary>
        private WSMode wsMode;

        /// <summary>
        /// Scan grid.
        /// </summary>
        /// <returns></returns>
        public bool ScannGrid()
        {
            bool rslt = true;

            // TChar array for the stream of operators and variables.
            streamIndex = 0;
            stream = new TChar[streamLen];
            virtualVarCnt = 1;

            //Length of fields from name of variable and equal sign. = Label
            displayMode = wsMode;
            wsMode = WSMode.wsMulti;

            TChar modifier;

            // Loop in all boxes.
            for (Box box = Global.boxList; box != null; box = box.next)
            {
                // Only calculate the current block (TextGrid) and non empty blocks.
                if (box is MathBox && (box as MathBox).IsValid)
                {
                    tg = (box as MathBox).textGrid;

                    nextCol = 0;
                    nextRow = 0;
                    readChar = new TChar();
                    actCol = 0;
                    actRow = 0;
                    endOfRoute = false;

                    expressStarted = false;
                    awaitOperator = false;
                    cont = true;
                    numeratorMode = false;
                    slashRow = 0;

                    expoMode = false;
                    commaAllowed = false;
                    semicolonAllowed = false;

                    insertEqualSign = false;
                    insertEqualLock = false;
                    insertEqualCol = 0;
                    insertEqualRow = 0;

                    colonImplied = false;
                    dotPair = false;

                    savRootSet = 0;

                    askParaList = false;
                    openParaList = false;

                    loopCnt = 0;
                    integralRow = 0;
                    integralLimiter = false;
                    integralMode = false;
                    openParCnt = 0;

                    // Go to no route, that the cursor is in no defined area.
                    if (tg.route != null)
                    {
                        // Skip empty cells at the start.
                        bool boxRslt = true;
                        for (; boxRslt && readChar.dblChar == 0; boxRslt = GetChar(ref readChar)) ;

                        if (!ScannLoop()) rslt = false;
                    }

                    // Wrap up the integral argument, if integral mode was terminate incorrect.
                    if (integralMode) InsertIntegralAssing();

                    // If a bit of calculated roots in any, close it off.
                    if (savRootSet != 0) CalcRootEnd(true);

                    // Equal sign must be inserted at the end, before row in which the label is located
                    if (insertEqualSign)
                    {
                        modifier = new TChar();
                        modifier.baseChar = Scanner.cut;
                        PutChar(modifier);
                    }
                }
            }

            return rslt;
        }

        /// <summary>
        /// Make it easy to see what is at the time in the debugger.
        /// </summary>
        private void XStreamToString()
        {
            string stl = "";
            int index = 0;

            while (stream[index].long64 != 0)
            {
                stl += stream[index].baseChar;
                index++;
            }
        }

        /// <summary>
        /// Insert a virtual variable if the variable name is anything other than characters from a to Å and from A to Å.
        /// </summary>
        /// <param name="equal"></param>
        private void InsertVirtalVar(bool equal)
        {
            // Saving the value, virtualVarCnt.ToString();
            string virtualVarStr = "";
            virtualVarStr = virtualVarCnt.ToString();

            // Increment.
            virtualVarCnt++;

            PutChar(Scanner.cut);
            PutChar('@');

            // Digits of the counter.
            for (int i = 0; i < virtualVarStr.Length; i++)
            {
                TChar cch = new TChar();
                cch.baseChar = virtualVarStr[i];
                PutChar(cch);
            }

            PutChar(Scanner.cut);

            if (equal)
            {
                TChar cch = new TChar();
                cch.baseChar = '=';
                PutChar(cch);
            }
        }

        /// <summary>
        /// Set the mode depending of datausage. The expression is self contained, or there is a defined variabel somewhere or that the value of the expression can be assigned to another variable.
        /// </summary>
        /// <param name="aCol">Col in block.</param>
        /// <param name="aRow">Row in block.</param>
        private void SetMode(int aCol, int aRow)
        {
            // Local variables.
            Rect rect;
            rect = new Rect();
            wsMode = WSMode.wsSingle;
            bool eqSign = false;

            //  Go to expression area but only if there is no marked area.
            if (Router.SeekExpressionRect(tg, aCol, aRow, ref rect))
            {
                // Rect left to rect right
                for (int col = rect.left; col <= rect.right; col++)
                {
                    // Columns from box left to box right
                    // Count '='
                    if (tg.textCell[col, aRow].baseChar == '=')
                    {
                        // Found second '=' sign, read to end and return 
                        if (eqSign)
                        {
                            wsMode = WSMode.wsMulti;
                            return;
                        }
                        else
                        {
                            // Sign found
                            eqSign = true;
                            wsMode = WSMode.wsSinglePos;
                            // Record '=' position
                            outCol = col + 1;
                            outRow = aRow;
                        }

                        // If equal was found and we are in single position mode and there is something afteer equal and we dont have a textbox with variable name active.
                    }
                    // x = 29 * 4 + 6; x
                    else if (eqSign && wsMode == WSMode.wsSinglePos && tg.textCell[col, aRow].long64 != 0 && (tg.textCell[col, aRow].flags & CharFlagSet.cfRem) == 0)
                    {
                        wsMode = WSMode.wsSingle;
                    }
                }// End read loop

                if (wsMode == WSMode.wsSinglePos) return;

                // Long formular, '=' sign was paired with a value, may be an operator result  
                if ((wsMode == WSMode.wsSingle && eqSign) == true)
                {
                    wsMode = WSMode.wsSingleVar;
                    return;
                }
            }

            return;
        }

        /// <summary>
        /// View what char will be next in expression.
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        private bool PreView(ref TChar ch)
        {
            if (endOfRoute != true)
            {
                ch = tg.textCell[nextCol, nextRow];
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// In some scanning situation colon have to be inserted to check a va.
        /// </summary>
        /// <param name="c"></param>
        private void InsertColon(ref TChar c)
        {
            if (colonImplied)
                colonImplied = false;

            else if (actCol > 0 && (tg.textCell[nextCol, nextRow].baseChar != ':'))
            {
                // Should be same.
                for (int lastCalcRow = actRow; lastCalcRow <= nextRow; lastCalcRow++ )
                {
                    CalcRootEnd(true);
                    savRootSet = 0;

                    colonImplied = true;
                    c = new TChar();
                    c.baseChar = ':';
                    c.row = lastCalcRow;
                    c.flags |= CharFlagSet.cfNewExpression;
                }
            }
        }

        /// <summary>
        /// Insert counting letter in correct position, to analyze when writing in and reading out.
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        private bool GetChar(ref TChar c)
        {
            bool bRtn = true;

            // Go to next input needed to get result.
            if (endOfRoute == false)
            {
                if (actCol == nextCol && actRow == nextRow)
                {
                    if (loopCnt > 2)
                    {
                        bRtn = false;
                        Error.SetErrorMsg(EN.e110, actCol, actRow, c.textGrid.mathBox);
                    }
                    else
                        loopCnt++;
                }
                else
                {
                    loopCnt = 0;
                }

                // Update input stream.
                prevChar = tg.textCell[actCol, actRow];
                actCol = nextCol;
                actRow = nextRow;
                c = tg.textCell[actCol, actRow];
                if (c.textGrid != null)
                    tg = c.textGrid;
                c.textGrid = tg;

                // A empty block with only a label or a cell with new expression flag.
                if ((c.flags & CharFlagSet.cfNewExpression) != 0 && c.baseChar != ' ' && c.baseChar != ':')
                {
                    c = new TChar();
                    c.baseChar = ':';
                    c.flags = CharFlagSet.cfNewExpression;

                    // Clear.
                    tg.textCell[actCol, actRow].flags &= ~CharFlagSet.cfNewExpression;
                }
                else
                {
                    // Update route information, where is impossible to go.
                    nextCol = tg.route[actCol, actRow].nextCol;
                    nextRow = tg.route[actCol, actRow].nextRow;

                    // Last result, end of stream (row).
                    if (nextCol == 0 && nextRow == 0)
                    {
                        endOfRoute = true;
                    }
                }

                if (savRootSet != tg.rootInfo[actCol, actRow].calcFlags)
                {
                    CalcRootEnd(false);
                }

                if (insertEqualLock == false && c.baseChar != 0)
                {
                    // Update mode, just on charactre row.
                    SetMode(actCol, actRow);

                    if (actRow != nextRow)
                    {
                        // Expression is not self contained.
                        if (wsMode == WSMode.wsSingle)
                        {
                            // Insert 
                            insertEqualSign = true;
                            insertEqualCol = c.col + 1;
                            insertEqualRow = actRow;
                        }
                    }

                    insertEqualLock = true;
                }
            }
            else
                bRtn = false;

            return bRtn;
        }

        /// <summary>
        /// Terminate root and thir relative virtual bracket group.
        /// </summary>
        private void CalcRootEnd(bool noTest)
        {
            CalcRootFlagSet tRootFlag;

            // One root bit at a time.
            for (CalcRootBits crb = CalcRootBits.caRoot1; (int)crb <= lastRootBit; crb++)
            {
                //... Calc Root Flag Set.
                tRootFlag = (CalcRootFlagSet)(1 << (int)crb);

                // If flag is set and markRoot, end of root.
                if ((tRootFlag & savRootSet) != 0 && (noTest || (tRootFlag & tg.rootInfo[actCol, actRow].calcFlags) == 0))
                {
                    PutChar(Scanner.cut);
                    TChar bra;
                    InitVirtualBracket(out bra, ')');
                    PutChar(bra);
                }
            }

            savRootSet = tg.rootInfo[actCol, actRow].calcFlags;
        }

        /// <summary>
        /// Write virtual bracket at currnet position.
        /// </summary>
        /// <param name="b"></param>
        /// <param name="c"></param>
        private void InitVirtualBracket(out TChar b, char c)
        {

            b = new TChar();
            b.baseChar = c;
            b.flags |= CharFlagSet.cfVirtual;
            b.col = readChar.col;
            b.row = readChar.row;
        }

        /// <summary>
        /// Write out to expression string with index.
        /// </summary>
        private void PutChar(TChar c)
        {
            if (streamIndex < stream.Length)
            {
                c.textGrid = tg;

                // Copy to class stream (string) at the position streamIndex
                stream[streamIndex] = c;
                streamIndex++;
            }
        }

        /// <summary>
        /// Write out one char  c in the math expression line a col/row posiion (collumn/row).
        /// </summary>
        /// <param name="c"></param>
        private void PutChar(char c)
        {
            TChar mc;
            mc = new TChar();
            mc.baseChar = c;
            mc.col = readChar.col;
            mc.row = readChar.row;
            mc.textGrid = tg;
            PutChar(mc);
        }

        private void WriteToStream(string s)
        {
            for (int i = 0; i < s.Length; i++)
            {
                PutChar(s[i]);
            }
        }

        /// <summary>
        /// Markder for new expression.
        /// </summary>
        private void WriteNewExpression()
        {
            TChar mc;
            mc = new TChar();
            mc.baseChar = ':';
            mc.flags = CharFlagSet.cfNewExpression;
            PutChar(mc);
            PutChar(';');
        }

        private void PutWord(ushort d)
        {
            TChar mc;
            mc = new TChar();
            mc.dblChar = d;
            mc.col = readChar.col;
            mc.row = readChar.row;
            mc.textGrid = tg;
            PutChar(mc);
        }
        
        /// <summary>
        /// Scann Error.
        /// </summary>
        /// <param name="ern"></param>
        private void ScannError(EN ern)
        {
            Error.SetErrorMsg(ern, actCol, actRow, tg.mathBox);
        }

        /// <summary>
        /// Test Subscript Error.
        /// </summary>
        /// <returns></returns>
        private bool TestSubscriptError()
        {
            if ((readChar.flags & (CharFlagSet.Sub)) != 0)
            {
                ScannError(EN.e104);
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Insert operator.
        /// </summary>
        /// <returns></returns>
        private bool InsertOperator()
        {
            bool bRtn = false;

            if (awaitOperator)
            {
                if (Global.impliedMulMode)
                {
                    operatorIndex = streamIndex;

                    if (Mode.IsFractionEnabled)
                    {
                        PutChar('+');
                    }
                    else
                    {
                        PutChar('*');
                    }

                    PutChar(Scanner.cut);

                    awaitOperator = false;
                    bRtn = true;
                }
            }

            return bRtn;
        }

        private bool IsMathFunctionsName(string fs)
        {
            switch (fs)
            {
                // Math.
                case "triangle":
                case "rectangle":
                case "rhombus":
                case "rhomboid":
                case "trapezoid":
                case "circle":
                case "electric":
                    multiArgFunc = true;
                    return true;

                // Financial.
                case "fddb":
                case "ffv":
                case "fipmt":
                case "firr":
                case "fmirr":
                case "fnper":
                case "fnpv":
                case "fpmt":
                case "fppmt":
                case "fv":
                case "frate":
                case "fsln":
                case "fsyd":
                    if ((Global.versionCtrl & VersionsControl.Financial) != 0)
                    {
                        multiArgFunc = true;
                        return true;
                    }
                    else return false;
            }

            return false;
        }

        private bool IsFunctionsName(string fs)
        {
            Functions f;
            f = Tools.functions.Find(x => x.name.Equals(fs));

            if (f != null)
            {
                multiArgFunc = f.IsMultiArg;
                return !f.IsOperator;
            }

            switch (fs)
            {
                case "bin": case "hex": case "oct":
                    return true;
            }

            return false;
        }

        private bool IsOperatorName(string fs)
        {
            switch (fs)
            {
                // Inbnuild operators.
                case "mod": case "div": case "and": case "or": case "xor":

                // Several extra operators.
                case "mulx":
                case "addin": case "addto": case "mulin": case "multo": case "mulad":
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Read the rest of a variable name.
        /// </summary>
        /// <param name="ch"></param>
        /// <param name="tmpString"></param>
        private void ReadVariableName(ref TChar ch, ref string tmpString)
        {
            bool exp = (readChar.flags & CharFlagSet.Super) != 0;
            bool word = true;
            bool checkErr = false;
            bool linkWords = false;
            
            while (word)
            {
                ch = readChar;

                bool prevLink = linkWords;
                linkWords = ((readChar.flags & CharFlagSet.cfAlpha) != 0 || Global.linkLetters);
                int charCol = readChar.col;

                cont = GetChar(ref readChar);
     
                if ((linkWords && readChar.col != charCol + 1))
                {
                    prevLink = false;
                    awaitOperator = true;

                    return;
                }

                if (!cont || (numeratorMode && actRow > slashRow)) return;

                if (((readChar.flags & CharFlagSet.Super) != 0 && !exp) || (exp && (readChar.flags & CharFlagSet.Super) == 0))
                {
                    awaitOperator = true;
                    return;
                }

                if ((readChar.dblChar >= '0' && readChar.dblChar <= '9') || (readChar.dblChar >= 'A' && readChar.dblChar <= 'Z') || (readChar.dblChar >= 97 && readChar.dblChar <= 122) || (readChar.dblChar >= 353 && readChar.dblChar <= 378) || (readChar.dblChar >= 321 && readChar.dblChar <= 346))
                {
                    if ((readChar.flags & (CharFlagSet.Sub)) != 0 && !checkErr)
                        checkErr = true;
                    else
                    {
                        if ((readChar.flags & (CharFlagSet.Sub)) != 0 && checkErr)
                        {
                            awaitOperator = true;
                            return;
                        }
                    }

                    if ((readChar.flags & (CharFlagSet.Sub)) == 0)
                    {
                        if (((readChar.flags & CharFlagSet.cfAlpha) == 0 && !Global.linkLetters) ^ !linkWords || (!linkWords && (readChar.flags & CharFlagSet.cfAlpha) == 0))
                        {

                            awaitOperator = true;

                            return;
                        }
                    }

                    PutChar(readChar);

                    tmpString += readChar.baseChar.ToString();
                }
                else                
                {
                    awaitOperator = true;
                    return;
                }
            }


        }

        /// <summary>
        /// Read a variable.
        /// </summary>
        /// <returns></returns>
        private bool ReadVariable()
        {
            bool doInsertOp = false;
            string tmpST = "";
            string lc;
            TChar ch = new TChar();

            bool bRtn, colRtn;
            bool funcType = false;
            bool doRead = true;

            // Insert intermediatly.
            PutChar(Scanner.cut);

            if (TestSubscriptError() == false) return false;

            doInsertOp = InsertOperator();
            PutChar(readChar);

            tmpST += readChar.baseChar.ToString();            
            ReadVariableName(ref ch, ref tmpST);

            lc = tmpST.ToLower();

            if (doInsertOp && IsOperatorName(lc))
            {
                stream[operatorIndex] = new TChar();
                stream[operatorIndex].baseChar = ' ';
                awaitOperator = false;
            }
            else if (IsFunctionsName(lc) || ch.dblChar == 339 || stream[operatorIndex].dblChar == 470)
            {
                awaitOperator = false;
            }

            if (readChar.baseChar == '.')
            {
                // Calculater num* .2
                PreView(ref ch);

                if (ch.baseChar != '.')
                {
                    if (doRead)
                    {
                        PutChar(Scanner.cut);
                        PutChar('.');
                        PutChar(Scanner.cut);
                    }

                    awaitOperator = false;
                    cont = GetChar(ref readChar);

                    if ((readChar.dblChar >= 65 && readChar.dblChar <= 90) || (readChar.dblChar >= 97 && readChar.dblChar <= 122) || (readChar.dblChar >= 353 && readChar.dblChar <= 378) || (readChar.dblChar >= 321 && readChar.dblChar <= 346))
                    {
                        readChar.flags |= CharFlagSet.cfFunctionCall;
                        doRead = ReadVariable();

                        funcType = true;
                    }
                    else
                    {
                        ScannError(EN.e149);
                        doRead = false;
                    }

                    askParaList = true;
                }
                else
                {
                    awaitOperator = false;
                    dotPair = true;
                }
            }

            if (readChar.baseChar == '[')
            {
                PutChar(Scanner.cut);
                PutChar(readChar);

                cont = GetChar(ref readChar);
                awaitOperator = false;

                bRtn = commaAllowed;
                commaAllowed = true;
                colRtn = semicolonAllowed;
                semicolonAllowed = true;
                arrayQualifier = true;

                doRead = doRead && ScannLoop();

                PutChar(Scanner.cut);
                PutChar(readChar);

                arrayQualifier = false;
                commaAllowed = bRtn;
                semicolonAllowed = colRtn;

                cont = GetChar(ref readChar);
                awaitOperator = true;
            }

            if (funcType || multiArgFunc)
            {
                if (readChar.baseChar == '(')
                {
                    PutChar(Scanner.cut);
                    PutChar(readChar);

                    GetChar(ref readChar);
                    awaitOperator = false;
                    bRtn = commaAllowed;
                    commaAllowed = true;

                    if (readChar.baseChar == ')')
                    {
                        PutChar(Scanner.cut);
                        PutChar(readChar);
                    }
                    else
                    {
                        doRead = doRead && ScannLoop();
                        PutChar(readChar);
                    }
                    
                    commaAllowed = bRtn;

                    cont = GetChar(ref readChar);
                    awaitOperator = true;
                }
            }

            multiArgFunc = false;
            return doRead;
        }

        /// <summary>
        /// Read value.
        /// </summary>
        /// <returns></returns>
        private bool ReadValue()
        {
            bool decimalPh = false;
            int colPos;
            TChar ch = new TChar();

            bool doRead = true;

            PutChar(Scanner.cut);

            // No decimal point read yet.
            decimalPh = false;

            if (TestSubscriptError() == false)
                return false;

            InsertOperator();

            if (doRead && readChar.baseChar == '.')
            {
                ScannError(EN.e212);
            }

            if (doRead)
                PutChar(readChar);
            
            colPos = readChar.col;

            // Like 35!
            while (doRead)
            {

                cont = GetChar(ref readChar);


                if (colPos != readChar.col - 1)
                {
                    awaitOperator = true;
                    return doRead;
                }

                colPos = readChar.col;


                if (cont == false)
                    return doRead;
                if (numeratorMode && actRow > slashRow)
                    return doRead;

                if (readChar.dblChar >= '0' && readChar.dblChar <= '9' || readChar.dblChar == '.')
                {
                    doRead = TestSubscriptError();
                    if (doRead == false)
                        return doRead;

                    if ((readChar.flags & CharFlagSet.Super) != 0 && expoMode == false)
                    {
                        return doRead;
                    }

                    if ((readChar.flags & CharFlagSet.Super) == 0 && expoMode == true)
                    {
                        return doRead;
                    }

                    if (readChar.dblChar == '.')
                    {
                        if (PreView(ref ch) == true)
                        {
                            if (ch.baseChar == '.')
                            {
                                awaitOperator = false;
                                dotPair = true;
                                return doRead;
                            }
                        }

                        if (decimalPh)
                        {
                            ScannError(EN.e101);
                            doRead = false;
                            return doRead;
                        }

                        decimalPh = true;
                    }

                    if (doRead == true)
                        PutChar(readChar);
                }
                else
                {
                    awaitOperator = true;
                    return doRead;
                }
            }

            return doRead;
        }

        /// <summary>
        /// Read the programming digit.
        /// </summary>
        /// <param name="ch"></param>
        /// <returns></returns>
        private bool ReadProgramDigit(ref TChar ch)
        {
            bool rBtn = true;

            cont = GetChar(ref readChar); // Next char, first H(for Hex)
            if (cont)
            {
                // In the same column
                if (readChar.row == prevChar.row && readChar.col == prevChar.col + 1)
                {
                    if ((readChar.flags & CharFlagSet.Sub) != 0)
                    {
                        ch = new TChar();
                        ScannError(EN.e104);

                        rBtn = false;
                    }
                    else
                    {
                        ch = readChar;
                    }

                }
                else
                {
                    rBtn = false;
                    ch = new TChar();
                }
            }
            else
                rBtn = false;

            return rBtn;
        }

        /// <summary>
        /// Write number signal.
        /// </summary>
        /// <param name="v"></param>
        private void WriteNumber(long v)
        {
            WriteNumber(v.ToString());
        }

        /// <summary>
        /// Write number.
        /// </summary>
        /// <param name="s"></param>
        private void WriteNumber(string s)
        {
            if (!Error.IsError())
            {
                for (int i = 0; i < s.Length; i++)
                {
                    PutChar(s[i]);
                }

                awaitOperator = true;
            }
        }

        /// <summary>
        /// Printer and programming numbers: Hex, Bin, Oct. Hex is signatured with $ at first.
        /// </summary>
        /// <returns></returns>
        private bool ReadHex()
        {
            TChar ch = new TChar();
            TChar ch2 = new TChar();
            CharFlagSet spFlag;

            bool bRtn = true;

            PutChar(Scanner.cut);
            InsertOperator();


            bRtn = ReadProgramDigit(ref ch) && PreView(ref ch2);
            spFlag = ch.flags;

            // Bin.
            if (ch2.dblChar == 'i' || ch2.dblChar == 'I') // -> InT
            {
                bRtn = ReadProgramDigit(ref ch);
                bRtn = ReadProgramDigit(ref ch);

                if (ch.baseChar == 'N' || ch.baseChar == 'n')
                {
                    bRtn = ReadBin();
                    return bRtn;
                }
                else
                    Error.SetErrorMsg(EN.e110, ch.col, ch.row, tg.mathBox);
            }

            // Oct.
            else if (ch.dblChar == 'o' || ch.dblChar == 'O') // -> oCt.
            {
                bRtn = ReadProgramDigit(ref ch);

                if (ch.baseChar == 'C' || ch.baseChar == 'c')
                {
                    bRtn = ReadProgramDigit(ref ch);

                    if (ch.baseChar == 'T' || ch.baseChar == 't')
                    {
                        bRtn = ReadOctal();
                        return bRtn;
                    }
                }

                Error.SetErrorMsg(EN.e110, ch.col, ch.row, tg.mathBox);
            }

            else if (char.IsLetterOrDigit(ch.baseChar) && Char.ToUpper(ch.baseChar) <= 'F')
            {
                return ReadHexInt(ch.baseChar);
            }

            return false;
        }

        /// <summary>
        /// Read hex int.
        /// </summary>
        /// <param name="c"> Char </param>
        /// <returns></returns>
        private bool ReadHexInt(char c)
        {
            bool bRtn = true;
            TChar ch = new TChar();
            string hexString = c.ToString();

            PutChar(Scanner.cut);
            InsertOperator();

            while (bRtn && !Error.IsError())
            {
                bRtn = ReadProgramDigit(ref ch);

                if (char.IsLetterOrDigit(ch.baseChar) && Char.ToUpper(ch.baseChar) <= 'F')
                {
                    hexString += ch.baseChar.ToString();
                }
                else break;
            }

            if (!Mode.HexInt) hexString = "0" + hexString;

            switch (Mode.mathMode)
            {
                case MathAccuracyMode.BigNum:
                    hexString = System.Numerics.BigInteger.Parse(hexString, NumberStyles.AllowHexSpecifier).ToString();
                    break;

                case MathAccuracyMode.Double:
                    if (hexString.Length <= 13)
                    {
                        hexString = ((decimal)System.Numerics.BigInteger.Parse(hexString, NumberStyles.AllowHexSpecifier)).ToString();
                    }
                    else
                    {
                        ScannError(EN.e143);
                    }
                    break;

                case MathAccuracyMode.Decimal:
                    if (hexString.Length <= 17)
                    {
                        hexString = ((decimal)System.Numerics.BigInteger.Parse(hexString, NumberStyles.AllowHexSpecifier)).ToString();
                    }
                    else
                    {
                        ScannError(EN.e143);
                    }
                    break;
            }

            if (hexString[0] == '-') hexString = hexString.Insert(1, ";");

            WriteNumber(hexString);
            return true;
        }

        /// <summary>
        /// Bin is signatured with $ at first. Bin is also written out as full bit pattern, not just as the reduced string. 
        /// </summary>
        /// <returns></returns>
        private bool ReadBin()
        {
            TChar ch = new TChar();
            CharFlagSet spFlag;

            long val = 0;
            int len = 0;
            // $inputH is text in parenthesis in first reading.
            bool csr=ReadProgramDigit(ref ch);
            spFlag = ch.flags;

            while (csr && !Error.IsError())
            {
                len++;

                if (readChar.dblChar == '0' || readChar.dblChar == '1')
                {
                    // left shift position left 1 time (2^1).
                    val = val << 1;
                    val = val + (byte)readChar.baseChar - '0';
                }
                else
                {
                    break;
                }

                csr = ReadProgramDigit(ref ch);

                if (Error.IsError() || spFlag != ch.flags)
                {
                    break;
                }

                if (len > Global.binLimit)
                {
                    ScannError(EN.e468);
                    break;
                }
            }

            WriteNumber(val);

            return true;
        }

        /// <summary>
        /// Octal values is noted with $oCt.(value).
        /// </summary>
        /// <returns></returns>
        private bool ReadOctal()
        {
            bool bRtn = true;

            TChar ch = new TChar();
            CharFlagSet spFlag;

            bool csr;

            long iv = 0;
            int len = 0;

            bRtn = ReadProgramDigit(ref ch);
            spFlag = ch.flags;
            csr = bRtn;

            // In parenthesis
            while (csr && !Error.IsError())
            {
                len++;

                if (readChar.dblChar >= '0' && readChar.dblChar <= '7')
                {
                    iv *= 8;
                    iv = iv + (int)readChar.baseChar - '0';
                }
                else
                {
                    break;
                }

                csr = ReadProgramDigit(ref ch);

                if (Error.IsError() || spFlag != ch.flags)
                {
                    break;
                }

                if (len > Global.octLimit)
                {
                    ScannError(EN.e467);
                    break;
                }
            }

            WriteNumber(iv);

            return bRtn;
        }

        /// <summary>
        /// A string « %Größe hier is noted with ". Size here  % "with a space separater.
        /// The problem here is that «%Size and "Height" with space becomes two strings.
        /// The state either is written out and string concat by the calculator, or tried to compile two strings before write out, but that is not done.
        /// I note also that strings may contain <" "> quotes with a \ char in front of. 
        /// </summary>
        /// <returns></returns>
        private bool ReadString()
        {
            bool bRtn = true;

            TChar tempTChar = readChar;

            // /"-seperator is two TChar und virtul \
            PutChar(Scanner.cut);

            // Text strings are written with quot">". << and >> cannot start a string - that is reseved for a typographic funktion (for tavolas)
            PutChar(readChar);    // The '"' begins a string value.
            PutChar(Scanner.cut);

            cont = GetChar(ref readChar);

            while (readChar.baseChar != '"' && cont)
            {  
                if (readChar.baseChar == '\\')
                {
                    PutChar(readChar);
                    cont = GetChar(ref readChar);
                }

                PutChar(readChar);
                cont = GetChar(ref readChar);
            }

            if (readChar.baseChar != '"')
            {
                Error.SetErrorMsg(EN.e497, tempTChar.col, tempTChar.row, tempTChar.textGrid.mathBox);
                bRtn = false;
            }

            cont = GetChar(ref readChar);
            awaitOperator = true;

            return bRtn;
        }

        /// <summary>
        /// Function to read an operator.
        /// </summary>
        /// <returns></returns>
        private bool ReadOperator()
        {
            bool bRtn = true;

            if (awaitOperator)
            {
                // Check this, first or last in line?
                PutChar(Scanner.cut);
                PutChar(readChar);

                awaitOperator = false;
            }
            else
            {
                if (readChar.baseChar == '+' || readChar.baseChar == '-')
                {
                    PutChar(Scanner.cut);
                    PutChar(readChar);
                }
                else
                {
                    ScannError(EN.e103);
                    bRtn = false;
                }

            }

            cont = GetChar(ref readChar);

            return bRtn;
        }

        /// <summary>
        /// Procedure for read brackets.
        /// </summary>
        /// <param name="bChar"></param>
        /// <returns></returns>
        private bool ProReadBracket(TChar bChar)
        {
            bool savedSemicolonAllowed, savedCommaAllowed, savedColonIsFieldStep;
            bool bRtn = true;

            PutChar(Scanner.cut);
            InsertOperator();
            PutChar('[');

            cont = GetChar(ref readChar);
            bRtn = cont;
            if (!bRtn)
            {
                Error.SetErrorMsg(EN.e104, actCol, actRow, readChar.textGrid.mathBox);
            }

            if (bRtn)
            {
                savedSemicolonAllowed = semicolonAllowed;
                savedCommaAllowed = commaAllowed;
                savedColonIsFieldStep = colonIsFieldStep;

                if (bChar.baseChar == '[' || bChar.dblChar == 490)
                {
                    semicolonAllowed = true;
                    commaAllowed = true;
                    colonIsFieldStep = true;
                }

                bRtn = ScannLoop();

                commaAllowed = savedCommaAllowed;
                semicolonAllowed = savedSemicolonAllowed;
                colonIsFieldStep = savedColonIsFieldStep;
            }

            if (bRtn)
            {
                if ((bChar.baseChar == '[' && readChar.baseChar == ']')
                        || (bChar.dblChar == 490 && readChar.dblChar == 507))
                {
                    PutChar(']');
                }
                else
                {
                    Error.SetErrorMsg(EN.e202, readChar.col, readChar.row, readChar.textGrid.mathBox);
                    bRtn = false;
                }
            }

            cont = GetChar(ref readChar);

            return bRtn;
        }

        /// <summary>
        /// Read post bracket.
        /// </summary>
        /// <param name="bChar"></param>
        /// <returns></returns>
        private bool ReadBracket(TChar bChar)
        {
            bool savedSemicolonAllowed, savedCommaAllowed;
            bool bRtn = true;

            PutChar(Scanner.cut);
            InsertOperator();

            PutChar(bChar);

            cont = GetChar(ref readChar);
            bRtn = cont;
            if (!bRtn)
                Error.SetErrorMsg(EN.e104, actCol, actRow, readChar.textGrid.mathBox);

            if (bRtn)
            {

                savedSemicolonAllowed = semicolonAllowed;
                savedCommaAllowed = commaAllowed;

                if (bChar.baseChar == '[' || bChar.dblChar == 490)
                {
                    semicolonAllowed = true;
                    commaAllowed = true;
                }

                bRtn = ScannLoop();

                commaAllowed = savedCommaAllowed;
                semicolonAllowed = savedSemicolonAllowed;

            }

            if (bRtn)
            {
                if ((bChar.baseChar == '(' && readChar.baseChar == ')')
                    || (bChar.baseChar == '[' && readChar.baseChar == ']')
                    || (bChar.baseChar == '{' && readChar.baseChar == '}')
                    || (bChar.dblChar == 487 && readChar.dblChar == 503)
                    || (bChar.dblChar == 490 && readChar.dblChar == 506)
                    || (bChar.dblChar == 493 && readChar.dblChar == 509))
                {
                    PutChar(readChar);
                }
                else
                {
                    Error.SetErrorMsg(EN.e129, bChar.col, bChar.row, bChar.textGrid.mathBox);
                    bRtn = false;
                }
            }

            cont = GetChar(ref readChar);

            return bRtn;
        }

        /// <summary>
        /// Expression in side a exponential read state of ^, sqrt, root, 3rd.
        /// </summary>
        /// <returns></returns>
        private bool ReadExpo()
        {
            bool bRtn = true;

            PutChar(Scanner.cut);
            PutChar('^');
            expoMode = true;

            PutChar(Scanner.cut);    // The exponent is a new expression.
            PutChar('(');
            awaitOperator = false;

            bRtn = ScannLoop();  // Scan the exponent.

            expoMode = false;

            PutChar(Scanner.cut);
            PutChar(')');
            awaitOperator = true;

            return bRtn;
        }

        /// <summary>
        /// Root read function. basically sqrt (number), & root (2; number).
        /// </summary>
        /// <returns></returns>
        private bool ReadRoot()
        {
            TChar bra;
            bool bRtn = true;
            int col;
            int toCol;
            int cnt;
            RootErr re = RootErr.noRootError;

            re = RootErr.noRootError;

            PutChar(Scanner.cut);
            InsertOperator();

            bra = new TChar();
            bra.dblChar = 470;

            PutChar(bra);

            if ((tg.rootInfo[actCol, actRow].drawFlags & DrawRootFlagSet.dsRoot1) != 0)
            {
                PutChar(Scanner.cut);
                InitVirtualBracket(out bra, '(');
                PutChar(bra);
            }
            else
            {
                col = actCol + 1;
                if (tg.rootInfo[actCol, actRow].calcFlags != 0)
                {
                    re = RootErr.missingRootLineError;
                }
                else if (tg.textCell[col, actRow].baseChar == '(')
                {
                    cnt = 1;
                    while (col < tg.highCol && cnt > 0)
                    {
                        col++;
                        if (tg.textCell[col, actRow].baseChar == '(')
                        {
                            cnt++;
                        }
                        if (tg.textCell[col, actRow].baseChar == ')')
                        {
                            cnt--;
                        }

                        if ((tg.textCell[col, actRow].flags & CharFlagSet.Sub)
                            != 0)
                        {
                            re = RootErr.missingRootLineError;
                            break;
                        }
                    }

                    tg.rootInfo[actCol, actRow].drawFlags |= DrawRootFlagSet.dsRootBase;
                    tg.rootInfo[actCol, actRow].level = DrawRootBits.dwRoot1;
                    tg.rootInfo[actCol, actRow].roTop = (byte)actRow;
                    tg.rootInfo[actCol, actRow].roBottom = (byte)actRow;

                    if (re == RootErr.noRootError)
                    {
                        toCol = col;
                        for (col = actCol + 1; col <= toCol; col++)
                        {
                            tg.rootInfo[col, actRow].calcFlags |= CalcRootFlagSet.csRoot1;
                            tg.rootInfo[col, actRow].drawFlags |= DrawRootFlagSet.dsRoot1;
                        }
                        PutChar(Scanner.cut);
                        InitVirtualBracket(out bra, '(');
                        PutChar(bra);
                    }
                }
                else
                {
                    re = RootErr.rootBrackOrLineError;
                }

                if (re == RootErr.missingRootLineError)
                {
                    Error.SetErrorMsg(EN.e147, actCol + 1, actRow, tg.mathBox);
                    bRtn = false;
                }
                else if (re == RootErr.rootBrackOrLineError)
                {
                    Error.SetErrorMsg(EN.e148, actCol + 1, actRow, tg.mathBox);
                    bRtn = false;
                }
            }

            cont = GetChar(ref readChar);

            return bRtn;
        }

        /// <summary>
        /// Function definition.
        /// </summary>
        /// <returns></returns>
        private bool ReadIntegralfunction()
        {
            TChar bra;
            bool bRtn = true;

            PutChar(Scanner.cut);
            InsertOperator();
            bra = new TChar();
            bra.dblChar = 422; // f(x;3,5). (x; (3,5);;  2 )..
            PutChar(bra);

            GetChar(ref readChar);

            if (readChar.baseChar != '(')
            {
                Error.SetErrorMsg(EN.e119, actCol, actRow, tg.mathBox);
                bRtn = false;
            }
            else
            {
                bRtn = ReadBracket(readChar);
                awaitOperator = false;

                if (bRtn)
                {
                    if ((readChar.dblChar >= 'A' && readChar.dblChar <= 'Z') || (readChar.dblChar >= 'a' && readChar.dblChar <= 'z'))
                    {
                        bRtn = ReadVariable();
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e131, actCol, actRow, tg.mathBox);
                        bRtn = false;
                    }
                }

                awaitOperator = false;

                if (bRtn)
                {
                    if ((readChar.dblChar >= 'A' && readChar.dblChar <= 'Z') || (readChar.dblChar >= 'a' && readChar.dblChar <= 'z'))
                    {
                        bRtn = ReadVariable();
                    }
                    else
                    {
                        Error.SetErrorMsg(EN.e132, actCol, actRow, tg.mathBox);
                        bRtn = false;
                    }
                }
            }

            return bRtn;
        }

        /// <summary>
        /// Open an external call with value, value.
        /// </summary>
        /// <returns></returns>
        private bool OpenExtCallParameter()
        {
            bool bRtn = true;
            char chName;

            chName = '<';

            PutChar(Scanner.cut);
            PutChar(readChar);

            if (readChar.baseChar == chName && askParaList == false)
            {
                ScannError(EN.e151);
                bRtn = false;
            }

            askParaList = false;

            if (readChar.baseChar == ',' && openParaList == false)
            {
                ScannError(EN.e150);
                bRtn = false;
            }

            openParaList = true;

            awaitOperator = false;
            cont = GetChar(ref readChar);

            return bRtn;
        }
        
        /// <summary>
        /// Close external call parameter.
        /// </summary>
        /// <returns></returns>
        private bool CloseExtCallParameter()
        {
            bool bRtn = true;

            PutChar(Scanner.cut);
            PutChar(readChar);

            if (openParaList == false)
            {
                ScannError(EN.e152);
                bRtn = false;
            }

            PutChar(Scanner.cut);
            awaitOperator = true;
            cont = GetChar(ref readChar);

            return bRtn;
        }

        /// <summary>
        /// Write equal sign if that is missing in expression and is nessesary for transaltion.
        /// </summary>
        private void WriteEqualSign()
        {
        }

        /// <summary>
        /// Read a sigma value, sigma from (120,1), sigma to n+1.
        /// </summary>
        private void ReadSigma()
        {
            PutChar(Scanner.cut);
            PutWord(339);
            awaitOperator = false;
            cont = GetChar(ref readChar);
        }

        /// <summary>
        /// Prepear a exponential as a result reffecjt situation.
        /// </summary>
        private void InsertIntegralAssing()
        {
            //  x: result
            if (stream[streamIndex - 2].baseChar == '=')
            {
                stream[integralEndPos] = stream[streamIndex - 2];
                stream[streamIndex - 2] = new TChar();
                stream[streamIndex - 2].baseChar = ';';
            }
            else
            {
                if (stream[streamIndex - 1].baseChar == '=')
                {
                    stream[integralEndPos] = stream[streamIndex - 1];

                    stream[streamIndex - 1] = new TChar();
                    stream[streamIndex - 1].baseChar = ';';
                }
            }
            integralMode = false;
        }

        /// <summary>
        /// User defoined vaiables, var = must be first in expression.
        /// </summary>
        /// <returns></returns>
        private bool ReadVarAssign()
        {
            bool bRtn = true;

            expressStarted = true;

            if (integralMode) InsertIntegralAssing();
            if (insertEqualSign) WriteEqualSign();

            PutChar(Scanner.cut);
            PutChar(':');

            awaitOperator = false;
            cont = GetChar(ref readChar);
            


            SetMode(readChar.col, readChar.row);

            if (wsMode == WSMode.wsSingle ||  wsMode == WSMode.wsSinglePos)
            {
                InsertVirtalVar(true);
            }

            bRtn = ScannLoop();
            expressStarted = false;

            return bRtn;
        }

        /// <summary>
        /// Fractions.
        /// </summary>
        /// <returns></returns>
        private bool ReadSlash()
        {
            int tmpSlash;
            bool tmpMode;
            TChar tmpSlashChar, leftBra, rightBra;

            bool bRtn = true;

            InitVirtualBracket(out leftBra, '(');
            InitVirtualBracket(out rightBra, ')');

            tmpSlash = slashRow;
            tmpMode = numeratorMode;

            slashRow = actRow;
            tmpSlashChar = readChar;

            PutChar(Scanner.cut);
            InsertOperator();
            
            PutChar(leftBra);

            PutChar(Scanner.cut);


            PutChar(leftBra);            
            awaitOperator = false;
            numeratorMode = true;
            cont = GetChar(ref readChar);

            bRtn = ScannLoop();
            numeratorMode = false;
            
            if (bRtn)
            {
                PutChar(Scanner.cut);
                PutChar(rightBra);
                PutChar(Scanner.cut);
                PutChar(tmpSlashChar);

                PutChar(Scanner.cut);
                PutChar(leftBra);

                awaitOperator = false;

                bRtn = ScannLoop();

                PutChar(Scanner.cut);
                PutChar(rightBra);

                PutChar(Scanner.cut);
                PutChar(rightBra);

                cont = GetChar(ref readChar);

                slashRow = tmpSlash;
                numeratorMode = tmpMode;
                awaitOperator = true;
            }

            return bRtn;
        }


        /// <summary>
        /// Write virtual bracket at currnet position.
        /// </summary>
        /// <param name="b"></param>
        /// <param name="c"></param>
        private void xInitVirtualBracket(ref TChar b, char c)
        {
            b = new TChar();
            b.baseChar = c;
            b.flags |= CharFlagSet.cfVirtual;
            b.col = readChar.col;
            b.row = readChar.row;
        }

        /// <summary>
        /// Read a function call with a variable number of arguments.
        /// </summary>
        /// <returns></returns>
        private bool ReadFunctionCall()
        {
            multiArgFunc = true;

            bool bRtn = ReadVariable();

            awaitOperator = true;

            return bRtn;
        }

        /// <summary>
        /// In sammentext of expression and output in cairo.
        /// </summary>
        /// <returns></returns>
        private bool FunctionHandler()
        {
            bool bRtn = true;

            // Push; Functions.
            PutChar(Scanner.cut); 
            PutChar(readChar);

            bRtn = GetChar(ref readChar);

            // Is there a function name with a definition: name(fd1;fd2;...)
            if (readChar.baseChar == '(')
            {
                // Push; Functions.
                PutChar(Scanner.cut);
                PutChar(readChar);    

                if (bRtn) bRtn = GetChar(ref readChar);
                if (bRtn) bRtn = ReadFunctionDefinition();
            }
            else
            {
                // We have a function call: name(fa1;fa2;...)
                if ((readChar.baseChar >= 'A' && readChar.baseChar <= 'Z') || (readChar.baseChar >= 'a' && readChar.baseChar <= 'z'))
                {
                    bRtn = ReadFunctionCall();
                }
                else
                {
                    Error.SetErrorMsg(EN.e119, actCol, actRow, tg.mathBox);
                    bRtn = false;
                }
            }

            return bRtn;
        }

        /// <summary>
        /// Definitions of the functions of a flat road math.
        /// </summary>
        /// <returns></returns>
        private bool ReadFunctionDefinition()
        {
            bool imm = false;

            bool readLoop = true;

            if (readLoop)
            {
                imm = Global.impliedMulMode;
                Global.impliedMulMode = false;
            }

            while (readLoop)
            {
                if ((readChar.baseChar >= 'A' && readChar.baseChar <= 'Z') || (readChar.baseChar >= 'a' && readChar.baseChar <= 'z'))
                {
                    readLoop = ReadVariable();
                }
                else if (readChar.baseChar == ')')
                {
                    break;
                }
                else if (readChar.baseChar == ',')
                {
                    PutChar(Scanner.cut);
                    PutChar(readChar);

                    readLoop = GetChar(ref readChar);
                }
                else
                {
                    Error.SetErrorMsg(EN.e162, actCol, actRow, tg.mathBox);
                    readLoop = false;
                }
            }

            PutChar(Scanner.cut);
            PutChar(')');

            readLoop = GetChar(ref readChar);
            Global.impliedMulMode = imm;

            return readLoop;
        }

        /// <summary>
        /// Write integral to label. Integral is a summation fore a curve. incorrect defined.
        /// </summary>
        /// <returns></returns>
        private bool ReadIntegral()
        {
            TChar bra;
            bool bRtn = true;

            if (openParCnt != 0)
            {
                Error.SetErrorMsg(EN.e432, readChar.col, readChar.row, readChar.textGrid.mathBox);
                bRtn = false;
            }
            else bRtn = true;

            PutChar(Scanner.cut);
            InsertOperator();

            integralName = virtualVarCnt.ToString();
            integralName = '@' + integralName;
            virtualVarCnt++;

            // Create variable and initial value.
            bra = new TChar();
            bra.dblChar = 500;

            PutChar(bra);

            WriteToStream(";" + integralName + ";(;aver;(;[;");
            WriteToStream(integralName + "a;");

            bra = new TChar();
            bra.dblChar = 188;
            PutChar(bra);
            PutChar(Scanner.cut);

            WriteToStream(integralName + "b;:;");
            WriteToStream(integralName + "d;];););");

            integralEndPos = streamIndex;

            WriteToStream(";;"); // Markers to do insert later..

            if (bRtn)
            {
                WriteNewExpression();
                WriteToStream(integralName + "b;=;");
                PutChar('(');

                cont = GetChar(ref readChar);
                integralLimiter = true;
                integralRow = actRow;

                bRtn = ScannLoop();

                PutChar(Scanner.cut);
                PutChar(')');

                awaitOperator = false;
                PutChar(Scanner.cut);
            }


            if (bRtn)
            {
                WriteNewExpression();
                WriteToStream(integralName + "a;=;");
                PutChar(Scanner.cut);
                PutChar('(');

                integralRow = actRow;

                bRtn = ScannLoop();

                PutChar(Scanner.cut);
                PutChar(')');

                awaitOperator = false;
                PutChar(Scanner.cut);
            }

            WriteNewExpression();
            WriteToStream(integralName + "d;=;(;" + integralName + "b;-;" + integralName + "a;);/;IPRE;");

            integralLimiter = false;
            awaitOperator = false;
            WriteNewExpression();

            if (readChar.dblChar == 422)
            {
                // f(x).
                if (tg.textCell[nextCol, nextRow].baseChar == '(')
                {
                    WriteToStream(integralName + ";=;");
                    return bRtn;
                }

                WriteToStream(integralName + ";=;");
                bra = new TChar();
                bra.dblChar = 422;
                PutChar(bra);

                WriteToStream(";(;x;);=");
            }
            else
            {
                WriteToStream(integralName + ";=;");
                bra = new TChar();
                bra.dblChar = 422;
                PutChar(bra);

                WriteToStream(";(;x;);=");
            }

            integralMode = true;

            return bRtn;
        }

        /// <summary>
        /// Scann expression refferenc loop.
        /// </summary>
        /// <returns></returns>
        private bool ScannLoop()
        {
            TChar ch = new TChar();
            bool bRtn = true;

            while (cont)
            {
                if ((readChar.flags & CharFlagSet.cfRem) != 0)
                {
                    readChar = new TChar();
                }

                if (numeratorMode && actRow > slashRow)
                    return bRtn;

                if (integralLimiter && actRow != integralRow)
                    return bRtn;

                if (expoMode && ((readChar.flags & CharFlagSet.Super) == 0))
                {
                    return bRtn;
                }

                if (!expoMode && ((readChar.flags & CharFlagSet.Super) != 0))
                {
                    bRtn = ReadExpo();

                    if (numeratorMode && actRow > slashRow)
                        return bRtn;

                    if (!cont)
                        return bRtn;

                }

                if ((readChar.flags & CharFlagSet.cfNewExpression) != 0)
                {
                    if (colonIsFieldStep)
                    {
                        PutChar(Scanner.cut);
                        PutChar(':');

                        bRtn = GetChar(ref readChar);
                        awaitOperator = false;
                    }
                    else
                    {
                        openParCnt = 0;

                        if (expressStarted)
                            return bRtn;

                        while (expressStarted == false && cont)
                        {
                            bRtn = ReadVarAssign();
                            if (endOfRoute || bRtn == false)
                            {
                                return bRtn;
                            }
                        }
                    }
                }
                    
                switch (readChar.dblChar)
                {
                    // Next.
                    case 0:
                        cont = GetChar(ref readChar);
                        break;

                    // Colon
                    case ':':
                        integralMode = false;

                        if (colonIsFieldStep)
                        {
                            PutChar(Scanner.cut);
                            PutChar(':');

                            cont = GetChar(ref readChar);
                            awaitOperator = false;
                        }
                        else
                        {
                            if (expressStarted)
                                return bRtn;
                            bRtn = ReadVarAssign();
                        }

                        break;

                    // Operators.
                    case '*':
                        bRtn = ReadOperator();
                        break;

                    case '+':
                        bRtn = ReadOperator();
                        break;

                    case '-':
                        bRtn = ReadOperator();
                        break;

                    case '/':
                        bRtn = ReadOperator();
                        break;

                    case '=':
                        bRtn = ReadOperator();
                        break;

                    // Special operator.
                    case '.':

                        if (dotPair == false)
                        {
                            if (PreView(ref ch))
                            {
                                if (ch.baseChar == '.')
                                {
                                    bRtn = GetChar(ref readChar);
                                    dotPair = true;
                                }
                                else
                                {
                                    bRtn = ReadValue();
                                }
                            }
                            else
                            {
                                bRtn = ReadValue();
                            }
                        }

                        else
                        {
                            PutChar(Scanner.cut);
                            PutChar('¼');
                            bRtn = GetChar(ref readChar);

                            if (bRtn && readChar.baseChar == '.')
                            {
                                bRtn = GetChar(ref readChar);
                            }

                            dotPair = false;
                            awaitOperator = false;
                        }

                        break;

                    // Values.
                    case '0': case '1': case '2': case '3': case '4': case '5': case '6': case '7': case '8': case '9':
                        bRtn = ReadValue();
                        break;

                    // Fraction.
                    case 0x3be:

                        if ((readChar.flags & CharFlagSet.cfVirtual) != 0)
                        {
                            return bRtn;
                        }

                        bRtn = ReadSlash();
                        break;

                    // Root.
                    case 470:
                        bRtn = ReadRoot();
                        break;

                    // Integral.
                    case 500:
                        bRtn = ReadIntegral();
                        break;

                    // Function.
                    case 422:
                        bRtn = FunctionHandler();
                        break;


                    // Hex.
                    case '$':
                        bRtn = ReadHex();
                        break;

                    // Percent (number shifted by 100).
                    case '%':
                        WriteToStream(";/;100");
                        bRtn = GetChar(ref readChar);
                        break;

                    // Open bracket.
                    case '(': case '{': case 0x1e7: case 0x1ed:
                        openParCnt++;
                        bRtn = ReadBracket(readChar);
                        break;

                    
                    // Close bracket.
                    case ')':  case '}': case 0x1f7: case 0x1fd:
                        openParCnt--; 
                        PutChar(Scanner.cut);
                        return bRtn;


                    // Open squarebracket.
                    case '[':  case 0x1ea:
                        if (fieldDefinition == false)
                        {
                            fieldDefinition = true;
                            bRtn = ProReadBracket(readChar);
                            fieldDefinition = false;
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e465, readChar.col, readChar.row, tg.mathBox);
                            bRtn = GetChar(ref readChar);
                        }
                        break;

                    // Close squarebracket.
                    case ']':
                        PutChar(Scanner.cut);
                        return bRtn;

                    // Open Text Bracket en-strong.
                    case 0x1f9: case 0x1fa:
                        PutChar(Scanner.cut);
                        PutWord(0x42c);
                        bRtn = GetChar(ref readChar);
                        awaitOperator = false;

                        break;



                    // Array apostrophe syntax for excel.
                    case '\'':

                        // Read is reading a column range or row range. For forex "A:B". ReadBracket behandling in Excel cells.
                        if (arrayQualifier)
                        {
                            // Stream.
                            PutChar(Scanner.cut);
                            PutChar('\'');

                            bRtn = GetChar(ref readChar);
                            awaitOperator = false;
                        }

                        // Terminate the expression scanning
                        else
                        {
                            Error.SetErrorMsg(EN.e162, readChar.col, readChar.row, tg.mathBox);

                            bRtn = GetChar(ref readChar);
                            bRtn = false;
                        }

                        break;

                    // Open string text.
                    case '"':
                        bRtn = ReadString();
                        break;

                    // Close string text.
                    case 0x1fb:
                        PutChar(Scanner.cut);
                        return bRtn;

                    // List separator.
                    case ',':
                        if (commaAllowed)
                        {
                            PutChar(Scanner.cut);
                            PutChar(',');

                            bRtn = GetChar(ref readChar);
                            awaitOperator = false;
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e181, readChar.col, readChar.row, tg.mathBox);
                            bRtn = false;
                        }
                        break;

                    // Semicolon is invalid.
                    case ';':
                        if (semicolonAllowed)
                        {
                            ch = new TChar();
                            ch.dblChar = 0x42c;

                            PutChar(Scanner.cut);
                            PutChar(ch);

                            bRtn = GetChar(ref readChar);
                            awaitOperator = false;
                        }
                        else
                        {
                            Error.SetErrorMsg(EN.e184, readChar.col, readChar.row, tg.mathBox);
                            bRtn = false;
                        }
                        break;

                    default:
                        if ((readChar.dblChar >= 'A' && readChar.dblChar <= 'Z')
                            || (readChar.dblChar >= 'a' && readChar.dblChar <= 'z')
                            || (readChar.dblChar >= 353 && readChar.dblChar <= 378)
                            || (readChar.dblChar >= 321 && readChar.dblChar <= 346)
                            || readChar.dblChar == '!')
                        {
                            bRtn = ReadVariable();
                        }
                        else
                        {
                            bRtn = false;
                            ScannError(EN.e102);
                        }
                        break;

                }   // End switch.

                askParaList = false;

                if (bRtn == false)
                {
                    break;
                }
            }   // End read loop.

            // Terminate cut and close the parenthesis group.
            if (bRtn) PutChar(Scanner.cut);

            return bRtn;
        }
    }
}
