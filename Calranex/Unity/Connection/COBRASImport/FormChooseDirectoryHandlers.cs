/*
 * Lets the user pick directory handlers for a restore: it loads them into a checkbox grid and
 * hands back the ticked rows. In the Briefcase and the three tenant-related restore modes, rows
 * come from the backup database's NameLookupHandlers table. In every other mode they come from the
 * live server's vw_DirectoryHandler view. The Add button fills _dataTableCsv directly for "all" or
 * display-name searches, while an extension range goes through AddHandlersByExtensionRange,
 * AddHandlerByObjectId and AddHandlerToGrid one handler at a time. After each rebind,
 * UpdateGridDisplay reapplies headers, sort, the select-all checkbox and the row count, and
 * callers read the result through GetSelectedHandlers or IsAtLeastOneItemSelectedForRestore.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Data.OleDb;
using System.Linq;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormChooseDirectoryHandlers
    {
        #region "Singleton"
        /// <summary>
        /// Lazily creates one shared instance; once that form is closed, the next access builds a
        /// fresh one rather than returning a disposed form.
        /// </summary>
        public static FormChooseDirectoryHandlers Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormChooseDirectoryHandlers();
                    // The handler is static, so it can clear the static field without holding a
                    // reference to the closed instance.
                    _defaultInstance.FormClosed += DefaultInstance_formClosed;
                }

                return _defaultInstance;
            }
        }

        static void DefaultInstance_formClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }
        #endregion
        #region "General Fields"
        /// <summary>
        /// Object IDs already added through AddHandlerToGrid, used to skip duplicates; only
        /// AddHandlersByExtensionRange clears it.
        /// </summary>
        private readonly List<string> _objectIdList = new List<string>();
        #endregion
        #region "Comma-Seperated Values database variables"
        /// <summary>
        /// Backing table bound to the grid; buttonAddRowsToGrid_Click replaces it outright with the
        /// query result, so its column set depends on which path filled it last.
        /// </summary>
        private DataTable _dataTableCsv = new DataTable();
        #endregion

        #region "Constructor / Display"
        public FormChooseDirectoryHandlers()
            : base()
        {
            //This call is required by the designer.
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Walks the visible grid rows, not the DataTable, so the result follows the grid's current
        /// sort order.
        /// </summary>
        public List<ObjectDetails> GetSelectedHandlers()
        {
            var ret = new List<ObjectDetails>();
            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                // Equals(true) treats false and DBNull alike as not selected.
                if (oRow.Cells["selected"].Value.Equals(true))
                {
                    var o = new ObjectDetails
                    {
                        ObjectId = oRow.Cells["ObjectId"].Value.ToString(), 
                        DisplayName = oRow.Cells["DisplayName"].Value.ToString(), 
                        DtmfAccessId = oRow.Cells["DTMFAccessId"].Value.ToString()
                    };
                    ret.Add(o);
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns false when the grid has no rows.
        /// </summary>
        public bool IsAtLeastOneItemSelectedForRestore()
        {
            return dataGridView.Rows.Cast<DataGridViewRow>()
                .Any(oRow => oRow.Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// Runs on form load to put the page into its starting state with an empty table and the
        /// "all handlers" option chosen.
        /// </summary>
        private void ReloadData()
        {
            // Clears the datatable
            InitalizeCsvDataTable();

            // Resets back to default view
            lblRowsInGrid.Text = "Handlers in grid: 0";
            // Raises CheckedChanged only if the box was checked, which would rebind the now empty
            // table.
            checkSelectAll.Checked = false;
            // Manually rest combo box
            comboObjectSelectionType.Items.Clear();
            comboObjectSelectionType.Items.Add("All directory handlers");
            comboObjectSelectionType.Items.Add("Handlers in this extension range");
            comboObjectSelectionType.Items.Add("Handlers with this string in their display name");
            // Setting the index raises SelectedIndexChanged, so UpdateInputOptions hides every
            // input that the "all" option does not use.
            comboObjectSelectionType.SelectedIndex = 0;
            buttonAddRowsToGrid.Visible = true;
            comboObjectSelectionType.Visible = true;
        }

        /// <summary>
        /// Hides and clears every input control, then shows only the ones the chosen selection type
        /// needs.
        /// </summary>
        private void UpdateInputOptions()
        {
            textObjectID.Text = "";
            textGeneric.Text = "";

            comboObjectList.Visible = false;
            textGeneric.ReadOnly = true;
            textExtHigh.Visible = false;
            textExtLow.Visible = false;
            labelExtRangeTo.Visible = false;
            textGeneric.Visible = false;

            // These lowercase strings must match the items added in ReloadData, lowercased; any
            // other text falls to the default branch.
            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "handlers in this extension range":
                    {
                        textExtHigh.Visible = true;
                        textExtLow.Visible = true;
                        labelExtRangeTo.Visible = true;
                        break;
                    }
                case "handlers with this string in their display name":
                    {
                        textGeneric.Visible = true;
                        textGeneric.ReadOnly = false;
                        textGeneric.Enabled = true;
                        break;
                    }
                case "all directory handlers":
                    {
                        break;
                    }
                default:
                    {
                        // Reaching here means the combo text matched none of the known options, so
                        // nothing extra is shown.
                        if (Debugger.IsAttached) Debugger.Break();
                        break;
                    }
            }
        }

        /// <summary>
        /// Called after each rebind, because binding a new DataSource regenerates the columns and
        /// discards the header text, order and visibility set here.
        /// </summary>
        private void UpdateGridDisplay()
        {
            // Fewer than four columns means no table with the selected flag and three data columns
            // is bound, for example right after DataSource is set to null.
            if (dataGridView.Columns.Count < 4)
                return;

            dataGridView.Columns["selected"].HeaderText = " "; // Use a space to prevent attempted sorting
            dataGridView.Columns["DisplayName"].HeaderText = "Display Name";
            // Puts DisplayName right after the checkbox column, whatever position the query
            // returned it in.
            dataGridView.Columns["DisplayName"].DisplayIndex = 1;
            dataGridView.Columns["DTMFAccessID"].HeaderText = "Extension";
            dataGridView.Columns["objectid"].Visible = false;

            // No rows
            if (dataGridView.Rows.Count < 1)
            {
                checkSelectAll.Visible = false;
                lblRowsInGrid.Text = "Handlers in grid: 0";
                return;
            }

            dataGridView.Columns["selected"].Frozen = true;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            // The sort keys on DisplayName; the checkbox column stays fixed at the left because it
            // is frozen.
            dataGridView.Sort(dataGridView.Columns["DisplayName"], ListSortDirection.Ascending);

            // Places the select-all checkbox 5 pixels inside the grid's top-left corner, over the
            // header of the blank-titled selected column.
            checkSelectAll.Top = dataGridView.Top + 5;
            checkSelectAll.Left = dataGridView.Left + 5;
            checkSelectAll.Visible = true;
            checkSelectAll.BringToFront();

            //Resize Grid after updating visible fields
            dataGridView.ForceResize();
            lblRowsInGrid.Text = "Handlers in grid: " + dataGridView.Rows.Count;
        }

        /// <summary>
        /// Detaches the grid while every row is edited, then rebinds once and calls
        /// UpdateGridDisplay to restore the layout the rebind resets.
        /// </summary>
        private void SetCheckBoxForAllRows(bool pCheck)
        {
            Cursor = Cursors.WaitCursor;
            dataGridView.DataSource = null;
            foreach (DataRow oRow in _dataTableCsv.Rows)
            {
                oRow["selected"] = pCheck;
            }
            dataGridView.DataSource = _dataTableCsv;
            UpdateGridDisplay();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Always empties the rows, but creates the four columns only when the table has no
        /// "selected" column yet.
        /// </summary>
        private void InitalizeCsvDataTable()
        {
            _dataTableCsv.Clear();

            // A table that already has the column keeps its existing schema, including one
            // replaced by a query result in buttonAddRowsToGrid_Click.
            if (_dataTableCsv.Columns.Contains("selected"))
            {
                return;
            }
            _dataTableCsv.CaseSensitive = false;
            _dataTableCsv.Columns.Add("selected", typeof(Boolean), " ");
            _dataTableCsv.Columns.Add("dtmfaccessid", typeof(string));
            _dataTableCsv.Columns.Add("displayname", typeof(string));
            _dataTableCsv.Columns.Add("objectid", typeof(string));
        }

        /// <summary>
        /// Both bounds are inclusive and compared as numbers, not text.
        /// </summary>
        private void AddHandlersByExtensionRange(ulong pExtensionStart, ulong pExtensionEnd)
        {
            // End below start is logged and ignored, leaving the grid as it was.
            if (pExtensionEnd < pExtensionStart)
            {
                Logger.Log("(error) invalid extension ranges passed to AddHandlersbyExtensionRange on FormChooseDirectoryHandlers. Low=" + pExtensionStart + ", high=" + pExtensionEnd);
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            buttonAddRowsToGrid.Enabled = false;

            dataGridView.DataSource = null;
            InitalizeCsvDataTable();
            _objectIdList.Clear();
            checkSelectAll.Checked = false;

            DataTable oDataTable;
            DbFetchResult result;
            // In these four restore modes, handlers are read from the backup database instead of
            // the connected server.
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(
                    "SELECT ObjectID, DTMFAccessID FROM NameLookupHandlers", out oDataTable);
            }
            else
            {
                result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(
                    "SELECT ObjectID, DTMFAccessID FROM vw_DirectoryHandler", out oDataTable);
            }
            if (!result.Successful)
            {
                Logger.Log("(error) fetching handlers for extension check in AddHandlersByExtensionRange in FormChooseDirectoryHandlers:" + result);
                return;
            }

            ulong iDtmf;
            foreach (DataRow oDataRow in oDataTable.Rows)
            {
                // Extensions that don't parse as an unsigned number, such as one containing
                // letters, are logged and skipped.
                if (!ulong.TryParse(oDataRow["DTMFAccessID"].ToString(), out iDtmf))
                {
                    Logger.Log("(error) converting extension to unsigned long in AddHandlerByExtensionRange FormChooseDirectoryHandlers:" + oDataRow["DTMFAccessId"]);
                    continue;
                }
                // Example: with range 50 to 150, extension "0100" parses to 100 and is included,
                // while "151" is not.
                if (iDtmf <= pExtensionEnd && iDtmf >= pExtensionStart)
                {
                    // Each match costs one more query, which fetches the display name and adds the
                    // row.
                    AddHandlerByObjectId(oDataRow["ObjectId"].ToString());
                }
            }
            oDataTable.Dispose();

            Cursor.Current = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
            try
            {
                dataGridView.DataSource = _dataTableCsv;
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) binding dataset to grid in AddHandlersByExtensionRange on FormChooseDirectoryHandlers:" + ex.Message, true, true, false, false, true, false, false);
            }
            UpdateGridDisplay();
        }

        /// <summary>
        /// Returns true only when exactly one handler with that ID was found and passed to
        /// AddHandlerToGrid.
        /// </summary>
        private bool AddHandlerByObjectId(string pHandlerObjectId)
        {
            if (string.IsNullOrEmpty(pHandlerObjectId))
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("Empty pHandlerObjectId passed into AddHandlerByObjectId on FormChooseDirectoryHandlers");
                return false;
            }

            var bRet = false;
            Logger.Log("[debug] AddHandlerByObjectId - Searching for handler by ObjectID=" + pHandlerObjectId, true, true, false, true, false, false, false);
            DataTable oDataTable;
            DbFetchResult result;
            string strQuery;
            // Doubling single quotes keeps the ID inside the SQL string literal built below.
            string strSafeObjectId = pHandlerObjectId.Replace("'", "''");

            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                strQuery = "SELECT DisplayName, DTMFAccessID, ObjectID From NameLookupHandlers WHERE ObjectId='" + strSafeObjectId + "'";
                result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strQuery, out oDataTable);
            }
            else
            {
                strQuery = "SELECT DisplayName, DTMFAccessID, ObjectID From vw_DirectoryHandler WHERE ObjectId='" + strSafeObjectId + "'";
                result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strQuery, out oDataTable);
            }
            if (!result.Successful)
            {
                Logger.Log("(error) Error querying database for handlers based on ObjectID returned from search in AddHandlerByObjectID on FormChooseDirectoryHandlers:" + pHandlerObjectId + "\nError=" + result.ErrorDetails);
                if (oDataTable != null)
                {
                    oDataTable.Dispose();
                }
                return false;
            }
            
            // Zero or several matches add nothing and return false.
            if (oDataTable.Rows.Count == 1)
            {
                var oDataRow = oDataTable.Rows[0];
                AddHandlerToGrid(oDataRow["DTMFAccessID"].ToString(), oDataRow["DisplayName"].ToString(), oDataRow["ObjectID"].ToString());
                bRet = true;
            }
            oDataTable.Dispose();
            return bRet;
        }

        /// <summary>
        /// ReloadData must run first, because it leaves the selection combo on "All directory
        /// handlers".
        /// </summary>
        private void FormChooseDirectoryHandlers_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormChooseDirectoryHandlers");
            ReloadData();

            // In these two tenant backup modes, the page fills itself with every handler as if Add
            // had been pressed.
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)
            {
                buttonAddRowsToGrid_Click(sender, e);
            }
        }

        private void comboObjectSelectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateInputOptions();
        }

        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks on column 0, the selected flag, toggle it; RowIndex -1 is the header
            // row, which has its own select-all checkbox.
            if (e.ColumnIndex != 0 || e.RowIndex < 0)
            {
                return;
            }
            // The grid is read-only, so this code is the only way the flag changes; DBNull and
            // false both become true.
            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Unlike a single click, a double click on any column toggles the row's flag.
            if (e == null || e.RowIndex < 0)
            {
                return;
            }
            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        private void checkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckBoxForAllRows(checkSelectAll.Checked);
        }

        private void AddHandlerToGrid(string pExtension, string pDisplayName, string pObjectId)
        {
            // List.Contains compares IDs with exact, case-sensitive string equality.
            if (_objectIdList.Contains(pObjectId))
            {
                Logger.Log("Duplicate handler encountered in import file Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nSkipping row");
                return;
            }
            // The ID is recorded before the row is added, so it stays in the list even if the add
            // below throws.
            _objectIdList.Add(pObjectId);

            try
            {
                // Adds an empty row first and then fills its columns by name.
                DataRow oRow = _dataTableCsv.Rows.Add();
                oRow["dtmfaccessid"] = pExtension;
                oRow["displayname"] = pDisplayName;
                oRow["objectid"] = pObjectId;
            }
            catch (Exception ex)
            {
                Logger.Log("(error) adding handler to grid Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nerror=" + ex.Message, true, true, false, false, true, false, false);
                if (Debugger.IsAttached) Debugger.Break();
            }
        }

        /// <summary>
        /// Builds a query from the chosen selection type and loads its result as the new grid
        /// table; extension ranges take a separate path.
        /// </summary>
        private void buttonAddRowsToGrid_Click(object sender, EventArgs e)
        {
            string strQuery;
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                strQuery = "SELECT DisplayName, DTMFAccessId, ObjectId FROM NameLookupHandlers";
            }
            else
            {
                strQuery = "SELECT DisplayName, DTMFAccessId, ObjectId FROM vw_DirectoryHandler";
            }

            switch (comboObjectSelectionType.Text.ToLower())
            {
                // Both bounds must be non-empty, parse as unsigned numbers, and satisfy low <=
                // high; equal bounds select a single extension.
                case "handlers in this extension range":
                    {
                        if (textExtLow.Text.Length == 0)
                        {
                            MessageBox.Show("You must enter a number for the low extension value");
                            return;
                        }
                        if (textExtHigh.Text.Length == 0)
                        {
                            MessageBox.Show("You must enter a number for the high extension value");
                            return;
                        }
                        ulong iLow;
                        if (!ulong.TryParse(textExtLow.Text, out iLow))
                        {
                            MessageBox.Show("Only numbers are allowed for the low extension range value");
                            return;
                        }
                        ulong iHigh;
                        if (!ulong.TryParse(textExtHigh.Text, out iHigh))
                        {
                            MessageBox.Show("Only numbers are allowed for the high extension range value");
                            return;
                        }
                        if (iLow > iHigh)
                        {
                            MessageBox.Show("The low extension value must be lower than the high extension value");
                            return;
                        }
                        // The range path builds its own queries, so the base query set above is
                        // not used.
                        AddHandlersByExtensionRange(iLow, iHigh);
                        return;
                    }
                case "handlers with this string in their display name":
                    {
                        // Example: " Sales's " becomes sales''s, giving LIKE '%sales''s%'; an
                        // empty box gives LIKE '%%'.
                        string strSearch = textGeneric.Text.Trim().ToLower().Replace("'", "''");
                        if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                        {
                            strQuery += " WHERE DisplayName LIKE '%" + strSearch + "%'";
                        }
                        else
                        {
                            // Against the live server, the display name is lowercased before the
                            // compare, matching the lowercased search text.
                            strQuery += " WHERE fn_tolower(DisplayName)::varchar(64) LIKE '%" + strSearch + "%'";
                        }
                        break;
                    }
                case "all directory handlers":
                    {
                        break;
                    }
                // An unknown selection is logged, and the unfiltered base query still runs.
                default:
                    {
                        if (Debugger.IsAttached) Debugger.Break();
                        Logger.Log("(error) invalid selection passed to buttonAddHandlersToGrid on FormChooseDirectoryHandlers:" + comboObjectSelectionType.Text, true, true, false, false, true, false, false);
                        break;
                    }
            }

            if (strQuery.Length == 0)
            {
                if (Debugger.IsAttached) Debugger.Break();
                return;
            }

            Cursor = Cursors.WaitCursor;
            buttonAddRowsToGrid.Enabled = false;
            dataGridView.DataSource = null;
            // This matches the default of true given to the new selected column below; its handler
            // acts on the table that is about to be replaced.
            checkSelectAll.Checked = true;

            DbFetchResult result;
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                // The out parameter replaces _dataTableCsv with a new table whose column names are
                // the ones returned by the query.
                result = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strQuery, out _dataTableCsv);
            }
            else
            {
                result = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strQuery, out _dataTableCsv);
            }

            // On failure the grid stays unbound from the earlier DataSource = null, so it shows no
            // rows.
            if (!result.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) fetching handlers in ButtonAddHandlersToGrid_Click on FormChooseDirectoryHandlers:" + strQuery + "\nError=" + result.ErrorDetails);
            }
            else
            {
                var oColumn = new DataColumn { DataType = typeof(bool), ColumnName = "selected" };
                // With a default of true, every fetched row starts selected when the column is
                // added.
                oColumn.DefaultValue = true;
                _dataTableCsv.Columns.Add(oColumn);
                // Moving the flag to ordinal 0 makes it the first grid column, which
                // dataGridView_CellClick relies on through its ColumnIndex check.
                oColumn.SetOrdinal(0);

                try
                {
                    dataGridView.DataSource = _dataTableCsv;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) binding dataset to grid in buttonAddHandlersToGrid on FormChooseDirectoryHandlers:" + ex.Message, true, true, false, false, true, false, false);
                }
                UpdateGridDisplay();
            }

            Cursor = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
        }
    }
}
