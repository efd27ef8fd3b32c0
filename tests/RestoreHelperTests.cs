/*
 * Runs two restore helpers directly against the sample backup and server: public distribution
 * lists and directory (name lookup) handlers. Each test ticks one backup row and fills in the
 * NewObjectID mappings it depends on, then runs the first pass, which creates the object and
 * records its new ObjectId in the backup, and the second pass, which fills in references through
 * those mappings. The Backup and Server helpers read single values from each side to check the
 * result.
 */
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Unity.Connection.COBRASImport.RestoreHelpers;
using Xunit;

namespace Import.Tests
{
    public class RestoreHelperTests
    {
        /// <summary>
        /// Progress reports are ignored.
        /// </summary>
        private static void Report(string pName, int pCurrent, int pTotal) { }
        /// <summary>
        /// The empty string is the value returned when the query finds no row, which the
        /// unselected-list check relies on.
        /// </summary>
        private static string Backup(string pQuery, params object[] pParams) => DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(pQuery, true, "", pParams);
        private static string Server(string pQuery, params object[] pParams) => GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(pQuery, true, "", pParams);

        [Fact]
        public void DistributionListIsCreatedThenGetsItsMappedMembers()
        {
            Sample.MakeAndOpen();
            // Only dl-2 is selected; mapping the partition and user-1 gives the first pass a
            // partition to create in and the second pass a member to map.
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE PublicDistributionLists SET Selected=true WHERE ObjectId='dl-2-0000-0000-0000-000000000000'");
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_Partition SET NewObjectID='part-1-0000-0000-0000-000000000000'");
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE Subscribers SET NewObjectID='user-1-0000-0000-0000-000000000000' WHERE ObjectId='user-1-0000-0000-0000-000000000000'");

            using (var streams = new RecordedStreams(GlobalItems.CurrentConnectionServer, null, null))
            {
                var lists = new PublicDistributionLists(Report, streams);
                // Creation must come before modification, since the second pass looks up the new
                // ObjectId the first pass stored.
                lists.FirstPassListCreation();
                var newObjectId = Backup("SELECT NewObjectID FROM PublicDistributionLists WHERE ObjectId='dl-2-0000-0000-0000-000000000000'");
                // The length check only shows that some ObjectId was recorded for the new list.
                Assert.True(newObjectId.Length > 10);
                Assert.Equal("4001", Server("SELECT DTMFAccessId FROM vw_distributionlist WHERE ObjectId=? AND PartitionObjectId='part-1-0000-0000-0000-000000000000'", newObjectId));

                lists.SecondPassPublicListModification();
                Assert.Equal("user-1-0000-0000-0000-000000000000", Server("SELECT MemberGlobalUserObjectId FROM vw_distributionlistmember WHERE DistributionListObjectId=?", newObjectId));
                // Exactly one member exists on the server, so nothing beyond the mapped user was
                // added.
                Assert.Equal(1, GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_distributionlistmember"));
                // The unselected list keeps an empty NewObjectID, so it was not created.
                Assert.Equal("", Backup("SELECT NewObjectID FROM PublicDistributionLists WHERE ObjectId='dl-1-0000-0000-0000-000000000000'"));
            }
        }

        [Fact]
        public void DirectoryHandlerIsCreatedWithItsExitsPointingAtMappedHandlers()
        {
            Sample.MakeAndOpen();
            // Only nl-1 is selected; mapping ch-1 to itself lets its exit be resolved on the
            // server.
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE NameLookupHandlers SET Selected=true WHERE ObjectId='nl-1-0000-0000-0000-000000000000'");
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_Partition SET NewObjectID='part-1-0000-0000-0000-000000000000'");
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CallHandlers SET NewObjectID='ch-1-0000-0000-0000-000000000000' WHERE ObjectId='ch-1-0000-0000-0000-000000000000'");

            using (var streams = new RecordedStreams(GlobalItems.CurrentConnectionServer, null, null))
            {
                var handlers = new NameLookupHandlers(Report, streams);
                handlers.FirstPassNameLookupHandlerCreation();
                handlers.SecondPassNameLookupHandlerModification();
            }
            var newObjectId = Backup("SELECT NewObjectID FROM NameLookupHandlers WHERE ObjectId='nl-1-0000-0000-0000-000000000000'");
            Assert.Equal("Company Directory", Server("SELECT DisplayName FROM vw_directoryhandler WHERE ObjectId=?", newObjectId));
            Assert.Equal("ch-1-0000-0000-0000-000000000000", Server("SELECT Exit_TargetHandlerObjectId FROM vw_directoryhandler WHERE ObjectId=?", newObjectId));
            // Only the exit with a mapped handler is expected to be set; this key stays empty.
            Assert.Equal("", Server("SELECT Zero_TargetHandlerObjectId FROM vw_directoryhandler WHERE ObjectId=?", newObjectId));
        }
    }
}
