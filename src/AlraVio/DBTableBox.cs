/*
 * Shows spreadsheet data as a read-only WPF DataGrid in a report-page box, hosted in Windows Forms
 * through an ElementHost below an optional tool bar. LoadExcel starts Excel and lists the
 * workbook's sheets as buttons in the host, and clicking one copies that sheet's used range into
 * table and puts the grid back. OpenConnection fills table through an OLE DB query instead. The
 * Excel class places new boxes and opens files into them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Drawing;
using System.Windows.Forms.Integration;
using System.IO;
using System.Data;
using System.Data.OleDb;
using Microsoft.Office.Interop.Excel;
using WPF.Controls;

namespace AlraVio
{
  // Report Page object
  public class DBTableBox : Box
  {
    /// <summary>
    /// Clamps to minWidth, stores the size in the rectangle and the base box, and fits the grid
    /// host inside the margins: 320 gives host.Width = 320 - XMargins. height works the same way
    /// with minHeight and YMargins.
    /// </summary>
    public int width { get { return _rectangle.Width; } set { value = Math.Max(value, minWidth); _rectangle.Width = value; base.width = value; host.Width = width - XMargins; } }
    public int height { get { return _rectangle.Height; } set { value = Math.Max(value, minHeight); _rectangle.Height = value; base.height = value; host.Height = height - YMargins; } }

    /// <summary>
    /// A null IsChecked counts as false.
    /// </summary>
    public bool IsUseSelection { get { return ((toolBar as DbTableToolBar).CheckUseSelection.IsChecked == true); } }
    public System.Windows.Controls.DataGrid view;
    public OleDbConnection Connection;
    public OleDbCommand Command;
    public ElementHost host = new ElementHost();
    public System.Data.DataTable table = new System.Data.DataTable();
    public DBTablePopupMenu popupMenu;
    public Token token = null;
    /// <summary>
    /// Built once from the first loaded name and kept if another file loads later.
    /// </summary>
    public TChar[] tokenName = null;
    public string pathName;
    /// <summary>
    /// Grid host top: just below the top margin, plus one tool bar height when tool bars are shown.
    /// </summary>
    private int viewTop = 0;

    public DBTableBox()
      : base()
    {
    }

    /// <summary>
    /// Builds the box hidden, with a read-only grid that selects single cells and cannot be sorted
    /// by the user.
    /// </summary>
    public DBTableBox(int x, int y, System.Windows.Forms.Panel parent)
      : base(parent)
    {
      view = new System.Windows.Controls.DataGrid();
      Hide();
      Controls.Add(host);

      mathList = new MathList(this);

      top = y;
      left = x;
      width = 320;
      height = 260;
      IsBorderLine = false;
      BackColor = Global.editPanelColor;
      ForeColor = Global.editPanelColor;

      view.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
      view.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
      view.Background = System.Windows.Media.Brushes.White;
      view.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
      view.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
      view.AlternatingRowBackground = System.Windows.Media.Brushes.LightGreen;
      view.VerticalGridLinesBrush = System.Windows.Media.Brushes.Silver;
      view.HorizontalGridLinesBrush = System.Windows.Media.Brushes.LightGray;
      view.CommandBindings.Clear();

      view.SelectionMode = System.Windows.Controls.DataGridSelectionMode.Extended;
      view.SelectionUnit = System.Windows.Controls.DataGridSelectionUnit.Cell;
      view.CanUserSortColumns = false;
      view.IsReadOnly = true;

      viewTop = Global.marginTop + 1;
      if (Global.ToolbarsVisible)
        viewTop += Global.toolBoxHeight;
      host.Location = new System.Drawing.Point(Global.marginLeft + 2, viewTop);
      boxType = BoxType.DBTable;

      view.GotFocus += new RoutedEventHandler(view_GotFocus);
      view.LostFocus += new RoutedEventHandler(view_LostFocus);
      SizeChanged += new EventHandler(DBTableBox_SizeChanged);
      view.MouseDown += new System.Windows.Input.MouseButtonEventHandler(View_MouseDown);
      Disposed += new EventHandler(DBTableBox_Disposed);
      view.MouseEnter += new System.Windows.Input.MouseEventHandler(view_MouseEnter);
      view.LoadingRow += new EventHandler<DataGridRowEventArgs>(View_LoadingRow);
      popupMenu = new DBTablePopupMenu(this);

      IsToolBoxVisible = Global.ToolbarsVisible;
      toolBar = new DbTableToolBar(this);
      Controls.Add(toolBar);
      if (Global.ToolbarsVisible)
      {
        toolBar.Show();
      }
      else
      {
        toolBar.Hide();
      }
    }

    /// <summary>
    /// Row headers show 1-based positions, so the row at index 0 is labelled 1.
    /// </summary>
    private void View_LoadingRow(object sender, DataGridRowEventArgs e)
    {
      e.Row.Header = e.Row.GetIndex() + 1;
    }

    /// <summary>
    /// apps is non-null here only if LoadExcel opened a workbook and no sheet was picked, because
    /// B_Click quits Excel and clears apps.
    /// </summary>
    private void DBTableBox_Disposed(object sender, EventArgs e)
    {
      popupMenu.Dispose();
      toolBar.Dispose();
      if (apps != null)
        apps.Quit();
    }

    /// <summary>
    /// Disposing raises DBTableBox_Disposed, which releases the menu, the tool bar and any open
    /// Excel.
    /// </summary>
    public void Free()
    {
      Global.window.SoftFreeBox(this, 1.2);
      base.Dispose();
    }

    /// <summary>
    /// Right click opens the menu at the pointer in main window coordinates, which
    /// DBTablePopupMenu.Show converts to the box; left click focuses the grid, which runs
    /// view_GotFocus.
    /// </summary>
    private void View_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
    {
      if (e.RightButton == System.Windows.Input.MouseButtonState.Pressed)
      {
        System.Windows.Point p = e.GetPosition(Global.window);
        popupMenu.Show(this, new System.Drawing.Point((int)p.X, (int)p.Y));
      }

      else if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
        if (view.Focusable)
          view.Focus();
    }

    private void view_MouseEnter(object sender, EventArgs e)
    {
      Cursor = System.Windows.Forms.Cursors.Default;
    }

    /// <summary>
    /// Sizes below the minimums are ignored, leaving the last fitted size.
    /// </summary>
    private void DBTableBox_SizeChanged(object sender, EventArgs e)
    {
      if (width >= minWidth && Height >= minHeight)
      {
        host.Height = height - YMargins;
        host.Width = width - XMargins;
        toolBar.Width = host.Width;
      }
    }

    /// <summary>
    /// Clears the active box and removes the focus border.
    /// </summary>
    private void view_LostFocus(object sender, EventArgs e)
    {
      Global.actualDbBox = null;
      HasFocus = false;
      IsBorderLine = false;
      Refresh();
    }

    /// <summary>
    /// Marks this box active and draws its border; InvalidateRequerySuggested makes WPF re-check
    /// which commands can run.
    /// </summary>
    private void view_GotFocus(object sender, EventArgs e)
    {
      Global.actualDbBox = this;
      IsBorderLine = true;
      HasFocus = true;
      Refresh();
      CommandManager.InvalidateRequerySuggested();
    }


    /// <summary>
    /// Held from LoadExcel until a sheet is picked or the box is disposed.
    /// </summary>
    private Microsoft.Office.Interop.Excel.Workbook book = null;
    private Microsoft.Office.Interop.Excel.Application apps = null;
    /// <summary>
    /// True names the columns 1, 2, 3 and reads every used row as data; false takes the names from
    /// row 1 and the data from row 2.
    /// </summary>
    public bool IsColumnCounter = true;


    /// <summary>
    /// Starts Excel, opens the workbook and lists its sheets for the user to pick; no data is read
    /// here. Errors go to the status text.
    /// </summary>
    public void LoadExcel(string name)
    {
      pathName = name;
      fileName = Path.GetFileNameWithoutExtension(name);
      (toolBar as DbTableToolBar).NameBlock.Text = fileName;
      if (tokenName == null)
      {
        tokenName = new TChar[64];
        ListTools.StrToX(fileName, ref tokenName);
      }
      try
      {
        apps = new Microsoft.Office.Interop.Excel.Application();
        book = apps.Workbooks.Open(name);

        Sheets excelSheets = book.Sheets;

        Microsoft.Office.Interop.Excel.Worksheet sheet = ShowSheetMenu(excelSheets);
      }
      catch (Exception ex)
      {
        MainWindow.statusText = ex.Message;
      }
    }

    /// <summary>
    /// Replaces the host's content with one button per sheet, each keeping its sheet; the grid
    /// returns only after a button is clicked.
    /// </summary>
    private Microsoft.Office.Interop.Excel.Worksheet ShowSheetMenu(Sheets excelSheets)
    {
      StackPanel p = new StackPanel();
      host.Child = p;
      p.Background = System.Windows.Media.Brushes.LightGray;
      p.HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch;
      p.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
      p.Orientation = System.Windows.Controls.Orientation.Vertical;
      p.MouseEnter += new System.Windows.Input.MouseEventHandler(Panel_MouseEnter);
      Microsoft.Office.Interop.Excel.Worksheet outSheet = null;

      foreach (object obj in excelSheets)
      {
        WorksheetButton b = new WorksheetButton();
        p.Children.Add(b);
        b.Height = 28;
        b.FontSize = 13;
        b.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
        b.HorizontalContentAlignment = System.Windows.HorizontalAlignment.Left;
        b.Content = "  " + (obj as Microsoft.Office.Interop.Excel.Worksheet).Name;
        b.worksheet = obj as Microsoft.Office.Interop.Excel.Worksheet;
        b.Click += new RoutedEventHandler(B_Click);
      }
      return outSheet;
    }

    private void Panel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
    {
      Cursor = System.Windows.Forms.Cursors.Default;
    }

    /// <summary>
    /// Copies the clicked sheet's used range into table as strings, binds the grid, then closes the
    /// workbook and quits Excel. Excel cell indexes start at 1. A failure leaves Excel open and
    /// shows in the status text.
    /// </summary>
    private void B_Click(object sender, RoutedEventArgs e)
    {
      try
      {
        WorksheetButton b = sender as WorksheetButton;
        Microsoft.Office.Interop.Excel.Worksheet excelWorksheet = b.worksheet;

        Microsoft.Office.Interop.Excel.Range excelRange = excelWorksheet.UsedRange;

        string strCellData = "";
        double douCellData;

        //Обрабатываем столбцы
        for (int i = 1; i <= excelRange.Columns.Count; i++)
        {
          string cell = "";

          if (IsColumnCounter)
            cell = i.ToString();
          else
          {
            if ((excelRange.Cells[1, i] as Microsoft.Office.Interop.Excel.Range).Value2 == null)
            {
              strCellData = " ";
            }
            else
            {
              cell = (excelRange.Cells[1, i] as Microsoft.Office.Interop.Excel.Range).Value2.ToString();
            }
          }
          // Every column holds strings, so numbers and dates appear as the text of their Value2.
          table.Columns.Add(cell, typeof(string));

        }

        // First data row: with names taken from row 1 and a used range of 5 rows, rows 2 to 5
        // become 4 table rows.
        int iCol1 = 1;
        if (IsColumnCounter)
          iCol1 = 1;
        else
          iCol1 = 2;

        //Обрабатываем строки

        for (int iRow = iCol1; iRow <= excelRange.Rows.Count; iRow++)
        {
          List<string> rowValues = new List<string>();
          for (int iCol = 1; iCol <= excelRange.Columns.Count; iCol++)
          {
            // Empty cells become one space. If reading a cell as text throws, its Value2 is read
            // again as a double; a failure there ends the import through the outer catch.
            try
            {
              //Если данные null
              if ((excelRange.Cells[iRow, iCol] as Microsoft.Office.Interop.Excel.Range).Value2 == null)
              {
                strCellData = " ";
              }
              //Если данные не null
              else
              {
                strCellData = (excelRange.Cells[iRow, iCol] as Microsoft.Office.Interop.Excel.Range).Value2.ToString();
              }
              rowValues.Add(strCellData);


            }

            catch (Exception)
            {
              douCellData = (double)(excelRange.Cells[iRow, iCol] as Microsoft.Office.Interop.Excel.Range).Value2;
              rowValues.Add(douCellData.ToString());
            }
          }
          table.Rows.Add(rowValues.ToArray());
        }

        view.ItemsSource = table.DefaultView;
        view.HeadersVisibility = DataGridHeadersVisibility.All;

        // Clearing the fields keeps DBTableBox_Disposed from quitting Excel a second time.
        book.Close();
        apps.Quit();
        book = null;
        apps = null;

        host.Child = view;
      }

      catch (Exception ex)
      {
        MainWindow.statusText = ex.Message;
      }
    }

    /// <summary>
    /// Reads the workbook through the ACE OLE DB provider without starting Excel; HDR=YES makes row
    /// 1 the column names, and the query reads only the sheet named Sheet1. Returns true once the
    /// grid is bound, and false after showing the error.
    /// </summary>
    public bool OpenConnection(string connectionName)
    {
      pathName = connectionName;
      fileName = Path.GetFileNameWithoutExtension(connectionName);
      if (tokenName == null)
      {
        tokenName = new TChar[64];
        ListTools.StrToX(fileName, ref tokenName);
      }

      string connectionString = "Provider=Microsoft.ACE.OLEDB.12.0;" +
          "Data Source=" + connectionName + ";Extended Properties=\"Excel 12.0 Xml;HDR=YES\"";
      try
      {
        Connection = new OleDbConnection(connectionString);
        OleDbDataAdapter oda = new OleDbDataAdapter("select * from [Sheet1$]", Connection);
        DataSet ds = new DataSet();
        // Keeps string comparison in the table independent of regional settings.
        table.Locale = System.Globalization.CultureInfo.InvariantCulture;
        oda.Fill(table);
        view.AutoGenerateColumns = true;
        view.BorderThickness = new System.Windows.Thickness(0);
        view.IsReadOnly = true;
        view.ItemsSource = table.DefaultView;
        return true;
      }
      catch (Exception ex)
      {
        MainWindow.statusText = ex.Message;
      }
      return false;
    }


  }



  /// <summary>
  /// Lets B_Click read the sheet straight from the clicked button.
  /// </summary>
  public class WorksheetButton : System.Windows.Controls.Button
  {
    public Microsoft.Office.Interop.Excel.Worksheet worksheet = null;
    public WorksheetButton()
      : base()
    {
    }
  }


  internal static class Excel
  {
    public static void OpenFile(string fileName)
    {
      DBTableBox box = NewExcelBox();
      if (box == null)
        return;
      box.AddBox();
      box.LoadExcel(fileName);
    }

    /// <summary>
    /// Beeps and returns null while the report page is locked. Otherwise it uses the selection
    /// rectangle, or 220 by 180 at (40, 40) when there is none; the size setters still raise any
    /// value below the minimums.
    /// </summary>
    public static DBTableBox NewExcelBox()
    {
      DBTableBox box = null;
      if (!Global.ReportPageLock)
      {
        System.Drawing.Rectangle rect;
        System.Windows.Forms.Panel panel;
        if (!WindowTools.GetSelection(out rect, out panel))
        {
          rect = new System.Drawing.Rectangle();
          rect.X = 40;
          rect.Y = 40;
          rect.Width = 220;
          rect.Height = 180;
        }
        box = new DBTableBox(rect.X, rect.Y, panel);
        box.width = rect.Width;
        box.height = rect.Height;
        box.Show();
        Global.mainPanel.Refresh();
      }
      else
      {
        Console.Beep();
        return null;
      }
      return box;
    }
  }


}
