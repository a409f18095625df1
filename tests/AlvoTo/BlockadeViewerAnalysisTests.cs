/*
 * Drives the blockade viewer through a ViewerHost, which opens a processed archive, calls the
 * viewer's private handlers by name through Handle and Call, and answers each dialog with the
 * Answer callback. Each test then checks the opened record's blockades, fractions, calibration
 * flags and chart series, and ends by asserting that host.Errors is empty. SetLimits,
 * EditCalibrationSet and AddLongerThan are written as Answer callbacks that fill in a dialog, and
 * the bool each returns is passed back to the host. Tolerance lets sequences of doubles be
 * compared within a margin.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlvoTo;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.Controls;
using DevComponents.DotNetBar.SuperGrid;
using SyvoVik;
using Xunit;
using static Tests.AlvoTo.FormControls;

namespace Tests.AlvoTo
{
    /// <summary>
    /// The viewer's analysis jobs: sample details, filters, calibration, fractions and charge.
    /// </summary>
    [Collection("Windows")]
    public class BlockadeViewerAnalysisTests
    {
        [Fact]
        public void BlockadesAreBrowsedAndSampleDetailsEditedWithAnAuditEntry()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                var position = host.Get<BindingSource>("blockadeDataStreamBindingSource");
                var counter = host.Get<DevComponents.DotNetBar.LabelItem>("labelItem5");

                // >, >|, <, |< move through the current data set's blockades.
                host.Handle("buttonItem10_Click");
                // The counter is one-based and the binding position is zero-based, so "2 of 5"
                // matches DeData[1].
                Assert.Equal(("2 of 5", host.Record.EventRecord.DeData[1]), (counter.Text, position.Current));
                host.Handle("buttonItem11_Click");
                // >| jumps to the fifth of the five blockades, < then steps back one to "4 of 5",
                // and |< returns to the first.
                Assert.Equal("5 of 5", counter.Text);
                host.Handle("buttonItem9_Click");
                Assert.Equal("4 of 5", counter.Text);
                host.Handle("buttonItem8_Click");
                Assert.Equal(("1 of 5", host.Record.EventRecord.DeData[0]), (counter.Text, position.Current));

                // The sample details show the data set's; a new label is kept when the box is left.
                var label = host.Get<TextBoxX>("sampleDetailsSampleIDTextBox");
                Assert.Equal("sample1", label.Text);
                label.Text = "sample 1 (diluted)";
                // The new label only reaches the record once the Leave handler runs. The dilution
                // on the next line needs no handler call, because setting the input's Value is
                // enough.
                host.Handle("SampleDetailsSampleIDTextBoxLeave");
                host.Get<DevComponents.Editors.DoubleInput>("sampleDilutionInput").Value = 10;
                SaveRecord details = host.Record.EventRecord.DeSampleRecord;
                Assert.Equal(("sample 1 (diluted)", 10.0), (details.SrSampleID, details.SrDilution));
                // The edit marks both the data set and its group as modified.
                Assert.True(host.Record.EventRecord.DeModified && host.Group.ContainsModifiedData);
                // The audit row quotes the old and new labels and notes that the change is still
                // unsaved.
                Assert.Contains(host.Audit.ReadEvents().Rows.Cast<DataRow>(), row => (string)row["Description"]
                    == "Sample Label details updated from \"sample1\" to \"sample 1 (diluted)\", changes not saved yet");
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void FiltersTakeBlockadesOutOfTheAnalysisAndMakeFractions()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                // Later assertions filter this same list, so the expected sets come from the
                // blockades' own durations and magnitudes.
                var blockades = host.Record.EventRecord.DeData;

                // Filter... (the main window's) with durations over 1.05 ms, then the Filter
                // button applies it.
                host.Answer = form => form is BlockadeFilterForm filters && AddLongerThan(filters, "1.05");
                host.Viewer.LaunchFilterDialog();
                // Launching the dialog adds the filter to the record. The Filter button on the
                // next line is what changes which blockades are included.
                Assert.Single(host.Record.EventRecord.DeFilters);
                host.Handle("buttonItem7_Click_2");
                // Assert.Equal on sequences compares order as well, so the included blockades must
                // keep their order in DeData.
                Assert.Equal(blockades.Where(b => b.BlockadeDuration > 1.05), Included(host));

                // Invert Filter keeps the others instead.
                host.Handle("buttonItem13_Click");
                Assert.Equal(blockades.Where(b => b.BlockadeDuration <= 1.05), Included(host));
                // The second invert restores the duration filter, so the grid filter below is
                // combined with "longer than 1.05" and not with its inverse.
                host.Handle("buttonItem13_Click");

                // A filter typed into the grid's Magnitude column header.
                var grid = host.Get<SuperGridControl>("superGridControl1");
                var column = grid.PrimaryGrid.Columns["BlockadeMagnitude"];
                // The header edit passes "<1.56" as the filter text, and FilterEndEdit then
                // commits it.
                host.Call("superGridControl1_FilterEditValueChanged", grid, new GridFilterEditValueChangedEventArgs(grid.PrimaryGrid, column, grid.PrimaryGrid.Filter, null, "<1.56", "<1.56", ""));
                host.Call("superGridControl1_FilterEndEdit", grid, new GridFilterEndEditEventArgs(grid.PrimaryGrid, column, grid.PrimaryGrid.Filter));
                // Both conditions now apply: only blockades longer than 1.05 ms and below 1.56 in
                // magnitude stay included.
                Assert.Equal(blockades.Where(b => b.BlockadeDuration > 1.05 && b.BlockadeMagnitude < 1.56), Included(host));

                // Fraction from Filter makes a fraction of the blockades the filter keeps.
                host.Answer = form =>
                {
                    Type(form, "labelTextBox", "small");
                    return ViewerHost.Click(form, "OK");
                };
                host.Handle("evFractionButton_Click");
                BlockadeFraction fraction = host.Record.Fractions.Single();
                Assert.Equal("small", fraction.Label);
                // Included is evaluated here, after the fraction is made, so the fraction's count
                // must equal the number of blockades the combined filters keep.
                Assert.Equal(Included(host).Count(), fraction.Stats.BsBlockadeCount);
                // The new fraction also appears as a tree node tagged with the fraction object
                // itself.
                Assert.Contains(host.Nodes(), node => node.Tag == fraction);
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void SamplesAreCalibratedAgainstTheGroupsCalibrationFiles()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                // The calibration record is the group's only data set that is not a sample.
                BlockadeViewerRecord sample = host.Record, calibration = host.Group.Data.Single(r => !r.IsSample);
                // The magnitudes are sorted so that index 2 is the median when there are five
                // values.
                var calibrationMagnitudes = calibration.EventRecord.DeData.Select(b => b.BlockadeMagnitude).OrderBy(m => m).ToList();
                // Size goes with the cube root of the blocked current: the 200 nm calibration
                // particles size the sample's.
                double[] Sizes(double reference) => sample.EventRecord.DeData.Select(b => 200 * Math.Pow(b.BlockadeMagnitude / reference, 1 / 3.0)).ToArray();
                // Sizes gives the expected result: a blockade equal to the reference magnitude
                // sizes to 200 nm, and one eight times larger sizes to 400 nm.
                double[] Calibrated() => sample.EventRecord.DeData.Select(b => b.BlockadeSize).ToArray();

                // Calibration Files > Edit Calibration Group...: a set of the sample and the
                // calibration file, made by dragging them into a new group.
                host.Answer = form => form is CalibrationGroupEditor editor && EditCalibrationSet(editor);
                host.Handle("calibrationGroupEditButton_Click");
                CalibrationSet set = host.Group.CalibrationSets.Single();
                // The editor's set holds exactly one sample ID and one calibration ID, matching
                // the two records.
                Assert.Equal((sample.EventRecord.DeID, calibration.EventRecord.DeID), (set.SampleIds.Single(), set.CalibrationIds.Single()));

                // Calibrate (Mean), (Median) and (Factor).
                host.Handle("calibrateMeanButton_Click");
                Assert.True(sample.EventRecord.DeCalibrated);
                // Mean calibration uses the average calibration magnitude as the reference,
                // checked to within 0.01 nm.
                Assert.Equal(Sizes(calibrationMagnitudes.Average()), Calibrated(), new Tolerance(0.01));
                host.Handle("calibrateMedianButton_Click");
                // Median calibration uses the middle sorted magnitude instead.
                Assert.Equal(Sizes(calibrationMagnitudes[2]), Calibrated(), new Tolerance(0.01));
                host.Handle("buttonItem98_Click");
                // For the Factor calibration the test checks only the calibrated flag, not the
                // sizes.
                Assert.True(sample.EventRecord.DeCalibrated);

                // The sample's calibrated box in the tree: a click takes the calibration off, the
                // next opens the calibration dialogue, whose OK calibrates the sample again.
                Cell calibrated() => host.Nodes().First(n => n.Tag == sample).Cells.Cast<Cell>().First(c => c.TagString == "calibrated");
                // The cell is looked up again on every call rather than kept, since it is clicked
                // twice.
                host.ClickCell(calibrated());
                Assert.False(sample.EventRecord.DeCalibrated);
                host.Answer = form => form is CalibrateDialogue && ViewerHost.Click(form, "OK");
                host.ClickCell(calibrated());
                // The last entry in host.Shown names the dialog that was opened.
                Assert.Contains("CalibrateDialogue: ", host.Shown.Last());
                Assert.True(sample.EventRecord.DeCalibrated);
                // After recalibrating through the dialog, sizes are only checked to within 1 nm.
                Assert.Equal(Sizes(calibrationMagnitudes.Average()), Calibrated(), new Tolerance(1));

                // Plotted (the data set's box in the tree) and calibrated, the sample makes the
                // stitched size histogram: its share of each size as a concentration.
                host.ClickCell(host.Nodes().First(n => n.Tag == sample).Cells[0]);
                Assert.True(sample.EventRecord.DePlot);
                // The histogram needs the sample both plotted and calibrated, which the preceding
                // steps ensure.
                host.Call("ShowStitchedSizeHistogram");
                var stitched = ViewerHost.All(host.Viewer).OfType<Nevron.Chart.WinForm.NChartControl>()
                    .Select(chart => chart.Charts[0].Series[0]).Single(series => series.Name == "Combined Histogram Data");
                // The tallest combined bin must lie between a fifth of the sample's raw
                // concentration and the whole of it.
                Assert.InRange(stitched.Values.Max(), sample.EventRecord.DeRawConcentration / 5, sample.EventRecord.DeRawConcentration);

                // A left click on its Y axis opens the axis editor on the Y axis's saved style.
                host.Call("ShowDurationvsSizePlot");
                var control = ViewerHost.All(host.Viewer).OfType<Nevron.Chart.WinForm.NChartControl>().Single(chart => chart.Charts[0].Series.Cast<Nevron.Chart.NSeries>().Any(series => series.Name == "Combined Histogram Data"));
                // The chart is drawn off-screen once, before its non-public PlotArea is read to
                // position the click.
                using (var bitmap = new System.Drawing.Bitmap(control.Width, control.Height))
                    control.DrawToBitmap(bitmap, control.ClientRectangle);
                var plot = (System.Drawing.RectangleF)typeof(Nevron.Chart.NChart).GetProperty("PlotArea", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control.Charts[0]);
                object edited = null;
                // The answer stores the axis editor's private _style and returns whether it was
                // null.
                host.Answer = form => (edited = typeof(global::AlvoTo.Editors.XAxisEditor).GetField("_style", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form)) == null;
                // A left button press 4 pixels left of the plot area and halfway down falls on the
                // Y axis.
                ViewerHost.CallOn(control, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, (int)plot.Left - 4, (int)(plot.Top + plot.Height / 2), 0));
                var style = (ChartStyle)typeof(BlockadeViewer).GetProperty("DurationVSizeStyle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(host.Viewer);
                // The editor must hold the very style object saved for the duration-versus-size Y
                // axis, not a copy.
                Assert.Same(style.YAxis, edited);
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void ConcentrationAndCalibrationFractionsCountTheBlockadesInTheirLimits()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                BlockadeViewerRecord sample = host.Record;
                host.Answer = form => form is CalibrationGroupEditor editor && EditCalibrationSet(editor);
                host.Handle("calibrationGroupEditButton_Click");
                host.Handle("calibrateMeanButton_Click");
                // Within uses strict bounds, so a blockade exactly at a limit is not counted.
                int Within(double low, double high, Func<Blockade, double> value) => sample.EventRecord.DeData.Count(b => value(b) > low && value(b) < high);

                // Data Set > Concentration Fraction...: the sample's particles of 182 to 190 nm.
                host.Answer = form => SetLimits(form, 182, 190);
                host.Handle("buttonItem96_Click");
                BlockadeFraction concentration = sample.Fractions.Single();
                Assert.Equal(BlockadeFractionType.ConcentrationSizeFraction, concentration.FractionType);
                // The fraction counts calibrated sizes strictly between 182 and 190 nm.
                Assert.Equal(Within(182, 190, b => b.BlockadeSize), concentration.Stats.BsBlockadeCount);

                // Fraction > Edit Fraction... (the fraction's menu in the tree) narrows it.
                host.ClickCell(host.Nodes().First(n => n.Tag == concentration).Cells[0], MouseButtons.Right);
                host.Answer = form => SetLimits(form, 183, 190);
                host.Handle("editFractionButton_Click");
                // After the edit, the sample still has a single fraction, so it is read again for
                // its new label and count.
                concentration = sample.Fractions.Single();
                Assert.Equal("Concentration Fraction[183,190]", concentration.Label);
                Assert.Equal(Within(183, 190, b => b.BlockadeSize), concentration.Stats.BsBlockadeCount);

                // Data Set > Calibration Fraction...: calibration particles spiked into the sample,
                // known by their blocked current, size and concentration.
                host.Answer = form => SetLimits(form, 1.5, 1.56);
                host.Handle("buttonItem97_Click_2");
                BlockadeFraction spike = sample.Fractions.Single(f => f.FractionType == BlockadeFractionType.CalibrationSpike);
                // The dialog's lower and upper limits become the fraction filter's magnitude
                // bounds.
                Assert.Equal((1.5, 1.56), (spike.FractionFilter.BfMagnitude.LtGreaterThan, spike.FractionFilter.BfMagnitude.LtLessThan));
                // The 200 nm and 1e9 per mL come from SetLimits' SizeFractionDialog branch.
                Assert.Equal((200.0, 1e9), (spike.CalibrationMode, spike.CalibrationConcentration));

                // Fraction > Delete Fraction.
                host.ClickCell(host.Nodes().First(n => n.Tag == spike).Cells[0], MouseButtons.Right);
                host.Answer = ViewerHost.Confirm;
                host.Handle("deleteFractionButton_Click");
                // Deleting the spike leaves only the edited concentration fraction and marks the
                // group as modified.
                Assert.Equal(new[] { concentration }, sample.Fractions);
                Assert.True(host.Group.ContainsModifiedData);
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void ChargeCalibrationGivesTheSampleParticlesTheirZetaPotential()
        {
            using (var host = new ViewerHost())
            {
                // Particles cross at rate = 0.02·pressure + 0.1·(zeta + 11) per ms (at 100 mV, in
                // a -11 mV pore): calibration particles of -25 mV at two pressures, the sample's of
                // -30 mV.
                double Rate(double pressure, double zeta) => 0.02 * pressure + 0.1 * (zeta + 11);
                // There are five transits placed across the 100000-sample traces.
                int[] centres = { 20000, 35000, 50000, 65000, 80000 };
                string archive = System.IO.Path.Combine(host.Folder, "charge" + global::SignalProcessor.FileProcessor.ArchiveExtension);
                // Rate(100, -25) = 2 − 1.4 = 0.6, and Rate(150, -25) = 3 − 1.4 = 1.6. The last
                // argument repeats the pressure passed to Rate.
                host.Recording(archive, "cal1", Tests.SignalProcessor.SyntheticTrace.WithTransits(100000, 100, 10, Rate(100, -25), centres), 100);
                host.Recording(archive, "cal2", Tests.SignalProcessor.SyntheticTrace.WithTransits(100000, 100, 10, Rate(150, -25), centres), 150);
                // Rate(125, -30) = 2.5 − 1.9 = 0.6. This is the same rate as cal1, despite the
                // different pressure and zeta.
                host.Recording(archive, "sample1", Tests.SignalProcessor.SyntheticTrace.WithTransits(100000, 100, 10, Rate(125, -30), centres), 125);
                host.Open(host.Process(archive));
                BlockadeViewerRecord sample = host.Record;

                // Calibration Files > Charge Calibration.
                host.Handle("calibrateGroupForChargeButton_Click");
                // Precision 0 compares each zeta potential to −30 after rounding to whole
                // millivolts.
                Assert.All(sample.EventRecord.DeData, blockade => Assert.Equal(-30, blockade.BlockadeZetaPotential, 0));

                // The charge histogram counts them, the charge plots show each.
                host.Handle("frequencyModeCheckBox_Click");
                host.Call("ShowChargeHistogram");
                host.Call("ShowChargevSizePlot");
                // Each bin contributes its value twice to the series, so halving the sum gives the
                // five blockades.
                Assert.Equal(5, host.Get<Nevron.Chart.WinForm.NChartControl>("_chargeHistogram").Charts[0].Series[0].Values.Sum() / 2);
                // The charge-versus-size plot lists the zeta potentials in the same order as the
                // blockades.
                Assert.Equal(sample.EventRecord.DeData.Select(b => b.BlockadeZetaPotential), host.Get<Nevron.Chart.WinForm.NChartControl>("_chargevSizePlot").Charts[0].Series[0].Values);
                Assert.Empty(host.Errors);
            }
        }

        /// <summary>Enters the lower and upper limits in a fraction dialog and presses OK.</summary>
        private static bool SetLimits(Form form, double lower, double upper)
        {
            Get<DevComponents.Editors.DoubleInput>(form, "lowerLimitInput").Value = lower;
            Get<DevComponents.Editors.DoubleInput>(form, "upperLimitInput").Value = upper;
            // Only the size fraction dialog has size and concentration inputs, so they are filled
            // only for that dialog.
            if (form is SizeFractionDialog)
            {
                // The calibration particles: 200 nm at 1e9 per mL.
                Get<DevComponents.Editors.DoubleInput>(form, "sizeInput").Value = 200;
                Get<DevComponents.Editors.DoubleInput>(form, "concentrationInput").Value = 1e9;
            }
            Click(form, "okButton");
            return true;
        }

        /// <summary>Adds a calibration set and drops every data set of the group into it.</summary>
        private static bool EditCalibrationSet(CalibrationGroupEditor editor)
        {
            // A new calibration group is added before any data set is dropped into it.
            ViewerHost.CallOn(editor, "addGroupButton_Click", editor, EventArgs.Empty);
            // Both trees are private fields, so they are read by reflection.
            var tree = (DevComponents.AdvTree.AdvTree)editor.GetType().GetField("mainTree", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(editor);
            var dataSets = (DevComponents.AdvTree.AdvTree)editor.GetType().GetField("samplesTree", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(editor);
            // The data sets sit one level below the branches. They are copied into a list before
            // any drop is made.
            foreach (var node in dataSets.Nodes.Cast<Node>().SelectMany(branch => branch.Nodes.Cast<Node>()).ToList())
                ViewerHost.CallOn(editor, "mainTree_AfterNodeDrop", tree, new DevComponents.AdvTree.TreeDragDropEventArgs(node, node.Parent, tree.Nodes[0], -1));
            ViewerHost.CallOn(editor, "okButton_Click", editor, EventArgs.Empty);
            return true;
        }

        /// <summary>Enters a lower duration limit in the filter form and adds it.</summary>
        private static bool AddLongerThan(BlockadeFilterForm form, string duration)
        {
            Get<ComboBoxEx>(form, "comboBoxEx2").SelectedIndex = 0;
            Type(form, "duration1TextBox", duration);
            Click(form, "buttonX1");
            // This callback returns false, unlike SetLimits and EditCalibrationSet, which return
            // true.
            return false;
        }

        private static IEnumerable<Blockade> Included(ViewerHost host)
        {
            // Where is deferred, so each enumeration reads the blockades' current include flags.
            return host.Record.EventRecord.DeData.Where(b => b.BlockadeIncludeInAnalysis);
        }

        private sealed class Tolerance : IEqualityComparer<double>
        {
            private readonly double _within;
            public Tolerance(double within) { _within = within; }
            public bool Equals(double x, double y) => Math.Abs(x - y) <= _within;
            /// <summary>
            /// Every value hashes to 0, so only Equals decides a match; tolerance equality could
            /// not be kept consistent with differing hashes.
            /// </summary>
            public int GetHashCode(double value) => 0;
        }
    }
}
