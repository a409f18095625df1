/*
 * A modal login dialog that decides who is using the application and with what role, and writes
 * each login, failure and session change to an IAuditTrail. When part11 is false the constructor
 * stops after building the controls, and nothing is checked or logged. With Windows login, the
 * field's initial value, identity comes from the current Windows account and the role from its
 * groups, and session switch events are logged. Otherwise the constructor checks that the
 * encrypted SQL CE database exists and opens. Submitting then runs ValidateUser, which compares a
 * SHA-256 hash of the typed password with the stored one and either sets DialogResult OK or counts
 * failures until the application exits.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using SyvoVik.Part11;
using Microsoft.Win32;
using System.Runtime.InteropServices;
using System.Data;
using System.Data.SqlServerCe;
using System.Data.Common;

using System.DirectoryServices.AccountManagement;
using System.Security.Principal;
using System.Runtime.CompilerServices;
using DevComponents.DotNetBar;

namespace AlvoTo.Part11
{
    public class Login : Form
    {
        /// <summary>
        /// ValidateUser casts the stored integer role straight to this enum, so member order fixes
        /// the stored values: Administrator 0, Manager 1, User 2, None 3, Reader 4. Reordering
        /// members changes the meaning of existing rows, and it also changes the default role,
        /// which is the zero member.
        /// </summary>
        public enum Roles
        {

            Administrator,
            Manager,
            User,
            None,
            Reader

        } 

        #region data
        private IAuditTrail _auditTrail;
        /// <summary>
        /// Set true after the first successful ValidateUser. Later successes are then logged as
        /// unlocks and later failures as failed unlocks.
        /// </summary>
        private bool _locked;
        /// <summary>
        /// Failure counter shared by ValidateUser and buttonX2_Click, so empty submits and wrong
        /// passwords add to the same total. A successful validation resets it to zero.
        /// </summary>
        private int _loginAttempts;
        private bool _part11;
        private string _password;
        private Roles _userRole;
        private string _userID;
        private string _userName;
        /// <summary>
        /// Starts true and is only read through WindowsLogin. It chooses which branch the
        /// constructor takes.
        /// </summary>
        private bool _useWindowsLogin = true;
        #endregion

        #region constructor
        public Login(IAuditTrail at, bool part11)
        {
            try
            {
                InitializeComponent();

                _part11 = part11;
                // On this early return _auditTrail stays null and SetUserRole is not run, so
                // UserRole keeps its default of Administrator.
                if (!part11)
                    return;

                _loginAttempts = 0;
                _auditTrail = at;

                // this is a netframework based login using windows validated security
                if (_useWindowsLogin)
                {
                    // Subscribed after _auditTrail is assigned, because the handler writes to it.
                    // Session lock, unlock and logon are recorded from here on.
                    SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
                    UserID = WindowsIdentity.GetCurrent().Name;
                    Path.GetFileName(UserID);
                    UserName = UserPrincipal.Current.DisplayName;
                    // The start entry is written before SetUserRole, so it is recorded even when
                    // the role lookup ends with a message box.
                    _auditTrail.WriteEvent(_userID, DateTime.Now, _userName + " Started System", "User Login", Guid.Empty);
                    // SetUserRole depends on UserName having just been set. An empty display name
                    // leaves the role at None.
                    SetUserRole();
                }
                else
                {
                    // Uses the same DataDirectory location that the connection strings reach
                    // through |DataDirectory|.
                    if (!File.Exists(Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), "BelvoniaDB#1.sdf")))
                    {
                        MessageBoxEx.Show("Password file has been deleted, Application will now exit", "Missing Password File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _auditTrail.WriteEvent(_userID, DateTime.Now, "Application exited due to missing Password File", "Login Error", Guid.Empty);
                        // Both throws in this branch are caught below, so they end in HandleError
                        // and Cancel rather than leaving the constructor.
                        throw new Exception("Missing Password File");
                    }
                    if (!TestConnection())
                    {
                        MessageBoxEx.Show("Could not open the password record, the record may be corrupted or have been tampered with. The application will now shutdown.  If this message persists contact Belvonia support", "Corrput Password File", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _auditTrail.WriteEvent(_userID, DateTime.Now, "Application exited due to corrupt or tampered Password File", "Login Error", Guid.Empty);
                        throw new Exception("Corrupt Password File");
                    }
                }
            }
            catch (Exception ex)
            {
                // Reported without terminating and without a dialog. The form is then marked
                // Cancel.
                HandleError("password file fail", ex, false, false);
                DialogResult = DialogResult.Cancel;
            }
        }
        #endregion

        #region admin user functions
        /// <summary>
        /// Precedence is Administrator, then Manager, then User. An admin SID ends the loop, and
        /// Manager overrides User. With groups BelvoniaUser then BelvoniaManager the result is
        /// Manager, and in the reverse order Manager is kept. Only GroupPrincipal entries are
        /// examined.
        /// </summary>
        private void SetUserRole()
        {
            UserRole = Roles.None;
            if (string.IsNullOrEmpty(UserName))
            {
                MessageBox.Show("User Name is not set");
                return;
            }
            foreach (Principal groupPrincipal in UserPrincipal.Current.GetGroups())
            {
                if (groupPrincipal is GroupPrincipal)
                {
                    // Any one of the four well-known administrator SIDs (built-in Administrators,
                    // account administrator, domain admins, enterprise admins) makes the role
                    // Administrator. The loop stops there, so no later group can lower it.
                    if (groupPrincipal.Sid.IsWellKnown(WellKnownSidType.BuiltinAdministratorsSid) || groupPrincipal.Sid.IsWellKnown(WellKnownSidType.AccountAdministratorSid) || groupPrincipal.Sid.IsWellKnown(WellKnownSidType.AccountDomainAdminsSid) || groupPrincipal.Sid.IsWellKnown(WellKnownSidType.AccountEnterpriseAdminsSid))
                    {
                        UserRole = Roles.Administrator;
                        break;
                    }
                    if (groupPrincipal.Name == "BelvoniaUser" && UserRole == Roles.None)
                    {
                        UserRole = Roles.User;

                    }
                    else if (groupPrincipal.Name == "BelvoniaManager" && UserRole != Roles.Administrator)
                    {
                        UserRole = Roles.Manager;
                    }
                }
            }
        }

        private void SystemEvents_SessionSwitch(object sender, SessionSwitchEventArgs e)
        {
            // Reasons not listed, such as console connect or disconnect, are not logged.
            switch (e.Reason)
            {

                case SessionSwitchReason.SessionLock:
                    _auditTrail.WriteEvent(_userID, DateTime.Now, "System Locked", "Session Event", Guid.Empty);
                    break;

                case SessionSwitchReason.RemoteConnect:
                    _auditTrail.WriteEvent(_userID, DateTime.Now, "Remote connection", "Session Event", Guid.Empty);
                    break;

                case SessionSwitchReason.RemoteDisconnect:
                    _auditTrail.WriteEvent(_userID, DateTime.Now, "Remote disconnection", "Session Event", Guid.Empty);
                    break;

                case SessionSwitchReason.SessionLogoff:
                    _auditTrail.WriteEvent(_userID, DateTime.Now, "User Logout", "Session Event", Guid.Empty);
                    break;

                case SessionSwitchReason.SessionRemoteControl:
                    _auditTrail.WriteEvent(_userID, DateTime.Now, "Remote Control", "Session Event", Guid.Empty);
                    break;

                case SessionSwitchReason.SessionLogon:
                    // Identity is read again because a different account may have logged on.
                    // UserRole is not recomputed here, so it keeps the value from the constructor.
                    UserID = WindowsIdentity.GetCurrent().Name;
                    UserName = UserPrincipal.Current.DisplayName;
                    _auditTrail.WriteEvent(_userID, DateTime.Now, _userName + " Logged In", "User Login", Guid.Empty);
                    break;

                case SessionSwitchReason.SessionUnlock:
                    _auditTrail.WriteEvent(_userID, DateTime.Now, "System Unlocked", "Session Event", Guid.Empty);
                    break;
            }
        }

        #endregion
        
        #region public properties

        public Roles UserRole
        {
            get { return _userRole; }
            set { _userRole = value; }
        }

        public string UserName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public string UserID
        {
            get { return _userID; }
            set { _userID = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        public bool WindowsLogin
        {
            get { return _useWindowsLogin; }
        }

        /// <summary>
        /// Filled from the fifth column in ValidateUser. If that column cannot be read as a date,
        /// it is set to ten years before the current time.
        /// </summary>
        public DateTime SetDate { get; set;}

        #endregion

        #region private methods

        private static void HandleError(string mssg, Exception e, bool terminate, bool showDialog)
        {
            // The usage report is sent only when the CollectImprovementData setting is on.
            ErrorHandler.HandleError(mssg, e, terminate, showDialog);
            if (Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage("Exception Handled");
        }

        private void LoginForm_Resize(object sender, EventArgs e)
        {
            // Centers the panel with integer division. For example, a form width of 413 and a
            // panel width of 300 give x = 56.
            var x = (Width - panelEx1.Width) / 2;
            var y = (Height - panelEx1.Height) / 2;
            panelEx1.Top = y;
            panelEx1.Left = x;
        }

        /// <summary>
        /// Returns true without opening anything when part11 is false. Any exception, including a
        /// wrong password or a damaged file, returns false, and the constructor treats false as a
        /// corrupt or tampered file.
        /// </summary>
        private bool TestConnection()
        {
            try
            {
                if (_part11)
                {
                    const string Key = "<DATABASE_PASSWORD>";

                    var sqlConnectionStringBuilder = $"Data Source=|DataDirectory|\\{"BelvoniaDB#1.sdf"};Encrypt Database=True;Password={Key};Persist Security Info = false;";
                    DbConnection connection = new SqlCeConnection(sqlConnectionStringBuilder);
                    connection.Open();

                    if (!(connection.State == ConnectionState.Open))
                        throw new Exception("password connection not open");

                    connection.Close();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        private void ValidateUser()
        {
            if (!_part11)
                return;

            const string Key = "<DATABASE_PASSWORD>";
            // Must match the string in TestConnection, or the constructor check and the login
            // would open the database differently.
            var sqlConnectionStringBuilder = $"Data Source=|DataDirectory|\\{"BelvoniaDB#1.sdf"};Encrypt Database=True;Password={Key};Persist Security Info = false;";

            var user = string.Empty;
            int role = (int)Login.Roles.None;

            using (var connection = new SqlCeConnection(sqlConnectionStringBuilder))
            {
                connection.Open();

                // Never EVER EVER EVER concatenate strings for your sql statments
                // ALWAYS use the parameterized utilties that ship with framework.
                var param1 = new SqlCeParameter("@param1", SqlDbType.NVarChar, 20) { Value = username.Text };
                var param2 = new SqlCeParameter("@param2", SqlDbType.Bit) { Value = 0 };  // get only the ones where data is current

                // SELECT * makes the reads below depend on column order: 0 user ID, 1 display
                // name, 2 role integer, 3 stored hash, 4 set date. The empty format argument list
                // leaves the text unchanged.
                using (var command = new SqlCeCommand(string.Format("SELECT * FROM Users WHERE Users.UserID = @param1 AND Users.OldData = @param2", new object[] { }), connection))
                {
                    command.Parameters.Add(param1);
                    command.Parameters.Add(param2);
                    var reader = command.ExecuteReader();

                    // If several current rows match, the last one read wins. If none match, user
                    // stays empty and the check below fails.
                    while (reader.Read())
                    {
                        user = reader.GetString(3);
                        role = (int)reader.GetInt32(2);
                        // The name and ID fields are overwritten from the row before the password
                        // is checked, so failure log entries can carry the looked-up user.
                        _userName = reader.GetString(1);
                        _userID = reader.GetString(0);
                        try
                        {
                            SetDate = (reader.GetDateTime(4));
                        }
                        catch
                        {
                            SetDate = DateTime.Now.AddYears(-10);

                        }
                    }
                }
            }

            // The stored column must hold exactly the string ComputeHash returns, because the
            // comparison is an ordinal string match.
            string phash = Cassandra.Framework.Cryptography.Core.HashBuilder.Create(Cassandra.Framework.Cryptography.Core.HashAlgorithmType.Sha256).ComputeHash(password.Text);
            if (!string.IsNullOrEmpty(user) & user.Equals(phash))
            {
                _loginAttempts = 0;
                username.Text = _userID;
                // The cast relies on the enum order described at Roles.
                _userRole = (Roles)role;
                // Holds the stored hash, not the typed password.
                _password = user;
                password.Text = "";
                // Disabling the user field means every later unlock must use the same account.
                username.Enabled = false;

                if (_locked)
                    _auditTrail.WriteEvent(_userID, DateTime.Now, _userName + " Unlocked System. Attempts = " + _loginAttempts.ToString(), "User Login", Guid.Empty);
                else
                    _auditTrail.WriteEvent(_userID, DateTime.Now, _userName + " Logged in. Attempts = " + _loginAttempts.ToString(), "User Login", Guid.Empty);

                _locked = true;

                DialogResult = DialogResult.OK;
            }
            else
            {
                // Pre-increment: failures one to three show the message, and the fourth failure
                // shuts the application down.
                if (++_loginAttempts <= 3)
                {
                    MessageBoxEx.Show("Unknown User/Password combination", "Login Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);

                    if (_locked)
                        _auditTrail.WriteEvent(_userID, DateTime.Now, _userName + " Failed to Unlock System", "Login Error", Guid.Empty);
                    else
                    {
                        // Before any successful login, the failure is logged under "None" with the
                        // typed ID, and the user field is cleared.
                        _auditTrail.WriteEvent("None", DateTime.Now, " Failed Login using UserID=" + username.Text, "Login Error", Guid.Empty);
                        username.Text = "";
                    }

                    password.Text = "";
                }
                else
                {
                    MessageBoxEx.Show("To many failed Login Attempts the system will now shut down", "Login Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _auditTrail.WriteEvent("None", DateTime.Now, " Failed Login using UserID=" + username.Text + ". Too many failed attempts system shutting down.", "Login Error", Guid.Empty);

                    try
                    {
                        // If Application.Exit throws, Environment.Exit ends the process with code
                        // 0.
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
        /// Runs from the arrow button, from Ctrl+Enter and, as AcceptButton, from Enter. An empty
        /// field counts as a failure against the limit &lt; 3. For example, two wrong passwords
        /// bring the count to 2, and an empty submit then makes it 3 and shuts down.
        /// </summary>
        private void buttonX2_Click(object sender, EventArgs e)
        {
            try
            {
                if (!string.IsNullOrEmpty(username.Text) && !string.IsNullOrEmpty(password.Text))
                {
                    ValidateUser();
                }
                else
                {
                    if (++_loginAttempts < 3)
                        _auditTrail.WriteEvent(_userID, DateTime.Now, _userName + " Failed to Unlock System", "Login Error", Guid.Empty);
                    else
                    {
                        MessageBoxEx.Show("To many failed Login Attempts the system will now shut down", "Login Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _auditTrail.WriteEvent("None", DateTime.Now, " Failed Login using UserID=" + username.Text + ". Too many failed attempts system shutting down.", "Login Error", Guid.Empty);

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
            catch (Exception)
            {
                DialogResult = DialogResult.Cancel;
            }
        }

        #endregion

        #region designer code

        private System.ComponentModel.IContainer components;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.Controls.TextBoxX username;
        private DevComponents.DotNetBar.Controls.TextBoxX password;
        /// <summary>
        /// Its designer DialogResult of Cancel closes the dialog with no handler code.
        /// </summary>
        private DevComponents.DotNetBar.ButtonX buttonX1;
        private DevComponents.DotNetBar.ButtonX buttonX2;
        private DevComponents.DotNetBar.LabelX labelX1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls inside a rounded, fill-docked panel. ControlBox is off, so the
        /// dialog closes only through a DialogResult. The password box masks its input, and Resize
        /// is wired to LoginForm_Resize.
        /// </summary>
        private void InitializeComponent()
        {
            panelEx1 = new DevComponents.DotNetBar.PanelEx();
            labelX1 = new DevComponents.DotNetBar.LabelX();
            buttonX2 = new DevComponents.DotNetBar.ButtonX();
            buttonX1 = new DevComponents.DotNetBar.ButtonX();
            password = new DevComponents.DotNetBar.Controls.TextBoxX();
            username = new DevComponents.DotNetBar.Controls.TextBoxX();
            panelEx1.SuspendLayout();
            SuspendLayout();
            // 
            // panelEx1
            // 
            panelEx1.CanvasColor = System.Drawing.Color.WhiteSmoke;
            panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            panelEx1.Controls.Add(labelX1);
            panelEx1.Controls.Add(buttonX2);
            panelEx1.Controls.Add(buttonX1);
            panelEx1.Controls.Add(password);
            panelEx1.Controls.Add(username);
            panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            panelEx1.Location = new System.Drawing.Point(0, 0);
            panelEx1.Name = "panelEx1";
            panelEx1.Size = new System.Drawing.Size(413, 215);
            panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            panelEx1.Style.BackColor1.Alpha = 125;
            panelEx1.Style.BackColor1.Color = System.Drawing.Color.WhiteSmoke;
            panelEx1.Style.BackColor2.Alpha = 125;
            panelEx1.Style.BackColor2.Color = System.Drawing.Color.WhiteSmoke;
            panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            panelEx1.Style.CornerDiameter = 15;
            panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelText;
            panelEx1.Style.GradientAngle = 90;
            panelEx1.TabIndex = 0;
            // 
            // labelX1
            // 
            labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX1.Font = new System.Drawing.Font("Candara", 21.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
            labelX1.Location = new System.Drawing.Point(52, 11);
            labelX1.Name = "labelX1";
            labelX1.Size = new System.Drawing.Size(292, 43);
            labelX1.TabIndex = 4;
            labelX1.Text = "Login";
            labelX1.TextAlignment = System.Drawing.StringAlignment.Center;
            // 
            // buttonX2
            // 
            buttonX2.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            buttonX2.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            buttonX2.Image = Properties.Resources.arrow_right_blue_24_h;
            buttonX2.Location = new System.Drawing.Point(288, 99);
            buttonX2.Name = "buttonX2";
            buttonX2.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.CtrlEnter);
            buttonX2.Size = new System.Drawing.Size(35, 31);
            buttonX2.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            buttonX2.TabIndex = 2;
            buttonX2.Click += buttonX2_Click;
            // 
            // buttonX1
            // 
            buttonX1.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            buttonX1.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            buttonX1.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            buttonX1.Location = new System.Drawing.Point(148, 148);
            buttonX1.Name = "buttonX1";
            buttonX1.Shortcuts.Add(DevComponents.DotNetBar.eShortcut.Del);
            buttonX1.Size = new System.Drawing.Size(100, 23);
            buttonX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            buttonX1.TabIndex = 3;
            buttonX1.Text = "Cancel";
            // 
            // password
            // 
            password.Border.Class = "TextBoxBorder";
            password.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            password.Location = new System.Drawing.Point(114, 105);
            password.UseSystemPasswordChar = true;
            password.Name = "password";
            password.Size = new System.Drawing.Size(168, 20);
            password.TabIndex = 1;
            password.WatermarkText = "Password";
            // 
            // username
            // 
            username.Border.Class = "TextBoxBorder";
            username.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            username.Location = new System.Drawing.Point(114, 70);
            username.Name = "username";
            username.Size = new System.Drawing.Size(168, 20);
            username.TabIndex = 0;
            username.WatermarkText = "Username";
            // 
            // Login
            // 
            this.AcceptButton = this.buttonX2;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            BackColor = System.Drawing.SystemColors.Window;
            ClientSize = new System.Drawing.Size(413, 215);
            this.ControlBox = false;
            Controls.Add(panelEx1);
            DoubleBuffered = true;
            Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "Login";
            this.ShowInTaskbar = false;
            Text = "Belvonia Control Suite Login";
            this.TransparencyKey = System.Drawing.Color.Pink;
            this.Resize += LoginForm_Resize;
            panelEx1.ResumeLayout(false);
            ResumeLayout(false);
        }



        #endregion

    }
}
