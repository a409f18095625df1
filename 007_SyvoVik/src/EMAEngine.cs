/*
 * Tracks a floating baseline under a stream of signal records with an exponential moving average
 * and flags blockades where the residual moves away from it. Process takes one record at a time,
 * updates EMA and a smoothed absolute-residual noise level (RMS), writes both and the residual
 * back into that record and widens the min/max statistics. The detection overrides read and reset
 * the same EMA, RMS, Residual and InBlockade state that Process writes. While InBlockade is set,
 * baseline and noise are frozen. Leaving a blockade rewinds them to the start record and replays
 * the later records through Process.
 */
using System;

namespace SyvoVik
{
    public class EMAEngine : AbstractBlockadeEngine
    {
        /// <summary>
        /// Weights of the baseline average: each new sample contributes Alpha and the previous EMA
        /// contributes Beta, with Alpha + Beta = 1 as set in Reset.
        /// </summary>
        private double Alpha;
        private double Beta;
        /// <summary>
        /// Same weighting for the noise average; Reset gives these the same values as Alpha and
        /// Beta.
        /// </summary>
        private double RmsAlpha;
        private double RmsBeta;
        /// <summary>
        /// Analysis window size from the settings; it sets the decay through Beta =
        /// e^(-1/(50*Window)).
        /// </summary>
        private double Window;
        /// <summary>
        /// Settings kept for the parameterless Reset; when null, that Reset falls back to built-in
        /// defaults.
        /// </summary>
        private SettingsModel _settings;

        public EMAEngine(EnigmaDataStream Stream, SettingsModel settings) : base(Stream)
        {
            // Settings are stored before Reset runs, so the parameterless overload can reuse them
            // later.
            _settings = settings;
            Reset(settings);
        }

        public double RMS { get; set; }
        public TraceSummaryStream Summary
        {
            get { return _summary; }
        }

        /// <summary>
        /// Counts processed records; the first ten build a plain running mean before the
        /// exponential average takes over.
        /// </summary>
        private int AnalysedDataCount { get; set; }

        private double EMA { get; set; }

        /// <summary>
        /// Index 100 samples behind the current point, used for a noise level that was computed
        /// before the current samples arrived.
        /// </summary>
        private int OldDataPoint
        {
            get { return AnalysisDataPoint - 100; }
        }

        private double Residual { get; set; }

        /// <summary>
        /// Multiple of the lagged noise level that a residual must exceed in auto detection.
        /// </summary>
        private int RmsThreshold { get; set; }

        private int StartOfAnalysisBlockIndex { get; set; }

        //NOTE: the instrument is treated as floating on an EMA

        public override double Baseline()
        {
            return EMA;
        }

        public override double Noise()
        {
            return RMS;
        }

        /// <summary>
        /// Ends a blockade once the residual at the current point has reached zero or crossed it,
        /// with the direction chosen by blockade type and baseline sign. Residual is signal minus
        /// EMA, so on a positive baseline a resistive event ends at a residual of zero or above.
        /// </summary>
        protected override bool BlockadeIsBackToBaseline()
        {
            if (CurrentBlockadeIsResistive)
            {
                // positive resistive pulse
                if (_data[AnalysisDataPoint].EdrFitted > 0)
                {
                    if (_data[AnalysisDataPoint].EdrResidual >= 0)
                        return true;

                    return false;
                }

                // negative resistive pulse
                if (_data[AnalysisDataPoint].EdrResidual <= 0)
                    return true;

                return false;
            }

            // positive conductive pulse
            if (_data[AnalysisDataPoint].EdrFitted > 0)
            {
                if (_data[AnalysisDataPoint].EdrResidual <= 0)
                    return true;

                return false;
            }

            // negative conductive pulse
            if (_data[AnalysisDataPoint].EdrResidual >= 0)
                return true;

            return false;
        }

        /// <summary>
        /// Updates baseline and noise with one record, writes EMA, residual and RMS into that
        /// record and widens the running min/max statistics.
        /// </summary>
        protected override void Process(EnigmaDataRecord val)
        {
            var val2 = (double) val.EdrSignal;
            AnalysisDataPoint = val.EdrIndex;

            // Records with a negative index are dropped before any counter or state changes.
            if (AnalysisDataPoint < 0) return;

            //EMA
            if (AnalysedDataCount++ <= 9)
            {
                if (AnalysedDataCount == 1)
                {
                    EMA = val2;
                    // Noise starts at 20 rather than the 0 set by Reset, so early residuals meet a
                    // large detection threshold.
                    RMS = 20;
                }
                else
                    EMA = ((AnalysedDataCount - 1)*EMA + val2)/AnalysedDataCount;
            }
            else
            {
                // set the baseline to track the current data during regions with no event
                if (!InBlockade)
                    EMA = val2*Alpha + EMA*Beta;
            }

            // calculate the residual for the current point
            Residual = val2 - EMA;

            // A NaN noise level is replaced by the value stored 100 samples back.
            if (double.IsNaN(RMS))
                RMS = _data[OldDataPoint].EdrRMS;
            // calculate the rms of the residual
            if (!InBlockade)
                RMS = Math.Sqrt(Residual*Residual)*RmsAlpha + RMS*RmsBeta;

            // Results live in the record itself; detection and SetBlockadeStartValues read them
            // back by index.
            val.EdrFitted = EMA;
            val.EdrResidual = Residual;
            val.EdrRMS = RMS;

            if (val2 > MaxTraceValue)
                MaxTraceValue = val2;

            if (EMA > MaxFittedValue)
                MaxFittedValue = EMA;

            if (RMS > MaxRMS)
                MaxRMS = RMS;

            if (Residual > MaxResidual)
                MaxResidual = Residual;

            if (val2 < MinTraceValue)
                MinTraceValue = val2;

            if (EMA < MinFittedValue)
                MinFittedValue = EMA;

            if (RMS < MinRMS)
                MinRMS = RMS;

            if (Residual < MinResidual)
                MinResidual = Residual;


            // RecordBlockEnd follows the latest processed index only while outside a blockade.
            if (!InBlockade)
            {
                _data.RecordBlockEnd = val.EdrIndex;
            }


            if (TraceSummary != null)
            {
                TraceSummary.Add(val.EdrTime, val.EdrSignal, val.EdrFitted, val.EdrRMS);
            }
        }


        /// <summary>
        /// Reapplies the stored settings. Without them it builds a default set (resistive
        /// detection, window 10, RMS threshold 8). That set is not stored, so each later call
        /// rebuilds it.
        /// </summary>
        protected override void Reset()
        {
            if (_settings != null)
            {
                Reset(_settings);
                return;
            }

            var settings = new SettingsModel();
            settings.DetectConductiveBlockades = false;
            settings.DetectResistiveBlockades = true;
            settings.ExtractBlockades = false;
            settings.MaximumConductiveDuration = 0.05;
            settings.MaximumConductiveMagnitude = 50.0;
            settings.MaximumResistiveDuration = 0.05;
            settings.MaximumResistiveMagnitude = 50.0;
            settings.MinimumConductiveDuration = 0.0;
            settings.MinimumConductiveMagnitude = 0.005;
            settings.MinimumResistiveDuration = 0.0;
            settings.MinimumResistiveMagnitude = 0.005;
            settings.AnalysisWindowSize = 10;
            settings.ModelType = ModelType.EmaAuto;
            settings.RmsThreshold = 8;
            settings.UseDIoverI = false;
            settings.IncludeTrace = false;
            settings.OutputVelocityData = true;
            Reset(settings);
        }

        /// <summary>
        /// A null argument clears the stored settings and falls back to Reset(). That call cannot
        /// loop back here because _settings is then null.
        /// </summary>
        public void Reset(SettingsModel settings)
        {
            if (settings == null)
            {
                _settings = null;
                Reset();
                return;
            }

            StartOfAnalysisBlockIndex = 0;
            AnalysedDataCount = 0;
            // Detection is fixed to resistive blockades here, whatever the settings hold.
            DetectConductiveBlockades = false;
            DetectResistiveBlockades = true;
            ExtractBlockades = false;
            InBlockade = false;

            MaximumAllowableConductiveBlockadeDuration = settings.MaximumConductiveDuration;
            MaximumAllowableConductiveBlockadeSize = settings.MaximumConductiveMagnitude;
            MaximumAllowableResistiveBlockadeDuration = settings.MaximumResistiveDuration;
            MaximumAllowableResistiveBlockadeSize = settings.MaximumResistiveMagnitude;
            MinimumAllowableConductiveBlockadeDuration = settings.MinimumConductiveDuration;
            MinimumAllowableConductiveBlockadeSize = settings.MinimumConductiveMagnitude;
            MinimumAllowableResistiveBlockadeDuration = settings.MinimumResistiveDuration;
            MinimumAllowableResistiveBlockadeSize = settings.MinimumResistiveMagnitude;
            IncludeTraceDataInBlockades = settings.IncludeTrace;

            if (settings.ModelType == ModelType.EmaThreshold)
                AutoDetectBlockades = false;
            else
                AutoDetectBlockades = true;

            RmsThreshold = settings.RmsThreshold;
            UseDIoverI = settings.UseDIoverI;
            AutoDetectBlockades = true;
            // Both start at 0, but the first processed record overwrites them.
            RMS = 0.0;
            EMA = 0.0;

            // A summary stream exists only when trace data is included; it records every 50th
            // step.
            if (IncludeTraceDataInBlockades)
                _summary = new TraceSummaryStream();
            else
                _summary = null;

            if (_summary != null)
                _summary.SummaryStep = 50;

            Window = settings.AnalysisWindowSize;
            // With Window 10, Beta = e^(-1/500) ≈ 0.998 and Alpha ≈ 0.002, a time constant of 500
            // samples. A Window of 0 gives Beta 0 and Alpha 1, so the EMA follows the signal
            // exactly.
            Beta = Math.Pow(Math.E, -1/(50*Window));
            Alpha = 1 - Beta;

            RmsBeta = Math.Pow(Math.E, -1/(50*Window));
            RmsAlpha = 1 - RmsBeta;

            AppliedPressure = double.NaN;
            OutputVelocityData = true;
        }


        /// <summary>
        /// In auto mode, detection trips when |Residual| exceeds RmsThreshold times the RMS stored
        /// 100 samples back: threshold 8 and stored RMS 0.5 trip above 4. Otherwise exceeding
        /// either minimum size trips it. Point 0 never trips.
        /// </summary>
        protected override bool ResidualExceedsDetectionLimits()
        {
            if (AnalysisDataPoint > 0)
            {
                // special case for auto detection algorithm based on RMS multiples
                if (AutoDetectBlockades)
                {
                    return Math.Abs(Residual) > RmsThreshold*_data[OldDataPoint].EdrRMS;
                }

                // special case for residual being outside the allowable range
                if ((Math.Abs(Residual) > MinimumAllowableResistiveBlockadeSize)
                    || (Math.Abs(Residual) > MinimumAllowableConductiveBlockadeSize))
                {
                    return true;
                }
                return false;
            }

            return false;
        }

        protected override void SetAnalysisToBlockadeEnd(int index)
        {
        }

        /// <summary>
        /// Classifies the new blockade from the residual and baseline signs. It walks back to where
        /// the residual took that sign, then freezes baseline and noise at that start record.
        /// </summary>
        protected override void SetBlockadeStartValues()
        {
            var newStartIndex = AnalysisDataPoint - 1;

            // A positive residual on a non-negative baseline means the signal rose and is marked
            // conductive; on a negative baseline it is resistive. For example, EMA -100 and signal
            // -90 give residual +10, which is resistive.
            if (_data[AnalysisDataPoint].EdrResidual > 0.0)
            {
                if (_data[AnalysisDataPoint].EdrFitted >= 0)
                    CurrentBlockadeIsResistive = false;
                else
                    CurrentBlockadeIsResistive = true;


                // If this blockade type is not being detected, return without entering a blockade.
                if ((CurrentBlockadeIsResistive && !DetectResistiveBlockades) ||
                    (!CurrentBlockadeIsResistive && !DetectConductiveBlockades))
                    return;

                if (!QuickAndDirty)
                {
                    // back off to where the blockade started
                    newStartIndex = AnalysisDataPoint;
                    // Walk back while the residual keeps its sign; the loop stops on the last
                    // opposite-signed point or at -1. Residuals -1, 2, 3, 4 at indices 5 to 8,
                    // with the current point at 8, stop at 5.
                    while (newStartIndex >= 0)
                    {
                        if (_data[newStartIndex].EdrResidual < 0.0)
                            break;
                        newStartIndex--;
                    }
                }
            }
            else
            {
                if (_data[AnalysisDataPoint].EdrFitted >= 0)
                    CurrentBlockadeIsResistive = true;
                else
                    CurrentBlockadeIsResistive = false;


                if ((CurrentBlockadeIsResistive && !DetectResistiveBlockades) ||
                    (!CurrentBlockadeIsResistive && !DetectConductiveBlockades))
                    return;

                if (!QuickAndDirty)
                {
                    // back off to where the blockade started
                    newStartIndex = AnalysisDataPoint;
                    while (newStartIndex >= 0)
                    {
                        if (_data[newStartIndex].EdrResidual > 0.0)
                            break;
                        newStartIndex--;
                    }
                }
            }

            // Step onto the first point of the run: 6 in that example, or 0 if all history had one
            // sign. With QuickAndDirty this gives the current point.
            newStartIndex++;

            // reset the blockade start to where the blockade really starts
            CurrentBlockadeStartIndex = newStartIndex;


            // extend the baseline back to the start of the blockade (so the analysis doesn't see the old blockade)
            if (!QuickAndDirty)
            {
                // Baseline and noise come from the start record, whose values were computed before
                // the event.
                var ema = _data[CurrentBlockadeStartIndex].EdrFitted;
                var rms = _data[CurrentBlockadeStartIndex].EdrRMS;

                // reinitialize the reference line so it goes back to where the system was adjust before the blockade
                RMS = rms;
                EMA = ema;

                // Records after the start up to the current point are rewritten against the frozen
                // baseline, replacing values from an EMA that had drifted into the event.
                for (var i = CurrentBlockadeStartIndex + 1; i <= AnalysisDataPoint; i++)
                {
                    _data[i].EdrFitted = ema;
                    // The sign here is signal minus baseline, the same as used in Process.
                    _data[i].EdrResidual = _data[i].EdrSignal - ema;
                    _data[i].EdrRMS = rms;
                }
            }

            InBlockade = true;
        }

        /// <summary>
        /// Ends the blockade by rewinding EMA and RMS to the blockade start and replaying later
        /// records through Process, so the baseline now learns across the event region.
        /// </summary>
        protected override void SetDataBackToNoBlockade()
        {
            var extract = ExtractBlockades;

            try
            {
                InBlockade = false;
                CurrentBlockadeMaximumSize = 0.0;
                // Extraction is off during the replay and restored afterwards. On any exception
                // the flag is restored and the exception is swallowed.
                if (extract) ExtractBlockades = false;

                // determine our new analysis data point
                var count = MostRecentDataPoint - CurrentBlockadeStartIndex;
                EMA = _data[CurrentBlockadeStartIndex].EdrFitted;
                RMS = _data[CurrentBlockadeStartIndex].EdrRMS;

                foreach (var dr in _data.LastN(count))
                {
                    Process(dr);
                }

                if (extract) ExtractBlockades = true;
            }
            catch
            {
                ExtractBlockades = extract;
            }
        }
    }
}
