/*
 * These methods export the viewer's plotted data as delimited text and switch the blockade filter
 * on and off. Each data writer prints a "Data Set n" line, a three-column header (x value, y
 * value, label) and one row per point, then a blank line, so several sets can share one stream.
 * The delimiter and the number formats both follow the current culture. Whether all plot files are
 * calibrated, together with UseVolumeForSize and QMicro, decides whether a size column holds
 * volume, diameter or raw blockade magnitude. The filter methods exclude blockades by clearing
 * BlockadeIncludeInAnalysis, which every per-event writer here checks before writing a row.
 */
using DevComponents.DotNetBar;
using SyvoVik;
using SyvoVik.aData;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlvoTo.Properties;

namespace AlvoTo
{
	public partial class BlockadeViewer : Office2007Form
	{
		/// <summary>
		/// The filter list of the record ApplyFilter most recently visited. It is replaced for each
		/// record, not merged across records.
		/// </summary>
		private List<BlockadeFilter> _filterSet;

		private StreamWriter _output;

		private List<AnalysisGroup> _analysisGroups;

		/// <summary>
		/// The group the filter methods act on. Comparing it with _analysisGroups[0] decides
		/// whether only plotted records (DePlot) are touched or every record in the group.
		/// </summary>
		private AnalysisGroup _targetAnalysisGroup;

		/// <summary>
		/// When true, diameter headings say microns instead of nm, and the size-versus-duration
		/// writers print diameter with two decimals instead of none.
		/// </summary>
		private bool QMicro;

		private void WriteChargevSizeCSVHeader(TextWriter output)
		{
			// Convert.ToString formats the double with the current culture. If the decimal
			// separator is a comma, a comma delimiter would split numbers in two, so ';' is used
			// instead. For example, "11,245" gives ';' and "11.245" gives ','. The same test
			// appears in every writer below.
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			// The second heading must match the value WriteChargevSizeData picks: volume or
			// diameter when calibrated, otherwise blockade magnitude in nA.
			if (AllPlotFilesCalibrated())
			{
				if (UseVolumeForSize)
				{
					output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Particle Zeta Potential (mV)", "Particle Volume (fL)", "Label");
					return;
				}
				string arg = (QMicro ? "Particle Diameter (microns)" : "Particle Diameter (nm)");
				output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Particle Zeta Potential (mV)", arg, "Label");
			}
			else
			{
				output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Particle Zeta Potential (mV)", "Blockade Magnitude (nA)", "Label");
			}
		}

		/// <summary>
		/// Writes one record as data set number count. Only blockades still included in analysis
		/// get a row, so blockades that ApplyFilter excluded are left out of the export.
		/// </summary>
		private void WriteChargevSizeData(StreamWriter _output, BlockadeViewerRecord eventRecord, int count)
		{
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			// The calibration check is evaluated once, before the loop, so that every row agrees
			// with the header written just after it.
			bool flag = AllPlotFilesCalibrated();
			_output.WriteLine("Data Set " + count);
			WriteChargevSizeCSVHeader(_output);
			foreach (SyvoVik.Blockade deDatum in eventRecord.EventRecord.DeData)
			{
				if (flag && deDatum.BlockadeIncludeInAnalysis)
				{
					if (UseVolumeForSize)
					{
						// "e2" gives two-decimal exponent notation. For example, a volume of
						// 0.0015 prints as 1.50e-003.
						_output.WriteLine("{0:0.00}" + c + "{1:e2}" + c + "{2}", deDatum.BlockadeZetaPotential, deDatum.BlockadeVolume, StripToken(eventRecord.EventRecord.DeLabel));
					}
					else
					{
						_output.WriteLine("{0:0.00}" + c + "{1:0.0}" + c + "{2}", deDatum.BlockadeZetaPotential, deDatum.BlockadeSize, StripToken(eventRecord.EventRecord.DeLabel));
					}
				}
				else if (!flag && deDatum.BlockadeIncludeInAnalysis)
				{
					// Uncalibrated data has no size, so the raw magnitude is written with three
					// decimals, matching the "Blockade Magnitude (nA)" header.
					_output.WriteLine("{0:0.00}" + c + "{1:0.000}" + c + "{2}", deDatum.BlockadeZetaPotential, deDatum.BlockadeMagnitude, StripToken(eventRecord.EventRecord.DeLabel));
				}
			}
			_output.WriteLine();
		}

		/// <summary>
		/// bin and label come from the chart's X and Y axis titles, so the headings are whatever
		/// the chart currently shows.
		/// </summary>
		private void WriteChartHistogramCSVHeader(TextWriter output, string bin, string label)
		{
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			output.WriteLine("{0}" + c + "{1}" + c + "{2}", bin, label, "Label");
		}

		/// <summary>
		/// Exports the series of the chart being edited. It returns without writing anything if
		/// there is no chart, no inner chart or no series. If reading the axis titles throws, it
		/// also returns before any header is written.
		/// </summary>
		private void WriteChartHistogramData(TextWriter output)
		{
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			if (CurrentEditChart == null)
			{
				return;
			}
			if (CurrentEditChart.Charts.Count < 1)
			{
				return;
			}
			if (CurrentEditChart.Charts[0].Series.Count < 1)
			{
				return;
			}
			string text;
			try
			{
				string text2 = CurrentEditChart.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator.Title.Text;
				text = CurrentEditChart.Charts[0].Axis(StandardAxis.PrimaryY).ScaleConfigurator.Title.Text;
				WriteChartHistogramCSVHeader(output, text2, text);
			}
			catch
			{
				return;
			}
			// Only NAreaSeries produce rows, but a blank line follows every series, including
			// series of other kinds.
			foreach (NSeries item in (IEnumerable)CurrentEditChart.Charts[0].Series)
			{
				if (item is NAreaSeries)
				{
					// The series name replaces the Y-axis title and is used as the label column
					// for this series' rows.
					text = item.Name;
					// Only odd indices are written, and the loop stops two short of the end. For
					// example, with 8 X values, rows come from indices 1, 3 and 5.
					for (int i = 0; i < ((NAreaSeries)item).XValues.Count - 2; i++)
					{
						if (i % 2 > 0)
						{
							output.WriteLine("{0:0.000}" + c + "{1:0.000}" + c + "{2}", ((NAreaSeries)item).XValues[i], item.Values[i], StripToken(text));
						}
					}
				}
				output.WriteLine();
			}
		}

		private void WriteDurationVFWHMCSVHeader(StreamWriter _output)
		{
			char c;
			if (Convert.ToString(11.245).Contains(","))
			{
				c = ';';
			}
			else
			{
				c = ',';
			}
			_output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Baseline Duration (ms)", "FWHM Duration (ms)", "Label");
		}

		/// <summary>
		/// Writes baseline duration against FWHM duration for each included blockade. No
		/// calibration state is involved, so the header is fixed.
		/// </summary>
		private void WritedurationVFWHMData(StreamWriter _output, BlockadeViewerRecord eventRecord, int count)
		{
			char c;
			if (Convert.ToString(11.245).Contains(","))
			{
				c = ';';
			}
			else
			{
				c = ',';
			}
			bool flag = AllPlotFilesCalibrated();
			_output.WriteLine("Data Set " + count);
			WriteDurationVFWHMCSVHeader(_output);
			foreach (SyvoVik.Blockade deDatum in eventRecord.EventRecord.DeData)
			{
				if (deDatum.BlockadeIncludeInAnalysis)
				{
					_output.WriteLine("{0:0.00}" + c + "{1:0.00}" + c + "{2}", deDatum.BlockadeDuration, deDatum.BlockadeFwhmDuration, StripToken(eventRecord.EventRecord.DeLabel));
				}
			}
			_output.WriteLine();
		}

		/// <summary>
		/// The second heading follows HistogramYAxisMode. For any mode other than these three, no
		/// header line is written.
		/// </summary>
		private void WriteHistogramCSVHeader(TextWriter output, string binLabel)
		{
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			switch (HistogramYAxisMode)
			{
			case YAxisMode.Concentration:
				output.WriteLine("{0}" + c + "{1}" + c + "{2}", binLabel, "Concentration (particles/mL)", "Label");
				break;
			case YAxisMode.Count:
				output.WriteLine("{0}" + c + "{1}" + c + "{2}", binLabel, "Frequency", "Label");
				break;
			case YAxisMode.Percentage:
				output.WriteLine("{0}" + c + "{1}" + c + "{2}", binLabel, "Population %", "Label");
				break;
			}
		}

		/// <summary>
		/// Writes one histogram as data set number count. The bin heading depends on the
		/// histogram's runtime type and stays "bin" for types not listed. temp supplies the
		/// concentration inputs, and label fills the last column.
		/// </summary>
		private void WriteHistogramData(TextWriter output, Histogram histogram, BlockadeViewerRecord temp, string label, int count)
		{
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			output.WriteLine("Data Set " + count);
			string binLabel = "bin";
			if (histogram is MagnitudeHistogram)
			{
				if (AllPlotFilesCalibrated())
				{
					if (UseVolumeForSize)
					{
						binLabel = "Particle Volume (fL)";
					}
					else
					{
						binLabel = (QMicro ? "Particle Diameter (microns)" : "Particle Diameter (nm)");
					}
				}
				else
				{
					binLabel = "Blockade Magnitude (nA)";
				}
			}
			else if (histogram is DurationHistogram)
			{
				binLabel = "Baseline Duration (ms)";
			}
			else if (histogram is FWHMHistogram)
			{
				binLabel = "FWHM Duration (ms)";
			}
			else if (histogram is ChargeHistogram)
			{
				binLabel = "Particle Zetapotential (mV)";
			}
			WriteHistogramCSVHeader(output, binLabel);
			BlockadeFraction blockadeFraction = null;
			// Picks the record's first concentration-size fraction, if there is one, and leaves it
			// null otherwise. This choice changes how concentration is computed below.
			if (temp.Fractions != null)
			{
				blockadeFraction = temp.Fractions.FirstOrDefault((BlockadeFraction fraction) => fraction.FractionType == BlockadeFractionType.ConcentrationSizeFraction);
			}
			for (int i = 0; i < histogram.BinCount; i++)
			{
				switch (HistogramYAxisMode)
				{
				case YAxisMode.Count:
					// The bin count is cast to double so it prints in the same three-decimal
					// format as the other columns.
					output.WriteLine("{0:0.000}" + c + "{1:0.000}" + c + "{2}", histogram.BinValue(i), (double)histogram[i], StripToken(label));
					break;
				case YAxisMode.Percentage:
					output.WriteLine("{0:0.000}" + c + "{1:0.000}" + c + "{2}", histogram.BinValue(i), histogram.Percentage(i), StripToken(label));
					break;
				case YAxisMode.Concentration:
				{
					double val = default(double);
					// Without a fraction, concentration is this bin's share of the total times the
					// raw concentration. For example, 25 % of 1e9 particles/mL gives 2.5e8.
					if (blockadeFraction == null)
					{
						val = histogram.Percentage(i) * temp.EventRecord.DeRawConcentration / 100.0;
					}
					else
					{
						// With a fraction, the bin count is divided by that fraction's blockade
						// count. For example, 50 / 200 × 1e9 gives 2.5e8. Both operands are
						// doubles, so a zero count yields Infinity or NaN rather than an
						// exception.
						val = (double)histogram[i] / (double)blockadeFraction.Stats.BsBlockadeCount * temp.EventRecord.DeRawConcentration;
					}
					output.WriteLine("{0:0.000}" + c + "{1:0.000}" + c + "{2}", histogram.BinValue(i), val, StripToken(label));
					break;
				}
				}
			}
			output.WriteLine();
		}

		private void WriteMeanDurationRatePlotCSVHeader(StreamWriter output, string lHeader)
		{
			char c;
			if (Convert.ToString(11.245).Contains(","))
			{
				c = ';';
			}
			else
			{
				c = ',';
			}
			output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Time (s)", lHeader, "Label");
		}

		/// <summary>
		/// Writes the moving-average duration series. The heading records how the average was
		/// taken: over a time window (TimePeriodAverage seconds) or over a number of events
		/// (ParticleCountAverage). For example, a 5-second window ends the heading with "Calculated
		/// over 5s)".
		/// </summary>
		private void WriteMeanDurationRatePlotData(StreamWriter output, DurationHistogram resistiveDurationHistogram, string label, int count)
		{
			char c;
			if (Convert.ToString(11.245).Contains(","))
			{
				c = ';';
			}
			else
			{
				c = ',';
			}
			output.WriteLine("Data Set " + count);
			string text = "Baseline";
			string lHeader = $"Mean Blockade {text} Duration (ms) (Calculated over ";
			lHeader = ((!resistiveDurationHistogram.CalcRateOnTimePeriod) ? (lHeader + resistiveDurationHistogram.ParticleCountAverage + "data points)") : (lHeader + resistiveDurationHistogram.TimePeriodAverage + "s)"));
			WriteMeanDurationRatePlotCSVHeader(output, lHeader);
			for (int i = 0; i < resistiveDurationHistogram.RateDataCount; i++)
			{
				// RateData(i).Y goes in the first column, under "Time (s)", and RateData(i).X goes
				// in the second.
				output.WriteLine("{0:0.000}" + c + "{1:0.000}" + c + "{2}", resistiveDurationHistogram.RateData(i).Y, resistiveDurationHistogram.RateData(i).X, StripToken(label));
			}
			output.WriteLine();
		}

		/// <summary>
		/// Overload for an FWHM histogram. It uses the same row layout and count rules and differs
		/// only in the heading text.
		/// </summary>
		private void WriteMeanDurationRatePlotData(StreamWriter output, FWHMHistogram resistiveDurationHistogram, string label, int count)
		{
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			output.WriteLine("Data Set " + count);
			string text = "FWHM";
			string lHeader = $"Average {text} Duration (Calculated over ";
			lHeader = ((!resistiveDurationHistogram.CalcRateOnTimePeriod) ? (lHeader + resistiveDurationHistogram.ParticleCountAverage + "data points)") : (lHeader + resistiveDurationHistogram.TimePeriodAverage + "s)"));
			WriteMeanDurationRatePlotCSVHeader(output, lHeader);
			for (int i = 0; i < resistiveDurationHistogram.RateDataCount; i++)
			{
				output.WriteLine("{0:0.000}" + c + "{1:0.000}" + c + "{2}", resistiveDurationHistogram.RateData(i).Y, resistiveDurationHistogram.RateData(i).X, StripToken(label));
			}
			output.WriteLine();
		}

		private void WriteMeanSizeRatePlotCSVHeader(StreamWriter _output, string lHeader)
		{
			char c;
			if (Convert.ToString(11.245).Contains(","))
			{
				c = ';';
			}
			else
			{
				c = ',';
			}
			_output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Time (s)", lHeader, "Label");
		}

		/// <summary>
		/// Writes the moving-average size series. The heading starts with volume, diameter or
		/// magnitude using the same calibration rules as the scatter exports, then adds the
		/// averaging window.
		/// </summary>
		private void WriteMeanSizeRatePlotData(StreamWriter _output, MagnitudeHistogram _resistiveMagnitudeHistogram, string Label, int count)
		{
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			_output.WriteLine("Data Set " + count);
			string text;
			if (AllPlotFilesCalibrated())
			{
				if (UseVolumeForSize)
				{
					text = "Average Particle Volume (fL)";
				}
				else
				{
					text = (QMicro ? "Average Particle Diameter (microns)" : "Average Particle Diameter (nm)");
				}
				text += " (Calculated over ";
			}
			else
			{
				text = "Average Blockade Magnitude (nA) (Calculated over ";
			}
			text = ((!_resistiveMagnitudeHistogram.CalcRateOnTimePeriod) ? (text + _resistiveMagnitudeHistogram.ParticleCountAverage + "data points)") : (text + _resistiveMagnitudeHistogram.TimePeriodAverage + "s)"));
			WriteMeanSizeRatePlotCSVHeader(_output, text);
			for (int i = 0; i < _resistiveMagnitudeHistogram.RateDataCount; i++)
			{
				_output.WriteLine("{0:0.000}" + c + "{1:0.000}" + c + "{2}", _resistiveMagnitudeHistogram.RateData(i).Y, _resistiveMagnitudeHistogram.RateData(i).X, StripToken(Label));
			}
			_output.WriteLine();
		}

		private void WriteRatePlotCSVHeader(StreamWriter _output)
		{
			char c;
			if (Convert.ToString(11.245).Contains(","))
			{
				c = ';';
			}
			else
			{
				c = ',';
			}
			_output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Time (s)", "Particle Count", "Label");
		}

		/// <summary>
		/// Writes one row per histogram data point. The second column is the running index i + 1,
		/// so "Particle Count" rises 1, 2, 3 … alongside each point's Y value.
		/// </summary>
		private void WriteRatePlotData(StreamWriter _output, MagnitudeHistogram _resistiveMagnitudeHistogram, string Label, int count)
		{
			char c;
			if (Convert.ToString(11.245).Contains(","))
			{
				c = ';';
			}
			else
			{
				c = ',';
			}
			_output.WriteLine("Data Set " + count);
			WriteRatePlotCSVHeader(_output);
			for (int i = 0; i < _resistiveMagnitudeHistogram.Count; i++)
			{
				_output.WriteLine("{0:0.000}" + c + "{1:0}" + c + "{2}", _resistiveMagnitudeHistogram.Data(i).Y, i + 1, StripToken(Label));
			}
			_output.WriteLine();
		}

		private void WriteSizeVDurationCSVHeader(TextWriter output)
		{
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			if (AllPlotFilesCalibrated())
			{
				if (UseVolumeForSize)
				{
					output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Baseline Duration (ms)", "Particle Volume (fL)", "Label");
					return;
				}
				string arg = (QMicro ? "Particle Diameter (microns)" : "Particle Diameter (nm)");
				output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Baseline Duration (ms)", arg, "Label");
			}
			else
			{
				output.WriteLine("{0}" + c + "{1}" + c + "{2}", "Baseline Duration (ms)", "Blockade Magnitude (nA)", "Label");
			}
		}

		/// <summary>
		/// Writes baseline duration against size for included blockades. The size format depends on
		/// the mode: volume uses "0.0e+00", so 0.00153 prints 1.5e-03; diameter with QMicro uses
		/// two decimals; otherwise diameter is a whole number.
		/// </summary>
		private void WriteSizeVDurationData(StreamWriter _output, BlockadeViewerRecord eventRecord, int count)
		{
			char c = ((!Convert.ToString(11.245).Contains(",")) ? ',' : ';');
			bool flag = AllPlotFilesCalibrated();
			_output.WriteLine("Data Set " + count);
			WriteSizeVDurationCSVHeader(_output);
			foreach (SyvoVik.Blockade deDatum in eventRecord.EventRecord.DeData)
			{
				if (flag && deDatum.BlockadeIncludeInAnalysis)
				{
					if (UseVolumeForSize)
					{
						_output.WriteLine("{0:0.00}" + c + "{1:0.0e+00}" + c + "{2}", deDatum.BlockadeDuration, deDatum.BlockadeVolume, StripToken(eventRecord.EventRecord.DeLabel));
					}
					else if (QMicro)
					{
						_output.WriteLine("{0:0.00}" + c + "{1:0.00}" + c + "{2}", deDatum.BlockadeDuration, deDatum.BlockadeSize, StripToken(eventRecord.EventRecord.DeLabel));
					}
					else
					{
						_output.WriteLine("{0:0.00}" + c + "{1:0}" + c + "{2}", deDatum.BlockadeDuration, deDatum.BlockadeSize, StripToken(eventRecord.EventRecord.DeLabel));
					}
				}
				else if (!flag && deDatum.BlockadeIncludeInAnalysis)
				{
					_output.WriteLine("{0:0.00}" + c + "{1:0.000}" + c + "{2}", deDatum.BlockadeDuration, deDatum.BlockadeMagnitude, StripToken(eventRecord.EventRecord.DeLabel));
				}
			}
			_output.WriteLine();
		}

		private void WriteSizeVFWHMCSVHeader(StreamWriter output)
		{
			char c;
			if (Convert.ToString(11.245).Contains(","))
			{
				c = ';';
			}
			else
			{
				c = ',';
			}
			if (AllPlotFilesCalibrated())
			{
				if (UseVolumeForSize)
				{
					output.WriteLine("{0}" + c + "{1}" + c + "{2}", "FWHM Duration (ms)", "Particle Volume (fL)", "Label");
					return;
				}
				string arg = (QMicro ? "Particle Diameter (microns)" : "Particle Diameter (nm)");
				output.WriteLine("{0}" + c + "{1}" + c + "{2}", "FWHM Duration (ms)", arg, "Label");
			}
			else
			{
				output.WriteLine("{0}" + c + "{1}" + c + "{2}", "FWHM Duration (ms)", "Blockade Magnitude (nA)", "Label");
			}
		}

		/// <summary>
		/// Same branching as WriteSizeVDurationData, but with FWHM duration in the first column.
		/// </summary>
		private void WriteSizeVFWHMData(StreamWriter _output, BlockadeViewerRecord eventRecord, int count)
		{
			char c;
			if (Convert.ToString(11.245).Contains(","))
			{
				c = ';';
			}
			else
			{
				c = ',';
			}
			bool flag = AllPlotFilesCalibrated();
			_output.WriteLine("Data Set " + count);
			WriteSizeVFWHMCSVHeader(_output);
			foreach (SyvoVik.Blockade deDatum in eventRecord.EventRecord.DeData)
			{
				if (flag && deDatum.BlockadeIncludeInAnalysis)
				{
					if (UseVolumeForSize)
					{
						_output.WriteLine("{0:0.00}" + c + "{1:0.0e+00}" + c + "{2}", deDatum.BlockadeFwhmDuration, deDatum.BlockadeVolume, StripToken(eventRecord.EventRecord.DeLabel));
					}
					else if (QMicro)
					{
						_output.WriteLine("{0:0.00}" + c + "{1:0.00}" + c + "{2}", deDatum.BlockadeFwhmDuration, deDatum.BlockadeSize, StripToken(eventRecord.EventRecord.DeLabel));
					}
					else
					{
						_output.WriteLine("{0:0.00}" + c + "{1:0}" + c + "{2}", deDatum.BlockadeFwhmDuration, deDatum.BlockadeSize, StripToken(eventRecord.EventRecord.DeLabel));
					}
				}
				else if (!flag && deDatum.BlockadeIncludeInAnalysis)
				{
					_output.WriteLine("{0:0.00}" + c + "{1:0.000}" + c + "{2}", deDatum.BlockadeFwhmDuration, deDatum.BlockadeMagnitude, StripToken(eventRecord.EventRecord.DeLabel));
				}
			}
			_output.WriteLine();
		}

		/// <summary>
		/// The separator comes from the caller rather than from the culture test. Time is always
		/// present, and the other columns appear only if their Settings visibility flag is set.
		/// Each heading is followed by the token, so the line ends with a separator. Rows written
		/// under this header need the same column set.
		/// </summary>
		private void WriteTraceZoomCsvHeader(StreamWriter output, char token)
		{
			output.Write(string.Format("Time{0}", token));
			if (Settings.Default.TraceVisible)
			{
				output.Write(string.Format("Trace{0}", token));
			}
			if (Settings.Default.TraceBaselineVisible)
			{
				output.Write(string.Format("Fitted Baseline{0}", token));
			}
			if (Settings.Default.ThresholdVisible)
			{
				output.Write(string.Format("Detection Threshold{0}", token));
			}
			output.WriteLine();
		}

		/// <summary>
		/// Switches filtering on or off, then resets filter-dependent values, refreshes the views
		/// and redraws the tree without treating it as a record change. Any exception goes to
		/// HandleError and is not rethrown.
		/// </summary>
		public void FilterApplied(bool on)
		{
			try
			{
				if (on)
				{
					ApplyFilter();
				}
				else
				{
					RemoveFilter();
				}
				ResetFilterDependentValues();
				UpdateViews();
				RenderTree(recordChanged: false);
			}
			catch (Exception e)
			{
				HandleError("", e, false);
			}
		}

		/// <summary>
		/// If the filter is active it is removed first, restoring blockades excluded under the old
		/// sense. It is applied again at the end with the new sense. If the filter was off, only
		/// the flags change.
		/// </summary>
		public void FilterInverted(bool inverted)
		{
			try
			{
				bool deFilterOn = _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilterOn;
				if (deFilterOn)
				{
					RemoveFilter();
				}
				bool flag = false;
				// Group-wide scope applies to any non-first group, or to the first group when more
				// than one plot exists. Otherwise, with exactly one plot, only the current record
				// is changed, and only if it has filters.
				if ((_targetAnalysisGroup == _analysisGroups[0] && PlotCount() > 1) || _targetAnalysisGroup != _analysisGroups[0])
				{
					foreach (BlockadeViewerRecord datum in _targetAnalysisGroup.Data)
					{
						// A record is marked modified when its flag differs, even in the first
						// group where its flag is only updated if it is plotted.
						if (datum.EventRecord.DeFilterInverted != inverted)
						{
							datum.EventRecord.DeModified = true;
							flag = true;
						}
						if ((_targetAnalysisGroup == _analysisGroups[0] && datum.EventRecord.DePlot) || _targetAnalysisGroup != _analysisGroups[0])
						{
							datum.EventRecord.DeFilterInverted = inverted;
						}
					}
					if (flag)
					{
						// The group is flagged as modified only if at least one record's inversion
						// actually changed.
						_targetAnalysisGroup.ContainsModifiedData = true;
					}
				}
				else if (PlotCount() == 1)
				{
					List<BlockadeFilter> deFilters = _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilters;
					if (deFilters != null && deFilters.Count > 0)
					{
						BlockadeViewerRecord currentRecord = _targetAnalysisGroup.CurrentRecord;
						if (currentRecord.EventRecord.DeFilterInverted != inverted)
						{
							currentRecord.EventRecord.DeFilterInverted = inverted;
							currentRecord.EventRecord.DeModified = true;
						}
					}
				}
				if (deFilterOn)
				{
					ApplyFilter();
				}
			}
			catch (Exception ex)
			{
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Group scope follows the same rule as FilterInverted, but only Sample records are
		/// filtered. Each is marked filter-on, and every blockade for which FilterBlockade returns
		/// true is excluded. This method only ever clears BlockadeIncludeInAnalysis and never sets
		/// it back to true.
		/// </summary>
		private void ApplyFilter()
		{
			try
			{
				bool flag = false;
				if ((_targetAnalysisGroup == _analysisGroups[0] && PlotCount() > 1) || _targetAnalysisGroup != _analysisGroups[0])
				{
					foreach (BlockadeViewerRecord item in _targetAnalysisGroup.Data.Where((BlockadeViewerRecord record) => record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Sample && ((_targetAnalysisGroup == _analysisGroups[0] && record.EventRecord.DePlot) || _targetAnalysisGroup != _analysisGroups[0])))
					{
						_filterSet = item.EventRecord.DeFilters;
						if (!item.EventRecord.DeFilterOn)
						{
							item.EventRecord.DeFilterOn = true;
							item.EventRecord.DeModified = true;
							flag = true;
						}
						bool inverted = item.EventRecord.DeFilterInverted;
						// With no filters the record is still marked filter-on, but none of its
						// blockades are excluded.
						if (_filterSet != null && _filterSet.Count >= 1)
						{
							foreach (SyvoVik.Blockade item2 in item.EventRecord.DeData.Where((SyvoVik.Blockade blockade) => FilterBlockade(blockade, inverted)))
							{
								item2.BlockadeIncludeInAnalysis = false;
							}
						}
					}
					// ContainsModifiedData is never set for the first group here, even when
					// records in it changed.
					if (_targetAnalysisGroup != _analysisGroups[0] && flag)
					{
						_targetAnalysisGroup.ContainsModifiedData = true;
					}
				}
				else if (PlotCount() == 1)
				{
					BlockadeViewerRecord currentRecord = _targetAnalysisGroup.CurrentRecord;
					// Calibration records are left untouched in the single-record path. Unlike the
					// group path, other non-Sample types are not skipped.
					if (currentRecord.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration)
					{
						return;
					}
					_filterSet = currentRecord.EventRecord.DeFilters;
					bool inverted = currentRecord.EventRecord.DeFilterInverted;
					if (_filterSet != null && _filterSet.Count > 0)
					{
						foreach (SyvoVik.Blockade item3 in currentRecord.EventRecord.DeData.Where((SyvoVik.Blockade blockade) => FilterBlockade(blockade, inverted)))
						{
							item3.BlockadeIncludeInAnalysis = false;
						}
					}
					// In the single-record path the record is marked filter-on after its blockades
					// are excluded, whether or not it has any filters.
					if (!currentRecord.EventRecord.DeFilterOn)
					{
						currentRecord.EventRecord.DeFilterOn = true;
						currentRecord.EventRecord.DeModified = true;
						flag = true;
					}
					if (_targetAnalysisGroup != _analysisGroups[0] && flag)
					{
						_targetAnalysisGroup.ContainsModifiedData = true;
					}
				}
				Console.WriteLine("here");
			}
			catch (Exception e)
			{
				HandleError("", e, false);
			}
		}
	}
}
