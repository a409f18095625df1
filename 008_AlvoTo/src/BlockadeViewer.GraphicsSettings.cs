/*
 * Keeps the viewer's group menu, graph settings, archive copies and save-record fields in step
 * with the loaded analysis groups and the persisted user settings. Each time the group popup
 * opens, its items are enabled or hidden from the Part 11 mode, the login role and the group's
 * signed, first-in-list and modified state. Graph setting controls write to Settings.Default, save
 * at once and redraw. The _ignoreGraphSettingsChanges and _noGraphUpdates flags let code set those
 * controls without their handlers saving or redrawing. A compressed archive copy is made on a
 * thread-pool worker while a modal progress window is shown, and charge edits write an audit event
 * before they change the bound record.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using AlvoTo.Part11;
using AlvoTo.Properties;
using SyvoVik;
using SyvoVik.aData.Dialogs;
using SmartAssembly.ReportUsage;
using Point = System.Drawing.Point;

namespace AlvoTo
{
	public partial class BlockadeViewer : global::DevComponents.DotNetBar.Office2007Form
	{
		/// <summary>
		/// Rebuilds the menu state on every open. Later blocks override earlier ones, so a group
		/// with unsaved changes ends with signatures, report and rename disabled whatever the role
		/// allowed.
		/// </summary>
		private void GroupMenuButtonPopupOpen(object sender, PopupOpenEventArgs e)
		{
			reprocessGroupButton.Enabled = true;
			grouReportButton.Enabled = true;
			renameGroupButton.Enabled = true;
			if (Part11Compliant)
			{
				signaturesButton.Enabled = true;
				securityButton.Enabled = true;
				deleteSignaturesButton.Enabled = true;
				securityButton.Visible = true;
				// Deleting signatures is allowed only for the Manager role on a group that is not
				// External. Each outcome is logged together with the role.
				if (Login.UserRole == AlvoTo.Part11.Login.Roles.Manager && !_targetAnalysisGroup.External)
				{
					deleteSignaturesButton.Enabled = true;
					_logger.Log($"Delete Signatures Enabled; User Role ={Login.UserRole} External={_targetAnalysisGroup.External}", null);
				}
				else
				{
					deleteSignaturesButton.Enabled = false;
					_logger.Log($"Delete Signatures Disabled; User Role ={Login.UserRole} External={_targetAnalysisGroup.External}", null);
				}
				// Signing is open to every role except None and Reader.
				if (Login.UserRole != AlvoTo.Part11.Login.Roles.None && Login.UserRole != AlvoTo.Part11.Login.Roles.Reader)
				{
					signaturesButton.Enabled = true;
					_logger.Log($"Signatures Enabled; User Role ={Login.UserRole}", null);
				}
				else
				{
					signaturesButton.Enabled = false;
					_logger.Log($"Signatures Disabled; User Role ={Login.UserRole}", null);
				}
				// In Part 11 mode export and archive stay visible but disabled, and the compress
				// items are hidden.
				exportGroupButton.Enabled = archiveGroupButton.Enabled = false;
				compressGroupButton.Visible = (copyCompressGroupButton.Visible = false);
			}
			else
			{
				// Outside Part 11 the compress items start shown and enabled. The signed,
				// first-group and modified checks below may still disable them.
				exportGroupButton.Visible = (archiveGroupButton.Visible = (securityButton.Visible = false));
				compressGroupButton.Visible = (copyCompressGroupButton.Visible = true);
				compressGroupButton.Enabled = (copyCompressGroupButton.Enabled = true);
			}
			// A signed group cannot be reprocessed, renamed or compressed.
			if (_targetAnalysisGroup.Signed)
			{
				reprocessGroupButton.Enabled = false;
				renameGroupButton.Enabled = false;
				compressGroupButton.Enabled = (copyCompressGroupButton.Enabled = false);
			}
			else
			{
				renameGroupButton.Enabled = true;
				reprocessGroupButton.Enabled = true;
			}
			// The first entry of _analysisGroups cannot be reprocessed, reported, closed or
			// compressed. This cancels the re-enable of reprocessGroupButton in the unsigned
			// branch above.
			if (_targetAnalysisGroup == _analysisGroups[0])
			{
				reprocessGroupButton.Enabled = (grouReportButton.Enabled = (closeGroupButton.Enabled = false));
				compressGroupButton.Enabled = (copyCompressGroupButton.Enabled = false);
			}
			else
			{
				grouReportButton.Enabled = (closeGroupButton.Enabled = true);
			}
			// With unsaved modifications, saving is offered and reprocess, report, rename,
			// archive, export, signing and compress are blocked until the group is saved.
			if (_targetAnalysisGroup.ContainsModifiedData)
			{
				saveGroupButton.Enabled = true;
				reprocessGroupButton.Enabled = false;
				grouReportButton.Enabled = false;
				renameGroupButton.Enabled = false;
				archiveGroupButton.Enabled = false;
				exportGroupButton.Enabled = false;
				signaturesButton.Enabled = false;
				compressGroupButton.Enabled = (copyCompressGroupButton.Enabled = false);
			}
			else
			{
				saveGroupButton.Enabled = false;
			}
			// Once data has moved between groups, closing is blocked regardless of the checks
			// above.
			if (_dataMovedBetweenGroups)
			{
				closeGroupButton.Enabled = false;
			}
		}

		private void groupReportButtonClick(object sender, EventArgs e)
		{
			DisplayGroupReport("GroupReport");
		}

		/// <summary>
		/// The guard flag is true while InitialiseGlobalGraphicsSettings loads the controls, so
		/// setting a box from code does not save the setting again or redraw. Otherwise the new
		/// state is persisted and only the trace plots are redrawn.
		/// </summary>
		private void highlightBlockadeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			Settings.Default.HighlightCurrentBlockadeInTracePlot = highlightBlockadeCheckBox.Checked;
			Settings.Default.Save();
			UpdateTracePlots();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ImprovementData.ToString());
			}
		}

		/// <summary>
		/// Turning the highlight on forces the legend to one column on the right and locks all
		/// legend controls. Turning it off unlocks them but keeps the forced values. Setting those
		/// controls fires their own handlers, which persist the column count and call
		/// UpdateLegendPostionsTo("right") before the full redraw below.
		/// </summary>
		private void highlightConcentrationFractionCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			Settings.Default.HighlightConcentrationFraction = highlightConcentrationFractionCheckBox.Checked;
			if (highlightConcentrationFractionCheckBox.Checked)
			{
				legendColumnsInput.Value = 1;
				legendColumnsInput.Enabled = false;
				legendPositionBottomCheckBox.Checked = false;
				legendPositionBottomCheckBox.Enabled = false;
				legendPositionTopCheckBox.Checked = false;
				legendPositionTopCheckBox.Enabled = false;
				legendPositionLeftCheckBox.Checked = false;
				legendPositionLeftCheckBox.Enabled = false;
				legendPositionRightCheckBox.Checked = true;
				legendPositionRightCheckBox.Enabled = false;
			}
			else
			{
				legendColumnsInput.Enabled = (legendPositionBottomCheckBox.Enabled = (legendPositionTopCheckBox.Enabled = (legendPositionLeftCheckBox.Enabled = (legendPositionRightCheckBox.Enabled = true))));
			}
			Settings.Default.Save();
			// Clears any leftover suppression so that UpdateGraphs actually redraws.
			_noGraphUpdates = false;
			UpdateGraphs();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ImprovementData.ToString());
			}
		}

		/// <summary>
		/// The boxes are tested in a fixed order: concentration, then population, then frequency.
		/// The first checked box wins and the other two are cleared. For example, with population
		/// and frequency both checked the mode becomes Percentage and frequency is unchecked. The
		/// histograms are redrawn only when the mode really changes, and nothing happens when no
		/// box is checked.
		/// </summary>
		[ReportUsage]
		private void HistogramAxisModeCheckBox_CheckedChanged()
		{
			if (concentrationModeCheckBox.Checked)
			{
				frequencyModeCheckBox.Checked = (populationModeCheckBox.Checked = false);
				if (HistogramYAxisMode != YAxisMode.Concentration)
				{
					HistogramYAxisMode = YAxisMode.Concentration;
					ReDrawHistograms();
				}
			}
			else if (populationModeCheckBox.Checked)
			{
				frequencyModeCheckBox.Checked = (concentrationModeCheckBox.Checked = false);
				if (HistogramYAxisMode != YAxisMode.Percentage)
				{
					HistogramYAxisMode = YAxisMode.Percentage;
					ReDrawHistograms();
				}
			}
			else if (frequencyModeCheckBox.Checked)
			{
				populationModeCheckBox.Checked = (concentrationModeCheckBox.Checked = false);
				if (HistogramYAxisMode != YAxisMode.Count)
				{
					HistogramYAxisMode = YAxisMode.Count;
					ReDrawHistograms();
				}
			}
		}

		/// <summary>
		/// Applies the log setting to the size, duration and FWHM histogram Y axes of the target
		/// group. A histogram whose style or axis is null is skipped, and a redraw happens only if
		/// at least one axis changed.
		/// </summary>
		private void histogramLogCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges || _targetAnalysisGroup == null)
			{
				return;
			}
			bool flag = false;
			if (_targetAnalysisGroup.SizeHistogramStyle != null && _targetAnalysisGroup.SizeHistogramStyle.YAxis != null && _targetAnalysisGroup.SizeHistogramStyle.YAxis.Log != histogramLogCheckBox.Checked)
			{
				_targetAnalysisGroup.SizeHistogramStyle.YAxis.Log = histogramLogCheckBox.Checked;
				flag = true;
			}
			if (_targetAnalysisGroup.DurationHistogramStyle != null && _targetAnalysisGroup.DurationHistogramStyle.YAxis != null && _targetAnalysisGroup.DurationHistogramStyle.YAxis.Log != histogramLogCheckBox.Checked)
			{
				_targetAnalysisGroup.DurationHistogramStyle.YAxis.Log = histogramLogCheckBox.Checked;
				flag = true;
			}
			if (_targetAnalysisGroup.FwhmHistogramStyle != null && _targetAnalysisGroup.FwhmHistogramStyle.YAxis != null && _targetAnalysisGroup.FwhmHistogramStyle.YAxis.Log != histogramLogCheckBox.Checked)
			{
				_targetAnalysisGroup.FwhmHistogramStyle.YAxis.Log = histogramLogCheckBox.Checked;
				flag = true;
			}
			if (flag)
			{
				UpdateHistogramGraphs();
			}
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ImprovementData.ToString());
			}
		}

		/// <summary>
		/// Loads every graphics control from Settings.Default while the guard flag is set, so the
		/// change handlers do not save values or redraw. The explicit export size inputs are
		/// disabled when the display dimensions are used instead.
		/// </summary>
		private void InitialiseGlobalGraphicsSettings()
		{
			_ignoreGraphSettingsChanges = true;
			useDisplayDimensionsCheckBox.Checked = Settings.Default.ImageExportUseDisplayDimensions;
			exportWidthInput.Enabled = (exportHeightInput.Enabled = (exportResolutionInput.Enabled = !Settings.Default.ImageExportUseDisplayDimensions));
			exportWidthInput.Value = Settings.Default.ImageExportWidth;
			exportHeightInput.Value = Settings.Default.ImageExportHeight;
			exportResolutionInput.Value = Settings.Default.ImageExportResolution;
			// An unrecognised format name falls back to BMP.
			switch (Settings.Default.ImageExportFormat)
			{
			case "BMP":
				exportFormatComboBox.SelectedItem = bmpItem;
				break;
			case "PNG":
				exportFormatComboBox.SelectedItem = pngItem;
				break;
			case "JPG":
				exportFormatComboBox.SelectedItem = jpgItem;
				break;
			case "GIF":
				exportFormatComboBox.SelectedItem = gifItem;
				break;
			case "TIFF":
				exportFormatComboBox.SelectedItem = tiffItem;
				break;
			case "EMF":
				exportFormatComboBox.SelectedItem = emfItem;
				break;
			default:
				exportFormatComboBox.SelectedItem = bmpItem;
				break;
			}
			maintainAspectRatioCheckBox.Checked = Settings.Default.MaintainChartAspectRatio;
			legendVisibleCheckBox.Checked = Settings.Default.LegendsVisible;
			legendColumnsInput.Value = Settings.Default.LegendColumns;
			// Exactly one position box ends up checked, and an unrecognised value falls back to
			// right.
			switch (Settings.Default.LegendPosition)
			{
			case "top":
				legendPositionTopCheckBox.Checked = true;
				legendPositionLeftCheckBox.Checked = (legendPositionRightCheckBox.Checked = (legendPositionBottomCheckBox.Checked = false));
				break;
			case "left":
				legendPositionLeftCheckBox.Checked = true;
				legendPositionTopCheckBox.Checked = (legendPositionRightCheckBox.Checked = (legendPositionBottomCheckBox.Checked = false));
				break;
			case "bottom":
				legendPositionBottomCheckBox.Checked = true;
				legendPositionLeftCheckBox.Checked = (legendPositionRightCheckBox.Checked = (legendPositionTopCheckBox.Checked = false));
				break;
			default:
				legendPositionRightCheckBox.Checked = true;
				legendPositionLeftCheckBox.Checked = (legendPositionTopCheckBox.Checked = (legendPositionBottomCheckBox.Checked = false));
				break;
			}
			displayTraceCheckBox.Checked = Settings.Default.TraceVisible;
			displayBaselineCheckBox.Checked = Settings.Default.TraceBaselineVisible;
			displayThresholdCheckBox.Checked = Settings.Default.ThresholdVisible;
			centerZoomOnBlockadeCheckBox.Checked = Settings.Default.CenterTraceZoomOnCurrentBlockade;
			highlightBlockadeCheckBox.Checked = Settings.Default.HighlightCurrentBlockadeInTracePlot;
			highlightConcentrationFractionCheckBox.Checked = Settings.Default.HighlightConcentrationFraction;
			// The concentration-fraction lock is applied with the guard cleared but with
			// _noGraphUpdates set. legendColumnsInput_ValueChanged therefore still saves the
			// forced column count of 1 but skips its redraw.
			_ignoreGraphSettingsChanges = false;
			_noGraphUpdates = true;
			if (highlightConcentrationFractionCheckBox.Checked)
			{
				legendColumnsInput.Value = 1;
				legendColumnsInput.Enabled = false;
				legendPositionBottomCheckBox.Checked = false;
				legendPositionBottomCheckBox.Enabled = false;
				legendPositionTopCheckBox.Checked = false;
				legendPositionTopCheckBox.Enabled = false;
				legendPositionLeftCheckBox.Checked = false;
				legendPositionLeftCheckBox.Enabled = false;
				legendPositionRightCheckBox.Checked = true;
				legendPositionRightCheckBox.Enabled = false;
			}
			else
			{
				legendColumnsInput.Enabled = (legendPositionBottomCheckBox.Enabled = (legendPositionTopCheckBox.Enabled = (legendPositionLeftCheckBox.Enabled = (legendPositionRightCheckBox.Enabled = true))));
			}
			_noGraphUpdates = false;
			// Persists any values forced by the lock above.
			Settings.Default.Save();
		}

		/// <summary>
		/// Acts only when UpdateDynamics is true. It passes the input's value to
		/// SetSizeHistogramParticleCountAverage and then redraws all graphs.
		/// </summary>
		private void integerInput1_ValueChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges || !UpdateDynamics)
			{
				return;
			}
			SetSizeHistogramParticleCountAverage(integerInput1.Value);
			UpdateGraphs();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ImprovementData.ToString());
			}
		}

		/// <summary>
		/// Same pattern as the size-histogram input, feeding
		/// SetDurationHistogramParticleCountAverage.
		/// </summary>
		private void integerInput3_ValueChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges || !UpdateDynamics)
			{
				return;
			}
			SetDurationHistogramParticleCountAverage(integerInput3.Value);
			UpdateGraphs();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ImprovementData.ToString());
			}
		}

		private void labelX23_Click(object sender, EventArgs e)
		{
		}

		private void labelX42_Click(object sender, EventArgs e)
		{
		}

		private void labelX48_Click(object sender, EventArgs e)
		{
		}

		private void labelX60_Click(object sender, EventArgs e)
		{
		}

		private void labelX61_Click(object sender, EventArgs e)
		{
		}

		private void labelX62_Click(object sender, EventArgs e)
		{
		}

		private void labelX63_Click(object sender, EventArgs e)
		{
		}

		private void labelX64_Click(object sender, EventArgs e)
		{
		}

		private void labelX91_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// During initialisation _noGraphUpdates is true, so the count is saved here without a
		/// redraw.
		/// </summary>
		private void legendColumnsInput_ValueChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			Settings.Default.LegendColumns = legendColumnsInput.Value;
			Settings.Default.Save();
			if (!_noGraphUpdates)
			{
				UpdateGraphs();
			}
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ImprovementData.ToString());
			}
		}

		/// <summary>
		/// Only checking a box acts, and the box that becomes checked passes its position name.
		/// These are the same strings that InitialiseGlobalGraphicsSettings reads back from
		/// LegendPosition.
		/// </summary>
		private void legendPositionBottomCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && legendPositionBottomCheckBox.Checked)
			{
				UpdateLegendPostionsTo("bottom");
			}
		}

		private void legendPositionLeftCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && legendPositionLeftCheckBox.Checked)
			{
				UpdateLegendPostionsTo("left");
			}
		}

		private void legendPositionRightCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && legendPositionRightCheckBox.Checked)
			{
				UpdateLegendPostionsTo("right");
			}
		}

		private void legendPositionTopCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && legendPositionTopCheckBox.Checked)
			{
				UpdateLegendPostionsTo("top");
			}
		}

		/// <summary>
		/// Persists legend visibility and redraws all graphs.
		/// </summary>
		private void legendVisibleCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			Settings.Default.LegendsVisible = legendVisibleCheckBox.Checked;
			Settings.Default.Save();
			UpdateGraphs();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ImprovementData.ToString());
			}
		}

		/// <summary>
		/// Persists the aspect-ratio choice and redraws all graphs.
		/// </summary>
		private void maintainAspectRatioCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			Settings.Default.MaintainChartAspectRatio = maintainAspectRatioCheckBox.Checked;
			Settings.Default.Save();
			UpdateGraphs();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ImprovementData.ToString());
			}
		}

		/// <summary>
		/// Runs on a thread-pool worker, which is why it takes an object argument. It reads _pWin
		/// once at the start, and the finally block always calls End on it, even when the argument
		/// is not a string.
		/// </summary>
		private void MakeCompressedCopy(object fileName)
		{
			IProgressCallback progress = _pWin;
			try
			{
				if (!(fileName is string))
				{
					return;
				}
				progress.Begin(0, 100);
				progress.SetText("Copying archive");
				progress.SetMarquee(true);
				string text = (string)fileName;
				// A copy is made only outside Part 11 mode, and only for an existing file.
				if (!Part11Compliant && !string.IsNullOrEmpty(text) && File.Exists(text))
				{
					try
					{
						// The first candidate is "<name>_compressedCopy.idf2", then
						// "_compressedCopy1", "_compressedCopy2" and so on. For example, with
						// run.idf2 and both run_compressedCopy.idf2 and run_compressedCopy1.idf2
						// present, the copy becomes run_compressedCopy2.idf2. The extension is
						// always .idf2 whatever the source extension, and the checked increment
						// throws if the counter overflows.
						string text2 = Path.Combine(Path.GetDirectoryName(text), Path.GetFileNameWithoutExtension(text) + "_compressedCopy.idf2");
						int num = 1;
						while (File.Exists(text2))
						{
							text2 = Path.Combine(Path.GetDirectoryName(text), Path.GetFileNameWithoutExtension(text) + "_compressedCopy" + num + ".idf2");
							int num2 = num;
							num = checked(num2 + 1);
						}
						// The raw data is removed from the copy, never from the source archive.
						// The copy's path is kept in _currentCopyArchive.
						File.Copy(text, text2);
						DeleteRawData(text2);
						_currentCopyArchive = text2;
					}
					catch (Exception ex)
					{
						// A copy failure is shown to the user and passed to HandleError. The
						// finally block still ends the progress display.
						MessageBoxEx.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
						HandleError("", ex, false, true);
					}
				}
			}
			finally
			{
				progress.End();
			}
		}

		private void MakeCompressedCopyofCurrentGroup()
		{
			MakeCompressedCopyofGroup(_targetAnalysisGroup);
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.MethodDevelopment.ToString());
			}
		}

		/// <summary>
		/// A new ProgressWindow is assigned to _pWin before the work is queued, so the worker
		/// reports to this instance. ShowDialog blocks until the window closes, and the using block
		/// then disposes it. A null group does nothing, and any exception is swallowed.
		/// </summary>
		private void MakeCompressedCopyofGroup(AnalysisGroup targetGroup)
		{
			try
			{
				if (targetGroup != null)
				{
					using (ProgressWindow pWin = _pWin = new ProgressWindow())
					{
						_pWin.Left = checked(Location.X + 100);
						_pWin.Top = checked(Location.Y + 100);
						_pWin.ButtonVisible(false);
						// The worker is queued before the dialog is shown, so it may start running
						// before the window is visible.
						ThreadPool.QueueUserWorkItem(MakeCompressedCopy, targetGroup.FileName);
						_pWin.StartPosition = FormStartPosition.Manual;
						_pWin.DesktopLocation = new Point(checked(DesktopLocation.X + 100), checked(DesktopLocation.Y + 100));
						_pWin.ShowDialog();
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Each of the group's thirteen chart style properties is passed through CheckForNullStyle
		/// and written back. A null group is ignored.
		/// </summary>
		private void MakeSureGroupChartStylesAreNotNull(AnalysisGroup group)
		{
			if (group == null)
			{
				return;
			}
			group.ChargevSizeStyle = CheckForNullStyle(group.ChargevSizeStyle);
			group.DurationHistogramStyle = CheckForNullStyle(group.DurationHistogramStyle);
			group.DurationVFwhmStyle = CheckForNullStyle(group.DurationVFwhmStyle);
			group.DurationVSizeStyle = CheckForNullStyle(group.DurationVSizeStyle);
			group.DurationvChargeStyle = CheckForNullStyle(group.DurationvChargeStyle);
			group.FwhmHistogramStyle = CheckForNullStyle(group.FwhmHistogramStyle);
			group.FwhmVSizeStyle = CheckForNullStyle(group.FwhmVSizeStyle);
			group.MeanDurationPlotStyle = CheckForNullStyle(group.MeanDurationPlotStyle);
			group.MeanSizePlotStyle = CheckForNullStyle(group.MeanSizePlotStyle);
			group.ParticleRateStyle = CheckForNullStyle(group.ParticleRateStyle);
			group.SizeHistogramStyle = CheckForNullStyle(group.SizeHistogramStyle);
			group.ChargeHistogramStyle = CheckForNullStyle(group.ChargeHistogramStyle);
			group.FullTracePlotStyle = CheckForNullStyle(group.FullTracePlotStyle);
		}

		/// <summary>
		/// With no current save record the input is reset to 0 and the edit is dropped. The flag
		/// records whether the group and the current event record were already marked modified
		/// before this edit. The audit event holds the old and new values and is written before the
		/// record changes.
		/// </summary>
		private void membraneChargeInput_ValueChanged(object sender, EventArgs e)
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				membraneChargeInput.Value = 0.0;
				return;
			}
			if (_ignoreSaveRecordChanges)
			{
				return;
			}
			bool flag = false;
			if (_targetAnalysisGroup != null && _targetAnalysisGroup.ContainsModifiedData && _targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.EventRecord.DeModified)
			{
				flag = true;
			}
			string eventTitle = $"Membrane Charge updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrMembraneCharge}\" to \"{membraneChargeInput.Value}\", changes not saved yet";
			Audit.WriteEvent(Login.UserID, DateTime.Now, eventTitle, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
			((SaveRecord)saveRecordBindingSource.Current).SrMembraneCharge = membraneChargeInput.Value;
			// For a raw target or an empty group, the value is stored without marking anything
			// modified and without a usage report.
			if (_rawTarget || _targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1 || _targetAnalysisGroup.CurrentRecord == null)
			{
				return;
			}
			// Marking the group modified, redrawing the tree and moving focus to
			// calibrationPressureInput happen only on the first unsaved edit.
			if (!flag)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
				RenderTree(true);
				calibrationPressureInput.Focus();
			}
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ArchiveEdit.ToString());
			}
		}

		/// <summary>
		/// Tab validates the nanopore text, as leaving the box does. A validation error goes to
		/// HandleError instead of escaping the key handler.
		/// </summary>
		private void NanoporeTextBoxKeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				if (e.KeyChar == '\t')
				{
					TestNanoporeTextBox();
				}
			}
			catch (Exception exception)
			{
				HandleError("", exception, false);
			}
		}

		private void nanoporeTextBoxLeave(object sender, EventArgs e)
		{
			TestNanoporeTextBox();
		}

		/// <summary>
		/// Opens the page setup for whichever chart CurrentEditChart returns, and reports errors
		/// through HandleError.
		/// </summary>
		[ReportUsage]
		private void PageSetupCurrentEditChart()
		{
			try
			{
				CurrentEditChart.PrintManager.ShowPageSetupDialog();
			}
			catch (Exception exception)
			{
				HandleError("", exception, false);
			}
		}

		private void panelDockContainer7_Click(object sender, EventArgs e)
		{
		}

		private void panelEx5_Click(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Mirrors membraneChargeInput_ValueChanged for the calibration particle charge, with the
		/// same audit event, first-edit marking and early returns.
		/// </summary>
		private void particleChargeInput_ValueChanged(object sender, EventArgs e)
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				particleChargeInput.Value = 0.0;
				return;
			}
			if (_ignoreSaveRecordChanges)
			{
				return;
			}
			bool flag = false;
			if (_targetAnalysisGroup != null && _targetAnalysisGroup.ContainsModifiedData && _targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.EventRecord.DeModified)
			{
				flag = true;
			}
			string eventTitle = $"Calibration particle charge updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrParticleCharge}\" to \"{particleChargeInput.Value}\", changes not saved yet";
			Audit.WriteEvent(Login.UserID, DateTime.Now, eventTitle, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
			((SaveRecord)saveRecordBindingSource.Current).SrParticleCharge = particleChargeInput.Value;
			if (_rawTarget || _targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1 || _targetAnalysisGroup.CurrentRecord == null)
			{
				return;
			}
			if (!flag)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
				RenderTree(true);
				calibrationPressureInput.Focus();
			}
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ArchiveEdit.ToString());
			}
		}

		/// <summary>
		/// Forces population mode on even if the click unchecked the box. The other two boxes are
		/// cleared, then the shared handler switches the histograms to Percentage.
		/// </summary>
		private void populationModeCheckBox_Click(object sender, EventArgs e)
		{
			try
			{
				populationModeCheckBox.Checked = true;
				frequencyModeCheckBox.Checked = (concentrationModeCheckBox.Checked = false);
				HistogramAxisModeCheckBox_CheckedChanged();
				if (Settings.Default.CollectImprovementData)
				{
					UsageCounter.ReportUsage(Features.ImprovementData.ToString());
				}
			}
			catch (Exception ex)
			{
				HandleError(ex.Message, ex, false, false);
			}
		}

		/// <summary>
		/// Prints the chart returned by CurrentEditChart. Any exception goes to HandleError.
		/// </summary>
		[ReportUsage]
		private void PrintCurrentEditChart()
		{
			try
			{
				CurrentEditChart.PrintManager.Print();
			}
			catch (Exception exception)
			{
				HandleError("", exception, false);
			}
		}
	}
}
