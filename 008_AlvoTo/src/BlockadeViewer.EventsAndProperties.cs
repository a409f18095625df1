/*
 * Holds the viewer form's public events and properties, and the handlers that add data sets,
 * export traces, close the form and restyle charts. Records enter through the two AddRecords
 * overloads. These give each record an ID, build any missing histograms with CheckHistograms,
 * adjust filters when the size mode differs, and then notify subscribers through OnUIOpen and
 * OnFiltersEnabled. The _ignoreGraphSettingsChanges flag is shared state: GraphSettingsVisible and
 * the closing handler set it so that the graph setting handlers below return early while controls
 * change. The CSV exports write through the _output writer field, and CloseOutput releases that
 * writer before each new export.
 */
namespace AlvoTo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;
    using ProcessPrivileges;
    using DevComponents.DotNetBar;
    using DevComponents.DotNetBar.Controls;
    using DevComponents.DotNetBar.SuperGrid;
    using DevComponents.DotNetBar.SuperGrid.Style;
    using DevComponents.Editors;
    using Nevron.Chart;
    using Nevron.GraphicsCore;
    using AlvoTo.Properties;
    using SyvoVik;
    using SyvoVik.aData.Dialogs;
    using SyvoVik.Part11;
    using ProtoBuf;
    using SignalProcessor;
    using SmartAssembly.ReportUsage;
    using SaveRecord = SyvoVik.SaveRecord;

    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Subscribers are notified through these events. The methods below raise only OnUIOpen,
        /// OnFiltersEnabled and OnProcessList, and each one is null-checked before it is raised.
        /// </summary>
        public event Alert OnBlockadePlotClose;
        public event Alert YAxisModeChanged;
        public event EventHandler OnClosed;
        public event Alert OnDurationHistogramClose;
        public event Alert OnChargeHistogramClose;
        public event Alert OnDurationVFwhmPlotClose;
        public event FiltersEnabled OnFilterInverted;
        public event FiltersEnabled OnFilterOn;
        public event FiltersEnabled OnFiltersEnabled;
        public event Alert OnFWHMHistogramClose;
        public event Alert OnMeanDurationRatePlotClose;
        public event Alert OnFullTracePlotClose;
        public event Alert OnZoomTracePlotClose;
        public event Alert OnRMSTracePlotClose;
        public event Alert OnMeanSizeRatePlotClose;
        public event Alert OnApertureStoreChanged;
        public event Alert OnElectrolyteStoreChanged;
        public event Alert OnParticleRatePlotClose;
        public event Alert OnChargeRatePlotClose;
        public event Alert OnCumulativeChargePlotClose;
        public event Alert OnChargeDurationPlotClose;
        public event ProcessList OnProcessList;
        public event Flag OnResultsLoadedChange;
        public event Flag OnGraphsOpenChange;
        public event Flag OnSignChanged;
        public event Alert OnSizeHistogramClose;
        public event Alert OnSizevDurationPlotClose;
        public event Alert OnSizevDurationDensityPlotClose;
        public event Alert OnChargevSizePlotClose;
        public event Alert OnDurationvChargePlotClose;
        public event Alert OnSizeVFwhmPlotClose;
        public event Alert OnSizevFWHMPlotClose;
        public event FiltersEnabled OnUIOpen;

        /// <summary>
        /// Reads the settings bar's visibility, and shows or hides the bar and its dock site
        /// together. While it toggles them, the ignore flag makes the graph setting handlers return
        /// without acting.
        /// </summary>
        public bool GraphSettingsVisible
        {
            get { return graphSettingsBar.Visible; }
            set
            {
                _ignoreGraphSettingsChanges = true;
                // Width is forced to 268 pixels only when showing; hiding leaves both widths as
                // they were.
                if (value)
                {
                    dockSite2.Width = 268;
                    graphSettingsBar.Width = 268;
                }
                graphSettingsBar.Visible = dockSite2.Visible = value;
                _ignoreGraphSettingsChanges = false;
            }
        }

        public bool Part11Compliant { get; set; }

        public bool AutoSaveChanges { get; set; }

        public bool MeanDurationFwhmPlot { get; set; }

        public RichTextBox SummaryWindow { get; private set; }

        public TraceSummaryStream TraceData { get; set; }

        public bool LockedOut { get; set; }

        /// <summary>
        /// Backed directly by the analysis model's ReportSizeAsVolume, so the form does not keep
        /// its own copy of this value.
        /// </summary>
        public bool UseVolumeForSize
        {
            get { return AnalysisSettingsForm.AnalysisModel.ReportSizeAsVolume; }
            set
            {
                // Assigning the current value is a no-op, which avoids a full recompute of
                // histograms, stats and graphs.
                if (value != AnalysisSettingsForm.AnalysisModel.ReportSizeAsVolume)
                {
                    AnalysisSettingsForm.AnalysisModel.ReportSizeAsVolume = value;
                    // Filter and bin recalculation depends on loaded records, so it is skipped
                    // when none are open; the views below are refreshed in every case.
                    if (DataRecordCount() > 0)
                    {
                        UpdateFiltersInBlockadeRecords();
                        UpdateSizeBinSettingsForVolume();
                    }
                    UpdateHistograms();
                    UpdateStats();
                    UpdateGraphs();
                }
            }
        }

        public bool CurrentGroupSigned { get; set; }

        public bool CurrentGroupIsGoldStandard
        {
            // False when there is no target group or it has no assistant, so callers need no null
            // checks of their own.
            get { return _targetAnalysisGroup != null && _targetAnalysisGroup.Assistant != null && _targetAnalysisGroup.Assistant.Assistant == AssistantType.GoldStandard; }
        }

        public Part11.Login Login { get; set; }

        public IAuditTrail Audit { get; set; }

        private BlockadeStats DataStats { get; set; }

        public string DataDirectory { get; set; }

        /// <summary>
        /// Adds one loaded data set and returns false for a null record, a missing event record,
        /// the data-set limit or any exception. The limit test compares the count before this
        /// record with N. The views are reset and the events raised even when the limit rejects the
        /// record; in that case OnFiltersEnabled receives false.
        /// </summary>
        private bool AddRecords(BlockadeViewerRecord record)
        {
            var success = true;
            if (record == null || record.EventRecord == null)
            {
                return false;
            }
            try
            {
                if (DataRecordCount() <= N)
                {
                    // The event record takes its ID from its sample's GUID before disambiguation,
                    // so the ID is in place when MakeEventRecordNonAmbiguous runs.
                    record.EventRecord.DeID = record.EventRecord.DeSampleRecord.SrGuid;
                    MakeEventRecordNonAmbiguous(record.EventRecord);
                    // Cleared after the ID and disambiguation edits, so those edits alone do not
                    // mark the record modified; the closing audit picks its wording from this
                    // flag.
                    record.EventRecord.DeModified = false;
                    CheckHistograms(record);

                    // A calibrated record saved in the other size mode (volume versus diameter) is
                    // switched to the current mode and its filters are recomputed. Uncalibrated
                    // records are left as they are.
                    if (record.EventRecord.DeCalibrated && record.EventRecord.DeUseVolumeForSize != UseVolumeForSize)
                    {
                        record.EventRecord.DeUseVolumeForSize = UseVolumeForSize;
                        UpdateFiltersInBlockadeRecord(record);
                    }
                    // Set from each added record, so after several additions it reflects the most
                    // recent one.
                    QMicro = record.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro; 
                    UpdateStats(record, true);
                    
                }
                else
                {
                    MessageBoxEx.Show(this, "Limit of " + N + " Open data sets reached.  Please process the current data sets and then open and process any further data sets in a new session", "Data set limit", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    success = false;
                }

                ResetViews();

                if (DataRecordCount() > 0 && OnUIOpen != null)
                {
                    OnUIOpen(true);
                }

                if (OnFiltersEnabled != null)
                {
                    OnFiltersEnabled(success);
                }
            }
            catch (OutOfMemoryException)
            {
                MessageBoxEx.Show("The system does not have enough available memory to complete this operation", "Out of Memory", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            catch (Exception ex)
            {
                HandleError("",ex,false);

                return false;
            }
            return success;
        }

        /// <summary>
        /// Adds every record of a loaded group until the count reaches N; at that point it warns
        /// once and stops with break. Records already added stay in place. OnFiltersEnabled is
        /// raised with true even when the limit stopped the loop, and the method's false result
        /// carries that case.
        /// </summary>
        private bool AddRecords(AnalysisGroup group)
        {
            var success = true;

            try
            {
                foreach (var blockadeViewerRecord in group.Data)
                {
                    if (DataRecordCount() < N)
                    {
                       
                        blockadeViewerRecord.EventRecord.DeID = blockadeViewerRecord.EventRecord.DeSampleRecord.SrGuid;
                        MakeEventRecordNonAmbiguous(blockadeViewerRecord.EventRecord);
                        CheckHistograms(blockadeViewerRecord);
                        // Here stats are updated only for calibrated records whose size mode had
                        // to change; other records go through the ID and histogram steps only.
                        if (blockadeViewerRecord.EventRecord.DeCalibrated && blockadeViewerRecord.EventRecord.DeUseVolumeForSize != UseVolumeForSize)
                        {
                            blockadeViewerRecord.EventRecord.DeUseVolumeForSize = UseVolumeForSize;
                            UpdateFiltersInBlockadeRecord(blockadeViewerRecord);
                            UpdateStats(blockadeViewerRecord, false);
                        }
                    }
                    else
                    {
                        MessageBoxEx.Show(this, "Limit of " + N + " Open data sets reached.  Please process the current data sets and then open and process any further data sets in a new session", "Data set limit", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        success = false;
                        break;
                    }
                }

                // Runs even after the limit break, so the group's chart styles exist before any
                // style update touches them.
                MakeSureGroupChartStylesAreNotNull(group);
                if (DataRecordCount() > 0 && OnUIOpen != null)
                {
                    OnUIOpen(true);
                }

                if (OnFiltersEnabled != null)
                {
                    OnFiltersEnabled(true);
                }
            }
            catch (OutOfMemoryException)
            {
                MessageBoxEx.Show("The system does not have enough available memory to complete this operation", "Out of Memory", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            catch (Exception ex)
            {
                HandleError("",ex,false);

                return false;
            }
            return success;
        }

        /// <summary>
        /// Confirms discarding unsaved changes unless the user is locked out, audits the unloading
        /// of groups and files, and then removes the temp folder. Answering No cancels the close
        /// before any audit entry is written.
        /// </summary>
        private void BlockadeViewer_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                // Set first so that control changes during teardown do not run the graph setting
                // handlers.
                _ignoreGraphSettingsChanges = true;
                if (!LockedOut && ModifiedDataExists())
                {
                    if (MessageBoxEx.Show("Unsaved changes to data files exist. Are you sure you want to close the software?", "Discard Modified Data?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        e.Cancel = true;
                        return;
                    }
                }
                // Walks backwards so RemoveAt(i) does not shift groups still to be visited. The
                // records of every group are audited; the group at index 0, the built-in default
                // group, is itself never audited or removed here.
                for (var i = _analysisGroups.Count - 1; i >= 0; i--)
                {
                    var group = _analysisGroups[i];
                    // Chooses the group message from ContainsModifiedData and each file message
                    // from DeModified, so the audit trail records whether unsaved edits were
                    // discarded.
                    var str = group.ContainsModifiedData ? "Group closed without saving data changes" : "Group closed";
                    if (i > 0)
                        Audit.WriteEvent(Login.UserID, DateTime.Now, str, "user", group.ID);
                    foreach (var record in group.Data)
                    {
                        str = record.EventRecord.DeModified ? "Data file unloaded without saving data changes" : "Data file unloaded";
                        Audit.WriteEvent(Login.UserID, DateTime.Now, str, "user", record.EventRecord.DeID);
                    }
                    if (i > 0)
                        _analysisGroups.RemoveAt(i);
                }
                // Deletes the per-session temp folder "belvonia" under the system temp path. Its
                // contents are cleared first and then the folder is removed recursively.
                var tempPath = Path.GetTempPath();
                var tempFolderName = "belvonia";
                {
                    char directorySeparatorChar = Path.DirectorySeparatorChar;
                    var path = tempPath + tempFolderName + directorySeparatorChar;
                    if (Directory.Exists(path))
                    {
                        FileProcessor.DeleteContents(path);
                        Directory.Delete(path, true);
                    }
                }
            }
            catch
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Moves the target group's current record one place up. Usage is reported only when
        /// improvement data collection is enabled.
        /// </summary>
        private void ButtonItem103Click(object sender, EventArgs e)
        {
            MoveDataSetUp(_targetAnalysisGroup.CurrentRecord);
            if (Settings.Default.CollectImprovementData)
            {
                UsageCounter.ReportUsage(Features.ChangedOrder.ToString());
            }
        }

        /// <summary>
        /// Moves the target group's current record one place down; it reports the same usage
        /// feature as the move up.
        /// </summary>
        private void ButtonItem104Click(object sender, EventArgs e)
        {
            MoveDataSetDown(_targetAnalysisGroup.CurrentRecord);
            if (Settings.Default.CollectImprovementData)
            {
                UsageCounter.ReportUsage(Features.ChangedOrder.ToString());
            }
        }

        /// <summary>
        /// Exports the trace of the data set currently selected in the blockade binding source as a
        /// two-column CSV of time and signal.
        /// </summary>
        private void ButtonItem105Click(object sender, EventArgs e)
        {
            var path = "";
            try
            {
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = "CSV | *.csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    path = saveFileDialog1.FileName;
                    // The extension comparison is exact and case-sensitive, so "run.txt" becomes
                    // "run.txt.csv" and "run.CSV" becomes "run.CSV.csv".
                    if (System.IO.Path.GetExtension(path) != ".csv")
                    {
                        path = path + ".csv";
                    }
                    // Releases any writer left from an earlier export before the field is replaced
                    // by a new one.
                    CloseOutput();
                    _output = new StreamWriter(new BufferedStream(new FileStream(path, FileMode.Create, System.IO.FileAccess.Write)));
                    // With no current item the file is still created but stays empty, with no
                    // header.
                    if (blockadeDataStreamBindingSource != null && blockadeDataStreamBindingSource.Current != null)
                    {
                        // Chooses a field separator that cannot clash with the decimal mark. Where
                        // the current culture prints 11.245 as "11,245", the separator is ';';
                        // otherwise it is ','.
                        var token = Convert.ToString(11.245).Contains(",") ? ';' : ',';
                        _output.WriteLine("Time" + token + "Trace Value");
                        var datas = (Blockade)blockadeDataStreamBindingSource.Current;
                        foreach (var data in datas.BlockadeData)
                        {
                            _output.WriteLine("{0}{1}{2}", data.EdrTime, token, data.EdrSignal);
                        }
                    }
                    CloseOutput();
                }
            }
            catch (UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location (" + System.IO.Path.GetDirectoryName(path) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (IOException)
            {
                MessageBoxEx.Show("The application cannot save to the selected file(" + path + ") please check that this file is not locked or already open", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Exports the target group's current record to CSV through FileProcessor. It returns
        /// without showing a dialog when no save record or current event record is selected.
        /// </summary>
        private void ButtonItem106Click(object sender, EventArgs e)
        {
            if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null
                || _targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null
                || _targetAnalysisGroup.CurrentRecord.EventRecord == null)
            {
                return;
            }
            var current = _targetAnalysisGroup.CurrentRecord;
            saveFileDialog1.InitialDirectory = System.IO.Path.GetDirectoryName(current.EventRecord.DeFileName);
            try
            {
                // Suggests the record's label, made safe for file names, as the default name. An
                // empty label, or a label that cannot be converted, leaves the name blank.
                saveFileDialog1.FileName = (!String.IsNullOrEmpty(current.EventRecord.DeLabel)) ? TextCoverter.MakeSafe(current.EventRecord.DeLabel) : "";
            }
            catch
            {
                saveFileDialog1.FileName = "";
            }
            saveFileDialog1.Filter = "CSV | *.csv";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // Sets the shared _token field with the same culture test as the trace export.
                _token = Convert.ToString(11.245).Contains(",") ? ';' : ',';
                // ChangeExtension replaces any extension the user typed, so "run.txt" is saved as
                // "run.csv".
                FileProcessor.OuputBlockadeFileData(current, System.IO.Path.ChangeExtension(saveFileDialog1.FileName, "csv"));
            }
            // Usage is reported whether or not the dialog was confirmed.
            if (Settings.Default.CollectImprovementData)
            {
                UsageCounter.ReportUsage(Features.TraceData.ToString());
            }
        }

        /// <summary>
        /// Passes the queued unprocessed files to subscribers, and then empties the queue and
        /// refreshes its binding.
        /// </summary>
        private void ButtonItem13Click(object sender, EventArgs e)
        {
            try
            {
                if (OnProcessList != null && _unprocessedFiles != null && _unprocessedFiles.Count > 0)
                {
                    // The handlers run before the clear, so they see the full list; clearing first
                    // would hand them an empty one.
                    OnProcessList(_unprocessedFiles);
                    _unprocessedFiles.Clear();
                    unprocessedRecordBindingSource.ResetBindings(false);
                }
            }
            catch (Exception ex)
            {
                HandleError("",ex,false);
            }
        }

        /// <summary>
        /// Shows the print preview of the particle rate plot; a failure goes to HandleError and
        /// does not propagate.
        /// </summary>
        private void ButtonItem71Click(object sender, EventArgs e)
        {
            try
            {
                _particleRatePlotPrintManager.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                HandleError("",ex,false);
            }
        }

        /// <summary>
        /// Shows the print preview of the mean duration rate plot, with the same error handling.
        /// </summary>
        private void ButtonItem85Click(object sender, EventArgs e)
        {
            try
            {
                _meanDurationRatePlotPrintManager.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                HandleError("",ex,false);
            }
        }

        /// <summary>
        /// Builds whichever of the record's size, duration, charge and FWHM histograms are missing,
        /// and fills each new one at once. Existing histograms are kept unchanged.
        /// </summary>
        private void CheckHistograms(BlockadeViewerRecord record)
        {
            if (record == null)
            {
                return;
            }
            if (record.BvrSizeHistogram == null)
            {
                var histogram = new MagnitudeHistogram
                {
                    CalcRate = true,
                    CalcRateOnTimePeriod = IsSizeHistogramUsingRateTimeBasis(),
                    ParticleCountAverage = SizeHistogramParticleCountAverage(),
                    TimePeriodAverage = SizeHistogramTimePeriodAverage(),
                    UsesResistiveBlockades = true
                };
                // A stored size bin size is used only when it is positive and was saved in the
                // current size mode; otherwise the bins are auto-sized. For example, a stored 50
                // in matching mode gives fixed bins of 50, while 0, or a 50 saved in the other
                // mode, gives auto bins.
                if (record.EventRecord.DeSizeHistogramBinSize <= 0.0 || record.EventRecord.DeUseVolumeForSize != UseVolumeForSize)
                {
                    histogram.AutoBinSize = true;
                }
                else
                {
                    histogram.AutoBinSize = false;
                    histogram.BinSize = record.EventRecord.DeSizeHistogramBinSize;
                    histogram.BinCount = -1;
                }
                // Uncalibrated records are histogrammed without size values.
                histogram.UseSize = record.EventRecord.DeCalibrated;
                record.BvrSizeHistogram = histogram;
                UpdateSizeHistogram(record);
            }
            if (record.BvrDurationHistogram == null)
            {
                var duration = new DurationHistogram
                {
                    CalcRate = true,
                    CalcRateOnTimePeriod = IsDurationHistogramUsingRateTimeBasis(),
                    ParticleCountAverage = DurationHistogramParticleCountAverage(),
                    TimePeriodAverage = DurationHistogramTimePeriodAverage(),
                    UsesResistiveBlockades = true
                };
                // Same rule as the size histogram, without the mode test: a stored bin size of 0
                // or less selects automatic binning.
                if (record.EventRecord.DeDurationHistogramBinSize <= 0.0)
                {
                    duration.AutoBinSize = true;
                }
                else
                {
                    duration.AutoBinSize = false;
                    duration.BinCount = -1;
                    duration.BinSize = record.EventRecord.DeDurationHistogramBinSize;
                }
                record.BvrDurationHistogram = duration;
                UpdateDurationHistogram(record);
            }
            if (record.BvrChargeHistogram == null)
            {
                // The charge histogram takes its rate settings and its stored bin size from the
                // duration histogram's settings.
                var duration = new ChargeHistogram
                {
                    CalcRate = true,
                    CalcRateOnTimePeriod = IsDurationHistogramUsingRateTimeBasis(),
                    ParticleCountAverage = DurationHistogramParticleCountAverage(),
                    TimePeriodAverage = DurationHistogramTimePeriodAverage(),
                    UsesResistiveBlockades = true
                };
                if (record.EventRecord.DeDurationHistogramBinSize <= 0.0)
                {
                    duration.AutoBinSize = true;
                }
                else
                {
                    duration.AutoBinSize = false;
                    duration.BinCount = -1;
                    duration.BinSize = record.EventRecord.DeDurationHistogramBinSize;
                }
                record.BvrChargeHistogram = duration;
                UpdateChargeHistogram(record);
            }
            if (record.BvrFwhmHistogram == null)
            {
                // Rate settings also come from the duration histogram, but the bin size comes from
                // the record's own FWHM value.
                var fwhmHistogram = new FWHMHistogram
                {
                    CalcRate = true,
                    CalcRateOnTimePeriod = IsDurationHistogramUsingRateTimeBasis(),
                    ParticleCountAverage = DurationHistogramParticleCountAverage(),
                    TimePeriodAverage = DurationHistogramTimePeriodAverage(),
                    UsesResistiveBlockades = true
                };
                if (record.EventRecord.DeFwhmHistogramBinSize <= 0.0)
                {
                    fwhmHistogram.AutoBinSize = true;
                }
                else
                {
                    fwhmHistogram.AutoBinSize = false;
                    fwhmHistogram.BinCount = -1;
                    fwhmHistogram.BinSize = record.EventRecord.DeFwhmHistogramBinSize;
                }
                record.BvrFwhmHistogram = fwhmHistogram;
                UpdateFwhmHistogram(record);
            }
        }

        /// <summary>
        /// Deep-copies a filter list by serializing it to memory with protobuf and reading it back.
        /// Afterwards the four comparison fields of each limit are copied from the source by index,
        /// so the clone carries the source's values for them whatever the round trip kept. An empty
        /// list yields an empty clone.
        /// </summary>
        private static List<BlockadeFilter> CloneFilters(List<BlockadeFilter> list)
        {
            List<BlockadeFilter> clonedList;
            using(var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, list);
                stream.Position = 0L;
                clonedList = Serializer.Deserialize<List<BlockadeFilter>>(stream);
            }
            for (var i = 0; i < clonedList.Count; i++)
            {
                // The copy runs only where both the clone and the source have the limit object, so
                // a null limit on either side is skipped, not dereferenced.
                if (i < list.Count && clonedList[i].BfDuration != null && list[i].BfDuration != null)
                {
                    clonedList[i].BfDuration.LtType = list[i].BfDuration.LtType;
                    clonedList[i].BfDuration.LtEqual = list[i].BfDuration.LtEqual;
                    clonedList[i].BfDuration.LtGreaterThan = list[i].BfDuration.LtGreaterThan;
                    clonedList[i].BfDuration.LtLessThan = list[i].BfDuration.LtLessThan;
                }
                if (i < list.Count && clonedList[i].BfFwhm != null && list[i].BfFwhm != null)
                {
                    clonedList[i].BfFwhm.LtType = list[i].BfFwhm.LtType;
                    clonedList[i].BfFwhm.LtEqual = list[i].BfFwhm.LtEqual;
                    clonedList[i].BfFwhm.LtGreaterThan = list[i].BfFwhm.LtGreaterThan;
                    clonedList[i].BfFwhm.LtLessThan = list[i].BfFwhm.LtLessThan;
                }
                if (i < list.Count && clonedList[i].BfSize != null && list[i].BfSize != null)
                {
                    clonedList[i].BfSize.LtType = list[i].BfSize.LtType;
                    clonedList[i].BfSize.LtEqual = list[i].BfSize.LtEqual;
                    clonedList[i].BfSize.LtGreaterThan = list[i].BfSize.LtGreaterThan;
                    clonedList[i].BfSize.LtLessThan = list[i].BfSize.LtLessThan;
                }
                if (i < list.Count && clonedList[i].BfTime != null && list[i].BfTime != null)
                {
                    clonedList[i].BfTime.LtType = list[i].BfTime.LtType;
                    clonedList[i].BfTime.LtEqual = list[i].BfTime.LtEqual;
                    clonedList[i].BfTime.LtGreaterThan = list[i].BfTime.LtGreaterThan;
                    clonedList[i].BfTime.LtLessThan = list[i].BfTime.LtLessThan;
                }
            }
            return clonedList;
        }

        /// <summary>
        /// Closes each plot and histogram in turn, then makes a single visibility-change call with
        /// null event args so dependent UI is refreshed once.
        /// </summary>
        private void CloseAllGraphs()
        {
            CloseDurationHistogram();
            CloseChargeHistogram();
            CloseDurationVFwhmPlot();
            CloseDurationvsSizePlot();
            CloseChargevSizePlot();
            CloseChargevDurationPlot();
            CloseFwhmHistogram();
            CloseFWHMvsSizePlot();
            CloseMeanDurationRatePlot();
            CloseFullTracePlot();
            CloseZoomTracePlot();
            CloseRMSTracePlot();
            CloseBlockadeTracePlot();
            CloseMeanSizeRatePlot();
            CloseParticleRatePlot();
            CloseSizeHistogram();
            ChartDocumentVisibleChanged(this, null);
        }

        /// <summary>
        /// Flushes and disposes the export writer. A failed flush is swallowed on its own so that
        /// Dispose still runs. The field is not cleared, so a later call disposes the same writer
        /// again.
        /// </summary>
        public void CloseOutput()
        {
            try
            {
                if (_output != null)
                {
                    try
                    {
                        _output.Flush();
                    }
                    catch
                    {
                    }
                    _output.Dispose();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Applies one label text style to the Y axes of all twelve group chart styles. All twelve
        /// receive the same object instance, so a later change to it shows on every chart.
        /// </summary>
        private void UpdateGroupYAxisLabelsFontStyle(AnalysisGroup group, NTextStyle currentStyle)
        {
            if (group == null || currentStyle == null)
            {
                return;
            }
            // Creates any missing chart styles so none of the assignments below meets a null.
            MakeSureGroupChartStylesAreNotNull(group);
            group.ChargevSizeStyle.YAxis.LabelTextStyle = currentStyle;
            group.DurationHistogramStyle.YAxis.LabelTextStyle = currentStyle;
            group.DurationVFwhmStyle.YAxis.LabelTextStyle = currentStyle;
            group.DurationVSizeStyle.YAxis.LabelTextStyle = currentStyle;
            group.DurationvChargeStyle.YAxis.LabelTextStyle = currentStyle;
            group.FwhmHistogramStyle.YAxis.LabelTextStyle = currentStyle;
            group.FwhmVSizeStyle.YAxis.LabelTextStyle = currentStyle;
            group.MeanDurationPlotStyle.YAxis.LabelTextStyle = currentStyle;
            group.MeanSizePlotStyle.YAxis.LabelTextStyle = currentStyle;
            group.ParticleRateStyle.YAxis.LabelTextStyle = currentStyle;
            group.SizeHistogramStyle.YAxis.LabelTextStyle = currentStyle;
            group.ChargeHistogramStyle.YAxis.LabelTextStyle = currentStyle;
        }

        /// <summary>
        /// Sets the same Y axis position on all twelve group chart styles; null style objects are
        /// created first.
        /// </summary>
        private void UpdateGroupYAxisTitlePosition(AnalysisGroup group, int pos)
        {
            if (group == null)
            {
                return;
            }
            MakeSureGroupChartStylesAreNotNull(group);
            group.ChargevSizeStyle.YAxis.Position = pos;
            group.DurationHistogramStyle.YAxis.Position = pos;
            group.DurationVFwhmStyle.YAxis.Position = pos;
            group.DurationVSizeStyle.YAxis.Position = pos;
            group.DurationvChargeStyle.YAxis.Position = pos;
            group.FwhmHistogramStyle.YAxis.Position = pos;
            group.FwhmVSizeStyle.YAxis.Position = pos;
            group.MeanDurationPlotStyle.YAxis.Position = pos;
            group.MeanSizePlotStyle.YAxis.Position = pos;
            group.ParticleRateStyle.YAxis.Position = pos;
            group.SizeHistogramStyle.YAxis.Position = pos;
            group.ChargeHistogramStyle.YAxis.Position = pos;
        }

        /// <summary>
        /// Saves the legend position at once, and redraws unless graph updates are suppressed by
        /// _noGraphUpdates.
        /// </summary>
        private void UpdateLegendPostionsTo(string p)
        {
            Settings.Default.LegendPosition = p;
            Settings.Default.Save();
            if (!_noGraphUpdates)
            {
                UpdateGraphs();
            }
            if (Settings.Default.CollectImprovementData)
            {
                UsageCounter.ReportUsage(Features.GraphStyler.ToString());
            }
        }

        /// <summary>
        /// Converts the target group's archive to the current raw data format on a thread pool
        /// thread while a modal progress window is shown.
        /// </summary>
        private void UpgradeCurrentArchive()
        {
            try
            {
                using (_pWin = new ProgressWindow())
                {
                    // The progress window's button is hidden, so the dialog offers no button
                    // during the conversion.
                    _pWin.ButtonVisible(false);
                    using (var archive = new SolFS.SolFSStorage { FileName = _targetAnalysisGroup.FileName, PageSize = 0x10000 })
                    {
                        var data = new Archive.RawDataUpdateTarget
                        {
                            ProgressWindow = _pWin,
                            Archive = archive
                        };
                        ThreadPool.QueueUserWorkItem(Archive.IdfsFormatConverter.UpdateRawData, data);
                        _pWin.StartPosition = FormStartPosition.CenterParent;
                        // ShowDialog blocks here, keeping the archive open while the pool thread
                        // works; both the archive and the window are disposed only after the
                        // dialog closes.
                        _pWin.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        private void upgradeDataFormatButton_Click(object sender, EventArgs e)
        {
            UpgradeCurrentArchive();
        }

        /// <summary>
        /// Saves whether image export uses the on-screen size; checked disables the resolution,
        /// width and height inputs, and unchecked enables them.
        /// </summary>
        private void useDisplayDimensionsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_ignoreGraphSettingsChanges)
            {
                return;
            }
            if (useDisplayDimensionsCheckBox.Checked)
            {
                Settings.Default.ImageExportUseDisplayDimensions = true;
                exportResolutionInput.Enabled = exportWidthInput.Enabled = exportHeightInput.Enabled = false;
            }
            else
            {
                Settings.Default.ImageExportUseDisplayDimensions = false;
                exportResolutionInput.Enabled = exportWidthInput.Enabled = exportHeightInput.Enabled = true;
            }
            Settings.Default.Save();

            if (Settings.Default.CollectImprovementData)
            {
                UsageCounter.ReportUsage(Features.GraphStyler.ToString());
            }
        }

        /// <summary>
        /// Lets the user pick the Y axis label font, starting from the font of the first chart on
        /// the chart being edited, and applies it to every chart style of the target group.
        /// </summary>
        private void yAxisLabelFontButton_Click(object sender, EventArgs e)
        {
            if (_ignoreGraphSettingsChanges)
            {
                return;
            }
            var currentStyle = new NTextStyle();
            // Without an edited chart the dialog opens with its previous font, and a default text
            // style is used.
            if (_currentEditChart != null && _currentEditChart.Charts != null && _currentEditChart.Charts.Count > 0)
            {
                var scaleConfigurator = (NStandardScaleConfigurator)((NNumericScaleConfigurator)_currentEditChart.Charts[0].Axis(StandardAxis.PrimaryY).ScaleConfigurator);
                currentStyle = scaleConfigurator.LabelStyle.TextStyle;
                fontDialog1.Font = new Font(currentStyle.FontStyle.Name, currentStyle.FontStyle.EmSize.Value);
            }
            if (fontDialog1.ShowDialog(this) == DialogResult.OK)
            {
                currentStyle.FontStyle = new NFontStyle(fontDialog1.Font);
                UpdateGroupYAxisLabelsFontStyle(_targetAnalysisGroup, currentStyle);
                // Signed groups are restyled but not flagged as modified.
                if (_targetAnalysisGroup != null && !_targetAnalysisGroup.Signed)
                {
                    _targetAnalysisGroup.ContainsModifiedData = true;
                }
                UpdateGraphs();
                RenderTree(false);
                // The preview button shows the chosen family at a fixed 11 points, whatever size
                // was picked.
                yAxisLabelFont.Font = new Font(fontDialog1.Font.FontFamily, 11f);
                yAxisLabelFont.Refresh();
            }
            // Usage is reported even when the font dialog was cancelled.
            if (Settings.Default.CollectImprovementData)
            {
                UsageCounter.ReportUsage(Features.GraphStyler.ToString());
            }
        }
    }
}
