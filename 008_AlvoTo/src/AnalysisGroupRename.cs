using System;
using DevComponents.DotNetBar;

namespace AlvoTo
{
    /// <summary>
    /// Renames an analysis group. GroupName is the current label, shown to start from; Label is
    /// the new one, without surrounding blanks. OK needs a label.
    /// </summary>
    public partial class AnalysisGroupRename : OfficeForm
    {
        private string _groupName;

        public AnalysisGroupRename()
        {
            InitializeComponent();
        }

        public string GroupName
        {
            get { return _groupName; }
            set
            {
                _groupName = value;
                labelTextBox.Text = value;
            }
        }

        public string Label => labelTextBox.Text.Trim();

        private void labelTextBox_TextChanged(object sender, EventArgs e)
        {
            okButton.Enabled = Label.Length > 0;
        }
    }
}
