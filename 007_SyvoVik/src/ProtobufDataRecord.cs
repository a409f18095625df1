/*
 * Defines the serialisable per-sample record and the stream that collects records. The stream also
 * mirrors each signal into a flat array and keeps the range of records still to be written out.
 * Each Add overload copies the input fields into a new slot, stamps the slot's own index, and
 * zeroes the analysis fields for the engine to fill. The packet and batch overloads can then call
 * Engine.Process. DataToRecord, ClearDataToRecord and SetDataToRecordToEnd move the range that
 * gets saved.
 */
using System.Collections.Generic;
using System.Collections;
using ProtoBuf;
using System.Diagnostics;
using SyvoVik.aData;
using SyvoVik.aData.Streams;

namespace SyvoVik
{
    /// <summary>
    /// The ProtoMember numbers are the protobuf field tags, and they differ from the order the
    /// properties appear in. Changing a tag makes data that was already serialised read into the
    /// wrong property.
    /// </summary>
    [ProtoContract]
    public class EnigmaDataRecord
    {
        #region Properties (12)

        [ProtoMember(2)]
        public double EdrBias
        {
            get;
            set;
        }

        [ProtoMember(3)]
        public double EdrDeltaX
        {
            get;
            set;
        }

        [ProtoMember(4)]
        public double EdrFitted
        {
            get;
            set;
        }

        /// <summary>
        /// The stream's Add overloads overwrite this with the record's position in the stream, and
        /// the engines use it as their current index.
        /// </summary>
        [ProtoMember(9)]
        public int EdrIndex
        {
            get;
            set;
        }

        [ProtoMember(5)]
        public double EdrResidual
        {
            get;
            set;
        }

        [ProtoMember(6)]
        public double EdrRMS
        {
            get;
            set;
        }

        [ProtoMember(7)]
        public double EdrSignal
        {
            get;
            set;
        }

        [ProtoMember(1)]
        public bool EdrStartOfDataBlock
        {
            get;
            set;
        }

        [ProtoMember(8)]
        public double EdrTime
        {
            get;
            set;
        }

        /// <summary>
        /// Tags 10 and 20 are optional.
        /// </summary>
        [ProtoMember(10, IsRequired = false)]
        public double EdrPressure
        {
            get;
            set;
        }

        [ProtoMember(20, IsRequired = false)]
        public double EdrComparisonRMS
        {
            get;
            set;
        }

        #endregion
    }

    /// <summary>
    /// Holds the records for the engine to process and keeps a raw signal array sized to match the
    /// 250000 passed to the base.
    /// </summary>
    public class EnigmaDataStream : DataStream<EnigmaDataRecord>
    {
        #region Fields (1)

        private double[] _rawDataArray;

        #endregion Fields

        #region Constructors (1)

        public EnigmaDataStream()
            : base(250000)
        {
            RecordBlockEnd = 0;
            RecordBlockStart = 0;

            _rawDataArray = new double[250000];
            for (int i = 0;
                     i < 250000;
                     i++)
            {
                _rawDataArray[i] = 0;
            }
        }
        #endregion Constructors

        #region Properties (4)

        /// <summary>
        /// Yields the records from RecordBlockStart to RecordBlockEnd inclusive. Both bounds are
        /// read when enumeration starts, so later changes do not affect a loop that is already
        /// running. It yields nothing when the start is past the end.
        /// </summary>
        public IEnumerable<EnigmaDataRecord> DataToRecord
        {
            get
            {
                for (int i = RecordBlockStart, end = RecordBlockEnd;
                         i <= end;
                         i++)
                {
                    yield return this[i];
                }
            }
        }

        /// <summary>
        /// Must be set before the packet-end Add or Add(data, true), because both call
        /// Engine.Process.
        /// </summary>
        public AbstractBlockadeEngine Engine { get; set; }

        public double[] RawDataArray
        {
            get
            {
                return _rawDataArray;
            }
        }

        public int RecordBlockEnd
        {
            get;
            set;
        }

        private int RecordBlockStart
        {
            get;
            set;
        }

        #endregion Properties

        #region Methods (6)

        // Public Methods (6)

        public void Add(bool startOfData,
            double bias,
            double deltaX,
            double time,
            double signal,
            double fitted,
            double residual,
            PacketState packet)
        {
            // Overload for samples without pressure; the pressure is stored as NaN.
            Add(startOfData, bias, deltaX, time, signal, double.NaN, fitted, residual, packet);
        }

        public void Add(bool startOfData,
                       double bias,
                       double deltaX,
                       double time,
                       double signal,
                       double pressure,
                       double fitted,
                       double residual,
                       PacketState packet)
        {
            try
            {
                // After Add(false), the lines below fill the record at MaximumIndex.
                Add(false);

                this[MaximumIndex].EdrBias = bias;
                this[MaximumIndex].EdrDeltaX = deltaX;
                this[MaximumIndex].EdrPressure = pressure;

                this[MaximumIndex].EdrIndex = MaximumIndex;
                this[MaximumIndex].EdrSignal = signal;
                this[MaximumIndex].EdrTime = time;

                this[MaximumIndex].EdrStartOfDataBlock = startOfData;
                // The analysis fields start at zero so the engine computes them fresh.
                this[MaximumIndex].EdrFitted = 0;
                this[MaximumIndex].EdrComparisonRMS = 0;
                this[MaximumIndex].EdrRMS = 0;
                this[MaximumIndex].EdrResidual = 0;
                // The raw array is written at BufferCursor, not at MaximumIndex.
                _rawDataArray[(int)BufferCursor] = signal;

                // The engine runs only when a packet ends. Any exception here, including one from
                // a null Engine, is caught by the empty catch and dropped.
                if (packet == PacketState.End)
                {
                    Engine.Process();
                }
            }
            catch { }
        }

        /// <summary>
        /// Copies a single record's input fields into a new slot without running the engine, and
        /// stamps the stream's own index.
        /// </summary>
        public void Add(EnigmaDataRecord record)
        {
            Add(false);

            this[MaximumIndex].EdrBias = record.EdrBias;
            this[MaximumIndex].EdrDeltaX = record.EdrDeltaX;
            this[MaximumIndex].EdrPressure = record.EdrPressure;

            this[MaximumIndex].EdrIndex = MaximumIndex;
            this[MaximumIndex].EdrSignal = record.EdrSignal;
            this[MaximumIndex].EdrTime = record.EdrTime;

            this[MaximumIndex].EdrStartOfDataBlock = record.EdrStartOfDataBlock;
            this[MaximumIndex].EdrFitted = 0;
            this[MaximumIndex].EdrComparisonRMS = 0;
            this[MaximumIndex].EdrRMS = 0;
            this[MaximumIndex].EdrResidual = 0;
            _rawDataArray[(int)BufferCursor] = record.EdrSignal;
        }

        /// <summary>
        /// Copies each record the same way as the single-record Add, then runs the engine once for
        /// the whole batch if process is true.
        /// </summary>
        public void Add(EnigmaDataRecord[] data, bool process)
        {
            foreach (EnigmaDataRecord record in data)
            {
                Add(false);

                this[MaximumIndex].EdrBias = record.EdrBias;
                this[MaximumIndex].EdrDeltaX = record.EdrDeltaX;
                this[MaximumIndex].EdrPressure = record.EdrPressure;

                this[MaximumIndex].EdrIndex = MaximumIndex;
                this[MaximumIndex].EdrSignal = record.EdrSignal;
                this[MaximumIndex].EdrTime = record.EdrTime;

                this[MaximumIndex].EdrStartOfDataBlock = record.EdrStartOfDataBlock;
                this[MaximumIndex].EdrFitted = 0;
                this[MaximumIndex].EdrComparisonRMS = 0;
                this[MaximumIndex].EdrRMS = 0;
                this[MaximumIndex].EdrResidual = 0;
                _rawDataArray[(int)BufferCursor] = record.EdrSignal;
            }

            if (process)
            {
                Engine.Process();
            }
        }

        /// <summary>
        /// Moves the start past the current end, so DataToRecord stays empty until RecordBlockEnd
        /// moves forward. Process in the EMA engines moves it only outside a pulse.
        /// </summary>
        public void ClearDataToRecord()
        {
            RecordBlockStart = RecordBlockEnd + 1;
        }

        /// <summary>
        /// Makes the range to record reach the EdrIndex of the record that _data.Peek() returns.
        /// </summary>
        public void SetDataToRecordToEnd()
        {
            RecordBlockEnd = _data.Peek().EdrIndex;
        }
        #endregion Methods
    }
}
