/*
 * Holds a named group of blockade viewer records, with chart styles, calibration and fraction data
 * and UI expansion state, serialized by protobuf-net under ProtoMember tags. A current-record
 * cursor and a plot-index lookup map between plotted records and positions in Data. SortData
 * reorders Data so that samples come first.
 */
namespace SyvoVik
{
    using ProtoBuf;

    using System;
    using System.Collections.Generic;
    using System.Linq;

    [ProtoContract]
    public class AnalysisGroup
    {
        /// <summary>
        /// -1 means no selection, and CurrentRecord then falls back to the first record. This field
        /// has no ProtoMember, so the selection is not saved.
        /// </summary>
        private int _currentRecordIndex = -1;

        public AnalysisGroup()
        {
            ContainsModifiedData = false;
            Data = new List<BlockadeViewerRecord>();
        }

        [ProtoMember(30)]
        public bool CalibrationExpanded { get; set; }

        /// <summary>
        /// Maps a position among plotted records, those with EventRecord.DePlot true, to that
        /// record's index in Data. It returns -1 when there are too few plotted records. Example:
        /// DePlot flags false, true, false, true with plotIndex 1 return 3.
        /// </summary>
        public int SeriesIndex(int plotIndex)
        {
            int counter = -1, count = -1;
            foreach (var record in Data)
            {
                count++;
                if (record.EventRecord.DePlot)
                {
                    counter++;
                }
                if (counter == plotIndex)
                {
                    return count;
                }
            }
            return -1;
        }

        public string FileName { get; set; }

        public bool ContainsModifiedData { get; set; }

        /// <summary>
        /// When Data has records, the getter never returns null: an unset or out-of-range index
        /// yields Data[0]. The setter stores IndexOf(value), so a record not in Data gives -1 and
        /// the getter falls back to the first record. On an empty list the set is ignored.
        /// </summary>
        public BlockadeViewerRecord CurrentRecord
        {
            get
            {
                if (Data.Count <= 0)
                {
                    return null;
                }
                if (0 <= _currentRecordIndex && _currentRecordIndex < Data.Count)
                {
                    return Data[_currentRecordIndex];
                }
                else
                {
                    return Data[0];
                }
            }
            set
            {
                if (Data.Count <= 0)
                {
                    return;
                }

                var index = Data.IndexOf(value);
                _currentRecordIndex = index;
            }
        }

        [ProtoMember(15)]
        public List<BlockadeViewerRecord> Data { get; set; }

        [ProtoMember(40)]
        public ChartStyle DurationHistogramStyle { get; set; }

        [ProtoMember(42, IsRequired = false)]
        public ChartStyle ChargeHistogramStyle { get; set; }

        [ProtoMember(75)]
        public ChartStyle DurationVFwhmStyle { get; set; }

        [ProtoMember(77, IsRequired = false)]
        public ChartStyle DurationvChargeStyle { get; set; }

        [ProtoMember(65)]
        public ChartStyle DurationVSizeStyle { get; set; }

        [ProtoMember(67, IsRequired = false)]
        public ChartStyle ChargevSizeStyle { get; set; }

        [ProtoMember(45)]
        public ChartStyle FwhmHistogramStyle { get; set; }

        [ProtoMember(70)]
        public ChartStyle FwhmVSizeStyle { get; set; }

        [ProtoMember(10)]
        public string Label { get; set; }

        [ProtoMember(60)]
        public ChartStyle MeanDurationPlotStyle { get; set; }

        [ProtoMember(120)]
        public ChartStyle FullTracePlotStyle { get; set; }

        [ProtoMember(140)]
        public AssistantStateRecord Assistant { get; set; }

        [ProtoMember(130)]
        public ChartStyle RMSTracePlotStyle { get; set; }

        [ProtoMember(55)]
        public ChartStyle MeanSizePlotStyle { get; set; }

        [ProtoMember(5)]
        public string Name { get; set; }

        [ProtoMember(20)]
        public bool NodeExpanded { get; set; }

        [ProtoMember(50)]
        public ChartStyle ParticleRateStyle { get; set; }

        [ProtoMember(25)]
        public bool SamplesExpanded { get; set; }

        [ProtoMember(38)]
        public ChartStyle SizeHistogramStyle { get; set; }

        /// <summary>
        /// Properties without ProtoMember, such as these, FileName, ContainsModifiedData,
        /// Signatures and OldGroup, are not part of the serialized data.
        /// </summary>
        public bool Verified { get; set; }
        public bool Signed { get; set; }

        public bool External { get; set; }

        public Signature Signatures { get; set; }


        public string OldGroup { get; set; }

        [ProtoMember(80)]
        public Guid ID { get; set; }

        /// <summary>
        /// Fractions and CalibrationSets start null; the constructor creates only Data.
        /// </summary>
        [ProtoMember(100)]
        public List<BlockadeFraction> Fractions { get; set; }

        [ProtoMember(110)]
        public List<CalibrationSet> CalibrationSets { get; set; }

        /// <summary>
        /// Samples come first, then the rest, each group in its original order, since Where keeps
        /// sequence order. Both lists are materialised with ToList before Data is cleared.
        /// </summary>
        public void SortData()
        {
            var samples = Data.Where(record => record.IsSample).ToList();
            var analytes = Data.Where(record => !record.IsSample).ToList();
            Data.Clear();
            Data.AddRange(samples);
            Data.AddRange(analytes);
        }
    }
}
