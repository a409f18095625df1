/*
 * Serializable pair of axis settings for a chart's x and y axes.
 */
using ProtoBuf;

namespace SyvoVik
{
    [ProtoContract]
    public class ChartStyle
    {
       [ProtoMember(5)]
        public CSAxis XAxis { get; set; }
        
        [ProtoMember(10)]
        public CSAxis YAxis { get; set; }
    }
}
