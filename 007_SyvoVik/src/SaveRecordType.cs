/*
 * Splits records into Sample and Calibration, and Sample, being zero, is the default.
 */
namespace SyvoVik
{
    public enum SaveRecordType
    {
        Sample,
        Calibration
    }
}
