/*
 * Defines a protobuf contract for one data record: four floats, an unsigned 64-bit point and a
 * double, tagged in steps of five. The tag numbers fix the wire format, so renumbering one breaks
 * exchange with existing peers.
 */
using ProtoBuf;
namespace VCA.Streams
{
    [ProtoContract]
    public class VcaDataRecord
    {
        [ProtoMember(5)]
        public float VcaSignal { get; set; }
        [ProtoMember(10)]
        public float Baseline { get; set; }
        [ProtoMember(15)]
        public float Lower { get; set; }
        [ProtoMember(20)]
        public float Fitted { get; set; }
        [ProtoMember(25)]
        public ulong Point { get; set; }
        [ProtoMember(30)]
        public double DetectionMetric { get; set; }
    }
}
