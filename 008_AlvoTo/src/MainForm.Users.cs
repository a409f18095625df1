using System;
using System.Data;
using System.Data.SqlServerCe;
using System.Security.Principal;
using System.Windows.Forms;
using Cassandra.Framework.Cryptography.Core;
using DevComponents.DotNetBar;

namespace AlvoTo
{
    /// <summary>
    /// The users tab in Part 11 mode: the grid of current users bound to usersBindingSource, editing
    /// a user, checking a password reset, and password ageing after a login.
    /// </summary>
    public partial class MainForm
    {
        /// <summary>A password older than this has to be changed at the next login.</summary>
        private const int PasswordAgeDays = 90;

        private readonly string _dbConnection = Part11.UserDatabase.ConnectionString;
        private string _adminPassword = "";

        /// <summary>
        /// Loads the current users (OldData = 0) into usersBindingSource, keeping the selected user
        /// selected. On first use the user database is made when there is none.
        /// </summary>
        private void SetUsersData()
        {
            try
            {
                if (!Part11.UserDatabase.Exists && Properties.Settings.Default.FirstUse)
                {
                    Part11.UserDatabase.Create();
                    _auditTrail.WriteEvent("System Admin", DateTime.Now, "User database created", "User", Guid.Empty);
                }

                var table = new DataTable("Users");
                using (var con = new SqlCeConnection(_dbConnection))
                {
                    using (var cmd = new SqlCeCommand("SELECT * FROM Users WHERE Users.OldData = @oldData", con))
                    {
                        cmd.Parameters.Add("@oldData", SqlDbType.Bit).Value = 0;
                        con.Open();
                        using (var reader = cmd.ExecuteReader())
                        {
                            table.Load(reader);
                        }
                    }
                }
                // A user added on the tab starts as a user with no password, who cannot log in
                // until an administrator resets the password.
                table.Columns["Role"].DefaultValue = (int)Part11.Login.Roles.User;
                table.Columns["Password"].DefaultValue = "";
                table.Columns["OldData"].DefaultValue = false;
                // The database keeps the UserIDs unique: AddUser tells the user of one used already.
                table.Constraints.Clear();

                var current = usersBindingSource.Current as DataRowView;
                var currentID = current == null ? null : current["UserID"] as string;
                usersBindingSource.DataSource = table;
                if (currentID != null)
                {
                    usersBindingSource.Position = Math.Max(0, usersBindingSource.Find("UserID", currentID));
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false, true);
            }
        }

        /// <summary>
        /// Writes the edited user: a user added on the tab is inserted, an existing one gets the
        /// name and role of the text boxes (the administrator keeps the administrator role).
        /// </summary>
        private void SaveUserData()
        {
            var row = (DataRowView)usersBindingSource.Current;
            if (row == null)
                return;

            var oldRole = Convert.ToInt32(row["Role"]);
            var newRole = oldRole == (int)Part11.Login.Roles.Administrator
                ? oldRole
                : userRoleComboBox.SelectedIndex == 0 ? (int)Part11.Login.Roles.Manager : (int)Part11.Login.Roles.User;

            if (row.IsNew || row.Row.RowState == DataRowState.Added)
            {
                var userID = row["UserID"] as string;
                var userName = userNameTextBox.Text;
                if (string.IsNullOrEmpty(userID) || string.IsNullOrEmpty(userName))
                {
                    MessageBoxEx.Show("A new user needs a UserID and a User Name", "Invalid user details", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                row["User Name"] = userName;
                row["Role"] = newRole;
                row.EndEdit();
                usersBindingSource.EndEdit();
                AddUser(userID, userName, newRole, "", DateTime.Now.AddYears(-10));
                // AddUser takes the row off the grid when the database refused it.
                if (row.Row.RowState != DataRowState.Detached)
                {
                    _auditTrail.WriteEvent(_login.UserID, DateTime.Now, string.Format("{0} added User [{1},{2},{3}]", _login.UserName, userID, userName, newRole), "User", Guid.Empty);
                    SetUsersData();
                }
                return;
            }

            var previousID = (string)row["UserID"];
            var oldName = (string)row["User Name"];
            var newID = string.IsNullOrEmpty(userIDTextBox.Text) ? previousID : userIDTextBox.Text;
            var newName = userNameTextBox.Text;
            if (newID == previousID && newName == oldName && newRole == oldRole)
                return;

            var descr = string.Format("{0} changed User [{1},{2},{3}] to [{4},{5},{6}]", _login.UserName, previousID, oldName, oldRole, newID, newName, newRole);
            UpdateUserData(newID, newName, newRole, previousID, descr);
        }

        /// <summary>
        /// Under Mono the Windows administrator role is membership of the Unix group root.
        /// </summary>
        private bool IsAdministrator()
        {
            return new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>
        /// After a successful login in Part 11 mode: a password set more than PasswordAgeDays ago (a
        /// reset one is dated ten years back) has to be changed before the user goes on; a user who
        /// does not change it is logged out.
        /// </summary>
        private void CheckPasswordAging()
        {
            if (!_part11Compliant || _login == null || _login.DialogResult != DialogResult.OK || _login.SetDate.AddDays(PasswordAgeDays) > DateTime.Now)
                return;

            MessageBoxEx.Show("Your password has expired and must be changed", "Password Expired", MessageBoxButtons.OK, MessageBoxIcon.Information);
            var resetPasswordForm = new Part11.ResetPasswordForm(_login.Password, _login.UserID, _login.UserName);
            if (resetPasswordForm.ShowDialog(this) == DialogResult.OK)
            {
                UpdatePassword(resetPasswordForm.NewPassWord, DateTime.Now, _login.UserID);
                _login.Password = resetPasswordForm.NewPassWord;
                _login.SetDate = DateTime.Now;
                _auditTrail.WriteEvent(_login.UserID, DateTime.Now, string.Format("{0} changed their expired password", _login.UserName), "User", Guid.Empty);
            }
            else
            {
                _auditTrail.WriteEvent(_login.UserID, DateTime.Now, string.Format("{0} did not change their expired password", _login.UserName), "User", Guid.Empty);
                Logout();
            }
        }

        /// <summary>
        /// The reset password can be written once the administrator's password is right and the
        /// new password is given twice the same; with showMessage the reason it can't is shown.
        /// </summary>
        private void CheckPasswordUpdateButtonStatus(bool showMessage)
        {
            string problem = null;
            if (HashBuilder.Create(HashAlgorithmType.Sha256).ComputeHash(adminPasswordTextBox.Text) != _adminPassword)
                problem = "The administrator password is not correct";
            else if (string.IsNullOrEmpty(newPasswordTextBox1.Text))
                problem = "Enter the new password";
            else if (newPasswordTextBox1.Text != newPasswordTextBox2.Text)
                problem = "The new passwords do not match";

            updatePasswordButton.Enabled = problem == null;
            if (showMessage && problem != null)
            {
                MessageBoxEx.Show(problem, "Reset Password", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }
    }
}
