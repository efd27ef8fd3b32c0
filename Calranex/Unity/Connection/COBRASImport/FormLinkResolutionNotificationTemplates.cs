/*
 * Lists the notification templates in the backup database that are used by the HTML notification
 * devices of selected subscribers, and lets the user map each one to a template on the destination
 * server. When the page becomes visible with an empty table, it loads the rows on a background
 * task behind a splash dialog. Each row is prefilled from a stored earlier mapping or from a
 * case-insensitive name match on the destination, or else left as "[UNMAPPED]" with an empty
 * remote id. OKToProceed refuses to continue until every row has a remote id, then writes each
 * mapping back to the backup database. If there is nothing to map, Shown advances the wizard on
 * its own.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Data.OleDb;
using System.Threading.Tasks;

using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormLinkResolutionNotificationTemplates : FrmWizardPageBase
    {
        #region Class Variables

        /// <summary>
        /// Instance handed out by Default; the FormClosed handler sets it back to null, so the next
        /// access after a close builds a fresh form.
        /// </summary>
        private static FormLinkResolutionNotificationTemplates _defaultInstance;
        /// <summary>
        /// The member names double as the column names of _dataTable and the bound grid.
        /// InitalizeDataTable adds the columns in declaration order. ObjectId and DisplayName
        /// describe the backed up template; the Remote members describe the destination template.
        /// </summary>
        private enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName
        }
        /// <summary>
        /// Row store the grid binds to. Load creates it, the background loader fills it, and
        /// GetMappings, OKToProceed and BackgroundUpdateOfBackupDb read it.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Set by BackgroundLoadData and by the VisibleChanged handler; the Shown handler spins
        /// until it is true.
        /// </summary>
        private bool _formLoaded;

        private IContainer components;
        private Button buttonCopyToAllUnmappedRows;
        private Button buttonRefresh;
        private CustomDataGridView dataGridView;

        #endregion

        #region Properties
        public static FormLinkResolutionNotificationTemplates Default
        {

            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionNotificationTemplates();
                    // The handler is static because it only resets the shared field.
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }

                return _defaultInstance;
            }
        }
        #endregion

        #region Ctors
        public FormLinkResolutionNotificationTemplates():base()
        {
            InitializeComponent();
        }
        #endregion

        #region Instance Variables | Properties | Events
        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        #endregion

        #region Methods

        #region Public Methods
        /// <summary>
        /// Return a list of mappings from each backed up template to its template on the destination server
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> mapList = new List<MappingObjectDetails>();
            // Rows still unmapped are included too, with an empty new id and "[UNMAPPED]" as the
            // new description.
            foreach (DataRow row in _dataTable.Rows)
            {
                MappingObjectDetails map = new MappingObjectDetails();
                map.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
                map.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();
                map.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
                map.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                mapList.Add(map);
            }
            return mapList;
        }

        #endregion
 
        #region Private Methods
        /// <summary>
        /// Called from the Load handler, once per form instance.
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

            // Makes string comparisons within the table, such as sorting, ignore case.
            _dataTable.CaseSensitive = false;
            //Use all strings here and above to avoid trimming of our string representations
            foreach (string tableColumNames in Enum.GetNames(typeof(TableColumnNames)))
            {
                // Every column is a string, so ids are kept exactly as read.
                _dataTable.Columns.Add(tableColumNames, typeof(string));
            }
        }

        /// <summary>
        /// Needs the columns that exist only once DataSource is bound, so it runs after the table
        /// is rebound in ReloadData.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Template Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Template Name on Connection";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;
            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            // Sorted ascending by the backed up template name.
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        private void ReloadData()
        {//Crude but it works
            // Unbinds the grid so that rows added by the background task are not pushed into the
            // control off the UI thread.
            dataGridView.DataSource = null;           
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            // The load starts only once the splash is on screen. The handler polls the task every
            // 50 ms, pumping messages meanwhile, then closes the splash, which ends ShowDialog and
            // lets the table be rebound.
            oSplashScreen.Shown += (a, e) =>
            {
                var task = Task.Factory.StartNew(BackgroundLoadData);
                while (!task.Wait(50))
                {
                    Application.DoEvents();
                }
                oSplashScreen.Close();
                return;
            };
            oSplashScreen.ShowDialog();
            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Runs on a worker task. The query groups by name and id, so a template used by several
        /// selected subscribers appears only once.
        /// </summary>
        private void BackgroundLoadData()
        {
            OleDbDataReader reader;
            //normal template
            _dataTable.Clear();
            DbFetchResult _dbFetchResult = DirectoryBackupDatabaseFunctions.FillDataReader("select cuc_notificationtemplate.notificationtemplatename, cuc_NotificationTemplate.NotificationTemplateId from cuc_NotificationTemplate, cuc_NotificationDeviceHtml, Subscribers WHERE cuc_NotificationDeviceHtml.NotificationTemplateId = cuc_NotificationTemplate.NotificationTemplateId AND cuc_NotificationDeviceHtml.SubscriberObjectId=Subscribers.ObjectId AND Subscribers.Selected = True GROUP BY cuc_notificationtemplate.notificationtemplatename, cuc_NotificationTemplate.NotificationTemplateId", out reader);
         
            //****NOTE:: the subscriberobject id in the HTML table doesn't have a hypen prefix for devices to prevent the foreign key constraing from caring, where as the one in the subscribers table does! SO DO NOT CHANGE THIS TO INCLUDE A HYPHEN!


            if (_dbFetchResult.Successful == false)
            {
                // On failure the error is logged and the table stays empty; _formLoaded is still
                // set below, so Shown does not wait forever.
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionNotificationTemplates:" + _dbFetchResult.ToString(), true);
               
            }
            else
            {
                //Load the grid
                while (reader.Read())
                {
                    // Passes no single-connection values, so each row goes through the
                    // stored-mapping lookup and then the name lookup.
                    AddTemplateToGrid(reader["NotificationTemplateId"].ToString(), reader["notificationtemplatename"].ToString());
                }                
            }
            _formLoaded = true;
        }

        private bool LinksToBeResolved()
        {
            // Uses the same joins as the load query; any result above zero is taken to mean there
            // are templates to map.
            int Count = DirectoryBackupDatabaseFunctions.GetCount("select COUNT(*) from cuc_NotificationTemplate, cuc_NotificationDeviceHtml, Subscribers WHERE cuc_NotificationDeviceHtml.NotificationTemplateId = cuc_NotificationTemplate.NotificationTemplateId AND cuc_NotificationDeviceHtml.SubscriberObjectId=Subscribers.ObjectId AND Subscribers.Selected = True GROUP BY cuc_notificationtemplate.notificationtemplatename, cuc_NotificationTemplate.NotificationTemplateId");
                       
            return Count > 0;
        }

        /// <summary>
        /// Every row starts as empty id plus "[UNMAPPED]"; the branches below may overwrite both.
        /// </summary>
        private void AddTemplateToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
        {
            DataRow row = _dataTable.Rows.Add();
            row[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            row[TableColumnNames.ObjectId.ToString()] = pObjectId;
            row[TableColumnNames.RemoteObjectId.ToString()] = "";
            row[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            //If we are doing a standalneon to tenant restore, which mode are we in?
            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                // In this restore mode no automatic resolution is tried, so the row stays
                // unmapped.
                return;
            }

            //For a migration from pod to pod if we are importing exactly 1 template we can just do a 1-> * mapping.
            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                // Caller-supplied values take priority over both lookups.
                row[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                row[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
            }
            else
            {//try to resolve links. First see if we have prevous mappings (stored in the Backup DB on the server).
                string remoteObjectId, remoteDisplayName, remoteDtmf;
                // The DTMF value returned here is not used for templates.
                if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.NotificationTemplate, out remoteObjectId, out remoteDisplayName, out remoteDtmf) == true)
                {
                    row[TableColumnNames.RemoteObjectId.ToString()] = remoteObjectId;
                    row[TableColumnNames.RemoteDisplayName.ToString()] = remoteDisplayName;
                }
                else
                {
                    // Both sides are lowercased, so a backup name "Default Template" matches
                    // "default template" on the destination. The name goes through QuerySafe
                    // before it is formatted into the SQL text.
                    string query = string.Format("SELECT NotificationTemplateId as ObjectId from vw_NotificationTemplate WHERE fn_tolower(notificationtemplatename)::varchar(255)='{0}'", pDisplayName.QuerySafe().ToLower());
                    remoteObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(query);
                    if (string.IsNullOrEmpty(remoteObjectId) == false)
                    {
                        row[TableColumnNames.RemoteObjectId.ToString()] = remoteObjectId;
                        // The backup name is shown, not the destination's own spelling of it.
                        row[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
                    }
                }
            }
        }
        #endregion
               
        #endregion

        #region Event Handlers

        /// <summary>
        /// The check is on an empty RemoteObjectId, not on the "[UNMAPPED]" text. The first failing
        /// row becomes the current cell and the page stays put.
        /// </summary>
        public override bool OKToProceed()
        {
            //Validate that we do have all rows in place
            foreach (DataGridViewRow r in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(r.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = r.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }
            
            // After validation passes, the backup update runs behind a splash in the same polling
            // pattern as ReloadData. The method returns true only after the dialog closes, that
            // is, once every row has been written.
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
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
                return;
            };
            oSplashScreen.ShowDialog(this);
            return true;
            
        }

        private void BackgroundUpdateOfBackupDb()
        {
            // Positional parameters: the first ? takes the new destination id and the second takes
            // the backup template id, matching the argument order below.
            string updateCmd = "UPDATE CUC_NotificationTemplate SET NewObjectId=? WHERE NotificationTemplateId=?"; 
            foreach (DataRow r in _dataTable.Rows)
            {                
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(updateCmd,r[TableColumnNames.RemoteObjectId.ToString()].ToString(), r[TableColumnNames.ObjectId.ToString()].ToString() ); 
            }          
        }

        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Emptying the table makes VisibleChanged reload the rows when the user comes back to
            // this page.
            _dataTable.Clear();            
            base.ButtonPrevious_Click(sender, e);      
        }

        /// <summary>
        /// Copies the current row's mapping into every row whose remote id is empty and leaves
        /// mapped rows untouched. The button is enabled only when the selected row has a remote id.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            if (dataGridView.CurrentRow == null)
            {
                if (Debugger.IsAttached)
                {
                    // With no current row it breaks into an attached debugger; otherwise it
                    // silently does nothing.
                    Debugger.Break();
                }
                return;
            }
            string targetObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            string targetDIsplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
            foreach (DataGridViewRow r in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(r.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    r.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = targetObjectId;
                    r.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = targetDIsplayName;
                    // Runs the colouring logic by hand for column 0 so the row turns green without
                    // waiting for a repaint to format it.
                    DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, r.Index, null, null, null));
                }
            }            
        }

        private void FormLinkResolutionNotificationTemplates_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionNotificationTemplates", true);
            InitalizeDataTable();
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // BackgroundLoadData clears the table again, so this only empties the rows before the
            // splash appears.
            _dataTable.Clear();
            ReloadData();
        }

        private void FormLinkResolutionNotificationTemplates_VisibleChanged(object sender, EventArgs e)
        {
            if (Visible == false)
                return;

            // Rows already present, for example after stepping forward and back, are kept along
            // with the user's edits.
            if (_dataTable.Rows.Count > 0)
                return;

            // When nothing needs mapping, the table stays empty and Shown skips ahead to the next
            // page.
            if (LinksToBeResolved())
            {
                ReloadData();              
            }
            _formLoaded = true;
        }

        private void FormLinkResolutionNotificationTemplates_Shown(object sender, EventArgs e)
        {
            //due to a race condition on VisibleChanged and Shown we need to wait until the UI is loaded here
            while (_formLoaded == false)
            {
                // Waits in 50 ms steps while pumping messages, so the VisibleChanged work,
                // including its splash dialog, can finish first.
                Thread.Sleep(50);
                Application.DoEvents();
            }
            //if we don't have anything to set, it means that we're all set and can just move on
            if (_dataTable.Rows.Count == 0)
                ButtonNext_Click(this, new EventArgs());
        }

        /// <summary>
        /// Only the event for column 0 recolours the row: tomato while the remote name reads
        /// "[UNMAPPED]", sea green otherwise. Errors such as a null cell value are written to the
        /// console and ignored.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0)
                {
                    DataGridViewRow row = dataGridView.Rows[e.RowIndex];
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
        /// Opens a picker of destination templates. Cancel leaves the row unchanged; otherwise the
        /// picked id and name replace the current row's mapping, whichever cell was clicked.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            //Prompt to change the linked object            
            using (FrmSelectObjectFromConnection f = new FrmSelectObjectFromConnection(SearchObjectType.NotificationTemplate))
            {
                if (f.ShowDialog() == DialogResult.Cancel)
                    return;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = f.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = f.TargetDisplayName;
                // The current row now has a mapping, so it can be copied to the rest.
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Returns early when nothing is selected, and while the grid is unbound during a
            // reload.
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }
            if (dataGridView.DataSource == null)
            {
                return;
            }
            DataGridViewRow row = dataGridView.SelectedRows[0];
            // The copy button is enabled only when the selected row already has a destination id
            // to copy.
            buttonCopyToAllUnmappedRows.Enabled = !string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }

        #endregion

        #region Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is read-only, edited only from code, and allows a single full-row selection, so
        /// mappings change only through double-click or copy. The copy button starts disabled.
        /// </summary>
        private void InitializeComponent()
        {
            buttonCopyToAllUnmappedRows = new Button();
            buttonRefresh = new Button();
            dataGridView = new CustomDataGridView();
            ((ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            // 
            // buttonCopyToAllUnmappedRows
            // 
            buttonCopyToAllUnmappedRows.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonCopyToAllUnmappedRows.Enabled = false;
            buttonCopyToAllUnmappedRows.Image = Properties.Resources.copy_24;
            buttonCopyToAllUnmappedRows.ImageAlign = ContentAlignment.MiddleRight;
            buttonCopyToAllUnmappedRows.Location = new Point(12, 491);
            buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            buttonCopyToAllUnmappedRows.Size = new Size(167, 35);
            buttonCopyToAllUnmappedRows.TabIndex = 99;
            buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            buttonCopyToAllUnmappedRows.TextAlign = ContentAlignment.MiddleLeft;
            buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            buttonCopyToAllUnmappedRows.Click += ButtonCopyToAllUnmappedRows_Click;
            // 
            // buttonRefresh
            // 
            buttonRefresh.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonRefresh.Image = Properties.Resources.refresh_24;
            buttonRefresh.ImageAlign = ContentAlignment.MiddleRight;
            buttonRefresh.Location = new Point(751, 491);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(84, 35);
            buttonRefresh.TabIndex = 98;
            buttonRefresh.Text = "&Refresh   ";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += ButtonRefresh_Click;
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
            dataGridView.Size = new Size(823, 366);
            dataGridView.TabIndex = 97;
            dataGridView.CellDoubleClick += DataGridView_CellDoubleClick;
            dataGridView.CellFormatting += DataGridView_CellFormatting;
            dataGridView.SelectionChanged += DataGridView_SelectionChanged;
            // 
            // FormLinkResolutionNotificationTemplates
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            ClientSize = new Size(847, 584);
            Controls.Add(buttonCopyToAllUnmappedRows);
            Controls.Add(buttonRefresh);
            Controls.Add(dataGridView);
            Name = "FormLinkResolutionNotificationTemplates";
            Text = "ERROR";
            Load += FormLinkResolutionNotificationTemplates_Load;
            Shown += FormLinkResolutionNotificationTemplates_Shown;
            VisibleChanged += FormLinkResolutionNotificationTemplates_VisibleChanged;
            Controls.SetChildIndex(dataGridView, 0);
            Controls.SetChildIndex(buttonRefresh, 0);
            Controls.SetChildIndex(buttonCopyToAllUnmappedRows, 0);
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }

}
