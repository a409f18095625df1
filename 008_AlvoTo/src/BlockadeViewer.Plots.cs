/*
 * Builds and refreshes three blockade plots: a histogram drawn as points, a scatter of blockade
 * duration against zeta potential, and a scatter of baseline duration against FWHM duration. Each
 * Draw method rebuilds its chart through the matching Initialise method when the control or chart
 * is missing or the series count differs from PlotCount(), then fills the series. In single-plot
 * mode only _targetAnalysisGroup.CurrentRecord feeds series 0. In multi-plot mode each record in
 * _targetAnalysisGroup.Data flagged DePlot takes the next series in order. Out-of-memory errors
 * get a message box and other exceptions go to HandleError.
 */
using System;
using SyvoVik;
using SignalProcessor;

using System.Windows.Forms;

using System.Drawing;

using System.Drawing.Printing;
using Nevron;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using DevComponents;
using DevComponents.DotNetBar;
using System.Security.Principal;

using Ionic.Zip;

namespace AlvoTo
{
    /// <summary>
    /// Viewer for Blockade records
    /// </summary>
    public partial class BlockadeViewer : DevComponents.DotNetBar.Office2007Form
    {
        #region Plot drawing

		#region frequency v time

        /// <summary>
        /// Does nothing unless DataRecordCount() is above zero, so with no records the chart keeps
        /// whatever it last showed.
        /// </summary>
        private void DrawParticleRatePlot()
        {
            if (DataRecordCount() > 0)
            {
                try
                {
                    // A missing control or one without a chart is rebuilt first, because Charts[0]
                    // below would otherwise throw.
                    if (_particleRatePlot == null || _particleRatePlot.Charts.Count < 1)
                    {
                        InitialiseParticleRatePlot();
                    }

                    NChart chart = _particleRatePlot.Charts[0];

                    // Series are matched to plotted records by position, so a count that differs
                    // from PlotCount(), or an empty chart, forces a rebuild. A matching chart only
                    // has its existing series restyled.
                    if (chart.Series.Count != PlotCount() || chart.Series.Count < 1)
                    {
                        InitialiseParticleRatePlot(); 
                    }
                    else
                    {
                        ConfigureParticleRatePlotSeries(chart);
                    }

               // Single-plot mode draws only the current record into the first series.
               if (!MultiPlots() && PlotCount() > 0)
                {
                    NPointSeries series = (NPointSeries)chart.Series[0];

                    // Points are cleared before each fill so that repeated draws replace the data
                    // instead of adding to it.
                    series.ClearDataPoints();

                    BlockadeViewerRecord cacheItem = _targetAnalysisGroup.CurrentRecord;

                    CheckHistograms(cacheItem);

                    // The size histogram is recomputed only when its UseSize flag disagrees with
                    // the record's DeCalibrated flag. An unchanged flag reuses the existing bins.
                    bool useSize = cacheItem.EventRecord.DeCalibrated;

                    if (cacheItem.BvrSizeHistogram.UseSize != useSize)
                    {
                        cacheItem.BvrSizeHistogram.UseSize = useSize;

                        // With manual binning, a positive BinCount leads to BinSize being set to
                        // -1 before the recompute. With no bins, auto binning is switched on
                        // instead, so the recompute always has a way to size its bins.
                        if (cacheItem.BvrSizeHistogram.AutoBinSize == false)
                        {
                            if (cacheItem.BvrSizeHistogram.BinCount > 0)
                            {
                                cacheItem.BvrSizeHistogram.BinSize = -1;
                            }
                            else
                            {
                                cacheItem.BvrSizeHistogram.AutoBinSize = true;
                            }
                        }

                        UpdateSizeHistogram(cacheItem);
                    }

                    MagnitudeHistogram hist = cacheItem.BvrSizeHistogram;

                    // Each bin becomes one point, with the bin index as the Y value and the bin's
                    // Data(i).Y as the X value, so bins run up the vertical axis; for example, bin
                    // 3 with Y equal to 12 is plotted at (12, 3).
                    for (int i = 0; i < hist.Count; i++)
                    {
                        series.Values.Add(i);
                        series.XValues.Add(hist.Data(i).Y);
                    }
                }
                else if (MultiPlots() && PlotCount() > 0)
                {
                    int plotNo = 0;

                    // One calibration choice from AllPlotFilesCalibrated() applies to every
                    // plotted record, so all series are binned on the same basis.
                    bool useSize = AllPlotFilesCalibrated();

                    if (PlotCount() != chart.Series.Count)
                    {
                        InitialiseParticleRatePlot(); 
                    }

                    foreach (BlockadeViewerRecord record in _targetAnalysisGroup.Data)
                    {
                        // Records without DePlot are skipped without using up a series, and the
                        // plotNo check stops filling once the series run out. For example, records
                        // A (plotted), B (not plotted) and C (plotted) fill series 0 and 1.
                        if (record.EventRecord.DePlot && plotNo< chart.Series.Count)
                        {
                            NPointSeries series = (NPointSeries)chart.Series[plotNo++];

                            series.ClearDataPoints();
                            CheckHistograms(record);

                            if (record.BvrSizeHistogram.UseSize != useSize)
                            {
                                record.BvrSizeHistogram.UseSize = useSize;

                                if (record.BvrSizeHistogram.AutoBinSize == false)
                                {
                                    if (record.BvrSizeHistogram.BinCount > 0)
                                    {
                                        record.BvrSizeHistogram.BinSize = -1;
                                    }
                                    else
                                    {
                                        record.BvrSizeHistogram.AutoBinSize = true;
                                    }
                                }

                                // A record's histogram is recomputed only when its UseSize flag
                                // has just been switched, using the same bin rules as the
                                // single-plot branch.
                                UpdateSizeHistogram(record);
                            }

                            MagnitudeHistogram hist = record.BvrSizeHistogram;

                            for (int i = 0; i < hist.Count; i++)
                            {
                                series.Values.Add(i);
                                series.XValues.Add(hist.Data(i).Y);
                            }
                        }
                    }
                }

                // The chart is refreshed once, after all series are filled, and then
                // UpdateChartControlLabels runs.
                _particleRatePlot.Refresh();
                UpdateChartControlLabels();
               
                }
                catch (OutOfMemoryException)
                {
                    // Running out of memory gets its own warning dialog instead of the generic
                    // handler. Any series already filled stay as they are.
                    DevComponents.DotNetBar.MessageBoxEx.Show("This system does not have enough available memory to complete the current operation", "Out of Memory", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }

                catch (Exception ex)
                {
                    // Any other exception abandons the draw part-way through and is reported
                    // through HandleError with an empty message and a false flag.
                    HandleError("", ex, false);
                }
             
            }
        }

        /// <summary>
        /// Replaces every series with line series, one per PlotCount(), and styles each one from
        /// its record. The method returns early if the chart, the group, its data or its current
        /// record is null. Clearing the series first discards any previous points and styling.
        /// </summary>
        private void ConfigureRatePlotSeries(NCartesianChart chart, SyvoVik.aData.Histogram histogram)
        {
            if (chart == null || chart.Series == null || _targetAnalysisGroup == null || _targetAnalysisGroup.Data == null || _targetAnalysisGroup.CurrentRecord == null) { return; }

     		SeriesType seriesType = SeriesType.Line;

            if (DataRecordCount()>0 && chart.Series !=null)
            {
                chart.Series.Clear();

                for (int i = 0; i < PlotCount(); i++)
                {
                    // Every added series uses SeriesType.Line, which makes the NLineSeries casts
                    // below valid.
                    chart.Series.Add(seriesType);
                }
 
                if (MultiPlots())
                {
                    int index = 0;
                    int listIndex = 0;

                    if (_targetAnalysisGroup != null)
                    {
                        // index advances only for DePlot records, so the n-th plotted record
                        // styles the n-th series. Records not flagged DePlot neither use up nor
                        // skip a series.
                        foreach (BlockadeViewerRecord temp in _targetAnalysisGroup.Data)
                        {
                            if (temp.EventRecord.DePlot)
                            {
                                NLineSeries series = (NLineSeries)chart.Series[index];

                                // A record without a DataStyle is passed to
                                // ConfigureDefaultDataStyle before its style is read.
                                if (temp.DataStyle == null)
                                {
                                    ConfigureDefaultDataStyle(temp);
                                }

                                CSDataColours style = temp.DataStyle;

                                ConfigureIndividualRatePlotSeries(series, index, temp, style, histogram);

                                index++;
                            }

                            listIndex++;
                        }
                    }
                }
                else if (_targetAnalysisGroup != null)
                {
                    // In single-plot mode only the current record is styled, into series 0.
                    BlockadeViewerRecord temp = _targetAnalysisGroup.CurrentRecord;
                    NLineSeries series = (NLineSeries)chart.Series[0];

                    if (temp.DataStyle == null)
                    {
                        ConfigureDefaultDataStyle(temp);
                    }

                    CSDataColours style = temp.DataStyle;
                    
                    ConfigureIndividualRatePlotSeries(series, 0, temp, style , histogram);
                }
            }
        }

        /// <summary>
        /// Names, clears and styles one line series. When the record has no DeLabel the name falls
        /// back to a one-based number, so i = 0 gives "Series 1". A null style leaves the series
        /// with only its name set and its points cleared.
        /// </summary>
        private void ConfigureIndividualRatePlotSeries(NLineSeries series, int i, BlockadeViewerRecord temp, CSDataColours style, SyvoVik.aData.Histogram histogram)
        {
            if (string.IsNullOrEmpty(temp.EventRecord.DeLabel))
            {
                series.Name = "Series " + (i + 1).ToString();
            }
            else
            {
                series.Name = temp.EventRecord.DeLabel;
            }

            series.ClearDataPoints();

            if (style != null)
            {
                // Data labels are hidden, so only markers and lines identify the points.
                series.DataLabelStyle.Visible = false;

                if (style.TextStyle != null)
                {
                    series.Legend.TextStyle = style.TextStyle;
                }

                series.BorderStyle.Color = style.Colour;
                series.BorderStyle.Width = new NLength(style.MarkerBorderSize);
                // The border uses a custom line pattern, and the CustomPattern value is chosen
                // from the histogram settings below.
                series.BorderStyle.Pattern = (LinePattern)65383;

                // When the rate is calculated on a time period, CustomPattern is always 63.
                // Otherwise it is 0 only when ParticleCountAverage equals exactly 1, and 63 for
                // any other value.
                if (histogram.CalcRateOnTimePeriod)
                {
                    series.BorderStyle.CustomPattern = 63;
                }
                else
                {
                    series.BorderStyle.CustomPattern = histogram.ParticleCountAverage == 1 ? 0 : 63;
                }
                              
                // Width and height both come from MarkerSize, so markers fill a square box. The
                // shape is cast from the integer stored in the style.
                series.MarkerStyle.Width = new NLength(style.MarkerSize);
                series.MarkerStyle.Height = new NLength(style.MarkerSize);                
                series.MarkerStyle.PointShape = (PointShape)style.MarkerShape;
                series.MarkerStyle.BorderStyle.Width = new NLength(1);
                series.MarkerStyle.BorderStyle.Color = style.Colour;
                series.MarkerStyle.Visible = true;
                series.MarkerStyle.FillStyle = new NColorFillStyle(style.Colour);
                // UseXValues makes the series place points at their stored XValues instead of at
                // their index.
                series.UseXValues = true;

                series.FillStyle = new NColorFillStyle(style.Colour);
            }
        }

		#endregion


        #region Duration v Zeta Potential

        /// <summary>
        /// Builds a fresh cartesian chart for duration against zeta potential. The style, the
        /// control and its print manager are created only when missing. Each call clears the
        /// control and adds a new chart with both axes, a legend and scatter series from
        /// ConfigureScatterSeries. Any failure is passed to HandleError, which can leave the
        /// control with no chart.
        /// </summary>
        private void InitialiseDurationvChargePlot()
        {
            try
            {
                // The style is created on first use only. All four limits start as NaN, meaning
                // not yet set, and both axes start on auto range with centred titles.
                if (DurationvChargeStyle == null)
                {
                    DurationvChargeStyle = new ChartStyle();
                    DurationvChargeStyle.XAxis = new CSAxis();
                    DurationvChargeStyle.XAxis.CustomMax = DurationvChargeStyle.XAxis.CustomMin = DurationvChargeStyle.XAxis.AutoMin = DurationvChargeStyle.XAxis.AutoMax = double.NaN;                    
                    DurationvChargeStyle.XAxis.AutoRange = true;
                    DurationvChargeStyle.XAxis.Position = (int)SyvoVik.AxisLayoutAlignment.Center;
                    DurationvChargeStyle.YAxis = new CSAxis();
                    DurationvChargeStyle.YAxis.CustomMax = DurationvChargeStyle.YAxis.CustomMin = DurationvChargeStyle.YAxis.AutoMin = DurationvChargeStyle.YAxis.AutoMax = double.NaN;
                    DurationvChargeStyle.YAxis.AutoRange = true;
                    DurationvChargeStyle.YAxis.Position = (int)SyvoVik.AxisLayoutAlignment.Center;
                }

                // The control is created, wired to the generic context menu and the mouse handler,
                // and given a landscape print manager only once. Later calls reuse it.
                if(_durationvChargePlot==null)
                {
                    _durationvChargePlot = new NChartControl();
                
                    plotContextMenu.SetContextMenuEx(_durationvChargePlot, genericChartContextMenu);
                
                    _durationvChargePrintManager = new Nevron.Chart.NPrintManager(_durationvChargePlot.Document);
                    _durationvChargePrintManager.PageSettings.Landscape = true; 

                    _durationvChargePlot.MouseDown += new MouseEventHandler(ChartMouseDown);
                }
                
                // Any exception while clearing is treated as an unusable control. A replacement is
                // then wired exactly as on first creation, including a new print manager bound to
                // the new document.
                try
                {
                    _durationvChargePlot.Charts.Clear();
                    _durationvChargePlot.Clear();

                    _durationvChargePlot.Settings.JitterMode = JitterMode.Reposition;
                    _durationvChargePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    //object disposed so recreate
                    _durationvChargePlot = new NChartControl();
                      
                    plotContextMenu.SetContextMenuEx(_durationvChargePlot, genericChartContextMenu);

                    _durationvChargePrintManager = new Nevron.Chart.NPrintManager(_durationvChargePlot.Document);
                    _durationvChargePrintManager.PageSettings.Landscape = true; 

                    _durationvChargePlot.MouseDown += new MouseEventHandler(ChartMouseDown);
                }

                NCartesianChart chart = new NCartesianChart();

                // The aspect-ratio setting is read on each initialise, so a change takes effect at
                // the next rebuild: Fit when it is on, Stretch when it is off.
                chart.BoundsMode = AlvoTo.Properties.Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch;
                chart.Dock = DockStyle.Fill;
                chart.Margins = new NMarginsL(10, 20, 10, 10);

                #region x axis

                NLinearScaleConfigurator linear_scale_config = new NLinearScaleConfigurator();
                linear_scale_config.MajorGridStyle.ShowAtWalls = new ChartWallType[] { ChartWallType.Back };
                linear_scale_config.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
                chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = linear_scale_config;

                // A fixed X range uses the style's custom limits. Tick rounding is switched off so
                // the axis ends exactly at those values instead of widening to the next tick.
                if (DurationvChargeStyle.XAxis.AutoRange == false)
                {
                    chart.Axis(StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(DurationvChargeStyle.XAxis.CustomMin, DurationvChargeStyle.XAxis.CustomMax), true, true);
                                      
                    NStandardScaleConfigurator scale_config = (NStandardScaleConfigurator)chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator;
                    scale_config.RoundToTickMax = false;
                    scale_config.RoundToTickMin = false;
                }

                if (DurationvChargeStyle.XAxis.TextStyle != null)
                {
                    linear_scale_config.Title.TextStyle = DurationvChargeStyle.XAxis.TextStyle;
                }
                              
                // Near, Center and Far place the title left, centred or right. Any other value
                // leaves the configurator's defaults.
                switch (DurationvChargeStyle.XAxis.Position)
                {
                    case (int)SyvoVik.AxisLayoutAlignment.Near:
                        linear_scale_config.Title.ContentAlignment = ContentAlignment.MiddleLeft;
                        linear_scale_config.Title.RulerAlignment = HorzAlign.Left;
                        break;
                    case (int)SyvoVik.AxisLayoutAlignment.Center:
                        linear_scale_config.Title.ContentAlignment = ContentAlignment.MiddleCenter;
                        linear_scale_config.Title.RulerAlignment = HorzAlign.Center;
                        break;
                    case (int)SyvoVik.AxisLayoutAlignment.Far:
                        linear_scale_config.Title.ContentAlignment = ContentAlignment.MiddleRight;
                        linear_scale_config.Title.RulerAlignment = HorzAlign.Right;
                        break;
                }

                linear_scale_config.Title.Text = "Particle Zeta Potential (mV)";
                // The title text is written back into the style's Label, so the style holds the
                // same axis name as the chart.
                DurationvChargeStyle.XAxis.Label = linear_scale_config.Title.Text;

                #endregion

                #region y axis

                linear_scale_config = new NLinearScaleConfigurator();
                linear_scale_config.MajorGridStyle.ShowAtWalls = new ChartWallType[] { ChartWallType.Back };
                linear_scale_config.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
                chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = linear_scale_config;
              
                // Unlike the X axis, an auto-ranged Y axis still gets a view, built from the range
                // 0 to 1, with UseOrigin turned on. Only the fixed-range case uses the custom
                // limits, with tick rounding off.
                if (DurationvChargeStyle.YAxis.AutoRange == true)
                {
                    NStandardScaleConfigurator yConfig = (NStandardScaleConfigurator)linear_scale_config;
                    yConfig.UseOrigin = true;                         

                    chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(0, 1), true, false);
                }
                else
                {
                    chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(DurationvChargeStyle.YAxis.CustomMin, DurationvChargeStyle.YAxis.CustomMax), true, true);
                                       
                    NStandardScaleConfigurator scale_config = (NStandardScaleConfigurator)chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator;
                    scale_config.RoundToTickMax = false;
                    scale_config.RoundToTickMin = false;                   
                }

                if (DurationvChargeStyle.YAxis.TextStyle != null)
                {
                    linear_scale_config.Title.TextStyle = DurationvChargeStyle.YAxis.TextStyle;
                }
                
                switch (DurationvChargeStyle.YAxis.Position)
                {
                    case (int)SyvoVik.AxisLayoutAlignment.Near:
                        linear_scale_config.Title.ContentAlignment = ContentAlignment.MiddleLeft;
                        linear_scale_config.Title.RulerAlignment = HorzAlign.Left;
                        break;
                    case (int)SyvoVik.AxisLayoutAlignment.Center:
                        linear_scale_config.Title.ContentAlignment = ContentAlignment.MiddleCenter;
                        linear_scale_config.Title.RulerAlignment = HorzAlign.Center;
                        break;
                    case (int)SyvoVik.AxisLayoutAlignment.Far:
                        linear_scale_config.Title.ContentAlignment = ContentAlignment.MiddleRight;
                        linear_scale_config.Title.RulerAlignment = HorzAlign.Right;
                        break;
                }

                linear_scale_config.Title.Text = "Blockade Duration (ms)";
                DurationvChargeStyle.YAxis.Label = linear_scale_config.Title.Text;

                #endregion

                // The legend is set up before the chart is added to the panels, and the series are
                // created last.
                SetupLegend(_durationvChargePlot, chart);
              
                _durationvChargePlot.Panels.Add(chart);

                this.ConfigureScatterSeries(chart);
            }
            catch (Exception ex)
            {  
                HandleError("", ex, false);
            }
        }  
  
        /// <summary>
        /// Refills the duration against zeta potential scatter. Returns true when the chart had to
        /// be rebuilt, and false when it was only refilled or when an exception was handled.
        /// </summary>
        private bool DrawDurationvChargePlot()
        {
            bool fullRefresh = false;

            try
            {
                if (_durationvChargePlot == null)
                {
                    InitialiseDurationvChargePlot(); 
                    fullRefresh = true;
                }

                // If initialise hit an error and added no chart, this indexing throws, and the
                // catch below reports it and returns false.
                NChart chart = _durationvChargePlot.Charts[0];

                // A series count that differs from PlotCount() means the plotted-record selection
                // changed, so the chart is rebuilt and the result flags a full refresh.
                if (chart.Series.Count != PlotCount()) 
                {
                   InitialiseDurationvChargePlot(); 
                   fullRefresh = true;
                }

                if (!MultiPlots() && PlotCount() > 0)
                {
                    NPointSeries series = (NPointSeries)chart.Series[0];

                    series.ClearDataPoints();

                    BlockadeViewerRecord record = _targetAnalysisGroup.CurrentRecord;
                    // The series Tag carries its source record along with the points.
                    series.Tag = record;

                    if (record != null && record.EventRecord != null && record.EventRecord.DeData != null)
                    {
                        foreach (Blockade blockade in record.EventRecord.DeData)
                        {
                            // Only blockades marked BlockadeIncludeInAnalysis become points, with
                            // zeta potential as X and duration as Y to match the axis titles.
                            if (blockade.BlockadeIncludeInAnalysis)
                            {
                                NDataPoint scatter = new NDataPoint(blockade.BlockadeZetaPotential, blockade.BlockadeDuration);
                                series.AddDataPoint(scatter);
                            }
                        }
                    }
                }
                else if (MultiPlots() && PlotCount() > 0)
                {
                    int plotNo = 0;

                    AllPlotFilesCalibrated();

                    int seriesCount = 0;

                    if (_targetAnalysisGroup.Data != null)
                    {
                        foreach (BlockadeViewerRecord record in _targetAnalysisGroup.Data)
                        {
                            // As in the histogram plot, only DePlot records use up a series, and
                            // filling stops when the series run out.
                            if (record.EventRecord.DePlot && plotNo < chart.Series.Count)
                            {
                                NPointSeries series = (NPointSeries)chart.Series[plotNo++];

                                series.ClearDataPoints();
                                series.Tag = record;

                                // index counts every blockade in DeData, so included ones get
                                // their position in the list and excluded ones get -1. For
                                // example, included, excluded, included yields 0, -1, 2. The
                                // single-plot branch leaves BlockadeIndex unchanged.
                                int index = 0;

                                if (record.EventRecord != null && record.EventRecord.DeData != null)
                                {
                                    foreach (Blockade blockade in record.EventRecord.DeData)
                                    {
                                        if (blockade.BlockadeIncludeInAnalysis)
                                        {
                                            NDataPoint scatter = new NDataPoint(blockade.BlockadeZetaPotential, blockade.BlockadeDuration);
                                            series.AddDataPoint(scatter);
                                            blockade.BlockadeIndex = index;
                                        }
                                        else
                                        {
                                            blockade.BlockadeIndex = -1;
                                        }
                                        index++;
                                    }
                                }
                            }
                            seriesCount++;
                        }
                       
                    }
                }

                // The whole control is refreshed once after all series are filled.
                _durationvChargePlot.Refresh();
                return fullRefresh;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return false;
            }
        }

        #endregion


        #region Duration v FWHM

        /// <summary>
        /// Builds a fresh chart for baseline duration against FWHM duration. When the style is
        /// missing, styles are ensured for the whole group rather than this plot alone. Control
        /// creation, reuse and recovery follow the zeta potential plot, but here the charts and
        /// panels are cleared and the axes come from the shared scatter-axis helpers.
        /// </summary>
        private void InitialiseDurationvFwhmPlot()
        {
            try
            {
                if (DurationVFwhmStyle == null)
                {
                    // use driver function since confusion can arise when more than one record but only one selected
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);                    
                }

                if (_durationVFwhmPlot == null)
                {
                    _durationVFwhmPlot = new NChartControl();

                    plotContextMenu.SetContextMenuEx(_durationVFwhmPlot, genericChartContextMenu);
                                      
                    _durationVFwhmPrintManager = new NPrintManager(_durationVFwhmPlot.Document);
                    _durationVFwhmPrintManager.PageSettings.Landscape = true; 
                    _durationVFwhmPlot.MouseDown += new MouseEventHandler(ChartMouseDown);
                }

                try
                {
                    // Charts and panels are both cleared, so the chart added below becomes the
                    // only panel.
                    _durationVFwhmPlot.Charts.Clear();
                    _durationVFwhmPlot.Panels.Clear();


                    _durationVFwhmPlot.Settings.JitterMode = JitterMode.Reposition;
                    _durationVFwhmPlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    //object disposed so recreate
                    _durationVFwhmPlot = new NChartControl();

                    plotContextMenu.SetContextMenuEx(_durationVFwhmPlot, genericChartContextMenu);

                    _durationVFwhmPrintManager = new NPrintManager(_durationVFwhmPlot.Document);
                    _durationVFwhmPrintManager.PageSettings.Landscape = true; 

                    _durationVFwhmPlot.MouseDown += new MouseEventHandler(ChartMouseDown);
                }               

                NCartesianChart chart = new NCartesianChart();

                chart.BoundsMode = AlvoTo.Properties.Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch;
                chart.Dock = DockStyle.Fill;
                chart.Margins = new NMarginsL(10, 20, 10, 10);

                // Both axes take their range, text style and position from DurationVFwhmStyle. The
                // X axis shows baseline duration and the Y axis shows FWHM duration.
                ConfigureScatterXAxis(chart, DurationVFwhmStyle, "Blockade Baseline Duration (ms)");
                ConfigureScatterYAxis(chart, DurationVFwhmStyle, "Blockade FWHM Duration (ms)", false);

                SetupLegend(_durationVFwhmPlot, chart);

                _durationVFwhmPlot.Panels.Add(chart);

                this.ConfigureScatterSeries(chart);
            }

            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Refills the FWHM scatter and reads back the computed axis ranges. Returns true when the
        /// chart was rebuilt or when there was no group, record or data to plot. Returns false
        /// after a plain refill or a handled exception.
        /// </summary>
        private Boolean DrawdurationVFwhmPlot()
        {
            bool fullRedraw = false;

            try
            {
                // A null Charts collection also counts as missing, so the Charts[0] cast below
                // only runs on a control that has been initialised.
                if (_durationVFwhmPlot == null || _durationVFwhmPlot.Charts == null || _durationVFwhmPlot.Charts.Count < 1)
                {
                    InitialiseDurationvFwhmPlot();
                    fullRedraw = true;
                }

                NCartesianChart chart = (NCartesianChart)_durationVFwhmPlot.Charts[0];

                if (chart.Series.Count != PlotCount())
                {
                    InitialiseDurationvFwhmPlot();
                    fullRedraw = true;
                }

               
                // With no group, current record or data, every point series is emptied, so stale
                // points are not left on screen. The method returns before the axis inputs are
                // updated.
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null || _targetAnalysisGroup.Data == null)
                {
                    if (chart != null)
                    {
                        foreach (NChartElement series in chart.Series)
                        {
                            if (series is NPointSeries)
                            {
                                ((NPointSeries)series).ClearDataPoints();
                            }
                        }
                    }

                    _durationVFwhmPlot.Refresh();
                    return true;
                }
                   
                if (!MultiPlots() && PlotCount() > 0)
                {
                    // Single-plot mode expects exactly one series and recreates the scatter series
                    // when the count differs.
                    if (chart.Series.Count != 1)
                    {
                        ConfigureScatterSeries(chart);
                    }

                    NPointSeries series = (NPointSeries)chart.Series[0];

                    series.ClearDataPoints();

                    BlockadeViewerRecord record = _targetAnalysisGroup.CurrentRecord;
                    series.Tag = record;

                    // A record with no blockades leaves series 0 empty after the clear above.
                    if (record.EventRecord != null && record.EventRecord.DeData != null && record.EventRecord.DeData.Count > 0)
                    {
                        foreach (Blockade blockade in record.EventRecord.DeData)
                        {
                            if (blockade.BlockadeIncludeInAnalysis)
                            {
                                NDataPoint scatter = new NDataPoint(blockade.BlockadeDuration, blockade.BlockadeFwhmDuration);
                                series.AddDataPoint(scatter);
                            }
                        }
                    }
                }
                else if (MultiPlots() && PlotCount() > 0)
                {
                    int plotNo = 0;

                    AllPlotFilesCalibrated();

                    int seriesCount = 0;

                    // In multi-plot mode the scatter series are always recreated before filling,
                    // so each one starts freshly styled.
                    ConfigureScatterSeries(chart);

                    foreach (BlockadeViewerRecord record in _targetAnalysisGroup.Data)
                    {
                        // Records without an EventRecord are skipped without using up a series.
                        if (record.EventRecord != null)
                        {
                            if (record.EventRecord.DePlot && plotNo < chart.Series.Count)
                            {

                                NPointSeries series = (NPointSeries)chart.Series[plotNo++];
                                series.ClearDataPoints();
                                series.Tag = record;

                                int index = 0;

                                if (record.EventRecord.DeData != null && record.EventRecord.DeData.Count > 0)
                                {
                                    foreach (Blockade blockade in record.EventRecord.DeData)
                                    {
                                        if (blockade.BlockadeIncludeInAnalysis)
                                        {
                                            NDataPoint scatter = new NDataPoint(blockade.BlockadeDuration, blockade.BlockadeFwhmDuration);
                                            series.AddDataPoint(scatter);
                                            // As in the zeta potential plot, included blockades
                                            // get their list position and excluded ones get -1.
                                            blockade.BlockadeIndex = index;
                                        }
                                        else
                                        {
                                            blockade.BlockadeIndex = -1;
                                        }
                                        index++;
                                    }
                                }
                            }

                            seriesCount++;
                        }
                    }
                }


                // Calculating the document and its layout before reading the axes makes the ruler
                // ranges below reflect the points just added.
                _durationVFwhmPlot.Document.Calculate();
                _durationVFwhmPlot.Document.RecalcLayout(_durationVFwhmPlot.View.Context);

                _durationVFwhmPlot.Refresh();

                // update limits values
                NAxis xaxis = _durationVFwhmPlot.Charts[0].Axis(StandardAxis.PrimaryX);
                NAxis yaxis = _durationVFwhmPlot.Charts[0].Axis(StandardAxis.PrimaryY);

                // The four range inputs show the axis ends the chart worked out. For example, a
                // ruler from 0 to 12.5 sets the X minimum input to 0 and the X maximum input to
                // 12.5.
                fwhmVDurationXaxisMinInput.Value = xaxis.Scale.RulerRange.Begin;
                fwhmVDurationXaxisMaxInput.Value = xaxis.Scale.RulerRange.End;
                fwhmVDurationYaxisMinInput.Value = yaxis.Scale.RulerRange.Begin;
                fwhmVDurationYaxisMaxInput.Value = yaxis.Scale.RulerRange.End;

                // Chart labels are updated last, after the range inputs hold the new values.
                UpdateChartControlLabels();

                return fullRedraw;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return false;
            }
        }

        #endregion


        #endregion
    }
}
