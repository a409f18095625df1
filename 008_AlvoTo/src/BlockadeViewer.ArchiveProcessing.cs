/*
 * Saves an analysis group into a target SolFS archive and manages the files around it. ProcessSave
 * writes the serialized group to FileProcessor.GroupItem in the target. It then moves each
 * record's raw, details and check files out of its previous archive, removes the record's entry
 * from that archive's group item, and deletes archives left with no raw data or group.
 * TidyGroupToProcessedData prunes raw and summary files whose names match no record ID.
 * ProcessArchive runs analysis on a thread-pool worker while a modal progress window in _pWin
 * shows FileProcessor messages, and it leaves any result in _processedGroup. ProcessSave must copy
 * each record's ArchiveFile into OldArchiveFile before it points the record at the target, because
 * the move and clean-up loops read OldArchiveFile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using ExoidLogger;
using AlvoTo.Part11;
using SyvoVik;
using SyvoVik.aData.Dialogs;
using SyvoVik.Part11;
using ProtoBuf;
using SignalProcessor;
using SolFS;
using Point = System.Drawing.Point;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        #region CONSTANTS

        /// <summary>
        /// SearchDirectories is passed to FindFirstEx whenever a directory is looked up.
        /// SearchFiles is passed whenever a file or wildcard is looked up. Every search in this
        /// class passes SearchFlags.
        /// </summary>
        private const int SearchDirectories = 2;
        private const int SearchFiles = 1;
        private const uint SearchFlags = 1u;

        #endregion

        #region METHODS

        #region GENERAL METHODS

        /// <summary>
        /// Takes an object so it can run as a queued callback, and returns without doing anything
        /// unless it gets SaveValues. Errors on individual moved records are reported and skipped.
        /// Errors while writing the group item or the raw data directory leave the method.
        /// </summary>
        private void ProcessSave(object so)
        {
            if (!(so is SaveValues)) return;
            bool newFile = ((SaveValues)so).OpenNewArchive;
            string sTargetFile = ((SaveValues)so).TargetFile;
            AnalysisGroup ag = ((SaveValues)so).TargetGroup;

            SolFSStorage targetStorage = null;

            // Precedence groups this as (exists & new) || (!exists & !new), so the file state must
            // match the mode. With OpenNewArchive true, an existing target is refused. With
            // OpenNewArchive false, a missing target is refused.
            if (System.IO.File.Exists(sTargetFile) & newFile || !System.IO.File.Exists(sTargetFile) & !newFile)
            {
                MessageBoxEx.Show("Save Error:11036. The file state is incorrect", "Save Error", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                HandleError("Save Error:11036. The file state is incorrect", new Exception("save error"), false, false);
                return;
            }

            // open target
            targetStorage = new SolFSStorage { FileName = sTargetFile, PageSize = 64 * 1024 };
            // The target stays open for the whole save and is disposed before AllGroupsSaved runs.
            using (targetStorage)
            {
                // A new archive is created with CreateAlways. An existing one is opened
                // read-write.
                targetStorage.Open(newFile ? StorageOpenMode.CreateAlways : StorageOpenMode.ReadWriteExisting);

                // force save all data in group
                bool sameGUID = true;
                // ToList fixes the set of records to move before the loop below overwrites every
                // ArchiveFile with the target. A lazy query would find no records once that loop
                // has run.
                List<BlockadeViewerRecord> savedRecords =
                    ag.Data.Where(record => record.ArchiveFile != sTargetFile).ToList();
                // Every record, moved or not, gets OldArchiveFile set and is pointed at the
                // target. For a record already in the target, OldArchiveFile equals the target
                // path, but it is not in savedRecords, so no move or clean-up touches it.
                foreach (var record in ag.Data)
                {
                    // guard
                    record.OldArchiveFile = record.ArchiveFile;

                    // audit trail
                    if (record.EventRecord.DeModified)
                    {
                        var message = "Data Saved: " + record.EventRecord.DeLabel;
                        Audit.WriteEvent(Login.UserID, DateTime.Now, message, "data", record.EventRecord.DeID);
                    }

                    record.EventRecord.DeModified = false;

                    record.EventRecord.DeFileName = record.ArchiveFile = sTargetFile;
                }
                // Clearing this flag makes this group count as saved in AllGroupsSaved at the end
                // of the method.
                ag.ContainsModifiedData = false;

                // save the meta data
                StorageSearch search = new StorageSearch();
                // dir is the folder part of the group item path inside the archive. It is created
                // when the search returns false or throws.
                var dir = System.IO.Path.GetDirectoryName(FileProcessor.GroupItem);

                try
                {
                    if (!targetStorage.FindFirstEx(dir, SearchDirectories, ref search, SearchFlags))
                    {
                        targetStorage.ForceCreateDirectories(dir);
                    }
                    targetStorage.FindClose(ref search);
                }
                catch
                {
                    targetStorage.ForceCreateDirectories(dir);
                }

                // Any existing group item is deleted so the serialized group is written as a new
                // file.
                if (targetStorage.FileExists(FileProcessor.GroupItem))
                {
                    targetStorage.DeleteFile(FileProcessor.GroupItem);
                }

                using (SolFSStream stream = new SolFSStream(targetStorage, FileProcessor.GroupItem, true, false))
                {
                    // The group is serialized after the loop above, so the stored records already
                    // name the target as their archive.
                    Serializer.Serialize(stream, ag);
                }

                // check for raw data directory
                try
                {
                    // Only ESolFSError code -9 leads to creating the raw data directory. Any other
                    // SolFS error is rethrown and leaves ProcessSave.
                    if (!targetStorage.FindFirstEx(FileProcessor.RawDataDirectory, SearchDirectories, ref search, SearchFlags))
                    {
                        targetStorage.ForceCreateDirectories(FileProcessor.RawDataDirectory);
                    }
                    targetStorage.FindClose(ref search);
                }
                catch (ESolFSError error)
                {
                    if (error.ErrorCode == -9)
                    {
                        targetStorage.ForceCreateDirectories(FileProcessor.RawDataDirectory);
                    }
                    else
                    {
                        throw error;
                    }
                }

                // clean up other 'old files'
                List<BlockadeViewerRecord> movedRecords = new List<BlockadeViewerRecord>();

                // set to vscx if one of the movined items is vca
                bool encrypt = false;

                // Each record has its own try block, so one failing record shows an error and the
                // loop moves on to the next.
                foreach (var record in savedRecords)
                {
                    try
                    {
                        // EndsWith with ignoreCase true and a null culture compares without regard
                        // to case. For example, "trace.VCAX" matches. This test runs before the
                        // existence check, so records with no old archive still count.
                        if (!encrypt
                            && !string.IsNullOrEmpty(record.EventRecord.DeSampleRecord.RawFile)
                            && record.EventRecord.DeSampleRecord.RawFile.EndsWith("vcax",
                                                                                  true,
                                                                                  null))
                        {
                            encrypt = true;
                        }
                        // Records with no previous archive, or whose archive file is gone, are
                        // skipped. They keep the target as ArchiveFile from the first loop.
                        if (string.IsNullOrEmpty(record.OldArchiveFile) || !System.IO.File.Exists(record.OldArchiveFile))
                        {
                            continue;
                        }
                        // Contains keeps a record from being added twice if it appears more than
                        // once in the group.
                        if (!movedRecords.Contains(record))
                        {
                            movedRecords.Add(record);
                        }
                        using (
                            SolFSStorage archive = new SolFSStorage { FileName = record.OldArchiveFile, PageSize = 64 * 1024 }
                            )
                        {
                            // The old archive is opened read-write because moved files are deleted
                            // from it.
                            archive.Open(StorageOpenMode.ReadWriteExisting);

                            #region deal with the raw files

                            // copy raw data file into new archive
                            if (!string.IsNullOrEmpty(record.EventRecord.DeSampleRecord.RawFile))
                            {
                                // first check this isn't already in the new archive
                                try
                                {
                                    // A raw file already present in the target is never
                                    // overwritten. The continue also skips the side files, the
                                    // GUID check and the one-second pause for this record. A
                                    // failing search is treated as "not found" and the copy goes on.
                                    if (targetStorage.FindFirstEx(@record.EventRecord.DeSampleRecord.RawFile, SearchFiles, ref search, SearchFlags))
                                    {
                                        //we will not overwrite this file
                                        continue;
                                    }

                                }
                                catch
                                {
                                    // not in the target yet; copy it below
                                }

                                // check
                                try
                                {
                                    // Makes sure the raw data directory exists in the old archive
                                    // before the raw file is searched for. Code -9 is handled as
                                    // in the target check above.
                                    if (!archive.FindFirstEx(FileProcessor.RawDataDirectory, SearchDirectories, ref search, SearchFlags))
                                    {
                                        archive.ForceCreateDirectories(FileProcessor.RawDataDirectory);
                                    }
                                }
                                catch (ESolFSError error)
                                {
                                    if (error.ErrorCode == -9)
                                    {
                                        archive.ForceCreateDirectories(FileProcessor.RawDataDirectory);
                                    }
                                    else
                                    {
                                        throw error;
                                    }
                                }

                                // This try only handles the raw file itself. Its catch rethrows to
                                // the per-record handler, so the details and check files, the GUID
                                // check and the pause are skipped for that record.
                                try
                                {
                                    // find the raw data file within the group
                                    if (
                                        archive.FindFirstEx(
                                            string.Format("{0}", record.EventRecord.DeSampleRecord.RawFile),
                                            SearchFiles, ref search, SearchFlags))
                                    {
                                        // The found path is reused as the path in the target, so
                                        // the file keeps the same location in both archives.
                                        string rawFile = search.FullName;

                                        // move raw data file
                                        SolFSStream inputstream = new SolFSStream(archive, rawFile, false, true);
                                        // delete in target
                                        try
                                        {
                                            // Any copy already in the target is removed first.
                                            // Errors while removing it are ignored.
                                            if (targetStorage.FileExists(rawFile))
                                            {
                                                targetStorage.DeleteFile(rawFile);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        // CopyTo copies from the input stream's current position
                                        // to its end into the new file in the target.
                                        SolFSStream outputstream = new SolFSStream(targetStorage, rawFile, true, false);
                                        inputstream.CopyTo(outputstream);

                                        inputstream.Close();
                                        outputstream.Close();
                                        // The source file is deleted only after both streams are
                                        // closed. The archive is then reopened and compacted, so
                                        // it shrinks after each file that leaves it.
                                        archive.DeleteFile(rawFile);
                                        archive.Close();
                                        archive.Open(StorageOpenMode.ReadWriteExisting);
                                        archive.Compact();
                                    }
                                }
                                catch (Exception)
                                {
                                    // keep the record in its old archive so its group entry is not removed
                                    movedRecords.Remove(record);
                                    // Nulling OldArchiveFile also makes the clean-up loop skip
                                    // this record. Its entry therefore stays in the old archive's
                                    // group item.
                                    record.ArchiveFile = record.EventRecord.DeFileName = record.OldArchiveFile;
                                    record.OldArchiveFile = null;
                                    // The per-record catch shows this error to the user and logs
                                    // it.
                                    throw;
                                }

                                // find the *_details.xml file within the archive
                                try
                                {
                                    // The details name is built from the raw file name without
                                    // folder or extension. For example, raw file "abc.irbd" gives
                                    // RawDataDirectory plus separator plus "abc_details.xml". A
                                    // missing details file or any error here is ignored.
                                    if (
                                        archive.FindFirstEx(
                                            string.Format("{0}", FileProcessor.RawDataDirectory + Path.DirectorySeparatorChar
                                                                  +
                                                                  Path.GetFileNameWithoutExtension(
                                                                      record.EventRecord.DeSampleRecord.RawFile) +
                                                                  "_details.xml"),
                                            SearchFiles, ref search, SearchFlags))
                                    {
                                        // move details file
                                        SolFSStream inputstream = new SolFSStream(archive, search.FullName, false,
                                                                                  true);
                                        // delete in target
                                        try
                                        {
                                            if (targetStorage.FileExists(search.FullName))
                                            {
                                                targetStorage.DeleteFile(search.FullName);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        SolFSStream outputstream = new SolFSStream(targetStorage, search.FullName, true,
                                                                                   false);
                                        inputstream.CopyTo(outputstream);

                                        inputstream.Close();
                                        outputstream.Close();
                                        archive.DeleteFile(search.FullName);
                                        archive.Close();
                                        archive.Open(StorageOpenMode.ReadWriteExisting);
                                        archive.Compact();
                                    }
                                }
                                catch (Exception)
                                {
                                }

                                // find the *.check file within the archive
                                try
                                {
                                    // Same as the details file, using the ".check" suffix. For
                                    // example, "abc.irbd" gives "abc.check". Failures are ignored,
                                    // so a missing check file does not stop the record's move.
                                    if (
                                        archive.FindFirstEx(
                                            string.Format("{0}", FileProcessor.RawDataDirectory + Path.DirectorySeparatorChar
                                                                  +
                                                                  Path.GetFileNameWithoutExtension(
                                                                      record.EventRecord.DeSampleRecord.RawFile) +
                                                                  ".check"),
                                            SearchFiles, ref search, SearchFlags))
                                    {
                                        // move check file
                                        SolFSStream inputstream = new SolFSStream(archive, search.FullName, false, true);
                                        // delete in target
                                        try
                                        {
                                            if (targetStorage.FileExists(search.FullName))
                                            {
                                                targetStorage.DeleteFile(search.FullName);
                                            }
                                        }
                                        catch (Exception)
                                        {
                                        }

                                        SolFSStream outputstream = new SolFSStream(targetStorage, search.FullName, true,
                                                                                   false);
                                        inputstream.CopyTo(outputstream);

                                        inputstream.Close();
                                        outputstream.Close();
                                        archive.DeleteFile(search.FullName);
                                        archive.Close();
                                        archive.Open(StorageOpenMode.ReadWriteExisting);
                                        archive.Compact();
                                    }
                                }
                                catch (Exception)
                                {
                                }

                            }

                            #endregion
                        }

                        // Check guids are consistent
                        if (Archive.IDFS.GetGuid(record.OldArchiveFile).Equals(Guid.Empty)
                            || !SameRoot(record.OldArchiveFile, DataDirectory))
                        {
                            // Clears sameGUID when the old archive returns Guid.Empty from GetGuid
                            // or lies outside DataDirectory according to SameRoot. One such record
                            // is enough to block writing a GUID file to the target.
                            sameGUID = false;
                        }

                        // Pauses after each record that gets this far. For example, moving five
                        // records adds at least five seconds to the save.
                        Thread.Sleep(1000);
                    }
                    catch (Exception error)
                    {
                        // The message box is owned by this form, and HandleError also logs the
                        // error. The loop then continues with the next record.
                        MessageBoxEx.Show(this, error.Message, "Error", MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        HandleError("save group", error, false, false);
                    }
                }

                // add vca marker to target (if missing)
                if (encrypt && !targetStorage.FileExists("VCA"))
                {
                    using (SolFSStream stream = new SolFSStream(targetStorage,
                                                                "VCA", true,
                                                                false))
                    {
                        using (TextWriter tw = new StreamWriter(stream))
                        {
                            tw.Write("VCA");
                        }
                    }
                }

                // add root guid to target (if missing)
                if (Part11Compliant && newFile
                    && !targetStorage.FileExists("GUID") && SameRoot(sTargetFile, DataDirectory)
                    && sameGUID)
                {
                    using (
                        SolFSStream stream = new SolFSStream(targetStorage, "GUID", true, false)
                        )
                    {
                        using (TextWriter tw = new StreamWriter(stream))
                        {
                            tw.Write(Guid.NewGuid().ToString());
                        }
                    }
                }

                // clean up old archives?
                foreach (BlockadeViewerRecord old in savedRecords)
                {
                    // A record whose move failed has OldArchiveFile null and is skipped here. So
                    // is a record whose old archive was already deleted as empty while an earlier
                    // record was being cleaned up.
                    if (!string.IsNullOrEmpty(old.OldArchiveFile) && System.IO.File.Exists(old.OldArchiveFile))
                    {
                        // delete record in old file
                        using (SolFSStorage oldStorage = new SolFSStorage() {
                            FileName = old.OldArchiveFile, PageSize = 64 * 1024 })
                        {
                            oldStorage.Open(StorageOpenMode.ReadWriteExisting);

                            // The trailing separator lets the "*.igfx2" wildcard be appended
                            // directly.
                            var groupDir = System.IO.Path.GetDirectoryName(FileProcessor.GroupItem) + Path.DirectorySeparatorChar;
                            try
                            {
                                // Only the first group item found in the old archive's group
                                // directory is read and edited.
                                if (oldStorage.FindFirstEx(groupDir, SearchDirectories, ref search, SearchFlags)
                                    && oldStorage.FindFirstEx(
                                        groupDir + "*.igfx2",
                                        SearchFiles, ref search, SearchFlags))
                                {
                                    AnalysisGroup group = null;
                                    using (
                                        SolFSStream stream = new SolFSStream(oldStorage, search.FullName, false,
                                                                             true))
                                    {
                                        // Reads the old archive's group so the moved record can be
                                        // removed from it.
                                        group = Serializer.Deserialize<AnalysisGroup>(stream);
                                    }
                                    bool groupChanged = false;
                                    if (group != null)
                                    {
                                        // Walks backwards and stops at the first SrGuid match, so
                                        // each old record removes at most one entry.
                                        for (int i = group.Data.Count - 1; i >= 0; i--)
                                        {
                                            BlockadeViewerRecord viewerRecord = group.Data[i];
                                            if (viewerRecord.EventRecord.DeSampleRecord.SrGuid ==
                                                old.EventRecord.DeSampleRecord.SrGuid)
                                            {
                                                group.Data.RemoveAt(i);
                                                groupChanged = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (groupChanged)
                                    {
                                        // The old group item is always deleted. It is rewritten
                                        // only if records remain, so an emptied group leaves no
                                        // .igfx2 file, which DeleteEmptyArchives relies on.
                                        oldStorage.DeleteFile(search.FullName);
                                        if (group.Data.Count > 0)
                                        {
                                            using (
                                                SolFSStream stream = new SolFSStream(oldStorage, search.FullName,
                                                                                     true,
                                                                                     false))
                                            {
                                                Serializer.Serialize(stream, group);
                                            }
                                        }
                                    }
                                }
                                // FindClose is reached only when neither search threw. A missing
                                // group item or any error in this block is suppressed.
                                oldStorage.FindClose(ref search);
                            }
                            catch (Exception)
                            {
                                //suppress error - can't find group item
                            }
                        }

                        // Allow time for file to close//open
                        Thread.Sleep(1000);

                        // remove old archives that are now empty
                        DeleteEmptyArchives(old.OldArchiveFile);

                        // Repeats the assignment from the first loop for records whose old archive
                        // still existed.
                        old.ArchiveFile = old.EventRecord.DeFileName = sTargetFile;
                    }
                }

                // record audit
                foreach (var record in movedRecords)
                {
                    // Adds one audit entry per record whose previous archive file existed when the
                    // move started.
                    var message = "Data Saved: " + record.EventRecord.DeLabel;
                    Audit.WriteEvent(Login.UserID, DateTime.Now, message, "data", record.EventRecord.DeID);
                }

                // One group-level audit entry is written per save, keyed by the group ID.
                var message1 = "Group Saved: " + ag.Label;
                Audit.WriteEvent(Login.UserID, DateTime.Now, message1, "data", ag.ID);
            }
            // Runs after the target is disposed. _dataMovedBetweenGroups is cleared only when no
            // group in _analysisGroups still has modified data.
            if (AllGroupsSaved())
            {
                _dataMovedBetweenGroups = false;
            }
        }
        /// <summary>
        /// Deletes raw trace, details, check and summary files from the group's archive when their
        /// ID matches no record in the group, then compacts the archive. It returns quietly when
        /// there is no group, no file name, no file on disk, or the archive cannot be opened.
        /// </summary>
        private void TidyGroupToProcessedData(AnalysisGroup analysisGroup)
        {
            if (analysisGroup == null) return;
            if (string.IsNullOrEmpty(analysisGroup.FileName)) return;
            if (!File.Exists(analysisGroup.FileName)) return;

            using (SolFSStorage archive = new SolFSStorage
            {
                FileName = analysisGroup.FileName,
                PageSize = 64 * 1024
            })
            {
                // open archive
                try
                {
                    archive.Open(StorageOpenMode.ReadWriteExisting);
                }
                catch
                {
                    return;
                }

                // remove orphaned raw data directories*
                StorageSearch search = new StorageSearch();
                // dirExists becomes false only when the directory search returns false. An
                // ESolFSError with code -9 is swallowed and leaves it true.
                bool dirExists = true;

                try
                {
                    if (!archive.FindFirstEx(SignalProcessor.FileProcessor.RawDataDirectory, SearchDirectories, ref search, SearchFlags))
                    {
                        // FindClose is called here only on the not-found path.
                        archive.FindClose(ref search);
                        dirExists = false;
                    }
                }
                catch (ESolFSError error)
                {
                    if (error.ErrorCode != -9)
                    {
                        throw error;
                    }
                }
                if (dirExists)
                {
                    // raw trace (irbd) files
                    var pattern = Path.Combine(SignalProcessor.FileProcessor.RawDataDirectory, "*.irbd");
                    // Collects full paths of every file matching the pattern, using FindFirstEx
                    // and then FindNext until it returns false.
                    var idList = new List<String>();

                    if (archive.FindFirstEx(pattern, SearchFiles, ref search, SearchFlags))
                    {
                        idList.Add(search.FullName);
                        while (archive.FindNext(ref search))
                        {
                            idList.Add(search.FullName);
                        }
                    }
                    archive.FindClose(ref search);
                    if (idList.Count > 0)
                    {
                        // ClearOrphanFiles is called only when at least one file matched.
                        ClearOrphanFiles(analysisGroup, archive, idList, pattern);
                    }

                    // raw trace *_details.xml files
                    pattern = Path.Combine(SignalProcessor.FileProcessor.RawDataDirectory, "*_details.xml");
                    idList = new List<String>();
                    if (archive.FindFirstEx(pattern, SearchFiles, ref search, SearchFlags))
                    {
                        idList.Add(search.FullName);
                        while (archive.FindNext(ref search))
                        {
                            idList.Add(search.FullName);
                        }
                    }
                    archive.FindClose(ref search);
                    if (idList.Count > 0)
                    {
                        ClearOrphanFiles(analysisGroup, archive, idList, pattern);
                    }

                    // raw trace .check files
                    pattern = Path.Combine(SignalProcessor.FileProcessor.RawDataDirectory, "*.check");
                    idList = new List<string>();
                    if (archive.FindFirstEx(pattern, SearchFiles, ref search, SearchFlags))
                    {
                        idList.Add(search.FullName);
                        while (archive.FindNext(ref search))
                        {
                            idList.Add(search.FullName);
                        }
                    }
                    archive.FindClose(ref search);
                    if (idList.Count > 0)
                    {
                        ClearOrphanFiles(analysisGroup, archive, idList, pattern);
                    }
                }

                // repeat with trace summaries
                dirExists = true;
                try
                {
                    if (!archive.FindFirstEx(SignalProcessor.FileProcessor.TraceSummaryDirectory, SearchDirectories, ref search, SearchFlags))
                    {
                        archive.FindClose(ref search);
                        dirExists = false;
                    }
                }
                catch (ESolFSError error)
                {
                    if (error.ErrorCode != -9)
                    {
                        throw error;
                    }
                }
                // The summary directory follows the same rules, with dirExists reset to true
                // first.
                if (dirExists)
            {
                // raw trace summary files
                var pattern = Path.Combine(SignalProcessor.FileProcessor.TraceSummaryDirectory, "*.summaryTrace");
                    var idList = new List<String>();
                    if (archive.FindFirstEx(pattern, SearchFiles, ref search, SearchFlags))
                    {
                        idList.Add(search.FullName);
                        while (archive.FindNext(ref search))
                        {
                            idList.Add(search.FullName);
                        }
                    }
                    archive.FindClose(ref search);
                    if (idList.Count > 0)
                    {
                        ClearOrphanFiles(analysisGroup, archive, idList, pattern);
                    }
                }
                // The archive is closed, reopened and compacted after all deletions, as in
                // ProcessSave.
                archive.Close();
                archive.Open(StorageOpenMode.ReadWriteExisting);
                archive.Compact();
            }
        }
        /// <summary>
        /// Derives the suffix from the search pattern by dropping its leading "*". Each file whose
        /// stripped name matches no record DeID is deleted. For example, "*_details.xml" gives
        /// "_details.xml", so "42_details.xml" yields ID "42".
        /// </summary>
        private void ClearOrphanFiles(AnalysisGroup analysisGroup, SolFSStorage archive, List<String> summaryFileList,
                                      String searchpattern)
        {
            var extension = Path.GetFileName(searchpattern).Substring(1);
            foreach (var summaryfile in summaryFileList)
            {
                var id = GetFileId(summaryfile, extension);
                if (!RawFileExistsInProcessedData(id, analysisGroup))
                {
                    // delete the file
                    archive.DeleteFile(summaryfile);
                }
            }
        }
        /// <summary>
        /// string.Equals is an ordinal, case-sensitive comparison with DeID.ToString(). A group
        /// with no records matches nothing, so every listed file counts as an orphan.
        /// </summary>
        private bool RawFileExistsInProcessedData(string id, AnalysisGroup analysisGroup)
        {
            return analysisGroup.Data.Any(
                                    record => record.EventRecord.DeID.ToString().Equals(id));
        }
        /// <summary>
        /// Cuts extension.Length characters off the end of the bare file name without checking that
        /// the name ends with them. The names come from a search with the matching pattern. For
        /// example, "123.irbd" with ".irbd" gives "123". An empty file name gives "".
        /// </summary>
        private string GetFileId(string file, string extension)
        {
            var filename = Path.GetFileName(file);
            if (string.IsNullOrEmpty(filename)) return "";
            filename = filename.Substring(0, filename.Length - extension.Length);
            return filename;
        }
        /// <summary>
        /// Returns true when no group has modified data, which includes an empty _analysisGroups.
        /// </summary>
        private bool AllGroupsSaved()
        {
            return _analysisGroups.All(analysisGroup => !analysisGroup.ContainsModifiedData);
        }

        /// <summary>
        /// Deletes an .idf2 archive from disk only when it has no .irbd file in the raw data
        /// directory and no .igfx2 group item. Any search error keeps the file.
        /// </summary>
        private void DeleteEmptyArchives(string p)
        {
            if (string.IsNullOrEmpty(p)) return;
            if (!File.Exists(p)) return;
            // The extension check is case-sensitive, so a name ending in ".IDF2" is left alone.
            if (System.IO.Path.GetExtension(p) != ".idf2") return;

            // The registration key is set before the archive is opened.
            SolFSStorage.SetRegistrationKey(SignalProcessor.FileProcessor.SolKey);

            using (SolFSStorage testArchive = new SolFSStorage() {FileName = p, PageSize = 64*1024})
            {
                testArchive.Open(StorageOpenMode.ReadWriteExisting);

                StorageSearch search = new StorageSearch();
                try
                {
                    if (testArchive.FindFirstEx(SignalProcessor.FileProcessor.RawDataDirectory, SearchDirectories, ref search, SearchFlags))
                    {
                        // Any .irbd file still present means the archive keeps data, so it is
                        // kept.
                        if (testArchive.FindFirstEx(SignalProcessor.FileProcessor.RawDataDirectory + "\\*.irbd", SearchFiles, ref search, SearchFlags))
                        {
                            testArchive.FindClose(ref search);
                            return;
                        }
                    }
                }
                catch
                {
                    return;
                }

                var dir = System.IO.Path.GetDirectoryName(SignalProcessor.FileProcessor.GroupItem) + Path.DirectorySeparatorChar;
                try
                {
                    if (testArchive.FindFirstEx(dir, SearchDirectories, ref search, SearchFlags))
                    {
                        // Any remaining group item also keeps the archive.
                        if (testArchive.FindFirstEx(dir + "*.igfx2",
                                        SearchFiles, ref search, SearchFlags))
                        {
                            testArchive.FindClose(ref search);
                            return;
                        }
                    }
                }
                catch
                {
                    return;
                }
            }

            // no raw data & group was not found
            System.IO.File.Delete(p);
        }
    
        #endregion

        #region ANALYSIS RELATED METHODS

        /// <summary>
        /// Replaces the first record that recordIsSame matches, keeping the old record's DataStyle
        /// and making the new record current. Otherwise it appends. On an empty list it appends
        /// without setting CurrentRecord.
        /// </summary>
        private void UpdateGroupRecord(AnalysisGroup group, BlockadeViewerRecord viewerRecord)
        {
            if (group.Data.Count < 1)
            {
                group.Data.Add(viewerRecord);
                return;
            }
            bool updated = false;
            for (int i = 0; i < group.Data.Count; i++)
            {
                if (recordIsSame(group.Data[i], viewerRecord))
                {
                    viewerRecord.DataStyle = group.Data[i].DataStyle;
                    group.Data[i] = viewerRecord;
                    group.CurrentRecord = viewerRecord;
                    updated = true;
                    break;
                }
            }
            if (!updated)
            {
                group.Data.Add(viewerRecord);
            }
        }

        /// <summary>
        /// Settings dialog
        /// </summary>
        public AnalysisSettings AnalysisSettingsForm { get; }

        /// <summary>
        /// Handles FileProcessor progress on the worker thread. A negative progress value switches
        /// the window to marquee and only updates the text. For example, -1 shows an indeterminate
        /// bar, while 40 steps the bar to 40. Errors are suppressed and no call is made when _pWin
        /// is null.
        /// </summary>
        private void fileProcessor_OnProcessMessage(int progress, string mssg)
        {
            try
            {
                if (_pWin != null)
                {
                    if (progress >= 0)
                    {
                        _pWin.SetMarquee(false);
                        _pWin.StepTo(progress);
                        _pWin.SetText(mssg);
                    }
                    else
                    {
                        _pWin.SetMarquee(true);
                        _pWin.SetText(mssg);
                    }
                }
            }
            catch
            {
                // suppress error
            }
        }

        /// <summary>
        /// Assigns _pWin before queuing the worker, so the worker sees the same window. ShowDialog
        /// then blocks here while the worker runs, and the worker's finally calls End on that
        /// window.
        /// </summary>
        private void ProcessArchive(string archive)
        {
            try
            {
                using (_pWin = new ProgressWindow())
                {
                    _pWin.Left = Location.X + 100;
                    _pWin.Top = Location.Y+ 100;

                    // The internal file is null, and that null is passed to ProcessDataFile as the
                    // import file.
                    ProcessValues pv = new ProcessValues(archive, null);
                    _pWin.ButtonVisible(false);
                    ThreadPool.QueueUserWorkItem(ProcessArchive,
                                                 pv);

                    _pWin.StartPosition = FormStartPosition.Manual;
                    _pWin.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                    _pWin.ShowDialog();
                }
            }
            catch (Exception error)
            {
                MessageBoxEx.Show(this, error.Message, "Error", MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                HandleError("", error, false);
            }
        }

        /// <summary>
        /// Worker started from ProcessArchive(string). It reports through _pWin and leaves a
        /// successful result in _processedGroup. End runs in the finally block on every path,
        /// including the early return for a missing archive.
        /// </summary>
        private void ProcessArchive(object values)
        {
            IProgressCallback p = _pWin;
            try
            {
                if (values is ProcessValues)
                {
                    // Cleared first, so a skipped or failed run leaves no result from an earlier
                    // run.
                    _processedGroup = null;
                    var archive = ((ProcessValues)values).File;
                    var importFile = ((ProcessValues)values).InternalFile;

                    if (string.IsNullOrEmpty(archive) || !File.Exists(archive))
                    {
                        return;
                    }

                    try
                    {
                        p.Begin(0, 100);
                        p.SetText("preparing");
                        p.SetMarquee(false);

                        FileProcessor fileProcessor = new FileProcessor(Part11Compliant, _lsRate);
                        fileProcessor.OnProcessMessage += fileProcessor_OnProcessMessage;
                        p.SetText("Analysing " + archive);
                        SettingsModel settings =
                         AnalysisSettingsForm.AnalysisModel;
                        // The analysis settings come from the settings dialog's model at the time
                        // of the call.
                        fileProcessor.ProcessDataFile(archive, importFile, settings, false, false, true);
                        // _processedGroup is set only when the run reports success and produced a
                        // group record.
                        if (fileProcessor.LastRunSucessful)
                        {
                            if (fileProcessor.GroupRecord != null)
                            {
                                _processedGroup = fileProcessor.GroupRecord;
                            }
                        }
                        // Unsubscribing stops this processor from sending more messages to the
                        // window.
                        fileProcessor.OnProcessMessage -= fileProcessor_OnProcessMessage;
                        p.SetText("Analysis complete");
                    }
                    catch (OutOfMemoryException)
                    {
                        // Out-of-memory is shown to the user. Thread abort and interrupt are
                        // silently ignored.
                        MessageBoxEx.Show(
                            "there is not enough available memory to complete this operation");
                    }
                    catch (ThreadAbortException)
                    {
                        // suppress error
                    }
                    catch (ThreadInterruptedException)
                    {
                        // suppress error
                    }

                }
            }
            catch (Exception error)
            {
                // Any other error, including errors outside the inner try, goes to HandleError
                // without a message box.
                HandleError("", error, false);
            }
            finally
            {
                p.End();
            }
        }

        #endregion

        #endregion
    }
}
