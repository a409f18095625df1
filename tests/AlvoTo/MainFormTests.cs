using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using AlvoTo;
using AlvoTo.Part11;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using ExoidLogger;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using SignalProcessor;
using SignalProcessor.IO;
using SignalProcessor.Settings;
using SolFS;
using SyvoVik;
using SyvoVik.aData.Dialogs;
using Tests.SignalProcessor;
using VCA;
using Xunit;
using static Tests.AlvoTo.FormControls;
using Timer = System.Windows.Forms.Timer;

namespace Tests.AlvoTo
{
    /// <summary>
    /// The main window's jobs, each from a start made as Program.Main makes it.
    /// </summary>
    [Collection("Windows")]
    public class MainFormTests : IDisposable
    {
        private static readonly int[] DipCentres = { 30000, 45000, 60000, 75000, 90000 };

        private readonly string _data = Path.Combine(Path.GetTempPath(), "alvoto-main-" + Guid.NewGuid().ToString("N"));
        private readonly object _dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory");
        private readonly FreshMachine _machine = new FreshMachine();
        private Splash _splash;

        public MainFormTests()
        {
            SetDataDirectory(_data);
        }

        public void Dispose()
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", _dataDirectory);
            Directory.Delete(_data, true);
            // The program's databases, where a start from Program.Main keeps them.
            foreach (var database in new[] { UserDatabase.FileName, AuditTrail.StoreName })
                File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, database));
            FreshMachine.Settings.Reload();
            _machine.Dispose();
        }

        /// <summary>The data directory as a person sets it, with the output settings.</summary>
        private static void SetDataDirectory(string directory)
        {
            using (var output = new DataOutputSettings(null))
            {
                output.Show();
                Type(output, "directoryTextBox", directory);
                Click(output, "okButton");
            }
        }

        [Fact]
        public void StartShowsTheSplashThenTheMainWindowWithItsRibbonAndAboutPage()
        {
            using (var form = Start())
            {
                Assert.True(_splash.IsDisposed);
                // The user menu is Part 11's alone.
                Assert.False(Field<ButtonItem>(form, "userStatusButton").Visible);
                var ribbon = Get<RibbonControl>(form, "ribbonControl1");
                Assert.Equal("Analyse", ribbon.SelectedRibbonTabItem.Text);
                Assert.StartsWith("Brirorex Data Suite Beta - " + Application.ProductVersion, form.Text);
                Assert.Contains("About Brirorex Data Suite", Field<string>(form, "_aboutSoftware"));
                // The viewer is the window's MDI child, shown empty.
                Assert.Same(Field<BlockadeViewer>(form, "_blockadeViewer"), form.MdiChildren.Single());
                Assert.True(form.MdiChildren.Single().Visible);
                // Without Part 11 the data directory check only makes sure it is there.
                Assert.True(Directory.Exists(_data));
            }
        }

        /// <summary>
        /// (The analysis settings are set from the ribbon in the raw data test, whose processing
        /// takes them.)
        /// </summary>
        [Fact]
        public void TheDataLocationIsSetFromTheRibbonAndFollowsTheOpenDialogsChange()
        {
            using (var form = Start())
            {
                var moved = Path.Combine(_data, "moved");
                Answer(() => ClickItem(form, "dataLocationButton"), dialog =>
                {
                    Type(dialog, "directoryTextBox", moved);
                    Click(dialog, "okButton");
                });
                Assert.Equal(moved, Field<DataOutputSettings>(form, "_dataSettings").DataDirectory);
                Assert.True(Directory.Exists(moved));

                // The open dialog's Change picks another folder (one the folder dialog reaches: in
                // the home folder): the location dialog shows it, and Cancel there keeps it.
                var changed = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "alvoto-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(changed);
                try
                {
                    Answer(() => ClickItem(form, "openDataFilesButton"), dialog => dialog.BeginInvoke((Action)(() =>
                    {
                        if (dialog is BelvoniaOpenDialog)
                        {
                            Click(dialog, "changeDirectoryButton");
                            dialog.Close();
                            return;
                        }
                        var home = All(dialog).OfType<TreeView>().Single().Nodes[0].Nodes.Cast<TreeNode>().Single(node => node.Text == "Personal");
                        home.Expand();
                        home.TreeView.SelectedNode = home.Nodes.Cast<TreeNode>().Single(node => node.Text == Path.GetFileName(changed));
                        All(dialog).OfType<Button>().Single(button => button.Text == "OK").PerformClick();
                    })));
                    string shown = null;
                    Answer(() => ClickItem(form, "dataLocationButton"), dialog =>
                    {
                        shown = Get<TextBox>(dialog, "directoryTextBox").Text;
                        Click(dialog, "cancelButton");
                    });
                    Assert.Equal((changed, changed), (shown, Field<DataOutputSettings>(form, "_dataSettings").DataDirectory));
                }
                finally
                {
                    Directory.Delete(changed);
                }
            }
        }

        [Fact]
        public void AStartWhoseDataDirectoryCannotBeMadeTellsTheUserAndEnds()
        {
            // A file stands where the data directory was.
            var file = Path.Combine(_data, "file");
            SetDataDirectory(file);
            Directory.Delete(file);
            File.WriteAllText(file, "");
            Assert.Equal(new[] { "Error", "Startup Error" }, RunProgram(CloseWindow));
        }

        [Fact]
        public void TheAboutPageNamesTheVersionAndTheStartOffersTheNewerOneTheUpdateNoticeNames()
        {
            // The update server's notice, served on this machine.
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            var address = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            using (var server = new HttpListener { Prefixes = { address } })
            {
                server.Start();
                server.BeginGetContext(result =>
                {
                    var response = server.EndGetContext(result).Response;
                    var notice = Encoding.ASCII.GetBytes("version=99.0\ninstaller=" + address + "setup.exe\n");
                    response.OutputStream.Write(notice, 0, notice.Length);
                    response.Close();
                }, null);
                FreshMachine.Settings["UpdateAddress"] = address + "updates.txt";
                using (var form = Start())
                {
                    Assert.Contains("V" + typeof(MainForm).Assembly.GetName().Version, Field<string>(form, "_aboutSoftware"));
                    // The user asks for the check at each start, on the back stage.
                    LaunchDialog(form, "ribbonBar3");
                    Get<CheckBoxX>(form, "checkBoxX2").Checked = true;
                }
                Assert.Equal(new[] { "Update" }, Answer(() => Start().Dispose(), CloseWindow));
            }
        }

        [Fact]
        public void TheSpikeSettingsAndTheBlockadeDurationOutputAreKeptForTheNextStart()
        {
            using (var form = Start())
            {
                LaunchDialog(form, "ribbonBar3");
                Get<DoubleInput>(form, "_spikeVoltageInput").Value = 0.5;
                // The count typed as one key over the 0 shown, taken as the box loses the focus.
                var count = Get<IntegerInput>(form, "_spikeCountInput");
                count.Focus();
                count.Select(0, count.Text.Length);
                TypeKeys(count.Controls.OfType<TextBox>().Single(), "3");
                Get<DoubleInput>(form, "_spikeDurationInput").Focus();
                Get<DoubleInput>(form, "_spikeDurationInput").Value = 0.25;
                // The live options of the analysis settings.
                Answer(() => LaunchDialog(form, "ribbonBar1"), settings =>
                {
                    Get<CheckBoxX>(settings, "durationDataCheckBox").Checked = true;
                    Click(settings, "okButton");
                });
                form.Close();
            }
            // As a new start reads them.
            FreshMachine.Settings.Reload();
            using (var form = Start())
            {
                Assert.Equal((0.5, 3, 0.25), (Get<DoubleInput>(form, "_spikeVoltageInput").Value, Get<IntegerInput>(form, "_spikeCountInput").Value, Get<DoubleInput>(form, "_spikeDurationInput").Value));
                Assert.True(Field<BlockadeViewer>(form, "_blockadeViewer").AnalysisSettingsForm.OutputBlockadeDurationData);
            }
        }

        [Fact]
        public void KeysTypedIntoTheMainWindowReachTheBoxWithNoMessage()
        {
            using (var form = Start())
            {
                LaunchDialog(form, "ribbonBar3");
                var count = Get<IntegerInput>(form, "_spikeCountInput");
                count.Select(0, count.Text.Length);
                Assert.Empty(Answer(() => TypeKeys(count.Controls.OfType<TextBox>().Single(), "7"), CloseWindow));
                Assert.Equal("7", count.Text);
            }
        }

        [Fact]
        public void AnArchiveOpenedShowsItsGroupInTheViewerWithASizeHistogram()
        {
            string archive = RecordArchive("run2");
            using (var form = Start())
            {
                var viewer = OpenArchive(form, "run2");
                // A group of one record joins the viewer's first group.
                var record = Field<List<AnalysisGroup>>(viewer, "_analysisGroups").SelectMany(g => g.Data).Single();
                Assert.Equal((archive, DipCentres.Length), (record.ArchiveFile, record.EventRecord.DeData.Count));
                Assert.True(Get<RibbonBar>(form, "ribbonBar7").Enabled);

                ClickItem(form, "sizeHistogramCheckbox");
                Assert.True(Field<DockContainerItem>(viewer, "_sizeHistogramDocument").Visible);
                var chart = Field<NChartControl>(viewer, "_sizeHistogram").Charts[0];
                // In percent of the five blockades: each bin holds a fifth or more.
                var percentages = chart.Series.Cast<NSeries>().SelectMany(series => series.Values).ToList();
                Assert.Contains(percentages, p => p > 0);
                Assert.All(percentages, p => Assert.Equal(0, p % 20, 6));
            }
        }

        [Fact]
        public void AFolderOfRawRecordingsIsProcessedIntoItsBlockadesWithTheAnalysisSettings()
        {
            Directory.CreateDirectory(Path.Combine(_data, "raw"));
            RecordIrbd(Path.Combine("raw", "run1"));
            using (var form = Start())
            {
                Answer(() => LaunchDialog(form, "ribbonBar11"), settings =>
                {
                    Get<ComboBoxEx>(settings, "modelComboBox").SelectedItem = Get<ComboBoxEx>(settings, "modelComboBox").Items.Cast<ComboItem>().Single(i => (ModelType)i.Tag == ModelType.EmaAuto);
                    Type(settings, "windowInput", "10");
                    Type(settings, "rmsInput", "8");
                    Get<CheckBoxX>(settings, "resistiveCheckBox").Checked = true;
                    Type(settings, "resistiveMinDurationInput", "0");
                    Type(settings, "resistiveMaxDurationInput", "50");
                    Type(settings, "resistiveMinMagnitudeInput", "0.005");
                    Type(settings, "resistiveMaxMagnitudeInput", "50");
                    Get<CheckBoxX>(settings, "conductiveCheckBox").Checked = false;
                    Get<CheckBoxX>(settings, "extractCheckBox").Checked = true;
                    Click(settings, "okButton");
                });

                // The folder's recordings wait in the viewer until processed.
                Assert.Equal(new[] { "Open" }, Answer(() => ClickItem(form, "openRawFilesButton"), dialog => Open(dialog, "raw")));
                var viewer = Field<BlockadeViewer>(form, "_blockadeViewer");
                Assert.Equal("run1", Field<List<SaveRecord>>(viewer, "_unprocessedFiles").Single().SrSampleID);

                Answer(() => ClickItem(viewer, "buttonItem95"), CloseWindow);
                var record = Field<List<AnalysisGroup>>(viewer, "_analysisGroups").SelectMany(g => g.Data).Single();
                Assert.Equal(("run1", DipCentres.Length), (record.EventRecord.DeSampleRecord.SrSampleID, record.EventRecord.DeData.Count));
            }
        }

        [Fact]
        public void EachChartShowsAndHidesFromTheRibbonWithTheChartSettingsAndTheFilter()
        {
            RecordArchive("run2");
            using (var form = Start())
            {
                var viewer = OpenArchive(form, "run2");
                foreach (var item in new[]
                {
                    "sizeHistogramCheckbox", "baselineHistogramCheckbox", "fwhmHistogramCheckbox", "chargeHistogramCheckBox",
                    "baselinevSizeCheckbox", "fwhmvSizeCheckbox", "fwhmvBaselineCheckbox", "chargevsSizeCheckBox",
                    "ratePlotCheckbox", "durationRatePlotCheckbox", "sizeRatePlotCheckbox", "cumulativeChargePlotCheckBox",
                    "fullTraceCheckBox", "zoomTraceCheckBox", "rmsTraceCheckBox"
                })
                {
                    Answer(() => ClickItem(form, item), CloseWindow);
                    Assert.True(Charts(viewer).Count == 1, item + " shows its chart");
                    Answer(() => ClickItem(form, item), CloseWindow);
                    Assert.True(Charts(viewer).Count == 0, item + " hides its chart");
                }
                // A group's button shows all its charts, and again hides them.
                ClickItem(form, "scatterChartButton");
                Assert.Equal(4, Charts(viewer).Count);
                ClickItem(form, "scatterChartButton");
                Assert.Empty(Charts(viewer));

                ClickItem(form, "sizeHistogramCheckbox");
                ClickItem(form, "graphSettingsButton");
                Assert.True(viewer.GraphSettingsVisible);
                ClickItem(form, "graphSettingsButton");
                Assert.False(viewer.GraphSettingsVisible);

                Assert.Equal(new[] { "Filter Settings" }, Answer(() => LaunchDialog(form, "ribbonBar6"), CloseWindow));
                ClickItem(form, "buttonItem25");
                Assert.True(Field<ButtonItem>(form, "buttonItem26").Enabled);

                // The blockade plot, once shown, stays: the viewer gives it no close.
                ClickItem(form, "blockadeTraceCheckBox");
                Assert.Contains("Blockade Plot", Charts(viewer));
            }
        }

        [Fact]
        public void EachReportOfTheRibbonShowsInThePreview()
        {
            RecordArchive("run2");
            using (var form = Start())
            {
                var viewer = OpenArchive(form, "run2");
                // The group report takes the records ticked for plotting.
                Field<List<AnalysisGroup>>(viewer, "_analysisGroups")[0].Data.Single().EventRecord.DePlot = true;
                // Basic, standard, size and concentration, extended, dynamics, charge, group.
                foreach (var item in new[] { "buttonItem30", "buttonItem17", "buttonItem6", "buttonItem19", "buttonItem20", "buttonItem14", "groupReportButton" })
                {
                    Assert.True(new[] { "Report Preview" }.SequenceEqual(Answer(() => ClickItem(form, item), CloseWindow)), item);
                }
            }
        }

        [Fact]
        public void BackStageExportsRawDataRepairsAnArchiveSendsTheReportAndExits()
        {
            string irbd = RecordIrbd("run1");
            string archive = RecordArchive("run2");
            using (var form = Start())
            {
                // The options bar's launcher opens the back stage.
                LaunchDialog(form, "ribbonBar3");
                Assert.True(Get<SuperTabControl>(form, "superTabControl1").Visible);

                var reports = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belvonia", "Logs");
                var before = Directory.Exists(reports) ? Directory.GetFiles(reports, "ErrorReport_*").Length : 0;
                Assert.Contains("System Report", Answer(() => Click(form, "buttonX6"), CloseWindow));
                Assert.Equal(before + 1, Directory.GetFiles(reports, "ErrorReport_*").Length);

                OpenTab(form, "superTabItem1");
                Answer(() => Click(form, "buttonX2"), dialog => PickFile(dialog, irbd));
                Click(form, "buttonX3");
                // The export thread numbers the file and closes it when done: a header and a row
                // per sample.
                var csv = Path.Combine(_data, "run11.CSV");
                PumpUntil(() => Closed(csv));
                Assert.Equal(1 + 100000, File.ReadLines(csv).Count());

                // Check and repair drops the archive's analysis, to be made again from its recording.
                Assert.Equal(new[] { "Check and Repair" }, Answer(() => ClickItem(form, "repairButton"), dialog => PickFile(dialog, archive)));
                Assert.False(ArchiveHoldsGroup(archive));

                // Help: the instructions bar shows the page of the current step, shipped beside the
                // program (Mono's browser shows no page, so the page named is read).
                var page = (string)typeof(MainForm).GetMethod("GetAnalyseDataInstructionsLocation", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { false });
                Assert.Contains("Open Data", File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "documentation", "SOM", Path.GetFileName(page))));

                ClickItem(form, "buttonItem18");
                Assert.True(form.IsDisposed);
            }
        }

        [Fact]
        public void Part11FirstUseSetsUpTheAdministratorWhoKeepsTheUsersAndReadsTheAuditTrail()
        {
            // The installer's mark of a first use.
            InstallerMark.Set();
            try
            {
                var secure = Path.Combine(_data, "secure");
                MainForm form = null;
                Answer(() => form = Start(true), setup => SetUp(setup, secure));
                using (form)
                {
                    Assert.Equal(("labadmin", Login.Roles.Administrator), (Field<Login>(form, "_login").UserID, Field<Login>(form, "_login").UserRole));
                    // The data directory is locked, with its marker, and the window checks it.
                    Assert.True(File.Exists(Path.Combine(secure + ".locked", "lock991506-22345", "ff99105")));
                    Assert.True(Field<SuperTabItem>(form, "usersTabITem").Visible);
                    Assert.True(Field<ButtonItem>(form, "userStatusButton").Visible);

                    // A user added on the users tab: the UserID in the new row of the grid, then name
                    // and role.
                    LaunchDialog(form, "ribbonBar3");
                    OpenTab(form, "usersTabITem");
                    var users = Field<BindingSource>(form, "usersBindingSource");
                    Click(form, "addUserButton");
                    ((DataRowView)users.Current)["UserID"] = "tech1";
                    Type(form, "userNameTextBox", "Tech One");
                    Get<ComboBoxEx>(form, "userRoleComboBox").SelectedIndex = 1;
                    Click(form, "updateUserButton");
                    users.Position = users.Find("UserID", "tech1");
                    Click(form, "editUserButton");
                    Type(form, "userNameTextBox", "Tech Two");
                    Click(form, "updateUserButton");
                    Assert.Equal("Tech Two", ((DataRowView)users[users.Find("UserID", "tech1")])["User Name"]);

                    // A second user under a UserID used already is refused, and taken off the grid.
                    Click(form, "addUserButton");
                    ((DataRowView)users.Current)["UserID"] = "tech1";
                    Type(form, "userNameTextBox", "Tech Three");
                    Assert.Equal(new[] { "Invalid user details" }, Answer(() => Click(form, "updateUserButton"), CloseWindow));
                    Assert.Single(users.Cast<DataRowView>(), row => (string)row["UserID"] == "tech1");

                    // The administrator resets the user's password, to be changed at the next login.
                    users.Position = users.Find("UserID", "tech1");
                    Click(form, "resetPasswordButton");
                    Type(form, "adminPasswordTextBox", "Secret-1");
                    Type(form, "newPasswordTextBox1", "Start-1");
                    Type(form, "newPasswordTextBox2", "Start-1");
                    Click(form, "buttonX9");
                    Click(form, "updatePasswordButton");
                    Assert.True((DateTime)((DataRowView)users[users.Find("UserID", "tech1")])["DateSet"] < DateTime.Now.AddYears(-9));

                    // Logging out and in again: the administrator's password, set at first use, has
                    // aged and is changed at once.
                    Answer(() => ClickItem(form, "logoutButton"), dialog =>
                    {
                        if (dialog is Login)
                        {
                            Type(dialog, "username", "labadmin");
                            Type(dialog, "password", "Secret-1");
                            Click(dialog, "buttonX2");
                        }
                        else if (dialog is ResetPasswordForm)
                        {
                            Type(dialog, "oldPasswordTextBox", "Secret-1");
                            Type(dialog, "newPasswordTextBox1", "Secret-2");
                            Type(dialog, "newPasswordTextBox2", "Secret-2");
                            Click(dialog, "okButton");
                        }
                        else
                        {
                            CloseWindow(dialog);
                        }
                    });
                    Assert.True((DateTime)((DataRowView)users[users.Find("UserID", "labadmin")])["DateSet"] > DateTime.Now.AddMinutes(-1));
                    // Change Password, with another user selected on the users tab, takes the
                    // changed password as the current one and changes the logged-in user's, twice.
                    users.Position = users.Find("UserID", "tech1");
                    foreach (var (current, changed) in new[] { ("Secret-2", "Secret-3"), ("Secret-3", "Secret-4") })
                        Assert.Equal(new[] { "Change Password" }, Answer(() => ClickItem(form, "userResetPasswordButton"), dialog => dialog.BeginInvoke((Action)(() =>
                        {
                            if (dialog is ResetPasswordForm)
                            {
                                Type(dialog, "oldPasswordTextBox", current);
                                Type(dialog, "newPasswordTextBox1", changed);
                                Type(dialog, "newPasswordTextBox2", changed);
                                Click(dialog, "okButton");
                            }
                            // A refusal, and the form it leaves open, are closed.
                            if (dialog.DialogResult == DialogResult.None)
                                dialog.Close();
                        }))));
                    Assert.True((DateTime)((DataRowView)users[users.Find("UserID", "tech1")])["DateSet"] < DateTime.Now.AddYears(-9));

                    users.Position = users.Find("UserID", "tech1");
                    Assert.Equal(new[] { "Delete User" }, Answer(() => Click(form, "deleteUserButton"), confirm => confirm.DialogResult = DialogResult.Yes));
                    Assert.Equal(-1, users.Find("UserID", "tech1"));

                    OpenTab(form, "auditTrailTabItem");
                    var events = ((DataTable)Get<DataGridViewX>(form, "auditTrailGrid").DataSource).Rows.Cast<DataRow>().Select(row => (string)row["Description"]).ToList();
                    Assert.Contains("System Admin completed initial setup", events);
                    Assert.Contains(events, e => e.Contains("deleted User tech1"));
                    Assert.Contains(events, e => e.Contains("changed their expired password"));
                    Assert.Contains(events, e => e.StartsWith("Attempt to add User [tech1,Tech Three,"));
                    Assert.Contains(events, e => e.EndsWith("Reset their password"));
                }
            }
            finally
            {
                InstallerMark.Remove();
            }
        }

        [Fact]
        public void Part11ProgramIdleForTheIdleTimeLocksUntilTheUserLogsBackIn()
        {
            InstallerMark.Set();
            try
            {
                var start = DateTime.Now;
                MainForm form = null;
                Answer(() => form = Start(true), setup => SetUp(setup, Path.Combine(_data, "secure")));
                using (form)
                {
                    // The security tab's idle time at its least, one minute; no input comes.
                    Field<Slider>(form, "timeoutSlider").Value = 1;
                    var audit = new AuditTrail();
                    bool Logged(string e) => audit.ReadEvents().Rows.Cast<DataRow>().Any(row => (string)row["Description"] == e);
                    Assert.True(Logged("Idle Time lockout value changed from10 mins to 1"));
                    Assert.Equal(new[] { "Belvonia Control Suite Login" }, Answer(() =>
                    {
                        for (var end = DateTime.Now.AddSeconds(100); !Logged("User Logged back in") && DateTime.Now < end; Thread.Sleep(20))
                            Application.DoEvents();
                    }, login =>
                    {
                        Type(login, "username", "labadmin");
                        Type(login, "password", "Secret-1");
                        Click(login, "buttonX2");
                    }));
                    var locked = audit.ReadEvents().Rows.Cast<DataRow>().Single(row => (string)row["Description"] == "System Locked due to inactivity time-out");
                    Assert.True((DateTime)locked["Time"] >= start.AddMinutes(1));
                    Assert.True(Logged("User Logged back in"));
                }
            }
            finally
            {
                InstallerMark.Remove();
            }
        }

        [Fact]
        public void Part11StartsAfterTheFirstUseFindTheUsersAndTheAuditTrailAndMissTheDataDirectoryIfGone()
        {
            InstallerMark.Set();
            FreshMachine.Settings["Part11Compliant"] = true;
            try
            {
                // The first use sets up the administrator and locks the data directory, and the
                // window goes on past its security check.
                Assert.Equal(new[] { "Part 11 Setup" }, RunProgram(setup => SetUp(setup, Path.Combine(_data, "secure")), form =>
                {
                    var end = DateTime.Now.AddSeconds(2);
                    PumpUntil(() => DateTime.Now > end || form.IsDisposed);
                    form.Close();
                }));

                // The next start finds the users, and writes to the same audit trail.
                List<string> users = null;
                Assert.Empty(RunProgram(CloseWindow, form =>
                {
                    users = Field<BindingSource>(form, "usersBindingSource").Cast<DataRowView>().Select(row => (string)row["UserID"]).ToList();
                    form.Close();
                }));
                Assert.Equal(new[] { "labadmin" }, users);
                var events = new AuditTrail().ReadEvents().Rows.Cast<DataRow>().Select(row => (string)row["Description"]).ToList();
                Assert.Contains("System Admin completed initial setup", events);
                Assert.Contains(events, e => e.EndsWith(" Started System"));

                // A start after the locked data directory has gone says so, once, and ends.
                var locked = Path.Combine(_data, "secure.locked");
                Directory.Delete(locked, true);
                Assert.Equal(new[] { "Startup Error" }, RunProgram(CloseWindow));
                Assert.Contains("Data Directory has been deleted or moved", new AuditTrail().ReadEvents().Rows.Cast<DataRow>().Select(row => (string)row["Description"]));
                Assert.False(Directory.Exists(locked));
            }
            finally
            {
                InstallerMark.Remove();
            }
        }

        /// <summary>Answers the first use's setup as the administrator labadmin; closes other windows.</summary>
        private static void SetUp(Form setup, string dataDirectory)
        {
            if (!(setup is AdminSetupForm))
            {
                CloseWindow(setup);
                return;
            }
            Type(setup, "userIdTextBox", "labadmin");
            Type(setup, "passwordTextBox1", "Secret-1");
            Type(setup, "passwordTextBox2", "Secret-1");
            Type(setup, "dataDirectoryTextBox", dataDirectory);
            Click(setup, "okButton");
        }

        /// <summary>
        /// The program run from its start (Program.Main) until it ends. Each window it opens is
        /// answered, and its title given back; once the main window has finished its start (the
        /// login exists) started has it, and closes it (by default at once).
        /// </summary>
        private static List<string> RunProgram(Action<Form> answer, Action<MainForm> started = null)
        {
            // A program that does not end would hold the test run: it ends the test host instead.
            using (new System.Threading.Timer(state => Environment.FailFast("The program did not end"), null, 120000, Timeout.Infinite))
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (sender, e) =>
                {
                    var form = Application.OpenForms.OfType<MainForm>().SingleOrDefault();
                    if (form == null || Field<Login>(form, "_login") == null)
                        return;
                    timer.Stop();
                    (started ?? (f => f.Close()))(form);
                };
                timer.Start();
                return Answer(() => typeof(MainForm).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] }), answer);
            }
        }

        /// <summary>
        /// The start made as Program.Main makes it; returns once the window's connect timer has
        /// finished the start (the login exists).
        /// </summary>
        private MainForm Start(bool part11 = false)
        {
            AppDomain.CurrentDomain.SetData("DataDirectory", _data);
            _splash = new Splash();
            _splash.Show();
            var form = new MainForm(_splash, new AuditTrail(), part11, new string[0], new Logger(LoggerAppEnum.AlvoTo, false));
            form.Shown += (sender, e) => _splash.Close();
            form.Show();
            PumpUntil(() => Field<Login>(form, "_login") != null);
            return form;
        }

        /// <summary>
        /// A raw recording of five dips (.irbd) in the data directory, as the older instruments
        /// wrote them.
        /// </summary>
        private string RecordIrbd(string name)
        {
            string irbd = Path.Combine(_data, name + ".irbd");
            var stream = new EnigmaDataStream();
            var engine = new EMAEngine(stream, null);
            var recorder = new EnigmaDataStreamRecorder(stream);
            recorder.Start(irbd);
            engine.Start();
            float[] trace = SyntheticTrace.WithDips(100000, 100, 2, 10, DipCentres);
            for (int i = 0; i < trace.Length; i++)
            {
                stream.Add(i == 0, 0.1, 45, i / 50000.0, trace[i], 0, 0, 0, (i + 1) % 1000 == 0 ? PacketState.End : PacketState.Middle);
            }
            recorder.Stop();
            return irbd;
        }

        /// <summary>
        /// An archive (.idfs) in the data directory recorded as the NPS unit records it, and
        /// processed into its group as the main window processes it.
        /// </summary>
        private string RecordArchive(string name)
        {
            string archive = Path.Combine(_data, name + ".idfs");
            var record = new SaveRecord
            {
                SrSampleID = name,
                SrExperiment = "Tests",
                SrGuid = Guid.NewGuid(),
                SrType = SaveRecordType.Sample,
                DeviceType = DeviceType.NPS,
                RawFile = Path.Combine(_data, name + ".vcax")
            };
            var writer = new DataWriter(archive, record, new ExoidSettings { VcaSettings = new VcaSettings(50, 100, 0, 0, 100) }, null);
            writer.Write(SyntheticTrace.WithDips(100000, 100, 2, 10, DipCentres));
            writer.Close(false);
            var model = new SettingsModel
            {
                ModelType = ModelType.EmaAuto,
                AnalysisWindowSize = 10,
                RmsThreshold = 8,
                ExtractBlockades = true,
                DetectResistiveBlockades = true,
                MaximumResistiveDuration = 0.05,
                MaximumResistiveMagnitude = 50,
                MinimumResistiveMagnitude = 0.005
            };
            new FileProcessor(false, true).ProcessDataFile(archive, null, model, false, false, true);
            return archive;
        }

        private static bool Closed(string file)
        {
            try
            {
                using (File.Open(file, FileMode.Open, FileAccess.Read, FileShare.None))
                {
                    return true;
                }
            }
            catch (IOException)
            {
                return false;
            }
        }

        private static bool ArchiveHoldsGroup(string archive)
        {
            using (var storage = new SolFSStorage { FileName = archive })
            {
                storage.Open(StorageOpenMode.omOpenExisting);
                return storage.FileExists(FileProcessor.GroupItem);
            }
        }

        /// <summary>Opens an archive of the data directory with the ribbon's Open Data.</summary>
        private static BlockadeViewer OpenArchive(Form form, string name)
        {
            Assert.Equal(new[] { "Open" }, Answer(() => ClickItem(form, "openDataFilesButton"), dialog => Open(dialog, name + ".idfs")));
            return Field<BlockadeViewer>(form, "_blockadeViewer");
        }

        /// <summary>The charts the viewer shows (its documents).</summary>
        private static List<string> Charts(BlockadeViewer viewer)
        {
            return Field<DotNetBarManager>(viewer, "dotNetBarManager1").Bars.Where(bar => bar.DockSide == eDockSide.Document)
                .SelectMany(bar => bar.Items.OfType<DockContainerItem>()).Select(document => document.Text).ToList();
        }

        /// <summary>Opens a file (or folder) of the data directory in the program's open dialog.</summary>
        private static void Open(Form dialog, string name)
        {
            var tree = Get<AdvTree>(dialog, "fileTree");
            tree.SelectedNode = tree.Nodes.Cast<Node>().Single(node => node.Text == name);
            Click(dialog, "openButton");
        }

        /// <summary>Types the path into a file dialog's name box and opens it.</summary>
        private static void PickFile(Form dialog, string path)
        {
            var controls = All(dialog).ToList();
            controls.OfType<ComboBox>().Single(box => box.GetType() == typeof(ComboBox) && box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            controls.OfType<Button>().Single(button => button.Text == "Open").PerformClick();
        }

        private static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(child => new[] { child }.Concat(All(child)));
        }

        /// <summary>Types the text into a box as the message loop hands each key's messages to it.</summary>
        private static void TypeKeys(Control box, string text)
        {
            const int keyDown = 0x100, keyUp = 0x101, character = 0x102;
            var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (var key in text)
                foreach (var (message, code) in new[] { (keyDown, char.ToUpper(key)), (character, key), (keyUp, char.ToUpper(key)) })
                    wndProc.Invoke(box, new object[] { Message.Create(box.Handle, message, (IntPtr)code, IntPtr.Zero) });
        }

        private static void PumpUntil(Func<bool> done)
        {
            var end = DateTime.Now.AddSeconds(30);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(owner);
        }

        /// <summary>Clicks a ribbon or back-stage item as its button does.</summary>
        private static void ClickItem(Form form, string name)
        {
            var item = (BaseItem)form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            typeof(BaseItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, new object[] { EventArgs.Empty });
        }

        /// <summary>Opens a back-stage page as a click on its tab does.</summary>
        private static void OpenTab(Form form, string tab)
        {
            Get<SuperTabControl>(form, "superTabControl1").SelectedTab = (SuperTabItem)form.GetType().GetField(tab, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            ClickItem(form, tab);
        }

        /// <summary>Clicks the dialog launcher at the foot of a ribbon bar.</summary>
        private static void LaunchDialog(Form form, string ribbonBar)
        {
            var launcher = Get<RibbonBar>(form, ribbonBar).Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).Single(c => c is Label && c.Dock == DockStyle.Right);
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(launcher, new object[] { EventArgs.Empty });
        }

        /// <summary>
        /// Runs the action and answers each dialog or message box it opens with answer, once (the
        /// splash, the main window, the viewer and the progress windows go their own way); gives
        /// the titles of the windows answered.
        /// </summary>
        /// <summary>Closes a message box, on the thread that shows it.</summary>
        private static void CloseWindow(Form window)
        {
            window.BeginInvoke((Action)window.Close);
        }

        private static List<string> Answer(Action action, Action<Form> answer)
        {
            var titles = new List<string>();
            var seen = new HashSet<Form>(Application.OpenForms.Cast<Form>());
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (var window in Application.OpenForms.Cast<Form>().Where(w => w.Visible && !(w is ProgressWindow || w is Splash || w.IsMdiContainer || w.IsMdiChild) && seen.Add(w)).ToList())
                    {
                        titles.Add(window.Text);
                        answer(window);
                    }
                };
                timer.Start();
                action();
            }
            return titles;
        }
    }
}
