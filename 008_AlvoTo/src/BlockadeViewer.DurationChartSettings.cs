/*
 * Handles the viewer's dataset and duration-chart setting events: drop lines, dataset labels and
 * translucency, trace display toggles, duration histogram binning and axis ranges,
 * duration-vs-size axis ranges, and deletion of fractions, recordings and raw data. Many handlers
 * first return when _ignoreGraphSettingsChanges is set, so that filling the controls from code
 * does not write back into the model. The usual path is to copy the control value into the style
 * or records of _targetAnalysisGroup, mark the data as modified, and then redraw through
 * UpdateGraphs, UpdateTracePlots or RenderTree. The first entry of _analysisGroups is the default
 * dataset and follows its own rules. In that group, bulk edits touch only records with DePlot set,
 * and deleting a recording removes its archive file instead of resaving a group file. When the
 * CollectImprovementData setting is on, each change reports a usage feature name.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using SyvoVik;
using SyvoVik.aData;
using ExConfig;
using Nevron.Chart;
using Nevron.Chart.WinForm;
namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Toggles drop lines for the whole target group, not just the current record. The new
        /// value is the inverse of the current record's flag, and that one value is applied to
        /// every affected record. Mixed states therefore become uniform: if the current record has
        /// drop lines on, every affected record is switched off, including records that were
        /// already off.
        /// </summary>
        internal void datasetDroplinesCheckbox_Click(object sender, EventArgs e)
        {
            bool dropLines = !this._targetAnalysisGroup.CurrentRecord.DataStyle.DropLines;
            // The default group changes only records with DePlot set. Any other group changes
            // every record and is also flagged as holding modified data. In both cases records are
            // marked modified only while the group is not Signed.
            if (this._targetAnalysisGroup == this._analysisGroups[0])
            {
                // In default dataset change all to same state
                foreach (BlockadeViewerRecord blockadeViewerRecord in this._targetAnalysisGroup.Data)
                {
                    if (blockadeViewerRecord.EventRecord.DePlot)
                    {
                        blockadeViewerRecord.DataStyle.DropLines = dropLines;
                        if (!this._targetAnalysisGroup.Signed)
                        {
                            blockadeViewerRecord.EventRecord.DeModified = true;
                        }
                    }
                }
            }
            else
            {
                foreach (BlockadeViewerRecord blockadeViewerRecord in this._targetAnalysisGroup.Data)
                {
                    blockadeViewerRecord.DataStyle.DropLines = dropLines;
                    if (!this._targetAnalysisGroup.Signed)
                    {
                        blockadeViewerRecord.EventRecord.DeModified = true;
                    }
                }
                // The group-level modified flag is raised only here, for groups other than the
                // default one.
                if (!this._targetAnalysisGroup.Signed) 
                {
                    this._targetAnalysisGroup.ContainsModifiedData = true;
                }
            }
            // Keeps the view checkbox in step with the value just applied, then redraws with the
            // new style.
            this.viewDropLinesCheckBox.Checked = dropLines;
            this.UpdateGraphs();
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Return commits the typed label through UpdateDatasetLabelText. Escape throws the edit
        /// away and restores the current record's DeLabel. If there is no group, current record or
        /// event record to restore from, Escape clears the box instead.
        /// </summary>
        internal void datasetLabelText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                UpdateDatasetLabelText(this.datasetLabelText.Text);
                return;
            }
            if (e.KeyCode == Keys.Escape)
            {
                if (this._targetAnalysisGroup != null && this._targetAnalysisGroup.CurrentRecord != null && this._targetAnalysisGroup.CurrentRecord.EventRecord != null)
                {
                    this.datasetLabelText.Text = this._targetAnalysisGroup.CurrentRecord.EventRecord.DeLabel;
                    return;
                }
                this.datasetLabelText.Text = "";
            }
        }
        /// <summary>
        /// Leaving the box also commits, so a label typed without pressing Return is still applied.
        /// </summary>
        internal void datasetLabelText_Leave(object sender, EventArgs e)
        {
            UpdateDatasetLabelText(this.datasetLabelText.Text);
        }
        internal void datasetLabelText_TextChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
        }
        /// <summary>
        /// Acts only on expanding. It resizes the panel first, then shows the settings panel that
        /// fits the chart being edited. The three rate plots get the dynamics panel, and the three
        /// pairwise scatter plots get the scatter panel. For any other chart, the visibility of
        /// both panels is left as it was.
        /// </summary>
        internal void dataSetPanel_ExpandedChanged(object sender, ExpandedChangeEventArgs e)
        {
            if (e.NewExpandedValue)
            {
                this.SetDataSetPanelSize();
                if (this._currentEditChart == this._particleRatePlot || this._currentEditChart == this._meanSizeRatePlot || this._currentEditChart == this._meanDurationRatePlot)
                {
                    this.scatterChartSettingsPanel2.Visible = false;
                    this.dynamicsSettingsPanel2.Visible = true;
                }
                if ((this._currentEditChart == this._durationVsizePlot || this._currentEditChart == this._durationVFwhmPlot || this._currentEditChart == this._fwhmVsizePlot))
                {
                    this.scatterChartSettingsPanel2.Visible = true;
                    this.dynamicsSettingsPanel2.Visible = false;
                }
            }
        }
        /// <summary>
        /// Stores nothing here and only requests a redraw, so the thickness must be read from the
        /// slider during UpdateGraphs.
        /// </summary>
        internal void datasetThicknessSlider_ValueChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            UpdateGraphs();
        }
        /// <summary>
        /// Unlike drop lines, translucency is written only to the current record's DataStyle, so
        /// other records in the group keep their own value.
        /// </summary>
        internal void datasetTransparencySlider_ValueChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            this._targetAnalysisGroup.CurrentRecord.DataStyle.Translucency = this.datasetTransparencySlider.Value;
            UpdateGraphs();
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        internal void deBindingSource_CurrentChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Switches to concentration mode only when the box is checked and every plotted file
        /// passes AllPlotFilesCalibratedConcentration. Unchecking the box does not switch
        /// concentration mode back off.
        /// </summary>
        internal void defaultToConcentrationCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (defaultToConcentrationCheckBox.Checked == true && AllPlotFilesCalibratedConcentration())
            {
                concentrationModeCheckBox.Checked = true;
                // Called directly after setting concentrationModeCheckBox, so the histogram axes
                // are re-evaluated for concentration mode.
                this.HistogramAxisModeCheckBox_CheckedChanged();
            }
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Removes the fraction being edited from every record of the target group after the user
        /// answers Yes. Fractions are matched by ID, not by reference. Each record that loses a
        /// fraction is marked modified and its concentration values are cleared. The group flag,
        /// redraw, tree refresh and usage report happen only if at least one fraction was removed.
        /// </summary>
        private void DeleteCurrentFraction()
        {
            // Check if they want to delete
            if (MessageBoxEx.Show("Delete all instances of this fraction from the current group?", "Delete Fraction", MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return;

            bool changeDetected = false;
            // Records whose fraction list is null or empty are filtered out, so the inner loop
            // never reads Count or indexes on them.
            var fractionsWithData = this._targetAnalysisGroup.Data.Where(record => record.Fractions != null && record.Fractions.Count > 0);
            foreach (BlockadeViewerRecord blockadeViewerRecord in fractionsWithData)
            {
                // Walking backwards keeps indices valid after RemoveAt. For example, with
                // fractions [A, B, A] and A being edited, index 2 and then index 0 are removed,
                // leaving [B]. A forward walk would skip whatever element shifted into a removed
                // slot.
                for (int fractionIndex = blockadeViewerRecord.Fractions.Count - 1; fractionIndex >= 0; fractionIndex--)
                {
                    if (blockadeViewerRecord.Fractions[fractionIndex].ID.Equals(this._currentEditFraction.ID))
                    {
                        blockadeViewerRecord.Fractions.RemoveAt(fractionIndex);
                        blockadeViewerRecord.EventRecord.DeModified = true;
                        changeDetected = true;
                        // Concentration values will have been invalidated
                        this.ClearConcentrationValues(blockadeViewerRecord);
                    }
                }
            }

            // Nothing matched, so the group is not flagged and nothing is redrawn.
            if (!changeDetected)
            {
                return;
            }


            this._targetAnalysisGroup.ContainsModifiedData = true;
            UpdateGraphs();
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.DELETEDFRACTION.ToString());
            }

        internal void deleteFractionButton_Click(object sender, EventArgs e)
        {
            DeleteCurrentFraction();
        }
        /// <summary>
        /// Strips the raw data directory out of an archive file. The parameter is typed object, and
        /// anything that is not a string is ignored. It returns without touching the file when
        /// Part11Compliant is set, or when the name is empty or the file does not exist.
        /// </summary>
        private void DeleteRawData(object fileName)
        {
            if (!(fileName is string fileNameString)) return;
            if (this.Part11Compliant)
            {
                return;
            }
            if (String.IsNullOrEmpty(fileNameString))
            {
                return;
            }
            if (!File.Exists(fileNameString))
            {
                return;
            }
            try
            {
                SolFS.SolFSStorage solFSStorage = new SolFS.SolFSStorage();
                solFSStorage.FileName = fileNameString;
                solFSStorage.PageSize = 65536;
                // The using block disposes the storage even when a lookup or delete throws part
                // way through.
                using (SolFS.SolFSStorage solFSStorage2 = solFSStorage)
                {
                    solFSStorage2.Open(SolFS.StorageOpenMode.OpenExisting);
                    SolFS.StorageSearch path = default(SolFS.StorageSearch);
                    try
                    {
                        // Checks whether the raw data directory exists before deleting anything.
                        // If nothing is found, the method waits one second and returns. If the
                        // check throws, it returns at once without that wait.
                        bool anyFound = solFSStorage2.FindFirstEx(SignalProcessor.FileProcessor.RawDataDirectory, 2, ref path, 1U);
                        if (!anyFound)
                        {
                            System.Threading.Thread.Sleep(1000);
                            return;
                        }
                    }
                    catch
                    {
                        return;
                    }
                    // A wildcard under the raw data directory lists its files. FindFirstEx returns
                    // the first match, FindNext returns the rest, and each match is deleted by its
                    // full name. The directory itself is removed only after this loop has emptied
                    // it.
                    string path2 = Path.Combine(SignalProcessor.FileProcessor.RawDataDirectory, "*");
                    if (solFSStorage2.FindFirstEx(path2, 1, ref path, 1U))
                    {
                        solFSStorage2.DeleteFile(path.FullName);
                        while (solFSStorage2.FindNext(ref path))
                        {
                            solFSStorage2.DeleteFile(path.FullName);
                        }
                    }
                    solFSStorage2.DeleteDirectory(SignalProcessor.FileProcessor.RawDataDirectory);
                    // The storage is closed and reopened in the existing-file mode, and Compact
                    // runs on the reopened instance.
                    solFSStorage2.Close();
                    solFSStorage2.Open(SolFS.StorageOpenMode.OpenExisting);
                    solFSStorage2.Compact();
                }
                // The usage event is reported only when every step above completed without
                // throwing.
                if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.RAWDATARECORDINGSAVED.ToString());

            }
            catch (Exception e)
            {
                MessageBoxEx.Show(this, e.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                BlockadeViewer.HandleError("", e, false, true);
            }
            System.Threading.Thread.Sleep(1000);
        }
        /// <summary>
        /// Deletes the current recording after two confirmations, OK and then Yes. It returns
        /// quietly when there is no target group or no current record.
        /// </summary>
        private void deleteRecordingButton_Click(object sender, EventArgs e)
        {
            if (this._targetAnalysisGroup == null)
            {
                return;
            }
            if (this._targetAnalysisGroup.CurrentRecord == null)
            {
                return;
            }
            DialogResult dialogResult = MessageBoxEx.Show(string.Format("This will permanently delete {0} from your Hard drive", this._targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleName, this._targetAnalysisGroup.Name), "Delete Recording", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
            if (dialogResult != DialogResult.OK)
            {
                return;
            }
            dialogResult = MessageBoxEx.Show(string.Format("Are you sure you want to permanently delete {0} from your Hard drive", this._targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleName, this._targetAnalysisGroup.Name), "Delete Recording", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dialogResult != DialogResult.Yes)
            {
                return;
            }
            // The archive path is read before RemoveDataFromAnalysisGroup, while CurrentRecord
            // still refers to the record being deleted.
            string text = this._targetAnalysisGroup.CurrentRecord.ArchiveFile;
            this.RemoveDataFromAnalysisGroup(this._targetAnalysisGroup, this._targetAnalysisGroup.CurrentRecord, true);
            // There are three outcomes. In the default group, the recording's own archive file is
            // deleted. A non-default group that is now empty has its group file deleted. A
            // non-default group that still holds data is saved and then tidied instead. Failed
            // file deletions are swallowed, so the group change stands even if the file remains.
            if (this._targetAnalysisGroup == this._analysisGroups[0])
            {
                try
                {
                    File.Delete(text);
                }
                catch
                {
                }
            }
            else if (this._targetAnalysisGroup.Data == null || this._targetAnalysisGroup.Data.Count < 1)
            {
                text = this._targetAnalysisGroup.FileName;   
            try
                {
                    File.Delete(text);
                }
                catch
                {
                }
            }
            else
            {
                this.SaveCurrentGroup(false);
                this.TidyGroupToProcessedData(this._targetAnalysisGroup);
            }
            // The tree is fully re-rendered (true) because records, and possibly a whole group
            // file, are gone.
            this.UpdateGraphs();
            this.RenderTree(true);
        }
        /// <summary>
        /// Deletes every record in the target group that has DePlot set, after the same two
        /// confirmations as single deletion. It returns at once if the group is missing or holds no
        /// records.
        /// </summary>
        private void deleteSelectedRecordingsButton_Click(object sender, EventArgs e)
        {
            if (this._targetAnalysisGroup == null)
            {
                return;
            }
            if (this._targetAnalysisGroup.Data == null || this._targetAnalysisGroup.Data.Count < 1)
            {
                return;
            }
            DialogResult dialogResult = MessageBoxEx.Show(string.Format("This will permanently delete the selected files from your hard drive", this._targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleName, this._targetAnalysisGroup.Name), "Delete Recording", MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                if (dialogResult != DialogResult.OK)
            {
                return;
            }
            dialogResult = MessageBoxEx.Show(string.Format("Are you sure you want to permanently delete the selected files from your hard drive", this._targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleName, this._targetAnalysisGroup.Name), "Delete Recording", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (dialogResult != DialogResult.Yes)
            {
                return;
            }
            // Walking from the last index down means that removing a record does not shift the
            // indices still to be visited.
            for (int i = this._targetAnalysisGroup.Data.Count - 1; i >= 0; i--)
            {
                BlockadeViewerRecord blockadeViewerRecord = this._targetAnalysisGroup.Data[i];
                if (blockadeViewerRecord.EventRecord.DePlot)
                {
                    string text = blockadeViewerRecord.ArchiveFile;
                    this.RemoveDataFromAnalysisGroup(this._targetAnalysisGroup, blockadeViewerRecord, true);
                    // In the default group, each selected record's archive file is deleted as the
                    // record is removed. A failed delete only moves on to the next record.
                    if (this._targetAnalysisGroup == this._analysisGroups[0])
                    {
                        try
                        {
                            File.Delete(text);
                        }
                        catch
                        {
                            continue;
                        }
                    }
                }
            }
            // For a non-default group, the file handling happens once after the loop. An emptied
            // group has its file deleted, and otherwise the group is saved and tidied.
            if (this._targetAnalysisGroup != this._analysisGroups[0])
            {
                if (this._targetAnalysisGroup.Data == null || this._targetAnalysisGroup.Data.Count() < 1)
                {
                    string fileName = this._targetAnalysisGroup.FileName;
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    this.SaveCurrentGroup(false);
                    this.TidyGroupToProcessedData(this._targetAnalysisGroup);
                }
            }
            this.UpdateGraphs();
            this.RenderTree(true);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.DELETEDDATASET.ToString());

        }
        internal void DeleteSignaturesButtonClick(object sender, EventArgs e)
        {
            this.ShowDeleteSignaturesForm();
        }
        /// <summary>
        /// The baseline, threshold and trace toggles share one pattern. Each writes the checkbox
        /// into the application settings and saves them at once, so the choice persists, and then
        /// redraws only the trace plots.
        /// </summary>
        internal void displayBaselineCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            AlvoTo.Properties.Settings.Default.TraceBaselineVisible = this.displayBaselineCheckBox.Checked;
            AlvoTo.Properties.Settings.Default.Save();
            this.UpdateTracePlots();
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Same persist-and-redraw pattern as the baseline toggle, for threshold visibility.
        /// </summary>
        internal void displayThresholdCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            AlvoTo.Properties.Settings.Default.ThresholdVisible = this.displayThresholdCheckBox.Checked;
            AlvoTo.Properties.Settings.Default.Save();
            this.UpdateTracePlots();
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Same persist-and-redraw pattern as the baseline toggle, for trace visibility.
        /// </summary>
        internal void displayTraceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            AlvoTo.Properties.Settings.Default.TraceVisible = this.displayTraceCheckBox.Checked;
            AlvoTo.Properties.Settings.Default.Save();
            this.UpdateTracePlots();
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Looks a name up among the defined application settings with an exact, case-sensitive
        /// comparison. Any exception during the lookup is treated as "not defined" and returns
        /// false.
        /// </summary>
        private bool DoesSettingExist(string settingName)
        {
            try
            {
                return AlvoTo.Properties.Settings.Default.Properties.Cast<System.Configuration.SettingsProperty>().ToList().Any(prop => prop.Name == settingName);
            }
            catch 
            { 
                return false;
            }
        }
        /// <summary>
        /// Reacts only to bars that dock into documentDockSite.
        /// </summary>
        internal void dotNetBarManager1_BarDock(object sender, EventArgs e)
        {
            DevComponents.DotNetBar.Bar bar = sender as DevComponents.DotNetBar.Bar;
            if (bar != null && bar.DockedSite == this.documentDockSite)
            {
                // Removing the handler before adding it keeps exactly one subscription when the
                // same bar docks more than once. Removing a handler that is not attached does
                // nothing.
                bar.DockTabControl.Click -= DockTabControl_Click;
                bar.DockTabControl.Click += DockTabControl_Click;

                // Shows close buttons on every tab of the docked bar, not only on the selected
                // one.
                bar.DockTabControl.CloseButtonOnTabsAlwaysDisplayed = true;
                bar.DockTabCloseButtonVisible = true;
            }
        }
        /// <summary>
        /// Applies the size histogram's time-period average. This requires both that settings are
        /// not being ignored and that UpdateDynamics is set.
        /// </summary>
        internal void doubleInput12_ValueChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            if (!this.UpdateDynamics)
            {
                return;
            }
            this.SetSizeHistogramTimePeriodAverage(doubleInput12.Value);
            this.UpdateGraphs();
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        internal void doubleInput3_ValueChanged(object sender, EventArgs e)
        {
        }
        internal void doubleInput4_ValueChanged(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The duration counterpart of the size time-period handler, gated by the same two flags.
        /// </summary>
        internal void doubleInput8_ValueChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            if (!this.UpdateDynamics)
            {
                return;
            }
            this.SetDurationHistogramTimePeriodAverage(doubleInput8.Value);
            this.UpdateGraphs();
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Applies a typed bin size to the current duration histogram. BinCount is set to -1
        /// together with the new size. When several plots are shown, the size is pushed to all
        /// duration histograms and all of them are rebuilt; otherwise only the current one is.
        /// Exceptions are logged through HandleError and not rethrown, so a bad value leaves the
        /// control enabled.
        /// </summary>
        internal void durationBinSizeDoubleInput_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._ignoreGraphSettingsChanges)
                {
                    return;
                }
                DurationHistogram durationHistogram = (DurationHistogram)this.GetCurrentResistiveDurationHistogram();
                durationHistogram.BinSize = this.durationBinSizeDoubleInput.Value;
                durationHistogram.BinCount = -1;

                if (this.MultiPlots())
                {
                    this.SetDurationHistogramsBinSize(this.durationBinSizeDoubleInput.Value);
                    this.UpdateAllDurationHistograms();
                }
                else
                {
                    this.SetDurationHistogramBinSize(this.durationBinSizeDoubleInput.Value);
                    this.UpdateCurrentDurationHistogram();
                }
                this.UpdateGraphs();
                this.UpdateStats();
                if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
                }
            catch (Exception ex)
            {
                BlockadeViewer.HandleError("", ex, false);
            }
        }
        /// <summary>
        /// Switches the duration dynamics between counting and a time basis. When checked,
        /// integerInput3 and its label are enabled, doubleInput8 and its two labels are disabled,
        /// and the rate time basis is turned off. Unchecking does the reverse.
        /// </summary>
        internal void durationDynamicsCountCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            if (!this.UpdateDynamics)
            {
                return;
            }
            if (this.durationDynamicsCountCheckBox.Checked)
            {
                this.labelX34.Enabled = (this.integerInput3.Enabled = true);
                this.labelX33.Enabled = (this.labelX32.Enabled = (this.doubleInput8.Enabled = false));
                this.SetDurationHistogramRateTimeBasisOff();
                this.UpdateGraphs();
            }
            else
            {
                this.labelX34.Enabled = (this.integerInput3.Enabled = false);
                this.labelX33.Enabled = (this.labelX32.Enabled = (this.doubleInput8.Enabled = true));
                this.SetDurationHistogramRateTimeBasisOn();
                this.UpdateGraphs();
            }
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Toggles automatic binning for the duration histogram. The manual bin size input and its
        /// two labels are enabled only while auto binning is off. The histogram's current BinSize
        /// is passed along with the flag.
        /// </summary>
        internal void durationHistogramAutoBinCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this._ignoreGraphSettingsChanges)
                {
                    return;
                }
                DurationHistogram duration = this.GetCurrentResistiveDurationHistogram();
                DevComponents.DotNetBar.LabelX labelX = this.labelX30;
                bool enabled;
                // This chained assignment sets the input and labelX38, and stores the same value
                // in enabled so that labelX30 can follow it.
                this.labelX38.Enabled = (enabled = (this.durationBinSizeDoubleInput.Enabled = !this.durationHistogramAutoBinCheckBox.Checked));
                labelX.Enabled = enabled;
                if (this.MultiPlots())
                {
                    this.SetDurationAutoBinSizes(this.durationHistogramAutoBinCheckBox.Checked, duration.BinSize);
                }
                else
                {
                    this.SetDurationAutoBinSize(this.durationHistogramAutoBinCheckBox.Checked, duration.BinSize);
                }
                if (this.MultiPlots())
                {
                    this.UpdateAllDurationHistograms();
                }
                else
                {
                    this.UpdateCurrentDurationHistogram();
                }
                // After the rebuild, the input is refreshed from the histogram's BinSize. In auto
                // mode it therefore shows the size chosen by the rebuild.
                this.durationBinSizeDoubleInput.Value = duration.BinSize;
                this.durationBinSizeDoubleInput.Refresh();
                this.UpdateGraphs();
                this.UpdateStats();
                if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
                }
            catch (Exception ex)
            {
                BlockadeViewer.HandleError("", ex, false);
            }
        }
        /// <summary>
        /// Toggles auto range on the duration histogram's X axis and does nothing if the style
        /// already matches. Turning it on disables the min and max inputs and redraws. Turning it
        /// off enables them and copies their current values in as the custom limits, without a
        /// redraw here.
        /// </summary>
        internal void durationHistogramAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            if (this._targetAnalysisGroup.DurationHistogramStyle.XAxis.AutoRange == this.durationHistogramAutoRangeCheckBox.Checked)
            {
                return;
            }
            this._targetAnalysisGroup.DurationHistogramStyle.XAxis.AutoRange = this.durationHistogramAutoRangeCheckBox.Checked;
            if (this.durationHistogramAutoRangeCheckBox.Checked)
            {
                this.durationHistogramXaxisMaxInput.Enabled = (this.durationHistogramXaxisMinInput.Enabled = false);
                this.UpdateGraphs();
            }
            else
            {
                this.durationHistogramXaxisMaxInput.Enabled = (this.durationHistogramXaxisMinInput.Enabled = true);
                this._targetAnalysisGroup.DurationHistogramStyle.XAxis.CustomMax = this.durationHistogramXaxisMaxInput.Value;
                this._targetAnalysisGroup.DurationHistogramStyle.XAxis.CustomMin = this.durationHistogramXaxisMinInput.Value;
            }
            // Modification is recorded once per group. If the group is already flagged, the method
            // returns before the tree refresh and the usage report.
            if (this._targetAnalysisGroup.ContainsModifiedData)
            {
                return;
            }
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Ignored while auto range is on, or when the stored maximum already equals the input.
        /// This second check stops the value set by the auto-range handler from flagging the group
        /// again.
        /// </summary>
        internal void durationHistogramXaxisMaxInput_ValueChanged(object sender, EventArgs e)
        {
            if (this._targetAnalysisGroup.DurationHistogramStyle.XAxis.AutoRange == true ||
                this._targetAnalysisGroup.DurationHistogramStyle.XAxis.CustomMax == durationHistogramXaxisMaxInput.Value)
            {
                return;
            }
            this._targetAnalysisGroup.DurationHistogramStyle.XAxis.CustomMax = this.durationHistogramXaxisMaxInput.Value;
            if (this._targetAnalysisGroup.ContainsModifiedData)
            {
                return;
            }
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Mirror of the maximum handler, for the duration histogram's X axis minimum.
        /// </summary>
        internal void durationHistogramXaxisMinInput_ValueChanged(object sender, EventArgs e)
        {
            if (this._targetAnalysisGroup.DurationHistogramStyle.XAxis.AutoRange == true ||
                this._targetAnalysisGroup.DurationHistogramStyle.XAxis.CustomMin == durationHistogramXaxisMinInput.Value)
            {
                return;
            }
            this._targetAnalysisGroup.DurationHistogramStyle.XAxis.CustomMin = this.durationHistogramXaxisMinInput.Value;
            if (this._targetAnalysisGroup.ContainsModifiedData)
            {
                return;
            }
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Same guard and flag pattern as the duration histogram limits, applied to the
        /// duration-vs-size X axis maximum.
        /// </summary>
        internal void durationVSizeXaxisMaxInput_ValueChanged(object sender, EventArgs e)
        {
            if (this._targetAnalysisGroup.DurationVSizeStyle.XAxis.AutoRange == true ||
                this._targetAnalysisGroup.DurationVSizeStyle.XAxis.CustomMax == durationVSizeXaxisMaxInput.Value)
            {
                return;
            }
            this._targetAnalysisGroup.DurationVSizeStyle.XAxis.CustomMax = this.durationVSizeXaxisMaxInput.Value;
            if (this._targetAnalysisGroup.ContainsModifiedData)
            {
                return;
            }
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Duration-vs-size X axis minimum. It is skipped under auto range or when the value is
        /// unchanged.
        /// </summary>
        internal void durationVSizeXaxisMinInput_ValueChanged(object sender, EventArgs e)
        {
            if (this._targetAnalysisGroup.DurationVSizeStyle.XAxis.AutoRange == true ||
                this._targetAnalysisGroup.DurationVSizeStyle.XAxis.CustomMin == durationVSizeXaxisMinInput.Value)
            {
                return;
            }
            this._targetAnalysisGroup.DurationVSizeStyle.XAxis.CustomMin = this.durationVSizeXaxisMinInput.Value;
            if (this._targetAnalysisGroup.ContainsModifiedData)
            {
                return;
            }
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Duration-vs-size Y axis maximum. It is skipped under auto range or when the value is
        /// unchanged.
        /// </summary>
        internal void durationVSizeYaxisMaxInput_ValueChanged(object sender, EventArgs e)
        {
            if (this._targetAnalysisGroup.DurationVSizeStyle.YAxis.AutoRange == true ||
                this._targetAnalysisGroup.DurationVSizeStyle.YAxis.CustomMax == durationVSizeYaxisMaxInput.Value)
            {
                return;
            }
            this._targetAnalysisGroup.DurationVSizeStyle.YAxis.CustomMax = this.durationVSizeYaxisMaxInput.Value;
            if (this._targetAnalysisGroup.ContainsModifiedData)
            {
                return;
            }
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Duration-vs-size Y axis minimum. It is skipped under auto range or when the value is
        /// unchanged.
        /// </summary>
        internal void durationVSizeYaxisMinInput_ValueChanged(object sender, EventArgs e)
        {
            if (this._targetAnalysisGroup.DurationVSizeStyle.YAxis.AutoRange == true ||
                this._targetAnalysisGroup.DurationVSizeStyle.YAxis.CustomMin == durationVSizeYaxisMinInput.Value)
            {
                return;
            }
            this._targetAnalysisGroup.DurationVSizeStyle.YAxis.CustomMin = this.durationVSizeYaxisMinInput.Value;
            if (this._targetAnalysisGroup.ContainsModifiedData)
            {
                return;
            }
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Auto-range toggle for the duration-vs-size X axis, following the duration histogram's
        /// pattern. Leaving auto mode seeds the custom limits from the min and max inputs.
        /// </summary>
        internal void duratiovsSizexAxisAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            if (this._targetAnalysisGroup.DurationVSizeStyle.XAxis.AutoRange == this.duratiovsSizexAxisAutoRangeCheckBox.Checked)
            {
                return;
            }
            this._targetAnalysisGroup.DurationVSizeStyle.XAxis.AutoRange = this.duratiovsSizexAxisAutoRangeCheckBox.Checked;
            if (this.duratiovsSizexAxisAutoRangeCheckBox.Checked)
            {
                this.durationVSizeXaxisMaxInput.Enabled = (this.durationVSizeXaxisMinInput.Enabled = false);
                this.UpdateGraphs();
            }
            else
            {
                this.durationVSizeXaxisMaxInput.Enabled = (this.durationVSizeXaxisMinInput.Enabled = true);
                this._targetAnalysisGroup.DurationVSizeStyle.XAxis.CustomMax = this.durationVSizeXaxisMaxInput.Value;
                this._targetAnalysisGroup.DurationVSizeStyle.XAxis.CustomMin = this.durationVSizeXaxisMinInput.Value;
            }
            if (this._targetAnalysisGroup.ContainsModifiedData)
            {
                return;
            }
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
        /// <summary>
        /// Auto-range toggle for the duration-vs-size Y axis. It writes the Y axis style and
        /// enables or disables the Y min and max inputs.
        /// </summary>
        internal void duratiovsSizeyAxisAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges)
            {
                return;
            }
            if (this._targetAnalysisGroup.DurationVSizeStyle.YAxis.AutoRange == this.duratiovsSizeyAxisAutoRangeCheckBox.Checked)
            {
                return;
            }
            this._targetAnalysisGroup.DurationVSizeStyle.YAxis.AutoRange = this.duratiovsSizeyAxisAutoRangeCheckBox.Checked;
            if (this.duratiovsSizeyAxisAutoRangeCheckBox.Checked)
            {
                this.durationVSizeYaxisMaxInput.Enabled = (this.durationVSizeYaxisMinInput.Enabled = false);
                this.UpdateGraphs();
            }
            else
            {
                this.durationVSizeYaxisMaxInput.Enabled = (this.durationVSizeYaxisMinInput.Enabled = true);
                this._targetAnalysisGroup.DurationVSizeStyle.YAxis.CustomMax = this.durationVSizeYaxisMaxInput.Value;
                this._targetAnalysisGroup.DurationVSizeStyle.YAxis.CustomMin = this.durationVSizeYaxisMinInput.Value;
            }
            if (this._targetAnalysisGroup.ContainsModifiedData)
            {
                return;
            }
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.VIEWINTERFACECHANGE.ToString());
            }
    }
}
