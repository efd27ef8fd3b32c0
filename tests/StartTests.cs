/*
 * Drives the login form and main wizard page through their controls as a user would, then builds
 * every form in the application assembly. The first test sets CliArguments before the form exists,
 * tries a wrong password and an empty server, then logs in; success hides the login form and shows
 * FormMain.Default. It opens a missing and then a real backup, checks the counts read, and moves
 * on to the choose subscribers page.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport;
using Calranex.Utility;
using Xunit;

namespace Import.Tests
{
    public class StartTests
    {
        [Fact]
        public void LoginOpensTheFirstPageWhichOpensTheBackupAndLeadsToTheChoosePages()
        {
            var folder = Sample.Make();
            // Set before the login form is built and read back at 223.
            GlobalItems.CliArguments = new System.Collections.Generic.List<string> { "/SkipConnectivityTests" };
            var login = new FormRemoteLoginForm("");
            login.Show();

            login.textServerName.Text = "localhost";
            login.textLoginName.Text = "administrator";
            login.textPassword.Text = "not the password";
            login.buttonLogin.PerformClick();
            // A failed login keeps the form open and reports the reason in labelStatus.
            Assert.Contains("password", login.labelStatus.Text);
            Assert.True(login.Visible);

            // The password is still wrong here, but the empty-field message is the one shown.
            login.textServerName.Text = "";
            login.buttonLogin.PerformClick();
            Assert.Contains("must all be given", login.labelStatus.Text);

            login.textServerName.Text = "localhost";
            login.textPassword.Text = "ecsbulab";
            login.buttonLogin.PerformClick();
            Assert.False(login.Visible);
            var main = FormMain.Default;
            Assert.True(main.Visible);
            Assert.True(main.buttonAbout.Visible);
            Assert.Equal(ConnectionStatus.Connected, GlobalItems.CurrentConnectionServer.DatabaseConnectionStatus);
            Assert.Equal("3", main.labelTargetServerUserCount.Text);
            Assert.True(GlobalItems.SkipConnectivityTests);

            main.textBackupFile.Text = Path.Combine(folder, "missing.mdb");
            // OpenBackup takes the path from textBackupFile, so the text is set first.
            main.OpenBackup();
            Assert.StartsWith("Not a valid directory backup", main.labelBackupDetails.Text);
            main.textBackupFile.Text = Path.Combine(folder, "backup.mdb");
            main.OpenBackup();
            Assert.Equal("4", main.labelBackupUserCount.Text);
            Assert.Equal("9", main.labelBackupCallHandlerCount.Text);
            Assert.Contains("cuctarget", main.labelBackupDetails.Text);

            main.buttonNext.PerformClick();
            Assert.True(FormChooseSubscribers.Default.Visible);
            Assert.False(main.Visible);
            // Default pages are shared, so this one is hidden before the test ends.
            FormChooseSubscribers.Default.Hide();
        }
    
        [Fact]
        public void EveryWizardPageAndDialogBuildsWithItsResources()
        {
            // GetConstructor with EmptyTypes finds only a public parameterless constructor, so
            // forms without one are skipped.
            var forms = typeof(FormMain).Assembly.GetTypes()
                .Where(t => typeof(Form).IsAssignableFrom(t) && !t.IsAbstract && t.GetConstructor(System.Type.EmptyTypes) != null)
                .ToList();
            // A floor on the count, so a filter that finds too few forms fails.
            Assert.True(forms.Count > 50);
            foreach (var type in forms)
            {
                // Building each form runs its constructor and resource loading; any failure throws
                // here.
                var form = (Form)System.Activator.CreateInstance(type);
                Assert.NotNull(form);
            }
            Assert.NotNull(Calranex.Unity.Connection.COBRASImport.Properties.Resources.Calranex_Logo);
        }
    }
}
