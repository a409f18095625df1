/*
 * Checks three small dialogs by typing into their controls. The tests cover the values each dialog
 * exposes and when its OK button is enabled. Each dialog is shown first, and its inputs are driven
 * through the FormControls helpers or a simulated grid click.
 */
using System.Windows.Forms;
using AlvoTo;
using DevComponents.DotNetBar.Controls;
using Xunit;
using static Tests.AlvoTo.FormControls;

namespace Tests.AlvoTo
{
    [Collection("Windows")]
    public class DialogTests
    {
        [Fact]
        public void GroupEditorGivesTheTypedLabelItsNameAndTheTickedRows()
        {
            using (var editor = new GroupEditor())
            {
                editor.Show();
                // Filled as the viewer fills it: one unticked row per record.
                foreach (var sample in new[] { "sample 1", "sample 2" })
                {
                    // Rows are added straight to the grid, with column 0 as the tick and column 1
                    // as the record's label.
                    int row = editor.DataGrid.Rows.Add();
                    editor.DataGrid.Rows[row].Cells[0].Value = false;
                    editor.DataGrid.Rows[row].Cells[1].Value = sample;
                }
                var ok = Get<Button>(editor, "buttonX2");

                Type(editor, "textBoxX1", "Batch A 1");
                // A label alone is not enough; OK stays disabled until a row is ticked.
                Assert.False(ok.Enabled);
                // Clicked with the mouse: each click turns its own row, here the first twice.
                foreach (int row in new[] { 0, 1, 0 })
                    ViewerDataSetTests.ClickGridCell(editor.DataGrid, 0, row);

                Assert.True(ok.Enabled);
                // The name is the label with spaces removed and lower-cased: "Batch A 1" becomes
                // "batcha1".
                Assert.Equal(("Batch A 1", "batcha1"), (editor.Label, editor.Name));
                // Row 0 was clicked twice and so is unticked again, while row 1 was clicked once
                // and is ticked.
                Assert.Equal(new object[] { false, true }, new[] { editor.DataGrid.Rows[0].Cells[0].Value, editor.DataGrid.Rows[1].Cells[0].Value });
            }
        }

        [Fact]
        public void ConcentrationFractionDialogGivesTheTypedLimitsAndTakesOnlyARange()
        {
            using (var dialog = new ConcentrationFractionDialog(false, false))
            {
                dialog.Show();
                var ok = Get<Button>(dialog, "okButton");

                Type(dialog, "lowerLimitInput", "50");
                Type(dialog, "upperLimitInput", "200");
                Get<CheckBoxX>(dialog, "applyToAllCheckBox").Checked = true;

                Assert.Equal((50.0, 200.0, true), (dialog.LowerLimit, dialog.UpperLimit, dialog.ApplyToAll));
                Assert.True(ok.Enabled);

                // An upper limit equal to the lower limit of 50 is still stored, but it is no
                // range, so OK is disabled.
                Type(dialog, "upperLimitInput", "50");
                Assert.Equal(50.0, dialog.UpperLimit);
                Assert.False(ok.Enabled);
            }
        }

        [Fact]
        public void SizeFractionDialogGivesTheLimitsAndCalibrationTheViewerApplies()
        {
            // The constructor's values come back unchanged where nothing is typed: a lower limit
            // of 0.5, a concentration of 1e9 and a dilution of 100.
            using (var dialog = new SizeFractionDialog(0.5, 2.5, 200, 1e9, 100))
            {
                dialog.Show();
                var ok = Get<Button>(dialog, "okButton");

                Type(dialog, "upperLimitInput", "3.25");
                Type(dialog, "sizeInput", "150");

                Assert.Equal((0.5, 3.25, 150.0, 1e9, 100.0), (dialog.LowerLimit, dialog.UpperLimit, dialog.CalibrationSize, dialog.Concentration, dialog.Dilution));
                Assert.True(ok.Enabled);

                // An upper limit of 0.25, below the lower limit of 0.5, is kept but disables OK.
                Type(dialog, "upperLimitInput", "0.25");
                Assert.Equal(0.25, dialog.UpperLimit);
                Assert.False(ok.Enabled);
            }
        }
    }
}
