/*
 * Connects the ribbon of the main window to the blockade viewer and runs the startup checks. Each
 * chart check box shows or closes one viewer chart; the group buttons set several boxes at once
 * and then call their handlers. The filter buttons pass their state to `_blockadeViewer`, and the
 * report buttons raise private report events. At startup, `MainForm_Load` starts `_connectTimer`.
 * Its tick waits for `_initialisationComplete`, then either exits with the failure recorded in
 * `_mssg` or creates the login. `CheckDataLock` and `CheckDataLockPart11` record their failures in
 * that same `Testmessage`. Usage is reported only when the `CollectImprovementData` setting is on.
 */
using System;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Management;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using System.Configuration;
using System.Drawing;
using System.Xml.Serialization;
using ExoidLogger;
using Ionic.Zip;
using System.IO.Ports;
using SignalProcessor;
using SyvoVik;
using SyvoVik.Part11;
using ProcessPrivileges;
using ProtoBuf;
using System.Security.Cryptography;
using Nevron.Chart.WinForm;
using Nevron.Chart;
using DevComponents.DotNetBar;
using DevComponents.AdvTree;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Cryptography.X509Certificates;
using System.Reflection.Emit;
using SmartAssembly.ReportUsage;
namespace AlvoTo
{
    public partial class MainForm : Office2007RibbonForm
    {
        #region Public Properties
        /// <summary>
        /// A sealed override that only forwards to the base form, so a subclass cannot change how
        /// the caption is read or written.
        /// </summary>
        public sealed override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }
        private bool DataLoaded { get; set; }
        private bool ResultsLoaded { get; set; }
        /// <summary>
        /// Cleared by `AnalyseTabClick` when the user moves to the Analyse tab.
        /// </summary>
        protected bool HomePaneAlive { get; set; }
        /// <summary>
        /// The ribbon buttons below raise `onShowChargeReport` and `onShowStandardReport`. Each
        /// raise is checked for null first, because an event with no handlers is null and invoking
        /// it would throw.
        /// </summary>
        private event ShowReport onShowDynamicsReport;
        private event ShowReport onShowExtendedReport;
        private event ShowReport onShowReport;
        private event ShowReport onShowSizeConcReport;
        private event ShowReport onShowChargeReport;
        private event ShowGroupReport onShowGroupReport;
        private event ShowReport onShowStandardReport;
       #endregion
        #region Form Events        
        /// <summary>
        /// Expands the ribbon and marks the home pane as no longer active. Any exception is passed
        /// to `HandleError`, as in the other ribbon handlers.
        /// </summary>
        private void AnalyseTabClick(object sender, EventArgs e)
        {
            try
            {
                ribbonControl1.Expanded = true;
                HomePaneAlive = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Removes itself from `Application.Idle` on its first call, so once attached it runs at
        /// most once. A failure to unsubscribe is ignored.
        /// </summary>
        private void ApplicationIdle(object sender, EventArgs e)
        {
            try
            {
                Application.Idle -= ApplicationIdle;
            }
            catch { }
        }
        /// <summary>
        /// `Checked` is read as the state to apply. Checked shows the duration histogram and makes
        /// it the viewer's current chart; unchecked closes it. The chart check-box handlers below
        /// all follow this pattern. If `_blockadeViewer` is null, the call throws and the exception
        /// goes to `HandleError`.
        /// </summary>
        private void baselineHistogramCheckbox_Click(object sender, EventArgs e)
        {
            try
            {
                if (baselineHistogramCheckbox.Checked)
                {
                    _blockadeViewer.ShowDurationHistogram();
                    _blockadeViewer.SetCurrentChartToDurationHistogram();
                    // Usage is counted under the shared `HistogramShown` feature, so it does not
                    // record which histogram was opened.
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.HistogramShown.ToString()); }
                }
                else
                {
                    _blockadeViewer.CloseDurationHistogram();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Same show-and-select or close pattern for the duration-versus-size plot. Its usage is
        /// counted as `ScatterPlotShown`.
        /// </summary>
        private void baselinevSizeCheckbox_Click(object sender, EventArgs e)
        {
            try
            {
                if (baselinevSizeCheckbox.Checked)
                {
                    _blockadeViewer.ShowDurationvsSizePlot();
                    _blockadeViewer.SetCurrentChartToDurationvSizePlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.ScatterPlotShown.ToString()); }
                }
                else
                {
                    _blockadeViewer.CloseDurationvsSizePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Shows or closes the blockade trace. Unlike the full and zoom traces, opening it reports
        /// no usage.
        /// </summary>
        private void blockadeTraceCheckBox_Click(object sender, EventArgs e)
        {
            try
            {
                if (blockadeTraceCheckBox.Checked)
                {
                    _blockadeViewer.ShowBlockadeTracePlot();
                    _blockadeViewer.SetCurrentChartToBlockadeTracePlot();
                }
                else
                {
                    _blockadeViewer.CloseBlockadeTracePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Unchecks both filter buttons when the viewer form closes, so they do not show a filter
        /// state for a viewer that is no longer open.
        /// </summary>
        void BlockadeViewerFormClosed(object sender, EventArgs e)
        {
            buttonItem25.Checked = false;
            buttonItem26.Checked = false;
        }
        /// <summary>
        /// Raises the charge report event when a handler is attached. Otherwise the click does
        /// nothing.
        /// </summary>
        private void buttonItem14_Click_1(object sender, EventArgs e)
        {
            try
            {
                if (onShowChargeReport != null)
                {
                    onShowChargeReport();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        private void ButtonItem24Click1(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// The invert button can be used only while the filter button is checked. It is unchecked
        /// on every change, so turning the filter on starts with inversion off, and turning it off
        /// disables and clears inversion.
        /// </summary>
        private void buttonItem25_CheckedChanged(object sender, EventArgs e)
        {
            buttonItem26.Enabled = buttonItem25.Checked;
            buttonItem26.Checked = false;
        }
        /// <summary>
        /// Passes the filter button's state to the viewer. The null check makes the click a no-op
        /// before any viewer exists.
        /// </summary>
        private void ButtonItem25Click(object sender, EventArgs e)
        {
            try
            {
                if (_blockadeViewer != null)
                {
                    _blockadeViewer.FilterApplied(buttonItem25.Checked);
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Passes the invert button's state to the viewer, with the same null guard as the filter
        /// button.
        /// </summary>
        private void ButtonItem26Click(object sender, EventArgs e)
        {
            try
            {
                if (_blockadeViewer != null)
                {
                    _blockadeViewer.FilterInverted(buttonItem26.Checked);
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Usage is reported even when no standard report handler is attached and nothing is shown.
        /// </summary>
        private void ButtonItem30Click(object sender, EventArgs e)
        {
            try
            {
                if (onShowStandardReport != null)
                {
                    onShowStandardReport();
                }
                if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                { UsageCounter.ReportUsage(Features.StandardReport.ToString()); }
                }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Opens the compiled help file. The status timer is turned off first. Exceptions here are
        /// caught and dropped rather than passed to `HandleError`.
        /// </summary>
        private void ButtonItem32Click(object sender, EventArgs e)
        {
          
               
                try
                {
                    statusTimer.Enabled = false;
                    // `TrimEnd` strips any run of trailing characters from this set, not a fixed
                    // suffix. For example, "c:\app\bin\debug" loses "debug" and keeps the
                    // backslash, giving "c:\app\bin\", to which the documentation path is
                    // appended.
                    char[] trimTrail = new char[] { 'r', 'l', 'a', 's', 'd', 'e', 'b', 'u', 'g', 'i', 'n' };
                    string helpFile = Path.GetDirectoryName(Application.ExecutablePath).ToLowerInvariant().TrimEnd(trimTrail) + @"documentation\Help_V3_1.chm";
                    Help.ShowHelp(this, helpFile);
                }
                catch (Exception)
                {
                } 
           

        }
        /// <summary>
        /// Toggles all histograms together. `dir` is true only when none of the duration, FWHM or
        /// size histograms is checked; the charge histogram is left out of that test. So if only
        /// the charge histogram is checked, all four are shown, and if any of the other three is
        /// checked, all four close. Each `Checked` assignment is followed by a direct call to the
        /// matching Click handler, which makes the viewer follow the box. Because every show also
        /// selects its chart, the charge histogram ends as the current chart when showing.
        /// </summary>
        private void buttonItem8_Click(object sender, EventArgs e)
        {
            var dir = !(sizeHistogramCheckbox.Checked || baselineHistogramCheckbox.Checked || fwhmHistogramCheckbox.Checked);
            baselineHistogramCheckbox.Checked = dir;
            baselineHistogramCheckbox_Click(sender, e);
            fwhmHistogramCheckbox.Checked = dir;
            fwhmHistogramCheckbox_Click(sender, e);
            sizeHistogramCheckbox.Checked = dir;
            sizeHistogramCheckbox_Click(sender, e);
            chargeHistogramCheckBox.Checked = dir;
            chargeHistogramCheckBox_Click(sender, e);
        }
        /// <summary>
        /// Toggles the three rate plots as a group. `dir` is true only when none of them is
        /// checked. The rate plot is shown last, and it is selected again explicitly when showing,
        /// so it ends as the current chart.
        /// </summary>
        private void buttonItem9_Click(object sender, EventArgs e)
        {
            var dir = !(ratePlotCheckbox.Checked || durationRatePlotCheckbox.Checked || sizeRatePlotCheckbox.Checked);
            durationRatePlotCheckbox.Checked = dir;
            durationRatePlotCheckbox_Click(sender, e);
            sizeRatePlotCheckbox.Checked = dir;
            sizeRatePlotCheckbox_Click(sender, e);
            ratePlotCheckbox.Checked = dir;
            ratePlotCheckbox_Click(sender, e);
            if (_blockadeViewer != null && dir)
                _blockadeViewer.SetCurrentChartToRatePlot();
        }
        /// <summary>
        /// Shows and selects, or closes, the charge histogram. Its usage is counted under
        /// `HistogramShown`, like the other histograms.
        /// </summary>
        private void chargeHistogramCheckBox_Click(object sender, EventArgs e)
        {
            try
            {
                if (chargeHistogramCheckBox.Checked)
                {
                    _blockadeViewer.ShowChargeHistogram();
                    _blockadeViewer.SetCurrentChartToChargeHistogram();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.HistogramShown.ToString()); }
                    }
                else
                {
                    _blockadeViewer.CloseChargeHistogram();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Shows and selects, or closes, the charge-versus-size scatter plot. Usage is counted as
        /// `ScatterPlotShown`.
        /// </summary>
        private void chargevsSizeCheckBox_Click(object sender, EventArgs e)
        {
            try
            {
                if (chargevsSizeCheckBox.Checked)
                {
                    _blockadeViewer.ShowChargevSizePlot();
                    _blockadeViewer.SetCurrentChartToChargevSizePlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.ScatterPlotShown.ToString()); }

                    }
                else
                {
                    _blockadeViewer.CloseChargevSizePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Makes sure a data directory exists and records any failure in `mssg`. On first use or
        /// upgrade, a non-compliant system still continues to the directory steps. A
        /// `_part11Compliant` system that is not in first use or upgrade hands over to
        /// `CheckDataLockPart11` instead.
        /// </summary>
        private void CheckDataLock(Testmessage mssg)
        {
            // if first use or upgrade on a compliant system, then return immediately
            if (Properties.Settings.Default.FirstUse || Properties.Settings.Default.Upgrade)
            {
                if (!_part11Compliant)
                {
                    // do nothing - the upgrade code will handle
                }
                else
                {
                    return;
                }
            }

            // From here on, compliant systems go only through the locked-directory check. The
            // plain directory creation below is for non-compliant systems.
            if (_part11Compliant)
            {
                CheckDataLockPart11(mssg);
                return;
            }

            // An empty setting is replaced by a "SyvoVik" folder at the root of the system
            // drive, for example "C:\SyvoVik". It is saved so later starts use it.
            if (string.IsNullOrEmpty(_dataSettings.DataDirectory))
            {
                // must be an upgrade
                string datapath = Path.Combine(Path.GetPathRoot(Environment.SystemDirectory), "SyvoVik");
                Properties.Settings.Default.DataDirectory = datapath;
                Properties.Settings.Default.Save();
                if (_dataSettings != null)
                    _dataSettings.DataDirectory = datapath;
            }

            // An existing directory is accepted as it is, with no permission change.
            if (Directory.Exists(_dataSettings.DataDirectory))
                return;

            try
            {
                // The new directory is passed to `Passwords.AllowAccessToEveryone` right after
                // creation.
                Directory.CreateDirectory(_dataSettings.DataDirectory);
                SyvoVik.aData.Passwords.Passwords.AllowAccessToEveryone(_dataSettings.DataDirectory);
            }
            catch (Exception ex)
            {
                MessageBoxEx.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                HandleError("", ex, false, false);
                mssg.Failed = true;
                // The message is appended rather than assigned, so a failure text recorded earlier
                // is kept in front of this one, separated by "; ".
                mssg.FailMessage += @"; Could not create data directory";
            }
        }
        /// <summary>
        /// Checks or builds the locked data directory for compliant systems. Each failure sets
        /// `mssg.Failed`, replaces `FailMessage` and writes an audit event with "N/A" and
        /// `Guid.Empty`. The early returns skip `SetSecurityTimer`. The normal end and the outer
        /// catch both reach it, so the security timer also starts after an unexpected exception.
        /// </summary>
        private void CheckDataLockPart11(Testmessage mssg)
        {
            // A failure already recorded by an earlier check ends this method at once, before any
            // directory is touched.
            if (mssg.Failed)
                return;
            try
            {
                var path = _dataSettings.DataDirectory;
                // Normalise to a trailing separator and save it, so Path.Combine and the
                // comparison further down see the same form. For example, "C:\SyvoVik"
                // becomes "C:\SyvoVik\".
                if (!path.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    path = path + Path.DirectorySeparatorChar;
                    _dataSettings.DataDirectory = Properties.Settings.Default.DataDirectory = path;
                    Properties.Settings.Default.Save();
                }
                // When `FolderLocked` reports the folder as not locked, the path switches to the
                // name returned by `LockedFilename` and the directory-change handler is told about
                // it.
                if (!SyvoVik.aData.Passwords.Passwords.FolderLocked(path))
                {
                    path = SyvoVik.aData.Passwords.Passwords.LockedFilename(path) + Path.DirectorySeparatorChar;
                    _openDialog_OnSyvoVikChange(SyvoVik.aData.Passwords.Passwords.LockedFilename(path));// locking changes the data directory
                }
                // first level is the belvonia directory - always with a trailing \

                // Now move down the tree
                var lockDirectory = Path.Combine(path, "lock991506-22345");

                var spyFile = Path.Combine(lockDirectory, "ff99105");

                // During setup, the whole structure is created from nothing. A lock folder holds a
                // marker file containing a new GUID. Everyone is denied full control on the lock
                // folder and allowed it on the marker file.
                if (_setupPhase)
                {
                    // must be running the setup and config tool
                    if (Directory.Exists(path)) // data directory cannot already exist during setup
                    {
                        _auditTrail.WriteEvent("N/A", DateTime.Now, "Attempt to install over the top of existing secure data", "data", Guid.Empty);
                        mssg.Failed = true;
                        mssg.FailMessage = "A secure Belvonia data record already exists.  You cannot install over top of this. The application will now exit";
                        return;
                    }

                    _auditTrail.WriteEvent("N/A", DateTime.Now, "Belvonia data directory and contents do not exist - creating new diretcory structure during application setup. Detected at startup", "data", Guid.Empty);

                    Directory.CreateDirectory(path);
                    Directory.CreateDirectory(lockDirectory);
                    using (TextWriter tw = new StreamWriter(spyFile))
                    {
                        tw.WriteLine(Guid.NewGuid().ToString());
                    }
                    SyvoVik.aData.Passwords.Passwords.AddImplicitDirectorySecurity(lockDirectory);
                    SyvoVik.aData.Passwords.Passwords.LockDirectoryDelete(lockDirectory);

                    SyvoVik.aData.Passwords.Passwords.AddDirectorySecurity(lockDirectory, "Everyone", FileSystemRights.FullControl, AccessControlType.Deny);
                    SyvoVik.aData.Passwords.Passwords.AddDirectorySecurity(spyFile, "Everyone", FileSystemRights.FullControl, AccessControlType.Allow);
                }
                else
                {
                    // standard startup check
                    if (!Directory.Exists(path)) // data directory should already exist
                    {
                        _auditTrail.WriteEvent("N/A", DateTime.Now, "Data Directory has been deleted or moved", "data", Guid.Empty);
                        mssg.Failed = true;
                        mssg.FailMessage = "The Belvonia Data Directory has either been moved or deleted. The application will now exit";
                        return;
                    }
                    try
                    {
                        // Only whether the read succeeds decides this check. A missing or
                        // unreadable marker is treated as tampering, and the line read into
                        // `content` is not compared with anything.
                        using (TextReader tr = new StreamReader(spyFile))
                        {
                            var content = tr.ReadLine();
                        }
                    }
                    catch (Exception)
                    {
                        _auditTrail.WriteEvent("N/A", DateTime.Now, "Belvonia data directory and contents have been altered. Detected at startup, application will automatically shutdown", "data", Guid.Empty);
                        mssg.Failed = true;
                        mssg.FailMessage = "The Belvonia Data directory has been tampered with the application will now exit";
                        return;
                    }
                }

                // reset the default directory
                if (_dataSettings.DataDirectory != path)
                {
                    _openDialog_OnSyvoVikChange(path);
                }
            }
            catch
            {
                mssg.Failed = true;
                mssg.FailMessage = "Data intregrity check failed. The application will now exit";
                _auditTrail.WriteEvent("N/A", DateTime.Now, "Data integrity check failed. Detected at startup, application will automatically shutdown", "data", Guid.Empty);
            }
            SetSecurityTimer();
        }
        private void CheckForLocks(Testmessage mmsg)
        {
        }
        /// <summary>
        /// returns true if any network interface has an empty id
        /// </summary>
        private bool CheckMacAddress()
        {
            bool networkLost = false;
            NetworkInterface[] interfaces = System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces();
#pragma warning disable IDE0059 // Unnecessary assignment of a value
            foreach (var item in interfaces)
            {
                // Stops at the first interface whose Id is the empty string. With no interfaces at
                // all, it returns false.
                if (item.Id == "")
                {
                    networkLost = true;
                    break;
                }
            }
#pragma warning restore IDE0059
            return networkLost;
        }
        /// <summary>
        /// Forces the user settings to load and then copies the settings file to a ".bak" next to
        /// it, so each successful start refreshes the backup. A corrupt file throws
        /// `ConfigurationErrorsException`. The user is then offered a reset to the last backup, and
        /// the process is killed whichever answer is given.
        /// </summary>
        private void CheckUserSettings()
        {
            string backupName;
            try
            {
                // Mono keeps the settings in another file than the one opened below: reading them
                // throws for a corrupt one too.
                _ = Properties.Settings.Default.FirstUse;
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
                backupName = config.FilePath + ".bak";
                // The `true` argument overwrites the previous backup, so only the latest readable
                // copy is kept.
                File.Copy(config.FilePath, backupName, true);
            }
            catch (ConfigurationErrorsException ex)
            {
                if (MessageBox.Show("Your user settings file has become corrupted. This may be due to a crash or improper exiting of the program. Your user settings need to be reset in order to continue.\n\nClick Yes to reset your user settings and continue - this process will restore the most recent backup. The application will then need to be re-started\n\nClick No if you wish to attempt manual repair or to rescue information before proceeding.", "Corrupt user settings", MessageBoxButtons.YesNo, MessageBoxIcon.Error) == DialogResult.Yes)
                {
                    string filename = (ex.Filename);
                    backupName = filename + ".bak";
                    // On Yes, the corrupt file named in the exception is deleted. The ".bak" is
                    // copied back and then removed, only if it exists; otherwise the settings
                    // restart empty. On No, the files are left as they are for manual repair.
                    if (File.Exists(filename))
                    {
                        File.Delete(filename);
                        if (!string.IsNullOrEmpty(backupName) && File.Exists(backupName))
                        {
                            File.Copy(backupName, filename, true);
                            File.Delete(backupName);
                        }
                    }
                }
                // The process is killed instead of closed, so nothing later in this run can read
                // or save the broken settings. The user restarts the application.
                Process currentProcess = Process.GetCurrentProcess();
                currentProcess.Kill();
            }
            catch (IOException exception)
            {
                // An I/O failure while making the backup only goes to the console, and startup
                // continues.
                Console.WriteLine(exception.Message);
            }
        }
        /// <summary>
        /// Runs every 500 ms from `MainForm_Load` and returns until `_initialisationComplete` is
        /// set. After that, the timer is stopped and disposed, so the rest runs once.
        /// </summary>
        private void connectTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!_initialisationComplete)
                {
                    return;
                }

                _connectTimer.Enabled = false;
                _connectTimer.Dispose();

                // A failure with the message "updated" exits without a dialog. Any other failure
                // is shown first. If `Application.Exit` throws, `Environment.Exit(-1)` ends the
                // process.
                if (_mssg.Failed)
                {
                    if (!_mssg.FailMessage.Equals("updated"))
                    {
                        MessageBoxEx.Show(_mssg.FailMessage, "Startup Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    try
                    {
                        Application.Exit();
                    }
                    catch
                    {
                        Environment.Exit(-1);
                    }
                    return;
                }
                // The users tab, the first-use setup and the logins read the users from here on.
                if (_part11Compliant)
                    SetUsersData();
                // A compliant system on first use runs the first-time setup instead of the update
                // check and login below.
                if (AlvoTo.Properties.Settings.Default.FirstUse && _part11Compliant)
                {
                    FirstTimePart11Setup();
                }
                else
                {
                    CheckForUpdates(true);
                    _login = new AlvoTo.Part11.Login(_auditTrail, _part11Compliant);
                    if (_blockadeViewer != null)
                    {
                        _blockadeViewer.Login = _login;
                    }
                    if (_part11Compliant)
                    {
                        // log that we've successfully started up
                        _logger.Log(String.Format("Startup by: User=>{0} Role=>{1}", _login.UserName, _login.UserRole));

                        // In compliant mode the start button is enabled only for the Manager and
                        // Administrator roles. It is always disabled in non-compliant mode.
                        if ((_login.UserRole == AlvoTo.Part11.Login.Roles.Manager) || (_login.UserRole == AlvoTo.Part11.Login.Roles.Administrator))
                            office2007StartButton1.Enabled = true;
                        else
                            office2007StartButton1.Enabled = false;
                    }
                    else
                        office2007StartButton1.Enabled = false;
                }
                // `_mssg` is checked again after the login steps, with the same handling, so any
                // failure recorded by then also ends the application.
                if (_mssg.Failed)
                {
                    if (!_mssg.FailMessage.Equals("updated"))
                    {
                        MessageBoxEx.Show(_mssg.FailMessage, "Startup Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    try
                    {
                        Application.Exit();
                    }
                    catch
                    {
                        Environment.Exit(-1);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
                // A compliant system exits after any unexpected error here. A non-compliant one
                // only reports it and keeps running.
                if (_part11Compliant)
                {
                    // cannot continue - the data integrity cannot be assured
                    try
                    {
                        Application.Exit();
                    }
                    catch
                    {
                        Environment.Exit(-1);
                    }
                }
            }
        }
        /// <summary>
        /// Shows or closes the cumulative charge plot. Its usage is counted under `HistogramShown`,
        /// not as a separate feature.
        /// </summary>
        private void cumulativeChargePlotCheckBox_Click(object sender, EventArgs e)
        {
            try
            {
                if (cumulativeChargePlotCheckBox.Checked)
                {
                    _blockadeViewer.ShowCumulativeChargePlot();
                    _blockadeViewer.SetCurrentChartToCumulativeChargePlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.HistogramShown.ToString()); }
                }
                else
                {
                    _blockadeViewer.CloseCumulativeChargePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Shows and selects, or closes, the mean-duration rate plot. Usage is counted as
        /// `TimeSeriesShown`.
        /// </summary>
        private void durationRatePlotCheckbox_Click(object sender, EventArgs e)
        {
            try
            {
                if (durationRatePlotCheckbox.Checked)
                {
                    _blockadeViewer.ShowMeanDurationRatePlot();
                    _blockadeViewer.SetCurrentChartToMeanDurationRatePlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.TimeSeriesShown.ToString()); }
                }
                else
                {
                    _blockadeViewer.CloseMeanDurationRatePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Shows and selects, or closes, the full trace. Usage is counted as `TraceShown`.
        /// </summary>
        private void fullTraceCheckBox_Click(object sender, EventArgs e)
        {
            try
            {
                if (fullTraceCheckBox.Checked)
                {
                    _blockadeViewer.ShowFullTracePlot();
                    _blockadeViewer.SetCurrentChartToFullTracePlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.TraceShown.ToString()); }
                }
                else
                {
                    _blockadeViewer.CloseFullTracePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Shows and selects, or closes, the FWHM histogram, using the shared histogram usage
        /// feature.
        /// </summary>
        private void fwhmHistogramCheckbox_Click(object sender, EventArgs e)
        {
            try
            {
                if (fwhmHistogramCheckbox.Checked)
                {
                    _blockadeViewer.ShowFwhmHistogram();
                    _blockadeViewer.SetCurrentChartToFwhmHistogram();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.HistogramShown.ToString()); }
                }
                else
                {
                    _blockadeViewer.CloseFwhmHistogram();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// The check box is named for baseline, but the viewer calls it uses the
        /// duration-versus-FWHM plot.
        /// </summary>
        private void fwhmvBaselineCheckbox_Click(object sender, EventArgs e)
        {
            try
            {
                if (fwhmvBaselineCheckbox.Checked)
                {
                    _blockadeViewer.ShowDurationVFwhmPlot();
                    _blockadeViewer.SetCurrentChartToFwhmvDurationPlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.ScatterPlotShown.ToString()); }
                }
                else
                {
                    _blockadeViewer.CloseDurationVFwhmPlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Shows and selects, or closes, the FWHM-versus-size scatter plot.
        /// </summary>
        private void fwhmvSizeCheckbox_Click(object sender, EventArgs e)
        {
            try
            {
                if (fwhmvSizeCheckbox.Checked)
                {
                    _blockadeViewer.ShowFWHMvsSizePlot();
                    _blockadeViewer.SetCurrentChartToFwhmvSizePlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.ScatterPlotShown.ToString()); }
                }
                else
                {
                    _blockadeViewer.CloseFWHMvsSizePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Turns the graph options on only when a viewer exists and the button is not already
        /// checked. Otherwise it turns them off. With a null viewer, `ShowGraphOptions` also
        /// disables the button.
        /// </summary>
        private void graphSettingsButton_Click(object sender, EventArgs e)
        {
            var dir = (_blockadeViewer != null && !graphSettingsButton.Checked);
           
            if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
            { UsageCounter.ReportUsage(dir ? Features.ToggleGraphsOn.ToString():Features.ToggleGraphsOff.ToString()); }
             
            ShowGraphOptions(dir);
        }
        /// <summary>
        /// Prepares the window and starts `_connectTimer`, which finishes startup once
        /// initialisation completes.
        /// </summary>
        private void MainForm_Load(object sender, EventArgs e)
        {
            try
            {
                Log("Mainform Loaded");
                
                // A failure with the message "updated" hides and minimises the window. It returns
                // before the connect timer is created, so `connectTimer_Tick` never runs.
                if (_mssg.Failed && _mssg.FailMessage.Equals("updated"))
                {
                    Visible = false;
                    WindowState = FormWindowState.Minimized;
                    return;
                }
                // none of the above failed so can proceed with the loading

                string[] args = Environment.GetCommandLineArgs();
                // Index 0 of the command-line arguments is the program itself. A count above 1
                // means at least one file was passed, and `Skip(1)` hands only those files to
                // `LoadExternalFile`.
                if (!(_mssg.Failed) && args != null && args.Count() > 1)
                {
                    // Once the viewer has loaded too (its Load empties the views, and under Mono
                    // it loads after this window), as a file opened later.
                    BeginInvoke((Action)(() => { LoadExternalFile(args.Skip(1).ToArray()); GoToAnalysisTab(); }));
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.FileLoad.ToString()); }
                    }
                CreateGraphics();
                
                // set particle analysis properties
                buttonItem32.Visible = false;
                MinimumSize = new Size(600, 400);
                securityTabItem.Visible = usersTabITem.Visible = false;
                // The user menu ShowAnalyzeTab showed (from the constructor) in Part 11 mode.
                userStatusButton.Visible = _part11Compliant;
                auditTrailTabItem.Visible = true;
                // Polls every 500 ms. Each tick returns until initialisation is complete, so the
                // first tick after completion does the work.
                _connectTimer = new Timer { Interval = 500 };
                _connectTimer.Tick += new EventHandler(connectTimer_Tick);
                _connectTimer.Enabled = true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Shows and selects, or closes, the particle rate plot. This is the plot the rate group
        /// button leaves current.
        /// </summary>
        private void ratePlotCheckbox_Click(object sender, EventArgs e)
        {
            try
            {
                if (ratePlotCheckbox.Checked)
                {
                    _blockadeViewer.ShowParticleRatePlot();
                    _blockadeViewer.SetCurrentChartToRatePlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.TimeSeriesShown.ToString()); }
                }
                else
                {
                    _blockadeViewer.CloseParticleRatePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        private void ribbonControl1_BeforeQatCustomizeDialog(object sender, QatCustomizeDialogEventArgs e)
        {
        }
        /// <summary>
        /// Shows or closes the RMS trace. Like the blockade trace, opening it reports no usage.
        /// </summary>
        private void rmsTraceCheckBox_Click(object sender, EventArgs e)
        {
            try
            {
                if (rmsTraceCheckBox.Checked)
                {
                    _blockadeViewer.ShowRMSTracePlot();
                    _blockadeViewer.SetCurrentChartToRMSTracePlot();
                }
                else
                {
                    _blockadeViewer.CloseRMSTracePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Saves a store with protobuf-net under the common application data folder, for example
        /// "C:\ProgramData\Belvonia Science\Electrolytes".
        /// </summary>
        private void SaveStore(object store)
        {
            // scope out the save path
            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // With `CommonApplicationData` at "C:\ProgramData", the folder becomes
            // "C:\ProgramData\Belvonia Science\".
            string datadir = Path.DirectorySeparatorChar.ToString() + "Belvonia Science" + Path.DirectorySeparatorChar;
            path = path + datadir;
            if (!Directory.Exists(path)) //  If the data directory doesn't exist create it here
            {
                // A new folder gives Everyone full control. `ObjectInherit` passes that grant on
                // to files created inside it, not to subfolders.
                DirectorySecurity ds = new DirectorySecurity();
                ds.AddAccessRule(new FileSystemAccessRule("Everyone", FileSystemRights.FullControl, InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
                Directory.CreateDirectory(path, ds);
            }

            // The file name depends on the store's runtime type: "Electrolytes" for
            // `ElectrolyteStore` and "Apertures" for `ApertureStore`.
            if ((store is ElectrolyteStore))
            {
                path = path + "Electrolytes";
            }
            else if (store is ApertureStore)
            {
                path = path + "Apertures";
            }
            // `FileMode.Create` truncates an existing store, so each save replaces the whole file
            // with the newly serialised one.
            using (FileStream file = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Delete))
            {
                Serializer.Serialize(file, store);
            }
        }
        /// <summary>
        /// Toggles all scatter plots. `dir` looks only at the three duration and FWHM plots, so
        /// charge-versus-size alone does not stop a show-all. When showing, charge-versus-size is
        /// shown last, but the duration-versus-size plot is then selected explicitly and ends as
        /// the current chart.
        /// </summary>
        private void scatterChartButton_Click(object sender, EventArgs e)
        {
            var dir = !(baselinevSizeCheckbox.Checked || fwhmvSizeCheckbox.Checked || fwhmvBaselineCheckbox.Checked);
            fwhmvSizeCheckbox.Checked = dir;
            fwhmvSizeCheckbox_Click(sender, e);
            fwhmvBaselineCheckbox.Checked = dir;
            fwhmvBaselineCheckbox_Click(sender, e);
            baselinevSizeCheckbox.Checked = dir;
            baselinevSizeCheckbox_Click(sender, e);
            chargevsSizeCheckBox.Checked = dir;
            chargevsSizeCheckBox_Click(sender, e);
            if (_blockadeViewer != null && dir)
                _blockadeViewer.SetCurrentChartToDurationvSizePlot();
        }
        /// <summary>
        /// When options become unavailable, the panel is closed before the button is disabled, so
        /// it is never left open with no way to close it.
        /// </summary>
        private void SetGraphOptionsAvailable(bool open)
        {
            if (open)
                graphSettingsButton.Enabled = true;
            else
            {
                ShowGraphOptions(false);
                graphSettingsButton.Enabled = false;
            }
        }
        private void SetSecurityTimer()
        {
            // Security checks run from this timer once a second, while the window is there.
            _securityTimer = new Timer(components) { Interval = 1000 };
            _securityTimer.Tick += new EventHandler(_securityTimer_Tick);
            _securityTimer.Enabled = true;
        }
        /// <summary>
        /// With no viewer, the button is both unchecked and disabled. Otherwise the same value goes
        /// to the viewer's `GraphSettingsVisible` and to the button's `Checked`, keeping them in
        /// step.
        /// </summary>
        private void ShowGraphOptions(bool open)
        {
            if (_blockadeViewer == null)
            {
                graphSettingsButton.Checked = graphSettingsButton.Enabled = false; return;
            }
            _blockadeViewer.GraphSettingsVisible = graphSettingsButton.Checked = open;
        }
        /// <summary>
        /// Shows and selects, or closes, the size histogram. It is one of the three boxes the
        /// histogram group button tests.
        /// </summary>
        private void sizeHistogramCheckbox_Click(object sender, EventArgs e)
        {
            try
            {
                if (sizeHistogramCheckbox.Checked)
                {
                    _blockadeViewer.ShowSizeHistogram();
                    _blockadeViewer.SetCurrentChartToSizeHistogram();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.HistogramShown.ToString()); }
                    }
                else
                {
                    _blockadeViewer.CloseSizeHistogram();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Shows and selects, or closes, the mean-size rate plot. Usage is counted as
        /// `TimeSeriesShown`.
        /// </summary>
        private void sizeRatePlotCheckbox_Click(object sender, EventArgs e)
        {
            try
            {
                if (sizeRatePlotCheckbox.Checked)
                {
                    _blockadeViewer.ShowMeanSizeRatePlot();
                    _blockadeViewer.SetCurrentChartToMeanSizeRatePlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.TimeSeriesShown.ToString()); }
                    }
                else
                {
                    _blockadeViewer.CloseMeanSizeRatePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        /// <summary>
        /// Shows and selects, or closes, the zoom trace. Usage is counted as `TraceShown`.
        /// </summary>
        private void zoomTraceCheckBox_Click(object sender, EventArgs e)
        {
            try
            {
                if (zoomTraceCheckBox.Checked)
                {
                    _blockadeViewer.ShowZoomTracePlot();
                    _blockadeViewer.SetCurrentChartToZoomTracePlot();
                    if (AlvoTo.Properties.Settings.Default.CollectImprovementData)
                    { UsageCounter.ReportUsage(Features.TraceShown.ToString()); }
                    }
                else
                {
                    _blockadeViewer.CloseZoomTracePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }
        #endregion Form Events
     }
}
