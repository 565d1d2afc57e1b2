/*
 * MathBox is an editable box of math text laid out on a grid of fixed-size cells. Mouse and key
 * events move the TextGrid cursor and selection, run editing commands and push the box's own
 * display settings (mode, places, prefix, font, angle unit, unit, format) into the main window
 * controls. The box size and the grid size follow each other: the grid grows or shrinks with the
 * box, and the box is rebuilt from the grid's highest cell. Painting runs through Repaint and
 * DoRepaint, which build a fresh MathWriter and then draw the grid, the cells, roots, cursor,
 * selection and the draw list, skipping cells outside the clip.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace AlraVio
{
	/// <summary>
	/// The content lives in textGrid, addressed as textCell[col, row] and rootInfo[col, row]. Pixel
	/// positions come from ColWidth, RowHeight and the global margins.
	/// </summary>
	public class MathBox : MathBoxPrintCtrl
	{
		/// <summary>
		/// Set only by the (x, y) constructor. Escape and Return handling in ExecEditKeyDown call
		/// TB1ButtonESCClick through it.
		/// </summary>
		private Form1 form;

		/// <summary>
		/// Scans column by column and returns true at the first cell whose long64 is nonzero. A
		/// grid whose cells are all zero gives false.
		/// </summary>
		public bool IsValid
		{
			get
			{
				for (int i = 0; i < textGrid.colCount; i++)
				{
					for (int j = 0; j < textGrid.rowCount; j++)
					{
						if (textGrid.textCell[i, j].long64 != 0)
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Built in the (x, y) constructor and shown on a right mouse press.
		/// </summary>
		public MathPopupMenu menu = null;

		/// <summary>
		/// Holds the cell contents, the cursor (actCol, actRow), oldCol/oldRow and the selection.
		/// The constructor creates it before GetBoxRect, which reads its highCol and highRow.
		/// </summary>
		public TextGrid textGrid;
		/// <summary>
		/// DoRepaint creates a new one over the Graphics it draws on. DrawCell uses it, so DrawCell
		/// only works inside a DoRepaint pass.
		/// </summary>
		protected MathWriter writer;

		/// <summary>
		/// Repaint stores the clip here only when left plus the clip's left and top plus the clip's
		/// top are both zero.
		/// </summary>
		public System.Drawing.Rectangle mathClip;
		public System.Drawing.Rectangle boxRect;

		/// <summary>
		/// These are per-box copies of the global cell size, taken when the object is built.
		/// PosToCell, CellRect, CellPosition and the grid sizing all use these copies, not the
		/// globals.
		/// </summary>
		public int ColWidth = Global.aColWidth;
		public int RowHeight = Global.aRowHeight;
		public int PenWidth = Global.actualPenWidth;

		/// <summary>
		/// Set by a left mouse press and cleared on mouse up. MouseMove only extends the selection
		/// while it is set.
		/// </summary>
		private bool mousePressed = false;
		private bool borderVisible = false;

		/// <summary>
		/// Asks for a repaint on key up. PreviewKeyDown and the Insert toggle set it; EditKeyUp
		/// refreshes once and clears it, and ExecEditKeyPress clears it after its own Refresh.
		/// </summary>
		public bool mustPaint = false;
		/// <summary>
		/// The modifier flags are captured in PreviewKeyDown and reset in EditKeyUp, so the KeyDown
		/// and KeyPress handlers between them see the modifiers of the current keystroke.
		/// </summary>
		public bool IsControlKey = false;
		public bool IsShiftKey = false;
		public bool IsAltKey = false;
		public bool IsNumberDot = false;

		/// <summary>
		/// Keeps the low byte of the last character given to ExecEditKeyPress. The byte cast drops
		/// higher bits, so U+20AC becomes 0xAC.
		/// </summary>
		public byte actualChar;

		public bool IsCalculatorBox = false;

		/// <summary>
		/// Clone gives each box its own Font object, separate from the shared Global.ansiFont.
		/// </summary>
		public System.Drawing.Font	mbFont = Global.ansiFont.Clone() as System.Drawing.Font;
		public string				_fontName = Global.mathAnsiFontName;
		public float				_fontSize = Global.mathFontSize;
		public System.Drawing.Color mbFontColor = Mode.UserColor;


		protected bool _subMode = false;
		protected bool _superMode = false;

		/// <summary>
		/// The setter also shows the name in the window's font combo. CopyOutputParm writes the
		/// backing field and so skips that update.
		/// </summary>
		public string fontName
		{
			get { return _fontName; }
			set
			{
				_fontName = value;
				Global.window.SetMathBoxComboFontName(value);
			}
		}
		public float fontSize
		{
			get { return _fontSize; }
			set
			{
				_fontSize = value;
				Global.window.SetMathBoxComboFontSize(value);
			}
		}

		private TriMode _triMode;
		/// <summary>
		/// The setter checks one of three angle buttons in the window. Any value other than radian
		/// or degrees checks the gradian button.
		/// </summary>
		public TriMode triMode
		{
			get { return _triMode; }
			set
			{
				_triMode = value;
				if (value == TriMode.radian)
				{
					Global.window.SetRadianBtnOnCheck();
				}
				else if (value == TriMode.degrees)
				{
					Global.window.SetDegreeBtnOnCheck();
				}
				else
				{
					Global.window.SetGradianBtnOnCheck();
				}
			}
		}

		/// <summary>
		/// Sub and super modes exclude each other. Setting either one, even to false, clears the
		/// other mode and unchecks its button, so subMode = true after superMode leaves superMode
		/// false.
		/// </summary>
		public bool subMode
		{
			get { return _subMode; }
			set
			{
				Global.window.ButtonSubScript.IsChecked = value;
				_subMode = value;
				Global.window.ButtonSuperScript.IsChecked = false;
				_superMode = false;
			}
		}
		public bool superMode
		{
			get { return _superMode; }
			set
			{
				Global.window.ButtonSuperScript.IsChecked = value;
				_superMode = value;
				Global.window.ButtonSubScript.IsChecked = false;
				_subMode = false;
			}
		}

		protected DisplayMode _displayMode = DisplayTools.displayMode;
		/// <summary>
		/// The setter refreshes the window's places combo for this box. SetDisplayModeDirect writes
		/// the field without that refresh.
		/// </summary>
		public DisplayMode displayMode
		{
			get { return _displayMode; }
			set
			{
				_displayMode = value;
				Global.window.SetMathBoxPlacesComboText(this);
			}
		}

		public void SetDisplayModeDirect(DisplayMode dm)
		{
			_displayMode = dm;
		}

		private DisplaySubMode _diplaySubMode;
		public DisplaySubMode displaySubMode
		{
			get { return _diplaySubMode; }
			set
			{
				_diplaySubMode = value;
			}
		}

		protected int _fixDigits = DisplayTools.fixPlaces;
		/// <summary>
		/// The fixDigits setter refreshes the places combo. SetFixFromCombo and SetFloatFromCombo
		/// below write only the field, so a value that came from the combo is not pushed back to
		/// it.
		/// </summary>
		public int fixDigits
		{
			get { return _fixDigits; }
			set
			{
				_fixDigits = value;
				Global.window.SetMathBoxPlacesComboText(this);
			}
		}

		public void SetFixFromCombo(int n)
		{
			_fixDigits = n;
		}

		protected int _floatDigits = DisplayTools.floatPlaces;
		public int floatDigits
		{
			get { return _floatDigits; }
			set
			{
				_floatDigits = value;
				Global.window.SetMathBoxPlacesComboText(this);
			}
		}

		public void SetFloatFromCombo(int n)
		{
			_floatDigits = n;
		}

		/// <summary>
		/// Write-only. Fix mode sends the value to fixDigits and every other mode sends it to
		/// floatDigits; both go through their setters, so the combo text is updated.
		/// </summary>
		public int digits
		{
			set
			{
				if (_displayMode == DisplayMode.Fix)
				{
					fixDigits = value;
				}
				else
				{
					floatDigits = value;

				}

			}
		}

		protected Prefix _aPrefix = Prefix.AutoPrefix;
		/// <summary>
		/// Both prefix setters refresh the window's prefix button text for this box.
		/// </summary>
		public Prefix aPrefix
		{
			get { return _aPrefix; }
			set
			{
				_aPrefix = value;
				Global.window.SetPrefixButtomText(this);
			}
		}

		protected Prefix _ePrefix = Prefix.Nil;
		public Prefix ePrefix
		{
			get { return _ePrefix; }
			set
			{
				_ePrefix = value;
				Global.window.SetPrefixButtomText(this);
			}
		}

		/// <summary>
		/// Copies another box's output format into the backing fields, reading through mb's
		/// getters. It does not update the window and does not copy triMode, the Font object, the
		/// color, the unit or the format text.
		/// </summary>
		public void CopyOutputParm(MathBox mb)
		{
			_displayMode = mb.displayMode;
			_aPrefix = mb.aPrefix;
			_ePrefix = mb.ePrefix;
			_fixDigits = mb.fixDigits;
			_floatDigits = mb.floatDigits;
			_fontName = mb.fontName;
			_fontSize = mb.fontSize;
		}

		protected bool _useResultBox = false;
		public bool useResultBox
		{
			get { return _useResultBox; }
			set { _useResultBox = value; }
		}

		private Unit _preferUnit = null;
		/// <summary>
		/// The setter also stores the unit in the static MainWindow.PreferedUnit. MathBox_GotFocus
		/// shows its symbol in the unit editor, or an empty text when it is null.
		/// </summary>
		public Unit PreferUnit
		{
			get { return _preferUnit; }
			set
			{
				_preferUnit = value;
				MainWindow.PreferedUnit = value;
			}
		}

		public string _FormatText = "";
		/// <summary>
		/// Mirrored to MainWindow.FormatString on set and copied into the window's format text box
		/// on focus.
		/// </summary>
		public string FormatText
		{
			get { return _FormatText; }
			set
			{
				_FormatText = value;
				MainWindow.FormatString = value;
			}
		}
		/// <summary>
		/// DrawGrid runs only when both this flag and Global.showGrid are true.
		/// </summary>
		public bool gridEnabled = true;

		public Token tok = null;
		/// <summary>
		/// True while Repaint runs DoRepaint. DrawCell then skips cells outside clipRect and moves
		/// ClipStartX/ClipEndX, which narrows the column loop in DoRepaint.
		/// </summary>
		public bool doClip = false;
		private Rectangle _clipRect;
		private Rectangle clipRect
		{
			get { return _clipRect; }
			set { _clipRect = value; }
		}

		protected bool _TableAxisVisible = false;
		public bool TableAxisVisible
		{
			get { return _TableAxisVisible; }
			set { _TableAxisVisible = value; }
		}

		/// <summary>
		/// These are the loop bounds for the cell pass in DoRepaint, reset to the full grid at the
		/// start of each pass and narrowed by DrawCell when clipping.
		/// </summary>
		private int ClipStartX,
					ClipStartY,
					ClipEndX,
					ClipEndY;
		/// <summary>
		/// Set during a mouse drag so DoRepaint draws the selection even when the box is not
		/// focused. It is cleared on mouse up.
		/// </summary>
		private bool IsSelectionInProgress = false;

		/// <summary>
		/// Also serves as the anchor point of the F1 tooltip, so the tooltip appears at the last
		/// mouse press, not at the cursor cell.
		/// </summary>
		public System.Drawing.Point mouseDownPos;
		private Point mouseDownCell;
		/// <summary>
		/// Saved on each click and passed to the window's DoubleClickHandler.
		/// </summary>
		private int MousePositionX = 0,
					MousePositionY = 0;

		/// <summary>
		/// Set when EditKeyDown has already inserted '1' for an unmodified D1 key, so EditKeyPress
		/// does not insert it a second time.
		/// </summary>
		private bool IsPressHandled = false;
		private TooltipBox tooltipBox = null;

		/// <summary>
		/// Rebuilt on every resize from Left, Top, Width and Height, that is, in parent
		/// coordinates.
		/// </summary>
		public System.Drawing.Region mathRegion = new System.Drawing.Region();
		private System.Drawing.Region clipRegion = new System.Drawing.Region();

		/// <summary>
		/// Does no setup: textGrid, form and menu stay null and no event handlers are attached.
		/// </summary>
		public MathBox()
		{
		}

		/// <summary>
		/// The point is moved back by half a raster cell plus the margin before placing the box.
		/// With rasterWidth 20 and margin 4, x = 100 becomes 86. The displayMode and triMode
		/// setters write to Global.window, so the window must exist first. textGrid must be created
		/// before GetBoxRect.
		/// </summary>
		public MathBox(int x, int y)
		{
			this.form = Global.mainForm;

			this.boxType = BoxType.Math;
			this.displayMode = DisplayTools.displayMode;
			this.triMode = Mode.triMode;
			this.menu = new MathPopupMenu(this);
			x -= Global.rasterWidth / 2 + Global.margin;
			y -= Global.rasterHeight / 2 + Global.margin;
			this.SetRasterPosition(x, y);

			textGrid = new TextGrid(this);
			boxRect = GetBoxRect(BoxType.Math);
			width = boxRect.Width;
			height = boxRect.Height;
			this.resizeEnabled = true;
			// With user paint, painting in WM_PAINT and double buffering, OnPaint draws the whole
			// control.
			this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.CacheText | ControlStyles.OptimizedDoubleBuffer, true);
			// The minimum size is one row, or three columns, plus the top/bottom or left/right
			// margins.
			this.minHeight = this.RowHeight + 2 * Global.marginTop;
			this.minWidth = this.ColWidth * 3 + 2 * Global.marginLeft;
			textGrid.originalCols = textGrid.colCount;
			textGrid.originalRows = textGrid.rowCount;

			BackColor = Mode.BoxBackColor;

			this.KeyDown += new System.Windows.Forms.KeyEventHandler(EditKeyDown);
			this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(EditKeyPress);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(EditKeyUp);
			this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MathBox_MouseClick);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.MathBox_MouseUp);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.MathBox_MouseDown);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MathBox_MouseMove);
			this.Resize += new System.EventHandler(this.MathBox_Resize);
			this.VisibleChanged += new System.EventHandler(this.EditVisibleChanged);
			this.LostFocus += new System.EventHandler(this.MathBox_LostFocus);
			this.GotFocus += new System.EventHandler(this.MathBox_GotFocus);
			this.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.MathBox_PreviewKeyDown);
			this.DoubleClick += new EventHandler(this.MathBox_DoubleClick);
			this.SizeChanged += new EventHandler(this.MathBox_SizeChanged);
			this.Refresh();
			this.BringToFront();
			if (this.CanFocus)
			{
				this.Focus();
			}
		}

		/// <summary>
		/// Clears the global current box if it is this one, hands the box to the window's
		/// SoftFreeBox with 1.2, then disposes the control.
		/// </summary>
		public void Free()
		{
			if (Global.actualMathBox == this)
			{
				Global.actualMathBox = null;
			}
			Global.window.SoftFreeBox(this, 1.2);
			this.Dispose();
		}

		#region mouse handling //____________________________________________________________
		/// <summary>
		/// A left press moves the cursor to the clicked cell, saving the old position in
		/// oldCol/oldRow first, resets the selection and starts a drag. A right press shows the
		/// menu only outside calculator mode and only with neither Shift nor Control held.
		/// </summary>
		protected void MathBox_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			this.mouseDownPos.X = e.X;
			this.mouseDownPos.Y = e.Y;

			if (e.Button == MouseButtons.Left)
			{
				this.mouseDownCell = this.PosToCell(e.X, e.Y);
				this.textGrid.oldCol = this.textGrid.actCol;
				this.textGrid.oldRow = this.textGrid.actRow;
				this.textGrid.actCol = this.mouseDownCell.X;
				this.textGrid.actRow = this.mouseDownCell.Y;
				this.textGrid.SelectHandler();
				this.textGrid.ResetSelection();
				this.mousePressed = true;
			}
			else if (e.Button == MouseButtons.Right)
			{
				if (!Properties.Settings.Default.IsCalculator)
				  if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) == Keys.None) this.menu.Show(this, e.Location);
			}

			IsCursorVisible = true;
		}

		/// <summary>
		/// Takes focus if it is not focused, runs the base Box_MouseUp, asks the WPF CommandManager
		/// to re-evaluate command states, then ends any drag.
		/// </summary>
		protected void MathBox_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (Focused)
			{
			}
			else if (CanFocus)
			{
				Focus();
			}

			Box_MouseUp(sender, e);
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();
            mousePressed = false;
            IsSelectionInProgress = false;
		}

		/// <summary>
		/// A right click with the CalcSelect version bit finds the rectangle of the expression
		/// under the cell. When that rectangle is non-empty in either direction, it draws its frame
		/// and registers it as the select rectangle. A left click on a focused box moves the cursor
		/// and removes the select rectangle, the slider rectangle and the quantity frame.
		/// </summary>
		public void MathBox_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			MousePositionX = e.X;
			MousePositionY = e.Y;
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				if ((Global.versionCtrl & VersionsControl.CalcSelect) != 0)
				{
					MathBox mathBox = sender as MathBox;
					Point p = mathBox.PosToCell(e.X, e.Y);
					Rect rect = new Rect();
					Router.SeekExpressionRect(mathBox.textGrid, p.X, p.Y, ref rect);
					if (rect.right > rect.left || rect.bottom > rect.top)
					{
						DrawList rectList = Error.DrawExpresionRect(mathBox.textGrid, p.X, p.Y);
						Router.AddSelectRect(mathBox.textGrid, p.X, p.Y, rectList);
					}

					Refresh();
				}
			}
			else if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				if (Focused)
				{
					Point pt = PosToCell(e.X, e.Y);
					textGrid.actCol = pt.X;
					textGrid.actRow = pt.Y;
					Router.FreeSelectRect();
					Router.FreeSliderRect();
					DisableDrawItem("quantityFrame");
					Refresh();
				}
			}

			if (IsErrorFrameVisibel) IsErrorFrameVisibel = false;
		}

		/// <summary>
		/// On a cell with a root level other than the base level, a double click removes that root
		/// level. Otherwise, when the ResultFormat version bit is set, it hands the last click
		/// position to the window.
		/// </summary>
		protected void MathBox_DoubleClick(object sender, System.EventArgs e)
		{
			if (textGrid.rootInfo[textGrid.actCol, textGrid.actRow].level != DrawRootBits.dwRootBase)
			{
				DrawRootBits rootBits = textGrid.rootInfo[textGrid.actCol, textGrid.actRow].level;
				textGrid.DeleteRootLevel(rootBits, textGrid.actCol, textGrid.actRow);
			}
			else if ((Global.versionCtrl & VersionsControl.ResultFormat) != 0)
			{
				Global.window.DoubleClickHandler(this, this.MousePositionX, this.MousePositionY);
			}
		}

		/// <summary>
		/// Ignored while moving or sizing. The drag starts only after the pointer moves more than
		/// half a global column width or row height, so with aColWidth 20 that is more than 10 px.
		/// The selection then runs from the press cell to the current cell, even when the current
		/// cell lies above or left of it.
		/// </summary>
		protected void MathBox_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (moveMode || sizeMode) return;
			if (mousePressed)
			{
				Point p = this.PosToCell(e.X, e.Y);

				if (Math.Abs(this.mouseDownPos.X - e.X) > (Global.aColWidth / 2) ||
					Math.Abs(this.mouseDownPos.Y - e.Y) > (Global.aRowHeight / 2))
				{
					Rect r = new Rect
					{
						left = this.mouseDownCell.X,
						top = this.mouseDownCell.Y,
						right = p.X,
						bottom = p.Y
					};

					this.IsSelectionInProgress = true;
					this.textGrid.SetSelection(r);
				}
			}
		}

		/// <summary>
		/// Runs before KeyDown. It captures the modifiers and clears any error. Marking keys as
		/// input keys lets arrows and Tab reach KeyDown instead of dialog navigation. D1 is marked
		/// as not an input key, and Exsel is left unchanged.
		/// </summary>
		protected void MathBox_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			IsControlKey = e.Control;
			IsShiftKey = e.Shift;
			IsNumberDot = e.KeyValue == (int)Keys.Decimal ? true : false;
			IsAltKey = e.Alt;
			Error.ClearError();

			switch (e.KeyCode)
			{
				case Keys.D1:
					e.IsInputKey = false;
					break;
				case Keys.Exsel:
					break;
				default:
					e.IsInputKey = true;
					break;
			}

			this.mustPaint = true;
			if (IsErrorFrameVisibel) IsErrorFrameVisibel = false;
		}
		#endregion

		#region key handling //______________________________________________________________
		/// <summary>
		/// In a demo file the keyboard is locked unless the original licence is Plus. An unmodified
		/// D1 key is inserted here directly, and IsPressHandled keeps KeyPress from inserting it
		/// again.
		/// </summary>
		public void EditKeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (Global.IsDemoFile && Global.originalLizenz != VersionsControl.Plus) return;

			ExecEditKeyDown(sender, e.KeyValue);

			if (!e.Shift && !e.Control && e.KeyData == Keys.D1)
			{
				ExecEditKeyPress('1');
				IsPressHandled = true;
			}
			else IsPressHandled = false;
		}

		/// <summary>
		/// key holds a Keys virtual-key value. With Alt held, only AltKeyHandle runs. Otherwise
		/// textGrid.KeyDownHandler runs first, then the function keys and shortcuts below. Callers
		/// that pass a null sender skip the fraction navigation on Return.
		/// </summary>
		public void ExecEditKeyDown(object sender, int key)
		{
			Error.ResetStatusEditColor();

			if (Global.escMode && key == Keyboard.br1SmallOpen.keyCode)
			{
				Global.mainForm.TB1ButtonESCClick(key);
			}

			if (this.IsAltKey)
			{
				AltKeyHandle(key);
			}
			else
			{
				this.textGrid.KeyDownHandler(key);

				// basic key handling
				switch (key)
				{
					case 112: // F1
						KeyF1Handler();
						break;
					case 113: // F2
						if (this.IsControlKey)
						{
							Global.window.ClearRemark_Execute(null, null);
						}
						else
						{
							Global.window.SetRemark_Execute(null, null);
						}

						break;
					case 114: // F3
						MainWindow.SetSuperScrip(null, null);
						break;
					case 115: // F4
						MainWindow.SetSubScript(null, null);
						break;
					case 116: // F5
						Global.window.ClearActualBlock();
						break;
					case 117: // F6
						Global.window.CommandClearAll_Execute(null, null);
						break;
					case 118: // F7
						Global.window.CommandDeleteResults_Execute(null, null);
						break;
					case 119: // F8
						Global.window.CommandCalculator_Execute(new object(), null);
						break;
					// When not in escape mode, Return ends sub mode or super mode. Fraction
					// navigation runs only when super mode is off. It goes up to the numerator if
					// the cell to the left is part of a numerator, or down if the cursor cell is a
					// denominator or a slash.
					case 13:	// return
						Global.ctrlReturnCrutch = true;
						if (this.IsControlKey)
						{
							Global.window.CommandCalculator_Execute(new object(), null);
						}

						if (!Global.escMode)
						{
							if (this._subMode)
							{
								MainWindow.SetSubScript(null, null);
							}

							if (this._superMode)
							{
								MainWindow.SetSuperScrip(null, null);
							}
							else if (sender != null)
							{
								// The actCol > 0 test keeps the col - 1 index inside the grid.
								if (this.textGrid.actCol > 0 && (this.textGrid.textCell[this.textGrid.actCol - 1, this.textGrid.actRow].flags & CharFlagSet.Numerator) != 0)
								{
									this.MoveCursorToNumerator();
								}
								else if ((this.textGrid.textCell[this.textGrid.actCol, this.textGrid.actRow].flags & CharFlagSet.Denominator) != 0)
								{
									this.MoveCursorToDenominator();
								}
								else if ((this.textGrid.textCell[this.textGrid.actCol, this.textGrid.actRow].flags & CharFlagSet.Slash) != 0)
								{
									this.MoveCursorToSlashEnd();
								}
							}
						}

						break;
				}

				// Superscript is set only when both Shift and Control match the power key's stored
				// settings exactly.
				if (key == Keyboard.power.keyCode)
				{
					if ((Keyboard.power.shift == this.IsShiftKey) &&
						(Keyboard.power.control == this.IsControlKey))
					{
						MainWindow.SetSuperScrip(null, null);
					}
				}

				// Ctrl+comma sets subscript, Ctrl+Shift+comma sets superscript, and Ctrl+minus
				// below also sets subscript.
				if (key == (int)Keys.Oemcomma && this.IsControlKey)
				{
					if (this.IsShiftKey)
					{
						MainWindow.SetSuperScrip(null, null);
					}
					else
					{
						MainWindow.SetSubScript(null, null);
					}
				}

				if (key == (int)Keys.OemMinus && this.IsControlKey)
				{
					MainWindow.SetSubScript(null, null);
				}

				// instant acting by keys
				if (key == (int)Keys.Escape) form.TB1ButtonESCClick(key);
				// Keys.Return equals 13, so a Return key runs both the case 13 block above and
				// this block. Shift+Return also breaks the line and moves the cursor down.
				if (key == (int)Keys.Return)
				{
					if (Global.escMode) form.TB1ButtonESCClick(key);
					if (this.IsShiftKey) { textGrid.Return(); textGrid.CursorDownKey(true); Global.ctrlReturnCrutch = true; }
				}


				// Shift+Insert inserts a row, Ctrl+Insert inserts a column, and Insert alone
				// toggles the global insert mode. In every case the page is then stored for undo.
				if (key == (int)Keys.Insert)
				{
					if (this.IsShiftKey)
					{
						textGrid.InsertRow();
					}
					else if (this.IsControlKey)
					{
						textGrid.InsertCol();
					}
					else
					{
						Mode.InsertMode = !Mode.InsertMode;
						mustPaint = true;
					}

					Undo.StorePage();
				}

				// SystemTests runs on every key and disarms test mode unless a test key matched.
				// Ctrl+Shift+F12 arms it after that call, so the next key picks the test. Arming
				// before the call would let F12 itself disarm it at once.
				SystemTests(key);
				if (key == (int)Keys.F12 && this.IsControlKey && this.IsShiftKey)
				{
					Global.sysTestPrepare = true;
					MainWindow.statusText = "SYSTEM TEST ON";
				}

				// A pending edit message is shown once in the status bar and cleared. Scrolling to
				// the cursor comes last, after every edit of this key.
				if (Global.editMessage != "") { MainWindow.statusText = Global.editMessage; Global.editMessage = ""; }
				Tools.ScrollToCursor(this);
			}
		}

		/// <summary>
		/// Works only when the Share version bit is set. It looks up tips for the identifier under
		/// the cursor and adds a TooltipBox as a child control at mouseDownPos.
		/// </summary>
		private void KeyF1Handler()
		{
			if ((Global.versionCtrl & VersionsControl.Share) == 0) return;

			string s = GetNameOnPosition();
			if (s != "")
			{
				object[] arr = null;
				if (ToolTips.GetTips(s, ref arr))
				{
					tooltipBox = new TooltipBox(this, mouseDownPos, arr);
					Controls.Add(tooltipBox);
				}
			}
		}

		/// <summary>
		/// Returns "" unless the cursor cell holds a letter. It walks left over letters and digits,
		/// steps back one, then collects rightwards. In " ab1+" with the cursor on b, it starts at
		/// a and returns "ab1". Cells flagged Symbol are prefixed with \x1B, so a symbol-font
		/// letter gives a different name from the plain letter.
		/// </summary>
		private String GetNameOnPosition()
		{
			String name = "";
			int col = textGrid.actCol;
			int row = textGrid.actRow;

			if (!Char.IsLetter(textGrid.textCell[col, row].baseChar)) return "";

			while (col >= 0 && Char.IsLetterOrDigit(textGrid.textCell[col, row].baseChar)) col--; col++;
			while (col < textGrid.colCount && Char.IsLetterOrDigit(textGrid.textCell[col, row].baseChar))
			{
				if ((textGrid.textCell[col, row].flags & CharFlagSet.Symbol) != 0) name += "\x1B";
				name += textGrid.textCell[col, row].baseChar;
				col++;
			}

			return name;
		}

		/// <summary>
		/// In one-type frame mode the border is hidden on key up. Any pending repaint is done once,
		/// and all modifier flags are reset for the next keystroke.
		/// </summary>
		protected void EditKeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (Mode.mathBoxFrame == MathBoxFrame.mfOneType)
			{
				this.borderVisible = false;
			}
			if (this.mustPaint)
			{
				this.Refresh();
				this.mustPaint = false;
			}

			IsShiftKey = false;
			IsControlKey = false;
			IsNumberDot = false;
			IsAltKey = false;
		}

		/// <summary>
		/// In a locked demo file the key is refused with a status text and a beep. Keys already
		/// handled in KeyDown are skipped.
		/// </summary>
		public void EditKeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
			if (Global.IsDemoFile && Global.originalLizenz != VersionsControl.Plus)
			{
				MainWindow.statusText = "This is a demo file - keyboard is locked";
				Console.Beep();
				return;
			}

			if (!IsPressHandled) ExecEditKeyPress(e.KeyChar);
		}

		/// <summary>
		/// Ctrl with a selection: char 24 (Ctrl+X) cuts, 3 (Ctrl+C) copies and both set ctrlVPaste;
		/// other characters are typed. Char 22 (Ctrl+V) pastes and stores undo only after such a
		/// cut or copy. An '=' starts the calculation when auto-calc is set to OnEqual.
		/// </summary>
		public void ExecEditKeyPress(char KeyChar)
		{
			actualChar = (byte)KeyChar;

			if (IsControlKey && textGrid.selected == true)
			{
				if ((byte)KeyChar == 24)
				{ Global.window.CommandCut_Execute(null, null); Global.ctrlVPaste = true; }
				else if ((byte)KeyChar == 3) { Global.window.CommandCopy_Execute(null, null); Global.ctrlVPaste = true; }
				else textGrid.KeyPressHandle(KeyChar);
			}
			else if ((byte)KeyChar == 22 && Global.ctrlVPaste == true)
			{ Global.window.CommandPaste_Execute(null, null); Undo.StorePage(); }
			else textGrid.KeyPressHandle(KeyChar);

			if (KeyChar == '=' && Mode.autoCalcEnabled == AutoCalc.OnEqual)
			{
				Mode.autoCalcActiv = true;
				Global.window.CommandCalculator_Execute(null, null);
			}

			Global.ctrlReturnCrutch = false;
			Refresh();
			mustPaint = false;
		}

		/// <summary>
		/// Acts only on Alt+Ctrl with O, R, S, Y or Z. Alt alone does nothing here and also skips
		/// textGrid.KeyDownHandler.
		/// </summary>
		private void AltKeyHandle(int key)
		{
			if (this.IsControlKey)
			{
				switch (key)
				{
					case 79:	// alt+ctrl+O
						Global.window.CommandFileOpen_Executed(null, null);
						break;
					case 82:	// alt+ctrl+R
						Global.window.CommandReopen_Executed(null, null);
						break;
					case 83:	// alt+ctrl+S
						Global.window.CommandSave_Executed(null, null);
						break;
					case 89:	// alt+ctrl+Y
						Global.window.CommandRedo_Executed(null, null);
						break;
					case 90:	// alt+ctrl+Z
						Global.window.CommandUndo_Executed(null, null);
						break;
				}
			}
		}

		/// <summary>
		/// While armed, keys 1 to 3 switch on root, text-cell or cell-info test drawing, and 4 and
		/// 5 switch demo sorting on or off. Ctrl+F9 builds the route and draws it or shows the
		/// error; F9 without Ctrl cancels the background calculation. It returns true when a test
		/// key was consumed, and any other key just disarms test mode.
		/// </summary>
		private bool SystemTests(int key)
		{
			if (Global.sysTestPrepare)
			{
				switch (key)
				{
					case 49: // 1
						Global.rootTest = true;
						Global.sysTestPrepare = false;
						this.Refresh();
						return true;
					case 50: // 2
						Global.textCellTest = true;
						Global.sysTestPrepare = false;
						this.Refresh();
						return true;
					case 51: // 3
						Global.cellInfoTest = true;
						Global.sysTestPrepare = false;
						return true;
					case 52: // 4
						DemoSortOn();
						Global.sysTestPrepare = false;
						return true;
					case 53: // 5
						DemoSortOff();
						Global.sysTestPrepare = false;
						return true;
					case 120: // F9
						if (IsControlKey)
						{
							if (Router.MakeRoute())
							{
								Router.DrawRoute(textGrid);
							}
							else if (Error.IsError())
							{
								MainWindow.statusText = "  ERROR : " + Error.GetErrorMsg() + "\r";
								Console.Beep();
							}
						}
						else
						{
							if (CalcTools.bgWorker != null) CalcTools.bgWorker.CancelAsync();
						}
						return true;
				}
			}

			Global.sysTestPrepare = false;
			return false;
		}
		#endregion

		#region focus handling //____________________________________________________________
		/// <summary>
		/// Skipped while HoldPreudoFocus is set. Otherwise it hides the border line and the cursor
		/// and clears sub and super modes, which also unchecks both window buttons.
		/// </summary>
		protected void MathBox_LostFocus(object sender, System.EventArgs e)
		{
			if (HoldPreudoFocus) return;
			IsBorderLine = false;
			IsCursorVisible = false;
			subMode = false;
			superMode = false;
			base.Refresh();
		}

		/// <summary>
		/// Makes the sender the global current box and pushes its settings into the window. triMode
		/// is reset from the global Mode.triMode, so the box takes the global angle unit. The
		/// border line is shown only outside calculator mode. HoldPreudoFocus is cleared here.
		/// </summary>
		public void MathBox_GotFocus(object sender, System.EventArgs e)
		{
			Global.actualMathBox = sender as MathBox;
			if (Global.actualMathBox == null) return;
			Global.actualMathBox.BringToFront();
			Global.actualMathBox.IsCursorVisible = true;
			Global.actualMathBox.borderVisible = Mode.mathBoxFrame != MathBoxFrame.mfNever ? true : false;

			MainWindow.SetDisplayModeButtonText((sender as MathBox).displayMode);
			MainWindow.SetDisplaySubModeCheckMark((sender as MathBox).displaySubMode);
			Global.window.SetMathBoxPlacesComboText(sender as MathBox);
			this.triMode = Mode.triMode;
			Global.window.SetBtnRadianCheck(sender as MathBox);
			Global.window.SetMathBoxComboFontSize(this.fontSize);
			Global.window.SetMathBoxComboFontName(this.fontName);
			Global.window.SetPrefixButtomText(sender as MathBox);
			Global.window.MathResultTextBoxFormat.Text = FormatText;
			if (!Properties.Settings.Default.IsCalculator && !IsCalculatorBox)
			{
				Global.actualMathBox.IsBorderLine = true;
			}

			if (PreferUnit != null)
			{
				Global.window.SetUnitEditorText(PreferUnit.symbol);
			}
			else
			{
				Global.window.SetUnitEditorText("");
			}
			HoldPreudoFocus = false;
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();
			this.Refresh();
		}
		#endregion

		#region resize handling //___________________________________________________________
		/// <summary>
		/// The region uses Left and Top, so it is in the parent's coordinates.
		/// </summary>
		protected void MathBox_Resize(object sender, System.EventArgs e)
		{
			this.Refresh();
			this.mathRegion = new System.Drawing.Region(new System.Drawing.RectangleF(this.Left, this.Top, this.Width, this.Height));
		}

		private void MathBox_SizeChanged(object sender, System.EventArgs e)
		{
			Global.window.SetMaxScrollValues();
		}

		/// <summary>
		/// Fits the grid to the box size, rebuilds the box size from the grid, which may be larger
		/// because of used cells, then records the new counts as the original size.
		/// </summary>
		protected override void ResizeMathGrid()
		{
			this.SetGridSizeFromBoxSize();
			this.SetSize();
			this.textGrid.originalCols = this.textGrid.colCount;
			this.textGrid.originalRows = this.textGrid.rowCount;
		}

		/// <summary>
		/// Writes the width and height fields, then refits the grid and box to them.
		/// </summary>
		public void ResizeMathBox(int width, int height)
		{
			this.width = width;
			this.height = height;
			this.ResizeMathGrid();
		}

		protected void EditVisibleChanged(object sender, System.EventArgs e)
		{
			this.Refresh();
		}
		#endregion

		/// <summary>
		/// Moves up one row and left while the cell two columns left is a numerator. Cursor col 5
		/// with numerator flags at cols 2 and 3 goes to col 4, then 3, then stops because col 1 is
		/// not flagged, giving (3, row - 1). On row 0 nothing moves.
		/// </summary>
		private void MoveCursorToNumerator()
		{
			int col = this.textGrid.actCol;
			int row = this.textGrid.actRow;
			if (row > 0)
			{
				while (col - 2 >= 0 && (this.textGrid.textCell[col - 2, row].flags & CharFlagSet.Numerator) != 0)
				{
					col--;
				}

				this.textGrid.actCol = col;
				this.textGrid.actRow = row - 1;
			}
		}

		/// <summary>
		/// Looks at the row below the cursor, moves left with the same two-column test, and puts
		/// the cursor two rows below its start.
		/// </summary>
		private void MoveCursorToDenominator()
		{
			int col = this.textGrid.actCol;
			int row = this.textGrid.actRow + 1;
			while (col - 2 >= 0 && (this.textGrid.textCell[col - 2, row].flags & CharFlagSet.Numerator) != 0)
			{
				col--;
			}
			textGrid.actCol = col;
			textGrid.actRow = row + 1;
		}


		/// <summary>
		/// Starts on the row above and moves right while cells are numerators, appending a column
		/// whenever it passes highCol. If it ends inside the grid, the cursor goes there; otherwise
		/// it beeps.
		/// </summary>
		private void MoveCursorToSlashEnd()
		{
			int col = this.textGrid.actCol;
			int row = this.textGrid.actRow - 1;
			while ((this.textGrid.textCell[col, row].flags & CharFlagSet.Numerator) != 0)
			{
				col++;
				if (col > textGrid.highCol) textGrid.AppendCol();
			}

			if (col <= textGrid.highCol)
			{
				textGrid.actCol = col;
				textGrid.actRow = row;
			}
			else Console.Beep();
		}

		/// <summary>
		/// Integer division, clamped to 0..highCol and 0..highRow. With margin 4 and ColWidth 20, x
		/// = 45 gives (45 - 5) / 20 = 2, and x = -30 gives -35 / 20 = -1, which is clamped to 0.
		/// </summary>
		public System.Drawing.Point PosToCell(int x, int y)
		{
			int x1 = (x - Global.margin - 1) / this.ColWidth;
			int y1 = (y - Global.margin - 1) / this.RowHeight;

			if (x1 < 0)
			{
				x1 = 0;
			}
			if (y1 < 0)
			{
				y1 = 0;
			}
			if (x1 > this.textGrid.highCol)
			{
				x1 = this.textGrid.highCol;
			}
			if (y1 > this.textGrid.highRow)
			{
				y1 = this.textGrid.highRow;
			}
			Point p = new Point(x1, y1);
			return p;
		}

		/// <summary>
		/// Same mapping without clamping and with a fractional result, so points outside the grid
		/// give negative or too large values.
		/// </summary>
		public System.Drawing.PointF PosToCellF(int x, int y)
		{
			System.Drawing.PointF f = new System.Drawing.PointF((((float)x) - ((float)Global.margin) - 1f) / ((float)this.ColWidth), (((float)y) - ((float)Global.margin) - 1f) / ((float)this.RowHeight));
			return f;
		}

		/// <summary>
		/// TXDisplay boxes use a fixed 4 px margin and all others use Global.margin. CellPosition
		/// below uses marginLeft and marginTop instead.
		/// </summary>
		public System.Drawing.Rectangle CellRect(int col, int row)
		{
			Rectangle r = default(Rectangle);
			if (boxType == BoxType.TXDisplay)
			{
				r.X = this.ColWidth * col + 4;
				r.Y = this.RowHeight * row + 4;
			}
			else
			{
				r.X = this.ColWidth * col + Global.margin;
				r.Y = this.RowHeight * row + Global.margin;
			}
			r.Width = this.ColWidth;
			r.Height = this.RowHeight;
			return r;
		}

		public System.Drawing.PointF CellPosition(float col, float row)
		{
			System.Drawing.PointF f = new System.Drawing.PointF(
				(col * (float)this.ColWidth) + (float)Global.marginLeft,
				(row * (float)this.RowHeight) + (float)Global.marginTop);
			return f;
		}

		/// <summary>
		/// Built from the bottom-right cell. With ColWidth 20, margin 4 and highCol 9, that cell's
		/// right edge is 204, so a Math box is 208 wide. Result boxes get no trailing margin, and
		/// other types get an empty rectangle.
		/// </summary>
		public Rectangle GetBoxRect(BoxType bt)
		{
			Rectangle r;
			Rectangle p = this.CellRect(this.textGrid.highCol, this.textGrid.highRow);
			if (bt == BoxType.Math)
			{
				r = new Rectangle(0, 0, p.Right + Global.margin, p.Bottom + Global.margin);
				return r;
			}
			else if (bt == BoxType.btResult)
			{
				r = new Rectangle(0, 0, p.Right, p.Bottom);
				return r;
			}
			return new Rectangle();
		}

		/// <summary>
		/// Throws when the user has asked to break, which aborts a calculation that resizes boxes.
		/// It then resets the clip and takes width and height from boxRect.
		/// </summary>
		public void SetSize()
		{
			if (CalcTools.UserBreak())
			{
				throw new Exception("User break");
			}
			boxRect = GetBoxRect(boxType);

			this.graph.ResetClip();
			this.width = this.boxRect.Width;
			this.height = this.boxRect.Height;
		}

		/// <summary>
		/// The highest column that fits is (Width - ColWidth - 2*margin - 1) / ColWidth. Width 208,
		/// ColWidth 20 and margin 4 give 179 / 20 = 8. It never goes below the highest used cell.
		/// The cursor is clamped from oldCol/oldRow, and the counts are one more than the highest
		/// indexes.
		/// </summary>
		public void SetGridSizeFromBoxSize()
		{
			TextGrid tg = textGrid;

			System.Windows.Size size = new System.Windows.Size();
			tg.GetHighestUsedCells(ref size);

			int aHighCol = (this.Width - this.ColWidth - (2 * Global.margin) - 1) / this.ColWidth;
			int aHighRow = (this.Height - this.RowHeight - (2 * Global.margin) - 1) / this.RowHeight;

			aHighCol = Math.Max(aHighCol, (int)size.Width);
			aHighRow = Math.Max(aHighRow, (int)size.Height);
			tg.actCol = Math.Min(tg.oldCol, aHighCol);
			tg.actRow = Math.Min(tg.oldRow, aHighRow);
			tg.colCount = aHighCol + 1;
			tg.rowCount = aHighRow + 1;

			tg.ResizeGrid(new System.Drawing.Rectangle(0, 0, aHighCol, aHighRow));
			textGrid.originalCols = textGrid.colCount;
			textGrid.originalRows = textGrid.rowCount;
		}

		/// <summary>
		/// Incremental variant of the same fit. Growing appends one column per step from highCol to
		/// the target inclusive, so 5 to 7 appends three. Shrinking cuts only empty trailing
		/// columns or rows, stops at the first non-empty one, and moves the cursor off each cut
		/// line.
		/// </summary>
		public void XSetGridSizeFromBoxSize()
		{
			TextGrid tg = this.textGrid;
			int aHighCol = (this.Width - this.ColWidth - (2 * Global.margin) - 1) / this.ColWidth;
			int aHighRow = (this.Height - this.RowHeight - (2 * Global.margin) - 1) / this.RowHeight;
			int i;
			if (tg.highCol < aHighCol)
			{
				for (i = tg.highCol; i <= aHighCol; i++)
				{
					tg.AppendCol();
				}
			}
			else if (tg.highCol > aHighCol)
			{
				for (i = tg.highCol; i > aHighCol; i--)
				{
					if (tg.actCol >= i) { tg.actCol = i - 1; }
					if (tg.ColEmpty(i))
					{
						tg.CutLastCol();
					}
					else
					{
						break;
					}
				}
			}
			if (tg.highRow < aHighRow)
			{
				for (i = tg.highRow; i <= aHighRow; i++)
				{
					tg.AppendRow();
				}
			}
			else if (tg.highRow > aHighRow)
			{
				for (i = tg.highRow; i > aHighRow; i--)
				{
					if (tg.actRow >= i) { tg.actRow = i - 1; }
					if (tg.RowEmpty(i))
					{
						tg.CutLastRow();
					}
					else
					{
						break;
					}
				}
			}
			textGrid.originalCols = textGrid.colCount;
			textGrid.originalRows = textGrid.rowCount;
		}

		/// <summary>
		/// Only result boxes get a rectangle, sized from the last used cell; every other type gets
		/// an empty one.
		/// </summary>
		public Rectangle UsedBoxRect(BoxType bt)
		{
			Rectangle r;
			Rectangle p = this.CellRect(this.textGrid.usedCol, this.textGrid.usedRow);
			if (bt == BoxType.btResult)
			{
				r = new Rectangle(0, 0, p.Right, p.Bottom);
				return r;
			}
			return new Rectangle();
		}

		/// <summary>
		/// Sizes the box to the used area and then creates a new Graphics for the control.
		/// </summary>
		public void SetUsedSize()
		{
			this.boxRect = this.UsedBoxRect(this.boxType);

			this.graph.ResetClip();

			this.width = this.boxRect.Width;
			this.height = this.boxRect.Height;

			this.graph = this.CreateGraphics();

		}

		#region paint stuff //_______________________________________________________________
		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			this.Repaint(pe);
		}

		/// <summary>
		/// Draws vertical lines every ColWidth from marginLeft and horizontal lines every RowHeight
		/// from marginTop, shifted by offset. The shared pen's color is set back to the user color
		/// afterwards.
		/// </summary>
		public void DrawGrid(System.Drawing.Graphics graph, System.Drawing.Point offset)
		{
			int maxY = (this.height - Global.marginBottom) + offset.Y;
			int maxX = (this.width - Global.marginRight + offset.X);
			int minY = Global.marginTop + offset.Y;
			int minX = Global.marginLeft + offset.X;

			this.pen.Color = Mode.GridColor;
			for (int lineX = Global.marginLeft + offset.X; lineX < (this.width + offset.X); lineX += this.ColWidth)
			{
				graph.DrawLine(this.pen, lineX, minY, lineX, maxY);
			}

			for (int lineY = Global.marginTop + offset.Y; lineY < (this.height + offset.Y); lineY += this.RowHeight)
			{
				graph.DrawLine(this.pen, minX, lineY, maxX, lineY);
			}
			this.pen.Color = Mode.UserColor;
		}

		/// <summary>
		/// For each root level whose bit is set in drawFlags, it draws an overbar. Each level sits
		/// PenWidth*(n-1)*3 above the first bar, so with PenWidth 2 the level with numeric value 3
		/// is 12 px higher. At the cell whose level matches, it draws the radical sign: a tick, a
		/// stroke down to the roBottom row, and a stroke up to the bar.
		/// </summary>
		private void DrawRoot(System.Drawing.Graphics drGraph, int aCol, int aRow, System.Drawing.Point offset)
		{
			Rectangle r = this.CellRect(aCol, aRow);
			r.X += offset.X;
			r.Y += offset.Y;

			Color colour;
			if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Hal) != 0)
			{
				colour = Global.halColor;
			}
			else if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.cfRem) != 0)
			{
				colour = Global.remColor;
			}
			else
			{
				colour = Mode.UserColor;
			}

			int aPenWidth = Global.actualPenWidth;
			int y, stdSqrBarPos, sqrBarPos;

			stdSqrBarPos = sqrBarPos = r.Top - this.ColWidth / 5 - aPenWidth;
			for (DrawRootBits dr = DrawRootBits.dwRoot1; dr <= DrawRootBits.dwRootMax; dr++)
			{
				DrawRootFlagSet DrawRoot_Bit = (DrawRootFlagSet)(1 << (byte)dr);
				if ((DrawRoot_Bit & this.textGrid.rootInfo[aCol, aRow].drawFlags) != 0)
				{
					y = sqrBarPos - this.PenWidth * ((int)dr - 1) * 3;
					drGraph.DrawLine(this.pen, r.Left, y, r.Right, y);
					y += PenWidth + 1;
				}

				if (dr == this.textGrid.rootInfo[aCol, aRow].level)
				{
					Rectangle r2, r1;
					// With roBottom 0 on a row other than 0, the sign spans only this cell;
					// otherwise it spans the rows from roTop to roBottom.
					if ((this.textGrid.rootInfo[aCol, aRow].roBottom == 0) && (aRow != 0))
					{
						r2 = this.CellRect(aCol, aRow);
						r1 = this.CellRect(aCol, aRow);
					}
					else
					{
						r2 = this.CellRect(aCol, this.textGrid.rootInfo[aCol, aRow].roTop);
						if ((r2.Bottom - r2.Top) != this.RowHeight)
						{
							return;
						}
						r1 = this.CellRect(aCol, this.textGrid.rootInfo[aCol, aRow].roBottom);
						if ((r1.Bottom - r1.Top) != this.RowHeight)
						{
							return;
						}
					}
					r2.X += offset.X;
					r2.Y += offset.Y;

					r1.X += offset.X;
					r1.Y += offset.Y;

					y = sqrBarPos - this.PenWidth * ((int)dr - 1) * 3;
					y = y - r.Top + r2.Top;
					int x1, y1, x2, y2, x3, x;
					x1 = r.Left;
					x2 = r.Left + this.ColWidth / 6;
					y1 = r.Bottom - this.ColWidth;
					x3 = r.Left + this.ColWidth / 3;
					y2 = r1.Bottom - this.ColWidth / 6;
					x = r.Right - this.ColWidth / 8;

					drGraph.DrawLine(this.pen, x1, y1, x2, y1);
					drGraph.DrawLine(this.pen, x2, y1, x3, y2);
					drGraph.DrawLine(this.pen, x3, y2, x, y);
					drGraph.DrawLine(this.pen, x, y, r.Right, y);
				}
			}
		}

		/// <summary>
		/// When clipping, a cell right of the clip sets ClipEndX, which ends the column loop, and a
		/// cell left of it sets ClipStartX, which makes the loop jump ahead. Rows outside the clip
		/// are just skipped. A result box's scroll offsets take part in the test.
		/// </summary>
		private void DrawCell(MathBox m, System.Drawing.Graphics dcGraph, int aCol, int aRow, System.Drawing.Point offset)
		{
			int x, y, aY;
			Rect r1;
			Rectangle r = this.CellRect(aCol, aRow);

			Rectangle r2 = new Rectangle(r.Location, r.Size);

			int xOffInc = 0, yOffInc = 0;
			if (boxType == BoxType.btResult)
			{
				xOffInc = (this as ResultBox).xOffset;
				yOffInc = (this as ResultBox).yOffset;
			}

			if (doClip)
			{
				if (r2.Left + xOffInc > clipRect.Right)
				{
					ClipEndX = aCol;
					return;
				}
				else if ((r2.Right + xOffInc) < clipRect.Left)
				{
					ClipStartX = aCol + 1;
					return;
				}

				if ((r2.Top + yOffInc) > clipRect.Bottom)
				{
					return;
				}
				else if ((r2.Bottom + yOffInc) < clipRect.Top)
				{
					return;
				}
			}

			Pen p;
			// The glyph box is moved left by a sixth of a column and down by a tenth of a row.
			r2.X += offset.X - m.ColWidth / 6;   // written for printing without moving
			r2.Y += offset.Y + m.RowHeight / 10;   // written for printing without moving

			p = new Pen(Color.Black);

			if (Global.screenRefreshLock) return;

			// The global pen width follows the column width: ColWidth 20 gives 20 / 25 + 1 = 1.
			Global.actualPenWidth = ColWidth / 25 + 1;
			r1 = new Rect { top = 0, left = 0, bottom = 64, right = 64 };

			if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Symbol) == 0)
			{
				x = r2.Left;
				y = r2.Top - this.ColWidth / 8;
			}
			else
			{
				x = r2.Left;

				if (this.textGrid.textCell[aCol, aRow].baseChar <= 'Z')
				{
					y = r2.Top - this.ColWidth / 6;
				}
				else
				{
					y = r2.Top - (int)(this.ColWidth / 3.6);
				}
				if (this.textGrid.textCell[aCol, aRow].dblChar == 430)
				{
					x -= this.ColWidth / 4;
				}
			}

			// Screen y grows downward: sub cells move down by ColWidth*subOffset/100 and super
			// cells move up by half that amount.
			if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Sub) != 0)
			{
				y += (this.ColWidth * Global.subOffset) / 100;
			}

			if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Super) != 0)
			{
				y -= (this.ColWidth * Global.subOffset) / 200;
			}

			// Slash cells draw the fraction line through the middle of the cell instead of text,
			// colored for remark, hal or user text.
			if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Slash) != 0)
			{
				aY = (r.Top + (r.Bottom - r.Top) / 2);
				if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.cfRem) != 0)
				{
					p = new Pen(Global.remColor);
				}
				else if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Hal) != 0)
				{
					p = new Pen(Global.halColor);
				}
				else
				{
					p = new Pen(Mode.UserColor);
				}
				p.Width = Global.actualPenWidth;
				dcGraph.DrawLine(p, r.Left, aY, r.Right, aY);
			}
			else
			{
				// Sub and super cells use the font size scaled by superSubFontSize percent. Symbol
				// glyphs then get small baseline and size corrections for fonts of size 8 to 14.
				if ((this.textGrid.textCell[aCol, aRow].flags & (CharFlagSet.Sub | CharFlagSet.Super)) == 0)
				{
					writer.size = fontSize;
				}
				else
				{
					writer.size = fontSize * Global.superSubFontSize / 100f;
				}
				if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Symbol) != 0)
				{
					this.writer.UseSymbol();
					if (writer.size == 8)
					{
						if (Char.IsLower(this.textGrid.textCell[aCol, aRow].baseChar)) y += 2;
						else y += 3;
					}
					else if (writer.size == 9)
					{
						if (Char.IsLower(this.textGrid.textCell[aCol, aRow].baseChar)) y += 1;
						else y += 2;
					}
					else if (writer.size == 10)
						y += 1;
					else if (writer.size == 11)
					{
						if (Char.IsUpper(this.textGrid.textCell[aCol, aRow].baseChar)) y += 1;
					}
					else if (writer.size == 12)
					{
						if (Char.IsUpper(this.textGrid.textCell[aCol, aRow].baseChar)) y += 1;
					}
					else if (writer.size == 14)
					{
						if (Char.IsUpper(this.textGrid.textCell[aCol, aRow].baseChar)) y += 1;
					}

					if ((this.textGrid.textCell[aCol, aRow].flags & (CharFlagSet.Sub | CharFlagSet.Super)) == 0)
					{
						if (this.textGrid.textCell[aCol, aRow].baseChar <= 'Z')
						{
							writer.size = (int)((writer.size) * 0.92);
						}
					}
					else if (this.textGrid.textCell[aCol, aRow].baseChar <= 'z')
					{
						writer.size = (int)((writer.size) * 0.90);
						y += 1;
					}
					else if (fontSize == 16)
						y--;
				}
				else
				{
					if (writer.size == 14)
						y--;
					writer.UseAnsi();
				}

				if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Bold) != 0)
				{
					writer.style = FontStyle.Bold;
				}
				else
				{
					writer.style = FontStyle.Regular;
				}
				// Hal text is sky blue when bold and the hal color otherwise. Remark text uses the
				// remark color. Plain text uses the user color, and the escape color when bold.
				if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Hal) != 0)
				{
					if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Bold) != 0)
					{
						writer.color = Color.SkyBlue;
					}
					else
					{
						writer.color = Global.halColor;
					}
				}
				else if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.cfRem) != 0)
				{
					writer.color = Global.remColor;
				}
				else
				{
					writer.color = Mode.UserColor;
					if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Bold) != 0)
					{
						writer.color = Global.escColor;
					}
				}
				// Shifts the position of particular symbol-font codes, enlarges the sum sign by
				// 1.2 and shrinks code 165 to 0.9.
				if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Symbol) != 0)
				{
					switch ((byte)this.textGrid.textCell[aCol, aRow].baseChar)
					{
						case 230:
						case 233:
						case 236:
						case 246:
						case 249:
						case 252:
							x += this.ColWidth / 4;
							y += ((int)((this.ColWidth / 2.5)) + 1);
							break;
						case 231:
						case 234:
						case 237:
						case 247:
						case 250:
						case 253:
							x += this.ColWidth / 4;
							y += (int)((this.ColWidth / 6));
							break;
						case 232:
						case 235:
						case 238:
						case 248:
						case 251:
						case 254:
							x += this.ColWidth / 4;
							y -= (int)((this.ColWidth / 5) + 1);
							break;
						case 243:   // root
							y += (int)((this.ColWidth / 3) + 1);
							break;
						case 244:   // bottom
							y += (int)(this.ColWidth / 6);
							break;
						case 245:   // top
							y -= (int)((this.ColWidth / 6) + 1);
							break;
						case (byte)'S':   // sum
							writer.size = (int)(writer.size * 1.2);
							y -= this.ColWidth / 3;
							x -= this.ColWidth / 12;
							break;
						case 165:            // match
							writer.size = (int)(writer.size * 0.9);
							break;
						case 239:            // arrow up
							break;
						case 240:            // arrow down
							break;
						case 241:
							break;
						case 242:
							break;
					}
				}


				// Text is drawn only for cells with a nonzero dblChar. Nothing is drawn for 0x01D6
				// on a cell with dsRoot1 set.
				if ((this.textGrid.textCell[aCol, aRow].dblChar == 0x01D6)
					&& ((this.textGrid.rootInfo[aCol, aRow].drawFlags & DrawRootFlagSet.dsRoot1) != 0))     // special handling of cube root
				{
				}
				else
				{
					if (this.textGrid.textCell[aCol, aRow].dblChar != 0)
					{
						if (((this.textGrid.textCell[aCol, aRow].baseChar) >= 230 && (this.textGrid.textCell[aCol, aRow].baseChar) <= 238) ||
							((this.textGrid.textCell[aCol, aRow].baseChar) >= 243 && (this.textGrid.textCell[aCol, aRow].baseChar) <= 254))
						{
							this.writer.TextOut(m.textGrid.textCell[aCol, aRow].baseChar.ToString(), x, y);
						}
						else
						{
							this.writer.TextOut(m.textGrid.textCell[aCol, aRow].baseChar.ToString(), x, y);
						}
					}
				}
			}

			// Root bars are drawn after the text, so they lie over the glyph.
			if (this.textGrid.rootInfo[aCol, aRow].drawFlags != DrawRootFlagSet.dsRootNil)
			{
				this.DrawRoot(dcGraph, aCol, aRow, offset);
			}

			// Test drawing: red ticks at the top show the drawFlags bits and blue ticks at the
			// bottom show the calcFlags bits, each four pixels apart.
			if (Global.rootTest)
			{
				r2 = this.CellRect(aCol, aRow);
				for (DrawRootBits dr = DrawRootBits.dwRootBase; dr < DrawRootBits.dwRootBits; dr++)
				{
					x = r2.Left + (int)dr * 4;
					y = r2.Top;
					p.Width = 2;
					p.Color = Color.Red;
					DrawRootFlagSet DrawRoot_Bit = (DrawRootFlagSet)(1 << (byte)dr);
					if ((DrawRoot_Bit & this.textGrid.rootInfo[aCol, aRow].drawFlags) != 0)
					{
						dcGraph.DrawLine(p, x, y, x, r2.Top + 12);
					}
					else
					{
						dcGraph.DrawLine(p, x, y, x, r2.Top + 2);
					}
					p.Color = Color.Blue;
					x = r2.Left + (int)dr * 4;
					y = r2.Bottom;
					if (((CalcRootFlagSet)DrawRoot_Bit & this.textGrid.rootInfo[aCol, aRow].calcFlags) != 0)
					{
						dcGraph.DrawLine(p, x, y, x, r2.Bottom - 12);
					}
					else
					{
						dcGraph.DrawLine(p, x, y, x, r2.Bottom - 2);
					}
				}
			}

			// Test drawing: red, gray and blue ticks mark denominator, numerator and slash cells.
			if (Global.textCellTest)
			{
				r2 = this.CellRect(aCol, aRow);
				if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Denominator) != 0)
				{
					p.Width = 4;
					p.Color = Color.Red;
					dcGraph.DrawLine(p, r2.Left + 1, r2.Top, r2.Left + 1, r2.Top + 6);
				}
				if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Numerator) != 0)
				{
					p.Width = 4;
					p.Color = Color.Gray;
					dcGraph.DrawLine(p, r2.Left + 4, r2.Top, r2.Left + 4, r2.Top + 6);
				}
				if ((this.textGrid.textCell[aCol, aRow].flags & CharFlagSet.Slash) != 0)
				{
					p.Width = 4;
					p.Color = Color.Blue;
					dcGraph.DrawLine(p, r2.Left + 7, r2.Top, r2.Left + 7, r2.Top + 6);
				}
			}

			// mark the end of an expression
			if ((this.textGrid.rootInfo[aCol, aRow].reserveFlags & (ExtendFlagSet)2) != 0)
			{
				dcGraph.DrawLine(new Pen(Color.Silver), r2.X - 1, r2.Bottom,
					r2.Right + 1, r2.Bottom);
			}
		}

		/// <summary>
		/// Stores the clip for the cell culling in DrawCell, clips the box Graphics, and runs
		/// DoRepaint with culling on. Culling is switched off again afterwards.
		/// </summary>
		public void Repaint(System.Windows.Forms.PaintEventArgs pe)
		{
			if ((this.left + pe.ClipRectangle.Left) == 0 && (this.top + pe.ClipRectangle.Top) == 0)
				this.mathClip = pe.ClipRectangle;

			this.clipRect = pe.ClipRectangle;
			this.graph.Clip = new Region(pe.ClipRectangle);

			doClip = true;
			DoRepaint(pe.Graphics, new System.Drawing.Point(0, 0), false);
			doClip = false;
		}

		/// <summary>
		/// Draws onto gfx, shifted by offset. hideSelection leaves the selection undrawn.
		/// </summary>
		public override void DoRepaint(System.Drawing.Graphics gfx, Point offset, bool hideSelection)
		{
			int x, y;
			Rectangle r1;

			Graphics drGraph = gfx;

			SolidBrush brush = new SolidBrush(Color.FromArgb(255, 141, 141, 255));

			this.writer = new MathWriter(drGraph, this);

			drGraph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			drGraph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
			drGraph.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Default;

			// Global.canRepaint guards against nested passes: a pass that finds it false returns
			// at once. The writer above is still created before this check.
			if (!Global.canRepaint) return; Global.canRepaint = false;

			if (boxType == BoxType.btResult)
			{
				if ((this as ResultBox).xOffset != 0 || (this as ResultBox).yOffset != 0)
				{
					drGraph.TranslateTransform((this as ResultBox).xOffset, (this as ResultBox).yOffset);
				}
			}

			if (Global.showGrid && gridEnabled)
			{
				this.DrawGrid(drGraph, offset);
			}

			this.ClipStartX = 0;
			this.ClipStartY = 0;
			this.ClipEndX = this.textGrid.highCol;
			this.ClipEndY = this.textGrid.highRow;
			// Draws only cells whose content or root info is nonzero. When DrawCell raises
			// ClipStartX, the row loop breaks and the column index jumps to it.
			for (int col = 0; col <= this.ClipEndX; col++)
			{
				if (this.ClipStartX > col)
				{
					col = this.ClipStartX;
				}
				for (int row = this.ClipStartY; row <= this.ClipEndY; row++)
				{
					if (((this.textGrid.textCell[col, row].long64 != 0) || (this.textGrid.rootInfo[col, row].long64 != 0)))
					{
						this.DrawCell(this, drGraph, col, row, offset);
					}

					if (this.ClipStartX > col)
					{
						break;
					}
				}
			}

			// When called outside Repaint, the transform is reset here and doClip is left true.
			if (doClip == false)
			{
				drGraph.Transform = new System.Drawing.Drawing2D.Matrix();
				doClip = true;
			}

			// The cursor is a filled cell, a quarter cell wide in insert mode, with the cell
			// redrawn over it. Result boxes and TXDisplay boxes get no cursor.
			if (IsCursorVisible && !((object)this is ResultBox) && boxType != BoxType.TXDisplay)
			{
				r1 = this.CellRect(this.textGrid.actCol, this.textGrid.actRow);
				if (Mode.InsertMode)
				{
					r1.Width = r1.Width / 4;
				}

				drGraph.FillRectangle(brush, r1);
				this.DrawCell(this, drGraph, this.textGrid.actCol, this.textGrid.actRow, offset);
			}

			if (this.Focused || this.IsSelectionInProgress)
			{
				if (this.textGrid.selected && !hideSelection)
				{
					// The selection is clamped to the grid. Each cell is filled and then redrawn
					// together with its left neighbour, except while a test drawing mode is on.
					for (x = Math.Max(this.textGrid.selectRect.left, 0); x <= Math.Min(this.textGrid.selectRect.right, this.textGrid.highCol); x++)
					{
						for (y = Math.Max(this.textGrid.selectRect.top, 0); y <= Math.Min(this.textGrid.selectRect.bottom, this.textGrid.highRow); y++)
						{
							r1 = this.CellRect(x, y);
							drGraph.FillRectangle(brush, r1);
							if (!Global.textCellTest && !Global.rootTest)
							{
								this.DrawCell(this, drGraph, x, y, offset);
								if (x > 0) DrawCell(this, drGraph, x - 1, y, offset);
							}
						}
					}
				}
			}

			// Draws only items that overlap the clip horizontally. Rectangle items are drawn each
			// time. Line items are drawn only once cnt exceeds 3, then cnt goes back to 0; the
			// line runs from rect.Location to rect.Size read as an end point.
			DrawList p;
			for (p = drawList; p != null; p = p.next)
			{
				if ((clipRect.X < p.rect.Right) && (clipRect.Right > p.rect.X))
				{
					if (p.drawSign == DrawSign.dsRect)
					{
						drGraph.DrawRectangle(p.pen, p.rect);
					}
					if (p.drawSign == DrawSign.dsLine)
					{
						if (p.cnt > 3)
						{
							drGraph.DrawLine(p.pen, p.rect.Location, (System.Drawing.Point)p.rect.Size);
							p.cnt = 0;
						}
					}
				}
			}

			drGraph.Flush();
			Global.canRepaint = true;
		}
		#endregion
	}
}
