namespace AlvoTo
{
    partial class DataOutputSettings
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
            this.directoryLabel = new DevComponents.DotNetBar.LabelX();
            this.directoryTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.browseButton = new DevComponents.DotNetBar.ButtonX();
            this.subDirectoriesCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // directoryLabel
            // 
            this.directoryLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.directoryLabel.Location = new System.Drawing.Point(12, 12);
            this.directoryLabel.Name = "directoryLabel";
            this.directoryLabel.Size = new System.Drawing.Size(100, 23);
            this.directoryLabel.TabIndex = 0;
            this.directoryLabel.Text = "Data directory";
            // 
            // directoryTextBox
            // 
            this.directoryTextBox.Border.Class = "TextBoxBorder";
            this.directoryTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.directoryTextBox.Location = new System.Drawing.Point(12, 38);
            this.directoryTextBox.Name = "directoryTextBox";
            this.directoryTextBox.Size = new System.Drawing.Size(330, 20);
            this.directoryTextBox.TabIndex = 1;
            // 
            // browseButton
            // 
            this.browseButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.browseButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.browseButton.Location = new System.Drawing.Point(348, 36);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new System.Drawing.Size(75, 23);
            this.browseButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.browseButton.TabIndex = 2;
            this.browseButton.Text = "Browse...";
            this.browseButton.Click += new System.EventHandler(this.browseButton_Click);
            // 
            // subDirectoriesCheckBox
            // 
            this.subDirectoriesCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.subDirectoriesCheckBox.Location = new System.Drawing.Point(12, 68);
            this.subDirectoriesCheckBox.Name = "subDirectoriesCheckBox";
            this.subDirectoriesCheckBox.Size = new System.Drawing.Size(411, 23);
            this.subDirectoriesCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.subDirectoriesCheckBox.TabIndex = 3;
            this.subDirectoriesCheckBox.Text = "Put a repeated sample into a new numbered sub-directory";
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.cancelButton.Location = new System.Drawing.Point(267, 103);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 35);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 5;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.okButton.Location = new System.Drawing.Point(348, 103);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 35);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.okButton.TabIndex = 4;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // DataOutputSettings
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(435, 150);
            this.ControlBox = false;
            this.Controls.Add(this.directoryLabel);
            this.Controls.Add(this.directoryTextBox);
            this.Controls.Add(this.browseButton);
            this.Controls.Add(this.subDirectoriesCheckBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DataOutputSettings";
            this.ShowInTaskbar = false;
            this.Text = "Data Output";
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.LabelX directoryLabel;
        private DevComponents.DotNetBar.Controls.TextBoxX directoryTextBox;
        private DevComponents.DotNetBar.ButtonX browseButton;
        private DevComponents.DotNetBar.Controls.CheckBoxX subDirectoriesCheckBox;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX okButton;
    }
}
