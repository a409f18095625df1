namespace AlvoTo.Part11
{
    partial class ResetPasswordForm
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
            this.userLabel = new DevComponents.DotNetBar.LabelX();
            this.oldPasswordTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.newPasswordTextBox1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.newPasswordTextBox2 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // userLabel
            // 
            this.userLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.userLabel.Location = new System.Drawing.Point(12, 9);
            this.userLabel.Name = "userLabel";
            this.userLabel.Size = new System.Drawing.Size(260, 23);
            this.userLabel.TabIndex = 0;
            // 
            // oldPasswordTextBox
            // 
            this.oldPasswordTextBox.Border.Class = "TextBoxBorder";
            this.oldPasswordTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.oldPasswordTextBox.Location = new System.Drawing.Point(12, 38);
            this.oldPasswordTextBox.Name = "oldPasswordTextBox";
            this.oldPasswordTextBox.Size = new System.Drawing.Size(260, 20);
            this.oldPasswordTextBox.TabIndex = 1;
            this.oldPasswordTextBox.UseSystemPasswordChar = true;
            this.oldPasswordTextBox.WatermarkText = "Current Password";
            this.oldPasswordTextBox.TextChanged += new System.EventHandler(this.CheckOkButtonStatus);
            // 
            // newPasswordTextBox1
            // 
            this.newPasswordTextBox1.Border.Class = "TextBoxBorder";
            this.newPasswordTextBox1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.newPasswordTextBox1.Location = new System.Drawing.Point(12, 64);
            this.newPasswordTextBox1.Name = "newPasswordTextBox1";
            this.newPasswordTextBox1.Size = new System.Drawing.Size(260, 20);
            this.newPasswordTextBox1.TabIndex = 2;
            this.newPasswordTextBox1.UseSystemPasswordChar = true;
            this.newPasswordTextBox1.WatermarkText = "New Password";
            this.newPasswordTextBox1.TextChanged += new System.EventHandler(this.CheckOkButtonStatus);
            // 
            // newPasswordTextBox2
            // 
            this.newPasswordTextBox2.Border.Class = "TextBoxBorder";
            this.newPasswordTextBox2.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.newPasswordTextBox2.Location = new System.Drawing.Point(12, 90);
            this.newPasswordTextBox2.Name = "newPasswordTextBox2";
            this.newPasswordTextBox2.Size = new System.Drawing.Size(260, 20);
            this.newPasswordTextBox2.TabIndex = 3;
            this.newPasswordTextBox2.UseSystemPasswordChar = true;
            this.newPasswordTextBox2.WatermarkText = "Confirm New Password";
            this.newPasswordTextBox2.TextChanged += new System.EventHandler(this.CheckOkButtonStatus);
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.cancelButton.Location = new System.Drawing.Point(116, 122);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 35);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 5;
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.Enabled = false;
            this.okButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.okButton.Location = new System.Drawing.Point(197, 122);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 35);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.okButton.TabIndex = 4;
            this.okButton.Click += new System.EventHandler(this.OkButtonClick);
            // 
            // ResetPasswordForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(284, 169);
            this.ControlBox = false;
            this.Controls.Add(this.userLabel);
            this.Controls.Add(this.oldPasswordTextBox);
            this.Controls.Add(this.newPasswordTextBox1);
            this.Controls.Add(this.newPasswordTextBox2);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ResetPasswordForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Change Password";
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.LabelX userLabel;
        private DevComponents.DotNetBar.Controls.TextBoxX oldPasswordTextBox;
        private DevComponents.DotNetBar.Controls.TextBoxX newPasswordTextBox1;
        private DevComponents.DotNetBar.Controls.TextBoxX newPasswordTextBox2;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX okButton;
    }
}
