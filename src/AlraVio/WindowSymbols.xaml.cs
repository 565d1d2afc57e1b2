/*
 * Runs a small draggable tool window of math-symbol buttons that edits whichever MathBox is
 * currently selected. Each click handler sets that box's control and shift flags, then
 * WriteKeyCode turns the clicked button's name into a simulated key-down or key-press on the box,
 * and the box is refreshed. Whenever the window moves or resizes, its position and size are copied
 * into Global.symbolPadRect and the application settings, and SetPosition reads that rectangle
 * back when no explicit position is given. Activating the pad gives the selected MathBox a pseudo
 * focus and deactivating removes it. Closing hands focus back to the main window and clears the
 * main window's reference to this pad.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Forms;
using Microsoft.Win32;

using VKeyboard;
using KeyConverter = VKeyboard.KeyConverter;
using Button = System.Windows.Controls.Button;

namespace AlraVio {
  public partial class WindowSymbols : Window {
    /// <summary>
    /// Owner window: on close the pad gives it back focus and tells it the pad is gone, and
    /// SetPosition uses its bounds for the default X.
    /// </summary>
    MainWindow    mainWindow = null;
    /// <summary>
    /// MathBox captured in Activated, so Deactivated can clear the same box's pseudo focus; it
    /// stays null until the pad is activated while a MathBox is selected.
    /// </summary>
    MathBox       mathBox = null;
    /// <summary>
    /// Base size for the button glyphs; SizeChanged recomputes it as Height/12, so a pad 240 pixels
    /// high gives 20.
    /// </summary>
    double        fontSize = 16.0;

//--------------------------------------------------------------------

    public WindowSymbols(MainWindow mw) {
      InitializeComponent();

      this.mainWindow = mw;

      this.Closed            += (s, e) => this.WindowSymbols_Closed(s, e);
      this.MouseLeftButtonDown += (s, e) => this.WindowSymbols_MouseLeftButtonDown(s, e);
      this.SizeChanged += (s, e)       => this.WindowSymbols_SizeChanged(s, e);

      // Keys typed while the pad has focus go through the shared KeyConverter handlers rather than
      // through code in this window.
      this.TextInput    += KeyConverter.Handle_TextInput;
      this.PreviewKeyDown += KeyConverter.Handle_KeyDown;

      this.Activated     += (s, e) => this.WindowSymbols_Activated(s, e);
      this.Deactivated   += (s, e) => this.WindowSymbols_Deactivated(s, e);
      this.LocationChanged += (s, e) => this.WindowSymbols_LocationChanged(s, e);

      // The saved pad size is restored before InitFontSize, which applies the current fontSize
      // (16.0 at first); SizeChanged later recomputes the font size from Height.
      this.IsTabStop = false;
      this.Width = AlraVio.Properties.Settings.Default.SymbolPadSize.Width;
      this.Height = AlraVio.Properties.Settings.Default.SymbolPadSize.Height;
      InitFontSize();

      MainGrid.Background   = GlobalWpf.funcButtonColor;
      RectangleTitle.Fill   = GlobalWpf.activFrameColor;
      // Init assigns to the named XAML controls, so it must run after InitializeComponent.
      Init();
    }

//--------------------------

    protected void Init() {
      // Most of the glyphs below are characters shown in the Symbol font, so each Content or Text
      // gives the intended shape only together with the FontFamily set next to it; changing one
      // without the other changes what the button shows.
      ButtonExponent2.Content         = "X²";
      ButtonExponent3.Content         = "X³";
      ButtonRoot.Content              = 'Ö';
      ButtonRoot.FontFamily           = new FontFamily("Symbol");
      ButtonFunction.Content          = '¦';
      ButtonFunction.FontFamily       = new FontFamily("Symbol");
      ButtonIntegral.Content          = 'ò';
      ButtonIntegral.FontFamily       = new FontFamily("Symbol");
      ButtonPi.Content                = 'p';
      ButtonPi.FontFamily             = new FontFamily("Symbol");
      ButtonSumme.Content             = 'å';
      ButtonSumme.FontFamily          = new FontFamily("Symbol");
      TextBlockFraction.Text          = "¾¾";
      TextBlockFraction.FontFamily    = new FontFamily("Symbol");

      // Each large bracket or parenthesis is stacked from three TextBlocks (top, middle, bottom);
      // InitFontSize later gives the outer pieces negative margins so the three overlap
      // vertically.
      TextBlockLargeBrackLeftBottom.Text    = "ë";
      TextBlockLargeBrackLeftMiddle.Text    = "ê";
      TextBlockLargeBrackLeftTop.Text       = "é";
      TextBlockLargeBrackLeftBottom.FontFamily    = new FontFamily("Symbol");
      TextBlockLargeBrackLeftMiddle.FontFamily    = new FontFamily("Symbol");
      TextBlockLargeBrackLeftTop.FontFamily       = new FontFamily("Symbol");

      TextBlockLargeBrackRightBottom.Text    = "û";
      TextBlockLargeBrackRightMiddle.Text    = "ú";
      TextBlockLargeBrackRightTop.Text       = "ù";
      TextBlockLargeBrackRightBottom.FontFamily    = new FontFamily("Symbol");
      TextBlockLargeBrackRightMiddle.FontFamily    = new FontFamily("Symbol");
      TextBlockLargeBrackRightTop.FontFamily       = new FontFamily("Symbol");

      TextBlockLargeParaLeftBottom.Text    = "è";
      TextBlockLargeParaLeftMiddle.Text    = "ç";
      TextBlockLargeParaLeftTop.Text       = "æ";
      TextBlockLargeParaLeftBottom.FontFamily    = new FontFamily("Symbol");
      TextBlockLargeParaLeftMiddle.FontFamily    = new FontFamily("Symbol");
      TextBlockLargeParaLeftTop.FontFamily       = new FontFamily("Symbol");

      TextBlockLargeParaRightBottom.Text    = "ø";
      TextBlockLargeParaRightMiddle.Text    = "÷";
      TextBlockLargeParaRightTop.Text       = "ö";
      TextBlockLargeParaRightBottom.FontFamily    = new FontFamily("Symbol");
      TextBlockLargeParaRightMiddle.FontFamily    = new FontFamily("Symbol");
      TextBlockLargeParaRightTop.FontFamily       = new FontFamily("Symbol");
    }

//--------------------------

    void WindowSymbols_LocationChanged(object sender, EventArgs e) {
      // Position is truncated to whole pixels and copied into the settings on every move, so a
      // later SetPosition call without coordinates reuses it.
      Global.symbolPadRect.X = (int)(Left);
      Global.symbolPadRect.Y = (int)(Top);
      AlraVio.Properties.Settings.Default.SymbolPadLocation = Global.symbolPadRect.Location;
    }

//--------------------------

    void WindowSymbols_Deactivated(object sender, EventArgs e) {
      if(mathBox != null) {  // HoldPreudoFocus is usefull e.g. for copy by ctrl-c
        mathBox.HoldPreudoFocus = false;
      } 
    }

//--------------------------

    void WindowSymbols_Activated(object sender, EventArgs e) {
      // Only acts when a MathBox is selected; the box is kept in mathBox so Deactivated can undo
      // the flag, and Refresh is called so the box updates after the change.
      if(Global.IsMathBoxSelected) {
        mathBox = Global.actualMathBox;
        mathBox.HoldPreudoFocus = true;
        mathBox.Refresh();
      }
    }

//--------------------------

    void WindowSymbols_SizeChanged(object sender, SizeChangedEventArgs e) {
      // Glyph size follows the window height: a height of 300 gives fontSize 25, and the fraction
      // text blocks then get 25/1.2, about 20.8.
      fontSize = Height/12;
      InitFontSize();
      Global.symbolPadRect.Width = (int)Width;
      Global.symbolPadRect.Height = (int)Height;
      AlraVio.Properties.Settings.Default.SymbolPadSize = Global.symbolPadRect.Size;
    }

//--------------------------

    void WindowSymbols_MouseLeftButtonDown(object sender, MouseButtonEventArgs e) {
      // Lets the user drag the pad by pressing the left button anywhere on it that does not handle
      // the press itself.
      DragMove();
    }

//--------------------------

    void WindowSymbols_Closed(object sender, EventArgs e) {
      // Focus goes back to the main window first; its symbolWindow reference is then cleared so it
      // no longer points at this closed pad, and only after that is ClosedSymbolPad called.
      if(mainWindow.Focusable) mainWindow.Focus();
      mainWindow.symbolWindow = null;
      mainWindow.ClosedSymbolPad();
    }

//--------------------------

    void CloseButton_Click(object sender, RoutedEventArgs e) {
      this.Close();
    }

//--------------------------

    void InitFontSize() {
      ButtonExponent2.FontSize                    = fontSize;
      ButtonExponent3.FontSize                    = fontSize;
      ButtonRoot.FontSize                         = fontSize;
      ButtonFunction.FontSize                     = fontSize;
      ButtonIntegral.FontSize                     = fontSize;
      ButtonPi.FontSize                           = fontSize;
      ButtonSmallParaLeft.FontSize                = fontSize;
      ButtonSmallParaRight.FontSize               = fontSize;
      ButtonSmallBrackLeft.FontSize               = fontSize;
      ButtonSmallBrackRight.FontSize              = fontSize;
      ButtonSumme.FontSize                        = fontSize;
      // The fraction glyph and the TextBlockEnuminator and TextBlockDenominator text are drawn 1.2
      // times smaller than the other buttons.
      TextBlockFraction.FontSize                  = fontSize/1.2;
      TextBlockEnuminator.FontSize                = fontSize/1.2;
      TextBlockDenominator.FontSize               = fontSize/1.2;
      
      TextBlockLargeBrackLeftBottom.FontSize      = fontSize;
      TextBlockLargeBrackLeftMiddle.FontSize      = fontSize;
      TextBlockLargeBrackLeftTop.FontSize         = fontSize;
      // Only the top and bottom pieces get a negative vertical margin of a quarter of the font
      // size, for example -5 at size 20, which pulls them onto the middle piece.
      TextBlockLargeBrackLeftBottom.Margin        = new Thickness(0, -fontSize/4, 0, -fontSize/4);
      TextBlockLargeBrackLeftTop.Margin           = new Thickness(0, -fontSize/4, 0, -fontSize/4);

      TextBlockLargeBrackRightBottom.FontSize     = fontSize;
      TextBlockLargeBrackRightMiddle.FontSize     = fontSize;
      TextBlockLargeBrackRightTop.FontSize        = fontSize;
      TextBlockLargeBrackRightBottom.Margin       = new Thickness(0, -fontSize/4, 0, -fontSize/4);
      TextBlockLargeBrackRightTop.Margin          = new Thickness(0, -fontSize/4, 0, -fontSize/4);

      TextBlockLargeParaLeftBottom.FontSize       = fontSize;
      TextBlockLargeParaLeftMiddle.FontSize       = fontSize;
      TextBlockLargeParaLeftTop.FontSize          = fontSize;
      TextBlockLargeParaLeftBottom.Margin         = new Thickness(0, -fontSize/4, 0, -fontSize/4);
      TextBlockLargeParaLeftTop.Margin            = new Thickness(0, -fontSize/4, 0, -fontSize/4);

      TextBlockLargeParaRightBottom.FontSize      = fontSize;
      TextBlockLargeParaRightMiddle.FontSize      = fontSize;
      TextBlockLargeParaRightTop.FontSize         = fontSize;
      TextBlockLargeParaRightBottom.Margin        = new Thickness(0, -fontSize/4, 0, -fontSize/4);
      TextBlockLargeParaRightTop.Margin           = new Thickness(0, -fontSize/4, 0, -fontSize/4);
    }

//--------------------------

    public void SetPosition(double x, double y) {
      // A non-positive x means no position was given: the saved pad X is used, or, when that is 0,
      // the pad is placed 200 pixels left of the main window's right edge.
      if (x <= 0) {
        if(Global.symbolPadRect.X != 0) x = Global.symbolPadRect.X;
        else                            x = this.mainWindow.Left + this.mainWindow.Width - 200;
      }
      // The pad's right edge is kept inside the primary screen's working width; with a working
      // width of 1920 and a pad width of 300, x is capped at 1620.
      x = Math.Min(x, Screen.PrimaryScreen.WorkingArea.Width - this.Width);
      if (y <= 0) {
        // The saved Y is used if there is one; otherwise the pad's top is placed half a pad height
        // above the bottom edge of Global.window, capped so the pad stays within the working
        // height.
        if(Global.symbolPadRect.Y != 0) y = Global.symbolPadRect.Y;
        else y = (int)Math.Min(Screen.PrimaryScreen.WorkingArea.Height - this.Height, Global.window.Top + Global.window.Height - this.Height/2);
      }
      y = (int)Math.Min(y, Screen.PrimaryScreen.WorkingArea.Height - this.Height);
      // Only Left is clamped to at least 0; Global.symbolPadRect receives x and y as they were
      // before that clamp.
      Left = (int)Math.Max(0, x); Top = y;
      Global.symbolPadRect.X = (int)x; Global.symbolPadRect.Y = (int)y;
    }

//--------------------------

    void ButtonCtrl_Click(object sender, RoutedEventArgs e) {
      if(Global.IsMathBoxSelected) {
        int            keyCode;
        MathBox        mb = Global.actualMathBox;

        // Both flags are set on every click, so a modifier set by an earlier click does not carry
        // over; this handler sends the button's key with Ctrl alone.
        mb.IsControlKey = true;
        mb.IsShiftKey   = false;
        keyCode = WriteKeyCode(sender, mb);
        mb.Refresh();
      }
    }

//--------------------------

    void ButtonShift_Click(object sender, RoutedEventArgs e) {
      if(Global.IsMathBoxSelected) {
        int            keyCode;
        MathBox        mb = Global.actualMathBox;

        // Same sequence as ButtonCtrl_Click, but with Shift alone.
        mb.IsControlKey = false;
        mb.IsShiftKey   = true;
        keyCode = WriteKeyCode(sender, mb);
        mb.Refresh();
      }
    }

//--------------------------

    void ButtonShiftCtrl_Click(object sender, RoutedEventArgs e) {
      if(Global.IsMathBoxSelected) {
        int            keyCode;
        MathBox        mb = Global.actualMathBox;

        // Same sequence, with Ctrl and Shift both set.
        mb.IsControlKey = true;
        mb.IsShiftKey   = true;
        keyCode = WriteKeyCode(sender, mb);
        mb.Refresh();
      }
    }

//--------------------------

    int WriteKeyCode(object sender, MathBox mb) {
      // Dispatches on the clicked button's Name, so a button whose name is not listed does
      // nothing. Some buttons send a key-down of a digit or OEM key through
      // KeyConverter.GetKeyValue, which the MathBox handles together with the modifier flags set
      // by the caller; others pass a character straight to ExecEditKeyPress. The method always
      // returns 0.
      Button button = sender as Button;
      switch(button.Name) {
        case "ButtonRoot"             :  mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.D1));
                                         break;
        case "ButtonExponent2"        : mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.D2));
                                        break;
        case "ButtonExponent3"        : mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.D3));
                                        break;
        case "ButtonFunction"         : mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.D5));
                                        break;
        case "ButtonIntegral"         : mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.D4));
                                        break;
        // Pi and sum are sent as control characters through ExecEditKeyPress rather than as
        // key-downs.
        case "ButtonPi"               : mb.ExecEditKeyPress('\u0010');
                                        break;
        case "ButtonSumme"            : mb.ExecEditKeyPress('\u0013');
                                        break;
        // Small parentheses and brackets are typed as plain characters, unlike the large ones
        // below, which are sent as key-downs of D9, D0 and the OEM bracket keys.
        case "ButtonSmallParaLeft"    : mb.ExecEditKeyPress('(');
                                        break;
        case "ButtonSmallParaRight"   : mb.ExecEditKeyPress(')');
                                        break;
        case "ButtonSmallBrackLeft"   : mb.ExecEditKeyPress('[');
                                        break;
        case "ButtonSmallBrackRight"  : mb.ExecEditKeyPress(']');
                                        break;
        case "ButtonLargeParaLeft"    : mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.D9));
                                        break;
        case "ButtonLargeParaRight"   : mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.D0));
                                        break;
        case "ButtonLargeBrackLeft"   : mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.Oem4));
                                        break;
        case "ButtonLargeBrackRight"  : mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.Oem6));
                                        break;
        case "ButtonFraction"         : mb.ExecEditKeyDown(null,KeyConverter.GetKeyValue(Key.Oem2));
                                        break;
      }
      return 0;
    }

  }

}
