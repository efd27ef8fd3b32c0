/*
 * Lets the user map each SMPP provider used by selected subscribers in the backup database to an
 * SMPP provider on the destination connection. When the page becomes visible it counts the
 * referenced providers, and if there are any it loads them on a background task while a splash
 * dialog keeps the UI responsive, auto-matching each row where it can. Unmapped rows are fixed by
 * double-clicking a row or by copying one mapping to all unmapped rows. OKToProceed blocks until
 * every row has a remote id, then writes each mapping into the backup's NewObjectId column;
 * GetMappings returns the same rows as objects. The shared _dataTable, created by the Load
 * handler, links all of these steps.
 */
using System;
using Calranex.Utility;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.ComponentModel;
using Calranex.Unity.Connection.COBRASImport.Properties;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormLinkResolutionSMMP : FrmWizardPageBase
    {
        #region "Private Enums"

        /// <summary>
        /// Member names become both the DataTable column names (through Enum.GetNames) and the keys
        /// used to find grid columns, so renaming a member renames the column everywhere;
        /// declaration order sets column order.
        /// </summary>
        private enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName
        }

        #endregion

        #region "Private Variables"

        /// <summary>
        /// Set true once loading or the visibility check has finished; the Shown handler waits in a
        /// loop until it is true.
        /// </summary>
        private bool _formLoaded; //form has been loaded 
        /// <summary>
        /// Created in the Load handler, bound to the grid, and filled by the background load task,
        /// so it must exist before any other method runs.
        /// </summary>
        private DataTable _dataTable; //holder for the data on the form

        #endregion

        #region "Properties"

        //Make this form a singleton
        //Ideally this should also recieve the current backup object when it is
        //instantiated, but to support this, the object would need to be passed in
        //lots of areas in code that call this - for now, leave this the old way
        private static FormLinkResolutionSMMP _defaultInstance;

        /// <summary>
        /// Creates the instance on first access; the FormClosed handler clears the static field, so
        /// the next access after a close builds a new form.
        /// </summary>
        public static FormLinkResolutionSMMP Default
        {
            get
            {
                //if default instance has not been created, create it
                //otherwise, it must still exist, so return that instance
                //maintain disposal of the form when the form refs go out of scope
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionSMMP();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        #endregion

        #region "Public Methods"

        public FormLinkResolutionSMMP()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one mapping per table row in table order, not grid sort order; a row left
        /// unmapped yields an empty NewObjectId and the description "[UNMAPPED]".
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            var resolutionList = new List<MappingObjectDetails>();

            foreach (DataRow row in _dataTable.Rows)
            {
                var mapping = new MappingObjectDetails();
                mapping.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
                mapping.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();

                mapping.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
                mapping.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();

                resolutionList.Add(mapping);
            }

            return resolutionList;
        }

        #endregion

        #region "Private Methods"

        private void InitalizeDataTable()
        {
            //initalize the table if it does not exist already
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else
            {
                _dataTable.Clear();
            }

            // Makes string comparisons inside the table, such as sorting, ignore case.
            _dataTable.CaseSensitive = false;

            //create the columns on the table from the tablecolumn names
            foreach (var name in Enum.GetNames(typeof (TableColumnNames)))
            {
                _dataTable.Columns.Add(name, typeof (string));
            }
        }

        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Service Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Service on Connection";

            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

            //sort the grid on the first column
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);

            dataGridView.ForceResize();
        }

        /// <summary>
        /// The grid is unbound while the background task refills the table, so it does not react to
        /// rows added from another thread. The splash dialog's Shown handler starts the task and
        /// polls it every 50 ms, calling DoEvents so the dialog stays responsive, then closes the
        /// dialog. ShowDialog returns only after that, so the table is complete when it is rebound.
        /// </summary>
        private void ReloadData()
        {
            dataGridView.DataSource = null;
            var oSplashScreen = new Calranex.Utility.FrmSplashScreen();
            oSplashScreen.Shown += (a, e) =>
            {
                var loadTask = Task.Factory.StartNew(BackgroundLoadData);

                while (!loadTask.Wait(50))
                {
                    Application.DoEvents();
                }

                oSplashScreen.Close();
            };
            oSplashScreen.ShowDialog(this);

            dataGridView.DataSource = _dataTable;

            UpdateGridDisplay();
        }

        /// <summary>
        /// Selects providers linked through SMS notification devices to selected subscribers; in
        /// the four listed restore modes, only subscribers flagged as new count. If the query
        /// fails, the error is logged and the table stays empty.
        /// </summary>
        private void BackgroundLoadData()
        {
            _dataTable.Clear();

            var sql = "select CUC_smPPProvider.textname as DisplayName, " +
                       "CUC_smPPProvider.ObjectId " +
                       "from CUC_smPPProvider, CUC_notificationdevicesms, Subscribers " +
                       "WHERE CUC_smPPProvider.objectid=CUC_notificationdevicesms.smppproviderobjectid " +
                       "AND Subscribers.objectid = CUC_notificationdevicesms.subscriberobjectid " +
                       "AND Subscribers.Selected = TRUE";

            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                sql += " AND Subscribers.New=true";
            }

            // Grouping on both columns collapses duplicates, so three subscribers using the same
            // provider yield one row.
            sql += " GROUP BY CUC_smPPProvider.TextName, CUC_smPPProvider.ObjectID";


            OleDbDataReader oReader;
            var dbResult = DirectoryBackupDatabaseFunctions.FillDataReader(sql, out oReader);

            if (!dbResult.Successful)
            {
                Utility.Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionSMMP:" + dbResult.ToString());
                return;
            }

            // Each provider passes through AddServiceToGrid, which may query the destination
            // server once per row.
            while (oReader.Read())
            {
                AddServiceToGrid(oReader["ObjectId"].ToString(), oReader["DisplayName"].ToString());
            }

            _formLoaded = true;
        }

        /// <summary>
        /// Uses the same joins and filters as BackgroundLoadData but counts the ungrouped rows, so
        /// any count above zero means at least one provider will be listed; the two filters must be
        /// kept in step.
        /// </summary>
        private Boolean LinksToBeResolved()
        {
            var sql = "select COUNT(*) " +
                      "from CUC_smPPProvider, CUC_notificationdevicesms, Subscribers " +
                      "WHERE CUC_smPPProvider.objectid=CUC_notificationdevicesms.smppproviderobjectid " +
                      "AND Subscribers.objectid = CUC_notificationdevicesms.subscriberobjectid " +
                      "AND Subscribers.Selected = TRUE";

            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                sql += " AND Subscribers.New=true";
            }

            return DirectoryBackupDatabaseFunctions.GetCount(sql) > 0;
        }

        /// <summary>
        /// Auto-matching is tried in order: an explicit single-connection pair, then a mapping
        /// stored earlier for this provider id, then a case-insensitive name match on the
        /// destination. The first that succeeds wins; if none does, the row keeps an empty id and
        /// "[UNMAPPED]", which CellFormatting colours red and OKToProceed rejects.
        /// </summary>
        private void AddServiceToGrid(String pObjectId, String pDisplayName, String pSingleConnectionObjectId = "", String pSingleConnectionDisplayName = "")
        {
            var row = _dataTable.Rows.Add();
            row[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            row[TableColumnNames.ObjectId.ToString()] = pObjectId;

            //default to no remote matches
            row[TableColumnNames.RemoteObjectId.ToString()] = "";
            // CellFormatting compares against this exact text to decide the row colour.
            row[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            //if just one found on the connection, auto match to it
            if (!String.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                row[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return;
            }

            //if one is found in resolution table, auto match to it
            string previousObjectId;
            string previousObjectName;
            string currentBackupId;
            // A stored mapping for the same provider id takes priority over matching by name.
            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, Utility.UnityObjectType.SmppProvider, out previousObjectId,
                                                out previousObjectName, out currentBackupId))
            {
                row[TableColumnNames.RemoteObjectId.ToString()] = previousObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = previousObjectName;
                return;
            }


            //if one found on connection with same display name, auto match to it
            var query = string.Format(@"SELECT ObjectId from vw_SMPPProvider WHERE fn_tolower(TextName)::varchar(64)='{0}'", pDisplayName.QuerySafe().ToLower());

            // Both sides are lowercased, so a backup name "Alerts" matches a destination "ALERTS";
            // the row shows the backup's spelling rather than the destination's.
            previousObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(query);
            if (!String.IsNullOrEmpty(previousObjectId))
            {
                row[TableColumnNames.RemoteObjectId.ToString()] = previousObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
            }

            
        }

        #endregion

        #region "Overrides"

        /// <summary>
        /// Scans grid rows; the first one with an empty remote id is focused and a message is
        /// shown, returning false. Otherwise the mappings are written behind a splash dialog, using
        /// the same polling pattern as ReloadData, and the method returns true.
        /// </summary>
        public override bool OKToProceed()
        {
            //check all the rows have data in the remoteobjectid column
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (String.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = row.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            //update all the links
            var splash = new Calranex.Utility.FrmSplashScreen();
            splash.SplashLabelText = "Updating Data";

            // Turned on before the dialog opens and off in its Shown handler once the update task
            // has finished.
            UseWaitCursor = true;
            splash.Shown += (a, e) =>
            {
                var loadTask = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);

                while (!loadTask.Wait(50))
                {
                    Application.DoEvents();
                }

                splash.Close();
                UseWaitCursor = false;
            };
            splash.ShowDialog(this);

            return true;
        }

        /// <summary>
        /// OleDb binds "?" placeholders by position, so the remote id must be passed first and the
        /// backup object id second.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            const string query = "UPDATE CUC_SMPPProvider SET NewObjectId=? WHERE ObjectId=?";

            foreach (DataRow row in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(query, row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                                                                 row[TableColumnNames.ObjectId.ToString()].ToString());
            }
        }

        /// <summary>
        /// Clearing the rows makes VisibleChanged reload and re-match when the page is shown again,
        /// because it skips loading whenever rows exist.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        #endregion

        #region "Event Handlers"

        /// <summary>
        /// Creates the table before the VisibleChanged and Shown handlers use it.
        /// </summary>
        private void FormLinkResolutionSmmp_Load(object sender, EventArgs e)
        {
            Utility.Logger.Log("Entering FormLinkResolutionSmmp");
            InitalizeDataTable();
        }

        /// <summary>
        /// Discards any manual mappings and reruns the query and auto-matching from scratch.
        /// </summary>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Copies the current row's remote id and name into every row whose remote id is empty;
        /// rows that already have a mapping are left alone. With no current row it breaks into an
        /// attached debugger and otherwise does nothing.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            if (dataGridView.CurrentRow == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }

                return;
            }

            var id = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var displayname = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (!String.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    continue;
                }

                row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = id;
                row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = displayname;
                // Calls the formatter for column 0 so that each changed row is recoloured at once.
                DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, row.Index, null, null, null));
            }
        }

        /// <summary>
        /// Loads only when the page becomes visible with an empty table. _formLoaded is set even
        /// when there is nothing to load, so the Shown handler stops waiting.
        /// </summary>
        private void FormLinkResolutionSmmp_VisibleChanged(object sender, EventArgs e)
        {
            //only do this when the form is visible
            if (!Visible)
            {
                return;
            }

            //only process the form load the first time
            if (_dataTable.Rows.Count > 0)
            {
                return;
            }
            //only do this if there is at least one service to display
            if (LinksToBeResolved())
            {
                ReloadData();
            }
            _formLoaded = true;
        }

        /// <summary>
        /// Sleeps in 50 ms steps while pumping messages until loading has finished; if there are no
        /// rows, the page moves straight to the next page through the Next button handler.
        /// </summary>
        private void FormLinkResolutionSmmp_Shown(object sender, EventArgs e)
        {
            while (!_formLoaded)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }

            //if we already loaded the form and hit next on this form
            //it should auto-advance to the next one.
            //there is a method that auto advances for the next button
            //move to the next page
            if (_dataTable.Rows.Count == 0)
            {
                ButtonNext_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Colours the whole row from the formatting event for column 0: tomato when unmapped, and
        /// green for any other value, including manual picks. Exceptions, such as one from a null
        /// cell value, are written to the console and ignored.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            //only change color on the displayname column
            //you might be tempted to do a row-based format, but these things get reset all the friggin time so this is the way to vo!

            try
            {
                if (e.ColumnIndex != 0)
                {
                    return;
                }

                var row = dataGridView.Rows[e.RowIndex];
                if (row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                {
                    row.DefaultCellStyle.BackColor = Color.Tomato;
                    return;
                }

                row.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Opens a picker for destination SMPP providers. Cancel leaves the row unchanged;
        /// otherwise the chosen id and name go into the current row, and the copy button is
        /// enabled.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            using (var frm = new FrmSelectObjectFromConnection(SearchObjectType.SmppProvider))
            {
                if (frm.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = frm.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = frm.TargetDisplayName;
            }

            buttonCopyToAllUnmappedRows.Enabled = true;
        }

        /// <summary>
        /// Enables the copy button only when the selected row has a remote id; it is skipped while
        /// the grid is unbound during a reload.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }

            if (dataGridView.DataSource == null)
            {
                return;
            }

            var row = dataGridView.SelectedRows[0];
            buttonCopyToAllUnmappedRows.Enabled =
                !String.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        private IContainer components;
        /// <summary>
        /// The grid is read-only with single full-row selection, so mappings change only through
        /// the double-click and copy handlers; the copy button starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCopyToAllUnmappedRows = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.dataGridView = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCopyToAllUnmappedRows
            // 
            this.buttonCopyToAllUnmappedRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonCopyToAllUnmappedRows.Enabled = false;
            this.buttonCopyToAllUnmappedRows.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.copy_24;
            this.buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(12, 491);
            this.buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            this.buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(167, 35);
            this.buttonCopyToAllUnmappedRows.TabIndex = 114;
            this.buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            this.buttonCopyToAllUnmappedRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            this.buttonCopyToAllUnmappedRows.Click += new System.EventHandler(this.ButtonCopyToAllUnmappedRows_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.refresh_24;
            this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new System.Drawing.Point(751, 491);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
            this.buttonRefresh.TabIndex = 113;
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
            this.dataGridView.TabIndex = 112;
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormLinkResolutionSMMP
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(847, 584);
            this.Controls.Add(this.buttonCopyToAllUnmappedRows);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormLinkResolutionSMMP";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormLinkResolutionSmmp_Load);
            this.Shown += new System.EventHandler(this.FormLinkResolutionSmmp_Shown);
            this.VisibleChanged += new System.EventHandler(this.FormLinkResolutionSmmp_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.buttonRefresh, 0);
            this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }

        #region Accessed through the Windows Forms Designer

        // If you modify the contents of this method using the Code Editor, then you must use the Windows Forms Designer 
        // to regenerate this method.  This is the only way that the Win Forms Designer is guaranteed to work.

        private System.Windows.Forms.Button buttonCopyToAllUnmappedRows;
        private System.Windows.Forms.Button buttonRefresh;
        private CustomDataGridView dataGridView;

        #endregion
    }
}
