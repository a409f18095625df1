using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;

namespace AlvoTo.Part11
{
    /// <summary>
    /// The Part 11 user database BelvoniaDB#1.sdf in the data directory (|DataDirectory|): table
    /// Users with [UserID] (unique), [User Name], [Role] (0 administrator, 1 manager, 2 user),
    /// [Password] (SHA-256 hash, hex), [DateSet] (when the password was set) and [OldData] (1 for a
    /// deleted user), in the column order the login reads them by.
    /// </summary>
    public static class UserDatabase
    {
        public const string FileName = "BelvoniaDB#1.sdf";

        /// <summary>The user ID of the administrator a new database starts with; first-use setup replaces it.</summary>
        public const string FirstAdministrator = "Administrator";

        public static string ConnectionString
        {
            get { return string.Format("Data Source=|DataDirectory|\\{0};Encrypt Database=True;Password={1};Persist Security Info = false;", FileName, "<database-password>"); }
        }

        public static bool Exists
        {
            get { return File.Exists(Path.Combine((string)AppDomain.CurrentDomain.GetData("DataDirectory"), FileName)); }
        }

        /// <summary>
        /// Makes the database with its table and one administrator, who has no password yet (so
        /// cannot log in) and a password date ten years back (so has to change it at once).
        /// </summary>
        public static void Create()
        {
            new SqlCeEngine(ConnectionString).CreateDatabase();
            using (var con = new SqlCeConnection(ConnectionString))
            {
                con.Open();
                using (var cmd = new SqlCeCommand("CREATE TABLE Users ([UserID] nvarchar(20) NOT NULL UNIQUE, [User Name] nvarchar(100) NOT NULL, [Role] int NOT NULL, [Password] nvarchar(256) NOT NULL, [DateSet] datetime, [OldData] bit NOT NULL)", con))
                {
                    cmd.ExecuteNonQuery();
                }
                using (var cmd = new SqlCeCommand("INSERT INTO Users([UserID],[User Name],[Role],[Password],[DateSet],[OldData]) values(@userID,@userName,@role,@password,@dateset,@oldData)", con))
                {
                    cmd.Parameters.Add("@userID", SqlDbType.NVarChar).Value = FirstAdministrator;
                    cmd.Parameters.Add("@userName", SqlDbType.NVarChar).Value = "Administrator";
                    cmd.Parameters.Add("@role", SqlDbType.Int).Value = (int)Login.Roles.Administrator;
                    cmd.Parameters.Add("@password", SqlDbType.NVarChar).Value = "";
                    cmd.Parameters.Add("@dateset", SqlDbType.DateTime).Value = DateTime.Now.AddYears(-10);
                    cmd.Parameters.Add("@oldData", SqlDbType.Bit).Value = false;
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
