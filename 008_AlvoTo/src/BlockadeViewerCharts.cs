/*
 * Builds and refreshes the blockade viewer's charts: it handles mouse clicks on the particle rate
 * plot, and it builds and fills the mean-duration and mean-size rate line charts and the particle
 * rate point series. Each rate plot has an Initialise method and a Draw method. Initialise lazily
 * creates the NChartControl and rebuilds its panels from the first record's histogram. Draw
 * recomputes histograms for the current record, or for every plotted record in multi-plot mode,
 * and copies their rate data into the series. Draw calls Initialise again whenever the chart is
 * missing or its series count no longer matches PlotCount().
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using SyvoVik;
using SyvoVik.aData;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using AlvoTo.Properties;
using AlvoTo.Editors;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        #region Methods

        /// <summary>
        /// Left-click handler for the particle rate plot. A click on a legend item opens the legend
        /// editor for that series, and a click on a primary axis opens the axis editor. Clicks do
        /// nothing while the group is signed, so a signed group's labels and styles cannot be
        /// edited here.
        /// </summary>
        private void ParticleRatePlotMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    if (_targetAnalysisGroup.Signed)
                    {
                        return;
                    }

                    // HitTest reports what lies under the cursor. Only the legend and axis cases
                    // are handled; clicks on other chart parts are ignored.
                    var hres = _particleRatePlot.HitTest(e.X, e.Y);
                    if (hres.LegendDataItem != null)
                    {
                        // ObjectIndex is a series index within the chart, which counts only
                        // plotted records. DataStyleIndex converts it to the matching index in
                        // _targetAnalysisGroup.Data, and that index is used for every Data access
                        // below.
                        var dataIndex = hres.ObjectIndex;

                        var cIndex = DataStyleIndex(dataIndex);

                        // The editor gets the live series and the record's DataStyle, so style
                        // changes made in the dialog go straight into the record's style.
                        // ShowDialog blocks until the user closes it.
                        var lbEdit = new ChartLegendEditor(_particleRatePlot, _particleRatePlot.Charts[0].Series[dataIndex], _targetAnalysisGroup.Data[cIndex].DataStyle);
                        lbEdit.ShowDialog();

                        // Only a changed label marks the record and the group as modified, so
                        // opening and closing the dialog without edits leaves the group
                        // unmodified.
                        if (_targetAnalysisGroup.Data[cIndex].EventRecord.DeLabel != lbEdit.SeriesLabel)
                        {
                            _targetAnalysisGroup.Data[cIndex].EventRecord.DeLabel = lbEdit.SeriesLabel;
                            if (!_targetAnalysisGroup.Signed)
                            {
                                _targetAnalysisGroup.Data[cIndex].EventRecord.DeModified = true;
                                _targetAnalysisGroup.ContainsModifiedData = true;
                            }
                        }
                        // Copying styles only makes sense with more than one series. The loop
                        // walks every entry in Data, plotted or not, and i follows Data positions
                        // so that it lines up with cIndex.
                        if (lbEdit.ApplyAttributesToAll && _particleRatePlot.Charts[0].Series.Count > 1)
                        {
                            var i = 0;
                            foreach (var se in _targetAnalysisGroup.Data)
                            {
                                if (i != cIndex)
                                {
                                    se.DataStyle.TextStyle = _targetAnalysisGroup.Data[cIndex].DataStyle.TextStyle;
                                    se.DataStyle.Translucency = _targetAnalysisGroup.Data[cIndex].DataStyle.Translucency;
                                    se.DataStyle.MarkerShape = _targetAnalysisGroup.Data[cIndex].DataStyle.MarkerShape;
                                    se.DataStyle.MarkerSize = _targetAnalysisGroup.Data[cIndex].DataStyle.MarkerSize;
                                    // Translucency is rebuilt into the alpha channel while each
                                    // record keeps its own RGB colour. For example, translucency
                                    // 128 applied to opaque red gives ARGB (128, 255, 0, 0).
                                    se.DataStyle.Colour = Color.FromArgb(se.DataStyle.Translucency, se.DataStyle.Colour);
                                }
                                ++i;
                            }
                        }
                        // The charts are redrawn with the edited styles and labels, and the tree
                        // view is re-rendered, presumably so it shows the new label.
                        UpdateGraphs();
                        RenderTree(true);
                    }
                    else if (hres.Axis != null)
                    {
                        // Axes are matched by the library's default axis names, so renaming a
                        // standard axis would stop these editors from opening. Both branches use
                        // XAxisEditor and differ only in the axis and the style object they
                        // receive.
                        if (hres.Axis.Name == "Standard Axis - PrimaryX")
                        {
                            var djsx = new XAxisEditor(_particleRatePlot, _particleRatePlot.Charts[0].Axis(StandardAxis.PrimaryX), ParticleRateStyle.XAxis);
                            djsx.ShowDialog();
                        }
                        if (hres.Axis.Name == "Standard Axis - PrimaryY")
                        {
                            var djsy = new XAxisEditor(_particleRatePlot, _particleRatePlot.Charts[0].Axis(StandardAxis.PrimaryY), ParticleRateStyle.YAxis);
                            djsy.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception myex)
            {
                // Any exception during editing goes to HandleError with an empty message and false
                // as the third argument, instead of leaving the mouse handler.
                HandleError("", myex, false);
            }
        }

        /// <summary>
        /// Rebuilds the mean-duration rate plot: an info label, a Cartesian chart with time on X
        /// and mean duration on Y, and its series. The control is created only once and reused
        /// after that. Its panels are cleared and refilled on every call. If the group has no data
        /// or the first record has no duration histogram, the method returns after clearing, and
        /// the control is left without a chart.
        /// </summary>
        private void InitialiseMeanDurationRatePlot()
        {
            try
            {
                if (MeanDurationPlotStyle == null)
                {
                    // The plot style must exist before ConfigureRatePlotXAxis and
                    // ConfigureRatePlotYAxis read it below.
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);
                }
                if (_meanDurationRatePlot == null)
                {
                    _meanDurationRatePlot = new NChartControl();
                    // This setup is repeated word for word in the catch block below. Both places
                    // must be changed together so that a rebuilt control gets the same context
                    // menu, landscape printing and click handler.
                    plotContextMenu.SetContextMenuEx(_meanDurationRatePlot, genericChartContextMenu);
                    _meanDurationRatePlotPrintManager = new NPrintManager(_meanDurationRatePlot.Document);
                    _meanDurationRatePlotPrintManager.PageSettings.Landscape = true;
                    _meanDurationRatePlot.MouseDown += ChartMouseDown;
                }
                try
                {
                    // Clear the chart and add a new cartesian chart
                    _meanDurationRatePlot.Charts.Clear();
                    _meanDurationRatePlot.Panels.Clear();
                    // Jittering with 4 steps is applied only on this path. A control rebuilt in
                    // the catch block keeps the library's default jitter settings.
                    _meanDurationRatePlot.Settings.JitterMode = JitterMode.Enabled;
                    _meanDurationRatePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    // If clearing the existing control throws, the control is replaced with a
                    // fresh one instead of stopping, and the build then goes on with the new
                    // control.
                    _meanDurationRatePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_meanDurationRatePlot, genericChartContextMenu);
                    _meanDurationRatePlotPrintManager = new NPrintManager(_meanDurationRatePlot.Document);
                    _meanDurationRatePlotPrintManager.PageSettings.Landscape = true;
                    _meanDurationRatePlot.MouseDown += ChartMouseDown;
                }
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
                {
                    return;
                }
                // The label text and the series setup come from the first record's duration
                // histogram. This happens even in FWHM mode and even when that record is not the
                // current one.
                var durHistogram = _targetAnalysisGroup.Data[0].BvrDurationHistogram;
                if (durHistogram == null)
                {
                    return;
                }
                string avgMessage;
                // The label describes the averaging mode. In time-period mode, a TimePeriodAverage
                // of 10 gives "Mean calculated every 10 seconds". In count mode, a
                // ParticleCountAverage of 1 means no averaging took place, and 20 gives "Mean
                // calculated every 20 data points".
                if (durHistogram.CalcRateOnTimePeriod)
                {
                    avgMessage = string.Format("Mean calculated every {0} seconds", durHistogram.TimePeriodAverage);
                }
                else
                {
                    avgMessage = durHistogram.ParticleCountAverage == 1 ? "All data points displayed" : string.Format("Mean calculated every {0} data points", durHistogram.ParticleCountAverage);
                }
                var infoLabel = new NLabel(avgMessage) {Dock = DockStyle.Bottom, FitMode = TitleFitMode.Wrap, FitAlignment = ContentAlignment.BottomRight, ContentAlignment = ContentAlignment.MiddleRight};
                infoLabel.TextStyle.BackplaneStyle.Visible = true;
                infoLabel.Margins = new NMarginsL(5, 5, 5, 5);
                // The label is added before the chart. Docked to the bottom, it keeps its strip
                // under the chart, and the chart, docked with Fill, takes the rest.
                _meanDurationRatePlot.Panels.Add(infoLabel);

                // Add a new Cartesian Chart
                var meanDurationRateChart = new NCartesianChart {BoundsMode = Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch, Dock = DockStyle.Fill, Margins = new NMarginsL(10, 20, 10, 10)};

                // Add axes
                var xAxisName = "Time (s)";
                // xAxisName carries the X title here and is then reused for the Y title. The Y
                // title depends on whether the FWHM or the baseline duration is plotted.
                ConfigureRatePlotXAxis(meanDurationRateChart, MeanDurationPlotStyle, xAxisName);
                xAxisName = MeanDurationFwhmPlot ? "Mean Blockade FWHM Duration (ms)" : "Mean Blockade Baseline Duration (ms)";
                ConfigureRatePlotYAxis(meanDurationRateChart, MeanDurationPlotStyle, xAxisName);
                SetupLegend(_meanDurationRatePlot, meanDurationRateChart);

                // Add the chart to the control document
                _meanDurationRatePlot.Panels.Add(meanDurationRateChart);

                // Configure the series to the passed histogram
                ConfigureRatePlotSeries(meanDurationRateChart, durHistogram);
            }
            catch (Exception myex)
            {
                HandleError("", myex, false);
            }
        }

        /// <summary>
        /// Fills the mean-duration rate plot from the current record (single plot) or from every
        /// record with DePlot set (multi-plot). The chart is rebuilt first when its series count is
        /// out of step with PlotCount(). The method does nothing when there are no data records.
        /// </summary>
        private void DrawMeanDurationRatePlot()
        {
            if (DataRecordCount() > 0)
            {
                try
                {
                    if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
                    {
                        return;
                    }
                    if (_meanDurationRatePlot == null || _meanDurationRatePlot.Charts == null || _meanDurationRatePlot.Charts.Count < 1)
                    {
                        // Initialise can leave Charts empty when the group has no data. In that
                        // case the Charts[0] access below throws and the catch reports it.
                        InitialiseMeanDurationRatePlot();
                    }
                    if (_meanDurationRatePlot == null)
                    {
                        return;
                    }
                    var durRateChart = (NCartesianChart)_meanDurationRatePlot.Charts[0];

                    var maxVal = 0.0;
                    Histogram durHistogram;
                    // MeanDurationFwhmPlot chooses between the FWHM histogram and the baseline
                    // duration histogram. The Update call recomputes the chosen histogram before
                    // it is read.
                    if (MeanDurationFwhmPlot)
                    {
                        UpdateFwhmHistogram(_targetAnalysisGroup.CurrentRecord);
                        durHistogram = _targetAnalysisGroup.CurrentRecord.BvrFwhmHistogram;
                    }
                    else
                    {
                        UpdateDurationHistogram(_targetAnalysisGroup.CurrentRecord);
                        durHistogram = _targetAnalysisGroup.CurrentRecord.BvrDurationHistogram;
                    }
                    if (durHistogram == null)
                    {
                        return;
                    }
                    // A mismatch means records were added to the plot set or removed from it, so
                    // the whole chart is rebuilt. Otherwise only the existing series are restyled
                    // from the histogram.
                    if (durRateChart.Series.Count != PlotCount())
                    {
                        InitialiseMeanDurationRatePlot();
                    }
                    else
                    {
                        ConfigureRatePlotSeries(durRateChart, durHistogram);
                    }

                    if (!MultiPlots() && PlotCount() > 0)
                    {
                        var durRateSeries = (NLineSeries)durRateChart.Series[0];
                        durRateSeries.ClearDataPoints();
                        // Each RateData point's X goes into Values, the vertical axis, and its Y
                        // goes into XValues, the horizontal axis. The rate pairs therefore come
                        // out with swapped roles on the chart.
                        for (var i = 0; i < durHistogram.RateDataCount; ++i)
                        {
                            durRateSeries.Values.Add(durHistogram.RateData(i).X);
                            durRateSeries.XValues.Add(durHistogram.RateData(i).Y);
                        }
                        try
                        {
                            // The last histogram point's Y becomes the horizontal axis limit. If
                            // reading that point throws, the error is ignored and maxVal stays 0,
                            // so the axis range is left as it was.
                            maxVal = durHistogram.Data(durHistogram.Count - 1).Y;
                        }
                        catch
                        {
                            // do nothing
                        }
                    }
                    else if (MultiPlots() && PlotCount() > 0)
                    {
                        // cc indexes the chart series. It moves forward only for plotted records
                        // and never goes past the series count, so extra plotted records are
                        // skipped instead of overflowing.
                        var cc = 0;
                        if (PlotCount() != durRateChart.Series.Count)
                        {
                            InitialiseMeanDurationRatePlot();
                        }
                        else
                        {
                            ConfigureRatePlotSeries(durRateChart, durHistogram);
                        }
                        foreach (var dp in _targetAnalysisGroup.Data)
                        {
                            if (dp.EventRecord.DePlot && cc < durRateChart.Series.Count)
                            {
                                var durRateSeries = (NLineSeries)durRateChart.Series[cc++];
                                durRateSeries.ClearDataPoints();
                                Histogram mh;
                                if (MeanDurationFwhmPlot)
                                {
                                    UpdateFwhmHistogram(dp);
                                    mh = dp.BvrFwhmHistogram;
                                }
                                else
                                {
                                    UpdateDurationHistogram(dp);
                                    mh = dp.BvrDurationHistogram;
                                }

                                // If no FWHM histogram exists, the record falls back to its
                                // baseline duration histogram, so a series can mix kinds when only
                                // some records have FWHM data.
                                if (mh == null)
                                {
                                    UpdateDurationHistogram(dp);
                                    mh = dp.BvrDurationHistogram;
                                }

                                if (mh != null)
                                {
                                    for (var i = 0; i < mh.RateDataCount; ++i)
                                    {
                                        durRateSeries.Values.Add(mh.RateData(i).X);
                                        durRateSeries.XValues.Add(mh.RateData(i).Y);
                                    }
                                    try
                                    {
                                        // maxVal keeps the largest final Y over all plotted
                                        // records. Final values of 12.0 and 30.5 give an axis
                                        // range of 0 to 30.5.
                                        if (maxVal < mh.Data(mh.Count - 1).Y)
                                        {
                                            maxVal = mh.Data(mh.Count - 1).Y;
                                        }
                                    }
                                    catch
                                    {
                                        // do nothing
                                    }
                                }
                            }
                        }
                    }

                    // The view is replaced only when a positive limit was found. A zero or failed
                    // read leaves the current axis view in place.
                    if (maxVal > 0.0)
                    {
                        // adjust the y axis range to the maximum rate
                        durRateChart.Axis(StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(0.0, maxVal), true, true);
                    }

                    _meanDurationRatePlot.Refresh();
                    // UpdateChartControlLabels runs after the refresh, presumably so any labels it
                    // updates reflect the redrawn plot.
                    UpdateChartControlLabels();
                }
                catch (Exception myEx)
                {
                    HandleError("", myEx, false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the mean-size rate plot in the same way as the duration plot, using the first
        /// record's size histogram for the label and the series setup. The Y axis title depends on
        /// calibration. When every plotted file is calibrated, it shows volume in fL or diameter in
        /// µm or nm, depending on UseVolumeForSize and QMicro. Otherwise it shows the raw blockade
        /// magnitude in nA.
        /// </summary>
        private void InitialiseMeanSizeRatePlot()
        {
            try
            {
                if (MeanSizePlotStyle == null)
                {
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);
                }
                if (_meanSizeRatePlot == null)
                {
                    _meanSizeRatePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_meanSizeRatePlot, genericChartContextMenu);
                    _meanSizeRatePlotPrintManager = new NPrintManager(_meanSizeRatePlot.Document);
                    _meanSizeRatePlotPrintManager.PageSettings.Landscape = true;
                    _meanSizeRatePlot.MouseDown += ChartMouseDown;
                }
                try
                {
                    // Clear the chart and add a new cartesian chart
                    _meanSizeRatePlot.Charts.Clear();
                    _meanSizeRatePlot.Panels.Clear();
                    _meanSizeRatePlot.Settings.JitterMode = JitterMode.Enabled;
                    _meanSizeRatePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    // If clearing throws, a new control is built with the same context menu, print
                    // manager and click handler as the first-time setup above. The jitter settings
                    // are not applied on this path.
                    _meanSizeRatePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_meanSizeRatePlot, genericChartContextMenu);
                    _meanSizeRatePlotPrintManager = new NPrintManager(_meanSizeRatePlot.Document);
                    _meanSizeRatePlotPrintManager.PageSettings.Landscape = true;
                    _meanSizeRatePlot.MouseDown += ChartMouseDown;
                }
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
                {
                    return;
                }
                var sizeHistogram = _targetAnalysisGroup.Data[0].BvrSizeHistogram;
                if (sizeHistogram == null)
                {
                    return;
                }
                string avgMessage;
                if (sizeHistogram.CalcRateOnTimePeriod)
                {
                    avgMessage = string.Format("Mean calculated every {0} seconds", sizeHistogram.TimePeriodAverage);
                }
                else
                {
                    avgMessage = sizeHistogram.ParticleCountAverage == 1 ? "All data points displayed" : string.Format("Mean calculated every {0} data points", sizeHistogram.ParticleCountAverage);
                }

                var infoLabel = new NLabel(avgMessage) { Dock = DockStyle.Bottom, FitMode = TitleFitMode.Wrap, FitAlignment = ContentAlignment.BottomRight, ContentAlignment = ContentAlignment.MiddleRight };
                infoLabel.TextStyle.BackplaneStyle.Visible = true;
                infoLabel.Margins = new NMarginsL(5, 5, 5, 5);
                _meanSizeRatePlot.Panels.Add(infoLabel);

                // Add a new Cartesian Chart
                var meanSizeRateChart = new NCartesianChart {BoundsMode = Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch, Dock = DockStyle.Fill, Margins = new NMarginsL(10, 20, 10, 10)};

                // Add axes - these are from the group histogram settings (done here at initialisation and not changed during file loading/switching)
                var xAxisName = "Time (s)";
                ConfigureRatePlotXAxis(meanSizeRateChart, MeanSizePlotStyle, xAxisName);
                // The title has to agree with the UseSize choice that DrawMeanSizeRatePlot makes
                // for the histograms. Mixed calibration across plotted files gives magnitude units
                // for every file.
                if (AllPlotFilesCalibrated())
                {
                    if (UseVolumeForSize)
                    {
                        xAxisName = "Particle Volume (fL)";
                    }
                    else
                    {
                        xAxisName = QMicro ? "Particle Diameter (µm)" : "Particle Diameter (nm)";
                    }
                }
                else
                {
                    xAxisName = "Blockade Magnitude (nA)";
                }
                ConfigureRatePlotYAxis(meanSizeRateChart, MeanSizePlotStyle, xAxisName);
                SetupLegend(_meanSizeRatePlot, meanSizeRateChart);

                // Add the chart to the control document
                _meanSizeRatePlot.Panels.Add(meanSizeRateChart);

                // Configure the series to the passed histogram
                ConfigureRatePlotSeries(meanSizeRateChart, sizeHistogram);
            }
            catch (Exception myEx)
            {
                HandleError("", myEx, false);
            }
        }

        /// <summary>
        /// Fills the mean-size rate plot. Each histogram's size mode is first brought into line
        /// with calibration, and the histogram is rebuilt when that mode changes. The method also
        /// reports out-of-memory errors to the user separately from other errors.
        /// </summary>
        private void DrawMeanSizeRatePlot()
        {
            if (DataRecordCount() > 0)
            {
                try
                {
                    if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
                    {
                        return;
                    }
                    if (_meanSizeRatePlot == null || _meanSizeRatePlot.Charts == null || _meanSizeRatePlot.Charts.Count < 1)
                    {
                        InitialiseMeanSizeRatePlot();
                    }
                    if (_meanSizeRatePlot == null)
                    {
                        return;
                    }
                    var sizeRateChart = (NCartesianChart)_meanSizeRatePlot.Charts[0];

                    var maxVal = 0.0;
                    UpdateSizeHistogram(_targetAnalysisGroup.CurrentRecord);

                    var sizeHistogram = _targetAnalysisGroup.CurrentRecord.BvrSizeHistogram;
                    if (sizeHistogram == null)
                    {
                        return;
                    }
                    // An empty series list also forces a rebuild here, so a chart left empty by an
                    // earlier Initialise call gets another chance once data exists.
                    if (sizeRateChart.Series.Count != PlotCount() || sizeRateChart.Series.Count < 1)
                    {
                        InitialiseMeanSizeRatePlot();
                    }
                    else
                    {
                        ConfigureRatePlotSeries(sizeRateChart, sizeHistogram);
                    }

                    if (!MultiPlots() && PlotCount() > 0)
                    {
                        var sizeRateSeries = (NLineSeries)sizeRateChart.Series[0];
                        sizeRateSeries.ClearDataPoints();

                        // In single mode, the current record's own calibration flag decides
                        // whether the histogram bins calibrated size or raw magnitude.
                        var reqCalib = _targetAnalysisGroup.CurrentRecord.EventRecord.DeCalibrated;
                        if (sizeHistogram.UseSize != reqCalib)
                        {
                            sizeHistogram.UseSize = reqCalib;
                            // Bins sized for one unit do not suit the other. With manual binning,
                            // a positive BinCount keeps the bin count and sets BinSize to -1,
                            // presumably so the size is recomputed from it. With no bin count,
                            // automatic binning is switched on. A histogram already on automatic
                            // binning is left as it is.
                            if (!sizeHistogram.AutoBinSize)
                            {
                                if (sizeHistogram.BinCount > 0)
                                {
                                    sizeHistogram.BinSize = -1;
                                }
                                else
                                {
                                    sizeHistogram.AutoBinSize = true;
                                }
                            }
                            UpdateSizeHistogram(_targetAnalysisGroup.CurrentRecord);
                            // The histogram is fetched again after the update because
                            // UpdateSizeHistogram may replace the record's histogram object.
                            sizeHistogram = _targetAnalysisGroup.CurrentRecord.BvrSizeHistogram;
                        }

                        for (var i = 0; i < sizeHistogram.RateDataCount; ++i)
                        {
                            // As in the duration plot, the rate X values go on the vertical axis
                            // and the Y values on the horizontal axis.
                            sizeRateSeries.Values.Add(sizeHistogram.RateData(i).X);
                            sizeRateSeries.XValues.Add(sizeHistogram.RateData(i).Y);
                        }
                        try
                        {
                            maxVal = sizeHistogram.Data(sizeHistogram.Count - 1).Y;
                        }
                        catch
                        {
                            // do nothing
                        }
                    }
                    else if (MultiPlots() && PlotCount() > 0)
                    {
                        var cc = 0;
                        // In multi mode one group-wide flag is used instead of each record's own
                        // calibration. If any plotted file is uncalibrated, every series shows
                        // magnitude, which keeps all series on one axis scale.
                        var allCalibrated = AllPlotFilesCalibrated();
                        if (PlotCount() != sizeRateChart.Series.Count)
                        {
                            InitialiseMeanSizeRatePlot();
                        }
                        else
                        {
                            ConfigureRatePlotSeries(sizeRateChart, sizeHistogram);
                        }
                        if (_targetAnalysisGroup != null && _targetAnalysisGroup.Data != null)
                        {
                            foreach (var dp in _targetAnalysisGroup.Data)
                            {
                                if (dp.EventRecord.DePlot && cc < sizeRateChart.Series.Count)
                                {
                                    var sizeRateSeries = (NLineSeries)sizeRateChart.Series[cc++];
                                    sizeRateSeries.ClearDataPoints();

                                    // force updates / checks
                                    CheckHistograms(dp);
                                    if (dp.BvrSizeHistogram != null)
                                    {
                                        if (dp.BvrSizeHistogram.UseSize != allCalibrated)
                                        {
                                            dp.BvrSizeHistogram.UseSize = allCalibrated;
                                            if (!dp.BvrSizeHistogram.AutoBinSize)
                                            {
                                                if (dp.BvrSizeHistogram.BinCount > 0)
                                                {
                                                    // This follows the same bin rule as the single-plot
                                                    // branch: keep the bin count and drop the fixed
                                                    // size, or switch to automatic binning when there is
                                                    // no count.
                                                    dp.BvrSizeHistogram.BinSize = -1;
                                                }
                                                else
                                                {
                                                    dp.BvrSizeHistogram.AutoBinSize = true;
                                                }
                                            }
                                            UpdateSizeHistogram(dp);
                                        }
                                        // The histogram is read from the record again because
                                        // UpdateSizeHistogram may have replaced it.
                                        sizeHistogram = dp.BvrSizeHistogram;
                                        for (var i = 0; i < sizeHistogram.RateDataCount; ++i)
                                        {
                                            sizeRateSeries.Values.Add(sizeHistogram.RateData(i).X);
                                            sizeRateSeries.XValues.Add(sizeHistogram.RateData(i).Y);
                                        }
                                        try
                                        {
                                            // The largest final Y across plotted records sets the
                                            // horizontal axis limit below.
                                            if (maxVal < sizeHistogram.Data(sizeHistogram.Count - 1).Y)
                                            {
                                                maxVal = sizeHistogram.Data(sizeHistogram.Count - 1).Y;
                                            }
                                        }
                                        catch
                                        {
                                            // do nothing
                                        }
                                    }
                                    
                                }
                            }
                        }

                    }

                    if (maxVal > 0.0)
                    {
                        // adjust the y axis range to the maximum rate
                        sizeRateChart.Axis(StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(0.0, maxVal), true, true);
                    }

                    _meanSizeRatePlot.Refresh();
                    UpdateChartControlLabels();
                }
                catch (OutOfMemoryException)
                {
                    // Large data sets can run out of memory while histograms are rebuilt. That
                    // case gets a plain warning box instead of the general error handler, and this
                    // catch has to stay ahead of the general Exception catch.
                    MessageBoxEx.Show("This system does not have enough available memory to complete the current operation", "Out of Memory", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                catch (Exception myEx)
                {
                    HandleError("", myEx, false);
                }
            }
        }

        /// <summary>
        /// Rebuilds the particle rate point series: it adds one point series per PlotCount() and
        /// styles each from its record's DataStyle and label. The series are left empty, and
        /// UseXValues is set so that later data can supply horizontal positions.
        /// </summary>
        private void ConfigureParticleRatePlotSeries(NChart chart)
        {
            // The series are cleared first, so with no data records the chart ends up with no
            // series at all.
            chart.Series.Clear();

            if (DataRecordCount() < 1)
            {
                return;
            }

            var ccount = PlotCount();
            for (var i = 0; i < ccount; ++i)
            {
                chart.Series.Add(SeriesType.Point);
            }

            var j = 0;
            var ji = 0;
            // In multi mode, j indexes the added series and moves forward only for records with
            // DePlot set. This relies on PlotCount() being equal to the number of such records, or
            // chart.Series[j] goes out of range.
            if (MultiPlots())
            {
                foreach (var dp in _targetAnalysisGroup.Data)
                {
                    if (dp.EventRecord.DePlot)
                    {
                        if (dp.DataStyle == null)
                        {
                            // A record without a style gets a default one first, so the style
                            // checks below pass for any record that ConfigureDefaultDataStyle
                            // fills in.
                            ConfigureDefaultDataStyle(dp);
                        }
                        var t = (NPointSeries)chart.Series[j];
                        t.ClearDataPoints();
                        if (string.IsNullOrEmpty(dp.EventRecord.DeLabel))
                        {
                            // An unlabelled series is named by its position among the plotted
                            // series, so the second plotted record becomes "Series 2".
                            t.Name = "Series " + (j + 1);
                        }
                        else
                        {
                            t.Name = dp.EventRecord.DeLabel;
                        }
                        var style = dp.DataStyle;
                        if (style != null)
                        {
                            t.DataLabelStyle.Visible = false;
                            if (style.TextStyle != null)
                            {
                                t.Legend.TextStyle = style.TextStyle;
                            }
                            // Multi-plot markers use a fixed 1-pixel border, while the single-plot
                            // branch uses the style's MarkerBorderSize.
                            t.BorderStyle.Width = new NLength(1);
                            t.BorderStyle.Color = style.Colour;
                            t.Size = new NLength(style.MarkerSize);
                            // MarkerShape is stored as a number and cast to the library's
                            // PointShape enum, so stored values must match that enum's members.
                            t.PointShape = (PointShape)style.MarkerShape;
                            t.UseXValues = true;
                            t.FillStyle = new NColorFillStyle(style.Colour);
                        }
                        j++;
                    }
                    ji++;
                }
            }
            else
            {
                // In single mode, only series 0 is styled, from the current record. Any other
                // series PlotCount() added stay unstyled.
                var t = (NPointSeries)chart.Series[0];
                t.ClearDataPoints();
                var dNode = _targetAnalysisGroup.CurrentRecord;
                if (dNode.DataStyle == null)
                {
                    ConfigureDefaultDataStyle(dNode);
                }
                t.Name = string.IsNullOrEmpty(dNode.EventRecord.DeLabel) ? "Series 1" : dNode.EventRecord.DeLabel;
                var style = dNode.DataStyle;
                if (style != null)
                {
                    t.DataLabelStyle.Visible = false;
                    if (style.TextStyle != null)
                    {
                        t.Legend.TextStyle = style.TextStyle;
                    }
                    t.BorderStyle.Width = new NLength(style.MarkerBorderSize);
                    t.BorderStyle.Color = style.Colour;
                    t.Size = new NLength(style.MarkerSize);
                    t.PointShape = (PointShape) style.MarkerShape;
                    t.UseXValues = true;
                    t.FillStyle = new NColorFillStyle(style.Colour);
                }
            }
        }

        #endregion
    }
}
