/*
 * Acts as a wizard page that lists the name lookup handlers chosen for restore, checks each one
 * against the destination Connection server for a name or extension clash, and lets the user
 * settle each row by creating a new handler or overwriting an existing one. When the page becomes
 * visible, ReloadData fills the partition list and then runs BackgroundLoadData on a task behind a
 * splash screen. BackgroundLoadData calls ConflictsInConnectionDatabase and AddHandlerToGrid for
 * every handler, filling the shared _dataTable that the grid is bound to. Selecting a row copies
 * it into the edit controls, and ButtonSave_Click re-checks the edits and writes them back.
 * OKToProceed refuses while edits are unsaved or conflicts remain, then writes every row to the
 * backup database.
 */
using Calranex.Utility;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormConflictResolutionDirectoryHandlers : FrmWizardPageBase
    {
        #region Public Support Methods

        // SINGLETON PATTERN IMPLEMENTATION

        // default instance holder
        private static FormConflictResolutionDirectoryHandlers _defaultInstance;

        // default instance (singleton)
        public static FormConflictResolutionDirectoryHandlers Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormConflictResolutionDirectoryHandlers();
                    // Hooking FormClosed lets DefaultInstance_FormClosed drop the reference, so
                    // the next read of Default builds a new form instead of handing back a closed
                    // one.
                    _defaultInstance.FormClosed += new FormClosedEventHandler(DefaultInstance_FormClosed);
                }
                return _defaultInstance;
            }
        }

        // used to tell the class that a new instance has to be created - needed for the singleton class
        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }
        #endregion

        #region CONSTRUCTOR SECTION

        public FormConflictResolutionDirectoryHandlers()
        {
            // This call is required by the designer.
            InitializeComponent();
            // Setting a minimum scroll size equal to the designed client height makes the page
            // scroll vertically rather than squeeze its layout when the window is shorter; a width
            // of 0 sets no horizontal minimum.
            AutoScrollMinSize = new Size(0, ClientSize.Height);
        }

        /// <summary>
        /// Builds one mapping for each row of _dataTable, in table order rather than the grid's
        /// sorted order. The Old fields come from the backup-side columns and the New fields from
        /// the Remote columns, so a create-new row yields an empty NewObjectId. It needs
        /// InitalizeDataTable to have run on Load.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> pMappings = new List<MappingObjectDetails>();
            foreach (DataRow pRow in _dataTable.Rows)
            {
                MappingObjectDetails pDetails = new MappingObjectDetails();
                pDetails.OldObjectId = pRow[TableColumnNames.ObjectId.ToString()].ToString();
                pDetails.OldObjectDescription = pRow[TableColumnNames.DisplayName.ToString()].ToString();
                pDetails.OldObjectExtension = pRow[TableColumnNames.DtmfAccessId.ToString()].ToString();
                pDetails.NewObjectId = pRow[TableColumnNames.RemoteObjectId.ToString()].ToString();
                pDetails.NewObjectDescription = pRow[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                pDetails.NewObjectPartitionObjectId = pRow[TableColumnNames.RemotePartitionObjectId.ToString()].ToString();
                pDetails.NewObjectExtension = pRow[TableColumnNames.RemoteDtmfAccessId.ToString()].ToString();
                pMappings.Add(pDetails);
            }
            return pMappings;
        }
        #endregion

        #region DATA HANDLER METHODS

        /// <summary>
        /// The member names double as the DataTable column names and so as the bound grid's column
        /// names, and their order sets the column order. Adding a member adds a string column
        /// automatically, but UpdateGridDisplay decides whether it is shown.
        /// </summary>
        private enum TableColumnNames
        {
            DtmfAccessId,
            DisplayName,
            Status,
            HandlerState,
            ObjectId,
            RemoteObjectId,
            PartitionObjectId,
            RemotePartitionObjectId,
            RemoteDisplayName,
            RemoteDtmfAccessId
        }
        /// <summary>
        /// Kept in the HandlerState column and compared as text against the member name, for
        /// example "Conflict". Any row still in Conflict makes OKToProceed refuse to move on.
        /// </summary>
        private enum RowState
        {
            Conflict = 1,
            CreateNew = 2,
            OverwriteExisting = 3
        }
        /// <summary>
        /// Returned by ConflictsInConnectionDatabase. AddHandlerToGrid maps NoMatch to CreateNew,
        /// Conflict to Conflict, and FullMatch, through its default branch, to OverwriteExisting.
        /// </summary>
        private enum MatchType
        {
            NoMatch,
            Conflict,
            FullMatch
        }
        /// <summary>
        /// Bound to the grid and filled by the background load task. Every row is written back to
        /// the backup database in OKToProceed.
        /// </summary>
        DataTable _dataTable;
        /// <summary>
        /// Partition taken from the templates page in ReloadData. SelectionChanged uses it for
        /// create-new rows whose partition column is empty.
        /// </summary>
        string _defaultPartitionObjectId;

        private void InitalizeDataTable()
        {
            if (_dataTable == null)
                _dataTable = new DataTable();
            else
                _dataTable.Clear();
            // Makes string comparisons in the table, such as sorting and filtering, ignore case.
            _dataTable.CaseSensitive = false;
            foreach (var pItem in Enum.GetNames(typeof(TableColumnNames)))
                _dataTable.Columns.Add(pItem, typeof(string));
        }

        /// <summary>
        /// Must run after DataSource is set, because the columns it looks up by name are the ones
        /// the grid generates from _dataTable. Only the Extension, Display Name and Status columns
        /// stay visible, and the rows end up sorted by display name, so the grid order can differ
        /// from the table order.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DtmfAccessId.ToString()].HeaderText = "Extension";
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
            dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemotePartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.PartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDtmfAccessId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.HandlerState.ToString()].Visible = false;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], System.ComponentModel.ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        private void ReloadData()
        {
            // clear the grid
            dataGridView.DataSource = null;

            // In the two tenant restore modes the partition list is limited to the partitions
            // whose ObjectId appears in the query's result set. Any other mode lists every
            // partition in vw_partition.
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                //Get the restricted list of partitions that can be mapped to ... if we are doing a UTC or Standalone to Tenant backup
                String pQuery = string.Empty;
                pQuery = GlobalItems.GetQureyForTenantPartition();
                // With no query the method logs and returns early, leaving the grid unbound with
                // DataSource null.
                if (string.IsNullOrEmpty(pQuery))
                {
                    Logger.Log("(error) empty sql query returned by GetQureyForTenantPartition in ReloadData on FormConflictResolutionDirectoryHandlers.cs. Please don't continue.", true, true, false, false, true);
                    return;
                }
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewPartition, "vw_partition", "Name", "ObjectId", false, "ObjectId IN " + pQuery, "", true);
            }
            else
            {
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewPartition, "vw_partition", "Name", "ObjectId");
            }

            // Read before the load starts, because it serves as the fallback partition inside
            // BackgroundLoadData.
            _defaultPartitionObjectId = FormChooseTemplates.Default.GetDirectoryHandlerPartitionObjectId;

            // load the searched item up on the connection server
            var pSplashScreen = new FrmSplashScreen();
            // The load runs on a pool task started only once the splash is showing. The handler
            // polls every 50 ms and pumps messages so the splash keeps painting, then closes the
            // splash, which ends the ShowDialog call below.
            pSplashScreen.Shown += delegate (object pSender, EventArgs pE)
            {
                Task pTask = Task.Factory.StartNew(() =>
                {
                    BackgroundLoadData(_defaultPartitionObjectId, pSplashScreen);
                });
                while (!pTask.Wait(50))
                    Application.DoEvents();
                //call is complete
                pSplashScreen.Close();
            };
            // ShowDialog blocks until the load is done, so the grid is rebound to _dataTable only
            // after the background task has finished filling it.
            pSplashScreen.ShowDialog(this);

            // load the searched item up on the connection server
            dataGridView.DataSource = _dataTable;

            // now fix the column order
            UpdateGridDisplay();
        }

        /// <summary>
        /// For each selected handler it settles the partition, checks for a clash there and adds
        /// one row. With three selected handlers the splash shows "Handler #1", "Handler #2" and
        /// "Handler #3" in turn.
        /// </summary>
        private void BackgroundLoadData(string pPartitionObjectId, FrmSplashScreen pSplash)
        {
            _dataTable.Clear();
            int pCount = 0;
            foreach (var pHandler in FormChooseDirectoryHandlers.Default.GetSelectedHandlers())
            {
                pCount++;
                pSplash.SplashLabelText = "Handler #" + pCount.ToString();

                // The source partition is read from the backup database. If it is empty, the
                // caller's default is used.
                var pOriginalPartitionObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT PartitionObjectID FROM NameLookupHandlers WHERE ObjectId=?", true, "", pHandler.ObjectId);
                if (string.IsNullOrEmpty(pOriginalPartitionObjectId))
                {
                    // there is no partition object ID, so the PG may not have been included.  Default to what is default
                    pOriginalPartitionObjectId = pPartitionObjectId;
                }
                else
                {
                    //make sure there is an actual partition on our destination system with that PrimaryLocationObjectId    IE its not set to All, or to a primary on source not defined on destination
                    string pNewPartitionObjectId;
                    // Maps the source partition to its destination counterpart. When no mapping
                    // exists, it falls back to the default partition.
                    if (DirectoryBackupDatabaseFunctions.GetNewObjectId(pOriginalPartitionObjectId, UnityObjectType.Partition, out pNewPartitionObjectId))
                    {
                        pOriginalPartitionObjectId = pNewPartitionObjectId;
                    }
                    else
                    {
                        //set it to something that might exist on the DestinationSystem...either the default system, or the one user selected
                        pOriginalPartitionObjectId = pPartitionObjectId;
                    }
                }

                string pOverwriteDescription, pOverwriteObjectId, pOverwriteDisplayName, pOverwriteExtension, pOverwritePartition;
                var pSearchResult = ConflictsInConnectionDatabase(pHandler.DisplayName, pHandler.DtmfAccessId, pOriginalPartitionObjectId, out pOverwriteDescription, out pOverwriteObjectId, out pOverwriteDisplayName, out pOverwriteExtension, out pOverwritePartition);
                // Only a FullMatch fills pOverwritePartition. On a Conflict it stays empty, so the
                // row's partition is blank, and SelectionChanged later shows
                // _defaultPartitionObjectId for it.
                if (pSearchResult != MatchType.NoMatch)
                {
                    //if we found a match then we need to use that on screen display value of the PI
                    pOriginalPartitionObjectId = pOverwritePartition;
                }
                AddHandlerToGrid(pHandler.ObjectId, pHandler.DtmfAccessId, pHandler.DisplayName, pOverwriteObjectId, pOverwriteDisplayName, pOverwriteExtension, pOriginalPartitionObjectId, pOverwriteDescription, pSearchResult);
            }
        }
        /// <summary>
        /// Looks for directory handlers in one partition whose display name matches, lowercasing
        /// both sides. A match with the same extension is a FullMatch, and a match on name only is
        /// a Conflict. With no name match, a non-empty extension already used in that partition is
        /// also a Conflict. All out strings start as "", so callers get empty values on NoMatch.
        /// </summary>
        private MatchType ConflictsInConnectionDatabase(string pName, string pDtmfAccessId, string pPartitionObjectId, out string pMatchDescription, out string pOverwriteObjectId, out string pOverwriteDisplayName, out string pOverwriteExtension, out string pOverwritePartition)
        {
            var pQuery = $@"Select ObjectId, DisplayName, DTMFAccessId, PartitionObjectID from vw_DirectoryHandler WHERE fn_tolower(displayname)::varchar(64) = '{StringExtensions.QuerySafe(pName).ToLower()}' and PartitionObjectId='{StringExtensions.QuerySafe(pPartitionObjectId)}'";
            var pTable = new DataTable();
            pOverwriteObjectId = "";
            pOverwriteDisplayName = "";
            pOverwriteExtension = "";
            pOverwritePartition = "";
            pMatchDescription = "";

            DbFetchResult pResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(pQuery, out pTable);
            // A failed lookup is reported as a Conflict carrying the error text, so the row blocks
            // OKToProceed instead of silently becoming a new handler.
            if (!pResult.Successful)
            {
                pMatchDescription = "(error) checking for name conflict in ConflictsInConnectionDatabase on FormConflcitResoltionDirectoryHandler.cs:" + pResult.ToString();
                Logger.Log(pMatchDescription, true, true, false, false);
                return MatchType.Conflict;
            }
            foreach (DataRow pRow in pTable.Rows)
            {
                // The extension comparison is exact and ordinal, and an empty extension equals an
                // empty one. Example: "Sales" x8000 against an existing "SALES" x8000 is a
                // FullMatch described as "Sales x8000".
                if (pRow["DTMFAccessId"].ToString().Equals(pDtmfAccessId))
                {
                    pMatchDescription = pName;
                    if (pDtmfAccessId.Length > 0) pMatchDescription += " x" + pDtmfAccessId;
                    pOverwriteExtension = pRow["DTMFAccessId"].ToString();
                    pOverwriteDisplayName = pRow["DisplayName"].ToString();
                    pOverwriteObjectId = pRow["ObjectId"].ToString();
                    pOverwritePartition = pRow["PartitionObjectId"].ToString();
                    return MatchType.FullMatch;
                }
            }
            // Name found but no row with the same extension. Example: "Sales" x8000 against
            // "SALES" x8001 gives "existing call handler named: Sales x 8001", built from the
            // first row returned.
            if (pTable.Rows.Count > 0)
            {
                pMatchDescription = string.Format("existing call handler named: {0}", pName);
                if (pTable.Rows[0]["DTMFAccessID"].ToString().Length > 0)
                    pMatchDescription += " x " + pTable.Rows[0]["DTMFAccessID"].ToString();
                return MatchType.Conflict;
            }

            //if we didn't find a matching name inside this partition. Then we need to double check if there is a dtmf access conflict
            //IE we want CallHandler SALES x8000 in PrimaryLocationA but CallHandler TACO x8000 already exists in PrimaryLocationA
            if (string.IsNullOrEmpty(pDtmfAccessId))
                return MatchType.NoMatch;  //if there is no Dtmf access to check we are done and there is no conflicting dtmf access

            // The description ExtensionExists returns replaces the out value and gets the prefix
            // "extension of ".
            if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.ExtensionExists(pDtmfAccessId, pPartitionObjectId, out pMatchDescription))
            {
                pMatchDescription = "extension of " + pMatchDescription;
                return MatchType.Conflict;
            }

            //if we didn't find a matching name or dtmf access, then we are good to go
            return MatchType.NoMatch;
        }

        /// <summary>
        /// Appends an empty row first and then fills it, setting HandlerState and the Status text
        /// shown in the grid from the match type. If an exception occurs, the row already appended
        /// stays in the table with whatever was set before the failure. The error is logged and,
        /// under a debugger, execution breaks.
        /// </summary>
        private void AddHandlerToGrid(string pObjectId, string pDtmfAccessId, string pName, string pConnectionObjectId,
            string pConnectionDisplayName, string pConnectionExtension, string pConnectionPartitionObjectId, string pOverwriteDescription, MatchType pMatchType)
        {
            try
            {
                DataRow pDataRow;
                pDataRow = _dataTable.Rows.Add();
                pDataRow[TableColumnNames.DisplayName.ToString()] = pName;
                pDataRow[TableColumnNames.DtmfAccessId.ToString()] = pDtmfAccessId;
                pDataRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
                pDataRow[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
                pDataRow[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
                pDataRow[TableColumnNames.RemoteDtmfAccessId.ToString()] = pConnectionExtension;
                pDataRow[TableColumnNames.RemotePartitionObjectId.ToString()] = pConnectionPartitionObjectId;
                switch (pMatchType)
                {
                    case MatchType.NoMatch:
                        pDataRow[TableColumnNames.HandlerState.ToString()] = RowState.CreateNew;
                        pDataRow[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                        break;
                    case MatchType.Conflict:
                        pDataRow[TableColumnNames.HandlerState.ToString()] = RowState.Conflict;
                        pDataRow[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription;
                        break;
                    default:
                        pDataRow[TableColumnNames.HandlerState.ToString()] = RowState.OverwriteExisting;
                        pDataRow[TableColumnNames.Status.ToString()] = "[OVERWRITE] " + pOverwriteDescription;
                        break;
                }
            }
            catch (Exception pE)
            {
                Logger.Log("(error) adding directory handler to grid, name=" + pName + ", Name=" + pName
                    + "\r\nerror=" + pE.Message, true, true, false, false, true);
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
            }
        }

        /**
         * @desctiption warn the user of unsaved records
         */
        public override bool OKToProceed()
        {
            // An enabled Save button is the page's marker for unsaved edits.
            if (buttonSave.Enabled)
            {
                var dlgResult = MessageBox.Show("There are unsaved edits - press 'NO' to discard the changes and move to the next page or press 'YES' to save the changes first",
                    "Save Pending Changes?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dlgResult == System.Windows.Forms.DialogResult.Yes)
                {
                    ButtonSave_Click(this, new EventArgs());
                    // If Save stays enabled after the attempt, because validation failed or a
                    // clash was found, the page does not advance.
                    if (buttonSave.Enabled) return false;
                }
                else
                {
                    // Reloading the controls from the selected row discards the typed values.
                    // Setting their text fires TextChanged, which re-enables Save, hence the
                    // explicit disable that follows.
                    DataGridView_SelectionChanged(this, new EventArgs());
                    buttonSave.Enabled = false;
                }
            }

            // Scans in the grid's display order and selects the first conflicting row so the user
            // lands on it.
            foreach (DataGridViewRow pRow in dataGridView.Rows)
            {
                if (pRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                {
                    dataGridView.CurrentCell = pRow.Cells[0];
                    MessageBox.Show("You must resolve all conflicts before proceeding");
                    return false;
                }
            }

            // Writes every row to the backup database using the same splash-and-poll pattern as
            // ReloadData. It returns true only after the dialog closes.
            var pSplashScreen = new FrmSplashScreen();
            pSplashScreen.SplashLabelText = "Updating Data";
            this.UseWaitCursor = true;
            pSplashScreen.Shown += new EventHandler
                (delegate (Object o, EventArgs a)
                {
                    Task pTask = Task.Factory.StartNew(() =>
                    {
                        BackgroundUpdateOfBackupDb();
                    });
                    while (!pTask.Wait(50))
                        Application.DoEvents();
                    //call is complete
                    pSplashScreen.Close();
                    this.UseWaitCursor = false;
                });
            pSplashScreen.ShowDialog(this);
            return true;
        }

        /// <summary>
        /// Writes each row whatever its state, so a create-new row stores an empty NewObjectId
        /// together with its chosen partition, extension and name.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            //migrate the selected items
            foreach (DataRow pRow in _dataTable.Rows)
            {
                //here we set the mdb NLH values for ObjectId, NewObjectID, NewPartitionID, ObjectDescription and OverwriteDescription to to case that we want
                UpdateBackupDataRecord(pRow[TableColumnNames.ObjectId.ToString()].ToString(), pRow[TableColumnNames.RemoteObjectId.ToString()].ToString(), pRow[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(), pRow[TableColumnNames.DtmfAccessId.ToString()].ToString(), pRow[TableColumnNames.DisplayName.ToString()].ToString());
            }
        }

        private void UpdateBackupDataRecord(string pMdbObjectId, string pCxnObjectId, string pNewPartitionObjectId, string pDtmfAccessId, string pDisplayName)
        {
            // The positional parameters follow the order of the ? markers, with the backup
            // ObjectId last as the key. A failure is only logged; the caller is not told.
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE NameLookupHandlers SET NewObjectId=?, NewPartitionObjectID=?, DTMFAccessId=?, DisplayName=? WHERE ObjectId=?",
                pCxnObjectId, pNewPartitionObjectId, pDtmfAccessId, pDisplayName, pMdbObjectId))
            {
                Logger.Log("(error) updating the MDB backup file in UpdateBackupDataRecord on FormConflictResolutionDirectoryHandlers.cs", true, true, false, false);
            }
        }

        private void FormConflictResolutionDirectoryHandlers_Load(object sender, EventArgs e)
        {
            // Load runs before the form first becomes visible, so the table and its columns exist
            // before VisibleChanged can call ReloadData.
            Logger.Log("Entering FormConflictResolutionDirectoryHandlers", true, true, false, false);
            InitalizeDataTable();
        }

        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Emptying the table makes the next VisibleChanged reload from scratch, because that
            // handler reloads only when the table has no rows.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // The data row is taken once and written in one edit: a changed name re-sorts the
            // grid, and CurrentRow then names another row.
            var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;
            // The trimmed text is written back into the box, and the blank check below applies to
            // the trimmed value.
            textNewDisplayName.Text = textNewDisplayName.Text.Trim();
            if (string.IsNullOrEmpty(textNewDisplayName.Text))
            {
                MessageBox.Show("Name cannot be blank");
                return;
            }
            textNewExtension.Text = textNewExtension.Text.Trim();
            // Leading '+' characters are allowed and every other character must be a digit, so
            // "+4408" passes and "12a" fails. An empty extension passes, because Any over no
            // characters is false.
            if (textNewExtension.Text.TrimStart(new[] { '+' }).Any(oChar => !char.IsDigit(oChar)))
            {
                MessageBox.Show("Only numbers allowed for extensions");
                return;
            }

            var pPartitionObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboNewPartition);
            string resultdescription;
            string resultobjectid;
            string resultdisplayname;
            string resultextension;
            string resultpartition;

            // Only NoMatch is accepted. A FullMatch refuses as well, so pointing a row at an
            // existing handler goes through the Select button.
            if (ConflictsInConnectionDatabase(textNewDisplayName.Text, textNewExtension.Text, pPartitionObjectId, out resultdescription, out resultobjectid, out resultdisplayname, out resultextension, out resultpartition) == MatchType.NoMatch)
            {
                // The row becomes a create-new row, so the Remote target fields are cleared and
                // only the new partition is kept.
                row.BeginEdit();
                row[TableColumnNames.RemoteObjectId.ToString()] = "";
                row[TableColumnNames.RemoteDisplayName.ToString()] = "";
                row[TableColumnNames.RemoteDtmfAccessId.ToString()] = "";
                row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;
                row[TableColumnNames.DtmfAccessId.ToString()] = textNewExtension.Text;
                row[TableColumnNames.RemotePartitionObjectId.ToString()] = pPartitionObjectId;
                row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                row[TableColumnNames.HandlerState.ToString()] = RowState.CreateNew;
                row.EndEdit();
                // Save is disabled first, then the controls are reloaded from the saved row so
                // they show exactly what was stored.
                buttonSave.Enabled = false;
                DataGridView_SelectionChanged(this, new EventArgs());

                // The backup record is updated at once, with an empty new object id.
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(),
                    "",
                    row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(),
                    row[TableColumnNames.DtmfAccessId.ToString()].ToString(),
                    row[TableColumnNames.DisplayName.ToString()].ToString());
            }
            else
            {
                MessageBox.Show("The name or extension conflict with another object in the system:" + resultdescription);
            }
        }

        //if we change the row display contents the update always resets
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Skips the handler when nothing is selected or while the grid is unbound, as happens
            // in ReloadData while the data is being reloaded.
            if (dataGridView.SelectedRows.Count < 1 || dataGridView.DataSource == null)
                return;

            buttonSave.Enabled = false;
            DataGridViewRow pRow = dataGridView.SelectedRows[0];
            RowState pState;

            string pRowState = pRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString();
            // The stored state is parsed by name, ignoring case.
            if (!Enum.TryParse(pRowState, true, out pState))
            {
                Logger.Log("(error) parsing handler state in dataGridView_SelectionChanged on FormConflictResolutionDirectoryHandler.cs:" + pRowState, true, true, false, false, true);
                return;
            }

            switch (pState)
            {
                case RowState.Conflict:
                    // Checking a radio fires its CheckedChanged, and UpdateObjectInputControls
                    // then enables only the matching inputs. In Conflict, none are enabled.
                    radioStateInConflict.Checked = true;
                    //do nothing else
                    break;
                case RowState.CreateNew:
                    radioStateCreateNew.Checked = true;
                    textNewDisplayName.Text = pRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                    textNewExtension.Text = pRow.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();
                    var pPartitionObjectId = pRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString();
                    // Rows that came back from a Conflict lookup have no partition, so the page
                    // default is shown instead.
                    if (string.IsNullOrEmpty(pPartitionObjectId))
                        pPartitionObjectId = _defaultPartitionObjectId;

                    ConnectionAdoNetDatabaseFunctions.SetSelectedComboBoxItemById(comboNewPartition, pPartitionObjectId);
                    textOverwriteDisplayName.Text = "";
                    textOverwriteExtension.Text = "";
                    textOverwritePartition.Text = "";
                    break;
                case RowState.OverwriteExisting:
                    radioStateOverwriteExisting.Checked = true;
                    textOverwriteDisplayName.Text = pRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
                    textOverwriteExtension.Text = pRow.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value.ToString();
                    // Shows the partition's name by looking up its id among the items loaded into
                    // comboNewPartition.
                    textOverwritePartition.Text = ConnectionAdoNetDatabaseFunctions.GetComboBoxDisplayNameByItemId(comboNewPartition, pRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString());
                    textNewDisplayName.Text = "";
                    textNewExtension.Text = "";
                    break;
                default:
                    Logger.Log("(error) invalid handler state encountered in dataGridView_SelectionChanged on FormConflictResolutionDirectoryHandler.cs:" + pRowState, true, true, false, false, true);
                    return;
            }
            // Needed because the Text assignments above fire TextChanged, which enables Save.
            buttonSave.Enabled = false;
        }

        private void FormConflictResolutionDirectoryHandlers_VisibleChanged(object sender, EventArgs e)
        {
            // Reloads only when the page becomes visible with an empty table and at least one
            // handler chosen for restore. Coming back to the page therefore keeps its rows and
            // edits.
            if (!Visible)
                return;
            if (_dataTable.Rows.Count > 0)
                return;
            if (!FormChooseDirectoryHandlers.Default.IsAtLeastOneItemSelectedForRestore())
                return;
            ReloadData();
        }

        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Handling only the first column sets each row's colour once per row: red (Tomato)
                // for a conflict, yellow for overwrite, and green (MediumSeaGreen) for create new.
                // Exceptions are written to the console and the cell keeps its current style.
                if (e.ColumnIndex == 0)
                {
                    var pRowCell = dataGridView.Rows[e.RowIndex];

                    if (pRowCell.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                    {
                        pRowCell.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else
                    {
                        if (pRowCell.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(RowState.OverwriteExisting.ToString()))
                        {
                            pRowCell.DefaultCellStyle.BackColor = Color.Yellow;
                        }
                        else
                        {
                            pRowCell.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                        }
                    }
                }
            }
            catch (Exception pE)
            {
                Console.WriteLine(pE);
            }
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // Discards every row, including edits not yet written to the backup database, and
            // reruns the full lookup.
            _dataTable.Clear();
            ReloadData();
        }

        private void RadioStateInConflict_CheckedChanged(object sender, EventArgs e)
        {
            UpdateObjectInputControls();
        }

        private void RadioStateCreateNew_CheckedChanged(object sender, EventArgs e)
        {
            UpdateObjectInputControls();
        }

        private void RadioStateOverwriteExisting_CheckedChanged(object sender, EventArgs e)
        {
            UpdateObjectInputControls();
        }

        /// <summary>
        /// The new-name, extension and partition inputs are enabled only for Create New, and the
        /// Select button only for Overwrite. In the designer the conflict radio is disabled, so the
        /// user leaves the conflict state by picking one of the other two. Switching to Create New
        /// copies the current row's name and extension into the text boxes, which enables Save
        /// through TextChanged.
        /// </summary>
        private void UpdateObjectInputControls()
        {
            textNewDisplayName.Enabled = radioStateCreateNew.Checked;
            textNewExtension.Enabled = radioStateCreateNew.Checked;
            comboNewPartition.Enabled = radioStateCreateNew.Checked;
            buttonSelectItemToOverwrite.Enabled = radioStateOverwriteExisting.Checked;
            if (radioStateCreateNew.Checked)
            {
                if (dataGridView.CurrentRow == null)
                    return;
                textNewDisplayName.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                textNewExtension.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();
            }
        }

        private void ButtonSelectItemToOverwrite_Click(object sender, EventArgs e)
        {
            using (var pForm = new FrmSelectObjectFromConnection(SearchObjectType.NameLookupHandler))
            {
                // Cancelling leaves the row untouched.
                if (pForm.ShowDialog() == System.Windows.Forms.DialogResult.Cancel)
                    return;   // if you choose cancel no need to do anything
                // Builds the status text, for example "[OVERWRITE] Main x100", leaving out the "
                // x" part when the target has no extension.
                var pStatus = string.Format("[OVERWRITE] {0}", pForm.TargetDisplayName);
                if (!string.IsNullOrEmpty(pForm.TargetDtmfAccessId))
                    pStatus += " x" + pForm.TargetDtmfAccessId;
                // The target is written through the bound cells into _dataTable. The backup record
                // is not updated here; OKToProceed writes every row.
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = pForm.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = pForm.TargetDisplayName;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value = pForm.TargetDtmfAccessId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value = pForm.TargetPartitionObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value = pStatus;
                dataGridView.CurrentRow.Cells[TableColumnNames.HandlerState.ToString()].Value = RowState.OverwriteExisting;
                DataGridView_SelectionChanged(this, new EventArgs());
            }
        }

        private void TextNewExtension_TextChanged(object sender, EventArgs e)
        {
            // Any change, including the text SelectionChanged sets in code, marks the page as
            // having unsaved edits.
            buttonSave.Enabled = true;
        }

        private void TextNewDisplayName_TextChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        private void ComboNewPartition_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        private void DataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Asks only when the user is leaving a row from within the grid while edits are
            // pending. Answering Yes cancels the move. Answering No lets the move go ahead, and
            // SelectionChanged then overwrites the edits with the new row's values.
            if (!dataGridView.ContainsFocus | !buttonSave.Enabled)
                return;
            var pDlgResult = MessageBox.Show("There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save these or press 'no' to discard the edits and move rows",
                "Save Pending Edits?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
            if (pDlgResult == System.Windows.Forms.DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        private void FormConflictResolutionDirectoryHandlers_Shown(object sender, EventArgs e)
        {
            // Save starts disabled regardless of any TextChanged fired while the page was loading.
            // With nothing chosen for restore, the page skips straight to the next one.
            buttonSave.Enabled = false;
            if (!FormChooseDirectoryHandlers.Default.IsAtLeastOneItemSelectedForRestore())
                ButtonNext_Click(this, new EventArgs());
        }

        #endregion
    }
}
