using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Hot mode: users move from the server logged in to (the source) to the target server. Both
    /// servers share the global user list that replication gives them, so a user of the source is
    /// found on the target by its id.
    /// </summary>
    public static class CxnHotMode
    {
        /// <summary>The migration backup built by ConstructHotModeBackupFile</summary>
        public static string CurrentBackupFilePath { get; private set; } = "";

        /// <summary>True when the source user has been replicated to the target's global user list.</summary>
        public static bool IsLocalUserReplicatedToTargetConnectionServer(string pSourceUserObjectId)
        {
            string globalObjectId;
            return GetGlobalObjectIdForUserInHotMode(pSourceUserObjectId, out globalObjectId);
        }

        /// <summary>The target's global user id of a source user; false when the target does not know the user.</summary>
        public static bool GetGlobalObjectIdForUserInHotMode(string pSourceUserObjectId, out string pGlobalObjectId)
        {
            pGlobalObjectId = "";
            if (GlobalItems.TargetConnectionServer?.DatabaseFunctions == null)
            {
                Logger.Log("(error) no target server connected in GetGlobalObjectIdForUserInHotMode");
                return false;
            }

            pGlobalObjectId = GlobalItems.TargetConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
                "SELECT ObjectId FROM vw_globaluser WHERE ObjectId=?", true, "", pSourceUserObjectId);
            return pGlobalObjectId.Length > 0;
        }

        /// <summary>
        /// Carries what was chosen on the wizard's choose pages into the Selected flags of the
        /// backup (or migration) database, which the later pages and the import read.
        /// </summary>
        public static void UpdateSelectedFlagsInBackupDatabase()
        {
            Logger.LogMethodEntry("UpdateSelectedFlagsInBackupDatabase", "CxnHotMode");
            foreach (var table in new[] { "Subscribers", "CallHandlers", "CUC_PostGreetingRecording", "Interviewers", "NameLookupHandlers",
                                          "PublicDistributionLists", "CUC_AdminUsers", "Schedules", "CUC_RoutingRules" })
            {
                SetSelectedFlags(table, "ObjectId", ChosenObjectIds(table));
            }
            SetSelectedFlags("CUC_KeyMapAction", "ConversationName", FormChooseCustomKeyMaps.Default.GetSelectedKeyMaps().Select(k => k.DisplayName));
        }

        private static void SetSelectedFlags(string pTable, string pKeyColumn, IEnumerable<string> pSelectedKeys)
        {
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE " + pTable + " SET Selected=false");
            foreach (var key in pSelectedKeys)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE " + pTable + " SET Selected=true WHERE " + pKeyColumn + "=?", key);
            }
        }

        /// <summary>
        /// The backup tables the migration backup fills, each from the source server's view of
        /// the same objects: all rows of the objects the moved ones refer to, and the chosen rows
        /// of the objects chosen.
        /// </summary>
        private static readonly string[,] MigrationTables =
        {
            { "CUC_Partition", "vw_partition" }, { "COS", "vw_cos" }, { "Switches", "vw_mediaswitch" },
            { "CUC_Mailstores", "vw_mailboxstoremap" }, { "CUC_SearchSpace", "vw_searchspace" },
            { "Subscribers", "vw_subscriber" }, { "CallHandlers", "vw_callhandler" }, { "Interviewers", "vw_interviewhandler" },
            { "NameLookupHandlers", "vw_directoryhandler" }, { "CUC_PostGreetingRecording", "vw_postgreetingrecording" },
            { "Schedules", "vw_scheduleset" }, { "CUC_RoutingRules", "vw_routingrule" }, { "CUC_AdminUsers", "vw_usernonsubscriber" }
        };

        /// <summary>Backup columns that the server's views hold under another name.</summary>
        private static readonly Dictionary<string, string> ServerColumnNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "MailstoreObjectID", "MailboxStoreObjectId" }, { "TextName", "DisplayName" }, { "RecipientObjectID", "Recipient_SubscriberObjectID" }
        };

        /// <summary>The ids of the objects of a backup table chosen on their choose page.</summary>
        private static IEnumerable<string> ChosenObjectIds(string pTable)
        {
            switch (pTable)
            {
                case "Subscribers": return FormChooseSubscribers.Default.GetSelectedUsers().Select(u => u.ObjectId);
                case "CallHandlers": return FormChooseHandlers.Default.GetSelectedHandlers().Select(h => h.ObjectId);
                case "PublicDistributionLists": return FormChooseDistributionLists.Default.GetSelectedLists().Select(l => l.ObjectId);
                case "Interviewers": return FormChooseInterviewers.Default.GetSelectedHandlers().Select(h => h.ObjectId);
                case "NameLookupHandlers": return FormChooseDirectoryHandlers.Default.GetSelectedHandlers().Select(h => h.ObjectId);
                case "CUC_PostGreetingRecording": return FormChoosePostGreetingRecordings.Default.GetSelectedGreetings().Select(g => g.ObjectId);
                case "Schedules": return FormChooseSchedules.Default.GetSelectedSchedules().Select(h => h.ObjectId);
                case "CUC_RoutingRules": return FormChooseRoutingRules.Default.GetSelectedRoutingRules().Select(r => r.ObjectId);
                case "CUC_AdminUsers": return FormChooseUsersWithoutMailboxes.Default.GetSelectedUsers().Select(u => u.ObjectId);
                default: return null;
            }
        }

        /// <summary>
        /// Builds the migration backup of the selected objects from the source server: a new backup
        /// database (the tables of BackupSchema.sql beside the program) beside the logs, which then
        /// opens like any backup.
        /// </summary>
        public static bool ConstructHotModeBackupFile()
        {
            Logger.LogMethodEntry("ConstructHotModeBackupFile", "CxnHotMode");
            var source = GlobalItems.CurrentConnectionServer;
            CurrentBackupFilePath = Logger.GenerateLogFileName("HotModeMigration", source.DatabaseServerName, "mdb");
            try
            {
                File.Create(CurrentBackupFilePath).Dispose();
                using (var mdb = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + CurrentBackupFilePath))
                {
                    mdb.Open();
                    foreach (var statement in File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BackupSchema.sql")).Split(';').Where(s => s.Trim().Length > 0))
                    {
                        using (var command = new OleDbCommand(statement, mdb)) command.ExecuteNonQuery();
                    }
                    var version = source.UnityVersionString.Split('.', '-').Select(p => p.ToInt()).Concat(new[] { 0, 0, 0, 0 }).ToArray();
                    using (var command = new OleDbCommand("INSERT INTO VersionInfo (UnityVersionMajor, UnityVersionMinor, UnityVersionBuild, UnityVersionRev, UnityVersionbCUC, BackupType, " +
                                                          "UnityServerName, BackedupServerName, BackupStartTime) VALUES (?,?,?,?,true,0,?,?,?)", mdb))
                    {
                        foreach (var value in new object[] { version[0], version[1], version[3], version[2], source.DatabaseServerName, source.DatabaseServerName, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") })
                            command.Parameters.Add(new OleDbParameter("?", value));
                        command.ExecuteNonQuery();
                    }
                    using (var command = new OleDbCommand("INSERT INTO MDBVersion (Version) VALUES (60)", mdb)) command.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Logger.Log("(error) creating the migration database in ConstructHotModeBackupFile:" + ex.Message, true, true, false, false, true);
                return false;
            }

            if (!DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(CurrentBackupFilePath)) return false;
            for (var i = 0; i < MigrationTables.GetLength(0); i++)
            {
                var objectIds = ChosenObjectIds(MigrationTables[i, 0])?.ToList();
                if (MigrationTables[i, 0] == "CallHandlers") // the moving users' own handlers too
                    objectIds.AddRange(FormChooseSubscribers.Default.GetSelectedUsers().Select(u => u.CallHandlerObjectId));
                if (!CopyRows(MigrationTables[i, 0], MigrationTables[i, 1], objectIds)) return false;
            }
            UpdateSelectedFlagsInBackupDatabase();
            return true;
        }

        /// <summary>Copies rows of a source server view into the backup table, column by column (the recordings aside).</summary>
        private static bool CopyRows(string pTable, string pView, List<string> pObjectIds)
        {
            if (pObjectIds != null && pObjectIds.Count == 0) return true;
            DataTable rows, columns;
            var query = "SELECT * FROM " + pView + (pObjectIds == null ? "" : " WHERE ObjectId IN (" + string.Join(",", pObjectIds.Select(i => "?")) + ")");
            var result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(query, out rows, false, pObjectIds?.Cast<object>().ToArray() ?? new object[0]);
            if (!result.Successful || !DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT * FROM " + pTable + " WHERE 1=0", out columns).Successful)
            {
                Logger.Log("(error) reading " + pView + " for the migration database in ConstructHotModeBackupFile:" + result, true, true, false, false, true);
                return false;
            }

            foreach (DataRow row in rows.Rows)
            {
                var names = new List<string>();
                var values = new List<object>();
                foreach (DataColumn column in columns.Columns)
                {
                    string serverName;
                    if (!ServerColumnNames.TryGetValue(column.ColumnName, out serverName)) serverName = column.ColumnName;
                    if (!rows.Columns.Contains(serverName) || column.ColumnName.Equals("VoiceName", StringComparison.OrdinalIgnoreCase) || row[serverName] == DBNull.Value) continue;
                    names.Add(column.ColumnName);
                    values.Add(row[serverName]);
                }
                if (columns.Columns.Contains("RecipientObjectIdType") && names.Contains("RecipientObjectID"))
                {
                    names.Add("RecipientObjectIdType");
                    values.Add(1);
                }
                if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("INSERT INTO " + pTable + " (" + string.Join(",", names) + ") VALUES (" +
                                                                      string.Join(",", names.Select(n => "?")) + ")", values.ToArray()))
                    return false;
            }
            return true;
        }

        /// <summary>Messages in a user's mailbox on a server.</summary>
        private static int MessageCount(ConnectionServer pServer, string pUserObjectId)
        {
            var mailDatabase = pServer.DatabaseFunctions.GetSingleValueFromQuery(
                "SELECT MailDatabase FROM vw_mailboxstoremap, vw_mailbox WHERE vw_mailboxstoremap.ObjectId=vw_mailbox.MailboxStoreObjectId AND vw_mailbox.UserObjectID=?", true, "", pUserObjectId);
            return mailDatabase.Length == 0 ? 0 : pServer.DatabaseFunctions.GetCount(string.Format(
                "SELECT COUNT(*) FROM {0}:vw_message m, {0}:vw_mailbox b WHERE m.MailboxObjectId=b.MailboxObjectId AND b.UserObjectID=?", mailDatabase), pUserObjectId);
        }

        /// <summary>
        /// Moves the selected users from the source to the target server: each is made on the
        /// target in place of its replicated global user and given its settings; once its messages
        /// are counted there as on the source (unless /SkipHotModeMessageCountCheck), the handlers
        /// it owns on the source are handed to the replacement user chosen for it (references to it
        /// as a message recipient stay, as the replacement page says), and it is removed from the source.
        /// </summary>
        public static void MigrateUsers()
        {
            Logger.LogMethodEntry("MigrateUsers", "CxnHotMode");
            DataTable users;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, CallHandlerObjectID, DisplayName, New FROM Subscribers WHERE Selected=TRUE", out users);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching the users to move in MigrateUsers:" + result, true, true);
                return;
            }

            foreach (DataRow user in users.Rows)
            {
                if (!user["New"].ToString().ToBool()) continue;
                string globalObjectId, newObjectId, newCallHandlerObjectId;
                GetGlobalObjectIdForUserInHotMode(user["ObjectID"].ToString(), out globalObjectId);
                Users.CreateNewSubscriber(user["ObjectID"].ToString(), user["DisplayName"].ToString(), false, out newObjectId, out newCallHandlerObjectId, globalObjectId);
                if (string.IsNullOrEmpty(newObjectId))
                {
                    Logger.Log("(error) creating the user on the target server in MigrateUsers: " + user["DisplayName"], true, true);
                    continue;
                }
                Users.UpdateMappedObjectIdForSubscriber(user["ObjectID"].ToString(), newObjectId, newCallHandlerObjectId);
                CallHandlers.UpdateMappedObjectIdForCallHandler(user["CallHandlerObjectID"].ToString(), newCallHandlerObjectId);
            }

            using (var streams = new RecordedStreams(GlobalItems.DestinationConnectionServer, null, null))
            {
                new Users(FormImportObjects.Default.UpdateObjectRestoreStatus, streams, null,
                          new CallHandlers(FormImportObjects.Default.UpdateObjectRestoreStatus, streams), false).SecondPassSubscriberModification();
                streams.FinishedAddingNewStreamsToProcessingQueue();
                streams.StartProcessingStreamsQueue();
                streams.StreamProcessingTask?.Wait();
            }

            var source = GlobalItems.CurrentConnectionServer;
            foreach (DataRow user in users.Rows)
            {
                var sourceObjectId = user["ObjectID"].ToString();
                var targetObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT NewObjectID FROM Subscribers WHERE ObjectID=?", true, "", sourceObjectId);
                if (targetObjectId.Length == 0) continue;
                if (!GlobalItems.SkipHotModeMessageCountCheck && MessageCount(source, sourceObjectId) != MessageCount(GlobalItems.TargetConnectionServer, targetObjectId))
                {
                    Logger.Log("(error) the messages of " + user["DisplayName"] + " on the target server do not match the count on the source server - the user is not removed from the source server", true, true);
                    continue;
                }

                var replacement = FormUserMoveReplacementMap.Default.GetMapping(sourceObjectId);
                DataTable ownerships;
                source.DatabaseFunctions.FillDataTableBlocking("SELECT ObjectId FROM vw_callhandlerowner WHERE UserObjectID=?", out ownerships, false, sourceObjectId);
                foreach (DataRow ownership in ownerships.Rows)
                {
                    source.DatabaseFunctions.StartNewCommand("csp_CallHandlerOwnerModify");
                    source.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.Char, ownership["ObjectId"].ToString());
                    source.DatabaseFunctions.AddCommandParam("pUserObjectID", IfxType.Char, replacement);
                    result = source.DatabaseFunctions.ExecuteProc();
                    if (!result.Successful) Logger.Log("(error) handing a handler to the replacement user in MigrateUsers:" + result, true, true);
                }

                source.DatabaseFunctions.StartNewCommand("csp_SubscriberDelete");
                source.DatabaseFunctions.AddCommandParam("pObjectId", IfxType.Char, sourceObjectId);
                result = source.DatabaseFunctions.ExecuteProc();
                Logger.Log(result.Successful ? "    " + user["DisplayName"] + " moved to the target server" : "(error) removing the moved user from the source server in MigrateUsers:" + result, true, true);
            }
        }
    }
}
