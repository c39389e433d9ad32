// Stand-in for the Access database, since Mono does not implement OleDb: the OleDb classes that DapperHelper opens,
// compiled into SoluzioniWS when it is not built on Windows. The data is in the SQLite file that the connection
// string's Data Source names (Mono.Data.Sqlite; Soluzioni.sql beside this file creates it). Each command turns
// this program's Access SQL and values into SQLite's: positional ? parameters, SELECT TOP n, '' & x, Year(), and
// dates (DateTime values and the dates that the code writes as text in the current culture) kept as ISO text,
// and the column names of parenthesised joins.
using System.Data.Common;
using System.Globalization;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public class OleDbConnection : DbConnection
    {
        internal readonly SqliteConnection Sqlite;

        static OleDbConnection()
        {
            SqliteFunction.RegisterFunction(typeof(Year));
        }

        public OleDbConnection(string connectionString)
        {
            var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
            // Only Data Source is carried over, so Provider and every other key of the connection
            // string are dropped; OleDb hands them to the named provider.
            Sqlite = new SqliteConnection("Data Source=" + builder["Data Source"]);
        }

        public override string ConnectionString { get => Sqlite.ConnectionString; set => Sqlite.ConnectionString = value; }
        public override string Database => Sqlite.Database;
        public override string DataSource => Sqlite.DataSource;
        public override string ServerVersion => Sqlite.ServerVersion;
        public override ConnectionState State => Sqlite.State;

        public override void ChangeDatabase(string databaseName) => Sqlite.ChangeDatabase(databaseName);
        public override void Open() => Sqlite.Open();
        public override void Close() => Sqlite.Close();

        // Mono.Data.Sqlite takes only Serializable and ReadCommitted.
        public new OleDbTransaction BeginTransaction(IsolationLevel isolationLevel) => new OleDbTransaction(this, Sqlite.BeginTransaction(IsolationLevel.ReadCommitted));
        /// <summary>
        /// Whatever level is asked for, the SQLite transaction starts as ReadCommitted, whereas
        /// OleDb asks the provider for the level given.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) => BeginTransaction(isolationLevel);
        protected override DbCommand CreateDbCommand() => new OleDbCommand { Connection = this };

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Sqlite.Dispose();
            base.Dispose(disposing);
        }

        [SqliteFunction(Name = "Year", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class Year : SqliteFunction
        {
            public override object Invoke(object[] args) => args[0] is string date ? DateTime.Parse(date, CultureInfo.InvariantCulture).Year : (object)null;
        }
    }

    public class OleDbTransaction : DbTransaction
    {
        internal readonly SqliteTransaction Sqlite;
        private readonly OleDbConnection connection;

        internal OleDbTransaction(OleDbConnection connection, SqliteTransaction sqlite)
        {
            this.connection = connection;
            Sqlite = sqlite;
        }

        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => Sqlite.IsolationLevel;
        public override void Commit() => Sqlite.Commit();
        public override void Rollback() => Sqlite.Rollback();

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Sqlite.Dispose();
            base.Dispose(disposing);
        }
    }

    internal class OleDbCommand : DbCommand
    {
        private readonly SqliteCommand sqlite = new SqliteCommand();

        public override string CommandText { get; set; }
        /// <summary>
        /// Kept but never passed to the SQLite command, so a timeout set here has no effect, unlike
        /// OleDb, which gives it to the provider.
        /// </summary>
        public override int CommandTimeout { get; set; }
        /// <summary>
        /// Also only kept: the text always runs as plain SQL, while OleDb treats StoredProcedure
        /// and TableDirect differently.
        /// </summary>
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection => sqlite.Parameters;

        public override void Cancel() => sqlite.Cancel();
        /// <summary>
        /// Does nothing, while OleDb prepares the statement on the provider and needs an open
        /// connection for it.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => sqlite.CreateParameter();
        public override int ExecuteNonQuery() => Sqlite().ExecuteNonQuery();
        public override object ExecuteScalar() => Sqlite().ExecuteScalar();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => new OleDbDataReader(Sqlite().ExecuteReader(behavior));

        private SqliteCommand Sqlite()
        {
            sqlite.Connection = ((OleDbConnection)DbConnection).Sqlite;
            sqlite.Transaction = ((OleDbTransaction)DbTransaction)?.Sqlite;
            var sql = CommandText;
            var top = Regex.Match(sql, @"^\s*SELECT\s+(DISTINCT\s+)?TOP\s+(\d+)\s", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = "SELECT " + top.Groups[1].Value + sql.Substring(top.Length).TrimEnd(' ', ';') + " LIMIT " + top.Groups[2].Value;
            sqlite.CommandText = Regex.Replace(sql, @"''\s*&\s*([\w.\[\]]+)", "IFNULL($1, '')");
            foreach (SqliteParameter parameter in sqlite.Parameters)
            {
                // Bound in order to the bare ?s, which Mono.Data.Sqlite does only for parameters with no name.
                parameter.ParameterName = null;
                // A string parameter that parses with the current culture's general date pattern
                // becomes ISO text as well, so text that only looks like a date is rewritten;
                // OleDb sends strings as given.
                if (parameter.Value is DateTime date
                    || parameter.Value is string text && DateTime.TryParseExact(text, "G", CultureInfo.CurrentCulture, DateTimeStyles.None, out date))
                {
                    parameter.Value = date.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
                    parameter.DbType = DbType.String;
                }
            }
            return sqlite;
        }
    }

    // SQLite names a column of a parenthesised join "Name:1" where another table of that join has the same name;
    // Access keeps the name, which Dapper maps to the model's property.
    internal class OleDbDataReader : DbDataReader
    {
        private readonly SqliteDataReader reader;

        internal OleDbDataReader(SqliteDataReader reader)
        {
            this.reader = reader;
        }

        public override string GetName(int ordinal) => reader.GetName(ordinal).Split(':')[0];
        public override int GetOrdinal(string name) => reader.GetOrdinal(name);
        public override object this[int ordinal] => reader[ordinal];
        public override object this[string name] => reader[name];
        public override int Depth => reader.Depth;
        public override int FieldCount => reader.FieldCount;
        public override bool HasRows => reader.HasRows;
        public override bool IsClosed => reader.IsClosed;
        public override int RecordsAffected => reader.RecordsAffected;
        public override bool Read() => reader.Read();
        public override bool NextResult() => reader.NextResult();
        public override void Close() => reader.Close();
        public override Collections.IEnumerator GetEnumerator() => reader.GetEnumerator();
        public override string GetDataTypeName(int ordinal) => reader.GetDataTypeName(ordinal);
        public override Type GetFieldType(int ordinal) => reader.GetFieldType(ordinal);
        public override object GetValue(int ordinal) => reader.GetValue(ordinal);
        public override int GetValues(object[] values) => reader.GetValues(values);
        public override bool IsDBNull(int ordinal) => reader.IsDBNull(ordinal);
        public override bool GetBoolean(int ordinal) => reader.GetBoolean(ordinal);
        public override byte GetByte(int ordinal) => reader.GetByte(ordinal);
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
        public override char GetChar(int ordinal) => reader.GetChar(ordinal);
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
        public override DateTime GetDateTime(int ordinal) => reader.GetDateTime(ordinal);
        public override decimal GetDecimal(int ordinal) => reader.GetDecimal(ordinal);
        public override double GetDouble(int ordinal) => reader.GetDouble(ordinal);
        public override float GetFloat(int ordinal) => reader.GetFloat(ordinal);
        public override Guid GetGuid(int ordinal) => reader.GetGuid(ordinal);
        public override short GetInt16(int ordinal) => reader.GetInt16(ordinal);
        public override int GetInt32(int ordinal) => reader.GetInt32(ordinal);
        public override long GetInt64(int ordinal) => reader.GetInt64(ordinal);
        public override string GetString(int ordinal) => reader.GetString(ordinal);

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                reader.Dispose();
            base.Dispose(disposing);
        }
    }
}
