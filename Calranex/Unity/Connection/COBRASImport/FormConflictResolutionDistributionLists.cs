using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;

using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// Form used to resolve conflicts between backup and target Connection system for Distribution Lists
    /// </summary>
    public class FormConflictResolutionDistributionLists : FrmWizardPageBase
    {
        /// <summary>
        /// Reset to null when the form closes, so the next use of Default builds a fresh form and
        /// data table.
        /// </summary>
        private static FormConflictResolutionDistributionLists _defaultInstance;
        private DataTable _dataTable;
        /// <summary>
        /// Passed as the excluded ObjectId when checking the backup database, so a list never
        /// clashes with its own backup record on name, alias or call handler extension.
        /// </summary>
        private string _currentlySelectedObjectId;  // objectId of the backup list currently selected so we can write back updates
        /// <summary>
        /// Used whenever a row has no target partition, both when loading and when showing a row
        /// for editing.
        /// </summary>
        private string _defaultPartitionObjectId;

        /// <summary>
        /// Define the columns in the table used for the grid we will display
        /// </summary>
        private enum TableColumnNames
        {
            DtmfAccessId,
            DisplayName,
            Alias,
            Status,
            ListState,
            ObjectId,
            RemoteObjectId,
            RemotePartitionObjectId,
            PartitionObjectId,
            RemoteDisplayName,
            RemoteDtmfAccessId,
            RemoteAlias
        }

        /// <summary>
        /// Enum to help in determining what has to be done with each list
        /// </summary>
        private enum RowState
        {
            Conflict = 1,
            CreateNew = 2,
            OverwriteExisting = 3
        }

        /// <summary>
        /// Enum to list possible effects of the 'ConflictsInConnectionDatabase' function
        /// </summary>
        private enum MatchType
        {
            NoMatch = 0,
            Conflict = 1,
            FullMatch = 2        // We treat 'full match' as a conflict
        }


        /// <summary>
        /// Get the VB6 style singleton instance of this class.  This is not thread safe.
        /// </summary>
        /// <value>The default instance.</value>
        public static FormConflictResolutionDistributionLists Default
        {
            get
            {
                // Only the first access creates and hooks the form; later calls return the same
                // instance until it is closed.
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormConflictResolutionDistributionLists();
                    _defaultInstance.FormClosed += new FormClosedEventHandler(DefaultInstance_FormClosed);
                }
                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }


        /// <summary>
        /// This class is used as a singleton but for compatibility with designer we must be able to create new instances of it
        /// Use the Default property to get the singleton.
        /// </summary>
        public FormConflictResolutionDistributionLists() : base()
        {
            // This call is required by the designer.
            InitializeComponent();
            AutoScrollMinSize = new Size(0, ClientSize.Height);
        }

        /// <summary>
        /// One mapping per grid row. For rows created as new, the New* ids are empty strings
        /// because those rows hold no target list. The data table must already exist, which Load
        /// ensures.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> usersToAdd = new List<MappingObjectDetails>();

            foreach (DataRow row in _dataTable.Rows)
            {
                MappingObjectDetails mapping = new MappingObjectDetails();
                mapping.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
                mapping.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();
                mapping.OldObjectExtension = row[TableColumnNames.DtmfAccessId.ToString()].ToString();
                mapping.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
                mapping.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                mapping.NewObjectPartitionObjectId = row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString();
                mapping.NewObjectExtension = row[TableColumnNames.RemoteDtmfAccessId.ToString()].ToString();
                usersToAdd.Add(mapping);
            }

            return usersToAdd;
        }



        /// <summary>
        /// Setup the data table which we will populate with each backed up distribution list and which we will use for the display grid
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
            // Makes string comparisons and sorting inside the table ignore case.
            _dataTable.CaseSensitive = false;
            // Columns are added in enum order, so DtmfAccessId becomes column 0. The row colouring
            // in CellFormatting runs only for column 0, so reordering the enum changes when rows
            // get coloured.
            string[] columnNames = Enum.GetNames(typeof(TableColumnNames));
            foreach (string name in columnNames)
            {
                // Every column is typed as string, so ListState holds the enum name (e.g.
                // "CreateNew") rather than its number.
                _dataTable.Columns.Add(name, typeof(string));
            }
        }


        /// <summary>
        /// Update the grid display to contain what we consider pretty column names and which columns should be visible
        /// </summary>
        private void UpdateGridDisplay()
        {
            // Columns are looked up by name, so these must match the enum names used to build the
            // table.
            dataGridView.Columns[TableColumnNames.DtmfAccessId.ToString()].HeaderText = "Extension";
            dataGridView.Columns[TableColumnNames.Alias.ToString()].HeaderText = "Alias";
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
            dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemotePartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.PartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteAlias.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDtmfAccessId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.ListState.ToString()].Visible = false;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

            // Rows are sorted by display name after binding, so grid row order does not follow
            // load order.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }


        /// <summary>
        /// Reload the form based on the current selections of distribution lists
        /// </summary>
        private void ReloadData()
        {
            // Unbinding first means the grid does not react while the background task clears and
            // refills the table. It is bound again only after loading finishes.
            dataGridView.DataSource = null;

            // Populate the partitions combo box by querying the list of partitions available in Connection.  But if we are restoring from 
            // a tenant backup into a tenant system then only query for the partitions in the backup
            if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) ||
                (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
            {
                string query = string.Empty;
                // In the two tenant restore modes the partition list is limited by this query. If
                // it is empty the reload stops here and the grid stays unbound.
                query = GlobalItems.GetQureyForTenantPartition();
                if (string.IsNullOrEmpty(query))
                {
                    Logger.Log("(error) empty sql query returned by GetQureyForTenantPartition in ReloadData on FormConflictResolutionDistributionList.cs. Please don't continue.", true, true, false, false, true, false, false);
                    return;
                }
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewPartition, "vw_partition", "Name", "ObjectId", false, "ObjectId IN "+query, "", true);
            }
            else
            {
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewPartition, "vw_partition", "Name", "ObjectId", true, "", "", true);
            }

            // Remember the default partition so all the new lists we set to this default partition
            _defaultPartitionObjectId = FormChooseTemplates.Default.GetDistributionListPartitionObjectId;            
            // Without a default partition new lists have nowhere to go, so the load stops and the
            // grid stays unbound. The selection handler then does nothing.
            if (string.IsNullOrEmpty(_defaultPartitionObjectId))
            {
                Logger.Log("no data found fetching default partition for new list creation in ReloadData on FormConflictResolutionDistributionLists.cs", true, true, false, false, false, false, false);
                return;
            }

            // Used by the BackupLoad Data routine - we need to do it on a thread so we can show a splash screen        
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            // The work starts from Shown so the splash is on screen first. ShowDialog blocks until
            // the handler closes it.
            oSplashScreen.Shown += (a, e) =>
            {
                // The load runs on a pool thread. The 50 ms wait loop pumps messages with DoEvents
                // so the splash keeps repainting and shows the list counter.
                var task = Task.Factory.StartNew(() => BackgroundLoadData(_defaultPartitionObjectId, oSplashScreen));
                while (!task.Wait(50))
                    Application.DoEvents();
                oSplashScreen.Close();
            };
            oSplashScreen.ShowDialog(this);
            // Bound only after the load has finished, so the grid sees the complete table.
            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }


        /// <summary>
        /// This is the function that will iterate through the backed up distribution lists and determine if we can add them, update them or if they
        /// already exist and we need to ask the user about what to do.  It must be run from a background thread to allow for a splash screen
        /// </summary>
        private void BackgroundLoadData(string pPartitionObjectId, FrmSplashScreen pSplash)
        {
            // Clears any earlier rows so each pass builds the grid from the current selection in
            // FormChooseDistributionLists.
            _dataTable.Clear();
            int listCounter = 0;
            foreach (ObjectDetails list in FormChooseDistributionLists.Default.GetSelectedLists())
            {
                listCounter++;
                pSplash.SplashLabelText = "List #" + listCounter.ToString();

                // If this list is being restored to a new partition then look up the new partition for it
                string sourcePartitionObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT PartitionObjectID FROM PublicDistributionLists WHERE ObjectId=?", true, "", list.ObjectId);
                // A list with no partition in the backup goes to the default partition. A list
                // with one goes to that partition's mapped target, and falls back to the default
                // when no mapping is found.
                if (string.IsNullOrEmpty(sourcePartitionObjectId))
                {
                    sourcePartitionObjectId = pPartitionObjectId;
                }
                else
                {
                    string newPartitionObjectId;
                    if (DirectoryBackupDatabaseFunctions.GetNewObjectId(sourcePartitionObjectId, UnityObjectType.Partition, out newPartitionObjectId, true))
                    {
                        sourcePartitionObjectId = newPartitionObjectId;
                    }
                    else
                    {
                        sourcePartitionObjectId = pPartitionObjectId;
                    }
                }



                string overwriteDescription;
                string overwriteObjectId;
                string overwriteDisplayName;
                string overwriteAlias;
                string overwriteExtension;
                string overwritePartition;
                MatchType listExists = ConflictsInConnectionDatabase(list.DisplayName, list.Alias, list.DtmfAccessId, sourcePartitionObjectId, out overwriteDescription, out overwriteObjectId, out overwriteDisplayName, out overwriteAlias, out overwriteExtension, out overwritePartition);
                // Any match replaces the partition with the existing list's partition. That value
                // is set only on the full-match path; for other conflicts it is empty. The row
                // then keeps an empty partition, and the selection handler shows the default
                // partition instead.
                if (listExists != MatchType.NoMatch)
                    sourcePartitionObjectId = overwritePartition;
                AddListToGrid(list.ObjectId, list.DtmfAccessId, list.DisplayName, list.Alias, overwriteObjectId, overwriteDisplayName, overwriteAlias, overwriteExtension, sourcePartitionObjectId, overwriteDescription, listExists);
            }
        }



        /// <summary>
        /// This function is also used when adding a new distribution list to see if there is a conflict with the proposed name/extension
        /// </summary>
        /// <param name="pName"></param>
        /// <param name="pAlias"></param>
        /// <param name="pDtmfAccessId"></param>
        /// <param name="pPartitionObjectId"></param>
        /// <param name="pMatchDescription"></param>
        /// <param name="pOverwriteObjectId"></param>
        /// <param name="pOverwriteDisplayName"></param>
        /// <param name="pOverwriteAlias"></param>
        /// <param name="pOverwriteExtension"></param>
        /// <param name="pOverwritePartition"></param>
        /// <returns></returns>
        private MatchType ConflictsInConnectionDatabase(string pName, string pAlias, string pDtmfAccessId, string pPartitionObjectId, out string pMatchDescription, out string pOverwriteObjectId, out string pOverwriteDisplayName, out string pOverwriteAlias, out string pOverwriteExtension, out string pOverwritePartition)
        {
            // All out values start empty, so every early return leaves them as empty strings
            // rather than null.
            pOverwriteObjectId = "";
            pOverwriteDisplayName = "";
            pOverwriteExtension = "";
            pOverwritePartition = "";
            pOverwriteAlias = "";
            pMatchDescription = "";

            // Check first for a same name conflict - if we find one we either have a full match of a conflict
            string query = String.Format("Select ObjectId, DisplayName, DTMFAccessId, Alias, PartitionObjectID from vw_DistributionList WHERE fn_tolower(displayname)::varchar(64) = '{0}'", pName.QuerySafe().ToLower());
            DataTable listData;
            DbFetchResult oResult = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(query, out listData, false);
            if (!oResult.Successful)
            {
                pMatchDescription = "(error) checking for name conflict in ConflictsInConnectionDatabase on FormConflictResolutionDistributionLists.cs:" + oResult.ToString();
                Logger.Log(pMatchDescription, true, true, false, false, false, false, false);
                // A failed lookup is reported as a conflict, so the list cannot go ahead until the
                // user resolves it. The error text becomes the status description.
                return MatchType.Conflict;
            }
            if (listData.Rows.Count > 0)
            {
                // We found a list with the name we are looking for - is it a full match?
                // If there is NO DTMFAccessId coming back we don't treat this as a match.
                if (listData.Rows[0]["DTMFAccessId"].ToString().Equals(pDtmfAccessId) & listData.Rows[0]["Alias"].ToString().Equals(pAlias, StringComparison.InvariantCultureIgnoreCase))
                {
                    // This is a match but will we consider them a match if they are in different partitions?
                    pMatchDescription = pName;
                    // Example: name "Sales" with extension "1234" gives the description "Sales
                    // x1234". With no extension it is just "Sales".
                    if (pDtmfAccessId.Length > 0)
                    {
                        pMatchDescription = pMatchDescription + " x" + pDtmfAccessId;
                    }
                    pOverwriteExtension = listData.Rows[0]["DTMFAccessId"].ToString();
                    pOverwriteDisplayName = listData.Rows[0]["DisplayName"].ToString();
                    pOverwriteObjectId = listData.Rows[0]["ObjectId"].ToString();
                    pOverwritePartition = listData.Rows[0]["PartitionObjectId"].ToString();
                    pOverwriteAlias = listData.Rows[0]["Alias"].ToString();

                    // Test for this only if in restore type tenant
                    if ((GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem) || (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup))
                    {
                        // If this list is in a different partition then even a full match is considered a conflict
                        if (!pOverwritePartition.Equals(pPartitionObjectId))
                        {
                            pMatchDescription = string.Format("existing distribution list named: {0}, alias={1} and extension={2}", pName, listData.Rows[0]["Alias"], listData.Rows[0]["DTMFAccessId"].ToString());
                            return MatchType.Conflict;
                        }
                    }

                    // AddListToGrid turns a full match into an overwrite of the existing list.
                    return MatchType.FullMatch;
                }

                // If we're here it means we found a DL by the same name but the extensions don't match
                pMatchDescription = string.Format("existing distribution list named: {0}, alias={1}", pName, listData.Rows[0]["Alias"]);
                // Example: alias "sales" with extension "1234" gives "...alias=sales x 1234".
                if (listData.Rows[0]["DTMFAccessID"].ToString().Length > 0)
                {
                    pMatchDescription = pMatchDescription + " x " + listData.Rows[0]["DTMFAccessID"].ToString();
                }
                return MatchType.Conflict;
            }

            // If we're here then there are no conflicts on display names - check for conflicts around aliases...

            int countEmailAddress;
            string pid;
            // Only the alias is searched here. A count above zero means the alias is already used
            // on the target system, and the description comes back from the lookup.
            GlobalItems.DestinationConnectionServer.DatabaseFunctions.FindDistributionListByAliasNameOrExtension(pAlias, "", "", out countEmailAddress, out pid, out pMatchDescription, true);
            if (countEmailAddress > 0)
            {
                pMatchDescription = "alias of " + pMatchDescription;
                return MatchType.Conflict;
            }

            // OK - no conflicts via list names or aliases so now look for extension conflicts - but only if this list has an extension of course
            if (string.IsNullOrEmpty(pDtmfAccessId))
            {
                return MatchType.NoMatch;
            }

            // The extension check is scoped to the given partition. The name and alias checks
            // above are not.
            if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.ExtensionExists(pDtmfAccessId, pPartitionObjectId, out pMatchDescription))
            {
                pMatchDescription = "extension of " + pMatchDescription;
                return MatchType.Conflict;
            }

            // If we're here we are good
            return MatchType.NoMatch;

        }


        /// <summary>
        /// Check for conflicts in the backup (access) database based on the name and extension of a list.  The routine is different here because in the access DB the extensions 
        /// are actually "assigned" to a parttion.  We also only consider listst to be conflicts if they are actually selected to be imported 
        /// </summary>
        private bool ConflictsInAccessDatabase(string pExtension, string pPartitionObjectId, string pDisplayName, string pAlias, string pExcludeObjectId, out string strError, out string strShortError)
        {
            strError = "";
            strShortError = "";

            // If the list has an extension defined then check for call handler extension conflicts.  We only need to check for conflicts if a list has an extension and is in the same partition as 
            // other objects we wish to restore
            string conflictingObjectDisplayName;
            // Extension checks only look at backup objects that are selected for restore and
            // mapped to the same new partition. The first clash found wins, so the message names
            // only one object.
            if (!string.IsNullOrEmpty(pExtension))
            {
                // Check for call handler extension conflicts
                conflictingObjectDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT TextName FROM CallHandlers WHERE Selected=true AND IsPrimary=0 AND ObjectId <> ? AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExcludeObjectId, pExtension, pPartitionObjectId);
                // Primary call handlers (IsPrimary not 0) are left out of this check.
                if (conflictingObjectDisplayName.Length > 0)
                {
                    strError = "The extension number conflicts with a call handler set to be restored from backup into the selected partition - display name =" + conflictingObjectDisplayName;
                    strShortError = "Extension, call handler: " + conflictingObjectDisplayName;
                    return true;
                }

                // Check for subscriber extension conflicts
                conflictingObjectDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM Subscribers WHERE Selected=true AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExtension, pPartitionObjectId);
                if (conflictingObjectDisplayName.Length > 0)
                {
                    strError = "The extension number conflicts with a subscriber set to be restored from backup into the selected partition - display name =" + conflictingObjectDisplayName;
                    strShortError = "Extension, subscriber: " + conflictingObjectDisplayName;
                    return true;
                }

                // Check for Interview Handler extension conflicts
                conflictingObjectDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM Interviewers WHERE Selected=true AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExtension, pPartitionObjectId);
                if (conflictingObjectDisplayName.Length > 0)
                {
                    strError = "The extension number conflicts with an interview handler set to be restored from backup into the selected partition - display name =" + conflictingObjectDisplayName;
                    strShortError = "Extension, interviewer: " + conflictingObjectDisplayName;
                    return true;
                }

                // Check for Name Lookup Handler extension conflicts
                conflictingObjectDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM NameLookupHandlers WHERE Selected=true AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExtension, pPartitionObjectId);
                if (conflictingObjectDisplayName.Length > 0)
                {
                    strError = "The extension number conflicts with a name lookup handler set to be restored from backup into the selected partition - display name =" + conflictingObjectDisplayName;
                    strShortError = "Extension, name lookup handler: " + conflictingObjectDisplayName;
                    return true;
                }

                // Check for Distribution List extension conflicts
                conflictingObjectDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM PublicDistributionLists WHERE Selected=true AND ObjectId <> ? AND DTMFAccessID=? AND NewPartitionObjectID=?", true, "", pExcludeObjectId, pExtension, pPartitionObjectId);
                if (conflictingObjectDisplayName.Length > 0)
                {
                    strError = "The extension number conflicts with a distribution list set to be restored from backup into the selected partition - display name =" + conflictingObjectDisplayName;
                    strShortError = "Extension, distribution list: " + conflictingObjectDisplayName;
                    return true;
                }

            } // End if list has an extension

            // Check for name conflicts - usually these are global to the Connection server, but sometimes they also only relate  
            // to objects in the same partition.  For now we will treat them as global to be conservative
            conflictingObjectDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT DisplayName FROM PublicDistributionLists WHERE Selected=true AND ObjectId <> ? AND DisplayName=?", true, "", pExcludeObjectId, pDisplayName);
            // Name and alias checks ignore partition and only look at other selected distribution
            // lists in the backup.
            if (conflictingObjectDisplayName.Length > 0)
            {
                strError = "The display name conflicts with another distribution list set to be restored from backup";
                strShortError = "Display name of another distribution list set to be restored";
                return true;
            }

            // Check for alias conflicts
            conflictingObjectDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery("SELECT Alias FROM PublicDistributionLists WHERE Selected=true AND ObjectId <> ? AND Alias=?", true, "", pExcludeObjectId, pAlias);
            if (conflictingObjectDisplayName.Length > 0)
            {
                strError = "The alias conflicts with another distribution list set to be restored from backup";
                strShortError = "Alias of another distribution list set to be restored";
                return true;
            }

            return false;
        }


        /// <summary>
        /// Add a distribution list to the grid and associate it with the appropriate 'Status' text and 'State' colour
        /// </summary>
        private void AddListToGrid(string pObjectId, string pDtmfAccessId, string pName, string pAlias, string pConnectionObjectId, string pConnectionDisplayName, string pConnectionAlias, string pConnectionExtension, string pConnectionPartitionObjectId, string pOverwriteDescription, MatchType pMatchType)
        {
            try
            {
                // Rows.Add() appends an empty row at once, and the fields are filled in
                // afterwards.
                DataRow newRow = _dataTable.Rows.Add();
                newRow[TableColumnNames.DisplayName.ToString()] = pName;
                newRow[TableColumnNames.Alias.ToString()] = pAlias;
                newRow[TableColumnNames.DtmfAccessId.ToString()] = pDtmfAccessId;
                newRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
                newRow[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
                newRow[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
                newRow[TableColumnNames.RemoteAlias.ToString()] = pConnectionAlias;
                newRow[TableColumnNames.RemoteDtmfAccessId.ToString()] = pConnectionExtension;
                newRow[TableColumnNames.RemotePartitionObjectId.ToString()] = pConnectionPartitionObjectId;
                // The ListState value is stored as its enum name. The checks in OKToProceed,
                // CellFormatting and SelectionChanged compare against RowState names, so the
                // stored form must stay the name.
                if (pMatchType == MatchType.NoMatch)
                {
                    newRow[TableColumnNames.ListState.ToString()] = RowState.CreateNew;
                    newRow[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                }
                else if (pMatchType == MatchType.Conflict)
                {
                    newRow[TableColumnNames.ListState.ToString()] = RowState.Conflict;
                    newRow[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription;
                }
                else
                {
                    // Reached only for MatchType.FullMatch.
                    newRow[TableColumnNames.ListState.ToString()] = RowState.OverwriteExisting;
                    newRow[TableColumnNames.Status.ToString()] = "[OVERWRITE] " + pOverwriteDescription;
                }
            }
            catch (Exception ex)
            {
                Logger.Log("(error) adding distribution list to grid, name=" + pName + ", Name=" + pName + "\r\nerror=" + ex.Message, true, true, false, false, true, false, false);
                if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
            }
        }


        /// <summary>
        /// Called by the base class when the user clicks 'Next' to ensure there is no pending edits and no conflicts.
        /// </summary>
        /// <returns></returns>
        public override bool OKToProceed()
        {
            // First check for pending changes to edit lists
            if (buttonSave.Enabled)
            {
                // Yes saves first and stays on this page if Save is still enabled afterwards (for
                // example after a validation message or conflict). No reloads the row into the
                // controls, which drops the edits.
                if (MessageBox.Show("There are unsaved edits - press 'NO' to discard the changes and move to the next page or press 'YES' to save the changes first",
                        "Save Pending Changes?", System.Windows.Forms.MessageBoxButtons.YesNo,
                        System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ButtonSave_Click(this, new EventArgs());
                    if (buttonSave.Enabled)
                    {
                        return false;
                    }
                }
                else
                {
                    // Refilling the text boxes fires their TextChanged handlers and enables Save
                    // again, so it is disabled on the next line.
                    DataGridView_SelectionChanged(this, new EventArgs());
                    buttonSave.Enabled = false;
                }
            }

            // Now check for conflicts - if we still have any conflicts then don't permit the user to proceed
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                // Any row still in the Conflict state blocks Next, and the first such row is
                // selected for the user.
                if (row.Cells[TableColumnNames.ListState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                {
                    dataGridView.CurrentCell = row.Cells[0];
                    MessageBox.Show("You must resolve all conflicts before proceeding");
                    return false;
                }
            }

            // OK, we pass so run a routine that will update the master backup database based on the state of the lists as determined here - on a thread so we can show a splash screen
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            UseWaitCursor = true;
            oSplashScreen.Shown += (a, e) =>
            {
                // The backup database is updated off the UI thread while the wait loop keeps the
                // splash responsive. True is returned only after the update task has finished.
                var task = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);
                while (!task.Wait(50))
                    Application.DoEvents();
                oSplashScreen.Close();
                UseWaitCursor = false;
            };
            oSplashScreen.ShowDialog(this);
            return true;
        }


        /// <summary>
        /// Updates the state of each list in the master backup database to reflect the 'state' for each list.  
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            // First reset the 'new' field for every list in the backup database
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE PublicDistributionLists SET new=false", new object[] { });

            // Now go to each row in the grid and update the backup record
            foreach (DataRow row in _dataTable.Rows)
            {
                // Every list's new flag was cleared just before this loop, so only rows in the
                // CreateNew state end up true. Conflict rows cannot reach here because OKToProceed
                // stops on them.
                bool createAsNew = row[TableColumnNames.ListState.ToString()].ToString().Equals(RowState.CreateNew.ToString());
                // For overwrite rows the chosen target's ObjectId is written as NewObjectId. For
                // new rows it is the empty string.
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(), row[TableColumnNames.RemoteObjectId.ToString()].ToString(), row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(), row[TableColumnNames.DtmfAccessId.ToString()].ToString(), row[TableColumnNames.DisplayName.ToString()].ToString(), row[TableColumnNames.Alias.ToString()].ToString(), createAsNew);
            }
        }


        /// <summary>
        /// Write back the data in the member table variables into the backup data
        /// </summary>
        private void UpdateBackupDataRecord(string pMdbObjectId, string pCxnObjectId, string pNewPartitionObjectId, string pDtmfAccessId, string pDisplayName, string pAlias, bool pCreateAsNew)
        {
            // The "?" parameters are matched by position, so the argument order must follow the
            // SET list and then the WHERE id. A failure is only logged; callers go on.
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE PublicDistributionLists SET new=?, NewObjectId=?, NewPartitionObjectID=?, DTMFAccessId=?, DisplayName=?, Alias=? WHERE ObjectId=?", pCreateAsNew, pCxnObjectId, pNewPartitionObjectId, pDtmfAccessId, pDisplayName, pAlias, pMdbObjectId))
            {
                if (System.Diagnostics.Debugger.IsAttached) { System.Diagnostics.Debugger.Break(); }
                Logger.Log("(error) updating the MDB backup file in UpdateBackupDataRecord on FormConflictResolutionDistributionLists.cs", true, true, false, false, false, false, false);
            }
        }


        private void FormConflictResolutionDistributionLists_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormConflictResolutionDistributionLists", true, true, false, false, false, false, false);
            // The table is created here, before any reload, Previous or Refresh touches it.
            InitalizeDataTable();
        }


        /// <summary>
        /// Called by the base class when the user presses the 'Previous' button - dump the current data and return to base class
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Emptying the table makes the next VisibleChanged reload from the current selection.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }


        /// <summary>
        /// Event handler for when the user presses the save buton while looking at a list in conflict
        /// </summary>
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // The data row is taken once and written in one edit: a changed name re-sorts the
            // grid, and CurrentRow then names another row.
            var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;
            // Trim the name and make sure it is not empty
            textNewDisplayName.Text = textNewDisplayName.Text.Trim();
            if (string.IsNullOrEmpty(textNewDisplayName.Text))
            {
                MessageBox.Show("Name cannot be blank");
                return;
            }

            // Trim the alias and make sure it is not empty
            textNewAlias.Text = textNewAlias.Text.Trim();
            if (string.IsNullOrEmpty(textNewAlias.Text))
            {
                MessageBox.Show("Alias cannot be empty");
                return;
            }

            // Trim the extension and check if it's valid
            textNewExtension.Text = textNewExtension.Text.Trim();
            // Leading '+' signs are allowed and everything else must be a digit. "+1234" passes
            // and "12-34" fails. An empty extension passes, meaning the list has none.
            if (textNewExtension.Text.TrimStart('+').Any(oChar => !Char.IsDigit(oChar)))
            {
                MessageBox.Show("Only numbers allowed for extensions");
                return;
            }

            // First check for conflicts on the local disk - conflicts here (eg extension conflicts with a call handler) can halt the restore
            string strError;
            string strShortError;
            string overwriteObjectId;
            string overwriteDisplayName;
            string overwriteExtension;
            string overwritePartition;
            string overwriteAlias;

            // The partition chosen in the combo box is used for both conflict checks below.
            string pPartitionObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboNewPartition);

            // The backup is checked first and then the target system. Both must be clear before
            // the row changes.
            if (ConflictsInAccessDatabase(textNewExtension.Text, pPartitionObjectId, textNewDisplayName.Text, textNewAlias.Text, _currentlySelectedObjectId, out strError, out strShortError))
            {
                MessageBox.Show("The name or extension conflict with another object set to be restored:" + strError);
                return;
            }

            string matchDescription;
            // Only NoMatch is accepted, so a full match is also rejected here.
            if (ConflictsInConnectionDatabase(textNewDisplayName.Text, textNewAlias.Text, textNewExtension.Text, pPartitionObjectId, out matchDescription, out overwriteObjectId, out overwriteDisplayName, out overwriteAlias, out overwriteExtension, out overwritePartition) == MatchType.NoMatch)
            {
                // Clearing the remote fields detaches the row from any existing target list it was
                // set to overwrite.
                row.BeginEdit();
                row[TableColumnNames.RemoteObjectId.ToString()] = "";
                row[TableColumnNames.RemoteDisplayName.ToString()] = "";
                row[TableColumnNames.RemoteAlias.ToString()] = "";
                row[TableColumnNames.RemoteDtmfAccessId.ToString()] = "";
                row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;
                row[TableColumnNames.Alias.ToString()] = textNewAlias.Text;
                row[TableColumnNames.DtmfAccessId.ToString()] = textNewExtension.Text;
                row[TableColumnNames.RemotePartitionObjectId.ToString()] = pPartitionObjectId;
                row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                row[TableColumnNames.ListState.ToString()] = RowState.CreateNew;
                row.EndEdit();
                // Reloading the controls below fires TextChanged again. The selection handler
                // disables Save again at its end.
                buttonSave.Enabled = false;
                DataGridView_SelectionChanged(this, new EventArgs());
                // Unlike an overwrite pick, a save is written to the backup database at once, with
                // new=true and an empty NewObjectId.
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(), "", row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(), row[TableColumnNames.DtmfAccessId.ToString()].ToString(), row[TableColumnNames.DisplayName.ToString()].ToString(), row[TableColumnNames.Alias.ToString()].ToString(), true);
            }
            else
            {
                MessageBox.Show("The name or extension conflict with another object in the system:" + matchDescription);
            }
        }


        /// <summary>
        /// Event handler for when the selection changes in the grid
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // This also runs before the grid is bound and when nothing is selected, so both cases
            // return before any cell is read.
            if (dataGridView.SelectedRows.Count < 1) return;
            if (dataGridView.DataSource == null) return; // The grid is not bound to data yet
            // Setting text and combo values below re-enables Save through their change handlers,
            // so it is disabled again at the end.
            buttonSave.Enabled = false;

            DataGridViewRow row = dataGridView.SelectedRows[0];
            _currentlySelectedObjectId = row.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();
            string strValue = row.Cells[TableColumnNames.ListState.ToString()].Value.ToString();
            RowState oRowState;
            // Parses the stored enum name ignoring case. Any other text is logged and the controls
            // are left as they were.
            if (!Enum.TryParse(strValue, true, out oRowState))
            {
                Logger.Log("(error) parsing list state in dataGridView_SelectionChanged on FormConflictResolutionDistributionList.cs:" + strValue, true, true, false, false, true, false, false);
                return;
            }
            switch (oRowState)
            {
                // Conflict and CreateNew rows share the editable fields. Only the radio button
                // differs.
                case RowState.Conflict:
                case RowState.CreateNew:
                    if (oRowState == RowState.Conflict)
                    {
                        radioStateInConflict.Checked = true;
                    }
                    else
                    {
                        radioStateCreateNew.Checked = true;
                    }
                    textNewDisplayName.Text = row.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                    textNewExtension.Text = row.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();
                    textNewAlias.Text = row.Cells[TableColumnNames.Alias.ToString()].Value.ToString();
                    string newPartitionObjectId = row.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString();
                    // Rows with no target partition, including conflicts whose partition came back
                    // empty, show the default partition.
                    if (string.IsNullOrEmpty(newPartitionObjectId))
                    {
                        newPartitionObjectId = _defaultPartitionObjectId;
                    }
                    // Selecting the item fires SelectedIndexChanged, which enables Save.
                    ConnectionAdoNetDatabaseFunctions.SetSelectedComboBoxItemById(comboNewPartition, newPartitionObjectId);
                    textOverwriteDisplayName.Text = "";
                    textOverwriteExtension.Text = "";
                    textOverwritePartition.Text = "";
                    break;

                case RowState.OverwriteExisting:
                    radioStateOverwriteExisting.Checked = true;
                    textOverwriteDisplayName.Text = row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
                    textOverwriteExtension.Text = row.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value.ToString();
                    // The partition name is looked up in the combo box items, so an overwrite
                    // target in a partition missing from the combo box shows its name as whatever
                    // the helper returns for an unknown id.
                    textOverwritePartition.Text = ConnectionAdoNetDatabaseFunctions.GetComboBoxDisplayNameByItemId(comboNewPartition, row.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString());
                    textNewDisplayName.Text = "";
                    textNewExtension.Text = "";
                    textNewAlias.Text = "";
                    break;

                default:
                    Logger.Log("(error) invalid list state encountered in dataGridView_SelectionChanged on FormConflictResolutionDistributionList.cs:" + strValue, true, true, false, false, true, false, false);
                    return;
            }
            // Disabled last because the control updates above enabled Save through their change
            // handlers.
            buttonSave.Enabled = false;
        }


        private void FormConflictResolutionDistributionLists_VisibleChanged(object sender, EventArgs e)
        {
            // Don't do anything if we are not yet visible
            if (!Visible) return;

            // No harm in reloading the data every time, but this handler is fired when other forms are closed, and reloading the data is slow
            if (_dataTable.Rows.Count > 0)
            {
                // Rows already present mean the page was loaded before. Previous and Refresh empty
                // the table so the next show reloads.
                return;
            }

            // Nothing to load if no lists are selected for restore
            if (!FormChooseDistributionLists.Default.IsAtLeastOneItemSelectedForRestore())
            {
                return;
            }
            // Reached only when the page is visible, the table is empty and at least one list is
            // selected.
            ReloadData();
        }


        /// <summary>
        /// Event handler that fires when a grid cell is about to be drawn - we will paint the background of the entire row red for conflicts, yellow for overwrite, and green for create new.  
        /// We can work on the status column but it makes resizing the table more difficult
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                //If the cell, for which the formatting needs to be applied, is in the first column then apply the formatting to the whole row.
                if (e.ColumnIndex == 0)
                {
                    DataGridViewRow row = dataGridView.Rows[e.RowIndex];
                    //If the list status is set to 'Conflict' mode, then set its colour as red.
                    if (row.Cells[TableColumnNames.ListState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                    {
                        row.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else if (row.Cells[TableColumnNames.ListState.ToString()].Value.ToString().Equals(RowState.OverwriteExisting.ToString()))
                    {
                        row.DefaultCellStyle.BackColor = Color.Yellow;
                    }
                    else
                    {
                        // Any state other than Conflict or OverwriteExisting, i.e. CreateNew,
                        // shows green.
                        row.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                //Write the Exception to console
                Console.WriteLine(ex);
            }

        }


        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // The table is cleared again inside the background load, so this clear only empties
            // the grid before the splash appears.
            _dataTable.Clear();
            ReloadData();
        }


        private void UpdateObjectInputControls()
        {
            // Enable or disable some of the controls based on the radio button
            textNewDisplayName.Enabled = radioStateCreateNew.Checked;
            textNewExtension.Enabled = radioStateCreateNew.Checked;
            textNewAlias.Enabled = radioStateCreateNew.Checked;
            comboNewPartition.Enabled = radioStateCreateNew.Checked;
            buttonSelectItemToOverwrite.Enabled = radioStateOverwriteExisting.Checked;
            // Switching to create-new copies the current row back into the boxes, which enables
            // Save through TextChanged.
            if (radioStateCreateNew.Checked)
            {
                // There is no current row before the grid is bound or while it is empty.
                if (dataGridView.CurrentRow == null)
                {
                    return;
                }
                // Copy over the controls for what we have now
                textNewDisplayName.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                textNewExtension.Text = dataGridView.CurrentRow.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();
                textNewAlias.Text = dataGridView.CurrentRow.Cells[TableColumnNames.Alias.ToString()].Value.ToString();
            }
        }


        private void RadioStateInConflict_CheckedChanged(object sender, EventArgs e)
        {
            UpdateObjectInputControls();
        }


        private void RadioStateCreateNew_CheckedChanged(object sender, EventArgs e)
        {
            UpdateObjectInputControls();
        }


        private void RadioStateOverwriteExisting_CheckedChanged(object sender, EventArgs e)
        {
            UpdateObjectInputControls();
        }


        private void ButtonSelectItemToOverwrite_Click(object sender, EventArgs e)
        {
            // Cancel leaves the row unchanged.
            using (FrmSelectObjectFromConnection frm = new FrmSelectObjectFromConnection(SearchObjectType.DistributionList, 0, false, ""))
            {
                if (frm.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                // Update the grid
                string displayName = string.Format("[OVERWRITE] {0}", frm.TargetDisplayName);
                if (!string.IsNullOrEmpty(frm.TargetDtmfAccessId))
                {
                    displayName = displayName + " x" + frm.TargetDtmfAccessId;
                }
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = frm.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = frm.TargetDisplayName;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value = frm.TargetDtmfAccessId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteAlias.ToString()].Value = frm.TargetAlias;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value = frm.TargetPartitionObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value = displayName;
                // The row leaves the Conflict state, but the choice reaches the backup database
                // only when Next runs BackgroundUpdateOfBackupDb.
                dataGridView.CurrentRow.Cells[TableColumnNames.ListState.ToString()].Value = RowState.OverwriteExisting;

                // Display the updated info
                DataGridView_SelectionChanged(this, new EventArgs());
            }
        }


        /// <summary>
        /// The display name box is also wired to this handler, so editing either the name or the
        /// extension enables Save.
        /// </summary>
        private void TextNewExtension_TextChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }
        

        private void TextNewAlias_TextChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }


        private void ComboNewPartition_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }


        private void DataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Allow the user to change selections if we don't have data
            if (!dataGridView.ContainsFocus || !buttonSave.Enabled)
            {
                return;
            }
            if (MessageBox.Show("There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save these or press 'no' to discard the edits and move rows",
                    "Save Pending Edits?", System.Windows.Forms.MessageBoxButtons.YesNo,
                    System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
            {
                // Yes cancels the move so the user can save. No lets the move go ahead, and the
                // selection handler reloads the controls for the new row.
                e.Cancel = true;
            }
        }


        private void FormConflictResolutionDistributionLists_Shown(object sender, EventArgs e)
        {
            // Save starts disabled even if control setup fired any change handlers.
            buttonSave.Enabled = false;
            // Skip this page if there are no lists selected for restore
            if (!FormChooseDistributionLists.Default.IsAtLeastOneItemSelectedForRestore())
            {
                // With no lists selected for restore the page skips itself by acting as if Next
                // was pressed.
                ButtonNext_Click(this, new EventArgs());
                return;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        private IContainer components;
        private GroupBox grpUpdateBox;
        private TextBox textOverwritePartition;
        private Button buttonSelectItemToOverwrite;
        private Label labelOverwritePartition;
        private TextBox textOverwriteDisplayName;
        private TextBox textOverwriteExtension;
        private Label labelOverwriteDisplayName;
        private Label labelOverwriteExtension;
        private Button buttonSave;
        private Button buttonRefresh;
        private ComboBox comboNewPartition;
        private Label labelNewPartition;
        private TextBox textNewDisplayName;
        private TextBox textNewExtension;
        private Label labelNewDisplayName;
        private Label labelNewExtension;
        private RadioButton radioStateOverwriteExisting;
        private RadioButton radioStateCreateNew;
        private RadioButton radioStateInConflict;
        private CustomDataGridView dataGridView;
        private TextBox textNewAlias;
        private Label label1;

        private void InitializeComponent()
        {
            grpUpdateBox = new GroupBox();
            textNewAlias = new TextBox();
            label1 = new Label();
            textOverwritePartition = new TextBox();
            buttonSelectItemToOverwrite = new Button();
            labelOverwritePartition = new Label();
            textOverwriteDisplayName = new TextBox();
            textOverwriteExtension = new TextBox();
            labelOverwriteDisplayName = new Label();
            labelOverwriteExtension = new Label();
            buttonSave = new Button();
            buttonRefresh = new Button();
            comboNewPartition = new ComboBox();
            labelNewPartition = new Label();
            textNewDisplayName = new TextBox();
            textNewExtension = new TextBox();
            labelNewDisplayName = new Label();
            labelNewExtension = new Label();
            radioStateOverwriteExisting = new RadioButton();
            radioStateCreateNew = new RadioButton();
            radioStateInConflict = new RadioButton();
            dataGridView = new CustomDataGridView();
            grpUpdateBox.SuspendLayout();
            ((ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            // 
            // grpUpdateBox
            // 
            grpUpdateBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            grpUpdateBox.Controls.Add(textNewAlias);
            grpUpdateBox.Controls.Add(label1);
            grpUpdateBox.Controls.Add(textOverwritePartition);
            grpUpdateBox.Controls.Add(buttonSelectItemToOverwrite);
            grpUpdateBox.Controls.Add(labelOverwritePartition);
            grpUpdateBox.Controls.Add(textOverwriteDisplayName);
            grpUpdateBox.Controls.Add(textOverwriteExtension);
            grpUpdateBox.Controls.Add(labelOverwriteDisplayName);
            grpUpdateBox.Controls.Add(labelOverwriteExtension);
            grpUpdateBox.Controls.Add(buttonSave);
            grpUpdateBox.Controls.Add(buttonRefresh);
            grpUpdateBox.Controls.Add(comboNewPartition);
            grpUpdateBox.Controls.Add(labelNewPartition);
            grpUpdateBox.Controls.Add(textNewDisplayName);
            grpUpdateBox.Controls.Add(textNewExtension);
            grpUpdateBox.Controls.Add(labelNewDisplayName);
            grpUpdateBox.Controls.Add(labelNewExtension);
            grpUpdateBox.Controls.Add(radioStateOverwriteExisting);
            grpUpdateBox.Controls.Add(radioStateCreateNew);
            grpUpdateBox.Controls.Add(radioStateInConflict);
            grpUpdateBox.Location = new Point(12, 304);
            grpUpdateBox.Name = "grpUpdateBox";
            grpUpdateBox.Size = new Size(806, 222);
            grpUpdateBox.TabIndex = 87;
            grpUpdateBox.TabStop = false;
            grpUpdateBox.Text = "Update";
            // 
            // textNewAlias
            // 
            textNewAlias.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textNewAlias.Location = new Point(131, 119);
            textNewAlias.MaxLength = 64;
            textNewAlias.Name = "textNewAlias";
            textNewAlias.Size = new Size(196, 20);
            textNewAlias.TabIndex = 97;
            textNewAlias.TextChanged += new EventHandler(TextNewAlias_TextChanged);
            // 
            // label1
            // 
            label1.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            label1.AutoSize = true;
            label1.Location = new Point(93, 122);
            label1.Name = "label1";
            label1.Size = new Size(32, 13);
            label1.TabIndex = 96;
            label1.Text = "Alias:";
            // 
            // textOverwritePartition
            // 
            textOverwritePartition.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textOverwritePartition.Location = new Point(323, 168);
            textOverwritePartition.Name = "textOverwritePartition";
            textOverwritePartition.ReadOnly = true;
            textOverwritePartition.Size = new Size(387, 20);
            textOverwritePartition.TabIndex = 95;
            textOverwritePartition.TabStop = false;
            // 
            // buttonSelectItemToOverwrite
            // 
            buttonSelectItemToOverwrite.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonSelectItemToOverwrite.Image = COBRASImport.Properties.Resources.binoculars_32;
            buttonSelectItemToOverwrite.ImageAlign = ContentAlignment.MiddleRight;
            buttonSelectItemToOverwrite.Location = new Point(716, 171);
            buttonSelectItemToOverwrite.Name = "buttonSelectItemToOverwrite";
            buttonSelectItemToOverwrite.Size = new Size(84, 35);
            buttonSelectItemToOverwrite.TabIndex = 94;
            buttonSelectItemToOverwrite.Text = "Select      ";
            buttonSelectItemToOverwrite.UseVisualStyleBackColor = true;
            buttonSelectItemToOverwrite.Click += new EventHandler(ButtonSelectItemToOverwrite_Click);
            // 
            // labelOverwritePartition
            // 
            labelOverwritePartition.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelOverwritePartition.AutoSize = true;
            labelOverwritePartition.Location = new Point(259, 171);
            labelOverwritePartition.Name = "labelOverwritePartition";
            labelOverwritePartition.Size = new Size(58, 13);
            labelOverwritePartition.TabIndex = 92;
            labelOverwritePartition.Text = "in partition:";
            // 
            // textOverwriteDisplayName
            // 
            textOverwriteDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textOverwriteDisplayName.Location = new Point(131, 195);
            textOverwriteDisplayName.Name = "textOverwriteDisplayName";
            textOverwriteDisplayName.ReadOnly = true;
            textOverwriteDisplayName.Size = new Size(579, 20);
            textOverwriteDisplayName.TabIndex = 91;
            textOverwriteDisplayName.TabStop = false;
            // 
            // textOverwriteExtension
            // 
            textOverwriteExtension.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            textOverwriteExtension.Location = new Point(131, 168);
            textOverwriteExtension.Name = "textOverwriteExtension";
            textOverwriteExtension.ReadOnly = true;
            textOverwriteExtension.Size = new Size(122, 20);
            textOverwriteExtension.TabIndex = 90;
            textOverwriteExtension.TabStop = false;
            // 
            // labelOverwriteDisplayName
            // 
            labelOverwriteDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelOverwriteDisplayName.AutoSize = true;
            labelOverwriteDisplayName.Location = new Point(50, 198);
            labelOverwriteDisplayName.Name = "labelOverwriteDisplayName";
            labelOverwriteDisplayName.Size = new Size(75, 13);
            labelOverwriteDisplayName.TabIndex = 89;
            labelOverwriteDisplayName.Text = "Display Name:";
            // 
            // labelOverwriteExtension
            // 
            labelOverwriteExtension.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelOverwriteExtension.AutoSize = true;
            labelOverwriteExtension.Location = new Point(69, 171);
            labelOverwriteExtension.Name = "labelOverwriteExtension";
            labelOverwriteExtension.Size = new Size(56, 13);
            labelOverwriteExtension.TabIndex = 88;
            labelOverwriteExtension.Text = "Extension:";
            // 
            // buttonSave
            // 
            buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonSave.Enabled = false;
            buttonSave.Image = COBRASImport.Properties.Resources.diskette_32;
            buttonSave.ImageAlign = ContentAlignment.MiddleRight;
            buttonSave.Location = new Point(716, 19);
            buttonSave.Name = "buttonSave";
            buttonSave.Size = new Size(84, 35);
            buttonSave.TabIndex = 87;
            buttonSave.Text = "&Save    ";
            buttonSave.UseVisualStyleBackColor = true;
            buttonSave.Click += new EventHandler(ButtonSave_Click);
            // 
            // buttonRefresh
            // 
            buttonRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonRefresh.Image = COBRASImport.Properties.Resources.refresh_24;
            buttonRefresh.ImageAlign = ContentAlignment.MiddleRight;
            buttonRefresh.Location = new Point(626, 19);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(84, 35);
            buttonRefresh.TabIndex = 86;
            buttonRefresh.Text = "&Refresh   ";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += new EventHandler(ButtonRefresh_Click);
            // 
            // comboNewPartition
            // 
            comboNewPartition.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            comboNewPartition.DropDownStyle = ComboBoxStyle.DropDownList;
            comboNewPartition.FormattingEnabled = true;
            comboNewPartition.Location = new Point(323, 66);
            comboNewPartition.Name = "comboNewPartition";
            comboNewPartition.Size = new Size(387, 21);
            comboNewPartition.TabIndex = 8;
            comboNewPartition.SelectedIndexChanged += new EventHandler(ComboNewPartition_SelectedIndexChanged);
            // 
            // labelNewPartition
            // 
            labelNewPartition.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelNewPartition.AutoSize = true;
            labelNewPartition.Location = new Point(259, 69);
            labelNewPartition.Name = "labelNewPartition";
            labelNewPartition.Size = new Size(58, 13);
            labelNewPartition.TabIndex = 7;
            labelNewPartition.Text = "in partition:";
            // 
            // textNewDisplayName
            // 
            textNewDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textNewDisplayName.Location = new Point(131, 93);
            textNewDisplayName.MaxLength = 64;
            textNewDisplayName.Name = "textNewDisplayName";
            textNewDisplayName.Size = new Size(579, 20);
            textNewDisplayName.TabIndex = 6;
            textNewDisplayName.TextChanged += new EventHandler(TextNewExtension_TextChanged);
            // 
            // textNewExtension
            // 
            textNewExtension.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            textNewExtension.Location = new Point(131, 66);
            textNewExtension.MaxLength = 20;
            textNewExtension.Name = "textNewExtension";
            textNewExtension.Size = new Size(122, 20);
            textNewExtension.TabIndex = 5;
            textNewExtension.TextChanged += new EventHandler(TextNewExtension_TextChanged);
            // 
            // labelNewDisplayName
            // 
            labelNewDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelNewDisplayName.AutoSize = true;
            labelNewDisplayName.Location = new Point(50, 96);
            labelNewDisplayName.Name = "labelNewDisplayName";
            labelNewDisplayName.Size = new Size(75, 13);
            labelNewDisplayName.TabIndex = 4;
            labelNewDisplayName.Text = "Display Name:";
            // 
            // labelNewExtension
            // 
            labelNewExtension.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labelNewExtension.AutoSize = true;
            labelNewExtension.Location = new Point(69, 69);
            labelNewExtension.Name = "labelNewExtension";
            labelNewExtension.Size = new Size(56, 13);
            labelNewExtension.TabIndex = 3;
            labelNewExtension.Text = "Extension:";
            // 
            // radioStateOverwriteExisting
            // 
            radioStateOverwriteExisting.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            radioStateOverwriteExisting.AutoSize = true;
            radioStateOverwriteExisting.Location = new Point(6, 145);
            radioStateOverwriteExisting.Name = "radioStateOverwriteExisting";
            radioStateOverwriteExisting.Size = new Size(309, 17);
            radioStateOverwriteExisting.TabIndex = 2;
            radioStateOverwriteExisting.TabStop = true;
            radioStateOverwriteExisting.Text = "Overwrite an existing distribution list on the voice mail system";
            radioStateOverwriteExisting.UseVisualStyleBackColor = true;
            radioStateOverwriteExisting.CheckedChanged += new EventHandler(RadioStateOverwriteExisting_CheckedChanged);
            // 
            // radioStateCreateNew
            // 
            radioStateCreateNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            radioStateCreateNew.AutoSize = true;
            radioStateCreateNew.Location = new Point(6, 42);
            radioStateCreateNew.Name = "radioStateCreateNew";
            radioStateCreateNew.Size = new Size(170, 17);
            radioStateCreateNew.TabIndex = 1;
            radioStateCreateNew.TabStop = true;
            radioStateCreateNew.Text = "Create as a new distribution list";
            radioStateCreateNew.UseVisualStyleBackColor = true;
            radioStateCreateNew.CheckedChanged += new EventHandler(RadioStateCreateNew_CheckedChanged);
            // 
            // radioStateInConflict
            // 
            radioStateInConflict.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            radioStateInConflict.AutoSize = true;
            radioStateInConflict.Enabled = false;
            radioStateInConflict.Location = new Point(6, 19);
            radioStateInConflict.Name = "radioStateInConflict";
            radioStateInConflict.Size = new Size(195, 17);
            radioStateInConflict.TabIndex = 0;
            radioStateInConflict.TabStop = true;
            radioStateInConflict.Text = "In conflict (must resolve to continue)";
            radioStateInConflict.UseVisualStyleBackColor = true;
            radioStateInConflict.CheckedChanged += new EventHandler(RadioStateInConflict_CheckedChanged);
            // 
            // dataGridView
            // 
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            dataGridView.Location = new Point(12, 119);
            dataGridView.MultiSelect = false;
            dataGridView.Name = "dataGridView";
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dataGridView.ShowEditingIcon = false;
            dataGridView.Size = new Size(806, 179);
            dataGridView.TabIndex = 86;
            dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(DataGridView_CellFormatting);
            dataGridView.RowValidating += new DataGridViewCellCancelEventHandler(DataGridView_RowValidating);
            dataGridView.SelectionChanged += new EventHandler(DataGridView_SelectionChanged);
            // 
            // FormConflictResolutionDistributionLists
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            ClientSize = new Size(830, 584);
            Controls.Add(grpUpdateBox);
            Controls.Add(dataGridView);
            Name = "FormConflictResolutionDistributionLists";
            Text = "ERROR";
            Load += new EventHandler(FormConflictResolutionDistributionLists_Load);
            Shown += new EventHandler(FormConflictResolutionDistributionLists_Shown);
            VisibleChanged += new EventHandler(FormConflictResolutionDistributionLists_VisibleChanged);
            Controls.SetChildIndex(dataGridView, 0);
            Controls.SetChildIndex(grpUpdateBox, 0);
            grpUpdateBox.ResumeLayout(false);
            grpUpdateBox.PerformLayout();
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
        }
    }


}
