using System.Linq;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Hot mode: users move from the server logged in to (the source) to the target server. Both
    /// servers share the global user list that replication gives them, so a user of the source is
    /// found on the target by its alias.
    /// </summary>
    public static class CxnHotMode
    {
        /// <summary>The migration backup built by ConstructHotModeBackupFile</summary>
        public static string CurrentBackupFilePath { get; private set; } = "";

        private static string GetSourceUserAlias(string pSourceUserObjectId)
        {
            return GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
                "SELECT Alias FROM vw_user WHERE ObjectId=?", true, "", pSourceUserObjectId);
        }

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

            var alias = GetSourceUserAlias(pSourceUserObjectId);
            if (alias.Length == 0)
            {
                return false;
            }

            pGlobalObjectId = GlobalItems.TargetConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
                "SELECT ObjectId FROM vw_globaluser WHERE Alias=?", true, "", alias);
            return pGlobalObjectId.Length > 0;
        }

        /// <summary>
        /// Carries what was chosen on the wizard's choose pages into the Selected flags of the
        /// backup (or migration) database, which the later pages and the import read.
        /// </summary>
        public static void UpdateSelectedFlagsInBackupDatabase()
        {
            Logger.LogMethodEntry("UpdateSelectedFlagsInBackupDatabase", "CxnHotMode");
            SetSelectedFlags("Subscribers", "ObjectId", FormChooseSubscribers.Default.GetSelectedUsers().Select(u => u.ObjectId));
            SetSelectedFlags("CallHandlers", "ObjectId", FormChooseHandlers.Default.GetSelectedHandlers().Select(h => h.ObjectId));
            SetSelectedFlags("CUC_PostGreetingRecording", "ObjectId", FormChoosePostGreetingRecordings.Default.GetSelectedGreetings().Select(g => g.ObjectId));
            SetSelectedFlags("Interviewers", "ObjectId", FormChooseInterviewers.Default.GetSelectedHandlers().Select(h => h.ObjectId));
            SetSelectedFlags("NameLookupHandlers", "ObjectId", FormChooseDirectoryHandlers.Default.GetSelectedHandlers().Select(h => h.ObjectId));
            SetSelectedFlags("CUC_KeyMapAction", "ConversationName", FormChooseCustomKeyMaps.Default.GetSelectedKeyMaps().Select(k => k.DisplayName));
            SetSelectedFlags("PublicDistributionLists", "ObjectId", FormChooseDistributionLists.Default.GetSelectedLists().Select(l => l.ObjectId));
            SetSelectedFlags("CUC_AdminUsers", "ObjectId", FormChooseUsersWithoutMailboxes.Default.GetSelectedUsers().Select(u => u.ObjectId));
            SetSelectedFlags("Schedules", "ObjectId", FormChooseSchedules.Default.GetSelectedSchedules().Select(h => h.ObjectId));
            SetSelectedFlags("CUC_RoutingRules", "ObjectId", FormChooseRoutingRules.Default.GetSelectedRoutingRules().Select(r => r.ObjectId));
        }

        private static void SetSelectedFlags(string pTable, string pKeyColumn, System.Collections.Generic.IEnumerable<string> pSelectedKeys)
        {
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE " + pTable + " SET Selected=false");
            foreach (var key in pSelectedKeys)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE " + pTable + " SET Selected=true WHERE " + pKeyColumn + "=?", key);
            }
        }

        /// <summary>
        /// Builds the migration backup of the selected objects from the source server.
        /// </summary>
        public static bool ConstructHotModeBackupFile()
        {
            Logger.LogMethodEntry("ConstructHotModeBackupFile", "CxnHotMode");
            Logger.Log("(error) building the migration database from the source server is not available in this version", true, true, false, false, true);
            return false;
        }

        /// <summary>
        /// Moves the selected users from the source to the target server.
        /// </summary>
        public static void MigrateUsers()
        {
            Logger.LogMethodEntry("MigrateUsers", "CxnHotMode");
            Logger.Log("(error) moving users between servers is not available in this version", true, true, false, false, true);
        }
    }
}
