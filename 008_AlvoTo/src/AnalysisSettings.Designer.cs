namespace AlvoTo
{
    partial class AnalysisSettings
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
            this.modelLabel = new DevComponents.DotNetBar.LabelX();
            this.modelComboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.windowLabel = new DevComponents.DotNetBar.LabelX();
            this.windowInput = new DevComponents.Editors.IntegerInput();
            this.rmsLabel = new DevComponents.DotNetBar.LabelX();
            this.rmsInput = new DevComponents.Editors.IntegerInput();
            this.dIoverICheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.minimumLabel = new DevComponents.DotNetBar.LabelX();
            this.maximumLabel = new DevComponents.DotNetBar.LabelX();
            this.resistiveCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.resistiveMagnitudeLabel = new DevComponents.DotNetBar.LabelX();
            this.resistiveMinMagnitudeInput = new DevComponents.Editors.DoubleInput();
            this.resistiveMaxMagnitudeInput = new DevComponents.Editors.DoubleInput();
            this.resistiveDurationLabel = new DevComponents.DotNetBar.LabelX();
            this.resistiveMinDurationInput = new DevComponents.Editors.DoubleInput();
            this.resistiveMaxDurationInput = new DevComponents.Editors.DoubleInput();
            this.conductiveCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.conductiveMagnitudeLabel = new DevComponents.DotNetBar.LabelX();
            this.conductiveMinMagnitudeInput = new DevComponents.Editors.DoubleInput();
            this.conductiveMaxMagnitudeInput = new DevComponents.Editors.DoubleInput();
            this.conductiveDurationLabel = new DevComponents.DotNetBar.LabelX();
            this.conductiveMinDurationInput = new DevComponents.Editors.DoubleInput();
            this.conductiveMaxDurationInput = new DevComponents.Editors.DoubleInput();
            this.extractCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.velocityCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.includeTraceCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.sizeAsVolumeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.showWarningsCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.percentageModeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.countModeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.concentrationModeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.yAxisGroupPanel = new DevComponents.DotNetBar.Controls.GroupPanel();
            this.recordRawDataCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.removeRawDataCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.durationDataCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.detectionPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.detectionTab = new DevComponents.DotNetBar.SuperTabItem();
            this.displayPanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.displayTab = new DevComponents.DotNetBar.SuperTabItem();
            this.livePanel = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.liveTab = new DevComponents.DotNetBar.SuperTabItem();
            this.tabControl = new DevComponents.DotNetBar.SuperTabControl();
            this.cancelButton = new DevComponents.DotNetBar.ButtonX();
            this.okButton = new DevComponents.DotNetBar.ButtonX();
            ((System.ComponentModel.ISupportInitialize)(this.windowInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rmsInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resistiveMinMagnitudeInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resistiveMaxMagnitudeInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resistiveMinDurationInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.resistiveMaxDurationInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.conductiveMinMagnitudeInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.conductiveMaxMagnitudeInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.conductiveMinDurationInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.conductiveMaxDurationInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).BeginInit();
            this.tabControl.SuspendLayout();
            this.detectionPanel.SuspendLayout();
            this.displayPanel.SuspendLayout();
            this.livePanel.SuspendLayout();
            this.yAxisGroupPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // modelLabel
            // 
            this.modelLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.modelLabel.Location = new System.Drawing.Point(12, 12);
            this.modelLabel.Name = "modelLabel";
            this.modelLabel.Size = new System.Drawing.Size(140, 23);
            this.modelLabel.TabIndex = 0;
            this.modelLabel.Text = "Detection model";
            // 
            // modelComboBox
            // 
            this.modelComboBox.DisplayMember = "Text";
            this.modelComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.modelComboBox.Location = new System.Drawing.Point(160, 12);
            this.modelComboBox.Name = "modelComboBox";
            this.modelComboBox.Size = new System.Drawing.Size(170, 21);
            this.modelComboBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.modelComboBox.TabIndex = 1;
            this.modelComboBox.SelectedIndexChanged += new System.EventHandler(this.modelComboBox_SelectedIndexChanged);
            // 
            // windowLabel
            // 
            this.windowLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.windowLabel.Location = new System.Drawing.Point(12, 40);
            this.windowLabel.Name = "windowLabel";
            this.windowLabel.Size = new System.Drawing.Size(140, 23);
            this.windowLabel.TabIndex = 2;
            this.windowLabel.Text = "Analysis window (ms)";
            // 
            // windowInput
            // 
            this.windowInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.windowInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.windowInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.windowInput.Location = new System.Drawing.Point(160, 40);
            this.windowInput.MinValue = 1;
            this.windowInput.Name = "windowInput";
            this.windowInput.ShowUpDown = true;
            this.windowInput.Size = new System.Drawing.Size(80, 20);
            this.windowInput.TabIndex = 3;
            // 
            // rmsLabel
            // 
            this.rmsLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rmsLabel.Location = new System.Drawing.Point(12, 66);
            this.rmsLabel.Name = "rmsLabel";
            this.rmsLabel.Size = new System.Drawing.Size(140, 23);
            this.rmsLabel.TabIndex = 4;
            this.rmsLabel.Text = "Threshold (x RMS)";
            // 
            // rmsInput
            // 
            this.rmsInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.rmsInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.rmsInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.rmsInput.Location = new System.Drawing.Point(160, 66);
            this.rmsInput.MinValue = 1;
            this.rmsInput.Name = "rmsInput";
            this.rmsInput.ShowUpDown = true;
            this.rmsInput.Size = new System.Drawing.Size(80, 20);
            this.rmsInput.TabIndex = 5;
            // 
            // dIoverICheckBox
            // 
            this.dIoverICheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.dIoverICheckBox.Location = new System.Drawing.Point(12, 92);
            this.dIoverICheckBox.Name = "dIoverICheckBox";
            this.dIoverICheckBox.Size = new System.Drawing.Size(318, 23);
            this.dIoverICheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.dIoverICheckBox.TabIndex = 6;
            this.dIoverICheckBox.Text = "Measure magnitudes as a fraction of the baseline (dI/I)";
            // 
            // minimumLabel
            // 
            this.minimumLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.minimumLabel.Location = new System.Drawing.Point(160, 120);
            this.minimumLabel.Name = "minimumLabel";
            this.minimumLabel.Size = new System.Drawing.Size(80, 23);
            this.minimumLabel.TabIndex = 7;
            this.minimumLabel.Text = "Minimum";
            // 
            // maximumLabel
            // 
            this.maximumLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.maximumLabel.Location = new System.Drawing.Point(250, 120);
            this.maximumLabel.Name = "maximumLabel";
            this.maximumLabel.Size = new System.Drawing.Size(80, 23);
            this.maximumLabel.TabIndex = 8;
            this.maximumLabel.Text = "Maximum";
            // 
            // resistiveCheckBox
            // 
            this.resistiveCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.resistiveCheckBox.Location = new System.Drawing.Point(12, 144);
            this.resistiveCheckBox.Name = "resistiveCheckBox";
            this.resistiveCheckBox.Size = new System.Drawing.Size(318, 23);
            this.resistiveCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.resistiveCheckBox.TabIndex = 9;
            this.resistiveCheckBox.Text = "Detect resistive blockades";
            this.resistiveCheckBox.CheckedChanged += new System.EventHandler(this.detectCheckBox_CheckedChanged);
            // 
            // resistiveMagnitudeLabel
            // 
            this.resistiveMagnitudeLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.resistiveMagnitudeLabel.Location = new System.Drawing.Point(30, 170);
            this.resistiveMagnitudeLabel.Name = "resistiveMagnitudeLabel";
            this.resistiveMagnitudeLabel.Size = new System.Drawing.Size(125, 23);
            this.resistiveMagnitudeLabel.TabIndex = 10;
            this.resistiveMagnitudeLabel.Text = "Magnitude (nA)";
            // 
            // resistiveMinMagnitudeInput
            // 
            this.resistiveMinMagnitudeInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.resistiveMinMagnitudeInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.resistiveMinMagnitudeInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.resistiveMinMagnitudeInput.DisplayFormat = "0.###";
            this.resistiveMinMagnitudeInput.Increment = 0.001D;
            this.resistiveMinMagnitudeInput.Location = new System.Drawing.Point(160, 170);
            this.resistiveMinMagnitudeInput.MinValue = 0D;
            this.resistiveMinMagnitudeInput.Name = "resistiveMinMagnitudeInput";
            this.resistiveMinMagnitudeInput.ShowUpDown = true;
            this.resistiveMinMagnitudeInput.Size = new System.Drawing.Size(80, 20);
            this.resistiveMinMagnitudeInput.TabIndex = 11;
            // 
            // resistiveMaxMagnitudeInput
            // 
            this.resistiveMaxMagnitudeInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.resistiveMaxMagnitudeInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.resistiveMaxMagnitudeInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.resistiveMaxMagnitudeInput.DisplayFormat = "0.###";
            this.resistiveMaxMagnitudeInput.Increment = 1D;
            this.resistiveMaxMagnitudeInput.Location = new System.Drawing.Point(250, 170);
            this.resistiveMaxMagnitudeInput.MinValue = 0D;
            this.resistiveMaxMagnitudeInput.Name = "resistiveMaxMagnitudeInput";
            this.resistiveMaxMagnitudeInput.ShowUpDown = true;
            this.resistiveMaxMagnitudeInput.Size = new System.Drawing.Size(80, 20);
            this.resistiveMaxMagnitudeInput.TabIndex = 12;
            // 
            // resistiveDurationLabel
            // 
            this.resistiveDurationLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.resistiveDurationLabel.Location = new System.Drawing.Point(30, 196);
            this.resistiveDurationLabel.Name = "resistiveDurationLabel";
            this.resistiveDurationLabel.Size = new System.Drawing.Size(125, 23);
            this.resistiveDurationLabel.TabIndex = 13;
            this.resistiveDurationLabel.Text = "Duration (ms)";
            // 
            // resistiveMinDurationInput
            // 
            this.resistiveMinDurationInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.resistiveMinDurationInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.resistiveMinDurationInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.resistiveMinDurationInput.DisplayFormat = "0.###";
            this.resistiveMinDurationInput.Increment = 0.1D;
            this.resistiveMinDurationInput.Location = new System.Drawing.Point(160, 196);
            this.resistiveMinDurationInput.MinValue = 0D;
            this.resistiveMinDurationInput.Name = "resistiveMinDurationInput";
            this.resistiveMinDurationInput.ShowUpDown = true;
            this.resistiveMinDurationInput.Size = new System.Drawing.Size(80, 20);
            this.resistiveMinDurationInput.TabIndex = 14;
            // 
            // resistiveMaxDurationInput
            // 
            this.resistiveMaxDurationInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.resistiveMaxDurationInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.resistiveMaxDurationInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.resistiveMaxDurationInput.DisplayFormat = "0.###";
            this.resistiveMaxDurationInput.Increment = 1D;
            this.resistiveMaxDurationInput.Location = new System.Drawing.Point(250, 196);
            this.resistiveMaxDurationInput.MinValue = 0D;
            this.resistiveMaxDurationInput.Name = "resistiveMaxDurationInput";
            this.resistiveMaxDurationInput.ShowUpDown = true;
            this.resistiveMaxDurationInput.Size = new System.Drawing.Size(80, 20);
            this.resistiveMaxDurationInput.TabIndex = 15;
            // 
            // conductiveCheckBox
            // 
            this.conductiveCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.conductiveCheckBox.Location = new System.Drawing.Point(12, 224);
            this.conductiveCheckBox.Name = "conductiveCheckBox";
            this.conductiveCheckBox.Size = new System.Drawing.Size(318, 23);
            this.conductiveCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.conductiveCheckBox.TabIndex = 16;
            this.conductiveCheckBox.Text = "Detect conductive blockades";
            this.conductiveCheckBox.CheckedChanged += new System.EventHandler(this.detectCheckBox_CheckedChanged);
            // 
            // conductiveMagnitudeLabel
            // 
            this.conductiveMagnitudeLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.conductiveMagnitudeLabel.Location = new System.Drawing.Point(30, 250);
            this.conductiveMagnitudeLabel.Name = "conductiveMagnitudeLabel";
            this.conductiveMagnitudeLabel.Size = new System.Drawing.Size(125, 23);
            this.conductiveMagnitudeLabel.TabIndex = 17;
            this.conductiveMagnitudeLabel.Text = "Magnitude (nA)";
            // 
            // conductiveMinMagnitudeInput
            // 
            this.conductiveMinMagnitudeInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.conductiveMinMagnitudeInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.conductiveMinMagnitudeInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.conductiveMinMagnitudeInput.DisplayFormat = "0.###";
            this.conductiveMinMagnitudeInput.Increment = 0.001D;
            this.conductiveMinMagnitudeInput.Location = new System.Drawing.Point(160, 250);
            this.conductiveMinMagnitudeInput.MinValue = 0D;
            this.conductiveMinMagnitudeInput.Name = "conductiveMinMagnitudeInput";
            this.conductiveMinMagnitudeInput.ShowUpDown = true;
            this.conductiveMinMagnitudeInput.Size = new System.Drawing.Size(80, 20);
            this.conductiveMinMagnitudeInput.TabIndex = 18;
            // 
            // conductiveMaxMagnitudeInput
            // 
            this.conductiveMaxMagnitudeInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.conductiveMaxMagnitudeInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.conductiveMaxMagnitudeInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.conductiveMaxMagnitudeInput.DisplayFormat = "0.###";
            this.conductiveMaxMagnitudeInput.Increment = 1D;
            this.conductiveMaxMagnitudeInput.Location = new System.Drawing.Point(250, 250);
            this.conductiveMaxMagnitudeInput.MinValue = 0D;
            this.conductiveMaxMagnitudeInput.Name = "conductiveMaxMagnitudeInput";
            this.conductiveMaxMagnitudeInput.ShowUpDown = true;
            this.conductiveMaxMagnitudeInput.Size = new System.Drawing.Size(80, 20);
            this.conductiveMaxMagnitudeInput.TabIndex = 19;
            // 
            // conductiveDurationLabel
            // 
            this.conductiveDurationLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.conductiveDurationLabel.Location = new System.Drawing.Point(30, 276);
            this.conductiveDurationLabel.Name = "conductiveDurationLabel";
            this.conductiveDurationLabel.Size = new System.Drawing.Size(125, 23);
            this.conductiveDurationLabel.TabIndex = 20;
            this.conductiveDurationLabel.Text = "Duration (ms)";
            // 
            // conductiveMinDurationInput
            // 
            this.conductiveMinDurationInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.conductiveMinDurationInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.conductiveMinDurationInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.conductiveMinDurationInput.DisplayFormat = "0.###";
            this.conductiveMinDurationInput.Increment = 0.1D;
            this.conductiveMinDurationInput.Location = new System.Drawing.Point(160, 276);
            this.conductiveMinDurationInput.MinValue = 0D;
            this.conductiveMinDurationInput.Name = "conductiveMinDurationInput";
            this.conductiveMinDurationInput.ShowUpDown = true;
            this.conductiveMinDurationInput.Size = new System.Drawing.Size(80, 20);
            this.conductiveMinDurationInput.TabIndex = 21;
            // 
            // conductiveMaxDurationInput
            // 
            this.conductiveMaxDurationInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.conductiveMaxDurationInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.conductiveMaxDurationInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.conductiveMaxDurationInput.DisplayFormat = "0.###";
            this.conductiveMaxDurationInput.Increment = 1D;
            this.conductiveMaxDurationInput.Location = new System.Drawing.Point(250, 276);
            this.conductiveMaxDurationInput.MinValue = 0D;
            this.conductiveMaxDurationInput.Name = "conductiveMaxDurationInput";
            this.conductiveMaxDurationInput.ShowUpDown = true;
            this.conductiveMaxDurationInput.Size = new System.Drawing.Size(80, 20);
            this.conductiveMaxDurationInput.TabIndex = 22;
            // 
            // extractCheckBox
            // 
            this.extractCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.extractCheckBox.Location = new System.Drawing.Point(12, 306);
            this.extractCheckBox.Name = "extractCheckBox";
            this.extractCheckBox.Size = new System.Drawing.Size(200, 23);
            this.extractCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.extractCheckBox.TabIndex = 23;
            this.extractCheckBox.Text = "Extract blockades";
            // 
            // velocityCheckBox
            // 
            this.velocityCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.velocityCheckBox.Location = new System.Drawing.Point(230, 306);
            this.velocityCheckBox.Name = "velocityCheckBox";
            this.velocityCheckBox.Size = new System.Drawing.Size(200, 23);
            this.velocityCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.velocityCheckBox.TabIndex = 24;
            this.velocityCheckBox.Text = "Output velocity data";
            // 
            // includeTraceCheckBox
            // 
            this.includeTraceCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.includeTraceCheckBox.Location = new System.Drawing.Point(12, 332);
            this.includeTraceCheckBox.Name = "includeTraceCheckBox";
            this.includeTraceCheckBox.Size = new System.Drawing.Size(318, 23);
            this.includeTraceCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.includeTraceCheckBox.TabIndex = 25;
            this.includeTraceCheckBox.Text = "Keep the trace with each blockade";
            // 
            // sizeAsVolumeCheckBox
            // 
            this.sizeAsVolumeCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.sizeAsVolumeCheckBox.Location = new System.Drawing.Point(12, 12);
            this.sizeAsVolumeCheckBox.Name = "sizeAsVolumeCheckBox";
            this.sizeAsVolumeCheckBox.Size = new System.Drawing.Size(318, 23);
            this.sizeAsVolumeCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.sizeAsVolumeCheckBox.TabIndex = 26;
            this.sizeAsVolumeCheckBox.Text = "Report size as volume";
            // 
            // showWarningsCheckBox
            // 
            this.showWarningsCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.showWarningsCheckBox.Location = new System.Drawing.Point(12, 40);
            this.showWarningsCheckBox.Name = "showWarningsCheckBox";
            this.showWarningsCheckBox.Size = new System.Drawing.Size(318, 23);
            this.showWarningsCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.showWarningsCheckBox.TabIndex = 27;
            this.showWarningsCheckBox.Text = "Show warnings";
            // 
            // percentageModeCheckBox
            // 
            this.percentageModeCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.percentageModeCheckBox.Location = new System.Drawing.Point(10, 4);
            this.percentageModeCheckBox.Name = "percentageModeCheckBox";
            this.percentageModeCheckBox.Size = new System.Drawing.Size(200, 23);
            this.percentageModeCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.percentageModeCheckBox.TabIndex = 28;
            this.percentageModeCheckBox.Text = "Percentage";
            this.percentageModeCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.percentageModeCheckBox.Checked = true;
            // 
            // countModeCheckBox
            // 
            this.countModeCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.countModeCheckBox.Location = new System.Drawing.Point(10, 30);
            this.countModeCheckBox.Name = "countModeCheckBox";
            this.countModeCheckBox.Size = new System.Drawing.Size(200, 23);
            this.countModeCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.countModeCheckBox.TabIndex = 29;
            this.countModeCheckBox.Text = "Count";
            this.countModeCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            // 
            // concentrationModeCheckBox
            // 
            this.concentrationModeCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.concentrationModeCheckBox.Location = new System.Drawing.Point(10, 56);
            this.concentrationModeCheckBox.Name = "concentrationModeCheckBox";
            this.concentrationModeCheckBox.Size = new System.Drawing.Size(200, 23);
            this.concentrationModeCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.concentrationModeCheckBox.TabIndex = 30;
            this.concentrationModeCheckBox.Text = "Concentration";
            this.concentrationModeCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            // 
            // yAxisGroupPanel
            // 
            this.yAxisGroupPanel.CanvasColor = System.Drawing.SystemColors.Control;
            this.yAxisGroupPanel.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.yAxisGroupPanel.Controls.Add(this.percentageModeCheckBox);
            this.yAxisGroupPanel.Controls.Add(this.countModeCheckBox);
            this.yAxisGroupPanel.Controls.Add(this.concentrationModeCheckBox);
            this.yAxisGroupPanel.Location = new System.Drawing.Point(12, 72);
            this.yAxisGroupPanel.Name = "yAxisGroupPanel";
            this.yAxisGroupPanel.Size = new System.Drawing.Size(318, 110);
            this.yAxisGroupPanel.TabIndex = 31;
            this.yAxisGroupPanel.Text = "Histogram Y axis";
            // 
            // recordRawDataCheckBox
            // 
            this.recordRawDataCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.recordRawDataCheckBox.Location = new System.Drawing.Point(12, 12);
            this.recordRawDataCheckBox.Name = "recordRawDataCheckBox";
            this.recordRawDataCheckBox.Size = new System.Drawing.Size(318, 23);
            this.recordRawDataCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.recordRawDataCheckBox.TabIndex = 32;
            this.recordRawDataCheckBox.Text = "Record the raw data";
            // 
            // removeRawDataCheckBox
            // 
            this.removeRawDataCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.removeRawDataCheckBox.Location = new System.Drawing.Point(12, 40);
            this.removeRawDataCheckBox.Name = "removeRawDataCheckBox";
            this.removeRawDataCheckBox.Size = new System.Drawing.Size(318, 23);
            this.removeRawDataCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.removeRawDataCheckBox.TabIndex = 33;
            this.removeRawDataCheckBox.Text = "Remove the raw data after processing";
            // 
            // durationDataCheckBox
            // 
            this.durationDataCheckBox.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.durationDataCheckBox.Location = new System.Drawing.Point(12, 68);
            this.durationDataCheckBox.Name = "durationDataCheckBox";
            this.durationDataCheckBox.Size = new System.Drawing.Size(318, 23);
            this.durationDataCheckBox.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.durationDataCheckBox.TabIndex = 34;
            this.durationDataCheckBox.Text = "Output blockade duration data";
            // 
            // detectionPanel
            // 
            this.detectionPanel.Controls.Add(this.modelLabel);
            this.detectionPanel.Controls.Add(this.modelComboBox);
            this.detectionPanel.Controls.Add(this.windowLabel);
            this.detectionPanel.Controls.Add(this.windowInput);
            this.detectionPanel.Controls.Add(this.rmsLabel);
            this.detectionPanel.Controls.Add(this.rmsInput);
            this.detectionPanel.Controls.Add(this.dIoverICheckBox);
            this.detectionPanel.Controls.Add(this.minimumLabel);
            this.detectionPanel.Controls.Add(this.maximumLabel);
            this.detectionPanel.Controls.Add(this.resistiveCheckBox);
            this.detectionPanel.Controls.Add(this.resistiveMagnitudeLabel);
            this.detectionPanel.Controls.Add(this.resistiveMinMagnitudeInput);
            this.detectionPanel.Controls.Add(this.resistiveMaxMagnitudeInput);
            this.detectionPanel.Controls.Add(this.resistiveDurationLabel);
            this.detectionPanel.Controls.Add(this.resistiveMinDurationInput);
            this.detectionPanel.Controls.Add(this.resistiveMaxDurationInput);
            this.detectionPanel.Controls.Add(this.conductiveCheckBox);
            this.detectionPanel.Controls.Add(this.conductiveMagnitudeLabel);
            this.detectionPanel.Controls.Add(this.conductiveMinMagnitudeInput);
            this.detectionPanel.Controls.Add(this.conductiveMaxMagnitudeInput);
            this.detectionPanel.Controls.Add(this.conductiveDurationLabel);
            this.detectionPanel.Controls.Add(this.conductiveMinDurationInput);
            this.detectionPanel.Controls.Add(this.conductiveMaxDurationInput);
            this.detectionPanel.Controls.Add(this.extractCheckBox);
            this.detectionPanel.Controls.Add(this.velocityCheckBox);
            this.detectionPanel.Controls.Add(this.includeTraceCheckBox);
            this.detectionPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.detectionPanel.Location = new System.Drawing.Point(0, 26);
            this.detectionPanel.Name = "detectionPanel";
            this.detectionPanel.Size = new System.Drawing.Size(456, 350);
            this.detectionPanel.TabIndex = 0;
            this.detectionPanel.TabItem = this.detectionTab;
            // 
            // detectionTab
            // 
            this.detectionTab.AttachedControl = this.detectionPanel;
            this.detectionTab.GlobalItem = false;
            this.detectionTab.Name = "detectionTab";
            this.detectionTab.Text = "Detection";
            // 
            // displayPanel
            // 
            this.displayPanel.Controls.Add(this.sizeAsVolumeCheckBox);
            this.displayPanel.Controls.Add(this.showWarningsCheckBox);
            this.displayPanel.Controls.Add(this.yAxisGroupPanel);
            this.displayPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.displayPanel.Location = new System.Drawing.Point(0, 26);
            this.displayPanel.Name = "displayPanel";
            this.displayPanel.Size = new System.Drawing.Size(456, 350);
            this.displayPanel.TabIndex = 0;
            this.displayPanel.TabItem = this.displayTab;
            // 
            // displayTab
            // 
            this.displayTab.AttachedControl = this.displayPanel;
            this.displayTab.GlobalItem = false;
            this.displayTab.Name = "displayTab";
            this.displayTab.Text = "Display";
            // 
            // livePanel
            // 
            this.livePanel.Controls.Add(this.recordRawDataCheckBox);
            this.livePanel.Controls.Add(this.removeRawDataCheckBox);
            this.livePanel.Controls.Add(this.durationDataCheckBox);
            this.livePanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.livePanel.Location = new System.Drawing.Point(0, 26);
            this.livePanel.Name = "livePanel";
            this.livePanel.Size = new System.Drawing.Size(456, 350);
            this.livePanel.TabIndex = 0;
            this.livePanel.TabItem = this.liveTab;
            // 
            // liveTab
            // 
            this.liveTab.AttachedControl = this.livePanel;
            this.liveTab.GlobalItem = false;
            this.liveTab.Name = "liveTab";
            this.liveTab.Text = "Live";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.detectionPanel);
            this.tabControl.Controls.Add(this.displayPanel);
            this.tabControl.Controls.Add(this.livePanel);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedTabIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(456, 376);
            this.tabControl.TabIndex = 35;
            this.tabControl.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.detectionTab,
            this.displayTab,
            this.liveTab});
            this.tabControl.Text = "Analysis settings";
            // 
            // cancelButton
            // 
            this.cancelButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.cancelButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelButton.Image = global::AlvoTo.Properties.Resources.cancel_261;
            this.cancelButton.Location = new System.Drawing.Point(312, 398);
            this.cancelButton.Name = "cancelButton";
            this.cancelButton.Size = new System.Drawing.Size(75, 35);
            this.cancelButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.cancelButton.TabIndex = 36;
            this.cancelButton.Text = "Cancel";
            // 
            // okButton
            // 
            this.okButton.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.okButton.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.okButton.Image = global::AlvoTo.Properties.Resources.ok_26;
            this.okButton.Location = new System.Drawing.Point(393, 398);
            this.okButton.Name = "okButton";
            this.okButton.Size = new System.Drawing.Size(75, 35);
            this.okButton.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.okButton.TabIndex = 37;
            this.okButton.Text = "OK";
            this.okButton.Click += new System.EventHandler(this.okButton_Click);
            // 
            // AnalysisSettings
            // 
            this.AcceptButton = this.okButton;
            this.CancelButton = this.cancelButton;
            this.ClientSize = new System.Drawing.Size(480, 445);
            this.ControlBox = false;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AnalysisSettings";
            this.ShowInTaskbar = false;
            this.Text = "Analysis Settings";
            ((System.ComponentModel.ISupportInitialize)(this.windowInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rmsInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resistiveMinMagnitudeInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resistiveMaxMagnitudeInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resistiveMinDurationInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.resistiveMaxDurationInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.conductiveMinMagnitudeInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.conductiveMaxMagnitudeInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.conductiveMinDurationInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.conductiveMaxDurationInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.tabControl)).EndInit();
            this.yAxisGroupPanel.ResumeLayout(false);
            this.livePanel.ResumeLayout(false);
            this.displayPanel.ResumeLayout(false);
            this.detectionPanel.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.LabelX modelLabel;
        private DevComponents.DotNetBar.Controls.ComboBoxEx modelComboBox;
        private DevComponents.DotNetBar.LabelX windowLabel;
        private DevComponents.Editors.IntegerInput windowInput;
        private DevComponents.DotNetBar.LabelX rmsLabel;
        private DevComponents.Editors.IntegerInput rmsInput;
        private DevComponents.DotNetBar.Controls.CheckBoxX dIoverICheckBox;
        private DevComponents.DotNetBar.LabelX minimumLabel;
        private DevComponents.DotNetBar.LabelX maximumLabel;
        private DevComponents.DotNetBar.Controls.CheckBoxX resistiveCheckBox;
        private DevComponents.DotNetBar.LabelX resistiveMagnitudeLabel;
        private DevComponents.Editors.DoubleInput resistiveMinMagnitudeInput;
        private DevComponents.Editors.DoubleInput resistiveMaxMagnitudeInput;
        private DevComponents.DotNetBar.LabelX resistiveDurationLabel;
        private DevComponents.Editors.DoubleInput resistiveMinDurationInput;
        private DevComponents.Editors.DoubleInput resistiveMaxDurationInput;
        private DevComponents.DotNetBar.Controls.CheckBoxX conductiveCheckBox;
        private DevComponents.DotNetBar.LabelX conductiveMagnitudeLabel;
        private DevComponents.Editors.DoubleInput conductiveMinMagnitudeInput;
        private DevComponents.Editors.DoubleInput conductiveMaxMagnitudeInput;
        private DevComponents.DotNetBar.LabelX conductiveDurationLabel;
        private DevComponents.Editors.DoubleInput conductiveMinDurationInput;
        private DevComponents.Editors.DoubleInput conductiveMaxDurationInput;
        private DevComponents.DotNetBar.Controls.CheckBoxX extractCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX velocityCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX includeTraceCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX sizeAsVolumeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX showWarningsCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX percentageModeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX countModeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX concentrationModeCheckBox;
        private DevComponents.DotNetBar.Controls.GroupPanel yAxisGroupPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX recordRawDataCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX removeRawDataCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX durationDataCheckBox;
        private DevComponents.DotNetBar.SuperTabControlPanel detectionPanel;
        private DevComponents.DotNetBar.SuperTabItem detectionTab;
        private DevComponents.DotNetBar.SuperTabControlPanel displayPanel;
        private DevComponents.DotNetBar.SuperTabItem displayTab;
        private DevComponents.DotNetBar.SuperTabControlPanel livePanel;
        private DevComponents.DotNetBar.SuperTabItem liveTab;
        private DevComponents.DotNetBar.SuperTabControl tabControl;
        private DevComponents.DotNetBar.ButtonX cancelButton;
        private DevComponents.DotNetBar.ButtonX okButton;
    }
}
