/*
 * Lists the backed-up call handlers that selected objects link to but that are not themselves
 * being restored, and lets the user map each one to an existing call handler on the destination
 * Connection server. On Load the shared DataTable gets its columns. When the page becomes visible,
 * it first checks cheaply whether any such links exist and only then runs the full query on a
 * background task behind a splash screen, filling one row per handler with a previous mapping, an
 * automatic name match or "[UNMAPPED]". OKToProceed refuses to continue while any row lacks a
 * remote ObjectId, then writes every mapping into the backup database's CallHandlers.NewObjectId.
 * If nothing needs mapping, the Shown handler presses Next itself.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormLinkResolutionCallHandlers : FrmWizardPageBase
    {

        /// <summary>
        /// Names and order of the DataTable columns; the enum member strings are the column keys in
        /// the table, the bound grid and GetMappings, and DisplayName being first makes it column
        /// index 0, which CellFormatting and OKToProceed rely on.
        /// </summary>
        enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName
        };

        #region - Default Instance Management, Constructor, Clean up methods -

        /// <summary>
        /// Lazily created by Default and reset to null when that form closes, so the next access to
        /// Default builds a fresh form with empty state.
        /// </summary>
        private static FormLinkResolutionCallHandlers _defaultInstance;

        public static FormLinkResolutionCallHandlers Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionCallHandlers();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }

        /// <summary>
        /// Only the instance created through Default is hooked here, so closing another instance
        /// does not reset the shared one.
        /// </summary>
        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        public FormLinkResolutionCallHandlers()
        {
            InitializeComponent();
        }

        #endregion

        #region -  Variables -
        /// <summary>
        /// Read by the Shown handler, which keeps pumping messages until it is true; it is set by
        /// BackgroundLoadData and at the end of VisibleChanged.
        /// </summary>
        private bool _formLoaded = false;

        /// <summary>
        /// Shared between the UI thread and the background load and update tasks; it is null until
        /// Load runs InitalizeDataTable.
        /// </summary>
        private DataTable _dataTable;

        #endregion

        #region -  Public Methods -

        /// <summary>
        /// Builds one MappingObjectDetails per table row, backup values as Old and destination
        /// values as New; an unmapped row yields an empty NewObjectId and the description
        /// "[UNMAPPED]". Needs Load to have run first.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            var results = new List<MappingObjectDetails>();

            foreach (DataRow row in _dataTable.Rows)
            {
                var tempMapping = new MappingObjectDetails
                    {
                        OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString(),
                        OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString(),
                        NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                        NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString()
                    };

                results.Add(tempMapping);
            }

            return results;
        }
        #endregion

        #region -  Private Methods -

        /// <summary>
        /// Initialize the datatable where we will store all the backed up handler display names
        /// and the corresponding handler name on the unity connection system 
        /// 
        /// Note: We do not use the COBRASImport database to store these values, as we update the
        /// backup database directly with new ObjectIds.
        /// </summary>
        private void InitalizeDataTable()
        {
            // The first call creates the table; later calls only remove its rows.
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else
            {
                _dataTable.Clear();
            }

            // Makes string comparisons inside the table, such as sorting and row lookups, ignore
            // case.
            _dataTable.CaseSensitive = false;

            // One string column per enum member, added in declaration order.
            foreach (var name in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dataTable.Columns.Add(name, typeof(string));
            }
        }

        /// <summary>
        /// Hides the ObjectId columns and sets the column headers.
        /// </summary>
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

            // Rows show alphabetically by backed-up handler name, e.g. "Billing" before "Sales".
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);

            dataGridView.ForceResize();

        }

        private void ReloadData()
        {
            // Unbinds the grid before the worker task clears and refills the table, so the grid
            // does not react to changes made off the UI thread.
            dataGridView.DataSource = null;

            var oSplashScreen = new FrmSplashScreen();
            // The load starts only once the splash is on screen; the handler waits in 50 ms
            // slices, pumping messages so the splash stays responsive, and closes the splash when
            // the task ends.
            oSplashScreen.Shown += (a, e) =>
                {
                    var shownTask = Task.Factory.StartNew(BackgroundLoadData);

                    while (!shownTask.Wait(50))
                    {
                        Application.DoEvents();
                    }

                    oSplashScreen.Close();
                };
            // ShowDialog blocks until the Shown handler closes the splash, so the table is fully
            // loaded before it is bound again below.
            oSplashScreen.ShowDialog(this);

            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        private void BackgroundLoadData()
        {
            // Clearing here makes repeated loads (Refresh, or returning to the page) start from an
            // empty table.
            _dataTable.Clear();

            // Call Handlers
            var baseRoutineCallHandlersQuery =
                "SELECT CH1.ObjectID, CH1.TextName, CH1.DTMFaccessID FROM CallHandlers as CH1 INNER JOIN (menuentries inner join CallHandlers as CH2 on menuentries.ParentObjectid =CH2.objectid ) on MenuEntries.DestinationObjectID=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True AND ch1.IsPrimary=false ";

            // Each UNION branch finds handlers that are neither selected nor primary but are the
            // target of something selected: a menu entry or messaging rule of a selected handler,
            // a selected handler's after-message action, or a selected subscriber's exit. UNION
            // drops duplicates when one handler is reached several ways.
            baseRoutineCallHandlersQuery += "UNION SELECT CH1.ObjectID, CH1.TextName, CH1.DTMFAccessID FROM CallHandlers as CH1 INNER JOIN (messagingrules inner join CallHandlers as CH2 on messagingrules.ParentObjectid =CH2.objectid ) on messagingrules.DestinationObjectID=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True and ch1.IsPrimary=false ";

            baseRoutineCallHandlersQuery +=
                "UNION SELECT CH1.ObjectID, CH1.TextName, CH1.DTMFAccessID FROM CallHandlers as CH1 INNER JOIN callhandlers as CH2 on CH2.aftermessageObjectID=CH1.objectid Where ch1.Selected = False And CH2.Selected = True AND ch1.IsPrimary=false ";

            baseRoutineCallHandlersQuery +=
                "UNION SELECT CH1.ObjectID, CH1.TextName, CH1.DTMFaccessID FROM CallHandlers as CH1 INNER JOIN (subscribers inner join CallHandlers as CH2 on subscribers.callhandlerobjectid =CH2.objectid ) on subscribers.ExitObjectID=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True AND ch1.IsPrimary=false ";

            // True when RestoreRoutingRules is set or the restore mode is tenant-to-tenant or
            // Briefcase; only then are routing rule targets included.
            if (GlobalItems.RestoreRoutingRules || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
            {
                // Connection backups keep routing rules in cuc_routingrules with
                // Route_TargetHandlerObjectID; other backups use routingrules with ActionObjectID.
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    baseRoutineCallHandlersQuery +=
                        "UNION SELECT CH1.ObjectID, CH1.TextName, CH1.DTMFAccessID FROM CallHandlers as CH1 INNER JOIN cuc_routingrules on cuc_RoutingRules.Route_TargetHandlerObjectID=CH1.objectid Where ch1.Selected = False And cuc_RoutingRules.Selected = True AND ch1.IsPrimary=false ";
                }
                else
                {
                    baseRoutineCallHandlersQuery +=
                        "UNION SELECT CH1.ObjectID, CH1.TextName, CH1.DTMFAccessID FROM CallHandlers as CH1 INNER JOIN routingrules on RoutingRules.ActionObjectID=CH1.objectid Where ch1.Selected = False And RoutingRules.Selected = True AND ch1.IsPrimary=false ";
                }
            }

            baseRoutineCallHandlersQuery +=
                "UNION SELECT CH1.ObjectID, CH1.TextName, CH1.DTMFAccessID FROM CallHandlers as CH1 INNER JOIN NameLookupHandlers on (NameLookupHandlers.ExitOBjectID=CH1.objectid or NameLookupHandlers.NoInputObjectID=CH1.ObjectID or NameLookupHandlers.NoSelectionObjectID=CH1.ObjectID or NameLookupHandlers.ZeroObjectID=CH1.ObjectID) Where ch1.Selected = False And NameLookupHandlers.Selected = True AND ch1.IsPrimary=false ";

            // Adds targets of selected name lookup handlers (exit, no input, no selection and zero
            // key) and the after-message action of selected interviewers. DTMFAccessID is selected
            // but only ObjectID and TextName are read below.
            baseRoutineCallHandlersQuery +=
                "UNION SELECT CH1.ObjectID, CH1.TextName, CH1.DTMFAccessID FROM CallHandlers as CH1 INNER JOIN Interviewers on Interviewers.aftermessageObjectID=CH1.objectid Where ch1.Selected = False And Interviewers.Selected = True AND ch1.IsPrimary=false  group by ch1.objectid, ch1.textname, CH1.DTMFAccessID";

            OleDbDataReader ourRows;
            var oFetchResult =
                DirectoryBackupDatabaseFunctions.FillDataReader(baseRoutineCallHandlersQuery, out ourRows);
            // On a failed fetch the error is logged and the table stays empty, which leads the
            // Shown handler to move on to the next page.
            if (!oFetchResult.Successful)
            {
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionCallHandlers:" + oFetchResult);
            }
            else
            {
                while (ourRows.Read())
                {
                    //  Add entries to the table that tells us which call handlers need to be associated with the FormLinkResolutionCallHandlers object ID
                    AddHandlerToGrid(ourRows["ObjectId"].ToString(), ourRows["TextName"].ToString());
                }
            }

            // Set even after a failed fetch, so the Shown handler's wait always ends.
            _formLoaded = true;
        }

        /// <summary>
        /// Runs the same conditions as BackgroundLoadData as separate COUNT(*) queries and returns
        /// true at the first non-zero count, skipping the remaining queries; routing rules are
        /// checked last and under the same restore-mode test.
        /// </summary>
        private bool LinksToBeResolved()
        {
            var baseRoutineCallHandlersQuery =
                "SELECT COUNT(*) FROM CallHandlers as CH1 INNER JOIN (menuentries inner join CallHandlers as CH2 on menuentries.ParentObjectid =CH2.objectid ) on MenuEntries.DestinationObjectID=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True AND ch1.IsPrimary=false ";

            if (DirectoryBackupDatabaseFunctions.GetCount(baseRoutineCallHandlersQuery) > 0) return true;

            baseRoutineCallHandlersQuery =
                "SELECT COUNT(*) FROM CallHandlers as CH1 INNER JOIN (messagingrules inner join CallHandlers as CH2 on messagingrules.ParentObjectid =CH2.objectid ) on messagingrules.DestinationObjectID=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True and ch1.IsPrimary=false ";

            if (DirectoryBackupDatabaseFunctions.GetCount(baseRoutineCallHandlersQuery) > 0) return true;

            baseRoutineCallHandlersQuery =
                "SELECT COUNT(*) FROM CallHandlers as CH1 INNER JOIN callhandlers as CH2 on CH2.aftermessageObjectID=CH1.objectid Where ch1.Selected = False And CH2.Selected = True AND ch1.IsPrimary=false ";

            if (DirectoryBackupDatabaseFunctions.GetCount(baseRoutineCallHandlersQuery) > 0) return true;

            baseRoutineCallHandlersQuery =
                "SELECT COUNT(*) FROM CallHandlers as CH1 INNER JOIN (subscribers inner join CallHandlers as CH2 on subscribers.callhandlerobjectid =CH2.objectid ) on subscribers.ExitObjectID=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True AND ch1.IsPrimary=false ";

            if (DirectoryBackupDatabaseFunctions.GetCount(baseRoutineCallHandlersQuery) > 0) return true;

            baseRoutineCallHandlersQuery =
                "SELECT COUNT(*) FROM CallHandlers as CH1 INNER JOIN NameLookupHandlers on (NameLookupHandlers.ExitOBjectID=CH1.objectid or NameLookupHandlers.NoInputObjectID=CH1.ObjectID or NameLookupHandlers.NoSelectionObjectID=CH1.ObjectID or NameLookupHandlers.ZeroObjectID=CH1.ObjectID) Where ch1.Selected = False And NameLookupHandlers.Selected = True AND ch1.IsPrimary=false ";

            if (DirectoryBackupDatabaseFunctions.GetCount(baseRoutineCallHandlersQuery) > 0) return true;

            baseRoutineCallHandlersQuery =
                "SELECT COUNT(*) FROM CallHandlers as CH1 INNER JOIN Interviewers on Interviewers.aftermessageObjectID=CH1.objectid Where ch1.Selected = False And Interviewers.Selected = True AND ch1.IsPrimary=false ";

            if (DirectoryBackupDatabaseFunctions.GetCount(baseRoutineCallHandlersQuery) > 0) return true;

            if (GlobalItems.RestoreRoutingRules || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem | GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
            {
                if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                {
                    baseRoutineCallHandlersQuery =
                        "SELECT COUNT(*) FROM CallHandlers as CH1 INNER JOIN cuc_routingrules on cuc_RoutingRules.Route_TargetHandlerObjectID=CH1.objectid Where ch1.Selected = False And cuc_RoutingRules.Selected = True AND ch1.IsPrimary=false ";
                }
                else
                {
                    baseRoutineCallHandlersQuery =
                        "SELECT COUNT(*) FROM CallHandlers as CH1 INNER JOIN routingrules on RoutingRules.ActionObjectID=CH1.objectid Where ch1.Selected = False And RoutingRules.Selected = True AND ch1.IsPrimary=false ";
                }

                if (DirectoryBackupDatabaseFunctions.GetCount(baseRoutineCallHandlersQuery) > 0) return true;
            }

            return false;
        }

        private void AddHandlerToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
        {
            // Adds the row first, so it is in the table even when one of the early returns below
            // is taken.
            DataRow row = _dataTable.Rows.Add();

            // Default state of this form is that all rows are mapped to a string in the DataGridView as "[UNMAPPED]".
            // The destination ObjectId in the DataTable is set to an empty string.

            row[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            // RemoteObjectId "" marks the row as unmapped for OKToProceed, SelectionChanged and
            // the copy button; "[UNMAPPED]" is what CellFormatting colours red.
            row[TableColumnNames.ObjectId.ToString()] = pObjectId;
            row[TableColumnNames.RemoteObjectId.ToString()] = "";
            row[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            // In this restore mode no match is attempted and every row starts unmapped.
            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                return;

            // If we passed the new object ID from the call for single connection we are mapping just the one call handler
            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                row[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return;
            }

            // Check to see if an earlier explicit mapping was done for this object type.  If it was successful, add it to the datagridview
            string results;
            string foreignresults;
            string removeSystemIdresult;

            // A stored mapping from an earlier run wins over the name match below; its stored
            // remote display name is shown rather than the backup name.
            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId,
                                                                            UnityObjectType.CallHandler,
                                                                            out results,
                                                                            out foreignresults,
                                                                            out removeSystemIdresult))
            {
                row[TableColumnNames.RemoteObjectId.ToString()] = results;
                row[TableColumnNames.RemoteDisplayName.ToString()] = foreignresults;
                return;
            }

            // Set initial state of the target entry:  Try and automatically match based on local display name and connection system display name
            var queryString =
                string.Format(
                    "SELECT ObjectId from vw_callhandlernonprimary WHERE fn_tolower(DisplayName)::varchar(64)='{0}'",
                    pDisplayName.QuerySafe().ToLower());

            // Case-insensitive exact match on display name against non-primary handlers on the
            // destination server, e.g. backup "Sales Menu" is lowercased to "sales menu" and
            // compared with fn_tolower(DisplayName); the display name is passed through QuerySafe
            // before being placed in the SQL.
            var query = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(queryString, true);
            // On a match the row shows the backup's own display name, since the names are equal
            // apart from case; with no match the row stays unmapped.
            if (!string.IsNullOrEmpty(query))
            {
                row[TableColumnNames.RemoteObjectId.ToString()] = query;
                row[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
            }
        }

        /// <summary>
        /// Checks the grid rows rather than the table, so the first row that is missing a mapping
        /// in grid order is the one selected.
        /// </summary>
        public override bool OKToProceed()
        {
            // We cannot proceed to the next page until all fields are non-empty

            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    // Cell 0 is the visible DisplayName column, so the offending row is selected
                    // and scrolled to.
                    dataGridView.CurrentCell = row.Cells[0];
                    MessageBox.Show(
                        "You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            // The database update runs on a background task behind a splash, with the same 50 ms
            // wait and message pumping as ReloadData.
            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            UseWaitCursor = true;
            oSplashScreen.Shown += (a, e) =>
                {
                    var task = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);

                    while (!task.Wait(50))
                    {
                        Application.DoEvents();
                    }

                    oSplashScreen.Close();
                    UseWaitCursor = false;
                };
            oSplashScreen.ShowDialog(this);


            // Reached only after ShowDialog returns, i.e. after every row has been written to the
            // backup database.
            return true;
        }

        /// <summary>
        /// Updates the BackupDirectory with the new remote ObjectIds
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            // OleDb binds positional ? parameters in order, so the arguments go NewObjectId first,
            // then ObjectId.
            var query = "UPDATE CallHandlers SET NewObjectId=? WHERE ObjectId=?";
            foreach (DataRow row in _dataTable.Rows)
            {
                // One UPDATE per row, so a handler whose ObjectId appears in several rows is
                // written once per row, the last one winning.
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(query, row[TableColumnNames.RemoteObjectId.ToString()].ToString(), row[TableColumnNames.ObjectId.ToString()].ToString());
            }
        }

        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // With the table empty, the next time this page becomes visible VisibleChanged runs
            // the link check and reload again.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }
        #endregion

        #region - Base Control Events -

        private void FormLinkResolutionCallHandlers_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionCallHandlers", true, true, false, false, false, false, false);

            // Must run before VisibleChanged and any code that reads _dataTable, since the table
            // does not exist until here.
            InitalizeDataTable();
        }

        #endregion

        #region - form control events -
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // Rows built by AddHandlerToGrid replace any manual choices, falling back to stored
            // mappings and name matches.
            _dataTable.Clear();
            ReloadData();
        }

        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            // We assume that the user has double clicked a selection that has a valid ObjectId mapping.

            if (dataGridView.CurrentRow == null)
            {
                // With no current row there is nothing to copy; the break happens only under a
                // debugger, otherwise the click is ignored.
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }

                return;
            }

            // The source values come from the current row, whatever its own state; the button is
            // only enabled when the selected row has a remote ObjectId.
            var remoteObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var remoteDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            // Only rows with an empty RemoteObjectId are overwritten; rows with previous,
            // automatic or manual mappings keep theirs. The grid is bound, so these cell writes
            // also change _dataTable.
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = remoteObjectId;
                    row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = remoteDisplayName;

                    // Called directly with column 0 so the row colour is recomputed at once from
                    // the new RemoteDisplayName.
                    DataGridView_CellFormatting(this,
                                                new DataGridViewCellFormattingEventArgs(0, row.Index, null, null, null));
                }
            }
        }

        private void FormLinkResolutionCallHandlers_VisibleChanged(object sender, EventArgs e)
        {
            // Only the transition to visible triggers loading.
            if (!Visible)
                return;

            // If we have items in the datatable that means that we needed to refresh the list 
            // because we returned to this screen through the "back" button.
            if (_dataTable.Rows.Count > 0)
                return;

            // check to see if any rows need to be resolved and we don't already have a list
            if (LinksToBeResolved())
                ReloadData();

            // Set even when nothing needed resolving, so the Shown handler stops waiting and sees
            // the empty table.
            _formLoaded = true;
        }

        private void FormLinkResolutionCallHandlers_Shown(object sender, EventArgs e)
        {
            // Waits, pumping messages every 50 ms, until VisibleChanged or BackgroundLoadData has
            // set _formLoaded.
            while (!_formLoaded)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }

            // An empty table means no links need resolving, so the Next handler is called as
            // though the button had been pressed.
            if (_dataTable.Rows.Count == 0)
            {
                ButtonNext_Click(this, new EventArgs());
            }
        }

        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Program around an "invalid call" exception on Unity 7x networked servers
            try
            {
                // Formatting is determined by if it is mapped.

                if (e.ColumnIndex != 0) return;

                // Formatting runs once per row via column 0 and colours the whole row through its
                // DefaultCellStyle; other columns return early.
                var myRow = dataGridView.Rows[e.RowIndex];
                // Only the exact "[UNMAPPED]" text turns a row red; any other remote display name,
                // including one copied or chosen by the user, turns it green.
                if (myRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                {
                    myRow.DefaultCellStyle.BackColor = Color.Tomato;
                }
                else
                {
                    myRow.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Opens the call handler picker for the destination server; the arguments are passed
            // as shown.
            using (
                var oSelectObject = new FrmSelectObjectFromConnection(SearchObjectType.CallHandler, 0, false, ""))
            {
                // Cancel leaves the row as it was.
                if (oSelectObject.ShowDialog() == DialogResult.Cancel)
                    return;

                // Writes the choice into the current row, which the double click has selected;
                // through the binding this updates _dataTable as well.
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value =
                    oSelectObject.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value =
                    oSelectObject.TargetDisplayName;

				// The current row now has a mapping, so it can serve as the source for copying to
				// unmapped rows.
				buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count < 1) return;
            // Selection events also fire while ReloadData has the grid unbound; this skips them.
            if (dataGridView.DataSource == null) return;

            var row = dataGridView.SelectedRows[0];

            // The copy button is enabled only when the selected row has a remote ObjectId, so an
            // unmapped row cannot be copied to the others.
            buttonCopyToAllUnmappedRows.Enabled =
                !string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }
        #endregion
    }
}
