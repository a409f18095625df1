/*
 * Declares four enumerations in the root namespace: a long list of named application actions, the
 * three positions a packet can be in, the two reagent kits, and three model types. None of the
 * members has an explicit value, so each one takes the integer of its position, starting at zero.
 * Inserting or reordering members therefore changes the numbers of the members after them.
 */
namespace SyvoVik
{
    /// <summary>
    /// Values follow declaration order. For example, CustomAssistant is 0 and GetStarted is 4, and
    /// new members added at the end keep every existing number unchanged. Naming styles are mixed,
    /// with upper case, underscores and a lower-case first letter, and the names must be used
    /// exactly as written.
    /// </summary>
    public enum Features
    {
        CustomAssistant,
        GoldStandardAssistant,
        StandardAssistant,
        ClassicCapture,
        GetStarted,
        DataAnalysis,
        LoadData,
        CheckRepairFile,
        OpenAnalysisSettings,
        OpenChartSettings,
        CloseChartSettings,
        PlotHistogram,
        PlotScatter,
        PlotDynamics,
        PlotTrace,
        ReportData,
        FilterOn,
        FilterOff,
        FilterEdited,
        FilterIndividualPoint,
        SaveBlockadeData,
        CopyBlockadeData,
        DeleteDataPoints,
        EditSampleDetails,
        EditChartSettings,
        EditGroups,
        SaveGroup,
        ExportGroup,
        CompressGroup,
        CloseGroup,
        RemoveCalibration,
        PerformManualSinglePressureCalibration,
        PerformManualMultiPressureCalibration,
        PerformAutoSinglePressureCalibration,
        PerformAutoMultiPressureCalibration,
        ExportParticleAnalysisSummary,
        EditConcentrationFraction,
        RemoveRawDataFromUnprocessedFileList,
        CombinedHistogram,
        GroupReport,
        ProcessData,
        ReProcessData,
        ExportRawData,
        SaveCopyChart,
        PrintChart,
        ExportChartData,
        AnalyzeSettings,
        ArchiveDataGroup,
        ArchiveEdit,
        BlockadeViewerExport,
        BlockadeViewerSampleDetailsChanged,
        BlockadeViewerValueChanged,
        BvPlotFilter,
        Calibrate,
        Calibration,
        ChangedOrder,
        CopyAllPlotStatistics,
        CopyInformationForSample,
        CurrentRawDataExport,
        DELETEDDATASET,
        DELETEDFRACTION,
        DatasetLabelChanged,
        Delete_datapoints_marked_as_not_included_in_analysis,
        DragDrop,
        EditFraction,
        EditGraphCustomization,
        EditNoteForDataset,
        FeatureClearDataButton,
        FeatureExportRunStatisticsButton,
        FeatureGroupRenaming,
        FeatureSaveGroupButton,
        FeatureSizeAndTimeDistributionsButton,
        FileLoad,
        FullArchiveReprocess,
        GraphStyler,
        HistogramShown,
        ImprovementData,
        IzBlockade,
        IzBlockadeSelection,
        IzViewerFileSelection,
        IzViewerGraphOptions,
        LaunchStitchedHistogram,
        MethodDevelopment,
        Moved_files_between_group,
        OpenDataFile,
        Print,
        RAWDATARECORDINGSAVED,
        RemoveFilesFromSet,
        Remove_Data_1,
        Remove_Group_7,
        RepairButtonClick,
        SampleDetailsChanged,
        Save,
        ScatterPlotShown,
        SettingsChange,
        SizeConcentrationHistogramClicked,
        StandardReport,
        TimeSeriesShown,
        ToggleGraphsOff,
        ToggleGraphsOn,
        TraceData,
        TraceShown,
        VIEWINTERFACECHANGE,
        dataSetDisableCheckTree,
        dataSetRmvCal
    };

    /// <summary>
    /// Start, Middle and End are 0, 1 and 2, so a PacketState field left at its default holds
    /// Start.
    /// </summary>
    public enum PacketState
    {
        Start,
        Middle,
        End
    }

    /// <summary>
    /// ReagentKit1 is zero, so it is the default value of this type.
    /// </summary>
    public enum ReagentKit
    {
        ReagentKit1,
        ReagentKit2
    }

    /// <summary>
    /// EmaAuto is zero, so an uninitialized ModelType reads as EmaAuto.
    /// </summary>
    public enum ModelType
    {
        EmaAuto,
        EmaThreshold,
        Experimental
    }
}
