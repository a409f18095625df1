/*
 * Commits edits from the sample-details boxes into the binding source's current SaveRecord, and
 * spreads group-wide settings across records and chart axes. Each Test method compares a control's
 * text with one record field. On a difference it writes an audit event and stores the text. When a
 * target analysis group with a current record exists and _rawTarget is false, it also marks the
 * group and record modified and redraws the tree. The KeyPress and Leave handlers run these
 * methods on Tab and on losing focus, while UpdateGroupfiltersToRecord and the UpdateGroup axis
 * methods copy one set of values onto many records or onto the axes of all twelve chart styles a
 * group holds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using ExoidLogger;
using SyvoVik;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using SignalProcessor;
using SmartAssembly.ReportUsage;
using Form = System.Windows.Forms.Form;
namespace AlvoTo
{
	public partial class BlockadeViewer : Office2007Form
	{
		/// <summary>
		/// Validates and commits the raw concentration typed into textBoxX9. The box is compared
		/// with the stored value formatted as E1, so a differently written equal number still
		/// counts as a change. With SrRawConcentration 2.5e9 the stored text is 2.5E+009 (with the
		/// current culture's decimal separator), so typing 2500000000 differs, parses, passes the
		/// range check, and is audited and stored again.
		/// </summary>
		private void TestConcentrationTextBox2()
		{
			// With no binding source or no current record the box is cleared and nothing else
			// happens.
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				((Control)textBoxX9).Text = string.Empty;
			}
			else
			{
				// While _ignoreSaveRecordChanges is set, the box text is neither checked nor
				// written to the record. Equal text also skips everything, which is why a Tab
				// commit followed by the Leave commit produces no second audit entry.
				if (!_ignoreSaveRecordChanges && ((Control)textBoxX9).Text != $"{((SaveRecord)saveRecordBindingSource.Current).SrRawConcentration:E1}")
				{
					try
					{
						// Text that fails TryParse gets no message box; the else branch only puts
						// the stored value's E1 text back.
						if (double.TryParse(((Control)textBoxX9).Text, out var result))
						{
							// The accepted range is above zero and up to 1e16 particles/ml. An
							// out-of-range entry puts the stored value's text back into the box,
							// and then returns without changing the record.
							if (result > 1E+16)
							{
								// 1e16 itself is accepted because only values strictly greater are
								// rejected; 0 and negative values fail the second test.
								MessageBoxEx.Show("The input raw concentration exceeds the system maximum value of 1e16 particles/ml", "Concentration Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
								((Control)textBoxX9).Text = $"{((SaveRecord)saveRecordBindingSource.Current).SrRawConcentration:E1}";
								return;
							}
							else if (result <= 0.0)
							{
								MessageBoxEx.Show("The input raw concentration cannot be less than, nor equal to, zero", "Concentration Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
								((Control)textBoxX9).Text = $"{((SaveRecord)saveRecordBindingSource.Current).SrRawConcentration:E1}";
								return;
							}
							// This logs and stores the accepted box text.
							var logMessage = $"Raw Concentration updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrRawConcentration:E1}\" to \"{((Control)textBoxX9).Text}\" - changes not saved yet";
							// The audit call comes before the record is changed, and its message
							// was built from the old stored value, so the entry shows both old and
							// new.
							Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
							// The text has already passed TryParse, so this conversion works on
							// parseable input.
							var rawConcentration = Convert.ToDouble(((Control)textBoxX9).Text);
							((SaveRecord)saveRecordBindingSource.Current).SrRawConcentration = rawConcentration;
							// The record already holds the new value here; this test only decides
							// whether the group and current event record are flagged modified and
							// the tree redrawn. With _rawTarget set, no target group, an empty
							// group or no current record, the method returns before the usage
							// report.
							if (_rawTarget || _targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1 || _targetAnalysisGroup.CurrentRecord == null)
							{
								return;
							}
							_targetAnalysisGroup.ContainsModifiedData = true;
							_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
							RenderTree(true);
						}
						else
						{
							((Control)textBoxX9).Text = $"{((SaveRecord)saveRecordBindingSource.Current).SrRawConcentration:E1}";
						}
					}
					catch
					{
						((Control)textBoxX9).Text = $"{((SaveRecord)saveRecordBindingSource.Current).SrRawConcentration:E1}";
					}
					// Usage is reported after a parse failure, after the catch restores the text,
					// and after a fully applied change; the two range rejections and the early
					// return for a raw or empty target leave the method before this point.
					if (Properties.Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SampleDetailsChanged.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Commits textBoxX7 into SrElectrolyteID. TestElectrolyteTextBox2 writes the same field
		/// from textBoxX8, so whichever box is committed last sets the stored ID. Here usage is
		/// reported only when the group branch runs.
		/// </summary>
		private void TestElectrolyteTextBox1()
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				((Control)textBoxX7).Text = string.Empty;
			}
			else if (!_ignoreSaveRecordChanges && ((Control)textBoxX7).Text != ((SaveRecord)saveRecordBindingSource.Current).SrElectrolyteID)
			{
				var logMessage = $"Electrolyte ID updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrElectrolyteID}\" to \"{((Control)textBoxX7).Text}\" - changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
				((SaveRecord)saveRecordBindingSource.Current).SrElectrolyteID = ((Control)textBoxX7).Text;
				// The record keeps the new text even when this test fails; only the modified
				// flags, the tree redraw and the usage report depend on it.
				if (!_rawTarget && _targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count >= 1 && _targetAnalysisGroup.CurrentRecord != null)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
					if (Properties.Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SampleDetailsChanged.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same compare, audit, store and flag steps as TestElectrolyteTextBox1, for textBoxX8 and
		/// the same SrElectrolyteID field.
		/// </summary>
		private void TestElectrolyteTextBox2()
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				((Control)textBoxX8).Text = string.Empty;
			}
			else if (!_ignoreSaveRecordChanges && ((Control)textBoxX8).Text != ((SaveRecord)saveRecordBindingSource.Current).SrElectrolyteID)
			{
				var logMessage = $"Electrolyte ID updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrElectrolyteID}\" to \"{((Control)textBoxX8).Text}\" - changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
				((SaveRecord)saveRecordBindingSource.Current).SrElectrolyteID = ((Control)textBoxX8).Text;
				if (!_rawTarget && _targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count >= 1 && _targetAnalysisGroup.CurrentRecord != null)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
					if (Properties.Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SampleDetailsChanged.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Follows the same compare, audit, store and flag steps for the investigation box and the
		/// record's SrExperiment field.
		/// </summary>
		private void TestExperimentTextBox()
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				((Control)sampleDetailsInvestigationTextBox).Text = string.Empty;
			}
			else if (!_ignoreSaveRecordChanges && ((Control)sampleDetailsInvestigationTextBox).Text != ((SaveRecord)saveRecordBindingSource.Current).SrExperiment)
			{
				var logMessage = $"Experiment details updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrExperiment}\" to \"{((Control)sampleDetailsInvestigationTextBox).Text}\" - changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
				((SaveRecord)saveRecordBindingSource.Current).SrExperiment = ((Control)sampleDetailsInvestigationTextBox).Text;
				if (!_rawTarget && _targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count >= 1 && _targetAnalysisGroup.CurrentRecord != null)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
					if (Properties.Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SampleDetailsChanged.ToString());
					}
				}
			}
		}

		/// <summary>
		/// The nanopore box writes to SrAperture; the audit text calls it nanopore details while
		/// the stored field is SrAperture.
		/// </summary>
		private void TestNanoporeTextBox()
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				((Control)nanoporeTextBox).Text = string.Empty;
			}
			else if (!_ignoreSaveRecordChanges && ((Control)nanoporeTextBox).Text != ((SaveRecord)saveRecordBindingSource.Current).SrAperture)
			{
				var logMessage = $"Nanopore details updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrAperture}\" to \"{((Control)nanoporeTextBox).Text}\", changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
				((SaveRecord)saveRecordBindingSource.Current).SrAperture = ((Control)nanoporeTextBox).Text;
				if (!_rawTarget && _targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count >= 1 && _targetAnalysisGroup.CurrentRecord != null)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
					if (Properties.Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SampleDetailsChanged.ToString());
					}
				}
			}
		}

		/// <summary>
		/// textBoxX5 and textBoxX6 both write SrNotes, so each commit compares against whatever the
		/// other box last stored.
		/// </summary>
		private void TestNotesTextBox1()
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				((Control)textBoxX5).Text = string.Empty;
			}
			else if (!_ignoreSaveRecordChanges && ((Control)textBoxX5).Text != ((SaveRecord)saveRecordBindingSource.Current).SrNotes)
			{
				var logMessage = $"Sample notes updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrNotes}\" to \"{((Control)textBoxX5).Text}\", changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
				((SaveRecord)saveRecordBindingSource.Current).SrNotes = ((Control)textBoxX5).Text;
				if (!_rawTarget && _targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count >= 1 && _targetAnalysisGroup.CurrentRecord != null)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
					if (Properties.Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SampleDetailsChanged.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Same steps as TestNotesTextBox1, for textBoxX6.
		/// </summary>
		private void TestNotesTextBox2()
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				((Control)textBoxX6).Text = string.Empty;
			}
			else if (!_ignoreSaveRecordChanges && ((Control)textBoxX6).Text != ((SaveRecord)saveRecordBindingSource.Current).SrNotes)
			{
				var logMessage = $"Sample notes updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrNotes}\" to \"{((Control)textBoxX6).Text}\", changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
				((SaveRecord)saveRecordBindingSource.Current).SrNotes = ((Control)textBoxX6).Text;
				if (!_rawTarget && _targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count >= 1 && _targetAnalysisGroup.CurrentRecord != null)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
					if (Properties.Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SampleDetailsChanged.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Commits the part number box into SrPartNumber with the same compare, audit, store and
		/// flag steps.
		/// </summary>
		private void TestPartNumberTextBox()
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				((Control)sampleDetailsPartNoTextBox).Text = string.Empty;
			}
			else if (!_ignoreSaveRecordChanges && ((Control)sampleDetailsPartNoTextBox).Text != ((SaveRecord)saveRecordBindingSource.Current).SrPartNumber)
			{
				var logMessage = $"Part Number details updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrPartNumber}\" to \"{((Control)sampleDetailsPartNoTextBox).Text}\", changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
				((SaveRecord)saveRecordBindingSource.Current).SrPartNumber = ((Control)sampleDetailsPartNoTextBox).Text;
				if (!_rawTarget && _targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count >= 1 && _targetAnalysisGroup.CurrentRecord != null)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
					if (Properties.Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SampleDetailsChanged.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Commits the sample electrolyte combo box into SrElectrolyteID and mirrors the text into
		/// calElectrolyteComboBox; this path makes no usage report.
		/// </summary>
		private void TestSampleElectrolyteComboBox()
		{
			if (!_ignoreSaveRecordChanges && ((Control)sampleElectrolyteComboBox).Text != ((SaveRecord)saveRecordBindingSource.Current).SrElectrolyteID)
			{
				var logMessage = $"Electrolyte ID updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrElectrolyteID}\" to \"{((Control)sampleElectrolyteComboBox).Text}\", changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
				((Control)calElectrolyteComboBox).Text = (((SaveRecord)saveRecordBindingSource.Current).SrElectrolyteID = ((Control)sampleElectrolyteComboBox).Text);
				if (!_rawTarget && _targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count >= 1 && _targetAnalysisGroup.CurrentRecord != null)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
				}
			}
		}

		/// <summary>
		/// Commits the sample label box into SrSampleID with the same compare, audit, store and
		/// flag steps.
		/// </summary>
		private void TestSampleNameTextBox()
		{
			if (saveRecordBindingSource == null || saveRecordBindingSource.Current == null)
			{
				((Control)sampleDetailsSampleIDTextBox).Text = string.Empty;
			}
			else if (!_ignoreSaveRecordChanges && ((Control)sampleDetailsSampleIDTextBox).Text != ((SaveRecord)saveRecordBindingSource.Current).SrSampleID)
			{
				var logMessage = $"Sample Label details updated from \"{((SaveRecord)saveRecordBindingSource.Current).SrSampleID}\" to \"{((Control)sampleDetailsSampleIDTextBox).Text}\", changes not saved yet";
				Audit.WriteEvent(Login.UserID, DateTime.Now, logMessage, "data", ((SaveRecord)saveRecordBindingSource.Current).SrGuid);
				((SaveRecord)saveRecordBindingSource.Current).SrSampleID = ((Control)sampleDetailsSampleIDTextBox).Text;
				if (!_rawTarget && _targetAnalysisGroup != null && _targetAnalysisGroup.Data.Count >= 1 && _targetAnalysisGroup.CurrentRecord != null)
				{
					_targetAnalysisGroup.ContainsModifiedData = true;
					_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
					RenderTree(true);
					if (Properties.Settings.Default.CollectImprovementData)
					{
						UsageCounter.ReportUsage(Features.SampleDetailsChanged.ToString());
					}
				}
			}
		}

		/// <summary>
		/// Tab commits the notes edit at once. The Leave handler commits again, and the equality
		/// check in TestNotesTextBox1 turns that second call into a no-op when nothing changed in
		/// between. Exceptions go to HandleError with an empty first argument and false; the Leave
		/// handlers do not catch.
		/// </summary>
		private void textBoxX5_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				if (e.KeyChar == '\t')
				{
					TestNotesTextBox1();
				}
			}
			catch (Exception exception)
			{
				HandleError("", exception, false);
			}
		}

		private void textBoxX5_Leave(object sender, EventArgs e)
		{
			TestNotesTextBox1();
		}

		private void textBoxX6_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				if (e.KeyChar == '\t')
				{
					TestNotesTextBox2();
				}
			}
			catch (Exception exception)
			{
				HandleError("", exception, false);
			}
		}

		private void textBoxX6_Leave(object sender, EventArgs e)
		{
			TestNotesTextBox2();
		}

		private void textBoxX7_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				if (e.KeyChar == '\t')
				{
					TestElectrolyteTextBox1();
				}
			}
			catch (Exception exception)
			{
				HandleError("", exception, false);
			}
		}

		private void textBoxX7_Leave(object sender, EventArgs e)
		{
			TestElectrolyteTextBox1();
		}

		private void textBoxX8_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				if (e.KeyChar == '\t')
				{
					TestElectrolyteTextBox2();
				}
			}
			catch (Exception exception)
			{
				HandleError("", exception, false);
			}
		}

		private void textBoxX8_Leave(object sender, EventArgs e)
		{
			TestElectrolyteTextBox2();
		}

		/// <summary>
		/// A Tab in the concentration box runs validation before focus moves; an exception from the
		/// check or the audit call goes to HandleError instead of escaping the key event.
		/// </summary>
		private void textBoxX9_KeyPress(object sender, KeyPressEventArgs e)
		{
			try
			{
				if (e.KeyChar == '\t')
				{
					TestConcentrationTextBox2();
				}
			}
			catch (Exception exception)
			{
				HandleError("", exception, false);
			}
		}

		/// <summary>
		/// Leaving the box runs the same validation, so a rejected value is restored whether the
		/// user tabs or clicks away.
		/// </summary>
		private void textBoxX9_Leave(object sender, EventArgs e)
		{
			TestConcentrationTextBox2();
		}

		/// <summary>
		/// Sets the current record's DeLabel, then redraws the tree and the graphs so both show the
		/// new label. It reads _targetAnalysisGroup.CurrentRecord without a check, so callers need
		/// a target group with a current record.
		/// </summary>
		private void UpdateDatasetLabelText(string newLabel)
		{
			_targetAnalysisGroup.CurrentRecord.EventRecord.DeLabel = newLabel;
			RenderTree(true);
			UpdateGraphs();
			if (Properties.Settings.Default.CollectImprovementData)
			{
				UsageCounter.ReportUsage(Features.DatasetLabelChanged.ToString());
			}
		}

		/// <summary>
		/// While _ignoreGraphSettingsChanges is set, events routed here do not call UpdateGraphs.
		/// </summary>
		private void UpdateGraphics(object sender, EventArgs e)
		{
			if (!_ignoreGraphSettingsChanges)
			{
				UpdateGraphs();
			}
		}

		/// <summary>
		/// Makes every other sample record in _targetAnalysisGroup use the filter list, on flag and
		/// inverted flag of blockadeViewerRecord. The group argument is only checked for null
		/// parts; the records walked come from _targetAnalysisGroup. For each record, blockades
		/// matched by its old filters are first put back into the analysis, then the new filters
		/// are applied and their matches are taken out.
		/// </summary>
		private void UpdateGroupfiltersToRecord(AnalysisGroup group, BlockadeViewerRecord blockadeViewerRecord)
		{
			if (group == null || group.CurrentRecord == null || group.CurrentRecord.EventRecord == null || blockadeViewerRecord == null || blockadeViewerRecord.EventRecord == null)
			{
				return;
			}
			// The three target settings are read once before the loop, so every record receives
			// the same values.
			List<BlockadeFilter> targetFilters = blockadeViewerRecord.EventRecord.DeFilters;
			var targetInverted = blockadeViewerRecord.EventRecord.DeFilterInverted;
			var targetOn = blockadeViewerRecord.EventRecord.DeFilterOn;
			// Only records whose sample record type is Sample are changed, and the group's current
			// record is skipped.
			foreach (var current in _targetAnalysisGroup.Data.Where((BlockadeViewerRecord record) => record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Sample && record != _targetAnalysisGroup.CurrentRecord))
			{
				// Undo step: if the old filter was on and non-empty, every blockade it matches is
				// set included. Example: three blockades matched by the old filter are included
				// again here, and the step below excludes any of them that the new filter also
				// matches.
				if (current.EventRecord.DeFilterOn && current.EventRecord.DeFilters != null && current.EventRecord.DeFilters.Count > 0)
				{
					var currentInverted = current.EventRecord.DeFilterInverted;
					// _filterSet is pointed at the old list before the Where runs. The foreach
					// enumerates the query right away, so the field still holds that list while
					// FilterBlockade is called.
					_filterSet = current.EventRecord.DeFilters;
					foreach (var current2 in current.EventRecord.DeData.Where((Blockade blockade) => FilterBlockade(blockade, currentInverted)))
					{
						current2.BlockadeIncludeInAnalysis = true;
					}
				}
				// Each record gets the list returned by CloneFilters rather than targetFilters
				// itself.
				current.EventRecord.DeFilters = CloneFilters(targetFilters);
				current.EventRecord.DeFilterOn = targetOn;
				current.EventRecord.DeFilterInverted = targetInverted;
				_filterSet = current.EventRecord.DeFilters;
				// With targetOn false the lambda is false for every blockade, so nothing is
				// excluded and the record keeps all its old matches included.
				foreach (var current3 in current.EventRecord.DeData.Where((Blockade blockade) => targetOn && FilterBlockade(blockade, targetInverted)))
				{
					current3.BlockadeIncludeInAnalysis = false;
				}
				current.EventRecord.DeModified = true;
			}
			// The group-level modified flag is set only when the target group is not the first
			// entry of _analysisGroups; the per-record DeModified flags above are set either way.
			if (_targetAnalysisGroup != _analysisGroups[0])
			{
				_targetAnalysisGroup.ContainsModifiedData = true;
			}
			// Views, filter-dependent values and the tree are refreshed once, after all records
			// have changed, in this order.
			UpdateViews();
			ResetFilterDependentValues();
			RenderTree(true);
		}

		/// <summary>
		/// Gives currentStyle to the X axis TextStyle of all twelve chart styles in the group; a
		/// null group or null style does nothing.
		/// </summary>
		private void UpdateGroupXAxisFontStyle(AnalysisGroup group, NTextStyle currentStyle)
		{
			if (group != null && currentStyle != null)
			{
				// Runs before any style is read, since each of the twelve style properties is
				// dereferenced below.
				MakeSureGroupChartStylesAreNotNull(group);
				CSAxis ChargevSize_XAxis = group.ChargevSizeStyle.XAxis;
				CSAxis DurationHistogram_XAxis = group.DurationHistogramStyle.XAxis;
				CSAxis DurationVFwhm_XAxis = group.DurationVFwhmStyle.XAxis;
				CSAxis DurationVSize_XAxis = group.DurationVSizeStyle.XAxis;
				CSAxis DurationvCharge_XAxis = group.DurationvChargeStyle.XAxis;
				CSAxis FwhmHistogram_XAxis = group.FwhmHistogramStyle.XAxis;
				CSAxis FwhmVSize_XAxis = group.FwhmVSizeStyle.XAxis;
				CSAxis MeanDurationPlot_XAxis = group.MeanDurationPlotStyle.XAxis;
				CSAxis MeanSizePlot_XAxis = group.MeanSizePlotStyle.XAxis;
				CSAxis ParticleRate_XAxis = group.ParticleRateStyle.XAxis;
				// The chained assignment sets the charge-histogram, size-histogram and
				// particle-rate axes first. Each following line copies from the axis set just
				// before it, so all twelve end with currentStyle.
				ParticleRate_XAxis.TextStyle = (group.SizeHistogramStyle.XAxis.TextStyle = (group.ChargeHistogramStyle.XAxis.TextStyle = currentStyle));
				MeanSizePlot_XAxis.TextStyle = ParticleRate_XAxis.TextStyle;
				MeanDurationPlot_XAxis.TextStyle = MeanSizePlot_XAxis.TextStyle;
				FwhmVSize_XAxis.TextStyle = MeanDurationPlot_XAxis.TextStyle;
				FwhmHistogram_XAxis.TextStyle = FwhmVSize_XAxis.TextStyle;
				DurationvCharge_XAxis.TextStyle = FwhmHistogram_XAxis.TextStyle;
				DurationVSize_XAxis.TextStyle = DurationvCharge_XAxis.TextStyle;
				DurationVFwhm_XAxis.TextStyle = DurationVSize_XAxis.TextStyle;
				DurationHistogram_XAxis.TextStyle = DurationVFwhm_XAxis.TextStyle;
				ChargevSize_XAxis.TextStyle = DurationHistogram_XAxis.TextStyle;
			}
		}

		/// <summary>
		/// Same fan-out as UpdateGroupXAxisFontStyle, applied to the X axis LabelTextStyle.
		/// </summary>
		private void UpdateGroupXAxisLabelFontStyle(AnalysisGroup group, NTextStyle currentStyle)
		{
			if (group != null && currentStyle != null)
			{
				MakeSureGroupChartStylesAreNotNull(group);
				CSAxis ChargevSize_XAxis = group.ChargevSizeStyle.XAxis;
				CSAxis DurationHistogram_XAxis = group.DurationHistogramStyle.XAxis;
				CSAxis DurationVFwhm_XAxis = group.DurationVFwhmStyle.XAxis;
				CSAxis DurationVSize_XAxis = group.DurationVSizeStyle.XAxis;
				CSAxis DurationvCharge_XAxis = group.DurationvChargeStyle.XAxis;
				CSAxis FwhmHistogram_XAxis = group.FwhmHistogramStyle.XAxis;
				CSAxis FwhmVSize_XAxis = group.FwhmVSizeStyle.XAxis;
				CSAxis MeanDurationPlot_XAxis = group.MeanDurationPlotStyle.XAxis;
				CSAxis MeanSizePlot_XAxis = group.MeanSizePlotStyle.XAxis;
				CSAxis ParticleRate_XAxis = group.ParticleRateStyle.XAxis;
				ParticleRate_XAxis.LabelTextStyle = (group.SizeHistogramStyle.XAxis.LabelTextStyle = (group.ChargeHistogramStyle.XAxis.LabelTextStyle = currentStyle));
				MeanSizePlot_XAxis.LabelTextStyle = ParticleRate_XAxis.LabelTextStyle;
				MeanDurationPlot_XAxis.LabelTextStyle = MeanSizePlot_XAxis.LabelTextStyle;
				FwhmVSize_XAxis.LabelTextStyle = MeanDurationPlot_XAxis.LabelTextStyle;
				FwhmHistogram_XAxis.LabelTextStyle = FwhmVSize_XAxis.LabelTextStyle;
				DurationvCharge_XAxis.LabelTextStyle = FwhmHistogram_XAxis.LabelTextStyle;
				DurationVSize_XAxis.LabelTextStyle = DurationvCharge_XAxis.LabelTextStyle;
				DurationVFwhm_XAxis.LabelTextStyle = DurationVSize_XAxis.LabelTextStyle;
				DurationHistogram_XAxis.LabelTextStyle = DurationVFwhm_XAxis.LabelTextStyle;
				ChargevSize_XAxis.LabelTextStyle = DurationHistogram_XAxis.LabelTextStyle;
			}
		}

		/// <summary>
		/// Applies pos as the Position of all twelve X axes. Only the group is checked for null,
		/// and pos is passed through without a range check.
		/// </summary>
		private void UpdateGroupXAxisTitlePosition(AnalysisGroup group, int pos)
		{
			if (group != null)
			{
				MakeSureGroupChartStylesAreNotNull(group);
				CSAxis ChargevSize_XAxis = group.ChargevSizeStyle.XAxis;
				CSAxis DurationHistogram_XAxis = group.DurationHistogramStyle.XAxis;
				CSAxis DurationVFwhm_XAxis = group.DurationVFwhmStyle.XAxis;
				CSAxis DurationVSize_XAxis = group.DurationVSizeStyle.XAxis;
				CSAxis DurationvCharge_XAxis = group.DurationvChargeStyle.XAxis;
				CSAxis FwhmHistogram_XAxis = group.FwhmHistogramStyle.XAxis;
				CSAxis FwhmVSize_XAxis = group.FwhmVSizeStyle.XAxis;
				CSAxis MeanDurationPlot_XAxis = group.MeanDurationPlotStyle.XAxis;
				CSAxis MeanSizePlot_XAxis = group.MeanSizePlotStyle.XAxis;
				CSAxis ParticleRate_XAxis = group.ParticleRateStyle.XAxis;
				ParticleRate_XAxis.Position = (group.SizeHistogramStyle.XAxis.Position = (group.ChargeHistogramStyle.XAxis.Position = pos));
				MeanSizePlot_XAxis.Position = ParticleRate_XAxis.Position;
				MeanDurationPlot_XAxis.Position = MeanSizePlot_XAxis.Position;
				FwhmVSize_XAxis.Position = MeanDurationPlot_XAxis.Position;
				FwhmHistogram_XAxis.Position = FwhmVSize_XAxis.Position;
				DurationvCharge_XAxis.Position = FwhmHistogram_XAxis.Position;
				DurationVSize_XAxis.Position = DurationvCharge_XAxis.Position;
				DurationVFwhm_XAxis.Position = DurationVSize_XAxis.Position;
				DurationHistogram_XAxis.Position = DurationVFwhm_XAxis.Position;
				ChargevSize_XAxis.Position = DurationHistogram_XAxis.Position;
			}
		}

		/// <summary>
		/// Sets DisplayBackground on all twelve Y axes to the negation of p: p true hides the
		/// background, and p false shows it.
		/// </summary>
		private void UpdateGroupYAxisBlankBackground(AnalysisGroup group, bool p)
		{
			if (group != null)
			{
				MakeSureGroupChartStylesAreNotNull(group);
				CSAxis ChargevSize_YAxis = group.ChargevSizeStyle.YAxis;
				CSAxis DurationHistogram_YAxis = group.DurationHistogramStyle.YAxis;
				CSAxis DurationVFwhm_YAxis = group.DurationVFwhmStyle.YAxis;
				CSAxis DurationVSize_YAxis = group.DurationVSizeStyle.YAxis;
				CSAxis DurationvCharge_YAxis = group.DurationvChargeStyle.YAxis;
				CSAxis FwhmHistogram_YAxis = group.FwhmHistogramStyle.YAxis;
				CSAxis FwhmVSize_YAxis = group.FwhmVSizeStyle.YAxis;
				CSAxis MeanDurationPlot_YAxis = group.MeanDurationPlotStyle.YAxis;
				CSAxis MeanSizePlot_YAxis = group.MeanSizePlotStyle.YAxis;
				CSAxis ParticleRate_YAxis = group.ParticleRateStyle.YAxis;
				// !p is evaluated once at the innermost assignment and then copied down the chain.
				ParticleRate_YAxis.DisplayBackground = (group.SizeHistogramStyle.YAxis.DisplayBackground = (group.ChargeHistogramStyle.YAxis.DisplayBackground = !p));
				MeanSizePlot_YAxis.DisplayBackground = ParticleRate_YAxis.DisplayBackground;
				MeanDurationPlot_YAxis.DisplayBackground = MeanSizePlot_YAxis.DisplayBackground;
				FwhmVSize_YAxis.DisplayBackground = MeanDurationPlot_YAxis.DisplayBackground;
				FwhmHistogram_YAxis.DisplayBackground = FwhmVSize_YAxis.DisplayBackground;
				DurationvCharge_YAxis.DisplayBackground = FwhmHistogram_YAxis.DisplayBackground;
				DurationVSize_YAxis.DisplayBackground = DurationvCharge_YAxis.DisplayBackground;
				DurationVFwhm_YAxis.DisplayBackground = DurationVSize_YAxis.DisplayBackground;
				DurationHistogram_YAxis.DisplayBackground = DurationVFwhm_YAxis.DisplayBackground;
				ChargevSize_YAxis.DisplayBackground = DurationHistogram_YAxis.DisplayBackground;
			}
		}

		/// <summary>
		/// Y axis counterpart of UpdateGroupXAxisFontStyle; a null group or null style is ignored.
		/// </summary>
		private void UpdateGroupYAxisFontStyle(AnalysisGroup group, NTextStyle currentStyle)
		{
			if (group != null && currentStyle != null)
			{
				MakeSureGroupChartStylesAreNotNull(group);
				CSAxis ChargevSize_YAxis = group.ChargevSizeStyle.YAxis;
				CSAxis DurationHistogram_YAxis = group.DurationHistogramStyle.YAxis;
				CSAxis DurationVFwhm_YAxis = group.DurationVFwhmStyle.YAxis;
				CSAxis DurationVSize_YAxis = group.DurationVSizeStyle.YAxis;
				CSAxis DurationvCharge_YAxis = group.DurationvChargeStyle.YAxis;
				CSAxis FwhmHistogram_YAxis = group.FwhmHistogramStyle.YAxis;
				CSAxis FwhmVSize_YAxis = group.FwhmVSizeStyle.YAxis;
				CSAxis MeanDurationPlot_YAxis = group.MeanDurationPlotStyle.YAxis;
				CSAxis MeanSizePlot_YAxis = group.MeanSizePlotStyle.YAxis;
				CSAxis ParticleRate_YAxis = group.ParticleRateStyle.YAxis;
				ParticleRate_YAxis.TextStyle = (group.SizeHistogramStyle.YAxis.TextStyle = (group.ChargeHistogramStyle.YAxis.TextStyle = currentStyle));
				MeanSizePlot_YAxis.TextStyle = ParticleRate_YAxis.TextStyle;
				MeanDurationPlot_YAxis.TextStyle = MeanSizePlot_YAxis.TextStyle;
				FwhmVSize_YAxis.TextStyle = MeanDurationPlot_YAxis.TextStyle;
				FwhmHistogram_YAxis.TextStyle = FwhmVSize_YAxis.TextStyle;
				DurationvCharge_YAxis.TextStyle = FwhmHistogram_YAxis.TextStyle;
				DurationVSize_YAxis.TextStyle = DurationvCharge_YAxis.TextStyle;
				DurationVFwhm_YAxis.TextStyle = DurationVSize_YAxis.TextStyle;
				DurationHistogram_YAxis.TextStyle = DurationVFwhm_YAxis.TextStyle;
				ChargevSize_YAxis.TextStyle = DurationHistogram_YAxis.TextStyle;
			}
		}
	}
}
