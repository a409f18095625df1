/*
 * Opens analysis groups into the viewer, adds raw records, closes groups and saves them back to
 * archive files. AddData checks an incoming group against those already open and against the
 * records in group 0. A group with one record is handed to the record-level AddData; otherwise its
 * records are added, audited and signature-checked, and the group is registered and selected. The
 * SafeAdd, SafeClose and SafeAddRaw wrappers run this work on the form's own thread through
 * Invoke. SaveCurrentGroup decides whether the current file is shared with other groups, and so
 * whether to save one group or all of them. SaveGroup resolves or prompts for a target archive and
 * hands it to ProcessSave.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevComponents.DotNetBar;
using System.IO;
using SyvoVik;
using System.Windows.Forms;
using SignalProcessor;
using Ionic.Zip;
using Archive;
using SolFS;
using System.Drawing.Printing;
using Nevron.Chart;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Every failure returns an OpenMessage with Success false and no message box, except the
        /// over-limit warning and exceptions. An exception shows its message and then falls through
        /// to the generic Error result at the end.
        /// </summary>
        public OpenMessage AddData(AnalysisGroup analysisGroup)
        {
            try
            {
                var msg = new OpenMessage();
                // A null group or null record list is rejected before any viewer state is touched.
                if (analysisGroup == null || analysisGroup.Data == null)
                {
                    msg.Success = false;
                    msg.Type = OpenMessage.FailType.Error;
                    return msg;
                }

                // Count is never negative, so this rejects only an empty group.
                if (analysisGroup.Data.Count <= 0)
                {
                    msg.Success = false;
                    msg.Type = OpenMessage.FailType.Error;
                    return msg;
                }

                // The file name is required because the duplicate checks below and the archive
                // link given to a lone record are both keyed on it.
                if (string.IsNullOrEmpty(analysisGroup.FileName))
                {
                    msg.Success = false;
                    msg.Type = OpenMessage.FailType.Error;
                    return msg;
                }

                //This is an expensive call
                if (_analysisGroups.Any(group => @group.FileName != null && @group.FileName.ToLower() == analysisGroup.FileName.ToLower()))
                {
                    // Reached when an open group already has this file name, compared
                    // case-insensitively through ToLower. Groups with a null FileName are skipped,
                    // so they never match.
                    msg.Success = false;
                    msg.Type = OpenMessage.FailType.Error;
                    return msg;
                }

                // This indexes group 0 without a guard, so it relies on group 0 always being
                // present. A match means one of group 0's records is already stored in this
                // group's file.
                if (_analysisGroups[0].Data.Count > 0 &&
                    _analysisGroups[0].Data.Any(record => !string.IsNullOrEmpty(record.ArchiveFile) && record.ArchiveFile.ToLower() == analysisGroup.FileName.ToLower()))
                {
                    msg.Success = false;
                    msg.Type = OpenMessage.FailType.Error;
                    return msg;
                }

                //This can be an expensive operation if a ridiculous number of data sets are opened
                //N is the number of maximum feasible data sets
                //Two if statements to catch if the analysis only has one data set attached to it
                if (analysisGroup.Data.Count == 1)
                {
                    // Path for a group with one record: the record takes the group file as both
                    // its current and old archive, and Tag points back to the group. Its flags are
                    // cleared, and the result comes from the record overload of AddData. On this
                    // path, this method itself does not add the group to _analysisGroups.
                    analysisGroup.Data[0].ArchiveFile = analysisGroup.Data[0].OldArchiveFile = analysisGroup.FileName;
                    analysisGroup.Data[0].Tag = analysisGroup;
                    analysisGroup.ContainsModifiedData = false;
                    analysisGroup.Data[0].EventRecord.DeModified = false;

                    return AddData(analysisGroup.Data[0], true);
                }

                //This is an expensive operation
                //N is maximum number of realistic records
                if (DataRecordCount() + analysisGroup.Data.Count <= N)
                {
                    // The guard above allows the open only when DataRecordCount() plus the
                    // incoming records stays within N. For example, 95 open plus 6 incoming with N
                    // at 100 takes the warning branch instead. The data is sorted before
                    // AddRecords receives it.
                    analysisGroup.SortData();
                    if (AddRecords(analysisGroup))
                    {
                        // Under Part 11, a missing Audit or Login ends the open with Error.
                        // AddRecords has already run at that point, but the registration and
                        // refresh steps below are skipped.
                        if (Part11Compliant)
                        {
                            if (Audit != null && Login != null)
                            {
                                Audit.WriteEvent(Login.UserID, DateTime.Now, "Opened Analysis Group" + analysisGroup.Name, "data", analysisGroup.ID);
                            }
                            else
                            {
                                msg.Success = false;
                                msg.Type = OpenMessage.FailType.Error;
                                return msg;
                            }
                        }
                        // A group whose signature verifies keeps the signatures GetSignature
                        // returns, and it counts as signed only when that result is non-null. A
                        // failed verification deletes the signature.
                        if (VerifySignature(analysisGroup))
                        {
                            analysisGroup.Signatures = GetSignature(analysisGroup);
                            analysisGroup.Signed = (analysisGroup.Signatures != null);
                        }
                        else
                        {
                            DeleteSignature(analysisGroup);
                            analysisGroup.Signed = false;
                        }

                        // A file outside the DataDirectory root marks the group External and is
                        // also registered as external through IDFS.
                        if (!SameRoot(analysisGroup.FileName, DataDirectory))
                        {
                            analysisGroup.External = true;
                            IDFS.SetToExternal(analysisGroup.FileName);
                        }
                        // Cleared before the group is added so that a freshly opened group is not
                        // picked up by SaveAllGroups or SaveCurrentGroup as modified.
                        analysisGroup.ContainsModifiedData = false;
                        _analysisGroups.Add(analysisGroup);

                        ChangeAnalysisGroupTo(analysisGroup);

                        // Runs after ChangeAnalysisGroupTo, so the first record becomes current on
                        // whichever group that call made the target.
                        _targetAnalysisGroup.CurrentRecord = _targetAnalysisGroup.Data[0];

                        // This always holds here, because a single-record group returned earlier
                        // and an empty group was rejected.
                        if (analysisGroup.Data.Count > 1)
                        {
                            for (var i = 0; i < analysisGroup.Data.Count; i++)
                            {
                                // For calibration records, concentration-size fractions whose
                                // filter has no BfMagnitude are dropped. The loop walks backwards
                                // so RemoveAt does not shift unvisited items. For example, with
                                // fractions [A, B, C] where B and C match, j=2 removes C, j=1
                                // removes B, and A stays.
                                if ((analysisGroup.Data[i].EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration)
                                    && (analysisGroup.Data[i].Fractions != null))
                                {
                                    for (var j = analysisGroup.Data[i].Fractions.Count - 1; j >= 0; j--)
                                    {
                                        if ((analysisGroup.Data[i].Fractions[j].FractionType == BlockadeFractionType.ConcentrationSizeFraction)
                                            && (analysisGroup.Data[i].Fractions[j].FractionFilter.BfMagnitude == null))
                                        {
                                            analysisGroup.Data[i].Fractions.RemoveAt(j);
                                        }
                                    }
                                }
                                // Each loaded record starts unmodified.
                                analysisGroup.Data[i].EventRecord.DeModified = false;
                                // Each record gets its own audit entry. A missing Audit or Login
                                // returns Error partway through the loop, after the group has
                                // already been added and selected.
                                if (Part11Compliant)
                                {
                                    if (Audit != null && Login != null)
                                    {
                                        Audit.WriteEvent(Login.UserID, DateTime.Now, "Loaded Data File: " + analysisGroup.Data[i].EventRecord.DeLabel, "data", analysisGroup.Data[i].EventRecord.DeSampleRecord.SrGuid);
                                    }
                                    else
                                    {
                                        msg.Success = false;
                                        msg.Type = OpenMessage.FailType.Error;
                                        return msg;
                                    }
                                }
                            }
                        }
                        // The success path notifies DataChanged before the graph and tree refresh
                        // below.
                        DataChanged();
                        msg.Success = true;
                        msg.Type = OpenMessage.FailType.Succeed;

                    }
                    else
                    {
                        // A false result from AddRecords still falls through to the graph and tree
                        // refresh.
                        msg.Success = false;
                        msg.Type = OpenMessage.FailType.Error;
                    }
                    // The refresh runs for both a successful add and an AddRecords failure. It
                    // does not run for the early returns.
                    UpdateGraphs();
                    RenderTree(true);

                    return msg;
                }
                else
                {
                    // The user is warned here, and NExceeded lets callers tell the record-limit
                    // case apart from other errors.
                    MessageBoxEx.Show(this, "Opening this Analysis group will exceed the limit of " + N + " open data sets.  " +
                        "Please close some of the existing data sets before opening this Analysis Group", "Data set limit", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    msg.Success = false;
                    msg.Type = OpenMessage.FailType.NExceeded;
                    return msg;
                }

            }
            catch (Exception ex)
            {
                // The exception is shown to the user and not logged, and the method returns the
                // generic Error result below.
                MessageBoxEx.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return new OpenMessage { Success = false, Type = OpenMessage.FailType.Error };
        }

        /// <summary>
        /// Appends a SaveRecord to the unprocessed list and calls ResetBindings(false), which
        /// refreshes bound values without a schema change. It does nothing if the list or binding
        /// source is null, and errors go to HandleError.
        /// </summary>
        public void AddRawData(SaveRecord detectedEvents)
        {
            try
            {
                if ((_unprocessedFiles != null) && (unprocessedRecordBindingSource != null))
                {
                    _unprocessedFiles.Add(detectedEvents);
                    unprocessedRecordBindingSource.ResetBindings(false);
                    DataChanged();
                    RenderTree(true);
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Invoke runs AddData synchronously on the thread that owns the form and returns its
        /// result, which is cast back to OpenMessage. An exception raised by the call is caught
        /// here and becomes an Error result.
        /// </summary>
        public OpenMessage SafeAdd(BlockadeViewerRecord detectedEvents, bool mssg)
        {
            try
            {
                return ((OpenMessage)Invoke(new AddInvoker(AddData), detectedEvents, mssg));
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return new OpenMessage { Success = false, Type = OpenMessage.FailType.Error };
            }
        }

        /// <summary>
        /// Same marshalling as the overload above, for a DetectedEventRecord through
        /// AddEventInvoker.
        /// </summary>
        public OpenMessage SafeAdd(DetectedEventRecord detectedEvents, bool mssg)
        {
            try
            {
                return ((OpenMessage)Invoke(new AddEventInvoker(AddData), detectedEvents, mssg));
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return new OpenMessage { Success = false, Type = OpenMessage.FailType.Error };
            }
        }

        /// <summary>
        /// Marshals the group overload of AddData onto the form's thread. On failure it shows the
        /// raw stack trace in a plain MessageBox before logging.
        /// </summary>
        public OpenMessage SafeAdd(AnalysisGroup analysisGroup)
        {
            try
            {
                return ((OpenMessage)Invoke(new AddGroupInvoker(AddData), analysisGroup));
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.StackTrace);
                HandleError("", ex, false);
                return new OpenMessage { Success = false, Type = OpenMessage.FailType.Error };
            }
        }


        /// <summary>
        /// Group 0 is never removed, because the loop stops at index 1. With fewer than two groups
        /// nothing happens. Every later group whose FileName equals the given one is removed, and
        /// the loop walks backwards so RemoveAt keeps indices valid. This comparison is
        /// case-sensitive, unlike the ToLower checks in AddData.
        /// </summary>
        public void CloseGroup(AnalysisGroup rAnalysisGroup)
        {
            if (_analysisGroups == null || _analysisGroups.Count < 2)
            {
                return;
            }
            var ag = false;
            for (var i = _analysisGroups.Count - 1; i > 0; i--)
            {
                if (_analysisGroups[i].FileName.Equals(rAnalysisGroup.FileName))
                {
                    _analysisGroups.RemoveAt(i);
                    ag = true;
                }
            }

            // If no group matched, the views are left as they were.
            if (!ag)
            {
                return;
            }

            // After a removal, the first group in list order that still has records becomes the
            // target, and that may be group 0. For example, with [group 0 empty, A with 3
            // records], A is selected. If no group has records, group 0 is selected and all graphs
            // are closed.
            var moveToDefault = true;

            foreach (var analysisGroup in _analysisGroups)
            {
                if (analysisGroup.Data.Count <= 0)
                {
                    continue;
                }
                ChangeAnalysisGroupTo(analysisGroup);
                moveToDefault = false;
                break;
            }

            if (moveToDefault)
            {
                ChangeAnalysisGroupTo(_analysisGroups[0]);
                CloseAllGraphs();
            }

            DataChanged();
            UpdateDataView();
            UpdateGraphs();
            RenderTree(true);
        }

        /// <summary>
        /// A null group is ignored. Otherwise CloseGroup runs on the form's thread, and errors are
        /// both shown and logged.
        /// </summary>
        public void SafeClose(AnalysisGroup analysisGroup)
        {
            try
            {
                if (analysisGroup != null)
                {
                    Invoke(new CloseGroupInvoker(CloseGroup), analysisGroup);
                }
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Marshals AddRawData onto the form's thread, and errors go to HandleError without a
        /// message box.
        /// </summary>
        public void SafeAddRaw(SaveRecord detectedEvents)
        {
            try
            {
                Invoke(new AddRawInvoker(AddRawData), detectedEvents);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// A new group has an empty FileName, so SaveGroup will ask the user for a file before its
        /// first save. Each call gets a fresh Guid.
        /// </summary>
        private AnalysisGroup CreateNewGroupRecord(string name)
        {
            return new AnalysisGroup
            {
                Data = new List<BlockadeViewerRecord>(),
                Label = name,
                Name = name,
                FileName = "",
                OldGroup = "",
                NodeExpanded = true,
                SamplesExpanded = true,
                CalibrationExpanded = true,
                ID = Guid.NewGuid()
            };
        }

        /// <summary>
        /// The tree is re-rendered once after all groups are processed. SaveGroup catches its own
        /// errors, so one failing group does not stop the rest. Anything SaveData throws is not
        /// caught in this method.
        /// </summary>
        public void SaveAllGroups()
        {
            // Group 0 has no file of its own, so its modified records are saved one by one. Other
            // groups are saved whole, and their flag is cleared only when the group file is
            // written (ProcessSave).
            foreach (var analysisGroup in _analysisGroups)
            {
                // Group 0 is identified by reference, not by name or file.
                if (analysisGroup == _analysisGroups[0])
                {
                    foreach (var record in analysisGroup.Data.Where(record => record.EventRecord.DeModified))
                    {
                        SaveData(record);
                    }
                    continue;
                }
                if (analysisGroup.ContainsModifiedData)
                {
                    SaveGroup(analysisGroup);
                }
            }
            RenderTree(true);
        }

        /// <summary>
        /// Saves the target group, unless its files are shared with another open group, in which
        /// case every modified group is saved instead. When showDialog is false, every confirmation
        /// is skipped. Access, memory and other errors are each reported separately at the end.
        /// </summary>
        public void SaveCurrentGroup(bool showDialog)
        {
            try
            {
                var moveGroup = false;

                // Nothing is saved without a target group and a current record.
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null)
                {
                    return;
                }

                // For group 0, the current record counts as shared when its archive file matches
                // the file of another open group. The comparison is case-insensitive through
                // ToLowerInvariant.
                if (_targetAnalysisGroup == _analysisGroups[0])
                {
                    if (!string.IsNullOrEmpty(_targetAnalysisGroup.CurrentRecord.ArchiveFile))
                    {
                        var test = _targetAnalysisGroup.CurrentRecord.ArchiveFile.ToLowerInvariant();
                        if (_analysisGroups.Where(group => group != _analysisGroups[0] && !string.IsNullOrEmpty(group.FileName))
                            .Any(group => test == group.FileName.ToLowerInvariant()))
                        {
                            if (showDialog)
                            {
                                if (MessageBoxEx.Show("Multiple groups are related to the current file.  To proceed all modified groups will be saved", "Save All",
                                     MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
                                {
                                    return;
                                }
                            }
                            SaveAllGroups();
                            return;
                        }
                        // A record whose owning group, held in Tag, has a different file than the
                        // record's archive sets moveGroup. That only changes the confirmation text
                        // shown below.
                        if ((_targetAnalysisGroup.CurrentRecord.Tag is AnalysisGroup)
                            && (((AnalysisGroup)_targetAnalysisGroup.CurrentRecord.Tag).FileName.ToLowerInvariant() != test))
                        {
                            moveGroup = true;
                        }
                    }
                }
                else
                {
                    // For other groups, both the current record's archive and the group's own file
                    // must be known. Otherwise neither check runs, and the group is saved as a
                    // single group.
                    if (!string.IsNullOrEmpty(_targetAnalysisGroup.CurrentRecord.ArchiveFile) && !string.IsNullOrEmpty(_targetAnalysisGroup.FileName))
                    {
                        // A current record stored outside the group's own file sets moveGroup.
                        if (_targetAnalysisGroup.CurrentRecord.ArchiveFile.ToLowerInvariant() != _targetAnalysisGroup.FileName.ToLowerInvariant())
                        {
                            moveGroup = true;
                        }

                        var test = false;

                        // Scans records stored in another archive and stops at the first one whose
                        // archive belongs to another open group other than group 0. For example,
                        // group G with file g.idf2 holding a record from h.idf2, while group H
                        // with file h.idf2 is open, sets test.
                        foreach (var record in _targetAnalysisGroup.Data.Where(record => !string.IsNullOrEmpty(_targetAnalysisGroup.FileName)
                            && record.ArchiveFile.ToLowerInvariant() != _targetAnalysisGroup.FileName.ToLowerInvariant()
                            || string.IsNullOrEmpty(_targetAnalysisGroup.FileName) && !string.IsNullOrEmpty(record.ArchiveFile)))
                        {
                            var testFile = record.ArchiveFile.ToLowerInvariant();

                            foreach (var tg in _analysisGroups)
                            {
                                if (tg != _targetAnalysisGroup && tg != _analysisGroups[0] && !string.IsNullOrEmpty(tg.FileName)
                                    && tg.FileName.ToLowerInvariant() == testFile)
                                {
                                    test = true;
                                    break;
                                }
                            }
                            if (test)
                            {
                                break;
                            }
                        }

                        // The reverse check asks whether any other group, including group 0, holds
                        // a record stored in this group's file. test is overwritten for each
                        // group, and the loop stops at the first true result.
                        if (!test && !string.IsNullOrEmpty(_targetAnalysisGroup.FileName))
                        {
                            foreach (var tg in _analysisGroups)
                            {
                                if (tg != _targetAnalysisGroup)
                                {
                                    test = tg.Data.Any(record => !string.IsNullOrEmpty(_targetAnalysisGroup.FileName)
                                        && !string.IsNullOrEmpty(record.ArchiveFile)
                                        && record.ArchiveFile.ToLowerInvariant() == _targetAnalysisGroup.FileName.ToLowerInvariant());

                                }

                                if (test)
                                {
                                    break;
                                }
                            }
                        }

                        // A shared file forces a save of all modified groups. Cancel aborts the
                        // whole save.
                        if (test)
                        {
                            if (showDialog)
                            {
                                if (MessageBoxEx.Show("Multiple groups are related to the current file.  To proceed all modified groups will be saved", "Save All",
                                     MessageBoxButtons.OKCancel, MessageBoxIcon.Information) == DialogResult.Cancel)
                                {
                                    return;
                                }
                            }
                            SaveAllGroups();
                            return;
                        }
                    }
                }

                // Both branches ask only for OK or Cancel. moveGroup only changes the wording of
                // the confirmation.
                if (moveGroup)
                {
                    if (showDialog && MessageBoxEx.Show("Multiple groups are related to the current file.  To proceed all modified groups will be saved", "Update Saved Data File",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        return;
                    }
                }
                else
                {
                    if (showDialog && MessageBoxEx.Show("OK to update existing data file with current Dataset information", "Update Saved Data File",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Question) != DialogResult.OK)
                    {
                        return;
                    }
                }

                // Group 0 saves its modified records one at a time. Another group is saved only
                // when ContainsModifiedData is set, so a confirmed save of an unmodified group
                // writes nothing.
                if (_targetAnalysisGroup == _analysisGroups[0])
                {
                    foreach (var record in _targetAnalysisGroup.Data.Where(record => record.EventRecord.DeModified))
                    {
                        SaveData(record);
                    }
                }
                else
                {
                    if (_targetAnalysisGroup.ContainsModifiedData)
                    {
                        SaveGroup(_targetAnalysisGroup);
                    }
                }
                RenderTree(true);
            }
            catch (UnauthorizedAccessException)
            {
                // The path in the message comes from saveFileDialog1.FileName, whatever that
                // dialog last held.
                MessageBoxEx.Show("The application cannot save to the current file location (" + saveFileDialog1.FileName + ") please check that this is "
                    + "not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location",
                    "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch(OutOfMemoryException)
            {
                // An out-of-memory error gets its own message, apart from the general error
                // handler.
                ShowOutOfMemoryMessage();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Resolves the archive path to write. An existing file is written into (newArchive false).
        /// Otherwise the user is asked for a new path that must not already exist. The result goes
        /// to ProcessSave with no callback, and any error is shown, logged and not rethrown.
        /// </summary>
        private void SaveGroup(AnalysisGroup targetGroup)
        {
            try
            {
                var name = targetGroup.FileName;
                // A known name with another extension is moved onto ArchiveExtension. For example,
                // run.abc becomes run plus ArchiveExtension. The extension check is
                // case-sensitive.
                if (!string.IsNullOrEmpty(name) && Path.GetExtension(name) != FileProcessor.ArchiveExtension)
                {
                    name = Path.ChangeExtension(name, FileProcessor.ArchiveExtension);
                }
 
                // The storage registration key is set before any archive work starts.
                SolFSStorage.SetRegistrationKey(FileProcessor.SolKey);

                bool newArchive;

                // A new archive is needed when the group has no file yet or its file no longer
                // exists.
                if (string.IsNullOrEmpty(name) || !File.Exists(name))
                {
                    var showSave = true;

                    // do not ask the user to move data to another folder if any of the outside samples live in the folder we attempt to save
                    if (Part11Compliant && (targetGroup.Data.Any(record => (!SameRoot(record.ArchiveFile, DataDirectory)))))
                    {
                        showSave = false;
                    }

                    // The non-short-circuit & gives the same result as && for these two bools.
                    if (Part11Compliant & showSave)
                    {
                        _saveDialog.Filter = "Analysis Group File | *" + FileProcessor.ArchiveExtension;
                        _saveDialog.DialogTitle = targetGroup.Name;
                        _saveDialog.ApplicationDirectory = DataDirectory;
                        _saveDialog.CancelButtonEnabled = true;
                        try
                        {
                            // Default name: a group with no file and one record uses that record's
                            // label, passed through MakeSafe. Otherwise it uses the group name.
                            // Any failure while setting these defaults is ignored, so the dialog
                            // still opens.
                            if (string.IsNullOrEmpty(name) && targetGroup.Data.Count == 1)
                            {
                                _saveDialog.SaveFile = TextCoverter.MakeSafe(targetGroup.Data[0].EventRecord.DeLabel);
                            }
                            else
                            {
                                _saveDialog.SaveFile = targetGroup.Name;
                            }
                        }
                        catch
                        {

                        }
                        if (_saveDialog.ShowDialog() == DialogResult.OK)
                        {
                            // The chosen path is given the literal extension .idf2, and an
                            // existing file is refused rather than overwritten.
                            name = Path.ChangeExtension(_saveDialog.SaveFile, ".idf2");
                            if (File.Exists(name))
                            {
                                MessageBoxEx.Show("This file already exists, you cannot save over top of an existing file",
                                    "Existing file error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            // FileName is assigned only after the path is accepted, so a cancel or
                            // rejection leaves the group unchanged. Cancelling this Part 11 dialog
                            // returns without any warning.
                            targetGroup.FileName = name;
                            newArchive = true;
                        }
                        else
                        {
                            return;
                        }
                    }
                    else
                    {
                        saveFileDialog1.Filter = "Analysis Group File | *" + FileProcessor.ArchiveExtension;
                        saveFileDialog1.DefaultExt = FileProcessor.ArchiveExtension;
                        saveFileDialog1.AddExtension = true;
                        // The overwrite prompt is turned off because an existing target is refused
                        // explicitly after the dialog closes.
                        saveFileDialog1.OverwritePrompt = false;
                        try
                        {
                            if (string.IsNullOrEmpty(name) && targetGroup.Data.Count == 1)
                            {
                                saveFileDialog1.FileName = TextCoverter.MakeSafe(targetGroup.Data[0].EventRecord.DeLabel);
                            }
                            else
                            {
                                // A failure while setting these defaults is swallowed by the empty
                                // catch, and the dialog then opens with whatever values it already
                                // holds.
                                saveFileDialog1.InitialDirectory = Path.GetDirectoryName(name);
                                saveFileDialog1.FileName = targetGroup.Name;
                            }
                        }
                        catch
                        {

                        }
                        if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                        {
                            // Rejects a choice with no file-name part, such as a bare extension.
                            if (String.IsNullOrEmpty(Path.GetFileNameWithoutExtension(saveFileDialog1.FileName)))
                            {
                                MessageBoxEx.Show(string.Format(" [{0}] is not a valid file name",saveFileDialog1.FileName),
                                    "file name error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            name = Path.ChangeExtension(saveFileDialog1.FileName, ".idf2");
  
                            if (File.Exists(name))
                            {
                                MessageBoxEx.Show(string.Format("You are attempting to save to {0} this file already exists", name),
                                    "Existing file error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                return;
                            }
                            targetGroup.FileName = name;
                            newArchive = true;
                        }
                        else
                        {
                            // Cancelling the standard dialog shows a data-loss warning and returns
                            // without saving.
                            MessageBoxEx.Show(this, "You have chosen to not save this record. If you do not save this data file the associated data will be deleted from your system.  If you do not intend to do this please save this file again",
                                "Data Loss Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return;
                        }
                    }
                }
                else
                {
                    // An existing archive file is opened and written into rather than created.
                    newArchive = false;
                }

                // The save request bundles the resolved path, the new-archive flag and the group.
                // No completion callback is set.
                SaveValues Transit = new SaveValues()
                {
                    CallBack = null,
                    TargetFile = name,
                    OpenNewArchive = newArchive,
                    TargetGroup = targetGroup
                };

                ProcessSave(Transit);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                HandleError("", ex, false);
            }
        }

    }
}
