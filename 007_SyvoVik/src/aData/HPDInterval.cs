/*
 * Plain data holder for one interval's start, end and probability.
 */
namespace SyvoVik.aData
{
    public class HPDInterval
    {
        public double End { get; set; }
        public double Probability { get; set; }
        public double Start { get; set; }
    }
}
