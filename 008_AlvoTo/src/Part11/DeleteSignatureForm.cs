using System;
using DevComponents.DotNetBar;

namespace AlvoTo.Part11
{
    /// <summary>
    /// Asks for the user ID and password before a group's signatures are deleted. The caller
    /// checks them against the logged-in user.
    /// </summary>
    public partial class DeleteSignatureForm : Office2007Form
    {
        public DeleteSignatureForm()
        {
            InitializeComponent();
        }

        public string UserID
        {
            get { return userIdTextBox.Text; }
        }

        public string Password
        {
            get { return passwordTextBox.Text; }
        }

        private void CheckOkButtonStatus(object sender, EventArgs e)
        {
            okButton.Enabled = !string.IsNullOrEmpty(userIdTextBox.Text) && !string.IsNullOrEmpty(passwordTextBox.Text);
        }
    }
}
