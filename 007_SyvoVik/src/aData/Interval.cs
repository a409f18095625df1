/*
 * Start, end and share of the total for one interval; ResultArray.Hpd creates one for each run of
 * bins at or above its threshold.
 */
namespace SyvoVik.aData
{
    public class Interval
    {
        public Interval()
        {
            Start = double.MaxValue;
            End = double.MinValue;
            Sum = 0;
        }
        public double End { get; set; }
        public double Start { get; set; }
        public double Sum { get; set; }
    }
}
