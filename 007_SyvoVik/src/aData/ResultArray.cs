/*
 * Holds a binned distribution as x/y pairs and derives highest-density intervals from it. Row 0 of
 * the 2×size array keeps each bin's x and row 1 its y. Writes through the indexer also track the
 * largest and smallest y seen and mark the cached total stale. Hpd picks a y threshold whose bins
 * hold the requested share of the total, then turns each run of consecutive bins at or above it
 * into an interval. HpdString formats those intervals as text.
 */
using System.Collections.Generic;

namespace SyvoVik.aData
{
    public class ResultArray
    {
        private double _binOffset;
        private double[,] _data;
        private double _sum;
        private double _maxVal = double.NegativeInfinity;
        private double _minVal = double.PositiveInfinity;

        /// <summary>
        /// binSize is the full bin width, but only half of it is kept, as the offset used to widen
        /// printed bounds. If allocation throws, for example for a negative size, a single column
        /// is used and the offset stays zero.
        /// </summary>
        public ResultArray(int size, double binSize)
        {
            try
            {
                _data = new double[2, size];
                _binOffset = binSize / 2;
            }
            catch
            {
                _data = new double[2, 1];
            }
        }

        public double BinOffset
        {
            get
            {
                return _binOffset;
            }
        }

        public int Count
        {
            get
            {
                return _data.GetLength(1);
            }
        }

        /// <summary>
        /// Min and Max read the x of the first and last columns, whereas MinVal and MaxVal are the
        /// extreme y values written through the indexer. Those extremes are never moved back when a
        /// column is overwritten.
        /// </summary>
        public double Max { get { return _data[0, Count - 1]; } }
        public double MaxVal { get { return _maxVal; } }
        public double Min { get { return _data[0, 0]; } }
        public double MinVal { get { return _minVal; } }

        /// <summary>
        /// The total is recomputed only when the cache is NaN. Since _sum starts at zero, Sum reads
        /// 0 until the first write through the indexer.
        /// </summary>
        public double Sum
        {
            get
            {
                if (double.IsNaN(_sum))
                {
                    SetSum();
                }
                return _sum;
            }
        }

        

        public DataPair this[int i]
        {
            get
            {
                return new DataPair(_data[0, i], _data[1, i]);
            }
            set
            {
                _data[0, i] = value.X;
                _data[1, i] = value.Y;
                if (value.Y < _minVal)
                {
                    _minVal = value.Y;
                }
                if (value.Y > _maxVal)
                {
                    _maxVal = value.Y;
                }
                _sum = double.NaN;
            }
        }

        public IEnumerator<DataPair> GetEnumerator()
        {
            if (_data != null)
            {
                for (int i = 0; i < Count; i++)
                {
                    yield return new DataPair(_data[0, i], _data[1, i]);
                }
            }
        }

        /// <summary>
        /// A ci above 1 is treated as 1. If the total is not positive, the returned collection is
        /// empty.
        /// </summary>
        public HPD Hpd(double ci)
        {
            if (ci > 1)
            {
                ci = 1;
            }
            HPD hpd = new HPD();
            double max;
            double min;

            //Gets the Upper and Lower probability values
            if (Sum > 0)
            {

                max = MaxVal;
                min = MinVal;
                // U is the share held by bins at the peak y, and L is the share held by bins at or
                // above the smallest written y. A threshold is searched for only when ci lies
                // between them; otherwise only peak-height bins are kept.
                double U = LevelSum(max) / Sum;
                double L = LevelSum(min) / Sum;
                double L0;//contains the array value to go in positioning the HDP
                //calculate correct array value
                if (!(ci < U || ci > L))
                {
                    var sL = 1.0;
                    var cT = 0.0;
                    //while true repeat section
                    while (true)
                    {
                        // This bisects on the threshold: a share above ci raises the lower bound,
                        // and a share below it lowers the upper bound. It stops when the share
                        // equals ci, when two steps give the same share at or above ci, or when
                        // the midpoint can no longer move (then it falls back to min). For y =
                        // 1,3,4,2 (total 10) and ci = 0.7, the first midpoint 2.5 already gives
                        // 7/10 and is kept.
                        L0 = (max + min) / 2;
                        if (L0 <= min || L0 >= max)
                        {
                            L0 = min;
                            break;
                        }
                        cT = LevelSum(L0) / Sum;
                        if (sL == cT && cT >= ci)
                        {
                            break;
                        }
                        else
                        {
                            sL = cT;
                            if (sL == ci)
                            {
                                break;
                            }
                            else
                            {
                                if (sL > ci)
                                {
                                    min = L0;
                                }
                                else
                                {
                                    max = L0;
                                }
                            }
                        }
                    }
                }
                else
                {
                    L0 = max;
                }


                // Each run of bins with y at or above L0 becomes one interval. Its Start is the x
                // of the run's first bin, its End is the x of the first bin below the threshold,
                // and its Sum is the run's share of the total. In the example above, bins 1 and 2
                // form one interval with Sum 0.7 that ends at the x of bin 3, and a run still open
                // at the last bin ends one full bin width past it.
                bool inside = false;
                double start = 0;
                double tsum = 0;
                for (int j = 0; j < Count; j++)
                {
                    if (_data[1, j] >= L0 && inside == false)
                    {
                        inside = true;
                        start = _data[0, j];
                        tsum = _data[1, j];
                        continue;
                    }
                    if (_data[1, j] >= L0 && inside != false)
                    {
                        tsum += _data[1, j];
                        continue;
                    }
                    if (_data[1, j] < L0)
                    {
                        if (inside)
                        {
                            inside = false;
                            Interval j1 = new Interval();
                            j1.Start = start;
                            j1.Sum = tsum / Sum;
                            j1.End = _data[0, j];
                            hpd.Add(j1);
                        }
                        continue;
                    }
                }
                if (inside)
                {
                    var j1 = new Interval();
                    j1.Start = start;
                    j1.Sum = tsum / Sum;
                    j1.End = _data[0, Count - 1] + BinOffset * 2;
                    hpd.Add(j1);
                }
            }
            return hpd;
        }

        public string HpdString(double ci, bool decoration, bool bp)
        {
            HPD hpd = Hpd(ci);
            string str = "";
            // With decoration and bp, the stored bounds are printed as they are. With decoration
            // only, each bound is subtracted from 1950 and marked AD when the result is zero or
            // more and BC otherwise, with intervals in reverse order and end printed before start.
            // Without decoration, each interval is widened by half a bin on both sides.
            if (decoration)
            {
                if (bp)
                {
                    foreach (var i in hpd)
                    {
                        str += string.Format("[cal BP {0:0}: cal BP {1:0}] {2:0.000} \r\n", i.Start, i.End, i.Sum);
                    }
                }
                else
                {
                    for (var i = hpd.Count - 1; i >= 0; i--)
                    {
                        var cLimCalBp = hpd[i];
                        // Start 2000 and End 1900 give start -50 and end 50, printed as
                        // "[50AD:-50BC]" followed by the share.
                        var start = 1950 - cLimCalBp.Start;
                        var end = 1950 - cLimCalBp.End;
                        var estr = end >= 0 ? "AD" : "BC";
                        var sstr = start >= 0 ? "AD" : "BC";
                        str += string.Format("[{0:0}{1}:{2:0}{3}] {4:0.000} \r\n", end, estr, start, sstr, cLimCalBp.Sum);
                    }
                }
            }
            else
            {
                foreach (var i in hpd)
                {
                    str += string.Format("[{0:0}:{1:0}] {2:0.000} \r\n", i.Start - _binOffset, i.End + _binOffset, i.Sum);
                }
            }
            return str;
        }

        /// <summary>
        /// Adds every y at or above level across all columns, including columns never written,
        /// which hold 0.
        /// </summary>
        private double LevelSum(double level)
        {
            double sum = 0;
            for (int i = 0; i < Count; i++)
            {
                if (_data[1, i] >= level)
                {
                    sum += _data[1, i];
                }
            }
            return sum;
        }

        private void SetSum()
        {
            _sum = 0;
            for (int i = 0; i < Count; i++)
            {
                _sum += _data[1, i];
            }
        }
    }
}
