using System;
using System.Collections.Generic;
using System.Linq;
using SyvoVik.aData;

namespace SyvoVik.Zeta
{
    /// <summary>
    /// One record taken into the charge analysis. A particle's transit is read from its
    /// blockade's durations at levels of the maximum (Blockade.Durations, written when the data
    /// are processed with the charge duration output). The blockade goes with the inverse fourth
    /// power of the pore radius at the particle, so at level f of the maximum the radius is
    /// f^(-1/4) times that of the narrow end. The flow through the cone carries the particle from
    /// there to the narrow end in a time proportional to radius³ − (narrow radius)³, so
    /// f^(-3/4) − 1 = rate · duration; the rate is fitted through the origin over the levels.
    /// </summary>
    public class ZetaSampleFile
    {
        public const string NoDurationMessage = "The data hold no charge duration results.";

        /// <summary>
        /// A particle whose fit explains less of the spread of its levels than this has a high
        /// variance and gets no charge.
        /// </summary>
        private const double MinimumR2 = 0.9;

        public ZetaSampleFile(BlockadeViewerRecord record)
        {
            if (record.EventRecord.DeData == null ||
                !record.EventRecord.DeData.Any(blockade => blockade.Durations != null && blockade.Durations.Count > 0))
            {
                throw new ZetaError(NoDurationMessage);
            }
            Record = record;
        }

        public BlockadeViewerRecord Record { get; }

        internal class Transit
        {
            internal Blockade Blockade;
            internal double Rate = double.NaN;
            internal double R2 = double.NaN;
            internal double Pressure;
            internal double Bias;

            internal bool Good => !double.IsNaN(Rate) && R2 >= MinimumR2;
            internal bool HighVariance => !double.IsNaN(Rate) && !(R2 >= MinimumR2);
        }

        /// <summary>
        /// The transit of every particle of the record, in the order of its blockades.
        /// </summary>
        internal List<Transit> Transits()
        {
            return Record.EventRecord.DeData.Select(Fit).ToList();
        }

        /// <summary>
        /// The pressure is the one recorded with the blockade, else the record's; the bias
        /// likewise. Fewer than two usable levels leave the rate NaN.
        /// </summary>
        private Transit Fit(Blockade blockade)
        {
            var transit = new Transit
            {
                Blockade = blockade,
                Pressure = double.IsNaN(blockade.BlockadeAppliedPressure) ? Record.EventRecord.DePressure : blockade.BlockadeAppliedPressure,
                Bias = double.IsNaN(blockade.BlockadeBias) ? Record.EventRecord.DeStatistics.BsMaxBias : blockade.BlockadeBias
            };
            var levels = (blockade.Durations ?? new List<DataPair>())
                .Where(level => level.X > 0 && level.X < 1 && level.Y > 0 && !double.IsInfinity(level.Y))
                .Select(level => (time: level.Y, radius3: Math.Pow(level.X, -0.75) - 1)).ToList();
            if (levels.Count < 2)
            {
                return transit;
            }
            transit.Rate = levels.Sum(level => level.time * level.radius3) / levels.Sum(level => level.time * level.time);
            double mean = levels.Average(level => level.radius3);
            double total = levels.Sum(level => (level.radius3 - mean) * (level.radius3 - mean));
            double error = levels.Sum(level => Math.Pow(level.radius3 - transit.Rate * level.time, 2));
            transit.R2 = 1 - error / total;
            return transit;
        }

        /// <summary>
        /// Gives each particle with a good transit the zeta potential at which the reference rate,
        /// pressureRate·pressure + chargeRate·bias·(zeta − membraneZeta), equals its own; the others
        /// get none. A record with any charged particle is marked calibrated (first sized with
        /// sizeFactor if it had no size calibration), lists the calibration files, and has its
        /// fractions and statistics brought up to date.
        /// </summary>
        internal CalibrationResult Analyse(double pressureRate, double chargeRate, double membraneZeta, double sizeFactor,
            List<BlockadeViewerRecord> calibrationFiles)
        {
            var record = Record.EventRecord;
            var result = new CalibrationResult { ParticleCount = record.DeData.Count };
            foreach (var transit in Transits())
            {
                double zeta = double.NaN;
                if (transit.Good)
                {
                    zeta = membraneZeta + (transit.Rate - pressureRate * transit.Pressure) / (chargeRate * transit.Bias);
                }
                else if (transit.HighVariance)
                {
                    result.HighVar++;
                }
                if (double.IsNaN(zeta) || double.IsInfinity(zeta))
                {
                    transit.Blockade.BlockadeZetaPotential = transit.Blockade.BlockadeZetaPotentialR2 = double.NaN;
                    continue;
                }
                transit.Blockade.BlockadeZetaPotential = zeta;
                transit.Blockade.BlockadeZetaPotentialR2 = transit.R2;
                result.Success++;
            }
            record.DeModified = true;
            result.Result = string.Format("{0}: {1} of {2} particles calibrated for charge, {3} with high variance",
                record.DeSampleName, result.Success, result.ParticleCount, result.HighVar);
            if (result.Success == 0)
            {
                return result;
            }

            if (!record.DeCalibrated)
            {
                Size(sizeFactor);
            }
            record.DeCalibrated = true;
            record.DeCalibrationFiles = calibrationFiles.Select(file => file.EventRecord).ToList();
            if (Record.Fractions != null)
            {
                foreach (var fraction in Record.Fractions)
                {
                    fraction.Update(Record, true);
                }
            }
            record.DeStatistics.UpdateStats(Record, null, true, true);
            return result;
        }

        /// <summary>
        /// Unsuitable calibration data: no particle gets a charge.
        /// </summary>
        internal CalibrationResult Unsuitable()
        {
            foreach (var blockade in Record.EventRecord.DeData)
            {
                blockade.BlockadeZetaPotential = blockade.BlockadeZetaPotentialR2 = double.NaN;
            }
            return new CalibrationResult
            {
                ParticleCount = Record.EventRecord.DeData.Count,
                Result = string.Format("{0}: no particle calibrated for charge, the calibration files give no reference (it needs their particles at two or more pressures)",
                    Record.EventRecord.DeSampleName)
            };
        }

        /// <summary>
        /// Size is the cube root of |magnitude / baseline| · factor, as in the other calibrations;
        /// the volume divisor is 8 for qMicro (µm) and 8e9 otherwise.
        /// </summary>
        private void Size(double sizeFactor)
        {
            var record = Record.EventRecord;
            double divisor = record.DeSampleRecord.DeviceType == DeviceType.Qmicro ? 8.0 : 8e9;
            foreach (var blockade in record.DeData)
            {
                if (Math.Abs(blockade.BlockadeBaseline) < 0.00001)
                {
                    continue;
                }
                double volume = Math.Abs(blockade.BlockadeMagnitude / blockade.BlockadeBaseline) * sizeFactor;
                blockade.BlockadeVolume = 4.0 * (volume / divisor) * Math.PI / 3.0;
                blockade.BlockadeSize = Math.Pow(volume, 1.0 / 3.0);
            }
            record.DeSizeCalibrationFactor = sizeFactor;
        }
    }
}
