/*
 * Builds a checkable grid of user rows for a restore wizard page and returns the checked rows as
 * UserObjectDetails. Rows come either from a database query or from a CSV file of aliases. The
 * restore mode picks the database: the live Connection server in hot mode, the directory backup in
 * every other mode. The query runs on a worker task while a modal splash is shown, and the worker
 * binds the result through Invoke; the CSV path runs synchronously and writes rejected rows to a
 * log file. Both paths fill the shared _dataTableCsv, whose "selected" column the click handlers,
 * the select-all box and GetSelectedUsers all read or write.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using System.Threading.Tasks;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormChooseUsersWithoutMailboxes : FrmWizardPageBase
    {

        #region Fields
        /// <summary>
        /// Backing field for Default; it is null until the first access and becomes null again
        /// after that instance closes.
        /// </summary>
        static FormChooseUsersWithoutMailboxes _defaultInstance;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// UpdateGridDisplay lays this box over the top-left corner of the grid, on the blank
        /// header of the "selected" column; changing it rewrites every row's "selected" value.
        /// </summary>
        internal System.Windows.Forms.CheckBox checkSelectAll;
        /// <summary>
        /// UpdateInputOptions clears it, but it is never made visible; the designer starts it
        /// hidden.
        /// </summary>
        internal System.Windows.Forms.TextBox textObjectID;
        internal System.Windows.Forms.Button buttonSelect;
        /// <summary>
        /// Holds either the chosen CSV path, set by ButtonSelect_Click and read-only, or the
        /// display-name search text, depending on the selection type.
        /// </summary>
        internal System.Windows.Forms.TextBox textGeneric;
        internal System.Windows.Forms.Button buttonAddRowsToGrid;
        internal System.Windows.Forms.ComboBox comboObjectSelectionType;
        internal System.Windows.Forms.Label lblRowsInGrid;
        internal System.Windows.Forms.OpenFileDialog OpenFileDialog1;
        private CustomDataGridView dataGridView;

        /// <summary>
        /// Initializes a new default instance.
        /// </summary>
        public static FormChooseUsersWithoutMailboxes Default
        {
            get
            {
                // Creates the shared instance lazily on first access.
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormChooseUsersWithoutMailboxes();
                    // The handler clears the field when this instance closes, so the next access
                    // to Default builds a new form instead of returning the closed one.
                    _defaultInstance.FormClosed += new FormClosedEventHandler(DefaultInstance_FormClosed);
                }
                return _defaultInstance;
            }
        }
        static private void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        /// <summary>
        /// Object IDs already added during the current CSV import. AddUserToGrid checks it to skip
        /// duplicates, and AddUsersFromCsv empties it at the start of each import.
        /// </summary>
        private readonly List<string> _objectIdList = new List<string>();
        /// <summary>
        /// The grid's data source. The CSV path shapes it with InitalizeCsvDataTable; the query
        /// path replaces it with the query result plus a "selected" column. Both shapes have the 8
        /// columns that UpdateGridDisplay requires.
        /// </summary>
        private DataTable _dataTableCsv = new DataTable();
        /// <summary>
        /// ButtonAddUsersToGrid_Click shows this splash modally while the query runs, and
        /// CloseSplash closes it from the worker.
        /// </summary>
        private readonly FrmSplashScreen _splashScreen = new FrmSplashScreen();

        #endregion

        #region Constructors

        /// <summary>
        /// New form
        /// </summary>
        public FormChooseUsersWithoutMailboxes()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Return a list of the All column selected users
        /// </summary>
        /// <returns></returns>
        public List<UserObjectDetails> GetSelectedUsers()
        {
            // Walks every grid row and copies the five named cells of each checked row. A
            // "selected" value other than the boxed true, such as DBNull, counts as unchecked, and
            // a DBNull cell becomes an empty string through ToString.
            List<UserObjectDetails> selectedUserList = new List<UserObjectDetails>();

            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                if (oRow.Cells["selected"].Value.Equals(true))
                {
                    UserObjectDetails tempUserDetails = new UserObjectDetails();

                    tempUserDetails.Alias = oRow.Cells["Alias"].Value.ToString();
                    tempUserDetails.ObjectId = oRow.Cells["ObjectId"].Value.ToString();
                    tempUserDetails.DisplayName = oRow.Cells["DisplayName"].Value.ToString();
                    tempUserDetails.FirstName = oRow.Cells["FirstName"].Value.ToString();
                    tempUserDetails.LastName = oRow.Cells["LastName"].Value.ToString();
                    selectedUserList.Add(tempUserDetails);
                }
            }

            return selectedUserList;
        }

        /// <summary>
        /// Return true if any item is selected
        /// </summary>
        /// <returns></returns>
        public bool IsAtLeastOneItemSelectedForRestore()
        {
            // Stops at the first checked row; an empty grid gives false.
            return dataGridView.Rows.Cast<DataGridViewRow>().Any(oRow => oRow.Cells["selected"].Value.Equals(true));
        }

        #endregion



        #region Event Handlers



        #region Form Event Handlers

        /// <summary>
        /// OnLoad
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FormChooseUsersWithoutMailboxes_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormChooseUsersWithoutMailboxes", true, true, false, false, false, false, false);

            // ReloadData resets the combo to "All users", so in the two tenant modes the automatic
            // run below lists every user without waiting for a click.
            ReloadData();
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)
            {
                ButtonAddUsersToGrid_Click(sender, e);
            }
        }

        /// <summary>
        /// Update input option types
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboUserSelectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateInputOptions();
        }

        /// <summary>
        /// Mark the changed state of rows in the datagridview
        /// </summary>
        private void DataGridViewUsers_CellClick(object sender, DataGridViewCellEventArgs e)
        {

            // Only a click in column 0 toggles a row. Column 0 is the "selected" column because
            // the query path sets its ordinal to 0 and the CSV table adds it first. RowIndex is -1
            // for the header row, which is ignored.
            if (e.ColumnIndex != 0 || e.RowIndex < 0)
            {
                return;
            }

            // The grid is read-only and uses programmatic edit mode, so its checkbox never flips
            // on its own; this line writes the negated value into the cell. A value that is not
            // true, such as DBNull, becomes true.
            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !(dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// Toggle when a user double clicks inside the grid
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridViewUsers_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {

            // Unlike a single click, a double-click toggles the row from any column; the header
            // row (RowIndex -1) is skipped.
            if (e == null || e.RowIndex < 0)
            {
                return;
            }

            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !(dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// Toggle select all and select none
        /// </summary>
        private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Also raised when code sets Checked, as ReloadData, ButtonAddUsersToGrid_Click and
            // RefreshUserGridData do, but only when the value actually changes.
            SetCheckBoxForAllUsers(checkSelectAll.Checked);
        }

        /// <summary>
        /// Select file button clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonSelect_Click(object sender, EventArgs e)
        {
            // The combo text is lower-cased so it matches the lower-case case labels; ReloadData
            // adds the items in mixed case.
            string sSelectedValue = comboObjectSelectionType.Text.ToLower();
            switch (sSelectedValue)
            {
                case "users in this csv file":
                    // Browsing applies only to the CSV option. The chosen path goes into
                    // textGeneric, and ButtonAddUsersToGrid_Click checks that the file exists
                    // before importing.
                    OpenFileDialog1.ShowDialog();
                    if (OpenFileDialog1.FileName.Length > 0)
                        textGeneric.Text = OpenFileDialog1.FileName;
                    break;

                default:
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Click event for button to add items to the grid
        /// </summary>
        private void ButtonAddUsersToGrid_Click(object sender, EventArgs e)
        {
            string strSql;

            // Hot mode lists users from the live server's vw_UserNonSubscriber, every other mode
            // from the backup's CUC_AdminUsers, matching where the query runs below. The same
            // test decides the search syntax below.
            if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection)
            {
                strSql = "SELECT Alias, Firstname, LastName, DisplayName, ObjectId," +
                         " LocationObjectID,Undeletable FROM CUC_AdminUsers";
            }
            else
            {
                strSql = "SELECT Alias, Firstname, LastName, DisplayName, ObjectId," +
                         " LocationObjectID, Undeletable FROM vw_UserNonSubscriber ";
            }

            // Each branch either leaves the method (CSV) or extends strSql. The CSV import runs
            // synchronously here and never reaches the background query below.
            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "users in this csv file":
                    if (textGeneric.Text.Length == 0)
                    {
                        MessageBox.Show("You must first select a CSV file to import from");
                        return;
                    }
                    else if (!File.Exists(textGeneric.Text))
                    {
                        MessageBox.Show("You must first select a valid CSV file to import from");
                        return;
                    }
                    AddUsersFromCsv(textGeneric.Text);
                    return;

                case "users with this string in their display name":
                    if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection)
                    {
                        // The search text is trimmed, lower-cased and has its single quotes
                        // doubled before it goes into the LIKE pattern, so "sales'x " becomes
                        // '%sales''x%'. The column itself is not lower-cased here, so case
                        // matching follows the backup database's comparison rules.
                        strSql += " WHERE DisplayName LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
                    }
                    else
                    {
                        // On the live server the column is lowered with fn_tolower and cast to
                        // varchar(64), so both sides of the LIKE are lower-case.
                        strSql += " WHERE fn_tolower(DisplayName)::varchar(64) LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
                    }
                    break;

                // No name filter is added; only the Undeletable condition below applies.
                case "all users":
                    break;

                default:
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();

                    Logger.Log("(error) invalid selection passed to buttonAddUsersToGrid:" + comboObjectSelectionType.Text, true, true, false, false, true, false, false);
                    break;
            }

            if (strSql.Length == 0)
            {
                if (System.Diagnostics.Debugger.IsAttached) {System.Diagnostics.Debugger.Break();}
                return;
            }

            // Every query ends up limited to Undeletable=0. For example, "all users" in a non-hot
            // mode yields "... FROM CUC_AdminUsers WHERE Undeletable=0", while a display-name
            // search appends the condition with AND.
            if (strSql.Contains("WHERE"))
            {
                strSql += "AND Undeletable=0";
            }
            else
            {
                strSql += " WHERE Undeletable=0";
            }

            // The UI goes into a busy state before the worker starts; the cursor and button are
            // restored only after the splash dialog returns.
            Cursor = Cursors.WaitCursor;
            buttonAddRowsToGrid.Enabled = false;
            dataGridView.DataSource = null;
            // This runs while the old table is still assigned. If the box changes, its
            // CheckedChanged handler walks the rows of _dataTableCsv, so this line has to come
            // before the field is cleared on the next line.
            checkSelectAll.Checked = true;
            // Cleared here; the worker's FillDataTableBlocking call supplies the new table through
            // its out parameter.
            _dataTableCsv = null;

            // The query runs on a pool thread so the UI thread can sit in the splash's modal loop.
            // The worker touches the grid only through BindGridToDataSource and the splash only
            // through CloseSplash, and both marshal back to the UI thread with Invoke.
            Task.Factory.StartNew(() =>
            {
                System.Threading.Thread.Sleep(10);

                DbFetchResult oDBResults;
                // The same restore-mode test that chose the table name above also picks which
                // database runs the query.
                if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
                {
                    //We have to use the live server object here, as we are running for an active connection server.
                    oDBResults = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv, false);
                }
                else
                {
                    oDBResults = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv, false);
                }

                // On failure nothing is bound, so the grid stays empty with its DataSource cleared
                // above; the error goes only to the log.
                if (!oDBResults.Successful)
                {
                    if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }

                    Logger.Log("(error) fetching users in ButtonAddUsersToGrid_Click:" + strSql + "\nError=" + oDBResults.ErrorDetails, true, true, false, false, false, false, false);

                }
                else
                {
                    // Adds the checkbox column that the grid and GetSelectedUsers read. Ordinal 0
                    // puts it first, which the CellClick column-0 test depends on, and
                    // DefaultValue true starts every fetched row checked.
                    DataColumn dc = new DataColumn { DataType = typeof(Boolean), ColumnName = "selected" };
                    dc.DefaultValue = true;
                    _dataTableCsv.Columns.Add(dc);
                    dc.SetOrdinal(0);
                    //This call can crash in high threads situations, make sure we call it in a standard way
                    BindGridToDataSource();
                }

                // Reached after both a successful and a failed fetch, so ShowDialog below returns
                // in both cases.
                CloseSplash();
            });

            // Blocks this handler while still pumping messages, which lets the worker's Invoke
            // calls run; it returns once CloseSplash closes the splash.
            _splashScreen.ShowDialog(this);

            Cursor = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
        }

        /// <summary>
        /// Binds _dataTableCsv to the grid on the UI thread. When called from the worker, it
        /// re-enters itself through Invoke and returns, so the binding and UpdateGridDisplay always
        /// run on the thread that owns the grid.
        /// </summary>
        private void BindGridToDataSource()
        {
            if (dataGridView.InvokeRequired)
            {
                // Invoke waits for the UI thread to finish, so the worker reaches CloseSplash only
                // after binding is complete.
                dataGridView.Invoke(new BindGridToDataSourceDelegate(BindGridToDataSource));
                return;
            }

            try
            {
                dataGridView.DataSource = _dataTableCsv;
            }
            catch (Exception ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                Logger.Log("(error) binding dataset to grid in BindGridToDataSource on FormChooseUsersWithoutMailboxes:" + ex.Message, true, true, false, false, true, false, false);
            }

            // Runs even after a binding error, so headers and the row count reflect whatever is
            // bound.
            UpdateGridDisplay();
        }

        #endregion


        #endregion

        #region Overrides
        /// <summary>
        /// Never blocks the wizard step; it returns true even when no row is checked.
        /// </summary>
        public override bool OKToProceed()
        {
            return true;
        }

        #endregion

        #region Support Subroutines

        /// <summary>
        /// Returns the page to its starting state: an empty table, a count of zero and "All users"
        /// chosen. Setting SelectedIndex to 0 after Items.Clear raises SelectedIndexChanged, which
        /// runs UpdateInputOptions and hides the text box.
        /// </summary>
        private void ReloadData()
        {
            InitalizeCsvDataTable();
            lblRowsInGrid.Text = "Users in grid: 0";

            checkSelectAll.Checked = false;
            comboObjectSelectionType.Items.Clear();
            comboObjectSelectionType.Items.Add("All users");
            comboObjectSelectionType.Items.Add("Users in this CSV file");
            comboObjectSelectionType.Items.Add("Users with this string in their display name");
            comboObjectSelectionType.SelectedIndex = 0;

            buttonAddRowsToGrid.Visible = true;
            comboObjectSelectionType.Visible = true;
        }

        /// <summary>
        /// Appends one row to _dataTableCsv unless this object ID was already seen in the import.
        /// The ID is recorded before the row is written, so even a row that fails to add blocks
        /// later rows with the same ID. Undeletable is left unset.
        /// </summary>
        private void AddUserToGrid(string pAlias, string pFirstName, string pLastName, string pDisplayName, string pObjectId, string pLocationObjectId)
        {
            if (_objectIdList.Contains(pObjectId))
            {
                Logger.Log("Duplicate user encountered in import file, Alias=" + pAlias + ", Display Name=" + pDisplayName + ", OBjectID=" + pObjectId +"\r\nSkipping row", true, true, false, false, false, false, false);
                return;
            }
            _objectIdList.Add(pObjectId);

            try
            {
                DataRow dr = _dataTableCsv.Rows.Add();
                dr["selected"] = true;
                dr["alias"] = pAlias;
                dr["firstname"] = pFirstName;
                dr["lastname"] = pLastName;
                dr["displayname"] = pDisplayName;
                dr["objectid"] = pObjectId;
                dr["locationobjectid"] = pLocationObjectId;
            }
            catch (Exception ex)
            {
                Logger.Log("(error) adding user to grid, Alias=" + pAlias + ", Display Name=" + pDisplayName + ", ObjectID=" + pObjectId + "\r\nerror=" + ex.Message, true, true, false, false, true, false, false);
                if (System.Diagnostics.Debugger.IsAttached) {System.Diagnostics.Debugger.Break();}
            }
        }

        /// <summary>
        /// Clears and hides both text inputs and the Select button first, then shows only what the
        /// chosen option needs. That is a read-only path box plus Select for CSV, an editable box
        /// for the display-name search, and nothing for all users.
        /// </summary>
        private void UpdateInputOptions()
        {
            string sSelectedValue = comboObjectSelectionType.Text.ToLower();
            textObjectID.Text = "";
            textGeneric.Text = "";
            textGeneric.ReadOnly = true;
            textGeneric.Visible = false;
            buttonSelect.Visible = false;

            switch (sSelectedValue)
            {
                case "users in this csv file":
                    textGeneric.Visible = true;
                    buttonSelect.Visible = true;
                    break;

                case "users with this string in their display name":
                    textGeneric.Visible = true;
                    textGeneric.ReadOnly = false;
                    textGeneric.Enabled = true;
                    break;

                case "all users":
                    break;

                default:
                    if (System.Diagnostics.Debugger.IsAttached)
                        System.Diagnostics.Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Applies headers, hidden columns, sorting and the select-all overlay. It runs after every
        /// binding because rebinding regenerates the grid's columns with default settings.
        /// </summary>
        private void UpdateGridDisplay()
        {

            // Both table shapes have exactly 8 columns: selected, alias, first name, last name,
            // display name, object ID, location object ID and Undeletable. Fewer means nothing
            // usable is bound, as right after DataSource is set to null, and the method does
            // nothing.
            if (dataGridView.Columns.Count < 8)
            {
                return;
            }

            // The checkbox column gets a blank header, and the select-all box is placed over it
            // below.
            dataGridView.Columns["selected"].HeaderText = " ";
            dataGridView.Columns["selected"].DisplayIndex = 0;

            dataGridView.Columns["Alias"].HeaderText = "Alias";
            dataGridView.Columns["FirstName"].HeaderText = "First Name";
            dataGridView.Columns["LastName"].HeaderText = "Last Name";
            dataGridView.Columns["DisplayName"].HeaderText = "Display Name";
            dataGridView.Columns["Undeletable"].Visible = false;
            dataGridView.Columns["objectid"].Visible = false;
            dataGridView.Columns["locationobjectid"].Visible = false;

            // With no rows, the select-all box is hidden and the layout steps below are skipped.
            if (dataGridView.Rows.Count < 1)
            {
                lblRowsInGrid.Text = "Users in grid: 0";
                checkSelectAll.Visible = false;
                return;
            }

            // Freezing keeps the checkbox column in view when the grid scrolls sideways.
            dataGridView.Columns["selected"].Frozen = true;

            //Header format
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridView.Font, System.Drawing.FontStyle.Bold);
            dataGridView.Sort(dataGridView.Columns["Alias"], System.ComponentModel.ListSortDirection.Ascending);

            //Check all box
            checkSelectAll.Top = dataGridView.Top + 5;
            // Places the box 5 pixels inside the grid's top-left corner, over the header of the
            // frozen "selected" column.
            checkSelectAll.Left = dataGridView.Left + 5;
            checkSelectAll.Visible = true;
            checkSelectAll.BringToFront();

            //Grid control size
            dataGridView.ForceResize();

            //Status update
            lblRowsInGrid.Text = "Users in grid: " + dataGridView.Rows.Count;
        }

        /// <summary>
        /// Called at the end of a CSV import. Setting checkSelectAll.Checked to true re-checks
        /// every row through SetCheckBoxForAllUsers if the box was unchecked. If it was already
        /// checked, no event fires and rows keep the true value that AddUserToGrid gave them.
        /// </summary>
        private void RefreshUserGridData()
        {
            dataGridView.DataSource = _dataTableCsv;
            UpdateGridDisplay();

            if (dataGridView.Rows.Count > 0)
            {
                lblRowsInGrid.Text = "Users in grid: " + dataGridView.Rows.Count.ToString().Trim();
                checkSelectAll.Checked = true;
            }
            else
            {
                lblRowsInGrid.Text = "Users in grid: 0";
            }
        }

        /// <summary>
        /// Detaches the grid, rewrites every row, rebinds, and then reruns UpdateGridDisplay,
        /// because rebinding brings the columns back with default headers and visibility.
        /// </summary>
        private void SetCheckBoxForAllUsers(bool pCheck)
        {
            Cursor = Cursors.WaitCursor;
            dataGridView.DataSource = null;

            foreach (DataRow row in _dataTableCsv.Rows)
            {
                row["selected"] = pCheck;
            }

            dataGridView.DataSource = _dataTableCsv;
            UpdateGridDisplay();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Clears rows only; the column set is built once. Clear keeps columns, so a table that
        /// already has a "selected" column, whether built here or returned by the query path, is
        /// reused with its existing columns.
        /// </summary>
        private void InitalizeCsvDataTable()
        {
            _dataTableCsv.Clear();

            //If we've already set this up, don't do it again
            if (_dataTableCsv.Columns.Contains("selected"))
            {
                return;
            }

            // With CaseSensitive false, string comparisons inside the table, such as sorting and
            // filtering, ignore case.
            _dataTableCsv.CaseSensitive = false;
            _dataTableCsv.Columns.Add("selected", typeof(bool), " ");
            _dataTableCsv.Columns.Add("alias", typeof(string));
            _dataTableCsv.Columns.Add("firstname", typeof(string));
            _dataTableCsv.Columns.Add("lastname", typeof(string));
            _dataTableCsv.Columns.Add("displayname", typeof(string));
            _dataTableCsv.Columns.Add("objectid", typeof(string));
            _dataTableCsv.Columns.Add("locationobjectid", typeof(string));
            _dataTableCsv.Columns.Add("Undeletable", typeof(bool));
        }

        /// <summary>
        /// Looks up one user by object ID and adds it only when exactly one row comes back; zero or
        /// several rows add nothing. The backup query embeds the ID with its single quotes doubled,
        /// while the live-server query passes it as the value for the "?" placeholder.
        /// </summary>
        private void AddUserByObjectId(string pUserObjectId)
        {
            // An empty ID stops here before any query runs.
            if (string.IsNullOrEmpty(pUserObjectId))
            {
                if (System.Diagnostics.Debugger.IsAttached) {System.Diagnostics.Debugger.Break();}
                Logger.Log("(error) Empty UserObjectID passed into AddUserByObjectId on FormChooseUsersWithoutMailboxes", true, true, false, false, false, false, false);
                return;
            }

            Logger.Log("[debug] AddUserByObjectId - Searching for user by ObjectID=" + pUserObjectId, true, true, false, true, false, false, false);

            string strSql;
            DbFetchResult oDBResults;
            DataTable oDataTable;
            if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection)
            {
                strSql = "SELECT Alias, FirstName, LastName, DisplayName, DTMFAccessID, ObjectID, LocationObjectId FROM CUC_AdminUsers WHERE Objectid='" + pUserObjectId.Replace("'", "''") + "'";
                oDBResults = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out oDataTable, false);
            }
            else
            {
                strSql = "SELECT Alias, FirstName, LastName, DisplayName, ObjectID, LocationObjectId FROM vw_userNonSubscriber WHERE Objectid=?";
                oDBResults = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out oDataTable, false, pUserObjectId);
            }

            if (!oDBResults.Successful)
            {
                Logger.Log("(error) Error querying database for user based on ObjectID returned from search in AddUserByObjectId on FormChooseUsersWithoutMailboxes:" + pUserObjectId +
                    "\nError=" + oDBResults.ErrorDetails, true, true, false, false, false, false, false);
                if (oDataTable != null) oDataTable.Dispose();
                return;
            }

            if (oDataTable.Rows.Count == 1)
            {
                DataRow oRow = oDataTable.Rows[0];
                AddUserToGrid(oRow["Alias"].ToString(), oRow["FirstName"].ToString(), oRow["LastName"].ToString(), oRow["DisplayName"].ToString(),
                        oRow["ObjectID"].ToString(), oRow["LocationObjectID"].ToString());
            }

            oDataTable.Dispose();
        }

        /// <summary>
        /// Resolves an alias to an object ID through the active database's lookup. pMatchCount is
        /// zeroed first so it is defined on every early return. An empty alias returns false with a
        /// count of 0, which the CSV loop reports as "No match found". Only a count of exactly 1
        /// adds a row, and the method returns true whenever the lookup call itself succeeds,
        /// whatever the count.
        /// </summary>
        private bool AddUserByAlias(string pAlias, out int pMatchCount)
        {
            pMatchCount = 0;
            if (string.IsNullOrEmpty(pAlias))
            {
                if (System.Diagnostics.Debugger.IsAttached) {System.Diagnostics.Debugger.Break();}
                Logger.Log("Empty alias passed into AddUserByAlias on FormChooseUsersWithoutMailboxes", true, true, false, false, false, false, false);
                return false;
            }

            Logger.Log("[debug] AddUserByAlias - Searching for user by alias=" + pAlias, true, true, false, true, false, false, false);

            string userObjectId, errMsg;
            if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection)
            {
                if (!DirectoryBackupDatabaseFunctions.FindUserByAliasOrExtension(pAlias, "", out pMatchCount, out userObjectId, out errMsg))
                {
                    Logger.Log("    " + errMsg, true, true, false, false, false, false, false);
                    return false;
                }
            }
            else
            {
                if (!GlobalItems.CurrentConnectionServer.DatabaseFunctions.FindUserByAliasOrExtension(pAlias, "", true, out pMatchCount, out userObjectId, out errMsg))
                {
                    Logger.Log("    " + errMsg, true, true, false, false, false, false, false);
                    return false;
                }
            }

            if (pMatchCount == 1)
            {
                AddUserByObjectId(userObjectId);
            }
            return true;
        }

        /// <summary>
        /// Synchronous CSV import. The first row must be a header with an ALIAS column; each later
        /// row's alias is looked up and, if found exactly once, added to the grid. Rejected rows go
        /// to a PARSING_FAILURES CSV log in the CSV's folder, the log is deleted when nothing
        /// failed, and the grid is rebound at the end.
        /// </summary>
        private void AddUsersFromCsv(string pCsvPath)
        {
            Logger.Log("Adding users from CSV:" + pCsvPath, true, true, false, false, false, false, false);
            int idxAlias = -1;              //Which column is the alias in?

            int failedRowCount = 0;         //Tracks CSV rows that are malformed
            int userToGridCount = 0;        //Good users parsed from CSV file
            TextFieldParser thisCsvParser;

            if (!File.Exists(pCsvPath))
            {
                if (System.Diagnostics.Debugger.IsAttached) {System.Diagnostics.Debugger.Break();}
                Logger.Log("(error) CSV File not found in AddUSersFromCSV on FormChooseUsersWithoutMailboxes:" + pCsvPath, true, true, false, false, true, false, false);
                return;
            }

            try
            {
                // The using block below takes over disposal of the parser created here.
                thisCsvParser = new TextFieldParser(pCsvPath);

            }
            catch (ArgumentNullException ex)
            {
                if (System.Diagnostics.Debugger.IsAttached) {System.Diagnostics.Debugger.Break();}
                Logger.Log("(error) reading CSV file in AddUsersFromCSV on FormChooseUsersWithoutMailboxes:" + ex.Message, true, true, false, false, true, false, false);
                return;

            }

            //Open the CSV file and look for lines that aren't formatted correctly and log them to the user

            using (thisCsvParser)
            {
                // Comma-delimited with quoted fields allowed, so a quoted value can contain
                // commas.
                thisCsvParser.TextFieldType = FieldType.Delimited;
                thisCsvParser.SetDelimiters(new[] { "," });
                thisCsvParser.HasFieldsEnclosedInQuotes = true;

                //If it's an empty file, just exit
                if (thisCsvParser.EndOfData)
                {
                    // An empty file stops here before the grid or table is touched.
                    Logger.Log("Invalid CSV file format - check the help file for CSV file format details", true, true, false, false, true, false, false);
                    return;
                }

                //Remove datasource and delete any current entries so we don't end up with dups
                dataGridView.DataSource = null;
                // Detaching the grid and clearing the table rows and the seen-ID list makes each
                // import replace the grid's contents instead of adding to them.
                checkSelectAll.Visible = false;
                InitalizeCsvDataTable();
                _objectIdList.Clear();

                // The first record is treated as the header row and is never looked up as a user.
                string[] fields = thisCsvParser.ReadFields();

                // We have to have at least the first row, let's grab it
                if (fields == null)
                {
                    Logger.Log("Invalid CSV format.  Empty row returned fetching first line.  Check the help file for details", true, true, false, false, true, false, false);
                    return;
                }

                // Let's find which column is the ALIAS column, this is based on the first row having column headers in it
                int loopTo = fields.Length - 1;
                // The loop does not stop at the first match, so with several ALIAS headers the
                // last one wins. For example, the header "Name,Alias,Dept" sets idxAlias to 1; the
                // comparison ignores case.
                for (int p = 0; p <= loopTo; p++)
                {
                    if (fields[p].Equals("ALIAS", StringComparison.OrdinalIgnoreCase))
                    {
                        idxAlias = p;

                    }
                }

                if (idxAlias < 0)
                {
                    Logger.Log("Invalid CSV format.  No ALIAS column found in the first row of the selected CSV file.  Check the help file for details", true, true, false, false, true, false, false);
                    return;
                }

                //It doesn't hurt to pre-run some of these calculations to save CPU cycles on each row
                int iExpectedMinColumnCount = fields.Length - 1;

                // The failure log is created in the CSV file's parent directory and disposed when
                // this block ends; its first written line is the alias and reason header.
                using (LoggingEx oCsvParseFailureLog = new LoggingEx(Directory.GetParent(pCsvPath).ToString()))
                {
                    //Start a log to the directory that the CSV file is kept in
                    //this can be a local directory if the server is local, but needs to be a network path
                    //if the server is remote
                    oCsvParseFailureLog.StartLogging("PARSING_FAILURES", GlobalItems.CurrentConnectionServer.DatabaseServerName, "CSV", true, null);
                    oCsvParseFailureLog.LogAsCsv(new[] { "ALIAS, ERROR_REASON" });

                    //Now read the remaining rows
                    while (!thisCsvParser.EndOfData)
                    {
                        // Read current line fields, pointer moves to the next line.
                        try
                        {
                            // ReadFields moves to the next record. A line the parser cannot split
                            // throws MalformedLineException, which is handled below.
                            fields = thisCsvParser.ReadFields();

                            if (fields == null)
                            {
                                // A null row is written to the main log only and is not counted as
                                // a failure.
                                Logger.Log("(error) null row returned from file reader in AddUsersFromCSV on FormChooseUsersWithoutMailboxes", true, true, false, false, false, false, false);
                            }
                            else if (fields.Length - 1 < iExpectedMinColumnCount)
                            {
                                // A data row needs at least as many fields as the header. With a
                                // 3-field header, iExpectedMinColumnCount is 2, so a 2-field row
                                // gives 1 < 2 and is logged as an invalid column count.
                                failedRowCount++;
                                if (System.Diagnostics.Debugger.IsAttached) {System.Diagnostics.Debugger.Break();}
                                oCsvParseFailureLog.LogAsCsv(fields, "Invalid column count");
                            }
                            else
                            {
                                string sAlias = "";
                                if (idxAlias > -1)
                                {
                                    sAlias = fields[idxAlias];
                                }

                                int iMatchCount;
                                // The match count tells the two failure reasons apart: 0 is logged
                                // as "No match found", and any other value as "More than one match
                                // found".
                                if (!AddUserByAlias(sAlias, out iMatchCount))
                                {
                                    failedRowCount++;
                                    if (iMatchCount == 0)
                                    {
                                        oCsvParseFailureLog.LogAsCsv(fields, "No match found for user by alias");
                                    }
                                    else
                                    {
                                        oCsvParseFailureLog.LogAsCsv(fields, "More than one match found for user by alias");
                                    }
                                }
                                else
                                {
                                    // Counted as good whenever AddUserByAlias returns true, which
                                    // also happens when the lookup succeeds with a count other
                                    // than 1 and no row is added.
                                    userToGridCount++;
                                }
                            }
                        }
                        catch (MalformedLineException)
                        {
                            failedRowCount++;
                            // The raw text of the bad line, taken from ErrorLine, is logged as a
                            // single field, and parsing continues with the next line.
                            oCsvParseFailureLog.LogAsCsv(new[] { thisCsvParser.ErrorLine }, "Invalid line format");
                        }
                    }

                    oCsvParseFailureLog.StopLogging();

                    if (failedRowCount == 0)
                    {
                        try
                        {
                            File.Delete(oCsvParseFailureLog.CurrentLogFileName);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("(warning) failed to delete CSVParsing error log file:" + oCsvParseFailureLog.CurrentLogFileName + ", " + ex.Message, true, true, false, false, false, false, false);
                        }
                    }

                    // Binds the rebuilt table; RefreshUserGridData sets the select-all box and the
                    // row count.
                    RefreshUserGridData();

                    if (failedRowCount == 0)
                    {
                        //No more errors, clean up the log file
                        try
                        {
                            File.Delete(oCsvParseFailureLog.CurrentLogFileName);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("(warning) error deleting current log file name in AddUsersFromCSV:" + ex.Message, true, true, false, false, false, false, false);
                        }

                        Logger.Log("CSV parse complete. " + userToGridCount + " good rows found with matching users.", true, true, false, false, true, false, false);
                    }
                    else
                    {
                        // When rows failed, the message includes the log path so the rejected rows
                        // can be reviewed.
                        Logger.Log("CSV parse complete. " + userToGridCount + " good rows found with matching users and " + failedRowCount + " rows that were malformed or did not correspond to any users in the database.  You can review the failure output log file here:" + oCsvParseFailureLog.CurrentLogFileName, true, true, false, false, true, false, false);
                    }

                }
            }
        }

        /// <summary>
        /// Closes the splash from any thread; a call from the worker is marshalled to this page's
        /// thread, which showed the splash.
        /// </summary>
        private void CloseSplash()
        {
            if (_splashScreen == null) { return; }

            // InvokeRequired required compares the thread ID of the
            // calling thread to the thread ID of the creating thread.
            // If these threads are different, it returns true.
            if (InvokeRequired)
            {
                // Re-enters this method on this page's thread, inside the modal loop of ShowDialog
                // even before the splash has a handle, which then takes the Close branch.
                Invoke(new CloseSplashDelegate(CloseSplash));
            }
            else
            {
                // Closing the modal splash makes ShowDialog in ButtonAddUsersToGrid_Click return.
                _splashScreen.Close();
            }
        }
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer-managed components are released only on an explicit Dispose, not on the
            // finalizer path.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The grid is read-only with programmatic edit mode and full-row
        /// selection, so the "selected" column changes only through the click handlers and the
        /// select-all box. The Add button is the AcceptButton, so pressing Enter runs the same load
        /// as clicking it.
        /// </summary>
        private void InitializeComponent()
        {
            this.dataGridView = new CustomDataGridView();
            this.checkSelectAll = new System.Windows.Forms.CheckBox();
            this.textObjectID = new System.Windows.Forms.TextBox();
            this.buttonSelect = new System.Windows.Forms.Button();
            this.textGeneric = new System.Windows.Forms.TextBox();
            this.buttonAddRowsToGrid = new System.Windows.Forms.Button();
            this.comboObjectSelectionType = new System.Windows.Forms.ComboBox();
            this.lblRowsInGrid = new System.Windows.Forms.Label();
            this.OpenFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            //
            // dataGridView
            //
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeColumns = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.Location = new System.Drawing.Point(15, 91);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.Size = new System.Drawing.Size(741, 392);
            this.dataGridView.TabIndex = 58;
            this.dataGridView.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewUsers_CellClick);
            this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridViewUsers_CellDoubleClick);
            //
            // checkSelectAll
            //
            this.checkSelectAll.AutoSize = true;
            this.checkSelectAll.Location = new System.Drawing.Point(239, 58);
            this.checkSelectAll.Name = "checkSelectAll";
            this.checkSelectAll.Size = new System.Drawing.Size(15, 14);
            this.checkSelectAll.TabIndex = 53;
            this.checkSelectAll.UseVisualStyleBackColor = true;
            this.checkSelectAll.Visible = false;
            this.checkSelectAll.CheckedChanged += new System.EventHandler(this.CheckSelectAll_CheckedChanged);
            //
            // textObjectID
            //
            this.textObjectID.Location = new System.Drawing.Point(242, 59);
            this.textObjectID.Name = "textObjectID";
            this.textObjectID.Size = new System.Drawing.Size(289, 20);
            this.textObjectID.TabIndex = 52;
            this.textObjectID.Visible = false;
            //
            // buttonSelect
            //
            this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSelect.Image = Properties.Resources.binoculars_32;
            this.buttonSelect.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonSelect.Location = new System.Drawing.Point(549, 57);
            this.buttonSelect.Name = "buttonSelect";
            this.buttonSelect.Size = new System.Drawing.Size(100, 30);
            this.buttonSelect.TabIndex = 51;
            this.buttonSelect.Text = "&Select  ";
            this.buttonSelect.UseVisualStyleBackColor = true;
            this.buttonSelect.Click += new System.EventHandler(this.ButtonSelect_Click);
            //
            // textGeneric
            //
            this.textGeneric.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textGeneric.Location = new System.Drawing.Point(239, 60);
            this.textGeneric.MaxLength = 120;
            this.textGeneric.Name = "textGeneric";
            this.textGeneric.Size = new System.Drawing.Size(289, 20);
            this.textGeneric.TabIndex = 50;
            //
            // buttonAddRowsToGrid
            //
            this.buttonAddRowsToGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonAddRowsToGrid.Image = Properties.Resources.more_24;
            this.buttonAddRowsToGrid.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonAddRowsToGrid.Location = new System.Drawing.Point(656, 57);
            this.buttonAddRowsToGrid.Name = "buttonAddRowsToGrid";
            this.buttonAddRowsToGrid.Size = new System.Drawing.Size(100, 30);
            this.buttonAddRowsToGrid.TabIndex = 49;
            this.buttonAddRowsToGrid.Text = "&Add";
            this.buttonAddRowsToGrid.UseVisualStyleBackColor = true;
            this.buttonAddRowsToGrid.Click += new System.EventHandler(this.ButtonAddUsersToGrid_Click);
            //
            // comboObjectSelectionType
            //
            this.comboObjectSelectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboObjectSelectionType.FormattingEnabled = true;
            this.comboObjectSelectionType.Location = new System.Drawing.Point(15, 59);
            this.comboObjectSelectionType.Name = "comboObjectSelectionType";
            this.comboObjectSelectionType.Size = new System.Drawing.Size(221, 21);
            this.comboObjectSelectionType.TabIndex = 48;
            this.comboObjectSelectionType.SelectedIndexChanged += new System.EventHandler(this.ComboUserSelectionType_SelectedIndexChanged);
            //
            // lblRowsInGrid
            //
            this.lblRowsInGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRowsInGrid.AutoSize = true;
            this.lblRowsInGrid.Location = new System.Drawing.Point(14, 486);
            this.lblRowsInGrid.Name = "lblRowsInGrid";
            this.lblRowsInGrid.Size = new System.Drawing.Size(77, 13);
            this.lblRowsInGrid.TabIndex = 59;
            this.lblRowsInGrid.Text = "Rows in grid: 0";
            //
            // OpenFileDialog1
            //
            this.OpenFileDialog1.Filter = "CSV Files|*.csv|All Files |*.*";
            this.OpenFileDialog1.Title = "Select CSV File For Import";
            //
            // FormChooseUsersWithoutMailboxes
            //
            this.AcceptButton = this.buttonAddRowsToGrid;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.ClientSize = new System.Drawing.Size(768, 554);
            this.Controls.Add(this.dataGridView);
            this.Controls.Add(this.lblRowsInGrid);
            this.Controls.Add(this.checkSelectAll);
            this.Controls.Add(this.buttonSelect);
            this.Controls.Add(this.buttonAddRowsToGrid);
            this.Controls.Add(this.comboObjectSelectionType);
            this.Controls.Add(this.textObjectID);
            this.Controls.Add(this.textGeneric);
            this.Name = "FormChooseUsersWithoutMailboxes";
            this.Text = "ERROR";
            this.Load += new System.EventHandler(this.FormChooseUsersWithoutMailboxes_Load);
            this.Controls.SetChildIndex(this.textGeneric, 0);
            this.Controls.SetChildIndex(this.textObjectID, 0);
            this.Controls.SetChildIndex(this.comboObjectSelectionType, 0);
            this.Controls.SetChildIndex(this.buttonAddRowsToGrid, 0);
            this.Controls.SetChildIndex(this.buttonSelect, 0);
            this.Controls.SetChildIndex(this.checkSelectAll, 0);
            this.Controls.SetChildIndex(this.lblRowsInGrid, 0);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Parameterless delegate types that BindGridToDataSource and CloseSplash pass to Invoke to
        /// run themselves again on the UI thread.
        /// </summary>
        private delegate void BindGridToDataSourceDelegate();
        private delegate void CloseSplashDelegate();
    }
}
