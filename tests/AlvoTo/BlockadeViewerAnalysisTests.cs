using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using AlvoTo;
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
                Assert.Equal(("2 of 5", host.Record.EventRecord.DeData[1]), (counter.Text, position.Current));
                host.Handle("buttonItem11_Click");
                Assert.Equal("5 of 5", counter.Text);
                host.Handle("buttonItem9_Click");
                Assert.Equal("4 of 5", counter.Text);
                host.Handle("buttonItem8_Click");
                Assert.Equal(("1 of 5", host.Record.EventRecord.DeData[0]), (counter.Text, position.Current));

                // The sample details show the data set's; a new label is kept when the box is left.
                var label = host.Get<TextBoxX>("sampleDetailsSampleIDTextBox");
                Assert.Equal("sample1", label.Text);
                label.Text = "sample 1 (diluted)";
                host.Handle("SampleDetailsSampleIDTextBoxLeave");
                host.Get<DevComponents.Editors.DoubleInput>("sampleDilutionInput").Value = 10;
                SaveRecord details = host.Record.EventRecord.DeSampleRecord;
                Assert.Equal(("sample 1 (diluted)", 10.0), (details.SrSampleID, details.SrDilution));
                Assert.True(host.Record.EventRecord.DeModified && host.Group.ContainsModifiedData);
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
                var blockades = host.Record.EventRecord.DeData;

                // Filter... (the main window's) with durations over 1.05 ms, then the Filter
                // button applies it.
                host.Answer = form => form is BlockadeFilterForm filters && AddLongerThan(filters, "1.05");
                host.Viewer.LaunchFilterDialog();
                Assert.Single(host.Record.EventRecord.DeFilters);
                host.Handle("buttonItem7_Click_2");
                Assert.Equal(blockades.Where(b => b.BlockadeDuration > 1.05), Included(host));

                // Invert Filter keeps the others instead.
                host.Handle("buttonItem13_Click");
                Assert.Equal(blockades.Where(b => b.BlockadeDuration <= 1.05), Included(host));
                host.Handle("buttonItem13_Click");

                // A filter typed into the grid's Magnitude column header.
                var grid = host.Get<SuperGridControl>("superGridControl1");
                var column = grid.PrimaryGrid.Columns["BlockadeMagnitude"];
                host.Call("superGridControl1_FilterEditValueChanged", grid, new GridFilterEditValueChangedEventArgs(grid.PrimaryGrid, column, grid.PrimaryGrid.Filter, null, "<1.56", "<1.56", ""));
                host.Call("superGridControl1_FilterEndEdit", grid, new GridFilterEndEditEventArgs(grid.PrimaryGrid, column, grid.PrimaryGrid.Filter));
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
                Assert.Equal(Included(host).Count(), fraction.Stats.BsBlockadeCount);
                Assert.Contains(host.Nodes(), node => node.Tag == fraction);
                Assert.Empty(host.Errors);
            }
        }

        /// <summary>Enters a lower duration limit in the filter form and adds it.</summary>
        private static bool AddLongerThan(BlockadeFilterForm form, string duration)
        {
            Get<ComboBoxEx>(form, "comboBoxEx2").SelectedIndex = 0;
            Type(form, "duration1TextBox", duration);
            Click(form, "buttonX1");
            return false;
        }

        private static IEnumerable<Blockade> Included(ViewerHost host)
        {
            return host.Record.EventRecord.DeData.Where(b => b.BlockadeIncludeInAnalysis);
        }
    }
}
