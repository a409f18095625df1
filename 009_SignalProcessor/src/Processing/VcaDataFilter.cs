using System;
using SignalProcessor.Streams;

namespace SignalProcessor.Processing
{
    /// <summary>
    /// An invocable data filter for the VCA measurement data stream
    /// </summary>
    public abstract class VcaDataFilter : IDisposable
    {
        /// <summary>
        /// The current value of the filter's collection
        /// </summary>
        public double Value
        {
            get
            {
                // Unlike Offset, this is not gated on a full buffer and can be read before the
                // filter is armed.
                return _filterValue;
            }
        }
        /// <summary>
        /// The current offset of the filter's collection.
        /// If the data buffer is not full, this value will be 0
        /// </summary>
        public int Offset
        {
            get
            {
                // Clear leaves _offset as it was, so this check keeps a stale offset from being
                // reported until the buffer is full again.
                if (!DataBuffer.IsFull)
                {
                    return 0;
                }
                return _offset;
            }
        }
        /// <summary>
        /// The current armed status of the filter
        /// </summary>
        public bool Armed
        {
            get
            {
                // Armed and Offset use the same full-buffer condition, so a nonzero Offset is only
                // seen while Armed is true.
                return DataBuffer.IsFull;
            }
        }

        /// <summary>
        /// The value of this filter for the current collection
        /// </summary>
        protected double _filterValue;
        /// <summary>
        /// The offset of this filter for the current collection
        /// </summary>
        protected int _offset;
        /// <summary>
        /// The data buffer processed by this filter
        /// </summary>
        protected CircularBuffer<float> DataBuffer;

        /// <summary>
        /// The implementation of the disposal pattern
        /// </summary>
        /// <param name="disposing">
        /// Is the object disposing,
        /// or is the object deleting
        /// </param>
        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// Dispose this object and supress additional GC finalization.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // If Dispose(true) throws, finalization is not suppressed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clear the current filter value
        /// </summary>
        public void Clear()
        {
            DataBuffer.Clear();
            _filterValue = 0;
        }

        /// <summary>
        /// Add additional data to the filter
        /// </summary>
        /// <param name="val">
        /// A voltage value to add to the filter
        /// </param>
        public abstract void Add(float val);

        /// <summary>
        /// Advance the current filter value
        /// </summary>
        public abstract bool Advance();
    }
}
