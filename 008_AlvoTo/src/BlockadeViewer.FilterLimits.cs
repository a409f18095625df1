/*
 * Clears per-record blockade filters, converts limit tests between magnitude, size and volume
 * units, hooks SuperGrid filter popups and a shared consonant filter button, and builds and fills
 * the cumulative count-versus-pressure line chart. The filter and chart code share
 * _targetAnalysisGroup and treat _analysisGroups[0] differently from other groups. The chart code
 * relies on PlotCount() and MultiPlots() to decide how many series exist and which records feed
 * them. InitialiseCumulativeChargePlot sets the chart up before DrawCumulativeChargePlot fills it,
 * and the draw method rebuilds it when the control is missing or its series count differs. The
 * four converters take a limit and a record and return a new LimitTest, only reading the input
 * limit.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.SuperGrid.Style;
using Nevron;
using Nevron.Chart;
using SyvoVik;
using SyvoVik.aData;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;

#region Class BlockadeViewer

// ReSharper disable once CheckNamespace.
namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {

        #region Private

        #region Private Methods

        #region Field Work - For Sample Analysis

        /// <summary>
        /// Puts blockades hidden by a record's filter back into analysis and switches that filter
        /// off. For the first analysis group with more than one plot, the records touched are those
        /// marked DePlot. For any other group they are those whose sample type is Sample. For the
        /// first group with exactly one plot, only the current record is touched. Failures go to
        /// HandleError, so an error partway through leaves earlier records already cleared.
        /// </summary>
        private void RemoveFilter()
        {
            try
            {
                // Without a target group or its data there is nothing to clear, and no record is
                // touched.
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data == null)
                {
                    return;
                }

                // This parses as (first group && more than one plot) || not first group. The first
                // group with one or zero plots falls to the else-if below, and with zero plots
                // neither branch runs.
                if (_targetAnalysisGroup == _analysisGroups[0] && PlotCount() > 1
                    || _targetAnalysisGroup != _analysisGroups[0])
                {
                    // Records are picked by the DePlot flag in the first group and by sample type
                    // elsewhere. A first-group record that isn't currently plotted keeps its
                    // filter.
                    foreach (var record in _targetAnalysisGroup.Data.Where(record =>
                         (_targetAnalysisGroup == _analysisGroups[0] && record.EventRecord.DePlot) ||
                         ((_targetAnalysisGroup != _analysisGroups[0]) &&
                          (record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Sample))))
                    {
                        // This is set before the blockade loop, so the shared _filterSet field
                        // holds this record's filters while FilterBlockade runs over its
                        // blockades.
                        _filterSet = record.EventRecord.DeFilters;

                        // The inversion flag is read here, before it is reset below, so the test
                        // uses the record's setting as it stood while the filter was on.
                        var inverted = record.EventRecord.DeFilterInverted;
                        foreach (var x in record.EventRecord.DeData.Where(blockade => FilterBlockade(blockade, inverted)))
                        {
                            // Matching blockades are marked for inclusion, and blockades that
                            // don't match keep whatever flag they had.
                            x.BlockadeIncludeInAnalysis = true;
                        }

                        // The flags are reset and the record marked modified after the loop, for
                        // every selected record, even when no blockade matched.
                        record.EventRecord.DeFilterInverted = false;
                        record.EventRecord.DeFilterOn = false;
                        record.EventRecord.DeModified = true;
                    }

                    // Only groups other than the first get the group-level modified flag. Records
                    // in the first group carry only the per-record DeModified set above.
                    if (_targetAnalysisGroup != _analysisGroups[0])
                    {
                        _targetAnalysisGroup.ContainsModifiedData = true;
                    }
                }
                else if (PlotCount() == 1)
                {
                    // In the single-plot view of the first group, only the current record's filter
                    // is removed, by the same steps as the loop above.
                    var record = _targetAnalysisGroup.CurrentRecord;

                    _filterSet = record.EventRecord.DeFilters;

                    var inverted = record.EventRecord.DeFilterInverted;
                    foreach (var x in record.EventRecord.DeData.Where(
                                  blockade => FilterBlockade(blockade, inverted)))
                    {
                        x.BlockadeIncludeInAnalysis = true;
                    }

                    record.EventRecord.DeFilterInverted = false;
                    record.EventRecord.DeFilterOn = false;
                    record.EventRecord.DeModified = true;
                }
            }
            catch (Exception ex)
            {
                // Errors are passed to HandleError with an empty message and false.
                HandleError("", ex, false);
            }
        }


        #endregion

        #region GUI - Plotting

        #region GUI - Plot Upkeep

        /// <summary>
        /// Clears concentration values, then resets time-dependent values. An exception from either
        /// is written to the console and not rethrown.
        /// </summary>
        private void ResetFilterDependentValues()
        {
            try
            {
                ClearAnyConcentrationValues();
                ResetTimeDependentValues();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void ResetTimeDependentValues()
        {
        }

        #endregion

        #endregion

        #region Recalibration functions

        /// <summary>
        /// Converts a magnitude limit into a size limit for one record. Each bound b becomes the
        /// cube root of |DeSizeCalibrationFactor × b / BsAverageTraceValue|, rounded to one decimal
        /// with midpoints away from zero. Example: factor 2, bound 0.5 and average trace 0.125 give
        /// 8, whose cube root is 2.0. Only the bounds the limit's type uses are converted, and a
        /// type not listed returns a fresh LimitTest with default values.
        /// </summary>
        private LimitTest SizeLimitTestFromMagnitude(LimitTest limitTest, DetectedEventRecord dEventRecord)
        {
            var limit = new LimitTest();

            switch (limitTest.LtType)
            {
                case ComparisonType.CtEquals:
                    limit.LtType = ComparisonType.CtEquals;
                    var equalSize = Math.Abs(dEventRecord.DeSizeCalibrationFactor * limitTest.LtEqual /
                                             dEventRecord.DeStatistics.BsAverageTraceValue);
                    // Taking Math.Abs first keeps Math.Pow from getting a negative base, which
                    // would return NaN for the fractional exponent.
                    limit.LtEqual = Math.Round(Math.Pow(equalSize, 1.0 / 3.0), 1, MidpointRounding.AwayFromZero);
                    break;

                case ComparisonType.CtGreaterThan:
                    limit.LtType = ComparisonType.CtGreaterThan;
                    var greaterSize = Math.Abs(dEventRecord.DeSizeCalibrationFactor * limitTest.LtGreaterThan /
                                               dEventRecord.DeStatistics.BsAverageTraceValue);
                    limit.LtGreaterThan = Math.Round(Math.Pow(greaterSize, 1.0 / 3.0), 1, MidpointRounding.AwayFromZero);
                    break;

                case ComparisonType.CtLessThan:
                    limit.LtType = ComparisonType.CtLessThan;
                    var lessSize = Math.Abs(dEventRecord.DeSizeCalibrationFactor * limitTest.LtLessThan /
                                            dEventRecord.DeStatistics.BsAverageTraceValue);
                    limit.LtLessThan = Math.Round(Math.Pow(lessSize, 1.0 / 3.0), 1, MidpointRounding.AwayFromZero);
                    break;

                // Both ends of the range are converted independently with the same formula, and
                // one local is reused for the two results.
                case ComparisonType.CtLimits:
                    limit.LtType = ComparisonType.CtLimits;
                    var greaterOrLessSize = Math.Abs(dEventRecord.DeSizeCalibrationFactor * limitTest.LtGreaterThan /
                                                     dEventRecord.DeStatistics.BsAverageTraceValue);
                    limit.LtGreaterThan = Math.Round(Math.Pow(greaterOrLessSize, 1.0 / 3.0), 1,
                        MidpointRounding.AwayFromZero);
                    greaterOrLessSize = Math.Abs(dEventRecord.DeSizeCalibrationFactor * limitTest.LtLessThan /
                                                 dEventRecord.DeStatistics.BsAverageTraceValue);
                    limit.LtLessThan = Math.Round(Math.Pow(greaterOrLessSize, 1.0 / 3.0), 1,
                        MidpointRounding.AwayFromZero);
                    break;
            }

            return limit;
        }

        /// <summary>
        /// Converts a volume limit into a size limit. Each bound V becomes k × cbrt(3V /
        /// 12.566370612), rounded to one decimal, where k is 2.0 for qNano_Gen2 records and 2000.0
        /// otherwise. Example with Gen2: V = 4.188790204 gives 3V / 12.566370612 = 1.0, cube root
        /// 1.0, times 2 = 2.0. Unlike the other converters, this one catches any exception and
        /// returns null, so callers must check for null.
        /// </summary>
        private LimitTest SizeLimitTestFromVolume(LimitTest limitTest, DetectedEventRecord eventRecord)
        {
            try
            {
                var limit = new LimitTest();
                // The device type sets the scale: the same volume gives a size 1000 times larger
                // on devices other than qNano_Gen2.
                var axialCorrectionFactor = eventRecord.DeSampleRecord.DeviceType == DeviceType.qNano_Gen2 ? 2.0 : 2000.0;
                switch (limitTest.LtType)
                {
                    case ComparisonType.CtEquals:
                        limit.LtType = ComparisonType.CtEquals;
                        limit.LtEqual = Math.Round(axialCorrectionFactor * Math.Pow(3.0 * limitTest.LtEqual / 12.566370612, 1.0 / 3.0), 1, MidpointRounding.AwayFromZero);
                        break;

                    case ComparisonType.CtGreaterThan:
                        limit.LtType = ComparisonType.CtGreaterThan;
                        limit.LtGreaterThan = Math.Round(axialCorrectionFactor * Math.Pow(3.0 * limitTest.LtGreaterThan / 12.566370612, 1.0 / 3.0), 1, MidpointRounding.AwayFromZero);
                        break;

                    case ComparisonType.CtLessThan:
                        limit.LtType = ComparisonType.CtLessThan;
                        limit.LtLessThan = Math.Round(axialCorrectionFactor * Math.Pow(3.0 * limitTest.LtLessThan / 12.566370612, 1.0 / 3.0), 1, MidpointRounding.AwayFromZero);
                        break;

                    case ComparisonType.CtLimits:
                        limit.LtType = ComparisonType.CtLimits;
                        limit.LtGreaterThan = Math.Round(axialCorrectionFactor * Math.Pow(3.0 * limitTest.LtGreaterThan / 12.566370612, 1.0 / 3.0), 1, MidpointRounding.AwayFromZero);
                        limit.LtLessThan = Math.Round(axialCorrectionFactor * Math.Pow(3.0 * limitTest.LtLessThan / 12.566370612, 1.0 / 3.0), 1, MidpointRounding.AwayFromZero);
                        break;
                }

                return limit;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // A missing sample record or any other failure reaches the caller as a null limit,
                // after the message is printed.
                return null;
            }
        }

        #endregion

        #region superGridControl events

        /// <summary>
        /// Forwards a grid filter edit to BlockadeFilterEditValueChanged only when the event
        /// carries a filter panel. Errors are printed, not rethrown.
        /// </summary>
        private void superGridControl1_FilterEditValueChanged(object sender, GridFilterEditValueChangedEventArgs e)
        {
            try
            {
                if (e.FilterPanel != null)
                {
                    // The filter resulted in a change and should
                    // be used to filter the dataset
                    BlockadeFilterEditValueChanged(e);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        private void superGridControl1_FilterPopupLoaded(object sender, GridFilterPopupLoadedEventArgs e)
        {
            // Display the 'Remove Filter' option.
            try
            {
                // If the popup control isn't an ItemPanel, the as-cast yields null and the popup
                // stays as the grid built it.
                var panel = e.FilterPopup.Control as ItemPanel;
                if (panel != null)
                {
                    panel.AutoSize = true;
                    // Existing popup items are removed first, so the clear-filter item for this
                    // column is the only entry shown.
                    panel?.Items.Clear();
                    panel?.Items.Add(ClearFilterItem(e.GridColumn));
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        #endregion

        #region Recalibration functions

        /// <summary>
        /// Converts a magnitude limit into a volume limit. First r = DeSizeCalibrationFactor × b /
        /// BsAverageTraceValue, then V = 12.566370612 × r / (3 × k³), rounded to three decimals. k³
        /// is 8.0 for Gen2 and 8e9 otherwise, the cubes of the 2.0 and 2000.0 used by the size
        /// converters. So passing V through SizeLimitTestFromVolume gives back cbrt(r), as
        /// SizeLimitTestFromMagnitude does, apart from rounding. Example with Gen2 and r = 8:
        /// 12.566370612 × 8 / 24 = 4.189.
        /// </summary>
        private LimitTest VolumeLimitTestFromMagnitude(LimitTest limitTest, DetectedEventRecord dEventRecord)
        {
            var limit = new LimitTest();
            // DeSampleRecord must be non-null here. There is no catch in this method, so any
            // exception propagates to the caller.
            var axialCorrectionFactor = dEventRecord.DeSampleRecord.DeviceType == DeviceType.qNano_Gen2 ? 8.0 : 8e9;
            switch (limitTest.LtType)
            {
                case ComparisonType.CtEquals:
                {
                    limit.LtType = ComparisonType.CtEquals;
                    var equalCalibationFactor = dEventRecord.DeSizeCalibrationFactor * limitTest.LtEqual /
                                              dEventRecord.DeStatistics.BsAverageTraceValue;
                    // No Math.Abs is applied in this method, so a negative ratio gives a negative
                    // volume.
                    limit.LtEqual = Math.Round((12.566370612 * equalCalibationFactor) / (3.0 * axialCorrectionFactor), 3, MidpointRounding.AwayFromZero);
                    break;
                }
                    
                case ComparisonType.CtGreaterThan:
                {
                    limit.LtType = ComparisonType.CtGreaterThan;
                    var greaterCalibationFactor = dEventRecord.DeSizeCalibrationFactor * limitTest.LtGreaterThan / dEventRecord.DeStatistics.BsAverageTraceValue;
                    limit.LtGreaterThan = Math.Round((12.566370612 * greaterCalibationFactor) / (3.0 * axialCorrectionFactor), 3, MidpointRounding.AwayFromZero);
                    break;
                }
                    
                case ComparisonType.CtLessThan:
                {
                    limit.LtType = ComparisonType.CtLessThan;
                    var lessCalibationFactor = dEventRecord.DeSizeCalibrationFactor * limitTest.LtLessThan / dEventRecord.DeStatistics.BsAverageTraceValue;
                    limit.LtLessThan = Math.Round((12.566370612 * lessCalibationFactor) / (3.0 * axialCorrectionFactor), 3, MidpointRounding.AwayFromZero);
                    break;
                }
                    
                // The lower and upper bounds are converted separately with the same formula.
                case ComparisonType.CtLimits:
                    {
                        limit.LtType = ComparisonType.CtLimits;
                        
                        var greaterCalibationFactor = dEventRecord.DeSizeCalibrationFactor * limitTest.LtGreaterThan / dEventRecord.DeStatistics.BsAverageTraceValue;
                        limit.LtGreaterThan = Math.Round((12.566370612 * greaterCalibationFactor) / (3.0 * axialCorrectionFactor), 3, MidpointRounding.AwayFromZero);
                        
                        var lessCalibationFactor = dEventRecord.DeSizeCalibrationFactor * limitTest.LtLessThan / dEventRecord.DeStatistics.BsAverageTraceValue;
                        limit.LtLessThan = Math.Round((12.566370612 * lessCalibationFactor) / (3.0 * axialCorrectionFactor), 3, MidpointRounding.AwayFromZero);
                    }
                    break;
            }

            return limit;
        }

        /// <summary>
        /// Undoes SizeLimitTestFromVolume. Each size bound s becomes (s / k)³ × 4.188790204,
        /// rounded to three decimals, with k as there (2.0 for qNano_Gen2, otherwise 2000.0).
        /// Example with Gen2: s = 2.0 gives 1.0³ × 4.188790204 = 4.189. Going back, 4.188790204 × 3
        /// / 12.566370612 = 1.0, so the two methods reverse each other apart from rounding.
        /// </summary>
        private LimitTest VolumeLimitTestFromSize(LimitTest limitTest, DetectedEventRecord eventRecord)
        {
            var limit = new LimitTest();
            // Because k divides s before cubing, a non-Gen2 size gives a volume 1e9 times smaller
            // than the same number on Gen2.
            var axialCorrectionFactor = eventRecord.DeSampleRecord.DeviceType == DeviceType.qNano_Gen2 ? 2.0 : 2000.0;
            switch (limitTest.LtType)
            {
                case ComparisonType.CtEquals:
                    limit.LtType = ComparisonType.CtEquals;
                    limit.LtEqual = Math.Round(Math.Pow((limitTest.LtEqual / axialCorrectionFactor), 3.0) * 4.188790204, 3, MidpointRounding.AwayFromZero);
                    break;

                case ComparisonType.CtGreaterThan:
                    limit.LtType = ComparisonType.CtGreaterThan;
                    limit.LtGreaterThan = Math.Round(Math.Pow((limitTest.LtGreaterThan / axialCorrectionFactor), 3.0) * 4.188790204, 3, MidpointRounding.AwayFromZero);
                    break;

                case ComparisonType.CtLessThan:
                    limit.LtType = ComparisonType.CtLessThan;
                    limit.LtLessThan = Math.Round(Math.Pow((limitTest.LtLessThan / axialCorrectionFactor), 3.0) * 4.188790204, 3, MidpointRounding.AwayFromZero);
                    break;

                case ComparisonType.CtLimits:
                    limit.LtType = ComparisonType.CtLimits;
                    limit.LtGreaterThan = Math.Round(Math.Pow((limitTest.LtGreaterThan / axialCorrectionFactor), 3.0) * 4.188790204, 3, MidpointRounding.AwayFromZero);
                    limit.LtLessThan = Math.Round(Math.Pow((limitTest.LtLessThan / axialCorrectionFactor), 3.0) * 4.188790204, 3, MidpointRounding.AwayFromZero);
                    break;
            }
            return limit;
        }

        #endregion

        #region DotNetBar Context Menu

        /// <summary>
        /// The button is created once and that single instance is reused for every column. Only its
        /// Tag changes from call to call.
        /// </summary>
        private BaseItem GetConsonantItem(GridColumn column)
        {
            if (_ConsonantButtonItem == null)
            {
                _ConsonantButtonItem = new ButtonItem("Consonants", "Consonants");
                _ConsonantButtonItem.Click += ConsonantItemClick;
                _ConsonantButtonItem.Tooltip = "Shows all names starting with a consonant";
            }

            // Because the button is shared, the Tag holds whichever column asked last, and that is
            // the column the click handler filters.
            _ConsonantButtonItem.Tag = column; // Assign 'current' column to button item tag
            return _ConsonantButtonItem;
        }

        /// <summary>
        /// Applies a filter expression to the column stored in the button's Tag. A sender that
        /// isn't a ButtonItem, or a Tag that isn't a GridColumn, does nothing.
        /// </summary>
        private void ConsonantItemClick(object sender, EventArgs e)
        {
            // Get the sender button and GridColumn from the Tag
            var button = sender as DevComponents.DotNetBar.ButtonItem;
            if (button != null)
            {
                var column = button.Tag as GridColumn;
                if (column != null)
                {
                    // 'Filter Builder' can be assigned to a filter using the
                    //  FilterExpr and FilterDisplayValue properties.
                    column.FilterExpr =
                        "Length([]) > 0 && IndexOf(\"AEIOUY\", Substring([], 0, 1)) < 0";
                    // The expression above keeps non-empty values whose first character is not in
                    // "AEIOUY". For example, "Banana" passes, while "Apple" and an empty string
                    // are filtered out.
                    column.FilterDisplayValue = "Consonants";
                    column.ShowPanelFilterExpr = Tbool.True;
                }
            }
        }

        #endregion

        #region GUI - Creating and Drawing the Charge Rate Plot

        /// <summary>
        /// Rebuilds the cumulative chart from scratch. The control is created once and kept, but
        /// its charts and panels are cleared on every call, so earlier series and axis setup are
        /// discarded. With no target group or no data, the control is left without any chart.
        /// </summary>
        private void InitialiseCumulativeChargePlot()
        {
            if (_cumulativeChargePlot == null)
            {
                _cumulativeChargePlot = new NChartControl();
            }

            _cumulativeChargePlot.Charts.Clear();
            _cumulativeChargePlot.Panels.Clear();

            if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
            {
                return;
            }

            // The bounds mode follows the MaintainChartAspectRatio setting: Fit when it is set,
            // Stretch otherwise.
            _cumulativeChargePlot.Charts.Add(new NCartesianChart {
                BoundsMode = Properties.Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch });
            var chart = ((NCartesianChart)(_cumulativeChargePlot.Charts[0]));

            var axisTitle = "Pressure";
            // Both axes get a null ChartStyle, so only their default title, dashed grid and hidden
            // ticks apply, plus the Y-axis strip style.
            ConfigureChargeRatePlotXAxis(chart, null, axisTitle);
            axisTitle = "Cumulative Particle Count";
            ConfigureChargeRatePlotYAxis(chart, null, axisTitle);
            // The chart is linked to the newly added legend before its series are created.
            var legend = _cumulativeChargePlot.Legends.Add();
            chart.DisplayOnLegend = legend;
            
            // Series are configured last because they are added to the chart built above, and
            // their number follows PlotCount().
            ConfigureChargeRatePlotSeries(chart); 
        }
        
        /// <summary>
        /// Fills the chart with cumulative counts against applied pressure, taken from each
        /// record's analyser through CategoryResponse("BlockadeAppliedPressure", Count). Each
        /// point's Y goes into Values and its X into XValues, at matching positions. Errors go to
        /// HandleError.
        /// </summary>
        private void DrawCumulativeChargePlot()
        {
            try
            {
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
                {
                    return;
                }

                // The control is created and set up on first use.
                if (_cumulativeChargePlot == null)
                {
                    InitialiseCumulativeChargePlot();
                }

                if (_cumulativeChargePlot != null)
                {
                    var chart = _cumulativeChargePlot.Charts[0];
                    
                    // Check if the correct number of plots are displayed - if not redraw
                    if (chart.Series.Count != PlotCount())
                    {
                        InitialiseCumulativeChargePlot();
                    }

                    // Single-plot mode draws only the current record, into series 0.
                    if (!MultiPlots() && PlotCount() > 0)
                    {
                        var series1 = (NLineSeries)chart.Series[0];

                        // Old points are cleared first, so a redraw replaces the data rather than
                        // appending to it.
                        series1.ClearDataPoints(); 

                        var temp = _targetAnalysisGroup.CurrentRecord.Analyser.CategoryResponse("BlockadeAppliedPressure", DetectedEventRecordAnalyser.ResponseType.Count);

                        // A null response leaves the series empty after the clear.
                        if (temp != null)
                        {
                            foreach (var point in temp)
                            {
                                series1.Values.Add(point.Y);
                                series1.XValues.Add(point.X);
                            }
                        }
                    }
                    else
                    if (MultiPlots() && PlotCount() > 0)
                    {
                        // record counts only plotted records, so the nth record in Data with
                        // DePlot set fills the nth series.
                        var record = 0;

                        // Recall that we should manage the processing of and selection of  active plots using
                        // filter. This means the number of records to be plotted may be different to the 
                        // number of charts.
                        if (PlotCount() != chart.Series.Count)
                        {
                            InitialiseCumulativeChargePlot();
                        }

                        foreach (var x in _targetAnalysisGroup.Data)
                        {
                            if (x.EventRecord.DePlot)
                            {
                                // Plotted records beyond the number of series are skipped rather
                                // than indexed out of range.
                                if (record < chart.Series.Count)
                                {
                                    var seriesN = (NLineSeries)chart.Series[record++];

                                    seriesN.ClearDataPoints();

                                    var temp = x.Analyser.CategoryResponse("BlockadeAppliedPressure", DetectedEventRecordAnalyser.ResponseType.Count);

                                    if (temp != null)
                                    {
                                        foreach (var point in temp)
                                        {
                                            seriesN.Values.Add(point.Y);
                                            seriesN.XValues.Add(point.X);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // The chart is repainted once, after all series are filled.
                    _cumulativeChargePlot.Refresh();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Sets a linear X scale with the given title, dashed major grid lines on the back and
        /// floor walls, and no inner major ticks. A non-null style can fix the range to
        /// CustomMin..CustomMax and align the title. With a null style only these defaults apply.
        /// </summary>
        private void ConfigureChargeRatePlotXAxis(NCartesianChart chart, ChartStyle chartStyle, string axisTitle)
        {
            var xScale = new NLinearScaleConfigurator { Title = { Text = axisTitle } };

            chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator = xScale;
            
            xScale.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
            xScale.MajorGridStyle.SetShowAtWall(ChartWallType.Floor, true);
            // Exploit the dashed style - there are many options to choose from
            xScale.MajorGridStyle.LineStyle.Pattern = LinePattern.Dash;
            // Remove tick markings
            xScale.InnerMajorTickStyle.Visible = false;

            // If we're applying a predefined style from a topic, lets apply it here..
            if (chartStyle != null)
            {
                // With a fixed range, tick rounding is turned off at both ends, so the axis stops
                // exactly at the custom min and max instead of widening to the next tick.
                if (!chartStyle.XAxis.AutoRange)
                {
                    chart.Axis(StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(chartStyle.XAxis.CustomMin, chartStyle.XAxis.CustomMax), true, true);
                    var sc = (NStandardScaleConfigurator)(chart.Axis(StandardAxis.PrimaryX).ScaleConfigurator);
                    sc.RoundToTickMax = false;
                    sc.RoundToTickMin = false;
                }
                else
                {
                    chart.Axis(StandardAxis.PrimaryX).View = new NRangeAxisView(new NRange1DD(0, 1), true, false);
                }
                if (chartStyle.XAxis.TextStyle != null)
                {
                    xScale.Title.TextStyle = chartStyle.XAxis.TextStyle;
                }
                // Left, Center and Right map to matching content and ruler alignment. Any other
                // position leaves the title alignment unchanged.
                switch (chartStyle.XAxis.Position)
                {
                    case ChartAxis.XAxisPosition.Left:
                        xScale.Title.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                        xScale.Title.RulerAlignment = HorzAlign.Left;
                        break;
                    case ChartAxis.XAxisPosition.Center:
                        xScale.Title.ContentAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                        xScale.Title.RulerAlignment = HorzAlign.Center;
                        break;
                    case ChartAxis.XAxisPosition.Right:
                        xScale.Title.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
                        xScale.Title.RulerAlignment = HorzAlign.Right;
                        break;
                }
            }
        }


        /// <summary>
        /// Y-axis counterpart of the X setup, with grid lines on the back and left walls. Here
        /// AutoRange also switches UseOrigin on.
        /// </summary>
        private void ConfigureChargeRatePlotYAxis(NCartesianChart chart, ChartStyle chartStyle, string axisTitle)
        {
            var yScale = new NLinearScaleConfigurator
            {
                Title = { Text = axisTitle}
            };
                
            chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator = yScale;
            
            yScale.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
            yScale.MajorGridStyle.SetShowAtWall(ChartWallType.Left, true);
            // Exploit the dashed style - there are many options to choose from
            yScale.MajorGridStyle.LineStyle.Pattern = LinePattern.Dash;
            // Remove tick markings
            yScale.InnerMajorTickStyle.Visible = false;

            // If we're applying a predefined style from a topic, lets apply it here..
            if (chartStyle != null)
            {
                if (chartStyle.YAxis.AutoRange)
                {
                    yScale.UseOrigin = true;
                    chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(0, 1), true, false);
                }
                else
                {
                    chart.Axis(StandardAxis.PrimaryY).View = new NRangeAxisView(new NRange1DD(chartStyle.YAxis.CustomMin, chartStyle.YAxis.CustomMax), true, true);
                    var sc = (NStandardScaleConfigurator)(chart.Axis(StandardAxis.PrimaryY).ScaleConfigurator);
                    sc.RoundToTickMax = false;
                    sc.RoundToTickMin = false;
                }

                if (chartStyle.YAxis.TextStyle != null)
                {
                    yScale.Title.TextStyle = chartStyle.YAxis.TextStyle;
                }
                // Top maps to left alignment, Center to center and Bottom to right.
                switch (chartStyle.YAxis.Position)
                {
                    case ChartAxis.YAxisPosition.Top:
                        yScale.Title.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                        yScale.Title.RulerAlignment = HorzAlign.Left;
                        break;
                    case ChartAxis.YAxisPosition.Center:
                        yScale.Title.ContentAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                        yScale.Title.RulerAlignment = HorzAlign.Center;
                        break;
                    case ChartAxis.YAxisPosition.Bottom:
                        yScale.Title.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
                        yScale.Title.RulerAlignment = HorzAlign.Right;
                        break;
                }
            }

            // The beige interlaced strip is added whether or not a style was given, shading
            // alternate bands on the back and left walls.
            var style2 = new NScaleStripStyle(new NColorFillStyle(System.Drawing.Color.Beige), null, true, 0, 0, 1, 1) { Interlaced = true };
            style2.SetShowAtWall(ChartWallType.Back, true);
            style2.SetShowAtWall(ChartWallType.Left, true);
            yScale.StripStyles.Add(style2);
        }

        /// <summary>
        /// Clears the series, adds PlotCount() line series and then styles them. When
        /// DataRecordCount() is zero nothing happens, and any existing series stay as they were.
        /// </summary>
        private void ConfigureChargeRatePlotSeries(NCartesianChart chart)
        {
            if (DataRecordCount() > 0)
            {
                chart.Series.Clear();
                // Add the number of plots as necessary
                for (var i = 0; i < PlotCount(); i++)
                {
                    chart.Series.Add(SeriesType.Line);
                }

                // In multi-plot mode the jth record with DePlot set is styled onto series j, the
                // same mapping DrawCumulativeChargePlot uses when filling points. PlotCount() must
                // be at least the number of DePlot records, or chart.Series[j] goes out of range.
                if (MultiPlots())
                {
                    var j = 0;
                    var i = 0;
                    foreach (var temp in _targetAnalysisGroup.Data)
                    {
                        if (temp.EventRecord.DePlot)
                        {
                            var series = (NLineSeries)chart.Series[j];
                            if (temp.DataStyle == null)
                            {
                                // A record with no data style gets a default one configured before
                                // its style is read.
                                ConfigureDefaultDataStyle(temp);
                            }

                            var style = temp.DataStyle;
                            ConfigureIndividualRatePlotSeries(series, j, temp, style);

                            j++;
                        }
                        i++;
                    }
                }
                else
                {
                    // Single-plot mode styles series 0 from the current record, and series 0
                    // exists only if PlotCount() was at least 1.
                    var temp = _targetAnalysisGroup.CurrentRecord;
                    var series = (NLineSeries)chart.Series[0];
                    if (temp.DataStyle == null)
                    {
                        ConfigureDefaultDataStyle(temp);
                    }

                    var style = temp.DataStyle;
                    ConfigureIndividualRatePlotSeries(series, 0, temp, style);
                }
            }
        }

        /// <summary>
        /// Names and styles one line series. The name is the record's DeLabel, or "Series " plus i
        /// + 1 when the label is null or empty, so index 0 gives "Series 1". Markers are shown and
        /// X values are used. With a null style, colour, widths and shape stay at the library
        /// defaults.
        /// </summary>
        private void ConfigureIndividualRatePlotSeries(NLineSeries series, int i, BlockadeViewerRecord temp, CSDataColours style)
        {
            if (string.IsNullOrEmpty(temp.EventRecord.DeLabel))
            {
                series.Name = "Series " + (i + 1);
            }
            else
            {
                series.Name = temp.EventRecord.DeLabel;
            }

            // Clear data points each time - if they are not cleared they accumulate
            series.ClearDataPoints();

            // No need for these data labels
            series.DataLabelStyle.Visible = false;

            // Set a custom border line pattern
            series.BorderStyle.m_Pattern = LinePattern.Custom;
            series.BorderStyle.CustomPattern = 63;

            // Give the markers a thin border so that they look the same as the lines.
            series.MarkerStyle.BorderStyle.Width = new NLength(1);

            // Show the markers on the line.
            series.MarkerStyle.Visible = true;

            // Configure Style
            (series).UseXValues = true;
            if (style != null)
            {
                if (style.TextStyle != null)
                {
                    series.Legend.TextStyle = style.TextStyle;
                }

                // Line
                series.BorderStyle.Color = style.Colour;
                // The line width comes from MarkerBorderSize, and one colour is shared by the
                // line, marker border, marker fill and series fill.
                series.BorderStyle.Width = new NLength(style.MarkerBorderSize);
                
                // MarkerStyle
                series.MarkerStyle.Width = new NLength(style.MarkerSize);
                series.MarkerStyle.Height = new NLength(style.MarkerSize);
                // MarkerShape is cast straight to PointShape, so its numbers must match that
                // enum's values.
                series.MarkerStyle.PointShape = (PointShape)style.MarkerShape;
                series.MarkerStyle.BorderStyle.Color = style.Colour;
                series.MarkerStyle.FillStyle = new NColorFillStyle(style.Colour);
                series.FillStyle = new NColorFillStyle(style.Colour);
            }
        }

        #endregion

        #endregion
        #endregion
    }
}
#endregion
