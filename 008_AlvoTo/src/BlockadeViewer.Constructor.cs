using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using ExoidLogger;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using SyvoVik;
using SyvoVik.aData.Dialogs;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        // The charts. Each is made by its Initialise method the first time it is shown.
        private NChartControl _sizeHistogram;
        private NChartControl _durationHistogram;
        private NChartControl _fwhmHistogram;
        private NChartControl _chargeHistogram;
        private NChartControl _durationVsizePlot;
        private NChartControl _durationVsizeDensityPlot;
        private NChartControl _fwhmVsizePlot;
        private NChartControl _durationVFwhmPlot;
        private NChartControl _durationvChargePlot;
        private NChartControl _chargevSizePlot;
        private NChartControl _particleRatePlot;
        private NChartControl _meanSizeRatePlot;
        private NChartControl _meanDurationRatePlot;
        private NChartControl _chargeRatePlot;
        private NChartControl _chargeDurationPlot;
        private NChartControl _cumulativeChargePlot;
        private NChartControl _fullTracePlot;
        private NChartControl _zoomTracePlot;
        private NChartControl _rmsTracePlot;
        private NChartControl _blockadeTracePlot;

        // The chart whose settings the graph settings panel shows.
        private NChartControl _currentEditChart;

        // The document tabs of the charts, made by CreateNewDocument.
        private DockContainerItem _sizeHistogramDocument;
        private DockContainerItem _durationHistogramDocument;
        private DockContainerItem _fWhmHistogramDocument;
        private DockContainerItem _chargeHistogramDocument;
        private DockContainerItem _durationVSizePlotDocument;
        private DockContainerItem _durationVSizeDensityPlotDocument;
        private DockContainerItem _fwhmVSizePlotDocument;
        private DockContainerItem _durationVFwhmPlotDocument;
        private DockContainerItem _durationvChargePlotDocument;
        private DockContainerItem _chargevSizePlotDocument;
        private DockContainerItem _particleRatePlotDocument;
        private DockContainerItem _meanSizeRatePlotDocument;
        private DockContainerItem _meanDurationRatePlotDocument;
        private DockContainerItem _chargeRatePlotDocument;
        private DockContainerItem _chargeDurationPlotDocument;
        private DockContainerItem _cumulativeChargePlotDocument;
        private DockContainerItem _fullTracePlotDocument;
        private DockContainerItem _zoomTracePlotDocument;
        private DockContainerItem _rmsTracePlotDocument;
        private DockContainerItem _blockadePlotDocument;

        // The bar that holds the chart documents; the Show methods fall back to CreateNewDocument
        // while it is not set.
        private Bar _graphPlotBar;

        // The print managers, made with their charts.
        private NPrintManager _sizeHistogramPrintManager;
        private NPrintManager _durationHistogramPrintManager;
        private NPrintManager _fwhmHistogramPrintManager;
        private NPrintManager _chargeHistogramPrintManager;
        private NPrintManager _durationVSizePrintManager;
        private NPrintManager _durationVSizeDensityPrintManager;
        private NPrintManager _fwhmVSizePrintManager;
        private NPrintManager _durationVFwhmPrintManager;
        private NPrintManager _chargevSizePrintManager;
        private NPrintManager _durationvChargePrintManager;
        private NPrintManager _particleRatePlotPrintManager;
        private NPrintManager _meanSizeRatePlotPrintManager;
        private NPrintManager _meanDurationRatePlotPrintManager;
        private NPrintManager _fullTracePlotPrintManager;
        private NPrintManager _zoomTracePlotPrintManager;
        private NPrintManager _rmsTracePlotPrintManager;
        private NPrintManager _blockadePlotPrintManager;

        // Flags that keep change handlers quiet while the code itself sets controls or redraws.
        private bool _ignoreGraphSettingsChanges;
        private bool _ignoreChartPointShapeUpdates;
        private bool _ignoreIndexChange;
        private bool _ignoreSaveRecordChanges;
        private bool _ignoreblockadeDataUpdates;
        private bool _noGraphUpdates;
        private bool _renderingTree;
        private bool _collapsing;
        private bool _editCurrentFilter;
        private bool _graphGridPositionUpdate;
        private int _graphGridPosition;
        private bool _warningFlyOutOpen;

        // State of the data shown.
        private AnalysisGroup _processedGroup;
        private BlockadeViewerRecord _currentRecord;
        private BlockadeFraction _currentEditFraction;
        private List<SaveRecord> _unprocessedFiles;
        private string _currentCopyArchive;
        private bool _rawTarget;
        // On: the reports turn it off for their charts and restore the screen's multiplot mode.
        private bool _multiplot = true;
        private bool _dataMovedBetweenGroups;
        private YAxisMode _yAxisMode;
        private char _token;

        // The data tree: its nodes and their styles (made by SetNodeStyles on the first render).
        private List<Node> _nodeList;
        private ElementStyle _normalStyle;
        private ElementStyle _selectedStyle;
        private ElementStyle _editedStyle;
        private ElementStyle _externalStyle;

        // Items the blockade grid's filter popup adds, made on first use.
        private ButtonItem _clearFilterButtonItem;
        private ButtonItem _ConsonantButtonItem;

        // Windows the viewer opens.
        private BlockadeFilterForm _filterSettings;
        private ProgressWindow _pWin;
        private ReportViewer _reportPreview;
        private BelvoniaSaveDialog _saveDialog;

        // Settings handed over by the main window.
        private readonly bool _lsRate;
        private readonly bool _alpha;
        private readonly Logger _logger;

        // The password of the zip archives (redacted in the source).
        private readonly string moo = "ZIP_PASSWORD_PLACEHOLDER";

        /// <summary>
        /// The main window makes the viewer once: part11 turns on signatures and the Part 11
        /// reports, lsRate is handed to processing and calibration, experimental (an alpha
        /// release) shows fractions for every record, showWarnings marks records with warnings.
        /// </summary>
        public BlockadeViewer(bool part11, bool lsRate, bool experimental, bool showWarnings, Logger logger)
        {
            InitializeComponent();
            Part11Compliant = part11;
            _lsRate = lsRate;
            _alpha = experimental;
            ShowWarnings = showWarnings;
            _logger = logger;
            SummaryWindow = richTextBox1;

            AnalysisSettingsForm = new AnalysisSettings();
            AnalysisSettingsForm.OnShowWarningsChanged += analysisSettingsForm_OnShowWarningsChanged;
            _reportPreview = new ReportViewer(part11);
            _saveDialog = new BelvoniaSaveDialog();

            // The reports used without Part 11 are kept loaded; their templates lie in Reports
            // beside the program. In Part 11 mode the reports load their own before each use.
            foreach (var template in new Dictionary<FastReport.Report, string>
            {
                { standard, GetReportFile("standard", true) },
                { standardMulti, GetReportFile("standard_multi", true) },
                { sizeConc, GetReportFile("sizeconc", true) },
                { sizeConcMulti, GetReportFile("sizeconc_multi", true) }
            })
            {
                if (File.Exists(template.Value))
                {
                    template.Key.Load(template.Value);
                }
            }

            InitialiseTree();
            InitialiseDataSources();
            InitialiseGlobalGraphicsSettings();
        }
    }
}
