namespace AlvoTo
{
    partial class UpdateNotice
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.messageLabel = new DevComponents.DotNetBar.LabelX();
            this.versionLabel = new DevComponents.DotNetBar.LabelX();
            this.updatesTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.laterButton = new DevComponents.DotNetBar.ButtonX();
            this.installButton = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // messageLabel
            // 
            this.messageLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.messageLabel.Location = new System.Drawing.Point(12, 12);
            this.messageLabel.Name = "messageLabel";
            this.messageLabel.Size = new System.Drawing.Size(396, 23);
            this.messageLabel.TabIndex = 0;
            this.messageLabel.Text = "";
            // 
            // versionLabel
            // 
            this.versionLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.versionLabel.Location = new System.Drawing.Point(12, 38);
            this.versionLabel.Name = "versionLabel";
            this.versionLabel.Size = new System.Drawing.Size(396, 23);
            this.versionLabel.TabIndex = 1;
            this.versionLabel.Text = "";
            // 
            // updatesTextBox
            // 
            this.updatesTextBox.Border.Class = "TextBoxBorder";
            this.updatesTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.updatesTextBox.Location = new System.Drawing.Point(12, 66);
            this.updatesTextBox.Name = "updatesTextBox";
            this.updatesTextBox.Size = new System.Drawing.Size(396, 160);
            this.updatesTextBox.TabIndex = 2;
            this.updatesTextBox.Multiline = true;
            this.updatesTextBox.ReadOnly = true;
            this.updatesTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // laterButton
            // 
            this.laterButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.laterButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.laterButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.laterButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.laterButton.Location = new System.Drawing.Point(252, 238);
            this.laterButton.Name = "laterButton";
            this.laterButton.Size = new System.Drawing.Size(75, 35);
            this.laterButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.laterButton.TabIndex = 3;
            this.laterButton.Text = "Later";
            // 
            // installButton
            // 
            this.installButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.installButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.installButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.installButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.installButton.Location = new System.Drawing.Point(333, 238);
            this.installButton.Name = "installButton";
            this.installButton.Size = new System.Drawing.Size(75, 35);
            this.installButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.installButton.TabIndex = 4;
            this.installButton.Text = "Install";
            // 
            // UpdateNotice
            // 
            this.AcceptButton = this.installButton;
            this.CancelButton = this.laterButton;
            this.ClientSize = new System.Drawing.Size(420, 285);
            this.ControlBox = false;
            this.Controls.Add(this.messageLabel);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.updatesTextBox);
            this.Controls.Add(this.laterButton);
            this.Controls.Add(this.installButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "UpdateNotice";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Update";
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.LabelX messageLabel;
        private DevComponents.DotNetBar.LabelX versionLabel;
        private DevComponents.DotNetBar.Controls.TextBoxX updatesTextBox;
        private DevComponents.DotNetBar.ButtonX laterButton;
        private DevComponents.DotNetBar.ButtonX installButton;
    }
}
