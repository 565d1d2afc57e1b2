/*
 * A topmost tool window that stacks four ListPanels (trace, watch, local variables, global
 * variables) in three nested horizontal splitters, and holds the stepping state that callers poll.
 * The step and run handlers set the flags vCont, vStep, overStep and ignoreBrk and then disable
 * the debug menus through DebugTools. continues and ignoreBreak are read-once: reading either one
 * clears it. The window registers itself as DebugTools.debug. watchList remembers the watched
 * tokens so the watch panel can be rebuilt from them.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AlraVio
{
    public class Debug:System.Windows.Forms.Form
    {
        SplitContainer hSplit0;
        SplitContainer hSplit1;
        SplitContainer hSplit2;
        public ListPanel trace;
        public ListPanel watch;
        public ListPanel global;
        public ListPanel local;
        /// <summary>
        /// Stepping flags. vCont is consumed by continues, and ignoreBrk by the ignoreBreak getter.
        /// vStep and overStep stay set until they are explicitly cleared.
        /// </summary>
        bool vCont;
        bool vStep;
        bool overStep;
        bool ignoreBrk;

        /// <summary>
        /// Tokens shown in the watch panel, in the order they were added. Duplicates are rejected
        /// in AddWatch.
        /// </summary>
        List<Token> watchList;

        System.ComponentModel.IContainer components = null;

        public Debug()
        {
            // Publishing the instance here lets DebugTools reach the panels, for example to clear
            // the local and global lists.
            DebugTools.debug = this;

            this.TopMost = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            hSplit0 = new SplitContainer();
            Controls.Add(hSplit0);
            hSplit0.Dock = DockStyle.Fill;
            hSplit0.BorderStyle = BorderStyle.FixedSingle;
            hSplit0.Orientation = Orientation.Horizontal;
            hSplit0.ForeColor = SystemColors.Control;
            hSplit0.Location = new Point(0, 0);
            hSplit0.Panel1MinSize = 40;
            hSplit0.Panel2MinSize = 120;
            // One quarter of the splitter's current height goes to the trace list on top.
            hSplit0.SplitterDistance = hSplit0.Height / 4;
            hSplit0.SplitterWidth = 2;
            hSplit0.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.hSplit0_SplitterMoved);
            hSplit0.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.hSplit0_SplitterMoving);

            hSplit1 = new SplitContainer();
            // Each splitter fills the lower half of the one before it, so from top to bottom the
            // panels are trace, watch, local and global.
            hSplit0.Panel2.Controls.Add(hSplit1);
            hSplit1.Dock = DockStyle.Fill;
            hSplit1.BorderStyle = BorderStyle.FixedSingle;
            hSplit1.Orientation = Orientation.Horizontal;
            hSplit1.ForeColor = SystemColors.Control;
            hSplit1.Location = new Point(0, 0);
            hSplit1.Panel1MinSize = 40;
            hSplit1.Panel2MinSize = 80;
            hSplit1.SplitterDistance = hSplit1.Height / 3;
            hSplit1.SplitterWidth = 2;
            // All three splitters share the same pair of cursor handlers.
            hSplit1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.hSplit0_SplitterMoved);
            hSplit1.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.hSplit0_SplitterMoving);

            hSplit2 = new SplitContainer();
            hSplit1.Panel2.Controls.Add(hSplit2);
            hSplit2.Dock = DockStyle.Fill;
            hSplit2.BorderStyle = BorderStyle.FixedSingle;
            hSplit2.Orientation = Orientation.Horizontal;
            hSplit2.ForeColor = SystemColors.Control;
            hSplit2.Location = new Point(0, 0);
            hSplit2.Panel1MinSize = 40;
            hSplit2.Panel2MinSize = 40;
            hSplit2.SplitterDistance = hSplit2.Height / 2;
            hSplit2.SplitterWidth = 2;
            hSplit2.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.hSplit0_SplitterMoved);
            hSplit2.SplitterMoving += new System.Windows.Forms.SplitterCancelEventHandler(this.hSplit0_SplitterMoving);

            trace = new ListPanel(ClientSize.Width);
            trace.SetListTitle("Trace List");
            hSplit0.Panel1.Controls.Add(trace);
            trace.Location = new Point(0, 0);
            trace.Dock = DockStyle.Fill;

            watch = new ListPanel(ClientSize.Width);
            watch.SetListTitle("Watch List");
            hSplit1.Panel1.Controls.Add(watch);
            watch.Location = new Point(0, 0);
            watch.Dock = DockStyle.Fill;


            local = new ListPanel(ClientSize.Width);
            local.SetListTitle("Local Variables");
            hSplit2.Panel1.Controls.Add(local);
            local.Location = new Point(0, 0);
            local.Dock = DockStyle.Fill;

            global = new ListPanel(ClientSize.Width);
            global.SetListTitle("Global Variables");
            hSplit2.Panel2.Controls.Add(global);
            global.Location = new Point(0, 0);
            global.Dock = DockStyle.Fill;

            // Reset replaces this list with one of capacity 100.
            watchList = new List<Token>(1);
        }

        private void hSplit0_SplitterMoving(object sender, System.Windows.Forms.SplitterCancelEventArgs e)
        {
            // Shows a vertical-move cursor while any splitter is dragged. The moved handler
            // restores the default cursor.
            Cursor.Current = Cursors.NoMoveVert;
        }

        private void hSplit0_SplitterMoved(object sender, System.Windows.Forms.SplitterEventArgs e)
        {
            Cursor.Current = Cursors.Default;
        }

        public bool visible
        {
            set
            {
                this.Visible = value;
            }
            get
            {
                return this.Visible;
            }
        }

        /// <summary>
        /// Index of the last row in the trace panel, or -1 when it is empty. AddTrace stores it as
        /// the new row's index.
        /// </summary>
        public int highWatch
        {
            get
            {
                return trace.rowCount - 1;
            }
        }

        /// <summary>
        /// Last row index of the panel, or -1 when it is empty.
        /// </summary>
        public int highGlobal
        {
            get
            {
                return global.rowCount - 1;
            }
        }

        public int highLocal
        {
            get
            {
                return local.rowCount - 1;
            }
        }

        /// <summary>
        /// Read-once: it returns true a single time after a step, run or ignore-break click, then
        /// false until the next click.
        /// </summary>
        public bool continues
        {
            get
            {
                bool b = vCont;
                vCont = false;
                return b;
            }

        }

        public bool nextStep
        {
            get
            {
                return vStep;
            }
        }

        public void SetNextStep()
        {
            vStep = true;
        }

        public void ClearNextStep()
        {
            vStep = false;
        }

        /// <summary>
        /// Step over also sets vStep, so stepOver is only meaningful while a step is pending.
        /// </summary>
        public void SetStepOver()
        {
            overStep = true;
            vStep = true;
        }

        public void ClearStepOver()
        {
            overStep = false;
        }

        public bool stepOver
        {
            get
            {
                return overStep;
            }
        }

        /// <summary>
        /// The getter clears the flag, so one ignore-break click skips only the next check. The
        /// setter is used by OnIgnoreBreakClick.
        /// </summary>
        public bool ignoreBreak
        {
            get
            {
                bool b = ignoreBrk;
                ignoreBrk = false;
                return b;
            }
            set
            {
                ignoreBrk = value;
            }
        }

        /// <summary>
        /// Step into clears overStep and sets vStep. vCont releases the paused caller once. The
        /// menus stay disabled until EnableDebugMenues runs again.
        /// </summary>
        public void OnStepIntoClick()
        {
            overStep = false;
            vStep = true;
            vCont = true;
            DebugTools.DisableDebugMenues();
        }

        public void OnStepOverClick()
        {
            overStep = true;
            vStep = true;
            vCont = true;
            DebugTools.DisableDebugMenues();
        }

        /// <summary>
        /// Run clears both stepping flags, so execution continues until something re-enables the
        /// menus.
        /// </summary>
        public void OnRunClick()
        {
            vCont = true;
            overStep = false;
            vStep = false;
            DebugTools.DisableDebugMenues();
        }

        /// <summary>
        /// Same as run, but it also sets the read-once ignore-break flag after the menus are
        /// disabled.
        /// </summary>
        public void OnIgnoreBreakClick()
        {
            vCont = true;
            overStep = false;
            vStep = false;
            DebugTools.DisableDebugMenues();
            ignoreBreak = true;
        }

        public void SetTraceValue(Number n)
        {
        }

        /// <summary>
        /// Empties all four panels, which also strips the list flags from their rows. The watched
        /// tokens are forgotten.
        /// </summary>
        public void Reset()
        {
            trace.Clear();
            local.Clear();
            global.Clear();
            watch.Clear();
            watchList = new List<Token>(100);
        }

        public void AddVariable(Token n,ListPanel vle)
        {
            vle.Add(n);
        }
       
        /// <summary>
        /// The token is added first, so highWatch then gives its own row index. With an empty trace
        /// list the token gets watch 0. nfTrace tells ListPanel that watch holds a row index rather
        /// than a nesting depth.
        /// </summary>
        public void AddTrace(Token n)
        {
            AddVariable(n, trace);
            n.options |= NumberOptionsFlagSet.nfTrace;
            n.watch = highWatch;
        }

        /// <summary>
        /// Tokens are compared with ==, so adding an already watched token changes nothing.
        /// </summary>
        public void AddWatch(Token n)
        {
            for(int i =0;i<watchList.Count;++i)
            {
                if(n == watchList[i])
                    return;
            }
            AddVariable(n,watch);
            watchList.Add(n);
        }

        /// <summary>
        /// Rebuilds the watch panel from watchList and repaints it, so every row draws its token's
        /// current value. Clear resets expanded lists to collapsed.
        /// </summary>
        public void ShowWatchValues()
        {
            watch.Clear();
            for (int i = 0; i < watchList.Count; ++i)
            {
                AddVariable(watchList[i], watch);
            }
            watch.listBox.Refresh();
        }

        /// <summary>
        /// Trace rows hold the token objects themselves, so a repaint is enough to show their
        /// current values.
        /// </summary>
        public void SetTraceValue(Token n)
        {
            trace.listBox.Refresh();
        }

        /// <summary>
        /// Appends without checking for duplicates. EnableDebugMenues clears this panel before it
        /// is filled again.
        /// </summary>
        public void SetGlobalValue(Token n)
        {
            AddVariable(n, global);
        }

        public void SetLocalValue(Token n)
        {
            AddVariable(n, local);
        }

        /// <summary>
        /// Only the designer component container is disposed here. The child panels go with the
        /// form's controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form2
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(473, 390);
            this.Name = "Form2";
            this.Text = "Form2";
            this.ResumeLayout(false);

        }
        #endregion
    }
}
