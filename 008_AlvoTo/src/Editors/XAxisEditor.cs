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
    /// Edits one axis of a chart (the viewer uses it for X and Y axes alike): its title, the fonts
    /// of the title and the tick labels, and its range, automatic or fixed. On OK the changes go
    /// to the axis at once and to the plot's saved axis style, from which the viewer redraws the
    /// chart later. Without a style only the axis is changed.
    /// </summary>
    public partial class XAxisEditor : OfficeForm
    {
        private readonly NChartControl _chart;
        private readonly NAxis _axis;
        private readonly CSAxis _style;
        private NTextStyle _titleStyle;
        private NTextStyle _labelStyle;

        public XAxisEditor(NChartControl chart, NAxis axis, CSAxis style)
        {
            InitializeComponent();
            _chart = chart;
            _axis = axis;
            _style = style;

            var scale = axis.ScaleConfigurator;
            var standardScale = scale as NStandardScaleConfigurator;
            titleTextBox.Text = scale.Title.Text ?? style?.Label;
            _titleStyle = style?.TextStyle ?? scale.Title.TextStyle;
            _labelStyle = style?.LabelTextStyle ?? standardScale?.LabelStyle.TextStyle;
            labelFontButton.Enabled = standardScale != null;

            // Unset custom limits (NaN) start from the range the axis shows now.
            var shown = axis.Scale.RulerRange;
            autoRangeCheckBox.Checked = style == null || style.AutoRange;
            minimumInput.Value = style != null && !double.IsNaN(style.CustomMin) ? style.CustomMin : shown.Begin;
            maximumInput.Value = style != null && !double.IsNaN(style.CustomMax) ? style.CustomMax : shown.End;
            ShowFonts();
        }

        private static string Describe(NTextStyle style)
        {
            if (style == null)
            {
                return "";
            }
            var font = style.FontStyle;
            return font.Name + ", " + font.EmSize.Value + " pt" + (font.Style == FontStyle.Regular ? "" : ", " + font.Style);
        }

        private void ShowFonts()
        {
            titleFontLabel.Text = Describe(_titleStyle);
            labelFontLabel.Text = Describe(_labelStyle);
        }

        /// <summary>
        /// The chosen font, or null when the font dialog is cancelled.
        /// </summary>
        private NTextStyle ChooseFont(NTextStyle current)
        {
            using (var dialog = new FontDialog())
            {
                if (current != null)
                {
                    dialog.Font = new Font(current.FontStyle.Name, current.FontStyle.EmSize.Value, current.FontStyle.Style);
                }
                return dialog.ShowDialog(this) == DialogResult.OK ? new NTextStyle(dialog.Font) : null;
            }
        }

        private void titleFontButton_Click(object sender, EventArgs e)
        {
            _titleStyle = ChooseFont(_titleStyle) ?? _titleStyle;
            ShowFonts();
        }

        private void labelFontButton_Click(object sender, EventArgs e)
        {
            _labelStyle = ChooseFont(_labelStyle) ?? _labelStyle;
            ShowFonts();
        }

        private void autoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            minimumInput.Enabled = maximumInput.Enabled = !autoRangeCheckBox.Checked;
        }

        /// <summary>
        /// The range is set as the viewer sets it: an automatic range starts at zero and grows
        /// with the data; a fixed one ends exactly at its limits, not rounded to ticks.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            var auto = autoRangeCheckBox.Checked;
            if (!auto && maximumInput.Value <= minimumInput.Value)
            {
                MessageBoxEx.Show(this, "The maximum must be greater than the minimum.", "Axis", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var scale = _axis.ScaleConfigurator;
            scale.Title.Text = titleTextBox.Text;
            scale.Title.TextStyle = _titleStyle;
            if (scale is NStandardScaleConfigurator standardScale)
            {
                standardScale.LabelStyle.TextStyle = _labelStyle;
                standardScale.RoundToTickMin = standardScale.RoundToTickMax = auto;
            }
            _axis.View = auto
                ? new NRangeAxisView(new NRange1DD(0, 1), true, false)
                : new NRangeAxisView(new NRange1DD(minimumInput.Value, maximumInput.Value), true, true);

            if (_style != null)
            {
                _style.Label = titleTextBox.Text;
                _style.TextStyle = _titleStyle;
                _style.LabelTextStyle = _labelStyle;
                _style.AutoRange = auto;
                if (!auto)
                {
                    _style.CustomMin = minimumInput.Value;
                    _style.CustomMax = maximumInput.Value;
                }
            }

            _chart.Refresh();
            DialogResult = DialogResult.OK;
        }
    }
}
