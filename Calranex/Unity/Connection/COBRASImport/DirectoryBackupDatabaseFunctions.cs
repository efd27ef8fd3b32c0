/*
 * Wraps one shared OLE DB connection to a backup directory database held in an Access MDB file,
 * and supplies the lookups, updates and value translations an import into a Connection server
 * needs. BackupDatabaseFilesPresent must succeed first: it opens that connection, validates the
 * file and fills the backed-up version fields that later methods branch on, chiefly
 * BackedupDatabaseRev and BackedUpUnityVersion. The mapping helpers read and write translation
 * columns such as NewObjectID inside the backup. The timezone and directory searches also query
 * the destination Connection server through GlobalItems. Problems found during import are inserted
 * into the ProblemReport table using the Current* properties, and GenerateAfterImportReport_Html
 * later turns that table into an HTML report through one static writer. Message backup databases
 * sitting beside the main file are found once, cached, and opened per call for counting, secure
 * checks and blob extraction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// Queries for a COBRAS Backup MDB file
    /// </summary>
    public static class DirectoryBackupDatabaseFunctions
    {
        /// <summary>
        /// The single connection every backup query helper in this class uses.
        /// BackupDatabaseFilesPresent closes it and reopens it on each newly chosen file. Every
        /// helper checks that its State is Open before building a command, and returns a failure
        /// value instead of throwing when it is not.
        /// </summary>
        private static readonly OleDbConnection BackupMdbConnection = new OleDbConnection();
        /// <summary>
        /// Cache of Jet connection strings for the message backup files, built lazily by
        /// GetListOfMessageBackupConnectionStrings. Null means the folder has not been scanned yet;
        /// ClearMessageConnectionStringList sets it back to null so the next request rescans.
        /// </summary>
        private static List<string> _listOfMessageBackupConnectionStrings;
        // hold the datatable passed in as a function level variable so it can be assigned on the worker thread
        // then there's no need to marshall the datatable across thread boundaries
        private static DataTable _backgroundDataTable = new DataTable();
        /// <summary>
        /// Modal dialog shown by FillDataTableBackground while a fill runs on a worker thread. The
        /// same instance is shown again for every background fill, and CloseSplash is what ends
        /// each showing.
        /// </summary>
        private static readonly FrmSplashScreen SplashScreen = new FrmSplashScreen();
        /// <summary>
        /// Task for the current background fill. FillDataTableBackground checks IsCompleted after
        /// the dialog returns to tell a finished fill from one the user dismissed early.
        /// </summary>
        private static Task _backgroundTask;
        /// <summary>
        /// Result of the last completed background fill, copied here from the worker's captured
        /// local just before it is returned to the caller.
        /// </summary>
        private static DbFetchResult _backgroundReturnValue;
        /// <summary>
        /// Writer for the HTML report. StartHtmlReport opens it, WriteReportLine writes through it
        /// and CloseHtmlReport ends the document; WriteReportLine drops lines while it is null.
        /// </summary>
        private static StreamWriter _htmlReportWriter;

        #region Class properties

        /// <summary>
        /// FULL paths to the backup MDB file used to populate this program
        /// </summary>
        public static string PathToCurrentBackupFile { get; private set; }

        /// <summary>
        /// Full path to the zip archive containned greeting in older backups
        /// </summary>
        public static string PathToGreetingZipArchive { get; private set; }

        /// <summary>
        /// Secure message password - will be verified if secure messages are found in the backup
        /// </summary>
        public static string SecureMessagePassword { get; private set; }

        /// <summary>
        /// A string expressing the Unity version number of the COBRAS database file currently mapped
        /// </summary>
        public static UnityVersionDetails BackedUpUnityVersion { get; private set; }

        /// <summary>
        /// A string expressing the Unity server name included in the backup file
        /// </summary>
        public static string BackedUpServerName { get; private set; }

        /// <summary>
        /// The date/time the backup stepped off on the source server - pulled from backup MDB file
        /// </summary>
        public static DateTime BackedUpTime { get; private set; }

        /// <summary>
        /// The database rev pulled out of the backup
        /// </summary>
        public static int BackedupDatabaseRev { get; private set; }

        /// <summary>
        /// The backup type read out of the backup - 0=full, 1=hot mode, 2=limited
        /// </summary>
        public static int BackupType { get; private set; }

        /// <summary>
        /// The MDB file objectID currently being served as a reference by one of COBRAS's object classes
        /// </summary>
        public static string CurrentObjectId { get; set; }

        /// <summary>
        /// The Sub Object currently being served as a reference by one of COBRAS's object classes
        /// </summary>
        public static string CurrentSubObjectName { get; set; }

        /// <summary>
        /// The UnityObjectType currently being served as a reference by one of COBRAS's object classes
        /// </summary>
        public static UnityObjectType CurrentUnityObjectType { get; set; }

        // if the backup has a tenant in it, tenant count will be >= 1
        /// <summary>
        /// The tenant count in a tenant backup - should only ever be = 1
        /// </summary>
        public static int TenantCount { get; set; }

        /// <summary>
        /// The tenant name in the backup - should be equal to the tenant requested on the Connection system
        /// </summary>
        public static string TenantAlias { get; set; }

        /// <summary>
        /// A string of the SMTP domain the tenant uses
        /// </summary>
        public static string TenantDomain { get; set; }

        /// <summary>
        /// Combo box item pairing a display name with an ObjectID. The ComboBox shows whatever
        /// ToString returns, and GetIdFromCurrentComboBoxItem casts the selected item back to this
        /// type to read ObjectId.
        /// </summary>
        private class ConnectionObject
        {
            public ConnectionObject(string pDisplayName, string pObjectId)
            {
                DisplayName = pDisplayName;
                ObjectId = pObjectId;
            }

            private string DisplayName { get; set; }
            public string ObjectId { get; private set; }


            /// <summary>
            /// ComboBox renders its items by calling ToString, so the display name is the text the
            /// user sees in the list.
            /// </summary>
            public override string ToString()
            {
                return DisplayName;
            }
        }

        #endregion

        /// <summary>
        /// Fetch a list of language codes the backup requires
        /// </summary>
        /// <returns></returns>
        public static List<int> GetAllReferencedLanguageCodesFromBackup()
        {
            Logger.LogMethodEntry("GetAllReferencedLanguageCodesFromBackup", "DirectoryBackupDatabaseFunctions");
            // Returned empty when the fetch fails, so a caller can't tell a read error from a
            // backup that references no languages.
            var returnValue = new List<int>();

            DataTable languageData;

            // UNION merges the language columns of four tables and removes duplicate values, so
            // each code appears once. The WHERE and GROUP BY belong only to the Interviewers
            // branch, which is why blank values from the other three tables still have to be
            // filtered in the loop below.
            const string query =
                "Select [language] from CallHandlers UNION Select [language] FROM subscribers UNION Select LanguageCode as [language] FROM CUC_GreetingStreams UNION select [language] FROM Interviewers WHERE [language] IS NOT NULL GROUP BY [language]";
            DbFetchResult fetchResult = FillDataTableBlocking(query, out languageData);
            if (!fetchResult.Successful)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) fetching data in GetAllReferencedLanguageCodesFromBackup on DirectoryBackupDatabaseFunctions:" + fetchResult.ToString());
                return returnValue;
            }
            foreach (DataRow dr in languageData.Rows)
            {
                // A NULL language arrives as DBNull, whose ToString is empty, so such rows are
                // skipped rather than converted.
                if (string.IsNullOrEmpty(dr[0].ToString()))
                {
                    continue;
                }
                // Each remaining row is converted with the ToInt extension from Calranex.Utility
                // and added in the order the query returned it.
                returnValue.Add(dr[0].ToString().ToInt());
            }
            return returnValue;
        }

        /// <summary>
        /// Clear out residual other info prior to a new mapping of backup
        /// </summary>
        public static void ClearDatabaseSettings()
        {
            Logger.LogMethodEntry("ClearDatabaseValues", "DirectoryBackupDatabaseFunctions");
            // Resets every per-import flag and translation column so a new mapping run starts with
            // nothing selected, marked new or modified, or mapped to a Connection ObjectID. Each
            // statement runs on its own through ExecuteNonQuery; a failure is logged there and the
            // remaining statements still run, because the return values are not checked.
            ExecuteNonQuery(
                "UPDATE Subscribers SET Selected=false, Overwrite=false, New=false, Modified=false, NewObjectID='',  NewPartitionObjectID=''");
            ExecuteNonQuery(
                "UPDATE CallHAndlers SET Selected=false, Overwrite=false, New=false, Modified=false, NewObjectID='', NewPartitionObjectID=''");
            ExecuteNonQuery(
                "UPDATE PublicDistributionLists SET Selected=false, new=false, NewObjectID='', NewPartitionObjectID=''");
            ExecuteNonQuery(
                "UPDATE Interviewers SET Selected=false, NewObjectID='', NewPartitionObjectID=''");
            ExecuteNonQuery("UPDATE CUC_Schedules SET NewObjectID=''");
            ExecuteNonQuery("UPDATE COS SET NewObjectID=''");
            ExecuteNonQuery("UPDATE NameLookupHandlers SET NewObjectID='', NewPartitionObjectID=''");
            ExecuteNonQuery("UPDATE Switches SET NewObjectID=''");
            ExecuteNonQuery("UPDATE RoutingRules SET Selected=false, NewObjectID=''");
            ExecuteNonQuery("UPDATE Schedules SET Selected=false, New=false, NewObjectID='', NewDisplayName=''");
            ExecuteNonQuery("Update CUC_Partition SET NewObjectID=''");
            ExecuteNonQuery("Update CUC_SearchSpace SET NewObjectID=''");
            ExecuteNonQuery("UPDATE DTMFAccessID SET NewObjectID=''");
            ExecuteNonQuery("UPDATE CUC_NotifierRules SET NewObjectID=''");
            ExecuteNonQuery("UPDATE CUC_RoutingRules SET Selected=false");
            ExecuteNonQuery("UPDATE CUC_PostGreetingRecording SET Selected=false, NewObjectID=''");
            ExecuteNonQuery("UPDATE NameLookupHandlers SET Selected=false, NewObjectID=''");
            ExecuteNonQuery("UPDATE CUC_Mailstores SET NewObjectID=''");
            ExecuteNonQuery("UPDATE CUC_FaxServer SET NewObjectID=''");
            ExecuteNonQuery("UPDATE CUC_ExternalService SET NewObjectID=''");
            ExecuteNonQuery("UPDATE CUC_SMPPProvider SET NewObjectID=''");

            // These tables are emptied outright instead of having columns reset. ProblemReport is
            // the table AddProblemReportRecord fills and GenerateAfterImportReport_Html reads.
            ExecuteNonQuery("DELETE * FROM SyncTickets");
            ExecuteNonQuery("DELETE * FROM ProblemReport");
            ExecuteNonQuery("DELETE * FROM DisabledNotificationDevices");

            // Tenant and CUC_KeyMapAction are only touched for backups at database revision 43 or
            // later, and CUC_AdminUsers only from 47. BackedupDatabaseRev comes from
            // FillBackedUpVersionInfo, so this method relies on a backup having been opened
            // through BackupDatabaseFilesPresent first.
            if (BackedupDatabaseRev >= 43)
            {
                ExecuteNonQuery("UPDATE Tenant SET NewObjectID=''");
                ExecuteNonQuery("UPDATE CUC_KeyMapAction SET Selected=false, NewConversationName=''");
            }
            if (BackedupDatabaseRev >= 47)
            {
                ExecuteNonQuery("UPDATE CUC_AdminUsers SET NewObjectID='', selected=false");
            }
        }

        /// <summary>
        /// Translate a backup ObjectID to the new Connection ObjectID
        /// </summary>
        /// <param name="pMdbObjectId"></param>
        /// <param name="pObjectType"></param>
        /// <param name="pNewObjectId"></param>
        /// <param name="pLogErrors"></param>
        /// <returns></returns>
        public static bool GetNewObjectId(string pMdbObjectId, UnityObjectType pObjectType, out string pNewObjectId,
                                          bool pLogErrors = true)
        {
            Logger.LogMethodEntry("GetNewObjectId", "DirectoryBAckupDatabaseFunctions");
            // The out value is set to empty first so every early return, including the
            // invalid-type path, leaves a defined value.
            pNewObjectId = "";
            string table;
            // Most tables are matched on their source ObjectID column; the switch below overrides
            // this for the few types keyed differently.
            string columnName = "ObjectID";
            // Each supported type picks the backup table holding its NewObjectID translation.
            // Types without a case here, such as HolidaySchedule or RoutingRule, fall to the
            // default, break into an attached debugger, log an error and return false.
            switch (pObjectType)
            {
                case UnityObjectType.Cos:
                    table = "COS";
                    break;
                case UnityObjectType.NameLookupHandler:
                    table = "NameLookupHandlers";
                    break;
                case UnityObjectType.InterviewHandler:
                    table = "Interviewers";
                    break;
                case UnityObjectType.Subscriber:
                case UnityObjectType.GlobalUser:
                    table = "Subscribers";
                    break;
                case UnityObjectType.Schedules:
                    table = "Schedules";
                    // Unity backups (IsConnection false) key schedules by DisplayName, so for them
                    // the identifier passed in is a schedule name, not an ID. Connection backups
                    // keep ObjectID. The IsConnection flag comes from FillBackedUpVersionInfo.
                    columnName = BackedUpUnityVersion.IsConnection ? "ObjectID" : "DisplayName";
                    break;
                case UnityObjectType.Switch:
                    table = "Switches";
                    // The same split applies to phone systems: a Unity backup identifies a switch
                    // by SwitchID rather than ObjectID.
                    columnName = BackedUpUnityVersion.IsConnection ? "ObjectID" : "SwitchID";
                    break;
                case UnityObjectType.DistributionList:
                    table = "PublicDistributionLists";
                    break;
                case UnityObjectType.Mailstore:
                    table = "CUC_Mailstores";
                    break;
                case UnityObjectType.Partition:
                    table = "CUC_Partition";
                    break;
                case UnityObjectType.ExternalService:
                    table = "CUC_ExternalService";
                    break;
                case UnityObjectType.PostGreetingRecording:
                    table = "CUC_PostGreetingRecording";
                    break;
                case UnityObjectType.CustomKeyMap:
                    table = "CUC_KeyMapAction";
                    break;
                case UnityObjectType.FaxServer:
                    table = "CUC_FaxServer";
                    break;
                case UnityObjectType.SmppProvider:
                    table = "CUC_SMPPProvider";
                    break;
                case UnityObjectType.Searchspace:
                    table = "CUC_Searchspace";
                    break;
                case UnityObjectType.CallHandler:
                    table = "CallHandlers";
                    break;
                case UnityObjectType.NotificationTemplate:
                    table = "CUC_NotificationTemplate";
                    // Notification templates are keyed by NotificationTemplateId rather than
                    // ObjectID.
                    columnName = "NotificationTemplateId";
                    break;
                case UnityObjectType.CredentialPolicy:
                    table = "CredentialPolicy";
                    break;
                case UnityObjectType.ConfigurationSetting:
                    table = "CUC_Configuration";
                    break;
                default:
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) invalid object type in GetNewObjectId:" + pObjectType);
                    return false;
            }

            string sSql;
            // Custom key maps translate conversation names instead of IDs: the lookup returns
            // NewConversationName for the row whose ConversationName equals pMdbObjectId, and the
            // column chosen in the switch is not used.
            if (pObjectType == UnityObjectType.CustomKeyMap)
            {
                sSql = string.Format("SELECT NewConversationName FROM {0} WHERE ConversationName = ?", table);
            }
            else
            {
                // The key value is bound to the ? placeholder by GetSingleValueFromQuery; only the
                // table and column names, which come from the fixed switch above, are formatted
                // into the text. For a call handler this produces SELECT NewObjectID FROM
                // CallHandlers WHERE ObjectID = ?.
                sSql = string.Format("SELECT {0} FROM {1} WHERE {2} = ?", "NewObjectID", table, columnName);
            }

            // No-data errors are suppressed and the empty default is used, so a missing row and a
            // row whose NewObjectID is blank both reach the check below as an empty string. Trim
            // strips any padding stored with the value.
            pNewObjectId = GetSingleValueFromQuery(sSql, true, "", pMdbObjectId).Trim();
            if (string.IsNullOrEmpty(pNewObjectId))
            {
                // in some cases the backup just specifies the phone system to use, but doesn't reference in particular objects that
                // point at it - so we'll find the phone system to use and translate it here
                if (pObjectType == UnityObjectType.Switch && !string.IsNullOrEmpty(FormChooseTemplates.Default.GetMediaSwitchObjectId))
                {
                    Logger.Log("(information) phone system mapping not found, using phone system found in template", true, false);
                    pNewObjectId = FormChooseTemplates.Default.GetMediaSwitchObjectId;
                    return true;
                }
                // Callers probing for a mapping that may not exist pass false to keep the log
                // quiet; the return value is false either way.
                if (pLogErrors)
                {
                    Logger.Log(string.Format(
                        "(warning) unable to find mapping for MDBObjectId={0}, ObjectType={1} in GetNewObjectId on DirectoryBackupDatabaseFunctions.cs",
                        pMdbObjectId, pObjectType), true, false);
                }
                return false;
            }
            return true;
        }

        /// <summary>
        /// Translate a Connection ObjectID back into the original source Unity ObjectId by ObjectType
        /// </summary>
        /// <param name="pCxnObjectId"></param>
        /// <param name="pObjectType"></param>
        /// <param name="pOldObjectId"></param>
        /// <returns></returns>
        public static bool GetOldObjectId(string pCxnObjectId, UnityObjectType pObjectType, out string pOldObjectId)
        {
            Logger.LogMethodEntry("GetOldObjectId", "DirectoryBackupDatabaseFunctions");
            pOldObjectId = "";
            string table = "";
            // cxnColumnName is the column whose value is returned and mdbColumnName the column
            // compared with the input, the reverse of GetNewObjectId: the row whose NewObjectID
            // equals the Connection ID gives back its source key.
            string cxnColumnName = "ObjectID";
            string mdbColumnName = "NewObjectID";
            switch (pObjectType)
            {
                case UnityObjectType.Cos:
                    table = "COS";
                    break;
                case UnityObjectType.NameLookupHandler:
                    table = "NameLookupHandlers";
                    break;
                case UnityObjectType.InterviewHandler:
                    table = "Interviewers";
                    break;
                case UnityObjectType.Subscriber:
                case UnityObjectType.GlobalUser:
                    table = "Subscribers";
                    break;
                // Holiday schedules can be reversed here, although GetNewObjectId has no case for
                // them.
                case UnityObjectType.HolidaySchedule:
                    table = "CUC_Schedules";
                    cxnColumnName = "ObjectId";
                    break;
                case UnityObjectType.Schedules:
                    table = "Schedules";
                    // For Unity backups the value returned is a schedule DisplayName, or a
                    // SwitchID in the next case, matching the keys GetNewObjectId compares
                    // against.
                    cxnColumnName = BackedUpUnityVersion.IsConnection ? "ObjectID" : "DisplayName";
                    break;
                case UnityObjectType.Switch:
                    table = "Switches";
                    cxnColumnName = BackedUpUnityVersion.IsConnection ? "ObjectID" : "SwitchID";
                    break;
                case UnityObjectType.DistributionList:
                    table = "PublicDistributionLists";
                    break;
                case UnityObjectType.Mailstore:
                    table = "CUC_Mailstores";
                    break;
                case UnityObjectType.Partition:
                    table = "CUC_Partition";
                    break;
                case UnityObjectType.ExternalService:
                    table = "CUC_ExternalService";
                    break;
                case UnityObjectType.PostGreetingRecording:
                    table = "CUC_PostGreetingRecording";
                    break;
                case UnityObjectType.FaxServer:
                    table = "CUC_FaxServer";
                    break;
                case UnityObjectType.SmppProvider:
                    table = "CUC_SMPPProvider";
                    break;
                case UnityObjectType.Searchspace:
                    table = "CUC_Searchspace";
                    break;
                case UnityObjectType.CallHandler:
                    table = "CallHandlers";
                    break;
                case UnityObjectType.NotificationTemplate:
                    table = "CUC_NotificationTemplate";
                    cxnColumnName = "NotificationTemplateId";
                    break;
                case UnityObjectType.ConfigurationSetting:
                    table = "CUC_Configuration";
                    // Configuration settings are returned by their FullName rather than by an ID.
                    cxnColumnName = "FullName";
                    break;
                case UnityObjectType.CustomKeyMap:
                    break;
                default:
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) invalid object type in GetOldObjectId:" + pObjectType);
                    return false;
            }

            // Example: a call handler gives SELECT ObjectID FROM CallHandlers WHERE NewObjectID =
            // ?, with pCxnObjectId bound to the placeholder by GetSingleValueFromQuery.
            string sSql = string.Format("SELECT {0} FROM {1} WHERE {2} = ?", cxnColumnName, table, mdbColumnName);
            pOldObjectId = GetSingleValueFromQuery(sSql, true, "", pCxnObjectId).Trim();
            // A miss is logged at information level rather than as a warning, returns false, and
            // leaves the out value empty.
            if (string.IsNullOrEmpty(pOldObjectId))
            {
                Logger.Log(string.Format(
                    "(information) unable to find mapping for CxnObjectId={0}, ObjectType={1} in GetOldObjectId on DirectoryBackupDatabaseFunctions.cs",
                    pCxnObjectId, pObjectType), true, false);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Because we don't migrate all partitions in the source system, its possible a user
        /// will move to a different partition if they were deleted on the source system
        /// this function fetches the partition the user was assigned to
        /// </summary>
        /// <param name="pUserObjectId"></param>
        /// <param name="pPartitionObjectId"></param>
        /// <returns></returns>
        public static bool GetNewPartitionFromUserObjectId(string pUserObjectId, out string pPartitionObjectId)
        {
            pPartitionObjectId = "";
            // An empty user ID is logged as an error and rejected before any query runs.
            if (string.IsNullOrEmpty(pUserObjectId))
            {
                Logger.Log("(error) empty user objectID passed to GetNewPartitionFromUserObjectId on DirectoryBackupDatabaseFunctions.cs");
                return false;
            }
            // Returns true only when the user's row exists and its NewPartitionObjectID holds a
            // value; ClearDatabaseSettings blanks this column, so it is empty until something sets
            // it during the current mapping.
            pPartitionObjectId = GetSingleValueFromQuery("SELECT NewPartitionObjectID FROM Subscribers WHERE ObjectID=?", true, "", pUserObjectId);
            return !string.IsNullOrEmpty(pPartitionObjectId);
        }

        /// <summary>
        /// Gather version number from backup MDB file
        /// </summary>
        /// <returns></returns>
        private static bool FillBackedUpVersionInfo()
        {
            Logger.LogMethodEntry("FillBackedUpVersionInfo", "DirectoryBAckupDatabaseFunctions");
            // Needs the connection that BackupDatabaseFilesPresent opened; that method calls this
            // one only after confirming the VersionInfo table has rows.
            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                Logger.Log(
                    "(error) Connection to COBRAS Backup MDB file not valid in FillBackupVersionInfo on DirectoryBackupDatabaseFunctions",
                    true, true, false, false, true);
                return false;
            }
            // A fresh version object replaces the previous one before anything is read, so a
            // failed read leaves default version values, while BackupType, server name, time and
            // revision keep whatever the previous backup set.
            BackedUpUnityVersion = new UnityVersionDetails();
            OleDbDataReader oleDbReader = null;
            try
            {
                const string query = "SELECT * FROM VersionInfo";
                // pFailIfNoData makes an empty VersionInfo table count as failure. The reader may
                // still be handed back in that case, and the finally block disposes it.
                DbFetchResult returnResult = FillDataReader(query, out oleDbReader, true);
                if (!returnResult.Successful)
                {
                    Logger.Log("(error) fetching version info from COBRAS Backup MDB file in FillBackupVersionInfo on DirectoryBackupDatabaseFunctions:" + returnResult.ErrorDetails, true, true, false, false, true);
                    return false;
                }

                // Only the first VersionInfo row is read; any further rows are ignored.
                if (!oleDbReader.Read())
                {
                    Logger.Log(
                        "(error) no version information found in COBRAS Backup MDB file in FillBackupVersionInfo on DirectoryBackupDatabaseFunctions",
                        true, true, false, false, true);
                    return false;
                }
                // The five version fields have their own catch so a malformed version produces a
                // specific log message. int.Parse and bool.Parse throw on blank or non-numeric
                // text, for example an empty UnityVersionBuild or a UnityVersionbCUC value that is
                // neither True nor False.
                try
                {
                    BackedUpUnityVersion.Major = int.Parse(oleDbReader["UnityVersionMajor"].ToString());
                    BackedUpUnityVersion.Minor = int.Parse(oleDbReader["UnityVersionMinor"].ToString());
                    BackedUpUnityVersion.Build = int.Parse(oleDbReader["UnityVersionBuild"].ToString());
                    BackedUpUnityVersion.Rev = int.Parse(oleDbReader["UnityVersionRev"].ToString());
                    // IsConnection decides how schedules and switches are keyed in GetNewObjectId
                    // and GetOldObjectId, the wording of the report header, and which file type
                    // the secure password check extracts.
                    BackedUpUnityVersion.IsConnection = bool.Parse(oleDbReader["UnityVersionbCUC"].ToString());
                }
                catch (Exception e)
                {
                    Logger.Log("(error) parsing version information out from COBRAS Backup MDB file in FillBackupVersionInfo on DirectoryBackupDatabaseFunctions:" + e.Message, true, true, false, false, true);
                    return false;
                }
                // These parses sit outside the inner try, so a malformed BackupType or
                // BackupStartTime is caught by the outer handler with its generic message; either
                // way the method returns false.
                BackupType = int.Parse(oleDbReader["BackupType"].ToString());
                BackedUpServerName = oleDbReader["UnityServerName"].ToString();
                BackedUpTime = DateTime.Parse(oleDbReader["BackupStartTime"].ToString());
                // The database revision comes from the separate MDBVersion table. If that read
                // finds nothing, GetSingleValueFromQuery returns an empty string, int.Parse throws
                // and the whole read fails. Revision thresholds used elsewhere, such as 43, 47 and
                // 55, all compare against this value.
                BackedupDatabaseRev =
                    int.Parse(GetSingleValueFromQuery(
                        "SELECT Version from MDBVersion"));
            }
            catch (Exception ex)
            {
                Logger.Log(
                    "(error) in FillBackedUpVersionInfo on COBRASBackupDatabasefunctions.cs:" +
                    ex.Message);
                return false;
            }
            finally
            {
                // The reader is disposed on every path that obtained one, including the early
                // returns inside the try.
                if (oleDbReader != null)
                {
                    oleDbReader.Dispose();
                }
            }

            return true;
        }

        // test opening the backup MDB file to makes sure we're not sucking up invalid files
        /// <summary>
        /// Open the database for a media specified by the user in the UI - tests to make sure this is a valid file
        /// </summary>
        /// <param name="pPathToBackupDatabase"></param>
        /// <returns></returns>
        public static bool BackupDatabaseFilesPresent(string pPathToBackupDatabase)
        {
            Logger.LogMethodEntry("BackupDatabaseFilesPresent", "DirectoryBAckupDatabaseFunctions");
            // The checks run in a fixed order and the first failure returns false: the file
            // exists, the connection opens, VersionInfo has rows, the file is writable, the
            // version info parses, and for briefcase restores CallHandlers has rows.
            if (string.IsNullOrEmpty(pPathToBackupDatabase) || !File.Exists(pPathToBackupDatabase))
            {
                return false;
            }
            // Connection string for the Jet 4.0 OLE DB provider pointed at the chosen .mdb file.
            string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + pPathToBackupDatabase;

            // The shared connection is closed first because an OleDbConnection's ConnectionString
            // can only be changed while it is closed; this also releases any previously opened
            // backup.
            if (BackupMdbConnection.State == ConnectionState.Open)
            {
                BackupMdbConnection.Close();
            }

            BackupMdbConnection.ConnectionString = connectionString;
            try
            {
                BackupMdbConnection.Open();
            }
            catch (InvalidOperationException e)
            {
                // Every open failure is logged and reported as false; the three handlers differ
                // only in the wording of the message.
                Logger.Log("(error) Failed to open backup MDB file in BackupDatabaseFilesPresent with an InvalidOperatonException:" + e.Message, true, true, false, false, true);
                return false;
            }
            catch (OleDbException e)
            {
                Logger.Log("(error) Failed to open backup MDB file in BackupDatabaseFilesPresent with an InvalidOperatonException:" + e.Message, true, true, false, false, true);
                return false;
            }
            catch (Exception e)
            {
                Logger.Log("(error) Failed to open backup MDB file in BackupDatabaseFilesPresent:" + e.Message, true, true, false, false, true);
                return false;
            }

            // is this a valid backup MDB file
            if (GetCount("SELECT COUNT(*) FROM VersionInfo") < 1)
            {
                // GetCount returns 0 both for an empty table and for a failed query, such as one
                // against a file with no VersionInfo table, so either case lands here.
                Logger.Log(
                    "MDB File selected has no VersionInfo table in it - it is either not a valid COBRAS backup file or is a very old version no longer supported or you are trying to open a message backup database instead of the directory backup database.  You always open the directory backup even if you're only restoring messages.",
                    true, true, false, false, true);
                return false;
            }

            // check for read-only
            var fileInfo = new FileInfo(pPathToBackupDatabase);
            // The import writes back into this file, for example through ClearDatabaseSettings and
            // AddProblemReportRecord, so a read-only file is refused before any of that starts.
            if (fileInfo.IsReadOnly)
            {
                Logger.Log(
                    "MDB file is marked for read only - COBRAS needs to update values in the databas during import.  Please make sure the file is set for read/write access before continuing.",
                    true, true, false, false, true);
                return false;
            }

            // if we don't have version information - the returned metadata is mangled and we may have an incompatible version or corrupted file.
            // The restore won't work at all well without this data in place - so lets not allow it.
            if (!FillBackedUpVersionInfo())
            {
                // FillBackedUpVersionInfo also sets BackedupDatabaseRev, BackupType, the server
                // name and the backup time, so every revision-gated method later depends on this
                // step succeeding.
                Logger.Log(
                    "Could not fetch Unity or Connection version backed up from COBRAS Backup file.",
                    true, true, false, false, true);
                return false;
            }

            // we should have data in the call handler table - if we don't - and this is not a message only restore, we're likely not dealing with a valid backup file
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase && GetCount("SELECT COUNT(*) FROM CallHandlers") < 1)
            {
                // Only briefcase restores require call handler rows; other restore modes accept an
                // empty CallHandlers table.
                Logger.Log(
                    "MDB File contains an empty table for call handler data - this is invalid.",
                    true, true, false, false, true);
                return false;
            }

            // The current-file path is assigned only after every check has passed, so
            // GetListOfMessageBackupConnectionStrings and the other readers of this property see
            // only an accepted file.
            PathToCurrentBackupFile = pPathToBackupDatabase;
            // The greeting archive is expected beside the backup with the same base name. Example:
            // C:\Backup\Dir.MDB becomes c:\backup\dir.zip. The whole path is lowercased before the
            // replace so the .mdb extension is matched regardless of its case.
            PathToGreetingZipArchive = PathToCurrentBackupFile.ToLower().Replace(".mdb", ".zip");
            if (!File.Exists(PathToGreetingZipArchive))
            {
                // An empty string, not null, signals that no greeting archive was found.
                PathToGreetingZipArchive = "";
            }

            return true;
        }

        /// <summary>
        /// A debug log output function to show the command being executed
        /// </summary>
        /// <param name="pBaseSqlQuery"></param>
        /// <param name="pCommand"></param>
        /// <param name="pIndentString"></param>
        /// <returns></returns>
        private static string GetFullSqlQueryWithParams(string pBaseSqlQuery, OleDbCommand pCommand,
                                                        string pIndentString = "    ")
        {
            Logger.LogMethodEntry("GetFullSqlQueryWithParams", "DirectoryBAckupDatabaseFunctions");
            string returnString = pBaseSqlQuery;
            // In this class it is called only on failure paths, to record what was actually sent.
            // Parameters follow the query one per line; since every helper adds them with an empty
            // name, a single bound value 42 appears as the query, a newline, "Parameters:", then
            // the indent followed by " = 42".
            if (pCommand.Parameters.Count > 0)
            {
                returnString += Environment.NewLine + "Parameters:" + Environment.NewLine;
                foreach (OleDbParameter param in pCommand.Parameters)
                {
                    // Each line is indent, name, " = ", value and a newline, so the output ends
                    // with a trailing newline whenever parameters exist.
                    returnString += string.Format("{0}{1} = {2}{3}", pIndentString, param.ParameterName, param.Value,
                                                  Environment.NewLine);
                }
            }
            return returnString;
        }

        /// <summary>
        /// Backed up timezone has to compare against the source Connection system
        /// The timezone is looked up by its localization key in the backup and then
        /// by that same key against the Connection database
        /// </summary>
        /// <param name="pTimezoneId"></param>
        /// <returns></returns>
        public static int GetCucTimezone(int pTimezoneId)
        {
            Logger.LogMethodEntry("GetCucTimezone", "DirectoryBAckupDatabaseFunctions");

            // Every failure path returns the input unchanged, so the caller always receives a
            // usable ID: backup connection closed, destination not connected, backup too old, or
            // the key missing on either side.
            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                Logger.Log(
                    "(error) Connection to COBRAS Backup MDB file not valid in GetCucTimezone on DirectoryBackupDatabaseFunctions",
                    true, true, false, false, true);
                return pTimezoneId;
            }

            if (GlobalItems.DestinationConnectionServer == null ||
                GlobalItems.DestinationConnectionServer.DatabaseConnectionStatus != ConnectionStatus.Connected)
            {
                Logger.Log(
                    "(error) Connection to Unity Connection database not valid in GetCucTimezone on DirectoryBackupDatabaseFunctions",
                    true, true, false, false, true);
                return pTimezoneId;
            }

            // does the backup include timezones - if not - skip this lookup steo
            if (BackedupDatabaseRev < 55)
            {
                // CUC_Timezone is only consulted for backups at revision 55 or later; for example
                // a revision 50 backup returns pTimezoneId as it was passed.
                Logger.Log("    Backup is older than 55, no timezone table included to check against, using existing timezone id");
                return pTimezoneId;
            }

            string query = "SELECT LocalizationKey from CUC_Timezone WHERE TimezoneId=?";

            // The timezone ID is bound as a parameter and no-data errors are suppressed, so a
            // missing row comes back as an empty string and is handled by the warning below.
            string backedUpLocalizationKey = GetSingleValueFromQuery(query, true, "", pTimezoneId);
            if (string.IsNullOrEmpty(backedUpLocalizationKey))
            {
                Logger.Log("(warning) unable to find timezone localiation key in backup database in GetCucTimezone using timezone id=" + pTimezoneId,
                           true, true);
                return pTimezoneId;
            }

            // connection timezones will be stored in the form: "eng:EST(-0500) -- Eastern Standard Time".
            query = "Select TimezoneId FROM vw_Timezone WHERE LocalizationKey=?";
            // The same LocalizationKey is looked up in the destination's vw_Timezone, so a zone
            // whose numeric ID differs between source and target still translates by key. The ID
            // text is converted with ToInt on the way out.
            string availableTimezoneId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(query, true, "", backedUpLocalizationKey);
            if (string.IsNullOrEmpty(availableTimezoneId))
            {
                Logger.Log("(warning) unable to find timezone id by localization key against Connection DB in GetCucTimezone using localization key=" + backedUpLocalizationKey, true, true);
                return pTimezoneId;
            }
            return availableTimezoneId.ToInt();
        }

        /// <summary>
        /// Log the administrator details included in the backup
        /// </summary>
        public static void LogBackupAdminInfo()
        {
            Logger.LogMethodEntry("LogBackupAdminInfo", "DirectoryBAckupDatabaseFunctions");

            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                Logger.Log(
                    "(error) Connection to COBRAS Backup MDB file not valid in LogBackupAdminInfo on DirectoryBackupDatabaseFunctions",
                    true, true, false, false, true);
                return;
            }

            DataTable table;

            const string query = "SELECT * FROM VersionInfo";
            // pFailIfNoData makes an empty VersionInfo table a failure; the Rows.Count test
            // repeats that condition alongside the null check.
            DbFetchResult fetchResult = FillDataTableBlocking(query, out table, true);
            if (!fetchResult.Successful || table == null || table.Rows.Count < 1)
            {
                Logger.Log("(warning) failed to fetch administration details in LogBackupAdminInfo on DirectoryBackupDatabseFunctions.cs:" + fetchResult.ToString());
                return;
            }

            // Only the first VersionInfo row is reported, the same row FillBackedUpVersionInfo
            // reads.
            DataRow tableRow = table.Rows[0];

            // Column values are concatenated as returned; a DBNull column prints as empty text
            // after the label.
            Logger.Log("Backup done by user with alias=" + tableRow["UserName"], false, true);
            Logger.Log("Backup done in Windows domain=" + tableRow["DomainName"], false, true);
            Logger.Log("Backup of server name=" + tableRow["BackedupServerName"], false, true);
            // ConvertToDateFormat contains the exception handler - don't re-rout here
            Logger.Log("Backup local start time=" + (tableRow["BackupStartTime"].ToString()).ConvertToDateFormat("G"), false, true);

            // if this is hot mode, indicated shot to shot mode, and pass along the DRS server information
            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
            {
                // Hot mode reads the source and target server names from GlobalItems, not from the
                // backup file.
                Logger.Log("Hot mode connection to Connection migration:", false, true);
                Logger.Log(
                    "Source Connection server=" + GlobalItems.CurrentConnectionServer.DatabaseServerName,
                    true, true);
                Logger.Log(
                    "Target Connection server=" + GlobalItems.TargetConnectionServer.DatabaseServerName, true,
                    true);
            }

            int intValue;

            // A non-numeric BackupType skips the type line entirely; any number other than 0 or 1,
            // for example 2 or 5, is logged as LIMITED.
            if (int.TryParse(tableRow["BackupType"].ToString(), out intValue))
            {
                switch (intValue)
                {
                    case 0:
                        Logger.Log("Backup type is FULL", false, true);
                        break;
                    case 1:
                        Logger.Log("Backup type is HOT MODE", false, true);
                        break;
                    default:
                        Logger.Log("Backup type is LIMITED", false, true);
                        break;
                }
            }
            table.Dispose();
        }

        /// <summary>
        /// Called during Unity to Connection restores - the old MDB file included timezones which contain
        /// more than just bias information - these simply don't exist in Connection.  We log the info
        /// but also attempt to find a timezone suitible for translation in Connection - first by strike 1
        /// and if that fails then by bias against timezone info
        /// </summary>
        /// <param name="pUnityTimezoneId"></param>
        /// <returns></returns>
        public static long GetConnectionIdFromUnityTimezoneId(long pUnityTimezoneId)
        {
            Logger.LogMethodEntry("GetConnectionIdFromUnityTimezoneId", "DirectoryBAckupDatabaseFunctions");
            // 0 is the result for every failure and also for an input of 0.
            long returnValue = 0;

            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                Logger.Log("(error) Connection to COBRAS Backup MDB file not valid in GetConnectionIdFromUnityTimezoneId on DirectoryBackupDatabaseFunctions", true, true, false, false, true);
                return returnValue;
            }

            // zero is a valid unity timezone entry
            if (pUnityTimezoneId == 0)
            {
                // An input of 0 returns 0 at once, without any lookup.
                return returnValue;
            }

            // the timezone is the DOH hash from Unity
            const string query = "SELECT * FROM UnityTimeZones WHERE DOHHash=?";

            DataTable table;
            // The DOHHash lookup must match exactly one UnityTimeZones row; none or several are
            // treated as failure and return 0.
            DbFetchResult fetchResult = FillDataTableBlocking(query, out table, true, pUnityTimezoneId);
            if (!fetchResult.Successful || table.Rows.Count != 1)
            {

                Logger.Log("(error) failed fetching DOH hash in GetConnectionIdFromUnityTimezoneId on DirectoryBackupDatabaseFunctions:" + fetchResult.ToString());
                return returnValue;
            }

            // we need to hit the connection database now to get the connection Id of the matching bias
            const string query2 = "SELECT * FROM vw_Timezone WHERE Bias=?";
            DataTable cxnTable;
            // First pass: the backup row's GMTOffset is bound as the Bias parameter, and the first
            // Connection timezone with that bias becomes the fallback answer, whichever of several
            // same-bias zones the query happens to return first.
            fetchResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(query2, out cxnTable, true, table.Rows[0]["GMTOffset"].ToString());
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) failed fetching Connection timezones in GetConnectionIdFromUnityTimezoneId on DirectoryBackupDatabaseFunctions:" + fetchResult.ToString());
                return returnValue;
            }
            returnValue = cxnTable.Rows[0]["TimezoneId"].ToString().ToInt();

            // now attempt a more exact translation - 
            string localizedTimezoneName = GetModifiedTimezoneDisplayName(table.Rows[0]["DisplayName"].ToString());

            // Second pass narrows by name: the Unity display name is mapped to a Connection
            // display-name prefix, and an empty mapping keeps the bias-only answer.
            if (String.IsNullOrEmpty(localizedTimezoneName))
            {
                return returnValue;
            }
            // The mapped name is formatted into the LIKE pattern and the bias is bound to the
            // placeholder. Example: "(GMT-05:00) Eastern Time (US & Canada)" becomes DisplayName
            // LIKE '(GMT-05:00) America/New_York%' with the Unity row's GMTOffset as Bias.
            const string query3 = "SELECT timezoneID FROM vw_Timezone WHERE Bias=? AND DisplayName LIKE '{0}%'";
            // The bias-only ID is passed as the no-data default, so a name that matches nothing
            // falls back to the first-pass result instead of becoming empty and converting to 0.
            returnValue = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(String.Format(query3, localizedTimezoneName), true, returnValue.ToString(), table.Rows[0]["GMTOffset"].ToString()).ToInt();

            return returnValue;
        }

        /// <summary>
        /// Find a graceful way to drop timezones that are not present in Connection from one by the same bias
        /// </summary>
        /// <param name="pDisplayName"></param>
        /// <returns></returns>
        private static string GetModifiedTimezoneDisplayName(string pDisplayName)
        {
            string returnValue = "";

            // Returns an empty string for empty input, for the two zones in the ignore list and
            // for any name not listed, and GetConnectionIdFromUnityTimezoneId reads empty as keep
            // the bias-only match.
            if (string.IsNullOrEmpty(pDisplayName))
            {
                return returnValue;
            }
            // Matching is exact and case-sensitive on the whole Unity display name, so any
            // difference in spacing or punctuation falls to the default. Several Unity names share
            // one Connection prefix, for example the Chennai and Sri Jayawardenepura entries both
            // give "(GMT+05:30) Asia/Kolkata".
            switch (pDisplayName)
            {
                case "(GMT) Casablanca":
                    returnValue = "(GMT-00:00) Africa/Casablanca";
                    break;
                case "(GMT) Coordinated Universal Time":
                    returnValue = "(GMT-00:00) Etc/Universal";
                    break;
                case "(GMT) Greenwich Mean Time : Dublin, Edinburgh, Lisbon, London":
                    returnValue = "(GMT-00:00) Europe/London";
                    break;
                case "(GMT) Monrovia, Reykjavik":
                    returnValue = "(GMT-00:00) Africa/Monrovia";
                    break;
                case "(GMT+01:00) Amsterdam, Berlin, Bern, Rome, Stockholm, Vienna":
                    returnValue = "(GMT+01:00) Europe/Berlin";
                    break;
                case "(GMT+01:00) Belgrade, Bratislava, Budapest, Ljubljana, Prague":
                    returnValue = "(GMT+01:00) Europe/Belgrade";
                    break;
                case "(GMT+01:00) Brussels, Copenhagen, Madrid, Paris":
                    returnValue = "(GMT+01:00) Europe/Brussels";
                    break;
                case "(GMT+01:00) Sarajevo, Skopje, Warsaw, Zagreb":
                    returnValue = "(GMT+01:00) Europe/Sarajevo";
                    break;
                case "(GMT+01:00) West Central Africa":
                    returnValue = "(GMT+01:00) Africa/Algiers";
                    break;
                case "(GMT+02:00) Amman":
                    returnValue = "(GMT+02:00) Asia/Amman";
                    break;
                case "(GMT+02:00) Athens, Bucharest, Istanbul":
                    returnValue = "(GMT+02:00) Europe/Athens";
                    break;
                case "(GMT+02:00) Beirut":
                    returnValue = "(GMT+02:00) Asia/Beirut";
                    break;
                case "(GMT+02:00) Cairo":
                    returnValue = "(GMT+02:00) Africa/Cairo";
                    break;
                case "(GMT+02:00) Damascus":
                    returnValue = "(GMT+02:00) Asia/Damascus";
                    break;
                case "(GMT+02:00) Harare, Pretoria":
                    returnValue = "(GMT+02:00) Africa/Harare";
                    break;
                case "(GMT+02:00) Helsinki, Kyiv, Riga, Sofia, Tallinn, Vilnius":
                    returnValue = "(GMT+02:00) Europe/Helsinki";
                    break;
                case "(GMT+02:00) Jerusalem":
                    returnValue = "(GMT+02:00) Asia/Jerusalem";
                    break;
                case "(GMT+02:00) Minsk":
                    returnValue = "(GMT+02:00) Europe/Minsk";
                    break;
                // Both offsets seen on Windhoek names map to the same +01:00 Connection prefix.
                case "(GMT+02:00) Windhoek":
                case "(GMT+01:00) Windhoek":
                    returnValue = "(GMT+01:00) Africa/Windhoek";
                    break;
                case "(GMT+03:00) Baghdad":
                    returnValue = "(GMT+03:00) Asia/Baghdad";
                    break;
                case "(GMT+03:00) Kuwait, Riyadh":
                    returnValue = "(GMT+03:00) Asia/Kuwait";
                    break;
                case "(GMT+03:00) Moscow, St. Petersburg, Volgograd":
                    returnValue = "(GMT+03:00) Europe/Moscow";
                    break;
                case "(GMT+03:00) Nairobi":
                    returnValue = "(GMT+03:00) Africa/Nairobi";
                    break;
                case "(GMT+03:30) Tehran":
                    returnValue = "(GMT+03:30) Asia/Tehran";
                    break;
                case "(GMT+04:00) Abu Dhabi, Muscat":
                    returnValue = "(GMT+04:00) Asia/Muscat";
                    break;
                case "(GMT+04:00) Baku":
                    returnValue = "(GMT+04:00) Asia/Baku";
                    break;
                case "(GMT+04:00) Caucasus Standard Time":
                    returnValue = "(GMT+04:00) Etc/GMT-4";
                    break;
                case "(GMT+04:00) Port Louis":
                    returnValue = "(GMT+04:00) Etc/GMT-4";
                    break;
                case "(GMT+04:00) Tbilisi":
                    returnValue = "(GMT+04:00) Asia/Tbilisi";
                    break;
                case "(GMT+04:00) Yerevan":
                    returnValue = "(GMT+04:00) Asia/Yerevan";
                    break;
                case "(GMT+04:30) Kabul":
                    returnValue = "(GMT+04:30) Asia/Kabul";
                    break;
                case "(GMT+05:00) Ekaterinburg":
                    returnValue = "(GMT+05:00) Asia/Yekaterinburg";
                    break;
                case "(GMT+05:00) Islamabad, Karachi":
                    returnValue = "(GMT+05:00) Asia/Karachi";
                    break;
                case "(GMT+05:00) Tashkent":
                    returnValue = "(GMT+05:00) Asia/Tashkent";
                    break;
                case "(GMT+05:30) Chennai, Kolkata, Mumbai, New Delhi":
                    returnValue = "(GMT+05:30) Asia/Kolkata";
                    break;
                case "(GMT+05:30) Sri Jayawardenepura":
                    returnValue = "(GMT+05:30) Asia/Kolkata";
                    break;
                case "(GMT+06:00) Astana":
                    returnValue = "(GMT+06:00) Asia/Dhaka";
                    break;
                case "(GMT+06:00) Dhaka":
                    returnValue = "(GMT+06:00) Asia/Dhaka";
                    break;
                case "(GMT+06:00) Novosibirsk":
                    returnValue = "(GMT+06:00) Asia/Novosibirsk";
                    break;
                case "(GMT+06:30) Yangon (Rangoon)":
                    returnValue = "(GMT+06:30) Asia/Rangoon";
                    break;
                case "(GMT+07:00) Bangkok, Hanoi, Jakarta":
                    returnValue = "(GMT+07:00) Asia/Bangkok";
                    break;
                case "(GMT+07:00) Krasnoyarsk":
                    returnValue = "(GMT+07:00) Asia/Krasnoyarsk";
                    break;
                case "(GMT+08:00) Beijing, Chongqing, Hong Kong, Urumqi":
                    returnValue = "(GMT+08:00) Asia/Hong_Kong";
                    break;
                case "(GMT+08:00) Irkutsk":
                    returnValue = "(GMT+08:00) Asia/Irkutsk";
                    break;
                case "(GMT+08:00) Kuala Lumpur, Singapore":
                    returnValue = "(GMT+08:00) Asia/Kuala_Lumpur";
                    break;
                case "(GMT+08:00) Perth":
                    returnValue = "(GMT+08:00) Australia/Perth";
                    break;
                case "(GMT+08:00) Taipei":
                    returnValue = "(GMT+08:00) Asia/Taipei";
                    break;
                case "(GMT+08:00) Ulaanbaatar":
                    returnValue = "(GMT+08:00) Asia/Ulaanbaatar";
                    break;
                case "(GMT+09:00) Osaka, Sapporo, Tokyo":
                    returnValue = "(GMT+09:00) Asia/Tokyo";
                    break;
                case "(GMT+09:00) Seoul":
                    returnValue = "(GMT+09:00) Asia/Seoul";
                    break;
                case "(GMT+09:00) Yakutsk":
                    returnValue = "(GMT+09:00) Asia/Yakutsk";
                    break;
                case "(GMT+09:30) Adelaide":
                    returnValue = "(GMT+09:30) Australia/Adelaide";
                    break;
                case "(GMT+09:30) Darwin":
                    returnValue = "(GMT+09:30) Australia/Darwin";
                    break;
                case "(GMT+10:00) Brisbane":
                    returnValue = "(GMT+10:00) Australia/Brisbane";
                    break;
                case "(GMT+10:00) Canberra, Melbourne, Sydney":
                    returnValue = "(GMT+10:00) Australia/Sydney";
                    break;
                case "(GMT+10:00) Guam, Port Moresby":
                    returnValue = "(GMT+10:00) Pacific/Guam";
                    break;
                case "(GMT+10:00) Hobart":
                    returnValue = "(GMT+10:00) Australia/Hobart";
                    break;
                case "(GMT+10:00) Vladivostok":
                    returnValue = "(GMT+10:00) Asia/Vladivostok";
                    break;
                case "(GMT+11:00) Magadan, Solomon Is., New Caledonia":
                    returnValue = "(GMT+11:00) Asia/Magadan";
                    break;
                case "(GMT+12:00) Auckland, Wellington":
                    returnValue = "(GMT+12:00) Pacific/Auckland";
                    break;
                case "(GMT+12:00) Coordinated Universal Time+12":
                    returnValue = "(GMT+12:00) Etc/GMT-12";
                    break;
                case "(GMT+12:00) Fiji":
                    returnValue = "(GMT+12:00) Pacific/Fiji";
                    break;
                case "(GMT+12:00) Petropavlovsk-Kamchatsky - Old":
                    returnValue = "(GMT+12:00) Etc/GMT-12";
                    break;
                // This result has no "(GMT...)" prefix, so the LIKE pattern built from it matches
                // Connection display names that begin with the zone name itself; the Brasilia and
                // International Date Line West entries below are built the same way.
                case "(GMT+13:00) Nuku'alofa":
                    returnValue = "Etc/GMT-13";
                    break;
                case "(GMT-01:00) Azores":
                    returnValue = "(GMT-01:00) Atlantic/Azores";
                    break;
                case "(GMT-01:00) Cape Verde Is.":
                    returnValue = "(GMT-01:00) Atlantic/Cape_Verde";
                    break;
                case "(GMT-02:00) Coordinated Universal Time-02":
                    returnValue = "(GMT-02:00) Etc/GMT+2";
                    break;
                case "(GMT-02:00) Mid-Atlantic":
                    returnValue = "(GMT-02:00) Atlantic/South_Georgia";
                    break;
                case "(GMT-03:00) Brasilia":
                    returnValue = "Etc/GMT+3";
                    break;
                case "(GMT-03:00) Buenos Aires":
                    returnValue = "(GMT-03:00) America/Argentina/Buenos_Aires";
                    break;
                case "(GMT-03:00) Cayenne, Fortaleza":
                    returnValue = "(GMT-03:00) America/Cayenne";
                    break;
                case "(GMT-03:00) Greenland":
                    returnValue = "(GMT-03:00) Etc/GMT+3";
                    break;
                case "(GMT-03:00) Montevideo":
                    returnValue = "(GMT-03:00) America/Montevideo";
                    break;
                case "(GMT-04:00) Asuncion":
                    returnValue = "(GMT-04:00) America/Asuncion";
                    break;
                case "(GMT-04:00) Atlantic Time (Canada)":
                    returnValue = "(GMT-04:00) Atlantic/Stanley";
                    break;
                case "(GMT-04:00) Cuiaba":
                    returnValue = "(GMT-04:00) America/Cuiaba";
                    break;
                case "(GMT-04:00) Georgetown, La Paz, Manaus, San Juan":
                    returnValue = "(GMT-04:00) America/Manaus";
                    break;
                case "(GMT-04:00) Santiago":
                    returnValue = "(GMT-04:00) America/Santiago";
                    break;
                case "(GMT-04:30) Caracas":
                    returnValue = "(GMT-04:30) America/Caracas";
                    break;
                case "(GMT-05:00) Bogota, Lima, Quito":
                    returnValue = "(GMT-05:00) America/Bogota";
                    break;
                case "(GMT-05:00) Eastern Time (US & Canada)":
                    returnValue = "(GMT-05:00) America/New_York";
                    break;
                case "(GMT-05:00) Indiana (East)":
                    returnValue = "(GMT-05:00) America/Indiana/Indianapolis";
                    break;
                case "(GMT-06:00) Central America":
                    returnValue = "(GMT-06:00) America/Belize";
                    break;
                case "(GMT-06:00) Central Time (US & Canada)":
                    returnValue = "(GMT-06:00) America/North_Dakota/Center";
                    break;
                case "(GMT-06:00) Guadalajara, Mexico City, Monterrey - New":
                    returnValue = "(GMT-06:00) America/Mexico_City";
                    break;
                case "(GMT-06:00) Guadalajara, Mexico City, Monterrey - Old":
                    returnValue = "(GMT-06:00) America/Mexico_City";
                    break;
                case "(GMT-06:00) Saskatchewan":
                    returnValue = "(GMT-06:00) America/Winnipeg";
                    break;
                case "(GMT-07:00) Arizona":
                    returnValue = "(GMT-07:00) America/Phoenix";
                    break;
                case "(GMT-07:00) Chihuahua, La Paz, Mazatlan - New":
                    returnValue = "(GMT-07:00) America/Chihuahua";
                    break;
                case "(GMT-07:00) Chihuahua, La Paz, Mazatlan - Old":
                    returnValue = "(GMT-07:00) America/Chihuahua";
                    break;
                case "(GMT-07:00) Mountain Time (US & Canada)":
                    returnValue = "(GMT-07:00) America/Denver";
                    break;
                case "(GMT-08:00) Baja California":
                    returnValue = "(GMT-08:00) America/Tijuana";
                    break;
                case "(GMT-08:00) Pacific Time (US & Canada)":
                case "(GMT-08:00) Pacific Time (US & Canada); Tijuana":
                    returnValue = "(GMT-08:00) America/Los_Angeles";
                    break;
                case "(GMT-09:00) Alaska":
                    returnValue = "(GMT-09:00) America/Juneau";
                    break;
                case "(GMT-10:00) Hawaii":
                    returnValue = "(GMT-10:00) Pacific/Honolulu";
                    break;
                case "(GMT-11:00) Coordinated Universal Time-11":
                    returnValue = "(GMT-11:00) Etc/GMT+11";
                    break;
                case "(GMT-11:00) Samoa":
                    returnValue = "(GMT-11:00) Pacific/Midway";
                    break;
                case "(GMT-12:00) International Date Line West":
                    returnValue = "Etc/GMT+12";
                    break;
                // ignore these valid Connection timezones
                case "(GMT+05:45) Kathmandu":
                // These two return empty, so the caller keeps its bias match, and they skip the
                // debugger break the default case triggers.
                case "(GMT-03:30) Newfoundland":
                    break;
                // Unknown names break into an attached debugger but are not logged, and return
                // empty.
                default:
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    break;
            }
            return returnValue;
        }

        /// <summary>
        /// Quick cross-walk on conversation names - sourced from Unity to be used in Connection - we do this for conversations renamed
        /// or removed by Calranex
        /// </summary>
        /// <param name="pUnityConversationName"></param>
        /// <returns></returns>
        public static string GetConnectionConvNameFromUnityConvName(string pUnityConversationName)
        {
            if (string.IsNullOrEmpty(pUnityConversationName))
            {
                return "";
            }
            // Comparison is case-insensitive through ToUpper, so "AvConvSystemTransfer" and
            // "AVCONVSYSTEMTRANSFER" both give "SystemTransfer".
            switch (pUnityConversationName.ToUpper())
            {
                case "AVCONVSUBSYSTEMTRANSFER":
                    return "SubSysTransfer";
                case "AVCONVSYSTEMTRANSFER":
                    return "SystemTransfer";
                case "CHINTERVIEW":
                    return "PHInterview";
                // Conversations with no Connection counterpart are replaced by SubSignIn, and a
                // warning is logged each time one is met.
                case "CONVCVMMBOXRESET":
                    Logger.Log("(warning) ConvCVMMboxReset conversation referenced - Connection does not support this conversation - forcing to SignIn", true, true);
                    return "SubSignIn";
                case "CONVHOTELCHECKEDOUT":
                    Logger.Log(
                        "(warning) ConvHotelCheckedOut conversation referenced - Connection does not support this conversation - forcing to SignIn", true,
                        true);
                    return "SubSignIn";
                case "AVCONVEASYSIGNIN":
                    return "EasySignIn";
                case "SUBSIGNINARCHIVEDMAILBOX":
                    Logger.Log(
                        "(warning) SubSignInArchivedMailbox conversation referenced - Connection does not support this conversation - forcing to SignIn", true,
                        true);
                    return "SubSignIn";
                default:
                    // Names with no entry pass through in their original casing, not the
                    // uppercased form used for matching.
                    return pUnityConversationName;
            }
        }

        /// <summary>
        /// Supporting function for Day and Holiday schedule migrations - This function
        /// takes a date like 8/15/2009 13:03:23 and converts it to be
        /// 8/15/2009 13:05:00 - this is done to meet Connection's data model
        /// requirements which prevents minutes intervals from anything but 00, 05, 10 etc...
        /// </summary>
        /// <param name="pDate"></param>
        /// <param name="pDescription"></param>
        /// <returns></returns>
        public static DateTime TimeRoundedToNearest5Minutes(DateTime pDate, string pDescription)
        {
            // round up to the next 5 minute interval
            var clipInterval = TimeSpan.FromMinutes(5);
            // Ceiling division on ticks: adding one interval minus one tick before dividing rounds
            // any partial interval up. Example: 13:03:23 becomes 13:05:00, 13:05:00 stays as it
            // is, and 13:05:00 plus one tick becomes 13:10:00. The DateTime(long) constructor
            // yields Kind Unspecified, so the input's Kind is not carried over.
            var retVal = new DateTime((pDate.Ticks + clipInterval.Ticks - 1) / clipInterval.Ticks * clipInterval.Ticks);

            // Only an actual change is logged, with the caller's description naming the field that
            // moved.
            if (retVal != pDate)
            {
                Logger.Log(String.Format("(information) {0} changed from:{1} to:{2} to bring it into compliance with Connection's data model", pDescription, pDate, retVal),
                           true, false);
            }
            return retVal;
        }

        /// <summary>
        /// Convert a date string to a 5-minute interval compliant date
        /// </summary>
        /// <param name="pDate"></param>
        /// <param name="pDescription"></param>
        /// <returns></returns>
        public static DateTime TimeRoundedToNearest5Minutes(string pDate, string pDescription)
        {
            DateTime pDateOut;
            // When parsing fails TryParse leaves DateTime.MinValue in the out variable, and that
            // is what the caller receives after the error is logged.
            if (!DateTime.TryParse(pDate, out pDateOut))
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) invalid date string format passed to TimeRoundedToNearest5Minutes on DirectoryBackupDatabaseFunctions:" + pDate);
                return pDateOut;
            }
            return TimeRoundedToNearest5Minutes(pDateOut, pDescription);
        }

        /// <summary>
        /// Bit Rates in Connection are 50,100, 150 or 200
        /// </summary>
        /// <param name="pSpeed"></param>
        /// <param name="pDescription"></param>
        public static int IntToConnectionSpeed(string pSpeed, string pDescription)
        {
            int intOut;
            // Unparsable text logs an error and falls back to 100, the same value chosen for 0 in
            // the integer overload.
            if (!int.TryParse(pSpeed, out intOut))
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) invalid integer string format passed to IntToConnectionSpeed on DirectoryBackupDatabaseFunctions:" + pSpeed);
                return 100;
            }
            return IntToConnectionSpeed(intOut, pDescription);
        }

        /// <summary>
        /// Bit Rates in Connection are 50,100, 150 or 200
        /// </summary>
        /// <param name="pSpeed"></param>
        /// <param name="pDescription"></param>
        public static int IntToConnectionSpeed(int pSpeed, string pDescription)
        {
            // this is ok - no change necessary
            if (IntExtensions.ContainedInList(pSpeed, new[] { 50, 100, 150, 200 }))
            {
                return pSpeed;
            }

            // fix it
            int speed;
            // Values outside the allowed set snap to a rate using breakpoints at 76, 126 and 176:
            // 60 gives 50, 110 gives 100, 126 gives 150, 300 gives 200. Zero gets 100, and
            // negative numbers fall into the first range and give 50.
            if (pSpeed == 0)
            {
                speed = 100;
            }
            else if (pSpeed < 76)
            {
                speed = 50;
            }
            else if (pSpeed < 126)
            {
                speed = 100;
            }
            else if (pSpeed < 176)
            {
                speed = 150;
            }
            else
            {
                speed = 200;
            }
            // Logged only when the value changed; allowed inputs already returned above without
            // any log line.
            Logger.Log(String.Format("(information) speed setting for {0} changed from {1} to {2} to bring it into Connection compliance", pDescription, pSpeed, speed));
            return speed;
        }

        /// <summary>
        /// Transcode unity property to a value range that is valid against Connection
        /// </summary>
        /// <param name="pPropertyName"></param>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public static long GetConnectionValueFromUnityProperty(string pPropertyName, long pValue)
        {
            long minRange;
            long maxRange;
            // Property names match case-insensitively through ToUpper, so "pTransferRings" selects
            // the 2..19 range. Each case sets an inclusive range that the value is clamped into
            // below.
            switch (pPropertyName.ToUpper())
            {
                case "PREPEATINTERVAL":
                    minRange = 0;
                    maxRange = 60;
                    break;

                case "PTRANSFERRINGS":
                    minRange = 2;
                    maxRange = 19;
                    break;

                case "PBUSYRETRYINTERVAL":
                case "PRINGSTOWAIT":
                case "PRNARETRYINTERVAL":
                    minRange = 1;
                    maxRange = 100;
                    break;

                case "PINITIALDELAY":
                    minRange = 0;
                    maxRange = 120;
                    break;

                case "PDIALDELAY":
                case "PRETRIESONBUSY":
                case "PRETRIESONRNA":
                    minRange = 0;
                    maxRange = 100;
                    break;

                case "PCOMMANDDIGITTIMEOUT":
                    minRange = 250;
                    maxRange = 5000;
                    break;

                case "PONEKEYDELAY":
                    minRange = 0;
                    maxRange = 5000;
                    break;

                case "PREPEATMENU":
                    minRange = 0;
                    maxRange = 10;
                    break;

                default:
                    Logger.Log("(warning) unknown property name passed to GetConnectionValueFromUnityProperty:" + pPropertyName);
                    // Unknown names log a warning and return 0, not the input value.
                    return 0;
            }
            long returnValue = pValue;
            // Clamp to the range: PTRANSFERRINGS 25 becomes 19, 1 becomes 2 and 10 stays 10. Only
            // one of the two checks can fire, because every range's minimum is below its maximum.
            if (pValue < minRange)
            {
                returnValue = minRange;
            }
            if (pValue > maxRange)
            {
                returnValue = maxRange;
            }

            // Only a changed value is logged, naming the property and both values.
            if (returnValue != pValue)
            {
                Logger.Log(
                    String.Format(
                        "(information) - property {0} was forced from value={1} to a value={2} to bring it into Connection's data compliance requirements.",
                        pPropertyName,
                        pValue, returnValue));
            }
            return returnValue;
        }

        /// <summary>
        /// Overload of above byt with a string pass-in instead of a long
        /// </summary>
        /// <param name="pPropertyName"></param>
        /// <param name="pValue"></param>
        /// <returns></returns>
        public static long GetConnectionValueFromUnityProperty(string pPropertyName, string pValue)
        {
            long returnVal;
            // Non-numeric or empty text logs a warning and returns 0, the same result as an
            // unknown property.
            if (long.TryParse(pValue, out returnVal))
            {
                return GetConnectionValueFromUnityProperty(pPropertyName, returnVal);
            }
            Logger.Log("(warning) invalid or empty value string passed to GetConnectionValueFromUnityProperty - property name=" + pPropertyName + ", value=" + pValue, true, true, false, false, false, false, false);
            return 0;
        }

        /// <summary>
        /// Translate object type to something against the VUI structure - subscriber object types == call handler object types numerically in the backups
        /// </summary>
        /// <param name="pObjectTypeInt"></param>
        /// <param name="pTreatSubscribersAsCallHandlerTypes"></param>
        /// <returns></returns>
        public static UnityObjectType GetTargetObjectType(string pObjectTypeInt,
                                                          bool pTreatSubscribersAsCallHandlerTypes = true)
        {
            // Empty input and non-numeric input both give NullType; only numeric text continues to
            // the mapping.
            if (string.IsNullOrEmpty(pObjectTypeInt))
            {
                return UnityObjectType.NullType;
            }
            int objectTypeInt;
            if (!int.TryParse(pObjectTypeInt, out objectTypeInt))
            {
                Logger.Log("(error) invalie object type value passed to GetTargetObjectType on DirectoryBackupDatabaseFunctions.cs:" + pObjectTypeInt);
                return UnityObjectType.NullType;
            }

            // With the flag set, a Subscriber value is reported as CallHandler, so code walking
            // handler-style objects treats both alike; with the flag cleared the number is cast as
            // it is.
            if (pTreatSubscribersAsCallHandlerTypes)
            {
                if (
                    IntExtensions.ContainedInList(objectTypeInt, new[] {(int) UnityObjectType.CallHandler, (int) UnityObjectType.Subscriber}))
                {
                    return UnityObjectType.CallHandler;
                }
            }
            // The cast does not check that the number is a defined UnityObjectType member; an
            // unlisted number comes back as an unnamed enum value.
            return (UnityObjectType) objectTypeInt;
        }

        /// <summary>
        /// Generate information about the tenant used in the mapping
        /// </summary>
        /// <returns></returns>
        public static bool FillTenantInfo()
        {
            Logger.LogMethodEntry("FillTenantInfo", "DirectoryBAckupDatabaseFunctions");
            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                Logger.Log(
                    "(error) Connection to COBRAS Backup MDB file not valid in FillTenantInfo on DirectoryBackupDatabaseFunctions",
                    true, true, false, false, true);
                return false;
            }

            // Only backups at revision 43 or later have their Tenant table queried; older ones
            // return false and leave TenantCount unchanged.
            if (BackedupDatabaseRev >= 43)
            {
                // TenantCount is stored before the check, so after a false return a caller can
                // still read the real count, such as 0 or 2; only exactly one tenant goes on.
                TenantCount = GetCount("SELECT COUNT(*) FROM Tenant");
                if (TenantCount != 1)
                {
                    return false;
                }
            }
            else
            {
                // this is a unity backup - no tenant
                return false;
            }

            OleDbDataReader oleDbReader = null;
            try
            {
                const string query = "SELECT * FROM Tenant";
                // pFailIfNoData turns an empty Tenant table into a failed result, though the count
                // check above has already required one row.
                DbFetchResult returnResult = FillDataReader(query, out oleDbReader, true);
                if (!returnResult.Successful)
                {
                    Logger.Log("(error) fetching tenant info from COBRAS Backup MDB file in FillTenantInfo on DirectoryBackupDatabaseFunctions:" + returnResult.ErrorDetails, true, true, false, false, true);
                    return false;
                }

                if (!oleDbReader.Read())
                {
                    Logger.Log(
                        "(error) no tenant information found in COBRAS Backup MDB file in FillTenantInfo on DirectoryBackupDatabaseFunctions",
                        true, true, false, false, true);
                    return false;
                }
                // Alias and TenantSmtpDomain from the first row fill TenantAlias and TenantDomain;
                // a DBNull value becomes an empty string.
                TenantAlias = oleDbReader["Alias"].ToString();
                TenantDomain = oleDbReader["TenantSmtpDomain"].ToString();
            }
            catch (Exception ex)
            {
                Logger.Log(
                    "(error) in FillTenantInfo on COBRASBackupDatabasefunctions.cs:" +
                    ex.Message, true, true, false, false, false, false, false);
                return false;
            }
            finally
            {
                // Disposed on every path that obtained a reader, including the early returns
                // inside the try.
                if (oleDbReader != null)
                {
                    oleDbReader.Dispose();
                }
            }

            return true;
        }

        /// <summary>
        /// Entry function to generate a report and start off the mirrored log
        /// </summary>
        /// <param name="pImportStartTime"></param>
        /// <returns></returns>
        public static string GenerateAfterImportReport_Html(DateTime pImportStartTime)
        {
            Logger.LogMethodEntry("GenerateAfterImportReport_HTML", "DirectoryBackupDatabaseFunctions.cs");

            Logger.Log("Starting HTML report construction");
            // The report file name comes from the logger's naming scheme, built from a "Report"
            // prefix, the destination server name and an HTML extension.
            var pathToReportFile = Logger.GenerateLogFileName("Report", GlobalItems.DestinationConnectionServer.DatabaseServerName, "HTML");

            // start off the report
            if (!StartHtmlReport(pathToReportFile, pImportStartTime))
            {
                // If the header can't be written the user is told in a message box and an empty
                // path is returned; ProblemReport is never read.
                MessageBox.Show("Unable to generate after import HTML report - review log file for more details");
                return "";
            }

            DataTable problemData;

            // we need to sort this table because we reliably return results in a disorganized order and the report
            // looks terrible - we don't dependonthe order being returned, we just sort it out ourselves.
            const string query = "SELECT * FROM ProblemReport ORDER BY OBjectType, MDBObjectID, index, SubObjectName";

            // Rows must arrive grouped by object type, then object, then sub-object, because the
            // loop below writes a heading only when one of those keys changes; the ORDER BY in the
            // query supplies that grouping.
            DbFetchResult fetchResult = FillDataTableBlocking(query, out problemData);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching data in GenerateAfterImportReport_HTML on DirectoryBackupDatabaseFunctions.cs:" + fetchResult.ToString());
                return "";
            }

            // open the CSV file we log errors to - formerly this occured within GenerateAfterImportReport_CSV - but its
            // no longer valid because we're basing the error report on table values now that they're migrated
            //
            // start off the logging for any user issues
            GlobalItems.FailedUserCsvOutput.StartLogging("UsersWithErrors", GlobalItems.CurrentConnectionServer.DatabaseServerName);
            // Header row for the failed-user CSV; WriteUserToFailedImportCsvFile appends one alias
            // and extension row per subscriber that appears in the report.
            GlobalItems.FailedUserCsvOutput.LogAsCsv(new[] {"Alias", "Extension"});
            GlobalItems.FailedUserCsvOutput.FlushLogging();

            // -99 matches no stored type, so the first row always opens a section. A new type
            // resets the object and sub-object trackers, and a new object resets only the
            // sub-object tracker.
            var currentObjectType = -99;
            var currentObjectId = "";
            var currentSubObject = "";
            // Example: rows (type T, object A, sub "Greetings", d1), (T, A, "Greetings", d2), (T,
            // B, "", d3) write one T heading, A's description, one "Greetings" line, d1 and d2,
            // then B's description and d3. B's empty sub-object equals the just-reset tracker, so
            // no blank sub-object line is written.
            foreach (DataRow dr in problemData.Rows)
            {
                var objectId = dr["MDBObjectID"].ToString();
                var subObjectName = dr["SubObjectName"].ToString();
                // ObjectType was stored as an int by AddProblemReportRecord and is cast back to
                // UnityObjectType for the heading and description lookups.
                int objectType = (dr["OBjectType"].ToString()).ToInt();
                if (objectType != currentObjectType)
                {
                    currentObjectType = objectType;
                    currentObjectId = "";
                    currentSubObject = "";
                    WriteObjectSectionTitleToHtml((UnityObjectType)objectType);
                }
                if (!objectId.Equals(currentObjectId))
                {
                    currentObjectId = objectId;
                    currentSubObject = "";
                    WriteObjectDescriptionToHtml((UnityObjectType) currentObjectType, currentObjectId);
                }
                if (!subObjectName.Equals(currentSubObject))
                {
                    currentSubObject = subObjectName;
                    WriteReportLine("            " + subObjectName, TagTypes.Normal, OutputColor.Black);
                }

                WriteReportLine("                  " + dr["ProblemDescription"], TagTypes.Normal, OutputColor.Black);
            }
            // Closing tags are written before the CSV logging is stopped; the returned path points
            // at the finished report.
            CloseHtmlReport();

            // stop logging failed user list as we're done with that now
            GlobalItems.FailedUserCsvOutput.StopLogging();

            return pathToReportFile;
        }

        /// <summary>
        /// Write out headings for the report
        /// </summary>
        /// <param name="pObjectType"></param>
        private static void WriteObjectSectionTitleToHtml(UnityObjectType pObjectType)
        {
            // Types without a case here break into an attached debugger, log an error and write no
            // heading.
            switch (pObjectType)
            {
                case UnityObjectType.CallHandler:
                    WriteReportLine("Call Handlers", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.DistributionList:
                    WriteReportLine("Distribution Lists", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.InterviewHandler:
                    WriteReportLine("Interview Handlers", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.HolidaySchedule:
                    WriteReportLine("Holiday Schedules", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.Schedules:
                    WriteReportLine("Schedules", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.Subscriber:
                    WriteReportLine("Subscribers", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.User:
                    WriteReportLine("Users without Mailboxes", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.RoutingRule:
                    WriteReportLine("Routing Rules", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.NameLookupHandler:
                    WriteReportLine("Name Lookup Handlers", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.CustomKeyMap:
                    WriteReportLine("Custom Key Maps", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.PostGreetingRecording:
                    WriteReportLine("Post Greeting Recordings", TagTypes.Heading, OutputColor.Black);
                    return;
                case UnityObjectType.ConfigurationSetting:
                    WriteReportLine("Configuration Settings", TagTypes.Heading, OutputColor.Black);
                    return;
                default:
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) Invalid object type encountered in WriteObjectSectionTitleToHtml:" + pObjectType);
                    return;
            }
        }

        /// <summary>
        /// Write the failed user to a CSV file to go with the report
        /// </summary>
        /// <param name="pObjectType"></param>
        /// <param name="pObjectId"></param>
        private static void WriteUserToFailedImportCsvFile(UnityObjectType pObjectType, string pObjectId)
        {
            // Only subscribers go into the CSV; WriteObjectDescriptionToHtml already checks this
            // before calling, and the guard repeats the rule.
            if (pObjectType != UnityObjectType.Subscriber)
            {
                return;
            }

            DataTable failedUserTable;
            const string query = "SELECT Alias, DTMFAccessId from Subscribers WHERE ObjectID=?";
            DbFetchResult fetchResult = FillDataTableBlocking(query, out failedUserTable, false, pObjectId, false, pObjectId);
            // Exactly one matching subscriber row is required; otherwise a note is written into
            // the HTML report and no CSV row is added.
            if (!fetchResult.Successful || failedUserTable == null || failedUserTable.Rows.Count != 1)
            {
                WriteReportLine("Could not find user in MDB file in WriteUserToFailedImportCsvFile from objectId=" + pObjectId, TagTypes.Normal, OutputColor.Black);
                return;
            }

            // Row layout matches the CSV header written in GenerateAfterImportReport_Html: alias
            // first, then extension.
            GlobalItems.FailedUserCsvOutput.LogAsCsv(new[] {failedUserTable.Rows[0]["Alias"].ToString(), failedUserTable.Rows[0]["DTMFAccessId"].ToString()});
        }

        /// <summary>
        /// Write the title and hyperlink to the list of imports at the bottoms of the report
        /// </summary>
        /// <param name="pObjectType"></param>
        /// <param name="pObjectId"></param>
        private static void WriteObjectDescriptionToHtml(UnityObjectType pObjectType, string pObjectId)
        {
            // perform subscriber/user specific functions here - this is kinda worthless but its basically just telling the user what we did for informational purposes
            if (pObjectType == UnityObjectType.Subscriber)
            {
                // The CSV row is written before the HTML lookup, so a subscriber reaches the CSV
                // even if the lookup below finds nothing.
                WriteUserToFailedImportCsvFile(pObjectType, pObjectId);
            }

            DataTable data;
            string sqlQuery;
            string errorMessage;

            // handle the various object types
            switch (pObjectType)
            {
                // Each case selects the display name and Connection ObjectID from the backup table
                // for that type; call handlers alias TextName as DisplayName so the row handling
                // below is shared.
                case UnityObjectType.CallHandler:
                    sqlQuery = "SELECT TextName as DisplayName, newObjectID from CallHandlers WHERE ObjectID=?";
                    errorMessage = "    ERROR - Could not find call handler by ObjectID=";
                    break;
                case UnityObjectType.DistributionList:
                    sqlQuery = "SELECT DisplayName, NewObjectID from PublicDistributionLists WHERE ObjectID=?";
                    errorMessage = "      ERROR - Could not find distribution list by ObjectID=";
                    break;
                case UnityObjectType.InterviewHandler:
                    sqlQuery = "SELECT DisplayName, NewObjectID from Interviewers WHERE ObjectID=?";
                    errorMessage = "      ERROR - Could not find interview handler by ObjectID=";
                    break;
                case UnityObjectType.HolidaySchedule:
                    sqlQuery = "SELECT DisplayName, NewObjectID from CUC_Schedules WHERE ObjectID=?";
                    errorMessage = "      ERROR - Could not find holiday schedule by ObjectID=";
                    break;
                case UnityObjectType.Schedules:
                    sqlQuery = "SELECT DisplayName, NewObjectID from Schedules WHERE ObjectID=?";
                    errorMessage = "      ERROR - Could not find schedule by ObjectID=";
                    break;
                case UnityObjectType.NameLookupHandler:
                    sqlQuery = "SELECT DisplayName, NewObjectID from NameLookupHandlers WHERE ObjectID=?";
                    errorMessage = "      ERROR - Could not find directory handler by ObjectID=";
                    break;
                case UnityObjectType.Subscriber:
                    sqlQuery = "SELECT DisplayName, NewObjectID from Subscribers WHERE ObjectID=?";
                    errorMessage = "      ERROR - Could not find subscriber by ObjectID=";
                    break;
                case UnityObjectType.User:
                    sqlQuery = "SELECT DisplayName, NewObjectID from CUC_AdminUsers WHERE ObjectID=?";
                    errorMessage = "      ERROR - Could not find user by ObjectID=";
                    break;
                // Routing rules, custom key maps and configuration settings get no per-object
                // line, so their problem lines sit directly under the section heading.
                case UnityObjectType.RoutingRule:
                    return;
                case UnityObjectType.PostGreetingRecording:
                    sqlQuery = "SELECT DisplayName, NewObjectID from CUC_PostGreetingRecording WHERE ObjectID=?";
                    errorMessage = "      ERROR - Could not find post greeting recording by ObjectID=";
                    break;
                case UnityObjectType.CustomKeyMap:
                    return;
                case UnityObjectType.ConfigurationSetting:
                    return;
                default:
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log(
                        "(error) invalid object type encountered in WriteObjectDescriptionToHtml on DirectoryBackupDatabaseFunctions.cs:" +
                        pObjectType, true, true, false, false, false, false, false);
                    return;
            }

            // perform the lookup
            FillDataTableBlocking(sqlQuery, out data, false, pObjectId, false, pObjectId);
            // Anything other than exactly one row, including a failed fill, writes the type's
            // error text followed by the ID. Otherwise the line written below is the Connection
            // admin URL for NewObjectId, a closing quote with target="_blank", then the display
            // name, which WriteReportLine wraps as a link.
            if (data == null || data.Rows.Count != 1)
            {
                WriteReportLine(errorMessage + pObjectId, TagTypes.Normal, OutputColor.Black);
                return;
            }

            // write the complete entry
            WriteReportLine(
                GlobalItems.GetCucaUrlForObject(GlobalItems.DestinationConnectionServer, pObjectType,
                                                data.Rows[0]["NewObjectId"].ToString()) + "\"target=\"_blank\">" +
                data.Rows[0]["DisplayName"], TagTypes.Link, OutputColor.Black);
        }

        #region HTML Formatting Private functions

        /// <summary>
        /// Start off the HTML file by writing out the template file to it and connecting to thet previously opened file stream
        /// </summary>
        /// <param name="pPathToHtmlFile"></param>
        /// <param name="pImportStartTime"></param>
        /// <returns></returns>
        private static bool StartHtmlReport(string pPathToHtmlFile, DateTime pImportStartTime)
        {
            // delete it if it already exists
            if (File.Exists(pPathToHtmlFile))
            {
                // An existing report with the same name is deleted so the append below starts from
                // an empty file; a failed delete aborts the report.
                try
                {
                    File.Delete(pPathToHtmlFile);
                }
                catch (Exception e)
                {
                    Logger.Log(
                        "(error) deleting existing report file in STartHtmlReport on DirectoryBackupDatabaseFunctions.cs:" +
                        e, true, true, false, false, false, false, false);
                    return false;
                }
            }

            // grab the template file
            var templateFile = Directory.GetParent(Application.ExecutablePath) + "\\HTMLTemplate.txt";
            // HTMLTemplate.txt must sit next to the executable. Its text is copied as the opening
            // of the document, and CloseHtmlReport later supplies the closing div, body and html
            // tags.
            if (!File.Exists(templateFile))
            {
                Logger.Log(
                    "(error) unable to find HTMLTemplate.html file in installation folder - cannot generate report.",
                    true, true, false, false, true);
                return false;
            }
            // open output file
            _htmlReportWriter = File.AppendText(pPathToHtmlFile);
            // File.AppendText creates the file when it is absent, which after the delete above it
            // is; the writer then stays open in the static field until CloseHtmlReport.
            _htmlReportWriter.Write(File.ReadAllText(templateFile));

            // write out items gathered from doing the upgrade
            // Heading
            WriteReportLine("COBRAS Import Report", TagTypes.Heading, OutputColor.Black);
            WriteReportLine("     Import started at: " + pImportStartTime.ToString("yyyy-MM-dd HH:mm:ss"), TagTypes.Normal,
                            OutputColor.Black);
            WriteReportLine("    Import finished at: " + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), TagTypes.Normal,
                            OutputColor.Black);
            // The error and warning counts are read from the logger when the report starts, so
            // they cover everything logged during the import before this point.
            WriteReportLine("     Errors in import: " + Logger.ErrorCount, TagTypes.Normal, OutputColor.Black);
            WriteReportLine("   Warnings in import: " + Logger.WarningCount, TagTypes.Normal, OutputColor.Black);
            WriteReportLine(
                String.Format("    Local login={0}\\{1}", Environment.UserDomainName, Environment.UserName),
                TagTypes.Normal, OutputColor.Black);
            WriteReportLine("    Local maching name=" + Environment.MachineName, TagTypes.Normal, OutputColor.Black);
            WriteReportLine(
                "    Connection server name=" + GlobalItems.DestinationConnectionServer.DatabaseServerName,
                TagTypes.Normal, OutputColor.Black);
            WriteReportLine(
                "    Connection server version=" + GlobalItems.DestinationConnectionServer.UnityVersionString,
                TagTypes.Normal, OutputColor.Black);
            // Whether the source was Unity or Connection comes from the backup's VersionInfo, read
            // when the file was opened.
            if (BackedUpUnityVersion.IsConnection)
            {
                WriteReportLine("    Restoring from a backup of Connection version=" + BackedUpUnityVersion,
                                TagTypes.Normal, OutputColor.Black);
            }
            else
            {
                WriteReportLine("    Restoring from a backup of Unity version=" + BackedUpUnityVersion, TagTypes.Normal,
                                OutputColor.Black);
            }
            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
            {
                WriteReportLine(
                    String.Format(
                        "    Running in Connection to Connection hot mode from SOURCE server={0} to TARGET server={1}",
                        GlobalItems.CurrentConnectionServer.DatabaseServerName, GlobalItems.TargetConnectionServer.DatabaseServerName),
                    TagTypes.Normal, OutputColor.Black);
            }
            else
            {
                WriteReportLine("    Running in breifcase mode.", TagTypes.Normal, OutputColor.Black);
            }
            WriteReportLine("    Running COBRAS Import version=" + Application.ProductVersion, TagTypes.Normal,
                            OutputColor.Black);
            WriteReportLine("================================================================" + Environment.NewLine, TagTypes.Normal,
                            OutputColor.Black);
            return true;
        }

        /// <summary>
        /// Add closing tags to fine off the HTML file and close and dispose of it
        /// </summary>
        private static void CloseHtmlReport()
        {
            // Returns at once when no writer exists; otherwise appends the tags that close the
            // elements left open by the template.
            if (_htmlReportWriter == null)
            {
                return;
            }
            _htmlReportWriter.WriteLine("<p class=MsoNormal><![if !supportEmptyParas]>&nbsp;<![endif]><o:p></o:p></p>");
            _htmlReportWriter.WriteLine("</div>");
            _htmlReportWriter.WriteLine("</body>");
            _htmlReportWriter.WriteLine("</html>");
            _htmlReportWriter.Close();
            _htmlReportWriter.Dispose();
        }

        /// <summary>
        /// Write a line to the report in the correct HTML format to make the output pretty
        /// </summary>
        /// <param name="pLine"></param>
        /// <param name="pTagType"></param>
        /// <param name="pColor"></param>
        private static void WriteReportLine(string pLine, TagTypes pTagType = TagTypes.Normal,
                                            OutputColor pColor = OutputColor.Black)
        {
            // With no open writer the line is dropped after breaking into an attached debugger.
            if (_htmlReportWriter == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return;
            }

            // check for special out color escapes
            if (pLine.Contains("(error)"))
            {
                // Marker text in the line overrides the requested color, tested in the order
                // error, warning, information; a line holding both "(error)" and "(warning)" comes
                // out red.
                pColor = OutputColor.Red;
            }
            else if (pLine.Contains("(warning)"))
            {
                pColor = OutputColor.Yellow;
            }
            else if (pLine.Contains("(information)"))
            {
                pColor = OutputColor.Blue;
            }

            // html doesn't honor unnerscored spaces
            var xlatedLine = pLine.Replace(" ", "&nbsp;");

            // The replace above runs on the whole line, so leading indentation is kept: a line
            // starting with four spaces starts with four &nbsp; entities.
            string beginTag;
            string endTag;

            switch (pTagType)
            {
                case TagTypes.Normal:
                    beginTag = "<p class=MsoNormal>";
                    endTag = "</p>";
                    break;
                case TagTypes.Heading:
                    beginTag = "<h1>";
                    endTag = "</h1>";
                    break;
                // Link lines carry their own URL and closing quote: the caller passes URL, then
                // "target="_blank">, then the name, so with this opening tag the output reads <a
                // href="URL"target="_blank">Name</a>. Spaces in the URL are also replaced, since
                // the replace covered the whole line.
                case TagTypes.Link:
                    beginTag = "<p class=MsoNormal><a href=\"";
                    endTag = "</a></p>";
                    // Links get no color span, even when a marker in the text set a color above.
                    pColor = OutputColor.None;
                    break;
                default:
                    Logger.Log("(error) invalid tag type encoutnered in WriteReportLine on DirectoryBackupDatabaseFunctions.cs:" + pTagType);
                    return;
            }

            // The color span nests inside the block tag: Normal with Red gives <p
            // class=MsoNormal><span style='color:red'>text</span></p>.
            switch (pColor)
            {
                case OutputColor.Black:
                    beginTag += "<span style='color:black'>";
                    endTag = "</span>" + endTag;
                    break;
                case OutputColor.Red:
                    beginTag += "<span style='color:red'>";
                    endTag = "</span>" + endTag;
                    break;
                case OutputColor.Blue:
                    beginTag += "<span style='color:blue'>";
                    endTag = "</span>" + endTag;
                    break;
                case OutputColor.Green:
                    beginTag += "<span style='color:green'>";
                    endTag = "</span>" + endTag;
                    break;
                // Yellow is rendered as orange.
                case OutputColor.Yellow:
                    beginTag += "<span style='color:orange'>";
                    endTag = "</span>" + endTag;
                    break;
                case OutputColor.None:
                    break;
                // An unknown color logs an error but the line is still written, just without a
                // span.
                default:
                    Logger.Log("(error) invalid color tag encountered in WriteReportLine on DirectoryBackupDatabaseFunctions.cs:" + pColor);
                    break;
            }

            xlatedLine = beginTag + xlatedLine + endTag;
            _htmlReportWriter.WriteLine(xlatedLine);
        }

        // Normal is just a standard report
        // link is a hyperlink
        // heading is a big bold header to start off the report
        private enum TagTypes
        {
            Normal = 0,
            Heading = 1,
            Link = 2,
        }

        // None ignores this, the others set the actual color
        private enum OutputColor
        {
            /// <summary>
            /// None is selected internally for links and produces no span; the other members each
            /// map to a span color in WriteReportLine.
            /// </summary>
            None = -1,
            Black = 0,
            Blue = 1,
            Red = 2,
            Green = 3,
            Yellow = 4
        }

        #endregion

        /// <summary>
        /// Add an error row to the output HTML report file using a special MDB file called ProblemReport
        /// </summary>
        /// <param name="pProblemDescription"></param>
        public static void AddProblemReportRecord(string pProblemDescription)
        {
            Logger.LogMethodEntry("AddProblemReportRecord", "DirectoryBAckupDatabaseFunctions");
            // The record describes whatever object the import last set in CurrentObjectId,
            // CurrentUnityObjectType and CurrentSubObjectName, so those must be set before
            // calling. A missing ID is replaced with "{none}", and that replacement is stored back
            // into the property, where it stays for later records until a caller sets a new ID.
            if (String.IsNullOrEmpty(CurrentObjectId))
            {
                CurrentObjectId = "{none}";
            }
            // A null sub-object becomes empty, which the report treats as no sub-object line.
            if (CurrentSubObjectName == null)
            {
                CurrentSubObjectName = "";
            }

            // OLE DB binds parameters by position, not by name, so the order of the AddRange array
            // must match the order of the VALUES list.
            var cmd =
                new OleDbCommand(
                    "INSERT INTO ProblemReport (MDBOBjectID, ObjectType, SubObjectName,ProblemDescription) VALUES (@MDBOBjectID, @ObjectType, @SubObjectName, @ProblemDescription)");
            cmd.Parameters.AddRange(new[]
                                        {
                                            new OleDbParameter("@MDBOBjectID", CurrentObjectId),
                                            new OleDbParameter("@ObjectType", (int) CurrentUnityObjectType),
                                            new OleDbParameter("@SubObjectName", CurrentSubObjectName),
                                            new OleDbParameter("@ProblemDescription", pProblemDescription)
                                        });
            // Runs on the shared backup connection; if it is not open, ExecuteNonQuery throws and
            // the catch below logs the exception.
            cmd.Connection = BackupMdbConnection;
            try
            {
                cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log(
                    "(error) adding problem report in AddProblemReportRecord on DirectoryBackupDatabaseFunctions.cs" +
                    ex);
            }
        }

        /// <summary>
        /// Reset the report tables in preparation for migration
        /// </summary>
        public static void ClearProblemReportDatabase()
        {
            // The same delete ClearDatabaseSettings performs, for clearing only the report table.
            ExecuteNonQuery("DELETE * FROM ProblemReport");
        }

        /// <summary>
        /// Output a data reader on the backup MDB file
        /// </summary>
        /// <param name="pQueryString"></param>
        /// <param name="pDataReader"></param>
        /// <param name="pFailIfNoData"></param>
        /// <param name="pParams"></param>
        /// <returns></returns>
        public static DbFetchResult FillDataReader(string pQueryString, out OleDbDataReader pDataReader,
                                                   bool pFailIfNoData = false, params object[] pParams)
        {
            // Starts as success; each failure path flips Successful and fills ErrorDetails, and
            // SqlQuery receives the expanded query only once a command exists.
            var returnResult = new DbFetchResult
            {
                Successful = true,
                ErrorDetails = "",
                SqlQuery = "",
            };

            Logger.LogMethodEntry("FillDataReader", "DirectoryBAckupDatabaseFunctions");

            // Stays null until a reader is created, so a caller seeing a failure must check for
            // null before disposing.
            pDataReader = null;
            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                returnResult.Successful = false;
                returnResult.ErrorDetails = "Access database is not open in FillDataReader on DirectoryBackupDatabaseFunctions.cs";
                Logger.Log(
                    "(error) Access database is not open in FillDataReader on DirectoryBackupDatabaseFunctions.cs",
                    true, true, false, false, true);
                return returnResult;
            }

            using (var cmd = new OleDbCommand())
            {
                cmd.CommandType = CommandType.Text;
                cmd.Connection = BackupMdbConnection;
                cmd.CommandText = pQueryString;

                // Each value binds to the next ? in the query text, so pParams must be supplied in
                // placeholder order; the parameter names are ignored for binding.
                foreach (object item in pParams)
                {
                    cmd.Parameters.AddWithValue("", item);
                }
                try
                {
                    // The reader comes back open on the shared connection; the caller owns it and
                    // must dispose it.
                    pDataReader = cmd.ExecuteReader();
                }
                catch (Exception e)
                {
                    returnResult.Successful = false;
                    returnResult.ErrorDetails = e.Message;
                    returnResult.SqlQuery = GetFullSqlQueryWithParams(pQueryString, cmd);
                    Logger.Log("(error) in FillDataReader on DirectoryBackupDatabaseFunctions:" + e.Message);
                    return returnResult;
                }

                // user needs to do a pDataReader.HasRows first to make sure this contains data
                if (pDataReader == null)
                {
                    returnResult.Successful = false;
                    returnResult.ErrorDetails = "Query returned NULL result set";
                    returnResult.SqlQuery = GetFullSqlQueryWithParams(pQueryString, cmd);
                    Logger.Log("(warning) empty data reader created in FillDataReader on DirectoryBackupDatabaseFunctions for query=" + pQueryString, true, true);
                    return returnResult;
                }

                // With pFailIfNoData an empty result is reported as failure, yet the open reader
                // is still returned in pDataReader, so the caller has to dispose it on this path
                // as well.
                if (pFailIfNoData)
                {
                    if (!pDataReader.HasRows)
                    {
                        returnResult.Successful = false;
                        returnResult.ErrorDetails = "No data returned on a query that required results";
                        returnResult.SqlQuery = GetFullSqlQueryWithParams(pQueryString, cmd);
                    }
                }
            }
            return returnResult;
        }

        /// <summary>
        /// Fill a specified data table from the backup MDB file
        /// </summary>
        /// <param name="pQueryString"></param>
        /// <param name="pDataTable"></param>
        /// <param name="pFailIfNoData"></param>
        /// <param name="pParams"></param>
        /// <returns></returns>
        public static DbFetchResult FillDataTableBlocking(string pQueryString, out DataTable pDataTable,
                                                          bool pFailIfNoData = false, params object[] pParams)
        {
            Logger.LogMethodEntry("FillDataTableBlocking", "DirectoryBackupDatabaseFunctions");
            var returnVal = new DbFetchResult
            {
                Successful = true,
                ErrorDetails = "",
                SqlQuery = "",
            };

            // A new, empty table is handed out on every path, including failures, so callers can
            // read Rows without a null check.
            pDataTable = new DataTable();
            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                returnVal.ErrorDetails = "Connection to backup database is closed.";
                returnVal.Successful = false;
                Logger.Log("(error) CxnDbConnection is not open in FillDataSetBlocking on DirectoryBackupDatabaseFunctions.cs", true, true, false, false, true);
                return returnVal;
            }
            // blocking fill - make sure we clear values here
            pDataTable.Clear();

            // Every query is logged with a [DEBUG] marker before it runs.
            Logger.Log("[DEBUG] FillDataTableBlocking query=" + pQueryString, true, false, false, true);

            using (var cmd = new OleDbCommand(pQueryString, BackupMdbConnection))
            {
                // Values bind to the ? placeholders in order, as in FillDataReader.
                foreach (object item in pParams)
                {
                    cmd.Parameters.AddWithValue("", item);
                }
                using (var adapter = new OleDbDataAdapter(cmd))
                {
                    try
                    {
                        // DbDataAdapter.Fill opens and closes the connection itself only when it
                        // finds it closed; here it is already open and stays open afterwards.
                        adapter.Fill(pDataTable);
                    }
                    catch (Exception e)
                    {
                        returnVal.ErrorDetails = e.Message;
                        returnVal.Successful = false;
                        returnVal.SqlQuery = GetFullSqlQueryWithParams(pQueryString, cmd);
                        Logger.Log("(error) in FillDataSetBlocking on DirectoryBackupDatabaseFunctions:" + e.Message);
                        return returnVal;
                    }
                }
            }

            // An empty result is a failure only when the caller asked for data; the empty table is
            // returned either way.
            if (pFailIfNoData && pDataTable.Rows.Count == 0)
            {
                returnVal.ErrorDetails = "No data returned on a query that required data to be returned";
                returnVal.Successful = false;
            }
            return returnVal;
        }

        /// <summary>
        /// The fill runs on a seperate thread while a dialog is put in front of the UI thread to prevent the user 
        /// from messing around during backgrond operations on the program
        /// </summary>
        /// <param name="pQueryString"></param>
        /// <param name="pDataTable"></param>
        /// <param name="pInvokingForm"></param>
        /// <returns></returns>
        public static DbFetchResult FillDataTableBackground(string pQueryString, out DataTable pDataTable,
                                                            Form pInvokingForm)
        {
            // Must be called on the UI thread: the continuation uses
            // TaskScheduler.FromCurrentSynchronizationContext, which needs a current
            // synchronization context, and ShowDialog below blocks here running a modal message
            // loop until the splash closes.
            using (var cancelTokenSource = new CancellationTokenSource())
            {
                // The shared field is cleared first so a table from an earlier fill can't be
                // returned by mistake.
                _backgroundDataTable = null;
                DataTable fillTable = null;
                DbFetchResult fillResult = new DbFetchResult();
                // The worker writes the locals captured by the lambda; they are read only after
                // IsCompleted is true, so the worker has finished with them by then.
                _backgroundTask = Task.Factory.StartNew(() =>
                {
                    fillResult = FillDataTableBlocking(pQueryString, out fillTable);
                });
                // the close is queued on the UI thread so it is handled by the dialog's message loop once it is showing
                _backgroundTask.ContinueWith(t => CloseSplash(), cancelTokenSource.Token,
                                             TaskContinuationOptions.None, TaskScheduler.FromCurrentSynchronizationContext());

                // Blocks until CloseSplash runs from the continuation or the user closes the
                // dialog; either way execution resumes here on the UI thread.
                SplashScreen.ShowDialog(pInvokingForm);
                // keep a pending close from reaching a later showing of the dialog
                try
                {
                    cancelTokenSource.Cancel();
                }
                catch
                {
                }
                // If the dialog closed before the fill finished, a failed result with an empty
                // table is returned; the worker is not stopped and runs on, and its result is not
                // used.
                if (!_backgroundTask.IsCompleted)
                {
                    pDataTable = new DataTable();
                    return new DbFetchResult
                    {
                        Successful = false,
                        ErrorDetails = "Background fill cancelled by user",
                        SqlQuery = pQueryString,
                    };
                }
                // Results are copied into the static fields and returned from there, so the last
                // completed fill also stays in those fields.
                _backgroundDataTable = fillTable;
                _backgroundReturnValue = fillResult;
            }
            pDataTable = _backgroundDataTable;
            return _backgroundReturnValue;
        }

        // close down the spash screen thread
        private delegate void CloseSplashDelegate();

        private static void CloseSplash()
        {
            if (SplashScreen == null)
            {
                return;
            }
            // Off the UI thread the call is re-posted to the form's thread with Invoke, which then
            // performs the close; from the continuation it already runs on the UI thread.
            if (SplashScreen.InvokeRequired)
            {
                SplashScreen.Invoke(new CloseSplashDelegate(CloseSplash));
                return;
            }
            // Closing the form ends the ShowDialog loop in FillDataTableBackground.
            SplashScreen.Close();
        }

        /// <summary>
        /// Find a count based on a query - returns 0 or the count
        /// </summary>
        /// <param name="pCountQueryString"></param>
        /// <param name="pParams"></param>
        /// <returns></returns>
        public static int GetCount(string pCountQueryString, params object[] pParams)
        {
            Logger.LogMethodEntry("GetCount", "DirectoryBackupDatabaseFunctions");
            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) COBRAS Backup database is not open in GetCount on DirectoryBackupDatabaseFunctions", true, true, false, false, false);
                // 0 is returned both for a real count of zero and for any error, so callers such
                // as BackupDatabaseFilesPresent can't tell a missing table from an empty one.
                return 0;
            }
            using (var cmd = new OleDbCommand())
            {
                cmd.Parameters.Clear();
                cmd.CommandType = CommandType.Text;
                cmd.Connection = BackupMdbConnection;
                cmd.CommandText = pCountQueryString;

                foreach (object item in pParams)
                {
                    cmd.Parameters.AddWithValue("", item);
                }
                try
                {
                    // The scalar is unboxed straight to int; if the first column is not an int, or
                    // no row comes back, the cast throws and the catch returns 0.
                    return (int)cmd.ExecuteScalar();
                }
                catch (Exception e)
                {
                    Logger.Log("(info) in GetCount on DirectoryBackupDatabaseFunctions:" + e.Message);
                    return 0;
                }
            }
        }

        /// <summary>
        /// We use this a lot - no need to fetch and entire datatable just to get one value from the backup
        /// </summary>
        /// <param name="pQueryString"></param>
        /// <param name="pSuppressErrorOnNoData"></param>
        /// <param name="pNoDataReturnString"></param>
        /// <param name="pParams"></param>
        /// <returns></returns>
        public static string GetSingleValueFromQuery(string pQueryString, bool pSuppressErrorOnNoData = false,
                                                     string pNoDataReturnString = "", params object[] pParams)
        {
            // we will get our return string from an open query against the SQL database
            OleDbDataReader oleDbReader = null;
            // If the query throws, the reader stays null and this empty string is returned, not
            // pNoDataReturnString.
            var returnString = "";
            Logger.LogMethodEntry("GetSingleValueFromQuery", "DirectoryBackupDatabaseFunctions");
            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) Connection is not open in GetSingleValueFromQuery on DirectoryBackupDatabaseFunctions", true, true, false, false, true);
                return "";
            }

            using (var cmd = new OleDbCommand())
            {
                cmd.Parameters.Clear();
                cmd.CommandType = CommandType.Text;
                cmd.Connection = BackupMdbConnection;
                cmd.CommandText = pQueryString;
                foreach (object item in pParams)
                {
                    cmd.Parameters.AddWithValue("", item);
                }
                try
                {
                    oleDbReader = cmd.ExecuteReader();
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in GetSingleValueFromQuery on DirectoryBackupDatabaseFunctions:" + ex.Message);
                }
                // An empty result logs an error unless suppressed and then yields the caller's
                // default; GetNewObjectId, for instance, suppresses the error and defaults to
                // empty.
                if (oleDbReader != null && !oleDbReader.HasRows)
                {
                    if (!pSuppressErrorOnNoData)
                    {
                        if (Debugger.IsAttached)
                        {
                            Debugger.Break();
                        }

                        Logger.Log("(error) Query returned no rows in GetSingleValueFromQuery on DirectoryBackupDatabaseFunctions:" + pQueryString, true, true, false, false, false, false, false);
                    }
                    returnString = pNoDataReturnString;
                }
                else if (oleDbReader != null && oleDbReader.Read())
                {
                    // Only the first column of the first row is used; a DBNull value becomes an
                    // empty string through ToString.
                    returnString = oleDbReader[0].ToString();
                }
                if (oleDbReader != null)
                {
                    // The reader is disposed before returning, so no reader from this helper stays
                    // open on the shared connection.
                    oleDbReader.Dispose();
                }
                return returnString;
            }
        }

        #region Client Specific Functions

        /// <summary>
        /// Find a user by their UI properties - it is expected this and the next three functions will change as we refactor the
        /// database structure in Unity and Connection to make sense at the GUI layer
        /// </summary>
        /// <param name="pAlias"></param>
        /// <param name="pExtension"></param>
        /// <param name="pMatchCountReturn"></param>
        /// <param name="pObjectIdReturn"></param>
        /// <param name="pMatchDescriptionReturn"></param>
        /// <returns></returns>
        public static bool FindUserByAliasOrExtension(string pAlias, string pExtension, out int pMatchCountReturn,
                                                      out string pObjectIdReturn, out string pMatchDescriptionReturn)
        {
            Logger.LogMethodEntry("FindUserByAliasOrExtension", "DirectoryBackupDatabaseFunctions");
            pMatchDescriptionReturn = "Error searching for matches";
            pObjectIdReturn = "";
            pMatchCountReturn = 0;

            Logger.Log(String.Format("    Searching for user by Alias={0} and extension={1}", pAlias, pExtension),
                       true, true);

            string sqlQuery;
            object[] queryParams;
            // The WHERE clause depends on which inputs are present: alias with extension, alias
            // alone, or extension alone. The last branch is also taken when both are empty, and
            // then searches for an empty extension.
            if (!string.IsNullOrEmpty(pAlias) && !string.IsNullOrEmpty(pExtension))
            {
                sqlQuery = "SELECT ObjectID FROM subscribers WHERE Alias = ? AND DTMFAccessID=?";
                // The alias is sent lowercased; the extension is sent as given.
                queryParams = new object[] {pAlias.ToLower(), pExtension};
            }
            else if (!string.IsNullOrEmpty(pAlias))
            {
                sqlQuery = "SELECT ObjectID FROM subscribers WHERE Alias = ?";
                queryParams = new object[] {pAlias.ToLower()};
            }
            else // exention only
            {
                sqlQuery = "SELECT ObjectID FROM subscribers WHERE DTMFAccessID=?";
                queryParams = new object[] {pExtension ?? ""};
            }
 
            OleDbDataReader data;
            // pFailIfNoData is false, so an empty result comes back as success and is handled by
            // the HasRows test below.
            DbFetchResult fetchResult = FillDataReader(sqlQuery, out data, false, queryParams);
            if (!fetchResult.Successful)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) in fetching users FindUserByAliasOrExtension in DirectoryBackupDatabaseFunctions with query=" + sqlQuery + "\nError=" + fetchResult.ErrorDetails, true, true);
                if (data != null)
                {
                    data.Dispose();
                }
                return false;
            }

            if (data == null || !data.HasRows)
            {
                if (data != null)
                {
                    data.Dispose();
                }
                pMatchDescriptionReturn = "No matches found";
                return false;
            }
            // we got at least one row back - fetch it
            data.Read();
            // The first match's ObjectID is kept even when the result turns out ambiguous, so
            // callers must check the return value and count, not just the ID.
            pObjectIdReturn = data[0].ToString();

            // ok, make sure we only returned one row
            if (data.Read())
            {
                // A second row means ambiguity. Only two rows are ever read, so 2 means more than
                // one, not the true number of matches; the counts are 0 for none or error, 1 for a
                // unique match and 2 for several.
                pMatchCountReturn = 2;
                pMatchDescriptionReturn = "Multiple users match alias and extension";
                data.Dispose();
                return false;
            }
            pMatchCountReturn = 1;
            // yes, only a single match, return true indicating we found a good match
            data.Dispose();
            return true;
        }

        /// <summary>
        /// Find a call handler by UI DisplayName and extension
        /// </summary>
        /// <param name="pName"></param>
        /// <param name="pExtension"></param>
        /// <param name="pMatchCountReturn"></param>
        /// <param name="pObjectIdReturn"></param>
        /// <param name="pMatchDescriptionReturn"></param>
        /// <returns></returns>
        public static bool FindCallHandlerByNameOrExtension(string pName, string pExtension, out int pMatchCountReturn,
                                                            out string pObjectIdReturn, out string pMatchDescriptionReturn)
        {
            Logger.LogMethodEntry("FindCallHandlerByNameOrExtension", "DirectoryBackupDatabaseFunctions");
            pMatchDescriptionReturn = "Error searching for matches";
            pObjectIdReturn = "";
            pMatchCountReturn = 0;

            Logger.Log(String.Format("    Searching for call handler by name={0} and extension={1}", pName, pExtension),
                       true, true);

            string sqlQuery;
            object[] queryParams;
            // Same three-way query choice as FindUserByAliasOrExtension, matched against TextName
            // in CallHandlers, with the name sent lowercased.
            if (!string.IsNullOrEmpty(pName) && !string.IsNullOrEmpty(pExtension))
            {
                sqlQuery = "SELECT ObjectID FROM callhandlers WHERE TextName = ? AND DTMFAccessID=?";
                queryParams = new object[] {pName.ToLower(), pExtension};
            }
            else if (!string.IsNullOrEmpty(pName))
            {
                sqlQuery = "SELECT ObjectID FROM callhandlers WHERE TextName = ?";
                queryParams = new object[] {pName.ToLower()};
            }
            else // extension only
            {
                sqlQuery = "SELECT ObjectID FROM callhandlers WHERE DTMFAccessID=?";
                queryParams = new object[] {pExtension ?? ""};
            }

            OleDbDataReader data;
            DbFetchResult fetchResult = FillDataReader(sqlQuery, out data, false, queryParams);
            if (!fetchResult.Successful)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) in fetching users FindCallHandlerByNameOrExtension in DirectoryBackupDatabaseFunctions with query=" + sqlQuery + "\nError=" + fetchResult.ErrorDetails, true, true);
                if (data != null)
                {
                    data.Dispose();
                }
                return false;
            }

            if (data == null || !data.HasRows)
            {
                if (data != null)
                {
                    data.Dispose();
                }
                pMatchDescriptionReturn = "No matches found";
                return false;
            }
            // we got at least one row back - fetch it
            data.Read();
            pObjectIdReturn = data[0].ToString();

            // ok, make sure we only returned one row
            if (data.Read())
            {
                // As in the user search, 2 means at least two handlers matched, and the first
                // one's ObjectID remains in the out value.
                pMatchCountReturn = 2;
                pMatchDescriptionReturn = "Multiple handlers match name and extension";
                data.Dispose();
                return false;
            }
            pMatchCountReturn = 1;
            // yes, only a single match, return true indicating we found a good match
            data.Dispose();
            return true;
        }

        /// <summary>
        /// Find an interview handler by UI DisplayName and extension
        /// </summary>
        /// <param name="pName"></param>
        /// <param name="pExtension"></param>
        /// <param name="pMatchCountReturn"></param>
        /// <param name="pObjectIdReturn"></param>
        /// <param name="pMatchDescriptionReturn"></param>
        /// <returns></returns>
        public static bool FindInterviewHandlerByNameOrExtension(string pName, string pExtension,
                                                                 out int pMatchCountReturn, out string pObjectIdReturn,
                                                                 out string pMatchDescriptionReturn)
        {
            Logger.LogMethodEntry("FindInterviewHandlerByNameOrExtension", "DirectoryBackupDatabaseFunctions");
            pMatchDescriptionReturn = "Error searching for matches";
            pObjectIdReturn = "";
            pMatchCountReturn = 0;

            Logger.Log(
                       String.Format("    Searching for interviewer by Name={0} and extension={1}", pName, pExtension),
                       true);
            string sqlQuery;
            object[] queryParams;
            // Same shape again; interview handlers are matched on DisplayName in Interviewers,
            // with the name sent lowercased.
            if (!string.IsNullOrEmpty(pName) && !string.IsNullOrEmpty(pExtension))
            {
                sqlQuery = "SELECT ObjectID FROM Interviewers WHERE DisplayName = ? AND DTMFAccessID=?";
                queryParams = new object[] {pName.ToLower(), pExtension};
            }
            else if (!string.IsNullOrEmpty(pName))
            {
                sqlQuery = "SELECT ObjectID FROM Interviewers WHERE DisplayName = ?";
                queryParams = new object[] {pName.ToLower()};
            }
            else // extension only
            {
                sqlQuery = "SELECT ObjectID FROM Interviewers WHERE DTMFAccessID=?";
                queryParams = new object[] {pExtension ?? ""};
            }

            OleDbDataReader data;
            DbFetchResult fetchResult = FillDataReader(sqlQuery, out data, false, queryParams);
            if (!fetchResult.Successful)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) in fetching users FindInterviewHandlerByNameOrExtension in DirectoryBackupDatabaseFunctions with query=" + sqlQuery + "\nError=" + fetchResult.ErrorDetails, true, true);
                if (data != null)
                {
                    data.Dispose();
                }
                return false;
            }

            if (data == null || !data.HasRows)
            {
                if (data != null)
                {
                    data.Dispose();
                }
                pMatchDescriptionReturn = "No matches found";
                return false;
            }
            // we got at least one row back - fetch it
            data.Read();
            pObjectIdReturn = data[0].ToString();

            // ok, make sure we only returned one row
            if (data.Read())
            {
                pMatchCountReturn = 2;
                pMatchDescriptionReturn = "Multiple handlers match name and extension";
                data.Dispose();
                return false;
            }
            pMatchCountReturn = 1;
            // yes, only a single match, return true indicating we found a good match
            data.Dispose();
            return true;
        }

        /// <summary>
        /// Find a public distribution list in the backup by UI Display name and extension
        /// </summary>
        /// <param name="pName"></param>
        /// <param name="pExtension"></param>
        /// <param name="pMatchCountReturn"></param>
        /// <param name="pObjectIdReturn"></param>
        /// <param name="pMatchDescriptionReturn"></param>
        /// <returns></returns>
        public static bool FindDistributionListByNameOrExtension(string pName, string pExtension,
                                                                 out int pMatchCountReturn, out string pObjectIdReturn,
                                                                 out string pMatchDescriptionReturn)
        {
            Logger.LogMethodEntry("FindDistributionListByNameOrExtension", "DirectoryBackupDatabaseFunctions");
            pMatchDescriptionReturn = "Error searching for matches";
            pObjectIdReturn = "";
            pMatchCountReturn = 0;

            Logger.Log(String.Format("    Searching for list by Name={0} and extension={1}", pName, pExtension),
                       true);
            string sqlQuery;
            object[] queryParams;
            if (!string.IsNullOrEmpty(pName) && !string.IsNullOrEmpty(pExtension))
            {
                // Distribution lists are matched on DisplayName in PublicDistributionLists; the
                // rest of the flow and the 0, 1, 2 counts match the other finders.
                sqlQuery = "SELECT ObjectID FROM PublicDistributionLists WHERE DisplayName = ? AND DTMFAccessID=?";
                queryParams = new object[] {pName.ToLower(), pExtension};
            }
            else if (!string.IsNullOrEmpty(pName))
            {
                sqlQuery = "SELECT ObjectID FROM PublicDistributionLists WHERE DisplayName = ?";
                queryParams = new object[] {pName.ToLower()};
            }
            else // extension only
            {
                sqlQuery = "SELECT ObjectID FROM PublicDistributionLists WHERE DTMFAccessID=?";
                queryParams = new object[] {pExtension ?? ""};
            }

            OleDbDataReader data;
            DbFetchResult fetchResult = FillDataReader(sqlQuery, out data, false, queryParams);
            if (!fetchResult.Successful)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) in fetching users FindDistributionListByNameOrExtension in DirectoryBackupDatabaseFunctions with query=" + sqlQuery + "\nError=" + fetchResult.ErrorDetails, true, true);
                if (data != null)
                {
                    data.Dispose();
                }
                return false;
            }

            if (data == null || !data.HasRows)
            {
                if (data != null)
                {
                    data.Dispose();
                }
                pMatchDescriptionReturn = "No matches found";
                return false;
            }
            // we got at least one row back - fetch it
            data.Read();
            pObjectIdReturn = data[0].ToString();

            // ok, make sure we only returned one row
            if (data.Read())
            {
                pMatchCountReturn = 2;
                pMatchDescriptionReturn = "Multiple lists match name and extension";
                data.Dispose();
                return false;
            }
            pMatchCountReturn = 1;
            // yes, only a single match, return true indicating we found a good match
            data.Dispose();
            return true;
        }

        /// <summary>
        /// Fetch the last mapping from MDB ObjectId to Connection ObjectID from ObjectMappingHistory - if it exists and if its real
        /// </summary>
        /// <param name="pBackupObjectId"></param>
        /// <param name="pUnityType"></param>
        /// <param name="pConnectionObjectId"></param>
        /// <param name="pConnectionDisplayName"></param>
        /// <param name="pConnectionExtension"></param>
        /// <returns></returns>
        public static bool FetchPreviousObjectMapping(string pBackupObjectId,
                                                      UnityObjectType pUnityType, out string pConnectionObjectId,
                                                      out string pConnectionDisplayName, out string pConnectionExtension)
        {
            pConnectionObjectId = "";
            pConnectionDisplayName = "";
            pConnectionExtension = "";
            Logger.LogMethodEntry("FetchPreviousObjectMapping", "DirectoryBackupDatabaseFunctions");

            // An empty source ID returns false before any query, with all outs empty.
            if (string.IsNullOrEmpty(pBackupObjectId))
            {
                return false;
            }

            DataTable returnTable;
            const string query = "SELECT VMObjectID FROM ObjectMappingHistory WHERE VMServerName=? AND MDBObjectID=? AND MDBObjectType=?";

            // History rows are keyed by the source Connection server name from GlobalItems, the
            // backup ObjectID and the object type, bound in that order to the three placeholders.
            DbFetchResult fetchResult = FillDataTableBlocking(query, out returnTable, false, GlobalItems.CurrentConnectionServer.DatabaseServerName, pBackupObjectId, pUnityType);
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching data in FetchPreviousObjectMapping on DirectoryBackupDatabaseFunctions.cs" + fetchResult.ToString());
                returnTable.Dispose();
                return false;
            }

            // No history row or several both return false with the outs still empty.
            if (returnTable.Rows.Count != 1)
            {
                returnTable.Dispose();
                return false;
            }
            // A remembered mapping is reported as usable only if the object still exists on the
            // destination; ObjectExistsInVoiceMailDatabase then fills the display name and
            // extension. pConnectionObjectId keeps the remembered ID even when that check returns
            // false.
            pConnectionObjectId = returnTable.Rows[0]["VMObjectID"].ToString();
            return ObjectExistsInVoiceMailDatabase(pConnectionObjectId, pUnityType, out pConnectionDisplayName, out pConnectionExtension);
        }

        /// <summary>
        /// Simple existance check - if it returns true, the out parameters will contain UI display string and extension
        /// </summary>
        /// <param name="pObjectId"></param>
        /// <param name="pObjectType"></param>
        /// <param name="pConnectionDisplayName"></param>
        /// <param name="pConnectionExtension"></param>
        /// <returns></returns>
        public static bool ObjectExistsInVoiceMailDatabase(string pObjectId, UnityObjectType pObjectType,
                                                           out string pConnectionDisplayName,
                                                           out string pConnectionExtension)
        {
            pConnectionDisplayName = "";
            pConnectionExtension = "";
            Logger.LogMethodEntry("ObjectExistsInVoiceMailDatabase", "DirectoryBackupDatabaseFunctions");
            if (string.IsNullOrEmpty(pObjectId))
            {
                return false;
            }

            string sqlQuery;
            // Each type maps to a destination view, and every query is shaped to return ObjectID,
            // DisplayName and DTMFAccessId, using an empty literal where a view has no extension
            // and aliasing columns like textname or name to DisplayName, so the row handling below
            // is the same for every type.
            switch (pObjectType)
            {
                case UnityObjectType.User:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_User WHERE ObjectId=?";
                    break;

                case UnityObjectType.Switch:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_MediaSwitch WHERE ObjectId=?";
                    break;

                case UnityObjectType.SystemContact:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_Contact WHERE ObjectId=?";
                    break;

                case UnityObjectType.Subscriber:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_Subscriber WHERE ObjectId=?";
                    break;

                case UnityObjectType.SmppProvider:
                    sqlQuery =
                        "SELECT ObjectID, textname as DisplayName, '' as DTMFAccessId from vw_SMPPProvider WHERE ObjectId=?";
                    break;

                case UnityObjectType.Searchspace:
                    sqlQuery =
                        "SELECT ObjectID, name as DisplayName, '' as DTMFAccessId from vw_SearchSpace WHERE ObjectId=?";
                    break;

                case UnityObjectType.Schedules:
                case UnityObjectType.HolidaySchedule:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_ScheduleSet WHERE ObjectId=?";
                    break;

                case UnityObjectType.RoutingRule:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_RoutineRule WHERE ObjectId=?";
                    break;

                case UnityObjectType.PrivateDistributionList:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_PersonalGroup WHERE ObjectId=?";
                    break;

                case UnityObjectType.PostGreetingRecording:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_PostGreetingRecording WHERE ObjectId=?";
                    break;

                case UnityObjectType.Partition:
                    sqlQuery =
                        "SELECT ObjectID, name as DisplayName, '' as DTMFAccessId from vw_Partition WHERE ObjectId=?";
                    break;

                case UnityObjectType.NameLookupHandler:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, DTMFAccessId from vw_DirectoryHandler WHERE ObjectId=?";
                    break;

                case UnityObjectType.Mailstore:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_MailstoreMap WHERE ObjectId=?";
                    break;

                case UnityObjectType.Location:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_Location WHERE ObjectId=?";
                    break;

                case UnityObjectType.InterviewHandler:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, DTMFAccessId from vw_InterviewHandler WHERE ObjectId=?";
                    break;

                case UnityObjectType.GlobalUser:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, DTMFAccessId from vw_GlobalUser WHERE ObjectId=?";
                    break;

                case UnityObjectType.FaxServer:
                    sqlQuery =
                        "SELECT ObjectID, FaxServerName as DisplayName, '' as DTMFAccessId from vw_FaxServer WHERE ObjectId=?";
                    break;

                // External services are keyed by ExternalServiceObjectId and named by
                // Exch2003Server, both aliased to the common column names.
                case UnityObjectType.ExternalService:
                    sqlQuery =
                        "SELECT ExternalServiceObjectId as ObjectID, Exch2003Server as DisplayName, '' as DTMFAccessId FROM vw_ExternalServiceServer WHERE ExternalServiceObjectId=?";
                    break;

                case UnityObjectType.DistributionList:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, DTMFAccessId from vw_DistributionList WHERE ObjectId=?";
                    break;

                case UnityObjectType.Cos:
                    sqlQuery = "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_COS WHERE ObjectId=?";
                    break;

                case UnityObjectType.CallHandler:
                    sqlQuery =
                        "SELECT ObjectID, DisplayName, DTMFAccessId from vw_CallHandler WHERE ObjectId=?";
                    break;
                // Configuration settings are reported as existing without any query, and the
                // display name and extension stay empty.
                case UnityObjectType.ConfigurationSetting:
                    return true;
                default:
                    Logger.Log(
                        "(error) invalid object type encountered in ObjectExistsInVoiceMailDatabase on DirectoryBackupDatabaseFunctions.cs:" +
                        pObjectType, true, true, false, false, false, false, false);
                    return false;
            }

            DataTable returnTable;
            // Runs against the destination Connection database through its own DatabaseFunctions,
            // not against the backup connection.
            DbFetchResult fetchResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(
                sqlQuery, out returnTable, false, pObjectId);

            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching data in ObjectExistsInVoiceMAilDatabase on DirectoryBackupDatabaseFunctions.cs:" + fetchResult.ToString());
                return false;
            }

            // Exactly one row is required; none or several return false with empty outs.
            if (returnTable.Rows.Count == 1)
            {
                pConnectionDisplayName = returnTable.Rows[0]["DisplayName"].ToString();
                pConnectionExtension = returnTable.Rows[0]["DTMFAccessId"].ToString();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Find an object in the Connection database by UI info - global only objects will consist of NULL passed
        /// in and true passed in - mailbox users will consist of the extension or the alias and the partition ObjectID that parent object is in
        /// </summary>
        /// <param name="pObjectType"></param>
        /// <param name="pConnectionDisplayName"></param>
        /// <param name="pConnectionExtension"></param>
        /// <param name="pConnectionObjectId"></param>
        /// <param name="pDisplayName"></param>
        /// <param name="pExtension"></param>
        /// <param name="pAlias"></param>
        /// <param name="pPartionObjectId"></param>
        /// <param name="pLocalOnly"></param>
        /// <returns></returns>
        public static bool FindObjectInVoiceMailDirectory(UnityObjectType pObjectType, out string pConnectionDisplayName,
                                                          out string pConnectionExtension, out string pConnectionObjectId,
                                                          string pDisplayName = "", string pExtension = "", string pAlias = "", string pPartionObjectId = "",
                                                          bool pLocalOnly = true)
        {
            pConnectionDisplayName = "";
            pConnectionExtension = "";
            pConnectionObjectId = "";
            Logger.LogMethodEntry("FindObjectInVoiceMailDirectory", "DirectoryBackupDatabaseFunctions");

            // At least one of display name, extension or alias must be given; partition and
            // location alone are not enough. The single & evaluates all three tests and gives the
            // same result as &&.
            if (String.IsNullOrEmpty(pDisplayName) & string.IsNullOrEmpty(pExtension) & string.IsNullOrEmpty(pAlias))
            {
                return false;
            }

            string sqlQuery;
            // A WHERE clause can't refer to a select-list alias, so for views whose name column is
            // aliased to DisplayName the real column name is kept here for the filter.
            var displayNameField = "DisplayName";

            switch (pObjectType)
            {
                case UnityObjectType.User:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_User";
                    break;

                case UnityObjectType.Switch:
                    sqlQuery = "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_MediaSwitch";
                    break;

                case UnityObjectType.SystemContact:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_Contact";
                    break;

                case UnityObjectType.Subscriber:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_Subscriber";
                    break;

                case UnityObjectType.SmppProvider:
                    sqlQuery =
                        "SELECT ObjectID, textname as DisplayName, '' as DTMFAccessId from vw_SMPPProvider";
                    displayNameField = "TextName";
                    break;

                case UnityObjectType.Searchspace:
                    sqlQuery = "SELECT ObjectID, name as DisplayName, '' as DTMFAccessId from vw_SearchSpace";
                    displayNameField = "name";
                    break;

                case UnityObjectType.Schedules:
                    sqlQuery = "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_ScheduleSet";
                    break;

                case UnityObjectType.RoutingRule:
                    sqlQuery = "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_RoutineRule";
                    break;

                case UnityObjectType.PrivateDistributionList:
                    sqlQuery = "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_PersonalGroup";
                    break;

                case UnityObjectType.PostGreetingRecording:
                    sqlQuery = "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_PostGreetingRecording";
                    break;

                case UnityObjectType.Partition:
                    sqlQuery = "SELECT ObjectID, name as DisplayName, '' as DTMFAccessId from vw_Partition";
                    displayNameField = "name";
                    break;

                case UnityObjectType.NameLookupHandler:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_DirectoryHandler";
                    break;

                case UnityObjectType.Mailstore:
                    sqlQuery = "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_MailstoreMap";
                    break;

                case UnityObjectType.Location:
                    sqlQuery = "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_Location";
                    break;

                case UnityObjectType.InterviewHandler:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_InterviewHandler";
                    break;

                case UnityObjectType.GlobalUser:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_GlobalUser";
                    break;

                case UnityObjectType.FaxServer:
                    sqlQuery =
                        "SELECT ObjectID, FaxServerName as DisplayName, '' as DTMFAccessId from vw_FaxServer";
                    displayNameField = "FaxServerName";
                    break;

                case UnityObjectType.ExternalService:
                    sqlQuery =
                        "SELECT ExternalServiceObjectId as ObjectID, Exch2003Server as DisplayName, '' as DTMFAccessId FROM vw_ExternalServiceServer";
                    displayNameField = "Exch2003Server";
                    break;

                case UnityObjectType.DistributionList:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_DistributionList";
                    break;

                case UnityObjectType.Cos:
                    sqlQuery = "SELECT ObjectID, DisplayName, '' as DTMFAccessId from vw_COS";
                    break;

                case UnityObjectType.CallHandler:
                    sqlQuery = "SELECT ObjectID, DisplayName, DTMFAccessId from vw_CallHandler";
                    break;
                case UnityObjectType.ConfigurationSetting:
                    return true;
                default:
                    Logger.Log("(error) invalid object type encountered in FindObjectInVoiceMailDirectory on DirectoryBackupDatabaseFunctions.cs:" + pObjectType, true, true, false, false, false, false, false);
                    return false;
            }

            // now add criteria based on UI search parameters
            var tempQuery = " WHERE ";
            // Clauses and parameter values are appended together, so each ? lines up with its
            // value in order.
            var queryParams = new List<string>();

            // we want to use the Connection server collation not the local colaltion so we use tolower because we get better SQL performance because
            // its a built-in ANSI SQL function.
            if (!string.IsNullOrEmpty(pDisplayName))
            {
                // The name test lowercases the column on the server with fn_tolower and compares
                // it to the lowercased input, giving a case-insensitive match.
                tempQuery += String.Format("fn_tolower({0})::varchar(64) = ? AND ", displayNameField);
                queryParams.Add(pDisplayName.ToLower());
            }
            if (!string.IsNullOrEmpty(pExtension))
            {
                tempQuery += "DTMFAccessId=? AND ";
                queryParams.Add(pExtension);
            }
            if (!string.IsNullOrEmpty(pAlias))
            {
                // The Alias filter is added for any object type whenever an alias is passed.
                tempQuery += "Alias=? AND ";
                queryParams.Add(pAlias);
            }
            if (!string.IsNullOrEmpty(pPartionObjectId))
            {
                tempQuery += "PartitionObjectId=? AND ";
                queryParams.Add(pPartionObjectId);
            }
            if (pLocalOnly)
            {
                // Local-only searches, the default, are limited to the destination server's
                // primary location.
                tempQuery += "LocationObjectId=? AND ";
                queryParams.Add(GlobalItems.DestinationConnectionServer.PrimaryLocationObjectId);
            }

            // if no input criteria listed - return false and exit out
            if (string.IsNullOrEmpty(tempQuery))
            {
                return false;
            }

            // trip off the last of the "AND " off the WHERE statement
            sqlQuery += tempQuery.Substring(0, tempQuery.Length - 5);

            DataTable returnTable;
            // Example: display name "Sales", extension "1000" and pLocalOnly true build " WHERE
            // fn_tolower(DisplayName)::varchar(64) = ? AND DTMFAccessId=? AND LocationObjectId=?"
            // once the trailing "AND " is cut, with parameters "sales", "1000" and the location
            // ID.
            DbFetchResult fetchResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(
                sqlQuery, out returnTable, false, queryParams.ToArray()
                );
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) fetching data in FindObjectInVoiceMailDirectory on DirectoryBackupDatabaseFunctions.cs:" + fetchResult.ToString());
                return false;
            }

            // Only a unique match fills the outs and returns true; several matches return false
            // just as none do.
            if (returnTable.Rows.Count == 1)
            {
                pConnectionDisplayName = returnTable.Rows[0]["DisplayName"].ToString();
                pConnectionObjectId = returnTable.Rows[0]["ObjectId"].ToString();
                pConnectionExtension = returnTable.Rows[0]["DTMFAccessId"].ToString();
                return true;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// run an update statement against the COBRAS backup database file
        /// </summary>
        /// <param name="pCountQueryString"></param>
        /// <param name="pParams"></param>
        /// <returns></returns>
        public static bool ExecuteNonQuery(string pCountQueryString, params object[] pParams)
        {
            Logger.LogMethodEntry("ExecuteNonQuery", "DirectoryBackupDatabaseFunctions");
            // Returns false when the connection is closed or the statement throws; callers such as
            // ClearDatabaseSettings don't check the result.
            if (BackupMdbConnection == null || BackupMdbConnection.State != ConnectionState.Open)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) COBRAS Backup database is not open in ExecuteNonQuery on DirectoryBackupDatabaseFunctions", true, true, false, false, false, false, false);
                return false;
            }
            using (var cmd = new OleDbCommand())
            {
                cmd.Parameters.Clear();
                cmd.CommandType = CommandType.Text;
                cmd.Connection = BackupMdbConnection;
                cmd.CommandText = pCountQueryString;

                // Values bind to the ? placeholders in order, as in the other helpers.
                foreach (object item in pParams)
                {
                    cmd.Parameters.AddWithValue("", item);
                }
                try
                {
                    cmd.ExecuteNonQuery();
                }
                catch (Exception e)
                {
                    if (Debugger.IsAttached)
                    {
                        Debugger.Break();
                    }
                    Logger.Log("(error) in ExecuteNonQuery on DirectoryBackupDatabaseFunctions:" + e.Message);
                    return false;
                }
                return true;
            }
        }

        #region Combo Box Functions

        /// <summary>
        /// Fill a ComboBox control with a list of objects from the master COBRAS backup MDB file
        /// </summary>
        /// <param name="pComboBox"></param>
        /// <param name="pViewName"></param>
        /// <param name="pDisplayStringColumnName"></param>
        /// <param name="pUniqueIdColumnName"></param>
        /// <param name="pWhereClause"></param>
        public static void FillComboBoxWithObjects(ComboBox pComboBox, string pViewName, string pDisplayStringColumnName,
                                                   string pUniqueIdColumnName, string pWhereClause = "")
        {
            Logger.LogMethodEntry("FillComboBoxWithObjects", "DirectoryBackupDatabaseFunctions");
            if (pComboBox == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return;
            }
            // The items are cleared before the query runs, so a failed query leaves an empty box.
            pComboBox.Items.Clear();
            OleDbDataReader data;

            // Column names, view name and where clause are concatenated into the SQL text as
            // given, with the ID and name aliased to ObjectID and DisplayName for the reads below.
            var sqlQuery = "SELECT " + pUniqueIdColumnName + " as ObjectID, " + pDisplayStringColumnName +
                           " as DisplayName FROM " + pViewName;
            if (!String.IsNullOrEmpty(pWhereClause))
            {
                sqlQuery += " WHERE " + pWhereClause;
            }

            DbFetchResult fetchResult = FillDataReader(sqlQuery, out data);

            // A failed fetch is logged but execution continues; with no reader, the else branch
            // below logs that nothing was found.
            if (!fetchResult.Successful)
            {
                Logger.Log("(error) Fetching data in FillComboBoxWithObjects on DirectoryBackupDatabaseFunctions with query=" + sqlQuery + "\nError=" + fetchResult.ErrorDetails,
                           true, true, false, false, false, false, false);
            }

            if (data != null && data.HasRows)
            {
                while (data.Read())
                {
                    // Each row becomes a ConnectionObject, so the box shows the display name while
                    // GetIdFromCurrentComboBoxItem can recover the ID.
                    var tempObj = new ConnectionObject(data["DisplayName"].ToString(), data["ObjectID"].ToString());
                    pComboBox.Items.Add(tempObj);
                }
                // The first item is selected whenever at least one row was loaded.
                pComboBox.SelectedIndex = 0;
            }
            else
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("No objects found in FillComboBoxWithObjects on DirectoryBackupDatabaseFunctions using query=" + sqlQuery, true, true, false, false, false, false, false);
            }
            // cleanup
            if (data != null)
            {
                data.Dispose();
            }
        }

        /// <summary>
        /// Fetch the ObjectID from the currently selected item in a ComboBox
        /// </summary>
        /// <param name="pComboBox"></param>
        /// <returns></returns>
        public static string GetIdFromCurrentComboBoxItem(ComboBox pComboBox)
        {
            Logger.LogMethodEntry("GetIdFromCurrentComboBoxItem", "DirectoryBackupDatabaseFunctions");
            if (pComboBox == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) NULL reference for ComboBox passed to GetIDFromCurrentComboBoxItem on DirectoryBackupDatabaseFunctions", true, true, false, false, true);
                return "";
            }
            if (pComboBox.Items.Count < 1)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                Logger.Log("(error) Empty ComboBox passed to GetIDFromCurrentComboBoxItem on DirectoryBackupDatabaseFunctions", true, true, false, false, true);
                return "";
            }
            // Only items added by FillComboBoxWithObjects are ConnectionObject instances; any
            // other item, or no selection, gives null here and an empty result.
            var selectedItem = pComboBox.SelectedItem as ConnectionObject;
            if (selectedItem == null)
            {
                Logger.Log("(error) pulling ObjectId from the currently selected item from ComboBox: " + pComboBox.Name + " in GetIDFromCurrentComboBoxItem on DirectoryBackupDatabaseFunctions", true, true, false, false, false, false, false);
                return "";
            }

            return selectedItem.ObjectId;
        }

        #endregion

        #region Voice Message Functions

        /// <summary>
        /// A Component item has to be initalized to open and examine messages - either Voice message files or Mdb files
        /// The value has to be cleared between runs in order to redo the find
        /// </summary>
        public static void ClearMessageConnectionStringList()
        {
            // The next call to GetListOfMessageBackupConnectionStrings rescans the folder of
            // PathToCurrentBackupFile.
            _listOfMessageBackupConnectionStrings = null;
        }

        /// <summary>
        /// Check if any messages are marked SECURE when examining the backup for messages to be restored
        /// </summary>
        /// <returns></returns>
        public static bool AreAnyMessagesMarkedSecure()
        {
            Logger.LogMethodEntry("AreAnyMessagesMarkedSecure", "DirectoryBackupDatabaseFunctions");
            // Message databases are checked one at a time, each on its own connection that is
            // disposed at the end of its iteration.
            foreach (var connectionString in GetListOfMessageBackupConnectionStrings())
            {
                using (var cxnMdbConnection = new OleDbConnection(connectionString))
                {
                    try
                    {
                        cxnMdbConnection.Open();
                    }
                    catch (Exception e)
                    {
                        Logger.Log("(Error) opening connection in AreAnyMessagesMarkedSecure:" + e + ", cs=" +
                                   connectionString, true, true, false, false, false, false, false);
                        // A database that won't open ends the scan with false, even if later
                        // databases were never checked.
                        return false;
                    }

                    using (
                        var cmd = new OleDbCommand("SELECT COUNT(*) FROM Messages WHERE IsSecure <> 0",
                                                   cxnMdbConnection))
                    {
                        try
                        {
                            // The first database holding any row whose IsSecure is nonzero returns
                            // true at once.
                            var count = (int)cmd.ExecuteScalar();
                            if (count > 0)
                            {
                                return true;
                            }
                            continue;
                        }
                        catch (Exception e)
                        {
                            Logger.Log("(error in AreAnyMessagesMarkedSecure:" + e, true, true, false, false, false, false, false);
                            // A query error on one database is logged and the scan moves on to the
                            // next.
                            continue;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// verify the COBRAS Secure password supplied by the user is correct.
        /// If it is, save it to SecureMessagePassword so we can unlock the messages each time
        /// </summary>
        /// <param name="pPassword"></param>
        /// <returns></returns>
        public static bool IsSecureMessagePasswordValid(string pPassword)
        {
            Logger.LogMethodEntry("IsSecureMessagePasswordValie", "DirectoryBackupDatabaseFunctions");

            var zip = new Chilkat.Zip();

            // The zip component must be unlocked before use; if that fails the check aborts with
            // false.
            if (zip.UnlockComponent("CHILKAT_UNLOCK_CODE_PLACEHOLDER") != true)
            {
                Logger.Log("(error) unlocking ZIP component - try reinstalling COBRAS.", true, true, false, false, true);
                return false;
            }

            // The temp file's extension follows the backup type, zip for Connection backups and
            // wav otherwise; its name is a new GUID in the user's temp folder, such as <temp
            // folder><guid>.zip.
            string fileType = BackedUpUnityVersion.IsConnection ? "zip" : "wav";

            const string tempFileFormat = "{0}{1}.{2}";
            string pathToTempFile = string.Format(tempFileFormat, Path.GetTempPath(), Guid.NewGuid(), fileType);

            foreach (var connectionString in GetListOfMessageBackupConnectionStrings())
            {
                using (var cxnMdbConnection = new OleDbConnection(connectionString))
                {
                    try
                    {
                        cxnMdbConnection.Open();
                    }
                    catch (Exception e)
                    {
                        Logger.Log("(Error) opening connection in IsSecureMessagePasswordValid:" + e + ", cs=" +
                                   connectionString, true, true, false, false, false, false, false);
                        return false;
                    }

                    using (
                        var cmd = new OleDbCommand("SELECT TOP 1 * FROM Messages WHERE IsSecure <> 0",
                                                   cxnMdbConnection))
                    {
                        try
                        {
                            // Only the first secure message of the first database that has one
                            // serves as the test sample.
                            OleDbDataReader dataReader = cmd.ExecuteReader();

                            // Databases without secure messages are skipped.
                            if (dataReader == null || !dataReader.HasRows)
                            {
                                continue;
                            }

                            dataReader.Read();
                            // The Read above positions the reader on the row UnPackBlobFromMdb
                            // needs; the MessageAttachment blob is written to the temp file.
                            if (!UnPackBlobFromMdb(dataReader, "MessageAttachment", pathToTempFile))
                            {
                                Logger.Log("(error) unpacking test file in IsSecureMessagePasswordValid", true, true, false, false, false, false, false);
                                return false;
                            }

                            // set values
                            zip.Encryption = 3;
                            zip.EncryptKeyLength = 128;
                            // The password goes into DecryptPassword, and VerifyPassword then
                            // checks it against the opened archive.
                            zip.DecryptPassword = pPassword;

                            // An archive that can't be opened makes the password check return
                            // false.
                            if (!zip.OpenZip(pathToTempFile))
                            {
                                return false;
                            }

                            bool tReturn = zip.VerifyPassword();
                            if (tReturn)
                            {
                                // Only a verified password is stored in SecureMessagePassword.
                                SecureMessagePassword = pPassword;
                            }
                            zip.CloseZip();
                            try
                            {
                                // Deletion errors are ignored; the result has already been
                                // decided.
                                File.Delete(pathToTempFile);
                            }
                            catch
                            {
                            }
                            return tReturn;
                        }
                        catch (Exception e)
                        {
                            Logger.Log("(error in IsSecureMessagePasswordValid:" + e, true, true, false, false, false, false, false);
                            return false;
                        }
                    }
                }
            }
            Logger.Log("(warning) no secure messages encountered in IsSecureMessagePasswordValid", true, true, false, false, false, false, false);
            // With no secure messages in any database, any password is accepted, because there is
            // nothing to check it against.
            return true;
        }

        /// <summary>
        /// Flag to indicate the system found one or more voice messages to migrate
        /// </summary>
        /// <returns></returns>
        public static bool AreMessagesAvailableForRestore()
        {
            Logger.LogMethodEntry("AreMessagesAvailableForRestore", "DirectoryBackupDatabaseFunctions");
            // The first call triggers the folder scan; later calls reuse the cached list.
            return GetListOfMessageBackupConnectionStrings().Count > 0;
        }

        /// <summary>
        /// Gather a list of connection strings for each MDB file message database identified by the path user supplied.  
        /// There should be exactly one of these for each backup encountered.
        /// </summary>
        /// <returns></returns>
        public static List<string> GetListOfMessageBackupConnectionStrings()
        {
            Logger.LogMethodEntry("GetListOfMessageBackupConnectionStrings", "DirectoryBackupDatabaseFunctions");

            // Built once per backup and then served from the cache;
            // ClearMessageConnectionStringList forces a rebuild.
            if (_listOfMessageBackupConnectionStrings == null)
            {
                _listOfMessageBackupConnectionStrings = new List<string>();
            }
            else
            {
                return _listOfMessageBackupConnectionStrings;
            }

            // Depends on PathToCurrentBackupFile, so BackupDatabaseFilesPresent must have accepted
            // a file first; only the top level of that folder is scanned.
            string pathToFolder = Directory.GetParent(PathToCurrentBackupFile).ToString();

            foreach (string path in Directory.GetFiles(pathToFolder))
            {
                // The name test is case-insensitive at both ends: unitymessage_backup_1.mdb in the
                // backup folder is included, while Dir.mdb or a file in a subfolder is not. The
                // single & evaluates both tests.
                if (path.StartsWith(pathToFolder + Path.DirectorySeparatorChar + "UnityMessage_Backup_", StringComparison.InvariantCultureIgnoreCase) &
                    path.EndsWith(".MDB", StringComparison.InvariantCultureIgnoreCase))
                {
                    // Each match gets its own Jet connection string, opened separately by the
                    // message methods.
                    string cs = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path;
                    _listOfMessageBackupConnectionStrings.Add(cs);
                }
            }

            return _listOfMessageBackupConnectionStrings;
        }

        /// <summary>
        /// Counts up backup MDB files across all COBRAS message backup MDB files in a given backup
        /// </summary>
        /// <returns></returns>
        public static int GetVoiceMessageCount()
        {
            var totalCount = 0;

            Logger.LogMethodEntry("GetVoiceMessageCount", "DirectoryBackupDatabaseFunctions");

            foreach (var connectionString in GetListOfMessageBackupConnectionStrings())
            {
                using (var cxnMdbConnection = new OleDbConnection(connectionString))
                {
                    try
                    {
                        cxnMdbConnection.Open();
                    }
                    catch (Exception e)
                    {
                        Logger.Log("(Error) opening connection in GetVoiceMessageCount:" + e + ", cs=" +
                                   connectionString, true, true, false, false, false, false, false);
                        // A database that fails to open makes the whole count 0, dropping totals
                        // already summed from earlier databases.
                        return 0;
                    }

                    using (var cmd = new OleDbCommand("SELECT COUNT(*) FROM Messages", cxnMdbConnection))
                    {
                        try
                        {
                            // Counts are summed across databases; a query error skips that
                            // database and keeps the running total.
                            var count = (int)cmd.ExecuteScalar();
                            if (count > 0)
                            {
                                totalCount += count;
                            }
                            continue;
                        }
                        catch (Exception e)
                        {
                            Logger.Log("(error in GetVoiceMessageCount:" + e, true, true, false, false, false, false, false);
                            continue;
                        }
                    }
                }
            }
            return totalCount;
        }

        /// <summary>
        /// File extraction for voice messages during ummigration
        /// </summary>
        /// <param name="pOleDbReader"></param>
        /// <param name="pColumnName"></param>
        /// <param name="pPathToTargetBinaryFile"></param>
        /// <returns></returns>
        public static bool UnPackBlobFromMdb(OleDbDataReader pOleDbReader, string pColumnName, string pPathToTargetBinaryFile)
        {
            Logger.LogMethodEntry("UnPackBlobFromMdb", "DirectoryBackupDatabaseFunctions");
            // The reader must already be on a row from a prior Read; only HasRows is checked here.
            if (pOleDbReader == null || !pOleDbReader.HasRows)
            {
                Logger.Log("(error) OleDbDataReader referenced passed to UnPackBLOBFromMDB not open", true, true, false, false, false, false, false);
                return false;
            }
            // Both strings are required; the single | evaluates both tests.
            if (string.IsNullOrEmpty(pColumnName) | string.IsNullOrEmpty(pPathToTargetBinaryFile))
            {
                Logger.Log("(error) empty string parameter passed to UnPackBLOBFromMDB on DirectoryBackupDatabaseFunctions.cs", true, true, false, false, false, false, false);
                return false;
            }

            // make sure the target path is valid
            if (!Directory.Exists(Directory.GetParent(pPathToTargetBinaryFile).ToString()))
            {
                // The target's parent folder must already exist; no folder is created.
                Logger.Log(
                    "(error) Target binary file path passed in references a directory that does not exist in UnPackBLOBFromMDB:" +
                    pPathToTargetBinaryFile, true, true, false, false, false, false, false);
                return false;
            }

            // make sure the existing file doesn't exist - if it does, delete it
            if (File.Exists(pPathToTargetBinaryFile))
            {
                // An existing target file is removed first; if it can't be removed, nothing is
                // written.
                try
                {
                    File.Delete(pPathToTargetBinaryFile);
                }
                catch (Exception e)
                {
                    Logger.Log(
                        String.Format(
                            "(error) unable to delete existing file in the target binary file location in UnpackBLOBFromMDB. File=[{0}], Error={1}",
                            pPathToTargetBinaryFile, e.Message), true, true, false, false, false, false, false);
                    return false;
                }
            }

            // buffer 1000 bytes in memory and write it as we exhaust the buffer - this was a prototype and its good enough for now - we're not handling a ton of data
            // per operation
            FileStream outStream = null;
            BinaryWriter writer = null;
            // Fixed 1000-byte chunk size used for copying the blob.
            const int bufferSize = 1000;
            var outbyte = new byte[bufferSize];
            //variable to keep track of the byte position
            long startIndex = 0;
            try
            {
                // open file for output
                outStream = new FileStream(pPathToTargetBinaryFile, FileMode.Create, FileAccess.Write);
                writer = new BinaryWriter(outStream);

                // retreive file bytestream from the database table.  We have to manually map the result set fields to a BLOB structure -
                // we do this by reading only one field from the one row the data reader contains, pulling it out of the MDB row and copying
                // it back into the location to the file.
                int fieldOffset = pOleDbReader.GetOrdinal(pColumnName);
                if (fieldOffset < 0)
                {
                    Logger.Log("(error) column name not found in data reader passed to UnpackBLOBFromMDB:" + pColumnName, true, true, false, false, false, false, false);
                    return false;
                }

                // Chunks are read from the advancing startIndex until GetBytes returns 0. Example:
                // a 2500-byte blob reads 1000, 1000, 500 and then 0 bytes, writing 2500 bytes in
                // three writes.
                var bytecount = 0;
                while (true)
                {
                    // this is the condition that exits the right from this indefinite loop - we keep pulling chunks off the MDB BLOB field until we read whats left over
                    if ((bytecount = (int)pOleDbReader.GetBytes(fieldOffset, startIndex, outbyte, 0, bufferSize)) == 0) break;

                    // write the OLE BLOB field out to a wav - trim the end off
                    writer.Write(outbyte, 0, bytecount);
                    // Only bytecount bytes are written, so a final partial chunk doesn't carry
                    // leftover bytes from the previous chunk.
                    startIndex += bytecount;
                }

                // Flushed here; the finally block closes the writer and stream on every path,
                // including errors.
                writer.Flush();
                return true;
            }
            catch (Exception e)
            {
                Logger.Log(String.Format("(error) Could not fetch binary data from MDB file in UnPackBLOBFromMDB. Target file={0}, Error={1}", pPathToTargetBinaryFile, e.Message), true, true, false, false, false, false, false);
                return false;
            }
            finally
            {
                if (writer != null) writer.Close();
                if (outStream != null) outStream.Close();
            }
        }

        #endregion

    }
}
