/*
 * Synthesizes a live amplifier trace for use without hardware. Connect loads a baseline recording
 * and a blockade recording from the Sim folder under application data. While sampling, a
 * background loop reads one of them cyclically, chosen by the blockade flag, and adds the
 * TraceSimulator current and CurrentOffset to every sample before raising OnNewData. The bias,
 * stretch, pressure and pore class setters forward to the TraceSimulator and then recompute
 * CurrentOffset from the TraceState, so the offset follows the model current. GenerateBlockades
 * builds a list of triangular current pulses from randomly sized particles.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ExoidLogger;
using SyvoVik;
using ProtoBuf;
using SignalProcessor.IO;
using VCA;

namespace ExoidDevice.Simulator
{
    /// <summary>
    /// Degrees of pore blockage. UpdateOffset maps each one to a fraction of the model current that
    /// is subtracted from the trace.
    /// </summary>
    public enum TraceState
    {
        Normal,
        SlightBlockage,
        HeavyBlockage,
        Blocked,
    };

    public class VcaSimulator : VcaDevice
    {
        public override VcaCalibration DeviceCalibration { get; set; }

        private float[] _data;

        /// <summary>
        /// The loop runs while this is false, and StartSampling clears it.
        /// </summary>
        private bool _stop;

        private long _now;

        private long _startTicks;

        private long _samplesOutput;

        private System.Threading.Thread _thread;

        /// <summary>
        /// One read position shared by both recordings. Switching source continues at the same
        /// index, or wraps to zero on the next step if that index is past the end.
        /// </summary>
        private long _offset;

        public VcaSettings DeviceSettings { get => _deviceSettings; set => _deviceSettings = value; }

        private VcaSettings _deviceSettings = new VcaSettings();

        readonly TraceSimulator _traceSimulator;
        private float[] _blockadeData;
        private TraceState _traceState = TraceState.Normal;

        private List<float[]> _blockadeList;
        private Random _hugh;
        private bool _injectBlockades;
        private readonly Logger _log;

        public VcaSimulator(Logger log)
        {
            _log = log;
            // This starting offset holds only until the first call that runs UpdateOffset.
            CurrentOffset = 5.0f;
            _traceSimulator = new TraceSimulator();
            DeviceName = "Sim";
            _deviceList = new List<string> {DeviceName};
        }

        #region Base functions common to all VCAs

        public static string DataFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Sim");

        public override void RequestFirmwareVersion()
        {
        }

        public override int BackgroundCurrent
        {
            // Shares the background range setting with BackgroundCurrentRange, so writing either
            // one changes both.
            get { return _deviceSettings.BackgroundCurrRange.Value; }
            set { _deviceSettings.BackgroundCurrRange = value; }
        }

        public override int SignalCurrentRange
        {
            get { return _deviceSettings.SignalCurrRange.Value; }
            set { _deviceSettings.SignalCurrRange = value; }
        }

        public override int BackgroundCurrentRange
        {
            get { return _deviceSettings.BackgroundCurrRange.Value; }
            set { _deviceSettings.BackgroundCurrRange = value; }
        }

        public override int BackgroundSampleRate
        {
            get { return _deviceSettings.BackgroundSampleRate.Value; }
            set { _deviceSettings.BackgroundSampleRate = value; }
        }

        public override int SampleRate
        {
            get { return _deviceSettings.SampleRate.Value; }
            set { _deviceSettings.SampleRate = value; }
        }

        public override int ClampVoltage
        {
            get { return _deviceSettings.ClampVoltage.Value; }
            // Goes through SetBias so that the trace model and the offset follow the new voltage.
            set { SetBias(value); }
        }

        public override void UpdateDevices()
        {
            ListUnopenDevices();
        }

        public void SetTraceState(TraceState state)
        {
            _traceState = state;
            UpdateOffset();
        }

        private void UpdateOffset()
        {
            // With a model current of 84.96, SlightBlockage gives -8.496. Blocked gives -84.96,
            // which cancels the model current and leaves only the recorded values in the samples.
            switch (_traceState)
            {
                case TraceState.Normal:
                    CurrentOffset = 0;
                    break;
                case TraceState.SlightBlockage:
                    CurrentOffset = (float) (-_traceSimulator.Current * 0.1);
                    break;
                case TraceState.HeavyBlockage:
                    CurrentOffset = (float) (-_traceSimulator.Current * 0.5);
                    break;
                case TraceState.Blocked:
                    CurrentOffset = (float) (-_traceSimulator.Current);
                    break;
                default:
                    CurrentOffset = 0;
                    break;
            }
        }

        /// <summary>
        /// Reads protobuf-encoded settings from DeviceSettingsFile when that file exists, and
        /// otherwise takes the defaults.
        /// </summary>
        private void LoadDeviceSettings()
        {
            if (File.Exists(DeviceSettingsFile))
            {
                using (var file = File.OpenRead(DeviceSettingsFile))
                {
                    _deviceSettings = Serializer.Deserialize<VcaSettings>(file);
                }
            }
            else
                _deviceSettings = VcaSettings.DefaultSettings();
        }

        public void SetStretch(float deltaPosition)
        {
            _traceSimulator.SetStretch(deltaPosition);
            UpdateOffset();
        }

        public void SetPressure(float pressure)
        {
            _traceSimulator.SetPressure(pressure);
            UpdateOffset();
        }

        public void SetNanoporeClass(PoreTypes pore)
        {
            _traceSimulator.SetNanoporeClass(pore);
            UpdateOffset();
        }

        public void SetBias(int bias)
        {
            // The settings keep the bias in millivolts, and TraceSimulator converts it to volts.
            _deviceSettings.ClampVoltage = bias;
            _traceSimulator.SetBias(bias);
            UpdateOffset();
        }

        public static string DataFile
            => Path.Combine(DataFolder, "baseline1.vcax");
        public static string BlockadeFile
            => Path.Combine(DataFolder, "blockade1.vcax");

        #endregion

        public override VcaConnectState ConnectState
        {
            get
            {
                return _deviceConnected ? VcaConnectState.Connected : VcaConnectState.Disconnected;
            }
        }
        public override VcaSamplingState SamplingState
        {
            get
            {
                return IsSampling ? VcaSamplingState.Sampling : VcaSamplingState.Idle;
            }
        }

        public override bool Connect()
        {
            // DataFile is a fixed path, so in practice only a missing file fails this check.
            if (string.IsNullOrEmpty(DataFile) || !File.Exists(DataFile))
            {
                _log.Log("Empty data files during VCA connect");
                _data = null;
                _deviceConnected = false;
                return false;
            }
            try
            {
                using (var reader = new DataReader(DataFile))
                {
                    _data = reader.Data;
                    _deviceSettings = reader.Settings.VcaSettings;
                    DeviceCalibration = reader.Settings.VcaCalibration;
                    _deviceConnected = true;
                }
                // If reading the blockade file fails after the baseline has loaded, the catch
                // still undoes the connected state.
                using (var reader = new DataReader(BlockadeFile))
                {
                    _blockadeData = reader.Data;
                }
                // The firmware and connect events are raised only once both recordings have
                // loaded.
                OnFirmwareEvent("0.2");
                OnConnect();
            }
            catch (Exception ex)
            {
                _log.LogError(ex);
                _data = null;
                _deviceConnected = false;
                return false;
            }
            return true;
        }

        public float[] Data => _data;

        public override void ConnectAvailableDevice()
        {
            Connect();
        }

        public override void Disconnect()
        {
            StopSampling();
            _data = null;
            _deviceConnected = false;
            OnDisconnect();
        }

        public override List<object> ListUnopenDevices(uint flags = 1)
        {
            // Offers the one simulated device whether it is connected or not.
            return new List<object> { DeviceName }; // fake name
        }


        public override void Purge()
        {
            Disconnect();
        }


        /// <summary>
        /// Starts data collection, see also StopSampling
        /// </summary>
        public override void StartSampling(int mode, bool otf, string filePlayback = "")
        {
            // Only a start with no loop running launches the loop; later starts reset the clock and the count,
            // and the running loop picks them up.
            var run = _startTicks == 0;

            _stop = false;
            _samplesOutput = 0;
            _startTicks = DateTime.Now.Ticks;
            IsSampling = true;
            if (run)
                Task.Run(async () =>
                {
                    // A loop ended by an exception clears the start ticks, so that a later start
                    // launches a new one.
                    try { await PlaybackLoop(); }
                    catch { _startTicks = 0; throw; }
                });
        }

        /// <summary>
        /// Stops data collection.  Data collection runs on a thread and sends data asynchronously via the NewDataEvent
        /// </summary>
        public override bool StopSampling()
        {
                // Leaves the loop running. It stops emitting because it checks IsSampling before
                // and while filling each batch, and the next StartSampling resets the clock so
                // that no backlog is sent.
                IsSampling = false;
                return true;
        }

        public float CurrentOffset { get; set; }

        public void GenerateBlockades(float size)
        {
            // Draws 1000 particle diameters around size, with a standard deviation of 5% of size.
            // Each one becomes a rise-then-fall pulse whose depth is the negated PulseSize.
            _blockadeList = new List<float[]>();
            _hugh = new Random();
            var stdev = size * 0.05f;

            // One sample spans 1/(SampleRate*1000) s. At SampleRate 100 that is 10 µs, giving
            // roughly 10 rising and 30 falling samples.
            var timeInterval = 1.0f / (SampleRate * 1000);
            var upStep = (int)Math.Ceiling(0.0001f / timeInterval); // 0.1ms
            var downStep = (int)Math.Floor(0.0003f / timeInterval); // 0.3ms

            for (var i = 0; i < 1000; i++)
            {
                var l = -1 * _traceSimulator.PulseSize(RandomParticle(size, stdev));
                var part = new float[upStep + downStep];
                for (var j = 0; j < upStep; j++)
                {
                    // The rise reaches exactly l at j = upStep - 1. The fall starts one step below
                    // l and reaches 0 at its last sample.
                    part[j] = l * (j + 1) / upStep;
                }
                for (var j = 0; j < downStep; j++)
                {
                    part[j + upStep] = l * (downStep - j - 1) / downStep;
                }
                _blockadeList.Add(part);
            }
            // Sets the same flag that StartBlockades uses, so the loop then reads the blockade
            // recording.
            _injectBlockades = true;
        }

        private float RandomParticle(float size, float stdev)
        {
            // Keeping u1 above zero keeps Math.Log finite. The Box-Muller transform then combines
            // the two uniform values into one standard normal value.
            var u1 = 1.0 - _hugh.NextDouble(); //uniform(0,1] random doubles
            var u2 = 1.0 - _hugh.NextDouble();
            var randStdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) *
                                Math.Sin(2.0 * Math.PI * u2); //random normal(0,1)
            return (float)(size + stdev * randStdNormal); //random normal(mean,stdDev^2)
        }

        public void StartBlockades()
        {
            // Returns early if already injecting. Otherwise it stops and restarts sampling around
            // the flag change, so the new source begins with a fresh clock.
            if(_injectBlockades)
                return;
            var mustRestart = false;
            if (IsSampling)
            {
                StopSampling();
                mustRestart = true;
            }
            _injectBlockades = true;
            if(mustRestart)
                StartSampling(1, false);
        }
        public void StopBlockades()
        {
            // Unlike StartBlockades, this restarts sampling even when injection was already off.
            var mustRestart = false;
            if (IsSampling)
            {
                StopSampling();
                mustRestart = true;
            }
            _injectBlockades = false;
            if(mustRestart)
                StartSampling(1, false);
        }

        private async Task PlaybackLoop()
        {
            while (!_stop)
            {
                _now = DateTime.Now.Ticks;
                var diff = TimeSpan.FromTicks(_now - _startTicks);

                // With SampleRate 10 and 0.25 s since the start, 2500 samples are due. With 1500
                // already sent, this batch holds 1000.
                var elapsed = (int)((long)(diff.TotalSeconds * SampleRate * 1000) - _samplesOutput);

                if (elapsed > 0 && IsSampling)
                {
                    var samples = new float[1][];
                    samples[0] = new float[elapsed];
                    for (uint i = 0; i < elapsed; i++)
                    {
                        // A stop partway through leaves the rest of the batch unfilled, and the
                        // check after the loop then drops the whole batch.
                        if (!IsSampling)
                            break;
                        try
                        {

                            if (_injectBlockades)
                            {
                                // Because of the pre-increment, the first sample after connecting
                                // comes from index 1. Index 0 is read only after a wrap.
                                if (++_offset >= _blockadeData.Length)
                                    _offset = 0;
                                samples[0][i] = _blockadeData[_offset] + (float) _traceSimulator.Current + CurrentOffset;
                            }
                            else
                            {
                                if (++_offset >= _data.Length)
                                    _offset = 0;
                                samples[0][i] = _data[_offset] + (float) _traceSimulator.Current + CurrentOffset;
                            }
                        }
                        catch (Exception ex)
                        {
                            // Resets the read position, so a relaunched loop starts again near the
                            // beginning of the recording.
                            _offset = 0;
                            HandleError(ex);
                            // Rethrowing ends the loop task; StartSampling then clears _startTicks,
                            // so a later start launches a new loop.
                            throw;
                        }
                    }
                    // Samples are counted only when sent, so a dropped batch leaves the count
                    // unchanged.
                    if (IsSampling)
                    {
                        OnNewData(samples);
                        _samplesOutput += elapsed;
                    }
                }
                // Batches arrive about every 100 ms, each holding the samples that came due in
                // that span.
                System.Threading.Thread.Sleep(100);
            }
            _thread = null;
        }

        private void HandleError(Exception crap)
        {
        }
    }
}
