using System;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using SyvoVik;
using AlvoTo.Properties;

namespace AlvoTo
{
    /// <summary>
    /// The analysis settings: the detection settings the processing reads (AnalysisModel), how
    /// results are shown, and the options of live acquisition. The dialog is made once by the
    /// viewer and shown again and again; its values change only when it is closed with OK, and
    /// they are kept in the settings for the next run.
    /// </summary>
    public partial class AnalysisSettings : OfficeForm
    {
        public delegate void ShowWarningsChanged();

        /// <summary>
        /// Raised after OK when the show-warnings choice changed.
        /// </summary>
        public event ShowWarningsChanged OnShowWarningsChanged;

        private static readonly ComboItem ExperimentalModel = new ComboItem { Text = "Experimental", Tag = ModelType.Experimental };
        private SettingsModel _model;
        private CheckBoxX _yAxisModeOnShow;

        public AnalysisSettings()
        {
            InitializeComponent();
            modelComboBox.Items.Add(new ComboItem { Text = "Automatic threshold", Tag = ModelType.EmaAuto });
            modelComboBox.Items.Add(new ComboItem { Text = "Fixed threshold", Tag = ModelType.EmaThreshold });
            _model = Settings.Default.AnalysisModel ?? DefaultModel();
            ShowWarnings = Settings.Default.ShowWarnings;
            OutputBlockadeDurationData = Settings.Default.OutPutChargeFiles;
        }

        /// <summary>
        /// The settings the processing reads. The viewer also changes ReportSizeAsVolume on it
        /// directly.
        /// </summary>
        public SettingsModel AnalysisModel
        {
            get { return _model; }
            set { _model = value ?? DefaultModel(); }
        }

        public bool ShowWarnings { get; private set; }

        /// <summary>
        /// MainForm saves it (as OutPutChargeFiles) when the program closes.
        /// </summary>
        public bool OutputBlockadeDurationData { get; private set; }

        /// <summary>
        /// Concentration can be chosen for the histogram Y axis only when every plotted file is
        /// calibrated for concentration; otherwise the axis falls back to percentages, as in the
        /// viewer.
        /// </summary>
        public bool ConcentrationAxisEnabled
        {
            get { return concentrationModeCheckBox.Enabled; }
            set
            {
                concentrationModeCheckBox.Enabled = value;
                if (!value && concentrationModeCheckBox.Checked)
                {
                    percentageModeCheckBox.Checked = true;
                }
            }
        }

        public void SelectLiveOptionsPane()
        {
            tabControl.SelectedTab = liveTab;
        }

        /// <summary>
        /// The defaults of the detection engines, with blockades extracted, as processing a file
        /// needs.
        /// </summary>
        private static SettingsModel DefaultModel()
        {
            return new SettingsModel
            {
                ExtractBlockades = true,
                ModelType = ModelType.EmaAuto,
                AnalysisWindowSize = 10,
                RmsThreshold = 8,
                DetectResistiveBlockades = true,
                MinimumResistiveMagnitude = 0.005,
                MaximumResistiveMagnitude = 50,
                MinimumResistiveDuration = 0,
                MaximumResistiveDuration = 0.05,
                MinimumConductiveMagnitude = 0.005,
                MaximumConductiveMagnitude = 50,
                MinimumConductiveDuration = 0,
                MaximumConductiveDuration = 0.05,
                OutputVelocityData = true
            };
        }

        /// <summary>
        /// The experimental detection model is offered only in alpha releases.
        /// </summary>
        private void OfferExperimentalModel(bool offer)
        {
            if (offer && !modelComboBox.Items.Contains(ExperimentalModel))
            {
                modelComboBox.Items.Add(ExperimentalModel);
            }
            else if (!offer)
            {
                modelComboBox.Items.Remove(ExperimentalModel);
            }
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                ShowModel();
                showWarningsCheckBox.Checked = ShowWarnings;
                durationDataCheckBox.Checked = OutputBlockadeDurationData;
                _yAxisModeOnShow = new[] { percentageModeCheckBox, countModeCheckBox, concentrationModeCheckBox }.FirstOrDefault(b => b.Checked);
            }
            else
            {
                // A cancelled dialog leaves the Y axis choice as it was; the next opening starts
                // on the detection pane unless the live options are asked for.
                if (DialogResult != DialogResult.OK && _yAxisModeOnShow != null)
                {
                    _yAxisModeOnShow.Checked = true;
                }
                tabControl.SelectedTab = detectionTab;
            }
        }

        /// <summary>
        /// Durations are kept in seconds and shown in ms.
        /// </summary>
        private void ShowModel()
        {
            modelComboBox.SelectedItem = modelComboBox.Items.Cast<ComboItem>().FirstOrDefault(i => (ModelType)i.Tag == _model.ModelType)
                                         ?? modelComboBox.Items[0];
            windowInput.Value = _model.AnalysisWindowSize;
            rmsInput.Value = _model.RmsThreshold;
            dIoverICheckBox.Checked = _model.UseDIoverI;
            resistiveCheckBox.Checked = _model.DetectResistiveBlockades;
            resistiveMinMagnitudeInput.Value = _model.MinimumResistiveMagnitude;
            resistiveMaxMagnitudeInput.Value = _model.MaximumResistiveMagnitude;
            resistiveMinDurationInput.Value = _model.MinimumResistiveDuration * 1000;
            resistiveMaxDurationInput.Value = _model.MaximumResistiveDuration * 1000;
            conductiveCheckBox.Checked = _model.DetectConductiveBlockades;
            conductiveMinMagnitudeInput.Value = _model.MinimumConductiveMagnitude;
            conductiveMaxMagnitudeInput.Value = _model.MaximumConductiveMagnitude;
            conductiveMinDurationInput.Value = _model.MinimumConductiveDuration * 1000;
            conductiveMaxDurationInput.Value = _model.MaximumConductiveDuration * 1000;
            extractCheckBox.Checked = _model.ExtractBlockades;
            includeTraceCheckBox.Checked = _model.IncludeTrace;
            velocityCheckBox.Checked = _model.OutputVelocityData;
            sizeAsVolumeCheckBox.Checked = _model.ReportSizeAsVolume;
            recordRawDataCheckBox.Checked = _model.RecordRawData;
            removeRawDataCheckBox.Checked = _model.RemoveRawDataAfterProcessing;
            detectCheckBox_CheckedChanged(this, EventArgs.Empty);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            if (resistiveMaxMagnitudeInput.Value <= resistiveMinMagnitudeInput.Value || resistiveMaxDurationInput.Value <= resistiveMinDurationInput.Value ||
                conductiveMaxMagnitudeInput.Value <= conductiveMinMagnitudeInput.Value || conductiveMaxDurationInput.Value <= conductiveMinDurationInput.Value)
            {
                tabControl.SelectedTab = detectionTab;
                MessageBoxEx.Show(this, "Each maximum must be greater than its minimum.", "Analysis settings", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            _model.ModelType = (ModelType)((ComboItem)modelComboBox.SelectedItem).Tag;
            _model.AnalysisWindowSize = windowInput.Value;
            _model.RmsThreshold = rmsInput.Value;
            _model.UseDIoverI = dIoverICheckBox.Checked;
            _model.DetectResistiveBlockades = resistiveCheckBox.Checked;
            _model.MinimumResistiveMagnitude = resistiveMinMagnitudeInput.Value;
            _model.MaximumResistiveMagnitude = resistiveMaxMagnitudeInput.Value;
            _model.MinimumResistiveDuration = resistiveMinDurationInput.Value / 1000;
            _model.MaximumResistiveDuration = resistiveMaxDurationInput.Value / 1000;
            _model.DetectConductiveBlockades = conductiveCheckBox.Checked;
            _model.MinimumConductiveMagnitude = conductiveMinMagnitudeInput.Value;
            _model.MaximumConductiveMagnitude = conductiveMaxMagnitudeInput.Value;
            _model.MinimumConductiveDuration = conductiveMinDurationInput.Value / 1000;
            _model.MaximumConductiveDuration = conductiveMaxDurationInput.Value / 1000;
            _model.ExtractBlockades = extractCheckBox.Checked;
            _model.IncludeTrace = includeTraceCheckBox.Checked;
            _model.OutputVelocityData = velocityCheckBox.Checked;
            _model.ReportSizeAsVolume = sizeAsVolumeCheckBox.Checked;
            _model.RecordRawData = recordRawDataCheckBox.Checked;
            _model.RemoveRawDataAfterProcessing = removeRawDataCheckBox.Checked;
            OutputBlockadeDurationData = durationDataCheckBox.Checked;
            Settings.Default.AnalysisModel = _model;
            Settings.Default.Save();

            DialogResult = DialogResult.OK;
            if (ShowWarnings != showWarningsCheckBox.Checked)
            {
                ShowWarnings = showWarningsCheckBox.Checked;
                OnShowWarningsChanged?.Invoke();
            }
        }

        /// <summary>
        /// The limits of a kind of blockade can be edited only while it is detected.
        /// </summary>
        private void detectCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            resistiveMinMagnitudeInput.Enabled = resistiveMaxMagnitudeInput.Enabled =
                resistiveMinDurationInput.Enabled = resistiveMaxDurationInput.Enabled = resistiveCheckBox.Checked;
            conductiveMinMagnitudeInput.Enabled = conductiveMaxMagnitudeInput.Enabled =
                conductiveMinDurationInput.Enabled = conductiveMaxDurationInput.Enabled = conductiveCheckBox.Checked;
        }

        private void modelComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The fixed threshold model uses its own multiple of the RMS noise.
            rmsInput.Enabled = (ModelType)((ComboItem)modelComboBox.SelectedItem).Tag != ModelType.EmaThreshold;
        }
    }
}
