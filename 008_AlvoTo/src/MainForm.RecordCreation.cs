/*
 * Turns raw recordings into stored records and encrypted archives for the main ribbon form, and
 * also handles file import, CSV conversion, update checks and error reporting. CreateRecord moves
 * a raw file under the data directory by experiment and sample, writes its serialized details next
 * to it or inside a SolFS container, can hash it for the audit trail, and then passes it to the
 * blockade viewer. CreateZippedArchive re-encodes a raw file into an Archive folder and zips that
 * folder with AES-256. Import buttons queue IdleTime on the thread pool while a modal progress
 * window waits until the worker calls End. The update handlers share _updates and wc from the
 * first version check through to running the installer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlServerCe;

using System.Drawing;
using Point = System.Drawing.Point;

using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using SyvoVik;
using SyvoVik.aData;
using SyvoVik.aData.Dialogs;
using SyvoVik.aData.Passwords;
using SyvoVik.Part11;
using AlvoTo.Part11;
using AlvoTo.Properties;
using DevComponents.DotNetBar;
using ExoidLogger;
using SignalProcessor;
using SmartAssembly.ReportUsage;
using SolFS;
using Cassandra.Framework.Cryptography.Core;

namespace AlvoTo
{
    public partial class MainForm : Office2007RibbonForm
    {
        #region read only variables
        /// <summary>
        /// Current login session. Its UserID and UserName are stamped into audit events and
        /// archived records, so it must be set before CreateZippedArchive runs.
        /// </summary>
        internal Part11.Login _login;
        /// <summary>
        /// Audit sink for Part 11 events. HandleError, CreateRecord and CreateZippedArchive write
        /// to it, and the blockade viewer receives the same instance.
        /// </summary>
        private readonly IAuditTrail _auditTrail;
        /// <summary>
        /// When true, saved raw data is MD5-hashed into a .check file and record writes are logged
        /// to the audit trail.
        /// </summary>
        private readonly bool _part11Compliant;
        /// <summary>
        /// Startup status object. A set Failed flag stops CheckForUpdates, and CheckForUpdates sets
        /// Failed itself, with FailMessage "updated", once the user has started an installer.
        /// </summary>
        private readonly Testmessage _mssg;
        #endregion
        #region public variables
        /// <summary>
        /// Version text compared against the downloaded update data and passed to Updater to
        /// resolve installer paths.
        /// </summary>
        public string ApplicationVersion;
        /// <summary>
        /// Single viewer child window, built by InitializeBlockadeViewer. Save and archive code
        /// checks it for null before adding records.
        /// </summary>
        internal BlockadeViewer _blockadeViewer;
        public DataOutputSettings _dataSettings;
        #endregion
        #region private variables
        private string _directory;
        private BelvoniaOpenDialog _openDialog;
        /// <summary>
        /// Release channel. Alpha turns on the viewer's experimental mode in
        /// InitializeBlockadeViewer; the default is Beta.
        /// </summary>
        internal ReleaseStatus _status = ReleaseStatus.Beta;
        /// <summary>
        /// Web client shared by the update handlers. CheckForUpdates and the balloon-click handler
        /// each replace it with a new instance.
        /// </summary>
        private WebClient wc;
        /// <summary>
        /// Raw update text downloaded by CheckForUpdates. Every later update step passes it to
        /// Updater to find the local and remote installer locations, so it must be filled before a
        /// download can start.
        /// </summary>
        private string _updates;
        private readonly Logger _logger;
        #endregion
        #region gui generated
        private OpenFileDialog openFileDialog1;
        private DevComponents.DotNetBar.RibbonControl ribbonControl1;
        private DevComponents.DotNetBar.RibbonTabItem analyseRibbonTab;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX1;
        private DevComponents.Editors.IntegerInput integerInput1;
        private DevComponents.DotNetBar.Controls.ComboBoxEx comboBoxEx1;
        private DevComponents.DotNetBar.LabelX labelX4;
        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX1;
        private DevComponents.DotNetBar.ButtonX buttonX3;
        private NotifyIcon notifyIcon1;
        #endregion

        /// <summary>
        /// Imports either every file in a selected directory or one file with an accepted
        /// extension. The parsing runs on a thread-pool worker (IdleTime), while a modal progress
        /// window keeps the form blocked until the worker closes it.
        /// </summary>
        private void ButtonItem38Click(Object sender, EventArgs e)
        {
            try
            {
                // Switches the shared open dialog to non-raw data files before it is shown.
                _openDialog.SetFilterToRawDataFiles(false);
                if (_openDialog.ShowDialog() != DialogResult.OK) return;
                if (_openDialog.DirectorySelected)
                {
                    // The progress window's close button is hidden, so the only way this modal
                    // dialog ends is the worker calling End in IdleTime's finally block.
                    var mininterface = new ProgressWindow { Left = Location.X + 100, Top = Location.Y + 100 };
                    mininterface.ButtonVisible(false);
                    var obj = new FileProcessObject(_openDialog.SelectedFiles.ToArray(), mininterface);
                    // The work item has to be queued before ShowDialog, because ShowDialog blocks
                    // this thread until the window is closed.
                    ThreadPool.QueueUserWorkItem(IdleTime, obj);
                    // Manual start position is needed for DesktopLocation to apply. It places the
                    // window 100 pixels right of and below the form's corner.
                    mininterface.StartPosition = FormStartPosition.Manual;
                    mininterface.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                    mininterface.ShowDialog();
                }
                else
                {
                    if (_openDialog.SelectedItem == null) return;
                    var ext = Path.GetExtension(_openDialog.SelectedItem);
                    // A path without an extension is ignored silently, with no format message.
                    if (String.IsNullOrEmpty(ext)) return;
                    ext = ext.ToLower();
                    // The extension is lowercased first, so ".CSV" or ".Irbd" are accepted.
                    // Anything other than these four extensions only shows a message.
                    if((ext.CompareTo(".ibfx")!=0)&&(ext.CompareTo(".igfx")!=0)&&
                        (ext.CompareTo(".irbd")!=0)&&(ext.CompareTo(".csv")!=0))
                    {
                        MessageBoxEx.Show("Incorrect File Format");
                    }
                    else
                    {
                        var mininterface = new ProgressWindow { Left = Location.X + 100, Top = Location.Y + 100 };
                        mininterface.ButtonVisible(false);
                        var obj = new CsvProcessObject(_openDialog.SelectedItem, mininterface);
                        ThreadPool.QueueUserWorkItem(IdleTime, obj);
                        mininterface.StartPosition = FormStartPosition.Manual;
                        mininterface.DesktopLocation = new Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                        mininterface.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                // Import failures before queuing are reported with a dialog but do not end the
                // application.
                HandleError("", ex, false, true);
            }
        }


        /// <summary>
        /// Picks a raw data file to convert and resets the conversion controls: first format, no
        /// repeat, repeat count 1 (disabled), and the convert button enabled.
        /// </summary>
        private void ButtonX2Click(Object sender, EventArgs e)
        {
            openFileDialog1.InitialDirectory = _dataSettings.DataDirectory;
            // Only .irbd raw files can be chosen, starting in the configured data directory.
            openFileDialog1.Filter = "Belvonia Raw Data File | *.irbd";

            var dr = openFileDialog1.ShowDialog();
            if (dr != DialogResult.OK) return;
            textBoxX1.Text = openFileDialog1.FileName;
            labelX4.Enabled = true;
            comboBoxEx1.SelectedIndex = 0;
            comboBoxEx1.Enabled = true;
            checkBoxX1.Checked = false;
            checkBoxX1.Enabled = true;
            integerInput1.Value = 1;
            integerInput1.Enabled = false;
            buttonX3.Enabled = true;
        }

        /// <summary>
        /// Converts the chosen raw file to a CSV with the same base name in the same folder, on a
        /// new thread so the UI stays responsive. For example, C:\d\run.irbd becomes C:\d\run.CSV.
        /// </summary>
        private void ButtonX3Click(Object sender, EventArgs e)
        {
            var af = new active_file();
            af.inFile = textBoxX1.Text;
            af.outFile = Path.GetDirectoryName(af.inFile) + Path.DirectorySeparatorChar +
                         Path.GetFileNameWithoutExtension(af.inFile) + ".CSV";
            // The repeated conversion is used only when the box is ticked and the count is above
            // 1. A ticked box with count 1 takes the single-pass path.
            if (checkBoxX1.Checked && integerInput1.Value > 1)
            {
                var cs = new count_set();
                cs.activeFile = af;
                cs.val = integerInput1.Value;
                // The repeat count is capped at 10, so an entry of 25 runs 10 times.
                if (cs.val > 10) cs.val = 10;
                // The thread is started and not joined. The button handler returns right away and
                // gives no completion signal here.
                var th = new Thread(cs.ProcessRepeated);
                th.Start();
            }
            else
            {
                var th = new Thread(af.Process);
                th.Start();
            }
        }

        /// <summary>
        /// Downloads the update description and, if the current version is older, offers to run the
        /// installer. The silent parameter is not read in this body.
        /// </summary>
        private void CheckForUpdates(Boolean silent)
        {
            // Skipped once startup has failed or an installer has already been launched.
            if(_mssg.Failed) return;
            if (Settings.Default.CheckForUpdatesOnStartup)
            {
                // A fresh downloader is created for each check. The 10000 argument is passed to
                // WebDownload as given.
                wc = new WebDownload(10000);

                try
                {
                    // The downloaded text is kept in _updates, because the later balloon-click,
                    // completion and tray-click handlers all derive installer paths from it.
                    _updates = wc.DownloadString(Updater.DownloadString);
                    if (!string.IsNullOrEmpty(_updates))
                    {
                        if (Updater.VersionNeedsUpdating(ApplicationVersion, _updates))
                        {
                            Form f = new UpdateNotice(ApplicationVersion, _updates, true);
                            f.StartPosition = FormStartPosition.CenterScreen;
                            // The notice is modal over this form. Only OK launches the local
                            // installer.
                            if (f.ShowDialog(this) == DialogResult.OK)
                            {
                                System.Diagnostics.Process.Start(Updater.LocalInstaller(ApplicationVersion, _updates));
                                // Marks the status as failed with "updated", which stops any later
                                // update check through the guard at the top of this method.
                                _mssg.Failed = true;
                                _mssg.FailMessage = "updated";
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Network or parse errors here only go to the console. An update check never
                    // shows an error to the user.
                    Console.WriteLine(ex.Message);
                }
            }
        }

        /// <summary>
        /// Starts an asynchronous installer download after the update balloon is clicked, reporting
        /// progress in the tray tooltip and finishing in wc_DownloadFileCompleted.
        /// </summary>
        private void NotifyIcon1BalloonTipClicked(Object sender, EventArgs e)
        {
            try
            {
                try
                {
                    // Unsubscribes itself first, so further clicks on the tray icon do not start a
                    // second download. The empty catch ignores a failure to unsubscribe.
                    notifyIcon1.Click -= NotifyIcon1BalloonTipClicked;
                }
                catch
                {
                }
                
                notifyIcon1.Visible = true;
                notifyIcon1.BalloonTipTitle = "Pulsoid Data Suite Beta";
                notifyIcon1.BalloonTipText = "Downloading Updates .....";
                notifyIcon1.Text = "Pulsoid Data Suite Beta: Downloading updates";
                // The balloon stays up for 3000 ms (three seconds).
                notifyIcon1.ShowBalloonTip(3000);
                wc = new WebClient();
                // The handlers are attached to a new WebClient before the download starts, so
                // completion and progress events reach this form.
                wc.DownloadFileCompleted += wc_DownloadFileCompleted;
                wc.DownloadProgressChanged += wc_DownloadProgressChanged;
                string path = Updater.LocalInstaller(ApplicationVersion, _updates);

                // With no installer path the method returns after showing the balloon, and no
                // download starts.
                if (string.IsNullOrEmpty(path)) return;
                var installerDirectory = Path.GetDirectoryName(Path.GetFullPath(path));
                // The installer's folder is created if it is missing, and any old installer at the
                // target path is deleted. Without the delete, the completion check could see a
                // stale file as a successful download.
                if (!string.IsNullOrEmpty(installerDirectory) && !Directory.Exists(installerDirectory))
                    Directory.CreateDirectory(installerDirectory);
                if (File.Exists(path))
                    File.Delete(path);

                string url = Updater.RemoteInstaller(ApplicationVersion, _updates);
                // With no remote address the method likewise returns without downloading.
                if (string.IsNullOrEmpty(url)) return;
                wc.DownloadFileAsync(new Uri(url, UriKind.Absolute), path);
            }
            catch (Exception)
            {
                // Any failure while preparing the download hides the tray icon and reports through
                // a message box.
                notifyIcon1.Visible = false;
                MessageBoxEx.Show("Could not download the update", "Update Download Failed", MessageBoxButtons.OK,
                                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs when the installer download ends. Success requires no error, no cancellation and
        /// the file being present on disk; then the installer starts and the form closes. Other
        /// outcomes post a failure notice in the tray.
        /// </summary>
        private void wc_DownloadFileCompleted(Object sender, AsyncCompletedEventArgs e)
        {
            string path = Updater.LocalInstaller(ApplicationVersion, _updates);
            if (!string.IsNullOrEmpty(path))
            {
                if (e.Error == null && !e.Cancelled && File.Exists(path))
                {
                    if (MessageBoxEx.Show(this,
                                        "Updates for the Pulsoid Data Suite Beta have been successfully downloaded and will now be installed.",
                                        "Updates Ready to install", MessageBoxButtons.OK,
                                        MessageBoxIcon.Information) == DialogResult.OK)
                    {
                        // The installer is launched before Close, so the form's closing path runs
                        // while the installer is already up.
                        System.Diagnostics.Process.Start(path);
                        Close();
                    }
                    else
                    {
                        notifyIcon1.Visible = true;
                        notifyIcon1.BalloonTipTitle = "Pulsoid Data Suite Beta";
                        notifyIcon1.BalloonTipText =
                            "Updates are available for the Pulsoid Data Suite Beta.  Click here to install, or click on the belvonia icon in the system tray";
                        notifyIcon1.Text = "Belvonia Updates Available.  Click here to install";
                        // Leaves the tray icon armed, so a later click runs the downloaded
                        // installer through notifyIcon1_Click.
                        notifyIcon1.Click += notifyIcon1_Click;
                    }
                    // Returning here keeps a successful download from reaching the failure text
                    // below.
                    return;
                }
            }
            // Reached on download error, cancellation, a missing file or an empty installer path.
            // Only the tray texts change here.
            notifyIcon1.Visible = true;
            notifyIcon1.BalloonTipTitle = "Pulsoid Data Suite Beta";
            notifyIcon1.BalloonTipText = "Belvonia Control Suite - Update download failed";
            notifyIcon1.Text = "Download failed";
        }

        /// <summary>
        /// Tray-click fallback that runs the downloaded installer. If the file exists, the form
        /// closes whether or not the launch worked. If the path is empty or the file is missing,
        /// nothing happens.
        /// </summary>
        private void notifyIcon1_Click(object sender, EventArgs e)
        {
            string path = Updater.LocalInstaller(ApplicationVersion, _updates);
            if (!string.IsNullOrEmpty(path))
            {
                if (File.Exists(path))
                {
                    try
                    {
                        System.Diagnostics.Process.Start(path);
                    }
                    catch (Exception)
                    {
                        // A failed launch is reported as a corrupt download, and the form still
                        // closes below.
                        MessageBoxEx.Show("The Downloaded File appears to be corrupt. Please download from the Belvonia Website");
                    }
                    
                    Close();
                }
            }
        }

        /// <summary>
        /// Writes the download percentage into the tray tooltip. For example, 42 gives a tooltip
        /// ending in "Download 42% complete".
        /// </summary>
        private void wc_DownloadProgressChanged(Object sender, DownloadProgressChangedEventArgs e)
        {
            notifyIcon1.Text = "Pulsoid Data Suite Beta: Download " + e.ProgressPercentage.ToString() + "% complete";
        }

        /// <summary>
        /// Moves a finished raw recording into the data directory and saves its serialized details.
        /// It then adds the record to the viewer, or has the viewer process it when process is
        /// true. Access, path-length and memory errors get their own messages. Any other exception
        /// goes to the outer catch, which shows its message and calls HandleError. A null record
        /// does nothing.
        /// </summary>
        private void CreateRecord(SaveRecord data, Boolean process)
        {
            try
            {
                if (data != null)
                {
                    var saveDirectory = "";
                    var fileName = "";

                    try
                    {
                        // This first value is overwritten on the next statements with the
                        // experiment folder under the data directory.
                        _directory = _dataSettings.DataDirectory;

                        var subDirectoryID = 0;
                        // The experiment name is passed through MakeSafe before it becomes a path
                        // segment. The sample ID gets the same treatment below.
                        _directory = Path.Combine(_dataSettings.DataDirectory, TextCoverter.MakeSafe(data.SrExperiment));

                        // Without the custom file system, each sample gets its own folder. With
                        // it, all samples of an experiment share one folder, and the record
                        // becomes a container file inside it.
                        if (!_useCustomFileSystem)
                        {
                            _directory = _directory + "\\" + TextCoverter.MakeSafe(data.SrSampleID);

                            // If the sample folder exists and sub-directories are enabled, the
                            // first unused numeric suffix is found. For example, with S1, S1_1 and
                            // S1_2 present, the pre-increment stops at 3 and the result is S1_3\.
                            if (_dataSettings.CreateSubDirectories && Directory.Exists(_directory))
                            {
                                while (Directory.Exists(_directory + "_" + (++subDirectoryID)))
                                {
                                }
                                saveDirectory = _directory + "_" + subDirectoryID + "\\";
                            }

                            // An existing target folder is emptied rather than reused with old
                            // contents. A missing one is created.
                            if (Directory.Exists(saveDirectory))
                            {
                                FileProcessor.DeleteContents(saveDirectory);
                            }
                            else
                            {
                                Directory.CreateDirectory(saveDirectory);
                            }
                        }
                        else
                        {
                            saveDirectory = _directory + "\\";
                            if (!Directory.Exists(saveDirectory)) Directory.CreateDirectory(saveDirectory);
                        }

                        var originalFileName = data.SrFileName;
                        // The file name is the safe sample ID inside saveDirectory, with a .idf2
                        // extension for the custom file system or .irbd otherwise.
                        var fileNameCore = saveDirectory + TextCoverter.MakeSafe(data.SrSampleID);
                        if (_useCustomFileSystem)
                        {
                            fileName = fileNameCore + ".idf2";
                        }
                        else fileName = fileNameCore + ".irbd";

                        var idx = 1;

                        // Collisions are resolved by trying _1, _2 and so on, using the
                        // post-incremented idx. For example, if S1.irbd and S1_1.irbd exist, this
                        // yields S1_2.irbd.
                        while (File.Exists(fileName))
                        {
                            if (_useCustomFileSystem) fileName = fileNameCore + "_" + (idx++) + ".idf2";
                            else fileName = fileNameCore + "_" + (idx++) + ".irbd";
                            // A hard cap on the suffix counter. When it is passed, the user is
                            // told too many files share the name and nothing is saved.
                            if (idx > 1073741823)
                            {
                                MessageBoxEx.Show(
                                    String.Format(
                                        "sorry this could not be saved: from file=>{0}, to file=>{1}: You have tried to save too many files with the same name",
                                        originalFileName, fileName));
                                return;
                            }
                        }

                        Thread.Sleep(100);
                        var aThingHappened = 0;
                        var needToLoop = true;

                        // Moves the raw file with retries. The first ten failures each wait 200
                        // ms. The eleventh shows the error with its stack trace and abandons the
                        // save, so there are at most eleven attempts.
                        while (needToLoop)
                        {
                            try
                            {
                                var rootOrigin = Path.GetPathRoot(originalFileName);
                                // A plain move is used only when source and target share a drive
                                // root and the target is absent. Otherwise the file is copied with
                                // overwrite and the source deleted, which also works across
                                // volumes.
                                if (rootOrigin != null && (rootOrigin.Equals(Path.GetPathRoot(fileName)) && (!File.Exists(fileName))))
                                    File.Move(originalFileName, fileName);
                                else
                                {
                                    File.Copy(originalFileName, fileName, true);
                                    File.Delete(originalFileName);
                                }
                                needToLoop = false;
                            }
                            catch (Exception ex)
                            {
                                if (++aThingHappened > 10)
                                {
                                    MessageBoxEx.Show(
                                        String.Format(
                                            "sorry this could not be saved: from file=>{0}, to file=>{1}: {2};{3}",
                                            originalFileName, fileName, ex.Message,ex.StackTrace));
                                    return;
                                }
                                else
                                    Thread.Sleep(200);
                            }
                        }

                        // The serializer is built from the runtime type, so a subclass of
                        // SaveRecord is written with all its fields.
                        var extendedSerializer = new System.Xml.Serialization.XmlSerializer(data.GetType());
                        if (_useCustomFileSystem)
                        {
                            // The moved .idf2 file is opened as an existing SolFS storage with 64
                            // KB pages. The details XML and the check file are written inside it,
                            // not as loose files.
                            SolFSStorage.SetRegistrationKey(FileProcessor.SolKey);
                            var solFile = new SolFSStorage { FileName = fileName, PageSize = 65536 };
                            solFile.Open(StorageOpenMode.OpenExisting);

                            
                            // The details go into the container at
                            // RawDataDirectory\<guid>_details.xml, unencrypted and uncompressed.
                            TextWriter extendedWriter = new StreamWriter(new SolFSStream(solFile,
                                FileProcessor.RawDataDirectory + Path.DirectorySeparatorChar +
                                data.SrGuid.ToString() + "_details.xml", true, false, true, true, true, "", SolFSEncryption.None, 0,
                                SolFSCompression.None, 1, 16));
                            // SrFileName is updated before serializing, so the stored details
                            // point to the record's new location, not to where it was recorded.
                            data.SrFileName = fileName;
                            extendedSerializer.Serialize(extendedWriter, data);
                            extendedWriter.Close();
                            if (_part11Compliant)
                            {
                                var md5 = "nil";
                                var fn = data.RawFile;
                                var cfn = FileProcessor.RawDataDirectory + Path.DirectorySeparatorChar +
                                           data.SrGuid.ToString() + ".check";

                                // The hash is computed only when the raw stream exists in the
                                // container and no check file is there yet. An existing check file
                                // is never overwritten.
                                if (solFile.FileExists(fn) && !solFile.FileExists(cfn))
                                {
                                    using (var inFile = new SolFSStream(solFile, fn, false,
                                        true, false, true, true, "", SolFSEncryption.None, 0,
                                        SolFSCompression.None, 1, 16))
                                    {
                                        // The raw stream is hashed as MD5, and the resulting text
                                        // is written as the whole content of the .check stream.
                                        md5 = HashBuilder.Create(HashAlgorithmType.MD5).ComputeStreamHash(inFile);
                                    }

                                    using (TextWriter checkWriter = new StreamWriter(new SolFSStream(solFile, cfn, true,
                                        false, true, true, true, "", SolFSEncryption.None, 0, SolFSCompression.None,
                                        1, 16)))
                                    {
                                        checkWriter.Write(md5);
                                    }
                                }

                                // The audit entry is written even when no new hash was made. In
                                // that case it carries "nil" as the checksum.
                                _auditTrail.WriteData(_login.UserID, _login.UserName, data, md5);
                            }
                            // The container is closed only on this success path. An exception
                            // after Open skips this line.
                            solFile.Close();
                        }
                        else
                        {
                            // On the plain file system, the details XML sits next to the raw file
                            // as <sample>_details.xml.
                            TextWriter extendedWriter = new StreamWriter(saveDirectory +
                                                                          TextCoverter.MakeSafe(data.SrSampleID) +
                                                                          "_details.xml");
                            data.SrFileName = fileName;
                            extendedSerializer.Serialize(extendedWriter, data);
                            extendedWriter.Close();
                        }


                        // What happens next depends on process: false adds the raw record to the
                        // viewer list, true sends it as a one-item list to the processing handler.
                        // With no viewer, the record is saved but not shown.
                        if (!process && _blockadeViewer != null)
                        {
                            _blockadeViewer.SafeAddRaw(data);
                        }
                        else if (process && _blockadeViewer != null)
                        {
                            _blockadeViewer_OnProcessList(new List<SaveRecord> { data });
                        }
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        MessageBoxEx.Show(
                            "You do not have access rights to the current Belvonia Data location.  You will either need to change the security settings on the Belvonia Data folder or move the Belvonia Data folder to a location where you have access rights.",
                            "Security Violation", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        // Access failures are logged without a second dialog, because the message
                        // box above has already told the user.
                        HandleError("UnauthorizedAccessException", ex, false, false);
                    }
                    catch (PathTooLongException ex)
                    {
                        // The message shows saveDirectory, which may still be empty if the failure
                        // happened before it was set.
                        MessageBoxEx.Show(
                            "The file name and/or experiment name is too long.  Combined they should be under 250 characters. The current save location is " +
                            saveDirectory,
                            "File Label Violation", MessageBoxButtons.OK, MessageBoxIcon.Error);

                        HandleError("UnauthorizedAccessException:"+ saveDirectory+";"+fileName, ex, false, false);
                    }
                    catch (OutOfMemoryException)
                    {
                        // Running out of memory only shows a short message and is not sent to
                        // HandleError.
                        MessageBoxEx.Show("there is not enough available memory to complete this operation");
                    }
                    catch (ThreadAbortException)
                    {
                    }
                    catch (ThreadInterruptedException)
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                // Catches errors from outside the inner handlers, including any exception type not
                // listed above. It shows the message, then reports through HandleError with a
                // dialog.
                MessageBoxEx.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                HandleError("", ex, false, true);
            }
        }

        /// <summary>
        /// Archives a raw recording in four steps. It re-encodes the raw file into a fresh
        /// Archive\&lt;raw folder&gt;\&lt;guid&gt;.irbd, writes an optional MD5 check file and the
        /// details XML there, zips the whole Archive folder with AES-256 into
        /// &lt;experiment&gt;\&lt;sample&gt;.idax, and then deletes the original raw folder. The
        /// login must be set, because operator fields come from it.
        /// </summary>
        private void CreateZippedArchive(SaveRecord saveRecord)
        {
            var fromFile = saveRecord.RawFile;
            var dirName = Path.GetDirectoryName(fromFile);
            var newDirName = dirName + Path.DirectorySeparatorChar + "Archive" + Path.DirectorySeparatorChar;
            var newFileName = saveRecord.SrGuid.ToString();
            var fileDir = String.Format("{0}{1}{2}", newDirName, Idax.RawDataFolder, Path.DirectorySeparatorChar);
            var toFile = fileDir + newFileName + ".irbd";
            var md5Path = fileDir + newFileName + ".check";
            // The record's RawFile changes to the bare GUID file name before encoding, so the
            // archived details refer to the archived copy.
            saveRecord.RawFile = newFileName + ".irbd";
            saveRecord.OperatorName = _login.UserName;
            saveRecord.OperatorID = _login.UserID;

            // Each staging folder is either emptied after its security is reset, or created and
            // opened to full control for Everyone. The zip therefore holds only this record's
            // files.
            if (Directory.Exists(newDirName))
            {
                Passwords.ClearDirectorySecurity(newDirName);
                FileProcessor.DeleteContents(newDirName);
            }
            else
            {
                Directory.CreateDirectory(newDirName);
                Passwords.ClearDirectorySecurity(newDirName);
                Passwords.AddDirectorySecurity(newDirName, "Everyone", System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
            }

            if (Directory.Exists(fileDir))
            {
                Passwords.ClearDirectorySecurity(fileDir);
                FileProcessor.DeleteContents(fileDir);
            }
            else
            {
                Directory.CreateDirectory(fileDir);
                Passwords.ClearDirectorySecurity(fileDir);
                Passwords.AddDirectorySecurity(fileDir, "Everyone", System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
            }

            // A missing data directory is only logged to the audit trail. Creating the experiment
            // folder below recreates the path.
            if (!Directory.Exists(_dataSettings.DataDirectory))
            {
                _auditTrail.WriteEvent(_login.UserID, DateTime.Now, "Belvonia data directory and contents have been deleted",
                                       "data", Guid.Empty);
            }
            // The experiment name is appended straight onto DataDirectory, so DataDirectory must
            // end in a separator for the folder to sit inside it.
            var saveDirectory = _dataSettings.DataDirectory + TextCoverter.MakeSafe(saveRecord.SrExperiment) + Path.DirectorySeparatorChar;
            if (!Directory.Exists(saveDirectory))
            {
                Directory.CreateDirectory(saveDirectory);
                Passwords.ClearDirectorySecurity(saveDirectory);
                Passwords.AddDirectorySecurity(saveDirectory, "Everyone", System.Security.AccessControl.FileSystemRights.FullControl, System.Security.AccessControl.AccessControlType.Allow);
            }
            var ext = 0;

            var fileName = saveDirectory + TextCoverter.MakeSafe(saveRecord.SrSampleID);

            // Picks the first free .idax name. If S1.idax and S1_1.idax exist, the loop stops at 2
            // and S1_2.idax is used.
            if (File.Exists(fileName + ".idax"))
            {
                while (File.Exists(fileName + "_" + (++ext) + ".idax"))
                {
                }
                fileName = fileName + "_" + ext + ".idax";
            }
            else
            {
                fileName = fileName + ".idax";
            }

            saveRecord.SrFileName = fileName;

            var edsr = new EnigmaDataStreamRecorder();
            // Writes the archived raw file from the original using the updated record.
            edsr.SaveRecordTo(fromFile, toFile, saveRecord);

            var md5 = "nil";
            if (_part11Compliant)
            {

                // With Part 11 on, the archived raw file is hashed as MD5 into <guid>.check.
                // Otherwise no check file is written and md5 stays "nil".
                using (var inFile = new FileStream(toFile, FileMode.Open))
                {
                    md5 = HashBuilder.Create(HashAlgorithmType.MD5).ComputeStreamHash(inFile);
                }

                using (TextWriter writer = new StreamWriter(md5Path))
                {
                    writer.Write(md5);
                }
            }
            
            // Entitize turns line breaks inside values into character references, so multi-line
            // text comes back unchanged when the details are read.
            var xmlWriterSettings = new System.Xml.XmlWriterSettings { NewLineHandling = System.Xml.NewLineHandling.Entitize };
            var serializer = new System.Xml.Serialization.XmlSerializer(saveRecord.GetType());
            using (var writer = System.Xml.XmlWriter.Create(fileDir + newFileName + "_details.xml", xmlWriterSettings))
            {
                serializer.Serialize(writer, saveRecord);
            }
            // Clears any file already at the archive path before the zip is saved there.
            if (File.Exists(fileName))
            {
                File.Delete(fileName);

            }

            var parentDir = Path.GetDirectoryName(fileName) + Path.DirectorySeparatorChar;

            if (!Directory.Exists(parentDir)) Directory.CreateDirectory(parentDir);

            // The zip is encrypted with AES-256 and always uses Zip64, so archives over 4 GB can
            // be saved. It contains the whole Archive staging folder.
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.Encryption = Ionic.Zip.EncryptionAlgorithm.WinZipAes256;
                zip.Password = "ARCHIVE_PASSWORD_PLACEHOLDER"; //aes 256 encryption
                zip.UseZip64WhenSaving = Ionic.Zip.Zip64Option.Always;//addresses 4GB limitation
                zip.AddDirectory(newDirName); //add the directory
                zip.Save(fileName); //save the zip
                
            }

            // The viewer receives the record with its .idax SrFileName and the GUID-based RawFile.
            if (_blockadeViewer != null)
            {
                _blockadeViewer.SafeAddRaw(saveRecord);
            }

            // Removes the original raw folder, including the Archive staging folder inside it,
            // after resetting its security. A failure to delete the folder itself is ignored.
            if (!Directory.Exists(dirName + Path.DirectorySeparatorChar)) return;
            Passwords.ClearDirectorySecurity(dirName + Path.DirectorySeparatorChar);
            FileProcessor.DeleteContents(dirName + Path.DirectorySeparatorChar);
            try
            {
                Directory.Delete(dirName + Path.DirectorySeparatorChar, true);
            }
            catch
            {
            }
            

        }

        /// <summary>
        /// Reports whether the file can be opened exclusively. An IOException counts as locked. Any
        /// other error is reported and also counts as locked. OpenOrCreate means a missing path is
        /// created as an empty file.
        /// </summary>
        private Boolean FileIsLocked(String fromFile)
        {
            try
            {
                var locked = false;
                try
                {
                    var fs = File.Open(fromFile, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
                    fs.Close();
                }
                catch (IOException)
                {
                    locked = true;
                }
                return locked;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
                return true;
            }
        }

        /// <summary>
        /// All shutdown work is in ShutDownApplication, which runs whenever the form starts
        /// closing, including the closes triggered by the update handlers.
        /// </summary>
        private void Form1FormClosing(Object sender, FormClosingEventArgs e)
        {
            ShutDownApplication();
        }

        /// <summary>
        /// Runs the analysis tab's click logic first, then selects that ribbon tab.
        /// </summary>
        public void GoToAnalysisTab()
        {
            AnalyseTabClick(this, null);
            ribbonControl1.SelectedRibbonTabItem = analyseRibbonTab;
        }

        /// <summary>
        /// Logs an error to the audit trail under the current user ID, or "N/A" before login. It
        /// can count the event for usage reporting, then passes the error to the shared
        /// ErrorHandler. Failures while logging are swallowed, so the error itself is always passed
        /// on.
        /// </summary>
        private void HandleError(String mssg, Exception e, Boolean terminate = false, Boolean showDialog = true)
        {
            var strBuildMssg = String.Format("System error = {0}", mssg);
            try
            {
                if (_login != null && _login.UserID != null)
                {
                    _auditTrail.WriteEvent(_login.UserID, DateTime.Now, strBuildMssg, "System", Guid.Empty);
                }
                else _auditTrail.WriteEvent("N/A", DateTime.Now, strBuildMssg, "System", Guid.Empty);

                // Usage is reported only when the user has allowed improvement data collection.
                if (Settings.Default.CollectImprovementData)
                    UsageCounter.ReportUsage("Exception Handled");

            }
            catch
            {
            }

            ErrorHandler.HandleError(mssg, e, terminate, showDialog);
        }

        /// <summary>
        /// Thread-pool body for import. It loads each file in order and stops at the first LoadFile
        /// that returns false. Exceptions from loading are swallowed, and the progress window is
        /// always ended in finally, which releases the modal ShowDialog on the UI thread.
        /// </summary>
        private void IdleTime(Object taskInfo)
        {
            try
            {
                // The keyboard hook is active only for the import and is disposed when it ends,
                // even after an error.
                using (new KeyboardHook())
                {
                    if (taskInfo is FileProcessObject)
                    {
                        var window = ((FileProcessObject) taskInfo).StatusWindow;
                        var fileNames = ((FileProcessObject) taskInfo).DataItem;

                        try
                        {
                            // For example, with three files where the second returns false, the
                            // third is never loaded.
                            for (var i = 0; i < fileNames.Count(); i++)
                            {
                                var s = fileNames[i];
                                if (!LoadFile(s, window)) break;
                            }
                        }
                        catch
                        {
                        }
                        finally
                        {
                            if (window != null)
                            {
                                window.End();
                            }
                        }
                    }
                    // A single-file import reports no failure here: its LoadFile result is ignored
                    // and exceptions are swallowed.
                    if (taskInfo is CsvProcessObject)
                    {
                        var window = ((CsvProcessObject) taskInfo).StatusWindow;
                        var fileName = ((CsvProcessObject) taskInfo).DataItem;
                        try
                        {
                            try
                            {
                                LoadFile(fileName, window);
                            }
                            catch
                            {
                            }
                        }
                        finally
                        {
                            if (window != null)
                            {
                                window.End();
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                HandleError("", e, false, true);
            }
        }

        /// <summary>
        /// Creates the hidden MDI child viewer and wires it up. Compliance mode, rate and logger go
        /// in through the constructor. It gets the audit trail and data directory, forwards the
        /// form's report events to its display methods, and receives the viewer's plot-close and
        /// state-change events.
        /// </summary>
        internal void InitializeBlockadeViewer()
        {
            try
            {
                // Only the Alpha status enables experimental features. The default Beta does not.
                var experimental = (_status == ReleaseStatus.Alpha);
                var showWarnings = true;
                // If the warnings setting cannot be read, warnings stay on.
                try
                {
                    showWarnings = Settings.Default.ShowWarnings;
                }
                catch
                {
                }

                _blockadeViewer = new BlockadeViewer(_part11Compliant, _lsRate, experimental, showWarnings, _logger);
                _blockadeViewer.Audit = _auditTrail;
                _blockadeViewer.DataDirectory = _dataSettings.DataDirectory;
                _blockadeViewer.OnFiltersEnabled += _blockadeViewer_OnFiltersEnabled;
                _blockadeViewer.OnUIOpen += _blockadeViewer_OnUIOpen;
                _blockadeViewer.OnProcessList += _blockadeViewer_OnProcessList;
                _blockadeViewer.OnFilterOn += _blockadeViewer_OnFilterOn;
                _blockadeViewer.OnFilterInverted += _blockadeViewer_OnFilterInverted;
                _blockadeViewer.MdiParent = this;
                _blockadeViewer.Visible = false;

                // Each report event of this form now calls the matching viewer method. These are
                // added to the event on each call to this method.
                onShowDynamicsReport += _blockadeViewer.DisplayDynamicsReport;
                onShowExtendedReport += _blockadeViewer.DisplayExtendedReport;
                onShowSizeConcReport += _blockadeViewer.DisplayStandardReport;
                onShowStandardReport += _blockadeViewer.DisplayBasicReport;
                onShowChargeReport += _blockadeViewer.DisplayChargeReport;
                onShowGroupReport += _blockadeViewer.DisplayGroupReport;

                // The viewer's close and plot-close events let this form keep its own controls in
                // step with which viewer windows are open.
                _blockadeViewer.OnClosed += BlockadeViewerFormClosed;
                _blockadeViewer.OnSizevDurationPlotClose += _blockadeViewer_OnSizevDurationPlotClose;
                _blockadeViewer.OnDurationVFwhmPlotClose += _blockadeViewer_OnDurationVFwhmPlotClose;
                _blockadeViewer.OnFWHMHistogramClose += _blockadeViewer_OnFWHMHistogramClose;
                _blockadeViewer.OnSizeHistogramClose += _blockadeViewer_OnSizeHistogramClose;
                _blockadeViewer.OnSizevFWHMPlotClose += _blockadeViewer_OnSizevFWHMPlotClose;
                _blockadeViewer.OnDurationHistogramClose += _blockadeViewer_OnDurationHistogramClose;
                _blockadeViewer.OnBlockadePlotClose += _blockadeViewer_OnBlockadePlotClose;
                _blockadeViewer.OnParticleRatePlotClose += _blockadeViewer_OnParticleRatePlotClose;
                _blockadeViewer.OnMeanDurationRatePlotClose += _blockadeViewer_OnMeanDurationRatePlotClose;
                _blockadeViewer.OnFullTracePlotClose += _blockadeViewer_OnFullTracePlotClose;
                _blockadeViewer.OnZoomTracePlotClose += _blockadeViewer_OnZoomTracePlotClose;
                _blockadeViewer.OnRMSTracePlotClose += _blockadeViewer_OnRMSTracePlotClose;
                _blockadeViewer.OnMeanSizeRatePlotClose += _blockadeViewer_OnMeanSizeRatePlotClose;
                _blockadeViewer.OnChargeDurationPlotClose += _blockadeViewer_OnChargeDurationPlotClose;
                _blockadeViewer.OnChargeRatePlotClose += _blockadeViewer_OnChargeRatePlotClose;
                _blockadeViewer.OnCumulativeChargePlotClose += _blockadeViewer_OnCumulativeChargePlotClose;
                _blockadeViewer.OnChargeHistogramClose += _blockadeViewer_OnChargeHistogramClose;
                _blockadeViewer.OnDurationvChargePlotClose += _blockadeViewer_OnDurationvChargePlotClose;
                _blockadeViewer.OnChargevSizePlotClose += _blockadeViewer_OnChargevSizePlotClose;
                _blockadeViewer.OnResultsLoadedChange += _blockadeViewer_OnResultsLoadedChange;
                _blockadeViewer.YAxisModeChanged += _blockadeViewer_YAxisModeChanged;
                _blockadeViewer.OnSignChanged += _blockadeViewer_OnSignChanged;
                _blockadeViewer.OnGraphsOpenChange += _blockadeViewer_OnGraphsOpenChange;

                // Without a login the viewer keeps whatever Login it has by default.
                if (_login != null)
                {
                    _blockadeViewer.Login = _login;
                }
            }
            catch (Exception e)
            {
                HandleError("", e, false, true);
            }
        }
    }
}
