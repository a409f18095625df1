/*
 * Detects blockades in a stream of VcaDataRecord samples. Add pushes each record into a circular
 * buffer and then runs Process, which calls the subclass's ProcessNextData and, when
 * ExtractBlockades is set, the ProcessBlockades state machine. That state machine reads InBlockade
 * and CurrentBlockadeIsResistive; the base class never sets them, so the subclass's start, end and
 * reset hooks have to keep them current. Acceptance uses the resistive or conductive limit
 * properties, and accepted blockades reach listeners through OnNewBlockade.
 */
using System;
using SignalProcessor.Streams;
using VCA.Streams;

namespace SignalProcessor.Processing {
    public abstract class BlockadeExtractor : IDisposable {
        /// <summary>
        /// Index into DataStream of the record that the blockade checks read; subclasses set it in
        /// ProcessNextData.
        /// </summary>
        protected int AnalysisPoint;
        protected CircularBuffer<VcaDataRecord> DataStream;
        protected bool Debug;
        protected int Rate;

        protected BlockadeExtractor(bool extractBlockades, int rate) {
            Rate = rate;
            ExtractBlockades = extractBlockades;

            // The capacity is twice the rate, so a rate of 100000 holds 200000 records, which is
            // two seconds if rate is samples per second.
            DataStream = new CircularBuffer<VcaDataRecord>(rate * 2);
        }

        public delegate void BlockadeEvent(Blockade blockade);

        public event BlockadeEvent NewBlockade;

        public bool DetectConductiveBlockades { get; set; }
        public bool DetectResistiveBlockades { get; set; }
        public bool ExtractBlockades { get; set; }
        public double MaximumAllowableConductiveBlockadeDuration { get; set; }
        public double MaximumAllowableConductiveBlockadeSize { get; set; }
        public double MaximumAllowableConductiveNoise { get; set; }
        public double MaximumAllowableResistiveBlockadeDuration { get; set; }
        public double MaximumAllowableResistiveBlockadeSize { get; set; }
        public double MaximumAllowableResistiveNoise { get; set; }
        public double MinimumAllowableConductiveBlockadeDuration { get; set; }
        public double MinimumAllowableConductiveBlockadeSize { get; set; }
        public double MinimumAllowableResistiveBlockadeDuration { get; set; }
        public double MinimumAllowableResistiveBlockadeSize { get; set; }

        public int SampleRate {
            get { return Rate; }
        }

        protected bool CurrentBlockadeIsResistive { get; set; }
        protected bool InBlockade { get; set; }

        /// <summary>
        /// Records are handled in order, and each one gets a full Process pass, not one pass per
        /// batch.
        /// </summary>
        public void Add(VcaDataRecord[] data) {
            foreach (VcaDataRecord datum in data) {
                Add(datum);
            }
        }

        /// <summary>
        /// The push must come before Process, because the subclass reads the newly buffered record
        /// during that pass.
        /// </summary>
        public void Add(VcaDataRecord data) {
            DataStream.Push(data);
            Process();
        }

        public abstract void Dispose();

        protected abstract bool BlockadeIsBackToBaseline();
        /// <summary>
        /// Only the upper duration limit is checked here, because this runs while a blockade is
        /// still open and the minimum can only be judged once it ends.
        /// </summary>
        protected bool CurrentBlockadeDurationIsValid() {
            if (CurrentBlockadeIsResistive) {
                return CurrentBlockadeDuration() <= MaximumAllowableResistiveBlockadeDuration;
            }

            return CurrentBlockadeDuration() <= MaximumAllowableConductiveBlockadeDuration;
        }

        protected abstract void CheckCurrentBlockadeParameters();
        protected abstract double CurrentBlockadeDuration();
        protected abstract double CurrentBlockadeMaximumSize();
        protected abstract bool DetectionMetricExceedsLimits();

        protected virtual void OnNewBlockade(Blockade blockade) {
            NewBlockade?.Invoke(blockade);
        }

        /// <summary>
        /// ProcessNextData runs even when extraction is off, so subclass filters keep updating and
        /// stay armed.
        /// </summary>
        protected void Process() {
            ProcessNextData();

            if (ExtractBlockades) {
                ProcessBlockades();
            }
        }

        /// <summary>
        /// There are three paths. When idle, a metric over its limits opens a blockade. When open
        /// and back at baseline, the blockade is either accepted or discarded. When open and not
        /// back, it continues while its duration stays allowed and is dropped once it runs too
        /// long.
        /// </summary>
        protected void ProcessBlockades() {
            if (!InBlockade) {
                if (DetectionMetricExceedsLimits()) {
                    SetBlockadeStartValues();
                }

                return;
            }

            if (BlockadeIsBackToBaseline()) {
                if (CurrentBlockadeIsValid()) {
                    SetBlockadeEndValues();

                    return;
                }

                SetDataBackToNoBlockade();

                return;
            }

            if (CurrentBlockadeDurationIsValid()) {
                CheckCurrentBlockadeParameters();
                return;
            }

            SetDataBackToNoBlockade();
        }

        protected abstract void ProcessNextData();

        protected abstract void SetBlockadeEndValues();

        protected abstract void SetBlockadeStartValues();

        protected abstract void SetDataBackToNoBlockade();

        /// <summary>
        /// A blockade is accepted only if detection of its kind is enabled and both its duration
        /// and its peak size fall within the inclusive min and max limits. For example, a resistive
        /// blockade of duration 0.005 with limits 0.0001 to 0.01 passes on duration, but it returns
        /// false whenever DetectResistiveBlockades is off.
        /// </summary>
        private bool CurrentBlockadeIsValid() {
            if (CurrentBlockadeIsResistive) {
                if (!DetectResistiveBlockades) {
                    return false;
                }

                if (CurrentBlockadeDuration() <= MaximumAllowableResistiveBlockadeDuration &&
                    CurrentBlockadeDuration() >= MinimumAllowableResistiveBlockadeDuration &&
                    CurrentBlockadeMaximumSize() >= MinimumAllowableResistiveBlockadeSize &&
                    CurrentBlockadeMaximumSize() <= MaximumAllowableResistiveBlockadeSize) {
                    return true;
                }

                return false;
            }

            if (!DetectConductiveBlockades) {
                return false;
            }

            if (CurrentBlockadeDuration() <= MaximumAllowableConductiveBlockadeDuration &&
                CurrentBlockadeDuration() >= MinimumAllowableConductiveBlockadeDuration &&
                CurrentBlockadeMaximumSize() >= MinimumAllowableConductiveBlockadeSize &&
                CurrentBlockadeMaximumSize() <= MaximumAllowableConductiveBlockadeSize) {
                return true;
            }

            return false;
        }
    }
}
