namespace AlvoTo.Editors
{
    partial class ChartLegendEditor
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
            this.colourLabel = new DevComponents.DotNetBar.LabelX();
            this.colourButton = new DevComponents.DotNetBar.ColorPickerButton();
            this.opacityLabel = new DevComponents.DotNetBar.LabelX();
            this.opacityInput = new DevComponents.Editors.IntegerInput();
            this.borderLabel = new DevComponents.DotNetBar.LabelX();
            this.borderInput = new DevComponents.Editors.IntegerInput();
            this.legendFontLabel = new DevComponents.DotNetBar.LabelX();
            this.fontLabel = new DevComponents.DotNetBar.LabelX();
            this.fontButton = new DevComponents.DotNetBar.ButtonX();
            this.dropLinesCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.applyToAllCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.opacityInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderInput)).BeginInit();
            this.SuspendLayout();
            // 
            // labelLabel
            // 
            this.labelLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelLabel.Location = new System.Drawing.Point(12, 12);
            this.labelLabel.Name = "labelLabel";
            this.labelLabel.Size = new System.Drawing.Size(110, 23);
            this.labelLabel.TabIndex = 0;
            this.labelLabel.Text = "Label";
            // 
            // labelTextBox
            // 
            this.labelTextBox.Border.Class = "TextBoxBorder";
            this.labelTextBox.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelTextBox.Location = new System.Drawing.Point(128, 14);
            this.labelTextBox.Name = "labelTextBox";
            this.labelTextBox.Size = new System.Drawing.Size(230, 20);
            this.labelTextBox.TabIndex = 1;
            // 
            // colourLabel
            // 
            this.colourLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.colourLabel.Location = new System.Drawing.Point(12, 40);
            this.colourLabel.Name = "colourLabel";
            this.colourLabel.Size = new System.Drawing.Size(110, 23);
            this.colourLabel.TabIndex = 2;
            this.colourLabel.Text = "Colour";
            // 
            // colourButton
            // 
            this.colourButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.colourButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.colourButton.Location = new System.Drawing.Point(128, 40);
            this.colourButton.Name = "colourButton";
            this.colourButton.Size = new System.Drawing.Size(80, 23);
            this.colourButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.colourButton.TabIndex = 3;
            // 
            // opacityLabel
            // 
            this.opacityLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.opacityLabel.Location = new System.Drawing.Point(12, 68);
            this.opacityLabel.Name = "opacityLabel";
            this.opacityLabel.Size = new System.Drawing.Size(110, 23);
            this.opacityLabel.TabIndex = 4;
            this.opacityLabel.Text = "Fill opacity (0-255)";
            // 
            // opacityInput
            // 
            this.opacityInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.opacityInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.opacityInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.opacityInput.Location = new System.Drawing.Point(128, 68);
            this.opacityInput.MinValue = 0;
            this.opacityInput.Name = "opacityInput";
            this.opacityInput.ShowUpDown = true;
            this.opacityInput.Size = new System.Drawing.Size(80, 20);
            this.opacityInput.TabIndex = 5;
            this.opacityInput.MaxValue = 255;
            // 
            // borderLabel
            // 
            this.borderLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.borderLabel.Location = new System.Drawing.Point(12, 94);
            this.borderLabel.Name = "borderLabel";
            this.borderLabel.Size = new System.Drawing.Size(110, 23);
            this.borderLabel.TabIndex = 6;
            this.borderLabel.Text = "Border thickness";
            // 
            // borderInput
            // 
            this.borderInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.borderInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.borderInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.borderInput.Location = new System.Drawing.Point(128, 94);
            this.borderInput.MinValue = 0;
            this.borderInput.Name = "borderInput";
            this.borderInput.ShowUpDown = true;
            this.borderInput.Size = new System.Drawing.Size(80, 20);
            this.borderInput.TabIndex = 7;
            this.borderInput.MaxValue = 20;
            // 
            // legendFontLabel
            // 
            this.legendFontLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.legendFontLabel.Location = new System.Drawing.Point(12, 120);
            this.legendFontLabel.Name = "legendFontLabel";
            this.legendFontLabel.Size = new System.Drawing.Size(110, 23);
            this.legendFontLabel.TabIndex = 8;
            this.legendFontLabel.Text = "Legend font";
            // 
            // fontLabel
            // 
            this.fontLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.fontLabel.Location = new System.Drawing.Point(128, 120);
            this.fontLabel.Name = "fontLabel";
            this.fontLabel.Size = new System.Drawing.Size(150, 23);
            this.fontLabel.TabIndex = 9;
            this.fontLabel.Text = "";
            // 
            // fontButton
            // 
            this.fontButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.fontButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.fontButton.Location = new System.Drawing.Point(283, 120);
            this.fontButton.Name = "fontButton";
            this.fontButton.Size = new System.Drawing.Size(75, 23);
            this.fontButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.fontButton.TabIndex = 10;
            this.fontButton.Text = "Font...";
            this.fontButton.Click += new System.EventHandler(this.fontButton_Click);
            // 
            // dropLinesCheckBox
            // 
            this.dropLinesCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.dropLinesCheckBox.Location = new System.Drawing.Point(12, 148);
            this.dropLinesCheckBox.Name = "dropLinesCheckBox";
            this.dropLinesCheckBox.Size = new System.Drawing.Size(346, 23);
            this.dropLinesCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.dropLinesCheckBox.TabIndex = 11;
            this.dropLinesCheckBox.Text = "Drop lines";
            // 
            // applyToAllCheckBox
            // 
            this.applyToAllCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.applyToAllCheckBox.Location = new System.Drawing.Point(12, 174);
            this.applyToAllCheckBox.Name = "applyToAllCheckBox";
            this.applyToAllCheckBox.Size = new System.Drawing.Size(346, 23);
            this.applyToAllCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.applyToAllCheckBox.TabIndex = 12;
            this.applyToAllCheckBox.Text = "Apply these attributes to all datasets";
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.cancelButton.Location = new System.Drawing.Point(202, 210);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 35);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 13;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.okButton.Location = new System.Drawing.Point(283, 210);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 35);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.okButton.TabIndex = 14;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // ChartLegendEditor
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(370, 257);
            this.ControlBox = false;
            this.Controls.Add(this.labelLabel);
            this.Controls.Add(this.labelTextBox);
            this.Controls.Add(this.colourLabel);
            this.Controls.Add(this.colourButton);
            this.Controls.Add(this.opacityLabel);
            this.Controls.Add(this.opacityInput);
            this.Controls.Add(this.borderLabel);
            this.Controls.Add(this.borderInput);
            this.Controls.Add(this.legendFontLabel);
            this.Controls.Add(this.fontLabel);
            this.Controls.Add(this.fontButton);
            this.Controls.Add(this.dropLinesCheckBox);
            this.Controls.Add(this.applyToAllCheckBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ChartLegendEditor";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Dataset";
            ((System.ComponentModel.ISupportInitialize)(this.opacityInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.borderInput)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.LabelX labelLabel;
        private DevComponents.DotNetBar.Controls.TextBoxX labelTextBox;
        private DevComponents.DotNetBar.LabelX colourLabel;
        private DevComponents.DotNetBar.ColorPickerButton colourButton;
        private DevComponents.DotNetBar.LabelX opacityLabel;
        private DevComponents.Editors.IntegerInput opacityInput;
        private DevComponents.DotNetBar.LabelX borderLabel;
        private DevComponents.Editors.IntegerInput borderInput;
        private DevComponents.DotNetBar.LabelX legendFontLabel;
        private DevComponents.DotNetBar.LabelX fontLabel;
        private DevComponents.DotNetBar.ButtonX fontButton;
        private DevComponents.DotNetBar.Controls.CheckBoxX dropLinesCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX applyToAllCheckBox;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX okButton;
    }
}
