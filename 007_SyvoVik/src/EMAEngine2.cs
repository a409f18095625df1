/*
 * Detects blockades against a fitted line that is a symmetric, exponentially weighted average of
 * 51 samples centred 25 samples behind each incoming record. Process smooths around that lagged
 * point and writes the fitted value, the residual (fitted minus signal) and a smoothed
 * absolute-residual noise level into the lagged record. It also updates the min/max statistics.
 * SetCoefficients builds the normalized weights in the constructor, after Reset, and Process
 * depends on them. The detection overrides share Fitted, RMS, Residual and InBlockade with
 * Process: entering a blockade freezes the fitted line over the event, and leaving it rewinds to
 * the start record and replays the records since then.
 */
using System;

namespace SyvoVik
{
    public class EMAEngine2 : AbstractBlockadeEngine
    {
        /// <summary>
        /// Weights for the reference line; Reset sets Beta to 0.96 and Alpha to 0.04.
        /// </summary>
        private double Alpha;
        private double Beta;
        /// <summary>
        /// Weights of the noise average, also 0.96 and 0.04, so each new |residual| contributes 4%.
        /// </summary>
        private double RmsAlpha;
        private double RmsBeta;
        private double Window;
        private SettingsModel _settings;
        /// <summary>
        /// Half-width of the smoothing window: 25 samples on each side, 51 in total.
        /// </summary>
        private int _integrationRange;
        /// <summary>
        /// Normalized weights indexed by distance from the centre, 0 to _integrationRange; both
        /// sides share them.
        /// </summary>
        private double[] _coefficients;
        /// <summary>
        /// Sum of the raw weights over the whole window, used to normalize them.
        /// </summary>
        private double _analysisDivisor;

        public EMAEngine2(EnigmaDataStream Stream, SettingsModel settings) : base(Stream)
        {
            _settings = settings;
            Reset(settings);
            // Must be set before any Process call, since Process reads _coefficients and
            // _integrationRange. Reset does not touch them, so they survive later resets.
            _integrationRange = 25;

            SetCoefficients(_integrationRange, .96);

        }

        public double RMS { get; set; }
        public TraceSummaryStream Summary
        {
            get { return _summary; }
        }

        private int AnalysedDataCount { get; set; }

        private double Fitted { get; set; }

        /// <summary>
        /// Starts as a running mean of the first ten signals, then blends each signal with the
        /// fitted value.
        /// </summary>
        private double ReferenceLine { get; set; }

        /// <summary>
        /// Index 5 samples behind the analysed point, for a noise level computed before that point.
        /// </summary>
        private int OldDataPoint
        {
            get { return AnalysisDataPoint - 5; }
        }

        private double Residual { get; set; }

        private int RmsThreshold { get; set; }

        private int StartOfAnalysisBlockIndex { get; set; }

        public override double Baseline()
        {
            return Fitted;
        }

        public override double Noise()
        {
            return RMS;
        }

        /// <summary>
        /// Same sign rules as the entry classification. Residual here is fitted minus signal, so a
        /// residual of 0 or more means the signal is at or below the fitted line.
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
        /// Results go into the record 25 samples behind the incoming one, so every output lags its
        /// input by _integrationRange.
        /// </summary>
        protected override void Process(EnigmaDataRecord val)
        {
            // Records are skipped until 25 samples of history exist, and also when they are newer
            // than the newest point, so both sides of the filter window hold data.
            if ((val.EdrIndex < _integrationRange) || (val.EdrIndex > MostRecentDataPoint))
                return;

            // For example, an incoming record at index 100 is analysed at index 75.
            AnalysisDataPoint = val.EdrIndex - _integrationRange;

            // Calculate the fitted line with a function
            var fitted = 0.0;
            // Weighted sum over indices AnalysisDataPoint-25 to AnalysisDataPoint+25, which ends
            // at the incoming record. The weights depend only on distance and sum to 1, so a
            // constant signal c gives fitted c.
            for (int i = -_integrationRange; i <= _integrationRange; i++)
            {
                fitted += _data[AnalysisDataPoint - i].EdrSignal*_coefficients[Math.Abs(i)];
            }

            Fitted = _data[AnalysisDataPoint].EdrFitted = fitted;

            //ReferenceLine
            if (AnalysedDataCount++ <= 9)
            {
                if (AnalysedDataCount == 1)
                {
                    ReferenceLine = _data[AnalysisDataPoint].EdrSignal;
                    RMS = 1;
                }
                else
                    ReferenceLine = ((AnalysedDataCount - 1) * ReferenceLine + _data[AnalysisDataPoint].EdrSignal) / AnalysedDataCount;
            }
            else
            {
                // set the baseline to track the current data during regions with no event
                if (!InBlockade)
                    ReferenceLine = _data[AnalysisDataPoint].EdrSignal * Alpha + Fitted * Beta;
            }

            // calculate the residual for the current point
            Residual = _data[AnalysisDataPoint].EdrFitted - _data[AnalysisDataPoint].EdrSignal;

            // A NaN noise level is taken from 5 samples back.
            if (double.IsNaN(RMS))
                RMS = _data[OldDataPoint].EdrRMS;
            // Unlike the reference line, the noise keeps updating during blockades. For example,
            // RMS 1 and |residual| 3 give 0.04*3 + 0.96*1 = 1.08.
            RMS = Math.Sqrt(Residual*Residual)*RmsAlpha + RMS*RmsBeta;

            _data[AnalysisDataPoint].EdrResidual = Residual;
            _data[AnalysisDataPoint].EdrRMS = RMS;

            if (_data[AnalysisDataPoint].EdrSignal > MaxTraceValue)
                MaxTraceValue = _data[AnalysisDataPoint].EdrSignal;

            if (Fitted > MaxFittedValue)
                MaxFittedValue = Fitted;

            if (RMS > MaxRMS)
                MaxRMS = RMS;

            if (Residual > MaxResidual)
                MaxResidual = Residual;

            if (_data[AnalysisDataPoint].EdrSignal < MinTraceValue)
                MinTraceValue = _data[AnalysisDataPoint].EdrSignal;

            if (Fitted < MinFittedValue)
                MinFittedValue = Fitted;

            if (RMS < MinRMS)
                MinRMS = RMS;

            if (Residual < MinResidual)
                MinResidual = Residual;

            if (TraceSummary != null)
            {
                TraceSummary.Add(_data[AnalysisDataPoint].EdrTime, _data[AnalysisDataPoint].EdrSignal,
                                 _data[AnalysisDataPoint].EdrFitted, _data[AnalysisDataPoint].EdrRMS);
            }

            // RecordBlockEnd points at the lagged, analysed index, not the incoming one.
            if (!InBlockade)
            {
                _data.RecordBlockEnd = AnalysisDataPoint;
            }
        }


        /// <summary>
        /// Raw weight is decay^d for distance d. The sum covers both sides, with distance 0 counted
        /// once, and dividing by it makes all 2*range+1 weights add to 1. Range 1 and decay 0.5
        /// give raw 1 and 0.5, divisor 2, normalized 0.5 and 0.25. Range 25 and decay 0.96 give a
        /// centre weight of about 0.03.
        /// </summary>
        private void SetCoefficients(int range, double decay)
        {
            _coefficients = new double[range + 1];
            _analysisDivisor = 0.0;

            for (int i = 0; i <= range; i++)
            {
                _coefficients[i] = Math.Pow(decay, i);
            }

            for (int i = -range; i <= range; i++)
            {
                _analysisDivisor += _coefficients[Math.Abs(i)];
            }

            for (int i = 0; i <= range; i++)
            {
                _coefficients[i] = _coefficients[i] / _analysisDivisor;
            }
        }


        /// <summary>
        /// Reapplies the stored settings, or rebuilds an unstored default set each time none are
        /// stored.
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
        /// A null argument clears the stored settings and falls back to the defaults through
        /// Reset().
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
            // Detection is fixed to resistive blockades here, and the resistive minimum size below
            // is forced to 0, whatever the settings hold.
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
            MinimumAllowableResistiveBlockadeSize = 0.0;
            IncludeTraceDataInBlockades = settings.IncludeTrace;

            if (settings.ModelType == ModelType.EmaThreshold)
                AutoDetectBlockades = false;
            else
                AutoDetectBlockades = true;

            RmsThreshold = settings.RmsThreshold;
            UseDIoverI = false;
            AutoDetectBlockades = true;
            RMS = 0.0;
            Fitted = 0.0;

            if (IncludeTraceDataInBlockades)
                _summary = new TraceSummaryStream();
            else
                _summary = null;

            if (_summary != null)
                _summary.SummaryStep = 50;

            Window = settings.AnalysisWindowSize;
            // Fixed decay of 0.96; the window size does not enter these weights.
            Beta = 0.96;
            Alpha = 1 - Beta;

            RmsBeta = 0.96;
            RmsAlpha = 1 - RmsBeta;

            AppliedPressure = double.NaN;
            OutputVelocityData = true;
        }


        /// <summary>
        /// In auto mode, detection trips when |Residual| exceeds RmsThreshold times the RMS 5
        /// samples back: threshold 8 and RMS 0.25 trip above 2. Otherwise, with the resistive
        /// minimum at 0, any non-zero residual trips it.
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
        /// Classifies the blockade, walks back to where the residual took its current sign, and
        /// freezes the fitted line and noise from that start.
        /// </summary>
        protected override void SetBlockadeStartValues()
        {
            // Post-decrement: newStartIndex keeps the current point while AnalysisDataPoint moves
            // back one, even on an early return. The checks below read that earlier point. With
            // QuickAndDirty the start becomes the original point plus one.
            var newStartIndex = AnalysisDataPoint--;

            // A positive residual on a non-negative fitted value marks the blockade conductive; on
            // a negative fitted value, resistive.
            if (_data[AnalysisDataPoint].EdrResidual > 0.0)
            {
                if (_data[AnalysisDataPoint].EdrFitted >= 0)
                    CurrentBlockadeIsResistive = false;
                else
                    CurrentBlockadeIsResistive = true;


                if ((CurrentBlockadeIsResistive && !DetectResistiveBlockades) ||
                    (!CurrentBlockadeIsResistive && !DetectConductiveBlockades))
                    return;

                if (!QuickAndDirty)
                {
                    // back off to where the blockade started
                    newStartIndex = AnalysisDataPoint;
                    // Walk back while the residual keeps its sign; the loop stops on the last
                    // opposite-signed point or at -1.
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

            // Step onto the first point of the run, or 0 if all history had one sign.
            newStartIndex++;

            // reset the blockade start to where the blockade really starts
            CurrentBlockadeStartIndex = newStartIndex;


            // extend the baseline back to the start of the blockade (so the analysis doesn't see the old blockade)
            if (!QuickAndDirty)
            {
                // Fitted value and noise come from the start record, computed before the event.
                var fitted = _data[CurrentBlockadeStartIndex].EdrFitted;
                var rms = _data[CurrentBlockadeStartIndex].EdrRMS;

                // reinitialize the reference line so it goes back to where the system was adjust before the blockade
                RMS = rms;
                Fitted = fitted;

                // Records after the start up to the analysed point are flattened to the frozen
                // fitted value. Their residual keeps the fitted-minus-signal sign used in Process.
                for (var i = CurrentBlockadeStartIndex + 1; i <= AnalysisDataPoint; i++)
                {
                    _data[i].EdrFitted = fitted;
                    _data[i].EdrResidual = fitted - _data[i].EdrSignal;
                    _data[i].EdrRMS = rms;
                }
            }

            InBlockade = true;
        }

        /// <summary>
        /// Ends the blockade by rewinding Fitted and RMS to the blockade start and replaying later
        /// records through Process.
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
                Fitted = _data[CurrentBlockadeStartIndex].EdrFitted;
                RMS = _data[CurrentBlockadeStartIndex].EdrRMS;

                // The replay re-enters Process, which again analyses the point 25 samples behind
                // each record.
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
