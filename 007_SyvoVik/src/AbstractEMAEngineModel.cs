/*
 * Two engines track a moving baseline through a stream of data records, write each record's fitted
 * baseline, residual and noise back into it, and answer the base engine's questions about when a
 * pulse (blockade) starts and ends. Process handles one record at a time and keeps the running
 * state: the baseline (EMA), the noise figures and the counters. The other overrides read that
 * state and the values Process stored in earlier records, usually the record five or ten places
 * back. When a pulse starts, SetBlockadeStartValues freezes the baseline at the pulse's first
 * record. SetDataBackToNoBlockade rewinds to that record and feeds the pulse records through
 * Process again. EMAEngine3 detects a pulse from an imbalance between positive and negative
 * residuals, and EMAEngine4 detects one from a residual that is large against the RMS noise.
 */
using System;
using System.IO;
using System.Windows.Forms;
using SyvoVik.aData;
using Nevron.Chart;

namespace SyvoVik
{
    #region EMA System
    /// <summary>
    /// Detects a pulse when the smoothed negative and positive residual sizes drift apart by more
    /// than 1.5 times a slow-moving comparison noise.
    /// </summary>
    public class EMAEngine3 : AbstractBlockadeEngine
    {
        #region Fields (18) 

        /// <summary>
        /// Baseline weights: Reset sets Beta to 0.9 and Alpha to 0.1, so each new sample moves the
        /// EMA by 10% of its distance from the baseline. The same pair smooths PositiveRMS and
        /// NegativeRMS.
        /// </summary>
        private double
            Alpha;

        private double
            Beta;

        /// <summary>
        /// Weights for the RMS noise average; Reset sets them to 0.05 and 0.95, so the noise reacts
        /// about half as fast as the baseline.
        /// </summary>
        private double
            RmsAlpha,
            RmsBeta;

        private double
            Window;

        /// <summary>
        /// Kept so that the parameterless Reset can apply the same settings again; a null value
        /// makes it fall back to built-in defaults.
        /// </summary>
        private SettingsModel _settings;

        #endregion Fields 

        #region Constructors (2) 

        public EMAEngine3(EnigmaDataStream Stream,
                          SettingsModel settings)
            : base(Stream)
        {
            _settings = settings;

            // All parameters and smoothing weights are set in Reset, so the engine is unusable
            // until this call returns.
            Reset(settings);
        }
        #endregion Constructors 

        #region Properties (9) 

        /// <summary>
        /// Exponential average of the absolute residual. Process updates it on every record, inside
        /// a pulse as well as outside one.
        /// </summary>
        public double RMS { get; set; }

        /// <summary>
        /// PositiveRMS averages only residuals above the baseline, and NegativeRMS only those below
        /// it. Their difference is the detection signal.
        /// </summary>
        public double PositiveRMS { get; set; }

        public double NegativeRMS { get; set; }

        /// <summary>
        /// Follows RMS with weight 0.005, so it changes far more slowly and serves as the reference
        /// level in detection.
        /// </summary>
        public double ComparisonRMS { get; set; }

        public TraceSummaryStream Summary
        {
            get
            {
                return _summary;
            }
        }

        /// <summary>
        /// Records handled since the last Reset. The first ten get a plain running mean instead of
        /// the EMA.
        /// </summary>
        private int AnalysedDataCount { get; set; }

        private double EMA
        {
            get;
            set;
        }

        /// <summary>
        /// Points five records behind the current one. Detection and the EdrRMS sign choice read
        /// the values stored there, so they compare against data that the newest samples have not
        /// yet moved.
        /// </summary>
        private int OldDataPoint
        {
            get
            {
                return this.AnalysisDataPoint - 5;
            }
        }

        private double Residual { get; set; }

        private int RmsThreshold
        {
            get;
            set;
        }

        private int StartOfAnalysisBlockIndex { get; set; }

        #endregion Properties 

        #region Methods (12) 

        public override double Baseline()
        {
            return EMA;
        }

        public override double Noise()
        {
            return RMS;
        }

        /// <summary>
        /// Returns true once the current residual has reached or crossed back over the baseline,
        /// opposite to the sign that opened the pulse. Example: with the baseline at 100, a
        /// resistive pulse at 80 has residual -20 and returns false. It returns true at the first
        /// record whose residual is 0 or more.
        /// </summary>
        protected override bool BlockadeIsBackToBaseline()
        {
            if (CurrentBlockadeIsResistive)
            {
                if (_data[AnalysisDataPoint].EdrFitted > 0)
                {
                    if (_data[AnalysisDataPoint].EdrResidual >= 0)
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    if (_data[AnalysisDataPoint].EdrResidual <= 0)
                    {
                        return true;
                    }

                    return false;
                }
            }
            else
            {
                if (_data[AnalysisDataPoint].EdrFitted > 0)
                {
                    if (_data[AnalysisDataPoint].EdrResidual <= 0)
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    if (_data[AnalysisDataPoint].EdrResidual >= 0)
                    {
                        return true;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Updates the baseline and noise for one record and writes the results into it. The other
        /// overrides depend on these values and on AnalysisDataPoint, so this must run before they
        /// look at the record.
        /// </summary>
        protected override void Process(EnigmaDataRecord val)
        {
            double val2 = val.EdrSignal;

            // Sets the current position to the record's own index, so _data[AnalysisDataPoint] in
            // the other overrides refers to this record.
            AnalysisDataPoint = (int)val.EdrIndex;

            if (AnalysisDataPoint >= 0)
            {
                // The post-increment compares the count from before this record. Counts 0 to 9
                // take the warm-up branch, and inside the branch AnalysedDataCount is already 1 to
                // 10.
                if (AnalysedDataCount++ <= 9)
                {
                    if (AnalysedDataCount == 1)
                    {
                        // The first record seeds the baseline with its own signal and starts all
                        // four noise figures at 5.
                        EMA = val2;

                        ComparisonRMS = (PositiveRMS = (RMS = 5));

                        NegativeRMS = ComparisonRMS;
                    }
                    else
                    {
                        // Running mean of the warm-up samples. Example: with count 3, a mean of 10
                        // from two samples and a new value of 16, the result is (2*10+16)/3 = 12.
                        EMA = ((AnalysedDataCount - 1) * EMA + val2) / AnalysedDataCount;
                    }
                }
                else
                {
                    if (!InBlockade)
                    {
                        // After warm-up the baseline moves only outside a pulse, so it stays at
                        // its pre-pulse level for the whole pulse. Example: EMA 100 and signal 110
                        // give 0.1*110 + 0.9*100 = 101.
                        EMA = val2 * Alpha + EMA * Beta;
                    }
                }

                // Positive when the signal is above the baseline, negative when it is below.
                Residual = val2 - EMA;

                // Math.Sqrt(Residual * Residual) is the absolute residual. Example: RMS 5 and
                // residual -3 give 0.05*3 + 0.95*5 = 4.9.
                RMS = (Math.Sqrt(Residual * Residual) * RmsAlpha + RMS * RmsBeta);

                // A NaN noise value is replaced by the EdrRMS stored five records back.
                if (double.IsNaN(RMS))
                {
                    RMS = _data[OldDataPoint].EdrRMS;
                }

                ComparisonRMS = RMS * 0.005 + ComparisonRMS * 0.995;

                // A residual of exactly zero updates neither side average.
                if (Residual > 0)
                {
                    PositiveRMS = (Math.Sqrt(Residual * Residual) * Alpha + PositiveRMS * Beta);
                }
                else
                {
                    if (Residual < 0)
                    {
                        NegativeRMS = (Math.Sqrt(Residual * Residual) * Alpha + NegativeRMS * Beta);
                    }
                }

                val.EdrFitted = EMA;

                val.EdrResidual = Residual;

                // In this engine EdrRMS holds the signed imbalance, not the noise. When the
                // baseline five records back is 0 or above it is NegativeRMS minus PositiveRMS, so
                // a fall toward zero makes it positive. Example: NegativeRMS 12 and PositiveRMS 3
                // give 9.
                if (_data[OldDataPoint].EdrFitted >= 0)
                {
                    val.EdrRMS = Math.Abs(NegativeRMS) - Math.Abs(PositiveRMS);
                }
                else
                {
                    val.EdrRMS = Math.Abs(PositiveRMS) - Math.Abs(NegativeRMS);
                }

                // Stored per record because detection and SetAnalysisToBlockadeEnd read the
                // comparison noise back from _data.
                val.EdrComparisonRMS = ComparisonRMS;

                // Running extremes of signal, baseline, noise and residual. Reset does not clear
                // them.
                if (val2 > MaxTraceValue)
                {
                    MaxTraceValue = val2;
                }

                if (EMA > MaxFittedValue)
                {
                    MaxFittedValue = EMA;
                }

                if (RMS > MaxRMS)
                {
                    MaxRMS = RMS;
                }

                if (Residual > MaxResidual)
                {
                    MaxResidual = Residual;
                }

                if (val2 < MinTraceValue)
                {
                    MinTraceValue = val2;
                }

                if (EMA < MinFittedValue)
                {
                    MinFittedValue = EMA;
                }

                if (RMS < MinRMS)
                {
                    MinRMS = RMS;
                }

                if (Residual < MinResidual)
                {
                    MinResidual = Residual;
                }

                // The end of the range to record moves forward only outside a pulse, so
                // DataToRecord stops before a pulse that is still open.
                if (!InBlockade)
                {
                    _data.RecordBlockEnd = val.EdrIndex;
                }

                if (TraceSummary != null)
                {
                    // The fourth value passed is EdrRMS, which in this engine is the imbalance
                    // value.
                    TraceSummary.Add(val.EdrTime, val.EdrSignal, val.EdrFitted, val.EdrRMS);
                }
            }
        }

        /// <summary>
        /// Applies the stored settings again, or builds a default set when none were given.
        /// </summary>
        protected override void Reset()
        {
            if (_settings != null)
            {
                Reset(_settings);
            }
            else
            {
                // The defaults are built here only when no settings are stored, and then go
                // through the same Reset(settings) path.
                var settings = new SettingsModel();

                settings.DetectConductiveBlockades = false;
                settings.DetectResistiveBlockades = true;
                settings.ExtractBlockades = false;
                settings.MaximumConductiveDuration = 0.05;
                settings.MaximumConductiveMagnitude = 50;
                settings.MaximumResistiveDuration = 0.05;
                settings.MaximumResistiveMagnitude = 50;
                settings.MinimumConductiveDuration = 0;
                settings.MinimumConductiveMagnitude = 0.005;
                settings.MinimumResistiveDuration = 0;
                settings.MinimumResistiveMagnitude = 0.005;
                settings.AnalysisWindowSize = 10;

                settings.ModelType = ModelType.EmaAuto;
                settings.RmsThreshold = 8;

                settings.UseDIoverI = false;

                settings.IncludeTrace = false;
                settings.OutputVelocityData = true;

                Reset(settings);
            }
        }

        public void Reset(SettingsModel settings)
        {
            // For null settings the else branch clears _settings and calls Reset(). That call
            // builds defaults and comes back here with a non-null object, so the recursion stops
            // after one round.
            if (settings != null)
            {
                // The counter goes back to zero, so the next Process call reseeds the baseline and
                // all noise figures from its first record.
                StartOfAnalysisBlockIndex = 0;

                AnalysedDataCount = 0;

                // These three flags are fixed here whatever the settings hold, so only resistive
                // pulses are detected and nothing is extracted.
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
                // Set to a fixed 0.01; settings.MinimumResistiveMagnitude is not used.
                MinimumAllowableResistiveBlockadeSize = 0.01;

                IncludeTraceDataInBlockades = settings.IncludeTrace;

                // The choice made from ModelType is overwritten further down, and
                // AutoDetectBlockades ends up true for every ModelType.
                if (settings.ModelType == ModelType.EmaThreshold)
                {
                    AutoDetectBlockades = false;
                }
                else
                {
                    AutoDetectBlockades = true;
                }

                RmsThreshold = settings.RmsThreshold;

                // Fixed to true here; settings.UseDIoverI is not used.
                UseDIoverI = true;

                AutoDetectBlockades = true;

                RMS = 0;
                EMA = 0;

                // The summary stream exists only when trace data is included, and then it keeps
                // one point every 50 records.
                if (IncludeTraceDataInBlockades)
                {
                    _summary = new TraceSummaryStream();
                }
                else
                {
                    _summary = null;
                }

                if (_summary != null)
                {
                    _summary.SummaryStep = 50;
                }

                // Window is copied from the settings, and the weights below are fixed numbers.
                Window = settings.AnalysisWindowSize;

                Beta = 0.9;

                Alpha = 1 - Beta;

                RmsBeta = 0.95;

                RmsAlpha = 1 - RmsBeta;

                // Pressure starts as unknown.
                AppliedPressure = double.NaN;

                OutputVelocityData = true;
            }
            else
            {
                _settings = null;

                Reset();
            }
        }

        /// <summary>
        /// Returns true when the current record should open a pulse. At index 0 it always returns
        /// false.
        /// </summary>
        protected override bool ResidualExceedsDetectionLimits()
        {
            if (AnalysisDataPoint > 0)
            {
                if (AutoDetectBlockades)
                {
                    // The baseline sign five records back picks which side's excess counts.
                    // Example: a stored comparison noise of 4 gives a limit of 6. NegativeRMS 12
                    // and PositiveRMS 3 give 9, which is at least 6, so the result is true.
                    if (
                        ((_data[OldDataPoint].EdrFitted >= 0) && (Math.Abs(NegativeRMS) - Math.Abs(PositiveRMS) >= 1.5 * _data[OldDataPoint].EdrComparisonRMS))
                     || ((_data[OldDataPoint].EdrFitted < 0) && (Math.Abs(PositiveRMS) - Math.Abs(NegativeRMS) >= 1.5 * _data[OldDataPoint].EdrComparisonRMS))
                        )
                    {
                        return true;
                    }

                    return false;
                }

                // Fixed-size test: any residual larger than either minimum pulse size counts.
                if (
                    (Math.Abs(Residual) > MinimumAllowableResistiveBlockadeSize)
                    ||
                    (Math.Abs(Residual) > MinimumAllowableConductiveBlockadeSize)
                    )
                {
                    return true;
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Restarts the trackers once a pulse has ended at index. All three RMS figures take that
        /// record's comparison noise, and the baseline becomes the mean signal from index onward.
        /// ComparisonRMS itself is left unchanged.
        /// </summary>
        protected override void SetAnalysisToBlockadeEnd(int index)
        {
            PositiveRMS = (RMS = _data[index].EdrComparisonRMS);

            NegativeRMS = RMS;

            double origfittedvalue = 0;

            int origfittedrmsstart = index;

            int origfittedrmsend;

            // When at least 5 records follow, the window extends to 6 records (index..index+5).
            // Otherwise it is cut at the last record.
            if (_data.MaximumIndex >= index + 5)
            {
                origfittedrmsend = index + 5;
            }
            else
            {
                origfittedrmsend = _data.MaximumIndex;
            }

            for (int i = origfittedrmsstart;
                 i <= origfittedrmsend;
                 i++)
            {
                origfittedvalue += (double)_data[i].EdrSignal;
            }

            // The divisor counts the records actually summed. Example: with index 100 and
            // MaximumIndex 102 it averages 3 records instead of 6.
            origfittedvalue = origfittedvalue / (double)(origfittedrmsend - origfittedrmsstart + 1);

            EMA = origfittedvalue;

            // Writes the new baseline into the end record, so code reading _data[index] sees the
            // restarted baseline.
            _data[index].EdrFitted = EMA;
        }

        /// <summary>
        /// Classifies the pulse, walks back to the record where it began, and freezes the baseline
        /// there.
        /// </summary>
        protected override void SetBlockadeStartValues()
        {
            // When QuickAndDirty is set no walk-back happens, and the i++ below makes the current
            // record the start.
            int i = AnalysisDataPoint - 1;

            // A positive residual counts as conductive above a baseline of 0 or more, and as
            // resistive below a negative baseline. The else branch mirrors this for residuals of 0
            // or less.
            if (_data[AnalysisDataPoint].EdrResidual > 0)
            {
                if (_data[AnalysisDataPoint].EdrFitted >= 0)
                {
                    CurrentBlockadeIsResistive = false;
                }
                else
                {
                    CurrentBlockadeIsResistive = true;
                }

                // A pulse of a type that is not being detected returns early. InBlockade stays
                // false and the start index is not changed.
                if (CurrentBlockadeIsResistive && !DetectResistiveBlockades)
                {
                    return;
                }

                if (!CurrentBlockadeIsResistive &&
                    !DetectConductiveBlockades)
                {
                    return;
                }

                if (!QuickAndDirty)
                {
                    i = AnalysisDataPoint;

                    // Steps back to the last record whose residual has the opposite sign; the i++
                    // below then moves to the first record of the run. Example: with residuals -1,
                    // 2, 3, 4, 5, 6 at 95 to 100 and the current record at 100, the walk stops at
                    // 95 and the start is 96. If no such record exists, i reaches -1 and the start
                    // is 0.
                    while (i >= 0)
                    {
                        if (_data[i].EdrResidual < 0)
                        {
                            break;
                        }

                        i--;
                    }
                }
            }
            else
            {
                if (_data[AnalysisDataPoint].EdrFitted >= 0)
                {
                    CurrentBlockadeIsResistive = true;
                }
                else
                {
                    CurrentBlockadeIsResistive = false;
                }

                if (CurrentBlockadeIsResistive && !DetectResistiveBlockades)
                {
                    return;
                }

                if (!CurrentBlockadeIsResistive && !DetectConductiveBlockades)
                {
                    return;
                }

                if (!QuickAndDirty)
                {
                    i = AnalysisDataPoint;

                    while (i >= 0)
                    {
                        if (_data[i].EdrResidual > 0)
                        {
                            break;
                        }

                        i--;
                    }
                }
            }

            i++;

            CurrentBlockadeStartIndex = i;

            if (!QuickAndDirty)
            {
                // The start record's values become the live state. In this engine its EdrRMS is
                // the imbalance value, so RMS takes that value.
                double newfitted = _data[CurrentBlockadeStartIndex].EdrFitted;

                double newrms = _data[CurrentBlockadeStartIndex].EdrRMS;

                RMS = newrms;

                EMA = newfitted;

                // Records already processed inside the pulse are rewritten against the frozen
                // baseline. Their residual is signal minus baseline, the same sign as Process.
                for (i = CurrentBlockadeStartIndex + 1; i <= AnalysisDataPoint; i++)
                {
                    _data[i].EdrFitted = newfitted;

                    _data[i].EdrResidual = _data[i].EdrSignal - newfitted;
                }
            }

            // With InBlockade set, Process stops moving the baseline.
            InBlockade = true;
        }

        /// <summary>
        /// Clears the pulse state, rewinds the baseline and noise to the pulse start record, and
        /// feeds the records from there to the current one through Process again. Then it raises
        /// the comparison noise over those records.
        /// </summary>
        protected override void SetDataBackToNoBlockade()
        {
            // ExtractBlockades is switched off during the replay and switched back on afterwards.
            // If an exception occurs, the catch puts the flag back and the exception is not passed
            // on.
            bool temporaryflag = ExtractBlockades;

            try
            {
                InBlockade = false;

                CurrentBlockadeMaximumSize = 0;

                if (temporaryflag)
                {
                    ExtractBlockades = false;
                }

                // PositiveRMS and NegativeRMS are not rewound, so the replay continues from their
                // current values.
                EMA = _data[CurrentBlockadeStartIndex].EdrFitted;
                RMS = _data[CurrentBlockadeStartIndex].EdrRMS;
                ComparisonRMS = _data[CurrentBlockadeStartIndex].EdrComparisonRMS;

                int u = CurrentBlockadeStartIndex;
                int v = AnalysisDataPoint;

                for (int b = u;
                         b <= v;
                         b++)
                {
                    EnigmaDataRecord x = _data[b];

                    // InBlockade is now false, so the replayed records get an updated baseline and
                    // new residuals. AnalysedDataCount also keeps growing.
                    Process(x);
                }

                // The replay has overwritten _data[u].EdrComparisonRMS, so the check compares
                // against the replayed value. Example: RMS 4 gives 4.4. If the start record holds
                // 5, which is at least 4.4, the result is 5*1.5 = 7.5.
                ComparisonRMS = RMS * 1.1;

                if (_data[u].EdrComparisonRMS >= ComparisonRMS)
                {
                    ComparisonRMS = _data[u].EdrComparisonRMS * 1.5;
                }

                // Every replayed record gets the raised value. Detection then reads it five
                // records back and needs a larger imbalance for a while.
                for (int n = u; n <= v; n++)
                {
                    _data[n].EdrComparisonRMS = ComparisonRMS;
                }

                if (temporaryflag)
                {
                    ExtractBlockades = true;
                }
            }
            catch
            {
                ExtractBlockades = temporaryflag;
            }
        }
        #endregion Methods 
    }

    /// <summary>
    /// Detects a pulse when the absolute residual is more than six times the RMS noise stored ten
    /// records earlier. It uses much slower smoothing than EMAEngine3.
    /// </summary>
    public class EMAEngine4 : AbstractBlockadeEngine
    { 
        #region Fields (18) 

        /// <summary>
        /// Reset sets Beta to e^-0.003125, about 0.99688, and Alpha to about 0.00312, so the
        /// baseline's time constant is 320 samples.
        /// </summary>
        private double
            Alpha;

        private double
            Beta;

        /// <summary>
        /// Set to the same values as Alpha and Beta.
        /// </summary>
        private double
            RmsAlpha,
            RmsBeta;

        private double
            Window;

        private SettingsModel _settings;
        #endregion Fields 

        #region Constructors (2) 

        public EMAEngine4(EnigmaDataStream Stream, SettingsModel settings)
            : base(Stream)
        {
            // Kept so that the parameterless Reset can apply these settings again.
            _settings = settings;
            
            Reset(settings);
        }
        #endregion Constructors 

        #region Properties (8) 

        public double PositiveRMS { get; set; }

        public double NegativeRMS { get; set; }

        /// <summary>
        /// The smoothed absolute residual. Unlike in EMAEngine3, it is held constant while a pulse
        /// is open.
        /// </summary>
        public double RMS { get; set; }

        public TraceSummaryStream Summary
        {
            get
            {
                return _summary;
            }
        }

        private int AnalysedDataCount { get; set; }

        private double EMA
        {
            get;
            set;
        }

        /// <summary>
        /// Points ten records behind the current one. Detection reads the noise stored there as its
        /// reference level.
        /// </summary>
        private int OldDataPoint
        {
            get
            {
                return this.AnalysisDataPoint - 10;
            }
        }

        private double Residual { get; set; }

        private int RmsThreshold
        {
            get;
            set;
        }

        private int StartOfAnalysisBlockIndex { get; set; }

        #endregion Properties 

        #region Methods (12) 

        public override double Baseline()
        {
            return EMA;
        }

        public override double Noise()
        {
            return RMS;
        }

        /// <summary>
        /// Same return-to-baseline rule as EMAEngine3: true once the residual has reached or
        /// crossed back to the side opposite the pulse.
        /// </summary>
        protected override bool BlockadeIsBackToBaseline()
        {
            if (CurrentBlockadeIsResistive)
            {
                if (_data[AnalysisDataPoint].EdrFitted > 0)
                {
                    if (_data[AnalysisDataPoint].EdrResidual >= 0)
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    if (_data[AnalysisDataPoint].EdrResidual <= 0)
                    {
                        return true;
                    }

                    return false;
                }
            }
            else
            {
                if (_data[AnalysisDataPoint].EdrFitted > 0)
                {
                    if (_data[AnalysisDataPoint].EdrResidual <= 0)
                    {
                        return true;
                    }

                    return false;
                }
                else
                {
                    if (_data[AnalysisDataPoint].EdrResidual >= 0)
                    {
                        return true;
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Updates the baseline and noise for one record and writes the fitted value, residual and
        /// noise into it. Here EdrRMS holds the real noise figure.
        /// </summary>
        protected override void Process(EnigmaDataRecord val)
        {
            double val2 = val.EdrSignal;

            AnalysisDataPoint = (int)val.EdrIndex;

            if (AnalysisDataPoint >= 0)
            {
                // Uses the same ten-record warm-up as EMAEngine3: a running mean while the
                // pre-increment count is 0 to 9.
                if (AnalysedDataCount++ <= 9)
                {
                    if (AnalysedDataCount == 1)
                    {
                        EMA = val2;
                        
                        // The first record seeds the baseline with its signal and starts the noise
                        // at 20.
                        RMS = 20;
                    }
                    else
                    {
                        EMA = ((AnalysedDataCount - 1) * EMA + val2) / AnalysedDataCount;
                    }
                }
                else
                {
                    if (!InBlockade)
                    {
                        EMA = val2 * Alpha + EMA * Beta;
                    }
                }

                Residual = val2 - EMA;

                // The NaN check runs before the update, so a NaN noise value is replaced by the
                // value stored ten records back.
                if (double.IsNaN(RMS))
                {
                    RMS = _data[OldDataPoint].EdrRMS;
                }

                // Noise is frozen during a pulse, so pulse residuals do not raise the detection
                // limit.
                if (!InBlockade)
                {
                    RMS = (Math.Sqrt(Residual * Residual) * RmsAlpha + RMS * RmsBeta);
                }

                val.EdrFitted = EMA;

                val.EdrResidual = Residual;

                val.EdrRMS = RMS;

                if (val2 > MaxTraceValue)
                {
                    MaxTraceValue = val2;
                }

                if (EMA > MaxFittedValue)
                {
                    MaxFittedValue = EMA;
                }

                if (RMS > MaxRMS)
                {
                    MaxRMS = RMS;
                }

                if (Residual > MaxResidual)
                {
                    MaxResidual = Residual;
                }

                if (val2 < MinTraceValue)
                {
                    MinTraceValue = val2;
                }

                if (EMA < MinFittedValue)
                {
                    MinFittedValue = EMA;
                }

                if (RMS < MinRMS)
                {
                    MinRMS = RMS;
                }

                if (Residual < MinResidual)
                {
                    MinResidual = Residual;
                }

                if (!InBlockade)
                {
                    _data.RecordBlockEnd = val.EdrIndex;
                }

                if (TraceSummary != null)
                {
                    TraceSummary.Add(val.EdrTime, val.EdrSignal, val.EdrFitted, val.EdrRMS);
                }
            }
        }

        /// <summary>
        /// Applies the stored settings again, or builds a default set when none were given.
        /// </summary>
        protected override void Reset()
        {
            if (_settings != null)
            {
                Reset(_settings);
            }
            else
            {
                var settings = new SettingsModel();

                settings.DetectConductiveBlockades = false;
                settings.DetectResistiveBlockades = true;
                settings.ExtractBlockades = false;
                settings.MaximumConductiveDuration = 0.05;
                settings.MaximumConductiveMagnitude = 50;
                settings.MaximumResistiveDuration = 0.05;
                settings.MaximumResistiveMagnitude = 50;
                settings.MinimumConductiveDuration = 0;
                settings.MinimumConductiveMagnitude = 0.005;
                settings.MinimumResistiveDuration = 0;
                settings.MinimumResistiveMagnitude = 0.005;
                settings.AnalysisWindowSize = 10;

                settings.ModelType = ModelType.EmaAuto;
                settings.RmsThreshold = 8;

                settings.UseDIoverI = false;

                settings.IncludeTrace = false;
                settings.OutputVelocityData = true;
               
                Reset(settings);
            }
        }

        /// <summary>
        /// Does the same as EMAEngine3's Reset, but reads the minimum resistive size and UseDIoverI
        /// from the settings and uses different fixed numbers.
        /// </summary>
        public void Reset(SettingsModel settings)
        {
            // For null settings the else branch clears _settings and calls Reset(), which comes
            // back here once with defaults.
            if (settings != null)
            {
                StartOfAnalysisBlockIndex = 0;

                AnalysedDataCount = 0;

                // Fixed whatever the settings hold: only resistive pulses are detected and nothing
                // is extracted.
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
                {
                    AutoDetectBlockades = false;
                }
                else
                {
                    AutoDetectBlockades = true;
                }

                // Fixed at 6; settings.RmsThreshold is not used.
                RmsThreshold = 6;

                UseDIoverI = settings.UseDIoverI;

                // This overwrites the ModelType choice above, so auto-detection stays on for every
                // ModelType.
                AutoDetectBlockades = true;

                RMS = 0;
                EMA = 0;

                // The summary stream exists only when trace data is included, and then it keeps
                // one point every 50 records.
                if (IncludeTraceDataInBlockades)
                {
                    _summary = new TraceSummaryStream();
                }
                else
                {
                    _summary = null;
                }

                if (_summary != null)
                {
                    _summary.SummaryStep = 50;
                }

                Window = settings.AnalysisWindowSize;

                // 1 - e^-0.003125 is close to 1/320, so each sample carries roughly 0.3% weight.
                Beta = Math.Pow(Math.E, -0.003125);

                Alpha = 1 - Beta;

                RmsBeta = Math.Pow(Math.E, -0.003125);

                RmsAlpha = 1 - RmsBeta;

                AppliedPressure = double.NaN;

                OutputVelocityData = true;
            }
            else
            {
                _settings = null;

                Reset();
            }
        }

        /// <summary>
        /// Returns true when the current record should open a pulse. At index 0 it always returns
        /// false.
        /// </summary>
        protected override bool ResidualExceedsDetectionLimits()
        {
            if (AnalysisDataPoint > 0)
            {
                if (AutoDetectBlockades)
                {
                    // Example: a stored noise of 2 ten records back gives a limit of 12, so a
                    // residual of -13 returns true and one of 11 returns false.
                    if (Math.Abs(Residual) > RmsThreshold * _data[OldDataPoint].EdrRMS)
                    {
                        return true;
                    }

                    return false;
                }

                // Fixed-size test: any residual larger than either minimum pulse size counts.
                if (
                    (Math.Abs(Residual) > MinimumAllowableResistiveBlockadeSize)
                    ||
                    (Math.Abs(Residual) > MinimumAllowableConductiveBlockadeSize)
                    )
                {
                    return true;
                }

                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Restarts the trackers once a pulse has ended at index. The three noise figures take that
        /// record's EdrRMS, and the baseline is the mean signal over up to 26 records, index to
        /// index+25, cut at the last record.
        /// </summary>
        protected override void SetAnalysisToBlockadeEnd(int index)
        {
            PositiveRMS = (RMS = _data[index].EdrRMS);

            NegativeRMS = RMS;

            double origfittedvalue = 0;

            int origfittedrmsstart = index;

            int origfittedrmsend;

            if (_data.MaximumIndex >= index + 25)
            {
                origfittedrmsend = index + 25;
            }
            else
            {
                origfittedrmsend = _data.MaximumIndex;
            }

            for (int i = origfittedrmsstart;
                 i <= origfittedrmsend;
                 i++)
            {
                origfittedvalue += (double)_data[i].EdrSignal;
            }

            // The divisor counts the records actually summed. Example: with index 10 and
            // MaximumIndex 15 it averages 6 records.
            origfittedvalue = origfittedvalue / (double)(origfittedrmsend - origfittedrmsstart + 1);

            EMA = origfittedvalue;

            _data[index].EdrFitted = EMA;
        }

        /// <summary>
        /// Classifies the pulse, walks back to where it began, and freezes the baseline. It also
        /// finds the largest residual in the pulse so far.
        /// </summary>
        protected override void SetBlockadeStartValues()
        {
            int i = AnalysisDataPoint - 1;

            // A positive residual counts as conductive above a baseline of 0 or more, and as
            // resistive below a negative baseline. The else branch mirrors this.
            if (_data[AnalysisDataPoint].EdrResidual > 0)
            {
                if (_data[AnalysisDataPoint].EdrFitted >= 0)
                {
                    CurrentBlockadeIsResistive = false;
                }
                else
                {
                    CurrentBlockadeIsResistive = true;
                }

                // A pulse of a type that is not being detected returns early, and InBlockade stays
                // false.
                if (CurrentBlockadeIsResistive && !DetectResistiveBlockades)
                {
                    return;
                }

                if (!CurrentBlockadeIsResistive &&
                    !DetectConductiveBlockades)
                {
                    return;
                }

                if (!QuickAndDirty)
                {
                    i = AnalysisDataPoint;

                    // Steps back to the last record with the opposite residual sign; the i++ below
                    // then gives the first record of the run. If none is found the start is 0.
                    while (i >= 0)
                    {
                        if (_data[i].EdrResidual < 0)
                        {
                            break;
                        }

                        i--;
                    }
                }
            }
            else
            {
                if (_data[AnalysisDataPoint].EdrFitted >= 0)
                {
                    CurrentBlockadeIsResistive = true;
                }
                else
                {
                    CurrentBlockadeIsResistive = false;
                }

                if (CurrentBlockadeIsResistive && !DetectResistiveBlockades)
                {
                    return;
                }

                if (!CurrentBlockadeIsResistive && !DetectConductiveBlockades)
                {
                    return;
                }

                if (!QuickAndDirty)
                {
                    i = AnalysisDataPoint;

                    while (i >= 0)
                    {
                        if (_data[i].EdrResidual > 0)
                        {
                            break;
                        }

                        i--;
                    }
                }
            }

            i++;

            CurrentBlockadeStartIndex = i;

            if (!QuickAndDirty)
            {
                double newfitted = _data[CurrentBlockadeStartIndex].EdrFitted;

                double newrms = _data[CurrentBlockadeStartIndex].EdrRMS;

                RMS = newrms;

                EMA = newfitted;

                // Peak tracking starts at the start record itself, because i still equals
                // CurrentBlockadeStartIndex here.
                CurrentBlockadeIndexOfMaximum = CurrentBlockadeStartIndex;

                CurrentBlockadeMaximumSize = Math.Abs(_data[i].EdrResidual);

                // Records inside the pulse get the frozen baseline and noise, and their residuals
                // are recomputed against that baseline. The peak moves to any record with a larger
                // absolute residual, and ties keep the earlier record.
                for (i = CurrentBlockadeStartIndex + 1; i <= AnalysisDataPoint; i++)
                {
                    _data[i].EdrFitted = newfitted;

                    _data[i].EdrResidual = _data[i].EdrSignal - newfitted;

                    _data[i].EdrRMS = newrms;

                    if (Math.Abs(_data[i].EdrResidual) > CurrentBlockadeMaximumSize)
                    {
                        CurrentBlockadeMaximumSize = Math.Abs(_data[i].EdrResidual);
                        CurrentBlockadeIndexOfMaximum = i;
                    }
                }
            }

            InBlockade = true;
        }

        /// <summary>
        /// Clears the pulse state, rewinds the baseline and noise to the pulse start record, and
        /// feeds recent records through Process again. ExtractBlockades is switched off during the
        /// replay and restored afterwards, also after an exception, which is not passed on.
        /// </summary>
        protected override void SetDataBackToNoBlockade()
        {
            bool temporaryflag = ExtractBlockades;

            try
            {
                InBlockade = false;

                CurrentBlockadeMaximumSize = 0;

                if (temporaryflag)
                {
                    ExtractBlockades = false;
                }

                // Set the values to what they were when we think the blockade started.

                int n = MostRecentDataPoint - CurrentBlockadeStartIndex;

                // PositiveRMS and NegativeRMS are not rewound, and no comparison noise is raised
                // afterwards.
                EMA = _data[CurrentBlockadeStartIndex].EdrFitted;

                RMS = _data[CurrentBlockadeStartIndex].EdrRMS;

                // The replay covers the n records that LastN returns, where n is
                // MostRecentDataPoint minus the start index.
                foreach (EnigmaDataRecord x in _data
                                              .LastN(n)
                                              )
                {
                    Process(x);
                }
                
                if (temporaryflag)
                {
                    ExtractBlockades = true;
                }
            }
            catch
            {
                ExtractBlockades = temporaryflag;
            }
        }
        #endregion Methods 
    }

    #endregion
}
