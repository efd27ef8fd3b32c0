/*
 * Shows an About dialog for the application. The constructor lays out the controls and registers
 * the first instance built as the shared default. The Default property creates one lazily and
 * hooks FormClosed so that closing it clears the slot and the next access builds a fresh form. On
 * load, the caption and labels are filled from application metadata, and the link runs a blocking
 * update check.
 */
using System;
using System.Reflection;
using System.IO;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{

    public sealed partial class AboutBox
    {
        public AboutBox()
        {
            InitializeComponent();

            // Only an instance made by the Default getter gets the FormClosed hook, so one
            // registered here stays the default even after it closes.
            if (_DefaultInstance == null)
                _DefaultInstance = this;
        }

        public static AboutBox Default
        {
            get
            {
                if (_DefaultInstance == null)
                {
                    _DefaultInstance = new AboutBox();
                    _DefaultInstance.FormClosed += defaultInstance_FormClosed;
                }

                return _DefaultInstance;
            }
        }

        private static void defaultInstance_FormClosed(object sender, global::System.Windows.Forms.FormClosedEventArgs e)
        {
            _DefaultInstance = null;
        }

        private static AboutBox _DefaultInstance;

        public void AboutBox1_Load(object sender, EventArgs e)
        {
            string apptitle = "";
            // The designer sets Text, so the caption normally becomes "About Unity Connection
            // COBRAS Import". The assembly file name is used only if Text is empty.
            if (!string.IsNullOrEmpty(Text))
                apptitle = Text;
            else
                apptitle = Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);

            Text = string.Format("About {0}", apptitle);
            // Initialize all of the text displayed on the About Box.
            LabelProductName.Text = global::System.Windows.Forms.Application.ProductName;
            LabelVersion.Text = string.Format("Version {0}", global::System.Windows.Forms.Application.ProductVersion);
            // The yyyy format prints the four-digit year of the current clock.
            LabelCopyright.Text = string.Format("Copyright {0:yyyy}", DateTime.Now);
            LabelCompanyName.Text = global::System.Windows.Forms.Application.CompanyName;
        }

        public void OkButton_Click(System.Object eventSender, EventArgs eventArgs)
        {
            Close();
        }

        private void linkLabelCheckForUpdatedVersion_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // The check blocks the UI thread until it finishes, so the wait cursor set just before
            // stays visible the whole time. The home page comes from application settings.
            ApplicationVersionCheck.CheckForUpdatedVersionBlocking(Calranex.Unity.Connection.COBRASImport.Properties.Settings.Default.AppHomePage, "COBRAS Import for Connection 7x+", false);
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
    }
}
