using System;
using DevComponents.DotNetBar;

namespace AlvoTo
{
    /// <summary>
    /// Edits a calibration fraction: the blockade magnitude limits in nA that select its
    /// blockades, the size of its calibration particles in nm (the mode of their size
    /// distribution), their stock concentration in particles/mL and the dilution they were
    /// measured at. OK needs an upper limit above the lower one and a particle size.
    /// </summary>
    public partial class SizeFractionDialog : OfficeForm
    {
        public SizeFractionDialog(double lowerLimit, double upperLimit, double calibrationSize, double concentration, double dilution)
        {
            InitializeComponent();
            lowerLimitInput.Value = lowerLimit;
            upperLimitInput.Value = upperLimit;
            sizeInput.Value = calibrationSize;
            concentrationInput.Value = concentration;
            dilutionInput.Value = dilution;
            CheckOKButtonStatus();
        }

        public double LowerLimit => lowerLimitInput.Value;

        public double UpperLimit => upperLimitInput.Value;

        public double CalibrationSize => sizeInput.Value;

        public double Concentration => concentrationInput.Value;

        public double Dilution => dilutionInput.Value;

        private void CheckOKButtonStatus()
        {
            okButton.Enabled = UpperLimit > LowerLimit && CalibrationSize > 0;
        }

        private void input_ValueChanged(object sender, EventArgs e)
        {
            CheckOKButtonStatus();
        }
    }
}
