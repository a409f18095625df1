/*
 * Fills the analysis settings dialog's controls and checks the SettingsModel it gives back, then
 * sets a data directory in the output settings dialog and opens a folder through the open dialog
 * to see which files it returns. Controls are found by name and driven with the Type, Click and
 * Get helpers, as a user would. The second test builds its own temporary folder tree and deletes
 * it in finally.
 */
using System;
using System.IO;
using System.Linq;
using AlvoTo;
using DevComponents.AdvTree;
using DevComponents.DotNetBar.Controls;
using SyvoVik;
using Xunit;
using static Tests.AlvoTo.FormControls;

namespace Tests.AlvoTo
{
    [Collection("Windows")]
    public class SettingsDialogTests
    {
        [Fact]
        public void AnalysisSettingsEnteredComeBackAsTheModelTheProcessingReads()
        {
            using (var settings = new AnalysisSettings())
            {
                settings.Show();
                // Index 1 is the entry that comes back as ModelType.EmaThreshold in the assertion
                // below.
                Get<ComboBoxEx>(settings, "modelComboBox").SelectedIndex = 1;
                Type(settings, "windowInput", "20");
                Get<CheckBoxX>(settings, "conductiveCheckBox").Checked = true;
                Type(settings, "resistiveMinDurationInput", "0.5");
                // Worked example: 0.5 ms and 4 ms come back as 0.0005 s and 0.004 s.
                Type(settings, "resistiveMaxDurationInput", "4");
                Get<CheckBoxX>(settings, "recordRawDataCheckBox").Checked = true;
                // AnalysisModel is read only after OK, once the dialog has taken the entries.
                Click(settings, "okButton");

                SettingsModel model = settings.AnalysisModel;
                Assert.Equal((ModelType.EmaThreshold, 20, true, true), (model.ModelType, model.AnalysisWindowSize, model.DetectConductiveBlockades, model.RecordRawData));
                // Durations are typed in ms and read by the engines in seconds.
                Assert.Equal((0.0005, 0.004), (model.MinimumResistiveDuration, model.MaximumResistiveDuration));
            }
        }

        [Fact]
        public void AFolderOpenedInTheDataDirectoryGivesItsFilesOfTheFilter()
        {
            var data = Path.Combine(Path.GetTempPath(), "alvoto-data-" + Guid.NewGuid().ToString("N"));
            var sample = Directory.CreateDirectory(Path.Combine(data, "Experiment", "Sample")).FullName;
            // Two .irbd files, written b before a, plus one .idf2 and one .txt: only the .irbd
            // files are expected back, sorted by name.
            foreach (var name in new[] { "b.irbd", "a.irbd", "a.idf2", "notes.txt" })
            {
                File.WriteAllText(Path.Combine(sample, name), name);
            }
            try
            {
                using (var output = new DataOutputSettings(null))
                {
                    output.Show();
                    Type(output, "directoryTextBox", data);
                    Click(output, "okButton");
                    // The directory comes back exactly as typed.
                    Assert.Equal(data, output.DataDirectory);
                }

                using (var open = new BelvoniaOpenDialog(null))
                {
                    open.SetFilterToRawDataFiles(false);
                    open.Show();
                    var tree = Get<AdvTree>(open, "fileTree");
                    // The first root node is the Experiment folder under the directory set above;
                    // expanding it makes its Sample child available.
                    Node experiment = tree.Nodes[0];
                    experiment.Expanded = true;
                    // A folder node is selected, not a file, so OK returns the folder's files and
                    // sets DirectorySelected.
                    tree.SelectedNode = experiment.Nodes[0];
                    Click(open, "openButton");

                    Assert.True(open.DirectorySelected);
                    // "a" comes before "b" although "b" was written first, and a.idf2 and
                    // notes.txt are left out.
                    Assert.Equal(new[] { "a.irbd", "b.irbd" }.Select(name => Path.Combine(sample, name)), open.SelectedFiles);
                }
            }
            finally
            {
                Directory.Delete(data, true);
            }
        }
    }
}
