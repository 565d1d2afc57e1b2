/*
 * Hosts a script editor inside a worksheet box and keeps that editor sized, coloured and wired to
 * the rest of the program. The constructor builds the rich-text editor, places it below the
 * optional toolbar, registers every highlight rule in InitTextBox, then attaches focus and mouse
 * handlers and creates the context menu and toolbar. When the editor gains focus the box publishes
 * itself in Global.actualProgramBox, and loses that slot on blur or in Free, so shared commands
 * always act on the box that has focus. The width and height setters resize the editor and toolbar
 * together inside the global margins. Save and SaveAs share filePath: the first successful SaveAs
 * fills it, and later Save calls write straight to that file.
 */
using System;
using System.IO;
using System.Drawing;
using ProEdit3;
using System.Windows.Forms;

namespace AlraVio
{
	/// <summary>
	/// One movable program box on the worksheet, built on Box, which supplies the toolBar,
	/// mathList, top, left, border and focus members used here; the editor control ed does the text
	/// work while this class handles layout, focus bookkeeping, highlighting setup and file output.
	/// </summary>
	public class ProgramBox : Box
	{
		/// <summary>
		/// Typed view of the inherited toolBar field; the getter casts, so it throws
		/// InvalidCastException if toolBar was ever assigned a control of another type, and returns
		/// null before the constructor creates the toolbar.
		/// </summary>
		public ProgramEditToolBar ToolBar
		{
			get
			{
				return (ProgramEditToolBar)toolBar;
			}
			set
			{
				toolBar = value;
			}
		}

		/// <summary>
		/// The editor control that holds the script text; every layout, colour, save and print
		/// operation in this class goes through it, and it stays null when the parameterless
		/// constructor is used.
		/// </summary>
		public ProgramTextBox ed;
		/// <summary>
		/// Context menu created once in the constructor and shown again on every right click in the
		/// editor.
		/// </summary>
		public ProgramPopupMenu popupMenu;

		public int errorLine;
		public int selStart;
		public int selLength;

		/// <summary>
		/// Setting the width resizes the editor and the toolbar to match, so callers change the box
		/// width only through this property and not through Width directly.
		/// </summary>
		public override int width
		{
			get
			{
				return Width;
			}
			set
			{
				Width = value;
				// The editor starts at x = marginLeft + 2 (see the constructor), so this width
				// puts its right edge exactly at Width - marginRight; for example, with margins of
				// 4 and 6, a width of 320 gives 308 and the editor spans x = 6 to 314.
				ed.Width = Width - Global.marginLeft - Global.marginRight - 2;
				// In the constructor, width is set before toolBar is assigned, so this check keeps
				// that first call from dereferencing null; once the toolbar exists it always
				// tracks the editor width.
				if (toolBar != null)
				{
					toolBar.Width = ed.Width;
				}
			}
		}

		/// <summary>
		/// Setting the height resizes only the editor; the toolbar keeps its own height above it.
		/// </summary>
		public override int height
		{
			get
			{
				return Height;
			}
			set
			{
				Height = value;
				// The editor starts at editTop, so it ends at Height - marginBottom - 2; because
				// editTop already includes the toolbar height when toolbars are shown, the editor
				// shrinks by that much instead of overlapping the toolbar.
				ed.Height = Height - editTop - Global.marginBottom - 2;
			}
		}

		/// <summary>
		/// True when the script holds at least one visible character, so a box with empty text or
		/// only whitespace and control characters counts as empty.
		/// </summary>
		public bool valid
		{
			get
			{
				for (int i = 0; i < ed.Text.Length; i++)
				{
					// Any character above the space code point counts, so " \r\n\t" returns false
					// while " x" returns true on the second character; the scan stops at the first
					// such character.
					if(ed.Text[i]>' ')
						return true;
				}
				// Reached for empty text or text made only of characters at or below the space,
				// including spaces, tabs and line breaks.
				return false;
			}
		}


		/// <summary>
		/// Italic copy of the editor font, created in InitTextBox once the editor font is set.
		/// </summary>
		public Font comFont;


		/// <summary>
		/// Cleared by Free before the box is torn down; the focus handler checks it so a disposed
		/// box cannot put itself back in Global.actualProgramBox.
		/// </summary>
		public bool enabled = true;

		/// <summary>
		/// Vertical offset of the editor inside the box: the top margin plus one, plus the toolbar
		/// height when toolbars are visible; the height setter subtracts it so the editor fits
		/// below.
		/// </summary>
		public int editTop = 0;

		public TChar[] xString = new TChar[32768];

		/// <summary>
		/// Colours used when InitTextBox builds the highlight rules; Color is a value type, so each
		/// rule keeps its own copy and changing these fields later does not recolour rules already
		/// added.
		/// </summary>
		Color comColor = Color.Green, funcColor = Color.DarkSeaGreen,
			keyColor = Color.FromArgb(60, 90, 160), opColor = Color.DarkCyan, constColor = Color.Magenta;

		/// <summary>
		/// Target of Save; empty or null means the script has no file yet, so Save sends the user
		/// to SaveAs, which fills this in.
		/// </summary>
		public string filePath = "";

		/// <summary>
		/// Creates no editor, toolbar or menu, so width, height, valid, Save and the other members
		/// that use ed need one of the positioned constructors instead.
		/// </summary>
		public ProgramBox()
		{

		}

		/// <summary>
		/// Places a new box on the main worksheet panel by delegating to the three-argument
		/// constructor with Global.mainPanel as the parent.
		/// </summary>
		public ProgramBox(int x, int y)
			: this(x, y, Global.mainPanel)
		{
		}

		/// <summary>
		/// Builds the box in a fixed order: the editor exists before the width and height setters
		/// run, the font is set before InitTextBox copies it into the highlight fonts, and the
		/// toolbar is created after the first resize, which the null check in width allows for.
		/// </summary>
		public ProgramBox(int x, int y, System.Windows.Forms.Panel parent)
			: base(parent)
		{
			ed = new ProgramTextBox();
			// Kept hidden while it is being set up, so the parent does not draw a half-built box;
			// showing it again is left to the caller.
			Hide();

			// Adding the editor as a child is what makes the margin and editTop arithmetic in the
			// size setters relative to this box.
			Controls.Add(ed);


			mathList = new MathList(this);

			// Position comes from the arguments, while the initial size is fixed at 320 by 260 and
			// goes through the setters so the editor is resized with it.
			top = y;
			left = x;

			width = 320;
			height = 260;
			// The border starts off and is switched on only while the editor has focus, by the
			// focus handlers below.
			IsBorderLine = false;

			BackColor = Global.editPanelColor;
			this.ForeColor = Global.editPanelColor;

			// Lines never wrap; long script lines scroll horizontally, which keeps each script
			// line on one visual line.
			ed.WordWrap = false;
			ed.ScrollBars = RichTextBoxScrollBars.Both;

			// A fixed-pitch font at the global program size keeps columns aligned and is the base
			// font every highlight rule copies in InitTextBox.
			ed.Font = new Font("Courier New", Global.programFontSize);

			// Lets code that only has the editor control, such as an event sender, reach the box
			// that owns it.
			ed.Tag = this;
			// The extra pixel below marginTop pairs with the -2 in the height setter; when
			// toolbars are shown, the toolbar height is added so the editor begins under it.
			editTop = Global.marginTop + 1;
			if (Global.ToolbarsVisible)
			{
				editTop += Global.toolBoxHeight;
			}

			// The + 2 matches the - 2 in the width setter, so the editor sits inset by the margins
			// on both sides.
			ed.Location = new Point(Global.marginLeft + 2, editTop);

			ed.BorderStyle = BorderStyle.None;

			// With AcceptsTab the Tab key inserts into the script instead of moving focus to the
			// next control, and the tab stops come from EditTools.CreateTabs.
			ed.AcceptsTab = true;
			ed.SelectionTabs = EditTools.CreateTabs();

			// Must run after the editor font is set above, because the separators, the italic
			// comment font and every bold highlight font are copied from ed.Font at this point.
			InitTextBox();

			boxType = BoxType.Program;

			// The handlers are attached to the editor and not to the box, because the editor is
			// the control that actually receives focus and mouse input.
			ed.GotFocus += new EventHandler(ProgramBox_GotFocus);
			ed.LostFocus += new EventHandler(ed_LostFocus);
			ed.MouseUp += new MouseEventHandler(ProgramBox_MouseUp);
			ed.PreviewKeyDown += new PreviewKeyDownEventHandler(ed_PreviewKeyDown);

			ed.MouseDown += new MouseEventHandler(ed_MouseDown);

			ed.TextChanged += new EventHandler(ed_TextChanged);

			// The menu gets this box, so its commands can act on this box's editor.
			popupMenu = new ProgramPopupMenu(this);

			// The toolbar visibility flag and the editTop offset computed above both follow
			// Global.ToolbarsVisible, so the layout and the toolbar agree when the box is created.
			IsToolBoxVisible = Global.ToolbarsVisible;

			// Created after the first resize, so the width setter skipped it then; from now on
			// width changes keep it as wide as the editor.
			toolBar = new ProgramEditToolBar(this);
			Controls.Add(toolBar);

			if (Global.ToolbarsVisible)
				toolBar.Show();
			else
				toolBar.Hide();

			// When the ProgramBox bit is missing from Global.versionCtrl, the script can still be
			// shown, scrolled and saved but not edited.
			if ((Global.versionCtrl & VersionsControl.ProgramBox) == 0)
				ed.ReadOnly = true; 

			// Applied last so the editor takes the current mode colours after all other setup.
			SetColors();
		}
		/// <summary>
		/// Copies the mode's box background and user text colours onto the editor; because it is
		/// public it can be called again to repaint an existing box with new mode colours.
		/// </summary>
		public void SetColors()
		{
			ed.BackColor = Mode.BoxBackColor;
			ed.ForeColor = Mode.UserColor;
		}
		/// <summary>
		/// Removes the box for good: it gives up the global current-box slot, hands itself to the
		/// window's soft-free routine and disposes itself, so it must not be used after this
		/// returns.
		/// </summary>
		public void Free()
		{
			// Cleared first so that a focus event raised while the box is being removed cannot
			// register it again as the current program box.
			enabled = false;
			// Clears the shared slot only if it still points here, so a different box that holds
			// focus keeps it.
			if (Global.actualProgramBox == this)
			{
				Global.actualProgramBox = null;
			}
			Global.window.SoftFreeBox(this, 2);

			// Disposing also disposes the child controls added with Controls.Add, including the
			// editor and the toolbar.
			Dispose();
		}

		void ed_TextChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// After a click the selection may have changed, so the commands are asked to re-check
		/// whether they can run.
		/// </summary>
		void ProgramBox_MouseUp(object sender, MouseEventArgs e)
		{
			// Makes the WPF command manager raise RequerySuggested, so commands bound to the
			// current box, such as cut or copy, re-check their CanExecute state.
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();

		}
		/// <summary>
		/// Opens the box's context menu on a right click; other buttons are left to the editor's
		/// normal handling.
		/// </summary>
		void ed_MouseDown(object sender, MouseEventArgs e)
		{
			// The menu is shown relative to this box at the mouse position reported by the editor.
			if(e.Button==MouseButtons.Right)
				popupMenu.Show(this, e.Location);
		}

		void ed_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
		{
			if (e.KeyValue == 9)
			{
				if (ed.col % 2 == 0)
				{
				}
				else
				{
				}
			}
		}


		/// <summary>
		/// Makes this box the target of shared commands while its editor has focus, and shows a
		/// focus border.
		/// </summary>
		void ProgramBox_GotFocus(object sender, EventArgs e)
		{
			// A box already passed to Free has enabled false and is ignored here, so the shared
			// slot never points at a disposed box.
			if (enabled)
			{
				// Global.actualProgramBox is the single shared reference that other parts of the
				// program use to find the box being edited; Free and the lost-focus handler clear
				// it again.
				Global.actualProgramBox = this;
				IsBorderLine = true;
				HasFocus = true;
				// Refresh redraws the box at once, so the border switched on above appears without
				// waiting for the next paint.
				Refresh();

				// The current box has just changed, so commands are asked to re-check whether they
				// can run against it.
				System.Windows.Input.CommandManager.InvalidateRequerySuggested();
			}
			else
			{
			}
		}

		/// <summary>
		/// Undoes what the focus handler set: it clears the shared current box, drops the border
		/// and redraws.
		/// </summary>
		void ed_LostFocus(object sender, EventArgs e)
		{
			// Cleared without checking whether the slot holds this box, so losing focus always
			// leaves no current program box until another editor gains focus.
			Global.actualProgramBox = null;
			HasFocus = false;
			IsBorderLine = false;
			// Moves the box behind its siblings in the parent's z-order, so a box that has lost
			// focus no longer covers other boxes.
			this.SendToBack();
			this.Refresh();
		}

		/// <summary>
		/// Sets up syntax colouring: it defines which characters separate words and registers one
		/// highlight rule per comment form, keyword, function, operator and drawing name.
		/// </summary>
		private void InitTextBox()
		{
			// Characters added here mark word boundaries for the whole-word rules below; letters
			// and digits are not in the list, so a name like log16 stays one word and matches only
			// its own rule.
			ed.Seperators.Add(' ');
			ed.Seperators.Add('\r');
			ed.Seperators.Add('\n');
			ed.Seperators.Add('"');
			ed.Seperators.Add('$');
			ed.Seperators.Add('%');
			ed.Seperators.Add('&');
			ed.Seperators.Add('(');
			ed.Seperators.Add(')');
			ed.Seperators.Add('+');
			ed.Seperators.Add(',');
			ed.Seperators.Add('-');
			ed.Seperators.Add('.');
			ed.Seperators.Add(':');
			ed.Seperators.Add('<');
			ed.Seperators.Add('?');
			ed.Seperators.Add('@');
			ed.Seperators.Add('[');
			// Character 39 is the apostrophe, written as a number because it would otherwise need
			// an escape inside a char literal.
			ed.Seperators.Add((char)39);
			ed.Seperators.Add('\\');
			ed.Seperators.Add(']');
			ed.Seperators.Add('~');
			ed.Seperators.Add('{');
			ed.Seperators.Add('|');
			ed.Seperators.Add('}');
			ed.Seperators.Add('^');
			ed.Seperators.Add('=');
			ed.Seperators.Add('\t');
			ed.Seperators.Add('>');
			ed.Seperators.Add(';');

			ed.FilterAutoComplete = false;

			// Italic copy of the editor font, derived after the font was set in the constructor.
			comFont = new Font(ed.Font, FontStyle.Italic);

			//Descriptors here
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("//", comColor, new Font(ed.Font, FontStyle.Italic), ProEdit3.DescriptorType.ToEOL, ProEdit3.DescriptorRecognition.StartsWith, false));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("/*", "*/", comColor, new Font(ed.Font, FontStyle.Italic), ProEdit3.DescriptorType.ToCloseToken, ProEdit3.DescriptorRecognition.StartsWith, false));

			// Script keywords use keyColor in bold; each one is a whole-word rule, so a keyword
			// appearing inside a longer name, such as if inside diff, does not match this rule.
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("if", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("while", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("function", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("end", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("call", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("let", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("break", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("else", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("define", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("then", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("trace", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("declare", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("menu", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("watch", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("elseif", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("next", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("uses", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("input", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("forward", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("display", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("program", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("result", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("do", keyColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			// Built-in function names use funcColor in bold; the list is kept roughly
			// alphabetical, and a new function only needs one more line in the same form.
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("abs", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("arccos", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("arcsin", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("arctan", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("aver", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("cols", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("cos", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("cosh", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("cot", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("count", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("cusum", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("deg", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("det", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("diff", funcColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("dim", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("dsort", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("dtimef", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			// The single letter e is a whole-word rule, so it matches only where the separator
			// list above isolates e on its own.
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("e", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("frac", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("index", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("int", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("invx", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("ln", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("log", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			// log2, log8 and log16 need their own entries because digits are not separators; the
			// log rule alone does not match them.
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("log2", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("log8", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("log16", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("lquart", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("max", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("mean", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("median", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("min", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("not", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pi", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("prod", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("qran", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("rad", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("round", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("rows", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("sin", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("sinh", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("sort", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("sqr", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("sqrt", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("stdev", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("sstdev", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("sum", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("svari", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("tan", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("tanh", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("trans", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("trunc", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("uquart", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("urnd", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("vari", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("sign", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			// A further run of names in the function colour, registered exactly like the entries
			// above.
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fddb", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("ffv", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fipmt", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("firr", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fmirr", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fnper", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fnpv", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fpmt", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fppmt", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fpv", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("frate", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fsln", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fsyd", funcColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			// Word operators use opColor in bold; the colour argument, not the position in this
			// list, decides the group, so nil and false below use constColor even though they sit
			// among the operators.
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("mod", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("or", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("div", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			// nil, false and, further down, true take the constant colour, the same colour as the
			// drawing names that follow.
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("nil", constColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("incl", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fill", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("shl", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("false", constColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("excl", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("shr", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("join", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("patt", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("xor", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("mulx", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("trian", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("rectan", opColor, new Font(ed.Font, FontStyle.Bold), ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

			// The drawing and plotting names take the constant colour and pass null for the font,
			// unlike the bold entries above.
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmBlack", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fsBold", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("bsClear", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("true", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("psDash", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PenMode", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmMask", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmNop", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("psDot", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("psClear", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("LineTo", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmMerge", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmNot", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fsItalic", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("bsSolid", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotArc", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("FillRect", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("AbsColor", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmXor", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("bsDiagonal", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("FontName", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmCopy", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("FrameRect", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("MoveTo", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("FloodFill", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotPie", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmWhite", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("psSolid", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("bsCross", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PenColor", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PenWidth", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotClear", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("ClearColor", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotLine", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("psDashDot", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotRange", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotRect", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotChord", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("FontSize", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PenStyle", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("bsDiagCross", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("FontColor", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("RoundRect", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotSize", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmNotMask", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotBorder", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmNotMerge", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fsUnderline", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("BrushColor", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotText", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PolyBezier", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmNotXor", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("FontStyle", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmNotCopy", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotArrow", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("psInsideFrame", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("AbsPosition", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotEllipse", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("KeepPolygon", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("psDashDotDot", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("BrushStyle", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotDblArrow", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmMaskNotPen", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmMaskPenNot", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("bsHorizontal", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmMergeNotPen", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("pmMergePenNot", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("fsStrikeOut", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));
			ed.HighlightDescriptors.Add(new ProEdit3.HighlightDescriptor("PlotPolygon", constColor, null, ProEdit3.DescriptorType.Word, ProEdit3.DescriptorRecognition.WholeWord, true));

		}
		/// <summary>
		/// Writes the editor text as plain text to filePath, or asks for a name through SaveAs when
		/// there is no path yet; any exception is shown to the user instead of being thrown.
		/// </summary>
		public void Save()
		{
			try
			{
				// Both null and empty mean no file has been chosen yet.
				if (filePath != null && filePath != "")
				{
					// FileMode.Create makes a new file or truncates an existing one, so the file
					// ends up holding exactly the current script.
					using (FileStream file = new FileStream(filePath, FileMode.Create))
					{
						ed.SaveFile(file, RichTextBoxStreamType.PlainText);
						file.Close();
					}
				}
				else
				{
					// SaveAs stores the chosen path in filePath, so after one successful SaveAs
					// later calls take the branch above.
					SaveAs();
				}
			}
			catch (Exception Ex)
			{
				// The exception message, for example one about an invalid or inaccessible path, is
				// shown in a message box and the method returns normally.
				Tools.ShowMessage("AlvaDex - file save error", Ex.Message);
			}

		}
		/// <summary>
		/// Asks for a file name, adds the .xrcm extension when the name does not already end with
		/// it, stores the result in filePath and writes the script as plain text.
		/// </summary>
		public void SaveAs()
		{
			SaveFileDialog saveDlg = new SaveFileDialog();

			try
			{
				saveDlg.Filter = "TextFile (*.xrcm)|*xrcm;";

				// If the dialog is cancelled, nothing changes, including filePath.
				if (saveDlg.ShowDialog() == DialogResult.OK)
				{
					filePath = saveDlg.FileName;
					// The extension test runs on a lower-cased copy, so a name already ending in
					// upper- or mixed-case .XRCM is accepted while filePath keeps the user's
					// original casing.
					string s = filePath.ToLower();
					int i = s.IndexOf(".xrcm");

					// For a name such as Run.XRCM, the lower-case copy has ".xrcm" at index 3,
					// which equals its length of 8 minus 5, so nothing is added; for run.txt the
					// index is -1 and filePath becomes run.txt.xrcm.
					if (i != s.Length - 5)
						filePath += ".xrcm";

					// filePath is already updated at this point, so if the write fails, later Save
					// calls still target the newly chosen name.
					using (FileStream file = new FileStream(filePath, FileMode.Create))
					{
						ed.SaveFile(file, RichTextBoxStreamType.PlainText);
						file.Close();
					}
				}
			}
			catch (Exception Ex)
			{
				Tools.ShowMessage("AlvaDex - file save error", Ex.Message);
			}
		}
		/// <summary>
		/// Prints the script through the editor's print document using the main form's print
		/// dialog, which all boxes share, and does nothing if the dialog is cancelled.
		/// </summary>
		public void Print()
		{
			if (Global.mainForm.printDialog.ShowDialog() == DialogResult.OK)
			{
				// The chosen printer settings are copied onto the editor's document just before
				// printing, so each print uses the dialog's latest choice.
				ed.Document.PrinterSettings = Global.mainForm.printDialog.PrinterSettings;
				ed.Document.Print();
			}
		}
	}
}
