/*
 * Defines byte codes for messages reported by the APS and Delta devices, and the TargetType byte
 * that says which command or message set a frame's code belongs to.
 */
namespace SolvaNex
{
    public enum ApsMessage : byte
    {
        ApsAck,
        ApsNack,
        Pressure,
        ApsFirmware,
        ApsHardware,
        ApsSerialNumber,
        ApsStatus,
        /// <summary>
        /// In ApsMode messages, Arg1 carries an ApsMode value cast to byte.
        /// </summary>
        ApsMode,
        OverTorque,
        ServoReset,
        ApsPressureNew,
        ApsLeakNotify
    }


    public enum DeltaMessage : byte
    {
        Ack,
        Nack,
        InvalidArgs,
        Status,
        DiagnosticsOn,
        DiagnosticsOff,
        AutoCalibrating,
        AutoCalibratingEnd,
        MoveStarted,
        MoveEnded,
        Position,
        HomePosition,
        ProbeTemperature,
        StepperTemperature,
        ImpulseStarted,
        ImpulseEnded,
        HaloColor,
        HaloPowerStatus,      
        MessageQueueReset,
        Warning,
        Error,
        SystemHalted,
        DeltaFirmware,
        DeltaHardware,
        DeltaSerialNumber,
        ButtonReport,
        AutoCalibrationRequest,
        RequireFactoryCalibration,
        FactoryCalibrationComplete,
        LidStatus,
        StepperDriverSpiStatus,
        StepperDriverGlobalStatus,
        StepperMoving,
        StepperStopper,
        AutoCalibrateStart,
        ImpuseTimeReport
    }


    /// <summary>
    /// Read together with Message: the same code 1 means SetPressure under ApsCommand but ApsNack
    /// under ApsMessage, and ApsSimulator sends commands as ApsCommand and replies as ApsMessage.
    /// </summary>
    public enum TargetType : byte
    {
        ApsCommand,
        ApsMessage,
        DeltaCommand,
        DeltaMessage,
        VcaCommand
    }
}
