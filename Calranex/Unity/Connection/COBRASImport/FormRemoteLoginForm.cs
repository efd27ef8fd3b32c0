using System;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// The program's main window: asks for the server to restore into and its login, connects
    /// GlobalItems.CurrentConnectionServer and then opens the first wizard page. The active
    /// command-line switches are shown before logging in.
    /// </summary>
    public partial class FormRemoteLoginForm : Form
    {
        /// <param name="pServerName">The server name to offer; empty to let the user type it.</param>
        public FormRemoteLoginForm(string pServerName)
        {
            InitializeComponent();
            textServerName.Text = pServerName;
        }

        /// <summary>The server this window connects</summary>
        public ConnectionServer ServerToConnect { get; set; } = GlobalItems.CurrentConnectionServer;

        private void FormRemoteLoginForm_Load(object sender, EventArgs e)
        {
            var cliStrings = GlobalItems.GetCliStrings();
            textCliOptions.Text = cliStrings.Length > 0 ? cliStrings : "No command line options are in effect.";
            if (Text == "Login") Text = "Login - " + Application.ProductName + " " + Application.ProductVersion; // a title the caller gave stays
        }

        private void ButtonLogin_Click(object sender, EventArgs e)
        {
            labelStatus.Text = "Connecting to " + textServerName.Text + "...";
            UseWaitCursor = true;
            Application.DoEvents();
            string errorText;
            var connected = ServerToConnect.LoginDatabase(textServerName.Text, textLoginName.Text, textPassword.Text, this, out errorText);
            UseWaitCursor = false;
            if (!connected)
            {
                labelStatus.Text = "Could not log in: " + errorText;
                return;
            }

            ServerToConnect.HttpProxyLoginName = textProxyLoginName.Text;
            ServerToConnect.HttpProxyPassword = textProxyPassword.Text;
            labelStatus.Text = "Connected to " + ServerToConnect.DatabaseServerName + " (version " + ServerToConnect.UnityVersionString + ")";
            DialogResult = DialogResult.OK;
            if (Modal)
            {
                return;
            }

            FormMain.Default.StartPosition = FormStartPosition.Manual;
            FormMain.Default.Location = Location;
            FormMain.Default.Show();
            Hide();
        }

        private void ButtonExit_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
