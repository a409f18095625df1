/*
 * Wraps a BlockadeDataStream with a running flag and a start time, so callers can read how many
 * blockades per minute have been buffered since Start.
 */
using System;

namespace SyvoVik
{
    //This is a generic event engine that abstracks away the DataStream layer.
    //Good for aperture and pressure.
    public class BasicBlockadeStreamEngine : AbstractEngine
    {
        private readonly BlockadeDataStream _data;
        private bool _beenReset;
        private bool _processing;

        //Blockade Statistic
        private TimeSpan _runDuration;
        private DateTime _startTime;

        public BasicBlockadeStreamEngine(BlockadeDataStream ds)
        {
            _data = ds;
            InitializeProcessor();
        }

        /// <summary>
        /// Buffered blockade count divided by the minutes since Start, recomputed on each read: 120
        /// buffered over 4 minutes gives 30.
        /// </summary>
        public double BlockadeRate
        {
            get
            {
                _runDuration = DateTime.Now - _startTime;
                return _data.BufferSize / _runDuration.TotalMinutes;
            }
        }

        public double RateError => 6.66;

        public override void Process()
        {
            if (!_processing)
            {
                return;
            }

            foreach (var b in _data.MostRecent)
            {
            }
        }

        /// <summary>
        /// A running engine is stopped, returned to its initial state and started again; an idle
        /// one is only reinitialised.
        /// </summary>
        public void Reset(int size)
        {
            var state = false;
            if (_processing)
            {
                state = true;
                Stop();
            }

            InitializeProcessor();
            if (state)
            {
                Start();
            }
        }

        /// <summary>
        /// A Start after Stop first runs Reset, which sets _beenReset again, so this call does not
        /// repeat. A second Start without a Stop only restarts the clock.
        /// </summary>
        public override void Start()
        {
            //Start if there hasn't been a reset.
            if (!_beenReset)
            {
                Reset(0);
            }

            //Blockade Statistics
            _startTime = DateTime.Now;
            _processing = true;
        }

        public override void Stop()
        {
            _processing = false;
            _beenReset = false;
        }

        private void InitializeProcessor()
        {
            _processing = false;
            _beenReset = true;
        }
    }
}
