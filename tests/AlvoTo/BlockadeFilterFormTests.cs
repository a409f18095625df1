/*
 * Tests drive BlockadeFilterForm only through its controls: a comparison is picked in a field's
 * combo, limits are typed into that field's boxes, and buttons are clicked by name. The form is
 * given record.DeFilters and edits that same list, so each test reads its results off the record
 * after the form is disposed. One test applies the filters to blockades the way the viewer does.
 * Another loads a filter back into the boxes with buttonX2 and adds it again, expecting it to be
 * replaced.
 */
using System.Linq;
using System.Windows.Forms;
using AlvoTo;
using DevComponents.DotNetBar.Controls;
using SyvoVik;
using SyvoVik.aData;
using Xunit;
using static Tests.AlvoTo.FormControls;

namespace Tests.AlvoTo
{
    [Collection("Windows")]
    public class BlockadeFilterFormTests
    {
        // Combo indexes of every field: 0 ">" (a range when the left box is filled), 1 "=", 2 "<".
        private const int Above = 0, EqualTo = 1, Below = 2;

        [Fact]
        public void FiltersEnteredComeBackInTheCallersList()
        {
            var record = new DetectedEventRecord();
            using (var form = new BlockadeFilterForm(record.DeFilters, false, false, false))
            {
                form.Show();
                Enter(form, "comboBoxEx1", Above, "Size1TextBox", "0.2", "size2TextBox", "1.5");
                Click(form, "buttonX1");
                Enter(form, "comboBoxEx2", Below, "duration1TextBox", "40");
                Click(form, "buttonX1");
                // This check box sets ApplySettingsToAllViewFiles.
                Get<CheckBoxX>(form, "checkBoxX1").Checked = true;

                Assert.Same(record.DeFilters, form.Filters);
                Assert.True(form.ApplySettingsToAllViewFiles);
            }

            // The form is disposed by now, yet the caller's list still holds both filters.
            Assert.Equal(2, record.DeFilters.Count);
            LimitTest size = record.DeFilters[0].BfSize;
            Assert.Equal(ComparisonType.CtLimits, size.LtType);
            Assert.Equal((0.2, 1.5), (size.LtGreaterThan, size.LtLessThan));
            LimitTest duration = record.DeFilters[1].BfDuration;
            Assert.Equal((ComparisonType.CtLessThan, 40.0), (duration.LtType, duration.LtLessThan));
            Assert.Null(record.DeFilters[1].BfSize);
            Assert.False(record.DeFilters[0].BfCalibratedValues);
        }

        [Fact]
        public void ASizeRangeFilterCullsTheBlockadesOutsideItFromARecord()
        {
            // The sizes 1, 5 and 20 are tested against the range 2 to 10 below; only 5 lies inside
            // it.
            var record = new DetectedEventRecord
            {
                DeData = new[] { 1.0, 5.0, 20.0 }.Select(size => new Blockade { BlockadeSize = size, BlockadeIncludeInAnalysis = true }).ToList()
            };
            using (var form = new BlockadeFilterForm(record.DeFilters, true, false, false))
            {
                form.Show();
                Enter(form, "comboBoxEx1", Above, "Size1TextBox", "2", "size2TextBox", "10");
                Click(form, "buttonX1");
            }

            // As the viewer applies a record's filters: a blockade that no filter keeps leaves the analysis.
            foreach (Blockade blockade in record.DeData.Where(b => record.DeFilters.All(f => f.FilterBlockade(b))))
                blockade.BlockadeIncludeInAnalysis = false;

            Assert.Equal(new[] { 5.0 }, record.DeData.Where(b => b.BlockadeIncludeInAnalysis).Select(b => b.BlockadeSize));
        }

        [Fact]
        public void EditingAFilterReplacesItInsteadOfAddingOne()
        {
            var record = new DetectedEventRecord();
            using (var form = new BlockadeFilterForm(record.DeFilters, false, false, false))
            {
                form.Show();
                Enter(form, "comboBoxEx3", EqualTo, "time1TextBox", "12");
                Click(form, "buttonX1");
                // buttonX2 loads the added filter back into the boxes, as the next assert shows.
                // Adding after new input must then leave one filter: the time test with CtLessThan
                // 30, not the earlier one equal to 12.
                Click(form, "buttonX2");
                Assert.Equal("12", Get<TextBoxX>(form, "time1TextBox").Text);
                Enter(form, "comboBoxEx3", Below, "time1TextBox", "30");
                Click(form, "buttonX1");
            }

            LimitTest time = Assert.Single(record.DeFilters).BfTime;
            Assert.Equal((ComparisonType.CtLessThan, 30.0), (time.LtType, time.LtLessThan));
        }

        /// <summary>
        /// boxesAndTexts alternates a box name and the text typed into it; the combo's comparison
        /// is selected before any box is filled.
        /// </summary>
        private static void Enter(Form form, string combo, int index, params string[] boxesAndTexts)
        {
            Get<ComboBoxEx>(form, combo).SelectedIndex = index;
            for (int i = 0; i < boxesAndTexts.Length; i += 2)
                Type(form, boxesAndTexts[i], boxesAndTexts[i + 1]);
        }
    }
}
