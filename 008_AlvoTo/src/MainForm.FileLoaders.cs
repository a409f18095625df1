/*
 * Loads data files into the main form's viewer and sets up the form's window, title and
 * registration details at startup. InitializeUI reads saved settings and the registry, fills the
 * about and instructions browsers, and records any failure in the Testmessage it is given.
 * LoadFile chooses a loader by file extension. Each converted format is turned into a temporary
 * IDFS archive by IdfsFormatConverter and opened through LoadIdfs, while a CSV becomes a raw
 * SaveRecord. LoadFile then passes the result to the lazily created blockade viewer. The stream
 * and ZipEntry overloads deserialize single records or groups with protobuf and fill in missing
 * archive paths.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using AlvoTo.Properties;
using Microsoft.Win32;
using SyvoVik;
using Archive;
using Ionic.Zip;
using MessageBox = DevComponents.DotNetBar.MessageBoxEx;
using Application = System.Windows.Forms.Application;
using SmartAssembly.ReportUsage;

namespace AlvoTo
{
    public partial class MainForm
    {
        #region Initialise UI
        /// <summary>
        /// initialisation for user interface
        /// Set up appearance buttons
        /// </summary>
        private void InitializeUI(Testmessage mssg)
        {
            // A message already marked as failed skips all setup, so a failure in an earlier
            // startup step leaves the form untouched.
            if (mssg.Failed)
            {
                return;
            }
            try
            {
                //set some UI properties

                styleManager1.ManagerStyle = eStyle.VisualStudio2010Blue;

                // The product version comes from the assembly, so the title changes with each
                // build without any edit here.
                var title = string.Format("Brirorex Data Suite Beta - {0}", Application.ProductVersion);
                _status = ReleaseStatus.Release;
                // The suffix marks the title of compliant builds only; otherwise the title stays
                // as formatted.
                if (_part11Compliant)
                    title += "Q";

                Text = title;

                // Window placement
                if (Settings.Default.WindowPosition != Rectangle.Empty && IsVisibleOnAnyScreen(Settings.Default.WindowPosition))
                {
                    // Saved bounds are used only when they are non-empty and overlap a screen's
                    // working area, so a window saved on a monitor that is now gone does not open
                    // off-screen.
                    StartPosition = FormStartPosition.Manual;

                    DesktopBounds = Settings.Default.WindowPosition;
                    WindowState = Settings.Default.WindowState;
                }
                else
                {
                    // Windows chooses the location, but a saved size is still kept if there is
                    // one.
                    StartPosition = FormStartPosition.WindowsDefaultLocation;
                    if (Settings.Default.WindowPosition != Rectangle.Empty)
                        Size = Settings.Default.WindowPosition.Size;
                }

                //Last Registered User
                RegistryKey regBelvoniaVersionKey = Registry.LocalMachine.OpenSubKey(@"Software\\Belvonia\\ICS") ?? Registry.LocalMachine.OpenSubKey(@"Software\\Wow6432Node\\Belvonia\\ICS");
                // The 64-bit path is tried first and the Wow6432Node path second, so a null key
                // here means neither exists.
                if (regBelvoniaVersionKey != null)
                {
                    // A missing value gives null. A value of a non-string registry type makes the
                    // cast throw, and the catch below then reports a startup failure.
                    Settings.Default.RegisteredUser = (string)regBelvoniaVersionKey.GetValue("UserName");
                    Settings.Default.RegisteredCompany = (string)regBelvoniaVersionKey.GetValue("Company");
                    Settings.Default.RegisteredEmail = (string)regBelvoniaVersionKey.GetValue("UserEmail");

                    var setValue = (string)regBelvoniaVersionKey.GetValue("Set");

                    // FirstUse is true only in compliant mode and only when the "Set" value
                    // matches exactly. Every other case, including a missing value, stores false.
                    if (_part11Compliant)
                        Settings.Default.FirstUse = setValue == "11956";
                    else
                        Settings.Default.FirstUse = false;

                    // Saving here keeps the registry values in the settings file even if a later
                    // step throws.
                    Settings.Default.Save();

                    if (_status != ReleaseStatus.Release)
                    {
                        if (Settings.Default.CollectImprovementData)
                        {
                            UsageCounter.ReportUsage($"{Settings.Default.RegisteredUser}:{Settings.Default.RegisteredEmail}");
                        }
                    }
                }
                else
                {
                    Settings.Default.FirstUse = false;
                    Settings.Default.Save();
                }

                // The about page is HTML built from two resource fragments around the version and
                // registered user. A null user simply adds nothing to the concatenation.
                _aboutSoftware = String.Concat(Resources.first,
                                               string.Format("V{0}", ApplicationVersion),
                                               Resources.start,
                                               Settings.Default.RegisteredUser);

                webBrowser2.DocumentText = _aboutSoftware;

                var instructionsLocation = GetCaptureDataInstructionsLocation();
                // The path from GetCaptureDataInstructionsLocation is absolute, so this Uri
                // becomes a file URI. UriKind.Absolute throws on a relative path, and the catch
                // then handles it.
                instructionsBrowser.Url = new Uri(instructionsLocation, UriKind.Absolute);

                // The checkbox shows the inverse of the stored setting, so it is checked when
                // UseSignalFormII is false.
                checkBoxX3.Checked = !Settings.Default.UseSignalFormII;

                // initialize the state machine state
                CurrentState = State.Disconnected;
                // The analyse tab is recorded as current before ShowAnalyzeTab runs.
                _currentTab = analyseRibbonTab;

                ShowAnalyzeTab();
                office2007StartButton1.AutoExpandOnClick = true;

                // Set last, so the flag is true only when every step above has succeeded.
                _windowInitialized = true;
            }
            catch (Exception ex )
            {
                HandleError("ui initialisation failed", ex, false, false);
                // The low 16 bits of an HRESULT carry the Win32 code. For example, 0x80070070 &
                // 0xFFFF gives 0x70 = 112, and 39 and 112 are the two codes this branch treats as
                // a full disk.
                var errorcode = Marshal.GetHRForException(ex) & ((1 << 16) - 1);
                if (errorcode == 39 || errorcode == 112)
                    MessageBox.Show("Your hard-drive is full, Please clear some space on your hard-drive", "Disk Full", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    MessageBox.Show(ex.Message, "Startup Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // The caller learns of the failure through the message, not through an exception.
                mssg.Failed = true;
                mssg.FailMessage = "UI Initialisation Failed";
            }
        }

        #endregion

        #region get assets

        /// <summary>
        /// Builds the capture instructions path from the executable's folder, not the working
        /// directory. For example, C:\App\run.exe gives C:\App\documentation\SOM\capture_data.htm.
        /// File existence is not checked.
        /// </summary>
        private string GetCaptureDataInstructionsLocation()
        {
            //expected and only location is in documentation

            var localPath = Path.Combine("documentation\\SOM", @"capture_data.htm");
            var fullPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), localPath);

            return fullPath;
        }

        /// <summary>
        /// Chooses the CFR page when part11 is true and the standard page otherwise. Both pages are
        /// under documentation\SOM next to the executable.
        /// </summary>
        private string GetAnalyseDataInstructionsLocation(bool part11)
        {
            //expected location is documentation\SOM
            var localPath = Path.Combine("documentation", "SOM");

            if (part11)
                localPath = Path.Combine(localPath, @"analyse_data-cfr.htm");
            else
                localPath = Path.Combine(localPath, @"analysedata_2.htm");


            // The directory is kept as it is: lower-cased, it names no folder where paths are
            // case-sensitive.
            var fullPath = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), localPath);

            return fullPath;
        }

        private bool IsValidUrl(Uri url)
        {
            try
            {
                // WebRequest.Create returns a non-HTTP request for schemes such as file:, so this
                // cast throws for them and the outer catch returns false.
                var request = (HttpWebRequest)WebRequest.Create(url);
                request.AllowAutoRedirect = false; // dont get redirected..we want to see if it actually exists here
                request.Method = "HEAD";
                request.KeepAlive = false;
                request.Timeout = 2000;

                var results = false;

                try
                {
                    // Only a 200 status counts as valid. With redirects turned off, a 3xx is
                    // returned as itself and yields false. 4xx/5xx statuses, timeouts after 2000
                    // ms and connection errors throw and are silently swallowed.
                    if (((HttpWebResponse)request.GetResponse()).StatusCode == HttpStatusCode.OK)
                        results = true;
                }
                catch (Exception)
                {
                }

                // The response is not closed here.
                return results;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
                return false;
            }
        }

        #endregion

        #region Misc Helper methods

        /// <summary>
        /// Returns true if any part of rect overlaps any screen's working area, even a single
        /// pixel. InitializeUI uses this to decide whether saved window bounds can be restored.
        /// </summary>
        private bool IsVisibleOnAnyScreen(Rectangle rect)
        {
            try
            {
                foreach (Screen screen in Screen.AllScreens)
                {
                    if (screen.WorkingArea.IntersectsWith(rect))
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
                // On error the bounds are treated as visible, so the saved position is used.
                return true;
            }
        }



        /// <summary>
        /// Returns null when ValidCsvFile rejects the file. The file contents are not read here;
        /// only names and notes come from the path.
        /// </summary>
        private SaveRecord LoadCSV(string fileName)
        {
            if (!ValidCsvFile(fileName))
                return null;

            var result = new SaveRecord
            {
                SrNotes = "processed from raw data :- " + Path.GetFileNameWithoutExtension(fileName),
                SrFileName = fileName,
            };

            // Experiment and sample ID both take the bare file name. For example,
            // C:\runs\trace7.csv gives "trace7".
            result.SrExperiment = result.SrSampleID = Path.GetFileNameWithoutExtension(fileName);

            return result;
        }
        
        /// <summary>
        /// Returns false only when the viewer refuses the data with FailType.NExceeded. An empty
        /// name, a bad path, an unknown extension, a failed conversion and a corrupt file all
        /// return true.
        /// </summary>
        bool LoadFile(string fileName, SyvoVik.aData.Dialogs.IProgressCallback callback = null)
        {
          
            // Progress runs 0–100: a marquee during loading, then 50 after the loader, 80 after
            // adding to the viewer, and 100 at the end.
            if (callback != null) callback.Begin(0, 100);
            object result=null;
            // Checked after Begin, so a callback may already have been started when this returns
            // early.
            if (string.IsNullOrWhiteSpace(fileName))
                return true;

            string fileExtension;
            try
            {
                // GetExtension throws on illegal path characters; such a name is ignored and not
                // reported. Lower-casing makes ".IDFS" match ".idfs".
                fileExtension = Path.GetExtension(fileName).ToLower();
            }
            catch
            {
                return true;
            }

            switch (fileExtension)
            {
                // Only the archives (.idfs, the older name .idf2) are opened directly. The other
                // datasets are first converted into a temporary IDFS archive and then opened
                // through LoadIdfs; a CSV trace becomes a raw record.
                case ".idfs":
                case ".idf2":
                    if (callback != null) callback.SetTitle("Loading Dataset");
                    if (callback != null) callback.SetMarquee(true);
                    if (callback != null) callback.SetText("Opening archive " + Path.GetFileNameWithoutExtension(fileName));
                    result = LoadIdfs(fileName);
                    break;

                case ".idax":
                    if (callback != null) callback.SetTitle("format conversion");
                    if (callback != null) callback.SetMarquee(true);
                    if (callback != null) callback.SetText("Converting Dataset: " + Path.GetFileNameWithoutExtension(fileName));
                    result = LoadIdax(fileName);
                    break;

                case ".ibfx":
                    if (callback != null) callback.SetTitle("format conversion");
                    if (callback != null) callback.SetMarquee(true);
                    if (callback != null) callback.SetText("Converting Dataset: " + Path.GetFileNameWithoutExtension(fileName));
                    result = LoadIBFX(fileName);
                    break;

                case ".ibfx2":
                    if (callback != null) callback.SetTitle("format conversion");
                    if (callback != null) callback.SetMarquee(true);
                    if (callback != null) callback.SetText("Converting Dataset: " + Path.GetFileNameWithoutExtension(fileName));
                    result = LoadIBFX2(fileName);
                    break;

                case ".igfx":
                    if (callback != null) callback.SetTitle("format conversion");
                    if (callback != null) callback.SetMarquee(true);
                    if (callback != null) callback.SetText("Converting Dataset: " + Path.GetFileNameWithoutExtension(fileName));
                    result = LoadIGFX(fileName);
                    break;

                case ".igfx2":
                    if (callback != null) callback.SetTitle("format conversion");
                    if (callback != null) callback.SetMarquee(true);
                    if (callback != null) callback.SetText("Converting Dataset: " + Path.GetFileNameWithoutExtension(fileName));
                    result = LoadIGFX2(fileName);
                    break;

                case ".irbd":
                    if (callback != null) callback.SetTitle("format conversion");
                    if (callback != null) callback.SetMarquee(true);
                    if (callback != null) callback.SetText("Converting Dataset: " + Path.GetFileNameWithoutExtension(fileName));
                    result = LoadIrbd(fileName);
                    break;

                case ".csv":
                    result = LoadCSV(fileName);
                    break;
            }

            // Reached for every extension, including unknown ones that left result null, so the
            // marquee is always turned off.
            if (callback != null) callback.SetMarquee(false);
            if (callback != null) callback.StepTo(50);

            // A null result means the loader failed and has already shown its own message, or the
            // extension was not recognised.
            if (result == null) return true;

            try
            {
                // The viewer is created on first use. The null checks below still cover the case
                // where initialisation did not produce one.
                if (_blockadeViewer == null)
                    InitializeBlockadeViewer();

                // The default is a failure of type Error. That is the outcome when the viewer is
                // missing or the result is a raw SaveRecord, and LoadFile then returns true
                // because the type is not NExceeded.
                BlockadeViewer.OpenMessage msg = new BlockadeViewer.OpenMessage() { Success = false, Type = BlockadeViewer.OpenMessage.FailType.Error };
                // A single record is added with the extra true argument. A group is added as a
                // whole, and a raw CSV record goes through SafeAddRaw, whose return value is not
                // kept.
                if(result is BlockadeViewerRecord)
                {
                    if (_blockadeViewer != null)
                        msg = _blockadeViewer.SafeAdd((BlockadeViewerRecord)result, true);
                } 
                else if(result is AnalysisGroup)
                {
                    if (_blockadeViewer != null)
                        msg = _blockadeViewer.SafeAdd((AnalysisGroup)result);
                }
                else if (result is SaveRecord)
                    if (_blockadeViewer != null)
                        _blockadeViewer.SafeAddRaw((SaveRecord)result);

                if(callback != null) callback.StepTo(80);

                ResultsLoaded = true;

                if (callback != null) callback.StepTo(100);
                Thread.Sleep(1000);

                // Worked cases: Success true gives true; a failure of type Error gives true; only
                // a failure of type NExceeded gives false.
                return msg.Success || msg.Type != BlockadeViewer.OpenMessage.FailType.NExceeded;
                
            }
            catch
            {
                // Any exception while the viewer adds the data is shown as a corrupt file and
                // still returns true.
                MessageBox.Show("corrupt data file format");
                return true;
            }
           }

        /// <summary>
        /// Converts an .ibfx file to a temporary IDFS archive and opens that archive. A null or
        /// empty path from the converter means failure: an error box is shown and null is returned.
        /// </summary>
        private object LoadIBFX(string fileName)
        {
            string tempIDFS = IdfsFormatConverter.CreateIdfsFromIbfx(fileName);
            if(string.IsNullOrEmpty(tempIDFS))
            {
                MessageBox.Show(string.Format("Could not convert {0} to IDFS archive", fileName), "conversion error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }else
                return LoadIdfs(tempIDFS);
        }

        /// <summary>
        /// Reads one DetectedEventRecord from a SolFS stream and wraps it in a record whose archive
        /// paths point to the .idf2 name beside fileName. Any deserialization error shows a box and
        /// returns null.
        /// </summary>
        private BlockadeViewerRecord LoadIBFX(SolFS.SolFSStream stream, string fileName)
        {
            var result = new BlockadeViewerRecord();

            try
            {
                var readErDetectedEvent = ProtoBuf.Serializer.Deserialize<DetectedEventRecord>(stream);
                // Only the extension is replaced; the file is not created or checked. For example,
                // data\a.ibfx gives data\a.idf2.
                var idf2Archive = Path.ChangeExtension(fileName, ".idf2");
                result.ArchiveFile = result.OldArchiveFile = idf2Archive;
                result.EventRecord = readErDetectedEvent;
                return result;
            }
            catch (Exception)
            {
                MessageBox.Show("Corrupt File");
                return null;
            }
        }

        /// <summary>
        /// Same as the stream overload, but the entry is extracted from a zip and the archive paths
        /// use .idax instead of .idf2.
        /// </summary>
        private BlockadeViewerRecord LoadIBFX(ZipEntry entry, string fileName)
        {
            var result = new BlockadeViewerRecord();

            try
            {
                DetectedEventRecord readErDetectedEvent;
                using (var stream = new MemoryStream())
                {
                    // The entry is extracted into memory and rewound to the start, because
                    // protobuf reads from the current position and would otherwise find nothing.
                    entry.Extract(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                    readErDetectedEvent = ProtoBuf.Serializer.Deserialize<DetectedEventRecord>(stream);
                }
                var idf2Archive = Path.ChangeExtension(fileName, ".idax");
                result.ArchiveFile = result.OldArchiveFile = idf2Archive;
                result.EventRecord = readErDetectedEvent;
                return result;
            }
            catch (Exception)
            {
                MessageBox.Show("Corrupt File");
                return null;
            }
        }

        /// <summary>
        /// Converts an .ibfx2 file to a temporary IDFS archive and opens it. An empty converter
        /// result shows an error and returns null.
        /// </summary>
        private object LoadIBFX2(string fileName)
        {
            string tempIDFS = IdfsFormatConverter.CreateIdfsFromIbfx2(fileName);
            if (string.IsNullOrEmpty(tempIDFS))
            {
                MessageBox.Show(string.Format("Could not convert {0} to IDFS archive", fileName), "conversion error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            else
                return LoadIdfs(tempIDFS);
        }

        /// <summary>
        /// Deserializes a complete BlockadeViewerRecord and keeps any stored archive path. Only an
        /// empty path is replaced with the .ibfs name beside fileName, and then OldArchiveFile is
        /// set as well.
        /// </summary>
        private BlockadeViewerRecord LoadIBFX2(SolFS.SolFSStream stream, string fileName)
        {
            try
            {
                var result = ProtoBuf.Serializer.Deserialize<BlockadeViewerRecord>(stream);
                var archive = result.ArchiveFile;
                if (string.IsNullOrEmpty(archive))
                {
                    archive = Path.ChangeExtension(fileName, ".ibfs");
                    result.ArchiveFile = result.OldArchiveFile = archive;
                }
                return result;
            }
            catch (Exception)
            {
                MessageBox.Show("Corrupt File");
                return null;
            }
        }

        /// <summary>
        /// The zip counterpart: it extracts the entry into memory and rewinds it, and an empty
        /// archive path falls back to the .idax name.
        /// </summary>
        private BlockadeViewerRecord LoadIBFX2(ZipEntry entry, string fileName)
        {
            try
            {
                BlockadeViewerRecord result;
                using (var stream = new MemoryStream())
                {
                    entry.Extract(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                     result = ProtoBuf.Serializer.Deserialize<BlockadeViewerRecord>(stream);
                }
                var archive = result.ArchiveFile;
                if (string.IsNullOrEmpty(archive))
                {
                    archive = Path.ChangeExtension(fileName, ".idax");
                    result.ArchiveFile = result.OldArchiveFile = archive;
                }
                return result;
            }
            catch (Exception)
            {
                MessageBox.Show("Corrupt File");
                return null;
            }
        }

        /// <summary>
        /// Converts an .igfx file to a temporary IDFS archive and opens it. An empty converter
        /// result shows an error and returns null.
        /// </summary>
        private object LoadIGFX(string fileName)
        {
            string tempIDFS = IdfsFormatConverter.CreateIdfsFromIgfx(fileName);
            if (string.IsNullOrEmpty(tempIDFS))
            {
                MessageBox.Show(string.Format("Could not convert {0} to IDFS archive", fileName), "conversion error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            else
                return LoadIdfs(tempIDFS);
        }

        /// <summary>
        /// Rebuilds a group from the AnalysisGroup1_2 layout. Each event in Data is paired with the
        /// DataStyle at the same index, and every record gets the .idf2 name beside fileName.
        /// Nothing is caught here, so deserialization errors reach the caller.
        /// </summary>
        private AnalysisGroup LoadIGFX(SolFS.SolFSStream stream, string fileName)
        {
            var result = new AnalysisGroup
            {
                Data = new List<BlockadeViewerRecord>()
            };
            var readDetails = ProtoBuf.Serializer.Deserialize<AnalysisGroup1_2>(stream);
            var styleIndex = 0;
            var archive = Path.ChangeExtension(fileName, ".idf2");

            result.FileName = archive;
            result.OldGroup = archive;

            // styleIndex advances once per event as the lazy Select is enumerated, so DataStyle
            // must have at least as many entries as Data. For example, 3 events use styles 0, 1
            // and 2.
            foreach (var record in readDetails.Data.Select(detectedEventRecord => new BlockadeViewerRecord
            {
                EventRecord = detectedEventRecord,
                DataStyle = readDetails.DataStyle[styleIndex++],
                ArchiveFile = archive,
                OldArchiveFile = archive
            }))
            {
                result.Data.Add(record);
            }
            
            result.NodeExpanded = readDetails.NodeExpanded;
            result.Label = readDetails.Label;
            result.Name = readDetails.Name;
            result.SamplesExpanded = readDetails.SamplesExpanded;
            return result;
        }

        /// <summary>
        /// The zip counterpart of the group reader. It extracts into memory and uses the .idax
        /// name, and each record gets ArchiveFile only.
        /// </summary>
        private AnalysisGroup LoadIGFX(ZipEntry entry, string fileName)
        {
            var result = new AnalysisGroup
            {
                Data = new List<BlockadeViewerRecord>()
            };
            AnalysisGroup1_2 readDetails;
            using (var stream = new MemoryStream())
            {
                entry.Extract(stream);
                stream.Seek(0, SeekOrigin.Begin);
                readDetails = ProtoBuf.Serializer.Deserialize<AnalysisGroup1_2>(stream);
            }
            var styleIndex = 0;
            var archive = Path.ChangeExtension(fileName, ".idax");

            result.FileName = archive;
            result.OldGroup = archive;

            foreach (var record in readDetails.Data.Select(detectedEventRecord => new BlockadeViewerRecord
            {
                EventRecord = detectedEventRecord,
                DataStyle = readDetails.DataStyle[styleIndex++],
                ArchiveFile = archive
            }))
            {
                result.Data.Add(record);
            }

            result.NodeExpanded = readDetails.NodeExpanded;
            result.Label = readDetails.Label;
            result.Name = readDetails.Name;
            result.SamplesExpanded = readDetails.SamplesExpanded;
            return result;
        }
 
         /// <summary>
         /// Converts an .igfx2 file to a temporary IDFS archive and opens it. An empty converter
         /// result shows an error and returns null.
         /// </summary>
         private object LoadIGFX2(string fileName)
        {
            string tempIDFS = IdfsFormatConverter.CreateIdfsFromIgfx2(fileName);
            if(string.IsNullOrEmpty(tempIDFS))
            {
                MessageBox.Show(string.Format("Could not convert {0} to IDFS archive", fileName), "conversion error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            } else
                return LoadIdfs(tempIDFS);
        }

        /// <summary>
        /// Deserializes a complete AnalysisGroup. A missing FileName falls back to fileName itself,
        /// unchanged. Every record in Data is then pointed at the group's archive, so records
        /// always follow the group's path.
        /// </summary>
        private AnalysisGroup LoadIGFX2(SolFS.SolFSStream stream, string fileName)
        {
            try
            {
                var result = ProtoBuf.Serializer.Deserialize<AnalysisGroup>(stream);
                var archive = result.FileName;
                if(string.IsNullOrEmpty(archive))
                {
                    // The archive read from (.idfs, or the older name .idf2).
                    archive = fileName;
                    result.FileName = result.OldGroup = archive;
                }
                // Data can be null after deserialization, and in that case no records are updated.
                if (result != null && result.Data != null)
                {
                    foreach (BlockadeViewerRecord v2Record in result.Data)
                    {
                        v2Record.ArchiveFile = v2Record.OldArchiveFile = archive;
                    }
                }
                return result;
            } catch(Exception ex)
            {
                MessageBox.Show("Corrupt File: "+ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// The zip counterpart. An empty FileName falls back to the .idax name, and the loop runs
        /// over Data without a null check, so a null Data is reported through the catch.
        /// </summary>
        private AnalysisGroup LoadIGFX2(ZipEntry entry, string fileName)
        {
            try
            {
                AnalysisGroup result;
                using (var stream = new MemoryStream())
                {
                    entry.Extract(stream);
                    stream.Seek(0, SeekOrigin.Begin);
                    result = ProtoBuf.Serializer.Deserialize<AnalysisGroup>(stream);
                }
                var archive = result.FileName;
                if (string.IsNullOrEmpty(archive))
                {
                    archive = Path.ChangeExtension(fileName, ".idax");
                    result.FileName = result.OldGroup = archive;
                }
                foreach (BlockadeViewerRecord v2Record in result.Data)
                {
                    v2Record.ArchiveFile = v2Record.OldArchiveFile = archive;
                }
                return result;
            }
            catch (Exception ex)
            {
                MessageBox.Show("Corrupt File: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Converts an .idax file to a temporary IDFS archive and opens it. An empty converter
        /// result shows an error and returns null.
        /// </summary>
        private object LoadIdax(string fileName)
        {
            string tempIDFS = IdfsFormatConverter.CreateIdfsFromIdax(fileName);
            if (string.IsNullOrEmpty(tempIDFS))
            {
                MessageBox.Show(string.Format("Could not convert {0} to IDFS archive", fileName), "conversion error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return null;
            }
            else
                return LoadIdfs(tempIDFS);
        }

        /// <summary>
        /// Both paths are resolved to absolute form first, so relative and absolute spellings of
        /// the same folder compare equal.
        /// </summary>
        bool SameRoot(string one, string two)
        {
            var fullOne = Path.GetFullPath(one);
            var fullTwo = Path.GetFullPath(two);
            var bResult = false;

            // This is a case-sensitive substring test. For example, C:\data and C:\data\run1 give
            // true in either order, as does any pair where one full path appears anywhere inside
            // the other.
            if (fullOne == fullTwo || fullOne.Contains(fullTwo) || fullTwo.Contains(fullOne))
                bResult = true;

            return bResult;
        }
        #endregion

    }
}
