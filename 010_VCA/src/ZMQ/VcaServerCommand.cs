/*
 * Defines the protobuf message used in both directions on the command channel: a command code plus
 * raw argument bytes whose encoding each command decides for itself. The enum travels as its
 * integer value, so renumbering a member breaks peers built against the old numbers.
 */
using ProtoBuf;

namespace VCA.ZMQ
{
    [ProtoContract]
    public class VcaServerCommand
    {
        [ProtoMember(5)]
        public CommandType Command { get; set; }
        /// <summary>
        /// Null when no arguments are set; protobuf does not write a null field, so the receiver
        /// also sees null.
        /// </summary>
        [ProtoMember(10)]
        public byte[] ArgumentBytes { get; set; }

        public enum CommandType
        {
            /// <summary>
            /// Zero is the protobuf default, and SendCommand returns it when the server gives no
            /// reply, so no real request uses it.
            /// </summary>
            NoResponse = 0,

            AvailableDeviceCount = 1,
            Connect = 2,
            ConnectAvailableDevice = 3,
            Disconnect = 4,
            GetClampVoltage = 5,
            SetClampVoltage = 6,
            GetDeviceCalibration = 7,
            SetDeviceCalibration = 8,
            GetDeviceSettings = 9,
            SetDeviceSettings = 10,
            GetBackgroundCurrent = 11,
            SetBackgroundCurrent = 12,
            GetBackgroundCurrentRange = 13,
            IsConnected = 14,
            IsSampling = 15,
            SetBackgroundCurrentRange = 16,
            GetBackgroundSampleRate = 17,
            SetBackgroundSampleRate = 18,
            GetSignalCurrentRange = 19,
            SetSignalCurrentRange = 20,
            GetSampleRate = 21,
            SetSampleRate = 22,
            ListUnopenDevices = 23,
            UpdateDevices = 24,
            Purge = 25,
            StartSampling = 26,
            StopSampling = 27,
            RequestFirmwareVersion = 28
        }
    }
}
