/*
 * Boxcar moving-average filter. Its window is the first length whose gain at the cutoff falls
 * below the roll-off, rounded up to even, and the output is delayed by half that window. A running
 * sum gives the mean in constant time per sample. The class also keeps an exponential mean-square
 * deviation (RMS) and a mean of all samples since construction (Average).
 */
using System;
using SignalProcessor.Streams;
using VCA.Streams;

namespace SignalProcessor.Processing
{
    public class MA_VDF : VcaDataFilter
    {
        private int _sampleRate;
        private int _cutoffFrequency;
        protected int _rollOff;
        private float w;
        private double _sum;
        private const float PI = 3.1415927f;
        private double _average;
        private uint count;
        private float _rms;
        private readonly int _window;

        public MA_VDF(int sampleRate, int CutoffFrequency, int rollOff)
        {
            _sampleRate = sampleRate;
            _cutoffFrequency = CutoffFrequency;
            _rollOff = rollOff;
            _window = CalculateParameters();
            SetFilter(_window);
        }

        /// <summary>
        /// An odd window grows by one, so 7 becomes 8 with offset 4.
        /// </summary>
        private void SetFilter(int window) {
            if (window % 2 > 0) {
                window += 1;
            }

            DataBuffer = new CircularBuffer<float>(window);
            _offset = window / 2;
        }

        /// <summary>
        /// Same search as in EMA_VDF: it increments N until the N-point sum's gain at the cutoff,
        /// in decibels, is below _rollOff.
        /// </summary>
        private int CalculateParameters()
        {
            w = 2 * PI * ((float)_cutoffFrequency / (float)_sampleRate);

            bool parametersFlag = false;
            int sampleOrder = 1;
            while (!parametersFlag)
            {
                double numerator = Math.Abs(Math.Sin((sampleOrder * w) / 2)); //Abs
                double denominator = Math.Abs(Math.Sin((w) / 2));
                double ratio = numerator / denominator;
                if (10 * Math.Log10(ratio) < _rollOff)
                {
                    parametersFlag = true;
                }
                else
                {
                    sampleOrder++;
                }
            }
            return sampleOrder;
        }

        /// <summary>
        /// A full buffer evicts first, so _sum tracks exactly the buffered samples and the output
        /// is their mean.
        /// </summary>
        public override void Add(float val)
        {
            _average += val;
            count++;
            if (DataBuffer.IsFull) {
                _sum -= DataBuffer.Pop();
            }

            DataBuffer.Push(val);
            _sum += val;
            _filterValue = _sum / DataBuffer.Count;

            var val2 = (val - _filterValue) * (val - _filterValue);
            if (DataBuffer.IsFull)
            {
                // A weight of 0.005 gives a time constant of about 200 samples.
                _rms = (float)(0.005 * val2 + 0.995 * _rms);
            }
            else
            {
                // During fill, this is an exact running mean of squared deviations, weighted by
                // the sample count.
                _rms = (float)((DataBuffer.Count-1) * _rms + val2)/DataBuffer.Count;
            }
            
        }

        /// <summary>
        /// Shrinks the window by one sample and averages what remains, which lets the delayed tail
        /// be read out.
        /// </summary>
        public override bool Advance()
        {
            if (DataBuffer.IsEmpty)
            {
                return false;
            }

            _sum -= DataBuffer.Pop();
            _filterValue = _sum / DataBuffer.Count;
            return true;
        }

        protected override void Dispose(bool disposing)
        {
            // not used
        }

        public int FilterWindow { get { return _window;} }
        public float Average { get { return (float)(_average/count); } }
        public float RMS { get { return (float)Math.Sqrt(_rms); } }
    }
}
