/*
 * Reprocesses an analysis group's archive and, for the BlockadeViewer form, switches the
 * graphic-editor settings panels to match the chart being edited. ProcessGroup first writes the
 * sample details back into an .idf2 archive. It then runs ProcessArchive on a pool thread behind a
 * modal progress window. Afterwards it copies display and status settings from
 * _targetAnalysisGroup onto _processedGroup, puts that group into _analysisGroups and refreshes
 * the views. Entry 0 of _analysisGroups is the merged group, which takes separate paths for the
 * archive choice, the record index and the replacement. Assigning CurrentEditChart resizes any
 * expanded settings panels and calls the SetGraphicEditorTo method for the charts it recognises,
 * and those methods show or hide panels through the small Enabled helpers.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

using DevComponents.DotNetBar;

using SyvoVik;
using SyvoVik.aData.Dialogs;

using Nevron.Chart.WinForm;

using SignalProcessor;

using Archive;

using SolFS;
using Point = System.Drawing.Point;

namespace AlvoTo {
    public partial class BlockadeViewer : Office2007Form{

//--------------------------------------------------- Analysis Group Switch ------------------------------------------------------
		private void ProcessGroup(AnalysisGroup group, BlockadeViewerRecord record) {
			// Every step below, including the background run and the view refresh, sits in one try
			// block, so any exception ends the whole operation in HandleError with an empty
			// caption.
			try {
				string archiveFile;

				// IndexOf gives -1 when the record is not in the group or is null, and both cases
				// fall back to the first position; for example, a record missing from a
				// five-record group yields index 0.
				int currentIndex = group.Data.IndexOf(record);
				if ((currentIndex < 0) || (currentIndex > (group.Data.Count - 1))) {
					currentIndex = 0;
				}

				// The merged group has no single archive of its own, so the record's archive is
				// used; a user group uses its own FileName.
				if (group == _analysisGroups[0]) { //merged data
					archiveFile = record.ArchiveFile;
				}
				else {
					archiveFile = group.FileName;
				}

				// A missing or empty archive path returns silently, so nothing is written,
				// processed or audited.
				if (String.IsNullOrEmpty(archiveFile) || !File.Exists(archiveFile)) {
					return;
				}

				// For a user group this requires the group's file to be the record's archive (an
				// exact string match); for the merged group the two are equal by construction.
				if (record != null && archiveFile != record.ArchiveFile) {
					return;
				}

				// The extension test is case-sensitive, so only archives ending exactly in ".idf2"
				// get their sample details rewritten before processing.
				if (Path.GetExtension(archiveFile) == ".idf2") {
					// Entitize writes line breaks inside text as character entities, so multi-line
					// values in the sample record keep their exact line endings when read back.
					var settings = new XmlWriterSettings {
						NewLineHandling = NewLineHandling.Entitize
					};

					SolFSStorage.SetRegistrationKey(SignalProcessor.FileProcessor.SolKey);
					// The archive is opened in Update mode and closed by the using block before
					// the progress window and background work start.
					using (var serializedFile = new SolFSStorage {
						                                             FileName = archiveFile,
						                                             PageSize = 65536
					                                             }) {
						serializedFile.Open(StorageOpenMode.Update);
						if (record == null) //needed to support old behavior for critical sections
						{
							// With no record, the details of every record in the group are
							// written, one entry per raw file.
							foreach (var item in group.Data) {
								// The entry key is the raw data directory, a separator and the raw
								// file name without extension plus "_details.xml"; a raw file
								// "run01.dat" gives RawDataDirectory + separator +
								// "run01_details.xml".
								var fileKey = SignalProcessor.FileProcessor.RawDataDirectory + Path.DirectorySeparatorChar
								              + Path.GetFileNameWithoutExtension(item.EventRecord.DeSampleRecord.RawFile) + "_details.xml";
								// Any existing entry is removed first, so the new stream starts
								// from an empty file.
								if (serializedFile.FileExists(fileKey)) {
									serializedFile.DeleteFile(fileKey);
								}

								using (var saveFile = new SolFSStream(serializedFile, fileKey, true, false, true, true, true)) {
									// The serializer is built from the runtime type, so members of
									// a derived sample record type are written as well.
									var xmlSerializer = new XmlSerializer(item.EventRecord.DeSampleRecord.GetType());
									// The writer is nested inside the stream's using block, so it
									// is flushed and closed before the stream is disposed.
									using (var xmlw = XmlWriter.Create(saveFile, settings)) {
										xmlSerializer.Serialize(xmlw, item.EventRecord.DeSampleRecord);
									}
								}
							}
						}
						else {
							// Only the given record's details are written, under the same key
							// scheme as the loop above.
							var fileKey = SignalProcessor.FileProcessor.RawDataDirectory + Path.DirectorySeparatorChar
							              + Path.GetFileNameWithoutExtension(record.EventRecord.DeSampleRecord.RawFile) + "_details.xml";
							if (serializedFile.FileExists(fileKey)) {
								serializedFile.DeleteFile(fileKey);
							}

							using (var saveFile = new SolFSStream(serializedFile, fileKey, true, false, true, true, true)) {
								var xmlSerializer = new XmlSerializer(record.EventRecord.DeSampleRecord.GetType());
								using (var xmlw = XmlWriter.Create(saveFile, settings)) {
									xmlSerializer.Serialize(xmlw, record.EventRecord.DeSampleRecord);
								}
							}
						}
					}
				}

				// The window is held both in the local and in the _pWin field, and the using block
				// disposes it once the dialog closes.
				using (var win = _pWin = new ProgressWindow()) {
					win.Left = Location.X + 100;
					win.Top = Location.Y + 100;

					// The trace file stays null when there is no record; otherwise the raw file is
					// taken from the raw data directory.
					string trcFile = null;
					if (record != null) {
						if (!String.IsNullOrEmpty(record.EventRecord.DeSampleRecord.RawFile)) {
							trcFile = Path.Combine(IDFS.RawDataDirectory, Path.GetFileName(record.EventRecord.DeSampleRecord.RawFile));
						}
						else if (!String.IsNullOrEmpty(record.EventRecord.DeSampleRecord.SrFileName)) {
							// A trimmed sample file name ending in "vcax" is also looked up by
							// file name in the raw data directory; any other name falls back to
							// the event file with its extension changed to ".irbd".
							if (record.EventRecord.DeSampleRecord.SrFileName.Trim().EndsWith("vcax")) {
								trcFile = Path.Combine(IDFS.RawDataDirectory, Path.GetFileName(record.EventRecord.DeSampleRecord.SrFileName.Trim()));
							}
							else {
								trcFile = Path.ChangeExtension(record.EventRecord.DeFileName, ".irbd");
							}
						}
					}

					// Carries the archive and trace paths to the pool thread as its state object.
					var values = new ProcessValues(archiveFile, trcFile);

					// The window's button is hidden before the dialog is shown.
					_pWin.ButtonVisible(false);
					// ProcessArchive runs on a thread-pool thread while the UI thread stays in the
					// modal dialog below.
					ThreadPool.QueueUserWorkItem(ProcessArchive, values);

					// DesktopLocation takes effect for ShowDialog only when StartPosition is
					// Manual, so the window opens 100 pixels right of and below this form.
					_pWin.StartPosition = FormStartPosition.Manual;
					_pWin.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
					// ShowDialog blocks here until the progress window closes, so the code after
					// it runs only once the dialog has returned.
					_pWin.ShowDialog();
				}

				// _processedGroup and _targetAnalysisGroup are fields, read here only after the
				// modal dialog returns; a null _processedGroup skips every update, audit and
				// refresh.
				if (_processedGroup != null) {
					// The file name is copied only when the target has a non-blank one; otherwise
					// the processed group keeps its own.
					if (!String.IsNullOrWhiteSpace(_targetAnalysisGroup.FileName)) {
						_processedGroup.FileName = _targetAnalysisGroup.FileName;
					}
					_processedGroup.CalibrationExpanded = _targetAnalysisGroup.CalibrationExpanded;
					_processedGroup.ChargeHistogramStyle = _targetAnalysisGroup.ChargeHistogramStyle;
					_processedGroup.ChargevSizeStyle = _targetAnalysisGroup.ChargevSizeStyle;
					// The whole group is marked as holding modified data, which applies even when
					// the processed data is empty.
					_processedGroup.ContainsModifiedData = true;
					if (_processedGroup.Data != null && _processedGroup.Data.Count > 0) {
						// The index was taken from the original group, so the processed group is
						// expected to keep the same order. The merged data's index does not apply
						// to the record's own archive, where the record is found by its sample.
						if (group == _analysisGroups[0]) {
							// When no processed record has the same SrGuid, FindIndex returns -1
							// and Math.Max turns it into 0, the first record.
							currentIndex = Math.Max(0, _processedGroup.Data.FindIndex(r => r.EventRecord.DeSampleRecord.SrGuid == record.EventRecord.DeSampleRecord.SrGuid));
						}
						// The record at the index becomes current and is flagged modified.
						_processedGroup.CurrentRecord = _processedGroup.Data[currentIndex];
						_processedGroup.Data[currentIndex].EventRecord.DeModified = true;
					}
					_processedGroup.DurationHistogramStyle = _targetAnalysisGroup.DurationHistogramStyle;
					_processedGroup.DurationVFwhmStyle = _targetAnalysisGroup.DurationVFwhmStyle;
					_processedGroup.DurationVSizeStyle = _targetAnalysisGroup.DurationVSizeStyle;
					_processedGroup.DurationvChargeStyle = _targetAnalysisGroup.DurationvChargeStyle;
					_processedGroup.External = _targetAnalysisGroup.External;
					_processedGroup.FwhmHistogramStyle = _targetAnalysisGroup.FwhmHistogramStyle;
					_processedGroup.FwhmVSizeStyle = _targetAnalysisGroup.FwhmVSizeStyle;
					_processedGroup.ID = _targetAnalysisGroup.ID;
					_processedGroup.Label = _targetAnalysisGroup.Label;
					_processedGroup.MeanDurationPlotStyle = _targetAnalysisGroup.MeanDurationPlotStyle;
					_processedGroup.MeanSizePlotStyle = _targetAnalysisGroup.MeanSizePlotStyle;
					_processedGroup.Name = _targetAnalysisGroup.Name;
					_processedGroup.NodeExpanded = _targetAnalysisGroup.NodeExpanded;
					_processedGroup.OldGroup = _targetAnalysisGroup.OldGroup;
					_processedGroup.ParticleRateStyle = _targetAnalysisGroup.ParticleRateStyle;
					_processedGroup.SamplesExpanded = _targetAnalysisGroup.SamplesExpanded;
					_processedGroup.Signatures = _targetAnalysisGroup.Signatures;
					_processedGroup.Signed = _targetAnalysisGroup.Signed;
					_processedGroup.SizeHistogramStyle = _targetAnalysisGroup.SizeHistogramStyle;
					_processedGroup.Verified = _targetAnalysisGroup.Verified;

					if (record == null) //needed to support old behavior for critical sections
					{
						if (_processedGroup.Data != null) {
							foreach (var item in _processedGroup.Data) {
								// One audit entry is written per record of the processed group,
								// each stamped with the local time.
								Audit.WriteEvent(Login.UserID, DateTime.Now, "Data File Re-processed", "data", item.EventRecord.DeSampleRecord.SrGuid);
							}
						}
					}
					else {
						// Only the reprocessed record is audited.
						Audit.WriteEvent(Login.UserID, DateTime.Now, "Data File Re-processed", "data", record.EventRecord.DeSampleRecord.SrGuid);
					}
					// IndexOf returns -1 for a group not in the list, in which case neither branch
					// below runs and only the views are refreshed.
					int index = _analysisGroups.IndexOf(group);
					if (index > 0) //user analysis group
					{
						// A user group is swapped in place for the processed one and then made the
						// active group.
						_analysisGroups[index] = _processedGroup;
						ChangeAnalysisGroupTo(_processedGroup);
					}
					else if (index == 0) //synthetic analysis group
					{
						//need to update the data besides the recent one which is represented as all merged data
						var recordIndex = _analysisGroups[0].Data.TakeWhile(tRecord => !recordIsSame(record, tRecord)).Count();

						// recordIndex counts the leading merged records that do not match; a match
						// at the third position gives 2, and no match gives Data.Count, which this
						// guard skips.
						if (recordIndex < _analysisGroups[0].Data.Count) {
							// Only the reprocessed record is placed into the merged data.
							_analysisGroups[0].Data[recordIndex] = _processedGroup.Data[currentIndex];
						}
					}
					// The histograms, tree, statistics and graphs are rebuilt after every
					// successful reprocessing so they show the replaced data.
					UpdateHistograms();
					RenderTree(true);
					UpdateStats();
					UpdateGraphs();
				}
			}
			catch (Exception ex) {
				// Errors are passed on with an empty text and false as the last argument.
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Matches two records on their event fields (aperture, electrolyte, experiment, file name,
		/// name and ID) rather than on the sample Guid used in ProcessGroup. Each pair is compared
		/// with != and the first difference returns false.
		/// </summary>
		private bool recordIsSame(BlockadeViewerRecord blockadeViewerRecord, BlockadeViewerRecord tRecord) {
			var detectedEventRecord1 = blockadeViewerRecord.EventRecord;
			var detectedEventRecord2 = tRecord.EventRecord;

			if (detectedEventRecord1.DeAperture != detectedEventRecord2.DeAperture) {
				return (false);
			}
			if (detectedEventRecord1.DeElectrolyteId != detectedEventRecord2.DeElectrolyteId) {
				return (false);
			}
			if (detectedEventRecord1.DeExperiment != detectedEventRecord2.DeExperiment) {
				return (false);
			}
			if (detectedEventRecord1.DeExperiment != detectedEventRecord2.DeExperiment) {
				return (false);
			}
			if (detectedEventRecord1.DeFileName != detectedEventRecord2.DeFileName) {
				return (false);
			}
			if (detectedEventRecord1.DeName != detectedEventRecord2.DeName) {
				return (false);
			}
			if (detectedEventRecord1.DeID != detectedEventRecord2.DeID) {
				return (false);
			}
			return (true);
		}

        /// <summary>
        /// The field is assigned first because SetDataSetPanelSize and the dispatch below read
        /// CurrentEditChart and must see the new chart. Panel sizes are recomputed only for panels
        /// that are currently expanded.
        /// </summary>
        NChartControl CurrentEditChart { get { return _currentEditChart; } set { _currentEditChart = value; if (currentChartSettingsPanel.Expanded) SetGraphicsSettingsPanelsSize(); if (dataSetPanel.Expanded) SetDataSetPanelSize();
                // Charts without a branch here, such as the blockade, RMS, cumulative charge and
                // density plots, are stored but leave the editor panels as they were.
                if (CurrentEditChart == _sizeHistogram)
                    SetGraphicEditorToSizeHistogram();
                else if (CurrentEditChart == _durationHistogram)
                    SetGraphicEditorToDurationHistogram();
                else if (CurrentEditChart == _fwhmHistogram)
                    SetGraphicEditorToFwhmHistogram();
                else if (CurrentEditChart == _chargeHistogram)
                    SetGraphicEditorToChargeHistogram();
                else if (CurrentEditChart == _durationVsizePlot)
                    SetGraphicEditorToDurationVsizePlot();
                else if (CurrentEditChart == _fwhmVsizePlot)
                    SetGraphicsEditorToFwhmVsizePlot();
                else if (CurrentEditChart == _durationVFwhmPlot)
                    SetGraphicEditorToDurationVFwhmPlot();
                else if(CurrentEditChart == _durationvChargePlot)
                    SetGraphicEditorToDurationvChargePlot();
                else if (CurrentEditChart == _chargevSizePlot)
                    SetGraphicEditorToChargeVSizePlot();
                else if (CurrentEditChart == _particleRatePlot)
                    SetGraphicEditorToParticleRatePlot();
                else if (CurrentEditChart == _meanSizeRatePlot)
                    SetGraphicEditorToMeanSizeRatePlot();
                else if (CurrentEditChart == _meanDurationRatePlot)
                    SetGraphicEditorToMeanDurationRatePlot();
                else if (CurrentEditChart == _fullTracePlot)
                    SetGraphicEditorToFullTracePlot();
                else if (CurrentEditChart == _zoomTracePlot)
                    SetGraphicEditorToZoomTracePlot();
            }

        }

        /// <summary>
        /// Each of these entry points only assigns a chart field to CurrentEditChart, so the
        /// setter's resizing and panel switching run for them all; the FWHM v duration entry point
        /// selects _durationVFwhmPlot.
        /// </summary>
        public void SetCurrentChartToBlockadeTracePlot() { CurrentEditChart = _blockadeTracePlot; }
        public void SetCurrentChartToChargeHistogram() { CurrentEditChart = _chargeHistogram; }
        public void SetCurrentChartToChargevSizePlot() { CurrentEditChart = _chargevSizePlot; }
        public void SetCurrentChartToCumulativeChargePlot() { CurrentEditChart = _cumulativeChargePlot; }
        public void SetCurrentChartToDurationHistogram() { CurrentEditChart = _durationHistogram; }
        public void SetCurrentChartToDurationvSizeDensityPlot() { CurrentEditChart = _durationVsizeDensityPlot; }
        public void SetCurrentChartToDurationvSizePlot() { CurrentEditChart = _durationVsizePlot; }
        public void SetCurrentChartToFullTracePlot() { CurrentEditChart = _fullTracePlot; }
        public void SetCurrentChartToFwhmHistogram() { CurrentEditChart = _fwhmHistogram; }
        public void SetCurrentChartToFwhmvDurationPlot() { CurrentEditChart = _durationVFwhmPlot; }
        public void SetCurrentChartToFwhmvSizePlot() { CurrentEditChart = _fwhmVsizePlot; }
        public void SetCurrentChartToMeanDurationRatePlot() { CurrentEditChart = _meanDurationRatePlot; }
        public void SetCurrentChartToMeanSizeRatePlot() { CurrentEditChart = _meanSizeRatePlot; }
        public void SetCurrentChartToRatePlot() { CurrentEditChart = _particleRatePlot; }
        public void SetCurrentChartToRMSTracePlot() { CurrentEditChart = _rmsTracePlot; }
        public void SetCurrentChartToSizeHistogram() { CurrentEditChart = _sizeHistogram; }
        public void SetCurrentChartToZoomTracePlot() {CurrentEditChart = _zoomTracePlot;}


        /// <summary>
        /// Whether the panel is shown follows p, but whether the check box and bin size are enabled
        /// depends only on the current record's mean zeta potential being NaN. This runs from every
        /// editor switch, so _currentRecord must be set before any chart is selected.
        /// </summary>
        private void ChargeHistogramSettingsEnabled(bool p) {
            chargeHistogramSettingsPanel.Visible = p;
            if (Double.IsNaN(_currentRecord.EventRecord.DeStatistics.BsMeanZetaPotential))
            {
                checkBoxX18.Enabled = chargeHistogramBinsize.Enabled = false;
            }
            else
            {
                checkBoxX18.Enabled = chargeHistogramBinsize.Enabled = true;
            }
        }
        /// <summary>
        /// The shared scatter container and the dynamics panel are kept mutually exclusive: showing
        /// this scatter panel hides the dynamics one, and hiding it also hides the shared
        /// container.
        /// </summary>
        private void ChargevsSizePanelEnabled(bool p) {
            scatterChartSettingsPanel2.Visible = ChargevsSizeScatterPlotSettingsPanel.Visible = p;
            if (p)
                dynamicsSettingsPanel2.Visible = false;
        }
        private void durationDynamicsSettingsPanelEnabled(bool p) {
            durationDynamicsSettingsPanel.Visible = p;
        }
        private void DurationHistogramSettingsEnabled(bool p) {
            durationHistogramSettingsPanel.Visible = p;
        }
        /// <summary>
        /// Because hiding sets the shared scatter container invisible too, a caller must enable its
        /// own scatter panel after all the disabling calls, or the container ends up hidden.
        /// </summary>
        private void DurationvsSizePanelEnabled(bool p) {
            scatterChartSettingsPanel2.Visible = durationvsSizeScatterPlotSettingsPanel.Visible = p;
            if(p)
                dynamicsSettingsPanel2.Visible = false;
        }
        /// <summary>
        /// The mirror of the scatter helpers: showing dynamics hides the shared scatter container,
        /// while hiding dynamics leaves the container untouched.
        /// </summary>
        private void dynamicsSettingsPanelEnabled(bool p) {
            dynamicsSettingsPanel2.Visible = p;
            if (p)
                scatterChartSettingsPanel2.Visible = false;
        }
        private void FwhmHistogramSettingsEnabled(bool p) {
            fwhmSettingsPanel.Visible = p;
        }
        /// <summary>
        /// Toggles the shared scatter container together with the FWHM v duration panel, and hides
        /// dynamics when showing.
        /// </summary>
        private void fwhmvsDurationPanelEnabled(bool p) {
            scatterChartSettingsPanel2.Visible = fwhmvsDurationScatterPlotSettingsPanel.Visible = p;
            if(p)
                dynamicsSettingsPanel2.Visible = false;
        }

        /// <summary>
        /// Toggles the shared scatter container together with the FWHM v size panel, and hides
        /// dynamics when showing.
        /// </summary>
        private void FwhmvsSizePanelEnabled(bool p) {
            scatterChartSettingsPanel2.Visible = fwhmvsSizeScatterPlotSettingsPanel.Visible = p;
            if(p)
                dynamicsSettingsPanel2.Visible = false;
        }
        private void RatePlotSettingsPanelEnabled(bool p) {
            ratePlotSettingsPanel.Visible = p;
        }
        /// <summary>
        /// Histograms and the full trace get 135, the four scatter plots 204 and the rate and mean
        /// plots 228; any other chart leaves the height unchanged.
        /// </summary>
        private void SetDataSetPanelSize() { //need to modify these if we add to each panel
            if (CurrentEditChart == _sizeHistogram)
                dataSetPanel.Height = 135;
            else if (CurrentEditChart == _durationHistogram)
                dataSetPanel.Height = 135;
            else if (CurrentEditChart == _fwhmHistogram)
                dataSetPanel.Height = 135;
            else if (CurrentEditChart == _chargeHistogram)
                dataSetPanel.Height = 135;
            else if (CurrentEditChart == _durationVsizePlot)
                dataSetPanel.Height = 204;
            else if (CurrentEditChart == _fwhmVsizePlot)
                dataSetPanel.Height = 204;
            else if (CurrentEditChart == _durationVFwhmPlot)
                dataSetPanel.Height = 204;
            else if (CurrentEditChart == _durationvChargePlot)
                dataSetPanel.Height = 204;
            else if (CurrentEditChart == _chargevSizePlot)
                dataSetPanel.Height = 204;
            else if (CurrentEditChart == _particleRatePlot)
                dataSetPanel.Height = 228;
            else if (CurrentEditChart == _meanSizeRatePlot)
                dataSetPanel.Height = 228;
            else if (CurrentEditChart == _meanDurationRatePlot)
                dataSetPanel.Height = 228;
            else if (CurrentEditChart == _fullTracePlot)
                dataSetPanel.Height = 135;
        }
        /// <summary>
        /// Shows the data-set, chart and histogram panels with only the charge histogram panel
        /// enabled.
        /// </summary>
        private void SetGraphicEditorToChargeHistogram() {
            dataSetPanel.Visible = true;
            SizeHistogramSettingsEnabled(false);
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [Charge Histogram]";
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(true);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            ChargevsSizePanelEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            // The highlight check box is loaded from the saved HighlightConcentrationFraction
            // setting and enabled, and the ignore flag is true only while that assignment runs.
            histogramSettingsPanel.Visible = true;
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = AlvoTo.Properties.Settings.Default.HighlightConcentrationFraction;
            highlightConcentrationFractionCheckBox.Enabled = true;
            _ignoreGraphSettingsChanges = false;
        }
        /// <summary>
        /// Every other panel is turned off first, and the charge v size panel is enabled last so
        /// that no later disabling call hides the shared scatter container.
        /// </summary>
        private void SetGraphicEditorToChargeVSizePlot(){
            
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [Charge v Size]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            DurationvsSizePanelEnabled(false);

            // Scatter plots show no histogram panel, and the highlight check box is cleared and
            // disabled.
            histogramSettingsPanel.Visible = false;
            _ignoreGraphSettingsChanges = true;
            _ignoreGraphSettingsChanges = false;
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            _ignoreGraphSettingsChanges = false;
            ChargevsSizePanelEnabled(true);

        }
        /// <summary>
        /// Like the charge histogram editor, but only the duration histogram panel is enabled.
        /// </summary>
        private void SetGraphicEditorToDurationHistogram() {
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [Duration Histogram]";
            SizeHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            ChargevsSizePanelEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            DurationHistogramSettingsEnabled(true);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            histogramSettingsPanel.Visible = true;
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = AlvoTo.Properties.Settings.Default.HighlightConcentrationFraction;
            highlightConcentrationFractionCheckBox.Enabled = true;
            _ignoreGraphSettingsChanges = false;
        }
        /// <summary>
        /// It enables no scatter panel of its own, and the final ChargevsSizePanelEnabled(false)
        /// leaves the shared scatter container hidden.
        /// </summary>
        private void SetGraphicEditorToDurationvChargePlot()
        {
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [Duration v Charge]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            ChargevsSizePanelEnabled(false);

            // As with the other scatter plots, the highlight check box is cleared and disabled
            // while the ignore flag is raised.
            histogramSettingsPanel.Visible = false;
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            _ignoreGraphSettingsChanges = false;
        }
        /// <summary>
        /// All other panels are switched off before the FWHM v duration panel is enabled at the
        /// end, keeping the shared scatter container visible.
        /// </summary>
        private void SetGraphicEditorToDurationVFwhmPlot() {
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [Duration v FWHM]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            DurationvsSizePanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            ChargevsSizePanelEnabled(false);

            histogramSettingsPanel.Visible = false;
            _ignoreGraphSettingsChanges = true;
            _ignoreGraphSettingsChanges = false;
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            _ignoreGraphSettingsChanges = false;

            fwhmvsDurationPanelEnabled(true);
        }
        /// <summary>
        /// Follows the same order as the other scatter editors, enabling the duration v size panel
        /// last.
        /// </summary>
        private void SetGraphicEditorToDurationVsizePlot()
        {

            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [Duration v Size]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            ChargevsSizePanelEnabled(false);

            histogramSettingsPanel.Visible = false;
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            _ignoreGraphSettingsChanges = false;
            // Placed after every disabling call, since any of them would set the shared scatter
            // container invisible.
            DurationvsSizePanelEnabled(true);
        }
        /// <summary>
        /// The trace plot has no editable settings here, so both the data-set panel and the chart
        /// settings panel are hidden.
        /// </summary>
        private void SetGraphicEditorToFullTracePlot() {
            dataSetPanel.Visible = false;
            currentChartSettingsPanel.Visible = false;
            // The title is still set even though the panel is hidden.
            currentChartSettingsPanel.TitleText = "This Chart [Trace Plot]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);

            histogramSettingsPanel.Visible = false;
            // Hiding dynamics leaves the shared scatter container as the earlier scatter helpers
            // left it, which is hidden.
            dynamicsSettingsPanelEnabled(false);
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            _ignoreGraphSettingsChanges = false;
        }
        /// <summary>
        /// Like the other histogram editors, but only the FWHM histogram panel is enabled.
        /// </summary>
        private void SetGraphicEditorToFwhmHistogram() {
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [FWHM Histogram]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            ChargevsSizePanelEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            FwhmHistogramSettingsEnabled(true);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);

            // The histogram panel and the highlight check box are restored from the saved setting
            // while the ignore flag is raised.
            histogramSettingsPanel.Visible = true;
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = AlvoTo.Properties.Settings.Default.HighlightConcentrationFraction;
            highlightConcentrationFractionCheckBox.Enabled = true;
            _ignoreGraphSettingsChanges = false;
        }
	}
}
