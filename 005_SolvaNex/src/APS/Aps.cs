/*
 * Drives an APS unit over the serial link inherited from ExoidSerialDevice. Each public command
 * method packs one ApsCommand code and any arguments into an ExoidMessage for the ApsCommand
 * target and passes it to Send. Replies come back through the ReportMessage override, which
 * updates the cached mode, target pressure and firmware string and raises NewTargetPressure or
 * OnLeak. It then forwards the message to OnNewMessage. Starting and each heartbeat request the
 * firmware version, and stopping resets the cached values to their constructor defaults;
 * CurrentMode is shared between ReportMessage and ValidToSendCommands.
 */
namespace SolvaNex.APS
{
    using ExoidLogger;
    using System;

    public class Aps : ExoidSerialDevice
    {
        #region Public Delegates

        /// <summary>
        /// Signature for OnLeak; receives the LeakResult decoded from Arg1 of an ApsLeakNotify
        /// message.
        /// </summary>
        public delegate void LeakDelegate(LeakResult result);

        #endregion Public Delegates

        #region Public Events

        /// <summary>
        /// Raised with an empty string when a Pressure report carries a target that differs from
        /// the cached TargetPressure; the simulator subclass never raises it from reports.
        /// </summary>
        public event Alert NewTargetPressure;

        #endregion Public Events

        #region Public Fields

        /// <summary>
        /// A public delegate field rather than an event, so a plain assignment replaces every
        /// handler already attached; ReportMessage null-checks it and invokes it for each leak
        /// notification.
        /// </summary>
        public LeakDelegate OnLeak;

        #endregion Public Fields

        #region Protected Fields

        /// <summary>
        /// Last mode reported by the device; it starts as Standby, so ValidToSendCommands returns
        /// true before the first ApsMode report arrives.
        /// </summary>
        protected ApsMode CurrentMode;

        #endregion Protected Fields

        #region Public Constructors

        public Aps(Logger log) : base("APS", log)
        {
            TargetType = "Belvonia APS";
            LegacyDevice = "Exoid APS";
            BootloaderTarget = "Belvonia APS Bootloader";
            CurrentMode = ApsMode.Standby;

            // FirmwareVersion and TargetPressure start at the same values StopHook restores, so a
            // stopped device looks like a freshly built one.
            FirmwareVersion = "N/A";
            TargetPressure = 0;
        }

        #endregion Public Constructors

        #region Public Properties

        public string FirmwareVersion { get; private set; }
        /// <summary>
        /// Set from Arg2 of Pressure reports, and zeroed on a Standby mode report or on stop; the
        /// simulator subclass is excluded from those report-driven updates and keeps whatever it
        /// sets itself.
        /// </summary>
        public short TargetPressure { get; protected set; }

        #endregion Public Properties

        #region Public Methods

        public virtual void GetCurrentMode()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.GetCurrentMode;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public virtual void GetFirmwareVersion()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.ReportApsFirmware;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public void GetPressure()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.GetPressure;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public virtual void GoToStandby()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.SetToStandby;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public void ReportApsHardware()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.ReportApsHardware;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public void ReportApsSerial()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.ReportApsSerial;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public void ReportApsStatus()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.ReportApsStatus;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public void ResetPressureSensor()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.ResetPressureSensor;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public void ResetUsb()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.ResetUsb;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public void SetCalibration()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.SetCalibration;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public virtual void Pause()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.PauseAps;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public virtual void Resume()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.ResumeAps;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public void SetApsHardwareVersion(short s, short s1, short s2)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.SetApsHardwareVersion;
            mssg.Arg1 = s;
            mssg.Arg2 = s1;
            mssg.Arg3 = s2;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;

            Send(mssg);
        }

        public void SetApsSerialNumber(short s)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.SetApsSerialNumber;
            mssg.Arg1 = s;
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        /// <summary>
        /// Convert.ToInt16 rounds the float to the nearest whole number, with halves going to the
        /// even neighbour (12.5 becomes 12, 13.5 becomes 14), and throws OverflowException outside
        /// -32768..32767; unlike the Delta position commands, no scaling is applied.
        /// </summary>
        public virtual void SetPressure(float pressure)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.SetPressure;
            mssg.Arg1 = Convert.ToInt16(pressure);
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        public virtual void EnableLeakDetect(bool state)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.SetLeakDetectState;
            // The flag goes out as Arg1 1 for on and 0 for off.
            mssg.Arg1 = Convert.ToInt16(state ? 1 : 0);
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        /// <summary>
        /// Splits the 32-bit position across two 16-bit arguments, with the low half in Arg1 and
        /// the high half in Arg2; for example 70000 (0x00011170) is sent as Arg1 4464 and Arg2 1.
        /// </summary>
        public virtual void SetHomePosition(Int32 pos)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)ApsCommand.SetHomePosition;
            mssg.Arg1 = (Int16)(pos & 0xFFFF);
            // >> on an int is an arithmetic shift, so a negative position keeps its sign in Arg2
            // (-1 gives Arg2 -1).
            mssg.Arg2 = (Int16)(pos >> 16);
            mssg.Target = (byte)SolvaNex.TargetType.ApsCommand;
            Send(mssg);
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void DeviceNoLongerRespondingMessage()
        {
            OnDeviceStoppedWorking("APS is no longer Responding");
        }

        /// <summary>
        /// The firmware request doubles as the keep-alive, and each reply also refreshes
        /// FirmwareVersion.
        /// </summary>
        protected override void Heartbeat()
        {
            GetFirmwareVersion();
        }

        protected override void LogDeviceMessage(ExoidMessageFrame mssg)
        {
            var log = $"Received APS Message => [{(TargetType)mssg.Message.Target}:{(ApsMessage)mssg.Message.Message}:{mssg.Message.CorrelationId}]";
        }

        /// <summary>
        /// Pairs the outstanding command with the frame that answered it, each shown as
        /// target:code:correlation id, and logs the round trip diffTime in milliseconds under the
        /// device's log group.
        /// </summary>
        protected override void LogDeviceResponseMessage(ExoidMessage currentCommand, ExoidMessageFrame mssg, double diffTime)
        {
            var m = string.Format($"Received APS Response =>[{(TargetType)currentCommand.Target}:{(ApsCommand)currentCommand.Message}:{currentCommand.CorrelationId}]-[{(TargetType)mssg.Message.Target}:{(ApsMessage)mssg.Message.Message}:{mssg.Message.CorrelationId}]");
            Logger.Log($"{m} => {diffTime} ms", groupName);
        }

        protected override void LogReSendCommand(ExoidMessage message)
        {
            // Only Arg1 is logged, so the second and third arguments of commands such as
            // SetHomePosition or SetApsHardwareVersion do not appear.
            Logger.Log(String.Format($"APS-Resent{(TargetType)message.Target}:{(ApsCommand)message.Message}:Arg1=>{message.Arg1} ID=>{message.CorrelationId}"), groupName);
        }

        protected override void LogSendCommand(ExoidMessage message)
        {
            Logger.Log(String.Format($"APS-Sent{(TargetType)message.Target}:{(ApsCommand)message.Message}:Arg1=>{message.Arg1} ID=>{message.CorrelationId}"), groupName);
        }

        protected virtual void OnNewTargetPressure(string alert)
        {
            NewTargetPressure?.Invoke(alert);
        }

        /// <summary>
        /// Frames not addressed to the ApsMessage target are ignored and never reach OnNewMessage.
        /// Every ApsMessage frame is forwarded after the switch, including message kinds the switch
        /// does not handle.
        /// </summary>
        protected override void ReportMessage(ExoidMessageFrame mssg)
        {
            if (mssg.Message.Target == (Byte)SolvaNex.TargetType.ApsMessage)
            {
                switch ((ApsMessage)mssg.Message.Message)
                {
                    case ApsMessage.Pressure:
                        // Arg2 holds the target pressure; the event fires only on a change, so
                        // repeated reports of the same target raise nothing.
                        if (mssg.Message.Arg2 != TargetPressure)
                        {
                            if (!(this is ApsSimulator))
                            {
                                TargetPressure = mssg.Message.Arg2;
                                OnNewTargetPressure("");
                            }
                        }
                        break;

                    case ApsMessage.ApsMode:
                        // Arg1 is cast straight to ApsMode with no range check, so an unknown
                        // value is stored as is and makes ValidToSendCommands return false.
                        CurrentMode = (ApsMode)mssg.Message.Arg1;
                        if (CurrentMode == ApsMode.Standby)
                        {
                            if (!(this is ApsSimulator))
                            {
                                // Entering Standby clears the cached target without raising
                                // NewTargetPressure, so the next Pressure report with a non-zero
                                // target counts as a change.
                                TargetPressure = 0;
                            }
                        }
                        break;

                    case ApsMessage.ApsFirmware:
                        // Builds a dotted string from the three arguments; for example Arg1 2,
                        // Arg2 0 and Arg3 7 give "2.0.7".
                        var fv = $"{mssg.Message.Arg1}.{mssg.Message.Arg2}.{mssg.Message.Arg3}";
                        FirmwareVersion = fv;
                        break;

                    case ApsMessage.ApsLeakNotify:
                        LeakResult r = (LeakResult)mssg.Message.Arg1;
                        OnLeak?.Invoke(r);
                        break;
                }
                OnNewMessage(mssg.Message);
            }
        }

        protected override void StartHook()
        {
            // The base start runs first, then a firmware request is sent so FirmwareVersion is
            // filled soon after connecting.
            base.StartHook();
            GetFirmwareVersion();
        }

        protected override void StopHook()
        {
            base.StopHook();
            TargetPressure = 0;
            FirmwareVersion = "N/A";
        }

        /// <summary>
        /// True only in Normal, Standby or Paused; any other stored mode makes this false.
        /// </summary>
        protected override bool ValidToSendCommands()
        {

            return (CurrentMode == ApsMode.Normal
                     || CurrentMode == ApsMode.Standby
                     || CurrentMode == ApsMode.Paused);
        }

        #endregion Protected Methods
    }
}
