/*
 * Plain holder for a SaveRecord and its concentration and size calibration factors, with no logic
 * or validation.
 */
using SyvoVik;

namespace LanleLix
{
    public class CalibrationFile
    {
        public double ConcentrationCalibrationFactor { get; set; }
        /// <summary>
        /// Stays null until assigned, and both factors start at 0.
        /// </summary>
        public SaveRecord SaveData { get; set; }
        public double SizeCalibrationFactor { get; set; }
    }
}
