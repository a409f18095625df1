/*
 * Dialog for entering database, host, port, user and password for either a MySQL or an MSSQL
 * server, picked by the type string given to the constructor. Public properties write values into
 * the controls, and the controls' change handlers copy edits back into backing fields, keeping the
 * two in step. An edit to database, host, port or user disables the Connect button and clears
 * Success. A successful Test Connection re-enables Connect and sets Success. The test runs on a
 * thread-pool thread while a modal progress window blocks the form, and calls from that thread
 * return to the UI thread through Invoke.
 */
using DevComponents.DotNetBar;
using MySql.Data.MySqlClient;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace SyvoVik.aData.Dialogs.DataBase
{
    public class MySqlSettings : OfficeForm
    {
        /// <summary>
        /// The backing fields, not the controls, are what CheckSettings and TestConnection read
        /// through the properties.
        /// </summary>
        private string _mysqlDatabase;

        private string _host;

        private int _port;

        private string _user;

        private string _password;

        /// <summary>
        /// The designer checks the box before attaching CheckedChanged, so this starts false while
        /// the box shows checked, until the box is toggled or SavePassword is assigned.
        /// </summary>
        private bool _savePassword;

        /// <summary>
        /// Fixed at construction and compared case-sensitively to "MySQL" and "MSSQL" to choose the
        /// connection-string builder and connection class.
        /// </summary>
        private readonly string _type;

        private IContainer components;
        private DevComponents.DotNetBar.ButtonX mysqlUpdateCancel;
        private DevComponents.DotNetBar.ButtonX mysqlSettingsSave;
        private DevComponents.DotNetBar.ButtonX mysqlTestConnection;
        private DevComponents.DotNetBar.Controls.CheckBoxX mysqlSavePassword;
        private DevComponents.DotNetBar.Controls.MaskedTextBoxAdv mysqlPassword;
        private DevComponents.DotNetBar.Controls.TextBoxX mysqlUser;
        private DevComponents.Editors.IntegerInput mysqlPort;
        private DevComponents.DotNetBar.Controls.TextBoxX mysqlHost;
        private DevComponents.DotNetBar.Controls.TextBoxX mysqlDatabase;
        private DevComponents.DotNetBar.LabelX portLabel;
        private DevComponents.DotNetBar.LabelX labelX69;
        private DevComponents.DotNetBar.LabelX labelX68;
        private DevComponents.DotNetBar.LabelX labelX67;
        private DevComponents.DotNetBar.LabelX labelX66;
        private DevComponents.DotNetBar.LabelX optionalLabel;
        private System.Windows.Forms.Panel optionalPanel;

        /// <summary>
        /// The switch only sets the title and port state; both types hide the optional label and
        /// panel. For MSSQL the port control is disabled, and the MSSQL connection string never
        /// gets a port. Any other string keeps the designer title "MySQLSettings".
        /// </summary>
        public MySqlSettings(string type)
        {
            InitializeComponent();
            _type = type;
            switch (type)
            {
                case "MySQL":
                    Text = "MySQL";
                    optionalLabel.Visible = optionalPanel.Visible = false;
                    portLabel.Enabled = mysqlPort.Enabled = true;
                    break;

                case "MSSQL":
                    Text = "MSSQL";
                    optionalLabel.Visible = optionalPanel.Visible = false;
                    portLabel.Enabled = mysqlPort.Enabled = false;
                    break;
            }
        }

        public string Database
        {
            get { return _mysqlDatabase; }
            // Assigning the control raises its TextChanged when the text differs, which reassigns
            // the field and calls DataChanged(true). A caller that pre-fills the dialog therefore
            // leaves Connect disabled until a test succeeds.
            set { _mysqlDatabase = mysqlDatabase.Text = value; }
        }

        public string Host
        {
            get { return _host; }
            set { _host = mysqlHost.Text = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = mysqlPort.Value = value; }
        }

        public string User
        {
            get { return _user; }
            set { _user = mysqlUser.Text = value; }
        }

        public string Password
        {
            get { return _password; }
            set { _password = mysqlPassword.Text = value; }
        }

        public bool SavePassword
        {
            get { return _savePassword; }
            set { _savePassword = mysqlSavePassword.Checked = value; }
        }

        /// <summary>
        /// Passes straight through to the checkbox; there is no backing field.
        /// </summary>
        public bool SavePasswordVisible
        {
            get { return mysqlSavePassword.Visible; }
            set { mysqlSavePassword.Visible = value; }
        }

        public bool SavePasswordEnabled
        {
            get { return mysqlSavePassword.Enabled; }
            set { mysqlSavePassword.Enabled = value; }
        }

        private void mysqlDatabase_TextChanged(object sender, EventArgs e)
        {
            _mysqlDatabase = mysqlDatabase.Text;
            // DataChanged(true) disables Connect and clears Success, forcing a fresh test after
            // any change to the connection target.
            DataChanged(true);
        }

        private void mysqlHost_TextChanged(object sender, EventArgs e)
        {
            _host = mysqlHost.Text;
            DataChanged(true);
        }

        private void mysqlPort_ValueChanged(object sender, EventArgs e)
        {
            _port = mysqlPort.Value;
            DataChanged(true);
        }

        private void mysqlUser_TextChanged(object sender, EventArgs e)
        {
            _user = mysqlUser.Text;
            DataChanged(true);
        }

        private void mysqlPassword_TextChanged(object sender, EventArgs e)
        {
            // Unlike the database, host, port and user handlers, password and save-password
            // changes do not call DataChanged, so Connect and Success are left as they are.
            _password = mysqlPassword.Text;
        }

        private void mysqlSavePassword_CheckedChanged(object sender, EventArgs e)
        {
            _savePassword = mysqlSavePassword.Checked;
        }

        private void mysqlTestConnection_Click(object sender, EventArgs e)
        {
            CheckSettings();
        }

        /// <summary>
        /// Builds a connection string from the current field values with the provider's builder. It
        /// then passes that string and the progress window to a thread-pool work item. ShowDialog
        /// blocks input to this form until the worker ends the progress window.
        /// </summary>
        private void CheckSettings()
        {
            string connectionString = "";
            if (_type == "MySQL")
            {
                var connectionStringBuilder = new MySqlConnectionStringBuilder()
                {
                    Server = Host,
                    Database = Database,
                    Port = (uint)Port,
                    UserID = User,
                    Password = Password
                };
                connectionString = connectionStringBuilder.ConnectionString;
            }
            else if (_type == "MSSQL")
            {
                // No separate port here: Host becomes DataSource as typed, and Database the
                // initial catalog.
                var connectionStringBuilder = new SqlConnectionStringBuilder
                {
                    UserID = User,
                    Password = Password,
                    DataSource = Host,
                    InitialCatalog = Database
                };
                connectionString = connectionStringBuilder.ConnectionString;
            }
            var progressWindow = new ProgressWindow
            {
                StartPosition = FormStartPosition.CenterParent
            };
            progressWindow.ButtonVisible(false);
            var target = new MysqlSettingsTarget
            {
                ProgressWindow = progressWindow,
                Connection = connectionString
            };
            // Running the test off the UI thread lets ShowDialog keep pumping messages, so a slow
            // connect does not freeze the progress window.
            System.Threading.ThreadPool.QueueUserWorkItem(TestConnection, target);
            progressWindow.ShowDialog();
        }

        /// <summary>
        /// Called from the UI thread by edit handlers and from the worker after a successful test.
        /// Off the UI thread it re-enters itself through a synchronous Invoke. changed=true
        /// disables Connect and sets Success false; changed=false enables Connect and sets Success
        /// true.
        /// </summary>
        private void DataChanged(bool changed)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    this.DataChanged(changed);
                }));
                return;
            }
            mysqlSettingsSave.Enabled = !changed;
            Success = !changed;
        }

        /// <summary>
        /// Runs on the worker thread and reads Host and Port from the fields for the progress text,
        /// even for MSSQL. Opening then closing a connection is the whole test. Any exception from
        /// the constructor, Open or Close is reported by message and leaves Connect and Success
        /// unchanged.
        /// </summary>
        private void TestConnection(object target)
        {
            var settingsTarget = target as MysqlSettingsTarget;
            if (settingsTarget == null) return;
            settingsTarget.ProgressWindow.SetMarquee(true);
            settingsTarget.ProgressWindow.Begin();
            settingsTarget.ProgressWindow.SetText(String.Format("Connecting to {0}:{1}", Host, Port));
            settingsTarget.ProgressWindow.SetTitle("Connecting");
            switch (_type)
            {
                case "MySQL":
                    using (var mysqlConnection = new MySqlConnection(settingsTarget.Connection))
                    {
                        try
                        {
                            mysqlConnection.Open();
                            mysqlConnection.Close();
                            // The progress window ends first so its modal loop returns.
                            // ShowMessage then blocks this thread until the box is dismissed, so
                            // Connect is enabled only after the user clicks OK.
                            settingsTarget.ProgressWindow.End();
                            ShowMessage("Connection Successful", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            DataChanged(false);
                            return;
                        }
                        catch (Exception ex)
                        {
                            // Wrapped so that a failure while ending the progress window still
                            // lets the error message appear.
                            try
                            {
                                settingsTarget.ProgressWindow.End();
                            }
                            catch { }
                            ShowMessage(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }

                case "MSSQL":
                    using (var sqlConnection = new SqlConnection(settingsTarget.Connection))
                    {
                        try
                        {
                            sqlConnection.Open();
                            sqlConnection.Close();
                            settingsTarget.ProgressWindow.End();
                            ShowMessage("Connection Successful", Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
                            DataChanged(false);
                            return;
                        }
                        catch (Exception ex)
                        {
                            try
                            {
                                settingsTarget.ProgressWindow.End();
                            }
                            catch { }
                            ShowMessage(ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
            }
        }

        /// <summary>
        /// Invoke is synchronous, so a worker calling this waits until the message box closes; the
        /// form is the box's owner.
        /// </summary>
        private void ShowMessage(string p1, string p2, MessageBoxButtons messageBoxButtons, MessageBoxIcon messageBoxIcon)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(delegate
                {
                    this.ShowMessage(p1, p2, messageBoxButtons, messageBoxIcon);
                }));
                return;
            }
            MessageBoxEx.Show(this, p1, p2, messageBoxButtons, messageBoxIcon);
        }

        /// <summary>
        /// Read by the caller after the dialog closes. It starts false and becomes true only after
        /// a successful test with no later edit to database, host, port or user.
        /// </summary>
        public bool Success { get; set; }

        /// <summary>
        /// State object passed through QueueUserWorkItem's single object parameter to
        /// TestConnection.
        /// </summary>
        private class MysqlSettingsTarget
        {
            internal IProgressCallback ProgressWindow { get; set; }

            internal string Connection { get; set; }
        }

        /// <summary>
        /// Flips password masking each time the clear button fires; the event's Cancel flag is left
        /// as it is.
        /// </summary>
        private void mysqlPassword_ButtonClearClick(object sender, CancelEventArgs e)
        {
            this.mysqlPassword.UseSystemPasswordChar = !this.mysqlPassword.UseSystemPasswordChar;
        }

        /// <summary>
        /// Toggles masking and swaps the icon so Toggle_On_24 shows while masked, matching the
        /// designer's starting state.
        /// </summary>
        private void mysqlPassword_ButtonCustomClick(object sender, EventArgs e)
        {
            if (this.mysqlPassword.UseSystemPasswordChar)
            {
                this.mysqlPassword.UseSystemPasswordChar = false;
                this.mysqlPassword.ButtonCustom.Image = global::SyvoVik.Properties.Resources.Toggle_Off_24;
                return;
            }
            this.mysqlPassword.UseSystemPasswordChar = true;
            this.mysqlPassword.ButtonCustom.Image = global::SyvoVik.Properties.Resources.Toggle_On_24;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Connect starts disabled and closes the dialog with OK; Cancel closes it with Cancel.
        /// ControlBox is false, so the title bar shows no close button.
        /// </summary>
        private void InitializeComponent()
        {
            this.mysqlUpdateCancel = new DevComponents.DotNetBar.ButtonX();
            this.mysqlSettingsSave = new DevComponents.DotNetBar.ButtonX();
            this.mysqlTestConnection = new DevComponents.DotNetBar.ButtonX();
            this.mysqlSavePassword = new DevComponents.DotNetBar.Controls.CheckBoxX();
            this.mysqlPassword = new DevComponents.DotNetBar.Controls.MaskedTextBoxAdv();
            this.mysqlUser = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.mysqlPort = new DevComponents.Editors.IntegerInput();
            this.mysqlHost = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.mysqlDatabase = new DevComponents.DotNetBar.Controls.TextBoxX();
            this.portLabel = new DevComponents.DotNetBar.LabelX();
            this.labelX69 = new DevComponents.DotNetBar.LabelX();
            this.labelX68 = new DevComponents.DotNetBar.LabelX();
            this.labelX67 = new DevComponents.DotNetBar.LabelX();
            this.labelX66 = new DevComponents.DotNetBar.LabelX();
            this.optionalLabel = new DevComponents.DotNetBar.LabelX();
            this.optionalPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.mysqlPort)).BeginInit();
            this.SuspendLayout();
            // 
            // mysqlUpdateCancel
            // 
            this.mysqlUpdateCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.mysqlUpdateCancel.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.mysqlUpdateCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.mysqlUpdateCancel.Location = new System.Drawing.Point(12, 187);
            this.mysqlUpdateCancel.Name = "mysqlUpdateCancel";
            this.mysqlUpdateCancel.Size = new System.Drawing.Size(87, 23);
            this.mysqlUpdateCancel.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.mysqlUpdateCancel.TabIndex = 27;
            this.mysqlUpdateCancel.Text = "Cancel";
            // 
            // mysqlSettingsSave
            // 
            this.mysqlSettingsSave.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.mysqlSettingsSave.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.mysqlSettingsSave.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.mysqlSettingsSave.Enabled = false;
            this.mysqlSettingsSave.Location = new System.Drawing.Point(234, 187);
            this.mysqlSettingsSave.Name = "mysqlSettingsSave";
            this.mysqlSettingsSave.Size = new System.Drawing.Size(87, 23);
            this.mysqlSettingsSave.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.mysqlSettingsSave.TabIndex = 26;
            this.mysqlSettingsSave.Text = "Connect";
            // 
            // mysqlTestConnection
            // 
            this.mysqlTestConnection.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.mysqlTestConnection.ColorTable = DevComponents.DotNetBar.eButtonColor.OrangeWithBackground;
            this.mysqlTestConnection.Location = new System.Drawing.Point(105, 187);
            this.mysqlTestConnection.Name = "mysqlTestConnection";
            this.mysqlTestConnection.Size = new System.Drawing.Size(123, 23);
            this.mysqlTestConnection.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.mysqlTestConnection.TabIndex = 25;
            this.mysqlTestConnection.Text = "Test Connection";
            this.mysqlTestConnection.Click += new System.EventHandler(this.mysqlTestConnection_Click);
            // 
            // mysqlSavePassword
            // 
            this.mysqlSavePassword.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.mysqlSavePassword.Checked = true;
            this.mysqlSavePassword.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mysqlSavePassword.CheckValue = "Y";
            this.mysqlSavePassword.Location = new System.Drawing.Point(164, 157);
            this.mysqlSavePassword.Name = "mysqlSavePassword";
            this.mysqlSavePassword.Size = new System.Drawing.Size(100, 23);
            this.mysqlSavePassword.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.mysqlSavePassword.TabIndex = 24;
            this.mysqlSavePassword.Text = "Save Password";
            this.mysqlSavePassword.CheckedChanged += new System.EventHandler(this.mysqlSavePassword_CheckedChanged);
            // 
            // mysqlPassword
            // 
            this.mysqlPassword.BackgroundStyle.Class = "TextBoxBorder";
            this.mysqlPassword.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.mysqlPassword.ButtonCustom.Image = global::SyvoVik.Properties.Resources.Toggle_On_24;
            this.mysqlPassword.ButtonCustom.Visible = true;
            this.mysqlPassword.Location = new System.Drawing.Point(164, 132);
            this.mysqlPassword.Name = "mysqlPassword";
            this.mysqlPassword.Size = new System.Drawing.Size(157, 19);
            this.mysqlPassword.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            this.mysqlPassword.TabIndex = 23;
            this.mysqlPassword.Text = "";
            this.mysqlPassword.UseSystemPasswordChar = true;
            this.mysqlPassword.ButtonClearClick += new System.ComponentModel.CancelEventHandler(this.mysqlPassword_ButtonClearClick);
            this.mysqlPassword.ButtonCustomClick += new System.EventHandler(this.mysqlPassword_ButtonCustomClick);
            this.mysqlPassword.TextChanged += new System.EventHandler(this.mysqlPassword_TextChanged);
            // 
            // mysqlUser
            // 
            this.mysqlUser.Border.Class = "TextBoxBorder";
            this.mysqlUser.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.mysqlUser.Location = new System.Drawing.Point(164, 99);
            this.mysqlUser.Name = "mysqlUser";
            this.mysqlUser.PreventEnterBeep = true;
            this.mysqlUser.Size = new System.Drawing.Size(157, 20);
            this.mysqlUser.TabIndex = 22;
            this.mysqlUser.TextChanged += new System.EventHandler(this.mysqlUser_TextChanged);
            // 
            // mysqlPort
            // 
            this.mysqlPort.BackgroundStyle.Class = "DateTimeInputBackground";
            this.mysqlPort.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.mysqlPort.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.mysqlPort.Location = new System.Drawing.Point(164, 70);
            this.mysqlPort.Name = "mysqlPort";
            this.mysqlPort.Size = new System.Drawing.Size(51, 20);
            this.mysqlPort.TabIndex = 21;
            this.mysqlPort.ValueChanged += new System.EventHandler(this.mysqlPort_ValueChanged);
            // 
            // mysqlHost
            // 
            this.mysqlHost.Border.Class = "TextBoxBorder";
            this.mysqlHost.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.mysqlHost.Location = new System.Drawing.Point(164, 41);
            this.mysqlHost.Name = "mysqlHost";
            this.mysqlHost.PreventEnterBeep = true;
            this.mysqlHost.Size = new System.Drawing.Size(157, 20);
            this.mysqlHost.TabIndex = 20;
            this.mysqlHost.TextChanged += new System.EventHandler(this.mysqlHost_TextChanged);
            // 
            // mysqlDatabase
            // 
            this.mysqlDatabase.Border.Class = "TextBoxBorder";
            this.mysqlDatabase.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.mysqlDatabase.Location = new System.Drawing.Point(164, 12);
            this.mysqlDatabase.Name = "mysqlDatabase";
            this.mysqlDatabase.PreventEnterBeep = true;
            this.mysqlDatabase.Size = new System.Drawing.Size(157, 20);
            this.mysqlDatabase.TabIndex = 19;
            this.mysqlDatabase.TextChanged += new System.EventHandler(this.mysqlDatabase_TextChanged);
            // 
            // portLabel
            // 
            this.portLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.portLabel.Location = new System.Drawing.Point(12, 70);
            this.portLabel.Name = "portLabel";
            this.portLabel.Size = new System.Drawing.Size(75, 23);
            this.portLabel.TabIndex = 18;
            this.portLabel.Text = "Port:";
            // 
            // labelX69
            // 
            this.labelX69.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX69.Location = new System.Drawing.Point(12, 128);
            this.labelX69.Name = "labelX69";
            this.labelX69.Size = new System.Drawing.Size(75, 23);
            this.labelX69.TabIndex = 17;
            this.labelX69.Text = "Password:";
            // 
            // labelX68
            // 
            this.labelX68.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX68.Location = new System.Drawing.Point(12, 12);
            this.labelX68.Name = "labelX68";
            this.labelX68.Size = new System.Drawing.Size(75, 23);
            this.labelX68.TabIndex = 16;
            this.labelX68.Text = "Database:";
            // 
            // labelX67
            // 
            this.labelX67.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX67.Location = new System.Drawing.Point(12, 99);
            this.labelX67.Name = "labelX67";
            this.labelX67.Size = new System.Drawing.Size(75, 23);
            this.labelX67.TabIndex = 15;
            this.labelX67.Text = "User Name:";
            // 
            // labelX66
            // 
            this.labelX66.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX66.Location = new System.Drawing.Point(12, 41);
            this.labelX66.Name = "labelX66";
            this.labelX66.Size = new System.Drawing.Size(120, 23);
            this.labelX66.TabIndex = 14;
            this.labelX66.Text = "Host Name/IP Address:";
            // 
            // optionalLabel
            // 
            this.optionalLabel.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.optionalLabel.Location = new System.Drawing.Point(221, 69);
            this.optionalLabel.Name = "optionalLabel";
            this.optionalLabel.Size = new System.Drawing.Size(75, 23);
            this.optionalLabel.TabIndex = 28;
            this.optionalLabel.Text = "Optional";
            // 
            // optionalPanel
            // 
            this.optionalPanel.BackColor = System.Drawing.Color.Transparent;
            this.optionalPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.optionalPanel.Location = new System.Drawing.Point(148, 67);
            this.optionalPanel.Name = "optionalPanel";
            this.optionalPanel.Size = new System.Drawing.Size(180, 29);
            this.optionalPanel.TabIndex = 29;
            // 
            // MySqlSettings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BottomLeftCornerSize = 0;
            this.BottomRightCornerSize = 0;
            this.ClientSize = new System.Drawing.Size(340, 215);
            this.ControlBox = false;
            this.Controls.Add(this.optionalLabel);
            this.Controls.Add(this.mysqlUpdateCancel);
            this.Controls.Add(this.mysqlSettingsSave);
            this.Controls.Add(this.mysqlTestConnection);
            this.Controls.Add(this.mysqlSavePassword);
            this.Controls.Add(this.mysqlPassword);
            this.Controls.Add(this.mysqlUser);
            this.Controls.Add(this.mysqlPort);
            this.Controls.Add(this.mysqlHost);
            this.Controls.Add(this.mysqlDatabase);
            this.Controls.Add(this.portLabel);
            this.Controls.Add(this.labelX69);
            this.Controls.Add(this.labelX68);
            this.Controls.Add(this.labelX67);
            this.Controls.Add(this.labelX66);
            this.Controls.Add(this.optionalPanel);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "MySqlSettings";
            this.Text = "MySQLSettings";
            this.TopLeftCornerSize = 0;
            this.TopRightCornerSize = 0;
            ((System.ComponentModel.ISupportInitialize)(this.mysqlPort)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
