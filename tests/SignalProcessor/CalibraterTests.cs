/*
 * Calibrates a sample against calibration particles of known size, then checks the sizes and
 * concentration worked out for the sample's blockades. Record builds a BlockadeViewerRecord whose
 * DeID is its SaveRecord's GUID, and the CalibrationSet pairs the two records by these IDs. Both
 * records share aperture, electrolyte, pressure, bias, stretch, dilution and raw concentration.
 * They differ only in type, size and blockade magnitudes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using global::SignalProcessor.Calibration;
using SyvoVik;
using Xunit;

namespace Tests.SignalProcessor
{
    public class CalibraterTests
    {
        [Fact]
        public void CalibrationParticlesOfKnownSizeSizeTheSample()
        {
            // Calibration particles of 200 nm block 0.2% of a 100 nA baseline.
            BlockadeViewerRecord calibration = Record(SaveRecordType.Calibration, 200, 0.18, 0.19, 0.2, 0.21, 0.22);
            // Against the calibration's mean of 0.2, these magnitudes have ratios 1, 2 and 8.
            BlockadeViewerRecord sample = Record(SaveRecordType.Sample, double.NaN, 0.2, 0.4, 1.6);
            var group = new AnalysisGroup
            {
                Data = new List<BlockadeViewerRecord> { sample, calibration },
                CalibrationSets = new List<CalibrationSet>
                {
                    new CalibrationSet
                    {
                        SampleIds = new List<Guid> { sample.EventRecord.DeID },
                        CalibrationIds = new List<Guid> { calibration.EventRecord.DeID }
                    }
                }
            };

            // Mean mode takes the calibration's mean magnitude: (0.18 + 0.19 + 0.2 + 0.21 + 0.22)
            // / 5 = 0.2.
            Calibrater.CalibrateGroup(group, true, false, false, false, CalibrationMode.Mean);

            Assert.True(sample.EventRecord.DeCalibrated);
            // Size goes with the cube root of the blocked fraction: 2 and 8 times the fraction of
            // a 200 nm particle give 252 nm and 400 nm.
            Assert.Equal(new[] { 200.0, 251.984, 400.0 },
                sample.EventRecord.DeData.Select(blockade => Math.Round(blockade.BlockadeSize, 3)));
            // In the same time the sample gives 3 blockades to the calibration's 5, so it holds 3/5
            // of the calibration's concentration.
            Assert.Equal(6e8, sample.EventRecord.DeConcentration, 1);
        }

        private static BlockadeViewerRecord Record(SaveRecordType type, double size, params double[] magnitudes)
        {
            // Both records start from a raw concentration of 1e9 at dilution 1, so the sample's
            // 3/5 share gives 6e8.
            var sampleRecord = new SaveRecord
            {
                SrType = type,
                SrGuid = Guid.NewGuid(),
                SrSize = size,
                SrAperture = "NP200",
                SrElectrolyteID = "PBS",
                SrPressure = 0.5,
                SrDilution = 1,
                SrRawConcentration = 1e9
            };
            // Blockade start times are 0, 1, 2 and so on, so all five calibration blockades and
            // all three sample blockades fall before the statistics' end time of 10.
            var record = new BlockadeViewerRecord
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
            return record;
        }
    }
}
