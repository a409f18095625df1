/*
 * A fixed-capacity ring buffer whose slots are all filled with new T() up front. HeadPtr marks the
 * newest slot and TailPtr the oldest, and both are -1 while the buffer is empty. Adding to a full
 * buffer advances the tail and so overwrites the oldest item. Logical index 0 is the oldest item,
 * and BufferPos maps a logical index to a slot by adding TailPtr and wrapping at Capacity. The
 * enumerators step the shared Cursor rather than a local index, and RecentDataCount counts adds
 * since ClearRecentData, capped at the item count, for MostRecent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using ProtoBuf;

namespace SyvoVik.aData.Streams
{
    [ProtoContract]
    public class CircularBuffer<T> : IEnumerable<T> where T:new()
    {
        /// <summary>
        /// Exposed through HeadPointer and TailPointer so serialization can restore them.
        /// </summary>
        protected int HeadPtr, TailPtr;
        private bool _debug = false;
       
        public CircularBuffer() : this(10000)
        {

        }
        public CircularBuffer(int capacity)
        {
            Data = new T[capacity];
            for (int i = 0; i < capacity;i++)
            {
                Data[i] = new T();
            }
            HeadPtr = TailPtr = Cursor = -1;
            Locked = false;
        }
        /// <summary>
        /// Gets the item count from the two pointers. For capacity 5 with tail 3 and head 1, the
        /// wrapped branch gives 5 - 3 + 1 + 1 = 4 (slots 3, 4, 0, 1). Equal non-negative pointers
        /// mean one item.
        /// </summary>
        public int BufferSize
        {
            get
            {
                if (HeadPtr == -1)
                {
                    return 0;
                }
                if (HeadPtr > TailPtr)
                {
                    return HeadPtr - TailPtr + 1;
                }
                if (TailPtr > HeadPtr)
                {
                    return (Capacity - TailPtr + HeadPtr + 1);
                }
                return 1;
            }
        }
        public int Capacity
        {
            get { return Data.Length; }
        }
        [ProtoMember(5)]
        public int Cursor { get; set; }
        [ProtoMember(10)]
        public T[] Data { get; set; }
        public IEnumerable<T> FirstToLast
        {
            get
            {
                return this;
            }
        }
        [ProtoMember(15)]
        public int HeadPointer
        {
            get { return HeadPtr; }
            set { HeadPtr = value; }
        }
        public bool IsEmpty
        {
            get { return HeadPtr == -1; }
        }
        public bool IsFull
        {
            get { return BufferSize == Capacity; }
        }
        /// <summary>
        /// Walks from the newest item back to the oldest by decrementing Cursor.
        /// </summary>
        public IEnumerable<T> LastToFirst
        {
            get
            {
                MoveToEnd();
                for (int i = 0; i < BufferSize; i++)
                {
                    yield return GetPreviousDataPoint();
                }
            }
        }

        /// <summary>
        /// This is only a flag; nothing in this class reads it.
        /// </summary>
        public bool Locked { get; private set; }

        /// <summary>
        /// Starts at logical index BufferSize − RecentDataCount, so it yields the newest
        /// RecentDataCount items, oldest first.
        /// </summary>
        public IEnumerable<T> MostRecent
        {
            get
            {
                if (RecentDataCount > BufferSize)
                {
                    RecentDataCount = BufferSize;
                }
                MoveTo(BufferSize - RecentDataCount);
                for (int i = 0; i < RecentDataCount; i++)
                {
                    yield return GetNextDataPoint();
                }
            }
        }
        [ProtoMember(20)]
        public int RecentDataCount { get; set; }
        [ProtoMember(25)]
        public int TailPointer
        {
            get { return TailPtr; }
            set { TailPtr = value; }
        }
        #region Indexers

        public T this[int index]
        {
            get
            {
                int ptr = BufferPos(index);
                return Data[ptr];
            }
            set
            {
                Data[BufferPos(index)] = value;
            }
        }

        #endregion Indexers

        #region Public Methods

        public void Add()
        {
            Add(true);
        }
        /// <summary>
        /// When _flag is false, the slot's existing object is kept rather than replaced, so a
        /// preallocated item can be reused in place. Cursor is set to the head's slot number.
        /// </summary>
        public void Add(bool _flag)
        {
            GetNextIndex();
            RecentDataCount++;
            if (RecentDataCount > BufferSize)
            {
                RecentDataCount = BufferSize;
            }
            Cursor = HeadPtr;
            if (_flag)
            {
                Data[HeadPtr] = new T();
            }
        }
        /// <summary>
        /// A null item falls back to Add(true), so the slot gets a fresh T.
        /// </summary>
        public void Add(T data)
        {
            if (data == null)
            {
                Add(true);
                return;
            }
            GetNextIndex();
            Data[HeadPtr] = data;
            RecentDataCount++;
            if (RecentDataCount > BufferSize)
            {
                RecentDataCount = BufferSize;
            }
            Cursor = HeadPtr;
        }
        public void Add(T[] data)
        {
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    Add(data[i]);
                }
            }
        }
        /// <summary>
        /// Converts the index into its corresponding array value
        /// </summary>
        /// <param name="val">The Virtual Queue Index</param>
        /// <returns></returns>
        public int BufferPos(int val)
        {
            // With _debug false, indices are clamped into 0..BufferSize−1 instead of rejected. For
            // capacity 5, tail 3 and 4 items, index 2 gives slot 0, and index 10 clamps to 3 and
            // gives slot 1. On an empty buffer the result is negative and the array access that
            // follows throws.
            int result = val;
            if (_debug) // throw range exception if debug
            {
                if (result > BufferSize || result < 0)
                {
                    throw new ArgumentOutOfRangeException(string.Format("Index= {0}; Data Count={1}", Convert.ToString(val), Convert.ToString(BufferSize)));
                }
            }
            else if (result >= BufferSize)
            {
                result = BufferSize - 1;
            }
            else if (result < 0)
            {
                result = 0;
            }
            result += TailPtr;
            if (result >= Capacity)
            {
                result -= Capacity;
            }
            return result;
        }
        /// <summary>
        /// Only the pointers and the recent count reset; the slot objects stay in Data.
        /// </summary>
        public void Clear()
        {
            HeadPtr = TailPtr = Cursor = -1;
            RecentDataCount = 0;
        }
        public void ClearRecentData()
        {
            RecentDataCount = 0;
        }
        /// <summary>
        /// These are iterators, so the range check throws when enumeration begins, not at the call.
        /// </summary>
        public IEnumerable<T> FirstN(int n)
        {
            if (n > BufferSize || n < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            MoveToStart();

            for (int i = 0; i < n; i++)
            {
                yield return GetNextDataPoint();
            }
        }
        public IEnumerator<T> GetEnumerator()
        {
            MoveToStart();

            for (int i = 0; i < BufferSize; i++)
            {
                yield return GetNextDataPoint();
            }
        }
        public T GetNextDataPoint()
        {
            return this[Cursor++];
        }
        
        /// <summary>
        /// The first add puts head and tail at slot 0. Afterwards the head advances with wrap, and
        /// when it lands on the tail the tail also advances, dropping the oldest item. With
        /// capacity 3, the fourth add moves the head to 0 and the tail to 1.
        /// </summary>
        public int GetNextIndex()
        {
            if (HeadPtr == -1)//empty queue
            {
                TailPtr = HeadPtr = 0;
            }
            else
            {
                if (++HeadPtr >= Capacity)
                {
                    HeadPtr = 0;
                }
                if (HeadPtr == TailPtr)
                {
                    if (++TailPtr >= Capacity)
                    {
                        TailPtr = 0;
                    }
                }
            }
            return HeadPtr;
        }
        public T GetPreviousDataPoint()
        {
            return this[Cursor--];
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
        public IEnumerable<T> LastN(int n)
        {
            if (n > BufferSize || n < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            MoveTo(BufferSize - n);
            for (int i = 0; i < n; i++)
            {
                yield return GetNextDataPoint();
            }
        }
        public void Lock()
        {
            Locked = true;
        }
        public bool MoveTo(int index)
        {
            if (index >= BufferSize || index < 0)
            {
                return false;
            }
            Cursor = index;
            return true;
        }
        public void MoveToEnd()
        {
            Cursor = BufferSize - 1;
        }
        public void MoveToStart()
        {
            Cursor = 0;
        }
        /// <summary>
        /// Returns the object at the head of this IQueue<T> without removing it.
        /// </summary>
        /// <returns>the object at the head of this IQueue</returns>
        public T Peek()
        {
            if (HeadPtr == -1)
            {
                throw new InvalidOperationException("buffer is empty.");
            }
            // HeadPtr is the newest slot, so this returns the last item added.
            return Data[HeadPtr];
        }

        /// <summary>
        /// Takes the newest item and moves the head back, wrapping to the last slot; removing the
        /// only item empties the buffer.
        /// </summary>
        public T Pop()
        {
            if (TailPtr == -1)
            {
                throw new InvalidOperationException("buffer is empty.");
            }
            T poped = Data[HeadPtr];
            if (TailPtr == HeadPtr)
            {
                TailPtr = HeadPtr = -1;
            }
            else
            {
                if (--HeadPtr == -1)
                {
                    HeadPtr = Capacity - 1;
                }
            }
            return poped;
        }
        public void Release()
        {
            Locked = false;
        }

        /// <summary>
        /// Takes the oldest item from the tail and moves the tail forward with wrap.
        /// </summary>
        public T Remove()
        {
            if (TailPtr == -1)
            {
                throw new InvalidOperationException("buffer is empty.");
            }
            T poped = Data[TailPtr];
            if (TailPtr == HeadPtr)
            {
                TailPtr = HeadPtr = -1;
            }
            else
            {
                if (++TailPtr == Capacity)
                {
                    TailPtr = 0;
                }
            }

            return poped;
        }
        /// <summary>
        /// Shifts every later item one step toward the tail, then Pop drops the now-duplicated
        /// newest slot. For example, A B C D with index 1 becomes A C D D, then A C D.
        /// </summary>
        public void RemoveAt(int index)
        {
            int idx_int = BufferSize;
            if (index >= idx_int || index < 0)
            {
                throw new ArgumentOutOfRangeException();
            }
            
            for (int i = index; i < idx_int - 1; i++)
            {
                int x = i + TailPtr;
                x = x >= Capacity ? x - Capacity : x;
                int y = x + 1;
                y = y >= Capacity ? 0 : y;
                Data[x] = Data[y];
            }
            Pop();
        }

        /// <summary>
        /// Removes count items starting at index by repeating RemoveAt at the same index, with each
        /// call shifting the rest down.
        /// </summary>
        public void RemoveRange(int index, int count)
        {
            int idx_int = BufferSize;
            if (index >= idx_int || index < 0 || count < 0 || count > idx_int)
            {
                throw new ArgumentOutOfRangeException();
            }
            for (int i = 0; i < count; i++)
            {
                RemoveAt(index);
            }
        }

        public void SaveAsXML(string _file)
        {
            XmlSerializer serializer = new XmlSerializer(this.GetType());
            TextWriter writer = new StreamWriter(_file);
            serializer.Serialize(writer, this);
            writer.Close();
        }
        /// <summary>
        /// Converts the index value int the corresponding array value
        /// </summary>
        /// <param name="val">The Virtual Queue Index</param>
        /// <returns></returns>
        public int StreamPos(int val)
        {
            int result = val;
            if (result < 0 || result > BufferSize)
            {
                throw new ArgumentOutOfRangeException(string.Format("Index= {0}; Data Count={1}", Convert.ToString(val), Convert.ToString(BufferSize)));
            }

            // Reverses BufferPos's offset by subtracting TailPtr and wrapping. For capacity 5 and
            // tail 3, slot 0 gives logical index 2.
            result -= TailPtr;
            if (result < 0)
            {
                result += Capacity;
            }
            return result;
        }

        /// <summary>
        /// Copies the items in enumeration order, oldest first.
        /// </summary>
        public List<T> ToList()
        {
            var list = new List<T>();
            foreach (T t in this)
            {
                list.Add(t);
            }
            return list;
        }
        #endregion Public Methods
    }
}
