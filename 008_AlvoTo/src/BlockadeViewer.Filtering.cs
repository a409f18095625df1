/*
 * Turns text typed into a blockade grid's column filter cells into limit tests, stores them on
 * records, and decides per blockade whether those tests exclude it. BlockadeFilterEditValueChanged
 * parses the text into a LimitTest and writes it onto the first BlockadeFilter of the current
 * record, or a clone onto every plotted record. For size and volume columns it also derives an
 * equivalent magnitude test. BlockadeFilterEditValueEnded then resets _editCurrentFilter and calls
 * FilterApplied, and FilterBlockade checks each blockade against the filters held in _filterSet.
 * The concentration helpers recompute per-record concentrations from blockade counts, and the
 * clear-filter menu item and the clear button reset filters.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Linq;
using DevComponents.DotNetBar;
using System.Xml.Serialization;
using System.Management;
using System.Data;
using System.Data.SqlServerCe;
using System.Collections.Generic;
using SyvoVik;
using SyvoVik.aData;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using FastReport;
using DevComponents.DotNetBar.SuperGrid;
using SignalProcessor;

namespace AlvoTo
{
	public partial class BlockadeViewer : Office2007Form
	{
        #region BlockadeFilter

		/// <summary>
		/// Handles one edit of a column filter cell. The first recognised condition in the text
		/// becomes a LimitTest on the filter property chosen by the column name. Text that gives no
		/// test stores null, which removes that column's test. The shared _editCurrentFilter flag
		/// keeps the warning about unplotted data to one prompt per edit, until
		/// BlockadeFilterEditValueEnded clears the flag. Any exception drops the current record's
		/// filters.
		/// </summary>
		private void BlockadeFilterEditValueChanged(GridFilterEditValueChangedEventArgs e)
        {
            try
            {
                // Calibration records never carry filters, and an event without a column cannot be
                // mapped to a filter property. Both cases clear the list and return. A null e also
                // ends here, because e?.GridColumn is then null.
                if (_targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration ||
                    e?.GridColumn == null)
                {
                    _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters = null;
                    // The early return can be reached with a null e, so it is only dereferenced
                    // after this check.
                    if (e != null)
                    {
                        e.NewExpr = "";
                    }
                    return;
                }

                // The prompt shows only when several plots exist, the current record is not
                // plotted, and no edit is already under way. Answering No leaves the filters
                // untouched.
                if (MultiPlots() && !_targetAnalysisGroup.CurrentRecord.EventRecord.DePlot && !_editCurrentFilter)
                {
                    if (MessageBoxEx.Show("You are about to filter a dataset that is not currently plotted.  Are you sure you want to do this?", "Filter Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == DialogResult.No)
                    {
                        return;
                    }
                    // Setting the flag stops the question from being asked again for the rest of
                    // this edit.
                    _editCurrentFilter = true;
                }

                List<BlockadeFilter> filters = _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters;

                BlockadeFilter filter;
                // With no filters yet, a one-element list is created and attached to the record
                // before the test is known. Otherwise the first existing filter is reused, so
                // tests already set on other columns stay in place.
                if (filters == null || filters.Count < 1)
                {
                    filters = new List<BlockadeFilter>();
                    filter = new BlockadeFilter();
                    filters.Add(filter);
                    _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters = filters;
                }
                else
                {
                    filter = filters[0];
                    RemoveFilter();
                }

                // Null is the default test, so empty or unparseable text ends with a null test for
                // this column, which clears it.
                LimitTest test = null;
                e.NewExpr = "";
                string value = e.NewValue as string;
                if (!String.IsNullOrEmpty(value))
                {
                    // There are three alternatives: "lt" matches a '<' followed by an optionally
                    // signed number, "gt" matches the same after '>', and "range" matches two
                    // numbers joined by '-'. Conditions may be separated by commas and spaces.
                    Regex r =
                        new Regex(
                            @"((?<lt><\s*[\+-]?\s*\d*.?\d+)|(?<gt>>\s*[\+-]?\s*\d*.?\d+)|(?<range>\d*.?\d+\s*-\s*\d*.?\d+))\s*,*\s*");
                    MatchCollection mc = r.Matches(value);
                    if (mc.Count > 0)
                    {
                        StringBuilder displayValue = new StringBuilder();

                        // Each branch below breaks out of the loop, whether its number parses or
                        // not. The first match therefore decides the test, and later
                        // comma-separated conditions are not applied.
                        foreach (Match m in mc)
                        {
                            displayValue.Append(e.GridColumn.Name);
                            Group g = m.Groups["lt"];
                            if (g != null && !String.IsNullOrEmpty(g.Value))
                            {
                                // Substring(1) drops the '<'. For example "<2.5" leaves "2.5" and
                                // gives a less-than test at 2.5. If parsing fails, the loop ends
                                // with test still null.
                                string number = g.Value.Substring(1);
                                double dValue;
                                if (!Double.TryParse(number, out dValue))
                                {
                                    break;
                                }
                                displayValue.Append(" is < " + number);
                                test = new LimitTest
                                {
                                    LtType = ComparisonType.CtLessThan,
                                    LtLessThan = dValue
                                };
                                break;
                            }

                            g = m.Groups["gt"];
                            if (g != null && !String.IsNullOrEmpty(g.Value))
                            {
                                // This is the same as the less-than case. For example ">10" gives
                                // a greater-than test at 10.
                                string number = g.Value.Substring(1);
                                double dValue;
                                if (!Double.TryParse(number, out dValue))
                                {
                                    break;
                                }
                                displayValue.Append(" is > " + number);
                                test = new LimitTest
                                {
                                    LtType = ComparisonType.CtGreaterThan,
                                    LtGreaterThan = dValue
                                };
                                break;
                            }

                            g = m.Groups["range"];
                            if (g != null && !String.IsNullOrEmpty(g.Value))
                            {
                                // A minus sign in front of a number also produces a split point.
                                // For example "10-20" splits into ["10","20"], while "-5-10"
                                // splits into ["","5","10"].
                                string[] range = g.Value.Split('-');
                                double fromValue;
                                double toValue;

                                int start = 0;
                                int end = 1;
                                int sign = 1;
                                // An empty first part means the lower number was negative. The
                                // parse moves to the next element and flips the sign, so "-5-10"
                                // gives fromValue = -5.
                                if (range[0].Trim() == "")
                                {
                                    start = 1;
                                    sign = -1;
                                }

                                bool fromValid = Double.TryParse(range[start], out fromValue);
                                if (fromValid)
                                {
                                    fromValue *= sign;
                                }

                                sign = 1;
                                // The upper number's index follows the lower one. In the "-5-10"
                                // example end becomes 2 and toValue = 10. An empty element there,
                                // as in "1--3" giving ["1","","3"], means the upper number is
                                // negative: end moves on and the sign flips, giving -3.
                                end += start;
                                if (range[end].Trim() == "")
                                {
                                    end++;
                                    sign = -1;
                                }

                                bool toValid = Double.TryParse(range[end], out toValue);
                                if (toValid)
                                {
                                    toValue *= sign;
                                }

                                // A range is kept only when both ends parse and the upper end is
                                // strictly greater. For example "20-10", "5-5" and "1--3" all
                                // leave test null.
                                if (!fromValid || !toValid || toValue <= fromValue)
                                {
                                    break;
                                }

                                displayValue.Append(" is between " + range[0] + " and " + range[1] + " or ");
                                test = new LimitTest
                                {
                                    LtType = ComparisonType.CtLimits,
                                    LtGreaterThan = fromValue,
                                    LtLessThan = toValue
                                };
                                break;
                            }
                        }

                        displayValue.Length = displayValue.Length - 4;

                        // No input gives the grid a filter expression. When something matched, the
                        // raw text is kept as the display value.
                        e.NewExpr = null;
                        e.NewDisplayValue = value;
                    }
                }

                // The column name selects which BlockadeFilter property receives the test. The
                // BfCalibratedValues and BfUsesVolumeForSize flags set here decide which one of
                // magnitude, size or volume FilterBlockade will actually check.
                switch (e.GridColumn.Name)
                {
                    // A magnitude test drops any size and volume tests. It also turns calibrated
                    // values off, so FilterBlockade checks magnitude only.
                    case "BlockadeMagnitude":
                        filter.BfMagnitude = test;
                        filter.BfSize = null;
                        filter.BfVolume = null;
                        filter.BfUsesVolumeForSize = false;
                        filter.BfCalibratedValues = false;
                        break;

                    // A non-null size test also gets an equivalent magnitude test and volume test,
                    // built from the current record's calibration. The calibrated flag with the
                    // volume flag off makes FilterBlockade check size only.
                    case "BlockadeSize":
                        filter.BfSize = test;
                        if (test != null)
                        {
                            filter.BfMagnitude = MagnitudeLimitTestFromSize(test,
                                _targetAnalysisGroup.CurrentRecord
                                    .EventRecord);
                            filter.BfVolume = VolumeLimitTestFromSize(test,
                                _targetAnalysisGroup.CurrentRecord
                                    .EventRecord);
                        }

                        filter.BfUsesVolumeForSize = false;
                        filter.BfCalibratedValues = true;
                        break;

                    // This mirrors the size case. The volume flag makes FilterBlockade check
                    // volume only, and the magnitude and size equivalents come from the current
                    // record.
                    case "BlockadeVolume":
                        filter.BfVolume = test;
                        if (test != null)
                        {
                            filter.BfMagnitude = MagnitudeLimitTestFromVolume(test,
                                _targetAnalysisGroup.CurrentRecord
                                    .EventRecord);
                            filter.BfSize = SizeLimitTestFromVolume(test,
                                _targetAnalysisGroup.CurrentRecord
                                    .EventRecord);
                        }

                        filter.BfUsesVolumeForSize = true;
                        filter.BfCalibratedValues = true;
                        break;

                    case "BlockadeStartTime":
                        filter.BfTime = test;
                        break;

                    case "BlockadeDuration":
                        filter.BfDuration = test;
                        break;

                    case "BlockadeFwhmDuration":
                        filter.BfFwhm = test;
                        break;

                    // Both charge columns set the calibrated flag. Any magnitude test on this
                    // filter is then skipped by FilterBlockade, in favour of size or volume.
                    case "BlockadeCharge":
                        filter.BfZetapotential = test;
                        filter.BfCalibratedValues = true;
                        break;

                    case "BlockadeChargeR2":
                        filter.BfZetapotentialR2 = test;
                        filter.BfCalibratedValues = true;
                        break;
                }

                // Spreading the filter happens only when the checkbox is ticked and the current
                // record is itself plotted. Each plotted record, the current one included, gets
                // its own clone in a one-element list.
                if (applyFiltersToAllCheckBox.Checked &&
                    _targetAnalysisGroup.CurrentRecord.EventRecord.DePlot)
                {
                    // apply this filter to all plotted records
                    foreach (BlockadeViewerRecord record in _targetAnalysisGroup.Data.Where((record) =>
                                                                                            {
                                                                                                return (record.EventRecord.DePlot);
                                                                                            }))
                    {
                        if (record.EventRecord.DeFilters == null)
                        {
                            record.EventRecord.DeFilters = new List<BlockadeFilter>();
                        }
                        record.EventRecord.DeFilters.Clear();
                        // Cloning gives each record a separate instance, so later edits to one
                        // record's filter do not carry over to the others.
                        record.EventRecord.DeFilters.Add(filter.Clone());
                    }
                }
                else
                {
                    // Otherwise only the current record changes. Its list is reduced to the single
                    // filter object that was edited above.
                    if (_targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters == null)
                    {
                        _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters = new List<BlockadeFilter>();
                    }
                    _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters.Clear();
                    _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters.Add(filter);
                }

                if (_targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.SrType ==
                    SaveRecordType.Calibration || e?.GridColumn == null)
                {
                    _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters = null;
                }
            }
            catch (Exception ex)
            {
                // The error is reported, and the current record's filters are dropped if the chain
                // to it exists. The grid is left with no filter expression.
                HandleError("", ex, false);
                if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.EventRecord != null)
                {
                    _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters = null;
                }
                e.NewExpr = "";
            }
		}

		/// <summary>
		/// Runs when a filter cell edit finishes. Unless the view is mid-render or the record is a
		/// calibration record, it ends the edit session and calls FilterApplied(true).
		/// </summary>
		private void BlockadeFilterEditValueEnded(GridFilterEndEditEventArgs e)
		{
            try
            {
                // Usage is reported only when the user has allowed improvement data collection.
                if (Properties.Settings.Default.CollectImprovementData)
                {
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.BvPlotFilter.ToString());
                }

                // Edits that finish while _renderingTree is set return early and do not call
                // FilterApplied.
                if (_renderingTree)
                {
                    return;
                }

                // This applies the same rule as the change handler: calibration records, or an
                // event without a column, end with no filters.
                if (_targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.SrType ==
                    SaveRecordType.Calibration || e?.GridColumn == null)
                {
                    _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters = null;
                    return;
                }

                // Clearing the flag means the next edit on an unplotted dataset asks for
                // confirmation again.
                _editCurrentFilter = false;
                FilterApplied(true);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Applies the group version to _targetAnalysisGroup. Any exception is only written to the
        /// console.
        /// </summary>
        private void ClearAnyConcentrationValues()
        {
            try
            {
                ClearAnyConcentrationValues(_targetAnalysisGroup);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }

		/// <summary>
		/// Recomputes concentrations for records that carry filters or fractions, then refreshes
		/// the current record's statistics. A null group or a group with no data returns without
		/// doing anything.
		/// </summary>
		private void ClearAnyConcentrationValues(AnalysisGroup group)
		{
		    try
		    {
		        if (group == null || group.Data == null)
		        {
		            return;
		        }
		        
                // && binds before ||, so the test reads (first group and more than one plot) or
                // any other group. Those cases walk every record; a first group with at most one
                // plot is handled below.
                if (group == _analysisGroups[0] && PlotCount() > 1 || group !=  _analysisGroups[0])
		        {
		            foreach (BlockadeViewerRecord record in group.Data)
		            {
                        if (record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration)
                        {
                            continue;
                        }

		                List<BlockadeFilter> filters = record.EventRecord.DeFilters;
		                List<BlockadeFraction> fractions = record.Fractions;
		                // Records with neither filters nor fractions keep their concentration
		                // values.
		                if ((filters == null || filters.Count < 1) && (fractions == null || fractions.Count < 1))
		                {
                            continue;
		                }
		                // In the first analysis group, only plotted records are recomputed.
		                if (group == _analysisGroups[0] && !record.EventRecord.DePlot)
		                {
                            continue;
		                }

		                ClearConcentrationValues(record);
		            }
		        }
		        else
		        {
		            // With exactly one plot, only the current record is considered, and only when
		            // it has filters or fractions. With zero plots nothing is recomputed, but
		            // stats are still updated.
		            if (PlotCount() == 1)
		            {
		                List<BlockadeFilter> filters = group.CurrentRecord.EventRecord.DeFilters;
		                List<BlockadeFraction> fractions = group.CurrentRecord.Fractions;
		                if ((filters != null && filters.Count > 0) || (fractions != null && fractions.Count > 0))
		                {
		                    BlockadeViewerRecord record = group.CurrentRecord;
		                    ClearConcentrationValues(record);
		                }
		            }
		        }
		        // This runs after either branch, so the statistics shown for the current record
		        // reflect any recomputed values.
		        UpdateStats(group.CurrentRecord, true);
		    }
		    catch (Exception e)
		    {
		        Console.WriteLine(e.Message);
		    }
		    return;
		}

		/// <summary>
		/// Sets a record's concentration from blockade counts and the sample's analysis volume, or
		/// marks it unknown, and copies the result into the record statistics. Exceptions are only
		/// written to the console.
		/// </summary>
		private void ClearConcentrationValues(BlockadeViewerRecord record)
		{
            try
            {
                // Records that are not samples are left unchanged.
                if (!record.IsSample) return;

                DetectedEventRecord eventRecord = record.EventRecord;

                // Only the Exoid device type gets a computed concentration; every other device
                // type gets NaN values.
                if (eventRecord.DeSampleRecord.DeviceType == DeviceType.Exoid)
                {
                    BlockadeFraction fraction = null;

                    if (record.Fractions != null)
                    {
                        foreach (var item in record.Fractions.Where((item) =>
                        {
                            return (item.FractionType == BlockadeFractionType.ConcentrationSizeFraction);
                        }))
                        {
                            fraction = item;
                            break;
                        }
                    }

                    if (fraction != null)
                    {
                        // The first concentration-size fraction takes precedence over the whole
                        // record. For example, 500 blockades in that fraction with an analysis
                        // volume of 2 give a concentration of 250; a dilution of 10 gives a raw
                        // concentration of 2500. Both values are also written to the fraction's
                        // stats.
                        eventRecord.DeConcentration = fraction.Stats.BsBlockadeCount / eventRecord.DeSampleRecord.AnalysisVolume;
                        eventRecord.DeRawConcentration = eventRecord.DeConcentration * eventRecord.DeSampleRecord.SrDilution;
                        fraction.Stats.BsParticleConcentration = eventRecord.DeConcentration;
                        fraction.Stats.BsRawParticleConcentration = eventRecord.DeRawConcentration;
                    }
                    else
                    {
                        // Without such a fraction, the record's total blockade count is used in
                        // the same formula.
                        eventRecord.DeConcentration = eventRecord.DeStatistics.BsBlockadeCount / eventRecord.DeSampleRecord.AnalysisVolume;
                        eventRecord.DeRawConcentration = eventRecord.DeConcentration * eventRecord.DeSampleRecord.SrDilution;
                    }
                }
                else
                {
                    // For non-Exoid devices the calibration factor and both concentrations become
                    // NaN.
                    eventRecord.DeConcentrationCalibrationFactor = Double.NaN;
                    eventRecord.DeConcentration = Double.NaN;
                    eventRecord.DeRawConcentration = Double.NaN;
                }

                // In both branches the record statistics take the values just set, NaN included.
                eventRecord.DeStatistics.BsParticleConcentration = eventRecord.DeConcentration;
                eventRecord.DeStatistics.BsRawParticleConcentration = eventRecord.DeRawConcentration;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
		}

		/// <summary>
		/// Returns one shared context-menu button, created on first use with its click handler
		/// attached once. Each call re-points the Tag at the given column, so a click acts on the
		/// column the menu was last built for.
		/// </summary>
		private BaseItem ClearFilterItem(GridColumn column)
		{
			if (_clearFilterButtonItem == null)
			{
				_clearFilterButtonItem = new ButtonItem("ClearFilter", "Clear Filter");
				_clearFilterButtonItem.Click += ClearFilterItemClick;
				_clearFilterButtonItem.Tooltip = string.Format("Clears the set {0} filters for this dataset", column.Name);
				_clearFilterButtonItem.BeginGroup = true;
			}
		
			_clearFilterButtonItem.Tag = column;
		
			return (_clearFilterButtonItem);
		}

		/// <summary>
		/// Clears the tagged column's filter. It does this by sending a synthetic filter event
		/// through the normal change handler, so the same flags and record updates apply.
		/// </summary>
		private void ClearFilterItemClick(object sender, EventArgs e)
		{
			ButtonItem item = sender as ButtonItem;
		    if (item != null)
		    {
		        GridColumn column = item.Tag as GridColumn;
		        if (column != null)
		        {
		            column.FilterDisplayValue = "";

		            // The event carries no filter text, only nulls and an empty string besides the
		            // panel and column. The handler therefore finds no match and stores a null
		            // test for this column.
		            GridFilterEditValueChangedEventArgs filterEvent = new GridFilterEditValueChangedEventArgs(
		                column.GridPanel, column, null,
		                null,
		                null, null, "");

		            BlockadeFilterEditValueChanged(filterEvent);
		        }
		    }
		}

        /// <summary>
        /// Removes all filtering from every record in the target group, plotted or not. It also
        /// puts every blockade back into the analysis. A null group or data list returns without
        /// changes.
        /// </summary>
        private void clearFiltersButton_Click(object sender, EventArgs e)
		{
            if ((_targetAnalysisGroup == null) || (_targetAnalysisGroup.Data == null)) return;

            filterButton.Checked = false;

            // For each record, the filter list is dropped, filtering is switched off, and
            // inversion is reset.
            foreach (BlockadeViewerRecord record in _targetAnalysisGroup.Data)
            {
                record.EventRecord.DeFilters = null;
                record.EventRecord.DeFilterOn = false;
                record.EventRecord.DeFilterInverted = false;

                // The per-blockade inclusion flags are reset here directly, rather than by calling
                // FilterBlockade.
                foreach (Blockade blockade in record.EventRecord.DeData)
                {
                    blockade.BlockadeIncludeInAnalysis = true;
                }
                record.EventRecord.DeModified = true;
            }
            // Marking each record and the group as modified flags the cleared filters as changed
            // data.
            _targetAnalysisGroup.ContainsModifiedData = true;
        }

		/// <summary>
		/// Returns true when the blockade should be excluded. Filters in _filterSet are
		/// alternatives: the blockade is kept as soon as one filter passes it, after inversion.
		/// Within a filter, every non-null test must pass. A null or empty _filterSet keeps every
		/// blockade, and an exception also returns false, which keeps it.
		/// </summary>
		private bool FilterBlockade(Blockade blockade, bool inverted)
		{
            try
            {
                bool include = true;
                if (_filterSet != null)
                {
                    foreach (var filter in _filterSet)
                    {
                        // The calibrated flag decides between magnitude and size or volume.
                        // Together with BfUsesVolumeForSize, exactly one of those three tests can
                        // apply per filter.
                        bool useCalibatedValues = filter.BfCalibratedValues;

                        // The result is reset for each filter, so an earlier filter's outcome does
                        // not carry over.
                        include = true;
                        if (filter.BfDuration != null)
                        {
                            switch (filter.BfDuration.LtType)
                            {
                                case ComparisonType.CtEquals:
                                    if (blockade.BlockadeDuration != filter.BfDuration.LtEqual)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtGreaterThan:
                                    if (blockade.BlockadeDuration <= filter.BfDuration.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLessThan:
                                    if (blockade.BlockadeDuration >= filter.BfDuration.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                // Every comparison is strict, so limit bounds are exclusive. With
                                // limits 10 to 20, durations 10 and 20 are excluded and 15 is
                                // kept. A greater-than test at 10 likewise excludes exactly 10.
                                case ComparisonType.CtLimits:
                                    if (blockade.BlockadeDuration >= filter.BfDuration.LtLessThan ||
                                        blockade.BlockadeDuration <= filter.BfDuration.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;
                            }
                        }

                        // Each later test runs only while include is still true, so the first
                        // failing test decides.
                        if (filter.BfFwhm != null && include)
                        {
                            switch (filter.BfFwhm.LtType)
                            {
                                case ComparisonType.CtEquals:
                                    if (blockade.BlockadeFwhmDuration != filter.BfFwhm.LtEqual)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtGreaterThan:
                                    if (blockade.BlockadeFwhmDuration <= filter.BfFwhm.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLessThan:
                                    if (blockade.BlockadeFwhmDuration >= filter.BfFwhm.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLimits:
                                    if (blockade.BlockadeFwhmDuration >= filter.BfFwhm.LtLessThan ||
                                        blockade.BlockadeFwhmDuration <=
                                        filter.BfFwhm.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;
                            }
                        }

                        // Raw magnitude is compared only when the filter is not in calibrated
                        // mode.
                        if (filter.BfMagnitude != null && !useCalibatedValues && include)
                        {
                            switch (filter.BfMagnitude.LtType)
                            {
                                case ComparisonType.CtEquals:
                                    if (blockade.BlockadeMagnitude != filter.BfMagnitude.LtEqual)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtGreaterThan:
                                    if (blockade.BlockadeMagnitude <= filter.BfMagnitude.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLessThan:
                                    if (blockade.BlockadeMagnitude >= filter.BfMagnitude.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLimits:
                                    if (blockade.BlockadeMagnitude >= filter.BfMagnitude.LtLessThan ||
                                        blockade.BlockadeMagnitude <= filter.BfMagnitude.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;
                            }
                        }

                        // In calibrated mode without the volume flag, the blockade's size is
                        // compared.
                        if (filter.BfSize != null && useCalibatedValues && !filter.BfUsesVolumeForSize && include)
                        {
                            switch (filter.BfSize.LtType)
                            {
                                case ComparisonType.CtEquals:
                                    if (blockade.BlockadeSize != filter.BfSize.LtEqual)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtGreaterThan:
                                    if (blockade.BlockadeSize <= filter.BfSize.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLessThan:
                                    if (blockade.BlockadeSize >= filter.BfSize.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLimits:
                                    if (blockade.BlockadeSize >= filter.BfSize.LtLessThan ||
                                        blockade.BlockadeSize <= filter.BfSize.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;
                            }
                        }

                        // In calibrated mode with the volume flag set, the blockade's volume is
                        // compared instead of its size.
                        if (filter.BfVolume != null && useCalibatedValues && filter.BfUsesVolumeForSize && include)
                        {
                            switch (filter.BfVolume.LtType)
                            {
                                case ComparisonType.CtEquals:
                                    if (blockade.BlockadeVolume != filter.BfVolume.LtEqual)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtGreaterThan:
                                    if (blockade.BlockadeVolume <= filter.BfVolume.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLessThan:
                                    if (blockade.BlockadeVolume >= filter.BfVolume.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLimits:
                                    if (blockade.BlockadeVolume >= filter.BfVolume.LtLessThan ||
                                        blockade.BlockadeVolume <= filter.BfVolume.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;
                            }
                        }

                        if (filter.BfTime != null && include)
                        {
                            switch (filter.BfTime.LtType)
                            {
                                case ComparisonType.CtEquals:
                                    if (blockade.BlockadeStartTime != filter.BfTime.LtEqual)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtGreaterThan:
                                    if (blockade.BlockadeStartTime <= filter.BfTime.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLessThan:
                                    if (blockade.BlockadeStartTime >= filter.BfTime.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                // This is the same exclusive-range rule as above, with the two
                                // comparisons in the other order.
                                case ComparisonType.CtLimits:
                                    if (blockade.BlockadeStartTime <= filter.BfTime.LtGreaterThan ||
                                        blockade.BlockadeStartTime >= filter.BfTime.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;
                            }
                        }

                        // A blockade without a zeta potential (NaN) fails every charge comparison,
                        // so any charge test excludes it.
                        if (filter.BfZetapotential != null && include)
                        {
                            switch (filter.BfZetapotential.LtType)
                            {
                                case ComparisonType.CtEquals:
                                    if (Double.IsNaN(blockade.BlockadeZetaPotential) ||
                                        blockade.BlockadeZetaPotential != filter.BfZetapotential.LtEqual)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtGreaterThan:
                                    if (Double.IsNaN(blockade.BlockadeZetaPotential) ||
                                        blockade.BlockadeZetaPotential <= filter.BfZetapotential.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLessThan:
                                    if (Double.IsNaN(blockade.BlockadeZetaPotential) ||
                                        blockade.BlockadeZetaPotential >= filter.BfZetapotential.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLimits:
                                    if (Double.IsNaN(blockade.BlockadeZetaPotential) ||
                                        blockade.BlockadeZetaPotential <= filter.BfZetapotential.LtGreaterThan ||
                                        blockade.BlockadeZetaPotential >= filter.BfZetapotential.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;
                            }
                        }

                        // These comparisons are made on the R2 value, but the NaN check is on the
                        // zeta potential. A blockade without a zeta potential therefore fails
                        // every R2 test as well.
                        if (filter.BfZetapotentialR2 != null && include)
                        {
                            switch (filter.BfZetapotentialR2.LtType)
                            {
                                case ComparisonType.CtEquals:
                                    if (Double.IsNaN(blockade.BlockadeZetaPotential) ||
                                        blockade.BlockadeZetaPotentialR2 != filter.BfZetapotentialR2.LtEqual)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtGreaterThan:
                                    if (Double.IsNaN(blockade.BlockadeZetaPotential) ||
                                        blockade.BlockadeZetaPotentialR2 <= filter.BfZetapotentialR2.LtGreaterThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLessThan:
                                    if (Double.IsNaN(blockade.BlockadeZetaPotential) ||
                                        blockade.BlockadeZetaPotentialR2 >= filter.BfZetapotentialR2.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;

                                case ComparisonType.CtLimits:
                                    if (Double.IsNaN(blockade.BlockadeZetaPotential) ||
                                        blockade.BlockadeZetaPotentialR2 <= filter.BfZetapotentialR2.LtGreaterThan ||
                                        blockade.BlockadeZetaPotentialR2 >= filter.BfZetapotentialR2.LtLessThan)
                                    {
                                        include = false;
                                    }
                                    break;
                            }
                        }

                        // Inversion is applied per filter, after all its tests. With inversion on,
                        // a blockade is kept by a filter that it would otherwise have failed.
                        if (inverted)
                        {
                            include = !include;
                        }
                        // This is the OR across filters: the first filter that keeps the blockade
                        // ends the search.
                        if (include) break;
                    }
                }

                // The result is negated, so true means exclude.
                return (!include);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                // After a reported error, the blockade is treated as kept.
                return false;
            }
        }

		/// <summary>
		/// Converts a size test into a magnitude test using the record's average trace value and
		/// size calibration factor. The magnitude is the absolute value of average trace times size
		/// cubed, divided by the factor. A factor of zero or less returns a LimitTest that nobody
		/// has set.
		/// </summary>
		private LimitTest MagnitudeLimitTestFromSize(LimitTest limitTest, DetectedEventRecord eventRecord)
		{
		    LimitTest test = new LimitTest();
		    if (eventRecord.DeSizeCalibrationFactor > 0)
		    {
		        switch (limitTest.LtType)
		        {
		            case ComparisonType.CtEquals:
		                test.LtType = ComparisonType.CtEquals;
		                // For example, a size of 100 gives 1,000,000; with an average trace of 2
		                // and a factor of 1,000,000 the magnitude limit is |2 × 1,000,000 /
		                // 1,000,000| = 2.
		                double value = Math.Pow(limitTest.LtEqual, 3);
		                test.LtEqual = Math.Abs(eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor);
		                break;

		            case ComparisonType.CtGreaterThan:
		                test.LtType = ComparisonType.CtGreaterThan;
		                value = Math.Pow(limitTest.LtGreaterThan, 3);
		                test.LtGreaterThan = Math.Abs(eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor);
		                break;

		            case ComparisonType.CtLessThan:
		                test.LtType = ComparisonType.CtLessThan;
		                value = Math.Pow(limitTest.LtLessThan, 3);
		                test.LtLessThan = Math.Abs(eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor);
		                break;

		            // Both bounds of a range are converted separately. The magnitude bounds keep
		            // the same order as the size bounds only while the formula rises with size.
		            case ComparisonType.CtLimits:
		                test.LtType = ComparisonType.CtLimits;
		                value = Math.Pow(limitTest.LtGreaterThan, 3);
		                test.LtGreaterThan = Math.Abs(eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor);
		                value = Math.Pow(limitTest.LtLessThan, 3);
		                test.LtLessThan = Math.Abs(eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor);
		                break;
		        }
		    }

		    return (test);
		}

		/// <summary>
		/// Converts a volume test into a magnitude test. The formula is factor × average trace × 3
		/// × volume / 12.566370612 / size calibration factor. The absolute value is rounded to two
		/// decimals with midpoints away from zero. A calibration factor of zero or less returns a
		/// LimitTest that nobody has set.
		/// </summary>
		private LimitTest MagnitudeLimitTestFromVolume(LimitTest limitTest, DetectedEventRecord eventRecord)
		{
		    LimitTest test = new LimitTest();
		    // The multiplier depends on the device type: 8 for Exoid and 8E9 for all others.
		    double factor = (eventRecord.DeSampleRecord.DeviceType == DeviceType.Exoid ? 8d : 8E9);

		    if (eventRecord.DeSizeCalibrationFactor > 0)
		    {
		        switch (limitTest.LtType)
		        {
		            case ComparisonType.CtEquals:
		                test.LtType = ComparisonType.CtEquals;
		                // For example, a volume of 12.566370612 gives value = 3. On an Exoid with
		                // an average trace of 1 and a calibration factor of 24, the limit is 8 × 1
		                // × 3 / 24 = 1.00.
		                double value = 3d * limitTest.LtEqual / 12.566370612;
		                // Unlike the size conversion, every volume-derived bound is rounded to two
		                // decimal places.
		                test.LtEqual = Math.Round(Math.Abs(factor * eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor), 2, MidpointRounding.AwayFromZero);
		                break;

		            case ComparisonType.CtGreaterThan:
		                test.LtType = ComparisonType.CtGreaterThan;
		                value = 3d * limitTest.LtGreaterThan / 12.566370612;
		                test.LtGreaterThan = Math.Round(Math.Abs(factor * eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor), 2, MidpointRounding.AwayFromZero);
		                break;

		            case ComparisonType.CtLessThan:
		                test.LtType = ComparisonType.CtLessThan;
		                value = 3d * limitTest.LtLessThan / 12.566370612;
		                test.LtLessThan = Math.Round(Math.Abs(factor * eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor), 2, MidpointRounding.AwayFromZero);
		                break;

		            case ComparisonType.CtLimits:
		                test.LtType = ComparisonType.CtLimits;
		                value = 3d * limitTest.LtGreaterThan / 12.566370612;
		                test.LtGreaterThan = Math.Round(Math.Abs(factor * eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor), 2, MidpointRounding.AwayFromZero);
		                value = 3d * limitTest.LtLessThan / 12.566370612;
		                test.LtLessThan = Math.Round(Math.Abs(factor * eventRecord.DeStatistics.BsAverageTraceValue * value / eventRecord.DeSizeCalibrationFactor), 2, MidpointRounding.AwayFromZero);
		                break;
		        }
		    }

		    return (test);
		}

        #endregion
	}
}
