/*
 * Asks for a lower and upper limit, with units and number format chosen by mode: nA with two
 * decimals for calibration samples, otherwise µm or nm as whole numbers. OK starts disabled and
 * every value change re-checks it; callers read LowerLimit, UpperLimit and ApplyToAll after the
 * dialog closes.
 */
using System;
using DevComponents.DotNetBar;

namespace AlvoTo
{
    public partial class ConcentrationFractionDialog : OfficeForm
    {
        private readonly bool _calibrationSample;

        public ConcentrationFractionDialog(bool calibrationSample, bool qMicro)
        {
            InitializeComponent();
            _calibrationSample = calibrationSample;
            if (_calibrationSample)
            {
                lowerUnits.Text = upperUnits.Text = "nA";
                lowerLimitInput.DisplayFormat = upperLimitInput.DisplayFormat = "0.00";
                TitleText = "Fraction";
            }
            else
            {
                if (qMicro)
                {
                    lowerUnits.Text = upperUnits.Text = "µm";
                    lowerLimitInput.DisplayFormat = upperLimitInput.DisplayFormat = "0";
                }
                else
                {
                    lowerUnits.Text = upperUnits.Text = "nm";
                    lowerLimitInput.DisplayFormat = upperLimitInput.DisplayFormat = "0";
                }
            }
        }

        /// <summary>
        /// Preloads existing limits and forces the replicate option on and locked, so ApplyToAll is
        /// always true for dialogs built this way.
        /// </summary>
        public ConcentrationFractionDialog(bool calibrationSample, bool qMicro, double lower, double upper)
            : this(calibrationSample, qMicro)
        {
            LowerLimit = lower;
            UpperLimit = upper;
            applyToAllCheckBox.Text = @"Update all replicates";
            applyToAllCheckBox.Checked = true;
            applyToAllCheckBox.Enabled = false;
        }

        public bool ApplyToAll => applyToAllCheckBox.Checked;

        public double LowerLimit
        {
            get => lowerLimitInput.Value;
            private set => lowerLimitInput.Value = value;
        }

        public double UpperLimit
        {
            get => upperLimitInput.Value;
            private set => upperLimitInput.Value = value;
        }

        /// <summary>
        /// OK is enabled only when both fields have text and upper is strictly greater than lower;
        /// equal limits such as 5 and 5 keep it disabled.
        /// </summary>
        private void CheckOKButtonStatus()
        {
            okButton.Enabled = !string.IsNullOrEmpty(lowerLimitInput.Text)
                               && !string.IsNullOrEmpty(upperLimitInput.Text)
                               && upperLimitInput.Value > lowerLimitInput.Value;
        }

        private void lowerLimitInput_ValueChanged(object sender, EventArgs e)
        {
            CheckOKButtonStatus();
        }

        private void upperLimitInput_ValueChanged(object sender, EventArgs e)
        {
            CheckOKButtonStatus();
        }
    }
}
