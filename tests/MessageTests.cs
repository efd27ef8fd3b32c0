using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Unity.Connection.COBRASImport.RestoreHelpers;
using MimeKit;
using StandIn;
using Xunit;

namespace Import.Tests
{
    public class MessageTests
    {
        /// <summary>
        /// The password passed here is the one the backup accepts below as the secure message
        /// password.
        /// </summary>
        private static VoiceMessages NewVoiceMessages() =>
            new VoiceMessages(GlobalItems.CurrentConnectionServer, DirectoryBackupDatabaseFunctions.GetListOfMessageBackupConnectionStrings(),
                              true, false, "secret", false, false);

        [Fact]
        public void MessagesReachTheirUsersMailboxesBehindTheLicenceCheck()
        {
            var folder = Sample.MakeAndOpen();
            Sample.PlaceProgramFilesBesideTheExecutable();
            // Clears the list kept from earlier runs so that availability and the count below come
            // from this test's fresh sample.
            DirectoryBackupDatabaseFunctions.ClearMessageConnectionStringList();
            Assert.True(DirectoryBackupDatabaseFunctions.AreMessagesAvailableForRestore());
            // The three messages are the ones read back from the server below: Call me back,
            // Budget and Confidential.
            Assert.Equal(3, DirectoryBackupDatabaseFunctions.GetVoiceMessageCount());

            // While the licence flag is off, construction itself throws a plain Exception.
            var refused = Assert.Throws<Exception>(() => NewVoiceMessages());
            Assert.Contains("ZIP library not registered", refused.Message);

            Chilkat.ComponentLicence.UnlockedByTest = true;
            try
            {
                Assert.False(DirectoryBackupDatabaseFunctions.IsSecureMessagePasswordValid("wrong"));
                Assert.True(DirectoryBackupDatabaseFunctions.IsSecureMessagePasswordValid("secret"));
                using (var server = new StandInServer(Path.Combine(folder, "server"), 18084, 25, 17996))
                using (var messages = NewVoiceMessages())
                {
                    // LastError becomes the assertion message, so a failed check shows why sending
                    // is impossible.
                    Assert.True(messages.CanSendSmtpMessageToConnection(), messages.LastError);
                    // Both mailboxes are queued and the queue is closed before processing starts.
                    messages.AddUserToMailboxProcessingQueue("user-1-0000-0000-0000-000000000000", "user-1-0000-0000-0000-000000000000", "jsmith");
                    messages.AddUserToMailboxProcessingQueue("user-3-0000-0000-0000-000000000000", "user-3-0000-0000-0000-000000000000", "akhan");
                    messages.FinishedAddingNewMailboxesToProcessingQueue();
                    messages.StartProcessingMailboxesQueue();
                    // The mailbox work reports its progress on the import page through the UI thread,
                    // so the wait keeps that thread's messages going, as the import page does.
                    var deadline = DateTime.Now.AddMinutes(1);
                    // Wait(50) returns false until the task ends; the loop gives up after a
                    // minute, so a hang fails on the IsCompleted assertion instead of blocking the
                    // test run.
                    while (!messages.MailboxProcessingTask.Wait(50) && DateTime.Now < deadline)
                        System.Windows.Forms.Application.DoEvents();
                    Assert.True(messages.MailboxProcessingTask.IsCompleted);

                    var sent = Directory.GetFiles(server.MailFolder).Select(f => MimeMessage.Load(f)).ToList();
                    Assert.Equal(3, sent.Count);
                    var callMeBack = sent.Single(m => m.Subject == "Call me back");
                    Assert.Equal("jsmith@cuctarget.example.local", callMeBack.To.Mailboxes.Single().Address);
                    Assert.Equal("NEW", callMeBack.Headers["X-CalranexUnity-Status"]);
                    Assert.Equal("READ", sent.Single(m => m.Subject == "Budget").Headers["X-CalranexUnity-Status"]);
                    var secure = sent.Single(m => m.Subject == "Confidential");
                    Assert.Equal("akhan@cuctarget.example.local", secure.To.Mailboxes.Single().Address);
                    Assert.Equal("1", secure.Headers["X-CalranexUnity-Secure"]);
                    // The secure message is addressed to akhan and carries jsmith as its sender.
                    Assert.Equal("jsmith@cuctarget.example.local", secure.From.Mailboxes.Single().Address);
                    // The secure message must arrive as a single part, not as a multipart body.
                    Assert.IsType<MimePart>(secure.Body);
                }
            }
            finally
            {
                Chilkat.ComponentLicence.UnlockedByTest = false;
            }
        }
    
        [Fact]
        public void ImportCanRestoreOnlyTheMessagesOfExistingUsers()
        {
            var folder = Sample.MakeAndOpen();
            Sample.PlaceProgramFilesBesideTheExecutable();
            WizardDriver.ResetPages();
            Environment.SetEnvironmentVariable("CUC_FILE_SERVICE_PORT", "18085");
            Chilkat.ComponentLicence.UnlockedByTest = true;
            try
            {
                using (var server = new StandInServer(Path.Combine(folder, "server"), 18085, 25, 7993))
                using (var driver = new WizardDriver())
                {
                    // An empty argument list means no command-line switches are in effect for the
                    // walk.
                    GlobalItems.CliArguments = new System.Collections.Generic.List<string>();
                    GlobalItems.GetCliStrings();
                    ResolvePagesTests.WalkToTheImportPage(driver);
                    var page = FormImportObjects.Default;
                    page.Show();
                    var includeMessages = WizardDriver.Find<CheckBox>(page, "chkIncludeVoiceMessages");
                    Assert.True(includeMessages.Enabled);
                    includeMessages.Checked = true;
                    WizardDriver.Find<CheckBox>(page, "chkRestoreONLYMessagesForExistingUsers").Checked = true;
                    WizardDriver.Click(page, "buttonStartImport");
                    page.Hide();

                    // The secure message is skipped (secure messages were not chosen); the existing
                    // users' own settings are left as they were.
                    Assert.Equal(new[] { "Budget", "Call me back" },
                                 Directory.GetFiles(server.MailFolder).Select(f => MimeMessage.Load(f).Subject).OrderBy(x => x));
                    // VoiceName stays empty, showing that the user's settings were not restored
                    // along with the messages.
                    Assert.Equal("", GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
                        "SELECT VoiceName FROM vw_subscriber WHERE ObjectId='user-1-0000-0000-0000-000000000000'", true, ""));
                }
            }
            finally
            {
                Chilkat.ComponentLicence.UnlockedByTest = false;
            }
        }
    }
}
