/*
 * Defines three enumerations: result codes for requests, the set of command names, and message
 * kinds for connection, data, streaming and signal-processor control events. None of them assigns
 * explicit values, so each member's number is its position in the declaration.
 */
namespace LanleLix
{
    /// <summary>
    /// OK comes first, so it equals 0 and is also default(EnigmaRequestResponse); the other codes
    /// follow as 1 through 5 in the order written.
    /// </summary>
    public enum EnigmaRequestResponse { OK, NoSuchCommand, InvalidRequestCommand, InvalidSetCommand, InvalidArguments, SystemError }

    /// <summary>
    /// Members are numbered from 0 by position, so AnalogInput1 is 0 and AnalogInput6 is 5. Adding
    /// a member anywhere but the end renumbers every member after it.
    /// </summary>
    public enum EnigmaCommand
    {
        AnalogInput1,
        AnalogInput2,
        AnalogInput3,
        AnalogInput4,
        AnalogInput5,
        AnalogInput6,
        AvailableConnections,
        Bandwidth,
        Bias,
        BiquadCoefficientA1,
        BiquadCoefficientA2,
        BiquadCoefficientB0,
        BiquadCoefficientB1,
        BiquadCoefficientB2,
        BootloaderVersionNumber,
        CacheExpiry,
        CalibrationPosition,
        CalibrationSettings,
        CapacitiveTransientCompensation,
        Channel1Resistor,
        Channel2Resistor,
        CommsSpeedTest,
        Connected,
        Connect,
        CountDebounceTime,
        CPULoad,
        CurrentConnection,
        CurrentRanges,
        DataConversion,
        DeviceID,
        DroppedData,
        FilterEnabled,
        FirmwareToneFrequency,
        FirmwareVersionNumber,
        FPGAInterruptRate,
        FPGAVersionNumber,
        Gain,
        GetDroppedPackets,
        GetStatus,
        GetUploadProgress,
        HardwareToneFrequency,
        HardwareVersionNumber,
        HighPressureInput,
        InputVoltageMonitor,
        LowerPositionLimitReached,
        LowPressureInput,
        MaxBiasRange,
        MinBiasRange,
        MoveToPosition,
        OIVersionNumber,
        PauseRecording,
        PerformCalibration,
        Ping,
        Position,
        PositionCalibrated,
        ReceivedData,
        ReceivedBytes,
        ReplayCsvColumn,
        ReplayCsvContent,
        ReplayEnabled,
        ReplayFile,
        ReplayLoop,
        ReplayPosition,
        ReplayRate,
        ReplaySize,
        ReplayVariableName,
        Reset,
        RestartReplay,
        SafeImageVersionNumber,
        SampleRate,
        Sampling,
        ScaleFactor,
        SetCurrentPositionTo,
        SetZeroPosition,
        StartRecording,
        StartSampling,
        StopRecording,
        StopSampling,
        SystemTime,
        TemperatureSensor,
        TestMode,
        TransmittedBytes,
        UploadImage,
        UpperPositionLimitReached
    }



    /// <summary>
    /// DeviceConnected is 0 and AllOk, the last of the thirteen members, is 12. The semicolon after
    /// the closing brace is allowed and changes nothing.
    /// </summary>
    public enum EnigmaMessage
    {
        DeviceConnected,
        DeviceDisconnected,
        DeviceError,
        PositionData,
        SignalData,
        RunSignalProcessor,
        PauseSignalProcessor,
        ResetSignalProcessor,
        ExitSignalProcessor,
        AnaysisSettings,
        Streaming,
        NotStreaming,
        AllOk
    };
}
