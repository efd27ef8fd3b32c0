/*
 * Builds the wizard page that finds backed-up subscribers that selected objects point to but that
 * are not selected for restore themselves, and has the user map each one to an existing user on
 * the destination Connection server. When the page becomes visible, LinksToBeResolved runs cheap
 * COUNT checks; only if one hits does ReloadData fill _dataTable on a background task behind a
 * splash screen, with AddUserToGrid pre-mapping rows from an earlier mapping or an alias match.
 * The grid is bound to _dataTable, so edits made through grid cells by double-click or copy land
 * in the same rows that GetMappings and BackgroundUpdateOfBackupDb later read. Shown waits for
 * _formLoaded and skips the page when no rows were found. OKToProceed refuses to continue while
 * any row lacks a remote object id, then writes the new ids into the backup database.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Calranex.Unity.Connection.COBRASImport.Properties;

using System.Threading;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormLinkResolutionSubscribers : FrmWizardPageBase
    {
        #region EnumsAndDelegates

        /// <summary>
        /// Gives the data table its column names and their order; InitalizeDataTable adds columns
        /// in this order, so ObjectId becomes column 0, which dataGridView_CellFormatting depends
        /// on.
        /// </summary>
        private enum TableColumnNames
        {
            ObjectId,
            DisplayName,
            Alias,
            Extension,
            RemoteObjectId,
            RemotePrimaryCallHandlerObjectId,
            RemoteDisplayName,
            RemoteAlias,
            RemoteExtension
        }


        #endregion


        #region Constructor and Load

        /// <summary>
        /// Set once loading is finished or found unnecessary; FormLinkResolutionSubscribers_Shown
        /// keeps pumping messages until it becomes true, and it is written from the background load
        /// task as well as the UI thread.
        /// </summary>
        private bool _formLoaded;

        public FormLinkResolutionSubscribers()
        {
            InitializeComponent();
        }

         /// <summary>
         /// Lazily created shared instance, reset to null when that form closes so the next Default
         /// access builds a fresh page.
         /// </summary>
         private static FormLinkResolutionSubscribers _defaultInstance;
        
        public static FormLinkResolutionSubscribers Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionSubscribers();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }



                return _defaultInstance;
            }
        }
        
        /// <summary>
        /// Drops the cached instance so a closed form is not handed out again.
        /// </summary>
        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }


        /// <summary>
        /// Prepares the empty table on load; the grid is not bound to it until ReloadData runs.
        /// </summary>
        private void FormLinkResolutionSubscribers_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionSubscribers");
            InitalizeDataTable();
        }
        #endregion

        /// <summary>
        /// Turns each table row into one mapping, old values from the backup columns and new values
        /// from the Remote columns; cells never assigned hold DBNull, whose ToString is an empty
        /// string, and RemotePrimaryCallHandlerObjectId is not carried into the result.
        /// </summary>
        public List<MappingUserObjectDetails> GetMappings()
        {
            var _mappings = new List<MappingUserObjectDetails>();
            foreach (DataRow _row in _dataTable.Rows)
            {
                var _mapping = new MappingUserObjectDetails
                {
                    OldUserObjectId = _row[TableColumnNames.ObjectId.ToString()].ToString(),
                    OldUserDisplayName = _row[TableColumnNames.DisplayName.ToString()].ToString(),
                    OldUserAlias = _row[TableColumnNames.Alias.ToString()].ToString(),
                    OldUserExtension = _row[TableColumnNames.Extension.ToString()].ToString(),
                    NewUserObjectId = _row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    NewUserDisplayName = _row[TableColumnNames.RemoteDisplayName.ToString()].ToString(),
                    NewUserAlias = _row[TableColumnNames.RemoteAlias.ToString()].ToString(),
                    NewUserExtension = _row[TableColumnNames.RemoteExtension.ToString()].ToString()
                };


                _mappings.Add(_mapping);
            }

            return _mappings;
        }

        /// <summary>
        /// Shared by the background load, the grid binding, GetMappings and the backup database
        /// update, so all of them see the same rows.
        /// </summary>
        private DataTable _dataTable;
        private void InitalizeDataTable()
        {
            if (_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else // if DataTable was previously used clear the object and initialize again
            {
                _dataTable.Clear();
            }

            // With case sensitivity off, string comparisons the table performs, such as sorting by
            // name, ignore case.
            _dataTable.CaseSensitive = false;

            // create columns
            foreach (string _columnName in Enum.GetNames(typeof(TableColumnNames)))
            {
                // Every column is a string, including the object ids, so empty string rather than
                // null is what marks an unmapped id.
                _dataTable.Columns.Add(_columnName, typeof(string));
            }
        }

        /// <summary>
        /// Relies on the grid having generated one column per table column with the same names,
        /// which is why the enum names can index dataGridView.Columns.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up User Name";
            dataGridView.Columns[TableColumnNames.Alias.ToString()].HeaderText = "Backed Up User Alias";
            dataGridView.Columns[TableColumnNames.Extension.ToString()].HeaderText = "Backed Up User Extension";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing User Name on Connection";
            dataGridView.Columns[TableColumnNames.RemoteAlias.ToString()].HeaderText = "Existing User Alias on Connection";
            dataGridView.Columns[TableColumnNames.RemoteExtension.ToString()].HeaderText = "Existing User Extension on Connection";
            // Only DisplayName, Extension and RemoteDisplayName stay visible; the ids and the
            // alias columns stay in the table for GetMappings and the update step.
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemotePrimaryCallHandlerObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteAlias.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteExtension.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.Alias.ToString()].Visible = false;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            // Sorts the view by backed-up user name; the underlying DataTable row order is
            // unchanged.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], System.ComponentModel.ListSortDirection.Ascending);
            dataGridView.ForceResize();
            foreach (DataGridViewRow _dataGridViewRow in dataGridView.Rows)
            {
                // Calls the formatter directly for column 0 of each row so every row gets its red
                // or green background after a reload or an edit, with no cell value passed in.
                dataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, _dataGridViewRow.Index,null, null, null));
            }
            // Selects the first row and makes its DisplayName cell current, since cell 1 is
            // DisplayName and stays visible while cell 0 is hidden; an empty grid is left without
            // a selection.
            if (dataGridView.Rows.Count > 0)
            {
                dataGridView.Rows[0].Selected = true;
                dataGridView.CurrentCell = dataGridView.Rows[0].Cells[1];
            }
             
        }


 

        /// <summary>
        /// Unbinds the grid, loads the rows behind a modal splash screen, then rebinds and restyles
        /// the grid.
        /// </summary>
        private void ReloadData()
        {
            // Detaching first keeps the background task's row changes away from a bound grid and
            // makes dataGridView_SelectionChanged ignore events until the table is bound again.
            dataGridView.DataSource = null;
            var _oSplashScreen = new FrmSplashScreen();
            // The load starts only once the splash is shown; polling every 50 ms with
            // Application.DoEvents keeps the splash painting, and closing it ends ShowDialog so
            // execution continues below.
            _oSplashScreen.Shown += delegate
            {
                var _oTask = Task.Factory.StartNew(BackgroundLoadData);
                while (!_oTask.Wait(50))
                {
                    Application.DoEvents();
                }
                _oSplashScreen.Close();
            };
            _oSplashScreen.ShowDialog(this);
            // Rebinding after the task has finished means the grid regenerates its columns from
            // the filled table before UpdateGridDisplay renames and hides them.
            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Runs on a worker task: builds one UNION query whose parts each return unselected
        /// subscribers that something selected refers to, and adds each result to the table.
        /// </summary>
        private void BackgroundLoadData()
        {
            // Starts from an empty table so a refresh does not duplicate rows; manual mappings
            // made earlier are lost and only stored or alias-matched ones come back.
            _dataTable.Clear();
            //look for missing subscriber menu entries/routing rules
            var _query =
                    "SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN (menuentries inner join CallHandlers as CH2 on menuentries.ParentObjectid =CH2.objectid ) on MenuEntries.DestinationObjectID=CH1.ObjectID ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True ";
                // Each part ends with a space so the next UNION concatenates cleanly; UNION also
                // removes duplicates, so a subscriber referenced by several selected objects
                // appears once.
                _query +=
                    "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN (messagingrules inner join CallHandlers as CH2 on messagingrules.ParentObjectid =CH2.objectid ) on messagingrules.DestinationObjectID=CH1.ObjectID ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True ";
                _query +=
                    "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN callhandlers as CH2 on CH2.aftermessageObjectID=CH1.objectid ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True ";
                _query +=
                    "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN Subscribers as S2 on S2.ExitObjectID=Subscribers.CallHandlerObjectId Where S2.Selected = true And subscribers.Selected = false ";
            
            // Recipients of non-primary call handlers are only checked outside
            // HotModeConnectionToConnection; LinksToBeResolved applies the same condition.
            if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection)
            {
                _query +=
                    "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN CallHandlers as CH1 on CH1.RecipientObjectID=subscribers.objectid Where CH1.Selected = true And subscribers.Selected = false AND CH1.IsPrimary=false ";
            }
             // Routing rule targets are checked when routing rules are restored or in tenant or
             // briefcase mode; the backup's version decides between the cuc_routingRules and
             // routingRules tables.
             if (GlobalItems.RestoreRoutingRules || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase))
                {
                    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                    {
                        _query +=
                            "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN cuc_routingRules on cuc_RoutingRules.Route_TargetHandlerObjectid =CH1.objectid ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And cuc_RoutingRules.Selected = True ";

                    }
                    else
                    {
                        _query +=
                            "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN routingRules on RoutingRules.ActionObjectid =CH1.objectid ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And RoutingRules.Selected = True ";
                    }

                }
                if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection)
                {
                    _query +=
                    "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN Interviewers on interviewers.RecipientOBjectID = subscribers.objectid Where subscribers.Selected = False And interviewers.Selected = True ";
                }
            // conversation transfer 
             _query +=
                "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN interviewers as InV on InV.afterMessageObjectID = CH1.objectid ) on subscribers.callhandlerobjectid = CH1.ObjectID Where CH1.Selected = False And InV.Selected = True ";

            //namelookup exits to unselected subscriber
             _query +=
              "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN NameLookupHandlers on (NameLookupHandlers.ExitOBjectID=CH1.objectid or NameLookupHandlers.NoInputObjectID=CH1.ObjectID or NameLookupHandlers.NoSelectionObjectID=CH1.ObjectID or NameLookupHandlers.ZeroObjectID=CH1.ObjectID) ) on subscribers.callhandlerobjectid = CH1.ObjectID Where CH1.Selected = False And NameLookupHandlers.Selected = True ";

             // The call handler owners part is only added for Connection backups whose database
             // revision is above 10.
             if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection && (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev > 10))
             {
                 _query +=
                     "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN ( CUC_CallHandlerOwners as CHO INNER JOIN callhandlers on CallHandlers.ObjectId=CHO.CallHandlerObjectID) on CHO.UserObjectID=subscribers.objectid Where CallHandlers.Selected = true And subscribers.Selected = false AND CallHandlers.IsPrimary=false ";
             }

             // The GROUP BY belongs only to this last SELECT; across parts, duplicates are removed
             // by UNION itself.
             _query +=
                  "UNION SELECT subscribers.Alias, subscribers.objectID, subscribers.displayname, subscribers.DTMFAccessID FROM Subscribers INNER JOIN CallHandlers as CH1 on CH1.AdministratorObjectID=subscribers.objectid Where CH1.Selected = true And subscribers.Selected = false AND CH1.IsPrimary=false group by subscribers.Alias, subscribers.objectid, subscribers.displayname, subscribers.DTMFAccessID";


             OleDbDataReader _oReader;
             // On failure the error is logged and the table stays empty, which makes the Shown
             // handler skip the page.
             var _result = DirectoryBackupDatabaseFunctions.FillDataReader(_query, out _oReader);
             if (!_result.Successful)
             {
                 Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionSubscribers:" + _result);
             }
             else
             {
                 while (_oReader.Read())
                 {
                     // The reader is read by column name, and each row triggers further lookups
                     // against the destination server inside AddUserToGrid.
                     AddUserToGrid(_oReader["ObjectId"].ToString(), _oReader["DisplayName"].ToString(), _oReader["Alias"].ToString(), _oReader["DTMFAccessID"].ToString());
                 }
             }
             


            // Set whether or not the query succeeded, so the Shown handler's wait always ends.
            _formLoaded = true;

        }

        /// <summary>
        /// Runs each join from BackgroundLoadData as a COUNT query and returns true at the first
        /// nonzero count, avoiding the full load when nothing needs mapping; its branches match
        /// BackgroundLoadData's case for case, and a part added to only one of the two is either
        /// never shown or never triggers a load.
        /// </summary>
        private bool LinksToBeResolved()
        {
            
            //look for missing subscriber menu entries/routing rules
            var _query =
                    "SELECT COUNT(*) FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN (menuentries inner join CallHandlers as CH2 on menuentries.ParentObjectid =CH2.objectid ) on MenuEntries.DestinationObjectID=CH1.ObjectID ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True ";
            

              if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
                 {
                     return true;
                 }
                
             
              _query =
                 "SELECT COUNT(*) FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN (messagingrules inner join CallHandlers as CH2 on messagingrules.ParentObjectid =CH2.objectid ) on messagingrules.DestinationObjectID=CH1.ObjectID ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True ";

                 
             if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
                 {
                     return true;
                 }
             
              _query =
                 "SELECT COUNT(*) FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN callhandlers as CH2 on CH2.aftermessageObjectID=CH1.objectid ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And CH2.Selected = True ";

                 
             if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
                 {
                     return true;
                 }
             
              _query =
                 "SELECT COUNT(*) FROM Subscribers INNER JOIN Subscribers as S2 on S2.ExitObjectID=Subscribers.CallHandlerObjectId Where S2.Selected = true And subscribers.Selected = false ";

                 
             if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
                 {
                     return true;
                 }
             
            // Same HotModeConnectionToConnection exclusion as in BackgroundLoadData.
            if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection)
            {
                _query =
                 "SELECT COUNT(*) FROM Subscribers INNER JOIN CallHandlers as CH1 on CH1.RecipientObjectID=subscribers.objectid Where CH1.Selected = true And subscribers.Selected = false AND CH1.IsPrimary=false ";
                if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
                {
                    return true;
                }
            }
            // Chooses the routing rule table by the backed-up version, then runs that one count.
            if (GlobalItems.RestoreRoutingRules || (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase))
                {
                    if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
                    {
                        _query =
                            "SELECT COUNT(*) FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN cuc_routingRules on cuc_RoutingRules.Route_TargetHandlerObjectid =CH1.objectid ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And cuc_RoutingRules.Selected = True ";

                    }
                    else
                    {
                         _query =
                        "SELECT COUNT(*) FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN routingRules on RoutingRules.ActionObjectid =CH1.objectid ) on subscribers.callhandlerobjectid=CH1.ObjectID Where ch1.Selected = False And RoutingRules.Selected = True ";
                    }
                
                if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
                {
                    return true;
                }
                }
               
                if (GlobalItems.RestoreMode != COBRASRestoreType.HotModeConnectionToConnection)
                    {
                        _query =
                         "SELECT COUNT(*) FROM Subscribers INNER JOIN Interviewers on interviewers.RecipientOBjectID = subscribers.objectid Where subscribers.Selected = False And interviewers.Selected = True ";
                        if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
                        {
                            return true;
                        }
                    }
            

            _query = "SELECT COUNT(*) FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN interviewers as InV on InV.afterMessageObjectID = CH1.objectid ) on subscribers.callhandlerobjectid = CH1.ObjectID Where CH1.Selected = False And InV.Selected = True ";

                 
            if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
            {
                return true;
            }
            
            _query =
              "SELECT COUNT(*) FROM Subscribers INNER JOIN ( CallHandlers as CH1 INNER JOIN NameLookupHandlers on (NameLookupHandlers.ExitOBjectID=CH1.objectid or NameLookupHandlers.NoInputObjectID=CH1.ObjectID or NameLookupHandlers.NoSelectionObjectID=CH1.ObjectID or NameLookupHandlers.ZeroObjectID=CH1.ObjectID) ) on subscribers.callhandlerobjectid = CH1.ObjectID Where CH1.Selected = False And NameLookupHandlers.Selected = True ";

                 
            if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
            {
                return true;
            }
             
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection && (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev > 10))
             {
                 _query =
                     "SELECT COUNT(*) FROM Subscribers INNER JOIN ( CUC_CallHandlerOwners as CHO INNER JOIN callhandlers on CallHandlers.ObjectId=CHO.CallHandlerObjectID) on CHO.UserObjectID=subscribers.objectid Where CallHandlers.Selected = true And subscribers.Selected = false AND CallHandlers.IsPrimary=false ";
                 if (DirectoryBackupDatabaseFunctions.GetCount(_query) > 0)
                 {
                     return true;
                 }
             }

             _query =
                  "SELECT COUNT(*) FROM Subscribers INNER JOIN CallHandlers as CH1 on CH1.AdministratorObjectID=subscribers.objectid Where CH1.Selected = true And subscribers.Selected = false AND CH1.IsPrimary=false ";
                 
             // The administrator check is the last one, so its result is the method's result;
             // false means no subscriber link needs resolving.
             return DirectoryBackupDatabaseFunctions.GetCount(_query) > 0;
        }

        /// <summary>
        /// Adds one row in the unmapped state, then tries to fill the Remote columns, first from a
        /// mapping stored in the backup and otherwise by alias on the destination server.
        /// </summary>
        private void AddUserToGrid(string pObjectId, string pDisplayName, string pAlias, string pExtension)
        {
            string _query;
            DataTable _oDataTable;
            DbFetchResult _result;
            // The row is added before any lookup, so a subscriber stays listed as [UNMAPPED] with
            // an empty RemoteObjectId when every lookup fails or finds nothing.
            var _row = _dataTable.Rows.Add();
            _row[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            _row[TableColumnNames.Alias.ToString()] = pAlias;
            _row[TableColumnNames.Extension.ToString()] = pExtension;
            _row[TableColumnNames.ObjectId.ToString()] = pObjectId;
            // An empty RemoteObjectId is what OKToProceed and the copy button treat as unmapped;
            // the [UNMAPPED] text is what drives the red row color.
            _row[TableColumnNames.RemoteObjectId.ToString()] = "";
            _row[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";
            string _remoteObjectId;
            string _sRemoteDisplayName;
            string _sRemoteAlias;
            // When an earlier mapping exists, its object id and display name are used and only the
            // alias and primary call handler are fetched from the destination's vw_subscriber.
            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.Subscriber, out _remoteObjectId, out _sRemoteDisplayName,out _sRemoteAlias))
            {
                _query =
                    String.Format("SELECT callhandlerobjectid, alias from vw_subscriber WHERE objectid='{0}'",
                        _remoteObjectId.QuerySafe());
                _result = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(_query, out _oDataTable, true);
                // If this fetch fails the row keeps the unmapped defaults even though a stored
                // mapping was found, and the failure is logged.
                if (_result.Successful)
                {
                    _row[TableColumnNames.RemoteObjectId.ToString()] = _remoteObjectId;
                    _row[TableColumnNames.RemoteDisplayName.ToString()] = _sRemoteDisplayName;
                    _row[TableColumnNames.RemoteAlias.ToString()] = _oDataTable.Rows[0]["Alias"].ToString();
                    _row[TableColumnNames.RemotePrimaryCallHandlerObjectId.ToString()] = _oDataTable.Rows[0]["CallHandlerObjectId"].ToString();
                    
                }
                else
                {
                    Logger.Log("(error) fetching previous mapping in AddUserToGrid on FormLinkResolutionSubscribers.cs:" + _result);
                }
            }
            else
            {
                // Both sides are lowercased, so a backed-up alias of "Abc" matches a destination
                // alias stored as "abc" or "ABC"; the first returned row is taken.
                _query =
    String.Format(
        "SELECT ObjectId, DisplayName, callhandlerobjectid,alias from vw_subscriber WHERE fn_tolower(Alias)::varchar(64)='{0}'",
        pAlias.QuerySafe().ToLower());
                _result = GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking(_query, out _oDataTable);
                if (_result.Successful)
                {
                    // No match leaves the row unmapped for the user to resolve by double-click.
                    if (_oDataTable.Rows.Count == 0)
                    {
                        return; //nothing found
                    }
                    _row[TableColumnNames.RemoteObjectId.ToString()] = _oDataTable.Rows[0]["ObjectId"].ToString();
                    _row[TableColumnNames.RemoteDisplayName.ToString()] = _oDataTable.Rows[0]["DisplayName"].ToString();
                    _row[TableColumnNames.RemoteAlias.ToString()] = _oDataTable.Rows[0]["Alias"].ToString();
                    _row[TableColumnNames.RemotePrimaryCallHandlerObjectId.ToString()] = _oDataTable.Rows[0]["CallHandlerObjectId"].ToString();
                }
                else
                {
                    Logger.Log("(error) looking for alias match in AddUserToGrid on FromLinkResolutionSubscribers.cs:" +
                               _result);
                }
            }
        }

        /// <summary>
        /// Blocks the wizard at the first row with no remote object id, making it current and
        /// showing a message; when all rows are mapped it writes the ids to the backup database and
        /// lets the wizard continue.
        /// </summary>
        public override bool OKToProceed()
        {
            foreach (DataGridViewRow _datagridViewRow in dataGridView.Rows)
            {
                // Reads the grid cell rather than the table, which are the same value because the
                // grid is bound to _dataTable.
                if (String.IsNullOrEmpty(_datagridViewRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = _datagridViewRow.Cells[TableColumnNames.DisplayName.ToString()];
                    System.Windows.Forms.MessageBox.Show("You must provide mappings for all rows before continuing");
                        return false;
                }
            }
            // Same splash-and-poll pattern as ReloadData; ShowDialog returns only after the update
            // task finishes, so true is never returned before the backup database is updated.
            var _oSplashScreen = new FrmSplashScreen();
            _oSplashScreen.SplashLabelText = "Updating Data";
            this.UseWaitCursor = true;
            _oSplashScreen.Shown += delegate
            {
                var _oTask = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);
                while (!_oTask.Wait(50))
                {
                    Application.DoEvents();
                }
                _oSplashScreen.Close();
                this.UseWaitCursor = false;
            };
            _oSplashScreen.ShowDialog(this);
            return true;
        }

        /// <summary>
        /// Writes the chosen destination ids into the backup database in two passes over all table
        /// rows.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            // OleDb binds the ? placeholders by position, so the new id must be passed before the
            // old ObjectId it is matched against.
            var _query = "UPDATE Subscribers SET NewObjectId=? WHERE ObjectId=?";
            foreach (DataRow row in _dataTable.Rows)
            {
                    DirectoryBackupDatabaseFunctions.ExecuteNonQuery(_query,
                                                                     row[
                                                                         TableColumnNames.RemoteObjectId.ToString()]
                                                                                     .ToString(),
                                                                     row[
                                                                         TableColumnNames.ObjectId.ToString()].
                                                                         ToString());
            }

            // Gives each backed-up subscriber's primary call handler, found by its
            // RecipientObjectID, the destination user's primary call handler id.
            _query = "UPDATE CallHandlers SET NewObjectId=? WHERE IsPrimary = true AND RecipientObjectID=?";
            foreach (DataRow row in _dataTable.Rows)
            {
                    DirectoryBackupDatabaseFunctions.ExecuteNonQuery(_query,
                                                                     row[
                                                                         TableColumnNames.RemotePrimaryCallHandlerObjectId
                                                                                         .ToString()].ToString(),
                                                                     row[
                                                                         TableColumnNames.ObjectId.ToString()].
                                                                         ToString());
            }

        }

        /// <summary>
        /// Emptying the table makes FormLinkResolutionSubscribers_VisibleChanged query again when
        /// this page is shown next, so changed selections on earlier pages are picked up.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // clear the grid
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        /// <summary>
        /// Discards all current rows and mappings and runs the full load again.
        /// </summary>
        private void buttonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Applies the current row's destination user to every row that still has an empty
        /// RemoteObjectId, leaving already mapped rows alone.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            if (dataGridView.CurrentRow == null)
            {
                // With no current row it returns without changes, breaking into an attached
                // debugger first.
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return;
            }

            // Only the id, display name and primary call handler id are copied; RemoteAlias and
            // RemoteExtension of the target rows stay as they were.
            var _remoteObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var _remoteDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
            var _remotePrimaryCallHandlerObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemotePrimaryCallHandlerObjectId.ToString()].Value.ToString();

            foreach (DataGridViewRow _row in dataGridView.Rows)
            {
                // Writing through grid cells updates the bound table rows, so GetMappings and the
                // backup update see the copied values.
                if (String.IsNullOrEmpty(_row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    _row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = _remoteObjectId;
                    _row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = _remoteDisplayName;
                    _row.Cells[TableColumnNames.RemotePrimaryCallHandlerObjectId.ToString()].Value = _remotePrimaryCallHandlerObjectId;
                }

            }
            // Restyles so copied rows, whose display name is no longer [UNMAPPED], turn green.
            UpdateGridDisplay();
        }


        /// <summary>
        /// Loads only when the page becomes visible with an empty table, so returning to a page
        /// that still has rows keeps the user's mappings.
        /// </summary>
        private void FormLinkResolutionSubscribers_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
            {
                return;
            }
            if (_dataTable.Rows.Count > 0)
            {
                return;
            }


            // When no link needs resolving, the grid is never bound and the table stays empty,
            // which makes the Shown handler advance past the page.
            if (LinksToBeResolved())
            {
                ReloadData();
            }


            // Marked loaded even when nothing was queried, so the Shown handler's wait ends.
            _formLoaded = true;
        }

        /// <summary>
        /// Waits, keeping the UI responsive, until loading is done or found unnecessary, then
        /// presses Next automatically when no subscriber needs mapping.
        /// </summary>
        private void FormLinkResolutionSubscribers_Shown(object sender, EventArgs e)
        {
            while (!_formLoaded)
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
        /// Colors a whole row from its RemoteDisplayName: [UNMAPPED] gives tomato and anything else
        /// sea green; any exception is written to the console and otherwise ignored.
        /// </summary>
        private void dataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Only column 0, the hidden ObjectId column, triggers the work, so each row is
                // styled once per call rather than once per cell.
                if (e.ColumnIndex != 0)
                {
                    return;
                }

                var _row = dataGridView.Rows[e.RowIndex];
                if (_row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                {
                    _row.DefaultCellStyle.BackColor = Color.Tomato;
                }
                else
                {
                    _row.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                }
            }
            catch (Exception _ex)
            {
                Console.WriteLine(_ex);
            }
        }

        /// <summary>
        /// Lets the user pick a destination subscriber for the current row; cancelling leaves the
        /// row unchanged.
        /// </summary>
        private void dataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            using (var _frmSelectObject = new FrmSelectObjectFromConnection(SearchObjectType.Subscriber, 0, false, ""))
            {
                if(_frmSelectObject.ShowDialog() == DialogResult.Cancel){return;}
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value =
                    _frmSelectObject.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value =
                    _frmSelectObject.TargetDisplayName;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteAlias.ToString()].Value = _frmSelectObject.TargetAlias;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteExtension.ToString()].Value =
                    _frmSelectObject.TargetDtmfAccessId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemotePrimaryCallHandlerObjectId.ToString()].Value =
                    _frmSelectObject.TargetCallHandlerObjectId;
                // The row now has a mapping, so it can be copied to the unmapped rows.
                buttonCopyToAllUnmappedRows.Enabled = true;
                UpdateGridDisplay();
            }
        }

        /// <summary>
        /// Enables the copy button only when the selected row has a remote object id.
        /// </summary>
        private void dataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }

            // Selection events raised while the grid is unbound during a reload are ignored.
            if (dataGridView.DataSource == null)
            {
                return;
            }
            var _row = dataGridView.SelectedRows[0];


            buttonCopyToAllUnmappedRows.Enabled= !String.IsNullOrEmpty(
                _row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }
    }

}
