/*
 * Exports the data behind the blockade viewer's plots as CSV, and copies a record's raw recording
 * out of its archive file. exportClick asks for a target file and opens the shared _output writer.
 * It then compares CurrentEditChart by identity with each chart field and hands the writer to one
 * exporter. Each plot exporter writes only CurrentRecord when PlotCount() is 1, or else every
 * record flagged DePlot, numbering each written record with a running count. ExportCurrentRawData
 * chooses a target file and queues ExportCsvData or ExportIrbdData on the thread pool with an
 * ExportProcessObject that carries the record, the target path and a progress window, which is
 * shown modally while the worker runs. Plot files pick their field separator from the current
 * culture's decimal mark.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Threading;
using DevComponents.DotNetBar;
using SyvoVik;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using SyvoVik.aData;
using SyvoVik.aData.Dialogs;
using SignalProcessor;
using SignalProcessor.IO;
using System.IO;
using Point = System.Drawing.Point;


namespace AlvoTo
{
    /// <summary>
    /// The Blockade viewer window.
    /// </summary>
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Writes charge histogram data in .csv format to filestream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportChargeHistCsv(StreamWriter _output)
        {
            // The single-plot case exports CurrentRecord without checking its DePlot flag. When
            // PlotCount() returns zero, neither branch runs and the file that exportClick already
            // created stays empty.
            if (PlotCount() == 1)
            {
                var plottedRecord = _targetAnalysisGroup.CurrentRecord;
                // CheckHistograms is called on the record before BvrChargeHistogram is read. Every
                // histogram exporter in this file keeps that order, so a change here must keep it
                // too.
                CheckHistograms(plottedRecord);
                var hist = plottedRecord.BvrChargeHistogram;
                WriteHistogramData(_output, hist, plottedRecord, plottedRecord.EventRecord.DeLabel, 1);
            }
            else if (PlotCount() > 1)
            {
                // count is passed as the data-set number and advances only for records actually
                // written. With A plotted, B not plotted and C plotted, A is written as set 1 and
                // C as set 2, so the numbers stay consecutive.
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                    {
                        CheckHistograms(eventRecord);
                        WriteHistogramData(_output, eventRecord.BvrChargeHistogram, eventRecord,
                            eventRecord.EventRecord.DeLabel, count++);
                    }
                }
            }
        }


        /// <summary>
        /// Writes charge vs duration data in .csv format to filestream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportChargevDurationCsv(StreamWriter _output)
        {
            // This uses the same single/multi split as the histogram exports, but the scatter data
            // is written straight from the record without a CheckHistograms call.
            if (PlotCount() == 1)
            {
                var eventRecord = _targetAnalysisGroup.CurrentRecord;
                WriteChargevDurationData(_output, eventRecord, 1);
            }
            else if (PlotCount() > 1)
            {
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                        WriteChargevDurationData(_output, eventRecord, count++);
                }
            }
        }


        /// <summary>
        /// Writes charge vs size data in .csv format to filestream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportChargevSizeCSV(StreamWriter _output)
        {
            if (PlotCount() == 1)
            {
                var eventRecord = _targetAnalysisGroup.CurrentRecord;


                WriteChargevSizeData(_output, eventRecord, 1);
            }
            else if (PlotCount() > 1)
            {
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                        WriteChargevSizeData(_output, eventRecord, count++);
                }
            }
        }

        /// <summary>
        /// Calls appropriate export method for plot component last clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void exportClick(object sender, EventArgs e)
        {
            // fileName is declared outside the try so that the UnauthorizedAccessException handler
            // can show the folder of the chosen path. It is still empty if the failure happens
            // before the dialog returns.
            var fileName = "";
            try
            {
                // saveFileDialog1 is also configured by the raw and duration exports, so the name
                // and filter are reset here before every use.
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = "CSV | *.csv";

                // A cancelled dialog returns from inside the try, so the finally block still calls
                // CloseOutput.
                if (saveFileDialog1.ShowDialog() != DialogResult.OK) return;
                fileName = saveFileDialog1.FileName;
                // Any name whose extension is not exactly ".csv" gets ".csv" appended: "results"
                // becomes "results.csv" and "results.txt" becomes "results.txt.csv".
                if (Path.GetExtension(fileName) != ".csv")
                    fileName += ".csv";
                // CloseOutput is called before _output is reassigned, so a writer left in the
                // field from an earlier export is dealt with before its reference is overwritten.
                CloseOutput();
                // FileMode.Create truncates an existing file. Because the writer sits on a
                // BufferedStream, rows reach the disk only as the buffers are flushed.
                _output =
                    new StreamWriter(new BufferedStream(new FileStream(fileName, FileMode.Create, FileAccess.Write)));
                // The charts are tested by object identity in this order and the first match wins.
                // A chart not listed here, or a null CurrentEditChart, falls through to
                // ExportGenericHistogramData.
                if (ReferenceEquals(CurrentEditChart, _sizeHistogram))
                    ExportSizeHistCsv(_output);
                else if (ReferenceEquals(CurrentEditChart, _durationHistogram))
                    ExportDurationHistCsv(_output);
                else if (ReferenceEquals(CurrentEditChart, _fwhmHistogram))
                    ExportFwhmHistCsv(_output);
                else if (ReferenceEquals(CurrentEditChart, _chargeHistogram))
                    ExportChargeHistCsv(_output);
                else if (ReferenceEquals(CurrentEditChart, _durationVsizePlot))
                    ExportSizevDurationCSV(_output);
                else if (ReferenceEquals(CurrentEditChart, _fwhmVsizePlot))
                    ExportSizevFwhmCsv(_output);
                else if (ReferenceEquals(CurrentEditChart, _durationVFwhmPlot))
                    ExportDurationvFwhm(_output);
                else if (ReferenceEquals(CurrentEditChart, _durationvChargePlot))
                    ExportChargevDurationCsv(_output);
                else if (ReferenceEquals(CurrentEditChart, _chargevSizePlot))
                    ExportChargevSizeCSV(_output);
                else if (ReferenceEquals(CurrentEditChart, _particleRatePlot))
                    ExportPlotRateCsv(_output);
                else if (ReferenceEquals(CurrentEditChart, _meanSizeRatePlot))
                    ExportMeanSizeRatePlotCsv(_output);
                else if (ReferenceEquals(CurrentEditChart, _meanDurationRatePlot))
                    ExportMeanDurationRatePlotCsv(_output);
                else if (ReferenceEquals(CurrentEditChart, _zoomTracePlot))
                    ExportZoomTracePlotCsv(_output);
                else
                    ExportGenericHistogramData(_output);

                // Usage is reported only after the chosen exporter returned without throwing, and
                // only when the CollectImprovementData setting is on.
                if (Properties.Settings.Default.CollectImprovementData)
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.BlockadeViewerExport.ToString());
            }
            catch (UnauthorizedAccessException)
            {
                // A read-only or permission-denied target gets this specific message. Any other
                // exception goes to the general handler below.
                MessageBoxEx.Show(
                    "The application cannot save to the current file location (" + Path.GetDirectoryName(fileName) +
                    ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location",
                    "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                // The user first sees the exception message, and then HandleError receives the
                // exception with an empty context string and false as its third argument.
                MessageBoxEx.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                HandleError("", ex, false);
            }
            finally
            {
                CloseOutput();
            }
        }

        /// <summary>
        /// Exports the raw data to .CSV format.
        /// </summary>
        /// <param name="data">The data.</param>
        private void ExportCsvData(object data)
        {
            // exportobj is declared before the try so that the finally block can end the status
            // window. It stays null if the cast below fails, and then End is not called.
            ExportProcessObject exportobj = null;
            try
            {
                // The parameter is typed object because ThreadPool.QueueUserWorkItem passes its
                // state through a WaitCallback. Any other object makes the method return at once.
                var edata = data as ExportProcessObject;
                if (edata == null) return;
                exportobj = edata;
                exportobj.StatusWindow.Begin();
                // The window is put into marquee mode because neither export path below reports
                // how much of the work is done.
                exportobj.StatusWindow.SetMarquee(true);

                exportobj.StatusWindow.SetText("Exporting CSV Data");
                exportobj.StatusWindow.SetTitle("Export");

                var fileName = exportobj.Record.ArchiveFile;
                // The record's archive is opened as an existing SolFS storage with a page size of
                // 1024*64 = 65536 bytes. Any exception from opening it ends in the catch below.
                using (var solEnv = new SolFS.SolFSStorage {FileName = fileName, PageSize = 1024*64})
                {
                    solEnv.Open(SolFS.StorageOpenMode.omOpenExisting);
                    // The stored entry is named by RawFile, falling back to SrFileName when
                    // RawFile is null. ExportIrbdData picks its entry by the same rule.
                    var entryName =
                        exportobj.Record.EventRecord.DeSampleRecord.RawFile                     
                        ?? exportobj.Record.EventRecord.DeSampleRecord.SrFileName;

                    if (solEnv.FileExists(entryName))
                    {
                        // Entries whose extension contains "vcax" are converted sample by sample
                        // in this method. Any other entry is handed as a stream to
                        // EnigmaDataStreamRecorder.OutputToCSV.
                        if (Path.GetExtension(entryName).Contains("vcax"))
                        {
                            //extract to temp



                            string tempFile = Path.Combine(FileProcessor.GetTempDirectory(), "temp.vcax");
                            // The entry is copied to a fixed temp.vcax in the temp directory
                            // because DataReader is constructed from a file path. A copy left from
                            // an earlier export is deleted before the new one is written.
                            if (File.Exists(tempFile))
                                File.Delete(tempFile);
                            using (var sStream = new SolFS.SolFSStream(solEnv, entryName, false, true, false, true, true, "", SolFS.SolFSEncryption.ecNone, 0))
                            {
                                using (FileStream fs = File.Create(tempFile))
                                {
                                    sStream.CopyTo(fs);
                                }
                            }
                            //process temp
                            if (File.Exists(exportobj.ExportFile))
                                File.Delete(exportobj.ExportFile);
                            // The previous target file, if one existed, has just been deleted, and
                            // the reader now works on the extracted temporary copy.
                            using (DataReader dr = new DataReader(tempFile))
                            {
                                double timeStep = 1;
                                // The step is the reciprocal of SampleRate*1000. With SampleRate
                                // 50 this is 1/50000 = 0.00002 s, so successive rows read 0,
                                // 0.00002, 0.00004 and so on.
                                double? timeStepSec = 1.0 / ((dr.Settings.VcaSettings.SampleRate * 1000d));
                                using (var output = File.CreateText(exportobj.ExportFile))
                                {
                                    // i counts samples from zero. Because i++ is a post-increment,
                                    // the first row's time is 0 and sample n gets n times the
                                    // step.
                                    uint i = 0;

                                    // This header and the rows below always use a comma, unlike
                                    // the plot exporters, which choose their separator from the
                                    // culture.
                                    output.WriteLine("Time(s) , Current (nA)");
                                    foreach (float data1 in dr.Data)
                                    {
                                        // The assignment expression turns the uint index into a
                                        // double before it is multiplied. timeStepSec is a
                                        // double?, so the product is printed as its value.
                                        output.WriteLine(string.Format("{0},{1}", timeStepSec * (timeStep = i++), data1));
                                    }
                                }
                            }

                        }
                        else
                        {
                            // The entry stream is passed unread to OutputToCSV, which produces
                            // exportobj.ExportFile itself.
                            var dataStream = new SolFS.SolFSStream(solEnv, entryName, false, true, false, true, true, "", SolFS.SolFSEncryption.ecNone, 0);
                            var ec = new EnigmaDataStreamRecorder();
                            ec.OutputToCSV(dataStream, exportobj.ExportFile);
                        }
                    }
                    else
                    {
                        // A missing entry is reported from this worker thread, and no export file
                        // is created in that case.
                        MessageBoxEx.Show("No Raw Data File Exists for this record", "No Raw Data", MessageBoxButtons.OK,
                                          MessageBoxIcon.Information);
                    }
                }
            }
            catch(Exception ex)
            {
                // Any exception, from opening the archive, copying the entry or reading the
                // temporary file, ends here and its message is shown.
                MessageBoxEx.Show("Export Failed: " + ex.Message, "Export Error", MessageBoxButtons.OK,
                                  MessageBoxIcon.Information);
            }
            finally
            {
                // End is called on every path once the cast succeeded, failures included, so the
                // status window begun above is always ended.
                if (exportobj != null) exportobj.StatusWindow.End();
            }
        }


        /// <summary>
        /// Exports the current blockade duration data to .CSV format.
        /// </summary>
        private void ExportCurrentBlockadeDurationData()
        {
            // With no analysis group, nothing is shown. The ?. chains below then cope with a
            // missing CurrentRecord, EventRecord or label when choosing defaults.
            if (_targetAnalysisGroup == null) return;

            saveFileDialog1.DefaultExt = ".csv";

            // Two filters are offered: CSV and all files. With AddExtension false, the name is
            // used exactly as typed and DefaultExt is not appended.
            saveFileDialog1.Filter = "CSV File|*.csv" + "| All files |*.*";
            saveFileDialog1.FilterIndex = 0;
            saveFileDialog1.CheckFileExists = false;
            saveFileDialog1.OverwritePrompt = true;
            saveFileDialog1.AddExtension = false;
            // A record labelled "RunA" proposes "RunA_BlockadeDurationData.csv". Without a label,
            // the plain "BlockadeDurationData.csv" is offered.
            string fileName = _targetAnalysisGroup?.CurrentRecord?.EventRecord?.DeLabel != null ?
                _targetAnalysisGroup.CurrentRecord.EventRecord.DeLabel + "_BlockadeDurationData.csv" :
                "BlockadeDurationData.csv";
            saveFileDialog1.FileName = fileName;
            // The dialog starts in the folder that holds the record's archive whenever an archive
            // path is known.
            if (_targetAnalysisGroup?.CurrentRecord?.ArchiveFile != null)
            saveFileDialog1.InitialDirectory = Path.GetDirectoryName(_targetAnalysisGroup.CurrentRecord.ArchiveFile);
            if (saveFileDialog1.ShowDialog(this) != DialogResult.OK) return;

            // The file is written by FileProcessor.OutputBlockadeDurationData on the calling
            // thread, unlike the raw exports, which run on the thread pool.
            FileProcessor.OutputBlockadeDurationData(_targetAnalysisGroup.CurrentRecord, saveFileDialog1.FileName);
        }


        /// <summary>
        /// Exports the current raw data to .IRBD format.
        /// </summary>
        private void ExportCurrentRawData()
        {
            // Usage is reported as soon as the command starts, before the dialog, so cancelled
            // exports are counted as well.
            if (Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(Features.CurrentRawDataExport.ToString());

            // && binds tighter than ||, so this is true when either RawFile or SrFileName is
            // non-null and has an extension containing "vcax". That decides which raw-format
            // filter comes first.
            if ( _targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.RawFile != null &&
                Path.GetExtension(_targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.RawFile).Contains("vcax") ||
                _targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.SrFileName != null &&
                Path.GetExtension(_targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.SrFileName).Contains("vcax"))
            {
                saveFileDialog1.DefaultExt = ".csv";
                saveFileDialog1.Filter = "Exoid Raw Data File|.vcax|CSV File|.csv";

            }
            else
            {
                saveFileDialog1.DefaultExt = ".irbd";
                saveFileDialog1.Filter = "Belvonia Raw Data File|.irbd" + "|CSV File|.csv";
            }
            
            // The overwrite prompt is off because an existing file is refused outright further
            // down rather than confirmed.
            saveFileDialog1.CheckFileExists = false;
            saveFileDialog1.OverwritePrompt = false;
            saveFileDialog1.AddExtension = false;
            if (saveFileDialog1.ShowDialog(this) != DialogResult.OK) return;
                var fileToCreate = saveFileDialog1.FileName;
                // The extension is lower-cased, so a name typed as "RUN.CSV" still takes the CSV
                // path below.
                var fileExt = Path.GetExtension(fileToCreate).ToLowerInvariant();

                // When no extension was typed, FilterIndex 1 (the first filter) maps to the raw
                // extension of the filter set offered (".vcax" or ".irbd") and any other index to
                // ".csv".
                if (string.IsNullOrEmpty(fileExt))
                {
                    // Derive the extension from the selected filter when the user did not type one.
                    fileExt = saveFileDialog1.FilterIndex == 1 ? saveFileDialog1.Filter.Split('|')[1] : ".csv";
                    // For example, typing "run7" with the second filter selected gives FilterIndex
                    // 2, so fileExt becomes ".csv" and the file to create is "run7.csv".
                    fileToCreate = Path.ChangeExtension(fileToCreate, fileExt);
                }

                // The check runs on the final name, after any extension was added, so neither
                // export ever overwrites an existing file.
                if (File.Exists(fileToCreate))
                {
                    MessageBoxEx.Show("This File already exists, cannot overwrite an existing file",
                                      "File Already exists", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                
                if (!string.IsNullOrEmpty(fileExt))
                {
                    // Only ".csv" goes to ExportCsvData. Every other extension, including ".vcax",
                    // ".irbd" or one typed by hand, goes to ExportIrbdData, which copies the
                    // stored bytes unchanged.
                    if (fileExt == ".csv")
                    {
                        // The progress window is placed 100 pixels right of and below the viewer.
                        // StartPosition Manual lets the DesktopLocation set below take effect.
                        var status = new ProgressWindow { Left = Location.X + 100, Top = Location.Y + 100 };
                        status.ButtonVisible(false);
                        var exobj = new ExportProcessObject(_targetAnalysisGroup.CurrentRecord, fileToCreate, status);

                        // The work is queued before ShowDialog because ShowDialog blocks this
                        // thread while the window is open. The worker receives exobj as its state
                        // and drives the window through StatusWindow.
                        ThreadPool.QueueUserWorkItem(ExportCsvData, exobj);
                        status.StartPosition = FormStartPosition.Manual;
                        status.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                        status.ShowDialog();
                    }
                    else
                    {
                        // This is the same set-up as the CSV branch and differs only in the worker
                        // method that is queued.
                        var status = new ProgressWindow {Left = Location.X + 100, Top = Location.Y + 100};
                        status.ButtonVisible(false);
                        var exobj = new ExportProcessObject(_targetAnalysisGroup.CurrentRecord, fileToCreate, status);

                        ThreadPool.QueueUserWorkItem(ExportIrbdData, exobj);
                        status.StartPosition = FormStartPosition.Manual;
                        status.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                        status.ShowDialog();
                    }
                }
            else
            {
                MessageBoxEx.Show("Invalid File Type (derived from file extension)", "Export Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Writes Duration Histogram Data in Csv File Format to output stream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportDurationHistCsv(StreamWriter _output)
        {
            // Duration histogram export follows the charge histogram pattern and reads
            // BvrDurationHistogram only after CheckHistograms.
            if (PlotCount() == 1)
            {
                var eventRecord = _targetAnalysisGroup.CurrentRecord;
                CheckHistograms(eventRecord);
                var histogram = eventRecord.BvrDurationHistogram;
                WriteHistogramData(_output, histogram, eventRecord, eventRecord.EventRecord.DeLabel, 1);
            }
            else if (PlotCount() > 1)
            {
                var index = 0;
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                    {
                        CheckHistograms(eventRecord);
                        var histogram = eventRecord.BvrDurationHistogram;
                        WriteHistogramData(_output, histogram, eventRecord, eventRecord.EventRecord.DeLabel, count++);
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Writes duration vs FWHM data in .csv format to filestream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportDurationvFwhm(StreamWriter _output)
        {
            // Duration against FWHM scatter export: CurrentRecord alone, or every DePlot record
            // numbered by count.
            if (PlotCount() == 1)
            {
                var eventRecord = _targetAnalysisGroup.CurrentRecord;
                WritedurationVFWHMData(_output, eventRecord, 1);
            }
            else if (PlotCount() > 1)
            {
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                        WritedurationVFWHMData(_output, eventRecord, count++);
                }
            }
        }

        /// <summary>
        /// Writes FWHM Histogram Data in Csv File Format to output stream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportFwhmHistCsv(StreamWriter _output)
        {
            // FWHM histogram export. Data sets are numbered as in the charge histogram export,
            // counting only plotted records.
            if (PlotCount() == 1)
            {
                var plottedRecord = _targetAnalysisGroup.CurrentRecord;
                CheckHistograms(plottedRecord);
                var hist = plottedRecord.BvrFwhmHistogram;
                WriteHistogramData(_output, hist, plottedRecord, plottedRecord.EventRecord.DeLabel, 1);
            }
            else if (PlotCount() > 1)
            {
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                    {
                        CheckHistograms(eventRecord);
                        WriteHistogramData(_output, eventRecord.BvrFwhmHistogram, eventRecord,
                            eventRecord.EventRecord.DeLabel, count++);
                    }
                }
            }
        }

        /// <summary>
        /// Exports the generic histogram data.
        /// </summary>
        /// <param name="output">The output.</param>
        private void ExportGenericHistogramData(StreamWriter output)
        {
            // This is reached from exportClick for any chart that no field matched by identity,
            // and all writing is delegated to WriteChartHistogramData.
            WriteChartHistogramData(output);
        }


        /// <summary>
        /// Exports the raw data to .IRBD format.
        /// </summary>
        /// <param name="data">The data.</param>
        private void ExportIrbdData(object data)
        {
            // Start-up matches ExportCsvData: object state from the thread pool, a status window
            // in marquee mode, and the entry named by RawFile or else SrFileName.
            ExportProcessObject exportobj = null;
            try
            {
                var edata = data as ExportProcessObject;
                if (edata == null) return;
                exportobj = edata;
                exportobj.StatusWindow.Begin();
                exportobj.StatusWindow.SetMarquee(true);

                exportobj.StatusWindow.SetText("Exporting Raw Data");
                exportobj.StatusWindow.SetTitle("Export");

                var fileName = exportobj.Record.ArchiveFile;
                using (var solEnv = new SolFS.SolFSStorage {FileName = fileName, PageSize = 1024*64})
                {
                    solEnv.Open(SolFS.StorageOpenMode.omOpenExisting);
                    var entryName = exportobj.Record.EventRecord.DeSampleRecord.RawFile ?? exportobj.Record.EventRecord.DeSampleRecord.SrFileName;
                    if (solEnv.FileExists(entryName))
                    {
                        // The entry is copied byte for byte into ExportFile. File.Create truncates
                        // an existing file, and both streams are disposed by the using statements
                        // even if the copy throws.
                        using (var sStream = new SolFS.SolFSStream(solEnv, entryName, false, true, false, true, true, "", SolFS.SolFSEncryption.ecNone, 0))
                        using (var fs = File.Create(exportobj.ExportFile))
                        {
                            sStream.CopyTo(fs);
                        }
                    }
                    else
                    {
                        MessageBoxEx.Show("No Raw Data File Exists for this record", "No Raw Data", MessageBoxButtons.OK,
                                          MessageBoxIcon.Information);
                    }
                }
            }
            catch
            {
                // Every exception ends here with a fixed message that gives no details.
                MessageBoxEx.Show("Export Failed", "Export Error", MessageBoxButtons.OK,
                                  MessageBoxIcon.Information);
            }
            finally
            {
                if (exportobj != null) exportobj.StatusWindow.End();
            }
        }

        /// <summary>
        /// Writes mean duration rate plot data in .csv format to filestream
        /// </summary>
        /// <param name="output"></param>
        private void ExportMeanDurationRatePlotCsv(StreamWriter output)
        {
            // MeanDurationFwhmPlot decides whether the FWHM or the duration histogram feeds the
            // export, and the same choice applies to every record written.
            if (PlotCount() == 1)
            {
                var eventRecord = _targetAnalysisGroup.CurrentRecord;
                CheckHistograms(eventRecord);

                if (MeanDurationFwhmPlot)
                {
                    var hist = eventRecord.BvrFwhmHistogram;
                    WriteMeanDurationRatePlotData(output, hist, eventRecord.EventRecord.DeLabel, 1);
                }
                else
                {
                    var hist = eventRecord.BvrDurationHistogram;
                    WriteMeanDurationRatePlotData(output, hist, eventRecord.EventRecord.DeLabel, 1);
                }
            }
            else if (PlotCount() > 1)
            {
                AllPlotFilesCalibrated();
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                    {
                        CheckHistograms(eventRecord);
                        if (MeanDurationFwhmPlot)
                        {
                            var hist = eventRecord.BvrFwhmHistogram;
                            WriteMeanDurationRatePlotData(output, hist, eventRecord.EventRecord.DeLabel, count++);
                        }
                        else
                        {
                            var hist = eventRecord.BvrDurationHistogram;
                            WriteMeanDurationRatePlotData(output, hist, eventRecord.EventRecord.DeLabel, count++);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes mean size rate plot data in .csv format to filestream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportMeanSizeRatePlotCsv(StreamWriter _output)
        {
            // Before writing, the size histogram's UseSize flag is aligned with the calibration
            // state. UpdateSizeHistogram runs only when the flag actually changes, so a histogram
            // that already matches is not rebuilt.
            if (PlotCount() == 1)
            {
                var eventRecord = _targetAnalysisGroup.CurrentRecord;
                CheckHistograms(eventRecord);
                var hist = eventRecord.BvrSizeHistogram;
                var useSize = eventRecord.EventRecord.DeCalibrated;
                if (hist.UseSize != useSize)
                {
                    hist.UseSize = useSize;
                    UpdateSizeHistogram(eventRecord);
                }
                WriteMeanSizeRatePlotData(_output, hist, eventRecord.EventRecord.DeLabel, 1);
            }
            else if (PlotCount() > 1)
            {
                // In the multi-record case, one value from AllPlotFilesCalibrated is applied to
                // every plotted record, so all data sets share the same UseSize setting.
                var useSize = AllPlotFilesCalibrated();
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                    {
                        CheckHistograms(eventRecord);
                        var hist = eventRecord.BvrSizeHistogram;
                        if (hist.UseSize != useSize)
                        {
                            hist.UseSize = useSize;
                            UpdateSizeHistogram(eventRecord);
                        }
                        WriteMeanSizeRatePlotData(_output, hist, eventRecord.EventRecord.DeLabel, count++);
                    }
                }
            }
        }

        /// <summary>
        /// Writes particle rate plot data in .csv format to filestream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportPlotRateCsv(StreamWriter _output)
        {
            // Particle rate export uses the size histogram, aligning UseSize in the same way as
            // the mean size export before calling WriteRatePlotData.
            if (PlotCount() == 1)
            {
                var eventRecord = _targetAnalysisGroup.CurrentRecord;
                CheckHistograms(eventRecord);
                var hist = eventRecord.BvrSizeHistogram;
                var useSize = eventRecord.EventRecord.DeCalibrated;
                if (hist.UseSize != useSize)
                {
                    hist.UseSize = useSize;
                    UpdateSizeHistogram(eventRecord);
                }
                WriteRatePlotData(_output, hist, eventRecord.EventRecord.DeLabel, 1);
            }
            else if (PlotCount() > 1)
            {
                var index = 0;
                var useSize = AllPlotFilesCalibrated();
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                    {
                        CheckHistograms(eventRecord);
                        var hist = eventRecord.BvrSizeHistogram;
                        if (hist.UseSize != useSize)
                        {
                            hist.UseSize = useSize;
                            UpdateSizeHistogram(eventRecord);
                        }
                        WriteRatePlotData(_output, hist, eventRecord.EventRecord.DeLabel, count++);
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Writes Size Histogram Data in Csv File Format to output stream
        /// </summary>
        /// <param name="output"></param>
        private void ExportSizeHistCsv(StreamWriter output)
        {
            // With a single plot, UseSize follows the record's own DeCalibrated flag. An
            // uncalibrated record whose histogram has UseSize true sets it to false and triggers
            // UpdateSizeHistogram.
            if (PlotCount() == 1)
            {
                var plottedRecord = _targetAnalysisGroup.CurrentRecord;
                CheckHistograms(plottedRecord);
                var histogram = plottedRecord.BvrSizeHistogram;
                var hUseSize = plottedRecord.EventRecord.DeCalibrated;
                if (histogram.UseSize != hUseSize)
                {
                    histogram.UseSize = hUseSize;
                    UpdateSizeHistogram(plottedRecord);
                }
                WriteHistogramData(output, histogram, plottedRecord, plottedRecord.EventRecord.DeLabel, 1);
            }
            else if (PlotCount() > 1)
            {
                var index = 0;
                // With several plots, one shared calibration value decides UseSize for every
                // plotted record's size histogram.
                var useSize = AllPlotFilesCalibrated();
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                   
                    if (eventRecord.EventRecord.DePlot)
                    {
                        CheckHistograms(eventRecord);
                        var histogram = eventRecord.BvrSizeHistogram;
                        
                        if (histogram.UseSize != useSize)
                        {
                            histogram.UseSize = useSize;
                            UpdateSizeHistogram(eventRecord);
                        }
                        WriteHistogramData(output, histogram, eventRecord, eventRecord.EventRecord.DeLabel, count++);
                    }

                    index++;
                }
            }
        }

        /// <summary>
        /// Writes size vs duration data in .csv format to filestream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportSizevDurationCSV(StreamWriter _output)
        {
            // Size against duration scatter export, written by WriteSizeVDurationData for
            // CurrentRecord or for each plotted record.
            if (PlotCount() == 1)
            {
                var eventRecord = _targetAnalysisGroup.CurrentRecord;

                WriteSizeVDurationData(_output, eventRecord, 1);
            }
            else if (PlotCount() > 1)
            {
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                        WriteSizeVDurationData(_output, eventRecord, count++);
                }
            }
        }

        /// <summary>
        /// Writes size vs FWHM data in .csv format to filestream
        /// </summary>
        /// <param name="_output"></param>
        private void ExportSizevFwhmCsv(StreamWriter _output)
        {
            // Size against FWHM scatter export, with the same single/multi split and data-set
            // numbering as the other scatter exports.
            if (PlotCount() == 1)
            {
                var eventRecord = _targetAnalysisGroup.CurrentRecord;

                WriteSizeVFWHMData(_output, eventRecord, 1);
            }
            else if (PlotCount() > 1)
            {
                var count = 1;
                foreach (var eventRecord in _targetAnalysisGroup.Data)
                {
                    if (eventRecord.EventRecord.DePlot)
                        WriteSizeVFWHMData(_output, eventRecord, count++);
                }
            }
        }


        /// <summary>
        /// Writes zoom trace plot data in .csv format to filestream
        /// </summary>
        /// <param name="output"></param>
        private void ExportZoomTracePlotCsv(StreamWriter output)
        {
            // Convert.ToString formats 11.245 with the current culture. Where the decimal mark is
            // a comma the text is "11,245", so ';' becomes the field separator; otherwise it is
            // ','.
            var decimalSeperator = Convert.ToString(11.245).Contains(",") ? ';' : ',';
            WriteTraceZoomCsvHeader(output, decimalSeperator);
            // Each CurrentTraceZoom point becomes one row: the time first, then the signal and
            // fitted values only when TraceVisible and TraceBaselineVisible are on, so the column
            // count follows those settings.
            foreach (var data in CurrentTraceZoom)
            {
                output.Write(string.Format("{0}{1}", data.Time, decimalSeperator));
                if (Properties.Settings.Default.TraceVisible)
                {
                    // Values below -10000 are written as 0. For example, -20000 prints as 0 while
                    // -9999 prints unchanged.
                    var fdv = data.Signal < -10000 ? 0 : data.Signal;
                    output.Write(string.Format("{0}{1}", fdv, decimalSeperator));
                }
                if (Properties.Settings.Default.TraceBaselineVisible)
                {
                    var fitv = data.Fitted < -10000 ? 0 : data.Fitted;
                    output.Write(string.Format("{0}{1}", fitv, decimalSeperator));
                }
                // Every value written is followed by the separator, so each row ends with one
                // before the line break.
                output.WriteLine();
            }
        }

        /// <summary>
        /// Writes charge vs duration data in .csv header to filestream
        /// </summary>
        /// <param name="output"></param>
        private void WriteChargevDurationCSVHeader(TextWriter output)
        {
            // This uses the same culture test as the row writers, so the header and the rows share
            // one separator.
            var decimalSeperator = Convert.ToString(11.245).Contains(",") ? ';' : ',';
            // The separator is concatenated into the format string, giving "{0};{1};{2}" or
            // "{0},{1},{2}" for the three column names.
            output.WriteLine("{0}" + decimalSeperator + "{1}" + decimalSeperator + "{2}",
                             "Particle Zeta Potential (mV)",
                             "Blockade Duration (ms)",
                             "Label");
        }


        /// <summary>
        /// Writes charge vs duration plot data in .csv format to filestream
        /// </summary>
        /// <param name="output"></param>
        /// <param name="eventRecord"></param>
        /// <param name="count"></param>
        private void WriteChargevDurationData(StreamWriter output, BlockadeViewerRecord eventRecord, int count)
        {
            var decimalSeperator = Convert.ToString(11.245).Contains(",") ? ';' : ',';
            // Each data set starts with a "Data Set n" line and its own header, and ends with the
            // blank line written after the loop.
            output.WriteLine("Data Set " + count.ToString());
            WriteChargevDurationCSVHeader(output);
            // Only blockades with BlockadeIncludeInAnalysis set are written. A record with none
            // still gets its title line, header and blank line.
            foreach (var blockade in eventRecord.EventRecord.DeData.Where(blockade => blockade.BlockadeIncludeInAnalysis)
                )
            {
                // Zeta potential is printed with two decimals and duration with one, using the
                // culture's decimal mark: -23.456 prints as "-23.46" and 0.842 as "0.8". The label
                // goes through StripToken first.
                output.WriteLine("{0:0.00}" + decimalSeperator + "{1:0.0}" + decimalSeperator + "{2}",
                                 blockade.BlockadeZetaPotential, blockade.BlockadeDuration,
                                 StripToken(eventRecord.EventRecord.DeLabel));
            }
            output.WriteLine();
        }
    }
}
