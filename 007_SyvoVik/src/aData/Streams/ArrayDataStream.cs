/*
 * A stream of fixed-length double arrays held in a ring buffer, paired with a header array of the
 * same length that ArrayDataStreamRecorder writes before any data.
 */
namespace SyvoVik.aData.Streams
{
    public class ArrayDataStream : DataStream<DynamicArrayElement<double>>
    {
        private DynamicArrayElement<string> _headers;

        /// <summary>
        /// Size sets the ring buffer's capacity; elementCount sets ArraySize and the header array's
        /// length.
        /// </summary>
        public ArrayDataStream(int Size, int elementCount)
            : base(Size)
        {
            foreach (DynamicArrayElement<double> item in this)
            {
                item.Size = elementCount;
            }
            _headers = new DynamicArrayElement<string>(elementCount);
            this.ArraySize = elementCount;
        }

        private ArrayDataStream()
        {
        }

        private ArrayDataStream(int size)
        {
        }

        public int ArraySize { get; private set; }

        public DynamicArrayElement<string> Headers
        {
            get
            {
                return _headers;
            }
            set
            {
                _headers = value;
            }
        }
    }
}
