/*
 * Tests reading a directory backup and logging in to a server, both on Sample data. The backup
 * check must accept backup.mdb, fill the static version properties, and refuse both a SQLite file
 * holding only a Messages table and a file that does not exist. The login test has three bad
 * logins fail and leave the status Disconnected, then has a good one connect and expose the
 * version, languages and domain.
 */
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
            // BackupDatabaseFilesPresent fills the static BackedUpUnityVersion and
            // BackedupDatabaseRev as a side effect, so they are read only after it.
            Assert.True(DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(Path.Combine(folder, "backup.mdb")));
            Assert.True(DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection);
            Assert.Equal(14, DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.Major);
            Assert.Equal(60, DirectoryBackupDatabaseFunctions.BackedupDatabaseRev);

            var notABackup = Path.Combine(folder, "other.mdb");
            // A database with a single Messages table and no version data.
            using (var db = new SqliteConnection("Data Source=" + notABackup))
            {
                db.Open();
                new SqliteCommand("CREATE TABLE Messages (ObjectId TEXT)", db).ExecuteNonQuery();
            }
            Assert.False(DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(notABackup));
            Assert.False(DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(Path.Combine(folder, "missing.mdb")));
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
            // Three failed logins in a row still leave the status Disconnected.
            Assert.Equal(ConnectionStatus.Disconnected, server.DatabaseConnectionStatus);

            Assert.True(server.LoginDatabase("localhost", "administrator", "ecsbulab", null, out error), error);
            Assert.Equal(ConnectionStatus.Connected, server.DatabaseConnectionStatus);
            Assert.Equal(14, server.UnityVersionMajor);
            // Build 18 passes and 19 fails, so the first four parts match and the fifth is exactly
            // 18.
            Assert.True(server.IsConnectionVersionAtLeast(14, 0, 1, 10000, 18));
            Assert.False(server.IsConnectionVersionAtLeast(14, 0, 1, 10000, 19));
            Assert.True(server.IsConnectionVersionAtLeast(10, 5, 2));
            Assert.True(server.IsLanguageInstalled(1033));
            // The string form of the language check is used here.
            Assert.False(server.IsLanguageInstalled("1036"));
            Assert.Equal("cuctarget.example.local", server.PrimaryLocationDomainName);
        }
    }
}
