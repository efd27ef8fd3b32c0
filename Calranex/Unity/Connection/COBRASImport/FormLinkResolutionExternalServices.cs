using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// UI for resolving Unity External Services links (Office 365, Exchange 2007, Exchange 2010, Exchange 2013, Meetingplace, etc).</summary>
    public class FormLinkResolutionExternalServices : FrmWizardPageBase
    {
        // --------------------
        // Private data members
        // --------------------

        private static FormLinkResolutionExternalServices _defaultInstance;

        private DataTable _dataTable;
        private bool _formLoaded;

        private IContainer components;
        private Button buttonCopyToAllUnmappedRows;
        private Button buttonRefresh;
        private CustomDataGridView dataGridView;

        // --------------------
        // Construction
        // --------------------

        /// <summary>
        /// Creates a new instance of the FormLinkResolutionExternalServices class.</summary>
        public FormLinkResolutionExternalServices()
        {
            InitializeComponent();
        }

        // --------------------
        // Methods
        // --------------------

        /// <summary>
        /// Get the mappings of the External Services entered by the user.  Only users in the
        /// list of users being imported to Unity are included in the list.</summary>
        /// <returns>The mapping object details.</returns>
        public List<MappingObjectDetails> GetMappings()
        {
            // Every loaded row is returned, mapped or not. An unmapped row has an empty
            // NewObjectId and "[UNMAPPED]" as its description.
            var mappings = new List<MappingObjectDetails>();

            foreach (DataRow row in _dataTable.Rows)
            {
                var details = new MappingObjectDetails
                {
                    OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString(),
                    OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString(),
                    NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString(),
                };

                mappings.Add(details);
            }

            return mappings;
        }

        private void InitalizeDataTable()
        {
            // Create a new data table if required.
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else
            {
                // Clear the data table if it already exists.
                _dataTable.Clear();
            }

            // Turn off case sensitivity
            _dataTable.CaseSensitive = false;

            // create the columns
            foreach (string colName in Enum.GetNames(typeof (TableColumnNames)))
            {
                _dataTable.Columns.Add(colName, typeof (string));
            }
        }

        private void UpdateGridDisplay()
        {
            // Set the display names.
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Service Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Service Name on Connection";
            dataGridView.Columns[TableColumnNames.ServiceTypeDescription.ToString()].HeaderText = "Service Type";

            // Hide the columns.
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.ServiceType.ToString()].Visible = false;

            // set the sizing of the datagridview
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            // Sorting changes only the grid order. The table keeps its load order, which
            // GetMappings follows.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        private void ReloadData()
        {
            // The grid is detached while the worker thread refills _dataTable, so no grid events
            // run against a table being changed off the UI thread.
            dataGridView.DataSource = null;

            // Get the list of users and display it.
            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.Shown += delegate
            {
                // Perform the work in the background.
                var oTask = Task.Factory.StartNew(BackgroundLoadData);

                // While the background task completes, process messages on the main thread so the UI is responsive.
                while (!oTask.Wait(50)) Application.DoEvents();

                oSplashScreen.Close();
            };
            // ShowDialog blocks until the Shown handler closes the splash, so the grid is rebound
            // only after the background load has finished.
            oSplashScreen.ShowDialog();

            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        private void BackgroundLoadData()
        {
            // Start with a fresh table.
            _dataTable.Clear();

            // Get users from the back-up database.
            var query =
                "SELECT CUC_ExternalService.DisplayName, CUC_ExternalService.ObjectID, CUC_ExternalService.ServerType " +
                "FROM (CUC_ExternalService " +
                "INNER JOIN CUC_SubscriberExternalServiceMap ON CUC_SubscriberExternalServiceMap.ExternalServiceObjectID=CUC_ExternalService.ObjectID ) " +
                "inner join Subscribers on Subscribers.objectid=CUC_subscriberexternalservicemap.subscriberobjectid " +
                "WHERE Subscribers.selected=true";
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
            {
                // only worry about external services on users being created
                query += " AND Subscribers.New=true";
            }

            // The trailing argument is passed to IsVersionAtLeast together with the 8.5.0.0.0
            // threshold.
            var versOkay = DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(8, 5, 0, 0, 0, true);

            // this tab is also used when importing pre-Unity 8.5 back-ups instead of DirSync DRS backups
            // starting with Unity 8.5, none of the Calranex External services are mappable (they're handled by DirSync)
            if (versOkay)
            {
                // For backups at or above 8.5, service type 0 is left out of the list entirely.
                query += " AND CUC_ExternalService.ServerType<>0";  // 0 = Calranex External Service (Meetingplace)     
            }

            // The joins yield one row per subscriber and service pair. Grouping collapses them to
            // one row per service, so three users sharing a service give one row.
            query += " GROUP BY CUC_ExternalService.DisplayName, CUC_ExternalService.ObjectID, CUC_ExternalService.ServerType";

            OleDbDataReader oReader;
            var oRet = DirectoryBackupDatabaseFunctions.FillDataReader(query, out oReader);
            if (!oRet.Successful)
            {
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionExternalServices:" + oRet, true, true);
            }
            else
            {
                while (oReader.Read())
                {
                    var serverType = 0;
                    // A value that fails to parse leaves 0, which shows as "Meetingplace 2".
                    int.TryParse(oReader["ServerType"].ToString(), out serverType);

                    AddServiceToGrid(oReader["ObjectId"].ToString(), oReader["DisplayName"].ToString(), serverType);
                }
            }

            // This is set even when the query fails, so the busy wait in the Shown handler always
            // ends.
            _formLoaded = true;
        }

        /// <summary>
        /// Only the "selected" filter is applied here. The ModifyMode and version filters are
        /// applied in BackgroundLoadData, so a positive count can still load zero rows.
        /// </summary>
        private bool LinksToBeResolved()
        {
            // Get the count of users to be backed up.
            var numUsersToImport =
                DirectoryBackupDatabaseFunctions.GetCount(
                    "SELECT COUNT(*) FROM (CUC_ExternalService INNER JOIN CUC_SubscriberExternalServiceMap ON CUC_SubscriberExternalServiceMap.ExternalServiceObjectID=CUC_ExternalService.ObjectID ) inner join Subscribers on Subscribers.objectid=CUC_subscriberexternalservicemap.subscriberobjectid WHERE Subscribers.selected=true");

            return numUsersToImport > 0;
        }

        private void AddServiceToGrid(string pObjectId, string pDisplayName, int pServiceType, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
        {
            var rowCells = _dataTable.Rows.Add();
            rowCells[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            rowCells[TableColumnNames.ObjectId.ToString()] = pObjectId;
            rowCells[TableColumnNames.RemoteObjectId.ToString()] = "";
            // "[UNMAPPED]" only drives the row colour. Whether a row counts as mapped is decided
            // by an empty RemoteObjectId.
            rowCells[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            string friendlyName;
            switch (pServiceType)
            {
                case 0:     // meetingplace
                    friendlyName = "Meetingplace 2";
                    break;
                case 1:
                    friendlyName = "Meetingplace 7/8";
                    break;
                case 2:
                    friendlyName = "Exchange 2003";
                    break;
                case 3:
                    friendlyName = "Exchange 2007/2010";
                    break;
                case 4:
                    friendlyName = "Exchange";
                    break;
                case 5:
                    friendlyName = "Office 365";
                    break;
                default:
                    friendlyName = "Invalid service type!";
                    break;
            }

            // The column is typed string, so the number is stored as text and parsed back on
            // double-click.
            rowCells[TableColumnNames.ServiceType.ToString()] = pServiceType;
            rowCells[TableColumnNames.ServiceTypeDescription.ToString()] = friendlyName;

            // If no object mappings exists in the backup back then the external services map. If one
            // already exists, a user is added and doesn't need to be mapped as his/her account already
            // exist.
            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                rowCells[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                rowCells[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
            }
            else
            {
                string objId, name, report;
                // A mapping saved by an earlier run pre-fills the row, so the operator does not
                // have to map it again.
                if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.ExternalService, out objId, out name, out report))
                {
                    rowCells[TableColumnNames.RemoteObjectId.ToString()] = objId;
                    rowCells[TableColumnNames.RemoteDisplayName.ToString()] = name;
                }
            }
        }

        /// <summary>
        /// Checks to see if the mappings are complete before moving to the next screen.</summary>
        public override bool OKToProceed()
        {
            // Any unresolved mappings?
            foreach (DataGridViewRow dataGridViewRow in dataGridView.Rows)
            {
                // Every RemoteObjectId cell is set to a string when the row is added, so Value is
                // never null here. The first unmapped row is focused before the message is shown.
                if (string.IsNullOrEmpty(dataGridViewRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = dataGridViewRow.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            // Run the DB update in a splash screen.
            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            UseWaitCursor = true;
            // The wait cursor is cleared inside the handler, only after the update has finished.
            oSplashScreen.Shown += delegate
            {
                // Perform the work in the background.
                var oTask = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);

                // While the background task completes, process messages on the main thread so the UI is responsive.
                while (!oTask.Wait(50)) Application.DoEvents();

                oSplashScreen.Close();
                UseWaitCursor = false;
            };
            // ShowDialog returns only after the background update has run, so true is returned
            // with the mappings already written.
            oSplashScreen.ShowDialog(this);
            return true;
        }

        private void BackgroundUpdateOfBackupDb()
        {
            // Update the new ObjectId of every row
            var query = "UPDATE CUC_ExternalService SET NewObjectId=? WHERE ObjectId=?";
            foreach (DataRow row in _dataTable.Rows)
            {
                // OleDb binds "?" placeholders by position, so the new id must come first and the
                // old id second. Return values are not checked.
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(query,
                    row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    row[TableColumnNames.ObjectId.ToString()].ToString());
            }
        }


        // -------------------------
        // Event handling: this form
        // -------------------------

        /// <summary> Code to perform active clean-up when this page is left. </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Clearing the table makes the next visit reload, so a changed user selection is
            // picked up.
            _dataTable.Clear();

            // Finish up.
            base.ButtonPrevious_Click(sender, e);
        }

        private void FormLinkResolutionExternalServices_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionExternalServices");

            InitalizeDataTable();
        }

        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            //  We only want to do anything if there are actually rows in the table and if one of the rows is selected
            if (dataGridView.CurrentRow == null)
            {
                // Breaks only under a debugger; otherwise the click does nothing.
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                return;
            }

            // Get the currently focused template row.
            var templateRow = dataGridView.CurrentRow;
            var templateRowRemoteObjectId = templateRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var templateRowRemoteDisplayName = templateRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                // Rows that already have a target keep it; only empty ones are filled.
                if (!string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                    continue;

                row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = templateRowRemoteObjectId;
                row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = templateRowRemoteDisplayName;

                // The handler only acts on the DisplayName column, so column 0 is passed to
                // recolour the whole row after its mapping changed.
                DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, row.Index, null, null, null));
            }
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // Clear the data table.
            _dataTable.Clear();

            // Reload appropriate data.
            ReloadData();
        }

        private void FormLinkResolutionExternalServices_VisibleChanged(object sender, EventArgs e)
        {
            // Only process control when going from invisible to visible.
            if (!Visible)
                return;

            // If there is data in the table, leave it alone.
            if (_dataTable.Rows.Count > 0)
                return;

            // Are there any links to be resolved?
            if (LinksToBeResolved())
            {
                // Load all data that we need.
                ReloadData();
            }

            // Signal that the form is ready to be shown.
            _formLoaded = true;
        }

        private void FormLinkResolutionExternalServices_Shown(object sender, EventArgs e)
        {
            // Wait until we are ready to be shown.
            while (!_formLoaded)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }

            // If there are no links to be resolved, mimic hitting the "Next >" button.
            if (_dataTable.Rows.Count == 0)
            {
                // An empty table, including one left empty by the extra filters applied during
                // loading, skips this step automatically.
                ButtonNext_Click(this, new EventArgs());
            }
        }

        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // The DataTable's columns are added in enum order and the grid generates its
                // columns from them, so DisplayName is column 0. Reordering the enum would
                // silently stop the row colouring. Colour is applied per row, once, when its first
                // cell is formatted.
                if (e.ColumnIndex == (int) TableColumnNames.DisplayName)
                {
                    var row = dataGridView.Rows[e.RowIndex];
                    if (row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                    {
                        row.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else // mapped
                    {
                        row.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is written to the console and discarded, so formatting never
                // throws into the grid.
                Console.WriteLine(ex); // if the rows are deleted or zero-length
            }
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            int pExternalServiceType;
            // If parsing fails, the type is 0 when the selection form is opened.
            int.TryParse(dataGridView.CurrentRow.Cells[TableColumnNames.ServiceType.ToString()].Value.ToString(), out pExternalServiceType);

            // Show the UI.
            using (var frmSelectUser = new FrmSelectObjectFromConnection(SearchObjectType.ExternalService, pExternalServiceType))
            {
                // Do nothing if the user hit cancel.
                if (frmSelectUser.ShowDialog() == DialogResult.Cancel)
                    return;

                // Update the display.
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = frmSelectUser.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = frmSelectUser.TargetDisplayName;

                // After any successful pick the current row holds a target, so copying is enabled.
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Only consider cases when there is at least one selected row.
            if (dataGridView.SelectedRows.Count < 1)
                return;

            // Handle buggy case from Connectivity 9MR1 (defect CSCup31204).
            if (dataGridView.DataSource == null)
                return;

            // Enable or disable the "copy to all" button depending on whether or not a remote user is listed.
            var row = dataGridView.SelectedRows[0];
            var remoteObjectId = row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            // Copy is only offered from a row that already has a target to copy.
            buttonCopyToAllUnmappedRows.Enabled = !string.IsNullOrEmpty(remoteObjectId);
        }


        // -------------------------------
        // Properties: static type members
        // -------------------------------

        public static FormLinkResolutionExternalServices Default
        {
            get
            {
                // Form has not yet been created.
                if (_defaultInstance == null)
                {
                    // Create a new instance.
                    _defaultInstance = new FormLinkResolutionExternalServices();
                    // Closing the form resets the instance, so the next call to Default builds a
                    // new form.
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                // Return the new or previously existing instance.
                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        // -------------------------
        // Designer support
        // -------------------------

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonCopyToAllUnmappedRows = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.dataGridView = new CustomDataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCopyToAllUnmappedRows
            // 
            this.buttonCopyToAllUnmappedRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCopyToAllUnmappedRows.Enabled = false;
            this.buttonCopyToAllUnmappedRows.Image = Properties.Resources.copy_24;
            this.buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(12, 491);
            this.buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            this.buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(167, 35);
            this.buttonCopyToAllUnmappedRows.TabIndex = 102;
            this.buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            this.buttonCopyToAllUnmappedRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            this.buttonCopyToAllUnmappedRows.Click += new System.EventHandler(this.ButtonCopyToAllUnmappedRows_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Image = Properties.Resources.refresh_24;
            this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new System.Drawing.Point(751, 491);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
            this.buttonRefresh.TabIndex = 101;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.Location = new System.Drawing.Point(12, 119);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.Size = new System.Drawing.Size(823, 366);
            this.dataGridView.TabIndex = 100;
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormLinkResolutionExternalServices
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(847, 584);
            this.Controls.Add(this.buttonCopyToAllUnmappedRows);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormLinkResolutionExternalServices";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormLinkResolutionExternalServices_Load);
            this.Shown += new System.EventHandler(this.FormLinkResolutionExternalServices_Shown);
            this.VisibleChanged += new System.EventHandler(this.FormLinkResolutionExternalServices_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.buttonRefresh, 0);
            this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Declaration order sets the column order of the table and the grid.
        /// DataGridView_CellFormatting relies on DisplayName staying first.
        /// </summary>
        private enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            ServiceTypeDescription,
            ServiceType,
            RemoteObjectId,
            RemoteDisplayName,
        }
    }
}
