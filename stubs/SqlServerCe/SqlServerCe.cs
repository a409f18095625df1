// Stand-in for SQL Server Compact (System.Data.SqlServerCe), which no registry serves: the
// engine, connection, command and parameter classes the program uses, handing on to SQLite through
// Mono.Data.Sqlite. "Data Source=|DataDirectory|\x.sdf" resolves against the AppDomain's
// DataDirectory value and names an SQLite file; "Encrypt Database" and "Password" are accepted
// and not applied (the file is not encrypted). As with SQL Server Compact, opening a missing file
// fails and SqlCeEngine.CreateDatabase makes a new one; a duplicate in a unique column is reported
// in SQL Server Compact's words.
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Linq;
using Mono.Data.Sqlite;

namespace System.Data.SqlServerCe
{
    /// <summary>
    /// Each class wraps a Mono.Data.Sqlite object and passes its work on to it. SqlCeEngine and the
    /// ConnectionString setter turn a connection string into a file path through DataSourceFile.
    /// SqlCeCommand keeps its own parameter list and copies it onto its SQLite command before every
    /// execute call.
    /// </summary>
    public class SqlCeEngine
    {
        private readonly string _connectionString;

        public SqlCeEngine(string connectionString)
        {
            _connectionString = connectionString;
        }

        public void CreateDatabase()
        {
            var file = SqlCeConnection.DataSourceFile(_connectionString);
            if (File.Exists(file))
                throw new IOException("The database file already exists: " + file);
            SqliteConnection.CreateFile(file);
        }
    }

    public class SqlCeConnection : DbConnection
    {
        private string _connectionString;

        public SqlCeConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        internal SqliteConnection Inner { get; private set; }

        public override string ConnectionString
        {
            get => _connectionString;
            set
            {
                _connectionString = value;
                Inner = new SqliteConnection("Data Source=" + DataSourceFile(value) + ";FailIfMissing=True");
            }
        }

        /// <summary>The file named by "Data Source", with |DataDirectory| resolved.</summary>
        public static string DataSourceFile(string connectionString)
        {
            var source = connectionString.Split(';')
                .Select(part => part.Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2 && pair[0].Trim().Equals("Data Source", StringComparison.OrdinalIgnoreCase))
                .Select(pair => pair[1].Trim()).FirstOrDefault() ?? "";
            var directory = AppDomain.CurrentDomain.GetData("DataDirectory") as string ?? AppDomain.CurrentDomain.BaseDirectory;
            source = source.Replace("|DataDirectory|", directory + Path.DirectorySeparatorChar).Replace('\\', Path.DirectorySeparatorChar);
            return Path.GetFullPath(source);
        }

        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Close() => Inner.Close();
        public override void Open() => Inner.Open();
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => Inner.BeginTransaction(isolationLevel);
        protected override DbCommand CreateDbCommand() => new SqlCeCommand(null, this);

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCeParameter : DbParameter
    {
        public SqlCeParameter(string parameterName, SqlDbType dbType)
        {
            ParameterName = parameterName;
            SqlDbType = dbType;
        }

        public SqlCeParameter(string parameterName, SqlDbType dbType, int size)
            : this(parameterName, dbType)
        {
            Size = size;
        }

        public SqlCeParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public SqlDbType SqlDbType { get; set; }
        public override DbType DbType { get; set; }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get; set; }
        public override int Size { get; set; }
        public override string SourceColumn { get; set; }
        public override bool SourceColumnNullMapping { get; set; }
        public override object Value { get; set; }
        public override void ResetDbType() { }
    }

    public class SqlCeCommand : DbCommand
    {
        private readonly SqliteCommand _inner = new SqliteCommand();
        private SqlCeConnection _connection;

        public SqlCeCommand(string commandText, SqlCeConnection connection)
        {
            CommandText = commandText;
            Connection = connection;
        }

        public new SqlCeParameterCollection Parameters { get; } = new SqlCeParameterCollection();

        public override string CommandText { get => _inner.CommandText; set => _inner.CommandText = value; }
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get => _connection;
            set
            {
                _connection = (SqlCeConnection)value;
                _inner.Connection = _connection?.Inner;
            }
        }

        protected override DbParameterCollection DbParameterCollection => Parameters;
        protected override DbTransaction DbTransaction { get => _inner.Transaction; set => _inner.Transaction = (SqliteTransaction)value; }
        public override void Cancel() => _inner.Cancel();
        protected override DbParameter CreateDbParameter() => new SqlCeParameter(null, null);
        public override void Prepare() { }

        /// <summary>Copies the parameters over to the SQLite command before it runs.</summary>
        private SqliteCommand Bound()
        {
            _inner.Parameters.Clear();
            foreach (DbParameter p in Parameters)
            {
                // Only the name and the value reach SQLite, so SqlDbType, DbType, Size and
                // Direction are all ignored. Also, in SQL Server Compact setting SqlDbType or
                // DbType changes the other, but in this stub they are two separate stored
                // properties.
                _inner.Parameters.Add(new SqliteParameter(p.ParameterName, p.Value ?? DBNull.Value));
            }
            return _inner;
        }

        public override int ExecuteNonQuery()
        {
            try
            {
                return Bound().ExecuteNonQuery();
            }
            catch (SqliteException e) when (e.ErrorCode == SQLiteErrorCode.Constraint && e.Message.Contains("UNIQUE"))
            {
                // SQL Server Compact reports this as a SqlCeException. This stub throws a
                // DataException instead, with the SqliteException as the inner exception, and
                // DataException does not derive from DbException, so code that catches either of
                // those types misses it.
                throw new DataException("A duplicate value cannot be inserted into a unique index.", e);
            }
        }

        public override object ExecuteScalar() => Bound().ExecuteScalar();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Bound().ExecuteReader(behavior);

        protected override void Dispose(bool disposing)
        {
            if (disposing) _inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCeParameterCollection : DbParameterCollection
    {
        private readonly Collections.Generic.List<DbParameter> _items = new Collections.Generic.List<DbParameter>();

        public SqlCeParameter Add(SqlCeParameter parameter)
        {
            _items.Add(parameter);
            return parameter;
        }

        public SqlCeParameter Add(string parameterName, SqlDbType dbType) => Add(new SqlCeParameter(parameterName, dbType));

        public override int Add(object value) { _items.Add((DbParameter)value); return _items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => _items.Clear();
        public override bool Contains(object value) => _items.Contains((DbParameter)value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((Collections.ICollection)_items).CopyTo(array, index);
        public override int Count => _items.Count;
        public override Collections.IEnumerator GetEnumerator() => _items.GetEnumerator();
        protected override DbParameter GetParameter(int index) => _items[index];
        protected override DbParameter GetParameter(string parameterName) => _items[IndexOf(parameterName)];
        public override int IndexOf(object value) => _items.IndexOf((DbParameter)value);
        public override int IndexOf(string parameterName) => _items.FindIndex(p => p.ParameterName == parameterName);
        public override void Insert(int index, object value) => _items.Insert(index, (DbParameter)value);
        public override bool IsFixedSize => false;
        public override bool IsReadOnly => false;
        public override bool IsSynchronized => false;
        public override void Remove(object value) => _items.Remove((DbParameter)value);
        public override void RemoveAt(int index) => _items.RemoveAt(index);
        public override void RemoveAt(string parameterName) => _items.RemoveAt(IndexOf(parameterName));
        protected override void SetParameter(int index, DbParameter value) => _items[index] = value;
        protected override void SetParameter(string parameterName, DbParameter value) => _items[IndexOf(parameterName)] = value;
        public override object SyncRoot => _items;
    }
}
