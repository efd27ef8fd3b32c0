/*
 * Wizard page where the user picks the destination templates and dial partitions used for newly
 * created objects during a restore. Each time the page is shown, LoadDropDownLists fills each
 * combo from destination server views, but only for object kinds that the matching selection page
 * has items chosen for, and in tenant restore modes it limits the lists to the tenant's
 * partitions. OKToProceed first runs a background update of selected flags under a splash screen.
 * It then reads the chosen IDs from the combos, finds the media switch through the chosen
 * subscriber or call handler template, and resolves a search space from the restore mode and
 * server version. Other pages read these results through the read-only Get properties, which hold
 * the values captured by the last OKToProceed call.
 */
using System;
using System.Windows.Forms;
using Calranex.Utility;
using Calranex.Unity.Connection.COBRASImport.RestoreHelpers;
using System.Linq;
using System.Threading.Tasks;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormChooseTemplates : FrmWizardPageBase
    {
        /// <summary>
        /// Shared instance handed out by Default; it is set back to null when the form closes, so
        /// the next access builds a fresh form.
        /// </summary>
        private static FormChooseTemplates _defaultInstance;
        /// <summary>
        /// These IDs stay null until OKToProceed runs, and are overwritten on every call to it.
        /// </summary>
        private string _getSubscriberTemplateObjectId;
        private string _getMediaSwitchObjectId;
        private string _getCallHandlerTemplateObjectId;
        private string _getInterviewerPartitionObjectId;
        private string _getDistributionListPartitionObjectId;
        private string _getDirectoryHandlerPartitionObjectId;
        private string _getSearchSpaceObjectId;

        private System.ComponentModel.IContainer components;
        private Label lblTemplateNewSubscriber;
        private Label lblTemplateNewHandler;
        private Label lblPartitionNewInterviewer;
        private Label lblPartitionNewDirectoryHandler;
        private Label lblPartitionNewDistributionList;
        private ComboBox comboTemplateNewSubscriber;
        private ComboBox comboTemplateNewHandlers;
        private ComboBox comboPartitionNewInterviewers;
        private ComboBox comboPartitionNewDirectoryHandlers;
        private ComboBox comboPartitionNewDistributionList;
        private Label lblDescription2;

        /// <summary>
        /// The unique default instance for the FormChooseTemplates form
        /// </summary>
        public static FormChooseTemplates Default
        {
            get
            {
                // Lazy creation; because the FormClosed handler clears the field, accessing
                // Default after a close returns a new form with all captured IDs unset.
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormChooseTemplates();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        ///<summary>
        /// readonly public properties for other forms
        ///</summary>
        public string GetSubscriberTemplateObjectId
        {
            get { return _getSubscriberTemplateObjectId; }
        }

        /// <summary>
        /// Not read from a combo: OKToProceed derives it from the chosen subscriber or call handler
        /// template, and sets it to an empty string when neither template is chosen.
        /// </summary>
        public string GetMediaSwitchObjectId
        {
            get { return _getMediaSwitchObjectId; }
        }

        /// <summary>
        /// readonly public properties for other forms
        /// </summary>
        public string GetCallHandlerTemplateObjectId
        {
            get { return _getCallHandlerTemplateObjectId; }
        }

        public string GetInterviewerPartitionObjectId
        {
            get { return _getInterviewerPartitionObjectId; }
        }

        public string GetDistributionListPartitionObjectId
        {
            get { return _getDistributionListPartitionObjectId; }
        }

        public string GetDirectoryHandlerPartitionObjectId
        {
            get { return _getDirectoryHandlerPartitionObjectId; }
        }

        /// <summary>
        /// Resolved in OKToProceed from the restore mode and the server version rather than from
        /// any combo.
        /// </summary>
        public string GetSearchSpaceObjectId
        {
            get { return _getSearchSpaceObjectId; }
        }

        ///<summary>
        ///Constructor
        ///</summary>
        public FormChooseTemplates()
        {
            InitializeComponent();
        }

        ///<summary>
        ///needed for the movement to the next page
        ///</summary>
        public override bool OKToProceed()
        {
            // ShowDialog below blocks until the Shown handler closes the splash, so the combo
            // reads that follow always happen after the flag update has finished.
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating data...";
            oSplashScreen.Shown += (sender, e) =>
            {
                // The update runs on a worker task while the UI thread polls it every 100 ms and
                // pumps messages with DoEvents, which keeps the modal splash responsive until the
                // task completes.
                var updateselecteds = Task.Factory.StartNew(CxnHotMode.UpdateSelectedFlagsInBackupDatabase);
                while (!updateselecteds.Wait(100))
                {
                    System.Windows.Forms.Application.DoEvents();
                }
                oSplashScreen.Close();
            };
            oSplashScreen.ShowDialog(this);
            // The IDs are re-read on every call, so if the user goes back and changes a combo, the
            // next press of Next picks up the new choice.
            _getSubscriberTemplateObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboTemplateNewSubscriber);
            _getCallHandlerTemplateObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboTemplateNewHandlers);
            _getInterviewerPartitionObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboPartitionNewInterviewers);
            _getDistributionListPartitionObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboPartitionNewDistributionList);
            _getDirectoryHandlerPartitionObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboPartitionNewDirectoryHandlers);

            string strSql;

            // The subscriber template takes priority. If both templates are chosen, the media
            // switch comes only from the subscriber template. For example, with the subscriber
            // combo empty and a handler template chosen, the call handler query runs instead.
            if (!string.IsNullOrEmpty(_getSubscriberTemplateObjectId))
            {
                strSql = "Select MediaSwitchObjectId from vw_subscribertemplate where objectid=?";
                _getMediaSwitchObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(strSql, false, "", _getSubscriberTemplateObjectId);
            }
            else if (!string.IsNullOrEmpty(_getCallHandlerTemplateObjectId))
            {
                strSql = "Select MediaSwitchObjectId from vw_callhandlertemplate where objectid=?";
                _getMediaSwitchObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(strSql, false, "", _getCallHandlerTemplateObjectId);
            }
            else
            {
                // no template matching MediaSwitchObjectId found
                _getMediaSwitchObjectId = "";
            }

            // Both tenant restore modes take the tenant-specific path. The single | evaluates both
            // comparisons, which gives the same result as || here.
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) | (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
            {
                // The version is checked on CurrentConnectionServer, but the query runs on
                // DestinationConnectionServer. For 10.0 up to but not including 10.5, the search
                // space comes from the search space membership of the current tenant partition.
                // Any other version, for example 10.5, takes the tenant attribute mapping query
                // with attribute type 5.
                if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 0, 0, 0, 0) && (!GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 0, 0, 0)))
                {
                    _getSearchSpaceObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery("select searchspaceobjectid from vw_SearchSpaceMember where PartitionObjectId = ?", true, "", GlobalItems.CurrentTenantPartitionObjectId);
                }
                else
                {
                    _getSearchSpaceObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery("select attributeobjectid from tbl_tenantattributemapping where tenantobjectid = ? AND attributetype=?", true, "", GlobalItems.CurrentTenantObjectId, 5);
                }

            }
            else
            {
                // Outside the tenant modes, the default search space is read from vw_LocationVMS
                // with no filter.
                _getSearchSpaceObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery("select defaultsearchspaceobjectid from vw_LocationVMS", true, "");
            }

            // This method never blocks navigation; a combo with no selection just leaves its ID
            // empty.
            return true;
        }

        /// <summary>
        /// For each of five object kinds, the matching combo is filled only when its selection page
        /// has at least one item chosen; otherwise the combo is cleared, shows placeholder text and
        /// is disabled. In tenant modes every list is filtered by the tenant partition query. The
        /// template combos stay enabled, but the partition combos are filled and then disabled, so
        /// the user can see the tenant partition but cannot change it.
        /// </summary>
        private void LoadDropDownLists()
        {
            // Stays empty outside the tenant modes, where the unfiltered fills never use it.
            string oDBPartition = string.Empty;

            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) | (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
            {
                oDBPartition = GlobalItems.GetQureyForTenantPartition();
                // An empty query would leave a bare "IN" in the filter, so the method logs and
                // returns before touching any combo, which keeps whatever the combos held before.
                if (string.IsNullOrEmpty(oDBPartition))
                {
                    Logger.Log("(error) empty sql query returned by GetQureyForTenantPartition in LoadDropDownLists on FormChooseTemplates.cs. Please don't continue.", true, true, false, false, true, false, false);
                    return;
                }
            }

            // subscriber templates
            if (FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                // dropdown list contents based depend upon subscriber selection
                if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) | (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
                {
                    // The partition query text is placed straight after "IN", so it has to be a
                    // valid SQL IN operand for the filter to work.
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboTemplateNewSubscriber, "vw_subscribertemplate", "displayname", "objectid", false, "PartitionObjectId IN " + oDBPartition, "", true);
                    comboTemplateNewSubscriber.Enabled = true;
                }
                else
                {
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboTemplateNewSubscriber, "vw_subscribertemplate", "displayname", "objectid", true, "", "", true);
                    comboTemplateNewSubscriber.Enabled = true;
                }
            }
            else
            {
                // The items are cleared first so that only the placeholder message shows in the
                // disabled combo.
                comboTemplateNewSubscriber.Items.Clear();                                                 
                comboTemplateNewSubscriber.Text = "[No users selected for restore]";                      
                comboTemplateNewSubscriber.Enabled = false;
            }

            // call handler templates
            if (FormChooseHandlers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                // dropdown list contents based depend upon call handler selection
                if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) | (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
                {
                    comboTemplateNewHandlers.Enabled = true;
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboTemplateNewHandlers, "vw_callhandlertemplate", "displayname", "objectid", false, "PartitionObjectId IN " + oDBPartition, "", true);
                }
                else
                {
                    comboTemplateNewHandlers.Enabled = true;
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboTemplateNewHandlers, "vw_callhandlertemplate", "displayname", "objectid", true, "", "", true);
                }
            }
            else
            {
                comboTemplateNewHandlers.Items.Clear();
                comboTemplateNewHandlers.Text = "[No call handlers selected for restore]";
                comboTemplateNewHandlers.Enabled = false;
            }

            // directory handler partition
            if (FormChooseDirectoryHandlers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                // dropdown list contents based depend upon directory handler selection
                if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) | (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
                {
                    // Tenant mode: the combo is filled so it shows the tenant partition, but it is
                    // disabled so the partition cannot be changed.
                    comboPartitionNewDirectoryHandlers.Enabled = false;
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboPartitionNewDirectoryHandlers, "vw_partition", "name", "objectid", false, "ObjectId IN " + oDBPartition, "", true);
                }
                else
                {
                    comboPartitionNewDirectoryHandlers.Enabled = true;
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboPartitionNewDirectoryHandlers, "vw_partition", "name", "objectid", true, "", "", true);
                }
            }
            else
            {
                comboPartitionNewDirectoryHandlers.Items.Clear();
                comboPartitionNewDirectoryHandlers.Text = "[No directory handlers selected for restore]";
                comboPartitionNewDirectoryHandlers.Enabled = false;
            }

            // distribution lists partition
            if (FormChooseDistributionLists.Default.IsAtLeastOneItemSelectedForRestore())
            {
                // dropdown list contents based depend upon distribution list selection
                if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) | (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
                {
                    comboPartitionNewDistributionList.Enabled = false;
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboPartitionNewDistributionList, "vw_partition", "name", "objectid", false, "ObjectId IN " + oDBPartition, "", true);
                }
                else
                {
                    comboPartitionNewDistributionList.Enabled = true;
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboPartitionNewDistributionList, "vw_partition", "name", "objectid", true, "", "", true);
                }
            }
            else
            {
                comboPartitionNewDistributionList.Items.Clear();
                comboPartitionNewDistributionList.Text = "[No distribution lists selected for restore]";
                comboPartitionNewDistributionList.Enabled = false;
            }

            // interview handler partitions
            if (FormChooseInterviewers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                // dropdown list contents based depend upon interviewer selection
                if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) | (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
                {
                    comboPartitionNewInterviewers.Enabled = false;
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboPartitionNewInterviewers, "vw_partition", "name", "objectid", false, "ObjectId IN " + oDBPartition, "", true);
                }
                else
                {
                    comboPartitionNewInterviewers.Enabled = true;
                    GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboPartitionNewInterviewers, "vw_partition", "name", "objectid", true, "", "", true);
                }
            }
            else
            {
                comboPartitionNewInterviewers.Items.Clear();
                comboPartitionNewInterviewers.Text = "[No interview handlers selected for restore]";
                comboPartitionNewInterviewers.Enabled = false;
            }
        }

        /// <summary>
        /// Reloads the lists each time the page becomes visible
        /// </summary>
        private void FormChooseTemplates_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when the page is hidden; only showing it reloads the
            // lists, so they reflect selections made on earlier pages each time the user returns.
            if (!Visible)
                return;

            LoadDropDownLists();

            // Previous is enabled only when a previous page is linked.
            buttonPrevious.Enabled = (FormPrev != null);

            // disable NEXT button if all selection lists are empty
            if (GlobalItems.IsAtLeastOneObjectSetForRestore())
                buttonNext.Enabled = true;
            else
            {
                // When nothing at all is chosen for restore, Next stays disabled and the message
                // repeats each time the page is shown.
                buttonNext.Enabled = false;
                System.Windows.Forms.MessageBox.Show("No subscribers, interview handlers, call handlers, directory handlers, schedules, distribution lists or custom key maps selected for restore.  You must select at least one object to restore before continuing.");
            }
        }

        private void FormChooseTemplates_Load(object sender, EventArgs e)
        {
            // Load fires once per form instance, unlike VisibleChanged, so this entry is logged
            // once until the form is closed and Default builds a new one.
            Logger.Log("Entering FormChooseTemplates", true, true, false, false, false, false, false);
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on an explicit dispose, then lets the base
            // class release the form itself.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The VisibleChanged wiring set up here is what drives reloading the
        /// lists and checking the Next button.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormChooseTemplates));
            this.lblTemplateNewSubscriber = new Label();
            this.lblTemplateNewHandler = new Label();
            this.lblPartitionNewInterviewer = new Label();
            this.lblPartitionNewDirectoryHandler = new Label();
            this.lblPartitionNewDistributionList = new Label();
            this.comboTemplateNewSubscriber = new ComboBox();
            this.comboTemplateNewHandlers = new ComboBox();
            this.comboPartitionNewInterviewers = new ComboBox();
            this.comboPartitionNewDirectoryHandlers = new ComboBox();
            this.comboPartitionNewDistributionList = new ComboBox();
            this.lblDescription2 = new Label();
            this.SuspendLayout();
            // 
            // lblTemplateNewSubscriber
            // 
            this.lblTemplateNewSubscriber.AutoSize = true;
            this.lblTemplateNewSubscriber.Location = new System.Drawing.Point(15, 220);
            this.lblTemplateNewSubscriber.Name = "lblTemplateNewSubscriber";
            this.lblTemplateNewSubscriber.Size = new System.Drawing.Size(205, 13);
            this.lblTemplateNewSubscriber.TabIndex = 13;
            this.lblTemplateNewSubscriber.Text = "Subscriber template for new user creation:";
            // 
            // lblTemplateNewHandler
            // 
            this.lblTemplateNewHandler.AutoSize = true;
            this.lblTemplateNewHandler.Location = new System.Drawing.Point(30, 247);
            this.lblTemplateNewHandler.Name = "lblTemplateNewHandler";
            this.lblTemplateNewHandler.Size = new System.Drawing.Size(190, 13);
            this.lblTemplateNewHandler.TabIndex = 14;
            this.lblTemplateNewHandler.Text = "Handler template for new call handlers:";
            // 
            // lblPartitionNewInterviewer
            // 
            this.lblPartitionNewInterviewer.AutoSize = true;
            this.lblPartitionNewInterviewer.Location = new System.Drawing.Point(21, 274);
            this.lblPartitionNewInterviewer.Name = "lblPartitionNewInterviewer";
            this.lblPartitionNewInterviewer.Size = new System.Drawing.Size(199, 13);
            this.lblPartitionNewInterviewer.TabIndex = 15;
            this.lblPartitionNewInterviewer.Text = "Dial partitions for new interview handlers:";
            // 
            // lblPartitionNewDirectoryHandler
            // 
            this.lblPartitionNewDirectoryHandler.AutoSize = true;
            this.lblPartitionNewDirectoryHandler.Location = new System.Drawing.Point(23, 301);
            this.lblPartitionNewDirectoryHandler.Name = "lblPartitionNewDirectoryHandler";
            this.lblPartitionNewDirectoryHandler.Size = new System.Drawing.Size(197, 13);
            this.lblPartitionNewDirectoryHandler.TabIndex = 16;
            this.lblPartitionNewDirectoryHandler.Text = "Dial partitions for new directory handlers:";
            // 
            // lblPartitionNewDistributionList
            // 
            this.lblPartitionNewDistributionList.AutoSize = true;
            this.lblPartitionNewDistributionList.Location = new System.Drawing.Point(36, 328);
            this.lblPartitionNewDistributionList.Name = "lblPartitionNewDistributionList";
            this.lblPartitionNewDistributionList.Size = new System.Drawing.Size(184, 13);
            this.lblPartitionNewDistributionList.TabIndex = 17;
            this.lblPartitionNewDistributionList.Text = "Dial partitions for new distribution lists:";
            // 
            // comboTemplateNewSubscriber
            // 
            this.comboTemplateNewSubscriber.FormattingEnabled = true;
            this.comboTemplateNewSubscriber.Location = new System.Drawing.Point(226, 217);
            this.comboTemplateNewSubscriber.Name = "comboTemplateNewSubscriber";
            this.comboTemplateNewSubscriber.Size = new System.Drawing.Size(317, 21);
            this.comboTemplateNewSubscriber.TabIndex = 18;
            // 
            // comboTemplateNewHandlers
            // 
            this.comboTemplateNewHandlers.FormattingEnabled = true;
            this.comboTemplateNewHandlers.Location = new System.Drawing.Point(226, 244);
            this.comboTemplateNewHandlers.Name = "comboTemplateNewHandlers";
            this.comboTemplateNewHandlers.Size = new System.Drawing.Size(317, 21);
            this.comboTemplateNewHandlers.TabIndex = 19;
            // 
            // comboPartitionNewInterviewers
            // 
            this.comboPartitionNewInterviewers.FormattingEnabled = true;
            this.comboPartitionNewInterviewers.Location = new System.Drawing.Point(226, 271);
            this.comboPartitionNewInterviewers.Name = "comboPartitionNewInterviewers";
            this.comboPartitionNewInterviewers.Size = new System.Drawing.Size(317, 21);
            this.comboPartitionNewInterviewers.TabIndex = 20;
            // 
            // comboPartitionNewDirectoryHandlers
            // 
            this.comboPartitionNewDirectoryHandlers.FormattingEnabled = true;
            this.comboPartitionNewDirectoryHandlers.Location = new System.Drawing.Point(226, 298);
            this.comboPartitionNewDirectoryHandlers.Name = "comboPartitionNewDirectoryHandlers";
            this.comboPartitionNewDirectoryHandlers.Size = new System.Drawing.Size(317, 21);
            this.comboPartitionNewDirectoryHandlers.TabIndex = 21;
            // 
            // comboPartitionNewDistributionList
            // 
            this.comboPartitionNewDistributionList.FormattingEnabled = true;
            this.comboPartitionNewDistributionList.Location = new System.Drawing.Point(226, 325);
            this.comboPartitionNewDistributionList.Name = "comboPartitionNewDistributionList";
            this.comboPartitionNewDistributionList.Size = new System.Drawing.Size(317, 21);
            this.comboPartitionNewDistributionList.TabIndex = 22;
            // 
            // lblDescription2
            // 
            this.lblDescription2.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lblDescription2.Location = new System.Drawing.Point(15, 116);
            this.lblDescription2.Name = "lblDescription2";
            this.lblDescription2.Size = new System.Drawing.Size(748, 49);
            this.lblDescription2.TabIndex = 23;
            this.lblDescription2.Text = resources.GetString("lblDescription2.Text");
            // 
            // FormChooseTemplates
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(775, 554);
            this.Controls.Add(this.lblDescription2);
            this.Controls.Add(this.comboPartitionNewDistributionList);
            this.Controls.Add(this.comboPartitionNewDirectoryHandlers);
            this.Controls.Add(this.comboPartitionNewInterviewers);
            this.Controls.Add(this.comboTemplateNewHandlers);
            this.Controls.Add(this.comboTemplateNewSubscriber);
            this.Controls.Add(this.lblPartitionNewDistributionList);
            this.Controls.Add(this.lblPartitionNewDirectoryHandler);
            this.Controls.Add(this.lblPartitionNewInterviewer);
            this.Controls.Add(this.lblTemplateNewHandler);
            this.Controls.Add(this.lblTemplateNewSubscriber);
            this.Name = "FormChooseTemplates";
            this.Text = "ERROR";
            this.Load += this.FormChooseTemplates_Load;
            this.VisibleChanged += this.FormChooseTemplates_VisibleChanged;
            this.Controls.SetChildIndex(this.lblTemplateNewSubscriber, 0);
            this.Controls.SetChildIndex(this.lblTemplateNewHandler, 0);
            this.Controls.SetChildIndex(this.lblPartitionNewInterviewer, 0);
            this.Controls.SetChildIndex(this.lblPartitionNewDirectoryHandler, 0);
            this.Controls.SetChildIndex(this.lblPartitionNewDistributionList, 0);
            this.Controls.SetChildIndex(this.comboTemplateNewSubscriber, 0);
            this.Controls.SetChildIndex(this.comboTemplateNewHandlers, 0);
            this.Controls.SetChildIndex(this.comboPartitionNewInterviewers, 0);
            this.Controls.SetChildIndex(this.comboPartitionNewDirectoryHandlers, 0);
            this.Controls.SetChildIndex(this.comboPartitionNewDistributionList, 0);
            this.Controls.SetChildIndex(this.lblDescription2, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
