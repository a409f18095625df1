/*
 * Builds FastReport reports for the current record or the whole analysis group and shows them in a
 * shared preview dialog. Each Display method checks that there is data and turns off _multiplot
 * while it works. It refreshes the statistics, binds the data to a binding source, then picks or
 * loads a report template. It fills the report parameters through the Set helpers and renders the
 * Nevron charts into bitmaps for the report's picture objects. It then restores the view state and
 * opens _reportPreview modally. GetID finds the analysis group ID for a record's file, from the
 * open group or by reading the archive on disk.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using SyvoVik;
using System.Linq;
using SignalProcessor;
using System.IO;
using Cassandra.Framework;
using FastReport;
using FastReport.Format;
using Ionic.Zip;
using ProtoBuf;

namespace AlvoTo
{
	public partial class BlockadeViewer : DevComponents.DotNetBar.Office2007Form
	{
		/// <summary>
		/// Shows the extended report for the current record, with every histogram and scatter plot.
		/// The template is loaded fresh from GetReportFile each time and is disposed after the
		/// modal preview closes.
		/// </summary>
		public void DisplayExtendedReport()
		{
			try
			{
				if (DataRecordCount() > 0)
				{
					// Charts are drawn for the single current record, so multi-plot mode is
					// switched off here and restored after every chart has been rendered.
					bool priorMulti = _multiplot;
					_multiplot = false;

					UpdateStats();

					BlockadeViewerRecord data = _targetAnalysisGroup.CurrentRecord;

					// Signatures are only passed to the report when the group is signed. Otherwise
					// they are cleared on the record.
					data.Signatures = _targetAnalysisGroup.Signed ? _targetAnalysisGroup.Signatures : null;

					deBindingSource.DataSource = data;
					using (FastReport.Report report = new FastReport.Report())
					{
						string fName = GetReportFile("ExtendedReport", false);

						report.Load(fName);

						report.RegisterData(deBindingSource, "deBindingSource");

						// The preview window is created on first use and reused by every report
						// method after that.
						if (_reportPreview == null)
						{
							_reportPreview = new ReportViewer(Part11Compliant);
						}
						report.Preview = _reportPreview.previewControl;

						SetRecordDetails(data, report);
						SetSampleDetails(data, report);
						SetSizeDetails(data, report);
						SetDurationDetails(data, report);
						SetConcentrationDetails(data, report);
						SetRunStats(data, report);
						SetMeasurementSettings(data, report);
						SetAnalysisDetails(data, report);

						InitialiseSizeHistogram();
						DrawSizeHistogram();

						// Histograms are rendered at 704x331 and the scatter plots at 600x600 to
						// fit the template's picture boxes.
						Bitmap image = new Bitmap(704, 331);
						_sizeHistogram.ImageExporter.RenderToBitmap(image, false);

						PictureObject picture = report.FindObject("Size") as PictureObject;

						if (picture != null)
						{
							// The next chart is rendered inside this block, so `image` holds that
							// chart when the following FindObject runs.
							picture.Image = image;

							InitialiseDurationHistogram();
							DrawDurationHistogram();
							image = new Bitmap(704, 331);
							_durationHistogram.ImageExporter.RenderToBitmap(image, false);
						}

						picture = report.FindObject("Duration") as PictureObject;

						if (picture != null)
						{
							picture.Image = image;

							InitialiseFwhmHistogram();
							DrawFwhmHistogram();
							image = new Bitmap(704, 331);
							_fwhmHistogram.ImageExporter.RenderToBitmap(image, false);
						}

						picture = report.FindObject("FWHM") as PictureObject;

						if (picture != null)
						{
							picture.Image = image;

							InitialiseDurationvSizePlot();
							// A true result from the first draw triggers a second draw pass before
							// the plot is rendered.
							if (DrawdurationVsizePlot())
								DrawdurationVsizePlot();

							image = new Bitmap(600, 600);
							_durationVsizePlot.ImageExporter.RenderToBitmap(image, false);
						}

						picture = report.FindObject("SizeVDuration") as PictureObject;

						if (picture != null)
						{
							picture.Image = image;

							InitialiseFwhmSizePlot();
							if (DrawfwhmVsizePlot())
								DrawfwhmVsizePlot();

							image = new Bitmap(600, 600);
							_fwhmVsizePlot.ImageExporter.RenderToBitmap(image, false);
						}

						picture = report.FindObject("SizeVFWHM") as PictureObject;

						if (picture != null)
						{
							picture.Image = image;
						}

						// Restored before UpdateGraphs so that the on-screen charts are redrawn in
						// the user's own plot mode.
						_multiplot = priorMulti;

						SetWarnings(data, report);

						UpdateGraphs();

						report.Show();
						_reportPreview.ShowDialog();
					}
				}
			}
			catch (Exception ex)
			{
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Shows a group-wide report whose template is chosen by `name`, using only the records
		/// flagged DePlot.
		/// </summary>
		public void DisplayGroupReport(string name)
		{
			try
			{
				if (_targetAnalysisGroup == null)
				{
					return;
				}

				// Ensure all viable data is in the plot (so that size distribution histogram is drawn correctly)
				int validCount = 0;
				// Each plotted record gets its statistics refreshed. The count lets the method
				// stop early when nothing is plotted.
				foreach (var record in _targetAnalysisGroup.Data.Where(record => record.EventRecord.DePlot))
				{
					UpdateStats(record, false);
					validCount++;
				}

				if (validCount <= 0)
					return;

				_targetAnalysisGroup.Signatures = _targetAnalysisGroup.Signed ? _targetAnalysisGroup.Signatures : null;

				analysisGroupBindingSource.DataSource = _targetAnalysisGroup;
				analysisGroupBindingSource.ResetBindings(false);

				using (FastReport.Report report = new FastReport.Report())
				{
					string fName = GetReportFile(name, false);
					report.Load(fName);

					report.RegisterData(analysisGroupBindingSource, "analysisGroupBindingSource");

					report.Preview = _reportPreview.previewControl;

					// Labels and number formats for the Text9 and Text10 mean and mode fields
					// depend on calibration. Volume uses fL in E1 format, for example 1234.5 shows
					// as 1.2E+003. Micro mode uses µm with two decimals and other calibrated data
					// uses nm with no decimals. Uncalibrated data stays in nA with three decimals.
					if (AllPlotFilesCalibrated())
					{
						if (UseVolumeForSize) // Use Volume for size
						{
							report.SetParameterValue("MeanDiaText", "Mean Dia (fL)");
							report.SetParameterValue("ModeDiaText", "Mode Dia (fL)");
							var txtObj = (report.FindObject("Text9") as TextObject);
							if (txtObj != null)
							{
								txtObj.Format = new CustomFormat { Format = "E1" };
							}

							txtObj = (report.FindObject("Text10") as TextObject);
							if (txtObj != null)
							{
								txtObj.Format = new CustomFormat { Format = "E1" };
							}
						}
						else if (QMicro)		// Quantify for microparticles
						{
							report.SetParameterValue("MeanDiaText", "Mean Dia (µm)");
							report.SetParameterValue("ModeDiaText", "Mode Dia (µm)");
							(report.FindObject("Text9") as TextObject).Format = new CustomFormat { Format = "#0.00" };
							(report.FindObject("Text10") as TextObject).Format = new CustomFormat { Format = "#0.00" };
						}
						else
						{
							report.SetParameterValue("MeanDiaText", "Mean Dia (nm)");
							report.SetParameterValue("ModeDiaText", "Mode Dia (nm)");
							var txtObj = (report.FindObject("Text9") as TextObject);
							if (txtObj != null)
							{
								txtObj.Format = new CustomFormat { Format = "#0" };
							}

							txtObj = (report.FindObject("Text10") as TextObject);
							if (txtObj != null)
							{
								txtObj.Format = new CustomFormat { Format = "#0" };
							}
						}
					}
					else
					{
						report.SetParameterValue("MeanDiaText", "Mean Dia (nA)");
						report.SetParameterValue("ModeDiaText", "Mode Dia (nA)");
						var txtObj = (report.FindObject("Text9") as TextObject);
						if (txtObj != null)
						{
							txtObj.Format = new CustomFormat { Format = "#0.000" };
						}

						txtObj = (report.FindObject("Text10") as TextObject);
						if (txtObj != null)
						{
							txtObj.Format = new CustomFormat { Format = "#0.000" };
						}
					}

					// The size histogram is drawn with the concentration-fraction highlight for
					// the report. The checkbox is forced on here and switched back off afterwards
					// only if it had been off.
					bool needToRestore = false;
					if (!highlightConcentrationFractionCheckBox.Checked)
					{
						highlightConcentrationFractionCheckBox.Checked = true;
						needToRestore = true;
					}

					InitialiseSizeHistogram();
					DrawSizeHistogram();

					Bitmap image = new System.Drawing.Bitmap(704, 331);
					_sizeHistogram.ImageExporter.RenderToBitmap(image, false);

					(report.FindObject("Size") as PictureObject).Image = image;

					if (needToRestore)
						highlightConcentrationFractionCheckBox.Checked = false;

					SetGroupWarnings(report);

					report.Show();
					_reportPreview.ShowDialog();
				}
			}
			catch (Exception ex)
			{ 
				HandleError("Group Report", ex, false, false);
			}
		}

		/// <summary>
		/// Shows the size and concentration report for the current record, using the preloaded
		/// sizeConc or sizeConcMulti report objects.
		/// </summary>
		public void DisplaySizeConcReport()
		{
			try
			{
				FastReport.Report report = sizeConc;

				if (DataRecordCount() > 0)
				{
					bool priorMulti = _multiplot;
					_multiplot = false;

					UpdateStats();

					BlockadeViewerRecord data = _targetAnalysisGroup.CurrentRecord;

					data.Signatures = _targetAnalysisGroup.Signed ? _targetAnalysisGroup.Signatures : null;

					// TrimEnd removes any trailing run of these letters, in either case, from the
					// executable folder before "Reports\\" is added to it. It strips characters, not
					// a whole word, so any folder name ending in these letters is shortened.
					var trimStartingValues = new[] { 'r','l','a','s','d','e','b','u','g','i','n','R','L','A','S','D','E','B','U','G','I','N' };

					string fileName = "";
					// More than one calibration file selects the multi-file layout. In Part 11
					// mode a template file is loaded instead of using the preloaded report object.
					if (data.EventRecord.DeCalibrationFiles != null && data.EventRecord.DeCalibrationFiles.Count > 1)
					{
						if (Part11Compliant)
                        {
							fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath).TrimEnd(trimStartingValues), "Reports\\sizeconc_multi_p11.frx");
                        }
							
						else
						{
							report = sizeConcMulti;
						}
							
					}
					else if (Part11Compliant)
                    {
						fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath).TrimEnd(trimStartingValues), "Reports\\sizeconc_p11.frx");
                    }
						
					else
					{
						report = sizeConc;
					}
						
					deBindingSource.DataSource = data;
					
					// Loading replaces the template inside the chosen report object, which is the
					// preloaded sizeConc or sizeConcMulti instance rather than a new one.
					if (Part11Compliant && !string.IsNullOrEmpty(fileName)) 
						report.Load(fileName);
					
					
					if (_reportPreview == null)
                    {
						_reportPreview = new ReportViewer(Part11Compliant);
                    }
					report.Preview = _reportPreview.previewControl;

					SetRecordDetails(data, report);
					SetSampleDetails(data, report);
					SetSizeDetails(data, report);
					SetConcentrationDetails(data, report);
					SetRunStats(data, report);
					SetAnalysisDetails(data, report);
					SetCalibrationDetails(data, report);
					SetMeasurementSettings(data, report);

					InitialiseSizeHistogram();
					DrawSizeHistogram();

					Bitmap image = new Bitmap(704, 331);
					_sizeHistogram.ImageExporter.RenderToBitmap(image, false);
					(report.FindObject("Size") as PictureObject).Image = image;

					_multiplot = priorMulti;

					UpdateGraphs();

					report.Show();
					_reportPreview.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				// The error is shown to the user directly before it is also passed to HandleError.
				MessageBoxEx.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Shows the standard report for the current record, with the size histogram and the
		/// duration versus size plot.
		/// </summary>
		public void DisplayLegacyReport()
		{
			try
			{
				if (DataRecordCount() > 0)
				{
					bool priorMulti = _multiplot;
					_multiplot = false;

					UpdateStats();

					BlockadeViewerRecord data = _targetAnalysisGroup.CurrentRecord;

					data.Signatures = _targetAnalysisGroup.Signed ? _targetAnalysisGroup.Signatures : null;

					deBindingSource.DataSource = data;

					// Gives the same folder base as the size and concentration report. For
					// example, C:\App\bin\Release is trimmed to C:\App\bin\, giving
					// C:\App\bin\Reports\standard_p11.frx.
					var trimStartingValues = new[] { 'r', 'l', 'a', 's', 'd', 'e', 'b', 'u', 'g', 'i', 'n', 'R', 'L', 'A', 'S', 'D', 'E', 'B', 'U', 'G', 'I', 'N' };
					bool isMultiFile = false;
					FastReport.Report report = standard;
					string fileName = "";
                    if (data.EventRecord.DeCalibrationFiles != null && data.EventRecord.DeCalibrationFiles.Count > 1)
                    {
						if (Part11Compliant)
						{
							fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath).TrimEnd(trimStartingValues), "Reports\\standard_multi_p11.frx");
						}
						else
						{
							report = standardMulti;
						}
							
						// Marks multi-file reports so that the per-file calibration details are
						// left out further down.
						isMultiFile = true;
                    }
					else if (Part11Compliant)
					{
						fileName = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath).TrimEnd(trimStartingValues), "Reports\\standard_p11.frx");
					}
					else
					{
						report = standard;
					}


					if (Part11Compliant && !string.IsNullOrEmpty(fileName)) 
						report.Load(fileName);
					
					if (_reportPreview == null)
                    {
						_reportPreview = new ReportViewer(Part11Compliant);
                    }
					report.Preview = _reportPreview.previewControl;

					SetRecordDetails(data, report);
					SetSampleDetails(data, report);
					SetSizeDetails(data, report);
					SetDurationDetails(data, report);
					SetConcentrationDetails(data, report);
					SetRunStats(data, report);
					if (!isMultiFile)
						SetCalibrationDetails(data, report);
					SetMeasurementSettings(data, report);
					SetAnalysisDetails(data, report);

					InitialiseSizeHistogram();
					DrawSizeHistogram();
					
					Bitmap image = new Bitmap(704, 331);
					_sizeHistogram.ImageExporter.RenderToBitmap(image, false);
					(report.FindObject("Size") as PictureObject).Image = image;

					InitialiseDurationvSizePlot();
					if (DrawdurationVsizePlot())
						DrawdurationVsizePlot();

					image = new Bitmap(600, 600);
					_durationVsizePlot.ImageExporter.RenderToBitmap(image, false);
					(report.FindObject("Plot") as PictureObject).Image = image;

					_multiplot = priorMulti;

					// Statistics are computed again now that _multiplot is restored, so the view
					// matches the user's plot mode again.
					UpdateStats();
					UpdateGraphs();

					report.Show();
					_reportPreview.ShowDialog();
				}
			}
			catch (Exception ex)
			{
				HandleError("", ex, false);
			}
		}

		/// <summary>
		/// Any failure while reading the event record is reported as "Does not exist".
		/// </summary>
		private string GetID(BlockadeViewerRecord data)
		{
			try
			{
				return GetID(data.EventRecord);
			}
			catch
			{
				return ("Does not exist");
			}
		}

		private string GetID(DetectedEventRecord data)
		{
			try
			{
				// Both sides join the full path with the file name. A match means the record comes
				// from the currently open group, whose ID is returned without touching the disk.
				if (System.IO.Path.GetFullPath(data.DeFileName) + System.IO.Path.GetFileName(data.DeFileName) ==
					System.IO.Path.GetFullPath(_targetAnalysisGroup.FileName) +
					System.IO.Path.GetFileName(_targetAnalysisGroup.FileName))
				{
					return _targetAnalysisGroup.ID.ToString();
				}
				else if (System.IO.File.Exists(data.DeFileName) && System.IO.Path.GetExtension(data.DeFileName).ToLower() == ".idax")
				{
					using (var zip = ZipFile.Read(data.DeFileName))
					{
						zip.UseZip64WhenSaving = Zip64Option.Always;
						zip.Encryption = EncryptionAlgorithm.WinZipAes256;
						// The archive is opened with a fixed password. The first .igfx2 entry is
						// then extracted with moo into memory.
						zip.Password = "ZIP_PASSWORD_PLACEHOLDER";
						var list = zip.SelectEntries("*.igfx2");
						if (list.Count > 0)
						{
							using (var ms = new MemoryStream())
							{
								var entry = list.ElementAt(0);
								entry.ExtractWithPassword(ms, this.moo);

								// The stream is rewound so that protobuf deserialisation starts
								// from the first extracted byte.
								ms.Seek(0, SeekOrigin.Begin);
								AnalysisGroup aGroup = Serializer.Deserialize<AnalysisGroup>(ms);

								return aGroup.ID.ToString();
							}
						}
					}
				}
			}
			catch
			{
			}
			// Reached when nothing matched, when the archive has no .igfx2 entry, or when any step
			// threw an exception.
			return ("Does not exist");
		}

		/// <summary>
		/// Writes the analysis model settings into report parameters. It returns without setting
		/// any of them when the record has no model.
		/// </summary>
		private void SetAnalysisDetails(BlockadeViewerRecord data, FastReport.Report report)
		{
			if (data.AnalysisModel == null)
				return;

			SettingsModel model = data.AnalysisModel;

			// "Yes" needs both extraction and resistive-blockade detection to be enabled. Either
			// flag off gives "No".
			if (model.ExtractBlockades && model.DetectResistiveBlockades)
				report.SetParameterValue("AnalysisExtractBlockades", "Yes");
			else
				report.SetParameterValue("AnalysisExtractBlockades", "No");

			report.SetParameterValue("AnalysisWindow", string.Format("{0:##0} ms", model.AnalysisWindowSize));

			// The RMS threshold only applies to the RMS model. The magnitude-threshold model
			// reports it as N/A.
			if (model.ModelType == ModelType.EmaThreshold)
			{
				report.SetParameterValue("AnalysisModelType", "Magnitude Threshold");
				report.SetParameterValue("AnalysisRMSThreshold", "N/A");
			}
			else
			{
				report.SetParameterValue("AnalysisModelType", "RMS Threshold");
				report.SetParameterValue("AnalysisRMSThreshold", string.Format("{0:#0} xRMS", model.RmsThreshold));
			}

			// Durations are scaled by 1000 before the ms label is added. For example, 0.0025
			// becomes "2.50 ms".
			report.SetParameterValue("DurationMax", string.Format("{0:0.00} ms", (model.MaximumResistiveDuration * 1000)));
			report.SetParameterValue("DurationMin", string.Format("{0:0.00} ms", (model.MinimumResistiveDuration * 1000)));

			report.SetParameterValue("MagnitudeMax", string.Format("{0:0.00} nA", model.MaximumResistiveMagnitude));
			report.SetParameterValue("MagnitudeMin", string.Format("{0:0.00} nA", model.MinimumResistiveMagnitude));

		}

		/// <summary>
		/// Fills the sample, device and calibration parameters shared by the reports. As a side
		/// effect it can change the record's Assistant value.
		/// </summary>
		private void SetBasicSampleDetails(BlockadeViewerRecord data, FastReport.Report report)
		{
			string mmd;

			// Record times before 2010 are shown as N/A. The same text goes into both the mmd and
			// MeasurementDate parameters.
			if (data.EventRecord.DeSampleRecord.SrRecordTime.Year >= 2010)
				mmd = string.Format("{0:f}", data.EventRecord.DeSampleRecord.SrRecordTime);
			else
				mmd = "N/A";

			report.SetParameterValue("mmd", mmd);
			report.SetParameterValue("MeasurementDate", mmd);

			report.SetParameterValue("Investigation", data.EventRecord.DeExperiment);
			report.SetParameterValue("SampleLabel", data.EventRecord.DeSampleName);
			report.SetParameterValue("Electrolyte", data.EventRecord.DeElectrolyteId);
			report.SetParameterValue("DilutionFactor", string.Format("{0:0}", data.EventRecord.DeDilution));

			// Pressure in Pa is shown as a whole number, and in cm H2O with one decimal.
			if (data.EventRecord.DeSampleRecord.PressureIsPa)
			{
				report.SetParameterValue("PressureLabel", "Pressure (Pa)");
				report.SetParameterValue("pressure", string.Format("{0:0}", data.EventRecord.DePressure));
			}
			else
			{
				report.SetParameterValue("PressureLabel", "Pressure (cm H20)");
				report.SetParameterValue("pressure", string.Format("{0:0.0}", data.EventRecord.DePressure));
			}

			report.SetParameterValue("nanoporeID", data.EventRecord.DeAperture);
			report.SetParameterValue("nanoporeType", data.EventRecord.DePartNumber);

			report.SetParameterValue("softwareVersion", Application.ProductVersion);
			// Qnano devices always report no capture assistant. This value is written back onto
			// the record itself, not just into the report.
			if (data.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qnano)
				data.Assistant = AssistantType.None;

			report.SetParameterValue("captureAssistant", data.Assistant);

			string goldStandard = "no";
			if (CurrentGroupIsGoldStandard)
				goldStandard = "yes";

			report.SetParameterValue("goldStandard", goldStandard);

			// Without calibration, the parameter holds just this label.
			string calibrationIDs = "Calibration sample ID(s):";
			if (data.EventRecord.DeCalibrated)
			{
                if (data.EventRecord.DeCalibrationFiles != null && data.EventRecord.DeCalibrationFiles.Count > 0)
                {
					// Each calibration file name is appended with "; " and the final two
					// characters are then cut off. For files A and B this gives "Calibration
					// sample ID(s):A; B".
					calibrationIDs = data.EventRecord.DeCalibrationFiles.Aggregate(calibrationIDs, (current, calfile) => current + (calfile.DeName + "; "));
					calibrationIDs = calibrationIDs.Substring(0,calibrationIDs.Length-2);
				}
				else if (data.EventRecord.DeCalibrationFile != null)
                {
					// The single calibration file is only used when the list is null or empty. Its
					// name is appended directly after the colon.
					calibrationIDs += data.EventRecord.DeCalibrationFile.DeName;
				}
					
			}
				
			report.SetParameterValue("calibrationIds", calibrationIDs);
			report.SetParameterValue("notes", data.EventRecord.DeNotes);
		}
	}
}
