/*
 * Drives the import wizard in hot mode, moving chosen users and a call handler from the sample's
 * source database to a target database named after this host. The helpers tick rows on choose
 * pages, pick hot mode on the first page, and pick the operator as replacement user; the tests
 * hand a callback to the shared page walk so that each page can be acted on as it appears. One
 * test checks the data in both databases after the import, including a user the target cannot find
 * at first and a message that blocks a move. The other checks conflict marking for an alias the
 * target already holds and that Previous and Next retrace the hot-mode page order.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Utility;
using StandIn;
using Xunit;

namespace Import.Tests
{
    /// <summary>
    /// Tests in the Import collection share the static wizard pages and GlobalItems state, so they
    /// run one at a time.
    /// </summary>
    [Collection("Import")]
    public class HotModeTests
    {
        /// <summary>Keeps only the rows whose column holds one of the values ticked on a choose page.</summary>
        private static void Choose(Form pPage, string pColumn, params string[] pValues)
        {
            // The grid is filled first; every row is then set explicitly, so rows not named are
            // unticked rather than left as they were.
            WizardDriver.Click(pPage, "buttonAddRowsToGrid");
            foreach (DataGridViewRow row in WizardDriver.Find<DataGridView>(pPage, "dataGridView").Rows)
                row.Cells["selected"].Value = pValues.Contains(row.Cells[pColumn].Value.ToString());
        }

        /// <summary>Chooses hot mode on the first page, which logs in to the target, and goes on.</summary>
        private static void StartHotMode()
        {
            var main = FormMain.Default;
            main.Show();
            WizardDriver.Find<RadioButton>(main, "radioHotMode").Checked = true;
            // The assertion relies on ticking the radio button having already logged in to the
            // target, before Next is pressed.
            Assert.Equal(ConnectionStatus.Connected, GlobalItems.TargetConnectionServer.DatabaseConnectionStatus);
            main.buttonNext.PerformClick();
            main.Hide();
        }

        /// <summary>Picks the source's operator as the replacement of the first moving user.</summary>
        private static void PickTheOperatorAsReplacement(WizardDriver pDriver, Form pPage)
        {
            // Set before the double-click so the search text is in place when the row's pick runs.
            pDriver.PickSearch = "Operator";
            var grid = WizardDriver.Find<DataGridView>(pPage, "dataGridView");
            // WinForms refuses a hidden cell as the current cell, so the first visible cell of row
            // 0 is chosen.
            grid.CurrentCell = grid.Rows[0].Cells.Cast<DataGridViewCell>().First(c => c.Visible);
            WizardDriver.DoubleClickRow(pPage, 0);
        }

        [Fact]
        public void HotModeMovesTheChosenUsersToTheTargetAndCopiesTheHandler()
        {
            var folder = Sample.Make();
            // The target file carries the host's name to match the driver's TargetServer, while
            // the source is the localhost login.
            var target = Path.Combine(folder, Dns.GetHostName() + ".sqlite");
            var source = Path.Combine(folder, "localhost.sqlite");
            string error;
            Assert.True(GlobalItems.CurrentConnectionServer.LoginDatabase("localhost", "administrator", "ecsbulab", null, out error), error);
            Sample.PrepareWizard();
            Environment.SetEnvironmentVariable("CUC_FILE_SERVICE_PORT", "18083");
            using (new StandInServer(Path.Combine(folder, "server"), 18083, 12027, 17995))
            using (var driver = new WizardDriver { TargetServer = Dns.GetHostName() })
            {
                StartHotMode();

                ResolvePagesTests.WalkToTheImportPage(driver, COBRASRestoreType.HotModeConnectionToConnection, page =>
                {
                    if (page is FormChooseSubscribers)
                    {
                        Choose(page, "Alias", "jsmith", "akhan");
                        // a user the target does not know yet (not replicated) cannot move
                        Sample.Query(target, "UPDATE vw_globaluser SET ObjectId='not-yet' WHERE Alias='akhan'");
                        page.buttonNext.PerformClick();
                        Assert.True(page.Visible);
                        Assert.Contains("Amira Khan cannot be found as a global user", driver.Messages.Last());
                        Sample.Query(target, "UPDATE vw_globaluser SET ObjectId='user-3-0000-0000-0000-000000000000' WHERE Alias='akhan'");
                    }
                    if (page is FormChooseHandlers) Choose(page, "DisplayName", "Sales");
                    if (page is FormUserMoveReplacementMap)
                    {
                        PickTheOperatorAsReplacement(driver, page);
                        // The replacement picked for the first row is copied to every unmapped
                        // row, so akhan gets the operator too.
                        WizardDriver.Click(page, "buttonCopyToAllUnmappedRows");
                    }
                });
                // A message on the source that the target does not hold keeps its user there.
                Sample.Query(source, "INSERT INTO vw_message (MessageObjectId, MailboxObjectId) VALUES ('msg-1', 'mbox-user-3-0000-0000-0000-000000000000')");
                var import = FormImportObjects.Default;
                import.Show();
                WizardDriver.Click(import, "buttonStartImport");
                import.Hide();
                // The unmatched message is expected to be the only error of the whole import.
                Assert.Equal(1, Logger.ErrorCount);
                Assert.Contains("(error) the messages of Amira Khan on the target server do not match", File.ReadAllText(Logger.CurrentLogFileName));
            }

            // jsmith must be on the target and gone from the source; the target count covers both
            // chosen aliases.
            Assert.Equal(2L, Sample.Query(target, "SELECT COUNT(*) FROM vw_subscriber WHERE Alias IN ('jsmith','akhan')"));
            Assert.Equal(0L, Sample.Query(source, "SELECT COUNT(*) FROM vw_subscriber WHERE Alias='jsmith'"));
            Assert.Equal(2L, Sample.Query(source, "SELECT COUNT(*) FROM vw_subscriber"));
            // Sales is copied to the target, taking messages for its moved user there; on the source
            // it keeps that recipient, and the replacement now owns it.
            Assert.Equal("user-1-0000-0000-0000-000000000000", Sample.Query(target, "SELECT Recipient_SubscriberObjectID FROM vw_callhandler WHERE DisplayName='Sales'"));
            Assert.Equal("user-1-0000-0000-0000-000000000000", Sample.Query(source, "SELECT Recipient_SubscriberObjectID FROM vw_callhandler WHERE DisplayName='Sales'"));
            // user-2 is the operator picked as replacement on the mapping page, so ownership of
            // ch-2 on the source passes to it.
            Assert.Equal("user-2-0000-0000-0000-000000000000", Sample.Query(source, "SELECT UserObjectID FROM vw_callhandlerowner WHERE TargetHandlerObjectID='ch-2-0000-0000-0000-000000000000'"));
        }

        [Fact]
        public void AUserTheTargetHoldsWithTheSameAliasAndExtensionIsOverwrittenThereAndPreviousRetracesTheMove()
        {
            var folder = Sample.Make();
            var target = Path.Combine(folder, Dns.GetHostName() + ".sqlite");
            string error;
            Assert.True(GlobalItems.CurrentConnectionServer.LoginDatabase("localhost", "administrator", "ecsbulab", null, out error), error);
            Sample.PrepareWizard();
            // The target already holds a jsmith with another ObjectId and the same extension,
            // 2001, which sets up the conflict checked below.
            Sample.Query(target, "INSERT INTO vw_subscriber (ObjectId, Alias, DisplayName, DTMFAccessId, PartitionObjectId) VALUES ('user-9-0000-0000-0000-000000000000', 'jsmith', 'John Smith', '2001', 'part-1-0000-0000-0000-000000000000')");
            GlobalItems.TargetConnectionServer = null; // the target login opens this sample's target
            using (var driver = new WizardDriver { TargetServer = Dns.GetHostName() })
            {
                StartHotMode();

                ResolvePagesTests.WalkToTheImportPage(driver, COBRASRestoreType.HotModeConnectionToConnection, page =>
                {
                    if (page is FormChooseSubscribers) Choose(page, "Alias", "jsmith");
                    if (page is FormUserMoveReplacementMap) PickTheOperatorAsReplacement(driver, page);
                    // Previous goes back to the page that came before in hot mode, and Next returns.
                    if (page is FormChooseSchedules || page is FormLinkResolutionPartitions)
                    {
                        // In hot mode schedules follow custom key maps, and link resolution
                        // partitions follow templates; Next on the earlier page returns so the
                        // walk can carry on.
                        var before = page is FormChooseSchedules ? (FrmWizardPageBase)FormChooseCustomKeyMaps.Default : FormChooseTemplates.Default;
                        page.buttonPrevious.PerformClick();
                        Assert.True(before.Visible, page.Name + " went back elsewhere");
                        before.buttonNext.PerformClick();
                    }
                    if (page is FormConflictResolutionSubscribersHotMode)
                    {
                        var row = WizardDriver.Find<DataGridView>(page, "dataGridView").Rows[0];
                        // The row must be marked for overwriting and point at the target's own
                        // user-9 rather than at the source's ObjectId.
                        Assert.Equal("OverwriteExisting", row.Cells["UserState"].Value.ToString());
                        Assert.Equal("user-9-0000-0000-0000-000000000000", row.Cells["RemoteObjectId"].Value.ToString());
                    }
                });
            }
            // No import is started; the import page the walk ends on is hidden so it does not stay
            // open for the tests that follow.
            FormImportObjects.Default.Hide();
        }
    }
}
