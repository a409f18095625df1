namespace AlvoTo.Editors
{
    partial class XAxisEditor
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
            this.titleLabel = new DevComponents.DotNetBar.LabelX();
            this.titleTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.titleFontLabel = new DevComponents.DotNetBar.LabelX();
            this.titleFontButton = new DevComponents.DotNetBar.ButtonX();
            this.labelFontLabel = new DevComponents.DotNetBar.LabelX();
            this.labelFontButton = new DevComponents.DotNetBar.ButtonX();
            this.fontLabel = new DevComponents.DotNetBar.LabelX();
            this.autoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.minimumLabel = new DevComponents.DotNetBar.LabelX();
            this.minimumInput = new DevComponents.Editors.DoubleInput();
            this.maximumLabel = new DevComponents.DotNetBar.LabelX();
            this.maximumInput = new DevComponents.Editors.DoubleInput();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.minimumInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.maximumInput)).BeginInit();
            this.SuspendLayout();
            // 
            // titleLabel
            // 
            this.titleLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.titleLabel.Location = new System.Drawing.Point(12, 12);
            this.titleLabel.Name = "titleLabel";
            this.titleLabel.Size = new System.Drawing.Size(90, 23);
            this.titleLabel.TabIndex = 0;
            this.titleLabel.Text = "Title";
            // 
            // titleTextBox
            // 
            this.titleTextBox.Border.Class = "TextBoxBorder";
            this.titleTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.titleTextBox.Location = new System.Drawing.Point(108, 14);
            this.titleTextBox.Name = "titleTextBox";
            this.titleTextBox.Size = new System.Drawing.Size(250, 20);
            this.titleTextBox.TabIndex = 1;
            // 
            // titleFontLabel
            // 
            this.titleFontLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.titleFontLabel.Location = new System.Drawing.Point(108, 40);
            this.titleFontLabel.Name = "titleFontLabel";
            this.titleFontLabel.Size = new System.Drawing.Size(170, 23);
            this.titleFontLabel.TabIndex = 2;
            this.titleFontLabel.Text = "";
            // 
            // titleFontButton
            // 
            this.titleFontButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.titleFontButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.titleFontButton.Location = new System.Drawing.Point(283, 40);
            this.titleFontButton.Name = "titleFontButton";
            this.titleFontButton.Size = new System.Drawing.Size(75, 23);
            this.titleFontButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.titleFontButton.TabIndex = 3;
            this.titleFontButton.Text = "Title font...";
            this.titleFontButton.Click += new System.EventHandler(this.titleFontButton_Click);
            // 
            // labelFontLabel
            // 
            this.labelFontLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelFontLabel.Location = new System.Drawing.Point(108, 68);
            this.labelFontLabel.Name = "labelFontLabel";
            this.labelFontLabel.Size = new System.Drawing.Size(170, 23);
            this.labelFontLabel.TabIndex = 4;
            this.labelFontLabel.Text = "";
            // 
            // labelFontButton
            // 
            this.labelFontButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.labelFontButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.labelFontButton.Location = new System.Drawing.Point(283, 68);
            this.labelFontButton.Name = "labelFontButton";
            this.labelFontButton.Size = new System.Drawing.Size(75, 23);
            this.labelFontButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.labelFontButton.TabIndex = 5;
            this.labelFontButton.Text = "Label font...";
            this.labelFontButton.Click += new System.EventHandler(this.labelFontButton_Click);
            // 
            // fontLabel
            // 
            this.fontLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.fontLabel.Location = new System.Drawing.Point(12, 40);
            this.fontLabel.Name = "fontLabel";
            this.fontLabel.Size = new System.Drawing.Size(90, 23);
            this.fontLabel.TabIndex = 6;
            this.fontLabel.Text = "Fonts";
            // 
            // autoRangeCheckBox
            // 
            this.autoRangeCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.autoRangeCheckBox.Location = new System.Drawing.Point(12, 100);
            this.autoRangeCheckBox.Name = "autoRangeCheckBox";
            this.autoRangeCheckBox.Size = new System.Drawing.Size(346, 23);
            this.autoRangeCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.autoRangeCheckBox.TabIndex = 7;
            this.autoRangeCheckBox.Text = "Automatic range";
            this.autoRangeCheckBox.CheckedChanged += new System.EventHandler(this.autoRangeCheckBox_CheckedChanged);
            // 
            // minimumLabel
            // 
            this.minimumLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.minimumLabel.Location = new System.Drawing.Point(12, 128);
            this.minimumLabel.Name = "minimumLabel";
            this.minimumLabel.Size = new System.Drawing.Size(90, 23);
            this.minimumLabel.TabIndex = 8;
            this.minimumLabel.Text = "Minimum";
            // 
            // minimumInput
            // 
            this.minimumInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.minimumInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.minimumInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.minimumInput.DisplayFormat = "0.######";
            this.minimumInput.Increment = 1D;
            this.minimumInput.Location = new System.Drawing.Point(108, 128);
            this.minimumInput.Name = "minimumInput";
            this.minimumInput.ShowUpDown = true;
            this.minimumInput.Size = new System.Drawing.Size(100, 20);
            this.minimumInput.TabIndex = 9;
            // 
            // maximumLabel
            // 
            this.maximumLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.maximumLabel.Location = new System.Drawing.Point(12, 154);
            this.maximumLabel.Name = "maximumLabel";
            this.maximumLabel.Size = new System.Drawing.Size(90, 23);
            this.maximumLabel.TabIndex = 10;
            this.maximumLabel.Text = "Maximum";
            // 
            // maximumInput
            // 
            this.maximumInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.maximumInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.maximumInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.maximumInput.DisplayFormat = "0.######";
            this.maximumInput.Increment = 1D;
            this.maximumInput.Location = new System.Drawing.Point(108, 154);
            this.maximumInput.Name = "maximumInput";
            this.maximumInput.ShowUpDown = true;
            this.maximumInput.Size = new System.Drawing.Size(100, 20);
            this.maximumInput.TabIndex = 11;
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.cancelButton.Location = new System.Drawing.Point(202, 190);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 35);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 12;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.okButton.Location = new System.Drawing.Point(283, 190);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 35);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.okButton.TabIndex = 13;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // XAxisEditor
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(370, 237);
            this.ControlBox = false;
            this.Controls.Add(this.titleLabel);
            this.Controls.Add(this.titleTextBox);
            this.Controls.Add(this.titleFontLabel);
            this.Controls.Add(this.titleFontButton);
            this.Controls.Add(this.labelFontLabel);
            this.Controls.Add(this.labelFontButton);
            this.Controls.Add(this.fontLabel);
            this.Controls.Add(this.autoRangeCheckBox);
            this.Controls.Add(this.minimumLabel);
            this.Controls.Add(this.minimumInput);
            this.Controls.Add(this.maximumLabel);
            this.Controls.Add(this.maximumInput);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "XAxisEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Axis";
            ((System.ComponentModel.ISupportInitialize)(this.minimumInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.maximumInput)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.LabelX titleLabel;
        private DevComponents.DotNetBar.Controls.TextBoxX titleTextBox;
        private DevComponents.DotNetBar.LabelX titleFontLabel;
        private DevComponents.DotNetBar.ButtonX titleFontButton;
        private DevComponents.DotNetBar.LabelX labelFontLabel;
        private DevComponents.DotNetBar.ButtonX labelFontButton;
        private DevComponents.DotNetBar.LabelX fontLabel;
        private DevComponents.DotNetBar.Controls.CheckBoxX autoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX minimumLabel;
        private DevComponents.Editors.DoubleInput minimumInput;
        private DevComponents.DotNetBar.LabelX maximumLabel;
        private DevComponents.Editors.DoubleInput maximumInput;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX okButton;
    }
}
