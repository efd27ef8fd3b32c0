/*
 * Lists the interview handlers chosen for restore on a wizard page, checks each one against the
 * destination server, and keeps the user here until every conflict is settled. When the page
 * becomes visible, ReloadData fills the partition list and, behind a splash screen,
 * BackgroundLoadData runs ConflictsInConnectionDatabase for each handler and adds a row to
 * _dataTable through AddHandlerToGrid. Selecting a row loads the Update box, where the user either
 * saves a new name, extension and partition (rechecked against the backup file and the server) or
 * picks an existing handler to overwrite. OKToProceed blocks while any row is in conflict and then
 * writes every row to the backup file; GetMappings returns the same rows as old/new pairs.
 */
using Calranex.Utility;
using Calranex.Unity.Connection.COBRASImport.Properties;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormConflictResolutionInterviewers : FrmWizardPageBase
    {
        /// <summary>
        /// Column names of _dataTable, in column order. The grid builds its columns from these
        /// names, so column index 0 is DtmfAccessId. DataGridView_CellFormatting relies on that
        /// when it colours the row.
        /// </summary>
        private enum TableColumnNames
        {
            DtmfAccessId,
            DisplayName,
            Status,
            HandlerState,
            //Hidden from the GridView
            ObjectId,
            RemoteObjectId,
            PartitionObjectId,
            RemotePartitionObjectId,
            RemoteDisplayName,
            RemoteDtmfAccessId
        }

        /// <summary>
        /// Result of ConflictsInConnectionDatabase. AddHandlerToGrid maps it to RowState: NoMatch
        /// to CreateNew, Conflict to Conflict, FullMatch to OverwriteExisting.
        /// </summary>
        private enum MatchType
        {
            NoMatch, //Create new
            Conflict,  //Extension already in use by a different handler - user must change extension
            FullMatch   //Overwrite handler
        }

        /// <summary>
        /// Stored in the HandlerState column and read back by its name, for example "Conflict". Row
        /// comparisons use RowState.X.ToString(), and the read-back uses Enum.TryParse in
        /// DataGridView_SelectionChanged.
        /// </summary>
        private enum RowState
        {
            Conflict = 1,  //Extension already in use by a different handler - user must change extension
            CreateNew = 2,  //Create as new handler
            OverwriteExisting = 3   //Overwrite an existing handler
        }


        /// <summary>
        /// Backs the Default singleton. It is cleared when the form closes, so the next call to
        /// Default builds a fresh form.
        /// </summary>
        private static FormConflictResolutionInterviewers _defaultInstance;
        public static FormConflictResolutionInterviewers Default
        {
            get
            {
                // Created lazily on first use. The FormClosed hook is attached only once, when the
                // instance is created.
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormConflictResolutionInterviewers();
                    _defaultInstance.FormClosed += new FormClosedEventHandler(DefaultInstance_FormClosed);
                }

                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        public FormConflictResolutionInterviewers()
        {
            InitializeComponent();
            // Sets the minimum scroll area to the designed client height, so the form scrolls
            // vertically instead of squeezing the grid and Update box when it is made shorter.
            AutoScrollMinSize = new Size(0, ClientSize.Height);
        }



        /// <summary>
        /// One string row per handler, with columns from TableColumnNames. It is created in Load,
        /// filled in the background by BackgroundLoadData, bound to the grid, and emptied by
        /// Previous, Refresh and each reload.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Backup ObjectId of the row last shown in the Update box. ButtonSave_Click passes it to
        /// ConflictsInAccessDatabase so the handler is not reported as conflicting with itself.
        /// </summary>
        private string _currentlySelectedObjectId;
        /// <summary>
        /// Partition that ReloadData reads from the templates page. It is used when a handler's
        /// backup partition is empty or cannot be mapped to a new id.
        /// </summary>
        private string _defaultPartitionObjectId;


        /// <summary>
        /// Builds one MappingObjectDetails per table row, in table order. The Old fields come from
        /// the backup columns and the New fields from the Remote columns. A create-new row has
        /// empty NewObjectId and description, because ButtonSave_Click and AddHandlerToGrid leave
        /// those cells blank.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            var ret = new List<MappingObjectDetails>();

            // Reads _dataTable directly, so the result reflects the last load or edit. It does not
            // depend on the grid's sort order.
            foreach (DataRow dataRow in _dataTable.Rows)
            {
                MappingObjectDetails newObj = new MappingObjectDetails();
                newObj.OldObjectId = dataRow[TableColumnNames.ObjectId.ToString()].ToString();
                newObj.OldObjectDescription = dataRow[TableColumnNames.DisplayName.ToString()].ToString();
                newObj.OldObjectExtension = dataRow[TableColumnNames.DtmfAccessId.ToString()].ToString();
                newObj.NewObjectId = dataRow[TableColumnNames.RemoteObjectId.ToString()].ToString();
                newObj.NewObjectDescription = dataRow[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                newObj.NewObjectPartitionObjectId = dataRow[TableColumnNames.RemotePartitionObjectId.ToString()].ToString();
                newObj.NewObjectExtension = dataRow[TableColumnNames.RemoteDtmfAccessId.ToString()].ToString();
                ret.Add(newObj);
            }

            return ret;
        }

        private void InitalizeDataTable()
        {
            //Create the table to store the interview handlers
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else
            {
                _dataTable.Clear();
            }
            // Makes string comparisons within the table case-insensitive, for example in sorting
            // and filtering done through the bound view.
            _dataTable.CaseSensitive = false;

            // Adds one string column per enum name, in declaration order. This runs on every call,
            // including the branch that only cleared the rows.
            foreach (string header in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dataTable.Columns.Add(header, typeof(string));
            }
        }

        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DtmfAccessId.ToString()].HeaderText = "Extension";
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
            dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemotePartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.PartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDtmfAccessId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.HandlerState.ToString()].Visible = false;

            //Opitmize the DataGridView
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            //Force the sorting in the display name column
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        private void ReloadData()
        {
            // Detaches the grid so that BackgroundLoadData fills the table while no grid is bound
            // to it. If either early return below is taken, the grid stays empty.
            dataGridView.DataSource = null;

            //NOTE: we don't have access to the Disaster Recovery CUSP variables so in this case we will take the easy way out
            //      and load all partitions

            //if restore is to a tenant partition, just load that partition
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem
               || GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                // For tenant restores, the partition list is limited to the ids returned by the
                // tenant query. Other restore modes load every partition.
                string sQueryForTenants = string.Empty;
                sQueryForTenants = GlobalItems.GetQureyForTenantPartition();
                // Without the tenant query no partition filter can be built, so loading stops here
                // after logging.
                if (string.IsNullOrEmpty(sQueryForTenants))
                {
                    Logger.Log("(error) empty sql query returned by GetQureyForTenantPartition in ReloadData on FormConflictResolutionInterviewers.cs. Please don't continue.", true, true, false, false, true, false, false);
                    return;
                }
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewPartition, "vw_partition", "Name", "ObjectId", false,
               "ObjectId IN " + sQueryForTenants, "", true);
            }
            else
            {
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewPartition, "vw_partition", "Name", "ObjectId", true,
                "", "", true);
            }
            // Handlers whose backup partition is missing or cannot be mapped fall back to this
            // partition. With no default, nothing is loaded.
            _defaultPartitionObjectId = FormChooseTemplates.Default.GetInterviewerPartitionObjectId;
            if (string.IsNullOrEmpty(_defaultPartitionObjectId))
            {
                Logger.Log("no data found fetching default partition for new handler creation in ReloadData on FormConflictResolutionInterviewers.cs", true, true, false, false, false, false, false);
                return;
            }

            // The splash dialog is shown modally. Its Shown handler runs the load on a worker task
            // and polls it every 50 ms while pumping messages, then closes the splash. ShowDialog
            // returns only after that, so the table is complete before it is bound below.
            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.Shown += (a, e) =>
            {

                var oTask = Task.Factory.StartNew(() => { BackgroundLoadData(_defaultPartitionObjectId, oSplashScreen); });

                //Continue to pump events to force splash screen to display (don't use os.sleep() as this will freeze the splash screen
                while (!oTask.Wait(50))
                {
                    Application.DoEvents();
                }

                oSplashScreen.Close();
            };

            oSplashScreen.ShowDialog(this);

            // Binding after the load creates the grid columns from _dataTable, which
            // UpdateGridDisplay then configures.
            dataGridView.DataSource = _dataTable;

            UpdateGridDisplay();
        }

        /// <summary>
        /// Runs on a worker task. It builds one grid row per handler selected on the
        /// FormChooseInterviewers page, in that page's order, and shows the running count on the
        /// splash.
        /// </summary>
        private void BackgroundLoadData(string pPartitionObjectId, FrmSplashScreen pSplash)
        {
            _dataTable.Clear();

            int currentHandler = 0; //For the splash form status only

            foreach (ObjectDetails oHandler in FormChooseInterviewers.Default.GetSelectedHandlers())
            {
                currentHandler++;
                pSplash.SplashLabelText = "Handler #" + currentHandler.ToString();

                //Get the partition object ID and convert to a new object ID
                var oldpartitionobjectid = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT PartitionObjectID FROM Interviewers WHERE ObjectId=?",
                    true, "", new object[] { oHandler.ObjectId });

                // An empty backup partition means the default partition is used.
                if (string.IsNullOrEmpty(oldpartitionobjectid))
                {
                    oldpartitionobjectid = pPartitionObjectId;   //null or empty means lowest available partition (there is no technical reason this cannot be null aside from backwards compatibility with code
                }
                else
                {
                    string newpartitionobjectid;
                    // Maps the backup partition id to its id on the destination. If no mapping is
                    // found, the default partition is used instead.
                    if (DirectoryBackupDatabaseFunctions.GetNewObjectId(oldpartitionobjectid, UnityObjectType.Partition, out newpartitionobjectid, true))
                    {
                        oldpartitionobjectid = newpartitionobjectid;
                    }
                    else
                    {
                        oldpartitionobjectid = pPartitionObjectId;  //if dtmfaccessid is/was conflicting with an existing template (because it is null) then this will blow up so we'll use the highest partiton object id instead
                    }
                }

                string matchDescription;
                string oOverwriteObjectId;
                string oOverwriteDisplayName;
                string oOverwriteExtension;
                string oOverwritePartition;
                MatchType result = ConflictsInConnectionDatabase(oHandler.DisplayName, oHandler.DtmfAccessId,
                        oldpartitionobjectid, out matchDescription, out oOverwriteObjectId,
                        out oOverwriteDisplayName, out oOverwriteExtension, out oOverwritePartition);
                // For a FullMatch, the target partition becomes the partition of the matched
                // handler. For a Conflict the out value is left as the empty string set at the
                // start of ConflictsInConnectionDatabase, so the Remote partition is empty and
                // DataGridView_SelectionChanged later maps PartitionObjectId instead.
                if (result != MatchType.NoMatch)
                {
                    oldpartitionobjectid = oOverwritePartition;
                }

                // The default partition is stored as PartitionObjectId, and the resolved or
                // matched partition is stored as RemotePartitionObjectId.
                AddHandlerToGrid(oHandler.ObjectId, oHandler.DtmfAccessId, oHandler.DisplayName,
                        pPartitionObjectId,
                        oOverwriteObjectId, oOverwriteDisplayName, oOverwriteExtension, oldpartitionobjectid,
                        matchDescription, result);
            }
        }



        /// <summary>
        /// Classifies a name and extension against the interview handlers already on the
        /// destination server. A name match (case-insensitive, in the given partition) with an
        /// equal extension is a FullMatch. A name match with any other extension is a Conflict.
        /// With no name match, a non-empty extension already in use is a Conflict, and anything
        /// else is NoMatch. All out values start empty and are filled only on a FullMatch, apart
        /// from the description.
        /// </summary>
        private MatchType ConflictsInConnectionDatabase(string pName, string pDtmfAccessId, string pPartitionObjectId, out string pMatchDescription,
            out string pOverwriteObjectId,
            out string pOverwriteDisplayName,
            out string pOverwriteExtension,
            out string pOverwritePartition)
        {
            pOverwriteObjectId = "";
            pOverwriteDisplayName = "";
            pOverwriteExtension = "";
            pOverwritePartition = "";
            pMatchDescription = "";

            //Check for name match first - because this device can have a name conflict with an existing device please avoid creating a new one
            var sqlCommand = string.Format("Select ObjectId, DisplayName, DTMFAccessId, PartitionObjectID from vw_InterviewHandler "
                + "WHERE fn_tolower(displayname)::varchar(64) = '{0}' "
                + "and PartitionObjectId='{1}'", pName.QuerySafe().ToLower(), (pPartitionObjectId ?? "").QuerySafe());

            DataTable dataTable;
            var dbResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(sqlCommand, out dataTable);
            // A failed query is treated as a Conflict, with the error as the description. The row
            // is then blocked rather than created.
            if (!dbResult.Successful)
            {
                pMatchDescription = "(error) checking for name conflict in ConflictsInConnectionDatabase on FormConflcitResoltionInterviewers.cs:" + dbResult;
                Logger.Log(pMatchDescription, true, true, false, false, false, false, false);
                return MatchType.Conflict;
            }

            foreach (DataRow row in dataTable.Rows)
            {
                // The extension comparison is exact and ordinal. For example, "Sales" x100 against
                // an existing "sales" x100 gives a FullMatch described as "Sales x100". Two empty
                // extensions also count as equal.
                if (row["DTMFAccessId"].ToString().Equals(pDtmfAccessId))
                {
                    pMatchDescription = pName;
                    if (pDtmfAccessId.Length > 0)
                        pMatchDescription += " x" + pDtmfAccessId;
                    pOverwriteExtension = row["DTMFAccessId"].ToString();
                    pOverwriteDisplayName = row["DisplayName"].ToString();
                    pOverwriteObjectId = row["ObjectId"].ToString();
                    pOverwritePartition = row["PartitionObjectId"].ToString();
                    return MatchType.FullMatch;
                }
            }

            // Reached when a handler has the same name but a different extension. For example,
            // "Sales" x100 against "sales" x200 yields "existing interview handler named: Sales x
            // 200", taken from the first returned row.
            if (dataTable.Rows.Count > 0)
            {
                pMatchDescription = string.Format("existing interview handler named: {0}", pName);
                if (dataTable.Rows[0]["DTMFAccessID"].ToString().Length > 0)
                    pMatchDescription += " x " + dataTable.Rows[0]["DTMFAccessID"].ToString();

                return MatchType.Conflict;
            }

            //Check for extension conflict
            if (string.IsNullOrEmpty(pDtmfAccessId))
            {
                //A Null Extension won't have any conflicts - as a result we can skip the entire process
                return MatchType.NoMatch;
            }

            // ExtensionExists fills pMatchDescription, and the text is then prefixed. For example,
            // its output "X" becomes "extension of X".
            if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.ExtensionExists(pDtmfAccessId, pPartitionObjectId, out pMatchDescription))
            {
                pMatchDescription = "extension of " + pMatchDescription;
                return MatchType.Conflict;
            }

            return MatchType.NoMatch;
        }

        /// <summary>
        /// Checks the backup file's other objects marked Selected for restore. It returns true on
        /// the first hit and gives a long message and a short one. The extension checks run only
        /// for a non-empty extension and only within the target partition. Call handlers and
        /// interviewers with pExcludeObjectId are skipped, so the handler being edited does not
        /// collide with itself.
        /// </summary>
        private bool ConflictsInAccessDatabase(string pExtension, string pPartitionObjectId, string pDisplayName, string pExcludeObjectId, out string strError, out string strShortError)
        {
            strError = "";
            strShortError = "";

            //Check for conflicts with the templates
            string sResult;
            if (!string.IsNullOrEmpty(pExtension))
            {
                // Only non-primary call handlers are compared. The check order decides which
                // object is reported when several share the extension: call handler, subscriber,
                // interviewer, name lookup handler, then distribution list.
                sResult = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT TextName FROM CallHandlers WHERE Selected=true AND IsPrimary=0 AND ObjectId <> ? AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExcludeObjectId, pExtension, pPartitionObjectId);
                if (sResult.Length > 0)
                {
                    strError = "The extension number conflicts with a call handler set to be restored from backup into the selected partition - display name =" + sResult;
                    strShortError = "Extension, call handler: " + sResult;
                    return true;
                }

                sResult = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM Subscribers WHERE Selected=true AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExtension, pPartitionObjectId);
                if (sResult.Length > 0)
                {
                    strError = "The extension number conflicts with a subscriber set to be restored from backup into the selected partition - display name =" + sResult;
                    strShortError = "Extension, subscriber: " + sResult;
                    return true;
                }

                sResult = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM Interviewers WHERE Selected=true AND ObjectId <> ? AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExcludeObjectId, pExtension, pPartitionObjectId);
                if (sResult.Length > 0)
                {
                    strError = "The extension number conflicts with an interview handler set to be restored from backup into the selected partition - display name =" + sResult;
                    strShortError = "Extension, interviewer: " + sResult;
                    return true;
                }

                sResult = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM NameLookupHandlers WHERE Selected=true AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExtension, pPartitionObjectId);
                if (sResult.Length > 0)
                {
                    strError = "The extension number conflicts with a name lookup handler set to be restored from backup into the selected partition - display name =" + sResult;
                    strShortError = "Extension, name lookup handler: " + sResult;
                    return true;
                }

                sResult = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM PublicDistributionLists WHERE Selected=true AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExtension, pPartitionObjectId);
                if (sResult.Length > 0)
                {
                    strError = "The extension number conflicts with a distribution list set to be restored from backup into the selected partition - display name =" + sResult;
                    strShortError = "Extension, distribution list: " + sResult;
                    return true;
                }
            }

            //Check for duplicate names
            sResult = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM Interviewers WHERE Selected=true AND ObjectId <> ? AND DisplayName=?",
                true, "", pExcludeObjectId, pDisplayName);
            if (sResult.Length > 0)
            {
                strError = "The display name conflicts with another interview handler set to be restored from backup";
                strShortError = "Display name of another interview handler set to be restored";
                return true;
            }

            return false;
        }


        /// <summary>
        /// Appends one row to _dataTable and sets its status text and HandlerState from the match
        /// type. The description is prefixed with "[CONFLICT] " or "[OVERWRITE] ", while a new
        /// handler shows "[CREATE NEW]". It is called from the worker task.
        /// </summary>
        private void AddHandlerToGrid(string pObjectId, string pDtmfAccessId, string pName, string pPartitionObjectId,
            string pConnectionObjectId, string pConnectionDisplayName, string pConnectionExtension, string pConnectionPartitionObjectId,
            string pOverwriteDescription, MatchType pMatchType)
        {
            try
            {
                // Rows.Add() adds an empty row to the table before any cell is set, so if an
                // assignment throws, the partly filled row stays in the table.
                DataRow newRow = _dataTable.Rows.Add();
                newRow[TableColumnNames.DisplayName.ToString()] = pName;
                newRow[TableColumnNames.DtmfAccessId.ToString()] = pDtmfAccessId;
                newRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
                newRow[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
                newRow[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
                newRow[TableColumnNames.RemoteDtmfAccessId.ToString()] = pConnectionExtension;
                newRow[TableColumnNames.RemotePartitionObjectId.ToString()] = pConnectionPartitionObjectId;
                newRow[TableColumnNames.PartitionObjectId.ToString()] = pPartitionObjectId;

                if (pMatchType == MatchType.NoMatch)
                {
                    newRow[TableColumnNames.HandlerState.ToString()] = RowState.CreateNew;
                    newRow[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                }
                else if (pMatchType == MatchType.Conflict)
                {
                    newRow[TableColumnNames.HandlerState.ToString()] = RowState.Conflict;
                    newRow[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription;
                }
                else
                {
                    newRow[TableColumnNames.HandlerState.ToString()] = RowState.OverwriteExisting;
                    newRow[TableColumnNames.Status.ToString()] = "[OVERWRITE] " + pOverwriteDescription;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("(error) adding interviewer to grid, name=" + pName + ", Name=" + pName + "\r\nerror=" + ex.Message, true, true, false, false, true, false, false);
                // Stops in an attached debugger after logging. Without a debugger the error is
                // only logged and the loop in BackgroundLoadData continues.
                if (Debugger.IsAttached) Debugger.Break();
            }
        }


        /// <summary>
        /// Wizard hook that decides whether the user may leave the page. Pending edits are saved or
        /// discarded first. Any remaining Conflict row blocks the move and is selected, and
        /// otherwise every row is written to the backup file behind a splash screen before true is
        /// returned.
        /// </summary>
        public override bool OKToProceed()
        {
            #region check there is nothing pending to save

            // An enabled Save button is the only sign of unsaved edits in the Update box.
            if (buttonSave.Enabled)
            {
                if (MessageBox.Show("There are unsaved edits - press 'NO' to discard the changes and move to the next page or press 'YES' to save the changes first", "Save Pending Changes?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    // If saving fails validation or finds a conflict, Save stays enabled, and the
                    // page stays so the user can correct the values.
                    ButtonSave_Click(this, new EventArgs());
                    if (buttonSave.Enabled)
                        return false;//still in conflict
                }
                else
                {
                    // Discarding reloads the Update box from the selected row, which sets the text
                    // fields and so re-enables Save. Save is then disabled again.
                    DataGridView_SelectionChanged(this, new EventArgs());
                    buttonSave.Enabled = false;
                }
            }


            //check for conflicts
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                // Reads HandlerState from the grid rows in display order, so the first Conflict
                // row in sorted order is the one selected.
                if (row.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                {
                    dataGridView.CurrentCell = row.Cells[0];
                    MessageBox.Show("You must resolve all conflicts before proceeding");
                    return false;
                }
            }
            #endregion


            // Uses the same splash-and-poll pattern as ReloadData. The wait cursor is reset inside
            // the Shown handler once the worker task has finished.
            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";

            this.UseWaitCursor = true;

            oSplashScreen.Shown += (a, e) =>
            {
                var oTask = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);

                //Continue to pump events to force splash screen to display (don't use os.sleep() as this will freeze the splash screen
                while (!oTask.Wait(50))
                {
                    Application.DoEvents();
                }

                oSplashScreen.Close();

                this.UseWaitCursor = false;
            };

            oSplashScreen.ShowDialog(this);

            return true;

        }

        /// <summary>
        /// Runs on a worker task. It writes each row's current name, extension, Remote object id
        /// and Remote partition to the backup file, including rows already saved individually by
        /// ButtonSave_Click.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            //Update database and move next
            foreach (DataRow r in _dataTable.Rows)
            {
                UpdateBackupDataRecord(r[TableColumnNames.ObjectId.ToString()].ToString(),
                    r[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    r[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(),
                    r[TableColumnNames.DtmfAccessId.ToString()].ToString(),
                    r[TableColumnNames.DisplayName.ToString()].ToString());
            }
        }

        /// <summary>
        /// Updates the backup Interviewers record keyed by the original ObjectId. An empty
        /// pCxnObjectId marks a handler to be created rather than overwritten. A failed update is
        /// only logged, so the caller carries on.
        /// </summary>
        private void UpdateBackupDataRecord(string pMdbObjectId, string pCxnObjectId, string pNewPartitionObjectId,
            string pDtmfAccessId, string pDisplayName)
        {
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE Interviewers SET " +
                    "NewObjectId=?, " +
                    "NewPartitionObjectID=?, " +
                    "DTMFAccessId=?, " +
                    "DisplayName=? " +
                    "WHERE ObjectId=?",
                    pCxnObjectId, pNewPartitionObjectId, pDtmfAccessId, pDisplayName, pMdbObjectId))
            {
                Logger.Log("(error) updating the MDB backup file in UpdateBackupDataRecord on FormConflictResolutionInterviewers.cs", true, true, false, false, false, false, false);
            }
        }


        private void FormConflictResolutionInterviewers_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormConflictResolutionInterviewers", true, true, false, false, false, false, false);
            // _dataTable must exist before VisibleChanged, Previous or Refresh read or clear it.
            InitalizeDataTable();
        }


        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // An empty table makes VisibleChanged reload when the user comes back to this page, so
            // the choices on earlier pages are picked up again.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }


        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // The data row is taken once and written in one edit: a changed name re-sorts the
            // grid, and CurrentRow then names another row.
            var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;
            // The trimmed text is written back to the box, so the saved value and the displayed
            // value agree. A name that is empty or made only of spaces is rejected.
            textNewDisplayName.Text = textNewDisplayName.Text.Trim();
            if (string.IsNullOrEmpty(textNewDisplayName.Text))
            {
                MessageBox.Show("Name cannot be blank");
                return;
            }

            textNewExtension.Text = textNewExtension.Text.Trim();
            // Allows leading '+' signs followed by digits. An empty extension passes, because Any
            // on no characters is false. For example, "+4100" passes and "41-00" is rejected.
            if (textNewExtension.Text.TrimStart(new[] { '+' }).Any(oChar => !char.IsDigit(oChar)))
            {
                MessageBox.Show("Only numbers allowed for extensions");
                return;
            }

            string strError;
            string strShortError;
            // Reads the object id of the partition currently chosen in the combo box. Both
            // conflict checks run against that partition.
            string selectedPartition = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboNewPartition);

            // The backup-file check runs before the server check, so a clash with another object
            // being restored is reported first.
            if (ConflictsInAccessDatabase(textNewExtension.Text, selectedPartition, textNewDisplayName.Text, _currentlySelectedObjectId, out strError, out strShortError))
            {
                MessageBox.Show("The name or extension conflict with another object set to be restored:" + strError);
                return;
            }


            string matchDescription;
            string overwriteObjectId;
            string overwriteDisplayName;
            string overwriteExtension;
            string overwritePartition;
            MatchType result = ConflictsInConnectionDatabase(textNewDisplayName.Text, textNewExtension.Text,
                 selectedPartition, out matchDescription, out overwriteObjectId,
                 out overwriteDisplayName, out overwriteExtension, out overwritePartition);
            // Only NoMatch is accepted here. A name that matches a server handler, even with the
            // same extension, must be resolved through the Select button instead.
            if (result == MatchType.NoMatch)
            {
                // Clearing the Remote fields turns the row into a create-new entry, so any
                // overwrite target chosen earlier is dropped.
                row.BeginEdit();
                row[TableColumnNames.RemoteObjectId.ToString()] = "";
                row[TableColumnNames.RemoteDisplayName.ToString()] = "";
                row[TableColumnNames.RemoteDtmfAccessId.ToString()] = "";

                row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;
                row[TableColumnNames.DtmfAccessId.ToString()] = textNewExtension.Text;
                row[TableColumnNames.RemotePartitionObjectId.ToString()] = selectedPartition;

                row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                row[TableColumnNames.HandlerState.ToString()] = RowState.CreateNew;
                row.EndEdit();

                // Save is disabled before the Update box is reloaded from the row. The reload sets
                // the text boxes, which re-enables Save through TextChanged, and
                // DataGridView_SelectionChanged disables it again at its end.
                buttonSave.Enabled = false;

                DataGridView_SelectionChanged(this, new EventArgs());

                // Unlike the other edits, a create-new save is written to the backup file straight
                // away. OKToProceed later writes the same values again.
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(),
                    row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(),
                    row[TableColumnNames.DtmfAccessId.ToString()].ToString(),
                    row[TableColumnNames.DisplayName.ToString()].ToString());
            }
            else
            {
                MessageBox.Show("The name or extension conflict with another object in the system:" + matchDescription);
            }
        }


        /// <summary>
        /// Loads the Update box from the selected row and records its object id. The fields shown
        /// depend on the row's HandlerState. It is also called directly after saves and overwrite
        /// picks to refresh the box.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Does nothing when no row is selected or the grid is unbound, as during ReloadData.
            if (dataGridView.SelectedRows.Count < 1) return;
            if (dataGridView.DataSource == null) return;
            buttonSave.Enabled = false; //About to move off the row so forget about any changes

            var targetRow = dataGridView.SelectedRows[0];

            _currentlySelectedObjectId = targetRow.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();


            RowState rowState;
            string sql = targetRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString();
            // Parsing is case-insensitive. An unreadable state is logged and leaves the Update box
            // as it was.
            if (!Enum.TryParse(sql, true, out rowState))
            {
                Logger.Log("(error) parsing handler state in dataGridView_SelectionChanged on FormConflictResolutionInterviewers.cs:" + sql, true, true, false, false, true, false, false);
                return;
            }

            switch (rowState)
            {
                case RowState.CreateNew:
                    //Fall thru to conflict
                case RowState.Conflict:
                    //Allow the user to create as a new object
                    if (rowState == RowState.Conflict)
                        radioStateInConflict.Checked = true;
                    else
                        radioStateCreateNew.Checked = true;

                    textNewDisplayName.Text = targetRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                    textNewExtension.Text = targetRow.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();

                    string newpartitionname = targetRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString();
                    // Partition for the combo box: the row's Remote partition if set, otherwise
                    // the mapped PartitionObjectId, otherwise the default partition.
                    if (string.IsNullOrEmpty(newpartitionname))
                    {
                        if (!DirectoryBackupDatabaseFunctions.GetNewObjectId(targetRow.Cells[TableColumnNames.PartitionObjectId.ToString()].Value.ToString(), UnityObjectType.Partition, out newpartitionname, true))
                        {
                            newpartitionname = _defaultPartitionObjectId; //if PartitionObjectId is/was conflicting with an existing template (because it is null) then this will blow up so we'll use the highest partiton object id instead
                        }
                    }
                    // Changing the selected item raises SelectedIndexChanged, which enables Save;
                    // the last line of this method turns it off again.
                    ConnectionAdoNetDatabaseFunctions.SetSelectedComboBoxItemById(comboNewPartition, newpartitionname);

                    textOverwriteDisplayName.Text = "";
                    textOverwriteExtension.Text = "";
                    textOverwritePartition.Text = "";
                    break;
                case RowState.OverwriteExisting:
                    //Specify a template to overwrite
                    radioStateOverwriteExisting.Checked = true;

                    textOverwriteDisplayName.Text = targetRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
                    textOverwriteExtension.Text = targetRow.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value.ToString();
                    // Shows the partition name by looking up the Remote partition id among the
                    // combo items.
                    textOverwritePartition.Text = ConnectionAdoNetDatabaseFunctions.GetComboBoxDisplayNameByItemId(comboNewPartition, targetRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString());


                    textNewDisplayName.Text = "";
                    textNewExtension.Text = "";
                    break;
                default:
                    Logger.Log("(error) invalid handler state encountered in dataGridView_SelectionChanged on FormConflictResolutionInterviewers.cs:" + sql, true, true, false, false, true, false, false);
                    return;
            }

            // Setting the radio buttons, text boxes and combo above raises events that enable
            // Save. This final reset means that merely selecting a row never counts as an unsaved
            // edit.
            buttonSave.Enabled = false;
        }



        /// <summary>
        /// Loads the data the first time the page is shown, or after Previous or Refresh emptied
        /// the table. Nothing is loaded when no interview handler was selected for restore.
        /// </summary>
        private void FormConflictResolutionInterviewers_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible) return;
            if (_dataTable.Rows.Count > 0) return; //Already loaded
            if (FormChooseInterviewers.Default.IsAtLeastOneItemSelectedForRestore() == false) return; //Nothing to do

            ReloadData();
        }

        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Colours the whole row once per row, on the formatting of column 0 (Extension).
                // Red marks a conflict, yellow an overwrite, and green a new handler.
                if (e.ColumnIndex == 0)
                {
                    var targetRow = this.dataGridView.Rows[e.RowIndex];
                    if (targetRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                    {
                        targetRow.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else if (targetRow.Cells[TableColumnNames.HandlerState.ToString()].Value.ToString().Equals(RowState.OverwriteExisting.ToString()))
                    {
                        targetRow.DefaultCellStyle.BackColor = Color.Yellow;
                    }
                    else
                    {
                        targetRow.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                // Formatting errors are written to the console only, so the grid keeps drawing.
                Console.WriteLine(ex);
            }
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // Empties the table so that ReloadData rebuilds every row from the selected handlers.
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Shared by all three radio buttons, including the disabled In conflict one, which is set
        /// only from code.
        /// </summary>
        private void RadioStateInConflict_CheckedChanged(object sender, EventArgs e)
        {
            UpdateObjectInputControls();
        }

        /// <summary>
        /// Enables the new-name, new-extension and partition fields only for Create new, and the
        /// Select button only for Overwrite. When Create new is chosen, the text fields are reset
        /// to the current row's values.
        /// </summary>
        private void UpdateObjectInputControls()
        {
            textNewDisplayName.Enabled = radioStateCreateNew.Checked;
            textNewExtension.Enabled = radioStateCreateNew.Checked;
            comboNewPartition.Enabled = radioStateCreateNew.Checked;

            buttonSelectItemToOverwrite.Enabled = radioStateOverwriteExisting.Checked;


            if (radioStateCreateNew.Checked)
            {
                // No current row means there is nothing to copy into the fields, for example while
                // the grid is empty.
                if (dataGridView.CurrentRow == null)
                    return;
                textNewDisplayName.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                textNewExtension.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();
            }
        }

        /// <summary>
        /// Lets the user pick an existing interview handler on the server as the overwrite target.
        /// Any result other than Cancel stores the target's id, name, extension and partition in
        /// the current row, marks it OverwriteExisting and reloads the Update box. The change
        /// reaches the backup file only in OKToProceed.
        /// </summary>
        private void ButtonSelectItemToOverwrite_Click(object sender, EventArgs e)
        {
            using (var oFrmSelectTargetOjbect = new FrmSelectObjectFromConnection(SearchObjectType.InterviewHandler, 0, false))
            {
                DialogResult res = oFrmSelectTargetOjbect.ShowDialog();
                if (res == DialogResult.Cancel)
                {
                    return;
                }

                // For example, a target named Front Desk with extension 5000 gives "[OVERWRITE]
                // Front Desk x5000". Without an extension, the suffix is left out.
                var description = string.Format("[OVERWRITE] {0}", oFrmSelectTargetOjbect.TargetDisplayName);
                if (!string.IsNullOrEmpty(oFrmSelectTargetOjbect.TargetDtmfAccessId))
                    description += " x" + oFrmSelectTargetOjbect.TargetDtmfAccessId;

                this.dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = oFrmSelectTargetOjbect.TargetObjectId;
                this.dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = oFrmSelectTargetOjbect.TargetDisplayName;
                this.dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value = oFrmSelectTargetOjbect.TargetDtmfAccessId;
                this.dataGridView.CurrentRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value = oFrmSelectTargetOjbect.TargetPartitionObjectId;

                dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value = description;
                dataGridView.CurrentRow.Cells[TableColumnNames.HandlerState.ToString()].Value = RowState.OverwriteExisting;

                DataGridView_SelectionChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Wired to both the display-name and extension boxes, so any text change, including one
        /// made from code, marks the Update box as having unsaved edits.
        /// </summary>
        private void TextNewExtension_TextChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        private void ComboNewPartition_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        private void DataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            //WARNING: the row will still move when the GridView wants it to
            if (!dataGridView.ContainsFocus || !buttonSave.Enabled) return;   //no row being validated

            if (MessageBox.Show("There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save these or press 'no' to discard the edits and move rows", "Save Pending Edits?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        private void FormConflictResolutionInterviewers_Shown(object sender, EventArgs e)
        {
            // Starts with Save off. If no interview handler was selected for restore, the page
            // skips itself by moving straight to the next one.
            buttonSave.Enabled = false;

            //if no items selected for restore then move to the next page
            if (FormChooseInterviewers.Default.IsAtLeastOneItemSelectedForRestore() == false)
            {
                ButtonNext_Click(this, new EventArgs());
            }
        }
    }
}
