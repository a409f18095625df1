using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlvoTo;
using SignalProcessor.IO;
using SyvoVik;
using Xunit;

namespace Tests.AlvoTo
{
    /// <summary>
    /// What the viewer hands out: exported files and images, reports and Part 11 signatures.
    /// </summary>
    [Collection("Windows")]
    public class BlockadeViewerOutputTests
    {
        [Fact]
        public void ChartsBlockadesRawDataStatisticsAndImagesAreExported()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                var blockades = host.Record.EventRecord.DeData;
                string File(string name) => Path.Combine(host.Folder, name);
                string[] Lines(string name) => System.IO.File.ReadAllLines(File(name));
                host.Call("ShowSizeHistogram");
                host.Call("SetCurrentChartToSizeHistogram");

                // Size Histogram > Export Data (CSV)...: a row per bin, adding up to 100 percent.
                host.Files.Enqueue(File("size.csv"));
                host.Handle("buttonItem35_Click");
                Assert.Equal("Blockade Magnitude (nA),Population %,Label", Lines("size.csv")[1]);
                Assert.Equal(100, Lines("size.csv").Skip(2).Where(row => row.Contains(",")).Sum(row => double.Parse(row.Split(',')[1])), 3);

                // Recording > Export Blockades (CSV) beside the archive, Export Duration Data...
                host.Handle("buttonItem16_Click");
                Assert.Equal(blockades.Select(b => b.BlockadeMagnitude.ToString("0.00000")), Lines("blockades.csv").Skip(1).Select(row => row.Split(',')[7]));
                host.Files.Enqueue(File("durations.csv"));
                host.Handle("exportDurationDataButton_Click");
                Assert.StartsWith("StartTime,Magnitude,Duration at 5%", Lines("durations.csv")[0]);
                Assert.Equal(blockades.Count + 1, Lines("durations.csv").Length);

                // Data Set > Export Raw Data...: the recording as CSV, or as the recording itself.
                host.Files.Enqueue(File("raw.csv"));
                host.Handle("exportRawDataButton_Click");
                Assert.Equal(100001, Lines("raw.csv").Length);
                host.Files.Enqueue(File("raw.vcax"));
                host.Handle("exportRawDataButton_Click");
                using (var raw = new DataReader(File("raw.vcax")))
                    Assert.Equal(100000, raw.Data.Length);

                // Recording > Save Run Statistics..., the statistics the summary shows.
                host.Files.Enqueue(File("statistics.txt"));
                host.Handle("buttonItem89_Click");
                Assert.Contains(Lines("statistics.txt"), line => line.StartsWith("Particle Count") && line.EndsWith("5"));

                // Size Histogram > Save Image..., and the chart menu's Copy.
                host.Files.Enqueue(File("size.image"));
                host.Handle("buttonItem25_Click");
                using (var image = Image.FromFile(File("size.image")))
                    Assert.True(image.Width > 100 && image.Height > 100);
                Clipboard.Clear();
                host.Handle("buttonItem110_Click");
                Assert.True(Clipboard.ContainsImage());
                Assert.Empty(host.Errors);
            }
        }
    }
}
