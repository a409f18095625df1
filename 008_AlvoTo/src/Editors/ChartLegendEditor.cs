using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using SyvoVik;

namespace AlvoTo.Editors
{
    /// <summary>
    /// Edits a dataset's series from its legend entry: the label, the colour, the fill opacity,
    /// the border thickness, the legend font and, for area series, the drop lines. On OK the
    /// changes go to the series at once and to the dataset's saved style, from which the viewer
    /// redraws its charts; the viewer reads SeriesLabel and ApplyAttributesToAll afterwards.
    /// Without a style only the series is changed.
    /// </summary>
    public partial class ChartLegendEditor : OfficeForm
    {
        private readonly NChartControl _chart;
        private readonly NSeries _series;
        private readonly CSDataColours _style;
        private readonly string _label;
        private NTextStyle _textStyle;

        public ChartLegendEditor(NChartControl chart, NSeries series, CSDataColours style)
        {
            InitializeComponent();
            _chart = chart;
            _series = series;
            _style = style;
            _label = series.Name;

            labelTextBox.Text = series.Name;
            colourButton.SelectedColor = Color.FromArgb(255, style != null ? style.Colour : series.BorderStyle.Color);
            opacityInput.Value = style != null ? style.Translucency : 255;
            borderInput.Value = style != null ? style.BorderThickness : (int)series.BorderStyle.Width.Value;
            dropLinesCheckBox.Enabled = series is NAreaSeries;
            dropLinesCheckBox.Checked = style != null ? style.DropLines : (series as NAreaSeries)?.DropLines == true;
            _textStyle = style?.TextStyle ?? series.Legend.TextStyle;
            // With no saved style there is nothing to copy to the other datasets.
            applyToAllCheckBox.Enabled = style != null;
            ShowFont();
        }

        /// <summary>
        /// The label typed, or the series' name when the dialog was cancelled.
        /// </summary>
        public string SeriesLabel => DialogResult == DialogResult.OK ? labelTextBox.Text : _label;

        /// <summary>
        /// Whether the viewer copies these attributes to the group's other datasets (each keeps
        /// its own colour and label).
        /// </summary>
        public bool ApplyAttributesToAll => DialogResult == DialogResult.OK && applyToAllCheckBox.Checked;

        private void ShowFont()
        {
            var font = _textStyle.FontStyle;
            fontLabel.Text = font.Name + ", " + font.EmSize.Value + " pt" + (font.Style == FontStyle.Regular ? "" : ", " + font.Style);
        }

        private void fontButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FontDialog { Font = new Font(_textStyle.FontStyle.Name, _textStyle.FontStyle.EmSize.Value, _textStyle.FontStyle.Style) })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    _textStyle = new NTextStyle(dialog.Font);
                    ShowFont();
                }
            }
        }

        /// <summary>
        /// As the viewer draws a dataset: the border in the full colour, the fill with the
        /// opacity as its alpha.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            var colour = colourButton.SelectedColor;
            var opacity = opacityInput.Value;
            if (_style != null)
            {
                _style.Colour = Color.FromArgb(opacity, colour);
                _style.Translucency = opacity;
                _style.BorderThickness = borderInput.Value;
                _style.DropLines = dropLinesCheckBox.Checked;
                _style.TextStyle = _textStyle;
            }

            _series.Name = labelTextBox.Text;
            _series.BorderStyle.Color = Color.FromArgb(255, colour);
            _series.BorderStyle.Width = new NLength(borderInput.Value);
            _series.FillStyle = new NColorFillStyle(Color.FromArgb(opacity, colour));
            _series.Legend.TextStyle = _textStyle;
            if (_series is NAreaSeries area)
            {
                area.DropLines = dropLinesCheckBox.Checked;
            }

            _chart.Refresh();
            DialogResult = DialogResult.OK;
        }
    }
}
