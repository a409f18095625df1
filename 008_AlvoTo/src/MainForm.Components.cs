/*
 * Builds the main window and handles two of its back stage tabs. InitializeComponent makes every
 * control, sets its layout and wires its events to handlers the class defines elsewhere. The
 * ribbon, a right-hand auto-hiding instructions bar and the back stage tab control are docked into
 * a window that is also an MDI container. The back stage starts hidden, and several of its tabs
 * and buttons start disabled. The audit trail tab refills its grid from the audit trail on each
 * click. The Add and Delete buttons of the users tab work through usersBindingSource, whose
 * columns the grid reads by DataPropertyName.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using SyvoVik;

namespace AlvoTo
{
    /// <summary>
    /// The main window's controls: the ribbon (start button, the Analyse tab with its bars, the
    /// user button), the instructions bar, the back stage the start button opens (home page, raw
    /// data export, security, users, audit trail, archive tools, exit) and the MDI area that holds
    /// the viewer; and the window's own fields.
    /// </summary>
    public partial class MainForm
    {
        /// <summary>
        /// Layout is suspended and every ISupportInitialize control gets BeginInit before its
        /// properties are set; the matching EndInit and ResumeLayout calls come last so layout runs
        /// once. WinForms docks the last-added control first, so the ribbon takes the top 136
        /// pixels, bar2 takes 260 on the right and the back stage fills the rest: 1240 − 260 = 980
        /// wide and 780 − 136 = 644 high. The ribbon bars dock left in the same reverse order, from
        /// x = 3 (the panel's padding) through 263, 383, 903, 1013 and 1103, each step adding the
        /// previous bar's width.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ribbonControl1 = new DevComponents.DotNetBar.RibbonControl();
            this.ribbonPanel1 = new DevComponents.DotNetBar.RibbonPanel();
            this.ribbonBar3 = new DevComponents.DotNetBar.RibbonBar();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem24 = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBar2 = new DevComponents.DotNetBar.RibbonBar();
            this.reportPreviewButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem30 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem17 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem6 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem19 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem20 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem14 = new DevComponents.DotNetBar.ButtonItem();
            this.groupReportButton = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBar6 = new DevComponents.DotNetBar.RibbonBar();
            this.buttonItem25 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem26 = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBar7 = new DevComponents.DotNetBar.RibbonBar();
            this.histogramButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem8 = new DevComponents.DotNetBar.ButtonItem();
            this.sizeHistogramCheckbox = new DevComponents.DotNetBar.CheckBoxItem();
            this.baselineHistogramCheckbox = new DevComponents.DotNetBar.CheckBoxItem();
            this.fwhmHistogramCheckbox = new DevComponents.DotNetBar.CheckBoxItem();
            this.scatterChartButton = new DevComponents.DotNetBar.ButtonItem();
            this.baselinevSizeCheckbox = new DevComponents.DotNetBar.CheckBoxItem();
            this.fwhmvSizeCheckbox = new DevComponents.DotNetBar.CheckBoxItem();
            this.fwhmvBaselineCheckbox = new DevComponents.DotNetBar.CheckBoxItem();
            this.dynamicsButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem9 = new DevComponents.DotNetBar.ButtonItem();
            this.ratePlotCheckbox = new DevComponents.DotNetBar.CheckBoxItem();
            this.durationRatePlotCheckbox = new DevComponents.DotNetBar.CheckBoxItem();
            this.sizeRatePlotCheckbox = new DevComponents.DotNetBar.CheckBoxItem();
            this.traceButton = new DevComponents.DotNetBar.ButtonItem();
            this.fullTraceCheckBox = new DevComponents.DotNetBar.CheckBoxItem();
            this.zoomTraceCheckBox = new DevComponents.DotNetBar.CheckBoxItem();
            this.blockadeTraceCheckBox = new DevComponents.DotNetBar.CheckBoxItem();
            this.rmsTraceCheckBox = new DevComponents.DotNetBar.CheckBoxItem();
            this.chargeButton = new DevComponents.DotNetBar.ButtonItem();
            this.chargeHistogramCheckBox = new DevComponents.DotNetBar.CheckBoxItem();
            this.chargevsSizeCheckBox = new DevComponents.DotNetBar.CheckBoxItem();
            this.cumulativeChargePlotCheckBox = new DevComponents.DotNetBar.CheckBoxItem();
            this.graphSettingsButton = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBar11 = new DevComponents.DotNetBar.RibbonBar();
            this.buttonItem38 = new DevComponents.DotNetBar.ButtonItem();
            this.ribbonBar1 = new DevComponents.DotNetBar.RibbonBar();
            this.openDataFilesButton = new DevComponents.DotNetBar.ButtonItem();
            this.openRawFilesButton = new DevComponents.DotNetBar.ButtonItem();
            this.dataLocationButton = new DevComponents.DotNetBar.ButtonItem();
            this.office2007StartButton1 = new DevComponents.DotNetBar.Office2007StartButton();
            this.analyseRibbonTab = new DevComponents.DotNetBar.RibbonTabItem();
            this.userStatusButton = new DevComponents.DotNetBar.ButtonItem();
            this.userResetPasswordButton = new DevComponents.DotNetBar.ButtonItem();
            this.lockButton = new DevComponents.DotNetBar.ButtonItem();
            this.logoutButton = new DevComponents.DotNetBar.ButtonItem();
            this.bar2 = new DevComponents.DotNetBar.Bar();
            this.instructionsItem = new DevComponents.DotNetBar.DockContainerItem();
            this.instructionsBrowser = new System.Windows.Forms.WebBrowser();
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel3 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.webBrowser2 = new System.Windows.Forms.WebBrowser();
            this.homeOptionsPanel = new System.Windows.Forms.Panel();
            this.checkBoxX2 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.checkBoxX3 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.buttonX6 = new DevComponents.DotNetBar.ButtonX();
            this.spikeVoltageLabel = new DevComponents.DotNetBar.LabelX();
            this._spikeVoltageInput = new DevComponents.Editors.DoubleInput();
            this.spikeCountLabel = new DevComponents.DotNetBar.LabelX();
            this._spikeCountInput = new DevComponents.Editors.IntegerInput();
            this.spikeDurationLabel = new DevComponents.DotNetBar.LabelX();
            this._spikeDurationInput = new DevComponents.Editors.DoubleInput();
            this.superTabItem3 = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.rawFileLabel = new DevComponents.DotNetBar.LabelX();
            this.textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.buttonX2 = new DevComponents.DotNetBar.ButtonX();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.comboBoxEx1 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.checkBoxX1 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.integerInput1 = new DevComponents.Editors.IntegerInput();
            this.buttonX3 = new DevComponents.DotNetBar.ButtonX();
            this.superTabItem1 = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.timeoutLabel = new DevComponents.DotNetBar.LabelX();
            this.timeoutSlider = new DevComponents.DotNetBar.Controls.Slider();
            this.securityTabItem = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel4 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.usersGrid = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.userIDColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.userNameColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.roleColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.dateSetColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.usersBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.userIDLabel = new DevComponents.DotNetBar.LabelX();
            this.userIDTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.userNameLabel = new DevComponents.DotNetBar.LabelX();
            this.userNameTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.userRoleLabel = new DevComponents.DotNetBar.LabelX();
            this.userRoleComboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.addUserButton = new DevComponents.DotNetBar.ButtonX();
            this.editUserButton = new DevComponents.DotNetBar.ButtonX();
            this.updateUserButton = new DevComponents.DotNetBar.ButtonX();
            this.deleteUserButton = new DevComponents.DotNetBar.ButtonX();
            this.resetPasswordButton = new DevComponents.DotNetBar.ButtonX();
            this.labelX21 = new DevComponents.DotNetBar.LabelX();
            this.adminPasswordTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX19 = new DevComponents.DotNetBar.LabelX();
            this.newPasswordTextBox1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX20 = new DevComponents.DotNetBar.LabelX();
            this.newPasswordTextBox2 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.buttonX9 = new DevComponents.DotNetBar.ButtonX();
            this.updatePasswordButton = new DevComponents.DotNetBar.ButtonX();
            this.usersTabITem = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel5 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.auditTrailGrid = new DevComponents.DotNetBar.Controls.DataGridViewX();
            this.auditTrailTabItem = new DevComponents.DotNetBar.SuperTabItem();
            this.repairButton = new DevComponents.DotNetBar.ButtonItem();
            this.archiveExplorerButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem32 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem18 = new DevComponents.DotNetBar.ButtonItem();
            this.styleManager1 = new DevComponents.DotNetBar.StyleManager(this.components);
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
            this.statusTimer = new System.Windows.Forms.Timer(this.components);
            this.ribbonControl1.SuspendLayout();
            this.ribbonPanel1.SuspendLayout();
            this.bar2.BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            this.superTabControl1.SuspendLayout();
            this.superTabControlPanel3.SuspendLayout();
            this.homeOptionsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._spikeVoltageInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spikeCountInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._spikeDurationInput)).BeginInit();
            this.superTabControlPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput1)).BeginInit();
            this.superTabControlPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.timeoutSlider)).BeginInit();
            this.superTabControlPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.usersGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.usersBindingSource)).BeginInit();
            this.superTabControlPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.auditTrailGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // ribbonControl1
            // 
            this.ribbonControl1.Controls.Add(this.ribbonPanel1);
            this.ribbonControl1.Dock = System.Windows.Forms.DockStyle.Top;
            this.ribbonControl1.Expanded = true;
            this.ribbonControl1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.office2007StartButton1,
            this.analyseRibbonTab,
            this.userStatusButton});
            this.ribbonControl1.Location = new System.Drawing.Point(0, 0);
            this.ribbonControl1.Name = "ribbonControl1";
            this.ribbonControl1.Size = new System.Drawing.Size(1240, 136);
            this.ribbonControl1.TabIndex = 0;
            this.ribbonControl1.BeforeQatCustomizeDialog += new System.EventHandler<DevComponents.DotNetBar.QatCustomizeDialogEventArgs>(this.ribbonControl1_BeforeQatCustomizeDialog);
            // 
            // ribbonPanel1
            // 
            this.ribbonPanel1.Controls.Add(this.ribbonBar3);
            this.ribbonPanel1.Controls.Add(this.ribbonBar2);
            this.ribbonPanel1.Controls.Add(this.ribbonBar6);
            this.ribbonPanel1.Controls.Add(this.ribbonBar7);
            this.ribbonPanel1.Controls.Add(this.ribbonBar11);
            this.ribbonPanel1.Controls.Add(this.ribbonBar1);
            this.ribbonPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ribbonPanel1.Location = new System.Drawing.Point(0, 25);
            this.ribbonPanel1.Name = "ribbonPanel1";
            this.ribbonPanel1.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.ribbonPanel1.Size = new System.Drawing.Size(1240, 111);
            this.ribbonPanel1.TabIndex = 1;
            // 
            // ribbonBar1
            // 
            this.ribbonBar1.DialogLauncherVisible = true;
            this.ribbonBar1.Dock = System.Windows.Forms.DockStyle.Left;
            this.ribbonBar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.openDataFilesButton,
            this.openRawFilesButton,
            this.dataLocationButton});
            this.ribbonBar1.Location = new System.Drawing.Point(3, 0);
            this.ribbonBar1.Name = "ribbonBar1";
            this.ribbonBar1.Size = new System.Drawing.Size(260, 108);
            this.ribbonBar1.TabIndex = 0;
            this.ribbonBar1.Text = "Data";
            this.ribbonBar1.LaunchDialog += new System.EventHandler(this.RibbonBar1LaunchDialog);
            // 
            // openDataFilesButton
            // 
            this.openDataFilesButton.Name = "openDataFilesButton";
            this.openDataFilesButton.Text = "Open Data";
            this.openDataFilesButton.Tooltip = "Open analysed datasets into the viewer";
            this.openDataFilesButton.Click += new System.EventHandler(this.OpenDataFilesButtonClick);
            // 
            // openRawFilesButton
            // 
            this.openRawFilesButton.Name = "openRawFilesButton";
            this.openRawFilesButton.Text = "Open Raw";
            this.openRawFilesButton.Tooltip = "Open raw recordings, or a folder of them, to process";
            this.openRawFilesButton.Click += new System.EventHandler(this.OpenRawFilesButtonClick);
            // 
            // dataLocationButton
            // 
            this.dataLocationButton.Name = "dataLocationButton";
            this.dataLocationButton.Text = "Location";
            this.dataLocationButton.Click += new System.EventHandler(this.DataLocationButton_Click);
            // 
            // ribbonBar11
            // 
            this.ribbonBar11.DialogLauncherVisible = true;
            this.ribbonBar11.Dock = System.Windows.Forms.DockStyle.Left;
            this.ribbonBar11.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem38});
            this.ribbonBar11.Location = new System.Drawing.Point(263, 0);
            this.ribbonBar11.Name = "ribbonBar11";
            this.ribbonBar11.Size = new System.Drawing.Size(120, 108);
            this.ribbonBar11.TabIndex = 1;
            this.ribbonBar11.Text = "Analysis";
            this.ribbonBar11.LaunchDialog += new System.EventHandler(this.RibbonBar11LaunchDialog);
            // 
            // buttonItem38
            // 
            this.buttonItem38.Name = "buttonItem38";
            this.buttonItem38.Text = "Analyse Raw";
            this.buttonItem38.Click += new System.EventHandler(this.ButtonItem38Click);
            // 
            // ribbonBar7
            // 
            this.ribbonBar7.Dock = System.Windows.Forms.DockStyle.Left;
            this.ribbonBar7.Enabled = false;
            this.ribbonBar7.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.histogramButton,
            this.scatterChartButton,
            this.dynamicsButton,
            this.traceButton,
            this.chargeButton,
            this.graphSettingsButton});
            this.ribbonBar7.Location = new System.Drawing.Point(383, 0);
            this.ribbonBar7.Name = "ribbonBar7";
            this.ribbonBar7.Size = new System.Drawing.Size(520, 108);
            this.ribbonBar7.TabIndex = 2;
            this.ribbonBar7.Text = "Charts";
            // 
            // histogramButton
            // 
            this.histogramButton.Name = "histogramButton";
            this.histogramButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem8,
            this.sizeHistogramCheckbox,
            this.baselineHistogramCheckbox,
            this.fwhmHistogramCheckbox});
            this.histogramButton.Text = "Histograms";
            // 
            // buttonItem8
            // 
            this.buttonItem8.Name = "buttonItem8";
            this.buttonItem8.Text = "All Histograms";
            this.buttonItem8.Click += new System.EventHandler(this.buttonItem8_Click);
            // 
            // sizeHistogramCheckbox
            // 
            this.sizeHistogramCheckbox.BeginGroup = true;
            this.sizeHistogramCheckbox.Name = "sizeHistogramCheckbox";
            this.sizeHistogramCheckbox.Text = "Size";
            this.sizeHistogramCheckbox.Click += new System.EventHandler(this.sizeHistogramCheckbox_Click);
            // 
            // baselineHistogramCheckbox
            // 
            this.baselineHistogramCheckbox.Name = "baselineHistogramCheckbox";
            this.baselineHistogramCheckbox.Text = "Duration";
            this.baselineHistogramCheckbox.Click += new System.EventHandler(this.baselineHistogramCheckbox_Click);
            // 
            // fwhmHistogramCheckbox
            // 
            this.fwhmHistogramCheckbox.Name = "fwhmHistogramCheckbox";
            this.fwhmHistogramCheckbox.Text = "FWHM";
            this.fwhmHistogramCheckbox.Click += new System.EventHandler(this.fwhmHistogramCheckbox_Click);
            // 
            // scatterChartButton
            // 
            this.scatterChartButton.Name = "scatterChartButton";
            this.scatterChartButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.baselinevSizeCheckbox,
            this.fwhmvSizeCheckbox,
            this.fwhmvBaselineCheckbox});
            this.scatterChartButton.Text = "Scatter";
            this.scatterChartButton.Tooltip = "Shows or hides all scatter plots; the list shows or hides each";
            this.scatterChartButton.Click += new System.EventHandler(this.scatterChartButton_Click);
            // 
            // baselinevSizeCheckbox
            // 
            this.baselinevSizeCheckbox.Name = "baselinevSizeCheckbox";
            this.baselinevSizeCheckbox.Text = "Duration v Size";
            this.baselinevSizeCheckbox.Click += new System.EventHandler(this.baselinevSizeCheckbox_Click);
            // 
            // fwhmvSizeCheckbox
            // 
            this.fwhmvSizeCheckbox.Name = "fwhmvSizeCheckbox";
            this.fwhmvSizeCheckbox.Text = "FWHM v Size";
            this.fwhmvSizeCheckbox.Click += new System.EventHandler(this.fwhmvSizeCheckbox_Click);
            // 
            // fwhmvBaselineCheckbox
            // 
            this.fwhmvBaselineCheckbox.Name = "fwhmvBaselineCheckbox";
            this.fwhmvBaselineCheckbox.Text = "FWHM v Duration";
            this.fwhmvBaselineCheckbox.Click += new System.EventHandler(this.fwhmvBaselineCheckbox_Click);
            // 
            // dynamicsButton
            // 
            this.dynamicsButton.Name = "dynamicsButton";
            this.dynamicsButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem9,
            this.ratePlotCheckbox,
            this.durationRatePlotCheckbox,
            this.sizeRatePlotCheckbox});
            this.dynamicsButton.Text = "Dynamics";
            // 
            // buttonItem9
            // 
            this.buttonItem9.Name = "buttonItem9";
            this.buttonItem9.Text = "All Rate Plots";
            this.buttonItem9.Click += new System.EventHandler(this.buttonItem9_Click);
            // 
            // ratePlotCheckbox
            // 
            this.ratePlotCheckbox.BeginGroup = true;
            this.ratePlotCheckbox.Name = "ratePlotCheckbox";
            this.ratePlotCheckbox.Text = "Particle Rate";
            this.ratePlotCheckbox.Click += new System.EventHandler(this.ratePlotCheckbox_Click);
            // 
            // durationRatePlotCheckbox
            // 
            this.durationRatePlotCheckbox.Name = "durationRatePlotCheckbox";
            this.durationRatePlotCheckbox.Text = "Mean Duration";
            this.durationRatePlotCheckbox.Click += new System.EventHandler(this.durationRatePlotCheckbox_Click);
            // 
            // sizeRatePlotCheckbox
            // 
            this.sizeRatePlotCheckbox.Name = "sizeRatePlotCheckbox";
            this.sizeRatePlotCheckbox.Text = "Mean Size";
            this.sizeRatePlotCheckbox.Click += new System.EventHandler(this.sizeRatePlotCheckbox_Click);
            // 
            // traceButton
            // 
            this.traceButton.Name = "traceButton";
            this.traceButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.fullTraceCheckBox,
            this.zoomTraceCheckBox,
            this.blockadeTraceCheckBox,
            this.rmsTraceCheckBox});
            this.traceButton.Text = "Traces";
            this.traceButton.Click += new System.EventHandler(this.traceButton_Click);
            // 
            // fullTraceCheckBox
            // 
            this.fullTraceCheckBox.Name = "fullTraceCheckBox";
            this.fullTraceCheckBox.Text = "Full Trace";
            this.fullTraceCheckBox.Click += new System.EventHandler(this.fullTraceCheckBox_Click);
            // 
            // zoomTraceCheckBox
            // 
            this.zoomTraceCheckBox.Name = "zoomTraceCheckBox";
            this.zoomTraceCheckBox.Text = "Zoom Trace";
            this.zoomTraceCheckBox.Click += new System.EventHandler(this.zoomTraceCheckBox_Click);
            // 
            // blockadeTraceCheckBox
            // 
            this.blockadeTraceCheckBox.Name = "blockadeTraceCheckBox";
            this.blockadeTraceCheckBox.Text = "Blockade Trace";
            this.blockadeTraceCheckBox.Click += new System.EventHandler(this.blockadeTraceCheckBox_Click);
            // 
            // rmsTraceCheckBox
            // 
            this.rmsTraceCheckBox.Name = "rmsTraceCheckBox";
            this.rmsTraceCheckBox.Text = "RMS Trace";
            this.rmsTraceCheckBox.Click += new System.EventHandler(this.rmsTraceCheckBox_Click);
            // 
            // chargeButton
            // 
            this.chargeButton.Name = "chargeButton";
            this.chargeButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.chargeHistogramCheckBox,
            this.chargevsSizeCheckBox,
            this.cumulativeChargePlotCheckBox});
            this.chargeButton.Text = "Charge";
            // 
            // chargeHistogramCheckBox
            // 
            this.chargeHistogramCheckBox.Name = "chargeHistogramCheckBox";
            this.chargeHistogramCheckBox.Text = "Charge Histogram";
            this.chargeHistogramCheckBox.Click += new System.EventHandler(this.chargeHistogramCheckBox_Click);
            // 
            // chargevsSizeCheckBox
            // 
            this.chargevsSizeCheckBox.Name = "chargevsSizeCheckBox";
            this.chargevsSizeCheckBox.Text = "Charge v Size";
            this.chargevsSizeCheckBox.Click += new System.EventHandler(this.chargevsSizeCheckBox_Click);
            // 
            // cumulativeChargePlotCheckBox
            // 
            this.cumulativeChargePlotCheckBox.Name = "cumulativeChargePlotCheckBox";
            this.cumulativeChargePlotCheckBox.Text = "Cumulative Charge";
            this.cumulativeChargePlotCheckBox.Click += new System.EventHandler(this.cumulativeChargePlotCheckBox_Click);
            // 
            // graphSettingsButton
            // 
            this.graphSettingsButton.BeginGroup = true;
            this.graphSettingsButton.Enabled = false;
            this.graphSettingsButton.Name = "graphSettingsButton";
            this.graphSettingsButton.Text = "Settings";
            this.graphSettingsButton.Click += new System.EventHandler(this.graphSettingsButton_Click);
            // 
            // ribbonBar6
            // 
            this.ribbonBar6.DialogLauncherVisible = true;
            this.ribbonBar6.Dock = System.Windows.Forms.DockStyle.Left;
            this.ribbonBar6.Enabled = false;
            this.ribbonBar6.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem25,
            this.buttonItem26});
            this.ribbonBar6.Location = new System.Drawing.Point(903, 0);
            this.ribbonBar6.Name = "ribbonBar6";
            this.ribbonBar6.Size = new System.Drawing.Size(110, 108);
            this.ribbonBar6.TabIndex = 3;
            this.ribbonBar6.Text = "Filters";
            this.ribbonBar6.LaunchDialog += new System.EventHandler(this.RibbonBar6LaunchDialog);
            // 
            // buttonItem25
            // 
            this.buttonItem25.AutoCheckOnClick = true;
            this.buttonItem25.Name = "buttonItem25";
            this.buttonItem25.Text = "Filter";
            this.buttonItem25.Tooltip = "Applies the group's filter";
            this.buttonItem25.CheckedChanged += new System.EventHandler(this.buttonItem25_CheckedChanged);
            this.buttonItem25.Click += new System.EventHandler(this.ButtonItem25Click);
            // 
            // buttonItem26
            // 
            this.buttonItem26.AutoCheckOnClick = true;
            this.buttonItem26.Enabled = false;
            this.buttonItem26.Name = "buttonItem26";
            this.buttonItem26.Text = "Invert";
            this.buttonItem26.Tooltip = "Shows the blockades the filter leaves out";
            this.buttonItem26.Click += new System.EventHandler(this.ButtonItem26Click);
            // 
            // ribbonBar2
            // 
            this.ribbonBar2.Dock = System.Windows.Forms.DockStyle.Left;
            this.ribbonBar2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.reportPreviewButton});
            this.ribbonBar2.Location = new System.Drawing.Point(1013, 0);
            this.ribbonBar2.Name = "ribbonBar2";
            this.ribbonBar2.Size = new System.Drawing.Size(90, 108);
            this.ribbonBar2.TabIndex = 4;
            this.ribbonBar2.Text = "Reports";
            // 
            // reportPreviewButton
            // 
            this.reportPreviewButton.Enabled = false;
            this.reportPreviewButton.Name = "reportPreviewButton";
            this.reportPreviewButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem30,
            this.buttonItem17,
            this.buttonItem6,
            this.buttonItem19,
            this.buttonItem20,
            this.buttonItem14,
            this.groupReportButton});
            this.reportPreviewButton.Text = "Reports";
            // 
            // buttonItem30
            // 
            this.buttonItem30.Name = "buttonItem30";
            this.buttonItem30.Text = "Basic Report";
            this.buttonItem30.Click += new System.EventHandler(this.ButtonItem30Click);
            // 
            // buttonItem17
            // 
            this.buttonItem17.Name = "buttonItem17";
            this.buttonItem17.Text = "Standard Report";
            this.buttonItem17.Click += new System.EventHandler(this.buttonItem17_Click);
            // 
            // buttonItem6
            // 
            this.buttonItem6.Name = "buttonItem6";
            this.buttonItem6.Text = "Size and Concentration Report";
            this.buttonItem6.Click += new System.EventHandler(this.buttonItem6_Click_1);
            // 
            // buttonItem19
            // 
            this.buttonItem19.Name = "buttonItem19";
            this.buttonItem19.Text = "Extended Report";
            this.buttonItem19.Click += new System.EventHandler(this.buttonItem19_Click);
            // 
            // buttonItem20
            // 
            this.buttonItem20.Name = "buttonItem20";
            this.buttonItem20.Text = "Dynamics Report";
            this.buttonItem20.Click += new System.EventHandler(this.buttonItem20_Click);
            // 
            // buttonItem14
            // 
            this.buttonItem14.Name = "buttonItem14";
            this.buttonItem14.Text = "Charge Report";
            this.buttonItem14.Click += new System.EventHandler(this.buttonItem14_Click_1);
            // 
            // groupReportButton
            // 
            this.groupReportButton.BeginGroup = true;
            this.groupReportButton.Name = "groupReportButton";
            this.groupReportButton.Text = "Group Report";
            this.groupReportButton.Click += new System.EventHandler(this.groupReportButton_Click);
            // 
            // ribbonBar3
            // 
            this.ribbonBar3.DialogLauncherVisible = true;
            this.ribbonBar3.Dock = System.Windows.Forms.DockStyle.Left;
            this.ribbonBar3.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem1,
            this.buttonItem24});
            this.ribbonBar3.Location = new System.Drawing.Point(1103, 0);
            this.ribbonBar3.Name = "ribbonBar3";
            this.ribbonBar3.Size = new System.Drawing.Size(125, 108);
            this.ribbonBar3.TabIndex = 5;
            this.ribbonBar3.Text = "Options";
            this.ribbonBar3.LaunchDialog += new System.EventHandler(this.RibbonBar3LaunchDialog1);
            // 
            // buttonItem1
            // 
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "Output";
            this.buttonItem1.Tooltip = "Where and how the data are saved";
            this.buttonItem1.Click += new System.EventHandler(this.buttonItem1_Click);
            // 
            // buttonItem24
            // 
            this.buttonItem24.Name = "buttonItem24";
            this.buttonItem24.Text = "More";
            this.buttonItem24.Click += new System.EventHandler(this.ButtonItem24Click1);
            // 
            // office2007StartButton1
            // 
            this.office2007StartButton1.AutoExpandOnClick = true;
            this.office2007StartButton1.Name = "office2007StartButton1";
            this.office2007StartButton1.Text = "File";
            this.office2007StartButton1.Click += new System.EventHandler(this.office2007StartButton1_Click);
            this.office2007StartButton1.ExpandChange += new System.EventHandler(this.office2007StartButton1_ExpandChange);
            // 
            // analyseRibbonTab
            // 
            this.analyseRibbonTab.Name = "analyseRibbonTab";
            this.analyseRibbonTab.Panel = this.ribbonPanel1;
            this.analyseRibbonTab.Text = "Analyse";
            this.analyseRibbonTab.Click += new System.EventHandler(this.AnalyseTabClick);
            // 
            // userStatusButton
            // 
            this.userStatusButton.ItemAlignment = DevComponents.DotNetBar.eItemAlignment.Far;
            this.userStatusButton.Name = "userStatusButton";
            this.userStatusButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.userResetPasswordButton,
            this.lockButton,
            this.logoutButton});
            this.userStatusButton.Text = "User";
            // 
            // userResetPasswordButton
            // 
            this.userResetPasswordButton.Name = "userResetPasswordButton";
            this.userResetPasswordButton.Text = "Change Password";
            this.userResetPasswordButton.Click += new System.EventHandler(this.UserResetPasswordButtonClick);
            // 
            // lockButton
            // 
            this.lockButton.Name = "lockButton";
            this.lockButton.Text = "Lock";
            this.lockButton.Click += new System.EventHandler(this.LockApplicationButtonClick);
            // 
            // logoutButton
            // 
            this.logoutButton.Name = "logoutButton";
            this.logoutButton.Text = "Log Out";
            this.logoutButton.Click += new System.EventHandler(this.LogoutButtonClick);
            // 
            // bar2
            // 
            this.bar2.AutoHide = true;
            this.bar2.Dock = System.Windows.Forms.DockStyle.Right;
            this.bar2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.instructionsItem});
            this.bar2.Location = new System.Drawing.Point(980, 136);
            this.bar2.Name = "bar2";
            this.bar2.Size = new System.Drawing.Size(260, 644);
            this.bar2.TabIndex = 1;
            this.bar2.Text = "Instructions";
            // 
            // instructionsItem
            // 
            this.instructionsItem.Control = this.instructionsBrowser;
            this.instructionsItem.Name = "instructionsItem";
            this.instructionsItem.Text = "Instructions";
            // 
            // instructionsBrowser
            // 
            this.instructionsBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
            this.instructionsBrowser.Name = "instructionsBrowser";
            this.instructionsBrowser.TabIndex = 0;
            // 
            // superTabControl1
            // 
            this.superTabControl1.Controls.Add(this.superTabControlPanel3);
            this.superTabControl1.Controls.Add(this.superTabControlPanel1);
            this.superTabControl1.Controls.Add(this.superTabControlPanel2);
            this.superTabControl1.Controls.Add(this.superTabControlPanel4);
            this.superTabControl1.Controls.Add(this.superTabControlPanel5);
            this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl1.Location = new System.Drawing.Point(0, 136);
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.SelectedTabIndex = 0;
            this.superTabControl1.Size = new System.Drawing.Size(980, 644);
            this.superTabControl1.TabAlignment = DevComponents.DotNetBar.eTabStripAlignment.Left;
            this.superTabControl1.TabIndex = 2;
            this.superTabControl1.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabItem3,
            this.superTabItem1,
            this.securityTabItem,
            this.usersTabITem,
            this.auditTrailTabItem,
            this.repairButton,
            this.archiveExplorerButton,
            this.buttonItem32,
            this.buttonItem18});
            this.superTabControl1.TabStyle = DevComponents.DotNetBar.eSuperTabStyle.Office2010BackstageBlue;
            this.superTabControl1.Text = "Back stage";
            this.superTabControl1.Visible = false;
            // 
            // superTabControlPanel3
            // 
            this.superTabControlPanel3.Controls.Add(this.webBrowser2);
            this.superTabControlPanel3.Controls.Add(this.homeOptionsPanel);
            this.superTabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel3.Name = "superTabControlPanel3";
            this.superTabControlPanel3.TabIndex = 0;
            this.superTabControlPanel3.TabItem = this.superTabItem3;
            // 
            // webBrowser2
            // 
            this.webBrowser2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webBrowser2.Name = "webBrowser2";
            this.webBrowser2.TabIndex = 0;
            // 
            // homeOptionsPanel
            // 
            this.homeOptionsPanel.Controls.Add(this.checkBoxX2);
            this.homeOptionsPanel.Controls.Add(this.checkBoxX3);
            this.homeOptionsPanel.Controls.Add(this.buttonX6);
            this.homeOptionsPanel.Controls.Add(this.spikeVoltageLabel);
            this.homeOptionsPanel.Controls.Add(this._spikeVoltageInput);
            this.homeOptionsPanel.Controls.Add(this.spikeCountLabel);
            this.homeOptionsPanel.Controls.Add(this._spikeCountInput);
            this.homeOptionsPanel.Controls.Add(this.spikeDurationLabel);
            this.homeOptionsPanel.Controls.Add(this._spikeDurationInput);
            this.homeOptionsPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.homeOptionsPanel.Name = "homeOptionsPanel";
            this.homeOptionsPanel.Size = new System.Drawing.Size(760, 120);
            this.homeOptionsPanel.TabIndex = 1;
            // 
            // checkBoxX2
            // 
            this.checkBoxX2.Location = new System.Drawing.Point(12, 8);
            this.checkBoxX2.Name = "checkBoxX2";
            this.checkBoxX2.Size = new System.Drawing.Size(300, 22);
            this.checkBoxX2.TabIndex = 0;
            this.checkBoxX2.Text = "Check for updates at start";
            this.checkBoxX2.CheckedChanged += new System.EventHandler(this.checkBoxX2_CheckedChanged);
            // 
            // checkBoxX3
            // 
            this.checkBoxX3.Location = new System.Drawing.Point(12, 34);
            this.checkBoxX3.Name = "checkBoxX3";
            this.checkBoxX3.Size = new System.Drawing.Size(300, 22);
            this.checkBoxX3.TabIndex = 1;
            this.checkBoxX3.Text = "Use the classic signal window";
            this.checkBoxX3.CheckedChanged += new System.EventHandler(this.checkBoxX3_CheckedChanged);
            // 
            // buttonX6
            // 
            this.buttonX6.Location = new System.Drawing.Point(12, 66);
            this.buttonX6.Name = "buttonX6";
            this.buttonX6.Size = new System.Drawing.Size(160, 26);
            this.buttonX6.TabIndex = 2;
            this.buttonX6.Text = "Send System Report";
            this.buttonX6.Click += new System.EventHandler(this.buttonX6_Click);
            // 
            // spikeVoltageLabel
            // 
            this.spikeVoltageLabel.Location = new System.Drawing.Point(340, 8);
            this.spikeVoltageLabel.Name = "spikeVoltageLabel";
            this.spikeVoltageLabel.Size = new System.Drawing.Size(120, 22);
            this.spikeVoltageLabel.TabIndex = 3;
            this.spikeVoltageLabel.Text = "Spike voltage (V)";
            // 
            // _spikeVoltageInput
            // 
            this._spikeVoltageInput.Location = new System.Drawing.Point(470, 8);
            this._spikeVoltageInput.Name = "_spikeVoltageInput";
            this._spikeVoltageInput.Size = new System.Drawing.Size(100, 22);
            this._spikeVoltageInput.TabIndex = 4;
            this._spikeVoltageInput.ValueChanged += new System.EventHandler(this._spikeVoltageInput_ValueChanged);
            // 
            // spikeCountLabel
            // 
            this.spikeCountLabel.Location = new System.Drawing.Point(340, 34);
            this.spikeCountLabel.Name = "spikeCountLabel";
            this.spikeCountLabel.Size = new System.Drawing.Size(120, 22);
            this.spikeCountLabel.TabIndex = 5;
            this.spikeCountLabel.Text = "Spike count";
            // 
            // _spikeCountInput
            // 
            this._spikeCountInput.Location = new System.Drawing.Point(470, 34);
            this._spikeCountInput.Name = "_spikeCountInput";
            this._spikeCountInput.Size = new System.Drawing.Size(100, 22);
            this._spikeCountInput.TabIndex = 6;
            this._spikeCountInput.ValueChanged += new System.EventHandler(this._spikeCountInput_ValueChanged);
            // 
            // spikeDurationLabel
            // 
            this.spikeDurationLabel.Location = new System.Drawing.Point(340, 60);
            this.spikeDurationLabel.Name = "spikeDurationLabel";
            this.spikeDurationLabel.Size = new System.Drawing.Size(120, 22);
            this.spikeDurationLabel.TabIndex = 7;
            this.spikeDurationLabel.Text = "Spike duration (s)";
            // 
            // _spikeDurationInput
            // 
            this._spikeDurationInput.Location = new System.Drawing.Point(470, 60);
            this._spikeDurationInput.Name = "_spikeDurationInput";
            this._spikeDurationInput.Size = new System.Drawing.Size(100, 22);
            this._spikeDurationInput.TabIndex = 8;
            this._spikeDurationInput.ValueChanged += new System.EventHandler(this._spikeDurationInput_ValueChanged);
            // 
            // superTabItem3
            // 
            this.superTabItem3.AttachedControl = this.superTabControlPanel3;
            this.superTabItem3.GlobalItem = false;
            this.superTabItem3.Name = "superTabItem3";
            this.superTabItem3.Text = "Home";
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.Controls.Add(this.rawFileLabel);
            this.superTabControlPanel1.Controls.Add(this.textBoxX1);
            this.superTabControlPanel1.Controls.Add(this.buttonX2);
            this.superTabControlPanel1.Controls.Add(this.labelX4);
            this.superTabControlPanel1.Controls.Add(this.comboBoxEx1);
            this.superTabControlPanel1.Controls.Add(this.checkBoxX1);
            this.superTabControlPanel1.Controls.Add(this.labelX3);
            this.superTabControlPanel1.Controls.Add(this.integerInput1);
            this.superTabControlPanel1.Controls.Add(this.buttonX3);
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.TabIndex = 1;
            this.superTabControlPanel1.TabItem = this.superTabItem1;
            // 
            // rawFileLabel
            // 
            this.rawFileLabel.Location = new System.Drawing.Point(20, 20);
            this.rawFileLabel.Name = "rawFileLabel";
            this.rawFileLabel.Size = new System.Drawing.Size(400, 22);
            this.rawFileLabel.TabIndex = 0;
            this.rawFileLabel.Text = "Raw data file (.irbd) to export as comma separated values";
            // 
            // textBoxX1
            // 
            this.textBoxX1.Location = new System.Drawing.Point(20, 46);
            this.textBoxX1.Name = "textBoxX1";
            this.textBoxX1.ReadOnly = true;
            this.textBoxX1.Size = new System.Drawing.Size(420, 22);
            this.textBoxX1.TabIndex = 1;
            // 
            // buttonX2
            // 
            this.buttonX2.Location = new System.Drawing.Point(450, 45);
            this.buttonX2.Name = "buttonX2";
            this.buttonX2.Size = new System.Drawing.Size(90, 24);
            this.buttonX2.TabIndex = 2;
            this.buttonX2.Text = "Browse...";
            this.buttonX2.Click += new System.EventHandler(this.ButtonX2Click);
            // 
            // labelX4
            // 
            this.labelX4.Enabled = false;
            this.labelX4.Location = new System.Drawing.Point(20, 80);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(100, 22);
            this.labelX4.TabIndex = 3;
            this.labelX4.Text = "Format";
            // 
            // comboBoxEx1
            // 
            this.comboBoxEx1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEx1.Enabled = false;
            this.comboBoxEx1.Items.AddRange(new object[] {
            "Comma separated values (.CSV)"});
            this.comboBoxEx1.Location = new System.Drawing.Point(130, 80);
            this.comboBoxEx1.Name = "comboBoxEx1";
            this.comboBoxEx1.Size = new System.Drawing.Size(220, 22);
            this.comboBoxEx1.TabIndex = 4;
            // 
            // checkBoxX1
            // 
            this.checkBoxX1.Enabled = false;
            this.checkBoxX1.Location = new System.Drawing.Point(20, 112);
            this.checkBoxX1.Name = "checkBoxX1";
            this.checkBoxX1.Size = new System.Drawing.Size(220, 22);
            this.checkBoxX1.TabIndex = 5;
            this.checkBoxX1.Text = "Split into several files";
            // 
            // labelX3
            // 
            this.labelX3.Enabled = false;
            this.labelX3.Location = new System.Drawing.Point(250, 112);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(60, 22);
            this.labelX3.TabIndex = 6;
            this.labelX3.Text = "Files";
            // 
            // integerInput1
            // 
            this.integerInput1.Enabled = false;
            this.integerInput1.Location = new System.Drawing.Point(310, 112);
            this.integerInput1.MaxValue = 10;
            this.integerInput1.MinValue = 1;
            this.integerInput1.Name = "integerInput1";
            this.integerInput1.Size = new System.Drawing.Size(60, 22);
            this.integerInput1.TabIndex = 7;
            this.integerInput1.Value = 1;
            // 
            // buttonX3
            // 
            this.buttonX3.Enabled = false;
            this.buttonX3.Location = new System.Drawing.Point(20, 150);
            this.buttonX3.Name = "buttonX3";
            this.buttonX3.Size = new System.Drawing.Size(90, 26);
            this.buttonX3.TabIndex = 8;
            this.buttonX3.Text = "Export";
            this.buttonX3.Click += new System.EventHandler(this.ButtonX3Click);
            // 
            // superTabItem1
            // 
            this.superTabItem1.AttachedControl = this.superTabControlPanel1;
            this.superTabItem1.GlobalItem = false;
            this.superTabItem1.Name = "superTabItem1";
            this.superTabItem1.Text = "Export Raw Data";
            this.superTabItem1.Click += new System.EventHandler(this.SuperTabItem1Click);
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.Controls.Add(this.timeoutLabel);
            this.superTabControlPanel2.Controls.Add(this.timeoutSlider);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.TabIndex = 2;
            this.superTabControlPanel2.TabItem = this.securityTabItem;
            // 
            // timeoutLabel
            // 
            this.timeoutLabel.Location = new System.Drawing.Point(20, 20);
            this.timeoutLabel.Name = "timeoutLabel";
            this.timeoutLabel.Size = new System.Drawing.Size(400, 22);
            this.timeoutLabel.TabIndex = 0;
            this.timeoutLabel.Text = "Lock the program after this many idle minutes";
            // 
            // timeoutSlider
            // 
            this.timeoutSlider.Location = new System.Drawing.Point(20, 46);
            this.timeoutSlider.Maximum = 60;
            this.timeoutSlider.Minimum = 1;
            this.timeoutSlider.Name = "timeoutSlider";
            this.timeoutSlider.Size = new System.Drawing.Size(400, 45);
            this.timeoutSlider.TabIndex = 1;
            this.timeoutSlider.TickFrequency = 5;
            this.timeoutSlider.Value = 10;
            // 
            // securityTabItem
            // 
            this.securityTabItem.AttachedControl = this.superTabControlPanel2;
            this.securityTabItem.GlobalItem = false;
            this.securityTabItem.Name = "securityTabItem";
            this.securityTabItem.Text = "Security";
            // 
            // superTabControlPanel4
            // 
            this.superTabControlPanel4.Controls.Add(this.usersGrid);
            this.superTabControlPanel4.Controls.Add(this.userIDLabel);
            this.superTabControlPanel4.Controls.Add(this.userIDTextBox);
            this.superTabControlPanel4.Controls.Add(this.userNameLabel);
            this.superTabControlPanel4.Controls.Add(this.userNameTextBox);
            this.superTabControlPanel4.Controls.Add(this.userRoleLabel);
            this.superTabControlPanel4.Controls.Add(this.userRoleComboBox);
            this.superTabControlPanel4.Controls.Add(this.addUserButton);
            this.superTabControlPanel4.Controls.Add(this.editUserButton);
            this.superTabControlPanel4.Controls.Add(this.updateUserButton);
            this.superTabControlPanel4.Controls.Add(this.deleteUserButton);
            this.superTabControlPanel4.Controls.Add(this.resetPasswordButton);
            this.superTabControlPanel4.Controls.Add(this.labelX21);
            this.superTabControlPanel4.Controls.Add(this.adminPasswordTextBox);
            this.superTabControlPanel4.Controls.Add(this.labelX19);
            this.superTabControlPanel4.Controls.Add(this.newPasswordTextBox1);
            this.superTabControlPanel4.Controls.Add(this.labelX20);
            this.superTabControlPanel4.Controls.Add(this.newPasswordTextBox2);
            this.superTabControlPanel4.Controls.Add(this.buttonX9);
            this.superTabControlPanel4.Controls.Add(this.updatePasswordButton);
            this.superTabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel4.Name = "superTabControlPanel4";
            this.superTabControlPanel4.TabIndex = 3;
            this.superTabControlPanel4.TabItem = this.usersTabITem;
            // 
            // usersGrid
            // 
            this.usersGrid.AllowUserToAddRows = false;
            this.usersGrid.AllowUserToDeleteRows = false;
            this.usersGrid.AutoGenerateColumns = false;
            this.usersGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.usersGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.userIDColumn,
            this.userNameColumn,
            this.roleColumn,
            this.dateSetColumn});
            this.usersGrid.DataSource = this.usersBindingSource;
            this.usersGrid.Location = new System.Drawing.Point(20, 20);
            this.usersGrid.MultiSelect = false;
            this.usersGrid.Name = "usersGrid";
            this.usersGrid.RowHeadersWidth = 24;
            this.usersGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.usersGrid.Size = new System.Drawing.Size(520, 200);
            this.usersGrid.TabIndex = 0;
            // 
            // userIDColumn
            // 
            this.userIDColumn.DataPropertyName = "UserID";
            this.userIDColumn.HeaderText = "User ID";
            this.userIDColumn.Name = "userIDColumn";
            this.userIDColumn.Width = 140;
            // 
            // userNameColumn
            // 
            this.userNameColumn.DataPropertyName = "User Name";
            this.userNameColumn.HeaderText = "User Name";
            this.userNameColumn.Name = "userNameColumn";
            this.userNameColumn.ReadOnly = true;
            this.userNameColumn.Width = 160;
            // 
            // roleColumn
            // 
            this.roleColumn.DataPropertyName = "Role";
            this.roleColumn.HeaderText = "Role";
            this.roleColumn.Name = "roleColumn";
            this.roleColumn.ReadOnly = true;
            this.roleColumn.Width = 50;
            // 
            // dateSetColumn
            // 
            this.dateSetColumn.DataPropertyName = "DateSet";
            this.dateSetColumn.HeaderText = "Password Set";
            this.dateSetColumn.Name = "dateSetColumn";
            this.dateSetColumn.ReadOnly = true;
            this.dateSetColumn.Width = 140;
            // 
            // usersBindingSource
            // 
            this.usersBindingSource.PositionChanged += new System.EventHandler(this.usersBindingSource_PositionChanged);
            // 
            // userIDLabel
            // 
            this.userIDLabel.Location = new System.Drawing.Point(20, 232);
            this.userIDLabel.Name = "userIDLabel";
            this.userIDLabel.Size = new System.Drawing.Size(100, 22);
            this.userIDLabel.TabIndex = 1;
            this.userIDLabel.Text = "User ID";
            // 
            // userIDTextBox
            // 
            this.userIDTextBox.Enabled = false;
            this.userIDTextBox.Location = new System.Drawing.Point(130, 232);
            this.userIDTextBox.Name = "userIDTextBox";
            this.userIDTextBox.Size = new System.Drawing.Size(200, 22);
            this.userIDTextBox.TabIndex = 2;
            this.userIDTextBox.TextChanged += new System.EventHandler(this.UserIdTextBoxTextChanged);
            // 
            // userNameLabel
            // 
            this.userNameLabel.Location = new System.Drawing.Point(20, 260);
            this.userNameLabel.Name = "userNameLabel";
            this.userNameLabel.Size = new System.Drawing.Size(100, 22);
            this.userNameLabel.TabIndex = 3;
            this.userNameLabel.Text = "User Name";
            // 
            // userNameTextBox
            // 
            this.userNameTextBox.Enabled = false;
            this.userNameTextBox.Location = new System.Drawing.Point(130, 260);
            this.userNameTextBox.Name = "userNameTextBox";
            this.userNameTextBox.Size = new System.Drawing.Size(200, 22);
            this.userNameTextBox.TabIndex = 4;
            this.userNameTextBox.TextChanged += new System.EventHandler(this.UserNameTextBoxTextChanged);
            // 
            // userRoleLabel
            // 
            this.userRoleLabel.Location = new System.Drawing.Point(20, 288);
            this.userRoleLabel.Name = "userRoleLabel";
            this.userRoleLabel.Size = new System.Drawing.Size(100, 22);
            this.userRoleLabel.TabIndex = 5;
            this.userRoleLabel.Text = "Role";
            // 
            // userRoleComboBox
            // 
            this.userRoleComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.userRoleComboBox.Enabled = false;
            this.userRoleComboBox.Items.AddRange(new object[] {
            "Manager",
            "User"});
            this.userRoleComboBox.Location = new System.Drawing.Point(130, 288);
            this.userRoleComboBox.Name = "userRoleComboBox";
            this.userRoleComboBox.Size = new System.Drawing.Size(200, 22);
            this.userRoleComboBox.TabIndex = 6;
            this.userRoleComboBox.SelectedIndexChanged += new System.EventHandler(this.userRoleComboBox_SelectedIndexChanged);
            // 
            // addUserButton
            // 
            this.addUserButton.Location = new System.Drawing.Point(450, 232);
            this.addUserButton.Name = "addUserButton";
            this.addUserButton.Size = new System.Drawing.Size(90, 24);
            this.addUserButton.TabIndex = 19;
            this.addUserButton.Text = "Add";
            this.addUserButton.Click += new System.EventHandler(this.AddUserButtonClick);
            // 
            // editUserButton
            // 
            this.editUserButton.Location = new System.Drawing.Point(350, 232);
            this.editUserButton.Name = "editUserButton";
            this.editUserButton.Size = new System.Drawing.Size(90, 24);
            this.editUserButton.TabIndex = 7;
            this.editUserButton.Text = "Edit";
            this.editUserButton.Click += new System.EventHandler(this.editUserButton_Click);
            // 
            // updateUserButton
            // 
            this.updateUserButton.Enabled = false;
            this.updateUserButton.Location = new System.Drawing.Point(350, 260);
            this.updateUserButton.Name = "updateUserButton";
            this.updateUserButton.Size = new System.Drawing.Size(90, 24);
            this.updateUserButton.TabIndex = 8;
            this.updateUserButton.Text = "Save";
            this.updateUserButton.Click += new System.EventHandler(this.updateUserButton_Click);
            // 
            // deleteUserButton
            // 
            this.deleteUserButton.Location = new System.Drawing.Point(350, 288);
            this.deleteUserButton.Name = "deleteUserButton";
            this.deleteUserButton.Size = new System.Drawing.Size(90, 24);
            this.deleteUserButton.TabIndex = 9;
            this.deleteUserButton.Text = "Delete";
            this.deleteUserButton.Click += new System.EventHandler(this.DeleteUserButtonClick);
            // 
            // resetPasswordButton
            // 
            this.resetPasswordButton.Location = new System.Drawing.Point(20, 330);
            this.resetPasswordButton.Name = "resetPasswordButton";
            this.resetPasswordButton.Size = new System.Drawing.Size(90, 24);
            this.resetPasswordButton.TabIndex = 10;
            this.resetPasswordButton.Text = "Reset";
            this.resetPasswordButton.Click += new System.EventHandler(this.resetPasswordButton_Click);
            // 
            // labelX21
            // 
            this.labelX21.Enabled = false;
            this.labelX21.Location = new System.Drawing.Point(20, 362);
            this.labelX21.Name = "labelX21";
            this.labelX21.Size = new System.Drawing.Size(160, 22);
            this.labelX21.TabIndex = 11;
            this.labelX21.Text = "Administrator password";
            // 
            // adminPasswordTextBox
            // 
            this.adminPasswordTextBox.Enabled = false;
            this.adminPasswordTextBox.Location = new System.Drawing.Point(190, 362);
            this.adminPasswordTextBox.Name = "adminPasswordTextBox";
            this.adminPasswordTextBox.Size = new System.Drawing.Size(200, 22);
            this.adminPasswordTextBox.TabIndex = 12;
            this.adminPasswordTextBox.UseSystemPasswordChar = true;
            // 
            // labelX19
            // 
            this.labelX19.Enabled = false;
            this.labelX19.Location = new System.Drawing.Point(20, 390);
            this.labelX19.Name = "labelX19";
            this.labelX19.Size = new System.Drawing.Size(160, 22);
            this.labelX19.TabIndex = 13;
            this.labelX19.Text = "New password";
            // 
            // newPasswordTextBox1
            // 
            this.newPasswordTextBox1.Enabled = false;
            this.newPasswordTextBox1.Location = new System.Drawing.Point(190, 390);
            this.newPasswordTextBox1.Name = "newPasswordTextBox1";
            this.newPasswordTextBox1.Size = new System.Drawing.Size(200, 22);
            this.newPasswordTextBox1.TabIndex = 14;
            this.newPasswordTextBox1.UseSystemPasswordChar = true;
            // 
            // labelX20
            // 
            this.labelX20.Enabled = false;
            this.labelX20.Location = new System.Drawing.Point(20, 418);
            this.labelX20.Name = "labelX20";
            this.labelX20.Size = new System.Drawing.Size(160, 22);
            this.labelX20.TabIndex = 15;
            this.labelX20.Text = "Confirm new password";
            // 
            // newPasswordTextBox2
            // 
            this.newPasswordTextBox2.Enabled = false;
            this.newPasswordTextBox2.Location = new System.Drawing.Point(190, 418);
            this.newPasswordTextBox2.Name = "newPasswordTextBox2";
            this.newPasswordTextBox2.Size = new System.Drawing.Size(200, 22);
            this.newPasswordTextBox2.TabIndex = 16;
            this.newPasswordTextBox2.UseSystemPasswordChar = true;
            // 
            // buttonX9
            // 
            this.buttonX9.Location = new System.Drawing.Point(400, 418);
            this.buttonX9.Name = "buttonX9";
            this.buttonX9.Size = new System.Drawing.Size(90, 24);
            this.buttonX9.TabIndex = 17;
            this.buttonX9.Text = "Check";
            this.buttonX9.Click += new System.EventHandler(this.buttonX9_Click);
            // 
            // updatePasswordButton
            // 
            this.updatePasswordButton.Enabled = false;
            this.updatePasswordButton.Location = new System.Drawing.Point(190, 450);
            this.updatePasswordButton.Name = "updatePasswordButton";
            this.updatePasswordButton.Size = new System.Drawing.Size(140, 24);
            this.updatePasswordButton.TabIndex = 18;
            this.updatePasswordButton.Text = "Set Password";
            this.updatePasswordButton.Click += new System.EventHandler(this.UpdatePasswordButtonClick);
            // 
            // usersTabITem
            // 
            this.usersTabITem.AttachedControl = this.superTabControlPanel4;
            this.usersTabITem.GlobalItem = false;
            this.usersTabITem.Name = "usersTabITem";
            this.usersTabITem.Text = "Users";
            // 
            // superTabControlPanel5
            // 
            this.superTabControlPanel5.Controls.Add(this.auditTrailGrid);
            this.superTabControlPanel5.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel5.Name = "superTabControlPanel5";
            this.superTabControlPanel5.TabIndex = 4;
            this.superTabControlPanel5.TabItem = this.auditTrailTabItem;
            // 
            // auditTrailGrid
            // 
            this.auditTrailGrid.AllowUserToAddRows = false;
            this.auditTrailGrid.AllowUserToDeleteRows = false;
            this.auditTrailGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.auditTrailGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.auditTrailGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.auditTrailGrid.Name = "auditTrailGrid";
            this.auditTrailGrid.ReadOnly = true;
            this.auditTrailGrid.RowHeadersVisible = false;
            this.auditTrailGrid.TabIndex = 0;
            // 
            // auditTrailTabItem
            // 
            this.auditTrailTabItem.AttachedControl = this.superTabControlPanel5;
            this.auditTrailTabItem.GlobalItem = false;
            this.auditTrailTabItem.Name = "auditTrailTabItem";
            this.auditTrailTabItem.Text = "Audit Trail";
            this.auditTrailTabItem.Click += new System.EventHandler(this.AuditTrailTabItemClick);
            // 
            // repairButton
            // 
            this.repairButton.BeginGroup = true;
            this.repairButton.Name = "repairButton";
            this.repairButton.Text = "Check and Repair Archive";
            this.repairButton.Click += new System.EventHandler(this.repairButton_Click);
            // 
            // archiveExplorerButton
            // 
            this.archiveExplorerButton.Name = "archiveExplorerButton";
            this.archiveExplorerButton.Text = "Archive Explorer";
            this.archiveExplorerButton.Click += new System.EventHandler(this.archiveExplorerButton_Click);
            // 
            // buttonItem32
            // 
            this.buttonItem32.BeginGroup = true;
            this.buttonItem32.Name = "buttonItem32";
            this.buttonItem32.Text = "Help";
            this.buttonItem32.Click += new System.EventHandler(this.ButtonItem32Click);
            // 
            // buttonItem18
            // 
            this.buttonItem18.Name = "buttonItem18";
            this.buttonItem18.Text = "Exit";
            this.buttonItem18.Click += new System.EventHandler(this.buttonItem18_Click);
            // 
            // styleManager1
            // 
            this.styleManager1.ManagerStyle = DevComponents.DotNetBar.eStyle.VisualStudio2010Blue;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.Filter = "Belvonia Data Archive|*.idfs;*.idf2|All files|*.*";
            this.openFileDialog1.Title = "Check and Repair";
            // 
            // notifyIcon1
            // 
            this.notifyIcon1.Text = "Brirorex Data Suite";
            this.notifyIcon1.BalloonTipClicked += new System.EventHandler(this.NotifyIcon1BalloonTipClicked);
            // 
            // statusTimer
            // 
            this.statusTimer.Interval = 1000;
            // 
            // MainForm
            // 
            this.ClientSize = new System.Drawing.Size(1240, 780);
            this.Controls.Add(this.superTabControl1);
            this.Controls.Add(this.bar2);
            this.Controls.Add(this.ribbonControl1);
            this.IsMdiContainer = true;
            this.Name = "MainForm";
            // The version the About page and the update check compare (Application.ProductVersion
            // carries the source revision, which Version does not read).
            this.ApplicationVersion = typeof(MainForm).Assembly.GetName().Version.ToString();
            this.Text = "Brirorex Data Suite Beta";
            this.Deactivate += new System.EventHandler(this.MainForm_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1FormClosing);
            this.Load += new System.EventHandler(this.MainForm_Load);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.MainForm_KeyPress);
            System.Windows.Forms.Application.Idle += new System.EventHandler(this.ApplicationIdle);
            this.ribbonControl1.ResumeLayout(false);
            this.ribbonPanel1.ResumeLayout(false);
            this.bar2.EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            this.superTabControl1.ResumeLayout(false);
            this.superTabControlPanel3.ResumeLayout(false);
            this.homeOptionsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._spikeVoltageInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spikeCountInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._spikeDurationInput)).EndInit();
            this.superTabControlPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.integerInput1)).EndInit();
            this.superTabControlPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.timeoutSlider)).EndInit();
            this.superTabControlPanel4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.usersGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.usersBindingSource)).EndInit();
            this.superTabControlPanel5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.auditTrailGrid)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// The audit trail tab lists the events the audit trail keeps, read afresh when the tab is
        /// opened.
        /// </summary>
        private void AuditTrailTabItemClick(object sender, System.EventArgs e)
        {
            // An exception from the cast, the read or the data binding goes to HandleError with an
            // empty message and leaves the grid as it was.
            try
            {
                // The "as" cast yields null when _auditTrail holds another type, and the grid is
                // then left unchanged.
                var auditTrail = _auditTrail as Part11.AuditTrail;
                if (auditTrail != null)
                {
                    // The grid is rebound on each click, so events written since the last click
                    // show up.
                    auditTrailGrid.DataSource = auditTrail.ReadEvents();
                }
            }
            catch (System.Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// A new user is a new row of the grid, whose UserID is typed there; the name and role are
        /// given on the tab and Save writes the user.
        /// </summary>
        private void AddUserButtonClick(object sender, System.EventArgs e)
        {
            // AddNew appends a row to the bound list and returns it, and IndexOf finds where it
            // landed; setting Position moves the grid onto it and raises PositionChanged.
            usersBindingSource.Position = usersBindingSource.IndexOf(usersBindingSource.AddNew());
            // The name box is cleared after the position move, so the move's PositionChanged
            // handler has already run.
            userNameTextBox.Text = "";
            SetUSersStateToEdit(true);
        }

        /// <summary>
        /// The selected user, once confirmed, is marked deleted (DeleteUser keeps the row as old
        /// data) and the deletion audited.
        /// </summary>
        private void DeleteUserButtonClick(object sender, System.EventArgs e)
        {
            // Current is null when nothing is selected, and the "as" cast gives null when the item
            // is not a DataRowView; both end the click.
            var row = usersBindingSource.Current as System.Data.DataRowView;
            // A row made by Add and not yet saved is IsNew, so it is not deleted this way.
            if (row == null || row.IsNew)
                return;
            // The same column name the grid's userIDColumn binds to.
            var userID = (string)row["UserID"];
            if (MessageBoxEx.Show(string.Format("Delete the user {0}?", userID), "Delete User", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;
            // Runs only after a Yes in the confirmation box.
            DeleteUser(userID);
            // The event is written after DeleteUser returns, so a failed delete leaves no audit
            // entry; its text reads "<current user name> deleted User <id>".
            _auditTrail.WriteEvent(_login.UserID, System.DateTime.Now, string.Format("{0} deleted User {1}", _login.UserName, userID), "User", System.Guid.Empty);
        }

        #region gui generated
        /// <summary>
        /// The container passed to the binding source, style manager, notify icon and status timer
        /// when they are created.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.RibbonPanel ribbonPanel1;
        private DevComponents.DotNetBar.RibbonBar ribbonBar1;
        private DevComponents.DotNetBar.ButtonItem openDataFilesButton;
        private DevComponents.DotNetBar.ButtonItem openRawFilesButton;
        private DevComponents.DotNetBar.ButtonItem dataLocationButton;
        private DevComponents.DotNetBar.RibbonBar ribbonBar11;
        private DevComponents.DotNetBar.ButtonItem buttonItem38;
        private DevComponents.DotNetBar.RibbonBar ribbonBar7;
        private DevComponents.DotNetBar.ButtonItem histogramButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem8;
        private DevComponents.DotNetBar.CheckBoxItem sizeHistogramCheckbox;
        private DevComponents.DotNetBar.CheckBoxItem baselineHistogramCheckbox;
        private DevComponents.DotNetBar.CheckBoxItem fwhmHistogramCheckbox;
        private DevComponents.DotNetBar.ButtonItem scatterChartButton;
        private DevComponents.DotNetBar.CheckBoxItem baselinevSizeCheckbox;
        private DevComponents.DotNetBar.CheckBoxItem fwhmvSizeCheckbox;
        private DevComponents.DotNetBar.CheckBoxItem fwhmvBaselineCheckbox;
        private DevComponents.DotNetBar.ButtonItem dynamicsButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem9;
        private DevComponents.DotNetBar.CheckBoxItem ratePlotCheckbox;
        private DevComponents.DotNetBar.CheckBoxItem durationRatePlotCheckbox;
        private DevComponents.DotNetBar.CheckBoxItem sizeRatePlotCheckbox;
        private DevComponents.DotNetBar.ButtonItem traceButton;
        private DevComponents.DotNetBar.CheckBoxItem fullTraceCheckBox;
        private DevComponents.DotNetBar.CheckBoxItem zoomTraceCheckBox;
        private DevComponents.DotNetBar.CheckBoxItem blockadeTraceCheckBox;
        private DevComponents.DotNetBar.CheckBoxItem rmsTraceCheckBox;
        private DevComponents.DotNetBar.ButtonItem chargeButton;
        private DevComponents.DotNetBar.CheckBoxItem chargeHistogramCheckBox;
        private DevComponents.DotNetBar.CheckBoxItem chargevsSizeCheckBox;
        private DevComponents.DotNetBar.CheckBoxItem cumulativeChargePlotCheckBox;
        private DevComponents.DotNetBar.ButtonItem graphSettingsButton;
        private DevComponents.DotNetBar.RibbonBar ribbonBar6;
        /// <summary>
        /// AutoCheckOnClick flips Checked on each click, so a click raises CheckedChanged as well
        /// as Click.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem buttonItem25;
        /// <summary>
        /// Starts disabled; InitializeComponent does not enable it.
        /// </summary>
        private DevComponents.DotNetBar.ButtonItem buttonItem26;
        private DevComponents.DotNetBar.RibbonBar ribbonBar2;
        private DevComponents.DotNetBar.ButtonItem reportPreviewButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem30;
        private DevComponents.DotNetBar.ButtonItem buttonItem17;
        private DevComponents.DotNetBar.ButtonItem buttonItem6;
        private DevComponents.DotNetBar.ButtonItem buttonItem19;
        private DevComponents.DotNetBar.ButtonItem buttonItem20;
        private DevComponents.DotNetBar.ButtonItem buttonItem14;
        private DevComponents.DotNetBar.ButtonItem groupReportButton;
        private DevComponents.DotNetBar.RibbonBar ribbonBar3;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem24;
        /// <summary>
        /// AutoExpandOnClick opens the start button's menu on a click; ExpandChange reports when it
        /// opens or closes.
        /// </summary>
        private DevComponents.DotNetBar.Office2007StartButton office2007StartButton1;
        private DevComponents.DotNetBar.ButtonItem userStatusButton;
        private DevComponents.DotNetBar.ButtonItem userResetPasswordButton;
        private DevComponents.DotNetBar.ButtonItem lockButton;
        private DevComponents.DotNetBar.ButtonItem logoutButton;
        private DevComponents.DotNetBar.Bar bar2;
        private DevComponents.DotNetBar.DockContainerItem instructionsItem;
        /// <summary>
        /// Shown in bar2 through instructionsItem.Control and filling it; bar2 auto-hides at the
        /// right edge.
        /// </summary>
        private System.Windows.Forms.WebBrowser instructionsBrowser;
        /// <summary>
        /// Hidden at start, with its tabs on the left. Besides the five panel tabs it holds four
        /// button items (repair, archive explorer, help, exit) that act only through Click.
        /// </summary>
        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel3;
        private System.Windows.Forms.WebBrowser webBrowser2;
        private System.Windows.Forms.Panel homeOptionsPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX2;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX3;
        private DevComponents.DotNetBar.ButtonX buttonX6;
        private DevComponents.DotNetBar.LabelX spikeVoltageLabel;
        /// <summary>
        /// Each of the three spike inputs raises its own ValueChanged handler.
        /// </summary>
        private DevComponents.Editors.DoubleInput _spikeVoltageInput;
        private DevComponents.DotNetBar.LabelX spikeCountLabel;
        private DevComponents.Editors.IntegerInput _spikeCountInput;
        private DevComponents.DotNetBar.LabelX spikeDurationLabel;
        private DevComponents.Editors.DoubleInput _spikeDurationInput;
        private DevComponents.DotNetBar.SuperTabItem superTabItem3;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
        private DevComponents.DotNetBar.LabelX rawFileLabel;
        private DevComponents.DotNetBar.ButtonX buttonX2;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.SuperTabItem superTabItem1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel2;
        private DevComponents.DotNetBar.LabelX timeoutLabel;
        /// <summary>
        /// Range 1 to 60 and 10 to start, with ticks every 5; its label calls the value idle
        /// minutes.
        /// </summary>
        private DevComponents.DotNetBar.Controls.Slider timeoutSlider;
        private DevComponents.DotNetBar.SuperTabItem securityTabItem;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel4;
        /// <summary>
        /// AutoGenerateColumns is off, so only the four declared columns show, bound by their
        /// DataPropertyName values: UserID, User Name, Role and DateSet.
        /// </summary>
        private DevComponents.DotNetBar.Controls.DataGridViewX usersGrid;
        private System.Windows.Forms.DataGridViewTextBoxColumn userIDColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn userNameColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn roleColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn dateSetColumn;
        /// <summary>
        /// The grid's data source; PositionChanged fires on each change of selected row, including
        /// the one Add makes.
        /// </summary>
        private System.Windows.Forms.BindingSource usersBindingSource;
        private DevComponents.DotNetBar.LabelX userIDLabel;
        private DevComponents.DotNetBar.Controls.TextBoxX userIDTextBox;
        private DevComponents.DotNetBar.LabelX userNameLabel;
        private DevComponents.DotNetBar.Controls.TextBoxX userNameTextBox;
        private DevComponents.DotNetBar.LabelX userRoleLabel;
        private DevComponents.DotNetBar.Controls.ComboBoxEx userRoleComboBox;
        private DevComponents.DotNetBar.ButtonX addUserButton;
        private DevComponents.DotNetBar.ButtonX editUserButton;
        private DevComponents.DotNetBar.ButtonX updateUserButton;
        private DevComponents.DotNetBar.ButtonX deleteUserButton;
        private DevComponents.DotNetBar.ButtonX resetPasswordButton;
        private DevComponents.DotNetBar.LabelX labelX21;
        private DevComponents.DotNetBar.Controls.TextBoxX adminPasswordTextBox;
        private DevComponents.DotNetBar.LabelX labelX19;
        private DevComponents.DotNetBar.Controls.TextBoxX newPasswordTextBox1;
        private DevComponents.DotNetBar.LabelX labelX20;
        private DevComponents.DotNetBar.Controls.TextBoxX newPasswordTextBox2;
        private DevComponents.DotNetBar.ButtonX buttonX9;
        private DevComponents.DotNetBar.ButtonX updatePasswordButton;
        private DevComponents.DotNetBar.SuperTabItem usersTabITem;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel5;
        private DevComponents.DotNetBar.Controls.DataGridViewX auditTrailGrid;
        private DevComponents.DotNetBar.SuperTabItem auditTrailTabItem;
        private DevComponents.DotNetBar.ButtonItem repairButton;
        private DevComponents.DotNetBar.ButtonItem archiveExplorerButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem32;
        private DevComponents.DotNetBar.ButtonItem buttonItem18;
        private DevComponents.DotNetBar.StyleManager styleManager1;
        /// <summary>
        /// Interval of 1000 ms; InitializeComponent neither starts it nor wires a Tick handler.
        /// </summary>
        private System.Windows.Forms.Timer statusTimer;
        #endregion

        #region private variables
        private string _aboutSoftware;
        private bool _initialisationComplete;
        private bool _setupPhase;
        private bool _windowInitialized;
        private Timer _checkIdleTimer;
        /// <summary>
        /// Adds itself to the given container and as an application message filter in its
        /// constructor, and removes the filter on Dispose. It notes the time of each keyboard or
        /// mouse message and passes every message on.
        /// </summary>
        private InputWatch _inputWatch;
        private Timer _connectTimer;
        private Timer _securityTimer;
        private RibbonTabItem _currentTab;
        private List<AnalysisGroup> _processedFiles;
        private SyvoVik.aData.Dialogs.ProgressWindow _stateWindow;
        private State _state;
        private AnalysisSettings _analysisSettingsForm;
        private SpikeParameters _spikeParameters;
        #endregion
    }
}
