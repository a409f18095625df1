namespace AlvoTo
{
    partial class ConcentrationFractionDialog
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
            this.buttonX2 = new DevComponents.DotNetBar.ButtonX();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            this.applyToAllCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.lowerLimitInput = new DevComponents.Editors.DoubleInput();
            this.upperLimitInput = new DevComponents.Editors.DoubleInput();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.lowerUnits = new DevComponents.DotNetBar.LabelX();
            this.upperUnits = new DevComponents.DotNetBar.LabelX();
            ((System.ComponentModel.ISupportInitialize)(this.lowerLimitInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.upperLimitInput)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonX2
            // 
            this.buttonX2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.buttonX2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.buttonX2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonX2.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.buttonX2.Location = new System.Drawing.Point(57, 99);
            this.buttonX2.Name = "buttonX2";
            this.buttonX2.Size = new System.Drawing.Size(75, 35);
            this.buttonX2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.buttonX2.TabIndex = 6;
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.Enabled = false;
            this.okButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.okButton.Location = new System.Drawing.Point(138, 99);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 35);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.okButton.TabIndex = 5;
            // 
            // applyToAllCheckBox
            // 
            this.applyToAllCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.applyToAllCheckBox.Location = new System.Drawing.Point(31, 61);
            this.applyToAllCheckBox.Name = "applyToAllCheckBox";
            this.applyToAllCheckBox.Size = new System.Drawing.Size(204, 23);
            this.applyToAllCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.applyToAllCheckBox.TabIndex = 4;
            this.applyToAllCheckBox.Text = "Apply to all viewed datasets?";
            // 
            // lowerLimitInput
            // 
            this.lowerLimitInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.lowerLimitInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lowerLimitInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.lowerLimitInput.DisplayFormat = "0";
            this.lowerLimitInput.Increment = 1D;
            this.lowerLimitInput.Location = new System.Drawing.Point(107, 12);
            this.lowerLimitInput.MinValue = 0D;
            this.lowerLimitInput.Name = "lowerLimitInput";
            this.lowerLimitInput.ShowUpDown = true;
            this.lowerLimitInput.Size = new System.Drawing.Size(68, 20);
            this.lowerLimitInput.TabIndex = 7;
            this.lowerLimitInput.ValueChanged += new System.EventHandler(this.lowerLimitInput_ValueChanged);
            // 
            // upperLimitInput
            // 
            this.upperLimitInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.upperLimitInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.upperLimitInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.upperLimitInput.DisplayFormat = "0";
            this.upperLimitInput.Increment = 1D;
            this.upperLimitInput.Location = new System.Drawing.Point(107, 38);
            this.upperLimitInput.MinValue = 0D;
            this.upperLimitInput.Name = "upperLimitInput";
            this.upperLimitInput.ShowUpDown = true;
            this.upperLimitInput.Size = new System.Drawing.Size(68, 20);
            this.upperLimitInput.TabIndex = 8;
            this.upperLimitInput.ValueChanged += new System.EventHandler(this.upperLimitInput_ValueChanged);
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX1.Location = new System.Drawing.Point(26, 12);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(75, 23);
            this.labelX1.TabIndex = 9;
            this.labelX1.Text = "Lower Limit";
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX2.Location = new System.Drawing.Point(26, 36);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(75, 23);
            this.labelX2.TabIndex = 10;
            this.labelX2.Text = "Upper Limit";
            // 
            // lowerUnits
            // 
            this.lowerUnits.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lowerUnits.Location = new System.Drawing.Point(181, 12);
            this.lowerUnits.Name = "lowerUnits";
            this.lowerUnits.Size = new System.Drawing.Size(75, 23);
            this.lowerUnits.TabIndex = 11;
            this.lowerUnits.Text = "nm";
            // 
            // upperUnits
            // 
            this.upperUnits.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.upperUnits.Location = new System.Drawing.Point(181, 36);
            this.upperUnits.Name = "upperUnits";
            this.upperUnits.Size = new System.Drawing.Size(75, 23);
            this.upperUnits.TabIndex = 12;
            this.upperUnits.Text = "nm";
            // 
            // ConcentrationFractionDialog
            // 
            this.ClientSize = new System.Drawing.Size(225, 140);
            this.ControlBox = false;
            this.Controls.Add(this.upperUnits);
            this.Controls.Add(this.lowerUnits);
            this.Controls.Add(this.labelX2);
            this.Controls.Add(this.labelX1);
            this.Controls.Add(this.upperLimitInput);
            this.Controls.Add(this.lowerLimitInput);
            this.Controls.Add(this.buttonX2);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.applyToAllCheckBox);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "ConcentrationFractionDialog";
            this.Text = "Concentration Fraction";
            ((System.ComponentModel.ISupportInitialize)(this.lowerLimitInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.upperLimitInput)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.ButtonX buttonX2;
        private DevComponents.DotNetBar.ButtonX okButton;
        private DevComponents.DotNetBar.Controls.CheckBoxX applyToAllCheckBox;
        private DevComponents.Editors.DoubleInput lowerLimitInput;
        private DevComponents.Editors.DoubleInput upperLimitInput;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.LabelX lowerUnits;
        private DevComponents.DotNetBar.LabelX upperUnits;
    }
}
