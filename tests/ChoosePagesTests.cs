/*
 * Drives the restore wizard's choose pages in Briefcase mode over the freshly made sample backup
 * and checks what their ticks leave in the backup database. The first test ticks everything on
 * each page, steps back once, and presses Next until it reaches FormLinkResolutionPartitions. It
 * then counts the rows marked Selected in each backup table. The second test shows the templates
 * page with nothing chosen and expects its Next button to be disabled with one explaining message.
 * Both reset the pages and set GlobalItems.RestoreMode before driving any form.
 */
using System.Linq;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport;
using Xunit;

namespace Import.Tests
{
    public class ChoosePagesTests
    {
        /// <summary>
        /// Counts the backup rows whose Selected column is true; pTable is pasted into the SQL
        /// text, so it must be a bare table name.
        /// </summary>
        private static int SelectedInBackup(string pTable) =>
            DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM " + pTable + " WHERE Selected=true");

        /// <summary>Shows the page, adds every object its list offers, and presses Next.</summary>
        private static FrmWizardPageBase AddAllAndGoOn(FrmWizardPageBase pPage)
        {
            pPage.Show();
            WizardDriver.ChooseAll(pPage);
            // FormNext is read before the click and is what the caller gets back, so the loop in
            // the test moves to the page this one hands over to.
            var next = pPage.FormNext;
            pPage.buttonNext.PerformClick();
            // A page that is still visible after Next refused to go on, for instance because its
            // choices did not pass its checks.
            Assert.False(pPage.Visible, pPage.Name + " did not go on");
            return (FrmWizardPageBase)next;
        }

        [Fact]
        public void BriefcaseChoosePagesCarryTheSelectionsIntoTheBackup()
        {
            Sample.MakeAndOpen();
            // A backup also holds the standard key maps; one listed before the custom map.
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("INSERT INTO CUC_KeyMapAction (rowid, ObjectID, ConversationName) VALUES (0, 'km-0-0000-0000-0000-000000000000', 'SubMenu')");
            WizardDriver.ResetPages();
            GlobalItems.RestoreMode = COBRASRestoreType.Briefcase;
            using (var driver = new WizardDriver())
            {
                FrmWizardPageBase page = FormChooseSubscribers.Default;
                page = AddAllAndGoOn(page);
                Assert.IsType<FormChooseHandlers>(page);
                // Going back from the handlers page and on again must keep the subscriber choices,
                // since the Subscribers count below is taken after this round trip.
                page.Show();
                page.buttonPrevious.PerformClick();
                Assert.True(FormChooseSubscribers.Default.Visible);
                page = AddAllAndGoOn(FormChooseSubscribers.Default);

                // Every choose page between here and FormLinkResolutionPartitions is filled and
                // passed; that page itself is only hidden, not filled.
                while (!(page is FormLinkResolutionPartitions))
                {
                    page = AddAllAndGoOn(page);
                }
                page.Hide();
                // Along the whole walk no page may have raised a message box.
                Assert.Empty(driver.Messages);
            }

            // The backup's own objects, those the server lacks among them.
            Assert.Equal(4, SelectedInBackup("Subscribers"));
            Assert.Equal(5, SelectedInBackup("CallHandlers"));
            Assert.Equal(3, SelectedInBackup("PublicDistributionLists"));
            Assert.Equal(2, SelectedInBackup("CUC_PostGreetingRecording"));
            Assert.Equal(2, SelectedInBackup("CUC_RoutingRules"));
            Assert.Equal(2, SelectedInBackup("Schedules"));
            // Custom key map 2 is offered after the standard map; ticking it chooses that map.
            Assert.Equal(1, SelectedInBackup("CUC_KeyMapAction"));
            Assert.Equal(2, SelectedInBackup("CUC_AdminUsers"));
        }
    
        [Fact]
        public void TemplatesPageRefusesToGoOnWithNothingSelected()
        {
            Sample.MakeAndOpen();
            WizardDriver.ResetPages();
            GlobalItems.RestoreMode = COBRASRestoreType.Briefcase;
            using (var driver = new WizardDriver())
            {
                FormChooseTemplates.Default.Show();
                // With nothing ticked, the page disables Next on showing and raises exactly one
                // message, which Single checks.
                Assert.False(FormChooseTemplates.Default.buttonNext.Enabled);
                Assert.Contains("You must select at least one object to restore", driver.Messages.Single());
                FormChooseTemplates.Default.Hide();
            }
        }
    }
}
