/*
 * Groups sample and calibration records by Guid under a label and calibration type; only the ids,
 * label and type are serialized, while the record lists are run-time only and are not filled by
 * anything shown here.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContract]
    public class CalibrationSet
    {
        [ProtoMember(1)]
        public string Label { get; set; }

        [ProtoMember(5)]
        public Guid Id { get; set; }
        

        [ProtoMember(10)]
        public List<Guid> SampleIds { get; set; }

        [ProtoMember(20)]
        public List<Guid> CalibrationIds { get; set; }

        [ProtoMember(30)]
        public CalibrationType CalType { get; set; }

        public List<BlockadeViewerRecord> SampleFiles { get; set; }
        public List<BlockadeViewerRecord> CalibrationFiles { get; set; }

    }
}
