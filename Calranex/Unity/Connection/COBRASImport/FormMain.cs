/*
 * Holds the first wizard page, where the user picks a restore mode, opens a directory backup and
 * sees user and call handler counts for the backup and the servers involved. Radio and combo
 * events write the chosen mode into GlobalItems.RestoreMode. OpenBackup reads the backup file and
 * sets _backupIsValid and _backupHasTenant. UpdateTenantChoice and OKToProceed then use those
 * flags. OKToProceed is the gate to the next page: hot mode needs a connected target server, and
 * the other modes need a valid backup, plus a ready tenant for tenant modes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// The first wizard page: choosing the restore mode and the backup to restore from, with the
    /// user and call handler counts of the backup and of the servers involved.
    /// </summary>
    public partial class FormMain : FrmWizardPageBase
    {
        /// <summary>
        /// Built lazily by Default. The FormClosed handler clears it, so the next read of Default
        /// builds a new form instead of returning the closed one.
        /// </summary>
        private static FormMain _defaultInstance;

        public static FormMain Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormMain();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        /// <summary>
        /// Both flags are set only by OpenBackup. _backupHasTenant is updated only when the backup
        /// is valid.
        /// </summary>
        private bool _backupIsValid;
        private bool _backupHasTenant;

        /// <summary>The tenant restore modes, in the order comboTenantMode lists them.</summary>
        private static readonly COBRASRestoreType[] TenantModes =
        {
            COBRASRestoreType.TenantModeBackupToTenantSystem, COBRASRestoreType.TenantModeBackupToStandalone, COBRASRestoreType.StandalonetoTenantBackup
        };

        public FormMain()
        {
            InitializeComponent();
        }

        private void FormMain_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormMain");
            // Opens where the wizard was when it last exited (GlobalItems.FinalExit saves it).
            Left = Properties.Settings.Default.PosX < 1 ? Left : Properties.Settings.Default.PosX;
            // A stored value below 1, such as an unset 0, keeps the designer value. For example,
            // PosY 0 leaves Top unchanged, while PosY 250 puts the window at 250. The same rule
            // applies to all four values.
            Top = Properties.Settings.Default.PosY < 1 ? Top : Properties.Settings.Default.PosY;
            Width = Properties.Settings.Default.SizeW < 1 ? Width : Properties.Settings.Default.SizeW;
            Height = Properties.Settings.Default.SizeH < 1 ? Height : Properties.Settings.Default.SizeH;
            // ForceBriefcase beats ForceHotMode, and exactly one of the two radios ends up
            // checked. Checking hot mode here raises RadioRestoreMode_CheckedChanged, which can
            // ask for the target login before the page appears.
            radioHotMode.Enabled = !GlobalItems.ForceBriefcase;
            radioHotMode.Checked = GlobalItems.ForceHotMode && !GlobalItems.ForceBriefcase;
            radioBriefcase.Checked = !radioHotMode.Checked;
            textBackupFile.Text = Properties.Settings.Default.BackupFilesFolder;
            UpdateServerCounts();
            // About shows on this first page, above Exit: the shared buttons leave it no room.
            Controls.Add(buttonAbout);
            buttonAbout.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            // Lines About up with the Exit button inside the shared panel and puts it 4 pixels
            // above the panel. For example, panel Left 10 and Exit Left 500 give x = 510.
            buttonAbout.Location = new System.Drawing.Point(panelSharedButtons.Left + buttonExit.Left, panelSharedButtons.Top - buttonAbout.Height - 4);
            buttonAbout.Visible = true;
        }

        private void RadioRestoreMode_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires for the radio losing the check and for the one gaining it. Only
            // the newly checked one goes on, so the mode is set once.
            if (!((RadioButton)sender).Checked) return;
            // Combo index 0, 1 or 2 picks from TenantModes in the same order the combo lists them.
            GlobalItems.RestoreMode = radioHotMode.Checked ? COBRASRestoreType.HotModeConnectionToConnection
                                    : radioTenant.Checked ? TenantModes[comboTenantMode.SelectedIndex] : COBRASRestoreType.Briefcase;
            // Hot mode reads no backup file, so the box and Browse are turned off.
            textBackupFile.Enabled = buttonBrowse.Enabled = !radioHotMode.Checked;
            if (radioHotMode.Checked && (GlobalItems.TargetConnectionServer == null || GlobalItems.TargetConnectionServer.DatabaseConnectionStatus != ConnectionStatus.Connected))
            {
                // Only asks for a login when no target server is connected yet.
                LoginToTargetServer();
            }
            UpdateServerCounts();
        }

        private void ComboTenantMode_SelectedIndexChanged(object sender, EventArgs e)
        {
            // When the tenant radio is off, the index is only kept and is read once that radio is
            // checked.
            if (radioTenant.Checked) GlobalItems.RestoreMode = TenantModes[comboTenantMode.SelectedIndex];
        }

        /// <summary>Hot mode moves users to another server: ask for its login as the login window does for the source.</summary>
        private void LoginToTargetServer()
        {
            // The login form runs modally with this new server. Its Login click returns once
            // DialogResult is set, without opening FormMain again.
            var target = new ConnectionServer();
            using (var login = new FormRemoteLoginForm("") { ServerToConnect = target, Text = "Login to the target server" })
            {
                if (login.ShowDialog(this) == DialogResult.OK)
                {
                    GlobalItems.TargetConnectionServer = target;
                    return;
                }
            }
            // A cancelled or failed login falls back to Briefcase. That raises CheckedChanged
            // again and resets RestoreMode to Briefcase.
            radioBriefcase.Checked = true;
        }

        private void ButtonBrowse_Click(object sender, EventArgs e)
        {
            using (var dialog = new OpenFileDialog { Filter = "Backup databases (*.mdb)|*.mdb", Title = "Open the directory backup" })
            {
                // At start the box holds the saved folder, so the dialog opens there. Once the box
                // holds a file path, Directory.Exists is false and the dialog opens in its default
                // folder.
                if (Directory.Exists(textBackupFile.Text)) dialog.InitialDirectory = textBackupFile.Text;
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    textBackupFile.Text = dialog.FileName;
                    OpenBackup();
                }
            }
        }

        private void TextBackupFile_Leave(object sender, EventArgs e)
        {
            // A typed path is checked when focus leaves the box. An empty box or a folder path
            // just shows the invalid-backup message.
            OpenBackup();
        }

        /// <summary>Opens the backup named in the box and shows its version and counts.</summary>
        internal void OpenBackup()
        {
            // The path must be an existing file, and BackupDatabaseFilesPresent must accept it.
            _backupIsValid = File.Exists(textBackupFile.Text) && DirectoryBackupDatabaseFunctions.BackupDatabaseFilesPresent(textBackupFile.Text);
            if (!_backupIsValid)
            {
                labelBackupDetails.Text = "Not a valid directory backup: " + textBackupFile.Text;
                labelBackupUserCount.Text = labelBackupCallHandlerCount.Text = "";
                return;
            }

            DirectoryBackupDatabaseFunctions.ClearDatabaseSettings();
            DirectoryBackupDatabaseFunctions.ClearMessageConnectionStringList();
            // Saves the folder, not the file, so the next start and the Browse dialog open in that
            // folder.
            Properties.Settings.Default.BackupFilesFolder = Path.GetDirectoryName(textBackupFile.Text);
            labelBackupDetails.Text = string.Format("Backup of {0} ({1}) taken {2}", DirectoryBackupDatabaseFunctions.BackedUpServerName,
                                                    DirectoryBackupDatabaseFunctions.BackedUpUnityVersion, DirectoryBackupDatabaseFunctions.BackedUpTime);
            labelBackupUserCount.Text = DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Subscribers").ToString();
            labelBackupCallHandlerCount.Text = DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM CallHandlers").ToString();
            // FillTenantInfo returns whether the backup holds a tenant. TenantAlias is read only
            // after this call.
            _backupHasTenant = DirectoryBackupDatabaseFunctions.FillTenantInfo();
            if (_backupHasTenant) labelBackupDetails.Text += " - tenant " + DirectoryBackupDatabaseFunctions.TenantAlias;
            UpdateTenantChoice();
            DirectoryBackupDatabaseFunctions.LogBackupAdminInfo();
        }

        /// <summary>The tenant modes are offered when the backup holds a tenant or the server has tenants.</summary>
        private void UpdateTenantChoice()
        {
            var server = GlobalItems.CurrentConnectionServer;
            // Enabled when the backup holds a tenant, or when the current server is connected and
            // vw_tenant counts at least one row. For example, a standalone backup with a count of
            // 0 leaves tenant restore disabled. Disabling the radio does not uncheck it.
            radioTenant.Enabled = _backupHasTenant || (server != null && server.DatabaseConnectionStatus == ConnectionStatus.Connected &&
                                                       server.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_tenant") > 0);
        }

        private void UpdateServerCounts()
        {
            UpdateTenantChoice();
            ShowCounts(GlobalItems.DestinationConnectionServer, labelTargetServerUserCount, labelTargetServerHandlerCount);
            // Target counts show in every mode. Source counts show only in hot mode, and labels
            // for a missing or disconnected server are blanked.
            ShowCounts(GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection ? GlobalItems.CurrentConnectionServer : null,
                       labelSourceServerUserCount, labelSourceServerHandlerCount);
        }

        private static void ShowCounts(ConnectionServer pServer, Label pUserCount, Label pHandlerCount)
        {
            var connected = pServer != null && pServer.DatabaseConnectionStatus == ConnectionStatus.Connected;
            pUserCount.Text = connected ? pServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_subscriber").ToString() : "";
            pHandlerCount.Text = connected ? pServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_callhandler").ToString() : "";
        }

        public override bool OKToProceed()
        {
            // Hot mode checks only the target login; no backup is needed.
            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
            {
                if (GlobalItems.TargetConnectionServer != null && GlobalItems.TargetConnectionServer.DatabaseConnectionStatus == ConnectionStatus.Connected)
                    return true;
                MessageBox.Show("Log in to the target server before moving users to it.");
                return false;
            }

            // Reopened here so the check uses the box's current text and both flags are fresh.
            OpenBackup();
            if (!_backupIsValid)
            {
                MessageBox.Show("Choose a valid directory backup file (.mdb) to restore from.");
                return false;
            }
            // Non-tenant modes pass once the backup is valid; tenant modes also need TenantReady.
            return !radioTenant.Checked || TenantReady();
        }

        /// <summary>
        /// The tenant a tenant mode restores into: the tenant backup's own, made on this server
        /// when it is not there yet, or, for a backup restored into a tenant, the one it names,
        /// which must be there already. The pages that follow list only that tenant's objects.
        /// </summary>
        private bool TenantReady()
        {
            // Only StandalonetoTenantBackup accepts a backup without a tenant.
            if (GlobalItems.RestoreMode != COBRASRestoreType.StandalonetoTenantBackup && !_backupHasTenant)
            {
                MessageBox.Show("This backup holds no tenant; restore it into a tenant of this server, or as a Briefcase restore.");
                return false;
            }

            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem)
            {
                // Runs TenantCreation first and then looks the alias up. It passes only when the
                // tenant is found after that.
                using (var tenant = new RestoreHelpers.Tenant(DirectoryBackupDatabaseFunctions.TenantAlias, DirectoryBackupDatabaseFunctions.TenantDomain))
                {
                    tenant.TenantCreation();
                    string tenantObjectId, tenantDomain;
                    if (tenant.DoesTenantExistInConnection(DirectoryBackupDatabaseFunctions.TenantAlias, out tenantObjectId, out tenantDomain)) return true;
                }
            }
            else if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.GetQureyForTenantPartition().Length > 0)
            {
                // TenantModeBackupToStandalone passes straight away. StandalonetoTenantBackup
                // passes only when GetQureyForTenantPartition returns a non-empty string.
                return true;
            }

            // Reached when the tenant lookup fails or the partition query is empty.
            MessageBox.Show("The tenant " + DirectoryBackupDatabaseFunctions.TenantAlias + " is not available on " +
                            GlobalItems.CurrentConnectionServer.DatabaseServerName + " - see the log for details.");
            return false;
        }
    }
}
