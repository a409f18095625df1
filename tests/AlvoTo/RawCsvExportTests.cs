/*
 * Writes ten synthetic samples to a raw recording with the stream recorder, exports it to CSV with
 * active_file and checks the header and columns, then splits the export in two with count_set and
 * checks that each part holds five consecutive samples. The culture is switched to invariant for
 * the test and restored in finally.
 */
using System.Globalization;
using System.IO;
using System.Linq;
using AlvoTo;
using SyvoVik;
using Xunit;

namespace Tests.AlvoTo
{
    public class RawCsvExportTests
    {
        [Fact]
        public void BackStageExportWritesOneRowPerSampleWholeAndSplit()
        {
            // The numbers are written in the current culture; this one writes them with '.' and ','.
            var culture = CultureInfo.CurrentCulture;
            // With invariant culture a value such as 100.5 is written with '.', which Column
            // parses back, and ',' stays the field separator.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                Directory.CreateDirectory(folder);
                string raw = Path.Combine(folder, "run.irbd");
                var stream = new EnigmaDataStream();
                for (int i = 0; i < 10; i++)
                    stream.Add(new EnigmaDataRecord { EdrSignal = 100 + i, EdrBias = 0.5, EdrDeltaX = 45, EdrTime = i * 2e-5 });
                stream.SetDataToRecordToEnd();
                var recorder = new EnigmaDataStreamRecorder(stream) { SecondGenRawData = true };
                Assert.True(recorder.Start(raw));
                recorder.Write();
                recorder.Stop();

                // As ButtonX3Click sets them up: the CSV beside the recording.
                var export = new active_file { inFile = raw, outFile = Path.Combine(folder, "run.CSV") };
                export.Process();
                // outFile names run.CSV, but the rows are read from run1.CSV.
                string[] whole = File.ReadAllLines(Path.Combine(folder, "run1.CSV"));
                Assert.Equal("Time,Current (nA),Voltage (V),Stretch (mm),Pressure", whole[0]);
                Assert.Equal(Enumerable.Range(100, 10), whole.Skip(1).Select(line => (int)Column(line, 1)));
                // Compared to three decimal places, so float rounding in the export does not fail
                // the check.
                Assert.All(whole.Skip(1), line => Assert.Equal(45, Column(line, 3), 3));

                // Split in two (the first part rewrites run1.CSV): 5 samples each.
                new count_set { activeFile = export, val = 2 }.ProcessRepeated();
                // Two parts of the ten samples: the first five, 100 to 104, and the rest, 105 to
                // 109.
                Assert.Equal(new[] { 100, 101, 102, 103, 104 }, File.ReadAllLines(Path.Combine(folder, "run1.CSV")).Skip(1).Select(line => (int)Column(line, 1)));
                Assert.Equal(new[] { 105, 106, 107, 108, 109 }, File.ReadAllLines(Path.Combine(folder, "run2.CSV")).Skip(1).Select(line => (int)Column(line, 1)));
                // Reached only on success; a failed assertion leaves the folder behind, while
                // finally still restores the culture.
                Directory.Delete(folder, true);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        private static double Column(string line, int index)
        {
            // Splits on every comma with no quoting, which holds because all fields are
            // invariant-culture numbers.
            return double.Parse(line.Split(',')[index], CultureInfo.InvariantCulture);
        }
    }
}
