/*
 * Turns the raw byte stream from a current-measuring device into scaled float samples and defines
 * the shared device base type. A producer calls VcaStream.AddData to queue byte buffers. A
 * dedicated thread decodes the packet framing byte by byte, scales each 24-bit sample with factors
 * taken from the per-range calibration, and optionally appends it to a CSV file. Samples meant for
 * callers collect in a list guarded by a mutex; every 50 ms a timer tick hands that list to
 * NewData subscribers. VcaDevice declares the device contract, the command codes, the
 * label-to-code tables and the event fan-out, raising each event directly and again through the
 * captured SynchronizationContext.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Management;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading;
using ExoidLogger;
using Velmezo.Windows;
using static VCA.VcaDevice;

namespace VCA
{
  /// <summary>
  /// The ProtoMember numbers are the serialized field tags. Changing one stops previously
  /// serialized data from mapping back onto that property.
  /// </summary>
  [ProtoBuf.ProtoContract]
  public class VcaCurrentRangeConfig
  {
    /// <summary>
    /// These members take the default values 0 to 3. They are not the 1, 10, 100, 1000 codes used
    /// by SIGNAL_CURRENT_RANGE and the scaling switch.
    /// </summary>
    public enum ConfigCurrentRange
    {
      NA1,
      NA10,
      NA100,
      NA1000,
    }

    [ProtoBuf.ProtoMember(5)]
    internal ConfigCurrentRange CurrentRange { get; set; }

    [ProtoBuf.ProtoMember(10)]
    public float SignalGain { get; set; }

    [ProtoBuf.ProtoMember(15)]
    public float SignalOffset { get; set; }

    [ProtoBuf.ProtoMember(20)]
    public float BackgroundGain { get; set; }

    [ProtoBuf.ProtoMember(25)]
    public float BackgroundOffset { get; set; }

    // Default constructor.
    public VcaCurrentRangeConfig() { }

    // Constructor with range as a parameter.
    public VcaCurrentRangeConfig(
        ConfigCurrentRange currentRange,
        float             signalGain,
        float             signalOffset,
        float             backgroundGain,
        float             backgroundOffset)
    {
      CurrentRange = currentRange;
      SignalGain = signalGain;
      SignalOffset = signalOffset;
      BackgroundGain = backgroundGain;
      BackgroundOffset = backgroundOffset;
    }

    public string AsString()
    {
      // Produces one line listing the range name followed by the four calibration numbers, in
      // field order.
      string aString = "";
      aString += string.Format("VcaCurrentRangeConfig: {0}, {1}, {2}, {3}, {4}",
                                    CurrentRange,
                                    SignalGain,
                                    SignalOffset,
                                    BackgroundGain,
                                    BackgroundOffset);
      return aString;
    }
  }

  /// <summary>
  /// Repeating timer whose Tick handlers run, when possible, on the thread that created it.
  /// </summary>
  public class VcaStreamTimer : System.Timers.Timer
  {
    private SynchronizationContext syncContext;
    public event EventHandler Tick;
    public VcaStreamTimer() {
        // Captured once, at construction. On a thread with no SynchronizationContext this is null,
        // and Tick is then raised on the timer's own thread-pool thread.
        syncContext = SynchronizationContext.Current;
        Elapsed += OnTimedEvent;
        // With 50 ms and AutoReset set, VcaStream flushes its buffered samples about 20 times a
        // second.
        Interval = 50;
        AutoReset = true;
    }

    private void OnTimedEvent(object source, System.Timers.ElapsedEventArgs e) {
        if (syncContext == null) {
            // Fallback or error handling
            Tick(this, EventArgs.Empty);
        } else {
            // Send blocks the timer thread until the handlers have finished on the context thread.
            syncContext.Send(delegate {
                if (Tick != null) {
                    Tick(this, EventArgs.Empty);
                }
            }, null);
        }
    }
  }

  public class VcaStream
  {
    // Milliseconds from the high-resolution counter; kernel32's GetTickCount64 is not there under Mono.
    public static ulong GetTickCount64() {
      // Integer milliseconds. For example, Frequency 10,000,000 gives a divisor of 10,000, so a
      // timestamp of 25,000,000 gives 2500.
      return (ulong)(Stopwatch.GetTimestamp() / (Stopwatch.Frequency / 1000));
    }

    private const float BACKGROUND_ADC_DRIVER_GAIN = 0.5F;
    private const float BACKGROUND_ADC_OFFSET = 0.0F;
    private const float BACKGROUND_ADC_REF_V = 5.0F;

    // Using 2^16
    private const float BACKGROUND_ADC_RESOLUTION = 65536.0F;

    /// <summary>
    /// Fixed multiplier. UpdateScalingAndOffsetValues combines it with the range factor and
    /// calibration gain into _backgroundScalingFactor.
    /// </summary>
    private const float BACKGROUND_SCALING = 0.00013623919F;

    /// <summary>
    /// In the scaling switch, only the 100, 1000 and 10000 cases multiply by a feedback gain; the 1
    /// and 10 cases use 1.0.
    /// </summary>
    private const float FEEDBACK_GAIN_10000nA = 1.0009999F;
    private const float FEEDBACK_GAIN_1000nA = 1.0100F;
    private const float FEEDBACK_GAIN_100nA = 1.1000F;
    private const float FEEDBACK_GAIN_10nA = 1.0F;     // Not Implemented
    private const float FEEDBACK_GAIN_1nA = 1.0F;      // Not Implemented

    private const float FEEDBACK_RES_10000nA_OHMS = 100e3F;    // Not Implemented
    private const float FEEDBACK_RES_1000nA_OHMS = 1e6F;
    private const float FEEDBACK_RES_100nA_OHMS = 10e6F;  // Not implemented
    private const float FEEDBACK_RES_10nA_OHMS = 100e6F;  // Not implemented
    private const float FEEDBACK_RES_1nA_OHMS = 1e9F;     // Not implemented

    private const float FILTER_R1_KOHMS = 10.0F;
    private const float FILTER_R2_KOHMS = 2.8F;
    private const float FILTER_GAIN = 0.28F;

    // Not Implemented
    // Normally 0 -  it's only 1 if the sample count isn't supposed to be sent
    public const bool sampleCountPresent = false;

    // Drive ADC is 1.4V pk-pk, a 2.8V p-p signal is needed at the ADC, so it is gained by 2
    private const float SIGNAL_ADC_DRIVER_GAIN = 2.0F;
    private const float SIGNAL_ADC_OFFSET = 0.0F;
    private const float SIGNAL_ADC_REF_V = 5.0F;

    // Using 2^24 - 1
    private const float SIGNAL_ADC_RESOLUTION = 16777215.0F;

    /// <summary>
    /// Base counts-to-output factor. WriteLine and OutputData apply it only through
    /// _signalScalingFactor.
    /// </summary>
    private const float SIGNAL_SCALING = 2.1287376e-06F;

    // Normally 0 -  it's only 1 if the status is supposed to be sent
    public const bool statusPresent = true;
    // Thread
    protected Thread pThreadDeviceComms;

    // constructor - called by VcaDevice - establishes some useful data to pass back
    public VcaStream(string dataDir, string filePrefix, VcaCalibration calibration, VcaSettings deviceSettings, float interval, bool outputTextFile, bool outputData, ExoidLogger.Logger logger) {
      // The logger is a static field, so the most recently constructed stream sets the logger used
      // by every instance.
      _logger = logger;
      _filePrefix = filePrefix;
      _outputTextFile = outputTextFile;
      _outputData = outputData;
      _calibration = calibration;
      _deviceSettings = deviceSettings;
      _tsInterval = interval;
      _rawDataQueue = new Queue<byte[]>();
      // Must run before StartProcessing, so that the stream thread starts with the range's scaling
      // already in place.
      UpdateScalingAndOffsetValues();
      // Throws IOException if the CSV cannot be created. In that case neither the timer nor the
      // thread has been started.
      StartProcessing(dataDir);
      m_CreationTick = VCA.VcaStream.GetTickCount64();
    }

    public event VcaDevice.NewDataEvent NewData;

    public ulong SampleCount {
      get {
        return m_sampleCount;
      }
    }

    public double SampleAverage {
      get {
        // Sum and count both cover every decoded sample. With no samples yet, the result is 0.0/0,
        // which is NaN.
        return (m_sampleSum / m_sampleCount);
      }
    }

    // Called by the input port to add new data to the raw data queue.
    public void AddData(byte[] dataBytes) {
      // Takes the same lock that DequeueRawData and the final Clear take. Once Halt has cleared
      // _processData, incoming buffers are dropped.
      lock (_rawDataQueue) {
        if (_processData)
          _rawDataQueue.Enqueue(dataBytes);
      }
    }

    private byte[] DequeueRawData() {
      lock (_rawDataQueue) {
        // ProcessStream calls this only after it sees Count > 0, and it is the only consumer, so
        // the queue is not empty here.
        return _rawDataQueue.Dequeue();
      }
    }

    // Called by VcaDevice to initiate the termination of processing of stream data.
    public void Halt() {
      _processData = false;
      // Blocks the caller until ProcessStream leaves its loop and has flushed and closed the CSV.
      pThreadDeviceComms.Join();
    }

    /// <summary>
    /// Recomputes the signal and background factors and offsets for
    /// _deviceSettings.SignalCurrRange. With no calibration, or a range value no case matches, the
    /// previous values stay: at first a factor of 1 and an offset of 0.
    /// </summary>
    public void UpdateScalingAndOffsetValues() {
      _logger.Log(string.Format("DataStream.UpdateScalingAndOffsetValues calibrated`{0}, range is {1}", _calibration != null, _deviceSettings.SignalCurrRange.HasValue ? _deviceSettings.SignalCurrRange.Value.ToString() : "not defined!"), groupName);
      if (_calibration != null) {
        switch (_deviceSettings.SignalCurrRange) {
          case 1:
            var na1 = _calibration.Na1Config;
            SIGNAL_SCALING_INPUT = na1.SignalGain;
            // The signal factor carries a negative sign and the range multiplier. For example,
            // range 100 with gain 1.0 gives -100 × 1.0 × SIGNAL_SCALING × 1.1.
            _signalScalingFactor = -1 * SIGNAL_SCALING_INPUT * SIGNAL_SCALING * (1.0F);
            _signalOffset = na1.SignalOffset;
            BACKGROUND_SCALING_INPUT = na1.BackgroundGain;
            _backgroundScalingFactor = BACKGROUND_SCALING_INPUT * BACKGROUND_SCALING * (1.0F);
            _backgroundOffset = na1.BackgroundOffset;
            break;

          case 10:
            var na10 = _calibration.Na10Config;
            SIGNAL_SCALING_INPUT = na10.SignalGain;
            _signalScalingFactor = -10 * SIGNAL_SCALING_INPUT * SIGNAL_SCALING * (1.0F);
            _signalOffset = na10.SignalOffset;
            BACKGROUND_SCALING_INPUT = na10.BackgroundGain;
            // Only the 10 nA case uses FILTER_R1_KOHMS as its background range multiplier.
            _backgroundScalingFactor = FILTER_R1_KOHMS * BACKGROUND_SCALING_INPUT * BACKGROUND_SCALING * (1.0F);
            _backgroundOffset = na10.BackgroundOffset;
            break;

          case 100:
            var na100 = _calibration.Na100Config;
            SIGNAL_SCALING_INPUT = na100.SignalGain;
            _signalScalingFactor = -100 * SIGNAL_SCALING_INPUT * SIGNAL_SCALING * (FEEDBACK_GAIN_100nA);
            _signalOffset = na100.SignalOffset;
            BACKGROUND_SCALING_INPUT = na100.BackgroundGain;
            _backgroundScalingFactor = (1.0F * 100.0F) * BACKGROUND_SCALING_INPUT * BACKGROUND_SCALING * (FEEDBACK_GAIN_100nA);
            _backgroundOffset = na100.BackgroundOffset;
            break;

          case 1000:
            var na1000 = _calibration.Na1000Config;
            SIGNAL_SCALING_INPUT = na1000.SignalGain;
            _signalScalingFactor = -1000 * SIGNAL_SCALING_INPUT * SIGNAL_SCALING * (FEEDBACK_GAIN_1000nA);
            _signalOffset = na1000.SignalOffset;
            BACKGROUND_SCALING_INPUT = na1000.BackgroundGain;
            _backgroundScalingFactor = (1.0F * 1000.0F) * BACKGROUND_SCALING_INPUT * BACKGROUND_SCALING * (FEEDBACK_GAIN_1000nA);
            _backgroundOffset = na1000.BackgroundOffset;
            break;

          case 10000:
            var na10000 = _calibration.Na1000Config;
            SIGNAL_SCALING_INPUT = na10000.SignalGain;
            _signalScalingFactor = -10000 * SIGNAL_SCALING_INPUT * SIGNAL_SCALING * (FEEDBACK_GAIN_10000nA);
            _signalOffset = na10000.SignalOffset;
            BACKGROUND_SCALING_INPUT = na10000.BackgroundGain;
            _backgroundScalingFactor = (1.0F * 1000.0F) * BACKGROUND_SCALING_INPUT * BACKGROUND_SCALING * (FEEDBACK_GAIN_10000nA);
            _backgroundOffset = na10000.BackgroundOffset;
            break;
        }
      }
    }

    private float _backgroundOffset;
    private float _backgroundScalingFactor = 1.0F;
    private VcaCalibration _calibration;
    private VcaSettings _deviceSettings;
    private Queue<byte[]> _rawDataQueue;
    /// <summary>
    /// The constructor always overwrites this initializer with its interval argument. Each decoded
    /// sample advances currTs by this amount.
    /// </summary>
    private readonly float _tsInterval = 4.0E-06f;
    /// <summary>
    /// Volatile, because Halt writes it on the caller's thread while the stream thread polls it.
    /// </summary>
    private volatile bool _processData = true;
    private float _signalOffset;
    private float _signalScalingFactor = 1.0F;
    private int byteCounter;
    private int count;
    private float currTs;
    private float BACKGROUND_SCALING_INPUT = 1.0F;
    /// <summary>
    /// Samples waiting for the next timer tick. Both writers (OutputData) and the reader
    /// (SendOutputData) go through m_outputMutex.
    /// </summary>
    private List<float> _ouput = new List<float>();
    private StreamWriter mTextWriter;
    private string _filePrefix = "";

    /// <summary>
    /// Set to true if you want text output, this is the main file output
    /// </summary>
    private bool _outputTextFile;
    /// <summary>
    /// Set to true if you want the data in the delegate
    /// </summary>
    private bool _outputData;
    private int prev_count;
    private float SIGNAL_SCALING_INPUT = 1.0F;
    private int sampleByteCount;
    private ulong TotalsampleByteCount;
    /// <summary>
    /// Parser position within the packet framing. It persists across queued buffers, so one packet
    /// may arrive split over several AddData calls.
    /// </summary>
    private dataStreamStates writeState;

    private ulong m_sampleCount;
    private double m_sampleSum;
    private VcaStreamTimer m_DataTimer;
    private ulong m_CreationTick;
    private bool m_first_sample = true;
    private static ExoidLogger.Logger _logger;
    private static string groupName = "VCA.DataStream";
    private Mutex m_outputMutex = new Mutex();

    // Private function to create the actual output file
    // within the given output folder.
    private bool CreateOutputFile(string outputDir) {
      try {
        // Clears any samples left from an earlier run. When text output is off, no file is opened
        // and the method still returns true.
        _ouput.Clear();
        if (_outputTextFile) {
          if (!Directory.Exists(outputDir))
            Directory.CreateDirectory(outputDir);
          // For example, prefix "run1_", rate 256, clamp 100, range 1000 and background 5 give
          // "run1_VCA_256ksps_100mV_1000nA_Range_5nA_Background.csv". The false argument
          // overwrites an existing file.
          string dataFilePath = Path.Combine(outputDir,
                                              _filePrefix + string.Format("VCA_{0}ksps_{1}mV_{2}nA_Range_{3}nA_Background.csv",
                                                                          _deviceSettings.SampleRate,
                                                                          _deviceSettings.ClampVoltage,
                                                                          _deviceSettings.SignalCurrRange,
                                                                          _deviceSettings.BackgroundCurrValue));
          mTextWriter = new StreamWriter(dataFilePath, false);
        }
      }
      catch (Exception ex) {
        var st = new StackTrace(ex, true);
        var frame = st.GetFrame(0);
        var line = frame.GetFileLineNumber();
        // Prints the failing line number and the exception to the console. The false return makes
        // StartProcessing throw.
        System.Console.Write("LINE:" + line.ToString() + " " + ex);
        return false;
      }
      return true;
    }

    private void SendOutputData() {
      // protect access to _outputBytes
      m_outputMutex.WaitOne();
      // Wraps the samples as a single channel: data[0] holds every sample buffered since the last
      // tick. An empty buffer raises no event.
      var data = new float[1][];
      if (_ouput.Count > 0) {
        data[0] = _ouput?.ToArray();
        OnNewData(data);
      }
      _ouput?.Clear();
      m_outputMutex.ReleaseMutex();
    }

    // This is the thread to store the data into the data file.
    private void ProcessStream() {
      int recBytes = 0;
      try {
        // Runs until Halt, draining every queued buffer. Each byte advances the framing state
        // machine.
        while (this._processData) {
          while (this._rawDataQueue.Count > 0) {
            foreach (byte num in this.DequeueRawData()) {
              switch (this.writeState) {
                case dataStreamStates.START_OF_PACKET:
                  // Bytes are discarded until the 140 start marker
                  // (IZ_START_OF_DATA_STREAM_PACKET) is seen.
                  if (num != (byte)140)
                    continue;
                  this.byteCounter = 0;
                  recBytes = 0;
                  this.writeState = VCA.dataStreamStates.SIZE_OF_PACKET;
                  continue;
                case dataStreamStates.SIZE_OF_PACKET:
                  // Four-byte big-endian payload length: the shifts are 24, 16, 8, then 0. For
                  // example, 00 00 01 2C gives 300.
                  recBytes += (int)num << 8 * (3 - this.byteCounter++);
                  if (this.byteCounter != 4)
                    continue;
                  this.sampleByteCount = recBytes;
                  this.TotalsampleByteCount += (uint)this.sampleByteCount;
                  _logger.LogTrace(string.Format("PacketByteCount = {0}", (object)this.sampleByteCount), groupName);
                  _logger.LogTrace(string.Format("TotalsampleByteCount = {0}", (object)this.TotalsampleByteCount), groupName);
                  recBytes = 0;
                  this.byteCounter = 0;
                  // The length is followed directly by sample data.
                  this.writeState = dataStreamStates.CURRENT;
                  continue;
                case dataStreamStates.COUNT:
                  --this.sampleByteCount;
                  if (((int)num & 128) != 0)
                    continue;
                  this.count = (int)num;
                  recBytes = 0;
                  this.byteCounter = 0;
                  if (this.prev_count != 126 && this.prev_count + 1 != this.count) {
                    Console.Write("Count Error");
                    continue;
                  }
                  this.prev_count = this.count;
                  this.writeState = dataStreamStates.CURRENT;
                  continue;
                case dataStreamStates.CURRENT:
                  --this.sampleByteCount;
                  // Three-byte big-endian sample: the shifts are 16, 8, 0. For example, 80 00 01
                  // gives 8388609, which WriteLine turns into -8388607.
                  recBytes += (int)num << 8 * (2 - this.byteCounter++);
                  if (this.byteCounter != 3)
                    continue;
                  this.byteCounter = 0;
                  ++this.m_sampleCount;
                  this.writeState = VCA.dataStreamStates.STATUS;
                  continue;
                // A sample is three value bytes plus this status byte, four in all. Only once the
                // status byte arrives is the sample written and queued.
                case dataStreamStates.STATUS:
                  --this.sampleByteCount;
                  this.count = (int)num;
                  this.WriteLine(recBytes);
                  if (this._outputData) {
                    this.OutputData(recBytes);
                  }
                  recBytes = 0;
                  this.byteCounter = 0;
                  // sampleByteCount drops by one for each payload byte. For example, a length of 9
                  // leaves 1 after two samples, which moves the parser to the end marker.
                  this.writeState = this.sampleByteCount <= 1 ? VCA.dataStreamStates.END_OF_PACKET : VCA.dataStreamStates.CURRENT;
                  continue;
                case dataStreamStates.END_OF_PACKET:
                  // A byte other than the 142 end marker is taken as the first byte of another
                  // sample; recBytes is already 0 there.
                  if (num != (byte)142) {
                    this.writeState = VCA.dataStreamStates.CURRENT;
                    continue;
                  }
                  recBytes = 0;
                  this.byteCounter = 0;
                  this.writeState = VCA.dataStreamStates.TAIL;
                  continue;
                case dataStreamStates.TAIL:
                  recBytes += (int)num << 8 * (2 - this.byteCounter++);
                  // Four tail bytes are read and their value thrown away, after which the parser
                  // looks for the next start marker.
                  if (this.byteCounter == 4) {
                    recBytes = 0;
                    this.byteCounter = 0;
                    this.writeState = VCA.dataStreamStates.START_OF_PACKET;
                    continue;
                  }
                  continue;
                default:
                  continue;
              }
            }
          }
        }
      }
      catch (Exception ex) {
        var st = new StackTrace(ex, true);
        var frame = st.GetFrame(0);
        var line = frame.GetFileLineNumber();
        // An exception ends decoding for this stream. It is printed, and the file close and queue
        // clear below still run.
        System.Console.Write("LINE:" + line.ToString() + " " + ex);
      }
      try {
        mTextWriter?.Flush();
        mTextWriter?.Close();
      }
      catch (Exception) { }
      // Drops bytes that were queued but never decoded, so no stale data remains for the next
      // consumer of this queue.
      lock (_rawDataQueue) {
        _rawDataQueue.Clear();
      }
    }

    /// <summary>
    /// Order matters: the output file is created first, so a failure throws before any timer or
    /// thread exists. The parser counters are reset before the thread can read them.
    /// </summary>
    private void StartProcessing(string dataDir) {
      if (!this.CreateOutputFile(dataDir))
        throw new IOException("The VCA text output file could not be created in " + dataDir);
      this.prev_count = 0;
      this.byteCounter = 0;
      this.sampleByteCount = 0;
      this.m_sampleCount = 0UL;
      this.m_sampleSum = 0.0;
      this._processData = true;
      writeState = dataStreamStates.START_OF_PACKET;
      this.m_DataTimer = new VcaStreamTimer();
      this.m_DataTimer.Tick += OnDataTick;
      // Ticks start flushing at once. Until samples arrive they find an empty buffer and do
      // nothing.
      this.m_DataTimer.Enabled = true;
      pThreadDeviceComms = new Thread(ProcessStream);
      pThreadDeviceComms.Name = "VcaStreamThread";
      pThreadDeviceComms.Start();
    }

    private void OnDataTick(object sender, EventArgs e) {
      SendOutputData();
    }

    // Private function to write to the data file.  Called from ProcessStream()
    private void WriteLine(int data) {
      var scaledData = (float)data;
      // (float)(2^24-1), in float
      if (scaledData > 8388607.0F) {
        scaledData -= 16777216.0F; // (float)(2^24)
      }

      scaledData = (_signalScalingFactor * scaledData) + _signalOffset;
      m_sampleSum += scaledData;

      // For example, an interval of 0.004 timestamps the third sample as 0.012. currTs is never
      // reset, so it keeps counting from the field's initial 0.
      currTs += _tsInterval;

      // Include this if we want to write text files of the stream data.
      if (_outputTextFile) { // * Text.
        try {
          // Writes one CSV row per sample, timestamp then value, each with six decimals.
          mTextWriter?.WriteLine("{0:F6},{1:F6}", currTs, scaledData);
        }
        catch (Exception)
        { /*Means that the writer stream closed before it emptied. Would usually occur when application closes between records. Good to catch*/ }
      }
    }

    /// <summary>
    /// Sign-extends and scales the same way WriteLine does, without touching the running sum or the
    /// timestamp. It then appends to the tick buffer.
    /// </summary>
    private void OutputData(int data) {
      // wrapping it in a float, but this method should prob need to do float conversion
      var scaledData = (float)data;

      // (float)(2^24-1), in float
      if (scaledData > 8388607.0F) {
        scaledData -= 16777216.0F; // (float)(2^24)
      }

      scaledData = (_signalScalingFactor * scaledData) + _signalOffset;
      m_outputMutex.WaitOne();
      _ouput.Add(scaledData);
      m_outputMutex.ReleaseMutex();
    }

    // Virtual function that calls the client back with new data.
    protected virtual void OnNewData(float[][] data) {
      if (this.m_first_sample) {
        this.m_first_sample = false;
        // Milliseconds from stream construction to the first batch handed to subscribers, logged
        // only once.
        var delta = VcaStream.GetTickCount64() - this.m_CreationTick;
        _logger.Log($"Time to first data call {delta}" , groupName);
      }
      // This is the stream's own NewData event; VcaDevice has a separate NewData event.
      this.NewData?.Invoke(data);
    }
  }

  /// <summary>
  /// Base type for a concrete device. Subclasses implement the abstract connect, sampling and
  /// settings members and call the protected On* methods to publish events.
  /// </summary>
  public abstract class VcaDevice
  {
    // Types

    public enum FT232H_COMMAND
    { // FT232H MPSSE Command Set
      FT_SET_DATA_BITS_LOW_BYTE = 128, //(0x80),
      FT_RESET = 0x00,           // FT SIO RESET command
      FT_MPSSE = 0x02,           // FT SIO mode = MPSSE mode
      FT_WRITE_OUT = 0x10,       // B0B0B001 falling edge MSB bit and bye out
      FT_READ_INTO = 0x24,       // Mod return rising edge MSB bit and bye into PC
      FT_SET_CLOCK_DIVISOR = 0x86,   //B10000110
      FT_DISABLE_DIV_5 = 0x8A,   // B10001010  disable the original 60 MHz
      FT_DISABLE_3PHASE_CLOCKING = 0x8D,   //B10001101
      FT_DISABLE_ADAPTIVE_CLOCKING = 0x97   //B10010111
    }

    /// <summary>
    /// Values 1, 10, 100 and 1000 match cases in VcaStream's scaling switch; that switch also
    /// handles 10000, which has no member here.
    /// </summary>
    public enum SIGNAL_CURRENT_RANGE
    {
      NA1 = 1,
      NA10 = 10,
      NA100 = 100,
      NA1000 = 1000,
    };

    public enum VcaCommand
    {
      IZ_CLAMP_VOLTAGE_READ = 134, //    0x86
      IZ_CLAMP_VOLTAGE_WRITE = 135,//    0x87
      IZ_INPUT_FILTER_READ = 130,//    0x82
      IZ_INPUT_FILTER_WRITE = 131,//    0x83
      IZ_SAMPLE_RATE_READ = 128,//    0x80
      IZ_SAMPLE_RATE_WRITE = 129,//    0x81
      /// <summary>
      /// ProcessStream matches 140 and 142 as literal bytes, so these two codes are the data-stream
      /// packet markers.
      /// </summary>
      IZ_START_OF_DATA_STREAM_PACKET = 140,//    0x8C
      IZ_END_OF_DATA_STREAM_PACKET = 142,//    0x8E

      IZ_MODE_READ = 132,//    0x84
      IZ_MODE_WRITE = 133,//    0x85
      IZ_BACKGND_CURR_RANGE_READ = 136,//    0x88
      IZ_BACKGND_CURR_RANGE_WRITE = 137,//    0x89
      IZ_BACKGND_CURR_VAL_READ = 138,//    0x8A
      IZ_BACKGND_CURR_VAL_WRITE = 139,//    0x8B

      IZ_SIGNAL_CURR_RNG_NA_WRITE = 145, //    0x91
      IZ_SIGNAL_CURR_RNG_NA_READ = 144, //    0x90
      IZ_FIRMWARE_VERSION_READ = 146,
      IZ_BACKGROUND_SAMPLE_RATE_READ = 148,
      IZ_BACKGROUND_SAMPLE_RATE_WRITE = 149,
      IZ_BYTES_AVAILABLE_READ = 150,
      IZ_GET_SAMPLE = 152
    }

    public enum VcaConnectState
    {
      Disconnected = 0,
      Connecting = 1,
      Connected = 2,
      Disconnecting = 3
    };

    public enum VcaSamplingState
    {
      Idle = 0,
      BeginSampling = 1,
      Sampling = 2,
      EndingSampling = 3
    };

    public delegate void ConnectEvent();
    /// <summary>
    /// VcaDevice holds two instances. ThreadSafe is raised directly on the thread reporting the
    /// change; VcaThread is raised later through the captured SynchronizationContext.
    /// </summary>
    public class VcaEvents
    {
      public event ConnectEvent Available;
      public event ConnectEvent Disconnected;
      public event Result Connected;
      public event NoParams ConnectFailed;
      public event Result FirmwareEvent;

      public virtual void InvokeConnectFailed() {
        this.ConnectFailed?.Invoke();
      }

      public virtual void InvokeConnected(string deviceName) {
        this.Connected?.Invoke(deviceName);
      }

      public virtual void InvokeDeviceAvailable() {
        this.Available?.Invoke();
      }

      public virtual void InvokeDisconnected() {
        this.Disconnected?.Invoke();
      }

      public virtual void InvokeFirmware(string firmware) {
        this.FirmwareEvent?.Invoke(firmware);
      }
    }

    public delegate void Result(string str);

    public delegate void NoParams();

    public event Result FirmwareEvent;
    public event Result Message;
    public event NewDataEvent NewData;
    public event NoParams DevicesChanged;
    public event NoParams DisconnectEvent;

    public delegate void NewDataEvent(float[][] data);

    public void InvokeDevicesChanged() {
      this.DevicesChanged?.Invoke();
    }

    public void InvokeDisconnectEvent() {
      this.DisconnectEvent?.Invoke();
    }

    public virtual int AvailableDeviceCount {
      get {
        return this._deviceCount;
      }
      set {
        this._deviceCount = value;
      }
    }

    public string ComPort { get; protected set; }

    public uint DeviceIndex { get; set; }

    public List<string> Devices {
      get {
        return this._deviceList;
      }
    }

    public virtual bool IsConnected {
      get {
        return this._deviceConnected;
      }
    }

    public virtual bool IsSampling { get; protected set; }

    public string MFwVersion {
      get {
        return this._MFwVersion;
      }
    }


    public int FirmwareVersionMaj
    {
      get {
        return this._VersionMajor;
      }
    }

    public int FirmwareVersionMinor
    {
      get
      {
        return this._VersionMinor;
      }
    }

    public FwVersion FwVersion
    {
      get
      {
        // Builds a new FwVersion on each read from the stored major and minor numbers. The
        // comparison operators compare by packed value, not by reference.
        return new FwVersion((uint)_VersionMajor, (uint)_VersionMinor);
      }
    }

    /// <summary>
    /// These tables map text labels to integer codes.
    /// </summary>
    public Dictionary<string, int> BackgroundCurrentRanges { get; } = new Dictionary<string, int>() {
            { "Off", 0 },
            { "Auto", 1 },
            { "Manual 50K (Max 150uA)", 2 },
            { "Manual 5M (Max 3uA)", 3 },
            { "Manual 50M (Max 300nA)", 4 }
        };

    public Dictionary<string, int> BackgroundSampleRates { get; } = new Dictionary<string, int>() {
            { "250Ksps", 250 },
            { "200Ksps", 200 },
            { "100Ksps", 100 },
            { "50Ksps", 50 },
            { "25Ksps", 25 },
            { "20Ksps", 20 },
            { "10Ksps", 10 },
            { "5Ksps", 5 },
            { "1Ksps", 1 },
        };

    public string DeviceName { get; set; } = "";

    public Dictionary<string, int> SampleRates { get; } = new Dictionary<string, int>() {
            { "256Ksps", 256 },
            { "128Ksps", 128 },
            { "64Ksps", 64 },
            { "32Ksps", 32 },
            { "16Ksps", 16 },
            { "8Ksps", 8 },
            { "4Ksps", 4 },
            { "2Ksps", 2 },
            { "1Ksps", 1 },
        };

    /// <summary>
    /// These codes (10 to 10000) are the values the stream's scaling switch selects on. Range 1 has
    /// a switch case but no entry here.
    /// </summary>
    public Dictionary<string, int> SignalCurrentRanges { get; } = new Dictionary<string, int>() {
            { "160 nA", 10 },
            { "1600nA", 100 },
            { "16uA", 1000 },
            { "160uA", 10000 },
        };

    public Dictionary<string, int> StreamModes { get; } = new Dictionary<string, int>() {
            { "Pore Current", (int)1 },
            { "Background Current", (int)2 },
            { "Total Current", (int)3 },
            { "Pore & Background Current", (int)4 },
        };

    public VcaEvents VcaThread = new VcaEvents();
    public VcaEvents ThreadSafe = new VcaEvents();
    protected bool _deviceConnected;

    protected double _spinDuration;
    protected int _deviceCount;
    protected int _tenmus;
    protected List<string> _deviceList;

    protected ManagementEventWatcher connectWatcher;
    protected ManagementEventWatcher disconnectWatcher;
    protected System.Timers.Timer _connectTimer;

    protected VcaCalibration f;

    protected string _SerialNumber;
    protected string _MFwVersion;
    protected int _VersionMajor;
    protected int _VersionMinor;

    /// <summary>
    /// The field initializer runs on the constructing thread. If that thread has no context, the
    /// value is null, the ?.Post calls below do nothing, and only the ThreadSafe handlers fire.
    /// </summary>
    private SynchronizationContext m_SyncContext = SynchronizationContext.Current;

    protected string ApplicationDataRoot {
      get {
        // Device data lives in fixed subfolders under the user's roaming application-data folder,
        // one folder per DeviceName. Path.Combine skips an empty name, so the files then sit
        // directly in the root.
        return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                              "Belvonia",
                              "VCA");
      }
    }

    protected string DeviceCalibrationFile {
      get {
        return Path.Combine(ApplicationDataRoot,
                              this.DeviceName,
                              "Calibration.bin");
      }
    }

    protected string DeviceSettingsFile {
      get {
        return Path.Combine(ApplicationDataRoot,
                              this.DeviceName,
                              "SettingsV2.bin");
      }
    }

    protected VcaDevice() {
      this.ComPort = "";
    }

    protected void OnConnect() {
      // The direct ThreadSafe handlers run first, on the calling thread. The VcaThread handlers
      // are only queued to the context and run afterwards.
      this.ThreadSafe.InvokeConnected(this.DeviceName);
      m_SyncContext?.Post(new SendOrPostCallback(this.HandleConnect),
                              m_SyncContext);
    }

    protected void OnConnectFailed() {
      this.ThreadSafe.InvokeConnectFailed();
      m_SyncContext?.Post(new SendOrPostCallback(this.HandleConnectFailed),
                              m_SyncContext);
    }

    protected void OnDisconnect() {
      ThreadSafe.InvokeDisconnected();
      m_SyncContext?.Post(new SendOrPostCallback(this.HandleDisconnect),
                              m_SyncContext);
    }

    private void EndAsyncEvent_Result(IAsyncResult iar) {
      VcaDevice.Result delegateInstance = (VcaDevice.Result)((AsyncResult)iar).AsyncDelegate;
      try {
        delegateInstance.EndInvoke(iar);
      }
      catch {
      }
    }

    private void EndAsyncEvent_NoParams(IAsyncResult iar) {
      NoParams delegateInstance = (NoParams)((AsyncResult)iar).AsyncDelegate;
      try {
        delegateInstance.EndInvoke(iar);
      }
      catch {
      }
    }

    private void HandleConnect(object state) {
      this.VcaThread.InvokeConnected(this.DeviceName);
    }

    private void HandleConnectFailed(object state) {
      this.VcaThread.InvokeConnectFailed();
    }

    private void HandleDisconnect(object state) {
      this.VcaThread.InvokeDisconnected();
    }

    /// <summary>
    /// Raised on the context thread. It publishes the stored _MFwVersion both through VcaThread and
    /// through this class's own FirmwareEvent.
    /// </summary>
    private void HandleFimwareEvent(object state) {
      this.VcaThread.InvokeFirmware(_MFwVersion);
      this.FirmwareEvent?.Invoke(_MFwVersion);
    }

    protected virtual void OnFirmwareEvent(string str) {
      // Passes the stored _MFwVersion to the ThreadSafe handlers and then posts the context-thread
      // delivery.
      this.ThreadSafe.InvokeFirmware(this._MFwVersion);
      m_SyncContext?.Post(new SendOrPostCallback(this.HandleFimwareEvent),
                              m_SyncContext);
    }

    protected virtual void OnMessage(string message) {
      this.Message?.Invoke(message);
    }

    protected virtual void OnNewData(float[][] data) {
      this.NewData?.Invoke(data);
    }

    public abstract VcaConnectState ConnectState { get; }

    public abstract int BackgroundCurrent { get; set; }
    public abstract int BackgroundCurrentRange { get; set; }
    public abstract int BackgroundSampleRate { get; set; }
    public abstract int ClampVoltage { get; set; }

    public abstract VcaCalibration DeviceCalibration { get; set; }

    public abstract VcaSamplingState SamplingState { get; }

    public abstract void RequestFirmwareVersion();

    public abstract bool Connect();

    public abstract void ConnectAvailableDevice();

    public abstract void Disconnect();

    public abstract List<object> ListUnopenDevices(uint flags);

    public abstract void Purge();

    public abstract int SampleRate { get; set; }

    public abstract int SignalCurrentRange { get; set; }

    public abstract void StartSampling(int mode, bool outputTextFile, string dataFilePrefix = "");

    public abstract bool StopSampling();

    public abstract void UpdateDevices();

  }

  /// <summary>
  /// Relays USB arrival and removal notifications for one fixed vendor/product ID pair as
  /// DeviceAdded and DeviceRemoved events, and logs each one.
  /// </summary>
  class VCADeviceMonitor
  {
    ExoidLogger.Logger _log;
    const string groupName = "VCA.DeviceMonitor";
    Velmezo.Windows.Devices devices = new Velmezo.Windows.Devices();
    UsbDeviceMonitor device_monitor = new UsbDeviceMonitor(0x0403, 0x6014);

    public VCADeviceMonitor(ExoidLogger.Logger log) {
      _log = log;
      device_monitor.DeviceAdded += OnDeviceAdded;
      device_monitor.DeviceRemoved += OnDeviceRemoved;
      devices.DeviceChange += OnDeviceChange;
    }

    public delegate void string_del(string s);

    public event string_del DeviceAdded;
    public event string_del DeviceRemoved;

    void OnDeviceAdded(string path) {
      // Subscribers are called first, then the path is logged.
      DeviceAdded(path);
      _log.Log("Device Added, path = " + path, groupName);
    }

    void OnDeviceRemoved(string path) {
      DeviceRemoved(path);
      _log.Log("Device Removed, path = " + path, groupName);
    }

    void OnDeviceChange() {
      // General device changes are only logged, not forwarded.
      _log.Log("Device change", groupName);
    }
  }

}
