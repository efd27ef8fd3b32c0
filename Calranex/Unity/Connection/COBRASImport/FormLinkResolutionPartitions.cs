/*
 * Runs the wizard page that pairs each partition used by objects selected in the backup database
 * with a partition on the destination voice mail server. The grid is bound to _dataTable, and that
 * table is the shared state between the display, the edit handlers and the final update. Load
 * builds the table's columns. When the page becomes visible with an empty grid, ReloadData fills
 * the table with suggested matches, and Shown skips the page if no rows came back. The user fixes
 * rows by double-click or by bulk copy. OKToProceed then checks that every row is mapped and
 * writes the chosen ids back into the backup's CUC_Partition table on a background task.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormLinkResolutionPartitions : FrmWizardPageBase
    {
        /// <summary>
        /// Single shared page instance that Default creates on first access.
        /// </summary>
        private static FormLinkResolutionPartitions _defaultInstance;

        public static FormLinkResolutionPartitions Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionPartitions();
                    // The static handler nulls the field when the form closes, so the next Default
                    // access builds a fresh form rather than reusing a disposed one.
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        /// <summary>
        /// Backing store for the grid, with one row per backed-up partition and one string column
        /// per TableColumnNames value. An empty ExistingPartitionObjectId marks a row as unmapped
        /// throughout this class.
        /// </summary>
        private DataTable _dataTable;

        /// <summary>
        /// The member names double as DataTable and grid column names. Their declaration order
        /// decides column order, so grid column 0, which CellFormatting tests, is
        /// BackedupPartitionName.
        /// </summary>
        private enum TableColumnNames
        {
            BackedupPartitionName = 0,
            BackedUpPartitionObjectId,
            ExistingPartitionName,
            ExistingPartitionObjectId
        }

        /// <summary>
        /// Converts each table row into a MappingObjectDetails, with backup values as Old and
        /// destination values as New. An unmapped row yields an empty NewObjectId. The method needs
        /// Load to have created _dataTable.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> retVal = new List<MappingObjectDetails>();
            foreach (DataRow r in _dataTable.Rows)
            {
                MappingObjectDetails newMapping = new MappingObjectDetails();
                newMapping.OldObjectId = r[TableColumnNames.BackedUpPartitionObjectId.ToString()].ToString();
                newMapping.OldObjectDescription = r[TableColumnNames.BackedupPartitionName.ToString()].ToString();
                newMapping.NewObjectId = r[TableColumnNames.ExistingPartitionObjectId.ToString()].ToString();
                newMapping.NewObjectDescription = r[TableColumnNames.ExistingPartitionName.ToString()].ToString();
                retVal.Add(newMapping);
            }
            return retVal;
        }

        public FormLinkResolutionPartitions()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates the table on first call and clears its rows otherwise, then adds the four string
        /// columns by enum name. Load is the only caller shown.
        /// </summary>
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

            // make the columns to the data tables
            foreach (string columnName in Enum.GetNames(typeof (TableColumnNames)))
                _dataTable.Columns.Add(columnName, typeof (string));
        }

        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.BackedupPartitionName.ToString()].HeaderText = "Backed up Partition Name";
            dataGridView.Columns[TableColumnNames.ExistingPartitionName.ToString()].HeaderText = "Existing Partition Name on Voice Mail Server";
            dataGridView.Columns[TableColumnNames.BackedUpPartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.ExistingPartitionObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            
            // Sorting re-orders grid rows, so a grid row index need not equal the matching
            // _dataTable row index afterwards.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.BackedupPartitionName.ToString()], ListSortDirection.Ascending);

        }

        /// <summary>
        /// Reloads the grid from the backup database, using a single destination partition as the
        /// default match when one exists.
        /// </summary>
        private void ReloadData()
        {
            StringBuilder sqlStatement = new StringBuilder();
            OleDbDataReader reader;
            DbFetchResult result;
            string defaultPartitionName = "";
            string defaultPartitionObjectId = "";
            DataTable defaultPartitionTable;

            // Looks for partitions at the destination's primary location. A default is used only
            // when exactly one row returns. For example, with two partitions there the default
            // stays empty, and every row goes through the per-partition lookup in
            // AddPartitionToGridTable.
            result = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT Name, ObjectID FROM vw_Partition WHERE LocationObjectID=?", out defaultPartitionTable, false, GlobalItems.DestinationConnectionServer.PrimaryLocationObjectId);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching partition data in ReloadData on FormLinkResolutionPartition.cs:" + result, true, true, false, false, false, false, false);
            }
            else
            {
                if (defaultPartitionTable.Rows.Count == 1)
                {
                    defaultPartitionName = defaultPartitionTable.Rows[0]["Name"].ToString();
                    defaultPartitionObjectId = defaultPartitionTable.Rows[0]["ObjectId"].ToString();
                }
                defaultPartitionTable.Dispose();
            }

            // Clear the table
            _dataTable.Clear();

            // continue? check to make sure this is a CONNECTION backup and not a unity 4.0 or 5.0 backup
            if (GlobalItems.RestoreMode == COBRASRestoreType.Briefcase && DirectoryBackupDatabaseFunctions.BackedUpUnityVersion != null && !DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                return;

            //build a comprehensive list of objects that could use partitions
            sqlStatement.Append(
                "select cuc_partition.name, cuc_partition.objectid from cuc_partition INNER JOIN (dtmfaccessID inner join subscribers on dtmfaccessid.ParentObjectid = subscribers.objectid ) ON cuc_partition.objectid=dtmfaccessid.partitionobjectid WHERE subscribers.selected=true ");
            // The six selects gather partitions referenced by selected subscribers' DTMF ids, call
            // handlers, subscribers, distribution lists, name lookup handlers and interviewers.
            // UNION drops duplicate name/id pairs, so a partition used by several object types
            // yields one row.
            sqlStatement.Append(
                "UNION select cuc_partition.name, cuc_partition.objectid from cuc_partition INNER JOIN callhandlers on callhandlers.PartitionObjectID=cuc_partition.objectid WHERE callhandlers.selected=true ");
            sqlStatement.Append(
                "UNION select cuc_partition.name, cuc_partition.objectid from cuc_partition INNER JOIN subscribers on subscribers.PartitionObjectID=cuc_partition.objectid WHERE subscribers.selected=true ");
            sqlStatement.Append(
                "UNION select cuc_partition.name, cuc_partition.objectid from cuc_partition INNER JOIN PublicDistributionLists on PublicDistributionLists.PartitionObjectID=cuc_partition.objectid WHERE PublicDistributionLists.selected=true ");
            sqlStatement.Append(
                "UNION select cuc_partition.name, cuc_partition.objectid from cuc_partition INNER JOIN NameLookupHandlers on NameLookupHandlers.PartitionObjectID=cuc_partition.objectid WHERE NameLookupHandlers.selected=true ");
            sqlStatement.Append(
                "UNION select cuc_partition.name, cuc_partition.objectid from cuc_partition INNER JOIN interviewers on interviewers.PartitionObjectID=cuc_partition.objectid WHERE interviewers.selected=true GROUP BY cuc_partition.name, cuc_Partition.ObjectID");

            // Runs the combined query against the backup database. On failure the error is logged
            // and the grid's DataSource is left as it was.
            result = DirectoryBackupDatabaseFunctions.FillDataReader(sqlStatement.ToString(), out reader);
            if (!result.Successful)
            {
                Logger.Log("(error) fetching partition data in RealoadData on FormLinkResolutionPartiton.cs:" + result, true, true, false,
                    false, true, false, false);
            }
            else
            {
                while (reader.Read())
                {

                    // When a default was found, every row gets that same destination partition and
                    // the lookups are skipped.
                    AddPartitionToGridTable(reader["name"].ToString(), reader["objectid"].ToString(), defaultPartitionName, defaultPartitionObjectId);
                }

                // Binding happens after the fill, and the grid auto-generates its columns from the
                // table at that point.
                dataGridView.DataSource = _dataTable;
            }

            // Disposes the reader only when the fetch supplied one.
            if (reader != null)
                reader.Dispose();

            // UpdateGridDisplay needs bound columns, so it is skipped when nothing has ever been
            // bound, for example when the first fetch failed.
            if (dataGridView.DataSource != null)
                UpdateGridDisplay();
        }

        /// <summary>
        /// Adds one grid row for a backed-up partition. A supplied existing id is used as is.
        /// Otherwise the code first reuses a previously recorded mapping for pObjectId, then falls
        /// back to a name search on the destination. The row can still be left unmapped (empty) if
        /// neither finds a match.
        /// </summary>
        private void AddPartitionToGridTable(string pName, string pObjectId, string pExistingPartitionName = "", string pExistingPartitionObjectId = "")
        {
            string matchingPartitionName = "";
            string matchingPartitionObjectId = "";

            if (string.IsNullOrEmpty(pExistingPartitionObjectId))
            {
                //try to see if there is a cached value for this one first
                string searchSpaceObjectId;
                // A true result means the out values already hold the earlier mapping. The search
                // space id from either lookup is not used here.
                if (!DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.Partition,
                    out matchingPartitionObjectId, out matchingPartitionName, out searchSpaceObjectId))
                {
                    //find the initial match
                    DirectoryBackupDatabaseFunctions.FindObjectInVoiceMailDirectory(UnityObjectType.Partition,
                    out matchingPartitionName, out searchSpaceObjectId, out matchingPartitionObjectId, pName, "", "", "", true);
                }
            }
            else
            {
                matchingPartitionName = pExistingPartitionName;
                matchingPartitionObjectId = pExistingPartitionObjectId;
            }


            // A failure while filling the row is logged and swallowed, and the code breaks into an
            // attached debugger.
            try
            {
                // Rows.Add() with no arguments appends an empty row, which the four assignments
                // then fill by column name.
                DataRow row = _dataTable.Rows.Add();
                row[TableColumnNames.BackedupPartitionName.ToString()] = pName;
                row[TableColumnNames.BackedUpPartitionObjectId.ToString()] = pObjectId;
                row[TableColumnNames.ExistingPartitionName.ToString()] = matchingPartitionName;
                row[TableColumnNames.ExistingPartitionObjectId.ToString()] = matchingPartitionObjectId;
            }
            catch (Exception e)
            {
                Logger.Log("(error) adding partition to grid, name=" + pName + ", Name=" + pName + "\r\nerror=" + e.Message,
                        true, true, false, false, true,false,false);

                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
            }

        }

        /// <summary>
        /// Blocks the wizard until every grid row has a destination partition id, then stores all
        /// mappings in the backup database while a splash dialog shows. It returns false if the
        /// background update threw.
        /// </summary>
        public override bool OKToProceed()
        {
            //all partitions must have valid mappings before we continue
            foreach (DataGridViewRow r in dataGridView.Rows)
            {
                // DBNull and empty string both convert to "", so either counts as unmapped.
                if (string.IsNullOrEmpty(r.Cells[TableColumnNames.ExistingPartitionObjectId.ToString()].Value.ToString()))
                {
                    // Moves the current cell to the first unmapped row so the user sees which one
                    // needs attention.
                    dataGridView.CurrentCell = r.Cells[0];
                    MessageBox.Show("You must map all partitions from the backup to partitions on the Connection server's database before proceeding.");
                    return false;
                }
            }

            // create the splash dialog box
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            bool updateFailed = false;
            this.UseWaitCursor = true;
            // The work starts in the splash's Shown event so the dialog is on screen first.
            // ShowDialog below blocks until the finally block closes it.
            oSplashScreen.Shown += (sender, args) =>
                {
                    // Runs BackgroundUpdateOfBackupDb on a thread pool thread, which reads
                    // _dataTable while the UI thread only pumps messages.
                    var updateTask = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);

                    try
                    {
                        // spin while waiting for our Task to complete, this keeps the UI alive and not-frozen
                        while (!updateTask.Wait(50))
                        {
                            // Each 50 ms timeout lets queued window messages run, so the splash
                            // keeps repainting.
                            Application.DoEvents();
                        }
                    }
                    catch (AggregateException ex)
                    {
                        // Wait rethrows a task exception wrapped in AggregateException. The
                        // captured flag carries the failure out of the lambda to the return below.
                        updateFailed = true;
                        Logger.Log("(error) updating partition mappings on FormLinkResolutionPartitions.cs:" + ex.InnerException, true, true, false,
                            false, true, false, false);
                    }
                    finally
                    {
                        oSplashScreen.Close();
                        this.UseWaitCursor = false;
                    }
                };
            // Returns after the splash is closed, by which time updateFailed is final.
            oSplashScreen.ShowDialog(this);

            return !updateFailed;
        }

        /// <summary>
        /// Issues one UPDATE per table row, setting the backed-up partition's NewObjectId to the
        /// chosen destination id.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            string sqlStatement = "UPDATE CUC_Partition SET NewObjectId=? WHERE ObjectId=?";

            // do the actual updating to the database
            foreach (DataRow r in _dataTable.Rows)
            {
                // The OleDb "?" placeholders bind by position, so the destination id must come
                // first and the backed-up id second to match SET and WHERE.
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(sqlStatement, r[TableColumnNames.ExistingPartitionObjectId.ToString()].ToString(),
                r[TableColumnNames.BackedUpPartitionObjectId.ToString()].ToString());
            }
        }

        /// <summary>
        /// Builds the empty table with its columns. Data is loaded later, when the page becomes
        /// visible.
        /// </summary>
        private void FormLinkResolutionPartitions_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionPartitions", true, true,
                false, false, false, false, false);
            InitalizeDataTable();

        }


        private void ButtonRefreshGrid_Click(object sender, EventArgs e)
        {
            ReloadData();
        }

        /// <summary>
        /// Empties the table before going back, so the bound grid has no rows and VisibleChanged
        /// reloads fresh data the next time the page is shown.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A negative row index is the column header, which has no row to map.
            if (e.RowIndex < 0)
                return;

            // Opens a partition picker. Cancel leaves the row unchanged.
            using (FrmSelectObjectFromConnection frm = new FrmSelectObjectFromConnection(SearchObjectType.Partition,0,false,""))
            {
                if (frm.ShowDialog() == DialogResult.Cancel)
                    return;


                // The cells are set through the grid by its row index, which stays correct after
                // sorting. Binding carries the values into the underlying DataRow.
                dataGridView.Rows[e.RowIndex].Cells[TableColumnNames.ExistingPartitionName.ToString()].Value = frm.TargetDisplayName;
                dataGridView.Rows[e.RowIndex].Cells[TableColumnNames.ExistingPartitionObjectId.ToString()].Value = frm.TargetObjectId;
                // Reapplies the sort, so the edited row may move in the grid.
                UpdateGridDisplay();
                // The current row now has a mapping, so it can be copied.
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        /// <summary>
        /// Reloads only when the page becomes visible with an empty grid. That happens on the first
        /// visit or after Previous cleared the table, so user edits survive other visibility
        /// changes.
        /// </summary>
        private void FormLinkResolutionPartitions_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;

            if (dataGridView.Rows.Count > 0)
                return;

            ReloadData();
        }

        /// <summary>
        /// Copies the current row's mapping into every row whose destination id is empty. For
        /// example, with A mapped to X and B and C empty, both B and C get X, while rows already
        /// mapped elsewhere are untouched. Nothing happens if the current row is itself unmapped.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            if (dataGridView.CurrentRow == null)
                return;
            string existingPartitionObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.ExistingPartitionObjectId.ToString()].Value.ToString();
            string existingPartitionName = dataGridView.CurrentRow.Cells[TableColumnNames.ExistingPartitionName.ToString()].Value.ToString();
            if (string.IsNullOrEmpty(existingPartitionObjectId))
                return;

            foreach (DataRow r in _dataTable.Rows)
            {
                if (string.IsNullOrEmpty(r[TableColumnNames.ExistingPartitionObjectId.ToString()].ToString()))
                {
                    r[TableColumnNames.ExistingPartitionObjectId.ToString()] = existingPartitionObjectId;
                    r[TableColumnNames.ExistingPartitionName.ToString()] = existingPartitionName;
                }
            }
            UpdateGridDisplay();
        }


        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // With MultiSelect off there is at most one selected row. The button is enabled only
            // when that row has a destination id.
            if (dataGridView.SelectedRows.Count < 1)
            {
                buttonCopyToAllUnmappedRows.Enabled = false;
                return;
            }

            if (string.IsNullOrEmpty(dataGridView.SelectedRows[0].Cells[TableColumnNames.ExistingPartitionObjectId.ToString()].Value.ToString()))
            {
                buttonCopyToAllUnmappedRows.Enabled = false;
                return;
            }

            buttonCopyToAllUnmappedRows.Enabled = true;
        }

        /// <summary>
        /// Colours the whole row when its first column is formatted. Tomato marks an unmapped row
        /// and MediumSeaGreen a mapped one, and the colour refreshes as cells are repainted after
        /// edits.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.ColumnIndex == 0)
            {
                DataGridViewRow row = dataGridView.Rows[e.RowIndex];
                if (string.IsNullOrEmpty(row.Cells[TableColumnNames.ExistingPartitionObjectId.ToString()].Value.ToString()))
                {
                    row.DefaultCellStyle.BackColor = Color.Tomato;
                    return;
                }

                row.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
            }
        }

        private void FormLinkResolutionPartitions_Shown(object sender, EventArgs e)
        {
            // If no rows were loaded, the handler moves straight to the next wizard page.
            dataGridView.ForceResize();

            //If this page doesn't have anything to show to the user just move on
            if (dataGridView.Rows.Count < 1)
                this.ButtonNext_Click(this, new System.EventArgs());

        }
    }
}
