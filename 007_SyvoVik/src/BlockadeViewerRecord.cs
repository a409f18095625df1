/*
 * Holds one detected-event record together with its fractions, analysis settings, display style
 * and assistant type, and computes that record's histograms and statistics. Only the members with
 * protobuf numbers are serialized; the analyser, archive paths, histograms, signatures and tag
 * exist only at run time. Assigning EventRecord replaces the analyser, so the two always refer to
 * the same record. Each histogram update creates its histogram if missing, refills it from the
 * blockades flagged for inclusion, calculates it, and writes the bin size back to the record,
 * where -1 means automatic binning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContract]
    public class BlockadeViewerRecord
    {
        /// <summary>
        /// Replaced on every assignment to EventRecord and never set anywhere else.
        /// </summary>
        public DetectedEventRecordAnalyser Analyser { get; private set; }
        public string ArchiveFile { get; set; }
        public string OldArchiveFile { get; set; }
        public ChargeHistogram BvrChargeHistogram { get; set; }
        public DurationHistogram BvrDurationHistogram { get; set; }
        public MagnitudeHistogram BvrSizeHistogram { get; set; }
        public FWHMHistogram BvrFwhmHistogram { get; set; }

        private DetectedEventRecord _eventRecord;
        [ProtoMember(10)]
        public DetectedEventRecord EventRecord
        {
            get => _eventRecord;
            set
            {
                _eventRecord = value;

                // A null value still produces an analyser, which then wraps null.
                Analyser=new DetectedEventRecordAnalyser(_eventRecord);
            }
        }

        [ProtoMember(15)]
        public List<BlockadeFraction> Fractions { get; set; }

        [ProtoMember(20)]
        public SettingsModel AnalysisModel { get; set; }
        
        [ProtoMember(50)]
        public CSDataColours DataStyle { get; set; }

        [ProtoMember(60)]
        public AssistantType Assistant { get; set; }
        public Signature Signatures { get; set; }
        public object Tag { get; set; }

        /// <summary>
        /// Maps a position among the included blockades to the matching position in DeData, or
        /// returns -1 when there is no such blockade. Example: with inclusion flags true, false,
        /// true and plotIndex 1, index 0 makes plotted 0, index 1 leaves it at 0, and index 2 makes
        /// it 1, so the result is 2.
        /// </summary>
        public int DataIndex(int plotIndex)
        {
            var dataIndex = -1;
            var plotted = -1;

            foreach (var detail in EventRecord.DeData)
            {
                dataIndex = ++dataIndex;

                if (detail.BlockadeIncludeInAnalysis)
                    plotted = plotted + 1;

                if (plotted == plotIndex)
                    return dataIndex;
            }

            return -1;
        }

        //	Gets the statistics for the file.
        public void UpdateStats(bool calibrated, bool useVolumeForSize,bool lsRate)
        {
            // Without a record there is nothing to compute, so the call returns silently;
            // statistics are created on first use.
            if (EventRecord == null) return;

            if (this.EventRecord.DeStatistics == null)
                this.EventRecord.DeStatistics = new BlockadeStats();

            this.EventRecord.DeStatistics.BsUsesVolumeForSize = useVolumeForSize;

            // Stays null when there are no fractions or none has the concentration-size type, and
            // the statistics then receive null.
            BlockadeFraction fraction = null;
            if (Fractions != null && Fractions.Count > 0)
            {
                if (IsSample)
                    fraction = Fractions.Where(blockadeFraction =>blockadeFraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction).FirstOrDefault();
                else
                    fraction =Fractions.Where(blockadeFraction =>blockadeFraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction).FirstOrDefault();
            }
            // Passes this record so the statistics can read its other data along with the chosen
            // fraction.
            this.EventRecord.DeStatistics.UpdateStats(this, fraction, calibrated,lsRate);
        }

        public bool IsSample
        {
            get
            {
                // False whenever the event record or its sample record is missing.
                return (EventRecord != null && EventRecord.DeSampleRecord != null && EventRecord.DeSampleRecord.SrType == SaveRecordType.Sample);
            }
        }




        /// <summary>
        /// Counts the included blockades into the charge histogram, creating it with rate
        /// calculation and automatic binning on first use.
        /// </summary>
        private void UpdateChargeHistogram()
        {
            if (this.BvrChargeHistogram==null)
                this.BvrChargeHistogram = new ChargeHistogram{CalcRate = true, AutoBinSize = true, UsesResistiveBlockades = true};
            

            // With no data the histogram is emptied and the stored bin size is left unchanged.
            if (this.EventRecord.DeData == null || this.EventRecord.DeData.Count <= 0)
            {
                this.BvrChargeHistogram.Clear();
                return;
            }

            var histogram = this.BvrChargeHistogram;
            var record = this.EventRecord;

            histogram.Clear();
            foreach (var blockade in record.DeData)
                if (blockade.BlockadeIncludeInAnalysis)
                    histogram.Add(blockade);

            histogram.Calculate();
            histogram.CalculateMoments();

            // -1 is stored for automatic binning so the record keeps a fixed size only when one
            // was chosen.
            if (histogram.AutoBinSize)
                this.EventRecord.DeChargeHistogramBinSize = -1;
            else
                this.EventRecord.DeChargeHistogramBinSize = histogram.BinSize;
        }
        
        /// <summary>
        /// Same steps as the charge histogram, applied to durations.
        /// </summary>
        private void UpdateDurationHistogram()
        {
            if (this.BvrDurationHistogram==null)
                this.BvrDurationHistogram = new DurationHistogram{CalcRate = true, AutoBinSize = true, UsesResistiveBlockades = true};

            if (this.EventRecord.DeData == null || this.EventRecord.DeData.Count <= 0)
            {
                this.BvrDurationHistogram.Clear();
                return;
            }

            var histogram = this.BvrDurationHistogram;
            var record = this.EventRecord;

            histogram.Clear();
            foreach (var blockade in record.DeData)
                if (blockade.BlockadeIncludeInAnalysis)
                    histogram.Add(blockade);

            histogram.Calculate();
            histogram.CalculateMoments();

            if (histogram.AutoBinSize)
                this.EventRecord.DeDurationHistogramBinSize = -1;
            else
                this.EventRecord.DeDurationHistogramBinSize = histogram.BinSize;
        }

        /// <summary>
        /// Uses the existing histogram or a new one; a new one is stored only when the method
        /// reaches an assignment to BvrSizeHistogram.
        /// </summary>
        private void UpdateSizeHistogram(bool calibrated)
        {
            var histogram = this.BvrSizeHistogram ?? new MagnitudeHistogram
            {
                CalcRate = true,
                AutoBinSize = true,
                UsesResistiveBlockades = true
            };
            // Remembers whether the previous fill used size units, before the lines below
            // overwrite UseSize.
            bool usedSize = histogram.UseSize;

            // Volume mode follows the record setting when the record is plotted and the caller
            // asks for calibrated values, or when it is not plotted but the record itself is
            // calibrated; otherwise raw magnitudes are used.
            if ((this.EventRecord.DePlot & calibrated) || (!this.EventRecord.DePlot && this.EventRecord.DeCalibrated))
                histogram.UseVolume = this.EventRecord.DeUseVolumeForSize;
            else
            {
                histogram.UseSize = false;
                histogram.UseVolume = false;
            }

            if (this.EventRecord.DeData == null || this.EventRecord.DeData.Count < 0)
            {
                if (histogram == null)
                    histogram = new MagnitudeHistogram
                    {
                        CalcRate = true,
                        AutoBinSize = true,
                        UsesResistiveBlockades = true,
                        UseSize = this.EventRecord.DeCalibrated
                    };
                histogram.Clear();
                this.BvrSizeHistogram = histogram;
                return;
            }

            var record = this.EventRecord;
            histogram.Clear();

            // Leaving size units drops a bin size expressed in those units: with a bin count set,
            // the size becomes -1 so the count governs, otherwise binning turns automatic.
            if (!record.DeCalibrated || !calibrated)
            {
                if (usedSize)
                {
                    if (histogram.BinCount > 0)
                        histogram.BinSize = -1;
                    else
                        histogram.AutoBinSize = true;
                }
                histogram.UseSize = false;
            }

            // For manual binning exactly one setting is kept: a positive bin size wins, then a
            // positive count, else automatic. Example: BinSize 0.5 and BinCount 20 leave BinCount
            // at -1.
            if (histogram != null && !histogram.AutoBinSize)
            {
                if (histogram.BinSize > 0)
                    histogram.BinCount = -1;
                else if (histogram.BinCount > 0)
                    histogram.BinSize = -1;
                else
                    histogram.AutoBinSize = true;
            }

            foreach (var blockade in record.DeData)
                if (blockade.BlockadeIncludeInAnalysis)
                    histogram.Add(blockade);
            // Needs DeSampleRecord to be set, and must be set before Calculate.
            histogram.QMicro = EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro;
            histogram.Calculate();
            histogram.CalculateMoments();

            // Stores the histogram so that one created above is kept for the next call.
            this.BvrSizeHistogram = histogram;
            record.DeSizeHistogramBinSize = histogram.AutoBinSize ? -1 : histogram.BinSize;
        }
        
        /// <summary>
        /// Same steps as the charge histogram, applied to peak widths.
        /// </summary>
        private void UpdateFwhmHistogram()
        {
            if (this.BvrFwhmHistogram==null)
                this.BvrFwhmHistogram = new FWHMHistogram{CalcRate = true, AutoBinSize = true, UsesResistiveBlockades = true};

            if (this.EventRecord.DeData == null || this.EventRecord.DeData.Count <= 0)
            {
                this.BvrFwhmHistogram.Clear();
                return;
            }

            var histogram = this.BvrFwhmHistogram;
            var record = this.EventRecord;

            histogram.Clear();
            foreach (var blockade in record.DeData)
                if (blockade.BlockadeIncludeInAnalysis)
                    histogram.Add(blockade);

            histogram.Calculate();
            histogram.CalculateMoments();

            record.DeFwhmHistogramBinSize = histogram.AutoBinSize ? -1 : histogram.BinSize;
        }
        
    }
}
