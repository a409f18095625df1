namespace AlvoTo
{
    /// <summary>
    /// A charge calibration handed to the main window through AddChargeCalibrationInvoker; no
    /// code in the program fills or reads one, so it carries nothing.
    /// </summary>
    public class ChargeCalibrationData
    {
    }
}
