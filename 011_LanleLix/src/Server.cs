/*
 * Runs a local server that connects a hardware device object to client programs over ZeroMQ
 * sockets bound to the loopback address. A background thread answers protobuf-encoded requests on
 * a REP socket: MessageGet reads or writes a device property and returns the value as a
 * ResponseMessage. Two PUB sockets carry outbound traffic. The data socket carries streamed sample
 * records and control codes for a signal-processor process that the server launches, and the
 * message socket carries device events such as connect, disconnect, error and position, each
 * stamped with a running sequence number. A tray icon shows the version and connection state.
 * Callers construct the server, call Run once, and call Halt to stop it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Diagnostics;
using ZeroMQ;
using ProtoBuf;
using static EnigmaNET.Sampler;
using SyvoVik;

namespace LanleLix
{
    public class Server
    {
        #region Member variables
        /// <summary>
        /// Cleared only by Halt. The command loop checks it, together with _listenForCommands,
        /// before each receive.
        /// </summary>
        private bool _keepRunning;
        private EnigmaDevice _device;
        private Thread _serverThread;
        /// <summary>
        /// Set to true just before the listener thread starts. The loop keeps going only while both
        /// this flag and _keepRunning are true.
        /// </summary>
        private bool _listenForCommands;
        /// <summary>
        /// Each context is created on first use and then kept for the life of the server. The
        /// command socket, the data publisher and the message publisher each use their own context.
        /// </summary>
        private ZmqContext _commandContext;
        private ZmqContext _dataContext;
        private ZmqContext _messageContext;
        /// <summary>
        /// SendDataQueue and SendDataMessage share this publisher. It is set back to null after a
        /// failed send, so the next call creates and binds a new socket.
        /// </summary>
        private ZmqSocket _dataPublisher;
        private ZmqSocket _messagePublisher;
        /// <summary>
        /// Created by the first stream callback. Records collect here until SendDataQueue publishes
        /// them and empties the list.
        /// </summary>
        private List<EnigmaDataRecord> _currentDataQueue;

        /// <summary>
        /// A port is read only when its socket is first bound. The listener binds when its thread
        /// starts and each publisher binds on its first send, so a later change does not move a
        /// socket that is already bound.
        /// </summary>
        public static string ReqRepPort = "54322";
        public static string DataSubPubPort = "54321";
        public static string MessageSubPubPort = "54320";
        public static string BlockadeSubPubPort = "54319";

        /// <summary>
        /// These defaults are restored on every connect. When the device reports a usable resistor,
        /// they are replaced by NormalRange(10000 / resistor).
        /// </summary>
        private int _hiGainRange = 200;
        private int _loGainRange = 2000;

        /// <summary>
        /// Sequence number placed on each Message sent through SendMessage. Each event handler
        /// reads it and then increments it, so the numbers rise by one per event.
        /// </summary>
        private int _messageIndex;
		
        #endregion

        #region Constructor/Destructors
        /// <summary>
        /// The notify icon must not be null, because the tooltip and balloon code later writes to
        /// it without a check.
        /// </summary>
        public Server(NotifyIcon notifyIcon)
        {
            _keepRunning = true;
            // Reads the version of the calling assembly, not the version of the assembly that
            // declares this class.
            var appversion = Assembly.GetCallingAssembly().GetName();
            var major = appversion.Version.Major;
            var minor = appversion.Version.MajorRevision;
            var minor2 = appversion.Version.Minor;
            var minor3 = appversion.Version.MinorRevision;
            ApplicationVersion = $"{major}.{minor}.{minor2}.{minor3}";
            this._notifyIcon = notifyIcon;
        }
        #endregion
    	
        #region Public Methods
        /// <summary>
        /// Run the device server
        /// </summary>
        public void Run()
        {
            
            // The device is created and connected first. Then the signal processor is launched and
            // sent its reset code, which also binds the data publisher. The command listener
            // starts last.
            InitialiseDevice();
            StartSignalProcessor();
            
            SetServerThread();

            // The event sequence starts from 0 after start-up. Any event raised while the device
            // was connecting has already taken a number before this reset.
            this._messageIndex = 0;
        }

        private void StartSignalProcessor()
        {   
            // The processor executable is expected in the same folder as this server's executable.
            var assemblyLocation = Path.GetDirectoryName(Application.ExecutablePath);
            var path = Path.Combine(assemblyLocation, "Belvonia Signal Processor.exe");

            try
            {
                // If the file is missing or cannot be started, Process.Start throws. The exception
                // is logged and start-up carries on without the processor.
                Process.Start(path);
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }
            
            // The reset code is sent whether or not the launch succeeded. This is the first data
            // send, so it also creates and binds the data publisher.
            SendDataMessage(EnigmaMessage.ResetSignalProcessor, null);
        }

        private void SetServerThread()
        {
            // A background thread does not keep the process alive once the foreground threads have
            // exited.
            _serverThread = new Thread(ListenForCommands) { IsBackground = true };
            // The flag is set before Start so that the loop's first check sees it as true.
            _listenForCommands = true;
            _serverThread.Start();
        }

        private void ListenForCommands(object obj)
        {
            try
            {
                // The context is created only once, so a second listener thread would reuse the
                // first one.
                if (_commandContext == null)
                {
                    _commandContext = ZmqContext.Create();
                }

                // The using block disposes the socket when the loop ends, which releases the bound
                // port.
                using (var socket = _commandContext.CreateSocket(SocketType.REP))
                {
                    var listenerAddress = $"tcp://127.0.0.1:{ReqRepPort}";
                    socket.Bind(listenerAddress);

                    // A 10-second wait: the longest time the loop can sit idle before it rechecks
                    // its stop flags.
                    var receiveTo = new TimeSpan(0, 0, 0, 10);
                    // Halt ends the loop within receiveTo, and the socket closes.
                    while (_listenForCommands && _keepRunning)
                    {
                        var msg = socket.ReceiveMessage(receiveTo);
                        // A null or partial receive means no request arrived, so no reply is owed
                        // and the loop simply checks its flags again.
                        if (msg == null || !msg.IsComplete) continue;
                        // Only the first frame of the request is decoded. Any further frames are
                        // ignored.
                        var rawMessage = msg.First.Buffer;

                        RequestMessage request = null;
                        ResponseMessage response = null;

                        using (var ms = new MemoryStream(rawMessage))
                        {
                            // If the bytes are not valid protobuf, this throws. The outer catch
                            // then logs the error and the listener thread ends.
                            request = Serializer.Deserialize<RequestMessage>(ms);
                        }

                        if (request != null)
                        {
                            Console.WriteLine(request.Command);
                            // MessageGet turns device exceptions into error responses, so a failed
                            // device call still sends a reply and keeps the loop running.
                            response = MessageGet(request);
                        }

                        // A REP socket must send one reply for each request before it can receive
                        // again. For that reason the message is sent even when it has no frames.
                        var outMessage = new ZmqMessage();

                        if (response != null)
                        {
                            using (var ms = new MemoryStream())
                            {
                                Serializer.Serialize(ms, response);
                                outMessage.Append(ms.ToArray());
                            }
                        }
                        
                        Console.WriteLine(response.Command);
                        // Every request that passed the null check receives exactly one reply
                        // here.
                        socket.SendMessage(outMessage);
                    }
                }
            }
            catch (ThreadAbortException)
            {
            }
            catch (Exception error)
            {
                // Any other exception also ends the thread, so commands are no longer served after
                // this point.
                Console.WriteLine(error);
            }
        }

        /// <summary>
        /// Stop the service
        /// </summary>
        public void Halt()
        {
            // Halt does not wait for the listener thread. That thread leaves its loop at the next
            // flag check, within one receive timeout.
            _keepRunning = false;
            // Tells the signal processor to exit, over the same data socket that carries the
            // samples.
            SendDataMessage(EnigmaMessage.ExitSignalProcessor, null);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Set once by the constructor and shown in the tray tooltip.
        /// </summary>
        public string ApplicationVersion { get; set; }
        #endregion

        #region Context Menu
        public static ContextMenu menu;
        public static System.Windows.Forms.MenuItem mnuExit;
        readonly NotifyIcon _notifyIcon;

        /// <summary>
        /// Only refreshes the tooltip text.
        /// </summary>
        internal void SetupContextMessage()
        {
            SetNotifyIconToolTip();
        }

        void SetNotifyIconToolTip()
        {
            // "Disconnected" is used when no device exists yet, so the text can be built before
            // InitialiseDevice has run.
            var deviceConnectionStatus = "Disconnected";
            if (_device != null && _device.Connected)
            {
                deviceConnectionStatus = Connected ? "Connected" : "Disconnected";
            }
            
            _notifyIcon.Text = string.Format("Belvonia Device Server: {1}{0}{2}", "\r\n",
                ApplicationVersion, deviceConnectionStatus);

        }      

        #endregion       

        #region Private methods

        /// <summary>
        /// Unlike IsDeviceConnected, this reads _device with no null check, so it needs
        /// InitialiseDevice to have run first.
        /// </summary>
        public bool Connected => _device.Connected;

        /// <summary>
        /// Creates the device, subscribes to its events, then connects. Subscribing before Connect
        /// means a connect event raised during Connect still reaches DeviceConnect.
        /// </summary>
        private void InitialiseDevice()
        {
            _device = new EnigmaDevice();
            if (_device == null)
                throw new Exception("System didn't load as device == null at initialization");
            
            UseSmallVoltageRange = true;
            if (_device != null)
            {
                // The stream-data handler is not attached here. DeviceConnect attaches it on every
                // connect and DeviceDisconnect removes it.
                _device.OnDeviceConnect += DeviceConnect;
                _device.OnDeviceDisconnect += DeviceDisconnect;
                _device.OnDeviceError += OnError;
                _device.OnPositionReport += PositionData;
            }

            _device.Connect();
        }

        /// <summary>
        /// Runs for each batch the device streams. It adds the batch to the queue and publishes
        /// right away, so the queue holds at most the batches that arrived since the last send.
        /// </summary>
        private void _device_OnstreamData(EnigmaDataRecord[] data)
        {
            if (_currentDataQueue == null)
            {
                _currentDataQueue = new List<EnigmaDataRecord>();
            }

            // SendDataQueue empties the list after each attempt, whether or not the send
            // succeeded.
            _currentDataQueue.AddRange(data);
            SendDataQueue();
        }

        private void PositionData(float newPosition)
        {
            // The position goes out as the 4 bytes of the float, using BitConverter's machine byte
            // order.
            var m1 = new Message(_messageIndex++, EnigmaMessage.PositionData, BitConverter.GetBytes(newPosition));
            SendMessage(m1);
        }

        private void OnError(int objID, int errorNum, int shortErrorParam, int longErrorParam, string errorMssg)
        {
            // Puts all of the device's error fields into one readable line of text.
            var errMsg = $"Error ({objID}) - {errorMssg}: error number[{errorNum}] short error parameter [{shortErrorParam}] long error parameter [{longErrorParam}]";
            // The text is encoded as UTF-16 (Encoding.Unicode), so subscribers must decode it the
            // same way.
            var m1 = new Message(_messageIndex++, EnigmaMessage.DeviceError, Encoding.Unicode.GetBytes(errMsg));
            SendMessage(m1);
            Console.WriteLine("Sent Message => {0}", m1.MessageType);
        }

        private void DeviceDisconnect()
        {
            // Removing the handler here balances the += in DeviceConnect. Without it, each
            // reconnect would attach one more handler and every batch would be queued several
            // times.
            _device.OnstreamData -= _device_OnstreamData;
            
            // The device reports as disconnected at this point, so the tooltip shows
            // "Disconnected".
            SetNotifyIconToolTip();

            _notifyIcon.BalloonTipTitle = "Belvonia Server";
            _notifyIcon.BalloonTipText = "Device Disconnected";
            _notifyIcon.ShowBalloonTip(1);

            // A disconnect event carries no payload.
            var m1 = new Message(_messageIndex++, EnigmaMessage.DeviceDisconnected, null);
            SendMessage(m1);
            Console.WriteLine("Sent Message => {0}", m1.MessageType);
        }

        private void DeviceConnect()
        {
            // Stops any sampling that is still running, so each connection begins with sampling
            // stopped.
            if (_device.Sampling)
                _device.StopSampling();

            // Goes through the Bias property, so 0 is applied only if it lies within the device's
            // range.
            Bias = 0;
            _device.OnstreamData += _device_OnstreamData;
            _hiGainRange = 200;
            _loGainRange = 2000;

            // The getter returns NaN when no device is connected, and values within 0.01 of zero
            // are skipped to avoid dividing by zero. Both cases keep the default. For example, a
            // resistor of 4 gives 10000 / 4 = 2500, and NormalRange turns that into 3000.
            if (!double.IsNaN(Channel2Resistor) && (Math.Abs(Channel2Resistor - 0) > 0.01))
                _loGainRange = NormalRange(10000 / Channel2Resistor);

            // Same rule as channel 2, but sets the high-gain range from channel 1. A resistor of
            // 100 gives 100, which is raised to the minimum of 200.
            if (!double.IsNaN(Channel1Resistor) && (Math.Abs(Channel1Resistor - 0) > 0.01))
                _hiGainRange = NormalRange(10000 / Channel1Resistor);

            SetNotifyIconToolTip();

            _notifyIcon.BalloonTipTitle = "Belvonia Server";
            _notifyIcon.BalloonTipText = "Device Connected";
            _notifyIcon.ShowBalloonTip(1);

            // The sequence number is taken and incremented before the send, so it is used up even
            // if the send fails.
            var m1 = new Message(_messageIndex++, EnigmaMessage.DeviceConnected, null);
            Console.WriteLine("Sent Message => {0}", m1.MessageType);
            SendMessage(m1);
        }

        /// <summary>
        /// Turns any exception from the device ping into false.
        /// </summary>
        private bool Ping()
        {
            try
            {
                return _device.Ping();
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Rounds a range up to a step size based on its decade. For example: 150 → 200, 350 → 400,
        /// 999.5 → 1000, 1000 → 1000, 2500 → 3000, 45000 → 50000 and 450000 → 500000. Anything from
        /// 1,000,000 up gives 10,000,000. NaN fails every comparison and also ends up in that last
        /// branch. Negative values give 200.
        /// </summary>
        private int NormalRange(double range)
        {
            int normalRange;
            if (range <= 200)
            {
                normalRange = 200;
            }
            else if (range < 1000)
            {
                // Ceiling of range / 100, times 100: for example 350 / 100 = 3.5, which becomes 4,
                // then 400.
                normalRange = (Convert.ToInt32(Math.Ceiling(range / 100) * 100));
            }
            else if (range < 10000)
            {
                normalRange = (Convert.ToInt32(Math.Ceiling(range / 1000) * 1000));
            }
            else if (range < 100000)
            {
                normalRange = (Convert.ToInt32(Math.Ceiling(range / 10000) * 10000));
            }
            else if (range < 1000000)
            {
                normalRange = (Convert.ToInt32(Math.Ceiling(range / 100000) * 100000));
            }
            else
            {
                // The result jumps straight from the 100,000 steps to 10,000,000. There is no
                // 1,000,000 step.
                normalRange = 10000000;
            }

            return normalRange;
        }

        /// <summary>
        /// Returns NaN when no connected device exists. DeviceConnect relies on that NaN to keep
        /// its default range. The setter ignores writes when no device is connected.
        /// </summary>
        public double Channel1Resistor
        {
            get
            {
                if (_device != null && _device.Connected)
                    return _device.Channel1Resistor;
                return double.NaN;
            }
            set
            {
                if (_device != null && _device.Connected)
                    _device.Channel1Resistor = value;
            }
        }

        public double Channel2Resistor
        {
            get
            {
                if (_device != null && _device.Connected)
                    return _device.Channel2Resistor;
                return double.NaN;
            }
            set
            {
                if (_device != null && _device.Connected)
                    _device.Channel2Resistor = value;
            }
        }

        public bool UseSmallVoltageRange { get; set; }

        /// <summary>
        /// A null-safe form of Connected, usable before InitialiseDevice has run.
        /// </summary>
        public bool IsDeviceConnected => (_device == null) ? false : _device.Connected;

        /// <summary>
        /// Reads 0 when disconnected. Writes are dropped if the device is disconnected or the value
        /// is outside the device's range. The Bias command in MessageGet writes the device directly
        /// and skips this check.
        /// </summary>
        public double Bias
        {
            get { return IsDeviceConnected ? _device.Bias : 0; }
            set
            {
                if (IsDeviceConnected)
                {
                    if ((value >= _device.MinBiasRange) && (value <= _device.MaxBiasRange))
                    {
                        _device.Bias = value;
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// Carries out one request on the device and builds the reply. Commands that set a value
        /// decode Args[0] when at least one argument is present, assign it, and then reply with the
        /// value read back. A request with no arguments therefore works as a plain read. Numbers
        /// use BitConverter's machine byte order, and strings use UTF-16.
        /// </summary>
        public ResponseMessage MessageGet(RequestMessage message)
        {
            ResponseMessage response;

            byte[] responseBytes = null;

            try
            {
                // Errors become the status of the response. An InvalidCastException gives
                // InvalidArguments, and any other exception gives SystemError.
                switch (message.Command)
                {
                    case EnigmaCommand.AnalogInput1:
                        responseBytes = BitConverter.GetBytes(_device.AnalogInput1);
                        break;
                    case EnigmaCommand.AnalogInput2:
                        responseBytes = BitConverter.GetBytes(_device.AnalogInput2);
                        break;
                    case EnigmaCommand.AnalogInput3:
                        responseBytes = BitConverter.GetBytes(_device.AnalogInput3);
                        break;
                    case EnigmaCommand.AnalogInput4:
                        responseBytes = BitConverter.GetBytes(_device.AnalogInput4);
                        break;
                    case EnigmaCommand.AnalogInput5:
                        responseBytes = BitConverter.GetBytes(_device.AnalogInput5);
                        break;
                    case EnigmaCommand.AnalogInput6:
                        responseBytes = BitConverter.GetBytes(_device.AnalogInput6);
                        break;
                    case EnigmaCommand.AvailableConnections:
                        // Cast<string> throws InvalidCastException as soon as ToList reaches an
                        // element that is not a string. That is reported as InvalidArguments.
                        var results = _device.AvailableConnections;

                        using (var ms = new MemoryStream())
                        {
                            // protobuf-net has no contract for ArrayList: the names go as strings.
                            Serializer.Serialize(ms, results.Cast<string>().ToList());
                            responseBytes = ms.ToArray();
                        }
                        break;
                    case EnigmaCommand.Bandwidth:
                        // If the argument is shorter than 4 bytes, BitConverter.ToUInt32 throws
                        // ArgumentException. For example, a 2-byte Bandwidth argument gives a
                        // SystemError response, not InvalidArguments.
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToUInt32(message.Args[0], 0);
                            _device.Bandwidth = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.Bandwidth);
                        break;
                    case EnigmaCommand.Bias:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToDouble(message.Args[0], 0);
                            _device.Bias = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.Bias);
                        break;
                    case EnigmaCommand.BiquadCoefficientA1:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToSingle(message.Args[0], 0);
                            _device.BiquadCoefficientA1 = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.BiquadCoefficientA1);
                        break;
                    case EnigmaCommand.BiquadCoefficientA2:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToSingle(message.Args[0], 0);
                            _device.BiquadCoefficientA2 = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.BiquadCoefficientA2);
                        break;
                    case EnigmaCommand.BiquadCoefficientB0:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToSingle(message.Args[0], 0);
                            _device.BiquadCoefficientB0 = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.BiquadCoefficientB0);
                        break;
                    case EnigmaCommand.BiquadCoefficientB1:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToSingle(message.Args[0], 0);
                            _device.BiquadCoefficientB1 = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.BiquadCoefficientB1);
                        break;
                    case EnigmaCommand.BiquadCoefficientB2:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToSingle(message.Args[0], 0);
                            _device.BiquadCoefficientB2 = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.BiquadCoefficientB2);
                        break;
                    case EnigmaCommand.BootloaderVersionNumber:
                        responseBytes = Encoding.Unicode.GetBytes(_device.BootloaderVersionNumber);
                        break;
                    case EnigmaCommand.CPULoad:
                        responseBytes = BitConverter.GetBytes(_device.CPULoad);
                        break;
                    case EnigmaCommand.CacheExpiry:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToUInt32(message.Args[0], 0);
                            _device.CacheExpiry = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.CacheExpiry);
                        break;
                    case EnigmaCommand.CalibrationPosition:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToSingle(message.Args[0], 0);
                            _device.CalibrationPosition = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.CalibrationPosition);
                        break;
                    // Object-valued settings travel in both directions as protobuf: Args[0] is
                    // deserialized into the device setting, and the reply is the serialized
                    // setting read back from the device.
                    case EnigmaCommand.CalibrationSettings:
                        if (message.Args != null && message.Args.Any())
                        {
                            CalibrationProperties val = null;
                            using (var ms = new MemoryStream(message.Args[0]))
                            {
                                val = Serializer.Deserialize<CalibrationProperties>(ms);
                            }
                            _device.CalibrationSettings = val;
                        }

                        using (var ms1 = new MemoryStream())
                        {
                            Serializer.Serialize(ms1, _device.CalibrationSettings);
                            responseBytes = ms1.ToArray();
                        }
                        break;
                    case EnigmaCommand.CapacitiveTransientCompensation:
                        if (message.Args != null && message.Args.Any())
                        {
                            CapacativeTransientCompensation val = null;
                            using (var ms = new MemoryStream(message.Args[0]))
                            {
                                val = Serializer.Deserialize<CapacativeTransientCompensation>(ms);
                            }
                            _device.CapacitiveTransientCompensation = val;
                        }

                        using (var ms1 = new MemoryStream())
                        {
                            Serializer.Serialize(ms1, _device.CapacitiveTransientCompensation);
                            responseBytes = ms1.ToArray();
                        }
                        break;
                    case EnigmaCommand.Channel1Resistor:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToDouble(message.Args[0], 0);
                            _device.Channel1Resistor = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.Channel1Resistor);
                        break;
                    case EnigmaCommand.Channel2Resistor:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToDouble(message.Args[0], 0);
                            _device.Channel2Resistor = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.Channel2Resistor);
                        break;
                    case EnigmaCommand.CommsSpeedTest:
                        responseBytes = BitConverter.GetBytes(_device.CommsSpeedTest());
                        break;
                    // Commands that only perform an action leave responseBytes null, so a
                    // successful call is answered with status OK and no payload.
                    case EnigmaCommand.Connect:
                        _device.Connect();
                        break;
                    case EnigmaCommand.Connected:
                        responseBytes = BitConverter.GetBytes(_device.Connected);
                        break;
                    case EnigmaCommand.CountDebounceTime:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToSingle(message.Args[0], 0);
                            _device.CountDebounceTime = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.CountDebounceTime);
                        break;
                    case EnigmaCommand.CurrentConnection:
                        if (message.Args != null && message.Args.Any())
                        {
                            // The connection name arrives as UTF-16 text and is returned the same
                            // way.
                            var val = Encoding.Unicode.GetString(message.Args[0]);
                            _device.CurrentConnection = val;
                        }

                        responseBytes = Encoding.Unicode.GetBytes(_device.CurrentConnection);
                        break;
                    case EnigmaCommand.CurrentRanges:
                        if (message.Args != null && message.Args.Any())
                        {
                            CurrentRange val = null;
                            using (var ms = new MemoryStream(message.Args[0]))
                            {
                                val = Serializer.Deserialize<CurrentRange>(ms);
                            }
                            _device.CurrentRanges = val;
                        }

                        using (var ms1 = new MemoryStream())
                        {
                            Serializer.Serialize(ms1, _device.CurrentRanges);
                            responseBytes = ms1.ToArray();
                        }
                        break;
                    case EnigmaCommand.DataConversion:
                        responseBytes = BitConverter.GetBytes(_device.DataConversion);
                        break;
                    case EnigmaCommand.DeviceID:
                        responseBytes = Encoding.Unicode.GetBytes(_device.DeviceID);
                        break;
                    case EnigmaCommand.DroppedData:
                        responseBytes = BitConverter.GetBytes(_device.DroppedData);
                        break;
                    case EnigmaCommand.FilterEnabled:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToBoolean(message.Args[0], 0);
                            // The wire value is a boolean, mapped to the device's on/off type. The
                            // reply is true only for kOn.
                            _device.FilterEnabled = val ? EnigmaNET.Sampler.OnOffType.kOn : OnOffType.kOff;
                        }

                        responseBytes = _device.FilterEnabled == OnOffType.kOn ? BitConverter.GetBytes(true) : BitConverter.GetBytes(false);
                        break;
                    case EnigmaCommand.FirmwareToneFrequency:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToSingle(message.Args[0], 0);
                            _device.FirmwareToneFrequency = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.FirmwareToneFrequency);
                        break;
                    case EnigmaCommand.FirmwareVersionNumber:
                        responseBytes = Encoding.Unicode.GetBytes(_device.FirmwareVersionNumber);
                        break;
                    case EnigmaCommand.FPGAInterruptRate:
                        responseBytes = BitConverter.GetBytes(_device.FPGAInterruptRate);
                        break;
                    case EnigmaCommand.FPGAVersionNumber:
                        responseBytes = Encoding.Unicode.GetBytes(_device.FPGAVersionNumber);
                        break;
                    case EnigmaCommand.Gain:
                        if (message.Args != null && message.Args.Any())
                        {
                            // Any Int32 casts to the GainSettings enum, even one with no named
                            // member, without any check.
                            var val = (GainSettings)BitConverter.ToInt32(message.Args[0], 0);
                            _device.Gain = val;
                        }

                        responseBytes = BitConverter.GetBytes((int)_device.Gain);
                        break;
                    case EnigmaCommand.GetDroppedPackets:
                        responseBytes = BitConverter.GetBytes(_device.GetDroppedPackets());
                        break;
                    case EnigmaCommand.GetStatus:
                        responseBytes = BitConverter.GetBytes(_device.GetStatus());
                        break;
                    case EnigmaCommand.GetUploadProgress:
                        responseBytes = BitConverter.GetBytes(_device.GetUploadProgress());
                        break;
                    case EnigmaCommand.HardwareToneFrequency:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToSingle(message.Args[0], 0);
                            _device.HardwareToneFrequency = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.HardwareToneFrequency);
                        break;
                    case EnigmaCommand.HardwareVersionNumber:
                        responseBytes = Encoding.Unicode.GetBytes(_device.HardwareVersionNumber);
                        break;
                    case EnigmaCommand.HighPressureInput:
                        responseBytes = BitConverter.GetBytes(_device.HighPressureInput);
                        break;
                    case EnigmaCommand.InputVoltageMonitor:
                        responseBytes = BitConverter.GetBytes(_device.InputVoltageMonitor);
                        break;
                    case EnigmaCommand.LowerPositionLimitReached:
                        responseBytes = BitConverter.GetBytes(_device.LowerPositionLimitReached);
                        break;
                    case EnigmaCommand.LowPressureInput:
                        responseBytes = BitConverter.GetBytes(_device.LowPressureInput);
                        break;
                    case EnigmaCommand.MaxBiasRange:
                        responseBytes = BitConverter.GetBytes(_device.MaxBiasRange);
                        break;
                    case EnigmaCommand.MinBiasRange:
                        responseBytes = BitConverter.GetBytes(_device.MinBiasRange);
                        break;
                    case EnigmaCommand.MoveToPosition:
                        {
                            // With no argument the device is not called and the reply is false.
                            var result = false;
                            if (message.Args != null && message.Args.Any())
                            {
                                var val = BitConverter.ToDouble(message.Args[0], 0);
                                result = _device.MoveToPosition(val);
                            }

                            responseBytes = BitConverter.GetBytes(result);
                        }
                        break;
                    case EnigmaCommand.OIVersionNumber:
                        responseBytes = Encoding.Unicode.GetBytes(_device.OIVersionNumber);
                        break;
                    case EnigmaCommand.PauseRecording:
                        _device.PauseRecording();
                        break;
                    case EnigmaCommand.PerformCalibration:
                        {
                            var val = _device.PerformCalibration();
                            responseBytes = BitConverter.GetBytes(val);
                        }
                        break;
                    case EnigmaCommand.Ping:
                        {
                            var val = _device.Ping();
                            responseBytes = BitConverter.GetBytes(val);
                        }
                        break;
                    case EnigmaCommand.Position:
                        responseBytes = BitConverter.GetBytes(_device.Position);
                        break;
                    case EnigmaCommand.PositionCalibrated:
                        responseBytes = BitConverter.GetBytes(_device.PositionCalibrated);
                        break;
                    case EnigmaCommand.ReceivedBytes:
                        responseBytes = BitConverter.GetBytes(_device.RecievedBytes);
                        break;
                    case EnigmaCommand.ReceivedData:
                        responseBytes = BitConverter.GetBytes(_device.ReceivedData);
                        break;
                    case EnigmaCommand.ReplayCsvColumn:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToInt32(message.Args[0], 0);
                            _device.ReplayCsvColumn = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.ReplayCsvColumn);
                        break;
                    case EnigmaCommand.ReplayCsvContent:
                        {
                            var contentType = ReplayContentType.kRawInt32;
                            if (message.Args != null && message.Args.Any())
                            {
                                // The codes are 0 for raw, 1 for low-gain current and 2 for
                                // high-gain current. Any other code leaves the default kRawInt32,
                                // which is still written. For example, an argument of 7 sets raw
                                // content.
                                switch (BitConverter.ToInt32(message.Args[0], 0))
                                {
                                    case 0:
                                        contentType = ReplayContentType.kRawInt32;
                                        break;
                                    case 1:
                                        contentType = ReplayContentType.kLowGainCurrent;
                                        break;
                                    case 2:
                                        contentType = ReplayContentType.kHighGainCurrent;
                                        break;

                                }
                                _device.ReplayCsvContent = contentType;
                            }

                            // The reply is the device's current value mapped back to 0, 1 or 2.
                            // Any value outside those three is reported as 2.
                            contentType = _device.ReplayCsvContent;
                            responseBytes = BitConverter.GetBytes((
                                    contentType == ReplayContentType.kLowGainCurrent ? 1 :
                                    contentType == ReplayContentType.kRawInt32 ? 0 :
                                    contentType == ReplayContentType.kHighGainCurrent ? 2 : 2));
                        }
                        break;
                    case EnigmaCommand.ReplayEnabled:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToBoolean(message.Args[0], 0);
                            _device.ReplayEnabled = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.ReplayEnabled);
                        break;
                    case EnigmaCommand.ReplayFile:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = Encoding.Unicode.GetString(message.Args[0]);
                            _device.ReplayFile = val;
                        }

                        responseBytes = Encoding.Unicode.GetBytes(_device.ReplayFile);
                        break;
                    case EnigmaCommand.ReplayLoop:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToBoolean(message.Args[0], 0);
                            _device.ReplayLoop = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.ReplayLoop);
                        break;
                    case EnigmaCommand.ReplayPosition:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToInt32(message.Args[0], 0);
                            _device.ReplayPosition = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.ReplayPosition);
                        break;
                    case EnigmaCommand.ReplayRate:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToInt32(message.Args[0], 0);
                            _device.ReplayRate = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.ReplayRate);
                        break;
                    case EnigmaCommand.ReplaySize:
                        responseBytes = BitConverter.GetBytes(_device.ReplaySize);
                        break;
                    case EnigmaCommand.ReplayVariableName:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = Encoding.Unicode.GetString(message.Args[0]);
                            _device.ReplayVariableName = val;
                        }

                        responseBytes = Encoding.Unicode.GetBytes(_device.ReplayVariableName);
                        break;
                    case EnigmaCommand.Reset:
                        _device.Reset();
                        break;
                    case EnigmaCommand.RestartReplay:
                        _device.RestartReplay();
                        break;
                    case EnigmaCommand.SafeImageVersionNumber:
                        responseBytes = Encoding.Unicode.GetBytes(_device.SafeImageVersionNumber);
                        break;
                    case EnigmaCommand.SampleRate:
                        using (var ms1 = new MemoryStream())
                        {
                            // Read-only. The rate is serialized with protobuf, not BitConverter.
                            Serializer.Serialize(ms1, _device.SampleRate);
                            responseBytes = ms1.ToArray();
                        }
                        break;
                    case EnigmaCommand.Sampling:
                        responseBytes = BitConverter.GetBytes(_device.Sampling);
                        break;
                    case EnigmaCommand.ScaleFactor:
                        if (message.Args != null && message.Args.Any())
                        {
                            var val = BitConverter.ToDouble(message.Args[0], 0);
                            _device.ScaleFactor = val;
                        }

                        responseBytes = BitConverter.GetBytes(_device.ScaleFactor);
                        break;
                    case EnigmaCommand.SetCurrentPositionTo:
                        {
                            var result = false;
                            if (message.Args != null && message.Args.Any())
                            {
                                var val = BitConverter.ToDouble(message.Args[0], 0);
                                result = _device.SetCurrentPositionTo(val);
                            }

                            responseBytes = BitConverter.GetBytes(result);
                        }
                        break;
                    case EnigmaCommand.SetZeroPosition:
                        responseBytes = BitConverter.GetBytes(_device.SetZeroPosition());
                        break;
                    case EnigmaCommand.StartRecording:
                        _device.StartRecording();
                        break;
                    case EnigmaCommand.StartSampling:
                        // The signal processor is told to run before sampling starts, and the
                        // reply is the device's StartSampling result.
                        SendDataMessage(EnigmaMessage.RunSignalProcessor, null);
                        responseBytes = BitConverter.GetBytes(_device.StartSampling());
                        break;
                    case EnigmaCommand.StopRecording:
                        _device.StopRecording();
                        break;
                    case EnigmaCommand.StopSampling:
                        // The processor is paused before sampling stops.
                        SendDataMessage(EnigmaMessage.PauseSignalProcessor, null);
                        responseBytes = BitConverter.GetBytes(_device.StopSampling());
                        break;
                    case EnigmaCommand.SystemTime:
                        responseBytes = BitConverter.GetBytes(_device.SystemTime);
                        break;
                    case EnigmaCommand.TemperatureSensor:
                        responseBytes = BitConverter.GetBytes(_device.TemperatureSensor);
                        break;
                    case EnigmaCommand.TestMode:
                        {
                            var testMode = TestModeType.kNormalMode;
                            if(message.Args != null && message.Args.Any())
                            {
                                // 0 maps to normal and 1 to software test mode. Every other value,
                                // negative ones included, selects hardware test mode.
                                switch(BitConverter.ToInt32(message.Args[0], 0))
                                {
                                    case 0:
                                        testMode = TestModeType.kNormalMode;
                                        break;
                                    case 1:
                                        testMode = TestModeType.kSoftwareTestMode;
                                        break;
                                    default:
                                        testMode = TestModeType.kHardwareTestMode;
                                        break;
                                }
                                _device.TestMode = testMode;
                            }

                            testMode = _device.TestMode;
                            responseBytes = BitConverter.GetBytes(
                                    testMode == TestModeType.kSoftwareTestMode ? 1 :
                                    testMode == TestModeType.kNormalMode ? 0 : 2);   //defaults to reset
                        }
                        break;
                    case EnigmaCommand.TransmittedBytes:
                        responseBytes = BitConverter.GetBytes(_device.TransmittedBytes);
                        break;
                    case EnigmaCommand.UploadImage:
                        {
                            var success = false;
                            // Needs at least two arguments: the image name in UTF-16 and a clobber
                            // flag. With fewer, no upload happens and the reply is false.
                            if (message.Args != null && message.Args.Count() > 1)
                            {
                                var imageName = Encoding.Unicode.GetString(message.Args[0]);
                                var clobber = BitConverter.ToBoolean(message.Args[1], 0);
                                success = _device.UploadImage(imageName, clobber);
                            }

                            responseBytes = BitConverter.GetBytes(success);
                        }
                        break;
                    case EnigmaCommand.UpperPositionLimitReached:
                        responseBytes = BitConverter.GetBytes(_device.UpperPositionLimitReached);
                        break;
                    default:
                        // An unrecognised command is still answered with status OK and no payload.
                        responseBytes = null;
                        break;
                }

                // The reply repeats the request's Command and CommandID so the client can match it
                // to its request.
                response = new ResponseMessage(message.Command, message.CommandID, responseBytes, EnigmaRequestResponse.OK);
            }
            catch (InvalidCastException exc)
            {
                // The payload is the exception message as raw UTF-16 bytes, with no protobuf
                // wrapping.
                using (var ms = new MemoryStream())
                {
                    // protobuf-net has no contract for exceptions: their message goes as text.
                    var text = Encoding.Unicode.GetBytes(exc.Message);
                    ms.Write(text, 0, text.Length);
                    responseBytes = ms.ToArray();
                }
                response = new ResponseMessage(message.Command, message.CommandID, responseBytes, EnigmaRequestResponse.InvalidArguments);
            }
            catch (Exception exc)
            {                
                // Covers every other failure, such as arguments that are too short, missing
                // properties or device errors.
                using(var ms = new MemoryStream())
                {
                    // protobuf-net has no contract for exceptions: their message goes as text.
                    var text = Encoding.Unicode.GetBytes(exc.Message);
                    ms.Write(text, 0, text.Length);
                    responseBytes = ms.ToArray();
                }
                response = new ResponseMessage(message.Command, message.CommandID, responseBytes, EnigmaRequestResponse.SystemError);
            }

            return response;
        }

        // The command thread and the device's data callback both send on the one data socket.
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SendDataQueue()
        {
            // Synchronized locks on this instance, so this method and SendDataMessage never use
            // _dataContext and _dataPublisher at the same time.
            if (_dataContext == null)
            {
                _dataContext = ZmqContext.Create();
            }

            if (_dataPublisher == null)
            {
                _dataPublisher = _dataContext.CreateSocket(SocketType.PUB);
                var sockAddr = string.Format("tcp://127.0.0.1:{0}", DataSubPubPort);
                _dataPublisher.Bind(sockAddr);
                // Caps how many outgoing messages the PUB socket queues for each subscriber. A
                // ZeroMQ PUB socket drops messages once a slow subscriber reaches that limit.
                _dataPublisher.SendHighWatermark = 5000;
            }
            
            var resMsg = new ZmqMessage();

            try
            {
                // An empty or missing queue returns here, so nothing is sent and nothing is
                // cleared.
                if (_currentDataQueue == null || _currentDataQueue.Count <= 0)
                    return;

                // The first frame holds the fixed integer 4, in the place where SendDataMessage
                // puts an EnigmaMessage code. The second frame holds the records.
                resMsg.Append(BitConverter.GetBytes(4));

                using (var ms = new MemoryStream())
                {
                    // The list is copied to an array and serialized as one protobuf message.
                    Serializer.Serialize(ms, _currentDataQueue.ToArray());
                    resMsg.Append(ms.ToArray());
                }
            }
            catch
            {
            }

            try
            {
                _dataPublisher.SendMessage(resMsg);
            }
            catch
            {
                // After a failed send the publisher is dropped, so the next data send creates and
                // binds a new one.
                _dataPublisher = null;
            }

            // Records are cleared whether the send worked or not, so a failed send loses that
            // batch.
            _currentDataQueue?.Clear();
        }

        /// <summary>
        /// Shares this instance's lock with SendDataQueue, so data batches and control codes do not
        /// interleave on the socket.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void SendDataMessage(EnigmaMessage message, byte[] payloadBytes)
        {
            if (_dataContext == null)
            {
                _dataContext = ZmqContext.Create();
            }

            if (_dataPublisher == null)
            {
                _dataPublisher = _dataContext.CreateSocket(SocketType.PUB);
                var sockAddr = string.Format("tcp://127.0.0.1:{0}", DataSubPubPort);
                _dataPublisher.Bind(sockAddr);
                _dataPublisher.SendHighWatermark = 5000;
            }

            var resMsg = new ZmqMessage();

            try
            {
                // Frame layout: the EnigmaMessage code as a 4-byte integer, then the payload. A
                // failure while adding the frames is swallowed, and the message is still sent.
                resMsg.Append(BitConverter.GetBytes((int)message));
                resMsg.Append(payloadBytes);
            }
            catch
            {
            }

            try
            {
                _dataPublisher.SendMessage(resMsg);
            }
            catch
            {
                _dataPublisher = null;
            }
        }

        /// <summary>
        /// Publishes device events on their own socket. This method is not synchronized, unlike the
        /// two data senders.
        /// </summary>
        private void SendMessage(Message message)
        {
            if (_messageContext == null)
            {
                _messageContext = ZmqContext.Create();
            }

            if (_messagePublisher == null)
            {
                _messagePublisher = _messageContext.CreateSocket(SocketType.PUB);
                var sockAddr = string.Format("tcp://127.0.0.1:{0}", MessageSubPubPort);
                // No send limit is set here, so this socket uses the library default, unlike the
                // data publisher.
                _messagePublisher.Bind(sockAddr);
            }

            var resMsg = new ZmqMessage();

            try
            {
                using (var ms = new MemoryStream())
                {
                    // The whole Message, including its sequence number, type and payload, is sent
                    // as one protobuf frame.
                    Serializer.Serialize(ms, message);
                    resMsg.Append(ms.ToArray());
                }
            }
            catch
            {
            }

            try
            {
                _messagePublisher.SendMessage(resMsg);
            }
            catch
            {
                // After a failed send the publisher is dropped, so the next event creates and
                // binds a new one.
                _messagePublisher = null;
            }
        }
    }
}
