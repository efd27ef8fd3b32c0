/*
 * Runs the import wizard end to end on tenant backups against a logged-in server, a StandInServer
 * and a WizardDriver that answers dialogs. The first test shows that restoring into the tenant a
 * backup names fails while that tenant is missing, and that tenant mode 0 creates it on the
 * server. Its template page must then offer only that tenant's template, and the import must put
 * two subscribers into its partition. The second restores acme.mdb into the existing acme tenant,
 * maps phone system and class of service by hand and checks the media switch subscribers end up
 * on.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Utility;
using StandIn;
using Xunit;

namespace Import.Tests
{
    /// <summary>
    /// Tests in the same named collection run one after another, not in parallel, which these need
    /// since they share the static wizard pages, port and server state.
    /// </summary>
    [Collection("Import")]
    public class TenantTests
    {
        [Fact]
        public void ATenantBackupIsRestoredIntoItsTenantWhichTheWizardMakesOnTheServer()
        {
            var folder = Sample.Make();
            // Runs a query on the SQLite file behind localhost and returns its single value.
            Func<string, object> server = query => Sample.Query(Path.Combine(folder, "localhost.sqlite"), query);
            string error;
            // Logs in with the shared server object that the wizard pages read.
            Assert.True(GlobalItems.CurrentConnectionServer.LoginDatabase("localhost", "administrator", "ecsbulab", null, out error), error);
            Sample.PrepareWizard();
            Environment.SetEnvironmentVariable("CUC_FILE_SERVICE_PORT", "18084");
            // Both tests use port 18084; the collection keeps them from overlapping.
            using (new StandInServer(Path.Combine(folder, "server"), 18084, 12028, 17996))
            using (var driver = new WizardDriver())
            {
                var main = FormMain.Default;
                main.Show();
                main.textBackupFile.Text = Path.Combine(folder, "tenant.mdb");
                main.OpenBackup();
                Assert.Contains("tenant globex", main.labelBackupDetails.Text);
                main.radioTenant.Checked = true;

                // A backup restored into the tenant it names needs that tenant on the server already.
                main.comboTenantMode.SelectedIndex = 2;
                // With the tenant missing, Next leaves the page visible, logs the tenant lookup
                // failure and shows a message the driver records.
                main.buttonNext.PerformClick();
                Assert.True(main.Visible);
                Assert.Contains("not able to get tenant objectid", File.ReadAllText(Logger.CurrentLogFileName));
                Assert.Contains("The tenant globex is not available", driver.Messages.Last());

                // Mode 0 lets the wizard create the tenant, so the page now hides; the recorded
                // messages are the assert text if it does not.
                main.comboTenantMode.SelectedIndex = 0;
                main.buttonNext.PerformClick();
                Assert.False(main.Visible, string.Join(" | ", driver.Messages));
                // The id of the tenant just created, looked up by its alias.
                var tenant = (string)server("SELECT ObjectID FROM vw_tenant WHERE alias='globex'");
                Assert.Equal(tenant, GlobalItems.CurrentTenantObjectId);

                ResolvePagesTests.WalkToTheImportPage(driver, COBRASRestoreType.TenantModeBackupToTenantSystem, page =>
                {
                    // the server's templates offered are the tenant's only
                    if (page is FormChooseTemplates)
                        Assert.Equal(new[] { "globex User Template" }, WizardDriver.Find<ComboBox>(page, "comboTemplateNewSubscriber").Items.Cast<object>().Select(i => i.ToString()));
                });
                var import = FormImportObjects.Default;
                import.Show();
                WizardDriver.Click(import, "buttonStartImport");
                import.Hide();
                // Gathers the error lines from the log as the message, so a failure lists them.
                Assert.True(Logger.ErrorCount == 0, string.Join(Environment.NewLine, File.ReadAllLines(Logger.CurrentLogFileName).Where(l => l.Contains("(error)"))));
                // Counts the tenant's subscribers whose partition is mapped to it with
                // attributeType 0; SQLite returns COUNT as a 64-bit integer, hence 2L.
                Assert.Equal(2L, server("SELECT COUNT(*) FROM vw_subscriber WHERE TenantObjectId='" + tenant + "' AND PartitionObjectId IN " +
                                        "(SELECT attributeObjectId FROM vw_tenantattributemapping WHERE tenantObjectId='" + tenant + "' AND attributeType=0)"));
            }
        }

        [Fact]
        public void ABackupRestoredIntoTheTenantItNamesGoesToThatTenantsPartitionAndPhoneSystem()
        {
            var folder = Sample.Make();
            string error;
            Assert.True(GlobalItems.CurrentConnectionServer.LoginDatabase("localhost", "administrator", "ecsbulab", null, out error), error);
            Sample.PrepareWizard();
            Environment.SetEnvironmentVariable("CUC_FILE_SERVICE_PORT", "18084");
            // PickSearch makes each object pick dialog search for acme and take its first result.
            using (new StandInServer(Path.Combine(folder, "server"), 18084, 12028, 17996))
            using (var driver = new WizardDriver { PickSearch = "acme" })
            {
                var main = FormMain.Default;
                main.Show();
                main.textBackupFile.Text = Path.Combine(folder, "acme.mdb");
                main.OpenBackup();
                main.radioTenant.Checked = true;
                // Mode 2 succeeds here because the acme tenant is already on the server.
                main.comboTenantMode.SelectedIndex = 2;
                main.buttonNext.PerformClick();
                Assert.Equal("tn-acme-0000-0000-0000-000000000000", GlobalItems.CurrentTenantObjectId);

                // The phone system and class of service are mapped by hand, among the tenant's own.
                ResolvePagesTests.WalkToTheImportPage(driver, COBRASRestoreType.StandalonetoTenantBackup, page =>
                {
                    // Every page gets all its offered choices; only the switch and class of
                    // service pages also have their first row double-clicked to map it by hand.
                    WizardDriver.ChooseAll(page);
                    if (!(page is FormLinkResolutionSwitches) && page.Name != "FormLinkResolutionCOS") return;
                    WizardDriver.DoubleClickRow(page, 0);
                });
                var import = FormImportObjects.Default;
                import.Show();
                WizardDriver.Click(import, "buttonStartImport");
                import.Hide();
                Assert.Equal(0, Logger.ErrorCount);
                // DISTINCT must yield one media switch for both subscribers, and it must be the
                // tenant's.
                Assert.Equal("ms-acme-0000-0000-0000-000000000000", Sample.Query(Path.Combine(folder, "localhost.sqlite"),
                    "SELECT DISTINCT MediaSwitchObjectId FROM vw_subscriber WHERE PartitionObjectId='part-acme-0000-0000-0000-000000000000' AND Alias IN ('gmorgan', 'hlee')"));
            }
        }
    }
}
