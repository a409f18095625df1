/*
 * Builds viewer records in memory from lists of blockade magnitudes. It checks the counts and
 * averages from UpdateStats, that histograms lose no value when binning, that per-pressure counts
 * fill missing pressure steps, and the run time covered by two time filters.
 */
using System.Linq;
using System.Threading.Tasks;
using SyvoVik;
using SyvoVik.aData;
using Xunit;

namespace Tests.SyvoVik
{
    public class StatisticsTests
    {
        /// <summary>
        /// Each magnitude becomes one resistive blockade included in analysis, with size equal to
        /// magnitude, duration 0.1 × (i + 1) and start time i. The record is a sample record whose
        /// statistics span 0 to 10.
        /// </summary>
        internal static BlockadeViewerRecord Record(params double[] magnitudes)
        {
            var data = magnitudes.Select((m, i) => new Blockade
            {
                BlockadeMagnitude = m,
                BlockadeSize = m,
                BlockadeDuration = 0.1 * (i + 1),
                BlockadeFwhmDuration = 0.05,
                BlockadeStartTime = i,
                BlockadeIncludeInAnalysis = true,
                BlockadeIsResistive = true
            }).ToList();
            var eventRecord = new DetectedEventRecord
            {
                DeData = data,
                DeSampleRecord = new SaveRecord { SrType = SaveRecordType.Sample },
                DeStatistics = new BlockadeStats { BsStartTime = 0, BsEndTime = 10 }
            };
            return new BlockadeViewerRecord { EventRecord = eventRecord };
        }

        [Fact]
        public void UpdateStatsCountsAndAveragesTheIncludedBlockades()
        {
            var record = Record(1, 2, 3, 4, 10);
            // Excluding the 10 means it must stay out of the count, the mean and the maximum.
            record.EventRecord.DeData[4].BlockadeIncludeInAnalysis = false;

            record.UpdateStats(false, false, false);

            BlockadeStats stats = record.EventRecord.DeStatistics;
            Assert.Equal(4, stats.BsBlockadeCount);
            // Mean (1 + 2 + 3 + 4) / 4 = 2.5 and maximum 4. A maximum of 10 would mean the
            // excluded blockade leaked in.
            Assert.Equal(2.5, stats.BsBlockadeSizeMean, 6);
            Assert.Equal(4, stats.BsBlockadeSizeMaximum, 6);
        }

        [Fact]
        public void HistogramsBinEveryValue()
        {
            // Mostly tied values: the interquartile range, and so the automatic bin size, is 0.
            var tied = new Histogram();
            // A fixed bin size, with the lower edge moved down by precision limiting.
            var limited = new Histogram { AutoBinSize = false, BinSize = 0.5, LimitPrecision = true, Precision = 0.5 };
            // Runs both histograms through the same add, calculate and sum check.
            foreach (var (histogram, values) in new[] { (tied, new[] { 1.0, 2, 2, 2, 2, 2, 3 }), (limited, new[] { 3.4, 4, 4.5, 5.6, 5.8 }) })
            {
                foreach (var value in values)
                    histogram.Add(value);
                histogram.Calculate();
                // Indexes 0 to BinCount inclusive are summed, and the total must equal the number
                // of values added, so no value falls outside the bins.
                Assert.Equal(values.Length, Enumerable.Range(0, histogram.BinCount + 1).Sum(i => histogram[i]));
            }
        }

        [Fact]
        public void CountsPerPressureFillTheGapsBetweenFractionalPressures()
        {
            var record = Record(1, 2, 3);
            // Pressures 0.1, 0.2 and 0.4 leave one 0.1 step missing at 0.3.
            foreach (var (blockade, pressure) in record.EventRecord.DeData.Zip(new[] { 0.1, 0.2, 0.4 }, (b, p) => (b, p)))
                blockade.BlockadeAppliedPressure = pressure;

            // Running on a task with a timed Wait turns an endless gap-filling loop into a failure
            // instead of a hung test run.
            var response = Task.Run(() => record.Analyser.CategoryResponse("BlockadeAppliedPressure", DetectedEventRecordAnalyser.ResponseType.Count));

            Assert.True(response.Wait(5000), "the gap filling did not end");
            // Four categories: 0.1, 0.2, 0.4 and the filled 0.3.
            Assert.Equal(4, response.Result.Count);
        }

        [Fact]
        public void TwoSeparateTimeFiltersAddUpToTheRunTime()
        {
            // Two windows, 0 to 10 and 50 to 60, that do not overlap.
            var filters = new[] { (0.0, 10.0), (50.0, 60.0) }.Select(w => new BlockadeFilter
            {
                BfTime = new LimitTest { LtGreaterThan = w.Item1, LtLessThan = w.Item2 }
            }).ToList();

            // Each window is 10 long inside the run from 0 to 100, so the total is 20.
            Assert.Equal(20, BlockadeFilter.GetRunTime(filters, true, false, 0, 100), 6);
        }
    }
}
