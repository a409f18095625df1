/*
 * Squares each sample into a buffer with a running sum. The output is sqrt(sum)/sqrt(n), where n
 * is the sample count during fill and the full window afterwards. Advance is not supported.
 */
using System;
using SignalProcessor.Streams;
using VCA.Streams;

namespace SignalProcessor.Processing {
    /// <summary>
    /// Windowed root mean square: the square root of the sum of squares over the window width.
    /// </summary>
    public class RMS_VDF : VcaDataFilter {
        private double _divisor;
        private float _sum;

        public RMS_VDF(int window)
        {
            SetFilter(window);
        }

        public override void Add(float val)
        {
            if (DataBuffer.IsFull) {
                _sum -= DataBuffer.Pop();
            }
            
            var meanSqr=val*val;
            _sum +=meanSqr;
            DataBuffer.Push(meanSqr);

            // For window 4 and inputs 1, 1, 1, 1, the output is sqrt(4)/2 = 1. After two inputs of
            // 2, it is sqrt(8)/sqrt(2) = 2.
            _filterValue = DataBuffer.IsFull ? Math.Sqrt(_sum) / _divisor : Math.Sqrt(_sum) / Math.Sqrt(DataBuffer.Count);
        }

        public override bool Advance()
        {
            throw new NotSupportedException();
        }

         protected override void Dispose(bool disposing) {
            // not used
        }

        private void SetFilter(int window) {
            DataBuffer = new CircularBuffer<float>(window);
            // Precomputed so that each full-window sample needs only one square root.
            _divisor = Math.Sqrt(window);
        }
    }
}
