/*
 * Turns evaluated worksheet results into visible output: charts, label texts, result boxes and
 * tables, with optional speech. ShowResultList drives one refresh pass. It first updates chart,
 * label and undocked result boxes that refer to variables by name. Then it creates a ResultBox for
 * every term flagged Display (a term that ends in '='), and either shows that box or copies its
 * cells into the math box grid. ValToStr is the shared formatter that gives every writer its
 * mantissa, exponent or SI prefix, and unit text, while WriteValue places those pieces and
 * collects spoken text; tables are laid out in two passes that first record each entry's text and
 * start cell, then size the grid and write the recorded text.
 */
namespace AlraVio
{
using System;
using System.Windows.Forms;
using System.Windows.Controls;
using System.Windows.Forms.DataVisualization.Charting;
using System.Drawing;
using System.Numerics;
using System.Windows.Controls.Primitives;
using System.Speech.Synthesis;
using Microsoft.Win32;

    public class Display
    {
	/// <summary>
	/// The math box of the term most recently given a result box by NewResultPos; it stays set
	/// between calls and FastWriteString reads it, so NewResultPos has to run first.
	/// </summary>
	public MathBox aMathBox;
	//------------------------------------------------------------
	private Token CreateReferenz(Box box, TChar[] xs)
	{
	Token tk = null;

	    return tk;
	}
	//------------------------------------------------------------
	private void CheckXValues(ChartBox cb, ref double mini, ref double maxi)
	{
	    // A range that is empty or reversed (mini >= maxi) is reported as an error at the x-axis
	    // token's position, where the chart has an x axis; the caller then continues with mini set
	    // to 0 and maxi set to mini - maxi.
	    if(mini >= maxi)
	    {
	        maxi = mini - maxi;
	        mini = 0;
		if(cb.xAxisToken != null)
		    Error.SetErrorMsg(EN.e517, cb.xAxisToken.col, cb.xAxisToken.row, cb.xAxisToken.box);
	    }
	}
	//------------------------------------------------------------
	private void GetXAxisValues(ChartBox cb, ref Double mini, ref Double step, Number[] n, int pnt)
	{
	// Sets the first x position (mini) and the distance between points (step) for the plotting
	// methods, and writes the X axis bounds. pnt is the number of flat-list values that make one
	// chart point (1, 2 or 4). The x range comes from the first and last entries of a list-valued
	// x-axis variable, from the start value of a scalar x-axis variable, or from the point index
	// when no x axis is assigned; in the last two cases step keeps the caller's value of 1. n is
	// either a flat list or a list of columns, told apart by n[0].list.
	double maxi;

	    if(cb.xAxisToken != null)
	    {
	        if(cb.xAxisToken.list != null)
	        {
	            mini = cb.xAxisToken.list[0].val;
	            maxi = cb.xAxisToken.list[cb.xAxisToken.list.Length - 1].val;
	            // Equal first and last x values give no usable span, so the points are spaced by 1
	            // from mini; mini 3 with five rows per column gives an axis from 3 to 7.
	            if(mini == maxi)
	            {
	                step = 1;
	                if(n[0].list != null) maxi = mini + n[0].list.Length - 1;
	                else maxi = mini + n.Length - 1;
	            }
	            else
	                if(n[0].list != null)
	                {
	                    CheckXValues(cb, ref mini, ref maxi);
	                    step = (maxi - mini) / (n[0].list.Length - 1);
	                }
	                else
	                {
	                    CheckXValues(cb, ref mini, ref maxi);
	                    // Flat data: n.Length values form n.Length / pnt points, so the step per
	                    // value is multiplied by pnt; with x from 0 to 7, eight values and pnt 2,
	                    // the step is 7 / 7 * 2 = 2.
	                    step = (maxi - mini) / (n.Length - 1) * pnt;
	                }
	        }
	        else
	        {
	            mini = cb.xAxisToken.val;
	            if(n[0].list != null)
	            {
	                maxi = mini + (n[0].list.Length - 1);
	            }
	            else
	            {
	                 // A scalar x-axis value starts the axis and each point takes one unit; nine
	                 // values with pnt 4 give maxi = mini + 8 / 4 = mini + 2.
	                 maxi = mini + ((double)(n.Length - 1) / (double)pnt);
	            }
	        }
	    }
	    else
	    {
	        if(n[0].list != null)
	        {
	            maxi = n[0].list.Length - 1;
	        }
	        else
	        {
	            // This is integer division: eight values with pnt 2 end the axis at 7 / 2 = 3,
	            // which matches four points placed at 0 to 3.
	            maxi = (n.Length - 1) / pnt;
		}
		CheckXValues(cb, ref mini, ref maxi);
	    }
	    // Only the first chart area's axis is scaled, whatever number of areas the chart has.
	    cb.chart.ChartAreas[0].AxisX.Minimum = mini;
	    cb.chart.ChartAreas[0].AxisX.Maximum = maxi;
	}
	//------------------------------------------------------------
	private void XPlotSerie1(ChartBox cb, string serie, Number[] n)
	{
	// Adds one y value per point. x is taken from the x-axis list element at the same index when
	// that list has exactly as many entries as the data, and from the index 0, 1, 2 otherwise;
	// unlike PlotSerie1 it does not call GetXAxisValues.
	Series s;

	    s = cb.chart.Series[serie];

	    if(cb.xAxisToken != null && n.Length == cb.xAxisToken.list.Length)
	    {
	        cb.chart.ChartAreas[0].AxisX.Minimum = cb.xAxisToken.list[0].val;
	        Number[] nm = cb.xAxisToken.list;
		for(int i = 0; i < n.Length; i++)
		{
		    s.Points.AddXY(nm[i].val, n[i].val);
		}
	    }
	    else
		for(int i = 0; i < n.Length; i++)
		{
		    s.Points.AddXY(i, n[i].val);
		}
	}
	//------------------------------------------------------------
	private void PlotSerie1(ChartBox cb, string serie, Number[] n)
	{
	// Single-value series: each element of n becomes one point at x = mini + i * step, where mini
	// and step come from GetXAxisValues with pnt 1.
	Double mini = 0, step = 1;
	Series s;

	    s = cb.chart.Series[serie];

	    GetXAxisValues(cb, ref mini, ref step, n, 1);
	    for(int i = 0; i < n.Length; i++)
	    {
	        s.Points.AddXY(mini, n[i].val);
	        mini += step;
	    }
	}
	//------------------------------------------------------------
	private void PlotSerie2(ChartBox cb, string serie, Number[] n, int j)
	{
	// Two y values per point, as range, bubble and point-and-figure charts need. A flat list is
	// read in consecutive pairs, so six values give the points (n0,n1), (n2,n3) and (n4,n5), and
	// an odd last value is dropped. A list of columns pairs column j with column j + 1 row by row.
	Series s;
	double mini, step;

	    s = cb.chart.Series[serie];
	    mini = 0; step = 1;

	    GetXAxisValues(cb, ref mini, ref step, n, 2);

	    if(n[0].list == null)
	    {
		for(int i = 1; i < n.Length; i += 2)
		{
		    s.Points.AddXY(mini, new object[] { n[i - 1].val, n[i].val });
		    mini += step;
		}
	    }
	    else
	    {
	        // Nothing is plotted unless column j + 1 exists.
	        if(n.Length > j + 1)
	        {
		    for(int i = 0; i < n[0].list.Length; i++)
		    {
		        s.Points.AddXY(mini, new object[] { n[j].list[i].val, n[j + 1].list[i].val });
		        mini += step;
		    }
	        }
	    }
	}
	//------------------------------------------------------------------------------
	private void PlotSerie2UpDown(ChartBox cb, string serie, Number[] n, int j)
	{
	// Works like PlotSerie2, but for column data each pair is stored with the larger value first.
	// A row such as (3, 7) is stored as (7, 3), and cb.trueData is cleared to record that the
	// input was reordered; PlotSerie sets trueData back to true before each series.
	Double mini = 0, step = 1;
	Series s;

	    s = cb.chart.Series[serie];

	    GetXAxisValues(cb, ref mini, ref step, n, 2);

	    if(n[0].list == null)
	    {
		for(int i = 1; i < n.Length; i += 2)
		{
		    s.Points.AddXY(mini, new object[] { n[i - 1].val, n[i].val });
		    mini += step;
		}
	    }
	    else
		if(n.Length > j + 1)
		{
		    for(int i = 0; i < n[0].list.Length; i++)
		    {
		        if(n[j].list[i].val > n[j + 1].list[i].val)
			    s.Points.AddXY(mini, new object[] { n[j].list[i].val, n[j + 1].list[i].val });
		        else
			{
			    s.Points.AddXY(mini, new object[] { n[j + 1].list[i].val, n[j].list[i].val });
			    cb.trueData = false;
			}
		        mini += step;
		    }
		}
		else
		    for(int i = 0; i < n[0].list.Length; i++)
		    {
		        // Used when column j + 1 does not exist: column j alone
		        // supplies both values of each point, giving ranges of zero height.
		        s.Points.AddXY(mini, new object[] { n[j].list[i].val, n[j].list[i].val });
		        mini += step;
		    }
	}
	//------------------------------------------------------------
	private void xPlotSerie4(Chart c, string serie, Number[] n, int j)
	{
	    // Builds four-value points from columns j to j + 3, using the row index as x instead of
	    // GetXAxisValues. A flat list, or a column list that is too short, repeats a single value
	    // four times. Only the full four-column branch returns before the status message and the
	    // beep at the end.
	    if(n[0].list == null)
	    {
		for(int i = 0; i < n.Length; i++)
		{
		    c.Series[serie].Points.AddXY(i, new object[] { n[i].val, n[i].val, n[i].val, n[i].val });
		}
	    }
	    else
		if(n[0].list.Length >= j + 3)
		{
		    for(int i = 0; i < n[0].list.Length; i++)
		    {
		        c.Series[serie].Points.AddXY(i, new object[] { n[j].list[i].val, n[j + 1].list[i].val, n[j + 2].list[i].val, n[j + 3].list[i].val });
		    }
		    return;
		}
	        else
		    for(int i = 0; i < n[0].list.Length; i++)
		    {
		        c.Series[serie].Points.AddXY(i, new object[] { n[j].list[i].val, n[j].list[i].val, n[j].list[i].val, n[j].list[i].val});
		    }
	    MainWindow.statusText = Error.t[249];
	    Console.Beep();
	}
	//------------------------------------------------------------
	private void PlotSerie4(ChartBox cb, string serie, Number[] n, int j)
	{
	// Four y values per point for stock and candlestick charts. A flat list is read in groups of
	// four consecutive values, and a list of columns uses columns j to j + 3 for each row. Only
	// the column branch with enough entries returns early; every other path, the flat-list one
	// included, ends by setting the status text and beeping.
	Double mini = 0, step = 1;

	    GetXAxisValues(cb, ref mini, ref step, n, 4);

	    if(n[0].list == null)
	    {
		// i points at the last value of each group, so eleven values give two points and the
		// trailing three values are ignored.
		for(int i = 3; i < n.Length; i += 4)
		{
		    cb.chart.Series[serie].Points.AddXY(mini, new object[] { n[i - 3].val, n[i - 2].val, n[i - 1].val, n[i].val });
		    mini += step;
		}
	    }
	    else
	    {
	        if(n.Length > j + 3)
		{
		    for(int i = 0; i < n[0].list.Length; i++)
		    {
		        cb.chart.Series[serie].Points.AddXY(mini, new object[] { n[j].list[i].val, n[j + 1].list[i].val, n[j + 2].list[i].val, n[j + 3].list[i].val });
			mini += step;
		    }
		    return;
                }
            }
	    MainWindow.statusText = Error.t[249];
	    Console.Beep();
	}

	//------------------------------------------------------------
	private int PlotSerie(ChartBox cb, string serie, Number[] n, int idx)
	{
	// Plots one series and returns how many columns of the data it consumed (1, 2 or 4);
	// PlotChartBox adds that count to its column index. idx is the first column to use, or -1 for
	// a flat list.
	int rst = 1;
	int col = cb.chart.Series.IndexOf(serie);
	// Marker styles are chosen per series in a cycle of nine, so the series at index 10 uses
	// cb.markerStyle[1].
	int m = col % 9;

	    cb.chart.Series[serie].IsValueShownAsLabel = cb.showLabel;

	    // trueData and the status text are reset so that a message or reorder flag from the
	    // previous series does not carry over.
	    cb.trueData = true;
	    MainWindow.statusText = "";
	    try
	    {
	        switch(cb.seriesType)
	        {
	            case SeriesChartType.Bubble :
		        // Without a configured marker, bubbles get circles only for flat data; column data
		        // keeps the marker the series already has.
		        if(cb.markerStyle[m] == MarkerStyle.None)
		        {
		            if(n[0].list == null) cb.chart.Series[serie].MarkerStyle = MarkerStyle.Circle;
		        }
		        else cb.chart.Series[serie].MarkerStyle = cb.markerStyle[m];
	                // Custom chart property set so bubble labels are not taken from the bubble
	                // size.
	                cb.chart.Series[serie]["BubbleUseSizeForLabel"] = "false";
		        cb.chart.Series[serie].YValuesPerPoint = 2;
		        cb.YValuesPerPoint = 2;

		        PlotSerie2(cb, serie, n, idx);
		        rst = 2;
		    break;

	            case SeriesChartType.SplineRange :
		        cb.chart.Series[serie].YValuesPerPoint = 2;
		        cb.YValuesPerPoint = 2;

		        PlotSerie2UpDown(cb, serie, n, idx);
		        rst = 2;
		    break;

	            case SeriesChartType.RangeColumn :
	            case SeriesChartType.Range :
	            case SeriesChartType.RangeBar :
		        cb.chart.Series[serie].YValuesPerPoint = 2;
		        cb.YValuesPerPoint = 2;

		        PlotSerie2(cb, serie, n, idx);
		        rst = 2;
		    break;

	            case SeriesChartType.Candlestick :
		    case SeriesChartType.Stock :
		        PlotSerie4(cb, serie, n, idx);
		        cb.YValuesPerPoint = 4;
		        rst = 4;
		    break;

	            case SeriesChartType.PointAndFigure :
		        cb.chart.Series[serie].YValuesPerPoint = 2;
		        cb.YValuesPerPoint = 2;

		        PlotSerie2(cb, serie, n, idx);
		        rst = 2;
		    break;

	            default :
		        // Single-value chart types: a flat list is plotted whole, otherwise only column
		        // idx is used.
		        if(idx < 0) PlotSerie1(cb, serie, n);
		        else PlotSerie1(cb, serie, n[idx].list);
		        cb.YValuesPerPoint = 1;
		        rst = 1;
		    break;
	        }
	    }
	    catch(Exception ex)
	    {
	        // A plotting failure is shown in the status bar and counts as one consumed column, so
	        // the caller's column loop still moves forward and ends.
	        MainWindow.statusText = 3015.ToString("#:") + ex.Message;
	        return 1;
	    }
	return rst;
	}
	//------------------------------------------------------------
	public void PlotChartBox(ChartBox cb)
	{
	// Rebuilds the series of one chart from its assigned variable. A flat list gives one series; a
	// list of columns gives one series per group of columns, and the chart type sets the group
	// size. The error position is set to the chart's reference box before plotting starts.
	string serie = "";

	    if(cb.token != null)
	    {
	        Error.SetErrorPos(-1, -1, cb.referenceBox);
	        try
	        {
	            // Only a variable holding a list can be plotted; anything else adds a title saying
	            // so.
	            if(cb.token.id == SymbolIdent.Variable && cb.token.list != null)
	            {
	                cb.RefreshChartSettings(true);

	                // A flat list (its first element has no inner list) replaces all existing
	                // series with the single series Serie1.
	                if(cb.token.list[0].list == null)
	                {
		            cb.chart.Series.Clear();
		            serie = "Serie1";
		            cb.chart.Series.Add(serie);
	                    cb.chart.Series[serie].ChartType = cb.seriesType;
	                    PlotSerie(cb, serie, cb.token.list, -1);
		            cb.cntSeries = 1;
	                }
	                else
	                {
		            // Renko, three-line-break, Kagi and point-and-figure charts are rejected for
		            // column data, with an error at the variable's position and a status message.
		            switch(cb.seriesType)
		            {
		                case SeriesChartType.Renko  :
		                case SeriesChartType.ThreeLineBreak :
		                case SeriesChartType.Kagi :
		                case SeriesChartType.PointAndFigure : 
		                    Error.SetErrorMsg(EN.e600, cb.token.col, cb.token.row, cb.referenceBox);
				    Console.Beep();
				    MainWindow.statusText = Error.t[248];
		                break;

			        default :
				    cb.chart.Series.Clear();
				    int j = 0;
				    // i is the next unused column and j counts series. Each PlotSerie call moves i
				    // by 1, 2 or 4, so eight columns plotted as stock data yield two series.
				    for(int i = 0; i < cb.token.list.Length; )
				    {
				        if(j < cb.seriesName.Length)
				        {
					    serie = cb.seriesName[j];
				        }
				        else 
					{
					    // Series beyond the configured names are called "Series 2", "Series 3" and
					    // so on, numbered from 1.
					    serie = "Series " + (j + 1).ToString();
					}

				        cb.chart.Series.Add(serie);
					cb.chart.Series[serie].ChartType = cb.seriesType;
				        // Colours cycle through seriesColor by series number.
				        cb.chart.Series[serie].Color = cb.seriesColor[j % cb.seriesColor.Length];
				        i += PlotSerie(cb, serie, cb.token.list, i);

					j++;
				    }
				break;
			    }
		            // cntSeries records the number of columns, not the number of series created.
		            cb.cntSeries = cb.token.list.Length;
	                }
	            }
	            else
	            {
	                cb.chart.Titles.Add("Assigned variable not applicable");
	            }
	        }
	        catch(Exception ex)
	        {
	            Error.UseErrorTextPos("Runtime error < can not plot result: " + 3016.ToString("#:") + ex.Message + " >");
	        }
	    }
	}
	//------------------------------------------------------------
	private void WriteChartBoxes()
	{
	// Walks the global box list and redraws every chart box whose reference text is set. The
	// reference is looked up as a grid variable, or built by CreateReferenz when it contains a
	// semicolon. A failed overload check reports an error and returns at once, so later chart
	// boxes are not updated in this pass.
	ChartBox cb;
	Box box;

	Token tk;
	TChar[] xs = new TChar[64];

	    tk = null;
	    box = Global.boxList;
	    while(box != null)
	    {
	        if(box.boxType == BoxType.Chart)
	        {
		    cb = (ChartBox)box;
		    // A zero first character means no reference has been entered.
		    if(cb.referenceText[0].dblChar != 0)
		    {
			Tools.CopyTXString(cb.referenceText, out xs);
			string xs1 = ListTools.XToStr(xs);
			if(xs1.IndexOf(';') < 0)
			    tk = ListTools.gridList.SearchToken(xs);
			else tk = CreateReferenz(box, xs);

			if(tk != null)
			{
			    if(Global.mathEngine.CheckOverload(ref tk, xs, tk) == false)
			    {
			        Error.SetErrorMsg(EN.e203, tk.col, tk.row, cb.referenceBox);
				return;
			    }
			    cb.token = tk;

	                    if((tk.typeFlag & NumTypeFlagSet.List) != 0)
		            {
	                        // The chart areas are recreated under the names Area0, Area1 and so
	                        // on, keeping their count, and the colours are reapplied for each one.
	                        int n = cb.chart.ChartAreas.Count;
				cb.chart.ChartAreas.Clear();
	                        for(int i = 0; i < n; i++)
	                        {
	                            cb.chart.ChartAreas.Add("Area" + i.ToString());
	                            cb.SetColors();
	                        }
				// The x-axis variable must be resolved before PlotChartBox, because GetXAxisValues
				// reads cb.xAxisToken during plotting.
				InitXAxisScale(cb);
				PlotChartBox(cb);
			    }
			    else
			    {
			        // Non-list variables and unknown names leave an empty chart with this title;
			        // Titles[0] must already exist.
			        cb.chart.Titles[0].Text = "Assigned variable not applicable";
				cb.chart.Series.Clear();
			    }
			}
			else
			{
			    cb.chart.Titles[0].Text = "Assigned variable not applicable";
			    cb.chart.Series.Clear();
			}
		    }
	        }
	        box = box.next;
	    }
	}
	//---------------------------------------------------------
	private void InitXAxisScale(ChartBox cb)
	{
	// Looks up the x-axis variable by xAxisName and stores it in cb.xAxisToken. A name that is not
	// found stores null, which the plotting methods treat as no x axis. Nothing changes when no
	// x-axis reference box is set.
	TChar[] xs = new TChar[64];

	    if(cb.xAxisReferenzBox == null) return;
	    Tools.CopyTXString(cb.xAxisName, out xs);

	    cb.xAxisToken = ListTools.gridList.SearchToken(xs);
	}
	//------------------------------------------------------------
	public string GetPreFormat(ResultBox rb)
	{
	    // FormatText uses '#' to mark where the value goes. This returns the text before it, so
	    // "Total # kg" gives "Total ". Text without '#' has no prefix part.
	    if(IsFormatText(rb))
	    {
		int j = rb.FormatText.IndexOf("#");

		if(j >= 0)
		{
		    return rb.FormatText.Substring(0, j);
		}
	    }
	return "";
	}

	//------------------------------------------------------------
	public string GetPostFormat(ResultBox rb)
	{
	    // Returns the text after '#', so "Total # kg" gives " kg"; a text without '#' is returned
	    // whole, to be appended after the value.
	    if(IsFormatText(rb))
	    {
	        int j = rb.FormatText.IndexOf("#");
	
	        if(j >= 0)
	        {
		    if(j < rb.FormatText.Length) return rb.FormatText.Substring(j + 1);
	        }
	        else return rb.FormatText;
	    }
	return "";
	}

	//------------------------------------------------------------
	public void WriteLabel(LabelBox lb, Token tk)
	{
	// Builds a label's text for a numeric token. When FormatList holds an entry for the token's
	// name, a hidden ResultBox placed by NewResultPos carries that format for ValToStr and for the
	// '#' texts. Otherwise the settings of the token's own math box are used. The parts are joined
	// as prefix text, mantissa, exponent, unit and suffix text.
	string rlStr = "", expoStr = "", unitStr = "", talk = "";
	bool exPrefix;
	MathBox mb = (MathBox)tk.box;

	FormatNode fnTable = null;
	ResultBox rb = null;

	    fnTable = FormatList.FindSymbol(tk.name);
	    if(fnTable != null)
	    {
	        rb = NewResultPos(tk);
	        rb.displaySubMode = mb.displaySubMode;
	        rb.displayMode = mb.displayMode;
	        rb.Visible = false;

		fnTable = FormatList.SetResult(ref rb, fnTable, tk.unit != null);
	        ValToStr(rb, tk, out rlStr, out expoStr, out exPrefix, out unitStr, out talk);
	    }
	    else
	    {
	        ValToStr(mb, tk, out rlStr, out expoStr, out exPrefix, out unitStr, out talk);
	    }

	    if(rb != null)
	    {
	        rlStr = GetPreFormat(rb) + rlStr;
	    }
	    // Labels are plain text, so an exponent is written as " E" plus its digits, as in "1.5
	    // E-3", while an SI prefix follows the mantissa directly, as in "1.5m".
	    if(expoStr != "")
	    {
	        if(!exPrefix) rlStr = rlStr + " E" + expoStr;
	        else rlStr += expoStr;
	    }
	    rlStr += unitStr;

	    if(rb != null)
	    {
		rlStr += GetPostFormat(rb);
	    }
	    lb.Text = rlStr;
	}

	//------------------------------------------------------------
	public void WriteLabelBox(LabelBox lb, Token n)
	{
	    // Picks the label text by type flag in a fixed order: numeric values, then logical, string
	    // and endless. A token with none of these flags leaves the label text unchanged.
	    if((n.typeFlag & (NumTypeFlagSet.Value | 
		    NumTypeFlagSet.tfComplex | NumTypeFlagSet.Matrix)) != 0)
	    {
		WriteLabel(lb, n);
	    }
	    else 
		if((n.typeFlag & NumTypeFlagSet.Boolean) != 0)
		{
		    // Number.IsNull decides FALSE; every other logical value shows TRUE.
		    if(Number.IsNull(n)) lb.Text = "FALSE";
		    else lb.Text = "TRUE";
		}
		else 
		    if((n.typeFlag & NumTypeFlagSet.tfString) != 0)
		    {
		        lb.Text = n.text;
		    }
		    else
		        if((n.typeFlag & NumTypeFlagSet.Endless) != 0)
		        {
			    lb.Text = '∞'.ToString();
		        }
	}

	//------------------------------------------------------------
	private void WriteLabelBoxes()
	{
	// Fills every label box that refers to a variable, skipping boxes whose infoText flag is set.
	// Lists show "{Field}", and unknown names show the reference text followed by " ?". As with
	// charts, a failed overload check ends the whole pass.
	LabelBox lb;
	Box box;
	Token tk;
	TChar[] xs = new TChar[64];

	    box = Global.boxList;
	    while(box != null)
	    {
	        if(box.boxType == BoxType.Label)
	        {
	            lb = (LabelBox)box;
		    if(!lb.infoText)
		    {
		    Tools.CopyTXString(lb.reference, out xs);
		    string xs1 = ListTools.XToStr(xs);

		    tk = ListTools.gridList.SearchToken(xs);
		    if(tk != null)
		    {
			if(Global.mathEngine.CheckOverload(ref tk, xs, tk) == false)
			{
			    Error.SetErrorMsg(EN.e203, tk.col, tk.row, (MathBox)tk.box);
			    return;
			}

	                if((tk.typeFlag & NumTypeFlagSet.List) == 0)
	                {
		            WriteLabelBox(lb, tk);
		        }
		        else DisplayTools.WriteTextToLabel(lb, "{Field}", false);
		    }
		    else
		    {
			DisplayTools.WriteTextToLabel(lb, lb.referenceText + " ?", false);
		    }
		    }
	        }
	        box = box.next;
	    }
	}

	//------------------------------------------------------------
	private void WriteTChar(TextGrid rg, TChar c)
	{
	    // Puts one character at the grid cursor and lets IncCursor advance it; unlike the
	    // FastWrite methods it does not check whether the cell is occupied.
	    rg.textCell[rg.actCol, rg.actRow] = c;
	    rg.IncCursor();
	}
	

	//------------------------------------------------------------
	private void WriteResultFrames()
	{
	// Refreshes result boxes shown in an undocked form. Only variables holding a list of columns
	// can be shown there; a scalar or a flat list leaves the form unchanged, sets an error status
	// text and beeps.
	Box box;
	Token tk;
	TChar[] xs = new TChar[64];

	    box = Global.boxList;
	    tk = null;
	    while(box != null)
	    {
	        if(box.boxType == BoxType.btResult && ((ResultBox)box).formUndock != null)
	        {
		    Tools.CopyTXString(((ResultBox)box).referenceText, out xs);
		    string xs1 = ListTools.XToStr(xs);

		    tk = ListTools.gridList.SearchToken(xs);
		    if(tk != null)
		    {
			if(Global.mathEngine.CheckOverload(ref tk, xs, tk) == false)
			{
			    Error.SetErrorMsg(EN.e203, tk.col, tk.row, (MathBox)tk.box);
			    return;
			}

		        if(tk.list != null && tk.list[0].list != null)
		        {
		            WriteArray((ResultBox)box, tk);
	                    ((ResultBox)box).formUndock.ShowResult((ResultBox)box);
		        }
		        else 
		        {
		            MainWindow.statusText = "Error: " + tk.name + " - " + Error.t[264];
				    Console.Beep();
		        }
		    }
	        }
	        box = box.next;
	    }
	}

	//------------------------------------------------------------
	private int GetGridColumns(ResultBox rb, Number n)
	{
	// Estimates a table's width in characters by formatting each column's largest value. Each
	// column adds its mantissa length, plus 1 for a prefix or the exponent length plus 4, plus 1
	// separator. A column whose largest value formats as "12.5" with no exponent counts
	// 4 + 1 = 5.
	string resultString = "";
	string exponentString = "";
	string unitString = "";
	string talk = "";

	bool exPrefix = false;

	int cnt = 0;

	    for(int i = 0; i < n.list.Length; i++)
	    {
	        n.list[i].ListLimits();
	        ValToStr(rb, n.list[i].nex.maxListValue, out resultString, out exponentString, out exPrefix, out unitString, out talk);
	        cnt += resultString.Length;
	        if(exPrefix) cnt += 1;
	        else
	            if(exponentString.Length > 0)
	            {
		        cnt += exponentString.Length;
		        cnt += 4;
	            }
	        cnt ++;
	    }
	    return cnt;
	}


	//------------------------------------------------------------
	private void ShowTableGrid(ResultBox rb, Number tk)
	{
	// Adds silver guide lines to a table. Each column gets a vertical line at the middle of the
	// cell left of its first entry; the rectangle height is the column's row count times the row
	// height, plus one row when the axis row is shown. Horizontal lines are then added every fifth
	// row, from x 0 to the right edge of cell highCol.
	Rectangle rg;

	    for(int q = 0; q < tk.list.Length; q++)
	    {
	        rg = rb.CellRect(tk.list[q].list[0].col - 1, 0);
	        rg.X += rg.Width / 2;
	        rg.Width = rg.X;
	        if(((MathBox)tk.box).TableAxisVisible) rg.Height = rg.Height * (tk.list[q].list.Length + 1);
	        else rg.Height = rg.Height * tk.list[q].list.Length;
	        rb.AddDrawItem(DrawSign.dsLine, rg, new System.Drawing.Pen(Color.Silver, 1), "ColumnLine");
	    }

	    rg = rb.CellRect(rb.textGrid.highCol, 0);
	    int y = rg.Bottom - 1;
	    int h = rg.Height;
	    rg.Width = rg.Right;
	    rg.X = 0;
	    rg.Y = y;
	    rg.Height = y;
	    // h becomes five row heights, the distance between two horizontal lines.
	    h *= 5;
	    for(int i = 0; i < tk.list[0].list.Length; i += 5)
	    {
	        rb.AddDrawItem(DrawSign.dsLine, rg, new System.Drawing.Pen(Color.Silver, 1), "RowLine");
	        rg.Y += h;
	        rg.Height = rg.Y;
	    }
	}

	//------------------------------------------------------------
	private void HideTableGrid(ResultBox rb, Number tk)
	{
	}

	//------------------------------------------------------------
	public void WriteArray(ResultBox rb, Number tk)
	{
	    // Dispatches a list result. A flat list goes to WriteDataRow. A list of lists whose first
	    // inner list has more than one entry is transposed into a new Token first, so WriteTable
	    // receives the swapped orientation, while single-entry inner lists are written as they
	    // are. Non-list values are ignored.
	    if((tk.typeFlag & NumTypeFlagSet.List) == 0) return;

	    if((tk.list[0].typeFlag & NumTypeFlagSet.List) == 0)
	    {
		WriteDataRow(rb, tk);
	    }
	    else
	    {
		if(tk.list[0].list.Length > 1)
		{
		    Token ntk = new Token();
		    ntk.Transpose(tk);
		    WriteTable(rb, ntk);
		}
		else WriteTable(rb, tk);
	    }
	}

	//------------------------------------------------------------
	public void WriteTable(ResultBox rb, Number tk)
	{
	// Writes a list of columns into the result box grid in two passes. Pass one formats every
	// entry with WriteValue in fast mode, which only records the text pieces and start cell in the
	// entry's NumberExtension and widens usedCol and usedRow. The grid arrays are then allocated
	// to exactly that size, and pass two copies the recorded text into the empty cells.
	string resultString = "";
	string exponentString = "";
	string talk = "";
	string unitString = "";

	int dotPos = 0, actCol, h = 0;
	bool exPrefix = false;
	Number n;

	    rb.tok = (Token)tk;

	    if(rb.TableAxisVisible)
	    {
		// With the axis shown, the leftmost columns hold the row numbers and row 0 holds the
		// column numbers. For 12 rows the axis takes the width of "12" plus one, so usedCol starts
		// at 3 and the first data column at 4.
		rb.textGrid.actCol = tk.list[0].list.Length.ToString().Length + 1;
		rb.textGrid.usedCol = rb.textGrid.actCol;
		rb.textGrid.actRow = 1;
		rb.textGrid.usedRow = rb.textGrid.actRow;
		h = 1;
	    }
	    else
	    {
	    	    rb.textGrid.actCol = 0;
	    	    rb.textGrid.usedCol = 0;
	    	    rb.textGrid.actRow = 0;
	    	    rb.textGrid.usedRow = 0;
	    }

	    for(int i = 0; i < tk.list.Length; i++)
	    {
		// ListLimits must succeed for every column because its maxListValue sets the decimal
		// alignment; a failure returns before any cells are allocated or written.
		if(!tk.list[i].ListLimits())
		{
		    return;
		}
		ValToStr(rb, tk.list[i].nex.maxListValue, out resultString, out exponentString, out exPrefix, out unitString, out talk);
		// The dot position of the column's largest value is the alignment point. For a maximum of
		// "123.4" it is 3, and WriteValue pads "5.2" to "  5.2" so the dots line up; values
		// without a dot use their full length.
		dotPos = resultString.IndexOf(".");
		if(dotPos < 0) dotPos = resultString.Length;
		// Each column starts one cell after the widest cell written so far.
		actCol = rb.textGrid.usedCol + 1;
		rb.textGrid.actCol = actCol;
		rb.textGrid.actRow = h;
		for(int k = 0; k < tk.list[i].list.Length; k++)
		{
		    Number ni = tk.list[i].list[k];

		    if(ni.nex == null)
		    {
		        ni.nex = new NumberExtension();
		    }
		    // The recorded pieces are cleared so that PutFastGridString treats the next piece as
		    // the first one and records a fresh start cell.
		    ni.nex.resultLength = 0;
		    ni.nex.resultString = "";
		    ni.nex.exponentString = "";
		    ni.nex.postResultString = "";
		    ni.nex.unitString = "";

		    if((ni.typeFlag & NumTypeFlagSet.Boolean) != 0)
		    {
		        if(Number.IsNull(ni)) PutFastGridString(rb.textGrid, "FALSE", ni);
		        else PutFastGridString(rb.textGrid, "TRUE", ni);
		    }
		    else
		        if((ni.typeFlag & NumTypeFlagSet.tfString) != 0)
		        {
			    PutFastString(rb, ni);
		        }
		        else
			    if((ni.typeFlag & NumTypeFlagSet.Endless) != 0)
			    {
			        for(int j = 1; j < dotPos; j++)
			        {
				    PutFastGridString(rb.textGrid, " ", ni);
			        }
			        PutFastGridString(rb.textGrid, "¥", ni);
			    }
			    else
			        if((ni.typeFlag & NumTypeFlagSet.Nil) != 0)
			        {
			            PutFastGridString(rb.textGrid, "NIL", ni);
			        }
			        else
				    if((ni.typeFlag & (NumTypeFlagSet.Value | NumTypeFlagSet.tfComplex | NumTypeFlagSet.Matrix)) != 0)
				    {
				        WriteValue(rb, ni, dotPos, true);
			                // usedCol takes the widest entry so that the next column starts after
			                // it.
			                rb.textGrid.usedCol = Math.Max(rb.textGrid.usedCol, rb.textGrid.actCol);
				    }
		    rb.textGrid.actCol = actCol;
		    rb.textGrid.actRow++;
	        }
	    }

	    // Allocation replaces the grid contents, so anything placed before this point is discarded
	    // and the FastWrite methods below find empty cells.
	    rb.textGrid.textCell = new TChar[rb.textGrid.usedCol + 1, rb.textGrid.usedRow + 1];
	    rb.textGrid.rootInfo = new RootInfo[rb.textGrid.usedCol + 1, rb.textGrid.usedRow + 1];

	    rb.textGrid.colCount = rb.textGrid.usedCol + 1;
	    rb.textGrid.rowCount = rb.textGrid.usedRow + 1;

	    if(rb.TableAxisVisible)
	    {
		WriteVerticalListAxis(rb, tk);
	    }

	    n = null;
	    for(int i = 0; i < tk.list.Length; i++)
	    {
		if(rb.TableAxisVisible)
		{
	    	    // Column numbers start at 1 and are written in bold above the recorded start cell
	    	    // of the column's first entry.
	    	    rb.textGrid.actCol = tk.list[i].list[0].col;
	    	    rb.textGrid.actRow = 0;
		    FastWriteBoldGridString(rb.textGrid, (i + 1).ToString());
		}
		for(int k = 0; k < tk.list[i].list.Length; k++)
		{
		    n = tk.list[i].list[k];
	    	    rb.textGrid.actCol = n.col;
	    	    rb.textGrid.actRow = n.row;
		    // Pieces are written in the order they were recorded; the exponent goes through
		    // FastWriteGridExpoString so its cells carry the exponent flag.
		    if(n.nex != null)
		    {
		    	FastWriteGridString(rb.textGrid, n.nex.resultString);
			if((n.typeFlag & NumTypeFlagSet.Endless) != 0 && rb.textGrid.actCol > n.col)
			{
			    rb.textGrid.textCell[rb.textGrid.actCol - 1, rb.textGrid.actRow].flags |= CharFlagSet.Symbol;
			}
			if(n.nex.exponentString != "")
			{
			    FastWriteGridExpoString(rb.textGrid, n.nex.exponentString);
			}

			if(n.nex.postResultString != "")
			{
			    FastWriteGridString(rb.textGrid, n.nex.postResultString);
			}
			if(n.nex.unitString != "")
			{
			    FastWriteGridString(rb.textGrid, n.nex.unitString);
			}
		    }
		}
	    }
	    rb.SetUsedSize();
	}

	//------------------------------------------------------------
	public void WriteDataRow(ResultBox rb, Number tk)
	{
	// Writes a flat list with the same two passes as WriteTable: entries are formatted in fast
	// mode and recorded, the grid is sized from usedCol and usedRow, then the recorded text is
	// copied in. Every entry starts at usedCol + 1 on row h, so the list is laid out along one
	// row.
	string resultString = "";
	int dotPos = 0, actCol, h = 0;

	    rb.tok = (Token)tk;

	    if(rb.TableAxisVisible)
	    {
		rb.textGrid.actCol = tk.list.Length.ToString().Length + 1;
		rb.textGrid.usedCol = rb.textGrid.actCol;
		rb.textGrid.actRow = 1;
		rb.textGrid.usedRow = rb.textGrid.actRow;
		h = 1;
	    }
	    else
	    {
	    	    rb.textGrid.actCol = 0;
	    	    rb.textGrid.usedCol = 0;
	    	    rb.textGrid.actRow = 0;
	    	    rb.textGrid.usedRow = 0;
	    }

	    for(int i = 0; i < tk.list.Length; i ++)
	    {
		dotPos = resultString.IndexOf(".");
		if(dotPos < 0) dotPos = resultString.Length;
		actCol = rb.textGrid.usedCol + 1;
		rb.textGrid.actCol = actCol;
		rb.textGrid.actRow = h;

		Number ni = tk.list[i];
		if(ni.nex == null)
		{
		    ni.nex = new NumberExtension();
		}
		ni.nex.resultLength = 0;
		ni.nex.resultString = "";
		ni.nex.exponentString = "";
		ni.nex.postResultString = "";
		ni.nex.unitString = "";

		if((ni.typeFlag & NumTypeFlagSet.Boolean) != 0)
		{
		    if (Number.IsNull(ni))
		    {
		        PutFastGridString(rb.textGrid, "FALSE", ni);
		    }
		    else 
		    {
		        PutFastGridString(rb.textGrid, "TRUE", ni);
		    }
		}
		else 
		    if((ni.typeFlag & NumTypeFlagSet.tfString) != 0)
		    {
			PutFastString(rb, ni);
		    }
		    else
			if((ni.typeFlag & NumTypeFlagSet.Endless) != 0)
			{
			    for(int j = 1; j < dotPos; j++)
			    {
				PutFastGridString(rb.textGrid, " ", ni);
			    }
			    PutFastGridString(rb.textGrid, "¥", ni);
			}
			else
			    if((ni.typeFlag & NumTypeFlagSet.Nil) != 0)
			    {
			        PutFastGridString(rb.textGrid, "NIL", ni);
			    }
			    else
				if((ni.typeFlag & (NumTypeFlagSet.Value | NumTypeFlagSet.tfComplex | NumTypeFlagSet.Matrix)) != 0)
				{
			            WriteValue(rb, ni, dotPos, true);
			            rb.textGrid.usedCol = Math.Max(rb.textGrid.usedCol, rb.textGrid.actCol);
				}
	        rb.textGrid.actCol = actCol + 1;
		rb.textGrid.actRow++;
	    }

	    // Same sizing step as in WriteTable; the grid is replaced before the recorded text is
	    // written.
	    rb.textGrid.textCell = new TChar[rb.textGrid.usedCol + 1, rb.textGrid.usedRow + 1];
	    rb.textGrid.rootInfo = new RootInfo[rb.textGrid.usedCol + 1, rb.textGrid.usedRow + 1];

	    rb.textGrid.colCount = rb.textGrid.usedCol + 1;
	    rb.textGrid.rowCount = rb.textGrid.usedRow + 1;

	Number n = null;

	    for(int i = 0; i < tk.list.Length; i ++)
	    {
		if(rb.TableAxisVisible)
		{
	    	    rb.textGrid.actCol = tk.list[i].col;
	    	    rb.textGrid.actRow = 0;
		    FastWriteBoldGridString(rb.textGrid, (i + 1).ToString());
		}
		n = tk.list[i];
	    	    rb.textGrid.actCol = n.col;
	    	    rb.textGrid.actRow = n.row;
		if(n.nex != null)
		{
		    FastWriteGridString(rb.textGrid, n.nex.resultString);
		    if((n.typeFlag & NumTypeFlagSet.Endless) != 0 && rb.textGrid.actCol > n.col)
		    {
			rb.textGrid.textCell[rb.textGrid.actCol - 1, rb.textGrid.actRow].flags |= CharFlagSet.Symbol;
		    }
		    if(n.nex.exponentString != "")
		    {
			FastWriteGridExpoString(rb.textGrid, n.nex.exponentString);
		    }

		    if(n.nex.postResultString != "")
		    {
			FastWriteGridString(rb.textGrid, n.nex.postResultString);
		    }
		    if(n.nex.unitString != "")
		    {
			FastWriteGridString(rb.textGrid, n.nex.unitString);
		    }
		}
	    }
	    rb.SetUsedSize();
	}

	//------------------------------------------------------------
	private void WriteVerticalListAxis(ResultBox rb, Number tk)
	{
	// Writes the row numbers 1 up to the first column's length into grid column 0, right-aligned
	// and in bold; with 12 rows they read " 1" to "12". Row 0 is left for the column numbers.
	int maxItems = tk.list[0].list.Length;
	string st = maxItems.ToString();
	int len = st.Length;

	    rb.textGrid.actCol = 0;
	    rb.textGrid.actRow = 0;
	    for(int i = 1; i <= maxItems; i++)
	    {
	    	rb.textGrid.actCol = 0;
	    	rb.textGrid.actRow ++;
	        st = i.ToString();
		while(st.Length < len) st = " " + st;
		FastWriteBoldGridString(rb.textGrid, st);
	    }
	}
	//------------------------------------------------------------
	public void WriteString(ResultBox rb, Number tk)
	{
	// Writes a string result at the grid cursor through TextGrid.WriteString with the Hal flag.
	    rb.textGrid.WriteString(tk.text, CharFlagSet.Hal);
	}
	//-----------------------------------------------------------
	public void PutFastString(ResultBox rb, Number n)
	{
	    // Records a string entry for the table passes without touching any grid cells.
	    PutFastGridString(rb.textGrid, n.text, n);
	}
	//-----------------------------------------------------------
	public void PutFastGridString(TextGrid tg, string s, Number n)
	{
	    // Layout step of the table passes. Nothing is written to textCell: the piece is appended
	    // to n.nex.resultString, the cursor moves by its length, and usedCol and usedRow grow to
	    // cover it.
	    if(n.nex == null)
	    {
		 n.nex = new NumberExtension();
	    }
	    // Only an entry's first piece records the start cell, so " 10" or a unit added later
	    // extends the same entry; WriteTable and WriteDataRow reset resultLength to 0 before each
	    // entry.
	    if(n.nex.resultLength == 0)
	    {
	        n.col = (short)tg.actCol;
	        n.row = (short)tg.actRow;
	    }
	    n.nex.resultLength += s.Length;
	    n.nex.resultString += s;
	    tg.actCol += s.Length;

	    if(tg.actCol > tg.usedCol) tg.usedCol = tg.actCol;
   	    if(tg.actRow > tg.usedRow) tg.usedRow = tg.actRow;
	}
	//-----------------------------------------------------------
	public void PutFastGridExpoString(TextGrid tg, string s, Number n)
	{
	    // Exponent pieces are kept apart from the mantissa so that pass two can write them with
	    // the exponent flag. They count toward resultLength and move the cursor, but never set the
	    // start cell or usedRow.
	    if(n.nex == null)
	    {
		 n.nex = new NumberExtension();
	    }
	    n.nex.resultLength += s.Length;
	    n.nex.exponentString += s;
	    tg.actCol += s.Length;
	    if(tg.actCol > tg.usedCol) tg.usedCol = tg.actCol;
	}

	//------------------------------------------------------------
	private void WritePounds(TextGrid tg, int c1, int c2)
	{
	    // Marks columns c1 to c2 of the cursor row with a bold '#' to show that a value did not
	    // fit.
	    for(int i = c1; i <= c2; i++)
	    {
	        tg.textCell[i, tg.actRow].baseChar = '#';
	        tg.textCell[i, tg.actRow].flags = (CharFlagSet.Bold | CharFlagSet.Hal);
	    }
	}
	//------------------------------------------------------------
	public void FastWriteBoldGridString(TextGrid tg, string s)
	{
	// Writes bold text at the cursor. A string that would run past highCol is dropped as a whole.
	// Each character goes only into a cell where both textCell and rootInfo are zero; when it
	// meets an occupied cell, the span from the string's start to the cursor is overwritten with
	// '#' instead.
	int cnt;

	    cnt = s.Length;
	    if(tg.actCol + cnt > tg.highCol) return;
	for(int i = 0; i < cnt; i++)
	{
	    if(tg.textCell[tg.actCol, tg.actRow].long64 == 0 && 
	             tg.rootInfo[tg.actCol, tg.actRow].long64 == 0)
	    {
	        tg.textCell[tg.actCol, tg.actRow].dblChar = s[i];
	        tg.textCell[tg.actCol, tg.actRow].flags = (CharFlagSet.Bold | CharFlagSet.Hal);
	        tg.actCol ++;
	    }
	    else
	    {
	        WritePounds(tg, tg.actCol - i, tg.actCol);
	    }
	 }
	}

	//------------------------------------------------------------
	public void FastWriteGridString(TextGrid tg, string s)
	{
	// Follows the same rules as FastWriteBoldGridString but writes plain Hal characters, and beeps
	// for each character that meets an occupied cell.
	int cnt;

	    cnt = s.Length;
	    if(tg.actCol + cnt > tg.highCol) return;
	for(int i = 0; i < cnt; i++)
	{
	    if(tg.textCell[tg.actCol, tg.actRow].long64 == 0 && 
	             tg.rootInfo[tg.actCol, tg.actRow].long64 == 0)
	    {
	        tg.textCell[tg.actCol, tg.actRow].dblChar = s[i];
	tg.textCell[tg.actCol, tg.actRow].flags = CharFlagSet.Hal;
	        tg.actCol ++;
	    }
	    else
	    {
	        Console.Beep();
	        WritePounds(tg, tg.actCol - i, tg.actCol);
	    }
	 }
	}

	//------------------------------------------------------------
	public void FastWriteGridExpoString(TextGrid tg, string s)
	{
	// Follows the same rules again, with the cells flagged as exponent characters.
	int cnt;

	    cnt = s.Length;
	    if(tg.actCol + cnt > tg.highCol) return;
	for(int i = 0; i < cnt; i++)
	{
	    if(tg.textCell[tg.actCol, tg.actRow].long64 == 0 && 
	             tg.rootInfo[tg.actCol, tg.actRow].long64 == 0)
	    {
	        tg.textCell[tg.actCol, tg.actRow].dblChar = s[i];
	        tg.textCell[tg.actCol, tg.actRow].flags = (CharFlagSet.Super | CharFlagSet.Hal);
	        tg.actCol ++;
	    }
	    else
	    {
	        Console.Beep();
	        WritePounds(tg, tg.actCol - i, tg.actCol);
	    }
	 }
	}

	//------------------------------------------------------------
	public void FastWriteString(ResultBox rb, Number tk)
	{
	// Writes a string at column 0 of the result grid; the row is read from aMathBox's grid cursor,
	// so NewResultPos must have set aMathBox before this call.
	string resultString = "";

	TextGrid tg = rb.textGrid;

	    resultString = tk.text;

	    tg.actCol = 0;
	    tg.actRow = aMathBox.textGrid.actRow;
	    FastWriteGridString(tg, resultString);
	}

	//------------------------------------------------------------
	private string GetPrefix(int v)
	{
	    // Maps a decimal exponent to its SI prefix symbol, for example 6 to "M" and -6 to "µ".
	    // Zero gives "0", which PrefixToText turns into no word; any other exponent comes back as
	    // its digits, so 4 gives "4".
	    switch(v)
	    {
	    case 3:
		return "k";
	    case 6:
		return "M";
	    case 9:
		return "G";
	    case 12:
		return "T";
	    case 15:
		return "P";
	    case 18:
		return "E";
	    case 21:
		return "Z";
	    case 24:
		return "Y";

	    case -3:
		return "m";
	    case -6:
		return "µ";
	    case -9:
		return "n";
	    case -12:
		return "p";
	    case -15:
		return "f";
	    case -18:
		return "a";
	    case -21:
		return "z";
	    case -24:
		return "y";

	    case 0:
		return "0";
	    }
	    return v.ToString();
	}
	//------------------------------------------------------------
	private string PrefixToText(string ch)
	{
	    // Turns a prefix symbol into its spoken word with a leading space, ready to append to the
	    // talk text; "0" and unknown symbols give an empty string.
	    switch(ch)
	    {
	    case "k":
		return " kilo";
	    case "M":
		return " mega";
	    case "G":
		return " giga";
	    case "T":
		return " tera";
	    case "P":
		return " peta";
	    case "E":
		return " exa";
	    case "Z":
		return " zetta";
	    case "Y":
		return " yotta";

	    case "m":
		return " milli";
	    case "µ":
		return " micro";
	    case "n":
		return " nano";
	    case "p":
		return " pico";
	    case "f":
		return " femto";
	    case "a":
		return " atto";
	    case "z":
		return " zepto";
	    case "y":
		return " yocto";
	    case "0":
		return "";
	    }
	    return "";
	}

	//------------------------------------------------------------
	private string xGetPrefix(int v, int unitDimension)
	{
		// Prefix lookup that depends on the unit's power. For squares the exponent is twice the
		// prefix exponent, so 6 maps to "k" because (10^3)² = 10^6. Powers other than 1, 2 or 3
		// return the digits.
		switch (unitDimension)
		{
			case 1 :
			switch (v)
			{
				case 3:
					return "k";
				case 6:
					return "M";
				case 9:
					return "G";
				case 12:
					return "T";
				case 15:
					return "P";
				case 18:
					return "E";
				case 21:
					return "Z";
				case 24:
					return "Y";

				case -3:
					return "m";
				case -6:
					return "µ";
				case -9:
					return "n";
				case -12:
					return "p";
				case -15:
					return "f";
				case -18:
					return "a";
				case -21:
					return "z";
				case -24:
					return "y";

				case 0:
					return "0";
			}
			return v.ToString();

			case 2 :
			switch (v)
			{
				case 6:
					return "k";
				case 12:
					return "M";
				case 18:
					return "G";
				case 24:
					return "T";
				case 30:
					return "P";
				case 36:
					return "E";
				case 42:
					return "Z";
				case 48:
					return "Y";

				case -6:
					return "m";
				case -12:
					return "µ";
				case -18:
					return "n";
				case -24:
					return "p";
				case -30:
					return "f";
				case -36:
					return "a";
				case -42:
					return "z";
				case -48:
					return "y";

				case 0:
					return "0";
			}
			return v.ToString();

			case 3 :
			switch (v)
			{
				case 3:
					return "k";
				case 6:
					return "M";
				case 9:
					return "G";
				case 12:
					return "T";
				case 15:
					return "P";
				case 18:
					return "E";
				case 21:
					return "Z";
				case 24:
					return "Y";

				case -3:
					return "m";
				case -6:
					return "µ";
				case -9:
					return "n";
				case -12:
					return "p";
				case -15:
					return "f";
				case -18:
					return "a";
				case -21:
					return "z";
				case -24:
					return "y";

				case 0:
					return "0";
			}
			return v.ToString();

			default:
				return v.ToString();
		}
	}   

	//------------------------------------------------------------
	private int GetPrefixValue(Prefix symbol)
	{

	    // Gives the decimal exponent of a Prefix value, for example Kilo 3 and Nano -9; Null,
	    // AutoPrefix and every other value give 0.
	    switch(symbol)
	    {
	    case Prefix.Kilo :
		return 3;
	    case Prefix.Mega :
		return 6;
	    case Prefix.Giga :
		return 9;
	    case Prefix.Tera :
		return 12;
	    case Prefix.Peta :
		return 15;
	    case Prefix.Exa :
		return 18;
	    case Prefix.Zetta :
		return 21;
	    case Prefix.Yotta :
		return 24;

	    case Prefix.Milli :
		return -3;
	    case Prefix.Micro :
		return -6;
	    case Prefix.Nano :
		return -9;
	    case Prefix.Pico :
		return -12;
	    case Prefix.Femto :
		return -15;
	    case Prefix.Atto :
		return -18;
	    case Prefix.Zepto :
		return -21;
	    case Prefix.Yocto :
		return -24;
	    case Prefix.Null :
		return 0;
	    }
	    return 0;
	}

	//------------------------------------------------------------
	private int CalculatePresetPrefix(MathBox mb, int actualExponent)
	{
	// Picks the exponent to display. AutoPrefix keeps the value's own exponent. When ePrefix is
	// set, aPrefix is the lower bound and ePrefix the upper bound: with Milli (-3) and Kilo (3),
	// an actual exponent of 6 gives 3 and -9 gives -3. Without ePrefix, every value uses the
	// aPrefix exponent.
	int presetExponent = 0, lowerExponent = 0, upperExponent = 0;

	    if(mb.aPrefix == Prefix.AutoPrefix)
	    {
		presetExponent = actualExponent;
	    }
	    else
	    {
		if(mb.ePrefix != Prefix.Nil)
		{
	            upperExponent = GetPrefixValue(mb.ePrefix);
	            lowerExponent = GetPrefixValue(mb.aPrefix);
		    presetExponent = Math.Max(actualExponent, lowerExponent);
		    presetExponent = Math.Min(presetExponent, upperExponent);
	        }
	        else 
	            presetExponent = GetPrefixValue(mb.aPrefix);
            }
	    return presetExponent;
	}

	//------------------------------------------------------------
	private void AdjustPrefix(MathBox mb, ref string baseValue, ref string actualExponent)
	{
	// Rewrites the mantissa and exponent strings so the exponent becomes the preset one while the
	// value stays the same. Raising the exponent moves the decimal point left and adds leading
	// zeros; lowering it moves the point right and adds trailing zeros.
	int iActExpo;
	int dotPos;
	int presetExponent;

	    iActExpo = Convert.ToInt32(actualExponent, ListTools.culture);
    	    presetExponent = CalculatePresetPrefix(mb, iActExpo);
	    if(presetExponent == iActExpo) return;
	    // Example: "1.5" with exponent 3 and preset 6 becomes "15" with the point at 1. The point
	    // moves left once and two zeros are prepended, giving "0.0015" with exponent 6.
	    if(presetExponent > iActExpo)
	    {
		dotPos = baseValue.IndexOf(".");
		if(dotPos > 0)
		{
			baseValue = baseValue.Substring(0, dotPos) + baseValue.Substring(dotPos + 1);
		}
		else dotPos = baseValue.Length;
		for(int i = iActExpo; i < presetExponent; i++)
		{
		    if(dotPos > 0) dotPos--;
		    else baseValue = "0" + baseValue;
		}
		if(dotPos > 0)
		{
		     baseValue = baseValue.Substring(0, dotPos) + "." + baseValue.Substring(dotPos);
		}
		else baseValue = "0." + baseValue;
	    }
	    else
		if(presetExponent < iActExpo)
		{
		    // Example: "1.5" with exponent 3 and preset 0 needs three moves right. One passes the
		    // "5" and two append zeros, giving "1500"; no point is inserted when it would fall at
		    // the end.
		    dotPos = baseValue.IndexOf(".");
		    if(dotPos > 0)
		    {
			baseValue = baseValue.Substring(0, dotPos) + baseValue.Substring(dotPos + 1);
		    }
		    else dotPos = baseValue.Length;

		    for(int i = iActExpo; i > presetExponent; i--)
		    {
		        if(dotPos < baseValue.Length)
		        {
		            dotPos++;
			}
			else 
			{
			    baseValue = baseValue + "0";
		            dotPos++;
			}
		    }
		    if(dotPos < baseValue.Length) baseValue = baseValue.Substring(0, dotPos) + "." + baseValue.Substring(dotPos);
		}
		actualExponent = Convert.ToString(presetExponent);
	}

	//------------------------------------------------------------
	private string xxFormatBigInteger(MathBox rb, Number n, string fs)
	{
	// Formats the big mantissa with fs, except in Fix mode, where two decimals are always used.
	string x0;

	    x0 = n.big.ToString(fs, ListTools.culture);
	    if(rb.displayMode == DisplayMode.Fix)
	    {
	        x0 = n.big.ToString("f2", ListTools.culture);
	        return x0;
	    }

	return x0;
	}

	//------------------------------------------------------------
	private static string FormatBigFloat(MathBox rb, Number n, string fs)
	{
	// Converts a big mantissa and decimal exponent (value = big * 10^exponent) to text with fs.
	// Decimal arithmetic is used while the mantissa fits into decimal and the exponent's magnitude
	// stays below 28, decimal's largest scale. Otherwise the value goes through double and keeps
	// only about 15 significant digits. Example: big 12345 with exponent -2 becomes the decimal
	// 123.45.
	string x0 = "";
	bool negativeExponent = (n.exponent < 0);
	    if(n.big > (BigInteger)decimal.MaxValue || Math.Abs(n.exponent) >= 28)
	{
	    	double decNum;
	    	double numPow = Math.Pow(10, Math.Abs(n.exponent));
	    	if(negativeExponent) decNum = ((double)n.big) / numPow;
	    	else decNum = ((double)n.big) * numPow;
	    	x0 = decNum.ToString(fs, ListTools.culture);
	}
	    else
	{
		decimal decNum;
		decimal numPow = (decimal)Math.Pow(10, Math.Abs(n.exponent));
		if(negativeExponent) decNum = ((decimal)n.big) / numPow;
		else decNum = ((decimal)n.big) * numPow;
		x0 = decNum.ToString(fs, ListTools.culture);
	}
	    return x0;
	}


	//------------------------------------------------------------
	private void FormatExponent(MathBox rb, Number n, out string s, out string expoStr)
	{
	// Produces the mantissa and exponent as separate strings. The format has one leading digit and
	// up to floatDigits - 1 optional decimals, such as "0.###E-0" for four digits, and "E-0"
	// prints a sign only for negative exponents. In engineering and prefix modes the mantissa is
	// then shifted so the exponent becomes a multiple of three.
	string fs = "0.";
	int i, len;

	    for(i = 2; i <= rb.floatDigits; i++)
	    {
	        fs += "#";
	    }
	    fs += "E-0";
	    // The source field is chosen by exact type flag: Decimal and Real both use n.val, Infinity
	    // formats the big mantissa through BigToExponent, and every other flag uses n.nat.
	    if(n.typeFlag == NumTypeFlagSet.Decimal)
	    {
	        s = n.val.ToString(fs);
	    }
	    else
		if(n.typeFlag == NumTypeFlagSet.Real)
		{
		    s = n.val.ToString(fs);
		}
		else
		    if(n.typeFlag == NumTypeFlagSet.Infinity)
		    {
	        	s = BigToExponent(n.big, n.exponent, rb.floatDigits);
		    }
		    else
		    {
		    	s = n.nat.ToString(fs);
		    }

	    // The text is split at 'E', so "1.234E5" gives the mantissa "1.234" and the exponent "5".
	    len = s.IndexOf('E');
	    expoStr = s.Substring(len + 1);
	    s = s.Substring(0, len);

	    if(rb.displayMode == DisplayMode.ExponentTech ||
	       rb.displayMode == DisplayMode.Prefix)
	    {
	        long ex = Convert.ToInt64(expoStr, ListTools.culture);
	        // The C# remainder keeps the sign, so exponent 5 gives 2 and exponent -4 gives -1.
	        // Each case moves the point right by one or two digits and lowers the exponent to a
	        // multiple of three.
	        int z = (int)(ex % 3);

		if(z != 0)
		{
		    len = s.IndexOf('.');
		    if(len < 0)
		    {
		        s += ".0";
		        len = s.Length - 2;
		    }
		    // Zero padding guarantees at least two digits after the point to move, so "1" becomes
		    // "1.00", or "-1.00" for a negative value.
		    if(s[0] == '-') 
		    {
		        while(s.Length < 5)
		        {
		            s += "0";
		        }
		    }
		    else
		    {
		        while(s.Length < 4)
		        {
		            s += "0";
		        }
		    }
		    // Example: "1.234" with exponent 5 (z = 2) becomes "123.4" with exponent 3, and with
		    // exponent 4 (z = 1) it becomes "12.34" with exponent 3.
		    if(z == 1) 
		    {
		        expoStr = (Convert.ToInt64(expoStr) - 1).ToString(ListTools.culture);
		        s = s.Substring(0, len) + s.Substring(len + 1, 1) + "." + s.Substring(len + 2);
		    }
		    else 
			if(z == 2)
			{
		            expoStr = (Convert.ToInt64(expoStr) - 2).ToString(ListTools.culture);
		            s = s.Substring(0, len) + s.Substring(len + 1, 2) + "." + s.Substring(len + 3);
			}

		    // Negative exponents: -4 (z = -1) turns "1.234" into "123.4" with -6, and -5 (z = -2)
		    // turns it into "12.34" with -6.
		    if(z == -1) 
		    {
		        expoStr = (Convert.ToInt64(expoStr) - 2).ToString(ListTools.culture);
		        s = s.Substring(0, len) + s.Substring(len + 1, 2) + "." + s.Substring(len + 3);
		    }
		    else 
			if(z == -2)
			{
		            expoStr = (Convert.ToInt64(expoStr) - 1).ToString(ListTools.culture);
		            s = s.Substring(0, len) + s.Substring(len + 1, 1) + "." + s.Substring(len + 2);
			}
		}

		// A point left at the end is removed, as in "100." from "1.00" with z = 2.
		len = s.IndexOf('.');
		if(len + 1 == s.Length) 
		{
			s = s.Substring(0, len);
		}

		// A fixed or bounded prefix setting then overrides the engineering exponent.
		if(rb.aPrefix != Prefix.AutoPrefix)
		{
		    AdjustPrefix(rb, ref s, ref expoStr);
		}
	    }
	    // An exponent of zero yields no exponent text, so callers print the mantissa alone.
	    if(expoStr == "0") expoStr = "";
	}
	//------------------------------------------------------------
	private void WriteFraction(ResultBox rb, Number n)
	{
	// Writes a fraction over three rows: the numerator in row 0 and the denominator in row 2,
	// after which TestForSlash is called on row 1. Both parts are formatted first to measure them,
	// and the shorter one is centred; numerator "7" over "128" starts at column 1 + (3 - 1) / 2 =
	// 2.
	string resultString="", unitString= "", expoStr = "", talk = "";
	bool exPrefix = false;

	    while(rb.textGrid.rowCount < 3) rb.textGrid.AppendRow();

	Number ln, ld;
	int numLen, denLen;

	    // Numerator and denominator go through double, so they are formatted like ordinary values
	    // in the box's display mode.
	    ln = new Number((double)n.numerator);
	    ValToStr(rb, ln, out resultString, out expoStr, out exPrefix, out unitString, out talk);
	    numLen = resultString.Length + expoStr.Length;
	    ld = new Number((double)n.denominator);
	    ValToStr(rb, ld, out resultString, out expoStr, out exPrefix, out unitString, out talk);
	    denLen = resultString.Length + expoStr.Length;

	    if(numLen < denLen)
	        rb.textGrid.actCol = 1 + (denLen - numLen) / 2;
	    else
	        rb.textGrid.actCol = 1;
	    rb.textGrid.actRow = 0;
	    WriteValue(rb, ln, 0, false);

	    if(numLen > denLen)
	        rb.textGrid.actCol = 1 + (numLen - denLen) / 2;
	    else
	        rb.textGrid.actCol = 1;
	    rb.textGrid.actRow = 2;
	    WriteValue(rb, ld, 0, false);

	    rb.textGrid.TestForSlash(1, 1, false);
	}
	//------------------------------------------------------------
	private Token SearchUnitValue(Number n, out int baseExponent)
	{
	// Finds the worksheet variable named by the unit symbol and returns a copy with its unit
	// removed, so it can serve as a plain numeric divisor. baseExponent is the power of that
	// variable's own unit. Returns null when the symbol is not defined.
	Token tk = null;
	
	    baseExponent = 0;

	Token tok = ListTools.gridList.SearchToken(n.unit.symbol);
	    if(tok != null)
	    {
		baseExponent = tok.unit.exponent;
	        tk = new Token();
	        tk.Read(tok);
		tk.unit = null;
	    }
	return tk;
	}
	//------------------------------------------------------------
	private bool SearchBaseExponent(Number n, out int baseExponent)
	{
	    // Performs the same lookup as SearchUnitValue but returns only the base exponent and
	    // whether the symbol was found.
	    baseExponent = 0;
	Token tok = ListTools.gridList.SearchToken(n.unit.symbol);
	    if(tok != null)
	    {
		baseExponent = tok.unit.exponent;
		return true;
	    }
	return false;
	}

	//------------------------------------------------------------
	private Number ConvertUnit(Number n, out int baseExpo)
	{
	// Divides the value by the unit's defining value once per power of the unit, counted relative
	// to the symbol's own power. An undefined symbol reports an error and returns c without any
	// division.
	Number c;
	Number m0, m1;
	int step;

		baseExpo = 1;
	Token symbValue = SearchUnitValue(n, out baseExpo);
    c = new Number();
	if(symbValue != null)
	{
	    // Example: a unit of power 3 whose symbol is defined with power 1 gives step 3, so the
	    // value is divided three times.
	    step = n.unit.exponent - baseExpo + 1;

	    if(step == 3)
	    {
	        m0 =  new Number();
	        m1 =  new Number();
	        m0.Slash(n, symbValue);
	        m1.Slash(m0, symbValue);
	        c.Slash(m1, symbValue);
	    }
	    else if(step == 2)
	    {
	        Number m = new Number();
	        m.Slash(n, symbValue);
	        c.Slash(m, symbValue);
	    }
	    else  c.Slash(n, symbValue);
	}
	else Error.SetErrorMsg(EN.e515, n.col, n.row, n.box);
	return c;
	}


	//------------------------------------------------------------
	private static void GetPreferedUnit()
	{
	}
	//------------------------------------------------------------
	private void FormatUnit(MathBox rb, Number n, out string unitStr)
	{
	// Converts n into the numbers of its displayed unit and builds the unit text, changing n in
	// place; ValToStr passes its own copy. The box's preferred unit replaces the unit when both
	// are in the same group. On a dimension mismatch it also replaces the unit, keeping the
	// original power, when bit exponent - 1 of expoRange is set; a squared unit needs bit 1 (value
	// 2).
	int v = 1;
	Number dividend = new Number();
	Number c = new Number();

	    unitStr = "";
	    if(n.unit != null)
	    {
		if(rb.PreferUnit != null)
		{
		    GroupError err;

		    err = UnitTools.CompareGroup(rb.PreferUnit, n.unit);
		    if(err == GroupError.NoError)
		    {
			n.unit = rb.PreferUnit.Clone();
		    }
		    if(err == GroupError.DimensionError)
		    {
			if((1 << (n.unit.exponent - 1) & rb.PreferUnit.expoRange) != 0)
			{
			    int expo = n.unit.exponent;
			    n.unit = rb.PreferUnit.Clone();
			    n.unit.exponent = expo;
			}
		    }
		}
		// The value is replaced by its converted form before any text is built.
		n.Read(ConvertUnit(n, out v));
		// v held the symbol's base exponent after ConvertUnit and now becomes the displayed power;
		// unit power 2 over base power 1 gives 2 and the suffix ².
		v = n.unit.exponent - v + 1;
		if(n.unit != null)
		{
		    unitStr = UnitTools.LengthSymbol[(int)n.unit.type];
		    if(v == 2) unitStr += "²";
		    if(v == 3) unitStr += "³";

		    // Each further unit in the chain is joined with '*' or '/'. A factor whose baseValue
		    // is not 1 divides the value for '*' and multiplies it for '/', so the number matches
		    // the written unit.
		    for(Unit un = n.unit.next; un != null; un = un.next)
		    {
			if(un.operatorId == OpId.oiMul)
			{
			    unitStr += "*";
			    if(un.baseValue != 1)
			    {
			        c.Read(un.baseValue);
			        dividend.Slash(n, c);
			        n.Read(dividend);
			    }

			}
			else 
			    if(un.operatorId == OpId.oiSlash)
			    {
			        unitStr += "/";
				if(un.baseValue != 1)
				{
			            c.Read(un.baseValue);
				dividend.Mul(n, c);
			            n.Read(dividend);
				}
			    }

			Number nu = new Number();
			nu.unit = un;
			if(SearchBaseExponent(nu, out v))
			{
			    v = un.exponent - v + 1;
			    unitStr += UnitTools.LengthSymbol[(int)un.type];
			    if(v == 2) unitStr += "²";
			    if(v == 3) unitStr += "³";
			}
			else
			{
			    Error.SetErrorMsg(EN.e513, n.col, n.row, n.box);
			}
		    }
		}
	    }
	}
	//------------------------------------------------------------
	public static string HexToBin(string x)
	{
	// Expands every hex digit into four binary digits, keeping leading zeros, so "A3" becomes
	// "10100011".
	string x0 = "";
	    for(int i = 0; i < x.Length; i++)
	    {
	        char c = x[i];
	        string cs = Convert.ToString(Convert.ToInt64(c.ToString(), 16), 2);
	        while(cs.Length < 4) cs = "0" + cs;
	        x0 += cs;
	    }
	    return x0;
	}

	//------------------------------------------------------------
	public static string HexToOct(string x)
	{
	// Converts the whole hex text into its octal digits; "F" gives "17" and "10" gives "20".
	string x0 = "";
		BigInteger v = BigInteger.Parse("0" + x, System.Globalization.NumberStyles.HexNumber);
		while(v > 0)
		{
			x0 = (v % 8).ToString() + x0;
			v /= 8;
		}
		if(x0 == "") x0 = "0";
		return x0;
	}

	//------------------------------------------------------------
	public static string BigToFix(System.Numerics.BigInteger bi, int ex, int digits)
	{
	// Fixed-point text for bi * 10^ex with digits decimals. For a negative ex, q0 is the number of
	// integer digits and q the number of digits kept. The point is inserted after q0 digits and
	// zeros are appended until the text is longer than q characters, so "12345" with ex -2 and
	// three decimals becomes "123.450" when rounding leaves its digits unchanged.
	string ret, t;
	int q;

	    ret = bi.ToString();

	    if(ex < 0)
	    {
	        ex = Math.Abs(ex);
	        int q0 = ret.Length - ex;
	        q = q0 + digits;
	        if(ex < ret.Length)
	        {
	            ret = BigNumber.BigRound(ret, q);
	            ret = ret.Insert(q0, ".");
		    while(ret.Length <= q) ret += "0";
	        }
		else
		{
		    // For a value below one, the text starts with "0." followed by up to digits zeros
		    // while ex exceeds the digit count, and the rounded digits come after.
		    int zi = 0;

		    t = "0.";
		    while(ex > ret.Length && zi < digits)
		    {
			zi++;
		        ex--;
		        t += "0";
		    }

		    ret = BigNumber.BigRound(ret, digits - t.Length + 2);
		    ret = t + ret;
		}
	    }
	    else
	    {
	        // For a non-negative ex, zeros are appended for the exponent, then a point and digits
	        // zeros, so 12 with ex 2 and two decimals gives "1200.00".
	        while(ex > 0)
	        {
	            ret += "0";
	            ex--;
	        }
	        if(digits > 0)
	        {
		    ret += ".";
	            while(digits > 0)
	            {
	                ret += "0";
	                digits--;
	            }
	        }
	    }
	    return ret;
	}
	//------------------------------------------------------------
	public static string BigToFloat(System.Numerics.BigInteger bi, int ex, int digits)
	{
	// General-format text for bi * 10^ex with at most digits significant digits. Rounding works on
	// the digits without their sign, ex grows by the number of digits dropped, and the sign is
	// added back at the end.
	string ret, abs;

		abs = bi.ToString();
		if(abs[0] == '-') abs = abs.Substring(1);
	        // Example: when rounding "123456" to four digits returns "1235", two digits were
	        // dropped and ex rises by 2.
	        ret = BigNumber.BigRound(abs, digits);
		ex += abs.Length - ret.Length;

	        // For a negative ex, the point goes ex places from the right, so "1235" with ex -2
	        // gives "12.35"; a value that needs more places than it has digits is passed to
	        // BigToExponent.
	        if(ex < 0)
	        {
	            if(Math.Abs(ex) < ret.Length)
		        ret = ret.Insert(ret.Length + ex, ".");
		    else
			if(Math.Abs(ex) == ret.Length)
		            ret = "0." + ret;
			else
			{
			    return BigToExponent(bi, ex - (abs.Length - ret.Length), digits);
			}

		    // Trailing zeros after the point are removed, and the point too when nothing follows
		    // it.
		    for( ; ret[ret.Length - 1] == '0'; ret = ret.Substring(0, ret.Length - 1));
		    if(ret[ret.Length - 1] == '.') ret = ret.Substring(0, ret.Length - 1);
	        }
	        else if(ex > 0)
	        {
		    // For a positive ex, zeros are appended up to digits characters and any remaining
		    // exponent is kept as an "E" suffix; "12" with ex 3 and four digits gives "1200E1"
		    // when rounding leaves it unchanged.
		    while(ret.Length < digits && ex > 0)
		    {
			ret += "0";
		        ex--;
		    }
		    if(ex > 0) ret += "E" + ex.ToString();
	        }

		if(bi.Sign == -1) ret = "-" + ret;
	    return ret;
	}
	//------------------------------------------------------------
	public static string BigToExponent(System.Numerics.BigInteger bi, int ex, int digits)
	{
	// Scientific text for bi * 10^ex. BigInteger's "E" format prints one digit before the point
	// and digits - 1 after it. Trailing zeros are trimmed down to three characters, and ex is
	// added to the printed exponent. Example: 12000 with four digits prints "1.200E+004", trims to
	// "1.2" and with ex -2 returns "1.2E2".
	string num;
	string[] expo;

	    num = bi.ToString("E" + (digits - 1).ToString());

	    expo = num.Split( new char[] { 'E', 'e' });
	    string exp = expo[0];
	    
	    for(; exp.Length > 3 && exp[exp.Length - 1] == '0'; exp = exp.Substring(0, exp.Length - 1));

	    num = exp + "E" + (Convert.ToInt32(expo[1]) + ex).ToString();

	    return num;
	}
	//------------------------------------------------------------
	private void FormatFloat(MathBox rb, Number n, out string s, ref bool floatAsExp)
	{
	// General format with floatDigits significant digits, using the same type-flag choice as
	// FormatExponent except that Decimal uses n.dec here. Setting floatAsExp tells ValToStr to
	// replace the result with FormatExponent's output.
	string fs = "G" + rb.floatDigits.ToString();

		if(n.typeFlag == NumTypeFlagSet.Decimal)
		    s = n.dec.ToString(fs);
		else
		    if(n.typeFlag == NumTypeFlagSet.Real)
		    {
		        s = n.val.ToString(fs);
		    }
		    else
			if(n.typeFlag == NumTypeFlagSet.Infinity)
			{
	                    // A big mantissa above 10^floatDigits leaves s empty and sets floatAsExp,
	                    // so the value is shown in exponent form.
	                    if(((double)n.big) <= Math.Pow(10, rb.floatDigits))
				s = BigToFloat(n.big, n.exponent, rb.floatDigits);
			    else
			    {
	                        s = "";
				floatAsExp = true;
			    }
			}
			else
			{
			    s = n.nat.ToString(fs);
			}

	    // The "G" format switches to scientific notation for very large or very small values; any
	    // 'E' in the text hands the value to FormatExponent as well.
	    if(s.IndexOf('E') > 0)
	    {
	        floatAsExp = true;
	    }
	}


	//------------------------------------------------------------
	public void ValToStr(MathBox rb, Number tk, out string s, out string expoStr, out bool exPrefix, out string unitStr, out string talk)
	{
	// Central formatter shared by labels, result boxes and tables. s receives the mantissa,
	// expoStr the exponent digits or a prefix symbol, with exPrefix telling which, and unitStr the
	// unit text; talk is always empty here. The mode branches fill s first, and the exponent and
	// prefix modes below then replace it.
	bool floatAsExp = false;
	talk = "";

	// A copy is formatted because FormatUnit converts the value and may replace its unit.
	Number n = new Number(tk);
	    expoStr = "";
	    s = "";
	    unitStr = "";
	string fs = "";
	    exPrefix = false;

	    // Unit conversion comes first so every mode formats the value in its displayed unit.
	    FormatUnit(rb, n, out unitStr);

	    if(rb.displayMode == DisplayMode.Hex)
	    {
	        switch(Mode.mathMode)
	        {
	        case MathAccuracyMode.BigNum :
			// BigNum mode truncates to an integer first, so hex output has no fractional part.
			BigInteger bi = BigNumber.BigTrunc(n.big, n.exponent);
	                s = "0x" + BigInteger.Abs(bi).ToString("X");
		        if(bi.Sign == -1) s = "-" + s;
	    	    break;
	                
	        case MathAccuracyMode.Decimal :
	    	    try
	    		{
	        	    // In Decimal mode the hex text is cut to 18 digits; an exception during the
	        	    // conversion reports EN.e143 at the token.
	        	    s = String.Format("{0:X}", (ulong)Math.Abs(n.nat));
			    s = s.Substring(0, Math.Min(18, s.Length));
			    s = "0x" + s;
		    	    if(n.nat < 0) s = "-" + s;
	    		}
	    		catch(Exception)
	    		{
	                	Error.SetErrorMsg(EN.e143, tk.col, tk.row, tk.box);
				break;
	    		}
	    	    break;
	                
	        case MathAccuracyMode.Double :
	    	    try
	    	    {
	        	// Double mode accepts magnitudes up to 2^48 and keeps at most 12 hex digits;
	        	// larger values report EN.e143 and leave s empty.
	        	if(Math.Abs(n.nat) <= Math.Pow(2, 48))
	        	{
	        	    s = String.Format("{0:X}", (ulong)Math.Abs(n.nat));
			    s = s.Substring(0, Math.Min(12, s.Length));
			    s = "0x" + s;
		    	    if(n.nat < 0) s = "-" + s;
			}
	        	else
	        	{
	                	Error.SetErrorMsg(EN.e143, tk.col, tk.row, tk.box);
	        	}
	    	    }
	    	    catch(Exception)
	    	    {
	                    Error.SetErrorMsg(EN.e143, tk.col, tk.row, tk.box);
	    	    }
	    	    break;
	        }
	    }
	    else
	    if(rb.displayMode == DisplayMode.Bin)
	    {
	        // Binary output follows the same steps with HexToBin and the prefix "0b"; the
	        // non-BigNum modes share the 2^48 limit and report EN.e468.
	        switch(Mode.mathMode)
	        {
	        case MathAccuracyMode.BigNum :
			BigInteger bi = BigNumber.BigTrunc(n.big, n.exponent);
	                s = BigInteger.Abs(bi).ToString("X");
	                s = HexToBin(s);
			s = "0b" + s;
		        if(bi.Sign == -1) s = "-" + s;
			break;

	        case MathAccuracyMode.Decimal :
	        case MathAccuracyMode.Double :
	    	    try
	    	    {
	        	if(Math.Abs(n.nat) <= Math.Pow(2, 48))
	        	{
	        	    s = String.Format("{0:X}", (ulong)Math.Abs(n.nat));
	        	    s = HexToBin(s);
			    s = "0b" + s;
		    	    if(n.nat < 0) s = "-" + s;
			}
			else
			{
	                    Error.SetErrorMsg(EN.e468, tk.col, tk.row, tk.box);
			}
	    	    }
	    	    catch(Exception)
	    	    {
	                Error.SetErrorMsg(EN.e468, tk.col, tk.row, tk.box);
	    	    }
	    	    break;
	        }
	    }
	    else
	    if(rb.displayMode == DisplayMode.Octal)
	    {
	        // Octal output goes through HexToOct with the prefix "0c" and reports EN.e467.
	        switch(Mode.mathMode)
	        {
	        case MathAccuracyMode.BigNum :
			BigInteger bi = BigNumber.BigTrunc(n.big, n.exponent);
	                s = BigInteger.Abs(bi).ToString("X");
	                s = HexToOct(s);
			s = "0c" + s;
		        if(bi.Sign == -1) s = "-" + s;
			break;

	        case MathAccuracyMode.Decimal :
	        case MathAccuracyMode.Double :
	    	    try
	    	    {
	        	if(Math.Abs(n.nat) <= Math.Pow(2, 48))
	        	{
	        	    s = String.Format("{0:X}", (ulong)Math.Abs(n.nat));
	        	    s = HexToOct(s);
			    s = "0c" + s;
		    	    if(n.nat < 0) s = "-" + s;
			}
			else
			{
	                    Error.SetErrorMsg(EN.e467, tk.col, tk.row, tk.box);
			}
	    	    }
	    	    catch(Exception)
	    	    {
	                    Error.SetErrorMsg(EN.e467, tk.col, tk.row, tk.box);
	    	    }
	    	    break;
	        }
	    }
	    else
	    if(rb.displayMode == DisplayMode.Fix)
	    {
	        // Fixed format with exactly fixDigits decimals, such as "0.000" for three.
	        fs = "0.";
	        for(int i = 1; i <= rb.fixDigits; i++)
	        {
	            fs += "0";
	        }

	        if(n.typeFlag == NumTypeFlagSet.Decimal)
	        {
                    s = n.dec.ToString(fs, ListTools.culture);
	        }
		else
		    if(n.typeFlag == NumTypeFlagSet.Real)
		    {
	                s = n.val.ToString(fs, ListTools.culture);
		    }
		    else 
			if(n.typeFlag == NumTypeFlagSet.Infinity)
			{
	                    // Big values are formatted by BigToFix.
	                    s = BigToFix(n.big, n.exponent, rb.fixDigits);
			}
			else
			{
	                    s = n.nat.ToString(fs, ListTools.culture);
			}
	    }
	    else
	    if(rb.displayMode == DisplayMode.Float)
	    {
	        FormatFloat(rb, n, out s, ref floatAsExp);
	    }
	    else
		if(rb.displayMode == DisplayMode.DateTime)
		{
		    try
		    {
		    // n.nat is used as the DateTime tick count; a value out of range raises an exception
		    // that is reported as text and leaves s empty.
		    DateTime dt = new DateTime(n.nat);

		        fs = GetDateTimeFormatKey(rb);
	                s = dt.ToString(fs);
		    }
		    catch(Exception ex)
		    {
		        int q = 3037;
		        Error.UseErrorTextPos(q.ToString() + ": " + ex.Message);
		    }
		}

	    // The exponent modes, and Float mode when FormatFloat asked for it, overwrite s with the
	    // mantissa from FormatExponent.
	    if(rb.displayMode == DisplayMode.ExponentScien ||
	       rb.displayMode == DisplayMode.ExponentTech ||
	       rb.displayMode == DisplayMode.Prefix ||
	       floatAsExp)
	    {
		FormatExponent(rb, n, out s, out expoStr);
	    }

	    // Prefix mode turns the exponent into an SI symbol, but only for values without a unit or
	    // with a unit of baseValue 1. For those, a value whose unit is absent or of power 1, and
	    // whose exponent is from -24 to 24, gets its symbol, so "1.5" with exponent "3" becomes
	    // "1.5" plus "k". Every other case drops the exponent and falls back to float text.
	    if(rb.displayMode == DisplayMode.Prefix)
	    {
	        if(n.unit == null || n.unit.baseValue == 1)
	        {
	            if(expoStr != "")
	            {
		        if(n.unit == null || n.unit.exponent == 1)
		        {
		            int dp = Convert.ToInt32(expoStr, ListTools.culture);
		            if(dp >= -24 && dp <= 24)
		            {
		                expoStr = GetPrefix(dp);
	 	                exPrefix = true;
		            }
		        }
		        else
		        {
		            expoStr = "";
		            FormatFloat(rb, n, out s, ref floatAsExp);
		        }
	            }
	        }
	        else
	        {
		    expoStr = "";
		    FormatFloat(rb, n, out s, ref floatAsExp);
	        }
	    }
	}

	//------------------------------------------------------------
	private void DimesionCorrection(MathBox rb, Number n, out string s, ref int v)
	{
	    s = "";
	    string expoStr = "";
	    Number x = new Number();

	    if(n.unit.exponent == 2)
	    {
	        int v1 = (v / 6);
	        int v2 = (v % 6);
		x.Mul(x, new Number(Math.Pow(10, v2)));
	        FormatExponent(rb, x, out s, out expoStr);
	        v = Convert.ToInt32(expoStr, ListTools.culture);
	        v = v / 2;
	    }
	    else
	    {
	        int v1 = (v / 9);
	        int v2 = (v % 9);
		x.Mul(n, new Number(Math.Pow(10, v2)));
	        FormatExponent(rb, x, out s, out expoStr);
	        v = Convert.ToInt32(expoStr, ListTools.culture);
	        v = v / 3;
	    }
	}

	//------------------------------------------------------------
	public string GetDateTimeFormatKey(MathBox mb)
	{
	    // Maps the date/time sub mode to a standard .NET format specifier, such as LongDate to "D"
	    // and ShortTime to "t"; unknown sub modes use "D".
	    switch(mb.displaySubMode)
	    {
	        case DisplaySubMode.LongDate :
		    return "D";
	        case DisplaySubMode.LongDateTime :
		    return "F";
	        case DisplaySubMode.ShortDate :
		    return "d";
	        case DisplaySubMode.ShortDateTime :
		    return "f";
	        case DisplaySubMode.GeneralShortDateTime :
		    return "g";
	        case DisplaySubMode.GeneralLongDateTime :
		    return "G";
	        case DisplaySubMode.UniversalFullDateTime :
		    return "U";
	        case DisplaySubMode.UniversalSortDateTime :
		    return "u";
	        case DisplaySubMode.MonthDay :
		    return "m";
	        case DisplaySubMode.RCF1123 :
		    return "r";
	        case DisplaySubMode.SortDateTime :
		    return "s";
	        case DisplaySubMode.ShortTime :
		    return "t";
	        case DisplaySubMode.LongTime :
		    return "T";
	        case DisplaySubMode.YearMonth :
		    return "Y";
	    }
	    return "D";
	}

	//------------------------------------------------------------
	private string Translate(string text)
	{
	    // Gives German words for the fixed phrases of spoken results when the voice format is
	    // Deutsch; other phrases and other voice formats return the text unchanged.
	    if(Speaker.VoiceFormat == VoiceFormat.Deutsch)
	    {
		switch(text)
		{
		    case "times" : return "mal";
		    case "power" : return "hoch";
		    case "binary" : return "binär";
		    case "hexadecimal" : return "hexadezimal";
		    case "octal" : return "oktal";
		    case "a table" : return "eine Tabelle";
		    case "endless" : return "unendlich";
		    case "is" : return "ist";
		}
	    }

	return text;
	}
	//------------------------------------------------------------
	private string FormatVoiceNumber(ResultBox rb, string text)
	{
	// Prepares a formatted number for speech. Hex, octal and binary prefixes are replaced by
	// spoken words, so "0x1F" gives "hexadecimal: 1F"; date/time text passes unchanged, and other
	// numbers get thousands separators.
	int spos;

	    switch(rb.displayMode)
	    {
	    case DisplayMode.Hex :
	    case DisplayMode.Octal :
	    case DisplayMode.Bin :
	        if(text != null && text.Length > 2)
		{
		    switch(text.Substring(0, 2))
		    {
		    case "0x" :
		    case "0X" :
			text = Translate("hexadecimal") + ": " + text.Substring(2);
			break;
		    case "0b" :
		    case "0B" :
			text = Translate("binary") + ": " + text.Substring(2);
			break;
		    case "0c" :
		    case "0C" :
			text = Translate("octal") + ": " + text.Substring(2);
			break;
		    }
		}
		return text;

	    case DisplayMode.DateTime :
		return text;
	    }

	    // Separators go every three digits, counting leftward from the decimal point, or from the
	    // end of the text when there is no point.
	    spos = text.IndexOf('.');
	    if(spos < 0) spos = text.Length;
	    // German style uses a comma as the decimal point and dots between groups, so "1234567.5"
	    // is spoken from "1.234.567,5".
	    if(Speaker.VoiceFormat == VoiceFormat.Deutsch)
	    {
		text = text.Replace('.', ',');
		spos -= 3; 
		    while(spos > 0)
		    {
		        text = text.Insert(spos, ".");
		        spos -= 3;
		    }
	    }
	    else
	    {
		// English style uses commas between groups: "1234567.5" becomes "1,234,567.5".
		spos -= 3; 
		    while(spos > 0)
		    {
		        text = text.Insert(spos, ",");
		        spos -= 3;
		    }
	    }
	return text;
	}

	//------------------------------------------------------------
	public void WriteValue(ResultBox rb, Number tk, int fixDot, bool fast)
	{
	// Formats one value and writes it at the grid cursor. In fast mode the pieces are only
	// recorded for the table passes through PutFastGridString; otherwise the text goes straight
	// into the grid and, when talkResult is set, into rb.talkString.
	string resultString="", exponentString = "", unitString= "", talk = "";
	TChar c;
	bool exPrefix = false;

	    ValToStr(rb, tk, out resultString, out exponentString, out exPrefix, out unitString, out talk);

	    int dotPos = resultString.IndexOf(".");
	    if(dotPos < 0) dotPos = resultString.Length;

	    // fixDot aligns decimal points within a column: spaces are prepended until the value's dot
	    // position reaches fixDot, so with fixDot 3 the value "5.2" becomes "  5.2".
	    if(fixDot > 0)
	    {
	        while(fixDot > dotPos)
	        {
		    resultString = " " + resultString;
		    fixDot--;
		}
	    }
	    if(fast)
	    {
		    PutFastGridString(rb.textGrid, resultString, tk);
	    }
	    else
	    {
	        rb.textGrid.WriteString(resultString, CharFlagSet.Hal);
	        if(rb.talkResult) rb.talkString += FormatVoiceNumber(rb, resultString);
	    }
	    // A numeric exponent is shown as " 10" followed by the exponent in exponent-flagged cells;
	    // a prefix symbol is written as ordinary text right after the mantissa.
	    if(exponentString != "")
	    {
	        if(!exPrefix)
	        {
		    if(fast)
		    {
			PutFastGridString(rb.textGrid, " 10", tk);
			PutFastGridExpoString(rb.textGrid, exponentString, tk);
		    }
		    else
		    {
		        if(rb.talkResult)
		        {
		            // Spoken form: mantissa 1.5 with exponent 3 is read as "1.5, times 10 power
		            // 3".
		            rb.talkString += ", " + Translate("times") + " 10 " + Translate("power") + " ";
		        }
	                rb.textGrid.WriteString(" 10", CharFlagSet.Hal);
		        c = new TChar();
		        c.flags = (CharFlagSet.Super | CharFlagSet.Hal);
		        for(int i = 0; i < exponentString.Length; i++)
		        {
		            c.baseChar = exponentString[i];
			    WriteTChar(rb.textGrid, c);
			    if(rb.talkResult) rb.talkString += c.baseChar;
		        }
		    }
	        }
	        else
	        {
		    if(fast)
			PutFastGridString(rb.textGrid, exponentString, tk);
	            else
	            {
	                rb.textGrid.WriteString(exponentString, CharFlagSet.Hal);
		        rb.talkString += PrefixToText(exponentString);
		    }
	        }
	    }
	    // Units are appended as text, and UnitTools.UnitToText supplies their spoken form.
	    if(unitString != "")
	    {
		if(fast)
			PutFastGridString(rb.textGrid, unitString, tk);
		else
		{
	    	    rb.textGrid.WriteString(unitString, CharFlagSet.Hal);
		    rb.talkString += " " + UnitTools.UnitToText(unitString);
		}
	    }
	}

	//------------------------------------------------------------
	private void WriteEndless(Box b)
	{
	// Writes the endless symbol as a single cell at the cursor, flagged Symbol and Hal; the box
	// must be a MathBox.
	TChar t;

	    t = new TChar();
	    TextGrid rg = ((MathBox)b).textGrid;
	    t.baseChar = '¥';
	    t.flags |= (CharFlagSet.Symbol | CharFlagSet.Hal);
	    WriteTChar(rg, t);
	}

	//------------------------------------------------------------
	public bool IsFormatText(ResultBox rb)
	{
	    // True when FormatText contains at least one character above a space, so an empty or blank
	    // format text counts as none.
	    if(rb.FormatText.Length > 0)
	    {
		for(int i = 0; i < rb.FormatText.Length; i++)
		{
		    if(rb.FormatText[i] > ' ') return true;
		}
	    }
	    return false;
	}
	//------------------------------------------------------------
	public void WritePreFormat(ResultBox rb)
	{
	    // Writes the format text that comes before '#' ahead of the value; a format text without
	    // '#' writes nothing here.
	    if(IsFormatText(rb))
	    {
		int v = rb.FormatText.IndexOf("#");
		if(v >= 0)
		{
		    string rs = rb.FormatText.Substring(0, v);
	            rb.textGrid.WriteString(rs, CharFlagSet.Hal);
		    if(rb.talkResult)
		    {
			rb.talkString = rs + " ";
		    }
		}
	    }
	}

	//------------------------------------------------------------
	public void WritePostFormat(ResultBox rb)
	{
	// Writes the format text after '#' behind the value, or the whole text when there is no '#';
	// only the '#' case is added to the spoken text.
	if(IsFormatText(rb))
	{
	    int v = rb.FormatText.IndexOf("#");
	    if(v >= 0)
	    {
		if(v < rb.FormatText.Length)
		{
		    string rs = rb.FormatText.Substring(v + 1);
	            rb.textGrid.WriteString(rs, CharFlagSet.Hal);
		    if(rb.talkResult) rb.talkString += " " + rs;
		}
	    }
	    else
	    {
	        rb.textGrid.WriteString(rb.FormatText, CharFlagSet.Hal);
	    }
	}
	}

	//------------------------------------------------------------
	public void WriteToken(ResultBox rb, Number n)
	{
	// Writes one result into a result box and, when talkResult is set, speaks it. When talkName is
	// set, the spoken text starts with the token's name and "is". When talkResult is set and the
	// value is a plain Number rather than a Token, it has no name, and talkEnabled stays off until
	// this call ends.
	string talk = "";
	    rb.talkString = "";
	    if(rb.talkResult)
	    {
	        if(n is Token)
		{
		    if(rb.talkName)
		    {
		        talk = ((Token)n).name + " " + Translate("is") + " ";
		    }
	        }
		else
		{
		    rb.talkEnabled = false;
		}
	    }

	    // Type flags are tested in a fixed order, so a value with several flags takes the first
	    // branch that matches; only numeric values get the '#' format texts.
	    if((n.typeFlag & (NumTypeFlagSet.Value | 
		    NumTypeFlagSet.tfComplex | NumTypeFlagSet.Matrix)) != 0)
	    {
		WritePreFormat(rb);
		WriteValue(rb, n, 0, false);
		WritePostFormat(rb);
		if(rb.talkResult) Speaker.Say(talk + rb.talkString);
	    }
	    else
		if((n.typeFlag & NumTypeFlagSet.Fraction) != 0)
		{
		    WriteFraction(rb, n);
		}
		else
		    if((n.typeFlag & NumTypeFlagSet.Boolean) != 0)
		    {
			if (Number.IsNull(n))
		        {
		            rb.textGrid.WriteString("FALSE", CharFlagSet.Hal);
		            if(rb.talkResult) Speaker.Say(talk + "false");
		        }
			else 
		        {
		            rb.textGrid.WriteString("TRUE", CharFlagSet.Hal);
		            if(rb.talkResult) Speaker.Say(talk + "true");
		        }
		    }
		    else 
			if((n.typeFlag & NumTypeFlagSet.tfString) != 0)
			{
			    WriteString(rb, n);
		            if(rb.talkResult) Speaker.Say(talk + n.text);
			}
			else 
			    if((n.typeFlag & NumTypeFlagSet.List) != 0) 
			    {
			        WriteArray(rb, n);
		                if(rb.talkResult) Speaker.Say(talk + Translate("a table"));
			    }
			    else 
				if((n.typeFlag & NumTypeFlagSet.Endless) != 0)
				{
				    WriteEndless(rb);
		                    if(rb.talkResult) Speaker.Say(talk + Translate("endless"));
				}
				else 
				    if((n.typeFlag & NumTypeFlagSet.Nil) != 0)
				    {
				        rb.textGrid.WriteString("NIL", CharFlagSet.Hal);
		                        if(rb.talkResult) Speaker.Say(talk + "undefined");
				    }
	    // talkEnabled is restored on every path, the plain-Number case above included.
	    rb.talkEnabled = true;
	}

	//------------------------------------------------------------
	private bool CopyResult(MathBox result, Number n)
	{
	// Copies a finished result box into the math box grid to the right of the term, then disposes
	// the result box. Returns false, leaving the box to be shown on its own, when the math box
	// uses separate result boxes or AddToCursor refuses the room needed.
	int gap = -1;
	MathBox mb = (MathBox)n.box;

	if(mb.useResultBox) return false;

	    mb.textGrid.actCol = n.col + 1;
	    mb.textGrid.actRow = n.row;

	    // Fractions start one row higher so that their middle row lines up with the term.
	    if((n.typeFlag & NumTypeFlagSet.Fraction) != 0)
	    {
	            mb.textGrid.actRow--;
	    }
	    // Scans the area the result would cover, starting one column right of the term, for the
	    // first occupied cell; that cell's column becomes gap.
	    for(int j = n.row; j < Math.Min((result.textGrid.rowCount + n.row), mb.textGrid.rowCount); j++)
	    {
		for(int rc = n.col + 1; rc < Math.Min((result.textGrid.colCount + n.col + 1), mb.textGrid.colCount); rc++)
		{
		    if(mb.textGrid.textCell[rc, j].long64 != 0 ||mb.textGrid.rootInfo[rc, j].long64 != 0)
		    {
			gap = rc;
			break;
		    }
		}
		if(gap >= 0) break;
	    }

	    if(mb.textGrid.AddToCursor(result.textGrid.colCount, result.textGrid.rowCount))
	    {
		int destRow = mb.textGrid.actRow;
	        for(int j = 0; j < result.textGrid.rowCount; j++)
	        {
		    int destCol = mb.textGrid.actCol;
		    for(int i = 0; i < result.textGrid.colCount; i++)
		    {
		        // When something is in the way, cells from the cursor up to gap are filled with
		        // '#' instead of the result, so existing content is not overwritten.
		        if(gap >= 0)
		        {
		            if(destCol >= gap) break;
		            mb.textGrid.textCell[destCol, destRow].baseChar = '#';
		        }
		        else
		        {
		            mb.textGrid.textCell[destCol, destRow] = result.textGrid.textCell[i, j];
		        }
		            mb.textGrid.textCell[destCol, destRow].flags |= CharFlagSet.Hal;
		        destCol++;
		    }
		    destRow++;
	        }
		result.FreeBox();
	        return true;
	    }
	    return false;
	}

	//------------------------------------------------------------
	public ResultBox NewResultPos(Token tk)
	{
	// Creates a ResultBox next to a term and makes the term's math box the current aMathBox. The
	// new box takes the output settings, format text and axis flag from the math box, plus a Clone
	// of its preferred unit. Returns null when the token has no box.
	ResultBox rb = null;

	    if(tk.box != null)
	    {
	        aMathBox = (MathBox)tk.box;
	        // The box is placed 1.8 columns right of the term's column, on the term's row; at
	        // column 4 with 10-pixel columns it starts 58 pixels from the math box's left edge.
	        int d = (int)((tk.col + 1.8) * aMathBox.ColWidth);
	        int s = (tk.row * aMathBox.RowHeight);

		rb = new ResultBox(aMathBox.textGrid.rowCount);
		rb.AddBox();
		rb.mathBox = aMathBox;
		rb.top = aMathBox.top + s;
		rb.left = aMathBox.left + d;
		rb.mbFont = aMathBox.mbFont;
		rb.CopyOutputParm(aMathBox);
		rb.textGrid.actCol = 0;
		rb.textGrid.actRow = 0;
		// An undocked form that is not preserving its content shows the box. Otherwise the box
		// becomes a child of the math box in calculator mode, or of the main panel.
		if(tk.formUndock != null && tk.formUndock.IsPreserve == false)
		{
		    tk.formUndock.ShowResult(rb);
		}
		else
		{
		    if(AlraVio.Properties.Settings.Default.IsCalculator)
		    {
			aMathBox.Controls.Add(rb);
		    }
		    else
			Global.mainPanel.Controls.Add(rb);
		}

		rb.BackColor = Global.resultBackColor;
		rb.TableAxisVisible = aMathBox.TableAxisVisible;
		rb.FormatText = aMathBox.FormatText;
		rb.tok = tk;

		if(aMathBox.PreferUnit != null)
		{
		    rb.PreferUnit = aMathBox.PreferUnit.Clone();
		}
	    }
	return rb;
	}

	//------------------------------------------------------------
	public void ShowResultList()
	{
	// Refreshes all worksheet output in one pass. While writing, the work state and font colour
	// are switched to the result values and screen refresh is locked. Charts, labels and undocked
	// frames are updated before the terms flagged for automatic refresh get their result boxes. An
	// exception ends the pass with a runtime error text, and the state is reset afterwards in both
	// cases.
	Token tk;
	WorkState oldWorkState;
	System.Windows.Point actPos;

	    actPos = new System.Windows.Point();

	FormatNode fnTable = null;

	    oldWorkState = Global.actualWorkState;
	    Global.actualWorkState = WorkState.wsHal;
	    Global.actualFontColor = Global.halColor;
	    MainWindow.InitPreferedUnit();
	    MainWindow.InitResultFormat();
	try
	{
	    Global.screenRefreshLock = true;
	    WriteChartBoxes();
            WriteLabelBoxes();
            WriteResultFrames();
            tk = ListTools.gridList.GetFirstTerm();
	    while(tk != null)
	    {
	        // Only terms flagged Display (ended by '=') get a new result here.
	        if((tk.flags & TokenFlagSet.Display) != 0)
	        {
	            Error.SetErrorPos(tk.col, tk.row, tk.box);
	            ResultBox rb = NewResultPos(tk);

	            rb.displaySubMode = ((MathBox)tk.box).displaySubMode;
	            rb.displayMode = ((MathBox)tk.box).displayMode;
	            // The box stays hidden until it is known whether it will be shown or copied into
	            // the math box. The math box cursor is saved here and restored after the term,
	            // because CopyResult moves it.
	            rb.Visible = false;
	            ((MathBox)tk.box).textGrid.GetCursorPosition(ref actPos);

		    // A per-symbol format from FormatList is applied to the box before writing and reset
		    // right after, so it affects only this term.
		    fnTable = FormatList.FindSymbol(tk.name);
		    if(fnTable != null)
		    {
                        fnTable = FormatList.SetResult(ref rb, fnTable, tk.unit != null);
		    }

	            WriteToken(rb, tk);

		    if(fnTable != null)
		    {
			FormatList.ResetResult(ref rb, fnTable);
			fnTable = null;
		    }

	            if(((MathBox)tk.box).useResultBox)
	            {
	                rb.Visible = true;
	                rb.BringToFront();
	            }
	            else
	            {
	                // Results that cannot be copied into the math box stay visible as a floating
	                // box.
	                if(CopyResult(rb, tk) == false)
	                {
	                    rb.Visible = true;
	                    rb.BringToFront();
	                }
	            }
		    ((MathBox)tk.box).textGrid.SetCursorPosition(actPos);
	        }
	        tk = tk.next;
	    }
	}
	catch(Exception ex)
	{
	    Error.UseErrorTextPos("Runtime error < " + 3014.ToString("#:") + ex.Message + " >");
	}
	    // The work state gets its saved value back, while the font colour is set to
	    // Mode.UserColor.
	    Global.screenRefreshLock = false;
	    Global.actualWorkState = oldWorkState;
	    Global.actualFontColor = Mode.UserColor;
	    Tools.RefreshScrollBars();
	}
   
	//------------------------------------------------------------
	}
}
