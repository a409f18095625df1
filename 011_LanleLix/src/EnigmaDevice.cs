using System;
using System.Collections ;
using System.Collections.Generic ;
using System.Diagnostics ;
using EnigmaNET ;
using SyvoVik;
using LanleLix.Properties ;
using System.Runtime.InteropServices ;

namespace LanleLix
{
    /// <summary>
    /// Provides an interface to the Panther, Ionoscopr and SIOS devices.
    /// </summary>
    public class EnigmaDevice : EnigmaDeviceBase
    {
        #region Declaration Section  
        /// <summary>
        /// Parameters relating to the relationship between the count rate and position.
        /// </summary>
        private CalibrationProperties _calibrationSettings;
        /// <summary>
        /// Current ranges
        /// </summary>
        private CurrentRange _currentRanges;
        private float _deltaX;
        private EnigmaNET.Sampler _device;
        private bool _paused;
        private uint _pausedVar1;
        private int _recordStart;
        private uint _sampleOffset;
        private SampleRate _sampleRate;
        private unsafe int* _vPtr ;
        private float _highPressureOffset;
        private float _highPressureScale;
        private float _lowPressureOffset;
        private float _lowPressureScale;
        private bool _startUp;
        private bool _pressureModuleCheck;
        private bool _pressureModuleConnected;
        private double _bias = double.NaN;
        #endregion

        #region Constructor
        /// <summary>
        /// Standard constructor for Enigma/Panther/SIOS
        /// </summary>
        /// <remarks>
        /// Creates and initializes the EnigmaDevice object.
        /// </remarks>
        public EnigmaDevice()
        {
            Debug = false ;

            ScaleFactor = 1;

            InitializeComponents();

            _highPressureOffset = Settings.Default.HighPressureOffset; _highPressureScale = Settings.Default.HighPressureScale;
            _lowPressureOffset = Settings.Default.LowPressureOffset; _lowPressureScale = Settings.Default.LowPressureScale;

        }
        #endregion

        #region Instance properties
        /// <summary>
        /// Internal unprocessed counts.
        /// </summary>
        public override ushort AnalogInput1 => _device.AnalogInput1 ;
        /// <summary>
        /// Internal unprocessed counts.
        /// </summary>
        public override ushort AnalogInput2 => _device.AnalogInput2 ;
        /// <summary>
        /// Internal unprocessed counts.
        /// </summary>
        public override ushort AnalogInput3 => _device.AnalogInput3 ;
        /// <summary>
        /// Internal unprocessed counts.
        /// </summary>
        public override ushort AnalogInput4 => _device.AnalogInput4 ;
        /// <summary>
        /// Internal unprocessed counts.
        /// </summary>
        public override ushort AnalogInput5 => _device.AnalogInput5 ;
        /// <summary>
        /// Internal unprocessed counts.
        /// </summary>
        public override ushort AnalogInput6 => _device.AnalogInput6 ;
        /// <summary>
        /// Connection names available
        /// </summary>
        public override ArrayList AvailableConnections => _device.AvaliableConnections ;

        /// <summary>
        /// Bandwidth
        /// </summary>
        public override uint Bandwidth { get => _device.Bandwidth; set => _device.Bandwidth = value; }
        /// <summary>
        /// This is a linear calibration of the raw counts. For example, with counts 1200, offset
        /// 1000 and scale 0.01 it gives 2.0.
        /// </summary>
        public override double HighPressureInput { get => (AnalogInput2 - HighPressureOffset) * HighPressureScale; }
        public override double LowPressureInput { get => (AnalogInput1 - LowPressureOffset) * LowPressureScale; }
        public override double PressureInput
        {
            get
            {
                // With no module present, pressure reads 0 instead of scaled noise.
                if (!PressureModuleConnected)
                {
                    return 0;
                }

                // if high pressure is within 2 mbar of zero then it beneath the pressure sensor resolution use the low pressure sensor.

                if (HighPressureInput >= 2 || HighPressureInput <= -2)
                {
                    return HighPressureInput;
                }
                else
                {
                    return LowPressureInput;
                }
            }
        }

        /// <summary>
        /// This assigns through the HighPressureOffset property, which already saves, so settings
        /// are saved twice.
        /// </summary>
        public override void UpdateHighPressureOffset(float offset) { Properties.Settings.Default.HighPressureOffset = HighPressureOffset = offset; Properties.Settings.Default.Save(); }

        public override void UpdateLowPressureOffset(float offset) { Properties.Settings.Default.LowPressureOffset = LowPressureOffset = offset; Properties.Settings.Default.Save(); }

        public override bool PressureModuleConnected
        {
            get
            {
                if (!_pressureModuleCheck && _device.Connected)
                {
                    // This is checked once, on the first read while connected. A raw count of 25 or more counts as
                    // a module being present, and the result is cached until a disconnect clears
                    // the flag.
                    _pressureModuleConnected = AnalogInput1 >= 25;
                    _pressureModuleCheck = true;
                }

                return _pressureModuleConnected;
            }
        }
        /// <summary>
        /// Current bias.
        /// </summary>
        public override double Bias
        {
            get
            {
                if (double.IsNaN(_bias))
                {
                    // The driver gives bias in DAC steps. It is converted to volts and clamped to
                    // the range, then cached until the next set clears the cache with NaN.
                    _bias = _device.Bias * _device.BiasVoltageRange.Step;
                    // Make sure the given value of bias doesn't exceed the allowable range.
                    if (_bias > _device.BiasVoltageRange.Max)
                    {
                        _bias = _device.BiasVoltageRange.Max;
                    }
                    else if (_bias < _device.BiasVoltageRange.Min)
                    {
                        _bias = _device.BiasVoltageRange.Min;
                    }
                }
                return _bias;
            }
            set
            {
                // NaN is ignored, so the device bias is left as it is.
                if (!double.IsNaN(value))
                {
                    // The value is converted from volts to steps and clamped to the step range.
                    // Convert.ToInt16 rounds half to even and throws OverflowException when the
                    // result is outside the short range.
                    double newBias = value / _device.BiasVoltageRange.Step;
                    // Make sure the given value of bias doesn't exceed the allowable range.
                    if (newBias > _device.BiasVoltageRange.Max / _device.BiasVoltageRange.Step)
                    {
                        newBias = _device.BiasVoltageRange.Max / _device.BiasVoltageRange.Step;
                    }
                    else if ((newBias < (_device.BiasVoltageRange.Min / _device.BiasVoltageRange.Step)))
                    {
                        newBias = _device.BiasVoltageRange.Min / _device.BiasVoltageRange.Step;
                    }
                    _device.Bias = Convert.ToInt16(newBias);
                    _bias = double.NaN;
                }
            }
        }
        /// <summary>
        /// A1 coefficient
        /// </summary>
        public override float BiquadCoefficientA1 { get => _device.BiquadCoefficientA1; set => _device.BiquadCoefficientA1 = value; }
        /// <summary>
        /// A2 coefficient
        /// </summary>
        public override float BiquadCoefficientA2 { get => _device.BiquadCoefficientA2; set => _device.BiquadCoefficientA2 = value; }
        /// <summary>
        /// B0 coefficient
        /// </summary>
        public override float BiquadCoefficientB0 { get => _device.BiquadCoefficientB0; set => _device.BiquadCoefficientB0 = value; }
        /// <summary>
        /// B1 coefficient
        /// </summary>
        public override float BiquadCoefficientB1 { get => _device.BiquadCoefficientB1; set => _device.BiquadCoefficientB1 = value; }
        /// <summary>
        /// B2 coefficient
        /// </summary>
        public override float BiquadCoefficientB2 { get => _device.BiquadCoefficientB2; set => _device.BiquadCoefficientB2 = value; }
        /// <summary>
        /// Bootloader version.
        /// </summary>
        public override string BootloaderVersionNumber => _device.BootLoaderVersionString ;
        /// <summary>
        /// Length of time to cache the data before sending
        /// </summary>
        public override uint CacheExpiry { get => _device.CacheExpiry; set => _device.CacheExpiry = value; }
        /// <summary>
        /// Calibration position, or NaN when the device is not connected.
        /// </summary>
        public override float CalibrationPosition
        {
            get
            {
                float cTilt;
                // Reading while disconnected or on a driver error gives NaN and does not throw.
                if (_device.Connected)
                {
                    try
                    {
                        cTilt = _device.CalibrationPosition;
                    }
                    catch (Exception ex)
                    {
                        cTilt = float.NaN;
                    }
                }
                else
                {
                    cTilt = float.NaN;
                }
                return cTilt;
            }
            set
            {
                if (_device.Connected)
                {
                    _device.CalibrationPosition = value;
                }
            }
        }

        public override CalibrationProperties CalibrationSettings
        {
            get
            {
                // The driver's calibration values are copied into the cached object on each read.
                // A set replaces the object, but the next read overwrites these six fields from
                // the driver.
                _calibrationSettings.BiasOffset = _device.BiasOffset ;
                _calibrationSettings.BiasSlope = _device.BiasSlope ;
                _calibrationSettings.HighGainOffset = _device.HighGainOffset ;
                _calibrationSettings.HighGainSlope = _device.HighGainSlope ;
                _calibrationSettings.LowGainOffset = _device.LowGainOffset ;
                _calibrationSettings.LowGainSlope = _device.LowGainSlope ;
                return _calibrationSettings ;
            }
            set => _calibrationSettings = value ;
        }
        /// <summary>
        /// Capacitive transient compensation for removing the effect of charging the membrane.
        /// </summary>
        public override CapacativeTransientCompensation CapacitiveTransientCompensation { get; set; }
        
        /// <summary>
        /// Indicates if the device is connected
        /// </summary>
        public override bool Connected => _device.Connected ;

        /// <summary>
        /// CountDebounceTime
        /// </summary>
        /// <remarks>
        /// Minimum time between pulses counted - pulses that occur within this time will essentially be ignored.
        /// </remarks>
        public override float CountDebounceTime { get => _device.CountDebounceTime; set => _device.CountDebounceTime = value; }
        /// <summary>
        /// CPU Load
        /// </summary>
        public override float CPULoad { get { try { return _device.CPULoad; } catch { return float.NaN; } } }
        /// <summary>
        /// Current Connect Option
        /// </summary>
        public override string CurrentConnection
        {
            get => _device.CurrentConnection ;
            set
            {
                // The connect callback is detached while the connection is switched, so the switch
                // does not fire OnConnectionChange part way through. It is always restored
                // afterwards.
                _device.OnConnectChanged = null;
                try
                {
                    _device.CurrentConnection = value;
                }
                catch (Exception ex)
                {
                    // we shouldn't get here but in the eventuality, we must default to the first candidate
                    _device.CurrentConnection = "0";
                }
                _device.OnConnectChanged = OnConnectionChange;
            }
        }
        /// <summary>
        /// Available current ranges
        /// </summary>
        public override CurrentRange CurrentRanges
        {
            get
            {
                // This is refreshed from the driver on every read, so values set through the
                // setter do not last.
                _currentRanges.HighGainNegativeMinimum = _device.HighCurrentRange.Min;
                _currentRanges.HighGainPositiveMaximum = _device.HighCurrentRange.Max;
                _currentRanges.HighGainStep = _device.HighCurrentRange.Step;
                _currentRanges.LowGainNegativeMinimum = _device.LowCurrentRange.Min;
                _currentRanges.LowGainPositiveMaximum = _device.LowCurrentRange.Max;
                _currentRanges.LowGainStep = _device.LowCurrentRange.Step;
                return _currentRanges;
            }
            set => _currentRanges = value;
        }
        /// <summary>
        /// Scale factor for the raw signal
        /// </summary>
        public override double ScaleFactor { get; set; }

        /// <summary>
        /// Scale factor for the instance.
        /// </summary>
        public override double DataConversion { get => _dataConversion; }
        /// <summary>
        /// Value to indicate the scale for the data conversion in the high gain setting.
        /// </summary>
        public override double Channel1Resistor
        {
            get => _channel1Resistor;
            set
            {
                double tempValue;
                tempValue = value;
                _channel1Resistor = tempValue;
                double scalar;
                // The conversion factor is scaled by 50 over the resistor value. For example, a
                // 100 resistor halves the base conversion. Zero gives Infinity. It only takes
                // effect at once if high gain is the current setting.
                scalar = 50 / tempValue;
                _channel1DataConversion = scalar * _baseDataConversion;
                if (Gain == GainSettings.High)
                {
                    _dataConversion = _channel1DataConversion;
                }
            }
        }
        /// <summary>
        /// The second current range for low gain setting.
        /// </summary>
        public override double Channel2Resistor
        {
            get => _channel2Resistor;
            set
            {
                double tempValue;
                tempValue = value;
                _channel2Resistor = tempValue;
                double scalar;
                // This works the same as Channel1Resistor, but for the low-gain channel. It only
                // takes effect at once when gain is Low.
                scalar = 50 / tempValue;
                _channel2DataConversion = scalar * _baseDataConversion;
                if (Gain == GainSettings.Low)
                {
                    _dataConversion = _channel2DataConversion;
                }
            }
        }
        /// <summary>
        /// Unique Device ID
        /// </summary>
        public override string DeviceID { get => Convert.ToString(_device.DeviceID); }
        /// <summary>
        /// Calculation of the number of data points either missing or can no longer be linked with timing information.
        /// </summary>
        public override uint DroppedData { get; protected set; }
        /// <summary>
        /// Input filtering state of the instance.
        /// </summary>
        public override Sampler.OnOffType FilterEnabled { get => _device.FilterEnabled; set => _device.FilterEnabled = value; }

        public override float FirmwareToneFrequency { get => _device.FirmwareToneFrequency; set => _device.FirmwareToneFrequency = value; }
        /// <summary>
        /// Version of the Firmware on the connected instance.
        /// </summary>
        public override string FirmwareVersionNumber => _device.FirmwareVersionString ;
        /// <summary>
        /// Firmware interrupt rate of the attached USB device.
        /// </summary>
        public override uint FPGAInterruptRate { get { try { return _device.InterruptRate; } catch { return 0; } } }
        /// <summary>
        /// Version of the FPGA on the connected instance.
        /// </summary>
        public override string FPGAVersionNumber => _device.FPGAVersionString ;
        /// <summary>
        /// Current Gain setting of the instance.
        /// </summary>
        public override GainSettings Gain
        {
            get
            {
                try
                {
                    // Any driver failure or unknown gain is reported as Invalid and is not thrown.
                    switch (_device.AmplifierGain)
                    {
                        case Sampler.AmplifierGainType.kHighGain:
                            {
                                return GainSettings.High;
                            }
                        case Sampler.AmplifierGainType.kLowGain:
                            {
                                return GainSettings.Low;
                            }
                        default:
                            {
                                return GainSettings.Invalid;
                            }
                    }
                }
                catch
                {
                    return GainSettings.Invalid;
                }
            }
            set
            {
                // The data conversion is switched with the gain so that new samples are scaled for
                // the channel now in use. Invalid is ignored.
                switch (value)
                {
                    case GainSettings.High:
                        {
                            _device.AmplifierGain = Sampler.AmplifierGainType.kHighGain;
                            _dataConversion = _channel1DataConversion;
                            break;
                        }
                    case GainSettings.Low:
                        {
                            _device.AmplifierGain = Sampler.AmplifierGainType.kLowGain;
                            _dataConversion = _channel2DataConversion;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// Frequency of the test signal on the instance.
        /// </summary>
        public override float HardwareToneFrequency { get => _device.HardwareToneFrequency; set => _device.HardwareToneFrequency = value; }
        /// <summary>
        /// Version of the Hardware on the connected instance.
        /// </summary>
        public override string HardwareVersionNumber => _device.HardwareVersionString ;
        /// <summary>
        /// Voltage at the power socket.
        /// </summary>
        public override ushort InputVoltageMonitor => _device.InputVoltageMonitor ;
        /// <summary>
        /// Boolean indicator as to whether we have reached the lower position limit.
        /// </summary>
        public override bool LowerPositionLimitReached => _device.LowerPositionLimitReached ;

        /// <summary>
        /// Maximum bias setting available.
        /// </summary>
        public override double MaxBiasRange => _device.BiasVoltageRange.Max / _device.BiasVoltageRange.Step;
        /// <summary>
        /// Minimum bias setting available.
        /// </summary>
        public override double MinBiasRange => _device.BiasVoltageRange.Min / _device.BiasVoltageRange.Step;
        /// <summary>
        /// Version of the instances Interface.
        /// </summary>
        public override string OIVersionNumber => _device.OpenInterfaceVersionString ;
        /// <summary>
        /// Position of the stage
        /// </summary>
        public override float Position
        {
            get
            {
                // The result is cached in _deltaX, which OnData stamps onto each record. NaN here
                // also marks records as positionless.
                if (_device.Connected)
                {
                    try
                    {
                        _deltaX = _device.Position;
                    }
                    catch (Exception ex)
                    {
                        _deltaX = float.NaN;
                    }
                }
                else
                {
                    _deltaX = float.NaN;
                }
                return _deltaX;
            }
        }
        /// <summary>
        /// Boolean indicator of the position being calibrated.
        /// </summary>
        public override bool PositionCalibrated => _device.PositionCalibrated ;
        /// <summary>
        /// Variable to keep a track of incoming data
        /// </summary>
        public override uint ReceivedData { get; protected set; }
        /// <summary>
        /// Number of bytes recieved by the instance.
        /// </summary>
        public override uint RecievedBytes { get { try { return _device.ReceivedBytes; } catch { return 0; } } }
        /// <summary>
        /// The column of data in the file to use for replay purposes.
        /// </summary>
        /// <remarks>
        /// Column 0 is time and signal is 1
        /// </remarks>
        public override int ReplayCsvColumn { get => _device.ReplayCsvColumn; set => _device.ReplayCsvColumn = value; }
        public override Sampler.ReplayContentType ReplayCsvContent { get => _device.ReplayContent; set => _device.ReplayContent = value; }
        /// <summary>
        /// Enable/Disable replay mode - In replay mode the device is essentially dummy, the device driver uploads a copy of the sample file to the OI which sends it back to the host as if it were measured.
        /// </summary>
        /// <remarks>
        /// This property control replay of a previously recorded sample
        /// </remarks>
        public override bool ReplayEnabled { get => _device.ReplayEnabled; set => _device.ReplayEnabled = value; }
        /// <summary>
        /// A null value is ignored, so the current replay file is kept.
        /// </summary>
        public override string ReplayFile { get => _device.ReplayFile; set { if (value != null) { _device.ReplayFile = value; } } }
        /// <summary>
        /// Replay a sample continuously - When the replay hits the end of the file it just starts again.
        /// </summary>
        public override bool ReplayLoop { get => _device.ReplayLoop; set => _device.ReplayLoop = value; }

        public override int ReplayPosition { get => _device.ReplayPosition; set => _device.ReplayPosition = value; }
        /// <summary>
        /// Rate at which the file is replayed as an integer multiple.
        /// </summary>
        public override int ReplayRate { get => _device.ReplayRate; set => _device.ReplayRate = value; }
        /// <summary>
        /// Total size of the replay file.
        /// </summary>
        public override int ReplaySize => _device.ReplaySize ;
        /// <summary>
        /// Name of the variable to look at for replay.
        /// </summary>
        public override string ReplayVariableName { get => _device.ReplayVariableName; set => _device.ReplayVariableName = value; }
        /// <summary>
        /// Version of the Safe Image on the connected instance.
        /// </summary>
        public override string SafeImageVersionNumber => _device.SafeImageVersionString ;
        /// <summary>
        /// Sample rate of the Enigma/Panther/SIOS device
        /// </summary>
        /// <remarks>
        /// The rate in Hertz at which samples are acquired by the device.
        /// </remarks>
        public override SampleRate SampleRate { get { return _sampleRate; } set { } }
        /// <summary>
        /// Set to true if sampling is on
        /// </summary>
        public override bool Sampling => _device.Sampling == EnigmaNET.Sampler.OnOffType.kOn ;
        /// <summary>
        /// Time of Enigma/Panther/SIOS command update.
        /// </summary>
        public override float SystemTime { get { try { return _device.SystemTime; } catch { return float.NaN; } } }
        /// <summary>
        /// Internal unprocessed counts.
        /// </summary>
        public override ushort TemperatureSensor => _device.TemperatureSensor ;
        /// <summary>
        /// Test mode for replay to the device driver.
        /// </summary>
        /// <remarks>
        /// In test mode the device is essentially dummy, the device driver sends data back to the host as if it were measured.
        /// </remarks>
        public override Sampler.TestModeType TestMode { get => _device.TestMode; set => _device.TestMode = value; }

        /// <summary>
        /// Number of bytes transmitted by the instance.
        /// </summary>
        public override uint TransmittedBytes { get { try { return _device.TransmittedBytes; } catch { return 0; } } }
        /// <summary>
        /// Boolean indicator as to whether we have reached the upper position limit.
        /// </summary>
        public override bool UpperPositionLimitReached { get => _device.UpperPositionLimitReached; }
        protected uint Sample { get; set; }
        private bool Debug { get; set; }


        #endregion

        #region Startup methods
        /// <summary>
        /// Runs a communication speed test.
        /// </summary>
        public override bool CommsSpeedTest() { return _device.USBSpeedTest(); }
        /// <summary>
        /// Instructs the instance to connect.
        /// </summary>
        public override void Connect() { if (!_device.Connected) _device.Connect(); }
        /// <summary>
        /// Gets size of any gaps in records
        /// </summary>
        public override int GetDroppedPackets() { return _device.GetDroppedPackets(); }
        /// <summary>
        /// Instructs the instance to collect the status report data.
        /// </summary>
        public override bool GetStatus() { return _device.GetStatus(); }
        /// <summary>
        /// Gets the progress of an image upload.
        /// </summary>
        public override int GetUploadProgress() { return _device.GetUploadProgress(); }
        /// <summary>
        /// Commands the stage to move to the given position.
        /// </summary>
        public override bool MoveToPosition(double position) { return _device.MoveToPosition(position); }
        /// <summary>
        /// Pause the instance instance.
        /// </summary>
        public override void PauseRecording() { if (!_paused) { _paused = true; _pausedVar1 = Sample - _sampleOffset; } }
        /// <summary>
        /// Performs a calibration routine of the instance.
        /// </summary>
        public override bool PerformCalibration() { return _device.PerformCalibration(); }
        /// <summary>
        /// Checks for an active connection between the instance and the host PC.
        /// </summary>
        public override bool Ping() { return _device.Ping(); }
        /// <summary>
        /// Resets the instance.
        /// </summary>
        public override void Reset() { _device.Reset(); }
        /// <summary>
        /// Restarts replay from the start of the file
        /// </summary>
        public override void RestartReplay() { ClearRawBuffer(); _device.RestartReplay(); }
        /// <summary>
        /// Sets the position of the stage to the specified value.
        /// </summary>
        public override bool SetCurrentPositionTo(double position) { return _device.SetCurrentPositionTo(position); }
        /// <summary>
        /// Sets the current position of the stage to zero.
        /// </summary>
        public override bool SetZeroPosition() { return _device.SetZeroPosition(); }
        /// <summary>
        /// Start the instance instance.
        /// </summary>
        public override void StartRecording()
        {
            if (_paused)
            {
                // This resumes from a pause. The offset is moved forward by the samples that
                // arrived while paused, so the record index carries on from where PauseRecording
                // left it.
                _sampleOffset = Sample - _pausedVar1;
                _paused = false;
            }
            else
            {
                // On a fresh start, indices count from the current driver sample.
                _sampleOffset = Sample;
            }
        }
        /// <summary>
        /// Start sampling from the device/replay device instance.
        /// </summary>
        public override bool StartSampling()
        {
            try
            {
                ClearRawBuffer();
                _device.StartSampling();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Stop the instance instance.
        /// </summary>
        public override void StopRecording() { }
        /// <summary>
        /// Stop sampling from the device/replay device instance.
        /// </summary>
        public override bool StopSampling()
        {
            try
            {
                _device.StopSampling();
                return true;
            }
            catch
            {
                return false;
            }
        }
        /// <summary>
        /// Initiates upload of firmware to the instance.
        /// </summary>
        public override bool UploadImage(string filename, bool blocking) { return _device.UploadImage(filename, blocking); }
        #endregion

        #region Helper functions
        private void ClearRawBuffer()
        {
            // The dropped-data count starts again from zero with each new sample stream or replay
            // restart.
            ReceivedData = 0;
            DroppedData = 0;
        }

        private void GetDeviceSettings()
        {
            // The rate is fixed at 50 kHz, which matches the 0.00002 s step in OnData. The
            // SampleRate setter is empty, so callers cannot change this.
            SampleRate.Value = 50000;
            if (_device.Connected)
            {
                if (Gain == GainSettings.High)
                {
                    _dataConversion = _channel1DataConversion;
                }
                else
                {
                    _dataConversion = _channel2DataConversion;
                }
            }
        }

        private void InitializeComponents()
        {
            
            try
            {
                // Create the instance of the enigma device driver.
                _device = new EnigmaNET.Sampler(false);
            }
            catch
            {
                // The driver's own exception is replaced, so its details are lost.
                throw (new Exception("System has failed to load"));
            }

            _sampleRate = new SampleRate();
            _currentRanges = new CurrentRange();
            _calibrationSettings = new CalibrationProperties();

            // -1 marks a position that has not been read yet, until the driver reports one.
            _deltaX = -1;

            // Handlers are attached before the connection check, so a connect event that fires
            // later still reaches OnConnectionChange.
            SetDeviceEventHandlers();

            if (_device.Connected)
            {
                GetDeviceSettings();
            }

            // TransientCompensation
            CapacitiveTransientCompensation = new CapacativeTransientCompensation();
        }

        private void OnConnect()
        {
            // get the device settings available
            GetDeviceSettings();

            // inform the GUI of the connection, and settings
            SendDeviceConnectMessage();
        }

        private unsafe void OnConnectionChange()
        {
            if (_device.Connected)
            {
                // The data callback is reattached on every connect.
                _device.OnNewData = OnData;
                OnConnect();
            }
            else
            {
                OnDisconnect();
            }
        }

        /// <summary>
        /// Driver callback for one block of raw samples, where sample is the running index of the
        /// first sample and begin..end is a half-open range of ints. Each value becomes one record,
        /// and the whole block goes out in a single SendData call. An empty range still sends an
        /// empty array.
        /// </summary>
        private unsafe void OnData(int sample, int* begin, int* end)
        {
            bool droppedDataTest;
            droppedDataTest = false;
            // A gap shows as the driver's sample index running ahead of the local count.
            // DroppedData only grows, so it holds the largest gap seen since the last
            // ClearRawBuffer. For example, with ReceivedData 1000 and sample 1010 it becomes 10.
            if (sample - ReceivedData > DroppedData)
            {
                DroppedData = (uint)(sample - (int)ReceivedData);
                // DroppedData is unsigned, so this test is never true. A negative difference would
                // wrap to a large value in the cast above instead.
                if (DroppedData < 0)
                {
                    DroppedData = 0;
                }
                droppedDataTest = true;
            }
            PacketState dataStatus;
            dataStatus = PacketState.Start;
            Sample = (uint)sample;
            uint bigT;
            // bigT is the index relative to the last StartRecording. It is incremented before each
            // record, so the first sample of a block gets offset + 1.
            bigT = (Sample - _sampleOffset);
            // dataBlock can have a length without sample distribution
            List<EnigmaDataRecord> dataBlock;
            dataBlock = new List<EnigmaDataRecord>();
            _vPtr = begin;
            while (_vPtr < end)
            {
                ++ReceivedData;
                ++bigT;
                // The last pointer in the block is marked Finish. A block of one value is marked
                // Finish, not Start.
                if (_vPtr == end - 1)
                {
                    dataStatus = PacketState.End;
                }
                EnigmaDataRecord dataPoint = new EnigmaDataRecord()
                { EdrBias = Bias,
                    EdrDeltaX = _deltaX,
                    EdrIndex = (int)bigT,
                    EdrPressure = PressureInput,
                    EdrSignal = (double)*_vPtr * _dataConversion * ScaleFactor,
                    EdrTime = bigT * 0.00002, 
                    EdrStartOfDataBlock = (dataStatus == PacketState.Start)
                };


                dataBlock.Add(dataPoint) ;
                // After the first record, the state moves from Start to Data, so only one record
                // per block has EdrStartOfDataBlock set.
                if (_vPtr == begin)
                {
                    dataStatus = PacketState.Middle;
                }
                _vPtr++;
            }
            SendData(dataBlock.ToArray());            
        }

        private void OnDisconnect()
        {
            // The flag is reset so the pressure module is detected again on the next connection.
            GetDeviceSettings();

            SendDeviceDisconnectMessage();
            ClearOnStreamData();
            _pressureModuleCheck = false;
        }

        private void OnError(int objID, int errorNum, int shortErrorParam, int longErrorParam, string errorMssg)
        {
            SendDeviceErrorMessage(objID, errorNum, shortErrorParam, longErrorParam, errorMssg);
        }

        private void OnPosition(float position)
        {
            _deltaX = position;
            SendPositionReport(position);
        }

        private void OnPositionLimit(ushort uLimits)
        {
            SendPositionLimitReached(uLimits);
        }

        private unsafe void SetDeviceEventHandlers()
        {
            // Callback for new device data
            _device.OnNewData = OnData;
            // Callback for position report
            _device.OnNewPosition = OnPosition;
            // Callback for position limit reached
            _device.OnPositionLimitReached = OnPositionLimit;
            // Callback for connect changed
            _device.OnConnectChanged = OnConnectionChange;
            // Callback for device error
            _device.OnDeviceError = OnError;

        }

        /// <summary>
        /// Each set writes to the user settings at once, and the constructor reloads these values.
        /// </summary>
        public override float HighPressureOffset { get => _highPressureOffset; set { _highPressureOffset = value; Properties.Settings.Default.HighPressureOffset = value; Properties.Settings.Default.Save(); } }
        public override float HighPressureScale { get => _highPressureScale; set { _highPressureScale = value; Properties.Settings.Default.HighPressureScale = value; Properties.Settings.Default.Save(); } }
        public override float LowPressureOffset { get => _lowPressureOffset; set { _lowPressureOffset = value; Properties.Settings.Default.LowPressureOffset = value; Properties.Settings.Default.Save(); } }
        public override float LowPressureScale { get => _lowPressureScale; set { _lowPressureScale = value; Properties.Settings.Default.LowPressureScale = value; Properties.Settings.Default.Save(); } }

        #endregion
    }
}
