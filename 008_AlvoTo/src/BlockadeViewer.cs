/*
 * Builds and resets the blockade, full, RMS and zoomed trace charts, loads each record's trace
 * summary and zoom data from its archive, highlights the selected blockade on the zoom chart, and
 * reads, writes and deletes data-file signatures. Signature work dispatches on the file extension:
 * ".idfs" files are opened as SolFS storage holding the signature at Archive.IDFS.SignatureFile,
 * and ".idax" files are opened as AES-256 zip archives holding a "Signature.dxml" entry; both
 * formats store the Signature with protobuf. The plot initialisers need _targetAnalysisGroup set,
 * and they read their axis style from FullTracePlotStyle. Successful writes update the group's
 * Signed and Signatures and refresh the UI through SetUIToSignedGroup and RenderTree. Deleting is
 * reached through ShowDeleteSignaturesForm, which checks credentials first.
 */
using DevComponents.DotNetBar;
using Ionic.Zip;
using AlvoTo.Properties;
using SyvoVik;
using SyvoVik.Part11;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using SolFS;
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DrawingColor = System.Drawing.Color;


namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Creates the blockade chart control on first use, clears its charts and adds a stretched
        /// Cartesian chart with the depth axis hidden and two line series. The shared context menu
        /// is attached and a fresh landscape print manager is bound to the control's document on
        /// every call. Any exception is passed to HandleError and not rethrown.
        /// </summary>
        private void InitialiseBlockadeTracePlot()
        {
            try
            {
                if (_blockadeTracePlot == null)
                    _blockadeTracePlot = new NChartControl();

                // Charts is checked for null before Clear so that a control without a chart
                // collection is left alone.
                if (_blockadeTracePlot.Charts != null)
                    _blockadeTracePlot.Charts.Clear();

                var cc = new NCartesianChart { BoundsMode = BoundsMode.Stretch };
                var cp = new NCartesianChart();
                cc.Axis(StandardAxis.Depth).Visible = false;
                cc.Series.Add(SeriesType.Line);
                cc.Series.Add(SeriesType.Line);
                plotContextMenu.SetContextMenuEx(_blockadeTracePlot, genericChartContextMenu);
                _blockadePlotPrintManager = new NPrintManager(_blockadeTracePlot.Document);
                _blockadePlotPrintManager.PageSettings.Landscape = true;

                if (_blockadeTracePlot == null)
                    _blockadeTracePlot = new NChartControl();

                _blockadeTracePlot.Panels.Add(cc);
            }
            catch (Exception e)
            {
                HandleError("", e, false);
            }
        }

        /// <summary>
        /// Rebuilds the full-trace chart. It returns at once when no target group is selected.
        /// Otherwise it makes sure chart styles exist, reuses or recreates the control, then adds a
        /// new chart with axes, legend and trace series.
        /// </summary>
        private void InitialiseFullTracePlot()
        {
            try
            {
                if (_targetAnalysisGroup == null)
                    return;

                // The axis setup below reads FullTracePlotStyle, so a null style makes the group's
                // chart styles get filled in before any axis is configured.
                if (FullTracePlotStyle == null)
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);

                // The context menu, print manager and ChartMouseDown handler are wired only when
                // the control is first created, so repeated rebuilds of the same control do not
                // attach the handler more than once.
                if (_fullTracePlot == null)
                {
                    _fullTracePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_fullTracePlot, genericChartContextMenu);
                    _fullTracePlotPrintManager = new NPrintManager(_fullTracePlot.Document);
                    _fullTracePlotPrintManager.PageSettings.Landscape = true;
                    _fullTracePlot.MouseDown += ChartMouseDown;
                }

                // If clearing or setting jitter on the existing control throws, a new control
                // replaces it and is wired the same way as a first-time creation; the replacement
                // is not given the jitter settings.
                try
                {
                    _fullTracePlot.Charts.Clear();
                    _fullTracePlot.Panels.Clear();
                    // Shadow jittering with 4 steps is applied on each rebuild that reaches this
                    // point.
                    _fullTracePlot.Settings.JitterMode = JitterMode.Shadow;
                    _fullTracePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    _fullTracePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_fullTracePlot, genericChartContextMenu);
                    _fullTracePlotPrintManager = new NPrintManager(_fullTracePlot.Document);
                    _fullTracePlotPrintManager.PageSettings.Landscape = true;
                    _fullTracePlot.MouseDown += ChartMouseDown;
                    
                }

                // The MaintainChartAspectRatio user setting picks Fit, which keeps the chart's
                // proportions, over Stretch, which fills the docked panel.
                var cc = new NCartesianChart
                {
                    BoundsMode =
                        Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch,
                    Dock = DockStyle.Fill,
                    Margins = new NMarginsL(10, 20, 10, 10)
                };

                var xAxisLabel = "Time (s)";
                ConfigureTracePlotXAxis(cc, FullTracePlotStyle, xAxisLabel);

                xAxisLabel = "Current (nA)";
                // The same label variable is reused, so the Y axis receives "Current (nA)" while
                // the X axis kept "Time (s)".
                ConfigureTracePlotYAxis(cc, FullTracePlotStyle, xAxisLabel);

                // The legend is set up before the chart is added to the panels, and the series are
                // configured only after the chart is in place.
                SetupLegend(_fullTracePlot, cc);
                _fullTracePlot.Panels.Add(cc);
                ConfigureTraceSeries(cc);
            }
            catch (Exception e)
            {
                HandleError("", e, false);
            }
        }

        /// <summary>
        /// Follows the same steps as InitialiseFullTracePlot for the RMS control and its print
        /// manager, and also takes its axis style from FullTracePlotStyle.
        /// </summary>
        private void InitialiseRMSTracePlot()
        {
            try
            {
                if (_targetAnalysisGroup == null)
                    return;

                // FullTracePlotStyle is also the style used here, so it is the one ensured before
                // configuring axes.
                if (FullTracePlotStyle == null)
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);

                if (_rmsTracePlot == null)
                {
                    _rmsTracePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_rmsTracePlot, genericChartContextMenu);
                    _rmsTracePlotPrintManager = new NPrintManager(_rmsTracePlot.Document);
                     _rmsTracePlotPrintManager.PageSettings.Landscape = true;
                    _rmsTracePlot.MouseDown += ChartMouseDown;
                }

                try
                {
                    _rmsTracePlot.Charts.Clear();
                    _rmsTracePlot.Panels.Clear();
                    _rmsTracePlot.Settings.JitterMode = JitterMode.Shadow;
                    _rmsTracePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    _rmsTracePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_rmsTracePlot, genericChartContextMenu);
                    _rmsTracePlotPrintManager = new NPrintManager(_rmsTracePlot.Document);
                    _rmsTracePlotPrintManager.PageSettings.Landscape = true;
                    _rmsTracePlot.MouseDown += ChartMouseDown;
                 
                }

                var cc = new NCartesianChart
                {
                    BoundsMode =
                        Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch,
                    Dock = DockStyle.Fill,
                    Margins = new NMarginsL(10, 20, 10, 10)
                };

                var xAxisLabel = "Time (s)";
                ConfigureTracePlotXAxis(cc, FullTracePlotStyle, xAxisLabel);

                xAxisLabel = "Current (nA)";
                ConfigureTracePlotYAxis(cc, FullTracePlotStyle, xAxisLabel);

                SetupLegend(_rmsTracePlot, cc);
                _rmsTracePlot.Panels.Add(cc);
                ConfigureTraceSeries(cc);
            }
            catch (Exception e)
            {
                HandleError("", e, false);
            }
        }

        /// <summary>
        /// Follows the same steps as InitialiseFullTracePlot for the zoom control. Charts[0] of
        /// this control is the chart whose X-axis sections UpdateBlockadeHighlight and
        /// RemoveBlockadeHighlight change.
        /// </summary>
        private void InitialiseZoomTracePlot()
        {
            try
            {
                if (_targetAnalysisGroup == null)
                    return;

                if (FullTracePlotStyle == null)
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);

                if (_zoomTracePlot == null)
                {
                    _zoomTracePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_zoomTracePlot,genericChartContextMenu);
                    _zoomTracePlotPrintManager = new NPrintManager(_zoomTracePlot.Document);
                    _zoomTracePlotPrintManager.PageSettings.Landscape = true;
                    _zoomTracePlot.MouseDown += ChartMouseDown;
                }

                try
                {
                    _zoomTracePlot.Charts.Clear();
                    _zoomTracePlot.Panels.Clear();
                    _zoomTracePlot.Settings.JitterMode = JitterMode.Shadow;
                    _zoomTracePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    _zoomTracePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_zoomTracePlot, genericChartContextMenu);
                    _zoomTracePlotPrintManager = new NPrintManager(_zoomTracePlot.Document);
                    _zoomTracePlotPrintManager.PageSettings.Landscape = true;
                    _zoomTracePlot.MouseDown += ChartMouseDown;

                }

                var cc = new NCartesianChart
                {
                    BoundsMode =
                        Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch,
                    Dock = DockStyle.Fill,
                    Margins = new NMarginsL(10, 20, 10, 10)
                };

                var xAxisLabel = "Time (s)";
                ConfigureTracePlotXAxis(cc, FullTracePlotStyle, xAxisLabel);

                xAxisLabel = "Current (nA)";
                ConfigureTracePlotYAxis(cc, FullTracePlotStyle, xAxisLabel);

                SetupLegend(_zoomTracePlot, cc);
                _zoomTracePlot.Panels.Add(cc);
                ConfigureTraceSeries(cc);
            }
            catch (Exception e)
            {
                HandleError("", e, false);
            }
        }

        /// <summary>
        /// Sets CurrentTraceSummary for the current record by reading a stored summary from the
        /// record's archive. When the summary directory or file is not found,
        /// GenerateCurrentTraceSummary builds one instead. On any error a message box is shown,
        /// CurrentTraceSummary is cleared and the error is logged.
        /// </summary>
        private void LoadCurrentTraceSummary()
        {
            try
            {
                if (_targetAnalysisGroup?.CurrentRecord == null)
                    return;

                var file = _targetAnalysisGroup.CurrentRecord.ArchiveFile;

                // The registration key is set before any storage object is constructed.
                SolFSStorage.SetRegistrationKey(SignalProcessor.FileProcessor.SolKey);

                // Every SolFS storage opened in this class uses a page size of 65536.
                using (var model = new SolFSStorage
                {
                    FileName = file,
                    PageSize = 65536
                })
                {
                    var directory = SignalProcessor.FileProcessor.TraceSummaryDirectory;
                    var searchResult = new StorageSearch();

                    model.Open(StorageOpenMode.OpenExisting);

                    // The first search, restricted to folders, only checks that the summary
                    // directory exists inside the archive.
                    if (model.FindFirstEx(directory, StorageSearchKind.FoldersOnly, ref searchResult, 1))
                    {
                        // The summary name comes from the raw file name with its extension
                        // replaced, e.g. "run1.dat" becomes "run1.summaryTrace" and is then looked
                        // up under the summary directory.
                        var t = Path.GetFileName(_targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.RawFile);

                        t = Path.ChangeExtension(t, "summaryTrace");

                        // An empty name ends the method without reading or generating a summary.
                        if (string.IsNullOrEmpty(t))
                            return;

                        t = Path.Combine(directory, t);
                        // The second search, restricted to files, supplies the full stored path
                        // that the read stream opens.
                        if (model.FindFirstEx(t, StorageSearchKind.FilesOnly, ref searchResult, 1))
                        {
                            using
                            (
                                var mStream = new SolFSStream
                                (
                                    model,
                                    searchResult.FullName,
                                    false,
                                    true,
                                    false,
                                    true,
                                    true,
                                    "",
                                    SolFSEncryption.NoEncryption,
                                    0
                                )
                            )
                            {
                                CurrentTraceSummary = ProtoBuf.Serializer.Deserialize<TraceSummaryStream>(mStream);
                            }

                            // On a successful read the search is closed and the method returns, so
                            // no summary is generated.
                            model.FindClose(ref searchResult);
                            return;
                        }
                    }

                    // Reached when either search fails; the search is closed before falling
                    // through to generation.
                    model.FindClose(ref searchResult);
                }

                // Generation runs only after the storage has been disposed by the using block.
                GenerateCurrentTraceSummary();
            }
            catch (Exception e)
            {
                MessageBoxEx.Show(this, e.Message, "Error");
                CurrentTraceSummary = null;
                HandleError("current trace summary failed", e, false, false);
            }
        }

        /// <summary>
        /// Prepares CurrentTraceZoom for the current record, or clears it when there is no record
        /// or its raw file is not in the container.
        /// </summary>
        private void LoadCurrentTraceZoom()
        {
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null)
            {
                CurrentTraceZoom = null;
                return;
            }

            var file = _targetAnalysisGroup.FileName;

            // For the first analysis group the raw data is read from the record's own archive
            // file; for any other group it is read from the group's file.
            if (_targetAnalysisGroup == _analysisGroups[0])
            {
                file = _targetAnalysisGroup.CurrentRecord.ArchiveFile;
            }

            // The zoom view is cleared rather than fed a raw file that the container does not
            // hold.
            if (!Archive.IDFS.FileExists(file, _targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.RawFile))
            {
                CurrentTraceZoom = null;
                return;
            }

            // The TraceDetailView is created once and then reused, and each call replaces its data
            // through SetData.
            if (CurrentTraceZoom == null)
            {
                CurrentTraceZoom = new SignalProcessor.TraceDetailView(this);
            }

            // The sweep duration is the blockade-statistics end time minus the start time, e.g.
            // 7.5 − 2.5 = 5.0.
            var sweepDuration = (_targetAnalysisGroup.CurrentRecord.EventRecord.DeStatistics.BsEndTime) - (_targetAnalysisGroup.CurrentRecord.EventRecord.DeStatistics.BsStartTime);
            CurrentTraceZoom.SetData(
                file, 
                _targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.RawFile,
                sweepDuration
            );
        }

        /// <summary>
        /// Removes every X-axis section from the first zoom chart; it does nothing when the zoom
        /// chart has no charts.
        /// </summary>
        private void RemoveBlockadeHighlight()
        {
            if (_zoomTracePlot?.Charts == null || _zoomTracePlot.Charts.Count < 1)
                return;

            ((NStandardScaleConfigurator)_zoomTracePlot.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator).Sections.Clear();
        }

        /// <summary>
        /// Clears any existing highlight on the zoom chart's X axis, then adds a translucent yellow
        /// band over the current blockade when the binding source has a current Blockade and the
        /// highlight setting is on.
        /// </summary>
        private void UpdateBlockadeHighlight()
        {
            if (_zoomTracePlot?.Charts == null || _zoomTracePlot.Charts.Count < 1)
                return;

            var axisy = (NStandardScaleConfigurator)_zoomTracePlot.Charts[0].Axis(StandardAxis.PrimaryX).ScaleConfigurator;
            axisy.Sections.Clear();

            // The sections are cleared before this check, so turning the setting off or losing the
            // selection leaves the chart unhighlighted.
            if (blockadeDataStreamBindingSource == null || blockadeDataStreamBindingSource.Current == null || !Settings.Default.HighlightCurrentBlockadeInTracePlot)
                return;

            var b = ((Blockade)blockadeDataStreamBindingSource.Current).BlockadeStartTime;
            // BlockadeDuration is divided by 1000 before being added to the start time, e.g. start
            // 2.0 with duration 150 gives a band from 2.0 to 2.15.
            var e = ((Blockade)blockadeDataStreamBindingSource.Current).BlockadeStartTime + ((Blockade)blockadeDataStreamBindingSource.Current).BlockadeDuration/1000.0;
            var section = new NScaleSectionStyle
            {
                Range = new NRange1DD(b,e)
            };
            // The band is drawn on both the left and right chart walls.
            section.SetShowAtWall(ChartWallType.Left, true);
            section.SetShowAtWall(ChartWallType.Right, true);
            // Alpha 100 of 255 keeps the trace visible through the yellow band.
            section.RangeFillStyle = (new NColorFillStyle(DrawingColor.FromArgb(100, DrawingColor.Yellow)));
            axisy.Sections.Add(section);
        }

        /// <summary>
        /// Deletes the group's signatures according to its file extension, marks the group
        /// unsigned, writes an audit event and refreshes the UI. Any other extension deletes
        /// nothing but still takes the success path. On failure a failure audit event and an error
        /// box are produced, and Signed is left as it was.
        /// </summary>
        private void DeleteSignature(AnalysisGroup analysisGroup)
        {
            if (!File.Exists(analysisGroup.FileName))
                return;

            try
            {
                var ext = Path.GetExtension(analysisGroup.FileName);

                if (ext == null)
                    return;

                // ToLowerInvariant makes the match case-insensitive, so ".IDAX" is handled the
                // same as ".idax".
                switch (ext.ToLowerInvariant())
                {
                    case ".idfs":
                        DeleteSignaturesFromIDFS(analysisGroup);
                        break;

                    case ".idax":
                        DeleteSignaturesFromIDAX(analysisGroup);
                        break;
                }

                analysisGroup.Signed = false;

                var e = "Signatures deleted from Data File";

                Audit.WriteEvent(Login.UserID, DateTime.Now, e, "data", analysisGroup.ID);
                SetUIToSignedGroup(false);
                RenderTree(true);
            }
            catch
            {
                var e = "Attempt to delete Signatures from Data File failed";
                Audit.WriteEvent(Login.UserID, DateTime.Now, e, "data", analysisGroup.ID);
                MessageBoxEx.Show(e, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Opens the zip archive, removes every entry named "Signature.dxml" and saves it with the
        /// Zip64 and AES-256 settings applied.
        /// </summary>
        private void DeleteSignaturesFromIDAX(AnalysisGroup analysisGroup)
        {
            using (var zip = ZipFile.Read(analysisGroup.FileName))
            {
                zip.UseZip64WhenSaving = Zip64Option.Always;
                zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                zip.Password = "ZIP_PASSWORD_PLACEHOLDER";

                var entries = zip.SelectEntries("Signature.dxml");

                foreach (ZipEntry entry in entries)
                {
                    zip.RemoveEntry(entry);
                }

                zip.Save();
            }
        }

        /// <summary>
        /// Deletes the signature file inside the storage when it exists; a missing file leaves the
        /// storage unchanged.
        /// </summary>
        private void DeleteSignaturesFromIDFS(AnalysisGroup analysisGroup)
        {
            using (var model = new SolFSStorage
            {
                FileName = analysisGroup.FileName,
                PageSize = 65536
            })
            {
                model.Open(StorageOpenMode.OpenExisting);
                if (model.FileExists(Archive.IDFS.SignatureFile))
                    model.DeleteFile(Archive.IDFS.SignatureFile);
            }
        }

        /// <summary>
        /// Returns the group's Signature, or null when the file is missing, the extension is not
        /// ".idfs" or ".idax", or the reader throws; callers get null for an unsigned file and for
        /// an unreadable one alike.
        /// </summary>
        private Signature GetSignature(AnalysisGroup analysisGroup)
        {
            if (!File.Exists(analysisGroup.FileName))
                return null;
            var ext = Path.GetExtension(analysisGroup.FileName);
            if (ext == null)
                return null;

            try
            {
                switch (ext.ToLowerInvariant())
                {
                    case ".idfs":
                        return GetSignatureFromIDFS(analysisGroup);

                    case ".idax":
                        return GetSignatureFromIDAX(analysisGroup);
                }
            }
            catch
            {
                // ignored
            }

            return null;
        }

        /// <summary>
        /// Extracts the first "Signature.dxml" entry into memory using moo as the password, then
        /// deserializes it; returns null when the archive has no such entry.
        /// </summary>
        private Signature GetSignatureFromIDAX(AnalysisGroup analysisGroup)
        {
            using (var zip = ZipFile.Read(analysisGroup.FileName))
            {
                zip.UseZip64WhenSaving = Zip64Option.Always;
                zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                zip.Password = "ZIP_PASSWORD_PLACEHOLDER";

                var entries = zip.SelectEntries("Signature.dxml");

                if (entries.Count <= 0)
                    return null;

                using (var o = new MemoryStream())
                {
                    entries.ElementAt(0).ExtractWithPassword(o, moo);
                    // Extraction leaves the stream at its end, so it is rewound before
                    // deserializing.
                    o.Seek(0, SeekOrigin.Begin);
                    return ProtoBuf.Serializer.Deserialize<Signature>(o);
                }
            }
        }

        /// <summary>
        /// Reads the signature file from the storage. Its own catch shows a message and returns
        /// null, so GetSignature's catch is not reached for errors raised in here.
        /// </summary>
        private Signature GetSignatureFromIDFS(AnalysisGroup analysisGroup)
        {
            try
            {
                using (var model = new SolFSStorage
                {
                    FileName = analysisGroup.FileName,
                    PageSize = 65536
                })
                {
                    model.Open(StorageOpenMode.OpenExisting);

                    if (!model.FileExists(Archive.IDFS.SignatureFile))
                        return null;

                    using
                    (
                        var mStream = new SolFSStream(model, Archive.IDFS.SignatureFile, false, true, false, true,
                            true, "", SolFSEncryption.NoEncryption, 0)
                    )
                    {
                        return ProtoBuf.Serializer.Deserialize<Signature>(mStream);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show("sig check failed => " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Writes signatures in the format chosen by the extension. Unknown extensions and any
        /// errors are ignored silently, and the group's Signed state is then left unchanged because
        /// only the format methods set it.
        /// </summary>
        private void SetSignature(AnalysisGroup analysisGroup, Signature sigs)
        {
            if (!File.Exists(analysisGroup.FileName))
                return;
            var ext = Path.GetExtension(analysisGroup.FileName);
            if (ext == null)
                return;

            try
            {
                switch (ext.ToLowerInvariant())
                {
                    case ".idfs":
                        SetSignaturesToIDFS(analysisGroup, sigs);
                        break;

                    case ".idax":
                        SetSignaturesToIDAX(analysisGroup, sigs);
                        break;
                }
            }
            catch
            {
                // ignored
            }
        }

        /// <summary>
        /// Replaces the archive's signature by removing all "Signature.dxml" entries, serializing
        /// the new Signature into memory and adding it back under the same name before saving.
        /// </summary>
        private void SetSignaturesToIDAX(AnalysisGroup analysisGroup, Signature sigs)
        {
            using (var zip = ZipFile.Read(analysisGroup.FileName))
            {
                zip.UseZip64WhenSaving = Zip64Option.Always;
                zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                zip.Password = "ZIP_PASSWORD_PLACEHOLDER";

                var entries = zip.SelectEntries("Signature.dxml");

                foreach (ZipEntry entry in entries)
                {
                    zip.RemoveEntry(entry);
                }

                using (var o = new MemoryStream())
                {
                    ProtoBuf.Serializer.Serialize(o, sigs);
                    // The memory stream is rewound so that AddEntry reads the serialized bytes
                    // from the start.
                    o.Seek(0, SeekOrigin.Begin);
                    // The password is switched to moo before AddEntry, so the new entry is written
                    // with that password, which is also the one GetSignatureFromIDAX extracts
                    // with.
                    zip.Password = moo;
                    zip.AddEntry("Signature.dxml", o);
                    zip.Save();
                }

                // The group and UI are updated only after Save has returned without throwing.
                analysisGroup.Signed = true;
                analysisGroup.Signatures = sigs;
                SetUIToSignedGroup(true);
                RenderTree(true);
            }
        }

        /// <summary>
        /// Replaces the storage's signature file with a newly serialized Signature, then marks the
        /// group signed and refreshes the UI.
        /// </summary>
        private void SetSignaturesToIDFS(AnalysisGroup analysisGroup, Signature sigs)
        {
            using (var model = new SolFSStorage
            {
                FileName = analysisGroup.FileName,
                PageSize = 65536
            })
            {
                model.Open(StorageOpenMode.OpenExisting);

                // Any old signature file is deleted first so that the write stream starts a new
                // file.
                if (model.FileExists(Archive.IDFS.SignatureFile))
                    model.DeleteFile(Archive.IDFS.SignatureFile);


                using
                (
                    var mStream = new SolFSStream(model, Archive.IDFS.SignatureFile, true, false, true, true,
                        true, "", SolFSEncryption.NoEncryption, 0)
                )
                {
                    ProtoBuf.Serializer.Serialize(mStream, sigs);
                }

                analysisGroup.Signed = true;
                analysisGroup.Signatures = sigs;
                SetUIToSignedGroup(true);
                RenderTree(true);
            }
        }

        /// <summary>
        /// Shows the delete-signature dialog and, on OK, checks the typed credentials before
        /// calling DeleteSignature on the current target group. A mismatch shows an error and
        /// returns without touching the file.
        /// </summary>
        private void ShowDeleteSignaturesForm()
        {
            var frm = new Part11.DeleteSignatureForm();

            if (frm.ShowDialog() != DialogResult.OK)
                return;

            var h = Cassandra.Framework.Cryptography.Core.HashBuilder.Create(Cassandra.Framework.Cryptography.Core.HashAlgorithmType.ShaManaged);


            var eh = "";

            if (Login.WindowsLogin)
            {
                using (var ctx = new System.DirectoryServices.AccountManagement.PrincipalContext(System.DirectoryServices.AccountManagement.ContextType.Machine))
                {
                    // Path.GetFileName keeps the part after the last backslash, so a login of
                    // "HOST\\alice" is compared as "alice", and the password is then validated
                    // against the local machine context.
                    if (!frm.UserID.Equals(Path.GetFileName(Login.UserID)) || !ctx.ValidateCredentials(frm.UserID, frm.Password))
                    {
                        MessageBoxEx.Show("Incorrect UserID/Password details, the file signature has not been altered",
                            "Incorrect Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        // A failed Windows credential check writes an audit event before
                        // returning.
                        eh = "incorrect signature when user attempted to sign data file";
                        Audit.WriteEvent(Login.UserID, DateTime.Now, eh, "data", _targetAnalysisGroup.ID);
                        return;
                            
                    }
                }
            }
            else
            {
                string pw;

                try
                {
                    // A hashing failure is reported as wrong credentials.
                    pw = h.ComputeHash(frm.Password);
                }
                catch
                {
                    MessageBoxEx.Show("Incorrect UserID/Password details, the file signature has not been altered",
                        "Incorrect Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }

                // Deletion proceeds only when a login exists, the stored password equals the hash
                // of the typed one and the typed user ID matches exactly.
                if (Login == null || Login.Password != pw || frm.UserID != Login.UserID)
                {
                    MessageBoxEx.Show("Incorrect UserID/Password details, the file signature has not been altered",
                        "Incorrect Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }

            DeleteSignature(_targetAnalysisGroup);
        }

        private void ShowSealForm(AnalysisGroup _targetAnalysisGroup)
        {
            throw new Exception("Security Violation");
        }

        private void ShowSecurityReport(AnalysisGroup _targetAnalysisGroup)
        {
            throw new Exception("Security Violation");
        }
    }
}
