/*
 * Controls a measurement device reached through an FTDI USB driver: it finds and opens the device,
 * keeps its settings and calibration in files, starts and stops sampling, streams samples to a
 * VcaStream, and can hand the device to a firmware bootloader. Caller threads never talk to the
 * driver themselves; they put command packets on _vcaTaskQueue through AddTaskToCommsQueue, which
 * starts DeviceCommsThread when it is not running. That thread runs a state machine that performs
 * an initiate/idle handshake, writes each packet, reads the expected reply and passes it to a
 * handler by packet type. The handlers update shared fields (version, packet sizes, sampling
 * flags) and set the events that ReadValue and SyncStopSampling wait on. While sampling, the idle
 * thread keeps polling for available bytes and queues a streaming packet for each full block,
 * whose payload goes to the data stream.
 */
namespace VCA
{
   using System;
   using System.Collections.Generic;
   using System.IO;
   using System.Management;
   using System.Text;
   using System.Threading;
   using ExoidLogger;
   using ProtoBuf;
   using TestFrameWork;

   /// <summary>
   /// Four kinds of thread share this object's state: callers, the comms thread, the async
   /// connect/disconnect thread and the bootloader thread. Most public entry points serialise on
   /// lock(this), and the settings properties lock the current _deviceSettings instance.
   /// </summary>
   public class VcaControl : VcaDevice, ITestObject
   {
      // Variables //
      //
      private VcaError m_ErrorCode;
      /// <summary>
      /// Moves through Connecting to Connected or back to Disconnected; CanConnect refuses a new
      /// connection unless this is Disconnected.
      /// </summary>
      private VcaConnectState m_ConnectState = VcaConnectState.Disconnected;
      /// <summary>
      /// Set to Sampling only when the device acknowledges a start IZ_MODE_WRITE, and back to Idle
      /// by SyncStopSampling, SyncDisconnect or AbortSampling.
      /// </summary>
      private VcaSamplingState m_SamplingState = VcaSamplingState.Idle;
      /// <summary>
      /// Allows one async connect or disconnect at a time; the worker thread itself puts it back to
      /// AsyncIdle when it finishes.
      /// </summary>
      private AsyncOpType m_AsncOp = AsyncOpType.AsyncIdle;
      /// <summary>
      /// Speeds the device can report in its IZ_SAMPLE_RATE_WRITE acknowledgement; GetSpeedIndex
      /// returns the position of a speed here, and that position selects the entry of
      /// sm_packetSizes with the same index.
      /// </summary>
      private static UInt32[] sm_samplingSpeedArray = new UInt32[]
      {
         1,
         2,
         4,
         8,
         16,
         32,
         64,
         128,
         256
      };
      /// <summary>
      /// Expected data bytes per streaming block for each speed in sm_samplingSpeedArray at the
      /// same index, for example speed 16 at index 4 gives 12800 bytes. Speeds 32, 64 and 128 all
      /// map to 25600, and 256 maps to 51200.
      /// </summary>
      private static UInt32[] sm_packetSizes = new UInt32[]
      {
         800,
         1600,
         3200,
         6400,
         12800,
         25600,
         25600,
         25600,
         51200
      };
      /// <summary>
      /// Data size of the first block after a start acknowledgement (reset to 0 there); later
      /// blocks are compared with it to detect unequal packets.
      /// </summary>
      private UInt32 m_packetSize;
      /// <summary>
      /// Set from the reported speed when the sample-rate write is acknowledged; a bytes-available
      /// reply is accepted only when it equals this plus the 10 bytes of overhead.
      /// </summary>
      private UInt32 m_expectedPacketSize;
      private UInt32 m_samplingSpeed = 0;
      private bool m_unequalDataPackets = false;
      private bool m_packetErrors = false;
      /// <summary>
      /// Static, so it applies to every instance. When true, ConnectInit creates a raw receive log
      /// file and Fetch appends received buffers to it.
      /// </summary>
      private static bool m_USBLogEnabled = false;
      //
      // Threads:
      //
      private Thread m_AsyncThread = null;
      /// <summary>
      /// Created lazily by AddTaskToCommsQueue; it runs DeviceCommsThread until fContinue is
      /// cleared.
      /// </summary>
      private Thread pThreadDeviceComms = null;

      /// <summary>
      /// Static, so each new instance replaces it; the constructor attaches that instance's add and
      /// remove handlers.
      /// </summary>
      private static VCADeviceMonitor m_VcaDeviceMonitor;

      /// <summary>
      /// When false, LoadDeviceSettings uses defaults and SaveDeviceSettings writes nothing,
      /// although calibration is still saved.
      /// </summary>
      public bool PersistSettings { get; set; } = true;
      private Logger _log;

      private readonly FtdiDriver _deviceDriver;

      private readonly BootLoaderStateMachine _bootLoader;
      /// <summary>
      /// Runs BootlLoaderProcess; ConnectBootloader starts a new one only when none is alive.
      /// </summary>
      protected Thread pBootLoaderStateMachineThread = null;

      protected string _dataDirectory;
      /// <summary>
      /// The constructor replaces this placeholder with a "VCA Data" folder under the user's
      /// Personal folder, and Connect(flag, outputDir) overwrites it; both the USB log and new data
      /// streams are created in it.
      /// </summary>
      public string DataDirectory { get; set; } = " ";

      private enum AsyncOpType
      {
         AsyncIdle,
         AsyncConnect,
         AsyncDisconnect
      }

      /// <summary>
      /// Chooses which device identifier the driver lists or matches; ListToFtdiFlag turns each
      /// value into the driver's flag word.
      /// </summary>
      public enum DEV_LIST
      {
         LIST_SERIAL,
         LIST_DESCRIPTION,
         LIST_NUMBER
      };

      private Dictionary<string, int> mInputFilterValues = new Dictionary<string, int>
      {
         { "125KHz BP", 125 },
         { "100KHz BP", 100 },
         { "50KHz BP", 50 },
         { "10KHz LP", 10 }
      };
      /// <summary>
      /// The settings currently in force; the settings file is written from this object and the
      /// single-setting properties change it in place.
      /// </summary>
      private VcaSettings _deviceSettings = VcaSettings.DefaultSettings();
      /// <summary>
      /// Result of _deviceSettings.Update in the DeviceSettings setter; SendDeviceSettings queues
      /// only this object's write packets.
      /// </summary>
      private VcaSettings _deviceSettingsPending = VcaSettings.DefaultSettings();
      /// <summary>
      /// Null until LoadDeviceCalibration runs on connect, and reset to null when the driver fails
      /// to open.
      /// </summary>
      private VcaCalibration _deviceCalibration = null;
      /// <summary>
      /// Counts visits to the comms Error state. It is reset on every successful open and on every
      /// pass through Receiving, and a count above 20 turns the next error into FatalError and
      /// stops the comms thread.
      /// </summary>
      private int m_fatelErrorCount = 0;

      private FileStream m_usbLog = null;
      /// <summary>
      /// One stream per sampling run, made by SetNewDataStream and halted when sampling stops or a
      /// new run starts.
      /// </summary>
      private VcaStream _dataStream;
      private readonly VcaTaskQueue _vcaTaskQueue;
      /// <summary>
      /// States of DeviceCommsThread. A write goes TransmitInitiate, TransmitReadStatus,
      /// TransmitCheckStatus, TransmitWait and Transmit; the reply goes ReceiveInitiate through
      /// Receive and Receiving to Process; Idle picks the next task, and CloseWait and Close end
      /// the thread.
      /// </summary>
      private enum DeviceComms_State_t
      {
         Idle,
         TransmitInitiate,
         TransmitReadStatus,
         TransmitCheckStatus,
         TransmitWait,
         Transmit,
         ReceiveInitiate,
         ReceiveReadStatus,
         ReceiveCheckStatus,
         ReceiveWait,
         Receive,
         Receiving,
         Process,
         ReconfigureSpi,
         Error,
         Close,
         CloseWait,
         Closed
      }
      public enum VcaError
      {
         NoError,
         TimeoutNoResponse,
         ConnectNoDevice,
         ConnectFTDIError,
         ConnectCommsError,
         FatalError
      }
      private Queue<byte> queue = new Queue<byte>();

      /// <summary>
      /// Written by the comms thread for the *_READ commands just before m_reposnse is set, and
      /// read by ReadValue after the wait succeeds.
      /// </summary>
      private int m_read_value = 0;
      /// <summary>
      /// Held by SyncStopSampling from the reset of m_StopSamplingEvent until the stop
      /// acknowledgement arrives or times out, so two stop requests cannot share the event.
      /// </summary>
      private Mutex m_StopSamplingMutext = new Mutex();
      /// <summary>
      /// Set by ProcessCommandResponsePacket when the device acknowledges a stop (IZ_MODE_WRITE
      /// with value 0).
      /// </summary>
      private ManualResetEvent m_StopSamplingEvent = new ManualResetEvent(false);
      /// <summary>
      /// Makes ReadValue calls one at a time, so each read has only one outstanding reply feeding
      /// m_read_value and m_reposnse.
      /// </summary>
      private Mutex m_readmutex = new Mutex();
      private Mutex m_verReadmutex = new Mutex();
      private ManualResetEvent m_reposnse = new ManualResetEvent(false);
      /// <summary>
      /// Keeps the comms loop running. CreatreThread sets it; it is cleared by the Close state, a
      /// fatal Error, SyncDisconnect and VcaConnectRecover.
      /// </summary>
      private bool fContinue;

      /// <summary>
      /// Seconds per sample, worked out as 1 / (kHz * 1000): 250 kHz gives 4.0E-6, the starting
      /// value. It is recomputed when settings are assigned and when a data stream is created.
      /// </summary>
      private float TS_INTERVAL = 4.0E-6f;
      /// <summary>
      /// Environment.TickCount in milliseconds at the start acknowledgement; SampleTime subtracts
      /// it from the stop tick.
      /// </summary>
      private long m_startSampleTick;
      private long m_stopSampleTick;

      /// <summary>
      /// Compared with the current state on each loop pass, so sleep_timeout_count is reset to 0
      /// whenever the state changes.
      /// </summary>
      private DeviceComms_State_t _DeviceComms_PreviousState = DeviceComms_State_t.Closed;

      /// <summary>
      /// Incremented once for each valid firmware-version reply; ReadVersion resets it and succeeds
      /// when it is non-zero.
      /// </summary>
      private Counter m_VersionReplyCounter = new Counter("VersionReply");
      private Counter m_PacketErrorsCounter = new Counter("PacketErrors");
      private Counter m_FailedCommands = new Counter("FailedCommandCount");

      public Counter PacketErrorsCounter { get { return m_PacketErrorsCounter; } }

      /// <summary>
      /// Only the version-reply counter is registered here, so GetCounterValue finds just that one.
      /// </summary>
      private Dictionary<string, Counter> m_CounterLookup = new Dictionary<string, Counter>();

      private const string groupNameConnect = "VcaControl.Connect";
      private const string groupNameComms = "VcaControl.Comms";
      private const string groupNameCommsData = "VcaControl.Comms.DataPacketSize";
      private VcaCommandPacket.VcaCommand[] mCmdList = (VcaCommandPacket.VcaCommand[]) Enum.GetValues(typeof(VcaCommandPacket.VcaCommand));

      /// <summary>
      /// Starts Closed; CreatreThread sets Idle before starting the comms thread.
      /// </summary>
      private DeviceComms_State_t _DeviceComms_State = DeviceComms_State_t.Closed;

      /// <summary>
      /// Subscriptions go straight to the bootloader state machine, which raises the progress
      /// events itself.
      /// </summary>
      public event BootLoaderStateMachine.BootUpgradeProgress UpgradeProgress
      {
         add { _bootLoader.UpgradeProgress += value; }
         remove { _bootLoader.UpgradeProgress -= value; }
      }

      public event BootLoaderStateMachine.BootUpgradeState UpgradeState
      {
         add { _bootLoader.UpgradeState += value; }
         remove { _bootLoader.UpgradeState -= value; }
      }

      /// <summary>
      /// The driver, bootloader and device monitor must exist before the watchers and handlers are
      /// attached. The WMI watchers start listening here, and bootloader messages are routed to
      /// OnMessage through VcaLog.
      /// </summary>
      public VcaControl(Logger log)
      {
         _log = log;
         _deviceDriver = new FtdiDriver(log);
         _bootLoader = new BootLoaderStateMachine(log);
         m_VcaDeviceMonitor = new VCADeviceMonitor(log);
         LogInfo("VcaControl.VcaControl ()");
         DataDirectory = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "VCA Data");

         m_CounterLookup.Add(m_VersionReplyCounter.Name, m_VersionReplyCounter);

         _vcaTaskQueue = new VcaTaskQueue();
         SetConnectionWatcher();
         SetDisconnectionWatcher();
         _bootLoader.Message += VcaLog;

         m_VcaDeviceMonitor.DeviceAdded += OnDeviceAdded;
         m_VcaDeviceMonitor.DeviceRemoved += OnDeviceRemoved;
      }

      /// <summary>
      /// True whenever m_ErrorCode holds anything other than NoError; ResetError and SetError
      /// change the code.
      /// </summary>
      public bool Error
      {
         get
         {
            return m_ErrorCode != VcaError.NoError;
         }
      }

      public bool Ok
      {
         get
         {
            return m_ErrorCode == VcaError.NoError;
         }
      }

      private VcaError ErrorCode
      {
         get
         {
            return m_ErrorCode;
         }
      }

      // Properties //
      //
      public override int BackgroundCurrent
      {
         get
         {
            lock (_deviceSettings)
            {
               return _deviceSettings?.BackgroundCurrValue ?? 0;
            }
         }
         // Applies the value locally, saves the settings file and queues the single matching write
         // packet. Unlike the DeviceSettings setter, it does not check _deviceConnected before
         // queuing.
         set
         {
            lock (_deviceSettings)
            {
               LogInfo(String.Format("VcaControl.BackgroundCurrent.set {0}", value));
               _deviceSettings.BackgroundCurrValue = value;
               SaveDeviceSettings();
               AddTaskToCommsQueue(_deviceSettings.BackgroundCurrentValueCommandPacket);
            }
         }
      }

      /// <summary>
      /// Follows the same pattern as BackgroundCurrent: the getter returns 0 when nothing is
      /// stored, and the setter stores, saves and queues one write packet.
      /// </summary>
      public override int BackgroundCurrentRange
      {
         get
         {
            lock (_deviceSettings)
            {
               return _deviceSettings?.BackgroundCurrRange ?? 0;
            }
         }
         set
         {
            lock (_deviceSettings)
            {
               LogInfo(String.Format("VcaControl.BackgroundCurrentRange.set {0}", value));
               _deviceSettings.BackgroundCurrRange = value;

               SaveDeviceSettings();
               AddTaskToCommsQueue(_deviceSettings.BackgroundCurrentRangeCommandPacket);
            }
         }
      }

      /// <summary>
      /// The setter's log entry labels the value in nA; the range is stored and sent unchanged.
      /// </summary>
      public override int SignalCurrentRange
      {
         get
         {
            lock (_deviceSettings)
            {
               return _deviceSettings?.SignalCurrRange ?? 0;
            }
         }
         set
         {
            lock (_deviceSettings)
            {
               LogInfo(String.Format("VcaControl.SignalCurrentRange.set {0} nA", value));
               _deviceSettings.SignalCurrRange = value;
               SaveDeviceSettings();
               AddTaskToCommsQueue(_deviceSettings.SignalCurrentRangeCommandPacket);
            }
         }
      }

      /// <summary>
      /// The setter stores the background rate, saves it and queues the matching write command.
      /// </summary>
      public override int BackgroundSampleRate
      {
         get
         {
            lock (_deviceSettings)
            {
               return _deviceSettings?.BackgroundSampleRate ?? 0;
            }
         }
         set
         {
            lock (_deviceSettings)
            {
               LogInfo(String.Format("VcaControl.BackgroundSampleRate.set {0}", value));
               _deviceSettings.BackgroundSampleRate = value;
               SaveDeviceSettings();
               AddTaskToCommsQueue(_deviceSettings.BackgroundSampleRateCommandPacket);
            }
         }
      }

      /// <summary>
      /// Stored with its sign inverted and inverted again on read: setting 50 stores -50 and the
      /// getter returns 50. The getter returns 0 when no voltage is stored.
      /// </summary>
      public override int ClampVoltage
      {
         get
         {
            lock (_deviceSettings)
            {
               return _deviceSettings?.ClampVoltage.HasValue == true ? -1 * _deviceSettings.ClampVoltage.Value : 0;
            }
         }
         set
         {
            lock (_deviceSettings)
            {
               LogInfo(String.Format("VcaControl.ClampVoltage.set = {0} mV", value));
               _deviceSettings.ClampVoltage = -1 * value;
               SaveDeviceSettings();
               AddTaskToCommsQueue(_deviceSettings.ClampVoltageCommandPacket);
            }
         }
      }

      /// <summary>
      /// Read as kHz by the log and by the TS_INTERVAL formula. This setter does not update
      /// TS_INTERVAL; SetNewDataStream recomputes it when the next sampling run starts.
      /// </summary>
      public override int SampleRate
      {
         get
         {
            lock (_deviceSettings)
            {
               return _deviceSettings != null ? _deviceSettings.SampleRate.Value : 1;
            }
         }
         set
         {
            lock (_deviceSettings)
            {
               LogInfo(String.Format("VcaControl.SampleRate.set = {0} kHz", value));
               _deviceSettings.SampleRate = value; 
               SaveDeviceSettings();
               AddTaskToCommsQueue(_deviceSettings.SampleRateCommandPacket);
            }
         }
      }

      /// <summary>
      /// Returns 0 when no sampling run has created a stream yet.
      /// </summary>
      public ulong SampleCount
      {
         get
         {
            lock (this)
            {
               return (ulong)(_dataStream != null ? _dataStream.SampleCount : 0);
            }
         }
      }

      /// <summary>
      /// Milliseconds between the start and stop acknowledgements, taken from the two
      /// Environment.TickCount values.
      /// </summary>
      public ulong SampleTime
      {
         get
         {
            return (ulong)(m_stopSampleTick - m_startSampleTick);
         }
      }

      public double SampleAverage
      {
         get
         {
            if (_dataStream == null)
            {
               return 0.0;
            }
            return _dataStream.SampleAverage;
         }
      }

      public int PacketSize
      {
         get
         {
            return (int)m_packetSize;
         }
      }

      /// <summary>
      /// Set when a later streaming block's data size differs from the first block of the run.
      /// </summary>
      public bool PacketSizeError
      {
         get
         {
            return m_unequalDataPackets;
         }
      }

      /// <summary>
      /// Clears only the flag; PacketErrorsCounter keeps its count.
      /// </summary>
      public void ResetPacketErrors()
      {
         m_packetErrors = false;
      }

      public bool PacketErrors
      {
         get
         {
            return m_packetErrors;
         }
      }

      /// <summary>
      /// Each Read* property does a blocking round trip to the device through ReadValue while
      /// holding lock(this). It throws when not connected or when sampling, and throws
      /// VCACommsError if no reply arrives within 1 s.
      /// </summary>
      public int ReadInputFilter
      {
         get
         {
            lock (this)
            {
               LogInfo("VCAControl.ReadInputFilter");
               return ReadValue(VcaCommandPacket.VcaCommand.IZ_INPUT_FILTER_READ);
            }
         }
      }

      public int ReadSampleRate
      {
         get
         {
            lock (this)
            {
               LogInfo("VCAControl.ReadSampleRate");
               return ReadValue(VcaCommandPacket.VcaCommand.IZ_SAMPLE_RATE_READ);
            }
         }
      }

      public int ReadClampVoltage
      {
         get
         {
            lock (this)
            {
               LogInfo("VCAControl.ReadClampVoltage");
               return ReadValue(VcaCommandPacket.VcaCommand.IZ_CLAMP_VOLTAGE_READ);
            }
         }
      }

      public int ReadSignalCurrentRange
      {
         get
         {
            lock (this)
            {
               LogInfo("VCAControl.ReadSignalCurrentRange");
               return ReadValue(VcaCommandPacket.VcaCommand.IZ_SIGNAL_CURR_RNG_NA_READ);
            }
         }
      }

      public int ReadBackgroundCurrentRange
      {
         get
         {
            lock (this)
            {
               LogInfo("VCAControl.ReadBackgroundCurrentRange");
               return ReadValue(VcaCommandPacket.VcaCommand.IZ_BACKGND_CURR_RANGE_READ);
            }
         }
      }

      public int ReadBackgroundCurrent
      {
         get
         {
            lock (this)
            {
               LogInfo("VCAControl.ReadBackgroundCurrent");
               return ReadValue(VcaCommandPacket.VcaCommand.IZ_BACKGND_CURR_VAL_READ);
            }
         }
      }

      public int ReadBackgroundSampleRate
      {
         get
         {
            lock (this)
            {
               LogInfo("VCAControl.ReadBackgroundSampleRate");
               return ReadValue(VcaCommandPacket.VcaCommand.IZ_BACKGROUND_SAMPLE_RATE_READ);
            }
         }
      }

      public override VcaConnectState ConnectState { get { return m_ConnectState; } }

      public override VcaSamplingState SamplingState { get { return m_SamplingState; } }

      /// <summary>
      /// The getter returns the live settings object. The setter merges the value through Update,
      /// keeps the changes it returns as pending, recomputes TS_INTERVAL and saves the file. It
      /// queues the pending writes only when there are some and the device is already connected.
      /// </summary>
      public VcaSettings DeviceSettings
      {
         get
         {
            lock (_deviceSettings)
            {
               return _deviceSettings;
            }
         }
         set
         {
            lock (_deviceSettings)
            {
               if (_deviceSettings == null)
               {
                  _deviceSettings = new VcaSettings();
               }

               _deviceSettingsPending = _deviceSettings.Update(value);
               if (_deviceSettings.SampleRate.HasValue)
               {
                  TS_INTERVAL = 1.0f / (_deviceSettings.SampleRate.Value * 1000);
               }
               SaveDeviceSettings();

               //
               // Only send when things have changed.
               //
               if (_deviceSettingsPending.GetWriteCommandPackets().Count > 0)
               {
                  // During connection _deviceConnected is still false while LoadDeviceSettings
                  // runs this setter, so nothing is sent here then; ConnectInit1 sends the pending
                  // packets itself straight afterwards.
                  if (_deviceConnected)
                  {
                     SendDeviceSettings();
                  }
               }
               else
               {
                  OnMessage("NO CHANGED SETTINGS");
               }
            }
         }
      }

      /// <summary>
      /// Setting the calibration writes it to DeviceCalibrationFile at once, whatever
      /// PersistSettings says.
      /// </summary>
      public override VcaCalibration DeviceCalibration
      {
         get
         {
            return _deviceCalibration;
         }
         set
         {
            LogInfo("DeviceCalibration: set");
            _deviceCalibration = value;
            SaveDeviceCalibration();
         }
      }

      /// <summary>
      /// Throws VCAException for any name not in m_CounterLookup.
      /// </summary>
      public ulong GetCounterValue(string name)
      {
         lock (this)
         {
            Counter counter;
            if (!m_CounterLookup.TryGetValue(name, out counter))
            {
               throw new VCAException("No VCA counter with that name");
            }

            return counter.Count;
         }
      }

      // Methods //
      //
      public override void UpdateDevices()
      {
         // Rebuilds _deviceList with this device's own name first when connected. While sampling
         // it returns with only that entry, so the driver is not asked for a list during
         // streaming. Exceptions are logged and may leave the list partly filled.
         lock (this)
         {
            LogInfo("VcaControl.UpdateDevices");
            try
            {
               // List All-the available devices:
               if (_deviceList == null)
               {
                  _deviceList = new List<string>();
               }

               _deviceList.Clear();

               // Add myself to the list:
               if (IsConnected)
               {
                  _deviceList.Add(DeviceName);
               }

               if (IsSampling)
               {
                  return;
               }

               // Find any other devices.
               const DEV_LIST flag = DEV_LIST.LIST_SERIAL;
               List<object> something = ListUnopenDevices(flag);
               if (something != null)
               {
                  foreach (object item in something)
                  {
                     _deviceList.Add(string.Format("{0}", item));
                  }
               }
            }
            catch (Exception ex)
            {
               LogException(ex);
            }
         }
      }

      /// <summary>
      /// Converts the raw flags to DEV_LIST and returns null instead of throwing when listing
      /// fails.
      /// </summary>
      public override List<object> ListUnopenDevices(uint flags)
      {
         lock (this)
         {
            try
            {
               LogInfo(String.Format("VcaControl.ListUnopenDevices (flags={0})", (DEV_LIST)flags));
               return ListUnopenDevices((DEV_LIST)flags);
            }
            catch (Exception ex)
            {
               LogException(ex);
            }
            return null;
         }
      }
      //
      // List the  unopen devices.
      //
      public List<Object> ListUnopenDevices(DEV_LIST flags)
      {
         // Also records how many devices were listed in _deviceCount, using 0 for a null or empty
         // list.
         lock (this)
         {
            try
            {
               LogInfo(String.Format("VcaControl.ListUnopenDevices(flags={0})", flags));

               List<object> _strTemp = _deviceDriver.ListUnopenDevices(ListToFtdiFlag(flags));

               _deviceCount =
               _strTemp != null &&
               _strTemp.Count > 0
               ? _strTemp.Count
               : 0;

               return _strTemp;
            }
            catch (Exception ex)
            {
               LogException(ex);
            }
            return null;
         }
      }

      //
      // Device commands
      //
      public override void StartSampling(int mode, bool outputTextFile, string dataFilePrefix = "")
      {
         // Binary data output is the opposite of text output here: outputTextFile true gives
         // outputData false, and the other way round.
         LogInfo("VcaControl.StartSampling");
         StartSampling(mode, outputTextFile, !outputTextFile, dataFilePrefix);
      }

      /// <summary>
      /// Returns as soon as the start command is queued; sampling state changes only when the
      /// device acknowledges. On an exception the new stream is dropped and the exception is
      /// rethrown.
      /// </summary>
      public void StartSampling(int mode, bool outputTextFile, bool outputData, string dataFilePrefix = "")
      {
         lock (this)
         {
            try
            {
               LogInfo("VcaControl.StartSampling");
               SyncStartSampling(mode, outputTextFile, outputData, dataFilePrefix);
            }
            catch (Exception ex)
            {
               LogInfo("Exception in VcaControl.StartSampling");
               LogException(ex);
               _dataStream = null;
               throw;
            }
         }
      }

      /// <summary>
      /// Returns false if the stop times out or throws; the exception is logged, not passed on.
      /// </summary>
      public override bool StopSampling()
      {
         lock (this)
         {
            try
            {
               LogInfo("VCAControl.StopSampling");
               return SyncStopSampling();
            }
            catch (Exception ex)
            {
               LogException(ex);
            }
            return false;
         }
      }

      /// <summary>
      /// True means only that the connect thread was started. The outcome comes later through
      /// ConnectState and the connect events, after up to 4 attempts with 4 s pauses between them.
      /// </summary>
      public bool BeginConnect()
      {
         lock (this)
         {
            try
            {
               LogConnectInfo("VCAControl.BeginConnect");
               ResetError();
               if (!CanConnect())
               {
                  return false;
               }

               //
               // start async connect thread
               //
               if (!BeingAsyncOp(AsyncOpType.AsyncConnect))
               {
                  //
                  // fail
                  //
                  return false;
               }
               //
               // we sucsessfuly opened an async connect thread
               //
               return true;
            }
            catch (Exception ex)
            {
               LogException(ex);
               return false;
            }
         }
      }

      /// <summary>
      /// Refused unless fully Connected and no other async operation is running.
      /// </summary>
      public bool BeginDisconnect()
      {
         lock (this)
         {
            LogConnectInfo("VCAControl.BeginDisconnect");

            //
            // Can only disconnect if connected.
            //
            if (m_ConnectState != VcaConnectState.Connected)
            {
               //
               // fail
               //
               return false;
            }
            //
            // start async disconnect thread
            //
            if (!BeingAsyncOp(AsyncOpType.AsyncDisconnect))
            {
               //
               // fail
               //
               return false;
            }

            //
            // we sucsessfuly opened an async disconnect thread
            //
            return true;
         }
      }

      /// <summary>
      /// Connects to the DeviceName and DeviceIndex already set, using serial-number matching; an
      /// empty DeviceName makes it return false.
      /// </summary>
      public override bool Connect()
      {
         lock (this)
         {
            LogConnectInfo("VCAControl.Connect");
            ResetError();
            if (!CanConnect())
            {
               return false;
            }

            return SyncConnect();
         }
      }

      /// <summary>
      /// Opens the first unopened device found, trying up to try_count times (20 by default) with 4
      /// s pauses between failures.
      /// </summary>
      public bool ConnectDevice0(int try_count = 20)
      {
         lock (this)
         {
            LogConnectInfo("VCAControl.ConnectDevice0");
            ResetError();
            if (!CanConnect())
            {
               return false;
            }

            return SyncConnectDevice0(try_count);
         }
      }

      /// <summary>
      /// Sets DataDirectory before opening so the USB log and later data streams use outputDir.
      /// </summary>
      public bool Connect(DEV_LIST flag, string outputDir)
      {
         lock (this)
         {
            LogConnectInfo("VCAControl.Connect");
            ResetError();
            if (!CanConnect())
            {
               return false;
            }

            return SyncConnect(flag, outputDir);
         }
      }

      /// <summary>
      /// Takes no lock itself; SyncDisconnect locks this object.
      /// </summary>
      public override void Disconnect()
      {
         LogConnectInfo("VCAControl.Disconnect");
         SyncDisconnect();
      }

      /// <summary>
      /// The timer is created once with a 5000 ms interval. Its handler stops it and makes one
      /// connection attempt, so each call gives a single attempt about 5 s later.
      /// </summary>
      public override void ConnectAvailableDevice()
      {
         lock (this)
         {
            LogConnectInfo("VCAControl.ConnectAvailableDevice");
            ResetError();
            if (_connectTimer == null)
            {
               _connectTimer = new System.Timers.Timer();
               _connectTimer.Interval = 5000;
               _connectTimer.Elapsed += OnConnectTimerTick;
            }

            if (_connectTimer != null && !_connectTimer.Enabled)
            {
               _connectTimer.Start();
            }
         }
      }


      /// <summary>
      /// Rejects a missing file and any extension other than ".hex"; the comparison is
      /// case-sensitive, so ".HEX" is refused. It queues the restart command first; when the comms
      /// thread sends it, ReconfigureSpi switches the driver to bootloader SPI before the
      /// bootloader's packets arrive.
      /// </summary>
      public bool ConnectBootloader(string firmwareFile)
      {
         lock (this)
         {
            LogInfo("VCAControl.ConnectBootloader(firmwareFile = " + firmwareFile + ")");
            if (string.IsNullOrEmpty(firmwareFile))
            {
               OnMessage("Firmware file not specified");
               return false;
            }
            if (Path.GetExtension(firmwareFile) != ".hex")
            {
               OnMessage("Firmware file not *.hex");
               return false;
            }

            //
            // Restart the embedded controller, put it in the bootloader.
            //
            AddTaskToCommsQueue(new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_BOOTLOADER_RESTART_WRITE, 0, 2));
            _bootLoader.FirmwareFile = firmwareFile;
            _bootLoader.Begin();
            if (pBootLoaderStateMachineThread == null || !pBootLoaderStateMachineThread.IsAlive)
            {
               LogInfo("Creating Bootloader Thread");
               pBootLoaderStateMachineThread = new Thread(BootlLoaderProcess);
               pBootLoaderStateMachineThread.Start();
            }
            return true;
         }
      }

      /// <summary>
      /// Cancels the bootloader state machine and returns the driver's result of switching SPI back
      /// to application mode.
      /// </summary>
      public bool DisconnectBootloader()
      {
         lock (this)
         {
            LogInfo("VCAControl.DisconnectBootloader");
            _bootLoader.Cancel();
            return _deviceDriver.setSPI_Application();
         }
      }

      /// <summary>
      /// Same request as RequestFirmwareVersion, but it throws when not connected or while
      /// sampling. Neither waits: the reply updates the version fields later, on the comms thread.
      /// </summary>
      public void RequestReadVersion()
      {
         lock (this)
         {
            LogInfo("VCAControl.RequestReadVersion");
            if (!IsConnected)
            {
               throw new VCAException("Not Connected");
            }

            if (IsSampling)
            {
               throw new VCAException("RequestReadVersion called while Sampling");
            }

            AddTaskToCommsQueue(new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_FIRMWARE_VERSION_READ, 0, 2));
         }
      }

      public override void RequestFirmwareVersion()
      {
         lock (this)
         {
            LogInfo("VCAControl.RequestFirmwareVersion");
            AddTaskToCommsQueue(new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_FIRMWARE_VERSION_READ, 0, 2));
         }
      }

      public override void Purge()
      {
         lock (this)
         {
            LogInfo("VCAControl.Purge");
            _deviceDriver.Purge();
         }
      }

      // Event-handlers		//

      //
      //  Device is added.
      //
      private void OnDeviceAdded(string path)
      {
         LogInfo("VCAControl.OnDeviceAdded");
         InvokeDevicesChanged();
      }

      /// <summary>
      /// Matches the text after the last backslash of the removal path against _SerialNumber; for
      /// "X\\ABC123" it compares "ABC123". A match aborts any sampling, clears a fatal error and
      /// disconnects. Any path containing a backslash then raises the devices-changed notification.
      /// </summary>
      private void OnDeviceRemoved(string path)
      {
         LogInfo("VCAControl.OnDeviceRemoved");
         int i = path.LastIndexOf('\\');
         if (i == -1)
         {
            LogError("VCAControl.OnDeviceRemoved VCA.OnDeviceRemoved got device path with no \\");
            return;
         }

         if (path.Substring(i + 1) == _SerialNumber)
         {
            LogInfo("VCAControl.OnDeviceRemoved. Usb Device removed on connected device");
            if (m_SamplingState != VcaSamplingState.Idle)
            {
               LogInfo("VCAControl.OnDeviceRemoved. VCA was sampling when usb was disconnected");
               AbortSampling();
            }

            if (m_ErrorCode == VcaError.FatalError)
            {
               LogInfo("VCAControl.OnDeviceRemoved. VCA in error state, reseting error.");
               m_ErrorCode = VcaError.NoError;
            }

            Disconnect();
         }
         InvokeDevicesChanged();
         LogInfo("VCAControl.OnDeviceRemoved. Exit");
      }

      // Private Methods
      //
      private bool BeingAsyncOp(AsyncOpType type)
      {
         // Only one async operation at a time: a second request while one is running returns false
         // without starting a thread.
         LogInfo("VCAControl.BeingAsyncOp");
         if (m_AsncOp != AsyncOpType.AsyncIdle)
         {
            return false;
         }
         m_AsncOp = type;

         switch (m_AsncOp)
         {
            case AsyncOpType.AsyncConnect: BeginAsyncConnect(); break;
            case AsyncOpType.AsyncDisconnect: BeginAsyncDisconnect(); break;
            default: return false;
         }

         return true;
      }

      private void BeginAsyncConnect()
      {
         LogConnectInfo("VCAControl.BeginAsyncConnect");
         m_AsyncThread = new Thread(AsyncConnect);
         m_AsyncThread.Start();
      }

      private void BeginAsyncDisconnect()
      {
         m_AsyncThread = new Thread(AsyncDisconnect);
         m_AsyncThread.Start();
      }

      /// <summary>
      /// Uses only 4 connection attempts, fewer than the synchronous default of 20.
      /// </summary>
      private void AsyncConnect()
      {
         SyncConnectDevice0(4);
         m_AsyncThread = null;
         m_AsncOp = AsyncOpType.AsyncIdle;
      }

      private void AsyncDisconnect()
      {
         SyncDisconnect();
         m_AsyncThread = null;
         m_AsncOp = AsyncOpType.AsyncIdle;
      }

      // Utilities
      //
      private void SetConnectionWatcher()
      {
         // WMI Win32_DeviceChangeEvent with EventType 2 reports a device arrival; this handler
         // only logs, and device additions reach the code through m_VcaDeviceMonitor instead.
         WqlEventQuery query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
         connectWatcher = new ManagementEventWatcher();

         connectWatcher.EventArrived += Watcher_EventArrived;
         connectWatcher.Query = query;
         connectWatcher.Start();
      }

      /// <summary>
      /// EventType 3 reports a device removal; the handler raises the disconnect event for any
      /// removal, with no check of which device went away.
      /// </summary>
      private void SetDisconnectionWatcher()
      {
         disconnectWatcher = new ManagementEventWatcher();
         WqlEventQuery query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");

         disconnectWatcher.EventArrived += DisconnectWatcher_EventArrived;
         disconnectWatcher.Query = query;
         disconnectWatcher.Start();
      }

      private void DisconnectWatcher_EventArrived(object sender, EventArrivedEventArgs e)
      {
         LogInfo("VCAControl.DisconnectWatcher_EventArrived");

         //
         // Call OnDisconnect using UI thread
         //
         InvokeDisconnectEvent();
      }

      private void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
      {
         LogInfo("VCAControl.Watcher_EventArrived");
      }

      /// <summary>
      /// Stopping the timer first makes each ConnectAvailableDevice call yield one attempt instead
      /// of one every 5 s.
      /// </summary>
      private void OnConnectTimerTick(object sender, EventArgs e)
      {
         _connectTimer.Stop();
         ConnectDevice0Private();
      }

      /// <summary>
      /// Both the driver flag and the connect state must show disconnected, so Connecting and
      /// Disconnecting also block a new connection.
      /// </summary>
      private bool CanConnect()
      {
         if (_deviceConnected)
         {
            //
            // already connected
            //
            return false;
         }

         if (m_ConnectState != VcaConnectState.Disconnected)
         {
            return false;
         }
         return true;
      }

      /// <summary>
      /// Throws before any command is queued, so a refused read never leaves a reply waiting in the
      /// queue.
      /// </summary>
      private void CanReadParam()
      {
         LogInfo("CanReadParam");
         if (!_deviceConnected)
         {
            LogError("CanReadParam: Attempt to read a param when not connected to a device");
            throw new VCAException("Attempt to read a param when not connected to a device");
         }

         if (IsSampling)
         {
            LogError("CanReadParam: Attempt to read a param when not connected to a device");
            throw new VCAException("Attempt to read a param when device is sampling");
         }
      }

      /// <summary>
      /// Sets Connecting before the attempt; Connect(flag) then ends in Connected or Disconnected
      /// through ConnectInit.
      /// </summary>
      private bool SyncConnect()
      {
         lock (this)
         {
            LogConnectInfo("SyncConnect");
            if (_deviceConnected)
            {
               LogConnectInfo("Connect() returning bacause already connected");
               return false;
            }

            SetConnectState(VcaConnectState.Connecting);
            const DEV_LIST flag = DEV_LIST.LIST_SERIAL;
            if (Connect(flag))
            {
               LogInfo("Connect: true");
               return true;
            }

            LogConnectInfo("Connect: false");
            return false;
         }
      }

      private bool SyncConnect(DEV_LIST flag, string outputDir)
      {
         lock (this)
         {
            DataDirectory = outputDir;
            return Connect(flag);
         }
      }

      /// <summary>
      /// Each of try_count iterations calls ConnectDevice0Private and sleeps 4 s after a failure;
      /// try_count 4 gives up after about 16 s plus the attempt times. After the last failure it
      /// raises the connect-failed event and sets Disconnected.
      /// </summary>
      private bool SyncConnectDevice0(int try_count)
      {
         lock (this)
         {
            LogConnectInfo("SyncConnectDevice0");

            SetConnectState(VcaConnectState.Connecting);

            FtdiDriver.FT_STATUS ftStatus = FtdiDriver.FT_STATUS.FT_OK;

            for (int i = 0; i < try_count; i++)
            {
               if (ftStatus == FtdiDriver.FT_STATUS.FT_OK)
               {
                  if (ConnectDevice0Private())
                  {
                     return true;
                  }
                  Thread.Sleep(4000);
               }
            }
            OnConnectFailed();
            SetConnectState(VcaConnectState.Disconnected);
            return false;
         }
      }

      /// <summary>
      /// Closes the driver first so no stale handle survives, then opens the first serial number
      /// listed, at index 0. No device found sets ConnectNoDevice and an empty DeviceName. The
      /// result is _deviceConnected, which ConnectInit has set by then.
      /// </summary>
      private bool ConnectDevice0Private()
      {
         LogConnectInfo("ConnectDevice0Private");
         if (_deviceConnected)
         {
            LogConnectInfo("ConnectDevice0Private returning false because _deviceConnected == true ");
            return false;
         }
         _deviceDriver.Close();
         SetConnectState(VcaConnectState.Connecting);

         try
         {
            const DEV_LIST flags = DEV_LIST.LIST_SERIAL;
            var output = ListUnopenDevices(flags);
            if (output?.Count > 0)
            {
               DeviceName = string.Format("{0}", output[0]);
               DeviceIndex = 0;
               ConnectUsingDeviceName();
            }
            else
            {
               DeviceName = "";
               SetError(VcaError.ConnectNoDevice);
            }
         }
         catch (Exception ex)
         {
            LogConnectError("Exception in ConnectDevice0Private", ex);
            DeviceName = "";
         }

         return _deviceConnected;
      }

      /// <summary>
      /// Opens by both DeviceIndex and DeviceName. On success _SerialNumber is set so
      /// OnDeviceRemoved can recognise this device's removal.
      /// </summary>
      private bool Connect(DEV_LIST flag)
      {
         lock (this)
         {
            if (_deviceConnected)
            {
               return false;
            }

            LogConnectInfo(String.Format("Connect(flag={0})", flag));

            _deviceDriver.Close();
            SetConnectState(VcaConnectState.Connecting);
            try
            {
               FtdiDriver.FT_STATUS ftStatus = FtdiDriver.FT_STATUS.FT_OTHER_ERROR;
               if (string.IsNullOrEmpty(DeviceName))
               {
                  return false;
               }
               ftStatus = _deviceDriver.Connect(ListToFtdiFlag(flag), DeviceIndex, DeviceName);
               ReportStatus(ftStatus);
               ConnectInit(ftStatus == FtdiDriver.FT_STATUS.FT_OK);
               if (_deviceConnected)
               {
                  _SerialNumber = DeviceName;
               }
            }
            catch (SystemException ex)
            {
               LogConnectError("System Exception", ex);
               _deviceConnected = false;
            }
            return _deviceConnected;
         }
      }

      /// <summary>
      /// Opens by name only; the name becomes _SerialNumber once the connection succeeds.
      /// </summary>
      private bool ConnectUsingDeviceName()
      {
         LogConnectInfo("ConnectUsingDeviceName");
         SetConnectState(VcaConnectState.Connecting);
         FtdiDriver.FT_STATUS ftStatus = FtdiDriver.FT_STATUS.FT_OTHER_ERROR;
         if (string.IsNullOrEmpty(DeviceName))
         {
            return false;
         }
         ftStatus = _deviceDriver.Connect(DeviceName);
         ReportStatus(ftStatus);
         ConnectInit(ftStatus == FtdiDriver.FT_STATUS.FT_OK);
         
         if (_deviceConnected)
         {
            _SerialNumber = DeviceName;
         }
         LogConnectInfo($"ConnectUsingDeviceName returning {_deviceConnected}");

         return _deviceConnected;
      }

      /// <summary>
      /// Opens by index alone and, unlike the name-based paths, does not set _SerialNumber.
      /// </summary>
      private bool ConnectUsingDeviceIndex()
      {
         LogConnectInfo("ConnectUsingDeviceIndex");
         SetConnectState(VcaConnectState.Connecting);
         FtdiDriver.FT_STATUS ftStatus = FtdiDriver.FT_STATUS.FT_OTHER_ERROR;
         ftStatus = _deviceDriver.Connect(DeviceIndex);
         ReportStatus(ftStatus);
         ConnectInit(ftStatus == FtdiDriver.FT_STATUS.FT_OK);
         return _deviceConnected;
      }

      // Synchronise the disconnecting from the device.
      public void SyncDisconnect()
      {
         // Sampling is stopped while the comms thread can still send the stop command; only then
         // is the queue cleared and fContinue dropped, so the thread ends. A call when not
         // connected only forces the state to Disconnected.
         lock (this)
         {
            LogConnectInfo("SyncDisconnect");
            if (!_deviceConnected)
            {
               SetConnectState(VcaConnectState.Disconnected);
               return;
            }


            SetConnectState(VcaConnectState.Disconnecting);

            // Stop sampling and cancel all comms.
            if (IsSampling)
            {
               SyncStopSampling();
            }
            IsSampling = false;
            m_SamplingState = VcaSamplingState.Idle;
            _vcaTaskQueue.ClearQueue();

            fContinue = false;
            if (m_USBLogEnabled)
            {
               m_usbLog.Close();
            }

            _SerialNumber = "";

            _deviceDriver.Disconnect();
            _deviceConnected = false;
            SetConnectState(VcaConnectState.Disconnected);
            OnDisconnect();
         }
      }

      /// <summary>
      /// On success, the log file, version check, settings and calibration are set up before the
      /// state becomes Connected and the connect events fire. On driver failure, settings are
      /// reset to defaults and calibration is set to null.
      /// </summary>
      private void ConnectInit(bool ftdi_ok)
      {
         LogConnectInfo(String.Format("ConnectInit({0})",  ftdi_ok));
         if (ftdi_ok)
         {
            // A fresh connection starts with no comms errors counted.
            m_fatelErrorCount = 0;
            if (m_USBLogEnabled)
            {
               // The log file name holds a 12-hour hh_mm_ss stamp, so opens at the same time of
               // day in the morning and afternoon produce the same name.
               string time = System.DateTime.Now.ToString("hh_mm_ss");
               m_usbLog = File.Create(DataDirectory + "\\VCA_USB_RXLOG" + time + ".bin");
            }
            // _deviceConnected stays false until ConnectInit1 returns, so everything ConnectInit1
            // queues is sent while the device still counts as unconnected.
            _deviceConnected = ConnectInit1();

            if (!_deviceConnected)
            {
               SetError(VcaError.ConnectCommsError);
               return;
            }

            SetError(VcaError.NoError);
            SetConnectState(VcaConnectState.Connected);
            OnConnect();
            OnFirmwareEvent(MFwVersion);
         }
         else
         {
            SetError(VcaError.ConnectFTDIError);
            SetConnectState(VcaConnectState.Disconnected);
            _deviceSettings = VcaSettings.DefaultSettings();
            _deviceCalibration = null;
         }
         // Pauses 100 ms after every outcome before returning to the connect caller.
         Thread.Sleep(100);
      }

      /// <summary>
      /// Reads the version, falling back to VcaConnectRecover, then loads settings and calibration
      /// and sends the pending settings. Any exception is swallowed and returns false, which
      /// ConnectInit reports as ConnectCommsError.
      /// </summary>
      private bool ConnectInit1()
      {
         LogConnectInfo("ConnectInit1");
         try
         {
            OnMessage("Device open. Comms thread started.");

            if (!ReadVersion())
            {
               LogConnectInfo("ConnectInit1 failed to read versions from the VCA");
               if (!VcaConnectRecover())
               {
                  LogConnectError("ConnectInit1 VcaConnectRecover failed");
                  return false;
               }
            }
            ComPort = _deviceDriver.ComPort;
            LoadDeviceSettings();
            LoadDeviceCalibration();
            SendDeviceSettings();
            return true;
         }
         catch (Exception)
         {
         }

         return false;
      }

      /// <summary>
      /// Queues ten version reads and polls every 100 ms until the comms thread has drained the
      /// queue, whether through replies, retries running out or the Error state. It succeeds if at
      /// least one valid reply was counted.
      /// </summary>
      private bool ReadVersion()
      {
         LogConnectInfo("VCAControl.ReadVersion");
         LogConnectInfo("m_VersionReplyCounter.Reset()");
         m_VersionReplyCounter.Reset();
         LogInfo("Queue firmware version read");
         for (uint i = 0; i < 10; i++)
         {
            AddTaskToCommsQueue(new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_FIRMWARE_VERSION_READ, 0, 2));
         }

         while (_vcaTaskQueue.Count() > 0)
         {
            Thread.Sleep(100);
         }
         LogCommsTrace($"Task Queue Count = {_vcaTaskQueue.Count()}");

         return m_VersionReplyCounter.Count != 0;
      }

      /// <summary>
      /// Stops the comms thread so the raw SPI transaction has the driver to itself, then sends a
      /// buffer of 8192 zero bytes. Queuing the ten stop commands afterwards restarts the comms
      /// thread through AddTaskToCommsQueue. It fails if the queue does not drain within about 1 s,
      /// and otherwise repeats ReadVersion.
      /// </summary>
      private bool VcaConnectRecover()
      {
         LogConnectInfo("VCAControl.VcaConnectRecover");
         //
         // Stop the commms thread
         //
         if (pThreadDeviceComms.IsAlive)
         {
            fContinue = false;
            LogInfo("VcaConnectRecover calling join");
            pThreadDeviceComms.Join();
         }
         //
         // Try to stop the VCA sampling with a SPI transaction.
         //
         FT2232 ft2232 = new FT2232(_deviceDriver, _log);
         byte[] stopsampling = new byte[8192];
         for (uint i = 0; i < 8192; i++)
         {
            stopsampling[i] = 0x00;
         }

         if (ft2232.SpiTransaction(stopsampling, 52224))
         {
            LogConnectInfo("VcaConnectRecover ft2232.SpiTransaction return true");
         }
         else
         {
            LogConnectInfo("VcaConnectRecover ft2232.SpiTransaction return false");
         }

         //
         // Try to stop the VCA sampling with up to 10 comms transactions.
         //
         for (uint i = 0; i < 10; i++)
         {
            AddTaskToCommsQueue(new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_MODE_WRITE, 0, 1));
         }

         if (!WaitTaskQueueEmpty())
         {
            LogConnectError("VcaConnectRecover failed becuase we received no succesful stop sampling");
            return false;
         }

         return ReadVersion();
      }

      /// <summary>
      /// The data stream is created before the start command is queued, so the first streamed block
      /// already has somewhere to go.
      /// </summary>
      private void SyncStartSampling(int mode, bool outputTextFile, bool outputData, string dataFilePrefix)
      {
         lock (this)
         {
            LogInfo(String.Format("SyncStartSampling (mode = {0}, " +
               "outputTextFile = {1}, outputData = {2}, file_prefix = {3}",
               mode, outputTextFile, outputData, dataFilePrefix));
            //
            // Prepare the datastream for writing
            //
            SetNewDataStream( outputTextFile,  outputData, dataFilePrefix);
            //
            // Ask the VCA to begin sampling, updates the status variables
            // when completed.
            //
            AddTaskToCommsQueue(new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_MODE_WRITE, 1, 2));
         }
      }

      /// <summary>
      /// Polls every 10 ms and gives up on the 101st poll, about 1 s, setting TimeoutNoResponse.
      /// </summary>
      private bool WaitTaskQueueEmpty()
      {
         int counter = 0;
         while (_vcaTaskQueue.Count() > 0)
         {
            Thread.Sleep(10);
            counter++;
            if (counter > 100)
            {
               SetError(VcaError.TimeoutNoResponse);
               return false;
            }
         }
         return true;
      }

      /// <summary>
      /// Changes only local state and sends nothing to the device; used when the USB device has
      /// already been removed.
      /// </summary>
      private void AbortSampling()
      {
         lock (this)
         {
            LogInfo("VCAControl.AbortSampling");
            _dataStream?.Halt();
            IsSampling = false;
            SetSamplingState(VcaSamplingState.Idle);
            _vcaTaskQueue.ClearQueue();
            SetSamplingState(VcaSamplingState.Idle);
            if (m_ErrorCode == VcaError.FatalError)
            {
               m_ErrorCode = VcaError.NoError;
            }
         }
      }

      /// <summary>
      /// The stream is halted before anything else, so samples still in flight are not written.
      /// m_StopSamplingMutext and the event pair this call with the stop acknowledgement. If the
      /// queue does not drain within 1 s, it releases the mutex and returns early.
      /// </summary>
      private bool SyncStopSampling()
      {
         lock (this)
         {
            LogInfo("VCAControl.SyncStopSampling");
            SetSamplingState(VcaSamplingState.EndingSampling);

            // Prevent queued samples from being saved:
            _dataStream?.Halt();
            // Taken after the stream is halted, so data still arriving is dropped while the stop
            // goes ahead.
            m_StopSamplingMutext.WaitOne();
            // Reset before the stop is queued, so an acknowledgement from an earlier stop cannot
            // satisfy this wait.
            m_StopSamplingEvent.Reset();
            // Clearing IsSampling first stops the Idle state from queuing new bytes-available
            // polls, which lets the queue drain.
            IsSampling = false;
            SetSamplingState(VcaSamplingState.Idle);

            //
            // Wait until the task queue is cleared
            //
            if (!WaitTaskQueueEmpty())
            {
               m_StopSamplingMutext.ReleaseMutex();
               return false;
            }

            //
            // Ask the VCA to stop sampling.
            //
            AddTaskToCommsQueue(new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_MODE_WRITE, 0, 50));
            // Waits up to 1 s for the zero-value IZ_MODE_WRITE acknowledgement;
            // ProcessCommandResponsePacket also clears the queue and records the stop tick at that
            // point.
            bool result = m_StopSamplingEvent.WaitOne(1000);
            m_StopSamplingMutext.ReleaseMutex();

            if (!result)
            {
               LogError("VCAControl failed to get stop sampling response from firmware");
               LogInfo("VCAControl.StopSampling returning false");
               return false;
            }

            LogInfo("VCAControl.SyncStopSampling returning true");
            return true;
         }
      }

      /// <summary>
      /// Holds m_readmutex and resets m_reposnse before queuing, so the event can only be set by
      /// this request's reply. After 1 s without a reply it sets TimeoutNoResponse and throws
      /// VCACommsError.
      /// </summary>
      private int ReadValue(VcaCommandPacket.VcaCommand value)
      {
         LogInfo("VCAControl.ReadValue");
         CanReadParam();

         m_readmutex.WaitOne();
         m_reposnse.Reset();
         AddTaskToCommsQueue(new VcaCommandPacket(value, 0, 2));

         bool result = m_reposnse.WaitOne(1000);
         m_readmutex.ReleaseMutex();

         if(!result)
         {
            LogInfo("VCAControl.ReadValue failed");
            SetError(VcaError.TimeoutNoResponse);
            throw new VCACommsError();
         }
         LogInfo("VCAControl.ReadValue: Ok");
         return m_read_value;
      }

      /// <summary>
      /// Any value not listed leaves the flag word at 0.
      /// </summary>
      private uint ListToFtdiFlag(DEV_LIST flags)
      {
         uint ftFlags = 0;
         switch (flags)
         {
            case DEV_LIST.LIST_SERIAL: ftFlags = 0x40000001; break;
            case DEV_LIST.LIST_DESCRIPTION: ftFlags = 0x40000002; break;
            case DEV_LIST.LIST_NUMBER: ftFlags = 0x20000000; break;
         }

         return ftFlags;
      }

      /// <summary>
      /// Reads protobuf-serialised calibration from DeviceCalibrationFile; if the file is missing,
      /// it builds the default calibration for DeviceName and writes it, so the next connect finds
      /// a file.
      /// </summary>
      private void LoadDeviceCalibration()
      {
         if (File.Exists(DeviceCalibrationFile))
         {
            LogInfo("LoadDeviceCalibration: " + DeviceCalibrationFile);
            using (var stream = File.OpenRead(DeviceCalibrationFile))
            {
               _deviceCalibration = Serializer.Deserialize<VcaCalibration>(stream);
            }
         }
         else
         {
            LogInfo("LoadDeviceCalibration: Saveing default calibration");
            _deviceCalibration = VcaCalibration.DefaultCalibration(DeviceName);
            SaveDeviceCalibration();
         }
      }

      /// <summary>
      /// The fields are reset to a blank VcaSettings first, so the setter's Update compares the
      /// loaded values with that blank object. A stored file that yields no write packets is
      /// treated as empty and replaced by defaults, and the setter also saves the result back.
      /// </summary>
      private void LoadDeviceSettings()
      {
         LogInfo("LoadDeviceSettings");
         lock (this)
         {
            if (!PersistSettings)
            {
               LogInfo("PersistSettings false, setting settings to default");
               DeviceSettings = VcaSettings.DefaultSettings();
               return;
            }
            // The pending packets that ConnectInit1 sends come from this comparison with a blank
            // object.
            _deviceSettings = new VcaSettings();
            if (File.Exists(DeviceSettingsFile))
            {
               LogInfo("LoadDeviceSettings from " + DeviceSettingsFile);
               VcaSettings loaded;
               using (var stream = File.OpenRead(DeviceSettingsFile))
               {
                  loaded = Serializer.Deserialize<VcaSettings>(stream);
               }

               if (loaded.GetWriteCommandPackets().Count == 0)
               {
                  DeviceSettings = VcaSettings.DefaultSettings();
               }
               else
               {
                  DeviceSettings = loaded;
               }
            }
            else
            {
               LogInfo("LoadDeviceSettings: no setting file found using defaults");
               DeviceSettings = VcaSettings.DefaultSettings();
            }
         }
      }

      /// <summary>
      /// File.Create replaces any existing file, and the directory is created first if it is
      /// missing.
      /// </summary>
      private void SaveDeviceSettings()
      {
         LogInfo("SaveDeviceSettings");
         if (!PersistSettings)
         {
            LogInfo("PersistSettings false, not saving");
            return;
         }
         string dir = Path.GetDirectoryName(DeviceSettingsFile);
         if (!Directory.Exists(dir))
         {
            Directory.CreateDirectory(dir);
         }
         using (var stream = File.Create(DeviceSettingsFile))
         {
            Serializer.Serialize(stream , _deviceSettings);
         }
      }

      /// <summary>
      /// Queues only the packets of the pending change set; settings that did not change are not
      /// sent again.
      /// </summary>
      private void SendDeviceSettings()
      {
         LogInfo("SendDeviceSettings");
         foreach (var pkt in _deviceSettingsPending.GetWriteCommandPackets())
         {
            AddTaskToCommsQueue(pkt);
         }
      }

      /// <summary>
      /// Runs whatever PersistSettings says and overwrites the file.
      /// </summary>
      private void SaveDeviceCalibration()
      {
         LogInfo("SaveDeviceCalibration");
         var dir = Path.GetDirectoryName(DeviceCalibrationFile);
         if (!Directory.Exists(dir))
         {
            Directory.CreateDirectory(dir);
         }

         using (var stream = File.Create(DeviceCalibrationFile))
         {
             Serializer.Serialize(stream, _deviceCalibration);
         }
      }

      /// <summary>
      /// Halts any previous stream so it stops saving before the new one is subscribed. TS_INTERVAL
      /// comes from the nullable SampleRate: 100 kHz gives 1e-5 s, and a SampleRate with no value
      /// makes .Value throw InvalidOperationException, which StartSampling logs and rethrows.
      /// </summary>
      private void SetNewDataStream(bool outputTextFile, bool outputData, string filePrefix = "")
      {
         LogInfo(String.Format("SetNewDataStream {0}, {1}", outputTextFile, filePrefix));
         _dataStream?.Halt();
         TS_INTERVAL = (1.0f / (_deviceSettings.SampleRate * 1000)).Value;
         _dataStream = new VcaStream(DataDirectory, filePrefix, _deviceCalibration, _deviceSettings, TS_INTERVAL, outputTextFile, outputData, _log);
         _dataStream.NewData += OnDataStreamNewData;
      }

      private void OnDataStreamNewData(float[][] data)
      {
         OnNewData(data);
      }

      private void ReportStatus(FtdiDriver.FT_STATUS ftStatus)
      {
         if (ftStatus != FtdiDriver.FT_STATUS.FT_OK)
         {
            OnMessage("Failed To Open Port" + Convert.ToString(ftStatus));
            LogInfo("_deviceDriver.Connect failed with FtdiDriver.FT_STATUS: " + Convert.ToString(ftStatus));
         }
      }

      private void VcaLog(String text)
      {
         OnMessage(text);
      }

      private void LogInfo(string message)
      {
         _log.Log(message, groupNameConnect);
      }
      private void LogError(string message)
      {
         _log.LogError(message, groupNameConnect);
      }

      /// <summary>
      /// These setters only assign the field; they raise no events.
      /// </summary>
      private void SetConnectState(VcaConnectState state)
      {
         m_ConnectState = state;
      }

      private void SetSamplingState(VcaSamplingState state)
      {
         m_SamplingState = state;
      }

      private void ResetError()
      {
         m_ErrorCode = VcaError.NoError;
      }

      private void SetError(VcaError error)
      {
         m_ErrorCode = error;
      }

      /// <summary>
      /// Handles three thread states. If no thread exists, one is created. If a thread is alive
      /// with fContinue cleared, it is finishing after Close, so it is joined and replaced; without
      /// this the new task could be left unsent. If the thread is dead, it is recreated. Otherwise
      /// the running thread takes the task from Idle or CloseWait.
      /// </summary>
      private void AddTaskToCommsQueue(VcaTask newTask)
      {
         LogInfo("AddTaskToCommsQueue");
         _vcaTaskQueue.AddWriteTask(newTask);
         LogInfo($"Task Queue Count = {_vcaTaskQueue.Count()}");

         if (pThreadDeviceComms == null)
         {
            LogInfo("Creating Comms Thread (pThreadDeviceComms == null)");
            CreatreThread();
            return;
         }

         if (pThreadDeviceComms.IsAlive && !fContinue)
         {
            LogInfo("Thread was running but still finishing, calling join");
            pThreadDeviceComms.Join();
            CreatreThread();
            return;
         }

         if (!pThreadDeviceComms.IsAlive)
         {
            CreatreThread();
         }
      }

      /// <summary>
      /// fContinue and the Idle state are set before Start, so the loop cannot see stale values
      /// from the last thread.
      /// </summary>
      private void CreatreThread()
      {
         LogInfo("Creating Comms Thread");
         pThreadDeviceComms = new Thread(DeviceCommsThread);
         fContinue = true;
         _DeviceComms_State = DeviceComms_State_t.Idle;

         pThreadDeviceComms.Start();
      }

      /// <summary>
      /// Used from the comms thread itself, because AddTaskToCommsQueue could try to join the
      /// thread that is calling it.
      /// </summary>
      private void CommsThreadAddTaskToCommsQueue(VcaTask newTask)
      {
         LogCommsTrace("AddTaskToCommsQueue");
         _vcaTaskQueue.AddWriteTask(newTask);
      }

      /// <summary>
      /// Writes to the USB log only when the read succeeded and returned bytes.
      /// </summary>
      private FtdiDriver.FT_STATUS Fetch(byte[] data, UInt32 length, ref UInt32 dwRet)
      {
         FtdiDriver.FT_STATUS ftStatus = _deviceDriver.Fetch(data, length, ref dwRet);
         if ((ftStatus == FtdiDriver.FT_STATUS.FT_OK)
            && (dwRet > 0)
            && m_USBLogEnabled)
         {
            m_usbLog.Write(data, 0, (int)length);
         }
         return ftStatus;
      }

      /// <summary>
      /// Each loop pass handles one state and sets the next. Every polling state allows about 100
      /// retries with 0.1 ms sleeps before moving to Error, and the count restarts on each state
      /// change. The thread ends when fContinue is cleared.
      /// </summary>
      private void DeviceCommsThread()
      {
         LogCommsTrace("DeviceCommsThread Started");
         UInt32 timeout_error_count = 100;
         UInt32 sleep_timeout_count = 0;

         UInt32 numWaiting = 0;
         UInt32 numToRead = 0;
         UInt32 bytes_read = 0;
         UInt32 dwRetBytes = 0;

         //
         //  Varible defition and initialisation
         //
         FtdiDriver.FT_STATUS ftStatus = FtdiDriver.FT_STATUS.FT_OTHER_ERROR;
         byte[] txPacket = new byte[5];
         // Replaced with the head of the queue each time Idle finds a write pending.
         VcaTask writeTask = _vcaTaskQueue.PeekWriteTask();
         HiResTimer ht = new HiResTimer();
         // Grows in Receiving when a reply is larger than it.
         byte[] rxBuffer = new byte[8192];
         byte[] rxPacketBuffer = new byte[5];
         while (fContinue)
         {
            //
            // Always reset the sleep_timeout_count if a state change has occurred:
            //
            if (_DeviceComms_PreviousState != _DeviceComms_State)
            {
               _DeviceComms_PreviousState = _DeviceComms_State;
               sleep_timeout_count = 0;
            }
            switch (_DeviceComms_State)
            {
               // Writes come before reads. With the queue empty during sampling, a bytes-available
               // poll is queued on each pass, so the device is polled continuously; with nothing
               // to do, the thread waits in CloseWait.
               case DeviceComms_State_t.Idle:
                  {
                     if (_vcaTaskQueue.HasWritePending())
                     {
                        writeTask = _vcaTaskQueue.PeekWriteTask();
                        _DeviceComms_State = DeviceComms_State_t.TransmitInitiate;
                     }
                     else if (_vcaTaskQueue.HasReadPending())
                     {
                        _DeviceComms_State = DeviceComms_State_t.ReceiveInitiate;
                     }
                     else if (IsSampling)
                     {
                        CommsThreadAddTaskToCommsQueue(new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_BYTES_AVAILABLE_READ, 0, 2));
                     }
                     else
                     {
                        _DeviceComms_State = DeviceComms_State_t.CloseWait;
                        break;
                     }
                     break;
                  }

               // Waits up to 300 × 10 ms = 3 s for new work. A queued task sends it back to Idle;
               // a timeout, or fContinue being cleared, leads to Close.
               case DeviceComms_State_t.CloseWait:
                  {
                     LogCommsTrace("CloseWait");
                     bool quit = true;

                     // Wait for 3 seconds, checking every 10 ms.
                     for (var i = 0; i < 300; i++)
                     {
                        if (!fContinue)
                        {
                           break;
                        }

                        Thread.Sleep(10);

                        if (_vcaTaskQueue.Count() > 0)
                        {
                           quit = false;
                           break;
                        }
                     }

                     if (quit)
                     {
                        _DeviceComms_State = DeviceComms_State_t.Close;
                     }
                     else
                     {
                        _DeviceComms_State = DeviceComms_State_t.Idle;
                     }
                     break;
                  }
               // Every write first runs the driver's initiate, bus-idle and initiated checks
               // before the packet bytes go out.
               case DeviceComms_State_t.TransmitInitiate:
                  {
                     LogCommsTrace("Starting transmit: " + writeTask.Description());
                     LogCommsTrace("Starting transmit: " + writeTask.GetType().ToString() +
                        "Expects " +
                        writeTask.GetBytesToRead());
                     ftStatus = _deviceDriver.Initiate();
                     if (ftStatus != FtdiDriver.FT_STATUS.FT_OK)
                     {
                        string error = "Failed To Write " + Convert.ToString(ftStatus);
                        LogCommsError(error);
                        OnMessage(error);
                        _DeviceComms_State = DeviceComms_State_t.Error;
                     }
                     else
                     {
                        _DeviceComms_State = DeviceComms_State_t.TransmitReadStatus;
                     }
                     break;
                  }

               case DeviceComms_State_t.TransmitReadStatus:
                  {
                     if (_deviceDriver.readIdle() != FtdiDriver.FT_STATUS.FT_OK)
                     {
                        if (sleep_timeout_count++ > timeout_error_count)
                        {
                           OnMessage("Transmit Read Status: Bus Idle Timeout");
                           LogCommsError("Transmit Read Status: Bus Idle Timeout");
                           _DeviceComms_State = DeviceComms_State_t.Error;
                        }
                        else
                        {
                           ht.Sleep_Seconds(.0001);
                           _DeviceComms_State = DeviceComms_State_t.TransmitReadStatus;
                        }
                     }
                     else
                     {
                        _DeviceComms_State = DeviceComms_State_t.TransmitCheckStatus;
                     }
                     break;
                  }

               case DeviceComms_State_t.TransmitCheckStatus:
                  {
                     if (!_deviceDriver.isInitiated())
                     {
                        if (sleep_timeout_count++ > timeout_error_count)
                        {
                           OnMessage("Transmit Check Status: Bus Idle Timeout ");
                           LogCommsError("Transmit Check Status: Bus Idle Timeout ");
                           _DeviceComms_State = DeviceComms_State_t.Error;
                        }
                        else
                        {
                           ht.Sleep_Seconds(.0001);
                           _DeviceComms_State = DeviceComms_State_t.TransmitCheckStatus;
                        }
                     }
                     else
                     {
                        _DeviceComms_State = DeviceComms_State_t.TransmitWait;
                     }
                     break;
                  }

               // Pauses 300 µs between the handshake and the write.
               case DeviceComms_State_t.TransmitWait:
                  {
                     if (writeTask == null)
                     {
                        LogCommsError("DeviceComms_State_t.TransmitWait writeTask == null");
                        _DeviceComms_State = DeviceComms_State_t.Error;
                        break;
                     }

                     ht.Sleep_Seconds(300e-6);

                     _DeviceComms_State = DeviceComms_State_t.Transmit;
                     break;
                  }

               // Bootloader packets are sent with ReadWrite, so their reply arrives during the
               // write and goes straight to Receiving. The bootloader-restart command expects no
               // reply and leads to ReconfigureSpi. All other packets run the receive handshake.
               case DeviceComms_State_t.Transmit:
                  {
                     if (writeTask == null)
                     {
                        LogCommsError("DeviceComms_State_t.Trnasmit writeTask == null");
                        _DeviceComms_State = DeviceComms_State_t.Error;
                        break;
                     }

                     txPacket = writeTask.GetBytes();

                     if (writeTask.GetType() == typeof(VcaBootloaderPacket))
                     {
                        ftStatus = _deviceDriver.ReadWrite(txPacket, (UInt32)txPacket.Length);
                     }
                     else
                     {
                        ftStatus = _deviceDriver.Write(txPacket, (UInt32)txPacket.Length);
                     }

                     if (ftStatus != FtdiDriver.FT_STATUS.FT_OK)
                     {
                        OnMessage("Failed To Write " + Convert.ToString(ftStatus));
                        _DeviceComms_State = DeviceComms_State_t.Error;
                     }
                     else
                     {
                        //
                        // Check the packet type and process the next state.
                        //
                        if (writeTask.GetType() == typeof(VcaCommandPacket) && ((VcaCommandPacket)writeTask).GetVcaCommand() == VcaCommandPacket.VcaCommand.IZ_BOOTLOADER_RESTART_WRITE)
                        {
                           _DeviceComms_State = DeviceComms_State_t.ReconfigureSpi;
                        }
                        else if (writeTask.GetType() == typeof(VcaBootloaderPacket))
                        {
                           numToRead = numWaiting = writeTask.GetBytesToRead();
                           bytes_read = 0;
                           rxPacketBuffer = new byte[numWaiting];
                           _DeviceComms_State = DeviceComms_State_t.Receiving;
                        }
                        else
                        {
                           _DeviceComms_State = DeviceComms_State_t.ReceiveInitiate;
                        }
                     }
                     break;
                  }

               case DeviceComms_State_t.ReceiveInitiate:
                  {
                     ftStatus = _deviceDriver.Initiate();
                     if (ftStatus != FtdiDriver.FT_STATUS.FT_OK)
                     {
                        string error = "Failed To Write " + Convert.ToString(ftStatus);
                        LogCommsError(error);
                        OnMessage(error);
                        _DeviceComms_State = DeviceComms_State_t.Error;
                     }
                     else
                     {
                        _DeviceComms_State = DeviceComms_State_t.ReceiveReadStatus;
                     }
                     break;
                  }

               case DeviceComms_State_t.ReceiveReadStatus:
                  {
                     if (_deviceDriver.readIdle() != FtdiDriver.FT_STATUS.FT_OK)
                     {
                        if (sleep_timeout_count++ > timeout_error_count)
                        {
                           LogCommsError("Receive Read Status: Bus Idle Timeout");
                           OnMessage("Receive Read Status: Bus Idle Timeout ");
                           _DeviceComms_State = DeviceComms_State_t.Error;
                        }
                        else
                        {
                           ht.Sleep_Seconds(.0001);
                           _DeviceComms_State = DeviceComms_State_t.ReceiveReadStatus;
                        }
                     }
                     else
                     {
                        _DeviceComms_State = DeviceComms_State_t.ReceiveCheckStatus;
                     }
                     break;
                  }

               case DeviceComms_State_t.ReceiveCheckStatus:
                  {
                     if (!_deviceDriver.isInitiated())
                     {
                        if (sleep_timeout_count++ > timeout_error_count)
                        {
                           OnMessage("Receive Check Status: Bus Idle Timeout ");
                           _DeviceComms_State = DeviceComms_State_t.Error;
                        }
                        else
                        {
                           ht.Sleep_Seconds(.0001);
                           _DeviceComms_State = DeviceComms_State_t.ReceiveCheckStatus;
                        }
                     }
                     else
                     {
                        _DeviceComms_State = DeviceComms_State_t.ReceiveWait;
                     }
                     break;
                  }
               case DeviceComms_State_t.ReceiveWait:
                  {
                     ht.Sleep_Seconds(300e-6);
                     _DeviceComms_State = DeviceComms_State_t.Receive;
                     break;
                  }
               // Write-only tasks, with 0 bytes to read, are removed here and never reach Process.
               // Non-bootloader tasks call the driver's Read with the expected count before
               // fetching. Each reply starts in a new rxPacketBuffer of exactly that size.
               case DeviceComms_State_t.Receive:
                  {
                     LogCommsTrace("DeviceComms_State_t.Receive");
                     if (writeTask == null)
                     {
                        _DeviceComms_State = DeviceComms_State_t.Error;
                        break;
                     }

                     if (writeTask.GetBytesToRead() == 0)
                     {
                        _vcaTaskQueue.RemoveCurrentWriteTask();
                        _DeviceComms_State = DeviceComms_State_t.Idle;
                        break;
                     }

                     if (writeTask.GetType() != typeof(VcaBootloaderPacket))
                     {
                        // Get the number of bytes waiting
                        ftStatus = _deviceDriver.Read(writeTask.GetBytesToRead());
                        if (ftStatus != FtdiDriver.FT_STATUS.FT_OK)
                        {
                           string error = "Failed To Read " + Convert.ToString(ftStatus);
                           LogCommsError(error);
                           OnMessage(error);
                           _DeviceComms_State = DeviceComms_State_t.Error;
                           break;
                        }
                     }

                     numToRead = numWaiting = writeTask.GetBytesToRead();
                     LogCommsTrace(String.Format("DeviceComms: toRead {0}", numToRead));
                     bytes_read = 0;
                     rxPacketBuffer = new byte[numWaiting];

                     _DeviceComms_State = DeviceComms_State_t.Receiving;
                     break;
                  }
               // Fetches until all expected bytes are in rxPacketBuffer. For a 12810-byte block
               // the 8192-byte rxBuffer grows to 25620; a first fetch of 8192 leaves numWaiting
               // 4618, and a second fetch of 4618 moves on to Process. Only fetches that return
               // nothing count toward the timeout.
               case DeviceComms_State_t.Receiving:
                  {
                     // Reset on every pass, so the fatal limit is reached only by errors with no
                     // pass through Receiving between them.
                     m_fatelErrorCount = 0;
                     if (sleep_timeout_count == 0)
                     {
                        LogCommsTrace("DeviceComms_State_t.Receiving");
                     }
                     if (writeTask == null || numWaiting == 0 || writeTask.GetBytesToRead() == 0)
                     {
                        LogCommsError("Unexpected state, code logic error!");
                        _DeviceComms_State = DeviceComms_State_t.Error;
                        break;
                     }
                     //
                     // if the packet is a streaming packet and this is the first time around 
                     // sleep long enough for the bytes to appear in the buffer.
                     // This avoids repeetedly asking for data that hasnt yet cleared the VCA.
                     //
                     if ((sleep_timeout_count == 0) && (writeTask.GetType() == typeof(VcaStreamingPacket)))
                     {
                        ht.Sleep_Seconds(_deviceDriver.toSeconds(numToRead));
                     }

                     uint read_current = 0;
                     //
                     // if the rx buffer is too small (due to spi rx padding), recreate it
                     //
                     if (rxBuffer.Length < numToRead)
                     {
                        rxBuffer = new byte[numToRead * 2];
                     }

                     ftStatus = Fetch(rxBuffer, numWaiting, ref read_current);

                     if (ftStatus == FtdiDriver.FT_STATUS.FT_OK)
                     {
                        //
                        //  Check for over read:
                        //
                        if (read_current > numWaiting)
                        {
                           LogCommsError("Bytes received is greater than requested, code does not currently handle this");
                           _DeviceComms_State = DeviceComms_State_t.Error;
                           break;
                        }

                        //
                        //  Store in local buffer.
                        //
                        Array.Copy(rxBuffer, 0, rxPacketBuffer, bytes_read, read_current);

                        numWaiting -= read_current;
                        bytes_read += read_current;

                        if (numWaiting == 0)
                        {
                           _DeviceComms_State = DeviceComms_State_t.Process;
                        }
                        else if (read_current == 0 && sleep_timeout_count++ > timeout_error_count)
                        {
                           LogCommsError("Bus Idle Timeout");
                           _DeviceComms_State = DeviceComms_State_t.Error;
                        }
                     }
                     else
                     {
                        if (sleep_timeout_count++ > timeout_error_count)
                        {
                           LogCommsError("Bus Idle Timeout");
                           OnMessage("Receiving: Bus Idle Timeout ");
                           _DeviceComms_State = DeviceComms_State_t.Error;
                        }
                        else
                        {
                           ht.Sleep_Seconds(.0001);
                           _DeviceComms_State = DeviceComms_State_t.Receiving;
                        }
                     }
                     break;
                  }
               // Checks that the whole reply arrived, then hands it to the handler matching the
               // task's exact runtime type; a subclass would match none of them. Removing the task
               // is left to the handlers.
               case DeviceComms_State_t.Process:
                  {
                     UInt32 bytesToRead = writeTask.GetBytesToRead();
                     LogCommsTrace(String.Format("DeviceComms_State_t.Process: {0} , {1}, {2}", bytesToRead, bytes_read, rxPacketBuffer.Length));
                     if (writeTask == null)
                     {
                        LogCommsError("DeviceComms_State_t.Process: writeTask == null");
                        _DeviceComms_State = DeviceComms_State_t.Error;
                        break;
                     }

                     if (bytesToRead == 0)
                     {
                        LogCommsError("DeviceComms_State_t.Process: writeTask.GetBytesToRead() == 0");
                        _DeviceComms_State = DeviceComms_State_t.Error;
                        break;
                     }

                     if (bytes_read != bytesToRead)
                     {
                        LogCommsError("DeviceComms_State_t.Process: bytes_read != writeTask.GetBytesToRead()");
                        _DeviceComms_State = DeviceComms_State_t.Error;
                        break;
                     }

                     if (rxPacketBuffer == null)
                     {
                        LogCommsError("DeviceComms_State_t.Process: rxPacketBuffer == null");
                        _DeviceComms_State = DeviceComms_State_t.Error;
                        break;
                     }

                     if (rxPacketBuffer.Length == 0)
                     {
                        LogCommsError("DeviceComms_State_t.Process: rxPacketBuffer.Length == 0");
                        _DeviceComms_State = DeviceComms_State_t.Error;
                        break;
                     }
                     if (writeTask.GetType() == typeof(VcaCommandPacket))
                     {
                        HandleCommandResponse(writeTask, rxPacketBuffer);
                     }

                     if (writeTask.GetType() == typeof(VcaStreamingPacket))
                     {
                        HandleStreamingResponse(writeTask, rxPacketBuffer);
                     }

                     if (writeTask.GetType() == typeof(VcaBootloaderPacket))
                     {
                        HandleBootloaderResponse(writeTask, rxPacketBuffer);
                     }
                     _DeviceComms_State = DeviceComms_State_t.Idle;
                     break;
                  }
               // The restart command gets no reply, so it is removed here. The driver then
               // switches to bootloader SPI, and a 0.3 s pause follows before the next task.
               case DeviceComms_State_t.ReconfigureSpi:
                  {
                     _vcaTaskQueue.RemoveCurrentWriteTask();
                     // The bootloader will reconfigure itself, so we
                     // need to do it too.
                     _deviceDriver.setSPI_bootloader();
                     ht.Sleep_Seconds(.3);
                     _DeviceComms_State = DeviceComms_State_t.Idle;
                     break;
                  }
               // Above 20 counted errors it sets FatalError and ends the thread. Otherwise it
               // drops the current task, so this path does not retry it, and returns to Idle after
               // 1 ms.
               case DeviceComms_State_t.Error:
                  {
                     if (m_fatelErrorCount > 20)
                     {
                        LogError("VCA Fatal Error in comms thread");
                        m_ErrorCode = VcaError.FatalError;
                        fContinue = false;
                     }
                     else
                     {
                        m_fatelErrorCount++;
                        LogCommsTrace("DeviceComms_State_t.Error");
                        LogCommsError("DeviceThread Error");
                        OnMessage("DeviceThread Error: ");
                        ht.Sleep_Seconds(.001);
                        _vcaTaskQueue.RemoveCurrentWriteTask();
                        _DeviceComms_State = DeviceComms_State_t.Idle;
                     }
                     break;
                  }
               // The thread ends only if the queue is still empty; a task that arrived in the
               // meantime sends the loop back to Idle.
               case DeviceComms_State_t.Close:
                  {
                     LogCommsTrace("DeviceComms_State_t.Close");
                     LogCommsTrace($"VCA Comms Queue Count: {_vcaTaskQueue.Count()}");
                     if (_vcaTaskQueue.Count() == 0)
                     {
                        fContinue = false;
                     }
                     else
                     {
                        _DeviceComms_State = DeviceComms_State_t.Idle;
                     }

                     break;
                  }
            }
         }
         LogCommsTrace("DeviceCommsThread Exiting");
      }

      /// <summary>
      /// A valid reply goes to ProcessStreamingPacket. Otherwise the transmitted bytes are reported
      /// and the task is decremented; a true result from DecrementCurrentWriteTask leads to
      /// SetErrorState.
      /// </summary>
      private void HandleStreamingResponse(VcaTask writeTask, byte[] rxBuffer)
      {
         ((VcaStreamingPacket)writeTask).setResponseBytes(rxBuffer);
         if (writeTask.isValid())
         {
            ProcessStreamingPacket((VcaStreamingPacket)writeTask);
         }
         else
         {
            LogError("HandleStreamingResponse Failed: ");
            OnMessage("EMPTY RESPONSE Tx: " + BitConverter.ToString(writeTask.GetBytes()));
            if(_vcaTaskQueue.DecrementCurrentWriteTask())
            {
               SetErrorState();
            }
         }
      }

      /// <summary>
      /// Every bootloader reply goes to the state machine; no validity check is made here.
      /// </summary>
      private void HandleBootloaderResponse(VcaTask writeTask, byte[] rxBuffer)
      {
         ((VcaBootloaderPacket)writeTask).setResponseBytes(rxBuffer);
         ProcessBootloaderPacket((VcaBootloaderPacket)writeTask);
      }

      /// <summary>
      /// Attaches the reply to the command and processes it when isValid passes; otherwise it
      /// reports both byte strings and decrements the task.
      /// </summary>
      private void HandleCommandResponse(VcaTask writeTask, byte[] rxBuffer)
      {
         LogCommsTrace(String.Format("HandleCommandResponse: writeTask expects ({0}, got: {1}", writeTask.GetBytesToRead(), rxBuffer.Length));
         ((VcaCommandPacket)writeTask).setResponseBytes(rxBuffer);
         //
         // If the response is okay, process it. Otherwise log the error.
         //
         if (writeTask.isValid())
         {
            ProcessCommandResponsePacket((VcaCommandPacket)writeTask);
         }
         else
         {
            string message = "PARTIAL RESPONSE Tx: " + BitConverter.ToString(writeTask.GetBytes()) + " Rx: " + BitConverter.ToString(rxBuffer);
            LogCommsTrace(message);
            OnMessage(message);
            //
            // Okay so our  current message is invlaid, but either it is some
            // redundancy we are running to make sure our requests are received by the
            // vca or its a sampling packet, we will handle that later.
            if (( _vcaTaskQueue.DecrementCurrentWriteTask()))
            {
               //
               // If our command request failed, we need to flush the ftdi receive buffer
               // so that it isnt filled with out of sync bytes, which will cascade into
               // further failures.
               //
               LogError("HandleCommandResponse Failed");
               SetErrorState();
            }
         }
      }

      /// <summary>
      /// A reply that fails Matches triggers a status log, a flush of the driver's receive buffer
      /// and a resend of the same task through ResetWritePending, until the decrement reports the
      /// task spent. A matching reply removes the task before it is handled, so a ClearQueue in a
      /// handler does not drop a task queued later.
      /// </summary>
      private void ProcessCommandResponsePacket(VcaCommandPacket commandPacket)
      {
         if (commandPacket == null)
         {
            return;
         }

         // The command response is invalid, the receiving buffer is
         // filled with bytes that dont match our exptected response
         // length.
         if (!commandPacket.Matches())
         {
            UInt32 TxQueueStatus = 0;
            UInt32 RxQueueStatus = 0;
            UInt32 EventStatus = 0;
            LogCommsTrace($"ProcessCommandResponsePacket called: commandPacket.Matches() = false");
            LogCommsTrace($"Command TX: {commandPacket.ToString()}");
            LogCommsTrace($"Command RX: {commandPacket.RxCommandString()}");
            LogCommsTrace($"CommandValueMatch {commandPacket.CommandValueMatch()}");


            if (_deviceDriver.GetStatus(ref TxQueueStatus, ref RxQueueStatus, ref EventStatus) == FtdiDriver.FT_STATUS.FT_OK)
            {
               LogCommsTrace($"Ft status rx {TxQueueStatus}, {RxQueueStatus},{EventStatus}");
            }
            LogCommsTrace("Calling flush - flushing attempt to flush ftdi receive buffer");
            _deviceDriver.Flush();
            

            // Indicate that we want to try and send the task again,
            // if its expired, remove it and set an error state.
            _vcaTaskQueue.PeekWriteTask().ResetWritePending();
            if (_vcaTaskQueue.DecrementCurrentWriteTask())
            {
               LogError("ProcessCommandResponsePacket Failed");
               SetErrorState();
            }
            return;
         }

         // We got our command, remove it from the queue.
         _vcaTaskQueue.RemoveCurrentWriteTask();

         // process the command.
         VcaCommandPacket.VcaCommand vcaCommand = commandPacket.GetVcaCommand();
         // Bytes-available replies arrive constantly while sampling, so they are not echoed as
         // messages.
         if(vcaCommand != VcaCommandPacket.VcaCommand.IZ_BYTES_AVAILABLE_READ)
         {
            string vcaResponse = commandPacket.ToString();
            LogCommsTrace("VCA response (commandPacket.ToString()): " + vcaResponse);
            OnMessage(vcaResponse);
         }

         switch (vcaCommand)
         {
            // m_read_value is written before m_reposnse is set, because ReadValue reads the value
            // as soon as its wait returns.
            case VcaCommandPacket.VcaCommand.IZ_SAMPLE_RATE_READ:
            case VcaCommandPacket.VcaCommand.IZ_INPUT_FILTER_READ:
            case VcaCommandPacket.VcaCommand.IZ_CLAMP_VOLTAGE_READ:
            case VcaCommandPacket.VcaCommand.IZ_BACKGND_CURR_RANGE_READ:
            case VcaCommandPacket.VcaCommand.IZ_BACKGND_CURR_VAL_READ:
            case VcaCommandPacket.VcaCommand.IZ_SIGNAL_CURR_RNG_NA_READ:
            case VcaCommandPacket.VcaCommand.IZ_BACKGROUND_SAMPLE_RATE_READ:
            {
               int value = commandPacket.GetRxDataValue();
               LogCommsTrace($"VCA response {vcaCommand.ToString()} value: {value}");
               m_read_value = value;
               m_reposnse.Set();
               break;
            }
            // The reported speed picks the expected block size: speed 8 is index 3, which gives
            // 6400 bytes. An unlisted speed falls back to index 0, 800 bytes, and GetSpeedIndex
            // logs an error.
            case VcaCommandPacket.VcaCommand.IZ_SAMPLE_RATE_WRITE:
            {
               UInt32 value = (UInt32)commandPacket.GetRxDataValue();
               m_samplingSpeed = value;
               int i = GetSpeedIndex((int)m_samplingSpeed);
               m_expectedPacketSize = sm_packetSizes[i];
               LogCommsTrace($"VCA reports sample rate {value}");
               break;
            }
            case VcaCommandPacket.VcaCommand.IZ_INPUT_FILTER_WRITE:
            {
               UInt32 value = (UInt32)commandPacket.GetRxDataValue();
               LogCommsTrace($"VCA reports inputFilter {value}");
               break;
            }
            case VcaCommandPacket.VcaCommand.IZ_CLAMP_VOLTAGE_WRITE:
            {
               int value = commandPacket.GetRxDataValue();
               LogCommsTrace($"VCA reports clamp voltage {value} mV");
               break;
            }
            case VcaCommandPacket.VcaCommand.IZ_BACKGND_CURR_RANGE_WRITE:
            {
               int value = commandPacket.GetRxDataValue();
               LogCommsTrace($"VCA reports background current range {value}");
               break;
            }
            case VcaCommandPacket.VcaCommand.IZ_BACKGND_CURR_VAL_WRITE:
            {
               int value = commandPacket.GetRxDataValue();
               LogCommsTrace($"VCA reports background current {value}");
               break;
            }
            case VcaCommandPacket.VcaCommand.IZ_SIGNAL_CURR_RNG_NA_WRITE:
            {
               int value = commandPacket.GetRxDataValue();
               LogCommsTrace($"VCA reports signal current range {value}");
               // A change in signal current range makes the open stream recompute its scaling and
               // offset.
               _dataStream?.UpdateScalingAndOffsetValues();
               break;
            }
            case VcaCommandPacket.VcaCommand.IZ_BACKGROUND_SAMPLE_RATE_WRITE:
            {
               UInt32 value = (UInt32)commandPacket.GetRxDataValue();
               LogCommsTrace($"VCA reports background sample rate {value}");
               break;
            }
            // Bytes 3–4 and 1–2 of the reply are low-byte-first 16-bit values: data[4]=0 and
            // data[3]=2 give major 2, and data[2]=1 and data[1]=5 give minor 261.
            case VcaCommandPacket.VcaCommand.IZ_FIRMWARE_VERSION_READ:
            {
               Byte[] data = commandPacket.GetRxBytes();
               _VersionMajor = (data[4] << 8) + data[3];
               _VersionMinor = (data[2] << 8) + data[1];
               LogCommsTrace($"VCA reports firmware {_VersionMajor}.{_VersionMinor}");
               _MFwVersion = _VersionMajor.ToString() + "." + _VersionMinor.ToString();
               m_VersionReplyCounter.Inc();
               break;
            }
            // A non-zero value confirms a start: block-size tracking is reset, the start tick
            // recorded and Sampling entered. Zero confirms a stop: the queue is cleared of
            // leftover polls and streaming tasks, the stop tick recorded and SyncStopSampling
            // released.
            case VcaCommandPacket.VcaCommand.IZ_MODE_WRITE:
            {
               bool state = commandPacket.GetRxDataValue() != 0;
               LogCommsTrace("VCA acknowledges sampling mode: " + (state ? "start" : "stop"));
               if (state)
               {
                  m_packetSize = 0;
                  m_unequalDataPackets = false;
                  m_startSampleTick = Environment.TickCount;
               }
               else
               {
                  _vcaTaskQueue.ClearQueue();
                  m_stopSampleTick = Environment.TickCount;
                  // Allow SyncStopSampling() to return:
                  m_StopSamplingEvent.Set();
               }

               if (state)
               {
                  IsSampling = true;
                  SetSamplingState(VcaSamplingState.Sampling);
               }
               else
               {
                  IsSampling = false;
               }

               break;
            }
            // Replies of 10 or fewer bytes mean no full block is ready. A larger value must equal
            // the expected block plus 10 bytes of overhead: with 6400 expected, 6410 is accepted,
            // the data size 6400 is compared with m_packetSize, and a streaming task reading all
            // 6410 bytes is queued.
            case VcaCommandPacket.VcaCommand.IZ_BYTES_AVAILABLE_READ:
            {
               int value = commandPacket.GetRxDataValue();
               if (value > 10)
               {
                  _log.LogTrace($"VCA reports {value}, creating task to request data {value}", groupNameCommsData);
                  //
                  //10 is the packet over head size of 5 bytes (transmit), 5 bytes received
                  //

                  if(value != (m_expectedPacketSize + 10))
                  {
                     LogCommsError("VCA Bytes available error: bytes available greater than 51200");
                     break;
                  }

                  UInt32 data_size = (UInt32)(value - 10);
                  if (m_packetSize == 0)
                  {
                     m_packetSize = data_size;
                  }
                  else if (data_size != m_packetSize)
                  {
                     m_unequalDataPackets = true;
                  }
                  VcaStreamingPacket vcaStreamingPacket = new VcaStreamingPacket((uint)value);
                  CommsThreadAddTaskToCommsQueue(vcaStreamingPacket);
               }

               break;
            }
         }
      }

      /// <summary>
      /// The task is removed or decremented before the data is checked, so a bad block is not
      /// fetched again. Good data goes to the stream; a bad block increments the packet-error
      /// counter and sets PacketErrors.
      /// </summary>
      private void ProcessStreamingPacket(VcaStreamingPacket streamedDataPacket)
      {
         if (streamedDataPacket.GetBytesToRead() == 0)
         {
            _vcaTaskQueue.RemoveCurrentWriteTask();
         }
         else
         {
            _vcaTaskQueue.DecrementCurrentWriteTask();
         }
         VcaStreamingPacket.PacketStatus packetStatus = streamedDataPacket.CheckPacket();
         if (packetStatus == VcaStreamingPacket.PacketStatus.Ok)
         {
            byte[] rxBytes = streamedDataPacket.GetRxBytes();
            OnMessage("STREAM RX " + streamedDataPacket.GetBytesRead().ToString() + " bytes");
            _dataStream?.AddData(rxBytes);
         }
         else
         {
            m_PacketErrorsCounter.Inc();
            m_packetErrors = true;
            LogError("Data Packet Error: " + packetStatus);
         }
      }

      /// <summary>
      /// Runs while the bootloader reports itself running. NOP commands are skipped, and each real
      /// command is given about 1 s to drain from the queue. Any error code, such as
      /// TimeoutNoResponse from that wait, cancels the bootloader and ends the thread.
      /// </summary>
      private void BootlLoaderProcess()
      {
         LogInfo("Started Bootloader Thread");
         while(_bootLoader.IsRunning())
         {
            VcaBootloaderPacket cmdPacket = (VcaBootloaderPacket)_bootLoader.GetCommandTask();
            if (cmdPacket.GetBootCommand() != VcaBootloaderPacket.BootCommand.BOOT_NOP)
            {
               AddTaskToCommsQueue(cmdPacket);
            }
            WaitTaskQueueEmpty();
            if (!Ok)
            {
               _bootLoader.Cancel();
               return;
            }
         }
         LogInfo("Exiting Bootloader Thread");
      }

      /// <summary>
      /// The state machine consumes each reply; the task leaves the queue only once its state is
      /// Error or Done, and otherwise stays queued.
      /// </summary>
      private void ProcessBootloaderPacket(VcaBootloaderPacket responsePacket)
      {
         _bootLoader.Execute(responsePacket);
         if(responsePacket.State == VcaBootloaderPacket.BootTaskState.Error ||
            responsePacket.State == VcaBootloaderPacket.BootTaskState.Done)
         {
            _vcaTaskQueue.RemoveCurrentWriteTask();
         }
      }

      /// <summary>
      /// Linear search by index; a speed not in the table returns 0 after logging an error, so
      /// callers get the smallest packet size.
      /// </summary>
      private int GetSpeedIndex(int speed)
      {
         int i = 0;

         foreach (UInt32 item in sm_samplingSpeedArray)
         {
            if (speed == sm_samplingSpeedArray[i])
            {
               return i;
            }
            i++;
         }

         LogError("GetSpeedIndex Error");
         return 0;
      }

      private void SetErrorState()
      {
         LogCommsError("SetErrorState ()");

      }

      #region Logging
      /// <summary>
      /// Logged with no group name, unlike the other helpers, which use the connect or comms group.
      /// </summary>
      private void LogException(Exception ex)
      {
         _log.LogError(ex, null);
      }
      private void LogCommsTrace(string message)
      {
         _log.LogTrace(message, groupNameComms);
      }
      private void LogCommsError(string message)
      {
         _log.LogError(message, groupNameComms);
      }

      private void LogConnectInfo(string message)
      {
         _log.Log(message, groupNameConnect);
      }
      private void LogConnectError(string message, Exception ex)
      {
         _log.LogError(message, ex, groupNameConnect);
      }
      private void LogConnectError(string message)
      {
         _log.LogError(message, groupNameConnect);
      }
      #endregion
   }
}
