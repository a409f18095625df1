using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using AlvoTo;
using AlvoTo.Part11;
using Archive;
using ExoidLogger;
using Microsoft.Win32;
using DevComponents.AdvTree;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using ProtoBuf;
using SignalProcessor;
using SignalProcessor.IO;
using SignalProcessor.Settings;
using SolFS;
using SyvoVik;
using VCA;
using Tests.SignalProcessor;

namespace Tests.AlvoTo
{
    /// <summary>
    /// The program's surroundings as on a machine where it never ran: its user settings at their
    /// defaults, and its report templates in Reports beside the program. Under the test host that
    /// is beside the host, so the built copy (in the tests' output) is put there for the helper's
    /// lifetime, and taken away again if it was not there before.
    /// </summary>
    internal sealed class FreshMachine : IDisposable
    {
        private static readonly string Reports = Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "Reports");
        private readonly bool _copied = !Directory.Exists(Reports);

        /// <summary>The program's settings (AlvoTo.Properties.Settings.Default).</summary>
        public static System.Configuration.ApplicationSettingsBase Settings =>
            (System.Configuration.ApplicationSettingsBase)typeof(MainForm).Assembly.GetType("AlvoTo.Properties.Settings").GetProperty("Default").GetValue(null);

        public FreshMachine()
        {
            // Mono resets only the values read already: they are read first.
            Settings.Reload();
            _ = Settings["DataDirectory"];
            Settings.Reset();
            Settings.Save();
            if (!_copied)
                return;
            Directory.CreateDirectory(Reports);
            foreach (var template in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Reports")))
                File.Copy(template, Path.Combine(Reports, Path.GetFileName(template)));
        }

        public void Dispose()
        {
            if (_copied)
                Directory.Delete(Reports, true);
        }
    }

    /// <summary>
    /// The installer's mark of a Part 11 first use: the value "Set" of its registry key, under the
    /// program's own spelling of the key. Mono keeps one cached handler a spelling, and a handler
    /// the program still holds can't write again once its key is deleted: so the mark is set and
    /// taken off as a value, and the (then empty) key stays.
    /// </summary>
    internal static class InstallerMark
    {
        private const string Key = @"Software\\Belvonia\\ICS";

        public static void Set()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Key))
                key.SetValue("Set", "11956");
        }

        public static void Remove()
        {
            using (var key = Registry.LocalMachine.CreateSubKey(Key))
                key.DeleteValue("Set", false);
        }
    }

    /// <summary>
    /// The viewer as the main window makes it: a main window started as Program.Main starts it,
    /// on a data directory set as a person sets it, and the viewer it made, shown. Modal windows
    /// the viewer opens are noted and answered: by Answer when it takes them, else closed.
    /// </summary>
    internal sealed class ViewerHost : IDisposable
    {
        private static readonly int[] DipCentres = { 20000, 35000, 50000, 65000, 80000 };

        private readonly object _dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory");
        private readonly Timer _timer = new Timer { Interval = 50 };
        private readonly HashSet<Form> _answered = new HashSet<Form>();

        public readonly string Folder = Path.Combine(Path.GetTempPath(), "bv-" + Guid.NewGuid().ToString("N"));
        public readonly MainForm Main;
        public readonly BlockadeViewer Viewer;
        public readonly AuditTrail Audit = new AuditTrail();

        /// <summary>The modal windows shown, as "type: caption".</summary>
        public readonly List<string> Shown = new List<string>();

        /// <summary>Takes a modal window the viewer opened; returns false to leave it to be closed.</summary>
        public Func<Form, bool> Answer = form => false;

        /// <summary>The files to give the next file dialogs, in turn.</summary>
        public readonly Queue<string> Files = new Queue<string>();

        /// <summary>The events the viewer raised, by name.</summary>
        public readonly List<string> Raised = new List<string>();

        private readonly FreshMachine _machine = new FreshMachine();

        /// <summary>In Part 11 mode when an administrator is named, who the first use sets up with the password.</summary>
        public ViewerHost(string administrator = null, string password = null)
        {
            bool part11 = administrator != null;
            // Mono's file dialogs open on the desktop and refuse a name typed while it is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory));
            using (var output = new DataOutputSettings(null))
            {
                output.Show();
                FormControls.Type(output, "directoryTextBox", Folder);
                FormControls.Click(output, "okButton");
            }
            AppDomain.CurrentDomain.SetData("DataDirectory", Folder);
            _timer.Tick += (sender, e) => AnswerModalWindows();
            _timer.Start();
            // Part 11's first use (the installer's mark set) is answered as the administrator
            // answers it: a user, a password and the data directory.
            Answer = form => form is AdminSetupForm && Setup(form, administrator, password);
            if (part11)
                InstallerMark.Set();
            var splash = new Splash();
            splash.Show();
            Main = new MainForm(splash, Audit, part11, new string[0], new Logger(LoggerAppEnum.AlvoTo, false));
            Main.Shown += (sender, e) => splash.Close();
            Main.Show();
            for (var end = DateTime.Now.AddSeconds(30); Main.GetType().GetField("_login", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Main) == null && DateTime.Now < end;)
                Application.DoEvents();
            InstallerMark.Remove();
            Answer = form => false;
            Viewer = (BlockadeViewer)Main.GetType().GetField("_blockadeViewer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Main);
            Viewer.OnFilterOn += on => Raised.Add("FilterOn " + on);
            Viewer.OnFilterInverted += on => Raised.Add("FilterInverted " + on);
            Viewer.OnResultsLoadedChange += loaded => Raised.Add("ResultsLoaded " + loaded);
            Viewer.OnSignChanged += signed => Raised.Add("Signed " + signed);
            // The detection settings the analysis settings dialog keeps (saved settings aside).
            Viewer.AnalysisSettingsForm.AnalysisModel = new SettingsModel
            {
                ModelType = ModelType.EmaAuto,
                AnalysisWindowSize = 10,
                RmsThreshold = 8,
                ExtractBlockades = true,
                DetectResistiveBlockades = true,
                MaximumResistiveDuration = 0.05,
                MaximumResistiveMagnitude = 50,
                MinimumResistiveMagnitude = 0.005,
                OutputVelocityData = true,
                IncludeTrace = true
            };
            // As the main window shows it when data is loaded.
            Viewer.Visible = true;
            Viewer.Displayed();
        }

        private bool Setup(Form form, string administrator, string password)
        {
            FormControls.Type(form, "userIdTextBox", administrator);
            FormControls.Type(form, "passwordTextBox1", password);
            FormControls.Type(form, "passwordTextBox2", password);
            FormControls.Type(form, "dataDirectoryTextBox", Folder);
            FormControls.Click(form, "okButton");
            return true;
        }

        public void Dispose()
        {
            _timer.Dispose();
            Viewer.LockedOut = true;
            Main.Dispose();
            AppDomain.CurrentDomain.SetData("DataDirectory", _dataDirectory);
            foreach (var folder in Directory.GetDirectories(Path.GetDirectoryName(Folder), Path.GetFileName(Folder) + "*"))
                Directory.Delete(folder, true);
            _machine.Dispose();
        }

        /// <summary>The handled errors (the error dialogs) shown while the test ran.</summary>
        public IEnumerable<string> Errors => Shown.Where(s => s.StartsWith(nameof(ErrorDialog)) || s.Contains(": Error"));

        private void AnswerModalWindows()
        {
            foreach (var form in Application.OpenForms.Cast<Form>().Except(_answered).ToList())
            {
                if (!form.Visible || !form.Modal || form is global::SyvoVik.aData.Dialogs.ProgressWindow)
                    continue;
                _answered.Add(form);
                // A window shown again (the viewer keeps some, file dialogs among them) is answered again.
                form.VisibleChanged += (sender, e) => _answered.Remove(form);
                Shown.Add(form.GetType().Name + ": " + form.Text + string.Concat(All(form).Where(c => c.Text.Contains("will go on")).Select(c => " - " + c.Text)));
                // Answered from the window's own message loop, so a window the answer opens is
                // answered in turn.
                form.BeginInvoke((Action)(() =>
                {
                    if (!(Files.Count > 0 && ChooseFile(form, Files.Peek()) && Files.Dequeue() != null) && !Answer(form))
                        form.Close();
                }));
            }
        }

        /// <summary>
        /// Prints a document's first page onto a letter-sized bitmap at 100 dots per inch, as a
        /// printer would get it.
        /// </summary>
        public static Bitmap PrintToBitmap(PrintDocument document)
        {
            var page = new Bitmap(850, 1100);
            using (var graphics = Graphics.FromImage(page))
            {
                graphics.Clear(Color.White);
                var args = new PrintPageEventArgs(graphics, new Rectangle(100, 100, 650, 900), new Rectangle(0, 0, 850, 1100), null);
                typeof(PrintDocument).GetMethod("OnPrintPage", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(document, new object[] { args });
            }
            return page;
        }

        /// <summary>Answers a message box with OK or Yes.</summary>
        public static bool Confirm(Form form) => Click(form, "OK") || Click(form, "Yes");

        /// <summary>Clicks the button of a message box (or any window) with the given text.</summary>
        public static bool Click(Form form, string text)
        {
            var button = All(form).OfType<Button>().FirstOrDefault(b => b.Text.Replace("&", "") == text);
            button?.PerformClick();
            return button != null;
        }

        /// <summary>Types the file name into a file dialog and presses its Save or Open button.</summary>
        private static bool ChooseFile(Form form, string path)
        {
            var name = All(form).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
            if (name == null)
                return false;
            name.Text = path;
            return Click(form, "Save") || Click(form, "Open");
        }

        public static IEnumerable<Control> All(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (var inner in All(child))
                    yield return inner;
            }
        }

        #region The viewer's members

        public T Get<T>(string name)
        {
            return (T)Field(name).GetValue(Viewer);
        }

        public void Set(string name, object value)
        {
            Field(name).SetValue(Viewer, value);
        }

        /// <summary>Calls a member of the viewer (a handler or a method the main window calls).</summary>
        public object Call(string name, params object[] args)
        {
            var method = typeof(BlockadeViewer).GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Single(m => m.Name == name && m.GetParameters().Length == args.Length
                             && m.GetParameters().Zip(args, (p, a) => a == null || p.ParameterType.IsInstanceOfType(a)).All(ok => ok));
            try
            {
                return method.Invoke(method.IsStatic ? null : Viewer, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>Calls a member of another window, as its control would.</summary>
        public static void CallOn(object target, string name, params object[] args)
        {
            target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(target, args);
        }

        /// <summary>Calls a control's event handler as the control raises it.</summary>
        public void Handle(string handler)
        {
            Call(handler, Viewer, EventArgs.Empty);
        }

        private static FieldInfo Field(string name)
        {
            return typeof(BlockadeViewer).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        public AnalysisGroup Group => Get<AnalysisGroup>("_targetAnalysisGroup");

        public List<AnalysisGroup> Groups => Get<List<AnalysisGroup>>("_analysisGroups");

        /// <summary>The data tree's nodes, depth first.</summary>
        public IEnumerable<Node> Nodes(NodeCollection nodes = null)
        {
            foreach (Node node in nodes ?? Get<AdvTree>("advTree1").Nodes)
            {
                yield return node;
                foreach (var child in Nodes(node.Nodes))
                    yield return child;
            }
        }

        /// <summary>Chooses the record in the data tree, as a click on it does.</summary>
        public void Select(BlockadeViewerRecord record)
        {
            Get<AdvTree>("advTree1").SelectedNode = Nodes().First(node => node.Tag == record);
            Application.DoEvents();
        }

        /// <summary>Clicks a cell of the data tree where it is shown, as the mouse does.</summary>
        public void ClickCell(Cell cell, MouseButtons button = MouseButtons.Left)
        {
            var tree = Get<AdvTree>("advTree1");
            // The branches above it are opened first, as the user opens them to reach it.
            for (var parent = Nodes().First(n => n.Cells.Contains(cell)).Parent; parent != null; parent = parent.Parent)
                parent.Expanded = true;
            var point = Enumerable.Range(0, tree.ClientSize.Height / 2).SelectMany(y => Enumerable.Range(0, tree.ClientSize.Width / 2).Select(x => new System.Drawing.Point(2 * x, 2 * y)))
                .First(p => tree.GetCellAt(p.X, p.Y) == cell);
            Call("DataTreeMouseClick", tree, new MouseEventArgs(button, 1, point.X, point.Y, 0));
        }

        /// <summary>The number of points of each series of the viewer's chart.</summary>
        public int[] Points(string chart)
        {
            return Get<NChartControl>(chart).Panels.OfType<NChart>().SelectMany(c => c.Series).Select(s => s.Values.Count).ToArray();
        }

        public BlockadeViewerRecord Record => Group.CurrentRecord;

        #endregion

        #region Prints

        /// <summary>
        /// Where the PDF printer (cups-pdf) puts this user's prints: its Out setting, where ${HOME}
        /// is the user's home in /etc/passwd (not this process's HOME).
        /// </summary>
        private static readonly string PrintFolder = (File.ReadLines("/etc/cups/cups-pdf.conf").Select(l => l.Trim()).LastOrDefault(l => l.StartsWith("Out "))?.Substring(4).Trim() ?? "${HOME}/PDF")
            .Replace("${HOME}", File.ReadLines("/etc/passwd").Select(l => l.Split(':')).First(f => f[0] == Environment.UserName)[5]);

        /// <summary>
        /// Runs the print and waits for the PDF printer's files of it: the new PDFs whose text holds
        /// the mark, as many as expected. Returns their text and removes them.
        /// </summary>
        public static List<string> Printed(string mark, int expected, Action print)
        {
            Directory.CreateDirectory(PrintFolder);
            var before = new HashSet<string>(Directory.GetFiles(PrintFolder, "*.pdf"));
            print();
            var texts = new Dictionary<string, string>();
            for (var waited = 0; texts.Count < expected && waited < 60000; waited += 250)
            {
                System.Threading.Thread.Sleep(250);
                foreach (var pdf in Directory.GetFiles(PrintFolder, "*.pdf").Where(f => !before.Contains(f) && !texts.ContainsKey(f)))
                {
                    string text = PdfText(pdf);
                    if (text != null && text.Contains(mark))
                        texts[pdf] = text;
                }
            }
            foreach (var pdf in texts.Keys)
                File.Delete(pdf);
            return texts.Values.ToList();
        }

        /// <summary>The text of a PDF (pdftotext), or null while it can't be read yet.</summary>
        private static string PdfText(string pdf)
        {
            var start = new System.Diagnostics.ProcessStartInfo("pdftotext", "\"" + pdf + "\" -") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var process = System.Diagnostics.Process.Start(start))
            {
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode == 0 ? text : null;
            }
        }

        #endregion

        #region Data made the way the program makes it

        /// <summary>
        /// An archive of the given recordings (two seconds at 50 kHz each, a 100 nA baseline with
        /// five 2 nA dips, as the instrument records), processed by the file processor into its group.
        /// </summary>
        public string ProcessedArchive(string name, params string[] samples)
        {
            string archive = Path.Combine(Folder, name + FileProcessor.ArchiveExtension);
            foreach (var sample in samples)
                Recording(archive, sample, SyntheticTrace.WithDips(100000, 100, sample.StartsWith("cal") ? 2 : 1.5, 10, DipCentres));
            return Process(archive);
        }

        /// <summary>Processes the archive's recordings with the viewer's analysis settings.</summary>
        public string Process(string archive)
        {
            var processor = new FileProcessor(false, false);
            string said = "";
            processor.OnProcessMessage += (progress, message) => said = message;
            processor.ProcessDataFile(archive, null, Viewer.AnalysisSettingsForm.AnalysisModel, false, false, true);
            if (!processor.LastRunSucessful)
                throw new InvalidOperationException("not processed: " + archive + " " + said);
            return archive;
        }

        /// <summary>
        /// Records a trace (at 50 kHz, 100 mV, at the pressure given) into the archive with its
        /// details, in PBS of -11 mV nanopore zeta; names starting with "cal" are calibration files
        /// of 200 nm particles of -25 mV.
        /// </summary>
        public SaveRecord Recording(string archive, string sample, float[] trace, int pressure = 0)
        {
            // Recordings are stored under their sample's GUID, as the main window names them.
            var guid = Guid.NewGuid();
            var record = new SaveRecord
            {
                SrSampleID = sample,
                SrGuid = guid,
                SrType = sample.StartsWith("cal") ? SaveRecordType.Calibration : SaveRecordType.Sample,
                SrSize = sample.StartsWith("cal") ? 200 : double.NaN,
                SrAperture = "NP200",
                SrElectrolyteID = "PBS",
                SrPressure = 0.5,
                SrDilution = 1,
                SrRawConcentration = 1e9,
                SrMembraneCharge = -11,
                SrParticleCharge = sample.StartsWith("cal") ? -25 : double.NaN,
                DeviceType = DeviceType.NPS,
                RawFile = Path.Combine(Folder, guid + ".vcax")
            };
            var settings = new ExoidSettings { VcaSettings = new VcaSettings(50, 100, 0, 0, 100), ApsSettings = new global::SolvaNex.APS.ApsSettings { AppliedPressure = pressure } };
            var writer = new DataWriter(archive, record, settings, null);
            writer.Write(trace);
            writer.Close(false);
            return record;
        }

        /// <summary>
        /// Opens an archive's group as the main window does (MainForm.LoadIdfs, LoadIGFX2) and
        /// hands it to the viewer.
        /// </summary>
        public BlockadeViewer.OpenMessage Open(string archive)
        {
            AnalysisGroup group = ReadGroup(archive);
            if (IDFS.GetGuid(archive).Equals(Guid.Empty))
                group.External = true;
            // The group's file name is not stored: the main window gives it the archive's name.
            group.FileName = group.OldGroup = archive;
            foreach (var record in group.Data)
                record.ArchiveFile = record.OldArchiveFile = group.FileName;
            return Viewer.SafeAdd(group);
        }

        /// <summary>The archive entry of a data set's recording, or of its details with ending "_details.xml".</summary>
        public static string RawEntry(BlockadeViewerRecord record, string ending = ".vcax")
        {
            return Path.Combine(IDFS.RawDataDirectory, record.EventRecord.DeID + ending);
        }

        /// <summary>The group stored in an archive.</summary>
        public static AnalysisGroup ReadGroup(string archive)
        {
            using (var storage = new SolFSStorage { FileName = archive, PageSize = 65536 })
            {
                storage.Open(StorageOpenMode.somOpenExisting);
                using (var stream = new SolFSStream(storage, FileProcessor.GroupItem, false, true))
                    return Serializer.Deserialize<AnalysisGroup>(stream);
            }
        }

        #endregion
    }
}
