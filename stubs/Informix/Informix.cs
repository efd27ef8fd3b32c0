// Stand-in for the IBM Informix .NET provider (IBM.Data.Informix) and, behind it, the voice-mail
// server's database, which can't be had here. It holds only the Ifx* members the program calls and
// hands the SQL to SQLite: the server named by the connection string's Host= is the file
// $IFX_STANDIN_DIR/<host>.sqlite (tables named after the server's views, see server.sql).
// The text procedures "execute procedure csp_<Object><Create|Modify|Delete>(pName=value, ...)" are
// carried out on the object's table (vw_<object>), with what the server makes along with a new
// object; the few procedures whose effect is something else are handled in Procedures.Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace IBM.Data.Informix
{
    public enum IfxType
    {
        BigInt, Boolean, Char, Date, DateTime, Int8, Integer, LVarChar, NVarChar, SmallInt, VarChar
    }

    public class IfxConnection : IDisposable
    {
        internal SqliteConnection Inner;

        public IfxConnection(string pConnectionString)
        {
            ConnectionString = pConnectionString;
        }

        public string ConnectionString { get; }

        public ConnectionState State => Inner?.State ?? ConnectionState.Closed;

        private string Setting(string pName)
        {
            var match = Regex.Match(ConnectionString ?? "", @"(^|;)\s*" + pName + @"\s*=\s*([^;]*)", RegexOptions.IgnoreCase);
            return match.Success ? match.Groups[2].Value.Trim() : "";
        }

        /// <summary>Opens $IFX_STANDIN_DIR/&lt;host&gt;.sqlite; fails like an unreachable server when it is missing,
        /// and like a refused login when UID/PWD do not match a row of the server's dblogin table.</summary>
        public void Open()
        {
            var dir = Environment.GetEnvironmentVariable("IFX_STANDIN_DIR");
            var host = Setting("Host");
            var file = string.IsNullOrEmpty(dir) || string.IsNullOrEmpty(host) ? "" : Path.Combine(dir, host + ".sqlite");
            if (!File.Exists(file))
                throw new IfxException("Cannot connect to database server (" + host + "): server not reachable");
            Inner = new SqliteConnection("Data Source=" + file);
            Inner.Open();
            using (var cmd = new SqliteCommand("SELECT COUNT(*) FROM dblogin WHERE name=? AND password=?", Inner))
            {
                cmd.Parameters.Add(new SqliteParameter { Value = Setting("UID") });
                cmd.Parameters.Add(new SqliteParameter { Value = Setting("PWD") });
                if (Convert.ToInt32(cmd.ExecuteScalar()) == 0)
                {
                    Close();
                    throw new IfxException("Incorrect password or user " + Setting("UID") + " is not known to the database server");
                }
            }
        }

        public void Close()
        {
            Inner?.Close();
            Inner = null;
        }

        public IfxCommand CreateCommand() => new IfxCommand("", this);

        public void Dispose() => Close();
    }

    public class IfxException : Exception
    {
        public IfxException(string pMessage) : base(pMessage) { }
    }

    public class IfxParameter
    {
        public IfxParameter() { }
        public IfxParameter(string pName, object pValue)
        {
            ParameterName = pName;
            if (pValue is IfxType type) IfxType = type; else Value = pValue;
        }
        public IfxType IfxType { get; set; } = IfxType.NVarChar;
        public string ParameterName { get; set; } = "";
        public object Value { get; set; }
    }

    public class IfxParameterCollection : IEnumerable
    {
        private readonly List<IfxParameter> _items = new List<IfxParameter>();
        public int Count => _items.Count;
        public IfxParameter Add(IfxParameter pParameter) { _items.Add(pParameter); return pParameter; }
        public IfxParameter Add(string pName, object pValue) => Add(new IfxParameter(pName, pValue));
        public IfxParameter Add(object pParameter) => Add((IfxParameter)pParameter);
        public void Clear() => _items.Clear();
        public IEnumerator GetEnumerator() => _items.GetEnumerator();
    }

    public class IfxCommand : IDisposable
    {
        public IfxCommand() { }
        public IfxCommand(string pCommandText, IfxConnection pConnection)
        {
            CommandText = pCommandText;
            Connection = pConnection;
        }

        public string CommandText { get; set; }
        public CommandType CommandType { get; set; } = CommandType.Text;
        public IfxConnection Connection { get; set; }
        public IfxParameterCollection Parameters { get; } = new IfxParameterCollection();

        internal SqliteCommand Build(string pSql)
        {
            if (Connection?.Inner == null) throw new InvalidOperationException("Connection is not open");
            var cmd = new SqliteCommand(pSql, Connection.Inner);
            // Parameters are bound to SQLite by position only. Their ParameterName and IfxType are
            // ignored and each value goes as it is, whereas the provider uses IfxType to type the
            // value it sends.
            foreach (IfxParameter p in Parameters)
                cmd.Parameters.Add(new SqliteParameter { Value = p.Value ?? DBNull.Value });
            return cmd;
        }

        public int ExecuteNonQuery()
        {
            var table = Run();
            return table == null ? 0 : table.Rows.Count;
        }

        public object ExecuteScalar()
        {
            var table = Run();
            return table != null && table.Rows.Count > 0 && table.Columns.Count > 0 ? table.Rows[0][0] : null;
        }

        public IfxDataReader ExecuteReader() => new IfxDataReader(Run() ?? new DataTable());
        /// <summary>
        /// The behavior argument is ignored in this stub, so CommandBehavior.CloseConnection does
        /// not close the connection when the reader is closed. ADO.NET readers do close it in that
        /// case.
        /// </summary>
        public IfxDataReader ExecuteReader(CommandBehavior pBehavior) => ExecuteReader();

        internal DataTable Run()
        {
            var sql = (CommandText ?? "").Trim();
            // Statements starting SET LOCK MODE or SET ISOLATION are skipped in this stub, so
            // ExecuteNonQuery reports 0. Informix, by contrast, changes the session's lock wait or
            // isolation level.
            if (Regex.IsMatch(sql, @"^set\s+(lock\s+mode|isolation)", RegexOptions.IgnoreCase))
                return null;
            var proc = Regex.Match(sql, @"^execute\s+procedure\s+(\w+)\s*\((.*)\)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            // For an EXECUTE PROCEDURE statement, this stub never binds the command's Parameters.
            // The arguments are read only from literals written in the text. The provider, by
            // contrast, sends the statement to the server with its placeholders bound.
            if (proc.Success)
                return Procedures.Run(Connection.Inner, proc.Groups[1].Value, Procedures.ParseArguments(proc.Groups[2].Value));
            using (var cmd = Build(Dialect.Rewrite(sql)))
            using (var adapter = new SqliteDataAdapter(cmd))
            {
                var table = new DataTable();
                if (Regex.IsMatch(sql, @"^(select|with)\b", RegexOptions.IgnoreCase))
                {
                    adapter.Fill(table);
                    return table;
                }
                var affected = cmd.ExecuteNonQuery();
                table.Columns.Add("rows", typeof(int));
                for (var i = 0; i < affected; i++) table.Rows.Add(i);
                return table;
            }
        }

        public void Dispose() { }
    }

    public class IfxDataReader : IDisposable
    {
        private readonly DataTableReader _reader;
        private readonly bool _hasRows;

        internal IfxDataReader(DataTable pTable)
        {
            _hasRows = pTable.Rows.Count > 0;
            _reader = pTable.CreateDataReader();
        }

        public bool HasRows => _hasRows;
        public bool Read() => _reader.Read();
        public object this[int pIndex] => _reader[pIndex];
        public object this[string pName] => _reader[pName];
        public void Close() => _reader.Close();
        public void Dispose() => Close();
    }

    public class IfxDataAdapter : IDisposable
    {
        private readonly IfxCommand _command;
        public IfxDataAdapter(IfxCommand pCommand) { _command = pCommand; }

        public int Fill(DataTable pDataTable)
        {
            var result = _command.Run() ?? new DataTable();
            // For a statement that is not a SELECT or WITH, Run gives one row per affected row in
            // a column named rows, and Fill merges those rows into the table. A data adapter adds
            // nothing when the command returns no result set.
            pDataTable.Merge(result, false, MissingSchemaAction.Add);
            return result.Rows.Count;
        }

        public int Fill(DataSet pDataSet)
        {
            // The DataSet's first table is filled whatever its name. A DbDataAdapter, by contrast,
            // fills the table mapped to the name Table and adds that table if it is missing.
            var table = pDataSet.Tables.Count > 0 ? pDataSet.Tables[0] : pDataSet.Tables.Add("Table");
            return Fill(table);
        }

        public void Dispose() { }
    }

    /// <summary>Rewrites the Informix-only syntax the program sends into what SQLite takes: casts,
    /// SELECT FIRST n, the server's fn_tolower, and views named with their database.</summary>
    internal static class Dialect
    {
        public static string Rewrite(string pSql)
        {
            var sql = Regex.Replace(pSql, @"::\s*(datetime\s+year\s+to\s+\w+|[a-z]+(\(\d+\))?)", "", RegexOptions.IgnoreCase);
            sql = Regex.Replace(sql, @"\bfn_tolower\s*\(", "lower(", RegexOptions.IgnoreCase);
            // A mail store's own database ("UnityMbxDb1:vw_message") is part of the one file here.
            sql = Regex.Replace(sql, @"\b\w+:(?=vw_)", "", RegexOptions.IgnoreCase);
            var first = Regex.Match(sql, @"^\s*select\s+(distinct\s+)?first\s+(\d+)\s+", RegexOptions.IgnoreCase);
            if (first.Success)
                sql = "SELECT " + first.Groups[1].Value + sql.Substring(first.Length).TrimEnd(' ', ';') + " LIMIT " + first.Groups[2].Value;
            return sql;
        }
    }

    /// <summary>The server's stored procedures, carried out on the tables of server.sql.</summary>
    internal static class Procedures
    {
        public static List<KeyValuePair<string, object>> ParseArguments(string pText)
        {
            var args = new List<KeyValuePair<string, object>>();
            var pos = 0;
            while (pos < pText.Length)
            {
                var name = Regex.Match(pText.Substring(pos), @"^\s*,?\s*(\w+)\s*=\s*");
                if (!name.Success) break;
                pos += name.Length;
                object value;
                if (pText[pos] == '\'')
                {
                    var text = new StringBuilder();
                    pos++;
                    while (pos < pText.Length)
                    {
                        if (pText[pos] == '\'' && pos + 1 < pText.Length && pText[pos + 1] == '\'') { text.Append('\''); pos += 2; continue; }
                        if (pText[pos] == '\'') { pos++; break; }
                        text.Append(pText[pos++]);
                    }
                    value = text.ToString();
                }
                else
                {
                    var token = Regex.Match(pText.Substring(pos), @"^[^,:\s]+");
                    pos += token.Length;
                    value = token.Value.Equals("NULL", StringComparison.OrdinalIgnoreCase) ? (object)DBNull.Value : token.Value;
                }
                var cast = Regex.Match(pText.Substring(pos), @"^::\s*(datetime\s+year\s+to\s+\w+|\w+)", RegexOptions.IgnoreCase);
                pos += cast.Length;
                args.Add(new KeyValuePair<string, object>(name.Groups[1].Value, value));
            }
            return args;
        }

        private static HashSet<string> Columns(SqliteConnection pDb, string pTable)
        {
            var columns = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            using (var cmd = new SqliteCommand("PRAGMA table_info(" + pTable + ")", pDb))
            using (var rdr = cmd.ExecuteReader())
                while (rdr.Read()) columns.Add(rdr["name"].ToString());
            return columns;
        }

        private static int Execute(SqliteConnection pDb, string pSql, params object[] pValues)
        {
            using (var cmd = new SqliteCommand(pSql, pDb))
            {
                foreach (var v in pValues) cmd.Parameters.Add(new SqliteParameter { Value = v ?? DBNull.Value });
                return cmd.ExecuteNonQuery();
            }
        }

        public static DataTable Run(SqliteConnection pDb, string pProcedure, List<KeyValuePair<string, object>> pArgs)
        {
            switch (pProcedure.ToLowerInvariant())
            {
                case "csp_allocatevoicefile":
                    // A new, empty stream file for the caller to upload a recording into.
                    var file = Guid.NewGuid().ToString("N") + ".wav";
                    Execute(pDb, "INSERT INTO vw_streamfile (FileName) VALUES (?)", file);
                    return Result(file);
                case "csp_grammarcompilepause":
                case "csp_networkreplicationpause":
                    Execute(pDb, "INSERT OR REPLACE INTO pausedoperation (Name, PausedAt) VALUES (?, datetime('now'))", pProcedure.ToLowerInvariant());
                    return Result("");
            }

            var shape = Regex.Match(pProcedure, @"^csp_(\w+?)(Create|Modify|Delete)$", RegexOptions.IgnoreCase);
            if (!shape.Success)
                throw new IfxException("Routine (" + pProcedure + ") can not be resolved.");
            var table = "vw_" + shape.Groups[1].Value.ToLowerInvariant();
            var columns = Columns(pDb, table);
            if (columns.Count == 0)
                throw new IfxException("Routine (" + pProcedure + ") can not be resolved.");
            var values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var a in pArgs.Where(a => a.Key.Length > 1 && a.Key.StartsWith("p", StringComparison.OrdinalIgnoreCase) && columns.Contains(a.Key.Substring(1))))
                values[a.Key.Substring(1)] = a.Value;
            values.TryGetValue("ObjectId", out var objectId);
            var verb = shape.Groups[2].Value.ToLowerInvariant();
            if (verb == "create")
            {
                // A user made to replace a global user replicated from another server (a user
                // moved here) takes over that global user's id.
                if (objectId == null || objectId == DBNull.Value || objectId.ToString() == "")
                    values["ObjectId"] = objectId = values.TryGetValue("ReplacesGlobalUserObjectID", out var replaced) && replaced.ToString().Length > 0
                        ? replaced : Guid.NewGuid().ToString();
                Insert(pDb, table, values);
                CreateOwnedObjects(pDb, table, objectId.ToString(), values);
                return Result(objectId);
            }

            // A modify or delete names its row by pObjectId, or, for objects that belong to another
            // (a handler's menu entry, greeting or transfer option, a user's credential, ...), by
            // the owner and type that make up the table's key.
            var key = objectId != null
                ? new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase) { { "ObjectId", objectId } }
                : KeyColumns(pDb, table).Where(values.ContainsKey).ToDictionary(k => k, k => values[k], StringComparer.OrdinalIgnoreCase);
            if (key.Count == 0) throw new IfxException(pProcedure + ": pObjectId is required");
            var where = " WHERE " + string.Join(" AND ", key.Keys.Select(k => k + "=?"));
            var owner = ExtensionOwner(table);
            if (verb == "delete")
            {
                if (table == "vw_subscriber" && objectId != null)
                    DeleteOwnedObjects(pDb, objectId.ToString());
                if (owner != null && objectId != null)
                {
                    Execute(pDb, "DELETE FROM vw_dtmfaccessid WHERE " + owner + "=?", objectId);
                    Execute(pDb, "DELETE FROM vw_handler WHERE ObjectId=?", objectId);
                }
                if (Execute(pDb, "DELETE FROM " + table + where, key.Values.ToArray()) == 0)
                    throw new IfxException(pProcedure + ": no " + table + " row with " + string.Join(", ", key.Values));
                return Result(objectId ?? "");
            }

            // A changed extension changes the object's extension entry too.
            if (owner != null && objectId != null && values.ContainsKey("DTMFAccessId"))
            {
                Execute(pDb, "DELETE FROM vw_dtmfaccessid WHERE COALESCE(IDIndex,0)=0 AND " + owner + "=?", objectId);
                AddExtension(pDb, table, objectId.ToString(), values);
            }
            var changes = values.Keys.Where(k => !key.ContainsKey(k)).ToList();
            if (changes.Count > 0 && Execute(pDb, "UPDATE " + table + " SET " + string.Join(",", changes.Select(k => k + "=?")) + where,
                                              changes.Select(k => values[k]).Concat(key.Values).ToArray()) > 0)
                return Result(objectId ?? "");
            if (objectId != null)
            {
                if (changes.Count == 0 && Execute(pDb, "UPDATE " + table + " SET ObjectId=ObjectId" + where, key.Values.ToArray()) > 0)
                    return Result(objectId);
                throw new IfxException(pProcedure + ": no " + table + " row with ObjectId " + objectId);
            }
            // The server keeps an owned object for every owner and type; the first modify of one
            // that is not yet in this database makes it.
            values["ObjectId"] = Guid.NewGuid().ToString();
            Insert(pDb, table, values);
            return Result("");
        }

        private static void Insert(SqliteConnection pDb, string pTable, Dictionary<string, object> pValues)
        {
            Execute(pDb, "INSERT INTO " + pTable + " (" + string.Join(",", pValues.Keys) + ") VALUES (" + string.Join(",", pValues.Keys.Select(k => "?")) + ")",
                    pValues.Values.ToArray());
        }

        private static List<string> KeyColumns(SqliteConnection pDb, string pTable)
        {
            var keys = new List<string>();
            using (var cmd = new SqliteCommand("PRAGMA table_info(" + pTable + ")", pDb))
            using (var rdr = cmd.ExecuteReader())
                while (rdr.Read())
                    if (Convert.ToInt32(rdr["pk"]) > 0) keys.Add(rdr["name"].ToString());
            return keys;
        }

        /// <summary>
        /// What the server makes along with a new object: the extension entry of an object that
        /// has one, for a user its global user (and, with a mailbox, its primary call handler
        /// and the mailbox itself), and for a tenant its partition, search space and templates.
        /// </summary>
        private static void CreateOwnedObjects(SqliteConnection pDb, string pTable, string pObjectId, Dictionary<string, object> pValues)
        {
            string Value(string pName) => pValues.TryGetValue(pName, out var v) && v != DBNull.Value ? v.ToString() : null;
            var owner = ExtensionOwner(pTable);
            if (owner != null) AddExtension(pDb, pTable, pObjectId, pValues);
            if (HandlerTypes.ContainsKey(pTable))
                Execute(pDb, "INSERT INTO vw_handler (ObjectId, ObjectType) VALUES (?,?)", pObjectId, HandlerTypes[pTable]);
            if (pTable == "vw_tenant")
            {
                // a new tenant's partition, search space, phone system and class of service, mapped to it, and its
                // templates made from the server's own with these
                var tenant = Value("Alias");
                var location = "(SELECT ObjectId FROM vw_locationvms LIMIT 1)";
                Execute(pDb, "INSERT INTO vw_partition (ObjectId, Name, LocationObjectId) VALUES (?, ?, " + location + ")", pObjectId + "-partition", tenant + " Partition");
                Execute(pDb, "INSERT INTO vw_searchspace (ObjectId, Name, LocationObjectId) VALUES (?, ?, " + location + ")", pObjectId + "-searchspace", tenant + " Search Space");
                Execute(pDb, "INSERT INTO vw_mediaswitch (ObjectId, DisplayName, LocationObjectId) VALUES (?, ?, " + location + ")", pObjectId + "-mediaswitch", tenant + " Phone System");
                Execute(pDb, "INSERT INTO vw_cos (ObjectId, DisplayName, LocationObjectId) VALUES (?, ?, " + location + ")", pObjectId + "-cos", tenant + " COS");
                Execute(pDb, "INSERT INTO vw_tenantattributemapping (ObjectId, attributeObjectId, attributeType, tenantObjectId) VALUES (?,?,0,?), (?,?,5,?), (?,?,1,?), (?,?,2,?)",
                        pObjectId + "-0", pObjectId + "-partition", pObjectId, pObjectId + "-5", pObjectId + "-searchspace", pObjectId,
                        pObjectId + "-1", pObjectId + "-mediaswitch", pObjectId, pObjectId + "-2", pObjectId + "-cos", pObjectId);
                Execute(pDb, "INSERT INTO vw_subscribertemplate (ObjectId, Alias, DisplayName, PartitionObjectId, LocationObjectId, MediaSwitchObjectId, CosObjectId, CallHandlerObjectId, TenantObjectId) " +
                             "SELECT ?, ?, ?, ?, LocationObjectId, ?, ?, CallHandlerObjectId, ? FROM vw_subscribertemplate WHERE TenantObjectId IS NULL LIMIT 1",
                        pObjectId + "-usertemplate", tenant + "usertemplate", tenant + " User Template", pObjectId + "-partition", pObjectId + "-mediaswitch", pObjectId + "-cos", pObjectId);
                Execute(pDb, "INSERT INTO vw_callhandlertemplate (ObjectId, DisplayName, PartitionObjectId, LocationObjectId, MediaSwitchObjectId, RecipientSubscriberObjectId, TenantObjectId) " +
                             "SELECT ?, ?, ?, LocationObjectId, ?, RecipientSubscriberObjectId, ? FROM vw_callhandlertemplate WHERE TenantObjectId IS NULL LIMIT 1",
                        pObjectId + "-handlertemplate", tenant + " Call Handler Template", pObjectId + "-partition", pObjectId + "-mediaswitch", pObjectId);
                return;
            }
            if (pTable != "vw_subscriber" && pTable != "vw_user") return;
            foreach (var view in pTable == "vw_user" ? new[] { "vw_globaluser", "vw_usernonsubscriber" } : new[] { "vw_user", "vw_globaluser" })
                Execute(pDb, "INSERT OR REPLACE INTO " + view + " (ObjectId, Alias, DisplayName, LocationObjectId) VALUES (?,?,?,?)",
                        pObjectId, Value("Alias"), Value("DisplayName"), Value("LocationObjectId"));
            if (pTable != "vw_subscriber") return;
            // its primary alias, and an address the server makes up at its location
            Execute(pDb, "INSERT INTO vw_alias (ObjectID, alias, isaddressable, isprimary, Object_GlobalUserObjectID) VALUES (?,?,1,1,?)", Guid.NewGuid().ToString(), Value("Alias"), pObjectId);
            Execute(pDb, "UPDATE vw_subscriber SET SmtpAddress=? || '@' || (SELECT SmtpDomain FROM vw_locationvms WHERE ObjectId=vw_subscriber.LocationObjectId) WHERE ObjectId=?",
                    Guid.NewGuid().ToString(), pObjectId);
            var handler = Guid.NewGuid().ToString();
            Execute(pDb, "INSERT INTO vw_callhandler (ObjectId, DisplayName, PartitionObjectId, LocationObjectId, IsPrimary, Recipient_SubscriberObjectID) VALUES (?,?,?,?,1,?)",
                    handler, Value("DisplayName"), Value("PartitionObjectId"), Value("LocationObjectId"), pObjectId);
            Execute(pDb, "UPDATE vw_subscriber SET CallHandlerObjectId=? WHERE ObjectId=?", handler, pObjectId);
            Execute(pDb, "INSERT INTO vw_mailbox (MailboxObjectId, MailboxID, UserObjectID, MailboxStoreObjectId) VALUES (?,?,?,?)",
                    "mbox-" + pObjectId, "mbox-" + pObjectId, pObjectId, Value("MailboxStoreObjectId"));
        }

        /// <summary>The server's handler types of the handler tables (vw_handler.ObjectType).</summary>
        private static readonly Dictionary<string, int> HandlerTypes = new Dictionary<string, int> { { "vw_callhandler", 3 }, { "vw_interviewhandler", 5 }, { "vw_directoryhandler", 6 } };

        /// <summary>The column of vw_dtmfaccessid that names an object of this table as the extension's owner; null for objects without one.</summary>
        private static string ExtensionOwner(string pTable) =>
            pTable == "vw_distributionlist" ? "Parent_DistributionListObjectId"
            : pTable == "vw_subscriber" || pTable == "vw_user" ? "Parent_GlobalUserObjectId"
            : HandlerTypes.ContainsKey(pTable) ? "Parent_HandlerObjectId" : null;

        /// <summary>The extension entry of an object with an extension, in the object's partition (the one it has, if not given).</summary>
        private static void AddExtension(SqliteConnection pDb, string pTable, string pObjectId, Dictionary<string, object> pValues)
        {
            if (!pValues.TryGetValue("DTMFAccessId", out var extension) || extension == DBNull.Value || extension.ToString() == "") return;
            if (!pValues.TryGetValue("PartitionObjectId", out var partition) && Columns(pDb, pTable).Contains("PartitionObjectId"))
                using (var cmd = new SqliteCommand("SELECT PartitionObjectId FROM " + pTable + " WHERE ObjectId=?", pDb))
                {
                    cmd.Parameters.Add(new SqliteParameter { Value = pObjectId });
                    partition = cmd.ExecuteScalar();
                }
            Execute(pDb, "INSERT INTO vw_dtmfaccessid (ObjectId, DTMFAccessId, IDIndex, PartitionObjectId, " + ExtensionOwner(pTable) + ") VALUES (?,?,0,?,?)",
                    Guid.NewGuid().ToString(), extension, partition, pObjectId);
        }

        /// <summary>What goes with a deleted user: its user entries, primary call handler, extension, alias and mailbox.</summary>
        private static void DeleteOwnedObjects(SqliteConnection pDb, string pObjectId)
        {
            Execute(pDb, "DELETE FROM vw_callhandler WHERE ObjectId IN (SELECT CallHandlerObjectId FROM vw_subscriber WHERE ObjectId=?)", pObjectId);
            foreach (var delete in new[] { "vw_user WHERE ObjectId", "vw_globaluser WHERE ObjectId", "vw_mailbox WHERE UserObjectID", "vw_dtmfaccessid WHERE Parent_GlobalUserObjectId",
                                        "vw_alias WHERE Object_GlobalUserObjectID" })
                Execute(pDb, "DELETE FROM " + delete + "=?", pObjectId);
        }

        private static DataTable Result(object pObjectId)
        {
            var result = new DataTable();
            result.Columns.Add("pObjectId");
            result.Rows.Add(pObjectId.ToString());
            return result;
        }
    }
}
