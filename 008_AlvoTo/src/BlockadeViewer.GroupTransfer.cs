/*
 * Draws two charts against pressure categories, mean FWHM duration and particle rate, either from
 * the current record or with one series per record marked DePlot, and rebuilds a chart whenever
 * its series count no longer matches PlotCount(). Copies or moves a group's archive file to a
 * .idf2 path the user picks: the UI thread shows a modal progress window while a thread-pool
 * worker handles the file, then rewrites the group stored inside the SolFS archive so its records
 * name the new path. Also saves a single record into its group and adds records or saved groups to
 * the viewer, enforcing the open data set limit N.
 */
using DevComponents.DotNetBar;
using AlvoTo.Properties;
using SyvoVik;
using SyvoVik.aData;
using SyvoVik.aData.Dialogs;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using ProtoBuf;
using SignalProcessor;
using SolFS;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Point = System.Drawing.Point;

namespace AlvoTo
{
    /// <summary>
    /// This is the main window, it contains the menu, the data and all sub-windows.
    /// </summary>
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Builds the duration chart from scratch: the control is created once and reused, its
        /// charts and panels are cleared, and a single Cartesian chart gets axes, a legend and
        /// series. DrawChargeDurationRatePlot calls this again whenever the chart's series count
        /// differs from PlotCount().
        /// </summary>
        private void InitialiseChargeDurationRatePlot()
        {
            try
            {
                //initialise the chart, and set its properties
                if (_chargeDurationPlot == null)
                {
                    _chargeDurationPlot = new NChartControl();
                }
                // Clearing first means a rebuild replaces the old chart rather than adding a
                // second one, so Charts[0] below is always the chart just added.
                _chargeDurationPlot.Charts.Clear();
                _chargeDurationPlot.Panels.Clear();
                _chargeDurationPlot.Charts.Add(new NCartesianChart());
                var chart = (NCartesianChart)(_chargeDurationPlot.Charts[0]);
                // Fit is used when the user setting asks to keep the chart's aspect ratio, Stretch
                // otherwise.
                chart.BoundsMode = Settings.Default.MaintainChartAspectRatio
                                        ? BoundsMode.Fit
                                        : BoundsMode.Stretch;
                //X axis
                string ytype = "Pressure";
                // Despite the variable's name, the string passed here is the X axis title; the
                // same variable is then reused for the Y title.
                ConfigureChargeRatePlotXAxis(chart, null, ytype);
                //Y axis
                ytype = "Mean Blockade FWHM Duration (ms)";
                ConfigureChargeRatePlotYAxis(chart, null, ytype);
                //legend
                NLegend legend = _chargeDurationPlot.Legends.Add();
                //link the legend to the chart
                chart.DisplayOnLegend = legend;
                // The draw methods index the series by position, Series[0] for a single plot or
                // Series[i] for each plotted record.
                ConfigureChargeRatePlotSeries(chart);
            }
            catch (Exception e)
            {
                // A failure part way through is reported and leaves the control with whatever had
                // been built before it.
                HandleError("", e, false);
            }
        }
        /// <summary>
        /// Refills the duration chart from the analysers: each DataPair of the average
        /// BlockadeFwhmDuration per BlockadeAppliedPressure category becomes one point, its X in
        /// XValues and its Y in Values, against an X axis titled Pressure. Nothing is drawn when
        /// there is no target group or it holds no records.
        /// </summary>
        private void DrawChargeDurationRatePlot()
        {
            try
            {
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
                {
                    return;
                }
                if (_chargeDurationPlot == null)
                {
                    // The control is built lazily on the first draw.
                    InitialiseChargeDurationRatePlot();
                }
                if (_chargeDurationPlot != null)
                {
                    NChart chart = _chargeDurationPlot.Charts[0];
                    // When the series count differs from PlotCount(), the whole chart is rebuilt
                    // before any series is filled.
                    if (chart.Series.Count != PlotCount())
                    {
                        InitialiseChargeDurationRatePlot();
                    }
                    // Single-plot mode draws only the target group's CurrentRecord into the first
                    // series.
                    if (!MultiPlots() && PlotCount() > 0) //single plot
                    {
                        var series = (NLineSeries)(chart.Series[0]);
                        // Old points are cleared before refilling, so repeated draws do not
                        // accumulate points.
                        series.ClearDataPoints();
                        List<DataPair> sortedData = _targetAnalysisGroup.CurrentRecord.Analyser.CategoryResponse(
                           "BlockadeAppliedPressure",
                           "BlockadeFwhmDuration",
                           DetectedEventRecordAnalyser.ResponseType.Average);
                        // A null response ends the draw here, before Refresh, with the first
                        // series already cleared.
                        if (sortedData == null)
                        {
                            return;
                        }
                        // Values and XValues are appended in step, so index k in both lists is one
                        // point.
                        foreach (DataPair d in sortedData)
                        {
                            series.Values.Add(d.Y);
                            series.XValues.Add(d.X);
                        }
                    }
                    else if (MultiPlots() && PlotCount() > 0)
                    {
                        // i counts only records with DePlot set, so series i belongs to the i-th
                        // plotted record in Data order; for records A (plotted), B (not) and C
                        // (plotted), A fills series 0 and C fills series 1.
                        int i = 0;//counter to add to series                        
                        if (PlotCount() != chart.Series.Count)
                        {
                            InitialiseChargeDurationRatePlot();
                        }
                        foreach (BlockadeViewerRecord record in _targetAnalysisGroup.Data)
                        {
                            if (record.EventRecord.DePlot)
                            {
                                // The bound check skips plotted records beyond the available
                                // series instead of throwing an index error.
                                if (i < chart.Series.Count)//catch, in case see case 58888
                                {
                                    var series = (NLineSeries)(chart.Series[i]);
                                    // i advances before the null check, so a record whose response
                                    // is null still uses up its series, which stays empty.
                                    i++;
                                    series.ClearDataPoints();
                                    List<DataPair> sortedData = record.Analyser.CategoryResponse(
                                       "BlockadeAppliedPressure",
                                       "BlockadeFwhmDuration",
                                       DetectedEventRecordAnalyser.ResponseType.Average);
                                    if (sortedData == null)
                                    {
                                        continue;
                                    }
                                    foreach (DataPair d in sortedData)
                                    {
                                        series.Values.Add(d.Y);
                                        series.XValues.Add(d.X);
                                    }
                                }
                            }
                        }
                    }
                    // Refresh repaints the control once every series has been refilled.
                    _chargeDurationPlot.Refresh();
                }
            }
            catch (Exception e)
            {
                HandleError("", e, false);
            }
        }
        /// <summary>
        /// Builds the rate chart the same way as the duration chart, but with a Particle Rate Y
        /// axis and without its own error handling, so exceptions reach the caller's catch.
        /// </summary>
        private void InitialiseChargeRatePlot()
        {
            //initialise the chart, and set its properties
            if (_chargeRatePlot == null)
            {
                _chargeRatePlot = new NChartControl();
            }
            _chargeRatePlot.Charts.Clear();
            _chargeRatePlot.Panels.Clear();

            // This return comes after Charts and Panels were cleared, so an empty or missing group
            // wipes a previously drawn rate chart and leaves no Charts[0]; DrawChargeRatePlot
            // checks the group first and never reaches Charts[0] in that case.
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
            {
                return;
            }
            _chargeRatePlot.Charts.Add(new NCartesianChart());
            var chart = (NCartesianChart)(_chargeRatePlot.Charts[0]);
            chart.BoundsMode = Settings.Default.MaintainChartAspectRatio
                                    ? BoundsMode.Fit
                                    : BoundsMode.Stretch;
            //X axis
            string ytype = "Pressure";
            ConfigureChargeRatePlotXAxis(chart, null, ytype);
            //Y axis
            ytype = "Particle Rate";
            ConfigureChargeRatePlotYAxis(chart, null, ytype);
            //legend
            NLegend legend = _chargeRatePlot.Legends.Add();
            //link the legend to the chart
            chart.DisplayOnLegend = legend;
            ConfigureChargeRatePlotSeries(chart);
        }
        /// <summary>
        /// Refills the rate chart like the duration chart, but asks each analyser for the Rate
        /// response per applied-pressure category. A null response only skips filling that series,
        /// so unlike the duration chart the control is still refreshed.
        /// </summary>
        private void DrawChargeRatePlot()
        {
            try
            {
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
                {
                    return;
                }
                if (_chargeRatePlot == null)
                {
                    InitialiseChargeRatePlot();
                }
                if (_chargeRatePlot != null)
                {
                    NChart chart = _chargeRatePlot.Charts[0];
                    if (chart.Series.Count != PlotCount())
                    {
                        InitialiseChargeRatePlot();
                    }
                    if (!MultiPlots() && PlotCount() > 0) //single plot
                    {
                        var series = (NLineSeries)(chart.Series[0]);
                        series.ClearDataPoints();
                        // This CategoryResponse overload takes only the category and the response
                        // type, with no response field.
                        List<DataPair> sortedData = _targetAnalysisGroup.CurrentRecord.Analyser.CategoryResponse(
                          "BlockadeAppliedPressure",
                          DetectedEventRecordAnalyser.ResponseType.Rate);
                        if (sortedData != null)
                        {
                            foreach (DataPair d in sortedData)
                            {
                                series.Values.Add(d.Y);
                                series.XValues.Add(d.X);
                            }
                        }
                    }
                    else if (MultiPlots() && PlotCount() > 0)
                    {

                        int i = 0;//counter to add to series         
                        if (PlotCount() != chart.Series.Count)
                        {
                            InitialiseChargeRatePlot();
                        }
                        foreach (BlockadeViewerRecord record in _targetAnalysisGroup.Data)
                        {
                            if (record.EventRecord.DePlot)
                            {
                                // Same guard as the duration chart: plotted records beyond the
                                // series count are skipped.
                                if (i < chart.Series.Count)//catch, in case see case 58888
                                {
                                    var series = (NLineSeries)(chart.Series[i]);
                                    i++;
                                    series.ClearDataPoints();
                                    List<DataPair> sortedData = record.Analyser.CategoryResponse("BlockadeAppliedPressure", DetectedEventRecordAnalyser.ResponseType.Rate);
                                    if (sortedData != null)
                                    {
                                        foreach (DataPair d in sortedData)
                                        {
                                            series.Values.Add(d.Y);
                                            series.XValues.Add(d.X);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    _chargeRatePlot.Refresh();
                }
            }
            catch (Exception e)
            {
                HandleError("", e, false);
            }

        }


        /// <summary>
        /// Copies a group to a new .idf2 file.
        /// </summary>
        /// <param name="groupSettings">The export values holding the group, the progress window and the destination file</param>
        public void CopyGroup(object groupSettings)
        {
            // Runs on a thread-pool worker queued by the private CopyGroup overload with an
            // ExportValues; any other argument returns at once, before the progress window is
            // touched.
            if (!(groupSettings is BlockadeViewer.ExportValues))
            {
                return;
            }
            var group = ((BlockadeViewer.ExportValues)groupSettings).Group;
            var w = ((BlockadeViewer.ExportValues)groupSettings).ProgressWindow;
            var savelocation = ((BlockadeViewer.ExportValues)groupSettings).SavingTo;

            try
            {
                // The marquee shows open-ended progress; the 0 to 100 range is never advanced in
                // this method.
                w.Begin(0, 100);
                w.SetMarquee(true);
                w.SetText("Exporting Group");
                string groupFile = group.FileName;
                // A group with no file name, or whose file no longer exists, gets an error box
                // instead of a copy.
                if (!string.IsNullOrEmpty(groupFile) && File.Exists(groupFile))
                {
                    // File.Copy without overwrite throws if the destination already exists, and
                    // the outer catch reports it.
                    File.Copy(groupFile, savelocation);
                    // The copy is opened as SolFS storage so the group stored inside it can be
                    // repointed at the new file; the page size is set before Open.
                    var storage = new SolFSStorage();
                    storage.FileName = savelocation;
                    storage.PageSize = 65536;
                    using (SolFSStorage _storage = storage)
                    {
                        _storage.Open(StorageOpenMode.somOpenExisting);
                        StorageSearch search = default(StorageSearch);
                        // The search runs in the directory part of FileProcessor.GroupItem inside
                        // the storage, and only the first .igfx2 entry it finds is rewritten.
                        string path = Path.GetDirectoryName(FileProcessor.GroupItem) + Path.DirectorySeparatorChar;
                        AnalysisGroup gr = null;
                        try
                        {
                            if (_storage.FindFirstEx(path + "*.igfx2", 1, ref search, 1u))
                            {
                                using (var ms = new SolFSStream(_storage, search.FullName, false, true, false, true, true, "", SolFSEncryption.ecNoEncryption, 0))
                                {
                                    // The stored group is read back with protobuf-net.
                                    gr = Serializer.Deserialize<AnalysisGroup>(ms);
                                }
                                // Every stored record's ArchiveFile, OldArchiveFile and
                                // EventRecord.DeFileName are set to the destination, so the copy's
                                // stored records name the copy rather than the source file.
                                foreach (BlockadeViewerRecord bvr in gr.Data)
                                {
                                    DetectedEventRecord der = bvr.EventRecord;
                                    bvr.ArchiveFile = bvr.OldArchiveFile = der.DeFileName = savelocation;
                                }
                                // The old entry is deleted and the updated group is serialised
                                // under the same name through a new stream.
                                _storage.DeleteFile(search.FullName);
                                using (SolFSStream ms = new SolFSStream(_storage, search.FullName, true, false, true, true, true, "", SolFSEncryption.ecNoEncryption, 0))
                                {
                                    Serializer.Serialize(ms, gr);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure while rewriting the stored group is reported, but the
                            // copied file stays at the destination.
                            HandleError("", e, false);
                        }
                    }
                }
                else
                {
                    MessageBoxEx.Show("Archive error, cannot move", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception e)
            {
                HandleError("", e, false);
            }
            finally
            {
                // End runs in finally, so the progress window is ended after success, after a
                // reported error and after the missing-file message.
                w.End();
            }
        }
        /// <summary>
        /// Like CopyGroup, but it moves the file, marks both the stored group and the open group as
        /// external, and repoints the open group's records and file name at the destination.
        /// </summary>
        public void MoveGroup(object groupSettings)
        {
            if (!(groupSettings is BlockadeViewer.ExportValues))
            {
                return;
            }
            var group = ((BlockadeViewer.ExportValues)groupSettings).Group;
            var w = ((BlockadeViewer.ExportValues)groupSettings).ProgressWindow;
            var savelocation = ((BlockadeViewer.ExportValues)groupSettings).SavingTo;

            try
            {
                w.Begin(0, 100);
                w.SetMarquee(true);
                w.SetText("Archiving Group");
                string groupFile = group.FileName;
                if (!string.IsNullOrEmpty(groupFile) && File.Exists(groupFile))
                {
                    // A plain File.Move is used only when the drive roots match and nothing exists
                    // at the destination; otherwise the file is copied with overwrite and the
                    // source deleted. For example, C:\a\g.idf2 to C:\b\n.idf2 is moved, while
                    // C:\a\g.idf2 to D:\n.idf2 is copied and then deleted.
                    if (Path.GetPathRoot(groupFile).Equals(Path.GetPathRoot(savelocation)) && !File.Exists(savelocation))
                    {
                        File.Move(groupFile, savelocation);
                    }
                    else
                    {
                        File.Copy(groupFile, savelocation, true);
                        // The source is deleted only after the copy returns, so a failed copy
                        // leaves the source in place and goes to the outer catch.
                        File.Delete(groupFile);
                    }
                    var storage = new SolFSStorage();
                    storage.FileName = savelocation;
                    storage.PageSize = 65536;
                    using (SolFSStorage _storage = storage)
                    {
                        _storage.Open(StorageOpenMode.somOpenExisting);
                        StorageSearch search = default(StorageSearch);
                        string path = Path.GetDirectoryName(FileProcessor.GroupItem) + Path.DirectorySeparatorChar;
                        AnalysisGroup gr = null;
                        try
                        {
                            if (_storage.FindFirstEx(path + "*.igfx2", 1, ref search, 1u))
                            {
                                using (var ms = new SolFSStream(_storage, search.FullName, false, true, false, true, true, "", SolFSEncryption.ecNoEncryption, 0))
                                {
                                    gr = Serializer.Deserialize<AnalysisGroup>(ms);
                                }
                                foreach (BlockadeViewerRecord bvr in gr.Data)
                                {
                                    DetectedEventRecord der = bvr.EventRecord;
                                    bvr.ArchiveFile = bvr.OldArchiveFile = der.DeFileName = savelocation;
                                }

                                // gr.FileName is the name read from the stored group and is not
                                // changed here, so that name is the one passed to SetToExternal.
                                gr.External = true;
                                Archive.IDFS.SetToExternal(gr.FileName);

                                _storage.DeleteFile(search.FullName);
                                using (SolFSStream ms = new SolFSStream(_storage, search.FullName, true, false, true, true, true, "", SolFSEncryption.ecNoEncryption, 0))
                                {
                                    Serializer.Serialize(ms, gr);
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            // A failure while rewriting the stored group is reported; the file has
                            // already been moved, so the in-memory records are still repointed
                            // below and the tree is redrawn.
                            HandleError("", e, false);
                        }
                    }
                    // The open group is repointed after the storage rewrite, whether or not that
                    // rewrite failed, so it follows the moved file.
                    foreach (BlockadeViewerRecord bvr in group.Data)
                    {
                        bvr.OldArchiveFile = bvr.EventRecord.DeFileName = bvr.ArchiveFile = savelocation;
                    }
                    group.FileName = savelocation;
                    group.External = true;
                    Archive.IDFS.SetToExternal(group.FileName);
                    // This method runs on a worker thread, so the tree redraw is marshalled to the
                    // UI thread with Invoke, which waits for it; it can run because the caller's
                    // modal ShowDialog keeps pumping messages.
                    this.Invoke(new MethodInvoker(() => RenderTree(true)));
                }
                else
                {
                    MessageBoxEx.Show("Archive error, cannot move", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (Exception e)
            {
                HandleError("", e, false);
            }
            finally
            {
                w.End();
            }
        }

        /// <summary>
        /// Moves a group into a new archive file chosen by the user.
        /// </summary>
        private void ArchiveGroup(AnalysisGroup group)
        {
            // The dialog filters for .idf2 archives and starts in DataDirectory only when that
            // folder is set and exists.
            saveFileDialog1.Filter = @"Belvonia Data Archive| *.idf2";
            if (!string.IsNullOrEmpty(DataDirectory) && Directory.Exists(DataDirectory))
            {
                saveFileDialog1.InitialDirectory = DataDirectory;
            }
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // An existing file is refused before any work starts; the check uses the name as
            // entered, before .idf2 is appended below.
            if (File.Exists(saveFileDialog1.FileName))
            {
                MessageBoxEx.Show("This Data File Already Exists, Please Save to Another Filename", "Cannot Overwrite existing file", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            using (var progressWindow = new ProgressWindow())
            {
                progressWindow.Left = Location.X + 100;
                progressWindow.Top = Location.Y + 100;
                string selectedPath = saveFileDialog1.FileName;
                // The extension test is case-sensitive: "run" becomes "run.idf2", and "run.IDF2"
                // becomes "run.IDF2.idf2".
                if (Path.GetExtension(selectedPath) != ".idf2")
                {
                    selectedPath += ".idf2";
                }
                var exportValues = new ExportValues(group, progressWindow, selectedPath);
                progressWindow.ButtonVisible(false);
                // The worker is queued before ShowDialog, which blocks here while it runs until
                // the window is closed; the using block then disposes the window.
                ThreadPool.QueueUserWorkItem(MoveGroup, exportValues);
                // Manual placement puts the window 100 pixels right of and below this form's
                // desktop position, overriding the Left and Top set above.
                progressWindow.StartPosition = FormStartPosition.Manual;
                progressWindow.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                progressWindow.ShowDialog();

            }
        }
        /// <summary>
        /// Copies a group into a new archive file chosen by the user.
        /// </summary>
        private void CopyGroup(AnalysisGroup group)
        {
            // Uses the same dialog checks and progress handling as ArchiveGroup, but the worker
            // copies the archive and the open group keeps pointing at its original file.
            saveFileDialog1.Filter = @"Belvonia Data Archive| *.idf2";
            if (!string.IsNullOrEmpty(DataDirectory) && Directory.Exists(DataDirectory))
            {
                saveFileDialog1.InitialDirectory = DataDirectory;
            }
            if (saveFileDialog1.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            if (File.Exists(saveFileDialog1.FileName))
            {
                MessageBoxEx.Show("This Data File Already Exists, Please Save to Another Filename", "Cannot Overwrite existing file", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            using (var progressWindow = new ProgressWindow())
            {
                progressWindow.Left = Location.X + 100;
                progressWindow.Top = Location.Y + 100;

                string selectedPath = saveFileDialog1.FileName;
                if (Path.GetExtension(selectedPath) != ".idf2")
                {
                    selectedPath += ".idf2";
                }

                var exportValues = new ExportValues(group, progressWindow, selectedPath);
                progressWindow.ButtonVisible(false);
                // Passing CopyGroup as the callback selects the public overload taking object,
                // because only that one matches the WaitCallback signature.
                ThreadPool.QueueUserWorkItem(CopyGroup, exportValues);
                progressWindow.StartPosition = FormStartPosition.Manual; 
                progressWindow.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                progressWindow.ShowDialog();

            }
        }



        /// <summary>
        /// Save the current data record.
        /// </summary>
        /// <param name="record">Data to save</param>
        private void SaveData(BlockadeViewerRecord record)
        {
            AnalysisGroup ag;
            // A record whose Tag holds an AnalysisGroup is saved into that group; otherwise a new
            // group named after the record's sample is created.
            if (record.Tag != null && record.Tag is AnalysisGroup)
            {
                ag = (AnalysisGroup)record.Tag;
            }
            else
            {
                ag = CreateNewGroupRecord(record.EventRecord.DeSampleName);
            }
            //Check if analysis group got saved before current record                        
            if (ag.FileName != record.ArchiveFile)
            {
                ag.FileName = ""; //creates a new archive if adding data to a new analysis group.
            }
            // The record is merged into the group before the group is written, and the save is
            // audited only after SaveGroup returns.
            UpdateGroupRecord(ag, record);
            SaveGroup(ag);

            const string str = "Data Record saved";
            Audit.WriteEvent(Login.UserID, DateTime.Now, str, "data", record.EventRecord.DeID);

            // The modified flag is recomputed only when the target group is the first group, the
            // default one that the record-adding AddData switches to; for any other group the
            // method ends here.
            bool enable = false;
            //update modified flag
            if (!ReferenceEquals(_targetAnalysisGroup, _analysisGroups[0]))
            {
                return;
            }
            // The default group stays flagged while any of its records still has DeModified set;
            // for three records with one modified, the flag stays true.
            if (_targetAnalysisGroup.Data.Any(bvrecord => bvrecord.EventRecord.DeModified))
            {
                enable = true;
            }
            _targetAnalysisGroup.ContainsModifiedData = enable;
        }

        /// <summary>
        /// Adds the records of a saved analysis group to the data viewer.
        /// </summary>
        /// <param name="analysisGroup">The saved analysis group</param>
        /// <param name="file">The archive file the group was read from</param>         
        public void AddData(AnalysisGroup1_2 analysisGroup, string file)
        {
            // Converts a saved group into viewer records: each sample and calibration event record
            // becomes a BlockadeViewerRecord with new histograms and a colour style, and the
            // result is passed to the AddData overload taking an AnalysisGroup.
            try
            {
                // The whole group must stay below N: with N = 10 and 6 records open, a group of 4
                // gives 10 and is refused, while a group of 3 is accepted.
                if (DataRecordCount() + analysisGroup.Data.Count >= N)
                {
                    MessageBoxEx.Show(this, "Opening this Analysis group will exceed the limit of " + N +
                        " open data sets.  Please close some of the existing data sets before opening this Analysis Group",
                        "Data set limit", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }

                var loadAnalysisGroup = new AnalysisGroup { Data = new List<BlockadeViewerRecord>() };
                string path = file;
                // The archive path gets .idax appended unless it already ends in it, and every
                // record and the group use that path.
                if (Path.GetExtension(file) != ".idax")
                {
                    path += ".idax";
                }

                // Missing styles are filled with predefined colours until there is one per data
                // record, so the style index below cannot run past the list; with 2 styles and 5
                // records, colours 2, 3 and 4 are added.
                if (analysisGroup.DataStyle == null) analysisGroup.DataStyle = new List<CSDataColours>();

                while (analysisGroup.DataStyle.Count < analysisGroup.Data.Count)
                {
                    var newStyle = new CSDataColours() { Colour = PreDefinedColors(analysisGroup.DataStyle.Count) };
                    analysisGroup.DataStyle.Add(newStyle);
                }

                int count = 0;

                // Samples are added before calibrations, and count hands out styles in that order
                // rather than by original position: for Data [calibration, sample] the sample
                // takes style 0 and the calibration style 1. Records of any other type are not
                // added.
                foreach (var der in analysisGroup.Data.Where(der => der.DeSampleRecord.SrType == SaveRecordType.Sample))
                {
                    // Each event record's DeID is replaced by its sample record's SrGuid before it
                    // is wrapped.
                    der.DeID = der.DeSampleRecord.SrGuid;
                    BlockadeViewerRecord record = new BlockadeViewerRecord
                    {
                        EventRecord = der,
                        DataStyle = analysisGroup.DataStyle[count++],
                        BvrChargeHistogram = new ChargeHistogram { UsesResistiveBlockades = true },
                        BvrDurationHistogram = new DurationHistogram { UsesResistiveBlockades = true },
                        BvrFwhmHistogram = new FWHMHistogram { UsesResistiveBlockades = true },
                        BvrSizeHistogram = new MagnitudeHistogram { UsesResistiveBlockades = true },
                        ArchiveFile = path,
                        OldArchiveFile = path
                    };

                    loadAnalysisGroup.Data.Add(record);
                }

                foreach (var der in analysisGroup.Data.Where(der => der.DeSampleRecord.SrType == SaveRecordType.Calibration))
                {
                    der.DeID = der.DeSampleRecord.SrGuid;
                    BlockadeViewerRecord record = new BlockadeViewerRecord
                    {
                        EventRecord = der,
                        DataStyle = analysisGroup.DataStyle[count++],
                        BvrChargeHistogram = new ChargeHistogram { UsesResistiveBlockades = true },
                        BvrDurationHistogram = new DurationHistogram { UsesResistiveBlockades = true },
                        BvrFwhmHistogram = new FWHMHistogram { UsesResistiveBlockades = true },
                        BvrSizeHistogram = new MagnitudeHistogram { UsesResistiveBlockades = true },
                        ArchiveFile = path,
                        OldArchiveFile = path
                    };

                    loadAnalysisGroup.Data.Add(record);
                }
                // FileName and OldGroup both start as the .idax path.
                loadAnalysisGroup.FileName = loadAnalysisGroup.OldGroup = path;
                //Add the analysis group
                AddData(loadAnalysisGroup);
            }
            catch (Exception e)
            {
                HandleError("", e, false);
            }
        }
        /// <summary>
        /// Adds an individual record to the default group.
        /// </summary>
        /// <param name="detectedEvents">The record to add</param>
        /// <param name="mssg">Whether to show a warning when the data set limit is reached</param>
        /// <returns>The outcome of the operation</returns>
        public OpenMessage AddData(BlockadeViewerRecord detectedEvents, bool mssg)
        {
            // Every path returns an OpenMessage: Succeed on success, NExceeded when the limit is
            // reached, and Error for a null record, a rejected AddRecords or an exception.
            OpenMessage om = new OpenMessage();
            if (detectedEvents == null)
            {
                om.Success = false;
                om.Type = OpenMessage.FailType.Error;
                return om;
            }

            try
            {

                // A single record may bring the count up to N: with N = 10, a record added while 9
                // are open is accepted, and one added while 10 are open is refused.
                if (DataRecordCount() < N)
                {
                    if (AddRecords(detectedEvents))
                    {
                        if (_analysisGroups == null)
                        {
                            // InitialiseTree is called when no groups exist yet, before the first
                            // group is selected.
                            InitialiseTree();
                        }
                        ChangeAnalysisGroupTo(_analysisGroups[0]);
                        // The flag is saved before the record is added and restored after the
                        // data-changed and graph updates, so loading a record leaves the group's
                        // modified state as it was.
                        bool containsModifiedData = _targetAnalysisGroup.ContainsModifiedData;
                        AddDataToAnalysisGroup(_targetAnalysisGroup, detectedEvents);
                        _targetAnalysisGroup.CurrentRecord = detectedEvents;
                        // Auditing is skipped when Audit or Login is not set.
                        if (Audit != null && Login != null)
                        {
                            Audit.WriteEvent(Login.UserID, DateTime.Now, "Loaded Data File into Default Group", "data", detectedEvents.EventRecord.DeSampleRecord.SrGuid);
                        }
                        DataChanged();
                        UpdateGraphs();
                        _targetAnalysisGroup.ContainsModifiedData = containsModifiedData;
                        RenderTree(true);
                        om.Success = true;
                        om.Type = OpenMessage.FailType.Succeed;
                        return om;
                    }
                    else
                    {
                        om.Success = false;
                        om.Type = OpenMessage.FailType.Error;
                        return om;
                    }
                }
                else
                {
                    if (mssg) //only display warning message when true
                    {
                        MessageBoxEx.Show(this, "Limit of " + N + " Open data sets reached.  Please process the current data sets and then open and process any further data sets in a new session",
                                       "Data set limit", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    om.Success = false;
                    om.Type = OpenMessage.FailType.NExceeded;
                    return om;
                }
            }
            catch (Exception e)
            {
                HandleError("", e, false);
                om.Success = false;
                om.Type = OpenMessage.FailType.Error;
                return om;
            }




        }

        public OpenMessage AddData(DetectedEventRecord detectedEvents, bool mssg)
        {
            // Wraps a bare event record in a BlockadeViewerRecord whose archive paths are its
            // DeFileName, then delegates to the overload above. The limit is checked here first,
            // so a refused record gets the same warning and result without being wrapped; the
            // overload repeats the check.
            OpenMessage om = new OpenMessage();
            if (detectedEvents == null)
            {
                om.Success = false;
                om.Type = OpenMessage.FailType.Error;
                return om;
            }
            try
            {
                if (DataRecordCount() < N)
                {
                    BlockadeViewerRecord bvr = new BlockadeViewerRecord { EventRecord = detectedEvents, ArchiveFile = detectedEvents.DeFileName, OldArchiveFile = detectedEvents.DeFileName };
                    return AddData(bvr, mssg);
                }
                else
                {
                    if (mssg) //only display warning message when true
                    {
                        MessageBoxEx.Show(this, "Limit of " + N + " Open data sets reached.  Please process the current data sets and then open and process any further data sets in a new session",
                                       "Data set limit", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    om.Success = false;
                    om.Type = OpenMessage.FailType.NExceeded;
                    return om;
                }

            }
            catch (Exception e)
            {
                HandleError("", e, false);
                om.Success = false;
                om.Type = OpenMessage.FailType.Error;
                return om;
            }
        }
    }
}
