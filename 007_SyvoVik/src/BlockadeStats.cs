/*
 * Collects summary statistics for one set of detected blockades, stores them under protobuf field
 * numbers, and writes them out as CSV lines, one delimited spreadsheet row, a plain-text report or
 * an RTF report. UpdateStats fills the object. It chooses the concentration limit, then rebuilds
 * the size, normalized magnitude, charge, duration and FWHM histograms from the record's
 * blockades, optionally restricted by a fraction's filter. It then copies each histogram's count,
 * extremes, moments, mode and bin size into the Bs properties. Run time, rate and concentration
 * come from the record's own stored statistics, and some branches scale them by the share of
 * blockades counted. The output methods only read properties, so they show the constructor's NaN
 * and extreme start values until UpdateStats has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using DW.RtfWriter;
using System.Linq;
using SyvoVik;
using SyvoVik.aData;
using ProtoBuf;

namespace SyvoVik
{
    /// <summary>
    /// With protobuf-net, only the members tagged ProtoMember are written, so the histograms,
    /// QMicro, DeCalibrationFiles, FilterApplied, ConcentrationSizeFraction, SampleSaveRecord and
    /// BsD90D10 are not stored. Stored data is matched by field number, so an existing number must
    /// keep its meaning and a new member needs an unused number.
    /// </summary>
    [ProtoContract]
    public class BlockadeStats
    {
        /// <summary>
        /// Backing fields for the blockade size properties below. The properties add no logic, so
        /// writing a field directly has the same effect as using its property.
        /// </summary>
        private double _blockadeSizeMaximum;
        private double _blockadeSizeMean;
        private double _blockadeSizeStd;
        private double _blockadeSizeMedian;
        private double _blockadeSizeMode;
        private double _blockadeSizeMinimum;
        private double _blockadeSizeModeRange;
        private double _blockadeSizeOptimalBinSize;
        private double _blockadeSizeVariance;

        /// <summary>
        /// Backing fields for BsD10 and BsD90. UpdateStats copies both from SizeHistogram, and
        /// BsD90D10 divides one by the other.
        /// </summary>
        private double _bsD10;
        private double _bsD90;

        /// <summary>
        /// Histograms are kept between UpdateStats calls. The Update methods reuse an existing
        /// instance and clear it rather than replace it, so bin size settings made on a histogram
        /// carry over to the next rebuild.
        /// </summary>
        private ChargeHistogram _chargeHistogram;
        private DurationHistogram _durationHistogram;
        private MagnitudeHistogram _sizeHistogram;
        private FWHMHistogram _fwhmHistogram;
        private MagnitudeHistogram _normalizedMagnitudeHistogram;

        /// <summary>
        /// Statistics start as NaN, counts start at zero, and the run-level trace, fitted, residual
        /// and RMS maxima start at Double.MinValue with their minima at Double.MaxValue. The
        /// duration and FWHM maxima also start at Double.MinValue, while their minima start as NaN.
        /// The outputs print these start values unchanged until UpdateStats copies in real ones.
        /// </summary>
        public BlockadeStats()
        {
            QMicro = false;

            // SrToRTF prints the zeta lines only when BsMeanZetaPotential is not NaN, so a new
            // instance's RTF report has no zeta section.
            BsMeanZetaPotential = double.NaN;
            BsZetaPotentialStd = double.NaN;
            BsModeZetaPotential = double.NaN;
            BsZetaPotentialModeRange = double.NaN;

            // Every output multiplies this value by 60, so NaN here prints as NaN in the particle
            // rate line.
            BsBlockadeFrequency = double.NaN;

            // These values are copied from the record's stored statistics in UpdateStats. They are
            // never computed here.
            BsMaxTraceValue = Double.MinValue;
            BsMaxFittedValue = Double.MinValue;
            BsMaxResidualValue = Double.MinValue;
            BsMaxRMSValue = Double.MinValue;
            BsMinTraceValue = Double.MaxValue;
            BsAverageTraceValue = 0;
            BsMinFittedValue = Double.MaxValue;
            BsMinResidualValue = Double.MaxValue;
            BsMinRMSValue = Double.MaxValue;

            // BsStartTime and BsEndTime both start at zero, so a new instance reports a run time
            // of 0.0 s.
            BsStartTime = 0;
            BsEndTime = 0;
            BsBlockadeCount = 0;

            BsBlockadeDurationMaximum = Double.MinValue;
            BsBlockadeDurationMean = Double.NaN;
            BsBlockadeDurationStd = Double.NaN;
            BsBlockadeDurationMedian = Double.NaN;
            BsBlockadeDurationMinimum = Double.NaN;
            BsBlockadeDurationMode = Double.NaN;
            BsBlockadeDurationModeRange = Double.NaN;
            BsBlockadeDurationVariance = Double.NaN;

            BsBlockadeFWHMDurationMaximum = Double.MinValue;
            BsBlockadeFWHMDurationMean = Double.NaN;
            BsBlockadeFWHMDurationStd = Double.NaN;
            BsBlockadeFWHMDurationModeRange = Double.NaN;
            BsBlockadeFWHMDurationMedian = Double.NaN;
            BsBlockadeFWHMDurationMinimum = Double.NaN;
            BsBlockadeFWHMDurationMode = Double.NaN;
            BsBlockadeFWHMDurationVariance = Double.NaN;

            // Each assignment goes through a property into the matching backing field declared
            // above.
            BsBlockadeSizeMaximum = Double.NaN;
            BsBlockadeSizeMean = Double.NaN;
            BsBlockadeSizeStd = Double.NaN;
            BsBlockadeSizeModeRange = Double.NaN;
            BsBlockadeSizeMedian = Double.NaN;
            BsBlockadeSizeMinimum = Double.NaN;
            BsBlockadeSizeMode = Double.NaN;
            BsBlockadeSizeVariance = Double.NaN;

            // Mode counts are integers, so they start at zero rather than NaN.
            BsBlockadeDurationModeCount = 0;
            BsBlockadeFWHMDurationModeCount = 0;
            BsBlockadeSizeModeCount = 0;

            // With both flags false, the size lines report blockade magnitude in nA rather than a
            // diameter or a volume.
            BsUsesCalibratedValues = false;
            BsUsesVolumeForSize = false;

            // The concentration lines in each report need a value that is not NaN, so a new
            // instance prints no concentration lines and the spreadsheet row gets NaN cells.
            BsParticleConcentration = double.NaN;

            // Chained assignment puts NaN in both bias limits and both stretch limits, so Applied
            // Stretch and Applied Voltage print as N/A, or as an empty value for stretch in the
            // RTF report.
            BsMinBias = BsMinDeltaX = double.NaN;
            BsMaxBias = BsMaxDeltaX = double.NaN;
        }

        /// <summary>
        /// Plain accessors with no checks. UpdateChargeHistogram creates the histogram when this is
        /// null, so a value set here is reused as the starting histogram on the next update.
        /// </summary>
        public ChargeHistogram ChargeHistogram
        {
            get { return _chargeHistogram; }
            set { _chargeHistogram = value; }
        }

        /// <summary>
        /// UpdateDurationHistogram rebuilds this histogram in place. UpdateStats then reads its bin
        /// count, extremes, moments and mode into the duration statistics.
        /// </summary>
        public DurationHistogram DurationHistogram
        {
            get { return _durationHistogram; }
            set { _durationHistogram = value; }
        }

        /// <summary>
        /// Holds either sizes or raw magnitudes, depending on the calibration switch in
        /// UpdateSizeHistogram. UpdateStats reads its count as the blockade count.
        /// </summary>
        public MagnitudeHistogram SizeHistogram
        {
            get { return _sizeHistogram; }
            set { _sizeHistogram = value; }
        }

        /// <summary>
        /// Built with Normalized set and never in size mode. UpdateStats uses its mean and standard
        /// deviation for the di_I statistics.
        /// </summary>
        public MagnitudeHistogram NormalizedMagnitudeHistogram
        {
            get { return _normalizedMagnitudeHistogram; }
            set { _normalizedMagnitudeHistogram = value; }
        }

        /// <summary>
        /// UpdateFwhmHistogram rebuilds this histogram in place. UpdateStats also reads its InvMean
        /// into BsInvFWHMMean.
        /// </summary>
        public FWHMHistogram FwhmHistogram
        {
            get { return _fwhmHistogram; }
            set { _fwhmHistogram = value; }
        }

        /// <summary>
        /// Not stored. UpdateStats copies it from the record's DeStatistics. It chooses µm rather
        /// than nm, changes number formats, and lets a concentration of exactly zero be printed.
        /// </summary>
        public bool QMicro { get; set; }

        /// <summary>
        /// The zeta statistics are copied from ChargeHistogram in UpdateStats, or set to NaN when
        /// there is no histogram. Field numbers 60 to 75 are marked as not required.
        /// </summary>
        [ProtoMember(60, IsRequired = false)]        
        public double BsMeanZetaPotential { get; set; }

        [ProtoMember(65, IsRequired = false)]        
        public double BsZetaPotentialStd { get; set; }
        
        [ProtoMember(70, IsRequired = false)]        
        public double BsModeZetaPotential { get; set; }

        [ProtoMember(75, IsRequired = false)]        
        public double BsZetaPotentialModeRange { get; set; }

        /// <summary>
        /// Every output multiplies this by 1000 before printing, and the text reports label the
        /// result pA. A value that is NaN or not positive prints as N/A.
        /// </summary>
        [ProtoMember(50)]        
        public double BsAverageRMSValue { get; set; }
        
        /// <summary>
        /// Copied from the record's stored statistics. The text reports show it with two decimals,
        /// labelled nA.
        /// </summary>
        [ProtoMember(3)]        
        public double BsAverageTraceValue { get; set; }
        
        /// <summary>
        /// UpdateStats sets this from SizeHistogram.Count. It therefore counts only blockades
        /// marked for analysis that also passed any fraction limit, not every detected blockade.
        /// </summary>
        [ProtoMember(21)]        
        public int BsBlockadeCount { get; set; }
        
        /// <summary>
        /// Taken from DurationHistogram.BinCount after each rebuild.
        /// </summary>
        [ProtoMember(39)]        
        public int BsBlockadeDurationBinCount { get; set; }

        /// <summary>
        /// Starts at Double.MinValue rather than NaN and is replaced by
        /// DurationHistogram.MaxDataValue in UpdateStats.
        /// </summary>
        [ProtoMember(37)]        
        public double BsBlockadeDurationMaximum { get; set; }
        
        [ProtoMember(31)]        
        public double BsBlockadeDurationMean { get; set; }
        
        [ProtoMember(32)]        
        public double BsBlockadeDurationMedian { get; set; }
        
        [ProtoMember(36)]        
        public double BsBlockadeDurationMinimum { get; set; }
        
        [ProtoMember(33)]        
        public double BsBlockadeDurationMode { get; set; }

        /// <summary>
        /// Half the duration histogram's bin width, printed as the ± figure beside the mode. For
        /// example, a 0.40 ms bin gives ±0.20.
        /// </summary>
        [ProtoMember(80, IsRequired = false)]
        public double BsBlockadeDurationModeRange { get; set; }

        /// <summary>
        /// Number of blockades in the modal bin of the duration histogram.
        /// </summary>
        [ProtoMember(34)]        
        public int BsBlockadeDurationModeCount { get; set; }

        [ProtoMember(81, IsRequired = false)]
        public double BsBlockadeDurationStd { get; set; }

        /// <summary>
        /// Equals DurationHistogram.BinSize after an update, including when the histogram picks its
        /// own bin size.
        /// </summary>
        [ProtoMember(38)]        
        public double BsBlockadeDurationOptimalBinSize { get; set; }
        
        [ProtoMember(35)]        
        public double BsBlockadeDurationVariance { get; set; }
        
        /// <summary>
        /// Blockades per second of analysed run time. Every output multiplies it by 60 to show
        /// particles per minute, so 300 blockades over 120 s gives 2.5 here and 150.0 in the
        /// reports.
        /// </summary>
        [ProtoMember(2)]        
        public double BsBlockadeFrequency { get; set; }
        
        [ProtoMember(48)]        
        public int BsBlockadeFWHMDurationBinCount { get; set; }

        [ProtoMember(46)]        
        public double BsBlockadeFWHMDurationMaximum { get; set; }
        
        [ProtoMember(40)]        
        public double BsBlockadeFWHMDurationMean { get; set; }

        /// <summary>
        /// Both text outputs and the spreadsheet row multiply this by 1.96 before printing it in
        /// the SD position. For example, 0.50 ms prints as 0.98.
        /// </summary>
        [ProtoMember(90, IsRequired = false)]
        public double BsBlockadeFWHMDurationStd { get; set; }
        
        [ProtoMember(41)]        
        public double BsBlockadeFWHMDurationMedian { get; set; }
        
        [ProtoMember(45)]        
        public double BsBlockadeFWHMDurationMinimum { get; set; }
        
        [ProtoMember(42)]        
        public double BsBlockadeFWHMDurationMode { get; set; }

        /// <summary>
        /// Half the FWHM histogram's bin width, used as the ± figure beside the FWHM mode.
        /// </summary>
        [ProtoMember(91, IsRequired = false)]
        public double BsBlockadeFWHMDurationModeRange { get; set; }

        [ProtoMember(43)]        
        public int BsBlockadeFWHMDurationModeCount { get; set; }
        
        [ProtoMember(47)]        
        public double BsBlockadeFWHMDurationOptimalBinSize { get; set; }
        
        [ProtoMember(44)]        
        public double BsBlockadeFWHMDurationVariance { get; set; }
        
        /// <summary>
        /// Taken from SizeHistogram.BinCount. It is written by BsSaveAsCSV but not used by the
        /// other outputs.
        /// </summary>
        [ProtoMember(30)]        
        public int BsBlockadeSizeBinCount { get; set; }
        
        /// <summary>
        /// Size statistics are in whatever unit SizeHistogram was built with: volume, diameter or
        /// magnitude, depending on calibration.
        /// </summary>
        [ProtoMember(28)]        
        public double BsBlockadeSizeMaximum { get { return _blockadeSizeMaximum; } set { _blockadeSizeMaximum = value; } }

        [ProtoMember(22)]        
        public double BsBlockadeSizeMean { get { return _blockadeSizeMean; } set { _blockadeSizeMean = value; } }

        /// <summary>
        /// The outputs print this as the SD next to the mean size, with a precision that depends on
        /// calibration, volume mode and QMicro.
        /// </summary>
        [ProtoMember(100, IsRequired = false)]
        public double BsBlockadeSizeStd { get { return _blockadeSizeStd; } set { _blockadeSizeStd = value; } }
        
        [ProtoMember(23)]        
        public double BsBlockadeSizeMedian { get { return _blockadeSizeMedian; } set { _blockadeSizeMedian = value; } }
        
        [ProtoMember(27)]        
        public double BsBlockadeSizeMinimum { get { return _blockadeSizeMinimum; } set { _blockadeSizeMinimum = value; } }
        
        [ProtoMember(24)]        
        public double BsBlockadeSizeMode { get { return _blockadeSizeMode; } set { _blockadeSizeMode = value; } }

        /// <summary>
        /// Half of SizeHistogram.BinSize. For example, a 10 nm bin gives a mode printed as ±5.0.
        /// </summary>
        [ProtoMember(101, IsRequired = false)]
        public double BsBlockadeSizeModeRange { get { return _blockadeSizeModeRange; } set { _blockadeSizeModeRange = value; } }

        [ProtoMember(25)]        
        public int BsBlockadeSizeModeCount { get; set; }
        
        /// <summary>
        /// Equals SizeHistogram.BinSize, which UpdateSizeHistogram also writes back to the record
        /// unless the histogram sizes its own bins.
        /// </summary>
        [ProtoMember(29)]        
        public double BsBlockadeSizeOptimalBinSize { get { return _blockadeSizeOptimalBinSize; } set { _blockadeSizeOptimalBinSize = value; } }
        
        [ProtoMember(26)]        
        public double BsBlockadeSizeVariance { get { return _blockadeSizeVariance; } set { _blockadeSizeVariance = value; } }
        
        /// <summary>
        /// BsD10 and BsD90 come from the size histogram's D10 and D90, so they share its unit.
        /// </summary>
        [ProtoMember(10)]        
        public double BsD10 { get { return _bsD10; } set { _bsD10 = value; } }
        
        [ProtoMember(11)]        
        public double BsD90 { get { return _bsD90; } set { _bsD90 = value; } }
        
        /// <summary>
        /// Not stored and computed on every read. Returns NaN when D10 is zero or either value is
        /// NaN. For example, D10 80 and D90 200 give 2.5.
        /// </summary>
        public double BsD90D10 
        { 
            get 
            {
                if (BsD10 != 0 && !Double.IsNaN(BsD10) && !Double.IsNaN(BsD90)) return BsD90 / BsD10;

                return Double.NaN;
            } 
        }

        /// <summary>
        /// Every output computes run time as BsEndTime minus BsStartTime. The analysed run time is
        /// kept separately in RunTime.
        /// </summary>
        [ProtoMember(20)]        
        public double BsEndTime { get; set; }
        
        /// <summary>
        /// Every output prints voltage as N/A when either bias limit is NaN or lies outside -10 to
        /// 10. Equal limits print as one value, and different limits print as a range.
        /// </summary>
        [ProtoMember(5)]        
        public double BsMaxBias { get; set; }
        
        /// <summary>
        /// Every output treats the stretch as set only when both limits lie within 30 to 90.
        /// Otherwise it prints Not Calibrated, or N/A when either limit is NaN.
        /// </summary>
        [ProtoMember(7)]        
        public double BsMaxDeltaX { get; set; }
        
        [ProtoMember(12)]        
        public double BsMaxFittedValue { get; set; }
        
        [ProtoMember(9)]        
        public double BsMaxResidualValue { get; set; }
        
        [ProtoMember(14)]        
        public double BsMaxRMSValue { get; set; }
        
        [ProtoMember(13)]        
        public double BsMaxTraceValue { get; set; }
        
        [ProtoMember(6)]        
        public double BsMinBias { get; set; }
        
        [ProtoMember(8)]        
        public double BsMinDeltaX { get; set; }
        
        [ProtoMember(16)]        
        public double BsMinFittedValue { get; set; }
        
        [ProtoMember(15)]        
        public double BsMinResidualValue { get; set; }
        
        [ProtoMember(18)]        
        public double BsMinRMSValue { get; set; }
        
        [ProtoMember(17)]        
        public double BsMinTraceValue { get; set; }
        
        /// <summary>
        /// In UpdateStats this is the record's concentration, which a fraction can scale by the
        /// share of blockades counted or replace with a spike concentration divided by its
        /// dilution.
        /// </summary>
        [ProtoMember(4)]        
        public double BsParticleConcentration { get; set; }

        /// <summary>
        /// Paired with BsParticleConcentration and set in the same branches of UpdateStats. For a
        /// calibration spike it holds the undiluted concentration.
        /// </summary>
        [ProtoMember(104, IsRequired = false)]        
        public double BsRawParticleConcentration { get; set; }
        
        [ProtoMember(19)]        
        public double BsStartTime { get; set; }

        /// <summary>
        /// True only when the record is calibrated and the caller asked for calibrated values. It
        /// switches the size lines from blockade magnitude to particle diameter or volume.
        /// </summary>
        [ProtoMember(1)]        
        public bool BsUsesCalibratedValues { get; set; }
        
        /// <summary>
        /// Checked only when BsUsesCalibratedValues is true. Size values then print in scientific
        /// notation labelled fL. UpdateStats leaves this flag unchanged on its uncalibrated path.
        /// </summary>
        [ProtoMember(49)]        
        public bool BsUsesVolumeForSize { get; set; }

        /// <summary>
        /// UpdateStats sets this to true only for a record that is not a sample when the fraction's
        /// limit comes from BfMagnitude. The spreadsheet row then prints the limits with three
        /// decimals instead of none.
        /// </summary>
        [ProtoMember(120)]        
        public bool IsCal { get; set; }

        /// <summary>
        /// Mean and standard deviation of NormalizedMagnitudeHistogram. Both are printed with
        /// default formatting, so NaN shows as NaN.
        /// </summary>
        [ProtoMember(130)]        
        public double BsdiIMean { get; set; }

        [ProtoMember(140)]        
        public double BsdiIStd { get; set; }
        
        /// <summary>
        /// Taken from FwhmHistogram.InvMean and written unformatted into the spreadsheet row.
        /// </summary>
        [ProtoMember(150)]        
        public double BsInvFWHMMean { get; set; }

        /// <summary>
        /// Analysed run time in seconds after filters are applied, as computed in UpdateStats. It
        /// may be NaN or not positive when no time remains.
        /// </summary>
        [ProtoMember(51, IsRequired = false)]   
        public double RunTime { get; set; }        

        /// <summary>
        /// Not stored. The outputs list each entry as name and ID only when BsUsesCalibratedValues
        /// is true and the list is not empty.
        /// </summary>
        public List<DetectedEventRecord> DeCalibrationFiles { get; set; }

        /// <summary>
        /// Chooses between the Filtered Blockade Data and Blockade Data headings. UpdateStats sets
        /// this flag on the record's DeStatistics, not on the instance being updated.
        /// </summary>
        public bool FilterApplied { get; set; }
        /// <summary>
        /// LtGreaterThan is used as the lower bound and LtLessThan as the upper bound in the
        /// printed concentration range. A null value prints as zero to infinity.
        /// </summary>
        public LimitTest ConcentrationSizeFraction { get; set; }

        /// <summary>
        /// Writes one comma-separated label and value line per statistic, creating or overwriting
        /// the file. Values use default ToString, so NaN and the extreme start values appear as
        /// they are.
        /// </summary>
        public void BsSaveAsCSV(string file)
        {
            StreamWriter sw = File.CreateText(file);
            sw.WriteLine("Run - Start Time," + BsStartTime.ToString());
            sw.WriteLine("Run - End Time," + BsEndTime.ToString());
            sw.WriteLine("Run - Maximum Trace Value," + BsMaxTraceValue.ToString());
            sw.WriteLine("Run - Minimum Trace Value," + BsMinTraceValue.ToString());
            sw.WriteLine("Run - Maximum Fitted Value," + BsMaxFittedValue.ToString());
            sw.WriteLine("Run - Minimum Fitted Value," + BsMinFittedValue.ToString());
            sw.WriteLine("Run - Maximum Residual Value," + BsMaxResidualValue.ToString());
            sw.WriteLine("Run - Minimum Residual Value," + BsMinResidualValue.ToString());
            sw.WriteLine("Run - Maximum RMS Value," + BsMaxRMSValue.ToString());
            sw.WriteLine("Run - Minimum RMS Value," + BsMinRMSValue.ToString());
            sw.WriteLine("Particle Count," + BsBlockadeCount.ToString());
            // The rate is converted from per second to per minute, matching the other outputs.
            sw.WriteLine("Translocation Frequency," + (BsBlockadeFrequency * 60.00).ToString());
            sw.WriteLine("Translocation Magnitude - Maximum," + BsBlockadeSizeMaximum.ToString());
            sw.WriteLine("Translocation Magnitude - Minimum," + BsBlockadeSizeMinimum.ToString());
            sw.WriteLine("Translocation Magnitude - Mean," + BsBlockadeSizeMean.ToString());
            sw.WriteLine("Translocation Magnitude - Median," + BsBlockadeSizeMedian.ToString());
            sw.WriteLine("Translocation Magnitude - Mode," + BsBlockadeSizeMode.ToString());
            sw.WriteLine("Translocation Magnitude - Mode Count," + BsBlockadeSizeModeCount.ToString());
            sw.WriteLine("Translocation Magnitude - Optimal Bin Size," + BsBlockadeSizeOptimalBinSize.ToString());
            sw.WriteLine("Translocation Magnitude - Bin Count," + BsBlockadeSizeBinCount.ToString());
            sw.WriteLine("Translocation Duration - Maximum," + BsBlockadeDurationMaximum.ToString());
            sw.WriteLine("Translocation Duration - Minimum," + BsBlockadeDurationMinimum.ToString());
            sw.WriteLine("Translocation Duration - Mean," + BsBlockadeDurationMean.ToString());
            sw.WriteLine("Translocation Duration - Median," + BsBlockadeDurationMedian.ToString());
            sw.WriteLine("Translocation Duration - Mode," + BsBlockadeDurationMode.ToString());
            sw.WriteLine("Translocation Duration - ModeCount," + BsBlockadeDurationModeCount.ToString());
            sw.WriteLine("Translocation Duration - Optimal Bin Size," + BsBlockadeDurationOptimalBinSize.ToString());
            sw.WriteLine("Translocation Duration - Bin Count," + BsBlockadeDurationBinCount.ToString());

            // Closing the writer is what releases the file, so the file stays locked if this point
            // is not reached.
            sw.Flush();
            sw.Close();
        }


        /// <summary>
        /// Column names for the spreadsheet rows built by GetExcelString, separated by the
        /// delimiter. The extended set adds di_I, di_I SD and 1_FWHM. The row text starts at Run
        /// Time, so a label cell must be placed before it for the columns to line up with this
        /// header.
        /// </summary>
        public string GetExcelHeader(string delimiter, bool extended)
        {
            if (extended)
                return string.Format("label{0}Run Time{0}Average Current{0}Average RMS Noise{0}Applied Stretch{0}Applied Voltage{0}Analysed Run Time{0}Particle Count{0}Particle Rate{0}" +
                                     "Sample Concentration{0}Raw Concentration{0}Concentration Fraction{0}Mean Size{0}Size SD{0}Mode Size{0}Size Mode Range{0}di_I{0}di_I SD{0}Mean Zeta{0}Mode Zeta{0}" +
                                     "Mean Duration{0}Duration SD{0}Mode Duration{0}Duration Mode Range{0}Mean FWHM{0}FWHM SD{0}Mode FWHM{0}FWHM Mode Range{0}1_FWHM{0}Calibration sets", delimiter);

            return string.Format("label{0}Run Time{0}Average Current{0}Average RMS Noise{0}Applied Stretch{0}Applied Voltage{0}Analysed Run Time{0}Particle Count{0}Particle Rate{0}" +
                                 "Sample Concentration{0}Raw Concentration{0}Concentration Fraction{0}Mean Size{0}Size SD{0}Mode Size{0}Size Mode Range{0}Mean Zeta{0}Mode Zeta{0}" +
                                 "Mean Duration{0}Duration SD{0}Mode Duration{0}Duration Mode Range{0}Mean FWHM{0}FWHM SD{0}Mode FWHM{0}FWHM Mode Range{0}Calibration sets", delimiter);
        }

        /// <summary>
        /// Source of the warnings shown in the text and RTF reports, and of PressureIsPa, which
        /// changes how SrToRTF prints voltage.
        /// </summary>
        public SaveRecord SampleSaveRecord { get; set; }

        /// <summary>
        /// Builds one row in the same column order as GetExcelHeader, ending every cell with the
        /// delimiter. Most formats also put a space before the delimiter. The row always includes
        /// the di_I and 1_FWHM cells. Any calibration files are added at the end, one cell each.
        /// </summary>
        public string GetExcelString(string delimiter, bool extended)
        {
            string stringToReturn = "";

            // Run time with one decimal, e.g. start 5.0 and end 125.0 give 120.0.
            stringToReturn += string.Format("{0:0.0}", BsEndTime - BsStartTime) + delimiter;
            stringToReturn += string.Format("{0:0.00}", BsAverageTraceValue) + delimiter;
            // Converts the RMS value by a factor of 1000, so 0.0123 becomes 12.30. NaN or values
            // that are not positive give N/A.
            if (!Double.IsNaN(BsAverageRMSValue) && BsAverageRMSValue > 0)
            {
                stringToReturn += string.Format("{0:0.00}", BsAverageRMSValue * 1000.00) + delimiter;
            }
            else
            {
                stringToReturn += "N/A" + delimiter;
            }
            // Same stretch rules as the text reports, without units. NaN wins over the range
            // check, which wins over the equal-limits case.
            if (Double.IsNaN(BsMaxDeltaX) || Double.IsNaN(BsMinDeltaX))
            {
                stringToReturn += "N/A" + delimiter;
            }
            else if (BsMaxDeltaX > 90 || BsMaxDeltaX < 30 || BsMinDeltaX > 90 || BsMinDeltaX < 30)
            {
                stringToReturn += "Not Calibrated" + delimiter;
            }
            else if (BsMinDeltaX == BsMaxDeltaX)
            {
                stringToReturn += string.Format("{0:0.00} {1}", BsMaxDeltaX, delimiter);
            }
            else
            {
                stringToReturn += string.Format("{0:0.00} - {1:0.00} {2}", BsMinDeltaX, BsMaxDeltaX, delimiter);
            }

            // A bias outside -10 to 10 in either limit, or NaN in either, gives N/A. For example,
            // limits -0.2 and -0.1 print as "-0.20 - -0.10".
            if (BsMinBias > 10 || BsMinBias < -10 || Double.IsNaN(BsMinBias) || BsMaxBias > 10 || BsMaxBias < -10 || Double.IsNaN(BsMaxBias))
            {
                stringToReturn += "N/A" + delimiter;
            }
            else if (BsMinBias == BsMaxBias)
            {
                stringToReturn += string.Format("{0:0.00} {1}", BsMaxBias, delimiter);
            }
            else
            {
                stringToReturn += string.Format("{0:0.00} - {1:0.00} {2}", BsMinBias, BsMaxBias, delimiter);
            }

            // Analysed run time after filters, unlike the first cell, which covers the whole
            // recording.
            stringToReturn += string.Format("{0:0.0} {1}", RunTime, delimiter);

            stringToReturn += BsBlockadeCount + delimiter;
            stringToReturn += string.Format("{0:0.0} {1}", BsBlockadeFrequency * 60.00, delimiter);

            // QMicro accepts a concentration of zero, while the calibrated branch needs a positive
            // value. Both concentration cells are filled together, or both become NaN. For
            // example, a calibrated sample that is not QMicro with a concentration of 0 gets two
            // NaN cells.
            if ((QMicro && !Double.IsNaN(BsParticleConcentration) && BsParticleConcentration >= 0) || (BsUsesCalibratedValues && !Double.IsNaN(BsParticleConcentration) && BsParticleConcentration > 0))
            {
                if (QMicro)
                {
                    stringToReturn += string.Format("{0:0.00E+00} {1}", BsParticleConcentration, delimiter);
                    stringToReturn += string.Format("{0:0.00E+00} {1}", BsRawParticleConcentration, delimiter);
                }
                else
                {
                    stringToReturn += string.Format("{0:0.00E+00} {1}", BsParticleConcentration, delimiter);
                    stringToReturn += string.Format("{0:0.00E+00} {1}", BsRawParticleConcentration, delimiter);
                }
            }
            else
            {
                stringToReturn += string.Format("NaN {0} NaN {0}", delimiter);
            }

            // The concentration limit cell. It uses three decimals when IsCal is set, whole
            // numbers otherwise, and the text [0-infinity] when no limit was set.
            if (ConcentrationSizeFraction != null)
            {
                if (IsCal)
                {
                    stringToReturn += string.Format("[{0:0.000}-{1:0.000}] {2}", ConcentrationSizeFraction.LtGreaterThan, ConcentrationSizeFraction.LtLessThan, delimiter);                    
                }
                else
                {                    
                    stringToReturn += string.Format("[{0:0}-{1:0}] {2}", ConcentrationSizeFraction.LtGreaterThan, ConcentrationSizeFraction.LtLessThan, delimiter);
                }
            }
            else
            {
                stringToReturn += string.Format("[0-infinity] {0}", delimiter);
            }

            // Mean with SD, then mode with half-bin range. Volume uses scientific notation.
            // Diameter uses two decimals, with the SD and range at one decimal unless QMicro.
            // Uncalibrated magnitudes use three decimals throughout.
            if (BsUsesCalibratedValues)
            {
                if (BsUsesVolumeForSize)
                {
                    stringToReturn += string.Format("{0:0.00E+00} {2} {1:0.00E+00} {2}", BsBlockadeSizeMean, BsBlockadeSizeStd, delimiter);
                    stringToReturn += string.Format("{0:0.00E+00} {2} {1:0.00E+00} {2}", BsBlockadeSizeMode, BsBlockadeSizeModeRange, delimiter);
                }
                else
                {
                    if (QMicro)
                    {
                        stringToReturn += string.Format("{0:0.00} {2} {1:0.00} {2}", BsBlockadeSizeMean, BsBlockadeSizeStd, delimiter);
                        stringToReturn += string.Format("{0:0.00} {2} {1:0.00} {2}", BsBlockadeSizeMode, BsBlockadeSizeModeRange, delimiter);
                    }
                    else
                    {
                        stringToReturn += string.Format("{0:0.00} {2} {1:0.0} {2}", BsBlockadeSizeMean, BsBlockadeSizeStd, delimiter);
                        stringToReturn += string.Format("{0:0.00} {2} {1:0.0} {2}", BsBlockadeSizeMode, BsBlockadeSizeModeRange, delimiter);
                    }
                }
            }
            else
            {
                stringToReturn += string.Format("{0:0.000} {2} {1:0.000} {2}", BsBlockadeSizeMean, BsBlockadeSizeStd, delimiter);
                stringToReturn += string.Format("{0:0.000} {2} {1:0.000} {2}", BsBlockadeSizeMode, BsBlockadeSizeModeRange, delimiter);
            }

            // Formatted without a pattern, so these four cells keep full precision and show NaN
            // literally.
            stringToReturn += string.Format("{0} {2} {1} {2}", BsdiIMean, BsdiIStd, delimiter);
            stringToReturn += string.Format("{0} {2} {1} {2}", BsMeanZetaPotential, BsModeZetaPotential, delimiter);
            // Duration cells always get two decimals, even when the values are NaN or the start
            // values.
            stringToReturn += string.Format("{0:0.00} {2} {1:0.00} {2}", BsBlockadeDurationMean, BsBlockadeDurationStd, delimiter);
            stringToReturn += string.Format("{0:0.00} {2} {1:0.00} {2}", BsBlockadeDurationMode, BsBlockadeDurationModeRange, delimiter);

            // FWHM cells need a positive mean that is not NaN. Otherwise two placeholder cells
            // take their place, so the column count stays the same.
            if (!Double.IsNaN(BsBlockadeFWHMDurationMean) && BsBlockadeFWHMDurationMean > 0)
            {
                stringToReturn += string.Format("{0:0.00} {2} {1:0.00} {2}", BsBlockadeFWHMDurationMean, BsBlockadeFWHMDurationStd * 1.96, delimiter);
                stringToReturn += string.Format("{0:0.00} {2} {1:0.00} {2}", BsBlockadeFWHMDurationMode, BsBlockadeFWHMDurationModeRange, delimiter);
            }
            else
            {
                stringToReturn += string.Format("NaN {0} Nan {0}", delimiter);
            }

            stringToReturn += $"{BsInvFWHMMean} {delimiter}";

            // Adds one "name [id]" cell per calibration file, so rows with calibration files have
            // more cells than the header.
            if (BsUsesCalibratedValues && DeCalibrationFiles != null && DeCalibrationFiles.Count > 0)
            {
                stringToReturn = DeCalibrationFiles.Aggregate(stringToReturn, (current, record) => current + string.Format("{0} [{1}]{2}", record.DeName, record.DeID, delimiter));
            }

            return stringToReturn;
        }

        /// <summary>
        /// Plain-text report using tabs for alignment and \n line ends. When showWarnings is set
        /// and the save record has warnings, they are listed first between rows of asterisks.
        /// </summary>
        public string SrToString(bool showWarnings)
        {
            string s = "";

            if (showWarnings)
            {
                if (SampleSaveRecord != null && SampleSaveRecord.Warnings != null && SampleSaveRecord.Warnings.Count > 0)
                {
                    s += string.Format("*********************************************************{0}", "\n");
                    s += string.Format("Warnings:{0}{0}", "\n");
                    // Warnings are numbered from 1 in list order, with the number directly in
                    // front of the warning text.
                    for (int i = 0; i < SampleSaveRecord.Warnings.Count; i++)
                    {
                        string srs = SampleSaveRecord.Warnings[i];
                        s += string.Format("{0}{1}{2}", (i + 1), srs, "\n");
                    }

                    s += string.Format("*********************************************************{0}{0}", "\n");
                }
            }
            // Run-level lines follow, then the blockade data section.
            s += "Full Analysis Run\n\n";

            s += "Run Time \t\t\t\t" + string.Format("{0:0.0} s", BsEndTime - BsStartTime) + "\n";
            s += "Average Current \t\t\t" + string.Format("{0:0.00} nA", BsAverageTraceValue) + "\n";

            // The RMS value is multiplied by 1000 and labelled pA. It prints as N/A when NaN or
            // not positive.
            if (!Double.IsNaN(BsAverageRMSValue) && BsAverageRMSValue > 0) s += "Average RMS Noise \t\t" + string.Format("{0:0.00} pA", BsAverageRMSValue * 1000.00) + "\n";
            else s += "Average RMS Noise \t\tN/A \n";

            // Stretch in mm, using the same 30 to 90 rule as the spreadsheet row.
            if (Double.IsNaN(BsMaxDeltaX) || Double.IsNaN(BsMinDeltaX))
            {
                s += "Applied Stretch \t\t\tN/A \n";
            }
            else if (BsMaxDeltaX > 90 || BsMaxDeltaX < 30 || BsMinDeltaX > 90 || BsMinDeltaX < 30)
            {
                s += "Applied Stretch \t\t\tNot Calibrated \n";
            }
            else if (BsMinDeltaX == BsMaxDeltaX)
            {
                s += string.Format("Applied Stretch \t\t\t{0:0.00} mm \n", BsMaxDeltaX);
            }
            else
            {
                s += string.Format("Applied Stretch \t\t\t{0:0.00} - {1:0.00} mm \n", BsMinDeltaX, BsMaxDeltaX);
            }

            // Voltage in V with the same N/A rule as the spreadsheet row. Unlike SrToRTF, this
            // report never converts it to mV.
            if (BsMinBias > 10 || BsMinBias < -10 || Double.IsNaN(BsMinBias) || BsMaxBias > 10 || BsMaxBias < -10 || Double.IsNaN(BsMaxBias))
            {
                s += "Applied Voltage \t\tN/A \n";
            }
            else if (BsMinBias == BsMaxBias)
            {
                s += string.Format("Applied Voltage \t\t\t{0:0.00} V \n", BsMaxBias);
            }
            else
            {
                s += string.Format("Applied Voltage \t\t\t{0:0.00} - {1:0.00} V \n", BsMinBias, BsMaxBias);
            }

            // The heading shows whether filters were applied, judged only by FilterApplied.
            if (FilterApplied == true)
                s += "\nFiltered Blockade Data\n\n";
            else
                s += "\nBlockade Data\n\n";

            s += "Analysed Run Time \t\t" + string.Format("{0:0.0} s", RunTime) + "\n";

            s += "Particle Count \t\t\t" + BsBlockadeCount.ToString() + "\n";

            s += "Particle Rate \t\t\t" + string.Format("{0:0.0} particles/min", BsBlockadeFrequency * 60.00) + "\n";

            // The concentration lines appear under the same condition as the spreadsheet cells.
            // QMicro uses µm limits and other devices nm, with limits rounded to whole numbers.
            // For example, limits 0.5 and 2.4 print as [0-2 µm] under QMicro.
            if ((QMicro && !Double.IsNaN(BsParticleConcentration) && BsParticleConcentration >= 0) || (BsUsesCalibratedValues && !Double.IsNaN(BsParticleConcentration) && BsParticleConcentration > 0))
            {
                s += "\n";
                if (QMicro)
                {
                    if (ConcentrationSizeFraction != null)
                    {
                        s += string.Format($"Measured Concentration[{ConcentrationSizeFraction.LtGreaterThan:0}-{ConcentrationSizeFraction.LtLessThan:0} µm]\t");
                        s += string.Format("{0:0.00E+00} particles/mL", BsParticleConcentration) + "\n";
                        s += string.Format($"Raw Concentration[{ConcentrationSizeFraction.LtGreaterThan:0}-{ConcentrationSizeFraction.LtLessThan:0} µm]\t{BsRawParticleConcentration:0.00E+00} particles/mL") + "\n";
                    }
                    else
                    {
                        s += "Measured Concentration[0-∞ µm] \t";
                        s += string.Format("{0:0.00E+00} particles/mL", BsParticleConcentration) + "\n";
                        s += "Raw Concentration[0-∞ µm] \t" + string.Format("{0:0.00E+00} particles/mL", BsRawParticleConcentration) + "\n";
                    }
                }
                else
                {
                    if (ConcentrationSizeFraction != null)
                    {
                        s += string.Format($"Measured Concentration[{ConcentrationSizeFraction.LtGreaterThan:0}-{ConcentrationSizeFraction.LtLessThan:0} nm]\t");
                        s += string.Format("{0:0.00E+00} particles/mL", BsParticleConcentration) + "\n";
                        s += string.Format($"Raw Concentration[{ConcentrationSizeFraction.LtGreaterThan:0}-{ConcentrationSizeFraction.LtLessThan:0} nm]\t{BsRawParticleConcentration:0.00E+00} particles/mL") + "\n";
                    }
                    else
                    {
                        s += "Measured Concentration[0-∞ nm] \t";
                        s += string.Format("{0:0.00E+00} particles/mL", BsParticleConcentration) + "\n";
                        s += "Raw Concentration[0-∞ nm] \t" + string.Format("{0:0.00E+00} particles/mL", BsRawParticleConcentration) + "\n";
                    }
                }
            }

            s += "\n";

            // Calibrated data prints particle volume in fL or particle diameter. Otherwise the raw
            // blockade magnitude prints in nA with three decimals.
            if (BsUsesCalibratedValues)
            {
                if (BsUsesVolumeForSize)
                {
                    s += "Particle Volume Mean \t\t" + string.Format("{0:0.00E+00} fL (SD={1:0.00E+00})", BsBlockadeSizeMean, BsBlockadeSizeStd) + "\n";
                    s += "Particle Volume Mode \t\t" + string.Format("{0:0.00E+00} fL ±{1:0.00E+00}", BsBlockadeSizeMode, BsBlockadeSizeModeRange) + "\n";
                }
                else
                {
                    // Chosen the same way as the branch below, so a QMicro diameter prints in µm
                    // with two decimals, and any other diameter in nm as a whole number with a
                    // one-decimal SD.
                    string units = QMicro ? "µm" : "nm";

                    if (QMicro)
                    {
                        s += "Particle Diameter Mean \t\t" + string.Format("{0:0.00} {2} (SD={1:0.00})", BsBlockadeSizeMean, BsBlockadeSizeStd, units) + "\n";
                        s += "Particle Diameter Mode \t\t" + string.Format("{0:0.00} {2} ±{1:0.00}", BsBlockadeSizeMode, BsBlockadeSizeModeRange, units) + "\n";
                    }
                    else
                    {
                        s += "Particle Diameter Mean \t\t" + string.Format("{0:0} {2} (SD={1:0.0})", BsBlockadeSizeMean, BsBlockadeSizeStd, units) + "\n";
                        s += "Particle Diameter Mode \t\t" + string.Format("{0:0} {2} ±{1:0.0}", BsBlockadeSizeMode, BsBlockadeSizeModeRange, units) + "\n";
                    }
                }
            }
            else
            {
                s += "Blockade Magnitude Mean \t\t" + string.Format("{0:0.000} nA (SD={1:0.000})", BsBlockadeSizeMean, BsBlockadeSizeStd) + "\n";
                s += "Blockade Magnitude Mode \t\t" + string.Format("{0:0.000} nA ±{1:0.000}", BsBlockadeSizeMode, BsBlockadeSizeModeRange) + "\n";
            }

            s += "\n";

            // Duration lines print in ms with two decimals. Duration has no display condition, so
            // NaN values appear as NaN.
            s += "Blockade Baseline Duration Mean \t" + string.Format("{0:0.00} ms (SD={1:0.00})", BsBlockadeDurationMean, BsBlockadeDurationStd) + "\n";
            s += "Blockade Baseline Duration Mode \t" + string.Format("{0:0.00} ms ±{1:0.00}", BsBlockadeDurationMode, BsBlockadeDurationModeRange) + "\n";

            s += "\n";

            // FWHM lines are left out entirely when the mean is NaN or not positive. The printed
            // SD is the stored value times 1.96.
            if (!Double.IsNaN(BsBlockadeFWHMDurationMean) && BsBlockadeFWHMDurationMean > 0)
            {
                s += "Blockade FWHM Duration Mean \t" + string.Format("{0:0.00} ms (SD={1:0.00})", BsBlockadeFWHMDurationMean, BsBlockadeFWHMDurationStd * 1.96) + "\n";
                s += "Blockade FWHM Duration Mode \t" + string.Format("{0:0.00} ms ±{1:0.00}", BsBlockadeFWHMDurationMode, BsBlockadeFWHMDurationModeRange) + "\n";
            }

            // The calibration file list appears only for calibrated output, one "name [id]" line
            // each.
            if (BsUsesCalibratedValues && DeCalibrationFiles != null && DeCalibrationFiles.Count > 0)
            {
                s += "\n\nApplied Calibration Data\n\n";
                s = DeCalibrationFiles.Aggregate(s, (current, record) => current + string.Format("{0} [{1}]{2}", record.DeName, record.DeID, "\n"));
            }

            return s;
        }

        /// <summary>
        /// Builds an A4 portrait RTF report with the DW.RtfWriter library and returns the rendered
        /// text. Compared with SrToString, it writes warnings in red with rewritten wording, adds a
        /// line for calibration file warnings, shows zeta statistics, and can print voltage in mV.
        /// Paragraphs are added in the order they appear in the document.
        /// </summary>
        public string SrToRTF(bool warnings)
        {
            var doc = new RtfDocument(PaperSize.A4, PaperOrientation.Portrait, Lcid.English_United_States);

            // Margins are set only for the top, left and right. The bottom margin keeps the
            // library's default.
            doc.Margins[Direction.Top] = 10;
            doc.Margins[Direction.Left] = 5;
            doc.Margins[Direction.Right] = 5;

            RtfParagraph para;

            string s = "";
            int warningsCount = 0;
            int multipleCalibrationWarnings = 0;
            bool warningsToShow = false;

            if (warnings)
            {
                if (SampleSaveRecord != null && SampleSaveRecord.Warnings != null && SampleSaveRecord.Warnings.Count > 0)
                {
                    warningsCount = SampleSaveRecord.Warnings.Count;
                    warningsToShow = true;
                }
            }

            // Calibration files can also turn on the warnings heading, but they are checked only
            // when the sample itself has no warnings to show.
            if (!warningsToShow && DeCalibrationFiles != null && DeCalibrationFiles.Count > 0)
            {
                warningsToShow = DeCalibrationFiles.Any(record => record.DeSampleRecord.Warnings != null && record.DeSampleRecord.Warnings.Count > 0);
            }

            // The Warnings heading is red because the paragraph's default colour is set before its
            // text.
            if (warningsToShow)
            {
                para = doc.addParagraph();
                para.DefaultCharFormat.FgColor = doc.createColor(new Color("ff0000"));
                para.setText($"Warnings");
            }

            // Warnings mentioning a low blockade count or a low particle rate, in any letter case,
            // are replaced with fixed wording. A warning that mentions both gives two lines and
            // moves every later number up by one. For example, a first warning with both phrases
            // and a second reading "Drift" print as 1, 2 and 3.
            if (warningsToShow && warningsCount > 0)
            {
                for (int i = 0; i < SampleSaveRecord.Warnings.Count; i++)
                {
                    string srs = SampleSaveRecord.Warnings[i];
                    if (srs.ToLower().Contains("low blockade count") || srs.ToLower().Contains("low particle rate"))
                    {
                        if (srs.ToLower().Contains("low blockade count"))
                        {
                            para = doc.addParagraph();
                            para.setText($"{(i + multipleCalibrationWarnings + 1)}: {"Low Particle Count (recommended count > 500)"}");
                            // Bolds the start of the line, where the warning number sits.
                            para.addCharFormat(0, 1).FontStyle.addStyle(FontStyleFlag.Bold);
                        }

                        if (srs.ToLower().Contains("low particle rate"))
                        {
                            // The counter goes up only when one warning produced both fixed lines,
                            // which keeps the numbering after it in sequence.
                            if (srs.ToLower().Contains("low blockade count") && srs.ToLower().Contains("low particle rate"))
                                multipleCalibrationWarnings++;
                            para = doc.addParagraph();
                            para.setText($"{(i + multipleCalibrationWarnings + 1)}: {"Low Particle Rate (recommended rate > 100 particles/minute)"}");
                            para.addCharFormat(0, 1).FontStyle.addStyle(FontStyleFlag.Bold);
                        }
                    }
                    else
                    {
                        para = doc.addParagraph();
                        para.setText($"{(i + multipleCalibrationWarnings + 1)}: {srs}");
                        para.addCharFormat(0, 1).FontStyle.addStyle(FontStyleFlag.Bold);
                    }
                }

                s += string.Format("*********************************************************{0}{0}", "\n");
            }

            // At most one Calibration File Warnings line is added, because the loop stops at the
            // first calibration file with warnings. Its number follows the sample warnings, e.g. 2
            // warnings give number 3.
            if (DeCalibrationFiles != null && DeCalibrationFiles.Count > 0)
            {
                foreach (DetectedEventRecord dr in DeCalibrationFiles)
                {
                    if (warningsToShow && dr.DeSampleRecord.Warnings != null && dr.DeSampleRecord.Warnings.Count > 0)
                    {
                        para = doc.addParagraph();
                        para.setText($"{(warningsCount + multipleCalibrationWarnings + 1)}: {"Calibration File Warnings"}");
                        para.addCharFormat(0, 1).FontStyle.addStyle(FontStyleFlag.Bold);
                        break;
                    }
                }
            }

            // Bold section heading. The leading \n adds a blank line inside the paragraph.
            para = doc.addParagraph();
            para.DefaultCharFormat.FontStyle.addStyle(FontStyleFlag.Bold);
            para.setText("\nFull Analysis Run");

            doc.addParagraph().setText("Run Time \t\t\t\t" + $"{BsEndTime - BsStartTime:0.0} s");
            doc.addParagraph().setText("Average Current \t\t\t" + $"{BsAverageTraceValue:0.00} nA");

            if (!Double.IsNaN(BsAverageRMSValue) && BsAverageRMSValue > 0)
                doc.addParagraph().setText("Average RMS Noise \t\t" + $"{BsAverageRMSValue * 1000.00:0.00} pA");
            else
                doc.addParagraph().setText("Average RMS Noise \t\tN/A");

            // Here a NaN stretch prints the label with an empty value, where SrToString prints
            // N/A.
            if (Double.IsNaN(BsMaxDeltaX) || Double.IsNaN(BsMinDeltaX))
            {
                doc.addParagraph().setText("Applied Stretch \t\t\t" + "");
            }
            else if (BsMaxDeltaX > 90 || BsMaxDeltaX < 30 || BsMinDeltaX > 90 || BsMinDeltaX < 30)
            {
                doc.addParagraph().setText("Applied Stretch \t\t\t" + "Not Calibrated");
            }
            else if (BsMinDeltaX == BsMaxDeltaX)
            {
                doc.addParagraph().setText("Applied Stretch \t\t\t" + $"{BsMaxDeltaX:0.00} mm");
            }
            else
            {
                doc.addParagraph().setText("Applied Stretch \t\t\t" + $"{BsMinDeltaX:0.00} - {BsMaxDeltaX:0.00} mm");
            }

            // Same N/A rule as the other outputs. The branches below add the PressureIsPa
            // conversion.
            if (BsMinBias > 10 || BsMinBias < -10 || Double.IsNaN(BsMinBias) || BsMaxBias > 10 || BsMaxBias < -10 || Double.IsNaN(BsMaxBias))
            {
                doc.addParagraph().setText("Applied Voltage \t\tN/A");
            }
            else if (BsMinBias == BsMaxBias)
            {
                // Without a SampleSaveRecord the bias is shown in V. When PressureIsPa is set,
                // the bias is shown negated in mV, for example -0.25 becomes 250 mV.
                if (SampleSaveRecord != null && SampleSaveRecord.PressureIsPa)
                    doc.addParagraph().setText("Applied Voltage \t\t\t" + $"{BsMaxBias * -1000:0} mV");
                else
                    doc.addParagraph().setText("Applied Voltage \t\t\t" + $"{BsMaxBias:0.00} V");
            }
            else
            {
                // Range form of the conversion above. For example, limits -0.10 and -0.25 print as
                // "100 - 250 mV".
                if (SampleSaveRecord != null && SampleSaveRecord.PressureIsPa)
                    doc.addParagraph().setText("Applied Voltage \t\t\t" + $"{BsMinBias * -1000:0} - {BsMaxBias * -1000:0} mV");
                else
                    doc.addParagraph().setText("Applied Voltage \t\t\t" + $"{BsMinBias:0.00} - {BsMaxBias:0.00} V");
            }

            // Bold heading chosen by FilterApplied, the same way as in SrToString.
            para = doc.addParagraph();
            para.DefaultCharFormat.FontStyle.addStyle(FontStyleFlag.Bold);
            if (FilterApplied)
                para.setText("\nFiltered Blockade Data");
            else
                para.setText("\nBlockade Data");

            doc.addParagraph().setText("Analysed Run Time \t\t" + $"{RunTime:0.0} s");
            doc.addParagraph().setText("Particle Count \t\t\t" + BsBlockadeCount.ToString());
            doc.addParagraph().setText("Particle Rate \t\t\t" + $"{BsBlockadeFrequency * 60.00:0.0} particles/min");

            // Same display condition and µm or nm choice as the other outputs. Each concentration
            // line is a single paragraph, with the range in the label.
            if ((QMicro && !Double.IsNaN(BsParticleConcentration) && BsParticleConcentration >= 0) || (BsUsesCalibratedValues && !Double.IsNaN(BsParticleConcentration) && BsParticleConcentration > 0))
            {
                s += "\n";
                if (QMicro)
                {
                    if (ConcentrationSizeFraction != null)
                    {
                        doc.addParagraph().setText($"Measured Concentration[{ConcentrationSizeFraction.LtGreaterThan:0}-{ConcentrationSizeFraction.LtLessThan:0} µm]\t{BsParticleConcentration:0.00E+00} particles/mL");
                        doc.addParagraph().setText($"Raw Concentration[{ConcentrationSizeFraction.LtGreaterThan:0}-{ConcentrationSizeFraction.LtLessThan:0} µm]\t{BsRawParticleConcentration:0.00E+00} particles/mL");
                    }
                    else
                    {
                        doc.addParagraph().setText($"Measured Concentration[0-∞ µm] \t{BsParticleConcentration:0.00E+00} particles/mL");
                        doc.addParagraph().setText("Raw Concentration[0-∞ µm] \t\t" + $"{BsRawParticleConcentration:0.00E+00} particles/mL");
                    }
                }
                else
                {
                    if (ConcentrationSizeFraction != null)
                    {
                        doc.addParagraph().setText($"Measured Concentration[{ConcentrationSizeFraction.LtGreaterThan:0}-{ConcentrationSizeFraction.LtLessThan:0} nm]\t{BsParticleConcentration:0.00E+00} particles/mL");
                        doc.addParagraph().setText($"Raw Concentration[{ConcentrationSizeFraction.LtGreaterThan:0}-{ConcentrationSizeFraction.LtLessThan:0} nm]\t{BsRawParticleConcentration:0.00E+00} particles/mL");
                    }
                    else
                    {
                        doc.addParagraph().setText($"Measured Concentration[0-∞ nm] \t{BsParticleConcentration:0.00E+00} particles/mL");
                        doc.addParagraph().setText("Raw Concentration[0-∞ nm] \t\t" + $"{BsRawParticleConcentration:0.00E+00} particles/mL");
                    }
                }
            }

            s += "\n";

            // Same size formatting as SrToString, written as separate paragraphs.
            if (BsUsesCalibratedValues)
            {
                if (BsUsesVolumeForSize)
                {
                    doc.addParagraph().setText("Particle Volume Mean \t\t" + $"{BsBlockadeSizeMean:0.00E+00} fL (SD={BsBlockadeSizeStd:0.00E+00})");
                    doc.addParagraph().setText("Particle Volume Mode \t\t" + $"{BsBlockadeSizeMode:0.00E+00} fL ±{BsBlockadeSizeModeRange:0.00E+00}");
                }
                else
                {
                    string units = QMicro ? "µm" : "nm";

                    if (QMicro)
                    {
                        doc.addParagraph().setText("Particle Diameter Mean \t\t" + $"{BsBlockadeSizeMean:0.00} {units} (SD={BsBlockadeSizeStd:0.00})");
                        doc.addParagraph().setText("Particle Diameter Mode \t\t" + $"{BsBlockadeSizeMode:0.00} {units} ±{BsBlockadeSizeModeRange:0.00}");
                    }
                    else
                    {
                        doc.addParagraph().setText("Particle Diameter Mean \t\t" + $"{BsBlockadeSizeMean:0} {units} (SD={BsBlockadeSizeStd:0.0})");
                        doc.addParagraph().setText("Particle Diameter Mode \t\t" + $"{BsBlockadeSizeMode:0} {units} ±{BsBlockadeSizeModeRange:0.0}");
                    }
                }
            }
            else
            {
                doc.addParagraph().setText("Blockade Magnitude Mean \t\t" + $"{BsBlockadeSizeMean:0.000} nA (SD={BsBlockadeSizeStd:0.000})");
                doc.addParagraph().setText("Blockade Magnitude Mode \t\t" + $"{BsBlockadeSizeMode:0.000} nA ±{BsBlockadeSizeModeRange:0.000}");
            }

            s += "\n";

            // Zeta appears only in this report, and only when its mean is not NaN. The mean and
            // mode are rounded to whole mV, and the SD and range use one decimal.
            if (!Double.IsNaN(BsMeanZetaPotential))
            {
                string units = "mV";

                doc.addParagraph().setText("Particle Zeta Mean \t\t\t" + $"{BsMeanZetaPotential:0} {units} (SD={BsZetaPotentialStd:0.0})");
                doc.addParagraph().setText("Particle Zeta Mode \t\t\t" + $"{BsModeZetaPotential:0} {units} ±{BsZetaPotentialModeRange:0.0}");
            }

            s += "\n";

            // Duration lines are always written, whatever their values.
            doc.addParagraph().setText("Blockade Baseline Duration Mean \t" + $"{BsBlockadeDurationMean:0.00} ms (SD={BsBlockadeDurationStd:0.00})");
            doc.addParagraph().setText("Blockade Baseline Duration Mode \t" + $"{BsBlockadeDurationMode:0.00} ms ±{BsBlockadeDurationModeRange:0.00}");

            s += "\n";

            // FWHM lines need a positive mean that is not NaN. The SD shown is the stored value
            // times 1.96.
            if (!Double.IsNaN(BsBlockadeFWHMDurationMean) && BsBlockadeFWHMDurationMean > 0)
            {
                doc.addParagraph().setText("Blockade FWHM Duration Mean \t" + $"{BsBlockadeFWHMDurationMean:0.00} ms (SD={BsBlockadeFWHMDurationStd * 1.96:0.00})");
                doc.addParagraph().setText("Blockade FWHM Duration Mode \t" + $"{BsBlockadeFWHMDurationMode:0.00} ms ±{BsBlockadeFWHMDurationModeRange:0.00}");
            }

            // Bold heading followed by one paragraph per calibration file. This appears only when
            // calibrated values are in use.
            if (BsUsesCalibratedValues && DeCalibrationFiles != null && DeCalibrationFiles.Count > 0)
            {
                para = doc.addParagraph();
                para.DefaultCharFormat.FontStyle.addStyle(FontStyleFlag.Bold);
                para.setText($"\nApplied Calibration Data");
                foreach (var dr in DeCalibrationFiles)
                {
                    doc.addParagraph().setText($"{dr.DeName} [{dr.DeID}]");
                }
            }

            // Turns the assembled document into RTF text.
            return doc.render();
        }

        /// <summary>
        /// Rebuilds every statistic from one viewer record, optionally limited to a fraction. The
        /// order matters: SizeHistogram must be rebuilt before the blockade count, rate and counted
        /// share read it. BsUsesCalibratedValues must be set before the concentration branch tests
        /// it. A record without an EventRecord returns at once and leaves every value unchanged.
        /// </summary>
        public void UpdateStats(BlockadeViewerRecord record, BlockadeFraction fraction, bool useCalibratedValues, bool lsRate)
        {
            if (record.EventRecord == null) return;

            QMicro = record.EventRecord.DeStatistics.QMicro;

            // Sample records take the size limit, with IsCal false. Other records take the
            // magnitude limit, with IsCal true. Without a fraction or a matching limit, no
            // concentration range is set.
            if (fraction != null)
            {
                if (record.IsSample)
                {
                    if (fraction.FractionFilter != null && fraction.FractionFilter.BfSize != null)
                    {
                        ConcentrationSizeFraction = fraction.FractionFilter.BfSize;
                        IsCal = false;
                    }
                    else
                    {
                        ConcentrationSizeFraction = null;
                        IsCal = false;
                    }
                }
                else
                {
                    if (fraction.FractionFilter != null && fraction.FractionFilter.BfMagnitude != null)
                    {
                        ConcentrationSizeFraction = fraction.FractionFilter.BfMagnitude;
                        IsCal = true;
                    }
                    else
                    {
                        ConcentrationSizeFraction = null;
                        IsCal = false;
                    }
                }
            }
            else
            {
                ConcentrationSizeFraction = null;
                IsCal = false;
            }

            // Calibrated output needs both a calibrated record and the caller's request. On the
            // other path BsUsesVolumeForSize keeps whatever value it had before.
            if (record.EventRecord.DeCalibrated && useCalibratedValues)
            {
                BsUsesCalibratedValues = true;
                BsUsesVolumeForSize = record.EventRecord.DeUseVolumeForSize;
            }
            else
            {
                BsUsesCalibratedValues = false;
            }

            if (!record.EventRecord.DeCalibrated)
            {
                if (!QMicro) BsRawParticleConcentration = BsParticleConcentration = double.NaN;

                BsUsesCalibratedValues = false;
            }

            // Both magnitude histograms are rebuilt here, before the size statistics below read
            // from SizeHistogram.
            UpdateSizeHistogram(record, fraction, useCalibratedValues);
            UpdateNormalizedMagnitudeHistogram(record, fraction);

            BsStartTime = 0;

            // The size statistics come from the rebuilt histogram. The mode range is half the bin
            // width, so a 20 nm bin gives ±10.
            BsD10 = SizeHistogram.D10;
            BsD90 = SizeHistogram.D90;

            BsBlockadeCount = SizeHistogram.Count;
            BsBlockadeSizeBinCount = SizeHistogram.BinCount;
            BsBlockadeSizeMaximum = SizeHistogram.MaxDataValue;
            BsBlockadeSizeMean = SizeHistogram.Mean;
            BsBlockadeSizeStd = SizeHistogram.StandardDeviation;

            BsdiIMean = NormalizedMagnitudeHistogram.Mean;
            BsdiIStd = NormalizedMagnitudeHistogram.StandardDeviation;

            BsBlockadeSizeMedian = SizeHistogram.Median;
            BsBlockadeSizeMinimum = SizeHistogram.MinDataValue;
            BsBlockadeSizeMode = SizeHistogram.Mode;
            BsBlockadeSizeModeRange = SizeHistogram.BinSize / 2.0;
            BsBlockadeSizeModeCount = SizeHistogram.ModeCount;
            BsBlockadeSizeOptimalBinSize = SizeHistogram.BinSize;

            double runTime;

            // The list is copied so that adding the fraction's filter does not change the record's
            // own DeFilters. GetRunTime works out the remaining time between the record's stored
            // start and end times.
            if (record.EventRecord.DeFilters != null)
            {
                var filters = new List<BlockadeFilter>(record.EventRecord.DeFilters);
                if (fraction != null && fraction.FractionFilter != null) filters.Add(fraction.FractionFilter);

                runTime = BlockadeFilter.GetRunTime(filters, record.EventRecord.DeFilterOn, record.EventRecord.DeFilterInverted, record.EventRecord.DeStatistics.BsStartTime, record.EventRecord.DeStatistics.BsEndTime);
            }
            else
            {
                runTime = record.EventRecord.DeStatistics.BsEndTime - record.EventRecord.DeStatistics.BsStartTime;
            }

            // NaN is not greater than zero, so a NaN run time also leads to a NaN rate. Without
            // lsRate the rate is counted blockades over run time, e.g. 450 over 180 s gives 2.5
            // per second.
            if (runTime > 0)
            {
                if (lsRate)
                    BsBlockadeFrequency = CalculateBlockadeFrequency(record.EventRecord, fraction);
                else
                    BsBlockadeFrequency = SizeHistogram.Count / runTime;
            }
            else
            {
                BsBlockadeFrequency = double.NaN;
            }

            // Stored even when it is zero, negative or NaN, so the reports can show it as it is.
            RunTime = runTime;

            // A calibration spike with a dilution above 1 keeps the stock value as raw and divides
            // it for measured, e.g. 1e10 with dilution 100 gives 1e8. Other fraction types scale
            // the record's concentrations by the share counted. Without a fraction, or for the
            // Other type, the record's values are copied unchanged.
            if (fraction != null && fraction.FractionType != BlockadeFractionType.Other)
            {
                if (fraction.FractionType == BlockadeFractionType.CalibrationSpike)
                {
                    if (!double.IsNaN(fraction.CalibrationConcentration) && !double.IsNaN(fraction.CalibrationDilution) && fraction.CalibrationDilution > 1.0)
                    {
                        BsRawParticleConcentration = fraction.CalibrationConcentration;
                        BsParticleConcentration = fraction.CalibrationConcentration * (1.0 / fraction.CalibrationDilution);
                    }
                    else
                    {
                        BsParticleConcentration = double.NaN;
                        BsRawParticleConcentration = double.NaN;
                    }
                }
                else
                {
                    // Scaling applies only to QMicro records or to calibrated output. Otherwise
                    // both concentrations become NaN.
                    if (QMicro || (BsUsesCalibratedValues && useCalibratedValues))
                    {
                        // The check on the record's stored count avoids dividing by zero. For
                        // example, 200 counted out of 800 gives 0.25, so 4e8 becomes 1e8.
                        if (record.EventRecord.DeStatistics.BsBlockadeCount > 0)
                        {
                            double percentCounted = (double)SizeHistogram.Count / (double)record.EventRecord.DeStatistics.BsBlockadeCount;

                            if (!double.IsNaN(record.EventRecord.DeConcentration))
                            {
                                BsParticleConcentration = record.EventRecord.DeConcentration * percentCounted;
                            }
                            else
                            {
                                BsParticleConcentration = double.NaN;
                            }

                            if (!double.IsNaN(record.EventRecord.DeRawConcentration))
                            {
                                BsRawParticleConcentration = record.EventRecord.DeRawConcentration * percentCounted;
                            }
                            else
                            {
                                BsRawParticleConcentration = double.NaN;
                            }
                        }
                        else
                        {
                            BsParticleConcentration = double.NaN;
                            BsRawParticleConcentration = double.NaN;
                        }
                    }
                    else
                    {
                        BsParticleConcentration = double.NaN;
                        BsRawParticleConcentration = double.NaN;
                    }
                }
            }
            else
            {
                BsParticleConcentration = record.EventRecord.DeConcentration;
                BsRawParticleConcentration = record.EventRecord.DeRawConcentration;
            }

            // The charge histogram is filled only for a calibrated record. Its mean, mode and SD
            // become the zeta statistics, and the mode range is half its bin width.
            UpdateChargeHistogram(record, fraction, record.EventRecord.DeCalibrated);

            if (ChargeHistogram != null)
            {
                BsMeanZetaPotential = ChargeHistogram.Mean;
                BsModeZetaPotential = ChargeHistogram.Mode;
                BsZetaPotentialStd = ChargeHistogram.StandardDeviation;
                BsZetaPotentialModeRange = ChargeHistogram.BinSize / 2.0;
            }
            else
            {
                BsMeanZetaPotential = double.NaN;
                BsModeZetaPotential = double.NaN;
                BsZetaPotentialStd = double.NaN;
                BsZetaPotentialModeRange = double.NaN;
            }

            // The run-level values are copied straight from the record's stored statistics and do
            // not depend on the fraction.
            BsAverageRMSValue = record.EventRecord.DeStatistics.BsAverageRMSValue;
            BsAverageTraceValue = record.EventRecord.DeStatistics.BsAverageTraceValue;

            BsEndTime = record.EventRecord.DeStatistics.BsEndTime;

            BsMaxBias = record.EventRecord.DeStatistics.BsMaxBias;
            BsMaxDeltaX = record.EventRecord.DeStatistics.BsMaxDeltaX;

            BsMaxFittedValue = record.EventRecord.DeStatistics.BsMaxFittedValue;
            BsMaxResidualValue = record.EventRecord.DeStatistics.BsMaxResidualValue;
            BsMaxRMSValue = record.EventRecord.DeStatistics.BsMaxRMSValue;
            BsMaxTraceValue = record.EventRecord.DeStatistics.BsMaxTraceValue;

            BsMinBias = record.EventRecord.DeStatistics.BsMinBias;
            BsMinDeltaX = record.EventRecord.DeStatistics.BsMinDeltaX;
            BsMinFittedValue = record.EventRecord.DeStatistics.BsMinFittedValue;
            BsMinResidualValue = record.EventRecord.DeStatistics.BsMinResidualValue;
            BsMinRMSValue = record.EventRecord.DeStatistics.BsMinRMSValue;
            BsMinTraceValue = record.EventRecord.DeStatistics.BsMinTraceValue;

            BsStartTime = record.EventRecord.DeStatistics.BsStartTime;

            BsD10 = SizeHistogram.D10;
            BsD90 = SizeHistogram.D90;

            BsBlockadeCount = SizeHistogram.Count;
            BsBlockadeSizeBinCount = SizeHistogram.BinCount;
            BsBlockadeSizeMaximum = SizeHistogram.MaxDataValue;
            BsBlockadeSizeMean = SizeHistogram.Mean;
            BsBlockadeSizeStd = SizeHistogram.StandardDeviation;
            BsdiIMean = NormalizedMagnitudeHistogram.Mean;
            BsdiIStd = NormalizedMagnitudeHistogram.StandardDeviation;
            BsBlockadeSizeMedian = SizeHistogram.Median;
            BsBlockadeSizeMinimum = SizeHistogram.MinDataValue;
            BsBlockadeSizeMode = SizeHistogram.Mode;
            BsBlockadeSizeModeRange = SizeHistogram.BinSize / 2.0;
            BsBlockadeSizeModeCount = SizeHistogram.ModeCount;
            BsBlockadeSizeOptimalBinSize = SizeHistogram.BinSize;

            // UpdateDurationHistogram filters blockades with the fraction filter's FilterBlockade
            // rather than the explicit limit checks used for size.
            UpdateDurationHistogram(record, fraction);

            BsBlockadeDurationBinCount = DurationHistogram.BinCount;
            BsBlockadeDurationMaximum = DurationHistogram.MaxDataValue;
            BsBlockadeDurationMean = DurationHistogram.Mean;
            BsBlockadeDurationStd = DurationHistogram.StandardDeviation;
            BsBlockadeDurationMedian = DurationHistogram.Median;
            BsBlockadeDurationMinimum = DurationHistogram.MinDataValue;
            BsBlockadeDurationMode = DurationHistogram.Mode;
            BsBlockadeDurationModeRange = DurationHistogram.BinSize / 2.0;
            BsBlockadeDurationModeCount = DurationHistogram.ModeCount;
            BsBlockadeDurationOptimalBinSize = DurationHistogram.BinSize;

            // The FWHM histogram is filled the same way as the duration histogram. InvMean is also
            // stored, for the 1_FWHM column.
            UpdateFwhmHistogram(record, fraction);

            BsBlockadeFWHMDurationBinCount = FwhmHistogram.BinCount;
            BsBlockadeFWHMDurationMaximum = FwhmHistogram.MaxDataValue;
            BsBlockadeFWHMDurationMean = FwhmHistogram.Mean;
            BsInvFWHMMean = FwhmHistogram.InvMean;
            BsBlockadeFWHMDurationStd = FwhmHistogram.StandardDeviation;
            BsBlockadeFWHMDurationMedian = FwhmHistogram.Median;
            BsBlockadeFWHMDurationMinimum = FwhmHistogram.MinDataValue;
            BsBlockadeFWHMDurationMode = FwhmHistogram.Mode;
            BsBlockadeFWHMDurationModeRange = FwhmHistogram.BinSize / 2.0;
            BsBlockadeFWHMDurationModeCount = FwhmHistogram.ModeCount;
            BsBlockadeFWHMDurationOptimalBinSize = FwhmHistogram.BinSize;

            // QMicro is taken from the record again here; it was already set at the start, so the
            // branches above used the current record's value.
            QMicro = record.EventRecord.DeStatistics.QMicro;
            // This writes to the record's DeStatistics, which can be a different object from this
            // instance. It is true only when filtering is on and at least one filter exists.
            record.EventRecord.DeStatistics.FilterApplied = record.EventRecord.DeFilterOn && record.EventRecord.DeFilters != null && record.EventRecord.DeFilters.Count > 0;

            // The record's DeStatistics gets a new list on each call, so entries do not pile up.
            // The record's list of calibration files is used when it is not empty; otherwise the
            // single DeCalibrationFile is added.
            if (record.EventRecord.DeCalibrated)
            {
                if (record.EventRecord.DeCalibrationFile != null || (record.EventRecord.DeCalibrationFiles != null && record.EventRecord.DeCalibrationFiles.Count > 0))
                {
                    record.EventRecord.DeStatistics.DeCalibrationFiles = new List<DetectedEventRecord>();
                    if (record.EventRecord.DeCalibrationFiles != null && record.EventRecord.DeCalibrationFiles.Count > 0)
                    {
                        foreach (DetectedEventRecord tempRecord in record.EventRecord.DeCalibrationFiles)
                        {
                            record.EventRecord.DeStatistics.DeCalibrationFiles.Add(tempRecord);
                        }
                    }
                    else
                    {
                        record.EventRecord.DeStatistics.DeCalibrationFiles.Add(record.EventRecord.DeCalibrationFile);
                    }
                }
            }
        }

        /// <summary>
        /// Refills SizeHistogram from the record's blockades, in size mode or raw magnitude mode
        /// depending on calibration. The existing instance is reused, so bin settings persist. Any
        /// exception is shown in a message box, and SizeHistogram then keeps whatever it held
        /// before.
        /// </summary>
        private void UpdateSizeHistogram(BlockadeViewerRecord record, BlockadeFraction fraction, bool useCalibratedValues)
        {
            try
            {
                MagnitudeHistogram histogram = this.SizeHistogram ?? new MagnitudeHistogram()
                {
                    CalcRate = true,
                    AutoBinSize = true,
                    UsesResistiveBlockades = true
                };

                // Records whether the histogram was in size mode before this call, so that
                // switching back to magnitudes can reset binning.
                bool usedSize = histogram.UseSize;

                if (useCalibratedValues && record.EventRecord.DeCalibrated)
                {
                    histogram.UseSize = true;
                    histogram.UseVolume = record.EventRecord.DeUseVolumeForSize;
                }
                else
                {
                    histogram.UseSize = false;
                    histogram.UseVolume = false;
                }

                // With no data list, an empty cleared histogram is stored so that later reads have
                // an object to use.
                if (record.EventRecord.DeData == null || record.EventRecord.DeData.Count < 0)
                {
                    if (histogram == null)
                        histogram = new MagnitudeHistogram()
                        {
                            CalcRate = true,
                            AutoBinSize = true,
                            UsesResistiveBlockades = true,
                            UseSize = record.EventRecord.DeCalibrated
                        };

                    histogram.Clear();

                    this.SizeHistogram = histogram;
                    return;
                }

                var de = record.EventRecord;

                histogram.Clear();

                // When leaving size mode, a fixed bin width is dropped so that a width set for
                // sizes is not reused for magnitudes. A positive bin count is kept; otherwise the
                // histogram chooses its own bins.
                if (!de.DeCalibrated || !useCalibratedValues)
                {
                    if (usedSize)
                    {
                        if (histogram.BinCount > 0)
                            histogram.BinSize = -1;
                        else histogram.AutoBinSize = true;
                    }
                    histogram.UseSize = false;
                }

                // For manual binning, a positive bin size wins and the bin count is cleared.
                // Otherwise a positive count wins. With neither set, automatic binning is switched
                // back on.
                if (histogram != null && !histogram.AutoBinSize)
                {
                    if (histogram.BinSize > 0)
                        histogram.BinCount = -1;
                    else if (histogram.BinCount > 0)
                        histogram.BinSize = -1;
                    else
                        histogram.AutoBinSize = true;
                }

                // This changes the fraction's own filter object.
                // UpdateNormalizedMagnitudeHistogram later overwrites the flag with the record's
                // calibration state, which is the value the later FilterBlockade calls see.
                if (fraction != null && fraction.FractionFilter != null)
                {
                    fraction.FractionFilter.BfCalibratedValues = useCalibratedValues;
                }

                // For samples with calibrated values, blockades whose size lies outside the closed
                // limit range are dropped. Other records drop blockades by the absolute ratio 100
                // times magnitude over baseline, e.g. magnitude -0.5 with baseline 100 gives 0.5.
                // Only limits of type CtLimits are tested.
                foreach (Blockade blockade in de.DeData)
                {
                    bool addBlockade = true;

                    if (fraction != null && fraction.FractionFilter != null)
                    {
                        if (record.IsSample && useCalibratedValues)
                        {
                            if (fraction.FractionFilter.BfSize != null && fraction.FractionFilter.BfSize.LtType == ComparisonType.CtLimits)
                            {
                                if (blockade.BlockadeSize > fraction.FractionFilter.BfSize.LtLessThan || blockade.BlockadeSize < fraction.FractionFilter.BfSize.LtGreaterThan)
                                    addBlockade = false;
                            }
                        }
                        else if (!record.IsSample)
                        {
                            if (fraction.FractionFilter.BfMagnitude != null && fraction.FractionFilter.BfMagnitude.LtType == ComparisonType.CtLimits)
                            {
                                double osi = Math.Abs(100 * blockade.BlockadeMagnitude / blockade.BlockadeBaseline);

                                if (osi > fraction.FractionFilter.BfMagnitude.LtLessThan || osi < fraction.FractionFilter.BfMagnitude.LtGreaterThan)
                                    addBlockade = false;
                            }
                        }

                    }
                    if (blockade.BlockadeIncludeInAnalysis)
                    {
                        // This reduces to: no fraction, no filter, or the blockade passed the
                        // checks. Blockades not marked for analysis are always left out.
                        if (fraction == null || (fraction.FractionFilter == null || (fraction.FractionFilter != null && addBlockade)))
                        {
                            histogram.Add(blockade);
                        }
                    }
                }

                // The histogram's QMicro flag comes from the sample record's device type, not from
                // the DeStatistics flag UpdateStats uses.
                histogram.QMicro = record.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro;

                // Calculate runs before CalculateMoments, and both run before the histogram is
                // published.
                histogram.Calculate();
                histogram.CalculateMoments();

                this.SizeHistogram = histogram;

                // Writes the bin size back to the record, with -1 meaning the histogram picks its
                // own.
                de.DeSizeHistogramBinSize = histogram.AutoBinSize ? -1.0 : histogram.BinSize;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }        

        /// <summary>
        /// Returns blockades per second. Calibration records use a slope fitted by least squares
        /// through the origin of blockade number against time from the run start: the sum of t·i
        /// divided by the sum of t². For example, blockades at 1, 2 and 3 s give 14/14 = 1 per
        /// second. Other records divide a stored count by the filtered run time. Exceptions are
        /// written to the console and give NaN.
        /// </summary>
        public static double CalculateBlockadeFrequency(DetectedEventRecord record, BlockadeFraction fraction)
        {
            double ret;

            try
            {
                if (record.DeData == null)
                {
                    ret = Double.NaN;
                }
                else
                {
                    if (record.DeSampleRecord.SrType == SaveRecordType.Calibration)
                    {
                        double firstTime = (double)record.DeStatistics.BsStartTime;
                        double sum_xy = 0;
                        double sum_xx = 0;

                        int i = 1;
                        foreach (Blockade blockade in record.DeData)
                        {
                            if (fraction != null)
                            {
                                // Blockades that the fraction filter rejects are skipped and do
                                // not advance the counter, so the remaining ones are numbered in
                                // sequence.
                                if (fraction.FractionFilter.FilterBlockade(blockade))
                                    continue;
                            }

                            double adjustedTime = blockade.BlockadeStartTime - firstTime;
                            sum_xy += (adjustedTime * i);
                            i++;
                            sum_xx += (adjustedTime * adjustedTime);
                        }

                        // If no blockades remain, or they all start exactly at the start time, the
                        // sum of squares is zero and the result is NaN.
                        if (sum_xx > 0)
                        {
                            ret = sum_xy / sum_xx;
                        }
                        else
                        {
                            ret = Double.NaN;
                        }
                    }
                    else
                    {
                        double runTime;

                        // Only the record's own filters are used here. Unlike UpdateStats, this
                        // does not add the fraction's filter to the list.
                        if (record.DeFilters != null)
                        {
                            runTime = BlockadeFilter.GetRunTime(record.DeFilters, record.DeFilterOn, record.DeFilterInverted, record.DeStatistics.BsStartTime, record.DeStatistics.BsEndTime);
                        }
                        else
                        {
                            runTime = record.DeStatistics.BsEndTime - record.DeStatistics.BsStartTime;
                        }

                        if (runTime > 0)
                        {
                            // The count is read from the stored statistics, so those must already
                            // hold the count for this data. The run time is written back to the
                            // same object.
                            if (fraction != null)
                            {
                                fraction.Stats.RunTime = runTime;
                                ret = (double)fraction.Stats.BsBlockadeCount / runTime;
                            }
                            else
                            {
                                record.DeStatistics.RunTime = runTime;
                                ret = (double)record.DeStatistics.BsBlockadeCount / runTime;
                            }
                        }
                        else
                        {
                            // A run time that is not positive is stored as NaN on the record's
                            // statistics, even when a fraction was given.
                            record.DeStatistics.RunTime = Double.NaN;
                            ret = Double.NaN;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
                ret = Double.NaN;
            }

            return ret;
        }

        /// <summary>
        /// Works like UpdateSizeHistogram, but always in normalized magnitude mode without size or
        /// volume. Here the size limit applies whenever the record is calibrated, whatever the
        /// caller requested.
        /// </summary>
        private void UpdateNormalizedMagnitudeHistogram(BlockadeViewerRecord record, BlockadeFraction fraction)
        {
            try
            {
                MagnitudeHistogram histogram = this.NormalizedMagnitudeHistogram ?? new MagnitudeHistogram()
                {
                    CalcRate = true,
                    AutoBinSize = true,
                    UsesResistiveBlockades = true
                };

                histogram.UseSize = false;
                histogram.UseVolume = false;
                histogram.Normalized = true;

                if (record.EventRecord.DeData == null || record.EventRecord.DeData.Count < 0)
                {
                    if (histogram == null)
                        histogram = new MagnitudeHistogram()
                        {
                            CalcRate = true,
                            AutoBinSize = true,
                            UsesResistiveBlockades = true,
                            UseSize = false,
                            UseVolume = false
                        };

                    histogram.Clear();

                    this.NormalizedMagnitudeHistogram = histogram;
                    return;
                }

                var de = record.EventRecord;

                histogram.Clear();

                // Same rule for choosing between bin size and bin count as in UpdateSizeHistogram.
                // Unlike that method, the bin size is not written back to the record.
                if (histogram != null && !histogram.AutoBinSize)
                {
                    if (histogram.BinSize > 0)
                        histogram.BinCount = -1;
                    else if (histogram.BinCount > 0)
                        histogram.BinSize = -1;
                    else
                        histogram.AutoBinSize = true;
                }

                if (fraction != null && fraction.FractionFilter != null)
                {
                    // Runs after UpdateSizeHistogram, so the filter's calibrated flag ends up
                    // matching the record's calibration state.
                    fraction.FractionFilter.BfCalibratedValues = record.EventRecord.DeCalibrated;
                }

                foreach (Blockade blockade in de.DeData)
                {
                    bool addBlockade = true;

                    if (fraction != null && fraction.FractionFilter != null)
                    {
                        if (record.IsSample && record.EventRecord.DeCalibrated)
                        {
                            if (fraction.FractionFilter.BfSize != null && fraction.FractionFilter.BfSize.LtType == ComparisonType.CtLimits)
                            {
                                if (blockade.BlockadeSize > fraction.FractionFilter.BfSize.LtLessThan || blockade.BlockadeSize < fraction.FractionFilter.BfSize.LtGreaterThan)
                                    addBlockade = false;
                            }
                        }
                        else if (!record.IsSample)
                        {
                            if (fraction.FractionFilter.BfMagnitude != null && fraction.FractionFilter.BfMagnitude.LtType == ComparisonType.CtLimits)
                            {
                                double osi = Math.Abs(100 * blockade.BlockadeMagnitude / blockade.BlockadeBaseline);

                                if (osi > fraction.FractionFilter.BfMagnitude.LtLessThan || osi < fraction.FractionFilter.BfMagnitude.LtGreaterThan)
                                    addBlockade = false;
                            }
                        }

                    }
                    if (blockade.BlockadeIncludeInAnalysis)
                    {
                        if (fraction == null || (fraction.FractionFilter == null || (fraction.FractionFilter != null && addBlockade)))
                        {
                            histogram.Add(blockade);
                        }
                    }
                }

                histogram.QMicro = record.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro;

                histogram.Calculate();
                histogram.CalculateMoments();

                this.NormalizedMagnitudeHistogram = histogram;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Fills the charge histogram only for calibrated records that have data. In every other
        /// case it clears the histogram and sets each blockade's zeta potential and its R2 to NaN,
        /// changing the shared blockade objects.
        /// </summary>
        private void UpdateChargeHistogram(BlockadeViewerRecord record, BlockadeFraction fraction, bool calibrated)
        {
            if (ChargeHistogram == null)
                ChargeHistogram = new ChargeHistogram()
                {
                    CalcRate = true,
                    AutoBinSize = true,
                    UsesResistiveBlockades = true
                };

            if (!calibrated || record.EventRecord.DeData == null || record.EventRecord.DeData.Count <= 0)
            {
                ChargeHistogram.Clear();

                if (record.EventRecord.DeData != null)
                {
                    foreach (Blockade blockade in record.EventRecord.DeData)
                    {
                        blockade.BlockadeZetaPotential = double.NaN;
                        blockade.BlockadeZetaPotentialR2 = double.NaN;
                    }
                }

                return;
            }

            var hist = this.ChargeHistogram;
            var de = record.EventRecord;

            hist.Clear();

            foreach (Blockade blockade in de.DeData)
            {
                if (blockade.BlockadeIncludeInAnalysis)
                {
                    // FilterBlockade returning true means the blockade is excluded. The same test
                    // is used for the duration and FWHM histograms.
                    if (fraction == null || fraction.FractionFilter == null || !fraction.FractionFilter.FilterBlockade(blockade))
                    {
                        hist.Add(blockade);
                    }
                }
            }

            hist.Calculate();
            hist.CalculateMoments();
            
            // Stores -1 on the record when the bin size is automatic, otherwise the fixed width,
            // as the other histograms do.
            if (hist.AutoBinSize)
                record.EventRecord.DeChargeHistogramBinSize = -1;
            else
                record.EventRecord.DeChargeHistogramBinSize = hist.BinSize;
        }

        /// <summary>
        /// Unlike the charge histogram, the duration histogram is filled whether or not the record
        /// is calibrated. An empty or missing data list only clears it.
        /// </summary>
        private void UpdateDurationHistogram(BlockadeViewerRecord record, BlockadeFraction fraction)
        {
            if (DurationHistogram == null)
                DurationHistogram = new DurationHistogram()
                {
                    CalcRate = true,
                    AutoBinSize = true,
                    UsesResistiveBlockades = true
                };

            if (record.EventRecord.DeData == null || record.EventRecord.DeData.Count <= 0)
            {
                DurationHistogram.Clear();
                return;
            }

            var hist = this.DurationHistogram;
            var de = record.EventRecord;

            hist.Clear();

            foreach (Blockade blockade in de.DeData)
            {
                if (blockade.BlockadeIncludeInAnalysis)
                {
                    if (fraction == null || fraction.FractionFilter == null || !fraction.FractionFilter.FilterBlockade(blockade))
                    {
                        hist.Add(blockade);
                    }
                }
            }

            hist.Calculate();
            hist.CalculateMoments();
            
            if (hist.AutoBinSize)
                record.EventRecord.DeDurationHistogramBinSize = -1;
            else
                record.EventRecord.DeDurationHistogramBinSize = hist.BinSize;
        }

        /// <summary>
        /// Same steps as UpdateDurationHistogram, using FWHM values. The bin size, or -1 for
        /// automatic binning, is written back to the record.
        /// </summary>
        private void UpdateFwhmHistogram(BlockadeViewerRecord record, BlockadeFraction fraction)
        {
            if (FwhmHistogram == null)
                FwhmHistogram = new FWHMHistogram()
                {
                    CalcRate = true,
                    AutoBinSize = true,
                    UsesResistiveBlockades = true
                };

            if (record.EventRecord.DeData == null || record.EventRecord.DeData.Count <= 0)
            {
                FwhmHistogram.Clear();
                return;
            }

            var hist = this.FwhmHistogram;
            var de = record.EventRecord;

            hist.Clear();

            foreach (Blockade blockade in de.DeData)
            {
                if (blockade.BlockadeIncludeInAnalysis)
                {
                    if (fraction == null || fraction.FractionFilter == null || !fraction.FractionFilter.FilterBlockade(blockade))
                    {
                        hist.Add(blockade);
                    }
                }
            }

            hist.Calculate();
            hist.CalculateMoments();
            
            de.DeFwhmHistogramBinSize = hist.AutoBinSize ? -1 : hist.BinSize;

        }
    }
}
