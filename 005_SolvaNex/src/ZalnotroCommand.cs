/*
 * Defines command codes for the Delta, APS and VCA targets, each backed by a byte so it fits a
 * message's Message field. Codes follow declaration order from zero, so inserting or reordering a
 * member changes every later code.
 */
namespace SolvaNex
{

    public enum DeltaCommand : byte
    {
        AnalysisStart,
        AnalysisEnd,
        GetStatus,
        StartDiagnostics,
        Calibrate,
        GoTo,
        GoHome,
        Halt,
        GetPosition,
        GetHomePosition,
        GetProbeTemperature,
        GetStepperTemperature,
        SetHaloColor,
        HaloOn,
        HaloOff,
        ReportDeltaFirmware,
        ReportDeltaHardware,
        ReportDeltaSerial,
        ImpulseOn,
        ImpulseOff,
        GetHaloColor,
        SetDeltaHardwareVersion,
        SetDeltaSerialNumber,
        AutocalibrationOn,
        AutocalibrationOff,
        AutocalibrationStart,
        FactoryCalibrate,
        FactorySetupMode,
        CheckStepperDriverSpiStatus,
        CheckStepperDriverGlobalStatus,
        CheckFactoryCalibration,
        SetMoveVelocity,
        SetButtonControlMode,
        GenerateImpulse,
        SetImpulseTime,
        ReportImpulseTime,
        EnablePeriodicImpulse,
        SetPeriodicImpulseInterval
    }


    /// <summary>
    /// ApsSimulator answers SetPressure, ReportApsFirmware, SetToStandby, GetCurrentMode, PauseAps
    /// and ResumeAps with extra messages; every other code gets only an acknowledgement there.
    /// </summary>
    public enum ApsCommand : byte
    {
        GetPressure,
        /// <summary>
        /// Code 1; SetPressure sends it with the target in Arg1.
        /// </summary>
        SetPressure,
        ReportApsFirmware,
        ReportApsHardware,
        ReportApsSerial,
        ReportApsStatus,
        SetToStandby,
        GetCurrentMode,
        PauseAps,
        ResumeAps,
        SetApsHardwareVersion,
        SetApsSerialNumber,
        ResetPressureSensor,
        ResetUsb,
        SetLeakDetectState,
        SetHomePosition,
        SetCalibration,
    }


    public enum VcaCommand : byte
    {
        /// <summary>
        /// Being the only member, SampleRate is code 0.
        /// </summary>
        SampleRate
    }
}
