/*
 * Settings snapshot for the connected hardware, serialized with protobuf-net: APS and Delta
 * settings, VCA settings in two forms, VCA calibration, and serial numbers and firmware text.
 * VcaSettingsV1 holds the VCA parameters as plain integers, with limit constants for two of them.
 */
using SolvaNex.APS;
using SolvaNex.Delta;
using ProtoBuf;
using VCA;

namespace SignalProcessor.Settings
{
    /// <summary>
    /// Members are identified on the wire by their ProtoMember numbers, not by declaration order,
    /// so a number has to stay the same for data already saved to keep loading into the same
    /// property.
    /// </summary>
    [ProtoContract]
    public class ExoidSettings
    {
        /// <summary>
        /// Serial number of the connected APS
        /// </summary>
        [ProtoMember(20)]
        public string ApsSerialNumber { get; set; }

        /// <summary>
        /// Exoid APS settings
        /// </summary>
        [ProtoMember(10)]
        public ApsSettings ApsSettings { get; set; }

        /// <summary>
        /// Exoid Delta chip settings
        /// </summary>
        [ProtoMember(15)]
        public DeltaSettings DeltaSettings { get; set; }

        [ProtoMember(50)]
        public VcaCalibration VcaCalibration { get; set; }

        /// <summary>
        /// VCA4 firmware version
        /// </summary>
        [ProtoMember(55)]
        public string VcaFirmware { get; set; }

        /// <summary>
        /// Serial number of the VCA4 amplifier chip
        /// </summary>
        [ProtoMember(40)]
        public string VcaSerialNumber { get; set; }

        /// <summary>
        /// Exoid VCA settings
        /// </summary>
        [ProtoMember(30)]
        public VcaSettings VcaSettings { get; set; }
        /// <summary>
        /// The VcaSettingsV1 form is stored under its own tag, 31, alongside VcaSettings at tag 30,
        /// so both can be present in one saved snapshot.
        /// </summary>
        [ProtoMember(31)]
        public VcaSettingsV1 VcaSettingsV1 { get; set; }
    }

    [ProtoContract]
    public class VcaSettingsV1
    {
        /// <summary>
        /// These limits pair with BackgroundCurrValue and ClampVoltage; the property setters in
        /// this class do not apply them.
        /// </summary>
        public const int BACKGROUND_CURR_VALUE_MAX = 999999;
        public const int BACKGROUND_CURR_VALUE_MIN = -999999;
        public const int CLAMP_VOLTAGE_VALUE_MAX = 10000;
        public const int CLAMP_VOLTAGE_VALUE_MIN = -10000;
        [ProtoMember(5)]
        public int BackgroundCurrRange { get; set; }

        [ProtoMember(10)]
        public int BackgroundCurrValue { get; set; }

        [ProtoMember(15)]
        public int BackgroundSampleRate { get; set; }

        [ProtoMember(20)]
        public int ClampVoltage { get; set; }

        [ProtoMember(25)]
        public int InputFilter { get; set; }

        [ProtoMember(30)]
        public int SampleRate { get; set; }

        [ProtoMember(35)]
        public int SignalCurrRange { get; set; }

        private void HandleError(System.Exception exception)
        {
        }
    }
}
