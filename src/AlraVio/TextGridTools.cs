/*
 * Groups several small helpers. A static store remembers one TextGrid's cursor column and row so
 * they can be written back later, and can focus its math box again. A plain record describes one
 * function entry. A table of Unicode characters comes with converters that map a TChar's base
 * character to a Greek letter, a subscript or a superscript, chosen by its flags. A tooltip box
 * hosts a WPF StackPanel inside a Windows Forms ElementHost and fills it from an object array of
 * strings, images and an optional size. RestoreCursor does nothing until StoreCursor has been
 * called at least once.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;

namespace AlraVio
{
  public static class TextGridTools
  {
    /// <summary>
    /// The three fields hold a single saved position for a single grid, so each StoreCursor call
    /// replaces whatever an earlier call saved.
    /// </summary>
    static int storeColPos = 0;
    static int storeRowPos = 0;
    static TextGrid textGrid;

    /// <summary>
    /// Copies actCol and actRow and keeps a reference to the grid, so RestoreCursor needs no
    /// argument.
    /// </summary>
    public static void StoreCursor(TextGrid tg)
    {
      storeColPos = tg.actCol;
      storeRowPos = tg.actRow;
      textGrid = tg;
    }
    /// <summary>
    /// Writes the saved column and row back into the remembered grid, even if the grid's cursor has
    /// moved since it was stored.
    /// </summary>
    public static void RestoreCursor()
    {
      if (textGrid != null)
      {
        textGrid.actCol = storeColPos;
        textGrid.actRow = storeRowPos;

        if (textGrid.mathBox.CanFocus)  // carefull, because ribbon may have the focus
        {
          textGrid.mathBox.Focus();
          // Global.actualMathBox is updated only in this branch, so when the box cannot take focus
          // it keeps pointing at the previous box.
          Global.actualMathBox = textGrid.mathBox;
        }
      }
    }
  }
  public class Functions
  {
    public string name;              // Name der Funktion
    public SymbolIdent si;
    public bool IsOperator = false; //   Opeerator
    public bool IsMultiArg = false; //   Muliargumentig
    public bool IsFreeware = false;
  }

  public static class CX
  {
    public const char sup1 = '¹';
    public const char sup2 = '²';
    public const char sup3 = '³';
    public const char sup4 = '⁴';
    public const char sup5 = '⁵';
    public const char sup6 = '⁶';
    public const char sup7 = '⁷';
    public const char sup8 = '⁸';
    public const char sup9 = '⁹';
    public const char sup0 = '⁰';
    public const char supPlus = '⁺';
    public const char supMinus = '⁻';

    public const char mul = '∙';

    public const char sub1 = '₁';
    public const char sub2 = '₂';
    public const char sub3 = '₃';
    public const char sub4 = '₄';
    public const char sub5 = '₅';
    public const char sub6 = '₆';
    public const char sub7 = '₇';
    public const char sub8 = '₈';
    public const char sub9 = '₉';
    public const char sub0 = '₀';

    public const char alpha = 'α';
    public const char beta = 'β';
    public const char gamma = 'γ';
    public const char delta = 'δ';
    public const char epsilon = 'ε';
    public const char zeta = 'ζ';
    public const char eta = 'η';
    public const char theta = 'θ';
    public const char iota = 'ι';
    public const char kapa = 'κ';
    public const char lamda = 'λ';
    public const char mu = 'μ';
    public const char nu = 'ν';
    public const char xi = 'ξ';
    public const char omicron = 'ο';
    public const char pi = 'π';
    public const char rho = 'ρ';
    public const char finalSigma = 'ς';
    public const char sigma = 'σ';
    public const char tau = 'τ';
    public const char upsilon = 'υ';
    public const char phi = 'φ';
    public const char chi = 'χ';
    public const char psi = 'ψ';
    public const char omega = 'ω';

    public const char Alpha = 'Α';
    public const char Beta = 'Β';
    public const char Gamma = 'Γ';
    public const char Delta = 'Δ';
    public const char Epsilon = 'Ε';
    public const char Zeta = 'Ζ';
    public const char Eta = 'Η';
    public const char Theta = 'Θ';
    public const char Iota = 'Ι';
    public const char Kapa = 'Κ';
    public const char Lamda = 'Λ';
    public const char Mu = 'Μ';
    public const char Nu = 'Ν';
    public const char Xi = 'Ξ';
    public const char Omicron = 'Ο';
    public const char Pi = 'Π';
    public const char Rho = 'Ρ';
    public const char Sigma = 'Σ';
    public const char Tau = 'Τ';
    public const char Upsilon = 'Υ';
    public const char Phi = 'Φ';
    public const char Chi = 'Χ';
    public const char Psi = 'Ψ';
    public const char Omega = 'Ω';

    public const char Root = '√';
    public const char Slash = '―';

    /// <summary>
    /// Flags are tested in the order Symbol, Sub, Super and the first match wins, so a character
    /// flagged both Symbol and Super is converted as a symbol. With no such flag, baseChar comes
    /// back unchanged. Example: baseChar '2' with Super set gives '²'.
    /// </summary>
    public static char TCharToUniChar(TChar tx)
    {
      if ((tx.flags & CharFlagSet.Symbol) != 0)
        return SymbolToUnicode(tx.baseChar);
      if ((tx.flags & CharFlagSet.Sub) != 0)
        return SubScriptToUnicode(tx.baseChar);
      if ((tx.flags & CharFlagSet.Super) != 0)
        return SuperScriptToUnicode(tx.baseChar);
      return tx.baseChar;
    }
    /// <summary>
    /// Maps Latin letters to Greek ones by a fixed table, not by sound: 'q' gives theta, 'c' gives
    /// chi and 'y' gives psi. A few letters give variant forms instead. Any character not listed
    /// returns a space, never the input.
    /// </summary>
    public static char SymbolToUnicode(char c)
    {
      switch (c)
      {
        case 'A': return Alpha;
        case 'B': return Beta;
        case 'C': return Chi;
        case 'D': return Delta;
        case 'E': return Epsilon;
        case 'F': return Phi;
        case 'G': return Gamma;
        case 'H': return Eta;
        case 'I': return Iota;
        case 'J': return '\x3D1';   //  \[vartheta]
        case 'K': return Kapa;
        case 'L': return Lamda;
        case 'M': return Mu;
        case 'N': return Nu;
        case 'O': return Omicron;
        case 'P': return Pi;
        case 'Q': return Theta;
        case 'R': return Rho;
        case 'S': return Sigma;
        case 'T': return Tau;
        case 'U': return Upsilon;
        case 'V': return '\x3DA';   //  \[stigma]
        case 'W': return Omega;
        case 'X': return Xi;
        case 'Y': return Psi;
        case 'Z': return Zeta;

        case 'a': return alpha;
        case 'b': return beta;
        case 'c': return chi;
        case 'd': return delta;
        case 'e': return epsilon;
        case 'f': return phi;
        case 'g': return gamma;
        case 'h': return eta;
        case 'i': return iota;
        case 'j': return '\x3D5';   //  \[varphi]
        case 'k': return kapa;
        case 'l': return lamda;
        case 'm': return mu;
        case 'n': return nu;
        case 'o': return omicron;
        case 'p': return pi;
        case 'q': return theta;
        case 'r': return rho;
        case 's': return sigma;
        case 't': return tau;
        case 'u': return upsilon;
        case 'v': return '\x3D6';   //  \[varpi]
        case 'w': return omega;
        case 'x': return xi;
        case 'y': return psi;
        case 'z': return zeta;

        case 'Ö': return Root;
        case '¾': return Slash;

        // These characters only break out of the switch, so they also yield a space, just like any
        // unlisted character.
        case '[':
        case ']':
        case '_':
        case '`':
        case '\\':
        case '^':
          break;
      }
      return ' ';
    }
    /// <summary>
    /// Converts only the digits 0 to 9. Any other character comes back unchanged; for example 'n'
    /// stays 'n'. SymbolToUnicode behaves differently and returns a space for unknown input.
    /// </summary>
    public static char SubScriptToUnicode(char c)
    {
      switch (c)
      {
        case '1': return sub1;
        case '2': return sub2;
        case '3': return sub3;
        case '4': return sub4;
        case '5': return sub5;
        case '6': return sub6;
        case '7': return sub7;
        case '8': return sub8;
        case '9': return sub9;
        case '0': return sub0;
      }
      return c;
    }
    /// <summary>
    /// Converts the digits plus '+' and '-'. Everything else is returned as is, so '3' becomes '³'
    /// while 'x' stays 'x'.
    /// </summary>
    public static char SuperScriptToUnicode(char c)
    {
      switch (c)
      {
        case '1': return sup1;
        case '2': return sup2;
        case '3': return sup3;
        case '4': return sup4;
        case '5': return sup5;
        case '6': return sup6;
        case '7': return sup7;
        case '8': return sup8;
        case '9': return sup9;
        case '0': return sup0;
        case '+': return supPlus;
        case '-': return supMinus;
      }
      return c;
    }
  }

  public class TooltipBox : Box
  {
    System.Windows.Controls.StackPanel basePanel;
    System.Windows.Controls.StackPanel topPanel;
    System.Windows.Controls.Button closeButton;
    System.Windows.Controls.TextBlock titleText;
    object[] tips;
    ElementHost host = null;

    /// <summary>
    /// The box starts 10 units right of and below the given point, at 280 by 180. The Resize
    /// handler is attached only after InitControls runs, so size changes made there reach the host
    /// through the direct call in the loop instead.
    /// </summary>
    public TooltipBox(MathBox mb, System.Drawing.Point mouse, object[] help)
    {
      left = mouse.X + 10;
      top = mouse.Y + 10;
      width = 280;
      height = 180;
      // The caller's array is kept by reference, so nulling a title in InitControls also changes
      // the caller's array.
      tips = help;

      InitControls();

      this.Resize += TooltipBox_Resize;

      this.BringToFront();
      this.Refresh();
    }
    /// <summary>
    /// Builds the content top to bottom: a host inset by the global margins, a vertical base panel,
    /// a gray strip holding the close button, an optional bold title, then one child per tip in
    /// array order.
    /// </summary>
    void InitControls()
    {
      host = new ElementHost();
      host.Left = Global.marginLeft;
      host.Top = Global.marginTop;
      host.Width = this.Width - Global.marginLeft - Global.marginRight;
      host.Height = this.Height - Global.marginTop - Global.marginBottom;
      this.Controls.Add(host);

      basePanel = new System.Windows.Controls.StackPanel();
      basePanel.Orientation = System.Windows.Controls.Orientation.Vertical;
      basePanel.HorizontalAlignment = HorizontalAlignment.Stretch;
      basePanel.VerticalAlignment = VerticalAlignment.Stretch;
      basePanel.Background = MainWindow.UniBackgroundColor;
      basePanel.MouseEnter += OnMouseEnter;
      host.Child = basePanel;

      topPanel = new System.Windows.Controls.StackPanel();
      topPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;
      topPanel.Height = 16;
      topPanel.HorizontalAlignment = HorizontalAlignment.Stretch;
      topPanel.Background = System.Windows.Media.Brushes.LightGray;
      topPanel.MouseEnter += OnMouseEnter;
      basePanel.Children.Add(topPanel);

      closeButton = new System.Windows.Controls.Button();
      closeButton.Content = Tools.CloneImage(Global.window.ImageClose);
      closeButton.BorderThickness = new System.Windows.Thickness(0);
      closeButton.Click += CloseButton_Click;
      topPanel.Children.Add(closeButton);

      // Reads tips[0], so the array must hold at least one element. A string in that slot becomes
      // the title. It is then set to null so the loop below does not add it again as body text.
      if (tips[0] is string)
      {
        titleText = new System.Windows.Controls.TextBlock();
        titleText.TextWrapping = System.Windows.TextWrapping.Wrap;
        titleText.Text = tips[0] as string;
        titleText.FontStyle = System.Windows.FontStyles.Normal;
        titleText.FontWeight = System.Windows.FontWeights.SemiBold;
        titleText.Margin = new System.Windows.Thickness(4, 6, 0, 6);
        basePanel.Children.Add(titleText);
        tips[0] = null;
      }

      System.Windows.Size ChildSize = new System.Windows.Size();

      // Strings become wrapping text blocks and images are added as they are. A Size resizes the
      // box, and a later Size overrides an earlier one. Nulls and any other types are skipped.
      foreach (object tip in tips)
      {
        if (tip is string)
        {
          System.Windows.Controls.TextBlock textBlock = new System.Windows.Controls.TextBlock();
          textBlock.TextWrapping = System.Windows.TextWrapping.WrapWithOverflow;
          textBlock.FontSize = 12;
          textBlock.Text = tip as string;
          textBlock.Margin = new System.Windows.Thickness(4, 6, 0, 6);
          textBlock.HorizontalAlignment = HorizontalAlignment.Stretch;
          basePanel.Children.Add(textBlock);
        }
        if (tip is System.Windows.Size)
        {
          // Example: a Size of 400 by 250 sets width 400 and height 250, then the host is refitted
          // inside the margins.
          ChildSize = (System.Windows.Size)tip;
          width = (int)ChildSize.Width;
          height = (int)ChildSize.Height;
          // The handler ignores its arguments, so passing null for both is enough to refit the
          // host now.
          TooltipBox_Resize(null, null);
        }
        else if (tip is System.Windows.Controls.Image)
        {
          System.Windows.Controls.Image image = tip as System.Windows.Controls.Image;
          // Sizes the image to its source's own width and height, so Source must not be null.
          image.Width = image.Source.Width;
          image.Height = image.Source.Height;
          basePanel.Children.Add(image);
        }
      }
    }
    /// <summary>
    /// Keeps the host inside the margins whenever the box is resized. The null check covers a
    /// resize that comes before InitControls has created the host.
    /// </summary>
    private void TooltipBox_Resize(object sender, EventArgs e)
    {
      if (host != null)
      {
        host.Width = this.Width - Global.marginLeft - Global.marginRight;
        host.Height = this.Height - Global.marginTop - Global.marginBottom;
      }
    }
    /// <summary>
    /// Mouse events raised over the hosted WPF panels set the Forms cursor of the box back to the
    /// default arrow.
    /// </summary>
    private void OnMouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
    {
      this.Cursor = System.Windows.Forms.Cursors.Default;
    }
    /// <summary>
    /// Closing disposes the whole box rather than hiding it, so it cannot be shown again.
    /// </summary>
    private void CloseButton_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      base.Dispose();
    }
  }
}
