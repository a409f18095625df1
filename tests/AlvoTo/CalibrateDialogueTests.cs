/*
 * Checks that calibrating a sample against a calibration file rescales the sample's blockade
 * sizes. Both records are built in memory by the Record helper and share one group. The test shows
 * the dialogue, presses a button, then calls CalibrateSample and checks the size factor, the new
 * sizes and the calibrated flag. The Windows collection keeps it from running in parallel with the
 * other form tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlvoTo;
using SyvoVik;
using Xunit;
using static Tests.AlvoTo.FormControls;

namespace Tests.AlvoTo
{
    [Collection("Windows")]
    public class CalibrateDialogueTests
    {
        [Fact]
        public void SinglePressureOkSizesTheClickedSampleFromTheCalibrationFile()
        {
            // 200 nm calibration particles block 0.2% of a 100 nA baseline.
            BlockadeViewerRecord calibration = Record(SaveRecordType.Calibration, 200, 0.18, 0.19, 0.2, 0.21, 0.22);
            // The sample has no known size; its dips of 0.2 and 1.6 on the 100 nA baseline are
            // 0.2% and 1.6% blocked, which is 1 and 8 times the calibration's fraction.
            BlockadeViewerRecord sample = Record(SaveRecordType.Sample, double.NaN, 0.2, 1.6);
            var samples = new List<BlockadeViewerRecord> { sample };
            var calibs = new List<BlockadeViewerRecord> { calibration };
            var group = new AnalysisGroup { Data = new List<BlockadeViewerRecord> { sample, calibration } };

            using (var dialogue = new CalibrateDialogue(samples, 0, calibs, false, true, false, false, group))
            {
                // Loading ticks the clicked sample and the one calibration file, which suits it.
                dialogue.Show();
                Click(dialogue, "buttonX1");

                Assert.True(dialogue.CalibrateSample(0));
                // size³ = factor · blocked fraction: 200³ / 0.2% = 4e9, so 8 times the fraction
                // of a 200 nm particle is a 400 nm particle.
                Assert.Equal(4e9, dialogue.SizeCalibrationFactor(0), 0);
                // Rounding to six places absorbs the floating-point error of the cube root, for
                // example 0.016 × 4e9 = 6.4e7, whose cube root is 400.
                Assert.Equal(new[] { 200.0, 400.0 }, sample.EventRecord.DeData.Select(blockade => Math.Round(blockade.BlockadeSize, 6)));
                Assert.True(sample.EventRecord.DeCalibrated);
            }
        }

        /// <summary>
        /// Every record gets the same aperture, electrolyte, pressure and dilution. Each magnitude
        /// becomes a resistive blockade on a 100 baseline, included in the analysis, and starting
        /// at its index. The calibration's five magnitudes have a mean and median of 0.2.
        /// </summary>
        private static BlockadeViewerRecord Record(SaveRecordType type, double size, params double[] magnitudes)
        {
            var sampleRecord = new SaveRecord
            {
                SrType = type,
                SrGuid = Guid.NewGuid(),
                SrSampleID = type.ToString(),
                SrSize = size,
                SrAperture = "NP200",
                SrElectrolyteID = "PBS",
                SrPressure = 0.5,
                SrDilution = 1,
                SrRawConcentration = 1e9
            };
            return new BlockadeViewerRecord
            {
                EventRecord = new DetectedEventRecord
                {
                    DeSampleRecord = sampleRecord,
                    DeID = sampleRecord.SrGuid,
                    DeData = magnitudes.Select((magnitude, i) => new Blockade
                    {
                        BlockadeMagnitude = magnitude,
                        BlockadeBaseline = 100,
                        BlockadeIsResistive = true,
                        BlockadeIncludeInAnalysis = true,
                        BlockadeStartTime = i
                    }).ToList(),
                    DeStatistics = new BlockadeStats { BsEndTime = 10, BsMinBias = 0.1, BsMaxBias = 0.1, BsMinDeltaX = 45, BsMaxDeltaX = 45 }
                }
            };
        }
    }
}
