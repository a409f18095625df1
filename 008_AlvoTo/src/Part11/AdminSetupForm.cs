using System;
using System.Windows.Forms;
using Cassandra.Framework.Cryptography.Core;
using DevComponents.DotNetBar;

namespace AlvoTo.Part11
{
    /// <summary>
    /// First-use setup in Part 11 mode: the administrator's user ID and password (typed twice) and
    /// the data directory. Password is the password's hash, as the user table keeps it and the
    /// login checks it (SHA-256).
    /// </summary>
    public partial class AdminSetupForm : Office2007Form
    {
        public AdminSetupForm()
        {
            InitializeComponent();
        }

        public string UserID
        {
            get { return userIdTextBox.Text; }
        }

        public string Password
        {
            get { return HashBuilder.Create(HashAlgorithmType.Sha256).ComputeHash(passwordTextBox1.Text); }
        }

        public string DataDirectory
        {
            get { return dataDirectoryTextBox.Text; }
        }

        private void BrowseButtonClick(object sender, EventArgs e)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = dataDirectoryTextBox.Text })
            {
                if (dialog.ShowDialog(this) == DialogResult.OK)
                    dataDirectoryTextBox.Text = dialog.SelectedPath;
            }
        }

        private void CheckOkButtonStatus(object sender, EventArgs e)
        {
            okButton.Enabled = !string.IsNullOrEmpty(userIdTextBox.Text)
                               && !string.IsNullOrEmpty(passwordTextBox1.Text)
                               && passwordTextBox1.Text == passwordTextBox2.Text
                               && !string.IsNullOrEmpty(dataDirectoryTextBox.Text);
        }
    }
}
