/*
 * Names four calibration modes: mean, median, mode and a calibration factor.
 */
namespace SignalProcessor.Calibration
{
    public enum CalibrationMode
    {
        Mean, Median, Mode, CalibrationFactor
    }
}
