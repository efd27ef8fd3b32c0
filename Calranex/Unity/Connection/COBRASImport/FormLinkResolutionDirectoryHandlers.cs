/*
 * Lists the directory (name lookup) handlers that selected objects in a directory backup link to
 * but that are not themselves selected, and lets the user map each one to a handler on the
 * destination server. Load builds the table, VisibleChanged asks LinksToBeResolved whether any
 * such links exist and, if so, ReloadData runs BackgroundLoadData behind a modal splash, which
 * adds rows through AddHandlerToGrid with automatic pre-mapping. Shown waits on _formLoaded and
 * skips ahead when no rows were found. The user fills unmapped rows by double-click or the copy
 * button, and OKToProceed refuses to continue while any remote id is empty, then writes every
 * mapping back into the backup database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Unity.Connection;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// Wizard page whose _dataTable is the single store of mappings, shared by the grid binding,
    /// GetMappings and the backup update.
    /// </summary>
    public class FormLinkResolutionDirectoryHandlers : FrmWizardPageBase
    {
        #region Singleton Pattern Code

        private static FormLinkResolutionDirectoryHandlers _defaultInstance;


        /// <summary>
        /// Lazily creates one instance and hooks FormClosed, so after the form closes the next
        /// access builds a fresh page instead of returning the closed one.
        /// </summary>
        public static FormLinkResolutionDirectoryHandlers Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionDirectoryHandlers();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }


        /// <summary>
        /// Dropping the reference here is what lets Default create a new form after this one
        /// closes.
        /// </summary>
        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        #endregion Singleton Pattern Code

        /// <summary>
        /// The enum names are the DataTable column names and, once bound, the grid column names;
        /// Enum.GetNames keeps declaration order, so DisplayName becomes column 0, which
        /// DataGridView_CellFormatting relies on.
        /// </summary>
        enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName
        }

        /// <summary>
        /// One row per backed-up handler: its id and name on the left, the chosen destination id
        /// and name on the right (empty id and "[UNMAPPED]" until mapped).
        /// </summary>
        private DataTable _dataTable;

        /// <summary>
        /// Set once a load attempt finishes, or when VisibleChanged finds nothing to load; the
        /// Shown handler spins until it is true.
        /// </summary>
        private bool _formLoaded;

        private IContainer components;
        private Button buttonCopyToAllUnmappedRows;
        private Button buttonRefresh;
        private CustomDataGridView dataGridView;

        public FormLinkResolutionDirectoryHandlers()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Builds one MappingObjectDetails per table row, Old* from the backup columns and New*
        /// from the remote columns; an unmapped row yields an empty NewObjectId and "[UNMAPPED]" as
        /// its description. Needs Load to have created the table first.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            var displayTable = new List<MappingObjectDetails>();

            foreach (DataRow row in _dataTable.Rows)
            {
                var itemToAdd = new MappingObjectDetails();

                itemToAdd.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
                itemToAdd.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();
                itemToAdd.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
                itemToAdd.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();

                displayTable.Add(itemToAdd);
            }


            return (displayTable);
        }

        /// <summary>
        /// Creates the table on first use, otherwise clears its rows, then adds one string column
        /// per TableColumnNames entry.
        /// </summary>
        private void InitalizeDataTable()
        {
            //create a data table to hold the mapping details
            //object will be added dynamically and bound directly to the data grid view
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else
            {
                _dataTable.Clear();
            }

            // Makes string comparisons inside the table (sorting, selects) ignore case.
            _dataTable.CaseSensitive = false;

            foreach (var columnName in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dataTable.Columns.Add(columnName, typeof(string));
            }
        }

        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Handler Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Handler Name on Connection";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;

            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

            // Sorting by the backed-up handler name keeps the list in a stable alphabetical order
            // after every reload.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        /// <summary>
        /// Unbinds the grid before loading, so it does not react while the background task clears
        /// and refills the table; DataGridView_SelectionChanged checks for this null source. The
        /// splash's Shown handler runs the load, and closing the splash ends ShowDialog, after
        /// which the table is rebound and formatted.
        /// </summary>
        private void ReloadData()
        {
            dataGridView.DataSource = null;
            var oSplashScreen = new FrmSplashScreen() ;
            oSplashScreen.Shown += (a, e) =>
            {

                //run the load to completion using a background task
                var taskDoStuff = Task.Factory.StartNew(() => BackgroundLoadData());

                // Wait(50) returns false while the task still runs; DoEvents in between keeps the
                // splash responsive until the load completes.
                while (!taskDoStuff.Wait(50))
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
        /// Builds one UNION query of every way a selected object can reference an unselected
        /// handler: call handler menu entries, call handler after-message actions, subscriber
        /// exits, routing rules (conditionally), messaging rules, interviewer after-message
        /// actions, and another selected handler's exit, no input, no selection or zero links.
        /// UNION drops duplicate rows, so a handler reached by both a menu entry and a subscriber
        /// exit appears once.
        /// </summary>
        private void BackgroundLoadData()
        {
            _dataTable.Clear();
            const string sqlSelectClause = "select namelookuphandlers.alias, namelookuphandlers.DisplayName, namelookuphandlers.objectid, namelookuphandlers.selected from namelookuphandlers INNER JOIN (menuentries inner join CallHandlers on menuentries.ParentObjectid = callhandlers.objectid ) ON namelookuphandlers.objectid=menuentries.destinationobjectid WHERE callhandlers.selected=true AND namelookuphandlers.selected = false ";

            var selectClause = sqlSelectClause;

            var sqlExitClause = "SELECT namelookuphandlers.alias, namelookuphandlers.DisplayName, namelookuphandlers.objectid, namelookuphandlers.selected from namelookuphandlers INNER JOIN callhandlers on callhandlers.aftermessageObjectID=namelookuphandlers.objectid WHERE callhandlers.selected=true AND namelookuphandlers.selected = false ";
            selectClause += " UNION "+ sqlExitClause;

            var sqlSubscriberExitClause = "SELECT namelookuphandlers.alias, namelookuphandlers.DisplayName, namelookuphandlers.objectid, namelookuphandlers.selected from namelookuphandlers INNER JOIN subscribers on subscribers.exitObjectId=namelookuphandlers.objectid WHERE subscribers.selected=true AND namelookuphandlers.selected = false ";
            selectClause += " UNION " + sqlSubscriberExitClause;


            // Routing rule targets count only when routing rules are being restored or in
            // tenant-to-tenant or briefcase restores; the backup schema differs by version,
            // Connection backups using cuc_RoutingRules.Route_TargetHandlerObjectID and others
            // RoutingRules.ActionObjectID. LinksToBeResolved applies the same condition.
            if ((GlobalItems.RestoreRoutingRules == true) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase))
            {
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    var sqlRoutingRulesClause = "SELECT namelookuphandlers.alias, namelookuphandlers.DisplayName, namelookuphandlers.objectid, namelookuphandlers.selected from namelookuphandlers INNER JOIN cuc_RoutingRules on cuc_RoutingRules.Route_TargetHandlerObjectID=namelookuphandlers.objectid WHERE CUC_RoutingRules.selected=true AND namelookuphandlers.selected = false ";
                    selectClause += " UNION " + sqlRoutingRulesClause;
                }

                else
                {
                    var sqlRoutingRulesClause = "SELECT namelookuphandlers.alias, namelookuphandlers.DisplayName, namelookuphandlers.objectid, namelookuphandlers.selected from namelookuphandlers INNER JOIN RoutingRules on RoutingRules.ActionObjectID=namelookuphandlers.objectid WHERE RoutingRules.selected=true AND namelookuphandlers.selected = false ";
                    selectClause += " UNION " + sqlRoutingRulesClause;
                }
            }


            var sqlOutMsgClause = "SELECT namelookuphandlers.alias, namelookuphandlers.DisplayName, namelookuphandlers.objectid, namelookuphandlers.selected from namelookuphandlers INNER JOIN (messagingrules inner join CallHandlers on messagingrules.ParentObjectid = callhandlers.objectid ) ON namelookuphandlers.objectid=MessagingRules.destinationobjectid WHERE callhandlers.selected=true AND namelookuphandlers.selected = false";
            selectClause += " UNION " + sqlOutMsgClause;

            var sqlTransferClause = "SELECT namelookuphandlers.alias, namelookuphandlers.DisplayName, namelookuphandlers.objectid, namelookuphandlers.selected from namelookuphandlers INNER JOIN interviewers on interviewers.aftermessageobjectid=namelookuphandlers.objectid Where interviewers.selected=true AND namelookuphandlers.selected = false";
            selectClause += " UNION " + sqlTransferClause;

            var sqlLinkedHandlersClause = "SELECT  n1.alias, n1.DisplayName, n1.objectid, n1.selected FROM namelookuphandlers n1 INNER JOIN NameLookupHandlers n2 on ( n2.ExitOBjectID= n1.objectid or n2.NoInputObjectID=n1.ObjectID or n2.NoSelectionObjectID=n1.ObjectID or n2.ZeroObjectID=n1.ObjectID ) Where n2.Selected = true And n1.Selected = false";
            selectClause += " UNION " + sqlLinkedHandlersClause;

            OleDbDataReader queryResults;


            // On failure the error is logged and the table stays empty; on success each result row
            // goes through AddHandlerToGrid with only id and name, so the pre-mapping search runs
            // for it.
            var result = DirectoryBackupDatabaseFunctions.FillDataReader(selectClause, out queryResults);
            if (result.Successful == false)
            {
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionDirectoryHandlers:" + result, true, true);
            }
            else
            {
                while (queryResults.Read())
                {
                    AddHandlerToGrid(queryResults["ObjectId"].ToString(), queryResults["DisplayName"].ToString());
                }
            }
            // Set whether or not the query succeeded, so the Shown handler stops waiting in both
            // cases.
            _formLoaded = true;
        }

        /// <summary>
        /// Runs the same link categories as BackgroundLoadData as separate COUNT queries and
        /// returns true at the first nonzero count, so later queries run only when earlier ones
        /// find nothing. The two methods must list the same clauses, or the page could be skipped
        /// while links remain, or load an empty list.
        /// </summary>
        private bool LinksToBeResolved()
        {
            const string sqlSelectClause = "select COUNT(*) from namelookuphandlers INNER JOIN (menuentries inner join CallHandlers on menuentries.ParentObjectid = callhandlers.objectid ) ON namelookuphandlers.objectid=menuentries.destinationobjectid WHERE callhandlers.selected=true AND namelookuphandlers.selected = false ";
            
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlSelectClause) > 0)
            {
                return true;
            }

            var sqlExitClause = "SELECT COUNT(*) from namelookuphandlers INNER JOIN callhandlers on callhandlers.aftermessageObjectID=namelookuphandlers.objectid WHERE callhandlers.selected=true AND namelookuphandlers.selected = false ";
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlExitClause) > 0)
            {
                return true;
            }

            var sqlSubscriberExitClause = "select COUNT(*) from namelookuphandlers INNER JOIN subscribers on subscribers.exitObjectId=namelookuphandlers.objectid WHERE subscribers.selected=true AND namelookuphandlers.selected = false ";
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlSubscriberExitClause) > 0)
            {
                return true;
            }

            if ((GlobalItems.RestoreRoutingRules== true) || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase))
            {
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    var sqlRoutingRulesClause = "SELECT COUNT(*) from namelookuphandlers INNER JOIN cuc_RoutingRules on cuc_RoutingRules.Route_TargetHandlerObjectID=namelookuphandlers.objectid WHERE CUC_RoutingRules.selected=true AND namelookuphandlers.selected = false ";
                    if (DirectoryBackupDatabaseFunctions.GetCount(sqlRoutingRulesClause) > 0)
                    {
                        return true;
                    }
                }
                else
                {
                    var sqlRoutingRulesClause = "SELECT COUNT(*) from namelookuphandlers INNER JOIN RoutingRules on RoutingRules.ActionObjectID=namelookuphandlers.objectid WHERE RoutingRules.selected=true AND namelookuphandlers.selected = false ";
                    if (DirectoryBackupDatabaseFunctions.GetCount(sqlRoutingRulesClause) > 0)
                    {
                        return true;
                    }
                }
            }

            var sqlOutMsgClause = "SELECT COUNT(*) from namelookuphandlers INNER JOIN (messagingrules inner join CallHandlers on messagingrules.ParentObjectid = callhandlers.objectid ) ON namelookuphandlers.objectid=MessagingRules.destinationobjectid WHERE callhandlers.selected=true AND namelookuphandlers.selected = false ";

            if (DirectoryBackupDatabaseFunctions.GetCount(sqlOutMsgClause) > 0)
            {
                return true;
            }
            
            var sqlTransferClause = "SELECT COUNT(*) from namelookuphandlers INNER JOIN interviewers on interviewers.aftermessageobjectid=namelookuphandlers.objectid Where interviewers.selected=true AND namelookuphandlers.selected = false ";
            
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlTransferClause) > 0)
            {
                return true;
            }
            
            var sqlLinkedHandlersClause = "SELECT COUNT(*) FROM namelookuphandlers n1 INNER JOIN NameLookupHandlers n2 on ( n2.ExitOBjectID= n1.objectid or n2.NoInputObjectID=n1.ObjectID or n2.NoSelectionObjectID=n1.ObjectID or n2.ZeroObjectID=n1.ObjectID ) Where n2.Selected = true And n1.Selected = false";
            if (DirectoryBackupDatabaseFunctions.GetCount(sqlLinkedHandlersClause) > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Adds a row as unmapped, then tries to fill it in order: nothing in
        /// StandalonetoTenantBackup mode, the supplied single connection id, a mapping stored
        /// earlier in the backup, and finally a case-insensitive display name match on the
        /// destination. When the optional pair is left empty, as BackgroundLoadData calls it, the
        /// second step is skipped.
        /// </summary>
        private void AddHandlerToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "") 
        {
            //add the rows to the grid
            var tableRow = _dataTable.Rows.Add();

            tableRow[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            tableRow[TableColumnNames.ObjectId.ToString()] = pObjectId; //just the left hand object id
            tableRow[TableColumnNames.RemoteObjectId.ToString()] = "";
            tableRow[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            // In this restore mode no automatic mapping is attempted; the user maps every row by
            // hand.
            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                return;
            }
            if (!string.IsNullOrEmpty(pSingleConnectionObjectId)) //there's only one (we don't have to search)
            {
                tableRow[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                tableRow[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return;
            }


            //else, check whether a mapping for this handler was made previously
            string mappedObjectId;
            string mappedDescription;
            string mappedAlias;

            // A previously saved mapping for this handler id wins over name matching; the alias it
            // returns is not used here.
            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.NameLookupHandler, out mappedObjectId,
                out mappedDescription, out mappedAlias))
            {
                tableRow[TableColumnNames.RemoteObjectId.ToString()] = mappedObjectId;
                tableRow[TableColumnNames.RemoteDisplayName.ToString()] = mappedDescription;
                return;
            }



            //else, try to just match DisplayNames
            //need to use the DisplayName here because it's to match against the package that we're restoring into
            //also, no extension matching since the backed up numbers may not match the new values provided by the conversation manager
            var sqlSelect = $"SELECT ObjectId from vw_DirectoryHandler WHERE fn_tolower(DisplayName)::varchar(64)='{pDisplayName.QuerySafe().ToLower()}'";

            // Both sides are lowercased, so a backed-up "Main Directory" matches "main directory"
            // on the destination; the backed-up name is shown as the remote name. An empty result
            // leaves the row unmapped.
            mappedObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(sqlSelect);
            if (!string.IsNullOrEmpty(mappedObjectId))
            {
                tableRow[TableColumnNames.RemoteObjectId.ToString()] = mappedObjectId; 
                tableRow[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName; 
            }
        }



        
        /// <summary>
        /// Fails on the first grid row with an empty remote id, moving the current cell there so it
        /// scrolls into view; "[UNMAPPED]" rows have an empty id and stop here. Otherwise the
        /// backup is updated behind a modal splash and true is returned only after that update
        /// finishes.
        /// </summary>
        public override bool OKToProceed()
        {
            //validate that all rows have been filled out
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = row.Cells[0]; //scroll to the row that's not filled out yet
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            // update the directory backup file
                var oSplashScreen = new FrmSplashScreen ();
                oSplashScreen.SplashLabelText = "Updating Data" ;
                UseWaitCursor = true;
                
                // Same splash pattern as ReloadData: the background update runs while messages are
                // pumped, and the wait cursor is cleared once it ends.
                oSplashScreen.Shown += (a,  e) =>
                {

                    //run the update to completion using a background task
                    var taskDoStuff = Task.Factory.StartNew(() => BackgroundUpdateOfBackupDb());

                    while (!taskDoStuff.Wait(50))
                    {
                        Application.DoEvents();
                    }
                    oSplashScreen.Close();
                    UseWaitCursor = false;
                };
                
                oSplashScreen.ShowDialog(this);

                return true;

        }

        /// <summary>
        /// Runs one UPDATE per table row setting NewObjectId to the chosen remote id for the
        /// backed-up ObjectId. OleDb binds "?" markers by position, so the remote id must be passed
        /// before the ObjectId.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            var queryText = "UPDATE NameLookupHandlers SET NewObjectId=? WHERE ObjectId=?";
            //update the mappings
            foreach (DataRow row in _dataTable.Rows)
            {
                //run an update query for each item
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(queryText, row[TableColumnNames.RemoteObjectId.ToString()].ToString(), row[TableColumnNames.ObjectId.ToString()].ToString());
            }
        }


        /// <summary>
        /// Emptying the table makes VisibleChanged reload the links from scratch the next time this
        /// page is shown.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _dataTable.Clear(); //throw away all mapping information (only keep the CDL stuff
            base.ButtonPrevious_Click(sender, e);
        }
        /// <summary>
        /// Runs before the page is shown and creates the table the other handlers use.
        /// </summary>
        private void FormLinkResolutionDirectoryHandlers_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionDirectoryHandlers",true);
            InitalizeDataTable();
        }


        #region Button Events


        /// <summary>
        /// Throws away any manual mappings and rebuilds every row, repeating the automatic
        /// pre-mapping.
        /// </summary>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear(); //throw away the local mapping details
            ReloadData();
        }
        /// <summary>
        /// Copies the current row's remote id and name into every row whose remote id is still
        /// empty; rows already mapped are left alone. With no current row it does nothing, breaking
        /// into an attached debugger first.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)

        {
            if (dataGridView.CurrentRow == null)
            {
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return;
            }
            var remoteObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var remoteDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = remoteObjectId;
                    row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = remoteDisplayName;
                    // Passing column 0 satisfies the column check in DataGridView_CellFormatting,
                    // so the updated row is recoloured right away.
                    this.DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, row.Index, null, null, null));
                }
            }
        }

        #endregion Button Events


        #region Form Events



        /// <summary>
        /// Ignores hiding, and keeps existing rows so the user's mappings survive moving away and
        /// back. The load runs only when LinksToBeResolved reports work, but _formLoaded is set
        /// either way so Shown can finish.
        /// </summary>
        private void FormLinkResolutionDirectoryHandlers_VisibleChanged(object sender, EventArgs e)
        {
            if (this.Visible == false)
            {
                return;
            }
            if (_dataTable.Rows.Count > 0)
            {
                return;
            }
            if (LinksToBeResolved())
            {
                ReloadData();
            }
            _formLoaded = true;
        }

        /// <summary>
        /// Pumps messages every 50 ms until loading is done; if no rows exist there is nothing to
        /// map, so the page advances itself through ButtonNext_Click.
        /// </summary>
        private void FormLinkResolutionDirectoryHandlers_Shown(object sender, EventArgs e)
        {
            while (_formLoaded == false)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }
            if (_dataTable.Rows.Count == 0)
            {
                ButtonNext_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Colours the whole row from the RemoteDisplayName cell: tomato when it reads
        /// "[UNMAPPED]", sea green otherwise. Any exception, such as a null cell value, is written
        /// to the console and the row keeps its colour.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0)
                {
                    var row = dataGridView.Rows[e.RowIndex];
                    //since we're formatting the row based on the contents of a single cell
                    //we need to ensure that we don't attempt to format based on a cell that hasnt been updated with the correct data yet
                    //so check the column index and if 0 do the formatting and if not don't do anything.
                    if (row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                    {
                        row.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else
                    {
                        row.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        /// <summary>
        /// Opens a picker for name lookup handlers on the destination; Cancel leaves the row
        /// unchanged, otherwise the choice fills the current row and the copy button becomes
        /// usable.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            using (var selectForm = new FrmSelectObjectFromConnection (SearchObjectType.NameLookupHandler ))
            {
                if (DialogResult.Cancel == selectForm.ShowDialog())
                {
                    return;
                }
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = selectForm.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = selectForm.TargetDisplayName;
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        /// <summary>
        /// The copy button is enabled only when the selected row already has a remote id to copy.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }
            if (dataGridView.DataSource == null)
            {
                //we set the grid source to null when it's updating
                return;
            }
            var row = dataGridView.SelectedRows[0];
            buttonCopyToAllUnmappedRows.Enabled = !(string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()));
        }
        #endregion Form Events


        #region Designer Code

        /// <summary>
        /// Disposes designer-created components along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is read-only with programmatic editing and single full-row selection, so
        /// mappings change only through the double-click picker and the copy button, which starts
        /// disabled.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonCopyToAllUnmappedRows = new Button();
            this.buttonRefresh = new Button();
            this.dataGridView = new CustomDataGridView();
            ((ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCopyToAllUnmappedRows
            // 
            this.buttonCopyToAllUnmappedRows.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.buttonCopyToAllUnmappedRows.Enabled = false;
            this.buttonCopyToAllUnmappedRows.Image = Properties.Resources.copy_24;
            this.buttonCopyToAllUnmappedRows.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonCopyToAllUnmappedRows.Location = new Point(12, 491);
            this.buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            this.buttonCopyToAllUnmappedRows.Size = new Size(167, 35);
            this.buttonCopyToAllUnmappedRows.TabIndex = 105;
            this.buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            this.buttonCopyToAllUnmappedRows.TextAlign = ContentAlignment.MiddleLeft;
            this.buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            this.buttonCopyToAllUnmappedRows.Click += new EventHandler(this.ButtonCopyToAllUnmappedRows_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.buttonRefresh.Image = Properties.Resources.refresh_24;
            this.buttonRefresh.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new Point(751, 491);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new Size(84, 35);
            this.buttonRefresh.TabIndex = 104;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new EventHandler(this.ButtonRefresh_Click);
            // 
            // dataGridView
            // 
            this.dataGridView.AllowUserToAddRows = false;
            this.dataGridView.AllowUserToDeleteRows = false;
            this.dataGridView.AllowUserToResizeRows = false;
            this.dataGridView.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right)));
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
            this.dataGridView.TabIndex = 103;
            this.dataGridView.CellDoubleClick += new DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
            this.dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.SelectionChanged += new EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormLinkResolutionDirectoryHandlers
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new Size(847, 584);
            this.Controls.Add(this.buttonCopyToAllUnmappedRows);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormLinkResolutionDirectoryHandlers";
            this.Text = "ERROR";
            this.Load += new EventHandler(this.FormLinkResolutionDirectoryHandlers_Load);
            this.Shown += new EventHandler(this.FormLinkResolutionDirectoryHandlers_Shown);
            this.VisibleChanged += new EventHandler(this.FormLinkResolutionDirectoryHandlers_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.buttonRefresh, 0);
            this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
            ((ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion Designer Code

    }
}
