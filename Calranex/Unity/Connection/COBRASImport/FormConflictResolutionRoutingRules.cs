/*
 * Runs a wizard page where the user settles display-name conflicts for the routing rules picked
 * for restore from a backup. On the first time the page becomes visible, ReloadData fills the
 * search space combo and then runs BackgroundLoadData behind a splash screen. That method looks up
 * each selected rule in the backup database and on the destination server, and adds one row per
 * rule to _dataTable with a CreateNew, Conflict or OverwriteExisting state. The grid is bound to
 * that table; selecting a row loads its state into the radio buttons and edit controls. Save and
 * Select then rewrite the row, and OKToProceed refuses to continue while edits are unsaved or any
 * row is still in conflict, before writing every row back to the backup database. Load must run
 * InitalizeDataTable before any other handler touches _dataTable.
 */
using System;
using Calranex.Utility;
using System.Data;
using Calranex.Unity.Connection.COBRASImport.Properties;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// Summary description for FormConflictResolutionRoutingRules.
    /// </summary>
    public class FormConflictResolutionRoutingRules : FrmWizardPageBase
    {
        /// <summary>
        /// What will happen to one restored rule. It is stored as text in the HandlerState column;
        /// OKToProceed and DataGridView_CellFormatting compare that text with the enum name, and
        /// DataGridView_SelectionChanged parses it back with Enum.TryParse.
        /// </summary>
        private enum RowState { Conflict = 1, CreateNew = 2, OverwriteExisting = 3 }
        /// <summary>
        /// Each name becomes one string column of _dataTable, in this order, and the grid columns
        /// are looked up by the same names. A new member adds a column that UpdateGridDisplay
        /// leaves visible unless it is hidden there.
        /// </summary>
        private enum TableColumnNames { DisplayName, Status, HandlerState, ObjectId, RemoteObjectId, SearchSpaceObjectId, RemoteSearchSpaceObjectId, RemoteDisplayName }
        /// <summary>
        /// Result of ConflictsInConnectionDatabase. AddHandlerToGrid maps NoMatch to CreateNew,
        /// Conflict to Conflict and FullMatch to OverwriteExisting.
        /// </summary>
        private enum MatchType { NoMatch, Conflict, FullMatch }

        /// <summary>
        /// Lazily created shared page. It is cleared when that form closes, so the next access to
        /// Default builds a fresh one.
        /// </summary>
        private static FormConflictResolutionRoutingRules _defaultInstance;
        /// <summary>
        /// One row per selected routing rule. It is filled on a worker task during loading and read
        /// and edited on the UI thread afterwards, while the grid is bound to it.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Object id of the grid row last shown in the edit controls. ButtonSave_Click passes it to
        /// ConflictsInAccessDatabase so that the row is not reported as conflicting with itself.
        /// </summary>
        private string _currentlySelectedObjectId;
        /// <summary>
        /// Search space taken from the template page. It is written to each row's
        /// SearchSpaceObjectId column and used as the last fallback when a row has no search space
        /// to show.
        /// </summary>
        private string _defaultSearchSpaceObjectId;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.GroupBox grpUpdateBox;
        private System.Windows.Forms.TextBox textOverwritePartition;
        private System.Windows.Forms.Button buttonSelectItemToOverwrite;
        private System.Windows.Forms.Label labelOverwriteSearchSpace;
        private System.Windows.Forms.TextBox textOverwriteDisplayName;
        private System.Windows.Forms.Label labelOverwriteDisplayName;
        private System.Windows.Forms.Button buttonSave;
        private System.Windows.Forms.Button buttonRefresh;
        private System.Windows.Forms.ComboBox comboNewSearchSpace;
        private System.Windows.Forms.Label labelNewSearchSpace;
        private System.Windows.Forms.TextBox textNewDisplayName;
        private System.Windows.Forms.Label labelNewDisplayName;
        private System.Windows.Forms.RadioButton radioStateOverwriteExisting;
        private System.Windows.Forms.RadioButton radioStateCreateNew;
        private System.Windows.Forms.RadioButton radioStateInConflict;
        private CustomDataGridView dataGridView;

        /// <summary>
        /// Returns the single shared page and creates it on first use.
        /// </summary>
        public static FormConflictResolutionRoutingRules Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormConflictResolutionRoutingRules();
                    // Subscribing here ties the static field's lifetime to the form, so a closed
                    // form is never handed out again.
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        /// <summary>
        /// Drops the shared reference so that Default creates a new page after a close.
        /// </summary>
        private static void DefaultInstance_FormClosed(object sender, System.Windows.Forms.FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public FormConflictResolutionRoutingRules()
        {
            //This call is required by the Windows Form Designer.
            InitializeComponent();
            // Width 0 with the designer's client height, so a vertical scroll bar appears only
            // when the page is shorter than its layout.
            AutoScrollMinSize = new System.Drawing.Size(0, ClientSize.Height);
        }

        /// <summary>
        /// Get a list of routing rules from the dataGridView
        /// </summary>
        /// <returns></returns>
        public System.Collections.Generic.List<MappingObjectDetails> GetMappings()
        {
            //take a snapshot of the datagrid and return a list of mapping object details
            System.Collections.Generic.List<MappingObjectDetails> result = new System.Collections.Generic.List<MappingObjectDetails>();

            // Reads _dataTable rather than the grid, so rows come out in table order, not in
            // display sort order. CreateNew rows give an empty NewObjectId.
            foreach (DataRow dr in _dataTable.Rows)
            {
                MappingObjectDetails item = new MappingObjectDetails();
                item.OldObjectId = dr[TableColumnNames.ObjectId.ToString()].ToString();
                item.OldObjectDescription = dr[TableColumnNames.DisplayName.ToString()].ToString();
                item.NewObjectId = dr[TableColumnNames.RemoteObjectId.ToString()].ToString();
                item.NewObjectDescription = dr[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                item.NewObjectSearchSpaceObjectId = dr[TableColumnNames.RemoteSearchSpaceObjectId.ToString()].ToString();
                result.Add(item);
            }

            return result;
        }

        /// <summary>
        /// Sets up the data table to map
        /// the ids and list the results
        /// </summary>
        private void InitalizeDataTable()
        {
            // Only the Load handler calls this, so the table is created before any other method
            // reads _dataTable.
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else
            {
                _dataTable.Clear();
            }

            // String comparisons made by the table, such as sorting and filtering, ignore case.
            _dataTable.CaseSensitive = false;

            foreach (string columnName in Enum.GetNames(typeof(TableColumnNames)))
            {
                // Every column is string-typed, so enum values assigned later are stored as their
                // text.
                _dataTable.Columns.Add(columnName, typeof(string));
            }
        }

        /// <summary>
        /// Update datagrid display properties
        /// </summary>
        private void UpdateGridDisplay()
        {
            // The grid auto-generates its columns from the bound table, so its columns carry the
            // enum names used here.
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
            dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";

            // Only DisplayName and Status stay visible; the ids, the remote values and the state
            // are kept in the row for the edit controls and for GetMappings.
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteSearchSpaceObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.SearchSpaceObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.HandlerState.ToString()].Visible = false;

            //consistent column size (don't change during sorting)
            dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            // Column widths fit all cell contents rather than the headers, which are prevented
            // from resizing above.
            dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;

            //format the header font
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridView.Font, System.Drawing.FontStyle.Bold);

            //sort the list
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], System.ComponentModel.ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        /// <summary>
        /// Reload the first page data set based on the selections of the last page
        /// </summary>
        private void ReloadData()
        {
            // Unbinding first means the grid does not track the table while the worker task clears
            // and refills it. It also makes DataGridView_SelectionChanged return early until the
            // rebind.
            dataGridView.DataSource = null;

            //Getting the searchspace display name to show up in combo box instead of tenant name
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
            {
                string sQrystr = string.Empty;
                sQrystr = GlobalItems.GetQureyForTenantPartition();
                // Without the partition query, the method returns before loading. The grid stays
                // unbound and the table stays empty.
                if (string.IsNullOrEmpty(sQrystr))
                {
                    Calranex.Utility.Logger.Log("(error) empty sql query returned by GetQureyForTenantPartition in ReloadData on FormConflictResolutionRoutingRules.cs. Please don't continue.", true, true, false, false, true, false, false);
                    return;
                }

                // The returned query text is appended after IN, so it must be a valid
                // parenthesised list or subquery.
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewSearchSpace, "vw_SearchSpaceMember", "SearchSpaceName", "searchspaceobjectid", false, "PartitionObjectId IN " + sQrystr, "", true);

            }
            else
            {
                // Outside tenant modes, every search space is listed by Name, with ObjectId as the
                // item id.
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewSearchSpace, "vw_searchspace", "Name", "ObjectId", true, "", "", true);
            }

                // A missing default search space also stops the load, leaving the grid unbound.
                _defaultSearchSpaceObjectId = FormChooseTemplates.Default.GetSearchSpaceObjectId;
            if (string.IsNullOrEmpty(_defaultSearchSpaceObjectId))
            {
                Calranex.Utility.Logger.Log("no data found fetching default partition for new handler creation in ReloadData on FormConflictResolutionRoutingRules.cs", true, true, false, false);
                return;
            }

            //load the data with a splash screen
            var oSplashScreen = new Calranex.Utility.FrmSplashScreen();

            // The load starts only once the splash is on screen. The handler polls the task every
            // 50 ms and pumps messages meanwhile, so the splash keeps painting, and closing it
            // ends ShowDialog below.
            oSplashScreen.Shown += delegate
            {
                var @lock = System.Threading.Tasks.Task.Factory.StartNew(()
                                   => BackgroundLoadData(_defaultSearchSpaceObjectId, oSplashScreen));

                while ((!@lock.Wait(50)))
                {
                    System.Windows.Forms.Application.DoEvents();
                }

                oSplashScreen.Close();
            };

            // Blocks until the Shown handler closes the splash, which happens only after
            // BackgroundLoadData has finished.
            oSplashScreen.ShowDialog(this);

            // Rebinds the refilled table and reapplies headers, hidden columns and the sort, which
            // the new binding would otherwise lose.
            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Background worker to fetch the routing rules selected for restore
        /// </summary>
        /// <param name="pSearchSpaceObjectId">the search space to insert into</param>
        private void BackgroundLoadData(string pSearchSpaceObjectId, Calranex.Utility.FrmSplashScreen pSplash)
        {
            // Counts rules for the splash text; for example, the third rule shows number 3.
            int counter = 0;

            // Loading always starts from an empty table, even when called from a reload.
            _dataTable.Clear();

            // One grid row is added per routing rule chosen on the previous page, in that page's
            // order.
            foreach (ObjectDetails od in FormChooseRoutingRules.Default.GetSelectedRoutingRules())
            {
                counter++;
                // Updates the splash label from the worker task for each rule.
                pSplash.SplashLabelText = "Rouitng Rule #" + counter;

                //get the search space object id from backup db and convert it.  Otherwise, use the new object id requested.
                string searchSpaceOid = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT SearchSpaceObjectID FROM CUC_RoutingRules WHERE ObjectId=?",
                                                                                                 true, "", od.ObjectId);

                //first, see if this routing rule is in the conversion file and has already been mapped
                string strNewSearchSpace;

                // When no mapping exists, searchSpaceOid keeps the backup database id.
                if (DirectoryBackupDatabaseFunctions.GetNewObjectId(searchSpaceOid, Calranex.Utility.UnityObjectType.Searchspace, out strNewSearchSpace, true))
                {
                    searchSpaceOid = strNewSearchSpace;
                }


                string strConflictName;
                string strOverwriteOid;
                string strOverwriteDescription;
                string strOverwritePartition;

                //see if it conflicts with a connection object
                MatchType match = ConflictsInConnectionDatabase(od.DisplayName,
                                                                out strConflictName,
                                                                out strOverwriteOid,
                                                                out strOverwriteDescription,
                                                                out strOverwritePartition);

                //if found, update the new object id
                if (match != MatchType.NoMatch)
                {
                    // On Conflict or FullMatch, the matched server object's search space replaces
                    // the backup one. On NoMatch, strOverwritePartition is empty and is not used.
                    searchSpaceOid = strOverwritePartition;
                }

                // Argument order matters. The page default goes to SearchSpaceObjectId,
                // searchSpaceOid goes to RemoteSearchSpaceObjectId, the matched display name goes
                // to RemoteDisplayName, and strConflictName becomes the status suffix. That suffix
                // is empty unless the lookup failed.
                AddHandlerToGrid(od.ObjectId, od.DisplayName, pSearchSpaceObjectId, strOverwriteOid, strOverwriteDescription, searchSpaceOid, strConflictName, match);
            }

        }

        /// <summary>
        /// Check to see if this Displayname conflicts with the connection database; if it does, return the match type and fill the description and new object id with the object found in connection
        /// </summary>
        /// <param name="pName">name of the object to lock</param>
        /// <param name="pMatchDescription">name of the item that appears to conflict</param>
        /// <param name="pOverwriteObjectId">the object id of matched item</param>
        /// <param name="pOverwriteDisplayName">the display name of the matched item</param>
        /// <param name="pOverwriteSearchSpace">the search space of the matched item</param>
        /// <returns></returns>
        private MatchType ConflictsInConnectionDatabase(string pName, out string pMatchDescription, out string pOverwriteObjectId,
                                                                   out string pOverwriteDisplayName, out string pOverwriteSearchSpace)
        {
            // Every out value starts empty, so callers get an empty string, not null, on every
            // return path.
            pMatchDescription = "";
            pOverwriteObjectId = "";
            pOverwriteDisplayName = "";
            pOverwriteSearchSpace = "";
            DbFetchResult result;

            // Both sides are lowered, so "Main Rule" and "main rule" match. The server side is
            // cast to varchar(64), which matches the 64-character limit of the name box.
            string sqlCommand = string.Format("Select ObjectId, DisplayName, Searchspaceobjectid from vw_RoutingRule WHERE fn_tolower(displayname)::varchar(64) = '{0}'",
                                              pName.QuerySafe().ToLower());
                                                                
            System.Data.DataTable dt;
            result = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(sqlCommand, out dt, false);

            // A failed lookup counts as a Conflict, so the row blocks OKToProceed until the user
            // resolves it. The error text goes back in pMatchDescription for the status column.
            if (result.Successful == false)
            {
                pMatchDescription = "(error) checking for rouitng rule conflict in ConflictsInConnectionDatabase on FormConflictResolutionRoutingRules.cs:" + result.ToString();
                Calranex.Utility.Logger.Log(pMatchDescription, true, true, false, false, false, false, false);
                return MatchType.Conflict;
            }

            // Only the first returned row is used when several server rules share the lowered
            // name.
            if (dt.Rows.Count > 0)
            {
                pOverwriteDisplayName = dt.Rows[0]["DisplayName"].ToString();
                pOverwriteObjectId = dt.Rows[0]["ObjectId"].ToString();
                pOverwriteSearchSpace = dt.Rows[0]["Searchspaceobjectid"].ToString();
                

                //If we're inserting into a tenant, IsMatchConnectionDatabase should
                //be also consider the tenant partition for the match to be complete
                //if tenant partition doesn't match, IsMatchConnectionDatabase should
                //return false
                if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) ||
                    (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
                {
                    string sTenantPartitionObjectId = string.Empty;

                    //Queries are different for each patch
                    if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 0, 0))
                    {
                        sqlCommand = string.Format("SELECT SearchSpaceObjectId from vw_SearchSpaceMember where PartitionObjectId ='{0}'",
                        GlobalItems.CurrentTenantPartitionObjectId);
                    }
                    if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 0))
                    {
                        sqlCommand = string.Format("SELECT attributeObjectId from vw_tenant where ObjectId ='{0}' and attributeType=5",
                        GlobalItems.CurrentTenantObjectId);
                    }

                    if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 2))
                    {
                        sqlCommand = string.Format("Select attributeObjectId from vw_tenantAttributeMapping where tenantObjectId='{0}' and attributeType=5",
                        GlobalItems.CurrentTenantObjectId);
                    }


                    // The result is compared with the matched rule's search space as a plain
                    // string.
                    sTenantPartitionObjectId = GlobalItems.CurrentConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(sqlCommand, false);

                    // String.Equals is case-sensitive here, so ids that differ only in letter case
                    // count as a mismatch and give Conflict.
                    if (!pOverwriteSearchSpace.Equals(sTenantPartitionObjectId))
                    {
                        return MatchType.Conflict;
                    }
                }

                // Reached either outside tenant modes or when the tenant search space matched.
                return MatchType.FullMatch;
            }

            return MatchType.NoMatch;
        }

        

        /// <summary>
        /// Check for a conflict in the access database
        /// </summary>
        /// <param name="pDisplayName">name of the object to lock</param>
        /// <param name="pExcludeObjectId">the object id to exclude from conflict match</param>
        /// <param name="strError">the long string describing the details of the conflict</param>
        /// <param name="strShortError">the short string repeating the name of the exception</param>
        /// <returns></returns>
        private bool ConflictsInAccessDatabase(string pDisplayName, string pExcludeObjectId, out string strError, out string strShortError)
        {
            strError = "";
            strShortError = "";
            string strDummy;

            // Looks only at rules marked Selected in the backup copy, apart from pExcludeObjectId.
            // The DisplayName values there are the ones UpdateBackupDataRecord has already
            // rewritten.
            strDummy = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM CUC_RoutingRules WHERE Selected=true AND ObjectId <> ? AND DisplayName=?", true, "",
                                                                                pExcludeObjectId, pDisplayName);

            // A non-empty result means another selected rule already uses the name. Both messages
            // are filled and true is returned.
            if (strDummy.Length > 0)
            {
                strError = "The display name conflicts with another interview handler set to be restored from backup";
                strShortError = "Display name of another interview handler set to be restored";
                return true;
            }

            return false;
        }


        

        /// <summary>
        /// Add a handler to the grid (taking into account the state of what will happen with the object
        /// </summary>
        /// <param name="pObjectId">the object id of the existing object</param>
        /// <param name="pName">the display name of the existing object</param>
        /// <param name="pSearchSpaceObjectId">the search space of the object</param>
        /// <param name="pConnectionObjectId">the conversion object id</param>
        /// <param name="pConnectionDisplayName">the conversion display name</param>
        /// <param name="pConnectionSearchSpaceObjectId">the conversion search space</param>
        /// <param name="pOverwriteDescription">description of the item being overwritten</param>
        /// <param name="pMatchType">created new, conflict, or overwrite existing</param>
        private void AddHandlerToGrid(string pObjectId, string pName, string pSearchSpaceObjectId, string pConnectionObjectId, string pConnectionDisplayName, string pConnectionSearchSpaceObjectId, string pOverwriteDescription, MatchType pMatchType)
        {
            try
            {
                // Rows.Add with no values appends an empty row at once, and the columns are then
                // set one by one.
                DataRow drAddRow = _dataTable.Rows.Add();

                drAddRow[TableColumnNames.DisplayName.ToString()] = pName;
                drAddRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
                drAddRow[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
                drAddRow[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
                drAddRow[TableColumnNames.RemoteSearchSpaceObjectId.ToString()] = pConnectionSearchSpaceObjectId;
                drAddRow[TableColumnNames.SearchSpaceObjectId.ToString()] = pSearchSpaceObjectId;

                // The row's state and status text follow the match. NoMatch gives CreateNew with a
                // bare "[CREATE NEW]", and the other two states append pOverwriteDescription after
                // their tag.
                if (pMatchType == MatchType.NoMatch)
                {
                    drAddRow[TableColumnNames.HandlerState.ToString()] = RowState.CreateNew;
                    drAddRow[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                }
                else if (pMatchType == MatchType.Conflict)
                {
                    drAddRow[TableColumnNames.HandlerState.ToString()] = RowState.Conflict;
                    drAddRow[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription;
                }
                else
                {
                    drAddRow[TableColumnNames.HandlerState.ToString()] = RowState.OverwriteExisting;
                    drAddRow[TableColumnNames.Status.ToString()] = "[OVERWRITE] " + pOverwriteDescription;
                }


            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so one failing rule does not stop the
                // loading loop in BackgroundLoadData.
                Calranex.Utility.Logger.Log("(error) adding interviewer to grid, name=" + pName + ", Name=" + pName + "\r\nerror=" + ex.Message, true, true, false, false, true, false, false);
                // Stops in the debugger only when one is attached; otherwise the log entry is the
                // only trace.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }
        }

        /// <summary>
        /// Change the controls depending on what the user selects
        /// </summary>
        private void UpdateObjectInputControls()
        {
            // The name box and the search space combo are editable only for Create New, and the
            // Select button works only for Overwrite. In Conflict state, none of the inputs can be
            // used.
            textNewDisplayName.Enabled = (radioStateCreateNew.Checked == true);
            comboNewSearchSpace.Enabled = (radioStateCreateNew.Checked == true);
            buttonSelectItemToOverwrite.Enabled = (radioStateOverwriteExisting.Checked == true);

            //pre-fill the name if necessary
            if (radioStateCreateNew.Checked == true)
            {
                // Without a current row there is nothing to prefill from.
                if (dataGridView.CurrentRow == null) return;
                // Prefilling fires TextChanged, which enables Save. That is why
                // DataGridView_SelectionChanged disables Save again at its end.
                textNewDisplayName.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
            }
        }

        /// <summary>
        /// Check for any conflicts with the user objects.  Confirm they have answered each one before proceeding.
        /// </summary>
        /// <returns></returns>
        public override bool OKToProceed()
        {
            // An enabled Save button is how the page marks unsaved edits on the current row.
            if (buttonSave.Enabled == true)
            {
                if (System.Windows.Forms.MessageBox.Show("There are unsaved edits - press 'NO' to discard the changes and move to the next page or press 'YES' to save the changes first",
                                                         "Save Pending Changes?",
                                                         System.Windows.Forms.MessageBoxButtons.YesNo,
                                                         System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    // A save that fails validation or finds a conflict returns early and leaves
                    // Save enabled, so the page stays put.
                    ButtonSave_Click(this, new System.EventArgs());
                    if (buttonSave.Enabled == true) return false;
                }
                else
                {
                    //discard the edits and move on
                    DataGridView_SelectionChanged(this, new System.EventArgs());
                    // DataGridView_SelectionChanged has just reloaded the controls from the row,
                    // and that reload can itself re-enable Save through TextChanged. It is
                    // therefore switched off again here.
                    buttonSave.Enabled = false;
                }
            }

            //make sure there are no conflicts

            foreach (System.Windows.Forms.DataGridViewRow dgRow in dataGridView.Rows)
            {
                // The first row still in Conflict is selected and blocks the move. The user
                // resolves it by saving a new name or by selecting an object to overwrite.
                if (dgRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                {
                    dataGridView.CurrentCell = dgRow.Cells[0];
                    System.Windows.Forms.MessageBox.Show("You must resolve all conflicts before proceeding");
                    return false;
                }
            }

            //process the conflict resolution selects
            {
                // The same splash-and-poll pattern as ReloadData, with the backup database writes
                // done on a worker task.
                var oSplashScreen = new Calranex.Utility.FrmSplashScreen();
                oSplashScreen.SplashLabelText = "Updating Data";
                this.UseWaitCursor = true;

                oSplashScreen.Shown += (a, e) =>
                {
                    // Runs only after every conflict has been cleared, so each row written carries
                    // either CreateNew or OverwriteExisting.
                    var updateTask = System.Threading.Tasks.Task.Factory.StartNew(() => BackgroundUpdateOfBackupDb());

                    while (!updateTask.Wait(50))
                    {
                        System.Windows.Forms.Application.DoEvents();
                    }

                    oSplashScreen.Close();
                    this.UseWaitCursor = false;
                } ;
                oSplashScreen.ShowDialog(this);
            }

            // Reached only after the backup database update task has finished and the splash has
            // closed.
            return true;
        }

        /// <summary>
        /// Background function to update the backup database values for the new mapping values
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            // Writes every row, whatever its state. CreateNew rows write an empty NewObjectId
            // together with their chosen search space and name.
            foreach (DataRow row in _dataTable.Rows)
            {
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(), row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                                            row[TableColumnNames.RemoteSearchSpaceObjectId.ToString()].ToString(), row[TableColumnNames.DisplayName.ToString()].ToString());
            }
        }

        /// <summary>
        /// Update the backup data to support the update
        /// </summary>
        /// <param name="pMdbObjectId">the object id in backup mdb</param>
        /// <param name="pCxnObjectId">the new object id</param>
        /// <param name="pNewSearchSpaceObjectId">the new search space </param>
        /// <param name="pDisplayName">the new display name</param>
        private void UpdateBackupDataRecord(string pMdbObjectId, string pCxnObjectId, string pNewSearchSpaceObjectId, string pDisplayName)
        {
            // The ? placeholders are positional, so the argument order must stay NewObjectId,
            // NewSearchSpaceObjectID, DisplayName, then ObjectId. DisplayName is overwritten with
            // the row's current name.
            if (DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CUC_RoutingRules SET NewObjectId=?, NewSearchSpaceObjectID=?,  DisplayName=? WHERE ObjectId=?",
                                                                 pCxnObjectId, pNewSearchSpaceObjectId, pDisplayName, pMdbObjectId) == false)
            {
                // A failed update is only logged; the caller carries on.
                Calranex.Utility.Logger.Log("(error) updating the MDB backup file in UpdateBackupDataRecord on FormConflictResolutionRoutingRules.cs", true, true, false, false);
            }
        }


        #region Event Handler

        /// <summary>
        /// Start the page
        /// </summary>
        private void FormConflictResolutionRoutingRules_Load(object sender, System.EventArgs e)
        {
            Calranex.Utility.Logger.Log("Entering FormConflictResolutionRoutingRules", true, true, false, false);
            // Creates the table before VisibleChanged or any button handler can use it.
            InitalizeDataTable();
        }

        private void FormConflictResolutionRoutingRules_VisibleChanged(object sender, System.EventArgs e)
        {
            // Hiding the page must not trigger a load.
            if (Visible == false) return;

            //we only try to load the first time
            if (_dataTable.Rows.Count > 0) return;

            // With nothing selected on the previous page, loading is skipped and the Shown handler
            // moves past the page.
            if (FormChooseRoutingRules.Default.IsAtLeastOneItemSelectedForRestore() == false) return;

            // Reached only when the page is visible, the table is empty and at least one rule is
            // selected.
            ReloadData();
        }

        /// <summary>
        /// Fires when the page is shown.  Skips the page if nothing is selected for restore.
        /// </summary>
        private void FormConflictResolutionRoutingRules_Shown(object sender, System.EventArgs e)
        {
            // A freshly shown page starts with no pending edits.
            buttonSave.Enabled = false;

            if (FormChooseRoutingRules.Default.IsAtLeastOneItemSelectedForRestore() == false)
            {
                // Skips straight to the next page when there is nothing to resolve.
                ButtonNext_Click(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Back button was clicked.  Clear out the existing datatable.  This will prompt it to reload next time around.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, System.EventArgs e)
        {
            // Emptying the table makes VisibleChanged reload it when the page is shown again, so a
            // changed selection on the previous page is picked up.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        /// <summary>
        /// Save button was clicked
        /// </summary>
        private void ButtonSave_Click(object sender, System.EventArgs e)
        {
            // The data row is taken once and written in one edit: a changed name re-sorts the
            // grid, and CurrentRow then names another row.
            var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;
            // The trimmed text is written back to the box, so a name such as "  Main  " is saved
            // and checked as "Main". A name of only spaces becomes blank and is rejected.
            textNewDisplayName.Text = textNewDisplayName.Text.Trim();

            if (string.IsNullOrEmpty(textNewDisplayName.Text))
            {
                System.Windows.Forms.MessageBox.Show("Name cannot be blank");
                return;
            }

            string strMatchDescription;
            string strOverwriteOid;
            string strOverwriteDisplayName;
            string strOverwriteSearchSpace;
            // The search space is read before any checks. The access backup copy is checked first,
            // then the destination server, and the row is changed only if both report no conflict.
            string strSearchSpaceObjectId=ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboNewSearchSpace);
            
            //check for a conflict of the Display Name in the access mdb.  Abort on failure.
            if (ConflictsInAccessDatabase(textNewDisplayName.Text, _currentlySelectedObjectId, out strMatchDescription, out strOverwriteDisplayName) == true)
            {
                // strMatchDescription carries the long text from ConflictsInAccessDatabase. The
                // short text lands in strOverwriteDisplayName, which is reused as a scratch
                // variable.
                System.Windows.Forms.MessageBox.Show("The name or extension conflict with another object set to be restored:" + strMatchDescription);
                return;
            }


            //check for a conflict in the connection database.  If none is found, set the row to create new
            if (ConflictsInConnectionDatabase(textNewDisplayName.Text, out strMatchDescription, out strOverwriteOid,
                                              out strOverwriteDisplayName, out strOverwriteSearchSpace) == MatchType.NoMatch)
            {
                row.BeginEdit();
                // Clearing the remote id and name turns any earlier overwrite choice into Create
                // New for this row.
                row[TableColumnNames.RemoteObjectId.ToString()] = "";
                row[TableColumnNames.RemoteDisplayName.ToString()] = "";
                row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;
                row[TableColumnNames.RemoteSearchSpaceObjectId.ToString()] = strSearchSpaceObjectId;
                row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                row[TableColumnNames.HandlerState.ToString()] = RowState.CreateNew;
                row.EndEdit();
                // Save is switched off before the controls are reloaded from the row, which clears
                // the pending-edit state.
                buttonSave.Enabled = false;
                DataGridView_SelectionChanged(this, new System.EventArgs());

                //update the HDD backup table
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(),
                                       row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                                       row[TableColumnNames.RemoteSearchSpaceObjectId.ToString()].ToString(),
                                       row[TableColumnNames.DisplayName.ToString()].ToString());

                // The backup copy is updated straight away, so the next ConflictsInAccessDatabase
                // call sees the new name.
                return;
            }

            // Reached for Conflict, FullMatch or a failed lookup. The row is left unchanged and
            // Save stays enabled, so a name that already exists on the server can only be handled
            // with Overwrite.
            System.Windows.Forms.MessageBox.Show("The name or extension conflict with another object in the system:" + strMatchDescription);
        }

        /// <summary>
        /// The selection has changed on the dataGrid
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, System.EventArgs e)
        {
            // MultiSelect is off, so at most one selected row is read below.
            if (dataGridView.SelectedRows.Count < 1) return;

            // During ReloadData the grid is unbound, and the handler must not read cells from a
            // table that is being refilled.
            if (dataGridView.DataSource == null) return;

            buttonSave.Enabled = false;

            //update the radio buttons
            var foo = dataGridView.SelectedRows[0];
            // Remembered so that ButtonSave_Click can exclude this row from the backup name check.
            _currentlySelectedObjectId = foo.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();

            RowState rs;
            string rowState = foo.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString();

            // Parsing ignores case and accepts either the enum name or its number. Text that
            // parses to neither is logged and leaves the controls as they were.
            if (!Enum.TryParse(rowState, true, out rs))
            {
                Calranex.Utility.Logger.Log("(error) parsing handler state in dataGridView_SelectionChanged on FormConflictResolutionRoutingRules.cs:" + rowState, true, true, false, false, true, false, false);
                return;
            }

            // Setting a radio button fires CheckedChanged and then UpdateObjectInputControls,
            // which enables or disables the matching inputs.
            switch (rs)
            {
                case RowState.Conflict:
                case RowState.CreateNew:
                    //select "create new" radio button
                    if (rs == RowState.Conflict)
                    {
                        // The In Conflict radio is disabled in the designer, so only this code
                        // ever checks it.
                        radioStateInConflict.Checked = true;
                    }
                    else
                    {
                        radioStateCreateNew.Checked = true;
                    }

                    //show the display name in the text box
                    textNewDisplayName.Text = foo.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();

                    //get the search space cell object id and display name
                    string strSearchSpaceObjectId = foo.Cells[TableColumnNames.RemoteSearchSpaceObjectId.ToString()].Value.ToString();

                    // Falls back first to the mapped id of the row's SearchSpaceObjectId column,
                    // and then to the page default when no mapping exists.
                    if (string.IsNullOrEmpty(strSearchSpaceObjectId))
                    {
                        //fallback #1, get the backup search space from the db
                        if (DirectoryBackupDatabaseFunctions.GetNewObjectId(foo.Cells[TableColumnNames.SearchSpaceObjectId.ToString()].Value.ToString(), Calranex.Utility.UnityObjectType.Searchspace, out strSearchSpaceObjectId, true) == false)
                        {
                            //fallback #2, use the default search space
                            strSearchSpaceObjectId = _defaultSearchSpaceObjectId;
                        }
                    }

                    // Selecting the combo item fires SelectedIndexChanged, which enables Save.
                    // Save is reset to disabled at the end of this method.
                    ConnectionAdoNetDatabaseFunctions.SetSelectedComboBoxItemById(comboNewSearchSpace, strSearchSpaceObjectId);

                    //clear the other text boxes
                    textOverwriteDisplayName.Text = "";
                    textOverwritePartition.Text = "";
                    break;

                case RowState.OverwriteExisting:
                    //select "overwrite existing" radio button
                    radioStateOverwriteExisting.Checked = true;

                    //show the overwrite values in the text box
                    textOverwriteDisplayName.Text = foo.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
                    // The partition box shows the combo's display name for the remote search space
                    // id, so it depends on the combo having been filled by ReloadData.
                    textOverwritePartition.Text = ConnectionAdoNetDatabaseFunctions.GetComboBoxDisplayNameByItemId(comboNewSearchSpace, foo.Cells[TableColumnNames.RemoteSearchSpaceObjectId.ToString()].Value.ToString());

                    //clear the other text boxes
                    textNewDisplayName.Text = "";

                    break;
                // Unreachable for the three defined states; any other parsed value is logged and
                // the method returns.
                default:
                    Calranex.Utility.Logger.Log("(error) invalid handler state encountered in dataGridView_SelectionChanged on FormConflictResolutionRoutingRules.cs:" + rowState, true, true, false, false, true, false, false);
                    return;
            }

            // Undoes the Save enabling triggered by the programmatic text and combo changes above,
            // so only user edits count as pending.
            buttonSave.Enabled = false;
        }

        /// <summary>
        /// Colorize the rows depending on what they are
        /// </summary>
        private void DataGridView_CellFormatting(object sender, System.Windows.Forms.DataGridViewCellFormattingEventArgs e)
        {
            try
            {
            // The colour is set on the whole row, so handling only the first column's formatting
            // call is enough to colour each row once per pass.
            if (e.ColumnIndex == 0)
            {
                System.Windows.Forms.DataGridViewRow dgRow = dataGridView.Rows[e.RowIndex];

                if (dgRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                {
                    // Conflict rows are tomato, OverwriteExisting rows are yellow, and anything
                    // else, meaning CreateNew, is medium sea green.
                    dgRow.DefaultCellStyle.BackColor = System.Drawing.Color.Tomato;
                }
                else if (dgRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(RowState.OverwriteExisting.ToString()))
                {
                    dgRow.DefaultCellStyle.BackColor = System.Drawing.Color.Yellow;
                }
                else
                {
                    dgRow.DefaultCellStyle.BackColor = System.Drawing.Color.MediumSeaGreen;
                }
            }
            }
            catch (Exception Ex)
            {
                // Formatting errors, such as an empty state cell while a row is being filled, go
                // to the console only, so painting carries on.
                Console.WriteLine(Ex);
            }
        }

         /// <summary>
        /// Refresh button was clicked
        /// </summary>
        private void ButtonRefresh_Click(object sender, System.EventArgs e)
        {
            // Throws away all row choices and rebuilds them from the backup copy and the
            // destination server.
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// One of the radio buttons was clicked
        /// </summary>
        private void RadioStateInConflict_CheckedChanged(object sender, System.EventArgs e)
        {
            // All three radio buttons share this handler, so any state change refreshes which
            // inputs are enabled.
            UpdateObjectInputControls();
        }

        /// <summary>
        /// Select button was clicked
        /// </summary>
        private void ButtonSelectItemToOverwrite_Click(object sender, System.EventArgs e)
        {
            // Opens a picker limited to routing rules on the destination server.
            using (FrmSelectObjectFromConnection frm = new FrmSelectObjectFromConnection(SearchObjectType.routingrule))
            {
                // Cancelling leaves the current row untouched.
                if (frm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel) return;

                // The status shows the target name, plus its extension when the picker returned
                // one, for example "[OVERWRITE] Sales x200".
                string oname = string.Format("[OVERWRITE] {0}", frm.TargetDisplayName);

                if (string.IsNullOrEmpty(frm.TargetDtmfAccessId) == false)
                {
                    oname = oname + " x" + frm.TargetDtmfAccessId;
                }

                // Writing through the grid cells updates the bound table row, which GetMappings
                // and BackgroundUpdateOfBackupDb later read.
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = frm.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = frm.TargetDisplayName;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteSearchSpaceObjectId.ToString()].Value = frm.TargetSerachSpaceObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value = oname;
                // Marks the row as resolved, so OKToProceed no longer stops on it and the row
                // turns yellow.
                dataGridView.CurrentRow.Cells[TableColumnNames.HandlerState.ToString()].Value = RowState.OverwriteExisting;
                // Reloads the edit controls from the updated row and resets Save.
                DataGridView_SelectionChanged(this, new System.EventArgs());
            }
        }



        /// <summary>
        /// Any form of editing input fires this
        /// </summary>
        private void TextNewExtension_TextChanged(object sender, System.EventArgs e)
        {
            // Typing in the name box counts as a pending edit.
            buttonSave.Enabled = true;
        }

        /// <summary>
        /// Any selection input fires this
        /// </summary>
        private void ComboNewPartition_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Choosing another search space counts as a pending edit.
            buttonSave.Enabled = true;
        }

        /// <summary>
        /// Prevent row changes with pending edits
        /// </summary>
        private void DataGridView_RowValidating(object sender, System.Windows.Forms.DataGridViewCellCancelEventArgs e)
        {
            // Only row changes made while the grid has focus are questioned; programmatic moves
            // with the focus elsewhere pass through.
            if (dataGridView.ContainsFocus == false) return;
            // With no pending edits, the row change goes ahead.
            if (buttonSave.Enabled == false) return;

            if (System.Windows.Forms.MessageBox.Show("There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save these or press 'no' to discard the edits and move rows",
                                                     "Save Pending Edits?",
                                                     System.Windows.Forms.MessageBoxButtons.YesNo,
                                                     System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                // Yes keeps the current row so the edits can still be saved. No lets the move
                // happen, and DataGridView_SelectionChanged then reloads the controls, which
                // discards the edits.
                e.Cancel = true;
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The grid is read-only, selects full rows and allows one selection,
        /// which the selection handler relies on. The name box is limited to 64 characters, and the
        /// In Conflict radio starts disabled so the user cannot pick it.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpUpdateBox = new System.Windows.Forms.GroupBox();
            this.textOverwritePartition = new System.Windows.Forms.TextBox();
            this.buttonSelectItemToOverwrite = new System.Windows.Forms.Button();
            this.labelOverwriteSearchSpace = new System.Windows.Forms.Label();
            this.textOverwriteDisplayName = new System.Windows.Forms.TextBox();
            this.labelOverwriteDisplayName = new System.Windows.Forms.Label();
            this.buttonSave = new System.Windows.Forms.Button();
            this.buttonRefresh = new System.Windows.Forms.Button();
            this.comboNewSearchSpace = new System.Windows.Forms.ComboBox();
            this.labelNewSearchSpace = new System.Windows.Forms.Label();
            this.textNewDisplayName = new System.Windows.Forms.TextBox();
            this.labelNewDisplayName = new System.Windows.Forms.Label();
            this.radioStateOverwriteExisting = new System.Windows.Forms.RadioButton();
            this.radioStateCreateNew = new System.Windows.Forms.RadioButton();
            this.radioStateInConflict = new System.Windows.Forms.RadioButton();
            this.dataGridView = new CustomDataGridView();
            this.grpUpdateBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // grpUpdateBox
            // 
            this.grpUpdateBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.grpUpdateBox.Controls.Add(this.textOverwritePartition);
            this.grpUpdateBox.Controls.Add(this.buttonSelectItemToOverwrite);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteSearchSpace);
            this.grpUpdateBox.Controls.Add(this.textOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.buttonSave);
            this.grpUpdateBox.Controls.Add(this.buttonRefresh);
            this.grpUpdateBox.Controls.Add(this.comboNewSearchSpace);
            this.grpUpdateBox.Controls.Add(this.labelNewSearchSpace);
            this.grpUpdateBox.Controls.Add(this.textNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.radioStateOverwriteExisting);
            this.grpUpdateBox.Controls.Add(this.radioStateCreateNew);
            this.grpUpdateBox.Controls.Add(this.radioStateInConflict);
            this.grpUpdateBox.Location = new System.Drawing.Point(12, 328);
            this.grpUpdateBox.Name = "grpUpdateBox";
            this.grpUpdateBox.Size = new System.Drawing.Size(806, 198);
            this.grpUpdateBox.TabIndex = 89;
            this.grpUpdateBox.TabStop = false;
            this.grpUpdateBox.Text = "Update";
            // 
            // textOverwritePartition
            // 
            this.textOverwritePartition.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textOverwritePartition.Location = new System.Drawing.Point(131, 144);
            this.textOverwritePartition.Name = "textOverwritePartition";
            this.textOverwritePartition.ReadOnly = true;
            this.textOverwritePartition.Size = new System.Drawing.Size(579, 20);
            this.textOverwritePartition.TabIndex = 95;
            this.textOverwritePartition.TabStop = false;
            // 
            // buttonSelectItemToOverwrite
            // 
            this.buttonSelectItemToOverwrite.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelectItemToOverwrite.Image = Resources.binoculars_32;
            this.buttonSelectItemToOverwrite.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSelectItemToOverwrite.Location = new System.Drawing.Point(716, 147);
            this.buttonSelectItemToOverwrite.Name = "buttonSelectItemToOverwrite";
            this.buttonSelectItemToOverwrite.Size = new System.Drawing.Size(84, 35);
            this.buttonSelectItemToOverwrite.TabIndex = 94;
            this.buttonSelectItemToOverwrite.Text = "Select      ";
            this.buttonSelectItemToOverwrite.UseVisualStyleBackColor = true;
            this.buttonSelectItemToOverwrite.Click += new System.EventHandler(this.ButtonSelectItemToOverwrite_Click);
            // 
            // labelOverwriteSearchSpace
            // 
            this.labelOverwriteSearchSpace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelOverwriteSearchSpace.AutoSize = true;
            this.labelOverwriteSearchSpace.Location = new System.Drawing.Point(43, 151);
            this.labelOverwriteSearchSpace.Name = "labelOverwriteSearchSpace";
            this.labelOverwriteSearchSpace.Size = new System.Drawing.Size(82, 13);
            this.labelOverwriteSearchSpace.TabIndex = 92;
            this.labelOverwriteSearchSpace.Text = "in searchspace:";
            // 
            // textOverwriteDisplayName
            // 
            this.textOverwriteDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textOverwriteDisplayName.Location = new System.Drawing.Point(131, 171);
            this.textOverwriteDisplayName.Name = "textOverwriteDisplayName";
            this.textOverwriteDisplayName.ReadOnly = true;
            this.textOverwriteDisplayName.Size = new System.Drawing.Size(579, 20);
            this.textOverwriteDisplayName.TabIndex = 91;
            this.textOverwriteDisplayName.TabStop = false;
            // 
            // labelOverwriteDisplayName
            // 
            this.labelOverwriteDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelOverwriteDisplayName.AutoSize = true;
            this.labelOverwriteDisplayName.Location = new System.Drawing.Point(50, 174);
            this.labelOverwriteDisplayName.Name = "labelOverwriteDisplayName";
            this.labelOverwriteDisplayName.Size = new System.Drawing.Size(75, 13);
            this.labelOverwriteDisplayName.TabIndex = 89;
            this.labelOverwriteDisplayName.Text = "Display Name:";
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSave.Enabled = false;
            this.buttonSave.Image = Resources.diskette_32;
            this.buttonSave.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSave.Location = new System.Drawing.Point(716, 12);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new System.Drawing.Size(84, 35);
            this.buttonSave.TabIndex = 87;
            this.buttonSave.Text = "&Save    ";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonRefresh.Image = Resources.refresh_24;
            this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new System.Drawing.Point(626, 12);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
            this.buttonRefresh.TabIndex = 86;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
            // 
            // comboNewSearchSpace
            // 
            this.comboNewSearchSpace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.comboNewSearchSpace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboNewSearchSpace.FormattingEnabled = true;
            this.comboNewSearchSpace.Location = new System.Drawing.Point(131, 63);
            this.comboNewSearchSpace.Name = "comboNewSearchSpace";
            this.comboNewSearchSpace.Size = new System.Drawing.Size(579, 21);
            this.comboNewSearchSpace.TabIndex = 8;
            this.comboNewSearchSpace.SelectedIndexChanged += new System.EventHandler(this.ComboNewPartition_SelectedIndexChanged);
            // 
            // labelNewSearchSpace
            // 
            this.labelNewSearchSpace.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewSearchSpace.AutoSize = true;
            this.labelNewSearchSpace.Location = new System.Drawing.Point(40, 71);
            this.labelNewSearchSpace.Name = "labelNewSearchSpace";
            this.labelNewSearchSpace.Size = new System.Drawing.Size(85, 13);
            this.labelNewSearchSpace.TabIndex = 7;
            this.labelNewSearchSpace.Text = "in search space:";
            // 
            // textNewDisplayName
            // 
            this.textNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.textNewDisplayName.Location = new System.Drawing.Point(131, 95);
            this.textNewDisplayName.MaxLength = 64;
            this.textNewDisplayName.Name = "textNewDisplayName";
            this.textNewDisplayName.Size = new System.Drawing.Size(579, 20);
            this.textNewDisplayName.TabIndex = 6;
            this.textNewDisplayName.TextChanged += new System.EventHandler(this.TextNewExtension_TextChanged);
            // 
            // labelNewDisplayName
            // 
            this.labelNewDisplayName.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.labelNewDisplayName.AutoSize = true;
            this.labelNewDisplayName.Location = new System.Drawing.Point(50, 98);
            this.labelNewDisplayName.Name = "labelNewDisplayName";
            this.labelNewDisplayName.Size = new System.Drawing.Size(75, 13);
            this.labelNewDisplayName.TabIndex = 4;
            this.labelNewDisplayName.Text = "Display Name:";
            // 
            // radioStateOverwriteExisting
            // 
            this.radioStateOverwriteExisting.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioStateOverwriteExisting.AutoSize = true;
            this.radioStateOverwriteExisting.Location = new System.Drawing.Point(6, 121);
            this.radioStateOverwriteExisting.Name = "radioStateOverwriteExisting";
            this.radioStateOverwriteExisting.Size = new System.Drawing.Size(296, 17);
            this.radioStateOverwriteExisting.TabIndex = 2;
            this.radioStateOverwriteExisting.TabStop = true;
            this.radioStateOverwriteExisting.Text = "Overwrite an existing routing rule on the voice mail system";
            this.radioStateOverwriteExisting.UseVisualStyleBackColor = true;
            this.radioStateOverwriteExisting.CheckedChanged += new System.EventHandler(this.RadioStateInConflict_CheckedChanged);
            // 
            // radioStateCreateNew
            // 
            this.radioStateCreateNew.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioStateCreateNew.AutoSize = true;
            this.radioStateCreateNew.Location = new System.Drawing.Point(6, 44);
            this.radioStateCreateNew.Name = "radioStateCreateNew";
            this.radioStateCreateNew.Size = new System.Drawing.Size(157, 17);
            this.radioStateCreateNew.TabIndex = 1;
            this.radioStateCreateNew.TabStop = true;
            this.radioStateCreateNew.Text = "Create as a new routing rule";
            this.radioStateCreateNew.UseVisualStyleBackColor = true;
            this.radioStateCreateNew.CheckedChanged += new System.EventHandler(this.RadioStateInConflict_CheckedChanged);
            // 
            // radioStateInConflict
            // 
            this.radioStateInConflict.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.radioStateInConflict.AutoSize = true;
            this.radioStateInConflict.Enabled = false;
            this.radioStateInConflict.Location = new System.Drawing.Point(6, 21);
            this.radioStateInConflict.Name = "radioStateInConflict";
            this.radioStateInConflict.Size = new System.Drawing.Size(195, 17);
            this.radioStateInConflict.TabIndex = 0;
            this.radioStateInConflict.TabStop = true;
            this.radioStateInConflict.Text = "In conflict (must resolve to continue)";
            this.radioStateInConflict.UseVisualStyleBackColor = true;
            this.radioStateInConflict.CheckedChanged += new System.EventHandler(this.RadioStateInConflict_CheckedChanged);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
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
            this.dataGridView.Size = new System.Drawing.Size(806, 203);
            this.dataGridView.TabIndex = 88;
            this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.DataGridView_RowValidating);
            this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormConflictResolutionRoutingRules
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(830, 584);
            this.Controls.Add(this.grpUpdateBox);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormConflictResolutionRoutingRules";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormConflictResolutionRoutingRules_Load);
            this.Shown += new System.EventHandler(this.FormConflictResolutionRoutingRules_Shown);
            this.VisibleChanged += new System.EventHandler(this.FormConflictResolutionRoutingRules_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.grpUpdateBox, 0);
            this.grpUpdateBox.ResumeLayout(false);
            this.grpUpdateBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
