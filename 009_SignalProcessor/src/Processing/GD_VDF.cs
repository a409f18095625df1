/*
 * Turns each sample into a signed Gaussian exponent and keeps a running sum of those exponents
 * over a sliding odd-length window. The output is exp(sum - _limit), capped at float.MaxValue, so
 * it rises steeply once the summed exponents pass the limit. Advance drops the oldest term without
 * adding a new one.
 */
using System;
using SignalProcessor.Streams;
using VCA.Streams;

namespace SignalProcessor.Processing {
    public class GD_VDF : VcaDataFilter  {
        private CircularBuffer<float> _checkBuffer;
        private double _limit;
        private readonly float _limitMultiple;
        private double _normal;
        private readonly bool _positiveBaseline;
        private readonly float _sigma;
        private float _sigma2;
        private double _sum;
        private int _window;

        public GD_VDF(int window, float sigma, float limit, bool positiveBaseline)
		{
            _sigma = sigma;
            _limitMultiple = limit;
            _positiveBaseline = positiveBaseline;
            SetFilter(window);
        }

        public double Threshold {
            get {
                return 1d;
            }
        }

        /// <summary>
        /// Once the buffer is full, the term it pops is subtracted, so _sum always matches the
        /// terms currently buffered.
        /// </summary>
        public override void Add(float val) {
            _checkBuffer.Push(val);
            if (DataBuffer.IsFull) {
                _sum -= DataBuffer.Pop();
            }

            var exp = Exponent(val);
            DataBuffer.Push(exp);
            _sum += exp;

            _filterValue = PDF();
            if (_filterValue >= Double.MaxValue) {
                _filterValue = Double.MaxValue;
            }
        }

        /// <summary>
        /// Shrinks the window by one term and recomputes the output from the remaining sum.
        /// </summary>
        public override bool Advance() {
            if (DataBuffer.IsEmpty) {
                return false;
            }

            _sum -= DataBuffer.Pop();
            _filterValue = PDF();
            return true;
        }

        protected override void Dispose(bool disposing) {
            // not used
        }

        /// <summary>
        /// The exponent's sign follows the input's sign and is flipped for a positive baseline. For
        /// example, with sigma 1, a positive baseline and val -2, the sign becomes +1 and the
        /// exponent is 4/2 = 2.
        /// </summary>
        private float Exponent(float val) {
            var sign = val < 0f ? -1 : 1;
            if (_positiveBaseline) {
                sign *= -1;
            }

            return sign * (float)(val * val) / _sigma2;
        }

        private double PDF() {
            var value = Math.Exp(_sum - _limit);
            if (value > float.MaxValue) {
                return float.MaxValue;
            }
            return value;
        }

        /// <summary>
        /// An even window is widened by one, so 4 becomes 5. The limit uses the window as passed
        /// in: window 5 with a multiple of 3 gives 0.5*25*9 = 112.5, so the output passes 1 once
        /// the summed exponents exceed 112.5.
        /// </summary>
        private void SetFilter(int window) {
            if (window % 2 == 1) {
                _window = window;
            }
            else {
                _window = window + 1;
            }

            _sigma2 = 2f * _sigma * _sigma;
            var gaussian = _sigma * Math.Sqrt(2 * Math.PI);
            _normal = 1;
            for (var i = 0; i < _window; i++) {
                _normal *= gaussian;
            }

            _limit =
                0.5 *
                window *
                window *
                _limitMultiple *
                _limitMultiple;
            DataBuffer = new CircularBuffer<float>(_window);
            _checkBuffer = new CircularBuffer<float>(_window);
        }
    }
}
