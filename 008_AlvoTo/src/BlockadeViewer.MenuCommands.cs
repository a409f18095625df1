/*
 * Click handlers for the viewer form's menu and ribbon buttons. They print, preview, set up pages,
 * save and export images, and export CSV for the rate plots. They also manage analysis groups
 * (clear, save, rename, delete), move through the data stream and unprocessed record lists, and
 * hand unprocessed files on for processing. Group changes write an audit entry for each affected
 * group and record. Throughout, index 0 of _analysisGroups is treated as the default group, and
 * _targetAnalysisGroup is the group the rename and delete handlers act on. The CSV exports share
 * the _output writer field and saveFileDialog1, so each closes any earlier writer before opening a
 * new one.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.Drawing.Drawing2D;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Timers;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using AlvoTo.Part11;
using AlvoTo.Properties;
using SyvoVik;
using SyvoVik.Part11;
using Microsoft.VisualBasic.FileIO;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using ProcessPrivileges;
using SearchOption = Microsoft.VisualBasic.FileIO.SearchOption;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Opens page setup for the particle rate plot's print manager. As in the other plot
        /// handlers here, any exception goes to HandleError instead of escaping the click event.
        /// </summary>
        private void buttonItem73_Click(object sender, EventArgs e)
        {
            try
            {
                _particleRatePlotPrintManager.ShowPageSetupDialog();
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Saves the mean size rate plot through the shared SaveImage helper. The next handler
        /// exports the same chart through ExportImage.
        /// </summary>
        private void buttonItem74_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_meanSizeRatePlot);
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        private void buttonItem75_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_meanSizeRatePlot);
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Prints the mean size rate plot straight away, with no preview or print dialog first.
        /// </summary>
        private void buttonItem76_Click(object sender, EventArgs e)
        {
            try
            {
                _meanSizeRatePlotPrintManager.Print();
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Writes the mean size rate plot data to a CSV file the user picks. If the dialog is
        /// cancelled, nothing is opened or written.
        /// </summary>
        private void buttonItem77_Click(object sender, EventArgs e)
        {
            // Declared outside the try so the catch blocks can name the file. It stays empty until
            // the user confirms a path.
            var fileName = "";
            try
            {
                // Clearing FileName stops the shared dialog from offering whatever path it last
                // held, possibly from another export.
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = @"CSV | *.csv";

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    fileName = saveFileDialog1.FileName;
                    // The extension check is case-sensitive. "data" becomes "data.csv", "data.csv"
                    // is kept, and "data.CSV" becomes "data.CSV.csv".
                    if (Path.GetExtension(fileName) != ".csv")
                    {
                        fileName += ".csv";
                    }

                    // Any writer still held in the shared _output field is closed before the field
                    // is replaced, so the earlier stream is not left open.
                    CloseOutput();
                    // FileMode.Create truncates an existing file of the same name. Because of the
                    // buffered layer, written text may stay in memory until the writer is closed.
                    _output = new StreamWriter(
                        new BufferedStream(
                            new FileStream(fileName, FileMode.Create, FileAccess.Write)
                            )
                    );

                    ExportMeanSizeRatePlotCsv(_output);

                    // Closing here releases the file at once. If the export throws first, this
                    // line is skipped, and the writer stays in _output until the next CloseOutput
                    // call.
                    CloseOutput();
                }
            }
            catch (UnauthorizedAccessException)
            {
                // UnauthorizedAccessException is reported with the directory of fileName. If no
                // path was chosen yet, that part of the message is blank.
                MessageBoxEx.Show(
                    @"The application cannot save to the current file location (" +
                    Path.GetDirectoryName(fileName) +
                    @") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location",
                    @"Cannot save files",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
            catch (IOException)
            {
                // Other IOExceptions, such as a file locked by another program, are reported with
                // the full file name. The general Exception catch must stay after these two
                // specific ones.
                MessageBoxEx.Show(
                    @"The application cannot save to the selected file(" + fileName +
                    @") please check that this file is not locked or already open",
                    @"Cannot save files",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        private void buttonItem78_Click(object sender, EventArgs e)
        {
            try
            {
                _meanSizeRatePlotPrintManager.ShowPrintPreview();
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        private void buttonItem79_Click(object sender, EventArgs e)
        {
            try
            {
                _meanSizeRatePlotPrintManager.ShowPrintDialog();
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Removes the selected unprocessed record. The Count check keeps RemoveCurrent from
        /// running on an empty list, where there is no current item.
        /// </summary>
        private void buttonItem7_Click(object sender, EventArgs e)
        {
            try
            {
                if ((unprocessedRecordBindingSource != null) && (unprocessedRecordBindingSource.Count > 0))
                {
                    unprocessedRecordBindingSource.RemoveCurrent();
                }
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        private void buttonItem80_Click(object sender, EventArgs e)
        {
            try
            {
                _meanSizeRatePlotPrintManager.ShowPageSetupDialog();
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Saves the mean duration rate plot image, in the same way as the mean size handler above.
        /// </summary>
        private void buttonItem81_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_meanDurationRatePlot);
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        private void buttonItem82_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_meanDurationRatePlot);
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Prints the mean duration rate plot directly through its own print manager.
        /// </summary>
        private void buttonItem83_Click(object sender, EventArgs e)
        {
            try
            {
                _meanDurationRatePlotPrintManager.Print();
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Same CSV flow as the mean size export above, but the body comes from
        /// ExportMeanDurationRatePlotCsv. The catch blocks report failures in the same way.
        /// </summary>
        private void buttonItem84_Click(object sender, EventArgs e)
        {
            var fileName = "";
            try
            {
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = @"CSV | *.csv";

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    fileName = saveFileDialog1.FileName;
                    if (Path.GetExtension(fileName) != ".csv")
                    {
                        fileName += ".csv";
                    }

                    CloseOutput();
                    _output = new StreamWriter(
                        new BufferedStream(
                            new FileStream(fileName, FileMode.Create, FileAccess.Write)
                            )
                    );

                    ExportMeanDurationRatePlotCsv(_output);

                    CloseOutput();
                }
            }
            catch (UnauthorizedAccessException)
            {
                MessageBoxEx.Show(
                    @"The application cannot save to the current file location (" +
                    Path.GetDirectoryName(fileName) +
                    @") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location",
                    @"Cannot save files",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
            catch (IOException)
            {
                MessageBoxEx.Show(
                    @"The application cannot save to the selected file(" + fileName +
                    @") please check that this file is not locked or already open",
                    @"Cannot save files",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        private void buttonItem86_Click(object sender, EventArgs e)
        {
            try
            {
                _meanDurationRatePlotPrintManager.ShowPrintDialog();
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        private void buttonItem87_Click(object sender, EventArgs e)
        {
            try
            {
                _meanDurationRatePlotPrintManager.ShowPageSetupDialog();
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Saves the summary window's contents as RTF, offering "Run Statistics.rtf" as the default
        /// name. This handler has no try/catch, so a failure in SaveFile leaves the click handler
        /// uncaught.
        /// </summary>
        private void buttonItem89_Click(object sender, EventArgs e)
        {
            saveFileDialog1.FileName = @"Run Statistics.rtf";
            saveFileDialog1.Filter = @"RTF | *.rtf";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                SummaryWindow.SaveFile(saveFileDialog1.FileName);
            }

            // The usage report sits outside the dialog check, so it is sent even when the user
            // cancels the save.
            if (Settings.Default.CollectImprovementData)
            {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.FeatureExportRunStatisticsButton.ToString());
            }
        }

        /// <summary>
        /// Moves the data stream binding to its first item. The bound controls follow the new
        /// position.
        /// </summary>
        private void buttonItem8_Click(object sender, EventArgs e)
        {
            blockadeDataStreamBindingSource.MoveFirst();
        }

        /// <summary>
        /// Clears all loaded data. Groups are walked from the last down to index 1, so RemoveAt
        /// never shifts a group not yet visited. For example, with three groups, i=2 and then i=1
        /// are removed, and only the default group is left.
        /// </summary>
        private void buttonItem92_Click(object sender, EventArgs e)
        {
            for (var i = _analysisGroups.Count - 1; i > 0; i--)
            {
                var ag = _analysisGroups[i];
                // The group's closing audit entry records whether it was closed with unsaved
                // changes. Each record then gets its own unload entry, keyed by its DeID.
                var detail2 = ag.ContainsModifiedData ? "Group closed without saving data changes" : "Group closed";
                Audit.WriteEvent(Login.UserID, DateTime.Now, detail2, "user", ag.ID);
                foreach (var record in ag.Data)
                {
                    detail2 = record.EventRecord.DeModified
                        ? @"Data file unloaded without saving data changes"
                        : @"Data file unloaded";
                    Audit.WriteEvent(Login.UserID, DateTime.Now, detail2, "user",
                        record.EventRecord.DeID);
                }

                _analysisGroups.RemoveAt(i);
            }

            // The default group is never removed or audited as closed. Only its records are logged
            // as unloaded before its list is emptied.
            foreach (var record in _analysisGroups[0].Data)
            {
                var detail0 = record.EventRecord.DeModified
                    ? @"Data file unloaded without saving data changes"
                    : @"Data file unloaded";
                Audit.WriteEvent(Login.UserID, DateTime.Now, detail0, "user",
                    record.EventRecord.DeID);
            }

            // The list is cleared only after the audit loop, because that loop still needs to
            // enumerate the records. DataChanged and UpdateDataView then refresh the form to show
            // the empty state.
            _analysisGroups[0].Data.Clear();
            DataChanged();
            UpdateDataView();
            if (Settings.Default.CollectImprovementData)
            {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.FeatureClearDataButton.ToString());
            }
        }

        /// <summary>
        /// Saves the current group through SaveCurrentGroup(true). Usage is reported only if that
        /// call returns without throwing.
        /// </summary>
        private void SaveGroupButtonClick(object sender, EventArgs e)
        {
            try
            {
                SaveCurrentGroup(true);
                if (Settings.Default.CollectImprovementData)
                {
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.FeatureSaveGroupButton.ToString());
                }
            }
            catch (UnauthorizedAccessException)
            {
                // The message reads saveFileDialog1.FileName, so it shows whatever path the shared
                // dialog last held.
                MessageBoxEx.Show(
                    @"The application cannot save to the current file location (" +
                    Path.GetDirectoryName(saveFileDialog1.FileName) +
                    @") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location",
                    @"Cannot save files",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error
                );
            }
            catch (OutOfMemoryException)
            {
                // OutOfMemoryException gets its own message instead of the general error path.
                ShowOutOfMemoryMessage();
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Sends the unprocessed file list for processing, but only when something is subscribed to
        /// OnProcessList and the list is not empty. Otherwise the click does nothing.
        /// </summary>
        private void buttonItem95_Click(object sender, EventArgs e)
        {
            try
            {
                if (OnProcessList != null && ((_unprocessedFiles != null) && (_unprocessedFiles.Count > 0)))
                {
                    // The list is saved before the event is raised and cleared afterwards, so
                    // subscribers receive it in full. A subscriber that keeps the reference
                    // instead of copying it will later find it empty.
                    SaveUnprocessedFileList();
                    OnProcessList(_unprocessedFiles);
                    _unprocessedFiles.Clear();
                    // ResetBindings(false) tells bound controls that the items changed while the
                    // list's schema did not. The tree is then redrawn.
                    unprocessedRecordBindingSource.ResetBindings(false);

                    RenderTree(true);
                    if (Settings.Default.CollectImprovementData)
                    {
                        SmartAssembly.ReportUsage.UsageCounter.ReportUsage(
                            Features.FeatureSizeAndTimeDistributionsButton.ToString());
                    }
                }
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Opens the size histogram's editor.
        /// </summary>
        private void buttonItem97_Click(object sender, EventArgs e)
        {
            _sizeHistogram.ShowEditor();
        }

        /// <summary>
        /// Renames the target group using a dialog prefilled with its current label. Nothing
        /// changes if the dialog is cancelled or the label is left the same.
        /// </summary>
        private void RenameGroupButtonClick(object sender, EventArgs e)
        {
            var agr = new AnalysisGroupRename {GroupName = _targetAnalysisGroup.Label};
            if (agr.ShowDialog() == DialogResult.OK)
            {
                if (agr.Label != _targetAnalysisGroup.Label)
                {
                    // A group with an empty ID gets a new Guid, so the audit entries below refer
                    // to a real identifier.
                    if (_targetAnalysisGroup.ID == Guid.Empty)
                    {
                        _targetAnalysisGroup.ID = Guid.NewGuid();
                    }

                    // Renaming the default group turns it into a named group. A fresh empty
                    // default group is inserted at index 0, which pushes the target to index 1.
                    // Its records are then flagged as modified, because they now belong to a new
                    // group.
                    if (_targetAnalysisGroup == _analysisGroups[0])
                    {
                        var id = Guid.NewGuid();
                        _analysisGroups.Insert(0,
                            new AnalysisGroup
                            {
                                Data = new List<BlockadeViewerRecord>(),
                                Name = @"default",
                                Label = @"default",
                                NodeExpanded = true,
                                SamplesExpanded = true,
                                CalibrationExpanded = true,
                                ID = id
                            }
                        );
                        var detail = @"Default group moved to form analysis group called " + agr.Label;
                        Audit.WriteEvent(Login.UserID, DateTime.Now, detail, "data",
                            _targetAnalysisGroup.ID);
                        foreach (var br in _targetAnalysisGroup.Data)
                        {
                            br.EventRecord.DeModified = true;
                        }
                    }
                    else
                    {
                        // For any other group, the old label is quoted here. That is why the label
                        // is only overwritten after the audit entries are written.
                        var detail = @"Analysis group renamed from " + _targetAnalysisGroup.Label + " to " + agr.Label;
                        Audit.WriteEvent(Login.UserID, DateTime.Now, detail, "data",
                            _targetAnalysisGroup.ID);
                    }

                    foreach (var br in _targetAnalysisGroup.Data)
                    {
                        // Each record's move is audited against its sample record's SrGuid, not
                        // the DeID used by the unload entries.
                        var detail = @"Data moved to new analysis group [" + _targetAnalysisGroup.ID +
                                     "] called " + agr.Label;
                        Audit.WriteEvent(Login.UserID, DateTime.Now, detail, "data",
                            br.EventRecord.DeSampleRecord.SrGuid);
                    }

                    // Label takes the dialog's Label and Name takes its GroupName, two separate
                    // dialog properties. The group is then marked as holding modified data.
                    _targetAnalysisGroup.Label = agr.Label;
                    _targetAnalysisGroup.Name = agr.GroupName;
                    _targetAnalysisGroup.ContainsModifiedData = true;
                    RenderTree(true);
                    if (Settings.Default.CollectImprovementData)
                    {
                        SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.FeatureGroupRenaming.ToString());
                    }
                }
            }
        }

        private void DeleteGroupButtonClick(object sender, EventArgs e)
        {
            // Deleting the default group, or deleting when index 0 is null, returns without
            // changing anything.
            if (_analysisGroups[0] == null || _targetAnalysisGroup == _analysisGroups[0])
            {
                return;
            }

            // The records go back into the group at index 0 before the target is removed, so they
            // stay loaded and are not dropped. If the target is itself index 0, nothing is done.
            foreach (var br in _targetAnalysisGroup.Data)
            {
                AddDataToAnalysisGroup(_analysisGroups[0], br);
            }

            // The target is removed by reference only after its records have been moved to index
            // 0. DataChanged and RenderTree then refresh the views.
            _analysisGroups.Remove(_targetAnalysisGroup);
            DataChanged();
            RenderTree(true);
        }

        /// <summary>
        /// Moves the data stream binding back one item.
        /// </summary>
        private void buttonItem9_Click(object sender, EventArgs e)
        {
            blockadeDataStreamBindingSource.MovePrevious();
        }

        /// <summary>
        /// Replaces NaN statistics in place so later use sees plain numbers. Each field is checked
        /// on its own, so finite values are kept. For example, a mean of 3.2 stays 3.2, while a NaN
        /// variance becomes 0. Infinities are not NaN and pass through unchanged.
        /// </summary>
        private void makeBlockadeStatsNonAmbiguous(BlockadeStats blockadeStats)
        {
            if (double.IsNaN(blockadeStats.BsAverageTraceValue))
            {
                blockadeStats.BsAverageTraceValue = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeCount))
            {
                blockadeStats.BsBlockadeCount = 0;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeDurationMaximum))
            {
                blockadeStats.BsBlockadeDurationMaximum = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeDurationMean))
            {
                blockadeStats.BsBlockadeDurationMean = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeDurationMedian))
            {
                blockadeStats.BsBlockadeDurationMedian = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeDurationMinimum))
            {
                blockadeStats.BsBlockadeDurationMinimum = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeDurationMode))
            {
                blockadeStats.BsBlockadeDurationMode = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeDurationOptimalBinSize))
            {
                blockadeStats.BsBlockadeDurationOptimalBinSize = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeDurationVariance))
            {
                blockadeStats.BsBlockadeDurationVariance = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeFrequency))
            {
                blockadeStats.BsBlockadeFrequency = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeFWHMDurationMaximum))
            {
                blockadeStats.BsBlockadeFWHMDurationMaximum = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeFWHMDurationMean))
            {
                blockadeStats.BsBlockadeFWHMDurationMean = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeFWHMDurationMedian))
            {
                blockadeStats.BsBlockadeFWHMDurationMedian = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeFWHMDurationMinimum))
            {
                blockadeStats.BsBlockadeFWHMDurationMinimum = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeFWHMDurationMode))
            {
                blockadeStats.BsBlockadeFWHMDurationMode = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeFWHMDurationOptimalBinSize))
            {
                blockadeStats.BsBlockadeFWHMDurationOptimalBinSize = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeFWHMDurationVariance))
            {
                blockadeStats.BsBlockadeFWHMDurationVariance = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeSizeMaximum))
            {
                blockadeStats.BsBlockadeSizeMaximum = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeSizeMean))
            {
                blockadeStats.BsBlockadeSizeMean = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeSizeMedian))
            {
                blockadeStats.BsBlockadeSizeMedian = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeSizeMinimum))
            {
                blockadeStats.BsBlockadeSizeMinimum = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeSizeMode))
            {
                blockadeStats.BsBlockadeSizeMode = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeSizeOptimalBinSize))
            {
                blockadeStats.BsBlockadeSizeOptimalBinSize = 0d;
            }

            if (double.IsNaN(blockadeStats.BsBlockadeSizeVariance))
            {
                blockadeStats.BsBlockadeSizeVariance = 0d;
            }

            // D10 and D90 fall back to 1, not to the 0 used for the other fields.
            if (double.IsNaN(blockadeStats.BsD10))
            {
                blockadeStats.BsD10 = 1d;
            }

            if (double.IsNaN(blockadeStats.BsD90))
            {
                blockadeStats.BsD90 = 1d;
            }

            if (double.IsNaN(blockadeStats.BsEndTime))
            {
                blockadeStats.BsEndTime = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMaxBias))
            {
                blockadeStats.BsMaxBias = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMaxDeltaX))
            {
                blockadeStats.BsMaxDeltaX = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMaxFittedValue))
            {
                blockadeStats.BsMaxFittedValue = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMaxResidualValue))
            {
                blockadeStats.BsMaxResidualValue = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMaxRMSValue))
            {
                blockadeStats.BsMaxRMSValue = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMaxTraceValue))
            {
                blockadeStats.BsMaxTraceValue = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMinBias))
            {
                blockadeStats.BsMinBias = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMinDeltaX))
            {
                blockadeStats.BsMinDeltaX = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMinFittedValue))
            {
                blockadeStats.BsMinFittedValue = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMinResidualValue))
            {
                blockadeStats.BsMinResidualValue = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMinRMSValue))
            {
                blockadeStats.BsMinRMSValue = 0d;
            }

            if (double.IsNaN(blockadeStats.BsMinTraceValue))
            {
                blockadeStats.BsMinTraceValue = 0d;
            }

            // A NaN particle concentration zeroes both it and BsRawParticleConcentration. The raw
            // value is not checked on its own.
            if (double.IsNaN(blockadeStats.BsParticleConcentration))
            {
                blockadeStats.BsRawParticleConcentration = blockadeStats.BsParticleConcentration = 0d;
            }

            if (double.IsNaN(blockadeStats.BsStartTime))
            {
                blockadeStats.BsStartTime = 0d;
            }
        }

        /// <summary>
        /// Delegates to ShowDurationHistogram.
        /// </summary>
        private void showDurationHistogramButton_Click(object sender, EventArgs e)
        {
            ShowDurationHistogram();
        }

        /// <summary>
        /// When the selected unprocessed record changes, that record becomes the data source of the
        /// edit bindings. The two checkboxes are then set to show its type.
        /// </summary>
        private void unprocessedRecordBindingSource_PositionChanged(object sender, EventArgs e)
        {
            try
            {
                // Mono raises the first change while the position is still -1, where Current throws.
                if ((unprocessedRecordBindingSource != null) && (unprocessedRecordBindingSource.Count > 0) &&
                    (unprocessedRecordBindingSource.Position >= 0) && (unprocessedRecordBindingSource.Current != null))
                {
                    var sr = (SaveRecord) unprocessedRecordBindingSource.Current;
                    saveRecordBindingSource.DataSource = sr;
                    // ResetBindings(true) is used because the data source object was replaced, so
                    // bound controls re-read its properties as well as its values.
                    saveRecordBindingSource.ResetBindings(true);
                    // Sample records tick checkBoxX1. Every other SaveRecordType ticks checkBoxX2,
                    // so exactly one box is ticked after each change.
                    if (((SaveRecord) unprocessedRecordBindingSource.Current).SrType == SaveRecordType.Sample)
                    {
                        checkBoxX1.Checked = true;
                        checkBoxX2.Checked = false;
                    }
                    else
                    {
                        checkBoxX1.Checked = false;
                        checkBoxX2.Checked = true;
                    }
                }
            }
            catch (Exception error)
            {
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Standard form disposal. Designer components are released only on an explicit dispose,
        /// while the base Dispose always runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
