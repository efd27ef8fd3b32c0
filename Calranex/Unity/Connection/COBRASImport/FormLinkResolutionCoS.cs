/*
 * Builds a wizard page that lists each COS in the backup database referenced by a selected
 * subscriber or by a selected name lookup handler's search scope, and pairs each with a COS on the
 * destination Connection server. _dataTable holds that list and is shared by the worker-thread
 * loader, the bound grid and the final update. When the page becomes visible with an empty table,
 * ReloadData runs BackgroundLoadData behind a modal splash screen, and AddCosToGrid proposes a
 * mapping for each row. Shown waits for _formLoaded and skips the page when no rows exist.
 * OKToProceed refuses to advance while any row lacks a remote id, then writes every mapping back
 * to the backup COS table.
 */
#region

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
using Calranex.Unity.Connection.COBRASImport.Properties;
using Calranex.Utility;

#endregion

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormLinkResolutionCOS : FrmWizardPageBase
    {
        #region Fields

        /// <summary>
        /// Instance handed out by Default; reset to null when that instance closes, so the next
        /// access creates a fresh form.
        /// </summary>
        private static FormLinkResolutionCOS _defaultInstance;

        private enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName
        }

        /// <summary>
        /// One row per backup COS. Filled on a worker thread by BackgroundLoadData, bound to the
        /// grid afterwards, and read by GetMappings and BackgroundUpdateOfBackupDb.
        /// </summary>
        private DataTable _dataTable;

        /// <summary>
        /// Set once loading has finished or was found unnecessary; FormLinkResolutionCos_Shown
        /// spins until it is true.
        /// </summary>
        private bool _formLoaded;

        #endregion


        #region properties

        /// <summary>
        /// Lazily creates the shared instance and hooks FormClosed so a closed form is never
        /// returned again.
        /// </summary>
        public static FormLinkResolutionCOS Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionCOS();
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

        #region Constructors

        public FormLinkResolutionCOS()
        {
            InitializeComponent();
        }

        #endregion

        #region Methods

        #region Public

        /// <summary>
        /// Copies every table row into a MappingObjectDetails. An unmapped row yields an empty
        /// NewObjectId and the description "[UNMAPPED]".
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> oMappings = new List<MappingObjectDetails>();

            foreach (DataRow row in _dataTable.Rows)
            {
                MappingObjectDetails oMapping = new MappingObjectDetails();

                oMapping.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
                oMapping.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();
                oMapping.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
                oMapping.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();

                oMappings.Add(oMapping);
            }

            return oMappings;
        }

        #endregion

        #region private

        /// <summary>
        /// Creates the table on first use, otherwise only removes its rows, then adds one string
        /// column per enum name. CaseSensitive false makes string comparisons inside the table
        /// ignore case.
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

            _dataTable.CaseSensitive = false;

            foreach (string sType in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dataTable.Columns.Add(sType, typeof (string));
            }
        }

        /// <summary>
        /// Must run after DataSource is set, because the grid columns are generated from the bound
        /// table and are looked up here by name. Hides both id columns and sorts rows by backup
        /// name.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up COS Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText =
                "Existing COS Name on Connection";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;

            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);

            dataGridView.ForceResize();
        }

        /// <summary>
        /// Unbinds the grid first so it is not bound while rows are added from the worker thread.
        /// ShowDialog blocks until the splash's Shown handler has finished the load and closed the
        /// splash, and only then is the table rebound.
        /// </summary>
        private void ReloadData()
        {
            dataGridView.DataSource = null;
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            oSplashScreen.Shown += (a, e) =>
            {
                // The load runs on a worker thread while this UI thread pumps messages every 50
                // ms, keeping the splash responsive until the task completes.
                Task t = Task.Factory.StartNew(() => BackgroundLoadData());
                while (!t.Wait(50))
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
        /// Runs on the worker thread started by ReloadData. UNION merges the two joins and drops
        /// duplicates, so a COS used by both a subscriber and a name lookup handler appears once.
        /// On a failed fetch the error is logged and the table stays empty.
        /// </summary>
        private void BackgroundLoadData()
        {
            _dataTable.Clear();

            OleDbDataReader oResultReader;
            DbFetchResult oDbResult = DirectoryBackupDatabaseFunctions.FillDataReader(
                @"SELECT COS.DisplayName, COS.ObjectID 
            FROM COS
            INNER JOIN Subscribers ON Subscribers.COSObjectID=COS.ObjectID
            WHERE Subscribers.Selected=TRUE
            UNION
            SELECT COS.DisplayName, COS.ObjectID
            FROM COS
            INNER JOIN NameLookupHandlers ON NameLookupHandlers.SearchScopeObjectID=COS.ObjectID
            WHERE NameLookupHandlers.Selected=TRUE
            GROUP BY COS.DisplayName, COS.ObjectID",
                out oResultReader, false);

            if (!oDbResult.Successful)
            {
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionCOS:" + oDbResult, true, true, false, false,
                    false, false, false);
            }
            else
            {
                while (oResultReader.Read())
                {
                    AddCosToGrid(oResultReader["ObjectId"].ToString(), oResultReader["DisplayName"].ToString());
                }
            }

            // Set on both the success and failure paths so FormLinkResolutionCos_Shown stops
            // waiting either way.
            _formLoaded = true;
        }

        /// <summary>
        /// Uses the same two joins as the load query, counting subscribers first and returning
        /// early when that count is positive. A false result means loading would add no rows.
        /// </summary>
        private bool LinksToBeResolved()
        {
            int iCount = DirectoryBackupDatabaseFunctions.GetCount(
                @"SELECT COUNT(*)
            FROM COS
            INNER JOIN Subscribers ON Subscribers.COSObjectID=COS.ObjectID
            WHERE Subscribers.Selected=TRUE");

            if (iCount > 0)
            {
                return true;
            }

            iCount = DirectoryBackupDatabaseFunctions.GetCount(
                @"SELECT count(*)
            FROM COS
            INNER JOIN NameLookupHandlers ON NameLookupHandlers.SearchScopeObjectID=COS.ObjectID
            WHERE NameLookupHandlers.Selected=TRUE");

            return iCount > 0;
        }


        /// <summary>
        /// Adds a row marked "[UNMAPPED]" and then tries sources in order. In standalone-to-tenant
        /// restore mode the row stays unmapped. Otherwise it uses an explicitly supplied remote id,
        /// then a mapping previously stored in the backup database, then a case-insensitive name
        /// match on the destination. Callers here never pass the optional arguments, so the
        /// explicit-id step is skipped.
        /// </summary>
        private void AddCosToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "",
            string pSingleConnectionDisplayName = "")
        {
            DataRow oRow = _dataTable.Rows.Add();
            oRow[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            oRow[TableColumnNames.ObjectId.ToString()] = pObjectId;
            oRow[TableColumnNames.RemoteObjectId.ToString()] = "";
            oRow[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            if (GlobalItems.RestoreMode == COBRASRestoreType.StandalonetoTenantBackup)
            {
                return;
            }

            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                oRow[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                oRow[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return;
            }

            string sOutBackupObjId, sOutBackupDispName, sOutRemoteDispName;
            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.Cos,
                                                                            out sOutBackupObjId,
                                                                            out sOutBackupDispName,
                                                                            out sOutRemoteDispName))
            {
                oRow[TableColumnNames.RemoteObjectId.ToString()] = sOutBackupObjId;
                oRow[TableColumnNames.RemoteDisplayName.ToString()] = sOutBackupDispName;
                return;
            }

            //pDisplayName needs to be escaped for SQL, and to reduce the chance of error, it is converted to lower case
            string sQuery = string.Format(
                "SELECT ObjectId from vw_COS WHERE fn_tolower(DisplayName)::varchar(64)='{0}'",
                pDisplayName.QuerySafe().ToLower());

            // Example: a backup COS named "Sales" is sent as 'sales' and matches a destination row
            // whose lowered DisplayName is "sales". An empty result leaves the row unmapped, and a
            // match keeps the backup name as the remote display name.
            sOutBackupObjId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(sQuery);
            if (!string.IsNullOrEmpty(sOutBackupObjId))
            {
                oRow[TableColumnNames.RemoteObjectId.ToString()] = sOutBackupObjId;
                oRow[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
            }
        }

        #endregion

        #endregion

        #region Overrides

        /// <summary>
        /// This allows us to ensure that the user has the chance to map every object.
        /// If not, the next button will not allow the user to proceed to the next page
        /// until they have provided the information necessary.
        /// </summary>
        /// <returns></returns>
        public override bool OKToProceed()
        {
            // Checks the grid rows rather than the table. The first row with an empty
            // RemoteObjectId becomes the current cell so the user can see which one needs a
            // mapping.
            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = oRow.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            // The wait cursor is turned on before the splash opens and is cleared inside the Shown
            // handler after the update task completes.
            UseWaitCursor = true;
            oSplashScreen.Shown += (a, e) =>
            {
                Task t = Task.Factory.StartNew(() => BackgroundUpdateOfBackupDb());
                while (!t.Wait(50))
                {
                    Application.DoEvents();
                }
                oSplashScreen.Close();
                UseWaitCursor = false;
            };
            oSplashScreen.ShowDialog(this);
            // Returns only after ShowDialog has returned, which happens after the update task has
            // completed and the splash has closed.
            return true;
        }

        /// <summary>
        /// Runs on the worker thread started by OKToProceed. Parameters bind positionally to the
        /// two placeholders: first the remote id as NewObjectId, then the backup ObjectId. One
        /// statement is executed per row.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            string sSql = "UPDATE COS SET NewObjectId=? WHERE ObjectId=?";
            foreach (DataRow row in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(sSql,
                    row[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    row[TableColumnNames.ObjectId.ToString()].ToString());
            }
        }

        /// <summary>
        /// Emptying the table makes FormLinkResolutionCos_VisibleChanged reload the list the next
        /// time this page becomes visible.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        /// <summary>
        /// Creates the table and its columns, which the visibility, grid and button handlers read.
        /// </summary>
        private void FormLinkResolutionCos_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionCos", true, true, false, false, false, false, false);
            InitalizeDataTable();
        }

        /// <summary>
        /// Copies the current row's mapping into every row whose RemoteObjectId is empty. Each
        /// changed row is then recoloured by calling the formatting handler with column 0. With no
        /// current row it only breaks into an attached debugger and returns.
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

            string sRemoteObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            string sRemoteDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = sRemoteObjectId;
                    oRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = sRemoteDisplayName;
                    DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, oRow.Index, null, null, null));
                }
            }
        }

        /// <summary>
        /// Clears the rows so the grid discards the current mappings before ReloadData rebuilds
        /// them, which also drops any mappings chosen by hand.
        /// </summary>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Loads only when the page becomes visible with an empty table, so mappings edited earlier
        /// survive moving away and back. _formLoaded is set even when nothing needs loading, so
        /// FormLinkResolutionCos_Shown does not wait forever.
        /// </summary>
        private void FormLinkResolutionCos_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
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
        /// Pumps messages every 50 ms until loading is marked done. An empty table means nothing
        /// needs resolving, so the page advances itself by invoking the Next handler.
        /// </summary>
        private void FormLinkResolutionCos_Shown(object sender, EventArgs e)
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
        /// Colours the whole row whenever its DisplayName cell is formatted: tomato while the
        /// remote name is "[UNMAPPED]", green otherwise. Any exception is written to the console
        /// and the row keeps its previous colour.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex == (int)TableColumnNames.DisplayName)
                {
                    DataGridViewRow oRow = dataGridView.Rows[e.RowIndex];
                    if (oRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                    {
                        oRow.DefaultCellStyle.BackColor = Color.Tomato;
                    }
                    else
                    {
                        oRow.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Opens the destination COS picker. Cancelling leaves the row unchanged. Otherwise the
        /// chosen target is written into the current row, which now has a remote id, so the copy
        /// button becomes usable.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            using (FrmSelectObjectFromConnection oOwnedBy = new FrmSelectObjectFromConnection(SearchObjectType.Cos))
            {
                if (oOwnedBy.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }

                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = oOwnedBy.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = oOwnedBy.TargetDisplayName;

                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        /// <summary>
        /// Skips work while nothing is selected or the grid is unbound during a reload. Otherwise
        /// it enables copying only when the selected row already has a remote id.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }

            if (dataGridView.DataSource == null)
            {
                return;
            }

            DataGridViewRow row = dataGridView.SelectedRows[0];
            buttonCopyToAllUnmappedRows.Enabled = !string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }

        #endregion

        #region Designer generated code

        #region Fields

        private IContainer components;
        private Button buttonCopyToAllUnmappedRows;
        private Button buttonRefresh;
        private CustomDataGridView dataGridView;

        #endregion

        #region .Net methods

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer methods
        /// <summary>
        /// The grid is read-only with programmatic editing, so mapping values change only through
        /// the double-click picker and the copy button. Full-row single selection guarantees
        /// SelectedRows[0] is the one row the user picked.
        /// </summary>
        private void InitializeComponent()
        {
            buttonCopyToAllUnmappedRows = new System.Windows.Forms.Button();
            buttonRefresh = new System.Windows.Forms.Button();
            dataGridView = new CustomDataGridView();
            ((System.ComponentModel.ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            //
            // buttonCopyToAllUnmappedRows
            //
            buttonCopyToAllUnmappedRows.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            buttonCopyToAllUnmappedRows.Enabled = false;
            buttonCopyToAllUnmappedRows.Image = Resources.copy_24;
            buttonCopyToAllUnmappedRows.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonCopyToAllUnmappedRows.Location = new System.Drawing.Point(12, 491);
            buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            buttonCopyToAllUnmappedRows.Size = new System.Drawing.Size(167, 35);
            buttonCopyToAllUnmappedRows.TabIndex = 96;
            buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            buttonCopyToAllUnmappedRows.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            buttonCopyToAllUnmappedRows.Click += ButtonCopyToAllUnmappedRows_Click;
            //
            // buttonRefresh
            //
            buttonRefresh.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            buttonRefresh.Image = Resources.refresh_24;
            buttonRefresh.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            buttonRefresh.Location = new System.Drawing.Point(751, 491);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new System.Drawing.Size(84, 35);
            buttonRefresh.TabIndex = 95;
            buttonRefresh.Text = "&Refresh   ";
            buttonRefresh.UseVisualStyleBackColor = true;
            buttonRefresh.Click += ButtonRefresh_Click;
            //
            // dataGridView
            //
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom
            | System.Windows.Forms.AnchorStyles.Left
            | System.Windows.Forms.AnchorStyles.Right;
            dataGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            dataGridView.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
            dataGridView.Location = new System.Drawing.Point(12, 119);
            dataGridView.MultiSelect = false;
            dataGridView.Name = "dataGridView";
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            dataGridView.ShowEditingIcon = false;
            dataGridView.Size = new System.Drawing.Size(823, 366);
            dataGridView.TabIndex = 94;
            dataGridView.CellDoubleClick += DataGridView_CellDoubleClick;
            dataGridView.CellFormatting += DataGridView_CellFormatting;
            dataGridView.SelectionChanged += DataGridView_SelectionChanged;
            //
            // FormLinkResolutionCOS
            //
            AutoScaleDimensions = new System.Drawing.SizeF(6.0F, 13.0F);
            ClientSize = new System.Drawing.Size(847, 584);
            Controls.Add(buttonCopyToAllUnmappedRows);
            Controls.Add(buttonRefresh);
            Controls.Add(dataGridView);
            Name = "FormLinkResolutionCOS";
            Text = "ERROR";
            Load += FormLinkResolutionCos_Load;
            Shown += FormLinkResolutionCos_Shown;
            VisibleChanged += FormLinkResolutionCos_VisibleChanged;
            Controls.SetChildIndex(dataGridView, 0);
            Controls.SetChildIndex(buttonRefresh, 0);
            Controls.SetChildIndex(buttonCopyToAllUnmappedRows, 0);
            ((System.ComponentModel.ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
