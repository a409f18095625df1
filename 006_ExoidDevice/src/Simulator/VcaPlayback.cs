/*
 * Replays a recorded current trace as if it came from a live amplifier. Connect loads samples,
 * settings and calibration from DataFile through DataReader, and the setting properties then
 * report those stored values and ignore writes. StartSampling launches a background thread whose
 * loop releases, on each pass, as many samples as the wall-clock time since the start calls for,
 * wrapping to the recording's beginning at its end, and raises them through OnNewData.
 * StopSampling and a newer StartSampling both end an older loop, through the volatile stop flag
 * and the thread identity check.
 */
using System;
using System.Collections.Generic;
using SignalProcessor.IO;
using VCA;


namespace ExoidDevice.Simulator
{ 
    public class VcaPlayback : VcaDevice
    {
        public override VcaCalibration DeviceCalibration { get; set; }

        private float[] _data;

        /// <summary>
        /// Volatile so that the playback thread sees a StopSampling made on another thread at its
        /// next check.
        /// </summary>
        private volatile bool _stop;

        private long _now;

        private long _startTicks;
        
        private long _samplesOutput;
        
        /// <summary>
        /// The one loop allowed to emit samples. A loop running on any other thread exits.
        /// </summary>
        private System.Threading.Thread _thread;

        public VcaSettings DeviceSettings { get; set; }
        public override int BackgroundCurrent
        {
            get
            {
                // Yields int.MinValue as a marker when the stored background range is null, rather
                // than reading Value.
                return DeviceSettings.BackgroundCurrRange!=null 
                    ? DeviceSettings.BackgroundCurrRange.Value 
                    : int.MinValue;
            }
            // Writes are ignored here and in the other setting setters, since the values come from
            // the loaded recording.
            set
            {
                
            }
        }

        public override int SignalCurrentRange
        {
            // Reads DeviceSettings, which in this class only Connect assigns, so a successful
            // Connect has to come first.
            get { return DeviceSettings.SignalCurrRange.Value; }
            set {  }
        }

        public override int BackgroundCurrentRange
        {
            get { return DeviceSettings.BackgroundCurrRange.Value; }
            set { }
        }

        public override int BackgroundSampleRate
        {
            get { return DeviceSettings.BackgroundSampleRate.Value; }
            set { }
        }

        public override int SampleRate
        {
            get { return DeviceSettings.SampleRate.Value; }
            set { }
        }

        public override int ClampVoltage
        {
            get { return DeviceSettings.ClampVoltage.Value; }
            set { }
        }

        public override void UpdateDevices()
        {
            ListUnopenDevices();
        }

        public string DataFile { get; set; }

        public bool Connect(string pbFile)
        {
            DataFile = pbFile;
            return Connect();
        }
        
        public override void RequestFirmwareVersion()
        {
            throw new NotSupportedException();
        }

        public override bool Connect()
        {
            // A missing or unset file clears the data and reports failure, and leaves
            // DeviceSettings as it was.
            if (string.IsNullOrEmpty(DataFile) || !System.IO.File.Exists(DataFile))
            {
                _data = null;
                _deviceConnected = false;
                return false;
            }
            try
            {
                using (var reader = new DataReader(DataFile))
                {
                    _data = reader.Data;
                    DeviceSettings = reader.Settings.VcaSettings;
                    DeviceCalibration = reader.Settings.VcaCalibration;

                    _deviceConnected = true;
                }
            }
            catch
            {
                // A read error of any type leaves the device disconnected with no data.
                _data = null;
                _deviceConnected = false;
                return false;
            }
            return true;

        }
        

        public float[] Data => _data;
        
        public bool LoopPlayback { get; set; }

        public override void ConnectAvailableDevice()
        {
            Connect();
        }
        
        public override void Disconnect()
        {
            StopSampling();
            _data = null;
            _deviceConnected = false;
        }

        public override List<object> ListUnopenDevices(uint flags = 1)
        {
            // Offers the data file as the one openable device, but only while nothing is
            // connected.
            if (_deviceConnected)
            {
                return new List<object>();  
            }
            return new List<object>{DataFile};
        }

        public override void Purge()
        {
            Disconnect();
        }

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

        /// <summary>
        /// Starts data collection, see also StopSampling
        /// </summary>
        public override void StartSampling(int mode, bool otf, string filePrefix = "")
        {
            IsSampling = true;
            _stop = false;
            LoopPlayback = true;
            // Zeroing the sample count and the wrap offset restarts playback at the first sample
            // against the new clock.
            _samplesOutput = 0;
            _offset = 0;
            _startTicks = DateTime.Now.Ticks;
            _stop = false;
            // Replacing _thread makes any loop from an earlier start exit at its next check.
            _thread = new System.Threading.Thread(PlaybackLoop) {IsBackground = true};
            _thread.Start();
        }
        
        /// <summary>
        /// Stops data collection.  Data collection runs on a thread and sends data asynchronously via the NewDataEvent
        /// </summary>
        public override bool StopSampling()
        {
            IsSampling = false;
            _stop = true;
            return true;
        }
        
        private void PlaybackLoop()
        {
            // Exits on a stop request, or once a newer StartSampling has taken over _thread.
            while (!_stop && _thread == System.Threading.Thread.CurrentThread)
            {
                var data = _data;
                if (data == null)
                {
                    break;
                }
                _now = DateTime.Now.Ticks;
                var diff = TimeSpan.FromTicks(_now - _startTicks);
                // Samples due so far minus samples already sent. With SampleRate 10 and 0.05 s
                // elapsed, 500 are due, so with 480 already sent, 20 go out.
                var elapsed = (int) ((long) (diff.TotalSeconds * SampleRate*1000) - _samplesOutput);
                if (elapsed > 0)
                {
                    var samples = new float[1][];
                    samples[0] = new float[elapsed];
                    for (uint i = 0; i < elapsed; i++)
                    {
                        // _offset grows by the data length at each wrap, so the index restarts at
                        // zero. With 1000 samples and 995 sent, i = 5 reads index 0.
                        if (_samplesOutput + i - _offset >= data.Length)
                        {
                            _offset += data.Length;
                        }
                        samples[0][i] = data[_samplesOutput + i - _offset];
                    }
                    // Checked again after filling, so a loop that was stopped or superseded in the
                    // meantime emits nothing and leaves the count alone.
                    if (_stop || _thread != System.Threading.Thread.CurrentThread)
                    {
                        break;
                    }
                    OnNewData(samples);
                    _samplesOutput += elapsed;
                }
                // The short sleep keeps batches small and lets a stop take effect within a few
                // milliseconds.
                System.Threading.Thread.Sleep(5);
            }
            // Clears _thread only if it still refers to this thread, so the reference held by a
            // newer loop is kept.
            System.Threading.Interlocked.CompareExchange(ref _thread, null, System.Threading.Thread.CurrentThread);
        }
        private long _offset;
    }
}
