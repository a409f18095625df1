using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using AlvoTo;
using DevComponents.Editors;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using SyvoVik;
using Xunit;

namespace Tests.AlvoTo
{
    /// <summary>
    /// The viewer's charts: histograms, scatter, rate and trace plots, their printing and styling.
    /// </summary>
    [Collection("Windows")]
    public class BlockadeViewerChartTests
    {
        [Fact]
        public void HistogramsBinTheBlockadesWithTheBinSizeYAxisModeAndScaleSet()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                // The main window shows the Duration (baseline), FWHM and Size Histograms and
                // makes the last the chart the settings edit.
                host.Call("ShowDurationHistogram");
                host.Call("ShowFwhmHistogram");
                host.Call("ShowSizeHistogram");
                host.Viewer.SetCurrentChartToSizeHistogram();
                var histograms = new[] { "_sizeHistogram", "_durationHistogram", "_fwhmHistogram" };

                // Each bin is drawn as a flat top over its width, so the bins add up to half the
                // outline's values: the five blockades, or 100 percent.
                host.Handle("frequencyModeCheckBox_Click");
                Assert.All(histograms, chart => Assert.Equal(5, BinTotal(host, chart), 6));
                host.Handle("populationModeCheckBox_Click");
                Assert.All(histograms, chart => Assert.Equal(100, BinTotal(host, chart), 6));
                Assert.Equal("Population %", Axis(host, "_sizeHistogram", StandardAxis.PrimaryY).Title.Text);

                // Without automatic bins, a bin of 1000 pA holds all the 1.5 nA blockades.
                Assert.True(Chart(host, "_sizeHistogram").Series[0].Values.Max() < 100);
                host.Get<CheckBox>("sizeHistogramAutoBinCheckBox").Checked = false;
                host.Get<DoubleInput>("sizeBinSizeDoubleInput").Value = 1000;
                Assert.Equal(100, Chart(host, "_sizeHistogram").Series[0].Values.Max());

                // Logarithmic Y axis.
                host.Get<CheckBox>("histogramLogCheckBox").Checked = true;
                Assert.All(histograms, chart => Assert.IsType<NLogarithmicScaleConfigurator>(Axis(host, chart, StandardAxis.PrimaryY)));
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void ScatterPlotsPairTheValuesOfEachBlockade()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                // As the main window shows them; the density plot from the Charts menu.
                host.Call("ShowDurationvsSizePlot");
                host.Call("ShowFWHMvsSizePlot");
                host.Call("ShowDurationVFwhmPlot");
                host.Call("ShowChargevSizePlot");
                host.Call("ShowChargevDurationPlot");
                host.Call("ShowDurationvsSizeDensityPlot");

                // Uncalibrated, size is the blockade magnitude; charge is the zeta potential.
                var blockades = host.Record.EventRecord.DeData;
                Assert.Equal(blockades.Select(b => (b.BlockadeMagnitude, b.BlockadeDuration)), Pairs(host, "_durationVsizePlot"));
                Assert.Equal(blockades.Select(b => (b.BlockadeMagnitude, b.BlockadeFwhmDuration)), Pairs(host, "_fwhmVsizePlot"));
                Assert.Equal(blockades.Select(b => (b.BlockadeDuration, b.BlockadeFwhmDuration)), Pairs(host, "_durationVFwhmPlot"));
                Assert.Equal(blockades.Select(b => (b.BlockadeMagnitude, b.BlockadeZetaPotential)), Pairs(host, "_chargevSizePlot"));
                Assert.Equal(blockades.Select(b => (b.BlockadeZetaPotential, b.BlockadeDuration)), Pairs(host, "_durationvChargePlot"));
                var density = (NGridSurfaceSeries)Chart(host, "_durationVsizeDensityPlot").Series[0];
                Assert.Equal((20, 20), (density.Data.GridSizeX, density.Data.GridSizeZ));
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void RatePlotsFollowTheBlockadesThroughTheRun()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                host.Call("ShowParticleRatePlot");
                host.Call("ShowMeanSizeRatePlot");
                host.Call("ShowMeanDurationRatePlot");
                host.Call("ShowChargeRatePlot");
                host.Call("ShowChargeDurationPlot");
                host.Call("ShowCumulativeChargePlot");

                // The particle count against each particle's arrival time.
                var blockades = host.Record.EventRecord.DeData;
                Assert.Equal(blockades.Select((b, i) => (b.BlockadeStartTime, (double)i)), Pairs(host, "_particleRatePlot"));
                // Means over the default 30 particles: one point for the five.
                Assert.Equal(blockades.Average(b => b.BlockadeMagnitude), Chart(host, "_meanSizeRatePlot").Series[0].Values.Single(), 6);
                Assert.Equal(blockades.Average(b => b.BlockadeDuration), Chart(host, "_meanDurationRatePlot").Series[0].Values.Single(), 6);
                Assert.All(new[] { "_chargeRatePlot", "_chargeDurationPlot", "_cumulativeChargePlot" }, chart => Assert.Single(Chart(host, chart).Series[0].Values));

                // Dynamics: the mean size over every two particles.
                host.Get<IntegerInput>("integerInput1").Value = 2;
                Assert.Equal((blockades[0].BlockadeMagnitude + blockades[1].BlockadeMagnitude) / 2, Chart(host, "_meanSizeRatePlot").Series[0].Values[0], 6);
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void TraceViewsShowTheRecordingAroundTheBlockadesBrowsed()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                host.Get<CheckBox>("displayTraceCheckBox").Checked = true;
                host.Get<CheckBox>("centerZoomOnBlockadeCheckBox").Checked = true;
                host.Call("ShowFullTracePlot");
                host.Call("ShowZoomTracePlot");
                host.Call("ShowRMSTracePlot");
                host.Call("ShowBlockadeTracePlot");
                var blockades = host.Record.EventRecord.DeData;

                // The full trace is the archive's trace summary: the whole 2 s at 100 nA, down to
                // the deepest blockade.
                var full = Chart(host, "_fullTracePlot").Series[2];
                Assert.Equal(2, full.XValues.Max(), 2);
                Assert.Equal(100 - blockades.Max(b => b.BlockadeMagnitude), full.Values.Min(), 1);
                // The zoom reads the recording itself: 20 ms, sample by sample.
                var zoom = Chart(host, "_zoomTracePlot").Series[2];
                Assert.Equal(1000, zoom.Values.Count);
                Assert.Equal(0.02, zoom.XValues.Max(), 6);
                Assert.Equal(3, Chart(host, "_rmsTracePlot").Series.Count);
                // The blockade trace shows the current blockade.
                var trace = Chart(host, "_blockadeTracePlot").Series[1];
                Assert.InRange(blockades[0].BlockadeTimeOfMaximum, trace.XValues.Min(), trace.XValues.Max());
                Assert.Equal(100 - blockades[0].BlockadeMagnitude, trace.Values.Min(), 1);

                // Browsing to the last blockade centres the zoom on it.
                host.Handle("buttonItem11_Click");
                Assert.Equal("5 of 5", host.Get<DevComponents.DotNetBar.LabelItem>("labelItem5").Text);
                Assert.Equal(blockades[4].BlockadeTimeOfMaximum, (zoom.XValues.Min() + zoom.XValues.Max()) / 2, 3);
                Assert.Equal(100 - blockades[4].BlockadeMagnitude, zoom.Values.Min(), 1);
                Assert.Empty(host.Errors);
            }
        }

        private static IEnumerable<(double, double)> Pairs(ViewerHost host, string chart)
        {
            var series = Chart(host, chart).Series[0];
            return series.XValues.Zip(series.Values, (x, y) => (x, y));
        }

        private static NChart Chart(ViewerHost host, string chart) => host.Get<NChartControl>(chart).Charts[0];

        private static NScaleConfigurator Axis(ViewerHost host, string chart, StandardAxis axis) => Chart(host, chart).Axis(axis).ScaleConfigurator;

        private static double BinTotal(ViewerHost host, string chart) => Chart(host, chart).Series.Sum(s => s.Values.Sum()) / 2;
    }
}
