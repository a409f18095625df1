/*
 * Works out calibration factors from ticked calibration files and applies them to ticked samples
 * in a calibration dialogue that offers single-pressure, multi-pressure, spike and charge modes.
 * The constructor fills each grid from the sample and calibration lists in list order, so a grid's
 * row position is the key back into calSamples or calFiles, and the load handler then resets the
 * ticks. buttonX1_Click reads the ticked calibration rows, fits one size factor and one
 * concentration factor as least-squares slopes through the origin, and writes sizes, volumes,
 * concentrations and calibration flags into each ticked sample record. The caller then reads the
 * results through CalibrationFiles, SizeCalibrationFactor, ConcentrationCalibrationFactor and
 * CalibrateSample, which choose their source by the current mode flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using SyvoVik;
using SyvoVik.aData;
using SyvoVik.Zeta;

namespace AlvoTo
{
    public partial class CalibrateDialogue : Office2007Form
    {
        /// <summary>
        /// Left publicly settable, while the other two mode flags can only be set inside the
        /// dialogue; the single-pressure calculation clears both IsSpikeResult and
        /// IsMultiPressureResult before it runs.
        /// </summary>
        public bool IsSpikeResult { get; set; }
        public bool IsMultiPressureResult { get; private set; }
        public bool IsChargeAnalysis { get; private set; }

        /// <summary>
        /// Opened for the sample at clickedSample of samples, with the group's calibration files.
        /// Each sample grid holds one row per sample in the order of samples, so row i is sample
        /// i; the calibration grid holds one row per calibration file. The check boxes are set
        /// when the dialogue loads.
        /// </summary>
        public CalibrateDialogue(List<BlockadeViewerRecord> samples, int clickedSample, List<BlockadeViewerRecord> cal,
            bool regressOnMode, bool usedioveri, bool qMicro, bool lsRate, AnalysisGroup group)
        {
            InitializeComponent();
            // The click handlers tick and untick these boxes themselves, after their checks; the
            // grid's own check-box edit would turn them a second time.
            Column1.ReadOnly = Use.ReadOnly = true;
            calSamples = samples;
            _clickedSample = clickedSample;
            calFiles = cal;
            _regressOnMode = regressOnMode;
            _usedioveri = usedioveri;
            _qMicro = qMicro;
            _lsRate = lsRate;

            foreach (BlockadeViewerRecord sample in samples)
            {
                // The same record feeds three grids with identical columns, so a sample's row
                // index is the same in every grid.
                singlePressureSampleGrid.Rows.Add(RecordRow(sample, false, false));
                MultiPressureSampleDataGrid.Rows.Add(RecordRow(sample, false, false));
                DataGridViewRow spikedRow = RecordRow(sample, false, false);
                // Only spiked rows carry their record in Tag, so spike code can get the record
                // back from a row without going through calSamples.
                spikedRow.Tag = sample;
                spikedSampleGrid.Rows.Add(spikedRow);
                // dataGridViewX3 rows hold only a tick value, one row per sample, which
                // CalibrateSample reads in charge-analysis mode.
                dataGridViewX3.Rows.Add(false);
            }

            foreach (BlockadeViewerRecord calibrationFile in cal)
            {
                // Calibration rows add size and raw concentration columns after the five shared
                // columns.
                singlePressureCalGrid.Rows.Add(RecordRow(calibrationFile, false, true));
            }

            EnableMultiPressureOption();
            SetupChargeTab(samples, clickedSample, cal, group);
        }

        /// <summary>
        /// A grid row for a record: the check box, sample ID, nanopore, electrolyte, dilution and
        /// pressure, and for a calibration file also its size and raw concentration.
        /// </summary>
        private static DataGridViewRow RecordRow(BlockadeViewerRecord record, bool selected, bool calibrationFile)
        {
            var row = new DataGridViewRow();
            // Column 0 is always the tick box; every reader of these grids takes the tick from
            // Cells[0].
            row.Cells.Add(new DataGridViewCheckBoxCell { Value = selected });
            var values = new List<object>
            {
                record.EventRecord.DeSampleName, record.EventRecord.DeAperture, record.EventRecord.DeElectrolyteId,
                record.EventRecord.DeDilution, record.EventRecord.DePressure
            };
            // Calibration rows end up with eight cells and sample rows with six.
            if (calibrationFile)
            {
                values.Add(record.EventRecord.DeSize);
                values.Add(record.EventRecord.DeRawConcentration);
            }
            foreach (object value in values)
            {
                row.Cells.Add(new DataGridViewTextBoxCell { Value = value });
            }
            return row;
        }

        public List<BlockadeViewerRecord> CalibrationFiles
        {
            get
            {
                var ret = new List<BlockadeViewerRecord>();
                // In multi-pressure mode the list comes from _selectedMultiPointCalFiles entries
                // flagged Selected rather than from any grid.
                if (this.IsMultiPressureResult)
                {
                    ret.AddRange(_selectedMultiPointCalFiles.Where(calibrationFiles => calibrationFiles.Selected)
                        .Select(calibrationFiles => calibrationFiles.CalFile));
                }
                else
                {
                    // pos is the row index, and row i of singlePressureCalGrid was built from
                    // calFiles[i], so a ticked row maps straight to its file; rows past the end of
                    // calFiles add nothing.
                    int pos = 0;
                    foreach (DataGridViewRow row in singlePressureCalGrid.Rows)
                    {
                        if ((bool)row.Cells[0].Value)
                            if (pos < calFiles.Count)
                                ret.Add(calFiles[pos]);
                        pos++;
                    }
                }
                return ret;
            }
        }

        public double SizeCalibrationFactor(int index)
        {
            // Multi-pressure and spike results hold one size factor per sample, looked up by the
            // sample index; an index outside the list gives NaN.
            if (this.IsMultiPressureResult)
            {
                if (index >= 0 && index < _sizeCalibrationFactors.Count) { return _sizeCalibrationFactors[index]; }
            }
            else if (this.IsSpikeResult)
            {
                if (index >= 0 && index < _sizeCalibrationFactors.Count) { return _sizeCalibrationFactors[index]; }
            }
            else
            {
                // Single-pressure calibration stores one shared factor, so any index returns
                // element 0; for example SizeCalibrationFactor(5) returns the same value as
                // SizeCalibrationFactor(0). A null or empty list gives NaN.
                if (_sizeCalibrationFactors != null && _sizeCalibrationFactors.Count > 0) { return _sizeCalibrationFactors[0]; }
            }
            return double.NaN;
        }

        public double ConcentrationCalibrationFactor(int index)
        {
            // Unlike SizeCalibrationFactor there is no spike branch, so spike results take the
            // shared element 0 like the single-pressure case.
            if (this.IsMultiPressureResult)
            {
                if (index >= 0 && index < _concentrationCalibrationFactors.Count) { return _concentrationCalibrationFactors[index]; }
            }
            else
            {
                if (_concentrationCalibrationFactors != null && _concentrationCalibrationFactors.Count > 0) { return _concentrationCalibrationFactors[0]; }
            }
            return double.NaN;
        }

        public bool CalibrateSample(int index)
        {
            if (this.IsMultiPressureResult)
            {
                // The grid is picked by mode: the multi-pressure grid, then the charge grid, then
                // the single-pressure grid; an out-of-range index gives false.
                if (index >= 0 && index < MultiPressureSampleDataGrid.Rows.Count)
                {
                    // Only the multi-pressure grid guards against an unset tick value, treating
                    // null as not ticked.
                    return MultiPressureSampleDataGrid[0, index].Value != null && (bool)MultiPressureSampleDataGrid[0, index].Value;
                }
            }
            else if (this.IsChargeAnalysis)
            {
                if (index >= 0 && index < dataGridViewX3.Rows.Count)
                { return (bool)dataGridViewX3[0, index].Value; }
            }
            else
            {
                if (index >= 0 && index < singlePressureSampleGrid.Rows.Count) { return (bool)singlePressureSampleGrid[0, index].Value; }
            }
            return false;
        }

        private void updateRate(BlockadeViewerRecord detectedEventRecord)
        {
            // The run time is always measured from zero, so any stored start time is overwritten
            // before either run-time path reads it.
            detectedEventRecord.EventRecord.DeStatistics.BsStartTime = 0;
            double runtime = double.NaN;
            if (detectedEventRecord.EventRecord.DeFilters != null)
            {
                // With filters present the run time comes from BlockadeFilter.GetRunTime over the
                // filter settings, otherwise it is just end time minus start time.
                runtime = BlockadeFilter.GetRunTime(detectedEventRecord.EventRecord.DeFilters, detectedEventRecord.EventRecord.DeFilterOn, detectedEventRecord.EventRecord.DeFilterInverted, detectedEventRecord.EventRecord.DeStatistics.BsStartTime, detectedEventRecord.EventRecord.DeStatistics.BsEndTime);
            }
            else
            {
                runtime = (detectedEventRecord.EventRecord.DeStatistics.BsEndTime - detectedEventRecord.EventRecord.DeStatistics.BsStartTime);
            }
            // A zero, negative or NaN run time fails this test (NaN compares false) and gives a
            // NaN frequency, so count/runtime never divides by zero.
            if (runtime > 0)
            {
                // With _lsRate the frequency comes from BlockadeStats.CalculateBlockadeFrequency;
                // otherwise it is count over run time, for example 1200 blockades in 60 s gives 20
                // per second.
                if (_lsRate)
                    detectedEventRecord.EventRecord.DeStatistics.BsBlockadeFrequency = BlockadeStats.CalculateBlockadeFrequency(detectedEventRecord.EventRecord, null);
                else
                    detectedEventRecord.EventRecord.DeStatistics.BsBlockadeFrequency = detectedEventRecord.EventRecord.DeStatistics.BsBlockadeCount / (runtime);
            }
            else
                detectedEventRecord.EventRecord.DeStatistics.BsBlockadeFrequency = double.NaN;
            // RunTime is stored even when it is not positive, so later readers see the value that
            // caused the NaN frequency.
            detectedEventRecord.EventRecord.DeStatistics.RunTime = runtime;
        }

        private void buttonX1_Click(object sender, EventArgs e)
        {
            try
            {
                // Clearing both flags first makes CalibrationFiles, SizeCalibrationFactor and
                // CalibrateSample use the single-pressure (or charge) branches for the rest of
                // this run and afterwards.
                this.IsMultiPressureResult = false;
                this.IsSpikeResult = false;

                int index = 0;
                // sum and sumOfSquares build the concentration slope and sum1 and sumOfSquares1
                // the size slope; each slope is Σxy/Σx², the least-squares fit of y = kx through
                // the origin.
                double sum = 0, sumOfSquares = 0;
                double sum1 = 0, sumOfSquares1 = 0;

                foreach (var calibrationFile in calFiles)
                {
                    // The index is bumped in the same expression that reads the tick, so it moves
                    // on to the next calibration row as calFiles is walked.
                    if (singlePressureCalGrid[0, index].Value != null && (bool)singlePressureCalGrid[0, index++].Value)
                    {
                        double calFileFrequency = double.NaN;
                        bool hasFrequency = false;
                        // The frequency is taken from the first concentration-size fraction that
                        // has stats, after refreshing those stats; a file without one falls back
                        // to its whole-record frequency.
                        if (calibrationFile.Fractions != null)
                        {
                            foreach (var fraction in calibrationFile.Fractions.Where(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction))
                            {
                                if ((fraction != null) && (fraction.Stats != null))
                                {
                                    fraction.Stats.UpdateStats(calibrationFile, fraction, false, true);
                                    calFileFrequency = fraction.Stats.BsBlockadeFrequency;
                                    hasFrequency = true;
                                    break;
                                }
                            }
                        }
                        if (!hasFrequency)
                        {
                            calFileFrequency = calibrationFile.EventRecord.DeStatistics.BsBlockadeFrequency;
                        }

                        // A NaN frequency leaves the concentration sums untouched, but the file
                        // still counts towards the size fit below.
                        if (!double.IsNaN(calFileFrequency))
                        {
                            // The target is the undiluted concentration per unit frequency; for
                            // example raw concentration 1e9 at dilution 10 with frequency 50 adds
                            // 1e8 × 50 = 5e9 to sum and 2500 to sumOfSquares, a slope of 2e6 for
                            // that file alone.
                            sum += calibrationFile.EventRecord.DeRawConcentration * (1 / calibrationFile.EventRecord.DeDilution) * calFileFrequency;
                            // The square term uses calFileFrequency for both factors, so it
                            // matches the frequency used in the sum above.
                            sumOfSquares += calFileFrequency * calFileFrequency;
                        }

                        // One histogram is created lazily and reused; Clear runs before each
                        // calibration file so no file's blockades leak into the next file's mode
                        // or mean.
                        if (_sizeHistogram == null)
                        {
                            _sizeHistogram = new MagnitudeHistogram { AutoBinSize = true, UsesResistiveBlockades = true };
                        }
                        _sizeHistogram.Clear();

                        BlockadeFraction bf = null;
                        if (calibrationFile.Fractions != null)
                        {
                            // The same concentration-size fraction chosen for the frequency is
                            // used here as a blockade filter in the histogram path.
                            bf = calibrationFile.Fractions.FirstOrDefault(fraction =>
                                fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction);
                        }

                        // OLS fits every blockade magnitude against the nominal size cubed, while
                        // the histogram path below adds one point per file from its mode or mean.
                        if (UseOls)
                        {
                            // OLS
                            double size3 = Math.Pow(calibrationFile.EventRecord.DeSize, 3);
                            foreach (var block in calibrationFile.EventRecord.DeData)
                            {
                                // In OLS mode every blockade counts, with no fraction filter; as
                                // in the histogram path below, a near-zero baseline is skipped.
                                if (_usedioveri && Math.Abs(block.BlockadeBaseline) < TOLERANCE)
                                {
                                    continue;
                                }
                                // With _usedioveri the regressor is the magnitude-to-baseline
                                // ratio, made positive with Math.Abs, instead of the raw
                                // magnitude.
                                double value = _usedioveri ? Math.Abs(block.BlockadeMagnitude / block.BlockadeBaseline) : block.BlockadeMagnitude;
                                sum1 += value * size3;
                                sumOfSquares1 += value * value;
                            }
                        }
                        else
                        {
                            foreach (var block in calibrationFile.EventRecord.DeData)
                            {
                                // A blockade goes into the histogram when there is no fraction or
                                // when the fraction's FilterBlockade returns false for it.
                                if ((bf == null) || !bf.FractionFilter.FilterBlockade(block))
                                {
                                    if (_usedioveri)
                                    {
                                        double bm = block.BlockadeMagnitude;
                                        // Baselines under 0.001 in size are dropped here, a fixed
                                        // threshold rather than TOLERANCE as used on the OLS path.
                                        if (Math.Abs(block.BlockadeBaseline) >= 0.001)
                                        {
                                            // The magnitude is swapped for the ratio only while
                                            // the histogram takes the blockade, then put back, so
                                            // the calibration file's own data comes out of this
                                            // loop unchanged.
                                            block.BlockadeMagnitude = Math.Abs(block.BlockadeMagnitude / block.BlockadeBaseline);
                                            _sizeHistogram.Add(block);
                                            block.BlockadeMagnitude = bm;
                                        }
                                    }
                                    else
                                    {
                                        _sizeHistogram.Add(block);
                                    }
                                }
                            }
                            _sizeHistogram.Calculate();
                            // _regressOnMode picks the histogram mode over the mean; for example a
                            // mean of 0.5 with a nominal size of 100 adds 0.5 × 1e6 = 5e5 to sum1
                            // and 0.25 to sumOfSquares1, a size factor of 2e6.
                            double value = _regressOnMode ? _sizeHistogram.Mode : _sizeHistogram.Mean;
                            sum1 += value * Math.Pow(calibrationFile.EventRecord.DeSize, 3);
                            sumOfSquares1 += value * value;
                        }
                    }
                }

                // Both factor lists are emptied on every run; this method adds only the size
                // factor, so the size list holds exactly one value afterwards.
                if (_concentrationCalibrationFactors == null)
                {
                    _concentrationCalibrationFactors = new List<double>();
                }
                else
                {
                    _concentrationCalibrationFactors.Clear();
                }

                if (_sizeCalibrationFactors == null)
                {
                    _sizeCalibrationFactors = new List<double>();
                }
                else
                {
                    _sizeCalibrationFactors.Clear();
                }

                //Calculate new concentration
                double concentrationCalibrationFactor = double.NaN;
                // If any ticked calibration file has near-zero pressure the concentration factor
                // stays NaN and no sample gets a concentration below.
                if (this.CalibrationPressureValid())
                {
                    try
                    {
                        // Double division does not throw, so with no usable files 0/0 gives NaN
                        // here, which the IsNaN checks below treat as no factor.
                        concentrationCalibrationFactor = sum / sumOfSquares;
                    }
                    catch
                    {
                        concentrationCalibrationFactor = double.NaN;
                    }
                }

                double sizeCalibrationFactor = double.NaN;
                try
                {
                    sizeCalibrationFactor = sum1 / sumOfSquares1;
                }
                catch { sizeCalibrationFactor = double.NaN; }
                // Stored at position 0, which is where SizeCalibrationFactor reads it for
                // single-pressure results.
                _sizeCalibrationFactors.Add(sizeCalibrationFactor);

                bool isCalibrated;
                for (int i = 0; i < calSamples.Count; i++)
                {
                    var sampleFile = calSamples[i];

                    // Only records of type Sample that are ticked in the grid for the current mode
                    // are changed; i is both the calSamples index and the grid row.
                    if (sampleFile.EventRecord.DeSampleRecord.SrType != SaveRecordType.Sample ||
                        !this.CalibrateSample(i))
                    {
                        continue;
                    }

                    isCalibrated = false;
                    if (!double.IsNaN(sizeCalibrationFactor))
                    {
                        // Stored on the record first because the blockade loop below reads the
                        // factor back from the record.
                        sampleFile.EventRecord.DeSizeCalibrationFactor = sizeCalibrationFactor;

                        // Calibrating via dioveri uses dioveri-sized blockades
                        foreach (var block in sampleFile.EventRecord.DeData)
                        {
                            // Blockades with a near-zero baseline keep their old volume and size
                            // in both modes, matching the filter used when the factor was fitted.
                            if (Math.Abs(block.BlockadeBaseline) >= 0.001)
                            {
                                double magTimesSF;
                                if (_usedioveri)
                                {
                                    // With _usedioveri the same ratio the fit used is scaled, so
                                    // the factor is applied to the quantity it was fitted on.
                                    magTimesSF = Math.Abs(block.BlockadeMagnitude / block.BlockadeBaseline) * sampleFile.EventRecord.DeSizeCalibrationFactor;
                                }
                                else
                                {
                                    magTimesSF = block.BlockadeMagnitude * sampleFile.EventRecord.DeSizeCalibrationFactor;
                                }

                                // The divisor depends only on the device type of the sample
                                // record.
                                double k = sampleFile.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro ? 8.0 : 8000000000.0;
                                // The volume is 4/3·π times the scaled magnitude over k, the
                                // sphere volume formula with the scaled magnitude divided by k
                                // standing in for r³.
                                block.BlockadeVolume = 4 * (magTimesSF / k) * 3.141592653 / 3;
                                // The size is the cube root of the scaled magnitude; continuing
                                // the example, magnitude 0.5 × factor 2e6 = 1e6, whose cube root
                                // gives a size of 100, the calibration size.
                                block.BlockadeSize = Math.Pow(magTimesSF, 1.0 / 3.0);
                            }

                        }
                        isCalibrated = true;

                        var histogram = sampleFile.BvrSizeHistogram;
                        // The sample's size histogram is switched to auto bin size because the
                        // calibrated sizes can fall on a different scale from before.
                        if ((histogram != null) && !histogram.AutoBinSize)
                        {
                            histogram.AutoBinSize = true;
                        }
                    }
                    else
                    {
                        // A NaN factor also clears any earlier size factor, though blockade sizes
                        // set by an earlier run are left as they are.
                        sampleFile.EventRecord.DeSizeCalibrationFactor = double.NaN;
                    }

                    // With _qMicro the concentration fields are not touched at all, so
                    // isCalibrated then depends only on the size step.
                    if (!_qMicro)
                    {
                        if (!double.IsNaN(concentrationCalibrationFactor))
                        {
                            // A sample recorded at near-zero pressure gets NaN concentration
                            // values instead of a computed one.
                            if ((Math.Abs(sampleFile.EventRecord.DePressure) > TOLERANCE) || this.IsMultiPressureResult)
                            {
                                try
                                {
                                    BlockadeFraction bf = null;
                                    if (sampleFile.Fractions != null)
                                    {
                                        foreach (var fraction in sampleFile.Fractions)
                                        {
                                            if (fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction)
                                            {
                                                bf = fraction;
                                                break;
                                            }
                                        }
                                    }

                                    // Both the fraction and the whole-record stats are refreshed
                                    // before reading frequencies, so the values used match the
                                    // current data and filters.
                                    bf?.Update(sampleFile, true);

                                    sampleFile.UpdateStats(true, false, true);

                                    // The filtered fraction frequency wins over the whole-record
                                    // frequency; for example a frequency of 40 times a factor of
                                    // 2e6 gives a concentration of 8e7, and at dilution 10 a raw
                                    // concentration of 8e8.
                                    if ((bf != null) && (bf.Stats.BsBlockadeFrequency > 0.0))
                                    {
                                        // Stats.BsBlockadeFrequency = calibrated (and filtered) concentration in this context (not events/sec)
                                        sampleFile.EventRecord.DeConcentrationCalibrationFactor = concentrationCalibrationFactor;
                                        sampleFile.EventRecord.DeConcentration = bf.Stats.BsBlockadeFrequency * sampleFile.EventRecord.DeConcentrationCalibrationFactor;
                                        sampleFile.EventRecord.DeRawConcentration = sampleFile.EventRecord.DeConcentration * sampleFile.EventRecord.DeDilution;
                                        isCalibrated = true;
                                    }
                                    else if (sampleFile.EventRecord.DeStatistics.BsBlockadeFrequency > 0.0)
                                    {
                                        sampleFile.EventRecord.DeConcentrationCalibrationFactor = concentrationCalibrationFactor;
                                        sampleFile.EventRecord.DeConcentration = sampleFile.EventRecord.DeStatistics.BsBlockadeFrequency * sampleFile.EventRecord.DeConcentrationCalibrationFactor;
                                        sampleFile.EventRecord.DeRawConcentration = sampleFile.EventRecord.DeConcentration * sampleFile.EventRecord.DeDilution;
                                        isCalibrated = true;
                                    }
                                    else
                                    {
                                        // The factor is still stored when neither frequency is
                                        // positive, but both concentrations become NaN and the
                                        // sample does not count as calibrated from this step.
                                        sampleFile.EventRecord.DeConcentrationCalibrationFactor = concentrationCalibrationFactor;
                                        sampleFile.EventRecord.DeConcentration = sampleFile.EventRecord.DeRawConcentration = double.NaN;
                                    }
                                }
                                catch
                                {
                                    // Any exception while updating stats leaves all three
                                    // concentration fields NaN rather than stopping the loop over
                                    // the other samples.
                                    sampleFile.EventRecord.DeConcentrationCalibrationFactor = sampleFile.EventRecord.DeConcentration = sampleFile.EventRecord.DeRawConcentration = double.NaN;
                                }
                            }
                            else
                            {
                                sampleFile.EventRecord.DeConcentrationCalibrationFactor = sampleFile.EventRecord.DeConcentration = sampleFile.EventRecord.DeRawConcentration = double.NaN;
                            }
                        }
                        else
                        {
                            sampleFile.EventRecord.DeConcentrationCalibrationFactor = sampleFile.EventRecord.DeConcentration = sampleFile.EventRecord.DeRawConcentration = double.NaN;
                        }
                    }

                    // A sample counts as calibrated if either the size step or the concentration
                    // step succeeded.
                    if (isCalibrated)
                    {
                        sampleFile.EventRecord.DeCalibrated = true;
                        // A fresh list replaces any earlier one and is filled from
                        // CalibrationFiles, which in this mode gives the ticked single-pressure
                        // calibration files.
                        sampleFile.EventRecord.DeCalibrationFiles = new List<DetectedEventRecord>();
                        foreach (var calFile in this.CalibrationFiles)
                        {
                            sampleFile.EventRecord.DeCalibrationFiles.Add(calFile.EventRecord);
                        }
                    }
                    else
                    {
                        sampleFile.EventRecord.DeCalibrated = false;
                    }
                    // Every sample that reached this point is marked modified, whether or not
                    // calibration succeeded.
                    sampleFile.EventRecord.DeModified = true;
                }

                // Usage is reported only when the user setting allows collecting improvement data.
                if (Properties.Settings.Default.CollectImprovementData)
                {
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.Calibrate.ToString());
                }
            }
            catch (Exception ex)
            {
                // Records already changed before an exception keep their new values; the error
                // goes to HandleError with an empty message.
                HandleError("", ex, false);
            }
        }

        private bool CalFileValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            // Every check runs, not stopping at the first failure, and the file is valid only if
            // all six pass.
            bool valid = true;

            if (!this.VoltageValid(calFile, sampleFile))
            {
                valid = false;
            }

            if (!this.StretchValid(calFile, sampleFile))
            {
                valid = false;
            }

            if (!this.NanoporeValid(calFile, sampleFile))
            {
                valid = false;
            }

            if (!this.PressureValid(calFile, sampleFile))
            {
                valid = false;
            }

            if (!this.ElectrolyteValid(calFile, sampleFile))
            {
                valid = false;
            }

            if (!this.CurrentValid(calFile, sampleFile))
            {
                valid = false;
            }

            return valid;
        }

        private void CalibrateDialogue_Load(object sender, EventArgs e)
        {
            // The counter is shared by the first two loops and is not reset between them.
            int index = 0;
            // uncheck all sample grids
            foreach (DataGridViewRow row in singlePressureSampleGrid.Rows)
            {
                // A row whose tick cell has no value is given a new check-box cell set to false,
                // so later (bool) casts of these cells do not meet null.
                if (row.Cells[0].Value != null)
                {
                    row.Cells[0].Value = false;
                }
                else
                {
                    row.Cells[0] = new DataGridViewCheckBoxCell();
                    row.Cells[0].Value = false;
                }
                // Only the clicked sample's row is left ticked in the single-pressure grid.
                if (index++ == _clickedSample)
                    row.Cells[0].Value = true;
            }
            foreach (DataGridViewRow row in dataGridViewX3.Rows)
            {
                if (row.Cells[0].Value != null)
                {
                    row.Cells[0].Value = false;
                }
                else
                {
                    row.Cells[0] = new DataGridViewCheckBoxCell();
                    row.Cells[0].Value = false;
                }
                if (index++ == _clickedSample)
                    row.Cells[0].Value = true;
            }
            // Every multi-pressure row starts unticked, with no clicked-sample pre-selection.
            foreach (DataGridViewRow row in MultiPressureSampleDataGrid.Rows)
            {
                if (row.Cells[0].Value != null)
                {
                    row.Cells[0].Value = false;
                }
                else
                {
                    row.Cells[0] = new DataGridViewCheckBoxCell();
                    row.Cells[0].Value = false;
                }
            }


            // uncheck all cal grids
            foreach (DataGridViewRow row in singlePressureCalGrid.Rows)
            {
                if (row.Cells[0].Value != null)
                {
                    row.Cells[0].Value = false;
                }
                else
                {
                    row.Cells[0] = new DataGridViewCheckBoxCell();
                    row.Cells[0].Value = false;
                }
            }

            // With exactly one calibration file, it is ticked in advance if it passes CalFileValid
            // against the clicked sample; with several files the user must choose.
            if ((_clickedSample >= 0) && (_clickedSample < calSamples.Count) && (singlePressureCalGrid.Rows.Count == 1))
            {
                if (CalFileValid(calFiles[0], calSamples[_clickedSample]))
                    singlePressureCalGrid[0, 0].Value = true;
            }
        }

        private bool CalibrationPressureValid()
        {
            bool ret = true;
            int pos = 0;
            foreach (var calFile in calFiles)
            {
                // Unticked or unset rows are ignored, so only ticked calibration files must have a
                // non-zero pressure.
                bool hasValue = singlePressureCalGrid[0, pos].Value != null;
                bool isCal = false;
                if (hasValue)
                {
                    var b = (bool)singlePressureCalGrid[0, pos++].Value;
                    if (b)
                    {
                        isCal = true;
                    }
                }
                // One ticked file with pressure below TOLERANCE makes the whole set invalid for
                // concentration calibration.
                if (isCal && (Math.Abs(calFile.EventRecord.DePressure) < TOLERANCE)) { ret = false; }
            }
            return ret;
        }

        private bool CurrentValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            // Always passes, so current never fails CalFileValid.
            return true;
        }

        #region Station Zeta

        private void UpdateParticleZeta()
        {
            // The preset is chosen by the nominal size of the first calibration file in the zeta
            // analyser's set, then by the electrolyte combo index.
            var size = this._zetaAnalyser.CalibrationSet.CalibrationFiles[0].EventRecord.DeSize;
            if (size > 60 && size < 80)
            {
                // preset namelist values for 70 nm NIST CRM
                switch (this.electrolyteComboBox.SelectedIndex)
                {
                    case 0:
                        // Indexes 0 to 3 set a fixed value and lock the input, while any other
                        // index puts in the file's stored particle charge (0 if none) and lets the
                        // user edit it.
                        this.calibrationZetaInput.Value = -18; //song & corry
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 1:
                        this.calibrationZetaInput.Value = -25; //stellar 
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 2:
                        this.calibrationZetaInput.Value = -18; //midpoint
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 3:
                        this.calibrationZetaInput.Value = -40; // spike values
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    default:
                        this.calibrationZetaInput.Value = (int)(this._zetaAnalyser?.CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord.SrParticleCharge ?? 0);
                        this.calibrationZetaInput.Enabled = true;
                        break;
                }
            }
            else if (size > 90 && size < 125)
            {
                switch (this.electrolyteComboBox.SelectedIndex)
                {
                    case 0:
                        this.calibrationZetaInput.Value = -21; //song & corry
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 1:
                        this.calibrationZetaInput.Value = -26; //stellar 
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 2:
                        this.calibrationZetaInput.Value = -22; //midpoint
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 3:
                        this.calibrationZetaInput.Value = -42; // spike values
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    default:
                        this.calibrationZetaInput.Value = (int)(this._zetaAnalyser?.CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord.SrParticleCharge ?? 0);
                        this.calibrationZetaInput.Enabled = true;
                        break;
                }
            }
            else if (size > 185 && size < 235)
            {
                switch (this.electrolyteComboBox.SelectedIndex)
                {
                    case 0:
                        this.calibrationZetaInput.Value = -20; //song & corry
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 1:
                        this.calibrationZetaInput.Value = -27; //stellar 
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 2:
                        this.calibrationZetaInput.Value = -20; //midpoint
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 3:
                        this.calibrationZetaInput.Value = -45; // spike values
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    default:
                        this.calibrationZetaInput.Value = (int)(this._zetaAnalyser?.CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord.SrParticleCharge ?? 0);
                        this.calibrationZetaInput.Enabled = true;
                        break;
                }
            }
            else if (size > 385 && size < 445)
            {
                switch (this.electrolyteComboBox.SelectedIndex)
                {
                    case 0:
                        this.calibrationZetaInput.Value = -36; //song & corry
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 1:
                        this.calibrationZetaInput.Value = -41; //stellar 
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 2:
                        this.calibrationZetaInput.Value = -37; //midpoint
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 3:
                        this.calibrationZetaInput.Value = -56; // spike values
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    default:
                        this.calibrationZetaInput.Value = (int)(this._zetaAnalyser?.CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord.SrParticleCharge ?? 0);
                        this.calibrationZetaInput.Enabled = true;
                        break;
                }
            }
            else if (size > 485 && size < 545)
            {
                switch (this.electrolyteComboBox.SelectedIndex)
                {
                    case 0:
                        this.calibrationZetaInput.Value = -36; //song & corry
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 1:
                        this.calibrationZetaInput.Value = -41; //stellar 
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 2:
                        this.calibrationZetaInput.Value = -37; //midpoint
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 3:
                        this.calibrationZetaInput.Value = -73; // spike values
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    default:
                        this.calibrationZetaInput.Value = (int)(this._zetaAnalyser?.CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord.SrParticleCharge ?? 0);
                        this.calibrationZetaInput.Enabled = true;
                        break;
                }
            }
            // nominal 950 nm 
            else if (size > 950 && size < 1100)
            {
                switch (this.electrolyteComboBox.SelectedIndex)
                {
                    case 0:
                        this.calibrationZetaInput.Value = -39; //song & corry
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 1:
                        this.calibrationZetaInput.Value = -49; //stellar 
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 2:
                        this.calibrationZetaInput.Value = -39; //midpoint
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 3:
                        this.calibrationZetaInput.Value = -72; // spike values
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    default:
                        this.calibrationZetaInput.Value = (int)(this._zetaAnalyser?.CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord.SrParticleCharge ?? 0);
                        this.calibrationZetaInput.Enabled = true;
                        break;
                }
            }
            // nominal 1500 nm Sigma NIST method
            else if (size > 900 && size < 1900)
            {
                switch (this.electrolyteComboBox.SelectedIndex)
                {
                    case 0:
                        this.calibrationZetaInput.Value = -36; //song & corry
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 1:
                        this.calibrationZetaInput.Value = -49; //stellar 
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 2:
                        this.calibrationZetaInput.Value = -38; //midpoint
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 3:
                        this.calibrationZetaInput.Value = -79; // spike values
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    default:
                        this.calibrationZetaInput.Value = (int)(this._zetaAnalyser?.CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord.SrParticleCharge ?? 0);
                        this.calibrationZetaInput.Enabled = true;
                        break;
                }
            }
            else if (size > 1900 && size < 2100)
            {
                switch (this.electrolyteComboBox.SelectedIndex)
                {
                    case 0:
                        this.calibrationZetaInput.Value = -35; //song & corry
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 1:
                        this.calibrationZetaInput.Value = -45; //stellar 
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 2:
                        this.calibrationZetaInput.Value = -35; //midpoint
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    case 3:
                        this.calibrationZetaInput.Value = -69; // spike values
                        this.calibrationZetaInput.Enabled = false;
                        break;
                    default:
                        this.calibrationZetaInput.Value = (int)(this._zetaAnalyser?.CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord.SrParticleCharge ?? 0);
                        this.calibrationZetaInput.Enabled = true;
                        break;
                }
            }
            // buttonX8 is enabled only when calibration and nanopore zeta differ by at least 2;
            // for example -18 against -19 leaves it disabled.
            this.buttonX8.Enabled = (Math.Abs(this.calibrationZetaInput.Value - this.nanoporeZetaInput.Value) >= 2);
        }

        #endregion

        private bool ValidMultiPointCalibrationAddition(TCalibrationFile calibrationFile)
        {
            // Only entries flagged Selected are compared, so an unselected file at the same
            // pressure does not block the addition.
            foreach (var file in this._selectedMultiPointCalFiles)
            {
                // Pressures within TOLERANCE of each other count as equal, so each selected
                // multi-point file keeps a distinct pressure; for example a second file at the
                // same pressure as a selected one returns false.
                if (file.Selected && (Math.Abs(file.CalFile.EventRecord.DePressure - calibrationFile.CalFile.EventRecord.DePressure) < TOLERANCE))
                {
                    return false;
                }
            }
            return true;
        }
    }
}
