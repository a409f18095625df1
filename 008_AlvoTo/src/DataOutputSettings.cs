using System;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using ExoidLogger;
using AlvoTo.Properties;

namespace AlvoTo
{
    /// <summary>
    /// Where recorded data is written: the data directory, and whether a recording whose sample
    /// folder already exists goes into a new numbered sub-folder instead (see MainForm.CreateRecord).
    /// Both are kept in the settings; they change only when the dialog is closed with OK.
    /// </summary>
    public partial class DataOutputSettings : OfficeForm
    {
        private readonly Logger _logger;

        public DataOutputSettings(Logger logger)
        {
            InitializeComponent();
            _logger = logger;
            CreateSubDirectories = Settings.Default.CreateSubDirectories;
        }

        /// <summary>
        /// The data directory of the settings, which MainForm also changes itself (first start,
        /// the open dialog's Change, the Part 11 lock) and then saves.
        /// </summary>
        public string DataDirectory
        {
            get { return Settings.Default.DataDirectory; }
            set { Settings.Default.DataDirectory = value; }
        }

        public bool CreateSubDirectories { get; private set; }

        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            if (Visible)
            {
                directoryTextBox.Text = DataDirectory;
                subDirectoriesCheckBox.Checked = CreateSubDirectories;
            }
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = directoryTextBox.Text, Description = "Choose the data directory" })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    directoryTextBox.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// A directory that does not exist yet is created; one that cannot be created keeps the
        /// dialog open.
        /// </summary>
        private void okButton_Click(object sender, EventArgs e)
        {
            var directory = directoryTextBox.Text.Trim();
            try
            {
                if (directory.Length == 0)
                {
                    throw new ArgumentException("No data directory given.");
                }
                Directory.CreateDirectory(directory);
            }
            catch (Exception ex)
            {
                _logger?.LogError("Data directory " + directory + " refused", ex, "DataOutputSettings");
                MessageBoxEx.Show(this, ex.Message, "Data directory", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            if (directory != DataDirectory)
            {
                _logger?.Log("Data directory changed to " + directory, "DataOutputSettings");
            }
            DataDirectory = directory;
            CreateSubDirectories = Settings.Default.CreateSubDirectories = subDirectoriesCheckBox.Checked;
            Settings.Default.Save();
            DialogResult = DialogResult.OK;
        }
    }
}
