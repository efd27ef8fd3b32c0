/*
 * Lets the user map each switch referenced by the objects selected in a backup to a switch on the
 * destination server, as one wizard page. When the page becomes visible with an empty table, it
 * checks whether any selected object refers to a switch. If one does, it loads the distinct
 * switches on a background task behind a modal splash screen and pre-fills targets where it can.
 * The user double-clicks rows to pick targets and can copy one choice to every unmapped row; rows
 * without a target block proceeding, and on proceeding each mapping is written back to the
 * backup's Switches table. _dataTable is shared by the UI thread and the background tasks, and
 * _formLoaded lets the Shown handler wait until loading has finished.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormLinkResolutionSwitches
    {
        /// <summary>
        /// Lazily created shared instance returned by Default; it is cleared when that form closes,
        /// so the next access builds a fresh form.
        /// </summary>
        private static FormLinkResolutionSwitches _defaultInstance;
        /// <summary>
        /// One row per backed-up switch, with one string column per TableColumnNames member. It is
        /// created in Load, filled by BackgroundLoadData, bound to the grid by ReloadData and read
        /// by GetMappings and BackgroundUpdateOfBackupDb.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Set once loading has finished or has been judged unnecessary;
        /// FormLinkResolutionSwitches_Shown spins on it before deciding whether to skip the page.
        /// </summary>
        private bool _formLoaded;

        public static FormLinkResolutionSwitches Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionSwitches();
                    // Only the default instance subscribes, so closing any other instance leaves
                    // the cached one in place.
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        public FormLinkResolutionSwitches()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one MappingObjectDetails per table row: the old values come from ObjectId and
        /// DisplayName, the new ones from RemoteObjectId and RemoteDisplayName. An unmapped row
        /// yields an empty NewObjectId and the description "[UNMAPPED]". Load must have run first,
        /// since it creates _dataTable.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            var objectDetailsList = new List<MappingObjectDetails>();
            foreach (DataRow row in _dataTable.Rows)
            {
                var newMapping = new MappingObjectDetails();
                newMapping.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
                newMapping.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();
                newMapping.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
                newMapping.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                objectDetailsList.Add(newMapping);
            }
            return objectDetailsList;
        }

        private void InitalizeDataTable()
        {
            if(_dataTable == null)
            {
                _dataTable = new DataTable();
            }
            else
            {
                _dataTable.Clear();
            }
            // Makes string comparisons in the table, such as sorting and filtering, ignore case.
            _dataTable.CaseSensitive = false;
            //create dataviewgrid columns
            foreach (string name in Enum.GetNames(typeof (TableColumnNames)))
            {
                _dataTable.Columns.Add(name,typeof(string));
            }
        }

        /// <summary>
        /// Must run after DataSource is set, because the grid columns indexed here by enum name
        /// exist only once the grid has generated them from the table.
        /// </summary>
        private void UpdateGridDisplay()
        {
            //set grid headers
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Switch Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Switch Name on Connection";
            //hide id columns
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(dataGridView.Font, System.Drawing.FontStyle.Bold);
            // Orders rows by backed-up switch name; this sorts only the grid's view and leaves the
            // table rows in their original order.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);
            //fast visual resize                    
            dataGridView.ForceResize();
        }

        /// <summary>
        /// Unbinds the grid first, so the rows the background task adds to _dataTable are not
        /// pushed into the bound grid while it runs. The grid is rebound only after the splash
        /// dialog closes.
        /// </summary>
        private void ReloadData()
        {
            dataGridView.DataSource = null;
            //- now manually populate the rows in the datatable - this is done because boolean columns imported from access DB causes issues
            var splashScreen = new FrmSplashScreen();
            // Loading starts only once the splash is on screen. The handler polls the task every
            // 50 ms and pumps messages so the splash stays responsive. Closing the splash ends
            // ShowDialog, so the rebind below runs after loading is complete.
            splashScreen.Shown += (a,e)=>
                                      {
                                          Task task = Task.Factory.StartNew(BackgroundLoadData);
                                          while (!task.Wait(50))
                                          {
                                              Application.DoEvents();
                                          }
                                          splashScreen.Close();
                                      };
            splashScreen.ShowDialog(this);

            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Runs on a thread-pool task. It first checks whether the destination has exactly one
        /// switch, then queries the backup for the switches used by selected objects, using a query
        /// shape that depends on the kind of backup. It adds one grid row per switch returned.
        /// </summary>
        private void BackgroundLoadData()
        {
            //- cleanout the datatable
            _dataTable.Clear();
            
            //- if there is only one switch on this CUC then no need to ask the question of which switch maps to which
            string staticsql; 
            string soloConnectionObjectId = "";
            string soloConnectionDisplayName = "";
            // Example: if the destination has one switch, every backed-up switch is pre-mapped to
            // it. With zero or two or more, the solo values stay empty and AddSwitchToGrid falls
            // back to its other rules.
            if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetCount("SELECT COUNT(*) FROM vw_MediaSwitch") == 1)
            {
                DataTable mydt;
                // If this fetch fails, the solo strings stay empty and no automatic single-switch
                // mapping is made.
                if (GlobalItems.DestinationConnectionServer.DatabaseFunctions.FillDataTableBlocking("SELECT ObjectId, DisplayName FROM vw_mediaswitch",out mydt ).Successful)
                {
                    soloConnectionDisplayName = mydt.Rows[0]["DisplayName"].ToString();
                    soloConnectionObjectId = mydt.Rows[0]["ObjectId"].ToString();
                }
            }

            //- build list of unique switches in the Backup database
            //- include the switch for each object that is selected ie being backed up


            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                //- for backups taken on connection 9 then the following code is applicable
                //- NOTE: in the access backup there is a column called Selected which ties back to the selection mode for each object
                staticsql = "SELECT Switches.DisplayName, Switches.ObjectID FROM Switches INNER JOIN CallHandlers ON Switches.ObjectID=CallHAndlers.MediaSwitchObjectID WHERE CallHandlers.Selected = TRUE ";
                // UNION drops duplicate rows, so a switch referenced by several selected handlers,
                // devices or subscribers is listed only once.
                staticsql += "UNION SELECT Switches.DisplayName, switches.objectid FROM Switches INNER JOIN (NotificationDevices inner join subscribers on NotificationDevices.ParentObjectID=Subscribers.ObjectId) on Switches.ObjectID=NotificationDevices.MediaSwitchObjectID Where subscribers.Selected = True ";
                staticsql += "UNION select Switches.DisplayName, Switches.ObjectID FROM Switches INNER JOIN Subscribers ON Switches.ObjectID=Subscribers.MediaSwitchObjectID WHERE Subscribers.Selected = TRUE ";
                // Switches used by routing rules are included only under the same condition that
                // LinksToBeResolved uses for its routing-rule count.
                if(GlobalItems.RestoreRoutingRules || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                {
                    staticsql += "UNION SELECT Switches.DisplayName, switches.objectid FROM Switches INNER JOIN (CUC_RoutingRuleConditions inner join CUC_RoutingRules on CUC_RoutingRuleConditions.RoutingRuleObjectID=CUC_RoutingRules.ObjectID) on Switches.ObjectID=CUC_RoutingRuleConditions.MediaSwitchObjectID WHERE CUC_RoutingRules.Selected=true ";
                }
                staticsql += "GROUP BY Switches.ObjectID, Switches.DisplayName";
            }
            else
            {
                //- for backups taken on 8.x CUC then the following code is applicable
                staticsql = "SELECT Switches.DisplayName, Switches.SwitchID as ObjectID FROM Switches INNER JOIN CallHandlers ON Switches.SwitchID=CallHAndlers.SwitchID WHERE CallHandlers.Selected = TRUE ";
                // SwitchID is aliased to ObjectId in every part, so the reader below finds the
                // same column name in both branches. BackgroundUpdateOfBackupDb later matches
                // these values against SwitchId.
                staticsql += "UNION SELECT Switches.DisplayName, Switches.SwitchID as ObjectId  FROM Switches INNER JOIN (NotificationDevices inner join Subscribers on NotificationDevices.ParentObjectID=Subscribers.ObjectId) on Switches.SwitchID=NotificationDevices.SwitchID Where Subscribers.Selected = True ";
                staticsql += "UNION select Switches.DisplayName, Switches.SwitchID as ObjectId FROM Switches INNER JOIN Subscribers ON Switches.SwitchID=Subscribers.SwitchID WHERE Subscribers.Selected = TRUE ";
                staticsql += "UNION SELECT Switches.DisplayName, Switches.SwitchID as ObjectId FROM Switches INNER JOIN (ContactRules inner join CallHandlers on ContactRules.ParentObjectID=CallHandlers.ObjectId) on Switches.SwitchID=ContactRules.SwitchID Where CallHandlers.Selected = True ";
                staticsql += "GROUP BY Switches.SwitchID, Switches.DisplayName, Switches.ObjectID";
            }

            OleDbDataReader jrows;
            DbFetchResult result =  DirectoryBackupDatabaseFunctions.FillDataReader(staticsql, out jrows);
            // On failure the error is only logged. The table stays empty and _formLoaded is still
            // set, so the Shown handler moves straight to the next page.
            if (!result.Successful)
            {
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionSwitches:" + result, true);
            }
            else
            {
                while (jrows.Read())
                {
                    AddSwitchToGrid(jrows["ObjectId"].ToString(), jrows["DisplayName"].ToString(), soloConnectionObjectId, soloConnectionDisplayName);
                }
            }
                        
            _formLoaded = true;
        }

        /// <summary>
        /// Returns true as soon as any count query finds a selected object joined to a switch,
        /// using the same joins as BackgroundLoadData. As a side effect it can show or hide the
        /// warning label, so it must run on the UI thread.
        /// </summary>
        private bool LinksToBeResolved()
        {
            if (DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection)
            {
                if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches INNER JOIN CallHandlers ON Switches.ObjectID=CallHAndlers.MediaSwitchObjectID WHERE CallHandlers.Selected = TRUE ") > 0)
                {
                    return true;
                }
                if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches INNER JOIN (NotificationDevices inner join subscribers on NotificationDevices.ParentObjectID=Subscribers.ObjectId) on Switches.ObjectID=NotificationDevices.MediaSwitchObjectID Where subscribers.Selected = True ") > 0)
                {
                    return true;
                }
                if (DirectoryBackupDatabaseFunctions.GetCount("select COUNT(*) FROM Switches INNER JOIN Subscribers ON Switches.ObjectID=Subscribers.MediaSwitchObjectID WHERE Subscribers.Selected = TRUE ") > 0)
                {
                    return true;
                }
                // In this restore mode, when the destination passes the version check and the
                // backup has no switches at all, the warning label is shown and logged. This
                // explains why the grid stays empty in that case.
                if (GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToStandalone & GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10,5,0,0,0))
                {
                    if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches") == 0)
                    {
                        labelPhoneSystemRefWarning.Visible = true;
                        labelPhoneSystemRefWarning.Text = "You are migrating data from a shared phone system tenant which is why COBRAS is not showing the phone system reference here. In this case COBRAS will use phone system associated with the selected template on the destination Connection server for migrating objects.";
                        Logger.Log("(info)" + labelPhoneSystemRefWarning.Text,true);
                    }
                    else
                    {
                        labelPhoneSystemRefWarning.Visible = false;
                    }
                }
                // The same warning is applied when routing rules are restored or in
                // tenant-to-tenant or briefcase mode, before the routing-rule conditions are
                // counted.
                if (GlobalItems.RestoreRoutingRules 
                    || GlobalItems.RestoreMode == COBRASRestoreType.TenantModeBackupToTenantSystem 
                    || GlobalItems.RestoreMode == COBRASRestoreType.Briefcase)
                {
                    if (GlobalItems.CurrentConnectionServer.IsConnectionVersionAtLeast(10, 5, 0, 0, 0))
                    {
                        if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches") == 0)
                        {
                            labelPhoneSystemRefWarning.Visible = true;
                            labelPhoneSystemRefWarning.Text = "You are migrating data from a shared phone system tenant which is why COBRAS is not showing the phone system reference here. In this case COBRAS will use phone system associated with the selected template on the destination Connection server for migrating objects.";
                            Logger.Log("(info)" + labelPhoneSystemRefWarning.Text, true);
                        }
                        else
                        {
                            labelPhoneSystemRefWarning.Visible = false;
                        }
                    }
                    if(DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches INNER JOIN (CUC_RoutingRuleConditions inner join CUC_RoutingRules on CUC_RoutingRuleConditions.RoutingRuleObjectID=CUC_RoutingRules.ObjectID) on Switches.ObjectID=CUC_RoutingRuleConditions.MediaSwitchObjectID WHERE CUC_RoutingRules.Selected=true ") > 0)
                    {
                        return true;
                    }
                }
            }
            else
            {
                if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches INNER JOIN CallHandlers ON Switches.SwitchID=CallHAndlers.SwitchID WHERE CallHandlers.Selected = TRUE ") > 0)
                {
                    return true;
                }
                if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches INNER JOIN (NotificationDevices inner join Subscribers on NotificationDevices.ParentObjectID=Subscribers.ObjectId) on Switches.SwitchID=NotificationDevices.SwitchID Where Subscribers.Selected = True ") > 0)
                {
                    return true;
                }
                if (DirectoryBackupDatabaseFunctions.GetCount("select COUNT(*) FROM Switches INNER JOIN Subscribers ON Switches.SwitchID=Subscribers.SwitchID WHERE Subscribers.Selected = TRUE ") > 0)
                {
                    return true;
                }
                if (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM Switches INNER JOIN (ContactRules inner join CallHandlers on ContactRules.ParentObjectID=CallHandlers.ObjectId) on Switches.SwitchID=ContactRules.SwitchID Where CallHandlers.Selected = True ") > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Adds a row that starts with an empty RemoteObjectId and "[UNMAPPED]". It then fills the
        /// target from the first rule that applies: the single destination switch, then a mapping
        /// saved by an earlier restore, then a destination switch with the same name. A row that
        /// matches no rule stays unmapped for the user to resolve.
        /// </summary>
        private void AddSwitchToGrid(string pObjectId,string pDisplayName,string pSingleConnectionObjectId="",string pSingleConnectionDisplayName="")
        {
            DataRow row = _dataTable.Rows.Add();
            row[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            row[TableColumnNames.ObjectId.ToString()] = pObjectId;
            row[TableColumnNames.RemoteObjectId.ToString()] = ""; ;
            row[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";
            // In StandalonetoTenantBackup mode no pre-filling is done, so every row must be mapped
            // by hand.
            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                return;
            }
            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                row[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return;
            }

            string orgObjectId;
            string orgDisplayName;
            string orgAlias;

            //- if we have already restored this object and it exists in link cache then automatically populate the target values
            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId,UnityObjectType.Switch, out orgObjectId, out orgDisplayName, out orgAlias))
            {
                row[TableColumnNames.RemoteObjectId.ToString()] = orgObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = orgDisplayName;
                return;
            }
            // first try to find a dodgy match
            string sql = "SELECT ObjectId from vw_mediaswitch WHERE fn_tolower(DisplayName)::varchar(64)=?";
            //- fetch the ref from the target connection box
            var linkedSwitchObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(sql, true, "", pDisplayName.ToLower());
            if (!string.IsNullOrEmpty(linkedSwitchObjectId))
            {
                row[TableColumnNames.RemoteObjectId.ToString()] = linkedSwitchObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
            }
        }

        /// <summary>
        /// Write out the linkage information between the backup box and the current
        /// CUC server - this is done so if the restore is run a second time (to clean up errors)
        /// then it wont try trying to find the url,named propertie sused originally
        /// </summary>
        public override bool OKToProceed()
        {
            // The first row with an empty RemoteObjectId is made current so the user can see it,
            // and false keeps the wizard on this page.
            foreach (DataGridViewRow jrow in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(jrow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = jrow.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            //- show a message - if this list is long it take a long time so this msgbox is designed
            //- to stem the end user taking umbrage at COBRAS and closing it - sorry
            var splashScreen = new FrmSplashScreen();
            splashScreen.SplashLabelText = "Updating Data";
            UseWaitCursor = true;
            // Uses the same splash-and-poll pattern as ReloadData. The wait cursor is cleared only
            // after every update has finished.
            splashScreen.Shown += (a, e) =>
                                      {
                                          Task task = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);
                                          while (!task.Wait(50))
                                          {
                                              Application.DoEvents();
                                          }
                                          splashScreen.Close();
                                          UseWaitCursor = false;
                                      };
            splashScreen.ShowDialog(this);
            // Reached only after the splash dialog has closed, so all NewObjectId updates are done
            // before the wizard moves on.
            return true;
        }

        /// <summary>
        /// Runs on a background task. It writes each row's RemoteObjectId into NewObjectId, keyed
        /// by ObjectId for one kind of backup and by SwitchId for the other. This matches the id
        /// column that BackgroundLoadData read. Parameters are passed in order: new id first, then
        /// key.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            string sql = DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsConnection
                             ? "UPDATE Switches SET NewObjectId=? WHERE ObjectId=?"
                             : "UPDATE Switches SET NewObjectId=? WHERE SwitchId=?";
            foreach (DataRow jrow in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(sql, jrow[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                                                                 jrow[TableColumnNames.ObjectId.ToString()].ToString());
            }
        }

        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Emptying the table makes VisibleChanged reload it the next time this page is shown,
            // since it skips loading whenever rows exist.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        private void FormLinkResolutionSwitches_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionSwitches",true);
            // From here on _dataTable exists; GetMappings, ReloadData and the grid handlers all
            // dereference it.
            InitalizeDataTable();        
        }

        /// <summary>
        /// Copies the current row's target to every row whose RemoteObjectId is empty and leaves
        /// mapped rows unchanged. Example: if the current row maps to switch B, two empty rows both
        /// receive B's id and name.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            if(dataGridView.CurrentRow==null)
            {
                // With no current row it breaks into the debugger only when one is attached;
                // otherwise it returns silently.
                if(System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                return;
            }
            var remoteObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var remoteDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
            foreach(DataGridViewRow jrow in dataGridView.Rows)
            {
                if(string.IsNullOrEmpty(jrow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    jrow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = remoteObjectId;
                    jrow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = remoteDisplayName;
                    // Calls the formatter directly with column 0, so the row's colour updates at
                    // once instead of waiting for the next repaint.
                    DataGridView_CellFormatting(this,
                        new DataGridViewCellFormattingEventArgs(0, jrow.Index, null, null, null));
                }
            }
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Loads only when the page becomes visible with an empty table, so switching visibility
        /// again keeps the user's choices. _formLoaded is set even when nothing needs resolving, so
        /// the Shown handler does not spin forever.
        /// </summary>
        private void FormLinkResolutionSwitches_VisibleChanged(object sender, EventArgs e)
        {
            if(!Visible)
            {
                return;
            }
            if(_dataTable.Rows.Count > 0)
            {
                return;
            }
            if(LinksToBeResolved())
            {
                ReloadData();
            }
            _formLoaded = true;
        }

        /// <summary>
        /// Pumps messages every 50 ms until loading is done. If the table is still empty, because
        /// nothing needed mapping or the query failed, it presses Next to skip this page.
        /// </summary>
        private void FormLinkResolutionSwitches_Shown(object sender, EventArgs e)
        {
            while(!_formLoaded)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }
            if (_dataTable.Rows.Count == 0)
            {
                ButtonNext_Click(this,new EventArgs());
            }
        }

        /// <summary>
        /// Colours the whole row from its RemoteDisplayName when column 0 is formatted: tomato for
        /// "[UNMAPPED]" and medium sea green for anything else. Exceptions are written to the
        /// console and otherwise ignored.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                //do not try to format link column
                if(e.ColumnIndex != 0)
                {
                    return;
                }
                var jrow = dataGridView.Rows[e.RowIndex];
                if(jrow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                {
                    jrow.DefaultCellStyle.BackColor = System.Drawing.Color.Tomato;
                }
                else
                {
                    jrow.DefaultCellStyle.BackColor = System.Drawing.Color.MediumSeaGreen;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Opens the switch picker. Cancel leaves the row untouched; otherwise the chosen id
            // and name go into the current row.
            using (var browser = new FrmSelectObjectFromConnection(SearchObjectType.Switch, 0, false, ""))
            {
                if (browser.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = browser.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = browser.TargetDisplayName;
                // The current row now has a target, so it can be copied to the unmapped rows.
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        /// <summary>
        /// Enables the copy button only when the selected row already has a non-empty
        /// RemoteObjectId. It does nothing while the grid is unbound during a reload.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if(dataGridView.SelectedRows.Count < 1)
            {
                return;
            }
            if(dataGridView.DataSource == null)
            {
                return;
            }
            var jrow = dataGridView.SelectedRows[0];
            buttonCopyToAllUnmappedRows.Enabled = !string.IsNullOrEmpty(jrow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }
    }
}
