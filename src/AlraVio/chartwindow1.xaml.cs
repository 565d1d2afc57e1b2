/*
 * A floating WPF tool window lets the user switch the chart type of one ChartBox, and at most one
 * such window is registered at a time through MainWindow.windowChartSeriesSetting. The constructor
 * closes any earlier window, registers itself, wires the main window's commands and restores its
 * position and size from the application settings. Every chart-type button handler follows the
 * same three steps: store the type on the chart box, redraw through Display.PlotChartBox, and
 * record it in Global.lastChartType. SetCheckMark then highlights the matching SeriesButton.
 * Closing saves the bounds back into the settings and clears both static references to the window.
 */
using Microsoft.Win32;
using System;
using System.Drawing;
using System.Security.Cryptography;
using System.Xml.Serialization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.DataVisualization.Charting;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using AlraVio.Properties;
using System.Windows.Controls.Ribbon;

namespace AlraVio
{
    /// <summary>
    /// Interaction logic for chartwindow1.xaml
    /// </summary>
    public partial class WindowChartSeries : Window
    {
        /// <summary>
        /// Opaque colors, because alpha is 255, in pale blue tones; they are static, so every
        /// instance and any other class reading them share one value.
        /// </summary>
        public static System.Windows.Media.Color
            shadowColor = System.Windows.Media.Color.FromArgb(255, 220, 220, 255),
            mouseOverColor = System.Windows.Media.Color.FromArgb(255, 190, 230, 253);
        /// <summary>
        /// Shared width value in WPF device-independent units; changing it affects every reader of
        /// this static field.
        /// </summary>
        public static double buttonWidth = 80;
        /// <summary>
        /// The chart whose seriesType the buttons change; it is null until the constructor assigns
        /// it, so the click handlers need a constructed window.
        /// </summary>
        public ChartBox chartBox = null;

        /// <summary>
        /// Builds the chart-type window for one chart box, enforcing the single-instance rule
        /// before the XAML content is created.
        /// </summary>
        public WindowChartSeries(ChartBox cb)
        {
            if (MainWindow.windowChartSeriesSetting != null)
            {
                MainWindow.windowChartSeriesSetting.Close();
            }
            // Must come before any access to the named SeriesButton controls, which exist only
            // after the XAML is loaded, so SetCheckMark runs last.
            InitializeComponent();
            chartBox = cb;
            MainWindow.windowChartSeriesSetting = this;
            // Registering Closed here is what later saves the bounds and releases the static
            // references; without it a closed window would stay registered.
            Closed += WindowChartSeries_Closed;
            // Handles left clicks anywhere on the window so the custom top strip can act as a drag
            // handle.
            this.MouseLeftButtonDown += WindowChartSeries_MouseLeftButtonDown;

            // Adding the main window's bindings lets those commands execute while keyboard focus
            // is inside this window instead of the main window.
            this.CommandBindings.Add(Global.window.bindingClearAll);
            this.CommandBindings.Add(Global.window.bindingDeleteResults);
            this.CommandBindings.Add(Global.window.bindingCalculate);
            this.Background = GlobalWpf.panelBackground;
            ResizeMode = ResizeMode.CanResizeWithGrip;

            // A zero top edge leaves the upper 29-pixel strip, used for dragging, without a
            // border, while the sides and bottom get a one-unit frame.
            this.BorderThickness = new Thickness(1, 0, 1, 1);
            this.BorderBrush = GlobalWpf.activFrameColor;
            // WPF gives MinHeight and MinWidth precedence over Height and Width, so restored
            // settings smaller than 100 by 120 still open at this minimum size.
            this.MinHeight = 120;
            this.MinWidth = 100;
            // Position and size come from the values stored on the last close; nothing here checks
            // them against the current screen bounds.
            this.Left = Properties.Settings.Default.ChartSeriesWindowLocation.X;
            this.Top = Properties.Settings.Default.ChartSeriesWindowLocation.Y;
            this.Width = Properties.Settings.Default.ChartSeriesWindowSize.Width;
            this.Height = Properties.Settings.Default.ChartSeriesWindowSize.Height;

            // Marks the button matching the chart box's current type, so the window opens showing
            // the active choice.
            SetCheckMark(cb.seriesType);
        }

        /// <summary>
        /// Turns a left click in the top strip into a window move, standing in for a title bar.
        /// </summary>
        void WindowChartSeries_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Point pt = e.GetPosition(this);
            // e.GetPosition(this) is measured from the window's top-left, so only clicks less than
            // 29 units down start a drag; a click at Y = 40 leaves the window still.
            if (pt.Y < 29) this.DragMove();
        }

        /// <summary>
        /// Runs once the window is closed; it saves the bounds and releases the static references
        /// so a new window can be created cleanly.
        /// </summary>
        void WindowChartSeries_Closed(object sender, EventArgs e)
        {
            // The double coordinates are truncated to int, so a Left of 100.7 is stored as 100 and
            // the window can shift by a fraction of a unit per session.
            Properties.Settings.Default.ChartSeriesWindowLocation = new System.Drawing.Point((int)Left, (int)Top);
            Properties.Settings.Default.ChartSeriesWindowSize = new System.Drawing.Size((int)Width, (int)Height);
            // Clearing this reference keeps the single-instance check in the constructor from
            // calling Close on a window that is already closed.
            MainWindow.windowChartSeriesSetting = null;
            // ChartBox also keeps a static reference to this dialog; it is cleared here even
            // though the constructor never sets it.
            ChartBox.chartSeriesDlg = null;
        }

        /// <summary>
        /// Needed because the window draws its own title strip and close button rather than relying
        /// on the system caption.
        /// </summary>
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Setting seriesType before calling PlotChartBox makes the redraw use the new type;
        /// reversing the two lines would redraw with the old one.
        /// </summary>
        private void ButtonChartSerieArea_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Area;
            // A new Display is created for each redraw, so no drawing state carries over from one
            // click to the next.
            new Display().PlotChartBox(chartBox);
            // The chosen type is also kept globally, beyond this one chart box.
            Global.lastChartType = SeriesChartType.Area;
            // Updating the highlight comes last, after the redraw has returned.
            SetCheckMark(SeriesChartType.Area);
        }

        /// <summary>
        /// The Bar type in the charting library draws horizontal bars, unlike Column, which draws
        /// vertical ones.
        /// </summary>
        private void ButtonChartSerieBar_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Bar;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Bar;
            SetCheckMark(SeriesChartType.Bar);
        }

        private void ButtonChartSerieBoxPlot_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.BoxPlot;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.BoxPlot;
            SetCheckMark(SeriesChartType.BoxPlot);
        }
        /// <summary>
        /// In the charting library a Bubble point uses a second Y value for bubble size, so the
        /// redraw depends on the data PlotChartBox supplies.
        /// </summary>
        private void ButtonChartSerieBubble_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Bubble;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Bubble;
            SetCheckMark(SeriesChartType.Bubble);
        }

        /// <summary>
        /// Candlestick, like Stock below, takes four Y values per point in the charting library:
        /// high, low, open and close.
        /// </summary>
        private void ButtonChartSerieCandleStick_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Candlestick;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Candlestick;
            SetCheckMark(SeriesChartType.Candlestick);
        }

        private void ButtonChartSerieColumn_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Column;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Column;
            SetCheckMark(SeriesChartType.Column);
        }

        private void ButtonChartSerieDoughnut_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Doughnut;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Doughnut;
            SetCheckMark(SeriesChartType.Doughnut);
        }

        private void ButtonChartSerieErrorBar_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.ErrorBar;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.ErrorBar;
            SetCheckMark(SeriesChartType.ErrorBar);
        }

        /// <summary>
        /// FastLine and FastPoint are lighter rendering modes in the charting library, meant for
        /// large point counts, with fewer per-point styling options.
        /// </summary>
        private void ButtonChartSerieFastLine_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.FastLine;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.FastLine;
            SetCheckMark(SeriesChartType.FastLine);
        }

        private void ButtonChartSerieFastPoint_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.FastPoint;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.FastPoint;
            SetCheckMark(SeriesChartType.FastPoint);
        }

        private void ButtonChartSerieFunnel_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Funnel;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Funnel;
            SetCheckMark(SeriesChartType.Funnel);
        }

        /// <summary>
        /// Kagi, like Renko, PointAndFigure and ThreeLineBreak, lays points out by changes in value
        /// rather than by their X values.
        /// </summary>
        private void ButtonChartSerieKagi_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Kagi;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Kagi;
            SetCheckMark(SeriesChartType.Kagi);
        }

        private void ButtonChartSerieLine_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Line;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Line;
            SetCheckMark(SeriesChartType.Line);
        }

        private void ButtonChartSeriePie_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Pie;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Pie;
            SetCheckMark(SeriesChartType.Pie);
        }

        private void ButtonChartSeriePoint_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Point;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Point;
            SetCheckMark(SeriesChartType.Point);
        }

        private void ButtonChartSeriePointAndFigure_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.PointAndFigure;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.PointAndFigure;
            SetCheckMark(SeriesChartType.PointAndFigure);
        }

        private void ButtonChartSeriePolar_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Polar;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Polar;
            SetCheckMark(SeriesChartType.Polar);
        }

        private void ButtonChartSeriePyramid_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Pyramid;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Pyramid;
            SetCheckMark(SeriesChartType.Pyramid);
        }

        private void ButtonChartSerieRadar_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Radar;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Radar;
            SetCheckMark(SeriesChartType.Radar);
        }

        /// <summary>
        /// Range and its Bar, Column and Spline variants each take two Y values per point, a low
        /// and a high bound.
        /// </summary>
        private void ButtonChartSerieRange_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Range;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Range;
            SetCheckMark(SeriesChartType.Range);
        }

        private void ButtonChartSerieRangeBar_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.RangeBar;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.RangeBar;
            SetCheckMark(SeriesChartType.RangeBar);
        }

        private void ButtonChartSerieRangeColumn_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.RangeColumn;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.RangeColumn;
            SetCheckMark(SeriesChartType.RangeColumn);
        }

        private void ButtonChartSerieRenko_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Renko;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Renko;
            SetCheckMark(SeriesChartType.Renko);
        }

        private void ButtonChartSerieSpline_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Spline;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Spline;
            SetCheckMark(SeriesChartType.Spline);
        }

        private void ButtonChartSerieSplineArea_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.SplineArea;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.SplineArea;
            SetCheckMark(SeriesChartType.SplineArea);
        }

        private void ButtonChartSerieSplineRange_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.SplineRange;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.SplineRange;
            SetCheckMark(SeriesChartType.SplineRange);
        }

        private void ButtonChartSerieStackedArea_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.StackedArea;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.StackedArea;
            SetCheckMark(SeriesChartType.StackedArea);
        }

        /// <summary>
        /// The 100 variants draw each point as a percentage of the stacked total at its X position,
        /// so every stack reaches the same height.
        /// </summary>
        private void ButtonChartSerieStackedArea100_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.StackedArea100;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.StackedArea100;
            SetCheckMark(SeriesChartType.StackedArea100);
        }

        private void ButtonChartSerieStackedBar_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.StackedBar;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.StackedBar;
            SetCheckMark(SeriesChartType.StackedBar);
        }

        private void ButtonChartSerieStackedBar100_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.StackedBar100;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.StackedBar100;
            SetCheckMark(SeriesChartType.StackedBar100);
        }

        private void ButtonChartSerieStackedColumn_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.StackedColumn;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.StackedColumn;
            SetCheckMark(SeriesChartType.StackedColumn);
        }

        private void ButtonChartSerieStackedColumn100_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.StackedColumn100;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.StackedColumn100;
            SetCheckMark(SeriesChartType.StackedColumn100);
        }

        private void ButtonChartSerieStepLine_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.StepLine;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.StepLine;
            SetCheckMark(SeriesChartType.StepLine);
        }

        /// <summary>
        /// Stock shares the four-value point layout of Candlestick but draws the values as bars
        /// with tick marks.
        /// </summary>
        private void ButtonChartSerieStock_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.Stock;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.Stock;
            SetCheckMark(SeriesChartType.Stock);
        }

        /// <summary>
        /// The last handler keeps the same order as all the others: assign the type, redraw, record
        /// it globally, then update the highlight.
        /// </summary>
        private void ButtonChartSerieThreeLineBreak_Click(object sender, RoutedEventArgs e)
        {
            chartBox.seriesType = SeriesChartType.ThreeLineBreak;
            new Display().PlotChartBox(chartBox);
            Global.lastChartType = SeriesChartType.ThreeLineBreak;
            SetCheckMark(SeriesChartType.ThreeLineBreak);
        }

        /// <summary>
        /// Compares each listed button's own ChartType with ct and sets IsChecked on that basis, so
        /// at the same time it clears every button that does not match.
        /// </summary>
        public void SetCheckMark(System.Windows.Forms.DataVisualization.Charting.SeriesChartType ct)
        {
            // Each assignment sets IsChecked on every call, true or false, so earlier highlights
            // are cleared without any need to track the previous choice.
            ButtonChartSerieArea.IsChecked = ButtonChartSerieArea.ChartType == ct;
            ButtonChartSerieBar.IsChecked = ButtonChartSerieBar.ChartType == ct;
            ButtonChartSerieBubble.IsChecked = ButtonChartSerieBubble.ChartType == ct;
            ButtonChartSerieCandleStick.IsChecked = ButtonChartSerieCandleStick.ChartType == ct;
            ButtonChartSerieColumn.IsChecked = ButtonChartSerieColumn.ChartType == ct;
            ButtonChartSerieDoughnut.IsChecked = ButtonChartSerieDoughnut.ChartType == ct;
            ButtonChartSerieFastLine.IsChecked = ButtonChartSerieFastLine.ChartType == ct;
            ButtonChartSerieFastPoint.IsChecked = ButtonChartSerieFastPoint.ChartType == ct;
            ButtonChartSerieFunnel.IsChecked = ButtonChartSerieFunnel.ChartType == ct;
            ButtonChartSerieKagi.IsChecked = ButtonChartSerieKagi.ChartType == ct;
            ButtonChartSerieLine.IsChecked = ButtonChartSerieLine.ChartType == ct;
            ButtonChartSeriePie.IsChecked = ButtonChartSeriePie.ChartType == ct;
            ButtonChartSeriePoint.IsChecked = ButtonChartSeriePoint.ChartType == ct;
            ButtonChartSeriePointAndFigure.IsChecked = ButtonChartSeriePointAndFigure.ChartType == ct;
            ButtonChartSeriePolar.IsChecked = ButtonChartSeriePolar.ChartType == ct;
            ButtonChartSeriePyramid.IsChecked = ButtonChartSeriePyramid.ChartType == ct;
            ButtonChartSerieRange.IsChecked = ButtonChartSerieRange.ChartType == ct;
            ButtonChartSerieRangeBar.IsChecked = ButtonChartSerieRangeBar.ChartType == ct;
            ButtonChartSerieRangeColumn.IsChecked = ButtonChartSerieRangeColumn.ChartType == ct;
            ButtonChartSerieRenko.IsChecked = ButtonChartSerieRenko.ChartType == ct;
            ButtonChartSerieSpline.IsChecked = ButtonChartSerieSpline.ChartType == ct;
            ButtonChartSerieSplineArea.IsChecked = ButtonChartSerieSplineArea.ChartType == ct;
            ButtonChartSerieSplineRange.IsChecked = ButtonChartSerieSplineRange.ChartType == ct;
            ButtonChartSerieStackedArea.IsChecked = ButtonChartSerieStackedArea.ChartType == ct;
            ButtonChartSerieStackedArea100.IsChecked = ButtonChartSerieStackedArea100.ChartType == ct;
            ButtonChartSerieStackedBar.IsChecked = ButtonChartSerieStackedBar.ChartType == ct;
            ButtonChartSerieStackedBar100.IsChecked = ButtonChartSerieStackedBar100.ChartType == ct;
            ButtonChartSerieStackedColumn.IsChecked = ButtonChartSerieStackedColumn.ChartType == ct;
            ButtonChartSerieStackedColumn100.IsChecked = ButtonChartSerieStackedColumn100.ChartType == ct;
            ButtonChartSerieStepLine.IsChecked = ButtonChartSerieStepLine.ChartType == ct;
            ButtonChartSerieStock.IsChecked = ButtonChartSerieStock.ChartType == ct;
            ButtonChartSerieThreeLineBreak.IsChecked = ButtonChartSerieThreeLineBreak.ChartType == ct;
        }
    }

    #region class SeriesButton
    /// <summary>
    /// A button carrying the chart type it selects plus a checked flag that is shown only through
    /// its background color.
    /// </summary>
    public class SeriesButton : Button
    {
        /// <summary>
        /// Plain auto-property with no change notification, so it is expected to be set once when
        /// the XAML is loaded and compared in SetCheckMark.
        /// </summary>
        public System.Windows.Forms.DataVisualization.Charting.SeriesChartType ChartType { get; set; }

        /// <summary>
        /// The getter returns the stored flag; the setter also restyles the button at once, so the
        /// visual state always follows the last value assigned.
        /// </summary>
        public bool IsChecked
        {
            get { return _ISChecked; }
            set
            {
                _ISChecked = value;
                // A checked button gets a light gray background; an unchecked one goes
                // transparent, letting the panel color show through.
                if (value)
                {
                    this.Background = System.Windows.Media.Brushes.LightGray;
                    this.BorderThickness = new Thickness(1);
                }
                else
                {
                    this.Background = System.Windows.Media.Brushes.Transparent;
                    // The border thickness is the same in both branches, so selection changes only
                    // the background and the button size stays fixed.
                    this.BorderThickness = new Thickness(1);
                }
            }
        }
        /// <summary>
        /// Starts false, but the background is only applied when IsChecked is first set, which
        /// SetCheckMark does for each listed button.
        /// </summary>
        private bool _ISChecked = false;
    }
    #endregion
}
