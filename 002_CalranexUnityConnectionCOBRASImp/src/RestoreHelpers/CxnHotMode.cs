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
        /// Carries the users and call handlers chosen on the wizard pages into the Selected flags of
        /// the migration backup.
        /// </summary>
        public static void UpdateSelectedFlagsInBackupDatabase()
        {
            Logger.LogMethodEntry("UpdateSelectedFlagsInBackupDatabase", "CxnHotMode");
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE Subscribers SET Selected=false");
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CallHandlers SET Selected=false");
            foreach (var objectId in FormChooseSubscribers.Default.GetSelectedUsers().Select(u => u.ObjectId))
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE Subscribers SET Selected=true WHERE ObjectId=?", objectId);
            }
            foreach (var objectId in FormChooseHandlers.Default.GetSelectedHandlers().Select(h => h.ObjectId))
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CallHandlers SET Selected=true WHERE ObjectId=?", objectId);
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
