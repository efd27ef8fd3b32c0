using System.Data;
using System.IO;
using Calranex.Unity.Connection;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Utility;
using IBM.Data.Informix;
using Mono.Data.Sqlite;
using Xunit;

namespace Import.Tests
{
    public class StandInTests
    {
        [Fact]
        public void SampleBackupOpensWithItsVersionAndAFileWithoutVersionInfoDoesNot()
        {
            var folder = Sample.Make();
            Assert.True(DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(Path.Combine(folder, "backup.mdb")));
            Assert.True(DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection);
            Assert.Equal(14, DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.Major);
            Assert.Equal(60, DirectoryBackupDatabaseFunctions.BackedupDatabaseRev);

            var notABackup = Path.Combine(folder, "other.mdb");
            using (var db = new SqliteConnection("Data Source=" + notABackup))
            {
                db.Open();
                new SqliteCommand("CREATE TABLE Messages (ObjectId TEXT)", db).ExecuteNonQuery();
            }
            Assert.False(DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(notABackup));
            Assert.False(DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(Path.Combine(folder, "missing.mdb")));
        }

        [Fact]
        public void ProceduresCreateModifyAndDeleteTheServersObjects()
        {
            Sample.Make();
            var server = new ConnectionServer();
            string error;
            Assert.True(server.LoginDatabase("localhost", "administrator", "ecsbulab", null, out error), error);
            var db = server.DatabaseFunctions;

            Assert.True(db.StartNewCommand("csp_callhandlercreate"));
            db.AddCommandParam("pDisplayName", IfxType.VarChar, "O'Brien Desk");
            db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, "3100");
            db.AddCommandParam("pIsPrimary", IfxType.Boolean, false);
            string objectId;
            Assert.True(db.ExecuteProc(out objectId, "pObjectId").Successful);
            Assert.False(string.IsNullOrEmpty(objectId));

            Assert.Equal("O'Brien Desk", db.GetSingleValueFromQuery("SELECT FIRST 1 DisplayName FROM vw_callhandler WHERE ObjectId=?", false, "", objectId));
            DataTable table;
            Assert.True(db.FillDataTableBlocking("SELECT DTMFAccessId FROM vw_callhandler WHERE DisplayName=?", out table, true, "o'brien desk").Successful);
            Assert.Equal("3100", table.Rows[0][0].ToString());

            db.StartNewCommand("csp_callhandlermodify");
            db.AddCommandParam("pObjectId", IfxType.Char, objectId);
            db.AddCommandParam("pDTMFAccessID", IfxType.VarChar, "3200");
            Assert.True(db.ExecuteProc().Successful);
            Assert.Equal("3200", db.GetSingleValueFromQuery("SELECT DTMFAccessId FROM vw_callhandler WHERE ObjectId=?", false, "", objectId));

            db.StartNewCommand("csp_callhandlerdelete");
            db.AddCommandParam("pObjectId", IfxType.Char, objectId);
            Assert.True(db.ExecuteProc().Successful);
            Assert.Equal(0, db.GetCount("SELECT COUNT(*) FROM vw_callhandler WHERE ObjectId=?", objectId));
        }

        [Fact]
        public void ServerLoginReadsVersionAndLanguagesAndRefusesBadLogins()
        {
            Sample.Make();
            var server = new ConnectionServer();
            string error;
            Assert.False(server.LoginDatabase("localhost", "administrator", "wrong", null, out error));
            Assert.Contains("password", error);
            Assert.False(server.LoginDatabase("nosuchserver", "administrator", "ecsbulab", null, out error));
            Assert.False(server.LoginDatabase("", "administrator", "ecsbulab", null, out error));
            Assert.Equal(ConnectionStatus.Disconnected, server.DatabaseConnectionStatus);

            Assert.True(server.LoginDatabase("localhost", "administrator", "ecsbulab", null, out error), error);
            Assert.Equal(ConnectionStatus.Connected, server.DatabaseConnectionStatus);
            Assert.Equal(14, server.UnityVersionMajor);
            Assert.True(server.IsConnectionVersionAtLeast(14, 0, 1, 10000, 18));
            Assert.False(server.IsConnectionVersionAtLeast(14, 0, 1, 10000, 19));
            Assert.True(server.IsConnectionVersionAtLeast(10, 5, 2));
            Assert.True(server.IsLanguageInstalled(1033));
            Assert.False(server.IsLanguageInstalled("1036"));
            Assert.Equal("cuctarget.example.local", server.PrimaryLocationDomainName);
        }
    }
}
