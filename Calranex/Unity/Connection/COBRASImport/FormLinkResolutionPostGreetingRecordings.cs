/*
 * Builds a wizard page where the user maps each backed-up post-greeting recording to a recording
 * on the destination Connection server. The recordings listed are those referenced by selected
 * call handlers in the backup database but not selected themselves. When the page becomes visible
 * with an empty table, a background task fills _dataTable behind a splash screen, and each row is
 * pre-mapped from a previous mapping or an exact name match where one exists. The user fixes the
 * remaining rows by double-clicking them or copying one row's target to all unmapped rows.
 * OKToProceed blocks while any row lacks a target, then writes every mapping back to the backup
 * database. The Shown handler polls _formLoaded, which both load paths set, and skips straight to
 * the next page when there is nothing to map.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    /// <summary>
    /// Rows are kept in _dataTable and shown through the bound dataGridView; GetMappings and the
    /// backup update read the table, while validation and copying walk the grid rows.
    /// </summary>
    public class FormLinkResolutionPostGreetingRecordings : FrmWizardPageBase
    {
        /// <summary>
        /// Each name doubles as a DataTable column name and, through binding, a grid column name,
        /// so renaming one breaks every string lookup in this class.
        /// </summary>
        private enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName
        }

        private static FormLinkResolutionPostGreetingRecordings _defaultInstance;

        /// <summary>
        /// Lazily creates a single shared instance; the FormClosed handler nulls it, so the next
        /// access after a close builds a fresh form instead of returning a disposed one.
        /// </summary>
        public static FormLinkResolutionPostGreetingRecordings Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionPostGreetingRecordings();
                    _defaultInstance.FormClosed += DefaultInstance_FormClosed;
                }
                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }

        /// <summary>
        /// Created in the Load handler; it is filled on a thread-pool task and bound to the grid
        /// only after that task finishes.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Polled by the Shown handler; set by BackgroundLoadData and by VisibleChanged, and never
        /// reset to false here.
        /// </summary>
        private bool _formLoaded;

        private IContainer components;
        private Button buttonCopyToAllUnmappedRows;
        private Button buttonRefresh;
        private CustomDataGridView dataGridView;

        public FormLinkResolutionPostGreetingRecordings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called after Load has created the table; an unmapped row yields an empty
        /// NewObjectId and "[UNMAPPED]" as NewObjectDescription.
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            var oListMappings = new List<MappingObjectDetails>();
            foreach (DataRow oDataRow in _dataTable.Rows)
            {
                var oMappingObjectDetails = new MappingObjectDetails();
                oMappingObjectDetails.OldObjectId = oDataRow[TableColumnNames.ObjectId.ToString()].ToString();
                oMappingObjectDetails.OldObjectDescription = oDataRow[TableColumnNames.DisplayName.ToString()].ToString();
                oMappingObjectDetails.NewObjectId = oDataRow[TableColumnNames.RemoteObjectId.ToString()].ToString();
                oMappingObjectDetails.NewObjectDescription =
                    oDataRow[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                oListMappings.Add(oMappingObjectDetails);
            }
            return oListMappings;
        }

        /// <summary>
        /// Adds one string column per enum name in declaration order; CaseSensitive false makes
        /// sorting and string comparisons inside the table ignore case.
        /// </summary>
        private void InitalizeDataTable()
        {
            if (_dataTable == null)
                _dataTable = new DataTable();
            else
                _dataTable.Clear();

            _dataTable.CaseSensitive = false;
            foreach (var columnName in Enum.GetNames(typeof(TableColumnNames)))
            {
                _dataTable.Columns.Add(columnName, typeof(string));
            }
        }

        /// <summary>
        /// Must run after DataSource is set, because the grid columns it renames and hides are
        /// generated from the bound table.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText =
                "Backed Up Recording Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText =
                "Existing Recording Name on Connection";

            // Hide all the ID columns
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible
                = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible
                = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font =
                new Font(dataGridView.Font, FontStyle.Bold);

            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);

            dataGridView.ForceResize();
        }

        private void ReloadData()
        {
            // Unbinding first keeps the grid from reacting to rows that the background task adds
            // from another thread.
            dataGridView.DataSource = null;

            // ShowDialog blocks until the Shown handler sees the task finish, pumping messages
            // every 50 ms meanwhile, so the rebind below always sees a fully loaded table.
            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.Shown += (a, e) =>
            {
                var oTaskFetchData = Task.Factory.StartNew(BackgroundLoadData);

                while (!oTaskFetchData.Wait(50)) Application.DoEvents();
                oSplashScreen.Close();
            };
            oSplashScreen.ShowDialog();

            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Runs on a thread-pool thread. The UNION of the two joins collects recordings used either
        /// as a post-greeting recording or as a play-after-message recording, and it drops
        /// duplicates, so a recording referenced both ways gets one row.
        /// </summary>
        private void BackgroundLoadData()
        {
            _dataTable.Clear();

            OleDbDataReader oDataReader;
            var oResult = DirectoryBackupDatabaseFunctions.FillDataReader(
                "SELECT CUC_PostGreetingRecording.DisplayName, CUC_PostGreetingRecording.ObjectID "
                    + "FROM CUC_PostGreetingRecording INNER JOIN CallHandlers ON CallHandlers.PostGreetingRecordingObjectID=CUC_PostGreetingRecording.ObjectID "
                    + "WHERE CallHandlers.Selected=TRUE AND CUC_PostGreetingRecording.Selected=FALSE "
                    + "UNION SELECT CUC_PostGreetingRecording.DisplayName, CUC_PostGreetingRecording.ObjectID "
                    + "FROM CUC_PostGreetingRecording INNER JOIN CallHandlers ON CallHandlers.PlayAfterMessageRecordingObjectId=CUC_PostGreetingRecording.ObjectID "
                    + "WHERE CallHandlers.Selected=TRUE AND CUC_PostGreetingRecording.Selected=FALSE", out oDataReader);
            // On a failed query the error is logged and the table stays empty, which makes the
            // Shown handler advance past this page.
            if (!oResult.Successful)
            {
                Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionPostGreetingRecordings:" + oResult, true, true, false, false, false, false, false);
            }
            else
            {
                // Each row may run a query against the destination server inside
                // AddRecordingToGrid, so load time grows with the row count.
                while (oDataReader.Read())
                    AddRecordingToGrid(oDataReader["ObjectId"].ToString(), oDataReader["DisplayName"].ToString());
            }

            _formLoaded = true;
        }

        /// <summary>
        /// Uses the same two joins as the load query, counted separately; the second count runs
        /// only when the first is zero, because || short-circuits.
        /// </summary>
        private bool LinksToBeResolved()
        {
            var iCount =
            DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM CUC_PostGreetingRecording INNER JOIN CallHandlers ON CallHandlers.PostGreetingRecordingObjectID=CUC_PostGreetingRecording.ObjectID "
                + "WHERE CallHandlers.Selected=TRUE AND CUC_PostGreetingRecording.Selected=FALSE ");

            // recordings played after messages count as links to be resolved as well
            return iCount > 0 || DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM CUC_PostGreetingRecording INNER JOIN CallHandlers ON CallHandlers.PlayAfterMessageRecordingObjectId=CUC_PostGreetingRecording.ObjectID "
                + "WHERE CallHandlers.Selected=TRUE AND CUC_PostGreetingRecording.Selected=FALSE") > 0;
        }

        /// <summary>
        /// A target is chosen by precedence: an explicit single target, then a stored previous
        /// mapping, then a case-insensitive name match. If none applies, the row stays unmapped.
        /// </summary>
        private void AddRecordingToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
        {
            var oRowNew = _dataTable.Rows.Add();
            oRowNew[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            oRowNew[TableColumnNames.ObjectId.ToString()] = pObjectId;
            // An empty RemoteObjectId is what OKToProceed and the copy button treat as unmapped,
            // while the "[UNMAPPED]" text is what turns the row red.
            oRowNew[TableColumnNames.RemoteObjectId.ToString()] = "";
            oRowNew[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";

            // if there is only one possible target we can just use that, 
            // when we finish this section we don't need to do any more
            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                oRowNew[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                oRowNew[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return;
            }

            string sRemoteObjectId;
            string sRemoteDisplayName;
            string sSearchQuery;

            // check if we have a previous mapping we can use
            if (DirectoryBackupDatabaseFunctions.FetchPreviousObjectMapping(pObjectId, UnityObjectType.PostGreetingRecording, out sRemoteObjectId, out sRemoteDisplayName, out sSearchQuery))
            {
                oRowNew[TableColumnNames.RemoteObjectId.ToString()] = sRemoteObjectId;
                oRowNew[TableColumnNames.RemoteDisplayName.ToString()] = sRemoteDisplayName;
                return;
            }

            // otherwise just match by name
            sSearchQuery = string.Format("SELECT ObjectId from vw_postgreetingrecording WHERE fn_tolower(DisplayName)::varchar(64)='{0}'",
                pDisplayName.QuerySafe().ToLower());
            sRemoteObjectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(sSearchQuery);

            // After a name match, the row keeps the backed-up display name as the remote name,
            // since both names are equal apart from case.
            if (!string.IsNullOrEmpty(sRemoteObjectId))
            {
                oRowNew[TableColumnNames.RemoteObjectId.ToString()] = sRemoteObjectId;
                oRowNew[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
            }
        }

        /// <summary>
        /// Checks the visible grid rows, moves the current cell to the first unmapped one and
        /// returns false. Otherwise it writes all mappings behind a modal splash screen owned by
        /// this form and returns true only after the writes finish.
        /// </summary>
        public override bool OKToProceed()
        {
            // go through the datatable and check if there is any unmapped rows left
            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                // send the to the first row that contains an un-mapped object
                if (String.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = oRow.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }

            var oSplashScreen = new FrmSplashScreen {SplashLabelText = "Updating Data"};
            UseWaitCursor = true;
            oSplashScreen.Shown += (a, e) =>
            {
                var oTaskFetchData = Task.Factory.StartNew(BackgroundUpdateOfBackupDb);
                while (!oTaskFetchData.Wait(50)) Application.DoEvents();
                oSplashScreen.Close();
                UseWaitCursor = false;
            };

            oSplashScreen.ShowDialog(this);

            return true;
        }

        /// <summary>
        /// Issues one UPDATE per row; the positional ? parameters receive the new id first and the
        /// old id second, matching their order in the SQL.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            // update all rows based on user input
            var sQuery = "UPDATE CUC_PostGreetingRecording SET NewObjectId=? WHERE ObjectId=?";

            // go through the grid and store the mapping of each row
            foreach (DataRow oRow in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(sQuery,
                    oRow[TableColumnNames.RemoteObjectId.ToString()].ToString(),
                    oRow[TableColumnNames.ObjectId.ToString()].ToString());
            }
        }

        /// <summary>
        /// Clearing the rows makes VisibleChanged reload from the database when the user comes back
        /// to this page, because it returns early only when rows exist.
        /// </summary>
        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        /// <summary>
        /// The button is enabled only when the selected row has a target, so the copied id is
        /// normally non-empty. Rows that already have a mapping are never overwritten.
        /// </summary>
        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            // if null we have no rows to copy to
            if (dataGridView.CurrentRow == null)
            {
                if (Debugger.IsAttached) Debugger.Break();
                return;
            }
            // get current changes row object id and name to apply to all un-mapped rows
            string sObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            string sDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();

            // go through the datatable and check if there is any unmapped rows left
            foreach (DataGridViewRow oRow in dataGridView.Rows)
            {
                if (String.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = sObjectId;
                    oRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = sDisplayName;

                    // set formatting of row
                    DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, oRow.Index, null, null, null));
                }
            }
        }

        /// <summary>
        /// The table must exist before VisibleChanged runs, because that handler reads
        /// _dataTable.Rows.Count.
        /// </summary>
        private void FormLinkResolutionPostGreetingRecordings_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkResolutionPostGreetingRecordings", true, true, false, false, false, false, false);
            InitalizeDataTable();
        }

        /// <summary>
        /// The table is emptied here, and BackgroundLoadData empties it again before refilling.
        /// </summary>
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// With no links to resolve, the reload is skipped but _formLoaded is still set, so Shown
        /// stops waiting and auto-advances on the empty table.
        /// </summary>
        private void FormLinkResolutionPostGreetingRecordings_VisibleChanged(object sender, EventArgs e)
        {
            // form not visible, nothing to do here
            if (!Visible) return;

            // if we already have data that was restored from a previous run, exit 
            if (_dataTable.Rows.Count > 0) return;

            if (LinksToBeResolved())
                ReloadData();

            _formLoaded = true;
        }

        /// <summary>
        /// Pumps messages until loading has finished, then hides the previous wizard page and moves
        /// on by itself when there are no rows to map.
        /// </summary>
        private void FormLinkResolutionPostGreetingRecordings_Shown(object sender, EventArgs e)
        {
            while (!_formLoaded)
            {
                System.Threading.Thread.Sleep(50);
                Application.DoEvents();
            }

            if (FormPrev != null && FormPrev.Visible)
                FormPrev.Hide();

            if (_dataTable.Rows.Count == 0)
                ButtonNext_Click(this, new EventArgs());
        }

        /// <summary>
        /// Acts only for column 0, so each row is coloured once per repaint: red when its remote
        /// name is "[UNMAPPED]", green otherwise. Any exception is written to the console and
        /// swallowed so that painting continues.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                if (e.ColumnIndex != 0)
                    return;

                var oRow = dataGridView.Rows[e.RowIndex];
                if (oRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                {
                    oRow.DefaultCellStyle.BackColor = Color.Tomato;
                }                
                else
                {
                    oRow.DefaultCellStyle.BackColor = Color.MediumSeaGreen;
                }
            }
            catch (Exception es)
            {
                Console.WriteLine(es);
            }
        }

        /// <summary>
        /// Cancel leaves the row unchanged; otherwise the picked object's id and name go into the
        /// current row, and the copy button is enabled because that row now has a target.
        /// </summary>
        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            using (var oDialog = new FrmSelectObjectFromConnection(SearchObjectType.PostGreetingRecording, 0, false, ""))
            {
                if (oDialog.ShowDialog() == DialogResult.Cancel)
                    return;

                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value
                    = oDialog.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value
                    = oDialog.TargetDisplayName;
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        /// <summary>
        /// Keeps the copy button disabled unless the selected row has a target id; the guards skip
        /// the moments when nothing is selected or the grid is unbound, such as during a reload.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // all kinds of things going on at design time
            if (dataGridView.SelectedRows.Count < 1)
                return;

            if (dataGridView.DataSource == null)
                return;

            var oRow = dataGridView.SelectedRows[0];
            buttonCopyToAllUnmappedRows.Enabled = !String.IsNullOrEmpty(oRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The grid is read-only, edited only from code, single-selection and full-row, so mappings
        /// change only through the double-click picker and the copy button.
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
            buttonCopyToAllUnmappedRows.TabIndex = 96;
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
            dataGridView.TabIndex = 94;
            dataGridView.CellDoubleClick += DataGridView_CellDoubleClick;
            dataGridView.CellFormatting += DataGridView_CellFormatting;
            dataGridView.SelectionChanged += DataGridView_SelectionChanged;
            // 
            // FormLinkResolutionPostGreetingRecordings
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            ClientSize = new Size(847, 584);
            Controls.Add(buttonCopyToAllUnmappedRows);
            Controls.Add(buttonRefresh);
            Controls.Add(dataGridView);
            Name = "FormLinkResolutionPostGreetingRecordings";
            Text = "ERROR";
            Load += FormLinkResolutionPostGreetingRecordings_Load;
            Shown += FormLinkResolutionPostGreetingRecordings_Shown;
            VisibleChanged += FormLinkResolutionPostGreetingRecordings_VisibleChanged;
            Controls.SetChildIndex(dataGridView, 0);
            Controls.SetChildIndex(buttonRefresh, 0);
            Controls.SetChildIndex(buttonCopyToAllUnmappedRows, 0);
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
