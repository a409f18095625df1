using System;
using System.Collections.Generic;
using SyvoVik.aData;

namespace SignalProcessor.Processing {
    /// <summary>
    /// Keeps the last 100 blockades for the rate estimate and feeds every blockade into a
    /// histogram; Add is ignored while paused.
    /// </summary>
    public class BlockadeAnalyser {
        protected Histogram _histogram;
        private Queue<Blockade> _data;
        private readonly int averageCount = 100;
        private double _delay;
        private double _lastBlockade;
        private bool _paused;
        private DateTime _pauseTime;
        private double _rate;

        public BlockadeAnalyser() {
            _data = new Queue<Blockade>();
            _histogram = new Histogram();
        }

        public event SignalProcessor.NewBlockade OnNewBlockade;

        public int Count { get; set; }

        /// <summary>
        /// Returns the run duration of this analysis
        /// </summary>
        public double Duration {
            // Elapsed time from the accumulated pause total to the last blockade time; it is zero
            // until a blockade arrives.
            get { return _lastBlockade - _delay; }
        }

        public Histogram Histogram {
            get { return _histogram; }
        }

        public double Rate {
            get {
                // Needs at least 10 blockades counted before a rate is reported, so early values
                // are NaN.
                if (Count < 10) {
                    return Double.NaN;
                }

                return _rate;
            }
        }

        /// <summary>
        /// Adds a blockade pulse to this analysis
        /// </summary>
        /// <param name="blockade"></param>
        public void Add(Blockade blockade) {
            if (_paused) {
                return;
            }

            ++Count;

            // Manage the number of rows retained in the queue
            _data.Enqueue(blockade);
            while (_data.Count > averageCount) {
                _data.Dequeue();
            }

            // Add the blockade to the histogram
            _histogram.Add(blockade.Magnitude, blockade.time);

            // Rate is the mean interval between retained blockades, e.g. 100 queued spanning 5 s
            // gives 0.05 s per blockade.
            if (_data.Count >= 10) {
                // A non-increasing time span means the time base was reset, so the whole analysis
                // restarts rather than produce a zero or negative rate.
                if (blockade.time - _data.Peek().time <= 0) {
                    Start();
                }
                else {
                    _rate = (blockade.time - _data.Peek().time) / _data.Count;
                }
            }

            _lastBlockade = blockade.time;

            OnOnNewBlockade(blockade);
        }

        /// <summary>
        /// Pause the analysis (eg to view the histogram without adding new blockades)
        /// </summary>
        public void Pause() {
            _paused = true;
            _pauseTime = DateTime.Now;
        }

        public void Resume() {
            // Shifts all retained and last blockade times forward by the pause length so the pause
            // gap does not inflate the interval.
            double pausedFor = DateTime.Now.Subtract(_pauseTime).TotalSeconds;
            _delay += pausedFor;
            foreach (Blockade b in _data) {
                b.time += pausedFor;
            }

            _lastBlockade += pausedFor;
            _paused = false;
        }

        /// <summary>
        /// Clear the current data and reset to start analysis
        /// </summary>
        public void Start() {
            _paused = false;
            _rate = 0d;
            Count = 0;
            // Null checks cover a derived class that cleared the fields; the constructor always
            // creates both.
            if (_data == null) {
                _data = new Queue<Blockade>();
            }
            _data.Clear();
            if (_histogram == null) {
                _histogram = new Histogram();
            }
            _histogram.Clear();
            _lastBlockade = 0;
            _delay = 0;
        }

        protected virtual void OnOnNewBlockade(Blockade blockade) {
            OnNewBlockade?.Invoke(blockade);
        }
    }
}
