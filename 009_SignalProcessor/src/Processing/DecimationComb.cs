/*
 * Decimates blocks of float samples on a background thread. Add enqueues arrays under a lock. The
 * worker loop takes at most one array per pass, keeps every combSteps-th sample when IsDecimating
 * is set, and raises NewData with a one-element jagged array. It then sleeps 10 ms. ShutDown
 * clears the loop flag, so the thread stops after its current pass.
 */
using System.Collections.Generic;
using System.Threading;
using VCA;

namespace SignalProcessor.Processing {
    public class DecimationComb {
        private int _combCutoff;
        private readonly Queue<float[]> _dataQueue;
        private bool _keepProcessing;
        private readonly Thread _processThread;
        private int _rate;
        /// <summary>
        /// Stride between kept samples, equal to rate divided by cutoff rounded up; it is
        /// recomputed whenever Rate or CutOff is set.
        /// </summary>
        private int combSteps;

        public int CutOff {
            get { return _combCutoff; }
            set {
                _combCutoff = value;
                SetCombSteps();
            }
        }

        public bool IsDecimating { get; set; }

        public int Rate {
            get { return _rate; }
            set {
                _rate = value;
                SetCombSteps();
            }
        }

        /// <summary>
        /// The thread starts before the constructor returns, so NewData handlers run on that worker
        /// thread as soon as data is added.
        /// </summary>
        public DecimationComb(int rate, int cutoff, bool decimate) {
            _dataQueue = new Queue<float[]>();

            IsDecimating = decimate;
            _rate = rate;
            _combCutoff = cutoff;

            SetCombSteps();

            _keepProcessing = true;
            _processThread = new Thread(Process) {IsBackground = true};
            _processThread.Start();
        }

        public event VcaDevice.NewDataEvent NewData;

        public void Add(float[] data) {
            lock (_dataQueue) {
                _dataQueue.Enqueue(data);
            }
        }

        public void ShutDown() {
            _keepProcessing = false;
        }

        protected virtual void OnNewData(float[][] data) {
            NewData?.Invoke(data);
        }

        private float[] Comb(float[] data) {
            // When the rate is not above the cutoff, the input array is passed through unchanged.
            if (data == null || _rate <= _combCutoff) {
                return data;
            }

            // For example, 10 samples with combSteps 3 give newSize 3 and keep indices 0, 3 and 6.
            // An array shorter than the stride still yields its first sample.
            int newSize = data.Length / combSteps;
            if (newSize < 1) {
                newSize = 1;
            }
            var newData = new float[newSize];
            int index = 0;
            for (int i = 0; i < newSize; i++) {
                newData[i] = data[index];
                index += combSteps;
            }

            return newData;
        }

        private void Process() {
            while (_keepProcessing) {
                bool hasData;
                float[] data = null;
                // The lock covers only the queue access, so slow NewData handlers never block Add.
                lock (_dataQueue) {
                    hasData = _dataQueue.Count > 0;
                    if (hasData) {
                        data = _dataQueue.Dequeue();
                    }
                }

                if (hasData) {
                    var newData = new float[1][];
                    if (IsDecimating) {
                        newData[0] = Comb(data);
                    }
                    else {
                        newData[0] = data;
                    }

                    OnNewData(newData);
                }

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Integer division rounds down, and the check rounds up. For example, rate 100000 and
        /// cutoff 30000 give 3, and since 90000 &lt; 100000 the stride becomes 4. _combCutoff must
        /// be non-zero here.
        /// </summary>
        private void SetCombSteps() {
            combSteps = _rate / _combCutoff;
            if (_rate > combSteps * _combCutoff) {
                ++combSteps;
            }
        }
    }
}
