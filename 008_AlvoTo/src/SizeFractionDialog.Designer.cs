namespace AlvoTo
{
    partial class SizeFractionDialog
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
            this.lowerLimitLabel = new DevComponents.DotNetBar.LabelX();
            this.lowerLimitInput = new DevComponents.Editors.DoubleInput();
            this.lowerLimitUnits = new DevComponents.DotNetBar.LabelX();
            this.upperLimitLabel = new DevComponents.DotNetBar.LabelX();
            this.upperLimitInput = new DevComponents.Editors.DoubleInput();
            this.upperLimitUnits = new DevComponents.DotNetBar.LabelX();
            this.sizeLabel = new DevComponents.DotNetBar.LabelX();
            this.sizeInput = new DevComponents.Editors.DoubleInput();
            this.sizeUnits = new DevComponents.DotNetBar.LabelX();
            this.concentrationLabel = new DevComponents.DotNetBar.LabelX();
            this.concentrationInput = new DevComponents.Editors.DoubleInput();
            this.concentrationUnits = new DevComponents.DotNetBar.LabelX();
            this.dilutionLabel = new DevComponents.DotNetBar.LabelX();
            this.dilutionInput = new DevComponents.Editors.DoubleInput();
            this.dilutionUnits = new DevComponents.DotNetBar.LabelX();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.lowerLimitInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upperLimitInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.concentrationInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dilutionInput)).BeginInit();
            this.SuspendLayout();
            // 
            // lowerLimitLabel
            // 
            this.lowerLimitLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lowerLimitLabel.Location = new System.Drawing.Point(12, 12);
            this.lowerLimitLabel.Name = "lowerLimitLabel";
            this.lowerLimitLabel.Size = new System.Drawing.Size(100, 23);
            this.lowerLimitLabel.TabIndex = 0;
            this.lowerLimitLabel.Text = "Lower limit";
            // 
            // lowerLimitInput
            // 
            this.lowerLimitInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.lowerLimitInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lowerLimitInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.lowerLimitInput.DisplayFormat = "0.00";
            this.lowerLimitInput.Increment = 0.01D;
            this.lowerLimitInput.Location = new System.Drawing.Point(118, 12);
            this.lowerLimitInput.MinValue = 0D;
            this.lowerLimitInput.Name = "lowerLimitInput";
            this.lowerLimitInput.ShowUpDown = true;
            this.lowerLimitInput.Size = new System.Drawing.Size(110, 20);
            this.lowerLimitInput.TabIndex = 1;
            this.lowerLimitInput.ValueChanged += new System.EventHandler(this.input_ValueChanged);
            // 
            // lowerLimitUnits
            // 
            this.lowerLimitUnits.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lowerLimitUnits.Location = new System.Drawing.Point(234, 12);
            this.lowerLimitUnits.Name = "lowerLimitUnits";
            this.lowerLimitUnits.Size = new System.Drawing.Size(90, 23);
            this.lowerLimitUnits.TabIndex = 2;
            this.lowerLimitUnits.Text = "nA";
            // 
            // upperLimitLabel
            // 
            this.upperLimitLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.upperLimitLabel.Location = new System.Drawing.Point(12, 38);
            this.upperLimitLabel.Name = "upperLimitLabel";
            this.upperLimitLabel.Size = new System.Drawing.Size(100, 23);
            this.upperLimitLabel.TabIndex = 3;
            this.upperLimitLabel.Text = "Upper limit";
            // 
            // upperLimitInput
            // 
            this.upperLimitInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.upperLimitInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.upperLimitInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.upperLimitInput.DisplayFormat = "0.00";
            this.upperLimitInput.Increment = 0.01D;
            this.upperLimitInput.Location = new System.Drawing.Point(118, 38);
            this.upperLimitInput.MinValue = 0D;
            this.upperLimitInput.Name = "upperLimitInput";
            this.upperLimitInput.ShowUpDown = true;
            this.upperLimitInput.Size = new System.Drawing.Size(110, 20);
            this.upperLimitInput.TabIndex = 4;
            this.upperLimitInput.ValueChanged += new System.EventHandler(this.input_ValueChanged);
            // 
            // upperLimitUnits
            // 
            this.upperLimitUnits.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.upperLimitUnits.Location = new System.Drawing.Point(234, 38);
            this.upperLimitUnits.Name = "upperLimitUnits";
            this.upperLimitUnits.Size = new System.Drawing.Size(90, 23);
            this.upperLimitUnits.TabIndex = 5;
            this.upperLimitUnits.Text = "nA";
            // 
            // sizeLabel
            // 
            this.sizeLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sizeLabel.Location = new System.Drawing.Point(12, 64);
            this.sizeLabel.Name = "sizeLabel";
            this.sizeLabel.Size = new System.Drawing.Size(100, 23);
            this.sizeLabel.TabIndex = 6;
            this.sizeLabel.Text = "Particle size";
            // 
            // sizeInput
            // 
            this.sizeInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.sizeInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sizeInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.sizeInput.DisplayFormat = "0";
            this.sizeInput.Increment = 1D;
            this.sizeInput.Location = new System.Drawing.Point(118, 64);
            this.sizeInput.MinValue = 0D;
            this.sizeInput.Name = "sizeInput";
            this.sizeInput.ShowUpDown = true;
            this.sizeInput.Size = new System.Drawing.Size(110, 20);
            this.sizeInput.TabIndex = 7;
            this.sizeInput.ValueChanged += new System.EventHandler(this.input_ValueChanged);
            // 
            // sizeUnits
            // 
            this.sizeUnits.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sizeUnits.Location = new System.Drawing.Point(234, 64);
            this.sizeUnits.Name = "sizeUnits";
            this.sizeUnits.Size = new System.Drawing.Size(90, 23);
            this.sizeUnits.TabIndex = 8;
            this.sizeUnits.Text = "nm";
            // 
            // concentrationLabel
            // 
            this.concentrationLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.concentrationLabel.Location = new System.Drawing.Point(12, 90);
            this.concentrationLabel.Name = "concentrationLabel";
            this.concentrationLabel.Size = new System.Drawing.Size(100, 23);
            this.concentrationLabel.TabIndex = 9;
            this.concentrationLabel.Text = "Concentration";
            // 
            // concentrationInput
            // 
            this.concentrationInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.concentrationInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.concentrationInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.concentrationInput.DisplayFormat = "0";
            this.concentrationInput.Increment = 1000000D;
            this.concentrationInput.Location = new System.Drawing.Point(118, 90);
            this.concentrationInput.MinValue = 0D;
            this.concentrationInput.Name = "concentrationInput";
            this.concentrationInput.ShowUpDown = true;
            this.concentrationInput.Size = new System.Drawing.Size(110, 20);
            this.concentrationInput.TabIndex = 10;
            this.concentrationInput.ValueChanged += new System.EventHandler(this.input_ValueChanged);
            // 
            // concentrationUnits
            // 
            this.concentrationUnits.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.concentrationUnits.Location = new System.Drawing.Point(234, 90);
            this.concentrationUnits.Name = "concentrationUnits";
            this.concentrationUnits.Size = new System.Drawing.Size(90, 23);
            this.concentrationUnits.TabIndex = 11;
            this.concentrationUnits.Text = "particles/mL";
            // 
            // dilutionLabel
            // 
            this.dilutionLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.dilutionLabel.Location = new System.Drawing.Point(12, 116);
            this.dilutionLabel.Name = "dilutionLabel";
            this.dilutionLabel.Size = new System.Drawing.Size(100, 23);
            this.dilutionLabel.TabIndex = 12;
            this.dilutionLabel.Text = "Dilution";
            // 
            // dilutionInput
            // 
            this.dilutionInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.dilutionInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.dilutionInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.dilutionInput.DisplayFormat = "0.##";
            this.dilutionInput.Increment = 1D;
            this.dilutionInput.Location = new System.Drawing.Point(118, 116);
            this.dilutionInput.Name = "dilutionInput";
            this.dilutionInput.ShowUpDown = true;
            this.dilutionInput.Size = new System.Drawing.Size(110, 20);
            this.dilutionInput.TabIndex = 13;
            this.dilutionInput.MinValue = 1D;
            this.dilutionInput.ValueChanged += new System.EventHandler(this.input_ValueChanged);
            // 
            // dilutionUnits
            // 
            this.dilutionUnits.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.dilutionUnits.Location = new System.Drawing.Point(234, 116);
            this.dilutionUnits.Name = "dilutionUnits";
            this.dilutionUnits.Size = new System.Drawing.Size(90, 23);
            this.dilutionUnits.TabIndex = 14;
            this.dilutionUnits.Text = "x";
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.cancelButton.Location = new System.Drawing.Point(172, 150);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 35);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 15;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.okButton.Location = new System.Drawing.Point(253, 150);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 35);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.okButton.TabIndex = 16;
            this.okButton.Text = "OK";
            this.okButton.Enabled = false;
            // 
            // SizeFractionDialog
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(340, 197);
            this.ControlBox = false;
            this.Controls.Add(this.lowerLimitLabel);
            this.Controls.Add(this.lowerLimitInput);
            this.Controls.Add(this.lowerLimitUnits);
            this.Controls.Add(this.upperLimitLabel);
            this.Controls.Add(this.upperLimitInput);
            this.Controls.Add(this.upperLimitUnits);
            this.Controls.Add(this.sizeLabel);
            this.Controls.Add(this.sizeInput);
            this.Controls.Add(this.sizeUnits);
            this.Controls.Add(this.concentrationLabel);
            this.Controls.Add(this.concentrationInput);
            this.Controls.Add(this.concentrationUnits);
            this.Controls.Add(this.dilutionLabel);
            this.Controls.Add(this.dilutionInput);
            this.Controls.Add(this.dilutionUnits);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "SizeFractionDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Calibration Fraction";
            ((System.ComponentModel.ISupportInitialize)(this.lowerLimitInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upperLimitInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.concentrationInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dilutionInput)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.LabelX lowerLimitLabel;
        private DevComponents.Editors.DoubleInput lowerLimitInput;
        private DevComponents.DotNetBar.LabelX lowerLimitUnits;
        private DevComponents.DotNetBar.LabelX upperLimitLabel;
        private DevComponents.Editors.DoubleInput upperLimitInput;
        private DevComponents.DotNetBar.LabelX upperLimitUnits;
        private DevComponents.DotNetBar.LabelX sizeLabel;
        private DevComponents.Editors.DoubleInput sizeInput;
        private DevComponents.DotNetBar.LabelX sizeUnits;
        private DevComponents.DotNetBar.LabelX concentrationLabel;
        private DevComponents.Editors.DoubleInput concentrationInput;
        private DevComponents.DotNetBar.LabelX concentrationUnits;
        private DevComponents.DotNetBar.LabelX dilutionLabel;
        private DevComponents.Editors.DoubleInput dilutionInput;
        private DevComponents.DotNetBar.LabelX dilutionUnits;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX okButton;
    }
}
