/*
 * Drives the Delta stretcher over the serial link inherited from ExoidSerialDevice. Each public
 * command method packs a DeltaCommand code and its arguments into an ExoidMessage for the
 * DeltaCommand target and hands it to Send. Positions travel as hundredths in one 16-bit argument
 * (45.67 is sent as 4567), and 32-bit values are split across two arguments. Incoming frames pass
 * through ReportMessage, which updates cached state such as position, lid, buttons, move and
 * calibration flags and version records. It raises the matching delegates on the transitions it
 * detects, then forwards each frame to OnNewMessage; StartHook seeds this state by asking for
 * status and firmware.
 */
namespace SolvaNex.Delta
{
    using ExoidLogger;
    using System;

    public class Delta : ExoidSerialDevice
    {
        #region Delegates

        public delegate void ButtonDelegate(Button button);

        public delegate void NoParamDelegate();

        #endregion Delegates

        #region Events

        /// <summary>
        /// Callbacks are public delegate fields rather than events, so an assignment replaces every
        /// handler already attached; each is null-checked before being invoked from ReportMessage
        /// or SetAutoCalibrateState.
        /// </summary>
        public NoParamDelegate EndAutoCalibration;
        public NoParamDelegate StartAutoCalibration;
        public ButtonDelegate ButtonDown;
        public ButtonDelegate ButtonUp;
        public NoParamDelegate Error;
        public NoParamDelegate LidStateChanged;
        public NoParamDelegate StartMove;
        public NoParamDelegate EndMove;
        public NoParamDelegate StepperMoveBegin;
        public NoParamDelegate StepperMoveEnd;

        #endregion Events

        #region Private Fields

        private bool _autoCalibrating;
        /// <summary>
        /// Starts true, so the first Status report after construction or StartHook only seeds
        /// _lidOpen and raises no LidStateChanged.
        /// </summary>
        private bool _initStatus = true;
        private bool _lidOpen;
        /// <summary>
        /// Bit masks for the 16-bit status word carried in Arg1 of a Status report; the Status
        /// handler tests kFactoryCalibrated and kLidOpen.
        /// </summary>
        private const ushort kFactoryCalibrated = 1;
        private const ushort kHaloOn = 2;
        private const ushort kLidOpen = 4;
        private const ushort kStartupError = 8;
        private bool _leftButtonDown;
        private bool _middleButtonDown;
        private bool _moveInProgress;
        /// <summary>
        /// Incremented once per Position report; nothing here resets it.
        /// </summary>
        private ulong _position_count;
        /// <summary>
        /// Last reported position, decoded from hundredths in Arg1 (4567 becomes 45.67).
        /// </summary>
        private double _position_mm;
        private bool _requireFactoryCalibrate;
        private bool _rightButtonDown;
        private bool _stepperMoving;

        /// <summary>
        /// Filled from the DeltaFirmware, DeltaSerialNumber and DeltaHardware reports; until the
        /// matching report arrives, each holds its field default.
        /// </summary>
        private FirmwareVersion _firmwareVersion;
        private HardwareVersion _hardwareVersion;
        private SerialNumber _serialNumber;

        #endregion Private Fields

        #region Public Constructors

        public Delta(Logger log) : base("Delta", log)
        {
            TargetType = "Belvonia STR";
            LegacyDevice = "Exoid STR";
            BootloaderTarget = "Belvonia STR Bootloader";
        }

        #endregion Public Constructors

        public FirmwareVersion FirmwareVer { get { return _firmwareVersion; } }
        public HardwareVersion HardwareVer { get { return _hardwareVersion; } }
        public SerialNumber SerialNumber { get { return _serialNumber; } }

        /// <summary>
        /// Dotted firmware string, null until the first DeltaFirmware report.
        /// </summary>
        public string FirmwareVersionString { get; private set; }

        #region Public Properties

        public bool AutoCalibrating
        {
            get { return _autoCalibrating; }
        }

        public bool LeftButtonDown
        {
            get { return _leftButtonDown; }
        }

        public bool MiddleButtonDown { get { return _middleButtonDown; } }
        /// <summary>
        /// Follows the MoveStarted and MoveEnded reports, not the StepperMoving report that backs
        /// StepperMoving.
        /// </summary>
        public bool Moving { get { return _moveInProgress; } }

        public double Position
        {
            get { return _position_mm; }
        }

        public bool RequireFactoryCalibrate
        {
            get { return _requireFactoryCalibrate; }
        }

        public bool RightButtonDown { get { return _rightButtonDown; } }

        public bool StepperMoving
        {
            get { return _stepperMoving; }
        }

        public bool LidOpen
        {
            get { return _lidOpen; }
        }

        #endregion Public Properties

        #region Public Methods

        public void AutoCalibrationOff()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.AutocalibrationOff;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public void AutoCalibrationOn()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.AutocalibrationOn;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public void AutoCalibrationStart()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.AutocalibrationStart;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        /// <summary>
        /// Scales to hundredths before the 16-bit conversion. Convert.ToInt16 rounds rather than
        /// truncates, so a float product that lands just under a whole number, such as 4566.9998,
        /// still becomes 4567. Positions beyond about ±327.67 throw OverflowException.
        /// </summary>
        public virtual void CalibrateTo(float position)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.Calibrate;
            mssg.Arg1 = Convert.ToInt16(position * 100);
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public void CheckFactoryCalibration()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.CheckFactoryCalibration;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public void CheckStepperDriverGlobalStatus()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.CheckStepperDriverGlobalStatus;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public void CheckStepperDriverSpiStatus()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.CheckStepperDriverSpiStatus;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public void FactoryCalibrate(float position)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.FactoryCalibrate;
            // Uses the same hundredths scaling and rounding as CalibrateTo.
            mssg.Arg1 = Convert.ToInt16(position * 100);
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public void FactorySetupMode(short s, short s1, short s2, short s3)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.FactorySetupMode;
            mssg.Arg1 = s;
            mssg.Arg2 = s1;
            mssg.Arg3 = s2;
            mssg.Arg4 = s3;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void GetHaloColour()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.GetHaloColor;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void GetHomePosition()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.GetHomePosition;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void GetPosition()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.GetPosition;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void GetProbeTemperature()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.GetProbeTemperature;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void GetStatus()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.GetStatus;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void GetStepperTemperature()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.GetStepperTemperature;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void GoHome()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.GoHome;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void GoTo(float position)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.GoTo;
            // Uses the same hundredths scaling and rounding as CalibrateTo; the simulator decodes
            // Arg1 back by dividing by 100.
            mssg.Arg1 = Convert.ToInt16(position * 100);
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void HaloOff()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.HaloOff;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void HaloOn()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.HaloOn;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void Halt()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.Halt;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void ImpulseOff()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.ImpulseOff;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void ImpulseOn()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.ImpulseOn;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void ReportFirmware()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.ReportDeltaFirmware;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void ReportHardware()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.ReportDeltaHardware;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void ReportSerialNumber()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.ReportDeltaSerial;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public void SetDeltaHardwareVersion(short stretcherVersion, short controlBoardVersion, short exoidVersion, short fluidCellVersion)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.SetDeltaHardwareVersion;
            mssg.Arg1 = stretcherVersion;
            mssg.Arg2 = controlBoardVersion;
            mssg.Arg3 = exoidVersion;
            mssg.Arg4 = fluidCellVersion;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public void SetDeltaSerialNumber(short stretcherSerial, short controlBoardSerial, short exoidSerial, short fluidCellSerial)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.SetDeltaSerialNumber;
            mssg.Arg1 = stretcherSerial;
            mssg.Arg2 = controlBoardSerial;
            mssg.Arg3 = exoidSerial;
            mssg.Arg4 = fluidCellSerial;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void SetHaloColor(short r, short g, short b, short a)
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.SetHaloColor;
            mssg.Arg1 = r;
            mssg.Arg2 = g;
            mssg.Arg3 = b;
            mssg.Arg4 = a;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void StartAnalysis()
        {
        }

        public void StartDiagnostics()
        {
            ExoidMessage mssg = new ExoidMessage();

            mssg.Message = (byte)DeltaCommand.StartDiagnostics;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }

        public virtual void StopAnalysis()
        {
        }

        /// <summary>
        /// Caps the velocity at 0xFFFF00 (16776960), which keeps the high half sent in Arg2 at 0xFF
        /// or below.
        /// </summary>
        public void SetMoveVelocity(UInt32 v)
        {
            if (v > 0xFFFF00)
            {
                v = 0xFFFF00;
            }
            ExoidMessage mssg = new ExoidMessage();
            mssg.Message = (byte)DeltaCommand.SetMoveVelocity;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            // The low 16 bits go to Arg1 and the next 16 to Arg2; unchecked lets a low half of
            // 0x8000 or more wrap to a negative short, so 100000 (0x186A0) is sent as Arg1 -31072
            // (0x86A0) and Arg2 1.
            unchecked
            {
                mssg.Arg1 = (Int16)v;
                mssg.Arg2 = (Int16)((v >> 16) & 0xFFFF);
            }
            Send(mssg);
        }
        public void SetButtonControlMode(Boolean direct)
        {
            Int16 Args1 = 0;
            if (direct)
            {
                Args1 = 1;
            }
            ExoidMessage mssg = new ExoidMessage();
            mssg.Message = (byte)DeltaCommand.SetButtonControlMode;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            mssg.Arg1 = Args1;
            Send(mssg);
        }

        /// <summary>
        /// Uses the same two-argument split as SetMoveVelocity but with no cap, so the full 32-bit
        /// range is sent and a high half of 0x8000 or more also arrives negative in Arg2.
        /// </summary>
        public void SetImpuseTime(UInt32 time_us)
        {
            ExoidMessage mssg = new ExoidMessage();
            mssg.Message = (byte)DeltaCommand.SetImpulseTime;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            unchecked
            {
                mssg.Arg1 = (Int16)time_us;
                mssg.Arg2 = (Int16)((time_us >> 16) & 0xFFFF);
            }
            Send(mssg);
        }
        public void ReportImpuseTime()
        {
            ExoidMessage mssg = new ExoidMessage();
            mssg.Message = (byte)DeltaCommand.ReportImpulseTime;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }
        public void GenerateImpuse()
        {
            ExoidMessage mssg = new ExoidMessage();
            mssg.Message = (byte)DeltaCommand.GenerateImpulse;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            Send(mssg);
        }
        /// <summary>
        /// The unsigned value is reinterpreted bit for bit as a short, so 40000 is sent as -25536.
        /// </summary>
        public void EnablePeriodicImpulse(UInt16 v)
        {
            ExoidMessage mssg = new ExoidMessage();
            mssg.Message = (byte)DeltaCommand.EnablePeriodicImpulse;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            unchecked
            {
                mssg.Arg1 = (Int16)v;
            }
            Send(mssg);
        }
        /// <summary>
        /// Uses the same bit-for-bit reinterpretation as EnablePeriodicImpulse, so intervals above
        /// 32767 ms arrive negative in Arg1.
        /// </summary>
        public void SetPeriodicImpulseInterval(UInt16 interval_ms)
        {
            ExoidMessage mssg = new ExoidMessage();
            mssg.Message = (byte)DeltaCommand.SetPeriodicImpulseInterval;
            mssg.Target = (byte)SolvaNex.TargetType.DeltaCommand;
            unchecked
            {
                mssg.Arg1 = (Int16)interval_ms;
            }
            Send(mssg);
        }
        #endregion Public Methods

        #region Protected Methods

        protected override void DeviceNoLongerRespondingMessage()
        {
            OnDeviceStoppedWorking("Stretcher is no longer Responding");
        }

        /// <summary>
        /// The firmware request doubles as the keep-alive, and each reply refreshes
        /// FirmwareVersionString and FirmwareVer.
        /// </summary>
        protected override void Heartbeat()
        {
            ReportFirmware();
        }

        protected override void LogDeviceMessage(ExoidMessageFrame mssg)
        {
            if (mssg != null)
            {
                String log = String.Format($"Received Delta Message => [{(TargetType)mssg.Message.Target}:{(DeltaMessage)mssg.Message.Message}:{mssg.Message.CorrelationId}]");
            }
        }

        /// <summary>
        /// Writes the command and response pair with the round trip time both to Logger under the
        /// device's group and through LogInfo.
        /// </summary>
        protected override void LogDeviceResponseMessage(ExoidMessage currentCommand, ExoidMessageFrame mssg, double diffTime)
        {
            string m = string.Format($"Received Delta Response =>[{(TargetType)currentCommand.Target}:{(DeltaCommand)currentCommand.Message}:{currentCommand.CorrelationId}]-[{(TargetType)mssg.Message.Target}:{(DeltaMessage)mssg.Message.Message}:{mssg.Message.CorrelationId}]");
            var log = String.Format($"{m} => {diffTime} ms");
            Logger.Log(log, groupName);
            LogInfo(log);
        }

        protected override void LogReSendCommand(ExoidMessage message)
        {
            // Only Arg1 is logged, so the second half of split values such as SetMoveVelocity does
            // not appear.
            var log = String.Format($"Delta-Resent{(TargetType)message.Target}:{(DeltaCommand)message.Message}:Arg1=>{message.Arg1} ID=>{message.CorrelationId}");
            Logger.Log(log, groupName);
            LogInfo(log);
        }

        protected override void LogSendCommand(ExoidMessage message)
        {
            String log = String.Format($"Delta-Sent{(TargetType)message.Target}:{(DeltaCommand)message.Message}:Arg1=>{message.Arg1} ID=>{message.CorrelationId}");
            Logger.Log(log, groupName);
            LogInfo(log);
        }

        /// <summary>
        /// Only frames addressed to the DeltaMessage target are handled; others are dropped without
        /// reaching OnNewMessage. Every DeltaMessage frame, whether the switch handles it or not,
        /// is forwarded after it.
        /// </summary>
        protected override void ReportMessage(ExoidMessageFrame mssg)
        {
            if (mssg.Message.Target == (Byte)SolvaNex.TargetType.DeltaMessage)
            {
                switch ((DeltaMessage)mssg.Message.Message)
                {
                    case DeltaMessage.Position:
                        // Decodes hundredths, so Arg1 4567 gives 45.67; no delegate is raised for
                        // position changes.
                        _position_mm = mssg.Message.Arg1 / 100.0;
                        _position_count++;
                        break;

                    case DeltaMessage.DeltaFirmware:
                        var fv = $"{mssg.Message.Arg1}.{mssg.Message.Arg2}.{mssg.Message.Arg3}";
                        FirmwareVersionString = fv;
                        LogInfo("Delta Firmware " + FirmwareVersionString);
                        // The arguments are reinterpreted as ushort, so a negative short such as
                        // -1 becomes 65535 in the version record while the string above still
                        // shows -1.
                        _firmwareVersion = new FirmwareVersion((ushort)mssg.Message.Arg1, (ushort)mssg.Message.Arg2, (ushort)mssg.Message.Arg3);
                        break;

                    case DeltaMessage.DeltaSerialNumber:
                        _serialNumber = new SerialNumber((ushort)mssg.Message.Arg1, (ushort)mssg.Message.Arg2, (ushort)mssg.Message.Arg3, (ushort)mssg.Message.Arg4);
                        break;

                    case DeltaMessage.DeltaHardware:
                        _hardwareVersion = new HardwareVersion((ushort)mssg.Message.Arg1, (ushort)mssg.Message.Arg2, (ushort)mssg.Message.Arg3, (ushort)mssg.Message.Arg4);
                        break;

                    case DeltaMessage.AutoCalibrateStart:
                        LogInfo("DeltaMessage.AutoCalibrateStart");
                        SetAutoCalibrateState(true);
                        break;

                    case DeltaMessage.AutoCalibratingEnd:
                        LogInfo("DeltaMessage.AutoCalibratingEnd");
                        SetAutoCalibrateState(false);
                        break;

                    // A progress report that arrives without a preceding AutoCalibrateStart still
                    // enters the calibrating state and raises StartAutoCalibration once; later
                    // progress reports do nothing.
                    case DeltaMessage.AutoCalibrating:
                        if (!_autoCalibrating)
                        {
                            SetAutoCalibrateState(true);
                        }

                        break;

                    case DeltaMessage.MoveStarted:
                        LogInfo("Delta DeltaMessage.MoveStarted");
                        // Unlike the button and stepper reports, MoveStarted and MoveEnded raise
                        // their delegate every time, even when the flag already had that value.
                        _moveInProgress = true;
                        StartMove?.Invoke();
                        break;

                    case DeltaMessage.MoveEnded:
                        LogInfo("Delta DeltaMessage.MoveEnded");
                        _moveInProgress = false;
                        EndMove?.Invoke();
                        break;

                    case DeltaMessage.Status:
                        LogInfo("Delta DeltaMessage.Status");
                        // Status 5 has bits 1 and 4 set, so the unit is calibrated and the lid is
                        // open; status 4 has the lid open with calibration required.
                        var status = (UInt16)mssg.Message.Arg1;
                        // A unit needs factory calibration while its kFactoryCalibrated bit is clear.
                        _requireFactoryCalibrate = ((status & kFactoryCalibrated) != kFactoryCalibrated);

                        var old = _lidOpen;
                        _lidOpen = ((status & kLidOpen) == kLidOpen);

                        // LidStateChanged fires only for a real open or closed change, and never
                        // for the first Status since start.
                        if (!_initStatus && _lidOpen != old)
                        {
                            LidStateChanged?.Invoke();
                        }

                        _initStatus = false;
                        break;

                    case DeltaMessage.ButtonReport:
                        LogInfo("Delta DeltaMessage.ButtonReport");
                        // Any non-zero argument counts as pressed. Each button is compared with
                        // its cached state and raises ButtonDown or ButtonUp only on an edge, in
                        // left, middle, right order, so one report can make up to three calls.
                        Boolean left = mssg.Message.Arg1 != 0;
                        Boolean middle = mssg.Message.Arg2 != 0;
                        Boolean right = mssg.Message.Arg3 != 0;
                        if (left != _leftButtonDown)
                        {
                            _leftButtonDown = left;
                            if (left)
                            {
                                ButtonDown?.Invoke(Button.Left);
                            }
                            else
                            {
                                ButtonUp?.Invoke(Button.Left);
                            }
                        }
                        if (middle != _middleButtonDown)
                        {
                            _middleButtonDown = middle;
                            if (middle)
                            {
                                ButtonDown?.Invoke(Button.Middle);
                            }
                            else
                            {
                                ButtonUp?.Invoke(Button.Middle);
                            }
                        }
                        if (right != _rightButtonDown)
                        {
                            _rightButtonDown = right;
                            if (right)
                            {
                                ButtonDown?.Invoke(Button.Right);
                            }
                            else
                            {
                                ButtonUp?.Invoke(Button.Right);
                            }
                        }
                        break;

                    case DeltaMessage.StepperMoving:
                        LogInfo("Delta DeltaMessage.StepperMoving");
                        // Edge-detected like the buttons: StepperMoveBegin fires on false to true,
                        // StepperMoveEnd on true to false, and a repeated value raises nothing.
                        Boolean moving = mssg.Message.Arg1 != 0;
                        if (moving != _stepperMoving)
                        {
                            _stepperMoving = moving;
                            if (_stepperMoving)
                            {
                                StepperMoveBegin?.Invoke();
                            }
                            else
                            {
                                StepperMoveEnd?.Invoke();
                            }
                        }
                        break;
                }

                OnNewMessage(mssg.Message);
            }
        }

        protected override void StartHook()
        {
            base.StartHook();
            // Resetting _initStatus before asking for status means the first Status reply after
            // each start re-seeds the lid state without raising LidStateChanged.
            _initStatus = true;
            GetStatus();
            ReportFirmware();
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Stores the new flag and raises StartAutoCalibration only on a false to true change and
        /// EndAutoCalibration only on true to false; setting the same value twice raises nothing.
        /// </summary>
        private void SetAutoCalibrateState(bool state)
        {
            var s = _autoCalibrating;
            _autoCalibrating = state;
            // The non-short-circuit & on two bools gives the same result as && here.
            if (!s & state)
            {
                StartAutoCalibration?.Invoke();
            }
            if (s && !state)
            {
                EndAutoCalibration?.Invoke();
            }
        }

        #endregion Private Methods
    }
}
