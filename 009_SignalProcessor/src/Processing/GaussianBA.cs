/*
 * Blockade extractor that chains three filters over the shared DataStream. Each new record's
 * VcaSignal feeds an MA_VDF baseline. Once that filter is armed, the baseline is written onto the
 * record at its Offset, and that record's Fitted value feeds a GD_VDF detection filter, whose
 * output is written at a further Offset. Once all three filters are armed, the record at
 * AnalysisPoint is appended to a CSV file on the desktop. Detection compares the metric to an
 * exponential average plus five times the RMS_VDF of its upward excursions.
 */
using System;
using System.IO;
using SignalProcessor.IO;
using VCA.Streams;

namespace SignalProcessor.Processing
{
    public class GaussianBA:BlockadeExtractor
    {
        protected MA_VDF BaselineFilter;
        protected GD_VDF DetectionFilter;
        protected RMS_VDF MetricRMS;
        private readonly CsvWriter _writer;
        /// <summary>
        /// Sets the Gaussian window length in samples. At rate 100000, Ts is 1e-5, so the window is
        /// 5 samples and the RMS window is 250.
        /// </summary>
        protected float ShortestBlockade = 0.000050f;
        private double MetricEMA;

        public bool Armed { get; set; }

        public float Baseline { get { return  (float)BaselineFilter.Value; } }

        public double MetricAlpha { get { return 0.05; } }

        public float RMS { get { return 10f; } }

        public GaussianBA(int rate,float sigma ,bool extract) : base(extract, rate) {
            BaselineFilter=new MA_VDF(rate, 100, -6);
            double Ts = 1d / rate;
            int gaussianWindow = (int)Math.Ceiling(ShortestBlockade / Ts);
            DetectionFilter=new GD_VDF(gaussianWindow, sigma, 3f, true);
            MetricRMS = new RMS_VDF(gaussianWindow*50);
            Debug = true;
            // The file name carries the construction time, so each instance writes its own file;
            // Dispose closes it.
            string filename = $"GBA_{DateTime.Now:yyyMMdd_HHmmss}.csv";
            string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), filename);
            _writer = new CsvWriter(path);
        }

        public override void Dispose() {
            _writer.Close(false);
        }

        /// <summary>
        /// A resistive blockade counts as back once Fitted rises to the baseline when the baseline
        /// is positive, or falls to it when the baseline is not positive. A conductive blockade
        /// uses the opposite comparisons.
        /// </summary>
        protected override bool BlockadeIsBackToBaseline() {
            if (CurrentBlockadeIsResistive) {
                if (DataStream[AnalysisPoint].Baseline > 0) {
                    if (DataStream[AnalysisPoint].Fitted >= DataStream[AnalysisPoint].Baseline) {
                        return true;
                    }

                    return false;
                }

                if (DataStream[AnalysisPoint].Fitted <= DataStream[AnalysisPoint].Baseline) {
                    return true;
                }
            }
            else {
                if (DataStream[AnalysisPoint].Baseline > 0) {
                    if (DataStream[AnalysisPoint].Fitted <= DataStream[AnalysisPoint].Baseline) {
                        return true;
                    }

                    return false;
                }

                if (DataStream[AnalysisPoint].Fitted >= DataStream[AnalysisPoint].Baseline) {
                    return true;
                }
            }

            return false;
        }

        protected override void CheckCurrentBlockadeParameters()
		{
        }

        protected override double CurrentBlockadeDuration() {
            throw new NotSupportedException();
        }

        protected override double CurrentBlockadeMaximumSize() {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Until armed, each metric only trains the average. Once armed, the threshold is MetricEMA
        /// + 5*RMS; with an EMA of 1.0 and an RMS of 0.2 it is 2.0. Samples over the threshold do
        /// not update the average, so an event cannot raise its own threshold.
        /// </summary>
        protected override bool DetectionMetricExceedsLimits() {
            var val = DataStream[AnalysisPoint];

            if (!Armed)
            {
                UpdateMetricEMA(val.DetectionMetric);
                return false;
            }

            if (val.DetectionMetric > MetricEMA + 5*MetricRMS.Value)
            {
                return true;
            }

            UpdateMetricEMA(val.DetectionMetric);
            return false;
        }

        protected override void ProcessNextData() {
            // Each armed filter adds its Offset, so every filter's output is stored on the record
            // that filter's delayed value refers to.
            AnalysisPoint = 0;
            VcaDataRecord val = DataStream[AnalysisPoint];
            BaselineFilter.Add(val.VcaSignal);
            if (BaselineFilter.Armed) {
                AnalysisPoint += BaselineFilter.Offset;
                val = DataStream[AnalysisPoint];
                val.Baseline = (float)BaselineFilter.Value;
                DetectionFilter.Add(val.Fitted);
                if (DetectionFilter.Armed) {
                    AnalysisPoint += DetectionFilter.Offset;
                    val = DataStream[AnalysisPoint];
                    val.DetectionMetric = DetectionFilter.Value;
                }
            }

            // MetricRMS fills only through UpdateMetricEMA, so Armed can become true only after
            // enough metric values have been seen.
            Armed = BaselineFilter.Armed && DetectionFilter.Armed && MetricRMS.Armed;
            if (Armed) {
                _writer.Write(DataStream[AnalysisPoint]);
            }
        }

        protected override void SetBlockadeEndValues() {
        }

        protected override void SetBlockadeStartValues() {
        }

        protected override void SetDataBackToNoBlockade() {
        }

        /// <summary>
        /// Uses a weight of 0.05, so EMA 1.0 and metric 1.2 give 1.01. The excursion 0.19 goes to
        /// MetricRMS, and negative excursions are skipped.
        /// </summary>
        private void UpdateMetricEMA(double valDetectionMetric) {
            MetricEMA=valDetectionMetric *MetricAlpha+MetricEMA*(1-MetricAlpha);
            var metric = valDetectionMetric - MetricEMA;
            if (metric < 0) { return; }
            MetricRMS.Add((float)metric);
        }
    }
}
