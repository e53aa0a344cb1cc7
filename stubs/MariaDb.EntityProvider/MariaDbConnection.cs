// Part of the EF4 provider stand-in for MariaDB (see MariaDbProviderFactory.cs): connection,
// transaction and command over MySqlConnector, and a reader that holds a whole result.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using MySqlConnector;

namespace MariaDb.EntityProvider
{
    public sealed class MariaDbConnection : DbConnection
    {
        internal readonly MySqlConnection Inner = new MySqlConnection();

        public override string ConnectionString
        {
            get { return Inner.ConnectionString; }
            set { Inner.ConnectionString = value; }
        }

        public override string Database { get { return Inner.Database; } }
        public override string DataSource { get { return Inner.DataSource; } }
        public override string ServerVersion { get { return Inner.ServerVersion; } }
        public override ConnectionState State { get { return Inner.State; } }
        protected override DbProviderFactory DbProviderFactory { get { return MariaDbProviderFactory.Instance; } }

        public override void ChangeDatabase(string databaseName) { Inner.ChangeDatabase(databaseName); }
        public override void Open() { Inner.Open(); }
        public override void Close() { Inner.Close(); }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            return new MariaDbTransaction(this, Inner.BeginTransaction(isolationLevel));
        }

        protected override DbCommand CreateDbCommand()
        {
            return new MariaDbCommand { Connection = this };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    sealed class MariaDbTransaction : DbTransaction
    {
        readonly MariaDbConnection _connection;
        internal readonly MySqlTransaction Inner;

        public MariaDbTransaction(MariaDbConnection connection, MySqlTransaction inner)
        {
            _connection = connection;
            Inner = inner;
        }

        public override IsolationLevel IsolationLevel { get { return Inner.IsolationLevel; } }
        protected override DbConnection DbConnection { get { return _connection; } }
        public override void Commit() { Inner.Commit(); }
        public override void Rollback() { Inner.Rollback(); }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Inner.Dispose();
            base.Dispose(disposing);
        }
    }

    public sealed class MariaDbCommand : DbCommand, ICloneable
    {
        readonly MySqlCommand _inner = new MySqlCommand();
        MariaDbConnection _connection;
        MariaDbTransaction _transaction;

        public override string CommandText { get { return _inner.CommandText; } set { _inner.CommandText = value; } }
        public override int CommandTimeout { get { return _inner.CommandTimeout; } set { _inner.CommandTimeout = value; } }
        public override CommandType CommandType { get { return _inner.CommandType; } set { _inner.CommandType = value; } }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get { return _inner.UpdatedRowSource; } set { _inner.UpdatedRowSource = value; } }
        protected override DbParameterCollection DbParameterCollection { get { return _inner.Parameters; } }

        protected override DbConnection DbConnection
        {
            get { return _connection; }
            set { _connection = (MariaDbConnection)value; _inner.Connection = _connection == null ? null : _connection.Inner; }
        }

        protected override DbTransaction DbTransaction
        {
            get { return _transaction; }
            set { _transaction = (MariaDbTransaction)value; _inner.Transaction = _transaction == null ? null : _transaction.Inner; }
        }

        public override void Cancel() { _inner.Cancel(); }
        /// <summary>
        /// Prepare does nothing here, and MySqlCommand.Prepare is never called, so statements are
        /// not prepared on the server.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return _inner.CreateParameter(); }
        public override int ExecuteNonQuery() { return _inner.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return _inner.ExecuteScalar(); }

        // MariaDB has no multiple active result sets, and EF reads further rows (lazy loading)
        // while a result is open: each result is read whole before it is handed on.
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // Of the behavior flags, only CloseConnection is honoured. Flags such as
            // SequentialAccess or SingleRow are not passed to MySqlCommand.ExecuteReader, which
            // always runs with its defaults.
            BufferedDataReader result;
            using (MySqlDataReader reader = _inner.ExecuteReader())
                result = new BufferedDataReader(reader);
            if ((behavior & CommandBehavior.CloseConnection) != 0) _connection.Close();
            return result;
        }

        public object Clone()
        {
            var copy = new MariaDbCommand { CommandText = CommandText, CommandType = CommandType, CommandTimeout = CommandTimeout };
            copy.Connection = _connection;
            copy.Transaction = _transaction;
            foreach (MySqlParameter p in _inner.Parameters) copy._inner.Parameters.Add(p.Clone());
            return copy;
        }
    }

    /// <summary>
    /// Every result set of a command, read whole. The typed getters convert, as MariaDB answers
    /// BIGINT for counts and integers for SQL Server's bit constants.
    /// </summary>
    sealed class BufferedDataReader : DbDataReader
    {
        sealed class Result
        {
            public string[] Names;
            public Type[] Types;
            public string[] TypeNames;
            public List<object[]> Rows = new List<object[]>();
        }

        readonly List<Result> _results = new List<Result>();
        readonly int _recordsAffected;
        int _result;
        int _row = -1;
        bool _closed;

        public BufferedDataReader(MySqlDataReader reader)
        {
            do
            {
                var result = new Result
                {
                    Names = new string[reader.FieldCount],
                    Types = new Type[reader.FieldCount],
                    TypeNames = new string[reader.FieldCount]
                };
                for (int i = 0; i < reader.FieldCount; i++)
                {
                    result.Names[i] = reader.GetName(i);
                    result.Types[i] = reader.GetFieldType(i);
                    result.TypeNames[i] = reader.GetDataTypeName(i);
                }
                while (reader.Read())
                {
                    var row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    result.Rows.Add(row);
                }
                // The statements before a trailing select (insert; select) answer no columns.
                if (reader.FieldCount > 0 || _results.Count == 0) _results.Add(result);
            } while (reader.NextResult());
            _recordsAffected = reader.RecordsAffected;
        }

        Result Current { get { return _results[_result]; } }

        public override int FieldCount { get { return Current.Names.Length; } }
        public override bool HasRows { get { return Current.Rows.Count > 0; } }
        public override bool IsClosed { get { return _closed; } }
        public override int RecordsAffected { get { return _recordsAffected; } }
        public override int Depth { get { return 0; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override bool Read() { return ++_row < Current.Rows.Count; }

        public override bool NextResult()
        {
            _row = -1;
            if (_result + 1 >= _results.Count) return false;
            _result++;
            return true;
        }

        /// <summary>
        /// Close only sets the flag. Unlike provider readers such as SqlDataReader, which throw
        /// once closed, this reader still answers Read and GetValue afterwards.
        /// </summary>
        public override void Close() { _closed = true; }
        public override string GetName(int ordinal) { return Current.Names[ordinal]; }
        public override Type GetFieldType(int ordinal) { return Current.Types[ordinal]; }
        public override string GetDataTypeName(int ordinal) { return Current.TypeNames[ordinal]; }
        /// <summary>
        /// A name that is not found gives -1 here, unlike MySqlDataReader.GetOrdinal, which throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override int GetOrdinal(string name) { return Array.FindIndex(Current.Names, n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase)); }
        public override object GetValue(int ordinal) { return Current.Rows[_row][ordinal]; }
        public override bool IsDBNull(int ordinal) { return GetValue(ordinal) is DBNull; }

        public override int GetValues(object[] values)
        {
            int count = Math.Min(values.Length, FieldCount);
            Array.Copy(Current.Rows[_row], values, count);
            return count;
        }

        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal)); }

        public override Guid GetGuid(int ordinal)
        {
            object value = GetValue(ordinal);
            return value is Guid ? (Guid)value : new Guid(value.ToString());
        }

        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length)
        {
            var bytes = (byte[])GetValue(ordinal);
            if (buffer == null) return bytes.Length;
            int count = (int)Math.Min(length, bytes.Length - dataOffset);
            Array.Copy(bytes, dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length)
        {
            string text = GetString(ordinal);
            if (buffer == null) return text.Length;
            int count = (int)Math.Min(length, text.Length - dataOffset);
            text.CopyTo((int)dataOffset, buffer, bufferOffset, count);
            return count;
        }

        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
    }
}
