/*
 * Fixed-capacity ring buffer that keeps the most recent items: Push adds at the head and, once
 * full, overwrites the oldest slot at the tail. Indexing, enumeration and LastN count from the
 * newest item (index 0) backwards, while Pop removes from the tail, the oldest end. _head, _tail
 * and Count are kept in step by Increment, which wraps at Capacity.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace SignalProcessor.Streams
{
    [ProtoContract]
    public class CircularBuffer<T> : IEnumerable<T>
    {
        /// <summary>
        /// Backing storage; its length is the capacity and does not change after construction.
        /// </summary>
        private readonly T[] _buffer;

        /// <summary>
        /// Slot of the newest item; -1 before the first push or after Clear, so the first Increment
        /// lands on slot 0.
        /// </summary>
        private int _head;

        /// <summary>
        /// Slot of the oldest item, read by Pop and overwritten by Push when the buffer is full.
        /// </summary>
        private int _tail;

        public int Capacity
        {
            get
            {
                return _buffer.Length;
            }
        }

        public int Count { get; private set; }

        public bool IsEmpty
        {
            get
            {
                return Count < 1;
            }
        }

        public bool IsFull
        {
            get
            {
                return Count == Capacity;
            }
        }

        /// <summary>
        /// Logical index 0 is the newest item and Count - 1 the oldest; the getter rejects indices
        /// outside that range.
        /// </summary>
        public T this[int index]
        {
            get
            {
                if(IsEmpty)
                {
                    throw new System.IndexOutOfRangeException(string.Format("Cannot access index {0}. DataBuffer is empty", index));
                }

                var internalIndex = InternalIndex(index);

                // The check is made on the logical index, not the internal slot.
                if((index >= Count) || (index < 0))
                {
                    throw new IndexOutOfRangeException(string.Format("Cannot access index {0}. DataBuffer size is {1}", index, Count));
                }

                try
                {
                    return _buffer[internalIndex];
                }
                catch
                {
                    return default(T);
                }
            }
            set
            {
                if(IsEmpty)
                {
                    throw new System.IndexOutOfRangeException(string.Format("Cannot access index {0}. DataBuffer is empty", index));
                }
                if(index >= Count)
                {
                    throw new IndexOutOfRangeException(string.Format("Cannot access index {0}. DataBuffer size is {1}", index, Count));
                }

                var internalIndex = InternalIndex(index);

                _buffer[internalIndex] = value;
            }
        }

        public CircularBuffer(int capacity)
        {
            if(capacity < 1)
            {
                throw new System.ArgumentException("Circular buffer cannot have negative or zero capacity.", "capacity");
            }
            _buffer = new T[capacity];
            Count   = 0;
            _tail   = 0;
            // _head starts at -1 because Push increments before writing, so the first item goes to
            // slot 0.
            _head   = -1;
        }

        public IEnumerator<T> GetEnumerator()
        {
            var target = _buffer.Length;

            // Yields Count items, from the newest to the oldest.
            if (!IsFull) target = Count;

            for (int i = 0; i < target; i++)
            {
                yield return this[i];
            }
        }

        public void Clear()
        {
            _head = -1;
            // Only the indices and Count are reset; old items stay in the array until overwritten.
            _tail = Count = 0;
        }

        public IEnumerable<T> LastN(int n)
        {
            if ((n > _buffer.Length) || (n < 0))
            {
                throw new ArgumentOutOfRangeException();
            }

            // Yields the n most recent items from the oldest of them to the newest, ending with
            // index 0; an n above Count makes the indexer throw when that item is reached.
            for (int i = n - 1; i >= 0; i--)
            {
                yield return this[i];
            }
        }

        public T Pop()
        {
            if (IsEmpty)
            {
                throw new InvalidOperationException("Cannot access empty buffer");
            }

            // Reads the oldest item at _tail and then moves _tail forward; the slot itself is not
            // cleared.
            var item = _buffer[_tail];

            Count--;

            Increment(ref _tail);

            return item;
        }

        public void Push(T[] items)
        {
            foreach (var item in items)
            {
                Push(item);
            }
        }

        public void Push(T item)
        {
            if (IsFull)
            {
                // When full, the oldest slot at _tail is replaced and becomes the new head, and
                // _tail moves on to the next-oldest; Count stays at Capacity.
                _buffer[_tail] = item;
                _head = _tail;

                Increment(ref _tail);
            }
            else
            {
                // Not full: advance _head with wrap-around, store there and count the item.
                Increment(ref _head);
                _buffer[_head] = item;
                Count++;
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Decrement(ref int index)
        {
            if(index == 0)
            {
                index = Capacity;
            }
            index--;
        }

        /// <summary>
        /// Advances an index by one, wrapping Capacity - 1 back to 0.
        /// </summary>
        private void Increment(ref int index)
        {
            if( ++index == Capacity)
            {
                index = 0;
            }
        }

        /// <summary>
        /// Walks back from _head, wrapping below slot 0: with capacity 4 and items 1 to 6 pushed,
        /// _head is 1, so index 0 maps to slot 1 (item 6), index 1 to slot 0 (item 5), and index 2
        /// to 1 - (2 - 4) = 3 (item 4).
        /// </summary>
        private int InternalIndex(int index)
        {
            return _head - ( index <= _head ? index : index - Capacity);
        }
    }
}
