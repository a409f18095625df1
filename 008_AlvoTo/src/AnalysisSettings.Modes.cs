namespace AlvoTo
{
    /// <summary>
    /// The members of the analysis settings whose types are declared in MainForm and the viewer.
    /// </summary>
    public partial class AnalysisSettings
    {
        /// <summary>
        /// The viewer keeps the histograms' Y axis mode; MainForm shows it here whenever it
        /// changes. Normalised is not offered and shows as Percentage.
        /// </summary>
        public BlockadeViewer.YAxisMode YAxisMode
        {
            get
            {
                if (concentrationModeCheckBox.Checked)
                {
                    return BlockadeViewer.YAxisMode.Concentration;
                }
                return countModeCheckBox.Checked ? BlockadeViewer.YAxisMode.Count : BlockadeViewer.YAxisMode.Percentage;
            }
            set
            {
                switch (value)
                {
                    case BlockadeViewer.YAxisMode.Concentration:
                        concentrationModeCheckBox.Checked = true;
                        break;
                    case BlockadeViewer.YAxisMode.Count:
                        countModeCheckBox.Checked = true;
                        break;
                    default:
                        percentageModeCheckBox.Checked = true;
                        break;
                }
            }
        }

        /// <summary>
        /// Fits the dialog to the release: the experimental detection model only in alpha
        /// releases, as the viewer's experimental features.
        /// </summary>
        public void UpdateUI(MainForm.ReleaseStatus status)
        {
            OfferExperimentalModel(status == MainForm.ReleaseStatus.Alpha);
        }
    }
}
