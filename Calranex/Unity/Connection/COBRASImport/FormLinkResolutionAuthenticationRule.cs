/*
 * A wizard page that pairs each authentication rule stored in a backup database with a rule on the
 * destination connection server. When the page becomes visible and there is something to resolve,
 * it loads the backed-up rules on a background task behind a splash screen. Each row is pre-filled
 * with a case-insensitive name match from the destination, or marked unmapped. The user fills the
 * remaining rows by double-clicking a row to pick a destination object, or copies the current
 * row's mapping to all unmapped rows. Proceeding requires every row to be mapped and then writes
 * the pairs back into the backup database; with nothing to resolve, the page advances by itself.
 */
using Calranex.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Calranex.Unity.Connection.COBRASImport.Properties;

namespace Calranex.Unity.Connection.COBRASImport
{
    public class FormLinkResolutionAuthenticationRule : FrmWizardPageBase
    {
        /// <summary>
        /// Lazily created shared instance returned by Default; cleared on close so the next access
        /// builds a new form instead of handing out a closed one.
        /// </summary>
        private static FormLinkResolutionAuthenticationRule _defaultInstance;
        public static FormLinkResolutionAuthenticationRule Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkResolutionAuthenticationRule();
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
        /// One row per backed-up rule, with string columns named after TableColumnNames; created by
        /// InitalizeDataTable from the Load handler, bound to the grid, and read by GetMappings and
        /// the database update.
        /// </summary>
        private DataTable _dataTable;
        /// <summary>
        /// Set once loading is finished (or skipped); the Shown handler polls it before deciding
        /// whether to auto-advance.
        /// </summary>
        private bool _formLoaded;
        public FormLinkResolutionAuthenticationRule() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds one MappingObjectDetails per table row: backup values become the Old fields,
        /// destination values the New fields. An unmapped row yields an empty NewObjectId and the
        /// text "[UNMAPPED]".
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            var mappings = new List<MappingObjectDetails>();
            foreach (DataRow row in _dataTable.Rows)
            {
                var m = new MappingObjectDetails();
                m.OldObjectId = row[TableColumnNames.ObjectId.ToString()].ToString();
                m.OldObjectDescription = row[TableColumnNames.DisplayName.ToString()].ToString();
                m.NewObjectId = row[TableColumnNames.RemoteObjectId.ToString()].ToString();
                m.NewObjectDescription = row[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                mappings.Add(m);
            }

            return mappings;
        }

        /// <summary>
        /// The first call creates the table; later calls keep it and only remove its rows.
        /// </summary>
        private void InitalizeDataTable()
        {
            if (_dataTable == null)
                _dataTable = new DataTable();
            else
                _dataTable.Clear();

            // Makes string comparisons inside the table, such as sorting or selecting, ignore
            // case.
            _dataTable.CaseSensitive = false;
            foreach (var c in Enum.GetNames(typeof(TableColumnNames)))
            {
                    _dataTable.Columns.Add(c, typeof(string));
            }
        }

        /// <summary>
        /// Member names are used as the DataTable column names and, through data binding, as the
        /// grid column names, so renaming a member renames the column everywhere.
        /// </summary>
        private enum TableColumnNames
        {
            DisplayName,
            ObjectId,
            RemoteObjectId,
            RemoteDisplayName,
        }

        /// <summary>
        /// Must run after the table is bound, because the grid columns it touches are generated
        /// from the table at binding time.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Authentication rule Name";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Authentication rule on Connection";
            dataGridView.Columns[TableColumnNames.ObjectId.ToString()].Visible = false;
            dataGridView.Columns[TableColumnNames.RemoteObjectId.ToString()].Visible = false;

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);

            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()], ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        private void ReloadData()
        {
            // The grid is detached while the worker thread clears and refills the table, and is
            // rebound below once the task is done.
            dataGridView.DataSource = null;
            var oSplashScreen = new FrmSplashScreen();
            // The task starts in Shown so the splash is already on screen. The loop waits in 50 ms
            // slices, pumping messages to keep the UI responsive, and closing the splash lets
            // ShowDialog return.
            oSplashScreen.Shown += (a, e) =>
            {
                Task theTask = Task.Factory.StartNew(this.BackgroundLoadData);
                while (theTask.Wait(50) == false)
                    Application.DoEvents();
                oSplashScreen.Close();
            };
            oSplashScreen.ShowDialog(this);
            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        /// <summary>
        /// Runs on a worker thread. It reads distinct DisplayName/ObjectID pairs from the backup's
        /// CredentialPolicy table and adds each through AddAuthenticationRuleToGrid. If the query
        /// fails, the error is logged and the table stays empty.
        /// </summary>
        private void BackgroundLoadData()
        {
            _dataTable.Clear();

            System.Data.OleDb.OleDbDataReader objDataReader;
            var dbfr = DirectoryBackupDatabaseFunctions.FillDataReader("SELECT distinct DisplayName, ObjectID from CredentialPolicy", out objDataReader);
            if (!dbfr.Successful)
            {
                Utility.Logger.Log("(error) in BackgroundLoadData on FormLinkResolutionAuthenticationRule:" + dbfr.ToString());
            }
            else
            {
                while (objDataReader.Read())
                    AddAuthenticationRuleToGrid(objDataReader["ObjectId"].ToString(), objDataReader["DisplayName"].ToString());
            }
            // since this is running in a different thread, we have to let this function know when we are done loading
            _formLoaded = true;
        }

        /// <summary>
        /// Will return true if there are authentication rules that need to be linked up with objects on the destination server
        /// </summary>
        /// <returns></returns>
        private bool LinksToBeResolved()
        {
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev < 43) return false;  // old Coberas backups won't have this
            // Rule mappings matter only when subscribers or users without mailboxes are chosen for
            // restore; if neither page has a selection, there is nothing to resolve.
            if (!FormChooseSubscribers.Default.IsAtLeastOneItemSelectedForRestore() & !FormChooseUsersWithoutMailboxes.Default.IsAtLeastOneItemSelectedForRestore()) return false;
            // The count is taken over all CredentialPolicy rows, so any backed-up rule makes the
            // page load.
            return DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM CredentialPolicy") > 0;
        }

        /// <summary>
        /// A new row starts unmapped: an empty RemoteObjectId and the text "[UNMAPPED]", which is
        /// what OKToProceed and the row colouring check. If an explicit target id is passed, it is
        /// used as is and no lookup runs.
        /// </summary>
        private void AddAuthenticationRuleToGrid(string pObjectId, string pDisplayName, string pSingleConnectionObjectId = "", string pSingleConnectionDisplayName = "")
        {
            DataRow r = _dataTable.Rows.Add();
            r[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            r[TableColumnNames.ObjectId.ToString()] = pObjectId;
            r[TableColumnNames.RemoteObjectId.ToString()] = "";
            r[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";
            if (!string.IsNullOrEmpty(pSingleConnectionObjectId))
            {
                r[TableColumnNames.RemoteObjectId.ToString()] = pSingleConnectionObjectId;
                r[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
                return;
            }
            // Attempt an auto-search
            var sql = string.Format(@"SELECT ObjectId from vw_CredentialPolicy WHERE fn_tolower(DisplayName)::varchar(64)='{0}'", StringExtensions.QuerySafe(pDisplayName).ToLower());
            var objectId = GlobalItems.DestinationConnectionServer.DatabaseFunctions.GetSingleValueFromQuery(sql);
            // On a hit, the row gets the returned id and reuses the backed-up name as its display
            // text; an empty result leaves the row unmapped.
            if (!string.IsNullOrEmpty(objectId))
            {
                r[TableColumnNames.RemoteObjectId.ToString()] = objectId;
                r[TableColumnNames.RemoteDisplayName.ToString()] = pDisplayName;
            }
        }
        /// <summary>
        /// The first grid row with an empty RemoteObjectId is selected, a message is shown and
        /// false is returned. Otherwise all mappings are written on a background task behind a
        /// splash with a wait cursor, and true is returned once that dialog closes.
        /// </summary>
        public override bool OKToProceed()
        {
            // first make sure that all rows have been mapped
            foreach (DataGridViewRow r in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(r.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dataGridView.CurrentCell = r.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }
            FrmSplashScreen oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            this.UseWaitCursor = true;
            oSplashScreen.Shown += (a, e) =>
            {
                Task theTask = Task.Factory.StartNew(this.BackgroundUpdateOfBackupDb);
                while (theTask.Wait(50) == false)
                    Application.DoEvents();
                oSplashScreen.Close();
                this.UseWaitCursor = false;
            };
            oSplashScreen.ShowDialog(this);
            return true;

        }

        /// <summary>
        /// Issues one UPDATE per row, keyed on the backup ObjectId. The ? placeholders are
        /// positional, so the array order must stay new id, new name, old id.
        /// </summary>
        private void BackgroundUpdateOfBackupDb()
        {
            // update database
            foreach (DataRow r in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery("UPDATE CredentialPolicy SET NewObjectId=?, NewDisplayName=? WHERE ObjectId=?", new object[]{
                r[TableColumnNames.RemoteObjectId.ToString()].ToString(), r[TableColumnNames.RemoteDisplayName.ToString()].ToString(),r[TableColumnNames.ObjectId.ToString()].ToString()});
            }
        }

        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Emptying the table makes VisibleChanged load again when the page is shown next,
            // since it skips loading while rows exist.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        private void FormLinkResolutionAuthenticationRule_Load(System.Object sender, System.EventArgs e)
        {
            Utility.Logger.Log("Entering FormLinkResolutionAuthenticationRule");
           
            // Creating the table here, at Load, ensures it exists before VisibleChanged and Shown
            // use it.
            InitalizeDataTable();
        }

        private void ButtonCopyToAllUnmappedRows_Click(System.Object sender, System.EventArgs e)
        {
            // With no current row there is nothing to copy from; the debugger break only fires
            // when one is attached.
            if (dataGridView.CurrentRow == null) {
                if (System.Diagnostics.Debugger.IsAttached) System.Diagnostics.Debugger.Break();
                return;
            }
            // The copy button is enabled only after the current row holds a destination id, so
            // these are the values spread to the rows whose id is empty.
            var sourceObjectId = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString();
            var sourceDisplayName = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
            foreach (DataGridViewRow dgr in dataGridView.Rows)
            {
                if (string.IsNullOrEmpty(dgr.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString()))
                {
                    dgr.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = sourceObjectId;
                    dgr.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = sourceDisplayName;
                    // Calls the formatting handler directly with column 0, the only column it acts
                    // on, so the changed row turns green immediately.
                    DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, dgr.Index, null, null, null));
                }
            }
        }

        private void ButtonRefresh_Click(System.Object sender, System.EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        /// <summary>
        /// Loads only when the page becomes visible with an empty table and LinksToBeResolved
        /// agrees. ReloadData blocks until loading ends, and the flag is set either way, so the
        /// Shown wait always finishes.
        /// </summary>
        private void FormLinkResolutionAuthenticationRule_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;
            if (_dataTable.Rows.Count > 0)
                return;
            if (LinksToBeResolved())
                ReloadData();
            _formLoaded = true;
        }

        /// <summary>
        /// Polls in 50 ms steps while pumping messages. An empty table afterwards means nothing
        /// needs mapping, so Next is clicked on the user's behalf.
        /// </summary>
        private void FormLinkResolutionAuthenticationRule_Shown(object sender, EventArgs e)
        {
            // since we loaded in a task, just wait until the task says we are done
            while (_formLoaded == false)
            {
                Thread.Sleep(50);
                Application.DoEvents();
            }
            // if links to be resolved wasn't true, we should automatically continue to the next page
            if (_dataTable.Rows.Count == 0)
                ButtonNext_Click(this, new EventArgs());
        }

        /// <summary>
        /// Acts only on column 0, so each row's colour is set once per formatting pass rather than
        /// once per cell. A row is Tomato while its display text is exactly "[UNMAPPED]" and green
        /// otherwise. Exceptions are written to the console and swallowed.
        /// </summary>
        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // this subroutine highlights mappings that haven't been provided yet in red
            try
            {
                if (e.ColumnIndex == 0)
                {
                    var row = dataGridView.Rows[e.RowIndex];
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

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Cancelling the picker leaves the row unchanged; otherwise the chosen target is
            // stored in the current row, and copying is enabled because that row now has a
            // mapping.
            using (var f = new FrmSelectObjectFromConnection(SearchObjectType.authentcationrule))
            {
                var oResult = f.ShowDialog();
                if (oResult == DialogResult.Cancel)
                    return;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteObjectId.ToString()].Value = f.TargetObjectId;
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = f.TargetDisplayName;
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            if (dataGridView.SelectedRows.Count < 1)
                return;
            if (dataGridView.DataSource == null)
                return;  // fixes error that can be triggered by doing a refresh real quick
            var row = dataGridView.SelectedRows[0];
            // Copying is offered only while the selected row has a destination id.
            buttonCopyToAllUnmappedRows.Enabled = !string.IsNullOrEmpty(row.Cells[TableColumnNames.RemoteObjectId.ToString()].Value.ToString());
        }

        protected override void Dispose(bool disposing)
        {
            // The designer container is released only on an explicit Dispose, not during
            // finalization.
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private IContainer components;
        private Button buttonCopyToAllUnmappedRows;
        private Button buttonRefresh;
        private CustomDataGridView dataGridView;
        /// <summary>
        /// Builds the copy button (initially disabled), the refresh button and the grid, and wires
        /// their handlers together with the form's Load, VisibleChanged and Shown events. The grid
        /// is read-only, with single full-row selection; values change only from code, through the
        /// double-click picker and the copy button.
        /// </summary>
        private void InitializeComponent()
        {
            buttonCopyToAllUnmappedRows = new Button();
            buttonCopyToAllUnmappedRows.Click += new EventHandler(ButtonCopyToAllUnmappedRows_Click);
            buttonRefresh = new Button();
            buttonRefresh.Click += new EventHandler(ButtonRefresh_Click);
            dataGridView = new CustomDataGridView();
            dataGridView.SelectionChanged += new EventHandler(DataGridView_SelectionChanged);
            dataGridView.CellDoubleClick += new DataGridViewCellEventHandler(DataGridView_CellDoubleClick);
            dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(DataGridView_CellFormatting);
            ((ISupportInitialize)dataGridView).BeginInit();
            SuspendLayout();
            //
            //buttonCopyToAllUnmappedRows
            //
            buttonCopyToAllUnmappedRows.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left);
            buttonCopyToAllUnmappedRows.Enabled = false;
            buttonCopyToAllUnmappedRows.Image = Resources.copy_24;
            buttonCopyToAllUnmappedRows.ImageAlign = ContentAlignment.MiddleRight;
            buttonCopyToAllUnmappedRows.Location = new Point(12, 491);
            buttonCopyToAllUnmappedRows.Name = "buttonCopyToAllUnmappedRows";
            buttonCopyToAllUnmappedRows.Size = new Size(167, 35);
            buttonCopyToAllUnmappedRows.TabIndex = 93;
            buttonCopyToAllUnmappedRows.Text = "Copy to all Unmapped Rows";
            buttonCopyToAllUnmappedRows.TextAlign = ContentAlignment.MiddleLeft;
            buttonCopyToAllUnmappedRows.UseVisualStyleBackColor = true;
            //
            //buttonRefresh
            //
            buttonRefresh.Anchor = (AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right);
            buttonRefresh.Image = Resources.refresh_24;
            buttonRefresh.ImageAlign = ContentAlignment.MiddleRight;
            buttonRefresh.Location = new Point(751, 491);
            buttonRefresh.Name = "buttonRefresh";
            buttonRefresh.Size = new Size(84, 35);
            buttonRefresh.TabIndex = 92;
            buttonRefresh.Text = "&Refresh   ";
            buttonRefresh.UseVisualStyleBackColor = true;
            //
            //dataGridView
            //
            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            dataGridView.AllowUserToResizeRows = false;
            dataGridView.Anchor = (AnchorStyles)(AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);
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
            dataGridView.TabIndex = 91;
            //
            //FormLinkResolutionAuthenticationRule
            //
			AutoScaleDimensions = new SizeF(6f, 13f);
            ClientSize = new Size(847, 584);
            Controls.Add(buttonCopyToAllUnmappedRows);
            Controls.Add(buttonRefresh);
            Controls.Add(dataGridView);
            Name = "FormLinkResolutionAuthenticationRule";
            Text = "ERROR";
            Load += new EventHandler(FormLinkResolutionAuthenticationRule_Load);
            VisibleChanged += new EventHandler(FormLinkResolutionAuthenticationRule_VisibleChanged);
            Shown += new EventHandler(FormLinkResolutionAuthenticationRule_Shown);
            Controls.SetChildIndex(dataGridView, 0);
            Controls.SetChildIndex(buttonRefresh, 0);
            Controls.SetChildIndex(buttonCopyToAllUnmappedRows, 0);
            ((ISupportInitialize)dataGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
