/*
 * Handles the blockade viewer's form events: printing and exporting the chart being edited,
 * reprocessing an analysis group, editing the current save record's sample details, choosing which
 * files are plotted, and changing histogram and axis settings. Most handlers read the shared
 * _targetAnalysisGroup and its CurrentRecord, change one value, mark the group or record as
 * modified, and then call RenderTree, UpdateGraphs or UpdateStats to redraw. Sample-detail edits
 * write an audit event holding the old and new value before they change the SaveRecord that
 * saveRecordBindingSource exposes. The _ignoreSaveRecordChanges and _ignoreGraphSettingsChanges
 * flags make handlers return early while controls are being filled in code. Many handlers send
 * failures to HandleError so the exception does not leave the event.
 */
using DevComponents.DotNetBar;
using SyvoVik;
using SyvoVik.aData;
using AlvoTo.Part11;
using AlvoTo.Properties;
using System;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Nevron.Chart;
using Nevron.GraphicsCore;
using SmartAssembly.ReportUsage;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Opens the print preview for whatever chart CurrentEditChart returns. Any exception goes
        /// to HandleError with an empty message, including the NullReferenceException raised when
        /// no chart is being edited.
        /// </summary>
        [ReportUsage]
        private void PrintPreviewCurrentEditChart()
        {
            try
            {
                this.CurrentEditChart.PrintManager.ShowPrintPreview();
            }
            catch (Exception exception)
            {
                this.HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Shows the print dialog for the chart being edited. Errors are handled the same way as in
        /// the print preview, and a null chart also lands in HandleError.
        /// </summary>
        [ReportUsage]
        private void PrintSetupCurrentEditChart()
        {
            try
            {
                this.CurrentEditChart.PrintManager.ShowPrintDialog();
            }
            catch (Exception exception)
            {
                this.HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Reprocesses the selected group only when VerfiyAllRawDataFilesExist confirms its raw
        /// data file set. Otherwise the user sees an error box and nothing is processed. The usage
        /// report is sent whenever improvement data collection is on, even if no group was selected
        /// or the file check failed.
        /// </summary>
        private void ReprocessGroupButtonClick(object sender, EventArgs e)
        {
            try
            {
                if (this._targetAnalysisGroup != null)
                {
                    if (this.VerfiyAllRawDataFilesExist(this._targetAnalysisGroup))
                    {
                        this.ProcessGroup(this._targetAnalysisGroup, null);
                    }
                    else
                    {
                        MessageBoxEx.Show(
                            "This archive does not contain a valid raw data file set",
                            "invalid raw data",
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                    }
                }
                if (Settings.Default.CollectImprovementData)
                {
                    UsageCounter.ReportUsage(Features.FullArchiveReprocess.ToString());
                }
            }
            catch (Exception exception)
            {
                this.HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Redraws SummaryWindow each time the rich text box is resized, so the summary layout
        /// follows the new size.
        /// </summary>
        private void richTextBox1_SizeChanged(object sender, EventArgs e)
        {
            this.SummaryWindow.Refresh();
        }

        /// <summary>
        /// A Tab key press runs the experiment check right away. The Leave handler below runs the
        /// same check when focus moves off the box, so the text is checked on either path.
        /// </summary>
        private void SampleDetailsInvestigationTextBoxKeyPress(
            object sender,
            KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar ==
                    '\t')
                    this.TestExperimentTextBox();
            }
            catch (Exception ex)
            {
                this.HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Runs the same experiment check when focus leaves the box, without the try/catch that the
        /// key-press path has.
        /// </summary>
        private void SampleDetailsInvestigationTextBoxLeave(
            object sender,
            EventArgs e)
        {
            this.TestExperimentTextBox();
        }

        /// <summary>
        /// A Tab key press runs the part-number check. The matching Leave handler covers focus
        /// moving away by other means.
        /// </summary>
        private void SampleDetailsPartNoTextBoxKeyPress(
            object sender,
            KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar ==
                    '\t')
                    this.TestPartNumberTextBox();
            }
            catch (Exception ex)
            {
                this.HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Runs the part-number check when focus leaves the box. Exceptions are not caught here.
        /// </summary>
        private void SampleDetailsPartNoTextBoxLeave(
            object sender,
            EventArgs e)
        {
            this.TestPartNumberTextBox();
        }

        /// <summary>
        /// A Tab key press runs the sample-ID check, with errors sent to HandleError.
        /// </summary>
        private void SampleDetailsSampleIDTextBoxKeyPress(
            object sender,
            KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar ==
                    '\t')
                    this.TestSampleNameTextBox();
            }
            catch (Exception ex)
            {
                this.HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Runs the sample-ID check on Leave, the same as the Tab path but without error handling.
        /// </summary>
        private void SampleDetailsSampleIDTextBoxLeave(
            object sender,
            EventArgs e)
        {
            this.TestSampleNameTextBox();
        }

        /// <summary>
        /// Return or Tab moves focus to the pressure input, giving the keyboard order dilution,
        /// then pressure, then textBoxX7.
        /// </summary>
        private void sampleDilutionInput_KeyDown(object sender,
            KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
                this.samplePressureInput.Focus();
        }

        /// <summary>
        /// Copies a new dilution value into the current SaveRecord, writing an audit entry first.
        /// When a processed group record is loaded, the handler also flags the edit as unsaved.
        /// </summary>
        private void SampleDilutionInputValueChanged(object sender, EventArgs e)
        {
            // No bound record means there is nothing to update, so the edit is dropped before any
            // audit is written.
            if (this.saveRecordBindingSource == null ||
                this.saveRecordBindingSource.Current == null)
                return;
            // Set while saveRecordBindingSource_DataSourceChanged loads values into the inputs, so
            // programmatic fills are neither audited nor counted as edits.
            if (this._ignoreSaveRecordChanges)
                return;
            // flag records whether the group and its current record were both already marked
            // modified before this edit. Example: ContainsModifiedData true but DeModified false
            // gives false, so both flags are set and the tree is redrawn. If both are true, the
            // redraw is skipped.
            bool flag = false;
            if (this._targetAnalysisGroup != null &&
                this._targetAnalysisGroup.ContainsModifiedData &&
                this._targetAnalysisGroup.CurrentRecord != null &&
                this._targetAnalysisGroup.CurrentRecord.EventRecord
                    .DeModified)
                flag = true;
            // The message is built before the assignment below, so it captures the old SrDilution
            // and the new input value.
            string auditMessage =
                $"Sample Dilution updated from \"{((SaveRecord)this.saveRecordBindingSource.Current).SrDilution}\" to \"{this.sampleDilutionInput.Value}\", changes not saved yet";
            Audit.WriteEvent(Login.UserID, DateTime.Now, auditMessage, "data",
                ((SaveRecord)this.saveRecordBindingSource.Current).SrGuid);
            ((SaveRecord)this.saveRecordBindingSource.Current).SrDilution =
                this.sampleDilutionInput.Value;
            // For a raw target, or a group with no data or no current record, the new value stays
            // only on the SaveRecord and no modified flags are set.
            if (this._rawTarget ||
                this._targetAnalysisGroup == null ||
                this._targetAnalysisGroup.Data.Count < 1 ||
                this._targetAnalysisGroup.CurrentRecord == null)
                return;
            // Only the first unsaved edit of the record sets the flags, redraws the tree and puts
            // focus back on the input. Later edits only update the value.
            if (!flag)
            {
                this._targetAnalysisGroup.ContainsModifiedData = true;
                this._targetAnalysisGroup.CurrentRecord.EventRecord
                    .DeModified = true;
                this.RenderTree(false);
                this.sampleDilutionInput.Focus();
            }
            // The usage report runs on every edit that got past the early returns, whether or not
            // the flags were already set.
            if (Settings.Default.CollectImprovementData)
                UsageCounter.ReportUsage(Features.IzBlockade.ToString());
        }

        /// <summary>
        /// Return or Tab moves focus on to textBoxX7, continuing the keyboard order from the
        /// dilution input.
        /// </summary>
        private void samplePressureInput_KeyDown(
            object sender,
            KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
                this.textBoxX7.Focus();
        }

        /// <summary>
        /// Same flow as the dilution handler, but for pressure. It also sets PressureIsPa and
        /// pushes the value into every blockade of the current record.
        /// </summary>
        private void SamplePressureInputValueChanged(object sender, EventArgs e)
        {
            if (this.saveRecordBindingSource == null ||
                this.saveRecordBindingSource.Current == null)
                return;
            if (this._ignoreSaveRecordChanges)
                return;
            // As with dilution, this notes whether the group and record were already flagged
            // modified, so the tree is redrawn only on the first unsaved change.
            bool flag = false;
            if (this._targetAnalysisGroup != null &&
                this._targetAnalysisGroup.ContainsModifiedData &&
                this._targetAnalysisGroup.CurrentRecord != null &&
                this._targetAnalysisGroup.CurrentRecord.EventRecord
                    .DeModified)
                flag = true;
            // Built before the assignment, so the audit shows the stored pressure as it was before
            // this edit.
            string auditMessage =
                $"Sample Pressure updated from \"{((SaveRecord)this.saveRecordBindingSource.Current).SrPressure}\" to \"{this.samplePressureInput.Value}\", changes not saved yet";
            // Setting PressureIsPa makes the stored value match the input's scale.
            // saveRecordBindingSource_DataSourceChanged shows SrPressure unchanged only when this
            // flag is true and multiplies it by 100 otherwise. Example: stored 5 with the flag
            // false displays 500; editing to 600 stores 600 with the flag true, so it reloads as
            // 600.
            Audit.WriteEvent(Login.UserID, DateTime.Now, auditMessage, "data",
                ((SaveRecord)this.saveRecordBindingSource.Current).SrGuid);
            ((SaveRecord)this.saveRecordBindingSource.Current).SrPressure =
                this.samplePressureInput.Value;
            ((SaveRecord)this.saveRecordBindingSource.Current).PressureIsPa =
                true;
            // A raw target or a group without a loaded record keeps the change on the SaveRecord
            // only.
            if (this._rawTarget ||
                this._targetAnalysisGroup == null ||
                this._targetAnalysisGroup.Data.Count < 1 ||
                this._targetAnalysisGroup.CurrentRecord == null)
                return;
            // Runs on every accepted edit, before the modified check, so BlockadeAppliedPressure
            // on each blockade of the current record always follows the latest input value.
            foreach (Blockade deDatum in this._targetAnalysisGroup
                         .CurrentRecord.EventRecord.DeData)
                deDatum.BlockadeAppliedPressure =
                    this.samplePressureInput.Value;
            if (!flag)
            {
                this._targetAnalysisGroup.ContainsModifiedData = true;
                this._targetAnalysisGroup.CurrentRecord.EventRecord
                    .DeModified = true;
                this.RenderTree(true);
                this.samplePressureInput.Focus();
            }
            if (Settings.Default.CollectImprovementData)
                UsageCounter.ReportUsage(Features.IzBlockade.ToString());
        }

        /// <summary>
        /// Exports the chart being edited to a file whose format comes from the dialog's filter
        /// choice. It does nothing when no chart is being edited, and stops quietly if the user
        /// cancels.
        /// </summary>
        private void SaveCurrentEditChart()
        {
            if (this.CurrentEditChart == null)
                return;
            try
            {
                // Clearing FileName stops the dialog from offering the name from the previous
                // save.
                this.saveFileDialog1.FileName = "";
                // The filter holds seven description/pattern pairs. FilterIndex is 1-based, so the
                // switch below maps 1 to JPEG through 7 to PDF.
                this.saveFileDialog1.Filter =
                    "JPEG | *.jpg | PNG | *.png | GIF | *.gif | TIFF | *.tif | BMP | *.bmp| EMF | *.emf | PDF | *.pdf";
                if (this.saveFileDialog1.ShowDialog() !=
                    DialogResult.OK)
                    return;
                string fileName = this.saveFileDialog1.FileName;
                Path.GetExtension(fileName);
                Nevron.GraphicsCore.INImageFormat format =
                    null;
                // An index outside 1–7 leaves format null, which falls through to the "invalid
                // save format" message.
                switch (this.saveFileDialog1.FilterIndex)
                {
                    case 1:
                        // JPEG exports use quality 90.
                        format = new NJpegImageFormat();
                        ((NJpegImageFormat)format).Quality = 90;
                        break;
                    case 2:
                        format = new NPngImageFormat();
                        break;
                    case 3:
                        format = new NGifImageFormat();
                        break;
                    case 4:
                        format = new NTiffImageFormat();
                        break;
                    case 5:
                        format = new NBitmapImageFormat();
                        break;
                    case 6:
                        format = new NEmfImageFormat();
                        break;
                    case 7:
                        // PDF exports have their content stream compressed.
                        format = new NPdfImageFormat();
                        ((NPdfImageFormat)format)
                            .CompressContentStream = true;
                        break;
                }

                if (format != null)
                {
                    // EMF and PDF are saved at the chart's own size and then opened with the
                    // shell's default application through Process.Start. Raster formats are
                    // rendered at 6000 by 4000 with a 600 by 600 resolution and are not opened
                    // after saving.
                    if (format is NEmfImageFormat || format is NPdfImageFormat)
                    {
                        this.CurrentEditChart.ImageExporter.SaveToFile(
                            fileName, format);
                        Process.Start(fileName);
                    }
                    else
                    {
                        this.CurrentEditChart.ImageExporter.SaveToFile(
                            fileName, new NSize(6000, 4000),
                            new NResolution(600f, 600f), format);
                    }
                }
                else
                {
                    MessageBoxEx.Show("invalid save format");
                }
            }
            catch (Exception exception)
            {
                this.HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Loads every sample and calibration detail control from the newly current SaveRecord. The
        /// dilution and pressure values go to both the sample inputs and the calibration inputs.
        /// </summary>
        private void
            saveRecordBindingSource_DataSourceChanged(object sender,
                EventArgs e)
        {
            // While this flag is true, the ValueChanged and electrolyte handlers return at once,
            // so filling the controls writes no audit events and sets no modified flags. It is
            // cleared on the last line.
            this._ignoreSaveRecordChanges = true;
            this.sampleDetailsInvestigationTextBox.Text =
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .SrExperiment;
            this.nanoporeTextBox.Text =
                ((SaveRecord)this.saveRecordBindingSource.Current).SrAperture;
            this.sampleDetailsPartNoTextBox.Text =
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .SrPartNumber;
            this.sampleDetailsSampleIDTextBox.Text =
                ((SaveRecord)this.saveRecordBindingSource.Current).SrSampleID;
            this.sampleDilutionInput.Value =
                ((SaveRecord)this.saveRecordBindingSource.Current).SrDilution;
            // Pressure is shown as stored when PressureIsPa is true and multiplied by 100
            // otherwise. Example: SrPressure 1.5 with the flag false displays 150.
            this.samplePressureInput.Value =
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .PressureIsPa
                    ? ((SaveRecord)this.saveRecordBindingSource.Current)
                      .SrPressure
                    : (((SaveRecord)this.saveRecordBindingSource.Current)
                        .SrPressure * 100.0);
            this.textBoxX7.Text =
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .SrElectrolyteID;
            // The chained assignment puts the same electrolyte ID into both combo boxes.
            this.calElectrolyteComboBox.Text =
                this.sampleElectrolyteComboBox.Text =
                    ((SaveRecord)this.saveRecordBindingSource.Current)
                    .SrElectrolyteID;
            this.textBoxX5.Text =
                ((SaveRecord)this.saveRecordBindingSource.Current).SrNotes;
            this.calibrationSampleSizeInput.Value =
                ((SaveRecord)this.saveRecordBindingSource.Current).SrSize;
            // "{0:E1}" formats the concentration in scientific notation with one decimal. Example:
            // 12345 is shown as "1.2E+004".
            this.textBoxX9.Text = string.Format("{0:E1}",
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .SrRawConcentration);
            this.calibrationDilutionInput.Value =
                ((SaveRecord)this.saveRecordBindingSource.Current).SrDilution;
            this.calibrationPressureInput.Value =
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .PressureIsPa
                    ? ((SaveRecord)this.saveRecordBindingSource.Current)
                      .SrPressure
                    : (((SaveRecord)this.saveRecordBindingSource.Current)
                        .SrPressure * 100.0);
            this.textBoxX8.Text =
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .SrElectrolyteID;
            this.textBoxX6.Text =
                ((SaveRecord)this.saveRecordBindingSource.Current).SrNotes;
            this.membraneChargeInput.Value =
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .SrMembraneCharge;
            this.particleChargeInput.Value =
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .SrParticleCharge;
            this._ignoreSaveRecordChanges = false;
        }

        /// <summary>
        /// Marks every calibration file for plotting.
        /// </summary>
        private void selectAllCalibrationButton_Click(object sender,
            EventArgs e)
        {
            this.SetAllCalibrationFilesToSelected(true);
        }

        /// <summary>
        /// Marks every sample file for plotting.
        /// </summary>
        private void selectAllSamplesButton_Click(object sender, EventArgs e)
        {
            this.SetAllSampleFilesToSelected(true);
        }

        /// <summary>
        /// Removes every calibration file from plotting.
        /// </summary>
        private void selectNoCalibrationFilesButton_Click(object sender,
            EventArgs e)
        {
            this.SetAllCalibrationFilesToSelected(false);
        }

        /// <summary>
        /// Removes every sample file from plotting.
        /// </summary>
        private void selectNoSamplesButton_Click(object sender, EventArgs e)
        {
            this.SetAllSampleFilesToSelected(false);
        }

        /// <summary>
        /// Sets DePlot on every record that is not a sample. It then resets the size axes to auto,
        /// redraws the graphs and re-renders the tree. A missing or empty group leaves everything
        /// unchanged.
        /// </summary>
        private void SetAllCalibrationFilesToSelected(bool plot)
        {
            if (this._targetAnalysisGroup == null ||
                this._targetAnalysisGroup.Data == null ||
                this._targetAnalysisGroup.Data.Count < 1)
                return;
            foreach (BlockadeViewerRecord datum in this._targetAnalysisGroup
                         .Data)
            {
                if (!datum.IsSample)
                    datum.EventRecord.DePlot = plot;
            }
            this.SetSizeAxesToAuto(this._targetAnalysisGroup);
            this.UpdateGraphs();
            this.RenderTree(true);
        }

        /// <summary>
        /// Same as the calibration version, but only for records where IsSample is true. It also
        /// sends a usage report when improvement data collection is on.
        /// </summary>
        private void SetAllSampleFilesToSelected(bool plot)
        {
            if (this._targetAnalysisGroup == null ||
                this._targetAnalysisGroup.Data == null ||
                this._targetAnalysisGroup.Data.Count < 1)
                return;
            foreach (BlockadeViewerRecord datum in this._targetAnalysisGroup
                         .Data)
            {
                if (datum.IsSample)
                    datum.EventRecord.DePlot = plot;
            }
            this.SetSizeAxesToAuto(this._targetAnalysisGroup);
            this.UpdateGraphs();
            this.RenderTree(true);
            if (Settings.Default.CollectImprovementData)
                UsageCounter.ReportUsage(
                    Features.IzViewerFileSelection.ToString());
        }

        /// <summary>
        /// Changes the saved SetMinToZero option only when the chart being edited is the mean
        /// duration plot, its style and Y axis exist, and the stored value differs from the
        /// checkbox. Any other case returns, so nothing is marked modified.
        /// </summary>
        private void setMeanDurationYaxisToZero_CheckedChanged(object sender,
            EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges ||
                this._targetAnalysisGroup == null ||
                this._currentEditChart == null)
                return;
            if (this._currentEditChart == this._meanDurationRatePlot &&
                this._meanDurationRatePlot != null &&
                this._targetAnalysisGroup.MeanDurationPlotStyle != null &&
                this._targetAnalysisGroup.MeanDurationPlotStyle.YAxis != null &&
                this._targetAnalysisGroup.MeanDurationPlotStyle.YAxis
                    .SetMinToZero !=
                this.setMeanDurationYaxisToZero.Checked)
                this._targetAnalysisGroup.MeanDurationPlotStyle.YAxis
                    .SetMinToZero = this.setMeanDurationYaxisToZero.Checked;
            else
                return;
            // Signed groups are not marked modified by this option change, though the graph and
            // tree are still redrawn. Here the usage report is sent without checking
            // CollectImprovementData.
            if (!this._targetAnalysisGroup.Signed)
                this._targetAnalysisGroup.ContainsModifiedData = true;
            this.UpdateGraphs();
            this.RenderTree(false);
            UsageCounter.ReportUsage(Features.IzViewerGraphOptions.ToString());
        }

        /// <summary>
        /// Same rules as the mean duration handler, applied to the mean size plot's Y axis. Here
        /// the usage report is sent only when improvement data collection is on.
        /// </summary>
        private void setMeanSizeYaxisToZero_CheckedChanged(object sender,
            EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges ||
                this._targetAnalysisGroup == null ||
                this._currentEditChart == null)
                return;
            if (this._currentEditChart == this._meanSizeRatePlot &&
                this._meanSizeRatePlot != null &&
                this._targetAnalysisGroup.MeanSizePlotStyle != null &&
                this._targetAnalysisGroup.MeanSizePlotStyle.YAxis != null &&
                this._targetAnalysisGroup.MeanSizePlotStyle.YAxis
                    .SetMinToZero !=
                this.setMeanSizeYaxisToZero.Checked)
                this._targetAnalysisGroup.MeanSizePlotStyle.YAxis
                    .SetMinToZero = this.setMeanSizeYaxisToZero.Checked;
            else
                return;
            if (!this._targetAnalysisGroup.Signed)
                this._targetAnalysisGroup.ContainsModifiedData = true;
            this.UpdateGraphs();
            this.RenderTree(false);
            if (Settings.Default.CollectImprovementData)
                UsageCounter.ReportUsage(
                    Features.IzViewerGraphOptions.ToString());
        }

        /// <summary>
        /// Switches the record between sample and calibration, using checkBoxX1 and checkBoxX2 as
        /// an exclusive pair. The current state of checkBoxX1 decides which way the switch goes.
        /// </summary>
        private void SetSampleDetailsView()
        {
            try
            {
                if (!this.checkBoxX1.Checked)
                {
                    this.checkBoxX2.Checked = false;
                    this.checkBoxX1.Checked = true;
                    if (this.saveRecordBindingSource != null &&
                        this.saveRecordBindingSource.Current != null)
                        ((SaveRecord)this.saveRecordBindingSource.Current)
                            .SrType = SaveRecordType.Sample;
                }
                else
                {
                    // Changing to calibration undoes the record's calibration: DeCalibrated and
                    // DePlot become false, the bin size is reset, filters are converted to
                    // magnitude, the calibration file references are cleared and the views are
                    // reset.
                    this.checkBoxX2.Checked = true;
                    this.checkBoxX1.Checked = false;
                    // This return is inside the try, so with no bound record the tree redraw and
                    // usage report below are skipped as well.
                    if (this.saveRecordBindingSource == null ||
                        this.saveRecordBindingSource.Current == null)
                        return;
                    ((SaveRecord)this.saveRecordBindingSource.Current).SrType =
                        SaveRecordType.Calibration;
                    if (this._targetAnalysisGroup != null &&
                        this._targetAnalysisGroup.CurrentRecord != null)
                    {
                        BlockadeViewerRecord currentRecord =
                            this._targetAnalysisGroup.CurrentRecord;
                        currentRecord.EventRecord.DeCalibrated = false;
                        currentRecord.EventRecord.DePlot = false;
                        MagnitudeHistogram bvrSizeHistogram =
                            currentRecord.BvrSizeHistogram;
                        // A manual bin size is first set to -1.0. If the histogram rejects that
                        // value by throwing, it falls back to automatic binning instead.
                        if (!bvrSizeHistogram.AutoBinSize)
                        {
                            try
                            {
                                bvrSizeHistogram.BinSize = -1.0;
                            }
                            catch (Exception)
                            {
                                bvrSizeHistogram.AutoBinSize = true;
                            }
                        }
                        this.ConvertFiltersToMagnitude(currentRecord);
                        currentRecord.EventRecord.DeCalibrationFile = null;
                        currentRecord.EventRecord.DeCalibrationFiles = null;
                        this.ResetViews();
                    }
                }
                this.RenderTree(true);
                if (Settings.Default.CollectImprovementData)
                    UsageCounter.ReportUsage(Features.IzBlockade.ToString());
            }
            catch (Exception exception)
            {
                this.HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Users with role None get no signing. The message about it is shown only when
        /// Part11Compliant is set; otherwise the click does nothing.
        /// </summary>
        private void SignaturesButtonClick(object sender, EventArgs e)
        {
            if (Login.UserRole ==
                AlvoTo.Part11.Login.Roles.None)
            {
                if (this.Part11Compliant)
                    MessageBox.Show(
                        "User does not have signing security",
                        "Invalid user security", MessageBoxButtons.OK,
                        MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1,
                        MessageBoxOptions.DefaultDesktopOnly);
            }
            else if (this._targetAnalysisGroup !=
                     this._analysisGroups[0] &&
                     !this._targetAnalysisGroup.ContainsModifiedData)
                this.ShowSignForm(this._targetAnalysisGroup);
        }

        /// <summary>
        /// Converts the input into a bin size and applies it either to all plotted size histograms
        /// or to the current one, then redraws the graphs and stats.
        /// </summary>
        private void sizeBinSizeDoubleInput_ValueChanged(object sender,
            EventArgs e)
        {
            try
            {
                if (this._ignoreGraphSettingsChanges)
                    return;
                bool flag;
                double binSize;
                // When every plotted file is calibrated, the input is used as-is with flag true.
                // Otherwise it is divided by 1000, so an input of 50 becomes 0.05, with flag
                // false. sizeHistogramAutoBinCheckBox_CheckedChanged multiplies by 1000 going the
                // other way.
                if (this.AllPlotFilesCalibrated())
                {
                    binSize = this.sizeBinSizeDoubleInput.Value;
                    flag = true;
                }
                else
                {
                    binSize = this.sizeBinSizeDoubleInput.Value / 1000.0;
                    flag = false;
                }
                
                // The bin size goes to every size histogram only when MultiPlots is true and the
                // current record is itself plotted. Otherwise only the current record's histogram
                // changes.
                if (this.MultiPlots() &&
                    this._targetAnalysisGroup.CurrentRecord.EventRecord
                        .DePlot)
                {
                    this.SetSizeHistogramsBinSize(binSize, flag);
                    this.UpdateAllSizeHistograms();
                }
                else
                {
                    this.SetSizeHistogramBinSize(binSize, flag);
                    this.UpdateCurrentSizeHistogram();
                }
                this.UpdateGraphs();
                this.UpdateStats();
                UsageCounter.ReportUsage(Features.IzViewerGraphOptions.ToString());
            }
            catch (Exception exception)
            {
                this.HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Switches the size dynamics between a count basis and a time basis. Nothing happens while
        /// settings are being loaded or when UpdateDynamics is false.
        /// </summary>
        private void sizeDynamicsCountCheckBox_CheckedChanged(object sender,
            EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges ||
                !this.UpdateDynamics)
                return;
            // Checked selects the count basis: integerInput1 and labelX41 are enabled, labelX40,
            // labelX39 and doubleInput12 are disabled, and the rate time basis is turned off.
            // Unchecked reverses all of this.
            if (this.sizeDynamicsCountCheckBox.Checked)
            {
                this.labelX41.Enabled = this.integerInput1.Enabled = true;
                this.labelX40.Enabled = this.labelX39.Enabled =
                    this.doubleInput12.Enabled = false;
                this.SetSizeHistogramRateTimeBasisOff();
                this.UpdateGraphs();
            }
            else
            {
                this.labelX41.Enabled = this.integerInput1.Enabled = false;
                this.labelX40.Enabled = this.labelX39.Enabled =
                    this.doubleInput12.Enabled = true;
                this.SetSizeHistogramRateTimeBasisOn();
                this.UpdateGraphs();
            }
            UsageCounter.ReportUsage(Features.IzViewerGraphOptions.ToString());
        }

        /// <summary>
        /// Turns automatic binning on or off for one size histogram or for all of them, then shows
        /// the histogram's bin size in the input.
        /// </summary>
        private void sizeHistogramAutoBinCheckBox_CheckedChanged(object sender,
            EventArgs e)
        {
            try
            {
                if (this._ignoreGraphSettingsChanges)
                    return;
                // The histogram's BinSize is read here, before the change, and passed to the
                // auto-bin setters.
                MagnitudeHistogram currentResistiveMagnitudeHistogram =
                    this.GetCurrentResistiveMagnitudeHistogram();
                LabelX labelX35 = this.labelX35;
                bool flag;
                // The bin size label, labelX35 and the input are enabled only while automatic
                // binning is off.
                this.histogramBinsizeLabel.Enabled =
                    this.sizeBinSizeDoubleInput.Enabled =
                        flag = !this.sizeHistogramAutoBinCheckBox.Checked;
                labelX35.Enabled = flag;
                if (this.MultiPlots())
                    this.SetSizeAutoBinSizes(
                        this.sizeHistogramAutoBinCheckBox.Checked,
                        currentResistiveMagnitudeHistogram.BinSize);
                else
                    this.SetSizeAutoBinSize(
                        this.sizeHistogramAutoBinCheckBox.Checked,
                        currentResistiveMagnitudeHistogram.BinSize);
                if (this.MultiPlots())
                    this.UpdateAllSizeHistograms();
                else
                    this.UpdateCurrentSizeHistogram();
                // The input shows BinSize unchanged for size or volume histograms and multiplied
                // by 1000 otherwise. Example: 0.05 is shown as 50, matching the division by 1000
                // in sizeBinSizeDoubleInput_ValueChanged.
                if (currentResistiveMagnitudeHistogram.UseSize ||
                    currentResistiveMagnitudeHistogram.UseVolume)
                {
                    this.sizeBinSizeDoubleInput.Value =
                        currentResistiveMagnitudeHistogram.BinSize;
                }
                else
                {
                    this.sizeBinSizeDoubleInput.Value =
                        currentResistiveMagnitudeHistogram.BinSize * 1000.0;
                }
                this.sizeBinSizeDoubleInput.Refresh();
                this.UpdateGraphs();
                this.UpdateStats();
                if (Settings.Default.CollectImprovementData)
                    UsageCounter.ReportUsage(
                        Features.IzViewerGraphOptions.ToString());
            }
            catch (Exception exception)
            {
                this.HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Turns automatic X range on or off for the size histogram. It returns when the stored
        /// setting already matches the checkbox, so repeated events make no change.
        /// </summary>
        private void sizeHistogramAutoRangeCheckBox_CheckedChanged(
            object sender, EventArgs e)
        {
            if (this._ignoreGraphSettingsChanges ||
                this._targetAnalysisGroup.SizeHistogramStyle.XAxis.AutoRange ==
                this.sizeHistogramAutoRangeCheckBox.Checked)
                return;
            this._targetAnalysisGroup.SizeHistogramStyle.XAxis.AutoRange =
                this.sizeHistogramAutoRangeCheckBox.Checked;
            if (this.sizeHistogramAutoRangeCheckBox.Checked)
            {
                this.sizeHistogramXaxisMaxInput.Enabled =
                    this.sizeHistogramXaxisMinInput.Enabled = false;
                this.UpdateGraphs();
            }
            else
            {
                // Turning auto range off copies the current min and max input values into the
                // style, so the custom range starts from what the inputs show.
                this.sizeHistogramXaxisMaxInput.Enabled =
                    this.sizeHistogramXaxisMinInput.Enabled = true;
                this._targetAnalysisGroup.SizeHistogramStyle.XAxis.CustomMax =
                    this.sizeHistogramXaxisMaxInput.Value;
                this._targetAnalysisGroup.SizeHistogramStyle.XAxis.CustomMin =
                    this.sizeHistogramXaxisMinInput.Value;
            }
            // Only the first change on an unmodified group marks it modified, redraws the tree and
            // reports usage. Later changes return here.
            if (this._targetAnalysisGroup.ContainsModifiedData)
                return;
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (Settings.Default.CollectImprovementData)
                UsageCounter.ReportUsage(
                    Features.IzViewerGraphOptions.ToString());
        }

        /// <summary>
        /// Stores a new custom X maximum. The change is ignored while auto range is on or when the
        /// value is unchanged.
        /// </summary>
        private void sizeHistogramXaxisMaxInput_ValueChanged(object sender,
            EventArgs e)
        {
            if (this._targetAnalysisGroup.SizeHistogramStyle.XAxis.AutoRange ||
                this._targetAnalysisGroup.SizeHistogramStyle.XAxis.CustomMax ==
                this.sizeHistogramXaxisMaxInput.Value)
                return;
            this._targetAnalysisGroup.SizeHistogramStyle.XAxis.CustomMax =
                this.sizeHistogramXaxisMaxInput.Value;
            // As with auto range, the modified flag, tree redraw and usage report happen only when
            // the group was not already modified.
            if (this._targetAnalysisGroup.ContainsModifiedData)
                return;
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (Settings.Default.CollectImprovementData)
                UsageCounter.ReportUsage(
                    Features.IzViewerGraphOptions.ToString());
        }

        /// <summary>
        /// Stores a new custom X minimum under the same rules as the maximum handler.
        /// </summary>
        private void sizeHistogramXaxisMinInput_ValueChanged(object sender,
            EventArgs e)
        {
            if (this._targetAnalysisGroup.SizeHistogramStyle.XAxis.AutoRange ||
                this._targetAnalysisGroup.SizeHistogramStyle.XAxis.CustomMin ==
                this.sizeHistogramXaxisMinInput.Value)
                return;
            this._targetAnalysisGroup.SizeHistogramStyle.XAxis.CustomMin =
                this.sizeHistogramXaxisMinInput.Value;
            if (this._targetAnalysisGroup.ContainsModifiedData)
                return;
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this.RenderTree(false);
            if (Settings.Default.CollectImprovementData)
                UsageCounter.ReportUsage(
                    Features.IzViewerGraphOptions.ToString());
        }

        /// <summary>
        /// A click in column 0 of a data row (RowIndex 0 or more) switches
        /// BlockadeIncludeInAnalysis on the current blockade. This works only for unsigned groups
        /// whose current record is a sample.
        /// </summary>
        private void superGridControl1_CellClick(object sender,
            DevComponents.DotNetBar.SuperGrid.GridCellClickEventArgs e)
        {
            try
            {
                if (this._targetAnalysisGroup.Signed ||
                    !this._targetAnalysisGroup.CurrentRecord.IsSample ||
                    (e.GridCell.ColumnIndex != 0 ||
                     e.GridCell.RowIndex < 0) ||
                    this.blockadeDataStreamBindingSource == null ||
                    this.blockadeDataStreamBindingSource.Current == null)
                    return;
                if (Settings.Default.CollectImprovementData)
                    UsageCounter.ReportUsage(Features.IzBlockadeSelection.ToString());
                ((Blockade)this.blockadeDataStreamBindingSource.Current)
                    .BlockadeIncludeInAnalysis =
                    !((Blockade)this.blockadeDataStreamBindingSource.Current)
                        .BlockadeIncludeInAnalysis;
                // ResetCurrentItem makes the grid show the switched value for the current row.
                this.blockadeDataStreamBindingSource.ResetCurrentItem();
                if (this._targetAnalysisGroup != null &&
                    this._targetAnalysisGroup.CurrentRecord != null)
                    this._targetAnalysisGroup.CurrentRecord.EventRecord
                        .DeModified = true;
                this._targetAnalysisGroup.ContainsModifiedData = true;
                // The record's concentration values are cleared. The histograms are then
                // recomputed before the stats and graphs that draw on them.
                if (this._targetAnalysisGroup.CurrentRecord != null)
                    this.ClearConcentrationValues(
                        this._targetAnalysisGroup.CurrentRecord);
                this.UpdateHistograms();
                this.UpdateStats();
                this.UpdateGraphs();
            }
            catch (Exception exception)
            {
                this.HandleError("", exception, false);
            }
        }

        /// <summary>
        /// After each binding the grid position goes back to 0. When _graphGridPositionUpdate is
        /// set, _graphGridPosition is restored once, the flag is cleared and the grid's layout is
        /// resumed.
        /// </summary>
        private void superGridControl1_DataBindingComplete(object sender,
            DevComponents.DotNetBar.SuperGrid.GridDataBindingCompleteEventArgs
                e)
        {
            this.blockadeDataStreamBindingSource.Position = 0;
            if (!this._graphGridPositionUpdate)
                return;
            this.blockadeDataStreamBindingSource.Position =
                this._graphGridPosition;
            this._graphGridPositionUpdate = false;
            this.superGridControl1.ResumeLayout(true);
        }

        /// <summary>
        /// Passes filter edits on to BlockadeFilterEditValueEnded only when the event carries a
        /// filter panel. Failures are written to the console rather than sent to HandleError.
        /// </summary>
        private void superGridControl1_FilterEndEdit(object sender,
            DevComponents.DotNetBar.SuperGrid.GridFilterEndEditEventArgs e)
        {
            try
            {
                if (e?.FilterPanel != null)
                    this.BlockadeFilterEditValueEnded(e);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Escape moves focus to advTree1 and sets bar6.AutoHideVisible to false. Any other key is
        /// ignored.
        /// </summary>
        private void superGridControl1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Escape)
                return;
            this.advTree1.Focus();
            this.bar6.AutoHideVisible = false;
        }

        /// <summary>
        /// Applies the calibration electrolyte text to the SaveRecord, unless values are being
        /// loaded or the text equals the stored ID.
        /// </summary>
        private void TestCalElectrolyteComboBox()
        {
            if (this._ignoreSaveRecordChanges ||
                this.calElectrolyteComboBox.Text ==
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .SrElectrolyteID)
                return;
            // The audit entry is written before the assignment, so it records the old ID.
            string auditMessage =
                $"Electrolyte ID updated from \"{((SaveRecord)this.saveRecordBindingSource.Current).SrElectrolyteID}\" to \"{this.calElectrolyteComboBox.Text}\"- changes not saved yet";
            Audit.WriteEvent(Login.UserID, DateTime.Now, auditMessage, "data",
                ((SaveRecord)this.saveRecordBindingSource.Current).SrGuid);
            // The chained assignment stores the text on the SaveRecord and copies it to the sample
            // combo box, keeping both combo boxes the same.
            this.sampleElectrolyteComboBox.Text =
                ((SaveRecord)this.saveRecordBindingSource.Current)
                .SrElectrolyteID = this.calElectrolyteComboBox.Text;
            // Unlike the dilution and pressure handlers, this one checks for no existing modified
            // flag. Every accepted change sets both flags and redraws the tree.
            if (this._rawTarget ||
                this._targetAnalysisGroup == null ||
                this._targetAnalysisGroup.Data.Count < 1 ||
                this._targetAnalysisGroup.CurrentRecord == null)
                return;
            this._targetAnalysisGroup.ContainsModifiedData = true;
            this._targetAnalysisGroup.CurrentRecord.EventRecord.DeModified =
                true;
            this.RenderTree(true);
        }
    }
}
