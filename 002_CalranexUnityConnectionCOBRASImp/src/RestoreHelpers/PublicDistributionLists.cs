using System;
using System.Data;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Restores public distribution lists in two passes, like the call handlers and interviewers:
    /// the first pass creates the selected lists that have no mapped id yet, the second applies
    /// their settings and adds their members once the users exist on the server.
    /// </summary>
    public class PublicDistributionLists : IDisposable
    {
        public static Action<string, int, int> ObjectStatusUpdate;
        private readonly RecordedStreams _recordedStreams;

        public PublicDistributionLists(Action<string, int, int> pObjectStatusUpdate, RecordedStreams pRecordedStreams)
        {
            if (pObjectStatusUpdate == null)
            {
                throw new ArgumentException("Null ObjectStatusUpdate action passed to PublicDistributionLists constructor");
            }

            if (pRecordedStreams == null)
            {
                throw new ArgumentException("Null RecordedStreams instance passed to PublicDistributionLists constructor");
            }

            ObjectStatusUpdate = pObjectStatusUpdate;
            _recordedStreams = pRecordedStreams;
        }

        public void Dispose()
        {
        }

        public void FirstPassListCreation()
        {
            Logger.LogMethodEntry("FirstPassListCreation", this);
            Logger.Log("**** First Pass Creation of Public Distribution Lists ****", true, true);
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.DistributionList;

            DataTable lists;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                "SELECT * FROM PublicDistributionLists WHERE Selected=TRUE AND LEN(NewObjectId) < 10", out lists);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching lists from backup in FirstPassListCreation on PublicDistributionLists.cs:" + result, true, true, false, false, true);
                Logger.Log("Fatal error, exiting restore.", true, true);
                GlobalItems.UserCancelationRequested = true;
                return;
            }

            if (lists.Rows.Count == 0)
            {
                Logger.Log("    No distribution lists selected for restore that need to be created as new", true, true);
                return;
            }

            var processed = 0;
            foreach (var row in lists.Rows.Cast<DataRow>())
            {
                processed++;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = row["ObjectId"].ToString();
                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
                ObjectStatusUpdate(row["DisplayName"].ToString(), processed, lists.Rows.Count);

                var newObjectId = CreateNewList(row);
                if (string.IsNullOrEmpty(newObjectId))
                {
                    Logger.Log("(error) distribution list creation failed.", true, true);
                }
                else if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE PublicDistributionLists SET NewObjectId=? WHERE ObjectId=?", newObjectId, row["ObjectId"].ToString()))
                {
                    Logger.Log("(error) updating newObjectID mapping in FirstPassListCreation on PublicDistributionLists.cs", true, true);
                }
                else
                {
                    Logger.Log("    New distribution list objectid=" + newObjectId, true, false);
                }

                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }

        private string CreateNewList(DataRow pRow)
        {
            Logger.LogMethodEntry("CreateNewList", this);
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            Logger.Log("    Creating distribution list=" + pRow["DisplayName"], true, true);

            db.StartNewCommand("csp_distributionlistcreate");
            db.AddCommandParam("pAlias", IfxType.VarChar, pRow["Alias"].ToString());
            db.AddCommandParam("pDisplayName", IfxType.VarChar, pRow["DisplayName"].ToString());
            db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, pRow["DTMFAccessId"].ToString());
            db.AddCommandParam("pLocationObjectId", IfxType.Char, db.PrimaryLocationObjectId);
            db.AddCommandParam("pPartitionObjectId", IfxType.Char, GetPartitionObjectId(pRow));
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                && GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2, 0, 0))
            {
                db.AddCommandParam("pTenantObjectId", IfxType.Char, GlobalItems.CurrentTenantObjectId);
            }

            string newObjectId;
            var result = db.ExecuteProc(out newObjectId, "pObjectId", false);
            if (!result.Successful)
            {
                Logger.Log("(error) creating distribution list in CreateNewList on PublicDistributionLists.cs:" + result, true, true);
                return "";
            }
            return newObjectId;
        }

        /// <summary>
        /// The partition chosen on the conflict page, else the mapped backup partition, else the
        /// default partition for new lists on the templates page.
        /// </summary>
        private static string GetPartitionObjectId(DataRow pRow)
        {
            if (!string.IsNullOrEmpty(pRow["NewPartitionObjectId"].ToString()))
            {
                return pRow["NewPartitionObjectId"].ToString();
            }

            string partitionObjectId;
            if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pRow["PartitionObjectId"].ToString(), UnityObjectType.Partition, out partitionObjectId, false))
            {
                return partitionObjectId;
            }
            return FormChooseTemplates.Default.GetDistributionListPartitionObjectId;
        }

        public void SecondPassPublicListModification()
        {
            Logger.LogMethodEntry("SecondPassPublicListModification", this);
            Logger.Log("**** Second Pass Public Distribution List Modification Start ****", true, true);
            DirectoryBackupDatabaseFunctions.CurrentUnityObjectType = UnityObjectType.DistributionList;

            DataTable lists;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                "SELECT * FROM PublicDistributionLists WHERE Selected=TRUE AND LEN(NewObjectId) > 10", out lists);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching data in SecondPassPublicListModification on PublicDistributionLists.cs:" + result, true, true);
                return;
            }

            if (lists.Rows.Count == 0)
            {
                Logger.Log("    No distribution lists that need to be modified included in the backup", true, true);
                return;
            }

            var processed = 0;
            foreach (var row in lists.Rows.Cast<DataRow>())
            {
                processed++;
                DirectoryBackupDatabaseFunctions.CurrentObjectId = row["ObjectId"].ToString();
                ObjectStatusUpdate(row["DisplayName"].ToString(), processed, lists.Rows.Count);

                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Top Level";
                UpdateTopLevelListData(row);

                DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Members";
                AddMembersToList(row["ObjectId"].ToString(), row["NewObjectId"].ToString());

                if (GlobalItems.UserCancelationRequested)
                {
                    return;
                }
            }
        }

        private void UpdateTopLevelListData(DataRow pRow)
        {
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            var newObjectId = pRow["NewObjectId"].ToString();

            db.StartNewCommand("csp_distributionlistmodify");
            db.AddCommandParam("pObjectId", IfxType.Char, newObjectId);
            db.AddCommandParam("pDisplayName", IfxType.VarChar, pRow["DisplayName"].ToString());
            db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, pRow["DTMFAccessId"].ToString());
            db.AddCommandParam("pPartitionObjectId", IfxType.Char, GetPartitionObjectId(pRow));
            var result = db.ExecuteProc();
            if (!result.Successful)
            {
                Logger.Log("(error) updating distribution list in UpdateTopLevelListData on PublicDistributionLists.cs:" + result, true, true);
            }

            if (!string.IsNullOrEmpty(pRow["VoiceName"].ToString()))
            {
                Logger.Log("    Placing distribution list's voice name on queue for processing", true, true);
                var query = string.Format("SELECT VoiceName as StreamFile FROM PublicDistributionLists WHERE ObjectId='{0}'", pRow["ObjectId"].ToString().Replace("'", "''"));
                _recordedStreams.AddStreamToProcessingQueue(StreamObjectType.VoiceName, query, null, "Distribution List:" + pRow["DisplayName"],
                                                            newObjectId, UnityObjectType.DistributionList, 0, "");
            }
        }

        /// <summary>
        /// Adds the backed-up members that exist on the server (restored now or mapped on the link
        /// pages) and are not yet members; a member that can't be found is logged and skipped.
        /// </summary>
        private void AddMembersToList(string pMdbObjectId, string pCxnObjectId)
        {
            var db = GlobalItems.DestinationConnectionServer.DatabaseFunctions;
            DataTable members;
            var result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                "SELECT SubscriberObjectId FROM PublicDistributionListMembers WHERE DLObjectId=?", out members, false, pMdbObjectId);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching members in AddMembersToList on PublicDistributionLists.cs:" + result, true, true);
                return;
            }

            foreach (var member in members.Rows.Cast<DataRow>())
            {
                string userObjectId;
                if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(member["SubscriberObjectId"].ToString(), UnityObjectType.Subscriber, out userObjectId, false))
                {
                    Logger.Log("(warning) list member not restored or mapped, skipping it - objectid=" + member["SubscriberObjectId"], true, true);
                    continue;
                }

                if (db.GetCount("SELECT COUNT(*) FROM vw_distributionlistmember WHERE DistributionListObjectId=? AND MemberGlobalUserObjectId=?", pCxnObjectId, userObjectId) > 0)
                {
                    continue;
                }

                db.StartNewCommand("csp_distributionlistmembercreate");
                db.AddCommandParam("pDistributionListObjectId", IfxType.Char, pCxnObjectId);
                db.AddCommandParam("pMemberGlobalUserObjectId", IfxType.Char, userObjectId);
                result = db.ExecuteProc();
                if (!result.Successful)
                {
                    Logger.Log("(error) adding member to distribution list in AddMembersToList on PublicDistributionLists.cs:" + result, true, true);
                }
            }
        }
    }
}
