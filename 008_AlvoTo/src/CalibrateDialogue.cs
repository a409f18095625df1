/*
 * Computes calibration results for blockade records in this dialogue's three calibration modes,
 * and handles the grid clicks that enable them. The multi-pressure path first pairs ticked sample
 * rows with calibration files of matching pressure through ConstructMultiPressureDataSet. It then
 * rescales each sample's blockade sizes from its pair's histogram mean and derives one
 * concentration from frequency-versus-pressure regressions of the calibration and sample sets. The
 * spike path fits size and concentration factors from ticked spiked samples by least squares and
 * writes them back to each record. The charge path uses the ZetaAnalysis created in SetupChargeTab
 * and passes it the membrane and particle zeta inputs and the ticked sample rows. Both size paths
 * reuse and clear the shared _sizeHistogram, and each sets IsMultiPressureResult and IsSpikeResult
 * to record which kind of result was produced.
 */
using System;
using System.Windows.Forms;
using SmartAssembly.ReportUsage;
using DevComponents.DotNetBar;
using SyvoVik;
using SyvoVik.aData;
using SyvoVik.Zeta;
using System.Linq;
using System.Collections.Generic;
using DevComponents.DotNetBar.Controls;
#pragma warning disable CS0612


namespace AlvoTo
{
    public partial class CalibrateDialogue : Office2007Form
    {
        /// <summary>
        /// Runs the multi-pressure calibration in three passes over the pair list. The first pass
        /// computes a size factor for each pair, the second regresses calibration frequency against
        /// pressure, and the third gives every used sample one concentration. An exception inside
        /// the first pass goes to HandleError and the later passes still run. An exception anywhere
        /// else ends the handler through the outer catch.
        /// </summary>
        private void buttonX4_Click(object sender, EventArgs e)
        {
            try
            {
                // When a ticked row has no calibration file at a matching pressure, nothing below
                // runs and the earlier results and flags stay as they were.
                bool isValid = ConstructMultiPressureDataSet();
                if (isValid)
                {
                    IsMultiPressureResult = true;
                    IsSpikeResult = false;
                    if (_sizeCalibrationFactors == null)
                    {
                        _sizeCalibrationFactors = new List<double>();
                    }

                    // Factors are appended in pair order, with NaN for unused pairs and for pairs
                    // whose factor could not be formed.
                    _sizeCalibrationFactors.Clear();
                    Histogram combinedConcentrationFrequency;
                    int first;
                    double pressureBestFitDataVc, sampleCalibrationFigureSampleByPressure;
                    try
                    {
                        IsMultiPressureResult = true;
                        double numerator, denominator;
                        foreach (MultiPressurePair currentPair in _multiPressureCalibrationSet)
                        {
                            if (currentPair.use)
                            {
                                // The sums are reset for each pair, so each factor uses only that
                                // pair's histogram mean m and calibration DeSize d. The factor is
                                // m·d³/m² = d³/m, so d = 2 and m = 4 give 32/16 = 2.
                                numerator = 0;
                                denominator = 0;
                                if (_sizeHistogram == null)
                                {
                                    _sizeHistogram = new MagnitudeHistogram();
                                    _sizeHistogram.AutoBinSize = true;
                                    _sizeHistogram.UsesResistiveBlockades = true;
                                }

                                // The histogram is shared with the spike path and with earlier
                                // pairs, so it is cleared before each pair's blockades are added.
                                _sizeHistogram.Clear();
                                BlockadeFraction fraction = null;
                                if (currentPair.CalibrationFile.Fractions != null)
                                {
                                    // Only the first ConcentrationSizeFraction counts. Blockades
                                    // for which its filter returns true are skipped below, and
                                    // with no such fraction every blockade is binned.
                                    fraction = (from f1 in currentPair.CalibrationFile.Fractions
                                        where f1.FractionType == BlockadeFractionType.ConcentrationSizeFraction
                                        select f1).FirstOrDefault<BlockadeFraction>();
                                }

                                foreach (var blockade in currentPair.CalibrationFile.EventRecord.DeData)
                                {
                                    if (fraction != null && fraction.FractionFilter.FilterBlockade(blockade)) continue;
                                    // In this mode the histogram bins |magnitude / baseline|. The
                                    // magnitude is swapped in for the Add call and put back
                                    // afterwards, so the calibration record keeps its own values.
                                    // Baselines within TOLERANCE of zero are skipped so they are
                                    // never used as divisors.
                                    if (_usedioveri)
                                    {
                                        double store = blockade.BlockadeMagnitude;

                                        if (Math.Abs(blockade.BlockadeBaseline)< TOLERANCE)
                                        {
                                            continue;
                                        }
                                        blockade.BlockadeMagnitude = Math.Abs(blockade.BlockadeMagnitude /
                                                                              blockade.BlockadeBaseline);
                                        _sizeHistogram.Add(blockade);


                                        blockade.BlockadeMagnitude = store;
                                    }
                                    else
                                    {
                                        _sizeHistogram.Add(blockade);
                                    }
                                }

                                _sizeHistogram.Calculate();
                                double mean = _sizeHistogram.Mean;
                                numerator += mean *
                                             Math.Pow(currentPair.CalibrationFile.EventRecord.DeSize, 3);
                                denominator += mean * mean;

                                // If the mean is zero, the double division gives 0/0 = NaN, which
                                // the check below treats as no factor for this pair.
                                double calibrationFactor = double.NaN;
                                try
                                {
                                    calibrationFactor = numerator / denominator;
                                }
                                catch
                                {
                                    calibrationFactor = double.NaN;
                                }

                                _sizeCalibrationFactors.Add(calibrationFactor);
                                // A valid factor is applied to every sample blockade. With a
                                // magnitude (or ratio) of 2 and a factor of 4, vol = 8, so
                                // BlockadeSize = ∛8 = 2, and BlockadeVolume = 4π(vol / divisor)/3.
                                if (!double.IsNaN(calibrationFactor))
                                {
                                    foreach (Blockade blockade in currentPair.SampleFile.EventRecord.DeData)
                                    {
                                        // This check applies whichever mode is set, so a sample
                                        // blockade with a near-zero baseline keeps its earlier
                                        // volume and size.
                                        if (Math.Abs(blockade.BlockadeBaseline) < TOLERANCE)
                                        {
                                            continue;
                                        }

                                        double vol;
                                        if (_usedioveri)
                                        {
                                            vol = Math.Abs(blockade.BlockadeMagnitude / blockade.BlockadeBaseline) *
                                                  calibrationFactor;
                                        }
                                        else
                                        {
                                            vol = blockade.BlockadeMagnitude * calibrationFactor;
                                        }

                                        // The same divisor is used here for every device type,
                                        // whereas the spike path chooses it by DeviceType.
                                        double sensorMeanMag = 8000000000;
                                        blockade.BlockadeVolume = (4 * (vol / sensorMeanMag) * 3.141592653) / 3.0;
                                        blockade.BlockadeSize = Math.Pow(vol, 1.0 / 3.0);
                                    }

                                    // After the sizes change, the record is marked calibrated and
                                    // modified. Every sample fraction and the record statistics
                                    // are then recomputed, and the later passes read
                                    // BsBlockadeFrequency from them.
                                    currentPair.SampleFile.EventRecord.DeSizeCalibrationFactor = calibrationFactor;
                                    currentPair.SampleFile.EventRecord.DeCalibrated = true;
                                    currentPair.SampleFile.EventRecord.DeModified = true;
                                    if (currentPair.SampleFile.Fractions != null)
                                    {
                                        foreach (BlockadeFraction fraction1 in currentPair.SampleFile.Fractions)
                                        {
                                            fraction1.Update(currentPair.SampleFile, true);
                                        }
                                    }

                                    currentPair.SampleFile.EventRecord.DeStatistics.UpdateStats(
                                        currentPair.SampleFile,
                                        null, true, true);
                                }
                            }
                            else
                            {
                                _sizeCalibrationFactors.Add(double.NaN);
                            }
                        }
                    }
                    catch (Exception x)
                    {
                        HandleError("", x, false);
                    }

                    // Second pass: for each used pair, it takes the calibration frequency from the
                    // first ConcentrationSizeFraction that has Stats, refreshing them first.
                    // Otherwise it falls back to the record's own statistics. A (pressure,
                    // frequency) point is added only when the frequency is not NaN.
                    combinedConcentrationFrequency = new Histogram();
                    foreach (MultiPressurePair pair in _multiPressureCalibrationSet)
                    {
                        if (pair.use)
                        {
                            bool statsCalculated = false;
                            double freq = double.NaN;
                            if (pair.CalibrationFile.Fractions != null)
                            {
                                foreach (BlockadeFraction fraction in pair.CalibrationFile.Fractions.Where(fraction =>
                                    fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction))
                                {
                                    if (fraction == null || fraction.Stats == null) continue;
                                    fraction.Stats.UpdateStats(pair.CalibrationFile, fraction, false, true);
                                    freq = fraction.Stats.BsBlockadeFrequency;
                                    statsCalculated = true;
                                    break;
                                }
                            }

                            if (!statsCalculated)
                            {
                                freq = pair.CalibrationFile.EventRecord.DeStatistics.BsBlockadeFrequency;
                            }

                            if (!double.IsNaN(freq))
                            {
                                combinedConcentrationFrequency.Add(pair.CalibrationFile.EventRecord.DePressure,
                                    freq);
                            }
                        }
                    }

                    // Only the Y value of the calibration fit is kept. The same histogram is then
                    // cleared and reused for the sample points.
                    pressureBestFitDataVc = combinedConcentrationFrequency.RegressData(true).Y;
                    combinedConcentrationFrequency.Clear();
                    // The sample pass reads the fraction Stats as they stand, without calling
                    // UpdateStats as the calibration pass does.
                    foreach (MultiPressurePair pair in _multiPressureCalibrationSet)
                    {
                        if (pair.use)
                        {
                            double freq = double.NaN;
                            bool statsCalculated = false;
                            if (pair.SampleFile.Fractions != null)
                            {
                                foreach (BlockadeFraction fraction in pair.SampleFile.Fractions.Where(fraction =>
                                    fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction))
                                {
                                    if (fraction == null || fraction.Stats == null) continue;
                                    freq = fraction.Stats.BsBlockadeFrequency;
                                    statsCalculated = true;
                                    break;
                                }
                            }

                            if (!statsCalculated)
                            {
                                freq = pair.SampleFile.EventRecord.DeStatistics.BsBlockadeFrequency;
                            }

                            if (!double.IsNaN(freq))
                            {
                                combinedConcentrationFrequency.Add(pair.SampleFile.EventRecord.DePressure,
                                    freq);
                            }
                        }
                    }

                    sampleCalibrationFigureSampleByPressure = combinedConcentrationFrequency.RegressData(true).Y;
                    // The first used pair's calibration record supplies the reference
                    // concentration and dilution for every sample.
                    first = -1;
                    for (int i = 0; i < _multiPressureCalibrationSet.Count; i++)
                    {
                        if (_multiPressureCalibrationSet[i].use)
                        {
                            first = i;
                            break;
                        }
                    }

                    double conFactor;
                    if (first >= 0 && first < _multiPressureCalibrationSet.Count)
                    {
                        // conFactor = DeRawConcentration / DeDilution × (sample fit / calibration
                        // fit), evaluated left to right. Raw 1000, dilution 10, sample fit 50 and
                        // calibration fit 100 give 100 × 0.5 = 50.
                        conFactor = _multiPressureCalibrationSet[first].CalibrationFile.EventRecord.DeRawConcentration /
                                    _multiPressureCalibrationSet[first].CalibrationFile.EventRecord.DeDilution *
                                    (sampleCalibrationFigureSampleByPressure / pressureBestFitDataVc);
                    }
                    else
                    {
                        // With no used pair there is no reference, so the NaN stops every sample
                        // from receiving a concentration below.
                        conFactor = double.NaN;
                    }


                    if (_concentrationCalibrationFactors == null)
                    {
                        _concentrationCalibrationFactors = new List<double>();
                    }

                    // An entry is appended only when a used sample with a frequency cannot take
                    // conFactor, and that entry is always NaN.
                    _concentrationCalibrationFactors.Clear();
                    foreach (MultiPressurePair pair in _multiPressureCalibrationSet)
                    {
                        if (pair.use)
                        {
                            double freq = double.NaN;
                            bool statsCalculated = false;
                            if (pair.SampleFile.Fractions != null)
                            {
                                foreach (BlockadeFraction fraction in pair.SampleFile.Fractions.Where(fraction =>
                                    fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction))
                                {
                                    if (fraction == null || fraction.Stats == null) continue;
                                    freq = fraction.Stats.BsBlockadeFrequency;
                                    statsCalculated = true;
                                    break;
                                }
                            }

                            if (!statsCalculated)
                            {
                                freq = pair.SampleFile.EventRecord.DeStatistics.BsBlockadeFrequency;
                            }
                            
                            if (!double.IsNaN(freq))
                            {
                                
                                // Every qualifying sample gets the same DeConcentration, but its
                                // raw value and factor depend on its own dilution and frequency.
                                // With conFactor 50, dilution 4 and frequency 10, raw = 200 and
                                // the factor is 5.
                                if (pair.use && !double.IsNaN(conFactor) && conFactor > 0)
                                {
                                    pair.SampleFile.EventRecord.DeConcentration = conFactor;
                                    pair.SampleFile.EventRecord.DeRawConcentration = conFactor *
                                                                                     pair.SampleFile.EventRecord
                                                                                         .DeDilution;
                                    pair.SampleFile.EventRecord.DeConcentrationCalibrationFactor = conFactor /
                                        freq;
                                    pair.SampleFile.EventRecord.DeCalibrationFiles =
                                        new List<DetectedEventRecord>();
                                    pair.SampleFile.EventRecord.DeCalibrated = true;
                                    pair.SampleFile.EventRecord.DeModified = true;
                                }
                                else
                                {
                                    _concentrationCalibrationFactors.Add(double.NaN);
                                }

                                // This also covers samples that were marked calibrated by the size
                                // pass when conFactor was unusable. Their DeCalibrationFiles list
                                // is rebuilt from all CalibrationFiles records.
                                if (pair.SampleFile.EventRecord.DeCalibrated)
                                {
                                    if (pair.SampleFile.EventRecord.DeCalibrationFiles == null)
                                    {
                                        pair.SampleFile.EventRecord.DeCalibrationFiles =
                                            new List<DetectedEventRecord>();
                                    }

                                    pair.SampleFile.EventRecord.DeCalibrationFiles.Clear();
                                    foreach (BlockadeViewerRecord calFile in CalibrationFiles)
                                    {
                                        pair.SampleFile.EventRecord.DeCalibrationFiles.Add(calFile.EventRecord);
                                    }
                                }
                            }

                        }
                    }

                    // Usage is reported only when the setting is on and the pair list passed
                    // validation.
                    if (Properties.Settings.Default.CollectImprovementData)
                        UsageCounter.ReportUsage(Features.Calibration.ToString());
                }
            }
            catch (Exception x)
            {
                HandleError("", x, false);
            }
        }

        /// <summary>
        /// Closes the dialogue with OK, leaving any results already written to the records.
        /// </summary>
        private void buttonX5_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Closes the dialogue with Cancel.
        /// </summary>
        private void buttonX6_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Runs charge calibration. It copies both zeta inputs to every calibration record and
        /// keeps only the ticked sample rows in both the grid and SampleFiles. It then calls
        /// AnalyseGroup and closes with OK, or with Cancel when no sample is left.
        /// </summary>
        private void buttonX8_Click(object sender, EventArgs e)
        {
            try
            {
                IsChargeAnalysis = true;
                foreach (BlockadeViewerRecord record in _zetaAnalyser.CalibrationSet.CalibrationFiles)
                {
                    record.EventRecord.DeSampleRecord.SrMembraneCharge = (double)nanoporeZetaInput.Value;
                    record.EventRecord.DeSampleRecord.SrParticleCharge = (double)calibrationZetaInput.Value;
                }

                // The kept records are collected before any row is removed, because row indices
                // map directly to positions in SampleFiles.
                List<BlockadeViewerRecord> toConsider = new();
                for (int row = 0; row < chargeSampleGrid.RowCount; row++)
                {
                    if (chargeSampleGrid[0, row].Value is not null && (bool)chargeSampleGrid[0, row].Value)
                    {
                        // If _zetaAnalyser or SampleFiles is null, the lifted comparison is false
                        // and the row is not added.
                        if (row < _zetaAnalyser?.SampleFiles?.Count)
                        {
                            toConsider.Add(_zetaAnalyser.SampleFiles[row]);
                        }
                    }
                }

                // Grid rows that are not kept are removed so the rows stay aligned with the
                // shortened SampleFiles list.
                for (int row = chargeSampleGrid.RowCount - 1; row >= 0; row--)
                {
                    bool ticked = chargeSampleGrid[0, row].Value is not null && (bool)chargeSampleGrid[0, row].Value;
                    if (!chargeSampleGrid.Rows[row].IsNewRow && !(ticked && row < _zetaAnalyser?.SampleFiles?.Count))
                    {
                        chargeSampleGrid.Rows.RemoveAt(row);
                    }
                }

                // The list is refilled in grid order, so the sample order the analysis sees
                // matches the remaining rows.
                _zetaAnalyser?.SampleFiles?.Clear();
                foreach (var file in toConsider)
                {
                    _zetaAnalyser.SampleFiles?.Add(file);
                }

                if (_zetaAnalyser.SampleFiles?.Count > 0)
                {
                    _zetaAnalyser.AnalyseGroup();
                    bool showResults = false;
                    foreach (CalibrationResult calibrationResult in _zetaAnalyser.CalibrationResults)
                    {
                        // The result dialog is shown if any result has HighVar above zero or fewer
                        // successes than particles. Either way the dialogue then closes with OK.
                        if (calibrationResult.HighVar > 0 || calibrationResult.Success < calibrationResult.ParticleCount)
                        {
                            showResults = true;
                        }
                    }

                    if (showResults)
                    {
                        ShowResultDialog(_zetaAnalyser.CalibrationResults);
                    }


                    DialogResult = DialogResult.OK;
                }
                else
                {
                    DialogResult = DialogResult.Cancel;
                }
            }
            catch (ZetaError zetaError)
            {
                // ZetaError cases are told apart by comparing the message text with known
                // constants. A ZetaError with any other message shows nothing.
                if (zetaError.Message == ZetaSampleFile.NoDurationMessage)
                {
                    MessageBox.Show(
                        "The data are missing Charge Duration results; please re-process your data with the \"Output Charge Duration Data\" option selected",
                        "Charge Calibration Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (zetaError.Message == ZetaAnalysis.InvalidNumberOfCalibrationFiles)
                {
                    MessageBox.Show("There is not a valid Zeta calibration Set", "Charge Calibration Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else if (zetaError.Message == ZetaAnalysis.NoValidSampleFiles)
                {
                    MessageBox.Show("There are no valid samples for Zeta calibration", "Charge Calibration Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception x)
            {
                HandleError("", x, false);
            }
        }

        /// <summary>
        /// A click in the tick column repopulates the calibration grid, with every row ticked
        /// again, when exactly four files are ticked. Any other count disables the charge button.
        /// </summary>
        private void chargeCalGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0 && e.RowIndex >= 0)
                {
                    if (SelectedChargeCalibrationFileCount() == 4)
                    {
                        PopulateChargeCalFiles(_zetaAnalyser);
                    }
                    else
                    {
                        buttonX8.Enabled = false;
                    }
                }
            }
            catch (Exception x)
            {
                HandleError("", x, false);
            }
        }

        /// <summary>
        /// The check box has the opposite sense: ticking it turns off the OLS fit in
        /// spikeOkButton_Click and selects the histogram fit.
        /// </summary>
        private void checkBoxItem1_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            this.UseOls = !this.checkBoxItem1.Checked;
        }

        /// <summary>
        /// When set, the spike histogram fit uses the histogram Mode instead of its Mean.
        /// </summary>
        private void checkBoxItem2_CheckedChanged(object sender, CheckBoxChangeEventArgs e)
        {
            this._regressOnMode = this.checkBoxItem2.Checked;
        }

        /// <summary>
        /// Rebuilds _multiPressureCalibrationSet with grid row i paired to calSamples[i]; rows past
        /// calSamples.Count add nothing. Unticked rows add pairs with use = false, which keeps each
        /// pair's index equal to its row. A ticked row takes the first selected calibration file
        /// whose pressure is within 0.01 of the sample's, so 1.005 matches 1.0 but 1.02 does not.
        /// The first ticked row without a match returns false and stops, and that pair is not
        /// added.
        /// </summary>
        bool ConstructMultiPressureDataSet()
        {
            bool result = true;
            _multiPressureCalibrationSet = new List<MultiPressurePair>();
            int sampleRow = 0;
            foreach (DataGridViewRow row in MultiPressureSampleDataGrid.Rows)
            {
                if (sampleRow < calSamples.Count)
                {
                    MultiPressurePair newPair = new MultiPressurePair();
                    if (row.Cells[0].Value != null && (bool)row.Cells[0].Value)
                    {
                        newPair.use = true;
                        BlockadeViewerRecord sampleFile = calSamples[sampleRow];
                        newPair.SampleFile = sampleFile;

                        foreach (TCalibrationFile calFile in _selectedMultiPointCalFiles)
                        {
                            if (calFile.Selected &&
                                Math.Abs(calFile.CalFile.EventRecord.DePressure -
                                         sampleFile.EventRecord.DePressure) <= 0.01)
                            {
                                newPair.CalibrationFile = calFile.CalFile;
                                break;
                            }
                        }

                        if (newPair.CalibrationFile == null)
                        {
                            result = false;
                            break;
                        }
                    }
                    else
                    {
                        newPair.use = false;
                    }

                    _multiPressureCalibrationSet.Add(newPair);
                }

                sampleRow++;
            }

            return result;
        }

        /// <summary>
        /// Toggles the clicked tick by hand and calls EndEdit to commit it to the cell before
        /// SetOkButtonStatus reads the grid. A null cell value makes the cast throw, which goes to
        /// HandleError.
        /// </summary>
        private void dataGridViewX3_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0 && e.RowIndex >= 0)
                {
                    var store = (bool)dataGridViewX3[e.ColumnIndex, e.RowIndex].Value;
                    if (store)
                    {
                        store = false;
                    }
                    else
                    {
                        store = true;
                    }

                    dataGridViewX3[e.ColumnIndex, e.RowIndex].Value = store;

                    dataGridViewX3.EndEdit();

                    SetOkButtonStatus();
                }
            }
            catch (Exception x)
            {
                HandleError("", x, false);
            }
        }

        /// <summary>
        /// Toggles a multi-point calibration tick. Turning a tick on is refused when
        /// ValidMultiPointCalibrationAddition rejects the file. The chained assignment writes the
        /// same value to the cell and to the matching _selectedMultiPointCalFiles entry, indexed by
        /// row.
        /// </summary>
        private void dataGridViewX4_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0 && e.RowIndex >= 0)
                {
                    var store = (bool)dataGridViewX4[e.ColumnIndex, e.RowIndex].Value;
                    if (store)
                    {
                        store = false;
                    }
                    else
                    {
                        store = true;
                    }

                    if (store)
                    {
                        if (!ValidMultiPointCalibrationAddition(_selectedMultiPointCalFiles[e.RowIndex]))
                        {
                            store = false;
                        }
                    }

                    dataGridViewX4[e.ColumnIndex, e.RowIndex].Value =
                        _selectedMultiPointCalFiles[e.RowIndex].Selected = store;

                    dataGridViewX4.EndEdit();
                    // This handler enables buttonX4 when the two counts match, but never disables
                    // it.
                    if (SelectedMultiPointFileCount() == SelectedCalibrationFileCount())
                    {
                        buttonX4.Enabled = true;
                    }
                }
            }
            catch (Exception x)
            {
                HandleError("", x, false);
            }
        }

        private void electrolyteComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Indices 0 to 3 set a fixed nanopore zeta value and lock the input. SetupChargeTab
            // maps the same four values back to these indices.
            switch (electrolyteComboBox.SelectedIndex)
            {
                case 0:
                    nanoporeZetaInput.Value = -11;
                    nanoporeZetaInput.Enabled = false;
                    break;
                case 1:
                    nanoporeZetaInput.Value = -16;
                    nanoporeZetaInput.Enabled = false;
                    break;
                case 2:
                    nanoporeZetaInput.Value = -12;
                    nanoporeZetaInput.Enabled = false;
                    break;
                case 3:
                    nanoporeZetaInput.Value = -28;
                    nanoporeZetaInput.Enabled = false;
                    break;
                default:

                    // For any other index, the input takes the first calibration record's membrane
                    // charge, truncated to int, or 0 when no analyser exists. The input is then
                    // unlocked for editing.
                    if (_zetaAnalyser is not null)
                    {
                        nanoporeZetaInput.Value = (int)_zetaAnalyser.CalibrationSet.CalibrationFiles[0].EventRecord
                            .DeSampleRecord
                            .SrMembraneCharge;
                    }
                    else
                    {
                        nanoporeZetaInput.Value = 0;
                    }

                    nanoporeZetaInput.Enabled = true;
                    break;
            }

            // The particle zeta is refreshed after every change of electrolyte.
            UpdateParticleZeta();
        }

        private void labelX31_Click(object sender, EventArgs e)
        {
        }

        private void labelX39_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Clears the grid and re-adds every calibration file of the analyser with its tick set.
        /// </summary>
        private void PopulateChargeCalFiles(ZetaAnalysis analyser)
        {
            chargeCalGrid.Rows.Clear();
            foreach (BlockadeViewerRecord brv in analyser.CalibrationSet.CalibrationFiles)
            {
                AddToChargeCalGrid(brv, true);
            }
        }

        /// <summary>
        /// Rebuilds the sample grid with only the record equal to clickedRecord under == ticked.
        /// </summary>
        private void PopulateChargeSampleFiles(ZetaAnalysis analyser, BlockadeViewerRecord clickedRecord)
        {
            chargeSampleGrid.Rows.Clear();
            foreach (BlockadeViewerRecord brv in analyser.SampleFiles)
            {
                bool clicked = brv == clickedRecord;
                AddToChargeSampleGrid(brv, clicked);
            }
        }

        private void AddToChargeCalGrid(BlockadeViewerRecord record, bool selected)
        {
            chargeCalGrid.Rows.Add(RecordRow(record, selected, true));
        }

        private void AddToChargeSampleGrid(BlockadeViewerRecord record, bool selected)
        {
            chargeSampleGrid.Rows.Add(RecordRow(record, selected, false));
        }

        /// <summary>
        /// Counts the entries whose Selected flag dataGridViewX4_CellClick has set.
        /// </summary>
        private int SelectedCalibrationFileCount()
        {
            int result = 0;
            foreach (TCalibrationFile file in _selectedMultiPointCalFiles)
            {
                if (file.Selected)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Casts each tick cell to bool, so a row whose value is null throws to the calling
        /// handler.
        /// </summary>
        private int SelectedChargeCalibrationFileCount()
        {
            int result = 0;
            foreach (DataGridViewRow row in chargeCalGrid.Rows)
            {
                bool val = (bool)row.Cells[0].Value;
                if (val)
                {
                    result++;
                }
            }

            return result;
        }

        /// <summary>
        /// Enables the spike OK button when at least one tick cell is true. Rows with a null tick
        /// are left out before the cast.
        /// </summary>
        private void SetSpikedOkButtonStatus()
        {
            spikeOkButton.Enabled = (from DataGridViewRow row in spikedSampleGrid.Rows where
                                        row.Cells[0].Value != null select row).Any(row => (bool)row.Cells[0].Value);
        }

        /// <summary>
        /// The charge tab is enabled only when there are exactly four calibration records and the
        /// ZetaAnalysis prepared from the group contains the clicked sample. Any exception during
        /// that setup disables the tab. On success the grids are filled, the charge button is
        /// enabled, and the electrolyte list is set from the first calibration record.
        /// </summary>
        private void SetupChargeTab(List<BlockadeViewerRecord> samples, int clickedSample,
            List<BlockadeViewerRecord> cal, AnalysisGroup group)
        {
            bool valid = true;
            try
            {
                if (cal.Count != 4)
                {
                    valid = false;
                }

                if (cal.Count == 4)
                {
                    _zetaAnalyser = new ZetaAnalysis(group);
                    _zetaAnalyser.PrepareAnalysis();
                    // An out-of-range clickedSample throws here and is caught, which leaves the
                    // tab disabled.
                    if (!_zetaAnalyser.SampleFiles.Contains(samples[clickedSample]))
                    {
                        valid = false;
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                valid = false;
            }


            if (!valid)
            {
                chargeTab.Enabled = false;
                return;
            }

            chargeTab.Enabled = true;
            if (cal.Count == 4)
            {
                PopulateChargeCalFiles(_zetaAnalyser);
                PopulateChargeSampleFiles(_zetaAnalyser, samples[clickedSample]);
                buttonX8.Enabled = true;
            }

            if (_zetaAnalyser?.CalibrationSet is null) return;
            // The membrane charge is truncated to int before matching, and any value without a
            // fixed entry selects index 4. Changing SelectedIndex raises SelectedIndexChanged,
            // which then sets the nanopore input.
            int electrolyteIndex = (int)_zetaAnalyser.CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord
                .SrMembraneCharge;
            switch (electrolyteIndex)
            {
                case -11:
                    electrolyteComboBox.SelectedIndex = 0;
                    break;
                case -16:
                    electrolyteComboBox.SelectedIndex = 1;
                    break;
                case -12:
                    electrolyteComboBox.SelectedIndex = 2;
                    break;
                case -28:
                    electrolyteComboBox.SelectedIndex = 3;
                    break;
                default:
                    electrolyteComboBox.SelectedIndex = 4;
                    break;
            }
        }

        /// <summary>
        /// Builds one message with a fixed explanation followed by each result's Result text on its
        /// own line.
        /// </summary>
        private void ShowResultDialog(List<CalibrationResult> zetaAnalyserCalibrationResults)
        {
            string message =
                "Not all particle were successfully calibrated for charge.  Note: if no particles are successfully calibrated for charge for any given sample then no charge data will be available for that sample.  Unsuccessful calibration results are due to unsuitable calibration data.\n\nResults:\n\n";
            foreach (CalibrationResult result in zetaAnalyserCalibrationResults)
            {
                message += result.Result + "\n";
            }

            MessageBox.Show(message, "Charge Calibration Results", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Re-evaluates the spike OK button after each click in the tick column.
        /// </summary>
        private void spikedSampleGrid_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0 && e.RowIndex >= 0)
                {
                    SetSpikedOkButtonStatus();
                }
            }
            catch (Exception x)
            {
                HandleError("", x, false);
            }
        }

        /// <summary>
        /// Runs spike calibration for each ticked row whose Tag is a record with a CalibrationSpike
        /// fraction. The four sums are declared outside the loop, so each record's factors use the
        /// sums of every record processed so far. With two records, the second record's factor is
        /// fitted to both.
        /// </summary>
        private void spikeOkButton_Click(object sender, EventArgs e)
        {
            try
            {
                IsMultiPressureResult = false;
                IsSpikeResult = true;
                double numerator = 0;
                double denominator = 0;
                double numSize = 0;
                double denoSize = 0;
                foreach (DataGridViewRow row in spikedSampleGrid.Rows)
                {
                    if (row.Cells[0].Value == null || !(bool)row.Cells[0].Value || row.Tag == null ||
                        !(row.Tag is BlockadeViewerRecord record)) continue;
                    if (record.Fractions == null || record.Fractions.Count < 1)
                    {
                        continue;
                    }

                    // Only the first CalibrationSpike fraction is used, and records without one
                    // are skipped.
                    BlockadeFraction fraction = record.Fractions.FirstOrDefault(fraction =>
                        fraction.FractionType == BlockadeFractionType.CalibrationSpike);


                    if (fraction == null)
                    {
                        continue;
                    }

                    // The fraction is refreshed before its Stats frequency is read into the sums.
                    fraction.Update(record, false);
                    // numerator adds C/dilution × f and denominator adds f², so factor =
                    // Σ(C·f/dil) / Σf², a least-squares slope through the origin. With C = 100,
                    // dilution 2 and f = 5, this gives 250/25 = 10.
                    numerator += fraction.CalibrationConcentration * (1.0 / fraction.CalibrationDilution) *
                                 fraction.Stats.BsBlockadeFrequency;
                    denominator += (fraction.Stats.BsBlockadeFrequency * fraction.Stats.BsBlockadeFrequency);

                    if (_sizeHistogram == null)
                    {
                        _sizeHistogram = new MagnitudeHistogram();
                        _sizeHistogram.AutoBinSize = true;
                        _sizeHistogram.UsesResistiveBlockades = true;
                    }

                    _sizeHistogram.Clear();
                    // The OLS path fits every unfiltered blockade against the record's DeSize. The
                    // other path fits one histogram mean or mode against the fraction's
                    // CalibrationMode. Both paths skip blockades with a near-zero baseline when
                    // they compute the ratio.
                    if (this.UseOls)
                    {
                        // DeSize is cubed once per record. Every unfiltered blockade adds mag·d³
                        // and mag², so magnitudes 1 and 3 with d = 2 give (8 + 24) / (1 + 9) =
                        // 3.2.
                        double sphCubed = Math.Pow(record.EventRecord.DeSize, 3);
                        foreach (Blockade blockade in record.EventRecord.DeData)
                        {
                            if (fraction.FractionFilter.FilterBlockade(blockade))
                            {
                                continue;
                            }

                            if (_usedioveri && Math.Abs(blockade.BlockadeBaseline) < TOLERANCE)
                            {
                                continue;
                            }

                            double mag = _usedioveri
                                ? Math.Abs(blockade.BlockadeMagnitude / blockade.BlockadeBaseline)
                                : blockade.BlockadeMagnitude;
                            numSize += (mag * sphCubed);
                            denoSize += mag * mag;
                        }
                    }
                    else
                    {
                        foreach (Blockade blockade in record.EventRecord.DeData)
                        {
                            if (fraction.FractionFilter.FilterBlockade(blockade))
                            {
                                continue;
                            }

                            // As in the multi-pressure path, the ratio is swapped into
                            // BlockadeMagnitude only for the Add call and then restored.
                            if (_usedioveri)
                            {
                                double store = blockade.BlockadeMagnitude;

                                if (Math.Abs(blockade.BlockadeBaseline) < TOLERANCE)
                                {
                                    continue;
                                }

                                blockade.BlockadeMagnitude = Math.Abs(blockade.BlockadeMagnitude /
                                                                      blockade.BlockadeBaseline);
                                _sizeHistogram.Add(blockade);
                                blockade.BlockadeMagnitude = store;
                            }
                            else
                            {
                                _sizeHistogram.Add(blockade);
                            }
                        }

                        _sizeHistogram.Calculate();
                        double mean1 = 0;
                        // One histogram point per record is fitted against the cube of the
                        // fraction's CalibrationMode rather than the record's DeSize.
                        mean1 = _regressOnMode ? _sizeHistogram.Mode : _sizeHistogram.Mean;
                        numSize += mean1 * Math.Pow(fraction.CalibrationMode, 3);
                        denoSize += mean1 * mean1;
                    }

                    double calibrationFactor = double.NaN;
                    // The concentration factor stays NaN unless CalibrationPressureValid allows
                    // it.
                    if (CalibrationPressureValid())
                    {
                        try
                        {
                            calibrationFactor = numerator / denominator;
                        }
                        catch
                        {
                            calibrationFactor = double.NaN;
                        }
                    }

                    double sizeFactor = double.NaN;
                    try
                    {
                        // Empty sums give 0/0 = NaN, which marks the record as not size-calibrated
                        // below.
                        sizeFactor = numSize / denoSize;
                    }
                    catch
                    {
                        sizeFactor = double.NaN;
                    }

                    bool calibrated = false;
                    if (!double.IsNaN(sizeFactor))
                    {
                        // The factor is stored on the record first, and each blockade's volume
                        // below is computed from the stored value.
                        record.EventRecord.DeSizeCalibrationFactor = sizeFactor;
                        foreach (Blockade blockade1 in record.EventRecord.DeData)
                        {
                            if (Math.Abs(blockade1.BlockadeBaseline) < TOLERANCE)
                            {
                                continue;
                            }

                            double vol;
                            if (_usedioveri)
                            {
                                vol = Math.Abs(blockade1.BlockadeMagnitude / blockade1.BlockadeBaseline) *
                                      record.EventRecord.DeSizeCalibrationFactor;
                            }
                            else
                            {
                                vol = blockade1.BlockadeMagnitude * record.EventRecord.DeSizeCalibrationFactor;
                            }

                            // The volume divisor depends on the device type, unlike in the
                            // multi-pressure path.
                            double sensorMeanMag = record.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro
                                ? 8
                                : 8000000000;
                            blockade1.BlockadeVolume = (4 * (vol / sensorMeanMag) * 3.141592653) / 3.0;
                            blockade1.BlockadeSize = Math.Pow(vol, 1.0 / 3.0);
                        }

                        calibrated = true;

                        // After the sizes are rescaled, the record's size histogram is switched to
                        // automatic bin sizing.
                        MagnitudeHistogram histogram = record.BvrSizeHistogram;
                        if (histogram != null && !histogram.AutoBinSize)
                        {
                            histogram.AutoBinSize = true;
                        }
                    }
                    else
                    {
                        record.EventRecord.DeSizeCalibrationFactor = double.NaN;
                    }


                    // Concentration is set only for devices other than Qmicro, and needs a valid
                    // factor and a pressure outside TOLERANCE of zero. For Qmicro records the
                    // concentration fields are left untouched.
                    if (record.EventRecord.DeSampleRecord.DeviceType != DeviceType.Qmicro)
                    {
                        if (!double.IsNaN(calibrationFactor) && Math.Abs(record.EventRecord.DePressure) >
                                                             TOLERANCE)
                        {
                            try
                            {
                                // The first ConcentrationSizeFraction supplies the frequency. If
                                // there is none, the call on stest throws and the catch sets
                                // DeConcentration to NaN.
                                BlockadeFraction stest = null;
                                foreach (BlockadeFraction brFraction in record.Fractions)
                                {
                                    if (brFraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction)
                                    {
                                        stest = brFraction;
                                        break;
                                    }
                                }

                                stest.Update(record, true);
                                record.EventRecord.DeConcentrationCalibrationFactor = calibrationFactor;
                                // Concentration is frequency × factor and the raw value is that ×
                                // dilution, so f = 5, factor 10 and dilution 2 give 50 and 100.
                                record.EventRecord.DeConcentration = stest.Stats.BsBlockadeFrequency *
                                                                     calibrationFactor;
                                record.EventRecord.DeRawConcentration =
                                    record.EventRecord.DeConcentration * record.EventRecord.DeDilution;
                                calibrated = true;
                            }
                            catch
                            {
                                record.EventRecord.DeConcentration = double.NaN;
                            }
                        }
                        else
                        {
                            record.EventRecord.DeConcentrationCalibrationFactor = double.NaN;
                            record.EventRecord.DeConcentration = double.NaN;
                        }
                    }

                    // A record counts as calibrated if either the size or the concentration step
                    // succeeded, and it is marked modified in every case.
                    if (calibrated)
                    {
                        record.EventRecord.DeCalibrated = true;
                    }
                    else
                    {
                        record.EventRecord.DeCalibrated = false;
                    }

                    record.EventRecord.DeModified = true;
                }
            }
            catch (Exception x)
            {
                HandleError("", x, false);
            }
        }

        private void superTabControlPanel2_Click(object sender, EventArgs e)
        {
        }
    }
}
