/*
 * Lets the user build a grid of public distribution lists and tick the ones to keep. Lists come
 * from the directory backup database or from the connected server, depending on
 * GlobalItems.RestoreMode. A selection-type combo decides which inputs are visible and how the Add
 * button gathers rows. For all lists or a display-name search, one query runs on a worker task
 * behind a modal splash. For an extension range or a CSV file, each list is resolved one at a time
 * through AddListByObjectId and AddListToGrid into a shared DataTable. That table is bound to the
 * grid, and its bool "selected" column drives the select-all box, the click toggles and
 * GetSelectedLists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Diagnostics;
using Calranex.Utility;
using Microsoft.VisualBasic.FileIO;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// Wizard page whose grid rows all live in _dataTableCsv. Every load path rebinds the grid to
    /// that table and then calls UpdateGridDisplay to set headers, sort and the overlaid select-all
    /// box.
    /// </summary>
    public class FormChooseDistributionLists : FrmWizardPageBase
    {
        private IContainer components;
        internal Label lblRowsInGrid;
        private CustomDataGridView dataGridView;
        internal CheckBox checkSelectAll;
        internal Button buttonSelect;
        internal Button buttonAddRowsToGrid;
        internal ComboBox comboObjectSelectionType;
        internal ComboBox comboObjectList;
        internal Label labelExtRangeTo;
        internal TextBox textExtHigh;
        internal TextBox textExtLow;
        internal TextBox textObjectID;
        internal TextBox textGeneric;
        private OpenFileDialog openFileDialog1;

        /// <summary>
        /// Object IDs already placed in the table by AddListToGrid, used to skip duplicates. It is
        /// cleared whenever the extension-range or CSV loaders reset the table.
        /// </summary>
        private readonly List<string> _objectIdList = new List<string>();
        /// <summary>
        /// Backing table for the grid. buttonAddRowsToGrid_Click replaces the whole instance with
        /// its query result, while the range and CSV loaders clear and refill the same instance.
        /// </summary>
        private DataTable _dataTableCsv = new DataTable();        
        /// <summary>
        /// Modal wait dialog shown while the worker task in buttonAddRowsToGrid_Click runs;
        /// CloseSplash ends it.
        /// </summary>
        private readonly FrmSplashScreen _splashScreen = new FrmSplashScreen();
        
        #region Default Instance

        private static FormChooseDistributionLists _defaultInstance;

        /// <summary>
        /// Lazily created shared instance. The FormClosed handler clears it, so the next read of
        /// Default builds a fresh page instead of returning a closed one.
        /// </summary>
        public static FormChooseDistributionLists Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormChooseDistributionLists();
                    _defaultInstance.FormClosed += DefaultInstance_formClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_formClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }
        #endregion

        public FormChooseDistributionLists()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Walks every grid row and copies the four text cells of rows whose selected cell holds
        /// boolean true; a DBNull or false cell counts as unticked. Cells are looked up by column
        /// name, and DataGridView name lookup ignores case, so ObjectId and DTMFAccessId match
        /// whichever casing the bound table used.
        /// </summary>
        public List<ObjectDetails> GetSelectedLists()
        {
            var objectDetailsList = new List<ObjectDetails>();

            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                // Equals(true) is used rather than a cast, so a row whose selected value is DBNull
                // is skipped instead of throwing an invalid cast.
                if (!oRow.Cells["selected"].Value.Equals(true)) continue;

                var oObjectInfo = new ObjectDetails
                {
                    ObjectId = oRow.Cells["ObjectId"].Value.ToString(),
                    DisplayName = oRow.Cells["DisplayName"].Value.ToString(),
                    DtmfAccessId = oRow.Cells["DTMFAccessId"].Value.ToString(),
                    Alias = oRow.Cells["Alias"].Value.ToString()
                };

                objectDetailsList.Add(oObjectInfo);
            }

            return objectDetailsList;
        }        

        /// <summary>
        /// True as soon as one row's selected cell equals boolean true; an empty grid returns
        /// false.
        /// </summary>
        public bool IsAtLeastOneItemSelectedForRestore()
        {
            return dataGridView.Rows.Cast<DataGridViewRow>().Any(oRow => oRow.Cells["selected"].Value.Equals(true));
        }

        /// <summary>
        /// Empties the table rows and refills the selection-type combo with its four choices.
        /// Items.Clear leaves SelectedIndex at -1, so setting it to 0 is a real change:
        /// SelectedIndexChanged fires and UpdateInputOptions lays out the inputs for the first
        /// choice.
        /// </summary>
        private void ReloadData()
        {
            InitalizeCsvDataTable();

            lblRowsInGrid.Text = "Lists in grid: 0";
            checkSelectAll.Checked = false;

            comboObjectSelectionType.Items.Clear();

            // These strings, lowercased, must match the case labels in UpdateInputOptions and
            // buttonAddRowsToGrid_Click. Rewording one here without changing those labels sends
            // that choice to their default branch.
            comboObjectSelectionType.Items.Add("All Public Distribution Lists");
            comboObjectSelectionType.Items.Add("Lists in this extension range");
            comboObjectSelectionType.Items.Add("Lists in this CSV file");            
            comboObjectSelectionType.Items.Add("Lists with this string in their display name");

            comboObjectSelectionType.SelectedIndex = 0;

            buttonAddRowsToGrid.Visible = true;
            comboObjectSelectionType.Visible = true;
        }

        /// <summary>
        /// Hides every optional input, then shows only what the chosen selection type needs: the
        /// low and high boxes for a range, the read-only path box plus Select button for CSV, and
        /// an editable text box for a name search. Both text boxes are cleared first, so switching
        /// type never carries an old path or search string into the next Add.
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

            // Lowercasing the combo text lets it match the lowercase labels below whatever casing
            // the items use.
            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "lists in this extension range":
                    textExtHigh.Visible = true;
                    textExtLow.Visible = true;
                    labelExtRangeTo.Visible = true;
                    break;
                case "lists in this csv file":
                    textGeneric.Visible = true;
                    buttonSelect.Visible = true;
                    break;
                case "lists with this string in their display name":
                    textGeneric.Visible = true;
                    textGeneric.ReadOnly = false;
                    textGeneric.Enabled = true;
                    break;
                case "all public distribution lists":
                    break;
                default:
                    // Reached when the combo text matches none of the four labels, for example
                    // when no item is selected and the text is empty.
                    if (Debugger.IsAttached) Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Returns early while fewer than five columns are bound, such as when the grid has no data
        /// source, because the named column lookups below would return null. Otherwise it sets the
        /// headers and hides objectid. When rows are present it also freezes the tick column, sorts
        /// by display name and overlays the select-all box on the tick column's header.
        /// </summary>
        private void UpdateGridDisplay()
        {
            if (dataGridView.Columns.Count < 5) return;

            dataGridView.Columns["selected"].HeaderText = " ";
            dataGridView.Columns["DisplayName"].HeaderText = "Display Name";
            dataGridView.Columns["Alias"].HeaderText = "Alias";
            dataGridView.Columns["DTMFAccessID"].HeaderText = "Extension";
            dataGridView.Columns["objectid"].Visible = false;

            // With no rows the count label is zeroed and the select-all box is hidden, so it
            // cannot be used on an empty table.
            if (dataGridView.Rows.Count < 1)
            {
                lblRowsInGrid.Text = "Lists in grid: 0";
                checkSelectAll.Visible = false;
                return;
            }

            dataGridView.Columns["selected"].Frozen = true;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            dataGridView.Sort(dataGridView.Columns["DisplayName"], ListSortDirection.Ascending);

            // checkSelectAll is a separate control positioned 5 pixels inside the grid's top-left
            // corner, over the tick column's header cell. BringToFront keeps it drawn above the
            // grid.
            checkSelectAll.Top = dataGridView.Top + 5;
            checkSelectAll.Left = dataGridView.Left + 5;
            checkSelectAll.Visible = true;
            checkSelectAll.BringToFront();

            dataGridView.ForceResize();

            lblRowsInGrid.Text = "Lists in grid: " + dataGridView.Rows.Count;
        }

        private void RefreshGridData()
        {
            // Formatting
            dataGridView.DataSource = _dataTableCsv;
            UpdateGridDisplay();

            // Only select row by default, if there are rows in grid
            if (dataGridView.Rows.Count > 0)
            {
                lblRowsInGrid.Text = "Lists in grid: " + dataGridView.Rows.Count.ToString().Trim();
                // Checking the box raises CheckedChanged only when it was unchecked, and the handler
                // then sets "selected" to true on every row. A box already checked sets them directly.
                if (checkSelectAll.Checked) SetCheckBoxForAllRows(true);
                else checkSelectAll.Checked = true;
            }
            else
            {
                lblRowsInGrid.Text = "Lists in grid: 0";
            }
        }

        /// <summary>
        /// Writes pCheck into every table row's selected field, then rebinds the grid and redoes
        /// the grid formatting. The grid is detached from the table during the write loop and bound
        /// again afterwards, so the rebind also re-applies the headers, sort and overlay from
        /// UpdateGridDisplay.
        /// </summary>
        private void SetCheckBoxForAllRows(bool pCheck)
        {
            Cursor = Cursors.WaitCursor;
            dataGridView.DataSource = null;

            // Update datatable rows' checkbox state to reflect the passed in setting
            foreach (DataRow dataRow in _dataTableCsv.Rows)
                dataRow["selected"] = pCheck;

            dataGridView.DataSource = _dataTableCsv;
            UpdateGridDisplay();
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Rows are cleared on every call, but the columns are created only once. If selected
        /// already exists the method returns, so repeated calls empty the same schema rather than
        /// adding a duplicate column name, which would throw. A table that came from the query in
        /// buttonAddRowsToGrid_Click already has selected, so it keeps that query's columns.
        /// </summary>
        private void InitalizeCsvDataTable()
        {
            _dataTableCsv.Clear();

            if (_dataTableCsv.Columns.Contains("selected")) return;

            // With CaseSensitive false, string comparisons inside the table, such as sorting and
            // Select filters, ignore case.
            _dataTableCsv.CaseSensitive = false;
            _dataTableCsv.Columns.Add("selected", typeof(bool), " ");
            _dataTableCsv.Columns.Add("dtmfaccessid", typeof(string));
            _dataTableCsv.Columns.Add("displayname", typeof(string));
            _dataTableCsv.Columns.Add("objectid", typeof(string));
            _dataTableCsv.Columns.Add("alias", typeof(string));
        }

        /// <summary>
        /// Loads every list's ObjectID and extension from the source for the current restore mode.
        /// It keeps those whose extension parses as a ulong inside the inclusive range and resolves
        /// each one through AddListByObjectId into the freshly emptied table. For example, with
        /// 1000 to 1999, a list at 1500 is added, one at 2000 is skipped, and one whose extension
        /// is 15A is logged and skipped.
        /// </summary>
        private void AddListsByExtensionRange(ulong pExtensionStart, ulong pExtensionEnd)
        {
            // Reversed bounds are logged and nothing changes. Equal bounds are allowed and select
            // a single extension.
            if (pExtensionEnd < pExtensionStart)
            {
                Logger.Log("(error) invalid extension ranges passed to AddListsByExtensionRange on FormChooseDistributionLists. Low=" + pExtensionStart + ", high=" + pExtensionEnd, true);
                return;
            }

            Cursor.Current = Cursors.WaitCursor;
            buttonAddRowsToGrid.Enabled = false;

            // The grid is unbound before the table is cleared and refilled; each exit below binds
            // it again.
            dataGridView.DataSource = null;

            // Reinitialize and reset the datatable
            InitalizeCsvDataTable();
            _objectIdList.Clear();
            // Leaves the select-all box unticked, so lists added by the range are not pre-selected
            // by this path.
            checkSelectAll.Checked = false;

            DataTable dtAllLists;
            DbFetchResult ret;
            // The four backup-based restore modes read the PublicDistributionLists table through
            // DirectoryBackupDatabaseFunctions; every other mode queries vw_DistributionList on
            // the connected server. The same four-mode test recurs throughout the class.
            if ((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
            {
                ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, DTMFAccessID FROM PublicDistributionLists ", out dtAllLists);
            }
            else
            {
                ret = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT ObjectID, DTMFAccessID FROM vw_DistributionList", out dtAllLists);
            }

            // On a failed fetch the cursor, the Add button and the grid binding are restored, so
            // the emptied table still shows and the user can retry.
            if (!ret.Successful)
            {
                Logger.Log("(error) fetching handlers for extension check in AddListsByExtensionRange in FormChooseDistributionLists:" + ret, true);
                Cursor.Current = Cursors.Default;
                buttonAddRowsToGrid.Enabled = true;
                dataGridView.DataSource = _dataTableCsv;
                UpdateGridDisplay();
                return;
            }

            foreach (DataRow dRow in dtAllLists.Rows)
            {
                ulong ulListExtension;
                // Empty or non-numeric extensions cannot be compared with the range, so they are
                // logged and the row is skipped.
                if (!ulong.TryParse(dRow["DTMFAccessID"].ToString(), out ulListExtension))
                {
                    Logger.Log("(error) converting extension to unsigned long in AddListsByExtensionRange on FormChooseDistributionLists:" + dRow["DTMFAccessId"], true);
                    continue;
                }

                if ((ulListExtension <= pExtensionEnd) && (ulListExtension >= pExtensionStart))
                    AddListByObjectId(dRow["ObjectId"].ToString());
            }

            // This table is only used for the range check; the rows shown come from the per-ID
            // queries in AddListByObjectId.
            dtAllLists.Dispose();
            Cursor.Current = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
            // If binding throws, the error is logged and UpdateGridDisplay still runs.
            try
            {
                dataGridView.DataSource = _dataTableCsv;
            }
            catch (Exception ex)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) binding dataset to grid in AddListsByExtensionRange on FormChooseDistributionLists:" + ex.Message, true, true, false, false, true, false, false);
            }
            UpdateGridDisplay();
        }
             
        /// <summary>
        /// Queries the source for the current restore mode for one list by ObjectId and adds it to
        /// the table only when exactly one row comes back. Zero or several matches, or a failed
        /// query, return false with nothing added. Single quotes in the ID are doubled so the value
        /// stays inside the SQL string literal; for example, ab'c becomes 'ab''c'.
        /// </summary>
        private bool AddListByObjectId(string pListObjectId)
        {            
            bool result = false;

            // An empty ID is refused before any query is run.
            if (string.IsNullOrEmpty(pListObjectId))
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("Empty pListObjectId passed into AddListByObjectId on FormChooseDistributionLists");
                return false;
            }            

            Logger.Log("[debug] AddListByObjectId - Searching for list by ObjectID=" + pListObjectId, true, true, false, true, false, false, false);

            string strSql;
            DataTable dtMatches;
            DbFetchResult ret;
            if ((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
            {                
                strSql = "SELECT DisplayName, DTMFAccessID, ObjectID, Alias " +
                            "From publicDistributionLists" +
                            " WHERE ObjectId='" + pListObjectId.Replace("'", "''") + "'";

                ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out dtMatches);
            }
            else
            {
                strSql = "SELECT DisplayName, DTMFAccessID, ObjectID, Alias " +
                            "From vw_DistributionList" +
                            " WHERE ObjectId='" + pListObjectId.Replace("'", "''") + "'";

                ret = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out dtMatches);
            }

            if(!ret.Successful)
            {
                Logger.Log("(error) Error querying database for handlers based on ObjectID returned from search in AddListByObjectID on FormChooseDistributionLists:" + pListObjectId + "\nError=" + ret.ErrorDetails, true);
                // The result table is disposed on this error path and again on the normal exit
                // below.
                if (dtMatches != null) dtMatches.Dispose();
                return false;
            }            

            if (dtMatches.Rows.Count == 1)
            {
                DataRow dRow = dtMatches.Rows[0];
                AddListToGrid(dRow["DTMFAccessID"].ToString(), dRow["DisplayName"].ToString(), dRow["Alias"].ToString(), dRow["ObjectID"].ToString());
                result = true;
            }

            dtMatches.Dispose();
            return result;
        }

        /// <summary>
        /// Resolves one CSV row to a list. An extension that IsValidExtension rejects is blanked,
        /// so the lookup then goes by name alone. In the four backup-based modes,
        /// FindDistributionListByNameOrExtension supplies the match count and ObjectId; in other
        /// modes no lookup runs and pMatchCount stays 0. It returns false only for empty input or a
        /// failed lookup. A count other than 1 returns true with nothing added, and exactly one
        /// match hands the ID to AddListByObjectId.
        /// </summary>
        private bool AddListByNameOrExtension(string pDisplayName, string pExtension, out int pMatchCount)
        {            
            string strListObjectId = "";
            pMatchCount = 0;

            // Both inputs empty means there is nothing to search for, so false is returned with
            // pMatchCount left at 0.
            if (string.IsNullOrEmpty(pDisplayName) && string.IsNullOrEmpty(pExtension))
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("Empty name and extension passed into AddListByNameOrExtension on FormChooseDistributionLists");
                return false;
            }

            Logger.Log("[debug] AddListByNameOrExtension - Searching for handler by name=" + pDisplayName + ", or extension=" + pExtension, true, true, false, true, false, false, false);
            if(!ConnectionAdoNetDatabaseFunctions.IsValidExtension(pExtension, 3, false, false))
            {
                if (!string.IsNullOrEmpty(pExtension)) 
                    Logger.Log("    Invalid extension format:" + pExtension);
                
                pExtension = "";
            }

            string error;

            if ((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
            {
                if (!DirectoryBackupDatabaseFunctions.FindDistributionListByNameOrExtension(pDisplayName, pExtension, out pMatchCount, out strListObjectId, out error))
                {
                    Logger.Log("    " + error);
                    return false;
                }
            }

            // Zero or several matches return true here without adding a row. Only a unique match
            // reaches AddListByObjectId, and its result is not passed back to the caller.
            if (!(pMatchCount == 1)) return true;

            AddListByObjectId(strListObjectId);            
            return true;
        }

        /// <summary>
        /// Reads a comma-delimited CSV with quoted fields whose first line names a NAME and/or
        /// EXTENSION column. Each later line is resolved through AddListByNameOrExtension into the
        /// freshly emptied table, and failing lines go to a PARSING_FAILURES CSV log beside the
        /// input file. At the end the grid is rebound and all rows are ticked through
        /// RefreshGridData, and a summary with the good and error counts is logged.
        /// </summary>
        private void AddListsFromCsv(string pCsvPath)
        {
            Logger.Log("Adding lists from CSV:" + pCsvPath);

            var NameCol = -1;
            var ExtensionCol = -1;        

            // A missing file returns before the grid or table is touched, so the current rows
            // stay.
            if (!File.Exists(pCsvPath))
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) CSV File not found in AddListsFromCsv on FormChooseDistributionLists:" + pCsvPath, true, true, false, false, true, false, false);
                return;
            }

            TextFieldParser fileReader;
            try
            {
                fileReader = new TextFieldParser(pCsvPath);
            }
            catch (ArgumentNullException ex)
            {
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) reading CSV file in AddListsFromCsv on FormChooseDistributionLists:" + ex.Message, true, true, false, false, true, false, false);
                return;
            }

            using (fileReader)
            {
                fileReader.TextFieldType = FieldType.Delimited;
                fileReader.SetDelimiters(","); 
                fileReader.HasFieldsEnclosedInQuotes = true;

                // An empty file also leaves the existing grid untouched; the table is reset only
                // after this check.
                if (fileReader.EndOfData)
                {
                    //No fields in this file.
                    Logger.Log("Invalid CSV file format - check the help file for CSV file format details", true, true, false, false, true, false, false);
                    return;
                }

                dataGridView.DataSource = null;
                checkSelectAll.Visible = false;

                InitalizeCsvDataTable();
                _objectIdList.Clear();

                // The first line of the csv file should contain the column titles where
                // NAME, and EXTENSION columns are defined
                var curCsvLine = fileReader.ReadFields();
                if(curCsvLine == null)
                {
                    Logger.Log("Invalid CSV format.  Empty row returned fetching first line.  Check the help file for details", true, true, false, false, true, false, false);
                    return;
                }
                // Header names are matched ignoring case, and if a name appears twice the later
                // column wins. For example, a header of Extension,Name gives ExtensionCol 0 and
                // NameCol 1.
                for (var columnCount = 0; columnCount <= curCsvLine.Length - 1; columnCount++)
                {
                    if (curCsvLine[columnCount].Equals("NAME", StringComparison.OrdinalIgnoreCase))
                    {
                        NameCol = columnCount;                                                
                    }
                    else if (curCsvLine[columnCount].Equals("EXTENSION", StringComparison.OrdinalIgnoreCase))
                    {
                        ExtensionCol = columnCount;                        
                    }
                }

                // At least one of the two columns is required. A file with only one of them still
                // loads, and the missing field is passed as an empty string.
                if(NameCol < 0 && ExtensionCol < 0)
                {
                    Logger.Log("Invalid CSV format.  No NAME or EXTENSION column found in the first row of the selected CSV file.  Check the help file for details", true, true, false, false, true, false, false);
                    return;
                }

                // maxCsvCols is the header's last index, and data lines with fewer fields than the
                // header are rejected. With header NAME,EXTENSION,NOTE it is 2, so a line
                // Sales,1000 (last index 1) is logged as Invalid column count. Lines with more
                // fields than the header are accepted.
                var maxCsvCols = curCsvLine.Length - 1;

                var errorCount = 0;
                var goodCount = 0;

                // The failure log is created in the same folder as the CSV file being read.
                using (var errorLog = new LoggingEx(Directory.GetParent(pCsvPath).ToString()))
                {
                    errorLog.StartLogging("PARSING_FAILURES", GlobalItems.CurrentConnectionServer.DatabaseServerName, fileSuffix: "CSV");
                    errorLog.LogAsCsv(new[] { "NAME, EXTENSION, ERROR_REASON" });

                    while (!fileReader.EndOfData)
                    {
                        try
                        {
                            curCsvLine = fileReader.ReadFields();
                            if(curCsvLine == null)
                            {
                                if (Debugger.IsAttached) Debugger.Break();
                                Logger.Log("(error) null row returned from file reader in AddListsFromCsv on FormChooseDistributionLists", true);
                                continue;
                            }

                            if (curCsvLine.Length - 1 < maxCsvCols)
                            {
                                errorCount++;
                                if (Debugger.IsAttached) Debugger.Break();
                                errorLog.LogAsCsv( curCsvLine, "Invalid column count" );
                                continue;
                            }
                            var vDisplayName = "";
                            var vExtension = "";
                            if (NameCol > -1)
                            {
                                vDisplayName = curCsvLine[NameCol];
                            }
                            if (ExtensionCol > -1)
                            {
                                vExtension = curCsvLine[ExtensionCol];
                            }
                            
                            int matchCount;
                            // When the lookup returns false, matchCount picks the reason written
                            // to the log: 0 means no match, anything else means more than one
                            // match.
                            if (!AddListByNameOrExtension(vDisplayName, vExtension, out matchCount))
                            {
                                errorCount++;
                                errorLog.LogAsCsv( curCsvLine, (matchCount == 0 ? "No match found for list by name or extension" : "More than one match found for list by name or extension") );
                            }
                            else
                            {
                                goodCount++;
                            }
                        }
                        catch (MalformedLineException)
                        {
                            errorCount++;
                            errorLog.LogAsCsv(new[] { fileReader.ErrorLine }, "Invalid line format");
                        }
                    }

                    errorLog.StopLogging();

                    if (errorCount == 0)
                    {
                        // Delete error log if there were no errors during the CSV normalization
                        try
                        {
                            File.Delete(errorLog.CurrentLogFileName);
                        }
                        catch (Exception ex)
                        {
                        Logger.Log("(warning) failed to delete CSVParsing error log file:" + errorLog.CurrentLogFileName + ", " + ex.Message, true);
                    }
                    }

                    // Binds the refilled table and ticks every row, whether or not some lines
                    // failed.
                    RefreshGridData();

                    if (errorCount == 0)
                    {
                        // Delete error log if there was an error deleting the log after the sucessful parse
                        try
                        {
                            File.Delete(errorLog.CurrentLogFileName);
                        }
                        catch (Exception ex)
                        {
                        Logger.Log("(warning) error deleting current log file name in AddListsFromCsv:" + ex.Message, true);
                    }

                    Logger.Log("CSV parse complete. " + goodCount + " good rows found with matching lists.", true, true, false, false, true, false, false);
                    }
                    else
                    {
                        Logger.Log("CSV parse complete. " + goodCount + " good rows found with matching lists and " + errorCount + " rows that were malformed or did not correspond to any lists in the database.  You can review the failure output log file here:" + errorLog.CurrentLogFileName, true, true, false, false, true, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// On load the page resets its inputs. In the two tenant-backup modes it also runs the Add
        /// handler once; since ReloadData left the combo at index 0, this loads all public
        /// distribution lists without user input.
        /// </summary>
        private void FormChooseDistributionLists_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormChooseDistributionLists", true);
            
            ReloadData();
         
            if((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) || 
                (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone))
            {
                buttonAddRowsToGrid_Click(sender, e);
            }
        }

        private void comboObjectSelectionType_SelectedIndexChanged(object sender, EventArgs e)
        {
            UpdateInputOptions();
        }

        /// <summary>
        /// A click on column 0, the tick column in both table layouts, flips that row's selected
        /// value. Header clicks arrive with RowIndex -1 and are ignored. Equals(true) treats DBNull
        /// as unticked, so the first click on such a row sets it to true.
        /// </summary>
        private void dataGridView_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != 0 || e.RowIndex < 0) return;

            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        /// <summary>
        /// A double-click on any cell of a data row flips that row's tick; a null argument or a
        /// header row is ignored.
        /// </summary>
        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e == null || e.RowIndex < 0) return;

            dataGridView.Rows[e.RowIndex].Cells["selected"].Value = !dataGridView.Rows[e.RowIndex].Cells["selected"].Value.Equals(true);
        }

        /// <summary>
        /// Every change to the box, whether by the user or by code setting Checked, rewrites all
        /// rows through SetCheckBoxForAllRows.
        /// </summary>
        private void checkSelectAll_CheckedChanged(object sender, EventArgs e)
        {
            SetCheckBoxForAllRows(checkSelectAll.Checked);
        }

        /// <summary>
        /// Only the CSV selection shows this button. A non-empty FileName from the dialog is copied
        /// into textGeneric, which buttonAddRowsToGrid_Click later checks with File.Exists.
        /// </summary>
        private void buttonSelect_Click(object sender, EventArgs e)
        {
            var strComboText = comboObjectSelectionType.Text.ToLower();
            switch (strComboText)
            {
                case "lists in this csv file":
                    openFileDialog1.ShowDialog();
                    if (openFileDialog1.FileName.Length > 0)
                    {
                        textGeneric.Text = openFileDialog1.FileName;
                    }
                    break;
                default:
                    if (Debugger.IsAttached) Debugger.Break();
                    break;
            }
        }

        /// <summary>
        /// Appends one row with the four text values unless the ObjectId is already in
        /// _objectIdList, which List.Contains matches exactly, including case. The selected field
        /// is not written here. The ID is recorded before the row is added, so a failed add still
        /// blocks later rows with that ID.
        /// </summary>
        private void AddListToGrid(string pExtension, string pDisplayName, string pAlias, string pObjectId)
        {
            if(_objectIdList.Contains(pObjectId))
            {
                Logger.Log("Duplicate list encountered in import file Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nSkipping row");
                return;
            }

            _objectIdList.Add(pObjectId);
            try
            {
                var dataRow = _dataTableCsv.Rows.Add();
                dataRow["dtmfaccessid"] = pExtension;
                dataRow["displayname"] = pDisplayName;
                dataRow["objectid"] = pObjectId;
                dataRow["alias"] = pAlias;
            }
            catch(Exception e)
            {
                Logger.Log("(error) adding list to grid Display Name=" + pDisplayName + ", OBjectID=" + pObjectId + "\r\nerror=" + e.Message, true, true, false, false, true, false, false);
                if (Debugger.IsAttached) Debugger.Break();
            }
        }

        /// <summary>
        /// Builds the base query for the current restore mode, then acts by selection type. Range
        /// and CSV validate their inputs, hand off to their loaders and return; the name search
        /// appends a WHERE clause and falls through. The fall-through path runs the query on a
        /// worker task while the modal splash blocks the page, replaces _dataTableCsv with the
        /// result, adds a selected column and rebinds on the UI thread.
        /// </summary>
        private void buttonAddRowsToGrid_Click(object sender, EventArgs e)
        {
            string strSql = "";
            DbFetchResult ret;

            if ((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
            {
                strSql = "SELECT DisplayName, DTMFAccessId, ObjectId, Alias FROM PublicDistributionLists";
            }
            else
            {
                strSql = "SELECT DisplayName, DTMFAccessId, ObjectId, Alias FROM vw_DistributionList";
            }

            switch (comboObjectSelectionType.Text.ToLower())
            {
                case "lists in this extension range":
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

                    ulong ulExtLow; ulong ulExtHigh;

                    // Both bounds must parse as ulong, so negatives and non-digits are refused
                    // with a message; the check below then rejects a low value above the high one.
                    if (!UInt64.TryParse(textExtLow.Text, out ulExtLow))
                    {
                        MessageBox.Show("Only numbers are allowed for the low extension range value");
                        return;
                    }
                    if (!UInt64.TryParse(textExtHigh.Text, out ulExtHigh))
                    {
                        MessageBox.Show("Only numbers are allowed for the high extension range value");
                        return;
                    }

                    if ((ulExtLow > ulExtHigh) || (ulExtLow < 0) || (ulExtHigh < 0))
                    {
                        MessageBox.Show("The low extension value must be lower than the high extension value");
                        return;
                    }

                    AddListsByExtensionRange(ulExtLow, ulExtHigh);
                    return;

                case "lists in this csv file":
                    if (textGeneric.Text.Length == 0)
                    {
                        MessageBox.Show("You must first select a CSV file to import from");
                        return;
                    }
                    if (!File.Exists(textGeneric.Text))
                    {
                        MessageBox.Show("You must first select a valid CSV file to import from");
                        return;
                    }

                    AddListsFromCsv(textGeneric.Text);
                    return;

                case "lists with this string in their display name":
                    if ((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) ||
                        (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone) ||
                        (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) ||
                        (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
                    {
                        // The search text is trimmed, lowercased and has its single quotes
                        // doubled, then wrapped in % for a substring match; for example, O'Neil
                        // becomes LIKE '%o''neil%'. The non-backup query below passes DisplayName
                        // through fn_tolower before comparing.
                        strSql += " WHERE DisplayName LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
                    }
                    else
                    {
                        strSql += " WHERE fn_tolower(DisplayName)::varchar(64) LIKE '%" + textGeneric.Text.Trim().ToLower().Replace("'", "''") + "%'";
                    }
                    break;

                case "all public distribution lists":
                    break;

                // An unknown selection is logged but still falls through, so the base query runs
                // unfiltered.
                default:
                    if (Debugger.IsAttached) Debugger.Break();
                    Logger.Log("(error) invalid selection passed to buttonAddRowsToGrid on FormChooseDistributionList:" + comboObjectSelectionType.Text, true, true, false, false, true, false, false);
                    break;
            }

            if (strSql.Length == 0)
            {
                if (Debugger.IsAttached) Debugger.Break();
                return;
            }

            // From here the page is busy: Add is disabled and the grid unbound until the splash
            // closes.
            Cursor = Cursors.WaitCursor;
            buttonAddRowsToGrid.Enabled = false;
            dataGridView.DataSource = null;
            // Leaves the select-all box ticked to match the new rows, which start selected through
            // the column default added by the worker.
            checkSelectAll.Checked = true;
            _dataTableCsv = null;

            // The fetch runs off the UI thread so the ShowDialog call below can keep pumping
            // messages. The worker ends by calling CloseSplash, which ends that modal call and
            // lets the lines after it restore the cursor and the button. The closure writes ret
            // and the _dataTableCsv field directly.
            Task.Factory.StartNew(() =>
                                    {
                                        Thread.Sleep(10);

                                        if ((GlobalItems.RestoreMode == COBRASRestoreType.Briefcase) ||
                                            (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone) ||
                                            (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) ||
                                            (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
                                        {
                                            ret = DirectoryBackupDatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv);
                                        }
                                        else
                                        {
                                            ret = GlobalItems.CurrentConnectionServer.DatabaseFunctions.FillDataTableBlocking(strSql, out _dataTableCsv);
                                        }

                                        // On failure the splash is still closed, so the page does
                                        // not stay blocked; the grid stays unbound.
                                        if(!ret.Successful)
                                        {
                                            if (Debugger.IsAttached) Debugger.Break();
                                            Logger.Log("(error) fetching handlers in buttonAddRowsToGrid_Click on FormChooseDistributionLists:" + strSql + "\nError=" + ret.ErrorDetails, true);
                                            CloseSplash();
                                            return;
                                        }

                                        // A bool selected column with DefaultValue true is added
                                        // and moved to ordinal 0. The fetched rows therefore start
                                        // ticked, and column 0 is the tick column that
                                        // dataGridView_CellClick toggles.
                                        var dataColumn = new DataColumn
                                        {
                                            DataType = typeof (bool),
                                            ColumnName = "selected"
                                        };

                                        dataColumn.DefaultValue = true;
                                        _dataTableCsv.Columns.Add(dataColumn);
                                        dataColumn.SetOrdinal(0);

                                        // Both calls marshal themselves onto the UI thread, so
                                        // they can be made from the worker.
                                        BindGridToDataSource();
                                        CloseSplash();
                                    });

            _splashScreen.ShowDialog(this);
            Cursor = Cursors.Default;
            buttonAddRowsToGrid.Enabled = true;
        }
                
        private delegate void BindGridToDataSourceDelegate();
        /// <summary>
        /// When called from the worker, it re-invokes itself through the grid and returns; Invoke
        /// blocks the worker until the binding and UpdateGridDisplay finish on the UI thread.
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
                if (Debugger.IsAttached) Debugger.Break();
                Logger.Log("(error) binding dataset to grid in BindGridToDataSource on FormChooseDistributionLists:" + ex.Message, true, true, false, false, true, false, false);
            }
            UpdateGridDisplay();
        }

        private delegate void CloseSplashDelegate();
        private void CloseSplash()
        {
            if (_splashScreen == null) return;

            // The call from the worker is marshalled through this page, so it runs once the modal
            // loop of ShowDialog is up, even before the splash has a handle.
            if (InvokeRequired)
            {
                Invoke(new CloseSplashDelegate(CloseSplash));
                return;
            }
            _splashScreen.Close();
        }

        /// <summary>
        /// Disposes the designer component container when disposing, then lets the base form
        /// dispose.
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
        /// Designer layout for the page. comboObjectList and textObjectID are created here, but
        /// nothing in this class shows them: UpdateInputOptions always hides comboObjectList, and
        /// textObjectID starts hidden. ReloadData replaces lblRowsInGrid's initial text on load.
        /// </summary>
        private void InitializeComponent()
        {
            lblRowsInGrid = new Label();
            dataGridView = new CustomDataGridView();
            checkSelectAll = new CheckBox();
            buttonSelect = new Button();
            buttonAddRowsToGrid = new Button();
            comboObjectSelectionType = new ComboBox();
            comboObjectList = new ComboBox();
            labelExtRangeTo = new Label();
            textExtHigh = new TextBox();
            textExtLow = new TextBox();
            textObjectID = new TextBox();
            textGeneric = new TextBox();
            openFileDialog1 = new OpenFileDialog();
            ((ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            //
            // lblRowsInGrid
            //
            lblRowsInGrid.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblRowsInGrid.AutoSize = true;
            lblRowsInGrid.Location = new Point(13, 485);
            lblRowsInGrid.Name = "lblRowsInGrid";
            lblRowsInGrid.Size = new Size(77, 13);
            lblRowsInGrid.TabIndex = 83;
            lblRowsInGrid.Text = "Rows in grid: 0";
            //
            // dataGridView
            //
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeColumns = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            dataGridView.Location = new Point(14, 90);
            dataGridView.MultiSelect = false;
            dataGridView.Name = "dataGridView";
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.ShowEditingIcon = false;
            dataGridView.Size = new Size(741, 392);
            dataGridView.TabIndex = 82;
            dataGridView.CellClick += dataGridView_CellClick;
            dataGridView.CellDoubleClick += dataGridView_CellDoubleClick;
            //
            // checkSelectAll
            //
            checkSelectAll.AutoSize = true;
            checkSelectAll.Location = new Point(250, 57);
            checkSelectAll.Name = "checkSelectAll";
            checkSelectAll.Size = new Size(15, 14);
            checkSelectAll.TabIndex = 77;
            checkSelectAll.UseVisualStyleBackColor = true;
            checkSelectAll.Visible = false;
            checkSelectAll.CheckedChanged += checkSelectAll_CheckedChanged;
            //
            // buttonSelect
            //
            buttonSelect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonSelect.Image = Properties.Resources.binoculars_32;
            buttonSelect.ImageAlign = ContentAlignment.MiddleRight;
            buttonSelect.Location = new Point(548, 56);
            buttonSelect.Name = "buttonSelect";
            buttonSelect.Size = new Size(100, 30);
            buttonSelect.TabIndex = 75;
            buttonSelect.Text = "&Select  ";
            buttonSelect.UseVisualStyleBackColor = true;
            buttonSelect.Click += buttonSelect_Click;
            //
            // buttonAddRowsToGrid
            //
            buttonAddRowsToGrid.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            buttonAddRowsToGrid.Image = Properties.Resources.more_24;
            buttonAddRowsToGrid.ImageAlign = ContentAlignment.MiddleRight;
            buttonAddRowsToGrid.Location = new Point(655, 56);
            buttonAddRowsToGrid.Name = "buttonAddRowsToGrid";
            buttonAddRowsToGrid.Size = new Size(100, 30);
            buttonAddRowsToGrid.TabIndex = 73;
            buttonAddRowsToGrid.Text = "&Add";
            buttonAddRowsToGrid.UseVisualStyleBackColor = true;
            buttonAddRowsToGrid.Click += buttonAddRowsToGrid_Click;
            //
            // comboObjectSelectionType
            //
            comboObjectSelectionType.DropDownStyle = ComboBoxStyle.DropDownList;
            comboObjectSelectionType.FormattingEnabled = true;
            comboObjectSelectionType.Location = new Point(14, 58);
            comboObjectSelectionType.Name = "comboObjectSelectionType";
            comboObjectSelectionType.Size = new Size(232, 21);
            comboObjectSelectionType.TabIndex = 72;
            comboObjectSelectionType.SelectedIndexChanged += comboObjectSelectionType_SelectedIndexChanged;
            //
            // comboObjectList
            //
            comboObjectList.DropDownStyle = ComboBoxStyle.DropDownList;
            comboObjectList.FormattingEnabled = true;
            comboObjectList.Items.AddRange(new object[]
            {
                "All users",
                "Users associated with this phone system",
                "Users associated with this search partition",
                "Users in this class of service",
                "Users in this CSV file",
                "Users in this extension range",
                "Users in this public distribution list",
                "Users with this string in their display name"
            });
            comboObjectList.Location = new Point(250, 58);
            comboObjectList.Name = "comboObjectList";
            comboObjectList.Size = new Size(286, 21);
            comboObjectList.Sorted = true;
            comboObjectList.TabIndex = 81;
            //
            // labelExtRangeTo
            //
            labelExtRangeTo.AutoSize = true;
            labelExtRangeTo.Location = new Point(377, 60);
            labelExtRangeTo.Name = "labelExtRangeTo";
            labelExtRangeTo.Size = new Size(16, 13);
            labelExtRangeTo.TabIndex = 80;
            labelExtRangeTo.Text = "to";
            labelExtRangeTo.Visible = false;
            //
            // textExtHigh
            //
            textExtHigh.Location = new Point(399, 57);
            textExtHigh.MaxLength = 20;
            textExtHigh.Name = "textExtHigh";
            textExtHigh.Size = new Size(129, 20);
            textExtHigh.TabIndex = 79;
            textExtHigh.Visible = false;
            //
            // textExtLow
            //
            textExtLow.Location = new Point(250, 57);
            textExtLow.MaxLength = 20;
            textExtLow.Name = "textExtLow";
            textExtLow.Size = new Size(121, 20);
            textExtLow.TabIndex = 78;
            textExtLow.Visible = false;
            //
            // textObjectID
            //
            textObjectID.Location = new Point(253, 58);
            textObjectID.Name = "textObjectID";
            textObjectID.Size = new Size(289, 20);
            textObjectID.TabIndex = 76;
            textObjectID.Visible = false;
            //
            // textGeneric
            //
            textGeneric.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textGeneric.Location = new Point(250, 59);
            textGeneric.MaxLength = 120;
            textGeneric.Name = "textGeneric";
            textGeneric.Size = new Size(289, 20);
            textGeneric.TabIndex = 74;
            //
            // openFileDialog1
            //
            openFileDialog1.FileName = "openFileDialog1";
            //
            // FormChooseDistributionLists
            //
            AutoScaleDimensions = new SizeF(6f, 13f);
            ClientSize = new Size(768, 554);
            Controls.Add(lblRowsInGrid);
            Controls.Add(dataGridView);
            Controls.Add(checkSelectAll);
            Controls.Add(buttonSelect);
            Controls.Add(buttonAddRowsToGrid);
            Controls.Add(comboObjectSelectionType);
            Controls.Add(comboObjectList);
            Controls.Add(labelExtRangeTo);
            Controls.Add(textExtHigh);
            Controls.Add(textExtLow);
            Controls.Add(textObjectID);
            Controls.Add(textGeneric);
            Name = "FormChooseDistributionLists";
            Text = "ERROR";
            Load += FormChooseDistributionLists_Load;
            Controls.SetChildIndex(textGeneric, 0);
            Controls.SetChildIndex(textObjectID, 0);
            Controls.SetChildIndex(textExtLow, 0);
            Controls.SetChildIndex(textExtHigh, 0);
            Controls.SetChildIndex(labelExtRangeTo, 0);
            Controls.SetChildIndex(comboObjectList, 0);
            Controls.SetChildIndex(comboObjectSelectionType, 0);
            Controls.SetChildIndex(buttonAddRowsToGrid, 0);
            Controls.SetChildIndex(buttonSelect, 0);
            Controls.SetChildIndex(checkSelectAll, 0);
            Controls.SetChildIndex(dataGridView, 0);
            Controls.SetChildIndex(lblRowsInGrid, 0);
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
