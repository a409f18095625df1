/*
 * Wraps a CircularBuffer and numbers every added item with an absolute index that keeps growing
 * after old items are overwritten. TotalDataCount counts all adds, and the buffer's window covers
 * indices from TotalDataCount − BufferSize to TotalDataCount − 1. Process hands the recent items
 * to the attached recorder and then clears the recent count.
 */
using System.Collections.Generic;

namespace SyvoVik.aData.Streams
{
    public class DataStream<T> where T : new()
    {
        #region Protected Fields

        protected CircularBuffer<T> _data;

        #endregion Protected Fields

        #region Public Constructors

        /// <summary>
        /// Uses CircularBuffer's parameterless constructor, which gives a capacity of 10000.
        /// </summary>
        public DataStream()
        {
            _data = new CircularBuffer<T>();
        }

        public DataStream(int _size)
        {
            _data = new CircularBuffer<T>(_size);
        }

        #endregion Public Constructors

        #region Public Properties

        public int BufferCursor
        {
            get
            {
                return _data.Cursor;
            }
        }

        public bool Locked
        {
            get
            {
                return _data.Locked;
            }
        }

        public int MaximumIndex
        {
            get
            {
                return TotalDataCount - 1;
            }
        }

        public int MinimumIndex
        {
            get
            {
                return MinimumBufferIndexValue;
            }
        }

        public IEnumerable<T> MostRecent
        {
            get
            {
                return _data.MostRecent;
            }
        }

        public int RecentDataCount
        {
            get
            {
                return _data.RecentDataCount;
            }
            set
            {
                _data.RecentDataCount=value;
            }
        }

        public DataStreamRecorder<T> Recorder { get; set; }

        #endregion Public Properties

        #region Private Properties

        private int MinimumBufferIndexValue
        {
            get
            {
                return TotalDataCount - _data.BufferSize;
            }
        }

        private int TotalDataCount { get; set; }

        #endregion Private Properties

        #region Public Indexers

        /// <summary>
        /// Maps an absolute index into the buffer. With capacity 100 and 250 items added, the
        /// window is 150..249 and index 200 reads logical item 50. An index outside the window
        /// becomes -1, which the buffer clamps to its oldest item.
        /// </summary>
        public T this[int index]
        {
            get
            {
                int ptr = BufferPosition(index);
                return _data[ptr];
            }
            set
            {
                _data[BufferPosition(index)] = value;
            }
        }

        #endregion Public Indexers

        #region Public Methods

        public void Add(T data)
        {
            _data.Add(data);
            TotalDataCount++;
        }

        public void Add(T[] data)
        {
            _data.Add(data);
            TotalDataCount += data.Length;
        }
        
        public void Add(bool _flag)
        {
            _data.Add(_flag);
            TotalDataCount++;
        }
        public void Add()
        {
            _data.Add();
            TotalDataCount++;
        }
        /// <summary>
        /// TotalDataCount is not reset, so absolute indices carry on from where they were.
        /// </summary>
        public void Clear()
        {
            _data.Clear();
        }

        public void ClearRecentData()
        {
            _data.ClearRecentData();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _data.GetEnumerator();
        }

        public IEnumerable<T> LastN(int n)
        {
            return _data.LastN(n);
        }

        public void Lock()
        {
            _data.Lock();
        }

        /// <summary>
        /// Write must come before ClearRecentData, since clearing first would leave MostRecent
        /// empty.
        /// </summary>
        public void Process()
        {
            if (Recorder != null)
            {
                Recorder.Write();
            }
            ClearRecentData();
        }

        public void Release()
        {
            _data.Release();
        }

        #endregion Public Methods

        #region Protected Methods

        protected int BufferPosition(int index)
        {
            int i = index - MinimumBufferIndexValue;
            if (i < _data.BufferSize && i >= 0)
            {
                return index - MinimumBufferIndexValue;
            }
            return -1;
        }

        #endregion Protected Methods
    }
}
