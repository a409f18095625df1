/*
 * Checks the user's choices in the calibration dialogue, where sample recordings are paired with
 * calibration recordings. In single-pressure mode, each of the two grid click handlers toggles a
 * checkbox. Before keeping a new check, it compares the item against the checked items in the
 * other grid using the per-parameter checks; any mismatch shows one combined warning and leaves
 * the box cleared. SetOkButtonStatus then enables OK only when both grids have a check. In
 * multi-pressure mode, EnableMultiPressureOption derives concentrations and shows the tab only if
 * some pair of samples qualifies; each sample click rebuilds the selected samples and the matching
 * calibration files, which drive the calibration grid and its button. Grid row indexes are used
 * directly as indexes into calSamples and calFiles, so rows must stay in list order.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using SyvoVik;
using SmartAssembly.ReportUsage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlvoTo
{
    public partial class CalibrateDialogue : Office2007Form
    {
        /// <summary>
        /// Handles clicks on the sample grid's checkbox column. Unchecking is applied directly.
        /// Checking first tests the clicked sample against every calibration row that is checked
        /// and fails CalFileValid, and collects which parameters differ. The grid row index selects
        /// the sample in calSamples, while a running row counter selects the file in calFiles.
        /// </summary>
        private void dataGridViewX1_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Column 0 holds the checkbox; header clicks arrive with a negative row index and
                // are ignored.
                if (e.ColumnIndex == 0 && e.RowIndex >= 0)
                {
                    bool flag;

                    // The stored value is unboxed straight to bool, so a null cell value throws
                    // and lands in the catch below; the new state is the inverse of the current
                    // one.
                    if ((bool)singlePressureSampleGrid[e.ColumnIndex, e.RowIndex].Value)
                    {
                        flag = false;
                    }
                    else
                    {
                        flag = true;
                    }

                    var num = 0;

                    var voltageFail = false;
                    var nanoporeFail = false;
                    var stretchFail = false;
                    var pressureFail = false;
                    var electrolyteFail = false;
                    var currentFail = false;
                    var fractionFail = false;

                    // Only a request to check is validated; unchecking never runs the parameter
                    // checks.
                    if (flag)
                    {
                        foreach (DataGridViewRow dataGridViewRow in singlePressureCalGrid.Rows)
                        {
                            // Only rows that are checked and fail CalFileValid are analysed. Each
                            // individual check then sets its own flag, so the message can list
                            // every parameter that differs.
                            if (dataGridViewRow.Cells[0].Value != null && (bool)dataGridViewRow.Cells[0].Value &&
                                !CalFileValid(calFiles[num], calSamples[e.RowIndex]))
                            {
                                if (!VoltageValid(calFiles[num], calSamples[e.RowIndex]))
                                {
                                    voltageFail = true;
                                }

                                if (!StretchValid(calFiles[num], calSamples[e.RowIndex]))
                                {
                                    stretchFail = true;
                                }

                                if (!NanoporeValid(calFiles[num], calSamples[e.RowIndex]))
                                {
                                    nanoporeFail = true;
                                }

                                if (!PressureValid(calFiles[num], calSamples[e.RowIndex]))
                                {
                                    pressureFail = true;
                                }

                                if (!ElectrolyteValid(calFiles[num], calSamples[e.RowIndex]))
                                {
                                    electrolyteFail = true;
                                }

                                if (!CurrentValid(calFiles[num], calSamples[e.RowIndex]))
                                {
                                    currentFail = true;
                                }

                                // FractionValid looks only at the sample, so it gives the same
                                // answer for every failing calibration row.
                                if (!FractionValid(calSamples[e.RowIndex]))
                                {
                                    fractionFail = true;
                                }
                            }

                            // num follows the calibration row position and so matches calFiles
                            // order; checked makes an overflow throw instead of wrapping.
                            num = checked(num + 1);
                        }

                        // Because & binds tighter than ||, the voltage flag only counts when
                        // _qMicro is false, while every other flag counts in either mode.
                        if (!_qMicro & voltageFail || stretchFail || nanoporeFail || pressureFail || electrolyteFail ||
                                       currentFail || fractionFail)
                        {
                            MessageBoxEx.Show(
                                MessageString(voltageFail, stretchFail, nanoporeFail, pressureFail, electrolyteFail,
                                    currentFail, fractionFail),
                                "Invalid Calibration File", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            // A rejected check is written back below as unchecked.
                            flag = false;
                        }
                    }

                    // Writing the value and calling EndEdit commits the toggle, so
                    // SetOkButtonStatus reads the new state of the grid.
                    singlePressureSampleGrid[e.ColumnIndex, e.RowIndex].Value = flag;
                    singlePressureSampleGrid.EndEdit();
                    SetOkButtonStatus();
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed cast or an index past the end of calFiles or
                // calSamples, is reported without ending the application.
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Does the same job as the sample-grid handler, but for the calibration grid: checking a
        /// calibration row tests it against every checked sample. Unlike the sample handler, each
        /// checked sample is compared with no CalFileValid pre-filter.
        /// </summary>
        private void DataGridViewX2CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0 && e.RowIndex >= 0)
                {
                    bool flag;

                    if ((bool)singlePressureCalGrid[e.ColumnIndex, e.RowIndex].Value)
                    {
                        flag = false;
                    }
                    else
                    {
                        flag = true;
                    }

                    var num = 0;

                    var voltageFail = false;
                    var nanoporeFail = false;
                    var stretchFail = false;
                    var pressureFail = false;
                    var electrolyteFail = false;
                    var currentFail = false;
                    var fractionFail = false;

                    if (flag)
                    {
                        // num counts sample rows, so calSamples[num] is each checked sample and
                        // calFiles[e.RowIndex] is the clicked calibration file.
                        foreach (DataGridViewRow dataGridViewRow in singlePressureSampleGrid.Rows)
                        {
                            if (dataGridViewRow.Cells[0].Value != null && (bool)dataGridViewRow.Cells[0].Value)
                            {
                                if (!VoltageValid(calFiles[e.RowIndex], calSamples[num]))
                                {
                                    voltageFail = true;
                                }

                                if (!StretchValid(calFiles[e.RowIndex], calSamples[num]))
                                {
                                    stretchFail = true;
                                }

                                if (!NanoporeValid(calFiles[e.RowIndex], calSamples[num]))
                                {
                                    nanoporeFail = true;
                                }

                                if (!PressureValid(calFiles[e.RowIndex], calSamples[num]))
                                {
                                    pressureFail = true;
                                }

                                if (!ElectrolyteValid(calFiles[e.RowIndex], calSamples[num]))
                                {
                                    electrolyteFail = true;
                                }

                                if (!CurrentValid(calFiles[e.RowIndex], calSamples[num]))
                                {
                                    currentFail = true;
                                }
                            }

                            num = checked(num + 1);
                        }

                        if (voltageFail || stretchFail || nanoporeFail || pressureFail || electrolyteFail ||
                            currentFail || fractionFail)
                        {
                            MessageBoxEx.Show(
                                MessageString(voltageFail, stretchFail, nanoporeFail, pressureFail, electrolyteFail,
                                    currentFail, fractionFail),
                                "Invalid Calibration File", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            flag = false;
                        }
                    }

                    // Commit the toggle before the OK button state is recomputed from both grids.
                    singlePressureCalGrid[e.ColumnIndex, e.RowIndex].Value = flag;
                    singlePressureCalGrid.EndEdit();
                    SetOkButtonStatus();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// In _qMicro mode the fraction requirement is waived. Otherwise a sample passes only if
        /// its fractions list holds at least one ConcentrationSizeFraction. A null list fails, and
        /// an empty list also fails because Any returns false.
        /// </summary>
        private bool FractionValid(BlockadeViewerRecord blockadeViewerRecord)
        {
            if (_qMicro) return true;

            if (blockadeViewerRecord.Fractions == null) return false;
            else return blockadeViewerRecord.Fractions.Any(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction);
        }

        private void dataGridViewX2_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
        }

        private void dataGridViewX2_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
        }

        /// <summary>
        /// Compares electrolyte IDs without regard to case by upper-casing both with the invariant
        /// culture, so "kcl" and "KCL" match.
        /// </summary>
        private bool ElectrolyteValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            if (calFile.EventRecord.DeElectrolyteId.ToUpperInvariant() !=
                sampleFile.EventRecord.DeElectrolyteId.ToUpperInvariant())
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passes the exception to ErrorHandler.HandleError with the given terminate flag, and
        /// reports a usage event only when the CollectImprovementData setting is on.
        /// </summary>
        private void HandleError(string mssg, Exception e, bool terminate)
        {
            ErrorHandler.HandleError(e, terminate, true);
            if (Properties.Settings.Default.CollectImprovementData)
            {
                UsageCounter.ReportUsage("Exception Handled");
            }
        }

        /// <summary>
        /// Builds the warning text: a fixed header, then one indented line for each true flag in a
        /// fixed order (voltage, stretch, nanopore, pressure, electrolyte, current, fraction), then
        /// a closing sentence. Example: with only pressureFail and currentFail set, the text is the
        /// header, "- applied pressure", "- sample and calibration average currents are not within
        /// 3%", then the closing line.
        /// </summary>
        private string MessageString(bool voltageFail, bool stretchFail, bool nanoporeFail, bool pressureFail,
            bool electrolyteFail, bool currentFail, bool fractionFail)
        {
            var strMssg = "" + "Warning the following parameters have changed between sample and calibration recordings " +
                          "\r\n " +
                          "\r\n";
            if (voltageFail)
            {
                strMssg = strMssg + "   - applied voltage " + "\r\n";
            }

            if (stretchFail)
            {
                strMssg = strMssg + "   - applied Stretch " + "\r\n";
            }

            if (nanoporeFail)
            {
                strMssg = strMssg + "   - nanopore ID " + "\r\n";
            }

            if (pressureFail)
            {
                strMssg = strMssg + "   - applied pressure" + "\r\n";
            }

            if (electrolyteFail)
            {
                strMssg = strMssg + "   - electrolyte ID " + "\r\n";
            }

            if (currentFail)
            {
                strMssg = strMssg + "   - sample and calibration average currents are not within 3% " + "\r\n";
            }

            if (fractionFail)
            {
                strMssg = strMssg + "   - No Concentration Size Fraction has been set for the sample(s) " + "\r\n";
            }

            strMssg = strMssg + "\r\n" + "You cannot select the current file combinations";
            return strMssg;
        }

        /// <summary>
        /// Apertures must be exactly equal by their type's != operator; no tolerance applies.
        /// </summary>
        private bool NanoporeValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            if (calFile.EventRecord.DeAperture != sampleFile.EventRecord.DeAperture)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Pressures match when they differ by at most TOLERANCE; a difference of exactly TOLERANCE
        /// passes, since only a strictly greater one fails.
        /// </summary>
        private bool PressureValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            if (Math.Abs(calFile.EventRecord.DePressure - sampleFile.EventRecord.DePressure) > TOLERANCE)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// OK (buttonX1) is enabled only when at least one calibration row and at least one sample
        /// row are checked; a null cell value counts as unchecked. The loops do not stop at the
        /// first hit, but each flag can only go from false to true.
        /// </summary>
        private void SetOkButtonStatus()
        {
            bool flag = false;
            bool flag2;

            foreach (DataGridViewRow dataGridViewRow in singlePressureCalGrid.Rows)
            {
                if (dataGridViewRow.Cells[0].Value != null && (bool)dataGridViewRow.Cells[0].Value)
                {
                    flag = true;
                }
            }

            flag2 = false;
            foreach (DataGridViewRow dataGridViewRow2 in singlePressureSampleGrid.Rows)
            {
                if (dataGridViewRow2.Cells[0].Value != null && (bool)dataGridViewRow2.Cells[0].Value)
                {
                    flag2 = true;
                }
            }

            if (flag & flag2)
            {
                buttonX1.Enabled = true;
                return;
            }

            buttonX1.Enabled = false;
        }

        /// <summary>
        /// Skipped in _qMicro mode. Otherwise both recordings must have a steady stretch, meaning
        /// their min and max DeltaX lie within DeltaTolerance of each other. The calibration
        /// minimum must also lie within DeltaTolerance of the sample minimum, on either side.
        /// Example with tolerance d: for a sample minimum x, any calibration minimum in [x − d, x +
        /// d] passes.
        /// </summary>
        private bool StretchValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            if (_qMicro) return true;
            
            if (Math.Abs(sampleFile.EventRecord.DeStatistics.BsMinDeltaX - sampleFile.EventRecord.DeStatistics.BsMaxDeltaX) > DeltaTolerance)
            {
                return false;
            }

            if (Math.Abs(calFile.EventRecord.DeStatistics.BsMinDeltaX - calFile.EventRecord.DeStatistics.BsMaxDeltaX) >
                DeltaTolerance)
            {
                return false;
            }

            // These two one-sided comparisons together form the band check, and both bounds are
            // inclusive.
            if (calFile.EventRecord.DeStatistics.BsMinDeltaX <
                (sampleFile.EventRecord.DeStatistics.BsMinDeltaX - DeltaTolerance))
            {
                return false;
            }

            if (calFile.EventRecord.DeStatistics.BsMinDeltaX >
                (sampleFile.EventRecord.DeStatistics.BsMinDeltaX + DeltaTolerance))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Skipped in _qMicro mode. Otherwise the minimum biases and the maximum biases must each
        /// differ by no more than 0.005. Example: cal min 0.100 against sample min 0.104 differs by
        /// 0.004 and passes. Cal max 0.200 against sample max 0.206 differs by 0.006 and fails, so
        /// the result is false.
        /// </summary>
        private bool VoltageValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            if (_qMicro) return true;
            
            // flag starts from the minimum-bias comparison; the maximum-bias comparison below can
            // only turn it false.
            var flag = !(Math.Abs(calFile.EventRecord.DeStatistics.BsMinBias - sampleFile.EventRecord.DeStatistics.BsMinBias) > 0.005);

            if (Math.Abs(calFile.EventRecord.DeStatistics.BsMaxBias - sampleFile.EventRecord.DeStatistics.BsMaxBias) > 0.005)
            {
                flag = false;
            }

            return flag;
        }

        /// <summary>
        /// First sets each calibration file's DeConcentration to raw concentration divided by
        /// dilution; for example, raw 10 with dilution 2 gives 5. A dilution of zero or below (or
        /// NaN) stores NaN, which TestPair later skips. It then resets both multi-point lists and
        /// shows and selects the multi-pressure tab only if ValidMultiPressureSamples finds a
        /// usable pair; otherwise the single-pressure tab is selected. With no calFiles list, the
        /// tab is only hidden and the lists are left alone.
        /// </summary>
        private void EnableMultiPressureOption()
        {
            if (calFiles != null)
            {
                foreach (BlockadeViewerRecord blockadeViewerRecord in calFiles)
                {
                    if (blockadeViewerRecord.EventRecord.DeDilution > 0.0)
                    {
                        blockadeViewerRecord.EventRecord.DeConcentration =
                            blockadeViewerRecord.EventRecord.DeRawConcentration /
                            blockadeViewerRecord.EventRecord.DeDilution;
                    }
                    else
                    {
                        blockadeViewerRecord.EventRecord.DeConcentration = double.NaN;
                    }
                }

                // Fresh lists are needed because the later handlers call Clear on them and
                // SelectedMultiPointFileCount reads the sample list.
                _selectedMultiPointCalFiles = new List<TCalibrationFile>();
                _selectedMultiPointSamples = new List<BlockadeViewerRecord>();
                
                if (ValidMultiPressureSamples())
                {
                    superTabItem2.Visible = true;
                    superTabControl1.SelectedTab = superTabItem2;
                }
                else
                {
                    superTabItem2.Visible = false;
                    superTabControl1.SelectedTab = superTabItem1;
                }
            }
            else
            {
                superTabItem2.Visible = false;
                return;
            }
        }

        /// <summary>
        /// Requires at least two selected samples, at least as many calibration files as selected
        /// samples, and a matching calibration file for every selected sample. The count check only
        /// compares totals; because each sample match uses Any, several samples may be matched by
        /// the same calibration file.
        /// </summary>
        private bool ValidMultiPressureCalibrationFiles()
        {
            if (SelectedMultiPointFileCount() < 2)
            {
                return false;
            }

            if (calFiles.Count < SelectedMultiPointFileCount())
            {
                return false;
            }

            if (!_selectedMultiPointSamples.All(ValidCalibrationFileAvailable)) return false;
            return true;
        }

        /// <summary>
        /// True when any calibration file passes the pair check with this sample; an empty calFiles
        /// gives false.
        /// </summary>
        private bool ValidCalibrationFileAvailable(BlockadeViewerRecord selectedMultiPointSample)
        {
            return calFiles.Any(calFile => ValidMultiPressureCalibrationSamplePair(selectedMultiPointSample, calFile));
        }

        /// <summary>
        /// Pair check between a sample and a calibration file. Each recording's bias must be
        /// steady, with min and max within TOLERANCE, and the two minimum biases must agree within
        /// TOLERANCE. Stretch must pass StretchValid and apertures must be equal. Pressures must
        /// agree within TOLERANCE, and electrolyte IDs must match without regard to case. Any
        /// exception, for example from a null record or ID, counts as no match.
        /// </summary>
        private bool ValidMultiPressureCalibrationSamplePair(BlockadeViewerRecord selectedMultiPointSample, BlockadeViewerRecord calFile)
        {
            try
            {
                if (Math.Abs(selectedMultiPointSample.EventRecord.DeStatistics.BsMinBias - selectedMultiPointSample.EventRecord.DeStatistics.BsMaxBias) > TOLERANCE)
                {
                    return false;
                }

                if (Math.Abs(calFile.EventRecord.DeStatistics.BsMinBias - calFile.EventRecord.DeStatistics.BsMaxBias) > TOLERANCE)
                {
                    return false;
                }

                if (Math.Abs(selectedMultiPointSample.EventRecord.DeStatistics.BsMinBias - calFile.EventRecord.DeStatistics.BsMinBias) > TOLERANCE)
                {
                    return false;
                }

                // The calibration file goes in StretchValid's first parameter and the sample in
                // its second.
                if (!StretchValid(calFile, selectedMultiPointSample))
                {
                    return false;
                }

                if (selectedMultiPointSample.EventRecord.DeAperture != calFile.EventRecord.DeAperture)
                {
                    return false;
                }

                if (Math.Abs(selectedMultiPointSample.EventRecord.DePressure - calFile.EventRecord.DePressure) > TOLERANCE)
                {
                    return false;
                }

                return selectedMultiPointSample.EventRecord.DeElectrolyteId.ToUpperInvariant() == calFile.EventRecord.DeElectrolyteId.ToUpperInvariant();
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Decides whether two samples can form a multi-pressure pair. They must not be equal by
        /// Equals, and they must share steady, matching bias, stretch, aperture and electrolyte,
        /// with dilutions within 0.01. Their pressures, however, must differ by at least 1.0.
        /// Example: pressures 10 and 10.5 are rejected, while 10 and 11 pass this step. Exceptions
        /// count as invalid.
        /// </summary>
        private bool ValidMultiPressureSamples(BlockadeViewerRecord one, BlockadeViewerRecord two)
        {
            try
            {
                // Excludes pairing a record with itself or with any record it reports as equal.
                if (one.Equals(two))
                {
                    return false;
                }

                if (Math.Abs(one.EventRecord.DeStatistics.BsMinBias - one.EventRecord.DeStatistics.BsMaxBias) > TOLERANCE)
                {
                    return false;
                }

                if (Math.Abs(two.EventRecord.DeStatistics.BsMinBias - two.EventRecord.DeStatistics.BsMaxBias) > TOLERANCE)
                {
                    return false;
                }

                if (Math.Abs(one.EventRecord.DeStatistics.BsMinBias - two.EventRecord.DeStatistics.BsMinBias) > TOLERANCE)
                {
                    return false;
                }

                if (!StretchValid(one, two))
                {
                    return false;
                }

                if (one.EventRecord.DeAperture != two.EventRecord.DeAperture)
                {
                    return false;
                }

                // This check works the other way from the rest: pressures that are too close fail,
                // because the pair must span different pressures.
                if (Math.Abs(one.EventRecord.DePressure - two.EventRecord.DePressure) < 1.0)
                {
                    return false;
                }

                if (one.EventRecord.DeElectrolyteId.ToUpperInvariant() !=
                    two.EventRecord.DeElectrolyteId.ToUpperInvariant())
                {
                    return false;
                }

                if (Math.Abs(one.EventRecord.DeDilution - two.EventRecord.DeDilution) > 0.01)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// A calibration file is offered for multi-point use if it pairs with at least one selected
        /// sample; with no selected samples the result is false.
        /// </summary>
        private bool ValidMultiPressureCalibrationFile(BlockadeViewerRecord one)
        {
            try
            {
                return _selectedMultiPointSamples.Any(selectedMultiPointSample => ValidMultiPressureCalibrationSamplePair(selectedMultiPointSample, one));
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true as soon as any two distinct samples in calSamples pass TestPair; fewer than
        /// two samples gives false. The two-sample case is the same as a single pass of the nested
        /// loop. Because j starts after i, each unordered pair is tested once: with n samples that
        /// is at most n(n−1)/2 tests, e.g. 6 for 4 samples.
        /// </summary>
        private bool ValidMultiPressureSamples()
        {
            try
            {
                if (calSamples.Count < 2)
                {
                    return false;
                }
                if (calSamples.Count == 2)
                {
                    return TestPair(calSamples[0], calSamples[1]);
                }

                for (var i = 0; i < calSamples.Count - 1; i++)
                {
                    var one = calSamples[i];

                    for (var j = i + 1; j < calSamples.Count; j++)
                    {
                        if (TestPair(one, calSamples[j]))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Beyond the sample-to-sample checks, each sample must have at least one matching
        /// calibration file. Some match of the first sample and some match of the second must also
        /// have concentrations within 1.0 of each other. Example: 5.2 and 5.9 differ by 0.7 and
        /// qualify; 5.2 and 6.4 differ by 1.2 and do not.
        /// </summary>
        private bool TestPair(BlockadeViewerRecord one, BlockadeViewerRecord two)
        {
            //if the two aren't valid move on...
            if (!ValidMultiPressureSamples(one, two)) return false;
            
            // at least two cal samples
            if (calFiles.Count < 2) {return false; }
            
            // list of all valid cal files...
            List<BlockadeViewerRecord> Onelst = new();
            List<BlockadeViewerRecord> Twolst = new();

            // find all substitutable cal samples for the two 
            foreach (BlockadeViewerRecord t in calFiles)
            {
                // Both checks run for every file, so one calibration file can appear in both
                // lists.
                if (ValidMultiPressureCalibrationSamplePair(one, t)) Onelst.Add(t);
                if (ValidMultiPressureCalibrationSamplePair(two, t)) Twolst.Add(t);
            }
            
            // no cal file for one or the other? That doesn't count...
            if (Onelst.Count < 1 || Twolst.Count < 1) return false;
            
            // Every combination is tried, and the first pair of known concentrations closer than
            // 1.0 ends the search.
            for (var i = 0; i < Onelst.Count; i++)
            {
                for (var j = 0; j < Twolst.Count; j++)
                {
                    // no concentration? that's not going to work
                    if (double.IsNaN(Onelst[i].EventRecord.DeConcentration) ||
                        double.IsNaN(Twolst[j].EventRecord.DeConcentration)) continue;

                    if (Math.Abs(Onelst[i].EventRecord.DeConcentration - Twolst[j].EventRecord.DeConcentration) <
                        1.0)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Single-record overload: true when the sample has at least one calibration file that
        /// passes the pair check.
        /// </summary>
        private bool ValidMultiPressureSamples(BlockadeViewerRecord file)
        {
            return calFiles.Any(calfile => ValidMultiPressureCalibrationSamplePair(file, calfile));
        }

        /// <summary>
        /// Handles clicks on the multi-pressure sample grid. A null cell is replaced with a new
        /// checkbox cell and treated as a request to check; otherwise the stored bool is inverted.
        /// A check is kept only if the sample fits the samples already selected and has a matching
        /// calibration file. The selection lists and calibration grid are then rebuilt from the
        /// grid.
        /// </summary>
        private void MultiPressureSampleGridCellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0 && e.RowIndex >= 0)
                {
                    bool flag;

                    if (MultiPressureSampleDataGrid[e.ColumnIndex, e.RowIndex].Value == null)
                    {
                        // The new cell is set true here first, and later overwritten with the
                        // validated flag.
                        MultiPressureSampleDataGrid[e.ColumnIndex, e.RowIndex] = new DataGridViewCheckBoxCell();
                        MultiPressureSampleDataGrid[e.ColumnIndex, e.RowIndex].Value = true;
                        flag = true;
                    }
                    else
                    {
                        if ((bool)MultiPressureSampleDataGrid[e.ColumnIndex, e.RowIndex].Value)
                        {
                            flag = false;
                        }
                        else
                        {
                            flag = true;
                        }
                    }

                    if (flag)
                    {
                        // _selectedMultiPointSamples still holds the selection from before this
                        // click, so the new sample is compared only with samples checked earlier.
                        if (!ValidMultipointSampleAddition(calSamples[e.RowIndex]) ||
                            !ValidMultiPressureSamples(calSamples[e.RowIndex]))
                        {
                            flag = false;
                        }
                    }

                    MultiPressureSampleDataGrid[e.ColumnIndex, e.RowIndex].Value = flag;
                    MultiPressureSampleDataGrid.EndEdit();
                    // The rebuild runs after every click, rejected ones included, so the lists
                    // always match the grid.
                    UpdateMultiPointCalibrationFiles();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// With no samples selected yet, any sample may be added. Otherwise, for every selected
        /// sample, the candidate must share aperture, stretch, steady and matching bias,
        /// electrolyte, and dilution within 0.01, and its pressure must differ by at least 1.0.
        /// Example: a selected sample at pressure 10 blocks a candidate at 10.4 but allows one at
        /// 12.
        /// </summary>
        private bool ValidMultipointSampleAddition(BlockadeViewerRecord detectedEventRecord)
        {
            if (SelectedMultiPointFileCount() <= 0)
            {
                return true;
            }

            foreach (var selectedSample in _selectedMultiPointSamples)
            {
                if (selectedSample.EventRecord.DeAperture != detectedEventRecord.EventRecord.DeAperture)
                {
                    return false;
                }

                // The candidate goes in StretchValid's calibration parameter, so the tolerance
                // band is centred on the selected sample's minimum.
                if (!StretchValid(detectedEventRecord, selectedSample))
                {
                    return false;
                }

                if (Math.Abs(detectedEventRecord.EventRecord.DeStatistics.BsMinBias -
                             detectedEventRecord.EventRecord.DeStatistics.BsMaxBias) > TOLERANCE)
                {
                    return false;
                }

                if (Math.Abs(detectedEventRecord.EventRecord.DeStatistics.BsMinBias -
                             selectedSample.EventRecord.DeStatistics.BsMinBias) > TOLERANCE)
                {
                    return false;
                }

                if (detectedEventRecord.EventRecord.DeElectrolyteId.ToUpperInvariant() !=
                    selectedSample.EventRecord.DeElectrolyteId.ToUpperInvariant())
                {
                    return false;
                }

                if (Math.Abs(detectedEventRecord.EventRecord.DePressure -
                             selectedSample.EventRecord.DePressure) < 1.0)
                {
                    return false;
                }

                if (Math.Abs(detectedEventRecord.EventRecord.DeDilution -
                             selectedSample.EventRecord.DeDilution) > 0.01)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the selected samples from the checked grid rows, using row position as the
        /// calSamples index, then clears the calibration grid and list. With fewer than two
        /// samples, buttonX4 is disabled. Otherwise, if the calibration check passes, every
        /// calibration file that matches any selected sample is listed, and the outcome depends on
        /// how many were found compared with the sample count.
        /// </summary>
        private void UpdateMultiPointCalibrationFiles()
        {
            // The sample list may still be null if this runs before EnableMultiPressureOption
            // created it.
            _selectedMultiPointSamples ??= new List<BlockadeViewerRecord>();

            _selectedMultiPointSamples.Clear();
            var num = 0;
            foreach (DataGridViewRow dataGridViewRow in MultiPressureSampleDataGrid.Rows)
            {
                if (dataGridViewRow.Cells[0].Value != null && (bool)dataGridViewRow.Cells[0].Value)
                {
                    _selectedMultiPointSamples.Add(calSamples[num]);
                }

                num = checked(num + 1);
            }

            dataGridViewX4.Rows.Clear();
            // The calibration list must already have been created by EnableMultiPressureOption;
            // calling Clear on a null list throws.
            _selectedMultiPointCalFiles.Clear();
            if (SelectedMultiPointFileCount() < 2)
            {
                buttonX4.Enabled = false;
                return;
            }

            if (ValidMultiPressureCalibrationFiles())
            {
                var num2 = 0;
                foreach (var blockadeViewerRecord in calFiles)
                {
                    if (ValidMultiPressureCalibrationFile(blockadeViewerRecord))
                    {
                        _selectedMultiPointCalFiles.Add(new TCalibrationFile
                        {
                            CalFile = blockadeViewerRecord,
                            Selected = false
                        });
                        num2 = checked(num2 + 1);
                    }
                }

                // Fewer than two matching files returns here with the grid already cleared and
                // buttonX4 left as it was.
                if (num2 < 2)
                {
                    return;
                }

                // Example with three selected samples: two matching files shows the insufficient
                // message; three are all preselected and the button is enabled; four or more are
                // shown unselected and the button stays disabled.
                if (num2 < SelectedMultiPointFileCount())
                {
                    _selectedMultiPointCalFiles.Clear();
                    buttonX4.Enabled = false;
                    CalFileMessageLabel.Text = "insufficient Calibration files";
                    CalFileMessageLabel.Visible = true;
                }
                else if (num2 == SelectedMultiPointFileCount())
                {
                    CalFileMessageLabel.Visible = false;
                    foreach (var calibrationFile in _selectedMultiPointCalFiles)
                    {
                        calibrationFile.Selected = true;
                    }

                    LoadCalibrationGrid();
                    buttonX4.Enabled = true;
                }
                else
                {
                    CalFileMessageLabel.Visible = false;
                    LoadCalibrationGrid();
                    buttonX4.Enabled = false;
                }

                return;
            }

            // Reached when ValidMultiPressureCalibrationFiles fails, for example when a selected
            // sample has no matching calibration file.
            buttonX4.Enabled = false;
            CalFileMessageLabel.Text = "insufficient Calibration files";
            CalFileMessageLabel.Visible = true;
        }

        /// <summary>
        /// Adds one grid row for each listed calibration file, in list order.
        /// </summary>
        private void LoadCalibrationGrid()
        {
            foreach (var calfile in _selectedMultiPointCalFiles)
            {
                AddToCalibrationGrid(calfile);
            }
        }

        /// <summary>
        /// Builds one row: a checkbox bound to Selected, then text cells for sample name, aperture,
        /// electrolyte, dilution, pressure, size and raw concentration. The grid's columns must be
        /// in that same order.
        /// </summary>
        private void AddToCalibrationGrid(TCalibrationFile calfile)
        {
            var eventRecord = calfile.CalFile;
            var dataGridViewRow = new DataGridViewRow();

            var num = dataGridViewRow.Cells.Add(new DataGridViewCheckBoxCell());
            dataGridViewRow.Cells[num].Value = calfile.Selected;

            var dataGridViewTextBoxCell = new DataGridViewTextBoxCell();

            dataGridViewTextBoxCell.Value = eventRecord.EventRecord.DeSampleName;
            dataGridViewRow.Cells.Add(dataGridViewTextBoxCell);

            dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
            dataGridViewTextBoxCell.Value = eventRecord.EventRecord.DeAperture;
            dataGridViewRow.Cells.Add(dataGridViewTextBoxCell);

            dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
            dataGridViewTextBoxCell.Value = eventRecord.EventRecord.DeElectrolyteId;
            dataGridViewRow.Cells.Add(dataGridViewTextBoxCell);

            dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
            dataGridViewTextBoxCell.Value = eventRecord.EventRecord.DeDilution;
            dataGridViewRow.Cells.Add(dataGridViewTextBoxCell);

            dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
            dataGridViewTextBoxCell.Value = eventRecord.EventRecord.DePressure;
            dataGridViewRow.Cells.Add(dataGridViewTextBoxCell);

            dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
            dataGridViewTextBoxCell.Value = eventRecord.EventRecord.DeSize;
            dataGridViewRow.Cells.Add(dataGridViewTextBoxCell);

            dataGridViewTextBoxCell = new DataGridViewTextBoxCell();
            dataGridViewTextBoxCell.Value = eventRecord.EventRecord.DeRawConcentration;
            dataGridViewRow.Cells.Add(dataGridViewTextBoxCell);

            dataGridViewX4.Rows.Add(dataGridViewRow);
        }

        /// <summary>
        /// Counts the selected samples, treating a null list as zero.
        /// </summary>
        private int SelectedMultiPointFileCount()
        {
            return _selectedMultiPointSamples == null ? 0 : _selectedMultiPointSamples.Count;
        }
        
        /// <summary>
        /// Standard Windows Forms disposal: releases the component container when disposing
        /// explicitly, then lets the base form clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
