namespace AlvoTo
{
    partial class AnalysisGroupRename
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
            this.labelLabel = new DevComponents.DotNetBar.LabelX();
            this.labelTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            this.SuspendLayout();
            // 
            // labelLabel
            // 
            this.labelLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelLabel.Location = new System.Drawing.Point(12, 12);
            this.labelLabel.Name = "labelLabel";
            this.labelLabel.Size = new System.Drawing.Size(90, 23);
            this.labelLabel.TabIndex = 0;
            this.labelLabel.Text = "Group name";
            // 
            // labelTextBox
            // 
            this.labelTextBox.Border.Class = "TextBoxBorder";
            this.labelTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelTextBox.Location = new System.Drawing.Point(108, 14);
            this.labelTextBox.Name = "labelTextBox";
            this.labelTextBox.Size = new System.Drawing.Size(220, 20);
            this.labelTextBox.TabIndex = 1;
            this.labelTextBox.TextChanged += new System.EventHandler(this.labelTextBox_TextChanged);
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.cancelButton.Location = new System.Drawing.Point(172, 48);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 35);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 2;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.okButton.Location = new System.Drawing.Point(253, 48);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 35);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.okButton.TabIndex = 3;
            this.okButton.Text = "OK";
            this.okButton.Enabled = false;
            // 
            // AnalysisGroupRename
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(340, 95);
            this.ControlBox = false;
            this.Controls.Add(this.labelLabel);
            this.Controls.Add(this.labelTextBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AnalysisGroupRename";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Rename Analysis Group";
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.LabelX labelLabel;
        private DevComponents.DotNetBar.Controls.TextBoxX labelTextBox;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX okButton;
    }
}
