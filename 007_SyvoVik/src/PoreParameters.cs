/*
 * Settable holder for one pore type's pressure green zone, particle size range, input size limits,
 * default minimum size and maximum pressure. GreenZone fills it with defaults.
 */
namespace SyvoVik
{
    public class PoreParameters
    {

        public double LowerPressureGreenZone { get; set; }
        public double UpperPressureGreenZone { get; set; }
        public double ParticleSizeRange { get; set; }

        public int MinimumInputSize { get; set; }
        public int MaximumInputSize { get; set; }

        public int DefaultMinimumSize { get; set; }

        public double MaximumPressure { get; set; }

        public PoreParameters()
        {
        }
    }
}
