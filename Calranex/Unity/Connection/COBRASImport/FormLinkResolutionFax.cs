/*
 * A wizard page that lets the user map each fax server used by selected subscribers in a backup
 * database to a fax server on the destination Connection server. When the page becomes visible
 * with an empty table, it checks whether any links need resolving and, if so, fills a shared
 * DataTable on a background task behind a splash screen. Each row starts from a stored earlier
 * mapping or a case-insensitive name match on the destination. The user fills the rest by
 * double-clicking a row or by copying one row's target to all unmapped rows. OKToProceed requires
 * every row to have a target, then writes each target's id back into the backup; GetMappings
 * returns the same pairs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;
using Calranex.Unity.Connection.COBRASImport.Properties;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormLinkResolutionFax : FrmWizardPageBase
    {
        /// <summary>
        /// Each name becomes both a DataTable column and the grid column bound to it, in declared
        /// order, so DisplayName is grid column 0, the index DataGridView_CellFormatting tests for.
        /// </summary>
        private enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName,
        }

        /// <summary>
        /// Created once on Load and then only cleared, never replaced; background tasks fill and
        /// read it while the UI thread waits.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Set by BackgroundLoadData or by the visibility handler; the Shown handler waits until it
        /// is true.
        /// </summary>
        private bool _formLoaded;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button buttonCopyToAllUnmappedRows;
        private System.Windows.Forms.Button buttonRefresh;
        private CustomDataGridView dataGridView;

        #region defaultInstance Code
        /// <summary>
        /// Defined this way so a FormLinkResolutionFax object may be created from 
        /// any other form without an explicit New nor Load
        /// </summary>
        private static FormLinkResolutionFax _defaultInstance;

        /// <summary>
        /// Created on first access; closing the form clears the field, so the next access builds a
        /// new page.
        /// </summary>
        public static FormLinkResolutionFax Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionFax();
                    _defaultInstance.FormClosed += defaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        private static void defaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }
        #endregion

        #region Constructors

        public FormLinkResolutionFax()
        {
            InitializeComponent();
        }
        #endregion

        /// <summary>
        /// Gives one entry per row, unmapped rows included, with an empty NewObjectId and the
        /// "[UNMAPPED]" description in that case.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> oResult = new List<MappingObjectDetails>();

            foreach (DataRow oDataRow in this._dataTable.Rows)
            {
                MappingObjectDetails oMappingObjectDetails = new MappingObjectDetails();

                oMappingObjectDetails.OldObjectId = oDataRow[TableColumnNames.ObjectId.ToString()].ToString();
                oMappingObjectDetails.OldObjectDescription = oDataRow[TableColumnNames.DisplayName.ToString()].ToString();
                oMappingObjectDetails.NewObjectId = oDataRow[TableColumnNames.RemoteObjectId.ToString()].ToString();
                oMappingObjectDetails.NewObjectDescription = oDataRow[TableColumnNames.RemoteDisplayName.ToString()].ToString();

                oResult.Add(oMappingObjectDetails);
            }

            return oResult;
        }

        #region Private method


        
        /// <summary>
        /// Only Load calls this, so the columns are added once; later reloads clear rows and keep
        /// the columns.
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

            // Makes string comparisons inside the table, such as sorting, ignore case.
            _dataTable.CaseSensitive = false;

            foreach (string oColumn in Enum.GetNames(typeof(TableColumnNames)))
            {
                this._dataTable.Columns.Add(oColumn, typeof(string));
            }
        }

        /// <summary>
        /// Runs after the grid is rebound, because bound columns only exist once DataSource is set;
        /// the two id columns are hidden and rows are sorted by backed-up name.
        /// </summary>
        private void UpdateGridDisplay()
        {
            this.dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Fax Server Name";
            this.dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Fax Server on Connection";

            this.dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            this.dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;

            this.dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridView.AutoSize = true;
            this.dataGridView.ColumnHeadersDefaultCellStyle.Font = new System.Drawing.Font(this.dataGridView.Font, System.Drawing.FontStyle.Bold);
            this.dataGridView.Sort(this.dataGridView.Columns[TableColumnNames.DisplayName.ToString()], System.ComponentModel.ListSortDirection.Ascending);
            this.dataGridView.ForceResize();
        }

        /// <summary>
        /// Unbinds the grid first so it is not bound while the background task adds rows to the
        /// table.
        /// </summary>
        private void ReloadData()
        {
            this.dataGridView.DataSource = null;

            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            // The handler runs on the UI thread, starts the load and pumps messages every 50 ms
            // until it ends; closing the splash then ends ShowDialog, so rebinding happens only
            // after loading has finished.
            oSplashScreen.Shown += (a, e) =>
            {
                var oTask = Task.Factory.StartNew(this.BackgroundLoadData);
                while (!oTask.Wait(50))
                {
                    Application.DoEvents();
                }

                oSplashScreen.Close();
            };

            oSplashScreen.ShowDialog(this);

            this.dataGridView.DataSource = _dataTable;
            this.UpdateGridDisplay();
        }

        /// <summary>
        /// Every result row goes to AddFaxServerToGrid without the single-connection arguments, so
        /// each one tries the earlier-mapping lookup and then the name match.
        /// </summary>
        private void BackgroundLoadData()
        {
            _dataTable.Clear();

            OleDbDataReader oDataReader;

            // The inner join gives one row per selected subscriber, and DISTINCT lists a fax server
            // shared by several selected users only once.
            DbFetchResult oResult = DirectoryBackupDatabaseFunctions.FillDataReader(@"SELECT DISTINCT CUC_FaxServer.FaxServerName as DisplayName, CUC_FaxServer.ObjectID FROM CUC_FaxServer INNER JOIN Subscribers ON CUC_FaxServer.ObjectID=Subscribers.FaxServerObjectId WHERE Subscribers.Selected = TRUE", out oDataReader);

            if (oResult.Successful)
            {
                while (oDataReader.Read())
                {
                    this.AddFaxServerToGrid(oDataReader["ObjectId"].ToString(), oDataReader["DisplayName"].ToString());
                }
            }
            else
            {
                // On failure the table stays empty, yet the flag below is still set, so the Shown
                // handler skips the page as if nothing needed mapping.
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionFax:" + oResult.ToString());
            }

            _formLoaded = true;
        }

        /// <summary>
        /// Uses the same join and filter as the load query, so a true result means loading should
        /// give at least one row.
        /// </summary>
        private bool LinksToBeResolved()
        {
            //No need to resolve for < 7.0 as SMTP addressing was used then, so this can be skipped
            if (!DirectoryBackupDatabaseFunctions.BackedUpUnityVersion.IsVersionAtLeast(7, 0, 0, 0, 0))
            {
                return false;
            }

            return (DirectoryBackupDatabaseFunctions.GetCount(@"SELECT COUNT(*) FROM CUC_FaxServer INNER JOIN Subscribers ON CUC_FaxServer.ObjectID=Subscribers.FaxServerObjectId WHERE Subscribers.Selected = TRUE") > 0);
        }

        /// <summary>
        /// An empty RemoteObjectId is what marks a row unmapped for OKToProceed, the copy button
        /// and the selection handler, while the "[UNMAPPED]" text drives the row colour.
        /// </summary>
        private void AddFaxServerToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
        {
            DataRow newDataRow = this._dataTable.Rows.Add();
            newDataRow[TableColumnNames.DisplayName.ToString()] = pDisplayName;

            newDataRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
            newDataRow[TableColumnNames.RemoteObjectId.ToString()] = "";
            newDataRow[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            // Order of choice: a supplied destination id, then a mapping stored in the backup,
            // then a name match on the destination; the first to give a value wins.
            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                //If we only have one item to resolve we don't need to worry about searching for previous mapping or alias matches
                newDataRow[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                newDataRow[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
            }
            else
            {
                //See if a previous mapping can be found in the backup (from a previous run of the tool)
                string oPreviousMappedObjectId;
                string oPreviousMappedDisplayName;
                string oObjectAlias;

                if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.FaxServer, out oPreviousMappedObjectId, out oPreviousMappedDisplayName, out oObjectAlias))
                {
                    newDataRow[TableColumnNames.RemoteObjectId.ToString()] = oPreviousMappedObjectId;
                    newDataRow[TableColumnNames.RemoteDisplayName.ToString()] = oPreviousMappedDisplayName;
                }
                else
                {
                    //Now Compare with DisplayName
                    string oQuery = "SELECT ObjectId from vw_FaxServer WHERE fn_tolower(FaxServerName)::varchar(64)='" + pDisplayName.QuerySafe().ToLower() + "'";
                    oPreviousMappedObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(oQuery, true);
                    if (!string.IsNullOrEmpty(oPreviousMappedObjectId))
                    {
                        newDataRow[TableColumnNames.RemoteObjectId.ToString()] = oPreviousMappedObjectId;
                        // The query returns only an ObjectId, so the row shows the backed-up name
                        // as the target's name.
                        newDataRow[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
                    }
                }
            }
        }

        /// <summary>
        /// The first row without a target becomes the current cell and the page stays open;
        /// otherwise the mappings are written behind a splash screen with the wait cursor on.
        /// </summary>
        public override bool OKToProceed()
        {
            //validate all has been resolved

            foreach (DataGridViewRow oDataRow in this.dataGridView.Rows)
            {
                // Reads the grid rows, not the table, so the check sees what the user has set
                // through the grid.
                if (string.IsNullOrEmpty(oDataRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    this.dataGridView.CurrentCell = oDataRow.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            //update backup database values

            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";

            UseWaitCursor = true;
            oSplashScreen.Shown += (a, e) =>
            {
                var oTask = Task.Factory.StartNew(this.BackgroundUpdateOfBackupDb);
                while (!oTask.Wait(50))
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
        /// OleDb binds "?" parameters by position, so the new id must be passed before the old
        /// ObjectId.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            string oQuery = "UPDATE CUC_FaxServer SET NewObjectId=? WHERE ObjectId=?";
            
            foreach (DataRow oDataRow in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(oQuery, oDataRow[TableColumnNames.RemoteObjectId.ToString()].ToString(), oDataRow[TableColumnNames.ObjectId.ToString()].ToString());
            }
        }

        /// <summary>
        /// Emptying the table makes the visibility handler load fresh rows when the user comes back
        /// to this page.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        #endregion

        #region Event Handlers

        private void FormLinkResolutionFax_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionFax");
            this.InitalizeDataTable();
        }

        /// <summary>
        /// Reloads directly, without the version and count check that the visibility handler makes.
        /// </summary>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            this.ReloadData();
        }

        /// <summary>
        /// Copies the current row's target into every row whose RemoteObjectId is empty; rows that
        /// already have a target keep it.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            // With no current row nothing is copied; the break only happens when a debugger is
            // attached.
            if (this.dataGridView.CurrentRow == null)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                return;
            }

            string oMemberObjectId = this.dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            string oMemberDisplayName = this.dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            foreach (DataGridViewRow oDataRow in this.dataGridView.Rows)
            {
                //skip the current row

                if (string.IsNullOrEmpty(oDataRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    oDataRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = oMemberObjectId;
                    oDataRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = oMemberDisplayName;

                    // Calls the formatting handler for column 0 of the changed row so its colour
                    // updates at once.
                    this.DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, oDataRow.Index, null, null, null) );
                }
            }
        }

        /// <summary>
        /// Ignores hiding, and keeps existing rows so mappings made earlier survive when the user
        /// moves off the page and back without going Previous.
        /// </summary>
        private void FormLinkResolutionFax_VisibleChanged(object sender, EventArgs e)
        {
            if (!this.Visible)
            {
                return;
            }

            if (_dataTable.Rows.Count > 0)
            {
                return;
            }

            if (this.LinksToBeResolved())
            {
                this.ReloadData();
            }

            // Set even when nothing was loaded, so the Shown handler stops waiting and skips the
            // empty page.
            _formLoaded = true;
        }

        /// <summary>
        /// Pumps messages every 50 ms until loading is done; an empty table then moves the wizard
        /// straight on with ButtonNext_Click.
        /// </summary>
        private void FormLinkResolutionFax_Shown(object sender, EventArgs e)
        {
            while (!_formLoaded)
            {
                System.Threading.Thread.Sleep(50);
                Application.DoEvents();
            }

            //if there's nothing to show there's no point displaying this page

            if (_dataTable.Rows.Count == 0)
            {
                this.ButtonNext_Click(this, new EventArgs());
            }
        }

        /// <summary>
        /// Only the call for column 0 recolours the row, once per row, based on the displayed
        /// target name; any exception, such as from an empty cell value, is written to the console
        /// and the row keeps its colour.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == 0)
                {
                    //show the users what has stillNOT yet been resolved by giving those rows a weird color

                    DataGridViewRow oDataRow = this.dataGridView.Rows[e.RowIndex];
                    if (oDataRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                    {
                        oDataRow.DefaultCellStyle.BackColor = System.Drawing.Color.Tomato;
                    }
                    else
                    {
                        oDataRow.DefaultCellStyle.BackColor = System.Drawing.Color.MediumSeaGreen;
                    }
                }
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Cancelling leaves the current row as it was; a choice sets both target cells and enables
        /// the copy button.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            using (FrmSelectObjectFromConnection oFrmSelectObjectFromConnection = new FrmSelectObjectFromConnection(SearchObjectType.FaxServer))
            {
                if (oFrmSelectObjectFromConnection.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                this.dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = oFrmSelectObjectFromConnection.TargetObjectId;
                this.dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = oFrmSelectObjectFromConnection.TargetDisplayName;

                this.buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        /// <summary>
        /// Skipped with no selection or while the grid is unbound during a reload; otherwise the
        /// copy button is enabled only when the selected row already has a target id.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (this.dataGridView.SelectedRows.Count < 1)
            {
                return;
            }

            if (this.dataGridView.DataSource == null)
            {
                return;
            }

            DataGridViewRow oDataRow = this.dataGridView.SelectedRows[0];
            this.buttonCopyToAllUnmappedRows.Enabled = !(string.IsNullOrEmpty(oDataRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()));
        }
        #endregion

        #region Dynamics Implementation
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
        this.buttonCopyToAllUnmappedRows = new System.Windows.Forms.Button();
        this.buttonRefresh = new System.Windows.Forms.Button();
        this.dataGridView = new Calranex.Unity.Connection.COBRASImport.CustomDataGridView();
        ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).BeginInit();
        this.SuspendLayout();
        // 
        // buttonCopyToAllUnmappedRows
        // 
        this.buttonCopyToAllUnmappedRows.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
        this.buttonCopyToAllUnmappedRows.Enabled = false;
        this.buttonCopyToAllUnmappedRows.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.copy_24;
        this.buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(12, 491);
        this.buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
        this.buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(167, 35);
        this.buttonCopyToAllUnmappedRows.TabIndex = 108;
        this.buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
        this.buttonCopyToAllUnmappedRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
        this.buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
        this.buttonCopyToAllUnmappedRows.Click += new System.EventHandler(this.ButtonCopyToAllUnmappedRows_Click);
        // 
        // buttonRefresh
        // 
        this.buttonRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
        this.buttonRefresh.Image = global::Calranex.Unity.Connection.COBRASImport.Properties.Resources.refresh_24;
        this.buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
        this.buttonRefresh.Location = new System.Drawing.Point(751, 491);
        this.buttonRefresh.Name = "buttonRefresh";
        this.buttonRefresh.Size = new System.Drawing.Size(84, 35);
        this.buttonRefresh.TabIndex = 107;
        this.buttonRefresh.Text = "&Refresh   ";
        this.buttonRefresh.UseVisualStyleBackColor = true;
        this.buttonRefresh.Click += new System.EventHandler(this.ButtonRefresh_Click);
        // 
        // dataGridView
        // 
        this.dataGridView.AllowUserToAddRows = false;
        this.dataGridView.AllowUserToDeleteRows = false;
        this.dataGridView.AllowUserToResizeRows = false;
        this.dataGridView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
        this.dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
        this.dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
        this.dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
        this.dataGridView.Location = new System.Drawing.Point(12, 119);
        this.dataGridView.MultiSelect = false;
        this.dataGridView.Name = "dataGridView";
        this.dataGridView.ReadOnly = true;
        this.dataGridView.RowHeadersVisible = false;
        this.dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
        this.dataGridView.ShowEditingIcon = false;
        this.dataGridView.Size = new System.Drawing.Size(823, 366);
        this.dataGridView.TabIndex = 106;
        this.dataGridView.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.DataGridView_CellDoubleClick);
        this.dataGridView.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.DataGridView_CellFormatting);
        this.dataGridView.SelectionChanged += new System.EventHandler(this.DataGridView_SelectionChanged);
        // 
        // FormLinkResolutionFax
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.ClientSize = new System.Drawing.Size(847, 584);
        this.Controls.Add(this.buttonCopyToAllUnmappedRows);
        this.Controls.Add(this.buttonRefresh);
        this.Controls.Add(this.dataGridView);
        this.Name = "FormLinkResolutionFax";
        this.Text = "ERROR";
        this.Load += new System.EventHandler(this.FormLinkResolutionFax_Load);
        this.Shown += new System.EventHandler(this.FormLinkResolutionFax_Shown);
        this.VisibleChanged += new System.EventHandler(this.FormLinkResolutionFax_VisibleChanged);
        this.Controls.SetChildIndex(this.dataGridView, 0);
        this.Controls.SetChildIndex(this.buttonRefresh, 0);
        this.Controls.SetChildIndex(this.buttonCopyToAllUnmappedRows, 0);
        ((System.ComponentModel.ISupportInitialize)(this.dataGridView)).EndInit();
        this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
