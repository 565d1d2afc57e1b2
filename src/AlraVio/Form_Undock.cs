/*
 * Moves a result grid out of its worksheet parent into a separate window, framing it with a
 * column-number strip above and a row-number strip to the left that follow the center panel's
 * scrolling. ShowResult detaches the ResultBox, builds both strips and caps the window size.
 * ResultToWorkSheet puts the box back at its saved position and restores its table axis. Closing
 * the form calls ResultToWorkSheet unless IsPreserve is set, then clears the box's back reference
 * to this form.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace AlraVio
  {
  public class FormUndock : System.Windows.Forms.Form
    {
    private Token token;
    private System.Windows.Forms.Panel panelLeft;
    private System.Windows.Forms.Panel panelTop;
    private System.Windows.Forms.Panel panelCenter;
    private System.ComponentModel.IContainer components = null;

    public FormUndock()
      {
      InitializeComponent();
      FormClosing += new System.Windows.Forms.FormClosingEventHandler(FormUndock_FormClosing);
      // Keeps both number strips aligned with the grid whenever the center panel scrolls.
      panelCenter.Scroll += new System.Windows.Forms.ScrollEventHandler(panelCenter_Scroll);
      this.SizeChanged += new EventHandler(FormUndock_SizeChanged);
      }

    private void FormUndock_SizeChanged(object sender, EventArgs e)
      {
      }

    /// <summary>
    /// Runs the normal setup first, then places the window at screen position X, Y.
    /// </summary>
    public FormUndock(int X, int Y) : this()
      {
      Left = X;
      Top = Y;
      }

    /// <summary>
    /// The horizontal scroll value shifts the top strip sideways and the vertical value shifts the
    /// left strip; scrolling right by 40 pixels sets the top strip's xOffset to -40.
    /// </summary>
    private void panelCenter_Scroll(object sender, ScrollEventArgs e)
      {
      int topOffset = panelCenter.HorizontalScroll.Value;
      int leftOffset = panelCenter.VerticalScroll.Value;
      topCounterRow.xOffset  = -topOffset;
      leftCounterColumn.yOffset  = -leftOffset;
      topCounterRow.Refresh();
      leftCounterColumn.Refresh();
      }

    /// <summary>
    /// When true, closing the form leaves the result box where it is instead of returning it to the
    /// worksheet.
    /// </summary>
    public bool IsPreserve = false;
    private void FormUndock_FormClosing(object sender, FormClosingEventArgs e)
      {
      // resultBox is null before a successful ShowResult and after ResultToWorkSheet, so closing
      // then does nothing. The local copy is needed because ResultToWorkSheet sets resultBox to
      // null before the box's back reference is cleared.
      if (resultBox != null)
        {
        ResultBox rb  =  resultBox;
        if (! IsPreserve) ResultToWorkSheet();
        rb.formUndock  =  null;
        }
      }

    public ResultBox resultBox  =  null;
    private ResultBox topCounterRow  =  null;
    private ResultBox leftCounterColumn  =  null;
    private Label infoLabel  =  null;
    /// <summary>
    /// dockParent, leftOnParent and topOnParent record where the box lived so ResultToWorkSheet can
    /// put it back.
    /// </summary>
    private Control dockParent  =  null;
    private int leftOnParent  =  0;
    private int topOnParent  =  0;
    /// <summary>
    /// Remembers whether the table axis was visible, so it can be shown again on return.
    /// </summary>
    private bool IsAxis  =  false;
    Number   number = null;
    int      maxNumber = 0;

    /// <summary>
    /// Returns false, beeps and sets an error status when the token has no nested list at index 0;
    /// otherwise returns true. token, dockParent and the white background are set before that
    /// check, so they change even on failure.
    /// </summary>
    public bool ShowResult (ResultBox rb)
      {

      token         =  rb.tok;
      dockParent  =  rb.Parent;
      rb.BackColor = System.Drawing.Color.White;
      
      // Strips and label from an earlier call are disposed before new ones are built.
      if (topCounterRow != null)
        {
        this.Controls.Remove(topCounterRow);
        topCounterRow.Dispose();
        topCounterRow = null;
        }
      if (leftCounterColumn != null)
        {
        this.Controls.Remove(leftCounterColumn);
        leftCounterColumn.Dispose();
        leftCounterColumn = null;
        }
      if (infoLabel != null)
        {
        this.Controls.Remove(infoLabel);
        infoLabel.Dispose();
        infoLabel = null;
        }

      if (token.list == null || token.list[0].list == null)
        {
        MainWindow.statusText  =  "Error: " + Error.t[264];
        System.Console.Beep();
        return(false);
        }

      // One scroll-arrow click moves by exactly one row or one column.
      panelCenter.VerticalScroll.SmallChange  =  rb.RowHeight;
      panelCenter.HorizontalScroll.SmallChange  =  rb.ColWidth;

      resultBox = rb;
      resultBox.movingEnabled = false;
      resultBox.canMove = false;
      resultBox.moveMode = false;
      resultBox.sizeMode = false;

      // Scrolling is reset to zero so the negative offsets given to the box and the strips below
      // all start at the origin.
      panelCenter.HorizontalScroll.Value  =  0;
      panelCenter.VerticalScroll.Value  =  0;

      number = rb.tok;
      maxNumber  =  number.list.Length - 1;

      IsAxis  =  rb.TableAxisVisible;
      // The axis is hidden and the table rewritten while undocked.
      if (IsAxis)
        {
        rb.TableAxisVisible  =  false;
        new Display().WriteTable(rb, rb.tok);
        Global.actualResultBox  =  rb;
        }

      token = rb.tok;
      rb.tok.formUndock  =  this;
      rb.Parent.Controls.Remove(rb);

      panelCenter.Controls.Add(rb);
      leftOnParent  =  rb.left;
      topOnParent  =  rb.top;
      rb.Left  =  - panelCenter.HorizontalScroll.Value;
      rb.Top  =  - panelCenter.VerticalScroll.Value;

      panelTop.Height  =  rb.RowHeight + Global.margin;

      Text  =  "";
      Show();

      Display display = new Display();

      if (topCounterRow != null) panelTop.Controls.Remove(topCounterRow);
      // The top strip is a single-row grid with the same column count as the result, holding
      // 1-based column indices.
      topCounterRow  =  new AlraVio.ResultBox(1);
      topCounterRow.textGrid.textCell = new TChar[rb.textGrid.colCount, 1];
      topCounterRow.textGrid.rootInfo = new RootInfo[rb.textGrid.colCount, 1];
      topCounterRow.textGrid.usedCol = rb.textGrid.usedCol;
      topCounterRow.textGrid.usedRow = 0;
      topCounterRow.textGrid.colCount = rb.textGrid.colCount;
      topCounterRow.textGrid.rowCount = 1;
      topCounterRow.top  =  0;
      topCounterRow.left  =  - panelCenter.HorizontalScroll.Value;
      topCounterRow.gridEnabled  =  false;
      panelTop.Controls.Add(topCounterRow);
      topCounterRow.textGrid.actRow = 0;
      topCounterRow.ForeColor  =  Mode.UserColor;
      Number columnNumber;
      // For a nested list, each header goes at the column of that column's first element and is
      // written with WriteFixCells. For a flat list, each item's own column is used and the header
      // is written with FastWriteGridString.
      if (rb.tok.list[0].list != null)
        {
        for (int j = 0; j < rb.tok.list.Length; j++)
          {
          columnNumber  =  rb.tok.list[j].list[0];
          topCounterRow.textGrid.actCol  =  columnNumber.col;
          WriteFixCells(topCounterRow.textGrid, (j + 1).ToString());
          }
        }
      else
        {
        for (int j = 0; j < rb.tok.list.Length; j++)
          {
          columnNumber  =  rb.tok.list[j];
          topCounterRow.textGrid.actCol  =  columnNumber.col;
          display.FastWriteGridString(topCounterRow.textGrid, (j + 1).ToString());
          }
        }
      topCounterRow.SetUsedSize();
      topCounterRow.movingEnabled = false;
      topCounterRow.BackColor = Color.LightGray;

      // One row more than the result, so numbering starts at row 1. The width is the digit count
      // plus one: 120 result rows give rowCount 121 and colCount 4.
      int rowCount  =  rb.textGrid.rowCount + 1;
      int colCount  =  rowCount.ToString().Length + 1;

      if (leftCounterColumn != null) panelLeft.Controls.Remove(leftCounterColumn);
      leftCounterColumn  =  new AlraVio.ResultBox(1);
      leftCounterColumn.textGrid.textCell = new TChar[colCount, rowCount];
      leftCounterColumn.textGrid.rootInfo = new RootInfo[colCount, rowCount];
      leftCounterColumn.textGrid.usedCol = colCount - 1;
      leftCounterColumn.textGrid.usedRow = rowCount - 1;
      leftCounterColumn.textGrid.colCount = colCount;
      leftCounterColumn.textGrid.rowCount = rowCount;
      leftCounterColumn.gridEnabled  =  false;
      leftCounterColumn.top  =  - panelCenter.VerticalScroll.Value;
      leftCounterColumn.left  =  0;
      panelLeft.Controls.Add(leftCounterColumn);
      leftCounterColumn.textGrid.actCol  =  0;
      for (int i = 1; i < rowCount; i++)
        {
        leftCounterColumn.textGrid.actRow  =  i;
        // Right-aligns each number, leaving the last column blank: with colCount 4, row 7 starts
        // at column 2 and row 120 at column 0.
        leftCounterColumn.textGrid.actCol  =  colCount - (i.ToString().Length) - 1;
        WriteFixCells(leftCounterColumn.textGrid, i.ToString());
        }
      leftCounterColumn.SetUsedSize();
      leftCounterColumn.movingEnabled = false;
      leftCounterColumn.BackColor    =  Color.LightGray;
      panelLeft.Width  =  leftCounterColumn.Width;

      // Window border size plus strip size plus 15 spare pixels. The maximum size is set so the
      // window cannot grow past the whole grid.
      int sizeX     =  Width - ClientRectangle.Width + panelLeft.Width + 15;
      int sizeY     =  Height - ClientRectangle.Height + panelTop.Height + 15;
      MaximumSize   =  new Size(rb.Width + sizeX, rb.Height + sizeY);
      return(true);
      }


    /// <summary>
    /// The whole string is skipped if it would run past highCol. A character is written only when
    /// the cell at actCol is empty in both textCell and rootInfo, and actCol advances only after a
    /// write.
    /// </summary>
    public void WriteFixCells(TextGrid tg, string s)
      {
      int lenString  =  s.Length;
      if (tg.actCol + lenString > tg.highCol) return;
      for (int i = 0; i < lenString; i++)
        {
        if (tg.textCell[tg.actCol, tg.actRow].long64  ==  0 && tg.rootInfo[tg.actCol, tg.actRow].long64  ==  0)
          {
          tg.textCell[tg.actCol, tg.actRow].dblChar  =  s[i];
          tg.actCol++;
          }
        }
      }


    /// <summary>
    /// Reverses ShowResult by restoring the parent, the position, movement and the table axis.
    /// </summary>
    public void ResultToWorkSheet()
      {
      if (resultBox != null)
        {
        this.Controls.Remove(resultBox);
        dockParent.Controls.Add(resultBox);
        resultBox.left  =  leftOnParent;
        resultBox.top   =  topOnParent;
        resultBox.movingEnabled  =  true;
        if (IsAxis)
          {
          resultBox.TableAxisVisible  =  true;
          new Display().WriteTable(resultBox, resultBox.tok);
          Global.actualResultBox  =  resultBox;
          }

        if (token != null)
          {
          token.formUndock  =  null;
          }
        // Clearing resultBox makes a repeated call, or a later close, do nothing.
        resultBox  =  null;
        }
      }

    protected override void Dispose(bool disposing)
      {
      if (disposing && components != null)
        {
        components.Dispose();
        }
      base.Dispose(disposing);
      }

    #region Component Designer generated code
    void InitializeComponent()
      {
      this.panelLeft = new System.Windows.Forms.Panel();
      this.panelTop = new System.Windows.Forms.Panel();
      this.panelCenter = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      // 
      // panelLeft
      // 
      this.panelLeft.Dock = System.Windows.Forms.DockStyle.Left;
      this.panelLeft.Location = new System.Drawing.Point(0, 0);
      this.panelLeft.Name = "panelLeft";
      this.panelLeft.Size = new System.Drawing.Size(35, 330);
      this.panelLeft.TabIndex = 0;
      // 
      // panelTop
      // 
      this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.panelTop.Location = new System.Drawing.Point(35, 0);
      this.panelTop.Margin = new System.Windows.Forms.Padding(0);
      this.panelTop.Name = "panelTop";
      this.panelTop.Size = new System.Drawing.Size(517, 34);
      this.panelTop.TabIndex = 1;
      // 
      // panelCenter
      // 
      this.panelCenter.AutoScroll = true;
      this.panelCenter.BackColor = System.Drawing.Color.White;
      this.panelCenter.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelCenter.Location = new System.Drawing.Point(35, 34);
      this.panelCenter.Name = "panelCenter";
      this.panelCenter.Size = new System.Drawing.Size(517, 296);
      this.panelCenter.TabIndex = 2;
      // 
      // FormUndock
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(552, 330);
      this.Controls.Add(this.panelCenter);
      this.Controls.Add(this.panelTop);
      this.Controls.Add(this.panelLeft);
      this.Name = "FormUndock";
      this.Text = "Form2";
      this.ResumeLayout(false);

      }
    #endregion
  }


  /// <summary>
  /// Holds inclusive bounds. For example, left 2 and right 5 give width 4, and so do left 5 and
  /// right 2.
  /// </summary>
  public struct Rect
    {
    public int left;
    public int top;
    public int right;
    public int bottom;
    public int width
      {
      get
        {
        return(Math.Abs(right - left) + 1);
        }
      }
    public int height
      {
      get
        {
        return(Math.Abs(bottom - top) + 1);
        }
      }
    }
}
