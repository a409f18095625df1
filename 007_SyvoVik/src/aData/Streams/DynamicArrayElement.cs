namespace SyvoVik.aData.Streams
{
    /// <summary>
    /// One row of a stream: a resizable array of values. Setting Size keeps the values that fit.
    /// </summary>
    public class DynamicArrayElement<T>
    {
        private T[] _values;

        public DynamicArrayElement()
            : this(0)
        {
        }

        public DynamicArrayElement(int size)
        {
            _values = new T[size];
        }

        public int Size
        {
            get
            {
                return _values.Length;
            }
            set
            {
                System.Array.Resize(ref _values, value);
            }
        }

        public T this[int i]
        {
            get
            {
                return _values[i];
            }
            set
            {
                _values[i] = value;
            }
        }
    }
}
