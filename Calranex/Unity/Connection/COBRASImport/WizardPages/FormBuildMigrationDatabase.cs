/*
 * Wizard page that confirms something is selected for restore and then builds the hot-mode backup
 * database before the wizard moves on. Each time the page becomes visible, Next is enabled only if
 * at least one object is selected. When the wizard asks to proceed, the build runs behind a modal
 * splash screen. Afterwards the backup files must exist and the backed-up version must pass the
 * 7.0.2 check.
 */
namespace Calranex.Unity.Connection.COBRASImport.WizardPages {
    public class FormBuildMigrationDatabase : FrmWizardPageBase {
        private static FormBuildMigrationDatabase _defaultInstance;

        /// <summary>
        /// A shared instance is created on first use; the FormClosed handler clears it, so the next
        /// access after a close builds a fresh page.
        /// </summary>
        public static FormBuildMigrationDatabase Default {
            get {
                if (_defaultInstance == null) {
                    _defaultInstance = new FormBuildMigrationDatabase();
                    _defaultInstance.FormClosed +=
                        DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e) {
            _defaultInstance = null;
        }

        public FormBuildMigrationDatabase() {
            InitializeComponent();
        }

        private Utility.FrmSplashScreen _splashScreen;

        /// <summary>
        /// Visibility changes fire on hide as well as show, so the selection check runs only when
        /// the page appears.
        /// </summary>
        private void FormBuildMigrationDatabase_VisibleChanged(object sender, System.EventArgs e) {
            if (!Visible) {
                return;
            }

            if (GlobalItems.IsAtLeastOneObjectSetForRestore()) {
                buttonNext.Enabled = true;
                return;
            }

            buttonNext.Enabled = false;
            System.Windows.Forms.MessageBox.Show(
                "No subscribers, interview handlers, call handlers, directory handlers, schedules, distribution lists or custom key maps selected for restore.  You must select at least one object to restore before continuing.");
        }

        /// <summary>
        /// Returning false reports that the backup could not be built or used; both failure paths
        /// log the reason first.
        /// </summary>
        public override bool OKToProceed() {
            _splashScreen = new Utility.FrmSplashScreen();
            _splashScreen.SplashLabelText = "Building DB...";

            UseWaitCursor = true;
            // The build starts from the splash screen's Shown event, so the dialog is on screen
            // before work begins; ShowDialog below blocks until this handler closes it.
            _splashScreen.Shown +=
                (a, e) => {
                    System.Threading.Tasks.Task<bool> task =
                        System.Threading.Tasks.Task.Factory.StartNew(
                            () =>
                                RestoreHelpers.CxnHotMode.ConstructHotModeBackupFile());
                    // The wait runs in 100 ms slices with DoEvents between them, so the UI thread
                    // keeps the splash painted while the build runs on another thread.
                    while (!task.Wait(100)) {
                        System.Windows.Forms.Application.DoEvents();
                    }

                    _splashScreen.Close();
                };
            _splashScreen.ShowDialog(this);
            UseWaitCursor = false;

            // Success is judged from the files found at CurrentBackupFilePath after the dialog
            // closes, not from the task's result.
            if (!DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(
                RestoreHelpers.CxnHotMode.CurrentBackupFilePath)) {
                Utility.Logger.Log(
                    "(error) failed to construct backup database in FormBuildMigrationDatabase, check the log file for details - cannot proceed with hot mode migration.",
                    true, true, false, false, true);
                return false;
            }

            if (!DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 2)) {
                Utility.Logger.Log(
                    "(error) invalid version found in backup constructed in FormBuildMigrationDatabase, check the log file for details - cannot proceed with hot mode migration.",
                    true, true, false, false, true);
                return false;
            }

            return true;
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label labelWarningDescription;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Besides laying out the warning label, this wires up the VisibleChanged handler, so the
        /// selection check depends on the constructor calling it.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormBuildMigrationDatabase));
            labelWarningDescription = new System.Windows.Forms.Label();
            SuspendLayout();
            // 
            // labelWarningDescription
            // 
            labelWarningDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            labelWarningDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold))), System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelWarningDescription.ForeColor = System.Drawing.Color.Red;
            labelWarningDescription.Location = new System.Drawing.Point(13, 128);
            labelWarningDescription.Name = "labelWarningDescription";
            labelWarningDescription.Size = new System.Drawing.Size(806, 67);
            labelWarningDescription.TabIndex = 15;
            labelWarningDescription.Text = resources.GetString("labelWarningDescription.Text");
            // 
            // FormBuildMigrationDatabase
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            ClientSize = new System.Drawing.Size(831, 554);
            Controls.Add(labelWarningDescription);
            Name = "FormBuildMigrationDatabase";
            Text = "ERROR";
            VisibleChanged += new System.EventHandler(FormBuildMigrationDatabase_VisibleChanged);
            Controls.SetChildIndex(labelWarningDescription, 0);
            ResumeLayout(false);
        }
    }
}
