using System;
using System.Collections;


using SyvoVik;

using EnigmaNET;

namespace LanleLix
{
    /// <summary>
    /// Abstract contract for an instrument driver. It covers connection, streamed samples, bias,
    /// gain, filters, probe position, file replay and pressure calibration. Events are raised
    /// through the protected Send methods.
    /// </summary>
    public abstract class EnigmaDeviceBase
    {
        #region events

        #region EventParams

        public delegate void DevicePositionLimitReached(ushort uLimits);

        public delegate void EnigmaConnectEventHandler();

        public delegate void EnigmaDataEventHandler(EnigmaDataRecord[] data);

        public delegate void EnigmaDisconnectEventHandler();

        public delegate void EnigmaErrorEventHandler(int objID, int errorNum, int shortErrorParam, int longErrorParam,
            string errorMssg);

        public delegate void EnigmaGainChanged(bool HiGain);

        public delegate void EnigmaPositionReport(float newPosition);

        #endregion

        #region SystemEvents

        public event EventHandler OnBootupFailure;

        public event EnigmaConnectEventHandler OnDeviceConnect;

        public event EnigmaDisconnectEventHandler OnDeviceDisconnect;

        public event EnigmaErrorEventHandler OnDeviceError;

        public event EventHandler OnDeviceStatusReceived;

        public event EventHandler OnLowBatteryVoltage;

        public event EventHandler OnPositionData;

        public event DevicePositionLimitReached OnPositionLimitReached;

        public event EventHandler OnPositionLowerLimitReached;
        public event EnigmaPositionReport OnPositionReport;

        public event EventHandler OnPositionUpperLimitReached;

        public event EventHandler OnStartMove;

        public event EventHandler OnStopMove;
        public event EnigmaDataEventHandler OnstreamData;

        #endregion

        #region SendMethods

        protected void SendData(EnigmaDataRecord[] streamData)
        {
            // Events with no subscriber are skipped, so raising one before anyone has subscribed
            // is a no-op.
            if (OnstreamData != null)
                OnstreamData(streamData);
        }

        protected void SendDeviceConnectMessage()
        {
            if (OnDeviceConnect != null)
                OnDeviceConnect();
        }

        protected void SendDeviceDisconnectMessage()
        {
            if (OnDeviceDisconnect != null)
                OnDeviceDisconnect();
        }

        protected void SendDeviceErrorMessage(int objID, int errorNum, int shortErrorParam, int longErrorParam,
            string errorMssg)
        {
            if (OnDeviceError != null)
                OnDeviceError(objID, errorNum, shortErrorParam, longErrorParam, errorMssg);
        }

        protected void SendPositionReport(float newPosition)
        {
            if (OnPositionReport != null)
                OnPositionReport(newPosition);
        }

        protected void SendPositionLimitReached(ushort uLimits)
        {
            if (OnPositionLimitReached != null)
                OnPositionLimitReached(uLimits);
        }

        /// <summary>
        /// Removes every stream-data subscriber at once. Callers must subscribe again to receive
        /// samples.
        /// </summary>
        public void ClearOnStreamData()
        {
            OnstreamData = null;
        }

        #endregion

        #endregion

        /// <summary>
        /// Base scale applied to every raw sample count. Each channel's resistor divides 50 by its
        /// value and multiplies the result by this factor, so a 50 ohm resistor leaves the scale
        /// exactly as it is.
        /// </summary>
        protected double _baseDataConversion = 0.00000009313225746;

        protected double _channel1DataConversion;
        protected double _channel1Resistor;
        protected double _channel2DataConversion;
        protected double _channel2Resistor;
        protected double _dataConversion;

        protected EnigmaDeviceBase()
        {
        }

        ///<summary>Returns the value present on Analog In 1</summary> <value>ushort</value>
        public abstract ushort AnalogInput1 { get; }

        ///<summary>Returns the value present on Analog In 2</summary> <value>ushort</value>
        public abstract ushort AnalogInput2 { get; }

        ///<summary>Returns the value present on Analog In 3</summary> <value>ushort</value>
        public abstract ushort AnalogInput3 { get; }

        ///<summary>Returns the value present on Analog In 4</summary> <value>ushort</value>
        public abstract ushort AnalogInput4 { get; }

        ///<summary>Returns the value present on Analog In 5</summary> <value>ushort</value>
        public abstract ushort AnalogInput5 { get; }

        ///<summary>Returns the value present on Analog In 6</summary> <value>ushort</value>
        public abstract ushort AnalogInput6 { get; }

        ///<summary>Gets the available connections</summary><value>ArrayList</value>
        public abstract ArrayList AvailableConnections { get; }

        ///<summary>Returns the device bandiwidth</summary><value>uint</value>
        public abstract uint Bandwidth { get; set; }

        /// <summary>
        /// Pressure derived from the high-range analog input after offset and scale are applied.
        /// </summary>
        public abstract double HighPressureInput { get; }

        public abstract double LowPressureInput { get; }

        /// <summary>
        /// Combined pressure reading, which chooses between the high and low ranges.
        /// </summary>
        public abstract double PressureInput { get; }

        /// <summary>
        /// Stores the offset and keeps it in persisted settings.
        /// </summary>
        public abstract void UpdateHighPressureOffset(float offset);

        public abstract void UpdateLowPressureOffset(float offset);

        /// <summary>
        /// Whether a pressure module was detected on the analog inputs.
        /// </summary>
        public abstract bool PressureModuleConnected { get; }

        ///<summary>Sets and gets the device bias voltage</summary><value>double</value>
        public abstract double Bias { get; set; }

        public abstract float BiquadCoefficientA1 { get; set; }
        public abstract float BiquadCoefficientA2 { get; set; }
        public abstract float BiquadCoefficientB0 { get; set; }
        public abstract float BiquadCoefficientB1 { get; set; }
        public abstract float BiquadCoefficientB2 { get; set; }
        public abstract float HighPressureOffset { get; set; }
        public abstract float HighPressureScale { get; set; }
        public abstract float LowPressureOffset { get; set; }
        public abstract float LowPressureScale { get; set; }

        ///<summary>Returns the bootloader version number of the device</summary><value>string</value>
        public abstract string BootloaderVersionNumber { get; }

        ///<summary>Sets and gets the cache expiration time for the device data cache</summary>
        public abstract uint CacheExpiry { get; set; }

        ///<summary>Sets and gets the calibration position. This is specified as the distance from the end of the probe tip, in metres</summary><value>float</value>
        public abstract float CalibrationPosition { get; set; }

        ///<summary>Sets and gets the device calibration coefficients</summary>
        public abstract CalibrationProperties CalibrationSettings { get; set; }

        /// <summary>
        /// Compensation settings held by the driver. No device calls are made here.
        /// </summary>
        public abstract CapacativeTransientCompensation CapacitiveTransientCompensation { get; set; }

        ///<summary>Returns the connection status of the device</summary><value>bool</value>
        public abstract bool Connected { get; }

        ///<summary>Sets and gets the device count debounce time</summary><value>float</value>
        public abstract float CountDebounceTime { get; set; }

        ///<summary>Returns the device CPU load</summary><value>float</value>
        public abstract float CPULoad { get; }

        ///<summary>Sets and gets the current device connection</summary><value>string</value>
        public abstract string CurrentConnection { get; set; }

        ///<summary>Sets and gets the device current ranges</summary><value>Range</value>
        public abstract CurrentRange CurrentRanges { get; set; }

        /// <summary>
        /// Extra multiplier applied to every streamed signal on top of DataConversion.
        /// </summary>
        public abstract double ScaleFactor { get; set; }

        /// <summary>
        /// Conversion from raw count to signal for the active gain channel.
        /// </summary>
        public abstract double DataConversion { get; }
        /// <summary>
        /// Setting a resistor recalculates that channel's conversion factor.
        /// </summary>
        public abstract double Channel1Resistor { get; set; }
        public abstract double Channel2Resistor { get; set; }

        ///<summary>Returns the device id number</summary><value>string</value>
        public abstract string DeviceID { get; }

        ///<summary>Sets and gets the dropped data</summary>
        public abstract uint DroppedData { get; protected set; }

        ///<summary>Sets and gets the device filter state</summary>
        public abstract EnigmaNET.Sampler.OnOffType FilterEnabled { get; set; }

        ///<summary>Sets and gets the device firmware tone frequency</summary>
        public abstract float FirmwareToneFrequency { get; set; }

        ///<summary>Returns the device firmware version number</summary>
        public abstract string FirmwareVersionNumber { get; }

        ///<summary>Returns the device FPGA interrupt rate</summary>
        public abstract uint FPGAInterruptRate { get; }

        ///<summary>Returns the device FPGA version number</summary>
        public abstract string FPGAVersionNumber { get; }

        ///<summary>Sets and gets the device current gain range</summary>
        public abstract GainSettings Gain { get; set; }

        ///<summary>Sets and gets the device reference tone frequency</summary><value>float</value>
        public abstract float HardwareToneFrequency { get; set; }

        ///<summary>Returns the device hardware version number</summary><value>string</value>
        public abstract string HardwareVersionNumber { get; }

        public abstract ushort InputVoltageMonitor { get; }

        public abstract bool LowerPositionLimitReached { get; }

        ///<summary>Returns the maximum bias range</summary>
        public abstract double MaxBiasRange { get; }

        ///<summary>Returns the minimum bias range</summary> 
        public abstract double MinBiasRange { get; }

        ///<summary>Returns the device OI version number</summary><value>string</value>
        public abstract string OIVersionNumber { get; }

        /// <summary>
        /// The most recently reported probe position.
        /// </summary>
        public abstract float Position { get; }
        public abstract bool PositionCalibrated { get; }

        ///<summary>Sets and gets the received data</summary>
        public abstract uint ReceivedData { get; protected set; }

        ///<summary>Returns the device received bytes</summary><value>uint</value>
        public abstract uint RecievedBytes { get; }

        ///<summary>Sets and gets the csv column to be used in replay</summary> <value>int</value>
        public abstract int ReplayCsvColumn { get; set; }

        ///<summary>Sets and gets the replay content</summary>
        public abstract EnigmaNET.Sampler.ReplayContentType ReplayCsvContent { get; set; }

        ///<summary>Sets and gets the check for device replay enablement</summary><value>bool</value>
        public abstract bool ReplayEnabled { get; set; }

        ///<summary>Sets ad gets teh device replay file</summary> <value>string</value>
        public abstract string ReplayFile { get; set; }

        ///<summary>Sets and gets the device replay loop status</summary><value>bool</value>
        public abstract bool ReplayLoop { get; set; }

        ///<summary>Sets and gets the current position in the replay queue</summary><value>int</value>
        public abstract int ReplayPosition { get; set; }

        ///<summary>Sets and gets the device replay data rate</summary><value>int</value>
        public abstract int ReplayRate { get; set; }

        ///<summary>Returns the device replay file size</summary><value>int</value>
        public abstract int ReplaySize { get; }

        ///<summary>Sets and gets the device replay varible name</summary><value>string</value>
        public abstract string ReplayVariableName { get; set; }

        ///<summary>Returns the device image version number</summary><value>string</value>
        public abstract string SafeImageVersionNumber { get; }

        ///<summary>Sets and gets the device sample rate</summary><value>SampleRate</value>
        public abstract SampleRate SampleRate { get; set; }

        ///<summary>Returns whether the device is currently sampling</summary>
        public abstract bool Sampling { get; }

        ///<summary>Returns the system time</summary>
        public abstract float SystemTime { get; }

        /// <summary>
        /// Raw sensor reading with no conversion applied.
        /// </summary>
        public abstract ushort TemperatureSensor { get; }

        public abstract EnigmaNET.Sampler.TestModeType TestMode { get; set; }

        ///<summary>Returns the device transmitted bytes</summary>
        public abstract uint TransmittedBytes { get; }

        public abstract bool UpperPositionLimitReached { get; }

        ///<summary>Runs a device comunications speed test</summary>
        public abstract bool CommsSpeedTest();

        ///<summary>Initializes the device</summary>
        public abstract void Connect();

        ///<summary>Returns the total number of dropped packets</summary><value>int</value>
        public abstract int GetDroppedPackets();

        ///<summary>Requests and returns the current status of the device</summary>
        public abstract bool GetStatus();

        /// <summary>
        /// Progress of the upload started by UploadImage.
        /// </summary>
        public abstract int GetUploadProgress();

        ///<summary>Moves the piston to the specifed position</summary>
        public abstract bool MoveToPosition(double position);

        ///<summary>Pause current recording</summary>
        public abstract void PauseRecording();

        ///<summary>Inits the device calibration procedure</summary>
        public abstract bool PerformCalibration();

        ///<summary>Sends a heartbeat to the device</summary>
        public abstract bool Ping();

        ///<summary>Performs a device software reset</summary>
        public abstract void Reset();

        ///<summary>Restarts from the beggining the current replay</summary>
        public abstract void RestartReplay();

        /// <summary>
        /// Redefines the current probe position as the given value without moving the probe.
        /// </summary>
        public abstract bool SetCurrentPositionTo(double position);

        public abstract bool SetZeroPosition();

        ///<summary>Starts a device recording</summary>
        public abstract void StartRecording();

        ///<summary>Starts device data acquisition</summary>
        public abstract bool StartSampling();

        ///<summary>Stops current recording clears data queues</summary>
        public abstract void StopRecording();

        ///<summary>Stops device data acquisition</summary>
        public abstract bool StopSampling();

        /// <summary>
        /// Writes a device image from a file. When blocking is false, GetUploadProgress can be
        /// polled.
        /// </summary>
        public abstract bool UploadImage(string filename, bool blocking);
    }
}
