/*
 * Builds and fills three scatter charts of blockade events. Each plots a size-like X value against
 * a different Y value: baseline duration, zeta potential or FWHM duration. Each chart has an
 * Initialise method, which prepares its chart control and puts in a fresh Cartesian chart with
 * axes, a legend and point series. Each also has a Draw method, which re-initialises when the
 * chart is missing or its series count differs from PlotCount(), then fills the series from the
 * target analysis group. ConfigureScatterSeries creates and styles the series; Initialise calls it
 * last and Draw may call it again. Draw then recalculates the layout and copies the resulting axis
 * ranges into that chart's min and max inputs.
 */
namespace AlvoTo
{
    using Nevron.Chart;
    using Nevron.Chart.WinForm;
    using Nevron.GraphicsCore;
    using SyvoVik;
    using System;
    using System.Drawing;
    using DevComponents.DotNetBar;
    using DevComponents.Editors;

    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Prepares the duration-versus-size control and replaces its contents with one new
        /// Cartesian chart. The control, its landscape print manager, its context menu and its
        /// mouse handler are created only when the field is null; later calls reuse them. Any
        /// exception goes to HandleError. A failure after the clear below can leave the control
        /// with no chart, which DrawdurationVsizePlot detects through its Charts.Count check.
        /// </summary>
        private void InitialiseDurationvSizePlot()
        {
            try
            {
                // MakeSureGroupChartStylesAreNotNull receives the whole target group. It is called
                // only when this chart's style is null, before the axes below are configured from
                // DurationVSizeStyle.
                if (this.DurationVSizeStyle == null)
                {
                    this.MakeSureGroupChartStylesAreNotNull(this._targetAnalysisGroup);
                }
                if (this._durationVsizePlot == null)
                {
                    this._durationVsizePlot = new NChartControl();
                    this.plotContextMenu.SetContextMenuEx(this._durationVsizePlot, this.genericChartContextMenu);
                    this._durationVSizePrintManager = new NPrintManager(this._durationVsizePlot.Document);
                    this._durationVSizePrintManager.PageSettings.Landscape = true;
                    this._durationVsizePlot.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.ChartMouseDown);
                }
                // Clearing both Charts and Panels removes the previous chart, so after this method
                // the control holds only the chart added below, which the Draw method reads as
                // Charts[0]. Jitter is re-enabled with 4 steps on every call.
                try
                {
                    this._durationVsizePlot.Charts.Clear();
                    this._durationVsizePlot.Panels.Clear();
                    this._durationVsizePlot.Settings.JitterMode = JitterMode.Enabled;
                    this._durationVsizePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    // If clearing or setting up the existing control throws, a new control
                    // replaces it. The new control is wired with the same context menu, landscape
                    // print manager and mouse handler as in the null case above, so the chart
                    // built below goes onto this fresh control.
                    this._durationVsizePlot = new NChartControl();
                    this.plotContextMenu.SetContextMenuEx(this._durationVsizePlot, this.genericChartContextMenu);
                    this._durationVSizePrintManager = new NPrintManager(this._durationVsizePlot.Document);
                    this._durationVSizePrintManager.PageSettings.Landscape = true;
                    this._durationVsizePlot.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.ChartMouseDown);
                }
                NCartesianChart chart = new NCartesianChart();
                // Fit is chosen when the MaintainChartAspectRatio user setting is true, Stretch
                // otherwise.
                chart.BoundsMode = (Properties.Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch);
                chart.Dock = global::System.Windows.Forms.DockStyle.Fill;
                chart.Margins = new NMarginsL(10f, 20f, 10f, 10f);
                // The X title follows AllPlotFilesCalibrated. When it is true, the title names
                // volume in fL if UseVolumeForSize is set, otherwise diameter in µm or nm
                // depending on QMicro. When it is false, the title names raw blockade magnitude in
                // nA. For example, calibrated files with UseVolumeForSize false and QMicro true
                // give "Particle Diameter (µm)".
                string titleFromAxis = (this.AllPlotFilesCalibrated() ? (this.UseVolumeForSize ? "Particle Volume (fL)" : (this.QMicro ? "Particle Diameter (µm)" : "Particle Diameter (nm)")) : "Blockade Magnitude (nA)");
                this.ConfigureScatterXAxis(chart, this.DurationVSizeStyle, titleFromAxis);
                this.ConfigureScatterYAxis(chart, this.DurationVSizeStyle, "Blockade Baseline Duration (ms)", false);
                this.SetupLegend(this._durationVsizePlot, chart);
                this._durationVsizePlot.Panels.Add(chart);
                // Series are configured only after the chart is in the control's panels.
                // ConfigureScatterSeries returns without adding any series when there is no target
                // group or current record, so the chart can stay at zero series until a record
                // exists.
                this.ConfigureScatterSeries(chart);
            }
            catch (global::System.Exception ex)
            {
                this.HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Refreshes the duration-versus-size chart. It returns true when it re-initialised the
        /// chart or emptied it for lack of data. It returns false when the existing chart was
        /// simply refilled, and also after an exception has been passed to HandleError.
        /// </summary>
        private bool DrawdurationVsizePlot()
        {
            bool result = false;
            try
            {
                // A null control, a null Charts collection or an empty one all mean there is no
                // chart to fill, so the chart is built before anything else.
                if ((this._durationVsizePlot != null ? this._durationVsizePlot.Charts : null) == null || this._durationVsizePlot.Charts.Count < 1)
                {
                    this.InitialiseDurationvSizePlot();
                    result = true;
                }
                if ((this._durationVsizePlot != null ? this._durationVsizePlot.Charts : null) != null)
                {
                    NCartesianChart currentChart = (NCartesianChart)this._durationVsizePlot.Charts[0];
                    // The series count must match PlotCount(). Zero series also forces a rebuild,
                    // which covers a chart that was built while no current record existed and so
                    // received no series.
                    if (currentChart.Series.Count != this.PlotCount() || currentChart.Series.Count < 1)
                    {
                        this.InitialiseDurationvSizePlot();
                        result = true;
                    }
                    // With no group, current record, event record or blockade list there is
                    // nothing to plot. Every point series is emptied, and the method returns true
                    // early, before the layout is recalculated and before the range inputs are
                    // updated.
                    if (this._targetAnalysisGroup == null || this._targetAnalysisGroup.CurrentRecord == null || this._targetAnalysisGroup.CurrentRecord.EventRecord == null || this._targetAnalysisGroup.CurrentRecord.EventRecord.DeData == null)
                    {
                        if (currentChart != null)
                        {
                            foreach (object obj in currentChart.Series)
                            {
                                if (obj is NPointSeries)
                                {
                                    ((NPointSeries)obj).ClearDataPoints();
                                }
                            }
                        }
                        this._durationVsizePlot.Refresh();
                        return true;
                    }
                    // ConfigureScatterSeries removes and re-adds all series before filling. Names
                    // and styles therefore follow the current labels and data styles, and no old
                    // points remain.
                    this.ConfigureScatterSeries(currentChart);
                    // Single mode fills only series 0, from the group's current record.
                    if (!this.MultiPlots() && this.PlotCount() > 0)
                    {
                        NPointSeries ser = (NPointSeries)currentChart.Series[0];
                        ser.ClearDataPoints();
                        BlockadeViewerRecord currentRecord = this._targetAnalysisGroup.CurrentRecord;
                        // The record is stored in the series Tag, linking the point series back to
                        // the record its points came from.
                        ser.Tag = currentRecord;
                        // In single mode the X quantity is chosen by this record's own
                        // DeCalibrated flag. The axis title, by contrast, was chosen through
                        // AllPlotFilesCalibrated.
                        bool decalibrated = currentRecord.EventRecord.DeCalibrated;
                        if (currentRecord.EventRecord.DeData.Count > 0)
                        {
                            foreach (Blockade blockade in currentRecord.EventRecord.DeData)
                            {
                                // Blockades not flagged for analysis are skipped, so the series
                                // holds only included events, in DeData order.
                                if (blockade.BlockadeIncludeInAnalysis)
                                {
                                    NDataPoint dataPoint;
                                    if (decalibrated)
                                    {
                                        // X is volume or size when DeCalibrated is true, depending
                                        // on UseVolumeForSize, and raw magnitude otherwise. Y is
                                        // always the baseline duration.
                                        dataPoint = (this.UseVolumeForSize ? new NDataPoint(blockade.BlockadeVolume, blockade.BlockadeDuration) : new NDataPoint(blockade.BlockadeSize, blockade.BlockadeDuration));
                                    }
                                    else
                                    {
                                        dataPoint = new NDataPoint(blockade.BlockadeMagnitude, blockade.BlockadeDuration);
                                    }
                                    ser.AddDataPoint(dataPoint);
                                }
                            }
                        }
                    }
                    else if (this.MultiPlots() && this.PlotCount() > 0)
                    {
                        // seriesIndex advances only for records flagged DePlot. The nth plotted
                        // record therefore fills series n, however many unplotted records lie
                        // between the plotted ones.
                        int seriesIndex = 0;
                        // One calibration check covers all records in multi mode, so every series
                        // uses the same X quantity.
                        bool useCalibratedValues = this.AllPlotFilesCalibrated();
                        // When PlotCount() no longer matches the series count, the chart is
                        // rebuilt before any series is filled.
                        if (this.PlotCount() != currentChart.Series.Count)
                        {
                            this.InitialiseDurationvSizePlot();
                            result = true;
                        }
                        if (this._targetAnalysisGroup.Data != null && this._targetAnalysisGroup.Data.Count > 0)
                        {
                            foreach (BlockadeViewerRecord ctxt in this._targetAnalysisGroup.Data)
                            {
                                // The bound on seriesIndex stops filling once every series is
                                // used. Extra plotted records are left out rather than indexed
                                // past the end of Series.
                                if (ctxt.EventRecord.DePlot && seriesIndex < currentChart.Series.Count)
                                {
                                    NPointSeries currentSeries = (NPointSeries)currentChart.Series[seriesIndex];
                                    seriesIndex = checked(seriesIndex + 1);
                                    currentSeries.ClearDataPoints();
                                    currentSeries.Tag = ctxt;
                                    // blockadeIndex counts every blockade in DeData, included or
                                    // not. An included blockade's BlockadeIndex is therefore its
                                    // position in DeData, not its point position in the series.
                                    // For example, DeData of [included, excluded, included] gets
                                    // indices 0, -1 and 2, while the series holds two points.
                                    int blockadeIndex = 0;
                                    if (ctxt.EventRecord != null && ctxt.EventRecord.DeData != null && ctxt.EventRecord.DeData.Count > 0)
                                    {
                                        foreach (Blockade blockade2 in ctxt.EventRecord.DeData)
                                        {
                                            if (blockade2.BlockadeIncludeInAnalysis)
                                            {
                                                NDataPoint dataPoint2;
                                                if (useCalibratedValues)
                                                {
                                                    dataPoint2 = (this.UseVolumeForSize ? new NDataPoint(blockade2.BlockadeVolume, blockade2.BlockadeDuration) : new NDataPoint(blockade2.BlockadeSize, blockade2.BlockadeDuration));
                                                }
                                                else
                                                {
                                                    dataPoint2 = new NDataPoint(blockade2.BlockadeMagnitude, blockade2.BlockadeDuration);
                                                }
                                                currentSeries.AddDataPoint(dataPoint2);
                                                blockade2.BlockadeIndex = blockadeIndex;
                                            }
                                            else
                                            {
                                                // -1 marks a blockade that was left out of analysis
                                                // and so has no point in this series.
                                                blockade2.BlockadeIndex = -1;
                                            }
                                            blockadeIndex = checked(blockadeIndex + 1);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The document is calculated and laid out before the axes are read, so the
                    // ranges copied to the inputs below come from the chart as just filled.
                    this._durationVsizePlot.Document.Calculate();
                    this._durationVsizePlot.Document.RecalcLayout(this._durationVsizePlot.View.Context);
                    this._durationVsizePlot.Refresh();
                    // The four range inputs take the Begin and End of the PrimaryX and PrimaryY
                    // ruler ranges of Charts[0]. After each draw they show the bounds of the axes
                    // on display.
                    NAxis axis = this._durationVsizePlot.Charts[0].Axis(StandardAxis.PrimaryX);
                    NAxis axis2 = this._durationVsizePlot.Charts[0].Axis(StandardAxis.PrimaryY);
                    this.durationVSizeXaxisMinInput.Value = axis.Scale.RulerRange.Begin;
                    this.durationVSizeXaxisMaxInput.Value = axis.Scale.RulerRange.End;
                    this.durationVSizeYaxisMinInput.Value = axis2.Scale.RulerRange.Begin;
                    this.durationVSizeYaxisMaxInput.Value = axis2.Scale.RulerRange.End;
                    this.UpdateChartControlLabels();
                }
                return result;
            }
            catch (global::System.Exception ex)
            {
                this.HandleError("", ex, false);
                return false;
            }
        }

        /// <summary>
        /// Prepares the zeta-potential-versus-size control in the same way as
        /// InitialiseDurationvSizePlot. Only three things differ: the control and print manager
        /// fields, the use of ChargevSizeStyle, and a Y axis titled in mV. Exceptions go to
        /// HandleError.
        /// </summary>
        private void InitialiseChargevSizePlot()
        {
            try
            {
                if (this.ChargevSizeStyle == null)
                {
                    // Styles are ensured only when ChargevSizeStyle is null, before the axes below
                    // read it.
                    this.MakeSureGroupChartStylesAreNotNull(this._targetAnalysisGroup);
                }
                if (this._chargevSizePlot == null)
                {
                    this._chargevSizePlot = new NChartControl();
                    this.plotContextMenu.SetContextMenuEx(this._chargevSizePlot, this.genericChartContextMenu);
                    this._chargevSizePrintManager = new NPrintManager(this._chargevSizePlot.Document);
                    this._chargevSizePrintManager.PageSettings.Landscape = true;
                    this._chargevSizePlot.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.ChartMouseDown);
                }
                try
                {
                    // Both collections are cleared so the control ends with just the chart added
                    // below, at Charts[0]. Jitter is set to 4 steps each time.
                    this._chargevSizePlot.Charts.Clear();
                    this._chargevSizePlot.Panels.Clear();
                    this._chargevSizePlot.Settings.JitterMode = JitterMode.Enabled;
                    this._chargevSizePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    // A control that fails while being cleared is replaced by a new one, wired
                    // with the same menu, print manager and mouse handler.
                    this._chargevSizePlot = new NChartControl();
                    this.plotContextMenu.SetContextMenuEx(this._chargevSizePlot, this.genericChartContextMenu);
                    this._chargevSizePrintManager = new NPrintManager(this._chargevSizePlot.Document);
                    this._chargevSizePrintManager.PageSettings.Landscape = true;
                    this._chargevSizePlot.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.ChartMouseDown);
                }
                NCartesianChart chart = new NCartesianChart();
                chart.BoundsMode = (Properties.Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch);
                chart.Dock = global::System.Windows.Forms.DockStyle.Fill;
                chart.Margins = new NMarginsL(10f, 20f, 10f, 10f);
                // Same X title rule as the duration chart: volume or diameter when all plotted
                // files are calibrated, raw magnitude in nA otherwise.
                string titleFromAxis = (this.AllPlotFilesCalibrated() ? (this.UseVolumeForSize ? "Particle Volume (fL)" : (this.QMicro ? "Particle Diameter (µm)" : "Particle Diameter (nm)")) : "Blockade Magnitude (nA)");
                this.ConfigureScatterXAxis(chart, this.ChargevSizeStyle, titleFromAxis);
                this.ConfigureScatterYAxis(chart, this.ChargevSizeStyle, "Particle Zeta Potential (mV)", false);
                this.SetupLegend(this._chargevSizePlot, chart);
                this._chargevSizePlot.Panels.Add(chart);
                // If no current record exists, this leaves the chart without series.
                this.ConfigureScatterSeries(chart);
            }
            catch (global::System.Exception ex)
            {
                this.HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Refreshes the zeta-potential-versus-size chart and returns true when it re-initialised
        /// the chart, false otherwise or after an error. Unlike the duration chart, it has no early
        /// exit for missing data. Also, a chart with zero series is rebuilt only when PlotCount()
        /// is non-zero.
        /// </summary>
        private bool DrawChargevSizePlot()
        {
            bool result = false;
            try
            {
                // A null control or an empty Charts collection triggers the first build.
                if ((this._chargevSizePlot != null ? this._chargevSizePlot.Charts : null) == null || this._chargevSizePlot.Charts.Count < 1)
                {
                    this.InitialiseChargevSizePlot();
                    result = true;
                }
                NChart currentChart = this._chargevSizePlot.Charts[0];
                // Any difference between the series count and PlotCount() rebuilds the chart.
                if (currentChart.Series.Count != this.PlotCount())
                {
                    this.InitialiseChargevSizePlot();
                    result = true;
                }
                // Single mode fills series 0 from the current record and tags it with that record.
                if (!this.MultiPlots() && this.PlotCount() > 0)
                {
                    NPointSeries ser = (NPointSeries)currentChart.Series[0];
                    ser.ClearDataPoints();
                    BlockadeViewerRecord currentRecord = this._targetAnalysisGroup.CurrentRecord;
                    ser.Tag = currentRecord;
                    bool decalibrated = currentRecord.EventRecord.DeCalibrated;
                    // An empty DeData adds no points. Blockades outside the analysis are skipped
                    // below.
                    if (currentRecord != null && currentRecord.EventRecord != null && currentRecord.EventRecord.DeData != null)
                    {
                        foreach (Blockade blockade in currentRecord.EventRecord.DeData)
                        {
                            if (blockade.BlockadeIncludeInAnalysis)
                            {
                                NDataPoint dataPoint;
                                if (decalibrated)
                                {
                                    // With DeCalibrated true, X is volume or size depending on
                                    // UseVolumeForSize; otherwise X is raw magnitude. Y is always
                                    // the zeta potential.
                                    dataPoint = (this.UseVolumeForSize ? new NDataPoint(blockade.BlockadeVolume, blockade.BlockadeZetaPotential) : new NDataPoint(blockade.BlockadeSize, blockade.BlockadeZetaPotential));
                                }
                                else
                                {
                                    dataPoint = new NDataPoint(blockade.BlockadeMagnitude, blockade.BlockadeZetaPotential);
                                }
                                ser.AddDataPoint(dataPoint);
                            }
                        }
                    }
                }
                else if (this.MultiPlots() && this.PlotCount() > 0)
                {
                    // As in the duration chart, only DePlot records take a series, in Data order,
                    // and one calibration check decides X for every series.
                    int seriesIndex = 0;
                    bool useCalibratedValues = this.AllPlotFilesCalibrated();
                    if (this.PlotCount() != currentChart.Series.Count)
                    {
                        this.InitialiseChargevSizePlot();
                        result = true;
                    }
                    if (this._targetAnalysisGroup.Data != null)
                    {
                        foreach (BlockadeViewerRecord ctxt in this._targetAnalysisGroup.Data)
                        {
                            // Filling stops once seriesIndex reaches the series count.
                            if (ctxt.EventRecord.DePlot && seriesIndex < currentChart.Series.Count)
                            {
                                NPointSeries currentSeries = (NPointSeries)currentChart.Series[seriesIndex];
                                seriesIndex = checked(seriesIndex + 1);
                                currentSeries.ClearDataPoints();
                                currentSeries.Tag = ctxt;
                                // BlockadeIndex counts positions in DeData, not points in the
                                // series: an included blockade gets its DeData position and an
                                // excluded one gets -1.
                                int blockadeIndex = 0;
                                if (ctxt != null && ctxt.EventRecord != null && ctxt.EventRecord.DeData != null)
                                {
                                    foreach (Blockade blockadex in ctxt.EventRecord.DeData)
                                    {
                                        if (blockadex.BlockadeIncludeInAnalysis)
                                        {
                                            NDataPoint dataPoint2;
                                            if (useCalibratedValues)
                                            {
                                                dataPoint2 = (this.UseVolumeForSize ? new NDataPoint(blockadex.BlockadeVolume, blockadex.BlockadeZetaPotential) : new NDataPoint(blockadex.BlockadeSize, blockadex.BlockadeZetaPotential));
                                            }
                                            else
                                            {
                                                dataPoint2 = new NDataPoint(blockadex.BlockadeMagnitude, blockadex.BlockadeZetaPotential);
                                            }
                                            currentSeries.AddDataPoint(dataPoint2);
                                            blockadex.BlockadeIndex = blockadeIndex;
                                        }
                                        else
                                        {
                                            blockadex.BlockadeIndex = -1;
                                        }
                                        blockadeIndex = checked(blockadeIndex + 1);
                                    }
                                }
                            }
                        }
                    }
                }
                // Layout is computed before the ruler ranges are copied into the
                // charge-versus-size range inputs.
                this._chargevSizePlot.Document.Calculate();
                this._chargevSizePlot.Document.RecalcLayout(this._chargevSizePlot.View.Context);
                this._chargevSizePlot.Refresh();
                NAxis axis = this._chargevSizePlot.Charts[0].Axis(StandardAxis.PrimaryX);
                NAxis axis2 = this._chargevSizePlot.Charts[0].Axis(StandardAxis.PrimaryY);
                this.chargeVSizeXaxisMinInput.Value = axis.Scale.RulerRange.Begin;
                this.chargeVSizeXaxisMaxInput.Value = axis.Scale.RulerRange.End;
                this.chargeVSizeYaxisMinInput.Value = axis2.Scale.RulerRange.Begin;
                this.chargeVSizeYaxisMaxInput.Value = axis2.Scale.RulerRange.End;
                this.UpdateChartControlLabels();
                return result;
            }
            catch (global::System.Exception ex)
            {
                this.HandleError("", ex, false);
                return false;
            }
        }

        /// <summary>
        /// Prepares the FWHM-versus-size control in the same way as the other two Initialise
        /// methods, using FwhmVSizeStyle and a Y axis titled as FWHM duration in ms. Any exception
        /// goes to HandleError.
        /// </summary>
        private void InitialiseFwhmSizePlot()
        {
            try
            {
                if (this.FwhmVSizeStyle == null)
                {
                    this.MakeSureGroupChartStylesAreNotNull(this._targetAnalysisGroup);
                }
                if (this._fwhmVsizePlot == null)
                {
                    this._fwhmVsizePlot = new NChartControl();
                    this.plotContextMenu.SetContextMenuEx(this._fwhmVsizePlot, this.genericChartContextMenu);
                    this._fwhmVSizePrintManager = new NPrintManager(this._fwhmVsizePlot.Document);
                    this._fwhmVSizePrintManager.PageSettings.Landscape = true;
                    this._fwhmVsizePlot.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.ChartMouseDown);
                }
                try
                {
                    // Clearing leaves room for exactly one chart, so the Draw method can read
                    // Charts[0].
                    this._fwhmVsizePlot.Charts.Clear();
                    this._fwhmVsizePlot.Panels.Clear();
                    this._fwhmVsizePlot.Settings.JitterMode = JitterMode.Enabled;
                    this._fwhmVsizePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    // If the existing control cannot be cleared or set up, a fresh one is built
                    // with the same wiring.
                    this._fwhmVsizePlot = new NChartControl();
                    this.plotContextMenu.SetContextMenuEx(this._fwhmVsizePlot, this.genericChartContextMenu);
                    this._fwhmVSizePrintManager = new NPrintManager(this._fwhmVsizePlot.Document);
                    this._fwhmVSizePrintManager.PageSettings.Landscape = true;
                    this._fwhmVsizePlot.MouseDown += new global::System.Windows.Forms.MouseEventHandler(this.ChartMouseDown);
                }
                NCartesianChart chart = new NCartesianChart();
                chart.BoundsMode = (Properties.Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch);
                chart.Dock = global::System.Windows.Forms.DockStyle.Fill;
                chart.Margins = new NMarginsL(10f, 20f, 10f, 10f);
                // Same X title rule as the other charts, decided by AllPlotFilesCalibrated,
                // UseVolumeForSize and QMicro.
                string titleFromAxis = (this.AllPlotFilesCalibrated() ? (this.UseVolumeForSize ? "Particle Volume (fL)" : (this.QMicro ? "Particle Diameter (µm)" : "Particle Diameter (nm)")) : "Blockade Magnitude (nA)");
                this.ConfigureScatterXAxis(chart, this.FwhmVSizeStyle, titleFromAxis);
                this.ConfigureScatterYAxis(chart, this.FwhmVSizeStyle, "Blockade FWHM Duration (ms)", false);
                this.SetupLegend(this._fwhmVsizePlot, chart);
                this._fwhmVsizePlot.Panels.Add(chart);
                this.ConfigureScatterSeries(chart);
            }
            catch (global::System.Exception ex)
            {
                this.HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Refreshes the FWHM-versus-size chart and returns true when the series check
        /// re-initialised it, false otherwise or after an error.
        /// </summary>
        private bool DrawfwhmVsizePlot()
        {
            bool result = false;
            try
            {
                // The control is built here only when the field is null. This call does not set
                // result; a true result comes only from the series check below.
                if (this._fwhmVsizePlot == null)
                {
                    this.InitialiseFwhmSizePlot();
                }
                NCartesianChart currentChart = (NCartesianChart)this._fwhmVsizePlot.Charts[0];
                // A null or empty Series collection, or a count different from PlotCount(),
                // rebuilds the chart. Initialise already ends with ConfigureScatterSeries, so the
                // else branch reconfigures series only when the existing chart is kept.
                if (currentChart.Series == null || currentChart.Series.Count < 1 || currentChart.Series.Count != this.PlotCount())
                {
                    this.InitialiseFwhmSizePlot();
                    result = true;
                }
                else
                {
                    this.ConfigureScatterSeries(currentChart);
                }
                // Single mode fills series 0 from the current record. X is volume or size when
                // DeCalibrated is true, magnitude otherwise.
                if (!this.MultiPlots() && this.PlotCount() > 0)
                {
                    NPointSeries ser = (NPointSeries)currentChart.Series[0];
                    ser.ClearDataPoints();
                    BlockadeViewerRecord currentRecord = this._targetAnalysisGroup.CurrentRecord;
                    ser.Tag = currentRecord;
                    bool decalibrated = currentRecord.EventRecord.DeCalibrated;
                    if (currentRecord.EventRecord.DeData != null && currentRecord.EventRecord.DeData.Count > 0)
                    {
                        foreach (Blockade blockade in currentRecord.EventRecord.DeData)
                        {
                            if (blockade.BlockadeIncludeInAnalysis)
                            {
                                NDataPoint dataPoint;
                                if (decalibrated)
                                {
                                    // Y here is the FWHM duration rather than the baseline
                                    // duration.
                                    dataPoint = (this.UseVolumeForSize ? new NDataPoint(blockade.BlockadeVolume, blockade.BlockadeFwhmDuration) : new NDataPoint(blockade.BlockadeSize, blockade.BlockadeFwhmDuration));
                                }
                                else
                                {
                                    dataPoint = new NDataPoint(blockade.BlockadeMagnitude, blockade.BlockadeFwhmDuration);
                                }
                                ser.AddDataPoint(dataPoint);
                            }
                        }
                    }
                }
                else if (this.MultiPlots() && this.PlotCount() > 0)
                {
                    // Multi mode pairs the nth DePlot record with series n and uses one
                    // calibration check for all records.
                    int seriesIndex = 0;
                    bool useCalibratedValues = this.AllPlotFilesCalibrated();
                    foreach (BlockadeViewerRecord ctxt in this._targetAnalysisGroup.Data)
                    {
                        if (ctxt.EventRecord.DePlot && seriesIndex < currentChart.Series.Count)
                        {
                            NPointSeries currentSeries = (NPointSeries)currentChart.Series[seriesIndex];
                            seriesIndex = checked(seriesIndex + 1);
                            currentSeries.ClearDataPoints();
                            currentSeries.Tag = ctxt;
                            // As in the other charts, blockadeIndex follows DeData positions: an
                            // included blockade gets its position and an excluded one gets -1.
                            int blockadeIndex = 0;
                            foreach (Blockade blockade2 in ctxt.EventRecord.DeData)
                            {
                                if (blockade2.BlockadeIncludeInAnalysis)
                                {
                                    NDataPoint dataPoint2;
                                    if (useCalibratedValues)
                                    {
                                        dataPoint2 = (this.UseVolumeForSize ? new NDataPoint(blockade2.BlockadeVolume, blockade2.BlockadeFwhmDuration) : new NDataPoint(blockade2.BlockadeSize, blockade2.BlockadeFwhmDuration));
                                    }
                                    else
                                    {
                                        dataPoint2 = new NDataPoint(blockade2.BlockadeMagnitude, blockade2.BlockadeFwhmDuration);
                                    }
                                    currentSeries.AddDataPoint(dataPoint2);
                                    blockade2.BlockadeIndex = blockadeIndex;
                                }
                                else
                                {
                                    blockade2.BlockadeIndex = -1;
                                }
                                blockadeIndex = checked(blockadeIndex + 1);
                            }
                        }
                    }
                }
                // The document is laid out before the FWHM range inputs are read from the axes.
                this._fwhmVsizePlot.Document.Calculate();
                this._fwhmVsizePlot.Document.RecalcLayout(this._fwhmVsizePlot.View.Context);
                this._fwhmVsizePlot.Refresh();
                NAxis axis = this._fwhmVsizePlot.Charts[0].Axis(StandardAxis.PrimaryX);
                NAxis axis2 = this._fwhmVsizePlot.Charts[0].Axis(StandardAxis.PrimaryY);
                this.fwhmVSizeXaxisMinInput.Value = axis.Scale.RulerRange.Begin;
                this.fwhmVSizeXaxisMaxInput.Value = axis.Scale.RulerRange.End;
                this.fwhmVSizeYaxisMinInput.Value = axis2.Scale.RulerRange.Begin;
                this.fwhmVSizeYaxisMaxInput.Value = axis2.Scale.RulerRange.End;
                this.UpdateChartControlLabels();
                return result;
            }
            catch (global::System.Exception ex)
            {
                this.HandleError("", ex, false);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds a chart's series to match the current plot set and styles them from each
        /// record's data style. It leaves the chart untouched when there is no target group or
        /// current record. Otherwise it clears all series and adds PlotCount() point series. In
        /// multi mode it styles one series per DePlot record, in Data order, which is the same
        /// pairing the Draw methods use when filling points. In single mode it styles only series 0
        /// from the current record.
        /// </summary>
        private void ConfigureScatterSeries(NCartesianChart chart)
        {
            if (this._targetAnalysisGroup == null || this._targetAnalysisGroup.CurrentRecord == null)
            {
                return;
            }
            chart.Series.Clear();
            // One point series is added per PlotCount(). With a PlotCount() of zero the chart is
            // left with no series and neither branch below runs.
            for (int i = 0; i < this.PlotCount(); i = checked(i + 1))
            {
                chart.Series.Add(SeriesType.Point);
            }
            int seriesIndex = 0;
            if (this.MultiPlots() && this.PlotCount() > 0)
            {
                foreach (BlockadeViewerRecord record in this._targetAnalysisGroup.Data)
                {
                    if (record.EventRecord.DePlot)
                    {
                        // A default style is made for a record that has none, before its colour,
                        // shape and sizes are read.
                        if (record.DataStyle == null)
                        {
                            this.ConfigureDefaultDataStyle(record);
                        }
                        CSDataColours dstyle = record.DataStyle;
                        NPointSeries currentSeries = (NPointSeries)chart.Series[seriesIndex];
                        currentSeries.ClearDataPoints();
                        // An empty label falls back to a 1-based name, so the third plotted record
                        // without a label becomes "Series 3".
                        if (string.IsNullOrEmpty(record.EventRecord.DeLabel))
                        {
                            currentSeries.Name = "Series " + checked(seriesIndex + 1).ToString();
                        }
                        else
                        {
                            currentSeries.Name = record.EventRecord.DeLabel;
                        }
                        currentSeries.DataLabelStyle.Visible = false;
                        // UseXValues is set so each point keeps the X value given in its
                        // NDataPoint.
                        currentSeries.UseXValues = true;
                        // The legend text style is replaced only when the record's style supplies
                        // one; otherwise the series keeps its existing legend text style.
                        if (dstyle.TextStyle != null)
                        {
                            currentSeries.Legend.TextStyle = dstyle.TextStyle;
                        }
                        // Fill and border share the style colour. Border width and point size are
                        // converted to float lengths, and the stored point shape value is cast to
                        // PointShape.
                        currentSeries.FillStyle = new NColorFillStyle(dstyle.Colour);
                        currentSeries.BorderStyle.Width = new NLength((float)dstyle.PointBorderSize);
                        currentSeries.BorderStyle.Color = dstyle.Colour;
                        currentSeries.PointShape = (PointShape)dstyle.PointShape;
                        currentSeries.Size = new NLength((float)dstyle.PointSize);
                        seriesIndex = checked(seriesIndex + 1);
                    }
                }
            }
            else if (!this.MultiPlots() && this.PlotCount() > 0)
            {
                // Single mode styles series 0 from the current record, giving a default style
                // first when it has none.
                BlockadeViewerRecord currentRecord = this._targetAnalysisGroup.CurrentRecord;
                if (currentRecord.DataStyle == null)
                {
                    this.ConfigureDefaultDataStyle(currentRecord);
                }
                CSDataColours dstyle2 = this._targetAnalysisGroup.CurrentRecord.DataStyle;
                NPointSeries currentSeries2 = (NPointSeries)chart.Series[0];
                currentSeries2.ClearDataPoints();
                // Without a label, the single series is named "Series 1".
                if (string.IsNullOrEmpty(currentRecord.EventRecord.DeLabel))
                {
                    currentSeries2.Name = "Series 1";
                }
                else
                {
                    currentSeries2.Name = currentRecord.EventRecord.DeLabel;
                }
                currentSeries2.DataLabelStyle.Visible = false;
                currentSeries2.UseXValues = true;
                if (dstyle2.TextStyle != null)
                {
                    currentSeries2.Legend.TextStyle = dstyle2.TextStyle;
                }
                // Fill and border use the same colour, as in multi mode.
                currentSeries2.FillStyle = new NColorFillStyle(dstyle2.Colour);
                currentSeries2.BorderStyle.Width = new NLength((float)dstyle2.PointBorderSize);
                currentSeries2.BorderStyle.Color = dstyle2.Colour;
                currentSeries2.PointShape = (PointShape)dstyle2.PointShape;
                currentSeries2.Size = new NLength((float)dstyle2.PointSize);
            }
        }
    }
}
