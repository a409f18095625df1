/*
 * Appends audit events and saved data records to a SQL Server Compact store and reads them back as
 * DataTables. The store path is worked out from DataDirectory on each call, so setting it later
 * moves later calls to another file. Write, Read and Backup share one static lock. Write and Read
 * first create the file and both tables if the file is missing. Write and Backup report failure
 * only by returning false, while Read lets exceptions reach the caller.
 */
using System;
using System.Data;
using System.Data.SqlServerCe;
using System.IO;
using SyvoVik;
using SyvoVik.Part11;

namespace AlvoTo.Part11
{
    /// <summary>
    /// The audit trail: every event (user, time, text, type, guid) and every saved data record with
    /// its hash, kept in the database AuditTrail.sdf in the data directory (tables Events and Data).
    /// The store is made on the first write. Writes from several threads are taken one at a time.
    /// </summary>
    public class AuditTrail : IAuditTrail
    {
        public const string StoreName = "AuditTrail.sdf";

        /// <summary>
        /// Static, so a single lock serialises store access across every instance in the process,
        /// even instances with different data directories.
        /// </summary>
        private static readonly object Sync = new object();
        private string _dataDirectory;

        /// <summary>
        /// Unless set, the data directory is the one the start gave the application domain.
        /// </summary>
        public string DataDirectory
        {
            // Falls back in order: the value that was set, then the application domain's
            // DataDirectory entry if it is a string, then the base directory.
            get { return _dataDirectory ?? AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory; }
            set { _dataDirectory = value; }
        }

        private string ConnectionString
        {
            // For example, a directory of C:\Lab gives Data Source=C:\Lab\AuditTrail.sdf.
            get { return "Data Source=" + Path.Combine(DataDirectory, StoreName); }
        }

        public bool WriteEvent(string userId, DateTime time, string description, string type, Guid guid)
        {
            // Null text arguments are stored as empty strings, and the time is stored as the
            // caller gave it.
            return Write("INSERT INTO Events([UserID],[Time],[Description],[Type],[Guid]) values(@userID,@time,@description,@type,@guid)",
                new SqlCeParameter("@userID", userId ?? ""),
                new SqlCeParameter("@time", time),
                new SqlCeParameter("@description", description ?? ""),
                new SqlCeParameter("@type", type ?? ""),
                new SqlCeParameter("@guid", guid));
        }

        public bool WriteData(string userId, string userName, SaveRecord record, string hash)
        {
            // Unlike WriteEvent, the stored time is read from the clock at this call rather than
            // passed in.
            return Write("INSERT INTO Data([UserID],[User Name],[Time],[Guid],[Sample ID],[File],[Raw File],[Hash]) values(@userID,@userName,@time,@guid,@sample,@file,@rawFile,@hash)",
                new SqlCeParameter("@userID", userId ?? ""),
                new SqlCeParameter("@userName", userName ?? ""),
                new SqlCeParameter("@time", DateTime.Now),
                new SqlCeParameter("@guid", record.SrGuid),
                new SqlCeParameter("@sample", record.SrSampleID ?? ""),
                new SqlCeParameter("@file", record.SrFileName ?? ""),
                new SqlCeParameter("@rawFile", record.RawFile ?? ""),
                new SqlCeParameter("@hash", hash ?? ""));
        }

        /// <summary>Copies the store to fileName, replacing a file of that name.</summary>
        public bool Backup(string fileName)
        {
            try
            {
                lock (Sync)
                {
                    // Backup does not create a missing store, so File.Copy throws and the method
                    // returns false. Holding the lock stops a write from changing the file during
                    // the copy.
                    File.Copy(Path.Combine(DataDirectory, StoreName), fileName, true);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>The events, oldest first, for the audit trail tab.</summary>
        public DataTable ReadEvents()
        {
            return Read("SELECT [UserID],[Time],[Description],[Type],[Guid] FROM Events ORDER BY [Time]");
        }

        /// <summary>The data records with their hashes, oldest first.</summary>
        public DataTable ReadData()
        {
            return Read("SELECT [UserID],[User Name],[Time],[Guid],[Sample ID],[File],[Raw File],[Hash] FROM Data ORDER BY [Time]");
        }

        private bool Write(string sql, params SqlCeParameter[] parameters)
        {
            try
            {
                lock (Sync)
                {
                    // Runs inside the lock so two first writes cannot both find the file missing
                    // and both try to create it.
                    CreateStore();
                    using (var con = new SqlCeConnection(ConnectionString))
                    using (var cmd = new SqlCeCommand(sql, con))
                    {
                        foreach (var parameter in parameters)
                            cmd.Parameters.Add(parameter);
                        con.Open();
                        cmd.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // A failure anywhere from store creation to the insert is reported only as false,
                // and the exception is dropped.
                return false;
            }
        }

        private DataTable Read(string sql)
        {
            var table = new DataTable();
            // Read has no catch, so unlike Write, a failure to create, open or query the store
            // throws to the caller.
            lock (Sync)
            {
                CreateStore();
                using (var con = new SqlCeConnection(ConnectionString))
                using (var cmd = new SqlCeCommand(sql, con))
                {
                    con.Open();
                    using (var reader = cmd.ExecuteReader())
                        table.Load(reader);
                }
            }
            return table;
        }

        private void CreateStore()
        {
            // Only the file's existence is checked, so an existing file is used as it is and its
            // tables are not checked.
            if (File.Exists(Path.Combine(DataDirectory, StoreName)))
                return;
            // Creates the folder and any missing parents, and does nothing if it already exists.
            Directory.CreateDirectory(DataDirectory);
            new SqlCeEngine(ConnectionString).CreateDatabase();
            using (var con = new SqlCeConnection(ConnectionString))
            {
                con.Open();
                foreach (var sql in new[]
                {
                    "CREATE TABLE Events ([UserID] nvarchar(256), [Time] datetime NOT NULL, [Description] ntext, [Type] nvarchar(100), [Guid] uniqueidentifier)",
                    "CREATE TABLE Data ([UserID] nvarchar(256), [User Name] nvarchar(256), [Time] datetime NOT NULL, [Guid] uniqueidentifier, [Sample ID] nvarchar(256), [File] nvarchar(1024), [Raw File] nvarchar(1024), [Hash] nvarchar(256))"
                })
                {
                    using (var cmd = new SqlCeCommand(sql, con))
                        cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
