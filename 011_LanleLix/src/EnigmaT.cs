/*
 * Adapts a Sampler device object to the abstract EnigmaDeviceBase contract. Most properties pass
 * straight through to the Sampler, while bias, gain, pressure and connection state add caching,
 * clamping, timeouts or persisted settings. The constructor builds the Sampler and registers its
 * position, limit, connection and error callbacks. A connection change then starts a one-second
 * ping timer and loads settings, and a disconnect stops the timer and resets cached state.
 * StartSampling attaches OnData, which turns each raw block of integers into EnigmaDataRecord
 * values and raises them as one array; the recording methods only shift the offset used to number
 * those records.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using EnigmaNET;
using SyvoVik;
using LanleLix.Properties;
using Timer = System.Timers.Timer;

namespace LanleLix
{
    public class EnigmaT : EnigmaDeviceBase
    {
        /// <summary>
        /// Created on each connect and disposed on disconnect; its Elapsed handler pings the device
        /// every second.
        /// </summary>
        private Timer _heartbeat;

        private CalibrationProperties _calibrationSettings;

        private CurrentRange _currentRanges;

        /// <summary>
        /// Last known probe position: -1 until a position is read, overwritten by position
        /// callbacks, and NaN after a disconnect or a failed read. It is copied into every data
        /// record.
        /// </summary>
        private float _deltaX;

        private Sampler _device;

        /// <summary>
        /// Pause state for record numbering: _pausedVar1 holds how many records had been counted
        /// when PauseRecording ran, so StartRecording can resume numbering from there.
        /// </summary>
        private bool _paused;
        private uint _pausedVar1;
        private int _recordStart;

        /// <summary>
        /// Sample number subtracted from each incoming sample count, so record indices are relative
        /// to the last StartRecording.
        /// </summary>
        private uint _sampleOffset;

        private SampleRate _sampleRate;

        /// <summary>
        /// Cursor into the current raw block, advanced one value at a time by OnData.
        /// </summary>
        private unsafe int* _vPtr;

        /// <summary>
        /// NaN marks the cached bias as stale, so the next Bias read fetches it from the device.
        /// </summary>
        private double _bias = double.NaN;
        private float _highPressureOffset;
        private float _highPressureScale;
        private float _lowPressureOffset;
        private float _lowPressureScale;
        private bool _startUp;
        private bool _pressureModuleCheck;
        private bool _pressureModuleConnected;
        /// <summary>
        /// Invalid marks the cached gain as unknown, so the Gain getter asks the device.
        /// </summary>
        private GainSettings _currentGain = GainSettings.Invalid;

        public EnigmaT()
        {
            Debug = false;
            // A factor of 1 leaves the signal as produced by the conversion factor until a caller
            // changes it.
            ScaleFactor = 1;
            // Builds the Sampler and wires its callbacks; if the Sampler cannot be created this
            // throws, and the pressure settings below are never loaded.
            InitializeComponents();
            // Pressure calibration is restored from the application settings that the pressure
            // property setters write.
            _highPressureOffset = Settings.Default.HighPressureOffset;
            _highPressureScale = Settings.Default.HighPressureScale;
            _lowPressureOffset = Settings.Default.LowPressureOffset;
            _lowPressureScale = Settings.Default.LowPressureScale;
        }

        ///<summary>Returns the value present on Analog In 1</summary> <value>ushort</value>
        public override ushort AnalogInput1 => _device.AnalogInput1;

        ///<summary>Returns the value present on Analog In 2</summary> <value>ushort</value>
        public override ushort AnalogInput2 => _device.AnalogInput2;

        ///<summary>Returns the value present on Analog In 3</summary> <value>ushort</value>
        public override ushort AnalogInput3 => _device.AnalogInput3;

        ///<summary>Returns the value present on Analog In 4</summary> <value>ushort</value>
        public override ushort AnalogInput4 => _device.AnalogInput4;

        ///<summary>Returns the value present on Analog In 5</summary> <value>ushort</value>
        public override ushort AnalogInput5 => _device.AnalogInput5;

        ///<summary>Returns the value present on Analog In 6</summary> <value>ushort</value>
        public override ushort AnalogInput6 => _device.AnalogInput6;

        ///<summary>Gets the available connections</summary><value>ArrayList</value>
        public override ArrayList AvailableConnections => _device.AvaliableConnections;

        ///<summary>Returns the device bandiwidth</summary><value>uint</value>
        public override uint Bandwidth
        {
            get => _device.Bandwidth;
            set => _device.Bandwidth = value;
        }

        /// <summary>
        /// Example: AnalogInput2 of 130 with offset 100 and scale 0.1 gives 3.0.
        /// </summary>
        public override double HighPressureInput => (AnalogInput2 - HighPressureOffset) * HighPressureScale;

        public override double LowPressureInput => (AnalogInput1 - LowPressureOffset) * LowPressureScale;

        public override double PressureInput
        {
            get
            {
                // Without the module the analog inputs carry no pressure, so 0 is reported.
                if (!PressureModuleConnected) return 0;

                // The high-range reading wins whenever its magnitude is at least 2; otherwise the
                // low-range reading is used. With offset 100 and scale 0.1, an AnalogInput2 of 130
                // gives 3.0 and is returned, while 110 gives 1.0 and LowPressureInput is returned
                // instead. Each read samples the analog inputs again.
                return HighPressureInput >= 2 || HighPressureInput <= -2 ? HighPressureInput : LowPressureInput;
            }
        }

        public override void UpdateHighPressureOffset(float offset)
        {
            // The HighPressureOffset setter already stores and saves the value. The outer
            // assignment writes the same value to the settings again before the second save.
            Settings.Default.HighPressureOffset = HighPressureOffset = offset;
            Settings.Default.Save();
        }

        public override void UpdateLowPressureOffset(float offset)
        {
            // As above, the LowPressureOffset setter has already stored and saved the value before
            // this assignment and save repeat it.
            Settings.Default.LowPressureOffset = LowPressureOffset = offset;
            Settings.Default.Save();
        }

        public override bool PressureModuleConnected
        {
            get
            {
                if (_pressureModuleCheck == false && _device.Connected)
                {
                    // Detection runs only once while connected and is cached until OnDisconnect clears
                    // _pressureModuleCheck. The module counts as present when Analog In 1 reads 25
                    // or more.
                    _pressureModuleConnected = AnalogInput1 >= 25;
                    _pressureModuleCheck = true;
                }

                return _pressureModuleConnected;
            }
        }

        ///<summary>Sets and gets the device bias voltage</summary><value>double</value>
        public override double Bias
        {
            get
            {
                // The cache is filled from the device's raw bias count times the range step, then
                // clamped to the range limits. Example: raw 500 with step 0.001 gives 0.5, cut to
                // 0.4 if Max is 0.4.
                if (double.IsNaN(_bias))
                {
                    _bias = _device.Bias*_device.BiasVoltageRange.Step;

                    if (_bias > _device.BiasVoltageRange.Max)
                        _bias = _device.BiasVoltageRange.Max;
                    else if (_bias < _device.BiasVoltageRange.Min) _bias = _device.BiasVoltageRange.Min;
                }

                return _bias;
            }

            set
            {
                // NaN is ignored, so assigning it leaves the device bias untouched.
                if (double.IsNaN(value) == false)
                {
                    // Converts volts to device steps and clamps in step units; Convert.ToInt16
                    // then rounds to the nearest integer, with halves going to the even value.
                    // Example: 0.25 with step 0.001 gives 250, and 0.9 with Max 0.4 gives 400.
                    var tb = value/_device.BiasVoltageRange.Step;

                    if (tb > _device.BiasVoltageRange.Max/_device.BiasVoltageRange.Step)
                        tb = _device.BiasVoltageRange.Max/_device.BiasVoltageRange.Step;
                    else if (tb < _device.BiasVoltageRange.Min/_device.BiasVoltageRange.Step)
                        tb = _device.BiasVoltageRange.Min/_device.BiasVoltageRange.Step;

                    _device.Bias = Convert.ToInt16(tb);
                    // Clearing the cache makes the next read report the value the device actually
                    // holds after rounding and clamping.
                    _bias = double.NaN;
                }
            }
        }

        public override float BiquadCoefficientA1
        {
            get => _device.BiquadCoefficientA1;
            set => _device.BiquadCoefficientA1 = value;
        }

        public override float BiquadCoefficientA2
        {
            get => _device.BiquadCoefficientA2;
            set => _device.BiquadCoefficientA2 = value;
        }

        public override float BiquadCoefficientB0
        {
            get => _device.BiquadCoefficientB0;
            set => _device.BiquadCoefficientB0 = value;
        }

        public override float BiquadCoefficientB1
        {
            get => _device.BiquadCoefficientB1;
            set => _device.BiquadCoefficientB1 = value;
        }

        public override float BiquadCoefficientB2
        {
            get => _device.BiquadCoefficientB2;
            set => _device.BiquadCoefficientB2 = value;
        }

        ///<summary>Returns the bootloader version number of the device</summary><value>string</value>
        public override string BootloaderVersionNumber => _device.BootLoaderVersionString;

        ///<summary>Sets and gets the cache expiration time for the device data cache</summary>
        public override uint CacheExpiry
        {
            get => _device.CacheExpiry;
            set => _device.CacheExpiry = value;
        }

        ///<summary>Sets and gets the calibration position. This is specified as the distance from the end of the probe tip, in metres</summary><value>float</value>
        public override float CalibrationPosition
        {
            get
            {
                // Calibration position is read or written only while connected. Reads that fail or
                // happen while disconnected return NaN, and writes while disconnected are dropped.
                if (_device.Connected)
                {
                    try
                    {
                        return _device.CalibrationPosition;
                    }
                    catch
                    {
                        return float.NaN;
                    }
                }
                else
                    return float.NaN;
            }

            set
            {
                if (_device.Connected)
                    _device.CalibrationPosition = value;
            }
        }

        ///<summary>Sets and gets the device calibration coefficients</summary>
        public override CalibrationProperties CalibrationSettings
        {
            get
            {
                // Each read refreshes these six coefficients from the device into the stored
                // object. Values assigned through the setter are therefore overwritten by the
                // device values on the next read.
                _calibrationSettings.BiasOffset = _device.BiasOffset;
                _calibrationSettings.BiasSlope = _device.BiasSlope;
                _calibrationSettings.HighGainOffset = _device.HighGainOffset;
                _calibrationSettings.HighGainSlope = _device.HighGainSlope;
                _calibrationSettings.LowGainOffset = _device.LowGainOffset;
                _calibrationSettings.LowGainSlope = _device.LowGainSlope;

                return _calibrationSettings;
            }

            set => _calibrationSettings = value;
        }

        public override CapacativeTransientCompensation CapacitiveTransientCompensation { get; set; }

        ///<summary>Returns the connection status of the device</summary><value>bool</value>
        public override bool Connected
        {
            get
            {
                var res = false;
                // The device query runs on a worker task with a 500 ms limit. If it does not
                // finish in time, the property reports false while the query keeps running in the
                // background.
                var getConnectedTask = Task.Run(() => { return GetConnected(); });
                if (getConnectedTask.Wait(TimeSpan.FromMilliseconds(500)))
                    res = getConnectedTask.Result;
                return res;
            }
        }

        private bool GetConnected()
        {
            return _device.Connected;
        }

        ///<summary>Sets and gets the device count debounce time</summary><value>float</value>
        public override float CountDebounceTime
        {
            get => _device.CountDebounceTime;
            set => _device.CountDebounceTime = value;
        }

        ///<summary>Returns the device CPU load</summary><value>float</value>
        public override float CPULoad
        {
            get
            {
                try
                {
                    return _device.CPULoad;
                }
                catch
                {
                    return float.NaN;
                }
            }
        }

        ///<summary>Sets and gets the current device connection</summary><value>string</value>
        public override string CurrentConnection
        {
            get => _device.CurrentConnection;
            set
            {
                // The connection-change callback is detached while switching, so the Sampler has
                // no handler to call during the switch. It is reattached afterwards even when the
                // first assignment fails.
                _device.OnConnectChanged = null;

                try
                {
                    _device.CurrentConnection = value;
                }
                catch
                {
                    // A failed switch falls back to the connection named "0".
                    _device.CurrentConnection = "0";
                }

                _device.OnConnectChanged = OnConnectionChange;
            }
        }

        ///<summary>Sets and gets the device current ranges</summary><value>Range</value>
        public override CurrentRange CurrentRanges
        {
            get
            {
                // As with CalibrationSettings, every read overwrites the stored ranges with the
                // device's current high and low gain ranges.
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

        public override double ScaleFactor { get; set; }


        public override double DataConversion => _dataConversion;

        public override double Channel1Resistor
        {
            get => _channel1Resistor;
            set
            {
                var res = value;
                _channel1Resistor = res;

                // The factor is 50 divided by the resistor, times the base factor; a resistor of
                // 100 gives 0.5 times the base, and 0 gives an infinite factor. Channel 1 serves
                // high gain, so the active factor is replaced only when high gain is current.
                // Reading Gain here may query the device if the gain is not yet cached.
                var dac = 50.0 / res;

                _channel1DataConversion = dac * _baseDataConversion;

                if (Gain == GainSettings.High) _dataConversion = _channel1DataConversion;
            }
        }

        public override double Channel2Resistor
        {
            get => _channel2Resistor;
            set
            {
                var res = value;
                _channel2Resistor = res;

                var dac = 50.0 / res;

                _channel2DataConversion = dac * _baseDataConversion;

                // Channel 2 serves low gain, so the active factor changes only when low gain is
                // current.
                if (Gain == GainSettings.Low) _dataConversion = _channel2DataConversion;
            }
        }

        ///<summary>Returns the device id number</summary><value>string</value>
        public override string DeviceID => Convert.ToString(_device.DeviceID);

        ///<summary>Sets and gets the dropped data</summary>
        public override uint DroppedData { get; protected set; }

        ///<summary>Sets and gets the device filter state</summary>
        public override Sampler.OnOffType FilterEnabled
        {
            get => _device.FilterEnabled;
            set => _device.FilterEnabled = value;
        }

        ///<summary>Sets and gets the device firmware tone frequency</summary>
        public override float FirmwareToneFrequency
        {
            get => _device.FirmwareToneFrequency;
            set => _device.FirmwareToneFrequency = value;
        }

        ///<summary>Returns the device firmware version number</summary>
        public override string FirmwareVersionNumber => _device.FirmwareVersionString;

        ///<summary>Returns the device FPGA interrupt rate</summary>
        public override uint FPGAInterruptRate
        {
            get
            {
                try
                {
                    return _device.InterruptRate;
                }
                catch
                {
                    return 0;
                }
            }
        }

        ///<summary>Returns the device FPGA version number</summary>
        public override string FPGAVersionNumber => _device.FPGAVersionString;

        ///<summary>Sets and gets the device current gain range</summary>
        public override GainSettings Gain
        {
            get
            {
                // Returns the cached gain if there is one; otherwise it asks the device and caches
                // the answer. A failed query returns Invalid without caching, so the next read
                // asks again.
                if (_currentGain != GainSettings.Invalid) return _currentGain;
                try
                {
                    _currentGain = GetGain();
                    return _currentGain;
                }
                catch
                {
                    return GainSettings.Invalid;
                }
            }

            set
            {
                // Low gain selects the channel 2 factor and high gain the channel 1 factor,
                // matching the resistor setters. Any other value changes neither the device nor
                // the factor but is still cached, so assigning Invalid forces the next read to
                // query the device.
                switch (value)
                {
                    case GainSettings.Low:
                        _device.AmplifierGain = Sampler.AmplifierGainType.kLowGain;
                        _dataConversion = _channel2DataConversion;
                        break;
                    case GainSettings.High:
                        _device.AmplifierGain = Sampler.AmplifierGainType.kHighGain;
                        _dataConversion = _channel1DataConversion;
                        break;
                }

                _currentGain = value;
            }
        }

        private GainSettings GetGain()
        {
            // Maps the Sampler's gain type onto GainSettings; any other gain type yields Invalid.
            switch (_device.AmplifierGain)
            {
                case Sampler.AmplifierGainType.kLowGain:
                    return GainSettings.Low;
                case Sampler.AmplifierGainType.kHighGain:
                    return GainSettings.High;
            }

            return GainSettings.Invalid;
        }

        ///<summary>Sets and gets the device reference tone frequency</summary><value>float</value>
        public override float HardwareToneFrequency
        {
            get => _device.HardwareToneFrequency;
            set => _device.HardwareToneFrequency = value;
        }

        ///<summary>Returns the device hardware version number</summary><value>string</value>
        public override string HardwareVersionNumber => _device.HardwareVersionString;

        public override ushort InputVoltageMonitor => _device.InputVoltageMonitor;

        public override bool LowerPositionLimitReached => _device.LowerPositionLimitReached;

        ///<summary>Returns the maximum bias range</summary>
        public override double MaxBiasRange => _device.BiasVoltageRange.Max/_device.BiasVoltageRange.Step;

        ///<summary>Returns the minimum bias range</summary> 
        public override double MinBiasRange => _device.BiasVoltageRange.Min/_device.BiasVoltageRange.Step;

        ///<summary>Returns the device OI version number</summary><value>string</value>
        public override string OIVersionNumber => _device.OpenInterfaceVersionString;

        /// <summary>
        /// Reports the cached position rather than querying the device; see _deltaX.
        /// </summary>
        public override float Position => _deltaX;

        public override bool PositionCalibrated => _device.PositionCalibrated;

        ///<summary>Sets and gets the received data</summary>
        public override uint ReceivedData { get; protected set; }

        ///<summary>Returns the device received bytes</summary><value>uint</value>
        public override uint RecievedBytes
        {
            get
            {
                try
                {
                    return _device.ReceivedBytes;
                }
                catch
                {
                    return 0;
                }
            }
        }

        ///<summary>Sets and gets the csv column to be used in replay</summary> <value>int</value>
        public override int ReplayCsvColumn
        {
            get => _device.ReplayCsvColumn;
            set => _device.ReplayCsvColumn = value;
        }

        ///<summary>Sets and gets the replay content</summary>
        public override Sampler.ReplayContentType ReplayCsvContent
        {
            get => _device.ReplayContent;
            set => _device.ReplayContent = value;
        }

        ///<summary>Sets and gets the check for device replay enablement</summary><value>bool</value>
        public override bool ReplayEnabled
        {
            get => _device.ReplayEnabled;
            set => _device.ReplayEnabled = value;
        }

        ///<summary>Sets ad gets teh device replay file</summary> <value>string</value>
        public override string ReplayFile
        {
            get => _device.ReplayFile;

            set
            {
                if (value != null)
                    _device.ReplayFile = value;
            }
        }

        ///<summary>Sets and gets the device replay loop status</summary><value>bool</value>
        public override bool ReplayLoop
        {
            get => _device.ReplayLoop;
            set => _device.ReplayLoop = value;
        }

        ///<summary>Sets and gets the current position in the replay queue</summary><value>int</value>
        public override int ReplayPosition
        {
            get => _device.ReplayPosition;
            set => _device.ReplayPosition = value;
        }

        ///<summary>Sets and gets the device replay data rate</summary><value>int</value>
        public override int ReplayRate
        {
            get => _device.ReplayRate;
            set => _device.ReplayRate = value;
        }

        ///<summary>Returns the device replay file size</summary><value>int</value>
        public override int ReplaySize => _device.ReplaySize;

        ///<summary>Sets and gets the device replay varible name</summary><value>string</value>
        public override string ReplayVariableName
        {
            get => _device.ReplayVariableName;
            set => _device.ReplayVariableName = value;
        }

        ///<summary>Returns the device image version number</summary><value>string</value>
        public override string SafeImageVersionNumber => _device.SafeImageVersionString;

        ///<summary>Gets the device sample rate</summary><value>SampleRate</value>
        public override SampleRate SampleRate
        {
            // Returns the object whose Value GetDeviceSettings sets to 50000.
            get => _sampleRate;

            set { }
        }

        ///<summary>Returns whether the device is currently sampling</summary>
        public override bool Sampling => _device.Sampling == Sampler.OnOffType.kOn;

        ///<summary>Returns the system time</summary>
        public override float SystemTime
        {
            get
            {
                try
                {
                    return _device.SystemTime;
                }
                catch
                {
                    return float.NaN;
                }
            }
        }

        public override ushort TemperatureSensor => _device.TemperatureSensor;

        public override Sampler.TestModeType TestMode
        {
            get => _device.TestMode;
            set => _device.TestMode = value;
        }

        ///<summary>Returns the device transmitted bytes</summary>
        public override uint TransmittedBytes
        {
            get
            {
                try
                {
                    return _device.TransmittedBytes;
                }
                catch
                {
                    return 0;
                }
            }
        }

        public override bool UpperPositionLimitReached => _device.UpperPositionLimitReached;

        /// <summary>
        /// Sample count of the most recent data block; OnData sets it, and the recording methods
        /// derive offsets from it.
        /// </summary>
        protected uint Sample { get; set; }

        private bool Debug { get; set; }

        ///<summary>Runs a device comunications speed test</summary>
        public override bool CommsSpeedTest()
        {
            return _device.USBSpeedTest();
        }

        ///<summary>Initializes the device</summary>
        public override void Connect()
        {
            if (!_device.Connected)
                _device.Connect();
        }

        ///<summary>Returns the total number of dropped packets</summary><value>int</value>
        public override int GetDroppedPackets()
        {
            return _device.GetDroppedPackets();
        }

        ///<summary>Requests and returns the current status of the device</summary>
        public override bool GetStatus()
        {
            return _device.GetStatus();
        }

        public override int GetUploadProgress()
        {
            return _device.GetUploadProgress();
        }

        ///<summary>Moves the piston to the specifed position</summary>
        public override bool MoveToPosition(double position)
        {
            return _device.MoveToPosition(position);
        }
        
        ///<summary>Pause current recording</summary>
        public override void PauseRecording()
        {
            // A second pause before a restart keeps the first pause point. Example: a recording
            // started at sample 1000 and paused at 1500 stores 500 records counted.
            if (!_paused)
            {
                _paused = true;
                _pausedVar1 = Sample - _sampleOffset;
            }
        }

        ///<summary>Inits the device calibration procedure</summary>
        public override bool PerformCalibration()
        {
            return _device.PerformCalibration();
        }

        ///<summary>Sends a heartbeat to the device</summary>
        public override bool Ping()
        {
            bool res = false;
            var cts = new CancellationTokenSource();
            try
            {
                var token = cts.Token;
                // The ping runs on a worker task and waits at most 500 ms, returning false on
                // timeout. The token stops the task only if it has not yet started; a ping already
                // in progress keeps running after Cancel.
                var pingTask = Task.Run(() => _device.Ping(), token);
                if (pingTask.Wait(TimeSpan.FromMilliseconds(500)))
                    res = pingTask.Result;
                else
                    cts.Cancel();
            }
            finally
            {
                cts.Dispose();
            }
            return res;
        }

        ///<summary>Performs a device software reset</summary>
        public override void Reset()
        {
            _device.Reset();
        }

        ///<summary>Restarts from the beggining the current replay</summary>
        public override void RestartReplay()
        {
            // Resets the received and dropped counters, so dropped-data detection starts over with
            // the replay.
            ClearRawBuffer();
            _device.RestartReplay();
        }

        public override bool SetCurrentPositionTo(double position)
        {
            return _device.SetCurrentPositionTo(position);
        }

        public override bool SetZeroPosition()
        {
            return _device.SetZeroPosition();
        }

        ///<summary>Starts a device recording</summary>
        public override void StartRecording()
        {
            if (_paused)
            {
                // Resuming after a pause moves the offset so numbering continues. With 500 records
                // counted at the pause and Sample now at 3000, the offset becomes 2500 and the
                // next block's first record is numbered 501. Without a pause, numbering restarts
                // from the current Sample.
                _sampleOffset = Sample - _pausedVar1;
                _paused = false;
            }
            else
            {
                _sampleOffset = Sample;
            }       
        }

        ///<summary>Starts device data acquisition</summary>
        public override unsafe bool StartSampling()
        {
            try
            {
                // Counters are reset, so the first block's sample number is compared against zero
                // received records.
                ClearRawBuffer();

                // The handler is added on every start and removed by StopSampling, or here when
                // starting fails. Starting twice without a stop delivers each block twice.
                _device.OnNewData += OnData;
                _device.StartSampling();

                return true;
            }
            catch
            {
                _device.OnNewData -= OnData;
                return false;
            }
        }

        ///<summary>Stops current recording clears data queues</summary>
        public override void StopRecording()
        {
        }

        ///<summary>Stops device data acquisition</summary>
        public override unsafe bool StopSampling()
        {
            try
            {
                _device.StopSampling();

                // The handler is detached only after the device stops; if StopSampling throws,
                // OnData stays attached and false is returned.
                _device.OnNewData -= OnData;
                return true;
            }
            catch
            {
                return false;
            }
        }

        public override bool UploadImage(string filename, bool blocking)
        {
            return _device.UploadImage(filename, blocking);
        }

        #region PrivateMethods

        private void ClearRawBuffer()
        {
            // Both counters feed the dropped-data check in OnData.
            ReceivedData = 0;
            DroppedData = 0;
        }

        private void GetDeviceSettings()
        {
            // Fixed at 50000, the reciprocal of the 2E-5 step used for record times in OnData.
            SampleRate.Value = 50000; //Magic Number

            if (_device.Connected)
            {
                // Chooses the active conversion factor from the gain. Any value other than high,
                // Invalid included, selects the channel 2 factor.
                if (Gain == GainSettings.High)
                    _dataConversion = _channel1DataConversion;
                else
                    _dataConversion = _channel2DataConversion;

                try
                {
                    // The position is read once here; later updates arrive through OnPosition.
                    _deltaX = _device.Position;
                }
                catch
                {
                    _deltaX = float.NaN;
                }
            }
        }

        private void InitializeComponents()
        {
            // Resets the cached bias and gain before the device exists, so the first reads query
            // it.
            ClearDeviceValues();

            try
            {
                _device = new Sampler(false);
            }
            catch
            {
                // A failure to construct the Sampler is replaced by a generic exception, so the
                // original error is not passed on.
                throw new Exception("System has failed to load");
            }

            _sampleRate = new SampleRate();
            _currentRanges = new CurrentRange();
            _calibrationSettings = new CalibrationProperties();

            // -1 marks that no position has been read yet.
            _deltaX = -1f;

            // Callbacks are registered before the connected check, so a connection change arriving
            // later is handled.
            SetDeviceEventHandlers();

            // If the device is already connected, settings are loaded here directly; OnConnect and
            // the heartbeat are not run on this path.
            if (_device.Connected) GetDeviceSettings();

            CapacitiveTransientCompensation = new CapacativeTransientCompensation();
        }

        private void ClearDeviceValues()
        {
            _bias = double.NaN;
            _currentGain = GainSettings.Invalid;
        }

        private void OnConnect()
        {
            // The heartbeat starts first, then the gain factor and position are loaded.
            // Subscribers are told only after that, so they see current settings.
            SetHeartBeat();
            GetDeviceSettings();
            
            SendDeviceConnectMessage();
        }

        private void SetHeartBeat()
        {
            // System.Timers.Timer raises Elapsed on a thread-pool thread, so pings can run at the
            // same time as other device calls.
            _heartbeat = new Timer();
            _heartbeat.Elapsed += _heartbeat_Elapsed;
            _heartbeat.Interval = 1000; //One second interval
            _heartbeat.Enabled = true;
        }

        private void _heartbeat_Elapsed(object sender, ElapsedEventArgs e)
        {
                // Calls the device directly, without the 500 ms limit used by Ping, and ignores
                // the result.
                _device.Ping();
        }

        private void OnConnectionChange()
        {
            if (_device.Connected)
                OnConnect();
            else
                OnDisconnect();
        }

        /// <summary>
        /// Called with the block's sample count and a run of raw integers from begin up to, but not
        /// including, end. Each integer becomes one record, and the whole block is raised as one
        /// array.
        /// </summary>
        private unsafe void OnData(int sample, int* begin, int* end)
        {
            bool sd = false;

            // Dropped data is the gap between the reported sample count and the records received
            // so far, kept only when it is larger than before. Example: with 100 received, sample
            // 120 and DroppedData 0, DroppedData becomes 20.
            if (sample - ReceivedData > DroppedData)
            {
                DroppedData = (uint) (sample - ReceivedData);

                if (DroppedData < 0)
                    DroppedData = 0;

                sd = true;
            }

            // The state is Start for the first value, Middle after it and End on the last, so only
            // the first record of a multi-value block gets EdrStartOfDataBlock. In a one-value
            // block the End check runs first, so that record is not flagged as a start.
            var currentState = PacketState.Start;
            
            Sample = (uint) sample;
            // Records are numbered relative to the offset from StartRecording and incremented
            // before use, so the first record of a block is one past Sample minus the offset.
            var currentRecord = Sample - _sampleOffset;

            var ptrStart = begin;

            var outData = new List<EnigmaDataRecord>();
            _vPtr = begin;
            while (_vPtr < end)
            {
                ReceivedData++;
                currentRecord++;

                if (_vPtr == end - 1)
                    currentState = PacketState.End;

                // Bias comes from the cache, but PressureInput reads the analog inputs again for
                // every record. The signal is the raw value times the gain-dependent factor and
                // ScaleFactor. The time is the record index times 2E-5, so index 50000 gives 1.0.
                var data = new EnigmaDataRecord
                {
                    EdrBias = Bias,
                    EdrDeltaX = _deltaX,
                    EdrIndex = (int) currentRecord,
                    EdrPressure = PressureInput, 
                    EdrSignal = (*_vPtr)*_dataConversion * ScaleFactor,
                    EdrTime = currentRecord*2E-5,
                    EdrStartOfDataBlock = currentState == PacketState.Start
                };
                        
                outData.Add(data);

                if (_vPtr == ptrStart) currentState = PacketState.Middle;

                _vPtr++;
            }

            /*
             * Sends all data together rather than by STX/ETXs
             */
            SendData(outData.ToArray());
        }

        private void OnDisconnect()
        {
            // The timer exists only after OnConnect has run.
            if (_heartbeat != null)
            {
                _heartbeat.Enabled = false;
                _heartbeat.Dispose();
            }

            /*
             * Reset internal position to NaN
             */
            _deltaX = float.NaN;
            
            // Subscribers hear about the disconnect before the stream-data handlers are removed,
            // so they must subscribe to OnstreamData again after reconnecting.
            SendDeviceDisconnectMessage();
       
            ClearOnStreamData();
            // Lets PressureModuleConnected detect the module again on the next connection.
            _pressureModuleCheck = false;
        }

        private void OnError(int objID, int errorNum, int shortErrorParam, int longErrorParam, string errorMssg)
        {
            SendDeviceErrorMessage(objID, errorNum, shortErrorParam, longErrorParam, errorMssg);
        }
        
        private void OnPosition(float position)
        {
            // Position callbacks update the value copied into each data record before the position
            // is passed on to subscribers.
            _deltaX = position;
            SendPositionReport(position);
        }

        private void OnPositionLimit(ushort uLimits)
        {
            SendPositionLimitReached(uLimits);
        }

        private void SetDeviceEventHandlers()
        {
            // These are assignments, not additions, so each one replaces any handler already set
            // on the Sampler.
            _device.OnNewPosition = OnPosition;
            _device.OnPositionLimitReached = OnPositionLimit;
            _device.OnConnectChanged = OnConnectionChange;
            _device.OnDeviceError = OnError;
        }

        #region Pressure Fields

        public override float HighPressureOffset
        {
            get => _highPressureOffset;
            set
            {
                // Each pressure setter stores the value and saves the application settings at
                // once, so the value survives restarts and is loaded by the constructor.
                _highPressureOffset = value;
                Settings.Default.HighPressureOffset = value;
                Settings.Default.Save();
            }
        }

        public override float HighPressureScale
        {
            get => _highPressureScale;
            set
            {
                _highPressureScale = value;
                Settings.Default.HighPressureScale = value;
                Settings.Default.Save();
            }
        }

        public override float LowPressureOffset
        {
            get => _lowPressureOffset;
            set
            {
                _lowPressureOffset = value;
                Settings.Default.LowPressureOffset = value;
                Settings.Default.Save();
            }
        }

        public override float LowPressureScale
        {
            get => _lowPressureScale;
            set
            {
                _lowPressureScale = value;
                Settings.Default.LowPressureScale = value;
                Settings.Default.Save();
            }
        }

        #endregion

        #endregion
    }
}
