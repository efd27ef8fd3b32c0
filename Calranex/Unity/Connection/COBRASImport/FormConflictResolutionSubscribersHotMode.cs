using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
     // Conflict resolution rows have two sets of fields - the extension being migrated from the source connection db and metadata to help resolve any
     // conflict if the extension/alias already exists in the target.  This method populates a generic object with both because it is convenient
     // to use the one object to decide whether there is a conflict and, if so, how to resolve it.
    public partial class FormConflictResolutionSubscribersHotMode : FrmWizardPageBase
    {
        #region Class data   
        /// <summary>
        /// Each member name is also the DataTable column name, the grid column name and the cell
        /// key used everywhere via ToString(). Renaming a member renames all three, and the grid's
        /// column order follows the member order.
        /// </summary>
        private enum TableColumnNames
        { DtmfAccessId, DisplayName, Alias, Status, UserState, // match initial order in call to FormChooseSubscribers.GetSelectedUserInfo()
            /// <summary>
            /// These columns are hidden in the grid but are still bound. The code reads them back
            /// through grid cells when saving, proceeding and writing the backup database.
            /// </summary>
            ObjectId,
            RemoteObjectId, RemotePartitionObjectId, RemoteDisplayName, RemoteAlias, RemoteDtmfAccessId
        }

        /// <summary>
        /// Rows store the member name as text, because every column is a string column. Checks
        /// compare against RowState.X.ToString() and parse with Enum.TryParse, so renaming a member
        /// orphans existing rows.
        /// </summary>
        private enum RowState { Conflict = 1, CreateNew, OverwriteExisting }
        /// <summary>
        /// FullMatch means alias and extension both match one target subscriber. Conflict means an
        /// alias-only clash, an extension-only clash, or a failed lookup.
        /// </summary>
        private enum MatchType { NoMatch, Conflict, FullMatch }

        private DataTable _dataTable; // using a datatable solves the row search problem which used to slow performance for larger datasets
        private string _defaultPartitionObjectId;
        #endregion


        #region Properties
        private static FormConflictResolutionSubscribersHotMode _defaultInstance;
        /// <summary>
        /// Lazily created singleton. The FormClosed handler clears it, so the next access builds a
        /// fresh form instead of returning a disposed one.
        /// </summary>
        public static FormConflictResolutionSubscribersHotMode Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormConflictResolutionSubscribersHotMode();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }
        #endregion

        #region Methods
        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        public FormConflictResolutionSubscribersHotMode()
        {
            InitializeComponent();
            AutoScrollMinSize = new Size(0, ClientSize.Height);
        }

        /// <summary>
        /// fetches the old and new mappings from the data view and formats them into useful objects for return
        /// </summary>
        /// <returns>old object and new object mappings</returns>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> mappings = new List<MappingObjectDetails>();

            // This reads _dataTable, not the grid, so mappings come in load order rather than the
            // grid's alias sort. Rows marked CreateNew give an empty NewObjectId.
            foreach (DataRow row in _dataTable.Rows)
            {
                MappingObjectDetails mapping = new MappingObjectDetails
                {
                    OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString(),
                    OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString(),
                    OldObjectExtension = row[TableColumnNames.DtmfAccessId.ToString()].ToString(),
                    NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString(),
                    NewObjectPartitionObjectId = row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(),
                    NewObjectExtension = row[TableColumnNames.RemoteDtmfAccessId.ToString()].ToString()
                };

                mappings.Add(mapping);
            }

            return mappings;
        }

        private void InitalizeDataTable()
        {
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else
            {
                // Clear removes rows but keeps the columns, so the column loop below can only run
                // once per table without a duplicate-name error. It is called only from Load.
                _dataTable.Clear();
            }

            // Alias sorting and any row lookups in the table ignore case.
            _dataTable.CaseSensitive = false;

                // first initialize the columns
            string[] columnNames = Enum.GetNames(typeof (TableColumnNames));

            foreach (string columnName in columnNames)
            {
                _dataTable.Columns.Add(columnName, typeof(string)); 
            }

        }

        private void UpdateGridDisplay()
        {
            // set the display names better here
            dataGridView.Columns[TableColumnNames.DtmfAccessId.ToString()].HeaderText = "Extension";
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
            dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";

            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemotePartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDtmfAccessId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteAlias.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.UserState.ToString()].Visible = false;

                // formatting options
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

            // With CaseSensitive off, aliases that differ only in case sort next to each other.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.Alias.ToString()], ListSortDirection.Ascending);

            dataGridView.ForceResize();
        }

        private void ReloadData()
        {
            dataGridView.DataSource = null; // this will force it to enforce the headers when it is re-loaded

                // Fetch the partition default for new objects
            GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewPartition, "vw_partition", "Name", "ObjectId", true, "", "", true);
            // The default partition for new users comes from the subscriber template chosen on the
            // templates page.
            string defaultTemplatesObjectId = FormChooseTemplates.Default.GetSubscriberTemplateObjectId;
            _defaultPartitionObjectId =
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
                    "SELECT PartitionObjectID FROM vw_subscriberTemplate WHERE ObjectId=?", false, "", new object[] { defaultTemplatesObjectId });

            // With no default partition the method stops before loading. The table stays empty and
            // the grid stays unbound.
            if (string.IsNullOrEmpty(_defaultPartitionObjectId))
            {
                Logger.Log("no data found fetching default partition for new user creation in ReloadData on FormConflictResolutionSubscribersHotMode.cs");
                return;
            }

            var oSplashScreen = new FrmSplashScreen();
            // The load starts from Shown so the splash is on screen first. The grid is unbound
            // while the worker fills _dataTable and is rebound only after the dialog closes.
            oSplashScreen.Shown += delegate 
            {
                // split this out because the combobox did not load otherwise
                Task taskA = Task.Factory.StartNew(() => BackgroundLoadData(_defaultPartitionObjectId, oSplashScreen));

                // The UI thread polls every 50 ms and pumps messages so the splash keeps painting.
                // If the task faults, Wait rethrows its exception as an AggregateException inside
                // this handler.
                while (!taskA.Wait(50))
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
        /// Loads in data from the users pane and checks target connection database for existing objects.  Has some
        /// logic to align objects with their current partition and moving them where needed
        /// </summary>
        /// <param name="pPartitionObjectId">target system partition for new objects</param>
        /// <param name="pSplash">background status bar info</param>
        private void BackgroundLoadData(string pPartitionObjectId, FrmSplashScreen pSplash)
        {
            var progress = 0;

            _dataTable.Clear();

            foreach (UserObjectDetails user in FormChooseSubscribers.Default.GetSelectedUsers())
            {
                // Pre-increment, so the first user shows as "User #1".
                pSplash.SplashLabelText = "User #" + ++progress;
                
                // The user we are migrating can have the same name or extension as a user in the target system.  In the target system we have to do a second
                // check to see if these users are in the same partition - if they are, we assume this is the same user and simply ask the user if he or she
                // wants to overwrite the e-mail address and profile number for COBRAS fax re-route purposes.  IF the users are in a different partition, we
                // ask the user if he or she wants to cancel the user migration or proceed, in which case the old user migrated will be suffixed if there are
                // name or extension conflicts in the target

                // START OF ROW ASSIGNMENT, CONFLICT CHECK TO DETERMINE IF THIS ROW CAN BE MIGRATED OR ASSIGNED TO SAME USER

                    // Use the target partition for new users if being created fresh
                string partitionObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT PartitionObjectID FROM Subscribers WHERE ObjectId=?", false, "", new object[] { user.ObjectId });

                // Partition order: take the user's partition from the backup database and map it
                // to its new id if one exists. Otherwise use the template default. A match on the
                // target below overrides either choice.
                if (string.IsNullOrEmpty(partitionObjectId))
                {
                    partitionObjectId = pPartitionObjectId; // use the default partition object id
                }
                else
                {
                    string newPartitionObjectId;

                    if (DirectoryBackupDatabaseFunctions.GetNewObjectId(partitionObjectId, UnityObjectType.Partition, out newPartitionObjectId, true))
                    {
                        partitionObjectId = newPartitionObjectId; // if the partition is new, use the new partition object id, else use the old one
                    }
                    else
                    {
                        partitionObjectId = pPartitionObjectId; // partition must not exist, so use the default partition object id
                    }
                }

                string statusMessage;

                string overwriteObjectId;
                string overwriteDisplayName;
                string overwriteAlias;
                string overwriteExtension;
                string overwritePartition;

                MatchType matchedFields = ConflictsInTargetConnectionDatabase(user.DisplayName, user.Extension, user.Alias,
                    partitionObjectId, out statusMessage, out overwriteObjectId, out overwriteDisplayName, out overwriteExtension, out overwriteAlias, out overwritePartition);

                // Any match takes the matched object's partition. Only a FullMatch fills
                // overwritePartition, so an alias-only or extension-only conflict passes "" here,
                // and AddUserToGrid then substitutes the default partition.
                if (matchedFields != MatchType.NoMatch)
                {
                    partitionObjectId = overwritePartition;
                }

                AddUserToGrid(user.ObjectId, user.Extension, user.DisplayName, user.Alias,
                    overwriteObjectId, overwriteDisplayName, overwriteExtension, overwriteAlias, partitionObjectId, statusMessage,
                    matchedFields);

                // END OF ROW ASSIGNMENT, CONFLICT CHECK TO DETERMINE IF THIS ROW CAN BE MIGRATED OR ASSIGNED TO SAME USER
            }
        }

        /// <summary>
        /// performs conflict check logic on user ahead of target connection database update
        /// </summary>
        /// <param name="pName">user name</param>
        /// <param name="pDtmfAccessId">user extension</param>
        /// <param name="pAlias">user alias</param>
        /// <param name="pPartitionObjectId">partition of new user</param>
        /// <param name="pMatchDescription">describes what caused the conflict</param>
        /// <param name="pOverwriteObjectId">target connection db object id of potential mapping</param>
        /// <param name="pOverwriteDisplayName">display name of potential mapping in database</param>
        /// <param name="pOverwriteExtension">extension of potential mapping</param>
        /// <param name="pOverwriteAlias">alias of potential mapping</param>
        /// <param name="pOverwritePartition">partition object id of potential mapping</param>
        /// <returns>match type determined</returns>
        private MatchType ConflictsInTargetConnectionDatabase(string pName, string pDtmfAccessId, string pAlias,
                                                          string pPartitionObjectId, out string pMatchDescription, out string pOverwriteObjectId, out string pOverwriteDisplayName, out string pOverwriteExtension, out string pOverwriteAlias, out string pOverwritePartition)
        {
            pOverwriteObjectId = "";
            pOverwriteDisplayName = "";
            pOverwriteAlias = "";
            pOverwriteExtension = "";
            pOverwritePartition = "";

            DataTable dataTable;
            // Both alias and extension must match. Exactly one row counts as a FullMatch; zero or
            // several rows fall through to the separate alias and extension checks.
            string selectCommand = "Select ObjectId, DisplayName, fn_tolower(Alias) AS Alias, DTMFAccessId, PartitionObjectID from vw_Subscriber WHERE alias=? and DTMFAccessID=?";
            DbFetchResult fetchResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(selectCommand, out dataTable, false, new object[] { pAlias.ToLower(), pDtmfAccessId });

            if (!fetchResult.Successful)
            {
                // A failed lookup is reported as a Conflict, so the user is never marked for
                // creation without a completed check.
                pMatchDescription = string.Format("(error) checking for name conflict in ConflictsInTargetConnectionDatabase on FormConflcitResoltionSubscribers.cs.User name={0}, error={1}", pName, fetchResult.ToString());
                Logger.Log(pMatchDescription);
                return MatchType.Conflict;
            }

            if (dataTable.Rows.Count == 1)
            {
                pOverwriteExtension = dataTable.Rows[0]["DTMFAccessId"].ToString();
                pOverwriteDisplayName = dataTable.Rows[0]["DisplayName"].ToString();
                pOverwriteObjectId = dataTable.Rows[0]["ObjectId"].ToString();
                pOverwriteAlias = dataTable.Rows[0]["Alias"].ToString();
                pOverwritePartition = dataTable.Rows[0]["PartitionObjectId"].ToString();
                pMatchDescription = "alias and/or extension of existing user on target: " + pOverwriteAlias;
                return MatchType.FullMatch; // target connection contains a user with this alias and extension so we can overwrite and re-assign the BXDSN etc
            }

            // see if there is a name match only
            selectCommand = "Select DisplayName from vw_user WHERE fn_tolower(Alias)=?";

            string existingObject = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(selectCommand, true, "", new object[] { pAlias.QuerySafe().ToLower() });
            // The alias check is not scoped to a partition, so an alias clash stays a conflict
            // whichever partition is chosen.
            if (existingObject.Length > 0)
            {
                pMatchDescription = "Alias of a subscriber: " + existingObject;
                return MatchType.Conflict; // target connection contains a user with this alias - already a conflict
            }

            // The extension check is the only one given a partition. With both alias and extension
            // clashing, the alias message wins because it is checked first.
            if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.ExtensionExists(pDtmfAccessId, pPartitionObjectId, out pMatchDescription))
            {
                pMatchDescription = "extension of " + pMatchDescription;
                return MatchType.Conflict; // target connection contains a user with this extension - already a conflict
            }

            // absolutely no overlap
            return MatchType.NoMatch;
        }

        private void AddUserToGrid(string pObjectId, string pDtmfAccessId, string pName, string pAlias,
            string pConnectionObjectId, string pConnectionDisplayName, string pConnectionExtension, string pConnectionAlias, // target connection fields 
            string pConnectionPartitionObjectId, string pOverwriteDescription, MatchType pMatchType)
        {
            try
            { 
                // An empty partition is replaced with the template default, so every row carries a
                // partition.
                if (pConnectionPartitionObjectId.Length == 0)
                {
                    pConnectionPartitionObjectId = _defaultPartitionObjectId;  // create with default template if one does not proivde a partition object id
                }

                // Every column is filled below, so later Value.ToString() calls on these cells
                // find a value.
                DataRow row = _dataTable.Rows.Add();

                row[TableColumnNames.DisplayName.ToString()] = pName;
                row[TableColumnNames.DtmfAccessId.ToString()] = pDtmfAccessId;

                row[TableColumnNames.ObjectId.ToString()] = pObjectId;
                row[TableColumnNames.Alias.ToString()] = pAlias;

                row[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
                row[TableColumnNames.RemoteDtmfAccessId.ToString()] = pConnectionExtension;
                row[TableColumnNames.RemoteAlias.ToString()] = pConnectionAlias;
                row[TableColumnNames.RemotePartitionObjectId.ToString()] = pConnectionPartitionObjectId;

                // Only NoMatch becomes CreateNew. A FullMatch is stored as OverwriteExisting; any
                // other clash is stored as a Conflict, so it must be saved before the operator can proceed.
                if(pMatchType == MatchType.NoMatch)
                {
                    row[TableColumnNames.UserState.ToString()] = RowState.CreateNew;
                    row[TableColumnNames.Status.ToString()] = "[MIGRATE TO TARGET SERVER]";
                }
                else if (pMatchType == MatchType.FullMatch)
                {
                    row[TableColumnNames.UserState.ToString()] = RowState.OverwriteExisting;
                    row[TableColumnNames.Status.ToString()] = "[OVERWRITE EXISTING] " + pOverwriteDescription;
                }
                else
                {
                    row[TableColumnNames.UserState.ToString()] = RowState.Conflict;
                    row[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription;
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the loop carries on, so one bad user does not stop the
                // rest from loading.
                Logger.Log("(error) adding user to grid, name=" + pName + ", Name=" + pName + "\r\nerror=" + ex.Message, true, true, false, false, true, false, false);
                if (Debugger.IsAttached) { Debugger.Break(); }
            }
        }

        public override bool OKToProceed()
        {
            // An enabled Save button is the only marker of an unsaved partition change.
            if(buttonSave.Enabled)
            {
                if(MessageBox.Show("There are unsaved edits - press 'NO' to discard the changes and move to the next page or press 'YES' to save the changes first",
                        "Save Pending Changes?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
                {
                    ButtonSave_Click(this, new EventArgs());
                    // After a rejected save the button stays enabled, which keeps the operator on
                    // this page.
                    if(buttonSave.Enabled) // user did not fix extension issue
                    {
                        return false;
                    }
                }
                else
                {
                    // Reselecting reloads the edit boxes and combo from the row, dropping the
                    // unsaved partition choice.
                    DataGridView_SelectionChanged(this, new EventArgs()); // cancel changes - reset data in fields
                    buttonSave.Enabled = false;
                }
            }

            // Any row still in Conflict blocks the wizard. The focus moves to that row so the
            // operator can see which one it is.
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Cells[TableColumnNames.UserState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                {
                    dataGridView.CurrentCell = row.Cells[0];
                    MessageBox.Show("You must resolve all conflicts before proceeding");
                    return false;
                }
            }

            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            UseWaitCursor = true;
            oSplashScreen.Shown += delegate
            {
                // Same splash-and-poll pattern as ReloadData. The method returns true once the
                // backup update finishes, even if individual record updates only logged errors.
                Task taskA = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);

                while (!taskA.Wait(50))
                {
                    Application.DoEvents();
                }

                oSplashScreen.Close();
                UseWaitCursor = false;
            };

            oSplashScreen.ShowDialog(this);

            return true;
        }

        private void BackgroundUpdateOfBackupDb()
        {
            // Every subscriber is first reset to not-new, so only rows in this grid marked
            // CreateNew end up flagged for creation.
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE Subscribers SET new=false");
                
            foreach (DataRow row in _dataTable.Rows)
            {
                bool createAsNew = row[TableColumnNames.UserState.ToString()].ToString().Equals(RowState.CreateNew.ToString());

                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(),
                    row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(),
                    row[TableColumnNames.DtmfAccessId.ToString()].ToString(),
                    row[TableColumnNames.DisplayName.ToString()].ToString(),
                    row[TableColumnNames.Alias.ToString()].ToString(),
                    createAsNew);
            }
        }

        private void UpdateBackupDataRecord(string pMdbObjectId, string pCxnObjectId, string pNewPartitionObjectId, string pDtmfAccessId, string pDisplayName, string pAlias, bool pCreateAsNew)
        {
            // Placeholders are positional, so the argument array below must keep this exact order,
            // with ObjectId last.
            string sqlCommand = "UPDATE Subscribers SET new=?, NewObjectId=?, NewPartitionObjectID=?, DTMFAccessId=?, DisplayName=?, Alias=? WHERE ObjectId=?";

            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery(sqlCommand, new object[] { pCreateAsNew, pCxnObjectId, pNewPartitionObjectId, pDtmfAccessId, pDisplayName, pAlias, pMdbObjectId }))
            {
                Logger.Log("(error) updating the MDB backup file for user info in UpdateBackupDataRecord on FormConflictResolutionSubscribersHotMode.cs");
                // If the subscriber row cannot be updated, the call handler update is skipped as
                // well.
                return;
            }

            // update the primary call handler with the correct new object id
            sqlCommand = "SELECT CallHandlerObjectId from vw_subscriber WHERE ObjectId=?";
            // The handler id is looked up on the target server by the target subscriber id. The
            // backup row below is keyed by the old subscriber id.
            string handlerObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(sqlCommand, true, "", new object[] { pCxnObjectId });


            // Only the user's primary handler records get the new id.
            sqlCommand = "UPDATE CallHandlers SET NewObjectId=? WHERE IsPrimary <> 0 AND RecipientObjectId=?";

            if(!DirectoryBackupDatabaseFunctions.ExecuteNonQuery(sqlCommand, new object[] { handlerObjectId, pMdbObjectId }))
            {
                Logger.Log("(error) updating the MDB backup file for handler info in UpdateBackupDataRecord on FormConflictResolutionSubscribersHotMode.cs");
            }
        }

        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // The data row is taken once and written in one edit: a changed name re-sorts the
            // grid, and CurrentRow then names another row.
            var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;
            // we have to revalidate again when the extension changes
            // this also removes anomalies where someone does not commit name/extension change with save button

            string deffectDescription;
            string overwriteObjectId;
            string overwriteDisplayName;
            string overwriteAlias;
            string overwriteExtension;
            string overwritePartition;

            string newPartitionObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboNewPartition);

            // The text boxes are read-only, so in practice only the partition changes. That lets
            // an extension-only clash clear by choosing a partition where the extension is free,
            // while an alias clash cannot clear this way.
            if (ConflictsInTargetConnectionDatabase(textNewDisplayName.Text, textNewExtension.Text, textNewAlias.Text, 
                newPartitionObjectId, out deffectDescription, out overwriteObjectId, out overwriteDisplayName, out overwriteExtension, out overwriteAlias, out overwritePartition) == MatchType.NoMatch)
            {
                // CAPTURE NEW DISPLAY NAME, EXTENSION, AND ALIAS FOR CXN OBJECT
                row.BeginEdit();
                row[TableColumnNames.RemoteObjectId.ToString()] = "";
                row[TableColumnNames.RemoteDisplayName.ToString()] = "";
                row[TableColumnNames.RemoteDtmfAccessId.ToString()] = "";
                row[TableColumnNames.RemoteAlias.ToString()] = "";

                row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;
                row[TableColumnNames.DtmfAccessId.ToString()] = textNewExtension.Text;
                row[TableColumnNames.Alias.ToString()] = textNewAlias.Text;
                row[TableColumnNames.RemotePartitionObjectId.ToString()] = newPartitionObjectId;

                row[TableColumnNames.Status.ToString()] = "[MIGRATE TO TARGET SERVER]";
                row[TableColumnNames.UserState.ToString()] = RowState.CreateNew;
                row.EndEdit();
                buttonSave.Enabled = false;

                // This refreshes the edit boxes from the updated row and leaves Save disabled.
                DataGridView_SelectionChanged(this, new EventArgs());
                // The row is written to the backup database immediately, with an empty target id
                // and the new flag set.
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(),
                "", // no cxn object id!
                row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(),
                row[TableColumnNames.DtmfAccessId.ToString()].ToString(),
                row[TableColumnNames.DisplayName.ToString()].ToString(),
                row[TableColumnNames.Alias.ToString()].ToString(),
                true);
            }
            else
            {
                MessageBox.Show("The extension conflicts with another object in the system:" + deffectDescription);
            }
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // ReloadData does nothing further when no default partition is found, so the grid can
            // end up empty.
            _dataTable.Clear();
            ReloadData();
        }

        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // SelectionChanged also fires while the grid is being bound or unbound, so these
            // guards skip rows that are not ready.
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }
            
            if (dataGridView.DataSource == null)
            {
                return;
            }

            buttonSave.Enabled = false; // user beginning to edit

            DataGridViewRow row = dataGridView.SelectedRows[0];

            string pConnectionUserState = row.Cells[TableColumnNames.UserState.ToString()].Value.ToString();

            RowState connectionUserState;

            // Parsing ignores case and accepts the member name text stored in the cell.
            if(!Enum.TryParse(pConnectionUserState, true, out connectionUserState))
            {
                Logger.Log("(error) parsing user state in dataGridView_SelectionChanged on FormConflictResolutionUsers.cs:" + pConnectionUserState, true, true, false, false, true, false, false);
                return;
            }

            switch(connectionUserState)
            {
                case RowState.Conflict:
                case RowState.CreateNew:
                    textNewDisplayName.Text = row.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                    textNewExtension.Text = row.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();
                    textNewAlias.Text = row.Cells[TableColumnNames.Alias.ToString()].Value.ToString();

                    string partitionObjectId = row.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString();

                    if(string.IsNullOrEmpty(partitionObjectId))
                    {
                        partitionObjectId = _defaultPartitionObjectId;
                    }

                    // Selecting the combo item can raise SelectedIndexChanged, which enables Save.
                    // The final line of this method turns it off again, so loading a row never
                    // looks like a pending edit.
                    ConnectionAdoNetDatabaseFunctions.SetSelectedComboBoxItemById(comboNewPartition, partitionObjectId);
                    break;
                case RowState.OverwriteExisting:
                    textNewDisplayName.Text = "";
                    textNewExtension.Text = "";
                    textNewAlias.Text = "";
                    break;
                default:
                    Logger.Log("(error) invalid user state encountered in dataGridView_SelectionChanged on FormConflictResolutionUsers.cs:" + pConnectionUserState, true, true, false, false, true, false, false);
                    return;
            }

            buttonSave.Enabled = false;
        }

        private void FormConflictResolutionSubscribersHotMode_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormConflictResolutionSubscribersHotMode");
            InitalizeDataTable();
        }

        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // An empty table makes VisibleChanged reload this page the next time it is shown,
            // which picks up any changed user selection.
            _dataTable.Clear(); // this forces the form to re-load the user maps from the system no matter what as long as the user is using the menus
            base.ButtonPrevious_Click(sender, e);
        }

        private void FormConflictResolutionSubscribersHotMode_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
            {
                return;
            }
            
            // A non-empty table means the data is already loaded, so saved changes survive hiding
            // and re-showing the page.
            if (_dataTable.Rows.Count > 0)
            {
                return;
            }

            // With nothing selected there is nothing to load. Shown skips the page in that case.
            if (!FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                return;
            }

            ReloadData(); // this user came from the back going forward - just re-load if the user made previous selections changes
        }

        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // color the first column for each row depending on their validation display options - easier to
                // see from a distance then just a lot of text on the rows
                if (e.ColumnIndex == 0)
                {
                    DataGridViewRow row = dataGridView.Rows[e.RowIndex];

                    if (row.Cells[TableColumnNames.UserState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                    {
                        row.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else if (row.Cells[TableColumnNames.UserState.ToString()].Value.ToString().Equals(RowState.OverwriteExisting.ToString()))
                    {
                        row.DefaultCellStyle.BackColor = Color.Yellow;
                    }
                    else
                    {
                        row.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are swallowed so one failing row does not stop the grid from
                // painting.
                Console.WriteLine(ex);
            }
        }

        private void ComboNewPartition_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true; // cannot test and display if object already exists - user can hit save button
        }

        private void DataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // The prompt appears only when the operator moves rows in the grid with an edit
            // pending. Programmatic row changes pass straight through.
            if(!dataGridView.ContainsFocus || !buttonSave.Enabled)
            {
                return;
            }

            if(MessageBox.Show("There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save these or press 'no' to discard the edits and move rows",
                "Save Pending Edits?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes)
            {
                // Cancelling keeps the current row selected so the pending partition change can
                // still be saved. Answering no lets the move go ahead, and SelectionChanged then
                // reloads the boxes.
                e.Cancel = true;
            }
        }

        private void FormConflictResolutionSubscribersHotMode_Shown(object sender, EventArgs e)
        {
            buttonSave.Enabled = false;

            // With no users selected, the page advances on its own.
            if (!FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore())
            {
                ButtonNext_Click(this, new EventArgs());
            }
        }
        #endregion

    }
}
