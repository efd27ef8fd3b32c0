// Stand-in for System.Data.OleDb with the Jet (Access) provider, which does not run under Mono.
// The backup databases the program opens ("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=<file>.mdb")
// are SQLite files here. These types are compiled into the program in place of Mono's own (CS0436)
// and hold only the members the program calls; the SQL goes to Mono.Data.Sqlite with the Access-only
// syntax rewritten as little as SQLite needs (DELETE * FROM, TOP n, LEN, CINT, the column name index, @@IDENTITY, ? and @name
// placeholders bound by position).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        Binary = 128, Boolean = 11, Integer = 3, VarChar = 200, Date = 7
    }

    public class OleDbException : Exception
    {
        public OleDbException(string pMessage, Exception pInner = null) : base(pMessage, pInner) { }
    }

    public class OleDbConnection : IDisposable
    {
        internal SqliteConnection Inner;

        public OleDbConnection() { }
        public OleDbConnection(string pConnectionString) { ConnectionString = pConnectionString; }

        public string ConnectionString { get; set; }
        public ConnectionState State => Inner?.State ?? ConnectionState.Closed;

        public void Open()
        {
            var source = Regex.Match(ConnectionString ?? "", @"Data Source\s*=\s*([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value.Trim();
            if (source.Length == 0)
                throw new InvalidOperationException("The ConnectionString property has not been initialized.");
            if (!File.Exists(source))
                throw new OleDbException("Could not find file '" + source + "'.");
            Inner = new SqliteConnection("Data Source=" + source);
            Inner.Open();
        }

        public void Close()
        {
            Inner?.Close();
            Inner = null;
        }

        public void Dispose() => Close();
    }

    public class OleDbParameter
    {
        public OleDbParameter() { }
        public OleDbParameter(string pName, object pValue) { ParameterName = pName; Value = pValue; }
        public OleDbParameter(string pName, OleDbType pType) { ParameterName = pName; OleDbType = pType; }
        public string ParameterName { get; set; } = "";
        public OleDbType OleDbType { get; set; } = OleDbType.VarChar;
        public object Value { get; set; }
    }

    public class OleDbParameterCollection : IEnumerable
    {
        private readonly List<OleDbParameter> _items = new List<OleDbParameter>();
        public int Count => _items.Count;
        public OleDbParameter this[int pIndex] => _items[pIndex];
        public OleDbParameter Add(OleDbParameter pParameter) { _items.Add(pParameter); return pParameter; }
        public OleDbParameter Add(string pName, OleDbType pType) => Add(new OleDbParameter(pName, pType));
        public OleDbParameter AddWithValue(string pName, object pValue) => Add(new OleDbParameter(pName, pValue));
        public void AddRange(OleDbParameter[] pParameters) => _items.AddRange(pParameters);
        public void Clear() => _items.Clear();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class OleDbCommand : IDisposable
    {
        public OleDbCommand() { }
        public OleDbCommand(string pCommandText) { CommandText = pCommandText; }
        public OleDbCommand(string pCommandText, OleDbConnection pConnection) { CommandText = pCommandText; Connection = pConnection; }

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public OleDbConnection Connection { get; set; }
        public OleDbParameterCollection Parameters { get; } = new OleDbParameterCollection();

        /// <summary>Access syntax the program sends, rewritten for SQLite; named and ? placeholders bind by position.</summary>
        internal static string Rewrite(string pSql)
        {
            var sql = Regex.Replace(pSql, @"@@IDENTITY", "last_insert_rowid()", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"^\s*DELETE\s+\*\s+FROM", "DELETE FROM", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bLEN\s*\(", "LENGTH(", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bCINT\s*\(([^()]*)\)", "CAST($1 AS INTEGER)", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"(?<![\w""\[])index(?![\w""\]])", "[index]", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"('(?:[^']|'')*')|@\w+", m => m.Groups[1].Success ? m.Value : "?");
            var top = Regex.Match(sql, @"^\s*SELECT\s+(DISTINCT\s+)?TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
            if (top.Success)
                sql = "SELECT " + top.Groups[1].Value + sql.Substring(top.Length).TrimEnd(' ', ';') + " LIMIT " + top.Groups[2].Value;
            return sql;
        }

        internal SqliteCommand Build()
        {
            if (Connection?.Inner == null)
                throw new InvalidOperationException("ExecuteReader requires an open and available Connection.");
            var cmd = new SqliteCommand(Rewrite(CommandText ?? ""), Connection.Inner);
            foreach (OleDbParameter p in Parameters)
                cmd.Parameters.Add(new SqliteParameter { Value = p.Value ?? DBNull.Value });
            return cmd;
        }

        private static T Run<T>(Func<T> pAction)
        {
            try { return pAction(); }
            catch (SqliteException e) { throw new OleDbException(e.Message, e); }
        }

        public int ExecuteNonQuery() => Run(() => { using (var cmd = Build()) return cmd.ExecuteNonQuery(); });
        public object ExecuteScalar() => Run(() => { using (var cmd = Build()) return OleDbDataReader.AsJet(cmd.ExecuteScalar()); });
        public OleDbDataReader ExecuteReader() => Run(() => new OleDbDataReader(Build().ExecuteReader()));
        public void Dispose() { }
    }

    public class OleDbDataReader : IDisposable
    {
        private readonly SqliteDataReader _reader;
        internal OleDbDataReader(SqliteDataReader pReader) { _reader = pReader; }

        /// <summary>Jet has no 64-bit integers: its counts and whole numbers come back as Int32.</summary>
        internal static object AsJet(object pValue) =>
            pValue is long number && number >= int.MinValue && number <= int.MaxValue ? (object)(int)number : pValue;

        public bool HasRows => _reader.HasRows;
        public bool IsClosed => _reader.IsClosed;
        public int FieldCount => _reader.FieldCount;
        public object this[int pIndex] => AsJet(_reader[pIndex]);
        public object this[string pName] => AsJet(_reader[pName]);
        public bool Read() => _reader.Read();
        public int GetOrdinal(string pName) => _reader.GetOrdinal(pName);
        public string GetName(int pIndex) => _reader.GetName(pIndex);
        public object GetValue(int pIndex) => AsJet(_reader.GetValue(pIndex));
        public bool IsDBNull(int pIndex) => _reader.IsDBNull(pIndex);
        /// <summary>
        /// Converts whatever the column holds, so a long or numeric text also works, whereas the
        /// real reader does no conversion and throws InvalidCastException unless the value is
        /// already an Int32.
        /// </summary>
        public int GetInt32(int pIndex) => Convert.ToInt32(_reader.GetValue(pIndex));
        /// <summary>
        /// A DBNull gives an empty string here through Convert.ToString, and other types are
        /// converted; the real reader throws in both cases.
        /// </summary>
        public string GetString(int pIndex) => Convert.ToString(_reader.GetValue(pIndex));
        public long GetBytes(int pIndex, long pOffset, byte[] pBuffer, int pBufferOffset, int pLength) =>
            _reader.GetBytes(pIndex, pOffset, pBuffer, pBufferOffset, pLength);
        public void Close() => _reader.Close();
        public void Dispose() => _reader.Dispose();
    }

    public class OleDbDataAdapter : IDisposable
    {
        private readonly OleDbCommand _command;
        public OleDbDataAdapter(OleDbCommand pCommand) { _command = pCommand; }

        /// <summary>
        /// Build throws unless the connection is already open, whereas the real adapter opens a
        /// closed connection for the fill and closes it again afterwards.
        /// </summary>
        public int Fill(DataTable pTable)
        {
            using (var cmd = _command.Build())
            using (var adapter = new SqliteDataAdapter(cmd))
                return adapter.Fill(pTable);
        }

        public int Fill(DataSet pDataSet)
        {
            using (var cmd = _command.Build())
            using (var adapter = new SqliteDataAdapter(cmd))
                return adapter.Fill(pDataSet);
        }

        public void Dispose() { }
    }
}
