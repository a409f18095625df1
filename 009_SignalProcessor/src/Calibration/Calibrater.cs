/*
 * Calibrates sample recordings in an AnalysisGroup against calibration recordings: it rescales
 * each sample blockade's size and volume and sets the sample's concentration fields.
 * CalibrateGroup refreshes every record's stats and prunes calibration-set id lists to ids present
 * in the group. It then resolves ids to records with ConstructCalibrationGroup and calibrates each
 * set that resolves. A set with at least two calibration and two sample files that passes the
 * multi-pressure checks pairs each sample with a matching calibration file and regresses event
 * frequency against pressure. Smaller sets take the single-pressure path, which pools every
 * calibration file whose recording conditions match a sample, and the chosen CalibrationMode sits
 * in a static field that the private steps read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvoVik;
using SyvoVik.aData;

namespace SignalProcessor.Calibration
{
    public class Calibrater
    {
        /// <summary>
        /// Set by CalibrateGroup on each call and read by both calibration paths to pick the
        /// histogram statistic. It is static, so all callers of this class share one value and the
        /// private steps see the mode of the latest CalibrateGroup call.
        /// </summary>
        private static CalibrationMode _calibrationMode;
        
        /// <summary>
        /// Returns without touching any record when the group has no calibration sets. Otherwise
        /// stats are refreshed before pruning and calibration, because the stretch and bias checks
        /// and the frequency fallbacks read DeStatistics. A set whose ids don't all resolve to
        /// records of the right type is skipped without notice.
        /// </summary>
        public static void CalibrateGroup(AnalysisGroup group, bool allplotfilescalibrated, bool useVolumeForSize, bool qmicro, bool lsrate, CalibrationMode mode)
        {
            _calibrationMode = mode;
            if (group.CalibrationSets == null || group.CalibrationSets.Count < 1) return;
            foreach (var record in group.Data)
            {
                record.UpdateStats(allplotfilescalibrated, useVolumeForSize, lsrate);
            }

            CleanCalibrationSet(group);
            
            // The Where predicate fills SampleFiles and CalibrationFiles as a side effect. It runs
            // lazily for each set just before Calibrate, so each set is resolved and then
            // calibrated in turn.
            foreach (var calibrationSet in group.CalibrationSets.Where(calibrationSet => ConstructCalibrationGroup(calibrationSet, group)))
            {
                Calibrate(calibrationSet);
            }

            // This only raises the flag and never resets it. CleanCalibrationSet has already set
            // it to true whenever CalibrationSets is non-null.
            if (group.Data.Where(datset => datset.EventRecord.DeModified).Any())
            {
                group.ContainsModifiedData = true;
            }
        }

        /// <summary>
        /// Removes ids in place when no record in the group can satisfy them. A sample id survives
        /// if some record with that DeID is not of type Calibration, and a calibration id survives
        /// if some record with that DeID is not of type Sample. Iterating backwards keeps the
        /// remaining indices valid as RemoveAt shifts later items: for example, ids [A, B, C] with
        /// no record for B become [A, C]. ContainsModifiedData is set even when nothing was
        /// removed.
        /// </summary>
        public static void CleanCalibrationSet(AnalysisGroup group)
        {
            if (group.CalibrationSets == null) return;

            foreach (var calibrationSet in group.CalibrationSets)
            {
                if (calibrationSet.SampleIds != null)
                {
                    for (int i = calibrationSet.SampleIds.Count - 1; i >= 0; i--)
                    {
                        if (!group.Data.Where(record => record.EventRecord.DeSampleRecord.SrType != SaveRecordType.Calibration)
                            .Any(record => record.EventRecord.DeID.Equals(calibrationSet.SampleIds[i]))) calibrationSet.SampleIds.RemoveAt(i);
                    }
                }

                if (calibrationSet.CalibrationIds != null)
                {
                    for (int i = calibrationSet.CalibrationIds.Count - 1; i >= 0; i--)
                    {
                        if (!group.Data.Where(record => record.EventRecord.DeSampleRecord.SrType != SaveRecordType.Sample)
                            .Any(record => record.EventRecord.DeID.Equals(calibrationSet.CalibrationIds[i]))) calibrationSet.CalibrationIds.RemoveAt(i);
                    }
                }
            }

            group.ContainsModifiedData = true;
        }
        
        /// <summary>
        /// Resolves the id lists into SampleFiles and CalibrationFiles, which are replaced by new
        /// empty lists on every call so repeated calls don't accumulate. Each id takes the first
        /// record with a matching DeID, and later duplicates are ignored. Returns false as soon as
        /// an id has no record or its first match has the wrong record type, leaving the lists
        /// partly filled. Null or empty id lists pass, giving empty file lists and true.
        /// </summary>
        public static bool ConstructCalibrationGroup(CalibrationSet calibrationSet, AnalysisGroup group)
        {
            if (calibrationSet == null) return false;
            calibrationSet.SampleFiles = new List<BlockadeViewerRecord>();
            calibrationSet.CalibrationFiles = new List<BlockadeViewerRecord>();
            if (calibrationSet.SampleIds != null && calibrationSet.SampleIds.Count > 0)
            {
                for (int i = 0; i < calibrationSet.SampleIds.Count; i++)
                {
                    var Sid = calibrationSet.SampleIds[i];
                    var foundRecord = false;
                    foreach (var record in group.Data.Where(record => record.EventRecord.DeID.Equals(Sid)))
                    {
                        if (record.EventRecord.DeSampleRecord.SrType != SaveRecordType.Sample) return false;
                        calibrationSet.SampleFiles.Add(record);
                        foundRecord = true;
                        break;
                    }

                    if (!foundRecord) return false;
                }
            }

            if (calibrationSet.CalibrationIds != null && calibrationSet.CalibrationIds.Count > 0)
            {
                for (int i = 0; i < calibrationSet.CalibrationIds.Count; i++)
                {
                     var Sid = calibrationSet.CalibrationIds[i];
                     var foundRecord = false;
                     foreach (var record in group.Data.Where(record => record.EventRecord.DeID.Equals(Sid)))
                     {
                         if (record.EventRecord.DeSampleRecord.SrType != SaveRecordType.Calibration) return false;
                         calibrationSet.CalibrationFiles.Add(record);
                         foundRecord = true;
                         break;
                     }

                     if (!foundRecord) return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Needs SampleFiles and CalibrationFiles already filled, as ConstructCalibrationGroup
        /// does. Both lists must be non-empty and pairwise valid within themselves, and every
        /// sample must have at least one calibration file passing
        /// ValidMultiPressureCalibrationSamplePair. ConstructCalGroup relies on that last rule to
        /// find a partner for each sample.
        /// </summary>
        public static bool ValidMultiPressureCalibrationSet(CalibrationSet calibrationSet)
        {
            if (!CheckCalFilesAreAValidMultiPressureSet(calibrationSet)) return false;
            if (!CheckSampleFilesAreAValidMultiPressureSet(calibrationSet)) return false;
            foreach(var sample in calibrationSet.SampleFiles)
            {
                if (!calibrationSet.CalibrationFiles.Any(cal => ValidMultiPressureCalibrationSamplePair(sample, cal))) return false;
            }
            return true;
        }

        /// <summary>
        /// Single dispatch point for a resolved set; the multi-pressure routine itself decides
        /// whether to fall back to the single-pressure path.
        /// </summary>
        private static void Calibrate(CalibrationSet calibrationSet)
        {
            CalibrateMultiPressureCalibrationSet(calibrationSet);
        }

        private static void CalibrateMultiPressureCalibrationSet(CalibrationSet calibrationSet)
        {
            // Fewer than two files on either side can't form a pressure series, so such sets use
            // the single-pressure path. That includes sets with no sample files, which then change
            // nothing. A set with enough files that fails validation is left uncalibrated, with no
            // fallback.
            if (calibrationSet.CalibrationFiles.Count < 2 || calibrationSet.SampleFiles.Count < 2)
            {
                CalibrateSinglePressureCalibrationSet(calibrationSet);
                return;
            }
            if (!ValidMultiPressureCalibrationSet(calibrationSet)) return;

            // After validation each sample has a partner, so the list holds one pair per sample,
            // at least two, and the later calibrationGroup[0] access finds an element.
            var calibrationGroup = ConstructCalGroup(calibrationSet);

            foreach (var calPair in calibrationGroup)
            {
                // Size scaling for each pair uses only its own calibration file. The two sums
                // start at zero for every pair, so the factor reduces to mag·d³ / mag² for that
                // file's chosen statistic.
                var cellWeightOne = 0.0;
                var cellWeightTwo = 0.0;
                var calFileHist = new MagnitudeHistogram { AutoBinSize = true, UsesResistiveBlockades = true };
                calFileHist.Clear();
                BlockadeFraction bf = null;
                if (calPair.CalibrationFile.Fractions != null)
                {
                    // The first concentration-size fraction, if any, acts as a filter: blockades
                    // for which its FilterBlockade returns true are left out of the histogram.
                    bf = calPair.CalibrationFile.Fractions.FirstOrDefault(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction);
                }

                foreach (var blockade in calPair.CalibrationFile.EventRecord.DeData)
                {
                    if (bf != null && bf.FractionFilter.FilterBlockade(blockade)) 
                        continue;
                    // BlockadeMagnitude is swapped for the baseline-relative |magnitude/baseline|
                    // only while the blockade is added, then restored, so the record keeps its raw
                    // values. Zero-baseline blockades are skipped before the swap, so none is left
                    // altered.
                    var temp = blockade.BlockadeMagnitude;
                    if (blockade.BlockadeBaseline == 0) continue;
                    blockade.BlockadeMagnitude = Math.Abs(blockade.BlockadeMagnitude / blockade.BlockadeBaseline);
                    calFileHist.Add(blockade);
                    blockade.BlockadeMagnitude = temp;
                }

                calFileHist.Calculate();
                double mag;
                // Picks the summary statistic from the shared _calibrationMode; any value other
                // than Mean or Median falls back to Mode.
                switch (_calibrationMode)
                {
                    case CalibrationMode.Mean:
                        mag = calFileHist.Mean;
                        break;
                    case CalibrationMode.Median:
                        mag = calFileHist.Median;
                        break;
                    default:
                        mag = calFileHist.Mode;
                        break;
                }
                // Example: a calibration file with DeSize 200 and mag 0.002 gives 0.002·8,000,000
                // = 16,000 over 0.000004, a factor of 4·10⁹. A sample blockade with the same
                // relative depth 0.002 then gets volt 8,000,000 and size 200, reproducing the
                // reference size.
                cellWeightOne += mag * Math.Pow(calPair.CalibrationFile.EventRecord.DeSize, 3.0);
                cellWeightTwo += mag * mag;
                double concentrationCalibrationFactor;
                try
                {
                    concentrationCalibrationFactor = cellWeightOne / cellWeightTwo;
                }
                catch
                {
                    concentrationCalibrationFactor = double.NaN;
                }

                // A NaN factor, as from 0/0 when the histogram statistic is zero, leaves this
                // pair's sample blockades, flags and fractions untouched.
                if (!double.IsNaN(concentrationCalibrationFactor))
                {
                    foreach (var blockade in calPair.SampleFile.EventRecord.DeData)
                    {
                        if (blockade.BlockadeBaseline == 0) continue;
                        // Size is the cube root of volt, and volume is 4π/3·volt divided by 8·10⁹.
                        // For volt 1000 the size is 10 and the volume is
                        // 4.18879·1000/8,000,000,000 ≈ 5.236·10⁻⁷. Both overwrite the blockade's
                        // previous values.
                        var volt = (Math.Abs(blockade.BlockadeMagnitude / blockade.BlockadeBaseline)) * concentrationCalibrationFactor;
                        var volume = 8.0 * 1000.0 * 1000.0 * 1000.0;
                        blockade.BlockadeVolume = (4.0 * (volt / volume) * 3.141592653) / 3.0;
                        blockade.BlockadeSize = Math.Pow(volt, (1.0 / 3.0));
                    }
                    // Fractions are updated after the rescale so they see the new sizes. The
                    // sample's own statistics are recomputed last, after its fractions.
                    calPair.SampleFile.EventRecord.DeCalibrated = true;
                    calPair.SampleFile.EventRecord.DeModified = true;
                    if (calPair.SampleFile.Fractions != null) 
                        foreach (var f in calPair.SampleFile.Fractions)
                        {
                            f.Update(calPair.SampleFile, true);
                        }
                    if (calPair.CalibrationFile.Fractions != null) 
                        foreach (var f in calPair.CalibrationFile.Fractions)
                        {
                            f.Update(calPair.CalibrationFile, false);
                        }
                    calPair.SampleFile.EventRecord.DeStatistics.UpdateStats(calPair.SampleFile, null, true, true);
                }
            }
            // Builds (pressure, blockade frequency) points first for the calibration files and
            // then for the sample files, reusing one Histogram that is cleared in between. A
            // file's frequency comes from its first concentration-size fraction with non-null
            // Stats, recomputed first, or else from the record-level statistics. NaN frequencies
            // are left out.
            var calFileHist2 = new Histogram();
            foreach (var calPair in calibrationGroup)
            {
                double valuetoadd = double.NaN;
                bool updateSuccess = false;
                if (calPair.CalibrationFile.Fractions != null)
                    foreach (var fraction in calPair.CalibrationFile.Fractions.Where(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction))
                    {
                        if (fraction != null && fraction.Stats != null)
                        {
                            fraction.Stats.UpdateStats(calPair.CalibrationFile, fraction, false, true);
                            valuetoadd = fraction.Stats.BsBlockadeFrequency;
                            updateSuccess = true;
                            break;
                        } 
                    }
                if (!updateSuccess)
                    valuetoadd = calPair.CalibrationFile.EventRecord.DeStatistics.BsBlockadeFrequency;
                if (!double.IsNaN(valuetoadd))
                    calFileHist2.Add(calPair.CalibrationFile.EventRecord.DePressure, valuetoadd);
            }

            // The Y of each regression result is used as the calibration gradient here and the
            // sample gradient below; their ratio drives the concentration factor.
            var dBGradient = calFileHist2.RegressData(true).Y;

            calFileHist2.Clear();
            foreach (var calPair in calibrationGroup)
            {
                double valuetoadd = double.NaN;
                bool updateSuccess = false;
                if (calPair.SampleFile.Fractions != null && calPair.SampleFile.Fractions.Count > 0)
                    foreach (var fraction in calPair.SampleFile.Fractions.Where(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction))
                    {
                        if (fraction != null && fraction.Stats != null)
                        {
                            fraction.Stats.UpdateStats(calPair.SampleFile, fraction, true, true);
                            valuetoadd = fraction.Stats.BsBlockadeFrequency;
                            updateSuccess = true;
                            break;
                        }
                    }
                if (!updateSuccess)
                    valuetoadd = calPair.SampleFile.EventRecord.DeStatistics.BsBlockadeFrequency;
                if (!double.IsNaN(valuetoadd))
                    calFileHist2.Add(calPair.SampleFile.EventRecord.DePressure, valuetoadd);
            }
            var sampleGradient = calFileHist2.RegressData(true).Y;
            double MultiCalibrationFactor;
            try
            {
                // Example: a first calibration file with DeRawConcentration 1e9 and DeDilution 10
                // gives 1e8. With a sample gradient of 2 and a calibration gradient of 4 the
                // factor is 1e8·0.5 = 5e7. Only the first pair's calibration file supplies the
                // reference concentration.
                MultiCalibrationFactor =
                    (calibrationGroup[0].CalibrationFile.EventRecord.DeRawConcentration / calibrationGroup[0].CalibrationFile.EventRecord.DeDilution) *
                    (sampleGradient / dBGradient);
            }
            catch
            {
                MultiCalibrationFactor = double.NaN;
            }

            // Writes results to every sample pair. DeConcentration is the same factor for all
            // samples, raw concentration scales it by each sample's dilution, and the calibration
            // factor divides by that sample's own frequency. Stats aren't recomputed here because
            // the previous loop already refreshed them. A sample whose frequency is NaN keeps its
            // earlier values.
            foreach (var calPair in calibrationGroup)
            {
                double FrequencySample = double.NaN;
                bool updateSuccess = false;
                if (calPair.SampleFile.Fractions != null)
                    foreach (var fraction in calPair.SampleFile.Fractions.Where(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction))

                    {
                        if (fraction != null && fraction.Stats != null)
                        {
                            FrequencySample = fraction.Stats.BsBlockadeFrequency;
                            updateSuccess = true;
                            break;
                        }
                    }
                if (!updateSuccess)
                    FrequencySample = calPair.SampleFile.EventRecord.DeStatistics.BsBlockadeFrequency;
                if (!double.IsNaN(FrequencySample) && !double.IsNaN(MultiCalibrationFactor))
                {
                    calPair.SampleFile.EventRecord.DeConcentration = MultiCalibrationFactor;
                    calPair.SampleFile.EventRecord.DeRawConcentration = MultiCalibrationFactor * calPair.SampleFile.EventRecord.DeDilution;

                    calPair.SampleFile.EventRecord.DeConcentrationCalibrationFactor = MultiCalibrationFactor / FrequencySample;
                    // Each sample's DeCalibrationFiles, replacing any earlier list, holds the
                    // calibration file of every pair, not only its own.
                    calPair.SampleFile.EventRecord.DeCalibrationFiles = new List<DetectedEventRecord>();
                    foreach (var pair in calibrationGroup)
                    {
                        calPair.SampleFile.EventRecord.DeCalibrationFiles.Add(pair.CalibrationFile.EventRecord);
                    }
                    calPair.SampleFile.EventRecord.DeCalibrated = true;
                    calPair.SampleFile.EventRecord.DeModified = true;
                }
            }
        }

        /// <summary>
        /// Calibrates each sample on its own against all calibration files that share its bias,
        /// stretch, aperture, pressure and electrolyte. Sizes and concentration are handled
        /// separately: the size factor is Σ mag·d³ / Σ mag² over the matching files, and the
        /// concentration factor comes from the frequency sums. A sample is marked calibrated if
        /// either part succeeds, and is marked modified in every case.
        /// </summary>
        private static void CalibrateSinglePressureCalibrationSet(CalibrationSet calibrationSet)
        {
            foreach (var sample in calibrationSet.SampleFiles)
            {
                // An empty list leaves all sums at zero, so both factors become 0/0 = NaN and the
                // sample ends with NaN concentration fields and DeCalibrated false.
                var calFileList = GetSinglePressureCalFileList(sample, calibrationSet);
                var cellWeightOne = 0.0;
                var cellWeightTwo = 0.0;
                var calFreq = 0.0;
                var sampleFreq = 0.0;
                var successfulCalibration = false;

                foreach (var calFile in calFileList)
                {
                    // Same fraction-first lookup as the multi-pressure path: the first
                    // concentration-size fraction with Stats is refreshed and used, otherwise the
                    // record-level frequency.
                    double FrequencyCal = double.NaN;
                    bool updateSuccess = false;
                    if (calFile.Fractions != null)

                        foreach (var fraction in calFile.Fractions.Where(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction))
                        {
                            if (fraction != null && fraction.Stats != null)
                            {
                                fraction.Stats.UpdateStats(calFile, fraction, false, true);
                                FrequencyCal = fraction.Stats.BsBlockadeFrequency;
                                updateSuccess = true;
                                break;
                            }
                        }
                    if (!updateSuccess)
                        FrequencyCal = calFile.EventRecord.DeStatistics.BsBlockadeFrequency;
                    if (!double.IsNaN(FrequencyCal))
                    {
                        // The numerator accumulates frequency-weighted reference concentrations,
                        // Σ(concentration/dilution · f). The denominator accumulates Σ(f · f).
                        // Dividing the two gives a concentration per unit event rate.
                        calFreq += calFile.EventRecord.DeRawConcentration * (1 / calFile.EventRecord.DeDilution) * FrequencyCal;

                        sampleFreq += FrequencyCal * FrequencyCal;
                    }
                    // Same filtered, baseline-relative histogram as the multi-pressure path, but
                    // here the size sums accumulate across all matching calibration files.
                    var calFileHist = new MagnitudeHistogram { AutoBinSize = true, UsesResistiveBlockades = true };
                    calFileHist.Clear();

                    BlockadeFraction bf = null;
                    if (calFile.Fractions != null)
                    {
                        bf = calFile.Fractions.FirstOrDefault(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction);
                    }

                    foreach (var blockade in calFile.EventRecord.DeData)
                    {
                        if (bf != null && bf.FractionFilter.FilterBlockade(blockade))
                            continue;
                        var temp = blockade.BlockadeMagnitude;
                        if (blockade.BlockadeBaseline == 0) continue;
                        blockade.BlockadeMagnitude = Math.Abs(blockade.BlockadeMagnitude / blockade.BlockadeBaseline);
                        calFileHist.Add(blockade);
                        blockade.BlockadeMagnitude = temp;
                    }
                    calFileHist.Calculate();
                    double mag;
                    switch (_calibrationMode)
                    {
                        case CalibrationMode.Mean:
                            mag = calFileHist.Mean;
                            break;
                        case CalibrationMode.Median:
                            mag = calFileHist.Median;
                            break;
                        default:
                            mag = calFileHist.Mode;
                            break;
                    }
                    // Example: files with (mag 0.002, size 200) and (mag 0.004, size 300) give
                    // (16,000 + 108,000) / (0.000004 + 0.000016) = 6.2·10⁹.
                    cellWeightOne += mag * Math.Pow(calFile.EventRecord.DeSize, 3.0);
                    cellWeightTwo += mag * mag;
                }
                double concentrationCalibrationFactor;
                try
                {
                    concentrationCalibrationFactor = cellWeightOne / cellWeightTwo;
                }
                catch
                {
                    concentrationCalibrationFactor = double.NaN;
                }
                double sampleCaliFactor;
                try
                {
                    // Example: one calibration file with DeRawConcentration 1e9, DeDilution 10 and
                    // frequency 50 adds 5e9 and 2500, giving 2e6. A sample with frequency 25 then
                    // gets DeConcentration 5e7.
                    sampleCaliFactor = calFreq / sampleFreq;
                }
                catch
                {
                    sampleCaliFactor = double.NaN;
                }

                if (!double.IsNaN(concentrationCalibrationFactor))
                {
                    foreach (var blockade in sample.EventRecord.DeData)
                    {
                        // Here baselines with magnitude below 0.00001 are skipped, not only exact
                        // zeros. Skipped blockades keep their previous size and volume.
                        if (Math.Abs(blockade.BlockadeBaseline) < 0.00001) continue;
                        var volt = (Math.Abs(blockade.BlockadeMagnitude / blockade.BlockadeBaseline)) * concentrationCalibrationFactor;
                        var volume = 8.0 * 1000.0 * 1000.0 * 1000.0;
                        blockade.BlockadeVolume = (4.0 * (volt / volume) * 3.141592653) / 3.0;
                        blockade.BlockadeSize = Math.Pow(volt, (1.0 / 3.0));
                    }
                    successfulCalibration = true;
                    if (sample.Fractions != null)
                        foreach (var f in sample.Fractions)
                        {
                            f.Update(sample, true);
                        }
                    // All matching calibration files have their fractions refreshed, and the
                    // sample's statistics are recomputed after its fractions.
                    foreach (var calFile in calFileList)
                    {
                        if (calFile.Fractions != null)
                            foreach (var f in calFile.Fractions)
                            {
                                f.Update(calFile, false);
                            }
                    }
                    sample.EventRecord.DeStatistics.UpdateStats(sample, null, true, true);
                }
                // Concentration is only set when sampleCaliFactor is not NaN and the sample
                // pressure exceeds 0.0001. Otherwise the else branch sets all three concentration
                // fields to NaN without changing successfulCalibration.
                if (!double.IsNaN(sampleCaliFactor) && sample.EventRecord.DePressure > 0.0001)
                {
                    try
                    {
                        BlockadeFraction bf = null;
                        if (sample.Fractions != null)
                        {
                            bf = sample.Fractions.FirstOrDefault(fraction => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction);
                        }

                        // The concentration-size fraction is refreshed and its frequency
                        // preferred. If it is missing or its frequency isn't positive, the
                        // record-level frequency is used. If neither is positive, the factor is
                        // still stored but concentrations become NaN and this part doesn't count
                        // as success. Any exception in the block sets all three fields to NaN.
                        if (bf != null)
                            bf.Update(sample, true);
                        if (bf != null && bf.Stats.BsBlockadeFrequency > 0)
                        {
                            sample.EventRecord.DeConcentrationCalibrationFactor = sampleCaliFactor;
                            sample.EventRecord.DeConcentration = bf.Stats.BsBlockadeFrequency * sample.EventRecord.DeConcentrationCalibrationFactor;
                            // Raw concentration multiplies back by dilution; for example,
                            // concentration 5e7 with dilution 10 gives 5e8.
                            sample.EventRecord.DeRawConcentration = sample.EventRecord.DeConcentration * sample.EventRecord.DeDilution;
                            successfulCalibration = true;
                        }
                        else if (sample.EventRecord.DeStatistics.BsBlockadeFrequency > 0)
                        {
                            sample.EventRecord.DeConcentrationCalibrationFactor = sampleCaliFactor;
                            sample.EventRecord.DeConcentration = sample.EventRecord.DeStatistics.BsBlockadeFrequency * sample.EventRecord.DeConcentrationCalibrationFactor;
                            sample.EventRecord.DeRawConcentration = sample.EventRecord.DeConcentration * sample.EventRecord.DeDilution;
                            successfulCalibration = true;
                        }
                        else
                        {
                            sample.EventRecord.DeConcentrationCalibrationFactor = sampleCaliFactor;
                            sample.EventRecord.DeConcentration = double.NaN;
                            sample.EventRecord.DeRawConcentration = double.NaN;
                        }
                    }
                    catch
                    {
                        sample.EventRecord.DeConcentrationCalibrationFactor = double.NaN;
                        sample.EventRecord.DeConcentration = double.NaN;
                        sample.EventRecord.DeRawConcentration = double.NaN;
                    }
                }
                else
                {
                    sample.EventRecord.DeConcentration = double.NaN;
                    sample.EventRecord.DeConcentrationCalibrationFactor = double.NaN;
                    sample.EventRecord.DeRawConcentration = double.NaN;
                }

                // DeCalibrationFiles is replaced with the matching calibration files only on
                // success. On failure the previous list stays while DeCalibrated is cleared.
                if (successfulCalibration)
                {
                    sample.EventRecord.DeCalibrated = true;
                    sample.EventRecord.DeCalibrationFiles = new List<DetectedEventRecord>();
                    foreach (var cal in calFileList)
                    {
                        sample.EventRecord.DeCalibrationFiles.Add(cal.EventRecord);
                    }
                }
                else sample.EventRecord.DeCalibrated = false;
                sample.EventRecord.DeModified = true;
            }
        }

        /// <summary>
        /// Requires a non-empty list and checks every unordered pair once with
        /// ValidMultiPressureSamples; for three files that is (0,1), (0,2) and (1,2). A single-file
        /// list has no pairs and passes.
        /// </summary>
        private static bool CheckCalFilesAreAValidMultiPressureSet(CalibrationSet calibrationSet)
        {
            if (calibrationSet.CalibrationFiles != null && calibrationSet.CalibrationFiles.Count > 0)
            {
                for (int i = 0; i < calibrationSet.CalibrationFiles.Count - 1; i++)
                {
                    var calFile1 = calibrationSet.CalibrationFiles[i];
                    for (int j = i+1; j < calibrationSet.CalibrationFiles.Count; j++)
                    {
                        var calFile2 = calibrationSet.CalibrationFiles[j];
                        if (!ValidMultiPressureSamples(calFile1, calFile2)) return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Applies the same pairwise rule to the sample files.
        /// </summary>
        private static bool CheckSampleFilesAreAValidMultiPressureSet(CalibrationSet calibrationSet)
        {
            if (calibrationSet.SampleFiles != null && calibrationSet.SampleFiles.Count > 0)
            {
                for (int i = 0; i < calibrationSet.SampleFiles.Count-1; i++)
                {
                    var sampleFile1 = calibrationSet.SampleFiles[i];
                    for (int j = i + 1; j < calibrationSet.SampleFiles.Count; j++)
                    {
                        var sampleFile2 = calibrationSet.SampleFiles[j];
                        if (!ValidMultiPressureSamples(sampleFile1, sampleFile2)) return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// One sample matched with one calibration file recorded at the same pressure, aperture,
        /// stretch and electrolyte.
        /// </summary>
        private class MultiPressurePair
        {
            internal BlockadeViewerRecord CalibrationFile;
            internal BlockadeViewerRecord SampleFile;
        }

        /// <summary>
        /// Each sample is paired with the first calibration file, in list order, that passes the
        /// pair check, and a sample with none is left out. Several samples may share one
        /// calibration file.
        /// </summary>
        private static List<MultiPressurePair> ConstructCalGroup(CalibrationSet calibrationSet)
        {
            var retList = new List<MultiPressurePair>();
            foreach (var sample in calibrationSet.SampleFiles)
            {
                foreach (var cal in calibrationSet.CalibrationFiles)
                {
                    if (ValidMultiPressureCalibrationSamplePair(sample, cal))
                    {
                        var add = new MultiPressurePair {CalibrationFile = cal, SampleFile = sample};
                        retList.Add(add);
                        break;
                    }
                }
            }
            return retList;
        }

        /// <summary>
        /// Electrolyte ids are compared case-insensitively through ToUpperInvariant, so "abc" and
        /// "ABC" match.
        /// </summary>
        private static bool ElectrolyteValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            if (calFile.EventRecord.DeElectrolyteId.ToUpperInvariant() != sampleFile.EventRecord.DeElectrolyteId.ToUpperInvariant()) return false;
            return true;
        }

        /// <summary>
        /// Keeps, in order, every calibration file that passes all five matching checks against the
        /// sample; &amp;&amp; stops at the first failing check.
        /// </summary>
        private static List<BlockadeViewerRecord> GetSinglePressureCalFileList(BlockadeViewerRecord sample, CalibrationSet calibrationSet)
        {
            var retList = new List<BlockadeViewerRecord>();
            foreach (var cal in calibrationSet.CalibrationFiles)
            {
                if (VoltageValid(cal, sample) && StretchValid(cal, sample) && NanoporeValid(cal, sample) && PressureValid(cal, sample) && ElectrolyteValid(cal, sample))
                {
                    retList.Add(cal);
                }
            }
            return retList;
        }

        /// <summary>
        /// Apertures must be exactly equal under !=.
        /// </summary>
        private static bool NanoporeValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            if (calFile.EventRecord.DeAperture != sampleFile.EventRecord.DeAperture) return false;
            return true;
        }

        /// <summary>
        /// Pressures match within 0.001, so 10.0005 and 10.0 match but 10.002 and 10.0 don't.
        /// </summary>
        private static bool PressureValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            if (Math.Abs(calFile.EventRecord.DePressure - sampleFile.EventRecord.DePressure) > 0.001) return false;
            return true;
        }

        /// <summary>
        /// Each file must have a near-constant stretch, with min and max DeltaX within 0.1. The
        /// calibration minimum must also lie within ±0.1 of the sample minimum, so a sample minimum
        /// of 5.0 needs a calibration minimum between 4.9 and 5.1. ValidMultiPressureSamples also
        /// calls it with two files of the same kind.
        /// </summary>
        private static bool StretchValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            if (Math.Abs(calFile.EventRecord.DeStatistics.BsMinDeltaX - calFile.EventRecord.DeStatistics.BsMaxDeltaX) > 0.1) return false;
            if (Math.Abs(sampleFile.EventRecord.DeStatistics.BsMinDeltaX - sampleFile.EventRecord.DeStatistics.BsMaxDeltaX) > 0.1) return false;
            if (calFile.EventRecord.DeStatistics.BsMinDeltaX < (sampleFile.EventRecord.DeStatistics.BsMinDeltaX - 0.1)) return false;
            if (calFile.EventRecord.DeStatistics.BsMinDeltaX > (sampleFile.EventRecord.DeStatistics.BsMinDeltaX + 0.1)) return false;
            return true;
        }

        /// <summary>
        /// Each file's bias must be constant, stretch must pass StretchValid, and electrolyte must
        /// match case-insensitively. Aperture and pressure must be exactly equal, unlike the 0.001
        /// tolerance of PressureValid. Any exception, for example from a null reference, returns
        /// false.
        /// </summary>
        private static bool ValidMultiPressureCalibrationSamplePair(BlockadeViewerRecord selectedMultiPointSample, BlockadeViewerRecord calFile)
        {
            try
            {  
                if (selectedMultiPointSample.EventRecord.DeStatistics.BsMinBias != selectedMultiPointSample.EventRecord.DeStatistics.BsMaxBias) return false;
                if (calFile.EventRecord.DeStatistics.BsMinBias != calFile.EventRecord.DeStatistics.BsMaxBias) return false;
                if (!StretchValid(calFile, selectedMultiPointSample)) return false;
                if (selectedMultiPointSample.EventRecord.DeAperture != calFile.EventRecord.DeAperture) return false;
                if (selectedMultiPointSample.EventRecord.DePressure != calFile.EventRecord.DePressure) return false;
                if (selectedMultiPointSample.EventRecord.DeElectrolyteId.ToUpperInvariant() != calFile.EventRecord.DeElectrolyteId.ToUpperInvariant()) return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Decides whether two files of the same kind can be points on one pressure series. They
        /// must be distinct by Equals, share one constant bias, stretch, aperture and electrolyte,
        /// and have dilutions within 0.01. Their pressures must differ by at least 1, so 5 and 5.5
        /// fail while 5 and 6 pass. Exceptions return false.
        /// </summary>
        private static bool ValidMultiPressureSamples(BlockadeViewerRecord one, BlockadeViewerRecord two)
        {
            try
            {
                if (one.Equals(two)) return false;
                if (one.EventRecord.DeStatistics.BsMinBias != one.EventRecord.DeStatistics.BsMaxBias) return false;
                if (two.EventRecord.DeStatistics.BsMinBias != two.EventRecord.DeStatistics.BsMaxBias) return false;
                if (one.EventRecord.DeStatistics.BsMinBias != two.EventRecord.DeStatistics.BsMinBias) return false;
                if (!StretchValid(one, two)) return false;
                if (one.EventRecord.DeAperture != two.EventRecord.DeAperture) return false;
                if (Math.Abs(one.EventRecord.DePressure - two.EventRecord.DePressure) < 1) return false;
                if (one.EventRecord.DeElectrolyteId.ToUpperInvariant() != two.EventRecord.DeElectrolyteId.ToUpperInvariant()) return false;
                if (Math.Abs(one.EventRecord.DeDilution - two.EventRecord.DeDilution) > 0.01) return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Both minimum and maximum bias must match exactly; unlike the multi-pressure checks, the
        /// bias need not be constant within a file.
        /// </summary>
        private static bool VoltageValid(BlockadeViewerRecord calFile, BlockadeViewerRecord sampleFile)
        {
            var result = true;
            if (calFile.EventRecord.DeStatistics.BsMinBias != sampleFile.EventRecord.DeStatistics.BsMinBias) result = false;
            if (calFile.EventRecord.DeStatistics.BsMaxBias != sampleFile.EventRecord.DeStatistics.BsMaxBias) result = false;
            return result;
        }
    }
}
