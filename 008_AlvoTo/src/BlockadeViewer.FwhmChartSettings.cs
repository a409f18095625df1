/*
 * These handlers let the user edit existing calibration and concentration fractions, and they
 * react to the FWHM histogram, export and axis-range controls on the viewer form. To edit a
 * fraction, a dialog opens filled with the fraction's current limits. If the user confirms, a new
 * filter is built, every fraction with the same ID is replaced by a freshly updated one, the
 * records and the group are marked modified, and the views are redrawn. Export settings are
 * written straight to Settings.Default and saved. FWHM bin-size and axis-range changes are stored
 * on _targetAnalysisGroup, and the first such change also marks the group modified and re-renders
 * the tree. While _ignoreGraphSettingsChanges is set, the handlers that check it skip all of this.
 * Usage is reported only when CollectImprovementData is enabled.
 */
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using AlvoTo.Properties;
using SyvoVik;
using SyvoVik.aData;
using SmartAssembly.ReportUsage;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace AlvoTo
{
	public partial class BlockadeViewer : Office2007Form
	{
		/// <summary>
		/// Replaces a calibration-spike fraction inside the single given record only, unlike the
		/// concentration edit, which walks the whole analysis group. The dialog is filled from the
		/// existing fraction's magnitude limits and its calibration size, concentration and
		/// dilution.
		/// </summary>
		private void EditExistingCalibrationFractionInDataSet(AnalysisGroup analysisGroup, BlockadeViewerRecord record, BlockadeFraction existingFraction)
		{
			// With nothing selected to edit, no dialog is shown.
			if (existingFraction == null)
			{
				return;
			}
			SizeFractionDialog dialog = new SizeFractionDialog(existingFraction.FractionFilter.BfMagnitude.LtGreaterThan, existingFraction.FractionFilter.BfMagnitude.LtLessThan, existingFraction.CalibrationMode, existingFraction.CalibrationConcentration, existingFraction.CalibrationDilution);
			// Cancelling the dialog leaves the record and the group flags untouched.
			if (dialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			// The rebuilt filter carries only a magnitude limit test. Any other criteria on the
			// old fraction's filter are not copied into the replacement.
			BlockadeFilter fractionFilter = new BlockadeFilter
			{
				BfMagnitude = new LimitTest
				{
					LtType = ComparisonType.CtLimits,
					LtGreaterThan = dialog.LowerLimit,
					LtLessThan = dialog.UpperLimit
				}
			};
			// The label rounds both limits to whole numbers. For example, limits 12.4 and 30.6
			// give "Calibration Fraction[12,31]".
			string label = $"Calibration Fraction[{dialog.LowerLimit:0},{dialog.UpperLimit:0}]";
			bool changesMade = false;
			// Walks every fraction and replaces each one whose ID matches, without stopping at the
			// first match. Replacing by index keeps the count unchanged, so the backward order
			// does not skip entries.
			for (int i = record.Fractions.Count - 1; i >= 0; i--)
			{
				if (record.Fractions[i].ID.Equals(existingFraction.ID))
				{
					// A new fraction object is stored in place of the old one. It keeps the
					// original ID so that later edits can still find it by ID.
					BlockadeFraction modifiedFraction = new BlockadeFraction(label)
					{
						FractionFilter = fractionFilter.Clone(),
						FractionType = BlockadeFractionType.CalibrationSpike,
						ID = existingFraction.ID,
						CalibrationMode = dialog.CalibrationSize,
						CalibrationConcentration = dialog.Concentration,
						CalibrationDilution = dialog.Dilution
					};
					// The fraction is recomputed against the record and its calibration state
					// before it is stored, so the list never holds a fraction that has not been
					// updated.
					modifiedFraction.Update(record, record.EventRecord.DeCalibrated);
					record.Fractions[i] = modifiedFraction;
					record.EventRecord.DeModified = true;
					changesMade = true;
				}
			}
			// If no fraction in the record had the ID, the group flag and the tree stay as they
			// were. Unlike the concentration edit, this path re-renders the tree without calling
			// UpdateGraphs.
			if (changesMade)
			{
				analysisGroup.ContainsModifiedData = true;
				RenderTree(recordChanged: false);
			}
		}

		/// <summary>
		/// Replaces a concentration-size fraction in every dataset of the group that holds a
		/// fraction with the same ID. The record argument only decides whether the sample is a
		/// calibration sample and which device type it has.
		/// </summary>
		private void EditExistingConcentrationFractionInDataSet(AnalysisGroup analysisGroup, BlockadeViewerRecord record, BlockadeFraction existingFraction)
		{
			if (existingFraction == null)
			{
				return;
			}
			// calSample picks the limit test used twice: once to fill the dialog and once to build
			// the new filter. Calibration samples use magnitude limits and all other samples use
			// size limits, so the two branches must stay in step.
			bool calSample = record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration;
			ConcentrationFractionDialog dialog;
			if (calSample)
			{
				dialog = new ConcentrationFractionDialog(calSample, qMicro: false, existingFraction.FractionFilter.BfMagnitude.LtGreaterThan, existingFraction.FractionFilter.BfMagnitude.LtLessThan);
			}
			else
			{
				// The device-type flag is only worked out for non-calibration samples. Calibration
				// samples always pass qMicro false.
				bool omodeSample = record.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro;
				dialog = new ConcentrationFractionDialog(calSample, omodeSample, existingFraction.FractionFilter.BfSize.LtGreaterThan, existingFraction.FractionFilter.BfSize.LtLessThan);
			}
			if (dialog.ShowDialog(this) != DialogResult.OK)
			{
				return;
			}
			// Exactly one of BfMagnitude or BfSize is set, following the same calSample choice
			// used when the dialog was filled.
			BlockadeFilter fractionFilter = new BlockadeFilter();
			if (calSample)
			{
				fractionFilter.BfMagnitude = new LimitTest
				{
					LtType = ComparisonType.CtLimits,
					LtGreaterThan = dialog.LowerLimit,
					LtLessThan = dialog.UpperLimit
				};
			}
			else
			{
				fractionFilter.BfSize = new LimitTest
				{
					LtType = ComparisonType.CtLimits,
					LtGreaterThan = dialog.LowerLimit,
					LtLessThan = dialog.UpperLimit
				};
			}
			// Example: limits 5.2 and 149.7 give the label "Concentration Fraction[5,150]".
			string label = $"Concentration Fraction[{dialog.LowerLimit:0},{dialog.UpperLimit:0}]";
			bool changesMade = false;
			// Datasets with a null or empty fraction list are filtered out so the index loop below
			// never reads a null list.
			IEnumerable<BlockadeViewerRecord> source = from dataset in analysisGroup.Data
				where dataset.Fractions != null && dataset.Fractions.Count >= 1
				select dataset;
			foreach (BlockadeViewerRecord datasetRecord in source)
			{
				// Backward scan over each dataset, replacing every fraction whose ID matches. Only
				// the fraction type, filter and ID are set here; no calibration values are carried
				// over.
				for (int i = datasetRecord.Fractions.Count - 1; i >= 0; i--)
				{
					if (datasetRecord.Fractions[i].ID.Equals(existingFraction.ID))
					{
						BlockadeFraction modifiedFraction = new BlockadeFraction(label)
						{
							FractionFilter = fractionFilter.Clone(),
							FractionType = BlockadeFractionType.ConcentrationSizeFraction,
							ID = existingFraction.ID
						};
						// Each replacement is recomputed against its own dataset's calibration
						// state, not against the record passed in.
						modifiedFraction.Update(datasetRecord, datasetRecord.EventRecord.DeCalibrated);
						datasetRecord.Fractions[i] = modifiedFraction;
						datasetRecord.EventRecord.DeModified = true;
						changesMade = true;
						// Once a dataset's fraction has changed, that dataset's concentration
						// values are reset through ClearConcentrationValues.
						ClearConcentrationValues(datasetRecord);
					}
				}
			}
			// Graphs are refreshed before the tree is re-rendered, and only when at least one
			// dataset actually changed.
			if (changesMade)
			{
				analysisGroup.ContainsModifiedData = true;
				UpdateGraphs();
				RenderTree(recordChanged: false);
			}
		}

		/// <summary>
		/// Sends the selected fraction to the matching add routine with editExisting set. Fraction
		/// types other than concentration-size and calibration-spike fall through with no edit, but
		/// usage is still reported. A null selection returns before reporting.
		/// </summary>
		private void editFractionButton_Click(object sender, EventArgs e)
		{
			if (_currentEditFraction == null)
			{
				return;
			}
			switch (_currentEditFraction.FractionType)
			{
			case BlockadeFractionType.ConcentrationSizeFraction:
				AddConcentrationFractionToCurrentDataSet(editExisting: true);
				break;
			case BlockadeFractionType.CalibrationSpike:
				AddCalibrationFractionToCurrentDataSet(editExisting: true);
				break;
			}
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.EditFraction.ToString());
			}
		}

		private void errorGrid_Click(object sender, EventArgs e)
		{
		}

		private void evFractionButton_Click(object sender, EventArgs e)
		{
			CreateFractionFromCurrentFilter();
		}

		/// <summary>
		/// Copies the current group through CopyGroup, then writes an audit entry with the
		/// logged-in user, the local time and the group ID, and reports usage if allowed.
		/// </summary>
		private void ExportButtonClick(object sender, EventArgs e)
		{
			CopyGroup(_targetAnalysisGroup);
			Audit.WriteEvent(Login.UserID, DateTime.Now, "Exported Analysis Group", "user", _targetAnalysisGroup.ID);
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.ExportGroup.ToString());
			}
		}

		private void exportDurationDataButton_Click(object sender, EventArgs e)
		{
			ExportCurrentBlockadeDurationData();
		}

		/// <summary>
		/// While the ignore flag is set, programmatic changes to this control are not written back
		/// to the settings.
		/// </summary>
		private void exportFormatComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			// Stores the text of the selected ComboItem and saves the settings at once, so the
			// chosen format survives a restart without any separate save step.
			Settings.Default.ImageExportFormat = ((ComboItem)exportFormatComboBox.SelectedItem).Text;
			Settings.Default.Save();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.SettingsChange.ToString());
			}
		}

		private void exportHeightInput_ValueChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			// Each change to the height is saved immediately. Resolution and width below follow
			// the same guard-write-save pattern.
			Settings.Default.ImageExportHeight = exportHeightInput.Value;
			Settings.Default.Save();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.SettingsChange.ToString());
			}
		}

		private void exportRawDataButton_Click(object sender, EventArgs e)
		{
			ExportCurrentRawData();
		}

		private void exportResolutionInput_ValueChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			// Same as the height handler, for the export resolution.
			Settings.Default.ImageExportResolution = exportResolutionInput.Value;
			Settings.Default.Save();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.SettingsChange.ToString());
			}
		}

		private void exportWidthInput_ValueChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			// Same as the height handler, for the export width.
			Settings.Default.ImageExportWidth = exportWidthInput.Value;
			Settings.Default.Save();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.SettingsChange.ToString());
			}
		}

		/// <summary>
		/// Acts like a radio button. Clicking always leaves frequency mode checked and clears
		/// population and concentration mode, so clicking it again cannot uncheck it. The shared
		/// axis-mode handler then applies the result.
		/// </summary>
		private void frequencyModeCheckBox_Click(object sender, EventArgs e)
		{
			frequencyModeCheckBox.Checked = true;
			populationModeCheckBox.Checked = (concentrationModeCheckBox.Checked = false);
			HistogramAxisModeCheckBox_CheckedChanged();
			if (Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.SettingsChange.ToString());
			}
		}

		/// <summary>
		/// Switches FWHM bin sizing between automatic and manual. The current histogram is fetched
		/// first so its BinSize can be shown once the recalculation finishes. MultiPlots decides
		/// whether all histograms or only the current one are reset and recomputed.
		/// </summary>
		private void fwhmAutoCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (_ignoreGraphSettingsChanges)
				{
					return;
				}
				FWHMHistogram fwhmHistogram = GetCurrentFwhmHistogram();
				// Manual bin-size entry and its two labels are enabled only while automatic sizing
				// is off.
				labelX27.Enabled = (labelX22.Enabled = (fwhmBinSizeDoubleInput.Enabled = !fwhmAutoCheckBox.Checked));
				if (MultiPlots())
				{
					SetFwhmAutoBinSizes(fwhmAutoCheckBox.Checked, fwhmHistogram.BinSize);
				}
				else
				{
					SetFwhmAutoBinSize(fwhmAutoCheckBox.Checked, fwhmHistogram.BinSize);
				}
				if (MultiPlots())
				{
					UpdateAllFwhmHistograms();
				}
				else
				{
					UpdateCurrentFwhmHistogram();
				}
				// Writes the histogram's bin size, as it stands after the update, back into the
				// input so the box shows the value that is in use.
				fwhmBinSizeDoubleInput.Value = fwhmHistogram.BinSize;
				fwhmBinSizeDoubleInput.Refresh();
				UpdateGraphs();
				UpdateStats();
				if (Settings.Default.CollectImprovementData)
				{
					UsageCounter.ReportUsage(Features.SettingsChange.ToString());
				}
			}
			catch (Exception exception)
			{
				// Any failure is passed to HandleError, so an exception does not escape the UI
				// event.
				HandleError("", exception, false);
			}
		}

		/// <summary>
		/// Applies a manually entered bin size. The current histogram is changed directly, then
		/// either every FWHM histogram or only the current one is given the same size and rebuilt,
		/// before the graphs and statistics refresh.
		/// </summary>
		private void fwhmBinSizeDoubleInput_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_ignoreGraphSettingsChanges)
				{
					return;
				}
				Histogram histogram = GetCurrentFwhmHistogram();
				histogram.BinSize = fwhmBinSizeDoubleInput.Value;
				// BinCount is set to -1 together with the new bin size on the current histogram.
				histogram.BinCount = -1;
				if (MultiPlots())
				{
					SetFwhmHistogramsBinSize(fwhmBinSizeDoubleInput.Value);
					UpdateAllFwhmHistograms();
				}
				else
				{
					SetFwhmHistogramBinSize(fwhmBinSizeDoubleInput.Value);
					UpdateCurrentFwhmHistogram();
				}
				UpdateGraphs();
				UpdateStats();
				if (Settings.Default.CollectImprovementData)
				{
					UsageCounter.ReportUsage(Features.SettingsChange.ToString());
				}
			}
			catch (Exception exception)
			{
				HandleError("", exception, false);
			}
		}

		/// <summary>
		/// Changes the mean-duration FWHM plot flag only when settings changes are not being
		/// ignored and UpdateDynamics is true. Otherwise the checkbox state is not applied.
		/// </summary>
		private void fwhmDurationDynamicsCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && UpdateDynamics)
			{
				MeanDurationFwhmPlot = fwhmDurationDynamicsCheckBox.Checked;
				UpdateGraphs();
				if (Settings.Default.CollectImprovementData)
				{
					UsageCounter.ReportUsage(Features.SettingsChange.ToString());
				}
			}
		}

		/// <summary>
		/// Acts only when the stored AutoRange differs from the checkbox, so setting the same state
		/// again changes nothing. Turning auto on disables the min and max inputs and redraws.
		/// Turning it off enables the inputs and copies their current values into the custom range,
		/// with no redraw in that branch.
		/// </summary>
		private void fwhmHistogramAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && _targetAnalysisGroup.FwhmHistogramStyle.XAxis.AutoRange != fwhmHistogramAutoRangeCheckBox.Checked)
			{
				_targetAnalysisGroup.FwhmHistogramStyle.XAxis.AutoRange = fwhmHistogramAutoRangeCheckBox.Checked;
				if (fwhmHistogramAutoRangeCheckBox.Checked)
				{
					fwhmHistogramXaxisMaxInput.Enabled = (fwhmHistogramXaxisMinInput.Enabled = false);
					UpdateGraphs();
				}
				else
				{
					fwhmHistogramXaxisMaxInput.Enabled = (fwhmHistogramXaxisMinInput.Enabled = true);
					_targetAnalysisGroup.FwhmHistogramStyle.XAxis.CustomMax = fwhmHistogramXaxisMaxInput.Value;
					_targetAnalysisGroup.FwhmHistogramStyle.XAxis.CustomMin = fwhmHistogramXaxisMinInput.Value;
				}
				// Only the first change that marks the group modified re-renders the tree and
				// reports usage. Later changes to an already modified group skip both.
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Stores a new custom maximum only while AutoRange is off and the value really differs.
		/// This gate relies on AutoRange and value equality rather than on the ignore flag. The
		/// value is stored without redrawing; see GraphicsKeyDown.
		/// </summary>
		private void fwhmHistogramXaxisMaxInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.FwhmHistogramStyle.XAxis.AutoRange && _targetAnalysisGroup.FwhmHistogramStyle.XAxis.CustomMax != fwhmHistogramXaxisMaxInput.Value)
			{
				_targetAnalysisGroup.FwhmHistogramStyle.XAxis.CustomMax = fwhmHistogramXaxisMaxInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same gate and first-modification rule as the maximum input, applied to the FWHM
		/// histogram's minimum.
		/// </summary>
		private void fwhmHistogramXaxisMinInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.FwhmHistogramStyle.XAxis.AutoRange && _targetAnalysisGroup.FwhmHistogramStyle.XAxis.CustomMin != fwhmHistogramXaxisMinInput.Value)
			{
				_targetAnalysisGroup.FwhmHistogramStyle.XAxis.CustomMin = fwhmHistogramXaxisMinInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same pattern for the duration-versus-FWHM plot's X-axis maximum, stored in
		/// DurationVFwhmStyle.
		/// </summary>
		private void fwhmVDurationXaxisMaxInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.DurationVFwhmStyle.XAxis.AutoRange && _targetAnalysisGroup.DurationVFwhmStyle.XAxis.CustomMax != fwhmVDurationXaxisMaxInput.Value)
			{
				_targetAnalysisGroup.DurationVFwhmStyle.XAxis.CustomMax = fwhmVDurationXaxisMaxInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same pattern for the duration-versus-FWHM X-axis minimum.
		/// </summary>
		private void fwhmVDurationXaxisMinInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.DurationVFwhmStyle.XAxis.AutoRange && _targetAnalysisGroup.DurationVFwhmStyle.XAxis.CustomMin != fwhmVDurationXaxisMinInput.Value)
			{
				_targetAnalysisGroup.DurationVFwhmStyle.XAxis.CustomMin = fwhmVDurationXaxisMinInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same pattern for the duration-versus-FWHM Y-axis maximum.
		/// </summary>
		private void fwhmVDurationYaxisMaxInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.DurationVFwhmStyle.YAxis.AutoRange && _targetAnalysisGroup.DurationVFwhmStyle.YAxis.CustomMax != fwhmVDurationYaxisMaxInput.Value)
			{
				_targetAnalysisGroup.DurationVFwhmStyle.YAxis.CustomMax = fwhmVDurationYaxisMaxInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same pattern for the duration-versus-FWHM Y-axis minimum.
		/// </summary>
		private void fwhmVDurationYaxisMinInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.DurationVFwhmStyle.YAxis.AutoRange && _targetAnalysisGroup.DurationVFwhmStyle.YAxis.CustomMin != fwhmVDurationYaxisMinInput.Value)
			{
				_targetAnalysisGroup.DurationVFwhmStyle.YAxis.CustomMin = fwhmVDurationYaxisMinInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Works like the FWHM histogram auto-range toggle, applied to the duration-versus-FWHM X
		/// axis and its two inputs.
		/// </summary>
		private void fwhmvsDurationxAxisAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && _targetAnalysisGroup.DurationVFwhmStyle.XAxis.AutoRange != fwhmvsDurationxAxisAutoRangeCheckBox.Checked)
			{
				_targetAnalysisGroup.DurationVFwhmStyle.XAxis.AutoRange = fwhmvsDurationxAxisAutoRangeCheckBox.Checked;
				if (fwhmvsDurationxAxisAutoRangeCheckBox.Checked)
				{
					fwhmVDurationXaxisMaxInput.Enabled = (fwhmVDurationXaxisMinInput.Enabled = false);
					UpdateGraphs();
				}
				else
				{
					fwhmVDurationXaxisMaxInput.Enabled = (fwhmVDurationXaxisMinInput.Enabled = true);
					_targetAnalysisGroup.DurationVFwhmStyle.XAxis.CustomMax = fwhmVDurationXaxisMaxInput.Value;
					_targetAnalysisGroup.DurationVFwhmStyle.XAxis.CustomMin = fwhmVDurationXaxisMinInput.Value;
				}
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Works like the FWHM histogram auto-range toggle, for the duration-versus-FWHM Y axis.
		/// </summary>
		private void fwhmvsDurationyAxisAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && _targetAnalysisGroup.DurationVFwhmStyle.YAxis.AutoRange != fwhmvsDurationyAxisAutoRangeCheckBox.Checked)
			{
				_targetAnalysisGroup.DurationVFwhmStyle.YAxis.AutoRange = fwhmvsDurationyAxisAutoRangeCheckBox.Checked;
				if (fwhmvsDurationyAxisAutoRangeCheckBox.Checked)
				{
					fwhmVDurationYaxisMaxInput.Enabled = (fwhmVDurationYaxisMinInput.Enabled = false);
					UpdateGraphs();
				}
				else
				{
					fwhmVDurationYaxisMaxInput.Enabled = (fwhmVDurationYaxisMinInput.Enabled = true);
					_targetAnalysisGroup.DurationVFwhmStyle.YAxis.CustomMax = fwhmVDurationYaxisMaxInput.Value;
					_targetAnalysisGroup.DurationVFwhmStyle.YAxis.CustomMin = fwhmVDurationYaxisMinInput.Value;
				}
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same stored-value pattern for the FWHM-versus-size X-axis maximum, in FwhmVSizeStyle.
		/// </summary>
		private void fwhmVSizeXaxisMaxInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.FwhmVSizeStyle.XAxis.AutoRange && _targetAnalysisGroup.FwhmVSizeStyle.XAxis.CustomMax != fwhmVSizeXaxisMaxInput.Value)
			{
				_targetAnalysisGroup.FwhmVSizeStyle.XAxis.CustomMax = fwhmVSizeXaxisMaxInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same pattern for the FWHM-versus-size X-axis minimum.
		/// </summary>
		private void fwhmVSizeXaxisMinInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.FwhmVSizeStyle.XAxis.AutoRange && _targetAnalysisGroup.FwhmVSizeStyle.XAxis.CustomMin != fwhmVSizeXaxisMinInput.Value)
			{
				_targetAnalysisGroup.FwhmVSizeStyle.XAxis.CustomMin = fwhmVSizeXaxisMinInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same pattern for the FWHM-versus-size Y-axis maximum.
		/// </summary>
		private void fwhmVSizeYaxisMaxInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.FwhmVSizeStyle.YAxis.AutoRange && _targetAnalysisGroup.FwhmVSizeStyle.YAxis.CustomMax != fwhmVSizeYaxisMaxInput.Value)
			{
				_targetAnalysisGroup.FwhmVSizeStyle.YAxis.CustomMax = fwhmVSizeYaxisMaxInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same pattern for the FWHM-versus-size Y-axis minimum.
		/// </summary>
		private void fwhmVSizeYaxisMinInput_ValueChanged(object sender, EventArgs e)
		{
			if (!_targetAnalysisGroup.FwhmVSizeStyle.YAxis.AutoRange && _targetAnalysisGroup.FwhmVSizeStyle.YAxis.CustomMin != fwhmVSizeYaxisMinInput.Value)
			{
				_targetAnalysisGroup.FwhmVSizeStyle.YAxis.CustomMin = fwhmVSizeYaxisMinInput.Value;
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Works like the FWHM histogram auto-range toggle, for the FWHM-versus-size X axis.
		/// </summary>
		private void fwhmvsSizexAxisAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && _targetAnalysisGroup.FwhmVSizeStyle.XAxis.AutoRange != fwhmvsSizexAxisAutoRangeCheckBox.Checked)
			{
				_targetAnalysisGroup.FwhmVSizeStyle.XAxis.AutoRange = fwhmvsSizexAxisAutoRangeCheckBox.Checked;
				if (fwhmvsSizexAxisAutoRangeCheckBox.Checked)
				{
					fwhmVSizeXaxisMaxInput.Enabled = (fwhmVSizeXaxisMinInput.Enabled = false);
					UpdateGraphs();
				}
				else
				{
					fwhmVSizeXaxisMaxInput.Enabled = (fwhmVSizeXaxisMinInput.Enabled = true);
					_targetAnalysisGroup.FwhmVSizeStyle.XAxis.CustomMax = fwhmVSizeXaxisMaxInput.Value;
					_targetAnalysisGroup.FwhmVSizeStyle.XAxis.CustomMin = fwhmVSizeXaxisMinInput.Value;
				}
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Works like the FWHM histogram auto-range toggle, for the FWHM-versus-size Y axis.
		/// </summary>
		private void fwhmvsSizeyAxisAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges && _targetAnalysisGroup.FwhmVSizeStyle.YAxis.AutoRange != fwhmvsSizeyAxisAutoRangeCheckBox.Checked)
			{
				_targetAnalysisGroup.FwhmVSizeStyle.YAxis.AutoRange = fwhmvsSizeyAxisAutoRangeCheckBox.Checked;
				if (fwhmvsSizeyAxisAutoRangeCheckBox.Checked)
				{
					fwhmVSizeYaxisMaxInput.Enabled = (fwhmVSizeYaxisMinInput.Enabled = false);
					UpdateGraphs();
				}
				else
				{
					fwhmVSizeYaxisMaxInput.Enabled = (fwhmVSizeYaxisMinInput.Enabled = true);
					_targetAnalysisGroup.FwhmVSizeStyle.YAxis.CustomMax = fwhmVSizeYaxisMaxInput.Value;
					_targetAnalysisGroup.FwhmVSizeStyle.YAxis.CustomMin = fwhmVSizeYaxisMinInput.Value;
				}
				if (!_targetAnalysisGroup.ContainsModifiedData)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					RenderTree(recordChanged: false);
					if (Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SettingsChange.ToString());
					}
				}
			}
		}

		/// <summary>
		/// The axis ValueChanged handlers above store custom limits without redrawing. This handler
		/// redraws the graphs when Return or Tab is pressed, so typed limits appear once the user
		/// confirms or moves on.
		/// </summary>
		private void GraphicsKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
			{
				UpdateGraphs();
			}
		}

		private void groupMenuButton_Click(object sender, EventArgs e)
		{
		}
	}
}
