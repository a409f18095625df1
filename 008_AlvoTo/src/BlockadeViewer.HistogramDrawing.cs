/*
 * Builds and redraws the duration, size and FWHM histogram charts of the blockade viewer and opens
 * editors when a chart is clicked. Each Initialise method creates an NChartControl once, with a
 * context menu, a landscape print manager and a mouse handler. On every call it clears that
 * control and rebuilds one cartesian chart with axes, an optional legend and series taken from the
 * group's chart styles. The Draw methods rebuild the chart when its series count no longer matches
 * PlotCount, fill one area series per plotted record, then recalculate the layout so the X axis
 * ruler range can be copied into the min/max inputs. The Y axis mode property and CheckYAxisMode
 * keep the three mode checkboxes in step with the concentration rule.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using DevComponents.DotNetBar;
using DevComponents.Editors;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using AlvoTo.Editors;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        #region Events
        /// <summary>
        /// Opens the legend or axis editor for a left click on a chart. Clicks are ignored when the
        /// sender is not an NChartControl or when the target analysis group is signed.
        /// </summary>
        private void GenericChartMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (!(sender is NChartControl))
                    return;

                if (_targetAnalysisGroup != null && _targetAnalysisGroup.Signed)
                    return;

                NChartControl chart = (NChartControl)sender; //cast object to chart
                // Set on every accepted click, before it is known whether anything editable was
                // hit.
                CurrentEditChart = chart;
                NHitTestResult hit = chart.HitTest(e.X, e.Y); //determine what was hit

                if (e.Button == MouseButtons.Left)
                {
                    //HitTestResult houses type of element pressed in a property, show editors for various mouse clicks on various elements
                    //Legend
                    if (hit.LegendDataItem != null)
                    {
                        // The legend editor always edits the first series of the first chart,
                        // whichever legend item was clicked, and the chart is refreshed after the
                        // modal dialog closes.
                        ChartLegendEditor editor = new ChartLegendEditor(chart, (NSeries)chart.Charts[0].Series[0], null);
                        editor.ShowDialog();
                        chart.Refresh();
                    }
                    //X-Axis
                    else if (hit.Axis != null)
                    {
                        // Axes are told apart by their name strings. The two checks are separate
                        // ifs, but the names differ, so at most one editor opens per click.
                        if (hit.Axis.Name == "Standard Axis - PrimaryX")
                        {
                            // The group's duration-vs-size style axis is passed when that style
                            // exists; otherwise the editor receives null for it.
                            SyvoVik.CSAxis axis = null;
                            if (DurationVSizeStyle != null)
                            {
                                axis = DurationVSizeStyle.XAxis;
                            }

                            XAxisEditor editor = new XAxisEditor(chart, chart.Charts[0].Axis(StandardAxis.PrimaryX), axis);
                            editor.ShowDialog();
                        }
                        //Y-Axis
                        if (hit.Axis.Name == "Standard Axis - PrimaryY")
                        {
                            SyvoVik.CSAxis axis = null;
                            if (DurationVSizeStyle != null)
                            {
                                axis = DurationVSizeStyle.YAxis;
                            }

                            // The Y axis uses the same XAxisEditor type, given the primary Y axis
                            // and the style's YAxis.
                            XAxisEditor editor = new XAxisEditor(chart, chart.Charts[0].Axis(StandardAxis.PrimaryY), axis);
                            editor.ShowDialog();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from the hit test or the editors goes to HandleError with an empty
                // message.
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Current Y axis scale of the histograms. Setting it updates the checkboxes and then
        /// reapplies the concentration rule, which may replace the value just set.
        /// </summary>
        public YAxisMode HistogramYAxisMode
        {
            get
            {
                return _yAxisMode;
            }

            set
            {
                // Only a real change does anything. This guard also ends the recursion when
                // CheckYAxisMode sets the property again from inside this setter.
                if (_yAxisMode != value)
                {
                    // For each of the three modes, exactly one mode checkbox ends up checked.
                    switch (value)
                    {
                        case YAxisMode.Concentration:
                            concentrationModeCheckBox.Checked = true;
                            populationModeCheckBox.Checked = frequencyModeCheckBox.Checked = false;
                            break;

                        case YAxisMode.Count:
                            frequencyModeCheckBox.Checked = true;
                            concentrationModeCheckBox.Checked = populationModeCheckBox.Checked = false;
                            break;

                        case YAxisMode.Percentage:
                            populationModeCheckBox.Checked = true;
                            concentrationModeCheckBox.Checked = frequencyModeCheckBox.Checked = false;
                            break;
                    }

                    // Stored after the checkboxes are updated, so CheckYAxisMode below tests the
                    // new value.
                    _yAxisMode = value;

                    // May override the value just stored. For example, setting Concentration while
                    // not all plot files are calibrated for concentration makes CheckYAxisMode set
                    // Percentage; the nested call then finds nothing to change.
                    CheckYAxisMode();
                }
            }
        }

        /// <summary>
        /// Makes the mode match the data. This applies when the mode is neither Percentage nor
        /// Count, or when the default-to-concentration box is checked. If all plot files are
        /// calibrated for concentration, the mode becomes Concentration; otherwise Concentration
        /// falls back to Percentage. YAxisModeChanged is raised only when this method changes the
        /// mode, not when the property is set directly.
        /// </summary>
        private void CheckYAxisMode()
        {
            if ((_yAxisMode != YAxisMode.Percentage && _yAxisMode != YAxisMode.Count) || defaultToConcentrationCheckBox.Checked)
            {
                if (AllPlotFilesCalibratedConcentration())
                {
                    if (HistogramYAxisMode != YAxisMode.Concentration)
                    {
                        HistogramYAxisMode = YAxisMode.Concentration;

                        if (YAxisModeChanged != null)
                            YAxisModeChanged();
                    }
                }
                else
                {
                    // Count or Percentage without concentration calibration are left as they are;
                    // only Concentration is replaced.
                    if (HistogramYAxisMode == YAxisMode.Concentration)
                    {
                        HistogramYAxisMode = YAxisMode.Percentage;

                        if (YAxisModeChanged != null)
                            YAxisModeChanged();
                    }
                }
            }
        }
        #endregion
        #region Histograms
        #region Duration Histogram
        /// <summary>
        /// Rebuilds the duration histogram chart. The Draw method calls this when the control has
        /// no chart, or when its series count differs from PlotCount.
        /// </summary>
        private void InitialiseDurationHistogram()
        {
            try
            {
                // Chart styles are created for the group when missing, because the axis
                // configuration below reads DurationHistogramStyle.
                if (DurationHistogramStyle == null)
                {
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);
                }

                // The control, its print manager and its mouse handler are created only when the
                // field is null; later calls reuse them and only rebuild the chart.
                if (_durationHistogram == null)
                {
                    _durationHistogram = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_durationHistogram, genericChartContextMenu);
                    _durationHistogramPrintManager = new NPrintManager(_durationHistogram.Document);
                    _durationHistogramPrintManager.PageSettings.Landscape = true;
                    _durationHistogram.MouseDown += new MouseEventHandler(this.ChartMouseDown);
                }

                try
                {
                    // Clearing charts and panels removes the previous chart and legend, so the
                    // rebuild does not add a second copy.
                    _durationHistogram.Charts.Clear();
                    _durationHistogram.Panels.Clear();
                    _durationHistogram.Settings.JitterMode = JitterMode.Enabled;
                    _durationHistogram.Settings.JitteringSteps = 4;
                } catch
                {
                    // If clearing throws, the field is given a fresh control, wired the same way
                    // as at first creation.
                    _durationHistogram = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_durationHistogram, genericChartContextMenu);
                    _durationHistogramPrintManager = new NPrintManager(_durationHistogram.Document);
                    _durationHistogramPrintManager.PageSettings.Landscape = true;
                    _durationHistogram.MouseDown += new MouseEventHandler(this.ChartMouseDown);
                }

                NCartesianChart chart = new NCartesianChart();

                // A user setting chooses Fit, which keeps the chart's aspect ratio, or Stretch.
                chart.BoundsMode = Properties.Settings.Default.MaintainChartAspectRatio ? Nevron.GraphicsCore.BoundsMode.Fit : Nevron.GraphicsCore.BoundsMode.Stretch;
                chart.Dock = DockStyle.Fill;
                chart.Margins = new Nevron.GraphicsCore.NMarginsL(10, 20, 10, 10);

                ConfigureHistogramXAxis(chart, DurationHistogramStyle, "Blockade Baseline Duration (ms)");

                ConfigureHistogramYAxis(chart, DurationHistogramStyle);

                // When legends are enabled, the legend panel is added to the panels before the
                // chart panel.
                SetupLegend(_durationHistogram, chart);

                _durationHistogram.Panels.Add(chart);

                // Series are configured last, after the chart has been added to the control's
                // panels.
                ConfigureHistogramSeries(chart);
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Adds a legend panel only when legends are enabled in settings. Its position comes from
        /// the LegendPosition string: "top", "left" and "bottom" are recognised, and any other
        /// value docks the legend on the right.
        /// </summary>
        private void SetupLegend(NChartControl chartControl, NCartesianChart chart)
        {
            if (Properties.Settings.Default.LegendsVisible)
            {
                NLegend legend = new NLegend();

                switch (Properties.Settings.Default.LegendPosition)
                {
                    case "top":
                        legend.Dock = DockStyle.Top;
                        legend.FitAlignment = ContentAlignment.TopCenter;
                        break;

                    case "left":
                        legend.Dock = DockStyle.Left;
                        legend.FitAlignment = ContentAlignment.TopLeft;
                        break;

                    case "bottom":
                        legend.Dock = DockStyle.Bottom;
                        legend.FitAlignment = ContentAlignment.TopCenter;
                        break;

                    default:
                        legend.Dock = DockStyle.Right;
                        legend.FitAlignment = ContentAlignment.TopRight;
                        break;
                }

                legend.Margins = new Nevron.GraphicsCore.NMarginsL(10, 10, 10, 10);
                // The legend uses a fixed number of columns, taken from settings.
                legend.Data.ExpandMode = LegendExpandMode.ColsFixed;
                legend.Data.ColCount = Properties.Settings.Default.LegendColumns;

                chartControl.Panels.Add(legend);
                // Links the chart's series to this legend panel.
                chart.DisplayOnLegend = legend;
            }
        }

        /// <summary>
        /// Redraws the duration histogram for the current record, or, in multi-plot mode, for every
        /// record marked for plotting.
        /// </summary>
        public void DrawDurationHistogram()
        {
            try
            {
                // A missing control or a control with no chart yet is built first.
                if (_durationHistogram?.Charts == null || _durationHistogram.Charts.Count < 1)
                {
                    InitialiseDurationHistogram();
                }

                if (_durationHistogram?.Charts != null)
                {
                    NCartesianChart chart = (NCartesianChart)_durationHistogram.Charts[0];

                    // A series count that differs from PlotCount, or no series at all, causes a
                    // rebuild; otherwise the existing series are only reconfigured.
                    if (chart.Series.Count != PlotCount() || chart.Series.Count < 1)
                    {
                        InitialiseDurationHistogram();
                    }
                    else
                    {
                        ConfigureHistogramSeries(chart);
                    }

                    NLegend legend = null;
                    if (_durationHistogram.Legends != null && _durationHistogram.Legends.Count > 0)
                    {
                        legend = _durationHistogram.Legends[0];

                        // In Concentration mode, with highlighting of the concentration fraction
                        // enabled, the legend is filled by hand through ConfigureManualLegendItem.
                        // Otherwise the chart fills it from its series.
                        if (Properties.Settings.Default.HighlightConcentrationFraction && HistogramYAxisMode == YAxisMode.Concentration)
                        {
                            legend.Mode = LegendMode.Manual;
                        }
                        else
                        {
                            legend.Mode = LegendMode.Automatic;
                        }
                    }

                    if (!MultiPlots() && PlotCount() > 0)
                    {
                        // In single-plot mode the first series shows the group's current record.
                        NAreaSeries series = (NAreaSeries)chart.Series[0];
                        SyvoVik.BlockadeViewerRecord temp = _targetAnalysisGroup.CurrentRecord;

                        if (legend != null && Properties.Settings.Default.HighlightConcentrationFraction && HistogramYAxisMode == YAxisMode.Concentration)
                        {
                            ConfigureManualLegendItem(legend, series, temp);
                        }

                        DrawDurationHistogramSeries(series, temp);
                    }
                    else if (MultiPlots() && PlotCount() > 0)
                    {
                        // Index of the next series to fill; it advances only for plotted records.
                        int current_series = 0;

                        if (PlotCount() != chart.Series.Count)
                        {
                            InitialiseDurationHistogram();
                        }
                        else
                        {
                            ConfigureHistogramSeries(chart);
                        }

                        foreach (SyvoVik.BlockadeViewerRecord temp in _targetAnalysisGroup.Data)
                        {
                            // Records are matched to series in data order, skipping those with
                            // DePlot false, and the bound check stops extra plotted records from
                            // indexing past the last series. Example: records A (plotted), B (not
                            // plotted) and C (plotted) with two series put A in series 0 and C in
                            // series 1.
                            if (temp.EventRecord.DePlot && current_series < chart.Series.Count) //determine if included in plot. for cased used in group browser when various files can be added and removed from the plot.
                            {
                                NAreaSeries series = (NAreaSeries)chart.Series[current_series++];

                                if (legend != null && Properties.Settings.Default.HighlightConcentrationFraction && HistogramYAxisMode == YAxisMode.Concentration)
                                {
                                    ConfigureManualLegendItem(legend, series, temp);
                                }

                                DrawDurationHistogramSeries(series, temp);
                            }
                        }
                    }

                    _durationHistogram.Refresh();

                    // Calculate and RecalcLayout bring the axis scale up to date, so the ruler
                    // range read below reflects the data just drawn.
                    _durationHistogram.Document.Calculate();
                    _durationHistogram.Document.RecalcLayout(_durationHistogram.View.Context);
                    _durationHistogram.Refresh();

                    NAxis xAxis = _durationHistogram.Charts[0].Axis(StandardAxis.PrimaryX);

                    // The X axis min/max inputs are set to the range the chart actually used.
                    durationHistogramXaxisMinInput.Value = xAxis.Scale.RulerRange.Begin;
                    durationHistogramXaxisMaxInput.Value = xAxis.Scale.RulerRange.End;

                    UpdateChartControlLabels();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Draws one record's duration histogram into one series; a null record or a null series is
        /// ignored.
        /// </summary>
        private void DrawDurationHistogramSeries(NAreaSeries series, SyvoVik.BlockadeViewerRecord temp)
        {
            if (temp == null || series == null)
                return;

            SyvoVik.DurationHistogram dh = temp.BvrDurationHistogram;
            // A record with no duration histogram yet is handed to UpdateDurationHistogram.
            if (dh == null)
            {
                UpdateDurationHistogram(temp);
            }

            DrawHistogramSeries(series, dh, temp);
        }
        #endregion
        #region Size Histogram
        /// <summary>
        /// Rebuilds the size histogram chart in the same steps as the duration histogram, with an X
        /// axis label chosen from the calibration state.
        /// </summary>
        private void InitialiseSizeHistogram()
        {
            try
            {
                if (SizeHistogramStyle == null)
                {
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);
                }

                if (_sizeHistogram == null)
                {
                    _sizeHistogram = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_sizeHistogram, genericChartContextMenu);
                    _sizeHistogramPrintManager = new NPrintManager(_sizeHistogram.Document);
                    _sizeHistogramPrintManager.PageSettings.Landscape = true;
                    _sizeHistogram.MouseDown += new MouseEventHandler(this.ChartMouseDown);
                }

                try
                {
                    _sizeHistogram.Charts.Clear();
                    _sizeHistogram.Panels.Clear();
                    _sizeHistogram.Settings.JitterMode = JitterMode.Enabled;
                    _sizeHistogram.Settings.JitteringSteps = 4;
                } catch
                {
                    _sizeHistogram = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_sizeHistogram, genericChartContextMenu);
                    _sizeHistogramPrintManager = new NPrintManager(_sizeHistogram.Document);
                    _sizeHistogramPrintManager.PageSettings.Landscape = true;
                    _sizeHistogram.MouseDown += new MouseEventHandler(this.ChartMouseDown);
                }

                NCartesianChart chart = new NCartesianChart();

                chart.BoundsMode = Properties.Settings.Default.MaintainChartAspectRatio ? Nevron.GraphicsCore.BoundsMode.Fit : Nevron.GraphicsCore.BoundsMode.Stretch;
                chart.Dock = DockStyle.Fill;
                chart.Margins = new Nevron.GraphicsCore.NMarginsL(10, 20, 10, 10);

                string xAxisLabel;

                // Example: all plot files calibrated, UseVolumeForSize false and QMicro true give
                // "Particle Diameter (µm)". If any plot file is not calibrated, the axis shows
                // blockade magnitude in nA.
                if (AllPlotFilesCalibrated())
                {
                    if (UseVolumeForSize)
                    {
                        xAxisLabel = "Particle Volume (fL)";
                    }
                    else
                    {
                        xAxisLabel = QMicro ? "Particle Diameter (µm)" : "Particle Diameter (nm)";
                    }
                }
                else
                {
                    xAxisLabel = "Blockade Magnitude (nA)";
                }

                ConfigureHistogramXAxis(chart, SizeHistogramStyle, xAxisLabel);

                ConfigureHistogramYAxis(chart, SizeHistogramStyle);

                SetupLegend(_sizeHistogram, chart);

                _sizeHistogram.Panels.Add(chart);

                ConfigureHistogramSeries(chart);
            }
            catch (System.Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Redraws the size histogram. Nothing happens without a target group, a current record, or
        /// at least one data record.
        /// </summary>
        public void DrawSizeHistogram()
        {
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null)
                return;

            if (DataRecordCount() > 0)
            {
                try
                {
                    // Runs before the legend mode is chosen below, so the Concentration test uses
                    // a mode already corrected for the current files.
                    CheckYAxisMode();

                    if (_sizeHistogram == null || _sizeHistogram.Charts == null || _sizeHistogram.Charts.Count < 1)
                    {
                        InitialiseSizeHistogram();
                    }

                    if (_sizeHistogram != null)
                    {
                        if (_sizeHistogram.Charts != null)
                        {
                            NCartesianChart chart = (NCartesianChart)_sizeHistogram.Charts[0];

                            // Same rebuild rule as the duration histogram, with an extra null
                            // check on the series collection.
                            if (chart.Series == null || chart.Series.Count != PlotCount() || chart.Series.Count < 1)
                            {
                                InitialiseSizeHistogram();
                            }
                            else
                            {
                                ConfigureHistogramSeries(chart);
                            }

                            NLegend legend = null;
                            if (_sizeHistogram.Legends != null && _sizeHistogram.Legends.Count > 0)
                            {
                                legend = _sizeHistogram.Legends[0];

                                if (Properties.Settings.Default.HighlightConcentrationFraction && HistogramYAxisMode == YAxisMode.Concentration)
                                {
                                    legend.Mode = LegendMode.Manual;
                                }
                                else
                                {
                                    legend.Mode = LegendMode.Automatic;
                                }
                            }

                            if (!MultiPlots() && PlotCount() > 0)
                            {
                                SyvoVik.BlockadeViewerRecord temp = _targetAnalysisGroup.CurrentRecord;
                                // In single-plot mode the calibration flag comes from the current
                                // record alone.
                                bool calibrated = temp.EventRecord.DeCalibrated;

                                if (chart.Series != null)
                                {
                                    NAreaSeries series = (NAreaSeries)chart.Series[0];

                                    if (legend != null && Properties.Settings.Default.HighlightConcentrationFraction && HistogramYAxisMode == YAxisMode.Concentration)
                                    {
                                        ConfigureManualLegendItem(legend, series, temp);
                                    }

                                    DrawSizeHistogramSeries(series, temp, calibrated);
                                }
                            }
                            else if (MultiPlots() && PlotCount() > 0)
                            {
                                int current_series = 0;
                                // In multi-plot mode one flag, true only when all plot files are
                                // calibrated, is passed for every series, so all series are binned
                                // on the same kind of X value.
                                bool calibrated = AllPlotFilesCalibrated();

                                if (chart.Series == null || PlotCount() != chart.Series.Count)
                                {
                                    InitialiseSizeHistogram();
                                }
                                else
                                {
                                    ConfigureHistogramSeries(chart);
                                }

                                foreach (SyvoVik.BlockadeViewerRecord temp in _targetAnalysisGroup.Data)
                                {
                                    // Same DePlot-to-series matching as the duration histogram,
                                    // with an extra null check on the series collection.
                                    if (chart.Series != null && temp.EventRecord.DePlot && current_series < chart.Series.Count) //determine if included in plot. for cased used in group browser when various files can be added and removed from the plot.
                                    {
                                        NAreaSeries series = (NAreaSeries)chart.Series[current_series++];

                                        if (legend != null && Properties.Settings.Default.HighlightConcentrationFraction && HistogramYAxisMode == YAxisMode.Concentration)
                                        {
                                            ConfigureManualLegendItem(legend, series, temp);
                                        }

                                        DrawSizeHistogramSeries(series, temp, calibrated);
                                    }
                                }
                            }
                        }

                        // Recalculates the layout before the ruler range is read, as in the
                        // duration histogram.
                        _sizeHistogram.Document.Calculate();
                        _sizeHistogram.Document.RecalcLayout(_sizeHistogram.View.Context);
                        _sizeHistogram.Refresh();

                        NAxis xAxis = _sizeHistogram.Charts[0].Axis(StandardAxis.PrimaryX);

                        sizeHistogramXaxisMinInput.Value = xAxis.Scale.RulerRange.Begin;
                        sizeHistogramXaxisMaxInput.Value = xAxis.Scale.RulerRange.End;

                        UpdateChartControlLabels();
                    }
                }
                catch (OutOfMemoryException)
                {
                    // Running out of memory shows a warning box instead of going to HandleError.
                    MessageBoxEx.Show("This system does not have enough available memory to complete the current operation", "Out of Memory", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                catch (Exception ex)
                {
                    HandleError("", ex);
                }
            }
        }

        /// <summary>
        /// Adds two manual legend entries for one series. The first is the series name with a
        /// rectangle in the series border colour. The second is a concentration caption in a font
        /// three quarters the size of the series legend font.
        /// </summary>
        private void ConfigureManualLegendItem(NLegend legend, NAreaSeries series, SyvoVik.BlockadeViewerRecord temp)
        {
            try
            {
                if (legend == null || series == null || temp == null)
                    return;

                NLegendItemCellData seriesItem = new NLegendItemCellData()
                {
                    Text = series.Name,
                    MarkShape = LegendMarkShape.Rectangle,
                    MarkFillStyle = new Nevron.GraphicsCore.NColorFillStyle(series.BorderStyle.Color),
                    TextStyle = series.Legend.TextStyle
                };

                legend.Data.Items.Add(seriesItem);

                Nevron.GraphicsCore.NTextStyle captionStyle = new Nevron.GraphicsCore.NTextStyle();

                Nevron.GraphicsCore.NLength emSize = series.Legend.TextStyle.FontStyle.EmSize;

                captionStyle.FontStyle.Name = series.Legend.TextStyle.FontStyle.Name;
                captionStyle.FontStyle.EmSize = new Nevron.GraphicsCore.NLength(emSize.Value * 0.75f);

                string caption;
                SyvoVik.BlockadeFraction firstFraction = null;
                if (temp.Fractions != null)
                {
                    // Only the first fraction of type ConcentrationSizeFraction supplies the size
                    // range for the caption.
                    firstFraction = temp.Fractions.FirstOrDefault(fraction => fraction.FractionType == SyvoVik.BlockadeFractionType.ConcentrationSizeFraction);
                }

                if (firstFraction?.FractionFilter?.BfSize != null)
                {
                    // Bounds are rounded to whole numbers and the concentration is shown in
                    // scientific notation. Example: LtGreaterThan 50.4, LtLessThan 200 and
                    // DeRawConcentration 12345 give "C[50,200] = 1.23E+04".
                    caption = $"C[{firstFraction.FractionFilter.BfSize.LtGreaterThan:0},{firstFraction.FractionFilter.BfSize.LtLessThan:0}] = {temp.EventRecord.DeRawConcentration:0.00E+00}";
                }
                else
                {
                    // Without such a fraction, or without a size filter on it, the caption shows
                    // the full range from 0 to infinity.
                    caption = $"C[0,∞] = {temp.EventRecord.DeRawConcentration:0.00E+00}";
                }

                NLegendItemCellData captionItem = new NLegendItemCellData()
                {
                    Text = string.Format(caption),
                    MarkShape = LegendMarkShape.Line,
                    MarkLineStyle = { Color = Color.White },
                    TextStyle = captionStyle
                };

                legend.Data.Items.Add(captionItem);

                // Whatever SetupLegend chose, the legend is forced to the right side in a single
                // column, so each series entry sits directly above its caption.
                legend.HorizontalBorderStyle.Color = Color.White;
                legend.Dock = DockStyle.Right;
                legend.FitAlignment = ContentAlignment.TopRight;
                legend.Data.ColCount = 1;
            }
            catch (Exception ex)
            {
                // Failures are logged under this method's name without showing a dialog.
                HandleError("ConfigureManualLegendItem", ex, showDialog: false);
            }
        }

        /// <summary>
        /// Draws one record's size histogram. It first switches the histogram between magnitude
        /// binning and size or volume binning to match the calibration flag, and rebins when a
        /// switch happens.
        /// </summary>
        private void DrawSizeHistogramSeries(NAreaSeries series, SyvoVik.BlockadeViewerRecord temp, bool calibrated)
        {
            series.ClearDataPoints();

            bool rebinIt = false;

            // Runs before BvrSizeHistogram is read below.
            CheckHistograms(temp);

            if (!calibrated)
            {
                // For uncalibrated data, size and volume modes are both switched off, matching the
                // magnitude X axis label.
                if (temp.BvrSizeHistogram.UseSize == true || temp.BvrSizeHistogram.UseVolume == true)
                {
                    temp.BvrSizeHistogram.UseSize = temp.BvrSizeHistogram.UseVolume = false;
                    rebinIt = true;
                }
            }
            else
            {
                if (calibrated)
                {
                    // A calibrated histogram is switched only when both flags are off. One already
                    // in size or volume mode keeps that mode, even if UseVolumeForSize now selects
                    // the other.
                    if (temp.BvrSizeHistogram.UseSize == false && temp.BvrSizeHistogram.UseVolume == false)
                    {
                        if (UseVolumeForSize)
                        {
                            temp.BvrSizeHistogram.UseSize = false;
                            temp.BvrSizeHistogram.UseVolume = true;
                        }
                        else
                        {
                            temp.BvrSizeHistogram.UseSize = true;
                            temp.BvrSizeHistogram.UseVolume = false;
                        }

                        rebinIt = true;
                    }
                }
            }

            if (rebinIt)
            {
                // With a manual bin size, a positive BinCount is kept and BinSize is set to -1.
                // When there is no positive bin count, automatic bin sizing is turned on instead.
                if (!temp.BvrSizeHistogram.AutoBinSize)
                {
                    if (temp.BvrSizeHistogram.BinCount > 0)
                    {
                        temp.BvrSizeHistogram.BinSize = -1d;
                    }
                    else
                    {
                        temp.BvrSizeHistogram.AutoBinSize = true;
                    }
                }

                // The histogram is rebinned before drawing, so the series shows values in the
                // newly chosen mode.
                UpdateSizeHistogram(temp);
            }

            SyvoVik.MagnitudeHistogram mh = temp.BvrSizeHistogram;

            DrawHistogramSeries(series, mh, temp);
        }
        #endregion
        #region FWHM Histogram
        /// <summary>
        /// Rebuilds the FWHM histogram chart in the same steps as the duration histogram, reading
        /// FwhmHistogramStyle for its axes.
        /// </summary>
        private void InitialiseFwhmHistogram()
        {
            try
            {
                if (FwhmHistogramStyle == null)
                {
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);
                }

                if (_fwhmHistogram == null)
                {
                    _fwhmHistogram = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_fwhmHistogram, genericChartContextMenu);
                    _fwhmHistogramPrintManager = new NPrintManager(_fwhmHistogram.Document);
                    _fwhmHistogramPrintManager.PageSettings.Landscape = true;
                    _fwhmHistogram.MouseDown += new MouseEventHandler(this.ChartMouseDown);
                }

                try
                {
                    _fwhmHistogram.Charts.Clear();
                    _fwhmHistogram.Panels.Clear();
                    _fwhmHistogram.Settings.JitterMode = JitterMode.Enabled;
                    _fwhmHistogram.Settings.JitteringSteps = 4;
                } 
                catch
                {
                    _fwhmHistogram = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_fwhmHistogram, genericChartContextMenu);
                    _fwhmHistogramPrintManager = new NPrintManager(_fwhmHistogram.Document);
                    _fwhmHistogramPrintManager.PageSettings.Landscape = true;
                    _fwhmHistogram.MouseDown += new MouseEventHandler(this.ChartMouseDown);
                }

                NCartesianChart chart = new NCartesianChart();

                chart.BoundsMode = Properties.Settings.Default.MaintainChartAspectRatio ? Nevron.GraphicsCore.BoundsMode.Fit : Nevron.GraphicsCore.BoundsMode.Stretch;
                chart.Dock = DockStyle.Fill;
                chart.Margins = new Nevron.GraphicsCore.NMarginsL(10, 20, 10, 10);

                // Same layout as the duration chart; only the style and the X axis label differ.
                ConfigureHistogramXAxis(chart, FwhmHistogramStyle, "Blockade FWHM Duration (ms)");

                ConfigureHistogramYAxis(chart, FwhmHistogramStyle);

                SetupLegend(_fwhmHistogram, chart);

                _fwhmHistogram.Panels.Add(chart);

                ConfigureHistogramSeries(chart);
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        #endregion
        #endregion
    }
}
