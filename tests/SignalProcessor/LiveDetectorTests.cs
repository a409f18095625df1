using System.Collections.Generic;
using System.Threading;
using ExoidLogger;
using global::SignalProcessor.Processing;
using Xunit;

namespace Tests.SignalProcessor
{
    public class LiveDetectorTests
    {
        [Fact]
        public void LiveFilterFindsTheDipsOfABlock()
        {
            int[] centres = { 30000, 45000, 60000 };
            // Set up as the live signal processor does for a 50 kHz amplifier.
            var filter = new EMA_VDF(50000, 4, -6);
            var blockades = new List<Blockade>();
            filter.OnNewBlockade += blockades.Add;
            filter.AnalyseBlockades(true, true);

            foreach (float sample in SyntheticTrace.WithDips(75000, 100, 2, 10, centres))
            {
                filter.Add(sample);
            }

            Assert.Equal(centres.Length, blockades.Count);
            for (int i = 0; i < centres.Length; i++)
            {
                Assert.Equal(2.0, blockades[i].Magnitude, 0.2);
                // The dip passes six RMS about two widths before its centre.
                Assert.InRange(blockades[i].time, (centres[i] - 30) / 50000.0, centres[i] / 50000.0);
                // Full width at half maximum of a Gaussian of 10 samples: 23.5 samples, 0.47 ms.
                Assert.Equal(0.00047, blockades[i].FWHM, 0.0001);
            }
        }

        [Fact]
        public void AnalysisStartedWhileTheBaselineWarmsUpFindsTheDips()
        {
            int[] centres = { 30000, 45000, 60000 };
            var filter = new EMA_VDF(50000, 4, -6);
            var blockades = new List<Blockade>();
            filter.OnNewBlockade += blockades.Add;
            float[] trace = SyntheticTrace.WithDips(75000, 100, 2, 10, centres);

            // The host starts the analysis once sampling runs, here with the first 2500-sample
            // warm-up buffer not yet full: the re-seeded baseline must stay the trace's own.
            for (int i = 0; i < 1000; i++)
            {
                filter.Add(trace[i]);
            }
            filter.AnalyseBlockades(true, true);
            for (int i = 1000; i < trace.Length; i++)
            {
                filter.Add(trace[i]);
            }

            Assert.Equal(centres.Length, blockades.Count);
        }

        [Fact]
        public void DecimatedSamplingHandsOnOnlyTheThinnedBlock()
        {
            var processor = new global::SignalProcessor.Processing.SignalProcessor(LoggerAppEnum.AlvoTo);
            var lengths = new List<int>();
            processor.NewData += data => { lock (lengths) { lengths.Add(data[0].Length); } };
            // 250 kHz thinned to at most 16 kHz: every sixteenth sample.
            processor.Start(250000, 16000, true);
            processor.ProcessData(new float[4000]);
            SpinWait.SpinUntil(() => { lock (lengths) { return lengths.Count > 0; } }, 5000);
            Thread.Sleep(200);
            processor.Stop();
            lock (lengths)
            {
                Assert.Equal(new[] { 250 }, lengths);
            }
        }
    }
}
