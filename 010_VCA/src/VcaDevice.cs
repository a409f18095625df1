/*
 * Models settings, command packets and a send queue for a VCA device. VcaSettings keeps each
 * setting as a nullable int, where null means leave it alone, and turns the set ones into
 * VcaCommandPacket writes. A VcaCommandPacket encodes one command byte plus a little-endian 32-bit
 * value, then gathers the five-byte reply and compares it with what was sent. VcaTaskQueue holds
 * tasks in a lock-guarded FIFO; the head task stays in its write stage until Decrement clears it,
 * and DecrementCurrentWriteTask drops it once its send count reaches zero.
 */
using ExoidLogger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace VCA
{
    /// <summary>
    /// Seven settings carry protobuf tags, but InputFilter and BackgroundSampleRate are touched by
    /// neither Update nor GetWriteCommandPackets.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class VcaSettings
    {
        #region PROTOBUF_MEMBERS
        [ProtoBuf.ProtoMember(5)]
        public int? BackgroundCurrRange { get; set; }

        [ProtoBuf.ProtoMember(10)]
        public int? BackgroundCurrValue { get; set; }

        [ProtoBuf.ProtoMember(15)]
        public int? BackgroundSampleRate { get; set; }

        [ProtoBuf.ProtoMember(20)]
        public int? ClampVoltage { get; set; }

        [ProtoBuf.ProtoMember(25)]
        public int? InputFilter { get; set; }

        [ProtoBuf.ProtoMember(30)]
        public int? SampleRate { get; set; }

        [ProtoBuf.ProtoMember(35)]
        public int? SignalCurrRange { get; set; }

        #endregion

        /// <summary>
        /// Raised through OnError and OnMessage; with no subscribers the null-conditional call does
        /// nothing.
        /// </summary>
        public event VcaDevice.Result Error;

        public event VcaDevice.Result Message;

        /// <summary>
        /// Limits for the two validators below; the background limit is checked after the entered
        /// value is scaled by 1000.
        /// </summary>
        public const int BACKGROUND_CURR_VALUE_MAX = 999999;    //nA
        public const int BACKGROUND_CURR_VALUE_MIN = -999999;    //nA
        public const int CLAMP_VOLTAGE_VALUE_MAX = 10000;   //mV
        public const int CLAMP_VOLTAGE_VALUE_MIN = -10000;   //mV

        /// <summary>
        /// Argument order differs from declaration order: sample rate, clamp voltage, background
        /// mode (stored as BackgroundCurrRange), background value, signal range; InputFilter and
        /// BackgroundSampleRate stay null.
        /// </summary>
        public VcaSettings(int? sampleRate_Sps, int? clampVoltage_mV, int? backgndCurrMode, int? backgndCurrValue, int? signalCurrRng_nA)
        {
            SampleRate = sampleRate_Sps;
            ClampVoltage = clampVoltage_mV;
            BackgroundCurrRange = backgndCurrMode;
            BackgroundCurrValue = backgndCurrValue;
            SignalCurrRange = signalCurrRng_nA;
        }

        public VcaSettings()
        {
        }

        /// <summary>
        /// 64 samples per second, 0 mV clamp, background mode 0 with value 0, signal range 10 nA.
        /// </summary>
        public static VcaSettings DefaultSettings()
        {
            return new VcaSettings(64, 0, 0, 0, 10);
        }

        public static VcaSettings Test1Settings()
        {
            return new VcaSettings(256, 0, 0, 0, 10);
        }

        public static VcaSettings Test2Settings()
        {
            return new VcaSettings(32, 1000, 0, 0, 10);
        }

        public static VcaSettings Test3Settings()
        {
            return new VcaSettings(32, -7700, 0, 0, 100);
        }

        public static VcaSettings Test4Settings()
        {
            return new VcaSettings(32, 0, 1, 1000, 1000);
        }

        public static VcaSettings Test5Settings()
        {
            // Passes the clamp-voltage limit, 10000, as both background current value and signal
            // range.
            return new VcaSettings(32, 0, 1, CLAMP_VOLTAGE_VALUE_MAX, CLAMP_VOLTAGE_VALUE_MAX);
        }
        public static VcaSettings Test6Settings()
        {
            return new VcaSettings(32, 0, 1, -100000, CLAMP_VOLTAGE_VALUE_MAX);
        }

        protected virtual void OnError(string str)
        {
            Error?.Invoke(str);
        }

        protected virtual void OnMessage(string str)
        {
            Message?.Invoke(str);
        }

        /// <summary>
        /// One packet per non-null field, in a fixed order: sample rate, background range,
        /// background value, signal range, clamp voltage; an all-null object gives an empty list.
        /// </summary>
        internal List<VcaCommandPacket> GetWriteCommandPackets()
        {
            List<VcaCommandPacket> rtnList = new List<VcaCommandPacket>();

            if (SampleRate != null)
                rtnList.Add(SampleRateCommandPacket);
            if (BackgroundCurrRange != null)
                rtnList.Add(BackgroundCurrentRangeCommandPacket);
            if (BackgroundCurrValue != null)
                rtnList.Add(BackgroundCurrentValueCommandPacket);
            if (SignalCurrRange != null)
                rtnList.Add(SignalCurrentRangeCommandPacket);
            if (ClampVoltage != null)
                rtnList.Add(ClampVoltageCommandPacket);

            return rtnList;
        }

        /// <summary>
        /// Each getter builds a new packet on every call and reads .Value, so it throws
        /// InvalidOperationException when its field is null; GetWriteCommandPackets calls only
        /// those whose field is set.
        /// </summary>
        public VcaCommandPacket SampleRateCommandPacket
        {
            get
            {
                return new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_SAMPLE_RATE_WRITE, SampleRate.Value);
            }
        }
        public VcaCommandPacket BackgroundCurrentRangeCommandPacket
        {
            get
            {
                return new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_BACKGND_CURR_RANGE_WRITE, BackgroundCurrRange.Value);
            }
        }

        public VcaCommandPacket BackgroundCurrentValueCommandPacket
        {
            get
            {
                return new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_BACKGND_CURR_VAL_WRITE, BackgroundCurrValue.Value);
            }
        }

        public VcaCommandPacket SignalCurrentRangeCommandPacket
        {
            get
            {
                return new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_SIGNAL_CURR_RNG_NA_WRITE, SignalCurrRange.Value);
            }
        }

        public VcaCommandPacket ClampVoltageCommandPacket
        {
            get
            {
                return new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_CLAMP_VOLTAGE_WRITE, ClampVoltage.Value);
            }
        }
        public VcaCommandPacket BackgroundSampleRateCommandPacket
        {
            get
            {
                return new VcaCommandPacket(VcaCommandPacket.VcaCommand.IZ_BACKGROUND_SAMPLE_RATE_WRITE, BackgroundSampleRate.Value);
            }
        }

        /// <summary>
        /// Copies each of the five compared fields that differ from settingsNew into this object
        /// and into the result, so the result holds only the changes. Example: current SampleRate
        /// 64 and ClampVoltage 0, new 32 and 0: the result has SampleRate 32 and ClampVoltage null,
        /// and its GetWriteCommandPackets yields one sample-rate write of 32.
        /// </summary>
        internal VcaSettings Update(VcaSettings settingsNew)
        {
            VcaSettings rtn = new VcaSettings();

            // Nullable comparison: null equals null and differs from any value; a field changed to
            // null is copied as null and so yields no packet.
            if (SampleRate != settingsNew.SampleRate)
            {
                SampleRate = settingsNew.SampleRate;
                rtn.SampleRate = settingsNew.SampleRate;
            }
            if (BackgroundCurrRange != settingsNew.BackgroundCurrRange)
            {
                BackgroundCurrRange = settingsNew.BackgroundCurrRange;
                rtn.BackgroundCurrRange = settingsNew.BackgroundCurrRange;
            }
            if (BackgroundCurrValue != settingsNew.BackgroundCurrValue)
            {
                BackgroundCurrValue = settingsNew.BackgroundCurrValue;
                rtn.BackgroundCurrValue = settingsNew.BackgroundCurrValue;
            }
            if (SignalCurrRange != settingsNew.SignalCurrRange)
            {
                SignalCurrRange = settingsNew.SignalCurrRange;
                rtn.SignalCurrRange = settingsNew.SignalCurrRange;
            }
            if (ClampVoltage != settingsNew.ClampVoltage)
            {
                ClampVoltage = settingsNew.ClampVoltage;
                rtn.ClampVoltage = settingsNew.ClampVoltage;
            }
            return rtn;
        }

        /// <summary>
        /// Parses the text, multiplies by 1000 and truncates toward zero to an int before the range
        /// check. Example: "12.5" gives 12500 and passes; "1000" gives 1000000, above 999999, so
        /// Error is raised and false returned.
        /// </summary>
        private bool validateUserEnteredBackgroundCurrentValue(string backgndCurrValue)
        {
            int bkgndCurrValueNa = 0;

            try
            {
                bkgndCurrValueNa = (int)(float.Parse(backgndCurrValue) * 1000);
            }
            catch (Exception e)
            {
                // On a parse failure the exception and its line number go to the console, then
                // Error is raised and false returned.
                StackTrace st = new StackTrace(e, true);
                StackFrame frame = st.GetFrame(0);
                int line = frame.GetFileLineNumber();
                Console.Write("LINE:" + line.ToString() + " " + e);

                OnError("Background current value: " + backgndCurrValue + " not valid");
                return false;
            }

            if (BACKGROUND_CURR_VALUE_MIN <= bkgndCurrValueNa && bkgndCurrValueNa <= BACKGROUND_CURR_VALUE_MAX)
            {
                return true;
            }

            // The message shows the scaled value, not the entered text.
            OnError("Background current value: " + bkgndCurrValueNa.ToString() + " not within acceptable range");
            return false;
        }

        /// <summary>
        /// Unlike the background check, the parsed value is compared unscaled, so "-7700" passes
        /// and "10000.5" fails.
        /// </summary>
        private bool validateUserEnteredClampVoltage(string clampVoltageString)
        {
            float tmpClampV = 0;

            try
            {
                tmpClampV = float.Parse(clampVoltageString);
            }
            catch (Exception e)
            {
                StackTrace st = new StackTrace(e, true);
                StackFrame frame = st.GetFrame(0);
                int line = frame.GetFileLineNumber();
                Console.Write("LINE:" + line.ToString() + " " + e);

                OnError("Set Clamp voltage: " + clampVoltageString + " not valid");
                return false;
            }
            if (CLAMP_VOLTAGE_VALUE_MIN <= tmpClampV && tmpClampV <= CLAMP_VOLTAGE_VALUE_MAX)
            {
                return true;
            }

            OnError("Clamp voltage: " + clampVoltageString + " not within acceptable range");

            return false;
        }
    }

    public class VcaDataPacket
    {
        private byte[] PacketBytes;

        /// <summary>
        /// Keeps the array only when it has exactly four bytes, otherwise GetPacketBytes returns
        /// null; a null array throws NullReferenceException here.
        /// </summary>
        public VcaDataPacket(byte[] packetBytes)
        {
            if (packetBytes.Length == 4)
                PacketBytes = packetBytes;
        }

        public byte[] GetPacketBytes()
        {
            return PacketBytes;
        }
    }

    /// <summary>
    /// Base for queued work: a send counter and a flag that stays true until the first Decrement,
    /// marking the write stage.
    /// </summary>
    public abstract class VcaTask
    {
        private uint sendCnt = 2;    //Send the command 2 times before taking it off the queue

        protected bool _isWritePending = true;

        public abstract byte[] GetBytes();

        public abstract uint GetBytesToRead();

        public abstract bool isValid();

        public abstract string Description();

        public VcaTask()
        { }

        /// <summary>
        /// Sets the counter that Decrement counts down; the queue removes the task when it reaches
        /// zero.
        /// </summary>
        public VcaTask(uint retryCount)
        {
            sendCnt = retryCount;
        }

        public bool HasWritePending()
        {
            return (_isWritePending);
        }

        /// <summary>
        /// Moves the task to its read stage and returns the sends left; with the default of 2 the
        /// first call returns 1 and the second 0.
        /// </summary>
        public uint Decrement()
        {
            sendCnt--;
            _isWritePending = false;

            return sendCnt;
        }
        /// <summary>
        /// Returns the task to its write stage without restoring the send counter.
        /// </summary>
        public virtual void ResetWritePending()
        {
            _isWritePending = true;
        }
    }

    /// <summary>
    /// Every method takes m_queueLock, and only the head task is ever inspected or changed.
    /// </summary>
    class VcaTaskQueue
    {
        Queue<VcaTask> TaskWriteQueue = new Queue<VcaTask>();
        private readonly object m_queueLock = new object();

        public uint Count()
        {
            lock (m_queueLock)
            {
                return ((uint)TaskWriteQueue.Count);
            }
        }

        public void AddWriteTask(VcaTask packet)
        {
            lock (m_queueLock)
            {
                TaskWriteQueue.Enqueue(packet);
            }
        }

        public VcaTask PeekWriteTask()
        {
            lock (m_queueLock)
            {
                if (TaskWriteQueue.Count > 0)
                {
                    return (TaskWriteQueue.Peek());
                }
                return (null);
            }
        }

        /// <summary>
        /// Write pending and read pending are opposite views of the head task's flag; an empty
        /// queue reports false for both.
        /// </summary>
        public bool HasWritePending()
        {
            lock (m_queueLock)
            {
                if (TaskWriteQueue.Count > 0)
                {
                    return (TaskWriteQueue.Peek().HasWritePending());
                }
                return (false);
            }
        }
        public bool HasReadPending()
        {
            lock (m_queueLock)
            {
                if (TaskWriteQueue.Count > 0)
                {
                    return (!TaskWriteQueue.Peek().HasWritePending());
                }
                return (false);
            }
        }

        public int GetWriteTaskCount()
        {
            lock (m_queueLock)
            {
                return (TaskWriteQueue.Count);
            }
        }

        public void RemoveCurrentWriteTask()
        {
            lock (m_queueLock)
            {
                if (TaskWriteQueue.Count > 0)
                    TaskWriteQueue.Dequeue();
            }
        }

        /// <summary>
        /// Returns true only when the head's count reaches zero and it is dequeued; calling
        /// RemoveCurrentWriteTask inside the lock works because C# locks are re-entrant on one
        /// thread.
        /// </summary>
        public bool DecrementCurrentWriteTask()
        {
            lock (m_queueLock)
            {
                if (TaskWriteQueue.Count > 0)
                {
                    if (TaskWriteQueue.Peek().Decrement() == 0)
                    {
                        RemoveCurrentWriteTask();
                        return (true);
                    }
                }
            }
            return (false);
        }

        public void ClearQueue()
        {
            lock (m_queueLock)
            {
                TaskWriteQueue.Clear();
            }
        }
    }

    /// <summary>
    /// One request and reply: the sent side is fixed at construction and the received side is
    /// filled by setResponseBytes.
    /// </summary>
    public class VcaCommandPacket : VcaTask
    {
        /// <summary>
        /// One command byte plus a four-byte int value.
        /// </summary>
        private const uint COMMAND_BYTES_TO_READ = 5;
        /// <summary>
        /// Bit 0 of each code gives direction: odd codes write and even codes read, e.g. 0x87
        /// writes the clamp voltage and 0x86 reads it.
        /// </summary>
        public enum VcaCommand : int
        {
            IZ_SAMPLE_RATE_READ = 0x80,
            IZ_SAMPLE_RATE_WRITE = 0x81,
            IZ_INPUT_FILTER_READ = 0x82,
            IZ_INPUT_FILTER_WRITE = 0x83,
            IZ_MODE_READ = 0x84,
            IZ_MODE_WRITE = 0x85,
            IZ_CLAMP_VOLTAGE_READ = 0x86,
            IZ_CLAMP_VOLTAGE_WRITE = 0x87,
            IZ_BACKGND_CURR_RANGE_READ = 0x88,
            IZ_BACKGND_CURR_RANGE_WRITE = 0x89,
            IZ_BACKGND_CURR_VAL_READ = 0x8A,
            IZ_BACKGND_CURR_VAL_WRITE = 0x8B,
            IZ_SIGNAL_CURR_RNG_NA_READ = 0x90,
            IZ_SIGNAL_CURR_RNG_NA_WRITE = 0x91,
            IZ_FIRMWARE_VERSION_READ = 0x92,
            IZ_BACKGROUND_SAMPLE_RATE_READ = 0x94,
            IZ_BACKGROUND_SAMPLE_RATE_WRITE = 0x95,
            IZ_BYTES_AVAILABLE_READ = 0x96,
            IZ_HARDWARE_VERSION_READ = 0x9A,
            IZ_BOOTLOADER_RESTART_WRITE = 0x9D,
            IZ_ERROR = 0x00
        };
        private VcaCommand mCommand_TX;
        private int mValue_TX;
        public override string Description() { return String.Format("VcaCommandPacket: {0} : {1}", mCommand_TX, mValue_TX); ; }

        /// <summary>
        /// mCommand_RX starts at its default, IZ_ERROR (0), until a command byte arrives.
        /// </summary>
        VcaCommand mCommand_RX;
        int mValue_RX;

        private byte[] bytes_TX = new byte[COMMAND_BYTES_TO_READ];
        private bool isWriteCommand_TX = true;

        private byte[] bytes_RX = new byte[COMMAND_BYTES_TO_READ];
        private bool isWriteCommand_RX = true;

        private uint _bytesToRead = COMMAND_BYTES_TO_READ;
        private uint _bytesRead = 0;

        /// <summary>
        /// The value is sent little-endian whatever the host order. Example: IZ_SAMPLE_RATE_WRITE
        /// with 64 gives 0x81, 0x40, 0x00, 0x00, 0x00.
        /// </summary>
        public VcaCommandPacket(VcaCommand cmd, int value, uint retries = 2) : base(retries)
        {
            mCommand_TX = cmd;
            mValue_TX = value;
            isWriteCommand_TX = this.IsBitSet((byte)cmd, 0);
            byte[] intBytes = BitConverter.GetBytes(value);
            if (!BitConverter.IsLittleEndian)
                Array.Reverse(intBytes);

            int size = intBytes.Length + 1;
            int i = 0;
            bytes_TX = new byte[size];
            bytes_TX[i++] = (byte)cmd;
            for (int j = 0; j < intBytes.Length; j++)
                bytes_TX[i++] = intBytes[j];

            // A bootloader restart expects no reply, so GetBytesToRead reports 0 until
            // ResetWritePending sets it back to five.
            if (cmd == VcaCommand.IZ_BOOTLOADER_RESTART_WRITE)
            {
                _bytesToRead = 0;
            }
        }

        /// <summary>
        /// May be called repeatedly with partial chunks, since _bytesRead carries progress between
        /// calls. Bytes before one that is a defined VcaCommand code are dropped. Feeding more than
        /// the remaining GetBytesToRead bytes would index past the five-byte buffer.
        /// </summary>
        public void setResponseBytes(byte[] rxBytes)
        {
            if (rxBytes.Length != 0)
            {
                for (int i = 0; i < rxBytes.Length; i++)
                {
                    // After a command byte other than IZ_ERROR, every later byte is stored as
                    // data; a 0x00 byte is stored but leaves the command at IZ_ERROR, so the next
                    // byte is again tested as a command.
                    if (mCommand_RX != VcaCommand.IZ_ERROR && _bytesRead > 0)
                    {
                        bytes_RX[_bytesRead++] = rxBytes[i];
                    }
                    else if (Enum.IsDefined(typeof(VcaCommand), (int)rxBytes[i]))
                    {
                        bytes_RX[_bytesRead++] = rxBytes[i];
                        mCommand_RX = (VcaCommand)rxBytes[i];
                    }
                    // Decoding waits for all five bytes. Example: 0x81, 0x40, 0x00, 0x00, 0x00
                    // yields IZ_SAMPLE_RATE_WRITE with value 64.
                    if (_bytesRead == COMMAND_BYTES_TO_READ)
                    {
                        if (BitConverter.IsLittleEndian)
                            mValue_RX = BitConverter.ToInt32(bytes_RX, 1);
                        else
                        {
                            // On a big-endian host the whole buffer is reversed so the value sits
                            // at 0 to 3 in host order; GetRxBytes then returns that reversed
                            // buffer.
                            Array.Reverse(bytes_RX);
                            mValue_RX = BitConverter.ToInt32(bytes_RX, 0);
                        }
                        // Direction of the reply comes from bit 0 of its command, as for the sent
                        // one.
                        isWriteCommand_RX = this.IsBitSet((byte)mCommand_RX, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Also rewinds the receive count so a resend collects a fresh reply; the last received
        /// command and value remain until overwritten.
        /// </summary>
        public override void ResetWritePending()
        {
            _isWritePending = true;
            _bytesToRead = COMMAND_BYTES_TO_READ;
            _bytesRead = 0;
        }

        public override bool isValid()
        {
            return (mCommand_TX != VcaCommand.IZ_ERROR);
        }

        public VcaCommand GetVcaCommand()
        => mCommand_TX;

        public int GetRxDataValue()
        => mValue_RX;

        public override byte[] GetBytes()
        => bytes_TX;

        public byte[] GetRxBytes()
        => bytes_RX;

        /// <summary>
        /// Bytes still awaited: 5 for a fresh packet, 0 once the reply is complete or for a
        /// bootloader restart.
        /// </summary>
        public override uint GetBytesToRead()
        => _bytesToRead - _bytesRead;

        private bool IsBitSet(byte b, int pos)
        => (b & (1 << pos)) != 0;

        /// <summary>
        /// Command and direction must agree; for writes the value must also echo back, while for
        /// reads it is data and is not compared. Example: sent IZ_CLAMP_VOLTAGE_WRITE 1000, a reply
        /// of 999 fails. Before any reply mCommand_RX is IZ_ERROR, so every valid packet fails
        /// here.
        /// </summary>
        public bool Matches()
        {
           bool rtn = ((mCommand_TX == mCommand_RX) && (isWriteCommand_TX == isWriteCommand_RX));
            if(isWriteCommand_TX)
            {
                rtn = rtn && mValue_TX == mValue_RX;
            }
            return rtn;
        }
        /// <summary>
        /// Same as Matches without the value test, whatever the direction.
        /// </summary>
        public bool CommandMatch()
        {
            bool rtn = ((mCommand_TX == mCommand_RX) && (isWriteCommand_TX == isWriteCommand_RX));
            return rtn;
        }
        public bool CommandValueMatch()
        {
            return mValue_TX == mValue_RX;
        }

        public override string ToString()
        {
            return mCommand_TX.ToString() + " " + mValue_TX.ToString();
        }

        public string RxCommandString()
        {
            return mCommand_RX.ToString() + " " + mValue_RX.ToString();
        }
    }

}
