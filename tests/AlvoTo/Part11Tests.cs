/*
 * Drives the first-use setup, login and password-change forms against a fresh user database, and
 * checks what the audit trail stores and what its backup copies. The constructor points the
 * AppDomain's DataDirectory setting at a new temporary directory, and Dispose restores the old
 * value and deletes the directory. SetUpAdministrator fills the first-use form and writes its
 * results with SQL. LogIn and AnswerMessageBoxes type into a form, click it and collect the
 * captions of the message boxes that appear, closing them from a timer. Run executes one
 * parameterised statement on its own connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AlvoTo.Part11;
using SyvoVik;
using Xunit;
using static Tests.AlvoTo.FormControls;

namespace Tests.AlvoTo
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time, which these need because they change
    /// the AppDomain-wide DataDirectory and open forms.
    /// </summary>
    [Collection("Windows")]
    public class Part11Tests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for every fact, so each test gets its own empty directory.
        /// </summary>
        private readonly string _directory = Path.Combine(Path.GetTempPath(), "p11-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Read before the constructor overwrites it so Dispose can put it back; it can be null if
        /// nothing set it.
        /// </summary>
        private readonly object _dataDirectory = AppDomain.CurrentDomain.GetData("DataDirectory");

        public Part11Tests()
        {
            Directory.CreateDirectory(_directory);
            AppDomain.CurrentDomain.SetData("DataDirectory", _directory);
        }

        public void Dispose()
        {
            // Restored first, so a failing delete still leaves the setting as it was.
            AppDomain.CurrentDomain.SetData("DataDirectory", _dataDirectory);
            Directory.Delete(_directory, true);
        }

        [Fact]
        public void FirstUseStoresTheAdministratorWhomTheLoginLetsInOnlyWithHisPassword()
        {
            var audit = new AuditTrail();
            SetUpAdministrator("labadmin", "Secret-1", _directory);

            using (var login = new Login(audit, true))
            {
                login.Show();
                // Three wrong tries are each refused with a message and the login stays open.
                for (var i = 0; i < 3; i++)
                {
                    // A wrong password gives exactly one message box captioned "Login Failed".
                    Assert.Equal(new[] { "Login Failed" }, LogIn(login, "labadmin", "Secret-2"));
                    Assert.NotEqual(DialogResult.OK, login.DialogResult);
                }

                // No message box at all means the right password was accepted.
                Assert.Empty(LogIn(login, "labadmin", "Secret-1"));
                Assert.Equal(DialogResult.OK, login.DialogResult);
                Assert.Equal(("labadmin", Login.Roles.Administrator), (login.UserID, login.UserRole));
                // Set at first use ten years back, so the password has to be changed at once.
                Assert.True(login.SetDate < DateTime.Now.AddYears(-9));
            }

            // Only the Description column is kept, in the order ReadEvents returns the rows.
            var events = audit.ReadEvents().Rows.Cast<DataRow>().Select(row => (string)row["Description"]).ToList();
            // Compared whole, leading space included, so exactly one event per refused try.
            Assert.Equal(3, events.Count(e => e == " Failed Login using UserID=labadmin"));
            Assert.Contains(events, e => e.EndsWith(" Logged in. Attempts = 0"));
        }

        [Fact]
        public void ResetPasswordFormTakesOnlyTheCurrentPasswordAndTheLoginThenTheNewOne()
        {
            SetUpAdministrator("labadmin", "Secret-1", _directory);
            // Declared outside the using blocks because the database is written after both forms
            // are disposed.
            string newPassword;
            using (var login = new Login(new AuditTrail(), true))
            {
                login.Show();
                Assert.Empty(LogIn(login, "labadmin", "Secret-1"));
                // As the password ageing check hands the logged-in user to the form.
                using (var form = new ResetPasswordForm(login.Password, login.UserID, login.UserName))
                {
                    form.Show();
                    // Both new-password boxes match, so the only reason left for refusal is the
                    // wrong current password.
                    Type(form, "oldPasswordTextBox", "Secret-9");
                    Type(form, "newPasswordTextBox1", "Secret-2");
                    Type(form, "newPasswordTextBox2", "Secret-2");
                    Assert.Equal(new[] { "Change Password" }, AnswerMessageBoxes(() => Click(form, "okButton")));
                    Assert.NotEqual(DialogResult.OK, form.DialogResult);

                    // Only the current password is retyped; both new-password boxes still hold
                    // "Secret-2".
                    Type(form, "oldPasswordTextBox", "Secret-1");
                    Assert.Empty(AnswerMessageBoxes(() => Click(form, "okButton")));
                    Assert.Equal(DialogResult.OK, form.DialogResult);
                    // Read while the form is alive and written to the database unchanged below.
                    newPassword = form.NewPassWord;
                }
            }
            // Written as the main window writes it.
            Run("UPDATE Users SET [Password]= @NewPassword, [DateSet]=@NewDate WHERE [UserID]= @ID",
                ("@NewPassword", newPassword), ("@NewDate", DateTime.Now), ("@ID", "labadmin"));

            // A new Login reads the updated row, so the old password must now fail and the new one
            // pass.
            using (var login = new Login(new AuditTrail(), true))
            {
                login.Show();
                Assert.Single(LogIn(login, "labadmin", "Secret-1"));
                Assert.Empty(LogIn(login, "labadmin", "Secret-2"));
                Assert.Equal(DialogResult.OK, login.DialogResult);
            }
        }

        [Fact]
        public void AuditTrailKeepsEventsAndDataRecordsAndBackupCopiesThem()
        {
            // This store lives in its own subfolder, apart from the AppDomain DataDirectory the
            // user database uses.
            var audit = new AuditTrail { DataDirectory = Path.Combine(_directory, "audit") };
            var group = Guid.NewGuid();
            var record = new SaveRecord { SrGuid = Guid.NewGuid(), SrSampleID = "S1", SrFileName = "run.idfs", RawFile = "run.irbd" };
            var time = new DateTime(2024, 5, 6, 7, 8, 9);

            Assert.True(audit.WriteEvent("labadmin", time, "Opened Analysis Group g1", "data", group));
            Assert.True(audit.WriteData("labadmin", "Lab Admin", record, "0123abcd"));
            var backup = Path.Combine(_directory, "backup");
            Directory.CreateDirectory(backup);
            // Named with StoreName so an AuditTrail pointed at the backup folder finds the copy.
            Assert.True(audit.Backup(Path.Combine(backup, AuditTrail.StoreName)));
            // Written after the backup, so it must reach the original store but not the copy:
            // Single below and the count of 2 at the end check both sides.
            audit.WriteEvent("labadmin", time.AddSeconds(1), "Exported Analysis Group", "user", group);

            var copy = new AuditTrail { DataDirectory = backup };
            var e = copy.ReadEvents().Rows.Cast<DataRow>().Single();
            // All five columns come back as written, including the exact DateTime.
            Assert.Equal(("labadmin", time, "Opened Analysis Group g1", "data", group),
                ((string)e["UserID"], (DateTime)e["Time"], (string)e["Description"], (string)e["Type"], (Guid)e["Guid"]));
            var d = copy.ReadData().Rows.Cast<DataRow>().Single();
            Assert.Equal(("labadmin", "Lab Admin", record.SrGuid, "S1", "0123abcd"),
                ((string)d["UserID"], (string)d["User Name"], (Guid)d["Guid"], (string)d["Sample ID"], (string)d["Hash"]));
            Assert.Equal(2, audit.ReadEvents().Rows.Count);
        }

        /// <summary>
        /// A new user database, with the administrator's user ID and password from the first-use
        /// form written as the main window's first-time setup writes them.
        /// </summary>
        internal static void SetUpAdministrator(string userID, string password, string directory)
        {
            // The database must exist before OK, because both updates below change rows in it.
            UserDatabase.Create();
            using (var form = new AdminSetupForm())
            {
                form.Show();
                Type(form, "userIdTextBox", userID);
                Type(form, "passwordTextBox1", password);
                Type(form, "passwordTextBox2", password);
                Type(form, "dataDirectoryTextBox", Path.Combine(directory, "data"));
                Click(form, "okButton");
                // OK means the form accepted the entries; a refusal would leave the updates below
                // acting on an unready form.
                Assert.Equal(DialogResult.OK, form.DialogResult);

                // The password is set while the row still has the FirstAdministrator ID; renaming
                // first would make this WHERE match nothing. DateSet ten years back makes the
                // login see an aged password.
                Run("UPDATE Users SET [Password]= @NewPassword, [DateSet]=@NewDate WHERE [UserID]= @ID",
                    ("@NewPassword", form.Password), ("@NewDate", DateTime.Now.AddYears(-10)), ("@ID", UserDatabase.FirstAdministrator));
                Run("UPDATE Users SET [UserID]= @NewID WHERE [UserID]= @ID", ("@NewID", form.UserID), ("@ID", UserDatabase.FirstAdministrator));
            }
        }

        /// <summary>Types the user ID and password and logs in; gives the captions of the messages shown.</summary>
        internal static List<string> LogIn(Login login, string userID, string password)
        {
            Type(login, "username", userID);
            Type(login, "password", password);
            // Captions come back in the order the boxes were closed; an empty list means no
            // message appeared.
            return AnswerMessageBoxes(() => Click(login, "buttonX2"));
        }

        private static void Run(string sql, params (string Name, object Value)[] parameters)
        {
            // Each call opens and disposes its own connection, so nothing stays open between
            // steps.
            using (var con = new SqlCeConnection(UserDatabase.ConnectionString))
            using (var cmd = new SqlCeCommand(sql, con))
            {
                // Names must match the @ placeholders in the SQL; values are passed as object.
                foreach (var (name, value) in parameters)
                    cmd.Parameters.Add(new SqlCeParameter(name, value));
                con.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>Closes the message boxes shown while the action runs and gives their captions.</summary>
        private static List<string> AnswerMessageBoxes(Action action)
        {
            var captions = new List<string>();
            // Snapshot of the forms already open, the form under test included, so the timer
            // closes only what the action opens.
            var open = Application.OpenForms.Cast<Form>().ToList();
            // A Windows Forms timer ticks on the UI thread, so it fires only while a modal box
            // pumps messages inside the action; every 50 ms it closes each new form.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (sender, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Except(open).ToList())
                    {
                        captions.Add(box.Text);
                        box.Close();
                    }
                };
                timer.Start();
                // Runs synchronously; a box shown after it returns is not seen, because the timer
                // is disposed on leaving the using block.
                action();
            }
            return captions;
        }
    }
}
