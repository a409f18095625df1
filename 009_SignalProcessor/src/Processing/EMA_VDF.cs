/*
 * Exponential moving-average filter that also extracts blockades from a single-channel sample
 * stream. Until the short DataBuffer fills, the filter value and baseline are a plain running
 * mean. After that, _filterValue, Baseline and the mean-square deviation _rms are exponential
 * averages. With analysis enabled and the baseline stable, a sample more than 6 RMS beyond the
 * filter value opens a Blockade. The following samples bypass the filter and are collected until
 * one lands within one RMS of the blockade's baseline; then duration and FWHM are computed and
 * OnNewBlockade fires. A blockade that grows too long or too large marks the baseline unstable,
 * and a BaseLineDropTracker then decides when detection resumes.
 */
using SignalProcessor.Streams;
using System;
using System.Collections.Generic;
using System.Linq;
using VCA.Streams;

namespace SignalProcessor.Processing
{
    public class EMA_VDF : VcaDataFilter
    {
        private const float PI = 3.1415927f;
        private float _alpha;
        private float _alphaB;
        private bool _analyseBlockades;
        private Blockade _blockade;
        /// <summary>
        /// Total samples seen; it gives each blockade's start time as _count times the sample
        /// interval, and only Reset(true) zeroes it.
        /// </summary>
        private ulong _count;
        private readonly int _cutoffFrequency;
        private bool _inBlockade;
        private bool _baselineStable;
        private BaseLineDropTracker _baselineDropTracker;
        private float _rms;
        protected int _rollOff;
        private readonly double _sampleInterval;
        private readonly int _sampleRate;
        private double _sum;
        private readonly int _window;
        private float w;

        public EMA_VDF(int sampleRate, int CutoffFrequency, int rollOff)
        {
            _baselineStable = true;
            _baselineDropTracker = new BaseLineDropTracker(0, 1);
            _sampleRate = sampleRate;
            _sampleInterval = 1d / _sampleRate;
            _cutoffFrequency = CutoffFrequency;
            _rollOff = rollOff;
            _window = CalculateParameters();
            SetFilter(_window);
            // The buffer holds a fifth of the computed window and serves as the warm-up length and
            // as the data Reset rebuilds from.
            DataBuffer = new CircularBuffer<float>(_window/5);
        }

        public double MaxBlockadeDuration { get { return 0.1; } }

        public double MaxBlockadeMagnitude { get { return 5d; } }

        public double MinBlockadeDuration { get { return 0.000060d; } }

        public double Baseline { get; private set; }

        /// <summary>
        /// _rms stores a mean square, and the getter returns its square root. Reading it when the
        /// stored value is non-finite or not positive calls Reset(false), which rebuilds the
        /// averages from the buffer and ends any open blockade.
        /// </summary>
        public float RMS
        {
            get
            {
                if (float.IsInfinity(_rms) || float.IsNaN(_rms) || _rms <= 0)
                {
                    Reset(false);
                    return 0;
                }
                return (float)(Math.Sqrt(_rms) );
            }
        }

        public event SignalProcessor.NewBlockade OnNewBlockade;
        public override void Add(float val)
        {
            _count++;
            // While a blockade is open, samples skip the filter update entirely, so the blockade
            // cannot drag the baseline or RMS along with it.
            if (_inBlockade && _baselineStable)
            {
                if (!_analyseBlockades)
                {
                    Reset(false);
                    return;
                }
                _blockade.DataPoints++;
                var noise = Math.Abs(val - _blockade.Baseline);
                // The blockade ends on the first sample within one RMS of the baseline captured
                // when it opened.
                if (noise < RMS)
                {
                    _inBlockade = false;
                    if (FinishCurrentBlockade())
                    {
                        OnOnNewBlockade(_blockade);
                        _blockade = new Blockade();
                    }
                    return;
                }

                // An over-long or over-deep event is treated as a baseline drop rather than a
                // blockade. Detection pauses until the tracker, seeded with the current RMS and
                // sample interval, reports recovery.
                if (!CurrentBlockadeIsValid())
                {
                    _baselineStable = false;
                    _inBlockade = false;
                    _baselineDropTracker=new BaseLineDropTracker(RMS,_sampleInterval);
                    Reset(false);
                    return;
                }

                // _filterValue is not updated in this branch, so each magnitude is measured
                // against the value the filter held before the blockade.
                var mag = Math.Abs(val - _filterValue);
                if (mag > _blockade.Magnitude)
                {
                    _blockade.Magnitude = mag;
                }
                _blockade.Magnitudes.Add((float)mag);

                return;
            }

            // Warm-up: _sum accumulates every value pushed since the last reset, and Count grows
            // with each push, so the result is their arithmetic mean.
            DataBuffer.Push(val);
            if (!DataBuffer.IsFull)
            {
                _sum += val;
                Baseline = _filterValue = _sum / DataBuffer.Count;
            }
            else
            {
                _filterValue = _alpha * val + (1 - _alpha) * _filterValue;
                Baseline = _alphaB * val + (1 - _alphaB) * Baseline;
            }

            var diff = val - _filterValue;
            var mSqr = diff * diff;

            if (!DataBuffer.IsFull)
            {
                // Incremental mean of squared deviations. For example, with Count 2, previous mean
                // 4 and a new square of 0, the result is (1*4+0)/2 = 2.
                _rms = (float)((DataBuffer.Count - 1) * _rms + mSqr) / DataBuffer.Count;
            }
            else
            {
                // Same smoothing factor as the filter value, so RMS reacts on the filter's time
                // scale.
                _rms = (float)(_alpha * mSqr + (1 - _alpha) * _rms);

                if (!_baselineStable)
				{
                    _baselineDropTracker.Update(RMS);
                }

                if (_analyseBlockades && _baselineStable)
                {
                    // The sign of the filter value picks the direction. Above zero, blockades are
                    // drops; otherwise they are rises. For example, with a filter value of 2.0 and
                    // RMS 0.01, a sample of 1.93 gives diff -0.07, beyond 0.06, and a blockade
                    // opens.
                    if (_filterValue > 0)
                    {
                        if (diff < 0 && -diff > 6 * RMS)
                        {
                            _inBlockade = true;
                            _blockade = new Blockade
                            {
                                time = _count * _sampleInterval,
                                Baseline = _filterValue,
                                Magnitude = -diff,
                                Magnitudes = new List<float>()
                            };
                        }
                    }
                    else if (diff > 0 && diff > 6 * RMS)
                    {
                        _inBlockade = true;
                        _blockade = new Blockade
                        {
                            time = _count * _sampleInterval,
                            Baseline = _filterValue,
                            Magnitude = diff,
                            Magnitudes = new List<float>()
                        };
                    }
                }
            }

            if (!_baselineStable)
            {
                _baselineStable = _baselineDropTracker.CheckBaselineRecovered();
                if (_baselineStable)
                {
                    _rms=(float)mSqr;
                    Reset(false);
                }
            }
        }

        /// <summary>
        /// This filter has no delayed output to step through, so Advance reports nothing available.
        /// </summary>
        public override bool Advance() {
            return false;
        }

        /// <summary>
        /// The reset runs before the flag changes, so detection always starts from averages rebuilt
        /// from the buffer, and optionally from a zeroed sample clock.
        /// </summary>
        public void AnalyseBlockades(bool ab, bool resetBlockadeTime) {
            Reset(resetBlockadeTime);
            _analyseBlockades = ab;
        }

        /// <summary>
        /// Recomputes the mean and mean-square from the buffered samples. For example, buffer {1,
        /// 3} gives mean 2 and _rms (1+1)/2 = 1. An empty buffer zeroes the mean. It closes any
        /// open blockade but leaves _baselineStable as it is.
        /// </summary>
        public void Reset(bool resetCount) {
            if (resetCount) {
                _count = 0;
            }
            _sum = 0;
            if (DataBuffer?.Count > 0) {
                foreach (var dat in DataBuffer) {
                    _sum += dat;
                }

                Baseline = _filterValue = _sum / DataBuffer.Count;
                _rms = 0;
                foreach (var dat in DataBuffer)
                {
                    var diff = (float)(dat - _filterValue);
                    _rms += diff * diff;
                }

                _rms /= DataBuffer.Count;
            }
            else {
                _filterValue = Baseline = 0;
            }

            _inBlockade = false;
        }

        public void Reset(double val)
        {
            Baseline = _filterValue = val;
        }

        protected override void Dispose(bool disposing) {
            // not used
        }

        protected virtual void OnOnNewBlockade(Blockade blockade) {
            OnNewBlockade?.Invoke(blockade);
        }

        /// <summary>
        /// Finds the smallest N for which 10*log10(|sin(N*w/2)/sin(w/2)|) is below _rollOff. That
        /// ratio is the gain of an N-point moving-sum at the cutoff frequency, so the returned N is
        /// the first window length that attenuates the cutoff past the roll-off.
        /// </summary>
        private int CalculateParameters() {
            w = 2 * PI * ((float)_cutoffFrequency / (float)_sampleRate);

            bool parametersFlag = false;
            int sampleOrder = 1;
            while (!parametersFlag) {
                double numerator = Math.Abs(Math.Sin((sampleOrder * w) / 2)); //Abs
                double denominator = Math.Abs(Math.Sin((w) / 2));
                double ratio = numerator / denominator;
                if (10 * Math.Log10(ratio) < _rollOff) {
                    parametersFlag = true;
                }
                else {
                    sampleOrder++;
                }
            }
            return sampleOrder;
        }

        /// <summary>
        /// Duration is DataPoints times the sample interval. At 100000 samples per second, 10001
        /// points is 0.10001 s, which is over the 0.1 s limit.
        /// </summary>
        private bool CurrentBlockadeIsValid() {
            if (_blockade.DataPoints* _sampleInterval > MaxBlockadeDuration)
            {
                return false;
            }

            if (_blockade.Magnitude > MaxBlockadeMagnitude)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Needs more than 3 points and at least one magnitude. FWHM interpolates linearly at the
        /// half-maximum crossing, scanning forward for the rise and backward for the fall. For
        /// magnitudes {0.2, 0.6, 1.0, 0.6, 0.2}, the half maximum is 0.5, the start is 0.75 and the
        /// end is 3.25, so FWHM is 2.5 sample intervals. With no crossing, the ends stay at 0 and
        /// Count-1.
        /// </summary>
        private bool FinishCurrentBlockade() {
            if (!CurrentBlockadeIsValid()||_blockade.DataPoints<=3) {
                return false;
            }

            if(_blockade.Magnitudes==null||_blockade.Magnitudes.Count==0)
			{
                return false;
			}

            _blockade.Duration=_blockade.DataPoints* _sampleInterval;
            float halfmax = _blockade.Magnitudes.Max()/2;
            float startpoint = 0;
            for (int i=0;i<_blockade.Magnitudes.Count-1;i++)
            {
                if(_blockade.Magnitudes[i]<=halfmax&& _blockade.Magnitudes[i+1]> halfmax)
                {
                    float m1 = _blockade.Magnitudes[i];
                    float m2 = _blockade.Magnitudes[i + 1];
                    startpoint = i + (halfmax - m1)/ (m2 - m1);
                    break;
                }
            }
            float endpoint = _blockade.Magnitudes.Count - 1;
            for (int i = _blockade.Magnitudes.Count - 1; i >0 ; i--)
            {
                if (_blockade.Magnitudes[i] <= halfmax && _blockade.Magnitudes[i - 1] > halfmax)
                {
                    float m1 = _blockade.Magnitudes[i];
                    float m2 = _blockade.Magnitudes[i - 1];
                    endpoint = i - (halfmax - m1) / (m2 - m1);
                    break;
                }
            }
            _blockade.FWHM=(endpoint-startpoint)* _sampleInterval;

            return true;
        }

        /// <summary>
        /// For window 10, alpha = 1-exp(-0.1) ≈ 0.095 and alphaB = 1-exp(-0.5) ≈ 0.39, so Baseline
        /// follows the input faster than _filterValue does. A zero offset means the output is not
        /// delayed.
        /// </summary>
        private void SetFilter(int window) {
            _alpha =(float)( 1 - Math.Exp(-1d / window));
            _alphaB = (float)(1 - Math.Exp(-5d / window));
            _offset = 0;
        }
    }
}
