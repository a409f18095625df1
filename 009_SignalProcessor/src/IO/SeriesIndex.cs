/*
 * Holds eight on/off flags for plot series. Named properties map to slots 0 to 5, and slots 6 and
 * 7 are reachable only through SeriesArray. SeriesCount counts the set flags. Index(x) returns the
 * slot of the x-th set flag, counting from zero; for example, with slots 1, 3 and 5 set, Index(1)
 * returns 3. When fewer than x+1 flags are set, it returns 8.
 */
namespace SignalProcessor.IO
{
    public class SeriesIndex
    {
        public bool Baseline
        {
            get => SeriesArray[1];
            set => SeriesArray[1] = value;
        }

        public bool DetectionMetric
        {
            get => SeriesArray[5];
            set => SeriesArray[5] = value;
        }

        public bool HiFrequency
        {
            get => SeriesArray[4];
            set => SeriesArray[4] = value;
        }

        public bool[] SeriesArray { get; set; }

        public uint SeriesCount
        {
            get
            {
                uint a = 0;
                foreach (var item in SeriesArray)
                    if (item) a++;
                return a;
            }
        }

        public bool Signal
        {
            get => SeriesArray[3];
            set => SeriesArray[3] = value;
        }

        public bool Trace
        {
            get => SeriesArray[0];
            set => SeriesArray[0] = value;
        }

        public bool UlfBaseline
        {
            get => SeriesArray[2];
            set => SeriesArray[2] = value;
        }

        public SeriesIndex()
        {
            SeriesArray = new bool[8];
            Clear();
        }

        public void Clear()
        {
            for (int a = 0; a < 8; a++) SeriesArray[a] = false;
        }

        public int Index(int x)
        {
            var a = -1;
            int index = 0;
            for (; index < 8; index++)
            {
                if (SeriesArray[index])
                {
                    a++;
                }
                // The counter starts at -1 so that the first set flag counts as zero; when the
                // target is never reached, the loop runs out with index at 8.
                if (a >= x) break;
            }
            return index;
        }
    }
}
