/*
 * Wraps a Windows Forms chart control in a movable box that also carries a toolbar, a right-click
 * menu and a legend. The box keeps its display settings in its own fields: axes, steps, crossings,
 * reversal, logarithmic scale, 3D, background, and series colours and names. Most setters store
 * the value and then call a matching Refresh method that copies it onto every chart area. The
 * reversal, secondary-axis, logarithmic and minimum-X refreshes apply their value only when
 * trueData is set or the caller passes force. RefreshChartSettings replays all of them in one
 * pass, and the legend dialog triggers it with force. Gaining focus makes the box the global
 * current chart box and syncs the main window's check marks; Free clears that link and closes the
 * shared series dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.IO;


namespace AlraVio
{
    public class ChartBox : Box
    {
        /// <summary>
        /// Main window captured once at construction; the 3D, legend and background check marks are
        /// pushed to it on focus and whenever enable3d changes.
        /// </summary>
        MainWindow mw = Global.window;
        ChartPopupMenu PopupMenu = null;
        public ChartToolBar ToolBar = null;
        public Chart chart;

        /// <summary>
        /// Non-null only while the box is undocked into a separate window; IsUndocked is derived
        /// from it.
        /// </summary>
        public Form form = null;

        public Token token = null;        //Argumentausdruck

        /// <summary>
        /// Taken from Global.actualMathBox when the box is built.
        /// </summary>
        public MathBox referenceBox = null;
        public TChar[] referenceText = null; //Funktionsausdruck
        int _referenceLen = 0;

        public Token xAxisToken = null;
        public TChar[] xAxisName = null;
        public int xAxisNameLen = 0;
        public MathBox xAxisReferenzBox = null;

        private bool _enable3d = false;

        protected ChartBackgroundStyle _bgStyle = ChartBackgroundStyle.Default;

        public Color bgColor = Global.chartBackColor; // Farben des Chart
        public Color bgColor2 = Global.chartBackColor2;
        public Color borderColor = Color.DeepSkyBlue;

        public bool _showLabel = false;
        public bool chartLabelEnabled = true;
        private SeriesChartType _seriesType;
        public int YValuesPerPoint = 1;
        /// <summary>
        /// Gate for the reversal, secondary-axis, logarithmic and minimum-X refreshes: while false,
        /// their property setters mostly just store the value, and it reaches the chart when a
        /// refresh runs with force.
        /// </summary>
        public bool trueData = false;

        /// <summary>
        /// Parallel arrays indexed by series position; seriesName is sized to match seriesColor in
        /// the constructor, and refreshes apply only min(series count, array length) entries.
        /// </summary>
        public Color[] seriesColor;
        public string[] seriesName;
        /// <summary>
        /// Reset to zero together with the series list whenever referenceLen is assigned on a box
        /// whose chart exists.
        /// </summary>
        public int cntSeries = 0;

        // alle Legendendaten
        public Legend legende = null;
        /// <summary>
        /// The docking and back colour setters write straight through to legende, so they rely on
        /// the legend object, which exists from construction until the chart is disposed.
        /// </summary>
        Docking _legendDocking = Docking.Right;
        public Docking legendDocking
        {
            get { return _legendDocking; }
            set
            {
                _legendDocking = value;
                legende.Docking = value;
            }
        }
        Color _legendBackColor = Color.White;
        public Color legendBackColor
        {
            get { return _legendBackColor; }
            set
            {
                _legendBackColor = value;
                legende.BackColor = value;
            }
        }
        /// <summary>
        /// showLegende adds or removes the single legende instance only when the value actually
        /// changes, so setting true twice does not add the legend twice.
        /// </summary>
        bool _showLegende = false;
        public bool showLegende
        {
            get { return _showLegende; }
            set
            {
                if (_showLegende != value)
                {
                    _showLegende = value;
                    if (value)
                    {
                        chart.Legends.Add(legende);
                    }
                    else
                    {
                        chart.Legends.Remove(legende);
                    }
                }
            }
        }

        bool _showAxis = true;
        public bool showAxis
        {
            get { return _showAxis; }
            set
            {
                _showAxis = value;
                RefreshShowAxis();
            }
        }
        /// <summary>
        /// NaN is the initial crossing; RefreshCrossingX copies whatever is stored onto both X
        /// axes, and for the chart control NaN means automatic placement.
        /// </summary>
        double _crossingX = Double.NaN;
        public double crossingX
        {
            get { return _crossingX; }
            set
            {
                _crossingX = value;
                RefreshCrossingX();
            }
        }
        double _crossingY = Double.NaN;
        public double crossingY
        {
            get { return _crossingY; }
            set
            {
                _crossingY = value;
                RefreshCrossingY();
            }
        }
        /// <summary>
        /// Unlike the crossing and step setters, this and the reversal, logarithmic and minimum-X
        /// setters call their refresh with force false. With trueData false the value is only
        /// stored; minXValue instead just turns off start-from-zero.
        /// </summary>
        bool _X2Axis = false;
        public bool X2Axis
        {
            get { return _X2Axis; }
            set
            {
                _X2Axis = value;
                RefreshAxisX2(false);
            }
        }
        bool _Y2Axis = false;
        public bool Y2Axis
        {
            get { return _Y2Axis; }
            set
            {
                _Y2Axis = value;
                RefreshAxisY2(false);
            }

        }
        /// <summary>
        /// NaN asks for automatic interval selection; a number switches the interval mode to a
        /// fixed count, see RefreshXSteps.
        /// </summary>
        double _XSteps = Double.NaN;
        public double XSteps
        {
            get { return _XSteps; }
            set
            {
                _XSteps = value;
                RefreshXSteps();
            }
        }

        private double _YSteps = Double.NaN;
        public double YSteps
        {
            get { return _YSteps; }
            set
            {
                _YSteps = value;
                RefreshYSteps();
            }
        }

        bool _XReversed = false;
        public bool XReversed
        {
            get { return _XReversed; }
            set
            {
                _XReversed = value;
                RefreshXReverse(false);
            }
        }
        bool _YReversed = false;
        public bool YReversed
        {
            get { return _YReversed; }
            set
            {
                _YReversed = value;
                RefreshYReverse(false);
            }
        }

        bool _XLogarithmic = false;
        public bool XLogarithmic
        {
            get { return _XLogarithmic; }
            set
            {
                _XLogarithmic = value;
                RefreshXAxisLogaithmic(false);
            }
        }
        bool _YLogarithmic = false;
        public bool YLogarithmic
        {
            get { return _YLogarithmic; }
            set
            {
                _YLogarithmic = value;
                RefreshYAxisLogaithmic(false);
            }
        }

        /// <summary>
        /// Also read by RefreshXAxisLogaithmic as the lower bound of a logarithmic X axis.
        /// </summary>
        double _minXValue = Double.NaN;
        public double minXValue
        {
            get { return _minXValue; }
            set
            {
                _minXValue = value;
                RefreshMinXValue(false);
            }
        }

        /// <summary>
        /// Nine marker slots, all set to None in the constructor.
        /// </summary>
        public MarkerStyle[] markerStyle = new MarkerStyle[9];
        public int markerSize = 0;

        /// <summary>
        /// Hides the base width. It clamps the value to minWidth and stores it in the box rectangle
        /// and the base, then resizes the inner chart to the box minus XMargins, keeping the chart
        /// height at least minHeight. Example: with minWidth 100, assigning 50 stores 100. The
        /// chart must exist before this runs, which is why the constructor creates it first.
        /// </summary>
        public int width
        {
            get { return _rectangle.Width; }
            set
            {
                value = Math.Max(value, minWidth);
                _rectangle.Width = value;
                base.width = value;
                chart.Size = new Size(width - XMargins, Math.Max(height - YMargins, minHeight));
            }
        }
        /// <summary>
        /// Mirror of width for the vertical size: clamps to minHeight and resizes the chart,
        /// keeping its width at least minWidth.
        /// </summary>
        public int height
        {
            get { return _rectangle.Height; }
            set
            {
                value = Math.Max(value, minHeight);
                _rectangle.Height = value;
                base.height = value;
                chart.Size = new Size(Math.Max(width - XMargins, minWidth), height - YMargins);
            }
        }

        /// <summary>
        /// Assigning a length on a box that already has a chart clears all series, resets cntSeries
        /// and drops the argument token, so the next plot starts from an empty chart. The
        /// constructor's assignment happens after the chart exists and therefore also runs this
        /// reset.
        /// </summary>
        public int referenceLen
        {
            get { return _referenceLen; }
            set
            {
                _referenceLen = value;
                if (chart != null) // es ist schon eine Charttbox geöffnet
                {
                    chart.Series.Clear();
                    cntSeries = 0;
                    token = null;
                }
            }
        }

        /// <summary>
        /// Stores the flag, applies it to every chart area and mirrors it in the main window's 3D
        /// menu check mark.
        /// </summary>
        public bool enable3d
        {
            get { return _enable3d; }
            set
            {
                _enable3d = value;
                Refresh3D();
                if (value == true)
                {
                    mw.SetChartShow3DCheckMark(true);
                }
                else
                {
                    mw.SetChartShow3DCheckMark(false);
                }
            }
        }

        /// <summary>
        /// The stored style is what SetColors and the focus handler read; SetBackGround itself does
        /// not store it, so a style meant to persist goes through this setter.
        /// </summary>
        public ChartBackgroundStyle bgStyle
        {
            get { return _bgStyle; }
            set
            {
                _bgStyle = value;
                this.SetBackGround(value);
            }
        }

        /// <summary>
        /// Applies to the series present at the moment of assignment; the flag is stored after the
        /// loop.
        /// </summary>
        public bool showLabel
        {
            get { return _showLabel; }
            set
            {
                for (int i = 0; i < chart.Series.Count; i++)
                {
                    chart.Series[i].IsValueShownAsLabel = value;
                }
                _showLabel = value;
            }
        }
        /// <summary>
        /// Only stored here; the constructor seeds it from Global.lastChartType.
        /// </summary>
        public SeriesChartType seriesType
        {
            get { return _seriesType; }
            set
            {
                _seriesType = value;
            }
        }

        public ChartBox()
        {
            Constructor();
        }

        /// <summary>
        /// The position is applied after Constructor, so the size and child controls already exist.
        /// </summary>
        public ChartBox(Point pos)
        {
            Constructor();
            left = pos.X;
            top = pos.Y;
        }

        public ChartBox(Point pos, Panel parent)
            : base(parent)
        {
            Constructor();
            left = pos.X;
            top = pos.Y;
        }

        /// <summary>
        /// Shared set-up for all constructors, and its order matters. The chart is created before
        /// width and height, because their setters resize it. The popup menu comes before
        /// SetBackGround, which checks one of its items. The chart area comes before the 3D set-up,
        /// and legende is created before showLegende adds it to the chart.
        /// </summary>
        protected void Constructor()
        {
            chart = new Chart();

            this.Controls.Add(chart);

            boxType = BoxType.Chart;
            _seriesType = Global.lastChartType;
            this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);

            chart.IsSoftShadows = true;

            IsToolBoxVisible = Global.ToolbarsVisible;

            // These assignments go through the clamping setters, so they see whatever minWidth and
            // minHeight hold at this point; the minimums for later resizes are set right after.
            width = 320;
            height = 240;
            minWidth = 100;
            minHeight = 60;

            IsBorderLine = false;

            this.ForeColor = Global.editPanelColor;

            referenceBox = Global.actualMathBox;

            // Buffers of 64 characters each for the function expression and the x-axis name.
            referenceText = new TChar[64];
            referenceLen = 64;

            xAxisName = new TChar[64];
            xAxisNameLen = 64;

            chart.Location = new Point(Global.marginLeft + 2, TopMargin);
            chart.Size = new Size(width - XMargins, height - YMargins);
            this.Resize += new EventHandler(Chartbox_Resize);

            chart.MouseClick += new MouseEventHandler(chart_MouseClick);
            chart.MouseDoubleClick += new MouseEventHandler(chart_MouseDoubleClick);
            chart.MouseEnter += new EventHandler(chart_MouseEnter);
            chart.MouseDown += new MouseEventHandler(chart_MouseDown);
            chart.GotFocus += new EventHandler(chart_GotFocus);
            chart.LostFocus += new EventHandler(chart_LostFocus);
            chart.Disposed += new EventHandler(chart_Disposed);
            this.Disposed += new EventHandler(ChartBox_Disposed);
            //  wichtig: ohne dieses Event wird die Box auch nach dem Löschen weiter zum Neuzeichnen aufgerufen

            PopupMenu = new ChartPopupMenu(this);   // erstellt ein Popupmenü aus der gesamten Definition
            ToolBar = new ChartToolBar(this);
            this.Controls.Add(ToolBar);
            if (Global.ToolbarsVisible)
                ToolBar.Show();
            else
                ToolBar.Hide();

            chart.IsSoftShadows = true;
            chart.AntiAliasing = AntiAliasingStyles.All;
            chart.TextAntiAliasingQuality = TextAntiAliasingQuality.High;
            chart.TextAntiAliasingQuality = TextAntiAliasingQuality.High;

            SetBackGround(ChartBackgroundStyle.Default);

            // Adds one chart area; every Refresh method loops over ChartAreas, so this is the area
            // they configure.
            chart.ChartAreas.Add((string)null);

            for (int i = 0; i < 9; i++)
            {
                markerStyle[i] = MarkerStyle.None;
            }

            // A fresh 3D style with 3D off; enable3d later toggles only its Enable3D flag.
            chart.ChartAreas[0].Area3DStyle = new ChartArea3DStyle();
            chart.ChartAreas[0].Area3DStyle.Enable3D = false;

            referenceNumber = Global.idCounter;

            legende = new Legend();
            legende.ShadowOffset = 4;

            // Voreinstellungen für alle Boxen
            showLegende = true;

            // seriesName gets one default label per colour, "Series 1" up to "Series n", where n
            // is the colour table length.
            ColorBoxTools.InitDefaultColorTable(out seriesColor);
            seriesName = new String[seriesColor.Length];

            for (int i = 0; i < seriesName.Length; i++)
            {
                seriesName[i] = "Series " + (i + 1);
            }

            // Assigning NaN through the setters pushes automatic steps and crossings onto the new
            // chart area.
            XSteps = Double.NaN;
            YSteps = Double.NaN;
            crossingX = Double.NaN;
            crossingY = Double.NaN;

            //Farben einstellen
            SetColors();

            this.BringToFront();
        }

        /// <summary>
        /// Releases the popup menu together with the box.
        /// </summary>
        void ChartBox_Disposed(object sender, EventArgs e)
        {
            PopupMenu.Dispose();
        }

        /// <summary>
        /// Releases the box, clears the global current chart box and closes the series dialog if
        /// one was ever opened. The dialog field is static, so this closes the dialog shared by all
        /// chart boxes.
        /// </summary>
        public void Free()
        {
            FreeBox();
            Global.actualChartBox = null;
            if (chartSeriesDlg != null)
            {
                chartSeriesDlg.Close();
            }
        }
        
        /// <summary>
        /// Backgrounds are overwritten only for Flat and SingleBorder, so Default, Color and
        /// Gradient keep what SetBackGround set. The chart fore colour, existing titles, and every
        /// axis line, major grid and label colour in all areas then take Mode.UserColor. A title
        /// added later by SetTitle keeps its own colour until SetColors runs again.
        /// </summary>
        public void SetColors()
        {
            switch (bgStyle)
            {
                case ChartBackgroundStyle.Default:
                case ChartBackgroundStyle.Color:
                case ChartBackgroundStyle.Gradient:
                    break;

                case ChartBackgroundStyle.Flat:
                case ChartBackgroundStyle.SingleBorder:
                    chart.BackColor = Mode.BoxBackColor;
                    chart.ChartAreas[0].BackColor = Mode.BoxBackColor;
                    break;
            }

            chart.ForeColor = Mode.UserColor;

            for (int i = 0; i < chart.Titles.Count; i++)
            {
                chart.Titles[i].ForeColor = Mode.UserColor;
            }

            for (int i = 0; i < chart.ChartAreas.Count; i++)
            {
                chart.ChartAreas[i].AxisX.LineColor = Mode.UserColor;
                chart.ChartAreas[i].AxisY.LineColor = Mode.UserColor;
                chart.ChartAreas[i].AxisX2.LineColor = Mode.UserColor;
                chart.ChartAreas[i].AxisY2.LineColor = Mode.UserColor;

                chart.ChartAreas[i].AxisY.MajorGrid.LineColor = Mode.UserColor;
                chart.ChartAreas[i].AxisX.MajorGrid.LineColor = Mode.UserColor;
                chart.ChartAreas[i].AxisY2.MajorGrid.LineColor = Mode.UserColor;
                chart.ChartAreas[i].AxisX2.MajorGrid.LineColor = Mode.UserColor;

                chart.ChartAreas[i].AxisX.LabelStyle.ForeColor = Mode.UserColor;
                chart.ChartAreas[i].AxisY.LabelStyle.ForeColor = Mode.UserColor;
                chart.ChartAreas[i].AxisX2.LabelStyle.ForeColor = Mode.UserColor;
                chart.ChartAreas[i].AxisY2.LabelStyle.ForeColor = Mode.UserColor;
            }
        }

        /// <summary>
        /// First resets the chart to a baseline of box back colour, no gradient and no border; each
        /// case then overrides parts of it. Default gives a top-to-bottom gradient between the two
        /// global chart colours with a solid border, and Color uses the first global colour with
        /// the same border. SingleBorder keeps the box colour and adds a border, while Flat and any
        /// other value keep the baseline. Each case also checks its matching popup menu item.
        /// </summary>
        public void SetBackGround(ChartBackgroundStyle bs)
        {
            chart.BackColor = Mode.BoxBackColor;

            chart.BackGradientStyle = GradientStyle.None;//BackColor2 lässt im Einklang mit BackGradientStyle eine Hintergrundfarbe erstellen
            chart.BackSecondaryColor = Global.chartBackColor2;
            // BorderlineWith == 0 lässt die bisher eingestellte Farbe gleich und ohne Rand
            chart.BorderlineWidth = 0;
            chart.BorderlineDashStyle = ChartDashStyle.NotSet;
            chart.BorderlineColor = Color.DeepSkyBlue;

            switch (bs)
            {
                case ChartBackgroundStyle.SingleBorder:
                    chart.BorderlineWidth = 1;
                    chart.BorderlineDashStyle = ChartDashStyle.Solid;
                    PopupMenu.menuItemBackgroundSingleBorder.Checked = true;
                    break;

                case ChartBackgroundStyle.Default:
                    chart.BackColor = Global.chartBackColor;
                    chart.BackGradientStyle = GradientStyle.TopBottom;
                    chart.BackSecondaryColor = Global.chartBackColor2;
                    chart.BorderlineWidth = 1;
                    chart.BorderlineDashStyle = ChartDashStyle.Solid;
                    chart.BorderlineColor = Color.DeepSkyBlue;

                    PopupMenu.menuItemBackgroundDefault.Checked = true;

                    break;

                case ChartBackgroundStyle.Color:
                    chart.BackColor = Global.chartBackColor;
                    chart.BorderlineWidth = 1;
                    chart.BorderlineDashStyle = ChartDashStyle.Solid;
                    chart.BorderlineColor = Color.DeepSkyBlue;

                    PopupMenu.menuItemBackgroundColor.Checked = true;

                    break;

                default:
                    PopupMenu.menuItemBackgroundFlat.Checked = true;
                    break;
            }
        }

        public void Refresh3D()
        {
            for (int i = 0; i < chart.ChartAreas.Count; i++)
            {
                chart.ChartAreas[i].Area3DStyle.Enable3D = _enable3d;
            }
        }
        /// <summary>
        /// Auto lets the chart decide whether to draw the primary axes, and hiding sets them to
        /// False; the secondary axes are handled by RefreshAxisX2 and RefreshAxisY2.
        /// </summary>
        public void RefreshShowAxis()
        {
            for (int i = 0; i < chart.ChartAreas.Count; i++)
            {
                if (_showAxis)
                {
                    chart.ChartAreas[i].AxisX.Enabled = AxisEnabled.Auto;
                    chart.ChartAreas[i].AxisY.Enabled = AxisEnabled.Auto;
                }
                else
                {
                    chart.ChartAreas[i].AxisX.Enabled = AxisEnabled.False;
                    chart.ChartAreas[i].AxisY.Enabled = AxisEnabled.False;
                }
            }
        }
        /// <summary>
        /// Writes the stored crossing to both X axes of every area. A failure goes to the status
        /// line as code plus message: the format "#:" prints the digits and a literal colon, so
        /// 3004 becomes "3004:" followed by the exception text.
        /// </summary>
        public void RefreshCrossingX()
        {
            try
            {
                for (int i = 0; i < chart.ChartAreas.Count; i++)
                {
                    chart.ChartAreas[i].AxisX.Crossing = _crossingX;
                    chart.ChartAreas[i].AxisX2.Crossing = _crossingX;
                }
            }
            catch (Exception ex)
            {
                int nerror = 3004;
                MainWindow.statusText = nerror.ToString("#:") + ex.Message;
            }
        }
        public void RefreshCrossingY()
        {
            try
            {
                for (int i = 0; i < chart.ChartAreas.Count; i++)
                {
                    chart.ChartAreas[i].AxisY.Crossing = _crossingY;
                    chart.ChartAreas[i].AxisY2.Crossing = _crossingY;
                }
            }
            catch (Exception ex)
            {
                int nerror = 3005;
                MainWindow.statusText = nerror.ToString("#:") + ex.Message;
            }

        }
        /// <summary>
        /// NaN selects VariableCount, letting the chart pick the interval, and any number selects
        /// FixedCount. Example: XSteps 5 sets FixedCount on both X axes and Interval 5 on the
        /// primary X axis.
        /// </summary>
        public void RefreshXSteps()
        {
            try
            {
                for (int i = 0; i < chart.ChartAreas.Count; i++)
                {
                    if (Double.IsNaN(_XSteps))
                    {
                        chart.ChartAreas[i].AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
                        chart.ChartAreas[i].AxisX2.IntervalAutoMode = IntervalAutoMode.VariableCount;
                    }
                    else
                    {
                        chart.ChartAreas[i].AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
                        chart.ChartAreas[i].AxisX2.IntervalAutoMode = IntervalAutoMode.FixedCount;
                    }
                    chart.ChartAreas[i].AxisX.Interval = _XSteps;
                }
            }
            catch (Exception ex)
            {
                int nerror = 3008;
                MainWindow.statusText = nerror.ToString("#:") + ex.Message;
            }

        }
        public void RefreshYSteps()
        {
            try
            {
                for (int i = 0; i < chart.ChartAreas.Count; i++)
                {
                    if (Double.IsNaN(_YSteps))
                    {
                        chart.ChartAreas[i].AxisY.IntervalAutoMode = IntervalAutoMode.VariableCount;
                        chart.ChartAreas[i].AxisY2.IntervalAutoMode = IntervalAutoMode.VariableCount;
                    }
                    else
                    {
                        chart.ChartAreas[i].AxisY.IntervalAutoMode = IntervalAutoMode.FixedCount;
                        chart.ChartAreas[i].AxisY2.IntervalAutoMode = IntervalAutoMode.FixedCount;
                    }
                    chart.ChartAreas[i].AxisY.Interval = _YSteps;
                }
            }
            catch (Exception ex)
            {
                int nerror = 3009;
                MainWindow.statusText = nerror.ToString("#:") + ex.Message;
            }

        }
        /// <summary>
        /// Runs only when trueData is set or force is true; both operands of | are evaluated.
        /// Errors go to the status line with code 3001 and a beep.
        /// </summary>
        public void RefreshXReverse(bool force)
        {
            if (trueData | force)
            {
                try
                {
                    for (int i = 0; i < chart.ChartAreas.Count; i++)
                    {
                        chart.ChartAreas[i].AxisX.IsReversed = _XReversed;
                        chart.ChartAreas[i].AxisX2.IsReversed = _XReversed;
                    }
                }
                catch (Exception ex)
                {
                    int nerror = 3001;
                    MainWindow.statusText = nerror.ToString("#:") + ex.Message;
                    Console.Beep();
                }
            }
        }
        public void RefreshYReverse(bool force)
        {
            if (trueData | force)
            {
                try
                {
                    for (int i = 0; i < chart.ChartAreas.Count; i++)
                    {
                        chart.ChartAreas[i].AxisY.IsReversed = _YReversed;
                        chart.ChartAreas[i].AxisY2.IsReversed = _YReversed;
                    }
                }
                catch (Exception ex)
                {
                    int nerror = 3010;
                    MainWindow.statusText = nerror.ToString("#:") + ex.Message;
                    Console.Beep();
                }
            }
        }
        /// <summary>
        /// True forces the secondary X axis on and False hides it, in every area.
        /// </summary>
        public void RefreshAxisX2(bool force)
        {
            if (trueData | force)
            {
                try
                {
                    for (int i = 0; i < chart.ChartAreas.Count; i++)
                    {
                        if (_X2Axis)
                        {
                            chart.ChartAreas[i].AxisX2.Enabled = AxisEnabled.True;
                        }
                        else
                        {
                            chart.ChartAreas[i].AxisX2.Enabled = AxisEnabled.False;
                        }
                    }
                }
                catch (Exception ex)
                {
                    int nerror = 3006;
                    MainWindow.statusText = nerror.ToString("#:") + ex.Message;
                }
            }
        }
        public void RefreshAxisY2(bool force)
        {
            if (trueData | force)
            {
                try
                {
                    for (int i = 0; i < chart.ChartAreas.Count; i++)
                    {
                        if (_Y2Axis)
                        {
                            chart.ChartAreas[i].AxisY2.Enabled = AxisEnabled.True;
                        }
                        else
                        {
                            chart.ChartAreas[i].AxisY2.Enabled = AxisEnabled.False;
                        }
                    }
                }
                catch (Exception ex)
                {
                    int nerror = 3007;
                    MainWindow.statusText = nerror.ToString("#:") + ex.Message;
                }
            }
        }
        /// <summary>
        /// When switching to logarithmic, minXValue is first written as the lower bound of both X
        /// axes, since a logarithmic axis cannot start at zero or below. Switching back leaves that
        /// minimum in place.
        /// </summary>
        public void RefreshXAxisLogaithmic(bool force)
        {
            try
            {
                if (trueData | force)
                {
                    for (int i = 0; i < chart.ChartAreas.Count; i++)
                    {
                        if (_XLogarithmic)
                        {
                            chart.ChartAreas[i].AxisX.Minimum = minXValue;
                            chart.ChartAreas[i].AxisX2.Minimum = minXValue;
                        }
                        chart.ChartAreas[i].AxisX.IsLogarithmic = _XLogarithmic;
                        chart.ChartAreas[i].AxisX2.IsLogarithmic = _XLogarithmic;
                    }
                }
            }
            catch (Exception ex)
            {
                int nerror = 3011;
                MainWindow.statusText = nerror.ToString("#:") + ex.Message;
                Console.Beep();
            }
        }
        /// <summary>
        /// A logarithmic Y axis starts at 1.0, and turning it off sets the minimum to NaN, which
        /// returns it to automatic scaling. Only the primary Y axis is changed.
        /// </summary>
        public void RefreshYAxisLogaithmic(bool force)
        {
            try
            {
                if (trueData | force)
                {
                    for (int i = 0; i < chart.ChartAreas.Count; i++)
                    {
                        if (_YLogarithmic)
                        {
                            chart.ChartAreas[i].AxisY.Minimum = 1.0;
                        }
                        else
                        {
                            chart.ChartAreas[i].AxisY.Minimum = double.NaN;
                        }
                        chart.ChartAreas[i].AxisY.IsLogarithmic = _YLogarithmic;
                    }
                }
            }
            catch (Exception ex)
            {
                int nerror = 3012;
                MainWindow.statusText = nerror.ToString("#:") + ex.Message;
                Console.Beep();
            }
        }
        /// <summary>
        /// With trueData or force, the stored minimum goes to both X axes. Otherwise only the
        /// primary X axis stops being forced to start at zero, which lets automatic scaling begin
        /// near the data.
        /// </summary>
        public void RefreshMinXValue(bool force)
        {
            try
            {

                if (trueData | force)
                {
                    for (int i = 0; i < chart.ChartAreas.Count; i++)
                    {
                        chart.ChartAreas[i].AxisX.Minimum = _minXValue;
                        chart.ChartAreas[i].AxisX2.Minimum = _minXValue;
                        
                    }
                }
                else
                {
                    for (int i = 0; i < chart.ChartAreas.Count; i++)
                    {
                        chart.ChartAreas[i].AxisX.IsStartedFromZero = false;
                    }
                }
            }
            catch (Exception ex)
            {
                int nerror = 3013;
                MainWindow.statusText = nerror.ToString("#:") + ex.Message;
                Console.Beep();
            }
        }

        /// <summary>
        /// Copies colours by position, stopping at the shorter of the series list and the colour
        /// array; errors are ignored.
        /// </summary>
        public void RefreshSeriesColors()
        {
            try
            {
                for (int i = 0; i < Math.Min(chart.Series.Count, seriesColor.Length); i++)
                {
                    chart.Series[i].Color = seriesColor[i];
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Example: series named "A" and "B" with seriesName {"B","A"} both get GUID names first,
        /// then "B" and "A" are assigned without colliding. Series beyond the length of seriesName
        /// keep their names.
        /// </summary>
        public void RefreshSeriesNames()
        {
            try
            {
                int n = Math.Min(chart.Series.Count, seriesName.Length);
                // Old names are captured before any renaming, so a rejected name can be rolled
                // back.
                string[] oldNames = chart.Series.Select(s => s.Name).ToArray();
                // zuerst eindeutige Zwischennamen vergeben, damit Vertauschungen keine Namenskonflikte erzeugen
                for (int i = 0; i < n; i++)
                {
                    chart.Series[i].Name = Guid.NewGuid().ToString();
                }
                for (int i = 0; i < n; i++)
                {
                    // If a new name is rejected, the message goes to the status line and the old
                    // name is tried again; if that also fails, the series keeps its temporary GUID
                    // name.
                    try
                    {
                        chart.Series[i].Name = seriesName[i];
                    }
                    catch (Exception ex)
                    {
                        MainWindow.statusText = ex.Message;
                        try
                        {
                            chart.Series[i].Name = oldNames[i];
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MainWindow.statusText = ex.Message;
            }
        }

        /// <summary>
        /// Replays every stored setting onto the chart in one pass. force is passed only to the
        /// refreshes gated on trueData; the others run unconditionally.
        /// </summary>
        public void RefreshChartSettings(bool force)
        {
            this.Refresh3D();
            this.RefreshShowAxis();
            this.RefreshCrossingX();
            this.RefreshCrossingY();
            this.RefreshXSteps();
            this.RefreshYSteps();
            this.RefreshXReverse(force);
            this.RefreshYReverse(force);
            this.RefreshAxisX2(force);
            this.RefreshAxisY2(force);
            this.RefreshXAxisLogaithmic(force);
            this.RefreshYAxisLogaithmic(force);
            this.RefreshMinXValue(force);
            this.RefreshSeriesColors();
            this.RefreshSeriesNames();
        }

        /// <summary>
        /// After the base move handling, repaints the box and its toolbar.
        /// </summary>
        protected override void OnBoxMove()
        {
            base.OnBoxMove();
            this.Refresh();
            ToolBar.Refresh();
        }


        #region Chart-Event-Procedures

        /// <summary>
        /// Detaches and drops the legend when the chart goes away.
        /// </summary>
        void chart_Disposed(object sender, EventArgs e)
        {
            if (legende != null)
            {
                chart.Legends.Remove(legende);
                legende = null;
            }
        }


        /// <summary>
        /// Resizes the chart only when the box meets both minimums; the toolbar is resized in every
        /// case.
        /// </summary>
        public void Chartbox_Resize(object sender, EventArgs e)
        {
            if (width >= minWidth && this.Height >= minHeight)
                chart.Size = new Size(width - XMargins, height - YMargins);

            ToolBar.Resize();
        }

        /// <summary>
        /// Drops the focus border and sends the box behind its siblings.
        /// </summary>
        void chart_LostFocus(object sender, EventArgs e)
        {
            this.HasFocus = false;
            this.IsBorderLine = false;
            this.SendToBack();
            this.Location = new Point(left + 1, top + 1);
            this.Refresh();
        }

        /// <summary>
        /// Makes this box the global current chart box, which Free clears and the legend dialog
        /// handler reads, and pushes its legend, background and 3D state to the main window menus.
        /// InvalidateRequerySuggested asks WPF's command manager to re-evaluate command
        /// availability.
        /// </summary>
        void chart_GotFocus(object sender, EventArgs e)
        {
            Global.actualChartBox = this;
            this.HasFocus = true;
            this.Location = new Point(left - 1, top - 1);
            this.IsBorderLine = true;
            // Ein Chart muss sich die Hintergrundfarben, Chart ein oder auszuschalten, von der Anwendung holen
            mw.SetChartShowLegendCheckMark(showLegende);
            Global.window.MenuItemChartSetCheckMark(_bgStyle);
            mw.SetChartShow3DCheckMark(_enable3d);

            this.Refresh();
            System.Windows.Input.CommandManager.InvalidateRequerySuggested();
        }


        /// <summary>
        /// Clicking gives the chart keyboard focus, so chart_GotFocus runs and this box becomes
        /// current.
        /// </summary>
        private void chart_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (sender is Chart && (sender as Chart).CanFocus)
            {
                (sender as Chart).Focus();
            }
        }

        void chart_MouseEnter(object sender, EventArgs e)
        {
            chart.Cursor = System.Windows.Forms.Cursor.Current = Cursors.Default;
        }

        void chart_MouseDoubleClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Only the right button opens the popup menu; other buttons do nothing here.
        /// </summary>
        void chart_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button == System.Windows.Forms.MouseButtons.Right)
            {
                PopupMenu.Show(this, e.Location);
            }
        }
        #endregion


        #region Title--------------------------------
        private string _title = "";
        public string title
        {
            get { return _title; }
        }

        /// <summary>
        /// Replaces any existing title with one prefixed "Chart of ", while the title property
        /// returns the bare text. Example: SetTitle("sin x") shows "Chart of sin x" and title
        /// returns "sin x".
        /// </summary>
        public void SetTitle(string s)
        {
            chart.Titles.Clear();
            chart.Titles.Add("Chart of " + s);
            _title = s;
        }


        #endregion


        #region Menüeintraege-------------
        // Popupmenü--------------------
        // Punkt 1
        public void ChartType_Click(object sender, EventArgs e)
        {
            // Kept in the static field so Free can close it.
            chartSeriesDlg = new WindowChartSeries(this);
            chartSeriesDlg.ShowDialog();
        }
        // Punkt 2
        public void ChartAxisSettings_Click(object sender, EventArgs e)
        {
            // Shown modally with the main panel as owner; any exception while showing it is
            // reported with code 3003 and a beep.
            FormChartAxis axisDlg = new FormChartAxis();
            axisDlg.FormBorderStyle = FormBorderStyle.FixedDialog;
            axisDlg.chartBox = this;
            try
            {
                axisDlg.ShowDialog(Global.mainPanel);
            }
            catch (Exception ex)
            {
                int nerror = 3003;
                MainWindow.statusText = nerror.ToString("#:") + ex.Message;
                Console.Beep();
            }
        }
        // Punkt 3
        public void LegendSettings_Click(object sender, EventArgs e)
        {
            // Modal, so the refresh below runs only after the dialog closes; it passes force, so
            // the trueData-gated settings are applied too.
            FormChartSeries seriesDlg = new FormChartSeries(this);
            seriesDlg.FormBorderStyle = FormBorderStyle.FixedDialog;
            seriesDlg.ShowDialog();

            //alle Einstellungen an dieses Chart-Objekt weitergeben
            if (Global.actualChartBox != null) // sonst kann Dialog auch nach dem Löschen offen sein
                Global.actualChartBox.RefreshChartSettings(true);
        }

        #endregion

        #region Undock

        public bool IsUndocked
        {
            get { return form != null; }
        }

        /// <summary>
        /// Toggles undocking. The first click remembers the current parent in homeParent and
        /// creates the undocked window, and the next click closes that window.
        /// </summary>
        public void Undock_Click(object sender, EventArgs e)
        {
            if (!IsUndocked)
            {
                homeParent = this.Parent;
                form = new UndockChartForm(this);
            }
            else
            {
                form.Close();
            }
        }

        #endregion

        /// <summary>
        /// Renders the chart to TIFF in memory, loads it as a bitmap and puts that on the
        /// clipboard. The stream is disposed after the bitmap, because a GDI+ bitmap built from a
        /// stream uses the stream for its whole lifetime.
        /// </summary>
        public void CopyChart()
        {
            Stream myStream = new MemoryStream();
            chart.SaveImage(myStream, ChartImageFormat.Tiff);
            Bitmap b = new Bitmap(myStream);
            Clipboard.SetImage(b);
            b.Dispose();
            myStream.Dispose();
        }

        /// <summary>
        /// Static, so one series dialog reference is shared by every chart box.
        /// </summary>
        public static WindowChartSeries chartSeriesDlg = null;

    }
}
