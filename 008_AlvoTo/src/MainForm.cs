/*
 * Main ribbon window that runs startup, manages user accounts and drives a login and idle-lock
 * workflow for Part 11 mode. The constructor runs its setup steps in a fixed order and passes each
 * one the shared Testmessage, so a step that fails can mark it and later steps such as
 * SetCheckIdleTimer return early. User administration reads the current row from
 * usersBindingSource and writes changes with parameterized SQL Server CE commands over
 * _dbConnection, recording each action in _auditTrail. A 15-second timer compares the last input
 * time with the idletime setting and calls LockApplication, which shows _login modally. Login,
 * setup and unlock re-enable that timer and set tab visibility by role.
 */
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using SyvoVik;
using SyvoVik.Part11;
using ExoidLogger;

namespace AlvoTo
{
    public partial class MainForm : Office2007RibbonForm
    {
        private bool _newModel = true;
        private readonly bool _lsRate = true;

        private readonly bool _useCustomFileSystem = true;

        /// <summary>
        /// On OK, the splash screen shows progress between steps. Errors thrown here go to
        /// HandleError and are not rethrown, so the form is still constructed after a failure.
        /// </summary>
        public MainForm(Splash splash, IAuditTrail at, bool part11, string[] args, Logger log)
        {
            // Created before the try so the catch path and every setup step see a non-null message
            // that starts as not failed.
            _mssg = new Testmessage { Failed = false, FailMessage = "" };
            _newModel = true;
            try
            {
                // The designer controls must exist before any of the setup steps below touch them.
                InitializeComponent();
                _logger = log;
                CheckUserSettings();
                qMicro = false;
                _part11Compliant = part11;
                _auditTrail = at;
                splash.SetNotice("Setting Up Forms");
                SetUpForms(_mssg);
                SetupBackPane(_mssg);
                splash.SetNotice("Initialising UI");
                InitializeUI(_mssg);
                splash.SetNotice("Version " + Application.ProductVersion);
                CheckDataLock(_mssg);
                CheckForLocks(_mssg);
                // The idle timer is only created in Part 11 mode. Otherwise _checkIdleTimer is not
                // created here, which is why LockApplication tests it for null before disabling
                // it.
                if (_part11Compliant)
                {
                    SetCheckIdleTimer(_mssg);
                }
                // Set before the "updated" check and also in the catch, so it is true whichever
                // way the constructor ends.
                _initialisationComplete = true;
                // A failure whose message is "updated" hides and minimizes the window. Close is
                // deferred to the Load event, so the form closes as soon as it is first shown.
                if (_mssg.Failed && _mssg.FailMessage.Equals("updated"))
                {
                    Visible = false;
                    WindowState = FormWindowState.Minimized;
                    Load += (s, e) => Close();
                }
            }
            catch (Exception ex)
            {
                _initialisationComplete = true;
                HandleError("", ex, false, true);
            }
        }

        #region NetWork IP address

        /// <summary>
        /// Downloads the page as text and keeps only the first dotted-quad match. If nothing
        /// matches, Match.Value is an empty string and that is returned. Network errors from
        /// DownloadString propagate to the caller, and then Dispose is not reached.
        /// </summary>
        public string GetDefaultIPv4Address()
        {
            // Returns the public IP address as reported by an external service.

            var client = new WebClient();
            string ip = client.DownloadString("http://checkip.dyndns.org/");

            ip = (new Regex(@"\b\d{1,3}\.\d{1,3}\.\d{1,3}\.\d{1,3}\b")).Match(ip).Value;
            client.Dispose();

            return ip;

        }


        #endregion

        #region Analysis
        /// <summary>
        /// Replaces the model on the analysis settings form. That form must already be assigned, or
        /// this throws.
        /// </summary>
        public void UpdateAnalysisModel(SettingsModel settingsModel)
        {
            _analysisSettingsForm.AnalysisModel = settingsModel;
        }


        #endregion

        /// <summary>
        /// Returns true without calling the base method, so Tab is treated as handled and never
        /// moves focus between controls on this form.
        /// </summary>
        protected override bool ProcessTabKey(bool forward)
        {
            return true;

        }

        /// <summary>
        /// Runs on each security timer tick. While the data directory exists it does nothing; once
        /// the directory is gone it writes an audit entry, warns the user and exits the
        /// application.
        /// </summary>
        private void _securityTimer_Tick(object sender, EventArgs e)
        {
            if (Directory.Exists(_dataSettings.DataDirectory)) return;
            _auditTrail.WriteEvent(_login.UserID, DateTime.Now, "Data Directory has been deleted", "data", Guid.Empty);
            // Disabled before the modal message box because the box keeps pumping messages; an
            // enabled timer would keep firing and stack further warnings.
            _securityTimer.Enabled = false;
            MessageBoxEx.Show("Data Directory has been deleted.  Application will now exit", "Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            try
            {
                // If Application.Exit throws, Environment.Exit(0) ends the process instead. The
                // same pattern is used throughout this class.
                Application.Exit();
            }
            catch
            {
                Environment.Exit(0);
            }
        }

        /// <summary>
        /// Each spike input handler writes its control's value into the matching property of
        /// _spikeParameters on every change. No range check is made here.
        /// </summary>
        private void _spikeCountInput_ValueChanged(object sender, EventArgs e)
        {
            var setProps = _spikeParameters;
            setProps.Count = _spikeCountInput.Value;

        }

        private void _spikeDurationInput_ValueChanged(object sender, EventArgs e)
        {
            var setProps = _spikeParameters;
            setProps.Duration = _spikeDurationInput.Value;

        }

        private void _spikeVoltageInput_ValueChanged(object sender, EventArgs e)
        {
            var setProps = _spikeParameters;
            setProps.Voltage = _spikeVoltageInput.Value;
        }

        /// <summary>
        /// Toggles the admin-password edit fields. Both modes clear all three text boxes and
        /// disable the update button, so Cancel discards anything typed. Entering edit mode loads
        /// the stored password of the role-0 user into _adminPassword; leaving it clears the field.
        /// </summary>
        internal void SetPasswordStateToEdit(bool enableEdit)
        {
            try
            {
                newPasswordTextBox1.Enabled = newPasswordTextBox2.Enabled = labelX19.Enabled = labelX20.Enabled = labelX21.Enabled = adminPasswordTextBox.Enabled = enableEdit;
                adminPasswordTextBox.Text = newPasswordTextBox1.Text = newPasswordTextBox2.Text = "";
                updatePasswordButton.Enabled = false;
                // The caption is the state flag that resetPasswordButton_Click reads to decide
                // which mode to switch to next.
                resetPasswordButton.Text = (enableEdit) ? "Cancel" : "Reset";
                if (enableEdit)
                {
                    string dbPassword = "<database-password>";
                    // Opens its own connection to the encrypted database file under
                    // |DataDirectory| rather than using _dbConnection.
                    using (var conn = new System.Data.SqlServerCe.SqlCeConnection(string.Format("Data Source=|DataDirectory|\\{0};Encrypt Database=True;Password={1};Persist Security Info = false;", "BelvoniaDB#1.sdf", dbPassword)))
                    {

                        conn.Open();
                        using (var cmd = new System.Data.SqlServerCe.SqlCeCommand("SELECT Password FROM Users WHERE Users.Role = 0", conn))
                        {
                            var dr = cmd.ExecuteReader();
                            // If several role-0 rows exist, the last one read wins. If there are
                            // none, _adminPassword keeps whatever value it held before.
                            while (dr.Read())
                            {
                                _adminPassword = dr.GetString(0);
                            }
                        }
                    }
                }
                else
                {
                    _adminPassword = "";
                }
            }
            catch (Exception)
            {
                // Any exception, from the control updates or from the query, ends here and
                // replaces _adminPassword with a fixed literal.
                _adminPassword = "oiujhghuiokujhg0987ytrfdcviuyhg_)(*&^YTY_(*&YTFbviujhgbv";
            }
        }
        /// <summary>
        /// Precondition: a row must be current, otherwise casting Current and reading "Role" fails.
        /// Role 0 keeps the edit button, the name and the role locked. For other roles, the edit
        /// button is the inverse of enableEditing. The user ID box is always disabled here.
        /// </summary>
        private void SetUSersStateToEdit(bool enableEditing)
        {
            bool isAdmin = Convert.ToInt32(((DataRowView)usersBindingSource.Current)["Role"]) == 0;
            if (isAdmin)
            {
                editUserButton.Enabled = false;
            }
            else
            {
                editUserButton.Enabled = !enableEditing;
            }

            updateUserButton.Enabled = enableEditing;
            if (_part11Compliant)
            {
                // Role can only be changed in Part 11 mode, only for non-admin rows, and only
                // while editing. The non-short-circuit & on two bools is a plain logical AND.
                userRoleComboBox.Enabled = !isAdmin & enableEditing;
            }
            else
            {
                userRoleComboBox.Enabled = false;
            }
            userIDTextBox.Enabled = false;
            userNameTextBox.Enabled = !isAdmin & enableEditing;

        }

        /// <summary>
        /// Only the first new-password box is passed on; the second box is not compared here.
        /// </summary>
        private void UpdatePasswordButtonClick(object sender, EventArgs e)
        {
            var row = (DataRowView)usersBindingSource.Current;
            UpdateUserPassword(newPasswordTextBox1.Text, (string)row["UserID"]);
        }
        /// <summary>
        /// Hashes the plain text with SHA-256 before storing it, and stores a DateSet ten years
        /// before now rather than the current time. If UpdatePassword throws, the audit entry and
        /// the state reset are skipped. SetPasswordStateToEdit(false) then clears the password
        /// fields.
        /// </summary>
        internal void UpdateUserPassword(string p1, string userID)
        {
            string hashedPassword = Cassandra.Framework.Cryptography.Core.HashBuilder.Create(Cassandra.Framework.Cryptography.Core.HashAlgorithmType.Sha256).ComputeHash(p1);
            UpdatePassword(hashedPassword, DateTime.Now.AddYears(-10), userID);
            _auditTrail.WriteEvent(_login.UserID, DateTime.Now, string.Format("{0} reset the password for {1}", _login.UserName, userID), "User", Guid.Empty);
            SetPasswordStateToEdit(false);
        }

        /// <summary>
        /// Yellow marks an edited field. usersBindingSource_PositionChanged sets it back to white
        /// when the selection moves.
        /// </summary>
        private void UserIdTextBoxTextChanged(object sender, EventArgs e)
        {
            if (!userIDTextBox.ReadOnly) userIDTextBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 136);
        }

        private void UserNameTextBoxTextChanged(object sender, EventArgs e)
        {
            if (!userNameTextBox.ReadOnly) userNameTextBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 136);
        }

        /// <summary>
        /// Lets the logged-in user change their own password. The dialog receives the current
        /// password. On OK, the new value is written to both the bound row and the database with
        /// DateSet set to now, exactly as the dialog returns it.
        /// </summary>
        private void UserResetPasswordButtonClick(object sender, EventArgs e)
        {
            var resetPasswordForm = new Part11.ResetPasswordForm(_login.Password, _login.UserID, _login.UserName);
            if (resetPasswordForm.ShowDialog() == DialogResult.OK)
            {
                // Find returns -1 when no row has this UserID, and the indexer does not accept -1.
                var row = (DataRowView)usersBindingSource[usersBindingSource.Find("UserID", _login.UserID)];
                row["Password"] = resetPasswordForm.NewPassWord;
                row["DateSet"] = DateTime.Now;
                usersBindingSource.EndEdit();
                UpdatePassword(resetPasswordForm.NewPassWord, DateTime.Now, (string)row["UserID"]);
                // Kept in _login so the next reset dialog is given the new password as the current
                // one.
                _login.Password = resetPasswordForm.NewPassWord;
                _auditTrail.WriteEvent(_login.UserID, DateTime.Now, (string.Format("{0} Reset their password", _login.UserName)), "User", Guid.Empty);

            }
            resetPasswordForm = null;

        }

        private void editUserButton_Click(object sender, EventArgs e)
        {
            SetUSersStateToEdit(true);
        }

        /// <summary>
        /// A caption of "Reset" means the fields are not being edited, so the click enters edit
        /// mode. A caption of "Cancel" leaves it.
        /// </summary>
        private void resetPasswordButton_Click(object sender, EventArgs e)
        {
            SetPasswordStateToEdit(resetPasswordButton.Text == "Reset");
        }

        private void updateUserButton_Click(object sender, EventArgs e)
        {
            // If SaveUserData throws, the form stays in edit mode.
            SaveUserData();
            SetUSersStateToEdit(false);
        }

        /// <summary>
        /// Highlighting only when the combo box is enabled stops index changes made while it is
        /// locked from marking it as edited.
        /// </summary>
        private void userRoleComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (userRoleComboBox.Enabled)
            {
                userRoleComboBox.UseCustomBackColor = true;
                userRoleComboBox.BackColor = System.Drawing.Color.FromArgb(255, 255, 136);
            }



        }

        /// <summary>
        /// Fills the user fields from the newly current row. A row whose "User Name" is DBNull is
        /// skipped. Roles map as follows: 2 becomes "User" (index 1), 1 becomes "Manager" (index
        /// 0), and 0 becomes "Administrator" with no index, a masked ID and delete disabled. Any
        /// other role leaves the combo box and delete button unchanged.
        /// </summary>
        private void usersBindingSource_PositionChanged(object sender, EventArgs e)
        {
            // Mono raises the first change while the position is still -1, where Current throws.
            var row = usersBindingSource.Position < 0 ? null : (DataRowView)usersBindingSource.Current;

            if (row == null) return;
            if (row["User Name"] is DBNull) return;

            userNameTextBox.Text = (string)row["User Name"];
            userIDTextBox.Text = (string)row["UserID"];
            var role = Convert.ToInt32(row["Role"]);


            if (role == 2)
            {
                userRoleComboBox.SelectedIndex = 1;
                userRoleComboBox.Text = "User";
                deleteUserButton.Enabled = true;
                userIDTextBox.UseSystemPasswordChar = false;
            }
            else if (role == 1)
            {
                userRoleComboBox.SelectedIndex = 0;
                userRoleComboBox.Text = "Manager";
                deleteUserButton.Enabled = true;
                userIDTextBox.UseSystemPasswordChar = false;
            }
            else if (role == 0)
            {
                userRoleComboBox.SelectedIndex = -1;
                userRoleComboBox.Text = "Administrator";
                deleteUserButton.Enabled = false;
                userIDTextBox.UseSystemPasswordChar = true;
            }

            // Reset after the fields are filled, because setting their text fires the TextChanged
            // and SelectedIndexChanged handlers that turn them yellow.
            userIDTextBox.BackColor = System.Drawing.Color.White;
            userNameTextBox.BackColor = System.Drawing.Color.White;
            userRoleComboBox.BackColor = System.Drawing.Color.White;
            // Both edit modes close whenever the selection moves, dropping pending edits in those
            // fields.
            SetUSersStateToEdit(false);
            SetPasswordStateToEdit(false);

        }

        /// <summary>
        /// Inserts a new user with OldData 0. Failures are not rethrown. On failure, the current
        /// row of the binding source is removed, the fields are refreshed by calling the position
        /// handler directly, and the attempt is audited. This method does not call SetUsersData.
        /// </summary>
        private void AddUser(string userID, string userName, int role, string password, DateTime timeStamp)
        {
            try
            {
                const string @string = "INSERT INTO Users([UserID],[User Name],[Role],[Password],[DateSet],[OldData]) values(@userID,@userName,@role,@password,@dateset,@oldData)";
                using (var con = new System.Data.SqlServerCe.SqlCeConnection(_dbConnection))
                {
                    using (var cmd = new System.Data.SqlServerCe.SqlCeCommand(@string, con))
                    {
                        cmd.Parameters.Add("@userID", System.Data.SqlDbType.NVarChar).Value = userID;
                        cmd.Parameters.Add("@userName", System.Data.SqlDbType.NVarChar).Value = userName;
                        cmd.Parameters.Add("@role", System.Data.SqlDbType.Int).Value = role;
                        cmd.Parameters.Add("@password", System.Data.SqlDbType.NVarChar).Value = password;
                        cmd.Parameters.Add("@dateset", System.Data.SqlDbType.DateTime).Value = timeStamp;
                        cmd.Parameters.Add("@oldData", System.Data.SqlDbType.Bit).Value = 0;
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception ex)
            {
                // The duplicate case is recognised only by this exact English message text; any
                // other wording falls through to the generic branch.
                if (ex.Message.Contains("A duplicate value cannot be inserted into a unique index"))
                {
                    MessageBoxEx.Show("Cannot use a UserID of " + userID + " as this has already been used", "Invalid user details", MessageBoxButtons.OK, MessageBoxIcon.Error);


                    usersBindingSource.RemoveCurrent();
                    usersBindingSource.EndEdit();
                    // Called directly with null arguments; the handler reads neither sender nor e.
                    usersBindingSource_PositionChanged(this, null);
                    string desc = string.Format("Attempt to add User [{0},{1},{2}] Failed as the UserID has already been used", userID, userName, role);
                    _auditTrail.WriteEvent(_login.UserID, DateTime.Now, desc, "User", Guid.Empty);
                }
                else
                {
                    MessageBoxEx.Show("Cannot add user", "Invalid user details", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    usersBindingSource.RemoveCurrent();
                    usersBindingSource.EndEdit();
                    usersBindingSource_PositionChanged(this, null);
                    string desc = string.Format("Attempt to add User [{0},{1},{2}] Failed with error {3}", userID, userName, role, ex.Message);
                    _auditTrail.WriteEvent(_login.UserID, DateTime.Now, desc, "User", Guid.Empty);
                }

            }

        }


        /// <summary>
        /// Does not remove the row. It sets OldData to 1 for the matching UserID and then reloads
        /// through SetUsersData. Errors are shown in a message box and then rethrown to the caller.
        /// </summary>
        private void DeleteUser(string userID)
        {
            try
            {

                const string sqlDeleteUser = "UPDATE Users SET [OldData]= @olddata WHERE [UserID]= @ID";
                using (var con = new System.Data.SqlServerCe.SqlCeConnection(_dbConnection))
                {
                    using (var cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlDeleteUser, con))
                    {
                        cmd.Parameters.Add("@olddata", System.Data.SqlDbType.Bit).Value = 1;
                        cmd.Parameters.Add("@ID", System.Data.SqlDbType.NVarChar).Value = userID;
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                }
                SetUsersData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                throw;
            }



        }


        /// <summary>
        /// Sets the password and DateSet for the matching UserID, then reloads. A UserID that
        /// matches no row updates nothing, without any error, because the ExecuteNonQuery count is
        /// not checked. Errors are shown and rethrown.
        /// </summary>
        private void UpdatePassword(string newPassword, DateTime timestamp, string userID)
        {
            try
            {

                const string sqlUpdatePassword = "UPDATE Users SET [Password]= @NewPassword, [DateSet]=@NewDate WHERE [UserID]= @ID";
                using (var con = new System.Data.SqlServerCe.SqlCeConnection(_dbConnection))
                {
                    using (var cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlUpdatePassword, con))
                    {
                        cmd.Parameters.Add("@NewPassword", System.Data.SqlDbType.NVarChar).Value = newPassword;
                        cmd.Parameters.Add("@NewDate", System.Data.SqlDbType.DateTime).Value = timestamp;
                        cmd.Parameters.Add("@ID", System.Data.SqlDbType.NVarChar).Value = userID;
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                }
                SetUsersData();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                throw;
            }
        }

        /// <summary>
        /// Changes the key of an existing user row. Unlike UpdatePassword, it does not reload
        /// through SetUsersData afterwards. Errors are shown and rethrown.
        /// </summary>
        private void UpdateUserId(string newID, string userID)
        {
            try
            {

                const string sqlUpdatePassword = "UPDATE Users SET [UserID]= @NewID WHERE [UserID]= @ID";
                using (var con = new System.Data.SqlServerCe.SqlCeConnection(_dbConnection))
                {
                    using (var cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlUpdatePassword, con))
                    {
                        cmd.Parameters.Add("@NewID", System.Data.SqlDbType.NVarChar).Value = newID;
                        cmd.Parameters.Add("@ID", System.Data.SqlDbType.NVarChar).Value = userID;
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                throw;
            }
        }
        /// <summary>
        /// Updates ID, name and role in one statement, located by previousID. The audit description
        /// is written only after the update succeeds, and before the reload. Errors are shown and
        /// rethrown.
        /// </summary>
        internal void UpdateUserData(string newId, string newName, int newRole, object previousID, string descr)
        {
            try
            {

                const string sqlUpdateUser = "UPDATE Users SET [UserID]= @NewID, [User Name]=@NewName, [Role] = @NewRole WHERE [UserID]= @ID";
                using (var con = new System.Data.SqlServerCe.SqlCeConnection(_dbConnection))
                {
                    using (var cmd = new System.Data.SqlServerCe.SqlCeCommand(sqlUpdateUser, con))
                    {
                        cmd.Parameters.Add("@NewID", System.Data.SqlDbType.NVarChar).Value = newId;
                        cmd.Parameters.Add("@NewName", System.Data.SqlDbType.NVarChar).Value = newName;
                        cmd.Parameters.Add("@NewRole", System.Data.SqlDbType.Int).Value = newRole;
                        cmd.Parameters.Add("@ID", System.Data.SqlDbType.NVarChar).Value = previousID;
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                }
                _auditTrail.WriteEvent(_login.UserID, DateTime.Now, descr, "User", Guid.Empty);
                SetUsersData();

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                throw;
            }
        }


        /// <summary>
        /// Stops the idle timer so it cannot fire again while locked. It then positions and shows
        /// the login dialog modally and audits the lock as user-initiated or as a timeout. OK
        /// unlocks and restarts the timer; anything else closes the main form.
        /// </summary>
        private void LockApplication(bool userInitiated)
        {
            if (_checkIdleTimer != null)
            {
                _checkIdleTimer.Enabled = false;
            }
            if (this.WindowState == FormWindowState.Minimized || this.WindowState == FormWindowState.Maximized)
            {
                _login.StartPosition = FormStartPosition.CenterScreen;
            }
            else
            {
                // Example: with Top 100, Height 600 and a login Height of 300, top is 100 + (600 −
                // 300) / 2 = 250. This is used if 250 + 300 fits within the screen height and left
                // is not negative; otherwise the dialog is centred on screen. checked arithmetic
                // throws OverflowException instead of wrapping.
                var winBounds = Screen.FromControl(this).Bounds;
                var top = checked(Top + (Height - _login.Height) / 2);
                var left = checked(Left + (Width - _login.Width) / 2);
                if (checked(top + _login.Height) <= winBounds.Height && left >= 0)
                {
                    _login.Top = top;
                    _login.Left = left;
                    _login.StartPosition = FormStartPosition.Manual;
                }
                else
                {
                    _login.StartPosition = FormStartPosition.CenterScreen;
                }
            }


            if (userInitiated)
                _auditTrail.WriteEvent(_login.UserID, DateTime.Now, (string.Format("System Locked by {0}", _login.UserName)), "User", Guid.Empty);
            else
                _auditTrail.WriteEvent(_login.UserID, DateTime.Now, ("System Locked due to inactivity time-out"), "System Timeout", Guid.Empty);

            // The viewer is flagged as locked out for as long as the dialog is open.
            if (_blockadeViewer != null) { _blockadeViewer.LockedOut = true; }

            if (_login.ShowDialog(this) == DialogResult.OK)
            {
                _auditTrail.WriteEvent(_login.UserID, DateTime.Now, ("User Logged back in"), "User Login", Guid.Empty);

                if (_blockadeViewer != null) { _blockadeViewer.LockedOut = false; }
                _checkIdleTimer.Enabled = true;
            }
            else
            {

                // No user is recorded after a cancelled unlock, so the entry uses "unknown".
                _auditTrail.WriteEvent("unknown", DateTime.Now, ("Application Closed from Lock-Out"), "System Timeout", Guid.Empty);
                Close();
            }
        }

        /// <summary>
        /// Returns early if an earlier setup step failed. The timer checks every 15 seconds and is
        /// created disabled; it is enabled only after a login, the first-time setup or an unlock.
        /// Passing components adds both objects to the form's container. A failure is recorded in
        /// mssg rather than thrown.
        /// </summary>
        private void SetCheckIdleTimer(Testmessage mssg)
        {
            if (mssg.Failed) return;

            try
            {
                _checkIdleTimer = new Timer(components) { Interval = 15000 };
                _checkIdleTimer.Tick += _checkIdleTimer_Tick;
                _checkIdleTimer.Enabled = false;
                _inputWatch = new InputWatch(components);
            }
            catch
            {
                mssg.Failed = true;
                mssg.FailMessage = "Check Idle Set Failed";
            }

        }

        /// <summary>
        /// Example: with idletime 10 and 15-second ticks, the lock comes between 10 min and 10 min
        /// 15 s after the last input. LockApplication disables the timer, so the lock is not
        /// triggered twice.
        /// </summary>
        private void _checkIdleTimer_Tick(object sender, EventArgs e)
        {
            // The idle time is in minutes (the security tab's slider).
            if (DateTime.Now - _inputWatch.LastInput >= TimeSpan.FromMinutes(Properties.Settings.Default.idletime))
                LockApplication(false);
        }

        /// <summary>
        /// Runs the first-use setup. In non-Part 11 mode it only creates a Login whose UserID is
        /// "none". In Part 11 mode it collects admin details, marks setup in the registry, stores
        /// the data directory and logs the new admin in without a login dialog. Both paths then
        /// clear FirstUse and Upgrade and recheck the data lock.
        /// </summary>
        private void FirstTimePart11Setup()
        {
            try
            {
                _auditTrail.WriteEvent("System Admin", DateTime.Now, "Starting setup", "User", Guid.Empty);

                _setupPhase = true;
                // Application.Exit returns to the caller, so each exit path that must stop the
                // setup is followed by a return.
                if (!IsAdministrator())
                {
                    MessageBoxEx.Show("Please Run as an Administrator during the setup phase", "Setup Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    try
                    {
                        Application.Exit();
                    }
                    catch
                    {
                        Environment.Exit(0);
                    }
                    return;
                }

                if (!_part11Compliant)
                {
                    _login = new Part11.Login(_auditTrail, false)
                    {
                        UserID = "none"
                    };
                    if (_blockadeViewer != null) _blockadeViewer.Login = _login;

                }
                else
                {

                    var form = new Part11.AdminSetupForm();



                    if (form.ShowDialog() == DialogResult.OK)
                    {
                        // The admin details overwrite whichever user row is current, both in the
                        // binding source and in the database.
                        var row = (DataRowView)usersBindingSource.Current;
                        var previousID = (string)row["UserID"];

                        row["Password"] = form.Password;
                        row["UserID"] = form.UserID;
                        usersBindingSource.EndEdit();

                        // Must run before UpdateUserId, because it finds the row by previousID;
                        // once the ID has changed, it would match nothing.
                        UpdatePassword(form.Password, DateTime.Now.AddYears(-10), previousID);
                        UpdateUserId(form.UserID, previousID);

                        try
                        {
                            // Opens the key for writing; if it is not found, the WOW6432Node path
                            // is tried.
                            var exRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\\Belvonia\\ICS", true);
                            if (exRegistryKey == null)
                                exRegistryKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\\WoW6432Node\\Belvonia\\ICS", true);

                            if (exRegistryKey != null)
                            {
                                exRegistryKey.SetValue("Set", "1");
                                // FirstUse is cleared here only when the registry write succeeds;
                                // it is cleared again further down for both modes.
                                Properties.Settings.Default.FirstUse = false;
                                Properties.Settings.Default.Save();
                            }
                            else
                            {
                                MessageBoxEx.Show("Application could not set registry values", "Setup error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                _auditTrail.WriteEvent("System Admin", DateTime.Now, "System shutdown due to error in writing to registry during initial system setup", "User", Guid.Empty);
                                try
                                {
                                    Application.Exit();
                                }
                                catch
                                {
                                    Environment.Exit(0);
                                }
                            }
                        }
                        catch
                        {
                            MessageBoxEx.Show("Please Run as an Administrator during the setup phase", "Setup Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            // This branch has no Environment.Exit fallback. Because
                            // Application.Exit returns, execution continues to the data-directory
                            // step below, as it also does after the missing-key branch.
                            Application.Exit();
                        }

                        var dir = form.DataDirectory;
                        var exoidData = new ExConfig.ExoidData(_logger);
                        exoidData.SetDataDirectory(dir);
                        // The saved setting is the value read back from ExoidData, while
                        // _dataSettings below receives the raw directory chosen in the form.
                        Properties.Settings.Default.DataDirectory = exoidData.DataDirectory();
                        Properties.Settings.Default.Save();

                        if (_dataSettings != null)
                        {
                            _dataSettings.DataDirectory = dir;
                        }

                        userStatusButton.Text = "";
                        // The login is built from the row instead of a dialog. row["UserID"]
                        // already holds the new ID set above.
                        _login = new Part11.Login(_auditTrail, true);
                        if (_blockadeViewer != null) _blockadeViewer.Login = _login;

                        _login.UserName = (string)row["User Name"];
                        _login.UserID = (string)row["UserID"];
                        _login.UserRole = Part11.Login.Roles.Administrator;
                        userStatusButton.Text = _login.UserName;

                        usersBindingSource.Position = usersBindingSource.Find("UserID", _login.UserID);
                        SetTimeoutValue(Properties.Settings.Default.idletime);
                        securityTabItem.Visible = usersTabITem.Visible = _login.UserRole == Part11.Login.Roles.Administrator;
                        auditTrailTabItem.Visible = _login.UserRole == Part11.Login.Roles.Administrator || _login.UserRole == Part11.Login.Roles.Manager;
                        _checkIdleTimer.Enabled = true;
                        // Subscribed after SetTimeoutValue, so the initial slider assignment is
                        // not reported through TimeoutSliderValueChanged.
                        timeoutSlider.ValueChanged += TimeoutSliderValueChanged;
                        _auditTrail.WriteEvent("System Admin", DateTime.Now, "System Admin completed initial setup", "User", Guid.Empty);
                    }
                    else
                    {
                        _auditTrail.WriteEvent("System Admin", DateTime.Now, "System Admin cancelled initial setup", "User", Guid.Empty);
                        try
                        {
                            Application.Exit();
                        }
                        catch
                        {
                            Environment.Exit(0);
                        }
                        return;
                    }
                    form = null;
                }
                // Reached in both modes, unless one of the exit paths above has returned.
                Properties.Settings.Default.FirstUse = false;
                Properties.Settings.Default.Upgrade = false;
                Properties.Settings.Default.Save();

                CheckDataLock(_mssg);
                if (_mssg.Failed)
                {
                    MessageBoxEx.Show(_mssg.FailMessage);
                    try
                    {
                        Application.Exit();
                    }
                    catch
                    {
                        Environment.Exit(0);
                    }
                }
            }
            catch (Exception ex)
            {
                // A SecurityException gets the administrator message. HandleError's last argument
                // is false in this branch and true for other errors. Both branches then exit the
                // application.
                if (ex is System.Security.SecurityException)
                {
                    MessageBoxEx.Show("The application needs to be run as an Administrator during initial setup", "Setup Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    HandleError("", ex, false, false);
                    try
                    {
                        Application.Exit();
                    }
                    catch
                    {
                        Environment.Exit(0);
                    }
                }
                else
                {
                    HandleError("", ex, false, true);
                    try
                    {
                        Application.Exit();
                    }
                    catch
                    {
                        Environment.Exit(0);
                    }
                }
            }



        }
        /// <summary>
        /// Passes true, so the lock is audited as user-initiated rather than as an inactivity
        /// timeout.
        /// </summary>
        private void LockApplicationButtonClick(object sender, EventArgs e)
        {
            LockApplication(true);
        }

        /// <summary>
        /// Audits the logout first, then shows a fresh login dialog, where cancelling exits the
        /// application. The password-aging check runs only after the dialog returns.
        /// </summary>
        private void Logout()
        {
            _auditTrail.WriteEvent(_login.UserID, DateTime.Now, (string.Format("{0} Logged out", _login.UserName)), "User", Guid.Empty);
            ShowLoginForm();
            CheckPasswordAging();

        }
        private void LogoutButtonClick(object sender, EventArgs e)
        {
            Logout();
        }

        /// <summary>
        /// Same sequence as Logout but without the logout audit entry.
        /// </summary>
        private void Part11Login()
        {

            ShowLoginForm();
            CheckPasswordAging();

        }

        /// <summary>
        /// Keeps the caption in the "N mins" form, which UpdateTimeoutValue later quotes as the old
        /// value.
        /// </summary>
        private void SetTimeoutValue(int value)
        {
            timeoutSlider.Value = value;
            timeoutSlider.Text = string.Format("{0} mins", timeoutSlider.Value);
        }

        /// <summary>
        /// Always creates a new Login centred over the main window, without the screen-fit test
        /// that LockApplication uses. On OK, it sets the status text, selects the user's row and
        /// shows the security and users tabs only to administrators. The audit tab is shown to
        /// administrators and managers. It also starts the idle timer.
        /// </summary>
        private void ShowLoginForm()
        {
            userStatusButton.Text = "";
            _login = new Part11.Login(_auditTrail, true);
            _login.Top = checked(Top + (Height - _login.Height) / 2);
            _login.Left = checked(Left + (Width - _login.Width) / 2);
            _login.StartPosition = FormStartPosition.Manual;
            if (_login.ShowDialog(this) == DialogResult.OK)
            {
                userStatusButton.Text = _login.UserName;
                usersBindingSource.Position = usersBindingSource.Find("UserID", _login.UserID);
                SetTimeoutValue(Properties.Settings.Default.idletime);
                securityTabItem.Visible = usersTabITem.Visible = _login.UserRole == Part11.Login.Roles.Administrator;
                auditTrailTabItem.Visible = _login.UserRole == Part11.Login.Roles.Administrator || _login.UserRole == Part11.Login.Roles.Manager;
                _checkIdleTimer.Enabled = true;
                timeoutSlider.ValueChanged += TimeoutSliderValueChanged;
                if (_blockadeViewer != null) _blockadeViewer.Login = _login;

            }
            else
            {
                try
                {
                    Application.Exit();
                }
                catch
                {
                    Environment.Exit(0);
                }
            }
        }






        private void buttonX9_Click(object sender, EventArgs e)
        {
            CheckPasswordUpdateButtonStatus(true);

        }



        /// <summary>
        /// UpdateTimeoutValue reads the caption before the next line rewrites it, so the audit
        /// keeps the old value. Example: moving from 10 to 15 logs "changed from10 mins to 15".
        /// </summary>
        private void TimeoutSliderValueChanged(object sender, EventArgs e)
        {
            UpdateTimeoutValue(timeoutSlider.Value);
            timeoutSlider.Text = string.Format("{0} mins", timeoutSlider.Value);
        }

        /// <summary>
        /// Saves the new value. _checkIdleTimer_Tick reads the setting on each tick, so the new
        /// timeout applies from the next tick. The audit text takes its values from the slider, not
        /// from the timeout argument.
        /// </summary>
        public void UpdateTimeoutValue(int timeout)
        {
            var desc = string.Format("Idle Time lockout value changed from{0} to {1}", timeoutSlider.Text, timeoutSlider.Value);

            Properties.Settings.Default.idletime = timeout;
            Properties.Settings.Default.Save();
            _auditTrail.WriteEvent(_login.UserID, DateTime.Now, desc, "User", Guid.Empty);
        }

    }
}
