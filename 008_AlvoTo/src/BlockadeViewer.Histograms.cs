/*
 * Builds and draws the blockade histograms for BlockadeViewer and handles clicks on the mean
 * duration and mean size plots. The Update* methods refill each record's charge, duration, size
 * and FWHM histogram from the blockades marked for analysis. They then run Calculate followed by
 * CalculateMoments, and store the bin size back on the event record, using -1 for automatic
 * binning. The UpdateAll* and UpdateCurrent* wrappers apply them to every record of every analysis
 * group, or to the current record of the target group, and UpdateHistograms runs all four kinds.
 * DrawHistogramSeries turns one histogram into a stepped outline of points for a Nevron area
 * series, with y values as percentages, counts or concentrations, while the two mouse handlers
 * open legend and axis editors and write label and style changes back into the records.
 */
using DevComponents.DotNetBar;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SyvoVik;
using SyvoVik.aData;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using AlvoTo.Editors;

namespace AlvoTo
{
    // Use this area to control what chanrts are drawn for BlockadeViewer.
    // nevron series types are important - some of them involve interconnections between points that can lead to a misrepresentation on the graphs.
    // AreaSeries fills between zero and a value.
    // The big trick is drawing at 2 x's per y value.

    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Fills an area series with two points per bin, one at its left x and one at its right x,
        /// both at the bin's y value. A zero point goes before the first bin and after the last, so
        /// the filled area forms flat-topped bars rather than lines joining single points. For
        /// example, three bins with counts 4, 7 and 2 and x positions 0, 1, 2, 3 in Count mode give
        /// (0,0), (0,4), (1,4), (1,7), (2,7), (2,2), (3,2), (3,0). Points are appended to whatever
        /// the series already holds.
        /// </summary>
        private void DrawHistogramSeries(NAreaSeries series, Histogram resistiveMagnitudeHistogram, BlockadeViewerRecord temp)
        {
            // The record is attached to the series before the empty check, so even a series that
            // gets no points can be traced back to its record.
            series.Tag = temp;
            // A missing histogram, or one with no bins, leaves the series with no points.
            if (resistiveMagnitudeHistogram == null || resistiveMagnitudeHistogram.BinCount < 1)
                return;


            // Divisor applied to every x value; at 1.0 the x values stay in the histogram's own
            // units.
            var BinValueMultiplier = 1.0;
            // Half a bin width, subtracted from each BinValue so each point sits half a bin to its
            // left. With BinSize 2, BinValue(0) = 10 and BinValue(1) = 12, the first bin spans x 9
            // to 11.
            var BinOffset = resistiveMagnitudeHistogram.BinSize/2.0;

            // When the record has a concentration-size fraction, Concentration mode switches from
            // a percentage-based value to one based on bin counts and the fraction's blockade
            // count.
            BlockadeFraction resistiveMagnitudeHistogramFraction = null;
            if (temp.Fractions != null)
            {

                // Only the first fraction of this type is used; null Fractions or no match keeps
                // this null.
                resistiveMagnitudeHistogramFraction = temp.Fractions.FirstOrDefault(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction);
            }


            // Each bin goes to exactly one of three branches: the first bin, the middle bins or
            // the last bin. The first two branches end in continue.
            for (var i = 0; i < resistiveMagnitudeHistogram.BinCount; i++)
            {

                // Paint demark start of the series.
                if (i == 0)
                {
                    // The y value depends on the chart's y-axis mode, and the switch has no
                    // default, so a mode without a case adds no points for the bin.
                    var mode = HistogramYAxisMode;
                    switch (mode)
                    {
                        case YAxisMode.Percentage:
                            // Zero point at bin 0's left x, so the filled area rises vertically
                            // from the axis.
                            series.Values.Add(0);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier);

                            series.Values.Add(resistiveMagnitudeHistogram.Percentage(0));
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier);

                            series.Values.Add(resistiveMagnitudeHistogram.Percentage(0));
                            // Bin 0's top runs to BinValue(1) minus the offset, the same x that
                            // the next bin's first point uses, which gives a vertical step between
                            // the two heights.
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i + 1) - BinOffset) / BinValueMultiplier);
                            break;

                        case YAxisMode.Count:
                            series.Values.Add(0);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier);

                            series.Values.Add(resistiveMagnitudeHistogram[0]);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier);

                            series.Values.Add(resistiveMagnitudeHistogram[0]);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i + 1) - BinOffset) / BinValueMultiplier);
                            break;

                        case YAxisMode.Concentration:
                            // Without a concentration fraction, the bin's share of all events
                            // scales the record's raw concentration: 25 percent of a concentration
                            // of 8.0 gives 2.0.
                            var concentrationValue = 0.0;
                            if (resistiveMagnitudeHistogramFraction == null)
                            {
                                concentrationValue = resistiveMagnitudeHistogram.Percentage(0)*
                                                     temp.EventRecord.DeRawConcentration/100;
                            }
                            else
                            {
                                // The divisor stays at 1 unless the fraction has stats with more
                                // than three blockades; at 1 the value becomes the bin count times
                                // the concentration.
                                var filteredStatsEvents = 1.0;
                                if (resistiveMagnitudeHistogramFraction != null &&
                                    resistiveMagnitudeHistogramFraction.Stats != null &&
                                    resistiveMagnitudeHistogramFraction.Stats.BsBlockadeCount > 3)
                                {
                                    filteredStatsEvents = resistiveMagnitudeHistogramFraction.Stats.BsBlockadeCount;
                                }
                                // Bin count over the fraction's blockade count, times the
                                // concentration: 10 of 200 blockades at a concentration of 8.0
                                // gives 0.4. The double divisor keeps the division in floating
                                // point.
                                concentrationValue = (resistiveMagnitudeHistogram[0]/filteredStatsEvents)*
                                                     temp.EventRecord.DeRawConcentration;
                            }

                            series.Values.Add(0);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier);

                            series.Values.Add(concentrationValue);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier);

                            series.Values.Add(concentrationValue);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i + 1) - BinOffset) / BinValueMultiplier);
                            break;
                    }
                    // Skips the middle and last branches for bin 0. With a BinCount of 1, the
                    // series therefore ends at the bin's top and gets no closing zero point.
                    continue;
                }

                // Paint all arbitrary points.
                if (i < (resistiveMagnitudeHistogram.BinCount - 1))
                {
                    // Middle bins add only their two top points; the vertical sides come from
                    // neighbouring bins that share the same x values.
                    var mode = HistogramYAxisMode;
                    switch (mode)
                    {
                        case YAxisMode.Percentage:
                            series.Values.Add(resistiveMagnitudeHistogram.Percentage(i));
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier);
                            series.Values.Add(resistiveMagnitudeHistogram.Percentage(i));
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i + 1) - BinOffset) / BinValueMultiplier);
                            break;

                        case YAxisMode.Count:
                            series.Values.Add(resistiveMagnitudeHistogram[i]);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier);
                            series.Values.Add(resistiveMagnitudeHistogram[i]);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i + 1) - BinOffset) / BinValueMultiplier);
                            break;

                        case YAxisMode.Concentration:
                            // Same concentration rule as for bin 0, applied to bin i.
                            var concentrationValue = 0.0;
                            if (resistiveMagnitudeHistogramFraction == null)
                            {
                                concentrationValue = resistiveMagnitudeHistogram.Percentage(i) *
                                                     temp.EventRecord.DeRawConcentration / 100;
                            }
                            else
                            {
                                var filteredStatsEvents = 1.0;
                                if (resistiveMagnitudeHistogramFraction != null &&
                                    resistiveMagnitudeHistogramFraction.Stats != null &&
                                    resistiveMagnitudeHistogramFraction.Stats.BsBlockadeCount > 3)
                                {
                                    filteredStatsEvents = resistiveMagnitudeHistogramFraction.Stats.BsBlockadeCount;
                                }
                                concentrationValue = (resistiveMagnitudeHistogram[i] / filteredStatsEvents) *
                                                     temp.EventRecord.DeRawConcentration;
                            }
                            series.Values.Add(concentrationValue);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier);
                            series.Values.Add(concentrationValue);
                            series.XValues.Add((resistiveMagnitudeHistogram.BinValue(i + 1) - BinOffset) / BinValueMultiplier);
                            break;
                    }
                    continue;
                }

                // Terminate the series with a final y point of zero.
                if (i == (resistiveMagnitudeHistogram.BinCount - 1))
                {
                    var mode = HistogramYAxisMode;
                    switch (mode)
                    {
                        // The last bin's right x is found by adding one BinSize to its left x,
                        // instead of calling BinValue(i + 1), which would ask for the bin at index
                        // BinCount.
                        case YAxisMode.Percentage:
                            series.Values.Add(resistiveMagnitudeHistogram.Percentage(i));
                            double xvalue = (resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier;
                            series.XValues.Add(xvalue);
                            xvalue += resistiveMagnitudeHistogram.BinSize / BinValueMultiplier;
                            series.Values.Add(resistiveMagnitudeHistogram.Percentage(i));
                            series.XValues.Add(xvalue);
                            // The closing zero point at the right x drops the outline back to the
                            // axis, so the area closes.
                            series.Values.Add(0);
                            series.XValues.Add(xvalue);
                            break;

                        case YAxisMode.Count:
                            series.Values.Add(resistiveMagnitudeHistogram[i]);
                            // xvalue is declared in the Percentage section and assigned again
                            // here, since all sections of a switch share one scope.
                            xvalue = (resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier;
                            series.XValues.Add(xvalue);
                            xvalue += resistiveMagnitudeHistogram.BinSize / BinValueMultiplier;
                            series.Values.Add(resistiveMagnitudeHistogram[i]);
                            series.XValues.Add(xvalue);
                            series.Values.Add(0);
                            series.XValues.Add(xvalue);
                            break;

                        case YAxisMode.Concentration:
                            // Same concentration rule as the other bins, applied to the last bin
                            // before its closing zero point is added.
                            var concentrationValue = 0.0;
                            if (resistiveMagnitudeHistogramFraction == null)
                            {
                                concentrationValue = resistiveMagnitudeHistogram.Percentage(i) *
                                                     temp.EventRecord.DeRawConcentration / 100;
                            }
                            else
                            {
                                var filteredStatsEvents = 1.0;
                                if (resistiveMagnitudeHistogramFraction != null &&
                                    resistiveMagnitudeHistogramFraction.Stats != null &&
                                    resistiveMagnitudeHistogramFraction.Stats.BsBlockadeCount > 3)
                                {
                                    filteredStatsEvents = resistiveMagnitudeHistogramFraction.Stats.BsBlockadeCount;
                                }
                                concentrationValue = (resistiveMagnitudeHistogram[i] / filteredStatsEvents) *
                                                     temp.EventRecord.DeRawConcentration;
                            }
                            series.Values.Add(concentrationValue);
                            xvalue = (resistiveMagnitudeHistogram.BinValue(i) - BinOffset) / BinValueMultiplier;
                            series.XValues.Add(xvalue);
                            xvalue += resistiveMagnitudeHistogram.BinSize / BinValueMultiplier;
                            series.Values.Add(concentrationValue);
                            series.XValues.Add(xvalue);
                            series.Values.Add(0);
                            series.XValues.Add(xvalue);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Recomputes the charge histogram of every record in every analysis group. Each
        /// UpdateChargeHistogram call catches its own errors, so one failing record does not stop
        /// the rest; this catch covers errors while walking the groups and their data.
        /// </summary>
        public void UpdateAllChargeHistograms()
        {
            try
            {
                foreach (var group in _analysisGroups)
                {
                    foreach (var record in group.Data)
                    {
                        UpdateChargeHistogram(record);
                    }
                }
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Same loop as UpdateAllChargeHistograms, for duration histograms.
        /// </summary>
        public void UpdateAllDurationHistograms()
        {
            try
            {
                foreach (var group in _analysisGroups)
                {
                    foreach (var record in group.Data)
                    {
                        UpdateDurationHistogram(record);
                    }
                }
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Same loop as UpdateAllChargeHistograms, for FWHM histograms.
        /// </summary>
        public void UpdateAllFwhmHistograms()
        {
            try
            {
                foreach (var group in _analysisGroups)
                {
                    foreach (var record in group.Data)
                    {
                        UpdateFwhmHistogram(record);
                    }
                }
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Same loop as UpdateAllChargeHistograms, for size histograms.
        /// </summary>
        public void UpdateAllSizeHistograms()
        {
            try
            {
                foreach (var group in _analysisGroups)
                {
                    foreach (var record in group.Data)
                    {
                        UpdateSizeHistogram(record);
                    }
                }
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Recomputes only the duration histogram of the target group's current record; the other
        /// UpdateCurrent* methods do the same for their own histogram kind.
        /// </summary>
        public void UpdateCurrentDurationHistogram()
        {
            try
            {
                UpdateDurationHistogram(_targetAnalysisGroup.CurrentRecord);
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Recomputes only the current record's charge histogram.
        /// </summary>
        public void UpdateCurrentChargeHistogram()
        {
            try
            {
                UpdateChargeHistogram(_targetAnalysisGroup.CurrentRecord);
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Recomputes only the current record's FWHM histogram.
        /// </summary>
        public void UpdateCurrentFwhmHistogram()
        {
            try
            {
                UpdateFwhmHistogram(_targetAnalysisGroup.CurrentRecord);
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Recomputes only the current record's size histogram.
        /// </summary>
        public void UpdateCurrentSizeHistogram()
        {
            try
            {
                UpdateSizeHistogram(_targetAnalysisGroup.CurrentRecord);
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Charge histograms need a calibrated event record with at least one blockade. Otherwise
        /// the histogram is emptied, and each blockade in a non-null list gets NaN for its zeta
        /// potential and its R2, so values from an earlier calculation do not stay on the
        /// blockades.
        /// </summary>
        private void UpdateChargeHistogram(BlockadeViewerRecord record)
        {
            try
            {

                // Created on first use with rate calculation, automatic binning and resistive
                // blockades turned on. An existing histogram keeps its settings, including a
                // manual bin size.
                if (record.BvrChargeHistogram == null)
                    record.BvrChargeHistogram = new ChargeHistogram
                    {
                        CalcRate = true,
                        AutoBinSize = true,
                        UsesResistiveBlockades = true
                    };
                if (!record.EventRecord.DeCalibrated || record.EventRecord.DeData == null ||
                    record.EventRecord.DeData.Count <= 0)
                {
                    record.BvrChargeHistogram.Clear();
                    if (record.EventRecord?.DeData != null)
                    {
                        foreach (var t in record.EventRecord.DeData)
                        {
                            t.BlockadeZetaPotential = double.NaN;
                            t.BlockadeZetaPotentialR2 = double.NaN;
                        }
                    }
                    return;
                }

                var chargeHistogram = record.BvrChargeHistogram;
                var ee = record.EventRecord;

                // Cleared first so blockades from a previous run are not counted twice; only
                // blockades flagged for analysis are added.
                chargeHistogram.Clear();
                foreach (var blockade in ee.DeData)
                {
                    if (blockade.BlockadeIncludeInAnalysis)
                    {
                        chargeHistogram.Add(blockade);
                    }
                }
                // Binning is calculated before the moments; each Update method in this file uses
                // the same Calculate then CalculateMoments order.
                chargeHistogram.Calculate();
                chargeHistogram.CalculateMoments();
                // The event record stores -1 for automatic binning and the actual bin size
                // otherwise, so a manual bin size is kept with the record.
                if (chargeHistogram.AutoBinSize)
                {
                    record.EventRecord.DeChargeHistogramBinSize = -1;
                }
                else
                {
                    record.EventRecord.DeChargeHistogramBinSize = chargeHistogram.BinSize;
                }
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Works like the charge histogram but has no calibration requirement: only a null or empty
        /// blockade list empties it, and no blockade fields are reset.
        /// </summary>
        private void UpdateDurationHistogram(BlockadeViewerRecord record)
        {
            try
            {
                if (record.BvrDurationHistogram == null)
                    record.BvrDurationHistogram = new DurationHistogram
                    {
                        CalcRate = true,
                        AutoBinSize = true,
                        UsesResistiveBlockades = true
                    };
                if (record.EventRecord.DeData == null || record.EventRecord.DeData.Count <= 0)
                {
                    record.BvrDurationHistogram.Clear();
                    return;
                }



                var durationHistogram = record.BvrDurationHistogram;
                var ee = record.EventRecord;

                durationHistogram.Clear();
                foreach (var blockade in ee.DeData)
                {
                    if (blockade.BlockadeIncludeInAnalysis)
                    {
                        durationHistogram.Add(blockade);
                    }
                }
                durationHistogram.Calculate();
                durationHistogram.CalculateMoments();
                if (durationHistogram.AutoBinSize)
                {
                    record.EventRecord.DeDurationHistogramBinSize = -1;
                }
                else
                {
                    record.EventRecord.DeDurationHistogramBinSize = durationHistogram.BinSize;
                }
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Reuses the record's size histogram, or creates one with default settings, then picks its
        /// units: size or volume only when calibrated, raw magnitude otherwise. The histogram is
        /// assigned back to the record on both the empty-data path and the normal path, because a
        /// new one exists only in the local variable until then.
        /// </summary>
        private void UpdateSizeHistogram(BlockadeViewerRecord record)
        {
            try
            {
                MagnitudeHistogram magnitudeHistogram = record.BvrSizeHistogram ??
                                                        new MagnitudeHistogram
                                                        {
                                                            CalcRate = true,
                                                            AutoBinSize = true,
                                                            UsesResistiveBlockades = true
                                                        };

                // && binds tighter than ||, so the test means either a plot record whose plot
                // files are all calibrated, or a non-plot record that is itself calibrated. Only
                // then is volume taken from the record's setting, with UseSize left as it was;
                // otherwise size and volume are both turned off.
                if (record.EventRecord.DePlot && (AllPlotFilesCalibrated()) || !record.EventRecord.DePlot && record.EventRecord.DeCalibrated)
                {
                    magnitudeHistogram.UseVolume = record.EventRecord.DeUseVolumeForSize;
                }
                else
                {
                    magnitudeHistogram.UseSize = false;
                    magnitudeHistogram.UseVolume = false;
                }

                // Without a blockade list, the histogram is emptied and attached to the record
                // before returning.
                if (record.EventRecord.DeData == null || record.EventRecord.DeData.Count < 0)
                {
                    if (magnitudeHistogram == null)
                        magnitudeHistogram = new MagnitudeHistogram
                        {
                            CalcRate = true,
                            AutoBinSize = true,
                            UsesResistiveBlockades = true,
                            UseSize = record.EventRecord.DeCalibrated
                        };
                    magnitudeHistogram.Clear();
                    record.BvrSizeHistogram = magnitudeHistogram;
                    return;
                }
                var sizeHistogram = magnitudeHistogram;
                var ee = record.EventRecord;

                // Cleared before the settings checks and the refill, so no earlier blockades
                // remain.
                sizeHistogram.Clear();

                // This runs when the record is uncalibrated or AllPlotFilesCalibrated returns
                // false, and unlike the earlier test it applies to non-plot records too. A
                // histogram still in size units keeps a set bin count and has its bin size cleared
                // to -1; with no bin count, it switches to automatic binning.
                if (!ee.DeCalibrated || !AllPlotFilesCalibrated())
                {
                    if (sizeHistogram.UseSize)
                    {
                        if (sizeHistogram.BinCount > 0) sizeHistogram.BinSize = -1;
                        else sizeHistogram.AutoBinSize = true;
                    }
                    sizeHistogram.UseSize = false;
                }

                // With manual binning, bin size wins over bin count and the unused one is set to
                // -1. BinSize 0.5 with BinCount 20 leaves BinCount at -1; BinSize -1 with BinCount
                // 20 keeps the count; if neither is positive, binning falls back to automatic.
                if (sizeHistogram != null && !sizeHistogram.AutoBinSize)
                {
                    if (sizeHistogram.BinSize > 0) sizeHistogram.BinCount = -1;
                    else if (sizeHistogram.BinCount > 0) sizeHistogram.BinSize = -1;
                    else sizeHistogram.AutoBinSize = true;
                }

                foreach (var blockade in ee.DeData)
                {
                    if (blockade.BlockadeIncludeInAnalysis)
                    {
                        sizeHistogram.Add(blockade);
                    }
                }
                // QMicro is set from the sample's device type on every update, before Calculate.
                sizeHistogram.QMicro = record.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro;
                sizeHistogram.Calculate();
                sizeHistogram.CalculateMoments();
                record.BvrSizeHistogram = sizeHistogram;
                // Same -1-for-automatic convention as the other histogram kinds.
                record.EventRecord.DeSizeHistogramBinSize = sizeHistogram.AutoBinSize ? -1 : sizeHistogram.BinSize;
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Same flow as UpdateDurationHistogram, applied to the FWHM histogram.
        /// </summary>
        private void UpdateFwhmHistogram(BlockadeViewerRecord record)
        {
            try
            {
                if (record.BvrFwhmHistogram == null)
                    record.BvrFwhmHistogram = new FWHMHistogram
                    {
                        CalcRate = true,
                        AutoBinSize = true,
                        UsesResistiveBlockades = true
                    };
                if (record.EventRecord.DeData == null || record.EventRecord.DeData.Count <= 0)
                {
                    record.BvrFwhmHistogram.Clear();
                    return;
                }



                var fwhmHistogram = record.BvrFwhmHistogram;
                var ee = record.EventRecord;

                fwhmHistogram.Clear();
                foreach (var blockade in ee.DeData)
                {
                    if (blockade.BlockadeIncludeInAnalysis)
                    {
                        fwhmHistogram.Add(blockade);
                    }
                }
                fwhmHistogram.Calculate();
                fwhmHistogram.CalculateMoments();

                record.EventRecord.DeFwhmHistogramBinSize = fwhmHistogram.AutoBinSize ? -1 : fwhmHistogram.BinSize;
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Recomputes all four histogram kinds for every record in every group, in the order
        /// charge, duration, size, FWHM. It does not redraw any chart.
        /// </summary>
        private void UpdateHistograms()
        {
            try
            {
                UpdateAllChargeHistograms();
                UpdateAllDurationHistograms();
                UpdateAllSizeHistograms();
                UpdateAllFwhmHistograms();
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Rebuilds each histogram chart whose document exists and is visible, calling its
        /// Initialise method before its Draw method. Hidden or absent documents are skipped, and no
        /// histogram data is recomputed here; that is the job of UpdateHistograms and the Update*
        /// methods.
        /// </summary>
        public void ReDrawHistograms()
        {
            if (_durationHistogramDocument != null && _durationHistogramDocument.Visible)
            {
                InitialiseDurationHistogram();
                DrawDurationHistogram();
            }
            if (_sizeHistogramDocument != null && _sizeHistogramDocument.Visible)
            {
                InitialiseSizeHistogram();
                DrawSizeHistogram();
            }
            if (_fWhmHistogramDocument != null && _fWhmHistogramDocument.Visible)
            {
                InitialiseFwhmHistogram();
                DrawFwhmHistogram();
            }
            if (_chargeHistogramDocument != null && _chargeHistogramDocument.Visible)
            {
                InitialiseChargeHistogram();
                DrawChargeHistogram();
            }
        }

        private void GenerateCombinedHistogram(AnalysisGroup1_2 group)
        {
        }

        /// <summary>
        /// A left click on the mean duration rate plot opens an editor for whatever was hit. A
        /// legend entry opens the series style and label editor, while the primary X or Y axis
        /// opens an axis editor.
        /// </summary>
        private void MeanDurationRatePlotMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // A signed group returns before the hit test, so neither the legend nor the
                    // axes can be edited.
                    if (_targetAnalysisGroup.Signed)
                    {
                        return;
                    }
                    var hitTestResult = _meanDurationRatePlot.HitTest(e.X, e.Y);
                    if (hitTestResult.LegendDataItem != null)
                    {
                        // The hit object index is a chart series index; the record is found
                        // through DataStyleIndex rather than by using the series index directly.
                        var iSeries = hitTestResult.ObjectIndex;
                        var iRecord = DataStyleIndex(iSeries);

                        // The dialog edits the chart series and the record's DataStyle. ShowDialog
                        // blocks until it closes, so SeriesLabel and ApplyAttributesToAll below
                        // reflect the user's choices.
                        var d = new ChartLegendEditor(_meanDurationRatePlot, (NSeries)_meanDurationRatePlot.Charts[0].Series[iSeries],
                            _targetAnalysisGroup.Data[iRecord].DataStyle);
                        d.ShowDialog();

                        // A changed label is written to the event record and marks both the record
                        // and the group as modified.
                        if (_targetAnalysisGroup.Data[iRecord].EventRecord.DeLabel != d.SeriesLabel)
                        {
                            _targetAnalysisGroup.Data[iRecord].EventRecord.DeLabel = d.SeriesLabel;
                            if (!_targetAnalysisGroup.Signed)
                            {
                                _targetAnalysisGroup.Data[iRecord].EventRecord.DeModified = true;
                                _targetAnalysisGroup.ContainsModifiedData = true;
                            }
                        }

                        // Apply-to-all acts only when the chart has more than one series. It
                        // copies border, drop line, text, translucency and marker settings from
                        // the edited record to every other record, then rebuilds each colour with
                        // the copied translucency as alpha: Translucency 128 on an opaque red
                        // gives red at alpha 128, keeping each record's own RGB.
                        if (d.ApplyAttributesToAll && _meanDurationRatePlot.Charts[0].Series.Count > 1)
                        {
                            var i = 0;
                            foreach (var record in _targetAnalysisGroup.Data)
                            {
                                // The counter is compared before it increments, so the record
                                // skipped is the one at position iRecord, the one just edited.
                                if (i++ == iRecord) continue;
                                record.DataStyle.BorderThickness = _targetAnalysisGroup.Data[iRecord].DataStyle.BorderThickness;
                                record.DataStyle.DropLines = _targetAnalysisGroup.Data[iRecord].DataStyle.DropLines;
                                record.DataStyle.TextStyle = _targetAnalysisGroup.Data[iRecord].DataStyle.TextStyle;
                                record.DataStyle.Translucency = _targetAnalysisGroup.Data[iRecord].DataStyle.Translucency;
                                record.DataStyle.MarkerShape = _targetAnalysisGroup.Data[iRecord].DataStyle.MarkerShape;
                                record.DataStyle.MarkerSize = _targetAnalysisGroup.Data[iRecord].DataStyle.MarkerSize;
                                record.DataStyle.MarkerBorderSize = _targetAnalysisGroup.Data[iRecord].DataStyle.MarkerBorderSize;
                                record.DataStyle.Colour = Color.FromArgb(record.DataStyle.Translucency, record.DataStyle.Colour);
                            }
                        }

                        // Charts and tree are refreshed after every legend edit, whether or not
                        // anything changed.
                        UpdateGraphs();
                        RenderTree(true);
                    }
                    else
                    {
                        if (hitTestResult.Axis != null)
                        {
                            // Axes are matched by their name strings, so only the primary X and Y
                            // axes open an editor. The same editor type serves both, given the
                            // matching axis and the matching section of the plot style.
                            if (hitTestResult.Axis.Name == "Standard Axis - PrimaryX")
                            {
                                var editor = new XAxisEditor(_meanDurationRatePlot,
                                    _meanDurationRatePlot.Charts[0].Axis(StandardAxis.PrimaryX), MeanDurationPlotStyle.XAxis);
                                editor.ShowDialog();
                            }

                            if (hitTestResult.Axis.Name == "Standard Axis - PrimaryY")
                            {
                                var editor = new XAxisEditor(_meanDurationRatePlot,
                                    _meanDurationRatePlot.Charts[0].Axis(StandardAxis.PrimaryY), MeanDurationPlotStyle.YAxis);
                                editor.ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Mirrors MeanDurationRatePlotMouseDown; the two bodies differ only in using the mean size
        /// rate plot and MeanSizePlotStyle.
        /// </summary>
        private void MeanSizeRatePlotMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button == MouseButtons.Left)
                {
                    // As in the duration handler, a signed group cannot edit legend or axes.
                    if (_targetAnalysisGroup.Signed)
                    {
                        return;
                    }
                    var hitTestResult = _meanSizeRatePlot.HitTest(e.X, e.Y);
                    if (hitTestResult.LegendDataItem != null)
                    {
                        var iSeries = hitTestResult.ObjectIndex;
                        // Series index is mapped to a record index through DataStyleIndex before
                        // the record's style is handed to the editor.
                        var iRecord = DataStyleIndex(iSeries);

                        var d = new ChartLegendEditor(_meanSizeRatePlot, (NSeries)_meanSizeRatePlot.Charts[0].Series[iSeries],
                            _targetAnalysisGroup.Data[iRecord].DataStyle);
                        d.ShowDialog();

                        // A changed label updates the event record and flags the record and group
                        // as modified.
                        if (_targetAnalysisGroup.Data[iRecord].EventRecord.DeLabel != d.SeriesLabel)
                        {
                            _targetAnalysisGroup.Data[iRecord].EventRecord.DeLabel = d.SeriesLabel;
                            if (!_targetAnalysisGroup.Signed)
                            {
                                _targetAnalysisGroup.Data[iRecord].EventRecord.DeModified = true;
                                _targetAnalysisGroup.ContainsModifiedData = true;
                            }
                        }

                        // Same apply-to-all copy as the duration handler: every record except the
                        // edited one takes its style settings and a colour rebuilt with the shared
                        // translucency as alpha.
                        if (d.ApplyAttributesToAll && _meanSizeRatePlot.Charts[0].Series.Count > 1)
                        {
                            var i = 0;
                            foreach (var record in _targetAnalysisGroup.Data)
                            {
                                if (i++ == iRecord) continue;
                                record.DataStyle.BorderThickness = _targetAnalysisGroup.Data[iRecord].DataStyle.BorderThickness;
                                record.DataStyle.DropLines = _targetAnalysisGroup.Data[iRecord].DataStyle.DropLines;
                                record.DataStyle.TextStyle = _targetAnalysisGroup.Data[iRecord].DataStyle.TextStyle;
                                record.DataStyle.Translucency = _targetAnalysisGroup.Data[iRecord].DataStyle.Translucency;
                                record.DataStyle.MarkerShape = _targetAnalysisGroup.Data[iRecord].DataStyle.MarkerShape;
                                record.DataStyle.MarkerSize = _targetAnalysisGroup.Data[iRecord].DataStyle.MarkerSize;
                                record.DataStyle.MarkerBorderSize = _targetAnalysisGroup.Data[iRecord].DataStyle.MarkerBorderSize;
                                record.DataStyle.Colour = Color.FromArgb(record.DataStyle.Translucency, record.DataStyle.Colour);
                            }
                        }

                        // Charts and tree are refreshed after the legend edit closes.
                        UpdateGraphs();
                        RenderTree(true);

                    }
                    else
                    {
                        if (hitTestResult.Axis != null)
                        {
                            // Axis editors are chosen by the axis name string, and each gets the
                            // matching MeanSizePlotStyle section.
                            if (hitTestResult.Axis.Name == "Standard Axis - PrimaryX")
                            {
                                var editor = new XAxisEditor(_meanSizeRatePlot,
                                    _meanSizeRatePlot.Charts[0].Axis(StandardAxis.PrimaryX), MeanSizePlotStyle.XAxis);
                                editor.ShowDialog();
                            }

                            if (hitTestResult.Axis.Name == "Standard Axis - PrimaryY")
                            {
                                var editor = new XAxisEditor(_meanSizeRatePlot, _meanSizeRatePlot.Charts[0].Axis(StandardAxis.PrimaryY), MeanSizePlotStyle.YAxis);
                                editor.ShowDialog();
                            }
                        }
                    }
                }
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }
    }
}
