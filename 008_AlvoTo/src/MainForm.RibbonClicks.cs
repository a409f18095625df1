/*
 * Opens data archives and turns them into loadable objects, and handles the main form's ribbon
 * clicks, window-state tracking and dialog setup. LoadIdfs opens a SolFS archive and returns one
 * of two things: the result of LoadIGFX2 when a processed igfx2 entry exists, or a
 * SyvoVik.SaveRecord built from raw-data entries. Every failure shows a message box and yields
 * null. The open-file handlers queue a FileProcessObject or CsvProcessObject on the thread pool
 * before showing a modal ProgressWindow. SetUpForms and SetupBackPane share a Testmessage, so a
 * failure in one skips the other. Window position and spike parameters are written back to
 * Settings.Default on move, resize, close and shutdown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using System.IO;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.Editors;
using AlvoTo.Properties;
using SyvoVik.aData.Dialogs;
using SyvoVik.Part11;

namespace AlvoTo
    {
    public partial class MainForm : Office2007RibbonForm
        {
        #region dataLoaders

        /// <summary>
        /// Returns the loaded igfx2 object, a SyvoVik.SaveRecord, or null; every failure path
        /// shows a message or ends quietly with null, so callers must handle null. Probes run in a
        /// fixed order: igfx2 under fileBase, then the rejected igfx/ibfx2/ibfx types, then the raw
        /// data directory.
        /// </summary>
        private object LoadIdfs(string fileName)
            {
            string fileBase;

            // Exceptions not handled by the inner catches reach the outer catch at the end. It
            // audits and reports them as a corrupt file and then falls through to return null.
            try
                {
                try
                    {
                    // The TakeOwnership privilege is enabled only for this using block, and during
                    // it the file's owner is set to the current Windows user. Any failure here is
                    // only written to the console, so loading still goes on for files whose owner
                    // cannot be changed.
                    using(new ProcessPrivileges.PrivilegeEnabler(System.Diagnostics.Process.GetCurrentProcess(), ProcessPrivileges.Privilege.TakeOwnership ))
                        {
                        var fileSecurity = File.GetAccessControl(fileName);
                        var currentIdentity = System.Security.Principal.WindowsIdentity.GetCurrent();
                        // With no current identity or user SID, SetOwner is skipped, but the
                        // unchanged security descriptor is still written back below.
                        if(currentIdentity != null && currentIdentity.User != null)
                            fileSecurity.SetOwner(currentIdentity.User);
                        File.SetAccessControl(fileName, fileSecurity);
                        }
                    }
                catch(Exception error)
                    {
                    Console.WriteLine(error);
                    }

                // When SameRoot reports that the file does not share a root with the configured
                // data directory, the archive is marked external before it is opened.
                if(SameRoot(fileName, _dataSettings.DataDirectory) == false)
                    Archive.IDFS.SetToExternal(fileName);

                // fileBase is the directory part of GroupItem with a trailing separator, so the
                // patterns below such as fileBase + "*.igfx2" search inside that directory. For
                // GroupItem "A\B" it is "A\".
                fileBase = Path.GetDirectoryName(SignalProcessor.FileProcessor.GroupItem) + Path.DirectorySeparatorChar;
                // The registration key is set statically before any SolFSStorage instance is
                // created and opened below.
                SolFS.SolFSStorage.SetRegistrationKey(SignalProcessor.FileProcessor.SolKey);

                var storage1 = new SolFS.SolFSStorage();
                storage1.FileName = fileName;
                storage1.PageSize = 65536;
                // The using block disposes the storage on every early return inside it, including
                // the error returns in the catch blocks.
                using(var storage = storage1)
                    {
                    try
                        {
                        // somOpenExisting opens only an existing archive, so a missing file shows
                        // up as an ESolFSError and is handled by the -8 case below.
                        storage.Open( SolFS.StorageOpenMode.somOpenExisting );
                        }
                    catch(IOException error)
                        {
                        // The exception's HRESULT is turned into text first. When the lookup
                        // returns "unknown.", the exception's own message is shown instead.
                        string message = AnalyticFX.SystemErrorCodes.ToString(System.Runtime.InteropServices.Marshal.GetHRForException(error));
                        if (message.Equals("unknown."))
                            message = error.Message;
                        MessageBoxEx.Show(message,"File Error",MessageBoxButtons.OK,MessageBoxIcon.Error);

                        HandleError("io error", error, false);
                        return null;
                        }
                    catch(SolFS.ESolFSError e)
                        {
                        // Each case writes an audit event, shows a message, logs through
                        // HandleError and returns null, so no later probe runs on an archive that
                        // failed to open.
                        switch(e.ErrorCode)
                            {
                            case -31:
                            case -10:
                                _auditTrail.WriteEvent(_login.UserID, DateTime.Now,
                                                       "file [" + fileName + "] cannot access file", "data", Guid.Empty);
                                MessageBoxEx.Show(
                                    "Cannot access this file, it may already be open or you do not have access rights to this file",
                                    "Access Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                HandleError("Access Error", e, false);
                                return null;
                            case -8:
                                // file could not be found
                                _auditTrail.WriteEvent(_login.UserID, DateTime.Now,
                                                       "file [" + fileName + "] could not be found", "data", Guid.Empty);
                                MessageBoxEx.Show("cannot find the file " + fileName, "Corrupt Datafile",
                                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                                HandleError("missing data file", e, false);
                                return null;
                            case -200:
                            case -23:
                            case -3:
                            case -2:
                            case -1:
                                _auditTrail.WriteEvent(_login.UserID, DateTime.Now,
                                                       "file [" + fileName + "] has been corrupted, possible tampering",
                                                       "data", Guid.Empty);
                                MessageBoxEx.Show("This Data File is corrupt ", "Corrupt Datafile", MessageBoxButtons.OK,
                                                  MessageBoxIcon.Error);
                                HandleError("corrupt data file", e, false);
                                return null;
                            default:
                                // Positive codes are looked up as system error text. Zero and
                                // negative codes not matched above give, for example, "There is an
                                // archive fault: code -5". The audit text is joined straight after
                                // the closing bracket, with no space.
                                string errMessage = e.ErrorCode > 0
                                                        ? AnalyticFX.SystemErrorCodes.ToString(e.ErrorCode)
                                                        : "There is an archive fault: code " + e.ErrorCode;
                                _auditTrail.WriteEvent(_login.UserID, DateTime.Now,
                                                       "file [" + fileName + "]" + errMessage, "data", Guid.Empty);
                                MessageBoxEx.Show(errMessage, "Datafile Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                HandleError(errMessage, e, false);

                                return null;
                            }
                        }

                    // One search record is reused by the probes below. Each FindFirstEx overwrites
                    // it, so its FullName is valid only for the most recent successful match.
                    var search = new SolFS.StorageSearch();
                    // The processed-file probes run only when the fileBase directory exists. They
                    // are tried in order: igfx2, then igfx, ibfx2 and ibfx, and the last three are
                    // rejected.
                    if(storage.FindFirstEx(fileBase, 2, ref search, 1) == true)
                        {
                        if(storage.FindFirstEx(fileBase + "*.igfx2", 1, ref search, 1) == true)
                            {
                            // A separate search record is used here so that search still holds the
                            // igfx2 match, which is opened after this device-type check.
                            var nextSearch = new SolFS.StorageSearch();
                            // see if there is an originating data file available
                            if(storage.FindFirstEx(SignalProcessor.FileProcessor.RawDataDirectory, 2, ref nextSearch,
                                                   1))
                                if(storage.FindFirstEx(
                                       SignalProcessor.FileProcessor.RawDataDirectory + "\\*.vcax", 1, ref nextSearch, 1)
                                   == true)
                                    {
                                    // For a raw entry "abc.vcax" this names RawDataDirectory +
                                    // separator + "abc_details.xml".
                                    string detailsFile = SignalProcessor.FileProcessor.RawDataDirectory +
                                                         Path.DirectorySeparatorChar +
                                                         Path.GetFileNameWithoutExtension(nextSearch.FileName) +
                                                         "_details.xml";
                                    if(storage.FindFirstEx(detailsFile, 1, ref nextSearch, 1) == true)
                                        try
                                            {
                                            // The details record is read only to check DeviceType.
                                            // A non-NPS record stops the load before the igfx2
                                            // stream is opened.
                                            var record = new SyvoVik.SaveRecord();
                                            var xmlSerializer = new System.Xml.Serialization.XmlSerializer(record.GetType());
                                            using(var data = new SolFS.SolFSStream(storage, nextSearch.FullName, false, true, false, true, true, "", SolFS.SolFSEncryption.solfsENone, 0))
                                                record = (SyvoVik.SaveRecord)xmlSerializer.Deserialize(data);
                                            if(record.DeviceType != SyvoVik.DeviceType.NPS)
                                                {
                                                    var message = string.Format("File {0} is not a file from an NPS unit " +
                                                                            "\nand will not be loaded.", fileName);
                                                    MessageBoxEx.Show(new Form{TopMost = true}, message, "File Type Error",
                                                                       MessageBoxButtons.OK, MessageBoxIcon.Error);
                                                    return null;
                                                }
                                            }
                                        catch(Exception error)
                                            {
                                            // When reading the details fails, only the stack trace
                                            // is shown and loading goes on with the igfx2 entry.
                                            MessageBoxEx.Show(error.StackTrace);
                                            }
                                    }


                            // The stream is opened from search.FullName before FindClose releases
                            // the search, then handed to LoadIGFX2 together with the archive name.
                            var igfx2Stream = new SolFS.SolFSStream(storage, search.FullName, false, true, false, true, true, "", SolFS.SolFSEncryption.solfsENone, 0);
                            storage.FindClose(ref search);
                            var igfx2File = LoadIGFX2(igfx2Stream, fileName);

                            // The group guid is read from the same open storage after LoadIGFX2
                            // returns.
                            var groupGuid = Archive.IDFS.GetGuid(storage);
                            if(groupGuid.Equals(Guid.Empty))
                                // flag missing group guids as external
                                igfx2File.External = true;
                            return igfx2File;
                            }
                        // The three legacy types get the same file-type message and a null result.
                        // None of them is loaded.
                        if(storage.FindFirstEx(fileBase + "*.igfx", 1, ref search, 1) == true)
                            {
                                var message = string.Format("File {0} is not a file from an NPS unit " +
                                                                        "\nand will not be loaded.", fileName);
                                MessageBoxEx.Show(new Form{TopMost = true}, message, "File Type Error",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return null;
                            }
                        if(storage.FindFirstEx(fileBase + "*.ibfx2", 1, ref search, 1) == true)
                            {
                                var message = string.Format("File {0} is not a file from an NPS unit " +
                                                                        "\nand will not be loaded.", fileName);
                                MessageBoxEx.Show(new Form{TopMost = true}, message, "File Type Error",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return null;
                            }
                        if(storage.FindFirstEx(fileBase + "*.ibfx", 1, ref search, 1) == true)
                            {
                                var message = string.Format("File {0} is not a file from an NPS unit " +
                                                                        "\nand will not be loaded.", fileName);
                                MessageBoxEx.Show(new Form{TopMost = true}, message, "File Type Error",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return null;
                            }
                        }
                    // This point is reached when fileBase is missing or holds none of the four
                    // processed types. The archive is then treated as raw data.
                    storage.FindClose(ref search);
                    // types selects the raw-file extension searched below. It stays "irbd" unless
                    // a root "VCA" entry exists or a .vcax file is found in the raw data
                    // directory.
                    string types = "irbd";
                    // get the VCA to see if this file is VCA or IRBD
                    if(storage.FileExists("VCA") == true)
                        types = "vcax"; // released currently
                    else if(storage.FindFirstEx(
                        SignalProcessor.FileProcessor.RawDataDirectory + @"\*.vcax", 1, ref search, 1) == true)
                        // pre release was this but then changed
                        {
                        types = "vcax";
                        //create a vca file in this
                        // because pulsoid needs it and normally 
                        // it would be copied from idax
                        try
                            {
                            // A root entry named "VCA" containing the text "VCA" is written, so
                            // later loads of this archive take the FileExists branch above. Any
                            // write failure is ignored and types stays "vcax".
                            using(var vheader = new SolFS.SolFSStream(storage, "VCA", true, false, true, true, true, "", SolFS.SolFSEncryption.solfsENone, 0, SolFS.SolFSCompression.solfsCompNone, 1, (short) 16 ))
                            using(TextWriter txtWriter = new StreamWriter(vheader))
                                {
                                txtWriter.Write("VCA");
                                }
                            }
                        catch
                            {
                            }
                        }

                    // Three sources are tried in order for the first raw file of the chosen type:
                    // its _details.xml, then sample.xml, and otherwise a header built from the
                    // file name, which is also saved as _details.xml.
                    if(storage.FindFirstEx(SignalProcessor.FileProcessor.RawDataDirectory, 2, ref search, 1) == true)
                        {
                        if(storage.FindFirstEx( SignalProcessor.FileProcessor.RawDataDirectory + @"\*." + types, 1, ref search, 1 )
                           == true)
                            {
                            // The raw file name is kept here because the next FindFirstEx
                            // overwrites search.
                            string irbdfile = search.FileName;
                            string detailsFile = SignalProcessor.FileProcessor.RawDataDirectory +
                                                 Path.DirectorySeparatorChar +
                                                 Path.GetFileNameWithoutExtension(search.FileName) +
                                                 "_details.xml";
                            if(storage.FindFirstEx(detailsFile, 1, ref search, 1) == true)
                                try
                                    {
                                    // The whole details text is read first so that older files can
                                    // be migrated before they are deserialized.
                                    var strData = "";
                                    var record = new SyvoVik.SaveRecord();
                                    var xmlSerializer = new System.Xml.Serialization.XmlSerializer(record.GetType());
                                    using(var data = new SolFS.SolFSStream(storage, search.FullName, false, true, false, true, true, "", SolFS.SolFSEncryption.solfsENone, 0))
                                        {
                                        using(var reader = new StreamReader(data))
                                            {
                                            strData = reader.ReadToEnd();
                                            }
                                        }
                                    // Every occurrence is renamed, opening and closing tags alike,
                                    // so "<SrSampleName>x</SrSampleName>" becomes
                                    // "<SrSampleID>x</SrSampleID>". The result is written back
                                    // into the archive, so a later load finds SrSampleID and skips
                                    // this step.
                                    if(!strData.Contains("SrSampleID") && strData.Contains("SrSampleName"))
                                        {
                                        // old version of details
                                        // so fix it
                                        strData = strData.Replace("SrSampleName","SrSampleID");
                                        using(var data = new SolFS.SolFSStream(storage, search.FullName, true, false, true, true, true, "", SolFS.SolFSEncryption.solfsENone, 0))
                                            {
                                            using(var writer = new StreamWriter(data))
                                                {
                                                writer.Write(strData);
                                                }
                                            }
                                        }


                                    // The entry is reopened for reading after the possible
                                    // rewrite, so the serializer sees the migrated text.
                                    using(var data = new SolFS.SolFSStream(storage, search.FullName, false, true, false, true, true, "", SolFS.SolFSEncryption.solfsENone, 0))
                                        record = (SyvoVik.SaveRecord)xmlSerializer.Deserialize(data);
                                    // SrFileName points at the archive itself, not at the details
                                    // entry inside it.
                                    record.SrFileName = fileName;
                                    // For "R\abc_details.xml" this gives "R\abc.vcax" or
                                    // "R\abc.irbd", following types. In the
                                    // regex pattern, '.' matches any character.
                                    record.RawFile =
                                        System.Text.RegularExpressions.Regex.Replace(
                                            detailsFile, "_details.xml", "." + types);
                                    // The search is closed before the device-type check, so both
                                    // the null return and the record return leave it released.
                                    storage.FindClose(ref search);
                                    if(record.DeviceType != SyvoVik.DeviceType.NPS)
                                        {
                                        var message = string.Format("File {0} is not a file from an NPS unit " +
                                                                        "\nand will not be loaded.", fileName);
                                        MessageBoxEx.Show(new Form{TopMost = true}, message, "File Type Error",
                                                           MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        return null;
                                        }

                                    return record;
                                    }
                                catch(Exception error)
                                    {
                                    // Unlike the igfx2 branch, a failure here ends the load with
                                    // null after showing the stack trace.
                                    MessageBoxEx.Show(error.StackTrace);
                                    storage.FindClose(ref search);
                                    return null;
                                    }
                            detailsFile = SignalProcessor.FileProcessor.RawDataDirectory + Path.DirectorySeparatorChar +
                                          "sample.xml";
                            // Unlike the details branch, this record is returned without a
                            // DeviceType check, and RawFile keeps whatever value it was
                            // deserialized with.
                            if(storage.FindFirstEx(detailsFile, 1, ref search, 1) == true)
                                {
                                // we are looking for data which is a vca file
                                try
                                    {
                                    var record = new SyvoVik.SaveRecord();
                                    var xmlSerializer = new System.Xml.Serialization.XmlSerializer(record.GetType());
                                    using(var data = new SolFS.SolFSStream(storage, search.FullName, false, true, false, true, true, "", SolFS.SolFSEncryption.solfsENone, 0))
                                        record = (SyvoVik.SaveRecord) xmlSerializer.Deserialize(data);
                                    record.SrFileName = fileName;
                                    storage.FindClose(ref search);
                                    return record;
                                    }
                                catch(Exception error)
                                    {
                                    MessageBoxEx.Show(error.StackTrace);
                                    storage.FindClose(ref search);
                                    return null;
                                    }
                                }


                            // detailsFile is rebuilt from the saved raw file name because it was
                            // overwritten with the sample.xml path above.
                            detailsFile = SignalProcessor.FileProcessor.RawDataDirectory + Path.DirectorySeparatorChar +
                                          Path.GetFileNameWithoutExtension(irbdfile) + "_details.xml";
                            string rawfile = SignalProcessor.FileProcessor.RawDataDirectory +
                                             Path.DirectorySeparatorChar + irbdfile;
                            // For irbdfile "abc.irbd": SrExperiment and SrSampleID are "abc", the
                            // notes read "processed from raw data :- abc", RawFile is
                            // "R\abc.irbd" and SrFileName the archive, as in the branches above
                            // (the processing opens the archive).
                            var header = new SyvoVik.SaveRecord
                                             {
                                                 SrNotes = "processed from raw data :- " + Path.GetFileNameWithoutExtension(rawfile),
                                                 SrFileName = fileName,
                                                 RawFile = rawfile
                                             };
                            header.SrExperiment = header.SrSampleID = Path.GetFileNameWithoutExtension(irbdfile);
                            storage.FindClose(ref search);

                            // The synthesized header is saved as the raw file's _details.xml, so
                            // the next load of this archive takes the details branch. Write
                            // failures are ignored and the header is still returned.
                            try
                                {
                                var xmlSerializer = new System.Xml.Serialization.XmlSerializer(header.GetType());
                                TextWriter textWriter =
                                    new StreamWriter(new SolFS.SolFSStream(storage, detailsFile, true, false, true, true, true, "", SolFS.SolFSEncryption.solfsENone, 0, SolFS.SolFSCompression.solfsCompNone, 1, (short) 16 ));
                                xmlSerializer.Serialize(textWriter, header);
                                textWriter.Close();
                                }
                            catch
                                {
                                }
                            return header;
                            }
                        }
                    // With no raw directory or no matching raw file, the search is closed and the
                    // method ends with null without showing a message.
                    storage.FindClose(ref search);
                    }
                }
            catch(Exception error)
                {
                // The same audit text and message as the corrupt-code cases above are used for any
                // unexpected exception.
                _auditTrail.WriteEvent(_login.UserID, DateTime.Now, "file [" + fileName + "] has been corrupted, possible tampering", "data", Guid.Empty);
                MessageBoxEx.Show("This Data File is corrupt ", "Corrupt Datafile", MessageBoxButtons.OK, MessageBoxIcon.Error);
                HandleError("corrupt data file", error, false);
                }
            return null;
            }

        /// <summary>
        /// Converts the irbd file into an IDFS archive and loads that archive. A null or empty
        /// archive path stops with a conversion message and null; otherwise the result and failure
        /// handling are those of LoadIdfs.
        /// </summary>
        private object LoadIrbd(string fileName)
            {
            string archive = Archive.IdfsFormatConverter.CreateIdfsFromIrbd(fileName);

            if(string.IsNullOrEmpty(archive))
                {
                MessageBoxEx.Show(string.Format("Could not convert {0} to IDFS archive", fileName), "conversion error",
                                  MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
                }
            return LoadIdfs(archive);
            }

        #endregion ////////////////////////////////////////////////////

        private void MainForm_KeyPress(object sender, KeyPressEventArgs e)
            {
            // Whenever this handler runs, it shows a plain "key pressed" message box.
            MessageBoxEx.Show("key pressed");
            }

        /// <summary>
        /// The base close runs first, then the window state is saved. A minimized state is stored
        /// as Normal, so only Normal or Maximized is ever saved from here.
        /// </summary>
        protected override void OnClosed(EventArgs e)
            {
            // we need to store the maximised/normal settings here
            try
                {
                base.OnClosed(e);
                FormWindowState state = WindowState;
                if(state == FormWindowState.Normal || state == FormWindowState.Maximized)
                    Settings.Default.WindowState = WindowState;
                else
                    Settings.Default.WindowState = FormWindowState.Normal;
                Settings.Default.Save();
                }

            catch(Exception error)
                {
                // Only the low 16 bits of the HRESULT are compared, so for example 0x80070070 &
                // 0xffff gives 0x70. Those two values show the disk-full message, and anything
                // else goes to HandleError.
                long hr = System.Runtime.InteropServices.Marshal.GetHRForException(error) & 0xffff;

                if(hr == 0x27 || hr == 0x00070)
                    {
                        MessageBoxEx.Show("Your hard-drive is full, Please clear some space on your hard-drive", "Disk Full",
                           MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                else
                    HandleError("", error, false, true);
                }
            }

        #region Ribbon clicks

        /// <summary>
        /// After the base move handling, TrackWindowState records the bounds when the window is in
        /// the Normal state.
        /// </summary>
        protected override void OnMove(EventArgs e)
            {
            try
                {
                base.OnMove(e);
                TrackWindowState();
                }
            catch(Exception error)
                {
                HandleError("", error, false, true);
                }
            }


        /// <summary>
        /// After the base resize handling, TrackWindowState records the bounds when the window is
        /// in the Normal state.
        /// </summary>
        protected override void OnResize(EventArgs e)
            {
            try
                {
                base.OnResize(e);
                TrackWindowState();
                }
            catch(Exception error)
                {
                HandleError("", error, false, true);
                }
            }

        /// <summary>
        /// The filter is set before the checks, and the dialog opens only when a viewer exists and
        /// holds no unsaved edits. These early returns and an empty selection skip the usage
        /// report, but a cancelled dialog still reaches it.
        /// </summary>
        private void OpenDataFilesButtonClick(object sender, EventArgs e)
            {
            try
                {
                _openDialog.SetFilterToNPSFiles(false);
                if(_blockadeViewer == null)
                    return;

                if(_blockadeViewer.ModifiedDataExists() == true)
                    {
                    MessageBoxEx.Show(this, "Unsaved data exists, please save existing edits before opening new datasets", "unsaved data",
                                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                    }
                if(_openDialog.ShowDialog() == DialogResult.OK)
                    {
                    if(_openDialog.SelectedFiles == null || _openDialog.SelectedFiles.Count < 1)
                        return;

                    // Left and Top are set first but are overridden by the manual StartPosition
                    // and DesktopLocation set below, which place the window 100 pixels right of
                    // and below the form.
                    var progressWindow = new ProgressWindow();
                    progressWindow.Left = Location.X + 100;
                    progressWindow.Top = Location.Y + 100;
                    progressWindow.ButtonVisible(false);
                    var fpo = new FileProcessObject(_openDialog.SelectedFiles.ToArray(), progressWindow);
                    // The work is queued before ShowDialog because ShowDialog blocks this handler
                    // until the progress window closes.
                    System.Threading.ThreadPool.QueueUserWorkItem(IdleTime, fpo);
                    progressWindow.StartPosition = FormStartPosition.Manual;
                    progressWindow.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                    progressWindow.ShowDialog();
                    }
                if(Settings.Default.CollectImprovementData)
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.OpenDataFile.ToString());
                }
            catch(Exception error)
                {
                HandleError("", error, false, true);
                }
            }

        /// <summary>
        /// A directory selection processes all selected files through FileProcessObject. A single
        /// file is first checked by extension and then processed through CsvProcessObject.
        /// </summary>
        private void OpenRawFilesButtonClick(object sender, EventArgs e)
            {
            try
                {
                _openDialog.SetFilterToRawDataFiles(false);
                if(_openDialog.ShowDialog() == DialogResult.OK)
                    {
                    if(_openDialog.DirectorySelected)
                        {
                        var progressWindow = new ProgressWindow();
                        progressWindow.Left = Location.X + 100;
                        progressWindow.Top = Location.Y + 100;
                        progressWindow.ButtonVisible(false);
                        var fpo = new FileProcessObject(_openDialog.SelectedFiles.ToArray(), progressWindow);
                        System.Threading.ThreadPool.QueueUserWorkItem(IdleTime, fpo);
                        progressWindow.StartPosition = FormStartPosition.Manual;
                        progressWindow.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                        progressWindow.ShowDialog();
                        }
                    else
                        {
                        if(_openDialog.SelectedItem == null)
                            return;

                        // A path with no extension returns silently.
                        string fileExtension = Path.GetExtension(_openDialog.SelectedItem);
                        if(string.IsNullOrEmpty(fileExtension))
                            return;
                        // The extension is lowercased, so "Run.IRBD" passes as ".irbd" while
                        // "Run.txt" gets the format message.
                        fileExtension = fileExtension.ToLower();
                        if( fileExtension != ".idax" && fileExtension != ".ibfx" && fileExtension != ".igfx" && 
                            fileExtension != ".irbd" && fileExtension != ".csv" && fileExtension != ".ibfx2" && 
                            fileExtension != ".igfx2" )
                            {
                            MessageBoxEx.Show("Incorrect File Format");
                            return;
                            }

                        var progressWindow = new ProgressWindow();
                        progressWindow.Left = Location.X + 100;
                        progressWindow.Top = Location.Y + 100;
                        progressWindow.ButtonVisible(false);
                        var fpo = new CsvProcessObject(_openDialog.SelectedItem, progressWindow);
                        System.Threading.ThreadPool.QueueUserWorkItem(IdleTime, fpo);
                        progressWindow.StartPosition = FormStartPosition.Manual;
                        progressWindow.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                        progressWindow.ShowDialog();
                        }
                    }
                }
            catch(Exception error)
                {
                HandleError("", error, false, true);
                }
            }

        /// <summary>
        /// Opens the analysis settings without selecting the live-options pane, after reporting
        /// usage when that is enabled.
        /// </summary>
        private void RibbonBar11LaunchDialog(object sender, EventArgs e)
            {
            try
                {
                if(Settings.Default.CollectImprovementData)
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.AnalyzeSettings.ToString());
                ShowAnalysisSettingsDialog(false);
                }
            catch(Exception error)
                {
                HandleError("", error, false, true);
                }
            }

        private void RibbonBar1LaunchDialog(object sender, EventArgs e)
            {
            try
                {
                // The live-options dialog is not opened while the state is AquiringData or
                // ChargeAnalysis.
                if(CurrentState == State.AquiringData || CurrentState == State.ChargeAnalysis)
                    return;
                ShowAnalysisSettingsDialog(true);
                }
            catch(Exception error)
                {
                HandleError("", error, false, true);
                }
            }

        private void RibbonBar3LaunchDialog1(object sender, EventArgs e)
            {
            try
                {
                // Expands the start button's menu.
                office2007StartButton1.Expanded = true;
                }
            catch(Exception error)
                {
                HandleError("", error, false, true);
                }
            }

        private void RibbonBar6LaunchDialog(object sender, EventArgs e)
            {
            try
                {
                if(_blockadeViewer == null)
                    return;
                // Before the filter dialog opens, any applied filter is switched off in both the
                // button and the viewer. buttonItem26 is cleared in every case.
                if(buttonItem25.Checked == true)
                    {
                    buttonItem25.Checked = false;
                    _blockadeViewer.FilterApplied(false);
                    }
                buttonItem26.Checked = false;

                _blockadeViewer.LaunchFilterDialog();
                }
            catch(Exception error)
                {
                HandleError("", error, false, true);
                }
            }

        #endregion

        /// <summary>
        /// The window is centred over the form. For a form at X=200 and 1000 wide, with a 400-wide
        /// window, Left is 200 + (1000 - 400)/2 = 500. The confirmation message appears only after
        /// ShowDialog returns, whatever the queued UserReport did.
        /// </summary>
        private void SendUserReport()
            {
            var progressWindow = new ProgressWindow();
            progressWindow.Left = Location.X + (Width - progressWindow.Width)/2;
            progressWindow.Top = Location.Y + (Height - progressWindow.Height)/2;
            progressWindow.ButtonVisible(false);

            System.Threading.ThreadPool.QueueUserWorkItem(UserReport, progressWindow);
            progressWindow.StartPosition = FormStartPosition.Manual;
            progressWindow.ShowDialog();
            MessageBoxEx.Show("System report has been sent to Belvonia Support", "System Report");
            }

        #region show forms

        /// <summary>
        /// Does nothing once mssg has failed. InitializeBlockadeViewer must run before
        /// _analysisSettingsForm is read, because that form is taken from the viewer. On failure,
        /// mssg is marked and the exception is rethrown to the caller.
        /// </summary>
        private void SetUpForms(Testmessage mssg)
            {
            if(mssg.Failed == true)
                return;

            try
                {
                ribbonControl1.Expanded = true;

                _openDialog = new BelvoniaOpenDialog( _logger );
                _openDialog.OnSyvoVikChange += new BelvoniaOpenDialog.SyvoVikDirectoryChange(_openDialog_OnSyvoVikChange);
                _dataSettings = new DataOutputSettings(_logger);

                onProcessEnd += ProcessFileEnded;
                InitializeBlockadeViewer();
                _analysisSettingsForm = _blockadeViewer.AnalysisSettingsForm;

                ResultsLoaded = false;
                }
            catch(Exception error)
                {
                mssg.Failed = true;
                mssg.FailMessage = "Form Setup Failed";
                throw error;
                }
            }

        /// <summary>
        /// Copies the saved spike settings into _spikeParameters and then into the input controls.
        /// Unlike SetUpForms, a failure only marks mssg and is not rethrown.
        /// </summary>
        private void SetupBackPane(Testmessage mssg)
            {
            if(mssg.Failed == true)
                return;

            try
                {
                checkBoxX2.Checked = Settings.Default.CheckForUpdatesOnStartup;
                _spikeParameters = new SpikeParameters { Voltage = Settings.Default.SpikeVoltage, Count = Settings.Default.SpikeCount, Duration = Settings.Default.SpikeDuration, DC = Settings.Default.DCSpike };
                _spikeVoltageInput.Value = _spikeParameters.Voltage;
                _spikeCountInput.Value = _spikeParameters.Count;
                _spikeDurationInput.Value = _spikeParameters.Duration;
                superTabControl1.SelectedTab = superTabItem3;
                HomePaneAlive = false;
                }
            catch
                {
                mssg.Failed = true;
                mssg.FailMessage = "Failed at BackPane Setup";
                return;
                }
            }

        private void ShowAnalysisSettingsDialog(bool showLiveOptions)
            {
            _analysisSettingsForm.StartPosition = FormStartPosition.Manual;
            _analysisSettingsForm.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
            // With no viewer, ConcentrationAxisEnabled keeps its previous value.
            if(_blockadeViewer != null)
                _analysisSettingsForm.ConcentrationAxisEnabled = _blockadeViewer.AllPlotFilesCalibratedConcentration();
            // UpdateUI receives the current _status before the dialog opens, and the live-options
            // pane is selected only when requested.
            _analysisSettingsForm.UpdateUI(_status);
            if (showLiveOptions)
                _analysisSettingsForm.SelectLiveOptionsPane();
            _analysisSettingsForm.ShowDialog();
            }

        private void ShowDataSettingsDialog()
            {
            _dataSettings.StartPosition = FormStartPosition.Manual;
            _dataSettings.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
            _dataSettings.ShowDialog();
            // The directory change handler runs with the current DataDirectory after every close
            // of the dialog, whether or not anything changed.
            _openDialog_OnSyvoVikChange(_dataSettings.DataDirectory);
            }

        private void ShowAnalyzeTab()
            {
            // With results loaded, ribbonBar6 is enabled only when a viewer exists and its current
            // group is not signed.
            if(ResultsLoaded == true)
                {
                if(ResultsLoaded == true)
                    ribbonBar7.Enabled = true;

                if(_blockadeViewer!=null && _blockadeViewer.CurrentGroupSigned == false)
                    ribbonBar6.Enabled = true;
                else
                    ribbonBar6.Enabled = false;
                }

            // The viewer is created on demand here, so the calls below always have one to work on.
            if(_blockadeViewer == null)
                InitializeBlockadeViewer();

            _blockadeViewer.Visible = true;

            _blockadeViewer.Activate();
            ribbonControl1.SelectedRibbonTabItem = analyseRibbonTab;
            _currentTab = analyseRibbonTab;

            _blockadeViewer.Displayed();

            bar2.AutoHide = true;
            string instructionsFile;
            if(_part11Compliant == true)
                instructionsFile = GetAnalyseDataInstructionsLocation(true);
            else
                instructionsFile = GetAnalyseDataInstructionsLocation(false);

            // With UriKind.Absolute, the Uri constructor throws if the returned location is not
            // absolute, and nothing here catches that.
            instructionsBrowser.Url = new Uri(instructionsFile, UriKind.Absolute);

            // The user status button is shown only in Part 11 mode and is never hidden here.
            if(_part11Compliant == true)
                userStatusButton.Visible = true;
            }

        #endregion

        private void ShutDownApplication()
            {
            try
                {
                // Settings are written only when SetupBackPane created _spikeParameters.
                // OutPutChargeFiles also needs the analysis settings form, and any failure while
                // saving is ignored.
                if(_spikeParameters != null)
                    {
                    Settings.Default.SpikeVoltage = _spikeParameters.Voltage;
                    Settings.Default.SpikeCount = _spikeParameters.Count;
                    Settings.Default.SpikeDuration = _spikeParameters.Duration;
                    Settings.Default.DCSpike = _spikeParameters.DC;
                    if(_analysisSettingsForm != null)
                        Settings.Default.OutPutChargeFiles = _analysisSettingsForm.OutputBlockadeDurationData;
                    Settings.Default.Save();
                    }
                }
            catch
                {
                }
            }

        #region Instructions UI events

        /// <summary>
        /// Resets the controls to their initial state: empty text, first combo entry, unchecked
        /// box, integer 1, with all of them disabled.
        /// </summary>
        private void SuperTabItem1Click(object sender, EventArgs e)
            {
            textBoxX1.Text = "";
            labelX4.Enabled = false;
            labelX3.Enabled = false;
            comboBoxEx1.SelectedIndex = 0;
            comboBoxEx1.Enabled = false;
            checkBoxX1.Checked = false;
            checkBoxX1.Enabled = false;
            integerInput1.Value = 1;
            integerInput1.Enabled = false;
            buttonX3.Enabled = false;
            }

        #endregion

        private void TrackWindowState()
            {
            try
                {
                // Nothing is recorded until _windowInitialized is set, so move and resize events
                // before that cannot overwrite the saved position.
                if(_windowInitialized == false)
                    return;

                // Only Normal bounds are stored, so the saved position stays the restore rectangle
                // while the window is maximized or minimized.
                if(WindowState == FormWindowState.Normal)
                    Settings.Default.WindowPosition = DesktopBounds;
                }

            catch(Exception error)
                {
                HandleError("", error, false, true);
                }
            }
        }
    }
