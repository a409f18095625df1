/*
 * Sorts a series of values into a histogram whose bin width is either given or estimated, and
 * derives summary statistics from the same samples. Values go in through Add as pairs whose X is
 * the value and whose Y is an index or a time. Calculate runs Initialize, which sorts by X for the
 * percentiles, restores Y order and sizes the bins. It then runs Compute, which counts the bins,
 * takes the mean and can average rate data. CalculateMoments, CalculateTraceStats, HPD, Results
 * and SaveAsCSV read the mean, bins or Y order that Calculate leaves in the shared fields. Add and
 * the BinSize, MinBinValue and AutoBinSize setters mark the histogram uncalculated again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

namespace SyvoVik.aData
{
    public class Histogram
    {
        #region Declarations

        /// <summary>
        /// Per-bin counts. After Initialize it has BinCount + 1 slots, and only the first BinCount
        /// are ever incremented, so the last stays zero. BinLikelihood briefly replaces it with
        /// exactly i slots for each trial.
        /// </summary>
        protected int[] Bins;
        /// <summary>
        /// Sum for the spread of the autocorrelation estimate: it starts at 1 and gains twice the
        /// squared, normalised lag pairs in CalculateGammaFinal.
        /// </summary>
        private double _assVarCor;
        private bool _autoBinSize;
        private double _binSize;
        /// <summary>
        /// Half the bin width. The BinSize setter keeps it in step only for positive widths, and
        /// BinValue adds it to give bin centres.
        /// </summary>
        private double _binsize_2;
        /// <summary>
        /// Samples as pairs: X is the value binned, and Y is the index given by Add(double) or a
        /// time given by the caller. CalcPercentiles sorts the list by X, then Initialize sorts it
        /// back by Y.
        /// </summary>
        private List<DataPair> _data;
        /// <summary>
        /// Autocovariance by lag, filled by CalculateGamma; index 0 is the variance with divisor
        /// Count.
        /// </summary>
        private double[] _gamma;
        private int _maxBinCount;
        private double _maxDataValue;
        private double _mean;
        private double _median;
        private double _minDataValue;
        private double _mode;
        private int _modeCount;
        /// <summary>
        /// Trial results of MiseEstimator, each holding the error score in X and the bin width in
        /// Y.
        /// </summary>
        private List<DataPair> _optimalBinSizeData;
        /// <summary>
        /// Averaged blocks or time windows, cleared and rebuilt by each Compute when CalcRate is
        /// set.
        /// </summary>
        private List<DataPair> _rateData;
        /// <summary>
        /// Per-lag variance term: the mean of the squared lag products minus the square of
        /// _gamma[0].
        /// </summary>
        private double[] _varGamma;
        private double _varStat;
        private double _varVarStat;
        private double _minBinValue;
        private double _invmean;


        #endregion Declarations

        /// <summary>
        /// Clear sets MaxBinCount to 10000, but the later assignment of -1 removes the cap for a
        /// new instance. NaN widths mean no width limits, and rate averaging defaults to 30 samples
        /// or 15 time units when enabled.
        /// </summary>
        public Histogram()
        {
            Clear();
            AutoBinSize = true;
            BinCount = -1;
            BinSize = double.NaN;
            MaxBinCount = -1;
            MaximumBinSize = double.NaN;
            MinimumBinSize = double.NaN;
            Initialized = false;
            CalcRate = false;
            CalcRateOnTimePeriod = false;
            ParticleCountAverage = 30;
            TimePeriodAverage = 15;
        }


        #region Properties

        public double[] VarGamma
        {
            get
            {
                return _varGamma;

            }
            set { _varGamma = value; }
        }

        public double VarStat
        {
            get { return _varStat; }
            set { _varStat = value; }
        }

        public double VarVarStat
        {
            get { return _varVarStat; }
            set { _varVarStat = value; }
        }

        public List<DataPair> RateDataList
        {
            get { return _rateData; }
            set { _rateData = value; }
        }

        public double[] Gamma
        {
            get { return _gamma; }
            set { _gamma = value; }
        }

        public List<DataPair> DataList
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// Summed autocovariance from CalculateGammaFinal over the lag-zero value. Example: _gamma
        /// of 4, 2, 1, 0.5, 0.2 with offset 4 gives 4 + 2*(2 + 1) = 10, so ACT is 2.5.
        /// CalculateTraceStats must run first, or _gamma is null.
        /// </summary>
        public double ACT
        {
            get { return _varStat / _gamma[0]; }
        }

        public double Precision { get; set; }
        public bool LimitPrecision { get; set; }

        /// <summary>
        /// Square root of twice _assVarCor over Count; _assVarCor is filled only by
        /// CalculateTraceStats.
        /// </summary>
        public double AssStdOfCorrFunction
        {
            get { return Math.Sqrt(2.0 * _assVarCor / Count); }
        }

        /// <summary>
        /// Lower edge of bin 0, which BinValue and Bin measure from. Setting it invalidates the
        /// histogram.
        /// </summary>
        public double MinBinValue
        {
            get { return _minBinValue; }
            set
            {
                _minBinValue = value;

                Calculated = false;
            }
        }

        /// <summary>
        /// Turning automatic sizing on clears Initialized; either way the histogram must be
        /// recalculated.
        /// </summary>
        public bool AutoBinSize
        {
            get { return _autoBinSize; }
            set
            {
                if (value)
                {
                    Initialized = false;
                }
                _autoBinSize = value;
                Calculated = false;
            }
        }

        /// <summary>
        /// Number of counted bins. This is a plain property, so setting it alone does not clear
        /// Calculated. A value of -1 or 0 lets Initialize derive the count from a positive BinSize
        /// when sizing is not automatic.
        /// </summary>
        public int BinCount { get; set; }

        /// <summary>
        /// Positive widths are clamped to MaxBinSize() above and MinimumBinSize below. Math.Max
        /// returns NaN if either argument is NaN, and comparisons with NaN are false, so the
        /// default NaN limits apply no clamp. Zero, negative or NaN widths are stored unclamped and
        /// leave _binsize_2 unchanged.
        /// </summary>
        public double BinSize
        {
            get { return _binSize; }
            set
            {
                double value1 = value;
                if (value1 > 0)
                {
                    if (value1 > MaxBinSize())
                    {
                        value1 = MaxBinSize();
                    }
                    else if (value1 < MinimumBinSize)
                    {
                        value1 = MinimumBinSize;
                    }
                    _binSize = value1;
                    _binsize_2 = _binSize / 2.0;
                }
                else
                {
                    _binSize = value1;
                }
                Calculated = false;
            }
        }

        public bool CalcRate { get; set; }

        public bool CalcRateOnTimePeriod { get; set; }

        public bool Calculated { get; set; }

        public int Count
        {
            get { return _data.Count; }
        }

        /// <summary>
        /// Percentiles 1, 10, 25, 75, 90 and 99, set by CalcPercentiles through linear
        /// interpolation over the X-sorted samples.
        /// </summary>
        public double D1 { get; set; }

        public double D10 { get; set; }

        public double D25 { get; set; }

        public double D75 { get; set; }

        public double D90 { get; set; }

        public double D99 { get; set; }

        public bool Initialized { get; set; }

        /// <summary>
        /// FreedmanDiaconisEstimator and MiseEstimator scale their width by this range.
        /// </summary>
        public double IQR
        {
            get { return D75 - D25; }
        }

        /// <summary>
        /// Last odd lag reached by the pair sum in CalculateGammaFinal; StdACT uses it.
        /// </summary>
        public int M { get; set; }

        /// <summary>
        /// Upper limit on BinCount during sizing; zero or a negative value means no limit.
        /// </summary>
        public int MaxBinCount
        {
            get { return _maxBinCount; }
            set { _maxBinCount = value; }
        }

        public double MaxDataValue
        {
            get { return _maxDataValue; }
            set { _maxDataValue = value; }
        }

        /// <summary>
        /// Largest bin width allowed; NaN means no upper limit. MinimumBinSize works the same way
        /// for the lower limit.
        /// </summary>
        public double MaximumBinSize { get; set; }

        public double Mean
        {
            get { return _mean; }
            set { _mean = value; }
        }

        /// <summary>
        /// Mean of reciprocals. Compute adds 1/X only for nonzero values but divides by the count
        /// of all non-NaN values, zeros included.
        /// </summary>
        public double InvMean
        {
            get { return _invmean; }
            set { _invmean = value; }
        }

        public double Median
        {
            get { return _median; }
            set { _median = value; }
        }

        public double MinDataValue
        {
            get { return _minDataValue; }
            set { _minDataValue = value; }
        }

        public double MinimumBinSize { get; set; }

        /// <summary>
        /// Centre of the bin that first reached the highest count. ModeCount holds that count, and
        /// HPD uses it as the top of its threshold search.
        /// </summary>
        public double Mode
        {
            get { return _mode; }
            set { _mode = value; }
        }

        public int ModeCount
        {
            get { return _modeCount; }
            set { _modeCount = value; }
        }

        /// <summary>
        /// Samples per block when rate data is averaged by count.
        /// </summary>
        public int ParticleCountAverage { get; set; }

        public double StandardDeviation { get; set; }

        public double Skewness { get; set; }

        public double Kurtosis { get; set; }

        public double AverageDeviation { get; set; }

        /// <summary>
        /// Lag-zero autocovariance with divisor Count, available only after CalculateTraceStats. It
        /// differs from StandardDeviation squared, which divides by n - 1.
        /// </summary>
        public double Variance
        {
            get { return _gamma[0]; }
        }

        /// <summary>
        /// Zero before any rate data has been built.
        /// </summary>
        public int RateDataCount
        {
            get
            {
                if (_rateData != null)
                {
                    return _rateData.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Get the histogram results
        /// </summary>
        public ResultArray Results
        {
            // Each entry pairs a bin centre with that bin's share of all samples. The trailing
            // zero slot is left out because the loop stops at BinCount. Example: 20 of 200 samples
            // in a bin gives 0.1.
            get
            {
                if (!Calculated)
                {
                    return null;
                }
                else
                {
                    var results = new ResultArray(BinCount, BinSize);
                    for (int i = 0; i < BinCount; i++)
                    {
                        results[i] = new DataPair(BinValue(i), (this[i] / (double)Count));
                    }
                    return results;
                }
            }
        }

        /// <summary>
        /// Scales ACT by 2*sqrt(2(M + 1)/Count). Example: M of 3 and Count of 800 give 2*sqrt(0.01)
        /// = 0.2.
        /// </summary>
        public double StdACT
        {
            get { return 2 * Math.Sqrt(2.0 * (M + 1.0) / Count) * (_varStat / _gamma[0]); }
        }

        public double StdMean { get; set; }

        /// <summary>
        /// Square root of _varVarStat over Count; before CalculateTraceStats runs it reads the
        /// field's default of zero.
        /// </summary>
        public double StdVariance
        {
            get { return Math.Sqrt(_varVarStat / Count); }
        }

        /// <summary>
        /// Window width, in the units of Y, for time-based rate averaging.
        /// </summary>
        public double TimePeriodAverage { get; set; }


        /// <summary>Returns the count held in the supplied bin</summary>
        /// <param name="index"></param>
        /// <returns></returns>
        /// <remarks>
        /// returns Int32.MinValue if the histogram has not been calculated
        /// </remarks>
        public int this[int index]
        {
            // Index BinCount reads the trailing slot, which is always zero after Calculate.
            get
            {
                if (Calculated && index < Bins.Length)
                {
                    return Bins[index];
                }
                else
                {
                    return Int32.MinValue;
                }
            }
        }
        #endregion Properties


        #region Methods

        /// <summary>
        /// The sample's Y is its position in the list, so sorting by Y later restores the order in
        /// which values were added. CalculateTraceStats and the rate averaging rely on that order.
        /// </summary>
        public void Add(double item)
        {
            Add(item, _data.Count);
        }




        /// <summary>
        /// compute the linear regression between the x-y data points supplied with the option to call it with or without an intercept term
        /// </summary>
        /// <param name="useIntercept"></param>
        /// <returns></returns>
        public DataPair RegressData(bool useIntercept)
        {
            // Least-squares fit over the stored pairs, returned with the intercept in X and the
            // slope in Y. Example: (1,2), (2,4), (3,6) give slope (3*28 - 6*12)/(3*14 - 36) = 2
            // and intercept 4 - 2*2 = 0.
            DataPair result = new DataPair();
            if (useIntercept)
            {
                double xy = 0.0;
                double sumY = 0.0;
                double sumX = 0.0;
                double xx = 0.0;
                double yy = 0.0;
                foreach (DataPair p in _data)
                {
                    sumX += p.X;
                    sumY += p.Y;
                    xy += p.X * p.Y;
                    xx += p.X * p.X;
                    yy += p.Y * p.Y;
                }
                result.Y = (_data.Count * xy - (sumX * sumY)) / (_data.Count * xx - (sumX * sumX));
                result.X = (sumY / _data.Count) - (result.Y * sumX / _data.Count);
                return (result);
            }
            else
            {
                // Through the origin, the slope is the sum of xy over the sum of xx, and the
                // intercept is fixed at zero.
                double xy = 0.0;
                double xx = 0.0;

                foreach (DataPair p in _data)
                {
                    xy += p.X * p.Y;
                    xx += p.X * p.X;
                }
                result.X = 0;
                result.Y = xy / xx;
                return (result);
            }
        }

        public void Add(double one, double two)
        {
            // NaN or infinite values are dropped silently, so Count includes only accepted
            // samples.
            if (double.IsNaN(one) || double.IsNaN(two) || double.IsInfinity(one) || double.IsInfinity(two))
            {
                return;
            }
            if (_data == null)
            {
                _data = new List<DataPair>();
            }
            _data.Add(new DataPair(one, two));
            if (Calculated)
            {
                Calculated = false;
            }
            // When a fixed width and a fixed count are both set, the count is dropped. Initialize
            // then derives a new count from the width for the new range, instead of rejecting the
            // pair of settings.
            if (BinCount > 0 && BinSize > 0)
            {
                BinCount = -1;
            }
        }


        /// <summary>
        /// Returns the binn value of the supplied bin number
        /// </summary>
        /// <param name="bin"></param>
        /// <returns></returns>
        public double BinValue(int bin)
        {
            try
            {
                // Returns the bin centre. Example: MinBinValue 3.0, width 0.5 and bin 2 give 1.0 +
                // 3.0 + 0.25 = 4.25.
                return BinSize * bin + MinBinValue + _binsize_2;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, "Exception");
                return double.NaN;
            }
        }

        /// <summary>
        /// calculates the histogram of the supplied data input by the user through the Add methods
        /// </summary>
        public void Calculate()
        {
            try
            {
                // Does nothing when the histogram is already calculated. Initialize fails with
                // three or fewer samples, with all values equal, or with both a count and a width
                // set under manual sizing. Calculated then stays false, and Results and the
                // indexer report that nothing is ready.
                if (!Calculated && Initialize())
                {
                    Compute();
                    Calculated = true;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, "Exception");
            }

        }



        /// <summary>
        /// Calculate the statistical moments of the data supplied by the user through the Add methods
        /// </summary>
        public void CalculateMoments()
        {
            // Calculate supplies Mean, which the deviations below are measured from.
            if (!Calculated)
            {
                Calculate();
            }
            // A single sample also ends here, since the variance divides by n - 1.
            if (!Calculated || Count <= 1)
            {
                SetMomentsToNan();
                return;
            }
            double s = 0.0;

            double sum = 0.0;
            double v2 = 0.0;
            double v3 = 0.0;
            double v4 = 0.0;
            double p;

            var n = 0;
            // Non-finite X values are skipped, and n counts only the values used.
            foreach (DataPair dataPair in _data.Where(pair => !Double.IsNaN(pair.X) && !Double.IsInfinity(pair.X)))
            {
                n++;
                var diff = dataPair.X - Mean;
                s += Math.Abs(diff);
                sum += diff;
                // p is reused: it holds the deviation squared, then cubed, and v4 receives the
                // fourth power.
                v2 += p = diff * diff;
                v3 += p = p * diff;
                v4 += p * diff;
            }
            if (n <= 0)
            {
                SetMomentsToNan();
                return;

            }
            AverageDeviation = s / n;
            // Corrected sample variance: subtracting the squared sum of deviations over n offsets
            // any error in Mean, and the divisor is n - 1. Example: values 1, 2, 3 give (2 - 0)/2
            // = 1.
            v2 = (v2 - (sum * sum / n)) / (n - 1);
            if (v2 > 0.0)
            {
                StandardDeviation = Math.Sqrt(v2);
                StdMean = (StandardDeviation * (1.0 / Math.Sqrt(n)));
                // Skewness divides the third-moment sum by n times the cube of the sample
                // deviation. Kurtosis is the fourth-moment ratio minus 3, so a normal sample gives
                // about 0.
                Skewness = v3 / (n * v2 * StandardDeviation);
                Kurtosis = (v4 / (n * v2 * v2)) - 3.0;
            }
            else
            {
                // With no spread these ratios are undefined, so they become NaN while
                // AverageDeviation keeps its value.
                Kurtosis = Skewness = StdMean = StandardDeviation = double.NaN;

            }
        }

        private void SetMomentsToNan()
        {
            Kurtosis = Skewness = StdMean = StandardDeviation = AverageDeviation = double.NaN;

        }

        /// <summary>
        /// Calculate autocorrelation trace statistics of the data supplied by the user through the Add methods
        /// </summary>
        /// <param name="autoCorrelationOffset"></param>
        public void CalculateTraceStats(int autoCorrelationOffset)
        {

            // One slot per lag, from 0 to autoCorrelationOffset. Mean must already come from
            // Calculate, and the samples must be in the Y order Initialize leaves. The offset must
            // be at least 2, because CalculateGammaFinal reads _gamma[2].
            _gamma = new double[autoCorrelationOffset + 1];
            _varGamma = new double[autoCorrelationOffset + 1];

            for (int i = 0; i <= autoCorrelationOffset; i++)
            {
                _gamma[i] = 0.0;
                _varGamma[i] = 0.0;
            }

            _varStat = 0.0;
            _varVarStat = 0.0;
            _assVarCor = 0.0;
            M = 0;

            // Order matters: CalculateGammaFinal sums the lag values this call fills in.
            CalculateGamma(autoCorrelationOffset);
            CalculateGammaFinal(autoCorrelationOffset);
        }

        /// <summary>
        /// Clear all data
        /// </summary>
        public void Clear()
        {
            // Resets the data and the main statistics and restores a cap of 10000 bins. D1, D25,
            // D75, D99, the moments and the bin settings keep their values.
            Initialized = false;
            Calculated = false;
            _data = new List<DataPair>();
            Mean = double.NaN;
            Median = D90 = D10 = double.NaN;
            Mode = double.NaN;
            ModeCount = 0;
            MinDataValue = MinBinValue = double.NaN;
            MaxDataValue = double.NaN;
            MaxBinCount = 10000;
        }

        /// <summary>
        /// Obtain the data stored in the supplied index
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public DataPair Data(int val)
        {
            // Returns null for an index outside the list.
            if (val >= 0 && val < Count)
            {
                return (DataPair)_data[val];
            }
            return null;
        }

        /// <summary>
        /// Compute the  Highest Probability Density interval of the supplied input probability
        /// Calculate() should be called before HPD call
        /// </summary>
        /// <param name="_prob"></param>
        /// <returns></returns>
        public List<HPDInterval> HPD(double _prob)
        {
            try
            {
                // Target number of samples inside the region. Example: 1000 samples at 0.95 give
                // 950.
                int _level = Convert.ToInt32(Math.Round(Count * _prob));
                int _low = 0;
                // Bisects a bin-count threshold between 0 and ModeCount, using calcSupport to
                // compare the samples in bins at or above the midpoint with the target. It stops
                // when they match or the midpoint reaches a bound, and that midpoint is the
                // threshold used below.
                int _high = ModeCount;
                // Example: a ModeCount of 9 gives 4.5, which Math.Round takes to the even value 4.
                int _mid = Convert.ToInt32(Math.Round((_high - _low) / 2.0));
                int _support;
                bool _junk = true;
                while (_junk)
                {
                    if (_mid == _low || _mid == _high)
                    {
                        _junk = false;
                    }
                    else
                    {
                        _support = calcSupport(_mid);
                        if (_support == _level)
                        {
                            _junk = false;
                        }
                        else if (_support > _level)
                        {
                            _high = _mid;
                            _mid = _mid = _low + Convert.ToInt32(Math.Round((_high - _low) / 2.0));
                        }
                        else if (_mid < _level)
                        {
                            _low = _mid;
                            _mid = _low + Convert.ToInt32(Math.Round((_high - _low) / 2.0));
                        }
                    }
                }

                bool _state = false;
                HPDInterval _hpd = new HPDInterval();
                List<HPDInterval> _hpdInterval = new List<HPDInterval>();
                // Consecutive runs of bins at or above the threshold become intervals. Each
                // interval's count is summed and then divided by the sample count.
                for (int i = 0; i < Bins.Length; i++)
                {
                    if (!_state && Bins[i] >= _mid)
                    {
                        _hpd = new HPDInterval();
                        _hpd.Start = BinValue(i);
                        _hpd.Probability = Bins[i];
                        _state = true;
                    }
                    else if (_state && Bins[i] < _mid)
                    {
                        // End is the centre of the first bin below the threshold. The trailing
                        // slot of Bins is always zero, so a run that reaches the last counted bin
                        // is still closed whenever the threshold is positive.
                        _hpd.End = BinValue(i);
                        // The run's total count becomes a fraction of all samples; for example,
                        // 475 of 1000 gives 0.475.
                        _hpd.Probability = _hpd.Probability / Count;
                        _hpdInterval.Add(_hpd);
                        _state = false;
                    }
                    else if (_state)
                    {
                        _hpd.Probability = _hpd.Probability + Bins[i];
                    }
                }
                return _hpdInterval;
            }
            catch(Exception ex)
            {
                // Exceptions thrown here are shown, and null is returned.
                MessageBox.Show(ex.StackTrace, "Exception");
            }
            return null;
        }

        /// <summary>
        /// Returns the maximum bin size allowed dependent on the min and max bin size parameter settings
        /// </summary>
        /// <returns></returns>
        public double MaxBinSize()
        {
            // The limit is the larger of MaximumBinSize and a fifth of the span from MinBinValue
            // to MaxDataValue, so a smaller MaximumBinSize has no effect here. Example: a span of
            // 10 and a MaximumBinSize of 1 give 2.
            return Math.Max(MaximumBinSize, (MaxDataValue - MinBinValue) / 5);
        }

        /// <summary>
        /// Returns The percentage of the datasample in the histogram
        /// Calculate() should be called before Percentage() call
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public double Percentage(int index)
        {
            // Example: 25 of 200 samples gives 12.5. An index outside the counted bins, or an
            // empty list, gives NaN.
            if (index >= 0 && index < BinCount && Count > 0)
            {
                double y = (double)this[index];
                double count = (double)Count;
                return 100 * (y / count);
            }
            return double.NaN;
        }


        /// <summary>
        /// Returns the Y of a stored sample, which is in Y order after Calculate; gives NaN outside
        /// the list.
        /// </summary>
        public double Rate(int val)
        {
            if (val >= 0 && val < Count)
            {
                return ((DataPair)_data[val]).Y;
            }
            return double.NaN;
        }

        /// <summary>
        /// Returns the rate data stored in the supplied index
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public DataPair RateData(int val)
        {
            if (val >= 0 && val < RateDataCount)
            {
                return _rateData[val];
            }
            return null;
        }


        public void SaveAsCSV(string _file)
        {
            // Writes nothing until bins exist. Each slot gets a row with its centre and count,
            // including the trailing slot after BinCount.
            if (Bins != null)
            {
                System.IO.StreamWriter _writer = System.IO.File.CreateText(_file);
                string line = "Bin,Count";
                _writer.WriteLine(line);
                for (int i = 0; i < Bins.Length; i++)
                {
                    line = BinValue(i).ToString() + "," + Bins[i].ToString();
                    _writer.WriteLine(line);
                }
                _writer.Flush();
                _writer.Close();
            }
        }

        #endregion Methods


        #region Protected Methods

        /// <summary>
        /// returns the bin number for the supplied value
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        protected int Bin(double val)
        {
            try
            {
                // A value equal to the lower edge goes straight to bin 0.
                if (val == MinBinValue)
                {
                    return 0;
                }
                else if (val == MaxDataValue)
                {
                    if (BinCount <= Bins.Count<int>())
                    {
                        return (BinCount - 1);
                    }
                    else
                    {
                        return (Bins.Count<int>() - 1);
                    }
                }
                else
                {
                    // Other values use Floor from the lower edge; AddToHistogram rejects results
                    // below 0 or at BinCount and above.
                    return (int)Math.Floor((val - MinBinValue) / BinSize);
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, "Exception");
            }
            return -1;
        }

        #endregion Protected Methods


        #region Private Methods

        /// <summary>
        /// Add the supplied value to the histogram
        /// </summary>
        /// <param name="_val"></param>
        private void AddToHistogram(double _val)
        {
            int _index = -666;
            try
            {
                if (!double.IsNaN(_val))
                {
                    _index = Bin(_val);
                    // Only counted bins 0 to BinCount - 1 are incremented, which is why the
                    // trailing slot stays zero.
                    if (_index >= 0 && _index < BinCount)
                    {
                        Bins[_index] = Bins[_index] + 1;
                        // Under automatic sizing, every counted value clears Initialized.
                        if (AutoBinSize)
                        {
                            Initialized = false;
                        }

                        // The test is strictly greater, so on a tie the bin that reached the count
                        // first stays the mode.
                        if (Bins[_index] > ModeCount)
                        {
                            Mode = BinValue(_index);
                            ModeCount = Bins[_index];
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, "Hello Sam :- index =" + _index.ToString() + " val=" + _val.ToString());
            }
        }

        /// <summary>
        /// Estimate the optimal bin size of the user supplied values and creates an optimal histogram
        /// </summary>
        private void CalcOptimalBinSize()
        {
            try
            {
                // Uses the Freedman-Diaconis width, which falls back to the penalised likelihood
                // search when that width is not positive.
                FreedmanDiaconisEstimator();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, "Exception");
            }
        }

        /// <summary>
        /// Total samples in the bins whose own count is at least _level. Example: counts 1, 5, 3, 0
        /// at level 3 give 8. Returns -1 if the bins cannot be read.
        /// </summary>
        private int calcSupport(int _level)
        {
            try
            {
                int _hmm = 0;
                for (int i = 0; i < Bins.Length; i++)
                {
                    if (Bins[i] >= _level)
                    {
                        _hmm += Bins[i];
                    }
                }
                return _hmm;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, "Exception");
            }
            return -1;
        }


        /// <summary>
        /// For lag i, sums the products of deviations of samples i apart over Count - i pairs, then
        /// divides by Count, not Count - i. _varGamma averages the squared products over the pairs
        /// and subtracts the square of _gamma[0], which is final because lag 0 runs first.
        /// </summary>
        private void CalculateGamma(int autoCorrelationOffset)
        {
            //  AC and STD
            for (var i = 0; i <= autoCorrelationOffset; i++)
            {
                for (var j = 0; j < Count - i; j++)
                {
                    var firstDiff = _data[j].X - Mean;
                    var secondDiff = _data[i + j].X - Mean;
                    _gamma[i] = _gamma[i] + firstDiff * secondDiff;
                    _varGamma[i] = _varGamma[i] + firstDiff * firstDiff * secondDiff * secondDiff;
                }
                _gamma[i] = _gamma[i] / Count;
                _varGamma[i] = _varGamma[i] / (Count - i);
                _varGamma[i] = _varGamma[i] - _gamma[0] * _gamma[0];
            }
        }

        private void CalculateGammaFinal(int autoCorrelationOffset)
        {
            // Starts the sums at lag 0 and adds adjacent lag pairs (1,2), (3,4) and so on. It
            // continues while each pair's sum stays positive and i stays below
            // autoCorrelationOffset - 2.
            _varStat = _gamma[0];
            _varVarStat = _varGamma[0];
            _assVarCor = 1.0;

            var i = 1;
            //  _varStat
            for (; ((_gamma[i] + _gamma[i + 1] > 0) && (i < autoCorrelationOffset - 2)); i += 2)
            {
                _varStat = _varStat + 2 * (_gamma[i] + _gamma[i + 1]);
                _varVarStat = _varVarStat + 2 * (_varGamma[i] + _varGamma[i + 1]);
                _assVarCor = _assVarCor +
                             2 * (_gamma[i] * _gamma[i] + _gamma[i + 1] * _gamma[i + 1]) / (_gamma[0] * _gamma[0]);

                // Stops early when the next pair's sum is larger than this one, so the pair sums
                // added never increase.
                if (_gamma[i] + _gamma[i + 1] < _gamma[i + 2] + _gamma[i + 3])
                {
                    break;
                }
            }
            // M is the odd lag where the summing stopped.
            M = i;
        }

        /// <summary>
        /// Calculate the rate data based on a specified number of particles
        /// </summary>
        private void CalculateSampleCountRateData()
        {
            // Averages X and Y over consecutive blocks of ParticleCountAverage valid samples, in
            // the stored Y order. A final partial block is averaged over its own size. Example: 65
            // samples at 30 per block give blocks of 30, 30 and 5.
            if (Count > 0)
            {
                int _count = 0;
                double _ty = 0;
                double _tx = 0;
                foreach (DataPair pair in _data)
                {
                    if (!double.IsNaN(pair.X) && !double.IsNaN(pair.Y))
                    {
                        // _count already includes the current sample, so a block closes on its
                        // ParticleCountAverage-th member.
                        if (++_count < ParticleCountAverage)
                        {
                            _tx = _tx + pair.X;
                            _ty = _ty + pair.Y;
                        }
                        else
                        {
                            _tx = _tx + pair.X;
                            _ty = _ty + pair.Y;
                            _tx = _tx / _count;
                            _ty = _ty / _count;
                            _rateData.Add(new DataPair(_tx, _ty));
                            _count = 0;
                            _tx = 0;
                            _ty = 0;
                        }
                    }
                }
                if (_count > 0)
                {
                    _tx = _tx / _count;
                    _ty = _ty / _count;
                    _rateData.Add(new DataPair(_tx, _ty));
                }
            }
        }

        /// <summary>
        /// Calculate the rate data based on a specified time period range
        /// </summary>
        private void CalculateTimePeriodRateData()
        {
            // Treats Y as time and averages X over windows of width TimePeriodAverage, starting at
            // the first sample's Y. Each entry's time is the window start plus half the width, so
            // with width 15 from 0 the first entry is at 7.5. It relies on the Y order Initialize
            // leaves.
            var currentIndex = 0;
            if (Count > 0)
            {
                var localData = _data[currentIndex];
                double n = localData.Y;
                double _tx = localData.X;
                var _count = 1;
                var _block1 = true;
                var _block2 = true;
                while (_block1)
                {
                    while (_block2)
                    {
                        if (++currentIndex < Count)
                        {
                            localData = _data[currentIndex];
                            if (!double.IsNaN(localData.Y))
                            {
                                // Samples up to the window start plus the width, inclusive, stay
                                // in the current window.
                                if (localData.Y - n <= TimePeriodAverage)
                                {
                                    if (!double.IsNaN(localData.X))
                                    {
                                        _tx = _tx + localData.X;
                                        _count++;
                                    }
                                }
                                else
                                {
                                    // The first sample past the window closes it; that sample is
                                    // not added here but starts the next window below.
                                    _block2 = false;
                                    _tx = _tx / _count;
                                    _rateData.Add(new DataPair(_tx, n + TimePeriodAverage / 2));
                                    _tx = 0;
                                }
                            }
                        }
                        else
                        {
                            // The end of the data closes the last window with whatever it holds.
                            _block1 = _block2 = false;
                            _tx = _tx / _count;
                            _rateData.Add(new DataPair(_tx, n + TimePeriodAverage / 2));
                            _tx = 0;
                        }
                    }
                    if (!double.IsNaN(localData.Y))
                    {
                        // Advances one window. If the sample that closed the previous window lies
                        // inside it, a new window starts with that sample; otherwise an entry with
                        // X of 0 marks the empty window and the outer loop advances again.
                        // Example: width 15, a window at 0 and a next sample at 50 give empty
                        // entries at 22.5 and 37.5, then a window from 45 holds the sample.
                        n = n + TimePeriodAverage;
                        if (localData.Y - n <= TimePeriodAverage)
                        {
                            if (!double.IsNaN(localData.X))
                            {
                                _tx = localData.X;
                                _count = 1;
                            }
                            _block2 = true;
                        }
                        else
                        {
                            _rateData.Add(new DataPair(0, n + TimePeriodAverage / 2));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compute the histogram dependent on the parameter settings
        /// </summary>
        private void Compute()
        {
            try
            {
                // Counts each non-NaN X into Bins and builds the mean and the mean of reciprocals
                // in the same pass. Bins must already be sized by Initialize or by a trial loop.
                if (_data.Count > 0)
                {
                    Mean = InvMean = 0;
                    var count = 0;
                    foreach (DataPair dataPair in _data)
                    {
                        if (!double.IsNaN(dataPair.X))
                        {
                            AddToHistogram(dataPair.X);
                            Mean = Mean + dataPair.X;
                            // Zero values add nothing to the reciprocal sum but still count in the
                            // divisor.
                            if (dataPair.X != 0)
                            {
                                InvMean = InvMean + 1 / dataPair.X;
                            }

                            count++;
                        }
                    }
                    if (count > 0)
                    {
                        Mean = Mean / count;
                        InvMean = InvMean / count;
                    }                    
                    else
                    {
                        InvMean=Mean = double.NaN;
                    }
                    
                    // Rate data is rebuilt from scratch on each run, either by time windows or by
                    // sample blocks.
                    if (CalcRate)
                    {
                        if (_rateData == null)
                        {
                            _rateData = new List<DataPair>();
                        }
                        _rateData.Clear();
                        if (CalcRateOnTimePeriod)
                        {
                            CalculateTimePeriodRateData();
                        }
                        else
                        {
                            CalculateSampleCountRateData();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// calculates the penalized likelihood estimate of the bin size
        /// </summary>
        private void PenalizedLikelihoodEstimator()
        {
            // Tries every bin count from 1 to round(Count / ln Count) and keeps the one with the
            // highest log-likelihood minus penalty. Example: 100 samples give 100 / 4.605, rounded
            // to 22 trials.
            int _mini = 1;
            int _maxi = (int)Math.Round(Count / Math.Log(Count));

            // can't make quite these calculations so no changes
            if (_maxi < 2)
            {
                return;
            }
            // Double.MinValue lets the first finite score win, and a NaN score never compares
            // greater, so it is never chosen.
            double _oldValue = Double.MinValue;
            int _oldInt = 1;
            for (int i = _mini; i <= _maxi; i++)
            {
                double _thisValue = BinLikelihood(i) - BinPenalty(i);
                if (_thisValue > _oldValue)
                {
                    _oldValue = _thisValue;
                    _oldInt = i;
                }
            }
            BinCount = _oldInt;
            // The width is recomputed for the chosen count. The lower edge may then move down to a
            // multiple of the width, and the count is taken again from that edge.
            BinSize = (MaxDataValue - MinBinValue) / BinCount;
            if (LimitPrecision && !double.IsNaN(Precision))
            {
                BinSize = RoundToPrecision(BinSize, Precision);
            }
            if (BinSize > 0)
            {
                MinBinValue = MinDataValue;
                if (LimitPrecision)
                {
                    MinBinValue = RoundToPrecision(MinBinValue, BinSize) - (BinSize);
                }
                BinCount = (int)Math.Ceiling((MaxDataValue - MinBinValue) / BinSize);
            }

            // With no width limits and no count cap, the result stands. Otherwise the width is
            // clamped to the maximum and then to the minimum, retaking the count each time.
            // Finally a count above MaxBinCount is cut to the cap, with the width spread over the
            // span; because it runs last, the cap can undo the minimum width.
            if (double.IsNaN(MaximumBinSize) && double.IsNaN(MinimumBinSize) && MaxBinCount <= 0)
            {
                return;
            }
            if (!double.IsNaN(MaximumBinSize) && BinSize > MaximumBinSize)
            {
                BinSize = MaximumBinSize;
                if (LimitPrecision && !double.IsNaN(Precision))
                {
                    BinSize = RoundToPrecision(BinSize, Precision);
                }
                BinCount = (int)Math.Ceiling((MaxDataValue - MinBinValue) / BinSize);
            }
            if (!double.IsNaN(MinimumBinSize) && BinSize < MinimumBinSize)
            {
                BinSize = MinimumBinSize;
                if (LimitPrecision && !double.IsNaN(Precision))
                {
                    BinSize = RoundToPrecision(BinSize, Precision);
                }
                BinCount = (int)Math.Ceiling((MaxDataValue - MinBinValue) / BinSize);
            }
            if (MaxBinCount > 0 && BinCount > MaxBinCount)
            {
                BinCount = MaxBinCount;
                BinSize = (MaxDataValue - MinBinValue) / BinCount;
                if (LimitPrecision && !double.IsNaN(Precision))
                {
                    BinSize = RoundToPrecision(BinSize, Precision);
                }
            }
        }

        /// <summary>
        /// A general IMSE milestone to govern bin count
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private double BinPenalty(int i)
        {
            // The penalty is i - 1 plus ln(i) to the power 2.5. Example: i of 1 gives 0, and i of
            // 10 gives 9 + 2.303^2.5, about 17.0.
            return (i - 1 + Math.Pow(Math.Log(i), 2.5));
        }

        /// <summary>
        /// returns the log likelihood of a histogram with the specified bin count
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        private double BinLikelihood(int i)
        {
            // Builds a trial histogram of i equal bins over the data span, replacing BinCount,
            // BinSize, Bins and MinBinValue. It returns the sum over bins of count times
            // ln(i*count/Count). An empty bin gives 0 times negative infinity, which is NaN, so
            // that trial scores NaN.
            BinCount = i;
            BinSize = (MaxDataValue - MinDataValue) / BinCount;
            Bins = new int[i];
            MinBinValue = MinDataValue;
            foreach (DataPair dataPair in _data)
            {
                if (!double.IsNaN(dataPair.X))
                {
                    AddToHistogram(dataPair.X);
                }
            }
            double tval = 0;
            foreach (int t in Bins.ToArray())
            {
                double logit = Math.Log(i * t / (double)Count);
                tval = tval + t * logit;
            }
            return tval;
        }

        private void FreedmanDiaconisEstimator()
        {
            // Width is 2*IQR divided by the cube root of Count. Example: an IQR of 4 and 1000
            // samples give 8 / 10 = 0.8, and a span of 0 to 10 then takes Ceiling(12.5) = 13 bins.
            BinSize = (2 * IQR) / Math.Pow(Count, 1.0 / 3.0);
            if (LimitPrecision && !double.IsNaN(Precision))
            {
                BinSize = RoundToPrecision(BinSize, Precision);
            }
            if (!(BinSize > 0))
            {
                // A zero interquartile range gives no usable width, so the likelihood estimator
                // chooses the bins instead.
                PenalizedLikelihoodEstimator();
                return;
            }
            if (BinSize > 0)
            {
                // The lower edge starts at the data minimum. With LimitPrecision it moves to one
                // width below the minimum rounded up to a multiple of the width.
                MinBinValue = MinDataValue;
                if (LimitPrecision)
                {
                    MinBinValue = RoundToPrecision(MinBinValue, BinSize) - (BinSize);
                }
                BinCount = (int)Math.Ceiling((MaxDataValue - MinBinValue) / BinSize);
            }

            // The limits apply in the same order as in PenalizedLikelihoodEstimator: maximum
            // width, minimum width, then the count cap.
            if (double.IsNaN(MaximumBinSize) && double.IsNaN(MinimumBinSize) && MaxBinCount <= 0)
            {
                return;
            }
            if (!double.IsNaN(MaximumBinSize) && BinSize > MaximumBinSize)
            {
                BinSize = MaximumBinSize;
                if (LimitPrecision && !double.IsNaN(Precision))
                {
                    BinSize = RoundToPrecision(BinSize, Precision);
                }
                BinCount = (int)Math.Ceiling((MaxDataValue - MinBinValue) / BinSize);
            }
            if (!double.IsNaN(MinimumBinSize) && BinSize < MinimumBinSize)
            {
                BinSize = MinimumBinSize;
                if (LimitPrecision && !double.IsNaN(Precision))
                {
                    BinSize = RoundToPrecision(BinSize, Precision);
                }
                BinCount = (int)Math.Ceiling((MaxDataValue - MinBinValue) / BinSize);
            }
            if (MaxBinCount > 0 && BinCount > MaxBinCount)
            {
                BinCount = MaxBinCount;
                BinSize = (MaxDataValue - MinBinValue) / BinCount;
                if (LimitPrecision && !double.IsNaN(Precision))
                {
                    BinSize = RoundToPrecision(BinSize, Precision);
                }
            }
        }

        /// <summary>
        /// Rounds up to a multiple of precision in decimal arithmetic; for example, 3.2 with 0.5
        /// gives Ceiling(6.4)*0.5 = 3.5. A quotient that rounds up to zero or less returns
        /// precision itself. NaN or out-of-range input makes the decimal conversion throw
        /// OverflowException.
        /// </summary>
        protected double RoundToPrecision(double value, double precision)
        {
            var roundnum = Math.Ceiling((decimal)(value) / (decimal)precision);
            if (roundnum > 0)
            {
                return (double)(roundnum * (decimal)precision);
            }
            return precision;
        }

        /// <summary>
        /// Initialize all variables and values in preparation for user calculating a histogram
        /// </summary>
        private bool Initialize()
        {
            try
            {
                // More than three samples are needed; otherwise nothing is sized, and Calculate
                // does nothing.
                if (_data.Count > 3)
                {
                    if (!CalcPercentiles())
                    {
                        return false;
                    }

                    // The X sort served only the percentiles. Sorting by Y returns values added
                    // through Add(double) to the order they were added, which CalculateGamma's lag
                    // pairs and the rate averaging depend on.
                    _data.Sort(((one, two) => one.Y.CompareTo(two.Y)));
                    // The setting decides the sizing. Automatic sizing, or nothing set, uses the
                    // estimator; a width alone yields a count, and a count alone yields a width.
                    // Both set under manual sizing fails.
                    if (AutoBinSize || (BinCount <= 0 && BinSize <= 0))
                    {
                        CalcOptimalBinSize();
                    }
                    else if (BinSize > 0 && BinCount <= 0)
                    {
                        // Example: a span of 2 to 12 with width 3 gives Ceiling(3.33) = 4 bins.
                        BinCount = Convert.ToInt32(Math.Ceiling((MaxDataValue - MinDataValue) / BinSize));
                        if (BinCount <= 0)
                        {
                            BinCount = 1;
                        }
                        if (LimitPrecision && !double.IsNaN(Precision))
                        {
                            BinSize = RoundToPrecision(BinSize, Precision);
                        }
                        if (LimitPrecision)
                        {
                            // The lower edge is moved below the data minimum, so the count is
                            // taken from that edge to keep the maximum covered.
                            BinCount = Convert.ToInt32(Math.Ceiling((MaxDataValue - (RoundToPrecision(MinDataValue, BinSize) - BinSize)) / BinSize));
                        }
                    }
                    else if (BinCount > 0 && !(BinSize > 0))
                    {
                        // Example: a span of 10 over 4 bins gives width 2.5.
                        BinSize = (MaxDataValue - MinDataValue) / BinCount;
                        if (LimitPrecision && !double.IsNaN(Precision))
                        {
                            BinSize = RoundToPrecision(BinSize, Precision);
                        }
                    }
                    else
                    {
                        Initialized = false;
                        return false;
                    }
                    if (BinCount <= 0)
                    {
                        BinCount = 1;
                    }
                    if (MaxBinCount > 0 && BinCount > MaxBinCount)
                    {
                        BinCount = MaxBinCount;
                        // With LimitPrecision the lower edge is moved down by up to one bin, so
                        // one bin fewer spans the data and the maximum stays covered.
                        BinSize = (MaxDataValue - MinDataValue) / (LimitPrecision ? BinCount - 1 : BinCount);
                        if (LimitPrecision && !double.IsNaN(Precision))
                        {
                            BinSize = RoundToPrecision(BinSize, Precision);
                        }
                    }
                    // One extra slot beyond BinCount, which AddToHistogram never fills.
                    Bins = new int[BinCount + 1];
                    // The lower edge is set again here, so it matches the width left after any cap
                    // above.
                    MinBinValue = MinDataValue;
                    if (LimitPrecision)
                    {
                        MinBinValue = RoundToPrecision(MinBinValue, BinSize) - (BinSize);
                    }
                    // Mode tracking restarts so Compute finds the mode afresh.
                    ModeCount = 0;
                    Mode = double.NaN;
                    Initialized = true;
                    return true;
                }
                else
                {
                    Initialized = false;
                    return false;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace + "Exception :- Maxdataval=" + MaxDataValue.ToString() + "mindataval=" + MinDataValue.ToString() + ":" + BinSize.ToString() + ":" + BinCount.ToString(),"Exception");
            }
            return false;
        }

        /// <summary>
        /// Calculate the Median and percentiles for the user supplied values
        /// </summary>
        private bool CalcPercentiles()
        {
            try
            {                
                // Sorting by X puts any NaN first, because Double.CompareTo orders NaN below every
                // number. The scan finds the first real value and fails if there is none.
                _data.Sort(((one, two) => one.X.CompareTo(two.X)));
                var mi = 0;
                var junk = true;
                while (junk)
                {
                    if (!Double.IsNaN(_data[mi].X))
                    {
                        junk = false;
                    }
                    else
                    {
                        if (++mi >= _data.Count())
                        {
                            junk = false;
                            return false;
                        }
                    }
                }
                MinDataValue = _data[mi].X;
                MaxDataValue = _data[_data.Count - 1].X;
                // Identical values leave no span, so no histogram is built.
                if (MaxDataValue <= MinDataValue)
                {
                    return false;
                }
                // The median position counts from index 0 of the sorted list. Example: 6 samples
                // give 2.5, so the median averages items 2 and 3; 5 samples give item 2.
                double _median = (_data.Count - mi - 1) / 2.0;
                int highMedian = Convert.ToInt32(Math.Ceiling(_median));
                int lowMedian = Convert.ToInt32(Math.Floor(_median));
                if (highMedian == lowMedian)
                {
                    Median = _data[highMedian].X;
                }
                else
                {
                    Median = (_data[lowMedian].X + _data[highMedian].X) / 2;
                }

                // Each percentile is read at position (Count - mi - 1)*p with interpolation; for
                // 10 samples, D25 sits at 2.25.
                _median = (_data.Count - (1 + mi)) / 100.0;
                D1 = GetInterpolatedValue(_median);
                _median = ((_data.Count - (1 + mi)) * 99) / 100.0;
                D99 = GetInterpolatedValue(_median);

                _median = (_data.Count - (1 + mi)) / 10.0;
                D10 = GetInterpolatedValue(_median);
                _median = ((_data.Count - (1 + mi)) * 9) / 10.0;
                D90 = GetInterpolatedValue(_median);

                _median = (_data.Count - (1 + mi)) / 4.0;
                D25 = GetInterpolatedValue(_median);
                _median = ((_data.Count - (1 + mi)) * 3) / 4.0;
                D75 = GetInterpolatedValue(_median);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Linear interpolation between the items on either side of a fractional position. Example:
        /// position 2.25 between items 4 and 8 gives 4 + 0.25*4 = 5. A position outside the list
        /// gives NaN.
        /// </summary>
        private double GetInterpolatedValue(double val)
        {
            try
            {
                var high = Convert.ToInt32(Math.Ceiling(val));
                var low = Convert.ToInt32(Math.Floor(val));
                if (high == low)
                {
                    return _data[high].X;
                }
                else
                {
                    return _data[low].X + (val - low) * (_data[high].X - _data[low].X);
                }
            }
            catch 
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// returns the mean integraded square error of the current histogram
        /// </summary>
        /// <returns></returns>
        private double MISE()
        {
            try
            {
                // Count / BinCount is integer division, so 10 samples over 3 bins give an expected
                // count of 3. The score is twice that count minus the mean squared gap of the slot
                // counts from it, divided by the width squared. The loop covers every slot, the
                // trailing one included, but divides by BinCount.
                double value = Count / BinCount;
                double tval = 0;
                for (int i = 0; i < Bins.Length; i++)
                {
                    tval = tval + (Bins[i] - value) * (Bins[i] - value);
                }
                tval = tval / BinCount;
                return ((2 * value - tval) / (BinSize * BinSize));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, "Exception");

            }
            return double.NaN;
        }



        /// <summary>
        /// estimate the optimal bin size by calculating the mean integrated square error from multiple histograms with different bin sizes
        /// </summary>
        private void MiseEstimator()
        {
            // Tries each bin count from a start near the Freedman-Diaconis count, at least 5, up
            // to a ceiling. It builds each histogram through Compute and keeps the width with the
            // lowest MISE score.
            try
            {
                _optimalBinSizeData = new List<DataPair>();
                int i;
                try
                {
                    // The ceiling is the span over twice MinimumBinSize, or 250 without a positive
                    // minimum. It is then limited by round(Count / ln Count), held to at most 1000
                    // and never set below the start.
                    if (MinimumBinSize > 0)
                    {
                        i = Convert.ToInt32(Math.Ceiling((MaxDataValue - MinDataValue) / (MinimumBinSize * 2)));
                    }
                    else
                    {
                        i = 250;
                    }
                }
                catch
                {
                    i = 250;
                }
                int _denominator;
                try
                {
                    _denominator = (int)Math.Round(Count / Math.Log((double)Count));
                }
                catch (Exception)
                {
                    _denominator = 5;
                }
                if (i > _denominator)
                {
                    i = _denominator;
                }
                // The Freedman-Diaconis width is used here only to pick the starting count; a
                // non-positive width starts at 5.
                double _binsize = (2 * IQR) / Math.Pow((double)Count, 1.0 / 3.0);
                if (LimitPrecision && !double.IsNaN(Precision))
                {
                    _binsize = RoundToPrecision(_binsize, Precision);
                }
                int _startingCount;
                if (_binsize > 0)
                {
                    MinBinValue = MinDataValue;
                    if (LimitPrecision)
                    {
                        MinBinValue = RoundToPrecision(MinBinValue, _binsize) - (_binsize);
                    }
                    _startingCount = (int)Math.Ceiling((MaxDataValue - MinBinValue) / _binsize);
                }
                else
                {
                    _startingCount = 5;
                }
                int z = _startingCount;
                if (z < 5)
                {
                    z = 5;
                }
                int y = i;
                if (y > 1000)
                {
                    y = 1000;
                }
                if (y < z)
                {
                    y = z;
                }
                // With no span, the minimum width and the starting count are used without trials.
                if (MaxDataValue - MinBinValue <= 0)
                {
                    BinSize = MinimumBinSize;
                    BinCount = z;
                }
                else
                {
                    BinCount = z;
                    while (BinCount <= y)
                    {
                        BinSize = (MaxDataValue - MinBinValue) / (double)BinCount;
                        // Each trial allocates fresh bins and resets the mode before Compute
                        // counts them; Compute also rebuilds rate data when CalcRate is set.
                        Bins = new int[BinCount + 1];
                        ModeCount = 0;
                        Mode = double.NaN;
                        Compute();
                        var currentPair = new DataPair();
                        currentPair.X = MISE();
                        currentPair.Y = BinSize;                        
                        _optimalBinSizeData.Add(currentPair);
                        BinCount++;
                    }
                    // Sorting by score puts the lowest first, and its width, held in Y, becomes
                    // BinSize.
                    _optimalBinSizeData.Sort(((p1, p2) => p1.X.CompareTo(p2.X)));                    
                    BinSize = (double)((DataPair)_optimalBinSizeData[0]).Y;
                    if (LimitPrecision && !double.IsNaN(Precision))
                    {
                        BinSize = RoundToPrecision(BinSize, Precision);
                    }
                    if (BinCount > 0 && MaxDataValue - MinBinValue > 0)
                    {

                        // Convert.ToInt32 rounds to the nearest integer with ties to even, so a
                        // span of 10 over width 0.8 gives 12.5 and 12 bins.
                        BinCount = Convert.ToInt32((MaxDataValue - MinBinValue) / BinSize);
                    }
                    else
                    {
                        BinCount = z;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace, "Exception");
            }
        }
  

        #endregion Private Methods
    }
}
