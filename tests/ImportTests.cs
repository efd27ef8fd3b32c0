/*
 * Runs the restore wizard once over a fresh sample and checks what the import leaves behind.
 * ImportRun adds a most-recently-used row to the backup and starts a StandInServer on its own
 * ports. It then walks to the import page, ticking everything and forcing the must-change-password
 * override, and presses Start Import. Afterwards it keeps the error count, the log text and how
 * many reports appeared. ImportTests shares that one run and reads the server's SQLite database,
 * the backup and the files the HTTP service stored. CancelImportTests makes its own sample and
 * server and cancels a running import. The Collection attribute keeps xUnit from running these
 * classes at the same time, since they share environment variables, the Logger and the wizard
 * forms.
 */
using System;
using System.IO;
using System.Linq;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Utility;
using Mono.Data.Sqlite;
using StandIn;
using Xunit;

namespace Import.Tests
{
    /// <summary>The sample walked through the whole wizard and imported once, for the tests below.</summary>
    public class ImportRun
    {
        public readonly string Folder;
        public readonly int ErrorCount;
        public readonly string Log;
        /// <summary>
        /// Reports written during this import alone, not the ones already in the Logs folder.
        /// </summary>
        public readonly int ReportsWritten;

        public ImportRun()
        {
            Folder = Sample.MakeAndOpen();
            // Maria Lopez last addressed the list Support Team, which is created with her.
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("INSERT INTO mru (ParentObjectID, TargetObjectId, TargetObjectType, Weight) VALUES ('user-4-0000-0000-0000-000000000000', 'dl-3-0000-0000-0000-000000000000', '2', '5')");
            Sample.PrepareWizard();
            Environment.SetEnvironmentVariable("CUC_FILE_SERVICE_PORT", "18082");
            using (new StandInServer(Path.Combine(Folder, "server"), 18082, 12026, 17994))
            using (var driver = new WizardDriver())
            {
                // Called for each page on the way: everything offered is ticked, and on the user
                // overrides page the override is switched on with must-change-password set, which
                // the credential check below expects.
                ResolvePagesTests.WalkToTheImportPage(driver, COBRASRestoreType.Briefcase, page =>
                {
                    WizardDriver.ChooseAll(page);
                    if (!(page is FormUserOverrides)) return;
                    WizardDriver.Find<System.Windows.Forms.CheckBox>(page, "chkOverrideMustChangePW").Checked = true;
                    WizardDriver.Find<System.Windows.Forms.CheckBox>(page, "chkMustChangePW").Checked = true;
                });
                var reports = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Logs");
                Func<int> reportCount = () => Directory.Exists(reports) ? Directory.GetFiles(reports, "Report_*.HTML").Length : 0;
                // Counting before and after keeps reports from earlier runs out: with 3 files
                // before and 4 after, ReportsWritten is 1.
                var reportsBefore = reportCount();
                var page = FormImportObjects.Default;
                page.Show();
                WizardDriver.Click(page, "buttonStartImport");
                page.Hide();
                // Read as soon as the import returns, before anything else can log.
                ErrorCount = Logger.ErrorCount;
                Log = File.ReadAllText(Logger.CurrentLogFileName);
                ReportsWritten = reportCount() - reportsBefore;
            }
        }

        /// <summary>
        /// Runs a scalar query on the server database; counts come back as long, hence the 3L and
        /// 12L in the asserts.
        /// </summary>
        public object Server(string pQuery) => Sample.Query(Path.Combine(Folder, "localhost.sqlite"), pQuery);

        public byte[] Backup(string pQuery)
        {
            using (var db = new SqliteConnection("Data Source=" + Path.Combine(Folder, "backup.mdb")))
            using (var cmd = new SqliteCommand(pQuery, db))
            {
                db.Open();
                // The query must select one blob column: the result is cast to byte[], and any
                // other type throws.
                return (byte[])cmd.ExecuteScalar();
            }
        }

        public byte[] Uploaded(string pFileName) => File.ReadAllBytes(Path.Combine(Folder, "server", "files", pFileName));
    }

    [Collection("Import")]
    public class ImportTests : IClassFixture<ImportRun>
    {
        private readonly ImportRun _run;
        /// <summary>
        /// xUnit builds one ImportRun per class and hands it to each test, so both facts check the
        /// same single import.
        /// </summary>
        public ImportTests(ImportRun pRun) { _run = pRun; }

        [Fact]
        public void ImportRestoresTheChosenObjectsIntoTheServer()
        {
            // Overwritten objects are changed in place, clashing ones created anew beside them, and
            // those only in the backup are created.
            Assert.Equal(3L, _run.Server("SELECT COUNT(*) FROM vw_distributionlist"));
            Assert.Equal(2L, _run.Server("SELECT COUNT(*) FROM vw_distributionlistmember m, vw_distributionlist l WHERE m.DistributionListObjectId=l.ObjectId AND l.Alias='supportteam'"));
            // The restored user gets the new extension 2003; the Billing handler restored with her
            // must name this new ObjectId as its recipient.
            var newUser = (string)_run.Server("SELECT ObjectId FROM vw_subscriber WHERE Alias='mlopez' AND DTMFAccessId='2003'");
            Assert.Equal(newUser, _run.Server("SELECT Recipient_SubscriberObjectID FROM vw_callhandler WHERE DisplayName='Billing' AND DTMFAccessId='3003'"));
            Assert.Equal(1L, _run.Server("SELECT COUNT(*) FROM vw_subscriber WHERE Alias='jsmith'"));
            Assert.Equal(2L, _run.Server("SELECT COUNT(*) FROM vw_distributionlistmember WHERE DistributionListObjectId='dl-2-0000-0000-0000-000000000000'"));
            Assert.Equal("9810", _run.Server("SELECT DTMFAccessId FROM vw_callhandler WHERE DisplayName LIKE 'Support restored%'"));
            Assert.Equal("ch-1-0000-0000-0000-000000000000", _run.Server("SELECT Exit_TargetHandlerObjectId FROM vw_directoryhandler WHERE ObjectId='nl-1-0000-0000-0000-000000000000'"));
            Assert.Equal(12L, _run.Server("SELECT COUNT(*) FROM vw_menuentry WHERE CallHandlerObjectId='ch-2-0000-0000-0000-000000000000'"));
            Assert.Equal(1L, _run.Server("SELECT COUNT(*) FROM vw_usernonsubscriber WHERE Alias='auditor'"));
            // The post greeting recording the server has by name is overwritten, the other created.
            Assert.Equal("spgr-1-0000-0000-0000-000000000000", _run.Server("SELECT group_concat(ObjectId) FROM vw_postgreetingrecording WHERE DisplayName='Call Recording Notice'"));
            Assert.Equal(1L, _run.Server("SELECT COUNT(*) FROM vw_postgreetingrecording WHERE DisplayName='Holiday Notice'"));
            Assert.Equal(2L, _run.Server("SELECT COUNT(*) FROM vw_routingrule"));
            // The chosen schedules reach the server with their hours: Weekdays is updated with both
            // its office hours, Weekends made.
            Assert.Equal(2L, _run.Server("SELECT COUNT(*) FROM vw_scheduledetail WHERE ScheduleObjectId='sched-1-0000-0000-0000-000000000000' AND Subject='Office hours'"));
            Assert.Equal("Weekend desk", _run.Server("SELECT d.Subject FROM vw_scheduleset s, vw_schedulesetmembermap m, vw_scheduledetail d " +
                                                     "WHERE s.DisplayName='Weekends' AND m.ScheduleSetObjectId=s.ObjectId AND d.ScheduleObjectId=m.ScheduleObjectId"));
            // The chosen configuration setting and custom key map reach the server.
            Assert.Equal("300", _run.Server("SELECT Value FROM vw_configuration WHERE FullName='System.Conversations.MaxGreetingLengthSeconds'"));
            Assert.Equal("3", _run.Server("SELECT KeyAssignment FROM vw_keymapaction WHERE ConversationName='SubMenu_Alternate_Custom1'"));
            // Her address history names the list as created; the phone password override reaches
            // the phone password (credential type 4) and leaves the web password (3) as backed up.
            var newList = (string)_run.Server("SELECT ObjectId FROM vw_distributionlist WHERE Alias='supportteam'");
            Assert.Equal(newList, _run.Server("SELECT target_DistributionListObjectid FROM vw_namesearchweight WHERE SubscriberObjectId='" + newUser + "'"));
            // Both credential types are queried in order; the web password (3) keeps 0 and the
            // phone password (4) gets 1 from the override.
            Assert.Equal(new object[] { 0L, 1L }, new[] { "3", "4" }.Select(t => _run.Server("SELECT CredMustChange FROM vw_credential WHERE UserObjectId='" + newUser + "' AND CredentialType='" + t + "'")));
            // Before the import starts, the greeting archive stops at the zip component's licence
            // check, so the greetings come from the backup instead; the import itself has no error.
            Assert.Contains("The component is not licensed", _run.Log);
            Assert.Equal(0, _run.ErrorCount);
            // Exactly one report belongs to this import.
            Assert.Equal(1, _run.ReportsWritten);
        }

        [Fact]
        public void RecordingsReachTheServerAndItsObjectsNameThem()
        {
            var voiceName = (string)_run.Server("SELECT VoiceName FROM vw_subscriber WHERE ObjectId='user-1-0000-0000-0000-000000000000'");
            // A recording reaches the server when the bytes stored under the name in the server's
            // VoiceName equal the backup's blob.
            Assert.Equal(_run.Backup("SELECT VoiceName FROM Subscribers WHERE ObjectID='user-1-0000-0000-0000-000000000000'"), _run.Uploaded(voiceName));
            voiceName = (string)_run.Server("SELECT VoiceName FROM vw_subscriber WHERE Alias='mlopez'");
            Assert.Equal(_run.Backup("SELECT VoiceName FROM Subscribers WHERE Alias='mlopez'"), _run.Uploaded(voiceName));
            voiceName = (string)_run.Server("SELECT VoiceName FROM vw_callhandler WHERE DisplayName='Billing'");
            Assert.Equal(_run.Backup("SELECT VoiceName FROM CallHandlers WHERE TextName='Billing'"), _run.Uploaded(voiceName));

            var greeting = (string)_run.Server("SELECT StreamFile FROM vw_greetingstreamfile WHERE CallHandlerObjectId='ch-2-0000-0000-0000-000000000000' AND GreetingType='Standard' AND LanguageCode=1033");
            // Only the 1033 greeting is compared, matched on both sides by LanguageCode.
            Assert.Equal(_run.Backup("SELECT Greeting FROM CUC_GreetingStreams WHERE LanguageCode=1033"), _run.Uploaded(greeting));

            var notice = (string)_run.Server("SELECT StreamFile FROM vw_postgreetingrecordingstreamfile WHERE PostGreetingRecordingObjectId='spgr-1-0000-0000-0000-000000000000'");
            // The overwritten recording keeps the server's id, spgr-1, yet must carry the stream
            // backed up for pgr-1.
            Assert.Equal(_run.Backup("SELECT Stream FROM CUC_PostGreetingRecordingStreams WHERE PostGreetingRecordingObjectID='pgr-1-0000-0000-0000-000000000000'"), _run.Uploaded(notice));

            var question = (string)_run.Server("SELECT VoiceFile FROM vw_interviewhandlerquestion WHERE InterviewHandlerObjectId='ih-1-0000-0000-0000-000000000000' AND QuestionNumber=1");
            // The interview handler's first question holds the backup's question stored under
            // Alias 1.
            Assert.Equal(_run.Backup("SELECT Stream FROM InterviewQuestions WHERE Alias='1'"), _run.Uploaded(question));
        }
    }

    [Collection("Import")]
    public class CancelImportTests
    {
        [Fact]
        public void CancelStopsTheImportAndTheProgramGoesOnWithItsLog()
        {
            var folder = Sample.MakeAndOpen();
            Sample.PrepareWizard();
            // A separate port set, 18086, 12029 and 17998, with its own sample folder, so nothing
            // from the shared run is reused.
            Environment.SetEnvironmentVariable("CUC_FILE_SERVICE_PORT", "18086");
            using (new StandInServer(Path.Combine(folder, "server"), 18086, 12029, 17998))
            using (var driver = new WizardDriver())
            using (var cancel = new System.Windows.Forms.Timer { Interval = 20 })
            {
                ResolvePagesTests.WalkToTheImportPage(driver);
                var page = FormImportObjects.Default;
                page.Show();
                // Cancel, answered OK, as soon as the running import offers it
                cancel.Tick += (s, e) =>
                {
                    // The Forms timer ticks on the UI thread, so it fires only while the running
                    // import processes messages; until Cancel is enabled, each tick does nothing.
                    if (!WizardDriver.Find<System.Windows.Forms.Button>(page, "buttonCancelImport").Enabled) return;
                    // Stopped before the click so the cancel is pressed once, even if later ticks
                    // would find the button still enabled.
                    cancel.Stop();
                    WizardDriver.Click(page, "buttonCancelImport");
                };
                // Started before the import so it is already ticking when the import begins.
                cancel.Start();
                WizardDriver.Click(page, "buttonStartImport");
                page.Hide();
                // The program logs the cancel and still writes its log file, and the message it
                // shows starts with Import Canceled.
                Assert.Contains("User Canceled Import Process", File.ReadAllText(Logger.CurrentLogFileName));
                Assert.Contains(driver.Messages, m => m.StartsWith("Import Canceled"));
            }
        }
    }
}
