/*
 * Lets the user build a grid of call handlers to restore, filtered by one chosen criterion, and
 * returns the rows left ticked through GetSelectedHandlers. Every data access branches on
 * GlobalItems.RestoreMode: the two tenant-mode restores, standalone-to-tenant and Briefcase read
 * the backup database through DirectoryBackupDatabaseFunctions, and other modes query the live
 * server through GlobalItems.CurrentConnectionServer. The selection combo drives
 * UpdateInputOptions, which shows the inputs for that criterion. The Add button then either builds
 * one SQL query and runs it on a worker task behind a modal splash, or, for extension ranges and
 * CSV files, adds handlers one at a time through AddHandlerByObjectId and AddHandlerToGrid. All
 * paths fill the shared _dataTableCsv, whose boolean "selected" column backs the checkbox column,
 * and finish in UpdateGridDisplay.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using Calranex.Utility;
using System.Diagnostics;
using Calranex.Unity.Connection;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormChooseHandlers : FrmWizardPageBase
    {
        /// <summary>
        /// Shared instance, created lazily. It is cleared when that instance closes, so the next
        /// read of Default builds a fresh form instead of returning the closed one.
        /// </summary>
        private static FormChooseHandlers _defaultInstance;
        public static FormChooseHandlers Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormChooseHandlers();
                    _defaultInstance.FormClosed += DefaultInstance_formClosed;
                }

                return _defaultInstance;
            }
        }

        /// <summary>
        /// Handler for the shared instance's FormClosed event. Nulling the field makes the Default
        /// getter create a new form on its next call.
        /// </summary>
        private static void DefaultInstance_formClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        /// <summary>
        /// ObjectIds already added to _dataTableCsv. AddHandlerToGrid checks this list, so a
        /// handler matched twice (for example by two CSV rows) appears only once. It is cleared at
        /// the start of each extension-range or CSV load.
        /// </summary>
        private readonly List<string> _objectIdList = new List<string>();
        /// <summary>
        /// Table bound to the grid. The worker in ButtonAddHandlersToGrid_Click replaces it
        /// wholesale; the range and CSV loaders clear it and refill it in place.
        /// </summary>
        private DataTable _dataTableCsv = new DataTable();
        /// <summary>
        /// One splash instance is reused for every background fetch. It is shown modally on the UI
        /// thread and closed from the worker through CloseSplash.
        /// </summary>
        private readonly FrmSplashScreen _splashScreen = new FrmSplashScreen();

        private delegate void CloseSplashDelegate();

        public FormChooseHandlers()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Walks the grid rows and builds an ObjectDetails for each row whose "selected" cell holds
        /// true. Any other value, including an unset cell, leaves the row out. Cells are read by
        /// column name, so the ObjectId, DisplayName, DTMFAccessId and IsTemplate columns must be
        /// present.
        /// </summary>
        public List<ObjectDetails> GetSelectedHandlers()
        {
            List<ObjectDetails> _retList = new List<ObjectDetails>();
            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                if (oRow.Cells["selected"].Value.Equals(true))
                {
                    ObjectDetails info = new ObjectDetails();
                    info.ObjectId = oRow.Cells["ObjectId"].Value.ToString();
                    info.DisplayName = oRow.Cells["DisplayName"].Value.ToString();
                    info.DtmfAccessId = oRow.Cells["DTMFAccessId"].Value.ToString();
                    // IsTemplate is read through its text form and converted with the ToBool
                    // extension.
                    info.IsTemplate = oRow.Cells["IsTemplate"].Value.ToString().ToBool();
                    _retList.Add(info);

                }
            }
            return _retList;
        }

        /// <summary>
        /// Uses the same test as GetSelectedHandlers but stops at the first ticked row. Returns
        /// false for an empty grid.
        /// </summary>
        public bool IsAtLeastOneItemSelectedForRestore()
        {
            return dataGridView.Rows.Cast<DataGridViewRow>().Any(oRow => oRow.Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// First rebuilds the criteria list, which selects "All call handlers" at index 0. In the
        /// two tenant-mode restores it then runs the Add handler at once, so the grid opens already
        /// filled with every non-primary handler.
        /// </summary>
        private void FormChooseHandlers_Load(object sender, System.EventArgs e)
        {
            Logger.Log("Entering FormChooseHandlers", true, true, false, false, false, false);
            ReloadData();
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone)
            {
                ButtonAddHandlersToGrid_Click(sender, e);
            }
        }

        private void ComboHandlerSelectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateInputOptions();
        }

        /// <summary>
        /// The designer attaches this handler to both CellClick and CellDoubleClick. Header clicks
        /// arrive with RowIndex -1 and are ignored. The row's "selected" cell is flipped: true
        /// becomes false, and any other value, including an unset cell, becomes true.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e == null || e.RowIndex < 0)
            {
                return;
            }
            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        private void CheckSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            // Other methods also set checkSelectAll.Checked from code, and this handler runs in
            // those cases too whenever the value actually changes.
            SetCheckBoxForAllRows(checkSelectAll.Checked);
        }

        /// <summary>
        /// Fills the inputs for criteria that need a picked object. Choosing a distribution list
        /// sets textObjectID, which the query uses, and textGeneric, which is shown to the user.
        /// The CSV choice puts the chosen path into textGeneric.
        /// </summary>
        private void ButtonSelect_Click(object sender, EventArgs e)
        {
            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "handlers with this distribution list as recipient":
                        // Backup modes pick the list from the backup database and detect a cancel
                        // through CancelHit. Live modes use the server picker and accept only
                        // DialogResult.OK.
                        if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                            GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                            GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup ||
                            GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                        {
                            using (FrmSelectObjectFromBackupDatabase frm = new FrmSelectObjectFromBackupDatabase(SearchObjectType.DistributionList))
                            {
                                frm.ShowDialog();
                                if (!frm.CancelHit)
                                {
                                    textObjectID.Text = frm.TargetObjectId;
                                    textGeneric.Text = frm.TargetDisplayName;
                                }
                            }
                        }
                        else
                        {
                            using (
                                FrmSelectObjectFromConnection frm = new FrmSelectObjectFromConnection(
                                    SearchObjectType.DistributionList,0,false,""))
                            {
                                if (frm.ShowDialog() == DialogResult.OK)
                                {
                                    textObjectID.Text = frm.TargetObjectId;
                                    textGeneric.Text = frm.TargetDisplayName;
                                }
                            }
                        }
                    break;
                case "handlers in this csv file":
                    // A non-empty FileName is taken as the selection. Whether the file exists is
                    // checked only when Add is pressed.
                    OpenFileDialog1.ShowDialog();
                    if (OpenFileDialog1.FileName.Length > 0)
                    {
                        textGeneric.Text = OpenFileDialog1.FileName;
                    }
                    break;
                default:
                    if (Debugger.IsAttached) { Debugger.Break(); }
                        break;
            }
        }

        /// <summary>
        /// Appends one row to _dataTableCsv unless its ObjectId is already in _objectIdList; a
        /// duplicate is logged and skipped. The id is recorded before the row is added, so a row
        /// that fails to add still counts as present on later calls. Only the extension, display
        /// name and ObjectId are filled here.
        /// </summary>
        private void AddHandlerToGrid(string pExtension, string pDisplayName,string pObjectId)
        {

            if (_objectIdList.Contains(pObjectId))
            {
                Logger.Log("Duplicate handler encountered in import file Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nSkipping row",true,true,false,false,false,false);
                return;
            }
            _objectIdList.Add(pObjectId);
            try
            {
                DataRow newRow = _dataTableCsv.Rows.Add();
                newRow["dtmfaccessid"] = pExtension;
                newRow["displayname"] = pDisplayName;
                newRow["objectid"] = pObjectId;

            }
            catch (Exception ex)
            {
                Logger.Log("(error) adding handler to grid Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nerror=" + ex.Message, true,true,false,false,true,false);
                if (Debugger.IsAttached) { Debugger.Break(); }
            }
        }

        /// <summary>
        /// Builds a SQL filter from the chosen criterion and loads the matching non-primary
        /// handlers into a new table on a worker task. The extension-range and CSV choices are
        /// validated here, then handed to their own loaders, and return early. Text the user typed
        /// or picked has its single quotes doubled before it is embedded in a SQL literal.
        /// </summary>
        private void ButtonAddHandlersToGrid_Click(object sender, EventArgs e)
        {
            DbFetchResult ret;
            string strSql;
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup ||
                GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
            {
                // The backup table stores the display name in TextName. Aliasing it keeps the
                // grid's column names the same as in the live view query.
                strSql = "SELECT TextName as DisplayName, DTMFAccessId, ObjectId, IsTemplate " +
                         "FROM CallHandlers " +
                         "WHERE IsPrimary=0";
            }
            else
            {
                strSql = "SELECT DisplayName, DTMFAccessId, ObjectId, IsTemplate " +
                         "FROM vw_CallHandler " +
                         "WHERE IsPrimary=0";
            }

            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "handlers with this distribution list as recipient":
                    // A list must have been picked through Select, because the filter uses its
                    // ObjectId, not the displayed name.
                    if (textObjectID.Text.Length == 0)
                    {
                        MessageBox.Show("You must first select a public distribution list");
                        return;
                    }
                    if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                            GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                            GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup ||
                            GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                    {
                        // The backup table and the live view use different names for the recipient
                        // column.
                        strSql += " AND RecipientObjectId='" + textObjectID.Text.Replace("'", "''") + "'";
                    }
                    else
                    {
                        strSql += " AND Recipient_DistributionListObjectId='" + textObjectID.Text.Replace("'", "''") + "'";
                    }
                    break;
                case "handlers in this extension range":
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
                    // Both bounds must parse as unsigned integers, and low must not exceed high.
                    // For example, "1000" and "1999" pass, "1999" and "1000" are refused, and
                    // "12a" is refused as non-numeric.
                    ulong low, high;
                    if (!ulong.TryParse(textExtLow.Text, out low))
                    {
                        MessageBox.Show("Only numbers are allowed for the low extension range value");
                        return;
                    }
                    if (!ulong.TryParse(textExtHigh.Text, out high))
                    {
                        MessageBox.Show("Only numbers are allowed for the high extension range value");
                        return;
                    }
                    if (low > high || low < 0 || high < 0)
                    {
                        MessageBox.Show("The low extension value must be lower than the high extension value");
                        return;
                    }
                    AddHandlersByExtensionRange(low, high);
                    return;

                case "handlers in this csv file":
                    if (textGeneric.Text.Length == 0)
                    {
                        MessageBox.Show("You must first select a CSV file to import from");
                        return;
                    }
                    // AddHandlersFromCsv checks the path again before opening it.
                    if (!File.Exists(textGeneric.Text))
                    {
                        MessageBox.Show("You must first select a valid CSV file to import from");
                        return;
                    }
                    AddHandlersFromCsv(textGeneric.Text);
                    return;

                case "handlers associated with this phone system":
                    if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                            GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                            GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup ||
                            GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                    {
                        // Backed-up Connection systems key switches by an ObjectId string, which
                        // is quoted here. Other systems use a numeric SwitchId, which is not
                        // quoted. This matches the key column UpdateInputOptions loaded into
                        // comboObjectList.
                        if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        {
                            strSql += " AND MediaSwitchObjectId='" +
                                      DirectoryBackupDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) +
                                      "'";
                        }
                        else
                        {
                            strSql += " AND SwitchId=" +
                                      DirectoryBackupDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList);
                        }
                    }
                    else
                    {
                        strSql += " AND MediaSwitchObjectId='" +
                                  ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) + "'";
                    }
                    break;

                case "handlers with this string in their display name":
                    if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                        GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                        GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup ||
                        GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                    {
                        // The input is trimmed, lower-cased and wrapped in % for a substring
                        // match; for example, "Sales " becomes LIKE '%sales%'. The live query also
                        // lowers DisplayName through fn_tolower, so that match ignores case. The
                        // backup query compares TextName as stored.
                        strSql += " AND TextName LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
                    }
                    else
                    {
                        strSql += " AND fn_tolower(DisplayName)::varchar(64) LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
                    }
                    break;

                case "handlers associated with this search partition":
                    if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                    {
                        strSql += " AND PartitionObjectId='" + DirectoryBackupDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) + "'";
                    }
                    else
                    {
                        strSql += " AND PartitionObjectId='" + ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboObjectList) + "'";
                    }

                    break;

                // No extra filter is added, so every non-primary handler is returned.
                case "all call handlers":
                    break;
                default:
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    Logger.Log("(error) invalid selection passed to buttonAddHandlersToGrid:" + comboObjectSelectionType.Text, true, true, false, false, true, false);
                    break;
            }

            if (strSql.Length == 0)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                return;
            }

            Cursor = Cursors.WaitCursor;
            buttonAddRowsToGrid.Enabled = false;
            dataGridView.DataSource = null;
            // When the box was unchecked, setting Checked runs CheckSelectAll_CheckedChanged
            // against the old table. It therefore comes before _dataTableCsv is set to null; the
            // worker then supplies the new table through its out parameter.
            checkSelectAll.Checked = true;
            _dataTableCsv = null;
            // The worker fills the table and prepends a "selected" bool column that defaults to
            // true. It binds the table through BindGridToDataSource, which moves onto the UI
            // thread, and finally closes the splash.
            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(10);
                if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                {
                    ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv);
                }
                else
                {
                    ret = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv);
                }
                // On failure the error is logged and the grid stays unbound, but the splash is
                // still closed below.
                if (!ret.Successful)
                {
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    Logger.Log("(error) fetching handlers in ButtonAddHandlersToGrid_Click:" + strSql + "\nError=" + ret.ErrorDetails, true, true, false, false, false, false);
                }
                else
                {
                    DataColumn sourceColumn = new DataColumn {DataType = typeof (bool), ColumnName = "selected"};
                    sourceColumn.DefaultValue = true;
                    _dataTableCsv.Columns.Add(sourceColumn);
                    // SetOrdinal(0) moves the checkbox column to the front. UpdateGridDisplay
                    // freezes it there and places the select-all box over its header.
                    sourceColumn.SetOrdinal(0);
                    BindGridToDataSource();
                }
                CloseSplash();
            });
            // ShowDialog blocks this handler but keeps processing messages, so the worker's Invoke
            // calls for binding and closing still run. The cursor and Add button are restored only
            // after CloseSplash has closed the splash.
            _splashScreen.ShowDialog(this);
            Cursor = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
        }

        private delegate void BindGridToDataSourceDelegate();

        /// <summary>
        /// When called from the worker, it re-enters itself on the UI thread through Invoke, then
        /// binds _dataTableCsv and formats the grid. A binding failure is logged, and formatting
        /// still runs.
        /// </summary>
        private void BindGridToDataSource()
        {
            if (dataGridView.InvokeRequired)
            {
                dataGridView.Invoke(new BindGridToDataSourceDelegate(BindGridToDataSource));
                return;
            }
            try
            {
                dataGridView.DataSource = _dataTableCsv;
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) binding dataset to grid in BindGridToDataSource on FormChooseHandlers:" + ex.Message, true, true, false, false, true, false);
            }

            UpdateGridDisplay();
        }

        /// <summary>
        /// Resets the page: it empties the table, unchecks select-all and rebuilds the criteria
        /// list. Setting SelectedIndex to 0 selects "All call handlers" and triggers
        /// UpdateInputOptions.
        /// </summary>
        private void ReloadData()
        {
            InitalizeCsvDataTable();

            lblRowsInGrid.Text = "Handlers in grid: 0";
            checkSelectAll.Checked = false;
            comboObjectSelectionType.Items.Clear();
            comboObjectSelectionType.Items.Add("All call handlers");
            comboObjectSelectionType.Items.Add("Handlers in this extension range");
            comboObjectSelectionType.Items.Add("Handlers in this CSV file");
            comboObjectSelectionType.Items.Add("Handlers with this string in their display name");
            // The search-partition option is offered only for live Connection-to-Connection
            // restores or when the backup came from a Connection system.
            if (GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection ||
                (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion != null &&
                 DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection))
            {
                comboObjectSelectionType.Items.Add("Handlers associated with this search partition");
            }
            comboObjectSelectionType.SelectedIndex = 0;
            buttonAddRowsToGrid.Visible = true;
            comboObjectSelectionType.Visible = true;
        }

        /// <summary>
        /// Clears both text inputs and hides every criterion control, then shows only the controls
        /// the current choice uses. textGeneric has three roles: a read-only display of the picked
        /// distribution list, a read-only CSV path filled by Select, and an editable search string.
        /// The switch and partition choices also load comboObjectList from the matching database.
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
            buttonSelect.Visible = false;
            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "handlers with this distribution list as recipient":
                    textGeneric.Visible = true;
                    buttonSelect.Visible = true;
                break;
                case "handlers in this extension range":
                    textExtHigh.Visible = true;
                    textExtLow.Visible = true;
                    labelExtRangeTo.Visible = true;
                    break;

                case "handlers in this csv file":
                    textGeneric.Visible = true;
                    buttonSelect.Visible = true;
                    break;

                case "handlers associated with this phone system":
                    comboObjectList.Visible = true;
                    if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                            GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                            GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup ||
                            GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                    {
                        // The key column loaded into the combo must agree with the filter built in
                        // ButtonAddHandlersToGrid_Click: ObjectID for backed-up Connection
                        // systems, SwitchId otherwise.
                        if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                        {
                            DirectoryBackupDatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "Switches",
                                                                                     "DisplayName", "ObjectID", "");
                        }
                        else
                        {
                            DirectoryBackupDatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "Switches",
                                                                                     "DisplayName", "SwitchId", "");
                        }
                    }
                    else
                    {

                        GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboObjectList,
                                                                                                      "vw_MediaSwitch",
                                                                                                      "DisplayName",
                                                                                                      "ObjectId", false,
                                                                                                      "", "", true);
                    }
                    break;

                case "handlers with this string in their display name":
                    textGeneric.Visible = true;
                    textGeneric.ReadOnly = false;
                    textGeneric.Enabled = true;
                    break;

                case "handlers associated with this search partition":
                    comboObjectList.Visible = true;
                    if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone ||
                            GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                            GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup ||
                            GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                    {
                        DirectoryBackupDatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "CUC_Partition", "Name",
                                                                                 "ObjectID", "");
                    }
                    else
                    {
                        GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboObjectList, "vw_Partition", "Description", "ObjectID");
                    }
                    break;

                case "all call handlers":
                    break;
                default:
                    if (Debugger.IsAttached) { Debugger.Break(); }
                    break;
            }
        }

        /// <summary>
        /// Formats the grid once a table with at least four columns is bound; with fewer columns,
        /// including the unbound state, it returns without changing anything. It renames the
        /// headers, puts the checkbox, Template and Display Name columns first, and hides ObjectId.
        /// In live Connection-to-Connection restores it also hides the Template column.
        /// </summary>
        private void UpdateGridDisplay()
        {
            if (dataGridView.Columns.Count < 4)
            {
                return;
            }
            dataGridView.Columns["selected"].HeaderText = " ";
            dataGridView.Columns["IsTemplate"].HeaderText = @"Template";
            dataGridView.Columns["IsTemplate"].SortMode = DataGridViewColumnSortMode.Automatic;
            dataGridView.Columns["IsTemplate"].DisplayIndex = 1;
            
            dataGridView.Columns["DisplayName"].HeaderText = @"Display Name";
            dataGridView.Columns["DisplayName"].DisplayIndex = 2;

            dataGridView.Columns["DTMFAccessID"].HeaderText = @"Extension";

            dataGridView.Columns["objectid"].Visible = false;
            if(GlobalItems.RestoreMode == COBRASRestoreType.HotModeConnectionToConnection)
            {
                dataGridView.Columns["IsTemplate"].Visible = false;
            }

            // An empty result hides the select-all box and stops before freezing or sorting.
            if (dataGridView.Rows.Count < 1)
            {
                lblRowsInGrid.Text = @"Handlers in grid: 0";
                checkSelectAll.Visible = false;
                return;
            }
            // For a non-empty grid, the first two columns are frozen so they stay visible while
            // scrolling, and the rows are sorted by display name.
            dataGridView.Columns["selected"].Frozen = true;
            dataGridView.Columns["IsTemplate"].Frozen = true;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridView.Font, System.Drawing.FontStyle.Bold);
            dataGridView.Sort(dataGridView.Columns["DisplayName"], ListSortDirection.Ascending);
            // The box is placed 5 pixels into the grid so it sits over the header cell of the
            // "selected" column. BringToFront keeps it above the grid.
            checkSelectAll.Top = dataGridView.Top + 5;
            checkSelectAll.Left = dataGridView.Left + 5;
            checkSelectAll.Visible = true;
            checkSelectAll.BringToFront();
            lblRowsInGrid.Text = "Handlers in grid: " + dataGridView.Rows.Count.ToString();
            dataGridView.ForceResize();
        }
  
        /// <summary>
        /// Rebinds _dataTableCsv after a CSV import and ticks select-all. When that changes the
        /// box's state, CheckSelectAll_CheckedChanged ticks every row.
        /// </summary>
        private void RefreshGridData()
        {
            dataGridView.DataSource = _dataTableCsv;
            UpdateGridDisplay();
            if (dataGridView.Rows.Count > 0)
            {
                lblRowsInGrid.Text = "Handlers in grid: " + dataGridView.Rows.Count.ToString().Trim();
                checkSelectAll.Checked = true;
            }
            else
            {
                lblRowsInGrid.Text = "Handlers in grid: 0";
            }
        }

        /// <summary>
        /// Unbinds the grid while writing every row's "selected" value, then rebinds and reformats
        /// it. Reformatting re-sorts the rows by display name.
        /// </summary>
        private void SetCheckBoxForAllRows(bool pCheck)
        {
            Cursor = Cursors.WaitCursor;
            dataGridView.DataSource = null;
            foreach (DataRow r in _dataTableCsv.Rows)
            {
                r["selected"] = pCheck;
            }
            dataGridView.DataSource = _dataTableCsv;
            UpdateGridDisplay();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Always empties the rows but builds the columns only once. If a "selected" column already
        /// exists, the current columns are kept as they are, including those of a table that came
        /// from a query. String comparisons in the table ignore case.
        /// </summary>
        private void InitalizeCsvDataTable()
        {
            _dataTableCsv.Clear();
            if (_dataTableCsv.Columns.Contains("selected"))
            {
                return;
            }
            _dataTableCsv.CaseSensitive = false;
            _dataTableCsv.Columns.Add("selected", typeof(bool), " ");
            _dataTableCsv.Columns.Add("IsTemplate", typeof(bool));
            _dataTableCsv.Columns.Add("dtmfaccessid", typeof(string));
            _dataTableCsv.Columns.Add("displayname", typeof(string));
            _dataTableCsv.Columns.Add("objectid", typeof(string));

        }

        /// <summary>
        /// Fetches the ObjectID and extension of every non-primary handler and keeps those whose
        /// extension parses as an unsigned integer within the inclusive range. Each kept handler is
        /// added through AddHandlerByObjectId, which queries that handler again. The whole load
        /// runs synchronously on the UI thread with no splash.
        /// </summary>
        private void AddHandlersByExtensionRange(ulong pExtensionStart, ulong pExtensionEnd)
        {
            if (pExtensionEnd < pExtensionStart)
            {
                Logger.Log("(error) invalid extension ranges passed to AddHandlersbyExtensionRange on FormChooseHandlers. Low=" + pExtensionStart.ToString() + ", high=" + pExtensionEnd.ToString(), true, true, false, false, false, false);
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            buttonAddRowsToGrid.Enabled = false;
            dataGridView.DataSource = null;
            InitalizeCsvDataTable();
            _objectIdList.Clear();
            checkSelectAll.Checked = false;
            DataTable dt;
            DbFetchResult ret;
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
            {
                ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, DTMFAccessID FROM CallHandlers WHERE IsPrimary =0 ", out dt);
            }
            else
            {
                ret = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, DTMFAccessID FROM vw_CallHandler WHERE IsPrimary=0", out dt);
            }
            // On a failed fetch the cursor and Add button are restored here, because the method
            // returns before the normal restore below.
            if (!ret.Successful)
            {
                Logger.Log("(error) fetching handlers for extension check in AddHandlersByExtensionRange in FormChooseHandlers:" + ret.ToString(), true, true, false, false, false, false);
                Cursor.Current = Cursors.Default;
                buttonAddRowsToGrid.Enabled = true;
                return;
            }
            foreach (DataRow r in dt.Rows)
            {
                ulong extension;
                // Extensions containing letters or other non-digits fail to parse and are logged
                // and skipped. For example, with the range 1000–1999, "1500" is added, "2000" is
                // outside the range, and "15A0" is skipped.
                if (!ulong.TryParse(r["DTMFAccessID"].ToString(), out extension))
                {
                    Logger.Log("(error) converting extension to unsigned long in AddHandlerByExtensionRange on FormChooseHandlers:" + r["DTMFAccessId"].ToString(), true, true, false, false, false, false);
                    continue;
                }
                if (extension <= pExtensionEnd && extension >= pExtensionStart)
                {
                    AddHandlerByObjectId(r["ObjectId"].ToString());
                }
            }
            dt.Dispose();
            Cursor.Current = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
            try
            {
                dataGridView.DataSource = _dataTableCsv;
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) binding dataset to grid in AddHandlersByExtensionRange on FormChooseHandlers:" + ex.Message, true, true, false, false, true, false);
            }

            UpdateGridDisplay();
        }

        /// <summary>
        /// Looks a handler up by ObjectId and adds it only when exactly one row comes back; only
        /// then does it return true. An empty id, a failed query, or zero or several matches all
        /// return false.
        /// </summary>
        private bool AddHandlerByObjectId(string pCallHandlerObjectId)
        {
            string strSql;
            DbFetchResult ret = default(DbFetchResult);
            bool _retVal = false;

            if (string.IsNullOrEmpty(pCallHandlerObjectId))
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("Empty pCallHandlerObjectId passed into AddHandlerByObjectId on FormChooseHandlers", true, true, false, false, false, false);
                return false;
            }
            Logger.Log("[debug] AddHandlerByObjectId - Searching for handler by ObjectID=" + pCallHandlerObjectId, true,true,false,true,false,false);

            DataTable dtHandler;
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
            {
                strSql = "SELECT TextName as DisplayName, DTMFAccessID, ObjectID " +
                         "From CallHandlers " +
                         "WHERE ObjectId='" + pCallHandlerObjectId.Replace("'", "''") + "'";
                ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out dtHandler);
            }
            else
            {
                strSql = "SELECT DisplayName, DTMFAccessID, ObjectID " +
                         "From vw_CallHandler " +
                         "WHERE ObjectId='" + pCallHandlerObjectId.Replace("'", "''") + "'";
                ret = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out dtHandler);
            }

            if (!ret.Successful)
            {
                Logger.Log("(error) Error querying database for handlers based on ObjectID returned from search in AddHandlerByObjectID on FormChooseHandlers:" + pCallHandlerObjectId + "\nError=" + ret.ErrorDetails, true, true, false, false, false, false);
                if (dtHandler != null) { dtHandler.Dispose(); }
                return false;
            }
            // Zero or several rows leave the grid unchanged. The fetched table is disposed either
            // way.
            if (dtHandler.Rows.Count == 1)
            {
                DataRow oRow = dtHandler.Rows[0];
                AddHandlerToGrid(oRow["DTMFAccessID"].ToString(), oRow["DisplayName"].ToString(),oRow["ObjectID"].ToString());
                _retVal = true;
            }
            dtHandler.Dispose();
            return _retVal;
        }

        /// <summary>
        /// Resolves one CSV row to a handler. Returns false when both inputs are empty or the
        /// search itself fails. After a successful search it adds the handler only when pMatchCount
        /// is 1, but it returns true whatever the count.
        /// </summary>
        private bool AddHandlerByNameOrExtension(string pDisplayName, string pExtension, out int pMatchCount)
        {
            string strRetObjectId = "";
            pMatchCount = 0;
            if (string.IsNullOrEmpty(pDisplayName) && string.IsNullOrEmpty(pExtension))
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("Empty name and extension passed into AddHandlerByNameOrExtension on FormChooseHandlers", true, true, false, false, false, false);
                return false;
            }
            Logger.Log("[debug] AddHandlerByNameOrExtension - Searching for handler by name=" + pDisplayName + ", or extension=" + pExtension,true,true,false,true,false,false);

            //Handlers can have just a letter only extensions, so passing "" is okay.
            if (!ConnectionAdoNetDatabaseFunctions.IsValidExtension(pExtension))
            {
                if (!string.IsNullOrEmpty(pExtension))
                {
                    Logger.Log("    Invalid extension format:" + pExtension, true, true, false, false, false, false);
                }
                pExtension = "";
            }
            string errorString;
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
            {
                if (!DirectoryBackupDatabaseFunctions.FindCallHandlerByNameOrExtension(pDisplayName, pExtension, out pMatchCount, out strRetObjectId, out errorString))
                {
                    Logger.Log("    " + errorString);
                    return false;
                }
            }
            else if (!GlobalItems.CurrentConnectionServer.DatabaseFunctions.FindHandlerByNameOrExtension(pDisplayName,
                                                                                                         pExtension, out pMatchCount,
                                                                                                         out strRetObjectId,
                                                                                                         out errorString))
            {
                Logger.Log("    " + errorString);
                return false;
            }
            if (pMatchCount == 1)
            {
                AddHandlerByObjectId(strRetObjectId);
            }
            return true;
        }

        /// <summary>
        /// Reads the CSV header row to find the NAME and EXTENSION columns, then looks up a handler
        /// for each later row and adds the matches to the grid. Rows that cannot be used are
        /// written, with a reason, to a PARSING_FAILURES CSV log in the file's folder; that log is
        /// deleted when nothing failed. The grid is rebound once, at the end.
        /// </summary>
        private void AddHandlersFromCsv(string pCsvPath)
        {
            Logger.Log("    Adding call handlers from CSV:" + pCsvPath);
            int nameColumnNumber = -1;
            int extensionColumnNumber = -1;
            if (!File.Exists(pCsvPath))
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) CSV File not found in AddHandlersFromCSV on FormChooseHandlers:" + pCsvPath, true, true, false, false, true, false);
                return;
            }
            Microsoft.VisualBasic.FileIO.TextFieldParser csv;
            try
            {
                csv = new Microsoft.VisualBasic.FileIO.TextFieldParser(pCsvPath);
            }
            catch (ArgumentNullException ex)
            {
                if (Debugger.IsAttached) { Debugger.Break(); }
                Logger.Log("(error) reading CSV file in AddHandlersFromCSV on FormChooseHandlers:" + ex.Message, true, true, false, false, true, false);
                return;
            }
            using (csv)
            {
                csv.TextFieldType = Microsoft.VisualBasic.FileIO.FieldType.Delimited;
                // Fields are comma-separated and may be quoted, so a quoted field such as "Smith,
                // Jo" stays one field.
                csv.SetDelimiters(new[] { "," });
                csv.HasFieldsEnclosedInQuotes = true;

                //check if trying to parse an empty file
                if (csv.EndOfData)
                {
                    Logger.Log("Invalid CSV file format - check the help file for CSV file format details", true, true, false, false, true, false);
                    return;
                }
                dataGridView.DataSource = null;
                checkSelectAll.Visible = false;
                InitalizeCsvDataTable();
                _objectIdList.Clear();
                string[] csvRows = csv.ReadFields();    //reads only the first line of the file into an array
                if (csvRows == null)
                {
                    Logger.Log("Invalid CSV format.  Empty row returned fetching first line.  Check the help file for details", true, true, false, false, true, false);
                    return;
                }
                for (int j = 0; j <= csvRows.Length - 1; j++)   //loop through each entry in the first row to see if it matches a column name we're looking for
                {
                    // Matching ignores case. If a header name appears twice, the later column
                    // wins.
                    if (csvRows[j].Equals("NAME", StringComparison.OrdinalIgnoreCase))
                    {
                        nameColumnNumber = j;
                    }
                    else if (csvRows[j].Equals("EXTENSION", StringComparison.OrdinalIgnoreCase))
                    {
                        extensionColumnNumber = j;
                    }
                }
                // At least one of the two columns must exist. A file with only EXTENSION searches
                // with an empty name, and a file with only NAME searches with an empty extension.
                if (nameColumnNumber == -1 && extensionColumnNumber == -1)
                {
                    Logger.Log("Invalid CSV format.  No NAME or EXTENSION column found in the first row of the selected CSV file.  Check the help file for details", true, true, false, false, true, false);
                    return;
                }
                //the index value starts at 0, therefore we can't use ".Count"
                int minCsvColumnsNeeded = csvRows.Length - 1;

                // The failure log is created in the CSV file's own folder and starts with a header
                // line for the name, extension and reason columns.
                LoggingEx logParseFailures = new LoggingEx(Directory.GetParent(pCsvPath).ToString());
                using (logParseFailures)
                {
                    logParseFailures.StartLogging("PARSING_FAILURES", GlobalItems.CurrentConnectionServer.DatabaseServerName, "CSV", true);
                    logParseFailures.LogAsCsv("NAME, EXTENSION, ERROR_REASON");
                    int failedImports = 0;
                    int successfulImports = 0;
                    while (!csv.EndOfData)
                    {
                        try
                        {
                            csvRows = csv.ReadFields();
                            if (csvRows == null)
                            {
                                if (Debugger.IsAttached) { Debugger.Break(); }
                                Logger.Log("(error) null row returned from file reader in AddHandlersFromCSV on FormChooseHandlers");
                                continue;
                            }
                            // A row needs as many fields as the header row. With a header of
                            // NAME,EXTENSION,NOTES the minimum index is 2, so a two-field row
                            // (last index 1) is logged as an invalid column count even if both
                            // needed columns are present.
                            if ((csvRows.Length - 1) < minCsvColumnsNeeded)   //if the csv file doesn't even have the number of columns we need to get to our matching columns, skip this row 
                            {
                                failedImports++;
                                if (Debugger.IsAttached) { Debugger.Break(); }
                                logParseFailures.LogAsCsv(csvRows, "Invalid column count");
                                continue;
                            }

                            string name = "";
                            string extension = "";
                            // A missing column leaves its value empty, so only the other value is
                            // used in the lookup.
                            if (nameColumnNumber > -1)
                            {
                                name = csvRows[nameColumnNumber];
                            }
                            if (extensionColumnNumber > -1)
                            {
                                extension = csvRows[extensionColumnNumber];
                            }

                            int matchCount;
                            // A false return is recorded as "no match" when matchCount is 0, and
                            // as "more than one match" otherwise.
                            if (!AddHandlerByNameOrExtension(name, extension, out matchCount))
                            {
                                failedImports++;
                                logParseFailures.LogAsCsv(csvRows, matchCount == 0 ? "No match found for handler by name or extension" : "More than one match found for handler by name or extension");
                            }
                            else
                            {
                                successfulImports++;
                            }
                        }
                        catch (Microsoft.VisualBasic.FileIO.MalformedLineException)
                        {
                            // A malformed line counts as a failure and is logged by its raw text
                            // from ErrorLine; reading then continues with the next line.
                            failedImports++;
                            logParseFailures.LogAsCsv(new[] { csv.ErrorLine }, "Invalid line format");
                        }
                    }
                    logParseFailures.StopLogging();

                    if (failedImports == 0)
                    {
                        //no failures found parsing the file, so we don't need to keep the failure log around
                        try
                        {
                            File.Delete(logParseFailures.CurrentLogFileName);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("(warning) failed to delete CSVParsing error log file:" + logParseFailures.CurrentLogFileName + ", " + ex.Message,true,true,false,false,false,false);
                        }
                    }


                    // Rebinding ticks the rows through select-all before the summary is logged.
                    RefreshGridData();

                    if (failedImports == 0)
                    {
                        try
                        {
                            File.Delete(logParseFailures.CurrentLogFileName);
                        }
                        catch (Exception ex)
                        {
                            Logger.Log("(warning) error deleting current log file name in AddHandlersFromCSV:" + ex.Message,true,true,false,false,false,false);
                        }
                        //write the informative message to the log so that it shows up in the event viewer in the app
                        Logger.Log("CSV parse complete. " + successfulImports.ToString() + " good rows found with matching call handlers.", true, true, false, false, true, false);
                    }
                    else
                    {
                        // When rows failed, the summary includes the path of the failure log that
                        // lists them.
                        Logger.Log("CSV parse complete. " + successfulImports.ToString() +
                            " good rows found with matching call handlers and " + failedImports.ToString() +
                            " rows that were malformed or did not correspond to any handlers in the database.  You can review the failure output log file here:" + logParseFailures.CurrentLogFileName, true, true, false, false, true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Called from the worker task, so it marshals itself through this page onto the UI thread,
        /// where it runs in the modal loop of ShowDialog even before the splash has a handle.
        /// </summary>
        private void CloseSplash()
        {
            if (_splashScreen == null)
            {
                return;
            }
            if (InvokeRequired)
            {
                Invoke(new CloseSplashDelegate(CloseSplash));
                return;
            }
            // Runs on the UI thread inside the modal loop. Closing the splash ends ShowDialog in
            // ButtonAddHandlersToGrid_Click, which then restores the cursor and Add button.
            _splashScreen.Close();
        }
    }
}
