/*
 * Builds the wizard page that decides, for each subscriber chosen from a backup, whether it is
 * created new on the destination voice mail server, overwrites an existing user there, or stays in
 * conflict. When the page becomes visible with an empty table, ReloadData fills the partition list
 * and finds the default partition from the chosen subscriber template. It then loads one row per
 * subscriber on a background task behind a splash dialog. The grid is bound to a private DataTable
 * whose columns come from TableColumnNames, and the selection handler, the edit panel and Save all
 * read and write that table. OKToProceed refuses while any row is still in conflict, then writes
 * every row's decision back into the backup database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport.Properties;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormConflictResolutionSubscribers : FrmWizardPageBase
    {
        #region "default instance"

        /// <summary>
        /// Shared page instance, created on first access of Default and set back to null by the
        /// FormClosed handler.
        /// </summary>
        private static FormConflictResolutionSubscribers _defaultInstance;

        public static FormConflictResolutionSubscribers Default
        {
            get
            {
                // Because the close handler clears the field, the next access after a close builds
                // a new form instead of returning the closed one.
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormConflictResolutionSubscribers();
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

        #region "framework stuff"

        public FormConflictResolutionSubscribers()
        {
            InitializeComponent();
            // A minimum scroll size with width 0 and the designed client height gives the page
            // vertical scrolling when it is shorter than its designed height, and no horizontal
            // scrolling.
            AutoScrollMinSize = new Size(0, ClientSize.Height);
        }

        /// <summary>
        /// Turns each table row, in table order, into a mapping from the backup object to its
        /// destination object. Cells are read as text, so a row that creates a new object yields an
        /// empty NewObjectId. IsTemplate is turned back into a bool with ToBool. The table must
        /// already exist, and it is created in the Load handler.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            var lReturnObjects = new List<MappingObjectDetails>();

            foreach (DataRow lRow in _dataTable.Rows)
            {
                var lMapping = new MappingObjectDetails();
                lMapping.OldObjectId = lRow[TableColumnNames.ObjectId.ToString()].ToString();
                lMapping.OldObjectDescription = lRow[TableColumnNames.DisplayName.ToString()].ToString();
                lMapping.OldObjectExtension = lRow[TableColumnNames.DtmfAccessId.ToString()].ToString();
                lMapping.IsTemplate =  lRow[TableColumnNames.IsTemplate.ToString()].ToString().ToBool();
                lMapping.NewObjectId = lRow[TableColumnNames.RemoteObjectId.ToString()].ToString();
                lMapping.NewObjectDescription = lRow[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                lMapping.NewObjectPartitionObjectId = lRow[TableColumnNames.RemotePartitionObjectId.ToString()].ToString();
                lMapping.NewObjectExtension = lRow[TableColumnNames.RemoteDtmfAccessId.ToString()].ToString();
                lReturnObjects.Add(lMapping); 
            }

            return lReturnObjects;
        }

        #endregion

        #region "local data"

        /// <summary>
        /// Result of checking one subscriber against the destination server: nothing found, a clash
        /// or error that needs resolving by hand, or exactly one object that can be overwritten.
        /// </summary>
        private enum MatchType
        {
            NoMatch = 0,
            Conflict = 1,
            FullMatch = 2
        }

        /// <summary>
        /// Decision kept per row in the UserState column. The grid colouring, Save, selection and
        /// OKToProceed all compare it by its name text.
        /// </summary>
        private enum RowState
        {
            Conflict = 1,
            CreateNew = 2,
            OverwriteExisting = 3
        }

        private enum TableColumnNames
        {
            IsTemplate,
            DtmfAccessId,
            DisplayName,
            Alias,
            Status,
            UserState, 
            ObjectId,
            RemoteObjectId,
            RemotePartitionObjectId,
            PartitionObjectId,
            RemoteDisplayName,
            RemoteAlias,
            RemoteDtmfAccessId
        };

        /// <summary>
        /// Backing store for the grid. It is created on Load and cleared and refilled by the
        /// background load. It feeds GetMappings and the final update of the backup database.
        /// </summary>
        private DataTable _dataTable;

        /// <summary>
        /// Backup ObjectId of the row last selected in the grid. It keeps that subscriber out of
        /// its own extension check in ConflictsInAccessDatabase.
        /// </summary>
        private string _currentlySelectedObjectId;
        /// <summary>
        /// Partition of the subscriber template chosen earlier in the wizard. It is used when a
        /// backup subscriber has no partition of its own, and when a row has no remote partition to
        /// show or store.
        /// </summary>
        private string _defaultPartitionObjectId;
        #endregion

        #region "local methods

        /// <summary>
        /// Creates the table on the first call and otherwise clears its rows. It then adds one
        /// column per TableColumnNames name, in declaration order.
        /// </summary>
        private void InitalizeDataTable()
        {
            if (_dataTable == null)
                _dataTable = new DataTable();
            else
                _dataTable.Clear();

            // String comparisons inside the table, used for sorting and filtering, ignore case.
            _dataTable.CaseSensitive = false;

            foreach (string lRowName in Enum.GetNames(typeof(TableColumnNames)))
            {
                // IsTemplate is the only boolean column, so the grid shows it as a check box.
                // Every other column, UserState included, holds text.
                if (lRowName.Equals("IsTemplate"))
                {
                    _dataTable.Columns.Add(lRowName, typeof(bool));
                }
                else
                {
                    _dataTable.Columns.Add(lRowName, typeof(string));
                }
            }
        }

        /// <summary>
        /// Runs after the table is bound, when the grid has generated one column per table column.
        /// It sets header texts, hides the id, remote and state columns, shows Template first,
        /// bolds the headers and sorts by Alias.
        /// </summary>
        private void UpdateGridDisplay()
        {
            //format columns
            dataGridView.Columns[TableColumnNames.DtmfAccessId.ToString()].HeaderText = "Extension";
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Display Name";
            dataGridView.Columns[TableColumnNames.Status.ToString()].HeaderText = "Status";
            dataGridView.Columns[TableColumnNames.IsTemplate.ToString()].HeaderText = "Template";
            dataGridView.Columns[TableColumnNames.IsTemplate.ToString()].SortMode = DataGridViewColumnSortMode.Automatic;
            // DisplayIndex only moves where the column appears. CellFormatting tests e.ColumnIndex
            // == 0, which is this column's Index because IsTemplate is the first table column.
            dataGridView.Columns[TableColumnNames.IsTemplate.ToString()].DisplayIndex = 0;
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemotePartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.PartitionObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteDtmfAccessId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteAlias.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.UserState.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;

            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

            // Sorting the bound grid orders the view and not _dataTable.Rows, so a grid position
            // and a table position can name different rows. Save therefore edits through the row's
            // DataRowView.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.Alias.ToString()], System.ComponentModel.ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        /// <summary>
        /// Rebuilds the grid. It unbinds the grid, fills the partition combo, reads the default
        /// partition from the chosen template, loads rows behind a splash dialog, then rebinds and
        /// formats. If either lookup fails, it logs and returns with the grid left unbound and the
        /// combo as filled so far.
        /// </summary>
        private void ReloadData()
        {
            // The grid stays unbound while another thread clears and refills the table, and is
            // rebound only after the load has finished.
            dataGridView.DataSource = null;

            // In the two tenant restore modes, the combo lists only partitions whose ObjectId is
            // in the list text returned by GetQureyForTenantPartition, which is appended after
            // "ObjectId IN". An empty list logs an error and stops the reload.
            if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || 
                GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                string lSqlQureyStringPartitionsList = string.Empty;
                lSqlQureyStringPartitionsList = GlobalItems.GetQureyForTenantPartition();
                if (string.IsNullOrEmpty(lSqlQureyStringPartitionsList))
                {
                    Logger.Log("(error) empty sql query returned by GetQureyForTenantPartition in ReloadData on FormConflictResolutionSubscribers.cs. Please don't continue.",
                        true, true);
                    return;
                }
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewPartition,
                        "vw_partition", "Name", "ObjectId", false, "ObjectId IN " + lSqlQureyStringPartitionsList);
            }
            else
            {
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillComboBoxWithObjects(comboNewPartition,
                        "vw_partition", "Name", "ObjectId", true);
            }

            // The default partition is the one of the subscriber template chosen on the template
            // page, read from the destination server by that template's ObjectId.
            string lDefaultTemplateId = FormChooseTemplates.Default.GetSubscriberTemplateObjectId;
            _defaultPartitionObjectId =
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
                    "SELECT PartitionObjectID FROM vw_subscriberTemplate WHERE ObjectId=?", false, "",
                    lDefaultTemplateId);

            if (string.IsNullOrEmpty(_defaultPartitionObjectId))
            {
                Logger.Log(
                    "no data found fetching default partition for new user creation in ReloadData on FormConflictResolutionSubscribers.cs",
                    true, true);
                return;
            }

            // The splash's Shown handler starts the load on a pool task and pumps messages every
            // 50 ms until the task ends, so the splash keeps repainting its label. It then closes
            // the splash, which ends ShowDialog below.
            var lSplash = new FrmSplashScreen();
            lSplash.Shown += delegate
            {
                Task lThread = Task.Factory.StartNew(delegate
                {
                    BackgroundLoadData(_defaultPartitionObjectId, lSplash);
                });

                while (lThread.Wait(50) == false)
                    Application.DoEvents();

                lSplash.Close();
            };
            // ShowDialog blocks here until the Shown handler closes the splash. Only then is the
            // filled table bound to the grid.
            lSplash.ShowDialog(this);


            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Runs on the background task. It clears the table and adds one row per subscriber
        /// selected on the choose-subscribers page, setting the splash label to a running count
        /// (User #1, User #2, ...). For each subscriber, the backup partition is mapped to its new
        /// partition and the destination server is checked. AddUserToGrid then stores the result.
        /// </summary>
        private void BackgroundLoadData(string pPartitionObjectId, FrmSplashScreen pSplash)
        {
            int lUserCount = 0;
            string lStrError;
            string lConnectionDisplayName;
            string lConnectionExtension;
            string lConnectionObjectId;
            string lConnectionAlias;
            string lConnectionPartitionObjectId;

            _dataTable.Clear();
            foreach (UserObjectDetails lDetails in FormChooseSubscribers.Default.GetSelectedUsers())
            {
                ++lUserCount;
                pSplash.SplashLabelText = "User #" + lUserCount.ToString();
                // Partition recorded for the subscriber in the backup. If it is empty, nothing was
                // recorded and the default partition passed in is used.
                string lObjectPartitionObjectId = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(
                    "SELECT PartitionObjectID FROM Subscribers WHERE ObjectId=?", true, "", lDetails.ObjectId);
                if (string.IsNullOrEmpty(lObjectPartitionObjectId))
                {
                    lObjectPartitionObjectId = pPartitionObjectId;
                }
                else
                {
                    string lNewPartitionObjectId;
                    // Looks up the new id of the backup partition. If no mapping is found, the
                    // default partition is used instead.
                    if (DirectoryBackupDatabaseFunctions.GetNewObjectId(lObjectPartitionObjectId,
                        UnityObjectType.Partition, out lNewPartitionObjectId, true))
                    {
                        lObjectPartitionObjectId = lNewPartitionObjectId;
                    }
                    else
                    {
                        lObjectPartitionObjectId = pPartitionObjectId;
                    }
                }

                // The target check uses the per-user partition resolved just above.
                MatchType lMatchType = ConflictsInConnectionDatabase(lDetails.DisplayName, lDetails.Extension, lDetails.Alias,
                    lObjectPartitionObjectId, lDetails.IsTemplate, out lStrError, out lConnectionObjectId, out lConnectionDisplayName,
                    out lConnectionExtension, out lConnectionAlias, out lConnectionPartitionObjectId);

                // When the server returns a matching or clashing object, that object's partition
                // replaces the resolved one, so an overwrite row targets the existing object's
                // partition. Errors and alias or extension clashes return an empty partition, and
                // AddUserToGrid then falls back to the default partition.
                if (lMatchType != MatchType.NoMatch)
                    lObjectPartitionObjectId = lConnectionPartitionObjectId;

                AddUserToGrid(lDetails.ObjectId, lDetails.Extension, lDetails.DisplayName, lDetails.Alias, lDetails.IsTemplate
                    ,lConnectionObjectId, lConnectionDisplayName, lConnectionExtension, lConnectionAlias, lObjectPartitionObjectId, lStrError, lMatchType);
            }
        }

        /// <summary>
        /// Checks one name, alias and extension against the destination server. A lookup by alias
        /// (and by extension too, for users) that returns exactly one row gives FullMatch and fills
        /// the out values from that row. Otherwise, any user with the alias, or the extension
        /// already taken in the partition, gives Conflict. If none of these applies the result is
        /// NoMatch. Every out value starts empty, so a caller gets empty strings wherever nothing
        /// was found.
        /// </summary>
        private FormConflictResolutionSubscribers.MatchType ConflictsInConnectionDatabase(string pName, string pDtmfAccessId, string pAlias, string pPartitionObjectId, bool pIsTemplate,
            out string pMatchDescription, out string pOverwriteObjectId,
            out string pOverwriteDisplayName, out string pOverwriteExtension, out string pOverwriteAlias,
            out string pOverwritePartition)
        {
            pOverwriteObjectId = "";
            pOverwriteDisplayName = "";
            pOverwriteAlias = "";
            pOverwriteExtension = "";
            pOverwritePartition = "";
            pMatchDescription = "";
            
            try
            {
                DbFetchResult lRes;
                string lSql;
                DataTable lDbResults;
                // Templates have no extension, so only the alias is matched. An empty DTMFAccessId
                // column is selected so the result has the same shape as the user query.
                if (pIsTemplate)
                {
                    lSql =
                        "Select ObjectId, DisplayName, Alias, '' as DTMFAccessId, PartitionObjectID from vw_SubscriberTemplate WHERE fn_tolower(alias)=?";
                    // The alias is lowercased here and fn_tolower is applied on the server side,
                    // so the match ignores case: "ABC" finds a stored "abc".
                    lRes = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(lSql, out lDbResults, false,
                        pAlias.ToLower());
                }
                else
                {
                    lSql =
                        "Select ObjectId, DisplayName, Alias, DTMFAccessId, PartitionObjectID from vw_Subscriber WHERE fn_tolower(alias)=? and DTMFAccessID=?";
                    lRes = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(lSql, out lDbResults, false,
                        pAlias.ToLower(), pDtmfAccessId);
                }
                
                // A failed query counts as a conflict, so the row cannot pass OKToProceed until it
                // is resolved by hand.
                if (!lRes.Successful)
                {
                    pMatchDescription =
                        $"(error) checking for name conflict in ConflictsInConnectionDatabase on FormConflcitResoltionSubscribers.cs.User name={pName}, error={lRes}";
                    Logger.Log(pMatchDescription, true, true);
                    return MatchType.Conflict;
                }
                // Exactly one matching row is an overwrite candidate. Zero rows, or several, fall
                // through to the separate alias and extension checks below.
                if (lDbResults.Rows.Count == 1)
                {
                    pOverwriteExtension = lDbResults.Rows[0]["DTMFAccessId"].ToString();
                    pOverwriteDisplayName = lDbResults.Rows[0]["DisplayName"].ToString();
                    pOverwriteObjectId = lDbResults.Rows[0]["ObjectId"].ToString();
                    pOverwriteAlias = lDbResults.Rows[0]["Alias"].ToString();
                    pOverwritePartition = lDbResults.Rows[0]["PartitionObjectId"].ToString();
                    // In the tenant restore modes, an object found in a partition other than the
                    // resolved one is reported as a conflict, not overwritten. For example, if
                    // partition A is resolved and the match lives in B, the result is Conflict
                    // with pOverwritePartition still set to B.
                    if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem ||
                        GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
                    {
                        if (!pOverwritePartition.Equals(pPartitionObjectId))
                        {
                            pMatchDescription =
                                $"Alias of a subscriber {pOverwriteAlias} and extension {pOverwriteExtension} conflict";
                            return MatchType.Conflict;
                        }
                    }

                    // A FullMatch leaves pMatchDescription empty, so the row's status reads just
                    // "[OVERWRITE] ".
                    return MatchType.FullMatch;
                }
                    
                // Any user with the same alias, ignoring case, is a clash even when its extension
                // differs from the one being restored. The alias is passed through QuerySafe
                // before it is lowercased.
                lSql = "Select DisplayName from vw_user WHERE fn_tolower(Alias)=?";
                string lTestString = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(
                    lSql, true, "", StringExtensions.QuerySafe(pAlias).ToLower());
                if (lTestString.Length > 0)
                {
                    pMatchDescription = "Alias of a subscriber: " + lTestString;
                    return MatchType.Conflict;
                }


                // ExtensionExists puts text about the owner of the extension in the partition into
                // pMatchDescription, and that text is prefixed here for the status column.
                if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.ExtensionExists(pDtmfAccessId,
                    pPartitionObjectId, out pMatchDescription))
                {
                    pMatchDescription = "extension of " + pMatchDescription;
                    return MatchType.Conflict;
                }
            }
            catch (Exception lException)
            {
                // An exception is written to the console and logged, and is reported as a
                // conflict so the row has to be resolved by hand.
                Console.WriteLine(lException);
                pMatchDescription =
                    $"(error) checking for name conflict in ConflictsInConnectionDatabase on FormConflcitResoltionSubscribers.cs.User name={pName}, error={lException.Message}";
                Logger.Log(pMatchDescription, true, true);
                return MatchType.Conflict;
            }
            
                
            // Reached only when no lookup matched and none of the checks threw. The caller marks
            // the row "[CREATE NEW]".
            return MatchType.NoMatch;
        }

        /// <summary>
        /// Checks an edited extension and alias against other objects already marked Selected for
        /// restore in the backup database. The order is: non-primary call handlers, other
        /// subscribers, interview handlers, name lookup handlers and distribution lists, each for
        /// the extension in the target partition; then other subscribers for the alias. The first
        /// hit sets a long and a short message and returns true.
        /// </summary>
        private bool ConflictsInAccessDatabase(string pExtension, string pPartitionObjectId, string pAlias, string pExcludeObjectId, out string strError,  out string strShortError)
        {
            strError = "";
            strShortError = "";

            // IsPrimary=0 limits this check to call handlers that are not primary ones.
            string lSql =
                "SELECT TextName FROM CallHandlers WHERE Selected=true AND IsPrimary=0 AND DTMFAccessID=? AND NewPartitionObjectID=?";
            string lDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(lSql, true, "",
                    pExtension, pPartitionObjectId);

            if (lDisplayName.Length > 0)
            {
                strError =
                    "The extension number conflicts with a call handler set to be restored from backup into the selected partition - display name =" +
                    lDisplayName;
                strShortError = "Extension, call handler: " + lDisplayName;
                return true;
            }

            // This query excludes _currentlySelectedObjectId, while the alias query further down
            // excludes pExcludeObjectId. The one caller passes the same value for both.
            lSql =
                "SELECT DisplayName FROM Subscribers WHERE Selected=true AND ObjectId <> ? AND DTMFAccessID=? AND NewPartitionObjectID=?";
            lDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(lSql, true, "",
                    _currentlySelectedObjectId, pExtension, pPartitionObjectId);

            if (lDisplayName.Length > 0)
            {
                strError =
                    "The extension number conflicts with a subscriber set to be restored from backup into the selected partition - display name =" +
                    lDisplayName;
                strShortError = "Extension, subscriber: " + lDisplayName;
                return true;
            }

            lSql =
                "SELECT DisplayName FROM Interviewers WHERE Selected=true AND DTMFAccessID=? AND NewPartitionObjectID=?";
            lDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(lSql, true, "", pExtension,
                    pPartitionObjectId);

            if (lDisplayName.Length > 0)
            {
                strError =
                    "The extension number conflicts with an interview handler set to be restored from backup into the selected partition - display name =" +
                    lDisplayName;
                strShortError = "Extension, interviewer: " + lDisplayName;
                return true;
            }

            lSql =
                "SELECT DisplayName FROM NameLookupHandlers WHERE Selected=true AND DTMFAccessID=? AND NewPartitionObjectID=?";
            lDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(lSql, true, "", pExtension,
                    pPartitionObjectId);

            if (lDisplayName.Length > 0)
            {
                strError =
                    "The extension number conflicts with a name lookup handler set to be restored from backup into the selected partition - display name =" +
                    lDisplayName;
                strShortError = "Extension, name lookup handler: " + lDisplayName;
                return true;
            }

            lSql = "SELECT DisplayName FROM PublicDistributionLists WHERE Selected=true AND DTMFAccessID=? AND NewPartitionObjectID=?";
            lDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(lSql, true, "", pExtension,
                    pPartitionObjectId);

            if (lDisplayName.Length > 0)
            {
                strError =
                    "The extension number conflicts with a distribution list set to be restored from backup into the selected partition - display name =" +
                    lDisplayName;
                strShortError = "Extension, distribution list: " + lDisplayName;
                return true;
            }

            // The alias is compared with "=" here, unlike the lowercased comparisons made against
            // the destination server.
            lSql =
                "SELECT DisplayName FROM Subscribers WHERE Selected=true AND ObjectId <> ? AND Alias=?";
            lDisplayName = DirectoryBackupDatabaseFunctions.GetSingleValueFromQuery(lSql, true, "",
                    pExcludeObjectId, pAlias);

            if (lDisplayName.Length > 0)
            {
                strError = "The alias conflicts with another user set to be restored from backup";
                strShortError = "Alias of another user set to be restored";
                return true;
            }

            return false;
        }

        /// <summary>
        /// Appends one row for a backup subscriber with its destination details and maps the match
        /// result to a state and status text. NoMatch becomes CreateNew with "[CREATE NEW]",
        /// Conflict becomes "[CONFLICT] " plus the reason, and FullMatch becomes OverwriteExisting
        /// with "[OVERWRITE] " plus the description. Any exception is logged, and the debugger
        /// breaks if one is attached.
        /// </summary>
        private void AddUserToGrid(string pObjectId, string pDtmfAccessId, string pName, string pAlias, bool pIsTemplate, 
            string pConnectionObjectId, string pConnectionDisplayName, string pConnectionExtension, string pConnectionAlias, 
            string pConnectionPartitionObjectId, string pOverwriteDescription, FormConflictResolutionSubscribers.MatchType pMatchType)
        {
            try
            {
                // An empty partition falls back to the template's default, so each row written
                // here has a target partition.
                if (pConnectionPartitionObjectId.Length == 0)
                    pConnectionPartitionObjectId = _defaultPartitionObjectId;

                // Rows.Add() with no values appends a blank row, which is then filled one cell at
                // a time.
                DataRow lRow = _dataTable.Rows.Add();

                lRow[TableColumnNames.DisplayName.ToString()] = pName;
                lRow[TableColumnNames.DtmfAccessId.ToString()] = pDtmfAccessId;
                
                lRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
                lRow[TableColumnNames.Alias.ToString()] = pAlias;
                lRow[TableColumnNames.IsTemplate.ToString()] = pIsTemplate;
                lRow[TableColumnNames.RemoteObjectId.ToString()] = pConnectionObjectId;
                lRow[TableColumnNames.RemoteDisplayName.ToString()] = pConnectionDisplayName;
                lRow[TableColumnNames.RemoteDtmfAccessId.ToString()] = pConnectionExtension;
                lRow[TableColumnNames.RemoteAlias.ToString()] = pConnectionAlias;
                lRow[TableColumnNames.RemotePartitionObjectId.ToString()] = pConnectionPartitionObjectId;

                if (pMatchType == MatchType.NoMatch)
                {
                    // The enum goes into a text column, so it is later read back by name, for
                    // example "CreateNew".
                    lRow[TableColumnNames.UserState.ToString()] = RowState.CreateNew;
                    lRow[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                }
                else if (pMatchType == MatchType.Conflict)
                {
                    lRow[TableColumnNames.UserState.ToString()] = RowState.Conflict;
                    lRow[TableColumnNames.Status.ToString()] = "[CONFLICT] " + pOverwriteDescription;
                }
                else
                {
                    lRow[TableColumnNames.UserState.ToString()] = RowState.OverwriteExisting;
                    lRow[TableColumnNames.Status.ToString()] = "[OVERWRITE] " + pOverwriteDescription;
                }
            }
            catch (Exception lException)
            {
                Logger.Log(
                    "(error) adding user to grid, name=" + pName + ", Name=" + pName + "\r\nerror=" + lException.Message,
                    true, true);
                if (System.Diagnostics.Debugger.IsAttached)
                    System.Diagnostics.Debugger.Break();
            }
        }

        #endregion

        #region "Events"

        /// <summary>
        /// Load only builds the empty table. Rows are loaded when the page becomes visible.
        /// </summary>
        private void FormConflictResolutionSubscribers_Load(object pSender, EventArgs pEventArgs)
        {
            Logger.Log("Entering FormConflictResolutionSubscribers", true, true);
            InitalizeDataTable();
        }

        /// <summary>
        /// Wizard gate for moving on. It settles unsaved edits and blocks while any row is still in
        /// conflict. It then rewrites the subscriber records in the backup database behind a splash
        /// dialog and returns true.
        /// </summary>
        public override bool OKToProceed()
        {
            // An enabled Save button means the edit fields have changed since the last selection
            // or save. Yes runs Save and stays on the page if Save is still enabled afterwards,
            // meaning validation or a conflict stopped it. No reloads the fields from the selected
            // row, dropping the edits.
            if (buttonSave.Enabled)
            {
                if (MessageBox.Show(
                    "There are unsaved edits - press 'NO' to discard the changes and move to the next page or press 'YES' to save the changes first",
                    "Save Pending Changes?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                {
                    ButtonSave_Click(this, new EventArgs());
                    if (buttonSave.Enabled)
                        return false;
                }
                else
                {
                    DataGridView_SelectionChanged(this, new EventArgs());
                    buttonSave.Enabled = false;
                }
            }

            // Rows are scanned in grid order, which is sorted. The first conflict found becomes
            // the current cell, so the user lands on it.
            foreach (DataGridViewRow lRow in dataGridView.Rows)
            {
                if (lRow.Cells[TableColumnNames.UserState.ToString()].Value.ToString().Equals(RowState.Conflict.ToString()))
                {
                    dataGridView.CurrentCell = lRow.Cells[0];
                    MessageBox.Show("You must resolve all conflicts before proceeding");
                    return false;
                }
            }

            // Same splash and message-pump pattern as ReloadData. The wait cursor stays on until
            // the update task ends.
            var lSplash = new FrmSplashScreen();
            lSplash.SplashLabelText = "Updating Data";
            UseWaitCursor = true;
            lSplash.Shown += delegate
            {
                Task lThread = Task.Factory.StartNew(delegate
                {
                    BackgroundUpdateOfBackupDb();
                });

                while (lThread.Wait(50) == false)
                    Application.DoEvents();

                lSplash.Close();
                UseWaitCursor = false;
            };
            lSplash.ShowDialog(this);

            return true;
        }

        /// <summary>
        /// First clears the new flag on every subscriber in the backup, then writes each row's
        /// decision. CreateNew rows get new=true, all other rows get new=false with their remote
        /// object id. Backup subscribers that have no row keep new=false.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE Subscribers SET new=false");
            foreach (DataRow lRow in _dataTable.Rows)
            {
                bool lCreateAsNew = lRow[TableColumnNames.UserState.ToString()].ToString()
                    .Equals(RowState.CreateNew.ToString());

                UpdateBackupDataRecord(lRow[TableColumnNames.ObjectId.ToString()].ToString(),
                    lRow[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    lRow[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(),
                    lRow[TableColumnNames.DtmfAccessId.ToString()].ToString(),
                    lRow[TableColumnNames.DisplayName.ToString()].ToString(),
                    lRow[TableColumnNames.Alias.ToString()].ToString(), lCreateAsNew,
                    lRow[TableColumnNames.IsTemplate.ToString()].ToString().ToBool());
            }

            return;
        }

        /// <summary>
        /// Writes the chosen target into the backup's subscriber record, then points that
        /// subscriber's primary call handler at the destination user's call handler. Templates
        /// leave DTMFAccessId untouched. If the subscriber update fails, the handler step is
        /// skipped.
        /// </summary>
        private void UpdateBackupDataRecord(string pMdbObjectId, string pCxnObjectId, string pNewPartitionObjectId,
            string pDtmfAccessId, string pDisplayName, string pAlias, bool pCreateAsNew, bool pIsTemplate)
        {
            bool lResult;
            string lSql;
            if (pIsTemplate)
            {
                lSql =
                    "UPDATE Subscribers SET new=?, NewObjectId=?, NewPartitionObjectID=?, DisplayName=?, Alias=? WHERE ObjectId=?";
                lResult = DirectoryBackupDatabaseFunctions.ExecuteNonQuery(lSql, pCreateAsNew, pCxnObjectId,
                    pNewPartitionObjectId, pDisplayName, pAlias, pMdbObjectId);
            }
            else
            {
                lSql =
                    "UPDATE Subscribers SET new=?, NewObjectId=?, NewPartitionObjectID=?, DTMFAccessId=?, DisplayName=?, Alias=? WHERE ObjectId=?";
                lResult = DirectoryBackupDatabaseFunctions.ExecuteNonQuery(lSql, pCreateAsNew, pCxnObjectId,
                    pNewPartitionObjectId, pDtmfAccessId, pDisplayName, pAlias, pMdbObjectId);
            }
            if (!lResult)
            {
                Logger.Log(
                    "(error) updating the MDB backup file for user info in UpdateBackupDataRecord on FormConflictResolutionSubscribers.cs",
                    true, true);
                return;
            }

            // The destination user's call handler id is read from the server by the destination
            // ObjectId passed in.
            lSql = "SELECT CallHandlerObjectId from vw_subscriber WHERE ObjectId=?";
            string lCallHandlerObjectId =
                GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(lSql, true, "",
                    pCxnObjectId);

            // Sets NewObjectId on the backup's primary handlers (IsPrimary <> 0) whose
            // RecipientObjectId is the backup subscriber.
            lSql = "UPDATE CallHandlers SET NewObjectId=? WHERE IsPrimary <> 0 AND RecipientObjectId=?";
            if (!DirectoryBackupDatabaseFunctions.ExecuteNonQuery(lSql, lCallHandlerObjectId, pMdbObjectId))
            {
                Logger.Log(
                    "(error) updating the MDB backup file for handler info in UpdateBackupDataRecord on FormConflictResolutionSubscribers.cs",
                    true, true);
                return;
            }
        }

        /// <summary>
        /// Going back clears the rows, so VisibleChanged reloads the page on return instead of
        /// keeping the old rows.
        /// </summary>
        public override void ButtonPrevious_Click(object pSender, EventArgs pEventArgs)
        {
            _dataTable.Clear();
            base.ButtonPrevious_Click(pSender, pEventArgs);
        }

        /// <summary>
        /// Validates the edit fields and rejects clashes with other restore objects and with the
        /// destination server. On success it stores the row as CreateNew and writes it straight
        /// into the backup database. Any failure shows a message and leaves Save enabled.
        /// </summary>
        private void ButtonSave_Click(object pSender, EventArgs pEventArgs)
        {
            // The data row is taken once and written in one edit: a changed name re-sorts the
            // grid, and CurrentRow then names another row.
            var row = ((DataRowView)dataGridView.CurrentRow.DataBoundItem).Row;
            // Writing the trimmed text back fires TextChanged, which keeps Save enabled.
            textNewDisplayName.Text = textNewDisplayName.Text.Trim();
            if (string.IsNullOrEmpty(textNewDisplayName.Text))
            {
                MessageBox.Show("Name cannot be blank");
                return;
            }

            // The alias is trimmed only for this test; the untrimmed text is what gets checked and
            // stored.
            if (string.IsNullOrEmpty(textNewAlias.Text.Trim()))
            {
                MessageBox.Show("Alias cannot be blank");
                return;
            }

            textNewExtension.Text = textNewExtension.Text.Trim();
            // Templates may have no extension; users must have one.
            if (!checkIsTemplate.Checked && string.IsNullOrEmpty(textNewExtension.Text))
            {
                MessageBox.Show("Extension cannot be blank");
                return;
            }

            // One leading "+" is dropped before the digit test: "+4420" passes, while "44-20" and
            // "++1" fail. An empty extension, allowed for templates, has no characters and passes.
            string lTestNumber = textNewExtension.Text;
            if (!string.IsNullOrEmpty(lTestNumber) && lTestNumber.Substring(0, 1) == "+")
            {
                lTestNumber = lTestNumber.Remove(0, 1);
            }
            if (lTestNumber.Any(pChar => !Char.IsDigit(pChar)))
            {
                MessageBox.Show("Only numbers or leading '+' allowed for extensions");
                return;
            }

            // Id of the partition currently chosen in the combo, used both for the checks and as
            // the row's new partition.
            string lPartitionObjectId = ConnectionAdoNetDatabaseFunctions.GetIdFromCurrentComboBoxItem(comboNewPartition);

            string lMatchDescription;
            string lShortMatchDescription;
            //First check against the access database's call handlers and other users...
            if (
                ConflictsInAccessDatabase(textNewExtension.Text, lPartitionObjectId, textNewAlias.Text,
                    _currentlySelectedObjectId, out lMatchDescription, out lShortMatchDescription))
            {
                MessageBox.Show("The alias or extension conflict with another object set to be restored:" +
                                lMatchDescription);
                return;
            }

            //...then check aginst the rest of the objects in the destination voice mail box
            string lConnectionObjectId;
            string lOverwriteDisplayName;
            string lOverwriteExtension;
            string lOverwriteAlias;
            string lOverwritePartition;

            // The template flag is reset from the stored row, so the server check always uses the
            // row's real type.
            checkIsTemplate.Checked =
                row[TableColumnNames.IsTemplate.ToString()].ToString()
                    .ToBool();
            // Only NoMatch lets the edit through. A FullMatch is refused too, so an existing
            // object can be targeted only through the overwrite Select button.
            if (ConflictsInConnectionDatabase(textNewDisplayName.Text, textNewExtension.Text, textNewAlias.Text,
                lPartitionObjectId, checkIsTemplate.Checked, out lMatchDescription, out lConnectionObjectId, out lOverwriteDisplayName,
                out lOverwriteExtension, out lOverwriteAlias, out lOverwritePartition) == MatchType.NoMatch)
            {
                row.BeginEdit();
                // The remote fields are cleared so the row no longer points at any server object.
                row[TableColumnNames.RemoteObjectId.ToString()] = "";
                row[TableColumnNames.RemoteDisplayName.ToString()] = "";
                row[TableColumnNames.RemoteDtmfAccessId.ToString()] = "";
                row[TableColumnNames.RemoteAlias.ToString()] = "";
                row[TableColumnNames.DisplayName.ToString()] = textNewDisplayName.Text;
                row[TableColumnNames.DtmfAccessId.ToString()] = textNewExtension.Text;
                row[TableColumnNames.Alias.ToString()] = textNewAlias.Text;
                row[TableColumnNames.RemotePartitionObjectId.ToString()] = lPartitionObjectId;
                row[TableColumnNames.Status.ToString()] = "[CREATE NEW]";
                row[TableColumnNames.UserState.ToString()] = RowState.CreateNew;
                row.EndEdit();
                // Disabling Save here is repeated by the selection refresh below, after it has
                // refilled the fields.
                buttonSave.Enabled = false;

                // Reloads the edit panel from the stored row, for example moving the radio from In
                // conflict to Create new.
                DataGridView_SelectionChanged(this, new EventArgs());

                // Writes this row at once with new=true and no destination id. OKToProceed
                // rewrites every row again later.
                UpdateBackupDataRecord(row[TableColumnNames.ObjectId.ToString()].ToString(), "", row[TableColumnNames.RemotePartitionObjectId.ToString()].ToString(), row[TableColumnNames.DtmfAccessId.ToString()].ToString(), row[TableColumnNames.DisplayName.ToString()].ToString(), row[TableColumnNames.Alias.ToString()].ToString(), true, row[TableColumnNames.IsTemplate.ToString()].ToString().ToBool());
            }
            else
            {
                MessageBox.Show("The name, alias or extension conflict with another object in the system:" +
                                lMatchDescription);
            }

            return;
        }

        /// <summary>
        /// Loads the edit panel from the selected row. Conflict and CreateNew rows show their own
        /// values and partition, while OverwriteExisting rows show the target object's values.
        /// Filling the text boxes fires TextChanged, which enables Save, so Save is turned off
        /// again at the end.
        /// </summary>
        private void DataGridView_SelectionChanged(object pSender, EventArgs pEventArgs)
        {
            // No selection, or an unbound grid during a reload, leaves the panel as it is.
            if (dataGridView.SelectedRows.Count < 1)
                return;
            if (dataGridView.DataSource == null)
                return;

            buttonSave.Enabled = false;

            var lRow = dataGridView.SelectedRows[0];
            // Recorded for the self-exclusion in ConflictsInAccessDatabase when this row is saved.
            _currentlySelectedObjectId = lRow.Cells[TableColumnNames.ObjectId.ToString()].Value.ToString();

            checkIsTemplate.Checked = lRow.Cells[TableColumnNames.IsTemplate.ToString()].Value.ToString().ToBool();
            string lCurrentUserStateName = lRow.Cells[TableColumnNames.UserState.ToString()].Value.ToString();
            RowState lCurrentUserState;

            // The state is stored as its name. Ignore-case parsing turns "CreateNew" back into
            // RowState.CreateNew, and any other text is logged and the panel is left unchanged.
            if (!Enum.TryParse(lCurrentUserStateName, true, out lCurrentUserState))
            {
                Logger.Log(
                    "(error) parsing user state in dataGridView_SelectionChanged on FormConflictResolutionUsers.cs:" +
                    lCurrentUserStateName, true, true);
                return;
            }

            if (lCurrentUserState == RowState.Conflict || lCurrentUserState == RowState.CreateNew)
            {
                if (lCurrentUserState == RowState.Conflict)
                    radioStateInConflict.Checked = true;
                else
                    radioStateCreateNew.Checked = true;

                textNewDisplayName.Text =
                    lRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                textNewExtension.Text =
                    lRow.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();
                textNewAlias.Text = lRow.Cells[TableColumnNames.Alias.ToString()].Value.ToString();
                string lObjectPartitionObjectId =
                    lRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString();
                // A row without a remote partition shows the template's default partition in the
                // combo.
                if (string.IsNullOrEmpty(lObjectPartitionObjectId))
                    lObjectPartitionObjectId = _defaultPartitionObjectId;
                ConnectionAdoNetDatabaseFunctions.SetSelectedComboBoxItemById(comboNewPartition, lObjectPartitionObjectId);

                textOverwriteDisplayName.Text = "";
                textOverwriteExtension.Text = "";
                textOverwritePartition.Text = "";
                textOverwriteAlias.Text = "";
            }
            else if (lCurrentUserState == RowState.OverwriteExisting)
            {
                radioStateOverwriteExisting.Checked = true;
                textOverwriteDisplayName.Text = lRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
                textOverwriteExtension.Text = lRow.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value.ToString();
                textOverwriteAlias.Text = lRow.Cells[TableColumnNames.RemoteAlias.ToString()].Value.ToString();
                // The target partition is shown by its combo display name, looked up from the
                // stored id.
                textOverwritePartition.Text =
                    ConnectionAdoNetDatabaseFunctions.GetComboBoxDisplayNameByItemId(comboNewPartition, 
                        lRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value.ToString());

                textNewDisplayName.Text = "";
                textNewExtension.Text = "";
                textNewAlias.Text = "";
            }
            else
            {
                Logger.Log(
                    "(error) invalid user state encountered in dataGridView_SelectionChanged on FormConflictResolutionUsers.cs:" +
                    lCurrentUserStateName, true, true);
                return;
            }

            // The extension is editable only for create-new rows that are not templates.
            textNewExtension.Enabled = radioStateCreateNew.Checked & !checkIsTemplate.Checked;
            buttonSave.Enabled = false;

            return;
        }

        /// <summary>
        /// Loads only when the page is shown with an empty table and at least one subscriber
        /// selected. Coming back to a page that still has rows keeps the user's edits.
        /// </summary>
        private void FormConflictResolutionSubscribers_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;

            if (_dataTable.Rows.Count > 0)
                return;

            if (!FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore()) 
                return;

            ReloadData();
        }

        /// <summary>
        /// Colours a whole row by its state when its first column (IsTemplate, by index) is
        /// formatted: Conflict is tomato, OverwriteExisting is yellow, and anything else is green.
        /// Exceptions are written only to the console.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0)
                {
                    DataGridViewRow lRow = dataGridView.Rows[e.RowIndex];
                    if (lRow.Cells[TableColumnNames.UserState.ToString()].Value.ToString()
                        .Equals(RowState.Conflict.ToString()))
                    {
                        lRow.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else if (
                        lRow.Cells[TableColumnNames.UserState.ToString()].Value.ToString()
                            .Equals(RowState.OverwriteExisting.ToString()))
                    {
                        lRow.DefaultCellStyle.BackColor = Color.Yellow;
                    }
                    else
                    {
                        lRow.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception lException)
            {
                Console.WriteLine(lException);
            }
        }

        /// <summary>
        /// Refresh discards every edit and reloads from both databases.
        /// </summary>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Enables the edit fields only for Create new, and the Select button only for Overwrite.
        /// Choosing Create new refills the fields from the current row, replacing any typed values;
        /// through TextChanged, this enables Save.
        /// </summary>
        private void UpdateObjectInputControls()
        {
            textNewDisplayName.Enabled = radioStateCreateNew.Checked;
            textNewExtension.Enabled = radioStateCreateNew.Checked & !checkIsTemplate.Checked;
            textNewAlias.Enabled = radioStateCreateNew.Checked;
            comboNewPartition.Enabled = radioStateCreateNew.Checked;

            buttonSelectItemToOverwrite.Enabled = radioStateOverwriteExisting.Checked;

            if (radioStateCreateNew.Checked)
            {
                if (dataGridView.CurrentRow == null)
                    return;
                textNewAlias.Text = dataGridView.CurrentRow.Cells[TableColumnNames.Alias.ToString()].Value.ToString();
                textNewDisplayName.Text =
                    dataGridView.CurrentRow.Cells[TableColumnNames.DisplayName.ToString()].Value.ToString();
                textNewExtension.Text =
                    dataGridView.CurrentRow.Cells[TableColumnNames.DtmfAccessId.ToString()].Value.ToString();
                checkIsTemplate.Checked =
                    dataGridView.CurrentRow.Cells[TableColumnNames.IsTemplate.ToString()].Value.ToString()
                        .ToBool();
                textNewExtension.Enabled = !checkIsTemplate.Checked;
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

        /// <summary>
        /// Lets the user pick a destination subscriber and turns the current row into an overwrite
        /// of it. For example, the status becomes "[OVERWRITE] abc [A B C], x1001". Unlike Save,
        /// this runs no conflict checks and writes nothing to the backup until OKToProceed.
        /// </summary>
        private void ButtonSelectItemToOverwrite_Click(object sender, EventArgs e)
        {
            using (var lFrm = new FrmSelectObjectFromConnection(SearchObjectType.Subscriber, 0, false, ""))
            {
                if (lFrm.ShowDialog() == DialogResult.Cancel)
                    return;

                var lStatus = string.Format("[OVERWRITE] {0} [{1}], x{2}", lFrm.TargetAlias, lFrm.TargetDisplayName,
                    lFrm.TargetDtmfAccessId);

                // The values go through the current row's cells, so they reach the bound row at
                // the current sorted position.
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = lFrm.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = lFrm.TargetDisplayName;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDtmfAccessId.ToString()].Value = lFrm.TargetDtmfAccessId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteAlias.ToString()].Value = lFrm.TargetAlias;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemotePartitionObjectId.ToString()].Value = lFrm.TargetPartitionObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.Status.ToString()].Value = lStatus;
                dataGridView.CurrentRow.Cells[TableColumnNames.UserState.ToString()].Value = RowState.OverwriteExisting;
                DataGridView_SelectionChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Any change, including a change made from code, enables Save. The selection handler
        /// disables it again after it fills the fields.
        /// </summary>
        private void TextNewExtension_TextChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        private void TextNewAlias_TextChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        private void TextNewDisplayName_TextChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        private void ComboNewPartition_SelectedIndexChanged(object sender, EventArgs e)
        {
            buttonSave.Enabled = true;
        }

        private void DataGridView_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Asks only when the grid has focus and Save is enabled. Yes cancels the row move; No
            // lets the move happen, and the next selection change reloads the fields, dropping the
            // edits.
            if (!dataGridView.ContainsFocus | !buttonSave.Enabled)
                return;

            if (MessageBox.Show(
                "There are unsaved edits pending.  Press 'yes' to abandon the row move so you can save these or press 'no' to discard the edits and move rows",
                "Save Pending Edits?", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                e.Cancel = true;
            }
        }

        private void FormConflictResolutionSubscribers_Shown(object sender, EventArgs e)
        {
            // Save starts disabled. If nothing is selected for restore, the page moves straight on
            // to the next one.
            buttonSave.Enabled = false;

            if (!FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore())
                ButtonNext_Click(this, new EventArgs());
        }

        #endregion

        #region "designer"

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
        private Label labelNewAlias;
        private TextBox textOverwriteAlias;
        private Label labelOverwriteAlias;
        private CheckBox checkIsTemplate;

        /// <summary>
        /// Disposes the designer's component container when disposing, then lets the base form
        /// dispose the rest.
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
        /// Creates the controls and wires their events. checkIsTemplate is hidden and only carries
        /// the row's template flag for the enable rules. radioStateInConflict is disabled, so the
        /// user cannot choose it. The grid is read-only with single full-row selection, so every
        /// edit goes through the panel below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.grpUpdateBox = new GroupBox();
            this.checkIsTemplate = new CheckBox();
            this.textOverwriteAlias = new TextBox();
            this.labelOverwriteAlias = new Label();
            this.textNewAlias = new TextBox();
            this.labelNewAlias = new Label();
            this.textOverwritePartition = new TextBox();
            this.buttonSelectItemToOverwrite = new Button();
            this.labelOverwritePartition = new Label();
            this.textOverwriteDisplayName = new TextBox();
            this.textOverwriteExtension = new TextBox();
            this.labelOverwriteDisplayName = new Label();
            this.labelOverwriteExtension = new Label();
            this.buttonSave = new Button();
            this.buttonRefresh = new Button();
            this.comboNewPartition = new ComboBox();
            this.labelNewPartition = new Label();
            this.textNewDisplayName = new TextBox();
            this.textNewExtension = new TextBox();
            this.labelNewDisplayName = new Label();
            this.labelNewExtension = new Label();
            this.radioStateOverwriteExisting = new RadioButton();
            this.radioStateCreateNew = new RadioButton();
            this.radioStateInConflict = new RadioButton();
            this.dataGridView = new CustomDataGridView();
            this.grpUpdateBox.SuspendLayout();
            ((ISupportInitialize)(this.dataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // grpUpdateBox
            // 
            this.grpUpdateBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.grpUpdateBox.Controls.Add(this.checkIsTemplate);
            this.grpUpdateBox.Controls.Add(this.textOverwriteAlias);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteAlias);
            this.grpUpdateBox.Controls.Add(this.textNewAlias);
            this.grpUpdateBox.Controls.Add(this.labelNewAlias);
            this.grpUpdateBox.Controls.Add(this.textOverwritePartition);
            this.grpUpdateBox.Controls.Add(this.buttonSelectItemToOverwrite);
            this.grpUpdateBox.Controls.Add(this.labelOverwritePartition);
            this.grpUpdateBox.Controls.Add(this.textOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.textOverwriteExtension);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelOverwriteExtension);
            this.grpUpdateBox.Controls.Add(this.buttonSave);
            this.grpUpdateBox.Controls.Add(this.buttonRefresh);
            this.grpUpdateBox.Controls.Add(this.comboNewPartition);
            this.grpUpdateBox.Controls.Add(this.labelNewPartition);
            this.grpUpdateBox.Controls.Add(this.textNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.textNewExtension);
            this.grpUpdateBox.Controls.Add(this.labelNewDisplayName);
            this.grpUpdateBox.Controls.Add(this.labelNewExtension);
            this.grpUpdateBox.Controls.Add(this.radioStateOverwriteExisting);
            this.grpUpdateBox.Controls.Add(this.radioStateCreateNew);
            this.grpUpdateBox.Controls.Add(this.radioStateInConflict);
            this.grpUpdateBox.Location = new Point(12, 312);
            this.grpUpdateBox.Name = "grpUpdateBox";
            this.grpUpdateBox.Size = new Size(750, 192);
            this.grpUpdateBox.TabIndex = 87;
            this.grpUpdateBox.TabStop = false;
            this.grpUpdateBox.Text = "Update";
            // 
            // checkIsTemplate
            // 
            this.checkIsTemplate.AutoSize = true;
            this.checkIsTemplate.Location = new Point(207, 19);
            this.checkIsTemplate.Name = "checkIsTemplate";
            this.checkIsTemplate.Size = new Size(70, 17);
            this.checkIsTemplate.TabIndex = 100;
            this.checkIsTemplate.Text = "Template";
            this.checkIsTemplate.UseVisualStyleBackColor = true;
            this.checkIsTemplate.Visible = false;
            // 
            // textOverwriteAlias
            // 
            this.textOverwriteAlias.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textOverwriteAlias.Location = new Point(114, 164);
            this.textOverwriteAlias.MaxLength = 64;
            this.textOverwriteAlias.Name = "textOverwriteAlias";
            this.textOverwriteAlias.ReadOnly = true;
            this.textOverwriteAlias.Size = new Size(122, 20);
            this.textOverwriteAlias.TabIndex = 99;
            // 
            // labelOverwriteAlias
            // 
            this.labelOverwriteAlias.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelOverwriteAlias.AutoSize = true;
            this.labelOverwriteAlias.Location = new Point(76, 167);
            this.labelOverwriteAlias.Name = "labelOverwriteAlias";
            this.labelOverwriteAlias.Size = new Size(32, 13);
            this.labelOverwriteAlias.TabIndex = 98;
            this.labelOverwriteAlias.Text = "Alias:";
            // 
            // textNewAlias
            // 
            this.textNewAlias.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textNewAlias.Location = new Point(114, 89);
            this.textNewAlias.MaxLength = 64;
            this.textNewAlias.Name = "textNewAlias";
            this.textNewAlias.Size = new Size(139, 20);
            this.textNewAlias.TabIndex = 97;
            this.textNewAlias.TextChanged += new EventHandler(this.TextNewAlias_TextChanged);
            // 
            // labelNewAlias
            // 
            this.labelNewAlias.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelNewAlias.AutoSize = true;
            this.labelNewAlias.Location = new Point(76, 92);
            this.labelNewAlias.Name = "labelNewAlias";
            this.labelNewAlias.Size = new Size(32, 13);
            this.labelNewAlias.TabIndex = 96;
            this.labelNewAlias.Text = "Alias:";
            // 
            // textOverwritePartition
            // 
            this.textOverwritePartition.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textOverwritePartition.Location = new Point(323, 138);
            this.textOverwritePartition.Name = "textOverwritePartition";
            this.textOverwritePartition.ReadOnly = true;
            this.textOverwritePartition.Size = new Size(331, 20);
            this.textOverwritePartition.TabIndex = 95;
            this.textOverwritePartition.TabStop = false;
            // 
            // buttonSelectItemToOverwrite
            // 
            this.buttonSelectItemToOverwrite.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonSelectItemToOverwrite.Image = Resources.binoculars_32;
            this.buttonSelectItemToOverwrite.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonSelectItemToOverwrite.Location = new Point(660, 151);
            this.buttonSelectItemToOverwrite.Name = "buttonSelectItemToOverwrite";
            this.buttonSelectItemToOverwrite.Size = new Size(84, 35);
            this.buttonSelectItemToOverwrite.TabIndex = 94;
            this.buttonSelectItemToOverwrite.Text = "Select      ";
            this.buttonSelectItemToOverwrite.UseVisualStyleBackColor = true;
            this.buttonSelectItemToOverwrite.Click += new EventHandler(this.ButtonSelectItemToOverwrite_Click);
            // 
            // labelOverwritePartition
            // 
            this.labelOverwritePartition.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelOverwritePartition.AutoSize = true;
            this.labelOverwritePartition.Location = new Point(259, 141);
            this.labelOverwritePartition.Name = "labelOverwritePartition";
            this.labelOverwritePartition.Size = new Size(58, 13);
            this.labelOverwritePartition.TabIndex = 92;
            this.labelOverwritePartition.Text = "in partition:";
            // 
            // textOverwriteDisplayName
            // 
            this.textOverwriteDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textOverwriteDisplayName.Location = new Point(323, 164);
            this.textOverwriteDisplayName.Name = "textOverwriteDisplayName";
            this.textOverwriteDisplayName.ReadOnly = true;
            this.textOverwriteDisplayName.Size = new Size(331, 20);
            this.textOverwriteDisplayName.TabIndex = 91;
            this.textOverwriteDisplayName.TabStop = false;
            // 
            // textOverwriteExtension
            // 
            this.textOverwriteExtension.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textOverwriteExtension.Location = new Point(114, 138);
            this.textOverwriteExtension.Name = "textOverwriteExtension";
            this.textOverwriteExtension.ReadOnly = true;
            this.textOverwriteExtension.Size = new Size(122, 20);
            this.textOverwriteExtension.TabIndex = 90;
            this.textOverwriteExtension.TabStop = false;
            // 
            // labelOverwriteDisplayName
            // 
            this.labelOverwriteDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelOverwriteDisplayName.AutoSize = true;
            this.labelOverwriteDisplayName.Location = new Point(242, 167);
            this.labelOverwriteDisplayName.Name = "labelOverwriteDisplayName";
            this.labelOverwriteDisplayName.Size = new Size(75, 13);
            this.labelOverwriteDisplayName.TabIndex = 89;
            this.labelOverwriteDisplayName.Text = "Display Name:";
            // 
            // labelOverwriteExtension
            // 
            this.labelOverwriteExtension.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelOverwriteExtension.AutoSize = true;
            this.labelOverwriteExtension.Location = new Point(52, 141);
            this.labelOverwriteExtension.Name = "labelOverwriteExtension";
            this.labelOverwriteExtension.Size = new Size(56, 13);
            this.labelOverwriteExtension.TabIndex = 88;
            this.labelOverwriteExtension.Text = "Extension:";
            // 
            // buttonSave
            // 
            this.buttonSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonSave.Enabled = false;
            this.buttonSave.Image = Resources.diskette_32;
            this.buttonSave.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonSave.Location = new Point(660, 17);
            this.buttonSave.Name = "buttonSave";
            this.buttonSave.Size = new Size(84, 35);
            this.buttonSave.TabIndex = 87;
            this.buttonSave.Text = "&Save    ";
            this.buttonSave.UseVisualStyleBackColor = true;
            this.buttonSave.Click += new EventHandler(this.ButtonSave_Click);
            // 
            // buttonRefresh
            // 
            this.buttonRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonRefresh.Image = Resources.refresh_24;
            this.buttonRefresh.ImageAlign = ContentAlignment.MiddleRight;
            this.buttonRefresh.Location = new Point(570, 17);
            this.buttonRefresh.Name = "buttonRefresh";
            this.buttonRefresh.Size = new Size(84, 35);
            this.buttonRefresh.TabIndex = 86;
            this.buttonRefresh.Text = "&Refresh   ";
            this.buttonRefresh.UseVisualStyleBackColor = true;
            this.buttonRefresh.Click += new EventHandler(this.ButtonRefresh_Click);
            // 
            // comboNewPartition
            // 
            this.comboNewPartition.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.comboNewPartition.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboNewPartition.FormattingEnabled = true;
            this.comboNewPartition.Location = new Point(340, 64);
            this.comboNewPartition.Name = "comboNewPartition";
            this.comboNewPartition.Size = new Size(360, 21);
            this.comboNewPartition.TabIndex = 8;
            this.comboNewPartition.SelectedIndexChanged += new EventHandler(this.ComboNewPartition_SelectedIndexChanged);
            // 
            // labelNewPartition
            // 
            this.labelNewPartition.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelNewPartition.AutoSize = true;
            this.labelNewPartition.Location = new Point(276, 67);
            this.labelNewPartition.Name = "labelNewPartition";
            this.labelNewPartition.Size = new Size(58, 13);
            this.labelNewPartition.TabIndex = 7;
            this.labelNewPartition.Text = "in partition:";
            // 
            // textNewDisplayName
            // 
            this.textNewDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.textNewDisplayName.Location = new Point(340, 88);
            this.textNewDisplayName.MaxLength = 64;
            this.textNewDisplayName.Name = "textNewDisplayName";
            this.textNewDisplayName.Size = new Size(360, 20);
            this.textNewDisplayName.TabIndex = 6;
            this.textNewDisplayName.TextChanged += new EventHandler(this.TextNewDisplayName_TextChanged);
            // 
            // textNewExtension
            // 
            this.textNewExtension.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.textNewExtension.Location = new Point(114, 64);
            this.textNewExtension.MaxLength = 20;
            this.textNewExtension.Name = "textNewExtension";
            this.textNewExtension.Size = new Size(139, 20);
            this.textNewExtension.TabIndex = 5;
            this.textNewExtension.TextChanged += new EventHandler(this.TextNewExtension_TextChanged);
            // 
            // labelNewDisplayName
            // 
            this.labelNewDisplayName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelNewDisplayName.AutoSize = true;
            this.labelNewDisplayName.Location = new Point(259, 92);
            this.labelNewDisplayName.Name = "labelNewDisplayName";
            this.labelNewDisplayName.Size = new Size(75, 13);
            this.labelNewDisplayName.TabIndex = 4;
            this.labelNewDisplayName.Text = "Display Name:";
            // 
            // labelNewExtension
            // 
            this.labelNewExtension.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.labelNewExtension.AutoSize = true;
            this.labelNewExtension.Location = new Point(52, 67);
            this.labelNewExtension.Name = "labelNewExtension";
            this.labelNewExtension.Size = new Size(56, 13);
            this.labelNewExtension.TabIndex = 3;
            this.labelNewExtension.Text = "Extension:";
            // 
            // radioStateOverwriteExisting
            // 
            this.radioStateOverwriteExisting.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.radioStateOverwriteExisting.AutoSize = true;
            this.radioStateOverwriteExisting.Location = new Point(6, 115);
            this.radioStateOverwriteExisting.Name = "radioStateOverwriteExisting";
            this.radioStateOverwriteExisting.Size = new Size(264, 17);
            this.radioStateOverwriteExisting.TabIndex = 2;
            this.radioStateOverwriteExisting.TabStop = true;
            this.radioStateOverwriteExisting.Text = "Overwrite an existing user on the voice mail system";
            this.radioStateOverwriteExisting.UseVisualStyleBackColor = true;
            this.radioStateOverwriteExisting.CheckedChanged += new EventHandler(this.RadioStateOverwriteExisting_CheckedChanged);
            // 
            // radioStateCreateNew
            // 
            this.radioStateCreateNew.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.radioStateCreateNew.AutoSize = true;
            this.radioStateCreateNew.Location = new Point(6, 40);
            this.radioStateCreateNew.Name = "radioStateCreateNew";
            this.radioStateCreateNew.Size = new Size(125, 17);
            this.radioStateCreateNew.TabIndex = 1;
            this.radioStateCreateNew.TabStop = true;
            this.radioStateCreateNew.Text = "Create as a new user";
            this.radioStateCreateNew.UseVisualStyleBackColor = true;
            this.radioStateCreateNew.CheckedChanged += new EventHandler(this.RadioStateCreateNew_CheckedChanged);
            // 
            // radioStateInConflict
            // 
            this.radioStateInConflict.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.radioStateInConflict.AutoSize = true;
            this.radioStateInConflict.Enabled = false;
            this.radioStateInConflict.Location = new Point(6, 17);
            this.radioStateInConflict.Name = "radioStateInConflict";
            this.radioStateInConflict.Size = new Size(195, 17);
            this.radioStateInConflict.TabIndex = 0;
            this.radioStateInConflict.TabStop = true;
            this.radioStateInConflict.Text = "In conflict (must resolve to continue)";
            this.radioStateInConflict.UseVisualStyleBackColor = true;
            this.radioStateInConflict.CheckedChanged += new EventHandler(this.RadioStateInConflict_CheckedChanged);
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
            this.dataGridView.Size = new Size(750, 187);
            this.dataGridView.TabIndex = 86;
            this.dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
            this.dataGridView.RowValidating += new DataGridViewCellCancelEventHandler(this.DataGridView_RowValidating);
            this.dataGridView.SelectionChanged += new EventHandler(this.DataGridView_SelectionChanged);
            // 
            // FormConflictResolutionSubscribers
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.ClientSize = new Size(774, 562);
            this.Controls.Add(this.grpUpdateBox);
            this.Controls.Add(this.dataGridView);
            this.Name = "FormConflictResolutionSubscribers";
            this.Text = "ERROR";
            this.Load += new EventHandler(this.FormConflictResolutionSubscribers_Load);
            this.Shown += new EventHandler(this.FormConflictResolutionSubscribers_Shown);
            this.VisibleChanged += new EventHandler(this.FormConflictResolutionSubscribers_VisibleChanged);
            this.Controls.SetChildIndex(this.dataGridView, 0);
            this.Controls.SetChildIndex(this.grpUpdateBox, 0);
            this.grpUpdateBox.ResumeLayout(false);
            this.grpUpdateBox.PerformLayout();
            ((ISupportInitialize)(this.dataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
