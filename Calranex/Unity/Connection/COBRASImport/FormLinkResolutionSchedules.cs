/*
 * Lets the user map each backed-up schedule that the restore still needs onto a schedule on the
 * destination server, as one page of the import wizard. When the page becomes visible, the backup
 * database is queried on a background task while a splash dialog pumps messages, and each result
 * row gets a mapping from a previous run, a name match on the destination, or "[UNMAPPED]". The
 * user can fill in gaps by double-clicking a row or copying one row's mapping to every unmapped
 * row. OKToProceed refuses to continue while any row lacks a remote id, then writes every mapping
 * back to the Schedules table in the backup database. The _formLoaded flag links the load paths to
 * the Shown handler, which waits for it and skips the page when nothing needs mapping.
 */
using System;
using Calranex.Utility;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.VisualBasic;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormLinkResolutionSchedules : FrmWizardPageBase
    {
        /// <summary>
        /// Lazily created shared instance; it is rebuilt on the next access after the form closes,
        /// because the FormClosed handler clears the field.
        /// </summary>
        public static FormLinkResolutionSchedules Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionSchedules();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        private static FormLinkResolutionSchedules _defaultInstance;
        /// <summary>
        /// Set once loading has finished, on both the success and failure paths of
        /// BackgroundLoadData and at the end of VisibleChanged; the Shown handler polls it.
        /// </summary>
        bool _formLoaded;
        System.Data.DataTable _dataTable;

        /// <summary>
        /// Each name becomes a string column of _dataTable and, through data binding, a grid column
        /// of the same name, so every cell lookup in this class indexes by the enum name's
        /// ToString().
        /// </summary>
        enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName,
        }

        public FormLinkResolutionSchedules()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one mapping per data table row, including rows that are still unmapped, in which
        /// case NewObjectId is empty and NewObjectDescription is "[UNMAPPED]".
        /// </summary>
        public List<MappingObjectDetails> GetMappings()

        {
            var myList = new List<MappingObjectDetails>();
            foreach (System.Data.DataRow dr in _dataTable.Rows)
            {
                var mapping = new MappingObjectDetails();
                mapping.OldObjectId = dr[TableColumnNames.ObjectId.ToString()].ToString();
                mapping.OldObjectDescription = dr[TableColumnNames.DisplayName.ToString()].ToString();
                mapping.NewObjectId = dr[TableColumnNames.RemoteObjectId.ToString()].ToString();
                mapping.NewObjectDescription = dr[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                myList.Add(mapping);
            }

            return myList;
        }

        /// <summary>
        /// Creates the table on first use, otherwise removes its rows, then adds one string column
        /// per enum name in declaration order; case-insensitive comparison applies to the table's
        /// string operations.
        /// </summary>
        void InitalizeDataTable()
        {
            if (_dataTable == null)
            {
                _dataTable = new System.Data.DataTable();
            }
            else
            {
                _dataTable.Clear();
            }

            _dataTable.CaseSensitive = false;
            foreach (var mColumn in Enum.GetNames(typeof(TableColumnNames)))
                _dataTable.Columns.Add(mColumn, typeof(string));
        }

        /// <summary>
        /// Assumes the grid has already generated its columns from _dataTable, since it looks them
        /// up by the enum names; the two id columns stay bound but hidden, and rows are sorted by
        /// backed-up name.
        /// </summary>
        void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Schedule Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Schedule Name on Connection";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible=false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridView.Font, System.Drawing.FontStyle.Bold);

            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], System.ComponentModel.ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        /// <summary>
        /// The grid is unbound first so it does not redraw from the table while the background task
        /// fills it. ShowDialog blocks until the splash's Shown handler has run the load to
        /// completion and closed the splash, so the rebinding below always sees the finished table.
        /// </summary>
        void ReloadData()
        {
            dataGridView.DataSource = null;
            var oSplashScreen = new Calranex.Utility.FrmSplashScreen();
            oSplashScreen.Shown += delegate
            {
                var worker = Task.Factory.StartNew(BackgroundLoadData);
                // Waits in 50 ms slices and pumps messages between them so the splash keeps
                // repainting while the task runs on another thread.
                while (!worker.Wait(50))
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
        /// Selects schedules that are not selected for restore themselves but are referenced by
        /// call handlers that are, so the restored handlers need a target schedule on the
        /// destination.
        /// </summary>
        void BackgroundLoadData()
        {
            _dataTable.Clear();
            string sql;

            // Backups from Connection link handlers to schedules by ObjectID; Mobile backups link
            // them by DisplayName, hence the two join conditions.
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)

            { // backed up from connection
                sql = "SELECT Schedules.DisplayName, Schedules.ObjectID FROM SCHEDULES INNER JOIN CallHandlers ON CallHandlers.ScheduleObjectName=Schedules.ObjectID WHERE Schedules.Selected=false and CallHandlers.Selected = True GROUP BY Schedules.DisplayName, Schedules.ObjectID ";

                // In these restore modes, schedules used as operands of selected routing rule
                // conditions are added; UNION also removes duplicates between the two result sets.
                if (GlobalItems.RestoreRoutingRules || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                {
                    sql += "UNION SELECT Schedules.DisplayName, Schedules.ObjectID FROM CUC_RoutingRules Inner JOIN (CUC_RoutingRuleConditions Inner JOIN Schedules on CUC_RoutingRuleConditions.OperandValue=Schedules.ObjectID) on CUC_RoutingRules.ObjectId = CUC_RoutingRuleConditions.RoutingRuleObjectID where CUC_RoutingRules.Selected=true";
                }
            }
            else
            {  // backed up from Mobile
                sql = "SELECT Schedules.DisplayName, Schedules.ObjectID FROM SCHEDULES INNER JOIN CallHandlers ON CallHandlers.ScheduleObjectName=Schedules.DisplayName WHERE Schedules.Selected=false and CallHandlers.Selected = True GROUP BY Schedules.DisplayName, Schedules.ObjectID";
            }

            System.Data.OleDb.OleDbDataReader oReader;
            var f = DirectoryBackupDatabaseFunctions.FillDataReader(sql, out oReader);

            // On failure the table is left empty and _formLoaded is still set, so the Shown
            // handler stops waiting and, finding no rows, moves to the next page.
            if (!(f.Successful))
            {
                Calranex.Utility.Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionSchedules:" + f.ToString());
                oReader.Close();
                _formLoaded = true;
                return;
            }


            while (oReader.Read())
            {
                AddScheduleToGrid(oReader["ObjectId"].ToString(), oReader["DisplayName"].ToString());
            }

            oReader.Close();
            _formLoaded = true;
        }

        /// <summary>
        /// Runs COUNT versions of BackgroundLoadData's queries, with the same branch on backup
        /// source and restore mode; VisibleChanged uses the result to decide whether to load at
        /// all.
        /// </summary>
        bool LinksToBeResolved()
        {
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            { // backed up from connection
                var theCount = DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM SCHEDULES INNER JOIN CallHandlers ON CallHandlers.ScheduleObjectName=Schedules.ObjectID WHERE Schedules.Selected=false and CallHandlers.Selected = True");
                if (theCount > 0)
                {
                    return true;
                }

                
                if (GlobalItems.RestoreRoutingRules || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                {
                    var theCount2=DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM CUC_RoutingRules Inner JOIN (CUC_RoutingRuleConditions Inner JOIN Schedules on CUC_RoutingRuleConditions.OperandValue=Schedules.ObjectID ) on CUC_RoutingRules.ObjectId = CUC_RoutingRuleConditions.RoutingRuleObjectID where CUC_RoutingRules.Selected=true");
                    return true;
                }
            }
            else
            {  // backed up from Mobile
                var theCount2=DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM SCHEDULES INNER JOIN CallHandlers ON CallHandlers.ScheduleObjectName=Schedules.DisplayName WHERE Schedules.Selected=false and CallHandlers.Selected = True");
                return true;
            }

            return true;
        }

        /// <summary>
        /// Every row starts unmapped, with an empty remote id and "[UNMAPPED]" as its name, and
        /// then tries in turn an explicit pair passed by the caller, a mapping stored in the backup
        /// database from an earlier run, and a case-insensitive name match on the destination
        /// server, stopping at the first that yields an id.
        /// </summary>
        void AddScheduleToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
        {
            var newDataTableRow = _dataTable.Rows.Add();
            newDataTableRow[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            newDataTableRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
            newDataTableRow[TableColumnNames.RemoteObjectId.ToString()] = "";
            newDataTableRow[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            // In this restore mode the row is always left unmapped for the user to resolve.
            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                return;

            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                newDataTableRow[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                newDataTableRow[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;

                return;
            }

            string theNewObjectId;
            string theNewDisplayName;
            string theOldDisplayName;

            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, Calranex.Utility.UnityObjectType.Schedules, out theNewObjectId, out theNewDisplayName, out theOldDisplayName))
            {
                //found it from the backup database
                newDataTableRow[TableColumnNames.RemoteObjectId.ToString()] = theNewObjectId;
                newDataTableRow[TableColumnNames.RemoteDisplayName.ToString()] = theNewDisplayName;

                return;
            }

            //lets search the system
            var sql = $"SELECT ObjectId from vw_ScheduleSet WHERE fn_tolower(DisplayName)::varchar(64)='{pDisplayName.QuerySafe().ToLower()}'";
            var f = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(sql, true);
            if (!string.IsNullOrEmpty(f))
            {
                //found it on the system
                newDataTableRow[TableColumnNames.RemoteObjectId.ToString()] = f;
                newDataTableRow[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;

            }
        }

        /// <summary>
        /// An empty grid passes straight through with no database update. Otherwise the first row
        /// with an empty remote id is made current and blocks the step; only when every row has an
        /// id are all rows written back, using the same splash and message-pumping pattern as
        /// ReloadData.
        /// </summary>
        public override bool OKToProceed()
        {
            if (dataGridView.Rows.Count == 0)
            {
                return true;
            }

            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                if ((string.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString())))
                {
                    dataGridView.CurrentCell = oRow.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }

            }

            //update the database
            var worker = new Calranex.Utility.FrmSplashScreen();
            worker.SplashLabelText = "Updating Data";
            UseWaitCursor = true;
            worker.Shown += delegate
            {
                var worker1 = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);
                while (!worker1.Wait(50))
                {
                    Application.DoEvents();
                }

                worker.Close();
                UseWaitCursor = false;
            };
            worker.ShowDialog(this);
            return true;
        }

        void BackgroundUpdateOfBackupDb()
        {
            // OleDb parameters are positional, so the three values below must stay in the order
            // NewObjectId, NewDisplayName, ObjectId.
            var sql = "UPDATE Schedules SET NewObjectId=?, NewDisplayName=? WHERE ObjectId=?";
            foreach (System.Data.DataRow oRow in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(sql, oRow[TableColumnNames.RemoteObjectId.ToString()].ToString(), oRow[TableColumnNames.RemoteDisplayName.ToString()].ToString(), oRow[TableColumnNames.ObjectId.ToString()].ToString());
            }

        }

        /// <summary>
        /// Emptying the table makes VisibleChanged reload the page the next time it is shown,
        /// instead of keeping the earlier mappings.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        /// <summary>
        /// Creates the table that the visibility, refresh and grid handlers all read.
        /// </summary>
        private void FormLinkResolutionSchedules_Load(object sender, EventArgs e)
        {
            Calranex.Utility.Logger.Log("Entering FormLinkResolutionSchedules");
            InitalizeDataTable();
        }

        /// <summary>
        /// Copies the current row's remote id and name into every row whose remote id is empty;
        /// rows that already have a mapping are left alone. If the current row is itself unmapped,
        /// its empty id and "[UNMAPPED]" name are what get copied.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            if (dataGridView.CurrentRow == null)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
                return;
            }

            var remoteObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var remoteDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            foreach (DataGridViewRow oRow in dataGridView.Rows)

            {
                if (string.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))

                {
                    oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = remoteObjectId;
                    oRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = remoteDisplayName;
                    // Calls the formatting handler for column 0 of the changed row so the row
                    // colour reflects its new mapping.
                    DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, oRow.Index, null, null, null));
                }
            }
        }

        /// <summary>
        /// Reloads from scratch, so every mapping is rebuilt through AddScheduleToGrid.
        /// </summary>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Loads only when the page becomes visible with an empty table, so returning to a page
        /// that still has rows keeps the user's edits.
        /// </summary>
        private void FormLinkResolutionSchedules_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;

            if (_dataTable.Rows.Count > 0)
                return;

            if (LinksToBeResolved())
            {
                ReloadData();
            }

            _formLoaded = true;
        }

        /// <summary>
        /// Pumps messages until loading has finished, then skips this page by calling the Next
        /// handler when no schedules need mapping.
        /// </summary>
        private void FormLinkResolutionSchedules_Shown(object sender, EventArgs e)
        {
            while (!_formLoaded)
            {
                System.Threading.Thread.Sleep(50);
                Application.DoEvents();
            }

            if (_dataTable.Rows.Count == 0)
            {
                ButtonNext_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Acts only for column 0, so each row is recoloured once per pass: tomato when its name is
        /// still "[UNMAPPED]", medium sea green otherwise. Any exception while reading the cell is
        /// written to the console and the row keeps its colour.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex != 0)
                {

                    return;
                }

                var oRow = dataGridView.Rows[e.RowIndex];
                if ((oRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]")))
                {
                    oRow.DefaultCellStyle.BackColor = System.Drawing.Color.Tomato;
                }
                else
                {
                    oRow.DefaultCellStyle.BackColor = System.Drawing.Color.MediumSeaGreen;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Opens the schedule picker for the current row; a Cancel result leaves the row unchanged,
        /// and any other result stores the picked id and name and enables copying them to unmapped
        /// rows.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            {
                using
                (var oFormSelectObject = new Calranex.Unity.Connection.COBRASImport.FrmSelectObjectFromConnection(SearchObjectType.Schedule, 0, false, ""))
                {
                    if (oFormSelectObject.ShowDialog() == DialogResult.Cancel)
                    {
                        return;
                    }

                    dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = oFormSelectObject.TargetObjectId;
                    dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = oFormSelectObject.TargetDisplayName;

                    buttonCopyToAllUnmappedRows.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Ignored while nothing is selected or the grid is unbound during a reload; otherwise the
        /// copy button is enabled only when the selected row already has a remote id.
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

            var oRow = dataGridView.SelectedRows[0];
            buttonCopyToAllUnmappedRows.Enabled = (!string.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()));


        }
    }
}
