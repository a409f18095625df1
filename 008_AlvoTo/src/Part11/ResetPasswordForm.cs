/*
 * A dialog in which a user proves their current password and chooses a new one, comparing hashes
 * rather than plain text. OK is enabled only when every field is filled and the two new entries
 * match. OkButtonClick then closes the dialog with OK only on success, leaving the new hash in
 * NewPassWord.
 */
using System;
using System.Windows.Forms;
using Cassandra.Framework.Cryptography.Core;
using DevComponents.DotNetBar;

namespace AlvoTo.Part11
{
    /// <summary>
    /// A user changes their own password: the current one, checked against the stored hash, and
    /// the new one twice. NewPassWord is the new password's hash, as the user table keeps it and
    /// the login checks it (SHA-256).
    /// </summary>
    public partial class ResetPasswordForm : Office2007Form
    {
        private readonly string _passwordHash;

        public ResetPasswordForm(string pwd, string id, string name)
        {
            InitializeComponent();
            _passwordHash = pwd;
            userLabel.Text = string.Format("{0} ({1})", name, id);
        }

        public string NewPassWord { get; private set; }

        private static string Hash(string password)
        {
            return HashBuilder.Create(HashAlgorithmType.Sha256).ComputeHash(password);
        }

        private void CheckOkButtonStatus(object sender, EventArgs e)
        {
            okButton.Enabled = !string.IsNullOrEmpty(oldPasswordTextBox.Text)
                               && !string.IsNullOrEmpty(newPasswordTextBox1.Text)
                               && newPasswordTextBox1.Text == newPasswordTextBox2.Text;
        }

        private void OkButtonClick(object sender, EventArgs e)
        {
            // An empty stored hash rejects every attempt. The OK button sets no DialogResult, so
            // returning keeps the dialog open. Clearing the box also disables OK again through
            // TextChanged.
            if (string.IsNullOrEmpty(_passwordHash) || Hash(oldPasswordTextBox.Text) != _passwordHash)
            {
                MessageBoxEx.Show("The current password is not correct", "Change Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
                oldPasswordTextBox.Text = "";
                return;
            }
            // Compares the hash of the new password with the stored hash, so a reused password is
            // caught without knowing the old text.
            if (Hash(newPasswordTextBox1.Text) == _passwordHash)
            {
                MessageBoxEx.Show("The new password must differ from the current one", "Change Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
                newPasswordTextBox1.Text = newPasswordTextBox2.Text = "";
                return;
            }
            NewPassWord = Hash(newPasswordTextBox1.Text);
            DialogResult = DialogResult.OK;
        }
    }
}
