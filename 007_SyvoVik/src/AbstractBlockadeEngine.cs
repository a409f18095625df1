/*
 * Finds blockades in a stream of records and reports each accepted one as a Blockade event. A
 * blockade is a run of samples whose residual, signal minus fitted value, leaves the baseline.
 * Process takes the stream's lock and hands each new record to the subclass's Process(record).
 * When extraction is on and a listener exists, it then steps the ProcessBlockades state machine,
 * which reads AnalysisDataPoint and InBlockade and calls the abstract start, end and reset hooks.
 * SetBlockadeEndValues measures a closed blockade from the samples around it, screens it, then
 * raises the event. Recording and trace summaries are flushed only between blockades.
 */
namespace SyvoVik
{
    using SyvoVik.aData;
    using SyvoVik.aData.Filters;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public abstract class AbstractBlockadeEngine : AbstractEngine
    {
        protected abstract bool BlockadeIsBackToBaseline();

        /// <summary>
        /// Shared with subclasses. The constructor links it back to this engine, and Process takes
        /// its lock before reading recent records or touching the recording buffers.
        /// </summary>
        protected EnigmaDataStream _data;
        /// <summary>
        /// Deferred request from SetExtractOnAtEndOfPacket. Process turns ExtractBlockades on only
        /// after the current packet's records are handled and the lock is released, so detection
        /// never starts partway through a packet.
        /// </summary>
        private bool _setExtractAtPacketEnd;
        /// <summary>
        /// Receives time, signal, fitted value and RMS for each record flushed between blockades;
        /// when null, that step is skipped. The public TraceSummary property is a separate member
        /// and is not read here.
        /// </summary>
        protected TraceSummaryStream _summary;

        public AbstractBlockadeEngine(EnigmaDataStream Stream)
        {
            _data = Stream;
            _data.Engine = this;
            // Each extreme starts at the opposite end of the double range, so any real value
            // compares past it and replaces it.
            MaxFittedValue = double.MinValue;
            MaxTraceValue = double.MinValue;
            MaxResidual = double.MinValue;
            MaxRMS = double.MinValue;
            MinFittedValue = double.MaxValue;
            MinResidual = double.MaxValue;
            MinRMS = double.MaxValue;
            MinTraceValue = double.MaxValue;

            // Defaults: no trace copies in blockades, the fast path that measures only the
            // half-maximum width, and no pressure override (NaN). Processing stays false until
            // Start.
            IncludeTraceDataInBlockades = false;
            QuickAndDirty = true;
            AppliedPressure = double.NaN;
            UseDIoverI = false;
            _summary = null;
            Paused = false;
            SetProcessingToStop = false;
            SetProcessingToPause = false;
            

        }
        public bool DetectConductiveBlockades { get; set; }

        public bool DetectResistiveBlockades { get; set; }

        public bool ExtractBlockades { get; set; }

        public bool IncludeTraceDataInBlockades { get; set; }

        public bool OutputVelocityData { get; set; }

        public TraceSummaryStream TraceSummary { get; set; }

        public double AppliedPressure { get; set; }

        public bool AutoDetectBlockades { get; set; }

        public double MaxFittedValue { get; protected set; }

        public double MaximumAllowableConductiveBlockadeDuration { get; set; }

        public double MaximumAllowableConductiveBlockadeSize { get; set; }

        public double MaximumAllowableConductiveNoise { get; set; }

        public double MaximumAllowableResistiveBlockadeDuration { get; set; }

        public double MaximumAllowableResistiveBlockadeSize { get; set; }

        public double MaximumAllowableResistiveNoise { get; set; }

        public double MaxResidual { get; protected set; }

        public double MaxRMS { get; protected set; }

        public double MaxTraceValue { get; protected set; }

        public double MinFittedValue { get; protected set; }

        public double MinimumAllowableConductiveBlockadeDuration { get; set; }

        public double MinimumAllowableConductiveBlockadeSize { get; set; }

        public double MinimumAllowableResistiveBlockadeDuration { get; set; }

        public double MinimumAllowableResistiveBlockadeSize { get; set; }

        public double MinimumConductiveSignalToNoiseRatio { get; set; }

        public double MinimumResistiveSignalToNoiseRatio { get; set; }

        public double MinResidual { get; protected set; }

        public double MinRMS { get; protected set; }

        public double MinTraceValue { get; protected set; }

        public abstract double Baseline();

        public abstract double Noise();

        /// <summary>
        /// Only sets a request flag and leaves Processing true. Process returns at once while the
        /// flag is set, and Start clears it; Stop is the call that ends processing.
        /// </summary>
        public override void Pause()
        {
            SetProcessingToPause = true;
        }

        public bool QuickAndDirty { get; set; }

        public override void Process()
        {
            try
            {
                _data.Lock();
                // The lock is already held, so this early return must release it. The records stay
                // in MostRecent, because ClearRecentData is not reached.
                if (!Processing || SetProcessingToPause)
                {
                    _data.Release();
                    return;
                }
                foreach (var record in _data.MostRecent)
                {
                    // NaN means no override. Any other value replaces each record's pressure, and
                    // SetBlockadeEndValues later copies the start record's pressure into the
                    // blockade.
                    if (double.IsNaN(AppliedPressure) == false)
                    {
                        record.EdrPressure = AppliedPressure;
                    }

                    Process(record);
                    if (ExtractBlockades)
                    {
                        // The state machine advances once per record, right after the subclass has
                        // analysed that record. With no OnBlockadeEvent subscriber it is not
                        // called at all.
                        if (HandleBlockadeEvents)
                        {
                            ProcessBlockades();
                        }
                    }
                }


                if (HandleProcessedDataEvents)
                {
                    // Copied to an array before ClearRecentData, so listeners keep their batch
                    // after the list is emptied.
                    SendData(GetMostRecentData());
                }

                _data.ClearRecentData();

                // While a blockade is open, records waiting to be recorded stay buffered in
                // DataToRecord. A blockade's records are therefore written together once it closes
                // or is abandoned.
                if (!InBlockade)
                {
                    if (_data.Recorder != null)
                    {
                        _data.Recorder.Write();
                    }

                    if (_summary != null)
                    {
                        foreach (var record in _data.DataToRecord)
                        {
                            _summary.Add(record.EdrTime, record.EdrSignal, record.EdrFitted, record.EdrRMS);
                        }
                    }
                    _data.ClearDataToRecord();
                }

                _data.Release();

                if (_setExtractAtPacketEnd)
                {
                    ExtractBlockades = true;
                    _setExtractAtPacketEnd = false;
                }
            }
            catch (Exception er)
            {
                // Prints the error and releases the lock taken above. HandleExceptions then throws
                // a new "Process Error" exception to the caller.
                Console.WriteLine(er);
                _data.Release();
                HandleExceptions("Process Error", er);
            }
        }

        private EnigmaDataRecord[] GetMostRecentData()
        {
            return _data.MostRecent.ToArray();
        }

        public void SetExtractOnAtEndOfPacket()
        {
            _setExtractAtPacketEnd = true;
        }

        public override void Start()
        {
            Processing = true;
            SetProcessingToPause = false;
        }

        /// <summary>
        /// Clears Processing and has the subclass reset its state. A pending pause request is not
        /// cleared here; Start clears it.
        /// </summary>
        public override void Stop()
        {
            Processing = false;
            Reset();
        }

        protected abstract void Process(EnigmaDataRecord _val);

        protected abstract void Reset();

        protected abstract bool ResidualExceedsDetectionLimits();

        protected abstract void SetAnalysisToBlockadeEnd(int index);

        /// <summary>
        /// SetBlockadeStartValues is the subclass hook called when the residual first passes the
        /// detection limits. AnalysisDataPoint is the record index the state machine works on. It
        /// is only read in this class, so subclasses must keep it on the record being analysed.
        /// </summary>
        protected abstract void SetBlockadeStartValues(); protected int AnalysisDataPoint { get; set; }

        /// <summary>
        /// Elapsed EdrTime from the blockade's first record to the record under analysis, in
        /// EdrTime units and not scaled by 1000. Example: start 2.000 and current 2.003 give 0.003.
        /// </summary>
        protected double CurrentBlockadeDuration => _data[AnalysisDataPoint].EdrTime - CurrentBlockadeStartTime;

        protected int CurrentBlockadeEndIndex { get; set; }

        protected int CurrentBlockadeIndexOfMaximum { get; set; }

        protected bool CurrentBlockadeIsResistive { get; set; }

        protected double CurrentBlockadeMaximumSize { get; set; }

        protected int CurrentBlockadeStartIndex { get; set; }

        protected double CurrentBlockadeStartTime => _data[CurrentBlockadeStartIndex].EdrTime;

        protected bool InBlockade { get; set; }

        protected int MostRecentDataPoint => _data.MaximumIndex;

        protected bool Processing { get; set; }

        /// <summary>
        /// Always throws a new exception that carries only mssg; the exception passed in is not
        /// attached. Its detail survives only where a caller printed it first, as Process does.
        /// </summary>
        protected void HandleExceptions(string mssg, Exception crap)
        {
            throw new Exception(mssg);
        }

        /// <summary>
        /// Outside a blockade, it waits for the subclass to report the residual beyond the limits.
        /// Inside one, it closes the blockade when the signal is back at baseline: a valid blockade
        /// is emitted and any other is discarded. While the signal is still away from baseline it
        /// keeps tracking the peak. It abandons the blockade as soon as the blockade outlasts the
        /// maximum duration for its polarity.
        /// </summary>
        protected void ProcessBlockades()
        {
            try
            {
                if (!InBlockade)
                {
                    if (ResidualExceedsDetectionLimits())
                    {
                        SetBlockadeStartValues();
                    }
                }
                else if (BlockadeIsBackToBaseline())
                {
                    if (CurrentBlockadeIsValid())
                    {
                        SetBlockadeEndValues();
                    }
                    else
                    {
                        SetDataBackToNoBlockade();
                    }
                }
                else if (CurrentBlockadeDurationIsValid())
                {
                    CheckCurrentBlockadeParameters();
                }
                else
                {
                    SetDataBackToNoBlockade();
                }
            }
            catch (Exception er)
            {
                // HandleExceptions rethrows here, and the surrounding catch in Process then turns
                // the error into a "Process Error".
                HandleExceptions("Process Blockade Error", er);
            }
        }

        protected abstract void SetDataBackToNoBlockade();
        private void BroadcastBlockadeEvent(Blockade _data)
        {
            if (HandleBlockadeEvents)
            {
                AddBlockade(_data);
            }
        }


        /// <summary>
        /// Tracks the largest absolute residual so far and the index where it occurred. Math.Abs
        /// makes CurrentBlockadeMaximumSize a positive magnitude for both polarities, which is what
        /// the size limits compare against. SetBlockadeEndValues resets it to 0.
        /// </summary>
        private void CheckCurrentBlockadeParameters()
        {
            if (Math.Abs(_data[AnalysisDataPoint].EdrResidual) > CurrentBlockadeMaximumSize)
            {
                CurrentBlockadeMaximumSize = Math.Abs(_data[AnalysisDataPoint].EdrResidual);
                CurrentBlockadeIndexOfMaximum = AnalysisDataPoint;
            }
        }

        /// <summary>
        /// Checks only the upper bound, so an open blockade is dropped as soon as it runs too long,
        /// without waiting for it to end. The lower bound is checked at the end, in
        /// CurrentBlockadeIsValid.
        /// </summary>
        private bool CurrentBlockadeDurationIsValid()
        {
            return CurrentBlockadeIsResistive
                ? CurrentBlockadeDuration <= MaximumAllowableResistiveBlockadeDuration
                : CurrentBlockadeDuration <= MaximumAllowableConductiveBlockadeDuration;
        }

        /// <summary>
        /// Final test when the signal returns to baseline. The detection switch for the polarity
        /// must be on, and both duration and peak magnitude must lie within that polarity's
        /// inclusive limits. Example: a resistive blockade lasting 0.004, with limits 0.001 to
        /// 0.01, and peaking at 0.3, with limits 0.1 to 2, passes; a peak of 0.05 fails.
        /// </summary>
        private bool CurrentBlockadeIsValid()
        {
            if (CurrentBlockadeIsResistive)
            {
                if (DetectResistiveBlockades == false)
                {
                    return false;
                }

                if (CurrentBlockadeDuration <= MaximumAllowableResistiveBlockadeDuration &&
                    CurrentBlockadeDuration >= MinimumAllowableResistiveBlockadeDuration &&
                    CurrentBlockadeMaximumSize >= MinimumAllowableResistiveBlockadeSize &&
                    CurrentBlockadeMaximumSize <= MaximumAllowableResistiveBlockadeSize)
                {
                    return true;
                }

                return false;
            }


            if (DetectConductiveBlockades == false)
            {
                return false;
            }


            if (CurrentBlockadeDuration <= MaximumAllowableConductiveBlockadeDuration &&
                CurrentBlockadeDuration >= MinimumAllowableConductiveBlockadeDuration &&
                CurrentBlockadeMaximumSize >= MinimumAllowableConductiveBlockadeSize &&
                CurrentBlockadeMaximumSize <= MaximumAllowableConductiveBlockadeSize)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the blockade's records plus up to 50 on each side, clamped to valid indexes, so
        /// the width measurement has samples beyond the blockade edges. Example: start 30, end 200
        /// and MaximumIndex 220 give indexes 0 to 220. The copies take only the eight listed
        /// fields; EdrPressure is not among them.
        /// </summary>
        private List<EnigmaDataRecord> GetCurrentBlockadeData()
        {
            var outval = new List<EnigmaDataRecord>();
            int start = CurrentBlockadeStartIndex - 50;
            if (start < 0)
            {
                start = 0;
            }
            int end = CurrentBlockadeEndIndex + 50;
            if (end > _data.MaximumIndex)
            {
                end = _data.MaximumIndex;
            }
            for (int counter = start; counter <= end; counter++)
            {
                outval.Add(new EnigmaDataRecord()
                {
                    EdrBias = _data[counter].EdrBias,
                    EdrDeltaX = _data[counter].EdrDeltaX,
                    EdrFitted = _data[counter].EdrFitted,
                    EdrIndex = _data[counter].EdrIndex,
                    EdrResidual = _data[counter].EdrResidual,
                    EdrRMS = _data[counter].EdrRMS,
                    EdrSignal = _data[counter].EdrSignal,
                    EdrTime = _data[counter].EdrTime
                });
            }
            return outval;
        }

        /// <summary>
        /// Linear interpolation of time by residual. Example: residuals 2 at t=1.0 and 8 at t=1.1
        /// with target 5 give proportion 0.5 and time 1.05.
        /// </summary>
        private double _getInterpolatedTimeOfSignal(EnigmaDataRecord sampleBefore, EnigmaDataRecord sampleAfter, double targetSignal_nA)
        {
            var proportionThroughSignalChange = (targetSignal_nA - _getResidual(sampleBefore)) / (_getResidual(sampleAfter) - _getResidual(sampleBefore));
            var timeDifferenceBetweenSamples = sampleAfter.EdrTime - sampleBefore.EdrTime;
            return sampleBefore.EdrTime + proportionThroughSignalChange * timeDifferenceBetweenSamples;
        }

        /// <summary>
        /// Find the pair of samples in the set sorted by their time from 
        /// duration 0 nearest the target signal.
        /// </summary>
        private void _getSamplesEitherSideOfTargetSignal(IList<EnigmaDataRecord> signals, double targetSignal, out EnigmaDataRecord signalBeforeTarget, out EnigmaDataRecord signalAfterTarget)
        {
            int indexOfSignal = 0;

            // Walks the list in its given order and stops at the first sample whose residual lies
            // on the other side of the target. A Math.Sign of 0, exactly on the target, also
            // counts as a change. The first sample is compared with itself and never triggers, so
            // indexOfSignal - 1 is at least 0. With no crossing both outputs are null, and an
            // empty list throws in First().
            var previousSignSense = Math.Sign(signals.First().EdrSignal - signals.First().EdrFitted - targetSignal);
            foreach (EnigmaDataRecord sample in signals)
            {
                var signSense = Math.Sign(sample.EdrSignal - sample.EdrFitted - targetSignal);
                if (signSense != previousSignSense)
                {
                    signalBeforeTarget = signals[indexOfSignal - 1];
                    signalAfterTarget = sample;
                    return;
                }
                indexOfSignal++;
                previousSignSense = signSense;
            }
            signalBeforeTarget = signalAfterTarget = null;

        }

        /// <summary>
        /// Return residual of sample
        /// </summary>
        private double _getResidual(EnigmaDataRecord sample)
        {
            return sample.EdrSignal - sample.EdrFitted;
        }

        /// <summary>
        /// Measures the width of the residual pulse at proportion times the peak residual; 0.5
        /// gives the full width at half maximum. The target takes the peak's sign, so a peak of -10
        /// at 0.5 gives -5, and both polarities use the same crossing test. Samples up to the peak
        /// are searched backwards in time and samples from the peak forward, so each side finds the
        /// crossing nearest the peak. The peak sample is in both lists.
        /// </summary>
        public void GetFullWidthNthMaximum(IList<EnigmaDataRecord> samplesInBlockade, EnigmaDataRecord blockadePeakSample, double proportion, out double startTime_Seconds, out double duration_Seconds)
        {
            var targetSignal = _getResidual(blockadePeakSample) * proportion;

            var samplesBeforePeak = samplesInBlockade.Where(sample => sample.EdrTime <= blockadePeakSample.EdrTime).OrderByDescending(sample => sample.EdrTime).ToList();
            EnigmaDataRecord upsweep_sampleBefore, upsweep_sampleAfter;
            _getSamplesEitherSideOfTargetSignal(samplesBeforePeak, targetSignal, out upsweep_sampleBefore,
                out upsweep_sampleAfter);
            // The pair is passed in time order, because in the descending list the "before" sample
            // is the later one. Linear interpolation gives the same time either way.
            var upsweep_target_time = _getInterpolatedTimeOfSignal(upsweep_sampleAfter, upsweep_sampleBefore, targetSignal);

            var samplesAfterPeak = samplesInBlockade.Where(sample => sample.EdrTime >= blockadePeakSample.EdrTime).OrderBy(sample => sample.EdrTime).ToList();
            EnigmaDataRecord downsweep_sampleBefore, downsweep_sampleAfter;
            _getSamplesEitherSideOfTargetSignal(samplesAfterPeak, targetSignal, out downsweep_sampleBefore, out downsweep_sampleAfter);
            var downsweep_target_time = _getInterpolatedTimeOfSignal(downsweep_sampleBefore, downsweep_sampleAfter, targetSignal);

            duration_Seconds = downsweep_target_time - upsweep_target_time;
            startTime_Seconds = upsweep_target_time;
        }

        /// <summary>
        /// Closes the current blockade at AnalysisDataPoint, after the subclass hook
        /// SetAnalysisToBlockadeEnd. Baseline, pressure, bias, DeltaX, start time and RMS are all
        /// taken from the blockade's first record, and magnitude is the tracked absolute peak.
        /// </summary>
        private void SetBlockadeEndValues()
        {
            int end = AnalysisDataPoint;
            CurrentBlockadeEndIndex = end;
            SetAnalysisToBlockadeEnd(end);

            Blockade _blockade = new Blockade()
            {
                BlockadeIncludeInAnalysis = true,
                BlockadeIsResistive = CurrentBlockadeIsResistive,
                BlockadeBaseline = _data[CurrentBlockadeStartIndex].EdrFitted,
                BlockadeAppliedPressure = _data[CurrentBlockadeStartIndex].EdrPressure
            };


            if (OutputVelocityData)
            {
                _blockade.Durations = new List<DataPair>();
            }

            _blockade.BlockadeMagnitude = CurrentBlockadeMaximumSize;

            _blockade.BlockadeBias = _data[CurrentBlockadeStartIndex].EdrBias;
            _blockade.BlockadeDeltaX = _data[CurrentBlockadeStartIndex].EdrDeltaX;

            _blockade.BlockadeStartTime = _data[CurrentBlockadeStartIndex].EdrTime;
            // The EdrTime difference is scaled by 1000, like the width durations and RMS below;
            // the FWHM and FWQM start times stay unscaled. Example: 2.000 to 2.003 gives 3.
            _blockade.BlockadeDuration = (_data[end].EdrTime - _data[CurrentBlockadeStartIndex].EdrTime) * 1000;

            var _currentData = GetCurrentBlockadeData();

            EnigmaDataRecord peakInBlockade = _data[CurrentBlockadeIndexOfMaximum];
            double fwhm_start, fwhm_duration;
            // The half-maximum width is always measured. The quarter-maximum width and the
            // velocity table are measured only when QuickAndDirty is off.
            GetFullWidthNthMaximum(_currentData, peakInBlockade, 0.5, out fwhm_start, out fwhm_duration);
            _blockade.BlockadeFwhmStartTime = fwhm_start;
            _blockade.BlockadeFwhmDuration = fwhm_duration * 1000;

            if (!QuickAndDirty)
            {
                double fwqm_start, fwqm_duration;
                GetFullWidthNthMaximum(_currentData, peakInBlockade, 0.25, out fwqm_start, out fwqm_duration);
                _blockade.BlockadeFwqmStartTime = fwqm_start;
                _blockade.BlockadeFwqmDuration = fwqm_duration * 1000;

                if (OutputVelocityData && _blockade.Durations != null)
                {
                    // Fourteen levels: r from 1 to 10 gives 0.05 to 0.50 in steps of 0.05, and r
                    // from 11 to 14 gives 0.6 to 0.9. Durations[1], [9] and [12], used by
                    // ValidBlockade, are therefore the widths at 0.10, 0.50 and 0.80.
                    for (int r = 1; r < 15; r++)
                    {
                        double ratio;
                        if (r < 11)
                        {
                            ratio = r * 0.05;
                        }
                        else
                        {
                            ratio = (r - 5) * 0.1;
                        }
                        double width_50, duration;
                        GetFullWidthNthMaximum(_currentData, peakInBlockade, ratio, out width_50, out duration);
                        var val = new DataPair(ratio, duration * 1000);
                        _blockade.Durations.Add(val);
                    }
                }
            }

            // Trace copies are attached only on the full path. Otherwise an empty list is stored,
            // never null.
            if (!QuickAndDirty && IncludeTraceDataInBlockades)
            {
                _blockade.BlockadeData = _currentData;
            }
            else
            {
                _blockade.BlockadeData = new List<EnigmaDataRecord>();
            }

            _blockade.BlockadeSignalRms = _data[CurrentBlockadeStartIndex].EdrRMS * 1000;
            _blockade.BlockadeTimeOfMaximum = _data[CurrentBlockadeIndexOfMaximum].EdrTime;

            if (ValidBlockade(_blockade))
            {
                BroadcastBlockadeEvent(_blockade);
            }
            // Reset whether or not the blockade was emitted, so peak tracking for the next
            // blockade starts from zero.
            CurrentBlockadeMaximumSize = 0;
            InBlockade = false;
        }

        // ReSharper disable CompareOfFloatsByEqualityOperator
        private bool ValidBlockade(Blockade blockade)
        {
            if (blockade.Durations == null || blockade.Durations.Count < 13)
            {
                return true;
            }
            bool cond1 = (blockade.BlockadeFwhmDuration / blockade.BlockadeFwqmDuration >= 0.8 &&
                          blockade.Durations[12].Y / blockade.Durations[1].Y >= 0.8);
            bool cond2 = (blockade.BlockadeFwhmDuration / blockade.BlockadeFwqmDuration >= 0.9 &&
                          blockade.Durations[9].Y / blockade.BlockadeFwhmDuration <= 0.05);
            bool cond3 = (blockade.Durations[12].Y / blockade.Durations[1].Y >= 0.9 &&
                          blockade.Durations[9].Y / blockade.BlockadeFwhmDuration <= 0.05);

            return !(cond1 || cond2 || cond3);
        }
        // ReSharper restore CompareOfFloatsByEqualityOperator

        protected bool UseDIoverI { get; set; }

        private bool Paused { get; set; }
        /// <summary>
        /// Set by Pause and cleared by Start; Process does no work while it is set.
        /// </summary>
        private bool SetProcessingToPause { get; set; }
        private bool SetProcessingToStop { get; set; }

        /// <summary>
        /// Example of the arithmetic: MaximumIndex 999 with 100 recent records gives 899.
        /// </summary>
        protected int StartofCurrentData => _data.MaximumIndex - _data.RecentDataCount;
    }
}
