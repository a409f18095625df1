/*
 * Aggregates a record's blockades by property name through reflection. Mean averages one numeric
 * property; the two CategoryResponse overloads group blockades by distinct x value, either
 * counting them or summing or averaging a y property, then sort by x and insert zero-valued points
 * so neighbouring x values are never further apart than the smallest gap found. Counts can then be
 * made cumulative or proportional.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace SyvoVik
{
    /// <summary>
    /// Analyses a detected event record
    /// </summary>
    public class DetectedEventRecordAnalyser
    {
        private readonly DetectedEventRecord _eventRecord;
        public DetectedEventRecordAnalyser(DetectedEventRecord detectedEventRecord)
        {
            _eventRecord = detectedEventRecord;
        }

        /// <summary>
        /// For numeric properties, gives the mean value
        /// </summary>
        /// <param name="variable"></param>
        /// <returns></returns>
        public double Mean(string variable)
        {
            // The cast unboxes, so the property must be of type double; an empty DeData gives 0/0,
            // which is NaN.
            return _eventRecord.DeData.Select(record => new{record,prop=record.GetType().GetProperty(variable)}).Select(b=>(double)b.prop.GetValue(b.record,null)).Sum()/_eventRecord.DeData.Count;
        }

        /// <summary>
        /// Counts the records in each category of x, filling gaps with empty categories,
        /// and optionally makes the counts cumulative or proportional
        /// </summary>
        /// <param name="x"></param>
        /// <param name="responseType"></param>
        /// <returns></returns>
        public List<aData.DataPair> CategoryResponse(string x, ResponseType responseType)
        {
            // Returns null for no data, or when the first blockade's x property is not a number.
            if (_eventRecord.DeData.Count < 1) return null;

            //this method is for selecting points that fall between categories of x
            if (!_eventRecord.DeData[0].GetType().GetProperty(x).GetValue(_eventRecord.DeData[0],null).IsNumber())
            {
                return null;
            }

            // Each pair holds one distinct x value and its count.
            var categories = new List<aData.DataPair>();
            foreach (var detail in _eventRecord.DeData)
            {
                //get the x value
                var xValue = Convert.ToDouble(detail.GetType().GetProperty(x).GetValue(detail, null));

                int index;
                // Matching uses exact equality, so values that differ only by rounding become
                // separate categories.
                if ((index = ListContains(categories, xValue)) >= 0)
                {
                    categories[index].Y = categories[index].Y + 1;
                }
                else
                {
                    categories.Add(new aData.DataPair(xValue, 1));
                }
            }

            categories.Sort((p1, p2) => p1.X.CompareTo(p2.X));
            // Smallest gap between neighbouring sorted x values, used as the step for padding.
            double min = double.MaxValue;

            // With a single category the loop does nothing, min stays at double.MaxValue and no
            // padding is added.
            var count1 = categories.Count - 1;
            for (int i = 0; i < count1; i++)
            {
                if (categories[i + 1].X - categories[i].X < min)
                    min = categories[i+1].X - categories[i].X;
            }
            //now insert synthetic categories
            var sort = true;
            // Repeats until no gap exceeds min. Example: x values 1, 2, 5 give min 1; the first
            // pass adds 3, the second adds 4, the third adds nothing, leaving 1, 2, 3, 4, 5.
            while (sort)
            {
                sort = false;
                count1 = categories.Count - 1;
                for (int i = 0; i < count1; i++)
                {
                    if (categories[i].X + min < categories[i+1].X)
                    {
                        // Synthetic categories get a count of 0.
                        categories.Add(new aData.DataPair(categories[i].X+min,0));
                        sort = true;
                    }
                }
                if (sort)
                {
                    categories.Sort((p1, p2) => p1.X.CompareTo(p2.X));
                }
            }

            switch (responseType)
            {
                // Running total in x order, e.g. counts 2, 0, 3 become 2, 2, 5.
                case ResponseType.CumulativeCount:
                    var carry = 0;
                    foreach (var pair in categories)
                    {
                        pair.Y = pair.Y + carry;
                        carry = (int) pair.Y;
                    }
                    break;
                // Divides by the total blockade count, so the unpadded counts add up to 1; other
                // response types leave raw counts.
                case ResponseType.Proportion:
                    foreach (var pair in categories)
                    {
                        pair.Y = pair.Y / _eventRecord.DeData.Count;
                    }
                    break;
            }

            return categories;
        }

        /// <summary>
        /// Index of the first pair whose X equals val exactly, or -1.
        /// </summary>
        private int ListContains(IList<aData.DataPair> categories, double val)
        {
            for (int i = 0; i < categories.Count(); i++)
            {
                if (categories[i].X == val)
                    return i;
            }
            return -1;
        }

          /// <summary>
          /// Sums the y property for each distinct x, optionally averages it, then sorts and pads
          /// like the counting overload, with padded points getting y 0.
          /// </summary>
          public List<aData.DataPair> CategoryResponse(string x,string y, ResponseType responseType)
        {
            if (_eventRecord.DeData.Count < 1) return null;

            //this method is for selecting points that fall between categories of x
            if (!_eventRecord.DeData[0].GetType().GetProperty(y).GetValue(_eventRecord.DeData[0],null).IsNumber())
            {
                return null;
            }

            var points = new List<aData.DataPair>();
            var counts=new List<int>();

            foreach (var detail in _eventRecord.DeData)
            {
                //get the x value
                var xValue = Convert.ToDouble(detail.GetType().GetProperty(x).GetValue(detail, null));
                var yValue = Convert.ToDouble(detail.GetType().GetProperty(y).GetValue(detail, null));

                // NaN y values are skipped entirely, so an x whose y values are all NaN gets no
                // point.
                if (double.IsNaN(yValue)) continue;

                int index;
                if ((index = ListContains(points, xValue)) >= 0)
                {
                    points[index].Y = points[index].Y + yValue;
                    // counts runs parallel to points by index, which is why averaging must happen
                    // before sorting points.
                    counts[index] = counts[index] + 1;
                }
                else
                {
                    points.Add(new aData.DataPair(xValue, yValue));
                    counts.Add(1);
                }
            }

            // Example: x 1 with y values 2 and 4 sums to 6 and averages to 3; other response types
            // keep the sum.
            if (responseType == ResponseType.Average)//collect the mean
            {
                for (int i = 0; i < points.Count; i++)
                {
                    points[i].Y = points[i].Y / counts[i];
                }
            }

            points.Sort((p1, p2) => p1.X.CompareTo(p2.X));

            double min = double.MaxValue;

            var count1 = points.Count - 1;
            for (int i = 0; i < count1; i++)
            {
                if (points[i + 1].X - points[i].X < min)
                    min = points[i+1].X - points[i].X;
            }
            //now insert synthetic categories
            var sort = true;
            while (sort)
            {
                sort = false;
                count1 = points.Count - 1;
                for (int i = 0; i < count1; i++)
                {
                    if (points[i].X + min < points[i+1].X)
                    {
                        points.Add(new aData.DataPair(points[i].X+min,0));
                        sort = true;
                    }
                }
                if (sort)
                {
                    points.Sort((p1, p2) => p1.X.CompareTo(p2.X));
                }
            }

            return points;
        }


        /// <summary>
        /// Only Count, CumulativeCount, Proportion and Average change results in this class; Rate
        /// is handled like Count.
        /// </summary>
        public enum ResponseType
        {
            Count,
            CumulativeCount,
            Proportion,
            Average,
            Rate
        }
    }
}
