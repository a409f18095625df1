using ProtoBuf;

namespace SyvoVik.aData
{
    /// <summary>
    /// An x/y pair: a histogram bin and its weight, or a blockade's level ratio and duration.
    /// </summary>
    [ProtoContract]
    public class DataPair
    {
        public DataPair()
        {
        }

        public DataPair(double x, double y)
        {
            X = x;
            Y = y;
        }

        [ProtoMember(1)] public double X { get; set; }
        [ProtoMember(2)] public double Y { get; set; }
    }
}
