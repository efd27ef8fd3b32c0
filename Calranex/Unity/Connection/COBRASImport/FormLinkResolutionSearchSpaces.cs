/*
 * Presents a wizard page that maps each search space referenced by selected objects in a backup to
 * a search space on the destination server. It then writes the chosen mappings back into the
 * backup database. When the page becomes visible, it loads rows on a background task behind a
 * modal splash screen, but only if a selected call handler, subscriber, name lookup handler or
 * (under some restore settings) routing rule references a search space. Each row is pre-filled
 * from the destination's sole search space, a stored mapping or a case-insensitive name match; the
 * user maps the rest by double-clicking or copying. OKToProceed blocks until every row has a
 * remote id, then stores each one in CUC_SearchSpace.NewObjectId. _dataTable is shared by the UI
 * thread and the background tasks, and _formLoaded tells the Shown handler that loading has
 * finished or was skipped.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormLinkResolutionSearchSpaces : FrmWizardPageBase
    {

        /// <summary>
        /// Set true by BackgroundLoadData once loading ends, or by the VisibleChanged handler when
        /// no load is needed; the Shown handler spins until it is true.
        /// </summary>
        private bool _formLoaded;
        /// <summary>
        /// Holds one string column per TableColumnNames member and is bound to the grid;
        /// GetMappings and BackgroundUpdateOfBackupDb read it. It is created in the Load handler,
        /// so every other member assumes Load has already run.
        /// </summary>
        private    DataTable _dataTable;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonCopyToAllUnmappedRows;
        private System.Windows.Forms.Button buttonRefresh;
        private CustomDataGridView dataGridView;

        public FormLinkResolutionSearchSpaces()
        {
            InitializeComponent();
        }

        private enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName

        }

        /// <summary>
        /// Lazily builds one shared instance; the FormClosed handler clears the field so the next
        /// access creates a fresh form instead of returning a closed one.
        /// </summary>
        public static FormLinkResolutionSearchSpaces Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionSearchSpaces();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        private static FormLinkResolutionSearchSpaces _defaultInstance;




        /// <summary>
        /// Builds a list of mappings that indicates how to migrate the restored data to their new id's on the destination Connection system.
        /// </summary>
        /// <returns></returns>
        public List<MappingObjectDetails> GetMappings()
        {
            var oRetVal = new List<MappingObjectDetails>();

            // Copies every row as it stands, so rows still unmapped yield an empty NewObjectId and
            // the "[UNMAPPED]" description.
            foreach (DataRow row in _dataTable.Rows)
            {
                var oNew = new MappingObjectDetails();
                oNew.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
                oNew.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();
                oNew.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
                oNew.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                oRetVal.Add(oNew);
            }

            return oRetVal;
        }

        private void InitalizeDataTable()
        {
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


            // Columns are added in enum declaration order, all typed as string.
            foreach (var columnName in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dataTable.Columns.Add(columnName, typeof(string));
            }
        }
        private void UpdateGridDisplay()
        {
            // These name lookups only work after DataSource is set, because the grid generates its
            // columns from the DataTable column names.
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Search Space Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Search Space on Connection";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;


            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

     
            // Sorting by the backed up name makes the display order independent of the order the
            // query returns rows in.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);

            dataGridView.ForceResize();


        }

        private  void ReloadData()
        {
            // Unbinding first keeps the grid from drawing the table while the background task
            // clears and refills it.
            dataGridView.DataSource = null;
            var  oSplashScreen = new FrmSplashScreen();
            // Loading starts only once the splash is on screen; polling Wait(50) with DoEvents
            // keeps messages pumping, and Close ends ShowDialog, so the rebinding below runs only
            // after the load task has finished.
            oSplashScreen.Shown += delegate
            {
                var oLoadDataTask = Task.Factory.StartNew(BackgroundLoadData);
                //wait for the load to be completed, and check in every 50ms to keep this main event handler thread alive
                while (!oLoadDataTask.Wait(50))
                {
                    Application.DoEvents();
                }
                oSplashScreen.Close();
            };
            oSplashScreen.ShowDialog(this);

            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();


        }

        private void BackgroundLoadData()
        {
            _dataTable.Clear();
            // These stay empty unless the destination has exactly one search space, in which case
            // AddSearchSpaceToGrid forces every row onto it.
            string pNewSingleConnectionObjectId = "";
            string pNewSingleConnectionDisplayName = "";



            //there is only dealing with system wide search space
            if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_SearchSpace") == 1)
            {
                DataTable oDataTable;
                // Example: a destination count of 1 copies that row's ObjectId and Name here, so
                // every backed up search space maps to it; a count of 2 leaves both strings empty
                // and each row goes through the other lookups.
                if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT ObjectId, Name FROM vw_SearchSpace", out oDataTable).Successful)
                {
                    pNewSingleConnectionDisplayName = oDataTable.Rows[0]["Name"].ToString();
                    pNewSingleConnectionObjectId= oDataTable.Rows[0]["ObjectId"].ToString();
                }
            }

            // The query is a chain of UNIONs, each selecting search spaces referenced by selected
            // rows of one backup table. UNION drops duplicate rows, so a search space used by both
            // a call handler and a subscriber appears once. Every fragment ends in a space so the
            // concatenated SQL stays well formed.
            var strSql = "select cuc_searchspace.name, cuc_searchspace.objectid from cuc_searchspace " +
                         "INNER JOIN callhandlers on callhandlers.CallSearchSpaceObjectID=cuc_searchspace.objectid " +
                         "WHERE callhandlers.selected=true ";

            // Routing rule references count only when routing rules are restored, for
            // tenant-to-tenant restores, or for Briefcase restores, and then only if the backed up
            // version reports IsConnection.
            if ((GlobalItems.RestoreRoutingRules || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem
                )
                || GlobalItems.RestoreMode==COBRASRestoreType.Briefcase //we've already mandated that routing rules will be restored for Briefcase restores (they have been validated as a Connection backup)
                )
            {
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    strSql += "UNION select cuc_searchspace.name, cuc_searchspace.objectid from cuc_searchspace " +
                              "INNER JOIN CUC_RoutingRules on CUC_RoutingRules.SearchSpaceObjectID=cuc_searchspace.objectid " +
                              "WHERE CUC_RoutingRules.selected=true ";
                }               
            }

            // Name lookup handlers reference the search space through SearchScopeObjectID rather
            // than a search space column.
            strSql += "UNION SELECT cuc_searchspace.name, cuc_searchspace.objectid " +
            "from cuc_searchspace " +
            "INNER JOIN NameLookupHandlers on NameLookupHandlers.SearchScopeObjectID=cuc_searchspace.objectid "+
            " Where NameLookupHandlers.Selected = true ";



            // Subscribers contribute through two columns, the search-by-name and the
            // search-by-extension search space, each as its own UNION branch.
            strSql += "UNION select cuc_searchspace.name, cuc_searchspace.objectid from cuc_searchspace " +
                       "INNER JOIN subscribers on subscribers.SearchByNameSearchSpaceObjectID=cuc_searchspace.objectid " +
                       "WHERE subscribers.selected=true " +

                       "UNION select cuc_searchspace.name, cuc_searchspace.objectid from cuc_searchspace " +
                       "INNER JOIN subscribers on subscribers.SearchByExtensionSearchSpaceObjectID=cuc_searchspace.objectid " +
                       "WHERE subscribers.selected=true "+
                       "GROUP BY CUC_SearchSpace.name, cuc_SearchSpace.ObjectID";



            OleDbDataReader oDataReader;
            DbFetchResult oRes = DirectoryBackupDatabaseFunctions.FillDataReader(strSql, out oDataReader);
            // Each returned row becomes a grid row. On failure the error is only logged and the
            // table stays empty, which makes the Shown handler skip this page.
            if (oRes.Successful)
            {
                while (oDataReader.Read())
                {
                    AddSearchSpaceToGrid(oDataReader["ObjectId"].ToString(), oDataReader["name"].ToString(), pNewSingleConnectionObjectId, pNewSingleConnectionDisplayName);
                }
            }
            else
            {
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionSearchSpaces:" + oRes.ToString());
            }

             // Set from the background thread, which releases the Shown handler's wait loop.
             _formLoaded = true;
        }
        /// <summary>
        /// Counts the same references the load query collects, one source at a time, and returns
        /// true at the first non-zero count so later queries are skipped; false only when every
        /// count is zero. Routing rules are checked under the same conditions as in
        /// BackgroundLoadData.
        /// </summary>
        private bool LinksToBeResolved()
        {
            var strSql = "select COUNT(*) from cuc_searchspace " +
                       "INNER JOIN callhandlers on callhandlers.CallSearchSpaceObjectID=cuc_searchspace.objectid " +
                       "WHERE callhandlers.selected=true ";

            if (DirectoryBackupDatabaseFunctions.GetCount(strSql)>0 )            
                return true;

            if ((GlobalItems.RestoreRoutingRules || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem
                    )
                    || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase //we've already mandated that routing rules will be restored for Briefcase restores (they have been validated as a Connection backup)

                )
            {
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    strSql = "select COUNT(*) from cuc_searchspace " +
                                "INNER JOIN CUC_RoutingRules on CUC_RoutingRules.SearchSpaceObjectID=cuc_searchspace.objectid " +
                                "WHERE CUC_RoutingRules.selected=true ";
                    if (DirectoryBackupDatabaseFunctions.GetCount(strSql) > 0)
                        return true;

                }
            }

            strSql = "select COUNT(*) from cuc_searchspace " +
                       "INNER JOIN subscribers on subscribers.SearchByNameSearchSpaceObjectID=cuc_searchspace.objectid " +
                       "WHERE subscribers.selected=true ";
            if (DirectoryBackupDatabaseFunctions.GetCount(strSql) > 0)
                return true;

            strSql = "select COUNT(*) from cuc_searchspace " +
                       "INNER JOIN subscribers on subscribers.SearchByExtensionSearchSpaceObjectID=cuc_searchspace.objectid " +
                       "WHERE subscribers.selected=true ";
            if (DirectoryBackupDatabaseFunctions.GetCount(strSql) > 0)
                return true;

 
            strSql = "SELECT COUNT(*) from cuc_searchspace " +
            "INNER JOIN NameLookupHandlers on NameLookupHandlers.SearchScopeObjectID=cuc_searchspace.objectid " +
            " Where NameLookupHandlers.Selected = true ";
            return DirectoryBackupDatabaseFunctions.GetCount(strSql) >0;
        }

        /// <summary>
        /// Every row starts unmapped with an empty remote id. The first rule that applies then
        /// fills it: a StandalonetoTenantBackup restore leaves it unmapped, a sole destination
        /// search space is forced, a stored mapping from the backup is reused, or a destination
        /// search space with the same name is matched. This runs on the background load task.
        /// </summary>
        private  void AddSearchSpaceToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
        {
            var oNewRow = _dataTable.Rows.Add( );
            oNewRow[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            oNewRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
            oNewRow[TableColumnNames.RemoteObjectId.ToString()] = "";
            oNewRow[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                return; //nothing to do, we cant't get these routing rules to put on a tenant system

            // The single-search-space case wins over stored mappings and name matches, so on such
            // a destination every row gets the same remote id.
            if (!string.IsNullOrEmpty(pSingleConnectionObjectId)) 
            {
                //we are using the existing Connection where there is only one search space(so we are forcing that association)
                oNewRow[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                oNewRow[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return; //quick exit
            }

            //continue processing this restore where links are already resolved
            string sNewId, sDescription, sCreationId;
            // When a mapping was already stored for this object id, its new id and description are
            // used as they are.
            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.Searchspace, out sNewId, out sDescription, out sCreationId))
            {
                //we found the details from the backed up files(this means that we have already resolved the link for this one)
                oNewRow[TableColumnNames.RemoteObjectId.ToString()] = sNewId;
                oNewRow[TableColumnNames.RemoteDisplayName.ToString()] = sDescription;
                return; //quick exit
            }

            //check to see if we find a match on the name
            var strSql = string.Format("SELECT ObjectId from vw_SearchSpace WHERE fn_tolower(name)::varchar(64)='{0}'", pDisplayName.QuerySafe().ToLower());
            sNewId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(strSql, true);
            if (!String.IsNullOrEmpty(sNewId))
            {
                oNewRow[TableColumnNames.RemoteObjectId.ToString()] = sNewId;
                oNewRow[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
            }
        }

        /// <summary>
        /// Checks the grid rows in display order; the first row with an empty remote id becomes the
        /// current cell, and the user is told to finish mapping. Once every row is mapped, the
        /// backup database is updated behind a splash screen. True is returned only after
        /// ShowDialog returns, which happens once the update task has finished.
        /// </summary>
        public override bool OKToProceed()
        {
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (String.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = row.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            //we are OK.  Let's make the updates to the database

            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            // The wait cursor is cleared inside the Shown handler once the update task has
            // completed.
            this.UseWaitCursor= true;
            oSplashScreen.Shown += delegate
            {
                var oLoadDataTask = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);
                //wait for the load to be completed, and check in every 50ms to keep this main event handler thread alive
                while (!oLoadDataTask.Wait(50))
                {
                    Application.DoEvents();
                }

                oSplashScreen.Close();
                this.UseWaitCursor = false;
            };
            oSplashScreen.ShowDialog(this);

            return true;
        }

        private void BackgroundUpdateOfBackupDb()
        {
            // The OleDb ? markers are positional, so each parameter array must list the new id
            // before the old id.
            var strSql = "UPDATE CUC_SearchSpace SET NewObjectId=? WHERE ObjectId=?";
            foreach (DataRow row in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(strSql,new object[]{ row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    row[TableColumnNames.ObjectId.ToString()].ToString() });
            }

        }

        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Emptying the table makes the VisibleChanged handler reload when the user comes back
            // to this page, instead of keeping the old rows.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        private void FormLinkResolutionSearchSpaces_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionSearchSpaces");
            // Creates the table that the VisibleChanged handler and the load methods rely on.
            InitalizeDataTable();
        }

        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            // With no current row there is nothing to copy; the debugger break fires only when one
            // is attached, otherwise the click does nothing.
            if (dataGridView.CurrentRow == null)
            {
                if (Debugger.IsAttached)
                    Debugger.Break();
                return;
            }
            // The button is enabled only when the selected row has a remote id, so these values
            // normally come from a mapped row.
            var sNewId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var sNewDescription = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (String.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = sNewId;
                    row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = sNewDescription;
                    // Calls the formatting handler with column 0 and this row's index so the row
                    // is recoloured at once instead of waiting for a repaint.
                    DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, row.Index, null, null, null));
                }
            }

        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            //destroy existing table
            _dataTable.Clear();
            // Clearing and reloading reruns every lookup, discarding manual mappings not yet
            // written by OKToProceed.
            ReloadData();
        }


        /// <summary>
        /// Need to load when the user will first see this form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormLinkResolutionSearchSpaces_VisibleChanged(object sender, EventArgs e)
        {
            // Loads only when the page turns visible and the table is empty, so returning to a
            // populated page keeps the user's mappings.
            if (!this.Visible)
            {
                return;
            }

            if (_dataTable.Rows.Count > 0)
            {
                return;
            }

            //check to see if we actually need to load(possible that other search spaces are already deal-with)
            if (LinksToBeResolved())
            {
                ReloadData();
            }
            _formLoaded = true;

            
        }

        private void FormLinkResolutionSearchSpaces_Shown(object sender, EventArgs e)
        {
            // Sleeps and pumps messages until loading is finished or judged unnecessary; an empty
            // table then calls ButtonNext_Click to move the wizard past this page.
            while (!_formLoaded)
            { //show is called quickly due to the visible property set to true. we need to wait for load to complete before moving forward
                Thread.Sleep(50);
                Application.DoEvents();
            }


            //this form has been deemed unnecessary. skip it
            if (_dataTable.Rows.Count == 0)
            {
                ButtonNext_Click(this, new EventArgs());
            }

        }

        /// <summary>
        /// Acts only on column 0 events and recolours the whole row: Tomato while the remote
        /// display name is "[UNMAPPED]", MediumSeaGreen otherwise. Any exception is written to the
        /// console and ignored.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                //highlight the row based on the mapping
                if (e.ColumnIndex == 0)
                {
                    var selectedRow = dataGridView.Rows[e.RowIndex];
                    if (selectedRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                    {
                        selectedRow.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else
                    {
                        selectedRow.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception oEx)
            {
                Console.WriteLine(oEx);
            }
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // The picker is modal; Cancel leaves the row unchanged.
            using (var frmObjectPicker = new FrmSelectObjectFromConnection(SearchObjectType.SearchSpace))
            {
                if (frmObjectPicker.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                // Writes into the current row, which full-row selection has set to the
                // double-clicked row, and enables copying because that row now has a mapping.
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = frmObjectPicker.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = frmObjectPicker.TargetDisplayName;
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // The copy button follows the selected row, enabled only when it has a remote id.
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }
            // The named columns exist only once the grid is bound, so the lookups below are
            // skipped before then.
            if (dataGridView.DataSource == null)
            {
                //the form hasn't loaded yet
                return;
            }

            var selectedRow = dataGridView.SelectedRows[0];
            buttonCopyToAllUnmappedRows.Enabled = !String.IsNullOrEmpty(selectedRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }

        /// <summary>
        /// Disposes designer components only when called from Dispose(), not from the finalizer,
        /// then lets the base form release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        #region "Windows Form Designer "
        // NOTE: The following procedure is required by the Windows Form Designer
        // It can be modified using the Windows Form Designer.  
        // Do not modify it using the code editor.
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
            this.buttonCopyToAllUnmappedRows.TabIndex = 99;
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
            this.buttonRefresh.TabIndex = 98;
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
            this.dataGridView.TabIndex = 97;
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormLinkResolutionSearchSpaces
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(847, 584);
            this.Controls.Add(this.buttonCopyToAllUnmappedRows);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormLinkResolutionSearchSpaces";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormLinkResolutionSearchSpaces_Load);
            this.Shown += new System.EventHandler(this.FormLinkResolutionSearchSpaces_Shown);
            this.VisibleChanged += new System.EventHandler(this.FormLinkResolutionSearchSpaces_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.buttonRefresh, 0);
            this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
