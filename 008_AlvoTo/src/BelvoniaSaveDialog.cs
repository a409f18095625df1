using System;
using System.IO;
using DevComponents.DotNetBar;

namespace AlvoTo
{
    /// <summary>
    /// The Part 11 save dialog: a file is saved only inside the application's data directory.
    /// SaveFile is the name to start from; after OK it is the full path of the chosen file in
    /// ApplicationDirectory. Filter ("label | *.ext") names the kind of file saved.
    /// </summary>
    public partial class BelvoniaSaveDialog : OfficeForm
    {
        public BelvoniaSaveDialog()
        {
            InitializeComponent();
        }

        public string Filter { get; set; }

        public string DialogTitle
        {
            get { return Text; }
            set { Text = "Save " + value; }
        }

        public string ApplicationDirectory
        {
            get { return directoryLabel.Text; }
            set { directoryLabel.Text = value; }
        }

        public bool CancelButtonEnabled
        {
            get { return cancelButton.Enabled; }
            set { cancelButton.Enabled = value; }
        }

        public string SaveFile
        {
            get { return Path.Combine(ApplicationDirectory, nameTextBox.Text.Trim()); }
            set { nameTextBox.Text = Path.GetFileName(value); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            filterLabel.Text = Filter;
        }

        private void nameTextBox_TextChanged(object sender, EventArgs e)
        {
            var name = nameTextBox.Text.Trim();
            okButton.Enabled = name.Length > 0 && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }
    }
}
