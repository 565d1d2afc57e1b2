/*
 * Implements a draggable, rotatable text label for the worksheet. LabelBox is a hidden Box that
 * owns a RedLabel, a WinForms Label that draws its own rotated text and resizes itself on every
 * paint to fit the rotated bounding box. Mouse events on the RedLabel drive dragging, which is
 * clamped to the parent's bounds, and selection, which publishes the label as
 * Global.actualLabelBox and syncs the ribbon rotation box. LabelPopupMenu is the right-click menu.
 * It hands font, colour and reference work to the static LabelTools helpers, which apply the
 * change to the label and also store it in Properties.Settings as the user default.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Matrix = System.Drawing.Drawing2D.Matrix;

namespace AlraVio
{
	/// <summary>
	/// Text object to inherit from Box class
	/// </summary>
	public class LabelBox : Box
	{
		/// <summary>
		/// Setting window
		/// </summary>
		public RedLabelWindow window
		{
			get
			{
				// The settings window lives on MainWindow rather than on this label, so every
				// LabelBox reads and writes the same slot; the double-click handler opens a new
				// window only while that slot is null.
				return MainWindow.LabelSettingWindow;
			}
			set
			{
				MainWindow.LabelSettingWindow = value;
			}
		}
		/// <summary>
		/// Background color
		/// </summary>
		public System.Drawing.Color BackColor
		{
			get
			{
				return _BackColor;
			}
			set
			{
				// Choosing a colour always turns transparency off, and the colour is kept in
				// _BackColor so that clearing IsTransparent later can restore it.
				label.BackColor = value;
				_BackColor = value;
				_IsTransparent = false;
			}
		}
		/// <summary>
		/// Transparent
		/// </summary>
		public bool IsTransparent
		{
			get
			{
				return _IsTransparent;
			}
			set
			{
				_IsTransparent = value;
				if (value)
				{
					// Transparency is shown by giving the inner label Color.Transparent while
					// _BackColor is left untouched; PrintLabel skips the background fill on
					// exactly this value.
					label.BackColor = System.Drawing.Color.Transparent;
				}
				else
				{
					label.BackColor = _BackColor;
				}
			}
		}
		/// <summary>
		/// Label's border style
		/// </summary>
		public System.Windows.Forms.BorderStyle BorderStyle
		{
			get
			{
				return label.BorderStyle;
			}
			set
			{
				label.BorderStyle = value;
			}
		}
		/// <summary>
		/// Text object left end X-coordinate.
		/// </summary>
		public int LabelLeft
		{
			get
			{
				return label.Left;
			}
			set
			{
				// Keeps the label inside its parent: with parent width 500 and label width 100, a
				// value of 450 becomes 400 and -5 becomes 0. Without a parent only the lower bound
				// is applied.
				if (value < 0)
				{
					label.Left = 0;
				}
				else if (label.Parent != null && value > label.Parent.Width - label.Width)
				{
					label.Left = label.Parent.Width - label.Width;
				}
				else
				{
					label.Left = value;
				}
			}
		}
		/// <summary>
		/// Text object upper end Y-coordinate.
		/// </summary>
		public int LabelTop
		{
			get
			{
				return label.Top;
			}
			set
			{
				// Clamped the same way as LabelLeft, against the parent's height.
				if (value < 0)
				{
					label.Top = 0;
				}
				else if (label.Parent != null && value > label.Parent.Height - label.Height)
				{
					label.Top = label.Parent.Height - label.Height;
				}
				else
				{
					label.Top = value;
				}
			}
		}
		/// <summary>
		/// Text object width
		/// </summary>
		public int LabelWidth
		{
			get
			{
				return label.Width;
			}
		}
		/// <summary>
		/// Text object height
		/// </summary>
		public int LabelHeight
		{
			get
			{
				return label.Height;
			}
		}
		/// <summary>
		/// Text object right end X coordinates
		/// </summary>
		public int LabelRight
		{
			get
			{
				return label.Right;
			}
		}
		/// <summary>
		/// Text object bottom end Y coordinates
		/// </summary>
		public int LabelBottom
		{
			get
			{
				return label.Bottom;
			}
		}

		/// <summary>
		/// Character font of text object
		/// </summary>
		public System.Drawing.Font Font
		{
			get
			{
				return label.Font;
			}
			set
			{
				label.Font = value;
			}
		}

		/// <summary>
		/// Foreground color
		/// </summary>
		public System.Drawing.Color ForeColor
		{
			get
			{
				return label.ForeColor;
			}
			set
			{
				label.ForeColor = value;
			}
		}

		/// <summary>
		/// Parent control of text object
		/// </summary>
		public System.Windows.Forms.Control Parent
		{
			get
			{
				return _parent;
			}
			set
			{
				_parent = value;
				// value must be non-null, since the inner label is added to its Controls
				// collection straight away.
				value.Controls.Add(label);
			}
		}
		/// <summary>
		/// Character string of text object
		/// </summary>
		public string Text
		{
			get
			{
				return label.NewText;
			}
			set
			{
				label.NewText = value;
				// Raising IsNewSize makes the next paint shift the label so the edge anchored for
				// the current rotation quadrant stays in place when the text size changes.
				label.IsNewSize = true;
			}
		}
		public double RotateAngle
		{
			get
			{
				return label.RotateAngle;
			}
			set
			{
				// Folds the angle into 0..359 and truncates any fraction. For 725, i=2 and 5 is
				// stored; 45.7 stores 45; for -100, i=0 and j=-100, so 260 is stored. An exact
				// -360 gives j=0 and stores 360, which ExecPaint's modulo then treats as 0.
				int i = (int)(value / 360.0);
				double j = 0.0;
				if (value >= 0)
				{
					label.RotateAngle = (int)(value - 360 * i);
				}
				else
				{
					j = value - 360 * i;
					label.RotateAngle = (int)(360.0 + j);
				}
			}
		}

		/// <summary>
		/// The visible control; every display, position and font property of LabelBox forwards to
		/// it.
		/// </summary>
		public RedLabel label = new RedLabel();
		public Font defaultFont;      // Character font of text object
		public LabelPopupMenu popupMenu = null;
		private System.Drawing.Color _BackColor = System.Drawing.Color.White;
		private bool _IsTransparent = true;
		/// <summary>
		/// Drag state: the press position in label client coordinates, whether the left button is
		/// held, and whether any move happened since the press.
		/// </summary>
		private int mouseX = 0;
		private int mouseY = 0;
		private bool IsLabelCanMove = false;
		private bool IsLabelMoved = false;
		private Control _parent = null;						// The parent control is specified as another object.
		public Box parentBox = null;						// Object to which the label is attached
		/// <summary>
		/// Fixed 64-element buffer that LabelReference fills with the selected cell name.
		/// </summary>
		public TChar[] reference = new TChar[64];			// Cell reference
		public string referenceText = "";					// Cell reference text
		public bool symbol = false;							// Symbol display
		public bool infoText = false;						// Information text

		/// <summary>
		/// Constructor
		/// </summary>
		public LabelBox()
		{
			boxType = BoxType.Label;
			// Only the inner RedLabel is meant to be seen; the Box itself is hidden here.
			Hide();

			label.labelBox = this;
			label.Show();
			// A cloned copy, so it is a separate Font object from label.Font.
			defaultFont = (Font)label.Font.Clone();
			label.MouseDown += new MouseEventHandler(label_MouseDown);
			label.MouseMove += new MouseEventHandler(label_MouseMove);
			label.MouseUp += new MouseEventHandler(label_MouseUp);
			Disposed += new EventHandler(LabelBox_Disposed);
			popupMenu = new LabelPopupMenu(this);
		}

		/// <summary>
		/// Disposed event handler
		/// </summary>
		private void LabelBox_Disposed(Object sender, EventArgs e)
		{
			// Takes the inner label off the parent it was added to, then closes the shared
			// settings window and clears its slot.
			if (_parent != null) _parent.Controls.Remove(label);
			label.Dispose();
			popupMenu.Dispose();
			if (window != null)
			{
				window.Close();
				window = null;
			}
		}

		/// <summary>
		/// Release reference from MathBox
		/// </summary>
		public void Free()
		{
			// Clears the global selection first, so nothing keeps pointing at this label once it
			// is freed and disposed.
			if (Global.actualLabelBox == this)
			{
				Global.actualLabelBox = null;
			}
			FreeBox();
			Dispose(true);
		}

		/// <summary>
		/// MouseDown event handler
		/// </summary>
		private void label_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				// Only the left button starts a drag; the press point is recorded in the label's
				// own client coordinates.
				IsLabelCanMove = true;
				mouseX = e.X;
				mouseY = e.Y;
			}
		}
		
		/// <summary>
		/// MuseMove event handler
		/// </summary>
		private void label_MouseMove(object sender, MouseEventArgs e)
		{
			if (IsLabelCanMove && e.Button == System.Windows.Forms.MouseButtons.Left)
			{
				LabelBox labelBox = ((RedLabel)sender).labelBox;
				// The label moves with the cursor, so e.X - mouseX is the step since the last
				// event and the grab point stays under the pointer. Pressing at (10,5) and moving
				// to (14,5) adds 4 to Left.
				labelBox.LabelLeft += e.X - mouseX;
				labelBox = ((RedLabel)sender).labelBox;
				labelBox.LabelTop += e.Y - mouseY;
				IsLabelMoved = true;
			}
		}
		
		/// <summary>
		/// MouseUp event handler
		/// </summary>
		private void label_MouseUp(object sender, MouseEventArgs e)
		{
			// A press and release without movement counts as a click and selects the label; a
			// finished drag does not change the selection.
			if (!IsLabelMoved)
			{
				SetActualLabel(sender as RedLabel);
			}
			IsLabelCanMove = false;
			IsLabelMoved = false;
		}
		
		/// <summary>
		/// Set active label
		/// </summary>
		public void SetActualLabel(RedLabel label)
		{
			// The selection comes from the passed label's owner, not necessarily this instance.
			// The ribbon angle box is refreshed, a single border marks the selection, and WPF
			// commands are asked to re-check whether they can run.
			Global.actualLabelBox = label.labelBox;

			// Sync UI items
			Global.window.RibbonTextBoxLabelRotateAngle.Text
					= Global.actualLabelBox.RotateAngle.ToString();
			label.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();

		}

		/// <summary>
		/// Execute refresh
		/// </summary>
		public override void Refresh()
		{
			label.Refresh();
		}

		/// <summary>
		/// Label printing
		/// </summary>
        public void PrintLabel(Graphics graph, Rectangle rec)
		{
			label.PrintLabel(graph, rec);
		}
	}

	/// <summary>
	/// Label extension class
	/// </summary>
	public class RedLabel : Label
	{
		public String NewText
		{
			get
			{
				return _NewText;
			}
			set
			{
				_NewText = value;
			}
		}

		public LabelBox labelBox = null;   // Owner of this label
		public bool IsNewSize = true;      // New size
		public int RotateAngle = 0;        // Rotational angle
		private String _NewText = String.Empty;

		/// <summary>
		/// Constructor
		/// </summary>
		public RedLabel()
		{
			NewText = "";
			// AutoSize is off because ExecPaint sets Width and Height itself from the rotated text
			// size.
			AutoSize = false;
			ForeColor = Color.Black;
			RotateAngle = 0;
			BackColor = System.Drawing.Color.Transparent;
			BringToFront();
			MouseDown += new MouseEventHandler(RedLabel_MouseDown);
			DoubleClick += new EventHandler(RedLabel_DoubleClick);
		}
		
		/// <summary>
		/// Mouse click event
		/// </summary>
		private void RedLabel_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == System.Windows.Forms.MouseButtons.Right)
			{
				// Right-click opens the owner's menu at the click point; LabelBox then treats the
				// release as a click.
				labelBox.popupMenu.Show(this, e.Location);
			}
		}
		
		/// <summary>
		/// Double click
		/// </summary>
		private void RedLabel_DoubleClick(object sender, EventArgs e)
		{
			// Opens a settings window only if none is open; it is placed at point (10,30) of this
			// label, converted to screen coordinates.
			if (labelBox.window == null)
			{
				labelBox.window = new RedLabelWindow(labelBox);
				labelBox.window.Left = PointToScreen(new Point(10, 30)).X;
				labelBox.window.Top = PointToScreen(new Point(10, 30)).Y;
				labelBox.window.Show();
			}
		}

		/// <summary>
		/// Label point drawing
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// An empty rectangle means no offset, so on screen the text is drawn at the label's
			// own origin.
			ExecPaint(e.Graphics, new Rectangle());
		}

		/// <summary>
		/// Actual drawing process
		/// </summary>
        protected void ExecPaint(Graphics graphics, Rectangle offset)
		{
			SolidBrush textBrush = new SolidBrush(ForeColor);
			Func<double, double> angle_to_radian = angle => Math.PI * angle / 180; 

			// Text wraps at the parent's width, so Parent must be set before the label paints.
			SizeF size = graphics.MeasureString(NewText, Font, Parent.Width);
			// The double modulo also maps negative angles into 0..359, for example -30 to 330.
			int rotate = ((RotateAngle % 360) + 360) % 360 ;

			// Angle in radian unit
			double radian = angle_to_radian(rotate);		

			// Sin(Angle)
			int heightSin = (int)Math.Ceiling((double)size.Height * Math.Sin(radian));	
			// Cos(Angle)
			int widthCos = (int)Math.Ceiling((double)size.Width * Math.Cos(radian));	
			// Sin(Angle)
			int widthSin = (int)Math.Ceiling((double)size.Width * Math.Sin(radian));		
			// Cos(Angle)
			int heightCos = (int)Math.Ceiling((double)size.Height * Math.Cos(radian));	

			// Bounding box of the rotated text. For 100x20 text at 45°, heightSin = heightCos = 15
			// and widthSin = widthCos = 71, so the box is 86 by 86.
			int width = Math.Abs(heightSin) + Math.Abs(widthCos);
			int height = Math.Abs(widthSin) + Math.Abs(heightCos);

			Width = width;
			Height = height;

			// Offset around the horizontal and vertical directions
			int x = 0, y = 0;
			// The quadrant decides which corner of the box the unrotated text origin is moved to
			// before rotating.
			int quadrant = 
				((0 <= rotate) && (rotate < 90))   ? 1  :
				((90 <= rotate) && (rotate < 180)) ? 2  :
				((180 <= rotate) && (rotate < 270)) ? 3 :
				((270 <= rotate) && (rotate < 360)) ? 4 :  0;

			if (quadrant == 1)
			{
				// Rotating clockwise swings the text's left side toward negative x, so the origin
				// moves right by |h·sin|; at 45° this gives (15, 0).
				x = Math.Abs(heightSin);
			}
			else if (quadrant == 2)
			{
				x = width;
				y = Math.Abs(heightCos);

				if (IsNewSize)
				{
					// When the text has changed, Left moves by the width difference from the last
					// paint, so the right edge stays put. If the old width was 80 and the new one
					// 100, Left drops by 20.
					Left = Left + (rect.Width - Width);
					IsNewSize = false;
				}
			}
			else if (quadrant == 3)
			{
				x = Math.Abs(widthCos);
				y = height;

				if (IsNewSize)
				{
					// In this quadrant both the bottom and right edges stay fixed when the size
					// changes.
					Top = Top + (rect.Height - Height);
					Left = Left + (rect.Width - Width);
					IsNewSize = false;
				}
			}
			else if (quadrant == 4)
			{
				y = Math.Abs(widthSin);

				if (IsNewSize)
				{
					// In this quadrant only the bottom edge stays fixed.
					Top = Top + (rect.Height - Height);
					IsNewSize = false;
				}
			}

			// Translate points around the horizontal and around the vertical
			graphics.TranslateTransform(x + offset.X, y + offset.Y);

			// Rotate angle (+=clockwise)
			graphics.RotateTransform(RotateAngle);
			// Drawing text using graphic object
			graphics.DrawString(NewText, Font, textBrush, 0, 0);
			textBrush.Dispose();
			// Sets the world transform of graphic to the unit matrix
			graphics.Transform = new Matrix();

			// Saves this paint's bounds; the next paint after a text change compares against them.
			rect.X = Left;
			rect.Y = Top;
			rect.Width = Width;
			rect.Height = Height;
		}
		private Rectangle rect;

		/// <summary>
		/// Print
		/// </summary>
		public void PrintLabel(Graphics graph,Rectangle rec)
		{
			// Draw #1 background by rectangle area rec
			if (BackColor != Color.Transparent)
			{
				// The background is filled only for a non-transparent label, over the whole print
				// rectangle, before the text is drawn offset by rec's position.
				SolidBrush brush = new SolidBrush(BackColor);
				graph.FillRectangle(brush, rec);
				brush.Dispose();
			}
			// Draw text
			ExecPaint(graph, rec);
		}
	}

	/// <summary>
	/// Text object tool class
	/// </summary>
	public static class LabelTools
	{
		/// <summary>
		/// Transparency flag
		/// </summary>
		public static bool Transparent
		{
			get
			{
				// Read and written straight through Settings.Default, with no cached copy. None of
				// the setters in this class call Save.
				return Properties.Settings.Default.LabelTransparent;
			}
			set
			{
				Properties.Settings.Default.LabelTransparent = value;
			}
		}
		/// <summary>
		/// Color
		/// </summary>
		private static System.Drawing.Color _ForeColor = Properties.Settings.Default.LabelForeColor;
		public static System.Drawing.Color ForeColor
		{
			get
			{
				return _ForeColor;
			}
			set
			{
				// The static cache is first filled from Settings.Default when the class is first
				// used, and each set updates both the cache and the setting.
				_ForeColor = value;
				Properties.Settings.Default.LabelForeColor = value;
			}
		}
		/// <summary>
		/// Background color
		/// </summary>
		private static System.Drawing.Color _BackGround = Properties.Settings.Default.LabelBackGround;
		public static System.Drawing.Color BackGround
		{
			get
			{
				return _BackGround;
			}
			set
			{
				_BackGround = value;
				Properties.Settings.Default.LabelBackGround = value;
			}
		}
		/// <summary>
		/// Default font
		/// </summary>
		private static System.Drawing.Font _DefaultFont = Properties.Settings.Default.LabelFont;
		public static System.Drawing.Font DefaultFont
		{
			get
			{
				// Each read returns a new clone, so callers get their own Font object. The setter
				// stores the given instance as it is.
				return (Font)_DefaultFont.Clone();
			}
			set
			{
				_DefaultFont = value;
				Properties.Settings.Default.LabelFont = value;
			}
		}
		public static double RotationAngle = 0.0;

		/// <summary>
		/// Apply cell reference to Label
		/// </summary>
		public static void LabelReference(LabelBox lb)
		{
			// Acts only when a MathBox is active and its grid reports a selected name; otherwise
			// the label stays unchanged.
			MathBox mBox = Global.actualMathBox;
			if (mBox != null)
			{
				TChar[] targetChar = new TChar[64];
				if (mBox.textGrid.GetSelectedName(ref targetChar))
				{
					targetChar.CopyTo(lb.reference, 0);
					lb.referenceText = Tools.TxToUnicode(lb.reference);
					lb.infoText = false;
					// The reference is shown in braces, so a converted name X makes the label text
					// {X}. Setting Text also triggers the resize shift on the next paint.
					lb.Text = "{" + lb.referenceText + "}";
					lb.Refresh();
				}
			}
		}

		/// <summary>
		/// Font specifications
		/// </summary>
		public static void FontSetting(LabelBox lb)
		{
			FontDialog dlg = new FontDialog();
			// First get the current font
			dlg.Font = lb.Font;
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				// Two separate clones, so defaultFont and the label's font are different objects.
				// LabelTools.DefaultFont is not changed here.
				lb.defaultFont = (Font)dlg.Font.Clone();
				lb.Font = (Font)dlg.Font.Clone();
				lb.Refresh();
			}
		}
		
		/// <summary>
		/// Sets the background color
		/// </summary>
		public static void SetBackground(LabelBox lb)
		{
			ColorDialog dlg = new ColorDialog();
			dlg.AllowFullOpen = true;
			dlg.ShowHelp = false;
			dlg.FullOpen = false;
			dlg.AnyColor = true;
			// Specify custom colors to be applied first
			if (MainWindow.customLabelColors != null)
			{
				// The custom colour palette is shared between all labels and both colour dialogs
				// through MainWindow.customLabelColors.
				dlg.CustomColors = MainWindow.customLabelColors;
			}
			// Set the color to be applied first
			dlg.Color = lb.BackColor;

			DialogResult result = dlg.ShowDialog();

			if (result == DialogResult.OK)
			{
				// Reflect the set results
				lb.BackColor = dlg.Color;
				lb.IsTransparent = false;
				lb.Refresh();
				// Besides the label, the chosen colour and the opaque state become the stored
				// defaults. Cancel leaves the label, the defaults and the palette unchanged.
				BackGround = dlg.Color;
				Transparent = false;
				MainWindow.customLabelColors = dlg.CustomColors;
			}
		}

		/// <summary>
		/// Sets the font color
		/// </summary>
		public static void SetFontColor(LabelBox lb)
		{
			ColorDialog dlg = new ColorDialog();
			dlg.AllowFullOpen = true;
			dlg.ShowHelp = false;
			dlg.FullOpen = false;
			dlg.AnyColor = true;
			// Specify custom colors to be applied first
			if (MainWindow.customLabelColors != null)
			{
				dlg.CustomColors = MainWindow.customLabelColors;
			}
			// Set the color to be applied first
			dlg.Color = lb.ForeColor;

			DialogResult result = dlg.ShowDialog();

			if (result == DialogResult.OK)
			{
				// Reflect the set results
				lb.ForeColor = dlg.Color;
				lb.Refresh();
				// This is LabelTools.ForeColor, the stored default, and not the label's colour.
				ForeColor = dlg.Color;
				MainWindow.customLabelColors = dlg.CustomColors;
			}
		}

		/// <summary>
		/// Sets the rotation angle
		/// </summary>
		public static void SetRotationAngle(LabelBox lb, System.Windows.Controls.TextBox tb)
		{
			try
			{
				// Parsed with ListTools.culture and truncated toward zero: "45.9" rewrites the box
				// to "45" and rotates by 45, while "-30" is stored as 330 by the RotateAngle
				// setter. Text that fails to parse leaves everything unchanged and shows the error
				// message.
				double r = Convert.ToDouble(tb.Text, ListTools.culture);
				// Changing the string if an integer can not be expressed
				tb.Text = ((int)r).ToString();
				lb.RotateAngle = (int)r;
				// The static keeps the value before truncation, so 45.9 stays 45.9 here.
				LabelTools.RotationAngle = r;
				lb.label.Refresh();
			}
			catch (Exception e)
			{
				System.Windows.Forms.MessageBox.Show(e.Message, "Invalid rotate angle");
			}
		}
	}

	/// <summary>
	/// Context menu
	/// </summary>
	public class LabelPopupMenu : IDisposable
	{
		private LabelBox labelBox = null;  // Label that owns this menu
		private ContextMenu menu = null;   // Context menu

		private MenuItem menuItemReference = new MenuItem("Set reference");				// Set reference
		private MenuItem menuItemSeperator0 = new MenuItem("-");						// -----------------------
		private MenuItem menuItemTransparent = new MenuItem("Transparent background");	// Transparent background
		private MenuItem menuItemFontSettings = new MenuItem("Font settings");			// Font settings
		private MenuItem menuItemFontColor = new MenuItem("Font color");				// Font color
		private MenuItem menuItemBackground = new MenuItem("Background color");			// Background color
		private MenuItem menuItemRotate = new MenuItem("Rotate");						// Rotate
		/// <summary>
		/// The negative captions map to the equivalent positive angles in menuItemRotate_Click:
		/// -90° to 270 and -45° to 315.
		/// </summary>
		private MenuItem menuItemRotate270 = new MenuItem("-90°");						// -90°
		private MenuItem menuItemRotate315 = new MenuItem("-45°");						// -45°
		private MenuItem menuItemRotate0 = new MenuItem("0°");							// 0°
		private MenuItem menuItemRotate45 = new MenuItem("45°");						// 45°
		private MenuItem menuItemRotate90 = new MenuItem("90°");						// 90°
		private MenuItem menuItemSeperator1 = new MenuItem("-");						// -----------------------
		private MenuItem menuItemDelete = new MenuItem("Delete label");					// Remove Text Object

		public LabelPopupMenu(LabelBox lb)
		{
			labelBox = lb;
			menu = new ContextMenu();
			menuItemReference.Click += new EventHandler(MenuItemReference_Click);
			menuItemTransparent.Click += new EventHandler(menuItemTransparent_Click);
			menuItemFontSettings.Click += new EventHandler(menuItemFontSettings_Click);
			menuItemFontColor.Click += new EventHandler(menuItemFontColor_Click);
			menuItemBackground.Click += new EventHandler(menuItemBackground_Click);
			menuItemDelete.Click += new EventHandler(menuItemDelete_Click);
			// All five rotation items share one handler, which tells them apart by sender.
			menuItemRotate270.Click += new EventHandler(menuItemRotate_Click);
			menuItemRotate315.Click += new EventHandler(menuItemRotate_Click);
			menuItemRotate0.Click += new EventHandler(menuItemRotate_Click);
			menuItemRotate45.Click += new EventHandler(menuItemRotate_Click);
			menuItemRotate90.Click += new EventHandler(menuItemRotate_Click);
			menu.MenuItems.Add(menuItemReference);
			menu.MenuItems.Add(menuItemSeperator0);
			menu.MenuItems.Add(menuItemTransparent);
			menu.MenuItems.Add(menuItemFontSettings);
			menu.MenuItems.Add(menuItemFontColor);
			menu.MenuItems.Add(menuItemBackground);
			menu.MenuItems.Add(menuItemRotate);
			menuItemRotate.MenuItems.Add(menuItemRotate270);
			menuItemRotate.MenuItems.Add(menuItemRotate315);
			menuItemRotate.MenuItems.Add(menuItemRotate0);
			menuItemRotate.MenuItems.Add(menuItemRotate45);
			menuItemRotate.MenuItems.Add(menuItemRotate90);
			menu.MenuItems.Add(menuItemSeperator1);
			menu.MenuItems.Add(menuItemDelete);
			menuItemTransparent.Checked = labelBox.IsTransparent;
		}

		/// <summary>
		/// Object disposal process
		/// </summary>
		public void Dispose()
		{
			menuItemReference.Dispose();
			menuItemSeperator0.Dispose();
			menuItemTransparent.Dispose();
			menuItemFontSettings.Dispose();
			menuItemFontColor.Dispose();
			menuItemBackground.Dispose();
			menuItemRotate.Dispose();
			menuItemRotate270.Dispose();
			menuItemRotate315.Dispose();
			menuItemRotate0.Dispose();
			menuItemRotate45.Dispose();
			menuItemRotate90.Dispose();
			menuItemSeperator1.Dispose();
			menuItemDelete.Dispose();
			menu.Dispose();
		}

		private void MenuItemReference_Click(Object sender, EventArgs e)
		{
			LabelTools.LabelReference(labelBox);
		}

		private void menuItemRotate_Click(Object sender, EventArgs e)
		{
			// A sender that matches none of the items returns without changing the label or the
			// selection.
			if (sender == menuItemRotate270)
			{
				labelBox.RotateAngle = 270;
			}
			else if (sender == menuItemRotate315)
			{
				labelBox.RotateAngle = 315;
			}
			else if (sender == menuItemRotate0)
			{
				labelBox.RotateAngle = 0;
			}
			else if (sender == menuItemRotate90)
			{
				labelBox.RotateAngle = 90;
			}
			else if (sender == menuItemRotate45)
			{
				labelBox.RotateAngle = 45;
			}
			else
			{
				return;
			}
			// SetActualLabel runs first, so Global.actualLabelBox is this label and the ribbon
			// angle box already shows the new value when the rotation command handler is invoked.
			labelBox.SetActualLabel(labelBox.label);
			Global.window.CommandLabelRotationAngle_Executed(null, null);
			labelBox.Refresh();
		}
		private void menuItemBackground_Click(Object sender, EventArgs e)
		{
			LabelTools.SetBackground(labelBox);
		}

		private void menuItemFontColor_Click(Object sender, EventArgs e)
		{
			LabelTools.SetFontColor(labelBox);
		}
		private void menuItemFontSettings_Click(Object sender, EventArgs e)
		{
			LabelTools.FontSetting(labelBox);
		}
		private void menuItemDelete_Click(Object sender, EventArgs e)
		{
			// Unlike LabelBox.Free, this handler calls only FreeBox and does not dispose the
			// LabelBox.
			if(Global.actualLabelBox == labelBox)
			{
				Global.actualLabelBox = null;
			}
			labelBox.FreeBox();
		}

		private void menuItemTransparent_Click(Object sender, EventArgs e)
		{
			// The check mark is toggled first and then copied to the label, so the menu state and
			// the label always agree after a click.
			menuItemTransparent.Checked = !menuItemTransparent.Checked;
			labelBox.IsTransparent = menuItemTransparent.Checked;
		}

		/// <summary>
		/// Display context menu
		/// </summary>
        public void Show(Control control, System.Drawing.Point location)
		{
			// Re-read before showing because transparency can also change elsewhere, for example
			// when SetBackground picks an opaque colour.
			menuItemTransparent.Checked = labelBox.IsTransparent;
			menu.Show(control, location);
		}
	}
}
