/*
 * Drives a device over a serial port using one command in flight at a time, and can reflash the
 * board through an external uploader. Send stamps a rolling correlation id and queues the message.
 * A background thread started by Start writes one command, then resends it after each 1000 ms
 * timeout, up to ten times. Incoming bytes go from the port's DataReceived event into DataQueue; a
 * 500 ms timer feeds them to the packet protocol, whose frames return through MessageQueue, and a
 * frame echoing the outstanding command's id clears it so the next can go. Start must come before
 * any sending, and Stop drops queued commands and releases the port.
 */
using ExoidLogger;

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Timers;

using Timer = System.Timers.Timer;

namespace SolvaNex
{
	/// <summary>
	/// Subclasses supply Heartbeat and may override the start and stop hooks, the log methods and
	/// ValidToSendCommands, which gates both first sends and resends in the send thread.
	/// </summary>
	public  abstract class ExoidSerialDevice
	{
	    /// <summary>
	    /// Folder under the roaming application-data directory where UploadHexFile writes the
	    /// uploader executable if it is absent.
	    /// </summary>
	    public string AppFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),"Belvonia", "Exoid", "FW");

	    /// <summary>
	    /// Raised with the port name after either the disconnect watcher or a failed write has
	    /// stopped the device.
	    /// </summary>
	    public event Alert ComPortsDisconnected;

		/// <summary>
		/// Raised through DeviceNoLongerRespondingMessage, which the send thread calls after a
		/// write fails.
		/// </summary>
		public event Alert DeviceStoppedWorking;

		/// <summary>
		/// Carries the port's ErrorReceived arguments; the port is not stopped when it fires.
		/// </summary>
		public event DeviceException NewException;

		/// <summary>
		/// Raised for every decoded frame, including replies to the current command, on a
		/// thread-pool thread from the 500 ms timer.
		/// </summary>
		public event Message NewMessage;
		
		/// <summary>
		/// Returns an empty string, not null, when Port is null or closed.
		/// </summary>
		public string ComPort
		{
			get
			{
				if (Port is { IsOpen: true })
				{
					return Port.PortName;
				}

				return "";
			}
		}

		/// <summary>
		/// Three outcomes: a null or closed port gives false, an open port with Connected set gives
		/// true, and an open port while Connected is false throws instead of returning false.
		/// </summary>
		public virtual bool IsConnected => Port is { IsOpen: true } ? (Connected ? true : throw new Exception("incorrect registration")) : false;
		
		/// <summary>
		/// The uploader executable inside AppFolder; Flash runs it after the bootloader reset.
		/// </summary>
		public string UploaderExe => Path.Combine(AppFolder,"bossac.exe");        
        public int PortBaud = 9600; //Ensure this is the same speed set in the device otherwise there is data corruption                
        public int PortDataBits = 8;
        /// <summary>
        /// Left at the enum default, Parity.None, unless a caller sets it before Start creates the
        /// port.
        /// </summary>
        public Parity PortParity;
        public StopBits PortStopBits = StopBits.One;                      
        /// <summary>
        /// BootloaderTarget, TargetType and LegacyDevice are matched as substrings of each port's
        /// bus-reported description in AvailableDevices.
        /// </summary>
        protected string BootloaderTarget = "Belvonia Generic Bootloader";        
        /// <summary>
        /// Stop replaces this queue with a new one, so commands queued before Stop are dropped.
        /// </summary>
        protected ConcurrentQueue<ExoidMessage> CommandQueue;        
        /// <summary>
        /// Last correlation id handed out; Send advances it before stamping each message.
        /// </summary>
        protected byte CorrelationId = 1;        
        protected string DeviceName;
        
        /// <summary>
        /// Set true after Port.Open in Start and false in Stop; the send thread only dequeues while
        /// it is true.
        /// </summary>
        protected bool Connected;
        /// <summary>
        /// Milliseconds the send thread waits for a reply before resending.
        /// </summary>
        private readonly int _commandSendTimeout = 1000;

		/// <summary>
		/// Allowed resends per command; because SendThread tests with a post-increment, a command
		/// is written 11 times in all before it is dropped.
		/// </summary>
		private readonly int _maxCommandResendAttempts = 10;

		/// <summary>
		/// Loop condition for SendThread; Stop clears it, so the thread exits after its current
		/// pass.
		/// </summary>
		private bool _keepSendThreadRunning;
		/// <summary>
		/// The single command awaiting a reply, with null meaning the next one may be sent. The
		/// send thread writes it, and the timer thread clears it through CompareExchange.
		/// </summary>
		protected ExoidMessage CurrentCommand;
        /// <summary>
        /// Raw byte chunks from PortDataReceived, waiting for the timer to pass them to Protocol in
        /// arrival order.
        /// </summary>
        protected ConcurrentQueue<byte[]> DataQueue;
        /// <summary>
        /// Built in the constructor but started only in Start.
        /// </summary>
        protected ManagementEventWatcher DisconnectWatcher;
        protected string LegacyDevice = "Exoid Generic";
        protected bool ListenForData;
        protected Logger Logger;
        /// <summary>
        /// Frames decoded by Protocol, queued by Protocol_NewMessage and drained by the timer.
        /// </summary>
        protected ConcurrentQueue<ExoidMessageFrame> MessageQueue;
        /// <summary>
        /// Created on the first StartPortWorker and reused across later Start and Stop cycles.
        /// </summary>
        protected Timer OutputWorker;

		/// <summary>
		/// Held across the BytesToRead and Read pair in PortDataReceived, so the buffer is sized
		/// and filled under one lock.
		/// </summary>
		private readonly object _portSyncObj = new();

		protected readonly int ReadBufferSize = 32000;
        protected SerialPort Port;
        protected ExoidPacketProtocol Protocol;
        /// <summary>
        /// Time of the last write of CurrentCommand, whether first or resent; both the timeout and
        /// the logged round-trip time are measured from it.
        /// </summary>
        protected DateTime SendTime;
        protected string TargetType = "Belvonia Generic";
        /// <summary>
        /// Collects uploader output lines; each UploadHexFile run creates a new one.
        /// </summary>
        private StringBuilder _output;
        /// <summary>
        /// Set while an Elapsed handler drains the queues, so a tick that overlaps it returns
        /// without doing any work.
        /// </summary>
        private bool _outputFlag;
		/// <summary>
		/// Resends of CurrentCommand so far; reset for each new command and when a command is
		/// abandoned.
		/// </summary>
		private int _resentCount;
		private Thread _sendThread;
		/// <summary>
		/// Log group for every Logger call in this class; for example, a name of "Delta" gives
		/// "ExoidSerialDevice.Delta".
		/// </summary>
		protected readonly string groupName;

		/// <summary>
		/// Subclass-defined periodic action; within this class only _heartbeat_Elapsed calls it.
		/// </summary>
		protected abstract void Heartbeat();
		/// <summary>
		/// Builds the queues, the protocol and the disconnect watcher, but no port; Port stays null
		/// until Start.
		/// </summary>
		protected ExoidSerialDevice(string name, Logger log)
		{
			DeviceName = name;
            groupName ="ExoidSerialDevice."+name;
			Logger = log;
            // Runs before CommandQueue exists; it only touches the other two queues, the protocol
            // and the watcher.
            InitialiseComms();
            CommandQueue = new ConcurrentQueue<ExoidMessage>();
		}

		/// <summary>
		/// Scans every present COM port and returns the port names, for example "COM3", whose
		/// bus-reported description marks them as targets. Legacy and bootloader devices are added
		/// only when their flags ask for them, and each name appears at most once.
		/// </summary>
		public virtual List<string> AvailableDevices(bool includeBootloader, bool includeLegacyDevice)
		{
            LogInfo("ExoidSerialDevice.AvailableDevices");
            List<string> targetIDsFound;

            targetIDsFound = new List<string>();
			targetIDsFound.Clear();

			List<Win32DeviceMgmt.DeviceInfo> comDevices = Win32DeviceMgmt.GetAllComPorts();

            foreach (var info in comDevices)
            {
                LogInfo("Com Device: " + info.Name);
                string name = info.Name.Trim();

				// The default BootloaderTarget text begins with the default TargetType text, so a
				// bootloader's description also contains TargetType; the second test keeps
				// bootloaders out of this branch and leaves them to includeBootloader.
				if (info.BusDescription.Contains(TargetType)&&!info.BusDescription.Contains(BootloaderTarget))
				{
                    if (!targetIDsFound.Contains(name))
                    {
                        targetIDsFound.Add(name);
                    }
				}
                else
				{
                    // Legacy is tested before bootloader; with includeLegacyDevice false, a
                    // description holding both texts can still be added through the bootloader
                    // test.
                    if (includeLegacyDevice && info.BusDescription.Contains(LegacyDevice) )
                    {
                        if (!targetIDsFound.Contains(name))
                        {
                            targetIDsFound.Add(name);
                        }
                    }
                    else if (includeBootloader && info.BusDescription.Contains(BootloaderTarget))
                    {
                        if (!targetIDsFound.Contains(name))
                        {
                            targetIDsFound.Add(name);
                        }
                    }
				}
            }

            LogInfo("Targets:");
            foreach (string port in targetIDsFound)
            {
                LogInfo("Target " + port);
            }

			return targetIDsFound;
		}

		/// <summary>
		/// Ids run 2, 3, up to 255 and then wrap to 1. From 254 the increment gives 255; on the
		/// next call 255 fails the &lt; 255 test and resets to 1. Id 0 is never issued, and a 0 set
		/// by a subclass also resets to 1.
		/// </summary>
		public virtual void Send(ExoidMessage message)
		{
			if (CorrelationId >= 1 && CorrelationId < 255)
			{
				CorrelationId++;
				
			}else
			{
				CorrelationId = 1;
			}

			// The caller's message object itself is stamped, so it carries the id that a reply
			// must echo to be matched in OutputWorker_Elapsed.
			message.CorrelationId = CorrelationId;
			
			// Only queued here: nothing is written until the send thread runs after Start, and
			// Stop discards the queue.
			CommandQueue.Enqueue(message);
		}

		/// <summary>
		/// A new SerialPort is built only when none exists or the name differs, so restarting on
		/// the same port reuses the instance and its settings.
		/// </summary>
		public virtual bool Start(string port)
		{
			LogInfo("Start " + port);
			try
			{
				if (Port is null || Port.PortName != port)
				{
					Initialise(port);					
				}
				
                StartPortWorker();                
                Port.DataReceived += PortDataReceived;
                Port.Open();
                // The send thread only dequeues while this flag is set.
                Connected = true;

                LogInfo("DisconnectWatcher.Start()");
                DisconnectWatcher.Start();

                _keepSendThreadRunning = true;
                _sendThread = new Thread(SendThread);
				// A background thread, so a running send loop does not keep the process alive.
				_sendThread.IsBackground = true;

                LogInfo("Start, starting _sendThread");
                _sendThread.Start();
                
                StartHook();
                
            }
            catch (Exception e)
			{
                // Any failure, such as Open on a missing or busy port, runs Stop to undo the
                // partial start and is rethrown to the caller; true is returned only on success.
                string crap = e.ToString();
				LogInfo("Exception in Start " + crap);
				Stop();
                throw;
            }

			return true;
		}

		/// <summary>
		/// Can run on the caller's thread, on the send thread from its exception handler, or on the
		/// watcher's event thread.
		/// </summary>
		public virtual void Stop()
		{
            LogInfo("Stop");
            // The send thread sees the cleared flag at its next loop check, within about one 10 ms
            // sleep; Stop does not wait for it.
            _keepSendThreadRunning = false;


			// Pending commands are dropped by swapping in an empty queue rather than draining it.
			CommandQueue = new ConcurrentQueue<ExoidMessage>();
			CurrentCommand = null;
            Connected = false;

			StopPortWorker();

			DisconnectWatcher.Stop();
            if (Port != null && Port.IsOpen)
            {
                // Detached first, so bytes that arrive while the buffers are discarded no longer
                // reach DataQueue.
                Port.DataReceived -= PortDataReceived;

                try
                {
                    while (Port.BytesToRead != 0 || Port.BytesToWrite != 0)
                    {
                        Port.DiscardInBuffer();
                        Port.DiscardOutBuffer();
                    }
                }
                catch (Exception crap)
                {
                    LogError(crap);
                }
            }

			// Close errors are swallowed, so StopHook still runs.
			try
			{
				Port?.Close();
			}
			catch
			{
				//do nothing
			}


			StopHook();
		}

		/// <summary>
		/// Needs an open, registered connection, then flashes through the port in use and returns
		/// the uploader's output.
		/// </summary>
		public string Upload(string image)
        {
            if (!IsConnected)
            {
                throw new Exception("No Connected Device");
            }

            return Upload(image, Port.PortName);
		}

		/// <summary>
		/// Stops any open connection first so the bootloader reset can open the port; nothing
		/// restarts the device afterwards, so Start must be called again.
		/// </summary>
		public string Upload(string image, string port)
		{
			if (IsConnected)
			{
				Stop();
			}

			return Flash(image, port);
		}

        /// <summary>
        /// The send thread calls this after a failed write, following Stop and the disconnect
        /// event.
        /// </summary>
        protected virtual void DeviceNoLongerRespondingMessage()
        {
            LogInfo("DeviceNoLongerRespondingMessage");
            OnDeviceStoppedWorking("Device is no longer responding");
        }

        /// <summary>
        /// Logs a frame that did not match the outstanding command, as its target, message and
        /// correlation id.
        /// </summary>
        protected virtual void LogDeviceMessage(ExoidMessageFrame mssg)
		{
            var logString = string.Format("Received Message => [{0}:{1}:{2}]", (TargetType)mssg.Message.Target, mssg.Message.Message, mssg.Message.CorrelationId);
            LogInfo(logString);
        }

        /// <summary>
        /// Logs the command and its reply side by side, with the milliseconds since the last write.
        /// Because a resend resets SendTime, a reply 120 ms after a resend logs 120, not the time
        /// since the first send.
        /// </summary>
        protected virtual void LogDeviceResponseMessage(ExoidMessage currentCommand, ExoidMessageFrame mssg, double moo)
        {
            var logString = string.Format("[{0}:{1}:{2}]-[{3}:{4}:{5}]", (TargetType)currentCommand.Target, currentCommand.Message, currentCommand.CorrelationId, (TargetType)mssg.Message.Target, mssg.Message.Message, mssg.Message.CorrelationId);
            var timeLogString = $"{logString} => {moo} ms";
            Logger.Log(timeLogString, groupName);

            LogInfo(logString);
        }

        protected virtual void LogReSendCommand(ExoidMessage message)
		{
            var logString = $"Resent{(TargetType)CurrentCommand.Target}:{CurrentCommand.Message}:{CurrentCommand.CorrelationId}";
            Logger.Log(logString, groupName);

            LogInfo(logString);
        }

        /// <summary>
        /// Called once per command, on its first write; SendThread logs resends itself.
        /// </summary>
        protected virtual void LogSendCommand(ExoidMessage message)
		{
            var logString = $"Sent{(TargetType)message.Target}:{message.Message}:{message.CorrelationId}";
            Logger.Log(logString, groupName);

            LogInfo(logString);
        }

        protected virtual void OnComPortsDisconnected(string port)
		{
            LogInfo("OnComPortsDisconnected");
            ComPortsDisconnected?.Invoke(port);
		}

		protected virtual void OnDeviceStoppedWorking(string alert)
        {
            LogInfo("OnDeviceStoppedWorking " + alert);

            DeviceStoppedWorking?.Invoke(alert);
        }

        protected virtual void OnNewException(SerialErrorReceivedEventArgs crap)
		{
			LogInfo("OnNewException");
		
			NewException?.Invoke(crap);
        }

		protected virtual void OnNewMessage(ExoidMessage message)
		{
			NewMessage?.Invoke(message);
		}

		protected virtual void ReportMessage(ExoidMessageFrame mssg)
		{
			OnNewMessage(mssg.Message);
		}
		protected virtual void StartHook(){}
		
		/// <summary>
		/// The timer fires every 500 ms, so replies are matched and reported up to half a second
		/// after their bytes arrive. The Elapsed handler is attached only when the timer is
		/// created, so repeated starts do not stack handlers.
		/// </summary>
		protected void StartPortWorker()
		{
			ListenForData = true;

            if (OutputWorker is null)
            {
                OutputWorker = new Timer(500);
                OutputWorker.Elapsed += OutputWorker_Elapsed;
            }

            OutputWorker.Start();

        }

		protected virtual void StopHook(){}
		
		/// <summary>
		/// The timer object is kept for the next Start.
		/// </summary>
		protected void StopPortWorker()
		{
			ListenForData = false;

            try
            {
                OutputWorker?.Stop();
            }
            catch (Exception crap)
            {
                LogError(crap);
            }
        }

		/// <summary>
		/// The base always allows sending; an override returning false pauses both first sends and
		/// resends without dropping the outstanding command.
		/// </summary>
		protected virtual bool ValidToSendCommands()
		{
			return true;
		}

        /// <summary>
        /// Runs for every event the watcher's query selects, and the query has no device filter. It
        /// acts only when this device is marked connected but its port has closed, then stops and
        /// reports the port name.
        /// </summary>
        private void _disconnectWatcher_EventArrived(object sender, EventArrivedEventArgs e)
		{
            LogInfo("_disconnectWatcher_EventArrived");
			if (Connected && !Port.IsOpen)
			{
                LogInfo("_disconnectWatcher_EventArrived calling Stop");
                Stop();

				OnComPortsDisconnected(Port.PortName);
			}
		}

		private void _heartbeat_Elapsed(object sender, ElapsedEventArgs e)
		{
			LogInfo("_heartbeat_Elapsed");
			Heartbeat();
		}

		/// <summary>
		/// Receives both stdout and stderr lines from the uploader; a null Data marks the end of a
		/// stream and is ignored.
		/// </summary>
		private void cmd_DataReceived(object sender, DataReceivedEventArgs e)
		{
			if (e.Data == null)
			{
				return;
			}

			_output.AppendLine(e.Data);
		}

		/// <summary>
		/// Resets the board into its bootloader, waits 5 s, then uploads to the first port name
		/// that appeared meanwhile, or to the original port if no new name appeared. Example:
		/// before {COM3} and after {COM3, COM7} gives COM7; after {COM3} keeps COM3.
		/// </summary>
		private string Flash(string image, string port)
		{
			var availablePortsBefore = SerialPort.GetPortNames();

			var targetPort = port;
			// The port must exist before the reset; otherwise this throws and nothing is flashed.
			if (!availablePortsBefore.Contains(targetPort))
            {
				throw new Exception("Port Doesn't exist");
			}

			SetPortToBootloader(targetPort); //this triggers boot load mode
			
			// Fixed delay; a port that appears later than this is not seen, and the upload goes to
			// the original name.
			Thread.Sleep(5000);
			
			//Will the port seriel number/device info remain after the board has been put into boot mode

			var availablePortsAfter = SerialPort.GetPortNames();
			foreach (var port2 in availablePortsAfter)
			{
				if (!availablePortsBefore.Contains(port2))
				{
					targetPort = port2;
					break;
				}
			}
			
			return UploadHexFile(image, targetPort);
		}

        private void HandleSerialData(byte[] data)
        {
            DataQueue.Enqueue(data);            
        }
        
        //we mgiht want to initalise with a custom prtocol
        private void Initialise(string port)
        {
            LogInfo("Initialise " + port);
			if (Port != null&&Port.IsOpen)
			{
				Port.Close();
			}
			
            Port = new SerialPort(port);
            Port.BaudRate = PortBaud;
            Port.Parity = PortParity;
            Port.DataBits = PortDataBits;
            Port.StopBits = PortStopBits;

			// Errors are forwarded to NewException while the port keeps running.
			Port.ErrorReceived += PortErrorReceived;

		}
        //we mgiht want to initalise with a custom prtocol

        private void InitialiseComms()
        {
            MessageQueue = new ConcurrentQueue<ExoidMessageFrame>();
            DataQueue = new ConcurrentQueue<byte[]>();

            Protocol = new ExoidPacketProtocol(Logger);
            Protocol.NewMessage += Protocol_NewMessage;

            SetDisconnectionWatcher();
        }

        /// <summary>
        /// Each tick has two phases. First every raw chunk goes to Protocol in arrival order, and
        /// Protocol raises NewMessage for the frames it completes. Then every queued frame is
        /// checked against CurrentCommand and reported.
        /// </summary>
        private void OutputWorker_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (ListenForData)
            {
                if (!_outputFlag)
                {
                    _outputFlag = true;

                    //Process Recieved Data Into Messages
                    while (DataQueue.Count > 0)
                    {
                        if (DataQueue.TryDequeue(out var data))
                        {
                            Protocol.DataReceived(data);
                        }
                    }

                    //Post Messages
                    while (MessageQueue.Count > 0)
                    {
                        if (MessageQueue.TryDequeue(out var mssg))
                        {
                            // Read once into a local, so the comparison and the CompareExchange
                            // refer to the same command even if the send thread replaces or drops
                            // it meanwhile.
                            var current = CurrentCommand;
                            if (current != null && mssg.Message.CorrelationId == current.CorrelationId)
                            {
                                var howLongWasIt = DateTime.Now.Subtract(SendTime).TotalMilliseconds;
                                LogDeviceResponseMessage(current, mssg, howLongWasIt);
                                // Clears CurrentCommand only if it is still the matched command;
                                // if the send thread has already abandoned it and sent another,
                                // the newer one stays.
                                Interlocked.CompareExchange(ref CurrentCommand, null, current);
                            }
                            else
                            {
                                LogDeviceMessage(mssg);
                             }
                            //we get here if is a message from the device. or its a response to our command
                            ReportMessage(mssg);
                        }
                    }

                    _outputFlag = false;
                }
            }
        }

        /// <summary>
        /// Runs on the serial port's event thread. It reads whatever BytesToRead reports, which may
        /// be part of a frame, and leaves reassembly to Protocol; errors are logged and not
        /// rethrown.
        /// </summary>
        private void PortDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                byte[] data;
                lock (_portSyncObj)
                {
                    var bytes = Port.BytesToRead;
                    data = new byte[bytes];
                    Port.Read(data, 0, bytes);
                }

                DataQueue.Enqueue(data);
            }
            catch (Exception crap)
            {
                Logger.LogError(crap, groupName);
            }
        }
        private void PortErrorReceived(object sender, SerialErrorReceivedEventArgs e)
		{
			//just log this dont throw
			//probably something like no com device

		    LogInfo("PortErrorReceived");
			OnNewException(e);
		}

        private void Protocol_NewMessage(ExoidMessageFrame exoidMessageFrame)
        {
            MessageQueue.Enqueue(exoidMessageFrame);
        }

        /// <summary>
        /// Polls every 10 ms. With no outstanding command it writes the next queued one; with one
        /// outstanding it resends after each 1000 ms without a reply. Trace: first write at t=0,
        /// resends near t=1 s through 10 s, then the eleventh timeout at about 11 s abandons the
        /// command.
        /// </summary>
        private void SendThread()
        {
            while (_keepSendThreadRunning)
            {
	            try
	            {
                    //waiting until we receive a response or one send attempt plus N send attempts have timed out

                    if (CurrentCommand is null)
                    {
                        if (ValidToSendCommands() && CommandQueue.Count > 0 && Connected)
                        {
                            if (CommandQueue.TryDequeue(out var command))
                            {
                                var commandFrame = new ExoidMessageFrame(command, Logger);
                                var data = commandFrame.Serialize();
                                // The write comes before CurrentCommand is set, so a failed first
                                // write leaves no outstanding command and goes to the general
                                // catch.
                                Port.Write(data, 0, data.Length);
                                CurrentCommand = command;
                                SendTime = DateTime.Now;
                                _resentCount = 0;
                                LogSendCommand(command);
                            }
                        }
                    }
                    else if (ValidToSendCommands())
                    {
                        if (DateTime.Now.Subtract(SendTime).TotalMilliseconds > _commandSendTimeout)
                        {
                            if (_resentCount++ < _maxCommandResendAttempts)
                            {

                                var commandFrame = new ExoidMessageFrame(CurrentCommand, Logger);
                                var data = commandFrame.Serialize();
                                SendTime = DateTime.Now;
                                Logger.Log($"Resent{(TargetType)CurrentCommand.Target}:{CurrentCommand.Message}:{CurrentCommand.CorrelationId}", groupName);

                                Port.Write(data, 0, data.Length);
                            }
                            else
                            {
                                //we expect a response
                                //if we dont get a response for X ms we resend
                                //if we still dont recieved a response after Y attemps we move on and mark the command as sent
                                //so it can be ressent
                                
                                
                                Logger.Log("Resetting Command Queue " + Port.PortName, groupName);
                                
                                _resentCount = 0;
                                // Dropping the command frees the thread for the next queued one;
                                // no event reports that it was abandoned.
                                CurrentCommand = null;
                            }
                        }
                    }
	            }
	            catch (NullReferenceException e)
	            {
		            Logger.Log("Serial Device=>Null reference exception in ExoidSerialDevice Send thread => "+e.Message + " " + e.StackTrace, groupName);
                    Logger.Log($"ExoidSerialDevice CurrentCommand = {CurrentCommand}", groupName);
		            Logger.Log("Resetting Command Queue " + Port.PortName, groupName);
                                
		            _resentCount = 0;
		            CurrentCommand = null;
	            }
                catch (TimeoutException ex)
                {
                    Logger.Log("APS=>Timeout Exception", groupName);
                    Logger.LogError(ex, groupName );
                }
                catch (Exception e)
                {
                    Logger.Log("APS=>Send Thread Exception", groupName);
                    Logger.Log("APS => "+e.Message + " " + e.StackTrace, groupName);
                    Logger.Log(e.Message, groupName);

                    //couldn't write to device the device has been disconnected
                    Stop();

                    OnComPortsDisconnected(Port.PortName);
                    DeviceNoLongerRespondingMessage();
                }

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Builds the device-change watcher without starting it; a failure here is only logged.
        /// </summary>
        private void SetDisconnectionWatcher()
        {
            
            try
            {
                WqlEventQuery q = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");
                DisconnectWatcher = new ManagementEventWatcher();
                DisconnectWatcher.Query = q;
                DisconnectWatcher.EventArrived += _disconnectWatcher_EventArrived;
            }
            catch (Exception crap)
            {
                LogError(crap);
            }
        }

        /// <summary>
        /// A separate port object is opened and closed at 1200 baud on the target name; no data is
        /// written.
        /// </summary>
        private void SetPortToBootloader(string port)
        {
            var serialPort = new SerialPort("RPRT");
            serialPort.BaudRate = 1200;

            //has to be set after the new 
            //The reset method appear to be to open the port at 1200 before setting the port number to the real port

            serialPort.PortName = port;
            serialPort.Open();
            serialPort.Close();
			serialPort.Dispose();//otherwise we wouldn't be able to flash below. it holds the port open forever.
          
        }

		/// <summary>
		/// Writes the embedded uploader once if it is absent, runs it hidden with the image path
		/// quoted so spaces survive, and returns its combined stdout and stderr text. It blocks
		/// until the process exits, with no timeout.
		/// </summary>
		private string UploadHexFile(string binFile, string target)
		{
            if (!Directory.Exists(AppFolder))
            {
                Directory.CreateDirectory(AppFolder);
            }

            // An existing file is used as is, without comparing it to the embedded resource.
            if (!File.Exists(UploaderExe))
            {
                File.WriteAllBytes(UploaderExe, Properties.Resources.bossac);

            }

            _output = new StringBuilder();
			var arguments = $" -i"+
						$" -d "+
						$"--port={target}"+
						$" -U true"+
						$" -i"+
						$" -e"+
						$" -w"+
						$" -v"+
						$" \"{binFile}\""+
						$" -R";

			var startInfo = new ProcessStartInfo
			{
				FileName = UploaderExe,
				Arguments = arguments,
				RedirectStandardOutput = true,
				RedirectStandardError = true,
				UseShellExecute = false,
				CreateNoWindow = true
			};
					
			var cmd = new Process { StartInfo = startInfo };
			cmd.ErrorDataReceived += cmd_DataReceived;
			cmd.OutputDataReceived += cmd_DataReceived;
			cmd.EnableRaisingEvents = true;
			cmd.Start();
			cmd.BeginOutputReadLine();
			cmd.BeginErrorReadLine();

			// The parameterless WaitForExit also waits for the redirected asynchronous streams to
			// end, so _output holds every line when it is read.
			cmd.WaitForExit();


			return _output.ToString();
		}
		protected void LogInfo(string message)
		{
			Logger.Log(message,groupName);
		}

		protected void LogError(Exception crap)
		{
			Logger.LogError(crap, groupName);
		}

		/// <summary>
		/// Delegate types for the public events declared at the top of the class.
		/// </summary>
		public delegate void Alert(string alert);

		public delegate void DeviceException(SerialErrorReceivedEventArgs crap);

		public delegate void Message(ExoidMessage message);
    }
}
