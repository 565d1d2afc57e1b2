/*
 * Provides the tool bar shown above a data box's grid: a WPF ToolBarTray hosted in Windows Forms,
 * holding close, hide and send-to-back buttons, the box's name and a Use selection check box. The
 * box reads the check box through IsUseSelection and writes the name through NameBlock. The
 * buttons act directly on the box and its grid host.
 */
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Media;
using System.Drawing;
using System.Windows.Forms.Integration;
using WPF.Controls;

namespace AlraVio
{
  public class DbTableToolBar : ElementHost
  {
    private DBTableBox dbBox;
    private WPF.Controls.ToolBar toolBar = new WPF.Controls.ToolBar();
    private WPF.Controls.ToolBar toolBarSettings = new WPF.Controls.ToolBar();
    private WPF.Controls.ToolBar toolBarOptions = new WPF.Controls.ToolBar();
    private ToolBarTray tray = new ToolBarTray();

    private System.Windows.Controls.Button CloseButton = new System.Windows.Controls.Button();
    private System.Windows.Controls.Button HideButton = new System.Windows.Controls.Button();
    private System.Windows.Controls.Button SendToBackButton = new System.Windows.Controls.Button();
    private Separator seperator1 = new Separator();
    public TextBlock NameBlock = new TextBlock();
    private Separator seperator2 = new Separator();
    public System.Windows.Controls.CheckBox CheckUseSelection = new System.Windows.Controls.CheckBox();

    public DbTableToolBar(DBTableBox dbTableBox)
    {
      dbBox = dbTableBox;
      // Placed at the grid host's left edge, Global.margin from the top, as wide as the grid host
      // and one tool bar height tall; DBTableBox_SizeChanged keeps the width in step afterwards.
      Location = new System.Drawing.Point(dbBox.host.Left, Global.margin);
      Size = new System.Drawing.Size(dbBox.host.Width, Global.toolBoxHeight);

      tray.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
      tray.Background = MainWindow.BlueGradientColorBrush.Clone();
      Child = tray;
      tray.ToolBars.Add(toolBar);                            // Add ToolBar

      ToolBarTray.SetIsLocked(toolBar, true);               // Lock this tool bar to remove the seperator at the beginning of the tool bar
      toolBar.Background = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
      toolBar.IsOverflowButtonVisible = System.Windows.Visibility.Visible;

      toolBar.MouseEnter += new System.Windows.Input.MouseEventHandler(ToolBar_MouseEnter);
      CloseButton.Content = Tools.CloneImage(Global.window.ImageClose);
      CloseButton.ToolTip = ToolTips.BoxCloseToolTip;
      CloseButton.Click += new System.Windows.RoutedEventHandler(ButtonClose_Click);
      toolBar.Items.Add(CloseButton);
      // Close, hide and the name never move into the overflow menu, so they stay visible on a
      // narrow box; send-to-back and the check box can move there.
      System.Windows.Controls.ToolBar.SetOverflowMode(CloseButton, System.Windows.Controls.OverflowMode.Never);

      HideButton.Content = Tools.CloneImage(Global.window.ImageHide16);
      HideButton.ToolTip = ToolTips.BoxHideToolbarToolTip;
      HideButton.Click += new System.Windows.RoutedEventHandler(ButtonHide_Click);
      toolBar.Items.Add(HideButton);
      System.Windows.Controls.ToolBar.SetOverflowMode(HideButton, System.Windows.Controls.OverflowMode.Never);

      SendToBackButton.Content = Tools.CloneImage(Global.window.ImageSendToBack);
      SendToBackButton.ToolTip = ToolTips.BoxSendToBackToolTip;
      SendToBackButton.Click += new System.Windows.RoutedEventHandler(ButtonSendToBack_Click);
      toolBar.Items.Add(SendToBackButton);

      toolBar.Items.Add(seperator1);
      // Replaces the instance made by the field initializer; LoadExcel later sets this block's
      // text to the file name without the leading space.
      NameBlock = new TextBlock();
      NameBlock.FontSize = 13;
      NameBlock.Text = " " + dbBox.fileName;
      toolBar.Items.Add(NameBlock);
      toolBar.Items.Add(seperator2);
      System.Windows.Controls.ToolBar.SetOverflowMode(NameBlock, System.Windows.Controls.OverflowMode.Never);

      CheckUseSelection.Content = "Use selection";
      CheckUseSelection.Margin = new System.Windows.Thickness(0, -2, 0, 2);
      CheckUseSelection.FontSize = 12;
      toolBar.Items.Add(CheckUseSelection);
    }

    private void ToolBar_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
    {
      Cursor = Cursors.Default;
    }

    /// <summary>
    /// Hides the tool bar and gives its space to the grid. The box moves down by one tool bar
    /// height and shrinks by the same amount, so the grid stays in place on screen, and the grid
    /// host moves up to the top margin. With a 30-pixel tool bar, a box at Top 100 with height 260
    /// ends at Top 130 with height 230.
    /// </summary>
    private void ButtonHide_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      dbBox.IsToolBoxVisible = false;
      Hide();
      dbBox.Top += Global.toolBoxHeight;
      dbBox.height -= Global.toolBoxHeight;
      dbBox.host.Top = dbBox.TopMargin;
    }

    private void ButtonSendToBack_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      dbBox.SendToBack();
    }

    private void ButtonClose_Click(object sender, System.Windows.RoutedEventArgs e)
    {
      dbBox.Free();
    }

  }
}
