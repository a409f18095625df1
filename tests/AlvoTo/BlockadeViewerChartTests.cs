using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlvoTo;
using DevComponents.AdvTree;
using DevComponents.Editors;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using SyvoVik;
using Tests.SignalProcessor;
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

                // With both data sets ticked, the density plot shows the current one.
                foreach (var record in host.Group.Data)
                    host.ClickCell(host.Nodes().SelectMany(node => node.Cells.Cast<Cell>()).First(cell => cell.Tag == record));
                host.Call("ShowDurationvsSizeDensityPlot");
                Assert.Same(host.Record, Chart(host, "_durationVsizeDensityPlot").Series[0].Tag);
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

        [Fact]
        public void VcaxAndCsvRecordingsShowInTheFullAndZoomTracesWithDefaultSettings()
        {
            float[] trace = SyntheticTrace.WithDips(100000, 100, 2, 10, 30000, 60000);
            // The recording's lowest and highest current, to the CSV's digits.
            double lowest = trace.Min() - 1e-3, highest = trace.Max() + 1e-3;
            using (var host = new ViewerHost())
            {
                // The program's default analysis settings, Include trace off.
                host.Viewer.AnalysisSettingsForm.AnalysisModel = null;
                // A .vcax recording, and a CSV trace as Open Raw takes it, which goes into an
                // archive named after it.
                string vcax = Path.Combine(host.Folder, "run.idfs"), csv = Path.Combine(host.Folder, "trace.csv");
                host.Recording(vcax, "sample1", trace);
                var separator = Convert.ToString(7.1106).Contains(",") ? ";" : ",";
                File.WriteAllLines(csv, new[] { string.Join(separator, "Time", "Signal", "Bias", "DeltaX") }
                    .Concat(trace.Select((signal, i) => string.Join(separator, i * 2e-5, signal, 0.1, 45))));
                var records = new[] { vcax, csv }.Select(file =>
                {
                    host.Process(file);
                    host.Open(Path.ChangeExtension(file, ".idfs"));
                    host.Call("ShowFullTracePlot");
                    host.Call("ShowZoomTracePlot");
                    InRange(host, lowest, highest, "_fullTracePlot", "_zoomTracePlot");
                    return host.Record;
                }).ToList();

                // Moved into a new group saved as another archive, which takes no summary along,
                // each full trace is summarised again from its recording.
                string moved = Path.Combine(host.Folder, "moved.idf2");
                host.Answer = form => form is GroupEditor ? BlockadeViewerTests.NewGroup(form, "Moved", records.Select(r => r.EventRecord.DeSampleName).ToArray()) : ViewerHost.Confirm(form);
                host.Handle("CreateNewGroupButtonClick");
                host.Select(records[1]);
                host.Files.Enqueue(moved);
                host.Handle("SaveGroupButtonClick");
                foreach (var record in records)
                {
                    Assert.Equal(moved, record.ArchiveFile);
                    host.Select(record);
                    host.Call("ShowFullTracePlot");
                    InRange(host, lowest, highest, "_fullTracePlot");
                    // Nor does a baseline or threshold, which the recording lacks, stretch its axis.
                    Assert.All(Chart(host, "_fullTracePlot").Series.SelectMany(series => series.Values.Cast<double>()).Where(current => !double.IsNaN(current)),
                        current => Assert.InRange(current, lowest, highest));
                }
                Assert.Empty(host.Errors);
            }
        }

        /// <summary>Each chart's trace shows the 2 s recording, between its lowest and highest current.</summary>
        private static void InRange(ViewerHost host, double lowest, double highest, params string[] charts)
        {
            foreach (var series in charts.Select(chart => Chart(host, chart).Series[2]))
            {
                Assert.NotEmpty(series.Values);
                Assert.All(series.XValues, time => Assert.InRange(time, 0, 2));
                Assert.All(series.Values, current => Assert.InRange(current, lowest, highest));
            }
        }

        [Fact]
        public void EachChartPrintsThroughItsPrintManager()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                // Each chart's own Print Preview... (menu), or the chart menu's for the chart chosen.
                var previews = new (string Show, string Preview)[]
                {
                    ("ShowSizeHistogram", "buttonItem36_Click"), ("ShowDurationHistogram", "buttonItem43_Click"),
                    ("ShowFwhmHistogram", "buttonItem50_Click"), ("ShowDurationvsSizePlot", "buttonItem23_Click"),
                    ("ShowFWHMvsSizePlot", "buttonItem30_Click"), ("ShowDurationVFwhmPlot", "buttonItem65_Click"),
                    ("ShowParticleRatePlot", "ButtonItem71Click"), ("ShowMeanSizeRatePlot", "buttonItem78_Click"),
                    ("ShowMeanDurationRatePlot", "ButtonItem85Click"), ("ShowBlockadeTracePlot", "buttonItem56_Click"),
                    ("ShowChargeHistogram", "SetCurrentChartToChargeHistogram"), ("ShowChargevSizePlot", "SetCurrentChartToChargevSizePlot"),
                    ("ShowCumulativeChargePlot", "SetCurrentChartToCumulativeChargePlot"), ("ShowDurationvsSizeDensityPlot", "SetCurrentChartToDurationvSizeDensityPlot"),
                    ("ShowFullTracePlot", "SetCurrentChartToFullTracePlot"), ("ShowZoomTracePlot", "SetCurrentChartToZoomTracePlot"),
                    ("ShowRMSTracePlot", "SetCurrentChartToRMSTracePlot")
                };
                // The preview's pages are printed to a bitmap, as a printer would get them.
                var pages = new List<Bitmap>();
                host.Answer = form =>
                {
                    if (form is PrintPreviewDialog preview)
                        pages.Add(ViewerHost.PrintToBitmap(preview.Document));
                    return false;
                };
                foreach (var (show, preview) in previews)
                {
                    host.Call(show);
                    if (preview.StartsWith("SetCurrentChart"))
                    {
                        host.Call(preview);
                        host.Handle("buttonItem112_Click");
                    }
                    else
                        host.Handle(preview);
                }
                Assert.Equal(previews.Length, pages.Count);
                // Each page shows its chart: dark axes, labels and data on the white page.
                Assert.All(pages, page => Assert.InRange(DarkPixels(page), 300, page.Width * page.Height / 8));
                Assert.Empty(host.Errors);

                // Quick Print (the Size Histogram's) and Print (the chart menu's, for the RMS trace)
                // each print the chart to the printer.
                Assert.Single(ViewerHost.Printed("Population %", 1, () => host.Handle("buttonItem34_Click")));
                Assert.Single(ViewerHost.Printed("Current (nA)", 1, () => host.Handle("buttonItem111_Click")));
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void GraphSettingsStyleTheChartsFontsLegendsRangesColoursAndMarkers()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                host.Call("ShowDurationvsSizePlot");
                host.Call("ShowSizeHistogram");
                host.Call("SetCurrentChartToSizeHistogram");

                // X title font...: 14 points chosen in the font dialog.
                host.Answer = form => form.Text == "Font" && ChooseFontSize(form, "14") && ViewerHost.Click(form, "OK");
                host.Handle("buttonX5_Click");
                Assert.Equal(14, Axis(host, "_sizeHistogram", StandardAxis.PrimaryX).Title.TextStyle.FontStyle.EmSize.Value, 1);

                // A legend on top, then none.
                host.Get<CheckBox>("legendVisibleCheckBox").Checked = true;
                host.Get<CheckBox>("legendPositionTopCheckBox").Checked = true;
                Assert.Equal(DockStyle.Top, host.Get<NChartControl>("_sizeHistogram").Legends[0].Dock);
                host.Get<CheckBox>("legendVisibleCheckBox").Checked = false;
                Assert.DoesNotContain(host.Get<NChartControl>("_sizeHistogram").Panels.OfType<NLegend>(), legend => legend.Visible);

                // A fixed X range, shown on Redraw.
                host.Get<CheckBox>("sizeHistogramAutoRangeCheckBox").Checked = false;
                host.Get<DoubleInput>("sizeHistogramXaxisMinInput").Value = 1;
                host.Get<DoubleInput>("sizeHistogramXaxisMaxInput").Value = 2;
                host.Handle("UpdateGraphics");
                var range = Chart(host, "_sizeHistogram").Axis(StandardAxis.PrimaryX).Scale.RulerRange;
                Assert.Equal((1.0, 2.0), (range.Begin, range.End));

                // The data set's colour and its point shape in the scatter plot.
                host.Get<DevComponents.DotNetBar.ColorPickerButton>("datasetColorButton").SelectedColor = Color.DarkGreen;
                Assert.Equal(Color.DarkGreen.ToArgb(), Color.FromArgb(255, Chart(host, "_sizeHistogram").Series[0].BorderStyle.Color).ToArgb());
                host.Get<ComboBox>("chartPointShapeCombo2").SelectedIndex = 2;
                Assert.Equal(2, host.Record.DataStyle.PointShape);
                Assert.Equal(host.Record.DataStyle.PointShape, (int)((NPointSeries)Chart(host, "_durationVsizePlot").Series[0]).PointShape);
                Assert.True(host.Group.ContainsModifiedData);
                Assert.Empty(host.Errors);
            }
        }

        /// <summary>Picks the size in the font dialog's list of sizes.</summary>
        private static bool ChooseFontSize(Form form, string size)
        {
            var sizes = ViewerHost.All(form).OfType<ListBox>().First(list => list.Items.Cast<object>().Any(item => item.ToString() == size));
            sizes.SelectedIndex = sizes.Items.Cast<object>().Select(item => item.ToString()).ToList().IndexOf(size);
            return true;
        }

        private static int DarkPixels(Bitmap page)
        {
            int dark = 0;
            for (int x = 0; x < page.Width; x += 2)
                for (int y = 0; y < page.Height; y += 2)
                    if (page.GetPixel(x, y).GetBrightness() < 0.5)
                        dark++;
            return dark;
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
