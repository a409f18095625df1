/*
 * Generates blockade durations from a known rate model for calibration particles of -25 mV and for
 * sample particles of chosen zeta. ZetaAnalysis is then run over the group. The test checks that
 * each sample particle gets back the zeta used to make its durations, that a particle with an
 * unfittable duration profile gets NaN and is counted as high variance, and that the sample takes
 * its size from the 200 nm calibration. A group with only a sample record must throw ZetaError
 * with InvalidNumberOfCalibrationFiles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SyvoVik;
using SyvoVik.aData;
using SyvoVik.Zeta;
using Xunit;

namespace Tests.SyvoVik
{
    public class ZetaAnalysisTests
    {
        // In this pore and electrolyte (nanopore zeta -11 mV, bias 0.1) a particle crosses at
        // rate = pressure / 10 + (zeta + 11) / 5.
        private static double Rate(double pressure, double zeta) => pressure / 10 + (zeta + 11) / 5;

        [Fact]
        public void SampleParticlesGetTheZetaTheirDurationsImplyAgainstTheCalibration()
        {
            // Calibration particles of -25 mV at two pressures give the reference.
            var calibrations = new[] { 50.0, 100.0 }.Select(pressure =>
                Record(SaveRecordType.Calibration, (pressure, Durations(Rate(pressure, -25))))).ToList();
            // The last particle's durations shrink towards the low levels: no transit fits them.
            List<DataPair> scrambled = Durations(Rate(50, -20));
            // The X levels keep their order and only the durations are reversed, by pairing index
            // i with Count - 1 - i.
            scrambled = scrambled.Select((level, i) => new DataPair(level.X, scrambled[scrambled.Count - 1 - i].Y)).ToList();
            // Three pressures and four zetas. The repeated -30 at 100 and 75 shows that pressure
            // is taken out of the result.
            var sample = Record(SaveRecordType.Sample,
                (75, Durations(Rate(75, -40))),
                (50, Durations(Rate(50, -20))),
                (100, Durations(Rate(100, -30))),
                (75, Durations(Rate(75, -30))),
                (50, scrambled));
            var group = new AnalysisGroup { Data = new List<BlockadeViewerRecord> { sample }.Concat(calibrations).ToList() };

            var analysis = new ZetaAnalysis(group);
            analysis.AnalyseGroup();

            // The default double equality treats NaN as equal to NaN, so the fifth entry is
            // checked for NaN.
            Assert.Equal(new[] { -40.0, -20.0, -30.0, -30.0, double.NaN },
                sample.EventRecord.DeData.Select(blockade => Math.Round(blockade.BlockadeZetaPotential, 6)));
            CalibrationResult result = Assert.Single(analysis.CalibrationResults);
            // Five particles, four fitted and one rejected for high variance: the scrambled one.
            Assert.Equal((5, 4, 1), (result.ParticleCount, result.Success, result.HighVar));
            // Charge shows only on calibrated records: the sample is sized from the 200 nm
            // calibration particles, which block as much as its own.
            Assert.True(sample.EventRecord.DeCalibrated);
            Assert.All(sample.EventRecord.DeData, blockade => Assert.Equal(200, blockade.BlockadeSize, 6));
            // (-40 - 20 - 30 - 30) / 4 = -30, so the NaN particle is left out of the mean.
            Assert.Equal(-30, sample.EventRecord.DeStatistics.BsMeanZetaPotential, 6);
        }

        [Fact]
        public void AGroupWithoutCalibrationFilesIsNotAValidCalibrationSet()
        {
            var group = new AnalysisGroup
            {
                Data = new List<BlockadeViewerRecord> { Record(SaveRecordType.Sample, (50, Durations(Rate(50, -20)))) }
            };

            // The only record is a sample, so no calibration reference exists.
            var error = Assert.Throws<ZetaError>(() => new ZetaAnalysis(group).AnalyseGroup());
            Assert.Equal(ZetaAnalysis.InvalidNumberOfCalibrationFiles, error.Message);
        }

        // At level f of its maximum a particle is (f^(-3/4) - 1) / rate away from the narrow end.
        private static List<DataPair> Durations(double rate)
        {
            // At level 0.5 the duration is (0.5^-0.75 - 1) / rate ≈ 0.682 / rate. Lower levels
            // give longer durations.
            return new[] { 0.1, 0.3, 0.5, 0.7, 0.9 }.Select(level => new DataPair(level, (Math.Pow(level, -0.75) - 1) / rate)).ToList();
        }

        private static BlockadeViewerRecord Record(SaveRecordType type, params (double pressure, List<DataPair> durations)[] particles)
        {
            // SrSize is 200 only for calibration records and NaN for the sample, so any sample
            // size must come from the calibration.
            var sampleRecord = new SaveRecord
            {
                SrType = type,
                SrGuid = Guid.NewGuid(),
                SrSampleID = type.ToString(),
                SrSize = type == SaveRecordType.Calibration ? 200 : double.NaN,
                SrAperture = "NP200",
                SrElectrolyteID = "PBS",
                SrDilution = 1,
                SrMembraneCharge = -11,
                SrParticleCharge = -25
            };
            // Every particle in every record has the same magnitude, baseline and bias, so only
            // pressure and durations differ between them.
            return new BlockadeViewerRecord
            {
                EventRecord = new DetectedEventRecord
                {
                    DeSampleRecord = sampleRecord,
                    DeID = sampleRecord.SrGuid,
                    DeData = particles.Select((particle, i) => new Blockade
                    {
                        BlockadeMagnitude = 0.2,
                        BlockadeBaseline = 100,
                        BlockadeBias = 0.1,
                        BlockadeAppliedPressure = particle.pressure,
                        BlockadeIsResistive = true,
                        BlockadeIncludeInAnalysis = true,
                        BlockadeStartTime = i,
                        Durations = particle.durations
                    }).ToList(),
                    DeStatistics = new BlockadeStats { BsEndTime = 10, BsMinBias = 0.1, BsMaxBias = 0.1, BsMinDeltaX = 45, BsMaxDeltaX = 45 }
                }
            };
        }
    }
}
