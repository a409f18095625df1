/*
 * Simulates an APS device without hardware by placing reply frames on the inherited message queue.
 * Start marks the link connected, starts the base port worker and hook, and runs a 500 ms timer.
 * On each tick the timer enqueues a noisy pressure reading, or a mode message while moving or
 * calibrating. Send stamps each command with a correlation id, and about 18 ms later
 * RespondToCommand runs on a pool thread and enqueues an acknowledgement plus any command-specific
 * reply. The _inStandby flag is shared by SetPressure, GoToStandby, Resume and Stop, and it
 * decides whether readings center on zero or on TargetPressure.
 */
using ExoidLogger;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace SolvaNex.APS
{
    public class ApsSimulator : Aps
    {
        /// <summary>
        /// Random source for simulated readings; Start creates it before starting the timer, so a
        /// tick never finds it null.
        /// </summary>
        private Random _hugh;
        private bool _inStandby;
        /// <summary>
        /// Ticks every 500 ms on a pool thread; it stays null until Start runs.
        /// </summary>
        private System.Timers.Timer _sendTimer;
        public override bool IsConnected => Connected;


        /// <summary>
        /// Starting in Standby means the timer sends pressure readings from its first tick.
        /// </summary>
        public ApsSimulator(Logger log) : base(log)
        {
            CurrentMode = ApsMode.Standby;
        }


        /// <summary>
        /// Both flags are ignored, and "Sim" is the only device offered.
        /// </summary>
        public override List<string> AvailableDevices(bool b, bool c)
        {
            return new List<string>() { "Sim" };
        }


        /// <summary>
        /// Reports LeakDetected directly through ReportMessage rather than the queue, then enters
        /// standby so later readings center on zero.
        /// </summary>
        public void CreateLeak()
        {
            var flt = new ExoidMessageFrame(new ExoidMessage() { Target = (byte)SolvaNex.TargetType.ApsMessage, Message = (byte)ApsMessage.ApsMode, Arg1 = (byte)ApsMode.LeakDetected }, Logger);
            ReportMessage(flt);
            GoToStandby();
        }


        public override void GoToStandby()
        {
            _inStandby = true;
            CurrentMode = ApsMode.Standby;
        }


        /// <summary>
        /// Announces Normal and clears the standby flag, but leaves CurrentMode unchanged.
        /// </summary>
        public override void Resume()
        {
            ExoidMessageFrame flt = new ExoidMessageFrame(new ExoidMessage() { Target = (byte)SolvaNex.TargetType.ApsMessage, Message = (byte)ApsMessage.ApsMode, Arg1 = (byte)ApsMode.Normal }, Logger);
            ReportMessage(flt);
            _inStandby = false;
        }


        public override void Send(ExoidMessage message)
        {
            // Post-increment: the message takes the current id, then the counter advances.
            message.CorrelationId = CorrelationId++;
            LogSendCommand(message);
            CurrentCommand = message;
            SendTime = DateTime.Now;

            // The continuation captures this message and runs on the thread pool, so the ack
            // arrives after Send has returned.
            Task.Delay(18).ContinueWith(t => RespondToCommand(message));

            // Keeps ids in 1 to 254: a message stamped 254 leaves the counter at 255, which resets
            // to 1. Unsolicited frames here use 0.
            if (CorrelationId < 1 || CorrelationId >= 255)
            {
                CorrelationId = 1;
            }
        }


        public override void SetPressure(float pressure)
        {
            _inStandby = false;
            // Convert.ToInt16 rounds to nearest with halves to even, so 12.5 becomes 12 and 13.5
            // becomes 14; values outside the short range throw OverflowException.
            TargetPressure = Convert.ToInt16(pressure);
            OnNewTargetPressure("");
            ExoidMessage msg = new ExoidMessage() { Message = (byte)ApsCommand.SetPressure, Arg1 = Convert.ToInt16(pressure), Target = (byte)SolvaNex.TargetType.ApsCommand };
            Send(msg);
        }


        public override bool Start(string port)
        {
            Connected = true;
            StartPortWorker();
            StartHook();
            _sendTimer = new System.Timers.Timer(500);
            _sendTimer.Elapsed += _sendTimer_Elapsed;
            _hugh = new Random();
            _sendTimer.Start();
            return true;
        }


        public override void Stop()
        {
            _inStandby = false;
            Connected = false;
            // The null-conditional lets Stop run before Start has created the timer.
            _sendTimer?.Stop();
            StopPortWorker();
            StopHook();
        }


        private void _sendTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // Standby, Normal and every other mode fall to default and send a reading with
            // TargetPressure in Arg2; only Moving and CalibratingPlunger send their mode instead.
            switch (CurrentMode)
            {
                default:
                    ExoidMessage pressureMessage = new ExoidMessage { Message = (byte)ApsMessage.Pressure, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = NextPressureReading(), Arg2 = TargetPressure };
                    MessageQueue.Enqueue(new ExoidMessageFrame(pressureMessage, Logger));
                    break;
                case ApsMode.Moving:
                    ExoidMessage movingMessage = new ExoidMessage { Message = (byte)ApsMessage.ApsMode, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = (byte)ApsMode.Moving};
                    MessageQueue.Enqueue(new ExoidMessageFrame(movingMessage, Logger));
                    break;
                case ApsMode.CalibratingPlunger:
                    ExoidMessage calibratingMessage = new ExoidMessage { Message = (byte)ApsMessage.ApsMode, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = (byte)ApsMode.CalibratingPlunger};
                    MessageQueue.Enqueue(new ExoidMessageFrame(calibratingMessage, Logger));
                    break;
            }
        }


        private short NextPressureReading()
        {
            // Example: target 50 with a standard normal draw of -1.0 gives 50 - 1.5 = 48.5, which
            // is sent as 485 after scaling by 10; the cast truncates toward zero.
            return (short)(NextRandomNormal(_inStandby ? 0 : TargetPressure, 1.5) * 10);
        }


        /// <summary>
        /// Box-Muller transform: two uniform draws become one standard normal sample, which is
        /// scaled by stdDev and shifted by mean.
        /// </summary>
        private double NextRandomNormal(double mean, double stdDev)
        {
            // Subtracting NextDouble from 1.0 maps [0,1) to (0,1], so Log never receives zero.
            var u1 = 1.0 - _hugh.NextDouble();
            var u2 = 1.0 - _hugh.NextDouble();
            var stdNormal = Math.Sqrt(-2.0 * Math.Log(u1)) * Math.Sin(2.0 * Math.PI * u2);
            return mean + stdDev * stdNormal;
        }


        /// <summary>
        /// Every command first gets an ApsAck that echoes its correlation id. The cases below add
        /// follow-ups with CorrelationId 0, and unlisted commands get only the ack. No case changes
        /// CurrentMode here.
        /// </summary>
        private void RespondToCommand(ExoidMessage message)
        {
            var _timerResponse = new ExoidMessage { Message = (byte)ApsMessage.ApsAck, CorrelationId = message.CorrelationId, Target = (byte)SolvaNex.TargetType.ApsMessage };
            MessageQueue.Enqueue(new ExoidMessageFrame(_timerResponse, Logger));

            switch (message.Message)
            {
                case (byte)ApsCommand.SetPressure:
                    // Leaving Standby or Paused is announced as Normal before the pressure echo.
                    if (CurrentMode == ApsMode.Standby || CurrentMode == ApsMode.Paused) {
                        ExoidMessage movingMessageResponse = new ExoidMessage { Message = (byte)ApsMessage.ApsMode, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = (byte)ApsMode.Normal};
                        MessageQueue.Enqueue(new ExoidMessageFrame(movingMessageResponse, Logger));
                    }
                    // Echoes the requested value as both the reading and the target.
                    _timerResponse = new ExoidMessage { Message = (byte)ApsMessage.Pressure, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = message.Arg1, Arg2 = message.Arg1};
                    MessageQueue.Enqueue(new ExoidMessageFrame(_timerResponse, Logger));
                    break;
                case (byte)ApsCommand.ReportApsFirmware:

                    // The firmware reply carries the fixed values 0, 1 and 2.
                    _timerResponse = new ExoidMessage { Message = (byte)ApsMessage.ApsFirmware, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = 0, Arg2 = 1, Arg3 = 2 };   
                    MessageQueue.Enqueue(new ExoidMessageFrame(_timerResponse, Logger));
                    break;
                case (byte)ApsCommand.SetToStandby:

                    _timerResponse = new ExoidMessage { Message = (byte)ApsMessage.ApsMode, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = (byte)ApsMode.Standby};  
                    MessageQueue.Enqueue(new ExoidMessageFrame(_timerResponse, Logger));
                    break;
                case (byte)ApsCommand.GetCurrentMode:

                    // Reports CurrentMode as it is when the delayed response runs, not as it was
                    // when the command was sent.
                    _timerResponse = new ExoidMessage { Message = (byte)ApsMessage.ApsMode, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = (byte)CurrentMode };    
                    MessageQueue.Enqueue(new ExoidMessageFrame(_timerResponse, Logger));
                    break;
                case (byte)ApsCommand.PauseAps:

                    _timerResponse = new ExoidMessage { Message = (byte)ApsMessage.ApsMode, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = (byte)ApsMode.Paused };   
                    MessageQueue.Enqueue(new ExoidMessageFrame(_timerResponse, Logger));
                    break;
                case (byte)ApsCommand.ResumeAps:

                    _timerResponse = new ExoidMessage { Message = (byte)ApsMessage.ApsMode, CorrelationId = 0, Target = (byte)SolvaNex.TargetType.ApsMessage, Arg1 = (byte)ApsMode.Normal };  
                    MessageQueue.Enqueue(new ExoidMessageFrame(_timerResponse, Logger));
                    break;
                default:
                    break;
            }
        }
    }
}
