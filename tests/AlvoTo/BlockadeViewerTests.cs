using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlvoTo;
using Archive;
using DevComponents.AdvTree;
using ProtoBuf;
using SignalProcessor;
using SyvoVik;
using Xunit;
using static Tests.AlvoTo.FormControls;

namespace Tests.AlvoTo
{
    /// <summary>
    /// The viewer's data jobs: loading, processing, saving, groups and deleting raw data.
    /// </summary>
    [Collection("Windows")]
    public class BlockadeViewerTests
    {
        [Fact]
        public void ProcessedArchiveAndOlderDatasetsLoadIntoTheTreeGridAndSummary()
        {
            using (var host = new ViewerHost())
            {
                Assert.True(host.Open(host.ProcessedArchive("run1", "sample1", "cal1")).Success);

                // The group's sample and calibration files under their branches; the first
                // sample is the current record, its blockades in the grid, its figures in the summary.
                Assert.Equal(new[] { "default", "run1" }, host.Groups.Select(g => g.Label));
                Assert.Equal(new[] { "sample1", "cal1" }, host.Nodes().Where(n => n.Tag is BlockadeViewerRecord)
                    .Select(n => ((BlockadeViewerRecord)n.Tag).EventRecord.DeLabel));
                Assert.Equal("sample1", host.Record.EventRecord.DeLabel);
                Assert.Equal(5, host.Get<DataGridView>("superGridControl1").Rows.Count);
                Assert.True(host.Get<Control>("bar6").Visible);
                Assert.Matches(@"Particle Count\s+5", host.Get<RichTextBox>("richTextBox1").Text);
                Assert.Contains("ResultsLoaded True", host.Raised);

                // The older datasets, a group file (.igfx2) and a data set file (.ibfx2), are
                // converted into archives as the main window converts them, then opened.
                AnalysisGroup old = ViewerHost.ReadGroup(host.ProcessedArchive("run2", "sample2", "cal2"));
                string igfx2 = Path.Combine(host.Folder, "old.igfx2"), ibfx2 = Path.Combine(host.Folder, "set.ibfx2");
                using (var file = File.Create(igfx2))
                    Serializer.Serialize(file, old);
                using (var file = File.Create(ibfx2))
                    Serializer.Serialize(file, old.Data.Single(r => r.IsSample));
                Assert.True(host.Open(IdfsFormatConverter.CreateIdfsFromIgfx2(igfx2)).Success);
                Assert.Equal(new[] { "sample2", "cal2" }, host.Group.Data.Select(r => r.EventRecord.DeLabel));
                // A single data set joins the default group.
                Assert.True(host.Open(IdfsFormatConverter.CreateIdfsFromIbfx2(ibfx2)).Success);
                Assert.Equal("sample2", host.Groups[0].Data.Single().EventRecord.DeLabel);
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void GroupAndDataSetAreReprocessedWithTheAnalysisSettings()
        {
            using (var host = new ViewerHost())
            {
                string archive = host.ProcessedArchive("run1", "sample1", "cal1");
                host.Open(archive);

                // Dips deeper than 1.7 nA are no longer blockades: the calibration's 2 nA dips go.
                host.Viewer.AnalysisSettingsForm.AnalysisModel.MaximumResistiveMagnitude = 1.7;
                host.Handle("buttonItem7_Click_1");
                Assert.Equal(new[] { 5, 0 }, Counts(host.Group));
                Assert.True(host.Group.ContainsModifiedData);
                Assert.Equal(Counts(host.Group), Counts(ViewerHost.ReadGroup(archive)));

                // The calibration data set alone, reprocessed with the settings back.
                host.Viewer.AnalysisSettingsForm.AnalysisModel.MaximumResistiveMagnitude = 50;
                host.Select(host.Group.Data.Single(r => !r.IsSample));
                host.Handle("buttonItem13_Click_1");
                Assert.Equal(new[] { 5, 5 }, Counts(host.Group));
                Assert.Equal("cal1", host.Record.EventRecord.DeLabel);
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void GroupIsSavedArchivedAndCopiedWithAndWithoutItsRawData()
        {
            using (var host = new ViewerHost())
            {
                string archive = host.ProcessedArchive("run1", "sample1", "cal1");
                host.Open(archive);
                host.Answer = form => form is AnalysisGroupRename ? Rename(form, "Batch 7") : ViewerHost.Confirm(form);

                // Group > Rename..., then Save: the archive's group takes the new label.
                host.Handle("RenameGroupButtonClick");
                host.Handle("SaveGroupButtonClick");
                Assert.Equal("Batch 7", ViewerHost.ReadGroup(archive).Label);
                Assert.False(host.Group.ContainsModifiedData);

                // Save All saves every modified group.
                host.Handle("RenameGroupButtonClick");
                host.Answer = form => ViewerHost.Click(form, "Cancel");
                host.Viewer.SaveAllGroups();
                Assert.Equal("Batch 7", ViewerHost.ReadGroup(archive).Label);

                // Export... copies the archive; Archive moves the group into a new one; both keep
                // the raw recordings.
                string copy = Path.Combine(host.Folder, "copy.idf2"), moved = Path.Combine(host.Folder, "moved.idf2");
                host.Files.Enqueue(copy);
                host.Handle("ExportButtonClick");
                host.Files.Enqueue(moved);
                host.Handle("ArchiveGroupButtonClick");
                Assert.Equal(moved, host.Group.FileName);
                foreach (var file in new[] { copy, moved })
                {
                    Assert.Equal(2, ViewerHost.ReadGroup(file).Data.Count);
                    Assert.True(IDFS.FileExists(file, ViewerHost.RawEntry(host.Record)));
                }

                // Compressed Copy... writes a copy beside the group's file without the recordings.
                host.Handle("copyCompressGroupButton_Click");
                string compressed = Path.Combine(host.Folder, "moved_compressedCopy.idf2");
                Assert.Equal(2, ViewerHost.ReadGroup(compressed).Data.Count);
                Assert.False(IDFS.FileExists(compressed, ViewerHost.RawEntry(host.Record)));
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void DataSetsMoveBetweenGroupsThatAreMadeDeletedAndClosed()
        {
            using (var host = new ViewerHost())
            {
                host.Open(host.ProcessedArchive("run1", "sample1", "cal1"));
                host.Open(host.ProcessedArchive("run2", "sample2", "cal2"));
                AnalysisGroup run1 = host.Groups[1], run2 = host.Groups[2];
                BlockadeViewerRecord sample2 = run2.Data[0], cal2 = run2.Data[1];

                // Data > New Group...: the data sets ticked in the editor leave their groups.
                host.Answer = form => NewGroup(form, "Calibrations", "cal2");
                host.Handle("CreateNewGroupButtonClick");
                AnalysisGroup calibrations = host.Groups.Single(g => g.Label == "Calibrations");
                Assert.Equal(new[] { cal2 }, calibrations.Data);
                Assert.Equal(new[] { sample2 }, run2.Data);
                // Save All on the new group, its save dialog cancelled, leaves it unsaved.
                host.Answer = form => ViewerHost.Click(form, "Cancel");
                host.Viewer.SaveAllGroups();
                Assert.True(calibrations.ContainsModifiedData);

                // A data set dragged onto another group's first sample lands after it; the group
                // left empty is removed.
                var tree = host.Get<AdvTree>("advTree1");
                Node dragged = host.Nodes().First(n => n.Tag == sample2);
                Node samples = host.Nodes().First(n => n.Tag == run1 && n.Text == "Sample Files");
                host.Call("DataTreeAfterNodeDrop", tree, new TreeDragDropEventArgs(dragged, dragged.Parent, samples, 0));
                Assert.Equal(new[] { "sample1", "sample2", "cal1" }, run1.Data.Select(r => r.EventRecord.DeLabel));
                Assert.DoesNotContain(run2, host.Groups);

                // Data Set > Move Up / Move Down, among the samples only.
                host.Select(sample2);
                host.Handle("ButtonItem103Click");
                Assert.Equal(new[] { "sample2", "sample1", "cal1" }, run1.Data.Select(r => r.EventRecord.DeLabel));
                host.Handle("ButtonItem104Click");
                host.Handle("ButtonItem104Click");
                Assert.Equal(new[] { "sample1", "sample2", "cal1" }, run1.Data.Select(r => r.EventRecord.DeLabel));

                // Group > Delete Group hands its data sets to the default group; Close Group
                // closes the group and its data sets.
                host.Select(cal2);
                host.Handle("DeleteGroupButtonClick");
                Assert.DoesNotContain(calibrations, host.Groups);
                Assert.Contains(cal2, host.Groups[0].Data);
                // The default group itself is never deleted.
                host.Select(sample2);
                host.Select(cal2);
                host.Handle("DeleteGroupButtonClick");
                Assert.Equal("default", host.Groups[0].Label);
                Assert.Single(host.Groups[0].Data);
                host.Select(sample2);
                host.Handle("CloseGroupsButtonClick");
                Assert.Equal(new[] { "default" }, host.Groups.Select(g => g.Label));
                Assert.DoesNotContain(host.Nodes(), n => n.Tag == sample2);
                Assert.Empty(host.Errors);
            }
        }

        [Fact]
        public void RecordingsAndRawDataAreDeletedFromTheArchive()
        {
            using (var host = new ViewerHost())
            {
                string archive = host.ProcessedArchive("run1", "sample1", "cal1");
                host.Open(archive);
                host.Answer = ViewerHost.Confirm;
                BlockadeViewerRecord sample = host.Record, calibration = host.Group.Data.Single(r => !r.IsSample);

                // Recording > Delete Recording...: the data set leaves the group and the saved
                // group; the archive keeps only the details of the data sets left.
                host.Select(calibration);
                host.Handle("deleteRecordingButton_Click");
                Assert.Equal(new[] { sample }, host.Group.Data);
                Assert.Equal(new[] { "sample1" }, ViewerHost.ReadGroup(archive).Data.Select(r => r.EventRecord.DeLabel));
                Assert.False(IDFS.FileExists(archive, ViewerHost.RawEntry(calibration, "_details.xml")));
                Assert.True(IDFS.FileExists(archive, ViewerHost.RawEntry(sample, "_details.xml")));

                // Group > Delete Raw Data...: the results stay, the recordings go, so the group can
                // no longer be processed.
                Assert.True(IDFS.FileExists(archive, ViewerHost.RawEntry(sample)));
                host.Handle("compressGroupButton_Click");
                Assert.False(IDFS.FileExists(archive, ViewerHost.RawEntry(sample)));
                Assert.Single(ViewerHost.ReadGroup(archive).Data);
                // Without the recording there is no zoom trace to step through or zoom.
                host.Call("LoadCurrentTraceZoom");
                foreach (var button in new[] { "moveDownButton_Click", "zoomOutButton_Click", "zoomInButton_Click" })
                    host.Handle(button);
                host.Handle("buttonItem7_Click_1");
                Assert.Equal("MessageBoxForm: invalid raw data", host.Shown.Last());
                Assert.Empty(host.Errors);
            }
        }

        /// <summary>Names the new group, ticks the data sets and presses OK.</summary>
        internal static bool NewGroup(Form form, string label, params string[] dataSets)
        {
            var editor = (GroupEditor)form;
            Type(editor, "textBoxX1", label);
            foreach (DataGridViewRow row in editor.DataGrid.Rows)
            {
                if (dataSets.Contains(row.Cells[1].Value))
                    ViewerHost.CallOn(editor, "dataGridViewX1_CellClick", editor.DataGrid, new DataGridViewCellEventArgs(0, row.Index));
            }
            return ViewerHost.Click(editor, "OK");
        }

        /// <summary>Types the new label into the rename dialog and presses OK.</summary>
        private static bool Rename(Form form, string label)
        {
            Type(form, "labelTextBox", label);
            return ViewerHost.Click(form, "OK");
        }

        private static IEnumerable<int> Counts(AnalysisGroup group)
        {
            return group.Data.OrderBy(r => !r.IsSample).Select(r => r.EventRecord.DeData?.Count ?? 0);
        }
    }
}
