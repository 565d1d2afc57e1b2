/*
 * Shows a floating pad with one button per entry of Tools.functions, in table order, and types the
 * chosen name into the selected math box as key presses. Activation marks Global.actualMathBox
 * through HoldPreudoFocus and remembers that box, so deactivation clears the flag on the same box.
 * Moves and resizes are written to Global.functionRect and the application settings, and
 * SetPosition reads them back for placement. Closing hands focus back to the main window and tells
 * it the pad has gone.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Forms;

using KeyConverter = VKeyboard.KeyConverter;
using Button = System.Windows.Controls.Button;

namespace AlraVio {
  public partial class WindowFunctions : Window {
    MainWindow    mainWindow = null;
    /// <summary>
    /// The box flagged on activation; it is kept so that Deactivated clears that same box even if
    /// the selection has changed since.
    /// </summary>
    MathBox       mathBox = null;
    double        fontSize = 13.0;

//--------------------------------------------------------------------

    public WindowFunctions(MainWindow mw) {
      InitializeComponent();

      this.mainWindow = mw;

      this.Closed            += (s, e) => this.WindowFunctions_Closed(s, e);
      this.MouseLeftButtonDown += (s, e) => this.WindowFunctions_MouseLeftButtonDown(s, e);
      this.SizeChanged += (s, e)       => this.WindowFunctions_SizeChanged(s, e);

      // Keyboard input on the pad goes to the shared KeyConverter handlers.
      this.TextInput    += KeyConverter.Handle_TextInput;
      this.PreviewKeyDown += KeyConverter.Handle_KeyDown;

      this.Activated     += (s, e) => this.WindowFunctions_Activated(s, e);
      this.Deactivated   += (s, e) => this.WindowFunctions_Deactivated(s, e);
      this.LocationChanged += (s, e) => this.WindowFunctions_LocationChanged(s, e);

      this.IsTabStop = false;
      // A stored size of 0 means none was saved, so the size from the XAML stays.
      if(Global.functionRect.Width != 0)  this.Width = Global.functionRect.Width;
      if(Global.functionRect.Height != 0) this.Height = Global.functionRect.Height;

      MainGrid.Background   = GlobalWpf.funcButtonColor;
      RectangleTitle.Fill   = GlobalWpf.activFrameColor;
      // Runs after InitializeComponent because it fills FunctionPanel.
      Init();
    }

//--------------------------
// one button for each function name that the scanner and the parser know

    protected void Init() {
      foreach(Functions f in Tools.functions) {
        // the parser takes these names only in the versions that have them
        if(!f.IsFreeware && (Global.versionCtrl & VersionsControl.Share) == 0) continue;

        Button b = new Button();
        b.Content = f.name;
        // The Functions record rides in Tag for ButtonFunction_Click.
        b.Tag = f;
        b.FontSize = fontSize;
        b.MinWidth = 48;
        b.Margin = new Thickness(1);
        b.Click += ButtonFunction_Click;
        FunctionPanel.Children.Add(b);
      }
    }

//--------------------------

    void WindowFunctions_LocationChanged(object sender, EventArgs e) {
      // Saved on every move and truncated to whole pixels.
      Global.functionRect.X = (int)(Left);
      Global.functionRect.Y = (int)(Top);
      AlraVio.Properties.Settings.Default.FunctionPadLosition = Global.functionRect.Location;
    }

//--------------------------

    void WindowFunctions_Deactivated(object sender, EventArgs e) {
      if(mathBox != null) {
        mathBox.HoldPreudoFocus = false;
      }
    }

//--------------------------

    void WindowFunctions_Activated(object sender, EventArgs e) {
      if(Global.IsMathBoxSelected) {
        mathBox = Global.actualMathBox;
        mathBox.HoldPreudoFocus = true;
        mathBox.Refresh();
      }
    }

//--------------------------

    void WindowFunctions_SizeChanged(object sender, SizeChangedEventArgs e) {
      Global.functionRect.Width = (int)Width;
      Global.functionRect.Height = (int)Height;
      AlraVio.Properties.Settings.Default.FunctionPadSize = Global.functionRect.Size;
    }

//--------------------------

    void WindowFunctions_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      DragMove();
    }

//--------------------------

    void WindowFunctions_Closed(object sender, EventArgs e) {
      if(mainWindow.Focusable) mainWindow.Focus();
      mainWindow.ClosedFunctionWindow();
    }

//--------------------------

    void CloseButton_Click(object sender, RoutedEventArgs e) {
      this.Close();
    }

//--------------------------

    public void SetPosition(double x, double y) {
      // A non-positive coordinate means none was given: the stored place is used, or else a spot
      // 200 pixels left of the main window's right edge.
      if (x <= 0) {
        if(Global.functionRect.X != 0) x = Global.functionRect.X;
        else                           x = this.mainWindow.Left + this.mainWindow.Width - 200;
      }
      // Clamped so that the pad fits the primary screen's working area: a main window at Left 100
      // with Width 800 gives x 700, which stays unchanged with an area 1920 wide and a pad 300
      // wide.
      x = Math.Min(x, Screen.PrimaryScreen.WorkingArea.Width - this.Width);
      if (y <= 0) {
        if(Global.functionRect.Y != 0) y = Global.functionRect.Y;
        else y = (int)Math.Min(Screen.PrimaryScreen.WorkingArea.Height - this.Height, Global.window.Top + Global.window.Height - this.Height/2);
      }
      y = (int)Math.Min(y, Screen.PrimaryScreen.WorkingArea.Height - this.Height);
      Left = (int)Math.Max(0, x); Top = y;
      Global.functionRect.X = (int)x; Global.functionRect.Y = (int)y;
    }

//--------------------------
// types the name into the active math box: a function with its opening bracket, an operator between spaces

    void ButtonFunction_Click(object sender, RoutedEventArgs e) {
      if(Global.IsMathBoxSelected) {
        MathBox   mb = Global.actualMathBox;
        Functions f = (sender as Button).Tag as Functions;
        // Clicking sin types "sin(", and clicking mod types " mod ".
        string    s = f.IsOperator ? " " + f.name + " " : f.name + "(";

        // The modifier flags are cleared so that each character goes in as a plain key press.
        mb.IsControlKey = false;
        mb.IsShiftKey   = false;
        foreach(char ch in s) {
          mb.ExecEditKeyPress(ch);
        }
        // A single Refresh follows once all the characters are in.
        mb.Refresh();
      }
    }

  }

}
