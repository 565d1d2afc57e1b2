/*
 * Provides the base panel for every box placed on the main page: it keeps each box in a global
 * doubly linked list, lets the user move, resize, dock and link boxes with the mouse, and paints
 * frames and handles. The mouse handlers share state and run in a fixed cycle. A hover in
 * Box_MouseMove sorts the pointer into a zone (boxCursor) and sets canMove or canSize.
 * Box_MouseDown turns these into moveMode or sizeMode. Later Box_MouseMove calls drag the box by
 * incremental deltas, and Box_MouseUp snaps, docks, clamps and stores an undo step. Right-button
 * drags with Ctrl or Shift draw a reference line through PrintTools.SelectionRect and
 * Global.mainForm.IsDrawLineMode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;

namespace AlraVio
{
    /// <summary>
    /// Geometry is kept twice. The WinForms Left/Top/Width/Height hold it, and _rectangle holds it
    /// in the parent's coordinates for hit tests. The lowercase left/top/width/height properties
    /// keep both in step, and gridLocation follows the position while the box sits inside a
    /// MathBox.
    /// </summary>
    public class Box : Panel
    {
        /// <summary>
        /// next and prev link the box into the list headed by Global.boxList; AddBox and FreeBox
        /// maintain both directions.
        /// </summary>
        public Box next;
        public Box prev;
        public Panel mainPanel;
        public MathList mathList;        
        public BoxType boxType = 0;
        public Control homeParent = null;
        public DrawList drawList = new DrawList();
        public Graphics graph;
        public string spaceName = "";
        public int referenceNumber = 0;
        /// <summary>
        /// Width of the edge band, in pixels, in which CursorMode reports a move or corner-resize
        /// zone; sizeMargin sets the corner depth and the height of the toolbar tab strip.
        /// </summary>
        public const int moveMargin = 8;
        public const int sizeMargin = 8;
        /// <summary>
        /// Width of the clickable toolbar tab. It starts 32 pixels from the left edge, so with 24
        /// the tab spans x = 32 to 56, both in CursorMode and in OnPaint.
        /// </summary>
        public const int showMargin = 24;
        public bool referenceFrame;
        public Pen pen = new Pen(Color.Black);
        public int globalId = 0;
        public bool HoldPreudoFocus = false;

        /// <summary>
        /// The zone found by the last hover classification. The resize switch in Box_MouseMove
        /// reads it to choose which edges move, and Box_MouseUp reads it to decide whether a click
        /// on the tab shows the toolbar.
        /// </summary>
        private BoxCursor boxCursor = BoxCursor.bcDefault;

        [System.ComponentModel.DefaultValue("")]
        public string fileName
        {
            get; set;
          }
        public bool IsDocked
        {
            get; set;
        }
        [System.ComponentModel.DefaultValue(false)]
        protected bool HasFocus
        {
            get; set;
        }
        /// <summary>
        /// When set to false, removes every draw-list item named "error frame" or "error cell", so
        /// a hidden error frame is not painted again; setting true only stores the flag.
        /// </summary>
        public bool IsErrorFrameVisibel
        {
            get
            {
                return _errorFrameVisible;
            }
            set
            {
                _errorFrameVisible = value;
                if (!value)
                {
                    DisableDrawItem("error frame");
                    DisableDrawItem("error cell");
                }
            }
        }
        public bool IsBorderLine
        {
            get; set;
        }
        /// <summary>
        /// The setter derives borderWidth: 0 for None, 1 for Finder and Permanent; any other value,
        /// such as Custom, leaves borderWidth unchanged.
        /// </summary>
        public BorderType solidBorder
        {
            get
            {
                return _solidBorder;
            }
            set
            {
                _solidBorder = value;
                switch (value)
                {
                    case BorderType.None:
                        borderWidth = 0;
                        break;
                    case BorderType.Finder:
                    case BorderType.Permanent:
                        borderWidth = 1;
                        break;
                }
            }
        }
        public System.Windows.Forms.Integration.ElementHost toolBar = null;
        public bool IsToolBoxVisible = false;
        public bool ToolBoxEnabled = Global.ToolbarsVisible;
        bool replaceLock = false;

        /// <summary>
        /// Sums the global left and right margins plus 3 pixels; YMargins does the same vertically
        /// and includes the toolbar height through TopMargin.
        /// </summary>
        public int XMargins
        {
            get
            {
                return Global.marginLeft + Global.marginRight + 3;
            }
        }
        public int YMargins
        {
            get
            {
                return TopMargin + Global.marginBottom + 1;
            }
        }
        /// <summary>
        /// When the box toolbar is shown, the top margin grows by Global.toolBoxHeight, so content
        /// placed below TopMargin moves down with it.
        /// </summary>
        public int TopMargin
        {
            get { if (this.IsToolBoxVisible) { return Global.marginTop + Global.toolBoxHeight; } else return Global.marginTop; }
        }

        public Rectangle rectangle
        {
            get { return _rectangle; }
        }
        /// <summary>
        /// The setter updates the control position, the cached _rectangle and gridLocation
        /// together; writing Left or Location directly skips the last two.
        /// </summary>
        public virtual int left
        {
            get
            {
                return this.Left;
            }
            set
            {
                this.Left = value;
                _rectangle.X = value;
                InitGridPosition(value, this.top);
            }
        }
        public virtual int top
        {
            get
            {
                return this.Top;
            }
            set
            {
                this.Top = value;
                _rectangle.Y = value;
                InitGridPosition(this.left, value);
            }
        }

        /// <summary>
        /// Converts the position to scrolled-content coordinates. AutoScrollPosition is negative
        /// when scrolled, so Left 50 with the panel scrolled 100 pixels down-right gives 50 -
        /// (-100) = 150.
        /// </summary>
        public int absolutX 
        {
            get
            {
                return this.Left - mainPanel.AutoScrollPosition.X;
            }
        }
        public int absolutY
        {
            get
            {
                return this.Top - mainPanel.AutoScrollPosition.Y;
            }
        }

        /// <summary>
        /// canMove and canSize come from hovering; moveMode and sizeMode are set on a left press
        /// when the matching can-flag is true, and all four are cleared on mouse up.
        /// </summary>
        public bool canMove = false, moveMode = false, canSize = false, sizeMode = false;

        public bool resizeEnabled = true;
        public bool movingEnabled = true;

        protected bool drawLineMode = false;

        private Region region = new Region();
        private Point oldPosition, newPosition;       

        private bool _errorFrameVisible = false;

        public int moveStartX = 0;
        public int moveStartY = 0; //Needed to draw if while moving

        public bool IsCursorVisible = true;

        /// <summary>
        /// Cached bounds in the parent's coordinates; CheckHit and HitMathPosition build their
        /// regions from it.
        /// </summary>
        protected Rectangle _rectangle;
        public PointF gridLocation = new PointF(0f, 0f);
        /// <summary>
        /// Lower limits applied while resizing with the mouse; a MathBox also adds its ColWidth to
        /// the width limit during the drag.
        /// </summary>
        public int minWidth = 3 * Global.margin;
        public int minHeight = 3 * Global.margin;
        /// <summary>
        /// Upper width limit for mouse resizing; 0 means no limit, because the clamp runs only when
        /// the value is positive.
        /// </summary>
        public int maxWidth = 0;

        /// <summary>
        /// The setter clamps the control's Width to minWidth but stores the unclamped value in
        /// _rectangle, and the getter returns the stored value, so width can read smaller than the
        /// visible Width.
        /// </summary>
        public virtual int width
        {
            get
            {
                return this._rectangle.Width;
            }
            set
            {
                this.Width = Math.Max(value, this.minWidth);
                this._rectangle.Width = value;
            }
        }

        public virtual int height
        {
            get
            {
                return this._rectangle.Height;
            }
            set
            {
                this.Height = Math.Max(value, this.minHeight);
                this._rectangle.Height = value;
            }
        }

        protected System.Windows.Forms.Integration.ElementHost toolBarHost;

        protected BorderType _solidBorder = BorderType.None;
        public int borderWidth = 0;

        public bool IsTransparent = false;

        public Box() : this(Global.mainPanel)
        {
        }
        /// <summary>
        /// The box is added to the parent's controls before InitGridPosition, so Parent is already
        /// set when the grid position is computed. mainPanel is always Global.mainPanel, whatever
        /// parent is passed. The constructor does not link the box into Global.boxList; that needs
        /// a separate AddBox call.
        /// </summary>
        public Box(Panel parent)
        {
            mainPanel = Global.mainPanel;
            parent.Controls.Add(this);                
            this.homeParent = parent;
            this.InitGridPosition(this.left, this.top);

            MouseUp += new MouseEventHandler(Box_MouseUp);
            MouseDown += new MouseEventHandler(Box_MouseDown);
            MouseMove += new MouseEventHandler(Box_MouseMove);
            MouseClick += new MouseEventHandler(Box_MouseClick);
            // A Graphics object for the window is kept in graph for drawing outside OnPaint;
            // FreeBox disposes it.
            graph = this.CreateGraphics();
            graph.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Default;
            graph.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            // Double buffering together with AllPaintingInWmPaint and UserPaint lets OnPaint draw
            // the whole box without flicker from a separate background erase.
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);

            this.BackColor = Mode.BoxBackColor;
        }

        /// <summary>
        /// Pushes the box onto the front of the global list: the old head gets this box as prev,
        /// and the box becomes the new head. globalId copies the current Global.idCounter; the
        /// counter is not advanced here.
        /// </summary>
        public void AddBox()
        {
            if (Global.boxList != null)
            {
                Global.boxList.prev = this;
                this.next = Global.boxList;
            }
            Global.boxList = this;
            this.globalId = Global.idCounter;
        }
        /// <summary>
        /// Unlinks the box from the global list; a box with no prev is the head, so the head
        /// pointer moves to its successor. The box is then hidden and removed from the main panel,
        /// an undocked result window is closed, focus moves to the main panel, child boxes are
        /// freed, and the Graphics and control are disposed.
        /// </summary>
        public void FreeBox()
        {
            if (this.next != null)
            {
                this.next.prev = this.prev;
            }

            if (this.prev != null)
            {
                this.prev.next = this.next;
            }
            else 
            {
                Global.boxList = this.next;
            }
            this.Hide();
            Global.mainPanel.Controls.Remove(this);
            if (this.boxType == global::AlraVio.BoxType.btResult)
            {
                if (((ResultBox)this).formUndock != null)
                {
                    ((ResultBox)this).formUndock.Close();
                }
            }
            if (Global.mainPanel.CanFocus)
            {
                Global.mainPanel.Focus();
            }
            this.FreeChilds();
            if (graph != null)
                graph.Dispose();
            base.Dispose();            
        }

        /// <summary>
        /// Walks the global list and frees every box whose Parent is this box, such as boxes docked
        /// into a MathBox; each child's own FreeBox unlinks it and frees its children in turn.
        /// </summary>
        void FreeChilds()
        {
            for (Box box = Global.boxList; box != null; box = box.next)
            {
                if (this == box.Parent)
                {
                    this.Controls.Remove(box);
                    box.FreeBox();
                }
            }
        }

        public Box nextBox
        {
            get { return next; }
        }
        /// <summary>
        /// Shifts the control by x pixels but never past the parent's left edge; it writes Left
        /// directly, so _rectangle and gridLocation stay as they were. MoveY does the same
        /// vertically.
        /// </summary>
        public void MoveX(int x)
        {
            this.Left = Math.Max(this.Left + x, 0);
        }
        public void MoveY(int y)
        {
            this.Top = Math.Max(this.Top + y, 0);
        }
        /// <summary>
        /// drawList is a head node created with the box, so the list is never empty. New nodes are
        /// appended after walking to the tail, and real items always follow the head.
        /// </summary>
        private DrawList NewDrawListNode()
        {
            DrawList newl = new DrawList();
            DrawList drawl = this.drawList;
            while (drawl.next != null)
            {
                drawl = drawl.next;
            }
            drawl.next = newl;
            newl.prev = drawl;
            return newl;
        }

        /// <summary>
        /// Appends a node carrying the sign, rectangle, pen and name; the name is the key
        /// DisableDrawItem uses to remove it later.
        /// </summary>
        public DrawList AddDrawItem(DrawSign ds, Rectangle rect, Pen pen, String name)
        {
            DrawList newl = this.NewDrawListNode();
            newl.drawSign = ds;
            newl.rect = rect;
            newl.pen = pen;
            newl.name = name;
            newl.cnt = 1;
            return newl;
        }
        /// <summary>
        /// Removes every node whose name matches, starting after the head node, which is never
        /// tested. drawl1 trails as the last kept node, so consecutive matches are all skipped;
        /// only next links are rewired.
        /// </summary>
        public void DisableDrawItem(String name)
        {
            DrawList drawl1 = drawList;
            DrawList drawl2 = drawList.next;
            while (drawl2 != null)
            {
                DrawList drawl3 = drawl2.next;
                if (drawl2.name == name)
                {
                    drawl1.next = drawl3;
                    drawl2.next = null;
                }
                else
                {
                    drawl1 = drawl2;
                }
                drawl2 = drawl3;
            }
        }

        /// <summary>
        /// Converts a mouse position from the box's own coordinates to the parent's by adding the
        /// box's Left/Top. Drag deltas are taken in parent coordinates because the box moves under
        /// the pointer; in box coordinates the pointer would seem to stay still. A sender that is
        /// not a Box leaves p unchanged.
        /// </summary>
        void GetCursorPos(object sender, MouseEventArgs e, ref Point p)
        {

            if (sender as Box != null)
            {
                p.X = e.X + (sender as Box).Left;
                p.Y = e.Y + (sender as Box).Top;
            }
        }

        protected void Box_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// A left press starts a move or a resize only if the last hover set canMove or canSize,
        /// the page is not locked, and, for a MathBox, Global.MathBoxMoveEnabled is set.
        /// oldPosition is the base for the incremental deltas in Box_MouseMove.
        /// </summary>
        public void Box_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                if (Global.IsPageLocked)
                    return;
                if (movingEnabled)
                {
                    if (this is MathBox)
                    {
                        if (Global.MathBoxMoveEnabled == false)
                            return;
                    }

                    if (canMove)
                    {
                        this.moveMode = true;
                        this.GetCursorPos(sender, e, ref oldPosition);
                        (sender as Control).Cursor = Cursors.SizeAll;
                        this.moveStartX = this.left;
                        this.moveStartY = this.top;
                    }
                    if (canSize)
                    {
                        this.sizeMode = true;
                        this.GetCursorPos(sender, e, ref oldPosition);
                    }
                }
            }
            else
                if (e.Button == MouseButtons.Right)
                {
                    // A right press with Ctrl or Shift held enters line-drawing mode and starts a
                    // zero-size selection rectangle at the press point in parent coordinates;
                    // Box_MouseMove stretches it and Box_MouseUp ends it.
                    if ((System.Windows.Input.Keyboard.Modifiers & (System.Windows.Input.ModifierKeys.Control | System.Windows.Input.ModifierKeys.Shift)) != 0)
                    {
                        Global.mainForm.IsDrawLineMode = true;
                        PrintTools.SelectionRect = new Rectangle(e.X + this.left, e.Y + this.top, 0, 0);
                    }
                }
        }
        /// <summary>
        /// Finishes whatever the press started, then always clears the mode flags and stores an
        /// undo snapshot of the page, even for plain clicks.
        /// </summary>
        public void Box_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.moveMode)
            {
                // Keeps at least 32 pixels reachable. With width 100 and Left -90 the right edge
                // is at 10, so left becomes 32 - 100 = -68 and the right edge sits at 32. The same
                // is done for the bottom edge.
                if (this.width + this.Left < 32)
                {
                    this.left = 32 - this.width;
                }
                if (this.Height + this.Top < 32)
                {
                    this.top = 32 - this.Height;
                }
                // Docking uses the final position; after it a MathBox snaps to the raster, while
                // other boxes only recompute gridLocation, because the drag moved them through
                // Location and skipped the left/top setters.
                DockToMathBox(left, top);
                if (this is MathBox)
                {
                    SetRasterPosition(left, top);
                }
                else
                {
                    this.InitGridPosition(this.left, this.top);
                }
                Tools.RefreshScrollBars();
            }
            else
                if (this.sizeMode)
                {
                    if (this.boxType == BoxType.Math)
                    {
                        this.ResizeMathGrid();
                    }
                    this.Refresh();
                }
            this.canMove = false;
            this.moveMode = false;
            this.sizeMode = false;

            // Line-drawing mode is resolved on release over the box where the drag began;
            // DrawReferenceLine also clears the mode.
            if (Global.mainForm.IsDrawLineMode)
            {
                this.DrawReferenceLine(e);
            }

            // A release on the toolbar tab opens the box toolbar, but only when the version flags
            // include ShowToolBars.
            if (boxCursor == BoxCursor.bcHand)
            {
                if ((Global.versionCtrl & VersionsControl.ShowToolBars) != 0) 
                {
                    Global.window.ShowBoxToolBar(this);
                }
            }
            Undo.StorePage();
        }

        /// <summary>
        /// Clears line-drawing mode, then, only for a right-button release while a math box is
        /// selected, links the box found under the release point to the selected name in that math
        /// box. The release point is turned into parent coordinates, and the first match wins in
        /// the order label, chart, slider.
        /// </summary>
        private void DrawReferenceLine(MouseEventArgs e)
        {
            Global.mainForm.IsDrawLineMode = false;
            if (e.Button == MouseButtons.Right)
            {
                if (Global.IsMathBoxSelected)
                {
                    MathBox m = Global.actualMathBox;
                    LabelBox lb = Tools.GetLabelBoxOnPosition(e.X + this.Left, e.Y + this.Top);
                    if (lb != null)
                    {
                        // Label target: the selected name is copied into the label as its
                        // reference; its display text and symbol flag come from the text overload
                        // of GetSelectedName and are written to the label.
                        TChar[] name = new TChar[64];
                        if (m.textGrid.GetSelectedName(ref name))
                        {
                            lb.reference = name;
                            lb.infoText = false;
                            string text = "";
                            bool symbol;
                            m.textGrid.GetSelectedName(ref text, out symbol);
                            lb.referenceText = text;
                            lb.symbol = symbol;
                            DisplayTools.WriteTextToLabel(lb, lb.referenceText, lb.symbol);
                        }
                    }
                    else
                    {
                        ChartBox cb = Tools.GetChartBoxOnPosition(e.X + this.Left, e.Y + this.Top);
                        if (cb != null)
                        {
                            // Chart target with Ctrl held: the selected name becomes the x-axis
                            // name and the math box its source; with nothing selected, the x-axis
                            // link is reset to an empty 64-element name and null references.
                            if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftCtrl) |
                                System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
                            {
                                TChar[] name = new TChar[64];
                                if (m.textGrid.GetSelectedName(ref name))
                                {
                                    name.CopyTo(cb.xAxisName, 0);
                                    cb.xAxisReferenzBox = m;
                                }
                                else
                                {
                                    cb.xAxisName = new TChar[64];
                                    cb.xAxisReferenzBox = null;
                                    cb.xAxisToken = null;
                                }
                            }
                            else
                            {
                                // Chart target with Shift held: the selected name becomes the
                                // chart's reference text and title; with nothing selected, the
                                // reference is reset to an empty 64-element name and the title is
                                // rewritten from it.
                                if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) |
                                    System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift))
                                {
                                    int x = e.X + m.left - cb.left;
                                    int y = e.Y + m.top - cb.top;
                                    double y0 = cb.chart.ChartAreas[0].AxisY.Minimum;
                                    double y1 = cb.chart.ChartAreas[0].AxisY.PixelPositionToValue(y);
                                    TChar[] name = new TChar[64];
                                    if (m.textGrid.GetSelectedName(ref name))
                                    {
                                        cb.referenceText = name;
                                        cb.referenceBox = m;
                                        cb.SetTitle(Tools.TxToUnicode(cb.referenceText));
                                    }
                                    else
                                    {
                                        cb.referenceLen = 64;
                                        cb.referenceText = new TChar[64];
                                        cb.referenceBox = null;
                                        cb.SetTitle(Tools.TxToUnicode(cb.referenceText));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Slider target: only a successful selection is passed on; with
                            // nothing selected the slider keeps its current reference.
                            SliderBox sb = Tools.GetSliderBoxOnPosition(e.X + this.Left, e.Y + this.Top);
                            if (sb != null)
                            {
                                TChar[] name = new TChar[64];
                                if (m.textGrid.GetSelectedName(ref name))
                                {
                                    sb.SetReferenceName(name, m);
                                }
                            }
                        }
                    }
                }
            }
        }
        protected virtual void OnBoxMove()
        {
        }

        /// <summary>
        /// Handles three cases in turn: stretching the reference-line rectangle, dragging during a
        /// move or resize, and otherwise classifying the hover position to choose the cursor and
        /// set canMove/canSize for the next press.
        /// </summary>
        public void Box_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.replaceLock)           
                return;
            
          
            if (Global.mainForm.IsDrawLineMode)
            {
                // The rectangle keeps its start corner, and its width and height follow the
                // pointer in parent coordinates; they turn negative when dragging up or left. The
                // parent is refreshed so the line is redrawn.
                PrintTools.SelectionRect.Width = e.X + left - PrintTools.SelectionRect.X;
                PrintTools.SelectionRect.Height = e.Y + top - PrintTools.SelectionRect.Y;
                this.Parent.Refresh();
            }
            else
                if ((this.moveMode || this.sizeMode) && this.movingEnabled)
                {
                    if (!Properties.Settings.Default.IsCalculator)
                    {
                        // Holding Shift while dragging a docked box lifts it out of its MathBox at
                        // once; UndockFromMathbox also shifts oldPosition so the delta stays
                        // continuous.
                        if ((Parent is MathBox) && ModifierKeys == Keys.Shift)
                        {
                            this.UndockFromMathbox();
                            this.IsDocked = false;
                        }
                    }
                    this.GetCursorPos(sender, e, ref newPosition);                    

                    if (this.moveMode)
                    {
                        int oldpos = this.left;
                        // Moves by the pointer's delta since the last event, both in parent
                        // coordinates; Location bypasses the left/top setters, so _rectangle and
                        // gridLocation are updated on release.
                        this.Location = new Point(this.Left - this.oldPosition.X + this.newPosition.X, this.Top - this.oldPosition.Y + this.newPosition.Y);                     
                    }
                    else
                        if (!(this is ImageBox) || (Global.versionCtrl & VersionsControl.ImageResize)!=0)
                        //kein Resize bei ImageBoxes zulassen ab v506
                        {
                            int diffX;
                            int diffY;
                            int mw = minWidth;
                            int mh = minHeight;
                            if (this is MathBox)
                            {
                                mw += (this as MathBox).ColWidth;
                            }

                            // diffX and diffY are oldPosition minus newPosition, so a drag right
                            // or down gives negative values. For the corner stored as bcSizeSO the
                            // size grows by the drag: a drag 10 right gives width + 10. For
                            // bcSizeNW the opposite edges move: a drag 10 left gives diffX = 10,
                            // width + 10, and left shifted 10 left.
                            switch (this.boxCursor)
                            {
                                case BoxCursor.bcSizeSO:
                                    diffX = oldPosition.X - newPosition.X;
                                    diffY = oldPosition.Y - newPosition.Y;
                                    int w = this.width - diffX;
                                    int h = this.height - diffY;
                                    this.width = Math.Max(w, mw);
                                    this.height = Math.Max(h, mh);
                                    if (this.maxWidth > 0)
                                    {
                                        this.width = Math.Min(this.maxWidth, this.width);
                                    }
                                    break;
                                case BoxCursor.bcSizeNW:
                                    diffX = oldPosition.X - newPosition.X;
                                    diffY = oldPosition.Y - newPosition.Y;
                                    w = Math.Max(this.width + diffX, mw);
                                    h = Math.Max(this.height + diffY, mh);
                                    if (this.maxWidth > 0)
                                    {
                                        w = Math.Min(this.maxWidth, w);
                                    }
                                    // Top and left are set before width and height because they
                                    // use the old height and width to shift the origin by the
                                    // growth; in the reverse order the shift would be zero.
                                    this.top = this.top - (h - this.height);
                                    this.left = this.left - (w - this.width);
                                    this.width = w;
                                    this.height = h;
                                    break;
                                case BoxCursor.bcSizeNO:
                                    diffX = oldPosition.X - newPosition.X;
                                    diffY = oldPosition.Y - newPosition.Y;
                                    w = this.width - diffX;
                                    h = Math.Max(this.height + diffY, mh);
                                    this.top = this.top - (h - this.height);
                                    this.width = Math.Max(w, mw);
                                    this.height = h;
                                    if (this.maxWidth > 0)
                                    {
                                        this.width = Math.Min(this.maxWidth, this.width);
                                    }
                                    break;
                                case BoxCursor.bcSizeSW:
                                    diffX = oldPosition.X - newPosition.X;
                                    diffY = oldPosition.Y - newPosition.Y;
                                    h = this.height - diffY;
                                    w = Math.Max(this.width + diffX, mw);
                                    if (this.maxWidth > 0)
                                    {
                                        w = Math.Min(this.maxWidth, w);
                                    }
                                    this.left = this.left - (w - this.width);
                                    this.width = w;
                                    this.height = Math.Max(h, mh);
                                    break;
                            }

                            this.Refresh();
                        }
                    // The new point becomes the base for the next event, so each event applies
                    // only its own step.
                    oldPosition = newPosition;
                    this.Parent.Refresh();
                }
                else
                {//Mousebewegung ohne key down

                    // Each hover starts from no move or resize permission; the classification
                    // below grants it again.
                    this.canMove = false;
                    this.canSize = false;
                    if (this.movingEnabled)
                    {
                        boxCursor = this.CursorMode(e.X, e.Y);
                        // When resizing is disabled, every non-default zone, including the corners
                        // and the toolbar tab, is treated as a move zone.
                        if (!this.resizeEnabled && boxCursor != BoxCursor.bcDefault)
                        { //Keine Resize-Operation zugelassen
                            boxCursor = BoxCursor.bcMove;
                        }
                    }
                    // Non-result boxes get a cursor for their zone. Move and resize permission is
                    // granted only when the MathBox move setting allows it, and ImageBox resizing
                    // only when the ImageResize version flag is set.
                    if ((this as ResultBox) == null)
                    {
                        if (!(this is MathBox) || Global.MathBoxMoveEnabled)
                        {
                            switch (boxCursor)
                            {
                                case BoxCursor.bcMove:
                                    (sender as Control).Cursor = Cursors.SizeAll;
                                    this.canMove = true;
                                    break;
                                case BoxCursor.bcSizeNO:
                                case BoxCursor.bcSizeSW:
                                    if (!(this is ImageBox) || (Global.versionCtrl & VersionsControl.ImageResize) != 0)
                                    //kein Resize bei ImageBoxes zulassen ab v506
                                    {
                                        (sender as Control).Cursor = Cursors.SizeNESW;
                                        this.canSize = true;
                                    }
                                    else
                                    {
                                        (sender as Control).Cursor = Cursors.Default;
                                    }
                                    break;
                                case BoxCursor.bcSizeNW:
                                case BoxCursor.bcSizeSO:
                                    if (!(this is ImageBox) || (Global.versionCtrl & VersionsControl.ImageResize) != 0)
                                    //kein Resize bei ImageBoxes zulassen ab v506
                                    {
                                        (sender as Control).Cursor = Cursors.SizeNWSE;
                                        this.canSize = true;
                                    }
                                    else
                                    {
                                        (sender as Control).Cursor = Cursors.Default;
                                    }
                                    break;
                                // The tab only changes the cursor and leaves canMove false, so a
                                // press on it starts no drag; Box_MouseUp reacts to the tab
                                // instead.
                                case BoxCursor.bcHand:
                                    if (Global.BoxToolbarsEnabled)
                                    {
                                        (sender as Control).Cursor = Cursors.Hand;
                                    }
                                    break;
                                default:
                                    (sender as Control).Cursor = Cursors.Default;
                                    this.canMove = false;
                                    this.canSize = false;
                                    break;
                            }
                        }
                    }
                    else
                    {
                        // Result boxes keep a bcMove zone but this branch leaves canMove and
                        // canSize false; every other zone is reset to the default cursor and zone.
                        switch (boxCursor)
                        {
                            case BoxCursor.bcMove:
                                break;
                            default:
                                this.Cursor = Cursors.Default;
                                boxCursor = BoxCursor.bcDefault;
                                this.canMove = false;
                                this.canSize = false;
                                break;
                        }
                    }
                }
        }
        /// <summary>
        /// Ordered checks, the last match winning. Any point inside the moveMargin band gives
        /// bcMove, corners within sizeMargin override it with a resize zone, and the top band
        /// between x = 32 and 56 gives bcHand while the toolbar is hidden and enabled. With a 200
        /// by 100 box: (5,50) is bcMove, (3,3) is bcSizeNW, (195,95) is bcSizeSO, (100,50) is
        /// bcDefault and (40,4) is bcHand.
        /// </summary>
        public BoxCursor CursorMode(int x, int y)
        {
            BoxCursor cm = BoxCursor.bcDefault;
            if (!(x > moveMargin && y >= moveMargin && x < this.Width - moveMargin && y < this.Height - moveMargin))
            {
                cm = BoxCursor.bcMove;
            }
            if (x <= moveMargin)
            {
                if (y <= sizeMargin)
                {
                    cm = BoxCursor.bcSizeNW;
                }
                else if (y >= this.Height - sizeMargin)
                {
                    cm = BoxCursor.bcSizeSW;
                }
            }
            else if (x >= this.Width - sizeMargin)
            {
                if (y <= sizeMargin)
                {
                    cm = BoxCursor.bcSizeNO;
                }
                else if (y >= this.Height - sizeMargin)
                {
                    cm = BoxCursor.bcSizeSO;
                }
            }
            else if (this.IsToolBoxVisible == false && y < sizeMargin)
            {
                if (Global.BoxToolbarsEnabled)
                {
                    int lm = 32;
                    if (x <= (showMargin + lm) && x >= lm)
                    {
                        cm = BoxCursor.bcHand;
                    }
                }
            }
            return cm;
        }
        /// <summary>
        /// Rounds each coordinate to the nearest raster line through the setters. With rasterWidth
        /// 10: x 37 gives diff 7, which is above 5, so diff becomes -3 and left is 40; x 33 gives
        /// 30; x 35 gives diff 5, not above 5, so left is 30.
        /// </summary>
        public void SetRasterPosition(int x, int y)
        {
            int diff = x % Global.rasterWidth;
            if (diff > Global.rasterWidth / 2) diff -= Global.rasterWidth;
            this.left = x - diff;
            diff = y % Global.rasterHeight;
            if (diff > Global.rasterHeight / 2) diff -= Global.rasterHeight;
            this.top = y - diff;
        }
        /// <summary>
        /// Inside a MathBox the position is turned into a fractional cell location by PosToCellF;
        /// anywhere else gridLocation is reset to (0,0).
        /// </summary>
        public void InitGridPosition(int x, int y)
        {
            if (this.Parent is MathBox)
            {
                MathBox m = (MathBox)this.Parent;
                this.gridLocation = m.PosToCellF(x, y);
            }
            else
            {
                this.gridLocation = new PointF(0, 0);
            }
        }
        public void InitGridPosition()
        {
            this.InitGridPosition(this.left, this.top);
        }
        /// <summary>
        /// Runs on release after a move, except in calculator mode and for MathBoxes. Shift lifts a
        /// docked box out of its MathBox; Ctrl docks it into the MathBox under its top-left corner.
        /// If the search finds the box itself, it goes on from the following list entry.
        /// </summary>
        void DockToMathBox(int x, int y)
        {
            if (!(Properties.Settings.Default.IsCalculator))
            {
                if (!(this is MathBox) && ModifierKeys == Keys.Shift)
                {
                    if ((Parent as Box) is MathBox)
                    {
                        this.UndockFromMathbox();
                        this.IsDocked = false;
                    }
                }
                if (!(this is MathBox) && ModifierKeys == Keys.Control)
                {
                    Box hit = this.HitMathPosition(x, y);
                    if (hit != null)
                    {
                        if (hit == this)
                        {
                            hit = this.HitMathPosition(x, y, hit.next);
                        }
                        if (hit != null)
                        {
                            this.DockToMathbox(hit);
                            this.IsDocked = true;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The box is reparented first, so the left/top setters that follow convert the position
        /// into b's coordinates and compute gridLocation from b's cells.
        /// </summary>
        public void DockToMathbox(Box b)
        {
            this.Parent.Controls.Remove(this);
            b.Controls.Add(this);
            this.left = this.left - b.left;
            this.top = this.top - b.top;
        }
        /// <summary>
        /// The reverse of DockToMathbox: the box moves to the main panel, is brought to the front
        /// so it is not hidden behind the MathBox, and its position is converted back by adding the
        /// MathBox's position.
        /// </summary>
        public void UndockFromMathbox()
        {
            Box boxMathbox = (Box)this.Parent;
            this.Parent.Controls.Remove(this);
            Global.mainPanel.Controls.Add(this);
            this.BringToFront();
            this.left = this.left + boxMathbox.left;
            this.top = this.top + boxMathbox.top;
            oldPosition.Offset(boxMathbox.left, boxMathbox.top);
        }

        /// <summary>
        /// Called by Box_MouseUp after a resize of a Math-type box; empty here.
        /// </summary>
        protected virtual void ResizeMathGrid()
        {
        }

        /// <summary>
        /// Returns the first Math-type box in the global list, other than box, whose rectangle
        /// overlaps box's rectangle at all, or null. Both rectangles are in their parents'
        /// coordinates.
        /// </summary>
        public Box CheckHit(Box box)
        {
            Box x = Global.boxList;
            box.region = new Region(box.rectangle);
            while (x != null)
            {
                if (x != box && x.boxType == BoxType.Math)
                {
                    x.region = new Region(x.rectangle);
                    if (x.region.IsVisible(box.rectangle))
                        return x;
                }
                x = x.next;
            }
            return null;
        }

        /// <summary>
        /// Scans the list from b onward and returns the first Math-type box whose rectangle
        /// contains (x, y); the point must be in the same coordinates as the boxes' rectangles. The
        /// old region is disposed before it is rebuilt.
        /// </summary>
        public MathBox HitMathPosition(int x, int y, Box b)
        {
            while (b != null)
            {
                if (b.boxType == BoxType.Math)
                {
                    b.region.Dispose();
                    b.region = new Region(b.rectangle);
                    if (b.region.IsVisible(x, y))
                        return (MathBox)b;
                }
                b = b.next;
            }
            return null;
        }
        public MathBox HitMathPosition(int x, int y)
        {
            return this.HitMathPosition(x, y, Global.boxList);
        }

        /// <summary>
        /// When IsTransparent is set, adds an extended window style bit. CreateParams is read when
        /// the window handle is created, so a later change of IsTransparent needs the handle to be
        /// recreated before it takes effect.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams params2 = base.CreateParams;
                if (this.IsTransparent)
                {
                    params2.ExStyle |= 0x20;
                }
                return params2;
            }
        }

        /// <summary>
        /// For transparent boxes only, invalidates the parent area under the box, children
        /// included, so what lies behind is painted again before the box draws over it.
        /// </summary>
        protected void InvalidateEx()
        {
            if (Parent == null)
                return;

            if (!this.IsTransparent)
                return;

            Rectangle rc = new Rectangle(this.Location, this.Size);
            //aktualisiert den Bereich hinter der Box
            Parent.Invalidate(rc, true);
        }

        /// <summary>
        /// Transparent boxes skip the background fill so the parent's pixels show through.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
            if (!this.IsTransparent)
                base.OnPaintBackground(pevent);
        }

        public void Demo(int key)
        {
        }

        public void DemoSortOn()
        {
        }

        public void DemoSortOff()
        {
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            if (boxType == BoxType.TXDisplay)
            {
                pe.Graphics.Clear(this.BackColor);
            }
            else
            {
                pe.Graphics.Clear(this.BackColor);
            }

            base.OnPaint(pe);

            // The five-point polyline leaves points 0 and 4 at (0,0), so it closes into a dashed
            // frame. The solid 7 by 7 squares mark the corner zones where CursorMode allows
            // resizing and are left out where resizing is refused.
            if (this.IsBorderLine)
            {
                Pen pen = new Pen(Mode.FocusFrameColor, 1);
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;

                System.Drawing.Point[] points = new System.Drawing.Point[5];
                points[1].X = this.width - 1;
                points[1].Y = 0;
                points[2].X = this.width - 1;
                points[2].Y = this.height - 1;
                points[3].X = 0;
                points[3].Y = this.height - 1;

                pe.Graphics.DrawLines(pen, points);
                if (!(this is ResultBox) && (!(this is ImageBox) || (Global.versionCtrl & VersionsControl.ImageResize) != 0))
                //kein Resize bei ResultBoxes und bei ImageBoxes zulassen ab v506
                {
                    System.Drawing.Rectangle wLines = new System.Drawing.Rectangle(0, 0, 7, 7);
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    pe.Graphics.DrawRectangle(pen, wLines);
                    wLines.X = this.Width - 8;
                    pe.Graphics.DrawRectangle(pen, wLines);
                    wLines.Y = this.height - 8;
                    pe.Graphics.DrawRectangle(pen, wLines);
                    wLines.X = 0;
                    pe.Graphics.DrawRectangle(pen, wLines);
                }
                pen.Dispose();
            }

            // Custom borders are drawn elsewhere; with ShowBorders on, every box whose type is not
            // btResult gets the inset frame, and the remaining branches test for invalid content.
            if (this.solidBorder == BorderType.Custom)
            {
            }
            else if (Properties.Settings.Default.ShowBorders)
            {
                if (this.boxType != global::AlraVio.BoxType.btResult)
                {
                    DrawFindBorder(pe);
                }
                else if (this.boxType == BoxType.Math && !((MathBox)this).IsValid)
                {
                    DrawFindBorder(pe);
                }
                else if (this.boxType == BoxType.Edit && !((EditBox)this).valid)
                {
                    DrawFindBorder(pe);
                }
                else if (this.boxType == BoxType.Program && !((ProgramBox)this).valid)
                {
                    DrawFindBorder(pe);
                }
            }

            // Fills the toolbar tab at x = 32, 24 wide and 8 high, the same area CursorMode
            // reports as bcHand, while the box has focus and its toolbar is hidden.
            if (Global.BoxToolbarsEnabled && !this.IsToolBoxVisible && this.HasFocus)
            {
                int x = 32;
                using (SolidBrush brush = new SolidBrush(Mode.FocusFrameColor))
                    pe.Graphics.FillRectangle(brush, x, 0, showMargin, sizeMargin);
            }
        }

        /// <summary>
        /// Draws a one-pixel frame inset 6 pixels from every edge, inside the 8-pixel move band, in
        /// the system frame colour.
        /// </summary>
        protected void DrawFindBorder(PaintEventArgs pe)
        {
            Pen pen = new Pen(Mode.SystemFrameColor);
            Rectangle rc = new Rectangle(6, 6, Width - 12, Height - 12);
            pe.Graphics.DrawRectangle(pen, rc);
            pen.Dispose();
        }
    }
}
