using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvoVik.Zeta
{
    /// <summary>
    /// Particle charge (zeta potential) of a group's samples from their blockade durations. A
    /// particle's transit rate through the cone of the pore (see ZetaSampleFile) is the sum of the
    /// flow the pressure drives and of the electrokinetic drive bias·(particle zeta − nanopore
    /// zeta): rate = pressureRate·pressure + chargeRate·bias·(zeta − nanopore zeta). The
    /// calibration files hold particles of known zeta (SrParticleCharge) in an electrolyte of known
    /// nanopore zeta (SrMembraneCharge); fitted over their particles at two or more pressures they
    /// give both rates, and each sample particle's zeta then follows from its own rate, pressure
    /// and bias. The results go to the blockades (BlockadeZetaPotential and its R²) and, through
    /// the record statistics, to the mean and mode zeta the viewer shows.
    /// </summary>
    public class ZetaAnalysis
    {
        public const string InvalidNumberOfCalibrationFiles =
            "A charge calibration needs two or more calibration files of particles of known size, recorded on one nanopore, electrolyte and stretch.";

        public const string NoValidSampleFiles =
            "No sample file was recorded on the nanopore, electrolyte and stretch of the calibration files.";

        /// <summary>
        /// Stretches (min delta X) closer than this count as the same, as in the calibrations.
        /// </summary>
        private const double StretchTolerance = 0.1;

        private readonly AnalysisGroup _group;

        public ZetaAnalysis(AnalysisGroup group)
        {
            _group = group;
        }

        public CalibrationSet CalibrationSet { get; private set; }

        /// <summary>
        /// The samples to analyse; callers may narrow the list between PrepareAnalysis and
        /// AnalyseGroup.
        /// </summary>
        public List<BlockadeViewerRecord> SampleFiles => CalibrationSet?.SampleFiles;

        public List<CalibrationResult> CalibrationResults { get; private set; }

        /// <summary>
        /// Takes the group's calibration files, which must agree on nanopore, electrolyte and
        /// stretch and have a particle size, and the sample files recorded under the same.
        /// </summary>
        public void PrepareAnalysis()
        {
            var calibrationFiles = _group.Data.Where(record => record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration).ToList();
            if (calibrationFiles.Count < 2 ||
                calibrationFiles.Any(record => !SameConditions(record, calibrationFiles[0]) || !(record.EventRecord.DeSize > 0)))
            {
                throw new ZetaError(InvalidNumberOfCalibrationFiles);
            }

            var sampleFiles = _group.Data.Where(record => record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Sample &&
                                                          SameConditions(record, calibrationFiles[0])).ToList();
            if (sampleFiles.Count == 0)
            {
                throw new ZetaError(NoValidSampleFiles);
            }

            CalibrationSet = new CalibrationSet
            {
                CalibrationFiles = calibrationFiles,
                SampleFiles = sampleFiles
            };
        }

        /// <summary>
        /// Prepares the analysis if that was not done, then gives every sample file its particle
        /// charges and one CalibrationResult. Calibration files whose particles do not span two
        /// pressures give no reference, and then no sample particle gets a charge.
        /// </summary>
        public void AnalyseGroup()
        {
            if (CalibrationSet == null)
            {
                PrepareAnalysis();
            }
            if (SampleFiles.Count == 0)
            {
                throw new ZetaError(NoValidSampleFiles);
            }

            var calibrationFiles = CalibrationSet.CalibrationFiles.Select(record => new ZetaSampleFile(record)).ToList();
            var sampleFiles = SampleFiles.Select(record => new ZetaSampleFile(record)).ToList();
            double membraneZeta = CalibrationSet.CalibrationFiles[0].EventRecord.DeSampleRecord.SrMembraneCharge;
            double sizeFactor = SizeFactor(CalibrationSet.CalibrationFiles);
            bool referenced = Reference(calibrationFiles, out double pressureRate, out double chargeRate) && !double.IsNaN(sizeFactor);

            CalibrationResults = sampleFiles
                .Select(sample => referenced
                    ? sample.Analyse(pressureRate, chargeRate, membraneZeta, sizeFactor, CalibrationSet.CalibrationFiles)
                    : sample.Unsuitable())
                .ToList();
        }

        /// <summary>
        /// Least squares of rate = pressureRate·pressure + chargeRate·drive over the calibration
        /// particles with a good transit, drive being bias·(particle zeta − nanopore zeta) of their
        /// file. False when pressure and drive cannot be told apart (one pressure only).
        /// </summary>
        private static bool Reference(List<ZetaSampleFile> calibrationFiles, out double pressureRate, out double chargeRate)
        {
            double pp = 0, pd = 0, dd = 0, pr = 0, dr = 0;
            foreach (var file in calibrationFiles)
            {
                var sampleRecord = file.Record.EventRecord.DeSampleRecord;
                double zeta = sampleRecord.SrParticleCharge - sampleRecord.SrMembraneCharge;
                foreach (var transit in file.Transits().Where(transit => transit.Good))
                {
                    double drive = transit.Bias * zeta;
                    if (double.IsNaN(drive) || double.IsNaN(transit.Pressure))
                    {
                        continue;
                    }
                    pp += transit.Pressure * transit.Pressure;
                    pd += transit.Pressure * drive;
                    dd += drive * drive;
                    pr += transit.Pressure * transit.Rate;
                    dr += drive * transit.Rate;
                }
            }

            double determinant = pp * dd - pd * pd;
            pressureRate = (pr * dd - dr * pd) / determinant;
            chargeRate = (dr * pp - pr * pd) / determinant;
            return determinant > 1e-6 * pp * dd && chargeRate != 0;
        }

        /// <summary>
        /// Least-squares slope through the origin of size³ = factor·|magnitude / baseline| over the
        /// calibration particles, as in the other calibrations; NaN when there are none.
        /// </summary>
        private static double SizeFactor(List<BlockadeViewerRecord> calibrationFiles)
        {
            double sum = 0, squares = 0;
            foreach (var file in calibrationFiles)
            {
                double size3 = Math.Pow(file.EventRecord.DeSize, 3);
                foreach (var blockade in file.EventRecord.DeData)
                {
                    double ratio = Math.Abs(blockade.BlockadeMagnitude / blockade.BlockadeBaseline);
                    if (!(Math.Abs(blockade.BlockadeBaseline) >= 0.00001) || double.IsNaN(ratio))
                    {
                        continue;
                    }
                    sum += ratio * size3;
                    squares += ratio * ratio;
                }
            }
            return squares > 0 ? sum / squares : double.NaN;
        }

        private static bool SameConditions(BlockadeViewerRecord one, BlockadeViewerRecord two)
        {
            return one.EventRecord.DeAperture == two.EventRecord.DeAperture &&
                   string.Equals(one.EventRecord.DeElectrolyteId, two.EventRecord.DeElectrolyteId, StringComparison.OrdinalIgnoreCase) &&
                   !(Math.Abs(one.EventRecord.DeStatistics.BsMinDeltaX - two.EventRecord.DeStatistics.BsMinDeltaX) > StretchTolerance);
        }
    }
}
