using DevComponents.DotNetBar;

namespace AlvoTo
{
    /// <summary>
    /// Tells the user about an update: the version installed and what the update server sent
    /// about the new one. With an update available, OK (Install) starts the installer and
    /// Cancel leaves it for later; otherwise the notice only closes.
    /// </summary>
    public partial class UpdateNotice : OfficeForm
    {
        public UpdateNotice(string installedVersion, string updates, bool updateAvailable)
        {
            InitializeComponent();
            versionLabel.Text = "Installed version: " + installedVersion;
            updatesTextBox.Text = (updates ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n");
            installButton.Visible = updateAvailable;
            messageLabel.Text = updateAvailable ? "A new version is available. Install it now?" : "This is the latest version.";
            laterButton.Text = updateAvailable ? "Later" : "Close";
            ActiveControl = updateAvailable ? installButton : laterButton;
        }
    }
}
