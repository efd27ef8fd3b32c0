/*
 * Wizard page that lets the user pick post-greeting recordings to restore. On load, ReloadData
 * offers two filter choices; in the two tenant-backup restore modes the load handler also runs the
 * Add step at once. The Add step builds a SELECT whose source and database depend on
 * GlobalItems.RestoreMode. It fills _dataTableCsv, puts a boolean "selected" column in front and
 * binds the table to the grid. Cell clicks and the select-all checkbox change the "selected"
 * values, and GetSelectedGreetings and IsAtLeastOneItemSelectedForRestore read them back from the
 * grid rows.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Windows.Forms;

using Calranex.Utility;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormChoosePostGreetingRecordings : FrmWizardPageBase
    {
        /// <summary>
        /// Lazily created shared instance, reset to null when that form closes so the next Default
        /// access builds a fresh form instead of returning a closed one.
        /// </summary>
        private static FormChoosePostGreetingRecordings _defaultInstance;

        public static FormChoosePostGreetingRecordings Default
        {
            get
            {
                if (FormChoosePostGreetingRecordings._defaultInstance == null)
                {
                    FormChoosePostGreetingRecordings._defaultInstance = new FormChoosePostGreetingRecordings();
                    FormChoosePostGreetingRecordings._defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return FormChoosePostGreetingRecordings._defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            FormChoosePostGreetingRecordings._defaultInstance = null;
        }

        /// <summary>
        /// Walks every grid row and keeps only rows whose "selected" cell holds true, copying
        /// ObjectId and DisplayName as strings; the list is empty when nothing is checked or the
        /// grid has no rows.
        /// </summary>
        public System.Collections.Generic.List<ObjectDetails> GetSelectedGreetings()
        {
            List<ObjectDetails> oObjectDetailsList = new List<ObjectDetails>();

            foreach (DataGridViewRow gridRow in dataGridView.Rows)
            {
                if (!gridRow.Cells["selected"].Value.Equals(true)) continue;
                ObjectDetails oObjectDetails = new ObjectDetails();
                oObjectDetails.ObjectId = gridRow.Cells["ObjectId"].Value.ToString();
                oObjectDetails.DisplayName = gridRow.Cells["DisplayName"].Value.ToString();

                oObjectDetailsList.Add(oObjectDetails);
            }

            return oObjectDetailsList;
        }

        public bool IsAtLeastOneItemSelectedForRestore()
        {
            // Same test as GetSelectedGreetings, but it stops at the first checked row.
            return dataGridView.Rows.Cast<DataGridViewRow>().Any(oRow => oRow.Cells["selected"].Value.Equals(true));
        }

        public FormChoosePostGreetingRecordings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Table bound to the grid; each FillDataTableBlocking call replaces it through its out
        /// parameter, and SetCheckBoxForAllRows writes into its rows directly.
        /// </summary>
        DataTable _dataTableCsv = new DataTable();

        private void FormChoosePostGreetingRecordings_Load(object sender, EventArgs e)
        {
            Calranex.Utility.Logger.Log("Entering FormChoosePostGreetingRecordings", true, true, false, false, false, false, false);

            // ReloadData sets SelectedIndex to 0, which raises SelectedIndexChanged and so runs
            // UpdateInputOptions before any fetch.
            ReloadData();

            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)
            {
                // In these two modes the list is fetched immediately with the default "All
                // greetings" filter, without waiting for the Add button.
                ButtonAddRowsToGrid_Click(sender, e);
            }
        }

        private void ComboObjectSelectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateInputOptions();
        }

        private void DataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only clicks in column 0 toggle, since the "selected" column is moved to ordinal 0;
            // RowIndex -1 is the header row.
            if (e.ColumnIndex != 0 || e.RowIndex < 0) return;

            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Unlike CellClick, a double-click toggles the row from any column.
            if (e == null || e.RowIndex < 0) return;

            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckBoxForAllRows(checkSelectAll.Checked);
        }

        private void ButtonAddRowsToGrid_Click(object sender, EventArgs e)
        {
            string strSql = "";
            string strDisplayName = "";
            DbFetchResult res;

            // Default mode, both tenant-backup modes and StandalonetoTenantBackup read
            // CUC_PostGreetingRecording through DirectoryBackupDatabaseFunctions; every other mode
            // reads vw_PostGreetingRecording on the current server, sorted by name. The same
            // condition chooses the filter syntax and the database below, so all three copies must
            // change together.
            if (GlobalItems.RestoreMode == default(COBRASRestoreType) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                strSql = "SELECT DisplayName, ObjectId FROM CUC_PostGreetingRecording";
            }
            else
            {
                strSql = "SELECT DisplayName, ObjectId from vw_PostGreetingRecording ORDER BY DisplayName ASC";
            }

            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "all greetings":
                    break;
                case "greetings with this string in their display name":
                    // Single quotes are doubled so the text can sit inside a SQL string literal:
                    // O'Brien becomes o''brien, giving LIKE '%o''brien%'.
                    strDisplayName = textGeneric.Text.Trim().ToLower().Replace("'", "''");

                    if (GlobalItems.RestoreMode == default(COBRASRestoreType) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                    {
                        strSql = strSql + " WHERE DisplayName LIKE '%" + strDisplayName + "%'";
                    }
                    else
                    {
                        // The server query already ends in ORDER BY, so the WHERE clause is
                        // spliced in ahead of it by replacing that text. The column is lowered
                        // with fn_tolower to match the lowered search text.
                        strSql = strSql.Replace(" ORDER BY DisplayName ASC", " WHERE fn_tolower(DisplayName)::varchar(64) LIKE '%" + strDisplayName + "%' ORDER BY DisplayName ASC");
                    }
                    break;
                default:
                    //Should never happen
                    if (Debugger.IsAttached) Debugger.Break();
                    Calranex.Utility.Logger.Log("(error) invalid selection passed to buttonAddRowsToGrid_Click:" + comboObjectSelectionType.Text, true, true, false, false, true, false, false);
                    break;
            }

            // strSql is assigned on every branch above, so this return is only a guard.
            if (strSql.Length == 0)
            {
                //This shouldnever happen
                if (Debugger.IsAttached) Debugger.Break();
                return;
            }

            Cursor = Cursors.WaitCursor;
            buttonAddRowsToGrid.Enabled = false;

            dataGridView.DataSource = null;
            // If the box was unchecked, this raises CheckedChanged, and SetCheckBoxForAllRows then
            // runs against the previous _dataTableCsv before the fetch below replaces it.
            checkSelectAll.Checked = true;

            if (GlobalItems.RestoreMode == default(COBRASRestoreType) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                // On failure the grid stays unbound, because DataSource was set to null above.
                res = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv, false);
            }
            else
            {
                res = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv, false);
            }

            if (!res.Successful)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Calranex.Utility.Logger.Log("(error) fetching greetings in buttonAddRowsToGrid_Click:" + strSql + "\nError=" + res.ErrorDetails, true, true, false, false, false, false, false);
            }
            else
            {
                // Adding a column with a DefaultValue to a table that already has rows gives each
                // existing row that value, so every fetched greeting starts checked, matching the
                // select-all box set above.
                DataColumn oColumnSelected = new DataColumn() { DataType = typeof(bool), ColumnName = "selected" };
                oColumnSelected.DefaultValue = true;
                _dataTableCsv.Columns.Add(oColumnSelected);
                // Moving the column first makes it column 0, which is the column the CellClick
                // handler tests for.
                oColumnSelected.SetOrdinal(0);

                try
                {
                    dataGridView.DataSource = _dataTableCsv;
                }
                catch (Exception ex)
                {
                    if (Debugger.IsAttached) Debugger.Break();

                    Calranex.Utility.Logger.Log("(error) binding dataset to grid in buttonAddRowsToGrid_Click on FormChoosePostGreetingRecordings:" + ex.Message,
                                                                                                               true, true, false, false, true, false, false);
                }

                UpdateGridDisplay();
            }

            // Reached on both the success and failure paths, so the cursor and button are always
            // restored.
            Cursor = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
        }

        private void ReloadData()
        {
            lblRowsInGrid.Text = "Greetings in grid: 0";
            checkSelectAll.Checked = false;

            comboObjectSelectionType.Items.Clear();

            comboObjectSelectionType.Items.Add("All greetings");
            comboObjectSelectionType.Items.Add("Greetings with this string in their display name");

            comboObjectSelectionType.SelectedIndex = 0;

            buttonAddRowsToGrid.Visible = true;
            comboObjectSelectionType.Visible = true;
        }

        private void UpdateInputOptions()
        {
            // Clears and hides every filter input, then shows only what the chosen filter needs:
            // nothing for all greetings, and the editable text box for the display-name search.
            textObjectID.Text = "";
            textGeneric.Text = "";

            comboObjectList.Visible = false;

            textGeneric.ReadOnly = true;
            textExtHigh.Visible = false;
            textExtLow.Visible = false;
            labelExtRangeTo.Visible = false;
            textGeneric.Visible = false;

            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "all greetings":
                    break;
                case "greetings with this string in their display name":
                    textGeneric.Visible = true;
                    textGeneric.ReadOnly = false;
                    textGeneric.Enabled = true;
                    break;
                default:
                    //Should never happen
                    if (Debugger.IsAttached) Debugger.Break();
                    break;
            }
        }

        private void UpdateGridDisplay()
        {
            // No columns means nothing is bound, for example after a failed fetch.
            if (dataGridView.Columns.Count == 0)
            {
                return;
            }

            dataGridView.Columns["selected"].HeaderText = " ";
            dataGridView.Columns["DisplayName"].HeaderText = "Display Name";
            dataGridView.Columns["objectid"].Visible = false;

            // With zero or one row the select-all box is hidden. Freezing, sorting, width filling
            // and the count label are then skipped, so the label keeps its earlier text.
            if (dataGridView.Rows.Count <= 1)
            {
                checkSelectAll.Visible = false;
                return;
            }

            dataGridView.Columns["selected"].Frozen = true;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            dataGridView.Sort(dataGridView.Columns["DisplayName"], ListSortDirection.Ascending);

            // Places the select-all box over the "selected" column header, 5 pixels inside the
            // grid's top-left corner.
            checkSelectAll.Top = dataGridView.Top + 5;
            checkSelectAll.Left = dataGridView.Left + 5;

            checkSelectAll.Visible = true;
            checkSelectAll.BringToFront();

            // Sums the widths of the visible columns and widens the last one by whatever space is
            // left. For example, a grid 741 wide with visible columns of 40 and 300 leaves 401, so
            // the last column becomes 701.
            int iCalculatedWidth = 0;
            DataGridViewColumn oLastVisibleColumn = null;
            foreach (DataGridViewColumn oColumn in dataGridView.Columns.Cast<DataGridViewColumn>().Where(oColumn => oColumn.Visible))
            {
                iCalculatedWidth += oColumn.Width;
                oLastVisibleColumn = oColumn;
            }

            int widthDifference = dataGridView.Size.Width - iCalculatedWidth;
            if (widthDifference > 0)
            {
                int fillWidth = oLastVisibleColumn.Width + widthDifference;
                // AutoSizeMode must be None first, or the grid's AllCells auto-sizing would
                // override the new width.
                oLastVisibleColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                oLastVisibleColumn.Width = fillWidth;
            }

            lblRowsInGrid.Text = "Greetings in grid: " + dataGridView.Rows.Count;
        }

        /// <summary>
        /// Unbinds the grid, writes pCheck into every table row, rebinds, and then runs
        /// UpdateGridDisplay again, because rebinding regenerates the columns and loses their
        /// headers, visibility, sort and widths.
        /// </summary>
        private void SetCheckBoxForAllRows(bool pCheck)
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
    }
}
