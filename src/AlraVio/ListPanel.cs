/*
 * A titled two-column list: a header holds the title and a splitter whose two halves label the
 * Name and Value columns, and a ColumnListBox below shows the rows. Moving the splitter sets the x
 * position where values are drawn. Clicking a list-typed row expands or collapses its elements
 * inline. nfListHead marks an expanded row, and nfListItem with a depth in watch marks its element
 * rows. Clear removes both flags, so rows that are shown again start collapsed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace AlraVio
{
    public class ListPanel:Panel
    {

        TitlePanel leftPanel;
        TitlePanel rightPanel;
        Panel topPanel;
        TitlePanel titlePanel;
        SplitContainer splitter;
        Label leftTitle;
        Label rightTitle;
        Label topTitle;
        /// <summary>
        /// Index of the last row added through Add, -1 when the list is empty. Rows inserted or
        /// removed by expanding or collapsing don't change it.
        /// </summary>
        int highRow;
        int valTab;
        int rowHeight;
        public ColumnListBox listBox;

        public ListPanel(int colWidth)
        {
            rowHeight = 20;
            highRow = -1;

            this.BorderStyle = BorderStyle.None;

            topPanel = new Panel();
            Controls.Add(topPanel);
            
            // Two header rows of rowHeight: the title on top and the column labels below, plus 2
            // pixels.
            topPanel.Height = 2*rowHeight+2;
            topPanel.Dock = DockStyle.Top;
            topPanel.BorderStyle = BorderStyle.None;
            topPanel.BackColor = Global.panelBackColor;

            titlePanel = new TitlePanel();
            topPanel.Controls.Add(titlePanel);
            titlePanel.Height = rowHeight;
            titlePanel.Dock = DockStyle.Top;
            titlePanel.BorderStyle = BorderStyle.None;
           

            topTitle = new Label();
            titlePanel.Controls.Add(topTitle);
            topTitle.Height = rowHeight-2;
            topTitle.ForeColor = Color.Black;
            topTitle.Dock = DockStyle.None;
            topTitle.Text = "List Title";
            topTitle.Left=4;
            topTitle.Top=1;

            splitter = new SplitContainer();
            topPanel.Controls.Add(splitter);
            splitter.Dock = DockStyle.Bottom;
            splitter.Width = 2;
            splitter.Height = 22;
            splitter.SplitterMoving += new SplitterCancelEventHandler(this.splitter_SplitterMoving);
            splitter.BorderStyle = BorderStyle.None;
            splitter.ForeColor = Color.Black;
            splitter.BackColor = Color.Gray;



            leftPanel = new TitlePanel();
            splitter.Panel1.Controls.Add(leftPanel);
            leftPanel.Dock = DockStyle.Fill;
            leftPanel.BorderStyle = BorderStyle.None;
            leftPanel.BackColor = Global.panelBackColor;



            rightPanel = new TitlePanel();
            splitter.Panel2.Controls.Add(rightPanel);
            rightPanel.Dock = DockStyle.Fill;
            rightPanel.BorderStyle = BorderStyle.None;
            rightPanel.BackColor = Global.panelBackColor;
            

            leftTitle = new Label();
            leftPanel.Controls.Add(leftTitle);
            leftTitle.AutoSize = true;
            leftTitle.Height = 16;
            leftTitle.Dock = DockStyle.None;
            leftTitle.Text = "Name";
            leftTitle.Left = 4;
            leftTitle.Top = 2;
            topTitle.ForeColor = Color.Black;

            rightTitle = new Label();
            rightPanel.Controls.Add(rightTitle);
            rightTitle.AutoSize = true;
            rightTitle.Height = 16;
            rightTitle.Dock = DockStyle.None;
            rightTitle.Text = "Value";
            rightTitle.Left = 4;
            rightTitle.Top = 2;
            topTitle.ForeColor = Color.Black;

            listBox = new ColumnListBox();
            this.Controls.Add(listBox);
            listBox.Dock = DockStyle.Fill;
            // OwnerDrawFixed makes the list box raise DrawItem, which ColumnListBox handles.
            listBox.DrawMode = DrawMode.OwnerDrawFixed;
            listBox.BorderStyle = BorderStyle.None;
            listBox.Click += new System.EventHandler(this.listBox_Click);

            // The value column starts where the header splitter divides Name from Value.
            valueTab = splitter.SplitterDistance;
  
        }

        public int valueTab
        {
            get
            {
                return valTab;
            }
            set
            {
                valTab = value;
                listBox.tabPosition = value; 
            }
        }

        public int rowCount
        {
            get
            {
                return listBox.Items.Count;
            }
        }

        public void SetListTitle(string s)
        {
            topTitle.Text = s;
        }

        public void SetLeftTitle(string s)
        {
            leftTitle.Text = s;
        }
        public void SetRightTitle(string s)
        {
            rightTitle.Text = s;
        }

        /// <summary>
        /// Toggles the clicked row when it holds a list. A collapse removes the element rows below
        /// it. An expand inserts the list's elements right below it and marks them.
        /// </summary>
        void listBox_Click(object sender, EventArgs e)
        {
            int idx,i;
            Number n;
            string s;
            int dep;

            idx = listBox.SelectedIndex;
            if (idx < 0)
                return;

            n = listBox.Items[idx] as Number;

            if ((n.typeFlag & NumTypeFlagSet.List) != 0)
            {
                if ((n.options & NumberOptionsFlagSet.nfListHead) != 0)
                {
                    i = idx + 1;
                    // Removal stops at the first row that is not a list element or, for a
                    // non-trace head, at the first row whose depth is not greater than the head's.
                    // For example, a head at depth 1 removes rows at depth 2 and 3 and stops at
                    // the next row at depth 1. Under a trace head, every following element row is
                    // removed.
                    while (i < listBox.Items.Count && (((Number)listBox.Items[i]).options & NumberOptionsFlagSet.nfListItem) != 0
                        && ((n.options & NumberOptionsFlagSet.nfTrace) != 0 || ((Number)listBox.Items[i]).watch > n.watch))
                    {
                        listBox.Items.RemoveAt(i);
                    }

                    n.options = n.options & ~NumberOptionsFlagSet.nfListHead;
                }
                else
                {
                    n.options = n.options | NumberOptionsFlagSet.nfListHead;

                    // A trace row's watch holds its row index, not a depth, so its elements start
                    // at depth 1. Other elements are placed one level below their head.
                    if ((n.options & NumberOptionsFlagSet.nfTrace) != 0)
                    {
                        dep = 1;
                    }
                    else
                    {
                        dep = n.watch + 1;
                    }

                    for (i = 0; i < n.list.Length; ++i)
                    {
                        s = i.ToString(); ;
                        s = " [" + s + "]";
                        // Elements go directly after the head in list order, shifting the rows
                        // below it down.
                        listBox.Items.Insert(idx + 1 + i,  n.list[i]);
                        n.list[i].watch = dep;
                        n.list[i].options = n.list[i].options | NumberOptionsFlagSet.nfListItem;
                    }
                }
            }
        }

        private void splitter_SplitterMoving(object sender, System.Windows.Forms.SplitterCancelEventArgs e)
        {
            // The splitter's x position becomes the value column, and a repaint redraws every row
            // with it.
            valueTab = e.SplitX;
            listBox.Refresh();
        }

        
        /// <summary>
        /// Returns the new row's index, assuming only Add and Clear have changed the list since the
        /// last Clear.
        /// </summary>
        public int Add(object obj)
        {
            highRow++;

            listBox.Items.Add((Token)obj);
            return highRow;
        }

        public void Clear()
        {
            // Tokens outlive the panel, so their list flags are cleared here to keep them from
            // showing as expanded or indented when they are added again.
            for (int i = 0; i < listBox.Items.Count; ++i)
            {
                Token n = (Token)listBox.Items[i];
                n.options = n.options & ~NumberOptionsFlagSet.nfListHead;
                n = (Token)listBox.Items[i];
                n.options = n.options & ~NumberOptionsFlagSet.nfListItem;
            }
            listBox.Items.Clear();
            highRow = -1;
        }

    }
}
