using SyvoVik;

namespace LanleLix
{
    /// <summary>
    /// A record containing details of a measurement, stored during Enigma calibration.
    /// </summary>
    public class CalibrationRecord
    {
        /// <summary>
        /// Details of the measurement that this calibration entry was taken from.
        /// </summary>
        public SaveRecord SampleDetails { get; set; }
    }
}
