using System;
using System.IO;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Utility;
using StandIn;
using Xunit;

namespace Import.Tests
{
    public class ImportTests
    {
        private static string Server(string pQuery) => GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(pQuery, true, "");
        private static int Count(string pQuery) => GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetCount(pQuery);

        [Fact]
        public void ImportRestoresTheChosenObjectsIntoTheServer()
        {
            var folder = Sample.MakeAndOpen();
            WizardDriver.ResetPages();
            Environment.SetEnvironmentVariable("CUC_FILE_SERVICE_PORT", "18082");
            using (new StandInServer(Path.Combine(folder, "server"), 18082, 12026, 17994))
            using (var driver = new WizardDriver())
            {
                // The upload check reads WavTools beside the executable, which here is the test host.
                GlobalItems.CliArguments = new System.Collections.Generic.List<string> { "/SkipConnectivityTests" };
                GlobalItems.GetCliStrings();
                ResolvePagesTests.WalkToTheImportPage(driver);
                var page = FormImportObjects.Default;
                page.Show();
                WizardDriver.Click(page, "buttonStartImport");
                page.Hide();
            }

            // Overwritten objects are changed in place, clashing ones created anew beside them.
            Assert.Equal(2, Count("SELECT COUNT(*) FROM vw_distributionlist"));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM vw_distributionlistmember WHERE DistributionListObjectId='dl-2-0000-0000-0000-000000000000'"));
            Assert.Equal("9810", Server("SELECT DTMFAccessId FROM vw_callhandler WHERE DisplayName LIKE 'Support restored%'"));
            Assert.Equal("ch-1-0000-0000-0000-000000000000", Server("SELECT Exit_TargetHandlerObjectId FROM vw_directoryhandler WHERE ObjectId='nl-1-0000-0000-0000-000000000000'"));
            Assert.Equal(12, Count("SELECT COUNT(*) FROM vw_menuentry WHERE CallHandlerObjectId='ch-2-0000-0000-0000-000000000000'"));
            Assert.Equal(1, Count("SELECT COUNT(*) FROM vw_usernonsubscriber WHERE Alias='auditor'"));
            Assert.Equal(2, Count("SELECT COUNT(*) FROM vw_routingrule"));
            // The one error: the report template is not beside the test host.
            Assert.Equal(1, Logger.ErrorCount);
        }
    }
}
