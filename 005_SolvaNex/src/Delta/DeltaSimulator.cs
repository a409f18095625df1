/*
 * Stands in for a Delta unit without a serial port. Send records the command, and after an 18 ms
 * delay on a task, RespondToCommand pushes an Ack plus any canned reply frames into the inherited
 * MessageQueue. GoTo is modelled as a move: the path to the target is split into Position frames
 * held in PositionUpdates, which a timer releases into MessageQueue one per 500 ms tick.
 * OnNewMessage feeds each Position message back into CurrentPosition, the value GetPosition
 * reports and the starting point of the next GoTo.
 */
namespace SolvaNex.Delta
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using System.Timers;

    public class DeltaSimulator : Delta
    {
        #region Private Fields

        /// <summary>
        /// Created on the first in-range GoTo and reused after that; it is null until then, hence
        /// the null-conditional Stop call.
        /// </summary>
        private Timer _reportPositionTimer;

        #endregion Private Fields

        #region Public Constructors

        public DeltaSimulator(ExoidLogger.Logger log) : base(log)
        {
            // The starting position 42 lies inside the 38 to 52 range that GoTo accepts.
            CurrentPosition = 42;
        }

        #endregion Public Constructors

        #region Public Properties

        public float CurrentPosition { get; set; }

        /// <summary>
        /// Reports the Connected flag that Start and Stop set, not any port state.
        /// </summary>
        public override bool IsConnected
        {
            get { return Connected; }
        }

        public Queue<ExoidMessageFrame> PositionUpdates { get; set; }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// Always offers exactly one device named "Sim", whatever the flags.
        /// </summary>
        public override System.Collections.Generic.List<string> AvailableDevices(bool b, bool v)

            => new System.Collections.Generic.List<string>() { { "Sim" } };

        public override void Send(ExoidMessage message)
        {
            // The current counter becomes this message's id and is then incremented; once it
            // reaches 255, the check below wraps it back to 1.
            message.CorrelationId = CorrelationId++;
            LogSendCommand(message);
            // CurrentCommand and SendTime are the inherited fields that record the outstanding
            // command; no bytes are written to any port.
            CurrentCommand = message;
            SendTime = DateTime.Now;
            // respond immediately
            Task.Delay(18).ContinueWith(t => RespondToCommand(message));
            if (CorrelationId < 1 || CorrelationId >= 255)
            {
                CorrelationId = 1;
            }
        }

        public override bool Start(string port)
        {
            // Ignores the port name and always succeeds; StartHook then sends GetStatus and
            // ReportFirmware through the overridden Send.
            Connected = true;
            StartPortWorker();
            StartHook();
            return true;
        }

        public override void Stop()
        {
            Connected = false;
            StopPortWorker();
            StopHook();
        }

        #endregion Public Methods

        #region Protected Methods

        protected override void OnNewMessage(ExoidMessage message)
        {
            // Mirrors each Position report into CurrentPosition before the base handling, decoding
            // hundredths (4233 becomes 42.33).
            if (message.Message == (byte)DeltaMessage.Position)
            {
                CurrentPosition = (float)(message.Arg1 / 100.0);
            }

            base.OnNewMessage(message);
        }

        #endregion Protected Methods

        #region Private Methods

        /// <summary>
        /// Releases one queued Position frame per tick; on the first tick that finds the queue
        /// empty or null, the timer stops itself.
        /// </summary>
        private void _reportPositionTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (PositionUpdates?.Count > 0)
            {
                MessageQueue.Enqueue(PositionUpdates.Dequeue());
            }
            else
            {
                _reportPositionTimer.Stop();
            }
        }

        private void RespondToCommand(ExoidMessage message)
        {
            // Each command is answered first with an Ack carrying its correlation id; the extra
            // frames below use id 0.
            ExoidMessage m = new ExoidMessage();
            m.Message = (byte)DeltaMessage.Ack;
            m.CorrelationId = message.CorrelationId;
            m.Target = (byte)SolvaNex.TargetType.DeltaMessage;
            MessageQueue.Enqueue(new ExoidMessageFrame(m, Logger));

            switch ((DeltaCommand)message.Message)
            {
                case DeltaCommand.Calibrate:
                    // Calibrate jumps straight to the given position and echoes it back as a
                    // Position report.
                    CurrentPosition = message.Arg1 / 100f;
                    m = new ExoidMessage();
                    m.Message = (byte)DeltaMessage.Position;
                    m.CorrelationId = 0;
                    m.Target = (byte)SolvaNex.TargetType.DeltaMessage;
                    m.Arg1 = message.Arg1;
                    MessageQueue.Enqueue(new ExoidMessageFrame(m, Logger));
                    break;

                case DeltaCommand.ReportDeltaSerial:
                    m = new ExoidMessage();
                    m.Message = (byte)DeltaMessage.DeltaSerialNumber;
                    m.CorrelationId = 0;
                    m.Target = (byte)SolvaNex.TargetType.DeltaMessage;
                    // Serial and hardware replies carry a fixed Arg1 and leave the other arguments
                    // at their defaults.
                    m.Arg1 = 667;
                    MessageQueue.Enqueue(new ExoidMessageFrame(m, Logger));
                    break;

                case DeltaCommand.ReportDeltaHardware:
                    m = new ExoidMessage();
                    m.Message = (byte)DeltaMessage.DeltaHardware;
                    m.CorrelationId = 0;
                    m.Target = (byte)SolvaNex.TargetType.DeltaMessage;
                    m.Arg1 = 668;
                    MessageQueue.Enqueue(new ExoidMessageFrame(m, Logger));
                    break;

                case DeltaCommand.ReportDeltaFirmware:
                    m = new ExoidMessage();
                    m.Message = (byte)DeltaMessage.DeltaFirmware;
                    m.CorrelationId = 0;
                    m.Target = (byte)SolvaNex.TargetType.DeltaMessage;
                    // Fixed firmware 0.1.4, which Delta formats as "0.1.4".
                    m.Arg1 = 0;
                    m.Arg2 = 1;
                    m.Arg3 = 4;
                    MessageQueue.Enqueue(new ExoidMessageFrame(m, Logger));
                    break;

                case DeltaCommand.GetPosition:
                    m = new ExoidMessage();
                    m.Message = (byte)DeltaMessage.Position;
                    m.CorrelationId = 0;
                    m.Target = (byte)SolvaNex.TargetType.DeltaMessage;
                    // The cast truncates, so 42.337 is reported as 4233.
                    m.Arg1 = (short)(CurrentPosition * 100);
                    MessageQueue.Enqueue(new ExoidMessageFrame(m, Logger));
                    break;

                case DeltaCommand.GoTo:
                    // Any running move is halted first, even when the new target is then rejected,
                    // so the reported position stays wherever the previous move left it.
                    _reportPositionTimer?.Stop();
                    var p = message.Arg1 / 100.0;
                    // A target outside 38 to 52 gets only the Ack.
                    if (p < 38 || p > 52)
                    {
                        break;
                    }
                    m = new ExoidMessage();
                    m.Message = (byte)DeltaMessage.Position;
                    m.CorrelationId = 0;
                    m.Target = (byte)SolvaNex.TargetType.DeltaMessage;
                    m.Arg1 = (short)(CurrentPosition * 100);
                    MessageQueue.Enqueue(new ExoidMessageFrame(m, Logger));

                    // Speed grows linearly with position from 39000 at 40. The frame count is the
                    // distance times the average of the start and end speeds, divided by 43000,
                    // doubled and rounded up. From 42 to 50 the speeds are 45800 and 73000 with an
                    // average of 59400, and 8 * 59400 / 43000 * 2 ≈ 22.1 gives 23 frames.
                    float fwdSpeed = 39000 + ((float)CurrentPosition - 40) * 3400;
                    double revSpeed = 39000 + (p - 40) * 3400;

                    var avgSpeed = (fwdSpeed + revSpeed) / 2;

                    var frames = (int)Math.Ceiling(Math.Abs(CurrentPosition - p) * avgSpeed / 43000 * 2);
                    PositionUpdates = new Queue<ExoidMessageFrame>();
                    // The distance is divided by frames + 1, so the last interpolated frame stops
                    // one step short and the exact target frame queued after the loop completes
                    // the move. For 42 to 50 with 23 frames the step is 1/3: the frames run 42.00,
                    // 42.33 … 49.33, then 50.00, and at 500 ms each the move takes about 12 s.
                    var step = (p - CurrentPosition) / (frames + 1);
                    for (var i = 0; i < frames; i++)
                    {
                        m = new ExoidMessage();
                        m.Message = (byte)DeltaMessage.Position;
                        m.CorrelationId = 0;
                        m.Target = (byte)SolvaNex.TargetType.DeltaMessage;
                        m.Arg1 = (short)((CurrentPosition + step * i) * 100);
                        PositionUpdates.Enqueue(new ExoidMessageFrame(m, Logger));
                    }
                    m = new ExoidMessage();
                    m.Message = (byte)DeltaMessage.Position;
                    m.CorrelationId = 0;
                    m.Target = (byte)SolvaNex.TargetType.DeltaMessage;
                    m.Arg1 = (short)(p * 100);
                    PositionUpdates.Enqueue(new ExoidMessageFrame(m, Logger));
                    // The timer is created once with its Elapsed handler attached once; later
                    // moves only restart it.
                    if (_reportPositionTimer == null)
                    {
                        _reportPositionTimer = new Timer(500);
                        _reportPositionTimer.Elapsed += _reportPositionTimer_Elapsed;
                    }
                    _reportPositionTimer.Start();
                    break;
            }
        }

        #endregion Private Methods
    }
}
