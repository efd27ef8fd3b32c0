/*
 * Builds a wizard page that lists the interview handlers which selected backup objects point at
 * but which are not themselves selected for restore, and lets the user map each one to a handler
 * already on the destination server. Load creates the table, and VisibleChanged checks
 * LinksToBeResolved before ReloadData fills it. The fill runs BackgroundLoadData on a worker task
 * behind a modal splash screen, and AddInterviewerToGrid pre-fills each row's mapping. OKToProceed
 * refuses to move on while any row lacks a remote id, then writes every mapping into the backup
 * database's Interviewers table. The Shown handler waits on the _formLoaded flag and skips the
 * page when the table is empty.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Threading;
using Calranex.Utility;
using Microsoft.VisualBasic;
using System.Data.OleDb;

namespace Calranex.Unity.Connection.COBRASImport
{
   /// <summary>
   /// Wizard page whose single default instance is reached through Default; its rows live in
   /// _dataTable and are shown through the bound grid.
   /// </summary>
   public class FormLinkResolutionInterviewHandlers: FrmWizardPageBase
    {
        #region " Local Enums"
        /// <summary>
        /// Member names double as the DataTable column names, and columns are added in this order,
        /// so DisplayName is column 0; DataGridView_CellFormatting relies on that index.
        /// </summary>
        private enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName
        }
        #endregion

        #region " Singleton Definition "
        /// <summary>
        /// Set back to null when the form closes, so the next read of Default builds a fresh form
        /// with an empty table.
        /// </summary>
        static FormLinkResolutionInterviewHandlers _defaultInstance;

        public static FormLinkResolutionInterviewHandlers Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionInterviewHandlers();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }
        #endregion

        /// <summary>
        /// One row per unresolved interview handler, all columns strings; it is the grid's
        /// DataSource whenever it is not being refilled.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Set once loading finishes or is found unnecessary; the Shown handler spins until this is
        /// true.
        /// </summary>
        private bool _formLoaded;

        private IContainer components;
        private Button buttonCopyToAllUnmappedRows;
        private Button buttonRefresh;
        private CustomDataGridView dataGridView;


        //Constructor
        public FormLinkResolutionInterviewHandlers()
        {
            InitializeComponent();
        }

        //Public Methods
        public List<MappingObjectDetails> GetMappings()
        {
            // Reads the DataTable rather than the grid, so the result follows the bound data; a
            // row never mapped yields an empty NewObjectId and the description "[UNMAPPED]".
            var retVal = new List<MappingObjectDetails>();
            foreach (DataRow aRow in _dataTable.Rows)
            {
                var aMappingObj = new MappingObjectDetails();
                aMappingObj.OldObjectId = aRow[TableColumnNames.ObjectId.ToString()].ToString();
                aMappingObj.OldObjectDescription = aRow[TableColumnNames.DisplayName.ToString()].ToString();
                aMappingObj.NewObjectId = aRow[TableColumnNames.RemoteObjectId.ToString()].ToString();
                aMappingObj.NewObjectDescription = aRow[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                retVal.Add(aMappingObj);
            }
            return retVal;
        }


        /// <summary>
        /// Creates the table on first use or clears its rows; CaseSensitive false makes string
        /// comparisons inside the table ignore case.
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
            _dataTable.CaseSensitive = false;
            // Columns follow the enum's declaration order, which fixes DisplayName at index 0.
            foreach (var aColumnName in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dataTable.Columns.Add(aColumnName, typeof(string));
            }

        }

        /// <summary>
        /// Must run after the DataSource is set, because the grid generates its columns from the
        /// table when bound and the lookups below need those columns.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up List Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing List Name on Connection";

            // The id columns stay in the table for GetMappings and the database update but are
            // hidden from the user.
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            // Sorting by the backed-up name gives a stable alphabetical list after every reload.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);

            dataGridView.ForceResize();
        }

        /// <summary>
        /// Detaching the grid first keeps the worker thread from changing rows the grid is showing;
        /// DataGridView_SelectionChanged checks for this null DataSource.
        /// </summary>
        private void ReloadData()
        {
            dataGridView.DataSource = null;

            var oSplashScreen = new FrmSplashScreen();
            // The work starts only once the splash is on screen; the UI thread polls the task
            // every 50 ms and pumps messages so the splash stays responsive, then closes it so
            // ShowDialog returns.
            oSplashScreen.Shown += (a, e) =>
            {
                var UpdateDataTask = Task.Factory.StartNew(() => BackgroundLoadData());
                while (UpdateDataTask.Wait(50) == false)
                {
                    Application.DoEvents();
                }
                oSplashScreen.Close();
            };

            oSplashScreen.ShowDialog(this);

            // Rebinding only after ShowDialog returns means the grid sees the finished table in
            // one step.
            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Runs on a worker task and fills _dataTable with every interview handler that is not
        /// selected but is the target of a selected object's menu entry, after-message action,
        /// subscriber exit, another handler's after-message, name lookup exits, routing rule or
        /// messaging rule.
        /// </summary>
        private void BackgroundLoadData()
        {
            _dataTable.Clear();

            string sqlTargetedObjects = "select interviewers.alias, interviewers.DisplayName, interviewers.objectid from interviewers INNER JOIN (menuentries inner join CallHandlers on menuentries.ParentObjectid = callhandlers.objectid ) ON interviewers.objectid=menuentries.destinationobjectid WHERE callhandlers.selected=true and interviewers.selected=false ";
            // UNION drops duplicate rows, so a handler reached from several selected objects is
            // listed once.
            sqlTargetedObjects += "UNION select interviewers.alias, interviewers.DisplayName, interviewers.objectid from interviewers INNER JOIN callhandlers on callhandlers.aftermessageObjectID=interviewers.objectid WHERE callhandlers.selected=true and interviewers.selected=false ";
            sqlTargetedObjects += "UNION select interviewers.alias, interviewers.DisplayName, interviewers.objectid from interviewers INNER JOIN subscribers on subscribers.exitobjectid=interviewers.objectid WHERE subscribers.selected=true and interviewers.selected=false ";
            sqlTargetedObjects += "UNION select int1.alias, int1.DisplayName, int1.objectid from interviewers as int1 INNER JOIN interviewers as int2 on int2.aftermessageObjectID=int1.objectid WHERE int1.selected=false and int2.selected=true ";
            sqlTargetedObjects += "UNION SELECT interviewers.alias, interviewers.DisplayName, interviewers.ObjectID FROM interviewers INNER JOIN NameLookupHandlers on ( NameLookupHandlers.ExitOBjectID= interviewers.objectid or NameLookupHandlers.NoInputObjectID=interviewers.ObjectID or NameLookupHandlers.NoSelectionObjectID=interviewers.ObjectID or NameLookupHandlers.ZeroObjectID=interviewers.ObjectID ) Where interviewers.Selected = False And NameLookupHandlers.Selected = True ";
            // Routing rule targets count only when routing rules are restored or the restore mode
            // is tenant-to-tenant or briefcase.
            if (GlobalItems.RestoreRoutingRules || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
            {
                // Co-resident and Connection backups keep routing rules in CUC_RoutingRules keyed
                // by Route_TargetHandlerObjectID; other backups use RoutingRules keyed by
                // ActionObjectID.
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsCoResident)
                {
                    sqlTargetedObjects += "UNION select interviewers.alias, interviewers.DisplayName, interviewers.objectid from interviewers INNER JOIN CUC_RoutingRules on CUC_RoutingRules.Route_TargetHandlerObjectID=interviewers.objectid WHERE CUC_RoutingRules.selected=true and interviewers.selected=false ";
                }
                else if(DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    sqlTargetedObjects += "UNION select interviewers.alias, interviewers.DisplayName, interviewers.objectid from interviewers INNER JOIN CUC_RoutingRules on CUC_RoutingRules.Route_TargetHandlerObjectID=interviewers.objectid WHERE CUC_RoutingRules.selected=true and interviewers.selected=false ";
                }
                else
                {
                    sqlTargetedObjects += "UNION select interviewers.alias, interviewers.DisplayName, interviewers.objectid from interviewers INNER JOIN RoutingRules on RoutingRules.ActionObjectID=interviewers.objectid WHERE RoutingRules.selected=true and interviewers.selected=false ";
                }
            }

            sqlTargetedObjects += "UNION select interviewers.alias, interviewers.DisplayName, interviewers.objectid from interviewers INNER JOIN (messagingrules inner join CallHandlers on messagingrules.ParentObjectid = callhandlers.objectid ) ON interviewers.objectid=MessagingRules.destinationobjectid WHERE callhandlers.selected=true and interviewers.selected=false group by interviewers.alias, interviewers.DisplayName, interviewers.objectid";

            OleDbDataReader objReader;
            var fetchResult = DirectoryBackupDatabaseFunctions.FillDataReader(sqlTargetedObjects, out objReader);
            // On a failed fetch the error is logged and the table stays empty, so the Shown
            // handler will advance past the page.
            if (fetchResult.Successful == false)
            {
                Logger.Log("(error) in BackgroundLoadData on " + this.Name + ":" + fetchResult.ToString(), true, true, false, false, false, false, false);
            }
            else
            {
                while (objReader.Read())
                {
                    AddInterviewerToGrid(objReader["ObjectId"].ToString(), objReader["DisplayName"].ToString());
                }
            }
            // Set on this worker thread even after a failure, which releases the wait loop in the
            // Shown handler.
            _formLoaded = true;
        }

        /// <summary>
        /// Checks the same sources as BackgroundLoadData but one count at a time, returning true at
        /// the first non-zero count so later queries are skipped.
        /// </summary>
        private bool LinksToBeResolved()
        {
            string sqlTargetedObjects = "select COUNT(*) from interviewers INNER JOIN (menuentries inner join CallHandlers on menuentries.ParentObjectid = callhandlers.objectid ) ON interviewers.objectid=menuentries.destinationobjectid WHERE callhandlers.selected=true and interviewers.selected=false ";
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlTargetedObjects) > 0) return true;

            sqlTargetedObjects = "select COUNT(*) from interviewers INNER JOIN callhandlers on callhandlers.aftermessageObjectID=interviewers.objectid WHERE callhandlers.selected=true and interviewers.selected=false ";
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlTargetedObjects) > 0) return true;

            sqlTargetedObjects = "select COUNT(*) from interviewers INNER JOIN subscribers on subscribers.exitobjectid=interviewers.objectid WHERE subscribers.selected=true and interviewers.selected=false ";
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlTargetedObjects) > 0) return true;

            sqlTargetedObjects = "select COUNT(*) from interviewers as int1 INNER JOIN interviewers as int2 on int2.aftermessageObjectID=int1.objectid WHERE int1.selected=false and int2.selected=true ";
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlTargetedObjects) > 0) return true;

            sqlTargetedObjects = "SELECT COUNT(*) FROM interviewers INNER JOIN NameLookupHandlers on ( NameLookupHandlers.ExitOBjectID= interviewers.objectid or NameLookupHandlers.NoInputObjectID=interviewers.ObjectID or NameLookupHandlers.NoSelectionObjectID=interviewers.ObjectID or NameLookupHandlers.ZeroObjectID=interviewers.ObjectID ) Where interviewers.Selected = False And NameLookupHandlers.Selected = True ";
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlTargetedObjects) > 0) return true;

            // Same mode and version rules as the load query, so both methods agree on whether
            // routing rules are a source.
            if (GlobalItems.RestoreRoutingRules || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
            {
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsCoResident)
                {
                    sqlTargetedObjects = "select COUNT(*) from interviewers INNER JOIN CUC_RoutingRules on CUC_RoutingRules.Route_TargetHandlerObjectID=interviewers.objectid WHERE CUC_RoutingRules.selected=true and interviewers.selected=false ";
                }
                else if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    sqlTargetedObjects = "select COUNT(*) from interviewers INNER JOIN CUC_RoutingRules on CUC_RoutingRules.Route_TargetHandlerObjectID=interviewers.objectid WHERE CUC_RoutingRules.selected=true and interviewers.selected=false ";
                }
                else
                {
                    sqlTargetedObjects = "select COUNT(*) from interviewers INNER JOIN RoutingRules on RoutingRules.ActionObjectID=interviewers.objectid WHERE RoutingRules.selected=true and interviewers.selected=false ";

                }

                if (DirectoryBackupDatabaseFunctions.GetCount(sqlTargetedObjects) > 0) return true;
            }

            sqlTargetedObjects = "select COUNT(*) from interviewers INNER JOIN (messagingrules inner join CallHandlers on messagingrules.ParentObjectid = callhandlers.objectid ) ON interviewers.objectid=MessagingRules.destinationobjectid WHERE callhandlers.selected=true and interviewers.selected=false";
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlTargetedObjects) > 0) return true;

            return false;
        }

        /// <summary>
        /// Each row starts unmapped, with an empty remote id and the text "[UNMAPPED]", and is then
        /// filled by the first source that gives an id.
        /// </summary>
        private void AddInterviewerToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
        {
            var newRow = _dataTable.Rows.Add();
            newRow[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            newRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
            newRow[TableColumnNames.RemoteObjectId.ToString()] = "";
            newRow[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            // In StandalonetoTenantBackup mode no automatic mapping is tried, so every row must be
            // mapped by hand.
            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup) return;

            // An explicit target passed by the caller wins over every lookup; the calls in this
            // form pass only two arguments, so this branch is skipped there.
            if (!String.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                newRow[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                newRow[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return;
            }

            //Attempt 1: Map has been performed before
            string aRemoteObjectId, remoteDisplayName;
            string remoteDialPlanName;
            // A mapping recorded earlier for this handler's object id is reused with its stored
            // remote name.
            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, Calranex.Utility.UnityObjectType.InterviewHandler,
                out aRemoteObjectId, out remoteDisplayName, out remoteDialPlanName))
            {
                newRow[TableColumnNames.RemoteObjectId.ToString()] = aRemoteObjectId;
                newRow[TableColumnNames.RemoteDisplayName.ToString()] = remoteDisplayName;
                return;
            }

            //Attempt 2 : Mapped by DisplayName
            var query = $"SELECT ObjectId from vw_InterviewHandler WHERE fn_tolower(DisplayName)::varchar(64)='{pDisplayName.QuerySafe().ToLower()}'";
            aRemoteObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(query);

            // An empty result leaves the row unmapped; on a match the row keeps the backed-up
            // display name as the remote name.
            if (!String.IsNullOrEmpty(aRemoteObjectId))
            {
                newRow[TableColumnNames.RemoteObjectId.ToString()] = aRemoteObjectId;
                newRow[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
            }
        }


        /// <summary>
        /// Blocks the wizard while any grid row has an empty remote id, moving the current cell to
        /// that row so the user can see it.
        /// </summary>
        public override bool OKToProceed()
        {

            //Check for Unmapped Rows
            foreach (DataGridViewRow aRow in dataGridView.Rows)
            {
                if (String.IsNullOrEmpty(aRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = aRow.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            //Update Database
            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            this.UseWaitCursor = true;
            oSplashScreen.Shown += (a, e) =>
            {
                var UpdateDataTask = Task.Factory.StartNew(() => BackgroundUpdateOfBackupDb());
                while (UpdateDataTask.Wait(50) == false)
                {
                    Application.DoEvents();
                }
                oSplashScreen.Close();
                this.UseWaitCursor = false;
            };

            oSplashScreen.ShowDialog(this);

            // Returns true only after the update has finished, since ShowDialog blocks until the
            // splash closes.
            return true;
        }

        /// <summary>
        /// Runs on a worker task, issuing one UPDATE per table row; the positional parameters must
        /// stay in order, new id first and old object id second, to match the two placeholders.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            const string updateSql = "UPDATE Interviewers SET NewObjectId=? WHERE ObjectId=?";
            foreach (DataRow aRow in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(updateSql,
                    aRow[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    aRow[TableColumnNames.ObjectId.ToString()].ToString());
            }
        }


        /// <summary>
        /// Emptying the table makes DataGridView_VisibleChanged reload it the next time this page
        /// is shown.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }


        /// <summary>
        /// The table must exist before the grid turns visible, because the visibility handler reads
        /// its row count.
        /// </summary>
        private void FormLinkResolutionInterviewHandlers_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering " + this.Name);
            InitalizeDataTable();
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // BackgroundLoadData clears again on its own, so this also leaves the table empty
            // while the splash is up.
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Copies the current row's mapping into every row whose remote id is empty; the button is
        /// enabled only while the selected row has a remote id.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            if (dataGridView.CurrentRow == null)
            {
                // With no current row it breaks into an attached debugger and otherwise does
                // nothing.
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return;
            }

            string remoteObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            string remoteDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            foreach (DataGridViewRow aRow in dataGridView.Rows)
            {
                if (String.IsNullOrEmpty(aRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    aRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = remoteObjectId;
                    aRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = remoteDisplayName;
                    // Calls the formatting handler for column 0 of the changed row so its colour
                    // is recomputed at once.
                    DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, aRow.Index, null, null, null));
                }
            }
            return;
        }

        /// <summary>
        /// Loads data the first time the page becomes visible; the check reads the form's Visible,
        /// not the grid's.
        /// </summary>
        private void DataGridView_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible == false) return;

            //Make sure grid does not get refreshed on windows restore
            if (_dataTable.Rows.Count > 0) return;

            // When nothing needs resolving the table stays empty, and the Shown handler then skips
            // the page.
            if (LinksToBeResolved())
            {
                ReloadData();
            }
            _formLoaded = true;
        }
        /// <summary>
        /// Runs on the UI thread, sleeping 50 ms between message pumps so the visibility handler
        /// and any load can finish first.
        /// </summary>
        private void FormLinkResolutionInterviewHandlers_Shown(object sender, EventArgs e)
        {
            //Wait until the form is fully loaded before screwing it up taking us forward or back
            while (_formLoaded == false)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }

            //Skip if no data to display
            if (_dataTable.Rows.Count == 0) ButtonNext_Click(this, new EventArgs());
        }

        /// <summary>
        /// Colours the whole row while its DisplayName cell (index 0) is formatted: tomato when the
        /// remote name is still "[UNMAPPED]" and sea green otherwise.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == (int)TableColumnNames.DisplayName)
                {
                    DataGridViewRow aRow = dataGridView.Rows[e.RowIndex];

                    if (aRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                    {
                        aRow.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else
                    {
                        aRow.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// A cancelled dialog leaves the row unchanged; otherwise the chosen handler replaces the
        /// current row's mapping, which also turns the row green on the next formatting pass.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            using (var aFrm = new FrmSelectObjectFromConnection(SearchObjectType.InterviewHandler))
            {
                if (aFrm.ShowDialog() == DialogResult.Cancel) return;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = aFrm.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = aFrm.TargetDisplayName;
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        /// <summary>
        /// Keeps the copy button in step with whether the selected row has a remote id to copy.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count < 1) return;

            //Need this because the background form loaded is clearing the datasource
            if (dataGridView.DataSource == null) return;

            DataGridViewRow aRow = dataGridView.SelectedRows[0];
            buttonCopyToAllUnmappedRows.Enabled = !String.IsNullOrEmpty(aRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }

        /// <summary>
        /// Frees the designer container only when disposing from code, then lets the base form
        /// finish.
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
        /// Builds the grid as read-only with EditProgrammatically and single full-row selection, so
        /// cells change only through this form's code; the copy button starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCopyToAllUnmappedRows = new Button();
            this.buttonRefresh = new Button();
            this.dataGridView = new CustomDataGridView();
            ((ISupportInitialize)this.dataGridView).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCopyToAllUnmappedRows
            // 
            this.buttonCopyToAllUnmappedRows.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonCopyToAllUnmappedRows.Enabled = false;
            this.buttonCopyToAllUnmappedRows.Image = Properties.Resources.copy_24;
            this.buttonCopyToAllUnmappedRows.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonCopyToAllUnmappedRows.Location = new Point(12, 491);
            this.buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            this.buttonCopyToAllUnmappedRows.Size = new Size(167, 35);
            this.buttonCopyToAllUnmappedRows.TabIndex = 111;
            this.buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            this.buttonCopyToAllUnmappedRows.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            this.buttonCopyToAllUnmappedRows.Click += ButtonCopyToAllUnmappedRows_Click;
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonRefresh.Image = Properties.Resources.refresh_24;
            this.buttonRefresh.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new Point(751, 491);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new Size(84, 35);
            this.buttonRefresh.TabIndex = 110;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += ButtonRefresh_Click;
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.dataGridView.Location = new Point(12, 119);
            this.dataGridView.MultiSelect = false;
            this.dataGridView.Name = "dataGridView";
            this.dataGridView.ReadOnly = true;
            this.dataGridView.RowHeadersVisible = false;
            this.dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView.ShowEditingIcon = false;
            this.dataGridView.Size = new Size(823, 366);
            this.dataGridView.TabIndex = 109;
            this.dataGridView.CellDoubleClick += DataGridView_CellDoubleClick;
            this.dataGridView.CellFormatting += DataGridView_CellFormatting;
            this.dataGridView.SelectionChanged += DataGridView_SelectionChanged;
            this.dataGridView.VisibleChanged += DataGridView_VisibleChanged;
            // 
            // FormLinkResolutionInterviewHandlers
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new Size(847, 584);
            this.Controls.Add(this.buttonCopyToAllUnmappedRows);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormLinkResolutionInterviewHandlers";
            this.Text = "ERROR";
            this.Load += FormLinkResolutionInterviewHandlers_Load;
            this.Shown += FormLinkResolutionInterviewHandlers_Shown;
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.buttonRefresh, 0);
            this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            ((ISupportInitialize)this.dataGridView).EndInit();
            this.ResumeLayout(false);
        }
    }
}
