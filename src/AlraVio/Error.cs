/*
 * Keeps one pending calculation error in the static record AError and turns it into a status
 * message, an editor selection or frames drawn over a math grid. Many setters record only while no
 * error is pending, so the first error and its position win until ResetError or ClearError clears
 * it. A null programBox selects the math grid path, which uses column and row; otherwise errorCol
 * is a character index in a program editor. GetErrorMsg builds text from the t table, which InitE
 * must fill first, and ShowErrorPosition marks the spot. StoreError and RestoreError park the
 * record and bring it back.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using System.Runtime.InteropServices;

namespace AlraVio
{
	/// <summary>
	/// calc Error handler
	/// </summary>
	public static class Error
	{
		/// <summary>
		/// Set to 11 by GetErrorMsg each time a message is built; nothing in this class counts it
		/// down.
		/// </summary>
		public static int errorFlashCount = 0;
		private const EN errText = EN.e200; //some errors with variable text is linked to this code
		/// <summary>
		/// AError is the pending error. SError holds the value parked by StoreError until
		/// RestoreError puts it back.
		/// </summary>
		private static TError AError, SError;
		/// <summary>
		/// Write-only: assigning text forwards straight to MainWindow.statusText, and nothing is
		/// stored here.
		/// </summary>
		public static string text { set { MainWindow.statusText = value; } }

		/// <summary>
		/// Parks the pending error and then resets AError, so following work starts with no error
		/// pending. ResetError also restores the normal status colours.
		/// </summary>
		public static void StoreError()
		{
			SError = AError;
			ResetError();
		}
		/// <summary>
		/// Puts the parked record back as the pending one, replacing anything raised since
		/// StoreError.
		/// </summary>
		public static void RestoreError()
		{
			AError = SError;
		}
		/// <summary>
		/// Replaces the code even while an error is pending, and leaves the position and box
		/// untouched.
		/// </summary>
		public static void OverrideErrorNumber(EN err)
		{
			AError.errorNumber = err;
		}
		/// <summary>
		/// GetErrorMsg appends " in slider: " plus s to the message. ResetError clears the flag.
		/// </summary>
		public static void SetSliderError(string s)
		{
			AError.sliderError = true;
			AError.errorSlider = s;
		}
		/// <summary>
		/// Clearing programBox makes GetErrorMsg and ShowErrorPosition take the math grid path.
		/// </summary>
		public static void SetErrorMathBox(MathBox mb) { AError.mathBox = mb; AError.programBox = null; }
		public static void SetErrorPage(ProgramBox ed)
		{
			// Acts only while no error is pending; it points the error at the editor and clears
			// the page name.
			if (AError.errorNumber == EN.e0) { AError.programBox = ed; AError.pageName = ""; }
		}
		public static void SetErrorPage(Box box, string name)
		{
			// Records only the page name, and only while no error is pending.
			if (AError.errorNumber == EN.e0) { AError.pageName = name; }
		}
		public static void GetErrorPage(ref Box edit, ref string name)
		{
			// Returns the values through the ref arguments. programBox is null when the error
			// belongs to a math box.
			edit = AError.programBox; name = AError.pageName;
		}
		/// <summary>
		/// Appended after "; " in program box messages. SetErrorMsg(EN) clears it whenever a new
		/// error is recorded.
		/// </summary>
		public static void SetSecondError(EN ern) { AError.secondError = ern; }
		// general messages //
		public static void PageLockMessage() { Global.msg.toString(Msg.mbPageLock); }

		// function to supervise AError-errorstack //
		public static bool IsError() { return(AError.errorNumber != EN.e0); }
		/// <summary>
		/// A null mb falls back to AError.actualBox. Math boxes keep column and row, and slider
		/// boxes keep only the code. Any other box is cast to ProgramBox, which drops row and
		/// treats col as a character index.
		/// </summary>
		public static void SetErrorMsg(EN ern, int col, int row, Box mb) //used by all input boxes
		{
			if (mb == null) mb = AError.actualBox;
			if (mb.boxType == BoxType.Math) SetErrorMsg(ern, col, row, (MathBox)mb);
			else if (mb is SliderBox) SetErrorMsg(ern);
			else SetErrorMsg(ern, col, (ProgramBox)mb);
		}
		private static void SetErrorMsg(EN ern, int col, int row, MathBox mb)
		{
			if (AError.errorNumber == EN.e0) {
				// SetErrorMsg(ern) sets the code, clears secondError and sets the position to
				// -1,-1. The real column, row and box then overwrite that position.
				SetErrorMsg(ern);
				AError.errorNumber = ern;
				AError.errorCol = col;
				AError.errorRow = row;
				AError.mathBox = mb;
			}
		}
		public static void SetErrorMsg(EN ern)
		{
			// This is the first-error-wins rule: once the code differs from e0, later calls change
			// nothing. A position of -1,-1 marks an error without a place, so ShowErrorPosition
			// draws nothing for it when no program box is set.
			if (AError.errorNumber == EN.e0) { AError.errorNumber = ern; AError.errorCol = -1; AError.errorRow = -1; AError.secondError = EN.e0; }
		}
		private static void SetErrorMsg(EN ern, int col, ProgramBox mb)
		{
			// col is a character index into the program text; GetErrorMsg later turns it into a
			// line number.
			if (AError.errorNumber == EN.e0) { SetErrorMsg(ern); AError.errorCol = col; AError.programBox = mb; }
		}
		/// <summary>
		/// called from KompInput.BodyProgramIdentifier
		/// </summary>
		/// <param name="ern"></param>
		/// <param name="page"></param>
		/// <param name="pos"></param>
		/// <param name="mb"></param>
		public static void SetErrorMsg(EN ern, string page, int pos, ProgramBox mb)
		{
			// The page name is written even when an error is already pending. The code, position
			// and box still follow the first-error rule.
			AError.pageName = page;
			SetErrorMsg(ern, pos, mb);
		}
		public static void UseErrorPos(EN ern)
		{
			// Sets only the code and clears secondError. It keeps any position stored earlier, for
			// example by SetErrorPos.
			if (AError.errorNumber == EN.e0) { AError.errorNumber = ern; AError.secondError = EN.e0; }
		}
		public static void UseErrorTextPos(string s)
		{
			// The variable text goes into slot 101 of t and is raised as code e200, keeping the
			// existing position. The slot is overwritten even when an earlier error is pending.
			Error.t[101] = s;
			Error.UseErrorPos(EN.e200);
		}
		public static void SetErrorText(string s, int col, int row, Box mb)
		{
			// The text is stored the same way, and the position is then dispatched by box type
			// through SetErrorMsg.
			Error.t[101] = s;
			SetErrorMsg(EN.e200, col, row, mb);
		}
		public static void SetErrorText(string s)
		{
			// Variable text without a place; column and row become -1.
			Error.t[101] = s;
			SetErrorMsg(EN.e200);
		}
		public static string GetErrorMsg() // called from render to display error por result box
		{
			string ret = "";
			errorFlashCount = 11;   // 11 because if user press return, can have effect that screen will be refreshed 12 times
			// A null programBox means a math box error. The message has no line number, and the
			// grid's active cell moves to the error cell. On each axis whose stored value lies
			// outside 0..high, the active cell uses 0 instead.
			if (AError.programBox == null)
			{
				ret = "Error : " + t[(int)AError.errorNumber];
				if (AError.textGrid != null)
				{
					if (AError.errorCol >= 0 && AError.errorCol <= AError.textGrid.highCol)
						AError.textGrid.actCol = AError.errorCol;
					else AError.textGrid.actCol = 0;
					if (AError.errorRow >= 0 && AError.errorRow <= AError.textGrid.highRow)
						AError.textGrid.actRow = AError.errorRow;
					else AError.textGrid.actRow = 0;
				}
			}
			else
			{
				AError.programBox.ed.SelectionStart = AError.errorCol;
				AError.programBox.ed.SelectionLength = 1;
				int row = AError.programBox.ed.GetLineFromCharIndex(AError.errorCol);
				AError.errorRow = row;
				ret = "Error in Line " + (row + 1).ToString() + ": " + t[(int)AError.errorNumber];
				if(AError.secondError != EN.e0)
					ret += "; " + t[(int)AError.secondError];
			}
			// Applies to both branches, after any second error.
			if (AError.sliderError) ret += " in slider: " + AError.errorSlider;
			return ret;
		}
		/// <summary>
		/// //ResetStatusEditColor is called from Render (rendering text)
		/// </summary>
		public static void ResetStatusEditColor()
		{
			// ResetError calls this, so clearing an error also ends the red status display.
			Global.window.StatusBackColor = System.Windows.Media.Colors.White;
			Global.window.StatusForeColor = System.Windows.Media.Color.FromRgb(0, 0, 192);
		}
		/// <summary>
		/// SetStatusEditColor is called when a calculation is running
		/// </summary>
		public static void SetStatusEditColor()
		{
			// ShowErrorPosition uses this red background with white text while it marks an error.
			Global.window.StatusBackColor = System.Windows.Media.Colors.Red;
			Global.window.StatusForeColor = System.Windows.Media.Colors.White;
		}

		/// <summary>
		/// Starts at the error cell and moves right along the same row while each cell holds a
		/// letter or digit and the column stays within highCol. For example, "ab1+" from column 0
		/// gives 3, and a non-alphanumeric error cell gives 0. mathBox must be set.
		/// </summary>
		public static int GetTermLen()
		{ //Longest term containing only letters and digits 
			int termLen = 0;
			int col = AError.errorCol;
			int row = AError.errorRow;
			while (col <= AError.mathBox.textGrid.highCol && char.IsLetterOrDigit(AError.mathBox.textGrid.textCell[col, row].baseChar))
			{
				termLen++; col++;
			}
			return termLen;
		}
		public static DrawList DrawExpresionRect(TextGrid grid, int aCol, int aRow)
		{
			return DrawExpresionRect(grid, aCol, aRow, "error frame");
		}
		public static DrawList DrawExpresionRect(TextGrid grid, int aCol, int aRow, string frameName)
		{
			Rect errorFrame = new Rect();
			// SeekExpressionRect fills errorFrame with the cell bounds of the expression around
			// aCol,aRow. The top-left and bottom-right cells are then turned into pixel rectangles
			// and joined.
			Router.SeekExpressionRect(grid, aCol, aRow, ref errorFrame);

			System.Drawing.Rectangle rc = grid.mathBox.CellRect(errorFrame.left, errorFrame.top);
			System.Drawing.Rectangle rc2 = grid.mathBox.CellRect(errorFrame.right, errorFrame.bottom);

			System.Drawing.Pen p = new System.Drawing.Pen(new SolidBrush(System.Drawing.Color.Red), 1);

			// Growing the rectangle by 2 and shifting it by -1 puts the frame one pixel outside
			// the cells on every side. For example, Left 10 and Right 50 give width 42, spanning 9
			// to 51.
			rc.Width = rc2.Right - rc.Left + 2;
			rc.Height = rc2.Bottom - rc.Top + 2;
			rc.Offset(-1, -1);

			// ShowErrorPosition keeps the returned item so that ClearError can hide it later.
			return grid.mathBox.AddDrawItem(DrawSign.dsRect, rc, p, frameName);
		}// DrawExpresionRect(int aCol, int aRow)
		public static void ShowErrorPosition()
		{
			// The math path needs no program box and at least one coordinate at or above zero.
			if (AError.programBox == null && (AError.errorCol >= 0 || AError.errorRow >= 0))
			{
				// Draws a red frame around the whole expression, then a blue box over the error
				// term. Math.Max keeps that box at least one column wide, because GetTermLen can
				// return 0.
				AError.errorFrame = DrawExpresionRect(AError.textGrid, AError.errorCol, AError.errorRow);

				System.Drawing.Rectangle ar = AError.mathBox.CellRect(AError.errorCol, AError.errorRow);
				int nn = Math.Max(GetTermLen(), 1);
				ar.Width = AError.mathBox.ColWidth * nn;

				System.Drawing.Pen p = new System.Drawing.Pen(new SolidBrush(System.Drawing.Color.Blue), 1);
				AError.errorCell = AError.mathBox.AddDrawItem(DrawSign.dsRect, ar, p, "error cell");
				AError.mathBox.IsErrorFrameVisibel = true;
				// After the redraw, the status bar turns red, the cursor moves to the error cell
				// and the math box takes focus when it can.
				AError.textGrid.mathBox.Refresh();
				Error.SetStatusEditColor();
				AError.mathBox.textGrid.SetCursorPosition(new System.Windows.Point(AError.errorCol,AError.errorRow));
				if (AError.mathBox.CanFocus)
				{
					AError.mathBox.Focus();
					AError.mathBox.Refresh();
				}
			}
			else
			{
				// The program path acts only for an index above zero. It selects the single
				// character there, as GetErrorMsg does.
				if (AError.errorCol > 0)
				{
					AError.programBox.ed.SelectionStart = AError.errorCol;
					AError.programBox.ed.SelectionLength = 1;
					Error.SetStatusEditColor();
					if (AError.programBox.ed.CanFocus)
						AError.programBox.ed.Focus();
					AError.programBox.ed.Refresh();
				}
			}
		}
		public static void ResetAEditor() // called from restart 
		{ //reset the error editor which is executed at startup and reset button
			// The editor's errorLine is zeroed and the editor redrawn only if a line was set. The
			// editor and page name are then detached so the math path applies again.
			if (AError.programBox != null)
			{
				if (AError.programBox.errorLine > 0)
				{
					AError.programBox.errorLine = 0;
					AError.programBox.Refresh();
				}
				AError.programBox = null;
			}
			AError.pageName = "";
		}
		public static void ClearProgramErrorSelection()
		{
			// A program box must be set; its error line and selection are cleared and it is
			// redrawn.
			AError.programBox.errorLine = 0;
			AError.programBox.selStart = 0;
			AError.programBox.selLength = 0;
			AError.programBox.Refresh();
		}
		public static void ResetError() //called from restart
		{
			// Returns to the no-error state: code e0, position -1,-1, slider flag off and normal
			// status colours. Box references, the page name and secondError are left as they are.
			AError.errorCol = -1;
			AError.errorRow = -1;
			AError.errorNumber = EN.e0;
			AError.sliderError = false;
			Error.ResetStatusEditColor();
		}// Reset_Error()
		public static void ClearError()
		{
			// Detaches the editor and resets the record first. Then the blue cell box and red
			// frame are hidden by setting them to dsNil, and their references are dropped so a
			// repeated call skips them. Finally the math box is redrawn and warnings are cleared.
			Error.ResetAEditor();
			Error.ResetError();
			if (AError.mathBox != null)
			{
				if (AError.errorCell != null)
				{
					AError.errorCell.drawSign = DrawSign.dsNil;
					AError.errorCell = null;
				}
				if (AError.errorFrame != null)
				{
					AError.errorFrame.drawSign = DrawSign.dsNil;
					AError.errorFrame = null;
				}
				AError.mathBox.Refresh();
			}
			Warning.ClearMsg();
		}// Clear_Error()
		public static void SetErrorPos(int col, int row, Box mb)
		{ //called from code() related to Status Editbox
			// Math boxes keep column and row; any other box is cast to ProgramBox and row is
			// ignored.
			if (mb.boxType == BoxType.Math) SetErrorPos(col, row, (MathBox)mb);
			else SetErrorPos(col, (ProgramBox)mb);
		}
		public static void SetErrorPos(int col, int row, MathBox mb)
		{ //koped from code() related to Status Editbox
			// Stores the position only, and only while no error is pending, so a later UseErrorPos
			// can attach a code to it.
			if (!(Error.IsError()))
			{
				AError.errorCol = col;
				AError.errorRow = row;
				AError.mathBox = mb;
			}
		}
		public static void SetErrorPos(int textPosition, ProgramBox tb)
		{ //koped from code() related to Status Editbox
			// textPosition is a character index. Row is fixed at 0 because GetErrorMsg recomputes
			// the line from the index.
			if (!(Error.IsError()))
			{
				AError.errorCol = textPosition;
				AError.errorRow = 0;
				AError.programBox = tb;
			}
		}
		public static void ResetErrorPos(int col, int row)
		{ //called from Code() 
			// Overwrites the position even while an error is pending.
			AError.errorCol = col;
			AError.errorRow = row;
		}

		/// <summary>
		/// Indexed by the error code cast to int. Slots that InitE leaves unset stay null, and
		/// concatenating null adds nothing to a message.
		/// </summary>
		public static string[] t = new string[269];  //t[0] ist leider 0
		public static void InitE()
		{ // authorized language error text 
			// Must run before the first GetErrorMsg, or every message shows only its prefix.
			t[1] = "Out of stream memory";
			t[2] = "Wrong dot position";
			t[3] = "Unknown identifier or symbol";
			t[4] = "Operator not allowed here";
			t[5] = "Subscript not allowed here";
			t[6] = "Operator expected";
			t[7] = "Exponent not allowed here";
			t[8] = "Out of ESC - memory";
			t[9] = "Colon only allowd in first column";
			t[10] = "page full";
			t[11] = "Syntax error";
			t[12] = "Fraction line is too short";
			t[13] = "Illegal assignment";
			t[14] = "Value out of range";
			t[15] = "Square root of negative value not allowed";
			t[16] = "User break";
			t[17] = "Maximal 15 places allowed";
			t[18] = "Root symbol not allowed in first row";
			t[19] = "Circular reference to variable";
			t[20] = "Open bracket expected";
			t[21] = "No result! use format: X=5+3= ! or switch to single mode with < = > button on the tool bar";
			t[22] = "Fraction not allowed here";
			t[23] = "Syntax error in integral";
			t[24] = "a=b in integral not allowed";
			t[25] = "Variable double defined";
			t[26] = "Single variable expected";
			t[27] = "Missing integral limiter <a>";
			t[28] = "Missing integral limiter <b>";
			t[29] = "Function expected";
			t[30] = "Close bracket error";
			t[31] = "Error in integral function";
			t[32] = "Missing integral delta variable";
			t[33] = "Missing integral index variable";
			t[34] = "Missing open bracket";
			t[35] = "a > b in integral not allowed";
			t[36] = "a = b in integral not allowed";
			t[37] = "d > 1000000 in integral not allowed";
			t[38] = "No selected cells found";
			t[39] = "Line too long";
			t[40] = "Invalid hex symbol";
			t[41] = "Invalid binary symbol";
			t[42] = " \"=\" expected";
			t[43] = "Hex not allowed here";
			t[44] = "Hex out of range";
			t[45] = "Start of formula not well defined";
			t[46] = "Not enough space for result";
			t[47] = "Value out of range for integer operation";
			t[48] = "Missing root line";
			t[49] = "Missing root line or open bracket";
			t[50] = "Identifier of extern function or variable expected";
			t[51] = " \",\" not applicable on this position";
			t[52] = " \"(\" not applicable on this position";
			t[53] = " \")\" not applicable on this position";
			t[55] = "Too many actual parameters";
			t[56] = "Not enough actual parameters";
			t[57] = "Invalid math engine input string";
			t[58] = "Undeclared identifier found";
			t[59] = "Expression not applicable on this position";
			t[60] = "Array out of range";
			t[61] = " \"..\" not applicable on this position";
			t[62] = " \",\" not applicable on this position";
			t[63] = "Symbol not applicable on this position";
			t[64] = "Field variable not applicable on this position";
			t[65] = "Shift operator not applicable with a field argument";
			t[66] = "Reference to overloaded variable not applicable";
			t[67] = "\"join\" not applicable with this operators";
			t[68] = "Multidimensional fields not applicable on this position";
			t[69] = "\"cusum\" not applicable with multidimensional fields";
			t[70] = "\"|\" not applicable on this position";
			t[71] = "\"diff\" not applicable with multidimensional fields";
			t[72] = "\"diff\" only applicable with fields";
			t[73] = "\"median\" only applicable with one-dimensional fields";
			t[74] = "Standard deviation not applicable with multidimensional fields";
			t[75] = "Variance not applicable with multidimensional fields";
			t[76] = "\"join\" applicable for field only";
			t[77] = "\"]\" expected";
			t[78] = "Operation with incompatible arrays detected";
			t[79] = "Following qualifier not applicable with non-field variable";
			t[80] = "Index out of range";
			t[81] = "Expression expected but \"]\" found";
			t[82] = "\",\"not applicable on this position";
			t[83] = "Quartile operations applicable on one-dimensional fields only";
			t[84] = "\"trans\" applicable with two-dimensional fields only";
			t[85] = "\";\"not applicable on this position";
			t[86] = "Missing right bracket";
			t[87] = "\"aver\" not applicable with multidimensional fields";
			t[88] = "\"aver\" only applicable with fields";
			t[89] = "\"mulx\" operands not applicable";
			t[90] = "\"rnd\" not applicable with multidimensional fields";
			t[92] = "Field result not applicable on this position";
			t[93] = "For fractional exponents, base must be greater than 0";
			t[94] = "Right operand not applicable";
			t[95] = "Field operand not applicable in field definition";
			t[96] = "Arguments not applicable";
			t[97] = "Right argument must be <> 1";
			t[98] = "Operator applicable with one-dimensional fields only";
			t[99] = "Right argument must be one-dimensional field";
			t[100] = "Module name without \".\" qualifier";
			t[91] = "Field variable not applicable with this operator";
			// Starts empty; the variable-text setters fill this slot at run time before raising
			// e200.
			t[101] = "";
			t[102] = "mathematical expression in range definition not allowed";
			t[103] = "Missing right bracket \"]\" ";
			t[104] = "Result box reference to overloaded variable not applicable";
			t[105] = "Identifier in this position not applicable";
			t[106] = "\"Program\" applicable in first file position only";
			t[107] = " Statement expected ";
			t[108] = " Identifier expected";
			t[109] = " Syntax error in parameter list";
			t[110] = " Too many actual parameters";
			t[112] = " Not enough actual parameters";
			t[113] = "\".\"not applicable on this position";
			t[114] = " closing >\"< expected ";
			t[115] = " Operator not applicable with text strings";
			t[116] = " can not join data field to text string";
			t[117] = "Variable not applicable with following qualifier";
			t[118] = "Invalid option in result box";
			t[119] = "Invalid argument";
			t[120] = "Matrix is not invertible";
			t[121] = "Chart Box Error: Plot Reference to overloaded variable not applicable";
			t[122] = "Invalid string operation";
			t[123] = "Missing {";
			t[124] = "Missing }";
			t[125] = "Missing =";
			t[126] = "Unknow name in format string";
			t[127] = "For these arguments is no function available";
			t[128] = "First argument must be a format string";
			t[129] = "Missing \"?\" in format string";

			t[0] = "";
			t[131] = "End of Text";
			t[132] = "Out of memory";
			t[133] = "Function name expected";
			t[134] = "Keyword not applicable on this position";
			t[135] = "Assigment expected";
			t[136] = "Symbol not applicable on this position";
			t[137] = "Value or variable expected";
			t[138] = "Value here not allowed";
			t[139] = "END without begin ";
			t[140] = "Qualifier not found";
			t[141] = "FUNCTION not applicable on this position";
			t[142] = "END without begin ";
			t[143] = "Digits not applicable on this position";
			t[144] = "Hexadecimal digit expected";
			t[145] = "Binary digit expected";
			t[146] = "Binary number too long";
			t[147] = "Hex value not applicable on this position";
			t[148] = "Bin value not applicable on this position";
			t[149] = "Operator not applicable on this position";
			t[150] = "Semicolon not applicable on this position";
			t[151] = "Sign not applicable on this position";
			t[152] = "Unknown error in calculation";
			t[153] = "Shift operator not applicable on this position";
			t[154] = "Bit operation out of range";
			t[155] = "Left parentheses not applicable on this position";
			t[156] = "Right parentheses not applicable on this position";
			t[157] = "Unexpected \")\" found";
			t[158] = "Variable declaration not applicable on this position";
			t[159] = "Missing implementation";
			t[160] = "Function double implemented";
			t[161] = "Function double defined";
			t[162] = "Identifier redeclared";
			t[163] = "\")\" expected";
			t[164] = "Identifier expected";
			t[165] = "Undeclared identifier";
			t[166] = "Declaration differs from previous declaration";
			t[167] = "\",\" expected";
			t[168] = "Assignment of value not applicable on this position";
			t[169] = "\"while\" not applicable on this position";
			t[170] = "\"DO\" not applicable on this position";
			t[171] = "\"IF\" not applicable on this position";
			t[172] = "\"THEN\" not applicable on this position";
			t[173] = "\"ELSE\" not applicable on this position";
			t[174] = "\"END\" expected on this position or above";
			t[175] = "Unexpected \"ELSE\" found";
			t[176] = "\"ELSEIF\" not applicable on this position";
			t[177] = "Unexpected \"ELSEIF\" found";
			t[178] = "Unexpected identifier found";
			t[179] = "Unexpected \",\" found";
			t[180] = "Variable or value expected";
			t[181] = "\"USES\" not applicable on this position";
			t[182] = "Module name expected";
			t[183] = "Function call not applicable on this position";
			t[184] = "Undeclared identifier found";
			t[185] = "Unexpected \"END\" found";
			t[186] = " \"THEN\" without \"IF\" found";
			t[187] = " Identifier redeclared";
			t[188] = " \"DO\" without \"WHILE\" found";
			t[189] = " \"DO\" not applicable on this position";
			t[190] = " \"=\" not applicable on this position";
			t[191] = "Operation with incompatible operand";
			t[192] = " \"&\" operand must be BOOLEAN";
			t[193] = " \"|\" operand must be BOOLEAN";
			t[194] = " This token is applicable in program code only";
			t[195] = " ";
			t[196] = " \"[\" in field definition not allowed";
			t[197] = "Unexpected symbol in BIN value";
			t[198] = "Octal value out of range";
			t[199] = "Binary value out of range";
			t[200] = "Unexpected symbol in octal value";
			t[201] = "Identifier redeclared";
			t[202] = "\"ELSEIF\" not applicable on this position";
			t[203] = "Invalid forward reference";
			t[204] = "Invalid octal symbol";
			t[205] = "Invalid binary symbol";
			t[206] = "Mathematical expression expected";
			t[207] = "\"do\" expected";
			t[208] = "\"then\" expected";
			t[209] = "Increment value expected";
			t[210] = "Invalid sumbol in text file";
			t[211] = "No PHP-connection found";
			t[212] = "\"(\" expected";
			t[213] = "Can not start PHP-Server, root directory missing";
			t[214] = "Can not start PHP-Server, document path missing";
			t[215] = "Can not start PHP-Server, server ip-address missing";
			t[216] = "Can not start PHP-Server, server port missing";
			t[217] = "incompatible assignment";
			t[218] = "Invalid plot array format";
			t[219] = "Variable expected";
			t[220] = "KeepPolygon without DrawPoligon";
			t[221] = "Index statement only applicable for field variable";
			t[222] = "Undefined index value";
			t[223] = "Text string or variable expected";
			t[224] = "Function call without function symbol";
			t[225] = "Chart Box Error: Plot Reference variable not found";
			t[226] = "String too lonng";
			t[227] = "Can not convert a complex number to decimal";
			t[228] = "Can not convert a text string to a complex number";
			t[228] = "Missing string terminator (\")";
			t[231] = "Wrong ''Long Term'' mode; Change the setting on menu Options->Long Term";
			t[232] = "Math functions not applicable in freeware mode";
			t[233] = "Integral functions not applicable in freeware mode";
			t[234] = "Program text too long";
			t[238] = "Missing unit";
			t[239] = "Operation with incomapatible units";
			t[240] = "Unit type not applicable on this position";
			t[241] = "Not applicable operation with units";
			t[242] = "Not applicable dimension for this unit";
			t[243] = "Unit not found";
			t[244] = "Operation with not compatible unit dimensions.";
			t[245] = "Descending values in chart x axis not allowed.";
			t[246] = "";
			t[247] = "";
			t[230] = "Syntax error";
			t[248] = "Invalid reference: For this chart series are only one dimensional fields allowed.";
			t[249] = "Warning: Stock and Candlestick charts needs 4 Y-values.";
			t[250] = "Warning: Boxplot charts needs 6 Y-values.";
			t[259] = "Value out of range";
			t[260] = "Invalid character in number string";
			t[261] = "Radix out of range";
			t[262] = "Out of memory";
			t[263] = "Invalid use of high precision methode in low precision mode";
			t[264] = "Variable contains no table.";
		} // E_init()
	}// Error_
}
