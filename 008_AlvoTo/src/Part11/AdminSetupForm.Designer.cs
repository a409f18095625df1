namespace AlvoTo.Part11
{
    partial class AdminSetupForm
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
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.userIdTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.passwordTextBox1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.passwordTextBox2 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.dataDirectoryTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.browseButton = new DevComponents.DotNetBar.ButtonX();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(12, 9);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(320, 23);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "Set up the administrator and the data directory";
            // 
            // userIdTextBox
            // 
            this.userIdTextBox.Border.Class = "TextBoxBorder";
            this.userIdTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.userIdTextBox.Location = new System.Drawing.Point(12, 38);
            this.userIdTextBox.MaxLength = 20;
            this.userIdTextBox.Name = "userIdTextBox";
            this.userIdTextBox.Size = new System.Drawing.Size(320, 20);
            this.userIdTextBox.TabIndex = 1;
            this.userIdTextBox.WatermarkText = "Administrator User ID";
            this.userIdTextBox.TextChanged += new System.EventHandler(this.CheckOkButtonStatus);
            // 
            // passwordTextBox1
            // 
            this.passwordTextBox1.Border.Class = "TextBoxBorder";
            this.passwordTextBox1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.passwordTextBox1.Location = new System.Drawing.Point(12, 64);
            this.passwordTextBox1.Name = "passwordTextBox1";
            this.passwordTextBox1.Size = new System.Drawing.Size(320, 20);
            this.passwordTextBox1.TabIndex = 2;
            this.passwordTextBox1.UseSystemPasswordChar = true;
            this.passwordTextBox1.WatermarkText = "Password";
            this.passwordTextBox1.TextChanged += new System.EventHandler(this.CheckOkButtonStatus);
            // 
            // passwordTextBox2
            // 
            this.passwordTextBox2.Border.Class = "TextBoxBorder";
            this.passwordTextBox2.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.passwordTextBox2.Location = new System.Drawing.Point(12, 90);
            this.passwordTextBox2.Name = "passwordTextBox2";
            this.passwordTextBox2.Size = new System.Drawing.Size(320, 20);
            this.passwordTextBox2.TabIndex = 3;
            this.passwordTextBox2.UseSystemPasswordChar = true;
            this.passwordTextBox2.WatermarkText = "Confirm Password";
            this.passwordTextBox2.TextChanged += new System.EventHandler(this.CheckOkButtonStatus);
            // 
            // dataDirectoryTextBox
            // 
            this.dataDirectoryTextBox.Border.Class = "TextBoxBorder";
            this.dataDirectoryTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.dataDirectoryTextBox.Location = new System.Drawing.Point(12, 116);
            this.dataDirectoryTextBox.Name = "dataDirectoryTextBox";
            this.dataDirectoryTextBox.Size = new System.Drawing.Size(284, 20);
            this.dataDirectoryTextBox.TabIndex = 4;
            this.dataDirectoryTextBox.WatermarkText = "Data Directory";
            this.dataDirectoryTextBox.TextChanged += new System.EventHandler(this.CheckOkButtonStatus);
            // 
            // browseButton
            // 
            this.browseButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.browseButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.browseButton.Location = new System.Drawing.Point(302, 115);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(30, 22);
            this.browseButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.browseButton.TabIndex = 5;
            this.browseButton.Text = "...";
            this.browseButton.Click += new System.EventHandler(this.BrowseButtonClick);
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.cancelButton.Location = new System.Drawing.Point(176, 148);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 35);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 7;
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Enabled = false;
            this.okButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.okButton.Location = new System.Drawing.Point(257, 148);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 35);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.okButton.TabIndex = 6;
            // 
            // AdminSetupForm
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(344, 195);
            this.ControlBox = false;
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.userIdTextBox);
            this.Controls.Add(this.passwordTextBox1);
            this.Controls.Add(this.passwordTextBox2);
            this.Controls.Add(this.dataDirectoryTextBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AdminSetupForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Part 11 Setup";
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.Controls.TextBoxX userIdTextBox;
        private DevComponents.DotNetBar.Controls.TextBoxX passwordTextBox1;
        private DevComponents.DotNetBar.Controls.TextBoxX passwordTextBox2;
        private DevComponents.DotNetBar.Controls.TextBoxX dataDirectoryTextBox;
        private DevComponents.DotNetBar.ButtonX browseButton;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX okButton;
    }
}
