/*
 * Defines enumerations for assistant workflow states, assistant kinds, blockade fraction
 * categories, calibration modes and device types; only the calibration enum carries protobuf-net
 * attributes.
 */
namespace SyvoVik
{
    using ProtoBuf;

    /// <summary>
    /// Values are numbered explicitly, so stored numbers stay the same if members are reordered;
    /// the four stretch steps are 7 to 10.
    /// </summary>
    public enum AssistantStates
    {
        Introduction = 0,
        SampleDetails = 1,
        AnalyteDetails = 2,
        MeasurementPlan = 3,
        PrepareSample = 4,
        SetupPore = 5,
        EstablishBaselineCurrent = 6,
        SetupPoreStretch0 = 7,
        SetupPoreStretch1 = 8,
        SetupPoreStretch2 = 9,
        SetupPoreStretch3 = 10,
        EquilabrateElectrolyte = 11,
        LoadNewPore = 12,
        SetupSystemDeltaX = 13,
        SetupSystemPressure = 14,
        SetupSystemPressure2 = 15,
        RecordData = 16,
        ReviewData = 17,
        ReviewMeasurement = 18,
        ChangeSample = 19,
        ExitAssistant = 20
    }

    public enum AssistantType
    {
        None,
        GoldStandard,
        Standard,
        Custom,
        qMicro,
    }

    public enum BlockadeFractionType
    {
        ConcentrationSizeFraction,
        CalibrationSpike,
        SubPopulation,
        Other
    }

    [ProtoContract]
    public enum CalibrationType
    {
        /// <summary>
        /// Tags 5 and 10 are attribute data only; the members' own values stay 0 and 1.
        /// </summary>
        [ProtoMember(5)]
        MultiPointPressure,
        [ProtoMember(10)]
        SinglePressure
    }

    public enum DeviceType
    {
        /// <summary>
        /// Listed first, so unknown is 0 and the default of any unassigned DeviceType.
        /// </summary>
        unknown,
        Qnano,
        Qviro,
        Qmicro,
        Exoid,
        NPS,
        qNano_Gen2
    }
}
