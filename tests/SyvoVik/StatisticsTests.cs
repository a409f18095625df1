using System.Linq;
using SyvoVik;
using Xunit;

namespace Tests.SyvoVik
{
    public class StatisticsTests
    {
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
            record.EventRecord.DeData[4].BlockadeIncludeInAnalysis = false;

            record.UpdateStats(false, false, false);

            BlockadeStats stats = record.EventRecord.DeStatistics;
            Assert.Equal(4, stats.BsBlockadeCount);
            Assert.Equal(2.5, stats.BsBlockadeSizeMean, 6);
            Assert.Equal(4, stats.BsBlockadeSizeMaximum, 6);
        }
    }
}
