using System;
using DevComponents.DotNetBar;

namespace AlvoTo
{
    /// <summary>
    /// Names a new fraction made from the current filter, and chooses whether every plotted
    /// dataset gets it or only the current one. OK needs a name.
    /// </summary>
    public partial class EditFractionDialog : OfficeForm
    {
        public EditFractionDialog()
        {
            InitializeComponent();
        }

        public string Label => labelTextBox.Text.Trim();

        public bool ApplyToAllPlottedDatasets => applyToAllCheckBox.Checked;

        private void labelTextBox_TextChanged(object sender, EventArgs e)
        {
            okButton.Enabled = Label.Length > 0;
        }
    }
}
