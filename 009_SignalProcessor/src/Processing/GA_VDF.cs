/*
 * Gaussian FIR smoothing filter. The kernel is built once from the sample rate, cutoff and
 * roll-off and is normalised to sum to one. DataBuffer has the kernel's length. Until the buffer
 * fills, Add echoes the input; after that, the output is the kernel-weighted sum of the buffer.
 * Advance replaces the output with a popped buffered value.
 */
using System;
using System.Linq;
using VCA.Streams;

namespace SignalProcessor.Processing {
    public class GA_VDF : VcaDataFilter
    {
        private readonly int _cutoffFrequency;
        protected float[] Kernel;
        protected int RollOff;
        private readonly int _sampleRate;

        public GA_VDF(int sampleRate, int cutoffFrequency, int rollOff) {
            _sampleRate = sampleRate;
            _cutoffFrequency = cutoffFrequency;
            RollOff = rollOff;

            SetFilter();
        }

        public override void Add(float val) {
            DataBuffer.Push(val);
            if (DataBuffer.IsFull) {
                CalcFilterValue();
            } else {
                _filterValue = val;
            }
        }

        public override bool Advance() {
            if (DataBuffer.Count>0) {
                _filterValue = DataBuffer.Pop();

                return true;
            }

            return false;
        }

        protected override void Dispose(bool disposing) {
            // not used
        }

        private void CalcFilterValue() {
            _filterValue = 0;
            for (var s = 0; s < DataBuffer.Capacity; s++) {
                _filterValue += DataBuffer[s] * Kernel[s];
            }
        }

        private float G(double x, double sigma)
        {
            return (float)((1d / (Math.Sqrt(2 * Math.PI) * sigma)) * Math.Exp(-(x * x) / (2 * sigma * sigma)));
        }

        private bool SetFilter() {
            // With RollOff -6, the root term is sqrt(2*ln(10^0.6)) ≈ 1.66. At rate 100000 and
            // cutoff 10000, sigma ≈ 2.64, window = ceil(5.29) = 6, and the kernel has 13 taps with
            // offset 6. A positive RollOff makes the logarithm negative and the square root NaN.
            double sigma = _sampleRate * Math.Sqrt(2 * Math.Log(Math.Pow(10, -RollOff / 10.0))) / (2 * Math.PI * _cutoffFrequency);
            var window = (int)Math.Ceiling(sigma * 2);
            Kernel = new float[2 * window + 1];
            _offset = window;
            double sum = 0d;
            for (var n = -window; n <= window; n++)
            {
                sum += Kernel[n + window] = G(n, sigma);
            }

            for (var n = -window; n <= window; n++)
            {
                Kernel[n + window] = (float)(Kernel[n + window] / sum);
            }

            DataBuffer = new Streams.CircularBuffer<float>(Kernel.Length);
            // Reports whether the normalised taps sum to within 0.001 of one; the constructor
            // ignores the result.
            return Math.Abs(Kernel.Sum() - 1f) < 0.001;
        }
    }
}
