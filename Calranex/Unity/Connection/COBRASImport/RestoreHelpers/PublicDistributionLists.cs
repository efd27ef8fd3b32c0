/*
 * Restores public distribution lists from the backup onto the destination server through the
 * shared two-pass restore. The first pass creates each selected list and records its new id. The
 * second pass modifies the list and then, through RestoreOwnedObjects, adds its members. Each
 * member's backup id is translated to a server id before the add. Members already on the list are
 * skipped, so running the second pass again adds no duplicates.
 */
using System;
using System.Data;
using System.Linq;
using Calranex.Utility;
using IBM.Data.Informix;

namespace Calranex.Unity.Connection.COBRASImport.RestoreHelpers
{
    /// <summary>
    /// Restores public distribution lists in two passes; the second also adds their members once
    /// the users exist on the server.
    /// </summary>
    public class PublicDistributionLists : TwoPassObjectRestore
    {
        /// <summary>
        /// These names make the base class read the PublicDistributionLists backup table and call
        /// csp_distributionlistcreate and csp_distributionlistmodify.
        /// </summary>
        public PublicDistributionLists(Action<string, int, int> pObjectStatusUpdate, RecordedStreams pRecordedStreams)
            : base(pObjectStatusUpdate, pRecordedStreams, "PublicDistributionLists", "distribution list", "distributionlist", UnityObjectType.DistributionList)
        {
        }

        protected override string DefaultPartitionObjectId => FormChooseTemplates.Default.GetDistributionListPartitionObjectId;

        public void FirstPassListCreation() => CreateNewObjects("FirstPassListCreation");

        /// <summary>
        /// Must run after FirstPassListCreation, because only rows whose NewObjectId the first pass
        /// recorded are picked up here.
        /// </summary>
        public void SecondPassPublicListModification() => UpdateObjects("SecondPassPublicListModification");

        protected override void AddObjectParams(ConnectionAdoNetDatabaseFunctions pDb, DataRow pRow, bool pCreating)
        {
            // The alias goes only to the create procedure; the modify call gets no alias
            // parameter.
            if (pCreating)
            {
                pDb.AddCommandParam("pAlias", IfxType.VarChar, pRow["Alias"].ToString());
            }
        }

        protected override void RestoreOwnedObjects(DataRow pRow)
        {
            // Labels the log context for this row's members; the base loop sets it back to Top
            // Level before the next row.
            DirectoryBackupDatabaseFunctions.CurrentSubObjectName = "Members";
            // ObjectId is the list's id in the backup and is used to find its members there;
            // NewObjectId is the server id the first pass recorded, and the members are added to
            // it.
            AddMembersToList(pRow["ObjectId"].ToString(), pRow["NewObjectId"].ToString());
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

                // A user already on the list is not added again, so a repeated second pass leaves
                // the membership as it is.
                if (db.GetCount("SELECT COUNT(*) FROM vw_distributionlistmember WHERE DistributionListObjectId=? AND MemberGlobalUserObjectId=?", pCxnObjectId, userObjectId) > 0)
                {
                    continue;
                }

                db.StartNewCommand("csp_distributionlistmembercreate");
                db.AddCommandParam("pDistributionListObjectId", IfxType.Char, pCxnObjectId);
                db.AddCommandParam("pMemberGlobalUserObjectId", IfxType.Char, userObjectId);
                result = db.ExecuteProc();
                // A failed add is logged and the loop goes on with the next member.
                if (!result.Successful)
                {
                    Logger.Log("(error) adding member to distribution list in AddMembersToList on PublicDistributionLists.cs:" + result, true, true);
                }
            }
        }
    }
}
