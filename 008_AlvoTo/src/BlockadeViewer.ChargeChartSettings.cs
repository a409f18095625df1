/*
 * Event handlers for the BlockadeViewer form's sample details and chart settings. They cover
 * sample pressure and size, the charge histogram and charge-versus-size axes, per-dataset point
 * and marker styles, min-to-zero options for the duration, size and FWHM histograms, and axis
 * title positions, plus fraction creation and raw data deletion. Most handlers follow one path:
 * return early on a guard flag, write the control's value into `_targetAnalysisGroup` or its
 * current record, set the group's `ContainsModifiedData` dirty flag, then redraw with
 * `RenderTree`, `UpdateGraphs` or `UpdateStats`. A usage count is reported only when the
 * `CollectImprovementData` setting is on. The guard flags `_ignoreSaveRecordChanges`,
 * `_ignoreGraphSettingsChanges` and `_ignoreChartPointShapeUpdates` are shared state that lets
 * these handlers drop changes while they are raised.
 */
#define DTHBigElectrode 

using System;
using System.Management;
using System.DirectoryServices.AccountManagement;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Security.Cryptography;

//DOTNETBAR USING STATEMENT
using DevComponents.DotNetBar;
//USER COMPONENTS
using DevComponents.DotNetBar.SuperGrid.Style;
using System.Collections.Generic;
using System.Data.OleDb;
using Nevron.Chart.WinForm;
using System.Runtime.InteropServices;

using FastReport;
using Nevron.Dom;
using Nevron.Chart;
using Archive;
using SyvoVik;
using SyvoVik.aData;
using Ionic.Zip;
using Nevron.GraphicsCore;
using Microsoft.VisualBasic;

namespace AlvoTo
{
	public partial class BlockadeViewer : Office2007Form
	{

		/// <summary>
		/// Enter or Tab moves focus on to textBoxX8, so keyboard entry carries on to the next
		/// field.
		/// </summary>
		private void calibrationPressureInput_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
				textBoxX8.Focus();
		}

		/// <summary>
		/// Sample pressure edit: it records an audit entry, stores the new value on the current
		/// save record, and copies it onto every blockade of the current dataset when a processed
		/// dataset is loaded.
		/// </summary>
		private void CalibrationPressureInputValueChanged(object sender, EventArgs e)
		{
			// With no binding source or no current save record, the else branch resets the input
			// to 0 instead of editing anything.
			if (saveRecordBindingSource != null && saveRecordBindingSource.Current != null)
			{
				// While `_ignoreSaveRecordChanges` is set, the change is dropped entirely: no
				// audit entry, no record update and no redraw.
				if (_ignoreSaveRecordChanges)
				{
					return;
				}
				// `IsModified` captures whether the group and the current record were already
				// flagged as modified before this edit; it decides below whether this is the first
				// change and the tree must be redrawn.
				bool IsModified = false;
				if (_targetAnalysisGroup != null && _targetAnalysisGroup.ContainsModifiedData &&
					_targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.EventRecord.DeModified)
				{
					IsModified = true;
				}
				// The message is built before the assignment below, so it holds the old and new
				// values, e.g. "from "0" to "2.5"".
				string DescriptiveLine = $"Sample Pressure updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrPressure}\" to \"{calibrationPressureInput.Value}\", changes not saved yet";
				// The audit entry is tagged "data", keyed by the record's `SrGuid`, and written
				// even when the method returns early below.
				Audit.WriteEvent(Login.UserID, DateTime.Now, DescriptiveLine, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);

				((SaveRecord)saveRecordBindingSource.Current).SrPressure = calibrationPressureInput.Value;
				((SaveRecord)saveRecordBindingSource.Current).PressureIsPa = true;

				// The save record keeps the new pressure even when this check returns; only the
				// per-blockade values are skipped for a raw target or an empty group.
				if (_rawTarget || _targetAnalysisGroup == null ||
					_targetAnalysisGroup.Data.Count < 1 || _targetAnalysisGroup.CurrentRecord == null)
					return;
				// Every blockade in `DeData` gets the same applied pressure, so values set per
				// blockade earlier are overwritten.
				foreach (Blockade Blockade in _targetAnalysisGroup.CurrentRecord.EventRecord.DeData)
				{
					Blockade.BlockadeAppliedPressure = calibrationPressureInput.Value;
				}
				// Flags are set, the tree redrawn and focus put back on the input only on the
				// first modification; later edits leave the tree as it is.
				if (!IsModified)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
					calibrationPressureInput.Focus();
				}
				// Usage is counted only when the user has opted in through the
				// `CollectImprovementData` setting.
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerSampleDetailsChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
			else
				calibrationPressureInput.Value = 0;
		}

		/// <summary>
		/// Enter or Tab moves focus on to textBoxX9.
		/// </summary>
		private void calibrationSampleSizeInput_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab)
				textBoxX9.Focus();
		}

		/// <summary>
		/// Sample size edit, on the same path as the pressure handler, but only `SrSize` on the
		/// save record is changed; no blockade values or unit flag are touched.
		/// </summary>
		private void CalibrationSampleSizeInputValueChanged(object sender, EventArgs e)
		{
			if (saveRecordBindingSource != null && saveRecordBindingSource.Current != null)
			{
				if (_ignoreSaveRecordChanges)
				{
					return;
				}
				bool IsModified = false;

				if (_targetAnalysisGroup != null && _targetAnalysisGroup.ContainsModifiedData &&
					_targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.EventRecord.DeModified)
				{
					IsModified = true;
				}
				string DescriptiveLine = $"Sample Size updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrSize}\" to \"{calibrationSampleSizeInput.Value}\", changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, DescriptiveLine, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);

				((SaveRecord)saveRecordBindingSource.Current).SrSize = calibrationSampleSizeInput.Value;

				// The save record keeps the new size even when this check returns early.
				if (_rawTarget || _targetAnalysisGroup == null ||
					_targetAnalysisGroup.Data.Count < 1 || _targetAnalysisGroup.CurrentRecord == null)
					return;

				// Here the modified flags are set on every edit; only the tree redraw and the
				// focus reset depend on whether the data was already modified.
				_targetAnalysisGroup.ContainsModifiedData = true;
				_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
				if (!IsModified)
				{
					RenderTree(true);
					calibrationSampleSizeInput.Focus();
				}
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerSampleDetailsChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
			else
				calibrationSampleSizeInput.Value = 0;
		}

		/// <summary>
		/// The choice is written to the application settings and saved at once, so it is kept
		/// across sessions, then the trace plots are redrawn.
		/// </summary>
		private void centerZoomOnBlockadeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			Properties.Settings.Default.CenterTraceZoomOnCurrentBlockade = centerZoomOnBlockadeCheckBox.Checked;
			Properties.Settings.Default.Save();
			UpdateTracePlots();
		}

		private void chargeHistogramAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Returning when the style already matches the checkbox means syncing the checkbox to
			// a loaded style does not mark the group modified.
			if (_ignoreGraphSettingsChanges || _targetAnalysisGroup.ChargeHistogramStyle.XAxis.AutoRange == chargeHistogramAutoRangeCheckBox.Checked)
			{
				return;
			}

			_targetAnalysisGroup.ChargeHistogramStyle.XAxis.AutoRange = chargeHistogramAutoRangeCheckBox.Checked;

			// With auto range on, the manual min and max inputs are disabled and the graphs
			// redrawn. With it off, the inputs are enabled and their current values copied into
			// `CustomMax` and `CustomMin`; that branch does not call `UpdateGraphs`.
			if (chargeHistogramAutoRangeCheckBox.Checked)
			{
				chargeHistogramXaxisMaxInput.Enabled = chargeHistogramXaxisMinInput.Enabled = false;
				UpdateGraphs();
			}
			else
			{
				chargeHistogramXaxisMaxInput.Enabled = chargeHistogramXaxisMinInput.Enabled = true;
				_targetAnalysisGroup.ChargeHistogramStyle.XAxis.CustomMax = chargeHistogramXaxisMaxInput.Value;
				_targetAnalysisGroup.ChargeHistogramStyle.XAxis.CustomMin = chargeHistogramXaxisMinInput.Value;
			}

			// `ContainsModifiedData` works as a dirty flag: the tree is redrawn and usage counted
			// only when the group goes from unmodified to modified, not on every edit.
			if (!_targetAnalysisGroup.ContainsModifiedData)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
		}

		/// <summary>
		/// Bin size edit. It sets the size on the current charge histogram and then applies it
		/// through the zeta helpers, either to every histogram when `MultiPlots` is true or to the
		/// current one only. After that the graphs and statistics are refreshed.
		/// </summary>
		private void chargeHistogramBinsize_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				if (_ignoreGraphSettingsChanges)
				{
					return;
				}
				Histogram CurrentChargeHistogram = (Histogram)GetCurrentChargeHistogram();
				CurrentChargeHistogram.BinSize = chargeHistogramBinsize.Value;
				// `BinCount` is set to -1 together with the explicit `BinSize`.
				CurrentChargeHistogram.BinCount = -1;
				if (MultiPlots())
				{
					SetZetaHistogramsBinSize(chargeHistogramBinsize.Value);
					UpdateAllChargeHistograms();
				}
				else
				{
					SetZetaHistogramBinSize(chargeHistogramBinsize.Value);
					UpdateCurrentChargeHistogram();
				}
				UpdateGraphs();
				UpdateStats();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
			catch (Exception ex)
			{
				// Any exception from the update chain is passed to `HandleError` with an empty
				// message and false, instead of escaping the event.
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Manual max edits are ignored while auto range is on or when the value is unchanged. The
		/// typed value stays in the input and is copied into `CustomMax` when auto range is
		/// switched off. This handler does not redraw the graphs.
		/// </summary>
		private void chargeHistogramXaxisMaxInput_ValueChanged(object sender, EventArgs e)
		{
			if (_targetAnalysisGroup.ChargeHistogramStyle.XAxis.AutoRange ||
				_targetAnalysisGroup.ChargeHistogramStyle.XAxis.CustomMax == chargeHistogramXaxisMaxInput.Value)
			{
				return;
			}

			_targetAnalysisGroup.ChargeHistogramStyle.XAxis.CustomMax = chargeHistogramXaxisMaxInput.Value;

			if (!_targetAnalysisGroup.ContainsModifiedData)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
		}

		/// <summary>
		/// Same rule for the charge histogram's manual X minimum: ignored under auto range or when
		/// unchanged; otherwise it is stored and the dirty flag is set.
		/// </summary>
		private void chargeHistogramXaxisMinInput_ValueChanged(object sender, EventArgs e)
		{
			if (_targetAnalysisGroup.ChargeHistogramStyle.XAxis.AutoRange ||
				_targetAnalysisGroup.ChargeHistogramStyle.XAxis.CustomMin == chargeHistogramXaxisMinInput.Value)
			{
				return;
			}

			_targetAnalysisGroup.ChargeHistogramStyle.XAxis.CustomMin = chargeHistogramXaxisMinInput.Value;

			if (!_targetAnalysisGroup.ContainsModifiedData)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
		}

		/// <summary>
		/// Charge-versus-size X maximum, handled like the charge histogram inputs but on
		/// `ChargevSizeStyle`.
		/// </summary>
		private void chargeVSizeXaxisMaxInput_ValueChanged(object sender, EventArgs e)
		{
			if (_targetAnalysisGroup.ChargevSizeStyle.XAxis.AutoRange ||
				_targetAnalysisGroup.ChargevSizeStyle.XAxis.CustomMax == chargeVSizeXaxisMaxInput.Value)
			{
				return;
			}

			_targetAnalysisGroup.ChargevSizeStyle.XAxis.CustomMax = chargeVSizeXaxisMaxInput.Value;

			if (!_targetAnalysisGroup.ContainsModifiedData)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
		}

		/// <summary>
		/// Charge-versus-size X minimum, stored only when auto range is off and the value differs.
		/// </summary>
		private void chargeVSizeXaxisMinInput_ValueChanged(object sender, EventArgs e)
		{
			if (_targetAnalysisGroup.ChargevSizeStyle.XAxis.AutoRange ||
				_targetAnalysisGroup.ChargevSizeStyle.XAxis.CustomMin == chargeVSizeXaxisMinInput.Value)
			{
				return;
			}

			_targetAnalysisGroup.ChargevSizeStyle.XAxis.CustomMin = chargeVSizeXaxisMinInput.Value;

			if (!_targetAnalysisGroup.ContainsModifiedData)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
		}

		/// <summary>
		/// Charge-versus-size Y maximum, using the Y axis's own `AutoRange` flag.
		/// </summary>
		private void chargeVSizeYaxisMaxInput_ValueChanged(object sender, EventArgs e)
		{
			if (_targetAnalysisGroup.ChargevSizeStyle.YAxis.AutoRange ||
				_targetAnalysisGroup.ChargevSizeStyle.YAxis.CustomMax == chargeVSizeYaxisMaxInput.Value)
			{
				return;
			}

			_targetAnalysisGroup.ChargevSizeStyle.YAxis.CustomMax = chargeVSizeYaxisMaxInput.Value;

			if (!_targetAnalysisGroup.ContainsModifiedData)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
		}

		/// <summary>
		/// Charge-versus-size Y minimum, using the Y axis's own `AutoRange` flag.
		/// </summary>
		private void chargeVSizeYaxisMinInput_ValueObjectChanged(object sender, EventArgs e)
		{
			if (_targetAnalysisGroup.ChargevSizeStyle.YAxis.AutoRange ||
				_targetAnalysisGroup.ChargevSizeStyle.YAxis.CustomMin == chargeVSizeYaxisMinInput.Value)
			{
				return;
			}

			_targetAnalysisGroup.ChargevSizeStyle.YAxis.CustomMin = chargeVSizeYaxisMinInput.Value;

			if (!_targetAnalysisGroup.ContainsModifiedData)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
		}

		private void chargevsSizexAxisAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Each axis has its own auto range flag, so X and Y of the charge-versus-size chart
			// can be auto and manual independently.
			if (_ignoreGraphSettingsChanges || _targetAnalysisGroup.ChargevSizeStyle.XAxis.AutoRange == chargevsSizexAxisAutoRangeCheckBox.Checked)
			{
				return;
			}

			_targetAnalysisGroup.ChargevSizeStyle.XAxis.AutoRange = chargevsSizexAxisAutoRangeCheckBox.Checked;

			if (chargevsSizexAxisAutoRangeCheckBox.Checked)
			{
				chargeVSizeXaxisMaxInput.Enabled = chargeVSizeXaxisMinInput.Enabled = false;
				UpdateGraphs();
			}
			else
			{
				chargeVSizeXaxisMaxInput.Enabled = chargeVSizeXaxisMinInput.Enabled = true;
				_targetAnalysisGroup.ChargevSizeStyle.XAxis.CustomMax = chargeVSizeXaxisMaxInput.Value;
				_targetAnalysisGroup.ChargevSizeStyle.XAxis.CustomMin = chargeVSizeXaxisMinInput.Value;
			}

			if (!_targetAnalysisGroup.ContainsModifiedData)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
		}

		/// <summary>
		/// Y axis counterpart of the X auto range toggle above: it disables or re-enables the Y
		/// inputs and copies their values into the style when switching to manual.
		/// </summary>
		private void chargevsSizeyAxisAutoRangeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges || _targetAnalysisGroup.ChargevSizeStyle.YAxis.AutoRange == chargevsSizeyAxisAutoRangeCheckBox.Checked)
			{
				return;
			}

			_targetAnalysisGroup.ChargevSizeStyle.YAxis.AutoRange = chargevsSizeyAxisAutoRangeCheckBox.Checked;

			if (chargevsSizeyAxisAutoRangeCheckBox.Checked)
			{
				chargeVSizeYaxisMaxInput.Enabled = chargeVSizeYaxisMinInput.Enabled = false;
				UpdateGraphs();
			}
			else
			{
				chargeVSizeYaxisMaxInput.Enabled = chargeVSizeYaxisMinInput.Enabled = true;
				_targetAnalysisGroup.ChargevSizeStyle.YAxis.CustomMax = chargeVSizeYaxisMaxInput.Value;
				_targetAnalysisGroup.ChargevSizeStyle.YAxis.CustomMin = chargeVSizeYaxisMinInput.Value;
			}

			if (!_targetAnalysisGroup.ContainsModifiedData)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
		}

		/// <summary>
		/// Point shape is stored per dataset on the current record's `DataStyle`, not on the group,
		/// and is taken from `chartPointShapeCombo2`'s index. These handlers use
		/// `_ignoreChartPointShapeUpdates` rather than the graph settings flag and do not set the
		/// group's dirty flag.
		/// </summary>
		private void chartMarkerShapeCombo_SelectedValueChanged(object sender, EventArgs e)
		{
			if (_ignoreChartPointShapeUpdates)
			{
				return;
			}
			_targetAnalysisGroup.CurrentRecord.DataStyle.PointShape = chartPointShapeCombo2.SelectedIndex;
			UpdateGraphs();
			if (Properties.Settings.Default.CollectImprovementData)
			{
#pragma warning disable CS0618 // Type or member is obsolete
				SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
			}
		}

		/// <summary>
		/// The marker shape index comes from `chartMarkerShapeCombo2` and goes into the current
		/// record's `MarkerShape`.
		/// </summary>
		private void chartMarkerShapeCombo_SelectedValueChanged_1(object sender, EventArgs e)
		{
			if (_ignoreChartPointShapeUpdates)
			{
				return;
			}
			_targetAnalysisGroup.CurrentRecord.DataStyle.MarkerShape = chartMarkerShapeCombo2.SelectedIndex;
			UpdateGraphs();
			if (Properties.Settings.Default.CollectImprovementData)
			{
#pragma warning disable CS0618 // Type or member is obsolete
				SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
			}
		}

		/// <summary>
		/// Marker size comes from `chartMarkerSizeSlider2` and is stored on the current record,
		/// then the graphs are redrawn.
		/// </summary>
		private void chartMarkerSizeSlider_ValueChanged(object sender, EventArgs e)
		{
			if (_ignoreChartPointShapeUpdates)
			{
				return;
			}
			_targetAnalysisGroup.CurrentRecord.DataStyle.MarkerSize = chartMarkerSizeSlider2.Value;
			UpdateGraphs();
			if (Properties.Settings.Default.CollectImprovementData)
			{
#pragma warning disable CS0618 // Type or member is obsolete
				SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
			}
		}

		/// <summary>
		/// Point size comes from `chartPointSizeSlider2` and is stored on the current record, then
		/// the graphs are redrawn.
		/// </summary>
		private void chartPointSizeSlider_ValueChanged(object sender, EventArgs e)
		{
			if (_ignoreChartPointShapeUpdates)
			{
				return;
			}
			_targetAnalysisGroup.CurrentRecord.DataStyle.PointSize = chartPointSizeSlider2.Value;
			UpdateGraphs();
			if (Properties.Settings.Default.CollectImprovementData)
			{
#pragma warning disable CS0618 // Type or member is obsolete
				SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
			}
		}

		private void checkBoxX1_CheckedChanged(object sender, EventArgs e)
		{
			// Checked selects `superTabItem1`, unchecked selects `superTabItem2`.
			superTabControl1.SelectedTab = checkBoxX1.Checked ? superTabItem1 : superTabItem2;
			// The investigation text box is scrolled into view before the vertical scroll is set
			// back to 0, which leaves the panel at its top.
			superTabControlPanel4.ScrollControlIntoView(sampleDetailsInvestigationTextBox);
			superTabControlPanel4.VerticalScroll.Value = 0; //ensures the scroll bar goes back to the top initially
		}

		/// <summary>
		/// Clicks on this checkbox and on checkBoxX2 both route to `SetSampleDetailsView`.
		/// </summary>
		private void checkBoxX1_Click(object sender, EventArgs e) => SetSampleDetailsView();

		/// <summary>
		/// Auto bin size toggle. The bin size input and its label are enabled only when auto is
		/// off. The flag and the current histogram's `BinSize` go to the zeta helpers, for all
		/// plots or only the current one depending on `MultiPlots`.
		/// </summary>
		private void checkBoxX18_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				if (_ignoreGraphSettingsChanges)
				{
					return;
				}
				ChargeHistogram CurrentChargehistogram = GetCurrentChargeHistogram();

				labelX24.Enabled = chargeHistogramBinsize.Enabled = !checkBoxX18.Checked;

				if (MultiPlots())
				{
					SetZetaAutoBinSizes(checkBoxX18.Checked, CurrentChargehistogram.BinSize);
				}
				else
				{
					SetZetaAutoBinSize(checkBoxX18.Checked, CurrentChargehistogram.BinSize);
				}

				if (MultiPlots())
				{
					UpdateAllChargeHistograms();
				}
				else
				{
					UpdateCurrentChargeHistogram();
				}

				// `BinSize` is read back after the histograms are updated, so the input shows the
				// size the histogram now holds.
				chargeHistogramBinsize.Value = CurrentChargehistogram.BinSize;

				chargeHistogramBinsize.Refresh();

				UpdateGraphs();
				UpdateStats();
				if (Properties.Settings.Default.CollectImprovementData)
				{
#pragma warning disable CS0618 // Type or member is obsolete
					SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
				}
			}
			catch (Exception ex)
			{
				// Errors are passed to `HandleError` with an empty message and false.
				HandleError("", ex, false);
			}
		}

		private void checkBoxX2_Click(object sender, EventArgs e) => SetSampleDetailsView();

		private void checkBoxX4_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Duration histogram min-to-zero toggle. A signed group is not marked modified, but its
		/// graphs and tree are still redrawn. No usage count is reported here.
		/// </summary>
		private void checkBoxX5_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			if (_targetAnalysisGroup.DurationHistogramStyle.XAxis.SetMinToZero == setDurationHistXaxisToZero.Checked)
			{
				return;
			}

			_targetAnalysisGroup.DurationHistogramStyle.XAxis.SetMinToZero = setDurationHistXaxisToZero.Checked;

			if (!_targetAnalysisGroup.Signed)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
			}

			UpdateGraphs();
			RenderTree();
		}

		/// <summary>
		/// Size histogram min-to-zero toggle, with the same rule that a signed group keeps its
		/// dirty flag unchanged.
		/// </summary>
		private void checkBoxX6_CheckedChanged_1(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			if (_targetAnalysisGroup.SizeHistogramStyle.XAxis.SetMinToZero == setSizeHistXaxisTozero.Checked)
			{
				return;
			}

			_targetAnalysisGroup.SizeHistogramStyle.XAxis.SetMinToZero = setSizeHistXaxisTozero.Checked;

			if (!_targetAnalysisGroup.Signed)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
			}

			UpdateGraphs();
			RenderTree();
		}

		/// <summary>
		/// FWHM histogram min-to-zero toggle, following the same pattern.
		/// </summary>
		private void checkBoxX7_CheckedChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			if (_targetAnalysisGroup.FwhmHistogramStyle.XAxis.SetMinToZero == setFwhmHistXaxisToZero.Checked)
			{
				return;
			}
			_targetAnalysisGroup.FwhmHistogramStyle.XAxis.SetMinToZero = setFwhmHistXaxisToZero.Checked;

			if (!_targetAnalysisGroup.Signed)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
			}

			UpdateGraphs();
			RenderTree();
		}
		/// <summary>
		/// Fills in whatever is missing from a chart style: a new style for null, and default axes
		/// with NaN limits, auto range on, position 1, no background and the form's font. Axes that
		/// already exist are left untouched. Callers must use the return value, because a null
		/// argument is replaced by a new instance.
		/// </summary>
		private ChartStyle CheckForNullStyle(ChartStyle chartStyle)
		{
			if (chartStyle == null)
			{
				chartStyle = new ChartStyle();
			}
			if (chartStyle.XAxis == null)
			{
				chartStyle.XAxis = new CSAxis();
				chartStyle.XAxis.CustomMax = chartStyle.XAxis.CustomMin = chartStyle.XAxis.AutoMin = chartStyle.XAxis.AutoMax = double.NaN;
				chartStyle.XAxis.AutoRange = true;
				chartStyle.XAxis.Position = 1;
				chartStyle.XAxis.DisplayBackground = false;
				chartStyle.XAxis.FontStyle = this.Font.Style;
				chartStyle.XAxis.TextStyle = new NTextStyle(this.Font);
			}
			if (chartStyle.YAxis == null)
			{
				chartStyle.YAxis = new CSAxis();
				chartStyle.YAxis.CustomMax = chartStyle.YAxis.CustomMin = chartStyle.YAxis.AutoMin = chartStyle.YAxis.AutoMax = double.NaN;
				chartStyle.YAxis.AutoRange = true;
				chartStyle.YAxis.Position = 1;
				chartStyle.YAxis.DisplayBackground = false;
				chartStyle.YAxis.FontStyle = this.Font.Style;
				chartStyle.YAxis.TextStyle = new NTextStyle(this.Font);
			}
			return chartStyle;
		}

		/// <summary>
		/// The X axis title position is the combo's selected index, applied to the whole group.
		/// `RenderTree` is skipped while `_renderingTree` is set, so a change raised during tree
		/// rendering does not start a second render.
		/// </summary>
		private void comboBoxEx1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			int newVal = xAxisLabelPositionComboBox.SelectedIndex;

			UpdateGroupXAxisTitlePosition(_targetAnalysisGroup, newVal);

			if (!_targetAnalysisGroup.Signed)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
			}

			UpdateGraphs();

			if (!_renderingTree)
			{
				RenderTree();
			}
			if (Properties.Settings.Default.CollectImprovementData)
			{
#pragma warning disable CS0618 // Type or member is obsolete
				SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
			}
		}

		/// <summary>
		/// Y axis title position, with the same signed-group and `_renderingTree` rules as the X
		/// axis handler.
		/// </summary>
		private void comboBoxEx2_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			int newVal = yAxisLabelPositionComboBox.SelectedIndex;

			UpdateGroupYAxisTitlePosition(_targetAnalysisGroup, newVal);

			if (!_targetAnalysisGroup.Signed)
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
			}

			UpdateGraphs();

			if (!_renderingTree)
			{
				RenderTree();
			}
			if (Properties.Settings.Default.CollectImprovementData)
			{
#pragma warning disable CS0618 // Type or member is obsolete
				SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
			}
		}

		private void compressGroupButton_Click(object sender, EventArgs e)
		{
			// Raw data for the group's file is deleted only after the user confirms with OK;
			// Cancel leaves everything as is.
			if (MessageBoxEx.Show(this, string.Format("Are you sure you want to delete the raw data from this group"), "Delete Raw Data", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				DeleteRawData(_targetAnalysisGroup.FileName);
			}
		}

		private void concentrationModeCheckBox_Click(object sender, EventArgs e)
		{
			// The three mode checkboxes act as one choice: a click forces this one on and the
			// other two off before the shared mode handler runs.
			concentrationModeCheckBox.Checked = true;
			frequencyModeCheckBox.Checked = populationModeCheckBox.Checked = false;
			HistogramAxisModeCheckBox_CheckedChanged();
			if (Properties.Settings.Default.CollectImprovementData)
			{
#pragma warning disable CS0618 // Type or member is obsolete
				SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
			}
		}

		private void contextMenuBar1_ItemClick(object sender, EventArgs e)
		{
		}

		private void copyCompressGroupButton_Click(object sender, EventArgs e)
		{
			// Creates a compressed copy of the current group.
			MakeCompressedCopyofCurrentGroup();
		}
		/// <summary>
		/// The attribute marks this method for usage reporting. It exports the chart being edited
		/// as an image and passes any failure to `HandleError`.
		/// </summary>
		[SmartAssembly.ReportUsage.ReportUsage]
		private void CopyCurrentEditChart()
		{
			try
			{
				ExportImage(CurrentEditChart);
			}
			catch (Exception ex)
			{
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Turns the current record's first filter into a named sub-population fraction. The dialog
		/// runs first; if the record has no filters, the method returns silently after it closes.
		/// </summary>
		private void CreateFractionFromCurrentFilter()
		{
			EditFractionDialog editFractionDialog = new EditFractionDialog();
			if (editFractionDialog.ShowDialog(this) == DialogResult.OK)
			{
				if (_targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters == null
					|| _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters.Count < 1)
				{
					return;
				}
				// One Guid is shared by every fraction made in this call, so copies added to
				// several datasets carry the same ID.
				Guid guid = Guid.NewGuid();

				if (editFractionDialog.ApplyToAllPlottedDatasets)
				{
					// Calibrated values are used only when all plot files and the current record
					// are calibrated; one uncalibrated dataset turns calibration off for all of
					// them.
					bool CalibrationEnabled = AllPlotFilesCalibrated() && _targetAnalysisGroup.CurrentRecord.EventRecord.DeCalibrated;

					//add to all datasets
					foreach (BlockadeViewerRecord Dataset in _targetAnalysisGroup.Data.Where(dataset => dataset.EventRecord.DePlot))
					{
						if (Dataset.Fractions == null)
						{
							Dataset.Fractions = new List<BlockadeFraction>();
						}
						// Each dataset gets its own clone of the filter, so later edits to one
						// fraction's filter do not change the others.
						BlockadeFraction FractionFilter = new BlockadeFraction(editFractionDialog.Label)
						{
							FractionFilter = _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters[0].Clone(),
							FractionType = BlockadeFractionType.SubPopulation,
							ID = guid
						};
						// The fraction is updated against its dataset before it is added, and the
						// dataset is flagged as modified.
						FractionFilter.Update(Dataset, CalibrationEnabled);
						Dataset.Fractions.Add(FractionFilter);
						Dataset.EventRecord.DeModified = true;
					}

					//add to the current only if it isn't plotted
					if (!_targetAnalysisGroup.CurrentRecord.EventRecord.DePlot)
					{
						if (_targetAnalysisGroup.CurrentRecord.Fractions == null)
						{
							_targetAnalysisGroup.CurrentRecord.Fractions = new List<BlockadeFraction>();
						}
						BlockadeFraction FractionFilter = new BlockadeFraction(editFractionDialog.Label)
						{
							FractionFilter = _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters[0].Clone(),
							FractionType = BlockadeFractionType.SubPopulation,
							ID = guid
						};
						FractionFilter.Update(_targetAnalysisGroup.CurrentRecord, CalibrationEnabled);
						_targetAnalysisGroup.CurrentRecord.Fractions.Add(FractionFilter);
						_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					}
				}
				else
				{
					// Single-dataset path: calibration follows the current record alone, and the
					// record's `DeModified` flag is not set here.
					if (_targetAnalysisGroup.CurrentRecord.Fractions == null)
					{
						_targetAnalysisGroup.CurrentRecord.Fractions = new List<BlockadeFraction>();
					}
					BlockadeFraction FractionFilter = new BlockadeFraction(editFractionDialog.Label)
					{
						FractionFilter = _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters[0].Clone(),
						FractionType = BlockadeFractionType.SubPopulation,
						ID = guid
					};
					FractionFilter.Update(_targetAnalysisGroup.CurrentRecord,
						_targetAnalysisGroup.CurrentRecord.EventRecord.DeCalibrated);
					_targetAnalysisGroup.CurrentRecord.Fractions.Add(FractionFilter);
				}

				// Both paths mark the group modified and redraw the tree so the new fractions
				// appear.
				_targetAnalysisGroup.ContainsModifiedData = true;
				RenderTree();
			}
		}

		private void currentChartSettingsPanel_ExpandedChanged(object sender, ExpandedChangeEventArgs e)
		{
			// The settings panels are resized only when this panel expands, not when it collapses.
			if (e.NewExpandedValue)
			{
				SetGraphicsSettingsPanelsSize();
			}
		}

		private void currentChartSettingsPanel_ExpandedChanging(object sender, ExpandedChangeEventArgs e)
		{
		}

		private void dataManagerBar_MouseDown(object sender, MouseEventArgs e)
		{
			// Only a right click opens the popup, and only when at least one data record exists.
			if (e.Button != MouseButtons.Right)
			{
				return;
			}
			if (DataRecordCount() > 0)
			{
				// The context menu opens at the screen position of the cursor.
				buttonItem90.Popup(Cursor.Position.X, Cursor.Position.Y);
			}
		}

		private void datasetColorButton_SelectedColorChanged(object sender, EventArgs e)
		{
			if (_ignoreGraphSettingsChanges)
			{
				return;
			}
			// Colour is stored per dataset on the current record's style. The graphs are redrawn,
			// but the group is not marked modified.
			_targetAnalysisGroup.CurrentRecord.DataStyle.Colour = datasetColorButton.SelectedColor;

			UpdateGraphs();

			if (Properties.Settings.Default.CollectImprovementData)
			{
#pragma warning disable CS0618 // Type or member is obsolete
				SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.BlockadeViewerValueChanged.ToString());
#pragma warning restore CS0618 // Type or member is obsolete
			}
		}

	}
}
