// The viewer's designer layer: its controls, menus, dock bars and binding sources, and the
// hook-up of the handlers the viewer's files define for them.
namespace AlvoTo
{
    partial class BlockadeViewer
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.dotNetBarManager1 = new DevComponents.DotNetBar.DotNetBarManager(this.components);
            this.dockSite3 = new DevComponents.DotNetBar.DockSite();
            this.bar1 = new DevComponents.DotNetBar.Bar();
            this.dockSite1 = new DevComponents.DotNetBar.DockSite();
            this.dataManagerBar = new DevComponents.DotNetBar.Bar();
            this.dockSite2 = new DevComponents.DotNetBar.DockSite();
            this.graphSettingsBar = new DevComponents.DotNetBar.Bar();
            this.dockSite4 = new DevComponents.DotNetBar.DockSite();
            this.bar6 = new DevComponents.DotNetBar.Bar();
            this.documentDockSite = new DevComponents.DotNetBar.DockSite();
            this.blockadePlotBar = new DevComponents.DotNetBar.Bar();
            this.dataManagerDocument = new DevComponents.DotNetBar.DockContainerItem();
            this.panelDockContainer1 = new DevComponents.DotNetBar.PanelEx();
            this.advTree1 = new DevComponents.AdvTree.AdvTree();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.superTabControl2 = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel3 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.richTextBox1 = new System.Windows.Forms.RichTextBox();
            this.superTabItem3 = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel4 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.superTabItem4 = new DevComponents.DotNetBar.SuperTabItem();
            this.labelX1 = new DevComponents.DotNetBar.LabelX();
            this.sampleDetailsSampleIDTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX2 = new DevComponents.DotNetBar.LabelX();
            this.sampleDetailsPartNoTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX3 = new DevComponents.DotNetBar.LabelX();
            this.sampleDetailsInvestigationTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX64 = new DevComponents.DotNetBar.LabelX();
            this.nanoporeTextBox = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.panelEx1 = new DevComponents.DotNetBar.PanelEx();
            this.checkBoxX1 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.checkBoxX2 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            this.superTabControlPanel1 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.superTabItem1 = new DevComponents.DotNetBar.SuperTabItem();
            this.superTabControlPanel2 = new DevComponents.DotNetBar.SuperTabControlPanel();
            this.superTabItem2 = new DevComponents.DotNetBar.SuperTabItem();
            this.labelX4 = new DevComponents.DotNetBar.LabelX();
            this.sampleDilutionInput = new DevComponents.Editors.DoubleInput();
            this.labelX5 = new DevComponents.DotNetBar.LabelX();
            this.samplePressureInput = new DevComponents.Editors.DoubleInput();
            this.labelX6 = new DevComponents.DotNetBar.LabelX();
            this.textBoxX7 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX7 = new DevComponents.DotNetBar.LabelX();
            this.sampleElectrolyteComboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.labelX8 = new DevComponents.DotNetBar.LabelX();
            this.membraneChargeInput = new DevComponents.Editors.DoubleInput();
            this.labelX9 = new DevComponents.DotNetBar.LabelX();
            this.particleChargeInput = new DevComponents.Editors.DoubleInput();
            this.labelX91 = new DevComponents.DotNetBar.LabelX();
            this.textBoxX5 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX10 = new DevComponents.DotNetBar.LabelX();
            this.calibrationDilutionInput = new DevComponents.Editors.DoubleInput();
            this.labelX11 = new DevComponents.DotNetBar.LabelX();
            this.calibrationPressureInput = new DevComponents.Editors.DoubleInput();
            this.labelX12 = new DevComponents.DotNetBar.LabelX();
            this.textBoxX8 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX13 = new DevComponents.DotNetBar.LabelX();
            this.calElectrolyteComboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.labelX14 = new DevComponents.DotNetBar.LabelX();
            this.calibrationSampleSizeInput = new DevComponents.Editors.DoubleInput();
            this.labelX15 = new DevComponents.DotNetBar.LabelX();
            this.textBoxX9 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.labelX16 = new DevComponents.DotNetBar.LabelX();
            this.textBoxX6 = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.dockContainerItem1 = new DevComponents.DotNetBar.DockContainerItem();
            this.panelDockContainer2 = new DevComponents.DotNetBar.PanelEx();
            this.superGridControl1 = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.BlockadeIncludeInAnalysis = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.BlockadeStartTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BlockadeMagnitude = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BlockadeSize = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BlockadeVolume = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BlockadeDuration = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BlockadeFwhmDuration = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BlockadeCharge = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.BlockadeChargeR2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelEx2 = new DevComponents.DotNetBar.PanelEx();
            this.applyFiltersToAllCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.bar2 = new DevComponents.DotNetBar.Bar();
            this.buttonItem8 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem9 = new DevComponents.DotNetBar.ButtonItem();
            this.labelItem5 = new DevComponents.DotNetBar.LabelItem();
            this.buttonItem10 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem11 = new DevComponents.DotNetBar.ButtonItem();
            this.filterButton = new DevComponents.DotNetBar.ButtonItem();
            this.invertFilterButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem7 = new DevComponents.DotNetBar.ButtonItem();
            this.clearFiltersButton = new DevComponents.DotNetBar.ButtonItem();
            this.evFractionButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem12 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem1 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem105 = new DevComponents.DotNetBar.ButtonItem();
            this.blockadePlotDocument = new DevComponents.DotNetBar.DockContainerItem();
            this.dockContainerItem2 = new DevComponents.DotNetBar.DockContainerItem();
            this.refreshGraphsButton = new DevComponents.DotNetBar.ButtonItem();
            this.panelDockContainer7 = new DevComponents.DotNetBar.PanelEx();
            this.dataSetPanel = new DevComponents.DotNetBar.ExpandablePanel();
            this.labelX17 = new DevComponents.DotNetBar.LabelX();
            this.datasetLabelText = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.buttonX4 = new DevComponents.DotNetBar.ButtonX();
            this.datasetColorButton = new DevComponents.DotNetBar.ColorPickerButton();
            this.viewDropLinesCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX18 = new DevComponents.DotNetBar.LabelX();
            this.datasetTransparencySlider = new DevComponents.DotNetBar.Controls.Slider();
            this.labelX19 = new DevComponents.DotNetBar.LabelX();
            this.datasetThicknessSlider = new DevComponents.DotNetBar.Controls.Slider();
            this.scatterChartSettingsPanel2 = new DevComponents.DotNetBar.PanelEx();
            this.labelX20 = new DevComponents.DotNetBar.LabelX();
            this.chartPointShapeCombo2 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.labelX21 = new DevComponents.DotNetBar.LabelX();
            this.chartPointSizeSlider2 = new DevComponents.DotNetBar.Controls.Slider();
            this.dynamicsSettingsPanel2 = new DevComponents.DotNetBar.PanelEx();
            this.labelX25 = new DevComponents.DotNetBar.LabelX();
            this.chartMarkerShapeCombo2 = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.labelX26 = new DevComponents.DotNetBar.LabelX();
            this.chartMarkerSizeSlider2 = new DevComponents.DotNetBar.Controls.Slider();
            this.currentChartSettingsPanel = new DevComponents.DotNetBar.ExpandablePanel();
            this.sizeHistogramSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.labelX35 = new DevComponents.DotNetBar.LabelX();
            this.sizeBinSizeDoubleInput = new DevComponents.Editors.DoubleInput();
            this.histogramBinsizeLabel = new DevComponents.DotNetBar.LabelX();
            this.sizeHistogramAutoBinCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.sizeHistogramAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.setSizeHistXaxisTozero = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX28 = new DevComponents.DotNetBar.LabelX();
            this.sizeHistogramXaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.histogramBinsizeLabel2 = new DevComponents.DotNetBar.LabelX();
            this.labelX29 = new DevComponents.DotNetBar.LabelX();
            this.sizeHistogramXaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.histogramBinsizeLabel3 = new DevComponents.DotNetBar.LabelX();
            this.durationHistogramSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.labelX38 = new DevComponents.DotNetBar.LabelX();
            this.durationBinSizeDoubleInput = new DevComponents.Editors.DoubleInput();
            this.labelX30 = new DevComponents.DotNetBar.LabelX();
            this.durationHistogramAutoBinCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.durationHistogramAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.setDurationHistXaxisToZero = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX31 = new DevComponents.DotNetBar.LabelX();
            this.durationHistogramXaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.labelX36 = new DevComponents.DotNetBar.LabelX();
            this.durationHistogramXaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.fwhmSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.labelX22 = new DevComponents.DotNetBar.LabelX();
            this.fwhmBinSizeDoubleInput = new DevComponents.Editors.DoubleInput();
            this.labelX27 = new DevComponents.DotNetBar.LabelX();
            this.fwhmAutoCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.fwhmHistogramAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.setFwhmHistXaxisToZero = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX37 = new DevComponents.DotNetBar.LabelX();
            this.fwhmHistogramXaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.labelX43 = new DevComponents.DotNetBar.LabelX();
            this.fwhmHistogramXaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.chargeHistogramSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.labelX24 = new DevComponents.DotNetBar.LabelX();
            this.chargeHistogramBinsize = new DevComponents.Editors.DoubleInput();
            this.checkBoxX18 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.chargeHistogramAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX44 = new DevComponents.DotNetBar.LabelX();
            this.chargeHistogramXaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.labelX45 = new DevComponents.DotNetBar.LabelX();
            this.chargeHistogramXaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.histogramSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.populationModeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.frequencyModeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.concentrationModeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.defaultToConcentrationCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.histogramLogCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.highlightConcentrationFractionCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.durationvsSizeScatterPlotSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.duratiovsSizexAxisAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX46 = new DevComponents.DotNetBar.LabelX();
            this.durationVSizeXaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.scatterSizeLabel1 = new DevComponents.DotNetBar.LabelX();
            this.labelX47 = new DevComponents.DotNetBar.LabelX();
            this.durationVSizeXaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.scatterSizeLabel2 = new DevComponents.DotNetBar.LabelX();
            this.duratiovsSizeyAxisAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX49 = new DevComponents.DotNetBar.LabelX();
            this.durationVSizeYaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.labelX50 = new DevComponents.DotNetBar.LabelX();
            this.durationVSizeYaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.fwhmvsSizeScatterPlotSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.fwhmvsSizexAxisAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX51 = new DevComponents.DotNetBar.LabelX();
            this.fwhmVSizeXaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.scatterSizeLabel3 = new DevComponents.DotNetBar.LabelX();
            this.labelX52 = new DevComponents.DotNetBar.LabelX();
            this.fwhmVSizeXaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.scatterSizeLabel4 = new DevComponents.DotNetBar.LabelX();
            this.fwhmvsSizeyAxisAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX53 = new DevComponents.DotNetBar.LabelX();
            this.fwhmVSizeYaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.labelX54 = new DevComponents.DotNetBar.LabelX();
            this.fwhmVSizeYaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.fwhmvsDurationScatterPlotSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.fwhmvsDurationxAxisAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX55 = new DevComponents.DotNetBar.LabelX();
            this.fwhmVDurationXaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.labelX56 = new DevComponents.DotNetBar.LabelX();
            this.fwhmVDurationXaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.fwhmvsDurationyAxisAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX57 = new DevComponents.DotNetBar.LabelX();
            this.fwhmVDurationYaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.labelX58 = new DevComponents.DotNetBar.LabelX();
            this.fwhmVDurationYaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.ChargevsSizeScatterPlotSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.chargevsSizexAxisAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX59 = new DevComponents.DotNetBar.LabelX();
            this.chargeVSizeXaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.labelX65 = new DevComponents.DotNetBar.LabelX();
            this.chargeVSizeXaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.chargevsSizeyAxisAutoRangeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX66 = new DevComponents.DotNetBar.LabelX();
            this.chargeVSizeYaxisMinInput = new DevComponents.Editors.DoubleInput();
            this.labelX67 = new DevComponents.DotNetBar.LabelX();
            this.chargeVSizeYaxisMaxInput = new DevComponents.Editors.DoubleInput();
            this.sizeDynamicsSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.sizeDynamicsCountCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX41 = new DevComponents.DotNetBar.LabelX();
            this.integerInput1 = new DevComponents.Editors.IntegerInput();
            this.labelX39 = new DevComponents.DotNetBar.LabelX();
            this.doubleInput12 = new DevComponents.Editors.DoubleInput();
            this.labelX40 = new DevComponents.DotNetBar.LabelX();
            this.setMeanSizeYaxisToZero = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.durationDynamicsSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.durationDynamicsCountCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX34 = new DevComponents.DotNetBar.LabelX();
            this.integerInput3 = new DevComponents.Editors.IntegerInput();
            this.labelX32 = new DevComponents.DotNetBar.LabelX();
            this.doubleInput8 = new DevComponents.Editors.DoubleInput();
            this.labelX33 = new DevComponents.DotNetBar.LabelX();
            this.setMeanDurationYaxisToZero = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.fwhmDurationDynamicsCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.ratePlotSettingsPanel = new DevComponents.DotNetBar.PanelEx();
            this.checkBoxX4 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.doubleInput3 = new DevComponents.Editors.DoubleInput();
            this.doubleInput4 = new DevComponents.Editors.DoubleInput();
            this.expandablePanel1 = new DevComponents.DotNetBar.ExpandablePanel();
            this.legendVisibleCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX23 = new DevComponents.DotNetBar.LabelX();
            this.legendColumnsInput = new DevComponents.Editors.IntegerInput();
            this.panelEx5 = new DevComponents.DotNetBar.PanelEx();
            this.legendPositionTopCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.legendPositionBottomCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.legendPositionLeftCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.legendPositionRightCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.maintainAspectRatioCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.blankBackgroundCheckbox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX42 = new DevComponents.DotNetBar.LabelX();
            this.xAxisLabelPositionComboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.labelX48 = new DevComponents.DotNetBar.LabelX();
            this.yAxisLabelPositionComboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.buttonX5 = new DevComponents.DotNetBar.ButtonX();
            this.xAxisFont = new DevComponents.DotNetBar.LabelX();
            this.buttonX1 = new DevComponents.DotNetBar.ButtonX();
            this.yAxisFont = new DevComponents.DotNetBar.LabelX();
            this.buttonX2 = new DevComponents.DotNetBar.ButtonX();
            this.xAxisLabelFont = new DevComponents.DotNetBar.LabelX();
            this.yAxisLabelFontButton = new DevComponents.DotNetBar.ButtonX();
            this.yAxisLabelFont = new DevComponents.DotNetBar.LabelX();
            this.expandablePanel2 = new DevComponents.DotNetBar.ExpandablePanel();
            this.displayTraceCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.displayBaselineCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.displayThresholdCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.highlightBlockadeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.centerZoomOnBlockadeCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.expandablePanel3 = new DevComponents.DotNetBar.ExpandablePanel();
            this.labelX60 = new DevComponents.DotNetBar.LabelX();
            this.exportFormatComboBox = new DevComponents.DotNetBar.Controls.ComboBoxEx();
            this.bmpItem = new DevComponents.Editors.ComboItem();
            this.pngItem = new DevComponents.Editors.ComboItem();
            this.jpgItem = new DevComponents.Editors.ComboItem();
            this.gifItem = new DevComponents.Editors.ComboItem();
            this.tiffItem = new DevComponents.Editors.ComboItem();
            this.emfItem = new DevComponents.Editors.ComboItem();
            this.useDisplayDimensionsCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.labelX61 = new DevComponents.DotNetBar.LabelX();
            this.exportWidthInput = new DevComponents.Editors.IntegerInput();
            this.labelX62 = new DevComponents.DotNetBar.LabelX();
            this.exportHeightInput = new DevComponents.Editors.IntegerInput();
            this.labelX63 = new DevComponents.DotNetBar.LabelX();
            this.exportResolutionInput = new DevComponents.Editors.IntegerInput();
            this.flyout1 = new DevComponents.DotNetBar.Controls.Flyout();
            this.panelEx3 = new DevComponents.DotNetBar.PanelEx();
            this.warningsFlyoutLabel = new DevComponents.DotNetBar.LabelX();
            this.errorGrid = new DevComponents.DotNetBar.SuperGrid.SuperGridControl();
            this.buttonItem4 = new DevComponents.DotNetBar.ButtonItem();
            this.showDurationHistogramButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem3 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem108 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem5 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem6 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem107 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem25 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem33 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem34 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem35 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem36 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem37 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem38 = new DevComponents.DotNetBar.ButtonItem();
            this.sizeHistogramMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem39 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem40 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem41 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem42 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem43 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem44 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem45 = new DevComponents.DotNetBar.ButtonItem();
            this.durationHistogramMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem46 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem47 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem48 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem49 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem50 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem51 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem52 = new DevComponents.DotNetBar.ButtonItem();
            this.fwhmhistContextMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem19 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem20 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem18 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem21 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem23 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem24 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem22 = new DevComponents.DotNetBar.ButtonItem();
            this.durationVsSizeMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem26 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem27 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem28 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem29 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem30 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem31 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem32 = new DevComponents.DotNetBar.ButtonItem();
            this.fwhmVsSizeMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem61 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem62 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem63 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem64 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem65 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem66 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem67 = new DevComponents.DotNetBar.ButtonItem();
            this.durationVFwhmMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem60 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem68 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem69 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem70 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem71 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem72 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem73 = new DevComponents.DotNetBar.ButtonItem();
            this.particleRateMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem74 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem75 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem76 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem77 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem78 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem79 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem80 = new DevComponents.DotNetBar.ButtonItem();
            this.meanSizeRateMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem81 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem82 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem83 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem84 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem85 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem86 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem87 = new DevComponents.DotNetBar.ButtonItem();
            this.meanDurationRateMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem53 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem54 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem55 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem56 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem57 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem58 = new DevComponents.DotNetBar.ButtonItem();
            this.blockadePlotMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem118 = new DevComponents.DotNetBar.ButtonItem();
            this.sizeHistogramEditorButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem109 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem110 = new DevComponents.DotNetBar.ButtonItem();
            this.exportChartDataButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem111 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem112 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem113 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem114 = new DevComponents.DotNetBar.ButtonItem();
            this.genericChartContextMenu = new DevComponents.DotNetBar.ButtonItem();
            this.createNewGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem92 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem59 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem90 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem95 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem116 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem2 = new DevComponents.DotNetBar.ButtonItem();
            this.processPendingFilesButton = new DevComponents.DotNetBar.ButtonItem();
            this.removePendingFileButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem94 = new DevComponents.DotNetBar.ButtonItem();
            this.saveGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.reprocessGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.renameGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.grouReportButton = new DevComponents.DotNetBar.ButtonItem();
            this.signaturesButton = new DevComponents.DotNetBar.ButtonItem();
            this.verifySignaturesButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem91 = new DevComponents.DotNetBar.ButtonItem();
            this.deleteSignaturesButton = new DevComponents.DotNetBar.ButtonItem();
            this.securityButton = new DevComponents.DotNetBar.ButtonItem();
            this.exportGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.archiveGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.copyCompressGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.compressGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.upgradeDataFormatButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem15 = new DevComponents.DotNetBar.ButtonItem();
            this.closeGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.deleteGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.groupMenuButton = new DevComponents.DotNetBar.ButtonItem();
            this.selectAllSamplesButton = new DevComponents.DotNetBar.ButtonItem();
            this.selectNoSamplesButton = new DevComponents.DotNetBar.ButtonItem();
            this.calibrateGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.processGroupButton = new DevComponents.DotNetBar.ButtonItem();
            this.deleteSelectedRecordingsButton = new DevComponents.DotNetBar.ButtonItem();
            this.sampleFilesMenu = new DevComponents.DotNetBar.ButtonItem();
            this.selectAllCalibrationButton = new DevComponents.DotNetBar.ButtonItem();
            this.selectNoCalibrationFilesButton = new DevComponents.DotNetBar.ButtonItem();
            this.calibrateMeanButton = new DevComponents.DotNetBar.ButtonItem();
            this.calibrateMedianButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem98 = new DevComponents.DotNetBar.ButtonItem();
            this.calibrateGroupForChargeButton = new DevComponents.DotNetBar.ButtonItem();
            this.calibrationGroupEditButton = new DevComponents.DotNetBar.ButtonItem();
            this.calibrationFilesMenu = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem101 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem103 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem104 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem13 = new DevComponents.DotNetBar.ButtonItem();
            this.exportRawDataButton = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem96 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem97 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem100 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem14 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem93 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem89 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem106 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem16 = new DevComponents.DotNetBar.ButtonItem();
            this.buttonItem17 = new DevComponents.DotNetBar.ButtonItem();
            this.exportDurationDataButton = new DevComponents.DotNetBar.ButtonItem();
            this.deleteRecordingButton = new DevComponents.DotNetBar.ButtonItem();
            this.recordingMenu = new DevComponents.DotNetBar.ButtonItem();
            this.editFractionButton = new DevComponents.DotNetBar.ButtonItem();
            this.deleteFractionButton = new DevComponents.DotNetBar.ButtonItem();
            this.fractionMenu = new DevComponents.DotNetBar.ButtonItem();
            this.plotContextMenu = new DevComponents.DotNetBar.ContextMenuBar();
            this.saveRecordBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.unprocessedRecordBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.blockadeDataStreamBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.blockadeDataFileBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.deBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.analysisGroupBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.fontDialog1 = new System.Windows.Forms.FontDialog();
            this.standard = new FastReport.Report();
            this.standardMulti = new FastReport.Report();
            this.sizeConc = new FastReport.Report();
            this.sizeConcMulti = new FastReport.Report();
            this.dockSite3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).BeginInit();
            this.bar1.SuspendLayout();
            this.dockSite1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataManagerBar)).BeginInit();
            this.dataManagerBar.SuspendLayout();
            this.dockSite2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.graphSettingsBar)).BeginInit();
            this.graphSettingsBar.SuspendLayout();
            this.dockSite4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bar6)).BeginInit();
            this.bar6.SuspendLayout();
            this.documentDockSite.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.blockadePlotBar)).BeginInit();
            this.blockadePlotBar.SuspendLayout();
            this.panelDockContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).BeginInit();
            this.advTree1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl2)).BeginInit();
            this.superTabControl2.SuspendLayout();
            this.superTabControlPanel3.SuspendLayout();
            this.superTabControlPanel4.SuspendLayout();
            this.panelEx1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            this.superTabControl1.SuspendLayout();
            this.superTabControlPanel1.SuspendLayout();
            this.superTabControlPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sampleDilutionInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.samplePressureInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.membraneChargeInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.particleChargeInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.calibrationDilutionInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.calibrationPressureInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.calibrationSampleSizeInput)).BeginInit();
            this.panelDockContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superGridControl1)).BeginInit();
            this.panelEx2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bar2)).BeginInit();
            this.bar2.SuspendLayout();
            this.panelDockContainer7.SuspendLayout();
            this.dataSetPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.datasetTransparencySlider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.datasetThicknessSlider)).BeginInit();
            this.scatterChartSettingsPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartPointSizeSlider2)).BeginInit();
            this.dynamicsSettingsPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chartMarkerSizeSlider2)).BeginInit();
            this.currentChartSettingsPanel.SuspendLayout();
            this.sizeHistogramSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.sizeBinSizeDoubleInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeHistogramXaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeHistogramXaxisMaxInput)).BeginInit();
            this.durationHistogramSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.durationBinSizeDoubleInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationHistogramXaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationHistogramXaxisMaxInput)).BeginInit();
            this.fwhmSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmBinSizeDoubleInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmHistogramXaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmHistogramXaxisMaxInput)).BeginInit();
            this.chargeHistogramSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chargeHistogramBinsize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeHistogramXaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeHistogramXaxisMaxInput)).BeginInit();
            this.histogramSettingsPanel.SuspendLayout();
            this.durationvsSizeScatterPlotSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.durationVSizeXaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationVSizeXaxisMaxInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationVSizeYaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationVSizeYaxisMaxInput)).BeginInit();
            this.fwhmvsSizeScatterPlotSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVSizeXaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVSizeXaxisMaxInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVSizeYaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVSizeYaxisMaxInput)).BeginInit();
            this.fwhmvsDurationScatterPlotSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVDurationXaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVDurationXaxisMaxInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVDurationYaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVDurationYaxisMaxInput)).BeginInit();
            this.ChargevsSizeScatterPlotSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.chargeVSizeXaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeVSizeXaxisMaxInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeVSizeYaxisMinInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeVSizeYaxisMaxInput)).BeginInit();
            this.sizeDynamicsSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.doubleInput12)).BeginInit();
            this.durationDynamicsSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.integerInput3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.doubleInput8)).BeginInit();
            this.ratePlotSettingsPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.doubleInput3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.doubleInput4)).BeginInit();
            this.expandablePanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.legendColumnsInput)).BeginInit();
            this.panelEx5.SuspendLayout();
            this.expandablePanel2.SuspendLayout();
            this.expandablePanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.exportWidthInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exportHeightInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.exportResolutionInput)).BeginInit();
            this.panelEx3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorGrid)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveRecordBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.unprocessedRecordBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockadeDataStreamBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockadeDataFileBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.deBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.analysisGroupBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // dotNetBarManager1
            // 
            this.dotNetBarManager1.ParentForm = this;
            this.dotNetBarManager1.BarDock += new System.EventHandler(this.dotNetBarManager1_BarDock);
            // 
            // dockSite3
            // 
            this.dockSite3.Controls.Add(this.bar1);
            this.dockSite3.Dock = System.Windows.Forms.DockStyle.Top;
            this.dockSite3.Location = new System.Drawing.Point(0, 0);
            this.dockSite3.Name = "dockSite3";
            this.dockSite3.Size = new System.Drawing.Size(1280, 28);
            this.dockSite3.TabIndex = 4;
            this.dockSite3.TabStop = false;
            // 
            // bar1
            // 
            this.bar1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.bar1.DockSide = DevComponents.DotNetBar.eDockSide.Top;
            this.bar1.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem107,
            this.buttonItem118});
            this.bar1.Location = new System.Drawing.Point(0, 0);
            this.bar1.Name = "bar1";
            this.bar1.Size = new System.Drawing.Size(1280, 28);
            this.bar1.Stretch = true;
            this.bar1.TabIndex = 0;
            this.bar1.TabStop = false;
            this.bar1.Text = "bar1";
            // 
            // dockSite1
            // 
            this.dockSite1.Controls.Add(this.dataManagerBar);
            this.dockSite1.Dock = System.Windows.Forms.DockStyle.Left;
            this.dockSite1.Location = new System.Drawing.Point(0, 28);
            this.dockSite1.Name = "dockSite1";
            this.dockSite1.Size = new System.Drawing.Size(300, 772);
            this.dockSite1.TabIndex = 3;
            this.dockSite1.TabStop = false;
            // 
            // dataManagerBar
            // 
            this.dataManagerBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataManagerBar.DockSide = DevComponents.DotNetBar.eDockSide.Left;
            this.dataManagerBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dataManagerDocument});
            this.dataManagerBar.Location = new System.Drawing.Point(0, 0);
            this.dataManagerBar.Name = "dataManagerBar";
            this.dataManagerBar.Size = new System.Drawing.Size(300, 772);
            this.dataManagerBar.Stretch = true;
            this.dataManagerBar.TabIndex = 0;
            this.dataManagerBar.TabStop = false;
            this.dataManagerBar.Text = "Data Manager";
            this.dataManagerBar.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataManagerBar_MouseDown);
            // 
            // dockSite2
            // 
            this.dockSite2.Controls.Add(this.graphSettingsBar);
            this.dockSite2.Dock = System.Windows.Forms.DockStyle.Right;
            this.dockSite2.Location = new System.Drawing.Point(1012, 28);
            this.dockSite2.Name = "dockSite2";
            this.dockSite2.Size = new System.Drawing.Size(268, 772);
            this.dockSite2.TabIndex = 2;
            this.dockSite2.TabStop = false;
            // 
            // graphSettingsBar
            // 
            this.graphSettingsBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.graphSettingsBar.DockSide = DevComponents.DotNetBar.eDockSide.Right;
            this.graphSettingsBar.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerItem2,
            this.refreshGraphsButton});
            this.graphSettingsBar.Location = new System.Drawing.Point(0, 0);
            this.graphSettingsBar.Name = "graphSettingsBar";
            this.graphSettingsBar.Size = new System.Drawing.Size(268, 772);
            this.graphSettingsBar.Stretch = true;
            this.graphSettingsBar.TabIndex = 0;
            this.graphSettingsBar.TabStop = false;
            this.graphSettingsBar.Text = "Graph Settings";
            // 
            // dockSite4
            // 
            this.dockSite4.AutoSize = true;
            this.dockSite4.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.dockSite4.Controls.Add(this.bar6);
            this.dockSite4.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.dockSite4.Location = new System.Drawing.Point(300, 580);
            this.dockSite4.Name = "dockSite4";
            this.dockSite4.Size = new System.Drawing.Size(712, 220);
            this.dockSite4.TabIndex = 1;
            this.dockSite4.TabStop = false;
            // 
            // bar6
            // 
            this.bar6.Dock = System.Windows.Forms.DockStyle.Top;
            this.bar6.DockSide = DevComponents.DotNetBar.eDockSide.Bottom;
            this.bar6.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.dockContainerItem1});
            this.bar6.Location = new System.Drawing.Point(0, 0);
            this.bar6.Name = "bar6";
            this.bar6.Size = new System.Drawing.Size(712, 220);
            this.bar6.Stretch = true;
            this.bar6.TabIndex = 0;
            this.bar6.TabStop = false;
            this.bar6.Text = "Blockade Summary";
            // 
            // documentDockSite
            // 
            this.documentDockSite.Controls.Add(this.blockadePlotBar);
            this.documentDockSite.Dock = System.Windows.Forms.DockStyle.Fill;
            this.documentDockSite.Location = new System.Drawing.Point(300, 28);
            this.documentDockSite.Name = "documentDockSite";
            this.documentDockSite.Size = new System.Drawing.Size(712, 552);
            this.documentDockSite.TabIndex = 0;
            this.documentDockSite.TabStop = false;
            // 
            // blockadePlotBar
            // 
            this.blockadePlotBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.blockadePlotBar.DockSide = DevComponents.DotNetBar.eDockSide.Document;
            this.blockadePlotBar.DockTabCloseButtonVisible = false;
            this.blockadePlotBar.Location = new System.Drawing.Point(0, 0);
            this.blockadePlotBar.Name = "blockadePlotBar";
            this.blockadePlotBar.Size = new System.Drawing.Size(712, 552);
            this.blockadePlotBar.Stretch = true;
            this.blockadePlotBar.TabIndex = 0;
            this.blockadePlotBar.TabStop = false;
            this.blockadePlotBar.Text = "blockadePlotBar";
            // 
            // dataManagerDocument
            // 
            this.dataManagerDocument.Control = this.panelDockContainer1;
            this.dataManagerDocument.Name = "dataManagerDocument";
            this.dataManagerDocument.Text = "Data Manager";
            // 
            // panelDockContainer1
            // 
            this.panelDockContainer1.Controls.Add(this.superTabControl2);
            this.panelDockContainer1.Controls.Add(this.splitter1);
            this.panelDockContainer1.Controls.Add(this.advTree1);
            this.panelDockContainer1.Location = new System.Drawing.Point(0, 0);
            this.panelDockContainer1.Name = "panelDockContainer1";
            this.panelDockContainer1.Size = new System.Drawing.Size(300, 744);
            this.panelDockContainer1.TabIndex = 0;
            // 
            // advTree1
            // 
            this.advTree1.AllowDrop = true;
            this.advTree1.BackColor = System.Drawing.SystemColors.Window;
            this.advTree1.Dock = System.Windows.Forms.DockStyle.Top;
            this.advTree1.Location = new System.Drawing.Point(0, 0);
            this.advTree1.Name = "advTree1";
            this.advTree1.NodeStyle = this.elementStyle1;
            this.advTree1.NodesConnector = this.nodeConnector1;
            this.advTree1.PathSeparator = ";";
            this.advTree1.SelectionBox = false;
            this.advTree1.Size = new System.Drawing.Size(300, 330);
            this.advTree1.Styles.Add(this.elementStyle1);
            this.advTree1.TabIndex = 0;
            this.advTree1.Text = "advTree1";
            this.advTree1.AfterCollapse += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.DataTreeAfterCollapse);
            this.advTree1.AfterExpand += new DevComponents.AdvTree.AdvTreeNodeEventHandler(this.DataTreeAfterExpand);
            this.advTree1.AfterNodeDrop += new DevComponents.AdvTree.TreeDragDropEventHandler(this.DataTreeAfterNodeDrop);
            this.advTree1.BeforeCheck += new DevComponents.AdvTree.AdvTreeCellBeforeCheckEventHandler(this.advTree1_BeforeCheck);
            this.advTree1.BeforeCollapse += new DevComponents.AdvTree.AdvTreeNodeCancelEventHandler(this.advTree1_BeforeCollapse);
            this.advTree1.BeforeExpand += new DevComponents.AdvTree.AdvTreeNodeCancelEventHandler(this.advTree1_BeforeExpand);
            this.advTree1.BeforeNodeDragStart += new DevComponents.AdvTree.AdvTreeNodeCancelEventHandler(this.DataTreeBeforeNodeDragStart);
            this.advTree1.BeforeNodeSelect += new DevComponents.AdvTree.AdvTreeNodeCancelEventHandler(this.DataTreeBeforeNodeSelect);
            this.advTree1.SelectedIndexChanged += new System.EventHandler(this.DataTreeSelectedIndexChanged);
            this.advTree1.Click += new System.EventHandler(this.advTree1_Click);
            this.advTree1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.DataTreeMouseClick);
            this.advTree1.Resize += new System.EventHandler(this.advTree1_Resize);
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 330);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(300, 4);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // superTabControl2
            // 
            this.superTabControl2.ControlBox.CloseBox.Name = "";
            this.superTabControl2.ControlBox.MenuBox.Name = "";
            this.superTabControl2.ControlBox.Name = "";
            this.superTabControl2.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl2.ControlBox.MenuBox,
            this.superTabControl2.ControlBox.CloseBox});
            this.superTabControl2.Controls.Add(this.superTabControlPanel4);
            this.superTabControl2.Controls.Add(this.superTabControlPanel3);
            this.superTabControl2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl2.Location = new System.Drawing.Point(0, 334);
            this.superTabControl2.Name = "superTabControl2";
            this.superTabControl2.ReorderTabsEnabled = true;
            this.superTabControl2.SelectedTabIndex = 0;
            this.superTabControl2.Size = new System.Drawing.Size(300, 410);
            this.superTabControl2.TabIndex = 2;
            this.superTabControl2.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabItem3,
            this.superTabItem4});
            this.superTabControl2.Text = "superTabControl2";
            // 
            // superTabControlPanel3
            // 
            this.superTabControlPanel3.Controls.Add(this.richTextBox1);
            this.superTabControlPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel3.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel3.Name = "superTabControlPanel3";
            this.superTabControlPanel3.Size = new System.Drawing.Size(300, 385);
            this.superTabControlPanel3.TabIndex = 0;
            this.superTabControlPanel3.TabItem = this.superTabItem3;
            // 
            // richTextBox1
            // 
            this.richTextBox1.BackColor = System.Drawing.SystemColors.Window;
            this.richTextBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.richTextBox1.Location = new System.Drawing.Point(0, 0);
            this.richTextBox1.Name = "richTextBox1";
            this.richTextBox1.ReadOnly = true;
            this.richTextBox1.Size = new System.Drawing.Size(300, 385);
            this.richTextBox1.TabIndex = 0;
            this.richTextBox1.Text = "";
            this.richTextBox1.SizeChanged += new System.EventHandler(this.richTextBox1_SizeChanged);
            // 
            // superTabItem3
            // 
            this.superTabItem3.AttachedControl = this.superTabControlPanel3;
            this.superTabItem3.GlobalItem = false;
            this.superTabItem3.Name = "superTabItem3";
            this.superTabItem3.Text = "Statistics";
            // 
            // superTabControlPanel4
            // 
            this.superTabControlPanel4.AutoScroll = true;
            this.superTabControlPanel4.Controls.Add(this.superTabControl1);
            this.superTabControlPanel4.Controls.Add(this.panelEx1);
            this.superTabControlPanel4.Controls.Add(this.nanoporeTextBox);
            this.superTabControlPanel4.Controls.Add(this.labelX64);
            this.superTabControlPanel4.Controls.Add(this.sampleDetailsInvestigationTextBox);
            this.superTabControlPanel4.Controls.Add(this.labelX3);
            this.superTabControlPanel4.Controls.Add(this.sampleDetailsPartNoTextBox);
            this.superTabControlPanel4.Controls.Add(this.labelX2);
            this.superTabControlPanel4.Controls.Add(this.sampleDetailsSampleIDTextBox);
            this.superTabControlPanel4.Controls.Add(this.labelX1);
            this.superTabControlPanel4.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel4.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel4.Name = "superTabControlPanel4";
            this.superTabControlPanel4.Size = new System.Drawing.Size(300, 385);
            this.superTabControlPanel4.TabIndex = 1;
            this.superTabControlPanel4.TabItem = this.superTabItem4;
            // 
            // superTabItem4
            // 
            this.superTabItem4.AttachedControl = this.superTabControlPanel4;
            this.superTabItem4.GlobalItem = false;
            this.superTabItem4.Name = "superTabItem4";
            this.superTabItem4.Text = "Sample Details";
            // 
            // labelX1
            // 
            this.labelX1.Location = new System.Drawing.Point(6, 6);
            this.labelX1.Name = "labelX1";
            this.labelX1.Size = new System.Drawing.Size(90, 20);
            this.labelX1.TabIndex = 0;
            this.labelX1.Text = "Sample ID";
            // 
            // sampleDetailsSampleIDTextBox
            // 
            this.sampleDetailsSampleIDTextBox.Location = new System.Drawing.Point(100, 6);
            this.sampleDetailsSampleIDTextBox.Name = "sampleDetailsSampleIDTextBox";
            this.sampleDetailsSampleIDTextBox.PreventEnterBeep = true;
            this.sampleDetailsSampleIDTextBox.Size = new System.Drawing.Size(160, 20);
            this.sampleDetailsSampleIDTextBox.TabIndex = 1;
            this.sampleDetailsSampleIDTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SampleDetailsSampleIDTextBoxKeyPress);
            this.sampleDetailsSampleIDTextBox.Leave += new System.EventHandler(this.SampleDetailsSampleIDTextBoxLeave);
            // 
            // labelX2
            // 
            this.labelX2.Location = new System.Drawing.Point(6, 32);
            this.labelX2.Name = "labelX2";
            this.labelX2.Size = new System.Drawing.Size(90, 20);
            this.labelX2.TabIndex = 2;
            this.labelX2.Text = "Part number";
            // 
            // sampleDetailsPartNoTextBox
            // 
            this.sampleDetailsPartNoTextBox.Location = new System.Drawing.Point(100, 32);
            this.sampleDetailsPartNoTextBox.Name = "sampleDetailsPartNoTextBox";
            this.sampleDetailsPartNoTextBox.PreventEnterBeep = true;
            this.sampleDetailsPartNoTextBox.Size = new System.Drawing.Size(160, 20);
            this.sampleDetailsPartNoTextBox.TabIndex = 3;
            this.sampleDetailsPartNoTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SampleDetailsPartNoTextBoxKeyPress);
            this.sampleDetailsPartNoTextBox.Leave += new System.EventHandler(this.SampleDetailsPartNoTextBoxLeave);
            // 
            // labelX3
            // 
            this.labelX3.Location = new System.Drawing.Point(6, 58);
            this.labelX3.Name = "labelX3";
            this.labelX3.Size = new System.Drawing.Size(90, 20);
            this.labelX3.TabIndex = 4;
            this.labelX3.Text = "Investigation";
            // 
            // sampleDetailsInvestigationTextBox
            // 
            this.sampleDetailsInvestigationTextBox.Location = new System.Drawing.Point(100, 58);
            this.sampleDetailsInvestigationTextBox.Name = "sampleDetailsInvestigationTextBox";
            this.sampleDetailsInvestigationTextBox.PreventEnterBeep = true;
            this.sampleDetailsInvestigationTextBox.Size = new System.Drawing.Size(160, 20);
            this.sampleDetailsInvestigationTextBox.TabIndex = 5;
            this.sampleDetailsInvestigationTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.SampleDetailsInvestigationTextBoxKeyPress);
            this.sampleDetailsInvestigationTextBox.Leave += new System.EventHandler(this.SampleDetailsInvestigationTextBoxLeave);
            // 
            // labelX64
            // 
            this.labelX64.Location = new System.Drawing.Point(6, 84);
            this.labelX64.Name = "labelX64";
            this.labelX64.Size = new System.Drawing.Size(90, 20);
            this.labelX64.TabIndex = 6;
            this.labelX64.Text = "Nanopore";
            this.labelX64.Click += new System.EventHandler(this.labelX64_Click);
            // 
            // nanoporeTextBox
            // 
            this.nanoporeTextBox.Location = new System.Drawing.Point(100, 84);
            this.nanoporeTextBox.Name = "nanoporeTextBox";
            this.nanoporeTextBox.PreventEnterBeep = true;
            this.nanoporeTextBox.Size = new System.Drawing.Size(160, 20);
            this.nanoporeTextBox.TabIndex = 7;
            this.nanoporeTextBox.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.NanoporeTextBoxKeyPress);
            this.nanoporeTextBox.Leave += new System.EventHandler(this.nanoporeTextBoxLeave);
            // 
            // panelEx1
            // 
            this.panelEx1.Controls.Add(this.checkBoxX2);
            this.panelEx1.Controls.Add(this.checkBoxX1);
            this.panelEx1.Location = new System.Drawing.Point(6, 112);
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Size = new System.Drawing.Size(254, 24);
            this.panelEx1.TabIndex = 8;
            // 
            // checkBoxX1
            // 
            this.checkBoxX1.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.checkBoxX1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxX1.Checked = true;
            this.checkBoxX1.Location = new System.Drawing.Point(0, 2);
            this.checkBoxX1.Name = "checkBoxX1";
            this.checkBoxX1.Size = new System.Drawing.Size(120, 20);
            this.checkBoxX1.TabIndex = 0;
            this.checkBoxX1.Text = "Sample";
            this.checkBoxX1.CheckedChanged += new System.EventHandler(this.checkBoxX1_CheckedChanged);
            this.checkBoxX1.Click += new System.EventHandler(this.checkBoxX1_Click);
            // 
            // checkBoxX2
            // 
            this.checkBoxX2.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.checkBoxX2.Location = new System.Drawing.Point(130, 2);
            this.checkBoxX2.Name = "checkBoxX2";
            this.checkBoxX2.Size = new System.Drawing.Size(120, 20);
            this.checkBoxX2.TabIndex = 1;
            this.checkBoxX2.Text = "Calibration";
            this.checkBoxX2.Click += new System.EventHandler(this.checkBoxX2_Click);
            // 
            // superTabControl1
            // 
            this.superTabControl1.ControlBox.CloseBox.Name = "";
            this.superTabControl1.ControlBox.MenuBox.Name = "";
            this.superTabControl1.ControlBox.Name = "";
            this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl1.ControlBox.MenuBox,
            this.superTabControl1.ControlBox.CloseBox});
            this.superTabControl1.Controls.Add(this.superTabControlPanel2);
            this.superTabControl1.Controls.Add(this.superTabControlPanel1);
            this.superTabControl1.Location = new System.Drawing.Point(6, 140);
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.ReorderTabsEnabled = true;
            this.superTabControl1.SelectedTabIndex = 0;
            this.superTabControl1.Size = new System.Drawing.Size(254, 250);
            this.superTabControl1.TabIndex = 9;
            this.superTabControl1.Tabs.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabItem1,
            this.superTabItem2});
            this.superTabControl1.Text = "superTabControl1";
            // 
            // superTabControlPanel1
            // 
            this.superTabControlPanel1.Controls.Add(this.textBoxX5);
            this.superTabControlPanel1.Controls.Add(this.labelX91);
            this.superTabControlPanel1.Controls.Add(this.particleChargeInput);
            this.superTabControlPanel1.Controls.Add(this.labelX9);
            this.superTabControlPanel1.Controls.Add(this.membraneChargeInput);
            this.superTabControlPanel1.Controls.Add(this.labelX8);
            this.superTabControlPanel1.Controls.Add(this.sampleElectrolyteComboBox);
            this.superTabControlPanel1.Controls.Add(this.labelX7);
            this.superTabControlPanel1.Controls.Add(this.textBoxX7);
            this.superTabControlPanel1.Controls.Add(this.labelX6);
            this.superTabControlPanel1.Controls.Add(this.samplePressureInput);
            this.superTabControlPanel1.Controls.Add(this.labelX5);
            this.superTabControlPanel1.Controls.Add(this.sampleDilutionInput);
            this.superTabControlPanel1.Controls.Add(this.labelX4);
            this.superTabControlPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel1.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel1.Name = "superTabControlPanel1";
            this.superTabControlPanel1.Size = new System.Drawing.Size(254, 225);
            this.superTabControlPanel1.TabIndex = 0;
            this.superTabControlPanel1.TabItem = this.superTabItem1;
            // 
            // superTabItem1
            // 
            this.superTabItem1.AttachedControl = this.superTabControlPanel1;
            this.superTabItem1.GlobalItem = false;
            this.superTabItem1.Name = "superTabItem1";
            this.superTabItem1.Text = "Sample";
            // 
            // superTabControlPanel2
            // 
            this.superTabControlPanel2.Controls.Add(this.textBoxX6);
            this.superTabControlPanel2.Controls.Add(this.labelX16);
            this.superTabControlPanel2.Controls.Add(this.textBoxX9);
            this.superTabControlPanel2.Controls.Add(this.labelX15);
            this.superTabControlPanel2.Controls.Add(this.calibrationSampleSizeInput);
            this.superTabControlPanel2.Controls.Add(this.labelX14);
            this.superTabControlPanel2.Controls.Add(this.calElectrolyteComboBox);
            this.superTabControlPanel2.Controls.Add(this.labelX13);
            this.superTabControlPanel2.Controls.Add(this.textBoxX8);
            this.superTabControlPanel2.Controls.Add(this.labelX12);
            this.superTabControlPanel2.Controls.Add(this.calibrationPressureInput);
            this.superTabControlPanel2.Controls.Add(this.labelX11);
            this.superTabControlPanel2.Controls.Add(this.calibrationDilutionInput);
            this.superTabControlPanel2.Controls.Add(this.labelX10);
            this.superTabControlPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControlPanel2.Location = new System.Drawing.Point(0, 25);
            this.superTabControlPanel2.Name = "superTabControlPanel2";
            this.superTabControlPanel2.Size = new System.Drawing.Size(254, 225);
            this.superTabControlPanel2.TabIndex = 1;
            this.superTabControlPanel2.TabItem = this.superTabItem2;
            // 
            // superTabItem2
            // 
            this.superTabItem2.AttachedControl = this.superTabControlPanel2;
            this.superTabItem2.GlobalItem = false;
            this.superTabItem2.Name = "superTabItem2";
            this.superTabItem2.Text = "Calibration";
            // 
            // labelX4
            // 
            this.labelX4.Location = new System.Drawing.Point(6, 6);
            this.labelX4.Name = "labelX4";
            this.labelX4.Size = new System.Drawing.Size(104, 20);
            this.labelX4.TabIndex = 0;
            this.labelX4.Text = "Dilution";
            // 
            // sampleDilutionInput
            // 
            this.sampleDilutionInput.Increment = 1D;
            this.sampleDilutionInput.Location = new System.Drawing.Point(112, 6);
            this.sampleDilutionInput.MinValue = 0D;
            this.sampleDilutionInput.Name = "sampleDilutionInput";
            this.sampleDilutionInput.ShowUpDown = true;
            this.sampleDilutionInput.Size = new System.Drawing.Size(130, 20);
            this.sampleDilutionInput.TabIndex = 1;
            this.sampleDilutionInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.sampleDilutionInput_KeyDown);
            this.sampleDilutionInput.ValueChanged += new System.EventHandler(this.SampleDilutionInputValueChanged);
            // 
            // labelX5
            // 
            this.labelX5.Location = new System.Drawing.Point(6, 32);
            this.labelX5.Name = "labelX5";
            this.labelX5.Size = new System.Drawing.Size(104, 20);
            this.labelX5.TabIndex = 2;
            this.labelX5.Text = "Pressure (Pa)";
            // 
            // samplePressureInput
            // 
            this.samplePressureInput.Increment = 10D;
            this.samplePressureInput.Location = new System.Drawing.Point(112, 32);
            this.samplePressureInput.Name = "samplePressureInput";
            this.samplePressureInput.ShowUpDown = true;
            this.samplePressureInput.Size = new System.Drawing.Size(130, 20);
            this.samplePressureInput.TabIndex = 3;
            this.samplePressureInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.samplePressureInput_KeyDown);
            this.samplePressureInput.ValueChanged += new System.EventHandler(this.SamplePressureInputValueChanged);
            // 
            // labelX6
            // 
            this.labelX6.Location = new System.Drawing.Point(6, 58);
            this.labelX6.Name = "labelX6";
            this.labelX6.Size = new System.Drawing.Size(104, 20);
            this.labelX6.TabIndex = 4;
            this.labelX6.Text = "Electrolyte";
            // 
            // textBoxX7
            // 
            this.textBoxX7.Location = new System.Drawing.Point(112, 58);
            this.textBoxX7.Name = "textBoxX7";
            this.textBoxX7.PreventEnterBeep = true;
            this.textBoxX7.Size = new System.Drawing.Size(130, 20);
            this.textBoxX7.TabIndex = 5;
            this.textBoxX7.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxX7_KeyPress);
            this.textBoxX7.Leave += new System.EventHandler(this.textBoxX7_Leave);
            // 
            // labelX7
            // 
            this.labelX7.Location = new System.Drawing.Point(6, 84);
            this.labelX7.Name = "labelX7";
            this.labelX7.Size = new System.Drawing.Size(104, 20);
            this.labelX7.TabIndex = 6;
            this.labelX7.Text = "Electrolyte ID";
            // 
            // sampleElectrolyteComboBox
            // 
            this.sampleElectrolyteComboBox.FormattingEnabled = true;
            this.sampleElectrolyteComboBox.ItemHeight = 14;
            this.sampleElectrolyteComboBox.Location = new System.Drawing.Point(112, 84);
            this.sampleElectrolyteComboBox.Name = "sampleElectrolyteComboBox";
            this.sampleElectrolyteComboBox.Size = new System.Drawing.Size(130, 20);
            this.sampleElectrolyteComboBox.TabIndex = 7;
            // 
            // labelX8
            // 
            this.labelX8.Location = new System.Drawing.Point(6, 110);
            this.labelX8.Name = "labelX8";
            this.labelX8.Size = new System.Drawing.Size(104, 20);
            this.labelX8.TabIndex = 8;
            this.labelX8.Text = "Membrane charge";
            // 
            // membraneChargeInput
            // 
            this.membraneChargeInput.Location = new System.Drawing.Point(112, 110);
            this.membraneChargeInput.Name = "membraneChargeInput";
            this.membraneChargeInput.ShowUpDown = true;
            this.membraneChargeInput.Size = new System.Drawing.Size(130, 20);
            this.membraneChargeInput.TabIndex = 9;
            this.membraneChargeInput.ValueChanged += new System.EventHandler(this.membraneChargeInput_ValueChanged);
            // 
            // labelX9
            // 
            this.labelX9.Location = new System.Drawing.Point(6, 136);
            this.labelX9.Name = "labelX9";
            this.labelX9.Size = new System.Drawing.Size(104, 20);
            this.labelX9.TabIndex = 10;
            this.labelX9.Text = "Particle charge";
            // 
            // particleChargeInput
            // 
            this.particleChargeInput.Location = new System.Drawing.Point(112, 136);
            this.particleChargeInput.Name = "particleChargeInput";
            this.particleChargeInput.ShowUpDown = true;
            this.particleChargeInput.Size = new System.Drawing.Size(130, 20);
            this.particleChargeInput.TabIndex = 11;
            this.particleChargeInput.ValueChanged += new System.EventHandler(this.particleChargeInput_ValueChanged);
            // 
            // labelX91
            // 
            this.labelX91.Location = new System.Drawing.Point(6, 162);
            this.labelX91.Name = "labelX91";
            this.labelX91.Size = new System.Drawing.Size(104, 20);
            this.labelX91.TabIndex = 12;
            this.labelX91.Text = "Notes";
            this.labelX91.Click += new System.EventHandler(this.labelX91_Click);
            // 
            // textBoxX5
            // 
            this.textBoxX5.Location = new System.Drawing.Point(112, 162);
            this.textBoxX5.Multiline = true;
            this.textBoxX5.Name = "textBoxX5";
            this.textBoxX5.PreventEnterBeep = true;
            this.textBoxX5.Size = new System.Drawing.Size(130, 40);
            this.textBoxX5.TabIndex = 13;
            this.textBoxX5.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxX5_KeyPress);
            this.textBoxX5.Leave += new System.EventHandler(this.textBoxX5_Leave);
            // 
            // labelX10
            // 
            this.labelX10.Location = new System.Drawing.Point(6, 6);
            this.labelX10.Name = "labelX10";
            this.labelX10.Size = new System.Drawing.Size(104, 20);
            this.labelX10.TabIndex = 0;
            this.labelX10.Text = "Dilution";
            // 
            // calibrationDilutionInput
            // 
            this.calibrationDilutionInput.Increment = 1D;
            this.calibrationDilutionInput.Location = new System.Drawing.Point(112, 6);
            this.calibrationDilutionInput.MinValue = 0D;
            this.calibrationDilutionInput.Name = "calibrationDilutionInput";
            this.calibrationDilutionInput.ShowUpDown = true;
            this.calibrationDilutionInput.Size = new System.Drawing.Size(130, 20);
            this.calibrationDilutionInput.TabIndex = 1;
            this.calibrationDilutionInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.calibrationDilutionInput_KeyDown);
            this.calibrationDilutionInput.ValueChanged += new System.EventHandler(this.CalibrationDilutionInputValueChanged);
            // 
            // labelX11
            // 
            this.labelX11.Location = new System.Drawing.Point(6, 32);
            this.labelX11.Name = "labelX11";
            this.labelX11.Size = new System.Drawing.Size(104, 20);
            this.labelX11.TabIndex = 2;
            this.labelX11.Text = "Pressure (Pa)";
            // 
            // calibrationPressureInput
            // 
            this.calibrationPressureInput.Increment = 10D;
            this.calibrationPressureInput.Location = new System.Drawing.Point(112, 32);
            this.calibrationPressureInput.Name = "calibrationPressureInput";
            this.calibrationPressureInput.ShowUpDown = true;
            this.calibrationPressureInput.Size = new System.Drawing.Size(130, 20);
            this.calibrationPressureInput.TabIndex = 3;
            this.calibrationPressureInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.calibrationPressureInput_KeyDown);
            this.calibrationPressureInput.ValueChanged += new System.EventHandler(this.CalibrationPressureInputValueChanged);
            // 
            // labelX12
            // 
            this.labelX12.Location = new System.Drawing.Point(6, 58);
            this.labelX12.Name = "labelX12";
            this.labelX12.Size = new System.Drawing.Size(104, 20);
            this.labelX12.TabIndex = 4;
            this.labelX12.Text = "Electrolyte";
            // 
            // textBoxX8
            // 
            this.textBoxX8.Location = new System.Drawing.Point(112, 58);
            this.textBoxX8.Name = "textBoxX8";
            this.textBoxX8.PreventEnterBeep = true;
            this.textBoxX8.Size = new System.Drawing.Size(130, 20);
            this.textBoxX8.TabIndex = 5;
            this.textBoxX8.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxX8_KeyPress);
            this.textBoxX8.Leave += new System.EventHandler(this.textBoxX8_Leave);
            // 
            // labelX13
            // 
            this.labelX13.Location = new System.Drawing.Point(6, 84);
            this.labelX13.Name = "labelX13";
            this.labelX13.Size = new System.Drawing.Size(104, 20);
            this.labelX13.TabIndex = 6;
            this.labelX13.Text = "Electrolyte ID";
            // 
            // calElectrolyteComboBox
            // 
            this.calElectrolyteComboBox.FormattingEnabled = true;
            this.calElectrolyteComboBox.ItemHeight = 14;
            this.calElectrolyteComboBox.Location = new System.Drawing.Point(112, 84);
            this.calElectrolyteComboBox.Name = "calElectrolyteComboBox";
            this.calElectrolyteComboBox.Size = new System.Drawing.Size(130, 20);
            this.calElectrolyteComboBox.TabIndex = 7;
            // 
            // labelX14
            // 
            this.labelX14.Location = new System.Drawing.Point(6, 110);
            this.labelX14.Name = "labelX14";
            this.labelX14.Size = new System.Drawing.Size(104, 20);
            this.labelX14.TabIndex = 8;
            this.labelX14.Text = "Particle size (nm)";
            // 
            // calibrationSampleSizeInput
            // 
            this.calibrationSampleSizeInput.Increment = 1D;
            this.calibrationSampleSizeInput.Location = new System.Drawing.Point(112, 110);
            this.calibrationSampleSizeInput.MinValue = 0D;
            this.calibrationSampleSizeInput.Name = "calibrationSampleSizeInput";
            this.calibrationSampleSizeInput.ShowUpDown = true;
            this.calibrationSampleSizeInput.Size = new System.Drawing.Size(130, 20);
            this.calibrationSampleSizeInput.TabIndex = 9;
            this.calibrationSampleSizeInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.calibrationSampleSizeInput_KeyDown);
            this.calibrationSampleSizeInput.ValueChanged += new System.EventHandler(this.CalibrationSampleSizeInputValueChanged);
            // 
            // labelX15
            // 
            this.labelX15.Location = new System.Drawing.Point(6, 136);
            this.labelX15.Name = "labelX15";
            this.labelX15.Size = new System.Drawing.Size(104, 20);
            this.labelX15.TabIndex = 10;
            this.labelX15.Text = "Concentration (/ml)";
            // 
            // textBoxX9
            // 
            this.textBoxX9.Location = new System.Drawing.Point(112, 136);
            this.textBoxX9.Name = "textBoxX9";
            this.textBoxX9.PreventEnterBeep = true;
            this.textBoxX9.Size = new System.Drawing.Size(130, 20);
            this.textBoxX9.TabIndex = 11;
            this.textBoxX9.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxX9_KeyPress);
            this.textBoxX9.Leave += new System.EventHandler(this.textBoxX9_Leave);
            // 
            // labelX16
            // 
            this.labelX16.Location = new System.Drawing.Point(6, 162);
            this.labelX16.Name = "labelX16";
            this.labelX16.Size = new System.Drawing.Size(104, 20);
            this.labelX16.TabIndex = 12;
            this.labelX16.Text = "Notes";
            // 
            // textBoxX6
            // 
            this.textBoxX6.Location = new System.Drawing.Point(112, 162);
            this.textBoxX6.Multiline = true;
            this.textBoxX6.Name = "textBoxX6";
            this.textBoxX6.PreventEnterBeep = true;
            this.textBoxX6.Size = new System.Drawing.Size(130, 40);
            this.textBoxX6.TabIndex = 13;
            this.textBoxX6.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxX6_KeyPress);
            this.textBoxX6.Leave += new System.EventHandler(this.textBoxX6_Leave);
            // 
            // dockContainerItem1
            // 
            this.dockContainerItem1.Control = this.panelDockContainer2;
            this.dockContainerItem1.Name = "dockContainerItem1";
            this.dockContainerItem1.Text = "Blockade Summary";
            // 
            // panelDockContainer2
            // 
            this.panelDockContainer2.Controls.Add(this.superGridControl1);
            this.panelDockContainer2.Controls.Add(this.panelEx2);
            this.panelDockContainer2.Controls.Add(this.bar2);
            this.panelDockContainer2.Location = new System.Drawing.Point(0, 0);
            this.panelDockContainer2.Name = "panelDockContainer2";
            this.panelDockContainer2.Size = new System.Drawing.Size(712, 192);
            this.panelDockContainer2.TabIndex = 1;
            // 
            // superGridControl1
            // 
            this.superGridControl1.AllowUserToDeleteRows = false;
            this.superGridControl1.AutoGenerateColumns = false;
            this.superGridControl1.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.superGridControl1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.BlockadeIncludeInAnalysis,
            this.BlockadeStartTime,
            this.BlockadeMagnitude,
            this.BlockadeSize,
            this.BlockadeVolume,
            this.BlockadeDuration,
            this.BlockadeFwhmDuration,
            this.BlockadeCharge,
            this.BlockadeChargeR2});
            this.superGridControl1.DataSource = this.blockadeDataStreamBindingSource;
            this.superGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superGridControl1.Location = new System.Drawing.Point(0, 50);
            this.superGridControl1.Name = "superGridControl1";
            this.superGridControl1.ReadOnly = true;
            this.superGridControl1.RowHeadersVisible = false;
            this.superGridControl1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.superGridControl1.Size = new System.Drawing.Size(712, 142);
            this.superGridControl1.TabIndex = 2;
            this.superGridControl1.CellClick += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs>(this.superGridControl1_CellClick);
            this.superGridControl1.DataBindingComplete += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridDataBindingCompleteEventArgs>(this.superGridControl1_DataBindingComplete);
            this.superGridControl1.FilterEditValueChanged += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridFilterEditValueChangedEventArgs>(this.superGridControl1_FilterEditValueChanged);
            this.superGridControl1.FilterEndEdit += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridFilterEndEditEventArgs>(this.superGridControl1_FilterEndEdit);
            this.superGridControl1.FilterPopupLoaded += new System.EventHandler<DevComponents.DotNetBar.SuperGrid.GridFilterPopupLoadedEventArgs>(this.superGridControl1_FilterPopupLoaded);
            this.superGridControl1.KeyDown += new System.Windows.Forms.KeyEventHandler(this.superGridControl1_KeyDown);
            // 
            // BlockadeIncludeInAnalysis
            // 
            this.BlockadeIncludeInAnalysis.DataPropertyName = "BlockadeIncludeInAnalysis";
            this.BlockadeIncludeInAnalysis.HeaderText = "Include";
            this.BlockadeIncludeInAnalysis.Name = "BlockadeIncludeInAnalysis";
            this.BlockadeIncludeInAnalysis.ReadOnly = true;
            // 
            // BlockadeStartTime
            // 
            this.BlockadeStartTime.DataPropertyName = "BlockadeStartTime";
            this.BlockadeStartTime.HeaderText = "Start Time (s)";
            this.BlockadeStartTime.Name = "BlockadeStartTime";
            this.BlockadeStartTime.ReadOnly = true;
            // 
            // BlockadeMagnitude
            // 
            this.BlockadeMagnitude.DataPropertyName = "BlockadeMagnitude";
            this.BlockadeMagnitude.HeaderText = "Magnitude";
            this.BlockadeMagnitude.Name = "BlockadeMagnitude";
            this.BlockadeMagnitude.ReadOnly = true;
            // 
            // BlockadeSize
            // 
            this.BlockadeSize.DataPropertyName = "BlockadeSize";
            this.BlockadeSize.HeaderText = "Size";
            this.BlockadeSize.Name = "BlockadeSize";
            this.BlockadeSize.ReadOnly = true;
            // 
            // BlockadeVolume
            // 
            this.BlockadeVolume.DataPropertyName = "BlockadeVolume";
            this.BlockadeVolume.HeaderText = "Volume";
            this.BlockadeVolume.Name = "BlockadeVolume";
            this.BlockadeVolume.ReadOnly = true;
            // 
            // BlockadeDuration
            // 
            this.BlockadeDuration.DataPropertyName = "BlockadeDuration";
            this.BlockadeDuration.HeaderText = "Duration";
            this.BlockadeDuration.Name = "BlockadeDuration";
            this.BlockadeDuration.ReadOnly = true;
            // 
            // BlockadeFwhmDuration
            // 
            this.BlockadeFwhmDuration.DataPropertyName = "BlockadeFwhmDuration";
            this.BlockadeFwhmDuration.HeaderText = "FWHM Duration";
            this.BlockadeFwhmDuration.Name = "BlockadeFwhmDuration";
            this.BlockadeFwhmDuration.ReadOnly = true;
            // 
            // BlockadeCharge
            // 
            this.BlockadeCharge.DataPropertyName = "BlockadeZetaPotential";
            this.BlockadeCharge.HeaderText = "Charge";
            this.BlockadeCharge.Name = "BlockadeCharge";
            this.BlockadeCharge.ReadOnly = true;
            // 
            // BlockadeChargeR2
            // 
            this.BlockadeChargeR2.DataPropertyName = "BlockadeZetaPotentialR2";
            this.BlockadeChargeR2.HeaderText = "Charge R2";
            this.BlockadeChargeR2.Name = "BlockadeChargeR2";
            this.BlockadeChargeR2.ReadOnly = true;
            // 
            // panelEx2
            // 
            this.panelEx2.Controls.Add(this.applyFiltersToAllCheckBox);
            this.panelEx2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelEx2.Location = new System.Drawing.Point(0, 28);
            this.panelEx2.Name = "panelEx2";
            this.panelEx2.Size = new System.Drawing.Size(712, 22);
            this.panelEx2.TabIndex = 0;
            // 
            // applyFiltersToAllCheckBox
            // 
            this.applyFiltersToAllCheckBox.Location = new System.Drawing.Point(6, 1);
            this.applyFiltersToAllCheckBox.Name = "applyFiltersToAllCheckBox";
            this.applyFiltersToAllCheckBox.Size = new System.Drawing.Size(300, 20);
            this.applyFiltersToAllCheckBox.TabIndex = 0;
            this.applyFiltersToAllCheckBox.Text = "Apply filters to all plotted data sets";
            // 
            // bar2
            // 
            this.bar2.Dock = System.Windows.Forms.DockStyle.Top;
            this.bar2.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem8,
            this.buttonItem9,
            this.labelItem5,
            this.buttonItem10,
            this.buttonItem11,
            this.filterButton,
            this.invertFilterButton,
            this.buttonItem7,
            this.clearFiltersButton,
            this.evFractionButton,
            this.buttonItem12,
            this.buttonItem1,
            this.buttonItem105});
            this.bar2.Location = new System.Drawing.Point(0, 0);
            this.bar2.Name = "bar2";
            this.bar2.Size = new System.Drawing.Size(712, 28);
            this.bar2.Stretch = true;
            this.bar2.TabIndex = 0;
            this.bar2.TabStop = false;
            this.bar2.Text = "bar2";
            // 
            // buttonItem8
            // 
            this.buttonItem8.Name = "buttonItem8";
            this.buttonItem8.Text = "|<";
            this.buttonItem8.Tooltip = "First blockade";
            this.buttonItem8.Click += new System.EventHandler(this.buttonItem8_Click);
            // 
            // buttonItem9
            // 
            this.buttonItem9.Name = "buttonItem9";
            this.buttonItem9.Text = "<";
            this.buttonItem9.Tooltip = "Previous blockade";
            this.buttonItem9.Click += new System.EventHandler(this.buttonItem9_Click);
            // 
            // labelItem5
            // 
            this.labelItem5.Name = "labelItem5";
            this.labelItem5.Text = "";
            // 
            // buttonItem10
            // 
            this.buttonItem10.Name = "buttonItem10";
            this.buttonItem10.Text = ">";
            this.buttonItem10.Tooltip = "Next blockade";
            this.buttonItem10.Click += new System.EventHandler(this.buttonItem10_Click);
            // 
            // buttonItem11
            // 
            this.buttonItem11.Name = "buttonItem11";
            this.buttonItem11.Text = ">|";
            this.buttonItem11.Tooltip = "Last blockade";
            this.buttonItem11.Click += new System.EventHandler(this.buttonItem11_Click);
            // 
            // filterButton
            // 
            this.filterButton.BeginGroup = true;
            this.filterButton.Name = "filterButton";
            this.filterButton.Text = "Filter";
            this.filterButton.Click += new System.EventHandler(this.buttonItem7_Click_2);
            this.filterButton.CheckedChanged += new System.EventHandler(this.buttonItem7_CheckedChanged);
            // 
            // invertFilterButton
            // 
            this.invertFilterButton.Enabled = false;
            this.invertFilterButton.Name = "invertFilterButton";
            this.invertFilterButton.Text = "Invert Filter";
            this.invertFilterButton.Click += new System.EventHandler(this.buttonItem13_Click);
            this.invertFilterButton.CheckedChanged += new System.EventHandler(this.buttonItem13_CheckedChanged);
            // 
            // buttonItem7
            // 
            this.buttonItem7.Enabled = false;
            this.buttonItem7.Name = "buttonItem7";
            this.buttonItem7.Text = "Filter Group";
            this.buttonItem7.Tooltip = "Applies this record's filters to every record of the group";
            this.buttonItem7.Click += new System.EventHandler(this.buttonItem7_Click_3);
            // 
            // clearFiltersButton
            // 
            this.clearFiltersButton.Name = "clearFiltersButton";
            this.clearFiltersButton.Text = "Clear Filters";
            this.clearFiltersButton.Click += new System.EventHandler(this.clearFiltersButton_Click);
            // 
            // evFractionButton
            // 
            this.evFractionButton.Name = "evFractionButton";
            this.evFractionButton.Text = "Fraction from Filter";
            this.evFractionButton.Click += new System.EventHandler(this.evFractionButton_Click);
            // 
            // buttonItem12
            // 
            this.buttonItem12.BeginGroup = true;
            this.buttonItem12.Name = "buttonItem12";
            this.buttonItem12.Text = "Delete Excluded";
            this.buttonItem12.Tooltip = "Deletes the blockades marked as not included in the analysis";
            this.buttonItem12.Click += new System.EventHandler(this.buttonItem12_Click);
            // 
            // buttonItem1
            // 
            this.buttonItem1.Name = "buttonItem1";
            this.buttonItem1.Text = "Copy Table";
            this.buttonItem1.Click += new System.EventHandler(this.buttonItem1_Click);
            // 
            // buttonItem105
            // 
            this.buttonItem105.Name = "buttonItem105";
            this.buttonItem105.Text = "Export Trace...";
            this.buttonItem105.Tooltip = "Exports the trace of the current blockade";
            this.buttonItem105.Click += new System.EventHandler(this.ButtonItem105Click);
            // 
            // blockadePlotDocument
            // 
            this.blockadePlotDocument.Name = "blockadePlotDocument";
            this.blockadePlotDocument.Text = "Blockade Plot";
            // 
            // dockContainerItem2
            // 
            this.dockContainerItem2.Control = this.panelDockContainer7;
            this.dockContainerItem2.Name = "dockContainerItem2";
            this.dockContainerItem2.Text = "Graph Settings";
            // 
            // refreshGraphsButton
            // 
            this.refreshGraphsButton.Name = "refreshGraphsButton";
            this.refreshGraphsButton.Text = "Redraw";
            this.refreshGraphsButton.Click += new System.EventHandler(this.UpdateGraphics);
            // 
            // panelDockContainer7
            // 
            this.panelDockContainer7.AutoScroll = true;
            this.panelDockContainer7.Controls.Add(this.expandablePanel3);
            this.panelDockContainer7.Controls.Add(this.expandablePanel2);
            this.panelDockContainer7.Controls.Add(this.expandablePanel1);
            this.panelDockContainer7.Controls.Add(this.currentChartSettingsPanel);
            this.panelDockContainer7.Controls.Add(this.dataSetPanel);
            this.panelDockContainer7.Location = new System.Drawing.Point(0, 0);
            this.panelDockContainer7.Name = "panelDockContainer7";
            this.panelDockContainer7.Size = new System.Drawing.Size(268, 744);
            this.panelDockContainer7.TabIndex = 2;
            this.panelDockContainer7.Click += new System.EventHandler(this.panelDockContainer7_Click);
            // 
            // dataSetPanel
            // 
            this.dataSetPanel.Controls.Add(this.dynamicsSettingsPanel2);
            this.dataSetPanel.Controls.Add(this.scatterChartSettingsPanel2);
            this.dataSetPanel.Controls.Add(this.datasetThicknessSlider);
            this.dataSetPanel.Controls.Add(this.labelX19);
            this.dataSetPanel.Controls.Add(this.datasetTransparencySlider);
            this.dataSetPanel.Controls.Add(this.labelX18);
            this.dataSetPanel.Controls.Add(this.viewDropLinesCheckBox);
            this.dataSetPanel.Controls.Add(this.datasetColorButton);
            this.dataSetPanel.Controls.Add(this.buttonX4);
            this.dataSetPanel.Controls.Add(this.datasetLabelText);
            this.dataSetPanel.Controls.Add(this.labelX17);
            this.dataSetPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.dataSetPanel.Location = new System.Drawing.Point(0, 0);
            this.dataSetPanel.Name = "dataSetPanel";
            this.dataSetPanel.Size = new System.Drawing.Size(248, 228);
            this.dataSetPanel.TabIndex = 0;
            this.dataSetPanel.TitleText = "This Dataset";
            this.dataSetPanel.ExpandedChanged += new System.EventHandler<DevComponents.DotNetBar.ExpandedChangeEventArgs>(this.dataSetPanel_ExpandedChanged);
            // 
            // labelX17
            // 
            this.labelX17.Location = new System.Drawing.Point(6, 30);
            this.labelX17.Name = "labelX17";
            this.labelX17.Size = new System.Drawing.Size(50, 20);
            this.labelX17.TabIndex = 0;
            this.labelX17.Text = "Label";
            // 
            // datasetLabelText
            // 
            this.datasetLabelText.Location = new System.Drawing.Point(58, 30);
            this.datasetLabelText.Name = "datasetLabelText";
            this.datasetLabelText.PreventEnterBeep = true;
            this.datasetLabelText.Size = new System.Drawing.Size(130, 20);
            this.datasetLabelText.TabIndex = 1;
            this.datasetLabelText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.datasetLabelText_KeyDown);
            this.datasetLabelText.Leave += new System.EventHandler(this.datasetLabelText_Leave);
            this.datasetLabelText.TextChanged += new System.EventHandler(this.datasetLabelText_TextChanged);
            // 
            // buttonX4
            // 
            this.buttonX4.Location = new System.Drawing.Point(192, 29);
            this.buttonX4.Name = "buttonX4";
            this.buttonX4.Size = new System.Drawing.Size(50, 22);
            this.buttonX4.TabIndex = 2;
            this.buttonX4.Text = "Font";
            this.buttonX4.Click += new System.EventHandler(this.buttonX4_Click);
            // 
            // datasetColorButton
            // 
            this.datasetColorButton.Location = new System.Drawing.Point(6, 56);
            this.datasetColorButton.Name = "datasetColorButton";
            this.datasetColorButton.Size = new System.Drawing.Size(100, 22);
            this.datasetColorButton.TabIndex = 3;
            this.datasetColorButton.Text = "Colour";
            this.datasetColorButton.SelectedColorChanged += new System.EventHandler(this.datasetColorButton_SelectedColorChanged);
            // 
            // viewDropLinesCheckBox
            // 
            this.viewDropLinesCheckBox.Location = new System.Drawing.Point(120, 57);
            this.viewDropLinesCheckBox.Name = "viewDropLinesCheckBox";
            this.viewDropLinesCheckBox.Size = new System.Drawing.Size(120, 20);
            this.viewDropLinesCheckBox.TabIndex = 4;
            this.viewDropLinesCheckBox.Text = "Drop lines";
            this.viewDropLinesCheckBox.Click += new System.EventHandler(this.datasetDroplinesCheckbox_Click);
            // 
            // labelX18
            // 
            this.labelX18.Location = new System.Drawing.Point(6, 84);
            this.labelX18.Name = "labelX18";
            this.labelX18.Size = new System.Drawing.Size(80, 20);
            this.labelX18.TabIndex = 5;
            this.labelX18.Text = "Transparency";
            // 
            // datasetTransparencySlider
            // 
            this.datasetTransparencySlider.Location = new System.Drawing.Point(90, 82);
            this.datasetTransparencySlider.Maximum = 255;
            this.datasetTransparencySlider.Minimum = 0;
            this.datasetTransparencySlider.Name = "datasetTransparencySlider";
            this.datasetTransparencySlider.Size = new System.Drawing.Size(150, 24);
            this.datasetTransparencySlider.TabIndex = 6;
            this.datasetTransparencySlider.TickStyle = System.Windows.Forms.TickStyle.None;
            this.datasetTransparencySlider.Value = 0;
            this.datasetTransparencySlider.ValueChanged += new System.EventHandler(this.datasetTransparencySlider_ValueChanged);
            // 
            // labelX19
            // 
            this.labelX19.Location = new System.Drawing.Point(6, 110);
            this.labelX19.Name = "labelX19";
            this.labelX19.Size = new System.Drawing.Size(80, 20);
            this.labelX19.TabIndex = 7;
            this.labelX19.Text = "Line width";
            // 
            // datasetThicknessSlider
            // 
            this.datasetThicknessSlider.Location = new System.Drawing.Point(90, 108);
            this.datasetThicknessSlider.Maximum = 10;
            this.datasetThicknessSlider.Minimum = 1;
            this.datasetThicknessSlider.Name = "datasetThicknessSlider";
            this.datasetThicknessSlider.Size = new System.Drawing.Size(150, 24);
            this.datasetThicknessSlider.TabIndex = 8;
            this.datasetThicknessSlider.TickStyle = System.Windows.Forms.TickStyle.None;
            this.datasetThicknessSlider.Value = 1;
            this.datasetThicknessSlider.ValueChanged += new System.EventHandler(this.datasetThicknessSlider_ValueChanged);
            // 
            // scatterChartSettingsPanel2
            // 
            this.scatterChartSettingsPanel2.Controls.Add(this.chartPointSizeSlider2);
            this.scatterChartSettingsPanel2.Controls.Add(this.labelX21);
            this.scatterChartSettingsPanel2.Controls.Add(this.chartPointShapeCombo2);
            this.scatterChartSettingsPanel2.Controls.Add(this.labelX20);
            this.scatterChartSettingsPanel2.Location = new System.Drawing.Point(0, 136);
            this.scatterChartSettingsPanel2.Name = "scatterChartSettingsPanel2";
            this.scatterChartSettingsPanel2.Size = new System.Drawing.Size(248, 60);
            this.scatterChartSettingsPanel2.TabIndex = 9;
            this.scatterChartSettingsPanel2.Visible = false;
            // 
            // labelX20
            // 
            this.labelX20.Location = new System.Drawing.Point(6, 4);
            this.labelX20.Name = "labelX20";
            this.labelX20.Size = new System.Drawing.Size(80, 20);
            this.labelX20.TabIndex = 0;
            this.labelX20.Text = "Point shape";
            // 
            // chartPointShapeCombo2
            // 
            this.chartPointShapeCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chartPointShapeCombo2.FormattingEnabled = true;
            this.chartPointShapeCombo2.ItemHeight = 14;
            this.chartPointShapeCombo2.Location = new System.Drawing.Point(90, 4);
            this.chartPointShapeCombo2.Name = "chartPointShapeCombo2";
            this.chartPointShapeCombo2.Size = new System.Drawing.Size(150, 20);
            this.chartPointShapeCombo2.TabIndex = 1;
            this.chartPointShapeCombo2.SelectedValueChanged += new System.EventHandler(this.chartMarkerShapeCombo_SelectedValueChanged);
            // 
            // labelX21
            // 
            this.labelX21.Location = new System.Drawing.Point(6, 30);
            this.labelX21.Name = "labelX21";
            this.labelX21.Size = new System.Drawing.Size(80, 20);
            this.labelX21.TabIndex = 2;
            this.labelX21.Text = "Point size";
            // 
            // chartPointSizeSlider2
            // 
            this.chartPointSizeSlider2.Location = new System.Drawing.Point(90, 28);
            this.chartPointSizeSlider2.Maximum = 20;
            this.chartPointSizeSlider2.Minimum = 1;
            this.chartPointSizeSlider2.Name = "chartPointSizeSlider2";
            this.chartPointSizeSlider2.Size = new System.Drawing.Size(150, 24);
            this.chartPointSizeSlider2.TabIndex = 3;
            this.chartPointSizeSlider2.TickStyle = System.Windows.Forms.TickStyle.None;
            this.chartPointSizeSlider2.Value = 1;
            this.chartPointSizeSlider2.ValueChanged += new System.EventHandler(this.chartPointSizeSlider_ValueChanged);
            // 
            // dynamicsSettingsPanel2
            // 
            this.dynamicsSettingsPanel2.Controls.Add(this.chartMarkerSizeSlider2);
            this.dynamicsSettingsPanel2.Controls.Add(this.labelX26);
            this.dynamicsSettingsPanel2.Controls.Add(this.chartMarkerShapeCombo2);
            this.dynamicsSettingsPanel2.Controls.Add(this.labelX25);
            this.dynamicsSettingsPanel2.Location = new System.Drawing.Point(0, 136);
            this.dynamicsSettingsPanel2.Name = "dynamicsSettingsPanel2";
            this.dynamicsSettingsPanel2.Size = new System.Drawing.Size(248, 88);
            this.dynamicsSettingsPanel2.TabIndex = 10;
            this.dynamicsSettingsPanel2.Visible = false;
            // 
            // labelX25
            // 
            this.labelX25.Location = new System.Drawing.Point(6, 4);
            this.labelX25.Name = "labelX25";
            this.labelX25.Size = new System.Drawing.Size(80, 20);
            this.labelX25.TabIndex = 0;
            this.labelX25.Text = "Marker shape";
            // 
            // chartMarkerShapeCombo2
            // 
            this.chartMarkerShapeCombo2.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.chartMarkerShapeCombo2.FormattingEnabled = true;
            this.chartMarkerShapeCombo2.ItemHeight = 14;
            this.chartMarkerShapeCombo2.Location = new System.Drawing.Point(90, 4);
            this.chartMarkerShapeCombo2.Name = "chartMarkerShapeCombo2";
            this.chartMarkerShapeCombo2.Size = new System.Drawing.Size(150, 20);
            this.chartMarkerShapeCombo2.TabIndex = 1;
            this.chartMarkerShapeCombo2.SelectedValueChanged += new System.EventHandler(this.chartMarkerShapeCombo_SelectedValueChanged_1);
            // 
            // labelX26
            // 
            this.labelX26.Location = new System.Drawing.Point(6, 30);
            this.labelX26.Name = "labelX26";
            this.labelX26.Size = new System.Drawing.Size(80, 20);
            this.labelX26.TabIndex = 2;
            this.labelX26.Text = "Marker size";
            // 
            // chartMarkerSizeSlider2
            // 
            this.chartMarkerSizeSlider2.Location = new System.Drawing.Point(90, 28);
            this.chartMarkerSizeSlider2.Maximum = 20;
            this.chartMarkerSizeSlider2.Minimum = 1;
            this.chartMarkerSizeSlider2.Name = "chartMarkerSizeSlider2";
            this.chartMarkerSizeSlider2.Size = new System.Drawing.Size(150, 24);
            this.chartMarkerSizeSlider2.TabIndex = 3;
            this.chartMarkerSizeSlider2.TickStyle = System.Windows.Forms.TickStyle.None;
            this.chartMarkerSizeSlider2.Value = 1;
            this.chartMarkerSizeSlider2.ValueChanged += new System.EventHandler(this.chartMarkerSizeSlider_ValueChanged);
            // 
            // currentChartSettingsPanel
            // 
            this.currentChartSettingsPanel.Controls.Add(this.ratePlotSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.durationDynamicsSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.sizeDynamicsSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.ChargevsSizeScatterPlotSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.fwhmvsDurationScatterPlotSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.fwhmvsSizeScatterPlotSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.durationvsSizeScatterPlotSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.histogramSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.chargeHistogramSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.fwhmSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.durationHistogramSettingsPanel);
            this.currentChartSettingsPanel.Controls.Add(this.sizeHistogramSettingsPanel);
            this.currentChartSettingsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.currentChartSettingsPanel.Location = new System.Drawing.Point(0, 228);
            this.currentChartSettingsPanel.Name = "currentChartSettingsPanel";
            this.currentChartSettingsPanel.Size = new System.Drawing.Size(248, 274);
            this.currentChartSettingsPanel.TabIndex = 1;
            this.currentChartSettingsPanel.TitleText = "This Chart";
            this.currentChartSettingsPanel.ExpandedChanged += new System.EventHandler<DevComponents.DotNetBar.ExpandedChangeEventArgs>(this.currentChartSettingsPanel_ExpandedChanged);
            this.currentChartSettingsPanel.ExpandedChanging += new System.EventHandler<DevComponents.DotNetBar.ExpandedChangeEventArgs>(this.currentChartSettingsPanel_ExpandedChanging);
            // 
            // sizeHistogramSettingsPanel
            // 
            this.sizeHistogramSettingsPanel.Controls.Add(this.histogramBinsizeLabel3);
            this.sizeHistogramSettingsPanel.Controls.Add(this.sizeHistogramXaxisMaxInput);
            this.sizeHistogramSettingsPanel.Controls.Add(this.labelX29);
            this.sizeHistogramSettingsPanel.Controls.Add(this.histogramBinsizeLabel2);
            this.sizeHistogramSettingsPanel.Controls.Add(this.sizeHistogramXaxisMinInput);
            this.sizeHistogramSettingsPanel.Controls.Add(this.labelX28);
            this.sizeHistogramSettingsPanel.Controls.Add(this.setSizeHistXaxisTozero);
            this.sizeHistogramSettingsPanel.Controls.Add(this.sizeHistogramAutoRangeCheckBox);
            this.sizeHistogramSettingsPanel.Controls.Add(this.sizeHistogramAutoBinCheckBox);
            this.sizeHistogramSettingsPanel.Controls.Add(this.histogramBinsizeLabel);
            this.sizeHistogramSettingsPanel.Controls.Add(this.sizeBinSizeDoubleInput);
            this.sizeHistogramSettingsPanel.Controls.Add(this.labelX35);
            this.sizeHistogramSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.sizeHistogramSettingsPanel.Name = "sizeHistogramSettingsPanel";
            this.sizeHistogramSettingsPanel.Size = new System.Drawing.Size(248, 104);
            this.sizeHistogramSettingsPanel.TabIndex = 0;
            this.sizeHistogramSettingsPanel.Visible = false;
            // 
            // labelX35
            // 
            this.labelX35.Location = new System.Drawing.Point(6, 4);
            this.labelX35.Name = "labelX35";
            this.labelX35.Size = new System.Drawing.Size(54, 20);
            this.labelX35.TabIndex = 0;
            this.labelX35.Text = "Bin size";
            // 
            // sizeBinSizeDoubleInput
            // 
            this.sizeBinSizeDoubleInput.Increment = 1D;
            this.sizeBinSizeDoubleInput.Location = new System.Drawing.Point(62, 4);
            this.sizeBinSizeDoubleInput.MinValue = 0D;
            this.sizeBinSizeDoubleInput.Name = "sizeBinSizeDoubleInput";
            this.sizeBinSizeDoubleInput.ShowUpDown = true;
            this.sizeBinSizeDoubleInput.Size = new System.Drawing.Size(90, 20);
            this.sizeBinSizeDoubleInput.TabIndex = 1;
            this.sizeBinSizeDoubleInput.ValueChanged += new System.EventHandler(this.sizeBinSizeDoubleInput_ValueChanged);
            // 
            // histogramBinsizeLabel
            // 
            this.histogramBinsizeLabel.Location = new System.Drawing.Point(156, 4);
            this.histogramBinsizeLabel.Name = "histogramBinsizeLabel";
            this.histogramBinsizeLabel.Size = new System.Drawing.Size(30, 20);
            this.histogramBinsizeLabel.TabIndex = 2;
            this.histogramBinsizeLabel.Text = "nm";
            // 
            // sizeHistogramAutoBinCheckBox
            // 
            this.sizeHistogramAutoBinCheckBox.Location = new System.Drawing.Point(190, 4);
            this.sizeHistogramAutoBinCheckBox.Name = "sizeHistogramAutoBinCheckBox";
            this.sizeHistogramAutoBinCheckBox.Size = new System.Drawing.Size(54, 20);
            this.sizeHistogramAutoBinCheckBox.TabIndex = 3;
            this.sizeHistogramAutoBinCheckBox.Text = "Auto";
            this.sizeHistogramAutoBinCheckBox.CheckedChanged += new System.EventHandler(this.sizeHistogramAutoBinCheckBox_CheckedChanged);
            // 
            // sizeHistogramAutoRangeCheckBox
            // 
            this.sizeHistogramAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.sizeHistogramAutoRangeCheckBox.Checked = true;
            this.sizeHistogramAutoRangeCheckBox.Location = new System.Drawing.Point(6, 28);
            this.sizeHistogramAutoRangeCheckBox.Name = "sizeHistogramAutoRangeCheckBox";
            this.sizeHistogramAutoRangeCheckBox.Size = new System.Drawing.Size(110, 20);
            this.sizeHistogramAutoRangeCheckBox.TabIndex = 4;
            this.sizeHistogramAutoRangeCheckBox.Text = "Auto range";
            this.sizeHistogramAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.sizeHistogramAutoRangeCheckBox_CheckedChanged);
            // 
            // setSizeHistXaxisTozero
            // 
            this.setSizeHistXaxisTozero.Location = new System.Drawing.Point(120, 28);
            this.setSizeHistXaxisTozero.Name = "setSizeHistXaxisTozero";
            this.setSizeHistXaxisTozero.Size = new System.Drawing.Size(120, 20);
            this.setSizeHistXaxisTozero.TabIndex = 5;
            this.setSizeHistXaxisTozero.Text = "X axis from zero";
            this.setSizeHistXaxisTozero.CheckedChanged += new System.EventHandler(this.checkBoxX6_CheckedChanged_1);
            // 
            // labelX28
            // 
            this.labelX28.Location = new System.Drawing.Point(6, 52);
            this.labelX28.Name = "labelX28";
            this.labelX28.Size = new System.Drawing.Size(54, 20);
            this.labelX28.TabIndex = 6;
            this.labelX28.Text = "X min";
            // 
            // sizeHistogramXaxisMinInput
            // 
            this.sizeHistogramXaxisMinInput.Enabled = false;
            this.sizeHistogramXaxisMinInput.Location = new System.Drawing.Point(62, 52);
            this.sizeHistogramXaxisMinInput.Name = "sizeHistogramXaxisMinInput";
            this.sizeHistogramXaxisMinInput.ShowUpDown = true;
            this.sizeHistogramXaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.sizeHistogramXaxisMinInput.TabIndex = 7;
            this.sizeHistogramXaxisMinInput.ValueChanged += new System.EventHandler(this.sizeHistogramXaxisMinInput_ValueChanged);
            // 
            // histogramBinsizeLabel2
            // 
            this.histogramBinsizeLabel2.Location = new System.Drawing.Point(156, 52);
            this.histogramBinsizeLabel2.Name = "histogramBinsizeLabel2";
            this.histogramBinsizeLabel2.Size = new System.Drawing.Size(30, 20);
            this.histogramBinsizeLabel2.TabIndex = 8;
            this.histogramBinsizeLabel2.Text = "nm";
            // 
            // labelX29
            // 
            this.labelX29.Location = new System.Drawing.Point(6, 76);
            this.labelX29.Name = "labelX29";
            this.labelX29.Size = new System.Drawing.Size(54, 20);
            this.labelX29.TabIndex = 9;
            this.labelX29.Text = "X max";
            // 
            // sizeHistogramXaxisMaxInput
            // 
            this.sizeHistogramXaxisMaxInput.Enabled = false;
            this.sizeHistogramXaxisMaxInput.Location = new System.Drawing.Point(62, 76);
            this.sizeHistogramXaxisMaxInput.Name = "sizeHistogramXaxisMaxInput";
            this.sizeHistogramXaxisMaxInput.ShowUpDown = true;
            this.sizeHistogramXaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.sizeHistogramXaxisMaxInput.TabIndex = 10;
            this.sizeHistogramXaxisMaxInput.ValueChanged += new System.EventHandler(this.sizeHistogramXaxisMaxInput_ValueChanged);
            // 
            // histogramBinsizeLabel3
            // 
            this.histogramBinsizeLabel3.Location = new System.Drawing.Point(156, 76);
            this.histogramBinsizeLabel3.Name = "histogramBinsizeLabel3";
            this.histogramBinsizeLabel3.Size = new System.Drawing.Size(30, 20);
            this.histogramBinsizeLabel3.TabIndex = 11;
            this.histogramBinsizeLabel3.Text = "nm";
            // 
            // durationHistogramSettingsPanel
            // 
            this.durationHistogramSettingsPanel.Controls.Add(this.durationHistogramXaxisMaxInput);
            this.durationHistogramSettingsPanel.Controls.Add(this.labelX36);
            this.durationHistogramSettingsPanel.Controls.Add(this.durationHistogramXaxisMinInput);
            this.durationHistogramSettingsPanel.Controls.Add(this.labelX31);
            this.durationHistogramSettingsPanel.Controls.Add(this.setDurationHistXaxisToZero);
            this.durationHistogramSettingsPanel.Controls.Add(this.durationHistogramAutoRangeCheckBox);
            this.durationHistogramSettingsPanel.Controls.Add(this.durationHistogramAutoBinCheckBox);
            this.durationHistogramSettingsPanel.Controls.Add(this.labelX30);
            this.durationHistogramSettingsPanel.Controls.Add(this.durationBinSizeDoubleInput);
            this.durationHistogramSettingsPanel.Controls.Add(this.labelX38);
            this.durationHistogramSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.durationHistogramSettingsPanel.Name = "durationHistogramSettingsPanel";
            this.durationHistogramSettingsPanel.Size = new System.Drawing.Size(248, 104);
            this.durationHistogramSettingsPanel.TabIndex = 1;
            this.durationHistogramSettingsPanel.Visible = false;
            // 
            // labelX38
            // 
            this.labelX38.Location = new System.Drawing.Point(6, 4);
            this.labelX38.Name = "labelX38";
            this.labelX38.Size = new System.Drawing.Size(54, 20);
            this.labelX38.TabIndex = 0;
            this.labelX38.Text = "Bin size";
            // 
            // durationBinSizeDoubleInput
            // 
            this.durationBinSizeDoubleInput.Increment = 1D;
            this.durationBinSizeDoubleInput.Location = new System.Drawing.Point(62, 4);
            this.durationBinSizeDoubleInput.MinValue = 0D;
            this.durationBinSizeDoubleInput.Name = "durationBinSizeDoubleInput";
            this.durationBinSizeDoubleInput.ShowUpDown = true;
            this.durationBinSizeDoubleInput.Size = new System.Drawing.Size(90, 20);
            this.durationBinSizeDoubleInput.TabIndex = 1;
            this.durationBinSizeDoubleInput.ValueChanged += new System.EventHandler(this.durationBinSizeDoubleInput_ValueChanged);
            // 
            // labelX30
            // 
            this.labelX30.Location = new System.Drawing.Point(156, 4);
            this.labelX30.Name = "labelX30";
            this.labelX30.Size = new System.Drawing.Size(30, 20);
            this.labelX30.TabIndex = 2;
            this.labelX30.Text = "ms";
            // 
            // durationHistogramAutoBinCheckBox
            // 
            this.durationHistogramAutoBinCheckBox.Location = new System.Drawing.Point(190, 4);
            this.durationHistogramAutoBinCheckBox.Name = "durationHistogramAutoBinCheckBox";
            this.durationHistogramAutoBinCheckBox.Size = new System.Drawing.Size(54, 20);
            this.durationHistogramAutoBinCheckBox.TabIndex = 3;
            this.durationHistogramAutoBinCheckBox.Text = "Auto";
            this.durationHistogramAutoBinCheckBox.CheckedChanged += new System.EventHandler(this.durationHistogramAutoBinCheckBox_CheckedChanged);
            // 
            // durationHistogramAutoRangeCheckBox
            // 
            this.durationHistogramAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.durationHistogramAutoRangeCheckBox.Checked = true;
            this.durationHistogramAutoRangeCheckBox.Location = new System.Drawing.Point(6, 28);
            this.durationHistogramAutoRangeCheckBox.Name = "durationHistogramAutoRangeCheckBox";
            this.durationHistogramAutoRangeCheckBox.Size = new System.Drawing.Size(110, 20);
            this.durationHistogramAutoRangeCheckBox.TabIndex = 4;
            this.durationHistogramAutoRangeCheckBox.Text = "Auto range";
            this.durationHistogramAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.durationHistogramAutoRangeCheckBox_CheckedChanged);
            // 
            // setDurationHistXaxisToZero
            // 
            this.setDurationHistXaxisToZero.Location = new System.Drawing.Point(120, 28);
            this.setDurationHistXaxisToZero.Name = "setDurationHistXaxisToZero";
            this.setDurationHistXaxisToZero.Size = new System.Drawing.Size(120, 20);
            this.setDurationHistXaxisToZero.TabIndex = 5;
            this.setDurationHistXaxisToZero.Text = "X axis from zero";
            this.setDurationHistXaxisToZero.CheckedChanged += new System.EventHandler(this.checkBoxX5_CheckedChanged);
            // 
            // labelX31
            // 
            this.labelX31.Location = new System.Drawing.Point(6, 52);
            this.labelX31.Name = "labelX31";
            this.labelX31.Size = new System.Drawing.Size(54, 20);
            this.labelX31.TabIndex = 6;
            this.labelX31.Text = "X min";
            // 
            // durationHistogramXaxisMinInput
            // 
            this.durationHistogramXaxisMinInput.Enabled = false;
            this.durationHistogramXaxisMinInput.Location = new System.Drawing.Point(62, 52);
            this.durationHistogramXaxisMinInput.Name = "durationHistogramXaxisMinInput";
            this.durationHistogramXaxisMinInput.ShowUpDown = true;
            this.durationHistogramXaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.durationHistogramXaxisMinInput.TabIndex = 7;
            this.durationHistogramXaxisMinInput.ValueChanged += new System.EventHandler(this.durationHistogramXaxisMinInput_ValueChanged);
            // 
            // labelX36
            // 
            this.labelX36.Location = new System.Drawing.Point(6, 76);
            this.labelX36.Name = "labelX36";
            this.labelX36.Size = new System.Drawing.Size(54, 20);
            this.labelX36.TabIndex = 8;
            this.labelX36.Text = "X max";
            // 
            // durationHistogramXaxisMaxInput
            // 
            this.durationHistogramXaxisMaxInput.Enabled = false;
            this.durationHistogramXaxisMaxInput.Location = new System.Drawing.Point(62, 76);
            this.durationHistogramXaxisMaxInput.Name = "durationHistogramXaxisMaxInput";
            this.durationHistogramXaxisMaxInput.ShowUpDown = true;
            this.durationHistogramXaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.durationHistogramXaxisMaxInput.TabIndex = 9;
            this.durationHistogramXaxisMaxInput.ValueChanged += new System.EventHandler(this.durationHistogramXaxisMaxInput_ValueChanged);
            // 
            // fwhmSettingsPanel
            // 
            this.fwhmSettingsPanel.Controls.Add(this.fwhmHistogramXaxisMaxInput);
            this.fwhmSettingsPanel.Controls.Add(this.labelX43);
            this.fwhmSettingsPanel.Controls.Add(this.fwhmHistogramXaxisMinInput);
            this.fwhmSettingsPanel.Controls.Add(this.labelX37);
            this.fwhmSettingsPanel.Controls.Add(this.setFwhmHistXaxisToZero);
            this.fwhmSettingsPanel.Controls.Add(this.fwhmHistogramAutoRangeCheckBox);
            this.fwhmSettingsPanel.Controls.Add(this.fwhmAutoCheckBox);
            this.fwhmSettingsPanel.Controls.Add(this.labelX27);
            this.fwhmSettingsPanel.Controls.Add(this.fwhmBinSizeDoubleInput);
            this.fwhmSettingsPanel.Controls.Add(this.labelX22);
            this.fwhmSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.fwhmSettingsPanel.Name = "fwhmSettingsPanel";
            this.fwhmSettingsPanel.Size = new System.Drawing.Size(248, 104);
            this.fwhmSettingsPanel.TabIndex = 2;
            this.fwhmSettingsPanel.Visible = false;
            // 
            // labelX22
            // 
            this.labelX22.Location = new System.Drawing.Point(6, 4);
            this.labelX22.Name = "labelX22";
            this.labelX22.Size = new System.Drawing.Size(54, 20);
            this.labelX22.TabIndex = 0;
            this.labelX22.Text = "Bin size";
            // 
            // fwhmBinSizeDoubleInput
            // 
            this.fwhmBinSizeDoubleInput.Increment = 1D;
            this.fwhmBinSizeDoubleInput.Location = new System.Drawing.Point(62, 4);
            this.fwhmBinSizeDoubleInput.MinValue = 0D;
            this.fwhmBinSizeDoubleInput.Name = "fwhmBinSizeDoubleInput";
            this.fwhmBinSizeDoubleInput.ShowUpDown = true;
            this.fwhmBinSizeDoubleInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmBinSizeDoubleInput.TabIndex = 1;
            this.fwhmBinSizeDoubleInput.ValueChanged += new System.EventHandler(this.fwhmBinSizeDoubleInput_ValueChanged);
            // 
            // labelX27
            // 
            this.labelX27.Location = new System.Drawing.Point(156, 4);
            this.labelX27.Name = "labelX27";
            this.labelX27.Size = new System.Drawing.Size(30, 20);
            this.labelX27.TabIndex = 2;
            this.labelX27.Text = "ms";
            // 
            // fwhmAutoCheckBox
            // 
            this.fwhmAutoCheckBox.Location = new System.Drawing.Point(190, 4);
            this.fwhmAutoCheckBox.Name = "fwhmAutoCheckBox";
            this.fwhmAutoCheckBox.Size = new System.Drawing.Size(54, 20);
            this.fwhmAutoCheckBox.TabIndex = 3;
            this.fwhmAutoCheckBox.Text = "Auto";
            this.fwhmAutoCheckBox.CheckedChanged += new System.EventHandler(this.fwhmAutoCheckBox_CheckedChanged);
            // 
            // fwhmHistogramAutoRangeCheckBox
            // 
            this.fwhmHistogramAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fwhmHistogramAutoRangeCheckBox.Checked = true;
            this.fwhmHistogramAutoRangeCheckBox.Location = new System.Drawing.Point(6, 28);
            this.fwhmHistogramAutoRangeCheckBox.Name = "fwhmHistogramAutoRangeCheckBox";
            this.fwhmHistogramAutoRangeCheckBox.Size = new System.Drawing.Size(110, 20);
            this.fwhmHistogramAutoRangeCheckBox.TabIndex = 4;
            this.fwhmHistogramAutoRangeCheckBox.Text = "Auto range";
            this.fwhmHistogramAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.fwhmHistogramAutoRangeCheckBox_CheckedChanged);
            // 
            // setFwhmHistXaxisToZero
            // 
            this.setFwhmHistXaxisToZero.Location = new System.Drawing.Point(120, 28);
            this.setFwhmHistXaxisToZero.Name = "setFwhmHistXaxisToZero";
            this.setFwhmHistXaxisToZero.Size = new System.Drawing.Size(120, 20);
            this.setFwhmHistXaxisToZero.TabIndex = 5;
            this.setFwhmHistXaxisToZero.Text = "X axis from zero";
            this.setFwhmHistXaxisToZero.CheckedChanged += new System.EventHandler(this.checkBoxX7_CheckedChanged);
            // 
            // labelX37
            // 
            this.labelX37.Location = new System.Drawing.Point(6, 52);
            this.labelX37.Name = "labelX37";
            this.labelX37.Size = new System.Drawing.Size(54, 20);
            this.labelX37.TabIndex = 6;
            this.labelX37.Text = "X min";
            // 
            // fwhmHistogramXaxisMinInput
            // 
            this.fwhmHistogramXaxisMinInput.Enabled = false;
            this.fwhmHistogramXaxisMinInput.Location = new System.Drawing.Point(62, 52);
            this.fwhmHistogramXaxisMinInput.Name = "fwhmHistogramXaxisMinInput";
            this.fwhmHistogramXaxisMinInput.ShowUpDown = true;
            this.fwhmHistogramXaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmHistogramXaxisMinInput.TabIndex = 7;
            this.fwhmHistogramXaxisMinInput.ValueChanged += new System.EventHandler(this.fwhmHistogramXaxisMinInput_ValueChanged);
            // 
            // labelX43
            // 
            this.labelX43.Location = new System.Drawing.Point(6, 76);
            this.labelX43.Name = "labelX43";
            this.labelX43.Size = new System.Drawing.Size(54, 20);
            this.labelX43.TabIndex = 8;
            this.labelX43.Text = "X max";
            // 
            // fwhmHistogramXaxisMaxInput
            // 
            this.fwhmHistogramXaxisMaxInput.Enabled = false;
            this.fwhmHistogramXaxisMaxInput.Location = new System.Drawing.Point(62, 76);
            this.fwhmHistogramXaxisMaxInput.Name = "fwhmHistogramXaxisMaxInput";
            this.fwhmHistogramXaxisMaxInput.ShowUpDown = true;
            this.fwhmHistogramXaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmHistogramXaxisMaxInput.TabIndex = 9;
            this.fwhmHistogramXaxisMaxInput.ValueChanged += new System.EventHandler(this.fwhmHistogramXaxisMaxInput_ValueChanged);
            // 
            // chargeHistogramSettingsPanel
            // 
            this.chargeHistogramSettingsPanel.Controls.Add(this.chargeHistogramXaxisMaxInput);
            this.chargeHistogramSettingsPanel.Controls.Add(this.labelX45);
            this.chargeHistogramSettingsPanel.Controls.Add(this.chargeHistogramXaxisMinInput);
            this.chargeHistogramSettingsPanel.Controls.Add(this.labelX44);
            this.chargeHistogramSettingsPanel.Controls.Add(this.chargeHistogramAutoRangeCheckBox);
            this.chargeHistogramSettingsPanel.Controls.Add(this.checkBoxX18);
            this.chargeHistogramSettingsPanel.Controls.Add(this.chargeHistogramBinsize);
            this.chargeHistogramSettingsPanel.Controls.Add(this.labelX24);
            this.chargeHistogramSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.chargeHistogramSettingsPanel.Name = "chargeHistogramSettingsPanel";
            this.chargeHistogramSettingsPanel.Size = new System.Drawing.Size(248, 104);
            this.chargeHistogramSettingsPanel.TabIndex = 3;
            this.chargeHistogramSettingsPanel.Visible = false;
            // 
            // labelX24
            // 
            this.labelX24.Location = new System.Drawing.Point(6, 4);
            this.labelX24.Name = "labelX24";
            this.labelX24.Size = new System.Drawing.Size(54, 20);
            this.labelX24.TabIndex = 0;
            this.labelX24.Text = "Bin size";
            // 
            // chargeHistogramBinsize
            // 
            this.chargeHistogramBinsize.Increment = 1D;
            this.chargeHistogramBinsize.Location = new System.Drawing.Point(62, 4);
            this.chargeHistogramBinsize.MinValue = 0D;
            this.chargeHistogramBinsize.Name = "chargeHistogramBinsize";
            this.chargeHistogramBinsize.ShowUpDown = true;
            this.chargeHistogramBinsize.Size = new System.Drawing.Size(90, 20);
            this.chargeHistogramBinsize.TabIndex = 1;
            this.chargeHistogramBinsize.ValueChanged += new System.EventHandler(this.chargeHistogramBinsize_ValueChanged);
            // 
            // checkBoxX18
            // 
            this.checkBoxX18.Location = new System.Drawing.Point(190, 4);
            this.checkBoxX18.Name = "checkBoxX18";
            this.checkBoxX18.Size = new System.Drawing.Size(54, 20);
            this.checkBoxX18.TabIndex = 2;
            this.checkBoxX18.Text = "Auto";
            this.checkBoxX18.CheckedChanged += new System.EventHandler(this.checkBoxX18_CheckedChanged);
            // 
            // chargeHistogramAutoRangeCheckBox
            // 
            this.chargeHistogramAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chargeHistogramAutoRangeCheckBox.Checked = true;
            this.chargeHistogramAutoRangeCheckBox.Location = new System.Drawing.Point(6, 28);
            this.chargeHistogramAutoRangeCheckBox.Name = "chargeHistogramAutoRangeCheckBox";
            this.chargeHistogramAutoRangeCheckBox.Size = new System.Drawing.Size(110, 20);
            this.chargeHistogramAutoRangeCheckBox.TabIndex = 3;
            this.chargeHistogramAutoRangeCheckBox.Text = "Auto range";
            this.chargeHistogramAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.chargeHistogramAutoRangeCheckBox_CheckedChanged);
            // 
            // labelX44
            // 
            this.labelX44.Location = new System.Drawing.Point(6, 52);
            this.labelX44.Name = "labelX44";
            this.labelX44.Size = new System.Drawing.Size(54, 20);
            this.labelX44.TabIndex = 4;
            this.labelX44.Text = "X min";
            // 
            // chargeHistogramXaxisMinInput
            // 
            this.chargeHistogramXaxisMinInput.Enabled = false;
            this.chargeHistogramXaxisMinInput.Location = new System.Drawing.Point(62, 52);
            this.chargeHistogramXaxisMinInput.Name = "chargeHistogramXaxisMinInput";
            this.chargeHistogramXaxisMinInput.ShowUpDown = true;
            this.chargeHistogramXaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.chargeHistogramXaxisMinInput.TabIndex = 5;
            this.chargeHistogramXaxisMinInput.ValueChanged += new System.EventHandler(this.chargeHistogramXaxisMinInput_ValueChanged);
            // 
            // labelX45
            // 
            this.labelX45.Location = new System.Drawing.Point(6, 76);
            this.labelX45.Name = "labelX45";
            this.labelX45.Size = new System.Drawing.Size(54, 20);
            this.labelX45.TabIndex = 6;
            this.labelX45.Text = "X max";
            // 
            // chargeHistogramXaxisMaxInput
            // 
            this.chargeHistogramXaxisMaxInput.Enabled = false;
            this.chargeHistogramXaxisMaxInput.Location = new System.Drawing.Point(62, 76);
            this.chargeHistogramXaxisMaxInput.Name = "chargeHistogramXaxisMaxInput";
            this.chargeHistogramXaxisMaxInput.ShowUpDown = true;
            this.chargeHistogramXaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.chargeHistogramXaxisMaxInput.TabIndex = 7;
            this.chargeHistogramXaxisMaxInput.ValueChanged += new System.EventHandler(this.chargeHistogramXaxisMaxInput_ValueChanged);
            // 
            // histogramSettingsPanel
            // 
            this.histogramSettingsPanel.Controls.Add(this.highlightConcentrationFractionCheckBox);
            this.histogramSettingsPanel.Controls.Add(this.histogramLogCheckBox);
            this.histogramSettingsPanel.Controls.Add(this.defaultToConcentrationCheckBox);
            this.histogramSettingsPanel.Controls.Add(this.concentrationModeCheckBox);
            this.histogramSettingsPanel.Controls.Add(this.frequencyModeCheckBox);
            this.histogramSettingsPanel.Controls.Add(this.populationModeCheckBox);
            this.histogramSettingsPanel.Location = new System.Drawing.Point(0, 130);
            this.histogramSettingsPanel.Name = "histogramSettingsPanel";
            this.histogramSettingsPanel.Size = new System.Drawing.Size(248, 120);
            this.histogramSettingsPanel.TabIndex = 4;
            this.histogramSettingsPanel.Visible = false;
            // 
            // populationModeCheckBox
            // 
            this.populationModeCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.populationModeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.populationModeCheckBox.Checked = true;
            this.populationModeCheckBox.Location = new System.Drawing.Point(6, 4);
            this.populationModeCheckBox.Name = "populationModeCheckBox";
            this.populationModeCheckBox.Size = new System.Drawing.Size(120, 20);
            this.populationModeCheckBox.TabIndex = 0;
            this.populationModeCheckBox.Text = "Population (%)";
            this.populationModeCheckBox.Click += new System.EventHandler(this.populationModeCheckBox_Click);
            // 
            // frequencyModeCheckBox
            // 
            this.frequencyModeCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.frequencyModeCheckBox.Location = new System.Drawing.Point(130, 4);
            this.frequencyModeCheckBox.Name = "frequencyModeCheckBox";
            this.frequencyModeCheckBox.Size = new System.Drawing.Size(110, 20);
            this.frequencyModeCheckBox.TabIndex = 1;
            this.frequencyModeCheckBox.Text = "Frequency";
            this.frequencyModeCheckBox.Click += new System.EventHandler(this.frequencyModeCheckBox_Click);
            // 
            // concentrationModeCheckBox
            // 
            this.concentrationModeCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.concentrationModeCheckBox.Location = new System.Drawing.Point(6, 26);
            this.concentrationModeCheckBox.Name = "concentrationModeCheckBox";
            this.concentrationModeCheckBox.Size = new System.Drawing.Size(120, 20);
            this.concentrationModeCheckBox.TabIndex = 2;
            this.concentrationModeCheckBox.Text = "Concentration";
            this.concentrationModeCheckBox.Click += new System.EventHandler(this.concentrationModeCheckBox_Click);
            // 
            // defaultToConcentrationCheckBox
            // 
            this.defaultToConcentrationCheckBox.Location = new System.Drawing.Point(6, 48);
            this.defaultToConcentrationCheckBox.Name = "defaultToConcentrationCheckBox";
            this.defaultToConcentrationCheckBox.Size = new System.Drawing.Size(234, 20);
            this.defaultToConcentrationCheckBox.TabIndex = 3;
            this.defaultToConcentrationCheckBox.Text = "Default to concentration";
            this.defaultToConcentrationCheckBox.CheckedChanged += new System.EventHandler(this.defaultToConcentrationCheckBox_CheckedChanged);
            // 
            // histogramLogCheckBox
            // 
            this.histogramLogCheckBox.Location = new System.Drawing.Point(6, 70);
            this.histogramLogCheckBox.Name = "histogramLogCheckBox";
            this.histogramLogCheckBox.Size = new System.Drawing.Size(234, 20);
            this.histogramLogCheckBox.TabIndex = 4;
            this.histogramLogCheckBox.Text = "Logarithmic Y axis";
            this.histogramLogCheckBox.CheckedChanged += new System.EventHandler(this.histogramLogCheckBox_CheckedChanged);
            // 
            // highlightConcentrationFractionCheckBox
            // 
            this.highlightConcentrationFractionCheckBox.Location = new System.Drawing.Point(6, 92);
            this.highlightConcentrationFractionCheckBox.Name = "highlightConcentrationFractionCheckBox";
            this.highlightConcentrationFractionCheckBox.Size = new System.Drawing.Size(234, 20);
            this.highlightConcentrationFractionCheckBox.TabIndex = 5;
            this.highlightConcentrationFractionCheckBox.Text = "Highlight concentration fraction";
            this.highlightConcentrationFractionCheckBox.CheckedChanged += new System.EventHandler(this.highlightConcentrationFractionCheckBox_CheckedChanged);
            // 
            // durationvsSizeScatterPlotSettingsPanel
            // 
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.durationVSizeYaxisMaxInput);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX50);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.durationVSizeYaxisMinInput);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX49);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.duratiovsSizeyAxisAutoRangeCheckBox);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.scatterSizeLabel2);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.durationVSizeXaxisMaxInput);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX47);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.scatterSizeLabel1);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.durationVSizeXaxisMinInput);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX46);
            this.durationvsSizeScatterPlotSettingsPanel.Controls.Add(this.duratiovsSizexAxisAutoRangeCheckBox);
            this.durationvsSizeScatterPlotSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.durationvsSizeScatterPlotSettingsPanel.Name = "durationvsSizeScatterPlotSettingsPanel";
            this.durationvsSizeScatterPlotSettingsPanel.Size = new System.Drawing.Size(248, 150);
            this.durationvsSizeScatterPlotSettingsPanel.TabIndex = 5;
            this.durationvsSizeScatterPlotSettingsPanel.Visible = false;
            // 
            // duratiovsSizexAxisAutoRangeCheckBox
            // 
            this.duratiovsSizexAxisAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.duratiovsSizexAxisAutoRangeCheckBox.Checked = true;
            this.duratiovsSizexAxisAutoRangeCheckBox.Location = new System.Drawing.Point(6, 4);
            this.duratiovsSizexAxisAutoRangeCheckBox.Name = "duratiovsSizexAxisAutoRangeCheckBox";
            this.duratiovsSizexAxisAutoRangeCheckBox.Size = new System.Drawing.Size(200, 20);
            this.duratiovsSizexAxisAutoRangeCheckBox.TabIndex = 0;
            this.duratiovsSizexAxisAutoRangeCheckBox.Text = "X axis auto range";
            this.duratiovsSizexAxisAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.duratiovsSizexAxisAutoRangeCheckBox_CheckedChanged);
            // 
            // labelX46
            // 
            this.labelX46.Location = new System.Drawing.Point(6, 28);
            this.labelX46.Name = "labelX46";
            this.labelX46.Size = new System.Drawing.Size(54, 20);
            this.labelX46.TabIndex = 1;
            this.labelX46.Text = "X min";
            // 
            // durationVSizeXaxisMinInput
            // 
            this.durationVSizeXaxisMinInput.Enabled = false;
            this.durationVSizeXaxisMinInput.Location = new System.Drawing.Point(62, 28);
            this.durationVSizeXaxisMinInput.Name = "durationVSizeXaxisMinInput";
            this.durationVSizeXaxisMinInput.ShowUpDown = true;
            this.durationVSizeXaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.durationVSizeXaxisMinInput.TabIndex = 2;
            this.durationVSizeXaxisMinInput.ValueChanged += new System.EventHandler(this.durationVSizeXaxisMinInput_ValueChanged);
            // 
            // scatterSizeLabel1
            // 
            this.scatterSizeLabel1.Location = new System.Drawing.Point(156, 28);
            this.scatterSizeLabel1.Name = "scatterSizeLabel1";
            this.scatterSizeLabel1.Size = new System.Drawing.Size(30, 20);
            this.scatterSizeLabel1.TabIndex = 3;
            this.scatterSizeLabel1.Text = "nm";
            // 
            // labelX47
            // 
            this.labelX47.Location = new System.Drawing.Point(6, 52);
            this.labelX47.Name = "labelX47";
            this.labelX47.Size = new System.Drawing.Size(54, 20);
            this.labelX47.TabIndex = 4;
            this.labelX47.Text = "X max";
            // 
            // durationVSizeXaxisMaxInput
            // 
            this.durationVSizeXaxisMaxInput.Enabled = false;
            this.durationVSizeXaxisMaxInput.Location = new System.Drawing.Point(62, 52);
            this.durationVSizeXaxisMaxInput.Name = "durationVSizeXaxisMaxInput";
            this.durationVSizeXaxisMaxInput.ShowUpDown = true;
            this.durationVSizeXaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.durationVSizeXaxisMaxInput.TabIndex = 5;
            this.durationVSizeXaxisMaxInput.ValueChanged += new System.EventHandler(this.durationVSizeXaxisMaxInput_ValueChanged);
            // 
            // scatterSizeLabel2
            // 
            this.scatterSizeLabel2.Location = new System.Drawing.Point(156, 52);
            this.scatterSizeLabel2.Name = "scatterSizeLabel2";
            this.scatterSizeLabel2.Size = new System.Drawing.Size(30, 20);
            this.scatterSizeLabel2.TabIndex = 6;
            this.scatterSizeLabel2.Text = "nm";
            // 
            // duratiovsSizeyAxisAutoRangeCheckBox
            // 
            this.duratiovsSizeyAxisAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.duratiovsSizeyAxisAutoRangeCheckBox.Checked = true;
            this.duratiovsSizeyAxisAutoRangeCheckBox.Location = new System.Drawing.Point(6, 78);
            this.duratiovsSizeyAxisAutoRangeCheckBox.Name = "duratiovsSizeyAxisAutoRangeCheckBox";
            this.duratiovsSizeyAxisAutoRangeCheckBox.Size = new System.Drawing.Size(200, 20);
            this.duratiovsSizeyAxisAutoRangeCheckBox.TabIndex = 7;
            this.duratiovsSizeyAxisAutoRangeCheckBox.Text = "Y axis auto range";
            this.duratiovsSizeyAxisAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.duratiovsSizeyAxisAutoRangeCheckBox_CheckedChanged);
            // 
            // labelX49
            // 
            this.labelX49.Location = new System.Drawing.Point(6, 102);
            this.labelX49.Name = "labelX49";
            this.labelX49.Size = new System.Drawing.Size(54, 20);
            this.labelX49.TabIndex = 8;
            this.labelX49.Text = "Y min";
            // 
            // durationVSizeYaxisMinInput
            // 
            this.durationVSizeYaxisMinInput.Enabled = false;
            this.durationVSizeYaxisMinInput.Location = new System.Drawing.Point(62, 102);
            this.durationVSizeYaxisMinInput.Name = "durationVSizeYaxisMinInput";
            this.durationVSizeYaxisMinInput.ShowUpDown = true;
            this.durationVSizeYaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.durationVSizeYaxisMinInput.TabIndex = 9;
            this.durationVSizeYaxisMinInput.ValueChanged += new System.EventHandler(this.durationVSizeYaxisMinInput_ValueChanged);
            // 
            // labelX50
            // 
            this.labelX50.Location = new System.Drawing.Point(6, 126);
            this.labelX50.Name = "labelX50";
            this.labelX50.Size = new System.Drawing.Size(54, 20);
            this.labelX50.TabIndex = 10;
            this.labelX50.Text = "Y max";
            // 
            // durationVSizeYaxisMaxInput
            // 
            this.durationVSizeYaxisMaxInput.Enabled = false;
            this.durationVSizeYaxisMaxInput.Location = new System.Drawing.Point(62, 126);
            this.durationVSizeYaxisMaxInput.Name = "durationVSizeYaxisMaxInput";
            this.durationVSizeYaxisMaxInput.ShowUpDown = true;
            this.durationVSizeYaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.durationVSizeYaxisMaxInput.TabIndex = 11;
            this.durationVSizeYaxisMaxInput.ValueChanged += new System.EventHandler(this.durationVSizeYaxisMaxInput_ValueChanged);
            // 
            // fwhmvsSizeScatterPlotSettingsPanel
            // 
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.fwhmVSizeYaxisMaxInput);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX54);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.fwhmVSizeYaxisMinInput);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX53);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.fwhmvsSizeyAxisAutoRangeCheckBox);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.scatterSizeLabel4);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.fwhmVSizeXaxisMaxInput);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX52);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.scatterSizeLabel3);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.fwhmVSizeXaxisMinInput);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX51);
            this.fwhmvsSizeScatterPlotSettingsPanel.Controls.Add(this.fwhmvsSizexAxisAutoRangeCheckBox);
            this.fwhmvsSizeScatterPlotSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.fwhmvsSizeScatterPlotSettingsPanel.Name = "fwhmvsSizeScatterPlotSettingsPanel";
            this.fwhmvsSizeScatterPlotSettingsPanel.Size = new System.Drawing.Size(248, 150);
            this.fwhmvsSizeScatterPlotSettingsPanel.TabIndex = 6;
            this.fwhmvsSizeScatterPlotSettingsPanel.Visible = false;
            // 
            // fwhmvsSizexAxisAutoRangeCheckBox
            // 
            this.fwhmvsSizexAxisAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fwhmvsSizexAxisAutoRangeCheckBox.Checked = true;
            this.fwhmvsSizexAxisAutoRangeCheckBox.Location = new System.Drawing.Point(6, 4);
            this.fwhmvsSizexAxisAutoRangeCheckBox.Name = "fwhmvsSizexAxisAutoRangeCheckBox";
            this.fwhmvsSizexAxisAutoRangeCheckBox.Size = new System.Drawing.Size(200, 20);
            this.fwhmvsSizexAxisAutoRangeCheckBox.TabIndex = 0;
            this.fwhmvsSizexAxisAutoRangeCheckBox.Text = "X axis auto range";
            this.fwhmvsSizexAxisAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.fwhmvsSizexAxisAutoRangeCheckBox_CheckedChanged);
            // 
            // labelX51
            // 
            this.labelX51.Location = new System.Drawing.Point(6, 28);
            this.labelX51.Name = "labelX51";
            this.labelX51.Size = new System.Drawing.Size(54, 20);
            this.labelX51.TabIndex = 1;
            this.labelX51.Text = "X min";
            // 
            // fwhmVSizeXaxisMinInput
            // 
            this.fwhmVSizeXaxisMinInput.Enabled = false;
            this.fwhmVSizeXaxisMinInput.Location = new System.Drawing.Point(62, 28);
            this.fwhmVSizeXaxisMinInput.Name = "fwhmVSizeXaxisMinInput";
            this.fwhmVSizeXaxisMinInput.ShowUpDown = true;
            this.fwhmVSizeXaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmVSizeXaxisMinInput.TabIndex = 2;
            this.fwhmVSizeXaxisMinInput.ValueChanged += new System.EventHandler(this.fwhmVSizeXaxisMinInput_ValueChanged);
            // 
            // scatterSizeLabel3
            // 
            this.scatterSizeLabel3.Location = new System.Drawing.Point(156, 28);
            this.scatterSizeLabel3.Name = "scatterSizeLabel3";
            this.scatterSizeLabel3.Size = new System.Drawing.Size(30, 20);
            this.scatterSizeLabel3.TabIndex = 3;
            this.scatterSizeLabel3.Text = "nm";
            // 
            // labelX52
            // 
            this.labelX52.Location = new System.Drawing.Point(6, 52);
            this.labelX52.Name = "labelX52";
            this.labelX52.Size = new System.Drawing.Size(54, 20);
            this.labelX52.TabIndex = 4;
            this.labelX52.Text = "X max";
            // 
            // fwhmVSizeXaxisMaxInput
            // 
            this.fwhmVSizeXaxisMaxInput.Enabled = false;
            this.fwhmVSizeXaxisMaxInput.Location = new System.Drawing.Point(62, 52);
            this.fwhmVSizeXaxisMaxInput.Name = "fwhmVSizeXaxisMaxInput";
            this.fwhmVSizeXaxisMaxInput.ShowUpDown = true;
            this.fwhmVSizeXaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmVSizeXaxisMaxInput.TabIndex = 5;
            this.fwhmVSizeXaxisMaxInput.ValueChanged += new System.EventHandler(this.fwhmVSizeXaxisMaxInput_ValueChanged);
            // 
            // scatterSizeLabel4
            // 
            this.scatterSizeLabel4.Location = new System.Drawing.Point(156, 52);
            this.scatterSizeLabel4.Name = "scatterSizeLabel4";
            this.scatterSizeLabel4.Size = new System.Drawing.Size(30, 20);
            this.scatterSizeLabel4.TabIndex = 6;
            this.scatterSizeLabel4.Text = "nm";
            // 
            // fwhmvsSizeyAxisAutoRangeCheckBox
            // 
            this.fwhmvsSizeyAxisAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fwhmvsSizeyAxisAutoRangeCheckBox.Checked = true;
            this.fwhmvsSizeyAxisAutoRangeCheckBox.Location = new System.Drawing.Point(6, 78);
            this.fwhmvsSizeyAxisAutoRangeCheckBox.Name = "fwhmvsSizeyAxisAutoRangeCheckBox";
            this.fwhmvsSizeyAxisAutoRangeCheckBox.Size = new System.Drawing.Size(200, 20);
            this.fwhmvsSizeyAxisAutoRangeCheckBox.TabIndex = 7;
            this.fwhmvsSizeyAxisAutoRangeCheckBox.Text = "Y axis auto range";
            this.fwhmvsSizeyAxisAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.fwhmvsSizeyAxisAutoRangeCheckBox_CheckedChanged);
            // 
            // labelX53
            // 
            this.labelX53.Location = new System.Drawing.Point(6, 102);
            this.labelX53.Name = "labelX53";
            this.labelX53.Size = new System.Drawing.Size(54, 20);
            this.labelX53.TabIndex = 8;
            this.labelX53.Text = "Y min";
            // 
            // fwhmVSizeYaxisMinInput
            // 
            this.fwhmVSizeYaxisMinInput.Enabled = false;
            this.fwhmVSizeYaxisMinInput.Location = new System.Drawing.Point(62, 102);
            this.fwhmVSizeYaxisMinInput.Name = "fwhmVSizeYaxisMinInput";
            this.fwhmVSizeYaxisMinInput.ShowUpDown = true;
            this.fwhmVSizeYaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmVSizeYaxisMinInput.TabIndex = 9;
            this.fwhmVSizeYaxisMinInput.ValueChanged += new System.EventHandler(this.fwhmVSizeYaxisMinInput_ValueChanged);
            // 
            // labelX54
            // 
            this.labelX54.Location = new System.Drawing.Point(6, 126);
            this.labelX54.Name = "labelX54";
            this.labelX54.Size = new System.Drawing.Size(54, 20);
            this.labelX54.TabIndex = 10;
            this.labelX54.Text = "Y max";
            // 
            // fwhmVSizeYaxisMaxInput
            // 
            this.fwhmVSizeYaxisMaxInput.Enabled = false;
            this.fwhmVSizeYaxisMaxInput.Location = new System.Drawing.Point(62, 126);
            this.fwhmVSizeYaxisMaxInput.Name = "fwhmVSizeYaxisMaxInput";
            this.fwhmVSizeYaxisMaxInput.ShowUpDown = true;
            this.fwhmVSizeYaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmVSizeYaxisMaxInput.TabIndex = 11;
            this.fwhmVSizeYaxisMaxInput.ValueChanged += new System.EventHandler(this.fwhmVSizeYaxisMaxInput_ValueChanged);
            // 
            // fwhmvsDurationScatterPlotSettingsPanel
            // 
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.fwhmVDurationYaxisMaxInput);
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.labelX58);
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.fwhmVDurationYaxisMinInput);
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.labelX57);
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.fwhmvsDurationyAxisAutoRangeCheckBox);
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.fwhmVDurationXaxisMaxInput);
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.labelX56);
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.fwhmVDurationXaxisMinInput);
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.labelX55);
            this.fwhmvsDurationScatterPlotSettingsPanel.Controls.Add(this.fwhmvsDurationxAxisAutoRangeCheckBox);
            this.fwhmvsDurationScatterPlotSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.fwhmvsDurationScatterPlotSettingsPanel.Name = "fwhmvsDurationScatterPlotSettingsPanel";
            this.fwhmvsDurationScatterPlotSettingsPanel.Size = new System.Drawing.Size(248, 150);
            this.fwhmvsDurationScatterPlotSettingsPanel.TabIndex = 7;
            this.fwhmvsDurationScatterPlotSettingsPanel.Visible = false;
            // 
            // fwhmvsDurationxAxisAutoRangeCheckBox
            // 
            this.fwhmvsDurationxAxisAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fwhmvsDurationxAxisAutoRangeCheckBox.Checked = true;
            this.fwhmvsDurationxAxisAutoRangeCheckBox.Location = new System.Drawing.Point(6, 4);
            this.fwhmvsDurationxAxisAutoRangeCheckBox.Name = "fwhmvsDurationxAxisAutoRangeCheckBox";
            this.fwhmvsDurationxAxisAutoRangeCheckBox.Size = new System.Drawing.Size(200, 20);
            this.fwhmvsDurationxAxisAutoRangeCheckBox.TabIndex = 0;
            this.fwhmvsDurationxAxisAutoRangeCheckBox.Text = "X axis auto range";
            this.fwhmvsDurationxAxisAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.fwhmvsDurationxAxisAutoRangeCheckBox_CheckedChanged);
            // 
            // labelX55
            // 
            this.labelX55.Location = new System.Drawing.Point(6, 28);
            this.labelX55.Name = "labelX55";
            this.labelX55.Size = new System.Drawing.Size(54, 20);
            this.labelX55.TabIndex = 1;
            this.labelX55.Text = "X min";
            // 
            // fwhmVDurationXaxisMinInput
            // 
            this.fwhmVDurationXaxisMinInput.Enabled = false;
            this.fwhmVDurationXaxisMinInput.Location = new System.Drawing.Point(62, 28);
            this.fwhmVDurationXaxisMinInput.Name = "fwhmVDurationXaxisMinInput";
            this.fwhmVDurationXaxisMinInput.ShowUpDown = true;
            this.fwhmVDurationXaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmVDurationXaxisMinInput.TabIndex = 2;
            this.fwhmVDurationXaxisMinInput.ValueChanged += new System.EventHandler(this.fwhmVDurationXaxisMinInput_ValueChanged);
            // 
            // labelX56
            // 
            this.labelX56.Location = new System.Drawing.Point(6, 52);
            this.labelX56.Name = "labelX56";
            this.labelX56.Size = new System.Drawing.Size(54, 20);
            this.labelX56.TabIndex = 3;
            this.labelX56.Text = "X max";
            // 
            // fwhmVDurationXaxisMaxInput
            // 
            this.fwhmVDurationXaxisMaxInput.Enabled = false;
            this.fwhmVDurationXaxisMaxInput.Location = new System.Drawing.Point(62, 52);
            this.fwhmVDurationXaxisMaxInput.Name = "fwhmVDurationXaxisMaxInput";
            this.fwhmVDurationXaxisMaxInput.ShowUpDown = true;
            this.fwhmVDurationXaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmVDurationXaxisMaxInput.TabIndex = 4;
            this.fwhmVDurationXaxisMaxInput.ValueChanged += new System.EventHandler(this.fwhmVDurationXaxisMaxInput_ValueChanged);
            // 
            // fwhmvsDurationyAxisAutoRangeCheckBox
            // 
            this.fwhmvsDurationyAxisAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.fwhmvsDurationyAxisAutoRangeCheckBox.Checked = true;
            this.fwhmvsDurationyAxisAutoRangeCheckBox.Location = new System.Drawing.Point(6, 78);
            this.fwhmvsDurationyAxisAutoRangeCheckBox.Name = "fwhmvsDurationyAxisAutoRangeCheckBox";
            this.fwhmvsDurationyAxisAutoRangeCheckBox.Size = new System.Drawing.Size(200, 20);
            this.fwhmvsDurationyAxisAutoRangeCheckBox.TabIndex = 5;
            this.fwhmvsDurationyAxisAutoRangeCheckBox.Text = "Y axis auto range";
            this.fwhmvsDurationyAxisAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.fwhmvsDurationyAxisAutoRangeCheckBox_CheckedChanged);
            // 
            // labelX57
            // 
            this.labelX57.Location = new System.Drawing.Point(6, 102);
            this.labelX57.Name = "labelX57";
            this.labelX57.Size = new System.Drawing.Size(54, 20);
            this.labelX57.TabIndex = 6;
            this.labelX57.Text = "Y min";
            // 
            // fwhmVDurationYaxisMinInput
            // 
            this.fwhmVDurationYaxisMinInput.Enabled = false;
            this.fwhmVDurationYaxisMinInput.Location = new System.Drawing.Point(62, 102);
            this.fwhmVDurationYaxisMinInput.Name = "fwhmVDurationYaxisMinInput";
            this.fwhmVDurationYaxisMinInput.ShowUpDown = true;
            this.fwhmVDurationYaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmVDurationYaxisMinInput.TabIndex = 7;
            this.fwhmVDurationYaxisMinInput.ValueChanged += new System.EventHandler(this.fwhmVDurationYaxisMinInput_ValueChanged);
            // 
            // labelX58
            // 
            this.labelX58.Location = new System.Drawing.Point(6, 126);
            this.labelX58.Name = "labelX58";
            this.labelX58.Size = new System.Drawing.Size(54, 20);
            this.labelX58.TabIndex = 8;
            this.labelX58.Text = "Y max";
            // 
            // fwhmVDurationYaxisMaxInput
            // 
            this.fwhmVDurationYaxisMaxInput.Enabled = false;
            this.fwhmVDurationYaxisMaxInput.Location = new System.Drawing.Point(62, 126);
            this.fwhmVDurationYaxisMaxInput.Name = "fwhmVDurationYaxisMaxInput";
            this.fwhmVDurationYaxisMaxInput.ShowUpDown = true;
            this.fwhmVDurationYaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.fwhmVDurationYaxisMaxInput.TabIndex = 9;
            this.fwhmVDurationYaxisMaxInput.ValueChanged += new System.EventHandler(this.fwhmVDurationYaxisMaxInput_ValueChanged);
            // 
            // ChargevsSizeScatterPlotSettingsPanel
            // 
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.chargeVSizeYaxisMaxInput);
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX67);
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.chargeVSizeYaxisMinInput);
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX66);
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.chargevsSizeyAxisAutoRangeCheckBox);
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.chargeVSizeXaxisMaxInput);
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX65);
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.chargeVSizeXaxisMinInput);
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.labelX59);
            this.ChargevsSizeScatterPlotSettingsPanel.Controls.Add(this.chargevsSizexAxisAutoRangeCheckBox);
            this.ChargevsSizeScatterPlotSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.ChargevsSizeScatterPlotSettingsPanel.Name = "ChargevsSizeScatterPlotSettingsPanel";
            this.ChargevsSizeScatterPlotSettingsPanel.Size = new System.Drawing.Size(248, 150);
            this.ChargevsSizeScatterPlotSettingsPanel.TabIndex = 8;
            this.ChargevsSizeScatterPlotSettingsPanel.Visible = false;
            // 
            // chargevsSizexAxisAutoRangeCheckBox
            // 
            this.chargevsSizexAxisAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chargevsSizexAxisAutoRangeCheckBox.Checked = true;
            this.chargevsSizexAxisAutoRangeCheckBox.Location = new System.Drawing.Point(6, 4);
            this.chargevsSizexAxisAutoRangeCheckBox.Name = "chargevsSizexAxisAutoRangeCheckBox";
            this.chargevsSizexAxisAutoRangeCheckBox.Size = new System.Drawing.Size(200, 20);
            this.chargevsSizexAxisAutoRangeCheckBox.TabIndex = 0;
            this.chargevsSizexAxisAutoRangeCheckBox.Text = "X axis auto range";
            this.chargevsSizexAxisAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.chargevsSizexAxisAutoRangeCheckBox_CheckedChanged);
            // 
            // labelX59
            // 
            this.labelX59.Location = new System.Drawing.Point(6, 28);
            this.labelX59.Name = "labelX59";
            this.labelX59.Size = new System.Drawing.Size(54, 20);
            this.labelX59.TabIndex = 1;
            this.labelX59.Text = "X min";
            // 
            // chargeVSizeXaxisMinInput
            // 
            this.chargeVSizeXaxisMinInput.Enabled = false;
            this.chargeVSizeXaxisMinInput.Location = new System.Drawing.Point(62, 28);
            this.chargeVSizeXaxisMinInput.Name = "chargeVSizeXaxisMinInput";
            this.chargeVSizeXaxisMinInput.ShowUpDown = true;
            this.chargeVSizeXaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.chargeVSizeXaxisMinInput.TabIndex = 2;
            this.chargeVSizeXaxisMinInput.ValueChanged += new System.EventHandler(this.chargeVSizeXaxisMinInput_ValueChanged);
            // 
            // labelX65
            // 
            this.labelX65.Location = new System.Drawing.Point(6, 52);
            this.labelX65.Name = "labelX65";
            this.labelX65.Size = new System.Drawing.Size(54, 20);
            this.labelX65.TabIndex = 3;
            this.labelX65.Text = "X max";
            // 
            // chargeVSizeXaxisMaxInput
            // 
            this.chargeVSizeXaxisMaxInput.Enabled = false;
            this.chargeVSizeXaxisMaxInput.Location = new System.Drawing.Point(62, 52);
            this.chargeVSizeXaxisMaxInput.Name = "chargeVSizeXaxisMaxInput";
            this.chargeVSizeXaxisMaxInput.ShowUpDown = true;
            this.chargeVSizeXaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.chargeVSizeXaxisMaxInput.TabIndex = 4;
            this.chargeVSizeXaxisMaxInput.ValueChanged += new System.EventHandler(this.chargeVSizeXaxisMaxInput_ValueChanged);
            // 
            // chargevsSizeyAxisAutoRangeCheckBox
            // 
            this.chargevsSizeyAxisAutoRangeCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chargevsSizeyAxisAutoRangeCheckBox.Checked = true;
            this.chargevsSizeyAxisAutoRangeCheckBox.Location = new System.Drawing.Point(6, 78);
            this.chargevsSizeyAxisAutoRangeCheckBox.Name = "chargevsSizeyAxisAutoRangeCheckBox";
            this.chargevsSizeyAxisAutoRangeCheckBox.Size = new System.Drawing.Size(200, 20);
            this.chargevsSizeyAxisAutoRangeCheckBox.TabIndex = 5;
            this.chargevsSizeyAxisAutoRangeCheckBox.Text = "Y axis auto range";
            this.chargevsSizeyAxisAutoRangeCheckBox.CheckedChanged += new System.EventHandler(this.chargevsSizeyAxisAutoRangeCheckBox_CheckedChanged);
            // 
            // labelX66
            // 
            this.labelX66.Location = new System.Drawing.Point(6, 102);
            this.labelX66.Name = "labelX66";
            this.labelX66.Size = new System.Drawing.Size(54, 20);
            this.labelX66.TabIndex = 6;
            this.labelX66.Text = "Y min";
            // 
            // chargeVSizeYaxisMinInput
            // 
            this.chargeVSizeYaxisMinInput.Enabled = false;
            this.chargeVSizeYaxisMinInput.Location = new System.Drawing.Point(62, 102);
            this.chargeVSizeYaxisMinInput.Name = "chargeVSizeYaxisMinInput";
            this.chargeVSizeYaxisMinInput.ShowUpDown = true;
            this.chargeVSizeYaxisMinInput.Size = new System.Drawing.Size(90, 20);
            this.chargeVSizeYaxisMinInput.TabIndex = 7;
            this.chargeVSizeYaxisMinInput.ValueChanged += new System.EventHandler(this.chargeVSizeYaxisMinInput_ValueObjectChanged);
            // 
            // labelX67
            // 
            this.labelX67.Location = new System.Drawing.Point(6, 126);
            this.labelX67.Name = "labelX67";
            this.labelX67.Size = new System.Drawing.Size(54, 20);
            this.labelX67.TabIndex = 8;
            this.labelX67.Text = "Y max";
            // 
            // chargeVSizeYaxisMaxInput
            // 
            this.chargeVSizeYaxisMaxInput.Enabled = false;
            this.chargeVSizeYaxisMaxInput.Location = new System.Drawing.Point(62, 126);
            this.chargeVSizeYaxisMaxInput.Name = "chargeVSizeYaxisMaxInput";
            this.chargeVSizeYaxisMaxInput.ShowUpDown = true;
            this.chargeVSizeYaxisMaxInput.Size = new System.Drawing.Size(90, 20);
            this.chargeVSizeYaxisMaxInput.TabIndex = 9;
            this.chargeVSizeYaxisMaxInput.ValueChanged += new System.EventHandler(this.chargeVSizeYaxisMaxInput_ValueChanged);
            // 
            // sizeDynamicsSettingsPanel
            // 
            this.sizeDynamicsSettingsPanel.Controls.Add(this.setMeanSizeYaxisToZero);
            this.sizeDynamicsSettingsPanel.Controls.Add(this.labelX40);
            this.sizeDynamicsSettingsPanel.Controls.Add(this.doubleInput12);
            this.sizeDynamicsSettingsPanel.Controls.Add(this.labelX39);
            this.sizeDynamicsSettingsPanel.Controls.Add(this.integerInput1);
            this.sizeDynamicsSettingsPanel.Controls.Add(this.labelX41);
            this.sizeDynamicsSettingsPanel.Controls.Add(this.sizeDynamicsCountCheckBox);
            this.sizeDynamicsSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.sizeDynamicsSettingsPanel.Name = "sizeDynamicsSettingsPanel";
            this.sizeDynamicsSettingsPanel.Size = new System.Drawing.Size(248, 110);
            this.sizeDynamicsSettingsPanel.TabIndex = 9;
            this.sizeDynamicsSettingsPanel.Visible = false;
            // 
            // sizeDynamicsCountCheckBox
            // 
            this.sizeDynamicsCountCheckBox.Location = new System.Drawing.Point(6, 4);
            this.sizeDynamicsCountCheckBox.Name = "sizeDynamicsCountCheckBox";
            this.sizeDynamicsCountCheckBox.Size = new System.Drawing.Size(234, 20);
            this.sizeDynamicsCountCheckBox.TabIndex = 0;
            this.sizeDynamicsCountCheckBox.Text = "Average over a particle count";
            this.sizeDynamicsCountCheckBox.CheckedChanged += new System.EventHandler(this.sizeDynamicsCountCheckBox_CheckedChanged);
            // 
            // labelX41
            // 
            this.labelX41.Enabled = false;
            this.labelX41.Location = new System.Drawing.Point(6, 28);
            this.labelX41.Name = "labelX41";
            this.labelX41.Size = new System.Drawing.Size(80, 20);
            this.labelX41.TabIndex = 1;
            this.labelX41.Text = "Particles";
            // 
            // integerInput1
            // 
            this.integerInput1.Enabled = false;
            this.integerInput1.Location = new System.Drawing.Point(90, 28);
            this.integerInput1.MinValue = 1;
            this.integerInput1.Name = "integerInput1";
            this.integerInput1.ShowUpDown = true;
            this.integerInput1.Size = new System.Drawing.Size(90, 20);
            this.integerInput1.TabIndex = 2;
            this.integerInput1.Value = 100;
            this.integerInput1.ValueChanged += new System.EventHandler(this.integerInput1_ValueChanged);
            // 
            // labelX39
            // 
            this.labelX39.Location = new System.Drawing.Point(6, 52);
            this.labelX39.Name = "labelX39";
            this.labelX39.Size = new System.Drawing.Size(80, 20);
            this.labelX39.TabIndex = 3;
            this.labelX39.Text = "Time period";
            // 
            // doubleInput12
            // 
            this.doubleInput12.Increment = 1D;
            this.doubleInput12.Location = new System.Drawing.Point(90, 52);
            this.doubleInput12.MinValue = 0D;
            this.doubleInput12.Name = "doubleInput12";
            this.doubleInput12.ShowUpDown = true;
            this.doubleInput12.Size = new System.Drawing.Size(90, 20);
            this.doubleInput12.TabIndex = 4;
            this.doubleInput12.ValueChanged += new System.EventHandler(this.doubleInput12_ValueChanged);
            // 
            // labelX40
            // 
            this.labelX40.Location = new System.Drawing.Point(184, 52);
            this.labelX40.Name = "labelX40";
            this.labelX40.Size = new System.Drawing.Size(30, 20);
            this.labelX40.TabIndex = 5;
            this.labelX40.Text = "s";
            // 
            // setMeanSizeYaxisToZero
            // 
            this.setMeanSizeYaxisToZero.Location = new System.Drawing.Point(6, 78);
            this.setMeanSizeYaxisToZero.Name = "setMeanSizeYaxisToZero";
            this.setMeanSizeYaxisToZero.Size = new System.Drawing.Size(234, 20);
            this.setMeanSizeYaxisToZero.TabIndex = 6;
            this.setMeanSizeYaxisToZero.Text = "Y axis from zero";
            this.setMeanSizeYaxisToZero.CheckedChanged += new System.EventHandler(this.setMeanSizeYaxisToZero_CheckedChanged);
            // 
            // durationDynamicsSettingsPanel
            // 
            this.durationDynamicsSettingsPanel.Controls.Add(this.fwhmDurationDynamicsCheckBox);
            this.durationDynamicsSettingsPanel.Controls.Add(this.setMeanDurationYaxisToZero);
            this.durationDynamicsSettingsPanel.Controls.Add(this.labelX33);
            this.durationDynamicsSettingsPanel.Controls.Add(this.doubleInput8);
            this.durationDynamicsSettingsPanel.Controls.Add(this.labelX32);
            this.durationDynamicsSettingsPanel.Controls.Add(this.integerInput3);
            this.durationDynamicsSettingsPanel.Controls.Add(this.labelX34);
            this.durationDynamicsSettingsPanel.Controls.Add(this.durationDynamicsCountCheckBox);
            this.durationDynamicsSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.durationDynamicsSettingsPanel.Name = "durationDynamicsSettingsPanel";
            this.durationDynamicsSettingsPanel.Size = new System.Drawing.Size(248, 132);
            this.durationDynamicsSettingsPanel.TabIndex = 10;
            this.durationDynamicsSettingsPanel.Visible = false;
            // 
            // durationDynamicsCountCheckBox
            // 
            this.durationDynamicsCountCheckBox.Location = new System.Drawing.Point(6, 4);
            this.durationDynamicsCountCheckBox.Name = "durationDynamicsCountCheckBox";
            this.durationDynamicsCountCheckBox.Size = new System.Drawing.Size(234, 20);
            this.durationDynamicsCountCheckBox.TabIndex = 0;
            this.durationDynamicsCountCheckBox.Text = "Average over a particle count";
            this.durationDynamicsCountCheckBox.CheckedChanged += new System.EventHandler(this.durationDynamicsCountCheckBox_CheckedChanged);
            // 
            // labelX34
            // 
            this.labelX34.Enabled = false;
            this.labelX34.Location = new System.Drawing.Point(6, 28);
            this.labelX34.Name = "labelX34";
            this.labelX34.Size = new System.Drawing.Size(80, 20);
            this.labelX34.TabIndex = 1;
            this.labelX34.Text = "Particles";
            // 
            // integerInput3
            // 
            this.integerInput3.Enabled = false;
            this.integerInput3.Location = new System.Drawing.Point(90, 28);
            this.integerInput3.MinValue = 1;
            this.integerInput3.Name = "integerInput3";
            this.integerInput3.ShowUpDown = true;
            this.integerInput3.Size = new System.Drawing.Size(90, 20);
            this.integerInput3.TabIndex = 2;
            this.integerInput3.Value = 100;
            this.integerInput3.ValueChanged += new System.EventHandler(this.integerInput3_ValueChanged);
            // 
            // labelX32
            // 
            this.labelX32.Location = new System.Drawing.Point(6, 52);
            this.labelX32.Name = "labelX32";
            this.labelX32.Size = new System.Drawing.Size(80, 20);
            this.labelX32.TabIndex = 3;
            this.labelX32.Text = "Time period";
            // 
            // doubleInput8
            // 
            this.doubleInput8.Increment = 1D;
            this.doubleInput8.Location = new System.Drawing.Point(90, 52);
            this.doubleInput8.MinValue = 0D;
            this.doubleInput8.Name = "doubleInput8";
            this.doubleInput8.ShowUpDown = true;
            this.doubleInput8.Size = new System.Drawing.Size(90, 20);
            this.doubleInput8.TabIndex = 4;
            this.doubleInput8.ValueChanged += new System.EventHandler(this.doubleInput8_ValueChanged);
            // 
            // labelX33
            // 
            this.labelX33.Location = new System.Drawing.Point(184, 52);
            this.labelX33.Name = "labelX33";
            this.labelX33.Size = new System.Drawing.Size(30, 20);
            this.labelX33.TabIndex = 5;
            this.labelX33.Text = "s";
            // 
            // setMeanDurationYaxisToZero
            // 
            this.setMeanDurationYaxisToZero.Location = new System.Drawing.Point(6, 78);
            this.setMeanDurationYaxisToZero.Name = "setMeanDurationYaxisToZero";
            this.setMeanDurationYaxisToZero.Size = new System.Drawing.Size(234, 20);
            this.setMeanDurationYaxisToZero.TabIndex = 6;
            this.setMeanDurationYaxisToZero.Text = "Y axis from zero";
            this.setMeanDurationYaxisToZero.CheckedChanged += new System.EventHandler(this.setMeanDurationYaxisToZero_CheckedChanged);
            // 
            // fwhmDurationDynamicsCheckBox
            // 
            this.fwhmDurationDynamicsCheckBox.Location = new System.Drawing.Point(6, 102);
            this.fwhmDurationDynamicsCheckBox.Name = "fwhmDurationDynamicsCheckBox";
            this.fwhmDurationDynamicsCheckBox.Size = new System.Drawing.Size(234, 20);
            this.fwhmDurationDynamicsCheckBox.TabIndex = 7;
            this.fwhmDurationDynamicsCheckBox.Text = "Plot FWHM duration";
            this.fwhmDurationDynamicsCheckBox.CheckedChanged += new System.EventHandler(this.fwhmDurationDynamicsCheckBox_CheckedChanged);
            // 
            // ratePlotSettingsPanel
            // 
            this.ratePlotSettingsPanel.Controls.Add(this.doubleInput4);
            this.ratePlotSettingsPanel.Controls.Add(this.doubleInput3);
            this.ratePlotSettingsPanel.Controls.Add(this.checkBoxX4);
            this.ratePlotSettingsPanel.Location = new System.Drawing.Point(0, 26);
            this.ratePlotSettingsPanel.Name = "ratePlotSettingsPanel";
            this.ratePlotSettingsPanel.Size = new System.Drawing.Size(248, 80);
            this.ratePlotSettingsPanel.TabIndex = 11;
            this.ratePlotSettingsPanel.Visible = false;
            // 
            // checkBoxX4
            // 
            this.checkBoxX4.Location = new System.Drawing.Point(6, 4);
            this.checkBoxX4.Name = "checkBoxX4";
            this.checkBoxX4.Size = new System.Drawing.Size(200, 20);
            this.checkBoxX4.TabIndex = 0;
            this.checkBoxX4.Text = "checkBoxX4";
            this.checkBoxX4.CheckedChanged += new System.EventHandler(this.checkBoxX4_CheckedChanged);
            // 
            // doubleInput3
            // 
            this.doubleInput3.Location = new System.Drawing.Point(6, 28);
            this.doubleInput3.Name = "doubleInput3";
            this.doubleInput3.ShowUpDown = true;
            this.doubleInput3.Size = new System.Drawing.Size(90, 20);
            this.doubleInput3.TabIndex = 1;
            this.doubleInput3.ValueChanged += new System.EventHandler(this.doubleInput3_ValueChanged);
            // 
            // doubleInput4
            // 
            this.doubleInput4.Location = new System.Drawing.Point(6, 52);
            this.doubleInput4.Name = "doubleInput4";
            this.doubleInput4.ShowUpDown = true;
            this.doubleInput4.Size = new System.Drawing.Size(90, 20);
            this.doubleInput4.TabIndex = 2;
            this.doubleInput4.ValueChanged += new System.EventHandler(this.doubleInput4_ValueChanged);
            // 
            // expandablePanel1
            // 
            this.expandablePanel1.Controls.Add(this.yAxisLabelFont);
            this.expandablePanel1.Controls.Add(this.yAxisLabelFontButton);
            this.expandablePanel1.Controls.Add(this.xAxisLabelFont);
            this.expandablePanel1.Controls.Add(this.buttonX2);
            this.expandablePanel1.Controls.Add(this.yAxisFont);
            this.expandablePanel1.Controls.Add(this.buttonX1);
            this.expandablePanel1.Controls.Add(this.xAxisFont);
            this.expandablePanel1.Controls.Add(this.buttonX5);
            this.expandablePanel1.Controls.Add(this.yAxisLabelPositionComboBox);
            this.expandablePanel1.Controls.Add(this.labelX48);
            this.expandablePanel1.Controls.Add(this.xAxisLabelPositionComboBox);
            this.expandablePanel1.Controls.Add(this.labelX42);
            this.expandablePanel1.Controls.Add(this.blankBackgroundCheckbox);
            this.expandablePanel1.Controls.Add(this.maintainAspectRatioCheckBox);
            this.expandablePanel1.Controls.Add(this.panelEx5);
            this.expandablePanel1.Controls.Add(this.legendColumnsInput);
            this.expandablePanel1.Controls.Add(this.labelX23);
            this.expandablePanel1.Controls.Add(this.legendVisibleCheckBox);
            this.expandablePanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandablePanel1.Location = new System.Drawing.Point(0, 502);
            this.expandablePanel1.Name = "expandablePanel1";
            this.expandablePanel1.Size = new System.Drawing.Size(248, 276);
            this.expandablePanel1.TabIndex = 2;
            this.expandablePanel1.TitleText = "All Charts";
            // 
            // legendVisibleCheckBox
            // 
            this.legendVisibleCheckBox.Location = new System.Drawing.Point(6, 30);
            this.legendVisibleCheckBox.Name = "legendVisibleCheckBox";
            this.legendVisibleCheckBox.Size = new System.Drawing.Size(110, 20);
            this.legendVisibleCheckBox.TabIndex = 0;
            this.legendVisibleCheckBox.Text = "Show legends";
            this.legendVisibleCheckBox.CheckedChanged += new System.EventHandler(this.legendVisibleCheckBox_CheckedChanged);
            // 
            // labelX23
            // 
            this.labelX23.Location = new System.Drawing.Point(120, 30);
            this.labelX23.Name = "labelX23";
            this.labelX23.Size = new System.Drawing.Size(56, 20);
            this.labelX23.TabIndex = 1;
            this.labelX23.Text = "Columns";
            this.labelX23.Click += new System.EventHandler(this.labelX23_Click);
            // 
            // legendColumnsInput
            // 
            this.legendColumnsInput.Location = new System.Drawing.Point(180, 30);
            this.legendColumnsInput.MinValue = 1;
            this.legendColumnsInput.Name = "legendColumnsInput";
            this.legendColumnsInput.ShowUpDown = true;
            this.legendColumnsInput.Size = new System.Drawing.Size(60, 20);
            this.legendColumnsInput.TabIndex = 2;
            this.legendColumnsInput.Value = 1;
            this.legendColumnsInput.KeyDown += new System.Windows.Forms.KeyEventHandler(this.GraphicsKeyDown);
            this.legendColumnsInput.ValueChanged += new System.EventHandler(this.legendColumnsInput_ValueChanged);
            // 
            // panelEx5
            // 
            this.panelEx5.Controls.Add(this.legendPositionRightCheckBox);
            this.panelEx5.Controls.Add(this.legendPositionLeftCheckBox);
            this.panelEx5.Controls.Add(this.legendPositionBottomCheckBox);
            this.panelEx5.Controls.Add(this.legendPositionTopCheckBox);
            this.panelEx5.Location = new System.Drawing.Point(6, 54);
            this.panelEx5.Name = "panelEx5";
            this.panelEx5.Size = new System.Drawing.Size(236, 22);
            this.panelEx5.TabIndex = 3;
            this.panelEx5.Click += new System.EventHandler(this.panelEx5_Click);
            // 
            // legendPositionTopCheckBox
            // 
            this.legendPositionTopCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.legendPositionTopCheckBox.Location = new System.Drawing.Point(0, 1);
            this.legendPositionTopCheckBox.Name = "legendPositionTopCheckBox";
            this.legendPositionTopCheckBox.Size = new System.Drawing.Size(56, 20);
            this.legendPositionTopCheckBox.TabIndex = 0;
            this.legendPositionTopCheckBox.Text = "Top";
            this.legendPositionTopCheckBox.CheckedChanged += new System.EventHandler(this.legendPositionTopCheckBox_CheckedChanged);
            // 
            // legendPositionBottomCheckBox
            // 
            this.legendPositionBottomCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.legendPositionBottomCheckBox.Location = new System.Drawing.Point(58, 1);
            this.legendPositionBottomCheckBox.Name = "legendPositionBottomCheckBox";
            this.legendPositionBottomCheckBox.Size = new System.Drawing.Size(60, 20);
            this.legendPositionBottomCheckBox.TabIndex = 1;
            this.legendPositionBottomCheckBox.Text = "Bottom";
            this.legendPositionBottomCheckBox.CheckedChanged += new System.EventHandler(this.legendPositionBottomCheckBox_CheckedChanged);
            // 
            // legendPositionLeftCheckBox
            // 
            this.legendPositionLeftCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.legendPositionLeftCheckBox.Location = new System.Drawing.Point(120, 1);
            this.legendPositionLeftCheckBox.Name = "legendPositionLeftCheckBox";
            this.legendPositionLeftCheckBox.Size = new System.Drawing.Size(54, 20);
            this.legendPositionLeftCheckBox.TabIndex = 2;
            this.legendPositionLeftCheckBox.Text = "Left";
            this.legendPositionLeftCheckBox.CheckedChanged += new System.EventHandler(this.legendPositionLeftCheckBox_CheckedChanged);
            // 
            // legendPositionRightCheckBox
            // 
            this.legendPositionRightCheckBox.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.legendPositionRightCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.legendPositionRightCheckBox.Checked = true;
            this.legendPositionRightCheckBox.Location = new System.Drawing.Point(176, 1);
            this.legendPositionRightCheckBox.Name = "legendPositionRightCheckBox";
            this.legendPositionRightCheckBox.Size = new System.Drawing.Size(58, 20);
            this.legendPositionRightCheckBox.TabIndex = 3;
            this.legendPositionRightCheckBox.Text = "Right";
            this.legendPositionRightCheckBox.CheckedChanged += new System.EventHandler(this.legendPositionRightCheckBox_CheckedChanged);
            // 
            // maintainAspectRatioCheckBox
            // 
            this.maintainAspectRatioCheckBox.Location = new System.Drawing.Point(6, 80);
            this.maintainAspectRatioCheckBox.Name = "maintainAspectRatioCheckBox";
            this.maintainAspectRatioCheckBox.Size = new System.Drawing.Size(236, 20);
            this.maintainAspectRatioCheckBox.TabIndex = 4;
            this.maintainAspectRatioCheckBox.Text = "Keep the chart aspect ratio";
            this.maintainAspectRatioCheckBox.CheckedChanged += new System.EventHandler(this.maintainAspectRatioCheckBox_CheckedChanged);
            // 
            // blankBackgroundCheckbox
            // 
            this.blankBackgroundCheckbox.Location = new System.Drawing.Point(6, 102);
            this.blankBackgroundCheckbox.Name = "blankBackgroundCheckbox";
            this.blankBackgroundCheckbox.Size = new System.Drawing.Size(236, 20);
            this.blankBackgroundCheckbox.TabIndex = 5;
            this.blankBackgroundCheckbox.Text = "Blank background";
            this.blankBackgroundCheckbox.CheckedChanged += new System.EventHandler(this.blankBackgroundCheckbox_CheckedChanged);
            // 
            // labelX42
            // 
            this.labelX42.Location = new System.Drawing.Point(6, 128);
            this.labelX42.Name = "labelX42";
            this.labelX42.Size = new System.Drawing.Size(96, 20);
            this.labelX42.TabIndex = 6;
            this.labelX42.Text = "X title position";
            this.labelX42.Click += new System.EventHandler(this.labelX42_Click);
            // 
            // xAxisLabelPositionComboBox
            // 
            this.xAxisLabelPositionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.xAxisLabelPositionComboBox.FormattingEnabled = true;
            this.xAxisLabelPositionComboBox.ItemHeight = 14;
            this.xAxisLabelPositionComboBox.Items.AddRange(new object[] {
            "Left",
            "Center",
            "Right"});
            this.xAxisLabelPositionComboBox.Location = new System.Drawing.Point(106, 128);
            this.xAxisLabelPositionComboBox.Name = "xAxisLabelPositionComboBox";
            this.xAxisLabelPositionComboBox.Size = new System.Drawing.Size(136, 20);
            this.xAxisLabelPositionComboBox.TabIndex = 7;
            this.xAxisLabelPositionComboBox.SelectedIndexChanged += new System.EventHandler(this.comboBoxEx1_SelectedIndexChanged);
            // 
            // labelX48
            // 
            this.labelX48.Location = new System.Drawing.Point(6, 152);
            this.labelX48.Name = "labelX48";
            this.labelX48.Size = new System.Drawing.Size(96, 20);
            this.labelX48.TabIndex = 8;
            this.labelX48.Text = "Y title position";
            this.labelX48.Click += new System.EventHandler(this.labelX48_Click);
            // 
            // yAxisLabelPositionComboBox
            // 
            this.yAxisLabelPositionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.yAxisLabelPositionComboBox.FormattingEnabled = true;
            this.yAxisLabelPositionComboBox.ItemHeight = 14;
            this.yAxisLabelPositionComboBox.Items.AddRange(new object[] {
            "Top",
            "Center",
            "Bottom"});
            this.yAxisLabelPositionComboBox.Location = new System.Drawing.Point(106, 152);
            this.yAxisLabelPositionComboBox.Name = "yAxisLabelPositionComboBox";
            this.yAxisLabelPositionComboBox.Size = new System.Drawing.Size(136, 20);
            this.yAxisLabelPositionComboBox.TabIndex = 9;
            this.yAxisLabelPositionComboBox.SelectedIndexChanged += new System.EventHandler(this.comboBoxEx2_SelectedIndexChanged);
            // 
            // buttonX5
            // 
            this.buttonX5.Location = new System.Drawing.Point(6, 178);
            this.buttonX5.Name = "buttonX5";
            this.buttonX5.Size = new System.Drawing.Size(96, 22);
            this.buttonX5.TabIndex = 10;
            this.buttonX5.Text = "X title font";
            this.buttonX5.Click += new System.EventHandler(this.buttonX5_Click);
            // 
            // xAxisFont
            // 
            this.xAxisFont.Location = new System.Drawing.Point(106, 178);
            this.xAxisFont.Name = "xAxisFont";
            this.xAxisFont.Size = new System.Drawing.Size(136, 20);
            this.xAxisFont.TabIndex = 11;
            this.xAxisFont.Text = "Aa";
            // 
            // buttonX1
            // 
            this.buttonX1.Location = new System.Drawing.Point(6, 202);
            this.buttonX1.Name = "buttonX1";
            this.buttonX1.Size = new System.Drawing.Size(96, 22);
            this.buttonX1.TabIndex = 12;
            this.buttonX1.Text = "Y title font";
            this.buttonX1.Click += new System.EventHandler(this.buttonX1_Click_1);
            // 
            // yAxisFont
            // 
            this.yAxisFont.Location = new System.Drawing.Point(106, 202);
            this.yAxisFont.Name = "yAxisFont";
            this.yAxisFont.Size = new System.Drawing.Size(136, 20);
            this.yAxisFont.TabIndex = 13;
            this.yAxisFont.Text = "Aa";
            // 
            // buttonX2
            // 
            this.buttonX2.Location = new System.Drawing.Point(6, 226);
            this.buttonX2.Name = "buttonX2";
            this.buttonX2.Size = new System.Drawing.Size(96, 22);
            this.buttonX2.TabIndex = 14;
            this.buttonX2.Text = "X label font";
            this.buttonX2.Click += new System.EventHandler(this.buttonX2_Click);
            // 
            // xAxisLabelFont
            // 
            this.xAxisLabelFont.Location = new System.Drawing.Point(106, 226);
            this.xAxisLabelFont.Name = "xAxisLabelFont";
            this.xAxisLabelFont.Size = new System.Drawing.Size(136, 20);
            this.xAxisLabelFont.TabIndex = 15;
            this.xAxisLabelFont.Text = "Aa";
            // 
            // yAxisLabelFontButton
            // 
            this.yAxisLabelFontButton.Location = new System.Drawing.Point(6, 250);
            this.yAxisLabelFontButton.Name = "yAxisLabelFontButton";
            this.yAxisLabelFontButton.Size = new System.Drawing.Size(96, 22);
            this.yAxisLabelFontButton.TabIndex = 16;
            this.yAxisLabelFontButton.Text = "Y label font";
            this.yAxisLabelFontButton.Click += new System.EventHandler(this.yAxisLabelFontButton_Click);
            // 
            // yAxisLabelFont
            // 
            this.yAxisLabelFont.Location = new System.Drawing.Point(106, 250);
            this.yAxisLabelFont.Name = "yAxisLabelFont";
            this.yAxisLabelFont.Size = new System.Drawing.Size(136, 20);
            this.yAxisLabelFont.TabIndex = 17;
            this.yAxisLabelFont.Text = "Aa";
            // 
            // expandablePanel2
            // 
            this.expandablePanel2.Controls.Add(this.centerZoomOnBlockadeCheckBox);
            this.expandablePanel2.Controls.Add(this.highlightBlockadeCheckBox);
            this.expandablePanel2.Controls.Add(this.displayThresholdCheckBox);
            this.expandablePanel2.Controls.Add(this.displayBaselineCheckBox);
            this.expandablePanel2.Controls.Add(this.displayTraceCheckBox);
            this.expandablePanel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandablePanel2.Location = new System.Drawing.Point(0, 778);
            this.expandablePanel2.Name = "expandablePanel2";
            this.expandablePanel2.Size = new System.Drawing.Size(248, 140);
            this.expandablePanel2.TabIndex = 3;
            this.expandablePanel2.TitleText = "Trace Plots";
            // 
            // displayTraceCheckBox
            // 
            this.displayTraceCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.displayTraceCheckBox.Checked = true;
            this.displayTraceCheckBox.Location = new System.Drawing.Point(6, 30);
            this.displayTraceCheckBox.Name = "displayTraceCheckBox";
            this.displayTraceCheckBox.Size = new System.Drawing.Size(236, 20);
            this.displayTraceCheckBox.TabIndex = 0;
            this.displayTraceCheckBox.Text = "Show the trace";
            this.displayTraceCheckBox.CheckedChanged += new System.EventHandler(this.displayTraceCheckBox_CheckedChanged);
            // 
            // displayBaselineCheckBox
            // 
            this.displayBaselineCheckBox.Location = new System.Drawing.Point(6, 52);
            this.displayBaselineCheckBox.Name = "displayBaselineCheckBox";
            this.displayBaselineCheckBox.Size = new System.Drawing.Size(236, 20);
            this.displayBaselineCheckBox.TabIndex = 1;
            this.displayBaselineCheckBox.Text = "Show the baseline";
            this.displayBaselineCheckBox.CheckedChanged += new System.EventHandler(this.displayBaselineCheckBox_CheckedChanged);
            // 
            // displayThresholdCheckBox
            // 
            this.displayThresholdCheckBox.Location = new System.Drawing.Point(6, 74);
            this.displayThresholdCheckBox.Name = "displayThresholdCheckBox";
            this.displayThresholdCheckBox.Size = new System.Drawing.Size(236, 20);
            this.displayThresholdCheckBox.TabIndex = 2;
            this.displayThresholdCheckBox.Text = "Show the threshold";
            this.displayThresholdCheckBox.CheckedChanged += new System.EventHandler(this.displayThresholdCheckBox_CheckedChanged);
            // 
            // highlightBlockadeCheckBox
            // 
            this.highlightBlockadeCheckBox.Location = new System.Drawing.Point(6, 96);
            this.highlightBlockadeCheckBox.Name = "highlightBlockadeCheckBox";
            this.highlightBlockadeCheckBox.Size = new System.Drawing.Size(236, 20);
            this.highlightBlockadeCheckBox.TabIndex = 3;
            this.highlightBlockadeCheckBox.Text = "Highlight the current blockade";
            this.highlightBlockadeCheckBox.CheckedChanged += new System.EventHandler(this.highlightBlockadeCheckBox_CheckedChanged);
            // 
            // centerZoomOnBlockadeCheckBox
            // 
            this.centerZoomOnBlockadeCheckBox.Location = new System.Drawing.Point(6, 118);
            this.centerZoomOnBlockadeCheckBox.Name = "centerZoomOnBlockadeCheckBox";
            this.centerZoomOnBlockadeCheckBox.Size = new System.Drawing.Size(236, 20);
            this.centerZoomOnBlockadeCheckBox.TabIndex = 4;
            this.centerZoomOnBlockadeCheckBox.Text = "Centre the zoom on the blockade";
            this.centerZoomOnBlockadeCheckBox.CheckedChanged += new System.EventHandler(this.centerZoomOnBlockadeCheckBox_CheckedChanged);
            // 
            // expandablePanel3
            // 
            this.expandablePanel3.Controls.Add(this.exportResolutionInput);
            this.expandablePanel3.Controls.Add(this.labelX63);
            this.expandablePanel3.Controls.Add(this.exportHeightInput);
            this.expandablePanel3.Controls.Add(this.labelX62);
            this.expandablePanel3.Controls.Add(this.exportWidthInput);
            this.expandablePanel3.Controls.Add(this.labelX61);
            this.expandablePanel3.Controls.Add(this.useDisplayDimensionsCheckBox);
            this.expandablePanel3.Controls.Add(this.exportFormatComboBox);
            this.expandablePanel3.Controls.Add(this.labelX60);
            this.expandablePanel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.expandablePanel3.Location = new System.Drawing.Point(0, 918);
            this.expandablePanel3.Name = "expandablePanel3";
            this.expandablePanel3.Size = new System.Drawing.Size(248, 158);
            this.expandablePanel3.TabIndex = 4;
            this.expandablePanel3.TitleText = "Image Export";
            // 
            // labelX60
            // 
            this.labelX60.Location = new System.Drawing.Point(6, 30);
            this.labelX60.Name = "labelX60";
            this.labelX60.Size = new System.Drawing.Size(80, 20);
            this.labelX60.TabIndex = 0;
            this.labelX60.Text = "Format";
            this.labelX60.Click += new System.EventHandler(this.labelX60_Click);
            // 
            // exportFormatComboBox
            // 
            this.exportFormatComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.exportFormatComboBox.FormattingEnabled = true;
            this.exportFormatComboBox.ItemHeight = 14;
            this.exportFormatComboBox.Items.AddRange(new object[] {
            this.bmpItem,
            this.pngItem,
            this.jpgItem,
            this.gifItem,
            this.tiffItem,
            this.emfItem});
            this.exportFormatComboBox.Location = new System.Drawing.Point(90, 30);
            this.exportFormatComboBox.Name = "exportFormatComboBox";
            this.exportFormatComboBox.Size = new System.Drawing.Size(150, 20);
            this.exportFormatComboBox.TabIndex = 1;
            this.exportFormatComboBox.SelectedIndexChanged += new System.EventHandler(this.exportFormatComboBox_SelectedIndexChanged);
            // 
            // bmpItem
            // 
            this.bmpItem.Text = "BMP";
            // 
            // pngItem
            // 
            this.pngItem.Text = "PNG";
            // 
            // jpgItem
            // 
            this.jpgItem.Text = "JPG";
            // 
            // gifItem
            // 
            this.gifItem.Text = "GIF";
            // 
            // tiffItem
            // 
            this.tiffItem.Text = "TIFF";
            // 
            // emfItem
            // 
            this.emfItem.Text = "EMF";
            // 
            // useDisplayDimensionsCheckBox
            // 
            this.useDisplayDimensionsCheckBox.Location = new System.Drawing.Point(6, 56);
            this.useDisplayDimensionsCheckBox.Name = "useDisplayDimensionsCheckBox";
            this.useDisplayDimensionsCheckBox.Size = new System.Drawing.Size(236, 20);
            this.useDisplayDimensionsCheckBox.TabIndex = 2;
            this.useDisplayDimensionsCheckBox.Text = "Use the displayed size";
            this.useDisplayDimensionsCheckBox.CheckedChanged += new System.EventHandler(this.useDisplayDimensionsCheckBox_CheckedChanged);
            // 
            // labelX61
            // 
            this.labelX61.Location = new System.Drawing.Point(6, 80);
            this.labelX61.Name = "labelX61";
            this.labelX61.Size = new System.Drawing.Size(80, 20);
            this.labelX61.TabIndex = 3;
            this.labelX61.Text = "Width";
            this.labelX61.Click += new System.EventHandler(this.labelX61_Click);
            // 
            // exportWidthInput
            // 
            this.exportWidthInput.Location = new System.Drawing.Point(90, 80);
            this.exportWidthInput.MinValue = 1;
            this.exportWidthInput.Name = "exportWidthInput";
            this.exportWidthInput.ShowUpDown = true;
            this.exportWidthInput.Size = new System.Drawing.Size(90, 20);
            this.exportWidthInput.TabIndex = 4;
            this.exportWidthInput.Value = 800;
            this.exportWidthInput.ValueChanged += new System.EventHandler(this.exportWidthInput_ValueChanged);
            // 
            // labelX62
            // 
            this.labelX62.Location = new System.Drawing.Point(6, 104);
            this.labelX62.Name = "labelX62";
            this.labelX62.Size = new System.Drawing.Size(80, 20);
            this.labelX62.TabIndex = 5;
            this.labelX62.Text = "Height";
            this.labelX62.Click += new System.EventHandler(this.labelX62_Click);
            // 
            // exportHeightInput
            // 
            this.exportHeightInput.Location = new System.Drawing.Point(90, 104);
            this.exportHeightInput.MinValue = 1;
            this.exportHeightInput.Name = "exportHeightInput";
            this.exportHeightInput.ShowUpDown = true;
            this.exportHeightInput.Size = new System.Drawing.Size(90, 20);
            this.exportHeightInput.TabIndex = 6;
            this.exportHeightInput.Value = 600;
            this.exportHeightInput.ValueChanged += new System.EventHandler(this.exportHeightInput_ValueChanged);
            // 
            // labelX63
            // 
            this.labelX63.Location = new System.Drawing.Point(6, 128);
            this.labelX63.Name = "labelX63";
            this.labelX63.Size = new System.Drawing.Size(80, 20);
            this.labelX63.TabIndex = 7;
            this.labelX63.Text = "Resolution (dpi)";
            this.labelX63.Click += new System.EventHandler(this.labelX63_Click);
            // 
            // exportResolutionInput
            // 
            this.exportResolutionInput.Location = new System.Drawing.Point(90, 128);
            this.exportResolutionInput.MinValue = 1;
            this.exportResolutionInput.Name = "exportResolutionInput";
            this.exportResolutionInput.ShowUpDown = true;
            this.exportResolutionInput.Size = new System.Drawing.Size(90, 20);
            this.exportResolutionInput.TabIndex = 8;
            this.exportResolutionInput.Value = 300;
            this.exportResolutionInput.ValueChanged += new System.EventHandler(this.exportResolutionInput_ValueChanged);
            // 
            // flyout1
            // 
            this.flyout1.Content = this.panelEx3;
            // 
            // panelEx3
            // 
            this.panelEx3.Controls.Add(this.errorGrid);
            this.panelEx3.Controls.Add(this.warningsFlyoutLabel);
            this.panelEx3.Location = new System.Drawing.Point(0, 0);
            this.panelEx3.Name = "panelEx3";
            this.panelEx3.Size = new System.Drawing.Size(320, 160);
            this.panelEx3.TabIndex = 3;
            // 
            // warningsFlyoutLabel
            // 
            this.warningsFlyoutLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this.warningsFlyoutLabel.Location = new System.Drawing.Point(0, 0);
            this.warningsFlyoutLabel.Name = "warningsFlyoutLabel";
            this.warningsFlyoutLabel.Size = new System.Drawing.Size(320, 20);
            this.warningsFlyoutLabel.TabIndex = 0;
            this.warningsFlyoutLabel.Text = "Warnings";
            // 
            // errorGrid
            // 
            this.errorGrid.AllowUserToDeleteRows = false;
            this.errorGrid.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.errorGrid.ColumnHeadersVisible = false;
            this.errorGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorGrid.Location = new System.Drawing.Point(0, 20);
            this.errorGrid.Name = "errorGrid";
            this.errorGrid.ReadOnly = true;
            this.errorGrid.RowHeadersVisible = false;
            this.errorGrid.Size = new System.Drawing.Size(320, 140);
            this.errorGrid.TabIndex = 1;
            this.errorGrid.Click += new System.EventHandler(this.errorGrid_Click);
            // 
            // buttonItem4
            // 
            this.buttonItem4.Name = "buttonItem4";
            this.buttonItem4.Text = "Size Histogram";
            this.buttonItem4.Click += new System.EventHandler(this.buttonItem4_Click);
            // 
            // showDurationHistogramButton
            // 
            this.showDurationHistogramButton.Name = "showDurationHistogramButton";
            this.showDurationHistogramButton.Text = "Duration Histogram";
            this.showDurationHistogramButton.Click += new System.EventHandler(this.showDurationHistogramButton_Click);
            // 
            // buttonItem3
            // 
            this.buttonItem3.Name = "buttonItem3";
            this.buttonItem3.Text = "FWHM Histogram";
            this.buttonItem3.Click += new System.EventHandler(this.buttonItem3_Click);
            // 
            // buttonItem108
            // 
            this.buttonItem108.Name = "buttonItem108";
            this.buttonItem108.Text = "Stitched Size Histogram";
            this.buttonItem108.Click += new System.EventHandler(this.buttonItem108_Click);
            // 
            // buttonItem5
            // 
            this.buttonItem5.BeginGroup = true;
            this.buttonItem5.Name = "buttonItem5";
            this.buttonItem5.Text = "Duration vs Size";
            this.buttonItem5.Click += new System.EventHandler(this.buttonItem5_Click);
            // 
            // buttonItem6
            // 
            this.buttonItem6.Name = "buttonItem6";
            this.buttonItem6.Text = "FWHM vs Size";
            this.buttonItem6.Click += new System.EventHandler(this.buttonItem6_Click);
            // 
            // buttonItem107
            // 
            this.buttonItem107.Name = "buttonItem107";
            this.buttonItem107.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem4,
            this.showDurationHistogramButton,
            this.buttonItem3,
            this.buttonItem108,
            this.buttonItem5,
            this.buttonItem6});
            this.buttonItem107.Text = "Charts";
            this.buttonItem107.Click += new System.EventHandler(this.buttonItem107_Click);
            this.buttonItem107.PopupOpen += new System.EventHandler<DevComponents.DotNetBar.PopupOpenEventArgs>(this.buttonItem107_PopupOpen);
            // 
            // buttonItem25
            // 
            this.buttonItem25.Name = "buttonItem25";
            this.buttonItem25.Text = "Save Image...";
            this.buttonItem25.Click += new System.EventHandler(this.buttonItem25_Click);
            // 
            // buttonItem33
            // 
            this.buttonItem33.Name = "buttonItem33";
            this.buttonItem33.Text = "Export Image...";
            this.buttonItem33.Click += new System.EventHandler(this.buttonItem33_Click);
            // 
            // buttonItem34
            // 
            this.buttonItem34.BeginGroup = true;
            this.buttonItem34.Name = "buttonItem34";
            this.buttonItem34.Text = "Quick Print";
            this.buttonItem34.Click += new System.EventHandler(this.buttonItem34_Click);
            // 
            // buttonItem35
            // 
            this.buttonItem35.Name = "buttonItem35";
            this.buttonItem35.Text = "Export Data (CSV)...";
            this.buttonItem35.Click += new System.EventHandler(this.buttonItem35_Click);
            // 
            // buttonItem36
            // 
            this.buttonItem36.Name = "buttonItem36";
            this.buttonItem36.Text = "Print Preview...";
            this.buttonItem36.Click += new System.EventHandler(this.buttonItem36_Click);
            // 
            // buttonItem37
            // 
            this.buttonItem37.Name = "buttonItem37";
            this.buttonItem37.Text = "Print...";
            this.buttonItem37.Click += new System.EventHandler(this.buttonItem37_Click);
            // 
            // buttonItem38
            // 
            this.buttonItem38.Name = "buttonItem38";
            this.buttonItem38.Text = "Page Setup...";
            this.buttonItem38.Click += new System.EventHandler(this.buttonItem38_Click);
            // 
            // sizeHistogramMenu
            // 
            this.sizeHistogramMenu.Name = "sizeHistogramMenu";
            this.sizeHistogramMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem25,
            this.buttonItem33,
            this.buttonItem34,
            this.buttonItem35,
            this.buttonItem36,
            this.buttonItem37,
            this.buttonItem38,
            this.sizeHistogramEditorButton});
            this.sizeHistogramMenu.Text = "Size Histogram";
            // 
            // buttonItem39
            // 
            this.buttonItem39.Name = "buttonItem39";
            this.buttonItem39.Text = "Save Image...";
            this.buttonItem39.Click += new System.EventHandler(this.buttonItem39_Click);
            // 
            // buttonItem40
            // 
            this.buttonItem40.Name = "buttonItem40";
            this.buttonItem40.Text = "Export Image...";
            this.buttonItem40.Click += new System.EventHandler(this.buttonItem40_Click);
            // 
            // buttonItem41
            // 
            this.buttonItem41.BeginGroup = true;
            this.buttonItem41.Name = "buttonItem41";
            this.buttonItem41.Text = "Quick Print";
            this.buttonItem41.Click += new System.EventHandler(this.buttonItem41_Click);
            // 
            // buttonItem42
            // 
            this.buttonItem42.Name = "buttonItem42";
            this.buttonItem42.Text = "Export Data (CSV)...";
            this.buttonItem42.Click += new System.EventHandler(this.buttonItem42_Click);
            // 
            // buttonItem43
            // 
            this.buttonItem43.Name = "buttonItem43";
            this.buttonItem43.Text = "Print Preview...";
            this.buttonItem43.Click += new System.EventHandler(this.buttonItem43_Click);
            // 
            // buttonItem44
            // 
            this.buttonItem44.Name = "buttonItem44";
            this.buttonItem44.Text = "Print...";
            this.buttonItem44.Click += new System.EventHandler(this.buttonItem44_Click);
            // 
            // buttonItem45
            // 
            this.buttonItem45.Name = "buttonItem45";
            this.buttonItem45.Text = "Page Setup...";
            this.buttonItem45.Click += new System.EventHandler(this.buttonItem45_Click);
            // 
            // durationHistogramMenu
            // 
            this.durationHistogramMenu.Name = "durationHistogramMenu";
            this.durationHistogramMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem39,
            this.buttonItem40,
            this.buttonItem41,
            this.buttonItem42,
            this.buttonItem43,
            this.buttonItem44,
            this.buttonItem45});
            this.durationHistogramMenu.Text = "Duration Histogram";
            // 
            // buttonItem46
            // 
            this.buttonItem46.Name = "buttonItem46";
            this.buttonItem46.Text = "Save Image...";
            this.buttonItem46.Click += new System.EventHandler(this.buttonItem46_Click);
            // 
            // buttonItem47
            // 
            this.buttonItem47.Name = "buttonItem47";
            this.buttonItem47.Text = "Export Image...";
            this.buttonItem47.Click += new System.EventHandler(this.buttonItem47_Click);
            // 
            // buttonItem48
            // 
            this.buttonItem48.BeginGroup = true;
            this.buttonItem48.Name = "buttonItem48";
            this.buttonItem48.Text = "Quick Print";
            this.buttonItem48.Click += new System.EventHandler(this.buttonItem48_Click);
            // 
            // buttonItem49
            // 
            this.buttonItem49.Name = "buttonItem49";
            this.buttonItem49.Text = "Export Data (CSV)...";
            this.buttonItem49.Click += new System.EventHandler(this.buttonItem49_Click);
            // 
            // buttonItem50
            // 
            this.buttonItem50.Name = "buttonItem50";
            this.buttonItem50.Text = "Print Preview...";
            this.buttonItem50.Click += new System.EventHandler(this.buttonItem50_Click);
            // 
            // buttonItem51
            // 
            this.buttonItem51.Name = "buttonItem51";
            this.buttonItem51.Text = "Print...";
            this.buttonItem51.Click += new System.EventHandler(this.buttonItem51_Click);
            // 
            // buttonItem52
            // 
            this.buttonItem52.Name = "buttonItem52";
            this.buttonItem52.Text = "Page Setup...";
            this.buttonItem52.Click += new System.EventHandler(this.buttonItem52_Click);
            // 
            // fwhmhistContextMenu
            // 
            this.fwhmhistContextMenu.Name = "fwhmhistContextMenu";
            this.fwhmhistContextMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem46,
            this.buttonItem47,
            this.buttonItem48,
            this.buttonItem49,
            this.buttonItem50,
            this.buttonItem51,
            this.buttonItem52});
            this.fwhmhistContextMenu.Text = "FWHM Histogram";
            this.fwhmhistContextMenu.Click += new System.EventHandler(this.fwhmhistContextMenu_Click);
            // 
            // buttonItem19
            // 
            this.buttonItem19.Name = "buttonItem19";
            this.buttonItem19.Text = "Save Image...";
            this.buttonItem19.Click += new System.EventHandler(this.buttonItem19_Click);
            // 
            // buttonItem20
            // 
            this.buttonItem20.Name = "buttonItem20";
            this.buttonItem20.Text = "Export Image...";
            this.buttonItem20.Click += new System.EventHandler(this.buttonItem20_Click);
            // 
            // buttonItem18
            // 
            this.buttonItem18.BeginGroup = true;
            this.buttonItem18.Name = "buttonItem18";
            this.buttonItem18.Text = "Quick Print";
            this.buttonItem18.Click += new System.EventHandler(this.buttonItem18_Click);
            // 
            // buttonItem21
            // 
            this.buttonItem21.Name = "buttonItem21";
            this.buttonItem21.Text = "Export Data (CSV)...";
            this.buttonItem21.Click += new System.EventHandler(this.buttonItem21_Click);
            // 
            // buttonItem23
            // 
            this.buttonItem23.Name = "buttonItem23";
            this.buttonItem23.Text = "Print Preview...";
            this.buttonItem23.Click += new System.EventHandler(this.buttonItem23_Click);
            // 
            // buttonItem24
            // 
            this.buttonItem24.Name = "buttonItem24";
            this.buttonItem24.Text = "Print...";
            this.buttonItem24.Click += new System.EventHandler(this.buttonItem24_Click);
            // 
            // buttonItem22
            // 
            this.buttonItem22.Name = "buttonItem22";
            this.buttonItem22.Text = "Page Setup...";
            this.buttonItem22.Click += new System.EventHandler(this.buttonItem22_Click);
            // 
            // durationVsSizeMenu
            // 
            this.durationVsSizeMenu.Name = "durationVsSizeMenu";
            this.durationVsSizeMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem19,
            this.buttonItem20,
            this.buttonItem18,
            this.buttonItem21,
            this.buttonItem23,
            this.buttonItem24,
            this.buttonItem22});
            this.durationVsSizeMenu.Text = "Duration vs Size";
            // 
            // buttonItem26
            // 
            this.buttonItem26.Name = "buttonItem26";
            this.buttonItem26.Text = "Save Image...";
            this.buttonItem26.Click += new System.EventHandler(this.buttonItem26_Click);
            // 
            // buttonItem27
            // 
            this.buttonItem27.Name = "buttonItem27";
            this.buttonItem27.Text = "Export Image...";
            this.buttonItem27.Click += new System.EventHandler(this.buttonItem27_Click);
            // 
            // buttonItem28
            // 
            this.buttonItem28.BeginGroup = true;
            this.buttonItem28.Name = "buttonItem28";
            this.buttonItem28.Text = "Quick Print";
            this.buttonItem28.Click += new System.EventHandler(this.buttonItem28_Click);
            // 
            // buttonItem29
            // 
            this.buttonItem29.Name = "buttonItem29";
            this.buttonItem29.Text = "Export Data (CSV)...";
            this.buttonItem29.Click += new System.EventHandler(this.buttonItem29_Click);
            // 
            // buttonItem30
            // 
            this.buttonItem30.Name = "buttonItem30";
            this.buttonItem30.Text = "Print Preview...";
            this.buttonItem30.Click += new System.EventHandler(this.buttonItem30_Click);
            // 
            // buttonItem31
            // 
            this.buttonItem31.Name = "buttonItem31";
            this.buttonItem31.Text = "Print...";
            this.buttonItem31.Click += new System.EventHandler(this.buttonItem31_Click);
            // 
            // buttonItem32
            // 
            this.buttonItem32.Name = "buttonItem32";
            this.buttonItem32.Text = "Page Setup...";
            this.buttonItem32.Click += new System.EventHandler(this.buttonItem32_Click);
            // 
            // fwhmVsSizeMenu
            // 
            this.fwhmVsSizeMenu.Name = "fwhmVsSizeMenu";
            this.fwhmVsSizeMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem26,
            this.buttonItem27,
            this.buttonItem28,
            this.buttonItem29,
            this.buttonItem30,
            this.buttonItem31,
            this.buttonItem32});
            this.fwhmVsSizeMenu.Text = "FWHM vs Size";
            // 
            // buttonItem61
            // 
            this.buttonItem61.Name = "buttonItem61";
            this.buttonItem61.Text = "Save Image...";
            this.buttonItem61.Click += new System.EventHandler(this.buttonItem61_Click);
            // 
            // buttonItem62
            // 
            this.buttonItem62.Name = "buttonItem62";
            this.buttonItem62.Text = "Export Image...";
            this.buttonItem62.Click += new System.EventHandler(this.buttonItem62_Click);
            // 
            // buttonItem63
            // 
            this.buttonItem63.BeginGroup = true;
            this.buttonItem63.Name = "buttonItem63";
            this.buttonItem63.Text = "Quick Print";
            this.buttonItem63.Click += new System.EventHandler(this.buttonItem63_Click);
            // 
            // buttonItem64
            // 
            this.buttonItem64.Name = "buttonItem64";
            this.buttonItem64.Text = "Export Data (CSV)...";
            this.buttonItem64.Click += new System.EventHandler(this.buttonItem64_Click);
            // 
            // buttonItem65
            // 
            this.buttonItem65.Name = "buttonItem65";
            this.buttonItem65.Text = "Print Preview...";
            this.buttonItem65.Click += new System.EventHandler(this.buttonItem65_Click);
            // 
            // buttonItem66
            // 
            this.buttonItem66.Name = "buttonItem66";
            this.buttonItem66.Text = "Print...";
            this.buttonItem66.Click += new System.EventHandler(this.buttonItem66_Click);
            // 
            // buttonItem67
            // 
            this.buttonItem67.Name = "buttonItem67";
            this.buttonItem67.Text = "Page Setup...";
            this.buttonItem67.Click += new System.EventHandler(this.buttonItem67_Click);
            // 
            // durationVFwhmMenu
            // 
            this.durationVFwhmMenu.Name = "durationVFwhmMenu";
            this.durationVFwhmMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem61,
            this.buttonItem62,
            this.buttonItem63,
            this.buttonItem64,
            this.buttonItem65,
            this.buttonItem66,
            this.buttonItem67});
            this.durationVFwhmMenu.Text = "FWHM vs Duration";
            // 
            // buttonItem60
            // 
            this.buttonItem60.Name = "buttonItem60";
            this.buttonItem60.Text = "Save Image...";
            this.buttonItem60.Click += new System.EventHandler(this.buttonItem60_Click);
            // 
            // buttonItem68
            // 
            this.buttonItem68.Name = "buttonItem68";
            this.buttonItem68.Text = "Export Image...";
            this.buttonItem68.Click += new System.EventHandler(this.buttonItem68_Click);
            // 
            // buttonItem69
            // 
            this.buttonItem69.BeginGroup = true;
            this.buttonItem69.Name = "buttonItem69";
            this.buttonItem69.Text = "Quick Print";
            this.buttonItem69.Click += new System.EventHandler(this.buttonItem69_Click);
            // 
            // buttonItem70
            // 
            this.buttonItem70.Name = "buttonItem70";
            this.buttonItem70.Text = "Export Data (CSV)...";
            this.buttonItem70.Click += new System.EventHandler(this.buttonItem70_Click);
            // 
            // buttonItem71
            // 
            this.buttonItem71.Name = "buttonItem71";
            this.buttonItem71.Text = "Print Preview...";
            this.buttonItem71.Click += new System.EventHandler(this.ButtonItem71Click);
            // 
            // buttonItem72
            // 
            this.buttonItem72.Name = "buttonItem72";
            this.buttonItem72.Text = "Print...";
            this.buttonItem72.Click += new System.EventHandler(this.buttonItem72_Click);
            // 
            // buttonItem73
            // 
            this.buttonItem73.Name = "buttonItem73";
            this.buttonItem73.Text = "Page Setup...";
            this.buttonItem73.Click += new System.EventHandler(this.buttonItem73_Click);
            // 
            // particleRateMenu
            // 
            this.particleRateMenu.Name = "particleRateMenu";
            this.particleRateMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem60,
            this.buttonItem68,
            this.buttonItem69,
            this.buttonItem70,
            this.buttonItem71,
            this.buttonItem72,
            this.buttonItem73});
            this.particleRateMenu.Text = "Particle Rate";
            // 
            // buttonItem74
            // 
            this.buttonItem74.Name = "buttonItem74";
            this.buttonItem74.Text = "Save Image...";
            this.buttonItem74.Click += new System.EventHandler(this.buttonItem74_Click);
            // 
            // buttonItem75
            // 
            this.buttonItem75.Name = "buttonItem75";
            this.buttonItem75.Text = "Export Image...";
            this.buttonItem75.Click += new System.EventHandler(this.buttonItem75_Click);
            // 
            // buttonItem76
            // 
            this.buttonItem76.BeginGroup = true;
            this.buttonItem76.Name = "buttonItem76";
            this.buttonItem76.Text = "Quick Print";
            this.buttonItem76.Click += new System.EventHandler(this.buttonItem76_Click);
            // 
            // buttonItem77
            // 
            this.buttonItem77.Name = "buttonItem77";
            this.buttonItem77.Text = "Export Data (CSV)...";
            this.buttonItem77.Click += new System.EventHandler(this.buttonItem77_Click);
            // 
            // buttonItem78
            // 
            this.buttonItem78.Name = "buttonItem78";
            this.buttonItem78.Text = "Print Preview...";
            this.buttonItem78.Click += new System.EventHandler(this.buttonItem78_Click);
            // 
            // buttonItem79
            // 
            this.buttonItem79.Name = "buttonItem79";
            this.buttonItem79.Text = "Print...";
            this.buttonItem79.Click += new System.EventHandler(this.buttonItem79_Click);
            // 
            // buttonItem80
            // 
            this.buttonItem80.Name = "buttonItem80";
            this.buttonItem80.Text = "Page Setup...";
            this.buttonItem80.Click += new System.EventHandler(this.buttonItem80_Click);
            // 
            // meanSizeRateMenu
            // 
            this.meanSizeRateMenu.Name = "meanSizeRateMenu";
            this.meanSizeRateMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem74,
            this.buttonItem75,
            this.buttonItem76,
            this.buttonItem77,
            this.buttonItem78,
            this.buttonItem79,
            this.buttonItem80});
            this.meanSizeRateMenu.Text = "Mean Size Rate";
            // 
            // buttonItem81
            // 
            this.buttonItem81.Name = "buttonItem81";
            this.buttonItem81.Text = "Save Image...";
            this.buttonItem81.Click += new System.EventHandler(this.buttonItem81_Click);
            // 
            // buttonItem82
            // 
            this.buttonItem82.Name = "buttonItem82";
            this.buttonItem82.Text = "Export Image...";
            this.buttonItem82.Click += new System.EventHandler(this.buttonItem82_Click);
            // 
            // buttonItem83
            // 
            this.buttonItem83.BeginGroup = true;
            this.buttonItem83.Name = "buttonItem83";
            this.buttonItem83.Text = "Quick Print";
            this.buttonItem83.Click += new System.EventHandler(this.buttonItem83_Click);
            // 
            // buttonItem84
            // 
            this.buttonItem84.Name = "buttonItem84";
            this.buttonItem84.Text = "Export Data (CSV)...";
            this.buttonItem84.Click += new System.EventHandler(this.buttonItem84_Click);
            // 
            // buttonItem85
            // 
            this.buttonItem85.Name = "buttonItem85";
            this.buttonItem85.Text = "Print Preview...";
            this.buttonItem85.Click += new System.EventHandler(this.ButtonItem85Click);
            // 
            // buttonItem86
            // 
            this.buttonItem86.Name = "buttonItem86";
            this.buttonItem86.Text = "Print...";
            this.buttonItem86.Click += new System.EventHandler(this.buttonItem86_Click);
            // 
            // buttonItem87
            // 
            this.buttonItem87.Name = "buttonItem87";
            this.buttonItem87.Text = "Page Setup...";
            this.buttonItem87.Click += new System.EventHandler(this.buttonItem87_Click);
            // 
            // meanDurationRateMenu
            // 
            this.meanDurationRateMenu.Name = "meanDurationRateMenu";
            this.meanDurationRateMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem81,
            this.buttonItem82,
            this.buttonItem83,
            this.buttonItem84,
            this.buttonItem85,
            this.buttonItem86,
            this.buttonItem87});
            this.meanDurationRateMenu.Text = "Mean Duration Rate";
            // 
            // buttonItem53
            // 
            this.buttonItem53.Name = "buttonItem53";
            this.buttonItem53.Text = "Save Image...";
            this.buttonItem53.Click += new System.EventHandler(this.buttonItem53_Click);
            // 
            // buttonItem54
            // 
            this.buttonItem54.Name = "buttonItem54";
            this.buttonItem54.Text = "Export Image...";
            this.buttonItem54.Click += new System.EventHandler(this.buttonItem54_Click);
            // 
            // buttonItem55
            // 
            this.buttonItem55.BeginGroup = true;
            this.buttonItem55.Name = "buttonItem55";
            this.buttonItem55.Text = "Quick Print";
            this.buttonItem55.Click += new System.EventHandler(this.buttonItem55_Click);
            // 
            // buttonItem56
            // 
            this.buttonItem56.Name = "buttonItem56";
            this.buttonItem56.Text = "Print Preview...";
            this.buttonItem56.Click += new System.EventHandler(this.buttonItem56_Click);
            // 
            // buttonItem57
            // 
            this.buttonItem57.Name = "buttonItem57";
            this.buttonItem57.Text = "Print...";
            this.buttonItem57.Click += new System.EventHandler(this.buttonItem57_Click);
            // 
            // buttonItem58
            // 
            this.buttonItem58.Name = "buttonItem58";
            this.buttonItem58.Text = "Page Setup...";
            this.buttonItem58.Click += new System.EventHandler(this.buttonItem58_Click);
            // 
            // blockadePlotMenu
            // 
            this.blockadePlotMenu.Name = "blockadePlotMenu";
            this.blockadePlotMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem53,
            this.buttonItem54,
            this.buttonItem55,
            this.buttonItem56,
            this.buttonItem57,
            this.buttonItem58});
            this.blockadePlotMenu.Text = "Blockade Plot";
            // 
            // buttonItem118
            // 
            this.buttonItem118.Name = "buttonItem118";
            this.buttonItem118.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.sizeHistogramMenu,
            this.durationHistogramMenu,
            this.fwhmhistContextMenu,
            this.durationVsSizeMenu,
            this.fwhmVsSizeMenu,
            this.durationVFwhmMenu,
            this.particleRateMenu,
            this.meanSizeRateMenu,
            this.meanDurationRateMenu,
            this.blockadePlotMenu});
            this.buttonItem118.Text = "Export";
            this.buttonItem118.Click += new System.EventHandler(this.buttonItem118_Click);
            // 
            // sizeHistogramEditorButton
            // 
            this.sizeHistogramEditorButton.BeginGroup = true;
            this.sizeHistogramEditorButton.Name = "sizeHistogramEditorButton";
            this.sizeHistogramEditorButton.Text = "Chart Editor...";
            this.sizeHistogramEditorButton.Click += new System.EventHandler(this.buttonItem97_Click);
            // 
            // buttonItem109
            // 
            this.buttonItem109.Name = "buttonItem109";
            this.buttonItem109.Text = "Save Image...";
            this.buttonItem109.Click += new System.EventHandler(this.buttonItem109_Click);
            // 
            // buttonItem110
            // 
            this.buttonItem110.Name = "buttonItem110";
            this.buttonItem110.Text = "Copy";
            this.buttonItem110.Click += new System.EventHandler(this.buttonItem110_Click);
            // 
            // exportChartDataButton
            // 
            this.exportChartDataButton.Name = "exportChartDataButton";
            this.exportChartDataButton.Text = "Export Data (CSV)...";
            this.exportChartDataButton.Click += new System.EventHandler(this.exportClick);
            // 
            // buttonItem111
            // 
            this.buttonItem111.BeginGroup = true;
            this.buttonItem111.Name = "buttonItem111";
            this.buttonItem111.Text = "Print";
            this.buttonItem111.Click += new System.EventHandler(this.buttonItem111_Click);
            // 
            // buttonItem112
            // 
            this.buttonItem112.Name = "buttonItem112";
            this.buttonItem112.Text = "Print Preview...";
            this.buttonItem112.Click += new System.EventHandler(this.buttonItem112_Click);
            // 
            // buttonItem113
            // 
            this.buttonItem113.Name = "buttonItem113";
            this.buttonItem113.Text = "Print Setup...";
            this.buttonItem113.Click += new System.EventHandler(this.buttonItem113_Click);
            // 
            // buttonItem114
            // 
            this.buttonItem114.Name = "buttonItem114";
            this.buttonItem114.Text = "Page Setup...";
            this.buttonItem114.Click += new System.EventHandler(this.buttonItem114_Click);
            // 
            // genericChartContextMenu
            // 
            this.genericChartContextMenu.Name = "genericChartContextMenu";
            this.genericChartContextMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem109,
            this.buttonItem110,
            this.exportChartDataButton,
            this.buttonItem111,
            this.buttonItem112,
            this.buttonItem113,
            this.buttonItem114});
            this.genericChartContextMenu.Text = "Chart";
            // 
            // createNewGroupButton
            // 
            this.createNewGroupButton.Name = "createNewGroupButton";
            this.createNewGroupButton.Text = "New Group...";
            this.createNewGroupButton.Click += new System.EventHandler(this.CreateNewGroupButtonClick);
            // 
            // buttonItem92
            // 
            this.buttonItem92.Name = "buttonItem92";
            this.buttonItem92.Text = "Close All Groups";
            this.buttonItem92.Click += new System.EventHandler(this.buttonItem92_Click);
            // 
            // buttonItem59
            // 
            this.buttonItem59.BeginGroup = true;
            this.buttonItem59.Name = "buttonItem59";
            this.buttonItem59.Text = "Close All Data";
            this.buttonItem59.Click += new System.EventHandler(this.buttonItem59_Click);
            // 
            // buttonItem90
            // 
            this.buttonItem90.Name = "buttonItem90";
            this.buttonItem90.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.createNewGroupButton,
            this.buttonItem92,
            this.buttonItem59});
            this.buttonItem90.Text = "Data";
            this.buttonItem90.Click += new System.EventHandler(this.buttonItem90_Click);
            // 
            // buttonItem95
            // 
            this.buttonItem95.Name = "buttonItem95";
            this.buttonItem95.Text = "Process Pending Files";
            this.buttonItem95.Click += new System.EventHandler(this.buttonItem95_Click);
            // 
            // buttonItem116
            // 
            this.buttonItem116.BeginGroup = true;
            this.buttonItem116.Name = "buttonItem116";
            this.buttonItem116.Text = "Remove";
            this.buttonItem116.Click += new System.EventHandler(this.buttonItem116_Click);
            // 
            // buttonItem2
            // 
            this.buttonItem2.Name = "buttonItem2";
            this.buttonItem2.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem95,
            this.buttonItem116});
            this.buttonItem2.Text = "Pending File";
            // 
            // processPendingFilesButton
            // 
            this.processPendingFilesButton.Name = "processPendingFilesButton";
            this.processPendingFilesButton.Text = "Process All";
            this.processPendingFilesButton.Click += new System.EventHandler(this.ButtonItem13Click);
            // 
            // removePendingFileButton
            // 
            this.removePendingFileButton.BeginGroup = true;
            this.removePendingFileButton.Name = "removePendingFileButton";
            this.removePendingFileButton.Text = "Remove Selected File";
            this.removePendingFileButton.Click += new System.EventHandler(this.buttonItem7_Click);
            // 
            // buttonItem94
            // 
            this.buttonItem94.Name = "buttonItem94";
            this.buttonItem94.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.processPendingFilesButton,
            this.removePendingFileButton});
            this.buttonItem94.Text = "Pending Files";
            // 
            // saveGroupButton
            // 
            this.saveGroupButton.Name = "saveGroupButton";
            this.saveGroupButton.Text = "Save";
            this.saveGroupButton.Click += new System.EventHandler(this.SaveGroupButtonClick);
            // 
            // reprocessGroupButton
            // 
            this.reprocessGroupButton.Name = "reprocessGroupButton";
            this.reprocessGroupButton.Text = "Reprocess";
            this.reprocessGroupButton.Click += new System.EventHandler(this.ReprocessGroupButtonClick);
            // 
            // renameGroupButton
            // 
            this.renameGroupButton.Name = "renameGroupButton";
            this.renameGroupButton.Text = "Rename...";
            this.renameGroupButton.Click += new System.EventHandler(this.RenameGroupButtonClick);
            // 
            // grouReportButton
            // 
            this.grouReportButton.Name = "grouReportButton";
            this.grouReportButton.Text = "Group Report";
            this.grouReportButton.Click += new System.EventHandler(this.groupReportButtonClick);
            // 
            // signaturesButton
            // 
            this.signaturesButton.BeginGroup = true;
            this.signaturesButton.Name = "signaturesButton";
            this.signaturesButton.Text = "Sign...";
            this.signaturesButton.Click += new System.EventHandler(this.SignaturesButtonClick);
            // 
            // verifySignaturesButton
            // 
            this.verifySignaturesButton.Name = "verifySignaturesButton";
            this.verifySignaturesButton.Text = "Verify Signatures...";
            this.verifySignaturesButton.Click += new System.EventHandler(this.buttonItem59_Click_1);
            // 
            // buttonItem91
            // 
            this.buttonItem91.Name = "buttonItem91";
            this.buttonItem91.Text = "Seal...";
            this.buttonItem91.Click += new System.EventHandler(this.buttonItem91_Click);
            // 
            // deleteSignaturesButton
            // 
            this.deleteSignaturesButton.Name = "deleteSignaturesButton";
            this.deleteSignaturesButton.Text = "Delete Signatures...";
            this.deleteSignaturesButton.Click += new System.EventHandler(this.DeleteSignaturesButtonClick);
            // 
            // securityButton
            // 
            this.securityButton.Name = "securityButton";
            this.securityButton.Text = "Security Report";
            this.securityButton.Click += new System.EventHandler(this.buttonItem97_Click_1);
            // 
            // exportGroupButton
            // 
            this.exportGroupButton.BeginGroup = true;
            this.exportGroupButton.Name = "exportGroupButton";
            this.exportGroupButton.Text = "Export...";
            this.exportGroupButton.Click += new System.EventHandler(this.ExportButtonClick);
            // 
            // archiveGroupButton
            // 
            this.archiveGroupButton.Name = "archiveGroupButton";
            this.archiveGroupButton.Text = "Archive";
            this.archiveGroupButton.Click += new System.EventHandler(this.ArchiveGroupButtonClick);
            // 
            // copyCompressGroupButton
            // 
            this.copyCompressGroupButton.Name = "copyCompressGroupButton";
            this.copyCompressGroupButton.Text = "Compressed Copy...";
            this.copyCompressGroupButton.Click += new System.EventHandler(this.copyCompressGroupButton_Click);
            // 
            // compressGroupButton
            // 
            this.compressGroupButton.Name = "compressGroupButton";
            this.compressGroupButton.Text = "Delete Raw Data...";
            this.compressGroupButton.Click += new System.EventHandler(this.compressGroupButton_Click);
            // 
            // upgradeDataFormatButton
            // 
            this.upgradeDataFormatButton.Name = "upgradeDataFormatButton";
            this.upgradeDataFormatButton.Text = "Upgrade Data Format";
            this.upgradeDataFormatButton.Click += new System.EventHandler(this.upgradeDataFormatButton_Click);
            // 
            // buttonItem15
            // 
            this.buttonItem15.Name = "buttonItem15";
            this.buttonItem15.Text = "Keep Events at Bias 0.86";
            this.buttonItem15.Click += new System.EventHandler(this.buttonItem15_Click);
            // 
            // closeGroupButton
            // 
            this.closeGroupButton.BeginGroup = true;
            this.closeGroupButton.Name = "closeGroupButton";
            this.closeGroupButton.Text = "Close Group";
            this.closeGroupButton.Click += new System.EventHandler(this.CloseGroupsButtonClick);
            // 
            // deleteGroupButton
            // 
            this.deleteGroupButton.Name = "deleteGroupButton";
            this.deleteGroupButton.Text = "Delete Group";
            this.deleteGroupButton.Click += new System.EventHandler(this.DeleteGroupButtonClick);
            // 
            // groupMenuButton
            // 
            this.groupMenuButton.Name = "groupMenuButton";
            this.groupMenuButton.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.saveGroupButton,
            this.reprocessGroupButton,
            this.renameGroupButton,
            this.grouReportButton,
            this.signaturesButton,
            this.verifySignaturesButton,
            this.buttonItem91,
            this.deleteSignaturesButton,
            this.securityButton,
            this.exportGroupButton,
            this.archiveGroupButton,
            this.copyCompressGroupButton,
            this.compressGroupButton,
            this.upgradeDataFormatButton,
            this.buttonItem15,
            this.closeGroupButton,
            this.deleteGroupButton});
            this.groupMenuButton.Text = "Group";
            this.groupMenuButton.Click += new System.EventHandler(this.groupMenuButton_Click);
            this.groupMenuButton.PopupOpen += new System.EventHandler<DevComponents.DotNetBar.PopupOpenEventArgs>(this.GroupMenuButtonPopupOpen);
            // 
            // selectAllSamplesButton
            // 
            this.selectAllSamplesButton.Name = "selectAllSamplesButton";
            this.selectAllSamplesButton.Text = "Select All";
            this.selectAllSamplesButton.Click += new System.EventHandler(this.selectAllSamplesButton_Click);
            // 
            // selectNoSamplesButton
            // 
            this.selectNoSamplesButton.Name = "selectNoSamplesButton";
            this.selectNoSamplesButton.Text = "Select None";
            this.selectNoSamplesButton.Click += new System.EventHandler(this.selectNoSamplesButton_Click);
            // 
            // calibrateGroupButton
            // 
            this.calibrateGroupButton.BeginGroup = true;
            this.calibrateGroupButton.Name = "calibrateGroupButton";
            this.calibrateGroupButton.Text = "Calibrate";
            this.calibrateGroupButton.Click += new System.EventHandler(this.calibrateGroupButton_Click);
            // 
            // processGroupButton
            // 
            this.processGroupButton.Name = "processGroupButton";
            this.processGroupButton.Text = "Process Group";
            this.processGroupButton.Click += new System.EventHandler(this.buttonItem7_Click_1);
            // 
            // deleteSelectedRecordingsButton
            // 
            this.deleteSelectedRecordingsButton.BeginGroup = true;
            this.deleteSelectedRecordingsButton.Name = "deleteSelectedRecordingsButton";
            this.deleteSelectedRecordingsButton.Text = "Delete Selected Recordings...";
            this.deleteSelectedRecordingsButton.Click += new System.EventHandler(this.deleteSelectedRecordingsButton_Click);
            // 
            // sampleFilesMenu
            // 
            this.sampleFilesMenu.Name = "sampleFilesMenu";
            this.sampleFilesMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.selectAllSamplesButton,
            this.selectNoSamplesButton,
            this.calibrateGroupButton,
            this.processGroupButton,
            this.deleteSelectedRecordingsButton});
            this.sampleFilesMenu.Text = "Sample Files";
            // 
            // selectAllCalibrationButton
            // 
            this.selectAllCalibrationButton.Name = "selectAllCalibrationButton";
            this.selectAllCalibrationButton.Text = "Select All";
            this.selectAllCalibrationButton.Click += new System.EventHandler(this.selectAllCalibrationButton_Click);
            // 
            // selectNoCalibrationFilesButton
            // 
            this.selectNoCalibrationFilesButton.Name = "selectNoCalibrationFilesButton";
            this.selectNoCalibrationFilesButton.Text = "Select None";
            this.selectNoCalibrationFilesButton.Click += new System.EventHandler(this.selectNoCalibrationFilesButton_Click);
            // 
            // calibrateMeanButton
            // 
            this.calibrateMeanButton.BeginGroup = true;
            this.calibrateMeanButton.Name = "calibrateMeanButton";
            this.calibrateMeanButton.Text = "Calibrate (Mean)";
            this.calibrateMeanButton.Click += new System.EventHandler(this.calibrateMeanButton_Click);
            // 
            // calibrateMedianButton
            // 
            this.calibrateMedianButton.Name = "calibrateMedianButton";
            this.calibrateMedianButton.Text = "Calibrate (Median)";
            this.calibrateMedianButton.Click += new System.EventHandler(this.calibrateMedianButton_Click);
            // 
            // buttonItem98
            // 
            this.buttonItem98.Name = "buttonItem98";
            this.buttonItem98.Text = "Calibrate (Factor)";
            this.buttonItem98.Click += new System.EventHandler(this.buttonItem98_Click);
            // 
            // calibrateGroupForChargeButton
            // 
            this.calibrateGroupForChargeButton.Name = "calibrateGroupForChargeButton";
            this.calibrateGroupForChargeButton.Text = "Charge Calibration";
            this.calibrateGroupForChargeButton.Click += new System.EventHandler(this.calibrateGroupForChargeButton_Click);
            // 
            // calibrationGroupEditButton
            // 
            this.calibrationGroupEditButton.BeginGroup = true;
            this.calibrationGroupEditButton.Name = "calibrationGroupEditButton";
            this.calibrationGroupEditButton.Text = "Edit Calibration Group...";
            this.calibrationGroupEditButton.Click += new System.EventHandler(this.calibrationGroupEditButton_Click);
            // 
            // calibrationFilesMenu
            // 
            this.calibrationFilesMenu.Name = "calibrationFilesMenu";
            this.calibrationFilesMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.selectAllCalibrationButton,
            this.selectNoCalibrationFilesButton,
            this.calibrateMeanButton,
            this.calibrateMedianButton,
            this.buttonItem98,
            this.calibrateGroupForChargeButton,
            this.calibrationGroupEditButton});
            this.calibrationFilesMenu.Text = "Calibration Files";
            // 
            // buttonItem101
            // 
            this.buttonItem101.Name = "buttonItem101";
            this.buttonItem101.Text = "Close Data Set";
            this.buttonItem101.Click += new System.EventHandler(this.buttonItem101_Click);
            // 
            // buttonItem103
            // 
            this.buttonItem103.Name = "buttonItem103";
            this.buttonItem103.Text = "Move Up";
            this.buttonItem103.Click += new System.EventHandler(this.ButtonItem103Click);
            // 
            // buttonItem104
            // 
            this.buttonItem104.Name = "buttonItem104";
            this.buttonItem104.Text = "Move Down";
            this.buttonItem104.Click += new System.EventHandler(this.ButtonItem104Click);
            // 
            // buttonItem13
            // 
            this.buttonItem13.BeginGroup = true;
            this.buttonItem13.Name = "buttonItem13";
            this.buttonItem13.Text = "Reprocess";
            this.buttonItem13.Click += new System.EventHandler(this.buttonItem13_Click_1);
            // 
            // exportRawDataButton
            // 
            this.exportRawDataButton.Name = "exportRawDataButton";
            this.exportRawDataButton.Text = "Export Raw Data...";
            this.exportRawDataButton.Click += new System.EventHandler(this.exportRawDataButton_Click);
            // 
            // buttonItem96
            // 
            this.buttonItem96.BeginGroup = true;
            this.buttonItem96.Name = "buttonItem96";
            this.buttonItem96.Text = "Concentration Fraction...";
            this.buttonItem96.Click += new System.EventHandler(this.buttonItem96_Click);
            // 
            // buttonItem97
            // 
            this.buttonItem97.Name = "buttonItem97";
            this.buttonItem97.Text = "Calibration Fraction...";
            this.buttonItem97.Visible = false;
            this.buttonItem97.Click += new System.EventHandler(this.buttonItem97_Click_2);
            // 
            // buttonItem100
            // 
            this.buttonItem100.Name = "buttonItem100";
            this.buttonItem100.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem101,
            this.buttonItem103,
            this.buttonItem104,
            this.buttonItem13,
            this.exportRawDataButton,
            this.buttonItem96,
            this.buttonItem97});
            this.buttonItem100.Text = "Data Set";
            this.buttonItem100.Click += new System.EventHandler(this.buttonItem100_Click);
            this.buttonItem100.PopupOpen += new System.EventHandler<DevComponents.DotNetBar.PopupOpenEventArgs>(this.buttonItem100_PopupOpen);
            // 
            // buttonItem14
            // 
            this.buttonItem14.BeginGroup = true;
            this.buttonItem14.Name = "buttonItem14";
            this.buttonItem14.Text = "Copy Statistics";
            this.buttonItem14.Click += new System.EventHandler(this.buttonItem14_Click);
            // 
            // buttonItem93
            // 
            this.buttonItem93.Name = "buttonItem93";
            this.buttonItem93.Text = "Copy Statistics Header";
            this.buttonItem93.Click += new System.EventHandler(this.buttonItem93_Click);
            // 
            // buttonItem89
            // 
            this.buttonItem89.Name = "buttonItem89";
            this.buttonItem89.Text = "Save Run Statistics...";
            this.buttonItem89.Click += new System.EventHandler(this.buttonItem89_Click);
            // 
            // buttonItem106
            // 
            this.buttonItem106.BeginGroup = true;
            this.buttonItem106.Name = "buttonItem106";
            this.buttonItem106.Text = "Export Blockade Data...";
            this.buttonItem106.Click += new System.EventHandler(this.ButtonItem106Click);
            // 
            // buttonItem16
            // 
            this.buttonItem16.Name = "buttonItem16";
            this.buttonItem16.Text = "Export Blockades (CSV)";
            this.buttonItem16.Click += new System.EventHandler(this.buttonItem16_Click);
            // 
            // buttonItem17
            // 
            this.buttonItem17.Name = "buttonItem17";
            this.buttonItem17.Text = "Export Blockades (Tab)";
            this.buttonItem17.Click += new System.EventHandler(this.buttonItem17_Click);
            // 
            // exportDurationDataButton
            // 
            this.exportDurationDataButton.Name = "exportDurationDataButton";
            this.exportDurationDataButton.Text = "Export Duration Data...";
            this.exportDurationDataButton.Click += new System.EventHandler(this.exportDurationDataButton_Click);
            // 
            // deleteRecordingButton
            // 
            this.deleteRecordingButton.BeginGroup = true;
            this.deleteRecordingButton.Name = "deleteRecordingButton";
            this.deleteRecordingButton.Text = "Delete Recording...";
            this.deleteRecordingButton.Click += new System.EventHandler(this.deleteRecordingButton_Click);
            // 
            // recordingMenu
            // 
            this.recordingMenu.Name = "recordingMenu";
            this.recordingMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.buttonItem100,
            this.buttonItem14,
            this.buttonItem93,
            this.buttonItem89,
            this.buttonItem106,
            this.buttonItem16,
            this.buttonItem17,
            this.exportDurationDataButton,
            this.deleteRecordingButton});
            this.recordingMenu.Text = "Recording";
            // 
            // editFractionButton
            // 
            this.editFractionButton.Name = "editFractionButton";
            this.editFractionButton.Text = "Edit Fraction...";
            this.editFractionButton.Click += new System.EventHandler(this.editFractionButton_Click);
            // 
            // deleteFractionButton
            // 
            this.deleteFractionButton.Name = "deleteFractionButton";
            this.deleteFractionButton.Text = "Delete Fraction";
            this.deleteFractionButton.Click += new System.EventHandler(this.deleteFractionButton_Click);
            // 
            // fractionMenu
            // 
            this.fractionMenu.Name = "fractionMenu";
            this.fractionMenu.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.editFractionButton,
            this.deleteFractionButton});
            this.fractionMenu.Text = "Fraction";
            // 
            // plotContextMenu
            // 
            // 
            // saveRecordBindingSource
            // 
            this.saveRecordBindingSource.DataSource = typeof(SyvoVik.SaveRecord);
            this.saveRecordBindingSource.DataSourceChanged += new System.EventHandler(this.saveRecordBindingSource_DataSourceChanged);
            // 
            // unprocessedRecordBindingSource
            // 
            this.unprocessedRecordBindingSource.DataSource = typeof(SyvoVik.SaveRecord);
            this.unprocessedRecordBindingSource.PositionChanged += new System.EventHandler(this.unprocessedRecordBindingSource_PositionChanged);
            // 
            // blockadeDataStreamBindingSource
            // 
            this.blockadeDataStreamBindingSource.DataSource = typeof(SyvoVik.Blockade);
            this.blockadeDataStreamBindingSource.CurrentChanged += new System.EventHandler(this.blockadeDataStreamBindingSource_CurrentChanged);
            this.blockadeDataStreamBindingSource.CurrentItemChanged += new System.EventHandler(this.blockadeDataStreamBindingSource_CurrentItemChanged);
            // 
            // blockadeDataFileBindingSource
            // 
            this.blockadeDataFileBindingSource.DataSource = typeof(SyvoVik.BlockadeViewerRecord);
            this.blockadeDataFileBindingSource.PositionChanged += new System.EventHandler(this.blockadeDataFileBindingSource_PositionChanged);
            // 
            // deBindingSource
            // 
            this.deBindingSource.DataSource = typeof(SyvoVik.BlockadeViewerRecord);
            this.deBindingSource.CurrentChanged += new System.EventHandler(this.deBindingSource_CurrentChanged);
            // 
            // analysisGroupBindingSource
            // 
            this.analysisGroupBindingSource.DataSource = typeof(SyvoVik.AnalysisGroup);
            // 
            // saveFileDialog1
            // 
            // 
            // fontDialog1
            // 
            // 
            // standard
            // 
            // 
            // standardMulti
            // 
            // 
            // sizeConc
            // 
            // 
            // sizeConcMulti
            // 
            // 
            // BlockadeViewer
            // 
            this.ClientSize = new System.Drawing.Size(1280, 800);
            this.Controls.Add(this.documentDockSite);
            this.Controls.Add(this.dockSite4);
            this.Controls.Add(this.dockSite2);
            this.Controls.Add(this.dockSite1);
            this.Controls.Add(this.dockSite3);
            this.DoubleBuffered = true;
            this.Name = "BlockadeViewer";
            this.Text = "Results";
            this.Click += new System.EventHandler(this.BlockadeViewer_Click);
            this.Deactivate += new System.EventHandler(this.BlockadeViewer_Deactivate);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.BlockadeViewer_FormClosing);
            this.Load += new System.EventHandler(this.BlockadeViewer_Load);
            this.MouseLeave += new System.EventHandler(this.BlockadeViewer_MouseLeave);
            this.dockSite3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bar1)).EndInit();
            this.bar1.ResumeLayout(false);
            this.dockSite1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataManagerBar)).EndInit();
            this.dataManagerBar.ResumeLayout(false);
            this.dockSite2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.graphSettingsBar)).EndInit();
            this.graphSettingsBar.ResumeLayout(false);
            this.dockSite4.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bar6)).EndInit();
            this.bar6.ResumeLayout(false);
            this.documentDockSite.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.blockadePlotBar)).EndInit();
            this.blockadePlotBar.ResumeLayout(false);
            this.panelDockContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.advTree1)).EndInit();
            this.advTree1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl2)).EndInit();
            this.superTabControl2.ResumeLayout(false);
            this.superTabControlPanel3.ResumeLayout(false);
            this.superTabControlPanel4.ResumeLayout(false);
            this.panelEx1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            this.superTabControl1.ResumeLayout(false);
            this.superTabControlPanel1.ResumeLayout(false);
            this.superTabControlPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sampleDilutionInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.samplePressureInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.membraneChargeInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.particleChargeInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.calibrationDilutionInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.calibrationPressureInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.calibrationSampleSizeInput)).EndInit();
            this.panelDockContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superGridControl1)).EndInit();
            this.panelEx2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bar2)).EndInit();
            this.bar2.ResumeLayout(false);
            this.panelDockContainer7.ResumeLayout(false);
            this.dataSetPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.datasetTransparencySlider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.datasetThicknessSlider)).EndInit();
            this.scatterChartSettingsPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chartPointSizeSlider2)).EndInit();
            this.dynamicsSettingsPanel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chartMarkerSizeSlider2)).EndInit();
            this.currentChartSettingsPanel.ResumeLayout(false);
            this.sizeHistogramSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.sizeBinSizeDoubleInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeHistogramXaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.sizeHistogramXaxisMaxInput)).EndInit();
            this.durationHistogramSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.durationBinSizeDoubleInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationHistogramXaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationHistogramXaxisMaxInput)).EndInit();
            this.fwhmSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fwhmBinSizeDoubleInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmHistogramXaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmHistogramXaxisMaxInput)).EndInit();
            this.chargeHistogramSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chargeHistogramBinsize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeHistogramXaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeHistogramXaxisMaxInput)).EndInit();
            this.histogramSettingsPanel.ResumeLayout(false);
            this.durationvsSizeScatterPlotSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.durationVSizeXaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationVSizeXaxisMaxInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationVSizeYaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.durationVSizeYaxisMaxInput)).EndInit();
            this.fwhmvsSizeScatterPlotSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVSizeXaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVSizeXaxisMaxInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVSizeYaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVSizeYaxisMaxInput)).EndInit();
            this.fwhmvsDurationScatterPlotSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVDurationXaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVDurationXaxisMaxInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVDurationYaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.fwhmVDurationYaxisMaxInput)).EndInit();
            this.ChargevsSizeScatterPlotSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.chargeVSizeXaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeVSizeXaxisMaxInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeVSizeYaxisMinInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chargeVSizeYaxisMaxInput)).EndInit();
            this.sizeDynamicsSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.integerInput1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.doubleInput12)).EndInit();
            this.durationDynamicsSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.integerInput3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.doubleInput8)).EndInit();
            this.ratePlotSettingsPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.doubleInput3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.doubleInput4)).EndInit();
            this.expandablePanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.legendColumnsInput)).EndInit();
            this.panelEx5.ResumeLayout(false);
            this.expandablePanel2.ResumeLayout(false);
            this.expandablePanel3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.exportWidthInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exportHeightInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.exportResolutionInput)).EndInit();
            this.panelEx3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.errorGrid)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.saveRecordBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.unprocessedRecordBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockadeDataStreamBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.blockadeDataFileBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.deBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.analysisGroupBindingSource)).EndInit();
            this.ResumeLayout(false);
        }

        private DevComponents.DotNetBar.DotNetBarManager dotNetBarManager1;
        private DevComponents.DotNetBar.DockSite dockSite3;
        private DevComponents.DotNetBar.Bar bar1;
        private DevComponents.DotNetBar.DockSite dockSite1;
        private DevComponents.DotNetBar.Bar dataManagerBar;
        private DevComponents.DotNetBar.DockSite dockSite2;
        private DevComponents.DotNetBar.Bar graphSettingsBar;
        private DevComponents.DotNetBar.DockSite dockSite4;
        private DevComponents.DotNetBar.Bar bar6;
        private DevComponents.DotNetBar.DockSite documentDockSite;
        private DevComponents.DotNetBar.Bar blockadePlotBar;
        private DevComponents.DotNetBar.DockContainerItem dataManagerDocument;
        private DevComponents.DotNetBar.PanelEx panelDockContainer1;
        private DevComponents.AdvTree.AdvTree advTree1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private System.Windows.Forms.Splitter splitter1;
        private DevComponents.DotNetBar.SuperTabControl superTabControl2;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel3;
        private System.Windows.Forms.RichTextBox richTextBox1;
        private DevComponents.DotNetBar.SuperTabItem superTabItem3;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel4;
        private DevComponents.DotNetBar.SuperTabItem superTabItem4;
        private DevComponents.DotNetBar.LabelX labelX1;
        private DevComponents.DotNetBar.Controls.TextBoxX sampleDetailsSampleIDTextBox;
        private DevComponents.DotNetBar.LabelX labelX2;
        private DevComponents.DotNetBar.Controls.TextBoxX sampleDetailsPartNoTextBox;
        private DevComponents.DotNetBar.LabelX labelX3;
        private DevComponents.DotNetBar.Controls.TextBoxX sampleDetailsInvestigationTextBox;
        private DevComponents.DotNetBar.LabelX labelX64;
        private DevComponents.DotNetBar.Controls.TextBoxX nanoporeTextBox;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX1;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX2;
        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel1;
        private DevComponents.DotNetBar.SuperTabItem superTabItem1;
        private DevComponents.DotNetBar.SuperTabControlPanel superTabControlPanel2;
        private DevComponents.DotNetBar.SuperTabItem superTabItem2;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.Editors.DoubleInput sampleDilutionInput;
        private DevComponents.DotNetBar.LabelX labelX5;
        private DevComponents.Editors.DoubleInput samplePressureInput;
        private DevComponents.DotNetBar.LabelX labelX6;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX7;
        private DevComponents.DotNetBar.LabelX labelX7;
        private DevComponents.DotNetBar.Controls.ComboBoxEx sampleElectrolyteComboBox;
        private DevComponents.DotNetBar.LabelX labelX8;
        private DevComponents.Editors.DoubleInput membraneChargeInput;
        private DevComponents.DotNetBar.LabelX labelX9;
        private DevComponents.Editors.DoubleInput particleChargeInput;
        private DevComponents.DotNetBar.LabelX labelX91;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX5;
        private DevComponents.DotNetBar.LabelX labelX10;
        private DevComponents.Editors.DoubleInput calibrationDilutionInput;
        private DevComponents.DotNetBar.LabelX labelX11;
        private DevComponents.Editors.DoubleInput calibrationPressureInput;
        private DevComponents.DotNetBar.LabelX labelX12;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX8;
        private DevComponents.DotNetBar.LabelX labelX13;
        private DevComponents.DotNetBar.Controls.ComboBoxEx calElectrolyteComboBox;
        private DevComponents.DotNetBar.LabelX labelX14;
        private DevComponents.Editors.DoubleInput calibrationSampleSizeInput;
        private DevComponents.DotNetBar.LabelX labelX15;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX9;
        private DevComponents.DotNetBar.LabelX labelX16;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX6;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItem1;
        private DevComponents.DotNetBar.PanelEx panelDockContainer2;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl superGridControl1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn BlockadeIncludeInAnalysis;
        private System.Windows.Forms.DataGridViewTextBoxColumn BlockadeStartTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn BlockadeMagnitude;
        private System.Windows.Forms.DataGridViewTextBoxColumn BlockadeSize;
        private System.Windows.Forms.DataGridViewTextBoxColumn BlockadeVolume;
        private System.Windows.Forms.DataGridViewTextBoxColumn BlockadeDuration;
        private System.Windows.Forms.DataGridViewTextBoxColumn BlockadeFwhmDuration;
        private System.Windows.Forms.DataGridViewTextBoxColumn BlockadeCharge;
        private System.Windows.Forms.DataGridViewTextBoxColumn BlockadeChargeR2;
        private DevComponents.DotNetBar.PanelEx panelEx2;
        private DevComponents.DotNetBar.Controls.CheckBoxX applyFiltersToAllCheckBox;
        private DevComponents.DotNetBar.Bar bar2;
        private DevComponents.DotNetBar.ButtonItem buttonItem8;
        private DevComponents.DotNetBar.ButtonItem buttonItem9;
        private DevComponents.DotNetBar.LabelItem labelItem5;
        private DevComponents.DotNetBar.ButtonItem buttonItem10;
        private DevComponents.DotNetBar.ButtonItem buttonItem11;
        private DevComponents.DotNetBar.ButtonItem filterButton;
        private DevComponents.DotNetBar.ButtonItem invertFilterButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem7;
        private DevComponents.DotNetBar.ButtonItem clearFiltersButton;
        private DevComponents.DotNetBar.ButtonItem evFractionButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem12;
        private DevComponents.DotNetBar.ButtonItem buttonItem1;
        private DevComponents.DotNetBar.ButtonItem buttonItem105;
        private DevComponents.DotNetBar.DockContainerItem blockadePlotDocument;
        private DevComponents.DotNetBar.DockContainerItem dockContainerItem2;
        private DevComponents.DotNetBar.ButtonItem refreshGraphsButton;
        private DevComponents.DotNetBar.PanelEx panelDockContainer7;
        private DevComponents.DotNetBar.ExpandablePanel dataSetPanel;
        private DevComponents.DotNetBar.LabelX labelX17;
        private DevComponents.DotNetBar.Controls.TextBoxX datasetLabelText;
        private DevComponents.DotNetBar.ButtonX buttonX4;
        private DevComponents.DotNetBar.ColorPickerButton datasetColorButton;
        private DevComponents.DotNetBar.Controls.CheckBoxX viewDropLinesCheckBox;
        private DevComponents.DotNetBar.LabelX labelX18;
        private DevComponents.DotNetBar.Controls.Slider datasetTransparencySlider;
        private DevComponents.DotNetBar.LabelX labelX19;
        private DevComponents.DotNetBar.Controls.Slider datasetThicknessSlider;
        private DevComponents.DotNetBar.PanelEx scatterChartSettingsPanel2;
        private DevComponents.DotNetBar.LabelX labelX20;
        private DevComponents.DotNetBar.Controls.ComboBoxEx chartPointShapeCombo2;
        private DevComponents.DotNetBar.LabelX labelX21;
        private DevComponents.DotNetBar.Controls.Slider chartPointSizeSlider2;
        private DevComponents.DotNetBar.PanelEx dynamicsSettingsPanel2;
        private DevComponents.DotNetBar.LabelX labelX25;
        private DevComponents.DotNetBar.Controls.ComboBoxEx chartMarkerShapeCombo2;
        private DevComponents.DotNetBar.LabelX labelX26;
        private DevComponents.DotNetBar.Controls.Slider chartMarkerSizeSlider2;
        private DevComponents.DotNetBar.ExpandablePanel currentChartSettingsPanel;
        private DevComponents.DotNetBar.PanelEx sizeHistogramSettingsPanel;
        private DevComponents.DotNetBar.LabelX labelX35;
        private DevComponents.Editors.DoubleInput sizeBinSizeDoubleInput;
        private DevComponents.DotNetBar.LabelX histogramBinsizeLabel;
        private DevComponents.DotNetBar.Controls.CheckBoxX sizeHistogramAutoBinCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX sizeHistogramAutoRangeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX setSizeHistXaxisTozero;
        private DevComponents.DotNetBar.LabelX labelX28;
        private DevComponents.Editors.DoubleInput sizeHistogramXaxisMinInput;
        private DevComponents.DotNetBar.LabelX histogramBinsizeLabel2;
        private DevComponents.DotNetBar.LabelX labelX29;
        private DevComponents.Editors.DoubleInput sizeHistogramXaxisMaxInput;
        private DevComponents.DotNetBar.LabelX histogramBinsizeLabel3;
        private DevComponents.DotNetBar.PanelEx durationHistogramSettingsPanel;
        private DevComponents.DotNetBar.LabelX labelX38;
        private DevComponents.Editors.DoubleInput durationBinSizeDoubleInput;
        private DevComponents.DotNetBar.LabelX labelX30;
        private DevComponents.DotNetBar.Controls.CheckBoxX durationHistogramAutoBinCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX durationHistogramAutoRangeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX setDurationHistXaxisToZero;
        private DevComponents.DotNetBar.LabelX labelX31;
        private DevComponents.Editors.DoubleInput durationHistogramXaxisMinInput;
        private DevComponents.DotNetBar.LabelX labelX36;
        private DevComponents.Editors.DoubleInput durationHistogramXaxisMaxInput;
        private DevComponents.DotNetBar.PanelEx fwhmSettingsPanel;
        private DevComponents.DotNetBar.LabelX labelX22;
        private DevComponents.Editors.DoubleInput fwhmBinSizeDoubleInput;
        private DevComponents.DotNetBar.LabelX labelX27;
        private DevComponents.DotNetBar.Controls.CheckBoxX fwhmAutoCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX fwhmHistogramAutoRangeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX setFwhmHistXaxisToZero;
        private DevComponents.DotNetBar.LabelX labelX37;
        private DevComponents.Editors.DoubleInput fwhmHistogramXaxisMinInput;
        private DevComponents.DotNetBar.LabelX labelX43;
        private DevComponents.Editors.DoubleInput fwhmHistogramXaxisMaxInput;
        private DevComponents.DotNetBar.PanelEx chargeHistogramSettingsPanel;
        private DevComponents.DotNetBar.LabelX labelX24;
        private DevComponents.Editors.DoubleInput chargeHistogramBinsize;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX18;
        private DevComponents.DotNetBar.Controls.CheckBoxX chargeHistogramAutoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX labelX44;
        private DevComponents.Editors.DoubleInput chargeHistogramXaxisMinInput;
        private DevComponents.DotNetBar.LabelX labelX45;
        private DevComponents.Editors.DoubleInput chargeHistogramXaxisMaxInput;
        private DevComponents.DotNetBar.PanelEx histogramSettingsPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX populationModeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX frequencyModeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX concentrationModeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX defaultToConcentrationCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX histogramLogCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX highlightConcentrationFractionCheckBox;
        private DevComponents.DotNetBar.PanelEx durationvsSizeScatterPlotSettingsPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX duratiovsSizexAxisAutoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX labelX46;
        private DevComponents.Editors.DoubleInput durationVSizeXaxisMinInput;
        private DevComponents.DotNetBar.LabelX scatterSizeLabel1;
        private DevComponents.DotNetBar.LabelX labelX47;
        private DevComponents.Editors.DoubleInput durationVSizeXaxisMaxInput;
        private DevComponents.DotNetBar.LabelX scatterSizeLabel2;
        private DevComponents.DotNetBar.Controls.CheckBoxX duratiovsSizeyAxisAutoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX labelX49;
        private DevComponents.Editors.DoubleInput durationVSizeYaxisMinInput;
        private DevComponents.DotNetBar.LabelX labelX50;
        private DevComponents.Editors.DoubleInput durationVSizeYaxisMaxInput;
        private DevComponents.DotNetBar.PanelEx fwhmvsSizeScatterPlotSettingsPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX fwhmvsSizexAxisAutoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX labelX51;
        private DevComponents.Editors.DoubleInput fwhmVSizeXaxisMinInput;
        private DevComponents.DotNetBar.LabelX scatterSizeLabel3;
        private DevComponents.DotNetBar.LabelX labelX52;
        private DevComponents.Editors.DoubleInput fwhmVSizeXaxisMaxInput;
        private DevComponents.DotNetBar.LabelX scatterSizeLabel4;
        private DevComponents.DotNetBar.Controls.CheckBoxX fwhmvsSizeyAxisAutoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX labelX53;
        private DevComponents.Editors.DoubleInput fwhmVSizeYaxisMinInput;
        private DevComponents.DotNetBar.LabelX labelX54;
        private DevComponents.Editors.DoubleInput fwhmVSizeYaxisMaxInput;
        private DevComponents.DotNetBar.PanelEx fwhmvsDurationScatterPlotSettingsPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX fwhmvsDurationxAxisAutoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX labelX55;
        private DevComponents.Editors.DoubleInput fwhmVDurationXaxisMinInput;
        private DevComponents.DotNetBar.LabelX labelX56;
        private DevComponents.Editors.DoubleInput fwhmVDurationXaxisMaxInput;
        private DevComponents.DotNetBar.Controls.CheckBoxX fwhmvsDurationyAxisAutoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX labelX57;
        private DevComponents.Editors.DoubleInput fwhmVDurationYaxisMinInput;
        private DevComponents.DotNetBar.LabelX labelX58;
        private DevComponents.Editors.DoubleInput fwhmVDurationYaxisMaxInput;
        private DevComponents.DotNetBar.PanelEx ChargevsSizeScatterPlotSettingsPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX chargevsSizexAxisAutoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX labelX59;
        private DevComponents.Editors.DoubleInput chargeVSizeXaxisMinInput;
        private DevComponents.DotNetBar.LabelX labelX65;
        private DevComponents.Editors.DoubleInput chargeVSizeXaxisMaxInput;
        private DevComponents.DotNetBar.Controls.CheckBoxX chargevsSizeyAxisAutoRangeCheckBox;
        private DevComponents.DotNetBar.LabelX labelX66;
        private DevComponents.Editors.DoubleInput chargeVSizeYaxisMinInput;
        private DevComponents.DotNetBar.LabelX labelX67;
        private DevComponents.Editors.DoubleInput chargeVSizeYaxisMaxInput;
        private DevComponents.DotNetBar.PanelEx sizeDynamicsSettingsPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX sizeDynamicsCountCheckBox;
        private DevComponents.DotNetBar.LabelX labelX41;
        private DevComponents.Editors.IntegerInput integerInput1;
        private DevComponents.DotNetBar.LabelX labelX39;
        private DevComponents.Editors.DoubleInput doubleInput12;
        private DevComponents.DotNetBar.LabelX labelX40;
        private DevComponents.DotNetBar.Controls.CheckBoxX setMeanSizeYaxisToZero;
        private DevComponents.DotNetBar.PanelEx durationDynamicsSettingsPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX durationDynamicsCountCheckBox;
        private DevComponents.DotNetBar.LabelX labelX34;
        private DevComponents.Editors.IntegerInput integerInput3;
        private DevComponents.DotNetBar.LabelX labelX32;
        private DevComponents.Editors.DoubleInput doubleInput8;
        private DevComponents.DotNetBar.LabelX labelX33;
        private DevComponents.DotNetBar.Controls.CheckBoxX setMeanDurationYaxisToZero;
        private DevComponents.DotNetBar.Controls.CheckBoxX fwhmDurationDynamicsCheckBox;
        private DevComponents.DotNetBar.PanelEx ratePlotSettingsPanel;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX4;
        private DevComponents.Editors.DoubleInput doubleInput3;
        private DevComponents.Editors.DoubleInput doubleInput4;
        private DevComponents.DotNetBar.ExpandablePanel expandablePanel1;
        private DevComponents.DotNetBar.Controls.CheckBoxX legendVisibleCheckBox;
        private DevComponents.DotNetBar.LabelX labelX23;
        private DevComponents.Editors.IntegerInput legendColumnsInput;
        private DevComponents.DotNetBar.PanelEx panelEx5;
        private DevComponents.DotNetBar.Controls.CheckBoxX legendPositionTopCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX legendPositionBottomCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX legendPositionLeftCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX legendPositionRightCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX maintainAspectRatioCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX blankBackgroundCheckbox;
        private DevComponents.DotNetBar.LabelX labelX42;
        private DevComponents.DotNetBar.Controls.ComboBoxEx xAxisLabelPositionComboBox;
        private DevComponents.DotNetBar.LabelX labelX48;
        private DevComponents.DotNetBar.Controls.ComboBoxEx yAxisLabelPositionComboBox;
        private DevComponents.DotNetBar.ButtonX buttonX5;
        private DevComponents.DotNetBar.LabelX xAxisFont;
        private DevComponents.DotNetBar.ButtonX buttonX1;
        private DevComponents.DotNetBar.LabelX yAxisFont;
        private DevComponents.DotNetBar.ButtonX buttonX2;
        private DevComponents.DotNetBar.LabelX xAxisLabelFont;
        private DevComponents.DotNetBar.ButtonX yAxisLabelFontButton;
        private DevComponents.DotNetBar.LabelX yAxisLabelFont;
        private DevComponents.DotNetBar.ExpandablePanel expandablePanel2;
        private DevComponents.DotNetBar.Controls.CheckBoxX displayTraceCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX displayBaselineCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX displayThresholdCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX highlightBlockadeCheckBox;
        private DevComponents.DotNetBar.Controls.CheckBoxX centerZoomOnBlockadeCheckBox;
        private DevComponents.DotNetBar.ExpandablePanel expandablePanel3;
        private DevComponents.DotNetBar.LabelX labelX60;
        private DevComponents.DotNetBar.Controls.ComboBoxEx exportFormatComboBox;
        private DevComponents.Editors.ComboItem bmpItem;
        private DevComponents.Editors.ComboItem pngItem;
        private DevComponents.Editors.ComboItem jpgItem;
        private DevComponents.Editors.ComboItem gifItem;
        private DevComponents.Editors.ComboItem tiffItem;
        private DevComponents.Editors.ComboItem emfItem;
        private DevComponents.DotNetBar.Controls.CheckBoxX useDisplayDimensionsCheckBox;
        private DevComponents.DotNetBar.LabelX labelX61;
        private DevComponents.Editors.IntegerInput exportWidthInput;
        private DevComponents.DotNetBar.LabelX labelX62;
        private DevComponents.Editors.IntegerInput exportHeightInput;
        private DevComponents.DotNetBar.LabelX labelX63;
        private DevComponents.Editors.IntegerInput exportResolutionInput;
        private DevComponents.DotNetBar.Controls.Flyout flyout1;
        private DevComponents.DotNetBar.PanelEx panelEx3;
        private DevComponents.DotNetBar.LabelX warningsFlyoutLabel;
        private DevComponents.DotNetBar.SuperGrid.SuperGridControl errorGrid;
        private DevComponents.DotNetBar.ButtonItem buttonItem4;
        private DevComponents.DotNetBar.ButtonItem showDurationHistogramButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem3;
        private DevComponents.DotNetBar.ButtonItem buttonItem108;
        private DevComponents.DotNetBar.ButtonItem buttonItem5;
        private DevComponents.DotNetBar.ButtonItem buttonItem6;
        private DevComponents.DotNetBar.ButtonItem buttonItem107;
        private DevComponents.DotNetBar.ButtonItem buttonItem25;
        private DevComponents.DotNetBar.ButtonItem buttonItem33;
        private DevComponents.DotNetBar.ButtonItem buttonItem34;
        private DevComponents.DotNetBar.ButtonItem buttonItem35;
        private DevComponents.DotNetBar.ButtonItem buttonItem36;
        private DevComponents.DotNetBar.ButtonItem buttonItem37;
        private DevComponents.DotNetBar.ButtonItem buttonItem38;
        private DevComponents.DotNetBar.ButtonItem sizeHistogramMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem39;
        private DevComponents.DotNetBar.ButtonItem buttonItem40;
        private DevComponents.DotNetBar.ButtonItem buttonItem41;
        private DevComponents.DotNetBar.ButtonItem buttonItem42;
        private DevComponents.DotNetBar.ButtonItem buttonItem43;
        private DevComponents.DotNetBar.ButtonItem buttonItem44;
        private DevComponents.DotNetBar.ButtonItem buttonItem45;
        private DevComponents.DotNetBar.ButtonItem durationHistogramMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem46;
        private DevComponents.DotNetBar.ButtonItem buttonItem47;
        private DevComponents.DotNetBar.ButtonItem buttonItem48;
        private DevComponents.DotNetBar.ButtonItem buttonItem49;
        private DevComponents.DotNetBar.ButtonItem buttonItem50;
        private DevComponents.DotNetBar.ButtonItem buttonItem51;
        private DevComponents.DotNetBar.ButtonItem buttonItem52;
        private DevComponents.DotNetBar.ButtonItem fwhmhistContextMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem19;
        private DevComponents.DotNetBar.ButtonItem buttonItem20;
        private DevComponents.DotNetBar.ButtonItem buttonItem18;
        private DevComponents.DotNetBar.ButtonItem buttonItem21;
        private DevComponents.DotNetBar.ButtonItem buttonItem23;
        private DevComponents.DotNetBar.ButtonItem buttonItem24;
        private DevComponents.DotNetBar.ButtonItem buttonItem22;
        private DevComponents.DotNetBar.ButtonItem durationVsSizeMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem26;
        private DevComponents.DotNetBar.ButtonItem buttonItem27;
        private DevComponents.DotNetBar.ButtonItem buttonItem28;
        private DevComponents.DotNetBar.ButtonItem buttonItem29;
        private DevComponents.DotNetBar.ButtonItem buttonItem30;
        private DevComponents.DotNetBar.ButtonItem buttonItem31;
        private DevComponents.DotNetBar.ButtonItem buttonItem32;
        private DevComponents.DotNetBar.ButtonItem fwhmVsSizeMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem61;
        private DevComponents.DotNetBar.ButtonItem buttonItem62;
        private DevComponents.DotNetBar.ButtonItem buttonItem63;
        private DevComponents.DotNetBar.ButtonItem buttonItem64;
        private DevComponents.DotNetBar.ButtonItem buttonItem65;
        private DevComponents.DotNetBar.ButtonItem buttonItem66;
        private DevComponents.DotNetBar.ButtonItem buttonItem67;
        private DevComponents.DotNetBar.ButtonItem durationVFwhmMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem60;
        private DevComponents.DotNetBar.ButtonItem buttonItem68;
        private DevComponents.DotNetBar.ButtonItem buttonItem69;
        private DevComponents.DotNetBar.ButtonItem buttonItem70;
        private DevComponents.DotNetBar.ButtonItem buttonItem71;
        private DevComponents.DotNetBar.ButtonItem buttonItem72;
        private DevComponents.DotNetBar.ButtonItem buttonItem73;
        private DevComponents.DotNetBar.ButtonItem particleRateMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem74;
        private DevComponents.DotNetBar.ButtonItem buttonItem75;
        private DevComponents.DotNetBar.ButtonItem buttonItem76;
        private DevComponents.DotNetBar.ButtonItem buttonItem77;
        private DevComponents.DotNetBar.ButtonItem buttonItem78;
        private DevComponents.DotNetBar.ButtonItem buttonItem79;
        private DevComponents.DotNetBar.ButtonItem buttonItem80;
        private DevComponents.DotNetBar.ButtonItem meanSizeRateMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem81;
        private DevComponents.DotNetBar.ButtonItem buttonItem82;
        private DevComponents.DotNetBar.ButtonItem buttonItem83;
        private DevComponents.DotNetBar.ButtonItem buttonItem84;
        private DevComponents.DotNetBar.ButtonItem buttonItem85;
        private DevComponents.DotNetBar.ButtonItem buttonItem86;
        private DevComponents.DotNetBar.ButtonItem buttonItem87;
        private DevComponents.DotNetBar.ButtonItem meanDurationRateMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem53;
        private DevComponents.DotNetBar.ButtonItem buttonItem54;
        private DevComponents.DotNetBar.ButtonItem buttonItem55;
        private DevComponents.DotNetBar.ButtonItem buttonItem56;
        private DevComponents.DotNetBar.ButtonItem buttonItem57;
        private DevComponents.DotNetBar.ButtonItem buttonItem58;
        private DevComponents.DotNetBar.ButtonItem blockadePlotMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem118;
        private DevComponents.DotNetBar.ButtonItem sizeHistogramEditorButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem109;
        private DevComponents.DotNetBar.ButtonItem buttonItem110;
        private DevComponents.DotNetBar.ButtonItem exportChartDataButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem111;
        private DevComponents.DotNetBar.ButtonItem buttonItem112;
        private DevComponents.DotNetBar.ButtonItem buttonItem113;
        private DevComponents.DotNetBar.ButtonItem buttonItem114;
        private DevComponents.DotNetBar.ButtonItem genericChartContextMenu;
        private DevComponents.DotNetBar.ButtonItem createNewGroupButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem92;
        private DevComponents.DotNetBar.ButtonItem buttonItem59;
        private DevComponents.DotNetBar.ButtonItem buttonItem90;
        private DevComponents.DotNetBar.ButtonItem buttonItem95;
        private DevComponents.DotNetBar.ButtonItem buttonItem116;
        private DevComponents.DotNetBar.ButtonItem buttonItem2;
        private DevComponents.DotNetBar.ButtonItem processPendingFilesButton;
        private DevComponents.DotNetBar.ButtonItem removePendingFileButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem94;
        private DevComponents.DotNetBar.ButtonItem saveGroupButton;
        private DevComponents.DotNetBar.ButtonItem reprocessGroupButton;
        private DevComponents.DotNetBar.ButtonItem renameGroupButton;
        private DevComponents.DotNetBar.ButtonItem grouReportButton;
        private DevComponents.DotNetBar.ButtonItem signaturesButton;
        private DevComponents.DotNetBar.ButtonItem verifySignaturesButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem91;
        private DevComponents.DotNetBar.ButtonItem deleteSignaturesButton;
        private DevComponents.DotNetBar.ButtonItem securityButton;
        private DevComponents.DotNetBar.ButtonItem exportGroupButton;
        private DevComponents.DotNetBar.ButtonItem archiveGroupButton;
        private DevComponents.DotNetBar.ButtonItem copyCompressGroupButton;
        private DevComponents.DotNetBar.ButtonItem compressGroupButton;
        private DevComponents.DotNetBar.ButtonItem upgradeDataFormatButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem15;
        private DevComponents.DotNetBar.ButtonItem closeGroupButton;
        private DevComponents.DotNetBar.ButtonItem deleteGroupButton;
        private DevComponents.DotNetBar.ButtonItem groupMenuButton;
        private DevComponents.DotNetBar.ButtonItem selectAllSamplesButton;
        private DevComponents.DotNetBar.ButtonItem selectNoSamplesButton;
        private DevComponents.DotNetBar.ButtonItem calibrateGroupButton;
        private DevComponents.DotNetBar.ButtonItem processGroupButton;
        private DevComponents.DotNetBar.ButtonItem deleteSelectedRecordingsButton;
        private DevComponents.DotNetBar.ButtonItem sampleFilesMenu;
        private DevComponents.DotNetBar.ButtonItem selectAllCalibrationButton;
        private DevComponents.DotNetBar.ButtonItem selectNoCalibrationFilesButton;
        private DevComponents.DotNetBar.ButtonItem calibrateMeanButton;
        private DevComponents.DotNetBar.ButtonItem calibrateMedianButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem98;
        private DevComponents.DotNetBar.ButtonItem calibrateGroupForChargeButton;
        private DevComponents.DotNetBar.ButtonItem calibrationGroupEditButton;
        private DevComponents.DotNetBar.ButtonItem calibrationFilesMenu;
        private DevComponents.DotNetBar.ButtonItem buttonItem101;
        private DevComponents.DotNetBar.ButtonItem buttonItem103;
        private DevComponents.DotNetBar.ButtonItem buttonItem104;
        private DevComponents.DotNetBar.ButtonItem buttonItem13;
        private DevComponents.DotNetBar.ButtonItem exportRawDataButton;
        private DevComponents.DotNetBar.ButtonItem buttonItem96;
        private DevComponents.DotNetBar.ButtonItem buttonItem97;
        private DevComponents.DotNetBar.ButtonItem buttonItem100;
        private DevComponents.DotNetBar.ButtonItem buttonItem14;
        private DevComponents.DotNetBar.ButtonItem buttonItem93;
        private DevComponents.DotNetBar.ButtonItem buttonItem89;
        private DevComponents.DotNetBar.ButtonItem buttonItem106;
        private DevComponents.DotNetBar.ButtonItem buttonItem16;
        private DevComponents.DotNetBar.ButtonItem buttonItem17;
        private DevComponents.DotNetBar.ButtonItem exportDurationDataButton;
        private DevComponents.DotNetBar.ButtonItem deleteRecordingButton;
        private DevComponents.DotNetBar.ButtonItem recordingMenu;
        private DevComponents.DotNetBar.ButtonItem editFractionButton;
        private DevComponents.DotNetBar.ButtonItem deleteFractionButton;
        private DevComponents.DotNetBar.ButtonItem fractionMenu;
        private DevComponents.DotNetBar.ContextMenuBar plotContextMenu;
        private System.Windows.Forms.BindingSource saveRecordBindingSource;
        private System.Windows.Forms.BindingSource unprocessedRecordBindingSource;
        private System.Windows.Forms.BindingSource blockadeDataStreamBindingSource;
        private System.Windows.Forms.BindingSource blockadeDataFileBindingSource;
        private System.Windows.Forms.BindingSource deBindingSource;
        private System.Windows.Forms.BindingSource analysisGroupBindingSource;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.FontDialog fontDialog1;
        private FastReport.Report standard;
        private FastReport.Report standardMulti;
        private FastReport.Report sizeConc;
        private FastReport.Report sizeConcMulti;
    }
}
