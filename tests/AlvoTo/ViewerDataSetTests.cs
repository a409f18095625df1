/*
 * Each test makes a ViewerHost, writes synthetic recordings with SyntheticTrace, loads them
 * through MainForm's non-public LoadFile, and drives ribbon items, tree cells, grid cells and
 * handlers as a user would. The assertions then look at the group's records, chart points, labels,
 * grid rows and the host's collected errors. host.Answer is a callback for the dialogs that open
 * during an action; it returns whether it handled them. The private helpers reach non-public
 * members by reflection, and Process pumps the message loop until processing has produced data or
 * a minute has passed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlvoTo;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using SyvoVik;
using Tests.SignalProcessor;
using Xunit;
using static Tests.AlvoTo.FormControls;

namespace Tests.AlvoTo
{
    /// <summary>
    /// The viewer's data sets as the main window opens and processes them: groups of several
    /// recordings, records just processed, ticked records overlaid, CSV traces, switching records.
    /// </summary>
    [Collection("Windows")]
    public class ViewerDataSetTests
    {
        [Fact]
        public void AGroupOfTwoRecordingsOpensAndIsSavedIntoTheDataDirectoryTheViewerFollows()
        {
            using (var host = new ViewerHost())
            {
                // Two recordings with 5 and 4 dips, so the group holds sample1 and sample2.
                Assert.True(Load(host, Archive(host, "run1", 5, 4)));
                // Sorted because the order of the group's records is not part of the check.
                Assert.Equal(new[] { "sample1", "sample2" }, host.Group.Data.Select(r => r.EventRecord.DeLabel).OrderBy(label => label));

                // Renamed, then saved as an analysis group (.idf2) into the data directory.
                string saved = Path.Combine(host.Folder, "saved.idf2");
                // The rename dialog gets the new label and any other form is confirmed.
                host.Answer = form => form is AnalysisGroupRename ? Rename(form, "Batch 7") : ViewerHost.Confirm(form);
                host.Handle("RenameGroupButtonClick");
                // Queued before the save handler runs, for the file it asks for.
                host.Files.Enqueue(saved);
                host.Handle("SaveGroupButtonClick");
                // Read back from disk, the saved group still holds both records.
                Assert.Equal(2, ViewerHost.ReadGroup(saved).Data.Count);
                Assert.Empty(host.Errors);

                // The data location moved from the ribbon: the viewer follows it.
                string moved = Path.Combine(host.Folder, "moved");
                // && stops early, so forms other than DataOutputSettings are not touched and get
                // false.
                host.Answer = form => form is DataOutputSettings && Set(form, moved);
                ViewerHost.CallOn(host.Main, "ShowDataSettingsDialog");
                Assert.Equal(moved, host.Viewer.DataDirectory);
            }
        }

        [Fact]
        public void ARecordJustProcessedShowsItsHistogramsAndStatistics()
        {
            using (var host = new ViewerHost())
            {
                string archive = Path.Combine(host.Folder, "raw.idfs");
                // Five dip positions, 20000 to 80000, which gives the five blockades expected
                // below.
                host.Recording(archive, "sample1", SyntheticTrace.WithDips(100000, 100, 1.5, 10, 20000, 35000, 50000, 65000, 80000));
                Assert.True(Load(host, archive));
                // Waits until a record has data, so the checks below see processed results.
                Process(host);

                Assert.Equal(5, host.Record.EventRecord.DeData.Count);
                // Size, duration and FWHM histograms, and the mean size rate plot.
                foreach (var (item, chart) in new[] { ("sizeHistogramCheckbox", "_sizeHistogram"), ("baselineHistogramCheckbox", "_durationHistogram"), ("fwhmHistogramCheckbox", "_fwhmHistogram"), ("sizeRatePlotCheckbox", "_meanSizeRatePlot") })
                {
                    Ribbon(host, item);
                    // The chart name is the assertion message, so a failure names the empty chart.
                    Assert.True(host.Points(chart).Any(count => count > 0), chart);
                }
                Assert.Matches(@"Particle Count\s+5", host.Get<RichTextBox>("richTextBox1").Text);
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void TwoTickedRecordsArePlottedAsTwoSeries()
        {
            using (var host = new ViewerHost())
            {
                Load(host, Archive(host, "run1", 5, 4));
                Ribbon(host, "sizeHistogramCheckbox");
                // Before any record is ticked, exactly one value is positive; after both are
                // ticked, two are.
                Assert.Single(host.Points("_sizeHistogram"), count => count > 0);

                foreach (var record in host.Group.Data)
                    host.ClickCell(host.Nodes().SelectMany(node => node.Cells.Cast<Cell>()).First(cell => cell.Tag == record));
                Assert.True(host.Group.Data.All(record => record.EventRecord.DePlot));
                Assert.Equal(2, host.Points("_sizeHistogram").Count(count => count > 0));
            }
        }

        [Fact]
        public void ACsvTraceOpenedRawIsProcessedIntoItsBlockades()
        {
            using (var host = new ViewerHost())
            {
                // The columns as Open Raw takes them, numbers in the current culture.
                string csv = Path.Combine(host.Folder, "trace.csv");
                // The separator follows the current culture: where 7.1106 prints as "7,1106", a
                // comma would split numbers, so ';' is used.
                var separator = Convert.ToString(7.1106).Contains(",") ? ";" : ",";
                var trace = SyntheticTrace.WithDips(100000, 100, 1.5, 10, 20000, 40000, 60000, 80000);
                File.WriteAllLines(csv, new[] { string.Join(separator, "Time", "Signal", "Bias", "DeltaX") }
                    .Concat(trace.Select((signal, i) => string.Join(separator, i * 2e-5, signal, 0.1, 45))));
                Assert.True(Load(host, csv));
                Process(host);

                // The sample ID is the file name without its extension, and the four dips give
                // four blockades.
                Assert.Equal(("trace", 4), (host.Record.EventRecord.DeSampleRecord.SrSampleID, host.Record.EventRecord.DeData.Count));
                // With a constant 0.1 bias, the maximum bias equals it to six decimals.
                Assert.Equal(0.1, host.Record.EventRecord.DeStatistics.BsMaxBias, 6);
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void TheCalibrationFilesUseFileTickTogglesOncePerClick()
        {
            using (var host = new ViewerHost())
            {
                string archive = Path.Combine(host.Folder, "run1.idfs");
                foreach (var sample in new[] { "sample1", "cal1" })
                    host.Recording(archive, sample, SyntheticTrace.WithDips(100000, 100, sample == "cal1" ? 2 : 1.5, 10, 20000, 35000, 50000, 65000, 80000));
                Load(host, host.Process(archive));
                // IsSample picks sample1, so the other record is the calibration file.
                var sampleRecord = host.Group.Data.Single(r => r.IsSample);
                var ticks = new List<(object, object, bool)>();
                host.Answer = form =>
                {
                    // Other forms are left alone and reported as unhandled.
                    if (!(form is CalibrateDialogue))
                        return false;
                    // Loading ticks the sample and the calibration file; each click on the file's
                    // box turns it, and OK is enabled only with the file ticked.
                    var grid = Get<DataGridView>(form, "singlePressureCalGrid");
                    for (int i = 0; i < 2; i++)
                    {
                        ClickGridCell(grid, 0, 0);
                        // Value is the committed cell value, EditedFormattedValue what the check
                        // box shows; both are recorded after each click together with OK's state.
                        ticks.Add((grid[0, 0].Value, grid[0, 0].EditedFormattedValue, Get<Button>(form, "buttonX1").Enabled));
                    }
                    // OK is clicked only if it is enabled, so a failed toggle shows up as an
                    // uncalibrated record.
                    return Get<Button>(form, "buttonX1").Enabled && ViewerHost.Click(form, "OK");
                };
                host.ClickCell(host.Nodes().First(n => n.Tag == sampleRecord).Cells.Cast<Cell>().First(c => c.TagString == "calibrated"));
                // The first click unticks the file and disables OK; the second ticks it again and
                // enables OK.
                Assert.Equal(new[] { ((object)false, (object)false, false), (true, true, true) }, ticks);
                Assert.True(sampleRecord.EventRecord.DeCalibrated);
            }
        }

        [Fact]
        public void SwitchingFromALongRecordToAShorterOneShowsTheShorterOnesBlockades()
        {
            using (var host = new ViewerHost())
            {
                Load(host, Archive(host, "run1", 10, 6));
                // Sorted by blockade count, so records[0] has 10 and records[1] has 6.
                var records = host.Group.Data.OrderByDescending(r => r.EventRecord.DeData.Count).ToList();
                // The last of the ten blockades, with the navigator's >|.
                host.Select(records[0]);
                // Moves the navigator to the last blockade before switching records.
                host.Handle("buttonItem11_Click");
                Assert.Equal("10 of 10", host.Get<LabelItem>("labelItem5").Text);

                host.Select(records[1]);
                // Six rows show that the grid was rebuilt for the shorter record rather than kept
                // at ten.
                Assert.Equal(6, host.Get<DataGridView>("superGridControl1").Rows.Count);
                Assert.Matches(@"Particle Count\s+6", host.Get<RichTextBox>("richTextBox1").Text);
                // Assert.Same checks that the binding source holds the new record's own
                // SampleRecord object.
                Assert.Same(records[1].EventRecord.DeSampleRecord, host.Get<BindingSource>("saveRecordBindingSource").DataSource);
                host.Handle("buttonItem11_Click");
                // On the shorter record the last-blockade button stops at 6.
                Assert.Equal("6 of 6", host.Get<LabelItem>("labelItem5").Text);
                Assert.Empty(host.Errors);
            }
        }

        /// <summary>An archive of two recordings with the given numbers of dips, processed.</summary>
        private static string Archive(ViewerHost host, string name, params int[] dips)
        {
            string archive = Path.Combine(host.Folder, name + ".idfs");
            for (int i = 0; i < dips.Length; i++)
                host.Recording(archive, "sample" + (i + 1), SyntheticTrace.WithDips(100000, 100, 1.5, 10, Enumerable.Range(0, dips[i]).Select(n => 8000 + 9000 * n).ToArray()));
            return host.Process(archive);
        }

        /// <summary>Opens a file as Open Data, Open Raw and the command line open it.</summary>
        private static bool Load(ViewerHost host, string file)
        {
            // The second argument is passed as null.
            return (bool)typeof(MainForm).GetMethod("LoadFile", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(host.Main, new object[] { file, null });
        }

        /// <summary>Clicks an item of the main window's ribbon.</summary>
        private static void Ribbon(ViewerHost host, string item)
        {
            var button = (BaseItem)typeof(MainForm).GetField(item, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host.Main);
            // BaseItem's non-public OnClick is called on the field's item, just as for a click on
            // the ribbon.
            typeof(BaseItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(button, new object[] { EventArgs.Empty });
        }

        /// <summary>The viewer's Process button: the main window processes the waiting recordings.</summary>
        private static void Process(ViewerHost host)
        {
            var item = host.Get<BaseItem>("buttonItem95");
            typeof(BaseItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { EventArgs.Empty });
            // Loops while every record in every group has null DeData; DoEvents lets work queued
            // on the UI thread run. On a 60 s timeout it returns without failing, and the
            // assertions after it catch that.
            for (var end = DateTime.Now.AddSeconds(60); host.Groups.SelectMany(g => g.Data).All(r => r.EventRecord.DeData == null) && DateTime.Now < end;)
                Application.DoEvents();
        }

        /// <summary>A left click on a grid's cell, as the mouse gives it.</summary>
        internal static void ClickGridCell(DataGridView grid, int column, int row)
        {
            // The cell's centre, in grid coordinates, is where the click lands.
            var cell = grid.GetCellDisplayRectangle(column, row, false);
            var click = new MouseEventArgs(MouseButtons.Left, 1, cell.X + cell.Width / 2, cell.Y + cell.Height / 2, 0);
            // Down, up and click in the order a real mouse raises them, so the grid handles it as
            // a user's click.
            foreach (var name in new[] { "OnMouseDown", "OnMouseUp", "OnMouseClick" })
                typeof(DataGridView).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { click });
        }

        private static bool Rename(Form form, string label)
        {
            Type(form, "labelTextBox", label);
            // Returns what ViewerHost.Click gives, which the Answer callback passes on.
            return ViewerHost.Click(form, "OK");
        }

        private static bool Set(Form settings, string directory)
        {
            Type(settings, "directoryTextBox", directory);
            Click(settings, "okButton");
            // Always true, so the Answer callback treats the dialog as handled.
            return true;
        }
    }
}
