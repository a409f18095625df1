/*
 * Checks that the chart editors write what is typed both into the chart and into the style object
 * passed in. Each test builds a chart control holding one Cartesian chart. It shows the editor,
 * sets its controls through the FormControls helpers and presses OK, then reads the style and the
 * chart.
 */
using System.Drawing;
using AlvoTo.Editors;
using DevComponents.DotNetBar.Controls;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using SyvoVik;
using Xunit;
using static Tests.AlvoTo.FormControls;

namespace Tests.AlvoTo
{
    [Collection("Windows")]
    public class ChartEditorTests
    {
        [Fact]
        public void AFixedAxisRangeGoesToTheAxisAndItsSavedStyle()
        {
            var chart = new NChartControl();
            var plot = new NCartesianChart();
            chart.Charts.Add(plot);
            // The style starts auto-ranged with NaN limits, so the asserted values can only come
            // from the editor.
            var style = new CSAxis { AutoRange = true, CustomMin = double.NaN, CustomMax = double.NaN };
            using (var editor = new XAxisEditor(chart, plot.Axis(StandardAxis.PrimaryX), style))
            {
                editor.Show();
                Get<CheckBoxX>(editor, "autoRangeCheckBox").Checked = false;
                Type(editor, "minimumInput", "10");
                Type(editor, "maximumInput", "250");
                Type(editor, "titleTextBox", "Size (nm)");
                Click(editor, "okButton");
            }

            Assert.Equal((false, 10.0, 250.0, "Size (nm)"), (style.AutoRange, style.CustomMin, style.CustomMax, style.Label));
            // The document is recalculated first so that the ruler range read next reflects the
            // fixed 10 to 250 range.
            chart.Document.Calculate();
            var range = plot.Axis(StandardAxis.PrimaryX).Scale.RulerRange;
            Assert.Equal((10.0, 250.0), (range.Begin, range.End));
        }

        [Fact]
        public void ALegendEditGivesTheLabelAndTheDatasetsStyle()
        {
            var chart = new NChartControl();
            var plot = new NCartesianChart();
            chart.Charts.Add(plot);
            var series = plot.Series.Add(SeriesType.Point);
            series.Name = "Series 1";
            // A translucency of 255 starts the colour fully opaque; typing 100 should leave red
            // with an alpha of 100.
            var style = new CSDataColours { Colour = Color.Red, Translucency = 255, BorderThickness = 1 };
            using (var editor = new ChartLegendEditor(chart, series, style))
            {
                editor.Show();
                Type(editor, "labelTextBox", "Sample A");
                Type(editor, "opacityInput", "100");
                Get<CheckBoxX>(editor, "applyToAllCheckBox").Checked = true;
                Click(editor, "okButton");

                // These values are read inside the using block, before the editor is disposed.
                Assert.Equal(("Sample A", true), (editor.SeriesLabel, editor.ApplyAttributesToAll));
            }

            // The opacity is the alpha of the dataset's colour.
            Assert.Equal((100, Color.FromArgb(100, Color.Red).ToArgb()), (style.Translucency, style.Colour.ToArgb()));
            Assert.Equal("Sample A", series.Name);
        }
    }
}
