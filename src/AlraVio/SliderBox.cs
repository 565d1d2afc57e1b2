/*
 * Vertical slider box whose track range is sized to a list token's element count. A reference name
 * copied from a MathBox selection is shown in the bottom display, and the title text box edits
 * sliderName. Moving the bar only flags a change when autocalc is on, and the calculator then runs
 * once on mouse-up. Focus on the box, its panel or its bar makes it Global.actualSliderBox.
 * SetSelection marks a value range in two calls, which the panel paints as a rectangle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Windows;

namespace AlraVio {
	public class SliderBox : Box {
		public SliderPopupMenu popupMenu = null;

		public MathBox referenceBox = null;
		/// <summary>
		/// Terminated by an entry whose long64 is 0. WriteReferenceName copies entries up to that
		/// one and blanks the rest of the display row.
		/// </summary>
		public TChar[] _referenceName = null; // name to be referenced
		public TChar[] referenceName {
			get { return _referenceName; }
		}

		public string sliderName = "";
		public Token token = null;

		public int titleSpace = 28;
		public int bottomSpace = 31;

		bool _IsAutoCalc = true;
		/// <summary>
		/// The setter also pushes the value to the toolbar's autocalc button and to the popup
		/// menu's check mark, so all three stay in step.
		/// </summary>
		public bool IsAutoCalc { get { return _IsAutoCalc; }
			set {
				_IsAutoCalc = value;
				if(toolBar != null) {
					(toolBar as SliderToolBar).buttonAutocalc.IsChecked = value;
				}

				// PopupMenu opened
				if(popupMenu != null) {
					popupMenu.menuItemAutoCalc.Checked = value;
				}
			}
		}

		public TextBox titleBox = null;

		bool IsValueChanged = false;

		public const int defaultWidth = 75;
		public int clientWidth = defaultWidth - Global.marginRight - Global.marginLeft;

		public Rectangle rangeRect = new Rectangle();	// range of listing (selected part) highlighted
		Pen rangePen = new Pen(Color.LightBlue);

		public CoolTrackBar trackBar;
		Panel trackPanel;  
		Panel titlePanel; 
		protected TXDisplay refDisplay; 

		protected bool _IsSelStartActivated = false;
		/// <summary>
		/// The setter mirrors the state to the main window's slider-selection radio button, which
		/// shows that SetSelection is waiting for its second call.
		/// </summary>
		protected bool IsSelStartActivated {
			get { return _IsSelStartActivated; }
			set { 
				_IsSelStartActivated = value;
				Global.window.RadioButtonSliderSelection.IsChecked = value;
			}
		}

		/// <summary>
		/// Holds the autocalc state while a range is being picked, because SetSelection turns
		/// autocalc off between its two calls.
		/// </summary>
		protected bool saveAutocalc = true;

		public SliderBox(System.Drawing.Point dp, Panel parent)
			: base(parent) {
				Constructor(dp);
		}

		public SliderBox(System.Drawing.Point dp) {
			Constructor(dp);
		}

		private void Constructor(System.Drawing.Point dp) {
			boxType = BoxType.Slider;

			popupMenu = new SliderPopupMenu(this);

			left = dp.X;
			top = dp.Y;
			sliderName = GetSliderName();
			IsAutoCalc = Global.IsSliderAutocal;

			trackPanel = new Panel();
			Controls.Add(trackPanel);
			trackPanel.Left   = Global.marginLeft;
			trackPanel.Top    = titleSpace;
			trackPanel.Width  = clientWidth;
			trackPanel.BorderStyle = BorderStyle.None;
			trackPanel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
			trackPanel.MouseEnter += new EventHandler(TrackBar_MouseEnter);

			titlePanel = new Panel();
			Controls.Add(titlePanel);
			titlePanel.Left = Global.marginLeft;
			titlePanel.Top = Global.marginTop;
			titlePanel.Height = titleSpace-Global.marginTop;
			titlePanel.Width = clientWidth;
			titlePanel.Dock = DockStyle.None;
			titlePanel.BorderStyle = BorderStyle.None;
			titlePanel.Show();
			titlePanel.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);

			titleBox = new TextBox();
			titlePanel.Controls.Add(titleBox);
			titleBox.Left = 8;
			titleBox.Top = 2;
			titleBox.Height = titlePanel.Height-4;
			titleBox.Width = titlePanel.Width-16;
			titleBox.Dock = DockStyle.None;
			titleBox.BorderStyle = BorderStyle.None;
			titleBox.Show();
			titleBox.BackColor	= System.Drawing.Color.FromArgb(240, 240, 240);
			titleBox.Text = sliderName;

			refDisplay = new TXDisplay(64);
			Controls.Add(refDisplay);
			refDisplay.Left   = Global.marginLeft;
			refDisplay.Top    = Height - bottomSpace;
			refDisplay.height = bottomSpace - Global.marginBottom;
			refDisplay.width  = clientWidth;
			refDisplay.BorderStyle = BorderStyle.None;
			refDisplay.Dock = DockStyle.None;
			refDisplay.MouseEnter += new EventHandler(TrackBar_MouseEnter);
			refDisplay.Show();
			refDisplay.BackColor = Color.FromArgb(240, 240, 240);

			trackBar = new CoolTrackBar();
			trackBar.Orientation = System.Windows.Forms.Orientation.Vertical;
			trackPanel.Controls.Add(trackBar);
			trackBar.Dock = DockStyle.Left;
			trackBar.Width = defaultWidth / 2;
			trackBar.MouseEnter += new EventHandler(TrackBar_MouseEnter);

			trackPanel.Show();
			trackBar.Show();

			trackBar.ValueChanged += new EventHandler(this.trackBar_ValueChanged);

			trackPanel.Paint += new System.Windows.Forms.PaintEventHandler(this.trackPanel_Paint);
			trackPanel.MouseClick += new System.Windows.Forms.MouseEventHandler(trackPanel_MouseClick);
			refDisplay.MouseClick += new System.Windows.Forms.MouseEventHandler(trackPanel_MouseClick);
			trackBar.MouseUp += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseUp);
			trackBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.trackBar_MouseDown);
			trackPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(trackBar_MouseDown);

			// The box, the track panel and the track bar share the same focus handlers. Focusing
			// any of them makes this the active slider, and losing focus on any of them clears it.
			this.GotFocus += new EventHandler(SliderBox_GotFocus);
			this.LostFocus += new EventHandler(SliderBox_LostFocus);
			trackPanel.LostFocus += new EventHandler(SliderBox_LostFocus);
			trackPanel.GotFocus += new EventHandler(SliderBox_GotFocus);
			trackBar.GotFocus += new EventHandler(SliderBox_GotFocus);
			trackBar.LostFocus += new EventHandler(SliderBox_LostFocus);
			titleBox.GotFocus += new EventHandler(titleBox_GotFocus);
			titleBox.LostFocus += new EventHandler(titleBox_LostFocus);
			titleBox.TextChanged += new EventHandler(titleBox_TextChanged);

			this.SizeChanged += new EventHandler(SliderBox_SizeChanged);
			minHeight = 80;
			minWidth = defaultWidth;
			maxWidth = defaultWidth;
			width = defaultWidth;
			// Called once by hand so the inner layout matches the initial height before any
			// SizeChanged event.
			SliderBox_SizeChanged(null, null);

			IsToolBoxVisible = Global.ToolbarsVisible;
			toolBar = new SliderToolBar(this);
			Controls.Add(toolBar);
			if(IsToolBoxVisible) ShowToolbar(); else HideToolbar();

			// Assigned a second time now that SliderToolBar exists, so its autocalc button gets
			// the value as well.
			IsAutoCalc = Global.IsSliderAutocal;
			Refresh();
		}	// end of Constructor

		public void Free() {
			if(Global.actualSliderBox == this) Global.actualSliderBox = null;
			FreeBox();
		}

		private void trackPanel_Paint(object sender, PaintEventArgs e) {
			const int marginY = 11;
			// Range
			int y = trackBar.Height - 2*marginY;
			rangeRect.Width = defaultWidth / 2 + 15;
			// Nothing is drawn unless a range has been completed and the bar has more than one
			// position. The Maximum > 0 check also keeps the divisions below from dividing by
			// zero.
			if(trackBar.select && trackBar.Maximum > 0) {
				// A vertical track bar puts Minimum at the bottom, so values map upward over the
				// usable height y between the 11-pixel end margins. For example, with Height 222,
				// Maximum 10, selStart 2 and selEnd 6, y is 200, Y is 11 + 200 - 120 = 91, and
				// Height is 200 * 4 / 10 = 80.
				rangeRect.Y = marginY + y - y * trackBar.selEnd / trackBar.Maximum;
				rangeRect.Height = y * (trackBar.selEnd - trackBar.selStart) / trackBar.Maximum;

				rangePen.Width = 2;
				rangePen.Color = System.Drawing.Color.Gray;
				e.Graphics.DrawRectangle(rangePen, rangeRect);
			}
		}

		private void TitlePanel_Paint(object sender, PaintEventArgs e) {
			e.Graphics.DrawString(sliderName, this.Font, new SolidBrush(Color.Black), 4, 2);
		}

		private void trackBar_ValueChanged(object sender, EventArgs e) {
			trackBar.select = false;
			// With autocalc on, this handler only sets a flag, and the calculation runs in
			// trackBar_MouseUp. A drag across many positions therefore triggers a single run.
			trackBar.aPos = trackBar.Value;
			if(CanFocus) Focus();
			if(IsAutoCalc) {
				IsValueChanged = true;
	}

			// Any value change drops the range rectangle, so moving the slider after SetSelection
			// hides it.
			trackBar.select = false; // remove selection rectangle when changed
		}

		private void trackBar_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) {
			// While Global.mathEngine is non-null the method returns early and IsValueChanged
			// stays set. The next mouse-up after that still runs the calculation.
			if(Global.mathEngine != null) return;
			if(IsValueChanged) {
				Global.window.CommandCalculator_Execute(new object(), null);
				IsValueChanged = false;
			}
		}

		private void TrackBar_MouseEnter(object sender, EventArgs e) {
			Cursor = Cursors.Default;
		}

		private void trackBar_MouseDown(object sender, MouseEventArgs e) {
			if(e.Button == System.Windows.Forms.MouseButtons.Right) {
				popupMenu.Show(this, e.Location);
			}
		}

		private void trackPanel_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e) {
			if(CanFocus) Focus();
		}

		private void SliderBox_LostFocus(object sender, EventArgs e) {
			// The reference display is blanked from column 0 while the box is unfocused, and
			// GotFocus writes it back.
			Global.actualSliderBox = null;
			IsBorderLine = false;
			HasFocus = false;
			ClearReferenceBoxFrom(0);
			Refresh();
			// Makes WPF commands re-evaluate whether they can run, now that the active slider has
			// changed.
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();
		}

		private void SliderBox_GotFocus(object sender, EventArgs e) {
			Global.actualSliderBox = this;
			IsBorderLine = true;
			HasFocus = true;
			// Restores the title and the reference name from the stored fields, and syncs the
			// ribbon autocalc button with this slider.
			titleBox.Text = sliderName;
			WriteReferenceName();
			Global.window.RibbonButtonSliderAutocalc.IsChecked = IsAutoCalc;
			System.Windows.Input.CommandManager.InvalidateRequerySuggested();
			Refresh();
		}

		private void titleBox_TextChanged(object sender, EventArgs e) {
			sliderName = titleBox.Text;
		}

		private void titleBox_LostFocus(object sender, EventArgs e) {
			titleBox.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
		}

		private void titleBox_GotFocus(object sender, EventArgs e) {
			titleBox.BackColor = Color.FromArgb(250, 250, 250);
		}

		private void SliderBox_SizeChanged(object sender, EventArgs e) {
			// For example, Height 200 gives a track panel 200 - 28 - 31 = 141 high and places the
			// reference display at y 168.
			trackPanel.Height = Height - titleSpace - bottomSpace;
			refDisplay.Top = Height - bottomSpace - 1;
			if(toolBar != null) SetToolBoxLocation(toolBar);
		}

		public void SetToolBoxLocation(System.Windows.Forms.Integration.ElementHost tb) {
			// Places the toolbar just right of the fixed 75-pixel column and makes it as tall as
			// the box minus the top and bottom margins.
			tb.Location = new System.Drawing.Point(defaultWidth - Global.marginLeft, Global.marginTop);
			tb.Size = new System.Drawing.Size(Global.toolBoxHeight, Height - Global.marginTop - Global.marginBottom);
		}

		private string GetSliderName() {
			string name = "";
			bool w;
			// Tries S1, S2 and so on up to S254, and returns the first name that no slider in
			// Global.boxList uses. If all of them are taken, it returns S254.
			for(int i = 1; i < 255; i++) {
				name = "S" + i.ToString();
				Box box = Global.boxList;
				w = false;
				while(box != null) {
					if(box.boxType == BoxType.Slider) {
						if((box as SliderBox).sliderName == name) {
							w = true;
							break;
						}
					}
					box = box.next;
				}
				if(!w) return name;
			}
			return name;
		}

		public void RefreshTitle() {
			titleBox.Text = sliderName;
		}

		public void ResizeTrackRange(Token tk) {
			// Each property is set through Invoke, which runs it on the thread that owns the track
			// bar, so this method can be called from another thread.
			trackBar.Invoke(new Action(() => { trackBar.Minimum = 0; }));
			if((tk.typeFlag & NumTypeFlagSet.List) != 0) {
				// For example, a 40-element list gives Maximum 39 and TickFrequency 39 / 16 + 1 =
				// 3. A non-list token leaves the single position 0.
				trackBar.Invoke(new Action(() => { trackBar.Maximum = tk.list.Length - 1; }));
				trackBar.Invoke(new Action(() => { trackBar.TickFrequency = trackBar.Maximum / 16 + 1; }));
			} else {
				trackBar.Invoke(new Action(() => { trackBar.Maximum = 0; }));
			}
		}

		public void SetSelection() {
			// The first call stores the current value as the start and suspends autocalc. The
			// second call stores the end, swapping so that selStart <= selEnd, then shows the
			// rectangle and restores autocalc. For example, start 7 and end 3 give selStart 3 and
			// selEnd 7.
			if(!IsSelStartActivated) {
				IsSelStartActivated = true;
				trackBar.selStart = trackBar.Value;
				saveAutocalc = IsAutoCalc;
				IsAutoCalc = false;
			} else {
				IsSelStartActivated = false;
				if(trackBar.selStart > trackBar.Value) {
					trackBar.selEnd = trackBar.selStart;
					trackBar.selStart = trackBar.Value;
				} else {
					trackBar.selEnd = trackBar.Value;
				}
				trackBar.select = true; // The rectangle can be showed
				IsAutoCalc = saveAutocalc;
				// The calculator runs here because value changes made while the range was being
				// picked did not flag a calculation.
				if(IsAutoCalc) {
					Global.window.CommandCalculator_Execute(new object(), null);
				}
				trackBar.Refresh();
			}
		}

		public void SetReferenceOnClick() {
			TChar[] tc = new TChar[64];
			// Global.actualMathBox must be non-null. GetSelectedName fills the 64-entry buffer,
			// and nothing changes when it returns false.
			if(Global.actualMathBox.textGrid.GetSelectedName(ref tc))
				SetReferenceName(tc, Global.actualMathBox);
		}

		public void SetReferenceName(TChar[] name, MathBox mb) {
			// A null MathBox leaves the previous reference untouched.
			if(mb != null) {
				_referenceName = new TChar[name.Length + 1];
				_referenceName = name;
				// The first character carries the source grid, which ties the name to the MathBox
				// it came from.
				_referenceName[0].textGrid = mb.textGrid;
				referenceBox = mb;
				WriteReferenceName();
			}
		}

		public void WriteReferenceName() { // this.referenceName -> display
			if(referenceName != null) {
				int i = 0;
				while(referenceName[i].long64 != 0) {
					refDisplay.textGrid.textCell[i, 0] = referenceName[i];
					i++;
				}
				ClearReferenceBoxFrom(i);
			}
		}

		public void ClearReferenceBoxFrom(int i) {
			if(referenceName != null) {
				// Clears columns i through colCount - 1 of row 0. Nothing happens, not even a
				// refresh, while no reference name is set.
				while(i < refDisplay.textGrid.colCount) {
					refDisplay.textGrid.textCell[i, 0] = default(TChar);
					i++;
				}
				refDisplay.Refresh();
			}
		}

		public void ShowToolbar() {
			(toolBar as SliderToolBar).Show();
		}

		public void HideToolbar() {
			(toolBar as SliderToolBar).Hide();
		}


	} // class
}	// namespace
