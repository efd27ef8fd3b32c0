/*
 * Lets the user map each backed-up custom keypad mapping to one that already exists on the
 * connection, then writes those choices back to the backup database. When the page becomes visible
 * and the backup holds unresolved links, a background task fills a two-column DataTable while a
 * modal splash screen pumps messages, and the table is then bound to the grid. Double-clicking a
 * row picks a target and the copy button spreads one choice to every unmapped row. OKToProceed
 * refuses to continue while any row is still "[UNMAPPED]", then saves each row as an UPDATE. The
 * Shown handler waits on _formLoaded and skips the page when no rows were loaded.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Drawing;
using Calranex.Utility;

namespace Calranex.Unity.Connection.COBRASImport
{
    public partial class FormLinkCustomKeyMaps : FrmWizardPageBase
    {
        #region defaultInstance constructor
        private static FormLinkCustomKeyMaps _defaultInstance;
        /// <summary>
        /// Lazily creates one shared instance; the FormClosed hook clears the field so the next
        /// access builds a fresh form instead of returning a closed one.
        /// </summary>
        public static FormLinkCustomKeyMaps Default
        {
            get
            {
                if (_defaultInstance == null)
                {
                    _defaultInstance = new FormLinkCustomKeyMaps();
                    _defaultInstance.FormClosed += new FormClosedEventHandler(DefaultInstance_FormClosed);
                }
                return _defaultInstance;
            }
        }

        private static void DefaultInstance_FormClosed(object sender, FormClosedEventArgs e)
        {
            _defaultInstance = null;
        }
        #endregion
        

        /// <summary>
        /// Set by the load path (background or VisibleChanged) and polled by the Shown handler,
        /// which spins until it becomes true.
        /// </summary>
        private bool _formLoaded;
        private DataTable _dataTable;

        /// <summary>
        /// Enum names double as DataTable column names and grid column keys, so renaming a member
        /// renames the column everywhere it is looked up.
        /// </summary>
        private enum TableColumnNames
        {
            DisplayName,
            RemoteDisplayName
        }

        public FormLinkCustomKeyMaps()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the DataTable rather than the grid, so the result holds one entry per loaded row
        /// in table order, including any rows still set to "[UNMAPPED]".
        /// </summary>
        public List<MappingObjectDetails> GetMappings()
        {
            List<MappingObjectDetails> mappingList = new List<MappingObjectDetails>();
            foreach (DataRow dr in _dataTable.Rows)
            {
                MappingObjectDetails mapping = new MappingObjectDetails();
                mapping.OldObjectDescription = dr[TableColumnNames.DisplayName.ToString()].ToString();
                mapping.NewObjectDescription = dr[TableColumnNames.RemoteDisplayName.ToString()].ToString();
                mappingList.Add(mapping);
            }
            return mappingList;
        }

        /// <summary>
        /// Runs from the Load handler; the column set comes from Enum.GetNames, giving two string
        /// columns named DisplayName and RemoteDisplayName.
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
            var columnNames = Enum.GetNames(typeof (TableColumnNames));
            foreach (var columnName in columnNames)
            {
                _dataTable.Columns.Add(columnName, typeof (string));
            }
        }

        /// <summary>
        /// Needs the grid to be bound already, since it looks columns up by the enum names that
        /// data binding created.
        /// </summary>
        private void UpdateGridDisplay()
        {
            dataGridView.Columns[TableColumnNames.DisplayName.ToString()].HeaderText = "Backed Up Custom KeyPad Mapping";
            dataGridView.Columns[TableColumnNames.RemoteDisplayName.ToString()].HeaderText = "Existing Custom KeyPad Mapping on Connection";

            dataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            dataGridView.AutoSize = true;
            dataGridView.ColumnHeadersDefaultCellStyle.Font = new Font(dataGridView.Font, FontStyle.Bold);
            dataGridView.Sort(dataGridView.Columns[TableColumnNames.DisplayName.ToString()],System.ComponentModel.ListSortDirection.Ascending);
            dataGridView.ForceResize();
        }

        private void ReloadData()
        {
            // The grid stays unbound while the background task fills _dataTable and is rebound
            // only after the splash dialog returns.
            dataGridView.DataSource = null;
            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.Shown += new EventHandler(delegate
                                                        {
                                                            // The splash's Shown handler runs the load on a
                                                            // worker task and polls it every 50 ms, calling
                                                            // DoEvents so the splash keeps painting; closing the
                                                            // splash ends ShowDialog below.
                                                            var loadTask = System.Threading.Tasks.Task.Factory.StartNew(BackgroundLoadData);
                                                            while (!loadTask.Wait(50))
                                                            {
                                                                Application.DoEvents();
                                                            }
                                                            oSplashScreen.Close();
                                                        });

            oSplashScreen.ShowDialog(this);
            dataGridView.DataSource = _dataTable;
            UpdateGridDisplay();
        }

        private void BackgroundLoadData()
        {
            _dataTable.Clear();
			OleDbDataReader dr;
            // Returns one row per distinct conversation name that belongs to a selected subscriber
            // and whose key map action is not yet selected.
            var result = DirectoryBackupDatabaseFunctions.FillDataReader("SELECT Distinct CUC_KeyMapAction.ConversationName,Subscribers.ObjectId FROM CUC_KeyMapAction INNER JOIN Subscribers ON Subscribers.ConversationName=CUC_KeyMapAction.ConversationName WHERE Subscribers.Selected=TRUE AND CUC_KeyMapAction.Selected=FALSE", out dr);
            if (!result.Successful)
            {
                Logger.Log("(error) in BackgroundLoadData on FormLinkCustomKyyMap.cs:" + result, true);
                // Set even on failure so the wait loop in the Shown handler can exit; the table is
                // simply left empty.
                _formLoaded = true;
                return;
            }
            while (dr.Read())
            {
                AddKeyToGrid(dr["ConversationName"].ToString(), "");
            }
            _formLoaded = true;
        }

		private bool LinksToBeResolved()
		{
            // Backups older than revision 43 never report links to resolve, so the page loads
            // nothing for them.
            if (DirectoryBackupDatabaseFunctions.BackedupDatabaseRev < 43) return false;
			return (DirectoryBackupDatabaseFunctions.GetCount("SELECT COUNT(*) FROM CUC_KeyMapAction INNER JOIN Subscribers ON CUC_KeyMapAction.ConversationName=Subscribers.ConversationName WHERE CUC_KeyMapAction.Selected=FALSE AND Subscribers.Selected=TRUE") > 0);

		}

		/// <summary>
		/// Every row starts as "[UNMAPPED]"; a non-empty second argument replaces it, so
		/// AddKeyToGrid("A") gives ("A", "[UNMAPPED]") and AddKeyToGrid("A", "B") gives ("A", "B").
		/// </summary>
		private void AddKeyToGrid(string pDisplayName, string pSingleConnectionDisplayName = "")
		{
			DataRow dr = _dataTable.Rows.Add();
			dr[TableColumnNames.DisplayName.ToString()] = pDisplayName;
            dr[TableColumnNames.RemoteDisplayName.ToString()] = "[UNMAPPED]";
            if (!string.IsNullOrEmpty(pSingleConnectionDisplayName))
            {
                dr[TableColumnNames.RemoteDisplayName.ToString()] = pSingleConnectionDisplayName;
            }
		}

        public override bool OKToProceed()
        {
            // Stops at the first unmapped row, selects it so the user can see which one it is, and
            // blocks navigation.
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString() == "[UNMAPPED]")
                {
                    dataGridView.CurrentCell = row.Cells[0];
                    MessageBox.Show("You must provide mappings for all rows before continuing");
                    return false;
                }
            }
            // Same splash-and-poll pattern as ReloadData; the wait cursor is cleared inside the
            // handler once the update task finishes.
            var oSplashScreen = new FrmSplashScreen();
            oSplashScreen.SplashLabelText = "Updating Data";
            UseWaitCursor = true;
            oSplashScreen.Shown += new EventHandler(delegate
                                                        {
                                                            var loadTask = System.Threading.Tasks.Task.Factory.StartNew(BackgroundUpdateOfBackupDb);
                                                            while (!loadTask.Wait(50))
                                                            {
                                                                Application.DoEvents();
                                                            }
                                                            oSplashScreen.Close();
                                                            UseWaitCursor = false;
                                                        });
            oSplashScreen.ShowDialog(this);

            return true;
        }

        private void BackgroundUpdateOfBackupDb()
        {
            // OleDb binds "?" parameters by position, so the remote name fills NewConversationName
            // and the backed-up name fills the WHERE clause; a row ("A", "B") sets
            // NewConversationName to "B" where ConversationName is "A".
            const string query = "UPDATE CUC_KeyMapAction SET NewConversationName=? WHERE ConversationName=?";
            foreach (DataRow row in _dataTable.Rows)
            {
                DirectoryBackupDatabaseFunctions.ExecuteNonQuery(query, row[TableColumnNames.RemoteDisplayName.ToString()].ToString(), row[TableColumnNames.DisplayName.ToString()].ToString());
            }
        }

        public override void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Emptying the table makes the VisibleChanged guard pass again, so returning to this
            // page reloads it from the database.
            _dataTable.Clear();
            base.ButtonPrevious_Click(sender, e);
        }

        #region "Event Handlers"

        private void FormLinkCustomKeyMap_Load(object sender, EventArgs e)
        {
            Logger.Log("Entering FormLinkCustomKeyMap", true);
            InitalizeDataTable();
        }

        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            _dataTable.Clear();
            ReloadData();
        }

        private void ButtonCopyToAllUnmappedRows_Click(object sender, EventArgs e)
        {
            if (dataGridView.CurrentRow == null)
            {
                if (System.Diagnostics.Debugger.IsAttached)
                {
                    System.Diagnostics.Debugger.Break();
                }
                return;
            }
            // Copies whatever the selected row holds; if that row is itself "[UNMAPPED]", matching
            // rows receive the same text and nothing visibly changes.
            string newValue = dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString();
            foreach (DataGridViewRow row in dataGridView.Rows)
            {
                if (row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                {
                    row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = newValue;
                    // Recolors each updated row by calling the formatting handler directly with
                    // column 0, the only column it acts on.
                    DataGridView_CellFormatting(this, new DataGridViewCellFormattingEventArgs(0, row.Index, null, null, null));
                }
            }

        }

        private void FormLinkCustomKeyMap_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
            {
                return;
            }
            // A table that already has rows means the page was shown before without going back, so
            // the user's mappings are kept rather than reloaded.
            if (_dataTable.Rows.Count > 0)
            {
                return;
            }

            if (LinksToBeResolved())
            {
                ReloadData();
            }
            // Also covers the no-links path, where no load runs, so the Shown handler does not
            // wait forever.
            _formLoaded = true;
        }

        private void FormLinkCustomKeyMap_Shown(object sender, EventArgs e)
        {
            // Sleeps and pumps messages until a load path marks the form loaded, which keeps the
            // UI responsive while it waits.
            while (!_formLoaded)
            {
                System.Threading.Thread.Sleep(50);
                Application.DoEvents();
            }
            if (_dataTable.Rows.Count == 0)
            {
                // With nothing to map, the page advances on its own.
                ButtonNext_Click(this, new EventArgs());
            }
        }

        private void DataGridView_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            try
            {
                // Restricting the work to column 0 sets each row's color once per row rather than
                // once per cell.
                if (e.ColumnIndex == 0)
                {
                    DataGridViewRow row = dataGridView.Rows[e.RowIndex];

                    if (row.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString().Equals("[UNMAPPED]"))
                    {
                        // Unmapped rows show red and mapped rows green, so OKToProceed's check
                        // matches what the user sees.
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
                // Any exception while coloring is written to the console and not rethrown, so
                // painting carries on.
                Console.WriteLine(ex);
            }
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            using (var objSelector = new FrmSelectObjectFromConnection(SearchObjectType.CustomKeyMap, 0, false, ""))
            {
                // Cancel leaves the row unchanged; otherwise the chosen target's display name
                // replaces the current row's remote value.
                if (objSelector.ShowDialog() == DialogResult.Cancel)
                {
                    return;
                }
                dataGridView.CurrentRow.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value = objSelector.TargetDisplayName;
                buttonCopyToAllUnmappedRows.Enabled = true;
            }
        }

        private void DataGridView_SelectionChanged(object sender, EventArgs e)
        {
            // Skips updates while nothing is selected or while the grid is unbound during a
            // reload.
            if (dataGridView.SelectedRows.Count < 1)
            {
                return;
            }
            if (dataGridView.DataSource == null)
            {
                return;
            }
            DataGridViewRow currentCell = dataGridView.SelectedRows[0];
            // "[UNMAPPED]" is non-empty, so the copy button is enabled for any selected row that
            // has a value.
            buttonCopyToAllUnmappedRows.Enabled = !String.IsNullOrEmpty(currentCell.Cells[TableColumnNames.RemoteDisplayName.ToString()].Value.ToString());
        }

        #endregion
    }
}
