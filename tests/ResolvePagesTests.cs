/*
 * Drives the restore wizard's pages against a sample backup, then checks the mappings and
 * create-new choices those pages wrote into the backup database. The walker starts at the
 * subscriber choice page at the main form's size and follows each page's FormNext until the import
 * page appears. On the way it clicks Next, maps partitions and resolves conflicts. Both tests seed
 * data, call ResetPages and walk, then read columns back through Backup and hide the shared import
 * page.
 */
using System.Linq;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport;
using Xunit;

namespace Import.Tests
{
    public class ResolvePagesTests
    {
        /// <summary>
        /// Returns one column of one row as a string, so assertions compare text such as "True" or
        /// an object id.
        /// </summary>
        private static string Backup(string pQuery) => DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(pQuery, true, "");

        /// <summary>
        /// Walks the wizard on the sample from the first choose page, at the size the wizard opens
        /// its pages: every page adds all it offers (or pChoose makes the choices), in Briefcase mode
        /// the unmapped backup partition is mapped from the server's partitions, every row of a
        /// conflict page shows, and the clashes are resolved by creating the objects anew.
        /// </summary>
        internal static void WalkToTheImportPage(WizardDriver pDriver, COBRASRestoreType pMode = COBRASRestoreType.Briefcase, System.Action<FrmWizardPageBase> pChoose = null)
        {
            // Set before any page is shown, so the whole walk runs in the requested mode.
            GlobalItems.RestoreMode = pMode;
            FrmWizardPageBase page = FormChooseSubscribers.Default;
            page.Size = FormMain.Default.Size;
            // The cap of 60 steps keeps a page that never advances from looping forever; the final
            // IsType assertion then fails instead.
            for (var i = 0; i < 60 && !(page is FormImportObjects); i++)
            {
                page.Show();
                if (pChoose != null) pChoose(page);
                else WizardDriver.ChooseAll(page);
                // Taken before Next is clicked, because a page that goes on is hidden and the loop
                // continues with this reference.
                var next = (FrmWizardPageBase)page.FormNext;
                if (page is FormLinkResolutionPartitions && pMode == COBRASRestoreType.Briefcase)
                {
                    // This first Next is expected to be refused while a backup partition is
                    // unmapped, so the page must stay visible; the messages explain a failure.
                    page.buttonNext.PerformClick();
                    Assert.True(page.Visible, page.Name + ": " + string.Join(" | ", pDriver.Messages));
                    // Set before the double-clicks below.
                    pDriver.PickSearch = "restored";
                    var grid = WizardDriver.Find<DataGridView>(page, "dataGridView");
                    // Only rows with an empty ExistingPartitionObjectId are double-clicked, so
                    // partitions that are already mapped keep their mapping.
                    foreach (var row in grid.Rows.Cast<DataGridViewRow>().Where(r => r.Cells["ExistingPartitionObjectId"].Value.ToString() == ""))
                        WizardDriver.DoubleClickRow(page, row.Index);
                }
                // A conflict page must refuse Next once with the resolve-all message, and accept
                // the later Next only after its clashes are set to create new.
                if (WizardDriver.CountConflicts(page) > 0)
                {
                    // The page scrolls: its grid shows every row above the Update box, and the shared buttons lie below both.
                    var grid = WizardDriver.Find<DataGridView>(page, "dataGridView");
                    var update = WizardDriver.Find<GroupBox>(page, "grpUpdateBox");
                    // DisplayedRowCount(false) counts only fully visible rows, so equality means
                    // that no row is clipped or scrolled away at the wizard's size.
                    Assert.Equal(grid.Rows.Count, grid.DisplayedRowCount(false));
                    Assert.True(grid.Bottom <= update.Top && update.Bottom <= page.panelSharedButtons.Top, page.Name + " hides rows or buttons");
                    page.buttonNext.PerformClick();
                    Assert.True(page.Visible, page.Name + ": " + string.Join(" | ", pDriver.Messages));
                    Assert.Contains("You must resolve all conflicts before proceeding", pDriver.Messages.Last());
                    WizardDriver.ResolveConflictsByCreatingNew(page);
                }
                page.buttonNext.PerformClick();
                // A page that is still visible refused Next; the collected messages say why.
                Assert.False(page.Visible, page.Name + " did not go on: " + string.Join(" | ", pDriver.Messages));
                page = next;
            }
            Assert.IsType<FormImportObjects>(page);
        }

        [Fact]
        public void EveryReferenceAndConflictOfTheSampleIsResolvedOnTheWayToTheImport()
        {
            // The returned folder holds localhost.sqlite, which the next statement writes into
            // directly.
            var folder = Sample.MakeAndOpen();
            // The message store and an SMS provider of Maria Lopez's were mapped on an earlier run
            // to server objects of other names; those saved mappings are taken up again.
            Sample.Query(System.IO.Path.Combine(folder, "localhost.sqlite"), "INSERT INTO vw_smppprovider (ObjectID, TextName) VALUES ('smpp-1', 'SMS Gateway')");
            // After this rename the mailstore no longer matches by name, so only the saved mapping
            // history can link it.
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_Mailstores SET DisplayName='Old Messaging Database'");
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("INSERT INTO CUC_SMPPProvider (ObjectID, TextName) VALUES ('b-smpp-1', 'Old SMS Gateway')");
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("INSERT INTO cuc_notificationdevicesms (ObjectID, SubscriberObjectID, SMPPProviderObjectId) VALUES ('sms-1', 'user-4-0000-0000-0000-000000000000', 'b-smpp-1')");
            // Each row links a backup object id to a server object id on localhost; the
            // NewObjectID checks at the end depend on these rows.
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("INSERT INTO objectmappinghistory (MDBObjectID, MDBObjectType, VMObjectID, VMServerName) VALUES " +
                "('b-ms-1-0000-0000-0000-000000000000', 112, 'mbx-1-0000-0000-0000-000000000000', 'localhost'), ('b-smpp-1', 114, 'smpp-1', 'localhost')");
            WizardDriver.ResetPages();
            using (var driver = new WizardDriver())
            {
                WalkToTheImportPage(driver);
                Assert.Contains(driver.Messages, m => m.Contains("You must map all partitions"));
                // Exactly four refusals means that four conflict pages in the default walk had
                // conflicts, each refused once.
                Assert.Equal(4, driver.Messages.Count(m => m.Contains("You must resolve all conflicts")));
            }

            // Each backup partition ends up mapped to the server partition of the same suffix.
            Assert.Equal("part-1-0000-0000-0000-000000000000", Backup("SELECT NewObjectID FROM CUC_Partition WHERE ObjectID='b-part-1-0000-0000-0000-000000000000'"));
            Assert.Equal("part-2-0000-0000-0000-000000000000", Backup("SELECT NewObjectID FROM CUC_Partition WHERE ObjectID='b-part-2-0000-0000-0000-000000000000'"));
            // Sales fully matches its server handler, which it overwrites; Support clashed by name
            // in the Restored partition and is created anew.
            Assert.Equal("ch-2-0000-0000-0000-000000000000", Backup("SELECT NewObjectID FROM CallHandlers WHERE ObjectID='ch-2-0000-0000-0000-000000000000'"));
            // The flag comes back as the text "True" because Backup returns strings.
            Assert.Equal("True", Backup("SELECT New FROM CallHandlers WHERE ObjectID='ch-3-0000-0000-0000-000000000000'"));
            Assert.StartsWith("Support restored", Backup("SELECT TextName FROM CallHandlers WHERE ObjectID='ch-3-0000-0000-0000-000000000000'"));
            Assert.StartsWith("Job Line restored", Backup("SELECT DisplayName FROM Interviewers WHERE ObjectID='ih-2-0000-0000-0000-000000000000'"));
            // There is no WHERE clause because the sample has a single mailstore row; its id comes
            // from the mapping history despite the renamed display name.
            Assert.Equal("mbx-1-0000-0000-0000-000000000000", Backup("SELECT NewObjectID FROM CUC_Mailstores"));
            Assert.Equal("smpp-1", Backup("SELECT NewObjectID FROM CUC_SMPPProvider"));
            // The page is a shared default instance, so it is hidden to keep it from staying open
            // after the test.
            FormImportObjects.Default.Hide();
        }

        [Fact]
        public void AnExtensionTakenOnTheServerIsAConflictAndTheChoiceSavedForItLandsOnItsRow()
        {
            Sample.MakeAndOpen();
            WizardDriver.ResetPages();
            using (var driver = new WizardDriver())
            {
                // Every page still gets ChooseAll; the extra steps below run only on the
                // subscriber conflict page while it is visible.
                WalkToTheImportPage(driver, COBRASRestoreType.Briefcase, page =>
                {
                    WizardDriver.ChooseAll(page);
                    if (!(page is FormConflictResolutionSubscribers) || !page.Visible) return;
                    // Back and on again: the page reloads and does not hang.
                    page.buttonPrevious.PerformClick();
                    // Previous leads to the call handler conflict page, and its Next must bring
                    // the subscriber page back.
                    FormConflictResolutionCallHandlers.Default.buttonNext.PerformClick();
                    Assert.True(page.Visible);

                    var grid = WizardDriver.Find<DataGridView>(page, "dataGridView");
                    // Rows are looked up by ObjectId each time because a save can re-sort the
                    // grid; Single fails on a missing or duplicated id.
                    System.Func<string, DataGridViewRow> row = pObjectId => grid.Rows.Cast<DataGridViewRow>().Single(r => r.Cells["ObjectId"].Value.ToString() == pObjectId);
                    var rosa = row("user-5-0000-0000-0000-000000000000");
                    // The status names the existing user whose extension this backup user takes.
                    Assert.Contains("extension of [User] Operator", rosa.Cells["Status"].Value.ToString());

                    grid.CurrentCell = rosa.Cells["Alias"];
                    WizardDriver.Find<RadioButton>(page, "radioStateCreateNew").Checked = true;
                    WizardDriver.Find<TextBox>(page, "textNewAlias").Text = "adiaz";
                    // Saving with only a new alias is refused while the extension still clashes;
                    // the save after setting 2099 goes through.
                    WizardDriver.Click(page, "buttonSave");
                    Assert.Contains("conflict with another object in the system", driver.Messages.Last());
                    WizardDriver.Find<TextBox>(page, "textNewExtension").Text = "2099";
                    WizardDriver.Click(page, "buttonSave");

                    // The new alias sorts the row first; what was saved is its own.
                    rosa = row("user-5-0000-0000-0000-000000000000");
                    // Alias, extension and state all changed on the edited row.
                    Assert.Equal(new[] { "adiaz", "2099", "CreateNew" }, new[] { "Alias", "DtmfAccessId", "UserState" }.Select(c => rosa.Cells[c].Value.ToString()));
                    // Another user's state is untouched, so the save applied only to the current
                    // row.
                    Assert.Equal("OverwriteExisting", row("user-3-0000-0000-0000-000000000000").Cells["UserState"].Value.ToString());
                });
            }
            // The new extension reached the backup's Subscribers table, not just the grid.
            Assert.Equal("2099", Backup("SELECT DTMFAccessID FROM Subscribers WHERE ObjectID='user-5-0000-0000-0000-000000000000'"));
            FormImportObjects.Default.Hide();
        }
    }
}
