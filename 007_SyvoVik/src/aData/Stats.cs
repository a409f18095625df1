using System;

namespace SyvoVik.aData
{
    public class Stats
    {
        /// <summary>
        /// Least-squares slope over rows where both x (column 0) and y (column 1) are not NaN;
        /// all-NaN input gives NaN, and identical x values give a zero denominator.
        /// </summary>
        public static double Slope(double[,] data)
        {
            double sumXY = 0, sumX = 0, sumY = 0, sumXX = 0;
            var n = data.GetLength(0);
            var nn = 0;
            for (int i = 0; i < n; i++)
            {
                if (!double.IsNaN(data[i, 0]) && !double.IsNaN(data[i, 1]))
                {
                    sumX += data[i, 0];
                    sumY += data[i, 1];
                    sumXY += data[i, 0] * data[i, 1];
                    sumXX += data[i, 0] * data[i, 0];
                    nn++;
                }
            }
            double slope;
            if (nn > 0)
            {
                slope = (nn * sumXY - sumX * sumY) / (nn * sumXX - sumX * sumX);
            } else
            {
                slope = double.NaN;
            }
            return slope;
        }

        /// <summary>
        /// Same fit as Slope, also returning the intercept; both are NaN when no row is usable.
        /// </summary>
        public static void Slope(double[,] data, out double intercept, out double slope)
        {
            double sumXY = 0, sumX = 0, sumY = 0, sumXX = 0;
            var n = data.GetLength(0);
            var nn = 0;
            for (int i = 0; i < n; i++)
            {
                if (!double.IsNaN(data[i, 0]) && !double.IsNaN(data[i, 1]))
                {
                    sumX += data[i, 0];
                    sumY += data[i, 1];
                    sumXY += data[i, 0] * data[i, 1];
                    sumXX += data[i, 0] * data[i, 0];
                    nn++;
                }
            }
            if (nn > 0)
            {
                slope = (nn * sumXY - sumX * sumY) / (nn * sumXX - sumX * sumX);
            }
            else
            {
                slope = double.NaN;
            }
            if (nn > 0)
            {
                intercept = (sumY - sumX * slope) / nn;
            }
            else
            {
                intercept = double.NaN;
            }
        }

        /// <summary>
        /// Returns the mean, median and standard deviation of a range of numbers
        /// </summary>
        /// <param name="data">range of numbers</param>
        /// <param name="mean">The average</param>
        /// <param name="median">The median is the numeric value separating the higher half of a sample,
        /// a population, or a probability distribution, from the lower half.</param>
        /// <param name="stdev">Standard deviation is a quantity expressing by how much 
        /// the members of a group differ from the mean value for the group.</param>
        public static void Moments(double[] data, out double mean, out double median, out double stdev)
        {
            // At least four values are required.
            if (data.Length < 4)
            {
                throw new Exception("not enough data");
            }
            // Sorts the caller's array in place.
            Array.Sort(data);

            //index array at its mid point
            var mid = data.Length / 2;
            // For an even length this takes the upper of the two middle values, not their average;
            // for example a length of 4 uses index 2.
            median = data[mid];

            var sum = 0.0;
            foreach (var d in data)
            {
                sum += d;
            }
            mean = sum / data.Length;

            var sumSq = 0.0;
            foreach (var d in data)
            {
                sumSq += (d - mean) * (d - mean);
            }
            // Divides by n, so this is the population standard deviation, not the sample one.
            sumSq /= data.Length;
            stdev = Math.Sqrt(sumSq);
        }
    }
}
